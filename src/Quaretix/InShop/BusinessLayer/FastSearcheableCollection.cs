/*
 * Gives keyed lookup of objects in a BasicCollection by unique ID or by primary key. In server
 * mode outside exchange, each key type gets a dictionary of ObjectAttributes. It is built once
 * from the collection, stored in BusinessCore.Cache under a key derived from the collection's
 * hash, and reused by later instances. Lookups then build a fresh T from the core and the found
 * attributes. In other modes both finders delegate to the collection's own search.
 */
#define TRACE

using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class FastSearcheableCollection<T>
        where T : ISObjectBase, new()
    {
        private BasicCollection _collection;
        private BusinessCore _BusinessCore;
        /// <summary>
        /// Both tables stay null until the first server-mode lookup of their kind, then hold the
        /// cached or newly built dictionary for the life of this instance.
        /// </summary>
        private Dictionary<string, ObjectAttributes> _tableByUniqueID;
        private Dictionary<int, ObjectAttributes> _tableByID;

        public FastSearcheableCollection(BusinessCore core, BasicCollection collection)
        {
            _collection = collection;
            _BusinessCore = core;
        }

        private void EnsureTableByUniqueID()
        {
            if (_tableByUniqueID == null)
            {
                // The prefixes keep the unique-ID table and the ID table for the same collection
                // hash in separate cache entries.
                string key = "UniqueIDTable-" + _collection.getHash(false,false,null);
                _tableByUniqueID = _BusinessCore.Cache.Get(key) as Dictionary<string, ObjectAttributes>;
                // On a cache miss the table is built from the collection and stored, so other
                // instances over a collection with the same hash reuse it.
                if (_tableByUniqueID == null)
                {
                    fillTableByUniqueID();
                    _BusinessCore.Cache.Add(key, "", _tableByUniqueID);
                }
            }
        }

        private void EnsureTableByID()
        {
            if (_tableByID == null)
            {
                string key = "IDTable-" + _collection.getHash(false,false,null);
                _tableByID = _BusinessCore.Cache.Get(key) as Dictionary<int, ObjectAttributes>;
                if (_tableByID == null)
                {
                    fillTableByID();
                    _BusinessCore.Cache.Add(key, "", _tableByID);
                }
            }
        }

        private void fillTableByUniqueID()
        {
            // Keys are compared ignoring case, so "abc" and "ABC" find the same element.
            Dictionary<string, ObjectAttributes> base_dict = new Dictionary<string, ObjectAttributes>(StringComparer.InvariantCultureIgnoreCase);
            for (int i = 0; i < _collection.Count; i++)
            {
                ISObjectBase element = _collection[i] as ISObjectBase;
                try
                {
                    // If two unique IDs match ignoring case, the first element is kept. A null
                    // UniqueID throws ArgumentNullException, which derives from ArgumentException
                    // and is skipped the same way.
                    base_dict.Add(element.UniqueID, element.GetObjectAttributes(0));
                }
                catch (ArgumentException)
                {
                    //ignore
                }
            }
            _tableByUniqueID = base_dict;
        }

        private void fillTableByID()
        {
            Dictionary<int, ObjectAttributes> base_dict = new Dictionary<int, ObjectAttributes>();
            for (int i = 0; i < _collection.Count; i++)
            {
                ISObjectBase element = _collection[i] as ISObjectBase;
                // Unlike the unique-ID table, a duplicate primary key here is not caught, and the
                // ArgumentException propagates out of the lookup.
                base_dict.Add(element.PrimaryKey, element.GetObjectAttributes());
            }
            _tableByID = base_dict;
        }

        public T FindByExternalID(string externalID)
        {
            if (_BusinessCore.ServerMode && !_BusinessCore.ForExchange)
            {
                EnsureTableByUniqueID();
                ObjectAttributes attrs;
                // Activator needs a public T constructor taking (BusinessCore, ObjectAttributes).
                // Each hit returns a new instance, and a miss returns default(T).
                if (_tableByUniqueID.TryGetValue(externalID, out attrs))
                    return (T)Activator.CreateInstance(typeof(T), _BusinessCore, attrs);
                else
                    return default(T);
            }
            else
                return (T)(object)_collection.FindByUniqueID(externalID);
        }

        public T FindByPrimaryKey(int primaryKey)
        {
            if (_BusinessCore.ServerMode && !_BusinessCore.ForExchange)
            {
                EnsureTableByID();
                ObjectAttributes attrs;
                if (_tableByID.TryGetValue(primaryKey, out attrs))
                    return (T)Activator.CreateInstance(typeof(T), _BusinessCore, attrs);
                else
                    return default(T);
            }
            else
                return (T)(object)_collection.FindByPrimaryKey(primaryKey);
        }

    }

}
