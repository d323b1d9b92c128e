/*
 * Splits a keyed store across several LockHashTable instances, so that operations on different
 * keys usually take different locks. The number of tables is CountItems / CountItemsInPart, and a
 * key always goes to the table chosen by its hash code, so Read, Upgrade and Remove for one key
 * all meet the same table. Clone and CloneKeys merge per-table snapshots taken one after another,
 * so the merged result is not one atomic snapshot of all tables.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Quaretix.InShop.Misc.Cache
{
    public class LockHashTables
    {
        /// <summary>
        /// A _tablesCount of -1 marks single-table mode, in which every call goes to _tables[0]
        /// without hashing.
        /// </summary>
        int _tablesCount = -1;
        LockHashTable[] _tables = null;

        public LockHashTables(int CountItems, int CountItemsInPart)
        {
            int tmp = -1;
            // An argument of -1, or a quotient below 1, gives single-table mode. A
            // CountItemsInPart of 0 throws DivideByZeroException, which the empty catch absorbs,
            // leaving tmp at -1. Example: 10000 items with 1000 per part give 10 tables, while 500
            // items with 1000 per part give 0 and fall back to one table.
            if (CountItems != -1 && CountItemsInPart != -1)
            {
                try
                {
                    tmp = CountItems / CountItemsInPart;
                }
                catch { }
            }

            if (tmp <= 0)
            {
                _tablesCount = -1;
                _tables = new LockHashTable[1];
                _tables[0] = new LockHashTable();
            }
            else
            {
                _tablesCount = tmp;
                _tables = new LockHashTable[_tablesCount];
                for (int i = 0; i < _tablesCount; i++)
                {
                    _tables[i] = new LockHashTable();
                }
            }
        }

        public Hashtable Clone()
        {
            if (_tablesCount == -1)
            {
                return _tables[0].Clone();
            }
            else
            {
                // Each key lives in just one table, so Add meets no duplicate key while merging.
                Hashtable h = _tables[0].Clone();
                for (int i = 1; i < _tablesCount; i++)
                {
                    Hashtable hTmp = _tables[i].Clone();
                    foreach (DictionaryEntry de in hTmp)
                    {
                        h.Add(de.Key, de.Value);
                    }
                }

                return h;
            }
        }

        public ArrayList CloneKeys()
        {
            if (_tablesCount == -1)
            {
                return _tables[0].CloneKeys();
            }
            else
            {
                ArrayList al = _tables[0].CloneKeys();

                for (int i = 1; i < _tablesCount; i++)
                {
                    al.AddRange(_tables[i].CloneKeys());
                }

                return al;
            }
        }


        public void Clear()
        {
            if (_tablesCount == -1)
            {
                _tables[0].Clear();
            }
            else
            {
                for (int i = 0; i < _tablesCount; i++)
                {
                    _tables[i].Clear();
                }
            }
        }

        public object Read(object key)
        {
            if (_tablesCount == -1)
            {
                return _tables[0].Read(key); 
            }
            else
            {
                return _tables[HashIndex(key)].Read(key);
            }
        }

        public object TryRead(object key, ref int timeout)
        {
            if (_tablesCount == -1)
            {
                return _tables[0].TryRead(key, ref timeout);
            }
            else
            {
                return _tables[HashIndex(key)].TryRead(key, ref timeout);
            }
        }


        public object Upgrade(object key, object value)
        {
            if (_tablesCount == -1)
            {
                return _tables[0].Upgrade(key, value);
            }
            else
            {
                return _tables[HashIndex(key)].Upgrade(key, value);
            }
        }


        public object TryUpgrade(object key, object value, ref int timeout)
        {
            if (_tablesCount == -1)
            {
                return _tables[0].TryUpgrade(key, value, ref timeout);
            }
            else
            {
                return _tables[HashIndex(key)].TryUpgrade(key, value, ref timeout);
            }
        }

        public object Remove(object key)
        {
            if (_tablesCount == -1)
            {
                return _tables[0].Remove(key);
            }
            else
            {
                return _tables[HashIndex(key)].Remove(key);
            }
        }

        public object TryRemove(object key, ref int timeout)
        {
            if (_tablesCount == -1)
            {
                return _tables[0].TryRemove(key, ref timeout);
            }
            else
            {
                return _tables[HashIndex(key)].TryRemove(key, ref timeout);
            }
        }





        /// <summary>
        /// Clearing the sign bit keeps the remainder non-negative: a hash code of -5 becomes
        /// 2147483643, which with 10 tables picks index 3.
        /// </summary>
        int HashIndex(Object key)
        {
            return ((key.GetHashCode() & 0x7FFFFFFF) % this._tablesCount);
        }
    }
}
