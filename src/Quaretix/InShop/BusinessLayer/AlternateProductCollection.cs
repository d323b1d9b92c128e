/*
 * Coupled-product collection that keeps only couplings whose significance equals the
 * alternate-product value. Loading and storage come from CoupledProductCollection. The only
 * override is AddBasicConditions, which adds the same equality condition to the dynamic SQL filter
 * root and to the view filter, so the rows loaded and the view filter carry the same restriction.
 * Every constructor passes its arguments unchanged to the base class.
 */
using System.Data.Common;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce Alternativnich Produktu
    /// </summary>
    public class AlternateProductCollection : CoupledProductCollection
    {

        #region Constructors

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public AlternateProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public AlternateProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public AlternateProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }


        /// <summary>
        /// Builds the collection from an ObjectAttributesList and passes it unchanged to the base
        /// constructor.
        /// </summary>
        public AlternateProductCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        #endregion

        /// <summary>
        /// Overridden method.
        /// Added one more dynamic condition
        /// </summary>
        protected override void AddBasicConditions()
        {
            // Looks up the CoupledProductSignificance constraint in configuration and tests it for
            // equality with the alternate-product enum value, stored as a short.
            WhereFilterValue fvs = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fvs.CompareOperator = EnumCompareOperator.ISEQUAL;
            fvs.Value = (short)EnumCoupledProductSignificance.AlternateProduct;

            // Repeats the same condition on ViewFilter; with only the SQL filter, the view filter
            // would not carry the restriction.
            fvs = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fvs.CompareOperator = EnumCompareOperator.ISEQUAL;
            fvs.Value = (short)EnumCoupledProductSignificance.AlternateProduct;
        }
    }
}
