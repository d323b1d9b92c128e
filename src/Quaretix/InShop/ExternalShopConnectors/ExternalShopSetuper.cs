using System.IO;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.ExternalShopConnectors
{
	/// <summary>
	/// Settings of the external e-shop connector: the data files it imports.
	/// </summary>
	public class ExternalShopSetuper : BaseSetuper
	{
		public ExternalShopSetuper(string configurationPath)
			: base(configurationPath)
		{
		}

		public PreferenceWraper PreferenceWraper
		{
			get { return Configuration.PreferenceWraper; }
		}

		/// <summary>The data files given as local files exist (addresses on the web are not tried).</summary>
		public override bool IsConnected()
		{
			foreach (string file in new string[] { ImportLocations.SourceFileCustomerData, ImportLocations.SourceFileOrderData, ImportLocations.SourceFileProductData })
				if (!string.IsNullOrEmpty(file) && !file.Contains("://") && !File.Exists(file)) return false;
			return true;
		}

		protected override void PrepareToSave()
		{
		}
	}
}
