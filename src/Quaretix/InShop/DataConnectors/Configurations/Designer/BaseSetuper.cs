/*
 * Base for editors of a connector's configuration file. The constructor loads the Configuration
 * once, and every property reads from or writes into that one loaded object, so changes stay in
 * memory until Save. Valid collects a message for each empty channel folder, and one for a missing
 * log folder when logging is on; derived classes can extend it. Save calls PrepareToSave so the
 * derived class can copy its own settings into the configuration, then writes the result back to
 * the path it was loaded from.
 */
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer
{
	/// <summary>
	/// Edits the configuration file of a connector for the Designer: folders, log, mappings and
	/// transfer rules; connectors add their own settings and checks.
	/// </summary>
	public abstract class BaseSetuper
	{
		private string _configurationPath;
		private Configuration _configuration;

		protected BaseSetuper(string configurationPath)
		{
			_configurationPath = configurationPath;
			// Load throws if the file is missing or its XML does not deserialize into
			// Configuration, so a setuper cannot be built without a readable file.
			_configuration = ConfigurationManager.Load(configurationPath);
		}

		public Configuration Configuration
		{
			get { return _configuration; }
		}

		public string ConfigurationPath
		{
			get { return _configurationPath; }
		}

		public Locations ImportLocations
		{
			get { return _configuration.Channels.Import.Locations; }
		}

		public Locations ExportLocations
		{
			get { return _configuration.Channels.Export.Locations; }
		}

		public string LogFolder
		{
			get { return _configuration.LogService.Folder; }
			set { _configuration.LogService.Folder = value; }
		}

		public string OldLogFolder
		{
			get { return _configuration.LogService.OldLogFolder; }
			set { _configuration.LogService.OldLogFolder = value; }
		}

		public bool IsLogServiceEnable
		{
			get { return _configuration.LogService.IsEnable; }
			set { _configuration.LogService.IsEnable = value; }
		}

		public bool IsBackupIsEnable
		{
			get { return _configuration.LogService.IsBackupEnable; }
			set { _configuration.LogService.IsBackupEnable = value; }
		}

		public TransferRulesSetting TransferRulesSetting
		{
			get { return _configuration.TransferRulesSetting; }
		}

		/// <summary>
		/// Each getter hands back the list the configuration returns, with no copy made here.
		/// </summary>
		public List<Mapping> RateTypesMapping { get { return _configuration.RateTypesMapping; } }
		public List<Mapping> PricelistMapping { get { return _configuration.PricelistMapping; } }
		public List<Mapping> CurrencyMapping { get { return _configuration.CurrencyMapping; } }
		public List<Mapping> CountryMapping { get { return _configuration.CountryMapping; } }
		public List<Mapping> PaymentTypesMapping { get { return _configuration.PaymentTypesMapping; } }
		public List<Mapping> DeliveryMethodsMapping { get { return _configuration.DeliveryMethodsMapping; } }
		public List<Mapping> LanguagesMapping { get { return _configuration.LanguagesMapping; } }
		public List<Mapping> OrderStateMapping { get { return _configuration.OrderStateMapping; } }
		public List<Mapping> DefaultStandardRateMapping { get { return _configuration.DefaultStandardRateMapping; } }

		/// <summary>
		/// Checks the settings common to all connectors: the folders of both channels.
		/// </summary>
		public virtual ValidResult Valid()
		{
			ValidResult result = new ValidResult();
			// The four folders are checked separately, so a channel with both folders empty gets
			// two identical messages.
			CheckLocation(result, "Import", ImportLocations.SourceDataLocation);
			CheckLocation(result, "Import", ImportLocations.TargetDataLocation);
			CheckLocation(result, "Export", ExportLocations.SourceDataLocation);
			CheckLocation(result, "Export", ExportLocations.TargetDataLocation);
			// The log folder is required only when logging is enabled; an empty folder with
			// logging off passes.
			if (IsLogServiceEnable && string.IsNullOrEmpty(LogFolder))
				result.Add("Není nastavena složka protokolů.");
			return result;
		}

		private static void CheckLocation(ValidResult result, string channel, string location)
		{
			if (string.IsNullOrEmpty(location))
				result.Add(string.Format("{0}: není nastavena pracovní složka.", channel));
		}

		/// <summary>The external system can be reached with the settings.</summary>
		public abstract bool IsConnected();

		/// <summary>Writes the setuper's own settings into the configuration.</summary>
		protected abstract void PrepareToSave();

		/// <summary>
		/// A caller gets null here unless a derived class overrides this method.
		/// </summary>
		public virtual ExternalDataSourceAccess GetDirectAccess()
		{
			return null;
		}

		public void Save()
		{
			// PrepareToSave runs first so the derived settings reach the file. The file always
			// goes to the path given to the constructor.
			PrepareToSave();
			ConfigurationManager.Save(_configuration, _configurationPath);
		}
	}
}
