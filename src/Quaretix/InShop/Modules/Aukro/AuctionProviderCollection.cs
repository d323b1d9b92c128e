/*
 * Defines a subclass of BasicCollection with no members of its own; each of its three constructors
 * passes its arguments unchanged to the matching base constructor.
 */
namespace Quaretix.InShop.Modules.Aukro
{
    using Quaretix.InShop.BusinessLayer;
    
    public class AuctionProviderCollection : BasicCollection
    {
        /// <summary>
        /// All behaviour for a parent collection comes from BasicCollection.
        /// </summary>
        public AuctionProviderCollection(BasicCollection ParentCollection) : 
                base(ParentCollection)
        {
        }
        
        public AuctionProviderCollection(BusinessCore inpBussinessCore, string inpName) : 
                base(inpBussinessCore, inpName)
        {
        }
        
        /// <summary>
        /// Like the two-argument form, but also hands an owning business object to the base.
        /// </summary>
        public AuctionProviderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : 
                base(inpBussinessCore, inpName, Owner)
        {
        }
    }
}
