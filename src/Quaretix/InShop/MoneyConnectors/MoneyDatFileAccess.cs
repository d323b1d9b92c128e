/*
 * Wraps a table handle opened from a file name and closes it through Close, Dispose or the
 * finalizer. Subclasses supply reading all rows and writing a value by section and key.
 * TableToString walks the open table column by column and row by row into text separated by
 * semicolons.
 */
using System;
using System.Collections.Generic;
using mon2kdbe;
using Quaretix.InShop.DataConnectors.Log;

namespace Quaretix.InShop.MoneyConnectors
{
    internal abstract class MoneyDatFileAccess : IDisposable
    {
        /// <summary>
        /// Null after Close or after a failed open, so DatTable can return null once the object is
        /// closed.
        /// </summary>
        BFTable table;

        #region Abstract - Set/Get
        public abstract List<MoneyDatRow> getAllRows();
        public abstract bool WriteValue(string section, string key, string value);
        #endregion

        #region Constructors
        public MoneyDatFileAccess(string fileName)
        {
            table = new mon2kdbe.BFTable();
            // A non-zero result counts as failure. The handle is closed and nulled before the
            // throw, so the finalizer's Close does nothing afterwards.
            int result = table.Open(fileName);
            if (result != 0) // 0=IBF_SUCCESS
            {
                table.Close();
                table = null;
                throw new FormatException(String.Format("Chyba při otevírání souboru {0}", fileName));
            }
        }

        /// <summary>
        /// Close nulls the field, so a finalizer run after Dispose finds nothing left to close.
        /// </summary>
        ~MoneyDatFileAccess()
        {
            Close();
        }
        #endregion

        #region Properties
        public mon2kdbe.BFTable DatTable
        {
            get
            {
                return table;
            }
        }
        #endregion

        #region Funkce

        #region Close
        public void Close()
        {
            if (table != null)
            {
                table.Close();
                table = null;
            }
        }
        #endregion

        #region TableToString
        /// <summary>
        /// Převede data z tabulky na string 
        /// </summary>
        /// <returns></returns>
        public string TableToString()
        {
            // The header line holds each column name followed by ";  ". For columns A and B it is
            // "A;  B;  ".
            string result = string.Empty;
            int j = 0;
            for (; j < table.ColCount; j++)
            {
                result += table.get_ColName(j) + ";  ";
            }
            // Top rewinds the cursor so every row is included. Next at the end of each pass moves
            // toward EOF, which ends the loop.
            table.Top();
            while (!table.EOF)
            {
                result += "\n";
                for (j = 0; j < table.ColCount; j++)
                {
                    try
                    {
                        result += Convert.ToString(table[table.get_ColName(j)]) + ";  ";
                    }
                    catch (Exception e)
                    {
                        // A cell that fails to read gets the exception text in its place, so the
                        // remaining cells and rows are still written.
                        result += e.ToString() + ";  ";
                    }
                }
                table.Next();
            }

            return result;
        }
        #endregion

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
