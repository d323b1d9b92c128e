using System;

namespace Quaretix.InShop.DataTransfer
{
	/// <summary>
	/// Connection settings of the exchange read from config.xml (shop address, FTP, proxy, data folder).
	/// </summary>
	public class ConfigTable
	{
		public string NestID { get; set; } = String.Empty;
		public string DataDir { get; set; } = String.Empty;
		public string WWWAddress { get; set; } = String.Empty;
		public bool HTTPSIsEnabled { get; set; }
		public string FtpAddress { get; set; } = String.Empty;
		public bool FtpEnabled { get; set; }
		public bool FTPSIsEnabled { get; set; }
		public string FtpUID { get; set; } = String.Empty;
		public string FtpPassword { get; set; } = String.Empty;
		public bool PassiveMode { get; set; } = true;
		/// <summary>Largest size of one zip part in bytes; 0 = no split.</summary>
		public long ZipMaxSize { get; set; }
		public ProxySettings ProxySettings { get; } = new ProxySettings();

		/// <summary>
		/// Address of a web service of the shop, e.g. "Exchange.asmx".
		/// </summary>
		public string getWebServiceUrl(string serviceName)
		{
			return WWWAddress.TrimEnd('/') + "/inshop/webservices/" + serviceName;
		}
	}
}
