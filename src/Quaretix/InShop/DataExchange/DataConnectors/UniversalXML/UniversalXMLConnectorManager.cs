/*
 * Builds, validates and saves the configuration for the universal XML data connector from designer
 * settings stored per configuration identity. The constructor creates the settings, deploys a
 * setuper for that identity, takes the schema file names from the setuper's locations and keeps a
 * "_GUI" copy of the configuration file. GenerateConfig parses binding strings into parent,
 * code-book, import and export bindings. It then copies preferences and mappings, loads schema
 * values, validates, and saves only on success. GetPreparedConnector builds a connector only after
 * GenerateConfig succeeds.
 */
using Quaretix.InShop.DataConnectors;
using System.IO;

using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.UniversalXMLConnectors;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer;

using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML {
  public class UniversalXMLConnectorManager : DataConnectorManager {

    private UniversalXMLConnectorManagerSettings _settings;
    public UniversalXMLConnectorManagerSettings  UniversalXMLSettings {
      get {
        return this._settings;
      }
      private set {
        this._settings = value;
      }
    }

    /// <summary>
    /// Shortcut to the per-identity part of the settings; GenerateConfig and the language check
    /// read every value through it.
    /// </summary>
    public UniversalXMLConnectorManagerSettingsIndividual Settings { 
      get {
        return _settings.Individual;
      } 
    }


    private UniversalXMLSetuper _setuper;
    public UniversalXMLSetuper Setuper {
      get {
        return this._setuper;  
      }
      private set {
        this._setuper = value;  
      }
    }

    /// <summary>
    /// Stored in the settings object, so it has to be created before this property is read.
    /// </summary>
    public string ConfigIdentityName {
      get {
        return this._settings.ConfigIdentityName;
      }
      set {
        this._settings.ConfigIdentityName = value;
      }
    }

    private string _guiConfigurationPath;
    public string GuiConfigurationPath {
      get {
        return this._guiConfigurationPath;
      }
    }

    

    public UniversalXMLConnectorManager(DesignerInfrastructure infrastructure)
      : base(infrastructure) {
      this.UniversalXMLSettings = new UniversalXMLConnectorManagerSettings();

      // Reads ConfigIdentityName from the settings created just above, so these two lines cannot
      // swap places.
      this.Setuper = DataConnectorDeployer.Deploy<UniversalXMLSetuper>(typeof(UniversalXMLConnector), this.ConfigIdentityName);
      // An empty stylesheet setting is filled from the setuper's export location, so
      // GenerateConfig later writes a non-empty value back unless the setuper's value is empty
      // too.
      if (string.IsNullOrEmpty(this.Settings.StylesheetLocation))
        this.Settings.StylesheetLocation = this.Setuper.ExportLocations.StylesheetLocation;

      // Unlike fixed file names, each schema path uses the file name held in the setuper's import
      // or export locations, joined under ApplicationRoot\exchangeclient.
      this.CatalogueImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), this.Setuper.ImportLocations.CatalogueSchemaFileName);
      this.CustomerImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), this.Setuper.ImportLocations.CustomerSchemaFileName);
      this.OrdersImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), this.Setuper.ImportLocations.OrdersSchemaFileName);

      this.CustomerExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), this.Setuper.ExportLocations.CustomerSchemaFileName);
      this.OrdersExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), this.Setuper.ExportLocations.OrdersSchemaFileName);

      
      // Adds "_GUI" before the extension in the same folder; for example, C:\cfg\conn.xml becomes
      // C:\cfg\conn_GUI.xml.
      this._guiConfigurationPath = Path.Combine(Path.GetDirectoryName(this.Setuper.ConfigurationPath), Path.GetFileNameWithoutExtension(this.Setuper.ConfigurationPath) + "_GUI") + Path.GetExtension(this.Setuper.ConfigurationPath);
      try {
        // The copy overwrites an existing GUI file; any failure sets GuiConfigurationPath to null,
        // so callers must allow for a missing GUI copy.
        File.Copy(this.Setuper.ConfigurationPath, this._guiConfigurationPath,true);
      } catch {
        this._guiConfigurationPath = null;
      }

    }

    

    /// <summary>
    /// Sets the out result from GenerateConfig and returns null when it is invalid; otherwise it
    /// returns a connector on the saved configuration path with a relation database and the base
    /// data store.
    /// </summary>
    public override Quaretix.InShop.DataConnectors.DataConnector GetPreparedConnector(out ValidResult validResult) {
      validResult = this.GenerateConfig();
      if (validResult.IsValid)
        return new UniversalXMLConnector(this.Setuper.ConfigurationPath, new DataConnectorRelationDatabase(Infrastructure.DbEngine,"PohodaConnector"), this.getDataStore());
      else
        return null;
    }

    /// <summary>
    /// Each binding string from the settings is parsed by GetBindingsFromString and passed to the
    /// setuper: one parent set, eight code-book sets, four import sets and three export sets.
    /// </summary>
    public override ValidResult GenerateConfig() {

      this.Setuper.SetParentBindings(UniversalXMLSetuper.GetBindingsFromString(this.Settings.ParentBindings));
      this.Setuper.SetCodebookBindings(eTabMappingType.PriceList, UniversalXMLSetuper.GetBindingsFromString(this.Settings.PriceListBindings));
      this.Setuper.SetCodebookBindings(eTabMappingType.Languages, UniversalXMLSetuper.GetBindingsFromString(this.Settings.LanguagesBindings));
      this.Setuper.SetCodebookBindings(eTabMappingType.Currency, UniversalXMLSetuper.GetBindingsFromString(this.Settings.CurrencyBindings));
      this.Setuper.SetCodebookBindings(eTabMappingType.Country, UniversalXMLSetuper.GetBindingsFromString(this.Settings.CountryBindings));
      this.Setuper.SetCodebookBindings(eTabMappingType.VatRateTypes, UniversalXMLSetuper.GetBindingsFromString(this.Settings.RateTypesBindings));
      this.Setuper.SetCodebookBindings(eTabMappingType.Payment, UniversalXMLSetuper.GetBindingsFromString(this.Settings.PaymentBindings));
      this.Setuper.SetCodebookBindings(eTabMappingType.DeliveryMethods, UniversalXMLSetuper.GetBindingsFromString(this.Settings.DeliveryMethodsBindings));
      this.Setuper.SetCodebookBindings(eTabMappingType.OrderState, UniversalXMLSetuper.GetBindingsFromString(this.Settings.OrderStateBindings));

      this.Setuper.SetImportBindings(eImportExportObjectNames.ImportProduct, UniversalXMLSetuper.GetBindingsFromString(this.Settings.ImportProductBindings));
      this.Setuper.SetImportBindings(eImportExportObjectNames.ImportCustomer, UniversalXMLSetuper.GetBindingsFromString(this.Settings.ImportCustomerBindings));
      this.Setuper.SetImportBindings(eImportExportObjectNames.ImportOrder, UniversalXMLSetuper.GetBindingsFromString(this.Settings.ImportOrderBindings));
      this.Setuper.SetImportBindings(eImportExportObjectNames.ImportInvoices, UniversalXMLSetuper.GetBindingsFromString(this.Settings.ImportInvoicesBindings));

      this.Setuper.SetExportBindings(eImportExportObjectNames.ExportCustomer, UniversalXMLSetuper.GetBindingsFromString(this.Settings.ExportCustomerBindings));
      this.Setuper.SetExportBindings(eImportExportObjectNames.ExportOrder, UniversalXMLSetuper.GetBindingsFromString(this.Settings.ExportOrderBindings));
      this.Setuper.SetExportBindings(eImportExportObjectNames.ExportInvoices, UniversalXMLSetuper.GetBindingsFromString(this.Settings.ExportInvoicesBindings));

      // Locations are prepared only when a connector application folder is set. This runs before
      // the stylesheet lines, so those assignments are the last to change StylesheetLocation here.
      if (!string.IsNullOrEmpty(this.Settings.ConnectorAppFolder))
        DataConnectorDeployer.PrepareLocations(this.Setuper, this.Settings.ConnectorAppFolder);

      this.Setuper.ImportLocations.StylesheetLocation = Settings.StylesheetLocation;
      this.Setuper.ExportLocations.StylesheetLocation = Settings.StylesheetLocation;

      this.Setuper.PreferenceWraper.ImportWithSelectedLanguague = this.Settings.ImportWithSelectedLanguague;
      this.Setuper.PreferenceWraper.ImportWithSelectedLanguagueID = this.Settings.ImportWithSelectedLanguagueID;
      this.Setuper.PreferenceWraper.NewLevelParentLevel = this.Settings.Level;
      this.Setuper.PreferenceWraper.NewLevelParentLevelType = this.Settings.LevelType;
      this.Setuper.PreferenceWraper.UseTreeAsDepartment = this.Settings.UseTreeAsDepartment;
      this.Setuper.PreferenceWraper.WithAlreadyExportedOrders = this.Settings.WithAlreadyExportedOrders;
      this.Setuper.PreferenceWraper.OrderStateExportDisable = this.Settings.OrderStateExportDisable;
      


      // Eight code-book mappings are prepared, three more than the VAT, price list, currency,
      // country and payment set: delivery methods, languages and order states.
      this.PrepareMapping(this.Setuper.RateTypesMapping,  this.Settings.VatRateMapping);
      this.PrepareMapping(this.Setuper.PricelistMapping,  this.Settings.PriceListMapping);
      this.PrepareMapping(this.Setuper.CurrencyMapping,  this.Settings.CurrencyMapping);
      this.PrepareMapping(this.Setuper.CountryMapping,  this.Settings.CountryMapping);
      this.PrepareMapping(this.Setuper.PaymentTypesMapping,  this.Settings.PaymentsMapping);
      this.PrepareMapping(this.Setuper.DeliveryMethodsMapping,  this.Settings.DeliveryMethodsMapping);
      this.PrepareMapping(this.Setuper.LanguagesMapping,  this.Settings.LanguagesMapping);
      this.PrepareMapping(this.Setuper.OrderStateMapping,  this.Settings.OrderStateMapping);

      // Schema values for every transfer-rule object are loaded before validation, so Valid checks
      // the complete setup.
      foreach (ObjectOfTransferPropertyRules item in this.Setuper.TransferRulesSetting.Objects) {
        this.ExportSchemaSetuper.LoadSchemaValuesFromDb(item);
      }

      ValidResult result = this.Setuper.Valid();
      // The configuration is saved only when it is valid.
      if (result.IsValid) {
        this.Setuper.Save();
      }
      return result;
    }

    /// <summary>
    /// Checks the language only when importing with a selected language and the ID is not -1. It
    /// adds an error message when the ID matches no language in the active profile's
    /// ProfileLanguages collection.
    /// </summary>
    private void ValidateSelectedLanguague(ValidResult validResult) {
      if (Settings.ImportWithSelectedLanguague &&
        Settings.ImportWithSelectedLanguagueID != -1) {
        BasicCollection collection = (BasicCollection)Infrastructure.BusinessCore.ActiveProfile.GetValue("ProfileLanguages");
        bool found = false;
        // Stops at the first profile language whose IDLanguage equals the selected ID; an empty
        // collection leaves found false.
        for (int i = 0; i <= collection.Count - 1; i++) {
          if (Settings.ImportWithSelectedLanguagueID == ((collection[i] as BaseBusinessObject).GetValue("Language") as Language).IDLanguage) {
            found = true;
            break;
          }
        }
        // A null validResult suppresses the message, so the check then has no visible effect.
        if (!found && validResult != null) {
          validResult.Add("Není správně nastaven předdefinovaný jazyk.");
        }
      }
    }

    /// <summary>
    /// Unlike GenerateConfig, this copies no settings, so the test uses whatever the setuper
    /// currently holds.
    /// </summary>
    public override bool IsConnected() {
      return this.Setuper.IsConnected();
    }

    /// <summary>
    /// The convertor receives this manager, giving it the same settings and setuper.
    /// </summary>
    protected override DataConnectorConvertor GetConvertor() {
      return new UniversalXMLConnectorConvertor(this.Infrastructure.BusinessCore, this);
    }
  }
}
