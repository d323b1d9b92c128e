// Replacement for the outside library ZI3DElib (conversions of the CSV import of InShop 3 data),
// which no package here provides. It holds only what the product calls: the context of a CSV
// import, the default conversion object the import creates with it (its transform operations are
// looked up by name from the CSV schema; none of them is provided here) and the country name of a
// country code.
using System;
using System.Globalization;
using Quaretix.InShop.DatabaseLayer;

namespace ZI3DElib
{
	/// <summary>Where and how a CSV import runs, handed to the conversion objects.</summary>
	public class ZI3Context
	{
		public ZI3Context(string localInDir, bool importFromInshop3, string csvImportPictureFile, DBEngine dbEngine)
		{
			LocalInDir = localInDir;
			ImportFromInshop3 = importFromInshop3;
			CSVImportPictureFile = csvImportPictureFile;
			DBEngine = dbEngine;
		}

		public string LocalInDir { get; private set; }
		public bool ImportFromInshop3 { get; private set; }
		public string CSVImportPictureFile { get; private set; }
		public DBEngine DBEngine { get; private set; }

		/// <summary>UniqueIDs of the default country and of the end price lists A-D.</summary>
		public string DefaultCountry { get; set; }
		public string PriceCatA { get; set; }
		public string PriceCatB { get; set; }
		public string PriceCatC { get; set; }
		public string PriceCatD { get; set; }
	}

	/// <summary>Default conversion object of the CSV import.</summary>
	public class CSVImportConversions
	{
		public CSVImportConversions(ZI3Context context)
		{
			Context = context;
		}

		public ZI3Context Context { get; private set; }
	}

	public static class Conversions
	{
		/// <summary>Name of the country of the ISO code; the code itself when it is not known.</summary>
		public static string GetCountryName(string countryCode)
		{
			try
			{
				return new RegionInfo(countryCode).DisplayName;
			}
			catch (ArgumentException)
			{
				return countryCode;
			}
		}
	}
}
