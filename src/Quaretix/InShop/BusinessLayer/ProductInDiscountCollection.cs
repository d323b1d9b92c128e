using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collected ProductInDiscount
    /// </summary>
    public class ProductInDiscountCollection : ProductBindCollection
    {
                

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpName">Name of collection</param>
        public ProductInDiscountCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpName">Name of collection</param>
        /// <param name="Owner">Instance of ISObjectBase related to collection</param>
        public ProductInDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inParentCollection">Parent collection</param>
        public ProductInDiscountCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpBussinessCore">Onwer BusinessCore instance</param>
        /// <param name="objAttrsList">MicroCore objectAttributesList</param>
        public ProductInDiscountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }

        public ProductInDiscountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList) {
        }

        /// <summary>
        /// Finds first action discount in the collection and returns it
        /// </summary>
        /// <returns>Discount if there is any action discount on the product (if more use only the first one) or null when not found</returns>
        public Discount FindActionDiscount()
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Among action discounts it returns the first valid for the customer role; the
                // first action discount is skipped if its role does not match.
                if (this[i].Discount.DiscountType == (int)EnumDiscountType.ACTION)
                {
                    if (this[i].Discount.IsForCustomerRole())
                        return this[i].Discount;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds discount according to method parameter
        /// </summary>
        /// <returns>Action product discount if there is any on the product (if more use only the first one) or null when not found</returns>
        public ProductInDiscount FindActionProductDiscount()
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Unlike FindActionDiscount, this ignores customer role and returns the first
                // action entry.
                if (this[i].Discount.DiscountType == (int)EnumDiscountType.ACTION)
                    return this[i];
            }
            return null;
        }

        /// <summary>
        /// Finds discount according to method parameter
        /// </summary>
        /// <returns>Discount if there is any with such a type on the product (if more use only the first one) or null when not found</returns>
        public Discount FindDiscount(EnumDiscountType discounttype)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Discount.DiscountType == (int)discounttype)
                    return this[i].Discount;
            }
            return null;
        }

        /// <summary>
        /// Finds discount according to method parameter
        /// </summary>
        /// <returns>Position in pdod collection if there is any with such a type on the product (if more use only the first one) or -1 when not found</returns>
        public int FindProductDiscountIndex(EnumDiscountType discounttype)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Discount.DiscountType == (int)discounttype)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Finds discount according to method parameter
        /// </summary>
        /// <returns>Position in pdod collection if there is any with such a type on the product (if more use only the first one) or -1 when not found</returns>
        public int FindDiscount(Discount discount)
        {
            // Returns the index of the first entry whose discount compares equal, or -1 if none
            // does.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Discount.Compare(discount) == true)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Finds discount according to method parameter
        /// </summary>
        /// <returns>Action product discount if there is any on the product or null when not found</returns>
        public ProductInDiscount FindProductDiscount(EnumDiscountType discounttype)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Discount.DiscountType == (int)discounttype)
                    return this[i];
            }
            return null;
        }

        /// <summary>
        /// Segmentation is allowed for discount collections.
        /// </summary>
        protected override bool getSegmentationPossible()
        {
            return true;
        }


        /// <summary>
        /// Returns the appropriate Module
        /// </summary>
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
        }

        /// <summary>
        /// Returns element with given index
        /// </summary>
        public ProductInDiscount this[int index]
        {
            get
            {
                return (ProductInDiscount)GetObject(index);
            }
        }
    }
}
