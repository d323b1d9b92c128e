/*
 * Holds the user-scoped settings of the MoneySx connector. These cover the SQL connection parts,
 * export selection flags, image sources, customer, newsletter, category and product key texts,
 * product size mappings, linked-product keys and field-name mappings. Each stored property reads
 * and writes the inherited string-keyed indexer under its own name, and its DefaultSettingValue
 * text is converted to the property type when nothing has been saved. Loading and saving go
 * through SqlSettingsProvider under the group named by the constant declared here. SQLFullName is
 * the single computed member, rebuilt from two stored parts on each read. The two List<string>
 * mappings carry a SqlSettingAttribute naming MappingSerializer instead of default text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Quaretix.InShop.DatabaseLayer.DBEngine;
using System.Configuration;


namespace Quaretix.InShop.DataExchange.DataConnectors.MoneySx
{
    /// <summary>
    /// Values are kept by SqlSettingsProvider under SettingsGroupName; each property name is the
    /// stored key, so renaming the string in a getter or setter orphans values already saved.
    /// </summary>
    [SettingsGroupName(SettingsGroupName)]
    [SettingsProvider(typeof(SqlSettingsProvider))]
    public class MoneySxConnectorManagerSettings : DataConnectorSettings
    {
        /// <summary>
        /// Section from SQLConfig
        /// </summary>
        public new const string SettingsGroupName = "Modules.EconomicsSystems.MoneySxConnectorModule";

        /// <summary>
        /// Server
        /// </summary>
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string SQLServerName
        {
            // Stored on its own and combined with SQLInstanceName only in SQLFullName; the default
            // is empty text, so an unconfigured server name reads as "".
            get { return (string)this["SQLServerName"]; }
            set { this["SQLServerName"] = value; }
        }

        /// <summary>
        /// Instance
        /// </summary>
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string SQLInstanceName
        {
            get { return (string)this["SQLInstanceName"]; }
            set { this["SQLInstanceName"] = value; }
        }

        /// <summary>
        /// Plné jméno serveru SERVER\INSTANCE
        /// </summary>
        public string SQLFullName
        {
            // Not a stored setting: it has no settings attribute, no indexer key and no setter, so
            // it is recomputed on every read. For example, server "db01" and instance "SQLEXPRESS"
            // give "db01\SQLEXPRESS".
            get
            {
                // Always joins with a backslash, so an empty instance name still gives "SERVER\".
                return SQLServerName + "\\" + SQLInstanceName; 
            }
        }

        /// <summary>
        /// Name kept as spelled; it is the stored key.
        /// </summary>
        [DefaultSettingValue("true")]
        [UserScopedSetting()]
        public bool SQLLocalAtribute
        {
            // Defaults true, while SQLAuthorization below defaults false; the two are independent
            // keys and neither changes the other.
            get { return (bool)this["SQLLocalAtribute"]; }
            set { this["SQLLocalAtribute"] = value; }
        }

        /// <summary>
        /// Použí ověřování Windows
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool SQLAuthorization
        {
            // Stored as a bool under this name; SQLID and SQLPassword below keep their values
            // whatever this flag holds.
            get { return (bool)this["SQLAuthorization"]; }
            set { this["SQLAuthorization"] = value; }
        }

        /// <summary>
        /// Username
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string SQLID
        {
            get { return (string)this["SQLID"]; }
            set { this["SQLID"] = value; }
        }

        /// <summary>
        /// Password
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string SQLPassword
        {
            // A plain string setting; this class applies no transformation on read or write.
            get { return (string)this["SQLPassword"]; }
            set { this["SQLPassword"] = value; }
        }

        /// <summary>
        /// Databáze
        /// </summary>
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string SQLDB
        {
            get { return (string)this["SQLDB"]; }
            set { this["SQLDB"] = value; }
        }


        /// <summary>
        /// GUID eshopu
        /// </summary>
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string eShopGUID
        {
            // Typed as string, not Guid, so any text is accepted and no format check happens on
            // read or write.
            get { return (string)this["eShopGUID"]; }
            set { this["eShopGUID"] = value; }
        }

        /// <summary>
        /// Name eshopu.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string eShopName
        {
            get { return (string)this["eShopName"]; }
            set { this["eShopName"] = value; }
        }

        /// <summary>
        /// ID of user which will export order
        /// </summary>
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string ExportUserID
        {
            // Also text rather than a number or Guid; the empty default is returned as it is.
            get { return (string)this["ExportUserID"]; }
            set { this["ExportUserID"] = value; }
        }

        /// <summary>
        /// Prefix
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ExportSchemaKodCustommer
        {
            // Both prefix settings default to empty text, so an unset prefix reads as "".
            get { return (string)this["ExportSchemaKodCustommer"]; }
            set { this["ExportSchemaKodCustommer"] = value; }
        }

        /// <summary>
        /// Prefix
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ExportSchemaKodOrder
        {
            get { return (string)this["ExportSchemaKodOrder"]; }
            set { this["ExportSchemaKodOrder"] = value; }
        }

        /// <summary>
        /// Default is parsed from text by the settings infrastructure; the "1.1.2000" form depends
        /// on the culture used for that parse.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("1.1.2000")]
        public DateTime OrderDateTimeIgnoreTo
        {
            get { return (DateTime)this["OrderDateTimeIgnoreTo"]; }
            set { this["OrderDateTimeIgnoreTo"] = value; }
        }

        /// <summary>
        /// Each setting is read by key and cast; the default string must convert to the property
        /// type or the cast fails.
        /// </summary>
        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool UsePriceWithVat
        {
            get { return (bool)this["UsePriceWithVat"]; }
            set { this["UsePriceWithVat"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool OrderCustomerAsFirm
        {
            // OrderCustomerAsFirm defaults false and OrderCurrencyToDefaultCurrency defaults true,
            // so of these two only the currency flag starts on.
            get { return (bool)this["OrderCustomerAsFirm"]; }
            set { this["OrderCustomerAsFirm"] = value; }
        }

        [DefaultSettingValue("true")]
        [UserScopedSetting()]
        public bool OrderCurrencyToDefaultCurrency
        {
            get { return (bool)this["OrderCurrencyToDefaultCurrency"]; }
            set { this["OrderCurrencyToDefaultCurrency"] = value; }
        }

        /// <summary>
        /// Download the shop's data from the server before an export.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool SynchronizeBeforeExport
        {
            get { return (bool)this["SynchronizeBeforeExport"]; }
            set { this["SynchronizeBeforeExport"] = value; }
        }

        /// <summary>
        /// Export customers.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool ExportAccounts
        {
            // ExportAccounts, ExportAccountsChanges and ExportAccountsAll are separate keys.
            // Nothing in this class keeps Changes and All exclusive. By default Changes is true
            // and All is false.
            get { return (bool)this["ExportAccounts"]; }
            set { this["ExportAccounts"] = value; }
        }

        /// <summary>
        /// Export only changed customers.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool ExportAccountsChanges
        {
            get { return (bool)this["ExportAccountsChanges"]; }
            set { this["ExportAccountsChanges"] = value; }
        }

        /// <summary>
        /// Export all customers.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ExportAccountsAll
        {
            get { return (bool)this["ExportAccountsAll"]; }
            set { this["ExportAccountsAll"] = value; }
        }

        /// <summary>
        /// Export orders (customers go with them).
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool ExportOrders
        {
            // Orders follow the same pattern as accounts: ExportOrders and ExportOrdersChanges
            // default true, and ExportOrdersAll defaults false; again nothing here keeps them
            // exclusive.
            get { return (bool)this["ExportOrders"]; }
            set { this["ExportOrders"] = value; }
        }

        /// <summary>
        /// Export only changed orders.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool ExportOrdersChanges
        {
            get { return (bool)this["ExportOrdersChanges"]; }
            set { this["ExportOrdersChanges"] = value; }
        }

        /// <summary>
        /// Export all orders.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ExportOrdersAll
        {
            get { return (bool)this["ExportOrdersAll"]; }
            set { this["ExportOrdersAll"] = value; }
        }

        /// <summary>
        /// Whether the module opens its setup wizard when shown.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool ShowInfoForm
        {
            get { return (bool)this["ShowInfoForm"]; }
            set { this["ShowInfoForm"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool WithAlreadyExportedOrders
        {
            // Defaults false and is stored independently of the ExportOrders flags above.
            get { return (bool)this["WithAlreadyExportedOrders"]; }
            set { this["WithAlreadyExportedOrders"] = value; }
        }

        #region NASTAVENI OBRAZKU KATEGORII A PRODUKTU

        ////import obrazku kategorii
        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool ImportCategoryImg
        {
            // Paired with SourceFileLocationImgCategory below, whose default is empty text, so
            // until it is set no category folder is named.
            get { return (bool)this["ImportCategoryImg"]; }
            set { this["ImportCategoryImg"] = value; }
        }


        ////umisteni obrazku kategorii
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string SourceFileLocationImgCategory
        {
            get { return (string)this["SourceFileLocationImgCategory"]; }
            set { this["SourceFileLocationImgCategory"] = value; }
        }

        ////import obrazku produktu
        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool ImportProductImg
        {
            // Product images use several settings: this flag with SourceFileLocationImgProduct,
            // ImportProductImgDB with SourceFileLocationFromDB, and PrioritizeImageFromDB.
            get { return (bool)this["ImportProductImg"]; }
            set { this["ImportProductImg"] = value; }
        }

        
        ////umisteni obrazku produktu
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string SourceFileLocationImgProduct
        {
            get { return (string)this["SourceFileLocationImgProduct"]; }
            set { this["SourceFileLocationImgProduct"] = value; }
        }

        /// <summary>
        /// Together with ImportProductImg and PrioritizeImageFromDB this chooses between images
        /// from a folder and images pulled from the database.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ImportProductImgDB
        {
            get { return (bool)this["ImportProductImgDB"]; }
            set { this["ImportProductImgDB"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ImportProductAttachmentDB
        {
            // Attachment import from the database has its own flag, defaulting false, independent
            // of the image flags around it.
            get { return (bool)this["ImportProductAttachmentDB"]; }
            set { this["ImportProductAttachmentDB"] = value; }
        }

        /// <summary>
        /// Default folder ends with a backslash, so file names can be appended directly.
        /// </summary>
        [DefaultSettingValue(@"c:\Temp\MoneySxImgDBProduct\")]
        [UserScopedSetting()]
        public string SourceFileLocationFromDB
        { 
            // Of the three image folder settings, only this one has a non-empty default; the
            // category and product folders default to empty text.
            get { return (string)this["SourceFileLocationFromDB"]; }
            set { this["SourceFileLocationFromDB"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool PrioritizeImageFromDB
        {
            // Defaults true, while ImportProductImg and ImportProductImgDB both default false.
            get { return (bool)this["PrioritizeImageFromDB"]; }
            set { this["PrioritizeImageFromDB"] = value; }
        }	

        #endregion

        #region POUZIT ADRESAR ZAKAZNIKA

        /// <summary>
        /// Each Use... flag below is paired with the key setting that follows it.
        /// </summary>
        [DefaultSettingValue("true")]
        [UserScopedSetting()]
        public bool UseAdrKeyCustomer
        {
            // Defaults true, while AdrKeyCustomer defaults to empty text, so a fresh configuration
            // has this flag on with an empty key.
            get { return (bool)this["UseAdrKeyCustomer"]; }
            set { this["UseAdrKeyCustomer"] = value; }
        }


        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string AdrKeyCustomer
        {
            get { return (string)this["AdrKeyCustomer"]; }
            set { this["AdrKeyCustomer"] = value; }
        }

        #endregion

        #region POUZIT ADRESAR ZASLAT NEWSLETTER

        [DefaultSettingValue("true")]
        [UserScopedSetting()]
        public bool UseAdrKeySendNews
        {
            // Same shape as the customer pair: by default the flag is true and the key is empty.
            get { return (bool)this["UseAdrKeySendNews"]; }
            set { this["UseAdrKeySendNews"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string AdrKeySendNews
        {
            get { return (string)this["AdrKeySendNews"]; }
            set { this["AdrKeySendNews"] = value; }
        }

        #endregion

        #region POUŽIT ADRESÁŘ KATEGORIÍ 

        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool UseKatKeyRoot
        {
            // Unlike the customer and newsletter pairs, this flag defaults false.
            get { return (bool)this["UseKatKeyRoot"]; }
            set { this["UseKatKeyRoot"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string KatKeyRoot
        {
            get { return (string)this["KatKeyRoot"]; }
            set { this["KatKeyRoot"] = value; }
        }

        #endregion

        #region POUZIT KLIC PRODUKTU

        /// <summary>
        /// Property names keep their spelling, as they are the stored keys.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseProductKeyElectornic
        {
            // Five flag-and-key pairs follow, for Electornic, Service, Seconhand, Reconditioned
            // and Damaged; every flag defaults false and every key defaults to empty text.
            get { return (bool)this["UseProductKeyElectornic"]; }
            set { this["UseProductKeyElectornic"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string ProductKeyElectornic
        {
            get { return (string)this["ProductKeyElectornic"]; }
            set { this["ProductKeyElectornic"] = value; }
        }

        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool UseProductKeyService
        {
            get { return (bool)this["UseProductKeyService"]; }
            set { this["UseProductKeyService"] = value; }
        }
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ProductKeyService
        {
            // The key text is returned unchanged; this class never matches it against product
            // data.
            get { return (string)this["ProductKeyService"]; }
            set { this["ProductKeyService"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseProductKeySeconhand
        {
            get { return (bool)this["UseProductKeySeconhand"]; }
            set { this["UseProductKeySeconhand"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ProductKeySeconhand
        {
            get { return (string)this["ProductKeySeconhand"]; }
            set { this["ProductKeySeconhand"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseProductKeyReconditioned
        {
            get { return (bool)this["UseProductKeyReconditioned"]; }
            set { this["UseProductKeyReconditioned"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ProductKeyReconditioned
        {
            get { return (string)this["ProductKeyReconditioned"]; }
            set { this["ProductKeyReconditioned"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseProductKeyDamaged
        {
            get { return (bool)this["UseProductKeyDamaged"]; }
            set { this["UseProductKeyDamaged"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string ProductKeyDamaged
        {
            get { return (string)this["ProductKeyDamaged"]; }
            set { this["ProductKeyDamaged"] = value; }
        }

        #endregion

        #region LZE PREVZIT PARAMETRY PRODUKTU

        #region PREVZIT PARAMETRY PRODUKTU - VYSKA

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseMapSizeToPropertyHeight
        {
            // Four pairs map product sizes to height, width, length and weight, each a flag
            // defaulting false plus a mapping name defaulting to empty text.
            get { return (bool)this["UseMapSizeToPropertyHeight"]; }
            set { this["UseMapSizeToPropertyHeight"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string MapSizeToPropertyHeight
        {
            get { return (string)this["MapSizeToPropertyHeight"]; }
            set { this["MapSizeToPropertyHeight"] = value; }
        }

        #endregion

        #region PREVZIT PARAMETRY PRODUKTU - SIRKA

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseMapSizeToPropertyWidth
        {
            get { return (bool)this["UseMapSizeToPropertyWidth"]; }
            set { this["UseMapSizeToPropertyWidth"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string MapSizeToPropertyWidth
        {
            get { return (string)this["MapSizeToPropertyWidth"]; }
            set { this["MapSizeToPropertyWidth"] = value; }
        }

        #endregion

        #region PREVZIT PARAMETRY PRODUKTU - DELKA

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseMapSizeToPropertyLength
        {
            get { return (bool)this["UseMapSizeToPropertyLength"]; }
            set { this["UseMapSizeToPropertyLength"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string MapSizeToPropertyLength
        {
            get { return (string)this["MapSizeToPropertyLength"]; }
            set { this["MapSizeToPropertyLength"] = value; }
        }

        #endregion

        #region PREVZIT PARAMETRY PRODUKTU - HMOTNOST

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseMapSizeToPropertyWeight
        {
            get { return (bool)this["UseMapSizeToPropertyWeight"]; }
            set { this["UseMapSizeToPropertyWeight"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string MapSizeToPropertyWeight
        {
            get { return (string)this["MapSizeToPropertyWeight"]; }
            set { this["MapSizeToPropertyWeight"] = value; }
        }

        #endregion

        #endregion

        #region POUZIVAT ALT  a DLT PRODUKTY

        #region POUZIT ALT PRODUKT

        /// <summary>
        /// Flags for the three kinds of linked product, each with coupled and component keys below.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool AlternativaIsCoupled
        {
            // All three IsCoupled flags default true, unlike the three UseXProductAsComponent
            // flags further down, which default false.
            get { return (bool)this["AlternativaIsCoupled"]; }
            set { this["AlternativaIsCoupled"] = value; }
        }

        [DefaultSettingValue("true")]
        [UserScopedSetting()]
        public bool DoplnekIsCoupled
        {
            get { return (bool)this["DoplnekIsCoupled"]; }
            set { this["DoplnekIsCoupled"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool NahradaIsCoupled
        {
            get { return (bool)this["NahradaIsCoupled"]; }
            set { this["NahradaIsCoupled"] = value; }
        }

        #endregion

        #region PARAMETRY ALT A DLT

        #region prirazene produkty

        /// <summary>
        /// Default key texts; the three component keys share "konf" by default.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("alt")]
        public string KeyAltCoupled
        {
            // Each kind has its own coupled key default: "alt" here, with "dop" and "dopEx" below.
            // The component keys are separate settings, so editing one leaves the other two at
            // their own values.
            get { return (string)this["KeyAltCoupled"]; }
            set { this["KeyAltCoupled"] = value; }
        }

        [DefaultSettingValue("konf")]
        [UserScopedSetting()]
        public string KeyAltComponent
        {
            get { return (string)this["KeyAltComponent"]; }
            set { this["KeyAltComponent"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("dop")]
        public string KeyDoplCoupled
        {
            get { return (string)this["KeyDoplCoupled"]; }
            set { this["KeyDoplCoupled"] = value; }
        }

        [DefaultSettingValue("konf")]
        [UserScopedSetting()]
        public string KeyDoplComponent
        {
            get { return (string)this["KeyDoplComponent"]; }
            set { this["KeyDoplComponent"] = value; }
        }

        [DefaultSettingValue("dopEx")]
        [UserScopedSetting()]
        public string KeyNahrCoupled
        {
            get { return (string)this["KeyNahrCoupled"]; }
            set { this["KeyNahrCoupled"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("konf")]
        public string KeyNahrComponent
        {
            get { return (string)this["KeyNahrComponent"]; }
            set { this["KeyNahrComponent"] = value; }
        }
        #endregion

        #region komponenosva kus - berou se jako PLU obsah

        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool UseAltProductAsComponent
        {
            // One flag for each linked kind, all defaulting false; each is a separate key from the
            // matching IsCoupled flag above.
            get { return (bool)this["UseAltProductAsComponent"]; }
            set { this["UseAltProductAsComponent"] = value; }
        }


        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool UseDoplProductAsComponent
        {
            get { return (bool)this["UseDoplProductAsComponent"]; }
            set { this["UseDoplProductAsComponent"] = value; }
        }


        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool UseNahrProductAsComponent
        {
            get { return (bool)this["UseNahrProductAsComponent"]; }
            set { this["UseNahrProductAsComponent"] = value; }
        }	

        #endregion

        #endregion

        #endregion

        #region NASTAVENI VAZEB

        /// <summary>
        /// Defaults name target fields by their text; a changed value must match a field name on
        /// the accounting side.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("Kod")]
        public string MapCatalogueNumber
        {
            // Values here are field names, not data; the getter and setter pass them through
            // unchecked, so even an empty string is stored as given.
            get { return (string)this["MapCatalogueNumber"]; }
            set { this["MapCatalogueNumber"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("CarovyKod")]
        public string MapEAN
        {
            get { return (string)this["MapEAN"]; }
            set { this["MapEAN"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("PLU")]
        public string MapISBN
        {
            // MapISBN defaults to "PLU", a different field from the "Kod" default of
            // MapCatalogueNumber, so catalogue number and ISBN map to separate targets by default.
            get { return (string)this["MapISBN"]; }
            set { this["MapISBN"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Nazev")]
        public string MapProductName
        {
            get { return (string)this["MapProductName"]; }
            set { this["MapProductName"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("HtmlPopis1")]
        public string MapProductDescription
        {
            // The two description mappings default to "HtmlPopis1" and "HtmlPopis2" under separate
            // keys, so swapping them means changing both values.
            get { return (string)this["MapProductDescription"]; }
            set { this["MapProductDescription"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("HtmlPopis2")]
        public string MapProductEnhancedDescription
        {
            get { return (string)this["MapProductEnhancedDescription"]; }
            set { this["MapProductEnhancedDescription"] = value; }
        }

        #endregion

        #region MAPOVANI POLE S FLAGY

        /// <summary>
        /// Flags by Flagtype priority mapping
        /// </summary>
        [SqlSettingAttribute("FlagsMapping", typeof(MappingSerializer))]
        [UserScopedSetting()]
        public List<string> FlagsMapping
        {
            // Stored through MappingSerializer rather than a default value string, so no
            // DefaultSettingValue is given and the value may be null before anything is saved.
            get { return (List<string>)this["FlagsMapping"]; }
            // The name passed to SqlSettingAttribute matches the indexer key and the property
            // name; keep all three the same when editing.
            set { this["FlagsMapping"] = value; }
        }

        #endregion

        #region MAPOVANI NAZVU EXPORTNICH POLIC NA VLASTNI POLE

        /// <summary>
        /// Same serialization as FlagsMapping; no default given.
        /// </summary>
        [SqlSettingAttribute("OwnFieldsMapping", typeof(MappingSerializer))]
        [UserScopedSetting()]
        public List<string> OwnFieldsMapping
        {
            // The getter casts to List<string>, so whatever MappingSerializer returns must be that
            // exact list type for the cast to succeed.
            get { return (List<string>)this["OwnFieldsMapping"]; }
            set { this["OwnFieldsMapping"] = value; }
        }

        #endregion

    }
}
