using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Misc.Cache.CacheInMemoryBase;
using Quaretix.InShop.Misc.Cache.CacheInDiskStrip;
using Quaretix.InShop.Misc.Monitoring;
using Quaretix.InShop.Misc.Cache.CacheInFileBlocks;


namespace Quaretix.InShop.Misc.Cache
{
    public class CacheManager : IDisposable
    {
        //Nastavení používané na začátku při vytvoření instance třídy CacheSettings
        private const bool C_CacheEnable = true; //povolení cache
        /// <summary>
        /// With 5000 items in parts of 500, the memory tier has 10 parts.
        /// </summary>
        private const int C_CacheMemoryCapacity = 5000;//maximalní kapacita cache v paměti(počet položek)
        private const int C_CacheMemoryCountItemsInPart = 500;//optimální je C_CacheCapacity / C_CachePartCount
        /// <summary>
        /// With 15000 items in parts of 500, the disk tier has 30 parts.
        /// </summary>
        private const int C_CacheDiskCapacity = 15000;//maximalní kapacita cache na disku(počet položek)
        private const int C_CacheDiskCountItemsInPart = 500;//optimální je C_CacheCapacity / C_CachePartCount
        /// <summary>
        /// The value is a percentage of maximum capacity. With 5000 memory items, 10 percent is 500
        /// items.
        /// </summary>
        private const int C_CacheMemoryRemoveFactor = 10;//práh zkracování cache v paměti v % od maximální kapacity
        private const int C_CacheDiskRemoveFactor = 10;//práh zkracování cache na disku v % od maximální kapacity
        private const int C_ShrinkCacheMemoryPriorityWeightItem = 1;//ohodnocení vlivu atributu cache Priority pro zkracování cache v paměti
        private const int C_ShrinkCacheDiskPriorityWeightItem = 1;//ohodnocení vlivu atributu cache Priority pro zkracování cache na disku
        private const int C_ShrinkCacheMemoryUsageWeightItem = 1;//ohodnocení vlivu atributu cache Usage pro zkracování cache v paměti
        private const int C_ShrinkCacheDiskUsageWeightItem = 1;//ohodnocení vlivu atributu cache Usage pro zkracování cache na disku
        
        /// <summary>
        /// These timeouts are in milliseconds and are copied into both settings objects when the
        /// manager is built. Changing them later does not affect a manager that already exists.
        /// </summary>
        public const int C_TimeoutLockAdd = 1000;//timeout pro uzamčení cache při volání Add
        public const int C_TimeoutLockRemove = 200;//timeout pro uzamčení cache při volání Remove
        public const int C_TimeoutLockGet = 1000;//timeout pro uzamčení cache při volání Get
        /// <summary>
        /// These sub-part timeouts are public constants and are not used in this class.
        /// </summary>
        public const int C_TimeoutSubPartsShort = 25; //timeout pro uzamčení podčásti cache při čtení
        public const int C_TimeoutSubParts = 100; //timeout pro uzamčení podčásti cache při čtení
        public const int C_TimeoutSubPartsLong = 200; //timeout pro uzamčení podčásti cache při čtení
        /// <summary>
        /// These limits are in milliseconds. A call that runs longer than C_MAX_READ_DURATION has
        /// its trace raised to Medium priority.
        /// </summary>
        public const int C_MAX_READ_DURATION = 2000;
        public const int C_MAX_WRITE_DURATION = 2000;
        public const int C_MAX_REMOVE_DURATION = 2000;

        private const bool C_UseCacheTableTypes = true;
        
        public CacheManagerStateStatistics CacheStateAndStatistics
        {
            get
            {
                return _cacheManagerStateStatistics;
            }
        }

        private Type _defaultDiskCacheType = typeof(CacheManagerDiskStrip);
        private Type _defaultMemoryCacheType = typeof(CacheManagerMemoryBase);

        /// <summary>
        /// Jméno implementované cache s disku (definováno v konfiguraci)
        /// </summary>
        private string _diskCacheImplementationName = string.Empty;
        /// <summary>
        /// Jméno implementované cache v paměti (definováno v konfiguraci)
        /// </summary>
        private string _memoryCacheImplementationName = string.Empty;


        private CacheSettings _diskCacheSettings = null;
        private CacheSettings _memoryCacheSettings = null;

        private ICacheManager _diskCacheManager = null;
        private ICacheManager _memoryCacheManager = null;

        /// <summary>
        /// příznak zda je cache povolena
        /// </summary>
        private LockBool _cacheEnabled = new LockBool(C_CacheEnable);

        private CacheLogObject _cacheLogObject = null;

        private CacheManagerStateStatistics _cacheManagerStateStatistics = null;

        private CacheFileLog _cacheFileLog = null;

        private CacheSharedObjects _cacheSharedObject = null;
        

        /// <summary>
        /// Pro uzamknutí zdroje při clear cache
        /// </summary>
        private static object _lockClearCache = new object();

        /// <summary>
        ///  odstraňování neuložených kolekci z cache
        /// </summary>
        private bool _removeUnsavedCollection = false;
        /// <summary>
        ///  případným zneplatněním se nemaže cache pro všechny body ale náhodně vybrané
        /// </summary>
        private bool _randomCollectionCaching = true;
        /// <summary>
        ///  v případě kolekci se šablonou a použitím SELECT_QUERY dojde zneplatněním  kolekci při save 
        /// </summary>
        private bool _collectionSaveUsedQuery = false;

        /// <summary>
        /// Naposledy vytvořená instance (GetInstance), null dokud žádná není
        /// </summary>
        private static CacheManager _instance = null;

        public static CacheManager GetInstance()
        {
            return _instance;
        }
        
        public CacheManager(string diskCacheImplementationName, string memoryCacheImplementationName)
        {
            CacheManagerInitialize(diskCacheImplementationName, memoryCacheImplementationName, ref _diskCacheManager, ref _memoryCacheManager,
                string.Empty, null, null);
        }

        public CacheManager(string diskCacheImplementationName, string memoryCacheImplementationName, string rootDirectory)
        {
            CacheManagerInitialize(diskCacheImplementationName, memoryCacheImplementationName, ref _diskCacheManager, ref _memoryCacheManager,
                rootDirectory, null, null);
        }

        public CacheManager(string diskCacheImplementationName, string memoryCacheImplementationName, 
            string rootDirectory, PerformanceCounterProvider performanceCounterProvider)
        {
            CacheManagerInitialize(diskCacheImplementationName, memoryCacheImplementationName, ref _diskCacheManager, ref _memoryCacheManager,
                rootDirectory, null, performanceCounterProvider);
        }

        public CacheManager(string diskCacheImplementationName, string memoryCacheImplementationName,
            string rootDirectory, string logDirectory, PerformanceCounterProvider performanceCounterProvider)
        {
            CacheManagerInitialize(diskCacheImplementationName, memoryCacheImplementationName, ref _diskCacheManager, ref _memoryCacheManager,
                rootDirectory, logDirectory, performanceCounterProvider);
        }

        private void CacheManagerInitialize(string diskCacheImplementationName, string memoryCacheImplementationName,
             ref ICacheManager diskCacheManager, ref ICacheManager memoryCacheManager, string rootDirectory, string logDirectory, PerformanceCounterProvider performanceCounterProvider)
        {
            _diskCacheImplementationName = diskCacheImplementationName;
            _memoryCacheImplementationName = memoryCacheImplementationName;

            // logDirectory may be null, because the first three constructors pass null here.
            _cacheFileLog = new CacheFileLog(logDirectory);
            
            _cacheLogObject = new CacheLogObject();
            _cacheManagerStateStatistics = new CacheManagerStateStatistics(DateTime.Now);

            // CreateKey is handed to the shared objects as a delegate, so both tiers build keys
            // exactly the same way as this class does.
            _cacheSharedObject = new CacheSharedObjects(this, CreateKey, _cacheLogObject,_cacheFileLog, null,_cacheManagerStateStatistics);  
          
            // Both settings objects share the same LockBool. Switching Enabled therefore turns
            // both tiers on or off together.
            _diskCacheSettings = new CacheSettings(_cacheEnabled, C_CacheDiskCapacity,
                C_CacheDiskCountItemsInPart, C_CacheDiskRemoveFactor,
                C_ShrinkCacheDiskPriorityWeightItem, C_ShrinkCacheDiskUsageWeightItem,
                C_TimeoutLockAdd, C_TimeoutLockRemove, C_TimeoutLockGet, C_UseCacheTableTypes 
                );

            _memoryCacheSettings = new CacheSettings(_cacheEnabled, C_CacheMemoryCapacity,
                C_CacheMemoryCountItemsInPart, C_CacheMemoryRemoveFactor, C_ShrinkCacheMemoryPriorityWeightItem,
                C_ShrinkCacheMemoryUsageWeightItem,
                C_TimeoutLockAdd, C_TimeoutLockRemove, C_TimeoutLockGet, C_UseCacheTableTypes
                );

            CacheManagerCreateImplementations(ref diskCacheManager, true, ref memoryCacheManager, true);


            // RootDirectory is set after the implementations are created but before Initialize, so
            // the disk tier receives it during initialization.
            _diskCacheSettings.RootDirectory = rootDirectory;

            // The performance counter provider must be set before the Create...SharedObjects calls
            // below, so that both tiers receive it.
            _cacheSharedObject.PerformanceCounterProvider = performanceCounterProvider;

            _diskCacheManager.Initialize(_cacheSharedObject.CreateDiskCacheSharedObjects(),
              _diskCacheSettings);

            _memoryCacheManager.Initialize(_cacheSharedObject.CreateMemoryCacheSharedObjects(),
               _memoryCacheSettings);

            // CacheDirectory is read after Initialize, so the log shows the directory the disk
            // tier actually chose.
            _cacheFileLog.Write(String.Format("CacheManager vytvořen, dir: {0}",
               _diskCacheManager.CacheDirectory));
            _instance = this;
        }

