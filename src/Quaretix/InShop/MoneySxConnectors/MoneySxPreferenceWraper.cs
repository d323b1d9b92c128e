/*
 * Gives the Money Sx connector's preferences typed properties over the preference list passed to
 * the base wrapper, each property reading and writing the preference whose key is its own name.
 * Flags use GetAsBoolean with a false fallback, text settings return the Value of the entry from
 * GetSavePreference, and numbers use GetAsInteger or an invariant-culture parse. Every setter
 * stores through SavePreference. Many settings come in pairs, a Use... flag beside a text setting
 * of the same stem, such as UseAdrKeyCustomer and AdrKeyCustomer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.MoneySxConnectors
{
	/// <summary>
	/// Preferences of the Money Sx connector (set from the Designer's settings by the connector
	/// manager, read by the setuper, the document reader and the XSL extension).
	/// </summary>
	public class MoneySxPreferenceWraper : PreferenceWraper
	{
		/// <summary>
		/// The preference list is handed straight to the base wrapper; this class keeps no state of
		/// its own.
		/// </summary>
		public MoneySxPreferenceWraper(List<Preference> preferenceCollection)
			: base(preferenceCollection)
		{ }

		/// <summary>
		/// The key strings are the stored names of the preferences; altering one, even to correct
		/// its spelling, makes the getter look up a different entry than earlier saves wrote.
		/// </summary>
		public bool ImportCategoryImg
		{
			get { return this.GetAsBoolean("ImportCategoryImg", false); }
			set { this.SavePreference("ImportCategoryImg", value); }
		}

		public bool ImportProductImg
		{
			get { return this.GetAsBoolean("ImportProductImg", false); }
			set { this.SavePreference("ImportProductImg", value); }
		}

		/// <summary>
		/// Same GetAsBoolean pattern as the flags above; false is passed as the fallback, as for
		/// every flag in this class.
		/// </summary>
		public bool ImportProductImgDB
		{
			get { return this.GetAsBoolean("ImportProductImgDB", false); }
			set { this.SavePreference("ImportProductImgDB", value); }
		}

		public bool ImportProductAttachmentDB
		{
			get { return this.GetAsBoolean("ImportProductAttachmentDB", false); }
			set { this.SavePreference("ImportProductAttachmentDB", value); }
		}

		public bool PrioritizeImageFromDB
		{
			get { return this.GetAsBoolean("PrioritizeImageFromDB", false); }
			set { this.SavePreference("PrioritizeImageFromDB", value); }
		}

		/// <summary>
		/// OrderCustomerAsFirm and OrderCurrencyToDefaultCurrency are plain flags with no text
		/// partner in this class.
		/// </summary>
		public bool OrderCustomerAsFirm
		{
			get { return this.GetAsBoolean("OrderCustomerAsFirm", false); }
			set { this.SavePreference("OrderCustomerAsFirm", value); }
		}

		public bool OrderCurrencyToDefaultCurrency
		{
			get { return this.GetAsBoolean("OrderCurrencyToDefaultCurrency", false); }
			set { this.SavePreference("OrderCurrencyToDefaultCurrency", value); }
		}

		/// <summary>
		/// This flag pairs with the text setting AdrKeyCustomer below; the flag and the text are
		/// stored under separate keys, so setting one leaves the other as it was.
		/// </summary>
		public bool UseAdrKeyCustomer
		{
			get { return this.GetAsBoolean("UseAdrKeyCustomer", false); }
			set { this.SavePreference("UseAdrKeyCustomer", value); }
		}

		public bool UseAdrKeySendNews
		{
			get { return this.GetAsBoolean("UseAdrKeySendNews", false); }
			set { this.SavePreference("UseAdrKeySendNews", value); }
		}

		public bool UseKatKeyRoot
		{
			get { return this.GetAsBoolean("UseKatKeyRoot", false); }
			set { this.SavePreference("UseKatKeyRoot", value); }
		}

		/// <summary>
		/// The five UseProductKey... flags each pair with the ProductKey... text of the same suffix
		/// further down, for example UseProductKeyService with ProductKeyService.
		/// </summary>
		public bool UseProductKeyElectornic
		{
			get { return this.GetAsBoolean("UseProductKeyElectornic", false); }
			set { this.SavePreference("UseProductKeyElectornic", value); }
		}

		public bool UseProductKeyService
		{
			get { return this.GetAsBoolean("UseProductKeyService", false); }
			set { this.SavePreference("UseProductKeyService", value); }
		}

		public bool UseProductKeySeconhand
		{
			get { return this.GetAsBoolean("UseProductKeySeconhand", false); }
			set { this.SavePreference("UseProductKeySeconhand", value); }
		}

		public bool UseProductKeyReconditioned
		{
			get { return this.GetAsBoolean("UseProductKeyReconditioned", false); }
			set { this.SavePreference("UseProductKeyReconditioned", value); }
		}

		public bool UseProductKeyDamaged
		{
			get { return this.GetAsBoolean("UseProductKeyDamaged", false); }
			set { this.SavePreference("UseProductKeyDamaged", value); }
		}

		/// <summary>
		/// The four UseMapSizeToProperty... flags pair with the MapSizeToProperty... texts of the
		/// same suffix (Height, Width, Length, Weight).
		/// </summary>
		public bool UseMapSizeToPropertyHeight
		{
			get { return this.GetAsBoolean("UseMapSizeToPropertyHeight", false); }
			set { this.SavePreference("UseMapSizeToPropertyHeight", value); }
		}

		public bool UseMapSizeToPropertyWidth
		{
			get { return this.GetAsBoolean("UseMapSizeToPropertyWidth", false); }
			set { this.SavePreference("UseMapSizeToPropertyWidth", value); }
		}

		public bool UseMapSizeToPropertyLength
		{
			get { return this.GetAsBoolean("UseMapSizeToPropertyLength", false); }
			set { this.SavePreference("UseMapSizeToPropertyLength", value); }
		}

		public bool UseMapSizeToPropertyWeight
		{
			get { return this.GetAsBoolean("UseMapSizeToPropertyWeight", false); }
			set { this.SavePreference("UseMapSizeToPropertyWeight", value); }
		}

		/// <summary>
		/// The ...IsCoupled flags and the Use...ProductAsComponent flags are separate keys for the
		/// Alternativa, Doplnek and Nahrada groups, beside the KeyAlt..., KeyDopl... and KeyNahr...
		/// texts further down.
		/// </summary>
		public bool AlternativaIsCoupled
		{
			get { return this.GetAsBoolean("AlternativaIsCoupled", false); }
			set { this.SavePreference("AlternativaIsCoupled", value); }
		}

		public bool DoplnekIsCoupled
		{
			get { return this.GetAsBoolean("DoplnekIsCoupled", false); }
			set { this.SavePreference("DoplnekIsCoupled", value); }
		}

		public bool NahradaIsCoupled
		{
			get { return this.GetAsBoolean("NahradaIsCoupled", false); }
			set { this.SavePreference("NahradaIsCoupled", value); }
		}

		public bool UseAltProductAsComponent
		{
			get { return this.GetAsBoolean("UseAltProductAsComponent", false); }
			set { this.SavePreference("UseAltProductAsComponent", value); }
		}

		public bool UseDoplProductAsComponent
		{
			get { return this.GetAsBoolean("UseDoplProductAsComponent", false); }
			set { this.SavePreference("UseDoplProductAsComponent", value); }
		}

		public bool UseNahrProductAsComponent
		{
			get { return this.GetAsBoolean("UseNahrProductAsComponent", false); }
			set { this.SavePreference("UseNahrProductAsComponent", value); }
		}

		/// <summary>
		/// Text settings return the Value of the entry that GetSavePreference gives for the key,
		/// with no fallback argument, unlike the flags and numbers.
		/// </summary>
		public string AdrKeyCustomer
		{
			get { return this.GetSavePreference("AdrKeyCustomer").Value; }
			set { this.SavePreference("AdrKeyCustomer", value); }
		}

		public string AdrKeySendNews
		{
			get { return this.GetSavePreference("AdrKeySendNews").Value; }
			set { this.SavePreference("AdrKeySendNews", value); }
		}

		public string KatKeyRoot
		{
			get { return this.GetSavePreference("KatKeyRoot").Value; }
			set { this.SavePreference("KatKeyRoot", value); }
		}

		/// <summary>
		/// Key text for the product-key flag UseProductKeyElectornic; both use this same spelling
		/// of the key.
		/// </summary>
		public string ProductKeyElectornic
		{
			get { return this.GetSavePreference("ProductKeyElectornic").Value; }
			set { this.SavePreference("ProductKeyElectornic", value); }
		}

		public string ProductKeyService
		{
			get { return this.GetSavePreference("ProductKeyService").Value; }
			set { this.SavePreference("ProductKeyService", value); }
		}

		public string ProductKeySeconhand
		{
			get { return this.GetSavePreference("ProductKeySeconhand").Value; }
			set { this.SavePreference("ProductKeySeconhand", value); }
		}

		public string ProductKeyReconditioned
		{
			get { return this.GetSavePreference("ProductKeyReconditioned").Value; }
			set { this.SavePreference("ProductKeyReconditioned", value); }
		}

		public string ProductKeyDamaged
		{
			get { return this.GetSavePreference("ProductKeyDamaged").Value; }
			set { this.SavePreference("ProductKeyDamaged", value); }
		}

		/// <summary>
		/// Texts paired with the UseMapSizeToProperty... flags above, one per dimension.
		/// </summary>
		public string MapSizeToPropertyHeight
		{
			get { return this.GetSavePreference("MapSizeToPropertyHeight").Value; }
			set { this.SavePreference("MapSizeToPropertyHeight", value); }
		}

		public string MapSizeToPropertyWidth
		{
			get { return this.GetSavePreference("MapSizeToPropertyWidth").Value; }
			set { this.SavePreference("MapSizeToPropertyWidth", value); }
		}

		public string MapSizeToPropertyLength
		{
			get { return this.GetSavePreference("MapSizeToPropertyLength").Value; }
			set { this.SavePreference("MapSizeToPropertyLength", value); }
		}

		public string MapSizeToPropertyWeight
		{
			get { return this.GetSavePreference("MapSizeToPropertyWeight").Value; }
			set { this.SavePreference("MapSizeToPropertyWeight", value); }
		}

		/// <summary>
		/// Each group has two texts, ...Coupled and ...Component, matching the flag pair
		/// ...IsCoupled and Use...ProductAsComponent of the same group.
		/// </summary>
		public string KeyAltCoupled
		{
			get { return this.GetSavePreference("KeyAltCoupled").Value; }
			set { this.SavePreference("KeyAltCoupled", value); }
		}

		public string KeyAltComponent
		{
			get { return this.GetSavePreference("KeyAltComponent").Value; }
			set { this.SavePreference("KeyAltComponent", value); }
		}

		public string KeyDoplCoupled
		{
			get { return this.GetSavePreference("KeyDoplCoupled").Value; }
			set { this.SavePreference("KeyDoplCoupled", value); }
		}

		public string KeyDoplComponent
		{
			get { return this.GetSavePreference("KeyDoplComponent").Value; }
			set { this.SavePreference("KeyDoplComponent", value); }
		}

		public string KeyNahrCoupled
		{
			get { return this.GetSavePreference("KeyNahrCoupled").Value; }
			set { this.SavePreference("KeyNahrCoupled", value); }
		}

		public string KeyNahrComponent
		{
			get { return this.GetSavePreference("KeyNahrComponent").Value; }
			set { this.SavePreference("KeyNahrComponent", value); }
		}

		/// <summary>
		/// The mapping texts from here on have no flag beside them in this class.
		/// </summary>
		public string MapCatalogueNumber
		{
			get { return this.GetSavePreference("MapCatalogueNumber").Value; }
			set { this.SavePreference("MapCatalogueNumber", value); }
		}

		public string MapEAN
		{
			get { return this.GetSavePreference("MapEAN").Value; }
			set { this.SavePreference("MapEAN", value); }
		}

		public string MapISBN
		{
			get { return this.GetSavePreference("MapISBN").Value; }
			set { this.SavePreference("MapISBN", value); }
		}

		public string MapProductName
		{
			get { return this.GetSavePreference("MapProductName").Value; }
			set { this.SavePreference("MapProductName", value); }
		}

		public string MapProductDescription
		{
			get { return this.GetSavePreference("MapProductDescription").Value; }
			set { this.SavePreference("MapProductDescription", value); }
		}

		public string MapProductEnhancedDescription
		{
			get { return this.GetSavePreference("MapProductEnhancedDescription").Value; }
			set { this.SavePreference("MapProductEnhancedDescription", value); }
		}

		/// <summary>Orders created before this time are not exported.</summary>
		public DateTime OrderDateTimeIgnoreTo
		{
			get { return this.GetAsDateTime("OrderDateTimeIgnoreTo"); }
			// Saved with the invariant "s" pattern (yyyy-MM-ddTHH:mm:ss), so the stored text is
			// the same under any current culture and carries no fractional seconds or offset.
			set { this.SavePreference("OrderDateTimeIgnoreTo", value.ToString("s", CultureInfo.InvariantCulture)); }
		}

		/// <summary>Money product type of a set and of a single product.</summary>
		public int ProductTypeForMoneySet
		{
			// Integer settings pass 0 as the fallback to GetAsInteger.
			get { return this.GetAsInteger("ProductTypeForMoneySet", 0); }
			set { this.SavePreference("ProductTypeForMoneySet", value); }
		}

		public int ProductTypeForMoneyProduct
		{
			// ProductTypeForMoneyProduct also falls back to 0, the same as the set type, so both
			// read 0 until a value is saved.
			get { return this.GetAsInteger("ProductTypeForMoneyProduct", 0); }
			set { this.SavePreference("ProductTypeForMoneyProduct", value); }
		}

		/// <summary>Delivery time (days) of a product without one in Money.</summary>
		public double DefaultDeliveryTime
		{
			get
			{
				double result;
				// NumberStyles.Float with the invariant culture accepts a dot decimal point, a
				// sign and an exponent but no thousands separators: "2.5" gives 2.5 and "1e1"
				// gives 10, while "2,5", empty text or null fail and yield 0.
				return double.TryParse(this.GetSavePreference("DefaultDeliveryTime").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
			}
			// The setter passes the double itself to SavePreference, whereas the getter parses the
			// stored text.
			set { this.SavePreference("DefaultDeliveryTime", value); }
		}

		/// <summary>Size from which binary data of the database come as temporary files (int.MaxValue = never).</summary>
		public int SizeByteDBArrayToTempFile
		{
			// The fallback is int.MaxValue, unlike the 0 of the other integers, so an unset
			// preference takes the "never" case.
			get { return this.GetAsInteger("SizeByteDBArrayToTempFile", int.MaxValue); }
			set { this.SavePreference("SizeByteDBArrayToTempFile", value); }
		}
	}
}
