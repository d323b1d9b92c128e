using System;
using System.Web.Caching;
using Quaretix.InShop.Misc.Monitoring;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using System.Runtime.CompilerServices;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Tuning values for the memory and disk cache; plain settable properties with no range checks,
    /// so values such as a negative RemoveFactor or a zero CountItemsInPart are stored as given.
    /// </summary>
    public class CacheSettings
    {
        private LockBool _enabled;
        private string _rootDirectory;
        private int _maxCountItem;
        private int _countItemsInPart;
        private int _removeFactor;
        private int _shrinkPriorityWeightItem;
        private int _shrinkUsageWeightItem;
        private int _timeoutLockAdd;
        private int _timeoutLockRemove;
        private int _timeoutLockGet;
        private bool _useCacheTableTypes;

        //parameterless constructor for serialization in web.config
        public CacheSettings()
        {
            // Cache starts enabled; the parameterless constructor is kept for reading the settings
            // from web.config, so every field gets a default here.
            _enabled = new LockBool(true);
            this.RootDirectory = string.Empty;//path to disk cache directory
            this.MaxCountItem = -1; //unlimited
            // With the default of 500, records whose keys share the first two characters go into
            // one directory until it holds 500 records (metafiles not counted); the next record
            // opens a new directory.
            this.CountItemsInPart = 500;//maximal count of records in one file on disk (one cache record is saved into a sub-directory, 
                                        //records with same key (first two chars) are saved in one common directory - here is maximal count of records in this directory (excluding metafiles), after 
                                        //exceeding this limit, new directory is created
            this.RemoveFactor = 10; //% RemoveFactor of records will be removed when MaxCountItem is exceeded
            // Priority and usage weights are combined into the removing index; equal weights of 1
            // let CacheItemPriority count as much as LastUsing and UsageCount together.
            this.ShrinkPriorityWeightItem = 1; //weight of field CacheItemPriority in recordRemovingIndex
            this.ShrinkUsageWeightItem = 1; //weight of fields LastUsing and UsageCount in recordRemovingIndex
            // Lock timeouts are in milliseconds; -1 waits without limit, so a held lock blocks the
            // caller indefinitely.
            this.TimeoutLockAdd = -1; //in ms, -1 infinite timeout
            this.TimeoutLockRemove = -1; //in ms, -1 infinite timeout
            this.TimeoutLockGet = -1; //in ms, -1 infinite timeout
            this.UseCacheTableTypes = true;
        }

        /// <summary>
        /// Unlike the copy constructor, this one always resets RootDirectory to an empty string;
        /// the disk cache directory must be set through the property afterwards.
        /// </summary>
        public CacheSettings(LockBool cacheEnabled, int maxCountItem, int countItemsInPart, int removeFactor, int shrinkPriorityWeightItem, int shrinkUsageWeightItem,
                             int timeoutLockAdd, int timeoutLockRemove, int timeoutLockGet, bool useCacheTableTypes)
        {
            this.CacheEnabled = cacheEnabled;
            this.RootDirectory = string.Empty;//path to disk cache directory
            this.MaxCountItem = maxCountItem; //-1 unlimited
            this.CountItemsInPart = countItemsInPart; //maximal count of records in one subdir on disk 
            this.RemoveFactor = removeFactor; //% 
            this.ShrinkPriorityWeightItem = shrinkPriorityWeightItem; //weight of field CacheItemPriority in recordRemovingIndex
            this.ShrinkUsageWeightItem = shrinkUsageWeightItem; //weight of fields LastUsing and UsageCount in recordRemovingIndex
            this.TimeoutLockAdd = timeoutLockAdd; //in ms, -1 infinite timeout
            this.TimeoutLockRemove = timeoutLockRemove; //in ms, -1 infinite timeout
            this.TimeoutLockGet = timeoutLockGet; //in ms, -1 infinite timeout
            this.UseCacheTableTypes = useCacheTableTypes;
        }
        /// <summary>
        /// Copy constructor; CacheEnabled is the same LockBool instance as in the source, so
        /// turning the cache off through one settings object also affects the copy.
        /// </summary>
        public CacheSettings(CacheSettings cs)
        {
            // Assigned through the private setter, so after construction the LockBool reference
            // can only be changed inside this class.
            this.CacheEnabled = cs.CacheEnabled;
            this.MaxCountItem = cs.MaxCountItem;
            this.CountItemsInPart = cs.CountItemsInPart;
            this.RootDirectory = cs.RootDirectory;
            this.RemoveFactor = cs.RemoveFactor;
            this.ShrinkPriorityWeightItem = cs.ShrinkPriorityWeightItem;
            this.ShrinkUsageWeightItem = cs.ShrinkUsageWeightItem;
            this.TimeoutLockAdd = cs.TimeoutLockAdd;
            this.TimeoutLockRemove = cs.TimeoutLockRemove;
            this.TimeoutLockGet = cs.TimeoutLockGet;
            this.UseCacheTableTypes = cs.UseCacheTableTypes;
        }

        public LockBool CacheEnabled { get { return this._enabled; } private set { this._enabled = value; } }
        public string RootDirectory { get { return this._rootDirectory; } set { this._rootDirectory = value; } }
        public int MaxCountItem { get { return this._maxCountItem; } set { this._maxCountItem = value; } }
        public int CountItemsInPart { get { return this._countItemsInPart; } set { this._countItemsInPart = value; } }
        public int RemoveFactor { get { return this._removeFactor; } set { this._removeFactor = value; } }
        public int ShrinkPriorityWeightItem { get { return this._shrinkPriorityWeightItem; } set { this._shrinkPriorityWeightItem = value; } }
        public int ShrinkUsageWeightItem { get { return this._shrinkUsageWeightItem; } set { this._shrinkUsageWeightItem = value; } }
        public int TimeoutLockAdd { get { return this._timeoutLockAdd; } set { this._timeoutLockAdd = value; } }
        public int TimeoutLockRemove { get { return this._timeoutLockRemove; } set { this._timeoutLockRemove = value; } }
        public int TimeoutLockGet { get { return this._timeoutLockGet; } set { this._timeoutLockGet = value; } }
        public bool UseCacheTableTypes { get { return this._useCacheTableTypes; } set { this._useCacheTableTypes = value; } }
    }

    //Some useful objects which are inner accessible for cached components
    internal class CacheSharedObjects
    {
        #region Inner Data Members
        private CacheManager _cacheManager;
        private CreateKeyDelegate _createKey;
        private PerformanceCounterProvider _performanceCounterProvider;
        private CacheLogObject _cacheLogObject;
        private CacheFileLog _cacheLogToFile;
        private CacheManagerStateStatistics _cacheManagerStateAndStatistics;
        private CacheStateStatistics _cacheCurrentStateAndStatistics;
        #endregion
        #region Construction
        public CacheSharedObjects(CacheManager cm, CreateKeyDelegate createKeyDelegate, CacheLogObject cLogObject,
                                      CacheFileLog cFileLog, PerformanceCounterProvider pcp, CacheManagerStateStatistics cStateStatistics)
        {
            this.CacheManager = cm;
            this.CreateKey = createKeyDelegate;
            this.CacheLogObject = cLogObject;
            this.CacheLogToFile = cFileLog;
            this.PerformanceCounterProvider = pcp;
            this.CacheManagerStateAndStatistics = cStateStatistics;
            // Null here means statistics are recorded for the combined memory and disk cache; only
            // the Create...SharedObjects methods set a per-part statistics object.
            this.CacheCurrentStateAndStatistics = null;
        }
        #endregion


        #region Properties
        public CacheManager CacheManager { get{return this._cacheManager;} set{this._cacheManager = value;} }
        public CreateKeyDelegate CreateKey { get{return this._createKey;} set{this._createKey = value;} }
        public PerformanceCounterProvider PerformanceCounterProvider { get {return this._performanceCounterProvider;} set {this._performanceCounterProvider = value;} }
        public CacheLogObject CacheLogObject { get {return this._cacheLogObject; } set {this._cacheLogObject = value; } }
        public CacheFileLog CacheLogToFile { get {return this._cacheLogToFile;} set {this._cacheLogToFile = value;} }
        public CacheManagerStateStatistics CacheManagerStateAndStatistics { get {return this._cacheManagerStateAndStatistics;} set {this._cacheManagerStateAndStatistics = value;} }
        //record state and statistics for aware cache type (Memory or Disk), if null, record state and statistics for combined cache (icludes memory and disk caches)
        public CacheStateStatistics CacheCurrentStateAndStatistics { get {return this._cacheCurrentStateAndStatistics;} set {this._cacheCurrentStateAndStatistics = value;} }
        /// <summary>
        /// Returns null instead of throwing when no cache log object was given, so callers must
        /// check the result before logging.
        /// </summary>
        public Quaretix.InShop.Misc.Logging.LogObject LogObject { get { return this.CacheLogObject == null ? null : this.CacheLogObject.LogObject; } }
        #endregion
        #region Methods
        public CacheSharedObjects CreateMemoryCacheSharedObjects()
        {
            // Copies every shared helper from this instance and then points the current statistics
            // at the memory-cache part, so counters updated through the copy land in the memory
            // statistics rather than the combined ones.
            return new CacheSharedObjects(this.CacheManager, this.CreateKey, this.CacheLogObject, this.CacheLogToFile, this.PerformanceCounterProvider, this.CacheManagerStateAndStatistics)
            { 
                CacheCurrentStateAndStatistics = this.CacheManagerStateAndStatistics.MemoryCacheStateStatistics 
            };
        }

        public CacheSharedObjects CreateDiskCacheSharedObjects()
        {
            // Same copy as for the memory cache, but the current statistics point at the
            // disk-cache part; both copies still share the same manager statistics object, so
            // combined totals stay reachable from either.
            return new CacheSharedObjects(this.CacheManager, this.CreateKey, this.CacheLogObject, this.CacheLogToFile, this.PerformanceCounterProvider, this.CacheManagerStateAndStatistics)
            {
                CacheCurrentStateAndStatistics = this.CacheManagerStateAndStatistics.DiskCacheStateStatistics
            };
        }
        #endregion

        /// <summary>
        /// Builds a cache key from the object type, id and the user, language, role, group and
        /// session ids, so the same object can be cached separately per user context.
        /// </summary>
        public delegate string CreateKeyDelegate(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID);
    }
}
