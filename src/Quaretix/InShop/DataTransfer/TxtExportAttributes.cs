using System;
using System.Collections.Generic;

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
	/// Settings of a special import: price list and currency of a price import, and how imported
	/// products are placed (SpecialWay 1 = department and categorization, 2 = one level), which
	/// properties and languages are taken and which supplier they get.
	/// </summary>
	public class SpecialImportSettings
	{
		public string PriceListTextID { get; set; }
		public string CurrencyCode { get; set; }
		public int PriceListForPriceImport { get; set; }
		public int CurrencyForPriceImport { get; set; }

		/// <summary>Object type (file) of the import the settings are for.</summary>
		public string LevelImportFile { get; set; } = String.Empty;
		public int SpecialWay { get; set; }
		public int Department { get; set; }
		public string DepartmentTextID { get; set; }
		public int Categorization { get; set; }
		public string CategorizationTextID { get; set; }
		public int Category { get; set; }
		public string LevelTextID { get; set; }
		public bool OnlyNew { get; set; }
		public bool DropInLevels { get; set; }
		public int DropWay { get; set; }
		public int[] Properties { get; set; }
		public string SupplierTextID { get; set; }
		public bool WriteSupplierToProduct { get; set; }
		public bool PreserveEndPrices { get; set; }
		public string[] PreserveLanguages { get; set; }
	}
}
