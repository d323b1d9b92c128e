/*
 * A BasicCollection subtype with no members of its own; its three constructors hand their
 * arguments unchanged to the matching base constructors.
 */
namespace Quaretix.InShop.Modules.Aukro
{
    public class AuctionCategoryCollection : Quaretix.InShop.BusinessLayer.BasicCollection
    {
        

        //constructors
        public AuctionCategoryCollection(Quaretix.InShop.BusinessLayer.BasicCollection ParentCollection)
            : base(ParentCollection) 
        {
        }

        public AuctionCategoryCollection(Quaretix.InShop.BusinessLayer.BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) 
        {
        }
        /// <summary>
        /// Same as the two-argument form, plus an owner object that is also passed straight to the
        /// base.
        /// </summary>
        public AuctionCategoryCollection(Quaretix.InShop.BusinessLayer.BusinessCore inpBussinessCore, string inpName, Quaretix.InShop.BusinessLayer.BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) 
        {
        }

    }
}
