/*
 * A per-level subset of external categories, as produced by FindByLevel, that adds a lookup of the
 * entry for one external service.
 */
using System;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    public class ExternalCategoryForLevelCollectionForLevel : ExternalCategoryForLevelCollection
    {
        public ExternalCategoryForLevelCollectionForLevel(BasicCollection ParentCollection)
            : base(ParentCollection)
        { }

        public ExternalCategoryForLevelCollectionForLevel(BusinessCore inpBussinessCore, String inpName, Level Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public ExternalCategoryForLevelCollectionForLevel(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        { }

        public ExternalCategoryForLevelCollectionForLevel(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        { }

        //------------------

        public ExternalCategoryForLevel FindService(EnumExternalService service)
        {
            // Linear scan that returns the first non-null entry whose stored short ExternalService
            // equals the enum value cast to short, or null when no entry matches.
            for (int i = 0; i < Count; i++)
            {
                if(this[i] != null && this[i].ExternalService == (short)service) return this[i];
            }
            return null;
        }
    }
}
