/*
 * Decides whether a picture file name is also used by another non-deleted product or level, and
 * precomputes category-tree discounts for the guest account. LevelPictureAmbiguityInfo loads a
 * cache on its first query, and the shape of that cache depends on how many shared names exist: no
 * table at all, exact names with their sharing counts, or only one- and two-character prefixes
 * that gate an exact database check. If loading fails, every later query goes straight to the
 * database, and load progress and errors are recorded as status entries. TreeStructure.Init must
 * run before getTreeDiscounts or AreTreeDiscounts are used. It builds parent and child maps of all
 * levels, gathers guest and guest-role discounts attached to levels, and pushes them down from the
 * root, so a level without discounts of its own inherits a copy of its parent's.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Modules;
using System.Web.Configuration;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using PriceModule = Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
public partial class BusinessCore 
{
    /// <summary>
    /// Status values carried by CombinedPropertiesRecalculationResult.Status; UNKNOWN is that
    /// field's starting value.
    /// </summary>
    public enum CombinedPropertiesRecalculationStatusEnum { UNKNOWN, SUCCESS, ALREADYFINISHED, DISABLEDSTART, DISABLEDREPEAT, TIMEOUT, ERROR }
    public enum CombinedPropertiesRecalculationPhaseEnum { NONE, INIT, FIRST, SECOND, LAST }

    private partial class ProductPictureAmbiguityInfo
    {
        /// <summary>
        /// Lowercases the name, loads the cache on the first call and answers from it. Once a load
        /// has failed, each call runs the database check instead.
        /// </summary>
        public bool IsAmbiguous(string fileName, int IDProduct)
        {
            fileName = fileName.ToLower();

            if (!_loaded && !_error) Load();

            if (!_error)
            {
                // With no shared names at all nothing can be ambiguous, so no lookup or query is
                // done.
                if (_allDuplicityCount == 0) return false;
                else if (_allFilesLoaded)
                {
                    // Full-table mode: each positive lookup decrements the stored count, and the
                    // call that brings it to zero answers false. A count of 3 gives true, true,
                    // then false on the third call.
                    bool isduplicity = _table.ContainsKey(fileName);
                    if (isduplicity)
                    {
                        int count = _table[fileName];
                        count--;
                        _table[fileName] = count;
                        if (count == 0) isduplicity = false;//je to posledni z duplicit
                    }
                    else { }

                    return isduplicity;
                }
                else
                {
                    // Prefix mode: only the name's first character and first two characters are
                    // looked up. A miss returns false without a query; a hit only means the exact
                    // database check is worth running.
                    if (_table.ContainsKey(fileName[0] + ""))
                    {
                        // A one-character name has no two-character prefix, so its first character
                        // alone decides.
                        if (fileName.Length == 1 || _table.ContainsKey(fileName.Substring(0, 2)))
                        {   //v _table je prefix stejnej jako hledanej soubor
                            bool isduplicity = getExistsPictureInAnotherProduct(fileName, IDProduct);
                            return isduplicity;
                        }
                    }
                    return false;
                }
            }
            else
            {//error
                bool isduplicity = getExistsPictureInAnotherProduct(fileName, IDProduct);
                return isduplicity;
            }
        }

        private bool getExistsPictureInAnotherProduct(string fileName, int IDProduct)
        {
            // Replace swaps every occurrence of strPicture in the text, including the parameter
            // name, for the configured column. That is why the parameter is named "@" plus that
            // column.
            string sql = @"select CASE WHEN EXISTS (Select * from Product INNER JOIN ISObject ON Product.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 
 WHERE Product.strPicture = @strPicture  and Product.intIDProduct != @intIDProduct) THEN 1 ELSE 0 END";
            object res= _dbEngine.ExecuteScalar(CommandType.Text, 
                 sql.Replace ("strPicture", _pictField)
                , new SqlParameter("@" + _pictField, fileName), new SqlParameter("@intIDProduct", IDProduct));
            // EXISTS yields 1 or 0; a null result is treated as not found.
            if (res != null)
            {
                int i = Convert.ToInt32(res);
                return i == 1;
            }
            return false;
        }

    }

        /// <summary>
        /// Per-column cache answering whether a level picture name is also used by another
        /// non-deleted level. One instance serves one picture column and loads lazily on the first
        /// IsAmbiguous call.
        /// </summary>
        public class LevelPictureAmbiguityInfo
        {
            private DBEngine _dbEngine = null;
            private string _pictField = null;
            private bool _loaded = false;
            private bool _error = false;
            private bool _allFilesLoaded = false;
            /// <summary>
            /// Stays -1 until Load reads the count. A value of 0 makes every cached lookup answer
            /// false at once.
            /// </summary>
            private int _allDuplicityCount = -1;
            /// <summary>
            /// Holds either exact lowercase names mapped to the number of levels sharing them, or
            /// one- and two-character prefixes of shared names, depending on _allFilesLoaded. Keys
            /// compare case-insensitively.
            /// </summary>
            private Dictionary<string, int> _table = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
            /// <summary>
            /// Read from the FileRemover.CheckEachFile app setting. When on, cached "not ambiguous"
            /// answers are re-verified against the database.
            /// </summary>
            private bool _checkEachFile = false;

            public LevelPictureAmbiguityInfo(DBEngine dbEngine, EnumProductPicture pictureType)
            {
                _dbEngine = dbEngine;
                _pictField = getPictField(pictureType);
                if (WebConfigurationManager.AppSettings["FileRemover.CheckEachFile"] != null)
                {
                    string val = WebConfigurationManager.AppSettings["FileRemover.CheckEachFile"];
                    if (!String.IsNullOrEmpty(val))
                        _checkEachFile = val == "1" || val.ToLower() == "true";
                }
            }
            /// <summary>
            /// Maps the picture kind to the column name substituted into the SQL text. All six enum
            /// members are mapped, so only a value cast from outside the enum throws
            /// NotImplementedException.
            /// </summary>
            private static string getPictField(EnumProductPicture pictureType)
            {
                string pictField = string.Empty;
                switch (pictureType)
                {
                    case EnumProductPicture.AUTOPICTURE:
                        pictField = "strAutoPicture";
                        break;
                    case EnumProductPicture.PICTURE:
                        pictField = "strPicture";
                        break;
                    case EnumProductPicture.PICTUREID:
                        pictField = "strIDPicture";
                        break;
                    case EnumProductPicture.THUMBNAIL:
                        pictField = "strThumbnail";
                        break;
                    case EnumProductPicture.AUTOTHUMBNAIL:
                        pictField = "strAutoThumbnail";
                        break;
                    case EnumProductPicture.THUMBNAILID:
                        pictField = "strIDThumbnail";
                        break;
                    default:
                        throw new NotImplementedException();
                }
                return pictField;
            }
            /// <summary>
            /// Chooses the cache shape from the number of distinct shared names: 0 stores nothing,
            /// 1 to 499 loads every shared name with its level count, and 500 or more, or a null
            /// count, loads only prefixes. Any exception is logged, written as status and sets
            /// _error, so later lookups query the database each time.
            /// </summary>
            public void Load()
            {
                try
                {
                    // Marks the load start and clears a previous error status before any query
                    // runs.
                    writeStatus("StartLoading", DateTime.Now);
                    writeStatus("Error", null);

                    // T1.intIDLevel < T2.intIDLevel pairs each two levels sharing a name once, and
                    // COUNT(DISTINCT) then counts names rather than pairs. Null and empty names
                    // are excluded.
                    string sql = @"select COUNT(DISTINCT T1.strPicture) from Level as T1 
     INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Level as T2 ON T1.strPicture = T2.strPicture and T1.intIDLevel < T2.intIDLevel  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  IsNull(T1.strPicture, '') > '' ";
                    object res = _dbEngine.ExecuteScalar(CommandType.Text,
                         sql.Replace ("strPicture", _pictField));
                    if (res != null)
                    {
                        _allDuplicityCount = Convert.ToInt32(res);
                        if (_allDuplicityCount == 0)
                        {
                            // Nothing is shared, so no table is built and lookups return false
                            // without using it.
                            _loaded = true;
                            return; //nema smysl nacitat ostatní
                        }
                        else if (_allDuplicityCount < 500)
                        {
                            // This join uses != so every level in a sharing group is counted. A
                            // name on levels 4, 7 and 9 yields 3, the number of IsAmbiguousInt
                            // calls that name can consume.
                            sql = @"Select Lower(T1.strPicture), Count(DISTINCT T1.intIDLevel) 
FROM Level as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Level as T2 ON T1.strPicture = T2.strPicture and T1.intIDLevel != T2.intIDLevel  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  IsNull(T1.strPicture, '') > '' 
GROUP BY Lower(T1.strPicture) ";
                            using (SqlDataReader reader = _dbEngine.ExecuteReaderWithTimeout(CommandType.Text,
                                 sql.Replace ("strPicture", _pictField),
                                10)) //tohleto se muze protahnout
                            {
                                while (reader.Read())
                                {
                                    string s = reader.GetString(0);
                                    int ic = reader.GetInt32(1);
                                    // Lowercased so the keys match the lowercased names that
                                    // IsAmbiguous looks up.
                                    _table.Add(s.ToLower(), ic);
                                }
                            }//using							
                            _loaded = true;
                            _allFilesLoaded = true;
                            return;

                        }

                    }

                    // Reached for 500 or more shared names or a null count. The UNION ALL returns
                    // the first character of every shared name and, for names longer than one
                    // character, the first two, so the two parts give keys of different lengths.
                    // _allFilesLoaded stays false, which selects prefix mode.
                    sql = @"Select Lower(Left(T1.strPicture,1)), Count(DISTINCT T1.intIDLevel) 
FROM Level as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Level as T2 ON T1.strPicture = T2.strPicture and T1.intIDLevel < T2.intIDLevel  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  IsNull(T1.strPicture, '') > '' 
GROUP BY Lower(Left(T1.strPicture,1)) UNION ALL  
Select Lower(Left(T1.strPicture,2)), Count(DISTINCT T1.intIDLevel) 
FROM Level as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Level as T2 ON T1.strPicture = T2.strPicture and T1.intIDLevel < T2.intIDLevel  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  IsNull(T1.strPicture, '') > '' and LEN(T1.strPicture)>1
GROUP BY Lower(Left(T1.strPicture,2)) ";
                    using (SqlDataReader reader = _dbEngine.ExecuteReaderWithTimeout(CommandType.Text,
                         sql.Replace ("strPicture", _pictField),
                        10)) //tohleto se muze protahnout
                    {
                        while (reader.Read())
                        {
                            string s = reader.GetString(0);
                            int i = reader.GetInt32(1);
                            _table.Add(s.ToLower(), i);
                        }
                    }//using
                    _loaded = true;
                    // These status entries are written only on the prefix path; the two successful
                    // paths above return before this point.
                    writeStatus("LoadedOn", DateTime.Now);
                    writeStatus("AllDuplicityCount", _allDuplicityCount);
                    writeStatus("AllFilesLoaded", _allFilesLoaded);
                }
                catch (Exception e)
                {
                    // Writes the full exception text to the error log. Because IsAmbiguous checks
                    // _error first, a partly filled table is never consulted afterwards.
                    _dbEngine.ExecuteProcedureNonQuery("sp_write_log_error", new SqlParameter("@strAction", "LevelPictureAmbiguityInfo.Load"), new SqlParameter("@strError", e.ToString()));
                    writeStatus("Error", e.Message);
                    _error = true;
                }
            }
            /// <summary>
            /// Status keys take the form LEVELPICTUREAMBIGUITY.&lt;column&gt;.&lt;key&gt;, e.g.
            /// LEVELPICTUREAMBIGUITY.strPicture.LoadedOn.
            /// </summary>
            private void writeStatus(string key, object value)
            {
                writeStatus("LEVELPICTUREAMBIGUITY." + _pictField, key, value);
            }

            private void writeStatus(string prefix, string key, object value)
            {
                string val;
                // A null value is stored as the text NULL.
                if (value == null)
                    val = "NULL";
                else
                    val = value.ToString();
                _dbEngine.ExecuteProcedureNonQuery("SVR_Insert_Garbage", new SqlParameter("@strKey", prefix + "." + key), new SqlParameter("@strValue", val));
            }
            /// <summary>
            /// Load is attempted only while neither _loaded nor _error is set, so a failed load is
            /// not retried, and each later call runs the database check instead.
            /// </summary>
            public bool IsAmbiguous(string fileName, int IDLevel)
            {
                fileName = fileName.ToLower();

                if (!_loaded && !_error) Load();

                if (!_error)
                {
                    bool isAmbiguous = IsAmbiguousInt(fileName, IDLevel);
                    // With CheckEachFile on, a negative cached answer is confirmed by a direct
                    // query. If the two disagree, the mismatch is logged and the database answer
                    // is returned.
                    if (_checkEachFile && !isAmbiguous)
                    {
                        isAmbiguous = getExistsPictureInAnotherLevel(_dbEngine, fileName, _pictField, IDLevel);
                        if (isAmbiguous)
                        {
                            writeLog("LevelPictureAmbiguity check error: file " + fileName + " is ambiguit. IDLevel=" + IDLevel);
                        }
                    }
                    return isAmbiguous;
                }
                else
                {//error
                    bool isduplicity = getExistsPictureInAnotherLevel(_dbEngine, fileName, _pictField, IDLevel);
                    return isduplicity;
                }
            }

            private void writeLog(string message)
            {
                _dbEngine.ExecuteProcedureNonQuery("spWriteLogMessage", new SqlParameter("@strMessage", message));
            }

            /// <summary>
            /// Cache-only lookup without the CheckEachFile recheck. The parameter named IDProduct
            /// carries the level id passed on to the database check.
            /// </summary>
            private bool IsAmbiguousInt(string fileName, int IDProduct)
            {
                if (_allDuplicityCount == 0) return false;
                else if (_allFilesLoaded)
                {
                    // Each positive lookup consumes one from the count loaded by Load. For a name
                    // on 3 levels the calls answer true, true, then false, so the count relies on
                    // each sharing level being checked once.
                    bool isduplicity = _table.ContainsKey(fileName);
                    if (isduplicity)
                    {
                        int count = _table[fileName];
                        count--;
                        _table[fileName] = count;
                        if (count == 0) isduplicity = false;//je to posledni z duplicit
                    }
                    else { }

                    return isduplicity;
                }
                else
                {
                    // With keys "a" and "ab", "abc.png" goes to the database check, while "ax.png"
                    // and "b.png" return false at once.
                    if (_table.ContainsKey(fileName[0] + ""))
                    {
                        if (fileName.Length == 1 || _table.ContainsKey(fileName.Substring(0, 2)))
                        {   //v _table je prefix stejnej jako hledanej soubor
                            bool isduplicity = getExistsPictureInAnotherLevel(_dbEngine, fileName, _pictField, IDProduct);
                            return isduplicity;
                        }
                    }
                    return false;
                }
            }

            /// <summary>
            /// One-off check that needs no instance and uses no cache. It returns true when no
            /// other non-deleted level uses the name in the given picture column.
            /// </summary>
            public static bool EnsureIsNotAmbiguous(DBEngine dbEngine, string fileName, EnumProductPicture pictType, int IDLevel)
            {
                string field = getPictField(pictType);
                bool isduplicity = getExistsPictureInAnotherLevel(dbEngine, fileName, field, IDLevel);

                return !isduplicity;
            }

            /// <summary>
            /// Runs the EXISTS query with the column substituted into the text; since Replace also
            /// renames the parameter, it is passed as "@" plus the column. A null result counts as
            /// not found.
            /// </summary>
            private static bool getExistsPictureInAnotherLevel(DBEngine dbEngine, string fileName, string pictField, int IDLevel)
            {
                string sql = @"select CASE WHEN EXISTS (Select * from Level INNER JOIN ISObject ON Level.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 
 WHERE Level.strPicture = @strPicture  and Level.intIDLevel != @intIDLevel) THEN 1 ELSE 0 END";
                object res = dbEngine.ExecuteScalar(CommandType.Text,
                         sql.Replace ("strPicture", pictField),
                        new SqlParameter("@" + pictField, fileName), new SqlParameter("@intIDLevel", IDLevel));
                if (res != null)
                {
                    int i = Convert.ToInt32(res);
                    return i == 1;
                }
                return false;
            }
        }

    /// <summary>
    /// Outcome of a combined-properties recalculation. The step fields start at -1 and
    /// CalculatedSteps at 0, and ToString joins all five fields into one line.
    /// </summary>
    public class CombinedPropertiesRecalculationResult
    {
        public override string ToString()
        {
            return "Result: " + Result.ToString() + ", Status: " + Status + ", LastStartedStep: " + LastStartedStep + ", LastFinishedStep: " + LastFinishedStep + ", CalculatedSteps: " + CalculatedSteps;
        }
        public bool Result = false;
        public int LastStartedStep = -1;
        public int LastFinishedStep = -1;
        public int CalculatedSteps = 0;
        public CombinedPropertiesRecalculationStatusEnum Status = CombinedPropertiesRecalculationStatusEnum.UNKNOWN;
    }

    /// <summary>
    /// Picture kinds; getPictField maps each to the column name used in the ambiguity queries.
    /// </summary>
    public enum EnumProductPicture
    {
        THUMBNAIL,
        PICTURE,
        THUMBNAILID,
        PICTUREID,
        AUTOTHUMBNAIL,
        AUTOPICTURE
    }
    }

    /// <summary>
    /// Level tree carrying inherited tree discounts for the guest account. The maps start empty and
    /// AreTreeDiscounts stays false until Init has run.
    /// </summary>
    public class TreeStructure
    {
        private bool _useMaxSpDiscount = false;
        private bool _areTreeDiscounts = false;

        /// <summary>
        /// Child id to parent id. If a level id is read twice, the first parent read is kept.
        /// </summary>
        private Dictionary<int, int> _parents = new Dictionary<int, int>();
        private Dictionary<int, Dictionary<int, bool>> _children = new Dictionary<int, Dictionary<int,bool>>();//dictionary is used because of faster Count calculating and Contains() checking
        private int _root;
        /// <summary>
        /// Init replaces this with an instance that honours the configured special-discount way.
        /// </summary>
        private TreeDiscounts _treeDiscounts = new TreeDiscounts(false);//aggregation of discount for all categories (with inheritance)

        /// <summary>
        /// Copy of a Discount's values plus the kind of holder that granted it, so discounts can be
        /// copied down the tree. NestingLevel starts at 0 for a level's own discount.
        /// </summary>
        public class DiscountProxy
        {
            public DiscountProxy(Discount source, EnumRightHolderType rightsHolderType)
            {
                IDDiscount = source.IDDiscount;
                DiscountType = source.DiscountType;
                Value = source.Value;
                ValueWithVat = source.ValueWithVat;
                IsAbsolute = source.IsAbsolute;
                ValidSince = source.ValidSince;
                ValidThru = source.ValidThru;
                IDLevel = source.IDLevel;
                IDISObject = source.IDISObject;
                RightsHolderType = rightsHolderType;
            }

            /// <summary>
            /// Copy used when a child inherits: every value is kept, including the owning IDLevel,
            /// and NestingLevel grows by one. A root discount reaches a grandchild with
            /// NestingLevel 2.
            /// </summary>
            public DiscountProxy(DiscountProxy source)
            {
                IDDiscount = source.IDDiscount;
                DiscountType = source.DiscountType;
                Value = source.Value;
                ValueWithVat = source.ValueWithVat;
                IsAbsolute = source.IsAbsolute;
                ValidSince = source.ValidSince;
                ValidThru = source.ValidThru;
                IDLevel = source.IDLevel;
                IDISObject = source.IDISObject;
                NestingLevel = source.NestingLevel + 1;
                RightsHolderType = source.RightsHolderType;
            }

            public int NestingLevel { get; set; }

            public int IDDiscount { get; set; }
            public double Value { get; set; }
            public double ValueWithVat { get; set; }
            public bool IsAbsolute { get; set; }
            public DateTime ValidSince { get; set; }
            public DateTime ValidThru { get; set; }
            public int IDLevel { get; set; }
            public int IDISObject { get; set; }
            public short DiscountType { get; set; }
            public EnumRightHolderType RightsHolderType { get; set; }

            public override string ToString()
            {
                return IDLevel.ToString() + " (" + NestingLevel.ToString() + "): " + ((EnumDiscountType)DiscountType).ToString() + "=" + Value.ToString() + " % for " + RightsHolderType.ToString();
            }
        }

        /// <summary>
        /// Discounts of one level, keyed by type, so a level holds at most one discount per type.
        /// </summary>
        private class LevelDiscounts : Dictionary<EnumDiscountType, DiscountProxy>
        {
            public LevelDiscounts() : base() { }
            /// <summary>
            /// Inheritance copy: each parent discount is cloned through the copying DiscountProxy
            /// constructor, so the child gets new proxies one nesting level deeper.
            /// </summary>
            public LevelDiscounts(LevelDiscounts parentDiscounts)
                : base()
            {
                foreach (EnumDiscountType discountType in parentDiscounts.Keys)
                {
                    DiscountProxy discount = new DiscountProxy( parentDiscounts[discountType]);
                    Add(discountType, discount);
                }
            }

            /// <summary>
            /// A type already present is replaced only in MAX mode, and only by a strictly higher
            /// Value; otherwise the first discount added for that type stays. With 5 present and 8
            /// arriving, MAX mode stores 8 and other modes keep 5; an equal 5 is never taken.
            /// </summary>
            public void AddOrUpdate(DiscountProxy discount, bool useMaxDiscount)
            {
                EnumDiscountType typeDiscount = (EnumDiscountType)discount.DiscountType;
                if (ContainsKey(typeDiscount))
                {
                    DiscountProxy present = this[typeDiscount];
                    if (useMaxDiscount && present.Value < discount.Value)
                    {
                        this[typeDiscount] = discount;
                    }
                }
                else Add(typeDiscount, discount);
            }
        }
        /// <summary>
        /// Level id to that level's discounts. The max-discount flag fixed at construction decides
        /// how same-type discounts merge.
        /// </summary>
        private class TreeDiscounts : Dictionary<int, LevelDiscounts>
        {
            public TreeDiscounts(bool useMaxDiscount)
                : base()
            {
                _useMaxDiscount = useMaxDiscount;
            }
            bool _useMaxDiscount = false;

            /// <summary>
            /// Adds one discount to a level, creating the level's set on first use. Storing a new
            /// set calls the inherited Dictionary Add, because a LevelDiscounts argument does not
            /// fit this overload.
            /// </summary>
            public void Add(int idLevel, DiscountProxy discount)
            {
                LevelDiscounts discounts = null;
                if (ContainsKey(idLevel))
                {
                    discounts = this[idLevel];
                    discounts.AddOrUpdate(discount, _useMaxDiscount);
                }
                else
                {
                    discounts = new LevelDiscounts();
                    discounts.Add((EnumDiscountType)discount.DiscountType, discount);
                    Add(idLevel, discounts);
                }
            }
            /// <summary>
            /// Merges a whole set into a level one discount at a time. For a level with no entry
            /// yet, the stored set is a new dictionary holding the same proxy objects as the
            /// argument.
            /// </summary>
            public void AddOrUpdate(int idLevel, LevelDiscounts discounts)
            {
                foreach (EnumDiscountType discountType in discounts.Keys)
                {
                    Add(idLevel, discounts[discountType]);
                }
            }
        }
        /// <summary>
        /// Order matters: the merge mode must be set before discounts are added, and all discounts
        /// must be gathered before propagation starts from the root.
        /// </summary>
        public void Init(BusinessCore core)
        {
            _useMaxSpDiscount = core.PriceModule.SpecialDiscountWay == PriceModule.EnumSpecialDiscountWay.MAX;
            _treeDiscounts = new TreeDiscounts(_useMaxSpDiscount);

            _root = core.GetLevelRoot().IDLevel;

            // Loads all levels regardless of the current language, so every level enters the maps.
            LevelCollection levels = new LevelCollectionForExchange(core, "AllLevels");
            levels.DynamicSql.ForCurrentLang = false;

            for (int i = 0; i < levels.Count; i++)
            {
                Level level = levels[i];
                // The parent map and the children sets both skip repeated rows, so a level
                // appearing twice is stored once.
                if(!_parents.ContainsKey(level.IDLevel))
                    _parents.Add(level.IDLevel, level.IDParentLevel);

                Dictionary<int, bool> children = null;
                if (_children.ContainsKey(level.IDParentLevel))
                {
                    children = _children[level.IDParentLevel];
                    if(!children.ContainsKey(level.IDLevel))
                        children.Add(level.IDLevel, true);
                }
                else
                {
                    children = new Dictionary<int, bool>();
                    children.Add(level.IDLevel, true);
                    _children.Add(level.IDParentLevel, children);
                }
            }

            // Only discounts of the GUEST account and of its role are collected, and only those
            // tied to a level (IDLevel > 0).
            Account anonym = core.GetAccount("GUEST");
            DiscountCollection guestTreeDiscounts = anonym.GetTreeDiscounts();
            for (int i = 0; i < guestTreeDiscounts.Count; i++)
            {
                Discount discount = guestTreeDiscounts[i];
                if (discount.IDLevel > 0)
                {
                    _treeDiscounts.Add(discount.IDLevel, new DiscountProxy(discount, EnumRightHolderType.RIGHT_HOLDER_ANONYM));
                }
            }
            _areTreeDiscounts = (_treeDiscounts.Count > 0);

            DiscountCollection roleTreeDiscounts = anonym.AccountRole.GetTreeDiscounts();
            for (int i = 0; i < roleTreeDiscounts.Count; i++)
            {
                Discount discount = roleTreeDiscounts[i];
                if (discount.IDLevel > 0)
                {
                    // Role discounts are added after the guest ones. For the same level and type,
                    // the guest discount stays unless MAX mode is on and the role value is higher.
                    _treeDiscounts.Add(discount.IDLevel, new DiscountProxy(discount, EnumRightHolderType.RIGHT_HOLDER_ROLE));
                }
            }
            // Final value: true when any guest or role discount is attached to a level.
            _areTreeDiscounts = (_treeDiscounts.Count > 0);

            // With no tree discounts the map stays empty, and getTreeDiscounts returns null for
            // every level.
            if (_areTreeDiscounts)
            {
                LevelDiscounts rootDiscounts = null;
                // The root passes its own discounts if it has any; otherwise it passes null and
                // its children start with nothing to inherit.
                if (_treeDiscounts.ContainsKey(_root)) rootDiscounts = _treeDiscounts[_root];
                assignDiscountToChildren(_root, rootDiscounts);
            }
        }
        /// <summary>
        /// Depth-first walk. A child with its own discounts keeps only those and passes them on,
        /// and the parent's types are not merged in. A child without its own gets a copy of the
        /// parent's set, and when the parent has none either, null goes further down. If the root
        /// has a type-X discount and child A has only type Y, A's children inherit Y alone.
        /// </summary>
        private void assignDiscountToChildren(int parentLevel, LevelDiscounts parentDiscounts)
        {
            if (_children.ContainsKey(parentLevel))
            {
                Dictionary<int, bool> children = _children[parentLevel];
                // Recursion goes as deep as the tree.
                foreach (int childId in children.Keys)
                {
                    LevelDiscounts childDiscounts = null;
                    if (_treeDiscounts.ContainsKey(childId))
                    {
                        childDiscounts = _treeDiscounts[childId];
                    }
                    else
                    {
                        if (parentDiscounts != null)
                        {
                            childDiscounts = new LevelDiscounts(parentDiscounts);
                            _treeDiscounts.AddOrUpdate(childId, childDiscounts);
                        }
                    }
                    assignDiscountToChildren(childId, childDiscounts);
                }
            }
        }
        /// <summary>
        /// Converts the level's stored proxies into new Discount objects, one per discount type.
        /// Returns null, not an empty list, when the level has neither own nor inherited discounts.
        /// </summary>
        public List<Discount> getTreeDiscounts(BusinessCore core, int IDLevel)
        {
            if (_treeDiscounts.ContainsKey(IDLevel))
            {
                List<Discount> discounts = new List<Discount>();
                LevelDiscounts levelDiscounts = _treeDiscounts[IDLevel];
                foreach (EnumDiscountType type in levelDiscounts.Keys)
                {
                    DiscountProxy proxy = levelDiscounts[type];
                    Discount discount = new Discount(core, proxy);
                    discounts.Add(discount);
                }
                return discounts;
            }
            else return null;
        }

        public bool AreTreeDiscounts { get { return _areTreeDiscounts; } }
    }
}
