/*
 * Builds, validates and saves the configuration for the Money data connector from stored designer
 * settings. The constructor reloads the settings, deploys a MoneySetuper for MoneyConnector and
 * sets the five exchange schema paths under the application's exchangeclient folder.
 * GenerateConfig copies the settings onto the setuper, fills the code-book mappings and loads
 * schema values for each transfer-rule object. It then validates the setuper and saves only on
 * success. GetPreparedConnector runs GenerateConfig before building a connector. IsConnected
 * copies most of the same connection and preference values before asking the setuper to test the
 * connection, so the test uses the current settings even if GenerateConfig has not run.
 */
using Quaretix.InShop.DataConnectors;
using System.IO;

using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.MoneyConnectors;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.DataExchange.DataConnectors.Money {
  public class MoneyConnectorManager : DataConnectorManager {

    /// <summary>
    /// Created and reloaded once in the constructor; the private setter means only this class
    /// replaces it, while callers may still change its values before GenerateConfig copies them.
    /// </summary>
    private MoneyConnectorManagerSettings _settings;
    public MoneyConnectorManagerSettings Settings {
      get {
        return this._settings;
      }
      private set {
        this._settings = value;
      }
    }

    /// <summary>
    /// Deployed once for the MoneyConnector type; GenerateConfig and IsConnected both write
    /// settings onto this same instance, so values set by one call remain for the next.
    /// </summary>
    private MoneySetuper _setuper;
    public MoneySetuper Setuper {
      get {
        return this._setuper;
      }
      private set {
        this._setuper = value;
      }
    }

    public MoneyConnectorManager(DesignerInfrastructure infrastructure)
      : base(infrastructure) {
      this.Settings = new MoneyConnectorManagerSettings();
      // Reload has to run before the setuper is deployed and before any method copies values,
      // otherwise GenerateConfig would pass default settings to the setuper.
      this.Settings.Reload();
      this.Setuper = DataConnectorDeployer.Deploy<MoneySetuper>(typeof(MoneyConnector));

      // Each schema path is ApplicationRoot joined with exchangeclient and a fixed file name; for
      // example, a root of C:\App gives C:\App\exchangeclient\catalogue_money.xml.
      this.CatalogueImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "catalogue_money.xml");
      this.OrdersImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_money.xml");
      this.CustomerImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_money.xml");
      this.CustomerExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_money_export.xml");
      this.OrdersExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_money_export.xml");
    }

    /// <summary>
    /// Copies every connector setting into the setuper, builds the mappings, validates, and writes
    /// the configuration only when it is valid; the returned ValidResult carries the messages
    /// either way.
    /// </summary>
    public override ValidResult GenerateConfig() {

      this.Setuper.IsLogServiceEnable = this.Settings.LogServiceEnable;

      // The log file goes into the export template location, so Deploy must already have set that
      // location.
      this.Setuper.MoneyLogFile = Path.Combine(this.Setuper.ExportLocations.TemplateLocation, "MoneyLog.txt");
      this.Setuper.Agenda = this.Settings.MoneyAgend;
      this.Setuper.Password = this.Settings.Password;
      this.Setuper.Year = this.Settings.MoneyYear;
      this.Setuper.MoneyIShopID = this.Settings.MoneyIShopID;
      this.Setuper.AppPath = this.Settings.MoneyAppPath;

      // Either flag turns the accounting year on: UseAccountingYear false with
      // UseAccountingYearFromMoney true still gives true.
      this.Setuper.PreferenceWraper.UseAccountingYear = this.Settings.UseAccountingYear || this.Settings.UseAccountingYearFromMoney;
      this.Setuper.PreferenceWraper.UsePriceWithVat = this.Settings.UsePriceWithVat;
      this.Setuper.PreferenceWraper.OrderStateExportDisable = this.Settings.OrderStateExportDisable;

      this.Setuper.PreferenceWraper.AccountingYearFrom = this.Settings.AccountingYearFrom;
      this.Setuper.PreferenceWraper.AccountingYearTo = this.Settings.AccountingYearTo;
      this.Setuper.PreferenceWraper.ExternalHomeCurrency = this.Settings.HomeCurrency;

      this.Setuper.PreferenceWraper.NewLevelParentLevel = this.Settings.Level;
      this.Setuper.PreferenceWraper.NewLevelParentLevelType = this.Settings.LevelType;

      this.Setuper.PreferenceWraper.OrderDescription = this.Settings.OrderDescription;
      this.Setuper.PreferenceWraper.ProductParameterAsSelectable = this.Settings.ProductParameterAsSelectable;

      this.Setuper.PreferenceWraper.SetDeliveryAddressInOrder = this.Settings.SetDeliveryAddressInOrder;

      // Import and export share one stylesheet location taken from the settings.
      this.Setuper.ImportLocations.StylesheetLocation = Settings.StylesheetLocation;
      this.Setuper.ExportLocations.StylesheetLocation = Settings.StylesheetLocation;

      this.Setuper.PreferenceWraper.LevelsOrdering = this.Settings.LevelsOrdering;

      this.Setuper.PreferenceWraper.IsDeliveryAddressAsItem = this.Settings.IsDeliveryAddressAsItem;
      this.Setuper.PreferenceWraper.DeliveryAddressItemDescription = this.Settings.DeliveryAddressItemDescription;
      this.Setuper.PreferenceWraper.UseRealStateStockStage = this.Settings.UseRealStateStockStage;
      this.Setuper.PreferenceWraper.UseCountPlusOrders = this.Settings.UseCountPlusOrders;
      this.Setuper.PreferenceWraper.UseCountMinusReservation = this.Settings.UseCountMinusReservation;
      this.Setuper.PreferenceWraper.UseNotNegativeCount = this.Settings.UseNotNegativeCount;
      this.Setuper.PreferenceWraper.CustomerMoneyCategory = this.Settings.CustomerMoneyCategory;
      this.Setuper.PreferenceWraper.UseDiscountAsAction = this.Settings.UseDiscountAsAction;


      this.Setuper.PreferenceWraper.UseTreeAsDepartment = this.Settings.UseTreeAsDepartment;
      this.Setuper.PreferenceWraper.UseCatNumfromPLU = this.Settings.UseCatNumfromPLU;
      this.Setuper.PreferenceWraper.ItemsInSetAsItemsInOrder = this.Settings.ItemsInSetAsItemsInOrder;

      this.Setuper.PreferenceWraper.DefaultAmountInStore = this.Settings.DefaultAmountInStore;
      this.Setuper.PreferenceWraper.OrderDescriptionFrom = this.Settings.OrderDescriptionFrom;

      // The file-import flag and the three source data files travel together; the flag is cleared
      // on the settings right after it is copied.
      this.Setuper.PreferenceWraper.ImportDataFromFiles = this.Settings.ImportDataFromFiles;
      this.Setuper.ImportLocations.SourceFileCustomerData = this.Settings.DatFileImportCustomer;
      this.Setuper.ImportLocations.SourceFileOrderData = this.Settings.DatFileImportOrder;
      this.Setuper.ImportLocations.SourceFileProductData = this.Settings.DatFileImportProduct;
      // Clearing the flag makes file import a one-shot request: a later GenerateConfig on the same
      // settings object passes false unless the flag is set again.
      this.Settings.ImportDataFromFiles = false;

      // Each call hands a setuper code-book mapping and its settings counterpart to the base
      // class; five code books are prepared here: VAT rates, price lists, currencies, countries
      // and payments.
      this.PrepareMapping(this.Setuper.RateTypesMapping, this.Settings.VatRateMapping);
      this.PrepareMapping(this.Setuper.PricelistMapping, this.Settings.PriceListMapping);
      this.PrepareMapping(this.Setuper.CurrencyMapping, this.Settings.CurrencyMapping);
      this.PrepareMapping(this.Setuper.CountryMapping, this.Settings.CountryMapping);
      this.PrepareMapping(this.Setuper.PaymentTypesMapping, this.Settings.PaymentsMapping);

      // Schema values are loaded from the database for every transfer-rule object before Valid
      // runs, so validation sees them.
      foreach (ObjectOfTransferPropertyRules item in Setuper.TransferRulesSetting.Objects) {
        this.ExportSchemaSetuper.LoadSchemaValuesFromDb(item);
      }

      ValidResult result = this.Setuper.Valid();

      // Save is skipped when validation fails, so this method never writes an invalid
      // configuration.
      if (result.IsValid)
        this.Setuper.Save();

      return result;
    }

    /// <summary>
    /// Refreshes the connection and preference values on the setuper from the settings, then
    /// returns the setuper's own connection test.
    /// </summary>
    public override bool IsConnected() {
      this.Setuper.IsLogServiceEnable = this.Settings.LogServiceEnable;

      this.Setuper.MoneyLogFile = Path.Combine(this.Setuper.ExportLocations.TemplateLocation, "MoneyLog.txt");
      this.Setuper.Agenda = this.Settings.MoneyAgend;
      this.Setuper.Password = this.Settings.Password;
      this.Setuper.Year = this.Settings.MoneyYear;
      this.Setuper.AppPath = this.Settings.MoneyAppPath;
      this.Setuper.PreferenceWraper.UseAccountingYear = this.Settings.UseAccountingYear || this.Settings.UseAccountingYearFromMoney;
      this.Setuper.PreferenceWraper.UsePriceWithVat = this.Settings.UsePriceWithVat;

      this.Setuper.PreferenceWraper.AccountingYearFrom = this.Settings.AccountingYearFrom;
      this.Setuper.PreferenceWraper.AccountingYearTo = this.Settings.AccountingYearTo;
      this.Setuper.PreferenceWraper.ExternalHomeCurrency = this.Settings.HomeCurrency;

      this.Setuper.PreferenceWraper.NewLevelParentLevel = this.Settings.Level;
      this.Setuper.PreferenceWraper.NewLevelParentLevelType = this.Settings.LevelType;

      this.Setuper.PreferenceWraper.OrderDescription = this.Settings.OrderDescription;
      this.Setuper.PreferenceWraper.ProductParameterAsSelectable = this.Settings.ProductParameterAsSelectable;

      this.Setuper.PreferenceWraper.SetDeliveryAddressInOrder = this.Settings.SetDeliveryAddressInOrder;

      this.Setuper.ImportLocations.StylesheetLocation = Settings.StylesheetLocation;
      this.Setuper.ExportLocations.StylesheetLocation = Settings.StylesheetLocation;

      this.Setuper.PreferenceWraper.LevelsOrdering = this.Settings.LevelsOrdering;

      this.Setuper.PreferenceWraper.IsDeliveryAddressAsItem = this.Settings.IsDeliveryAddressAsItem;
      this.Setuper.PreferenceWraper.DeliveryAddressItemDescription = this.Settings.DeliveryAddressItemDescription;
      this.Setuper.PreferenceWraper.UseRealStateStockStage = this.Settings.UseRealStateStockStage;
      this.Setuper.PreferenceWraper.UseCountPlusOrders = this.Settings.UseCountPlusOrders;
      this.Setuper.PreferenceWraper.UseCountMinusReservation = this.Settings.UseCountMinusReservation;
      this.Setuper.PreferenceWraper.UseNotNegativeCount = this.Settings.UseNotNegativeCount;
      this.Setuper.PreferenceWraper.CustomerMoneyCategory = this.Settings.CustomerMoneyCategory;
      this.Setuper.PreferenceWraper.UseDiscountAsAction = this.Settings.UseDiscountAsAction;

      this.Setuper.PreferenceWraper.UseCatNumfromPLU = this.Settings.UseCatNumfromPLU;
      this.Setuper.PreferenceWraper.ItemsInSetAsItemsInOrder = this.Settings.ItemsInSetAsItemsInOrder;

      this.Setuper.PreferenceWraper.DefaultAmountInStore = this.Settings.DefaultAmountInStore;
      this.Setuper.PreferenceWraper.OrderDescriptionFrom = this.Settings.OrderDescriptionFrom;

      return this.Setuper.IsConnected();

    }

    /// <summary>
    /// The out result is always set; the method returns null when GenerateConfig reports invalid
    /// settings, and otherwise a connector built from the saved configuration file, a relation
    /// database keyed by MoneyConnectorID, and the base data store.
    /// </summary>
    public override DataConnector GetPreparedConnector(out ValidResult validResult) {
      validResult = this.GenerateConfig();
      if (!validResult.IsValid) return null;
      return new MoneyConnector(this.Setuper.ConfigurationPath,
        new DataConnectorRelationDatabase(this.Infrastructure.DbEngine, DataConnectorRelationDatabase.MoneyConnectorID), this.getDataStore());
    }

    /// <summary>
    /// Passes this manager to the convertor, so the convertor works with the same settings and
    /// setuper.
    /// </summary>
    protected override DataConnectorConvertor GetConvertor() {
      return new MoneyConnectorConvertor(this.Infrastructure.BusinessCore, this);
    }
  }
}
