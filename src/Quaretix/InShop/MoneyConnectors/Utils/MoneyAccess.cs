/*
 * Reads price-list names for the shop connector from a Money installation's data files. The
 * constructor checks its arguments and the program path, loads the agenda ini file and picks the
 * iShop section by its numeric ID. It then loads the year ini file and opens the price data file
 * if it exists. GetPrices returns the distinct price names set in that section.
 * GetExtendPricesWithoutStandardPrices adds the names from the price data file that are not among
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.MoneyConnectors.Utils
{
	public class MoneyAccess : ExternalDataSourceAccess
	{
		private MoneyDatIniFileHelper agendaIniFileHelper;
		private MoneyDatIShopHelper _iShopHelper;
		private MoneyDatIniFileHelper yaerIniFileHelper;
		private MoneyDatPricesFileHelper priceDatFileHelper;

		private string appPath;
		private string agenda;
		private string year;

		private MoneyIShop _miShop;

		public MoneyAccess(string appPath,string agenda, string year, int iMoneyID)
		{
			if (string.IsNullOrEmpty(appPath)) throw new ArgumentNullException("appPath");
			if (string.IsNullOrEmpty(agenda)) throw new ArgumentNullException("agenda");
			if (string.IsNullOrEmpty(year)) throw new ArgumentNullException("year");
			// Each argument must be non-empty and appPath must name an existing file; otherwise
			// construction fails before any ini file is read.
			if (!File.Exists(appPath)) throw new FileNotFoundException(string.Format("Aplikace Money nebyla na zadané cestě {0} nalezena.", appPath));

			this.appPath = appPath;
			this.agenda = agenda;
			this.year = year;

			string agendaIniPath = MoneySetuper.GetAgendaIniFile(appPath, agenda);
			agendaIniFileHelper = new MoneyDatIniFileHelper(agendaIniPath);
			_iShopHelper = new MoneyDatIShopHelper(agendaIniFileHelper);
			// The chosen iShop's section supplies the price names that GetPrices reads.
			_miShop = _iShopHelper.GetMIShopByID(iMoneyID);

			string yearIniPath = MoneySetuper.GetYearIniFile(appPath, agenda, year);
			// The year ini file is read with the windows-1250 code page, while the agenda file is
			// opened without an encoding argument.
			yaerIniFileHelper = new MoneyDatIniFileHelper(yearIniPath, Encoding.GetEncoding("windows-1250"));

			try
			{
				string priceDatFilePath = MoneySetuper.GetDatPriceFile(appPath, agenda);
				priceDatFileHelper = new MoneyDatPricesFileHelper(priceDatFilePath);
			}
			catch (FileNotFoundException)
			{ }
		}

		/// <summary>
		/// Get prices for iShop
		/// </summary>
		/// <returns>List of prices</returns>
		public override List<DatabaseRow> GetPrices()
		{			
			Dictionary<string, string> addedValues = new Dictionary<string, string>();
			List<DatabaseRow> datarows = new List<DatabaseRow>();

			// prices from iSHOP
			string price = agendaIniFileHelper[_miShop.SectionName]["BasicPrice"];
			if (!addedValues.ContainsKey(price))
			{
				datarows.Add(new DatabaseRow(price));
				addedValues.Add(price, price);
			}
			price = agendaIniFileHelper[_miShop.SectionName]["DealerA"];
			if (!addedValues.ContainsKey(price))
			{
				datarows.Add(new DatabaseRow(price));
				addedValues.Add(price, price);
			}
			price = agendaIniFileHelper[_miShop.SectionName]["DealerB"];
			if (!addedValues.ContainsKey(price))
			{
				datarows.Add(new DatabaseRow(price));
				addedValues.Add(price, price);
			}
			price = agendaIniFileHelper[_miShop.SectionName]["DealerC"];
			if (!addedValues.ContainsKey(price))
			{
				datarows.Add(new DatabaseRow(price));
				addedValues.Add(price, price);
			}
			price = agendaIniFileHelper[_miShop.SectionName]["DealerD"];
			if (!addedValues.ContainsKey(price))
			{
				datarows.Add(new DatabaseRow(price));
				addedValues.Add(price, price);
			}			

			return datarows;
		}

		public List<DatabaseRow> GetExtendPrices()
		{
			return new List<DatabaseRow>();
		}

		/// <summary>
		/// Dotahne rozsireny ceniky, ktere neobsahuji standardni ceny
		/// </summary>
		/// <returns>Rozsireny ceniky</returns>
		public List<DatabaseRow> GetExtendPricesWithoutStandardPrices()
		{
			// The seen-set is seeded with the IDs of the standard rows, so a short name matching
			// one of them, or repeated in the data file, is added at most once.
			Dictionary<string, string> alreadyAddedValues = new Dictionary<string, string>();
			List<DatabaseRow> datarows = new List<DatabaseRow>();

			// iMONEY uklada rozsirene cenik take do datoveho souboru cenoveho	

			foreach(DatabaseRow priceRow in this.GetPrices())
			{
				alreadyAddedValues.Add(priceRow.ID, priceRow.Code);
			}

			string extendedPriceValue;
			// The null check in the loop condition makes a missing price data file yield an empty
			// list.
			for (int i = 0; priceDatFileHelper != null && i < priceDatFileHelper.Count; i++)
			{
				extendedPriceValue = priceDatFileHelper.GetShortName(i);
				
				if (! alreadyAddedValues.ContainsKey(extendedPriceValue))
				{
					datarows.Add(new DatabaseRow(extendedPriceValue));
					alreadyAddedValues.Add(extendedPriceValue, extendedPriceValue);
				}
			}

			return datarows;
		}

		public override List<DatabaseRow> GetCountries()
		{
			throw new NotImplementedException();
		}

		public override List<DatabaseRow> GetCurrencies()
		{
			throw new NotImplementedException();
		}

		public override List<DatabaseRow> GetPaymentTypes()
		{
			throw new NotImplementedException();
		}
		
		public override List<DatabaseRow> GetVatRates()
		{
			//// prozatim se Sazba DPH ctou pres API volanim a tudiz nema smysl je cist primo z databaze
			throw new Exception("Function 'GetVatRates' not implemented");
		}
	}
}
