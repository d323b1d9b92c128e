/*
 * Integer object-type codes 7001 to 7003 for auction providers, auctions and auction deals.
 */
namespace Quaretix.InShop.Modules.Aukro {
    public static class Constants {
        public const int AUCTIONPROVIDER_ISOBJECTTYPE = 7001;
        public const int AUCTION_ISOBJECTTYPE = 7002;
        public const int AUCTIONDEAL_ISOBJECTTYPE = 7003;
    }
}
