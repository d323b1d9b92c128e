using System;
using System.Collections;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// External price module of a price calculation level (PriceCalculationLevel.GetInterfaces):
	/// it gets the price reached at the level and returns the price to go on with.
	/// </summary>
	public interface IInshopPaymentPluginInterface
	{
		PluginOutput ReCalcPrices(int IDPriceCalculationLevel, PluginInputParams InputParams);
	}

	/// <summary>
	/// What an external price module is given: the item, the full (catalogue) price and the price
	/// reached so far, and the price calculation arguments of the request.
	/// </summary>
	public class PluginInputParams
	{
		public string CatalogueNumber = string.Empty;
		/// <summary>
		/// Application folder (the configuration folder two levels up).
		/// </summary>
		public string AppPath = string.Empty;
		public double FullPrice;
		public double FullPriceWithVat;
		public double VatRate;
		public string CurrencyCode = string.Empty;
		public double Price;
		public double PriceWithVat;
		public Hashtable InputActionParams;
	}

	/// <summary>
	/// Result of an external price module: the new price, and the request arguments it found
	/// obsolete and those it used.
	/// </summary>
	public class PluginOutput
	{
		public double Price;
		public double PriceWithVat;
		public Hashtable ObsoleteParams;
		public Hashtable UsedParams;
	}
}
