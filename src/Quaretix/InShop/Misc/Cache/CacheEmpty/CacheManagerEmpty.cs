/*
 * Implements ICacheManager as a cache that stores nothing. Items can still be created, but adds
 * and removes report false, lookups return null, the item count is zero, and copies of items and
 * keys come back empty. Initialize only keeps the shared objects and settings. GetCopyKeysByType
 * reads those settings, so Initialize must run before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.Misc.Cache.CacheEmpty
{
    /// <summary>
    /// Prázný manager cache
    /// </summary>
    class CacheManagerEmpty : ICacheManager
    {
        CacheSharedObjects _sharedObjects = null;
        CacheSettings _settings = null;


        #region construktor

        /// <summary>
        /// Konstruktor
        /// </summary
        public CacheManagerEmpty()
        {
           
        }

        /// <summary>
        /// Inicializace
        /// </summary>
        public void Initialize(CacheSharedObjects sharedObjects, CacheSettings cacheSettings)
        {
            _sharedObjects = sharedObjects;
            _settings = cacheSettings;
        }

        /// <summary>
        /// Reinit
        /// </summary>
        public void ReInit()
        {

        }

        #endregion

        #region public methods

        public CacheItem CreateCacheItem(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime invalidateTime, CacheType cacheType, bool randomData)
        {
            // Returns the base CacheItem type. No payload is attached to it anywhere in this
            // manager.
            return new CacheItem(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID, priority, invalidateTime, cacheType, randomData);
        }

        public Hashtable GetShallowCopyItems()
        {
            return new Hashtable();
        }
    
        public void GetSortedScoreArrayListKeys(Hashtable items, ref string[] sortedKeys, ref int[] sortedScore)
        {
            // Both ref arrays are replaced with zero-length arrays, so callers looping over them
            // see no items. This matches the empty table from GetShallowCopyItems.
            sortedKeys = new string[0];
            sortedScore = new int[0];
        }

        public List<string> GetCopyKeysByType(int hashType)
        {
            // _settings is only set by Initialize, so calling this earlier throws. When type
            // tables are enabled the result is an empty list; otherwise it is null, so callers can
            // tell the two cases apart.
            if (_settings.UseCacheTableTypes)
            {
                return new List<string>(0);
            }
            return null;
        }

        /// <summary>
        /// uloží položku do cache
        /// </summary>
        public bool AddCacheItem(string key, CacheItem item, object data, ref int timeout, CacheTracer tracer)
        {
            // Nothing is stored. False tells the caller the item was not cached, and timeout is
            // left unchanged.
            return false;
        }

        /// <summary>
        /// vymaže položku z cache
        /// </summary>
        public bool RemoveCacheItem(string key, ref int timeout, CacheTracer tracer)
        {
            return false;
        }

        /// <summary>
        /// Vrací objekt
        /// </summary>
        public object GetObject(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, Type typeInstance, int fromIndex, int itemsCount, ref int timeout, CacheTracer tracer, bool returnCacheDataMaker)
        {
            return null;
        }

        public string CacheDirectory
        {
            get { return string.Empty; }
            // The setter discards the value, and the getter always yields an empty string.
            set { return; }
        }

        public long CacheItemCount
        {
            get { return 0; }
        }

        public void Dispose()
        {

        }

        public void ShrinkCache()
        {
            
        }
        #endregion
    }
}
