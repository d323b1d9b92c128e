/*
 * Holds one data connector's user-scoped settings as typed properties, each a thin wrapper that
 * reads and writes the inherited string-keyed indexer under its own property name. The
 * SettingsProvider attribute sends loading and saving to SqlSettingsProvider. The
 * SettingsGroupName attribute names the group the values are stored under, using the constant
 * declared here, which hides a base member of the same name through new. When nothing has been
 * stored yet, each DefaultSettingValue text is converted to the property type. Strings, booleans,
 * integers and the LevelOrdering enum therefore each need default text that converts.
 */
using System;
using System.Linq;
using System.Configuration;
using Quaretix.InShop.MoneyConnectors;
using static Quaretix.InShop.DatabaseLayer.DBEngine;



namespace Quaretix.InShop.DataExchange.DataConnectors.Money
{
    /// <summary>
    /// Same storage as the MoneySx settings but under its own group name, so keys with the same
    /// name, e.g. UsePriceWithVat, are kept apart.
    /// </summary>
    [SettingsGroupName(SettingsGroupName)]    
    [SettingsProvider(typeof(SqlSettingsProvider))]
    public class MoneyConnectorManagerSettings : DataConnectorSettings
    {
        /// <summary>
        /// Section from SQLConfig
        /// </summary>
        public new const string SettingsGroupName = "Modules.EconomicsSystems.MoneyConnectorModule";

        /// <summary>
        /// The indexer key is the property name itself. The settings base looks up property
        /// metadata by that string, so a key that differs from the property name is not found and
        /// fails at run time. Change the getter, the setter and the property name together.
        /// </summary>
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string OrderDescription
        {
            get { return (string)this["OrderDescription"]; }
            set { this["OrderDescription"] = value; }
        }

        /// <summary>
        /// UseAccountingYear and UseAccountingYearFromMoney both default false and are stored under
        /// separate keys; this class does not relate them to each other or to the
        /// AccountingYearFrom and AccountingYearTo dates.
        /// </summary>
        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool UseAccountingYear
        {
            get { return (bool)this["UseAccountingYear"]; }
            set { this["UseAccountingYear"] = value; }
        }

        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool UseAccountingYearFromMoney
        {
            get { return (bool)this["UseAccountingYearFromMoney"]; }
            set { this["UseAccountingYearFromMoney"] = value; }
        }

        /// <summary>
        /// The getter unboxes the stored object as bool, which the default text "false" yields
        /// after conversion.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UsePriceWithVat
        {
            get { return (bool)this["UsePriceWithVat"]; }
            set { this["UsePriceWithVat"] = value; }
        }
      
        
        /// <summary>
        /// Plain text with an empty default; the getter returns it unparsed, so any meaning given
        /// to its contents is decided by the code that reads it.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string OrderStateExportDisable
        {
            get { return (string)this["OrderStateExportDisable"]; }
            set { this["OrderStateExportDisable"] = value; }
        }

        /// <summary>
        /// No DefaultSettingValue, so the value before the first save is left to the provider.
        /// </summary>
        [UserScopedSetting()]
        public System.DateTime AccountingYearFrom
        {
            get { return (System.DateTime)this["AccountingYearFrom"]; }
            set { this["AccountingYearFrom"] = value; }
        }

        /// <summary>
        /// Like AccountingYearFrom, no default is declared; the two dates are read and written
        /// independently and nothing here orders them.
        /// </summary>
        [UserScopedSetting()]
        public System.DateTime AccountingYearTo
        {
            get { return (System.DateTime)this["AccountingYearTo"]; }
            set { this["AccountingYearTo"] = value; }
        }

        /// <summary>
        /// String settings here default to the empty string rather than null, so a reader gets ""
        /// when nothing was saved.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string MoneyAppPath
        {
            get { return (string)this["MoneyAppPath"]; }
            set { this["MoneyAppPath"] = value; }
        }


        /// <summary>
        /// Property name and indexer key form the stored key, so a rename, even of this spelling,
        /// leaves the saved value under the old name.
        /// </summary>
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string MoneyAgend
        {
            get { return (string)this["MoneyAgend"]; }
            set { this["MoneyAgend"] = value; }
        }
       

        /// <summary>
        /// Integer setting; the default "0" must parse as int.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0")]
        public int MoneyIShopID
        {
            get { return (int)this["MoneyIShopID"]; }
            set { this["MoneyIShopID"] = value; }
        }


        /// <summary>
        /// Held as an ordinary string setting: the getter and setter pass it through unchanged, so
        /// it is stored in whatever form the provider writes strings.
        /// </summary>
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }

