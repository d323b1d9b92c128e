/*
 * Keeps a thread-safe set of string keys for each integer type code, creates a set the first time
 * a code is used, and hands out list copies for iteration.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Misc.Cache
{
    public class CacheTableTypes
    {
        LockHashTable _lHashTypes = null;
        public CacheTableTypes()
        {
           _lHashTypes = new LockHashTable();
        }

        public void Add(int hashType, string key)
        {
            LockHashSet<string> h = null;
            // When Read finds no set, Upgrade returns any set another thread inserted in the
            // meantime instead of the new one, so concurrent first adds for one code end up in the
            // same set.
            if((h = (LockHashSet<string>)_lHashTypes.Read(hashType)) != null)
            {
                h.Add(key);
            }
            else
            {
                h = (LockHashSet<string>)_lHashTypes.Upgrade(hashType, new LockHashSet<string>());
                h.Add(key);
            }
        }

        public void Remove(int hashType, string key)
        {
            LockHashSet<string> h = null;
            // Removing from an unknown code does nothing, and a set left empty stays in the table.
            if ((h = (LockHashSet<string>)_lHashTypes.Read(hashType)) != null)
            {
                h.Remove(key);
            }
        }

        public List<string> Clone(int hashType)
        {
            LockHashSet<string> h = null;
            if ((h = (LockHashSet<string>)_lHashTypes.Read(hashType)) != null)
            {
                return h.Clone();
            }
            // An unknown code gives an empty list, never null.
            return new List<String>(0);
        }

        public void Clear()
        {
            _lHashTypes.Clear();
        }
    }
}
