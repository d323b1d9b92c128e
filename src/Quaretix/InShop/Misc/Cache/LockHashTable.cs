/*
 * Guards a non-generic Hashtable with a ReaderWriterLockSlim. Reads share the lock, removals and
 * clears take it exclusively, and inserts go through an upgradeable read lock, so checking for a
 * key and adding it happen as one step. The Try variants wait at most timeout milliseconds for the
 * lock, and afterwards timeout holds what is left of the budget, so one variable can be passed
 * through several calls. A missing key, a null value and a lock not obtained in time all give
 * null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Collections;

namespace Quaretix.InShop.Misc.Cache
{
    public class LockHashTable
    {
       /// <summary>
       /// The lock is created without recursion support, so a thread must not re-enter it from
       /// inside a locked call.
       /// </summary>
       ReaderWriterLockSlim _rwLock = null;
       Hashtable _table = null;


        public LockHashTable()
        {
            _rwLock = new ReaderWriterLockSlim();
            _table = new Hashtable();
        }


        /// <summary>
        /// The copy is shallow: keys and values are shared with the live table.
        /// </summary>
        public Hashtable Clone()
        {
            _rwLock.EnterReadLock();
            try
            {
                return (Hashtable)_table.Clone();
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
        }


        public ArrayList CloneKeys()
        {
            _rwLock.EnterReadLock();
            try
            {
                return new ArrayList(_table.Keys);
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
        }

        public void Clear()
        {
            _rwLock.EnterWriteLock();
            try
            {
                _table.Clear();
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        public object Read(object key)
        {
            _rwLock.EnterReadLock();
            try
            {
                // The Hashtable indexer returns null for a missing key instead of throwing.
                return _table[key];
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
       }

        /// <summary>
        /// Example: with timeout 100 and 30 ms spent, timeout comes back as 70, and it becomes 0 if
        /// more time passed than remained. When the read lock is not obtained in time, timeout is
        /// set to 0 and null is returned.
        /// </summary>
        public object TryRead(object key, ref int timeout)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            if (_rwLock.TryEnterReadLock(timeout))
            {
                try
                {
                    return _table[key];
                }
                finally
                {
                    _rwLock.ExitReadLock();
                    sw.Stop();

                    int native = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
                    timeout = (timeout > native ? timeout - native : 0);
                }
            }
            else
            {
                timeout = 0;
                return null;
            }
        }


        /// <summary>
        /// Returns the value already stored under key if there is one; otherwise it adds value and
        /// returns it, so callers must use the returned object. Only one thread can hold the
        /// upgradeable lock at a time, so two callers cannot both add the same key, while plain
        /// readers keep running until the write lock is taken.
        /// </summary>
        public object Upgrade(object key, object value)
        {
            _rwLock.EnterUpgradeableReadLock();
            try
            {
                if (_table.Contains(key))
                {
                    return _table[key];
                }
                _rwLock.EnterWriteLock();
                try
                {
                    _table.Add(key, value);
                    return value;
                }
                finally
                {
                    _rwLock.ExitWriteLock();
                }
            }
            finally
            {
                _rwLock.ExitUpgradeableReadLock();
            }
        }


        /// <summary>
        /// Gives the same result as Upgrade within the timeout budget, and subtracts the time spent
        /// getting the upgradeable lock before it waits for the write lock. If the write lock is
        /// not obtained, control leaves the try without returning, the finally releases the lock,
        /// and the method sets timeout to 0 and returns null.
        /// </summary>
        public object TryUpgrade(object key, object value, ref int timeout)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            if (_rwLock.TryEnterUpgradeableReadLock(timeout))
            {
                try
                {
                    if (_table.Contains(key))
                    {
                        return _table[key];
                    }

                    // The stopwatch is paused to read the elapsed time and then started again, so
                    // the final adjustment still covers the whole call.
                    sw.Stop();
                    int native = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
                    sw.Start();

                    if (_rwLock.TryEnterWriteLock(timeout > native ? timeout - native : 0))
                    {
                        try
                        {
                            _table.Add(key, value);
                            return value;
                        }
                        finally
                        {
                            _rwLock.ExitWriteLock();
                        }
                    }

                }
                finally
                {
                    _rwLock.ExitUpgradeableReadLock();
                    sw.Stop();

                    int native = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
                    timeout = (timeout > native ? timeout - native : 0);
                }
            }
            timeout = 0;
            return null;
        }

        /// <summary>
        /// A key stored with a null value is reported as absent and is left in the table.
        /// </summary>
        public object Remove(object key)
        {
            _rwLock.EnterWriteLock();
            try
            {
                object oSaveV = _table[key];
                if (oSaveV != null)
                {
                    _table.Remove(key);
                    return oSaveV;
                }

                return null;
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        public object TryRemove(object key, ref int timeout)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            if (_rwLock.TryEnterWriteLock(timeout))
            {
                try
                {
                    object oSaveV = _table[key];
                    if (oSaveV != null)
                    {
                        _table.Remove(key);
                        return oSaveV;
                    }

                    return null;
                }
                finally
                {
                    _rwLock.ExitWriteLock();
                    sw.Stop();

                    int native = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
                    timeout = (timeout > native ? timeout - native : 0);
                }
            }
            else
            {
                timeout = 0;
                return null;
            }
        }
    }
}