        /// <summary>
        /// Each flag controls its own tier. A false flag leaves the corresponding ref unchanged.
        /// </summary>
        private void CacheManagerCreateImplementations(ref ICacheManager diskCacheManager,bool diskCreate, ref ICacheManager memoryCacheManager, bool memoryCreate)
        {
            if (diskCreate)
            {
                diskCacheManager = CreateCacheImplementation(_diskCacheImplementationName, _defaultDiskCacheType);
            }
            if (memoryCreate)
            {
                memoryCacheManager = CreateCacheImplementation(_memoryCacheImplementationName, _defaultMemoryCacheType);
            }
        }

        private ICacheManager CreateCacheImplementation(string cacheImplementationName, Type defaultType )
        {
            // A null name is treated as an empty string, which matches no case and falls through
            // to the default type.
            if (cacheImplementationName == null) cacheImplementationName = string.Empty;

            // Matching is not case-sensitive because the name is lowered. Any unknown name creates
            // defaultType. The method returns null only when defaultType is also null.
            switch (cacheImplementationName.ToLower()) 
            {
                case "cacheempty":
                    return new Quaretix.InShop.Misc.Cache.CacheEmpty.CacheManagerEmpty();
                case "cacheindiskstrip":
                    return new Quaretix.InShop.Misc.Cache.CacheInDiskStrip.CacheManagerDiskStrip();
                case "cacheinmemorybase":
                    return new Quaretix.InShop.Misc.Cache.CacheInMemoryBase.CacheManagerMemoryBase();
                case "cacheinfileblocks":
                    return new Quaretix.InShop.Misc.Cache.CacheInFileBlocks.CacheManagerFileBlocks();
                default:
                    if (defaultType != null)
                    {
                        return (ICacheManager)Activator.CreateInstance(defaultType);
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Each tier is created and initialized only when its flag is true, using the same settings
        /// and shared-object factories as the constructor. A tier that is not requested leaves its
        /// ref untouched.
        /// </summary>
        private void CacheManagerCreateImplementationsAndInitialize(ref ICacheManager diskCacheManager, bool diskCreateAndInit, ref ICacheManager memoryCacheManager, bool memoryCreateAndInit)
        {
            
            CacheManagerCreateImplementations(ref diskCacheManager, diskCreateAndInit, ref memoryCacheManager, memoryCreateAndInit);
            if (diskCreateAndInit)
            {
                diskCacheManager.Initialize(_cacheSharedObject.CreateDiskCacheSharedObjects(),
               _diskCacheSettings);
            }
            if (memoryCreateAndInit)
            {
                memoryCacheManager.Initialize(_cacheSharedObject.CreateMemoryCacheSharedObjects(),
               _memoryCacheSettings);
            }

        }

        #region Add, Remove, GetCacheKey, AddItemToCache, RemoveItemFromCache, CreateCacheItemByCacheType

        /// <summary>
        /// Vytvoří klíč s uvedených hodnot
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <returns>klíč pro cache</returns>
        private string CreateKey(string objectType, string id, int userID, int languageID,
            int userRoleID, int userGroupID, int sessionID)
        {
             // Parts are joined with dots in a fixed order. For example, objectType "Product", id
             // "12", userID 5, languageID 1 and zeros for role, group and session give
             // "Product.12.5.1.0.0.0". Add, Get and Remove must all pass the same seven values to
             // hit the same entry.
             return String.Format("{0}.{1}.{2}.{3}.{4}.{5}.{6}",
                objectType, id, userID, languageID, userRoleID, userGroupID, sessionID);
        }

        /// <summary>
        /// Přidá položku do cache podle typu cache položky
        /// </summary>
        /// <param name="key">klíč</param>
        /// <param name="item">položka cache</param>
        /// <param name="data">data</param>
        /// <returns>true, které měně se podařilo položku přidat do cache</returns>
        private bool AddItemToCache(string key, CacheItem item, object data)
        {
            _cacheLogObject.DebugToDB("AddItemToCache started", key);
            // The stopwatch and tracer are started before the key check, so even a rejected empty
            // key is timed and traced.
            Stopwatch sw = Stopwatch.StartNew();
            CacheTracer tt = null;
            tt = new CacheTracer(_cacheSharedObject.CacheLogToFile, true, LoggingPriority.None);
            try
            {
                // A null or empty key is rejected before any tier is touched, and no success or
                // failure counter changes.
                if (string.IsNullOrEmpty(key))
                {
                    _cacheLogObject.DebugToDB("AddItemToCache completed (key is null or empty)", key);
                    tt.Add("AddItemToCache completed (key is null or empty)");
                    tt.LogPrioritySet(LoggingPriority.Medium, true);
                    return false;
                }

                // Memory items go only to the memory tier, and both disk variants go only to the
                // disk tier. An item is never written to both tiers.
                if (item.CacheType == CacheType.Memory)
                {
                    tt.Add("Started AddItemToCache - Memory (" + key + ")");

                    try
                    {
                        int timeout = _memoryCacheSettings.TimeoutLockAdd;

                        // timeout is passed by ref and comes back as 0 when the tier gave up
                        // waiting for its lock. That is how a lock timeout is told apart from a
                        // refused add.
                        if (_memoryCacheManager.AddCacheItem(key, item, data, ref timeout, tt))
                        {
                            _cacheManagerStateStatistics.MemoryCacheStateStatistics.AddCounterSuccess.Inc();
                            return true;
                        }
                        // A false return with a non-zero timeout is still counted as a failure,
                        // but it is logged at the default priority instead of Medium.
                        if (timeout == 0)
                        {
                            tt.Add("AddCacheItem completed (lock timeout " + _memoryCacheSettings.TimeoutLockAdd + "ms expired)");
                            tt.LogPrioritySet(LoggingPriority.Medium, true);
                        }
                        _cacheManagerStateStatistics.MemoryCacheStateStatistics.AddCounterUnSuccess.Inc();
                        return false;
                    }
                    catch (Exception)
                    {
                        _cacheManagerStateStatistics.MemoryCacheStateStatistics.AddCounterUnSuccess.Inc();
                        // The inner catch only updates the per-tier failure counter and then
                        // rethrows. The outer catch logs the error, and the method then returns
                        // false from the last line, so callers never see the exception.
                        throw;
                    }

                }
                else if (item.CacheType == CacheType.Disk || item.CacheType == CacheType.DiskStream)
                {
                    tt.Add("Started AddItemToCache Disk | DiskStream (" + key + ")");
                    
                    try
                    {
                        int timeout = _diskCacheSettings.TimeoutLockAdd;
                        if (_diskCacheManager.AddCacheItem(key, item, data, ref timeout, tt))
                        {
                            _cacheManagerStateStatistics.DiskCacheStateStatistics.AddCounterSuccess.Inc();
                            return true;
                        }
                        if (timeout == 0)
                        {
                            tt.Add("AddCacheItem completed (lock timeout " + _diskCacheSettings.TimeoutLockAdd + "ms expired)");
                            tt.LogPrioritySet(LoggingPriority.Medium, true);
                        }
                        _cacheManagerStateStatistics.DiskCacheStateStatistics.AddCounterUnSuccess.Inc();
                        return false;
                    }
                    catch (Exception)
                    {
                        _cacheManagerStateStatistics.DiskCacheStateStatistics.AddCounterUnSuccess.Inc();
                        throw;
                    }

                }
                else
                {
                    // Any other CacheType is counted as a failure on both tiers before the
                    // exception is raised, because the item cannot be assigned to either tier.
                    _cacheManagerStateStatistics.MemoryCacheStateStatistics.AddCounterUnSuccess.Inc();
                    _cacheManagerStateStatistics.DiskCacheStateStatistics.AddCounterUnSuccess.Inc();
                    throw new Exception("Unsupported cache type");
                }
            }
            catch (Exception exc)
            {
                _cacheManagerStateStatistics.WriteException("AddItemToCache", exc);
                _cacheLogObject.DebugToDB(
                    String.Format("AddItemCompleted (Exception:{0}) ", exc.ToString()), key);
                tt.Add("AddItemToCache errorMessage: " + exc.Message);
                tt.Add("AddItemToCache errorStackTrace: " + exc.StackTrace);
                tt.LogPrioritySet(LoggingPriority.High, true);
            }
            finally
            {
                _cacheLogObject.DebugToDB("AddItemToCache completed ", key);
                double dur = sw.ElapsedMilliseconds;
                if (item.CacheType == CacheType.Memory)
                {
                    _cacheManagerStateStatistics.MemoryCacheStateStatistics.AddTimeDistribution.Add((int)dur);
                }
                else if (item.CacheType == CacheType.Disk || item.CacheType == CacheType.DiskStream)
                {
                    _cacheManagerStateStatistics.DiskCacheStateStatistics.AddTimeDistribution.Add((int)dur);
                }
                tt.Add(string.Format("AddItemToCache completed duration {0} miliseconds" , dur));
                if (dur > C_MAX_READ_DURATION) tt.LogPrioritySet(LoggingPriority.Medium, true);
                tt.FlushWithPriority();
            }
            return false;
        }

        /// <summary>
        /// The item is created by the tier that will store it, so that tier can attach its own
        /// per-item data. The key is built separately by CreateKey and must match the key the tier
        /// expects.
        /// </summary>
        private CacheItem CreateCacheItemByCacheType(string objectType, string id, int userID, int languageID,
            int userRoleID, int userGroupID, int sessionID, int priority,
            DateTime invalidateTime,
            CacheType cacheType, bool randomData)
        {
            if (cacheType == CacheType.Memory)
            {
                return _memoryCacheManager.CreateCacheItem(objectType, id, userID, languageID,
                userRoleID, userGroupID, sessionID, priority,
                invalidateTime, cacheType, randomData);
            }
            else if (cacheType == CacheType.Disk || cacheType == CacheType.DiskStream)
            {
                return _diskCacheManager.CreateCacheItem(objectType, id, userID, languageID,
                userRoleID, userGroupID, sessionID, priority,
                invalidateTime, cacheType, randomData);
             
            }

            // An item with an unsupported cache type is still built directly here, so that
            // AddItemToCache can reject it and count the failure.
            return new CacheItem(objectType, id, userID, languageID,
                userRoleID, userGroupID, sessionID, priority,
                invalidateTime, cacheType, randomData);
        }

        /// <summary>
        /// Přidá položku do cache
        /// tj. vytvoří se instance CacheItem
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="data">data</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="priority">priorita položky</param>
        /// <param name="invalidateTime">určuje čas ve kterém je položka zneplatněna</param>
        /// <param name="cacheType">typ cache ve které bude položka umístěna (CacheType.Memory | CacheType.Disk |  CacheType.DiskStream)</param>
        /// <returns>true, které měně se podařilo položku přidat do cache</returns>
        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID,
            int userGroupID, int sessionID, int priority, DateTime invalidateTime,
            CacheType cacheType)
        {
            return Add(objectType, id, data, userID, languageID, userRoleID, userGroupID, sessionID,
            priority, invalidateTime, cacheType, false);
        }
        /// <summary>
        /// Přidá položku do cache
        /// tj. vytvoří se instance CacheItem
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="data">data</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="priority">priorita položky</param>
        /// <param name="invalidateTime">určuje čas ve kterém je položka zneplatněna</param>
        /// <param name="cacheType">typ cache ve které bude položka umístěna (CacheType.Memory | CacheType.Disk |  CacheType.DiskStream)</param>
        /// <param name="randomData">určuje zda ma být předán pouze vzorek dat pokud se vloží kolekce, jinak ignorováno</param>
        /// <returns>true, které měně se podařilo položku přidat do cache</returns>
        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID, 
            int userGroupID, int sessionID, int priority, DateTime invalidateTime,
            CacheType cacheType, bool randomData)
        {
            // The key and the item are built from the same seven values, so the item's own fields
            // match the key it is stored under.
            return AddItemToCache(CreateKey(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID),
                CreateCacheItemByCacheType(objectType, id, userID, languageID,
                    userRoleID, userGroupID, sessionID, priority,
                    invalidateTime, cacheType, randomData), data);   
        }

        /// <summary>
        /// Přidá položku do paměťové cache
        /// tj. vytvoří se instance CacheItem
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="data">data</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="priority">priorita položky</param>
        /// <param name="invalidateTime">určuje čas ve kterém je položka zneplatněna</param>
        /// <returns>true, které měně se podařilo položku přidat do cache</returns>
        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID,
            int userGroupID, int sessionID, int priority, DateTime invalidateTime)
        {
            // This overload always uses CacheType.Memory and passes randomData as false.
            return AddItemToCache(CreateKey(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID), 
                CreateCacheItemByCacheType(objectType, id, userID, languageID,
                    userRoleID, userGroupID, sessionID, priority,
                    invalidateTime, CacheType.Memory, false), data);
        }

