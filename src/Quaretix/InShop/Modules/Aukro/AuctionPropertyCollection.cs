/*
 * Typed collection of AuctionProperty items on top of BasicCollection, whose constructors all pass
 * straight to the base and whose indexer casts stored objects to AuctionProperty.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Aukro
{
    public class AuctionPropertyCollection : BasicCollection
    {
        public AuctionPropertyCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
        protected AuctionPropertyCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject owner) : base(inpBussinessCore, inpName, owner) { }
        public AuctionPropertyCollection(BasicCollection ParentCollection) : base(ParentCollection) { }

        /// <summary>
        /// Hides the base indexer via new, so it is only used when the static type is
        /// AuctionPropertyCollection; a non-AuctionProperty element makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public new AuctionProperty this[int index]
        {
            get { return (AuctionProperty)GetObject(index); }
        }

    }
}
