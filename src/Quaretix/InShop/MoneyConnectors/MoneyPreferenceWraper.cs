/*
 * Typed view over a list of stored preferences used by the Money connector. Every property maps to
 * one string key equal to its own name. It reads that key through the base-class helper that
 * matches its type: plain string value, boolean, integer or enum. It writes the key back through
 * SavePreference, so a getter and its setter always address the same entry. MoneyXslExtension
 * obtains one instance from its configuration and exposes these values through its methods.
 */
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.MoneyConnectors
{
	public class MoneyPreferenceWraper : PreferenceWraper
	{
		/// <summary>
		/// Hands the preference list to the base class; the properties below only go through base
		/// helpers and keep no state of their own.
		/// </summary>
		public MoneyPreferenceWraper(List<Preference> preferenceCollection)
			: base(preferenceCollection)
		{ }

		#region Properties

		public string OrderDescription
		{
			// String preferences return the Value of the entry that GetSavePreference returns, as
			// raw text with no parsing.
			get { return this.GetSavePreference("OrderDescription").Value; }
			set { this.SavePreference("OrderDescription", value); }
		}

		public bool SetDeliveryAddressInOrder
		{
			// Every boolean flag in this class passes false as the second, fallback argument of
			// GetAsBoolean.
			get { return this.GetAsBoolean("SetDeliveryAddressInOrder", false); }
			set { this.SavePreference("SetDeliveryAddressInOrder", value); }
		}

		public bool IsDeliveryAddressAsItem
		{
			get { return this.GetAsBoolean("IsDeliveryAddressAsItem", false); }
			set { this.SavePreference("IsDeliveryAddressAsItem", value); }
		}

		public string DeliveryAddressItemDescription
		{
			get { return this.GetSavePreference("DeliveryAddressItemDescription").Value; }
			set { this.SavePreference("DeliveryAddressItemDescription", value); }
		}

		public string DefaultMoneyPriceList
		{
			get { return this.GetSavePreference("DefaultMoneyPriceList").Value; }
			set { this.SavePreference("DefaultMoneyPriceList", value); }
		}

		public LevelOrdering LevelsOrdering
		{
			// Unlike the other typed getters, the enum read passes no fallback argument.
			get { return this.GetAsEnum<LevelOrdering>("LevelsOrdering"); }
			set { this.SavePreference("LevelsOrdering", value); }
		}

		public bool UseRealStateStockStage
		{
			get { return this.GetAsBoolean("UseRealStateStockStage", false); }
			set { this.SavePreference("UseRealStateStockStage", value); }
		}

		public bool UseCountPlusOrders
		{
			get { return this.GetAsBoolean("UseCountPlusOrders", false); }
			set { this.SavePreference("UseCountPlusOrders", value); }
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

		public bool UseDiscountAsAction
		{
			get { return this.GetAsBoolean("UseDiscountAsAction", false); }
			set { this.SavePreference("UseDiscountAsAction", value); }
		}

		public bool UseTreeAsDepartment
		{
			get { return this.GetAsBoolean("UseTreeAsDepartment", false); }
			set { this.SavePreference("UseTreeAsDepartment", value); }
		}

		public bool UseCatNumfromPLU
		{
			get { return this.GetAsBoolean("UseCatNumfromPLU", false); }
			set {this.SavePreference("UseCatNumfromPLU", value);}
		}

		public string CustomerMoneyCategory
		{
			get { return this.GetSavePreference("CustomerMoneyCategory").Value; }
			set { this.SavePreference("CustomerMoneyCategory", value); }
		}

		public int ProductTypeForMoneySet
		{
			// Both product-type numbers pass 1 as the fallback argument, while
			// DefaultAmountInStore and OrderDescriptionFrom pass 0.
			get { return this.GetAsInteger("ProductTypeForMoneySet", 1); }
			set { this.SavePreference("ProductTypeForMoneySet", value); }
		}

		public int ProductTypeForMoneyProduct
		{
			get { return this.GetAsInteger("ProductTypeForMoneyProduct", 1); }
			set { this.SavePreference("ProductTypeForMoneyProduct", value); }
		}

		public bool ItemsInSetAsItemsInOrder
		{
			get { return this.GetAsBoolean("ItemsInSetAsItemsInOrder", false); }
			set { this.SavePreference("ItemsInSetAsItemsInOrder", value); }
		}

		public int DefaultAmountInStore
		{
			get { return this.GetAsInteger("DefaultAmountInStore", 0); }
			set { this.SavePreference("DefaultAmountInStore", value); }
		}

		public int OrderDescriptionFrom
		{
			get { return this.GetAsInteger("OrderDescriptionFrom", 0); }
			set { this.SavePreference("OrderDescriptionFrom", value); }
		}
		#endregion
	}
}
