using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents Product in discount
    /// </summary>
    public class ProductInDiscountCollectionForExchange : BasicCollection
    {
        /// <summary>
        /// Constructor for Exchange use.
        /// </summary>
        /// <param name="inpName">Name of collection</param>
        public ProductInDiscountCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Returns the appropriate Module
        /// </summary>
        internal override BaseModule Get_Module()
        {
            // Exchange variant reads through the catalogue discount module, the same as
            // ProductInDiscountCollection.
            return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inParentCollection">Parent collection</param>
        public ProductInDiscountCollectionForExchange(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Returns element with given index
        /// </summary>
        public ProductInDiscount this[int index]
        {
            get
            {
                // The cast throws if the collection holds an object of another type.
                return (ProductInDiscount)this.GetObject(index);
            }
        }
    }
}
