/*
 * A ProductBindCollection subtype that adds only four constructors: by core and name, with an
 * owner object, as a child of a parent collection, or from an attribute list, each passing its
 * arguments to the base.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;


namespace Quaretix.InShop.BusinessLayer {
    public class ProductInDiscountCollection : ProductBindCollection {
        #region Konstruktory

        /// <summary>
        /// Name is the collection's name and is passed on as the base's inpName.
        /// </summary>
        public ProductInDiscountCollection(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name) {
        }


        public ProductInDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) :
            base(inpBussinessCore, inpName, Owner) {
        }

        public ProductInDiscountCollection(BasicCollection inParentCollection) :
            base(inParentCollection) {
        }

        public ProductInDiscountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList) {
        }
        #endregion
    }
}