        /// <summary>
        /// Přidá položku do cache
        /// tj. vytvoří se instance CacheItem čas v cache (invalidaceTime) se počítá od Now
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="data">data</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="priority">priorita položky</param>
        /// <param name="hoursInCache">počet hodin, které objekt vydrží v cache (jako invalidace)</param>
        /// <param name="cacheType">typ cache ve které bude položka umístěna (CacheType.Memory | CacheType.Disk |  CacheType.DiskStream)</param>
        /// <returns>true, které měně se podařilo položku přidat do cache</returns>
        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID,
            int userGroupID, int sessionID, int priority, int hoursInCache, CacheType cacheType)
        {
            return Add(objectType, id, data, userID, languageID, userRoleID,
                     userGroupID, sessionID, priority, hoursInCache, cacheType, false);
        }
        /// <summary>
        /// Přidá položku do cache
        /// tj. vytvoří se instance CacheItem čas v cache (invalidaceTime) se počítá od Now
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="data">data</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="priority">priorita položky</param>
        /// <param name="hoursInCache">počet hodin, které objekt vydrží v cache (jako invalidace)</param>
        /// <param name="cacheType">typ cache ve které bude položka umístěna (CacheType.Memory | CacheType.Disk |  CacheType.DiskStream)</param>
        /// <param name="randomData">určuje zda ma být předán pouze vzorek dat pokud se vloží kolekce, jinak ignorováno</param>
        /// <returns>true, které měně se podařilo položku přidat do cache</returns>
        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID,
            int userGroupID, int sessionID, int priority, int hoursInCache, CacheType cacheType, bool randomData)
        {
            return AddItemToCache(CreateKey(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID),
                CreateCacheItemByCacheType(objectType, id, userID, languageID,
                    userRoleID, userGroupID, sessionID, priority,
                    System.DateTime.Now.AddHours(hoursInCache), cacheType, randomData), data);
          
        }

        /// <summary>
        /// Přidá položku do paměťové cache
        /// tj. vytvoří se instance CacheItem čas v cache (invalidaceTime) se počítá od Now
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="data">data</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="priority">priorita položky</param>
        /// <param name="hoursInCache">počet hodin, které objekt vydrží v cache (jako invalidace)</param>
        /// <returns>true, které měně se podařilo položku přidat do cache</returns>
        public bool Add(string objectType, string id, object data, int userID, int languageID, int userRoleID,
            int userGroupID, int sessionID, int priority, int hoursInCache)
        {
            return AddItemToCache(CreateKey(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID),
                CreateCacheItemByCacheType(objectType, id, userID, languageID,
                    userRoleID, userGroupID, sessionID, priority,
                    System.DateTime.Now.AddHours(hoursInCache), CacheType.Memory, false), data);
           
        }

        
        /// <summary>
        /// Přidá položku do paměťové cache se stejnou dobou platnosti jako kolekce (24 hodin) a normální prioritou
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="data">data</param>
        /// <returns>true, které měně se podařilo položku přidat do cache</returns>
        public bool Add(string objectType, string id, object data)
        {
            return Add(objectType, id, data, 0, 0, 0, 0, 0, (int)CacheEntryPriorityLevel.NORMAL, 24);
        }

        /// <summary>
        /// Odstraní CacheItem z cache (nejprve z paměti, potom z disku)
        /// </summary>
        /// <param name="key">klíč</param>
        /// <returns>true, které měně se podařilo hodnotu ze cache odstranit</returns>
        private bool RemoveItemFromCache(string key)
        {
            // The default overload uses C_TimeoutLockRemove, which is 200 ms, so a contended
            // remove gives up sooner than an add or get, which use 1000 ms.
            return RemoveItemFromCache(key, C_TimeoutLockRemove);
        }
        private bool RemoveItemFromCache(string key, int timeout)
        {
            _cacheLogObject.DebugToDB("RemoveItemFromCache started", key);
            
            Stopwatch sw = Stopwatch.StartNew();
            CacheTracer tt = null;
            tt = new CacheTracer(_cacheSharedObject.CacheLogToFile, true, LoggingPriority.None);
            tt.Add("Started RemoveItemFromCache (" + key + ")");

            bool memory = false;
            bool disk = false;

            try
            {
                // An empty key returns false without touching either tier or any counter.
                if (string.IsNullOrEmpty(key))
                {
                    _cacheLogObject.DebugToDB("RemoveItemFromCache completed (key is null or empty)", key);
                    tt.Add("RemoveItemFromCache completed (key is null or empty)");
                    tt.LogPrioritySet(LoggingPriority.Medium, true);
                    return false;
                }

                // timeout is changed by ref inside RemoveCacheItem. The original value is kept
                // here so the log line can report the budget the caller asked for.
                int cacheTimeoutLockRemove = timeout;

                // The memory tier is tried first. A successful removal there returns true without
                // touching disk, so a copy of the same key on disk stays in place.
                if (_memoryCacheManager.RemoveCacheItem(key, ref timeout, tt))
                {
                    tt.Add("RemoveItemFromCache memory completed ");
                    _cacheManagerStateStatistics.MemoryCacheStateStatistics.RemoveCounterSuccess.Inc();
                    memory = true;
                    return true;
                }
                else
                {
                    // A lock timeout on memory stops the call, and disk is not tried. The memory
                    // flag is set so that the elapsed time is recorded against the memory tier.
                    if (timeout == 0)
                    {
                        _cacheManagerStateStatistics.MemoryCacheStateStatistics.RemoveCounterUnSuccess.Inc();
                        memory = true;
                        tt.Add("RemoveItemFromCache memory completed (lock timeout " + cacheTimeoutLockRemove + "ms expired)");
                        tt.LogPrioritySet(LoggingPriority.Medium, true);
                    }
                    else
                    {
                        // Disk is tried only when memory reported a plain miss. Disk continues
                        // with whatever value memory left in timeout, not with a fresh budget.
                        if (_diskCacheManager.RemoveCacheItem(key, ref timeout, tt))
                        {
                            tt.Add("RemoveItemFromCache disk completed ");
                            _cacheManagerStateStatistics.DiskCacheStateStatistics.RemoveCounterSuccess.Inc();
                            disk = true;
                            return true;
                        }
                        else
                        {
                            if (timeout == 0)
                            {
                                _cacheManagerStateStatistics.DiskCacheStateStatistics.RemoveCounterUnSuccess.Inc();
                                disk = true;
                                tt.Add("RemoveItemFromCache disk completed (lock timeout " + cacheTimeoutLockRemove + "ms expired)");
                                tt.LogPrioritySet(LoggingPriority.Medium, true);
                            }
                            else
                            {
                                // This is reached only when neither tier held the key and neither
                                // lock expired. Both tiers count a miss, and no timing sample is
                                // recorded because neither flag is set.
                                _cacheManagerStateStatistics.MemoryCacheStateStatistics.RemoveCounterUnSuccess.Inc();
                                _cacheManagerStateStatistics.DiskCacheStateStatistics.RemoveCounterUnSuccess.Inc();
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                _cacheManagerStateStatistics.WriteException("RemoveItemFromCache", exc);
                _cacheLogObject.DebugToDB(
                    String.Format("RemoveItemFromCache (Exception:{0}) ", exc.ToString()), key);
                tt.Add("RemoveItemFromCache errorMessage: " + exc.Message);
                tt.Add("RemoveItemFromCache errorStackTrace: " + exc.StackTrace);
                tt.LogPrioritySet(LoggingPriority.High, true);
            }
            finally
            {
                _cacheLogObject.DebugToDB("RemoveItemFromCache completed ", key);
                double dur = sw.ElapsedMilliseconds;
                if (memory)
                {
                    _cacheManagerStateStatistics.MemoryCacheStateStatistics.RemoveTimeDistribution.Add((int)dur);
                }
                else if (disk)
                {
                    _cacheManagerStateStatistics.DiskCacheStateStatistics.RemoveTimeDistribution.Add((int)dur);
                }
                tt.Add(string.Format("RemoveItemFromCache completed duration {0} miliseconds", dur));
                if (dur > C_MAX_READ_DURATION)
                {
                    tt.LogPrioritySet(LoggingPriority.Medium, true);                  
                }
                tt.FlushWithPriority();
            }

            return false;

        }

        private bool RemoveItemFromCache(CacheItem item)
        {
            return RemoveItemFromCache(item.Key, C_TimeoutLockRemove);
        }
        private bool RemoveItemFromCache(CacheItem item, int timeout)
        {
            return RemoveItemFromCache(item.Key, timeout);
        }

        /// <summary>
        /// Odstraní objekt z cache
        /// Při zasekávání se čeká pouze C_TimeoutLockRemove  poté po uplynutí doby se vrací false & item se neodstraní
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <returns>true, které měně se podařilo hodnotu ze cache odstranit</returns>
        public bool Remove(string objectType, string id, int userID, int languageID, int userRoleID,
            int userGroupID, int sessionID)
        {

            return RemoveItemFromCache(
                CreateKey(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID));
          
        }
        /// <summary>
        /// Odstraní objekt z cache
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="timeout">Lockovací "timeout". Při zasekávání se čeká pouze tento čas poté po uplynutí doby se vrací false & item se neodstraní
        /// Při odstraňování item se sekvenčně pokusí odstranit z paměťové a posléze z disk cache, pokud na to zbývá čas </param>
        /// <returns>true, pokud byl item odstraněn
        /// false pokud při aktivním lockování nebyla ve stanovené lhůtě získána možnost item odstranit
        /// nebo pokud item nebyl v cache přítomen </returns>
        public bool Remove(string objectType, string id, int userID, int languageID, int userRoleID,
            int userGroupID, int sessionID, int timeout)
        {

            return RemoveItemFromCache(
                CreateKey(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID), timeout);
        }
        /// <summary>
        /// Odstraní objekt uložený jen pod typem (bez ID, uživatele, jazyka, role, skupiny a session)
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <returns>true, které měně se podařilo hodnotu ze cache odstranit</returns>
        public bool Remove(string objectType)
        {
            return Remove(objectType, "", 0, 0, 0, 0, 0);
        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako type
        /// </summary>
        /// <param name="type">datový type</param>
        /// <returns>true, které měně se podařilo hodnotu ze cache odstranit</returns>
        public bool RemoveAllByObjectType(Type type)
        {
            List<string> types = new List<string>();

            //category
            string s = string.Format("$$__{0}__", type.ToString());
            types.Add(s);

            // This is the second naming form for the same type, and it must be kept in step with
            // the form above and with the copies in the other overloads.
            s = string.Format("$$__{0}_&_", type.ToString());
            types.Add(s);

            return RemoveAllByObjectTypes(types.ToArray());
        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako type a ID je shodné
        /// </summary>
        /// <param name="type">datový type</param>
        /// <param name="id">id</param>
        /// <returns>vždy false</returns>
        public bool RemoveAllByObjectTypeAndID(Type type, int id)
        {
            List<string> types = new List<string>();

            //category
            string s = string.Format("$$__{0}__", type.ToString());             
            types.Add(s);

            s = string.Format("$$__{0}_&_", type.ToString());           
            types.Add(s);

            return RemoveAllByObjectTypesAndID(types.ToArray(), id);
        }

        /// <summary>
        /// hsTypes holds hash codes of type names, not the names themselves, and they are compared
        /// with CacheItem.ObjectType. Two different names with the same hash would both be matched.
        /// </summary>
        private void RemoveAllByObjectType(ICacheManager icManager, HashSet<int> hsTypes, CacheTracer tracer)
        {
            bool remove = false;

            //hledání s indexem
            foreach (int hsTypesItem in hsTypes)
            {
                // GetCopyKeysByType returns a copy of the keys indexed under that type, or null
                // when the tier has no index for it. Working on a copy lets items be removed while
                // the loop runs.
                List<string> list = icManager.GetCopyKeysByType(hsTypesItem);
                if (list != null)
                {
                    foreach (string key1 in list)
                    {
                        string key = key1;
                        // int.MaxValue makes each removal wait as long as its lock is held, so
                        // bulk invalidation does not skip items because of contention.
                        int timeout = int.MaxValue;
                        icManager.RemoveCacheItem(key, ref timeout, tracer);
                    }
                    remove = true;
                }
            }
            //hledání bez indexu, čilesložité
            if (!remove && hsTypes.Count != 0)
            {
                // A shallow copy is scanned, so items added after the copy was taken are not
                // removed by this call.
                Hashtable ht = icManager.GetShallowCopyItems();
                foreach (object key1 in ht.Keys)
                {
                    string key = (string)key1;
                    CacheItem cItem = (CacheItem)ht[key];

                    // A null entry in the copy is skipped rather than cast-checked, so stale slots
                    // do not stop the loop.
                    if (cItem != null && hsTypes.Contains(cItem.ObjectType))
                    {
                        int timeout = int.MaxValue;
                        icManager.RemoveCacheItem(key, ref timeout, tracer);
                    }
                }
            }

        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako objectType
        /// </summary>
        /// <param name="objectType">datový type</param>
        /// <returns>true, které měně se podařilo hodnotu ze cache odstranit</returns>
        public bool RemoveAllByObjectType(string objectType)
        {
            _cacheLogObject.DebugToDB("RemoveAllByObjectType started", objectType);
            Stopwatch sw = Stopwatch.StartNew();
            CacheTracer tt = null;
            tt = new CacheTracer(_cacheSharedObject.CacheLogToFile, true, LoggingPriority.None);
            tt.Add("Started RemoveAllByObjectType (" + objectType + ")");

            try
            {

                HashSet<int> hsTypes = new HashSet<int>();

                // Only the hash of the exact name is used here. No case variants are added, unlike
                // the array overload.
                hsTypes.Add(objectType.GetHashCode());

                RemoveAllByObjectType(_memoryCacheManager, hsTypes,tt);
                RemoveAllByObjectType(_diskCacheManager, hsTypes, tt);

                return true;

            }
            catch (Exception exc)
            {
                _cacheManagerStateStatistics.WriteException("RemoveAllByObjectType", exc);
                _cacheLogObject.DebugToDB(
                    String.Format("RemoveAllByObjectType (Exception:{0}) ", exc.ToString()), objectType);
                tt.Add("RemoveAllByObjectType errorMessage: " + exc.Message);
                tt.Add("RemoveAllByObjectType errorStackTrace: " + exc.StackTrace);
                tt.LogPrioritySet(LoggingPriority.High, true);
            }
            finally
            {
                _cacheLogObject.DebugToDB("RemoveAllByObjectType completed ", objectType);
                double dur = sw.ElapsedMilliseconds;
                _cacheManagerStateStatistics.RemoveAllByObjectTypeTimeDistribution.Add((int)dur);
                tt.FlushWithPriority();
            }

            return false;
        }
      
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako jeden z types
        /// </summary>
        /// <param name="types">datové typy</param>
        /// <returns>true, které měně se podařilo hodnotu ze cache odstranit</returns>
        public bool RemoveAllByObjectTypes(Type[] types)
        {
            List<string> typesArray = new List<string>();
            
            // Every type adds two names, so n types give 2n names. Each name then adds up to three
            // case-variant hashes.
            foreach (Type objectType in types)
            {
                //category
                string s = string.Format("$$__{0}__", objectType.ToString());
                typesArray.Add(s);

                s = string.Format("$$__{0}_&_", objectType.ToString());              
                typesArray.Add(s);
            }
            return RemoveAllByObjectTypes(typesArray.ToArray());
        }

        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako jeden z objectTypes
        /// </summary>
        /// <param name="objectTypes">datové typy</param>
        /// <returns>true, které měně se podařilo hodnotu ze cache odstranit</returns>
        public bool RemoveAllByObjectTypes(string[] objectTypes)
        {
            _cacheLogObject.DebugToDB("RemoveAllByObjectTypes started", string.Join(",",objectTypes));
            Stopwatch sw = Stopwatch.StartNew();
            CacheTracer tt = null;
            tt = new CacheTracer(_cacheSharedObject.CacheLogToFile, true, LoggingPriority.None);
            tt.Add("Started RemoveAllByObjectTypes (" + string.Join(",", objectTypes) + ")");
            
            try
            {

                

                HashSet<int> hsTypes = new HashSet<int>();

                foreach ( string objectType in objectTypes)
                {
                    // Hashes of the name as given, in upper case and in lower case are all added.
                    // This lets items stored under a differently cased type name match, for
                    // example "Product", "PRODUCT" and "product".
                    int hash = objectType.GetHashCode();
                    hsTypes.Add(hash);

                    hash = objectType.ToUpper().GetHashCode();
                    // Contains before Add only skips duplicates. HashSet.Add would ignore them
                    // anyway, so the set ends up with at most three hashes per name.
                    if (!hsTypes.Contains(hash)) hsTypes.Add(hash);

                    hash = objectType.ToLower().GetHashCode();
                    if (!hsTypes.Contains(hash)) hsTypes.Add(hash);
                }

                // Memory is cleared before disk. An error in the memory pass stops the call before
                // disk is touched, and the method returns false.
                RemoveAllByObjectType(_memoryCacheManager, hsTypes, tt);
                RemoveAllByObjectType(_diskCacheManager, hsTypes, tt);

                return true;
            }
            catch (Exception exc)
            {
                _cacheManagerStateStatistics.WriteException("RemoveAllByObjectTypes", exc);
                _cacheLogObject.DebugToDB(
                    String.Format("RemoveAllByObjectTypes (Exception:{0}) ", exc.ToString()), string.Join(",",objectTypes));
                tt.Add("RemoveAllByObjectTypes errorMessage: " + exc.Message);
                tt.Add("RemoveAllByObjectTypes errorStackTrace: " + exc.StackTrace);
                tt.LogPrioritySet(LoggingPriority.High, true);
            }
            finally
            {
                _cacheLogObject.DebugToDB("RemoveAllByObjectTypes completed ", string.Join(",", objectTypes));
                double dur = sw.ElapsedMilliseconds;
                _cacheManagerStateStatistics.RemoveAllByObjectTypesTimeDistribution.Add((int)dur);
                tt.FlushWithPriority();
            }
            return false;
        }

        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako jeden z objectTypes a ID je shodné
        /// </summary>
        /// <param name="objectTypes">datové typy</param>
        /// <returns>vždy false</returns>
        public bool RemoveAllByObjectTypesAndID(string[] objectTypes, int ID)
        {
            for (int i = 0; i < objectTypes.Length; i++)
            {
                // ID is converted to its decimal string so that its hash matches the way ids are
                // passed as strings elsewhere.
                RemoveAllByObjectTypeAndID(objectTypes[i], ID.ToString());
            }

            return false;
        }

        private void RemoveAllByObjectTypeAndID(ICacheManager icManager, int hashType, int hashID, CacheTracer tracer)
        {
            // The shallow copy is taken once, before the index is read, and it is used to look up
            // each indexed key. A key indexed after the copy was taken finds no item and is
            // skipped.
            Hashtable cacheItems = icManager.GetShallowCopyItems();

            //hledání s indexem
            List<string> list = icManager.GetCopyKeysByType(hashType);
            if (list != null)
            {
                foreach (string key1 in list)
                {
                    string key = key1;
                    CacheItem cacheItem = (CacheItem)cacheItems[key];
                    if (cacheItem != null && cacheItem.ID.Equals(hashID))
                    {
                        int timeout = int.MaxValue;
                        icManager.RemoveCacheItem(key, ref timeout, tracer);
                    }
                }
            }
            else //hledání bez indexu, čilesložité
            {
                foreach (object key1 in cacheItems.Keys)
                {
                    string key = (string)key1;
                    CacheItem cacheItem = (CacheItem)cacheItems[key];
                    if (cacheItem != null &&
                        cacheItem.ObjectType == hashType &&
                        cacheItem.ID == hashID)
                    {
                        int timeout = int.MaxValue;
                        icManager.RemoveCacheItem(key, ref timeout, tracer);
                    }
                }
            }
        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako objectType a ID je shodné
        /// </summary>
        /// <param name="objectType">datový type</param>
        /// <param name="id">id</param>
        /// <returns>true, které měně se podařilo hodnotu ze cache odstranit</returns>
        public bool RemoveAllByObjectTypeAndID(string objectType, string id)
        {
            _cacheLogObject.DebugToDB("RemoveAllByObjectTypeAndID started", objectType);
            Stopwatch sw = Stopwatch.StartNew();
            CacheTracer tt = null;
            tt = new CacheTracer(_cacheSharedObject.CacheLogToFile, true, LoggingPriority.None);
            tt.Add("Started RemoveAllByObjectTypeAndID (" + objectType + ")");

            try
            {
              
                // The type name and id are both reduced to hash codes, and those hashes are what
                // the tiers compare. Unlike RemoveAllByObjectTypes, no upper- or lower-case
                // variants are added here.
                RemoveAllByObjectTypeAndID(_memoryCacheManager, objectType.GetHashCode(), id.GetHashCode(), tt);
                RemoveAllByObjectTypeAndID(_diskCacheManager, objectType.GetHashCode(), id.GetHashCode(), tt);
                
                return true;
            }
            catch (Exception exc)
            {
                _cacheManagerStateStatistics.WriteException("RemoveAllByObjectTypeAndID", exc);
                _cacheLogObject.DebugToDB(
                    String.Format("RemoveAllByObjectTypeAndID (Exception:{0}) ", exc.ToString()), objectType);
                tt.Add("RemoveAllByObjectTypeAndID errorMessage: " + exc.Message);
                tt.Add("RemoveAllByObjectTypeAndID errorStackTrace: " + exc.StackTrace);
                tt.LogPrioritySet(LoggingPriority.High, true);
            }
            finally
            {
                _cacheLogObject.DebugToDB("RemoveAllByObjectTypeAndID completed ", objectType);
                double dur = sw.ElapsedMilliseconds;
                _cacheManagerStateStatistics.RemoveAllByObjectTypeAndIDTimeDistribution.Add((int)dur);
                tt.FlushWithPriority();
            }

            return false;
            
        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako type a ID je shodné
        /// </summary>
        /// <param name="objectType">datový type</param>
        /// <param name="id">id</param>
        /// <returns>vždy true</returns>
        public bool RemoveAllByObjectTypeAndID(Type objectType, string id)
        {
               
            bool ret = true;

            //category
            string s = string.Format("$$__{0}__", objectType.ToString());
            // The id is removed under both naming forms of the type, one after the other. Any
            // exception is handled inside the string overload, so this overload returns true.
            RemoveAllByObjectTypeAndID(s, id);
            //hit
            s = string.Format("$$__{0}_&_", objectType.ToString());
            RemoveAllByObjectTypeAndID(s, id);

            return ret;
        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako type a userRoleID je shodné
        /// </summary>
        /// <param name="objectType">datový type</param>
        /// <param name="userRoleID">id role uživatele</param>
        /// <param name="id">id</param>
        /// <returns>Nefunguje - vyhazuje exception</returns>
        public bool RemoveAllByObjectTypeAndIDAndUserRole(string objectType, string id, int userRoleID)
        {
            throw new Exception("RemoveAllByUserID not now implemented!");

        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž userID je shodné
        /// </summary>
        /// <param name="userID">ID uživatele</param>
        /// <returns>Nefunguje - vyhazuje exception</returns>
        public bool RemoveAllByUserID(int userID)
        {
            throw new Exception("RemoveAllByUserID not now implemented!"); 
        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž ObjectType je stejný jako objectType a userRoleID je shodné
        /// </summary>
        /// <param name="objectType">datový type</param>
        /// <param name="userRoleID">id role uživatele</param>
        /// <returns>Nefunguje - vyhazuje exception</returns>
        public bool RemoveAllByObjectTypeAndUserRoleID(string objectType, int userRoleID)
        {
            throw new Exception("RemoveAllByObjectTypeAndUserRoleID not now implemented!");
        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž sessionID je shodné
        /// </summary>
        /// <param name="sessionID">ID session uživatele</param>
        /// <returns>Nefunguje - vyhazuje exception</returns>
        public bool RemoveAllBySessionID(int sessionID)
        {
            throw new Exception("RemoveAllBySessionID not now implemented!");
        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž languageID je shodné
        /// </summary>
        /// <param name="languageID">ID jazyka</param>
        /// <returns>Nefunguje - vyhazuje exception</returns>
        public bool RemoveAllByLanguageID(int languageID)
        {
            throw new Exception("RemoveAllByLanguageID not now implemented!"); 
        }
        /// <summary>
        /// Odstraní všechny CacheItem, jejichž UserGroupID je shodné
        /// </summary>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <returns>Nefunguje - vyhazuje exception</returns>
        public bool RemoveAllByUserGroupID(int userGroupID)
        {
            throw new Exception("RemoveAllByUserGroupID not now implemented!");
        }

        #endregion
                
        #region Get

        /// <summary>
        /// Vrací data uložená jen pod typem (bez ID, uživatele, jazyka, role, skupiny a session)
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <returns> pokud data nejsou v cache vrací null, jinak jsou data</returns>
        public object Get(string objectType)
        {
            return Get(objectType, "", 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Vrací data uložená v cache
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <returns> pokud data nejsou v cache vrací null, jinak jsou data</returns>
        public object Get(string objectType, string id, int userID, int languageID, 
            int userRoleID, int userGroupID, int sessionID)
        {
            return Get(objectType, id, userID, languageID,
                userRoleID, userGroupID, sessionID, null, -1, -1, false);
        }
      
        /// <summary>
        /// Vrací data uložená v cache
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <returns> pokud data nejsou v cache vrací null, jinak jsou data</returns>
        public CacheDataMaker GetEx(string objectType, string id, int userID, int languageID,
            int userRoleID, int userGroupID, int sessionID)
        {
            return (CacheDataMaker)Get(objectType, id, userID, languageID,
                userRoleID, userGroupID, sessionID, null, -1, -1, true);
        }

        /// <summary>
        /// Vrací data uložená v cache
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="typeInstance">pokud je zadán, hledá se pouze v cache na disku</param>
        /// <returns> pokud data nejsou v cache vrací null, jinak jsou data</returns>
        public object Get(string objectType, string id, int userID, int languageID,
            int userRoleID, int userGroupID, int sessionID, Type typeInstance)
        {
            return Get(objectType, id, userID, languageID,
                  userRoleID, userGroupID, sessionID, typeInstance, -1, -1, false);
        }
        /// <summary>
        /// Vrací data uložená v cache
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="typeInstance">pokud je zadán, hledá se pouze v cache na disku</param>
        /// <returns> pokud data nejsou v cache vrací null, jinak jsou data</returns>
        public CacheDataMaker GetEx(string objectType, string id, int userID, int languageID,
            int userRoleID, int userGroupID, int sessionID, Type typeInstance)
        {
            return (CacheDataMaker)Get(objectType, id, userID, languageID,
                  userRoleID, userGroupID, sessionID, typeInstance, -1, -1, true);
        }
        /// <summary>
        /// Vrací data uložená v cache
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="typeInstance">pokud je zadán, hledá se pouze v cache na disku</param>
        /// <param name="fromIndex">pokud se jedná o collection item, určuje index od kterého se vzal záznam, jinak ignorováno</param>
        /// <param name="itemsCount">pokud se jedná o collection item, určuje počet položek, jinak ignorováno</param>
        /// <returns> pokud data nejsou v cache vrací null, jinak jsou data</returns>
        public object Get(string objectType, string id, int userID, int languageID,
            int userRoleID, int userGroupID, int sessionID, Type typeInstance, int fromIndex, int itemsCount)
        {
            return Get(objectType, id, userID, languageID,
                userRoleID, userGroupID, sessionID, typeInstance, fromIndex, itemsCount, false);       
        }
        /// <summary>
        /// Vrací data uložená v cache
        /// </summary>
        /// <param name="objectType">typ objektu</param>
        /// <param name="id">ID</param>
        /// <param name="userID">ID uživatele</param>
        /// <param name="languageID">ID jazyka</param>
        /// <param name="userRoleID">ID role uživatele</param>
        /// <param name="userGroupID">ID skupiny uživatele</param>
        /// <param name="sessionID">ID session</param>
        /// <param name="typeInstance">pokud je zadán, hledá se pouze v cache na disku</param>
        /// <param name="fromIndex">pokud se jedná o collection item, určuje index od kterého se vzal záznam, jinak ignorováno</param>
        /// <param name="itemsCount">pokud se jedná o collection item, určuje počet položek, jinak ignorováno</param>
        /// <returns> pokud data nejsou v cache vrací null, jinak jsou data</returns>
        public CacheDataMaker GetEx(string objectType, string id, int userID, int languageID,
            int userRoleID, int userGroupID, int sessionID, Type typeInstance, int fromIndex, int itemsCount)
        {
            return (CacheDataMaker)Get(objectType, id, userID, languageID,
                userRoleID, userGroupID, sessionID, typeInstance, fromIndex, itemsCount, true);
        }

        internal object Get(string objectType, string id, int userID, int languageID,
            int userRoleID, int userGroupID, int sessionID, Type typeInstance, int fromIndex, int itemsCount, bool returnCacheDataMaker)
        {
            _cacheLogObject.DebugToDB("Get started", objectType);
            Stopwatch sw = Stopwatch.StartNew();
            CacheTracer tt = null;
            tt = new CacheTracer(_cacheSharedObject.CacheLogToFile, true, LoggingPriority.None);
            tt.Add("Started Get (" + objectType + ")");

            bool memory = false;
            bool disk = false;

            try
            {
                // timeout is passed by ref to each tier and reset before each one. A tier sets it
                // to 0 when its lock wait ran out. A null result with timeout 0 means the lookup
                // was abandoned, not that the entry is missing.
                int timeout = -1;
                object returnObject = null;

                // A non-null typeInstance skips the memory tier entirely, so only the disk tier is
                // searched. The memory hit and miss counters are then left untouched.
                if (typeInstance == null)
                {
                    timeout = _memoryCacheSettings.TimeoutLockGet;

                    // returnCacheDataMaker is passed straight through to the tier. The GetEx
                    // overloads depend on it being true, because they cast the result to
                    // CacheDataMaker.
                    if ((returnObject = _memoryCacheManager.GetObject(objectType, id, userID, languageID,
                        userRoleID, userGroupID, sessionID, typeInstance, fromIndex, itemsCount,
                        ref timeout, tt, returnCacheDataMaker)) != null)
                    {
                        tt.Add("Get memory completed ");
                        _cacheManagerStateStatistics.MemoryCacheStateStatistics.GetCounterSuccess.Inc();
                        memory = true;
                        return returnObject;
                    }
                    // If the memory lock expired, the call returns null at once and never tries
                    // disk. So a busy memory tier can hide an entry that exists on disk.
                    if (timeout == 0)
                    {
                        _cacheManagerStateStatistics.MemoryCacheStateStatistics.GetCounterUnSuccess.Inc();
                        tt.Add("Get memory completed (lock timeout " + _memoryCacheSettings.TimeoutLockGet + "ms expired)");
                        tt.LogPrioritySet(LoggingPriority.Medium, true);
                        memory = true;
                        return null;
                    }
                }

                // The disk tier gets its own full TimeoutLockGet budget, not what was left over
                // from the memory attempt.
                timeout = _diskCacheSettings.TimeoutLockGet;

                if ((returnObject = _diskCacheManager.GetObject(objectType, id, userID, languageID,
                        userRoleID, userGroupID, sessionID, typeInstance, fromIndex, itemsCount,
                         ref timeout, tt, returnCacheDataMaker)) != null)
                {
                    tt.Add("Get disk completed ");
                    _cacheManagerStateStatistics.DiskCacheStateStatistics.GetCounterSuccess.Inc();
                    disk = true;
                    return returnObject;
                }
                if (timeout == 0)
                {
                    _cacheManagerStateStatistics.DiskCacheStateStatistics.GetCounterUnSuccess.Inc();
                    tt.Add("Get disk completed (lock timeout " + _diskCacheSettings.TimeoutLockGet + "ms expired)");
                    tt.LogPrioritySet(LoggingPriority.Medium, true);
                    disk = true;
                    return null;
                }
                // A memory miss is counted only when memory was actually searched, which matches
                // the skip above.
                if (typeInstance == null)
                    _cacheManagerStateStatistics.MemoryCacheStateStatistics.GetCounterUnSuccess.Inc();
                _cacheManagerStateStatistics.DiskCacheStateStatistics.GetCounterUnSuccess.Inc();
            }
            catch (Exception exc)
            {
                _cacheManagerStateStatistics.WriteException("Get", exc);
                _cacheLogObject.DebugToDB(
                    String.Format("Get (Exception:{0}) ", exc.ToString()), objectType);
                tt.Add("Get errorMessage: " + exc.Message);
                tt.Add("Get errorStackTrace: " + exc.StackTrace);
                tt.LogPrioritySet(LoggingPriority.High, true);
            }
            finally
            {
                _cacheLogObject.DebugToDB("Get completed ", objectType);
                double dur = sw.ElapsedMilliseconds;
                // Timing is recorded only for the tier that ended the call, either by a hit or by
                // a lock timeout. A plain miss on both tiers adds no timing sample.
                if (memory)
                {
                    _cacheManagerStateStatistics.MemoryCacheStateStatistics.GetTimeDistribution.Add((int)dur);
                }
                else if (disk)
                {
                    _cacheManagerStateStatistics.DiskCacheStateStatistics.GetTimeDistribution.Add((int)dur);
                }
                tt.Add(string.Format("Get completed duration {0} miliseconds", dur));
                if (dur > C_MAX_READ_DURATION)
                {
                    tt.LogPrioritySet(LoggingPriority.Medium, true);
                }

                tt.FlushWithPriority();
            }
            return null;
        }
       
        #endregion

        #region ClearCache

        public void ClearCache()
        {
            ClearCache(false);
        }
        public void ClearCache(bool bFreeResources)
        {
            // The tracer is flushed unconditionally in the finally block, not with
            // FlushWithPriority, so every clear is written to the trace.
            CacheTracer cacheTracer = new CacheTracer(_cacheSharedObject.CacheLogToFile, true, LoggingPriority.None);
            ICacheManager mem = null;
            ICacheManager disk = null;
            try
            {
                
                cacheTracer.Add("Started ClearCache");
                // _lockClearCache is static, so a clear on any CacheManager instance waits for a
                // clear on every other instance in the process.
                lock (_lockClearCache)
                {
                    _cacheManagerStateStatistics.LastClearCache.DateTime = DateTime.Now;
                    _cacheManagerStateStatistics.ClearCacheCounter.Inc();

                    _cacheManagerStateStatistics.MemoryCacheStateStatistics.SuccessToTracer(cacheTracer);
                    _cacheManagerStateStatistics.DiskCacheStateStatistics.SuccessToTracer(cacheTracer);

              
                    // mem and disk hold the current tiers so they can be disposed after their
                    // replacements are installed. They are set to null below when a tier is
                    // cleared in place, so that tier is not disposed.
                    mem = _memoryCacheManager;
                    disk = _diskCacheManager;


                    bool needCreateMem = true;
                    bool needCreateDisk = true;
                   

                    // A tier that supports IClearCacheManager and allows it is emptied in place
                    // and keeps its instance. Otherwise a new instance is created and initialized,
                    // and then it replaces the old one.
                    if (_memoryCacheManager is IClearCacheManager)
                    {
                        if ( ((IClearCacheManager)_memoryCacheManager).CanClearInstance())
                        {
                            needCreateMem = false;
                            ((IClearCacheManager)_memoryCacheManager).ClearInstance(bFreeResources);
                            mem = null;
                        }
                    }
                    

                    if (_diskCacheManager is IClearCacheManager)
                    {
                        if (((IClearCacheManager)_diskCacheManager).CanClearInstance())
                        {
                            needCreateDisk = false;
                            ((IClearCacheManager)_diskCacheManager).ClearInstance(bFreeResources);
                            disk = null;
                        }
                    
                    }

                    ICacheManager memMgr = null;
                    ICacheManager diskMgr = null;
                    // The refs start as null and are filled only for tiers whose flag is true. The
                    // fields are assigned only under the same flags, so a tier cleared in place is
                    // never overwritten with null.
                    CacheManagerCreateImplementationsAndInitialize(ref diskMgr, needCreateDisk, ref memMgr, needCreateMem);
                    if (needCreateMem)
                         _memoryCacheManager = memMgr;
                    if (needCreateDisk)
                         _diskCacheManager = diskMgr;

                    // Counters are restarted only after the new tiers are in place, and the old
                    // tiers are disposed last. This way the fields never point at a disposed tier.
                    _cacheManagerStateStatistics.RestartCounters();
                    if (mem != null)
                        mem.Dispose();
                    if (disk != null)
                        disk.Dispose();
                }
            }
            catch (Exception exc)
            {
                _cacheManagerStateStatistics.WriteException("ClearCache", exc);
                _cacheLogObject.DebugToDB
                    (String.Format("ClearCache (Exception:{0}) ", exc.ToString()));
                cacheTracer.Add("ClearCache errorMessage: " + exc.Message);
                cacheTracer.Add("ClearCache errorStackTrace: " + exc.StackTrace);
                cacheTracer.LogPrioritySet(LoggingPriority.High, true);
                // Unlike Add, Get and Remove, a failed clear is rethrown to the caller after it is
                // logged.
                throw;
            }
            finally
            {
                // The format string has no placeholders, so the empty argument array has no
                // effect.
                cacheTracer.Add(string.Format("ClearCache completed ", new object[] { }));
                cacheTracer.Flush();
            }
        }
        #endregion
        #region Properties
        public bool Enabled
        {
            get
            {
                return _cacheEnabled.Bool;
            }
            set
            {
                _cacheEnabled.Bool = value;
            }
        }
        
         public Quaretix.InShop.Misc.Logging.LogObject LogObject
        {
            get
            {
                return _cacheLogObject.LogObject;
            }
            set
            {
                _cacheLogObject.LogObject = value;
            }
        }

        public PerformanceCounterProvider PerformanceCounterProvider
        {
            get
            {
                return _cacheSharedObject.PerformanceCounterProvider;
            }
            set
            {
                _cacheSharedObject.PerformanceCounterProvider = value;
            }
       }
        /// <summary>
        /// Cesta zda adresář pro cache soubory na disku
        /// </summary>
        public string CacheDirectory
        {
            get
            {
                return _diskCacheManager.CacheDirectory;
            }
            set
            {
                // ReInit is called after the directory change so the disk tier starts using the
                // new path. A get or add running at the same moment may still use the old one.
                _diskCacheManager.CacheDirectory = value; 
                _diskCacheManager.ReInit();
            }
        }
       
        public int MaxCacheMemoryCapacity
        {
            get
            {
                return _memoryCacheSettings.MaxCountItem;
            }
            set
            {
                // Nothing happens when the value is unchanged, so setting the same capacity again
                // does not trigger ReInit.
                if ( value != _memoryCacheSettings.MaxCountItem)
                {
                    if (value >= 0)
                    {
                        // Values from 0 to 49 are raised to 50, and any negative value is stored
                        // as -1. For example, 10 becomes 50 and -7 becomes -1.
                        if (value < 50) _memoryCacheSettings.MaxCountItem = 50;
                        else _memoryCacheSettings.MaxCountItem = value;
                    }
                    else _memoryCacheSettings.MaxCountItem = -1;
                
                // ReInit is called only when the requested value differs from the current one.
                _memoryCacheManager.ReInit();
                }
            }
        }
        /// <summary>
        /// Maximální kapacita (limit) pro cache na disku
        /// </summary>
        public int MaxCacheDiskCapacity
        {
            get
            {
                return _diskCacheSettings.MaxCountItem;
            }
            set
            {
                if (value != _diskCacheSettings.MaxCountItem)
                {
                    if (value >= 0)
                    {
                        // The rule is the same as for memory capacity: values from 0 to 49 become
                        // 50, and negative values become -1.
                        if (value < 50) _diskCacheSettings.MaxCountItem = 50;
                        else _diskCacheSettings.MaxCountItem = value;
                    }
                    else _diskCacheSettings.MaxCountItem = -1;
                
                

                    _diskCacheManager.ReInit();
                }
            }
        }
        /// <summary>
        /// Práh maxima paměťové cache kdy dochází ke zkracování, range je definován mezi <1 až 50> %
        /// </summary>
        public int RemoveFactorMemory
        {
            get
            {
                return _memoryCacheSettings.RemoveFactor;
            }
            set
            {
                // The value is clamped to the range 1 to 50 without calling ReInit. For example,
                // 80 becomes 50 and 0 becomes 1.
                if (value > 50) _memoryCacheSettings.RemoveFactor = 50;
                else if (value < 1) _memoryCacheSettings.RemoveFactor = 1;
                else _memoryCacheSettings.RemoveFactor = value;
            }
        }
        /// <summary>
        /// Práh maxima diskové cache kdy dochází ke zkracování, range je definován mezi <1 až 50> %
        /// </summary>
        public int RemoveFactorDisk
        {
            get
            {
                return _diskCacheSettings.RemoveFactor;
            }
            set
            {
                // The clamp is the same, from 1 to 50. Each tier picks up the new value through
                // its shared settings object.
                if (value > 50) _diskCacheSettings.RemoveFactor = 50;
                else if (value < 1) _diskCacheSettings.RemoveFactor = 1;
                else _diskCacheSettings.RemoveFactor = value;
            }
        }
        /// <summary>
        /// Váha priority položky při zkracování cache
        /// </summary>
        public int PriorityWeight
        {
            get
            {
                // The getter reports the memory value only. The setter below writes the same value
                // to both tiers, so the two stay equal unless they are changed elsewhere.
                return _memoryCacheSettings.ShrinkPriorityWeightItem;
            }
            set
            {
                _memoryCacheSettings.ShrinkPriorityWeightItem = value;
                _diskCacheSettings.ShrinkPriorityWeightItem = value;
            }
        }
        /// <summary>
        /// Váha užití položky při zkracování cache
        /// </summary>
        public int UsageWeight
        {
            get
            {
                return _memoryCacheSettings.ShrinkUsageWeightItem;
            }
            set
            {
                // The value is written to both tiers, mirroring PriorityWeight. The getter reads
                // the memory tier.
                _memoryCacheSettings.ShrinkUsageWeightItem = value;
                _diskCacheSettings.ShrinkUsageWeightItem = value;
            }
        }
       
        ///<summary>
        ///Použití tabulky typů pro cache na disku
        ///</summary>
        public bool UseDiskTableTypes
        {
            // This only changes the settings flag. Whether a running tier rereads it is up to that
            // tier, because ReInit is not called here.
            get { return _diskCacheSettings.UseCacheTableTypes; }
            set { _diskCacheSettings.UseCacheTableTypes = value; }
        }
        /// <summary>
        /// Použití tabulky typů pro cache v paměti
        /// </summary>
        public bool UseMemoryTableTypes
        {
            get { return _memoryCacheSettings.UseCacheTableTypes; }
            set { _memoryCacheSettings.UseCacheTableTypes = value; }
        }
       
        /// <summary>
        /// Celkový počet záznamů uložených v paměti cache
        /// </summary>
        public long TotalItemsInMemory
        {
            get
            {
                // This reads the live count of the current memory tier, which changes after
                // ClearCache replaces the tier.
                return _memoryCacheManager.CacheItemCount;
            }
        }
        /// <summary>
        /// Celkový počet záznamů uložených na disku
        /// </summary>
        public long TotalItemsOnDisk
        {
            get
            {
                return _diskCacheManager.CacheItemCount;
            }
        }

        /// <summary>
        /// Odstraňování neuložených kolekci z cache
        /// </summary>
        public bool RemoveUnsavedCollection
        {
            get { return _removeUnsavedCollection; }
            set { _removeUnsavedCollection = value; }
        }
        /// <summary>
        /// Případným zneplatněním se nemaže cache pro všechny body ale náhodně vybrané
        /// </summary>
        public bool RandomCollectionCaching
        {
            get { return _randomCollectionCaching; }
            set { _randomCollectionCaching = value; }
        }
        /// <summary>
        /// V případě kolekci se šablonou a použitím SELECT_QUERY dojde zneplatněním  kolekci při save 
        /// </summary>
        public bool CollectionSaveUsedQuery
        {
            get { return _collectionSaveUsedQuery; }
            set { _collectionSaveUsedQuery = value; }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Uvolni interním CacheManager
        /// </summary>
        public void Dispose()
        {
            // Each tier is disposed if present. The manager is not usable afterwards, because the
            // fields are not cleared.
            if (_memoryCacheManager != null) _memoryCacheManager.Dispose();         
            if (_diskCacheManager != null) _diskCacheManager.Dispose();
            
        }
        #endregion

        /// <summary>
        /// The returned table is a shallow copy. Its CacheItem objects are the live instances held
        /// by the tier.
        /// </summary>
        public Hashtable GetShallowCopyMemoryItems()
        {
            return _memoryCacheManager.GetShallowCopyItems();
        }

        public Hashtable GetShallowCopyDiskItems()
        {
            return _diskCacheManager.GetShallowCopyItems();
        }

        public void ShrinkMemoryCache()
        {
            _memoryCacheManager.ShrinkCache();
        }

        public void ShrinkDiskCache()
        {
            _diskCacheManager.ShrinkCache();
        }

        public string GetDiskCacheType()
        {
            return _diskCacheManager.GetType().Name;
        }
        public string GetMemoryCacheType()
        {
            return _memoryCacheManager.GetType().Name;
        }

        /// <summary>
        /// Both arrays are passed by ref and are filled by the disk tier from the given items.
        /// </summary>
        public void GetDiskSortedScoreArrayListKeys(Hashtable items, ref string[] sortedKeys, ref int[] sortedScore)
        {
            _diskCacheManager.GetSortedScoreArrayListKeys(items, ref sortedKeys, ref sortedScore);
        }
        public void GetMemorySortedScoreArrayListKeys(Hashtable items, ref string[] sortedKeys, ref int[] sortedScore)
        {
            _memoryCacheManager.GetSortedScoreArrayListKeys(items, ref sortedKeys, ref sortedScore);
        }

        public void WriteMessageToFileLog(string message)
        {
            _cacheFileLog.Write(message);
        }


    }
}