        /// <summary>
        /// The year is kept as text rather than an int, so no numeric check is made on it in this
        /// class.
        /// </summary>
        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string MoneyYear
        {
            get { return (string)this["MoneyYear"]; }
            set { this["MoneyYear"] = value; }
        }
     
        /// <summary>
        /// SetDeliveryAddressInOrder and IsDeliveryAddressAsItem are separate keys, both defaulting
        /// to false, and nothing here keeps them exclusive.
        /// </summary>
        [DefaultSettingValue("false")]
        [UserScopedSetting()]	
        public bool SetDeliveryAddressInOrder
        {
            get { return (bool)this["SetDeliveryAddressInOrder"]; }
            set { this["SetDeliveryAddressInOrder"] = value; }
        }

        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool ProductParameterAsSelectable
        {
            get { return (bool)this["ProductParameterAsSelectable"]; }
            set { this["ProductParameterAsSelectable"] = value; }
        }

        /// <summary>
        /// Default "None" must be a member name of LevelOrdering, or converting the default fails.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("None")]
        public LevelOrdering LevelsOrdering
        {
            // The cast expects the provider to hand back a LevelOrdering value, not its name or
            // its number.
            get { return (LevelOrdering)this["LevelsOrdering"]; }
            set { this["LevelsOrdering"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool IsDeliveryAddressAsItem
        {
            get { return (bool)this["IsDeliveryAddressAsItem"]; }
            set { this["IsDeliveryAddressAsItem"] = value; }
        }

        [DefaultSettingValue("")]
        [UserScopedSetting()]
        public string DeliveryAddressItemDescription
        {
            get { return (string)this["DeliveryAddressItemDescription"]; }
            set { this["DeliveryAddressItemDescription"] = value; }
        }

        /// <summary>
        /// This flag, UseCountPlusOrders and UseCountMinusReservation default true, so a fresh
        /// configuration starts with them on.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool UseRealStateStockStage
        {
            get { return (bool)this["UseRealStateStockStage"]; }
            set { this["UseRealStateStockStage"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool UseCountPlusOrders
        {
            get { return (bool)this["UseCountPlusOrders"]; }
            set { this["UseCountPlusOrders"] = value; }
        }

        [UserScopedSetting()]
         [DefaultSettingValue("true")]
        public bool UseCountMinusReservation
        {
            get { return (bool)this["UseCountMinusReservation"]; }
            set { this["UseCountMinusReservation"] = value; }
        }

        /// <summary>
        /// Default true, like the other stock-count flags above.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool UseNotNegativeCount
        {
            get { return (bool)this["UseNotNegativeCount"]; }
            set { this["UseNotNegativeCount"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string CustomerMoneyCategory
        {
            get { return (string)this["CustomerMoneyCategory"]; }
            set { this["CustomerMoneyCategory"] = value; }
        }

        /// <summary>
        /// Along with the four stock-count flags, this is one of the only bool settings in this
        /// class that defaults true; every other flag starts false.
        /// </summary>
        [DefaultSettingValue("true")]
        [UserScopedSetting()]
        public bool UseDiscountAsAction
        {
            get { return (bool)this["UseDiscountAsAction"]; }
            set { this["UseDiscountAsAction"] = value; }
        }
       
        
        #region EXPORT STROMU PRODUKTU DO GRAFIKONU MONEY S5 ??

        #region UTIL FLAGS

        /// <summary>
        /// The flags in this region default false, so each stays off until a different value is
        /// saved.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseTreeAsDepartment
        {
            get { return (bool)this["UseTreeAsDepartment"]; }
            set { this["UseTreeAsDepartment"] = value; }
        }

        [DefaultSettingValue("false")]
        [UserScopedSetting()]
        public bool UseCatNumfromPLU
        {
            get { return (bool)this["UseCatNumfromPLU"]; }
            set { this["UseCatNumfromPLU"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ItemsInSetAsItemsInOrder
        {
            get { return (bool)this["ItemsInSetAsItemsInOrder"]; }
            set { this["ItemsInSetAsItemsInOrder"] = value; }
        }

        /// <summary>
        /// Default is "0"; it must stay a valid int text.
        /// </summary>
        [DefaultSettingValue("0")]
        [UserScopedSetting()]
        public int DefaultAmountInStore
        {
            get { return (int)this["DefaultAmountInStore"]; }
            set { this["DefaultAmountInStore"] = value; }
        }

        #endregion


        /// <summary>
        /// An int with default "0", separate from the string OrderDescription; the values it may
        /// take are decided by the code that reads it, not here.
        /// </summary>
        [DefaultSettingValue("0")]
        [UserScopedSetting()]
        public int OrderDescriptionFrom
        {
            get { return (int)this["OrderDescriptionFrom"]; }
            set { this["OrderDescriptionFrom"] = value; }
        }

        #endregion
    }
}
