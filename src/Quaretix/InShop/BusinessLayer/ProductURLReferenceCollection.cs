/*
 * Defines three URLReferenceCollection subclasses that only forward their constructors to the
 * base. The two product variants also override getSegmentationPossible to return false. The order
 * variant keeps the inherited segmentation answer, and its owner-taking constructor accepts only
 * an Order.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ProductURLReferenceCollection : URLReferenceCollection
    {
        public ProductURLReferenceCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }
        public ProductURLReferenceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        {
        }
        public ProductURLReferenceCollection(BasicCollection ParentCollection) : base(ParentCollection)
        {
        }

        /// <summary>
        /// Returns a constant false, regardless of the collection's contents or owner.
        /// </summary>
        protected override bool getSegmentationPossible()
        {
            return false;
        }
    }

    public class ProductURLReferenceCollectionForExchange : URLReferenceCollection
    {
        public ProductURLReferenceCollectionForExchange(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }
        public ProductURLReferenceCollectionForExchange(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        {
        }
        public ProductURLReferenceCollectionForExchange(BasicCollection ParentCollection) : base(ParentCollection)
        {
        }

        protected override bool getSegmentationPossible()
        {
            return false;
        }
    }


    /// <summary>
    /// Unlike the product variants, it has no constructor without an owner and does not override
    /// segmentation.
    /// </summary>
    public class URLReferenceCollectionForOrder : URLReferenceCollection
    {
        public URLReferenceCollectionForOrder(BusinessCore inpBussinessCore, string inpName, Order Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public URLReferenceCollectionForOrder(BasicCollection ParentCollection) : base(ParentCollection)
        {
        }
    }
}
