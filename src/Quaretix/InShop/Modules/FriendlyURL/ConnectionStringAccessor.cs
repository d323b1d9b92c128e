using System.IO;
using System.Web;
using Quaretix.InShop.Misc.Configuration;

namespace Quaretix.InShop.Modules.FriendlyURL {
	public static class ConnectionStringAccessor {
		private static string _ConnectionString;

		/// <summary>
		/// A shared static value, set for the whole application domain. Until a ShopManager sets it,
		/// it is read from the shop's bin\config\config.xml (Shop.DatabaseLayer/SqlConnectionString).
		/// </summary>
		public static string ConnectionString {
			get {
				if (string.IsNullOrEmpty(_ConnectionString)) {
					ConfigManager config = new ConfigManager();
					config.LoadConfig(Path.Combine(HttpRuntime.AppDomainAppPath ?? Path.GetFullPath("."), "bin\\config\\config.xml"));
					_ConnectionString = config.ReadValue("Shop.DatabaseLayer", "SqlConnectionString");
				}
				return _ConnectionString;
			}
			set { _ConnectionString = value; }
		}
	}
}
