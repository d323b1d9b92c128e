/*
 * Opens a Money *.dat table through the base accessor and checks that it has the columns Zkrat and
 * Nazev before any row is read. It then turns each record into a MoneyDatPriceRow holding those
 * two values. A table that fails the check makes the constructor throw FormatException, so
 * getAllRows can read both columns without further checks.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.MoneyConnectors
{
    /// <summary>
    /// Operace nad *.dat soubory
    /// </summary>
    class MoneyDatFileAccessForPrices : MoneyDatFileAccess
    {
        public MoneyDatFileAccessForPrices(string fileName)
            : base(fileName)
        {
            bool columnNotFound = false;
            bool dzkratFound = false;
            bool dnazevFound = false;
            // A table with fewer than two columns cannot hold both required names, so the column
            // scan is skipped and the file is rejected.
            if (this.DatTable.ColCount < 2)
            {
                columnNotFound = true;
            }
            else
            {
                for (int i = 0; i < DatTable.ColCount; ++i)
                {
                    if (DatTable.get_ColName(i) == "Zkrat")
                        dzkratFound = true;
                    else if (DatTable.get_ColName(i) == "Nazev")
                        dnazevFound = true;
                }
            }
            if (columnNotFound || !dzkratFound || !dnazevFound)
            {
                throw new FormatException(string.Format("Soubor {0} nemá správný 'DATPrices' formát.", fileName));
            }
        }

        public override System.Collections.Generic.List<MoneyDatRow> getAllRows()
        {
            List<MoneyDatRow> rows = new List<MoneyDatRow>();
            // The cursor is rewound first so reading starts at the first record. Each pass reads
            // the current record and then advances until EOF, so an empty table gives an empty
            // list.
            DatTable.Top();
            while (!DatTable.EOF)
            {
                MoneyDatPriceRow row = new MoneyDatPriceRow() { Zkratka = (string)DatTable["Zkrat"], Nazev = (string)DatTable["Nazev"] };
                rows.Add(row);
                DatTable.Next();
            }
            return rows;
        }

        public override bool WriteValue(string section, string key, string value)
        {
            throw new NotImplementedException();
        }
    }
}
