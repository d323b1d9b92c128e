/*
 * Defines the choices the Pohoda connector offers as enums, and a typed wrapper over the
 * connector's preference list that reads and writes each option under a string key. Every property
 * getter goes through a base helper: GetAsBoolean with default false, GetAsInteger with default 0,
 * GetAsEnum with no default, or GetSavePreference(...).Value for text. Every setter stores the
 * value through SavePreference under the same key. The wrapper keeps no state of its own, so
 * reading a property always reflects the list held by the base class.
 */
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.PohodaConnectors
{
	/// <summary>Language version of the installed Pohoda.</summary>
	public enum ESLanguageVersion
	{
		/// <summary>
		/// The members take numeric values in declaration order (CZ = 0, SK = 1), as do the other
		/// enums here; inserting a member before an existing one shifts the number of every later
		/// member.
		/// </summary>
		CZ,
		SK
	}

	/// <summary>Field of the Pohoda stock item the product name is taken from.</summary>
	public enum ProductImportNameFrom
	{
		/// <summary>
		/// Name = 0, ShortName = 1, Text = 2; the stored value for NameFrom is one of these.
		/// </summary>
		Name,
		ShortName,
		Text
	}

	/// <summary>Field of the Pohoda stock item a product description is taken from.</summary>
	public enum ProductImportDescriptionFrom
	{
		/// <summary>
		/// Used by both DescriptionFrom and EnhancedDescriptionFrom, so one field choice serves
		/// either property.
		/// </summary>
		Description,
		EnhancedDescription,
		Note
	}

	/// <summary>Address of the Pohoda address book entry the customer address is exchanged with.</summary>
	public enum CustomerImportExportAddressFromTo
	{
		/// <summary>
		/// ContactAddress = 0, InvoiceAddress = 1; AddressFromTo holds one of these.
		/// </summary>
		ContactAddress,
		InvoiceAddress
	}

	/// <summary>
	/// Preferences of the Pohoda connector.
	/// </summary>
	public class PohodaPreferenceWraper : PreferenceWraper
	{
		/// <summary>
		/// The list is handed to the base wrapper, and all reads and writes below act on it.
		/// </summary>
		public PohodaPreferenceWraper(List<Preference> preferenceCollection)
			: base(preferenceCollection)
		{ }

		/// <summary>
		/// The second argument of GetAsBoolean is the value read when the key has none, so every
		/// flag here is off until it is saved.
		/// </summary>
		public bool ImportWithSelectedLanguague
		{
			get { return this.GetAsBoolean("ImportWithSelectedLanguague", false); }
			set { this.SavePreference("ImportWithSelectedLanguague", value); }
		}

		/// <summary>
		/// This ID sits under its own key and reads 0 by default; neither getter of this pair looks
		/// at the other key.
		/// </summary>
		public int ImportWithSelectedLanguagueID
		{
			get { return this.GetAsInteger("ImportWithSelectedLanguagueID", 0); }
			set { this.SavePreference("ImportWithSelectedLanguagueID", value); }
		}

		public ESLanguageVersion ESInstalledLanguageVersion
		{
			// GetAsEnum is given no default, so what a missing or unrecognised stored value yields
			// is decided by the base helper.
			get { return this.GetAsEnum<ESLanguageVersion>("ESInstalledLanguageVersion"); }
			set { this.SavePreference("ESInstalledLanguageVersion", value); }
		}

		public string Ico
		{
			// Text options return the Value of whatever GetSavePreference returns, with no default
			// and no conversion of their own.
			get { return this.GetSavePreference("Ico").Value; }
			set { this.SavePreference("Ico", value); }
		}

		public string RootLevel
		{
			get { return this.GetSavePreference("RootLevel").Value; }
			set { this.SavePreference("RootLevel", value); }
		}

		public bool UseStorageTreeAsLevels
		{
			get { return this.GetAsBoolean("UseStorageTreeAsLevels", false); }
			set { this.SavePreference("UseStorageTreeAsLevels", value); }
		}

		public bool UseTreeAsDepartment
		{
			get { return this.GetAsBoolean("UseTreeAsDepartment", false); }
			set { this.SavePreference("UseTreeAsDepartment", value); }
		}

		public string MeasureUnitNameForSale
		{
			get { return this.GetSavePreference("MeasureUnitNameForSale").Value; }
			set { this.SavePreference("MeasureUnitNameForSale", value); }
		}

		public string MeasureUnitNameForSalePrice
		{
			get { return this.GetSavePreference("MeasureUnitNameForSalePrice").Value; }
			set { this.SavePreference("MeasureUnitNameForSalePrice", value); }
		}

		public bool UseSaleAsPreferValue
		{
			get { return this.GetAsBoolean("UseSaleAsPreferValue", false); }
			set { this.SavePreference("UseSaleAsPreferValue", value); }
		}

		public string ProductImportRequestType
		{
			get { return this.GetSavePreference("ProductImportRequestType").Value; }
			set { this.SavePreference("ProductImportRequestType", value); }
		}

		public string ProductImportRequestValue
		{
			get { return this.GetSavePreference("ProductImportRequestValue").Value; }
			set { this.SavePreference("ProductImportRequestValue", value); }
		}

		/// <summary>
		/// The key literal is the lookup name for the saved value, spelled as it stands here; the
		/// getter and setter must use the same literal, or a value saved by one is not read by the
		/// other.
		/// </summary>
		public bool SurnameToCompaneyName
		{
			get { return this.GetAsBoolean("SurnameToCompaneyName", false); }
			set { this.SavePreference("SurnameToCompaneyName", value); }
		}

		public bool UnregisteredToAddressbook
		{
			get { return this.GetAsBoolean("UnregisteredToAddressbook", false); }
			set { this.SavePreference("UnregisteredToAddressbook", value); }
		}

		public int CatalogueNumberFrom
		{
			get { return this.GetAsInteger("CatalogueNumberFrom", 0); }
			set { this.SavePreference("CatalogueNumberFrom", value); }
		}

		public ProductImportNameFrom NameFrom
		{
			get { return this.GetAsEnum<ProductImportNameFrom>("NameFrom"); }
			set { this.SavePreference("NameFrom", value); }
		}

		public ProductImportDescriptionFrom DescriptionFrom
		{
			get { return this.GetAsEnum<ProductImportDescriptionFrom>("DescriptionFrom"); }
			set { this.SavePreference("DescriptionFrom", value); }
		}

		/// <summary>
		/// Same enum as DescriptionFrom but a separate key, so the two descriptions can be taken
		/// from different fields or from the same one.
		/// </summary>
		public ProductImportDescriptionFrom EnhancedDescriptionFrom
		{
			get { return this.GetAsEnum<ProductImportDescriptionFrom>("EnhancedDescriptionFrom"); }
			set { this.SavePreference("EnhancedDescriptionFrom", value); }
		}

		public bool UseBatchAsProduct
		{
			get { return this.GetAsBoolean("UseBatchAsProduct", false); }
			set { this.SavePreference("UseBatchAsProduct", value); }
		}

		public CustomerImportExportAddressFromTo AddressFromTo
		{
			get { return this.GetAsEnum<CustomerImportExportAddressFromTo>("AddressFromTo"); }
			set { this.SavePreference("AddressFromTo", value); }
		}

		public bool OrderCurrencyToDefaultCurrency
		{
			get { return this.GetAsBoolean("OrderCurrencyToDefaultCurrency", false); }
			set { this.SavePreference("OrderCurrencyToDefaultCurrency", value); }
		}

		/// <summary>
		/// This flag, the next two and the stock count itself are stored independently; how they
		/// combine is left to the code that reads them.
		/// </summary>
		public bool UseCountMinusReceivedOrders
		{
			get { return this.GetAsBoolean("UseCountMinusReceivedOrders", false); }
			set { this.SavePreference("UseCountMinusReceivedOrders", value); }
		}

		public bool UseCountMinusReservation
		{
			get { return this.GetAsBoolean("UseCountMinusReservation", false); }
			set { this.SavePreference("UseCountMinusReservation", value); }
		}

		public bool UseNotNegativeCount
		{
			get { return this.GetAsBoolean("UseNotNegativeCount", false); }
			set { this.SavePreference("UseNotNegativeCount", value); }
		}

		/// <summary>
		/// An integer under its own key with default 0, separate from the UseBatchAsProduct flag.
		/// </summary>
		public int BatchProductType
		{
			get { return this.GetAsInteger("BatchProductType", 0); }
			set { this.SavePreference("BatchProductType", value); }
		}

		public string SettlingExtraPayCodes
		{
			// Codes are kept as one string; the wrapper neither splits nor validates them.
			get { return this.GetSavePreference("SettlingExtraPayCodes").Value; }
			set { this.SavePreference("SettlingExtraPayCodes", value); }
		}

		public string AuthorExtraPayCodes
		{
			get { return this.GetSavePreference("AuthorExtraPayCodes").Value; }
			set { this.SavePreference("AuthorExtraPayCodes", value); }
		}

		public bool IsExtraPayWithVat
		{
			get { return this.GetAsBoolean("IsExtraPayWithVat", false); }
			set { this.SavePreference("IsExtraPayWithVat", value); }
		}

		public string OrderEetFormatString
		{
			// Stored as plain text; placeholders in it are not checked when saving.
			get { return this.GetSavePreference("OrderEetFormatString").Value; }
			set { this.SavePreference("OrderEetFormatString", value); }
		}

		public string OrderComment
		{
			get { return this.GetSavePreference("OrderComment").Value; }
			set { this.SavePreference("OrderComment", value); }
		}

		public string OrderText
		{
			get { return this.GetSavePreference("OrderText").Value; }
			set { this.SavePreference("OrderText", value); }
		}

		public bool UseActionPriceList
		{
			get { return this.GetAsBoolean("UseActionPriceList", false); }
			set { this.SavePreference("UseActionPriceList", value); }
		}

		public bool ParseNameTitles
		{
			get { return this.GetAsBoolean("ParseNameTitles", false); }
			set { this.SavePreference("ParseNameTitles", value); }
		}

		/// <summary>
		/// A separate key from ParseNameTitles; the wrapper does not tie one flag to the other.
		/// </summary>
		public bool ParseNameTitlesIndependently
		{
			get { return this.GetAsBoolean("ParseNameTitlesIndependently", false); }
			set { this.SavePreference("ParseNameTitlesIndependently", value); }
		}
	}
}
