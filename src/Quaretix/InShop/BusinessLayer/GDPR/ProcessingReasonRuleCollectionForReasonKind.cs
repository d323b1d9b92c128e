using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Kolekce pravidel pro určitý důvod zpracování (optional=optional|active) podmínka nevracejici hodnoy -> propadnutí mezi pravidli (radshi striktnejsi, aby to pravidlo dopadlo jen pro drive vyhovujici pokud jine striktnejsi vyhovuje jen to)
    /// </summary>
    public class ProcessingReasonRuleCollectionForReasonKind : ProcessingReasonRuleCollection
    {
        public ProcessingReasonRuleCollectionForReasonKind(BusinessCore core, string Name, ProcessingReasonKind Owner)
            : base(core, Name, Owner)
        { 
           
        }

        public ProcessingReasonRuleCollectionForReasonKind(BasicCollection parentCollection)
            : base(parentCollection)
        { 
           
        }

        public ProcessingReasonRuleCollectionForReasonKind(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, ProcessingReasonKind Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }

        /// <summary>
        /// Najde pravidlo daného určení v kolekci potomka na rovnem objektu a v rodici. 
        /// Potomek (objekt) pak najde pravidla zavisla na konkretnim objektu, rodic pro obecne pravidlo v jeho kolekci typu X
        /// </summary>
        /// <param name="ruleType"></param>
        /// <param name="OrderState"></param>
        /// <returns></returns>
        public virtual ProcessingReasonRule FindRule(EnumProcessingReasonRule ruleType, short OrderState)
        {
            // The owning reason kind is passed on as the parent object, so the lookup can check
            // rules tied to this object and then the general rules of its parent. If the parent is
            // not a ProcessingReasonKind, null is passed instead.
            return FindRule(ParentObject as ProcessingReasonKind, ruleType, OrderState);
        }
    }
}
