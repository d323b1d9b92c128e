/*
 * Keeps a lazily loaded, pageable list of business objects whose rows come from a cache or from a
 * database query built by DynamicSql. Reading Count on a cleared collection runs ReadCountItems,
 * which takes the count and rows from the cache or the database; ReDimCollection then sizes the
 * list with null slots. The indexer calls GetObject, which fills a null slot by loading that row's
 * page (ReadItemsFromCache or ReadItems) into _ObjectDataList and building the object with
 * GetSubObject. The object list and _ObjectDataList share indices, and add, insert and remove keep
 * them in step; a DynamicSql change event calls Clear so the next Count reloads. Filter and
 * ordering helpers write to both ViewFilter and DynamicSql. The class also saves pending removals,
 * imports items from XML by matching identities, writes them to XML and applies patch rows to
 * cached data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.Compact;
using Quaretix.InShop.MicroCore;
using System.Xml;
using System.Reflection;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;
using System.Diagnostics;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Základní kolekce, od které se dědí všechny kolekce
    /// </summary>
    public class BasicCollection : InShopCollection,
        IInShopCollection
    {
        /// <summary>
        /// Prefix for extra column-mapping keys added by FillConstraintToMappedColumns: a
        /// constraint named "Price" whose SQL field sits at column 4 gets the key
        /// "CONSTRAINT_PRICE" mapped to 4, so rows can be read by constraint name.
        /// </summary>
        public const string CONSTRAINT_PREFIX = "CONSTRAINT_";
        public const int LOG_PRIORITY_OF_TAG = 7;

        /// <summary>
        /// Rows per page for loading and cache slices; 0 means no paging, so GetPageIndex returns 0
        /// and cache reads take the whole list at once.
        /// </summary>
        protected int _PageSize;
        private string _Name;
        private int _ParentID;
        /// <summary>
        /// Snapshot of the view's ordering, filter roots and selected fields, kept next to
        /// DynamicSql; the filter helpers below update both, and the view constructor seeds a new
        /// DynSql from it.
        /// </summary>
        protected Filter _Filter;
        protected BaseBusinessObject _ParentObject;
        /// <summary>
        /// Set only by the view constructor, which takes the parent's filter, page size and random
        /// settings.
        /// </summary>
        private BasicCollection _ParentCollection;
        protected BusinessCore _BusinessCore;
        /// <summary>
        /// Configuration found under the upper-cased class name; it supplies the sub-item type name
        /// and assembly used to build items.
        /// </summary>
        protected BusinessCollectionConfig _Config;
        private ArrayList treeItems;
        private string _combinedPropertyKey;
        /// <summary>
        /// Lazily read app setting cached per instance by getCommonFullTextFieldEnabled; null means
        /// not yet read.
        /// </summary>
        private bool? _useCommonFullTextField;
        /// <summary>
        /// Lazily read app setting cached per instance by getIsCombinedPropertyKeyEnabled; null
        /// means not yet read.
        /// </summary>
        private bool? _isCombinedPropertyKeyEnabled;
        private List<BasicCollection> _CacheViewColls;
        /// <summary>
        /// Each sub query supplies one extra constraint value per item; GetSubObject attaches it to
        /// every object it builds, under the sub query's upper-cased name.
        /// </summary>
        private List<SubQueryCollection> _SubQueries;
        /// <summary>
        /// Row limit passed to database reads and to SqlProcedure.ToHash, so collections with
        /// different limits get different cache keys.
        /// </summary>
        private int _MaxCount;
        /// <summary>
        /// Patch collections that overwrite values in cached rows; they are reloaded after database
        /// reads (ALWAYS mode) or after cache reads, as decided in ReadItems and
        /// ReadItemsOrCountFromCache.
        /// </summary>
        protected List<PatchCollection> _patchCollections;

        /// <summary>
        /// Any data the user of the collection keeps with it.
        /// </summary>
        public object Tag { get; set; }

        #region " Další veřejné metody "
        /// <summary>
        /// Linear search comparing lower-cased unique IDs; reading Count and this[i] can load pages
        /// from the cache or the database. A null uniqueID, or an item whose UniqueID is null,
        /// throws on ToLower; returns null when no item matches.
        /// </summary>
        public ISObjectBase FindByUniqueID(string uniqueID)
        {
            ISObjectBase o = null;
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i] is ISObjectBase)
                {
                    if ((this[i] as ISObjectBase).UniqueID.ToLower() == uniqueID.ToLower())
                    {
                        o = this[i] as ISObjectBase;
                        break;
                    }
                }
            }
            return o;
        }

        /// <summary>
        /// Zjistí zda je položka na indexu <paramref name="index"/> uvolněna z paměti
        /// </summary>
        /// <param name="index">Index položky do kolekce</param>
        /// <returns>true-uvolněna, false-není</returns>
        public bool IsClearedFromMemory(int index)
        {
            // The bit array exists only after ClearItemFromMemory has run at least once, so until
            // then every index reports false.
            if (_arrayItemClearedFromMemory != null && index < List.Count)
            {
                return _arrayItemClearedFromMemory[index];
            }
            else return false;
        }

        /// <summary>
        /// Určuje zda kolekce má svoje data načtena z cache
        /// </summary>
        public bool LoadedFromCache
        {
            get
            {
                return _loadedFromCache;
            }
        }

        public DateTime DataLoadedFromDBTime
        {
            get
            {
                // MinValue means no rows have been loaded or the data list is missing.
                if (_ObjectDataList != null) return _ObjectDataList.DataLoadedFromDBTime;
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// zakáže odebírání této kolekce z cache, není to trvalé nastavení
        /// </summary>
        public void DisableRemovingFromCache()
        {
            // The flag is cleared again at the end of SaveCollection. Walking every index through
            // this[i] builds all items, which can load every page.
            _removingFromCacheDisabled = true;
            for (int i = 0; i < Count; i++)
            {
                if (this[i] is BaseBusinessObject) ((BaseBusinessObject)this[i]).DisableRemovingFromCache(false);
            }
        }

        /// <summary>
        /// Odebere z kolekce neplatné položky, vrací true pokud nějaké byly odebrány
        /// </summary>
        public bool ReCheckItemsValidity()
        {
            // Indices are gathered first and removed afterwards, so the forward scan never runs
            // over a list that is shrinking. Each item is cast to BaseBusinessObject, so any other
            // item type throws.
            bool refreshNeeded = false;
            List<int> removedItems = new List<int>();

            for (int i = 0; i < this.Count; i++)
            {
                if (((BaseBusinessObject)this[i]).IsInValidObject())
                    removedItems.Add(i);
            }

            refreshNeeded = (removedItems.Count > 0);

            #region " Odebrání neplatných položek v kolekci "

            // Removing from the highest index down keeps the lower stored indices valid: with
            // invalid rows at 1 and 3, row 3 goes first, and row 1 still sits at index 1.
            for (int i = removedItems.Count - 1; i >= 0; i--)
            {
                ClearItemFromMemoryAndList(removedItems[i]);
            }
            #endregion
            return refreshNeeded;
        }

        /// <summary>
        /// Vrací index prvku s danou vlastností PrimaryKey
        /// </summary>
        /// <param name="PrimaryKey">Integer</param>
        /// <returns>Integer, pokud nenajdeme tak -1</returns>
        public int IndexOf(int PrimaryKey)
        {
            // Returns the first matching index or -1. Each this[i] builds the item, so a search
            // can load pages up to the match.
            int tmpIndex = -1;
            for (int i = 0; i < Count; i++)
            {
                if (this[i] is BaseBusinessObject && ((BaseBusinessObject)this[i]).PrimaryKey == PrimaryKey)
                {
                    tmpIndex = i;
                    break;
                }
            }

            return tmpIndex;
        }
        /// <summary>
        /// Vrací index položky <paramref name="item"/> nebo -1 pokud není přítomna v kolekci
        /// </summary>
        /// <param name="item">BaseBussinessObject</param>
        /// <returns>integer</returns>
        public int IndexOf(BaseBusinessObject item)
        {
            // Compares each item with the given object using == and returns the first hit or -1;
            // items that are not BaseBusinessObject are skipped.
            int tmpIndex = -1;
            for (int i = 0; i < Count; i++)
            {
                if (this[i] is BaseBusinessObject && (((BaseBusinessObject)this[i])) == item)
                {
                    tmpIndex = i;
                    break;

                }
            }

            return tmpIndex;
        }

        /// <summary>
        /// Vrací a nastavuje krok pro volaní události po načtení k ProgressBaru
        /// </summary>
        public int ProgressStep
        {
            get { return _ProgressStep; }
            set { _ProgressStep = value; }
        }

        /// <summary>
        /// Vrací název kolekce
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        private bool _ParamsSearchInAllGroup;

        /// <summary>
        /// Passed to the query only when BusinessCore.IsGrouping is set; otherwise ReadCountItems
        /// and ReadItems force false on the procedure.
        /// </summary>
        public bool ParamsSearchInAllGroup
        {
            get { return _ParamsSearchInAllGroup; }
            set { _ParamsSearchInAllGroup = value; }
        }

        /// <summary>
        /// Vrací filtr pohledu
        /// </summary>
        public Filter ViewFilter
        {
            get { return _Filter; }
        }

        /// <summary>
        /// Vrací Rodičovský pohled
        /// </summary>
        public BasicCollection ParentCollection
        {
            get { return _ParentCollection; }
        }

        /// <summary>
        /// Vrací rodiče pro tuto kolekci
        /// </summary>
        public BaseBusinessObject ParentObject
        {
            get { return _ParentObject; }
            internal set { _ParentObject = value; }
        }

        /// <summary>
        /// dotaz do implementace kolekce, jestli je daná vlastnost v Xml nestandardní a tudíž není možné ji zpracovat obecnou metodou
        /// </summary>
        /// <param name="name">název vlastnosti</param>
        /// <param name="node">XML element</param>
        /// <param name="Value">Hodnota kterou je možné převzít</param>
        protected internal virtual bool IsSpecialUniqueIDForExchange(string name, XmlNode node, ref object Value)
        {
            // Hook for XML import: BindIdentity.LoadValues calls it for each plain key column; an
            // override that returns true supplies the value through Value and skips the normal XML
            // lookup.
            return false;
        }
        /// <summary>
        /// Dotaz do implementace kolekce, jestli je vlastnost <paramref name="name"/> objektu ve <paramref name="node"/> nestandardní a tudíš není možné ji zpracovat obecnou metodou
        /// </summary>
        /// <param name="name">název vlastnosti</param>
        /// <param name="node">XML element</param>
        /// <param name="Value">Hodnota kterou je možné převzít</param>
        /// <returns>True pokud je specialni asociace</returns>
        protected internal virtual bool IsSpecialAssociateUniqueIDForExchange(string name, XmlNode node, ref string Value)
        {
            // Called by BindIdentity.LoadValues when the associated child node is missing;
            // returning true with Value set keeps the import going instead of throwing
            // EExchangeItemMissing.
            return false;
        }

        public DynSql.DynSql DynamicSql
        {
            get
            {
                // Built on first use from the upper-cased class name, the account ID, the owner
                // key (int.MinValue without a parent) and the active language ID (0 when none).
                // Constructors assign _BusinessCore before the first access because this getter
                // reads it.
                if (_DynamicSql == null)
                {
                    _DynamicSql = new DynSql.DynSql(_BusinessCore.Config, this.GetType().Name.ToUpper(),
                    _BusinessCore.UserSession.IDAccount, _ParentObject == null ? int.MinValue : _ParentObject.PrimaryKey,
                    _BusinessCore.ActiveLanguage == null ? 0 : _BusinessCore.ActiveLanguage.IDLanguage);
                    _DynamicSql.DefaultLangID = _BusinessCore.GetDefaultLanguageID();
                    _DynamicSql.ForCurrentLang = true;
                    // Any attribute change on the DynSql calls ChangeConditions, which clears the
                    // collection so the next Count reloads with the new conditions.
                    _DynamicSql.OnChangedAttrs += new DynSql.DynSql.ChangeAttrs(ChangeConditions);
                }
                return _DynamicSql;
            }
        }

        public BusinessCore BusinessCore
        {
            get { return _BusinessCore; }
        }
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        /// <summary>
        /// When set, the expiration ticks are added to getHash, and cached data loaded before this
        /// time is dropped once it is older than MinCacheLifeTime.
        /// </summary>
        public DateTime CacheExpirationTime
        {
            get
            {
                return _cacheExpirationTime;
            }
            set
            {
                _cacheExpirationTime = value;
            }
        }

        /// <summary>
        /// Grace period for CacheExpirationTime: data loaded 15 minutes ago, before the expiration
        /// time, with a 10-minute minimum is rejected and reloaded; with a 20-minute minimum it is
        /// kept.
        /// </summary>
        public TimeSpan MinCacheLifeTime
        {
            get
            {
                return _minCacheLifeTime;
            }
            set
            {
                _minCacheLifeTime = value;
            }
        }
        #endregion
        #region " Private methods "
        /// <summary>
        /// Vrací konfiguraci pro tuto kolekci
        /// </summary>
        /// <returns></returns>
        public BusinessCollectionConfig GetConfig()
        {
            // Looks up the configuration by the simple type name in upper case, so a subclass
            // needs its own entry under its own class name.
            string collName = this.GetType().Name.ToUpper();
            return (BusinessCollectionConfig)this._BusinessCore.Config.Collections[collName];
        }
        private void EnsureData()
        {
            // A count taken from the cache leaves _ObjectDataList as null placeholders with no
            // column mapping; loading the whole cached list (page size 0) here gives code that
            // reads columns by name a real mapping.
            if (_loadedCountFromCache)
                if (_ObjectDataList.ColumnMapping == null || _ObjectDataList.ColumnMapping.Count == 0)
                    ReadItemsFromCache(0, 0);
        }
        /// <summary>
        /// vrací index top položky (lvl=0) v této kolekci
        /// </summary>
        /// <returns>index</returns>
        public int GetTopItem()
        {
            // Reading Count first makes sure the count and rows are loaded. Returns the index of
            // the first row whose "lvl" column is 0, or -1 when there are no rows or no such row.
            int cnt = this.Count;
            EnsureData();
            if (this._ObjectDataList.Count > 0)
            {
                int lvlidx = -1;
                if (this._ObjectDataList.ColumnMapping.Count > 0) lvlidx = (int)this._ObjectDataList.ColumnMapping["lvl"];
                for (int i = 0; i < this._ObjectDataList.Count; i++)
                {
                    if (Convert.ToInt32(((ArrayList)this._ObjectDataList[i].Data)[lvlidx]) == 0) return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Určuje zda může být kolekce uložena do cache
        /// </summary>
        /// <remarks>
        /// Kolekce lze uložit do cache pokud
        /// - není v režimu XML feedu
        /// - není ve stavu ForExport(2)
        /// - není nastavena randomizace (nebo je povoleno kešování náhodných kolekcí pro anonymního uživatele)
        /// </remarks>
        /// <returns></returns>
        public virtual bool CanBeCached()
        {
            // Same as CanBeCached(true): manually filled collections are also excluded.
            return this.CanBeCached(true);
        }
        public virtual bool CanBeCached(bool withManuallyFilled)
        {
            // XML feed mode never uses the collection cache.
            if ((this._BusinessCore.XmlFeedMode)) return false;
            else
            {
                // Export queries are never cached. Random selections are cached only when random
                // caching is on for this collection, the user is anonymous and the cache allows
                // random collections.
                bool bRet = (this.DynamicSql.ExportMode != EnumExportMode.ForExport) &&
                    (!(this.DynamicSql.RandomCount > 0) || (_randomCollectionCachingEnabled && this._BusinessCore.UserSession.UserAccount.IsAnonymous && this._BusinessCore.Cache.RandomCollectionCaching));
                if (bRet && withManuallyFilled)
                {
                    // Manually filled lists do not reflect a query, so they are excluded when
                    // withManuallyFilled is true.
                    bRet = !this.ManuallyFilled;
                }
                return bRet;
            }
        }

        /// <summary>
        /// Picks RandomCount distinct 1-based row positions out of count and sorts them; when
        /// RandomCount is at least count, all positions 1..count are taken. The result is null when
        /// RandomCount is 0.
        /// </summary>
        int[] CreateRndIndexs(int count)
        {
            int[] tmpIndexes = null;
            Random rndg = new Random();
            // With random caching, one of MaxRandomCount versions is picked, so at most that many
            // different index sets are stored per query and later calls reuse them.
            int rndVersion = rndg.Next(_maxRandomCount);

            #region " Check indexes in cache "
            object tmpObject;
            if (_randomCollectionCachingEnabled)
            {
                // A cached set for the chosen version is returned as it is, skipping the draw.
                tmpObject = getCachedRndIndexes(rndVersion);

                if (tmpObject != null && tmpObject is int[])
                    return (int[])tmpObject;
            }
            #endregion

            if (DynamicSql.RandomCount > 0)
            {
                if (DynamicSql.RandomCount >= count)
                {
                    tmpIndexes = new int[count];

                    for (int i = 0; i < tmpIndexes.Length; i++) tmpIndexes[i] = i + 1;
                }
                else
                {
                    double ratio = DynamicSql.RandomCount / ((double)count);
                    Hashtable rndhash = new Hashtable();
                    for (int i = 0; i < DynamicSql.RandomCount; i++)
                    {
                        // Next(count) gives 0..count-1, so the + 1 makes the positions 1-based.
                        int index = rndg.Next(count) + 1;
                        if (!rndhash.ContainsKey(index))
                            rndhash.Add(index, index);
                        else
                        {
                            // byl tam takový index - je třeba ho nahradit jiným dostupným
                            bool rndok = false;
                            // zkusíme nahoru
                            for (int j = index + 1; j < count + 1; j++)
                            {
                                if (!rndhash.ContainsKey(j))
                                {
                                    rndhash.Add(j, j);
                                    rndok = true;
                                    break;
                                }
                            }
                            if (!rndok)
                            {
                                // pokud se nepovedlo tak zkusíme od začátku vzestupně
                                for (int j = 1; j < index; j++)
                                {
                                    if (!rndhash.ContainsKey(j))
                                    {
                                        rndhash.Add(j, j);
                                        rndok = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    tmpIndexes = new int[rndhash.Count];
                    int cnt = 0;
                    foreach (object obj in rndhash.Values)
                    {
                        tmpIndexes[cnt] = (int)obj;
                        cnt++;
                    }
                    // Hashtable values come out in no set order, so they are sorted ascending
                    // before use.
                    Array.Sort(tmpIndexes);
                }
            }
            #region " Enter random indexes to svr cache"
            if (_randomCollectionCachingEnabled)
            {
                // The set is stored under the same version key that getCachedRndIndexes reads.
                saveRandomIndexesToCache(rndVersion, tmpIndexes);
            }
            #endregion

            return tmpIndexes;
        }

        private object getCachedRndIndexes(int rndVersion)
        {
            object tmpObject;
            // The key is the query hash without random indexes but with ordering and the version
            // suffix, plus the RandomCount, so a different RandomCount never reuses a set of the
            // wrong size.
            string id = this.getHash(false, true, rndVersion) + ".RandomCount=" + DynamicSql.RandomCount.ToString();
            string type = string.Format("$$__{0}__", (this.GetType().ToString().ToLower() + ".rndindexes"));
            tmpObject = this._BusinessCore.Cache.Get(type, id, this._BusinessCore.UserSession.IDAccount, 0, 0, 0, 0);
            return tmpObject;
        }

        private void saveRandomIndexesToCache(int rndVersion, int[] indexes)
        {
            string id = this.getHash(false, true, rndVersion) + ".RandomCount=" + DynamicSql.RandomCount.ToString();
            string type = string.Format("$$__{0}__", (this.GetType().ToString().ToLower() + ".rndindexes"));
            int slidingminutes = 1;
            // Uses the same type and id as getCachedRndIndexes so the two stay paired; the result
            // of Add is not checked.
            bool ok = this._BusinessCore.Cache.Add(type, id, indexes, _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0, slidingminutes, 24, Misc.Cache.CacheType.Web);
        }

        /// <summary>
        /// Groups row positions in _ObjectDataList by the integer value in the tree-parent column.
        /// Rows 0..3 with parents 10, 10, null, 12 give {10: [0, 1], 12: [3]}; values that are not
        /// int, such as a database null, are skipped.
        /// </summary>
        TreeIndexes WriteIndexes(MappedColumn treeParent)
        {
            TreeIndexes ti = new TreeIndexes();
            ti.PropertyName = treeParent.Name;
            EnsureData();

            if (_ObjectDataList.Count > 0)
            {
                int parentCol;
                int pri;
                parentCol = (int)_ObjectDataList.ColumnMapping[treeParent.LName];

                for (int row = 0; row < _ObjectDataList.Count; row++)
                {
                    // Pokud se jedna o ID kategorie
                    if (_ObjectDataList[row].Data[parentCol] is int)
                    {
                        pri = (int)_ObjectDataList[row].Data[parentCol];
                        if (!ti.Indexes.ContainsKey(pri))
                            ti.Indexes[pri] = new ArrayList();
                        (ti.Indexes[pri] as ArrayList).Add(row);
                    }
                }
            }

            return ti;
        }

        /// <summary>
        /// Vrací indexy pro vlastnosti IndexProperty jejíž hodnota je podobjekt objektu 'ParentObject'
        /// </summary>
        /// <param name="ParentObject">Rodič ke kterému se vyhledávají indexy</param>
        /// <returns>Pole s indexy prvků, pole délky 0 pokud je kolekce prázdná</returns>
        public int[] GetIndexArray(BaseBusinessObject ParentObject)
        {
            // Returns the row positions whose tree-parent column equals the given object's key.
            // The index for that property is built once by WriteIndexes and kept until Clear
            // resets treeIndexes.
            EnsureData();
            BusinessObjectConfig subitemConfig = this._Config.SubItemConfig;
            MappedColumn treeParent = subitemConfig.GetTreeParent();
            if (treeIndexes == null) treeIndexes = new List<TreeIndexes>();
            int TreeIndex = -1;
            // With no break, the last entry matching the property name wins.
            for (int i = 0; i < treeIndexes.Count; i++)
            {
                if (string.Compare(treeIndexes[i].LPropertyName, treeParent.LName) == 0)
                {
                    TreeIndex = i;
                }
            }
            if (TreeIndex >= 0)
            {
                object o = treeIndexes[TreeIndex].Indexes[ParentObject.PrimaryKey];
                if (o != null && o is int[])
                {
                    return (int[])o;
                }
                else if (o != null && o is ArrayList)
                {
                    // Lists are converted to int arrays on first lookup and stored back, so later
                    // lookups return the array directly.
                    ArrayList al = o as ArrayList;
                    int[] ret = (int[])al.ToArray(typeof(int));
                    treeIndexes[TreeIndex].Indexes[ParentObject.PrimaryKey] = ret;
                    return ret;
                }
                else
                {
                    // A parent with no child rows gets an empty array, never null.
                    return new int[0];
                }
            }
            else
            {
                TreeIndexes ti = WriteIndexes(treeParent);
                this.treeIndexes.Add(ti);
                ArrayList al = ti.Indexes[ParentObject.PrimaryKey] as ArrayList;
                if (al == null)
                {
                    return new int[0];
                }
                else
                {
                    int[] ret = (int[])al.ToArray(typeof(int));
                    ti.Indexes[ParentObject.PrimaryKey] = ret;
                    return ret;
                }
            }
        }
        #endregion

        /// <summary>
        /// Defaults to 30 in the protected constructor; passed to the module's count read together
        /// with CountMethodDisabled.
        /// </summary>
        public int MinCountForCountMethod { get; set; }
        public bool CountMethodDisabled { get; set; }

        public string CombinedPropertyKey
        {
            get
            {
                return _combinedPropertyKey;
            }
            set
            {
                _combinedPropertyKey = value;
            }
        }
        /// <summary>
        /// Combined-key queries are used only when this count is between 1 and
        /// getMaxCombinedPropertiesCounted().
        /// </summary>
        public int CombinedPropertyCount { get; set; }

        private string getSVRGarbageValue(string key)
        {
            // Parameterized query; returns the first row's strValue, or null when no row has the
            // key. A database null in strValue makes GetString throw.
            string sql = "Select strValue from SVR_Garbage where strKey = @key";
            SqlParameter[] prs = new SqlParameter[]{
                new SqlParameter("@key",key) };
            using (SqlDataReader rd = this._BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, sql, prs))
            {
                if (rd.Read())
                {
                    return rd.GetString(0);
                }
            }
            return null;
        }

        /// <summary>
        /// The maximum is the stored last step plus one, cached under a fixed key. A missing or
        /// unparsable value converts to -1, which gives 0 and so blocks every combined-key query; a
        /// stored "3" allows counts 1 to 4.
        /// </summary>
        protected virtual int getMaxCombinedPropertiesCounted()
        {
            object val = this.BusinessCore.Cache.Get("MAXCOMBINEDPROPERTIES", "COUNT", 0, 0, 0, 0, 0);
            if (val != null && val is int)
            {
                return (int)val;
            }
            else
            {
                string sql = getSVRGarbageValue("COMBINEDPROPERTIES.LASTSTEP");
                int maxStep = StaticFunctions.ConvertToInt(sql, -1);
                int ret = maxStep + 1;
                // The computed value expires 10 minutes after it is stored, after which the table
                // is read again.
                this.BusinessCore.Cache.Add("MAXCOMBINEDPROPERTIES", "COUNT", ret, 0, 0, 0, 0, 0, 5, DateTime.Now.AddMinutes(10));
                return ret;
            }
        }
        /// <summary>
        /// Reads how many rows the current conditions give and returns it. First it tries a cached
        /// count, then the full cached data list, and only then the database through the module;
        /// the database path stores the result back in the cache.
        /// </summary>
        protected virtual int ReadCountItems()
        {
            Guid reqID = System.Guid.NewGuid();
            Guid measID = System.Guid.NewGuid();
            BaseModule baseMod = Get_Module();
            int countItems = 0;
            if (OnReadCountInit != null)
                OnReadCountInit(EventArgs.Empty);
            // CountOnly has to be on the DynSql before the combined-key setup, which reads it to
            // add the CountOnly condition.
            this._DynamicSql.CountOnly = this.CountOnly;

            if (this.IsCombinedPropertyKeyQueryEnabled
                && !string.IsNullOrEmpty(this.CombinedPropertyKey))
            {
                setupForCombinedPropertyKey();
            }

            #region " Získaní SqlQuery "
            // Without a procedure chosen for the current conditions nothing can be read, and
            // ESQLQueryForCollectionNotFound is thrown with the conditions in text form.
            if (_DynamicSql.SqlProcedure != null)
            {

                if (_BusinessCore.LogDurationEnabled())
                {
                    if (ParentObject == null)
                        this._BusinessCore.LogFunctionDuration("ReadCountItems", "Type: " + this.GetType().ToString(), ref measID);
                    else this._BusinessCore.LogFunctionDuration("ReadCountItems", "Type: " + this.GetType().ToString() + " for parenta " + ParentObject.PrimaryKey.ToString(), ref measID);
                }

                DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;
                // A cached count fills _ObjectDataList with that many null placeholders; rows come
                // later from EnsureData or page reads. If there is no cached count, the whole
                // cached list is tried, and only when caching is off or that fails does the
                // database read run.
                if (CacheEnabled && ReadItemsCountFromCache(out countItems))
                {
                    if (OnReadCountFinish != null)
                        OnReadCountFinish(EventArgs.Empty);

                    _BusinessCore.LogFunctionDuration(measID);
                    _loadedCountFromCache = true;

                    // The placeholders are rebuilt only when the size differs, so a list already
                    // holding that many rows is kept.
                    if (_ObjectDataList == null || _ObjectDataList.Count != countItems)
                    {
                        _ObjectDataList = new DataList();
                        BaseBusinessObject[] tmpObjects = new BaseBusinessObject[countItems];
                        _ObjectDataList.AddRange(tmpObjects);
                    }
                    return countItems;
                }
                else if (!CacheEnabled || !ReadItemsFromCache(0, 0))
                {
                    // Otevření ze serveru
                    if (_BusinessCore.LogDurationEnabled())
                    {
                        if (ParentObject == null)
                            this._BusinessCore.LogFunctionDuration("ReadCountItemsFromDB", "Type: " + this.GetType().ToString(), ref reqID);
                        else this._BusinessCore.LogFunctionDuration("ReadCountItemsFromDB", "Type: " + this.GetType().ToString() + " for parenta " + ParentObject.PrimaryKey.ToString(), ref reqID);
                    }
                    // Language, price context, grouping, parameters and full-text mode are pushed
                    // into the procedure right before the read, so the SQL uses the current
                    // session state.
                    if (_BusinessCore.ActiveLanguage != null)
                    {
                        DynamicSql.CurrentLangID = _BusinessCore.ActiveLanguage.IDLanguage;
                        DynamicSql.SqlProcedure.CurrentLanguageID = _BusinessCore.ActiveLanguage.IDLanguage;
                    }

                    // Price context, currency and VAT country are set only for queries that
                    // declare a price context.
                    if (DynamicSql.SqlProcedure.QueryConfig.PriceContextNeeded)
                    {
                        DynamicSql.SqlProcedure.PriceContextID = _BusinessCore.PriceModule.IDPriceContext;
                        if (_BusinessCore.PriceModule.ActiveCurrency != null) DynamicSql.SqlProcedure.CurrencyID = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
                        if (_BusinessCore.PriceModule.ActiveVatCountry != null) DynamicSql.SqlProcedure.VatCountryID = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                    }
                    if (_BusinessCore.IsGrouping)
                    {
                        DynamicSql.SqlProcedure.ParamsSearchInAllGroup = ParamsSearchInAllGroup;
                        DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = true;
                    }
                    else
                    {
                        DynamicSql.SqlProcedure.ParamsSearchInAllGroup = false;
                        DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = false;
                    }
                    DynamicSql.SqlProcedure.SqlParameters = DynamicSql.SqlParameters;
                    DynamicSql.SqlProcedure.UseCommonFullTextField = getCommonFullTextFieldEnabled();
                    DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;


                    int maxCount = 0;
                    if (_MaxCount > 0 && (_PageSize == 0 || PageSize >= maxCount))
                    {
                        maxCount = _MaxCount;
                    }

                    DateTime dataLoadedFromDBTime = DateTime.Now;

                    string key = "PersonalDataKey";
                    string cert = "PersonalDataCert";
                    bool keyOpened = false;
                    // The encryption key is opened only for queries that use encrypted data, and
                    // the finally block closes it even when the read throws.
                    if (this._BusinessCore.IsDataEncrypted && this.DynamicSql.SqlProcedure.UsesDataEncryption)
                    {
                        this._BusinessCore.OpenKey(key, cert, this._BusinessCore.PersonalDataKeyPassword);
                        keyOpened = true;
                    }

                    Quaretix.InShop.MicroCore.RESULT_STATE resState;
                    try
                    {
                        // The module fills _ObjectDataList by reference and returns the count
                        // through countItems; maxCount and the count-method settings limit how it
                        // counts.
                        resState = baseMod.ReadCollectionCount(DynamicSql.SqlProcedure, OnlyShortDataRequired, ref _ObjectDataList, ref countItems, maxCount, MinCountForCountMethod, CountMethodDisabled);
                        UsedQuery = "--" + DynamicSql.SqlProcedure.QueryConfig.Name + "\n" + _ObjectDataList.UsedQuery;
                        OpeningTime += DateTime.Now - dataLoadedFromDBTime;

                        if (OnReadCountFinish != null)
                            OnReadCountFinish(EventArgs.Empty);

                        // OnReadCountFinish has already fired, so listeners see finish even on
                        // failure. The error state becomes an exception that carries the limits,
                        // query name and SQL in Data, is recorded as the last error and is thrown.
                        if (resState != RESULT_STATE.SUCCESS)
                        {
                            Exception m_exception = _BusinessCore.GetExceptionByResult(resState, baseMod.LastException);
                            m_exception.Data.Add("message", baseMod.LastException.Message);

                            //Přidání dat pro snažší odhalování problémů
                            m_exception.Data.Add("maxCount", maxCount);
                            m_exception.Data.Add("outCount", countItems);
                            if (this.DynamicSql != null && this.DynamicSql.SqlProcedure != null && this.DynamicSql.SqlProcedure.QueryConfig != null)
                                m_exception.Data.Add("DynamicSql-Name", this.DynamicSql.SqlProcedure.QueryConfig.Name);
                            m_exception.Data.Add("UsedQuery", UsedQuery);

                            _BusinessCore.SetLastError(m_exception);
                            throw m_exception;
                        }
                    }
                    finally
                    {
                        if (keyOpened) this._BusinessCore.CloseKey(key);
                    }

                    // The load time is stamped only when rows came back; CacheExpirationTime
                    // checks compare against it later.
                    if (_ObjectDataList != null && _ObjectDataList.Count > 0)
                        _ObjectDataList.DataLoadedFromDBTime = dataLoadedFromDBTime;

                    if (_ObjectDataList != null && _ObjectDataList.Count > 0)
                    {
                        FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                    }

                    // The database result is offered to the cache; SaveCollectionToCache applies
                    // its own CanBeCached checks.
                    SaveCollectionToCache();

                    _BusinessCore.LogFunctionDuration(reqID);
                    _BusinessCore.LogFunctionDuration(measID);

                    return countItems;
                }
                else
                {
                    // Načteno z cache
                    if (_ObjectDataList.Count > 0)
                        FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                    // This is the branch where the whole data list was read from the cache.
                    if (OnReadCountFinish != null)
                        OnReadCountFinish(EventArgs.Empty);
                    _BusinessCore.LogFunctionDuration(measID);

                    // After an attributes read, the list already holds built objects, so its own
                    // count is returned instead of the data list's.
                    if (!_loadedAttributesFromCache)
                        return _ObjectDataList.Count;
                    else
                        return List.Count;
                }
            }
            else throw new ESQLQueryForCollectionNotFound(string.Format("Query for collection {0} not found for conditions:{1}", this.ToString(), this.ToText()));
            #endregion
        }

        /// <summary>
        /// Reads the app setting once per instance; a missing or empty value means false.
        /// </summary>
        private bool getCommonFullTextFieldEnabled()
        {
            if (_useCommonFullTextField.HasValue) return _useCommonFullTextField.Value;
            else
            {
                string val = System.Web.Configuration.WebConfigurationManager.AppSettings["FullText.UseCommonField"];
                bool ret = false;
                if (!string.IsNullOrEmpty(val))
                {
                    ret = StaticFunctions.ConvertToBool(val, false);
                }
                _useCommonFullTextField = ret;
                return ret;
            }
        }

        /// <summary>
        /// Reads the app setting once per instance; a missing or empty value means false.
        /// </summary>
        protected bool getIsCombinedPropertyKeyEnabled()
        {
            if (_isCombinedPropertyKeyEnabled.HasValue) return _isCombinedPropertyKeyEnabled.Value;
            else
            {
                string val = System.Web.Configuration.WebConfigurationManager.AppSettings["CombinedPropertyKey.Enabled"];
                bool ret = false;
                if (!string.IsNullOrEmpty(val))
                {
                    ret = StaticFunctions.ConvertToBool(val, false);
                }
                _isCombinedPropertyKeyEnabled = ret;
                return ret;
            }
        }

        protected virtual bool getCanUseCombinedPropertyKey()
        {
            // Needs at least one combined property and no more than the stored maximum; a maximum
            // of 0 blocks every count.
            if (this.CombinedPropertyCount >= 1
                && this.CombinedPropertyCount <= getMaxCombinedPropertiesCounted())
                return true;
            else return false;
        }

        /// <summary>
        /// Combined keys stay off unless a subclass returns true here.
        /// </summary>
        protected virtual bool IsCombinedPropertyKeySupported()
        {
            return false;
        }

        /// <summary>
        /// Subclasses return true to add the FirstPartOfCombinedPropertyKey condition in
        /// setupForCombinedPropertyKey.
        /// </summary>
        protected virtual bool IsFirstPartOfCombinedPropertyKeyConditionNeeded()
        {
            return false;
        }

        /// <summary>
        /// Keeps the text up to and including the first colon: "12:5;7:3" gives "12:". With no
        /// colon, or a colon at position 0, the whole key is returned.
        /// </summary>
        protected virtual string getFirstPartOfCombinedPropertyKey(string combinedKey)
        {
            string ret = combinedKey;
            int pos = ret.IndexOf(':');
            if (pos > 0)
                ret = ret.Substring(0, pos + 1);
            return ret;
        }

        /// <summary>
        /// Module that runs the reads; subclasses may override it to use another module.
        /// </summary>
        internal virtual BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        /// <summary>
        /// Holds a SQL comment line with the query name, then the SQL text; also restored from
        /// cached data lists.
        /// </summary>
        public string UsedQuery { get; set; }


        /// <summary>
        /// Dohvat času jak dlouho trvalo načtení z DB
        /// </summary>
        public TimeSpan OpeningTime
        {
            // Adds up across reads, since every database read adds its elapsed time.
            get
            {
                return _openingTime;
            }
            set
            {
                _openingTime = value;
            }
        }

        /// <summary>
        /// Provede načtení položek od indexu v parametru Index
        /// </summary>
        /// <param name="index">Idx požadované položky.
        /// </param>

        protected virtual void ReadItems(int index)
        {
            // Loads the page holding the given index into _ObjectDataList from the database,
            // stores the result in the cache and refreshes patch collections. ESQLError exceptions
            // are rethrown as they are.
            try
            {
                Guid reqID = System.Guid.NewGuid();

                this._DynamicSql.CountOnly = this.CountOnly;

                if (this.IsCombinedPropertyKeyQueryEnabled
                    && !string.IsNullOrEmpty(this.CombinedPropertyKey))
                {
                    // Combined-key conditions must be in place before the procedure is read below,
                    // since they can pick a different query.
                    this.setupForCombinedPropertyKey();
                }
                #region " Získaní SqlQuery "
                if (DynamicSql.SqlProcedure != null)
                {

                    if (_BusinessCore.LogDurationEnabled())
                    {
                        if (ParentObject == null)
                            this._BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + this.GetType().ToString(), ref reqID);
                        else this._BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + this.GetType().ToString() + " for parenta " + ParentObject.PrimaryKey.ToString(), ref reqID);
                    }

                    // Same session settings as ReadCountItems, so page reads and count reads run
                    // the same query.
                    if (_BusinessCore.IsGrouping)
                    {
                        DynamicSql.SqlProcedure.ParamsSearchInAllGroup = ParamsSearchInAllGroup;
                        DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = true;
                    }
                    else
                    {
                        DynamicSql.SqlProcedure.ParamsSearchInAllGroup = false;
                        DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = false;
                    }
                    DynamicSql.SqlProcedure.UseCommonFullTextField = getCommonFullTextFieldEnabled();
                    DynamicSql.SqlProcedure.SqlParameters = DynamicSql.SqlParameters;
                    DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;

                    BaseModule baseMod = Get_Module();
                    if (OnReadItemsInit != null)
                        OnReadItemsInit(EventArgs.Empty);

                    string queryText;
                    DateTime opentime = DateTime.Now;
                    bool onlySmallData = OnlyShortDataRequired;
                    // Taken before the read and stamped on the data list afterwards, for the
                    // expiration checks.
                    _dataLoadedFromDBTime = DateTime.Now;

                    string key = "PersonalDataKey";
                    string cert = "PersonalDataCert";
                    bool keyOpened = false;
                    if (this._BusinessCore.IsDataEncrypted && this.DynamicSql.SqlProcedure.UsesDataEncryption)
                    {
                        this._BusinessCore.OpenKey(key, cert, this._BusinessCore.PersonalDataKeyPassword);
                        keyOpened = true;
                    }

                    Quaretix.InShop.MicroCore.RESULT_STATE resState;
                    try
                    {
                        // Fills the existing _ObjectDataList with the requested page; GetPageIndex
                        // turns the item index into a 1-based page, or 0 without paging.
                        resState = baseMod.ReadCollectionDataRequest
                             (DynamicSql.SqlProcedure,
                                 onlySmallData, _ObjectDataList, _PageSize,
                                 this.GetPageIndex(index), MaxCount, out queryText);
                        _ObjectDataList.DataLoadedFromDBTime = _dataLoadedFromDBTime;
                        // Marks the data as fresh so LoadedFromCache reports false after a
                        // database read.
                        _loadedFromCache = false;
                        UsedQuery = "--" + DynamicSql.SqlProcedure.QueryConfig.Name + "\n" + queryText;
                        OpeningTime += DateTime.Now - opentime;
                        _ObjectDataList.UsedQuery = UsedQuery;

                        if (OnReadItemsFinish != null)
                            OnReadItemsFinish(EventArgs.Empty);

                        // Failures carry the index, query name, page size, page index, limit and
                        // parent key in Data before being recorded and thrown.
                        if (resState != RESULT_STATE.SUCCESS)
                        {
                            Exception m_exception = _BusinessCore.GetExceptionByResult(resState, baseMod.LastException);
                            //Přidání dat pro snažší odhalování problémů
                            m_exception.Data.Add("index", index);
                            if (this.DynamicSql != null && this.DynamicSql.SqlProcedure != null && this.DynamicSql.SqlProcedure.QueryConfig != null)
                                m_exception.Data.Add("DynamicSql-Name", this.DynamicSql.SqlProcedure.QueryConfig.Name);
                            m_exception.Data.Add("_PageSize", this._PageSize);
                            m_exception.Data.Add("PageIndex", this.GetPageIndex(index));
                            m_exception.Data.Add("MaxCount", MaxCount);
                            if (this.ParentObject != null)
                                m_exception.Data.Add("PrimaryKey", this.ParentObject.PrimaryKey);

                            _BusinessCore.SetLastError(m_exception);
                            throw m_exception;
                        }
                    }
                    finally
                    {
                        if (keyOpened) this._BusinessCore.CloseKey(key);
                    }

                    // Only patch collections in ALWAYS mode reload after a database read, for the
                    // page just loaded.
                    if (_patchCollections != null)
                    {
                        foreach (PatchCollection patchColl in _patchCollections)
                        {
                            bool loadNeeded = false;
                            if (patchColl.LoadingMode == PatchCollection.LoadingModeEnum.ALWAYS)
                            {
                                loadNeeded = true;
                            }
                            if (loadNeeded) patchColl.LoadData(true, GetPageIndex(index));
                        }
                    }

                    #region Získáme si konstanty z provedeného selectu a přepíšeme je i do column mapovací tabulky pro snažší čtení
                    //V podstatě se sem přenášejí jen pojmenované konstanty(Constraint)

                    FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                    #endregion

                    // Saved after the patches and constraint mappings are applied.
                    SaveCollectionToCache();
                    _BusinessCore.LogFunctionDuration(reqID);
                }
                else
                {
                    throw new EProcedureNotSelected(string.Format("Procedure for collection {0} not found for conditions:{1}", this.ToString(), this.ToText()));
                }
                #endregion
            }
            catch (ESQLError) { throw; }
        }

        /// <summary>
        /// Runs once for a DynSql, while combined-key mode is off and no procedure has been forced.
        /// It adds the combined-key conditions and then checks whether a query still matches; if
        /// none does, it removes the conditions step by step and finally turns the mode off.
        /// </summary>
        private void setupForCombinedPropertyKey()
        {
            if (!this.DynamicSql.IsCombinedPropertyKeyQueryEnabled && !this._DynamicSql.SqlProcedureSelected)
            {
                this.DynamicSql.IsCombinedPropertyKeyQueryEnabled = true;

                #region " Do kondic na přímo "
                string propkey = this.CombinedPropertyKey;
                bool areSigns;
                string signssuffix = this.getSignsSuffixInCombinedKey(out areSigns);
                // With a sign suffix, key "12:5" and suffix "A" become "12:5;A".
                if (!string.IsNullOrEmpty(signssuffix)) propkey += ";" + signssuffix;
                this.setFilterCondition("CombinedPropertyKey", propkey, EnumCompareOperator.LIKE);

                this.setFilterCondition("CombinedPropertyCount", this.CombinedPropertyCount, EnumCompareOperator.LIKE);
                if (IsFirstPartOfCombinedPropertyKeyConditionNeeded())
                {
                    this.setFilterCondition("FirstPartOfCombinedPropertyKey", getFirstPartOfCombinedPropertyKey(propkey), EnumCompareOperator.LIKE);
                }
                if (!string.IsNullOrEmpty(signssuffix))
                {
                    this.setFilterCondition("SignsInKey", 1, EnumCompareOperator.LIKE);
                }
                else if (areSigns) this.setFilterCondition("SignsNotInKey", 1, EnumCompareOperator.LIKE);

                // Count-only reads get their own condition, which is removed again when no query
                // supports it.
                if (this.CountOnly)
                {
                    this.setFilterCondition("CountOnly", 1, EnumCompareOperator.LIKE);

                    if (this._DynamicSql.SqlProcedure == null)
                    {
                        this.removeFilterCondition("CountOnly", EnumCompareOperator.LIKE);
                    }
                }

                // If no query matches the key with its suffix, the key is set again without the
                // suffix and SignsInKey is dropped.
                if (!string.IsNullOrEmpty(signssuffix) && this._DynamicSql.SqlProcedure == null)
                {
                    this.removeFilterCondition("CombinedPropertyKey", EnumCompareOperator.LIKE);
                    this.removeFilterCondition("SignsInKey", EnumCompareOperator.LIKE);
                    this.setFilterCondition("CombinedPropertyKey", this.CombinedPropertyKey, EnumCompareOperator.LIKE);
                }

                // Still no query, so every combined-key condition is removed and the flag cleared;
                // the collection then uses its normal query.
                if (this._DynamicSql.SqlProcedure == null)
                {
                    this.DynamicSql.IsCombinedPropertyKeyQueryEnabled = false;
                    this.removeFilterCondition("CombinedPropertyKey", EnumCompareOperator.LIKE);
                    this.removeFilterCondition("CombinedPropertyCount", EnumCompareOperator.LIKE);
                    this.removeFilterCondition("SignsInKey", EnumCompareOperator.LIKE);
                    this.removeFilterCondition("SignsNotInKey", EnumCompareOperator.LIKE);
                    this.removeFilterCondition("ZeroManufacturerID", EnumCompareOperator.HIGHEREQUAL);
                    this.removeFilterCondition("FirstPartOfCombinedPropertyKey", EnumCompareOperator.LIKE);
                }
                else
                {
                    // When no ManufacturerID equality filter is applied, ZeroManufacturerID is
                    // added with the combined property count as a lower bound.
                    WhereFilterValue wfv = this.DynamicSql.FilterRoot.IsAppliedConstr("ManufacturerID", EnumCompareOperator.ISEQUAL, true);
                    if (wfv == null)
                        this.setFilterCondition("ZeroManufacturerID", this.CombinedPropertyCount, EnumCompareOperator.HIGHEREQUAL);
                }
                #endregion
            }
        }

        /// <summary>
        /// Builds a suffix with one letter for each flag constraint set to true (ProductAction A,
        /// Sale S, Tip T, IsNew N, Preparing P). Any applied flag, true or false, sets areSigns.
        /// </summary>
        private string getSignsSuffixInCombinedKey(out bool areSigns)
        {
            areSigns = false;
            string ret = string.Empty;
            int countSigns = 0;
            WhereFilterValue wfv = this.DynamicSql.FilterRoot.IsAppliedConstr("ProductAction", EnumCompareOperator.ISEQUAL, true);
            if (wfv != null)
            {
                areSigns = true;
                if (StaticFunctions.ConvertToBool(wfv.Value, false))
                {
                    ret += "A";
                    countSigns++;
                }
            }
            wfv = this.DynamicSql.FilterRoot.IsAppliedConstr("Sale", EnumCompareOperator.ISEQUAL, true);
            if (wfv != null)
            {
                areSigns = true;
                if (StaticFunctions.ConvertToBool(wfv.Value, false))
                {
                    ret += "S";
                    countSigns++;
                }
            }
            wfv = this.DynamicSql.FilterRoot.IsAppliedConstr("Tip", EnumCompareOperator.ISEQUAL, true);
            if (wfv != null)
            {
                areSigns = true;
                if (StaticFunctions.ConvertToBool(wfv.Value, false))
                {
                    ret += "T";
                    countSigns++;
                }
            }
            wfv = this.DynamicSql.FilterRoot.IsAppliedConstr("IsNew", EnumCompareOperator.ISEQUAL, true);
            if (wfv != null)
            {
                areSigns = true;
                if (StaticFunctions.ConvertToBool(wfv.Value, false))
                {
                    ret += "N";
                    countSigns++;
                }
            }
            wfv = this.DynamicSql.FilterRoot.IsAppliedConstr("Preparing", EnumCompareOperator.ISEQUAL, true);
            if (wfv != null)
            {
                areSigns = true;
                if (StaticFunctions.ConvertToBool(wfv.Value, false))
                {
                    ret += "P";
                    countSigns++;
                }
            }

            // Two or more true flags give an empty suffix while areSigns stays true, so the caller
            // adds SignsNotInKey.
            if (countSigns > 1) return string.Empty; //Více znaků není podporováno

            // Any one of the store conditions adds "!", after ";" when a letter exists: Sale true
            // with InStore applied gives "S;!", InStore alone gives "!".
            wfv = this.DynamicSql.FilterRoot.IsAppliedConstr("InStore", EnumCompareOperator.ISEQUAL, true);
            if (wfv == null)
                wfv = this.DynamicSql.FilterRoot.IsAppliedConstr("NotInStore", EnumCompareOperator.ISEQUAL, true);
            if (wfv == null)
                wfv = this.DynamicSql.FilterRoot.IsAppliedConstr("AmountInStore", EnumCompareOperator.ISEQUAL, true);
            if (wfv != null)
            {
                areSigns = true;
                if (!string.IsNullOrEmpty(ret)) ret += ";";
                ret += "!";
                countSigns++;
            }

            return ret;
        }

        /// <summary>
        /// For each selected field, finds the mapping column with the same SQL name, ignoring case,
        /// and points CONSTRAINT_ plus the upper-cased constraint name at the same column index.
        /// </summary>
        private void FillConstraintToMappedColumns(SelectedFields Fields, Hashtable columnMapping)
        {
            //Získáme si konstanty z provedeného selectu a přepíšeme je i do column mapovací tabulky pro snažší čtení
            //V podstatě se sem přenášejí jen pojmenované konstanty(Constraint)
            for (int i = 0; i < Fields.Count; i++)
            {
                foreach (object key in columnMapping.Keys)
                {
                    // SQL field names are assigned on demand the first time one is found missing.
                    if (Fields[i].SqlFieldName == null) _DynamicSql.SqlProcedure.AssignSqlDefinitionsToSelectedFields();
                    if (Fields[i].SqlFieldName.ToLower().CompareTo(key.ToString().ToLower()) == 0)
                    {
                        if (columnMapping.Contains(CONSTRAINT_PREFIX + Fields[i].ConstraintDef.Name.ToUpper()))
                            columnMapping[CONSTRAINT_PREFIX + Fields[i].ConstraintDef.Name.ToUpper()] = columnMapping[key];
                        else columnMapping.Add(CONSTRAINT_PREFIX + Fields[i].ConstraintDef.Name.ToUpper(), columnMapping[key]);
                        // The break leaves the key enumeration as soon as the hashtable has been
                        // written; going on with a modified Hashtable would throw.
                        break;
                    }
                }
            }
        }

        public bool ManuallyFilled
        {
            get { return _ManuallyFilled; }
            set { _ManuallyFilled = value; }
        }

        /// <summary>
        /// Provede přidání <paramref name="businessObject"/> objetu do kolekce
        /// </summary>
        /// <param name="businessObject"></param>
        public virtual void Add(BaseBusinessObject businessObject)
        {
            // Reading Count first makes a cleared collection load and size itself now; otherwise a
            // later Count would run ReDimCollection and wipe the appended item.
            int count = this.Count;
            // The object's full type name must equal the configured sub-item, ignoring case; a
            // mismatch is ignored without an error. With no configuration any type is accepted.
            if (GetConfig() == null || businessObject.GetType().ToString().ToLower().CompareTo(this.GetConfig().SubItem.ToLower()) == 0)
            {
                int idx = List.Add(businessObject);
                if (_ObjectDataList != null)
                    _ObjectDataList.Add(null);
                businessObject.ParentCollection = this;
                businessObject.CollectionIndex = idx;
                // Adding back a stored object that was removed earlier takes it off the
                // pending-removal list, so SaveCollection will not delete it.
                if (businessObject.PrimaryKey > 0 && _RemovedItems != null && _RemovedItems.Count > 0)
                {
                    foreach (BaseBusinessObject b in _RemovedItems)
                    {
                        if (b.PrimaryKey == businessObject.PrimaryKey)
                        {
                            _RemovedItems.Remove(b);
                            break;
                        }
                    }
                }
            }
        }

        public virtual void Add(IInShopItem item)
        {
            int count = this.Count;
            // Unlike Add(BaseBusinessObject), no parent link or removal bookkeeping is done, and
            // the configuration must exist.
            if (item.GetType().ToString().ToLower().CompareTo(this.GetConfig().SubItem.ToLower()) == 0)
            {
                int idx = List.Add(item);
                if (_ObjectDataList != null)
                    _ObjectDataList.Add(null);
            }
        }

        public void Insert(BaseBusinessObject businessObject, int position)
        {
            int count = this.Count;
            // Inserts at the same position in both lists to keep their indices aligned.
            if (businessObject.GetType().ToString().ToLower().CompareTo(this.GetConfig().SubItem.ToLower()) == 0)
            {
                List.Insert(position, businessObject);
                if (_ObjectDataList != null)
                    _ObjectDataList.Insert(position, null);
                businessObject.ParentCollection = this;
                businessObject.CollectionIndex = position;
            }
        }
        /// <summary>
        /// Čistí pole a nastavuje kolekci do výchozího (vyčištěného) stavu
        /// </summary>
        protected virtual void Clear()
        {
            // Puts the collection back in its not-loaded state: cache flags, the cache handle,
            // rows, tree indexes and the filled flag are reset, and isCleared makes the next Count
            // reload.
            _loadedFromCache = false;
            _loadedCountFromCache = false;
            _loadedAttributesFromCache = false;
            DataListCacheMakerClear();
            _loading = false;
            _dataLoadedFromDBTime = DateTime.MinValue;
            List.Clear();
            _ObjectDataList = new DataList();
            treeIndexes = null;
            isCleared = true;
            _objectsFilled = false;
        }

        public void ClearItems()
        {
            // Removes from the end through RemoveAt, so stored items are marked deleted and kept
            // in _RemovedItems for SaveCollection.
            if (Count > 0)
            {
                for (int i = Count - 1; i > -1; i--)
                    RemoveAt(i);
            }

        }
        #region " Construktor "
        /// <summary>
        /// Konstruktor od kterého se dědí, voláno jen externě
        /// </summary>
        /// <param name="inpBussinessCore">Instance na obchodní vrstvu</param>
        /// <param name="Name">Název kolekce</param>
        public BasicCollection(BusinessCore inpBussinessCore, string Name)
            : this()
        {
            // _BusinessCore must be set before the first DynamicSql access, because the DynamicSql
            // getter builds from it.
            _PageSize = 0;
            _BusinessCore = inpBussinessCore;
            DynamicSql.ForExchange = _BusinessCore.ForExchange;
            DynamicSql.ExportMode = _BusinessCore.ExportMode;
            DynamicSql.ServerMode = _BusinessCore.ServerMode;
            DynamicSql.ExchangeID = _BusinessCore.ExchangeID;
            // An export limit is applied only in server mode, exchange mode and limited export
            // together.
            if (_BusinessCore.ServerMode && _BusinessCore.ForExchange && _BusinessCore.ExportMode == EnumExportMode.LimitedForExport)
            {
                DynamicSql.ExportTo = _BusinessCore.LimitExportTo;
            }
            _Name = Name;
            _Config = GetConfig();
            _Filter = new Filter(this.DynamicSql.Ordering.Copy(),
                this.DynamicSql.FilterRoot.Copy(),
                this.DynamicSql.ParamsFilterRoot.Copy(),
                this.DynamicSql.SelectedFields.Copy());
            // Clears and reapplies the default conditions, copies them into _Filter and marks the
            // collection cleared.
            ResetCollectionConditions();
        }

        /// <summary>
        /// Konstruktor od kterého se dědí, voláno jen externě
        /// </summary>
        /// <param name="inpBussinessCore">Instance na obchodní vrstvu</param>
        /// <param name="Name">Název kolekce</param>
        /// <param name="Owner">Rodič, což je Level se Product nebo Product z Products a podobně</param>
        public BasicCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : this()
        {
            // The owner is assigned before DynamicSql is first touched, so the owner's key goes
            // into the DynSql.
            _PageSize = 0;
            _BusinessCore = inpBussinessCore;
            _Name = Name;
            _Config = GetConfig();
            _ParentObject = Owner;
            // When the owner is saved, its new key is passed to DynamicSql.IDOwner, so a
            // collection made for an unsaved parent queries by the real key afterwards.
            if (_ParentObject != null) _ParentObject.OnSave += new BaseBusinessObject.ChangeStateHandler(_ParentObject_OnSave);
            DynamicSql.ForExchange = _BusinessCore.ForExchange;
            DynamicSql.ServerMode = _BusinessCore.ServerMode;
            DynamicSql.ExchangeID = _BusinessCore.ExchangeID;
            DynamicSql.ExportMode = _BusinessCore.ExportMode;
            if (_BusinessCore.ServerMode && _BusinessCore.ForExchange && _BusinessCore.ExportMode == EnumExportMode.LimitedForExport)
            {
                DynamicSql.ExportTo = _BusinessCore.LimitExportTo;
            }
            _Filter = new Filter(this.DynamicSql.Ordering.Copy(),
                this.DynamicSql.FilterRoot.Copy(),
                this.DynamicSql.ParamsFilterRoot.Copy(),
                this.DynamicSql.SelectedFields.Copy());
            ResetCollectionConditions();
        }

        /// <summary>
        /// Zaktualizovat IDOwner proměnou v _DynamicSql
        /// </summary>
        /// <param name="Key"></param>
        private void _ParentObject_OnSave(int Key)
        {
            DynamicSql.IDOwner = Key;
        }

        /// <summary>
        /// Zkopíruje DynamicSql pohled do _Filter (protože DynamicSql je dynamickej)
        /// </summary>
        public void CopyDynSqlToFilter()
        {
            // Replaces _Filter with copies of the current DynSql state, including SQL parameters
            // and RandomCount, so views made later start from it.
            _Filter = new Filter(
                this.DynamicSql.Ordering.Copy(),
                    this.DynamicSql.FilterRoot.Copy(),
                    this.DynamicSql.ParamsFilterRoot.Copy(),
                    this.DynamicSql.SelectedFields.Copy());
            if (this.DynamicSql.SqlParameters != null)
                _Filter.SqlParameters = this.DynamicSql.SqlParameters.Copy();
            _DynamicSql.ForCurrentLang = this.DynamicSql.ForCurrentLang;
            _Filter.RandomCount = this.DynamicSql.RandomCount;
        }

        /// <summary>
        /// Konstruktor, od kterého se dědí
        /// </summary>
        /// <param name="inParentCollection">Rodičovská kolekce, jejíž pohled se převezme</param>
        public BasicCollection(BasicCollection inParentCollection)
            : this(inParentCollection.BusinessCore, inParentCollection.Name, inParentCollection.ParentObject)
        {
            // The chained constructor built a default DynSql; the steps below replace it with one
            // taken from the parent's ViewFilter.
            _ParentCollection = inParentCollection;
            _PageSize = ParentCollection._PageSize;
            this.OnlyShortDataRequired = ParentCollection.OnlyShortDataRequired;
            _Config = ParentCollection.GetConfig();
            this.CombinedPropertyKey = inParentCollection.CombinedPropertyKey;
            this.CombinedPropertyCount = inParentCollection.CombinedPropertyCount;

            //Příprava náhradních parametrů
            FilterRoot froot = ParentCollection.ViewFilter.FilterRoot.Copy();
            FilterRoot pfroot = ParentCollection.ViewFilter.ParamFilterRoot.Copy();
            SelectedFields sfields = ParentCollection.ViewFilter.SelectedFields.Copy();
            OrderingSet order = ParentCollection.ViewFilter.Ordering.Copy();
            
            // The owner key is 0 without a parent here, unlike the int.MinValue used by the
            // DynamicSql getter.
            int par_id = _ParentObject == null ? 0 : _ParentObject.PrimaryKey;

            //Vytvoření nového dynsql pomocí dříve připravených proměnných
            this._DynamicSql = new DynSql.DynSql(this._BusinessCore.Config, _Config.Name,
                this._BusinessCore.UserSession.IDAccount, par_id, 
                this._BusinessCore.ActiveLanguage == null ? 0 : this._BusinessCore.ActiveLanguage.IDLanguage,froot, pfroot,order,sfields);

            this._DynamicSql.DefaultLangID = this._BusinessCore.GetDefaultLanguageID();
            this._DynamicSql.ForCurrentLang = ParentCollection.ViewFilter.ForCurrentLang;

            DynamicSql.ForExchange = _BusinessCore.ForExchange;
            DynamicSql.ServerMode = _BusinessCore.ServerMode;
            DynamicSql.ExchangeID = _BusinessCore.ExchangeID;
            DynamicSql.ExportMode = _BusinessCore.ExportMode;
            if (ParentCollection.ViewFilter.SqlParameters != null)
                DynamicSql.SqlParameters = ParentCollection.ViewFilter.SqlParameters.Copy();
            if (_BusinessCore.ServerMode && _BusinessCore.ForExchange && _BusinessCore.ExportMode == EnumExportMode.LimitedForExport)
            {
                DynamicSql.ExportTo = _BusinessCore.LimitExportTo;
            }

            this.DynamicSql.InArgs = inParentCollection.DynamicSql.InArgs;
            // The new DynSql must be hooked to ChangeConditions again, because the one hooked by
            // the chained constructor has been replaced.
            DynamicSql.OnChangedAttrs += new DynSql.DynSql.ChangeAttrs(ChangeConditions);
            this.ManuallyFilled = inParentCollection.ManuallyFilled;
            this._ParamsSearchInAllGroup = inParentCollection.ParamsSearchInAllGroup;
            _Filter = new Filter(order.Copy(), froot.Copy(), pfroot.Copy(), sfields.Copy());

            this.DynamicSql.RandomCount = _ParentCollection.ViewFilter.RandomCount;
            this.MaxRandomCount = _ParentCollection.MaxRandomCount;
            // Random positions are drawn out of the parent's count, which reads Count on the
            // parent and can load it; nothing is drawn when the parent has one item or fewer.
            if (this.DynamicSql.RandomCount > 0 && _ParentCollection.Count > 1)
                this.DynamicSql.RndIndexs = CreateRndIndexs(_ParentCollection.Count);
            _Filter.ForCurrentLang = _DynamicSql.ForCurrentLang;
        }
        #endregion

        /// <summary>
        /// Total database read time added up by the read methods.
        /// </summary>
        TimeSpan _openingTime = new TimeSpan(0);

        bool _attributesCachingEnabled = false;
        /// <summary>
        /// True when the current rows came from the cache.
        /// </summary>
        protected bool _loadedFromCache = false;
        /// <summary>
        /// Re-entry guard for ReadItemsOrCountFromCache; while set, nested calls report success
        /// without reading.
        /// </summary>
        bool _loading = false;
        DateTime _dataLoadedFromDBTime = DateTime.MinValue;
        DateTime _cacheExpirationTime = DateTime.MinValue;
        TimeSpan _minCacheLifeTime = new TimeSpan(0);
        bool _CacheEnabled = true;
        bool _loadedAttributesFromCache = false;
        /// <summary>
        /// Set when only the count came from the cache, leaving placeholder rows; EnsureData and
        /// the cache readers use it to load real rows.
        /// </summary>
        bool _loadedCountFromCache = false;
        protected bool _objectsFilled = false;
        /// <summary>
        /// One bit per slot set by ClearItemFromMemory; reset whenever indices move.
        /// </summary>
        BitArray _arrayItemClearedFromMemory = null;
        /// <summary>
        /// Smazané položky, které ještě nejsou uloženy do DB
        /// </summary>
        protected ArrayList _RemovedItems = null;
        /// <summary>
        /// OnAssignItems fires for every index divisible by this step: 0, 100, 200 with the
        /// default.
        /// </summary>
        protected int _ProgressStep = 100;

        #region " Variables "
        /// <summary>
        /// Raw rows at the same indices as the object list; a null entry means that row is not
        /// loaded.
        /// </summary>
        protected DataList _ObjectDataList = new DataList();
        /// <summary>
        /// Set by every Count read; SaveCollection saves only when it is set or the collection is
        /// manually filled.
        /// </summary>
        bool IsInitializeForUpdate = false;
        /// <summary>
        /// Vrací či nastavuje informaci jestli je kolekce vyčištěná, neaktualizovaná
        /// </summary>
        protected bool isCleared = true;

        protected DynSql.DynSql _DynamicSql = null;
        bool _randomCollectionCachingEnabled = true;
        List<TreeIndexes> treeIndexes = null;
        /// <summary>
        /// Určuje zda kolekce je vytvářena ručně, je napsán i proto aby se neuložila do cache
        /// </summary>
        bool _ManuallyFilled = false;
        bool _clearFromCacheOnError = false;
        string _ExternalHash = string.Empty;
        /// <summary>
        /// Cache handle reused by the cache readers until its data is deleted or Clear drops it.
        /// </summary>
        Misc.Cache.CacheDataMaker _dataListCacheMaker = null;
        /// <summary>
        /// Index passed to page-based sub-query collections when the Count getter fills this
        /// collection from its parent sub query.
        /// </summary>
        int _ParentSubQueryItemIndex = 1;
        #endregion
        /// <summary>
        /// Per lower-cased property, whether the last binary search found the collection ordered;
        /// Clear does not reset it.
        /// </summary>
        Hashtable BinarySearchProperties = null;
        Type _SubItemType = null;
        int _maxRandomCount = 50;
        EnumCollectionCachingType _cachingType = EnumCollectionCachingType.ObjectDataList;
        bool _removingFromCacheDisabled = false;

        #region " Public Methods "

        protected BasicCollection()
        {
            // Count-method defaults shared by all public constructors, which chain here.
            this.MinCountForCountMethod = 30;
            this.CountMethodDisabled = false;
        }

        //Konstruktor používaný při čtení z cache
        public BasicCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : this()
        {
            _PageSize = 0;
            _BusinessCore = inpBussinessCore;
            DynamicSql.ForExchange = _BusinessCore.ForExchange;
            DynamicSql.ExportMode = _BusinessCore.ExportMode;
            DynamicSql.ServerMode = _BusinessCore.ServerMode;
            DynamicSql.ExchangeID = _BusinessCore.ExchangeID;
            if (_BusinessCore.ServerMode && _BusinessCore.ForExchange && _BusinessCore.ExportMode == EnumExportMode.LimitedForExport)
            {
                DynamicSql.ExportTo = _BusinessCore.LimitExportTo;
            }
            _Name = Name;
            _Config = GetConfig();
            _Filter = new Filter(this.DynamicSql.Ordering.Copy(),
                this.DynamicSql.FilterRoot.Copy(),
                this.DynamicSql.ParamsFilterRoot.Copy(),
                this.DynamicSql.SelectedFields.Copy());

            // ResetCollectionConditions marks the collection cleared; ReDimCollection right after
            // marks it loaded, so Count will not read again.
            ResetCollectionConditions();

            ReDimCollection(objAttrsList.Count);

            for (int i = 0; i < objAttrsList.Count; i++)
            {
                ObjectAttributes attr = objAttrsList[i];
                // Null attribute entries stay as null slots, which GetObject loads on access.
                if (attr != null)
                    List[i] = GetSubObject(attr);
            }
        }

        public BasicCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : this(inpBussinessCore, objAttrsList)
        {
            _ParentObject = Owner;
            // Same OnSave link as the owner constructor, so the DynSql learns the key once the
            // owner is saved.
            if (_ParentObject != null) _ParentObject.OnSave += new BaseBusinessObject.ChangeStateHandler(_ParentObject_OnSave);
        }

        protected virtual void ClearCollectionFromCache()
        {
            if (DynamicSql.SqlProcedure != null)
            {
                // The key comes from SqlProcedure.ToHash with the row limit, under the lower-cased
                // type name in the $$__ wrapper.
                string id = _DynamicSql.SqlProcedure.ToHash(MaxCount);
                string type = string.Format("$$__{0}__", this.GetType().ToString().ToLower());
                ClearCollectionFromCache(type, id);
            }
        }

        protected virtual void ClearCollectionFromCache(string objectType, string identity)
        {
            if (DynamicSql.SqlProcedure != null)
            {
                int languageid = 0;
                // The language ID is part of the key only when the query is for the current
                // language.
                if (DynamicSql.ForCurrentLang)
                    languageid = _BusinessCore.ActiveLanguage.IDLanguage;
                bool cacheCleaned = _BusinessCore.Cache.Remove(objectType, identity, _BusinessCore.UserSession.IDAccount, languageid, 0, 0, 0);
                int check = 0;
                // With ClearFromCacheOnError, a failed removal is tried up to three more times,
                // passing 1000 as the extra argument.
                while (!cacheCleaned && check < 3 && _clearFromCacheOnError)
                {
                    cacheCleaned = _BusinessCore.Cache.Remove(objectType, identity, _BusinessCore.UserSession.IDAccount, languageid, 0, 0, 0, 1000);
                    check++;
                }
            }
        }

        public virtual bool CacheEnabled
        {
            get { return _CacheEnabled; }
            set { _CacheEnabled = value; }
        }

        public bool ClearFromCacheOnError
        {
            get
            {
                return _clearFromCacheOnError;
            }
            set
            {
                _clearFromCacheOnError = value;
            }
        }

        protected virtual void SaveCollectionToCache()
        {
            SaveCollectionToCache(EnumCollectionCachingType.ObjectDataList);
        }

        /// <summary>
        /// Vrací jestli je povoleno kešování atributů objektů
        /// </summary>
        public bool AttributesCachingEnabled
        {
            get
            {
                return _attributesCachingEnabled;
            }
        }

        /// <summary>
        /// Stores the current rows, or built object attributes, in the cache under getHash. It
        /// skips collections without a procedure, collections that CanBeCached refuses, data that
        /// came from the attributes cache, and a missing or disabled cache.
        /// </summary>
        public virtual void SaveCollectionToCache(EnumCollectionCachingType cachingType)
        {
            if (DynamicSql.SqlProcedure != null
                && CanBeCached()
                && !_loadedAttributesFromCache
                && _BusinessCore.Cache != null
                && _BusinessCore.Cache.Enabled)
            {
                                
                int sharingMode = 2;
                // Sharing mode 3 is used instead of 2 when random indexes are in use.
                if (DynamicSql.RndIndexs != null)
                    sharingMode = 3;
                int languageid = 0;
                if (DynamicSql.ForCurrentLang && _BusinessCore.ActiveLanguage != null)
                    languageid = _BusinessCore.ActiveLanguage.IDLanguage;

                string id = getHash();
                string type = string.Format("$$__{0}__", this.GetType().ToString().ToLower());
                bool rndEnabled = !(DynamicSql.RndIndexs == null);
                bool saved = false;
                if (cachingType == EnumCollectionCachingType.ObjectDataList)
                    saved = _BusinessCore.Cache.Add(type, id, _ObjectDataList, _BusinessCore.UserSession.IDAccount, languageid, 0, 0, 0, sharingMode, 24, Misc.Cache.CacheType.Svr, rndEnabled);
                else
                {
                    // The attributes form is stored under the type key with "-attrs" appended;
                    // nothing is stored when some item cannot give its attributes.
                    Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
                    ObjectAttributesList val = getObjectAttributesList();
                    if (val != null)
                        saved = _BusinessCore.Cache.Add(type + "-attrs", id, val, _BusinessCore.UserSession.IDAccount, languageid, 0, 0, 0, sharingMode, 24, Misc.Cache.CacheType.Svr, rndEnabled);
                    sw.Stop();
                    string ms = sw.ElapsedMilliseconds.ToString();
                }

                // When the save fails and both ClearFromCacheOnError and the cache's
                // RemoveUnsavedCollection are set, the entry under the same key is removed.
                if (!saved && _clearFromCacheOnError
                    && _BusinessCore.Cache.RemoveUnsavedCollection)
                {
                    ClearCollectionFromCache(type, id);
                }
            }
        }

        internal ObjectAttributesList getObjectAttributesList()
        {
            return getObjectAttributesList(0);
        }

        /// <summary>
        /// Collects each slot's attributes in order, leaving null for unloaded slots, since List is
        /// read directly and nothing is loaded. Returns null beyond depth 7, at depth 2 or more
        /// with over 30 items, or when any object gives no attributes.
        /// </summary>
        internal ObjectAttributesList getObjectAttributesList(int deepLevel)
        {
            if (deepLevel > 7 || (deepLevel > 1 && this.Count > 30)) return null;

            ObjectAttributesList oAttrs = new ObjectAttributesList();

            for (int i = 0; i < this.Count; i++)
            {
                Quaretix.InShop.MicroCore.ObjectAttributes val = null;
                if (List[i] != null)
                {
                    BaseBusinessObject obj = List[i] as BaseBusinessObject;
                    if (obj != null)
                    {
                        val = obj.GetObjectAttributes(deepLevel);
                        if (val == null || val.Attributes == null)
                        {//Nelze cachovat takovou konstrukci
                            return null;
                        }
                    }

                }
                oAttrs.Add(val);
            }
            // ReadAll travels with the list so ReadAttributesListFromCache can restore it.
            oAttrs.ReadAll = ReadAll;
            return oAttrs;
        }

        public void SetHash(string hash)
        {
            // Used as the cache key only by manually filled collections that have no procedure.
            _ExternalHash = hash;
        }

        public string getHash()
        {
            return getHash(true, true, null);
        }

        /// <summary>
        /// The key is the procedure hash, then "#" and the version when given, then ":" and the
        /// expiration ticks when set: hash "H", version 3 and ticks T give "H#3:T". Without a
        /// procedure it is the external hash for manually filled collections, else an empty string.
        /// </summary>
        public virtual string getHash(bool withRndIndexes, bool withOrdering, int? version)
        {
            if (_DynamicSql.SqlProcedure == null)
            {
                if (this.ManuallyFilled)
                    return this._ExternalHash;
                else return string.Empty;
            }
            string id = _DynamicSql.SqlProcedure.ToHash(MaxCount, withRndIndexes, withOrdering);
            if (version != null)
                id += "#" + version.Value.ToString();
            if (CacheExpirationTime > DateTime.MinValue)
                id += ":" + CacheExpirationTime.Ticks.ToString();
            return id;
        }
        #endregion

        #region " Cache reading "
        /// <summary>
        /// Pokud existuje, tak načte data z cache do kolekce
        /// </summary>
        /// <returns>True pokud došlo do načtení z cache</returns>
        protected virtual bool ReadItemsFromCache(int ItemIndex, int inPageSize)
        {
            int countItems;
            return ReadItemsOrCountFromCache(ItemIndex, inPageSize, false, out countItems);
        }

        private bool ReadItemsCountFromCache(out int countItems)
        {
            return ReadItemsOrCountFromCache(-1, -1, true, out countItems);
        }

        /// <summary>
        /// Loads either the count or the rows for a page from the cache; returns false whenever the
        /// cache cannot be used. The finally block always releases the re-entry guard, even on the
        /// early returns.
        /// </summary>
        private bool ReadItemsOrCountFromCache(int ItemIndex, int inPageSize, bool readOnlyCountItems, out int countItems)
        {
            countItems = -1;
            if (!this._BusinessCore.Cache.Enabled) return false; //cache je zakázaná rovnou končíme
            // A nested call during a read reports success so it does not start a second read.
            if (_loading) return true; //Právě načítáme tak jakoby došlo k načtení
            bool cacheLoaded = false;
            _loading = true;
            try
            {
                // Manually filled collections and collections without a procedure are never read
                // from the cache.
                if (DynamicSql.SqlProcedure != null && !ManuallyFilled)
                {
                    if (DynamicSql.ExportMode == EnumExportMode.ForExport) return false;
                    if (!this.IsRandom || _randomCollectionCachingEnabled)
                    {

                        // A parent with a negative key has not been stored, so nothing cached can
                        // belong to it.
                        if (ParentObject != null && ParentObject.PrimaryKey < 0)
                            return false;
                        int langid = 0;
                        // Current-language queries need an active language for the key; without
                        // one the cache is skipped.
                        if (DynamicSql.ForCurrentLang)
                            if (this._BusinessCore.ActiveLanguage != null) langid = this._BusinessCore.ActiveLanguage.IDLanguage; else return false;
                        DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;
                        // Price context is set here too, so cache reads see the same procedure
                        // state as database reads.
                        if (DynamicSql.SqlProcedure.QueryConfig.PriceContextNeeded)
                        {
                            DynamicSql.SqlProcedure.PriceContextID = _BusinessCore.PriceModule.IDPriceContext;
                            if (_BusinessCore.PriceModule.ActiveCurrency != null) DynamicSql.SqlProcedure.CurrencyID = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
                            if (_BusinessCore.PriceModule.ActiveVatCountry != null) DynamicSql.SqlProcedure.VatCountryID = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                        }
                        string id = getHash();
                        string type = string.Format("$$__{0}__", this.GetType().ToString().ToLower());
                        bool minimalyFromCache = false;
                        // For SelectedProduct items the attributes form is considered only for
                        // non-random collections; it also needs attribute caching turned on.
                        if (SubItemType == typeof(SelectedProduct))
                        {
                            //Nechceme načítat v moment kdy random count je nastaven
                            minimalyFromCache = !this.IsRandom;
                        }
                        if (readOnlyCountItems)
                        {
                            DateTime dataLoadedFromDBTime;
                            cacheLoaded = ReadDataListCountFromCache(ItemIndex, inPageSize, langid, id, type, out countItems, out dataLoadedFromDBTime);
                            if (cacheLoaded)
                            {
                                // A cached count loaded before CacheExpirationTime and older than
                                // MinCacheLifeTime is rejected.
                                if (CacheExpirationTime > DateTime.MinValue && CacheExpirationTime > dataLoadedFromDBTime)
                                {
                                    TimeSpan cacheLifeTime = System.DateTime.Now - dataLoadedFromDBTime;
                                    if (cacheLifeTime > MinCacheLifeTime)
                                        cacheLoaded = false;
                                }
                            }
                        }
                        else
                        {
                            if (this._attributesCachingEnabled && minimalyFromCache)
                            {
                                Stopwatch sw = Stopwatch.StartNew();
                                cacheLoaded = ReadAttributesListFromCache(ItemIndex, inPageSize, langid, id, type);
                                _loadedAttributesFromCache = cacheLoaded;
                                sw.Stop();
                                string ms = sw.ElapsedMilliseconds.ToString();
                            }
                            // When the attributes form is not used or fails, the raw data list is
                            // tried.
                            if (!cacheLoaded)
                            {
                                cacheLoaded = ReadDataListFromCache(ItemIndex, inPageSize, langid, id, type);
                            }
                            if (cacheLoaded)
                            {
                                // Same expiration check as for counts, using the data list's load
                                // time.
                                if (CacheExpirationTime > DateTime.MinValue && CacheExpirationTime > _ObjectDataList.DataLoadedFromDBTime)
                                {
                                    TimeSpan cacheLifeTime = System.DateTime.Now - _ObjectDataList.DataLoadedFromDBTime;
                                    if (cacheLifeTime > MinCacheLifeTime)
                                        cacheLoaded = false;
                                }
                            }
                            if (cacheLoaded)
                            {
                                _loadedFromCache = true;
                                _dataLoadedFromDBTime = _ObjectDataList.DataLoadedFromDBTime;
                                FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);

                                if (this._patchCollections != null)
                                {
                                    // Slots are reset to match the cached rows so objects are
                                    // rebuilt from the patched data.
                                    ReDimCollection(_ObjectDataList.Count);
                                    foreach (PatchCollection patchColl in _patchCollections)
                                    {
                                        bool loadNeeded = true;
                                        // PARENTCACHEEXPIRED patches reload only when the cached
                                        // data is no older than their last invalidation; the other
                                        // modes always reload after a cache read.
                                        if (patchColl.LoadingMode == PatchCollection.LoadingModeEnum.PARENTCACHEEXPIRED)
                                        {
                                            loadNeeded = _dataLoadedFromDBTime <= patchColl.LastInvalidationTime;
                                        }
                                        if (loadNeeded)
                                        {
                                            patchColl.LoadData(true, GetPageIndex(ItemIndex));
                                        }
                                    }
                                }
                            }
                        }

                    }

                }
            }
            finally
            {
                _loading = false;
            }
            return cacheLoaded;
        }

        private Quaretix.InShop.Misc.Cache.CacheDataMaker GetDataListCacheMaker(string objectType, string id, int userID,
            int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            // While a handle is held and its data not deleted, it is returned whatever the
            // arguments are; Clear drops it so the next read looks up the current key.
            if (_dataListCacheMaker != null && !_dataListCacheMaker.DataDeleted)
                return _dataListCacheMaker;
            _dataListCacheMaker = _BusinessCore.Cache.GetEx(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID);
            return _dataListCacheMaker;
        }

        private void DataListCacheMakerClear()
        {
            _dataListCacheMaker = null;
        }

        /// <summary>
        /// Reads only the count and load time stored with the cached list, without loading rows.
        /// </summary>
        private bool ReadDataListCountFromCache(int ItemIndex, int inPageSize, int langid, string identity, string objectType, out int dataListCount, out DateTime dataLoadedFromDBTime)
        {
            dataListCount = -1;
            dataLoadedFromDBTime = DateTime.MinValue;
            Misc.Cache.CacheDataMaker cdm = GetDataListCacheMaker(objectType, identity, _BusinessCore.UserSession.IDAccount, langid, 0, 0, 0);
            if (cdm == null) return false;
            DataListCachePartData partData = (DataListCachePartData)cdm.GetPartData();
            if (partData != null)
            {
                dataListCount = partData.Count;
                dataLoadedFromDBTime = partData.DataLoadedFromDBTime;
                return true;
            }
            else return false;
        }

        private bool ReadDataListFromCache(int ItemIndex, int inPageSize, int langid, string identity, string objectType)
        {
            Misc.Cache.CacheDataMaker cdm = GetDataListCacheMaker(objectType, identity, _BusinessCore.UserSession.IDAccount, langid, 0, 0, 0);
            if (cdm == null) return false;

            bool cacheLoaded = false;
            object cacheItem = null;
            // Page size 0 takes the whole list. Otherwise the slice starts at the page's first
            // index: page size 20 and index 45 give page 3, which starts at 40.
            if (inPageSize == 0)
            {
                cacheItem = cdm.GetTypeData(typeof(DataList));
            }
            else
            {
                cacheItem = cdm.GetIndexData(GetFirstIndexOnPage(GetPageIndex(ItemIndex)), inPageSize, typeof(DataList));
            }
            if (cacheItem != null && cacheItem is DataList)
            {
                _ObjectDataList = (DataList)cacheItem;
                // Rows from the cache take the active language ID when one is passed.
                if (langid > 0) _ObjectDataList.IDLanguage = langid;
                UsedQuery = _ObjectDataList.UsedQuery;

                cacheLoaded = true;
            }
            return cacheLoaded;
        }

        /// <summary>
        /// Rebuilds objects from cached attributes for the requested page: the list is resized to
        /// the full cached count, and then only the page range is built.
        /// </summary>
        private bool ReadAttributesListFromCache(int ItemIndex, int inPageSize, int langid, string identity, string objectType)
        {
            Misc.Cache.CacheDataMaker cdm = GetDataListCacheMaker(objectType, identity, _BusinessCore.UserSession.IDAccount, langid, 0, 0, 0);
            if (cdm == null) return false;

            bool cacheLoaded = false;
            object cacheItem = null;
            int firstIndexOnPage = 0;
            objectType = objectType + "-attrs";
            if (inPageSize == 0)
            {
                cacheItem = cdm.GetTypeData(typeof(ObjectAttributesList));
            }
            else
            {
                firstIndexOnPage = GetFirstIndexOnPage(GetPageIndex(ItemIndex));
                cacheItem = cdm.GetIndexData(GetFirstIndexOnPage(GetPageIndex(ItemIndex)), inPageSize, typeof(ObjectAttributesList));
            }
            if (cacheItem != null && cacheItem is ObjectAttributesList)
            {
                int lastItemIndex;

                ObjectAttributesList oAttrs = (ObjectAttributesList)cacheItem;

                this.ReadAll = oAttrs.ReadAll;

                lastItemIndex = oAttrs.Count;

                this.ReDimCollection(oAttrs.Count);
                // With page size 20, index 45 and 50 cached entries, items 40 to 49 are built.
                if (inPageSize > 0) lastItemIndex = Math.Min(firstIndexOnPage + inPageSize, oAttrs.Count);
                cacheLoaded = true;
                for (int i = firstIndexOnPage; i < lastItemIndex; i++)
                {
                    ObjectAttributes oAttr = oAttrs[i];
                    if (oAttr != null)
                        List[i] = GetSubObject(oAttrs[i]);
                    else cacheLoaded = false;
                }
            }
            return cacheLoaded;
        }
        #endregion
        #region " Ostatní metody "
        /// <summary>
        /// Událost, která se volá po změně řazení v pohledu
        /// </summary>
        private void ChangeOrderingCollection(object sender, EventArgs Args)
        {
            int cnt = this.Count;
            // Clearing makes the next Count reload with the new ordering.
            Clear();
        }
        /// <summary>
        /// Událost, která se volá po změně konstant v pohledu
        /// </summary>
        private void ChangeConstraintConditions(object sender, EventArgs Args)
        {
            int cnt = this.Count;
            // The item count is kept but every object is dropped, so items are rebuilt under the
            // new constraints.
            List.Clear();
            ReDimCollection(cnt);
        }

        /// <summary>
        /// Pře-dimenzuje kolekci pro danou kapacitu <paramref name="c">c</paramref>
        /// </summary>
        /// <param name="c">Kapacita kolekce </param>
        protected void ReDimCollection(int c)
        {
            // Replaces the contents with c null slots, marks the collection as loaded so Count
            // will not read again, and forgets the cleared-from-memory bits.
            if (List.Count > 0) List.Clear();
            BaseBusinessObject[] nObj = new BaseBusinessObject[c];
            InnerList.Clear();
            if (c > 0) InnerList.AddRange(nObj);
            this.isCleared = false;
            _arrayItemClearedFromMemory = null;

        }

        /// <summary>
        /// Zkontroluje jestli jsou všechny položky načteny
        /// </summary>
        /// <returns>boolean</returns>
        private bool CheckReadAll()
        {

            // True when no slot is null; an empty list gives true.
            bool res = true;
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i] == null)
                {
                    res = false;
                    break;
                }
            }
            return res;


        }

        /// <summary>
        /// Vrací konfiguraci pro items v kolekci
        /// </summary>
        /// <returns></returns>
        public BusinessObjectConfig GetSubItemConfig()
        {
            // Reads the configuration on demand when the constructor did not set it.
            if (_Config == null) this._Config = GetConfig();
            string tmpItem = this._Config.SubItem;
            if (this._Config.SubItem != string.Empty)
            {
                try
                {
                    // The sub-item type is looked up first in this class's assembly, then in the
                    // configured assembly.
                    Assembly baseAssembly = this.GetType().Assembly;
                    Type itemType = baseAssembly.GetType(tmpItem);
                    if (itemType == null)
                    {
                        Assembly tAssembly = Assembly.Load(this._Config.Assembly);
                        if (tAssembly != null) itemType = tAssembly.GetType(tmpItem);
                    }

                    // The item configuration is found by the type's simple name in upper case. Any
                    // failure, including a type that cannot be resolved, is logged and rethrown as
                    // ESubItemTypeUnKnown.
                    return (BusinessObjectConfig)this._BusinessCore.Config.BusinessObjects[itemType.Name.ToUpper()];
                }
                catch (Exception exp)
                {
                    _BusinessCore.MicroCore.WriteError(exp, 1);
                    throw new ESubItemTypeUnKnown(tmpItem, exp);
                }
            }
            else
                throw new ESubItemTypeUnKnown(tmpItem, new Exception("Config.SubItem is empty!"));
        }

        /// <summary>
        /// Uses the four-argument constructor (core, row data, "this", parent) when there is a
        /// parent and the item type has one for those runtime types; otherwise passes the
        /// three-argument form.
        /// </summary>
        protected virtual object[] GetConstructorParams(Type objectType, MicroCore.BaseData data)
        {
            bool constructorWithTwoParams = false;
            object[] constructorParams = null;
            if (this._ParentObject != null)
            {
                Type[] argsTypes = new Type[] { _BusinessCore.GetType(), data.Data.GetType(), typeof(string), _ParentObject.GetType() };

                ConstructorInfo constr = objectType.GetConstructor(argsTypes);
                if (constr != null) constructorWithTwoParams = true;
            }
            if (constructorWithTwoParams)
                constructorParams = new object[] { _BusinessCore, data.Data, "this", _ParentObject };
            else constructorParams = new object[] { _BusinessCore, data.Data, "this" };
            return constructorParams;
        }

        /// <summary>
        /// Uses (core, attributes, parent) when there is a parent and a matching constructor
        /// exists, otherwise (core, attributes).
        /// </summary>
        protected virtual object[] GetConstructorParams(Type objectType, ObjectAttributes attrs)
        {
            bool constructorWithTwoParams = false;
            object[] constructorParams = null;
            if (this._ParentObject != null)
            {
                Type[] argsTypes = new Type[] { _BusinessCore.GetType(), typeof(ObjectAttributes), _ParentObject.GetType() };

                ConstructorInfo constr = objectType.GetConstructor(argsTypes);
                if (constr != null) constructorWithTwoParams = true;
            }
            if (constructorWithTwoParams)
                constructorParams = new object[] { _BusinessCore, attrs, _ParentObject };
            else constructorParams = new object[] { _BusinessCore, attrs };
            return constructorParams;
        }

        /// <summary>
        /// Builds one item from a raw row. Level, SelectedProduct and Product are built directly;
        /// other types go through reflection with GetConstructorParams. Sub-query values are then
        /// attached.
        /// </summary>
        protected virtual BaseBusinessObject GetSubObject(MicroCore.BaseData data)
        {
            string tmpItem = this._Config.SubItem;
            if (this._Config.SubItem != string.Empty)
            {
                try
                {
                    Assembly baseAssembly = this.GetType().Assembly;
                    Type fType = baseAssembly.GetType(tmpItem);
                    // If this assembly does not know the type, the sub-item's configured assembly
                    // is tried, or else the assembly of the business core.
                    if (fType == null)
                    {
                        BusinessObjectConfig bConfig = this._Config.SubItemConfig;
                        if (bConfig != null)
                        {
                            Assembly tAssembly = Assembly.Load(bConfig.Assembly);
                            fType = tAssembly.GetType(tmpItem);
                        }
                        else
                        {
                            Assembly tAssembly = this._BusinessCore.GetType().Assembly;
                            fType = tAssembly.GetType(tmpItem);
                        }
                    }
                    BaseBusinessObject tmpBBO = null;
                    if (fType == typeof(Level))
                    {
                        tmpBBO = new Level(_BusinessCore, data.Data, "this");
                    }
                    else if (fType == typeof(SelectedProduct))
                    {
                        tmpBBO = new SelectedProduct(_BusinessCore, data.Data, "this");
                    }
                    else if (fType == typeof(Product))
                    {
                        tmpBBO = new Product(_BusinessCore, data.Data, "this");
                    }
                    else
                    {
                        object[] constructorParams = this.GetConstructorParams(fType, data);
                        tmpBBO = (BaseBusinessObject)Activator.CreateInstance(fType, constructorParams);
                    }
                    tmpBBO.ParentCollection = this;

                    if (_SubQueries != null)
                    {
                        for (int i = 0; i < _SubQueries.Count; i++)
                        {
                            // A failing sub query gives null for that item, and the error is
                            // logged; building the item goes on.
                            object res;
                            try
                            {
                                res = _SubQueries[i].FindValueByID(tmpBBO.PrimaryKey);
                            }
                            catch (Exception exp)
                            {
                                res = null;
                                _BusinessCore.MicroCore.WriteError(exp, 3);
                            }
                            tmpBBO.AddConstrValue(_SubQueries[i].Name.ToUpper(), res);
                        }
                    }


                    return tmpBBO;

                }
                catch (Exception exp)
                {
                    // Any failure, including an unresolved type, is logged with the class name and
                    // rethrown as ESubItemTypeUnKnown.
                    _BusinessCore.MicroCore.WriteError(exp, 1, this.GetType().Name);
                    throw new ESubItemTypeUnKnown(tmpItem, exp);
                }
            }
            else
                throw new ESubItemTypeUnKnown(tmpItem, new Exception("_Config.SubItem == String.Empty"));
        }

        protected virtual BaseBusinessObject GetSubObject(ObjectAttributes attrs)
        {
            // A null entry gives a null slot, which GetObject may fill later.
            if (attrs == null) return null;
            string tmpItem = this._Config.SubItem;
            if (this._Config.SubItem != string.Empty)
            {
                try
                {
                    Assembly baseAssembly = this.GetType().Assembly;
                    Type fType = baseAssembly.GetType(tmpItem);
                    if (fType == null)
                    {
                        BusinessObjectConfig bConfig = this._Config.SubItemConfig;
                        if (bConfig != null)
                        {
                            Assembly tAssembly = Assembly.Load(bConfig.Assembly);
                            fType = tAssembly.GetType(tmpItem);
                        }
                        else
                        {
                            Assembly tAssembly = this._BusinessCore.GetType().Assembly;
                            fType = tAssembly.GetType(tmpItem);
                        }
                    }
                    BaseBusinessObject tmpBBO = null;
                    if (fType == typeof(Level))
                    {
                        tmpBBO = new Level(_BusinessCore, attrs);
                    }
                    else if (fType == typeof(SelectedProduct))
                    {
                        tmpBBO = new SelectedProduct(_BusinessCore, attrs);
                    }
                    else if (fType == typeof(Product))
                    {
                        tmpBBO = new Product(_BusinessCore, attrs);
                    }
                    else
                    {
                        object[] constructorParams = this.GetConstructorParams(fType, attrs);
                        tmpBBO = (BaseBusinessObject)Activator.CreateInstance(fType, constructorParams);
                    }

                    tmpBBO.ParentCollection = this;

                    if (_SubQueries != null)
                    {
                        for (int i = 0; i < _SubQueries.Count; i++)
                        {
                            object res;
                            try
                            {
                                res = _SubQueries[i].FindValueByID(tmpBBO.PrimaryKey);
                            }
                            catch (Exception exp)
                            {
                                res = null;
                                _BusinessCore.MicroCore.WriteError(exp, 3);
                            }
                            tmpBBO.AddConstrValue(_SubQueries[i].Name.ToUpper(), res);
                        }
                    }


                    return tmpBBO;

                }
                catch (Exception exp)
                {
                    _BusinessCore.MicroCore.WriteError(exp, 1);
                    throw new ESubItemTypeUnKnown(tmpItem, exp);
                }
            }
            else
                throw new ESubItemTypeUnKnown(tmpItem, new Exception("_Config.SubItem == String.Empty"));
        }

        /// <summary>
        /// Provede obnovu celé kolekce - vyčistí ji, odebere z cache a znovu načte počet položek
        /// </summary>
        public virtual void Refresh()
        {
            // Clearing first drops the cache handle, removing the cache entry makes the count come
            // from the database, and the resize gives null slots for lazy loading.
            Clear();
            ClearCollectionFromCache();
            int cnt = ReadCountItems();
            ReDimCollection(cnt);
        }

        /// <summary>
        /// Vrací index stránky, na které leží prvek s indexem ItemIndex
        /// </summary>
        /// <param name="ItemIndex">Index prvku</param>
        /// <returns>Index stránky</returns>
        public int GetPageIndex(int ItemIndex)
        {
            // Pages are 1-based: with page size 20, indices 0 to 19 are page 1 and index 20 is
            // page 2. Without paging every index is page 0.
            int ret = 0;
            if (_PageSize > 0)
            {
                double d = Math.Ceiling((ItemIndex + 1) / (double)_PageSize);
                ret = Convert.ToInt32(d);
            }
            return ret;
        }

        /// <summary>
        /// Zjistí, jestli je prvek <paramref name="index">index</paramref> prvním prvkem své stránky
        /// </summary>
        /// <param name="index">index prvku</param>
        /// <returns>True, pokud je na prvním prvku stránky, jinak false.</returns>
        public bool IsFirstIndexOnPage(int index)
        {
            // Without paging, page 0's first index works out as 0, so only index 0 counts as
            // first.
            int page = GetPageIndex(index);
            if (GetFirstIndexOnPage(page) == index)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Vrací index posledního prvku na stránce, na které leží prvek <paramref name="index">index</paramref>
        /// </summary>
        /// <param name="index">Index prvku</param>
        /// <returns>Index posledního prvku stránky</returns>
        public int LastIndexOnPage(int index)
        {
            // The result is clamped to the last item by GetLastIndexOnPage.
            int page = GetPageIndex(index);
            return GetLastIndexOnPage(page);
        }

        internal int GetFirstIndexOnPage(int Page)
        {
            // Page 3 with page size 20 starts at index 40.
            return _PageSize * (Page - 1);
        }

        internal int GetLastIndexOnPage(int Page)
        {
            // Clamped to the last item: page 3 with page size 20 and 45 items ends at 44. Reading
            // Count here can load the count.
            int endIDX = _PageSize * Page - 1;
            if (endIDX > (Count - 1)) endIDX = Count - 1;
            return endIDX;
        }

        /// <summary>
        /// Returns the primary keys of the page, or of all items without paging, in order. Keys
        /// already seen become 0, so keys 5, 7, 5 give 5, 7, 0.
        /// </summary>
        public int[] GetPrimaryKeys(int PageIndex)
        {
            int[] outKeys;
            Dictionary<int, bool> currP = new Dictionary<int, bool>();
            if (_PageSize > 0)
            {
                int startIndex = GetFirstIndexOnPage(PageIndex);
                int len = GetLastIndexOnPage(PageIndex) - startIndex + 1;

                outKeys = new int[GetLastIndexOnPage(PageIndex) - startIndex + 1];
                for (int i = 0; i < outKeys.Length; i++)
                {
                    // Positions beyond the loaded rows, and items that come back null, give 0.
                    if (_ObjectDataList != null && (startIndex + i) >= _ObjectDataList.Count)
                        outKeys[i] = 0;
                    else
                    {
                        // this[...] builds the item, loading its page when needed.
                        BaseBusinessObject tbbo = (BaseBusinessObject)this[startIndex + i];
                        if (tbbo != null)
                        {
                            if (!currP.ContainsKey(tbbo.PrimaryKey))
                            {
                                outKeys[i] = tbbo.PrimaryKey;
                                currP.Add(tbbo.PrimaryKey, true);
                            }
                            else
                            {
                                outKeys[i] = 0;
                            }
                        }
                        else outKeys[i] = 0;
                    }
                }
            }
            else //Varianta bez stránkování
            {
                // Without paging every item is built and must be a BaseBusinessObject.
                outKeys = new int[Count];
                for (int i = 0; i < outKeys.Length; i++)
                {
                    int key = ((BaseBusinessObject)this[i]).PrimaryKey;
                    if (!currP.ContainsKey(key))
                    {
                        outKeys[i] = key;
                        currP.Add(key, true);
                    }
                    else outKeys[i] = 0;
                }
            }

            return outKeys;
        }

        /// <summary>
        /// Like GetPrimaryKeys but reads an int property; a value that is not int throws on the
        /// cast. Repeated values become 0.
        /// </summary>
        public int[] GetKeys(int PageIndex, string Prop)
        {
            int[] outKeys;
            Dictionary<int, bool> currV;
            if (_PageSize > 0)
            {
                int start = GetFirstIndexOnPage(PageIndex);
                int end = GetLastIndexOnPage(PageIndex);
                currV = new Dictionary<int, bool>(end - start + 1);
                outKeys = new int[end - start + 1];
                for (int i = 0; i < outKeys.Length; i++)
                {
                    BaseBusinessObject tbbo = (BaseBusinessObject)this[start + i];
                    if (tbbo != null)
                    {
                        int prop = (int)tbbo.GetValue(Prop);
                        if (!currV.ContainsKey(prop))
                        {
                            outKeys[i] = prop;
                            currV.Add(outKeys[i], true);
                        }
                        else outKeys[i] = 0;
                    }
                    else outKeys[i] = 0;
                }
            }
            else //Varianta bez stránkování
            {
                outKeys = new int[Count];
                currV = new Dictionary<int, bool>(Count);
                for (int i = 0; i < outKeys.Length; i++)
                {
                    int prop = (int)((BaseBusinessObject)this[i]).GetValue(Prop);
                    if (!currV.ContainsKey(prop))
                    {
                        outKeys[i] = prop;
                        currV.Add(outKeys[i], true);
                    }
                    else outKeys[i] = 0;
                }
            }
            return outKeys;
        }

        /// <summary>
        /// Returns each item's constraint value for the page, or for all items, in order,
        /// duplicates included.
        /// </summary>
        public object[] GetConstraintValues(int PageIndex, string constraintName)
        {
            object[] outKeys;

            if (_PageSize > 0)
            {
                outKeys = new object[GetLastIndexOnPage(PageIndex) - GetFirstIndexOnPage(PageIndex) + 1];
                for (int i = 0; i < outKeys.Length; i++)
                {
                    outKeys[i] = ((BaseBusinessObject)this[GetFirstIndexOnPage(PageIndex) + i]).GetConstraintValue(constraintName);
                }
            }
            else //Varianta bez stránkování
            {
                outKeys = new object[Count];
                for (int i = 0; i < outKeys.Length; i++)
                {
                    outKeys[i] = ((BaseBusinessObject)this[i]).GetConstraintValue(constraintName);
                }
            }
            return outKeys;
        }

        /// <summary>
        /// Fired at the start of a database count read.
        /// </summary>
        public event ReadCountInit OnReadCountInit;

        public event ReadCountFinish OnReadCountFinish;

        /// <summary>
        /// Fired before each database page read.
        /// </summary>
        public event ReadItemsInit OnReadItemsInit;

        public event ReadItemsFinish OnReadItemsFinish;

        /// <summary>
        /// Fired while objects are built, for every index divisible by ProgressStep.
        /// </summary>
        public event AssignItems OnAssignItems;

        #region " Eventes and delegates "
        public delegate void ReadCountInit(EventArgs args);

        public delegate void ReadCountFinish(EventArgs args);

        public delegate void ReadItemsInit(EventArgs args);

        public delegate void ReadItemsFinish(EventArgs args);

        /// <summary>
        /// Vyvolá se v okamžiku přiřazení objektu do kolekce
        /// </summary>
        public delegate void AssignItems(AssignItemsEventArgs args);
        #endregion
        #endregion

        #region " Views "
        /// <summary>
        /// Volá se po změně podmínek v DynamicSql
        /// </summary>
        protected void ChangeConditions(EventArgs args)
        {
            // Handler for DynSql attribute changes: clearing forces the next Count to reload under
            // the new conditions.
            Clear();
        }

        protected List<BasicCollection> CacheViewColls
        {
            get
            {
                if (_CacheViewColls == null) _CacheViewColls = new List<BasicCollection>();
                return _CacheViewColls;
            }
        }

        /// <summary>
        /// Vytvoří novou kolekci stejného typu s pohledem této kolekce
        /// </summary>
        public BasicCollection GetView()
        {
            // Builds a new collection of the same runtime type through its constructor taking a
            // BasicCollection, so subclasses must declare one. A failure is logged with the caller
            // and stack trace and rethrown.
            BasicCollection view = null;
            Type collType = this.GetType();
            object[] constrParams = new object[] { this };
            try
            {
                view = (BasicCollection)Activator.CreateInstance(collType, constrParams);
            }
            catch (Exception exp)
            {
                string caller = StaticFunctions.StackSnapshot(2);
                string msg = string.Format("Can not create instance for type {0} called by: {1}.{3}Stack trace:{3}{2}",
                    collType.FullName, caller, exp.StackTrace, Environment.NewLine);
                _BusinessCore.WriteMessage(msg, 3, Misc.Logging.LogRequestType.Error);
                throw;
            }
            return view;
        }

        public BasicCollection GetViewForCurrentLangauage()
        {
            // The flag stays on this collection's filter after the call, so later views are also
            // current-language.
            _Filter.ForCurrentLang = true;
            return GetView();
        }

        private BasicCollection GetViewFromCollCache()
        {
            // Returns the first cached view whose filter, ordering, parameter filter and selected
            // fields match this view's filter in text form, or null.
            foreach (BasicCollection coll in CacheViewColls)
            {
                if (ViewFilter.FilterRoot.ToText().CompareTo(coll.DynamicSql.FilterRoot.ToText()) == 0
                    && ViewFilter.Ordering.ToText().CompareTo(coll.DynamicSql.Ordering.ToText()) == 0
                    && ViewFilter.ParamFilterRoot.ToText().CompareTo(coll.DynamicSql.ParamsFilterRoot.ToText()) == 0
                    && ViewFilter.SelectedFields.ToText().CompareTo(coll.DynamicSql.SelectedFields.ToText()) == 0)
                    return coll;
            }
            return null;
        }

        protected List<SubQueryCollection> SubQueries
        {
            get
            {
                if (_SubQueries == null) _SubQueries = new List<SubQueryCollection>();
                return _SubQueries;
            }
        }

        public void AddNewSubQuery(ConstraintDef Constraint)
        {
            // New sub queries apply to objects built afterwards; items already built keep their
            // values.
            SubQueries.Add(new SubQueryCollection(this, Constraint));
        }

        public void SaveCollection()
        {
            SaveCollection(false);
        }

        /// <summary>
        /// Uloží smazané i změněné položky kolekce
        /// </summary>
        public virtual void SaveCollection(bool CheckVersion)
        {
            // Saves only after Count has been read or when the collection is manually filled.
            // Pending removals are saved first, those with PrimaryKey int.MinValue are skipped,
            // and then the items.
            if (IsInitializeForUpdate || ManuallyFilled)
            {
                if (_RemovedItems != null)
                {
                    for (int i = 0; i < _RemovedItems.Count; i++)
                    {
                        if (((BaseBusinessObject)_RemovedItems[i]).PrimaryKey != int.MinValue)
                            ((BaseBusinessObject)_RemovedItems[i]).Save();
                    }
                    // The removal list is dropped once saved, so a second save does not repeat the
                    // deletes.
                    _RemovedItems = null;
                }
                SaveCollectionItems(CheckVersion);
            }
            // Removal from the cache is enabled again whether anything was saved or not.
            _removingFromCacheDisabled = false;
        }

        protected virtual void SaveCollectionItems(bool CheckVersion)
        {
            for (int i = 0; i < Count; i++)
            {
                // Only items already built are saved; unloaded slots hold nothing that changed.
                if (List[i] != null && List[i] is BaseBusinessObject)
                    ((BaseBusinessObject)this[i]).Save(CheckVersion);
            }
        }

        /// <summary>
        /// Text form of the account, levels, parent key, filter, ordering and selected fields, used
        /// in error messages.
        /// </summary>
        internal string ToText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_BusinessCore.UserSession.IDAccount.ToString());
            sb.Append(";");
            sb.Append(DynamicSql.LevelsCount);
            sb.Append(";");
            if (ParentObject != null) sb.Append(ParentObject.PrimaryKey.ToString());
            sb.Append(";");
            sb.Append(DynamicSql.LevelsCount);
            sb.Append(";");
            sb.Append(DynamicSql.FilterRoot.ToText());
            sb.Append(";");
            if (DynamicSql.Ordering != null) sb.Append(DynamicSql.Ordering.ToText());
            sb.Append(";");
            if (DynamicSql.SelectedFields != null) sb.Append(DynamicSql.SelectedFields.ToText());
            return sb.ToString();
        }

        internal string ToHash()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_BusinessCore.UserSession.IDAccount.ToString());
            sb.Append(";");
            if (ParentObject != null) sb.Append(ParentObject.PrimaryKey.ToString());
            sb.Append(";");
            sb.Append(DynamicSql.FilterRoot.ToText());
            sb.Append(";");
            if (DynamicSql.Ordering != null) sb.Append(DynamicSql.Ordering.ToText());
            sb.Append(";");
            if (DynamicSql.SelectedFields != null) sb.Append(DynamicSql.SelectedFields.ToText());
            // MD5 over the UTF-16 bytes of the same text as ToText (without levels), in Base64,
            // which gives a 24-character string used by CompareTo.
            UnicodeEncoding encoding = new UnicodeEncoding();
            byte[] data = encoding.GetBytes(sb.ToString());
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(data);
            return Convert.ToBase64String(hash);
        }

        public bool CompareTo(BasicCollection Coll)
        {
            // Equal when it is the same instance or the same filter hash; items are not compared.
            if (Coll == this) return true;
            else return ToHash() == Coll.ToHash();
        }

        public Tree GetTree(int TreeLevelsCount)
        {
            return GetTree(TreeLevelsCount, 0);
        }

        public Tree GetTree(int TreeLevelsCount, int MaxCount)
        {
            // The view gets the tree depth and an optional row limit. This collection is cleared,
            // so its own next Count reloads, and the view is sized from its count before being
            // handed to Tree.
            BasicCollection view = GetView();
            view.DynamicSql.LevelsCount = TreeLevelsCount;
            if (MaxCount > 0) view.MaxCount = MaxCount;
            Clear();
            int cnt = view.ReadCountItems();
            view.ReDimCollection(cnt);
            return new Tree(view);
        }
        #endregion

        #region " Remove method "

        /// <summary>
        /// Odstraní z pole položku daného indexu
        /// </summary>
        /// <param name="index">index položky</param>
        public virtual void RemoveAt(int index)
        {
            // Same as Remove(index), including the deletion bookkeeping.
            Remove(index);
        }

        /// <summary>
        /// Odstraní z Kolekce danou položku
        /// </summary>
        /// <param name="item">Položka, kterou chceme odstranit</param>
        public virtual void Remove(BaseBusinessObject item)
        {
            int index = IndexOf(item);
            // An item not in the collection is ignored.
            if (index == -1) return;
            Remove(index);
        }

        /// <summary>
        /// Odstraní z Kolekce položky indexované indexem <paramref name="index"/>
        /// </summary>
        /// <param name="index">index</param>
        public virtual void Remove(int index)
        {
            // this[index] builds the item first. Items that are not newly inserted are marked
            // deleted and kept for SaveCollection; newly inserted ones are just dropped.
            BaseBusinessObject item = (BaseBusinessObject)this[index];
            if (item.SaveState != EnumSaveState.INSERTED)
            {
                item.SignedAsDeleted(false);
                if (_RemovedItems == null) _RemovedItems = new ArrayList();
                _RemovedItems.Add(item);
            }
            List.RemoveAt(index);
            // The data row at the same index goes too, keeping the two lists aligned.
            if (_ObjectDataList != null && _ObjectDataList.Count > index)
                _ObjectDataList.RemoveAt(index);
        }

        public virtual void RemoveItem(int index)
        {
            // Drops the item and its row without marking it deleted, so SaveCollection will not
            // touch it.
            List.RemoveAt(index);
            if (_ObjectDataList != null && _ObjectDataList.Count > index)
                _ObjectDataList.RemoveAt(index);
        }


        public void RefreshCollectionItem(int index)
        {
            // Out-of-range indices and unloaded slots are left alone.
            if (List != null && index < List.Count && index >= 0)
            {
                if (List[index] != null)
                {
                    Type objectType = List[index].GetType();
                    object[] constrParams = { _BusinessCore, ((BaseBusinessObject)List[index]).PrimaryKey };
                    // Rebuilds the item through the type's (core, primary key) constructor and
                    // relinks it to this collection at the same index.
                    List[index] = (BaseBusinessObject)Activator.CreateInstance(objectType, constrParams);
                    ((BaseBusinessObject)List[index]).ParentCollection = this;
                    ((BaseBusinessObject)List[index]).CollectionIndex = index;
                }
            }
        }
        #endregion

        #region " GetItemByID "

        /// <summary>
        /// Vrátí BaseBusinessObject, který obsahuje PrimaryKey rovný <paramref name="PrimaryKey"/>
        /// </summary>
        /// <param name="PrimaryKey">primární klíč</param>
        /// <returns></returns>
        public BaseBusinessObject GetObjectByID(int PrimaryKey)
        {
            // Linear search that builds items up to the match; returns null when none matches.
            for (int i = 0; i < Count; i++)
            {
                if (((BaseBusinessObject)this[i]).PrimaryKey == PrimaryKey) return (BaseBusinessObject)this[i];
            }
            return null;
        }
        #endregion

        #region " this[] - indexer "

        /// <summary>
        /// Vlastnost, která vrací položku na indexu <paramref name="index"/>
        /// </summary>
        /// <param name="index">index, na kterém by se měla položka nacházet</param>
        /// <returns>položka na daném indexu</returns>
        public override object this[int index]
        {
            get
            {
                // Every read goes through GetObject, so reading an index can run cache or database
                // reads.
                return GetObject(index);
            }
        }

        /// <summary>
        /// Určuje jestli jsou načteny všechny položky kolekce
        /// </summary>
        protected bool ReadAll
        {
            // Stored on the data list, so it travels with cached lists and stops GetObject from
            // reading the database again.
            get { return _ObjectDataList.ReadAll; }
            set { _ObjectDataList.ReadAll = value; }
        }

        /// <summary>
        /// Returns the item at index, building it on first access. A missing row is loaded from the
        /// cache and then from the database for its page, and the object is built from the row and
        /// cached in the list slot.
        /// </summary>
        protected virtual object GetObject(int index)
        {
            // Reading Count here can itself trigger the count load.
            if (index > Count - 1 || index < 0)
                throw new EInvalidItemInCollection("Invalid item in collection 1 " + this.GetType().Name + "\nindex = " + index.ToString() + ", Count = " + Count + ", List.Count = " + List.Count + ", _ObjectDataList.Count = " + _ObjectDataList.Count);

            if (List[index] == null)
            {
                int innerIndex = index;
                // The cache is tried only when the slot's row is missing, caching is on and the
                // objects did not come from the attributes cache.
                if (!_loadedAttributesFromCache && (_ObjectDataList == null || _ObjectDataList.Count <= innerIndex || _ObjectDataList[innerIndex] == null) && _CacheEnabled) ReadItemsFromCache(innerIndex, _PageSize);
                // A database read happens only when the row is still missing and the data list is
                // not marked fully read.
                if ((_ObjectDataList == null || innerIndex >= _ObjectDataList.Count || _ObjectDataList[innerIndex] == null) && !ReadAll)
                {
                    ReadItems(innerIndex);
                    // If the page read did not reach this index, the collection is inconsistent
                    // and the error lists all the sizes involved.
                    if (!(innerIndex < _ObjectDataList.Count))
                        throw new EInvalidItemInCollection("Invalid item in collection 2 " + this.GetType().Name + "\nindex = " + index.ToString() + ", innerIndex=" + innerIndex.ToString() + ", Count = " + Count + ", List.Count = " + List.Count + ", _ObjectDataList.Count = " + _ObjectDataList.Count + ", fromCache=" + LoadedFromCache.ToString());
                }
                // After an attributes read there are no raw rows, so a null slot stays null.
                if (!_loadedAttributesFromCache && _ObjectDataList[innerIndex] != null)
                {
                    if (index % _ProgressStep == 0 && OnAssignItems != null)
                    {
                        AssignItemsEventArgs e = new AssignItemsEventArgs();
                        e.ActiveIndex = index;
                        OnAssignItems(e);
                    }
                    MicroCore.BaseData bData = _ObjectDataList[innerIndex];
                    // The row gets the query's tables and column mapping so the object can read
                    // fields by name.
                    bData.Data.Tables = _DynamicSql.SqlProcedure.Tables;
                    bData.Data.ColumnMapping = _ObjectDataList.ColumnMapping;
                    bData.Data.OnlyShortData = OnlyShortDataRequired;
                    // A row language of -1 means unset and takes the data list's language; a
                    // positive value is passed on to the row data.
                    if (bData.IDLanguage == -1 && _ObjectDataList.IDLanguage > 0) bData.IDLanguage = _ObjectDataList.IDLanguage;
                    if (bData.IDLanguage > 0)
                        bData.Data.IDLanguage = bData.IDLanguage;

                    // GetSubObject sets the parent link; the index is set afterwards.
                    List[index] = GetSubObject(bData);

                    ((BaseBusinessObject)List[index]).ParentCollection = this;
                    ((BaseBusinessObject)List[index]).CollectionIndex = index;
                }
            }
            return List[index];
        }
        #endregion

        #region " Count "

        /// <summary>
        /// Vrací počet prvků v kolekci
        /// </summary>
        public override int Count
        {
            get
            {
                // Any Count read marks the collection for update, which SaveCollection requires.
                this.IsInitializeForUpdate = true;
                #region " Kolekce je ve stavu IsCleared = TRUE "
                // Manually filled collections never reload, whatever isCleared says.
                if (isCleared && !this._ManuallyFilled)
                {
                    // A parent with key int.MinValue has not been stored, so the collection stays
                    // as it is without a query.
                    if (this._ParentObject != null && this._ParentObject.PrimaryKey == Int32.MinValue)
                    {
                        isCleared = false;
                    }
                    else
                    {
                        // Child collections of a sub query take their rows from the sub query's
                        // result for this parent's key instead of running their own query.
                        if (_ParentSubQueryCollection != null && _ParentObject != null)
                        {
                            bool isPTReaded = _ParentSubQueryCollection.IsRead;
                            // The FindValuesByID variant depends on the sub-query collection type;
                            // the page-based ones also take the item index.
                            if (_ParentSubQueryCollection is SubQueryPageCollection2Ord)
                                ((SubQueryPageCollection2Ord)_ParentSubQueryCollection).FindValuesByID(ParentObject.PrimaryKey, _ObjectDataList, _ParentSubQueryItemIndex);
                            if (_ParentSubQueryCollection is SubQueryPageCollection)
                                ((SubQueryPageCollection)_ParentSubQueryCollection).FindValuesByID(ParentObject.PrimaryKey, _ObjectDataList, _ParentSubQueryItemIndex);
                            else _ParentSubQueryCollection.FindValuesByID(ParentObject.PrimaryKey, _ObjectDataList);

                            ReDimCollection(_ObjectDataList.Count);
                            // The sub query's DynSql is adopted so later reads and hashes match
                            // the rows just taken.
                            _DynamicSql = _ParentSubQueryCollection.DynamicSql;
                            // The sub query's time is reported to a SelectedProductCollection
                            // parent only when it was not already read before this call.
                            if (!isPTReaded)
                            {
                                if (_ParentSubQueryCollection.ParentCollection is SelectedProductCollection)
                                {
                                    SelectedProductCollection col = _ParentSubQueryCollection.ParentCollection as SelectedProductCollection;
                                    col.AddSubQueryTime(this.Name, _ParentSubQueryCollection.OpeningTime);
                                }
                            }
                        }
                        else
                        {

                            int cnt;
                            // A parent key of 0 or below gives an empty collection without a
                            // query.
                            if (this._ParentObject != null && this._ParentObject.PrimaryKey <= 0)
                                cnt = 0;
                            else cnt = ReadCountItems();

                            // Objects that are already built are kept instead of resizing over
                            // them.
                            if (!this._loadedAttributesFromCache && !this._objectsFilled)
                                ReDimCollection(cnt);
                        }

                    }
                }
                #endregion
                return List.Count;
            }
        }
        #endregion

        /// <summary>
        /// Resetuje nastavení kondiční klauzule na výchozí hodnoty
        /// </summary>
        public void ResetCollectionConditions()
        {
            // Order matters: both filters are cleared, subclass defaults and then
            // OnResetConditions listeners add conditions to DynamicSql, and the result is copied
            // to _Filter before the collection is marked cleared.
            DynamicSql.ClearConditions();
            _Filter.ClearConditions();
            AddBasicConditions();
            if (OnResetConditions != null)
                OnResetConditions(_DynamicSql);
            _Filter.Copy(_DynamicSql);
            this.isCleared = true;
        }

        /// <summary>
        /// Přidá výchozí podmínky kolekce, volá se z <see cref="ResetCollectionConditions">ResetCollectionConditions</see>
        /// </summary>
        protected virtual void AddBasicConditions()
        {
        }

        /// <summary>
        /// Delegát pro nastavení defaultních parametrů kolekce, volá se při
        /// resetování pohledu <see cref="ResetCollectionConditions">ResetCollectionConditions</see>
        /// </summary>
        public delegate void AddCollectionCondition(DynSql.DynSql DynamicSql);

        /// <summary>
        /// Událost volaná po resetu
        /// </summary>
        public event AddCollectionCondition OnResetConditions;

        #region " Privatní vlastnosti "

        private SubQueryCollection _ParentSubQueryCollection = null;

        /// <summary>
        /// Dohvat kolekce podřízeného dotazu
        /// </summary>
        public SubQueryCollection ParentSubQueryCollection
        {
            get { return _ParentSubQueryCollection; }
            set { _ParentSubQueryCollection = value; }
        }

        private void SubQueryCollectionCleared(object sender, EventArgs e)
        {
            // Clearing when the parent sub query clears makes the next Count take rows from it
            // again.
            Clear();
        }

        public int ParentSubQueryItemIndex
        {
            get
            {
                return _ParentSubQueryItemIndex;
            }
            set
            {
                _ParentSubQueryItemIndex = value;
            }
        }

        public virtual BaseBusinessObject FindByPrimaryKey(int PrimaryKey)
        {
            // Same linear search as GetObjectByID, but overridable.
            for (int i = 0; i < Count; i++)
            {
                if (((BaseBusinessObject)this[i]).PrimaryKey == PrimaryKey)
                    return (BaseBusinessObject)this[i];
            }
            return null;
        }
        public int MaxCount
        {
            get
            {
                return _MaxCount;
            }
            set
            {
                this._MaxCount = value;
            }
        }

        #endregion


        /// <summary>
        /// Naplní pole objekty, které se našly v celé kolekci podle hodnoty <paramref name="Value"/> v
        /// vlastnosti <paramref name="Property"/>
        /// </summary>        
        public virtual BaseBusinessObject[] FindObjectByProperty(string Property, object Value)
        {
            // The ordering found by the last search on the property is passed to the next one, so
            // that check is not repeated; the memory survives Clear.
            if (BinarySearchProperties == null) BinarySearchProperties = new Hashtable();
            BaseBusinessObject[] ret;
            MKBinarySearch bSearch = new MKBinarySearch(this, Property, Value);
            if (BinarySearchProperties.ContainsKey(Property.ToLower()))
                bSearch.CollOrdered = (bool)BinarySearchProperties[Property.ToLower()];
            ret = bSearch.GetObjects();
            if (bSearch.CollOrdered != null) BinarySearchProperties[Property.ToLower()] = bSearch.CollOrdered.Value;
            return ret;
        }

        internal int BinarySearch(object Value, IComparer Comparer)
        {
            // ArrayList binary search over the raw slots; the slots must be ordered for Comparer,
            // and a miss gives the bitwise complement of the insertion point.
            return InnerList.BinarySearch(Value, Comparer);
        }

        /// <summary>
        /// Metoda vrací SaveState celé této kolekce, tedy v případě změny kterékoliv položky
        /// nebo existence smazaných položek vrací UPDATED, jinak UNCHANGED
        /// </summary>        
        public EnumSaveState GetTotalSaveState()
        {

            // Pending removals alone make the state UPDATED; after that only built items are
            // inspected.
            if (_RemovedItems != null && _RemovedItems.Count > 0) return EnumSaveState.UPDATED;
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i] != null)
                    if ((List[i] as BaseBusinessObject).GetTotalSaveState() != EnumSaveState.UNCHANGED) return EnumSaveState.UPDATED;
            }

            return EnumSaveState.UNCHANGED;
        }
        /// <summary>
        /// Zapíše celou kolekci do XmlNoda
        /// </summary>
        public void ToXml(XmlElement element, ExchConfigItem cfgItem)
        {
            ToXml(element, cfgItem, 1);
        }


        /// <summary>
        /// Zapíše celou kolekci do XmlNoda
        /// </summary>
        public virtual void ToXml(XmlElement element, ExchConfigItem cfgItem, int level)
        {
            // Appends each item as a child element named by the sub-item config, indented by two
            // spaces per level. InnerXml is rewritten and parsed again on every item. Every item
            // is built.
            element.InnerXml += "\r\n";
            XmlNode xmlSub;
            for (int i = 0; i < Count; i++)
            {
                BusinessObjectConfig configObj = GetSubItemConfig();
                string key = configObj == null ? this[i].GetType().Name.ToString().ToUpper() : configObj.Name.ToUpper();

                xmlSub = element.OwnerDocument.CreateElement(key);

                (this[i] as BaseBusinessObject).ToXml(xmlSub as XmlElement, cfgItem, level + 1);
                xmlSub.InnerXml += new string(' ', 2 * level);
                element.InnerXml += new string(' ', 2 * level);
                element.InnerXml = element.InnerXml + xmlSub.OuterXml + "\r\n";
            }
        }

        /// <summary>
        /// Zapíše celou kolekci do XmlTextWriter verze pro Quaretix SVR2
        /// </summary>
        public void ToXmlEx(XmlTextWriter writer, ExchConfigItem cfgItem)
        {
            ToXmlEx(writer, cfgItem, 1);
        }


        /// <summary>
        /// Zapíše celou kolekci do XmlTextWriter verze pro Quaretix SVR2
        /// </summary>
        public virtual void ToXmlEx(XmlTextWriter writer, ExchConfigItem cfgItem, int level)
        {
            // Streams each item as raw XML and drops it from memory right away, so a large export
            // does not keep every object and row loaded.
            writer.WriteRaw("\r\n");
            XmlNode xmlSub;
            XmlDocument xmlDoc = new XmlDocument();
            for (int i = 0; i < Count; i++)
            {
                BusinessObjectConfig configObj = GetSubItemConfig();
                string key = configObj == null ? this[i].GetType().Name.ToString().ToUpper() : configObj.Name.ToUpper();
                xmlSub = xmlDoc.CreateElement(key);
                BaseBusinessObject bbo = this[i] as BaseBusinessObject;
                if (bbo != null)
                {
                    writer.WriteRaw(new string(' ', 2 * level));
                    ToXmlObject(cfgItem, xmlSub, this[i] as BaseBusinessObject, level + 1);
                    xmlSub.InnerXml += new string(' ', 2 * level);
                    writer.WriteRaw(xmlSub.OuterXml + "\r\n");
                }
                // Dropping the row too means the item would be loaded again if read later.
                ClearItemFromMemory(i);
            }
        }

        /// <summary>
        /// Zapíše do xml
        /// </summary>
        /// <param name="cfgItem"></param>
        /// <param name="xmlElement"></param>
        /// <param name="item"></param>
        /// <param name="level"></param>
        protected virtual void ToXmlObject(ExchConfigItem cfgItem, XmlNode xmlElement, BaseBusinessObject item, int level)
        {
            // Hook for subclasses to change how one item is written.
            item.ToXml(xmlElement as XmlElement, cfgItem, level);
        }

        public void ClearItemFromMemory(int index)
        {
            // Sub-query cleanup failures are ignored so the item itself is still dropped.
            try
            {
                if (_SubQueries != null)
                {
                    foreach (SubQueryCollection subquery in _SubQueries)
                    {
                        subquery.ClearItemFromMemory(index);
                    }
                }
            }
            catch { }
            if (index < List.Count)
            {
                // The slot becomes null without changing the count; the bit records that it was
                // dropped, not just never loaded.
                this.InnerList[index] = null;
                if (_arrayItemClearedFromMemory == null)
                {
                    _arrayItemClearedFromMemory = new BitArray(List.Count);
                }
                _arrayItemClearedFromMemory[index] = true;
            }
            // The data row is dropped too, so reading the slot again reloads its page.
            if (_ObjectDataList != null && index < _ObjectDataList.Count)
                ((ArrayList)_ObjectDataList)[index] = null;

        }

        public void ClearItemFromMemoryAndList(int index)
        {
            // Removes the slot and its row, shrinking the count without marking anything deleted;
            // the cleared bits are dropped because indices move.
            if (index < List.Count)
                InnerList.RemoveAt(index);
            if (_ObjectDataList != null && index < _ObjectDataList.Count)
                _ObjectDataList.RemoveAt(index);
            _arrayItemClearedFromMemory = null;
        }

        private bool IsISObjectBaseCollection(out Type SubType)
        {
            // The sub-item type comes from the configured assembly and item type; it counts only
            // when it derives from ISObjectBase.
            BusinessObjectConfig bocfg = this.GetSubItemConfig();
            SubType = Assembly.Load(bocfg.Assembly).GetType(bocfg.ItemType);
            return StaticFunctions.IsAncestorType(SubType, typeof(ISObjectBase));
        }

        /// <summary>
        /// Builds the import identity of one XML item from the sub-item's primary-key columns. The
        /// column that links to the owner takes ParentIdentity, and ParentIndex records its
        /// position.
        /// </summary>
        public BaseBusinessObject.BindObjectIdentity ReadIdentityFromXml(XmlNode node, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent)
        {
            BusinessObjectConfig objCfg = GetSubItemConfig();
            MappedColumn id = objCfg.GetIdentity();
            BaseBusinessObject.BindObjectIdentity rtId = new BaseBusinessObject.BindObjectIdentity();
            // Throws when the configured identity column is a primary-key column.
            if (id.IsPrimaryKey) throw new Exception("Identity not defined");
            List<MappedColumn> pkeys = new List<MappedColumn>();
            foreach (MappedColumn m in objCfg.MappedColumns)
            {
                if (m.IsPrimaryKey) pkeys.Add(m);
            }
            string[] res = new string[pkeys.Count];
            string[] cols = new string[pkeys.Count];
            string[] props = new string[pkeys.Count];
            // An empty or "this" owner property in the item falls back to the parent's owner
            // property name.
            string opii = (OwnerPropertyInItem == string.Empty || OwnerPropertyInItem == "this") ? OwnerPropertyInParent : OwnerPropertyInItem;
            for (int i = 0; i < pkeys.Count; i++)
            {
                cols[i] = pkeys[i].Name.ToLower();
                props[i] = pkeys[i].Property.ToLower();
                if (pkeys[i].AssocPropertyByForeignKey.ToLower() == opii.ToLower())
                {
                    res[i] = ParentIdentity;
                    rtId.ParentIndex = i;
                }
                else
                {
                    XmlNode n;
                    // Plain key columns read the text of the element named after the upper-cased
                    // property; foreign keys take the identity of the referenced element.
                    if (pkeys[i].AssocPropertyByForeignKey == string.Empty)
                    {
                        n = StaticFunctions.GetNode(node, pkeys[i].Property.ToUpper());
                        res[i] = n.InnerText;
                    }
                    else
                    {
                        n = StaticFunctions.GetNode(node, pkeys[i].AssocPropertyByForeignKey.ToUpper());
                        res[i] = BaseBusinessObject.GetIdentity(n);
                    }
                }
            }
            rtId.values = res;
            rtId.columns = cols;
            rtId.properties = props;
            rtId.asocproperties = rtId.GetAssocProps(cols, objCfg);
            return rtId;
        }

        private Hashtable GetIdentities(XmlElement element)
        {
            // Maps each child's lower-cased identity to its node; two children with the same
            // identity make Add throw.
            Hashtable iden = new Hashtable();
            for (int i = 0; i < element.ChildNodes.Count; i++)
            {
                iden.Add((BaseBusinessObject.GetIdentity(element.ChildNodes[i]).ToLower()), element.ChildNodes[i]);
            }
            return iden;
        }

        private List<BaseBusinessObject.BindObjectIdentity> GetBindIdentities(XmlElement element, string ParentProperty, string ParentIdentity, string Property)
        {
            List<BaseBusinessObject.BindObjectIdentity> iden = new List<BaseBusinessObject.BindObjectIdentity>();
            for (int i = 0; i < element.ChildNodes.Count; i++)
            {
                BaseBusinessObject.BindObjectIdentity bi = ReadIdentityFromXml(element.ChildNodes[i], ParentProperty, ParentIdentity, Property);
                iden.Add(bi);
            }
            return iden;
        }

        private int FindIdentity(List<BaseBusinessObject.BindObjectIdentity> list, BaseBusinessObject.BindObjectIdentity identity)
        {
            // With no break, the last matching identity wins; -1 when none matches.
            int idx = -1;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                    if (list[i].Compare(identity)) idx = i;
            }
            return idx;
        }

        private void SetParentObject(string OwnerPropertyInTarget, ISObjectBase targetObject, String OwnerPropertyInParent)
        {
            try
            {
                // Sets the target's owner property to the parent, or to the parent's sub-object
                // named by OwnerPropertyInParent; any failure is ignored.
                if (OwnerPropertyInTarget != string.Empty && _ParentObject != null)
                {
                    PropertyInfo prop = targetObject.GetPropertyInfo(OwnerPropertyInTarget);
                    if (prop != null)
                    {
                        if (string.IsNullOrEmpty(OwnerPropertyInParent))
                            prop.SetValue(targetObject, _ParentObject, null);
                        else
                        {
                            BaseBusinessObject bboarent = _ParentObject.GetValue(OwnerPropertyInParent) as BaseBusinessObject;
                            prop.SetValue(targetObject, bboarent, null);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Imports ISObjectBase items matched by UniqueID. Existing items found in the XML are
        /// updated, missing ones are marked deleted but kept in the list, known objects not yet in
        /// the collection are loaded and added, and unknown IDs with content create new objects.
        /// </summary>
        private void LoadISObjectEx(XmlElement element, Type subType, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent, ExchConfigItem exchConfigItem)
        {
            ISObjectBase newobj;
            string OwnerProperty = GetSubItemConfig().Name;

            // Maps external IDs to primary keys for the sub-item type.
            System.Collections.Hashtable table = _BusinessCore.GetIDsForExternalID(OwnerProperty);
            Hashtable newObjects;

            Hashtable store = GetISObjectIdents(element, table, out newObjects);

            int countOld = this.Count;
            for (int i = 0; i < countOld; i++)
            {
                if (store.Contains(((BaseBusinessObject)this[i]).PrimaryKey))
                {
                    XmlElement resultElement = (XmlElement)store[((BaseBusinessObject)this[i]).PrimaryKey];
                    // An element without children leaves the item unchanged.
                    if (resultElement.ChildNodes.Count > 0)
                    {
                        (this[i] as ISObjectBase).LoadFromXml(resultElement, exchConfigItem);
                    }
                    // Clearing the entry keeps the next loop from adding the item a second time.
                    store[((BaseBusinessObject)this[i]).PrimaryKey] = null;
                }
                else
                {
                    ((ISObjectBase)this[i]).SignedAsDeleted(false);
                }
            }

            // Existující objekty, které v kolekci zatím nejsou
            foreach (object obj in store.Keys)
            {
                object row = obj;
                object exp = store[row];
                if (exp != null)
                {
                    bool hasChildNodes = (store[row] as XmlNode).ChildNodes.Count > 0;
                    // Objects that exist in storage but not in this collection are loaded by
                    // primary key.
                    newobj = (ISObjectBase)Activator.CreateInstance(subType, new object[] { _BusinessCore, row });
                    Add(newobj);
                    if (newobj.SaveState == EnumSaveState.INSERTED) SetParentObject(OwnerPropertyInItem, newobj, OwnerPropertyInParent);
                    if (hasChildNodes) newobj.LoadFromXml(store[row] as XmlElement, false, false, exchConfigItem);
                }
            }

            // Nové objekty
            foreach (object key in newObjects.Keys)
            {
                object memberKey = key;
                // Unknown IDs without content are skipped; others create a new object with the
                // external ID, the user's nest ID and false, then load it from the XML.
                if (((XmlNode)newObjects[memberKey]).ChildNodes.Count > 0)
                {
                    newobj = (ISObjectBase)Activator.CreateInstance(subType, _BusinessCore, memberKey, _BusinessCore.UserSession.UserNest.IDNest, false);
                    Add(newobj);
                    if (newobj.SaveState == EnumSaveState.INSERTED) SetParentObject(OwnerPropertyInItem, newobj, OwnerPropertyInParent);
                    newobj.LoadFromXml(newObjects[memberKey] as XmlElement, false, false, exchConfigItem);
                }
            }
        }

        /// <summary>
        /// Children whose UniqueID maps to a primary key go to the returned table keyed by that
        /// key; the rest go to newObjects keyed by UniqueID. Duplicate keys make Add throw.
        /// </summary>
        private Hashtable GetISObjectIdents(XmlElement element, Hashtable table, out Hashtable newObjects)
        {
            newObjects = new Hashtable();
            string ident;
            Hashtable ret = new Hashtable();
            int rowidx;
            for (int i = 0; i < element.ChildNodes.Count; i++)
            {
                ident = StaticFunctions.GetAttributeValue(element.ChildNodes[i], "UniqueID");
                if (table.ContainsKey(ident))
                {
                    rowidx = (int)table[ident];
                    ret.Add(rowidx, element.ChildNodes[i]);
                }
                else
                {
                    newObjects.Add(ident, element.ChildNodes[i]);
                }
            }
            return ret;
        }

        private List<BindIdentity> GetBindIdentitiesEx(XmlElement element, BindMask bindMask, Type subType, string OwnerPropertyInItem, string ParentIdentity,
            string OwnerPropertyInParent, bool createISObjectsEnabled, DefaultPropertyValueAttribute[] defPropertyValues)
        {
            List<BindIdentity> res = new List<BindIdentity>();

            BindIdentity newbindIden;
            foreach (XmlNode node in element.ChildNodes)
            {
                // Comment nodes are skipped.
                if (node.NodeType == XmlNodeType.Comment) continue;
                newbindIden = new BindIdentity(_BusinessCore, this);
                newbindIden.bindMask = bindMask;
                // IsDeleted here means the XML gives no identity to create from, not that an
                // existing item is deleted.
                newbindIden.IsDeleted = !newbindIden.LoadValues(node, _BusinessCore, createISObjectsEnabled, defPropertyValues);
                res.Add(newbindIden);
            }
            return res;
        }

        private System.Reflection.PropertyInfo[] GetProperties(List<MappedColumn> mpC, Type SubType)
        {
            PropertyInfo[] res = new PropertyInfo[mpC.Count];
            for (int i = 0; i < mpC.Count; i++)
                res[i] = SubType.GetProperty(mpC[i].Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
            return res;
        }

        private System.Reflection.PropertyInfo[] GetAssocProperties(List<MappedColumn> mpC, Type SubType)
        {
            PropertyInfo[] res = new PropertyInfo[mpC.Count];
            for (int i = 0; i < mpC.Count; i++)
            {
                // Only key columns that reference another object get an associated property; the
                // others stay null.
                if (mpC[i].AssocPropertyByForeignKey != string.Empty)
                {
                    res[i] = SubType.GetProperty(mpC[i].AssocPropertyByForeignKey, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                }
            }
            return res;
        }

        private ISObjectTypeEnum[] GetAssocPropertiesISObjectTypes(List<MappedColumn> mpC, Type SubType)
        {
            ISObjectTypeEnum[] res = new ISObjectTypeEnum[mpC.Count];
            for (int i = 0; i < mpC.Count; i++)
            {
                ISObjectTypeEnum retval = 0;
                MappedColumn column = mpC[i];
                if (column.AssocPropertyByForeignKey != string.Empty)
                {
                    // A configured ISObject type name wins; otherwise the type is derived from the
                    // property's type, and 0 means unknown.
                    if (!string.IsNullOrEmpty(column.AssocPropertyISObjectType))
                        retval = (ISObjectTypeEnum)StaticFunctions.ConvertToSystemType(column.AssocPropertyISObjectType, typeof(ISObjectTypeEnum));
                    else
                    {
                        PropertyInfo prop = SubType.GetProperty(column.AssocPropertyByForeignKey, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                        retval = getISObjectType(prop.PropertyType);
                    }
                    res[i] = retval;
                }
            }
            return res;
        }

        ISObjectTypeEnum getISObjectType(Type type)
        {
            // Returns 0 for any type not listed.
            if (type == typeof(Product)) return ISObjectTypeEnum.PRODUCT;
            if (type == typeof(Account)) return ISObjectTypeEnum.ACCOUNT;
            if (type == typeof(Order)) return ISObjectTypeEnum.ORDER;
            if (type == typeof(Quaretix.InShop.BusinessLayer.GDPR.LegalTitle)) return ISObjectTypeEnum.GDPR_LEGALTITLE;
            if (type == typeof(Quaretix.InShop.BusinessLayer.GDPR.ProcessingReason)) return ISObjectTypeEnum.GDPR_PROCESSINGREASON;
            if (type == typeof(Quaretix.InShop.BusinessLayer.GDPR.ProcessingReasonKind)) return ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND;
            if (type == typeof(Level)) return ISObjectTypeEnum.LEVEL;
            return 0;
        }

        private List<MappedColumn> CreateBindIdentity(string Property)
        {
            BusinessObjectConfig objCfg = GetSubItemConfig();
            List<MappedColumn> ret = new List<MappedColumn>();
            MappedColumn[] pole = objCfg.GetPrimaryKeys();
            foreach (MappedColumn pk in pole)
            {
                // Drops the key that links to the owner, so items are matched by their other keys
                // within the parent. Keys ProductID and LevelID with owner Level leave only
                // ProductID.
                if (pk.AssocPropertyByForeignKey.ToLower() != Property.ToLower()) ret.Add(pk);
            }
            return ret;
        }

        private BindIdentity GetObjectBindIdentity(BindMask bindMask, BaseBusinessObject bindObject)
        {
            BindIdentity ret = new BindIdentity(_BusinessCore, this);
            ret.bindMask = bindMask;
            // Reads the existing object's key values, with no value marked as to-be-created.
            ret.LoadObjectValues(bindObject);
            return ret;
        }

        private int FindIdentityEx(List<BindIdentity> identities, BindIdentity identity, bool emptyIDAllowed)
        {
            for (int i = 0; i < identities.Count; i++)
            {
                // Null entries were matched earlier and are skipped.
                if (identities[i] == null) continue;
                if (identities[i].IsDeleted)
                {
                    // Identities without usable values match only when empty IDs are allowed and
                    // the first value is marked as to-be-created.
                    if (emptyIDAllowed && identities[i].IsInsertedValues[0])
                        if (identities[i].Compare(identity.Values, emptyIDAllowed)) return i;
                }
                else
                {
                    if (identities[i].Compare(identity.Values, emptyIDAllowed)) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Imports non-ISObject items matched by their key columns. Existing items are updated,
        /// removed or left alone according to the import mode, and unmatched XML items are built
        /// through the (core, properties, values) constructor and added.
        /// </summary>
        private void LoadBindobjectsEx(XmlElement element, Type subType, string OwnerPropertyInItem, string ParentIdentity,
            string OwnerPropertyInParent, ExchConfigItem exchConfigItem, bool createISObjectsEnabled, DefaultPropertyValueAttribute[] defPropertyValues)
        {
            bool patchItem = false;
            BindMask bindMask = new BindMask();
            // The owner property in the item is preferred; with none, ISObject binding from the
            // config makes "ISObject" the owner.
            string owner = OwnerPropertyInItem != string.Empty ? OwnerPropertyInItem : OwnerPropertyInParent;
            if (string.IsNullOrEmpty(owner) && (exchConfigItem != null && exchConfigItem.BindISObject))
                owner = "ISObject";
            // The mask lists the key columns other than the owner link, with their properties,
            // associated properties and ISObject types, all indexed alike.
            bindMask.mpC = CreateBindIdentity(owner);
            bindMask.pInfos = GetProperties(bindMask.mpC, subType);
            bindMask.pAssocInfos = GetAssocProperties(bindMask.mpC, subType);
            bindMask.ISObjectTypes = GetAssocPropertiesISObjectTypes(bindMask.mpC, subType);
            List<BindIdentity> identities = (GetBindIdentitiesEx(element, bindMask, subType, OwnerPropertyInItem, ParentIdentity,
                OwnerPropertyInParent, createISObjectsEnabled, defPropertyValues));
#region " Zde se aktualizují a odebírají existující objekty v kolekci "
            // Reading Count loads the count before the existing items are walked.
            int countOld = this.Count;

            int countUpdatedItems = 0;

            // Zjištění módu importu
            ExchConfigItem.EnumCollImportMode importMode = getCollectionImportMode(element, exchConfigItem);

            // Pokud se mají aktualizovat existující položky (není jen přidávání)
            bool bModeUpdate = (importMode != ExchConfigItem.EnumCollImportMode.ONLYADD);

            // Pokud se mají odebrat položky, které nejsou v Xml
            bool bModeAllOrNothing = (importMode == ExchConfigItem.EnumCollImportMode.NORMAL);


            // ONLYADD skips updates, only NORMAL removes items missing from the XML, and
            // ONLYUPDATE skips adding. Walking from the end keeps lower indices valid when
            // Remove(i) shifts the list.
            for (int i = countOld - 1; i >= 0; i--)
            {
                BindIdentity newbindIden1 = GetObjectBindIdentity(bindMask, this[i] as BaseBusinessObject);
                // When creating ISObjects is allowed, empty key values are treated as wildcards in
                // the match.
                int identityIndex = FindIdentityEx(identities, newbindIden1, createISObjectsEnabled);
                if (identityIndex > -1 && countUpdatedItems < identities.Count)
                {
                    if (bModeUpdate)
                    {
                        BaseBusinessObject tbbo = (BaseBusinessObject)this[i];
                        tbbo.LoadFromXml((XmlElement)element.ChildNodes[identityIndex], exchConfigItem);
                    }
                    // A matched identity is cleared so the adding loop does not create it again.
                    identities[identityIndex] = null;

                    countUpdatedItems++;

                }
                else
                {
                    BaseBusinessObject tbbo = (BaseBusinessObject)this[i];
                    if (identityIndex != -1) identities[identityIndex] = null;
                    // Unmatched items are removed only in NORMAL mode and only when the item
                    // allows deletion; removal marks them for deletion in SaveCollection.
                    if (bModeAllOrNothing && tbbo.CanBeDeleted(true))
                    {
                        this.Remove(i);
                    }
                }
            }
#endregion
#region " Zde se přidávají nové objekty do kolekce "
            // Pokud není Delete mode
            bool isNotDeleteMode = (importMode != ExchConfigItem.EnumCollImportMode.ONLYUPDATE);

            for (int i = 0; i < identities.Count; i++)
            {
                // Identities cleared by the update loop were already handled.
                if (identities[i] == null) continue;
                // v módu create se nemusí vytvářet, pokud není odkaz v ID poli nebo v UniqueID
                if (identities[i].IsDeleted && !createISObjectsEnabled && !(exchConfigItem!=null && exchConfigItem.CreateNewEnabled))
                    continue;

                if (isNotDeleteMode)
                {
                    // One slot beyond the key columns is kept for the owner link set below.
                    PropertyInfo[] np = new PropertyInfo[bindMask.pInfos.Length + 1];


                    object[] nv = new object[bindMask.pInfos.Length + 1];
                    for (int k = 0; k < bindMask.pInfos.Length; k++)
                    {
                        #region " Doplnění odkazu na jméno "
                        bool objIsNewAndAllOk = (createISObjectsEnabled || (exchConfigItem != null && exchConfigItem.CreateNewEnabled));

                        object keyValue = identities[i].Values[k];
                        // A value marked as to-be-created is set through the associated object
                        // property, which gets an object built for the referenced item.
                        if (identities[i].IsInsertedValues[k])
                        {
                            np[k] = bindMask.pAssocInfos[k];
                            // A known external ID builds the referenced object by ID; for ISObject
                            // properties with a known type it is looked up and its ISObject taken.
                            if (!(keyValue == null || string.IsNullOrEmpty(keyValue as string)))
                            {
                                object[] objCons = new object[] { _BusinessCore, keyValue as string, _BusinessCore.UserSession.UserNest.IDNest, false };
                                PropertyInfo pK = bindMask.pAssocInfos[k];
                                if (pK.PropertyType == typeof(ISObject) && bindMask.ISObjectTypes[k] != 0)
                                {
                                    ISObjectType objType = _BusinessCore.GetISObjectType((int)bindMask.ISObjectTypes[k]);
                                    ISObjectBase oBase = _BusinessCore.GetISObjectByExternalID(objType, keyValue as string, false);
                                    nv[k] = oBase.ISObject;
                                }
                                else nv[k] = Activator.CreateInstance(bindMask.pAssocInfos[k].PropertyType, objCons);
                            }
                            else if (objIsNewAndAllOk)
                            {
                                ISObjectBase oBase = null;
                                // With an empty ID and creation allowed, a BindCollection gets the
                                // first chance to make the object; otherwise its (core)
                                // constructor is used.
                                if (this is BindCollection)
                                    oBase = (this as BindCollection).CreateISObjectBaseObject(bindMask.pAssocInfos[k].PropertyType);
                                if (oBase == null)
                                {
                                    object[] objCons = new object[] { _BusinessCore };
                                    oBase = Activator.CreateInstance(bindMask.pAssocInfos[k].PropertyType, objCons) as ISObjectBase;
                                }
                                nv[k] = oBase;
                            }
                            // A newly made referenced object is prefilled and then loaded from the
                            // child element named after the associated property.
                            if (nv[k] != null && nv[k] is ISObjectBase)
                            {
                                (nv[k] as ISObjectBase).PrefillValues();
                                XmlNode parentNode = element.ChildNodes[i];
                                XmlElement childElement = StaticFunctions.GetNodeEx(parentNode, bindMask.pAssocInfos[k].Name);
                                (nv[k] as ISObjectBase).LoadFromXml(childElement, true, true, exchConfigItem);

                            }
                        }
                        else
                        {
                            // Plain key values are set through the key property as read from the
                            // XML.
                            np[k] = bindMask.pInfos[k];
                            nv[k] = identities[i].Values[k];
                        }
                        #endregion
                    }

                    bool constrWithPI = false;
                    // Under an ISObject parent whose owner link is not the ISObject itself, an
                    // owner property of another type gets the parent's internal ID, found through
                    // the parent's ExternalID in the owner type's ID table.
                    if (this.ParentObject is ISObject && OwnerPropertyInParent.ToLower() != "isobject" && owner.ToLower() != "isobject")
                    {
                        MappedColumn mp = this.GetSubItemConfig().FindColumnByAssocProperty(owner);
                        PropertyInfo pK = subType.GetProperty(owner, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                        if (pK.PropertyType == typeof(ISObject))
                            constrWithPI = true;
                        else
                        {
                            PropertyInfo upPro = subType.GetProperty(mp.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                            System.Collections.Hashtable tbl = _BusinessCore.GetIDsForExternalID(pK.PropertyType.Name);
                            np[np.Length - 1] = upPro;
                            nv[np.Length - 1] = tbl[(ParentObject as ISObject).ExternalID];
                        }

                    }
                    else constrWithPI = true;

                    // Otherwise the owner property is set to the parent object itself.
                    if (constrWithPI)
                    {
                        PropertyInfo pK = subType.GetProperty(owner, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                        np[np.Length - 1] = pK;
                        nv[np.Length - 1] = ParentObject;
                    }
                    object[] constrParams = new object[] { _BusinessCore, np, nv };

                    // The new item gets the key values and owner link in its constructor, then the
                    // defaults and the full XML, and is added last.
                    BaseBusinessObject newbo = Activator.CreateInstance(subType, constrParams) as BaseBusinessObject;
                    if (defPropertyValues != null && defPropertyValues.Length > 0)
                    {
                        newbo.SetDefaultValues(defPropertyValues);
                    }
                    newbo.LoadFromXml((XmlElement)element.ChildNodes[i],exchConfigItem);
                    Add(newbo);
                }
            }
#endregion
        }

        private static ExchConfigItem.EnumCollImportMode getCollectionImportMode(XmlElement element, ExchConfigItem exchConfigItem)
        {
            // The collection's import mode in the config is the default; a CollectionImportMode
            // attribute on the element overrides it, and an unparsable attribute is ignored.
            ExchConfigItem.EnumCollImportMode importMode = ExchConfigItem.EnumCollImportMode.NORMAL;
            if (exchConfigItem != null)
                importMode = exchConfigItem.CollectionImportMode;
            string syncStr = StaticFunctions.GetAttributeValue(element, "CollectionImportMode");
            if (!string.IsNullOrEmpty(syncStr))
            {
                try
                {
                    importMode = (ExchConfigItem.EnumCollImportMode)StaticFunctions.ConvertToSystemType(syncStr.ToUpper(), typeof(ExchConfigItem.EnumCollImportMode));
                }
                catch (Exception) { }
            }
            return importMode;
        }

        public Type SubItemType
        {
            get
            {
                // Resolved once from the configured assembly and item type, then kept.
                if (_SubItemType == null)
                {
                    BusinessObjectConfig objCfg = GetSubItemConfig();
                    Assembly baseAssembly;
                    baseAssembly = Assembly.Load(objCfg.Assembly);
                    _SubItemType = baseAssembly.GetType(objCfg.ItemType);
                }

                return _SubItemType;
            }
        }

        public virtual void LoadFromXml(XmlElement element, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent, ExchConfigItem exchConfigItem,
            bool createISObjectsEnabled, DefaultPropertyValueAttribute[] defPropertyValues)
        {
            ISObjectBase bboTest;
            Type subType = null;

            // ISObjectBase sub-items are matched by UniqueID, other types by their key columns.
            if (IsISObjectBaseCollection(out subType))
                LoadISObjectEx(element, subType, OwnerPropertyInItem, ParentIdentity, OwnerPropertyInParent, exchConfigItem);
            else LoadBindobjectsEx(element, subType, OwnerPropertyInItem, ParentIdentity, OwnerPropertyInParent, exchConfigItem, createISObjectsEnabled, defPropertyValues);
        }

        internal void OnDeleteItem(int PrimaryKey, string AssocTable)
        {
            BusinessObjectConfig objCfg = this.GetSubItemConfig();
            // Only sub-items that reference the given table are affected; the others leave the
            // collection unchanged.
            MappedColumn[] aPk = BaseBusinessObject.IsAssociateObject(objCfg, AssocTable);
            List<int> deletedObjects = new List<int>();
            if (aPk.Length > 0)
            {
                int i;
                BaseBusinessObject bboItem;

                for (i = 0; i < this.Count; i++)
                {
                    bboItem = this[i] as BaseBusinessObject;
                    if (bboItem != null)
                    {
                        // Each item drops its reference to the deleted key; items left invalid are
                        // removed afterwards from the highest index down.
                        bboItem.OnDeleteObject(aPk, PrimaryKey);
                        if (bboItem.ObjectNotValid) deletedObjects.Add(i);
                    }
                }

                #region " Odebrání neplatných položek v kolekci "
                for (i = deletedObjects.Count - 1; i >= 0; i--)
                {
                    ClearItemFromMemoryAndList(deletedObjects[i]);
                }
                #endregion
            }

        }

        internal static void RemoveFromCacheBySubitemType(string SubItemType, BusinessCore Core)
        {
            string colltype = null;
            try
            {
                foreach (object item in Core.Config.Collections.Keys)
                {
                    // Every collection whose configured sub-item equals the name, ignoring case,
                    // gets all its cache entries removed under its lower-cased type key. Failures
                    // are logged, tagged with the last collection type and rethrown.
                    if (string.Equals(((BusinessCollectionConfig)Core.Config.Collections[item]).SubItem, SubItemType,
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        colltype = ((BusinessCollectionConfig)Core.Config.Collections[item]).ItemType;
                        Core.Cache.RemoveAllByObjectType(string.Format("$$__{0}__", colltype.ToLower()));
                    }
                }
            }
            catch (Exception exp)
            {
                Core.MicroCore.WriteError(exp, 1);
                exp.Data.Add("collType", colltype);
                throw;
            }
        }

        public static void RemoveFromCacheBySubitemTypes(Type[] itemTypes, BusinessCore Core)
        {
            List<string> colltypes = new List<string>();
            try
            {
                Hashtable ht = new Hashtable();
                string buffer;
                // Each type is added under its name as given, upper-cased and lower-cased. A Type
                // listed twice makes the first Add throw, which is logged and rethrown.
                foreach (Type itemType in itemTypes)
                {
                    buffer = itemType.ToString();
                    ht.Add(buffer, itemType);
                    buffer = itemType.ToString().ToUpper();
                    if(!ht.ContainsKey(buffer))
                    ht.Add(buffer, itemType);
                    buffer = itemType.ToString().ToLower();
                    if (!ht.ContainsKey(buffer))
                        ht.Add(buffer, itemType);
                }
                string colltype;
                foreach (object item in Core.Config.Collections.Keys)
                {
                    // The configured sub-item is upper-cased, so the upper-case entry is the one
                    // that matches.
                    buffer = ((BusinessCollectionConfig)Core.Config.Collections[item]).SubItem.ToUpper();
                    if (ht.ContainsKey(buffer))
                    {
                        colltype = string.Format("$$__{0}__", ((BusinessCollectionConfig)Core.Config.Collections[item]).ItemType);
                        colltypes.Add(colltype);
                    }
                }

                // All matching collection types are removed in a single cache call.
                Core.Cache.RemoveAllByObjectTypes(colltypes.ToArray());
            }
            catch (Exception exp)
            {
                Core.MicroCore.WriteError(exp, 1);
                exp.Data.Add("collType", colltypes.ToArray());
                throw;
            }
        }

        public bool OnlyShortDataRequired { get; set; }

        public int MaxRandomCount
        {
            get { return _maxRandomCount; }
            set { _maxRandomCount = value; }
        }

        public EnumCollectionCachingType CachingType { get; set; }

        public enum EnumCollectionCachingType { ObjectDataList = 0, ObjectAttributes = 1, ActionAndParam = 2 }

        public bool IsRandom
        {
            get
            {
                // Random when either the live DynSql or the view filter asks for a random count.
                return DynamicSql.RandomCount > 0 || ViewFilter.RandomCount > 0;
            }
        }

        BusinessObjectConfig GetItemObjectConfig()
        {
            BusinessCollectionConfig bcc = this.GetConfig();
            // Builds an assembly-qualified name "SubItem,Assembly" so Type.GetType can load the
            // type from the configured assembly.
            string val = bcc.SubItem + "," + bcc.Assembly;
            Type t = Type.GetType(val);
            return BaseBusinessObject.GetConfig(t, this.BusinessCore);
        }

        /// <summary>
        /// Copies changed column values from patch rows into this collection's raw rows, matching
        /// on the key column, and returns how many rows changed. With paging only the patch's page
        /// is visited; rows the patch asks to drop are then removed.
        /// </summary>
        internal int ApplyPatch(PatchCollection patchCollection, string PrimaryKeyName)
        {
            //Vrací počet aktualizovaných položek
            if (patchCollection.Count == 0) return 0;
            int cnt = 0;
            EnsureData();

            // The key column's index in the raw rows; the key name is matched in lower case.
            int keyidx = (int)_ObjectDataList.ColumnMapping[PrimaryKeyName.ToLower()];
            BusinessObjectConfig configA = GetItemObjectConfig();
            BusinessObjectConfig config1 = patchCollection.GetItemObjectConfig();
            BusinessObjectConfig config2 = config1;

            #region " Vybrání prvků ze stránkování "
            int startIndex = 0;
            int index = _ObjectDataList.Count - 1;

            // With paging, only rows of the patch's page are visited, using the same 1-based page
            // numbering.
            if (_PageSize > 0)
            {
                startIndex = GetFirstIndexOnPage(patchCollection.PageIndex);
                index = GetLastIndexOnPage(patchCollection.PageIndex);
            }
            List<int> remove = null;
            if (patchCollection.RemovingEnabled) remove = new List<int>();
            for (int row1 = startIndex; row1 <= index; row1++)
            {
                // Unloaded rows are skipped.
                if (((ArrayList)_ObjectDataList)[row1] == null) continue;
                MicroCore.BaseData data1 = (MicroCore.BaseData)((ArrayList)_ObjectDataList)[row1];
                int autoIncval = (int)((ArrayList)data1.Data)[keyidx];
                if (patchCollection.DataList.ContainsKey(autoIncval))
                {
                    MicroCore.BaseData data2 = patchCollection.DataList[autoIncval];
                    bool shouldCountChanged = false;
                    // Each table selected by the patch query gives the config whose columns are
                    // copied, plus the prefixes that locate those columns in each row.
                    foreach (PatchingSelectedTable pst in patchCollection.DynamicSql.SqlProcedure.QueryConfig.SelectedTables)
                    {
                        if (BusinessCore.Config.BusinessObjects[pst.ObjectType.ToUpper()] != null)
                            config2 = (BusinessObjectConfig)BusinessCore.Config.BusinessObjects[pst.ObjectType.ToUpper()];
                        else config2 = null;
                        System.Diagnostics.Debug.Assert(config2 != null, string.Format("invalid object type '{0}' specified in SqlQuery_Cfg for query '{1}'", pst.ObjectType, patchCollection.DynamicSql.SqlProcedure.QueryConfig.Name));
                        BusinessObjectConfig patchConfigA = configA;
                        string patchProperty1 = pst.PatchProperty;
                        string prefix1 = String.Empty;
                        string prefix2 = pst.Prefix;
                        string patchPropertyType = pst.PatchPropertyType;
                        // A patch property other than "this" sets the prefix from this query's
                        // mapped tables and may switch to that property's type config for the
                        // lookup.
                        if (!String.IsNullOrEmpty(patchProperty1) && patchProperty1 != "this")
                        {
                            prefix1 = getSqlPropertyPrefix(patchProperty1);
                            if (!string.IsNullOrEmpty(patchPropertyType))
                                patchConfigA = (BusinessObjectConfig)_BusinessCore.Config.BusinessObjects[patchPropertyType.ToUpper()];
                        }

                        foreach (MappedColumn mc1 in config2.MappedColumns)
                        {
                            string lowerColumnName1 = mc1.LProperty;
                            int propidx1 = BaseBusinessObject.GetAttributeColumnIndex(patchConfigA, data1.Data, prefix1, lowerColumnName1);
                            data2.Data.ColumnMapping = patchCollection.ColumnMapping;
                            int propidx2 = BaseBusinessObject.GetAttributeColumnIndex(config2, data2.Data, prefix2, lowerColumnName1);
                            // Columns missing on either side (index -1) and the key column itself
                            // are never overwritten.
                            if (propidx1 != -1 && propidx2 != -1 && propidx1 != keyidx)
                            {
                                if (((ArrayList)data1.Data)[propidx1] != ((ArrayList)data2.Data)[propidx2])
                                {
                                    ((ArrayList)data1.Data)[propidx1] = ((ArrayList)data2.Data)[propidx2];
                                    shouldCountChanged = true;
                                }
                            }
                        }
                    }

                    // A row counts once however many of its columns changed, and only changed rows
                    // are checked for removal.
                    if (shouldCountChanged)
                    {
                        cnt++;
                        if (patchCollection.RemovingEnabled)
                        {
                            if (patchCollection.NeedRemoveRow(data2))
                            {
                                remove.Add(row1);
                            }
                        }
                    }
                }
            }
            if (remove != null)
            {
                int index2;
                // Removing from the highest index down keeps the stored indices valid; a built
                // list entry removed with it sets IsCountChangedByPatch.
                for (int i = remove.Count - 1; i >= 0; i--)
                {
                    index2 = remove[i];
                    _ObjectDataList.RemoveAt(index2);
                    if (List != null && List.Count > index2)
                    {
                        List.RemoveAt(index2);
                        IsCountChangedByPatch = true;
                    }
                }
            }
            #endregion
            return cnt;
        }

        private string getSqlPropertyPrefix(string property)
        {
            // Returns the prefix of the mapped table, in this collection's current query, whose
            // property matches ignoring case, or an empty string.
            string pLower = property.ToLower();
            BusinessCollectionConfig bcc = GetConfig();
            CollectionSqlQuery csq = bcc.GetSqlQuery(this.DynamicSql.SqlProcedure.QueryConfig.Name);
            
            foreach (MappedTable mt in csq.MappedTables)
            {
                if (mt.LProperty == pLower) return mt.Prefix;
            }
            return string.Empty;
        }

        public void AddPatchCollection(PatchCollection patchCollection)
        {
            if (this._patchCollections == null)
                _patchCollections = new List<PatchCollection>();
            // Patches are applied in the order added.
            _patchCollections.Add(patchCollection);
        }

        public BaseBusinessObjectList GetItems()
        {
            // Builds every item, loading all pages.
            BaseBusinessObjectList lst = new BaseBusinessObjectList();
            for (int i = 0; i < this.Count; i++)
            {
                lst.Add(this[i] as BaseBusinessObject);
            }
            return lst;
        }

        public void Remove(BaseBusinessObjectList list)
        {
            // Each item goes through Remove(item), so stored ones are marked for deletion.
            foreach (BaseBusinessObject bbo in list)
                this.Remove(bbo);
        }

        #region " Static methods "
        /// <summary>
        /// Získání pouze jednoho řádku hodnot z databáze bez dalších doplňujících polí. Výsledek se ukládá do cache.
        /// </summary>
        /// <param name="core">objekt</param>
        /// <param name="queryName">Jméno dotazu, z něhož se řádek načítá</param>
        /// <param name="filterRoot">Kondice</param>
        /// <param name="paramsFilterRoot">Parametry kondice</param>
        /// <param name="parentObject">Rodič této kolekce</param>
        /// <returns>Pole s hodnotami prvního řádku výsledku</returns>
        public static ArrayList GetOneRowValuesByQuery(BusinessCore core, string queryName, FilterRoot filterRoot, FilterRoot paramsFilterRoot, BaseBusinessObject parentObject)
        {
            // Runs the query with only its filters and no extra fields, and returns the first
            // row's values. The values are cached under the query name and procedure hash for 60
            // minutes; a query with no rows caches an empty list.
            SqlReadQueryConfig readQueryConfig = core.Config.GetSqlQuery(queryName);
            FilterRoot filter1 = null;
            FilterRoot pfilter1 = null;
            if (filterRoot != null)
                filter1 = filterRoot.Copy();
            else filter1 = new FilterRoot();
            if (paramsFilterRoot != null)
                pfilter1 = paramsFilterRoot.Copy();
            else pfilter1 = new FilterRoot();
            SqlProcedure sqlProcedure = new SqlProcedure(filter1, pfilter1, new OrderingSet(), readQueryConfig, new MappedTableList(), core.UserSession.IDAccount);
            sqlProcedure.SelectedFields = new SelectedFields();
            // The parent's key becomes the owner ID of the query.
            if (parentObject != null)
                sqlProcedure.OwnerID = parentObject.PrimaryKey;
            DataList dataList = new DataList();
            ArrayList ret = null;
            object val = core.Cache.Get(queryName, sqlProcedure.ToHash(), 0, 0, 0, 0, 0);
            if (val != null && val is ArrayList)
            {
                ret = val as ArrayList;
            }
            else
            {
                ret = new ArrayList();
                core.MicroCore.Bases.BaseModule.ExecuteQuery(sqlProcedure, ref dataList);
                if (dataList.Count > 0)
                {
                    for (int colIndex = 0; colIndex < dataList[0].Data.Count; colIndex++)
                    {
                        ret.Add(((ArrayList)dataList[0].Data)[colIndex]);
                    }
                }
                core.Cache.Add(queryName, sqlProcedure.ToHash(), ret, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(60));
            }
            return ret;
        }

        public static bool Equals(BasicCollection coll1, BasicCollection coll2)
        {
            // Null on either side gives false.
            if (coll1 == null || coll2 == null) return false;

            if (coll1.GetType() == coll2.GetType())
            {
                // Same type and same count are required; then every key in the second collection's
                // page 1 must be among the first's.
                if (coll1.Count != coll2.Count) return false;
                int[] keys1 = coll1.GetPrimaryKeys(1);
                Dictionary<int, bool> ht1 = new Dictionary<int, bool>();
                foreach (int key in keys1) ht1.Add(key, true);
                int[] keys2 = coll2.GetPrimaryKeys(1);
                foreach (int key in keys2) if (!ht1.ContainsKey(key)) return false;
                return true;
            }

            return false;
        }

        #endregion
        /// <summary>
        /// Provede odebrání položek kolekce nad indexem <paramref name="index"/>
        /// </summary>
        public void RemoveItemsAbove(int index)
        {
            // Keeps indices 0 to index: with index 2 and five items, items 4 and 3 are removed and
            // marked for deletion.
            for (int i = this.Count - 1; i > index; i--)
                this.RemoveAt(i);
        }

        /// <summary>
        /// Testuje jestli je položka na indexu <paramref name="index"/> instanciována
        /// </summary>
        public bool IsObjectInstantiated(int index)
        {
            // Throws for an index out of range; otherwise reports whether the slot is built,
            // without loading it.
            if (index > Count - 1 || index < 0)
            {
                throw new EInvalidItemInCollection("Invalid item in collection " + this.GetType().Name +
                    " requested.\nindex = " + index.ToString() + ", Count = " +
                    Count + ", List.Count = " + List.Count + ", _ObjectDataList.Count = " + _ObjectDataList.Count);
            }
            return !(List[index] == null);
        }
        /// <summary>
        /// Set by ApplyPatch when it removes entries from the object list.
        /// </summary>
        public bool IsCountChangedByPatch { get; set; }

        public bool HasPatch
        {
            get
            {
                if (_patchCollections != null && _patchCollections.Count > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Latest of the first and last invalidation times over all patches; it iterates the patch
        /// list, so use it only when HasPatch is true.
        /// </summary>
        public DateTime MaxPatchInvalidationTime
        {
            get {
                DateTime ret = DateTime.MinValue;
                foreach (PatchCollection pc in _patchCollections)
                {
                    if (pc.FirstInvalidationTime > ret) ret = pc.FirstInvalidationTime;
                    if (pc.LastInvalidationTime > ret) ret = pc.LastInvalidationTime;
                }
                return ret;
            }
        }

        #region " Filter Condition Methods "

        protected bool getBoolFilterCondition(string constraintName)
        {
            // True when DynamicSql's filter holds the constraint with operator "=" and value 1.
            BusinessConfig.WhereConstraint constraint = new BusinessConfig.WhereConstraint();
            constraint.Constraint = constraintName;
            constraint.Operator = "=";
            WhereFilterValue wfv = DynamicSql.FilterRoot.FindExactWhereValue(constraint, 1);
            return !(wfv == null);
        }

        /// <summary>
        /// Nastaví booleovskou hodnotu 1 nebo odebere filter v rámci dané kolekce
        /// </summary>
        /// <param name="constraintName"></param>
        /// <param name="value"></param>
        public void setBoolFilterCondition(string constraintName, bool value)
        {
            // True sets the condition to 1; false removes it instead of setting 0.
            if (value)
                setBoolFilterConditionNullable(constraintName, value);
            else setBoolFilterConditionNullable(constraintName, null);
        }

        /// <summary>
        /// A value of true sets 1, false sets 0, and null removes the condition. An existing
        /// ViewFilter entry is updated or removed; a missing one is created in both filters from
        /// the configured constraint, which must exist.
        /// </summary>
        public void setBoolFilterConditionNullable(string constraintName, bool? value)
        {
            WhereFilterValue wfv = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.ISEQUAL);
            int valNum = 1;
            if (value.HasValue && !value.Value) valNum = 0;
            if (wfv != null)
            {
                if (!value.HasValue)
                    ViewFilter.FilterRoot.RemoveFilterValue(wfv);
                else wfv.Value = valNum;
            }
            else
            {
                if (value.HasValue)
                {
                    ConstraintDef constraintDef = _BusinessCore.Config.GetConstraint(constraintName);
                    if (constraintDef == null) throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
                    wfv = ViewFilter.FilterRoot.AddFilterValue(constraintDef);
                    wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv.Value = valNum;

                    wfv = DynamicSql.FilterRoot.AddFilterValue(constraintDef);
                    wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv.Value = valNum;
                }
            }
            // Null also removes the ISEQUAL entry from DynamicSql.
            if (!value.HasValue)
            {
                wfv = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.ISEQUAL);
                if (wfv != null) DynamicSql.FilterRoot.RemoveFilterValue(wfv);
            }

        }

        /// <summary>
        /// Provede nastavení řazení podle dané konstanty
        /// </summary>
        /// <param name="constraintName">řazená konstanta</param>
        /// <param name="descending">ascending/descending</param>
        public void setOrdering(string constraintName, bool descending)
        {
            // Both filters get the same single Ordering instance, replacing any earlier ordering.
            ViewFilter.Ordering.Clear();
            DynamicSql.Ordering.Clear();
            ConstraintDef constraintDef = _BusinessCore.Config.GetConstraint(constraintName);
            if (constraintDef == null) throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
            Ordering orderBy = new Ordering(constraintDef);
            orderBy.IsDesc = descending;
            ViewFilter.Ordering.Add(orderBy);
            DynamicSql.Ordering.Add(orderBy);
        }

        public void addOrdering(string constraintName, bool descending)
        {
            // Appends to the existing ordering in both filters; an unknown constraint throws
            // EConfigMissing.
            ConstraintDef constraintDef = _BusinessCore.Config.GetConstraint(constraintName);
            if (constraintDef == null) throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
            Ordering orderBy = new Ordering(constraintDef);
            orderBy.IsDesc = descending;
            ViewFilter.Ordering.Add(orderBy);
            DynamicSql.Ordering.Add(orderBy);
        }

        /// <summary>
        /// Odstranění konstanty, která je aplikována na pohled ViewFilter a na SqlProcedure DynamicSql
        /// </summary>
        /// <param name="constraintName"></param>
        public void removeFilterCondition(string constraintName)
        {
            // Removes the ISEQUAL entry or, if none, the ISNULL entry, once in each filter.
            WhereFilterValue wfv = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.ISEQUAL);
            if (wfv == null) wfv = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.ISNULL);
            if (wfv != null)
            {
                ViewFilter.FilterRoot.RemoveFilterValue(wfv);
            }
            wfv = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.ISEQUAL);
            if (wfv == null) wfv = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.ISNULL);
            if (wfv != null)
            {
                DynamicSql.FilterRoot.RemoveFilterValue(wfv);
            }
        }

        /// <summary>
        /// Odstranění konstanty, která je aplikována na pohled ViewFilter a na SqlProcedure DynamicSql
        /// </summary>
        /// <param name="constraintName"></param>
        /// <param name="op">operátor, se kterým je konstanta aplikována</param>
        public void removeFilterCondition(string constraintName, EnumCompareOperator op)
        {
            // Removes only the entry applied with the given operator, in both filters.
            WhereFilterValue wfv = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, op);
            if (wfv != null)
            {
                ViewFilter.FilterRoot.RemoveFilterValue(wfv);
            }
            wfv = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, op);
            if (wfv != null)
            {
                DynamicSql.FilterRoot.RemoveFilterValue(wfv);
            }
        }

        /// <summary>
        /// Nastavení konstanty, která je aplikována na pohled ViewFilter i na SqlProcedure DynamicSql
        /// </summary>        
        public void setFilterCondition(string constraintName, object value)
        {
            setFilterCondition(constraintName, value, EnumCompareOperator.ISEQUAL);
        }

        /// <summary>
        /// Applies the same change to ViewFilter and DynamicSql. A null value becomes an ISNULL
        /// test; an existing entry under the operator or ISNULL is switched in place, and a missing
        /// one is created. Setting "Sale" to null and then to 1 first gives ISNULL, then ISEQUAL 1.
        /// </summary>
        public void setFilterCondition(string constraintName, object value, EnumCompareOperator notNullOperator)
        {
            WhereFilterValue wfv = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, notNullOperator);
            if (wfv == null) wfv = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.ISNULL);
            if (wfv != null)
            {
                if (value == null)
                {
                    wfv.Value = null;
                    wfv.CompareOperator = EnumCompareOperator.ISNULL;
                }
                else
                {
                    wfv.CompareOperator = notNullOperator;
                    wfv.Value = value;
                }
            }
            else
            {
                EnumCompareOperator op = notNullOperator;
                if (value == null) op = EnumCompareOperator.ISNULL;
                // A constraint missing from the config throws EConfigMissing.
                ConstraintDef constraintDef = _BusinessCore.Config.GetConstraint(constraintName);
                if (constraintDef == null) throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
                wfv = ViewFilter.FilterRoot.AddFilterValue(constraintDef);
                wfv.CompareOperator = op;
                wfv.Value = value;
            }
            wfv = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, notNullOperator);
            if (wfv == null) wfv = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.ISNULL);
            if (wfv != null)
            {
                if (value == null)
                {
                    wfv.Value = null;
                    wfv.CompareOperator = EnumCompareOperator.ISNULL;
                }
                else
                {
                    wfv.CompareOperator = notNullOperator;
                    wfv.Value = value;
                }
            }
            else
            {
                EnumCompareOperator op = notNullOperator;
                if (value == null) op = EnumCompareOperator.ISNULL;
                ConstraintDef constraintDef = _BusinessCore.Config.GetConstraint(constraintName);
                if (constraintDef == null) throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));

                wfv = DynamicSql.FilterRoot.AddFilterValue(constraintDef);
                wfv.CompareOperator = op;
                wfv.Value = value;
            }
        }

        internal void setOrFilterCondition(string constraintName1, string constraintName2, object value)
        {
            setOrFilterCondition(constraintName1, constraintName2, null, value);
        }

        /// <summary>
        /// Adds an OR group in which two or three constraints must equal the value, in both
        /// filters. When the first two are already in ViewFilter, a null value removes their group
        /// from ViewFilter and any other value updates them there.
        /// </summary>
        internal void setOrFilterCondition(string constraintName1, string constraintName2, string constraintName3, object value)
        {
            WhereFilterValue wfv1, wfv2;
            WhereFilterValue wfv3 = null;
            wfv1 = ViewFilter.FilterRoot.IsAppliedConstr(constraintName1, EnumCompareOperator.ISEQUAL);
            wfv2 = ViewFilter.FilterRoot.IsAppliedConstr(constraintName2, EnumCompareOperator.ISEQUAL);
            if(!string.IsNullOrEmpty(constraintName3))
                 wfv3 = ViewFilter.FilterRoot.IsAppliedConstr(constraintName3, EnumCompareOperator.ISEQUAL);
            if (wfv1 != null && wfv2 != null)
            {
                if (value == null) ViewFilter.FilterRoot.RemoveFilterOperator(wfv1.Parent);
                else
                {
                    wfv1.Value = value;
                    wfv2.Value = value;
                    if (wfv3 != null) wfv3.Value = value;
                }
            }
            else
            {
                if (value != null)
                {
                    FilterBindOperator newBindOperator1 = ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
                    FilterBindOperator newBindOperator2 = DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
                    ConstraintDef constraintDef = _BusinessCore.Config.GetConstraint(constraintName1);
                    if (constraintDef == null) throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName1));
                    wfv1 = newBindOperator1.AddFilterValue(constraintDef);
                    wfv1.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv1.Value = value;
                    wfv1 = newBindOperator2.AddFilterValue(constraintDef);
                    wfv1.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv1.Value = value;

                    constraintDef = _BusinessCore.Config.GetConstraint(constraintName2);
                    if (constraintDef == null) throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName2));
                    wfv2 = newBindOperator1.AddFilterValue(constraintDef);
                    wfv2.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv2.Value = value;
                    wfv2 = newBindOperator2.AddFilterValue(constraintDef);
                    wfv2.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv2.Value = value;

                    if (!string.IsNullOrEmpty(constraintName3))
                    {
                        constraintDef = _BusinessCore.Config.GetConstraint(constraintName3);
                        if (constraintDef == null) throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName3));
                        wfv3 = newBindOperator1.AddFilterValue(constraintDef);
                        wfv3.CompareOperator = EnumCompareOperator.ISEQUAL;
                        wfv3.Value = value;
                        wfv3 = newBindOperator2.AddFilterValue(constraintDef);
                        wfv3.CompareOperator = EnumCompareOperator.ISEQUAL;
                        wfv3.Value = value;
                    }
                }
            }
        }

        #endregion
        internal void RestoreSaveStates(bool resetParentPrimaryKey)
        {
            // Only built items are restored; unloaded slots have no state to reset.
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i] != null && List[i] is BaseBusinessObject)
                {
                    BaseBusinessObject bbo = (List[i] as BaseBusinessObject);
                    bbo.RestoreSaveState();
                    if (resetParentPrimaryKey)
                    {
                        bbo.ResetParentPrimaryKey(this.ParentObject);
                    }
                }
            }
        }
        internal void CleanInnerObjectsList()
        {
            // Only built items are cleaned.
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i] != null && List[i] is BaseBusinessObject)
                {
                    BaseBusinessObject bbo = (List[i] as BaseBusinessObject);
                    bbo.CleanInnerObjectsList();
                }
            }
        }

        public virtual bool IsCombinedPropertyKeyQueryEnabled
        {
            get
            {
                // Support is checked first, then the app setting, and only then the count range,
                // whose maximum may need a cache or database lookup.
                return this.IsCombinedPropertyKeySupported()
                    && this.getIsCombinedPropertyKeyEnabled()
                    && this.getCanUseCombinedPropertyKey();
            }
        }

        public bool Debugging { get;set;}

        /// <summary>
        /// Copied into DynamicSql before each read; with combined keys it also adds a CountOnly
        /// condition.
        /// </summary>
        public bool CountOnly { get; set; }

        internal bool RemovingFromCacheDisabled()
        {
            return _removingFromCacheDisabled;
        }

        #region " Třídy "
        /// <summary>
        /// Třída určená k seskupování všech indexů k danému ID
        /// </summary>
        private class TreeIndexes
        {
            /// <summary>
            /// Setting PropertyName resets the cached lower-case form.
            /// </summary>
            string _PropertyName;
            string _lPropertyName;
            /// <summary>
            /// Reprezentuje jméno vlastnosti podle které máme indexovat
            /// </summary>
            public string PropertyName
            {
                get { return _PropertyName; }
                set
                {
                    _PropertyName = value;
                    _lPropertyName = null;
                }
            }

            public string LPropertyName
            { 
                get
                {
                    // Lower-cased lazily and kept until PropertyName changes.
                    if (_lPropertyName == null) _lPropertyName = _PropertyName.ToLower();
                    return _lPropertyName;
                }
            }

            /// <summary>
            /// Indexy položek podle hodnoty rodiče
            /// </summary>
            public Hashtable Indexes
            {
                get { return _Indexes; }
                set { _Indexes = value; }
            }
            /// <summary>
            /// Maps a parent key to an ArrayList of row positions, replaced by an int array on its
            /// first lookup in GetIndexArray.
            /// </summary>
            Hashtable _Indexes = new Hashtable();
        }

        /// <summary>
        /// EventArgs pro <see cref="BasicCollection.AssignItems">BasicCollection.AssignItems</see>
        /// </summary>
        public class AssignItemsEventArgs : EventArgs
        {
            int _ActiveIndex;

            /// <summary>
            /// Dohvat aktivního indexu (při načítání prvků do kolekce)
            /// </summary>
            public int ActiveIndex
            {
                get { return _ActiveIndex; }
                set { _ActiveIndex = value; }
            }
        }

        /// <summary>
        /// Identita pro import prvků do kolekce
        /// </summary>
        private class BindIdentity
        {
            private BusinessCore _Core;
            private BasicCollection _Collection;
            public BindMask bindMask;
            /// <summary>
            /// Key values in the same order as the mask columns; IsInsertedValues marks values that
            /// stand for objects still to be created.
            /// </summary>
            public object[] Values;
            public bool[] IsInsertedValues;
            public BindIdentity(BusinessCore Core, BasicCollection Collection)
            {
                _Core = Core;
                _Collection = Collection;
            }

            public bool Compare(object[] cValues)
            {
                return Compare(cValues, false);
            }

            /// <summary>
            /// With emptyAllowed, positions where either side is null are skipped: {5, null}
            /// matches {5, 9}. A Guid on the other side turns a string value into a Guid in place
            /// before comparing.
            /// </summary>
            public bool Compare(object[] cValues, bool emptyAllowed)
            {
                for (int i = 0; i < Values.Length; i++)
                {
                    if (!emptyAllowed || (cValues[i] != null && Values[i] != null))
                    {
                        if (cValues[i] is Guid && Values[i] is string)
                            Values[i] = new Guid(Values[i].ToString());
                        if (!Values[i].Equals(cValues[i])) return false;
                    }
                }
                return true;
            }

            public bool IsDeleted;

            public void LoadObjectValues(BaseBusinessObject baseobject)
            {
                // Both arrays follow the mask, and no value is marked as to-be-created.
                this.Values = new object[this.bindMask.pInfos.Length];
                IsInsertedValues = new bool[this.bindMask.pInfos.Length];
                for (int i = 0; i < this.bindMask.pInfos.Length; i++)
                    Values[i] = bindMask.pInfos[i].GetValue(baseobject, null);
            }
            /// <summary>
            /// Reads the key values of one XML item and returns whether a new item may be created
            /// from it. Foreign keys are resolved from the referenced element's UniqueID to an
            /// internal ID; plain keys are parsed from element text.
            /// </summary>
            public bool LoadValues(XmlNode element, BusinessCore businessCore, bool createISObjectsEnabled, DefaultPropertyValueAttribute[] defPropertyValues)
            {
                if (element.NodeType == XmlNodeType.Comment) return true;

                bool createEnabled = true;
                Values = new object[this.bindMask.pInfos.Length];
                IsInsertedValues = new bool[this.bindMask.pInfos.Length];
                for (int idx = 0; idx < this.bindMask.pInfos.Length; idx++)
                {
                    PropertyInfo info = this.bindMask.pInfos[idx];
                    if (this.bindMask.mpC[idx].AssocPropertyByForeignKey != string.Empty)
                    {
                        //Pokud hledaný child node není null, pak vezme UniqueID Assoc elementu
                        XmlNode assocNode = StaticFunctions.GetNode(element, this.bindMask.mpC[idx].AssocPropertyByForeignKey);
                        string iden;
                        if (assocNode == null)
                        {
                            iden = null;
                            if (iden == null)
                            {
                                // A missing reference element is resolved by the collection's
                                // hook, else null for a nullable key, else EExchangeItemMissing is
                                // thrown.
                                if (_Collection.IsSpecialAssociateUniqueIDForExchange(this.bindMask.mpC[idx].AssocPropertyByForeignKey, element, ref iden))
                                {
                                    Values[idx] = iden;
                                }
                                else if (this.bindMask.mpC[idx].IsNullableKey) Values[idx] = null;
                                else throw new EExchangeItemMissing(this.bindMask.mpC[idx].AssocPropertyByForeignKey + " not exist in Xml. Not found in collection " + element.Name + "!");
                            }
                        }
                        else iden = StaticFunctions.GetAttributeValue(assocNode, "UniqueID", string.Empty);
                        if (iden != null)
                        {
                            Hashtable info2;
                            // Ordinary associations use the ID table of their property type;
                            // ISObject links use the table for their object type, taken from the
                            // mask or the element's ISObjectType attribute.
                            if (this.bindMask.pAssocInfos[idx].PropertyType != typeof(ISObject))
                                info2 = businessCore.GetIDsForExternalID(this.bindMask.pAssocInfos[idx].PropertyType.Name);
                            else
                            {
                                ISObjectTypeEnum objType = this.bindMask.ISObjectTypes[idx];
                                if (objType == 0)
                                {
                                    string val = StaticFunctions.GetAttributeValue(assocNode, "ISObjectType");
                                    if (!string.IsNullOrEmpty(val))
                                        objType = (ISObjectTypeEnum)StaticFunctions.ConvertToSystemType(val, typeof(ISObjectTypeEnum));
                                }
                                info2 = businessCore.GetISObjectIDsForExternalID(objType);
                            }
                            // A known external ID is replaced by the internal ID.
                            if (info2.ContainsKey(iden))
                            {
                                Values[idx] = info2[iden];
                            }
                            else
                            {
                                Values[idx] = null;
                                // An empty ID or a reference element without children leaves the
                                // value null; it counts as to-be-created only when the element has
                                // children, and creation stays enabled only if allowed and
                                // children exist.
                                if (assocNode != null && assocNode.ChildNodes.Count == 0 || string.IsNullOrEmpty(iden))
                                {
                                    createEnabled = createISObjectsEnabled && (assocNode.ChildNodes.Count > 0);
                                    IsInsertedValues[idx] = (assocNode.ChildNodes.Count > 0);
                                }
                                else
                                {
                                    // A non-empty unknown ID is kept as a string and marked for
                                    // creation from the element's content.
                                    Values[idx] = iden;
                                    IsInsertedValues[idx] = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A configured default is used first; the XML value replaces it when the
                        // element is present.
                        object defValue = GetDefaultValue(defPropertyValues, info.Name);
                        if (defValue != null) Values[idx] = defValue;

                        // The collection's hook may supply the value; otherwise the element text
                        // is parsed to the property's type.
                        if (!_Collection.IsSpecialUniqueIDForExchange(bindMask.mpC[idx].Property, element, ref Values[idx]))
                        {
                            XmlNode xnode = StaticFunctions.GetNode(element, this.bindMask.mpC[idx].Property);
                            // The property element may be missing only when a default exists.
                            if (xnode == null && defValue == null)
                                throw new EExchangeItemMissing("Property '" + this.bindMask.mpC[idx].Property + "' of object '" + element.Name + "' not found in Xml!");
                            Values[idx] = xnode == null ? Values[idx] : 
                                XmlFormatter.Parse(xnode.InnerText, this.bindMask.pInfos[idx].PropertyType);
                            // Guid keys given as non-empty strings are converted so they compare
                            // with stored Guids.
                            if (this.bindMask.pInfos[idx].PropertyType == typeof(Guid) && Values[idx] != null && Values[idx] is string && Values[idx].ToString()!=string.Empty)
                                Values[idx] = new Guid(Values[idx].ToString());
                            // A null plain key means no new item can be created from this element.
                            if (Values[idx] == null) createEnabled = false;
                        }
                    }
                }
                return createEnabled;
            }
            /// <summary>
            /// Returns the value of the first default whose property name matches, ignoring case,
            /// or null.
            /// </summary>
            private static object GetDefaultValue(DefaultPropertyValueAttribute[] defPropertyValues, string propertyName)
            {
                object ret = null;
                DefaultPropertyValueAttribute[] found = null;
                if (defPropertyValues != null && defPropertyValues.Length > 0)
                {
                    foreach (DefaultPropertyValueAttribute d in defPropertyValues)
                    {
                        if (string.Compare(d.PropertyName, propertyName, true) == 0)
                        {
                            ret = d.Value;
                            break;
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Maska pro import prvků do kolekce
        /// </summary>
        private class BindMask
        {
            public List<MappedColumn> mpC = new List<MappedColumn>();
            public PropertyInfo[] pInfos;
            public PropertyInfo[] pAssocInfos;
            public ISObjectTypeEnum[] ISObjectTypes;
        }

        private struct BindPropIdentity
        {
            public string Property;
            public string AssocProperty;
        }
        #endregion
    }
}
