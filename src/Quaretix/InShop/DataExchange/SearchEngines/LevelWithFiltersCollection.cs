/*
 * Exposes the filtered levels through the cursor interface IInShopCollection and writes them with
 * ToXmlEx. Levels reads them on first use through ReadLevels, so the Include flags must be set
 * before Count, navigation or ToXmlEx is first used; later changes have no effect. _Cursor starts
 * at -1, before the first level. For each level, ToXmlEx collects the distinct manufacturers of
 * its products and asks the shared friendly-filter translator for one URL per manufacturer.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// Levels under the root (visible, not empty; the root, departments and categorizations as
    /// the Include flags say) for the search-engine feed, each written with its friendly filters:
    /// the friendly URL of the level filtered by each manufacturer of its products. The levels
    /// load on the first call that needs them.
    /// </summary>
    public class LevelWithFiltersCollection : IInShopCollection
    {
        private BusinessCore _Core = null;
        private IFriendlyFilterTranslator _FriendlyFilterTranslator = null;
        private Level _Root = null;
        private LevelCollection _Levels = null;
        private int _Cursor = -1;

        public bool IncludeRoot { get; set; }
        public bool IncludeDepartment { get; set; }
        public bool IncludeCategorization { get; set; }

        public LevelWithFiltersCollection(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, Level root)
        {
            _Core = core;
            _FriendlyFilterTranslator = friendlyFilterTranslator;
            _Root = root;
            IncludeRoot = true;
            IncludeDepartment = true;
            IncludeCategorization = true;
        }

        private LevelCollection Levels
        {
            get
            {
                if (_Levels == null)
                    _Levels = ReadLevels();
                return _Levels;
            }
        }

        private LevelCollection ReadLevels()
        {
            // Filters are added to the root's child level collection: current language only, with
            // levels whose Hidden or EmptyLevel equals 1 left out.
            LevelCollection coll = _Root.ChildLevels;

            coll.ViewFilter.ForCurrentLang = true;
            WhereFilterValue filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(_Core.Config.GetConstraint("Hidden"));
            filterVal.Value = 1;
            filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
            filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(_Core.Config.GetConstraint("EmptyLevel"));
            filterVal.Value = 1;
            filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;

            // The levels used are those of the tree built from the filtered child collection, not
            // the child collection itself.
            Tree tr = coll.GetTree(100);
            LevelCollection lvlc = tr.Collection as LevelCollection;

            // With IncludeRoot off, the root is removed by its IDLevel, and only when the tree
            // collection holds it; departments and categorizations are removed by level type.
            if (!IncludeRoot)
            {
                int idx = lvlc.IndexOf(_Root.IDLevel);
                if (idx > -1) lvlc.RemoveAt(idx);
            }
            if (!IncludeDepartment)
                lvlc.RemoveLevelType(EnumLevelType.DEPARTMENT);
            if (!IncludeCategorization)
                lvlc.RemoveLevelType(EnumLevelType.CATEGORIZATION);
            return lvlc;
        }

        #region IInShopCollection Members

        public bool Bof()
        {
            // Bof is true only before the first level, not at index 0.
            return _Cursor == -1;
        }

        public int Count
        {
            get { return Levels.Count; }
        }

        public IInShopItem CurrentItem()
        {
            // Throws when the cursor is before the first level, past the end, or on a null entry.
            if (_Cursor > -1 && _Cursor < Count && Levels[_Cursor] != null)
                return Levels[_Cursor];
            throw new EInvalidItemInCollection("Invalid item in Collection of type: " + GetType().Name);
        }

        public bool Eof()
        {
            // True on the last level, and also before the first on an empty collection, since
            // Count - 1 is then -1; with Count 3, Eof is true at cursor 2.
            return _Cursor >= Count - 1;
        }

        public bool First()
        {
            if (Count == 0)
                return false;
            _Cursor = 0;
            return true;
        }

        public bool Last()
        {
            if (Count == 0)
                return false;
            _Cursor = Count - 1;
            return true;
        }

        public bool Next()
        {
            // From -1 on a non-empty collection Next moves to the first level, so a Next loop
            // needs no First call before it.
            if (Count > 0 && !Eof())
            {
                _Cursor++;
                return true;
            }
            return false;
        }

        public bool Prev()
        {
            // Prev stops at index 0 and never goes back to -1.
            if (_Cursor > 0)
            {
                _Cursor--;
                return true;
            }
            return false;
        }

        public int RecNo
        {
            get { return _Cursor; }
            set
            {
                // -1 is accepted to put the cursor back before the first level; any value outside
                // -1..Count-1 throws.
                if (value >= -1 && value < Count)
                    _Cursor = value;
                else
                    throw new EInvalidItemInCollection();
            }
        }

        #endregion

        /// <summary>
        /// Writes one LEVEL element per level with the configured properties and a FRIENDLYFILTERS
        /// element holding a FILTER (IDMANUFACTURER, MANUFACTURER, URL) per manufacturer of the
        /// level's products. Without a translator no filters are written.
        /// </summary>
        public void ToXmlEx(XmlTextWriter writer, ExchConfigItem cfgItem)
        {
            // Writes every level regardless of the cursor. Each LEVEL is built in a scratch
            // document at level 2 of the config item, written raw with a two-space indent, and
            // released from the collection right after.
            writer.WriteRaw("\r\n");
            XmlDocument xmlDoc = new XmlDocument();
            for (int i = 0; i < Count; i++)
            {
                Level level = Levels[i];
                if (level == null)
                    continue;
                XmlElement levelElm = xmlDoc.CreateElement("LEVEL");
                level.ToXml(levelElm, cfgItem, 2);
                if (_FriendlyFilterTranslator != null)
                    levelElm.AppendChild(CreateFriendlyFilters(xmlDoc, level));
                writer.WriteRaw("  " + levelElm.OuterXml + "\r\n");
                Levels.ClearItemFromMemory(i);
            }
        }

        private XmlElement CreateFriendlyFilters(XmlDocument xmlDoc, Level level)
        {
            XmlElement filtersElm = xmlDoc.CreateElement("FRIENDLYFILTERS");
            foreach (int idManufacturer in GetManufacturerIDs(level))
            {
                // The translator is shared, so its parameter filters are reset and its
                // manufacturer list is set to just this manufacturer before each URL, and nothing
                // set for an earlier manufacturer is used.
                _FriendlyFilterTranslator.SetParamFilters(new List<ParamValueFilter>());
                _FriendlyFilterTranslator.ManufacturerIDs = new List<int>(new int[] { idManufacturer });
                string url = _FriendlyFilterTranslator.CreateFriendlyUrl(level.IDLevel);
                // A manufacturer without a friendly URL gets no FILTER element.
                if (String.IsNullOrEmpty(url))
                    continue;

                XmlElement filterElm = xmlDoc.CreateElement("FILTER");
                filterElm.AppendChild(xmlDoc.CreateElement("IDMANUFACTURER")).InnerText = idManufacturer.ToString();
                Manufacturer manufacturer = _Core.GetManufacturer(idManufacturer);
                // An unknown manufacturer id still gets a FILTER, with an empty name.
                filterElm.AppendChild(xmlDoc.CreateElement("MANUFACTURER")).InnerText = manufacturer != null ? manufacturer.Name : String.Empty;
                filterElm.AppendChild(xmlDoc.CreateElement("URL")).InnerText = url;
                filtersElm.AppendChild(filterElm);
            }
            return filtersElm;
        }

        /// <summary>Manufacturers of the level's products, each once, in the order first met.</summary>
        private List<int> GetManufacturerIDs(Level level)
        {
            List<int> result = new List<int>();
            SearchSelectedProductCollection products = level.SearchSelectedProducts;
            for (int i = 0; i < products.Count; i++)
            {
                Product product = products[i] as Product;
                // Products with no manufacturer (id 0 or less) are skipped and duplicates are
                // dropped, so manufacturers 7, 3, 7 give [7, 3]; each product is released once
                // read.
                if (product != null && product.IDManufacturer > 0 && !result.Contains(product.IDManufacturer))
                    result.Add(product.IDManufacturer);
                products.ClearItemFromMemory(i);
            }
            return result;
        }
    }
}
