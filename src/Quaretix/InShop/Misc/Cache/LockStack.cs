/*
 * A growable, array-based stack guarded by a ReaderWriterLockSlim, where every Push and Pop takes
 * the write lock. The Try variants wait at most timeout milliseconds for the lock and return in
 * timeout the budget left, or 0 when the lock was not obtained.
 */
using System;
using System.Threading;
using System.Diagnostics;

namespace Quaretix.InShop.Misc.Cache
{
    public class LockStack<T>
    {
        ReaderWriterLockSlim _lock = null;

        T[] s;
        /// <summary>
        /// currentStackIndex is both the number of items and the slot for the next push.
        /// </summary>
        int currentStackIndex;    //Curr position
        public LockStack(int N)
        {
            // N is only the starting capacity: a negative value is rejected, while 0 is allowed
            // and grows on the first push.
            if (N < 0) throw new ArgumentOutOfRangeException("N");
            _lock = new ReaderWriterLockSlim();

            s = new T[N];
            currentStackIndex = 0;
        }
        public void Push(T x)
        {
            _lock.EnterWriteLock();
            try
            {
                // The array grows once a push would leave no spare slot: with capacity 4, the push
                // into index 3 first resizes to (4 + 1) * 2 = 10, and capacity 0 grows to 2 on the
                // first push.
                if (currentStackIndex + 1 >= s.Length)
                {
                    Array.Resize(ref s, (s.Length + 1) * 2);  //Grow the array exponentially
                }
                s[currentStackIndex++] = x;
            }
            finally
            {
                if (_lock.IsWriteLockHeld) _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// If the lock is not obtained in time, x is not pushed and timeout becomes 0. A push that
        /// succeeds after using up the whole budget also returns 0, so timeout alone does not tell
        /// the two cases apart.
        /// </summary>
        public void TryPush(T x, ref int timeout)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            if (_lock.TryEnterWriteLock(timeout))
            {
                try
                {
                    if (currentStackIndex + 1 >= s.Length)
                    {
                        Array.Resize(ref s, (s.Length + 1) * 2);  //Grow the array exponentially
                    }
                    s[currentStackIndex++] = x;
                }
                finally
                {
                    if (_lock.IsWriteLockHeld) _lock.ExitWriteLock();

                    sw.Stop();

                    int native = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
                    timeout = (timeout > native ? timeout - native : 0);
                }
            }
            else
            {
                timeout = 0;
            }
        }


        public T Pop()
        {
            _lock.EnterWriteLock();
            try
            {
                // An empty stack gives default(T), which for reference types is null and cannot be
                // told apart from a pushed default value.
                if (currentStackIndex == 0)
                    return default(T);
                else
                {
                    //Do the pop
                    T result = s[--currentStackIndex];
                    // Clearing the vacated slot drops the stack's reference to the popped item.
                    s[currentStackIndex] = default(T);  //remove reference

                    return result;
                }
            }
            finally
            {
                if (_lock.IsWriteLockHeld) _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns default(T) both for an empty stack and when the lock is not obtained in time; in
        /// the second case timeout is 0.
        /// </summary>
        public T TryPop(ref int timeout)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();

            if (_lock.TryEnterWriteLock(timeout))
            {
                try
                {
                    if (currentStackIndex == 0)
                        return default(T);
                    else
                    {
                        //Do the pop
                        T result = s[--currentStackIndex];
                        s[currentStackIndex] = default(T);  //remove reference

                        return result;
                    }
                }
                finally
                {
                    if (_lock.IsWriteLockHeld) _lock.ExitWriteLock();

                    sw.Stop();

                    int native = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
                    timeout = (timeout > native ? timeout - native : 0);
                }
            }
            else
            {
                timeout = 0;
                return default(T);
            }
        }
    }
}
