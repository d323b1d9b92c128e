/*
 * Prepares the MoneyS5 connector for the designer. The constructor loads the stored manager
 * settings, obtains a setuper object, and sets the six XML schema paths under the application
 * root's exchangeclient folder. GenerateConfig copies the settings into the setuper: connection,
 * shop identity, preferences, image sources, code mappings and per-rule schema values. It then
 * validates the result and saves it only when it is valid. GetPreparedConnector runs
 * GenerateConfig and builds a MoneyS5Connector only on success. IsConnected copies just the
 * connection and shop fields before testing. The constructor creates the settings and setuper
 * once, and every later call shares them.
 */
using System.IO;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.MoneyS5Connectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.MoneyS5
{
    public class MoneyS5ConnectorManager : DataConnectorManager
    {
        /// <summary>
        /// Created and reloaded once in the constructor, then read by GenerateConfig and
        /// IsConnected; the private setter means outside code cannot swap it.
        /// </summary>
        private MoneyS5ConnectorManagerSettings _settings;

        /// <summary>
        /// Accumulates the values copied from Settings; its Valid, Save and IsConnected act on
        /// whatever was copied last.
        /// </summary>
        private MoneyS5Setuper _setuper;

        public MoneyS5ConnectorManager(Quaretix.InShop.Designer.Modules.DesignerInfrastructure infrastructure)
            : base(infrastructure)
        {
            Settings = new MoneyS5ConnectorManagerSettings();
            // Reload fills the new object from storage so the first GenerateConfig sees saved
            // values rather than defaults.
            Settings.Reload();
            // The setuper is obtained through the deployer for the MoneyS5Connector type rather
            // than constructed directly.
            _setuper = DataConnectorDeployer.Deploy<MoneyS5Setuper>(typeof(MoneyS5Connector));
            // Each schema path nests two Path.Combine calls, so an application root of C:\App
            // gives C:\App\exchangeclient\catalogue_moneyS5.xml.
            CatalogueImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "catalogue_moneyS5.xml");
            OrdersImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_moneyS5.xml");
            CustomerImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_moneyS5.xml");
            CustomerExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_moneyS5_export.xml");
            OrdersExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_moneyS5_export.xml");
            StoreStatesImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "storeStates_moneyS5.xml");
        }

        public MoneyS5ConnectorManagerSettings Settings
        {
            get { return _settings; }
            private set { _settings = value; }
        }

        public MoneyS5Setuper Setuper
        {
            get { return _setuper; }
            private set
            {
                _setuper = value;
            }
        }

        /// <summary>
        /// Pushes every setting into the setuper, validates, and saves the configuration only when
        /// validation passes; the returned ValidResult tells the caller which happened.
        /// </summary>
        public override ValidResult GenerateConfig()
        {
            Setuper.IsLogServiceEnable = Settings.LogServiceEnable;
            
            // The log file is placed in the export template location, so that location must
            // already be set on the setuper when this runs.
            Setuper.MoneyLogFile = Path.Combine(Setuper.ExportLocations.TemplateLocation, "MoneyS5Log.txt");
            
            Setuper.SQLServerName = Settings.SQLServerName;
            Setuper.SQLInstanceName = Settings.SQLInstanceName;
            Setuper.SQLLocalAtribute = Settings.SQLLocalAtribute;
            Setuper.SQLAuthorization = Settings.SQLAuthorization;
            Setuper.SQLID = Settings.SQLID;
            Setuper.SQLPassword = Settings.SQLPassword;
            Setuper.SQLDB = Settings.SQLDB;
            
            Setuper.eShopGUID = Settings.eShopGUID;
            Setuper.eShopName = Settings.eShopName;
            Setuper.PreferenceWraper.UsePriceWithVat = Settings.UsePriceWithVat;
            Setuper.PreferenceWraper.OrderDateTimeIgnoreTo = Settings.OrderDateTimeIgnoreTo;
            Setuper.PreferenceWraper.WithAlreadyExportedOrders = Settings.WithAlreadyExportedOrders;
            Setuper.PreferenceWraper.NewLevelParentLevel = Settings.Level;
            Setuper.PreferenceWraper.NewLevelParentLevelType = Settings.LevelType;
            
            Setuper.PreferenceWraper.ImportCategoryImg = Settings.ImportCategoryImg;
            Setuper.ImportLocations.SourceFileLocationImgCategory = Settings.SourceFileLocationImgCategory;
            // Image source folders are kept only on the import side; the export side is set to an
            // empty string.
            Setuper.ExportLocations.SourceFileLocationImgCategory = string.Empty;
            Setuper.PreferenceWraper.ImportProductImg = Settings.ImportProductImg;
            Setuper.ImportLocations.SourceFileLocationImgProduct = Settings.SourceFileLocationImgProduct;
            Setuper.ExportLocations.SourceFileLocationImgProduct = string.Empty;
            Setuper.PreferenceWraper.ImportProductImgDB = Settings.ImportProductImgDB;
            Setuper.PreferenceWraper.ImportProductAttachmentDB = Settings.ImportProductAttachmentDB;
            Setuper.ImportLocations.SourceFileLocationFromDB = Settings.SourceFileLocationFromDB;
            Setuper.ExportLocations.SourceFileLocationFromDB = string.Empty;
            Setuper.PreferenceWraper.PrioritizeImageFromDB = Settings.PrioritizeImageFromDB;

            // The standard VAT rate is looked up by its key, and its per-country rates fill the
            // setuper's default standard-rate mapping.
            VATRate rate = this.Infrastructure.BusinessCore.GetVatRate("VATRATE_STANDARD");
            PrepareDefaultStandardRateMapping(Setuper.DefaultStandardRateMapping,rate.CountryVATRates);
            PrepareMapping(Setuper.RateTypesMapping, Settings.VatRateMapping);
            PrepareMapping(Setuper.PricelistMapping, Settings.PriceListMapping);
            PrepareMapping(Setuper.CurrencyMapping, Settings.CurrencyMapping);
            PrepareMapping(Setuper.LanguagesMapping, Settings.CurrencyMapping);
            PrepareMapping(Setuper.CountryMapping, Settings.CountryMapping);
            PrepareMapping(Setuper.LanguagesMapping, Settings.LanguagesMapping);
            PrepareMapping(Setuper.PaymentTypesMapping, Settings.PaymentsMapping);
            PrepareMapping(Setuper.DeliveryMethodsMapping, Settings.DeliveryMethodsMapping);

            // Schema values for each transfer rule are loaded before validation, so Valid checks
            // the rules with these values filled in.
            foreach (ObjectOfTransferPropertyRules rule in Setuper.TransferRulesSetting.Objects)
            {
                ExportSchemaSetuper.LoadSchemaValuesFromDb(rule);
            }

            ValidResult ret = Setuper.Valid();
            // When validation fails Save is not called, and the caller gets the failing result.
            if (ret.IsValid) Setuper.Save();
            return ret;
        }

        /// <summary>
        /// Copies only the connection and shop identity fields, so the connection can be tested
        /// without mappings, VAT lookup or validation; these values stay on the setuper afterwards.
        /// </summary>
        public override bool IsConnected()
        {
            Setuper.SQLServerName = Settings.SQLServerName;
            Setuper.SQLInstanceName = Settings.SQLInstanceName;
            Setuper.SQLLocalAtribute = Settings.SQLLocalAtribute;
            Setuper.SQLAuthorization = Settings.SQLAuthorization;
            Setuper.SQLID = Settings.SQLID;
            Setuper.SQLPassword = Settings.SQLPassword;
            Setuper.SQLDB = Settings.SQLDB;
            
            Setuper.eShopGUID = Settings.eShopGUID;
            Setuper.eShopName = Settings.eShopName;
            return Setuper.IsConnected();
        }


        /// <summary>
        /// Returns null with an invalid validResult when configuration fails, so callers must check
        /// validResult before using the connector. On success the configuration has just been
        /// saved, and the connector is built from its path.
        /// </summary>
        public override Quaretix.InShop.DataConnectors.DataConnector GetPreparedConnector(out ValidResult validResult)
        {
            validResult = this.GenerateConfig();
            if (!validResult.IsValid) return null;
            // The relation database is keyed by the MoneyS5 connector ID, which separates this
            // connector's stored relations from those of other connectors.
            return new MoneyS5Connector(Setuper.ConfigurationPath,
                new DataConnectorRelationDatabase(Infrastructure.DbEngine, DataConnectorRelationDatabase.MoneyS5ConnectorID), this.getDataStore());
        }

        protected override DataConnectorConvertor GetConvertor()
        {
            // The convertor receives this manager as well as the business core.
            return new MoneyS5ConnectorConvertor(Infrastructure.BusinessCore, this);
        }
    }
}
