/*
 * Wraps a HashSet<T> with a ReaderWriterLockSlim. Contains, Count and Clone can run together,
 * while Add, Remove and Clear take the lock alone. Clone returns a list snapshot that can be
 * iterated without holding the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace Quaretix.InShop.Misc.Cache
{
    public class LockHashSet<T> : IDisposable
    {
        /// <summary>
        /// Recursion is allowed, so a thread that already holds the lock can enter it again.
        /// </summary>
        private readonly ReaderWriterLockSlim _lock =
            new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        private readonly HashSet<T> _hashSet = new HashSet<T>();


        public bool Add(T item)
        {
            _lock.EnterWriteLock();
            try
            {
                return _hashSet.Add(item);
            }
            finally
            {
                if (_lock.IsWriteLockHeld) _lock.ExitWriteLock();
            }
        }

        public void Clear()
        {
            _lock.EnterWriteLock();
            try
            {
                _hashSet.Clear();
            }
            finally
            {
                if (_lock.IsWriteLockHeld) _lock.ExitWriteLock();
            }
        }

        public bool Contains(T item)
        {
            _lock.EnterReadLock();
            try
            {
                return _hashSet.Contains(item);
            }
            finally
            {
                if (_lock.IsReadLockHeld) _lock.ExitReadLock();
            }
        }

        public bool Remove(T item)
        {
            _lock.EnterWriteLock();
            try
            {
                return _hashSet.Remove(item);
            }
            finally
            {
                if (_lock.IsWriteLockHeld) _lock.ExitWriteLock();
            }
        }

        public int Count
        {
            get
            {
                _lock.EnterReadLock();
                try
                {
                    return _hashSet.Count;
                }
                finally
                {
                    if (_lock.IsReadLockHeld) _lock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// ToList copies the elements while the read lock is held, so later changes to the set do
        /// not affect the returned list.
        /// </summary>
        public List<T> Clone()
        {
            _lock.EnterReadLock();
            try
            {
                return _hashSet.ToList<T>();
            }
            finally
            {
                if (_lock.IsReadLockHeld) _lock.ExitReadLock();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose releases the lock; the finalizer passes false and leaves the
        /// lock alone, because during finalization the lock object may already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                if (_lock != null) _lock.Dispose();
        }

        ~LockHashSet()
        {
            Dispose(false);
        }
    }
}
