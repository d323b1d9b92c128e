/*
 * Reads and writes an INI-shaped DAT table row by row through the DatTable inherited from
 * MoneyDatFileAccess. The constructor rejects any table whose first column is not Section1.
 * getAllRows walks the table from Top until EOF. WriteValue seeks a section/key pair and either
 * updates that row or appends a new one.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.MoneyConnectors
{
    internal class MoneyDatFileAccessForIni : MoneyDatFileAccess
    {
        #region Constructors
        public MoneyDatFileAccessForIni(string fileName) :base(fileName)
        {
            // Only the first column name is checked, as a cheap test that the table has the
            // Section1/Variable/TypeVar/Value layout the other methods index into.
            if (base.DatTable.get_ColName(0) != "Section1")
                throw new System.FormatException(string.Format("Soubor {0} nemá INI formát.", fileName));
        }

        #endregion
        #region Methods
        public override List<MoneyDatRow> getAllRows()
        {
            List<MoneyDatRow> res = new List<MoneyDatRow>();
            DatTable.Top();
            while (!DatTable.EOF)
            {
                // Each field except TypeVar is cast to string, so a non-string, non-null cell
                // throws InvalidCastException and stops the whole read. TypeVar is stored as the
                // raw object.
                TableRow oRow = new TableRow()
            {
                Section = (string)DatTable["Section1"],
                Variable = (string)DatTable["Variable"],
                Type = DatTable["TypeVar"],
                Value = (string)DatTable["Value"] 
            };
                res.Add(oRow);
                DatTable.Next();
            }
            return res;
        }

        public override bool WriteValue(string section, string key, string value)
        {
            DatTable.Top();
            // Top is called first so that the seek starts from the table start. Any result other
            // than 7 is treated as not found and leads to an append.
            int d = DatTable.MultiSeek2(section, key);
            if (d == 7)      //Záznam nalezen, provede se update hodnoty
            {
                // The record is locked around the field change and Update so the edit is written
                // as one locked step.
                DatTable.LockRec();
                DatTable["Value"] = value;
                DatTable.Update();
                DatTable.UnlockRec();
            }
            else       //Záznam nenalezen, provede se append
            {
                // The new row gets only the section, key and value. TypeVar is left unset, and the
                // method returns true on both branches whatever Update reports.
                DatTable.Append();
                DatTable.LockRec();
                DatTable["Section1"] = section;
                DatTable["Variable"] = key;
                DatTable["Value"] = value;
                int a = DatTable.Update();
                DatTable.UnlockRec();
            }

            return true;
        }
        #endregion
    }

}
