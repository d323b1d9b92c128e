/*
 * Declares the user-scoped settings of the MoneyS5 connector: the SQL Server connection parts, the
 * linked e-shop, order and price options, and where category and product images come from. Every
 * stored property reads and writes the base class's string-keyed indexer under a key equal to its
 * own name. The default from its attribute applies until a value is saved. The class attributes
 * put all values in one settings group and name SqlSettingsProvider as the store. SQLFullName is
 * the only property that is computed rather than stored.
 */
using System;
using System.Configuration;
using static Quaretix.InShop.DatabaseLayer.DBEngine;

namespace Quaretix.InShop.DataExchange.DataConnectors.MoneyS5
{
    [SettingsGroupName(SettingsGroupName)]
    [SettingsProvider(typeof(SqlSettingsProvider))]
    public class MoneyS5ConnectorManagerSettings
        : DataConnectorSettings
    {
        /// <summary>
        /// Must stay a compile-time constant, because the SettingsGroupName attribute on the class
        /// takes it as its argument.
        /// </summary>
        public const string SettingsGroupName = "Modules.EconomicsSystems.MoneyS5ConnectorModule";
        #region Props
        [DefaultSettingValue("")]
        [UserScopedSetting]
        public string SQLServerName
        {
            // The indexer key equals the property name here and in every other stored property;
            // when renaming one, rename the other with it.
            get { return (string)this["SQLServerName"]; }
            set { this["SQLServerName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SQLInstanceName
        {
            get { return (string)this["SQLInstanceName"]; }
            set { this["SQLInstanceName"] = value; }
        }

        /// <summary>
        /// Is not stored and has no setting attributes, so it is rebuilt on each read. For example,
        /// SQLServerName "SRV" and SQLInstanceName "SQLEXPRESS" give "SRV\SQLEXPRESS". The
        /// backslash is added even when SQLInstanceName is empty.
        /// </summary>
        public string SQLFullName
        {
            get { return SQLServerName + "\\" + SQLInstanceName; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool SQLLocalAtribute
        {
            // The cast unboxes the stored object, so the value held under this key has to be a
            // bool.
            get { return (bool)this["SQLLocalAtribute"]; }
            set { this["SQLLocalAtribute"] = value; }
        }
    
        [DefaultSettingValue("false")]
        [UserScopedSetting]
        public bool SQLAuthorization
        {
            get { return (bool)this["SQLAuthorization"]; }
            set { this["SQLAuthorization"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SQLID
        {
            get { return (string)this["SQLID"]; }
            set { this["SQLID"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting]
        public string SQLPassword
        {
            get { return (string)this["SQLPassword"]; }
            set { this["SQLPassword"] = value; }
        }
       
        [DefaultSettingValue("")]
        [UserScopedSetting]
        public string SQLDB
        {
            get { return (string)this["SQLDB"]; }
            set { this["SQLDB"] = value; }
        }

        //Getnout GUID eshopu pro nastavenou instacni
        [DefaultSettingValue("")]
        [UserScopedSetting]
        public string eShopGUID
        {
            // Kept as a plain string, so no GUID format is checked when it is set.
            get { return (string)this["eShopGUID"]; }
            set { this["eShopGUID"] = value; }
        }

        //Getnout Name eshopu pro nastavenou instacni
        [DefaultSettingValue("")]
        [UserScopedSetting]
        public string eShopName
        {
            get { return (string)this["eShopName"]; }
            set { this["eShopName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1.1.2000")]
        public DateTime OrderDateTimeIgnoreTo
        {
            get { return (DateTime)this["OrderDateTimeIgnoreTo"]; }
            set { this["OrderDateTimeIgnoreTo"] = value; }
        }

        [DefaultSettingValue("false")]
        [UserScopedSetting]
        public bool UsePriceWithVat
        {
            get { return (bool)this["UsePriceWithVat"]; }
            set { this["UsePriceWithVat"] = value; }
        }

        [DefaultSettingValue("false")]
        [UserScopedSetting]
        public bool WithAlreadyExportedOrders
        {
            get { return (bool)this["WithAlreadyExportedOrders"]; }
            set { this["WithAlreadyExportedOrders"] = value; }
        }

        [DefaultSettingValue("false")]
        [UserScopedSetting]
        public bool ImportCategoryImg
        {
            get { return (bool)this["ImportCategoryImg"]; }
            set { this["ImportCategoryImg"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting]
        public string SourceFileLocationImgCategory
        {
            get { return (string)this["SourceFileLocationImgCategory"]; }
            set { this["SourceFileLocationImgCategory"] = value; }
        }

        [DefaultSettingValue("false")]
        [UserScopedSetting]
        public bool ImportProductImg
        {
            get { return (bool)this["ImportProductImg"]; }
            set { this["ImportProductImg"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SourceFileLocationImgProduct
        {
            get { return (string)this["SourceFileLocationImgProduct"]; }
            set { this["SourceFileLocationImgProduct"] = value; }
        }

        [DefaultSettingValue("false")]
        [UserScopedSetting]
        public bool ImportProductImgDB
        {
            get { return (bool)this["ImportProductImgDB"]; }
            set { this["ImportProductImgDB"] = value; }
        }
        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public bool ImportProductAttachmentDB
        {
            get { return (bool)this["ImportProductAttachmentDB"]; }
            set { this["ImportProductAttachmentDB"] = value; }
        }

        /// <summary>
        /// This is the only location setting with a non-empty default; the two other image
        /// locations default to empty strings.
        /// </summary>
        [DefaultSettingValue(@"c:\Temp\MoneyS5ImgDBProduct\")]
        [UserScopedSetting]
        public string SourceFileLocationFromDB
        {
            get { return (string)this["SourceFileLocationFromDB"]; }
            set { this["SourceFileLocationFromDB"] = value; }
        }

        /// <summary>
        /// Together with SQLLocalAtribute, this is the only flag here that defaults to true; every
        /// other bool starts as false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool PrioritizeImageFromDB
        {
            get { return (bool)this["PrioritizeImageFromDB"]; }
            set { this["PrioritizeImageFromDB"] = value; }
        }
        #endregion
    }
}
