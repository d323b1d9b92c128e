/*
 * Manages an external-shop connector for the designer. The constructor keeps the settings, deploys
 * a setuper and builds three import schema paths. GenerateConfig copies settings into the setuper,
 * validates them and saves them. GetPreparedConnector runs GenerateConfig first and builds a
 * connector only when that result is valid, so the connector reads the configuration just written.
 * IsConnected defers to the setuper, and GetConvertor always throws.
 */
using System;
using System.IO;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.ExternalShopConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.ExternalShop
{
    public class ExternalShopConnectorManager : DataConnectorManager
    {
        #region fields
        private ExternalShopConnectorManagerSettings _settings;
        private ExternalShopSetuper _setuper;

        #endregion

        #region .ctor
        public ExternalShopConnectorManager(DesignerInfrastructure infrastructure, ExternalShopConnectorManagerSettings settings, string specificInstanceName)
            : base(infrastructure)
        {
            // GenerateConfig reads Settings again on every call, so changes made to this object
            // after construction reach the next generated configuration.
            this.Settings = settings;
            // The setuper is deployed per instance name, so each named instance keeps its own
            // configuration.
            this.Setuper = DataConnectorDeployer.MultiDeploy<ExternalShopSetuper>(typeof(ExternalShopConnector), specificInstanceName);

            // All three schema files sit in an "exchangeclient" folder under the application root.
            // For example, a root of C:\App gives C:\App\exchangeclient\catalogue_money.xml.
            this.CatalogueImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "catalogue_money.xml");
            this.OrdersImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_money.xml");
            this.CustomerImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_money.xml");
        }
        #endregion

        #region properties
        public ExternalShopConnectorManagerSettings Settings
        {
            get { return this._settings; }
            private set { this._settings = value; }
        }

        public ExternalShopSetuper Setuper
        {
            get { return this._setuper; }
            private set { this._setuper = value; }
        }
        #endregion

        #region public methods
        public override ValidResult GenerateConfig()
        {
            // Copies the file-import choice and the three data file paths into the setuper before
            // validation, so validation sees the current values.
            this.Setuper.PreferenceWraper.ImportDataFromFiles = this.Settings.ImportDataFromFiles;
            this.Setuper.ImportLocations.SourceFileCustomerData = this.Settings.DatFileImportCustomer;
            this.Setuper.ImportLocations.SourceFileOrderData = this.Settings.DatFileImportOrder;
            this.Setuper.ImportLocations.SourceFileProductData = this.Settings.DatFileImportProduct;

            // Saved only when valid; an invalid result leaves the previous configuration on disk
            // untouched.
            ValidResult result = this.Setuper.Valid();
            // If changes are valid save configuration
            if (result.IsValid) this.Setuper.Save();

            return result;
        }

        public override bool IsConnected()
        {
            return this.Setuper.IsConnected();
        }

        public override Quaretix.InShop.DataConnectors.DataConnector GetPreparedConnector(out ValidResult validResult)
        {
            // Validation and saving happen here on every call, so preparing a connector also
            // rewrites the stored configuration when it is valid.
            validResult = this.GenerateConfig();
            // Callers get null on invalid configuration and must inspect validResult rather than
            // assume a connector.
            if (!validResult.IsValid) return null;
            // The connector takes the setuper's configuration path, a relation database tied to
            // the external-shop connector ID and the data store from getDataStore.
            return new ExternalShopConnector(this.Setuper.ConfigurationPath,
                new DataConnectorRelationDatabase(Infrastructure.DbEngine, DataConnectorRelationDatabase.ExternalShopConnectorID), this.getDataStore());
        }

        /// <summary>
        /// Always throws; this manager cannot supply a converter.
        /// </summary>
        protected override DataConnectors.DataConnectorConvertor GetConvertor()
        {
            throw new Exception("Function GetConvertor not implemented!");
        }
        #endregion
    }
}
