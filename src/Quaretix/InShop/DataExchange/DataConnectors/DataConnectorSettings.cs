/*
 * Holds a connector's Designer settings as user-scoped properties of an ApplicationSettingsBase.
 * Each property is read and written through the base indexer under its own property name, so the
 * string key in every getter and setter must match the property name exactly or the indexer
 * throws. The scalar settings give their defaults as strings, which the settings infrastructure
 * converts to the property type. The mapping lists have no default and read as null until
 * assigned. A connector manager copies these values into its setuper when it generates the
 * configuration.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
	/// <summary>
	/// Designer settings of a data connector kept by a settings provider (the connectors store
	/// them in the database); common to all connectors: folders, log, level for new categories
	/// and the code list mappings ("InShopCode@ExternalCode@").
	/// </summary>
	public abstract class DataConnectorSettings : ApplicationSettingsBase
	{
		public const string SettingsGroupName = "Modules.EconomicsSystems";

		/// <summary>
		/// Empty string by default, like the other path and code settings below, so an unset value
		/// reads as "" rather than null.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string StylesheetLocation
		{
			get { return (string)this["StylesheetLocation"]; }
			set { this["StylesheetLocation"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string ConnectorAppFolder
		{
			get { return (string)this["ConnectorAppFolder"]; }
			set { this["ConnectorAppFolder"] = value; }
		}

		/// <summary>
		/// Defaults to true, so logging stays on until it is turned off;
		/// MoneySxConnectorManager.GenerateConfig copies it into the setuper's IsLogServiceEnable.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("true")]
		public bool LogServiceEnable
		{
			get { return (bool)this["LogServiceEnable"]; }
			set { this["LogServiceEnable"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("false")]
		public bool ImportDataFromFiles
		{
			get { return (bool)this["ImportDataFromFiles"]; }
			set { this["ImportDataFromFiles"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string DatFileImportCustomer
		{
			get { return (string)this["DatFileImportCustomer"]; }
			set { this["DatFileImportCustomer"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string DatFileImportOrder
		{
			get { return (string)this["DatFileImportOrder"]; }
			set { this["DatFileImportOrder"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string DatFileImportProduct
		{
			get { return (string)this["DatFileImportProduct"]; }
			set { this["DatFileImportProduct"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string HomeCurrency
		{
			get { return (string)this["HomeCurrency"]; }
			set { this["HomeCurrency"] = value; }
		}

		/// <summary>Level new categories are put under, and its type.</summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string Level
		{
			get { return (string)this["Level"]; }
			set { this["Level"] = value; }
		}

		/// <summary>
		/// Read together with Level: GenerateConfig copies Level to NewLevelParentLevel and this
		/// value to NewLevelParentLevelType.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string LevelType
		{
			get { return (string)this["LevelType"]; }
			set { this["LevelType"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("false")]
		public bool ImportWithSelectedLanguague
		{
			get { return (bool)this["ImportWithSelectedLanguague"]; }
			set { this["ImportWithSelectedLanguague"] = value; }
		}

		/// <summary>
		/// Defaults to 0, which the getter returns while nothing has been stored.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("0")]
		public int ImportWithSelectedLanguagueID
		{
			get { return (int)this["ImportWithSelectedLanguagueID"]; }
			set { this["ImportWithSelectedLanguagueID"] = value; }
		}

		/// <summary>
		/// Each entry is one stored mapping "InShopCode@ExternalCode@name:value#..." that
		/// DataConnectorManager.PrepareMapping parses with ParseMapping. With no default the list
		/// is null until assigned, and PrepareMapping treats null as an empty mapping. Entries
		/// whose InShopCode part is empty are dropped. The lists below use the same format.
		/// </summary>
		[UserScopedSetting()]
		public List<string> VatRateMapping
		{
			get { return (List<string>)this["VatRateMapping"]; }
			set { this["VatRateMapping"] = value; }
		}

		[UserScopedSetting()]
		public List<string> PriceListMapping
		{
			get { return (List<string>)this["PriceListMapping"]; }
			set { this["PriceListMapping"] = value; }
		}

		[UserScopedSetting()]
		public List<string> CurrencyMapping
		{
			get { return (List<string>)this["CurrencyMapping"]; }
			set { this["CurrencyMapping"] = value; }
		}

		[UserScopedSetting()]
		public List<string> CountryMapping
		{
			get { return (List<string>)this["CountryMapping"]; }
			set { this["CountryMapping"] = value; }
		}

		[UserScopedSetting()]
		public List<string> PaymentsMapping
		{
			get { return (List<string>)this["PaymentsMapping"]; }
			set { this["PaymentsMapping"] = value; }
		}

		[UserScopedSetting()]
		public List<string> DeliveryMethodsMapping
		{
			get { return (List<string>)this["DeliveryMethodsMapping"]; }
			set { this["DeliveryMethodsMapping"] = value; }
		}

		[UserScopedSetting()]
		public List<string> LanguagesMapping
		{
			get { return (List<string>)this["LanguagesMapping"]; }
			set { this["LanguagesMapping"] = value; }
		}

		[UserScopedSetting()]
		public List<string> OrderStateMapping
		{
			get { return (List<string>)this["OrderStateMapping"]; }
			set { this["OrderStateMapping"] = value; }
		}
	}
}
