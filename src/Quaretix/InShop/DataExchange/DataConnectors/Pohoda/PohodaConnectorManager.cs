/*
 * Turns the Designer's stored connector settings into a saved PohodaSetuper configuration and
 * builds a PohodaConnector from it. The constructor loads the settings, gets the setuper from
 * DataConnectorDeployer and sets the schema file paths under the application root. GenerateConfig
 * copies the settings, code-book mappings and export schema values into the setuper, and it saves
 * only after validation succeeds. GetPreparedConnector calls GenerateConfig first, so a connector
 * is only built right after a successful save and is given the setuper's ConfigurationPath.
 * IsConnected copies only the connection fields before it asks the setuper.
 */
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.PohodaConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda
{
	/// <summary>
	/// Designer side of the Pohoda connector: copies the user's settings into the setuper, which
	/// validates them and saves the configuration, and prepares the connector for a run.
	/// </summary>
	public class PohodaConnectorManager : DataConnectorManager
	{
		/// <summary>
		/// Loaded in the constructor. The Settings property returns this same instance, so edits
		/// made through it are the values that GenerateConfig and IsConnected copy into the
		/// setuper.
		/// </summary>
		private PohodaConnectorManagerSettings _settings;
		private PohodaSetuper _setuper;

		public PohodaConnectorManager(DesignerInfrastructure infrastructure)
			: base(infrastructure)
		{
			_settings = new PohodaConnectorManagerSettings();
			// Reload is called before any value is read, so a new manager starts from the values
			// its provider holds.
			_settings.Reload();
			// The setuper is deployed for the PohodaConnector type, and every value this manager
			// writes goes through this one instance.
			_setuper = DataConnectorDeployer.Deploy<PohodaSetuper>(typeof(PohodaConnector));
			// All six schema files are expected in the exchangeclient folder under the Designer's
			// application root.
			string schemaFolder = Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient");
			CatalogueImportSchemaPath = Path.Combine(schemaFolder, "catalogue_pohoda.xml");
			OrdersImportSchemaPath = Path.Combine(schemaFolder, "orders_pohoda.xml");
			CustomerImportSchemaPath = Path.Combine(schemaFolder, "customer_pohoda.xml");
			CustomerExportSchemaPath = Path.Combine(schemaFolder, "customer_pohoda_export.xml");
			OrdersExportSchemaPath = Path.Combine(schemaFolder, "orders_pohoda_export.xml");
			StoreStatesImportSchemaPath = Path.Combine(schemaFolder, "storeStates_pohoda.xml");
		}

		public PohodaConnectorManagerSettings Settings
		{
			get { return _settings; }
		}

		public PohodaSetuper Setuper
		{
			get { return _setuper; }
		}

		/// <summary>
		/// Copies only the three connection values. GenerateConfig and IsConnected both use it, so
		/// both test the credentials the user currently has in Settings.
		/// </summary>
		private void SetConnection()
		{
			_setuper.AppPath = _settings.PohodaAppPath;
			_setuper.UserName = _settings.UserName;
			_setuper.Password = _settings.Password;
		}

		/// <summary>
		/// Builds the setuper from the current settings and saves it only when its own validation
		/// passes; otherwise the failing result is returned and nothing is saved.
		/// </summary>
		public override ValidResult GenerateConfig()
		{
			_setuper.IsLogServiceEnable = _settings.LogServiceEnable;
			SetConnection();
			_setuper.PreferenceWraper.ExternalHomeCurrency = _settings.HomeCurrency;
			_setuper.PreferenceWraper.NewLevelParentLevel = _settings.Level;
			_setuper.PreferenceWraper.NewLevelParentLevelType = _settings.LevelType;
			_setuper.PreferenceWraper.ImportWithSelectedLanguague = _settings.ImportWithSelectedLanguague;
			_setuper.PreferenceWraper.ImportWithSelectedLanguagueID = _settings.ImportWithSelectedLanguagueID;

			// Eight code-book mappings (VAT rates, price lists, currencies, countries, languages,
			// payments, delivery methods and order states) are moved pairwise through
			// PrepareMapping before validation, so Valid checks them too.
			PrepareMapping(_setuper.RateTypesMapping, _settings.VatRateMapping);
			PrepareMapping(_setuper.PricelistMapping, _settings.PriceListMapping);
			PrepareMapping(_setuper.CurrencyMapping, _settings.CurrencyMapping);
			PrepareMapping(_setuper.CountryMapping, _settings.CountryMapping);
			PrepareMapping(_setuper.LanguagesMapping, _settings.LanguagesMapping);
			PrepareMapping(_setuper.PaymentTypesMapping, _settings.PaymentsMapping);
			PrepareMapping(_setuper.DeliveryMethodsMapping, _settings.DeliveryMethodsMapping);
			PrepareMapping(_setuper.OrderStateMapping, _settings.OrderStateMapping);

			// Every transfer rule object gets its schema values from the database before
			// validation, so both the check and the saved configuration use the database's current
			// values.
			foreach (ObjectOfTransferPropertyRules rule in _setuper.TransferRulesSetting.Objects)
				ExportSchemaSetuper.LoadSchemaValuesFromDb(rule);

			ValidResult result = _setuper.Valid();
			if (result.IsValid) _setuper.Save();
			return result;
		}

		public override bool IsConnected()
		{
			// The connection fields are refreshed first, so a test made right after editing the
			// settings uses the new values without building the whole configuration.
			SetConnection();
			return _setuper.IsConnected();
		}

		public override Quaretix.InShop.DataConnectors.DataConnector GetPreparedConnector(out ValidResult validResult)
		{
			// GenerateConfig runs on every call, so the connector always gets a configuration
			// rebuilt from the current settings. On an invalid result the caller gets null and
			// finds the reason in validResult.
			validResult = GenerateConfig();
			if (!validResult.IsValid) return null;
			// The connector receives the path the setuper saved to, a relation database bound to
			// the Pohoda connector ID on the Designer's database engine, and the base class's data
			// store.
			return new PohodaConnector(_setuper.ConfigurationPath,
				new DataConnectorRelationDatabase(Infrastructure.DbEngine, DataConnectorRelationDatabase.PohodaConnectorID), getDataStore());
		}

		protected override DataConnectorConvertor GetConvertor()
		{
			return new PohodaConnectorConvertor(Infrastructure.BusinessCore, this);
		}
	}
}
