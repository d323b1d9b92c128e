/*
 * Drives the Money Sx connector from the Designer. The manager copies the stored user settings
 * onto one MoneySxSetuper, lets that setuper validate itself, saves it only when valid, and builds
 * a ready connector only from a valid result. The connection test reuses the same setuper but
 * refreshes just the connection fields. The convertor regenerates the configuration through the
 * same manager before building its own connector, keys each conversion by e-shop name, and links
 * Money Sx products, orders and customers to shop records by catalogue number, order number and
 * e-mail. All of these paths share the manager's one setuper.
 */
using System;
using System.IO;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.MoneySxConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.MoneySx
{
    /// <summary>
    /// Manager for the Money Sx connector: copies the user's settings into the setuper, which
    /// validates them and saves the configuration, and prepares the connector for a run.
    /// </summary>
    public class MoneySxConnectorManager : DataConnectorManager
    {
        private MoneySxConnectorManagerSettings _settings;
        private MoneySxSetuper _setuper;

        public MoneySxConnectorManager(Quaretix.InShop.Designer.Modules.DesignerInfrastructure infrastructure)
            : base(infrastructure)
        {
            // Reload fills the settings from the settings provider before any property is read
            // below.
            Settings = new MoneySxConnectorManagerSettings();
            Settings.Reload();
            // This is the single setuper every later call writes into; GenerateConfig, IsConnected
            // and GetPreparedConnector all change or read this instance rather than a fresh one.
            _setuper = DataConnectorDeployer.Deploy<MoneySxSetuper>(typeof(MoneySxConnector));
            // Schema part files live in the exchangeclient folder under the Designer's application
            // root. The base class schema generators skip any of these paths whose file does not
            // exist, so a missing part just leaves its section out of the EXCHANGE document.
            string schemaFolder = Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient");
            CatalogueImportSchemaPath = Path.Combine(schemaFolder, "catalogue_moneySx.xml");
            OrdersImportSchemaPath = Path.Combine(schemaFolder, "orders_moneySx.xml");
            CustomerImportSchemaPath = Path.Combine(schemaFolder, "customer_moneySx.xml");
            CustomerExportSchemaPath = Path.Combine(schemaFolder, "customer_moneySx_export.xml");
            OrdersExportSchemaPath = Path.Combine(schemaFolder, "orders_moneySx_export.xml");
            StoreStatesImportSchemaPath = Path.Combine(schemaFolder, "storeStates_moneySx.xml");
        }

        /// <summary>
        /// The setter is private, so the instance is fixed at construction and callers change
        /// values on it rather than replacing it.
        /// </summary>
        public MoneySxConnectorManagerSettings Settings
        {
            get { return _settings; }
            private set { _settings = value; }
        }

        public MoneySxSetuper Setuper
        {
            get { return _setuper; }
        }

        /// <summary>
        /// Copies only the database and e-shop identity fields. It is shared by IsConnected and
        /// GenerateConfig, so a connection test sees the same values a generated configuration
        /// would, without touching the other preferences.
        /// </summary>
        private void SetConnection()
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
        }

        /// <summary>
        /// Builds the setuper from the current settings and saves it only when its own validation
        /// passes; otherwise the failing result is returned and nothing is saved.
        /// </summary>
        public override ValidResult GenerateConfig()
        {
            // Every value is copied on each call, overwriting whatever the shared setuper held
            // from an earlier call.
            Setuper.IsLogServiceEnable = Settings.LogServiceEnable;
            SetConnection();
            Setuper.ExportUserID = Settings.ExportUserID;
            Setuper.ExportSchemaKodCustommer = Settings.ExportSchemaKodCustommer;
            Setuper.ExportSchemaKodOrder = Settings.ExportSchemaKodOrder;

            Setuper.PreferenceWraper.ImportCategoryImg = Settings.ImportCategoryImg;
            Setuper.PreferenceWraper.ImportProductImg = Settings.ImportProductImg;
            Setuper.PreferenceWraper.ImportProductImgDB = Settings.ImportProductImgDB;
            Setuper.PreferenceWraper.ImportProductAttachmentDB = Settings.ImportProductAttachmentDB;
            Setuper.PreferenceWraper.PrioritizeImageFromDB = Settings.PrioritizeImageFromDB;
            Setuper.PreferenceWraper.OrderCustomerAsFirm = Settings.OrderCustomerAsFirm;
            Setuper.PreferenceWraper.OrderCurrencyToDefaultCurrency = Settings.OrderCurrencyToDefaultCurrency;
            Setuper.PreferenceWraper.UseAdrKeyCustomer = Settings.UseAdrKeyCustomer;
            Setuper.PreferenceWraper.AdrKeyCustomer = Settings.AdrKeyCustomer;
            Setuper.PreferenceWraper.UseAdrKeySendNews = Settings.UseAdrKeySendNews;
            Setuper.PreferenceWraper.AdrKeySendNews = Settings.AdrKeySendNews;
            Setuper.PreferenceWraper.UseKatKeyRoot = Settings.UseKatKeyRoot;
            Setuper.PreferenceWraper.KatKeyRoot = Settings.KatKeyRoot;
            Setuper.PreferenceWraper.UseProductKeyElectornic = Settings.UseProductKeyElectornic;
            Setuper.PreferenceWraper.ProductKeyElectornic = Settings.ProductKeyElectornic;
            Setuper.PreferenceWraper.UseProductKeyService = Settings.UseProductKeyService;
            Setuper.PreferenceWraper.ProductKeyService = Settings.ProductKeyService;
            Setuper.PreferenceWraper.UseProductKeySeconhand = Settings.UseProductKeySeconhand;
            Setuper.PreferenceWraper.ProductKeySeconhand = Settings.ProductKeySeconhand;
            Setuper.PreferenceWraper.UseProductKeyReconditioned = Settings.UseProductKeyReconditioned;
            Setuper.PreferenceWraper.ProductKeyReconditioned = Settings.ProductKeyReconditioned;
            Setuper.PreferenceWraper.UseProductKeyDamaged = Settings.UseProductKeyDamaged;
            Setuper.PreferenceWraper.ProductKeyDamaged = Settings.ProductKeyDamaged;
            Setuper.PreferenceWraper.UseMapSizeToPropertyHeight = Settings.UseMapSizeToPropertyHeight;
            Setuper.PreferenceWraper.MapSizeToPropertyHeight = Settings.MapSizeToPropertyHeight;
            Setuper.PreferenceWraper.UseMapSizeToPropertyWidth = Settings.UseMapSizeToPropertyWidth;
            Setuper.PreferenceWraper.MapSizeToPropertyWidth = Settings.MapSizeToPropertyWidth;
            Setuper.PreferenceWraper.UseMapSizeToPropertyLength = Settings.UseMapSizeToPropertyLength;
            Setuper.PreferenceWraper.MapSizeToPropertyLength = Settings.MapSizeToPropertyLength;
            Setuper.PreferenceWraper.UseMapSizeToPropertyWeight = Settings.UseMapSizeToPropertyWeight;
            Setuper.PreferenceWraper.MapSizeToPropertyWeight = Settings.MapSizeToPropertyWeight;
            Setuper.PreferenceWraper.AlternativaIsCoupled = Settings.AlternativaIsCoupled;
            Setuper.PreferenceWraper.DoplnekIsCoupled = Settings.DoplnekIsCoupled;
            Setuper.PreferenceWraper.NahradaIsCoupled = Settings.NahradaIsCoupled;
            Setuper.PreferenceWraper.KeyAltCoupled = Settings.KeyAltCoupled;
            Setuper.PreferenceWraper.KeyAltComponent = Settings.KeyAltComponent;
            Setuper.PreferenceWraper.KeyDoplCoupled = Settings.KeyDoplCoupled;
            Setuper.PreferenceWraper.KeyDoplComponent = Settings.KeyDoplComponent;
            Setuper.PreferenceWraper.KeyNahrCoupled = Settings.KeyNahrCoupled;
            Setuper.PreferenceWraper.KeyNahrComponent = Settings.KeyNahrComponent;
            Setuper.PreferenceWraper.UseAltProductAsComponent = Settings.UseAltProductAsComponent;
            Setuper.PreferenceWraper.UseDoplProductAsComponent = Settings.UseDoplProductAsComponent;
            Setuper.PreferenceWraper.UseNahrProductAsComponent = Settings.UseNahrProductAsComponent;
            Setuper.PreferenceWraper.MapCatalogueNumber = Settings.MapCatalogueNumber;
            Setuper.PreferenceWraper.MapEAN = Settings.MapEAN;
            Setuper.PreferenceWraper.MapISBN = Settings.MapISBN;
            Setuper.PreferenceWraper.MapProductName = Settings.MapProductName;
            Setuper.PreferenceWraper.MapProductDescription = Settings.MapProductDescription;
            Setuper.PreferenceWraper.MapProductEnhancedDescription = Settings.MapProductEnhancedDescription;
            Setuper.PreferenceWraper.UsePriceWithVat = Settings.UsePriceWithVat;
            Setuper.PreferenceWraper.OrderDateTimeIgnoreTo = Settings.OrderDateTimeIgnoreTo;
            Setuper.PreferenceWraper.WithAlreadyExportedOrders = Settings.WithAlreadyExportedOrders;
            // The level settings come from the common base settings and decide where new
            // categories are placed.
            Setuper.PreferenceWraper.NewLevelParentLevel = Settings.Level;
            Setuper.PreferenceWraper.NewLevelParentLevelType = Settings.LevelType;

            // Image and attachment source folders apply to import only; their export counterparts
            // are set to empty strings on every call.
            Setuper.ImportLocations.SourceFileLocationImgCategory = Settings.SourceFileLocationImgCategory;
            Setuper.ExportLocations.SourceFileLocationImgCategory = string.Empty;
            Setuper.ImportLocations.SourceFileLocationImgProduct = Settings.SourceFileLocationImgProduct;
            Setuper.ExportLocations.SourceFileLocationImgProduct = string.Empty;
            Setuper.ImportLocations.SourceFileLocationFromDB = Settings.SourceFileLocationFromDB;
            Setuper.ExportLocations.SourceFileLocationFromDB = string.Empty;

            // The default VAT mapping comes from the shop's standard rate. For each country rate
            // whose country BusinessCore resolves, the rate is written with the invariant culture
            // (for example 20.5 as "20.5", not "20,5") and paired with the country's unique ID;
            // countries that are not found are skipped.
            VATRate rate = this.Infrastructure.BusinessCore.GetVatRate("VATRATE_STANDARD");
            PrepareDefaultStandardRateMapping(Setuper.DefaultStandardRateMapping, rate.CountryVATRates);
            // PrepareMapping clears each target list before filling it, so repeated GenerateConfig
            // calls do not duplicate entries; a null settings list leaves the target empty.
            PrepareMapping(Setuper.RateTypesMapping, Settings.VatRateMapping);
            PrepareMapping(Setuper.PricelistMapping, Settings.PriceListMapping);
            PrepareMapping(Setuper.CurrencyMapping, Settings.CurrencyMapping);
            PrepareMapping(Setuper.CountryMapping, Settings.CountryMapping);
            PrepareMapping(Setuper.LanguagesMapping, Settings.LanguagesMapping);
            PrepareMapping(Setuper.PaymentTypesMapping, Settings.PaymentsMapping);
            PrepareMapping(Setuper.DeliveryMethodsMapping, Settings.DeliveryMethodsMapping);
            // The flags and own-fields mappings live on the setuper's Configuration object rather
            // than on the setuper itself.
            PrepareMapping(Setuper.Configuration.FlagsTypesMapping, Settings.FlagsMapping);
            PrepareMapping(Setuper.Configuration.OwnFieldsMapping, Settings.OwnFieldsMapping);

            // ExportSchemaSetuper is created from the SQL configuration on first use; each
            // transfer-rule object gets its stored values loaded before validation runs.
            foreach (ObjectOfTransferPropertyRules rule in Setuper.TransferRulesSetting.Objects)
            {
                ExportSchemaSetuper.LoadSchemaValuesFromDb(rule);
            }

            // Validation runs last, after every value is in place; an invalid result is returned
            // and nothing is saved.
            ValidResult ret = Setuper.Valid();
            if (ret.IsValid) Setuper.Save();
            return ret;
        }

        /// <summary>
        /// Tests the connection with only the connection fields refreshed; no validation or save
        /// happens here.
        /// </summary>
        public override bool IsConnected()
        {
            SetConnection();
            return Setuper.IsConnected();
        }

        /// <summary>
        /// validResult carries the outcome of GenerateConfig on every path, and null is returned
        /// when it is invalid, so callers check validResult before using the connector. The
        /// connector gets the configuration path, a relation database bound to the engine under the
        /// Money Sx connector ID, and the data store built from the warehouse's server, database
        /// and shop name.
        /// </summary>
        public override Quaretix.InShop.DataConnectors.DataConnector GetPreparedConnector(out ValidResult validResult)
        {
            validResult = this.GenerateConfig();
            if (!validResult.IsValid) return null;
            return new MoneySxConnector(Setuper.ConfigurationPath,
                new DataConnectorRelationDatabase(Infrastructure.DbEngine, DataConnectorRelationDatabase.MoneySxConnectorID), this.getDataStore());
        }

        /// <summary>
        /// Called once by the base Convertor property, which keeps the returned instance.
        /// </summary>
        protected override DataConnectorConvertor GetConvertor()
        {
            return new MoneySxConnectorConvertor(Infrastructure.BusinessCore, this);
        }
    }

    /// <summary>
    /// Links products, orders and customers of the Money Sx e-shop (its CONVERT_ documents) to the
    /// shop's records: products by catalogue number, orders by document number, customers by e-mail.
    /// </summary>
    public class MoneySxConnectorConvertor : DataConnectorConvertor
    {
        private const string ConvertorKey = "MONEYSXCONNECTORCONVERTOR_{0}";

        private MoneySxConnectorManager connectorManager;

        /// <summary>
        /// The base is given the same connector ID that the relation databases use.
        /// </summary>
        public MoneySxConnectorConvertor(BusinessCore businessCore, MoneySxConnectorManager connectorManager)
            : base(businessCore, DataConnectorRelationDatabase.MoneySxConnectorID)
        {
            this.connectorManager = connectorManager;
        }

        /// <summary>E-shop of Money Sx the conversion is done for.</summary>
        public string eShopName { get; set; }

        /// <summary>
        /// Regenerates the configuration through the manager before building the connector, so the
        /// conversion reads the current settings; the relation database here uses BusinessCore's
        /// DBEngineMod.
        /// </summary>
        protected override Quaretix.InShop.DataConnectors.DataConnector GetDataConnector()
        {
            this.connectorManager.GenerateConfig();
            return new MoneySxConnector(this.connectorManager.Setuper.ConfigurationPath,
                new DataConnectorRelationDatabase(this.BusinessCore.DBEngineMod, DataConnectorRelationDatabase.MoneySxConnectorID), this.connectorManager.getDataStore());
        }

        /// <summary>
        /// Keys the conversion by eShopName, which has to be assigned on this convertor because it
        /// is not read from Settings; an empty name throws. The prefix "MONEYSXCONNECTORCONVERTOR_"
        /// is 26 characters, so a name of up to 24 characters gives a key of at most 50 and is used
        /// as is. A 25-character name gives 51 and is replaced by its stable hash.
        /// </summary>
        protected override string GetConvertorKey()
        {
            if (string.IsNullOrEmpty(eShopName))
                throw new Exception("Nebyl nastaven eShop Money Sx.");
            string key = string.Format(ConvertorKey, eShopName);
            if (key.Length > 50)
                key = string.Format(ConvertorKey, GetKeyStableHashCode(eShopName).ToString());
            return key;
        }

        /// <summary>
        /// Pairs the shop product found by the reader's catalogueNumber attribute with its
        /// externalID in the Products relation table.
        /// </summary>
        protected override void ConvertProduct(XmlReader reader)
        {
            this.RelationDatabaseUpdate(this.GetProductUniqueID(reader["catalogueNumber"]), reader["externalID"], "Products");
        }

        /// <summary>
        /// Does the same pairing for orders, looked up by numberOrder, in the Orders table.
        /// </summary>
        protected override void ConvertOrder(XmlReader reader)
        {
            this.RelationDatabaseUpdate(this.GetOrderUniqueID(reader["numberOrder"]), reader["externalID"], "Orders");
        }

        /// <summary>
        /// Customers are looked up by the email attribute and recorded in the Customers table.
        /// </summary>
        protected override void ConvertCustomer(XmlReader reader)
        {
            this.RelationDatabaseUpdate(this.GetAccountUniqueID(reader["email"]), reader["externalID"], "Customers");
        }
    }
}
