using System;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Connection data of the shop web of one warehouse ("Shop.Connection.&lt;n&gt;" config section).
    /// </summary>
    public class ShopInfo
    {
        private int warehouseIndex;
        private string wwwAddress;
        private string ftpAddress;
        private string ftpUser;
        private string ftpPassword;
        private string exchangeUser;
        private string exchangePassword;

        public bool HTTPSIsEnabled;
        public bool FTPSIsEnabled;
        public string NestID;

        public ShopInfo(int warehouseIndex)
            : this(warehouseIndex, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty)
        {
        }

        public ShopInfo(int warehouseIndex, string wwwAddress, string ftpAddress, string ftpUser, string ftpPassword, string exchangeUser, string exchangePassword)
        {
            this.warehouseIndex = warehouseIndex;
            this.wwwAddress = wwwAddress ?? String.Empty;
            this.ftpAddress = ftpAddress;
            this.ftpUser = ftpUser;
            this.ftpPassword = ftpPassword;
            this.exchangeUser = exchangeUser;
            this.exchangePassword = exchangePassword;
        }

        public string ExchangeUser { get { return exchangeUser; } }
        public string ExchangePassword { get { return exchangePassword; } }

        /// <summary>
        /// The web address as configured, without the scheme, e.g. "www.shop.cz/eshop".
        /// </summary>
        public string Domain
        {
            get
            {
                string domain = wwwAddress.Trim();
                int i = domain.IndexOf("://");
                if (i >= 0)
                    domain = domain.Substring(i + 3);
                return domain.TrimEnd('/');
            }
        }

        /// <summary>
        /// The host name of the web address, e.g. "www.shop.cz".
        /// </summary>
        public string DomainName
        {
            get
            {
                string domain = Domain;
                int i = domain.IndexOf('/');
                return i >= 0 ? domain.Substring(0, i) : domain;
            }
        }

        /// <summary>
        /// Absolute url of a path on the shop's host.
        /// </summary>
        public string getUrl(string path)
        {
            return (HTTPSIsEnabled ? "https://" : "http://") + DomainName + "/" + path.TrimStart('/');
        }

        /// <summary>
        /// Absolute url of a path under the shop's web address.
        /// </summary>
        public string getShopUrl(string path)
        {
            return (HTTPSIsEnabled ? "https://" : "http://") + Domain + "/" + path.TrimStart('/');
        }

        public string getWebServiceUrl(string serviceName)
        {
            return getShopUrl("inshop/webservices/" + serviceName);
        }
    }

    /// <summary>
    /// Folders the Designer works with; filled at start from the config's "Shop.Directories".
    /// </summary>
    public class DesignerPaths
    {
        public string ApplicationRoot;
        public string Appdata;
        public string LocalUser;
        public string Config;
        public string Bin;
        public string Modules;
        public string Languages;
        public string Log;
        public string Temp;
        public string Cache;
    }
}
