/*
 * A BasicCollection subtype whose constructors forward to the base, plus GetNewAuctions, which
 * gathers the auctions in state WAITING into a new collection built from this collection's
 * business core, name and parent object.
 */
namespace Quaretix.InShop.Modules.Aukro
{
    public class AuctionCollection : Quaretix.InShop.BusinessLayer.BasicCollection
    {
        

        //constructors
        public AuctionCollection(Quaretix.InShop.BusinessLayer.BasicCollection ParentCollection)
            : base(ParentCollection) 
        {
        }

        public AuctionCollection(Quaretix.InShop.BusinessLayer.BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) 
        {
        }
        public AuctionCollection(Quaretix.InShop.BusinessLayer.BusinessCore inpBussinessCore, string inpName, Quaretix.InShop.BusinessLayer.BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) 
        {
        }

        /// <summary>
        /// The auctions of this collection waiting to be published (state WAITING), in a manually
        /// filled collection of the same name and owner.
        /// </summary>
        public AuctionCollection GetNewAuctions()
        {
            // The result reuses this collection's core, name and ParentObject, and ManuallyFilled
            // is set before any item is added.
            AuctionCollection result = new AuctionCollection(this.BusinessCore, this.Name, this.ParentObject);
            result.ManuallyFilled = true;
            for (int i = 0; i < this.Count; i++)
            {
                // Items that are not Auction objects make the as-cast give null and are skipped,
                // as are auctions in any state other than WAITING.
                Auction auction = this[i] as Auction;
                if (auction != null && auction.State == EnumAuctionState.WAITING)
                    result.Add(auction);
            }
            // An empty source, or one with no WAITING auctions, yields an empty collection rather
            // than null.
            return result;
        }

    }
}
