/*
 * Loads every price row of a Money *.dat file once, in the constructor, and serves their names and
 * short names by position. The accessor is disposed right after reading, so later calls use only
 * the cached list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaretix.InShop.MoneyConnectors
{
    class MoneyDatPricesFileHelper
    {
        private List<MoneyDatPriceRow> _prices;

        public MoneyDatPricesFileHelper(string fileName)
        {
            // The cast succeeds because this accessor's getAllRows creates only MoneyDatPriceRow
            // objects.
            using (var accessor = new MoneyDatFileAccessForPrices(fileName))
            {
                // read file content
                var rows = accessor.getAllRows();
                // cast rows to price rows
                _prices = rows.Cast<MoneyDatPriceRow>().ToList();
            }
        }

        public int Count
        {
            get { return _prices.Count; }
        }

        public string GetName(int index)
        {
            // An index outside 0 to Count-1, such as -1 or Count, returns an empty string instead
            // of throwing.
            if (index >= 0 && index < _prices.Count)
            {
                return _prices[index].Nazev;
            }
            else
                return string.Empty;
        }

        public string GetShortName(int index)
        {
            if (index >= 0 && index < _prices.Count)
            {
                return _prices[index].Zkratka;
            }
            else
                return string.Empty;
        }
    }
}
