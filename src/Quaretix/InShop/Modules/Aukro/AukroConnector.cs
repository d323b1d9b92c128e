using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// Sends the provider's auctions to the auction server and gets orders from it, through the
    /// shop's Aukro web service (aukroservice3.asmx) on the host given in url.
    /// </summary>
    public class AukroConnector
    {
        private BusinessCore _Core = null;
        private AuctionProvider _Provider = null;

        /// <summary>
        /// Shop host (and path) without the scheme; the service is called there. Empty: the
        /// address of the settings.
        /// </summary>
        public string url = string.Empty;

        public AukroConnector(BusinessCore core, AuctionProvider provider)
        {
            _Core = core;
            _Provider = provider;
        }

        private AukroService3 GetService()
        {
            AukroService3 srv = new AukroService3();
            if (!String.IsNullOrEmpty(url))
            {
                // the service file stays as in the settings, only the shop host changes
                string path = srv.Url.Substring(srv.Url.ToLower().IndexOf("webservices/"));
                srv.Url = "http://" + url.TrimEnd('/') + "/" + path;
            }
            return srv;
        }

        public bool verifikujAukci(Auction auction, out float price, out string error)
        {
            AukroService3.RequestResult result = GetService().verifikujAukci(_Provider.UserName, auction.UniqueID, out price);
            error = result.Error;
            return result.Result;
        }

        public bool vystavAukci(Auction auction, out string error)
        {
            AukroService3.RequestResult result = GetService().vystavAukci(_Provider.UserName, auction.UniqueID);
            error = result.Error;
            return result.Result;
        }

        /// <summary>
        /// The service creates the shop orders of the provider's finished deals.
        /// </summary>
        public AukroService3.RequestResult generateOrders()
        {
            return GetService().generateOrders(_Provider.UserName);
        }
    }
}
