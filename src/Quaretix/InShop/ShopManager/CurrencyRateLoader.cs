/*
 * Declares an interface whose two overloads return lists of CurrencyRateInfo, one taking
 * CurrencyRateLoaderOptions, alongside a parameterless exception type and options class.
 */
using Quaretix.InShop.BusinessLayer;
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.ShopManager
{
	/// <summary>
	/// Only a parameterless constructor exists, so instances carry the default Exception message.
	/// </summary>
	public class ECurrenciesListDownloadError : Exception
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public ECurrenciesListDownloadError() {}
	}

	public class CurrencyRateLoaderOptions
	{
		public CurrencyRateLoaderOptions() { }
	}

	public interface ICurrencyRateLoader
	{
		IList<CurrencyRateInfo> LoadCurrencies();

		IList<CurrencyRateInfo> LoadCurrencies(CurrencyRateLoaderOptions options);
	}

}
