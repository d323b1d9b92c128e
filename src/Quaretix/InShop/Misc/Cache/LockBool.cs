/*
 * Holds a boolean as a long of 0 or 1, so that it can be read and swapped atomically through
 * Interlocked, which has no bool overloads.
 */
using System.Threading;

namespace Quaretix.InShop.Misc.Cache
{
    public class LockBool
    {
        private long _value = 0;

        public LockBool()
        {
        }

        public LockBool(bool initValue)
        {
            if (initValue == true)
            {
                _value = 1;
            }
        }

        public bool Bool
        {
            get
            {
                return (Interlocked.Read(ref _value) == 1 ? true : false);
            }
            set
            {
                if (value == true)
                    Interlocked.Exchange(ref _value, 1);
                else
                    Interlocked.Exchange(ref _value, 0);
            }
        }

        /// <summary>
        /// Sets the value and returns the previous one; for example, among threads calling
        /// Change(true) on a false value, only one gets false back.
        /// </summary>
        public bool Change(bool value)
        {
            if (value == true)
                return (Interlocked.Exchange(ref _value, 1) == 1 ? true : false);   //return original value
            else
                return (Interlocked.Exchange(ref _value, 0) == 1 ? true : false);   //return original value
        }
    }
}
