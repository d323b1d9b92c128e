/*
 * Stores the universal XML connector settings in two parts. The shared part holds the active
 * identity name and a confirmation flag. The individual part holds binding strings and order
 * options, kept separately for each identity. UniversalSettingsProvider appends the static
 * SectionNameUniversalIdentity to the group name, so each identity's individual settings live in
 * their own section. UniversalXMLConnectorManagerSettings ties the parts together: it loads the
 * shared part, reads the identity name from it, sets the static section name, then creates and
 * reloads an individual instance. Because that section name is static and process-wide, it is set
 * again before every individual save.
 */
using System;
using System.Configuration;
using System.Xml.Serialization;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using System.Configuration.Provider;
namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    public class UniversalSettingsProvider : Quaretix.InShop.DatabaseLayer.DBEngine.SqlSettingsProvider
    {
        /// <summary>
        /// Static, so one value serves every provider instance in the process; whatever was set
        /// last decides the section of the next individual load or save. Null or empty means no
        /// suffix.
        /// </summary>
        public static string SectionNameUniversalIdentity;

        /// <summary>
        /// With identity Shop2 the section is Modules.EconomicsSystems.UniXMLConnectorModule.Shop2.
        /// With null or empty identity, only the group name from the settings context is returned,
        /// and that is the same name the shared part uses.
        /// </summary>
        public override string GetSectionName(SettingsContext context)
        {

            if (String.IsNullOrEmpty(SectionNameUniversalIdentity))
                return context["GroupName"].ToString();
            else
                return context["GroupName"].ToString() + "." + SectionNameUniversalIdentity;
        }
    }

    /// <summary>
    /// Uses the base SQL provider rather than UniversalSettingsProvider, so this section is never
    /// suffixed and one copy serves all identities.
    /// </summary>
    [SettingsProvider(typeof(Quaretix.InShop.DatabaseLayer.DBEngine.SqlSettingsProvider))]
    [SettingsGroupName(UniversalXMLConnectorManagerSettingsShared.SettingsGroupName)]
    public class UniversalXMLConnectorManagerSettingsShared : DataConnectorSettings
    {
        /// <summary>
        /// The same group name string as the individual class; the two differ in storage only by
        /// the identity suffix.
        /// </summary>
        public const string SettingsGroupName = "Modules.EconomicsSystems.UniXMLConnectorModule";
        

        //nazev invidivuala
        [UserScopedSetting]
        [DefaultSettingValue("Default")]
        public string ConfigIdentityName
        {
            // The default is Default, so before any identity is chosen the individual settings
            // load from the section ending in .Default.
            get { return (string)this["ConfigIdentityName"]; }
            set { this["ConfigIdentityName"] = value; }
        }


        /// <summary>
        /// Defaults to true; the wrapper exposes it but does not save it on set.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool ShowConfirmChangeES
        {
            get { return (bool)this["ShowConfirmChangeES"]; }
            set { this["ShowConfirmChangeES"] = value; }
        }

    }


    /// <summary>
    /// Every load and save of this class goes through UniversalSettingsProvider, so the static
    /// section name must hold the wanted identity before construction and before Save.
    /// </summary>
    [SettingsGroupName(UniversalXMLConnectorManagerSettingsIndividual.SettingsGroupName)]
    [SettingsProvider(typeof(UniversalSettingsProvider))]
    public class UniversalXMLConnectorManagerSettingsIndividual : DataConnectorSettings
    {
        //nazev sekce v app.cfg
        public const string SettingsGroupName = "Modules.EconomicsSystems.UniXMLConnectorModule";

        #region Setting
        /// <summary>
        /// Each binding property is a plain string defaulting to empty; this class stores it as is
        /// and does not parse or check its content.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ParentBindings
        {
            get { return (string)this["ParentBindings"]; }
            set { this["ParentBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PriceListBindings
        {
            get { return (string)this["PriceListBindings"]; }
            set { this["PriceListBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LanguagesBindings
        {
            get { return (string)this["LanguagesBindings"]; }
            set { this["LanguagesBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CurrencyBindings
        {
            get { return (string)this["CurrencyBindings"]; }
            set { this["CurrencyBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CountryBindings
        {
            get { return (string)this["CountryBindings"]; }
            set { this["CountryBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RateTypesBindings
        {
            get { return (string)this["RateTypesBindings"]; }
            set { this["RateTypesBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PaymentBindings
        {
            get { return (string)this["PaymentBindings"]; }
            set { this["PaymentBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DeliveryMethodsBindings
        {
            get { return (string)this["DeliveryMethodsBindings"]; }
            set { this["DeliveryMethodsBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OrderStateBindings
        {
            get { return (string)this["OrderStateBindings"]; }
            set { this["OrderStateBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportProductBindings
        {
            get { return (string)this["ImportProductBindings"]; }
            set { this["ImportProductBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportCustomerBindings
        {
            get { return (string)this["ImportCustomerBindings"]; }
            set { this["ImportCustomerBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportOrderBindings
        {
            get { return (string)this["ImportOrderBindings"]; }
            set { this["ImportOrderBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportInvoicesBindings
        {
            get { return (string)this["ImportInvoicesBindings"]; }
            set { this["ImportInvoicesBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ExportCustomerBindings
        {
            get { return (string)this["ExportCustomerBindings"]; }
            set { this["ExportCustomerBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ExportOrderBindings
        {
            get { return (string)this["ExportOrderBindings"]; }
            set { this["ExportOrderBindings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ExportInvoicesBindings
        {
            get { return (string)this["ExportInvoicesBindings"]; }
            set { this["ExportInvoicesBindings"] = value; }
        }

        /// <summary>
        /// The default comes from the text 1.1.2000, which the settings infrastructure converts to
        /// a DateTime.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1.1.2000")]
        public DateTime OrderDateTimeIgnoreTo
        {
            get { return (DateTime)this["OrderDateTimeIgnoreTo"]; }
            set { this["OrderDateTimeIgnoreTo"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public bool WithAlreadyExportedOrders
        {
            get { return (bool)this["WithAlreadyExportedOrders"]; }
            set { this["WithAlreadyExportedOrders"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OrderStateExportDisable
        {
            get { return (string)this["OrderStateExportDisable"]; }
            set { this["OrderStateExportDisable"] = value; }
        }


        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public bool UnregisteredToAddressbook
        {
            get { return (bool)this["UnregisteredToAddressbook"]; }
            set { this["UnregisteredToAddressbook"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public bool UseTreeAsDepartment
        {
            get { return (bool)this["UseTreeAsDepartment"]; }
            set { this["UseTreeAsDepartment"] = value; }
        }
    
        #endregion

    }

    /// <summary>
    /// Wraps the shared and individual parts and keeps the individual part matched to the identity
    /// named in the shared part.
    /// </summary>
    public class UniversalXMLConnectorManagerSettings
    {
        /// <summary>
        /// The identity whose individual settings are currently loaded; it is compared in the
        /// ConfigIdentityName setter and written to the static section name before each individual
        /// save.
        /// </summary>
        private string _individualID;

        /// <summary>
        /// Created at field initialization, so it already exists when the constructor's Reload
        /// runs; the individual part is created only in ReloadIndividual.
        /// </summary>
        private UniversalXMLConnectorManagerSettingsShared _settingsShared=new UniversalXMLConnectorManagerSettingsShared();

        private UniversalXMLConnectorManagerSettingsIndividual _settingsIndividual;

        public UniversalXMLConnectorManagerSettings()
        {
            // After construction both parts are loaded, so Individual is not null.
            Reload();
        }

        public string ConfigIdentityName
        {
            get { return _settingsShared.ConfigIdentityName; }
            // The shared part is saved at once, so the new identity is persisted even without a
            // later Save call.
            set { _settingsShared.ConfigIdentityName = value;
                SaveShared();
                // When the identity changes, ReloadIndividual replaces the individual instance
                // without saving it, so unsaved changes under the old identity are discarded. When
                // the name is unchanged, the current instance is kept.
                if (_settingsShared.ConfigIdentityName != _individualID)
                {
                    ReloadIndividual();                
                }
            }
        }

        public bool ShowConfirmChangeES
        {
            get { return _settingsShared.ShowConfirmChangeES; }
            // Unlike ConfigIdentityName, this setter does not save; SaveShared or Save is needed
            // to persist it.
            set { _settingsShared.ShowConfirmChangeES = value; }
        }

        /// <summary>
        /// Exposes the underlying object; changes made through it also need SaveShared.
        /// </summary>
        public UniversalXMLConnectorManagerSettingsShared SharedSettings
        {
            get { return _settingsShared; }
        }

        /// <summary>
        /// Returns the current instance. After an identity change this is a new object, so a
        /// reference taken earlier still points at the old identity's settings.
        /// </summary>
        public UniversalXMLConnectorManagerSettingsIndividual Individual
        {
            get { return _settingsIndividual; }
        } 

        public void Reload()
        {
            // Shared must load first because the individual section is chosen from the shared
            // ConfigIdentityName.
            ReloadShared();
            ReloadIndividual(); 
            
        }
        private void ReloadShared()
        {
            _settingsShared.Reload();
        }
        private void ReloadIndividual()
        {
            _individualID=ConfigIdentityName;
            // The static section name is set before construction, so the new instance reads and
            // saves under this identity's section. SaveIndividual sets the static value again
            // before each save.
            UniversalSettingsProvider.SectionNameUniversalIdentity=_individualID;
            // A fresh instance is created instead of reloading the old one, so the provider sees
            // the section name set just above.
            _settingsIndividual= new UniversalXMLConnectorManagerSettingsIndividual();
            _settingsIndividual.Reload();
        }

        /// <summary>
        /// Both parts are saved. The individual part is written under the identity that this
        /// instance loaded.
        /// </summary>
        public void Save()
        {
            SaveShared();
            SaveIndividual();
        }
        /// <summary>
        /// Saving the shared part does not read or change the static section name.
        /// </summary>
        public void SaveShared()
        {
            _settingsShared.Save();
        }
        public void SaveIndividual()
        {
            // Another wrapper or a reload may have changed the static value since loading. For
            // example, if wrapper A loads identity A and wrapper B then loads B, the static value
            // is B; this line makes A save under A.
            UniversalSettingsProvider.SectionNameUniversalIdentity=_individualID;
            _settingsIndividual.Save();
        }

    }

  
}
