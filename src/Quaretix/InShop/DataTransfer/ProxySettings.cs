/*
 * Holds the proxy settings for web service and FTP connections and turns them into IWebProxy
 * objects. The settings are plain values. WWWProxy and FTPProxy change only when RebuildWWWProxy
 * or RebuildFTPProxy is called, so those must run after the settings are changed. Both rebuilds go
 * through BuildProxy, which picks the proxy from ProxyMode and then sets credentials from
 * ProxyCredentialsMode.
 */
using System;
using System.Net;

namespace Quaretix.InShop.DataTransfer
{
	public enum ProxyModeEnum
	{
		/// <summary>Proxy of the system (Internet settings).</summary>
		System = 0,
		/// <summary>Direct connection.</summary>
		None = 1,
		/// <summary>Host and port given in the settings.</summary>
		Manual = 2
	}

	public enum ProxyCredentialsModeEnum
	{
		None = 0,
		/// <summary>Credentials of the logged-on user.</summary>
		Default = 1,
		/// <summary>User name, password and domain given in the settings.</summary>
		Manual = 2
	}

	/// <summary>
	/// Proxy used for the web service (WWW) and FTP connections.
	/// </summary>
	public class ProxySettings
	{
		public ProxyModeEnum ProxyMode { get; set; } = ProxyModeEnum.System;
		public ProxyCredentialsModeEnum ProxyCredentialsMode { get; set; } = ProxyCredentialsModeEnum.Default;
		public string WwwProxyHost { get; set; } = String.Empty;
		public int WwwProxyPort { get; set; } = 8080;
		public string FtpProxyHost { get; set; } = String.Empty;
		public int FtpProxyPort { get; set; } = 8080;
		public bool FtpProxyEnabled { get; set; }
		public string ProxyUsername { get; set; } = String.Empty;
		public string ProxyPassword { get; set; } = String.Empty;
		public string ProxyDomain { get; set; } = String.Empty;

		/// <summary>
		/// Until RebuildWWWProxy runs, WWWProxy is the framework default proxy, not one built from
		/// these settings; FTPProxy stays null until RebuildFTPProxy runs.
		/// </summary>
		private IWebProxy _WWWProxy = WebRequest.DefaultWebProxy;
		public IWebProxy WWWProxy { get { return _WWWProxy; } }
		private IWebProxy _FTPProxy = null;
		public IWebProxy FTPProxy { get { return _FTPProxy; } }

		public void RebuildWWWProxy()
		{
			_WWWProxy = BuildProxy(WwwProxyHost, WwwProxyPort);
		}

		public void RebuildFTPProxy()
		{
			// With FtpProxyEnabled false, FTPProxy becomes null whatever ProxyMode says.
			_FTPProxy = FtpProxyEnabled ? BuildProxy(FtpProxyHost, FtpProxyPort) : null;
		}

		private IWebProxy BuildProxy(string host, int port)
		{
			IWebProxy proxy;
			switch (ProxyMode)
			{
				case ProxyModeEnum.None:
					// None returns before the credentials switch, so a direct connection never
					// gets credentials set here.
					return null;
				case ProxyModeEnum.Manual:
					proxy = new WebProxy(host, port);
					break;
				// Any value other than None and Manual, including System, takes the system proxy.
				// Manual uses host and port as given, with 8080 as the port unless it was changed.
				default:
					proxy = WebRequest.GetSystemWebProxy();
					break;
			}
			// ProxyCredentialsModeEnum.None matches no case, so the proxy keeps whatever
			// credentials it came with.
			switch (ProxyCredentialsMode)
			{
				case ProxyCredentialsModeEnum.Default:
					proxy.Credentials = CredentialCache.DefaultCredentials;
					break;
				case ProxyCredentialsModeEnum.Manual:
					proxy.Credentials = new NetworkCredential(ProxyUsername, ProxyPassword, ProxyDomain);
					break;
			}
			return proxy;
		}
	}
}
