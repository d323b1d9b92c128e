/*
 * Typed collection of ISObjectType objects, built either under a parent collection or from a
 * business core and a name, with a casting indexer over the base storage.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;

namespace Quaretix.InShop.BusinessLayer
{
    public class ISObjectTypeCollection:BasicCollection
    {
        public ISObjectTypeCollection(BasicCollection ParentCollection)
            :
        base(ParentCollection)
        {
        }

        public ISObjectTypeCollection(BusinessCore inpBussinessCore,string inpName):
            base(inpBussinessCore,inpName)
        {
        }

        internal override BaseModule Get_Module()
        {
            // The base class receives its module from the catalogue price Discount module.
            return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
        }

        public ISObjectType this[int index]
        {
            get
            {
                // An element of any other type makes this cast throw InvalidCastException.
                return (ISObjectType)GetObject(index);
            }
        }
    }
}
