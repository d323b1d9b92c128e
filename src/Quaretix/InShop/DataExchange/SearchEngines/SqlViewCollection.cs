/*
 * Exposes the rows of a SQL view as an IInShopCollection with a movable cursor, and can write them
 * as XML. The view is read with one SELECT * on first access through Bof, Eof, Count, the indexer
 * or RecNo; First, Last, Next and Prev reach it through Count. The cursor starts at -1, before the
 * first row. The indexer wraps rows in DataRowItem objects and caches the last one, and
 * DataRowItem reads columns by name.
 */
using System;
using System.Data;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    public class SqlViewCollection : Quaretix.InShop.Modules.IInShopCollection
    {
        const string SQL_MASK = "SELECT * FROM {0}";

        private BusinessCore _Core = null;
        public string ViewName { get; private set; }
        private DataTable data = null;
        private int _Cursor = -1;
        private bool dataLoaded = false;
        private DataRowItem _CurrentRowItem = null;

        public SqlViewCollection(BusinessCore core, string viewName)
        {
            ViewName = viewName;
            _Core = core;
        }

        /// <summary>
        /// dataLoaded is set even when no table comes back; data then stays null, Count reports 0
        /// and the lazy paths do not read again.
        /// </summary>
        public void ReadData()
        {
            string sqlText = string.Format(SQL_MASK, QuoteName(ViewName));
            DataSet ds = _Core.DBEngineMod.ExecuteDataset("SqlViewCollection.ReadData", CommandType.Text, sqlText);
            if (ds.Tables.Count > 0)
                data = ds.Tables[0];
            dataLoaded = true;
        }

        /// <summary>
        /// Trims any outer brackets from each dot-separated part, then brackets the part and
        /// doubles any closing bracket inside it. So dbo.Items becomes [dbo].[Items], [dbo].[Items]
        /// stays the same, and a part My]View becomes [My]]View]. Null or empty names are returned
        /// unchanged.
        /// </summary>
        private static string QuoteName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = "[" + parts[i].Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]";
            return string.Join(".", parts);
        }

        #region Quaretix.InShop.Modules.IInShopCollection Members

        public bool Bof()
        {
            if (!dataLoaded)
                ReadData();
            return _Cursor == -1;
        }

        public int Count
        {
            get
            {
                if (!dataLoaded)
                    ReadData();
                return data == null ? 0 : data.Rows.Count;
            }
        }

        public Quaretix.InShop.Modules.IInShopItem this[int index]
        {
            get
            {
                if (!dataLoaded)
                    ReadData();
                return GetDataRowItem(index);
            }
        }

        /// <summary>
        /// An out-of-range cursor, including -1 before the first Next, yields null from the indexer
        /// and raises EInvalidItemInCollection here.
        /// </summary>
        Quaretix.InShop.Modules.IInShopItem Quaretix.InShop.Modules.IInShopCollection.CurrentItem()
        {
            if (this[_Cursor] != null)
                return this[_Cursor];
            else
                throw new EInvalidItemInCollection("Invalid item in Collection of type: " + GetType().Name);
        }

        public bool Eof()
        {
            if (!dataLoaded)
                ReadData();
            // With no rows, Count-1 is -1, so Eof is true while the cursor is at its start
            // position.
            return _Cursor == Count - 1;
        }

        public bool First()
        {
            if (Count > 0)
            {
                _Cursor = 0;
                return true;
            }
            else
                return false;
        }

        public bool Last()
        {
            if (Count > 0)
            {
                _Cursor = Count - 1;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Moving past the last row resets the cursor to -1 and returns false. With 2 rows,
        /// starting from -1: Next gives 0 and true, then 1 and true, then -1 and false.
        /// </summary>
        public bool Next()
        {
            if (Count > 0 && !Eof())
            {
                _Cursor++;
                return true;
            }
            else
            {
                _Cursor = -1;
                return false;
            }

        }

        public bool Prev()
        {
            if (Count > 0 && !Bof())
            {
                _Cursor--;
                return true;
            }
            else
                return false;
        }

        public int RecNo
        {
            get
            {
                if (!dataLoaded)
                    ReadData();
                return _Cursor;
            }
            set
            {
                if (value >= 0 || value < Count)
                    _Cursor = value;
                else
                    throw new EInvalidItemInCollection();
            }
        }

        #endregion

        private DataRowItem GetDataRowItem(int idx)
        {
            // Only one DataRowItem is cached: asking again for the same index returns the same
            // object, and another index replaces it.
            if (idx > -1 && idx < Count)
            {
                if (_CurrentRowItem == null || _CurrentRowItem.Index != idx)
                    _CurrentRowItem = new DataRowItem(data.Rows[idx], idx);
                return _CurrentRowItem;
            }
            else
                return null;
        }

        public void ToXmlEx(XmlTextWriter writer, ExchConfigItem cfgItem)
        {
            // The XmlDocument only creates elements; each ITEM is written to the writer as raw XML
            // and is never added to the document.
            XmlDocument doc = new XmlDocument();
            for (int r = 0; r < Count; r++)
            {
                XmlElement itemElm = doc.CreateElement("ITEM");
                for (int c = 0; c < cfgItem.ChildItems.Length; c++)
                {
                    string val = XmlFormatter.Format(this[r].GetValue(cfgItem.ChildItems[c].Property));
                    // Each child element is named after the config property upper-cased, e.g. name
                    // gives NAME, and holds the value formatted by XmlFormatter.
                    XmlNode node = itemElm.AppendChild(itemElm.OwnerDocument.CreateElement(cfgItem.ChildItems[c].Property.ToUpper()));
                    node.InnerText = val;
                }
                writer.WriteRaw(itemElm.OuterXml);
            }
        }
    }


    //**********************************************************************
    public class DataRowItem : Quaretix.InShop.Modules.IInShopItem
    {
        public int Index { get; set; }
        private DataRow _Row = null;
        public DataRowItem(DataRow row, int index)
        {
            _Row = row;
            Index = index;
        }

        #region IInShopItem Members

        public object GetValue(string name)
        {
            object val = null;
            // A name with no matching column returns null; a database null comes back as
            // DBNull.Value.
            int idx = _Row.Table.Columns.IndexOf(name);
            if (idx > -1)
            {
                val = _Row[idx];
            }
            return val;
        }

        #endregion
    }
}
