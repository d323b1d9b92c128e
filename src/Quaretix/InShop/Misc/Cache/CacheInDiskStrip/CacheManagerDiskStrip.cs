/*
 * Keeps cache entries in an in-memory locked hash table while their serialized data lives in files
 * under a per-instance directory, spread over 50 numbered strip subfolders chosen by lowest fill.
 * Initialize must run before any other member: it builds the item table, the counters, the type
 * table and the shrink helper, which calls back into RemoveCacheItem and reads the live item
 * count. AddCacheItem prepares data with DiskStripDataHelper, inserts a new entry or updates an
 * existing one, writes its file and keeps the source data as a weak reference. Reads go through
 * GetObject, which tries in-memory data, then weak references, then the file, and drops the entry
 * when its file is missing, stuck or raises an I/O error. Removal, disposal and clearing update
 * the counters and hand bulk removal to a background thread registered with the hosting
 * environment.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Web.Hosting;
using System.Collections.Generic;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.Misc.Cache.CacheInDiskStrip
{
  /// <summary>
  /// Every item this manager handles must be a CacheItemDiskStrip; GetCacheItemDiskStripWithTest
  /// throws for anything else, including items made by another manager.
  /// </summary>
  internal class CacheManagerDiskStrip : ICacheManager, IDisposable, IClearCacheManager
  {
    /// <summary>
    /// Extension texts for data and index files; the paths built below append the same text
    /// directly.
    /// </summary>
    public const string C_FileNameExtension = "dat";
    public const string C_IndexNameExtension = "idx";

    private CacheSharedObjects _sharedObjects = null;
    private CacheSettings _settings = null;
    /// <summary>
    /// Maps the composite key to its CacheItemDiskStrip and is sized from MaxCountItem and
    /// CountItemsInPart.
    /// </summary>
    private LockHashTables _items = null;
    /// <summary>
    /// Counts live entries separately from the table: it is raised only when a new key is inserted
    /// and lowered only when a key is removed. The shrink helper and the utilization counter both
    /// read it.
    /// </summary>
    private LockLong _countItems = null;

    /// <summary>
    /// Per object type list of keys, kept in step with _items only while UseCacheTableTypes is on.
    /// </summary>
    private CacheTableTypes _cTableTypes = null;

    private ShrinkDiskStrip _shrink = null;
    /// <summary>
    /// Stays null when no RootDirectory is configured, and AddCacheItem then refuses every item.
    /// </summary>
    private string _cacheDirectory = null;
    private Random _random = null;
    /// <summary>
    /// One counter per strip holding how many live entries were placed in it;
    /// CreateFileNameWithPath picks the lowest one.
    /// </summary>
    private LockLong[] _stripCounters;
    private const int C_StripCount = 50;
    /// <summary>
    /// Limit used by CanClearInstance, both for live items and, doubled, for successful adds.
    /// </summary>
    private int C_MAX_ITEMS_FOR_CLEAN = 100;
    public CacheManagerDiskStrip()
    {
      _random = new Random();
    }

    /// <summary>
    /// Sets up all per-instance state; the cache directory name is only chosen here, and the folder
    /// itself is created lazily when the first file is placed in it.
    /// </summary>
    public void Initialize(CacheSharedObjects sharedObjects, CacheSettings cacheSettings)
    {
      _sharedObjects = sharedObjects;
      _settings = cacheSettings;
      _items = new LockHashTables(_settings.MaxCountItem, _settings.CountItemsInPart);
      _countItems = new LockLong();
      _cTableTypes = new CacheTableTypes();
      // The count delegate reads the _countItems field at call time, so after ReInit the shrink
      // helper sees the new counter rather than the old one.
      _shrink = new ShrinkDiskStrip(_sharedObjects, _settings,
                                       new ShrinkBase.d_CountItems(delegate
                                                                   {
                                                                     return _countItems.Long;
                                                                   }),
                                       new ShrinkBase.d_RemoveCacheItem(RemoveCacheItem));
      if (!string.IsNullOrEmpty(_settings.RootDirectory))
      {
        // The directory name is a timestamp plus a random suffix, for example
        // "<root>\<timestamp>-<random number>". New suffixes are drawn while the folder already
        // exists, but after 1001 retries the loop gives up and the last candidate is used even if
        // it exists.
        string s = DateTime.Now.ToString("yyMMddhhmmss");
        _cacheDirectory = Path.Combine(_settings.RootDirectory, s);
        string baseDirectory = _cacheDirectory;
        _cacheDirectory = _cacheDirectory + "-" + _random.Next().ToString();
        int i = 0;
        while (Directory.Exists(_cacheDirectory))
        {
          _cacheDirectory = baseDirectory + "-" + _random.Next().ToString();
          i++;
          if (i > 1000) break;
        }
      }
      // All strips start empty.
      _stripCounters = new LockLong[C_StripCount];
      for (int i = 0; i < _stripCounters.Length; i++) _stripCounters[i] = new LockLong(0);
    }

    public void ReInit()
    {
      // The item table, item count and type table are replaced; the strip counters keep their
      // old values.
      _items = new LockHashTables(_settings.MaxCountItem, _settings.CountItemsInPart);
      _countItems = new LockLong();
      _cTableTypes = new CacheTableTypes();
    }


    public CacheItem CreateCacheItem(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime invalidateTime, CacheType cacheType, bool randomData)
    {
      return new CacheItemDiskStrip(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID, priority, invalidateTime, cacheType, randomData);
    }

    /// <summary>
    /// Returns a shallow copy so callers such as the shrink helper can walk the entries without
    /// holding the table locks.
    /// </summary>
    public Hashtable GetShallowCopyItems()
    {
      return _items.Clone();
    }

    /// <summary>
    /// The shrink helper scores items by the configured priority and usage weights; both output
    /// arrays are replaced and stay parallel, so sortedScore[i] belongs to sortedKeys[i].
    /// </summary>
    public void GetSortedScoreArrayListKeys(Hashtable items, ref string[] sortedKeys, ref int[] sortedScore)
    {
      ArrayList sorted = _shrink.GetSortedScoreArayList(items, _settings.ShrinkPriorityWeightItem, _settings.ShrinkUsageWeightItem);
      sortedKeys = new string[sorted.Count];
      sortedScore = new int[sorted.Count];
      int i = 0;
      foreach (ShrinkCacheItemInfo item in sorted)
      {
        sortedKeys[i] = item.Key;
        sortedScore[i] = item.Score;
        i++;
      }
    }
    /// <summary>
    /// Returns null, not an empty list, when type tables are disabled, so callers must tell the two
    /// apart.
    /// </summary>
    public List<string> GetCopyKeysByType(int hashType)
    {
      if (_settings.UseCacheTableTypes)
      { return _cTableTypes.Clone(hashType); }
      return null;
    }

    /// <summary>
    /// Returns true when the item was inserted or an existing entry with the same key was updated,
    /// and false when the cache is off, there is no directory, data preparation fails or a lock
    /// wait runs out of the timeout budget.
    /// </summary>
    public bool AddCacheItem(string key, CacheItem item, object data, ref int timeout, CacheTracer tracer)
    {
      _sharedObjects.CacheLogObject.DebugToDB("Started AddCacheItem to disk", key);
      if (!_settings.CacheEnabled.Bool)
      {
        _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (not enabled)", key);
        return false;/********************* RETURN FALSE ***********************/
      }
      if (_cacheDirectory == null)
      {
        _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (cacheDirectory is null)", key);
        return false;/********************* RETURN FALSE ***********************/
      }
      // KeyInit and AddedOn are set on the new item before any lookup, so the same object can be
      // published directly if the key is absent.
      CacheItemDiskStrip cids = GetCacheItemDiskStripWithTest(item);
      cids.KeyInit(key);
      cids.AddedOn.DateTime = DateTime.Now;

      // Cleanup steps gathered here run in reverse order in the finally block, after the item's
      // write lock is released; the helper's disposal is registered first, so it runs last.
      ActionList actions = new ActionList();


      DiskStripDataHelper dsDataHelper = new DiskStripDataHelper();
      // The helper is disposed by hand on this path because its disposal is not yet in the action
      // list.
      if (!dsDataHelper.PrepareData(cids.CacheType, data, cids.AddedOn.DateTime, tracer))
      {
        _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (PrepareData error)", key);
        dsDataHelper.Dispose();
        return false;//*************** RETURN ***************
      }
      actions.Add(() => dsDataHelper.Dispose());


      // The new item is write-locked before it can appear in the table, so a reader that finds it
      // right after TryUpgrade blocks until its file has been written.
      cids.EnterWriteLock();
      try
      {
        object foundItem;
        // An existing key is updated in place; the new cids object is then dropped and only its
        // priority and invalidate time are copied over.
        if ((foundItem = _items.TryRead(key, ref timeout)) != null)
        {
          CacheItemDiskStrip foundCacheItemDiskStrip = GetCacheItemDiskStripWithTest(foundItem);
          if (UpdateItemByItem(foundCacheItemDiskStrip, cids, dsDataHelper, ref timeout, tracer, actions))
          {
            _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (actualized)", key);
            return true;//******************** RETURN TRUE *******************
          }
          _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (timeout)", key);
          return false;//******************** RETURN FALSE *******************
        }
        // TryUpgrade returns either cids itself when it was inserted, or the entry another thread
        // inserted in the meantime, which ReferenceEquals tells apart; null means the lock wait
        // timed out.
        if ((foundItem = _items.TryUpgrade(key, cids, ref timeout)) != null)
        {
          CacheItemDiskStrip foundCacheItemDiskStrip = GetCacheItemDiskStripWithTest(foundItem);
          if (!ReferenceEquals(foundCacheItemDiskStrip, cids))
          {
            if (UpdateItemByItem(foundCacheItemDiskStrip, cids, dsDataHelper, ref timeout, tracer, actions))
            {
              _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (actualized)", key);
              return true;
            }
            _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (timeout)", key);
            return false;
          }

          // The count and the type table change only for a genuinely new entry, never for an
          // update.
          _countItems.Inc();
          if (_settings.UseCacheTableTypes)
          {
            _cTableTypes.Add(cids.ObjectType, cids.Key);
          }


          // The strip, its counter and the file path are assigned before SaveData, which receives
          // cids with DataFileName already set.
          CreateFileNameWithPath(cids);

          DiskStripDataHelper.ActionDataOutput ado;
          ado = dsDataHelper.SaveData(cids, ref timeout, tracer, actions);

          if (ado.DataOnDisk || ado.DataInMemory)
          {
            _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (added)", key);
            if (ado.DataOnDisk)
            {
              //necham v pameti
              cids.WeakReferences.AddFirst(WeakReferences.CreateKey(dsDataHelper.StartIndex, dsDataHelper.CountIndexes), dsDataHelper.SourceData);
            }
          }
          else
          {
            _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (added, but not saved in file)", key);
          }
          UpdateCacheUtilizationCounters();

          // Reaching the limit starts a background shrink; for example with MaxCountItem 1000 the
          // shrink starts when the 1000th entry is added. A limit of 0 disables this.
          if (_settings.MaxCountItem > 0 && _countItems.Long >= _settings.MaxCountItem)
          {
            _shrink.Start(_items);//neocekavam jeho dokonceni
          }

          return true;
        }
      }
      finally
      {
        cids.ExitWriteLock();
        // The lock is released before the cleanup actions run, so disposing the helper never holds
        // up readers of the item.
        actions.DoActionsLiFo();
      }
      // Reached only when TryUpgrade returned null, meaning the table lock could not be taken in
      // time.
      _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (timeout)", key);
      return false;
    }

    /// <summary>
    /// The entry leaves the table before its lock is taken, so the count, type table and removal
    /// statistic change even when the later lock or file wait fails and false is returned.
    /// </summary>
    public bool RemoveCacheItem(string key, ref int timeout, CacheTracer tracer)
    {
      _sharedObjects.CacheLogObject.DebugToDB("Started RemoveCacheItem from memory", key);

      if (!_settings.CacheEnabled.Bool)
      {
        _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (not enabled)", key);
        return false;//******************** RETURN FALSE *******************
      }


      CacheItem ci = null;
      if ((ci = (CacheItem)_items.TryRemove(key, ref timeout)) != null)
      {
        _countItems.Dec();

        _sharedObjects.CacheCurrentStateAndStatistics.RemoveInternalCounter.Inc();
        if (_settings.UseCacheTableTypes)
        {
          _cTableTypes.Remove(ci.ObjectType, ci.Key);
        }
        // Marks the item deleted so a CacheDataMaker still holding it gets null from the
        // GetDiskStrip methods instead of reading its file.
        ci.SetDataDeleted();

        CacheItemDiskStrip cids = GetCacheItemDiskStripWithTest(ci);
        // The write lock waits out current readers of this item before its files are touched.
        if (!cids.TryEnterWriteLock(ref timeout))
        {
          _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (file access timeout)", key);
          return false;//******************** RETURN false *******************
        }
        try
        {
          if (!cids.TryIsDataFileReadyForReading(ref timeout))
          {
            tracer.Add("RemoveCacheItem completed (file not ready " + cids.TimeDataFilePrepare + "ms)");
            tracer.LogPrioritySet(LoggingPriority.Detail, true);
            return false;//******************** RETURN false *******************
          }
          // Only random-data items have their files deleted here; files of other items stay on
          // disk.
          if (cids.RandomData)
          {
            //Pokud jsou random data pak uvolnim soubory
            try
            {
              if (File.Exists(cids.DataFileName))
              {
                File.Delete(cids.DataFileName);
                // Failures while deleting are rethrown with the file name, and the finally block
                // still releases the write lock.
                if (cids.DataFileIndexExtensionExist && File.Exists(cids.DataFileName + ".idx")) File.Delete(cids.DataFileName + ".idx");
              }
            }
            catch (Exception ex)
            {
              throw new Exception("Delete file \"" + cids.DataFileName + "\" error.", ex);
            }
          }
          // Lowers the strip counter so the next placement may choose this strip again.
          DeleteItemFromStrip(cids);
          _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (removed)", key);
          UpdateCacheUtilizationCounters();
          return true;
        }
        finally
        {
          cids.ExitWriteLock();
        }
      }
      else
      {
        // A budget spent down to zero means the table lock timed out; otherwise the key was simply
        // absent.
        if (timeout == 0)
        {
          _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (timeout)", key);
        }
        else
        {
          _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (item not exist)", key);
        }
        return false;//********************* RETURN FALSE ***********************/
      }
    }

    /// <summary>
    /// Index and count of -1 ask for the whole stored object rather than a slice.
    /// </summary>
    public object GetDiskStripData(CacheItem item)
    {
      return GetDiskStripIndexData(item, -1, -1, null);
    }

    public object GetDiskStripTypeData(CacheItem item, Type typeInstance)
    {
      return GetDiskStripIndexData(item, -1, -1, typeInstance);
    }
    
    /// <summary>
    /// Used by CacheDataMaker for deferred reads: each call builds its own tracer and starts from
    /// the TimeoutLockGet budget. Exceptions are recorded in the statistics and the trace and end
    /// in a null result, so callers only ever see null on failure.
    /// </summary>
    public object GetDiskStripIndexData(CacheItem item, int fromIndex, int itemsCount, Type typeInstance)
    {
      if (!_settings.CacheEnabled.Bool || item == null) return null;

      CacheTracer tracer = new CacheTracer(_sharedObjects.CacheLogToFile, true);
      object resultData = null;
      try
      {
        CacheItemDiskStrip cids = GetCacheItemDiskStripWithTest(item);
        // Items already removed are not read even when their files still exist.
        if (cids.DataDeleted) return null;
        int timeout = _settings.TimeoutLockGet;
        resultData = GetObject(cids, typeInstance, fromIndex, itemsCount, ref timeout, tracer, false);
        if (resultData != null) tracer.Add("GetDiskStripIndexData completed ");
        if (timeout == 0)
        {
          tracer.Add("GetDiskStripIndexData completed (lock timeout " + _settings.TimeoutLockGet + "ms expired)");
          tracer.LogPrioritySet(LoggingPriority.Detail, true);
        }
      }
      catch (Exception ex)
      {
        _sharedObjects.CacheManagerStateAndStatistics.WriteException("GetDiskStripIndexData", ex);
        tracer.Add("GetDiskStripIndexData errorMessage: " + ex.Message);
        tracer.Add("GetDiskStripIndexData errorStackTrace: " + ex.StackTrace);
        tracer.LogPrioritySet(LoggingPriority.Error, true);
      }
      finally
      {
        tracer.FlushWithPriority();
      }
      return resultData;
    }

    /// <summary>
    /// Same path as the index read, but returns the item's PartData and uses a tracer built with
    /// false as its second argument.
    /// </summary>
    public object GetDiskStripPartData(CacheItem item)
    {
      if (!_settings.CacheEnabled.Bool || item == null) return null;

      CacheTracer tracer = new CacheTracer(_sharedObjects.CacheLogToFile, false);
      object resultData = null;
      try
      {
        CacheItemDiskStrip cids = GetCacheItemDiskStripWithTest(item);
        if (cids.DataDeleted) return null;
        int timeout = _settings.TimeoutLockGet;
        resultData = GetObject(cids, null, -1, -1, ref timeout, tracer, true);
      }
      catch (Exception ex)
      {
        _sharedObjects.CacheManagerStateAndStatistics.WriteException("GetDiskStripPartData", ex);
        tracer.Add("GetDiskStripPartData errorMessage: " + ex.Message);
        tracer.Add("GetDiskStripPartData errorStackTrace: " + ex.StackTrace);
        tracer.LogPrioritySet(LoggingPriority.Error, true);
      }
      finally
      {
        tracer.FlushWithPriority();
      }
      return resultData;
    }

    /// <summary>
    /// Builds the key from all identity values, then compares the stored hash codes of object type
    /// and id as a second check. With returnCacheDataMaker it returns a deferred accessor without
    /// reading data or checking expiry. It returns null when the cache is off, the key is missing,
    /// a lock times out, the identity check fails, or the item is expired or unreadable.
    /// </summary>
    public object GetObject(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, Type typeInstance, int fromIndex, int itemsCount, ref int timeout, CacheTracer tracer, bool returnCacheDataMaker)
    {
      _sharedObjects.CacheLogObject.DebugToDB("Started GetObject from disk", objectType, id, Convert.ToString(userID), Convert.ToString(languageID), Convert.ToString(userRoleID), Convert.ToString(userGroupID), typeInstance == null ? "null" : typeInstance.Name, Convert.ToString(fromIndex), Convert.ToString(itemsCount));

      if (!_settings.CacheEnabled.Bool)
      {
        _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (not enabled)", objectType);
        return null;//********************** RETURN ******************************
      }

      string key = _sharedObjects.CreateKey(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID);
      object foundItem = null;
      if ((foundItem = _items.TryRead(key, ref timeout)) != null)
      {
        CacheItemDiskStrip cids = GetCacheItemDiskStripWithTest(foundItem);

        // The stored ObjectType and ID are compared against GetHashCode of the requested strings,
        // so an entry found under the key but with a different type or id is treated as a miss.
        if (objectType.GetHashCode() != cids.ObjectType || cids.ID != id.GetHashCode())
        {
          tracer.Add("GetObject completed (object has a different type, or id)");
          tracer.LogPrioritySet(LoggingPriority.Detail, true);
          _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object has a different type, or id)", key);
          return null;//********************** RETURN NULL ******************************
        }
        else
        {
          if (returnCacheDataMaker)
          {
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (CacheDataMaker returned)", key);
            return new CacheDataMaker(cids, new GetData(GetDiskStripData), new GetTypeData(GetDiskStripTypeData), new GetIndexData(GetDiskStripIndexData), new GetPartData(GetDiskStripPartData));//******************* RETURN CacheDataMaker ***************************
          }
          object o = GetObject(cids, typeInstance, fromIndex, itemsCount, ref timeout, tracer, false);
          if (o != null) return o;//******************* RETURN DATA ***************************
        }
      }

      // A budget of zero tells a lock timeout apart from a missing or expired entry in the log.
      _sharedObjects.CacheLogObject.DebugToDB(timeout == 0 ? "GetObject completed (timeout)" : "GetObject completed (not exist or expired)", key);
      return null;//********************** RETURN NULL ******************************
    }

    /// <summary>
    /// Sources are tried in a fixed order: part data or in-memory data, then a weak reference for
    /// the requested range, then the data file. Only a successful file read is cached back as a
    /// weak reference.
    /// </summary>
    private object GetObject(CacheItemDiskStrip cids, Type typeInstance, int fromIndex, int itemsCount, ref int timeout, CacheTracer tracer, bool returnPartData)
    {
      // Expired items are removed right away, using whatever remains of the caller's timeout.
      if (cids.InvalidateTime.DateTime < DateTime.Now)
      {
        tracer.Add("GetObject completed (object expired)");
        _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object expired)", cids.Key);
        RemoveCacheItem(cids.Key, ref timeout, tracer);
        return null;//********************** RETURN NULL ******************************
      }
      if (cids.TryEnterReadLock(ref timeout, 200))
      {
        try
        {
          // Part data is returned as stored, even when it is null.
          if (returnPartData)
          {
            cids.AccessedCounter.Inc();
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object partData returned)", cids.Key);
            return cids.PartData;//******************* RETURN DATA ***************************
          }
          if (cids.Data != null)
          {
            cids.AccessedCounter.Inc();
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object returned)", cids.Key);
            return cids.Data;//******************* RETURN DATA ***************************
          }

          object foundData;
          // Weak references are keyed by the requested range, so a whole-object read (-1, -1) and
          // a ranged read are cached separately.
          if ((foundData = cids.WeakReferences.Get(WeakReferences.CreateKey(fromIndex, itemsCount))) != null)
          {
            cids.AccessedCounter.Inc();
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (WeakReference)", cids.Key);
            return foundData;//******************* RETURN DATA ***************************
          }

          if (!cids.TryIsDataFileReadyForReading(ref timeout))
          {
            tracer.Add("GetObject completed (file not ready " + cids.TimeDataFilePrepare + "ms)");
            tracer.LogPrioritySet(LoggingPriority.Detail, true);
            // The read lock is released before RemoveCacheItem because removal waits for a write
            // lock on this same item.
            if (cids.TimeDataFilePrepare > 10000 || cids.DataFilePrepareWithException)
            {
              //pokud prubeh problemu<=10s pak nemazu, jinak mazu
              //smazu diskove soubory - odebrani souboru za behu aplikace
              tracer.Add("GetObject => Delete item");
              cids.ExitReadLock();//upload lock
              RemoveCacheItem(cids.Key, ref timeout, tracer);
            }
            return null;//******************* RETURN NULL ***************************
          }
          // A missing data file means the entry can never be served, so it is removed the same
          // way.
          if (!File.Exists(cids.DataFileName))
          {
            tracer.Add("GetObject completed (file not exist)");
            tracer.LogPrioritySet(LoggingPriority.Detail, true);
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (file not exist)", cids.Key);
            //smazu diskove soubory - odebrani souboru za behu aplikace
            tracer.Add("GetObject => Delete item");
            cids.ExitReadLock();//upload lock
            RemoveCacheItem(cids.Key, ref timeout, tracer);
            return null;//******************* RETURN NULL ***************************
          }

          try
          {
            foundData = ReadDataFromDisk(cids, typeInstance, fromIndex, itemsCount, tracer);
          }
          catch (Exception ex)
          {
            tracer.Add("ReadDataFromDisk errorMessage: " + ex.Message);
            tracer.Add("ReadDataFromDisk errorStackTrace: " + ex.StackTrace);
            tracer.Add("GetObject completed (file failed)");
            tracer.LogPrioritySet(LoggingPriority.Error, true);
            // Only I/O errors remove the entry; other failures, such as a constructor or
            // deserialization error, return null and keep it.
            if (ex is IOException)
            {
              //smazu diskove soubory - odebrani souboru za behu aplikace
              tracer.Add("GetObject => Delete item");
              cids.ExitReadLock();//upload lock
              RemoveCacheItem(cids.Key, ref timeout, tracer);
            }
            return null;//******************* RETURN NULL ***************************
          }
          if (foundData != null)
          {
            cids.AccessedCounter.Inc();
            cids.WeakReferences.Add(WeakReferences.CreateKey(fromIndex, itemsCount), foundData);
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed", cids.Key);
            return foundData;//******************* RETURN DATA ***************************
          }
          tracer.Add("GetObject completed (file failed)");
          tracer.LogPrioritySet(LoggingPriority.Detail, true);
          _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (file failed)", cids.Key);
          return null;//******************* RETURN NULL ***************************
        }
        finally
        {
          cids.ExitReadLock();
        }
      }
      // When the read lock cannot be taken, the result is null with no trace entry.
      return null;
    }
    public void ShrinkCache()
    {
      _shrink.Start(_items);
    }

    /// <summary>
    /// Setting the directory affects only later additions; existing entries keep their file paths.
    /// </summary>
    public string CacheDirectory
    {
      get
      {
        return _cacheDirectory;
      }
      set
      {
        _cacheDirectory = value;
      }
    }

    public long CacheItemCount
    {
      get
      {
        return _countItems.Long;
      }
    }

    /// <summary>
    /// Stops the shrink helper and starts a background removal of every current key, returning
    /// without waiting for it to finish.
    /// </summary>
    public void Dispose()
    {
      if (_shrink != null)
      {
        _shrink.Stop(false);
      }
      new DisposeItemsAsync(_sharedObjects, _items.CloneKeys(), new ShrinkBase.d_RemoveCacheItem(RemoveCacheItem));
    }

    /// <summary>
    /// True only for a lightly used instance: for example 80 items with 150 successful adds gives
    /// true, while 80 items with 250 adds gives false.
    /// </summary>
    public bool CanClearInstance()
    {
      if (_countItems.Long <= C_MAX_ITEMS_FOR_CLEAN
        && _sharedObjects.CacheCurrentStateAndStatistics.AddCounterSuccess.Long <= C_MAX_ITEMS_FOR_CLEAN * 2)
      { return true; }
      else
      { return false; }
    }
    /// <summary>
    /// With bFreeResources every file and subfolder under the cache directory is deleted, with each
    /// failure ignored; even a null directory only ends that block through the outer catch. Entries
    /// are then removed in the background, and since their files are already gone, random-data
    /// removals find nothing to delete.
    /// </summary>
    public void ClearInstance(bool bFreeResources)
    {
      if (bFreeResources)
      {
        try
        { 
          DirectoryInfo dirInf = new DirectoryInfo(_cacheDirectory);
          FileInfo[] fileInfs = dirInf.GetFiles();
          foreach (FileInfo fileInf in fileInfs)
          {
            try
            {
              fileInf.Delete();
            }
            catch { }
          }
          DirectoryInfo[] dirInfs = dirInf.GetDirectories();
          foreach (DirectoryInfo dirInf2 in dirInfs)
          {
            try
            {
              dirInf2.Delete(true);
            }
            catch { }
          }
        }
        catch { }
      }
      new DisposeItemsAsync(_sharedObjects, _items.CloneKeys(), new ShrinkBase.d_RemoveCacheItem(RemoveCacheItem));
      _sharedObjects.CacheLogObject.DebugToDB("ClearInstance called");
    }

    /// <summary>
    /// Throws a general Exception rather than returning null, so a foreign item type fails loudly.
    /// </summary>
    private CacheItemDiskStrip GetCacheItemDiskStripWithTest(object o)
    {
      if (!(o is CacheItemDiskStrip))
      {
        throw new Exception("Object is not CacheItemDiskStrip");
      }
      return o as CacheItemDiskStrip;
    }

    /// <summary>
    /// Removes a snapshot of keys on a background thread. It is registered with the ASP.NET hosting
    /// environment so that shutdown calls Stop, and it unregisters itself when the loop ends for
    /// any reason.
    /// </summary>
    public class DisposeItemsAsync : IRegisteredObject
    {
      private readonly object _lock = new object();
      private bool _shuttingDown = false;

      private CacheSharedObjects _sharedObjects = null;
      private ArrayList _keys = null;
      private ShrinkBase.d_RemoveCacheItem _removeItem = null;

      /// <summary>
      /// Any failure while starting is swallowed, so the keys are then never removed by this
      /// object.
      /// </summary>
      public DisposeItemsAsync(CacheSharedObjects sharedObjects, ArrayList keys, ShrinkBase.d_RemoveCacheItem removeItem)
      {
        try
        {
          _sharedObjects = sharedObjects;
          _keys = keys;
          _removeItem = removeItem;
          Thread thrd = new Thread(new ThreadStart(DoDispose));
          thrd.IsBackground = true;
          HostingEnvironment.RegisterObject(this);
          thrd.Start();
        }
        catch { }
      }

      /// <summary>
      /// The immediate flag is ignored; the loop ends after the key currently being removed.
      /// </summary>
      public void Stop(bool immediate)
      {
        lock (_lock)
        {
          _shuttingDown = true;
        }
      }

      public void DoDispose()
      {
        try
        {
          CacheTracer tracer = new CacheTracer(_sharedObjects.CacheLogToFile, false);
          foreach (string key in _keys)
          {
            // Each key gets a fresh 10000 ms budget, so one slow item does not starve the rest.
            int timeout = 10000;
            _removeItem(key, ref timeout, tracer);
            lock (_lock)
            {
              if (_shuttingDown)
              {
                return;
              }
            }
          }
        }
        finally
        {
          HostingEnvironment.UnregisterObject(this);
        }
      }
    }


    /// <summary>
    /// Returns false both when the target's write lock times out and when UpdateData reports the
    /// data neither on disk nor in memory, and AddCacheItem logs both cases as a timeout. Priority
    /// and invalidate time are copied from the discarded source item only after the update
    /// succeeds.
    /// </summary>
    private bool UpdateItemByItem(CacheItemDiskStrip target, CacheItemDiskStrip source, DiskStripDataHelper dsDataHelper, ref int timeout, CacheTracer tracer, ActionList actions)
    {
      if (target.TryEnterWriteLock(ref timeout, 25))
      {
        try
        {
          DiskStripDataHelper.ActionDataOutput ado;
          ado = dsDataHelper.UpdateData(target, ref timeout, tracer, actions);
          if (ado.DataOnDisk || ado.DataInMemory)
          {
            target.Priority = source.Priority;
            target.InvalidateTime = source.InvalidateTime;
            if (ado.DataOnDisk)
            {
              if (ado.DataSaved)
              {
                //data ulozena na disk, v pameti jen jako slaba reference
                target.WeakReferences.AddFirst(WeakReferences.CreateKey(dsDataHelper.StartIndex, dsDataHelper.CountIndexes), dsDataHelper.SourceData);
              }
              else
              {
                //data neulozena na disk, pridam do slabych referenci
                target.WeakReferences.Add(WeakReferences.CreateKey(dsDataHelper.StartIndex, dsDataHelper.CountIndexes), dsDataHelper.SourceData);
              }
            }
            else
            {
              // Data now held in memory makes older range-keyed weak references stale, so they are
              // dropped.
              target.WeakReferences.Clear();
            }
            return true;
          }
        }
        finally
        {
          target.ExitWriteLock();
        }
      }
      return false;
    }


    /// <summary>
    /// A linear scan picks the strip with the lowest counter, and ties go to the lower index; for
    /// example with counters 3, 1, 1, … strip 1 is chosen. The path becomes &lt;cache
    /// dir&gt;\&lt;ObjectType&gt;\&lt;strip padded to two digits, as "50" has
    /// two&gt;\&lt;identity&gt;.&lt;five-digit random&gt;.dat, and the folders are created if
    /// missing.
    /// </summary>
    private void CreateFileNameWithPath(CacheItemDiskStrip item)
    {
      //vyhledani nejmensi striky
      int coutMin = _stripCounters[0].Int;
      int stripIndex = 0;
      for (int i = 1; i < _stripCounters.Length; i++)
        if (_stripCounters[i].Int < coutMin)
        {
          coutMin = _stripCounters[i].Int;
          stripIndex = i;
        }

      _stripCounters[stripIndex].Inc();
      item.StripIndex = stripIndex;

      string sDir = Path.Combine(Path.Combine(_cacheDirectory, item.ObjectType.ToString()), stripIndex.ToString().PadLeft(C_StripCount.ToString().Length, '0'));
      // Random.Next(1, 99999) yields 1 to 99998, padded to five digits, for example 00042, so two
      // items with equal identity in the same strip get different names.
      item.DataFileName = CreateFileName(item) + "." + _random.Next(1, 99999).ToString().PadLeft(5, '0') + ".dat";
      item.DataFileName = Path.Combine(sDir, item.DataFileName);

      string dir = Path.GetDirectoryName(item.DataFileName);
      if (!Directory.Exists(dir))
      {
        Directory.CreateDirectory(dir);
      }
    }

    /// <summary>
    /// Joins seven identity values with dots; the caller adds the random part and the extension.
    /// </summary>
    private string CreateFileName(CacheItem cItem)
    {
      return String.Format("{0}.{1}.{2}.{3}.{4}.{5}.{6}",
                          cItem.ObjectType, cItem.ID, cItem.UserID, cItem.LanguageID, cItem.UserRoleID, cItem.UserRoleID, cItem.SessionID);
    }

    /// <summary>
    /// Reads in one of three modes. With no type, the BinaryFormatter deserializes the whole file.
    /// With a type, that type must implement the interface named by its full name, or null is
    /// returned. The type is then built from the data stream alone when itemsCount is -1, or from
    /// the data stream, the ".idx" stream, fromIndex and itemsCount otherwise. Constructor
    /// exceptions reach GetObject.
    /// </summary>
    private object ReadDataFromDisk(CacheItemDiskStrip item, Type typeInstance, int fromIndex, int itemsCount, CacheTracer tracer)
    {
      using (Stream stream = new FileStream(item.DataFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        try
        {
          if (typeInstance == null)
          {
            BinaryFormatter bf = new BinaryFormatter();
            return bf.Deserialize(stream);
          }
          else
          {
            if (typeInstance.GetInterface("Quaretix.InShop.Misc.Cache.IDiscCacheItem") == null)
            {
              tracer.Add("ReadDataFromDisk error (object has a different instance)");
              tracer.LogPrioritySet(LoggingPriority.Detail, true);
              _sharedObjects.CacheLogObject.DebugToDB("ReadDataFromDisk error (object has a different instance)", typeInstance.Name);
              return null;
            }
            else
            {
              if (itemsCount == -1)
              {
                return Activator.CreateInstance(typeInstance, new object[] { stream });
              }
              else
              {
                using (Stream indexStream = new FileStream(item.DataFileName + ".idx", FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                  try
                  {
                    return Activator.CreateInstance(typeInstance, new object[] { stream, indexStream, fromIndex, itemsCount });
                  }
                  finally
                  {
                    indexStream.Close();
                  }
                }
              }
            }
          }
        }
        finally
        {
          stream.Close();
        }
      }
    }

    /// <summary>
    /// Nothing changes while the cache is disabled, and the counter is never lowered below zero.
    /// </summary>
    private void DeleteItemFromStrip(CacheItemDiskStrip item)
    {
      _sharedObjects.CacheLogObject.DebugToDB("DeleteItemFromStrip(item)");
      if (!_settings.CacheEnabled.Bool)
      {
        _sharedObjects.CacheLogObject.DebugToDB("DeleteItemFromStrip completed (not enabled)");
        return;//******************** RETURN *******************
      }

      if (_stripCounters[item.StripIndex].Int > 0) _stripCounters[item.StripIndex].Dec();
    }

    /// <summary>
    /// The percentage uses integer division on longs: 250 items with a limit of 1000 gives 25.
    /// Without a limit the counter is reset instead.
    /// </summary>
    private void UpdateCacheUtilizationCounters()
    {
      if (_sharedObjects.PerformanceCounterProvider != null)
      {
        if (_settings.MaxCountItem > 0)
          _sharedObjects.PerformanceCounterProvider.SetCounterValue("DiskCachePercentageUtilization", 100L * _countItems.Long / _settings.MaxCountItem);
        else
          _sharedObjects.PerformanceCounterProvider.ResetCounter("DiskCachePercentageUtilization");
      }
    }

    private long GetCountItems()
    {
      return _countItems.Long;
    }
  }//class
}//namespace
