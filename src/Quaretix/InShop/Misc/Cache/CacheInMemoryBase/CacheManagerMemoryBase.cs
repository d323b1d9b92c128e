/*
 * Keeps cache items in an in-process table of CacheItemMemoryBase objects. Alongside the table it
 * keeps a running item count, an optional index of keys by object type, and a shrink helper that
 * runs when the count reaches MaxCountItem. Initialize must run before any other member, because
 * it builds all of that state from the settings. Adds, lookups and removes go through the table's
 * TryRead, TryUpgrade and TryRemove, each taking a timeout by reference. GetObject either returns
 * the payload, removing the item first if it has expired, or wraps the item in a CacheDataMaker
 * whose delegates call back into GetMemoryBaseData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.Misc.Cache.CacheInMemoryBase
{
    /// <summary>
    /// Manager pro physické odkládání
    /// </summary>
    class CacheManagerMemoryBase : ICacheManager
    {
        #region private members

        CacheSharedObjects _sharedObjects = null;
        CacheSettings _settings = null;
        /// <summary>
        /// Keyed table sized from MaxCountItem and CountItemsInPart. ReInit replaces it with a new
        /// instance.
        /// </summary>
        LockHashTables _items = null;
        /// <summary>
        /// Kept in step with _items by hand. It is incremented only when TryUpgrade inserts the new
        /// item and decremented only when TryRemove succeeds. It drives both the shrink trigger and
        /// the utilization counter.
        /// </summary>
        LockLong _countItems = null;
        /// <summary>
        /// Key lists per object type hash, updated only while UseCacheTableTypes is on.
        /// </summary>
        CacheTableTypes _cTableTypes = null;

        ShrinkMemoryBase _shrink = null;
      
        #endregion

        #region construktor

        /// <summary>
        /// Konstruktor
        /// </summary
        public CacheManagerMemoryBase()
        {
           
        }

        /// <summary>
        /// Inicializace managera
        /// </summary>
        public void Initialize(CacheSharedObjects sharedObjects, CacheSettings cacheSettings)
        {
            _sharedObjects = sharedObjects;
            _settings = cacheSettings;
            _items = new LockHashTables(_settings.MaxCountItem, _settings.CountItemsInPart);
            _countItems = new LockLong();
            _cTableTypes = new CacheTableTypes();

            // The count is passed as a lambda, so the helper still reads the current counter after
            // ReInit replaces _countItems. Evictions go through RemoveCacheItem, so they also
            // adjust the count and the type index.
            _shrink = new ShrinkMemoryBase(_sharedObjects, _settings, () => GetCountItems(),
                                           RemoveCacheItem);
        }

        /// <summary>
        /// Vytvoří novou cache
        /// </summary>
        public void ReInit()
        {
            // Replaces the table and resets the item count and the type table so they match the
            // empty cache.
            _items = new LockHashTables(_settings.MaxCountItem, _settings.CountItemsInPart);
            _countItems = new LockLong();
            _cTableTypes = new CacheTableTypes();
            // With a positive MaxCountItem this sets the utilization counter back to 0.
            UpdateCacheUtilizationCounters();
        }

        #endregion

        #region public methods

        public CacheItem CreateCacheItem(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime invalidateTime, CacheType cacheType, bool randomData)
        {
            return new CacheItemMemoryBase(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID, priority, invalidateTime, cacheType, randomData);
        }

        /// <summary>
        /// vrátí shallow instanci položek cache
        /// </summary>
        /// <returns></returns>
        public Hashtable GetShallowCopyItems()
        {
            return _items.Clone();
        }

        /// <summary>
        /// vrátí setříděné pole položek
        /// </summary>
        /// <returns></returns>
        public void GetSortedScoreArrayListKeys(Hashtable items, ref string[] sortedKeys, ref int[] sortedScore)
        {
            // The shrink helper orders the items and scores each one, weighting its priority and
            // usage by the two shrink weights from settings.
            ArrayList arrSorted = _shrink.GetSortedScoreArayList(items, _settings.ShrinkPriorityWeightItem, _settings.ShrinkUsageWeightItem);
            // Both arrays are filled in the sorted order, so sortedKeys[i] and sortedScore[i]
            // describe the same item.
            sortedKeys = new string[arrSorted.Count];
            sortedScore = new int[arrSorted.Count];

            int i = 0;
            foreach (ShrinkCacheItemInfo itemInfo in arrSorted)
            {
                sortedKeys[i] = itemInfo.Key;
                sortedScore[i] = itemInfo.Score;
                i++;
            }
        }

        /// <summary>
        /// Vrací pole klíčí podle zadaného typu
        /// </summary>
        /// <returns></returns>
        public List<string> GetCopyKeysByType(int hashType)
        {
            if (_settings.UseCacheTableTypes)
            {
                // The list comes from _cTableTypes. A null result means the type index is turned
                // off, which is distinct from an empty list.
                return _cTableTypes.Clone(hashType);
            }
            return null;
        }

        /// <summary>
        /// uloží položku do cache, při úspěšném uložení vrací true
        /// </summary>
        public bool AddCacheItem(string key, CacheItem item, object data, ref int timeout, CacheTracer tracer)
        {
            CacheItemMemoryBase itemMemoryBaseTmp;
            object o = null;
            CacheItemMemoryBase cimb = null;

            _sharedObjects.CacheLogObject.DebugToDB("Started AddCacheItem to memory", key);

            // While the cache is disabled, the incoming item is left untouched and false is
            // returned.
            if (_settings.CacheEnabled.Bool == false)
            {
                _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (not enabled)", key);
                return false;
            }

            // Throws unless the item is a CacheItemMemoryBase, as CreateCacheItem of this manager
            // produces. The key, payload and added time are set before any table access, so the
            // item is complete if it becomes the stored entry.
            itemMemoryBaseTmp = GetCacheItemMemoryBaseWithTest(item);
            itemMemoryBaseTmp.KeyInit(key);
            itemMemoryBaseTmp.Data = data;
            itemMemoryBaseTmp.AddedOn.DateTime = DateTime.Now;

            // If the key already exists, the stored item is updated from the new one and the new
            // object is dropped. The count and type index do not change.
            if ((o = _items.TryRead(key, ref timeout)) != null) //začáteční read nyní nemusí být, ale nechám tady
            {
                cimb = GetCacheItemMemoryBaseWithTest(o);
                UpdateItemByItem(cimb, itemMemoryBaseTmp);
                _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (actualized)", key);
                return true;
            }
            // TryUpgrade returns whichever item ends up under the key. A null result is logged as
            // a timeout and false is returned.
            if ((o = _items.TryUpgrade(key, itemMemoryBaseTmp, ref timeout)) != null)
            {
                cimb = GetCacheItemMemoryBaseWithTest(o);
                // A reference comparison separates the outcomes. A different object means the key
                // appeared between the read and the upgrade, so that entry is updated instead.
                if (cimb != itemMemoryBaseTmp)
                {
                    UpdateItemByItem(cimb, itemMemoryBaseTmp);
                    _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (actualized)", key);
                }
                else
                {
                    // Only a real insert increments the count and registers the key by type, which
                    // keeps both in line with the table.
                    _countItems.Inc();
                    if (_settings.UseCacheTableTypes)
                    {
                        _cTableTypes.Add(itemMemoryBaseTmp.ObjectType, itemMemoryBaseTmp.Key);
                    }
                    _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (added)", key);
                    UpdateCacheUtilizationCounters();
                    // A MaxCountItem of 0 or less disables the limit. Example: with MaxCountItem
                    // 1000, the insert that brings the count to 1000 starts a shrink of the table.
                    if (_settings.MaxCountItem > 0)
                    {
                        if (_countItems.Long >= _settings.MaxCountItem)
                        {
                            _shrink.Start(_items);
                        }
                    }
                }
                return true;
            }

            _sharedObjects.CacheLogObject.DebugToDB("AddCacheItem completed (timeout)", key);
            return false;
        }

        /// <summary>
        /// vymaže položku z cache
        /// </summary>
        public bool RemoveCacheItem(string key, ref int timeout, CacheTracer tracer)
        {
            CacheItem item = null;

            _sharedObjects.CacheLogObject.DebugToDB("Started RemoveCacheItem from memory", key);

            if (_settings.CacheEnabled.Bool == false)
            {
                _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (not enabled)", key);
                return false;
            }

            item = null;
            // TryRemove hands back the removed item. It is needed to unregister the key from the
            // type index and to mark the item deleted.
            if ((item = (CacheItem)_items.TryRemove(key, ref timeout)) != null)
            {
                _countItems.Dec();
                _sharedObjects.CacheCurrentStateAndStatistics.RemoveInternalCounter.Inc();
                if (_settings.UseCacheTableTypes)
                {
                    _cTableTypes.Remove(item.ObjectType, item.Key);
                }
                // Holders of a CacheDataMaker for this item then see DataDeleted, and
                // GetMemoryBaseData returns null for it.
                item.SetDataDeleted();
                _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (removed)", key);
                UpdateCacheUtilizationCounters();
                return true;
            }
            else
            {
                // timeout is read back after the call. A value of 0 is logged as a timeout;
                // anything else is logged as a missing key.
                if (timeout == 0)
                {
                    _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (timeout)", key);
                }
                else
                {
                    _sharedObjects.CacheLogObject.DebugToDB("RemoveCacheItem completed (item not exist)", key);
                }
                return false;
            }
        }

        /// <summary>
        /// Vrací data bez Type a Index
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public object GetMemoryBaseData(CacheItem item)
        {
            // This is the target of the CacheDataMaker delegates. Enablement and the deleted flag
            // are checked again here because the maker can be used after the item was removed or
            // the cache was disabled.
            if (_settings.CacheEnabled.Bool == false || item == null) return null;

            CacheTracer tracer = new CacheTracer(_sharedObjects.CacheLogToFile, false);
            try
            {
                CacheItemMemoryBase cimb = GetCacheItemMemoryBaseWithTest(item);
                if (cimb.DataDeleted) return null;

                // Uses the lock timeout from settings, because the delegate signature carries no
                // timeout.
                int t = _settings.TimeoutLockGet;
                return GetObject(cimb, ref t, tracer);
            }
            catch (Exception exc)
            {
                // Any exception, including a failed type check, is logged and added to the tracer
                // at high priority, and the method falls through to return null.
                _sharedObjects.CacheManagerStateAndStatistics.WriteException("GetMemoryBaseData", exc);
                tracer.Add("GetMemoryBaseData errorMessage: " + exc.Message);
                tracer.Add("GetMemoryBaseData errorStackTrace: " + exc.StackTrace);
                tracer.LogPrioritySet(LoggingPriority.High, true);
            }
            finally
            {
                // The tracer is flushed on every path, including the early return for a deleted
                // item.
                tracer.FlushWithPriority();
            }
            return null;
        }

        /// <summary>
        /// Vrací data indexu bez Type a Index (data jsou uložena v indexu typově)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public object GetMemoryBaseTypeData(CacheItem item, Type typeInstance)
        {
            // The type is ignored, because this cache holds the payload as a single object.
            return GetMemoryBaseData(item);
        }

        /// <summary>
        /// Vrací data indexu bez Type a Index (data jsou uložena v indexu přímo)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public object GetMemoryBaseIndexData(CacheItem item, int fromIndex, int itemsCount, Type typeInstance)
        {
            // The index range and type are ignored, and the whole payload is returned.
            return GetMemoryBaseData(item);
        }

        /// <summary>
        /// Vrací data pro index uložené v částech
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public object GetMemoryBasePartData(CacheItem item)
        {
            //Tato metoda nebude pro tento druh Cache nikdy využíta, avšak pro jednotnou inicialzaci bude předepsána
            return null;
        }

        /// <summary>
        /// Vrací objekt
        /// </summary>
        public object GetObject(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, Type typeInstance, int fromIndex, int itemsCount, ref int timeout, CacheTracer tracer, bool returnCacheDataMaker)
        {
            object o = null;
            CacheItemMemoryBase cimb = null;
            string key;

            _sharedObjects.CacheLogObject.DebugToDB("Started GetObject from memory", objectType, id, Convert.ToString(userID),
                Convert.ToString(languageID), Convert.ToString(userRoleID), Convert.ToString(userGroupID), 
                typeInstance == null ? "null" : typeInstance.Name, Convert.ToString(fromIndex), Convert.ToString(itemsCount));

            if (_settings.CacheEnabled.Bool == false)
            {
                _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (not enabled)", objectType);
                return null;
            }


            key = _sharedObjects.CreateKey(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID);
            if ((o = _items.TryRead(key, ref timeout)) != null)
            {
                cimb = GetCacheItemMemoryBaseWithTest(o);

                // Compares the stored item's type and id hashes with the request. An entry found
                // under the key but carrying a different type or id is treated as a miss.
                if (objectType.GetHashCode() != cimb.ObjectType || cimb.ID != id.GetHashCode())
                {
                    tracer.Add("GetObject completed (object has a different type, or id)");
                    tracer.LogPrioritySet(LoggingPriority.Tiny, true);
                    _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object has a different type, or id)", key);
                    return null;
                }

                // With returnCacheDataMaker, neither the payload nor the expiry is checked at this
                // point. The maker's delegates do that later through GetMemoryBaseData.
                if (returnCacheDataMaker)
                {
                    _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (CacheDataMaker returned)", key);
                    return new CacheDataMaker(cimb, new GetData(GetMemoryBaseData),
                        new GetTypeData(GetMemoryBaseTypeData), new GetIndexData(GetMemoryBaseIndexData), new GetPartData(GetMemoryBasePartData));
                }
                else return GetObject(cimb, ref timeout, tracer);
                
            }
            else
            {
                if (timeout == 0)
                {
                    _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (timeout)", key);
                }
                else
                {
                    _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (not exist)", key);
                }
                return null;
            }
        }



        private object GetObject(CacheItemMemoryBase cimb, ref int timeout, CacheTracer tracer)
        {
            // An expired item is removed using the caller's timeout, and null is returned. Every
            // hit that returns data increments AccessedCounter.
            if (cimb.InvalidateTime.DateTime < DateTime.Now)
            {
                tracer.Add("GetObject completed (object expired)");
                _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object expired)", cimb.Key);
                RemoveCacheItem(cimb.Key, ref timeout, tracer);
                return null;
            }

            cimb.AccessedCounter.Inc();
            _sharedObjects.CacheLogObject.DebugToDB("GetObject completed (object returned)", cimb.Key);
            return cimb.Data;

        }

        public void ShrinkCache()
        {
            _shrink.Start(_items);
        }

        public string CacheDirectory
        {
            get { return string.Empty; }
            set { return; }
        }

        public long CacheItemCount
        {
            get { return _countItems.Long; }
        }

        public void Dispose()
        {
            if (_shrink != null)
            {
                _shrink.Stop(false);
            }
            // The shrink helper is stopped first, so it is not working on the table while it is
            // cleared.
            _items.Clear();
        }

        CacheItemMemoryBase GetCacheItemMemoryBaseWithTest(object o)
        {
            if (!(o is CacheItemMemoryBase))
            {
                // A null or any other CacheItem subtype fails here with a plain Exception.
                throw new Exception("Object is not CacheItemMemoryBase");
            }

            return o as CacheItemMemoryBase;
        }

        void UpdateItemByItem(CacheItemMemoryBase target, CacheItemMemoryBase source)
        {
            // Only data, priority and expiry are copied. The stored item keeps its own key,
            // identity, added time and access count.
            target.Data = source.Data;
            target.Priority = source.Priority;
            target.InvalidateTime = source.InvalidateTime;
        }

        void UpdateCacheUtilizationCounters()
        {
            if (this._sharedObjects.PerformanceCounterProvider != null)
            {
                // Utilization is an integer percentage: 250 items with MaxCountItem 1000 gives
                // 100*250/1000 = 25. Without a limit, the counter is reset instead of dividing by
                // zero.
                if (this._settings.MaxCountItem > 0)
                    this._sharedObjects.PerformanceCounterProvider.SetCounterValue
                        ("MemoryCachePercentageUtilization", (100L * this._countItems.Long) / this._settings.MaxCountItem);
                else this._sharedObjects.PerformanceCounterProvider.ResetCounter("MemoryCachePercentageUtilization");
            }
        }
        #endregion

        /// <summary>
        /// Called by the shrink helper through the lambda passed in Initialize.
        /// </summary>
        long GetCountItems()
        {
            return _countItems.Long;
        }
    }
}
