using System;

namespace Quaretix.InShop.DataTransfer
{
	/// <summary>
	/// Layout of a text (CSV) file of the exchange.
	/// </summary>
	public class TxtExportAttributes
	{
		public string ColumnSeparator { get; set; } = ";";
		public string IdiomSeparator { get; set; } = "\"";
		public bool ColumnLabelsEnabled { get; set; } = true;
	}

	/// <summary>
	/// Price list and currency a price import writes to.
	/// </summary>
	public class SpecialImportSettings
	{
		public string PriceListTextID { get; set; }
		public string CurrencyCode { get; set; }
		public int PriceListForPriceImport { get; set; }
		public int CurrencyForPriceImport { get; set; }
	}
}
