namespace Quaretix.InShop.Modules.Aukro
{
    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.MicroCore;

    /// <summary>
    /// One auction property record of AuctionPropertyCollection; its data come from the collection's query.
    /// </summary>
    public class AuctionProperty : BaseBusinessObject
    {
        public AuctionProperty(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public AuctionProperty(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }
    }
}
