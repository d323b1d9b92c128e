/*
 * Keeps cache items in a lockable hash table and stores their serialized data in file blocks under
 * a directory chosen for this instance. It also tracks an item count, an optional table of keys
 * grouped by object type, and a shrink helper that evicts items by score. Initialize must run
 * first because it builds every shared structure, and ReInit rebuilds them over the same
 * directory. AddCacheItem prepares the data through a FileBlockDataHelper before taking any lock,
 * then either updates the item already stored under the key or inserts the new one, counts it and
 * may start shrinking. Reads go through the private GetObject, which tries part data, then
 * in-memory data, then weak references keyed by index range, and finally deserializes from the
 * block. RemoveCacheItem takes the item out of the table and frees its blocks; it is also the
 * shrink helper's removal callback and the path taken for expired items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using System.IO;
using System.Diagnostics;
using System.Collections;

using Quaretix.InShop.Misc.Monitoring;

namespace Quaretix.InShop.Misc.Cache.CacheInFileBlocks
{
  /// <summary>
  /// Cache manager whose items must all be CacheItemFileBlock instances, as created by
  /// CreateCacheItem.
  /// </summary>
  class CacheManagerFileBlocks : ICacheManager, IDisposable, IClearCacheManager
  {
    #region variables and initialization
    /// <summary>
    /// Supplies the debug log, statistics, key building and performance counters; it stays null
    /// until Initialize runs.
    /// </summary>
    private CacheSharedObjects _sharedObjects = null;

    private CacheSettings _settings = null;

    /// <summary>
    /// Item table keyed by cache key; GetCacheItemFileBlocksWithTest throws for any stored value
    /// that is not a CacheItemFileBlock.
    /// </summary>
    private LockHashTables _items = null;

    /// <summary>
    /// Incremented only on a real insert in AddCacheItem and decremented on removal; the shrink
    /// helper reads it through GetCacheItemCount.
    /// </summary>
    private LockLong _countItems = null;

    /// <summary>
    /// Lists of keys per object type, kept up to date only while UseCacheTableTypes is set.
    /// </summary>
    private CacheTableTypes _cTableTypes = null;

    private ShrinkFileBlocks _shrink = null;

    /// <summary>
    /// Directory handed to the file blocks; it stays null when no RootDirectory is configured.
    /// </summary>
    private string _cacheDirectory = null;

    private Random _random = null;

    private ICacheFileBlocks _fileBlocks = null;

    public CacheManagerFileBlocks()
    {
      _random = new Random();
    }

    /// <summary>
    /// Initialize CacheManagerFileBlocks class. This must be the first method called.
    /// <param name="sharedObjects">Reference on shared objects</param>
    /// <param name="cacheSettings">Cache settings</param>
    /// </summary>
    public void Initialize(CacheSharedObjects sharedObjects, CacheSettings cacheSettings)
    {
      _sharedObjects = sharedObjects;
      _settings = cacheSettings;
      
      _items = new LockHashTables(_settings.MaxCountItem, _settings.CountItemsInPart);
      _countItems = new LockLong();
      _cTableTypes = new CacheTableTypes();

      // The shrink helper gets delegates rather than the manager: GetCacheItemCount to read the
      // count and RemoveCacheItem to evict.
      _shrink = new ShrinkFileBlocks(_sharedObjects, _settings, new ShrinkBase.d_CountItems(this.GetCacheItemCount),
                                     new ShrinkBase.d_RemoveCacheItem(RemoveCacheItem));

      if (!String.IsNullOrEmpty(_settings.RootDirectory)) {
        // The subdirectory is named after the current time, down to the minute.
        String directory = System.DateTime.Now.ToString("yyMMddhhmm");
        _cacheDirectory = Path.Combine(_settings.RootDirectory, directory);

        String new_cacheDirectory = _cacheDirectory;
        int loop = 0;

        // When the name is taken, a hyphen and a random non-negative number are appended to the
        // base name. After 1001 failed candidates the loop stops and keeps the last candidate,
        // even if it exists.
        while (Directory.Exists(_cacheDirectory)) {
          _cacheDirectory = new_cacheDirectory + "-" + _random.Next().ToString();
          loop++;
          if (loop > 1000) break;
        }
      }

      // Receives _cacheDirectory even when it is still null.
      _fileBlocks = new CacheFileBlocks();
      _fileBlocks.Initialize(_cacheDirectory);
    }

    /// <summary>
    /// Replaces the item table, file blocks, _countItems and the type table, so the count matches
    /// the new, empty table.
    /// </summary>
    public void ReInit() 
    {
      _items = new LockHashTables(_settings.MaxCountItem, _settings.CountItemsInPart);
      _countItems = new LockLong();
      _cTableTypes = new CacheTableTypes();

      // Reuses the directory chosen in Initialize, so Initialize must have run before this.
      _fileBlocks = new CacheFileBlocks();
      _fileBlocks.Initialize(_cacheDirectory);
    }
    #endregion

    #region CacheItem

    public CacheItem CreateCacheItem(string objectType, string id, int userID, int languageID, int userRoleID, 
                                     int userGroupID, int sessionID, int priority, DateTime invalidateTime,
                                     CacheType cacheType, bool randomData)
    {
      // Returns the file-block subtype so the item later passes GetCacheItemFileBlocksWithTest in
      // AddCacheItem and the read paths.
      return new CacheItemFileBlock(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID, priority, invalidateTime, 
                                    cacheType, randomData);
    }
    #endregion

    #region implementace ICacheManager

    public Hashtable GetShallowCopyItems()
    {
      return _items.Clone();
    }

    public void GetSortedScoreArrayListKeys(Hashtable items, ref string[] sortedKeys, ref int[] sortedScore)
    {
      // Items are scored with the configured priority and usage weights, then copied into two
      // parallel arrays in the order the shrink helper returns them.
      ArrayList sorted = _shrink.GetSortedScoreArayList(items, _settings.ShrinkPriorityWeightItem, _settings.ShrinkUsageWeightItem);

      sortedKeys = new string[sorted.Count];
      sortedScore = new int[sorted.Count];

      int ii = 0;
      foreach (ShrinkCacheItemInfo sci in sorted) {
        sortedKeys[ii] = sci.Key;
        sortedScore[ii] = sci.Score;
        ii++;
      }
    }

    public List<string> GetCopyKeysByType(int hashType)
    {
      // Returns null when the type table is disabled, so callers must tell that apart from an
      // empty list.
      if (_settings.UseCacheTableTypes) {
        return _cTableTypes.Clone(hashType);
      }

      return null;
    }


    public bool AddCacheItem(string key, CacheItem item, object data, ref int timeout, 
                             CacheTracer tracer)
    {
      #region enabled and item exist
      _sharedObjects.CacheLogObject.DebugToDB("Started AddCacheItem to disk", key);

      if (_settings.CacheEnabled.Bool == false) {
        _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (not enabled)", key);
        return false;
      }

      if (_fileBlocks == null) {
        _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (fileBlock is not inicialized)", key);
        return false;
      }
      #endregion

      // The caller's item must be a CacheItemFileBlock; its key and add time are set here, before
      // any table access.
      CacheItemFileBlock newCifb = GetCacheItemFileBlocksWithTest(item);
      newCifb.KeyInit(key);
      newCifb.AddedOn.DateTime = DateTime.Now;

      // Data is prepared before any lock is taken, so a failure here leaves the table untouched;
      // the helper is disposed on every return path.
      FileBlockDataHelper fbDataHelper = new FileBlockDataHelper(_fileBlocks);

      if (!fbDataHelper.PrepareData(newCifb.CacheType, data, newCifb.AddedOn.DateTime, tracer)) {
        _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (PrepareData error)", key);
        fbDataHelper.Dispose();
        return false;
      }

      if (!fbDataHelper.PrepareDataToBlocks(ref timeout, tracer)) {
        _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (PrepareDataToBlocks error)", key);
        fbDataHelper.Dispose();
        return false;
      }


      #region InsertOrConfirmAddedCacheItem
      // The new item stays write-locked while it may become visible in the table, so readers that
      // find it wait until its data is saved.
      newCifb.EnterWriteLock();
      try {

        object oPrevCifb;
        // If the key already exists, that item is updated in place with the new data, priority and
        // invalidate time, and the new item is dropped.
        if ((oPrevCifb = _items.TryRead(key, ref timeout)) != null) {
          var prevCifb = GetCacheItemFileBlocksWithTest(oPrevCifb);
          if (UpdateItemByItem(prevCifb, newCifb, fbDataHelper, ref timeout, tracer)) {
            _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (actualized)", key);
            return true;
          }
          else {
            _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (timeout)", key);
            return false; // timeout
          }
        }

        // TryUpgrade returns whatever is now stored under the key: either the new item, or one
        // another thread inserted after the read above, which is then updated instead. A null
        // result leads to the timeout return at the end.
        if ((oPrevCifb = _items.TryUpgrade(key, newCifb, ref timeout)) != null) {
          var prevCifb = GetCacheItemFileBlocksWithTest(oPrevCifb);

          if (prevCifb != newCifb) {
            if (UpdateItemByItem(prevCifb, newCifb, fbDataHelper, ref timeout, tracer)) {

              _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (actualized)", key);
              return true;
            }
            else {
              _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (timeout)", key);
              return false; // timeout
            }
          }

          // Only a real insert changes the count and the type table.
          _countItems.Inc();
          if (_settings.UseCacheTableTypes) {
            _cTableTypes.Add(newCifb.ObjectType, newCifb.Key);
          }

          // The item stays in the table even when saving fails; it then has no block data, so
          // ReadDataFromBlock returns null for it.
          if (fbDataHelper.TryIsDataBlockReady(ref timeout)) {
            var actionData = fbDataHelper.SaveData( newCifb, ref timeout, tracer);
            if (actionData.DataOnDisk || actionData.DataInMemory) {
              _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (added)", key);

              if (actionData.DataOnDisk) {
                // After a save to disk, the source object is kept as a weak reference under the
                // key of the stored index range, so early reads can skip deserializing.
                newCifb.WeakReferences.AddFirst(WeakReferences.CreateKey(fbDataHelper.StartIndex, fbDataHelper.CountIndexes), fbDataHelper.SourceData);
              }
            }
            else {
              _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (added, but not saved in block)", key);
            }
          }
          else {
            _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (added, but not saved in block)", key);
          }

          UpdateCacheUtilizationCounters();


          // Shrinking starts once the count reaches the limit; with MaxCountItem 1000 it starts on
          // the insert that makes the count 1000. A limit of 0 disables it.
          if (_settings.MaxCountItem > 0 &&
              _countItems.Long >= _settings.MaxCountItem) {
            _shrink.Start(_items);
          }

          return true;
        }
      }
      finally {
        // This also runs for the returns inside the try, releasing the new item's lock and the
        // helper.
        newCifb.ExitWriteLock();
        fbDataHelper.Dispose();
      }
      #endregion

      _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (timeout)", key);
      return false; // timeout
    }

    /// <summary>
    /// Returns true only when the item was removed from the table and its blocks were freed under
    /// its write lock.
    /// </summary>
    public bool RemoveCacheItem(string key, ref int timeout, CacheTracer tracer ) 
    {
      #region enabled and item exist
      _sharedObjects.CacheLogObject.DebugToDB("Started RemoveCacheItem from block", key);

      if (!_settings.CacheEnabled.Bool) {
        _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (not enabled)", key);
        return false;
      }
      #endregion

      #region Try remove item
      CacheItem item = null;
      // Removal from the table, the count, the statistics and the type table are all updated
      // before the item lock is tried. If that lock then times out, the method returns false
      // although the item is already gone from the table.
      if ((item = (CacheItem)_items.TryRemove(key, ref timeout)) != null) {
        _countItems.Dec();
        _sharedObjects.CacheCurrentStateAndStatistics.RemoveInternalCounter.Inc();

        if (_settings.UseCacheTableTypes) {
          _cTableTypes.Remove(item.ObjectType, item.Key);
        }

        // Marks the item so the GetFileBlock*Data methods return null for any caller still holding
        // it.
        item.SetDataDeleted();

        var cifb = GetCacheItemFileBlocksWithTest(item);
        if (cifb.TryEnterWriteLock(ref timeout)) {
          try {
            if (cifb.BlockData != null) {
              cifb.BlockData.Free();
              cifb.BlockData = null;
            }

            if (cifb.BlockIndex != null) {
              cifb.BlockIndex.Free();
              cifb.BlockIndex = null;
            }
            
            _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (removed)", key);

            UpdateCacheUtilizationCounters();
            return true;
          }
          finally {
            cifb.ExitWriteLock();
          }
        } else {
          _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (block access timeout)", key);
          return false;
        }
      } else {
        // A timeout left at 0 is read as the lock wait being used up; otherwise the key was
        // absent.
        if (timeout == 0) {
          _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (timeout)", key);
        }
        else {
          _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (item not exist)", key); 
        }

        return false;
      }
      #endregion
    }

    public object GetFileBlockData(CacheItem item)
    {
      // Passing -1, -1 asks for the whole object; itemsCount -1 selects the single-stream
      // constructor in ReadDataFromBlock.
      return GetFileBlockIndexData(item, -1, -1, null);
    }

    /// <summary>
    /// Return cached object as instance of the typeInstance class
    /// </summary>
    public object GetFileBlockTypeData(CacheItem item, Type typeInstance)
    {
      return GetFileBlockIndexData(item, -1, -1, typeInstance);
    }

    /// <summary>
    /// Return cached object as instance of the typeInstance class
    /// (object must have interface IDiscCacheItem)
    /// </summary>
    public object GetFileBlockIndexData(CacheItem item, int fromIndex, int itemsCount, Type typeInstance)
    {
      #region enabled and items != null
      // These methods are the delegates handed to CacheDataMaker. Each call gets a fresh
      // TimeoutLockGet budget and its own tracer, which is created disabled, so its Add calls
      // record nothing.
      if (!_settings.CacheEnabled.Bool || item == null) return null;
      #endregion

      CacheTracer tracer = new CacheTracer(_sharedObjects.CacheLogToFile, false);
      try {
        CacheItemFileBlock cifb = GetCacheItemFileBlocksWithTest(item);
        if (cifb.DataDeleted) return null;

        int timeoutGet = _settings.TimeoutLockGet;
        return GetObject(cifb, typeInstance, fromIndex, itemsCount, ref timeoutGet, tracer, false);
      }
      catch (Exception ex) {
        // Exceptions are recorded in the statistics and swallowed, so the caller gets null.
        _sharedObjects.CacheManagerStateAndStatistics.WriteException("GetFileBlockIndexData", ex);
        tracer.Add("GetFileBlockIndexData errorMessage: " + ex.Message);
        tracer.Add("GetFileBlockIndexData errorStackTrace: " + ex.StackTrace);
        tracer.LogPrioritySet(FileLog.LoggingPriority.Error, true);
      }
      finally {
        tracer.FlushWithPriority();
      }

      return null;
    }

    /// <summary>
    /// Return cached part data of the item
    /// </summary>
    public object GetFileBlockPartData(CacheItem item)
    {
      #region enabled and items != null
      if (!_settings.CacheEnabled.Bool || item == null) return null;
      #endregion

      CacheTracer tracer = new CacheTracer(_sharedObjects.CacheLogToFile, false);
      try {
        CacheItemFileBlock cifb = GetCacheItemFileBlocksWithTest(item);
        if (cifb.DataDeleted) return null;

        int timeoutGet = _settings.TimeoutLockGet;
        // Passing true returns the item's PartData without touching the block data.
        return GetObject(cifb, null, -1, -1, ref timeoutGet, tracer, true);
      }
      catch (Exception ex) {
        _sharedObjects.CacheManagerStateAndStatistics.WriteException("GetFileBlockPartData", ex);
        tracer.Add("GetFileBlockPartData errorMessage: " + ex.Message);
        tracer.Add("GetFileBlockPartData errorStackTrace: " + ex.StackTrace);
        tracer.LogPrioritySet(FileLog.LoggingPriority.Error, true);
      }
      finally {
        tracer.FlushWithPriority();
      }

      return null;
    }

    /// <summary>
    /// Return cached object as instance of the typeInstance class
    /// (object must have interface IDiscCacheItem)
    /// </summary>
    public object GetObject(string objectType, string id, int userID, int languageID, int userRoleID,
                            int userGroupID, int sessionID, Type typeInstance, int fromIndex, int itemsCount,
                            ref int timeout, CacheTracer tracer, bool returnCacheDataMaker) 
    {
      _sharedObjects.CacheLogObject.DebugToDB("Started GetObject from block", objectType, 
                                                  Convert.ToString(id), Convert.ToString(userID),
                                                  Convert.ToString(languageID), Convert.ToString(userRoleID),
                                                  Convert.ToString(userGroupID), typeInstance == null ? "null" : typeInstance.Name,
                                                  Convert.ToString(fromIndex), Convert.ToString(itemsCount) );

      #region enabled and item exist
      if (!_settings.CacheEnabled.Bool) {
        _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (not enabled)", objectType);
        return null;
      }

      // The key is built from every identity part; the hash checks below reject an item stored
      // under that key with a different object type or id.
      string key = _sharedObjects.CreateKey(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID);
      object o;
      if ((o = _items.TryRead(key, ref timeout)) != null) {
        CacheItemFileBlock item = GetCacheItemFileBlocksWithTest(o);

        if (objectType.GetHashCode() != item.ObjectType
            || id.GetHashCode() != item.ID) {
          tracer.Add("GetObject completed (object has a different type, or id)");
          tracer.LogPrioritySet(FileLog.LoggingPriority.Warning, true);
          _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object has a different type, or id)", key);
          return null;
        }

        // CacheDataMaker receives delegates rather than data, so no lock or expiry check happens
        // until the caller asks for data.
        if (returnCacheDataMaker) {
          _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (CacheDataMaker returned)", key);
          return new CacheDataMaker(item,
                                    new GetData(GetFileBlockData), 
                                    new GetTypeData(GetFileBlockTypeData),
                                    new GetIndexData(GetFileBlockIndexData),
                                    new GetPartData(GetFileBlockPartData));
        }

        object obj;
        // A null result here, whether from expiry, a missing block or a lock timeout, falls
        // through to the logging below.
        if ((obj = GetObject(item, typeInstance, fromIndex, itemsCount, ref timeout, tracer, false)) != null) {
          return obj;
        }
      }
      #endregion

      if (timeout == 0) {
        _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (timeout)", key);
      } else {
        _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (not exist or expired)", key); 
      }
      return null;
    }

    /// <summary>
    /// Checks are made in this order: expiry, the read lock, part data, in-memory Data, a weak
    /// reference for the same range, and finally deserializing from the block.
    /// </summary>
    private object GetObject(CacheItemFileBlock cifb, Type typeInstance, int fromIndex, int itemsCount,
                             ref int timeout, CacheTracer tracer, bool returnPartData)
    {
      #region item time test
      // An expired item is removed using the same timeout budget, so any time the removal spends
      // waiting is no longer available to the caller.
      if (cifb.InvalidateTime.DateTime < DateTime.Now) {
        tracer.Add("GetObject completed (object expired)");
        _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object expired)", cifb.Key);

        RemoveCacheItem( cifb.Key, ref timeout, tracer);
        return null;
      }
      #endregion
  

      if (cifb.TryEnterReadLock(ref timeout)) {
        try {
          if (returnPartData) {
            cifb.AccessedCounter.Inc();
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object partData returned)", cifb.Key);

            return cifb.PartData;
          }

          object obj;
          if (cifb.Data != null) {
            cifb.AccessedCounter.Inc();
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object returned)", cifb.Key);

            return cifb.Data;
          }

          // Weak references are keyed by the requested range, so a hit needs the same fromIndex
          // and itemsCount, for example -1, -1 for the whole object.
          if ((obj = cifb.WeakReferences.Get(WeakReferences.CreateKey(fromIndex, itemsCount))) != null) {
            cifb.AccessedCounter.Inc();
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (WeakReference)", cifb.Key);

            return obj;
          }

          // The deserialized object is stored as a weak reference, so the next read of the same
          // range can reuse it while it is still alive.
          if ((obj = ReadDataFromBlock(cifb, typeInstance, fromIndex, itemsCount, tracer)) != null) {
            cifb.AccessedCounter.Inc();
            cifb.WeakReferences.Add(WeakReferences.CreateKey(fromIndex, itemsCount), obj);
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed", cifb.Key);

            return obj;
          }

          tracer.Add("GetObject completed (file failed)");
          tracer.LogPrioritySet(FileLog.LoggingPriority.Warning, true);
          _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (file failed)", cifb.Key);
          return null;
        }
        finally {
          cifb.ExitReadLock();
        }
      }

      // Reached when the read lock was not acquired within the timeout.
      return null; // timeout
    }

    public void  ShrinkCache()
    {
      _shrink.Start(_items);
    }

    /// <summary>
    /// Changing this after Initialize does not move the existing blocks; only a later ReInit uses
    /// the new value.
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

    /// <summary>
    /// Target of the count delegate given to the shrink helper.
    /// </summary>
    private long GetCacheItemCount()
    {
      return _countItems.Long;
    }

    public long CacheItemCount
    {
      get
      {
        return _countItems.Long;
      }
    }


    /// <summary>
    /// Stops the shrink helper first, then disposes the file blocks and ignores any exception that
    /// raises.
    /// </summary>
    public void Dispose()
    {
      if (_shrink != null) {
        _shrink.Stop(false);
      }

      try {
        if (_fileBlocks != null) {
          _fileBlocks.Dispose();
        }
      }
      catch {
      }
    }
    #endregion

    #region IClearCacheManager
    public bool CanClearInstance()
    {
      // An instance may be cleared only while its item count is zero.
      if (_countItems.Long == 0) {
        return true;
      }
      else {
        return false;
      }
    }

    public void ClearInstance(bool bFreeResources)
    {
    }

    #endregion

    #region local functions
    /// <summary>
    /// Throws a plain Exception for any other type, including null.
    /// </summary>
    private CacheItemFileBlock GetCacheItemFileBlocksWithTest(object o)
    {
      if ((o is CacheItemFileBlock) == false)
      {
        throw new Exception("Object is not CacheItemFileBlock");
      }
      
      return (o as CacheItemFileBlock);
    }

    /// <summary>
    /// Writes the prepared data into target under its write lock and copies only priority and
    /// invalidate time from source. Returns false when the block wait or the lock wait fails, or
    /// when UpdateData stored nothing.
    /// </summary>
    private bool UpdateItemByItem(CacheItemFileBlock target, CacheItemFileBlock source, 
                                  FileBlockDataHelper fbDataHelper,
                                  ref int timeout, CacheTracer tracer)
    {
      if (fbDataHelper.TryIsDataBlockReady(ref timeout)) {
        if (target.TryEnterWriteLock(ref timeout)) {
          try {
            var actionData = fbDataHelper.UpdateData(target, ref timeout, tracer);
            if (actionData.DataOnDisk || actionData.DataInMemory) {
              target.Priority = source.Priority;
              target.InvalidateTime = source.InvalidateTime;

              // Data on disk: the source object becomes a weak reference under the key of the
              // stored range, put first when DataSaved is set. Data kept in memory: all weak
              // references are cleared.
              if (actionData.DataOnDisk) {
                if (actionData.DataSaved) {
                  target.WeakReferences.AddFirst(WeakReferences.CreateKey(fbDataHelper.StartIndex, fbDataHelper.CountIndexes), fbDataHelper.SourceData);
                } else {
                  target.WeakReferences.Add(WeakReferences.CreateKey(fbDataHelper.StartIndex, fbDataHelper.CountIndexes), fbDataHelper.SourceData);
                }
              } else {
                target.WeakReferences.Clear();
              }

              return true;
            } // saved
          } // target.EnterWriteLock
          finally {
            target.ExitWriteLock();
          }
        }
      }

      return false; // time out
    }

    /// <summary>
    /// Read decompress block data only (not WeakReferences or IDiscCacheItem)
    /// This function is only for background call on CacheItemFileBlock item;
    /// for other scenarios it will be necessary to consider that the Cache
    /// structure does not change any more for the reason of free storage structure
    /// </summary>
    private object ReadDataFromBlock(CacheItemFileBlock item, Type typeInstance, 
                                     int fromIndex, int itemsCount, CacheTracer tracer) 
    { 
      if (item.BlockData != null) {
        using (Stream s = item.BlockData.GetReadStream()) {
          try {

            // Without a type, BinaryFormatter rebuilds the object from the block stream exactly as
            // it was stored.
            if (typeInstance == null) {
              BinaryFormatter bf = new BinaryFormatter();
              return bf.Deserialize(s);
            }

            // The interface is looked up by its full name, so the type must implement exactly
            // Quaretix.InShop.Misc.Cache.IDiscCacheItem.
            if (typeInstance.GetInterface("Quaretix.InShop.Misc.Cache.IDiscCacheItem") == null) {
              tracer.Add("ReadDataFromDisk error (object has a different instance)");
              tracer.LogPrioritySet(FileLog.LoggingPriority.Warning, true);
              _sharedObjects.CacheLogObject.DebugToDB("ReadDataFromDisk error (object has a different instance)", typeInstance.Name);
              return null;
            }

            // GetIndex
            if (itemsCount == -1) {
              return Activator.CreateInstance(typeInstance, s);
            }

            if (item.BlockIndex != null) {
              using (Stream i = item.BlockIndex.GetReadStream()) {
                return Activator.CreateInstance(typeInstance, s, i, fromIndex, itemsCount);
              }
            }

            tracer.Add("ReadDataFromDisk error (object has a no index data)");
            tracer.LogPrioritySet(FileLog.LoggingPriority.Warning, true);
            return null;
          }
          catch (Exception ex) {
            tracer.Add("ReadDataFromDisk errorMessage: " + ex.Message);
            tracer.Add("ReadDataFromDisk errorStackTrace: " + ex.StackTrace);
            tracer.LogPrioritySet(FileLog.LoggingPriority.Error, true);
            // Rethrown after tracing; the public GetFileBlock*Data wrappers catch it, while
            // GetObject by key does not.
            throw;
          }
          finally {
            s.Close();
          }
        }
      }

      tracer.Add("ReadDataFromDisk error (object has a no block data)");
      tracer.LogPrioritySet(FileLog.LoggingPriority.Warning, true);
      return null;
    }


    private void UpdateCacheUtilizationCounters()
    {
      if (_sharedObjects.PerformanceCounterProvider != null)
      {
        if (_settings.MaxCountItem > 0)
          _sharedObjects.PerformanceCounterProvider.SetCounterValue("DiskCachePercentageUtilization", 100 * _countItems.Long / _settings.MaxCountItem);
        else
          _sharedObjects.PerformanceCounterProvider.ResetCounter("DiskCachePercentageUtilization");
      }
    }
    #endregion
  }
}
