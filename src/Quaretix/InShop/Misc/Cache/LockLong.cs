/*
 * Holds a long that is read, written, incremented and added to atomically through Interlocked, so
 * 64-bit reads are not torn even in 32-bit processes.
 */
using System.Threading;

namespace Quaretix.InShop.Misc.Cache
{
    public class LockLong
    {
        private long _value = 0;

        public LockLong()
        {
        }

        public LockLong(long initValue)
        {
            _value = initValue;
        }

        public long Long
        {
            get
            {
                return Interlocked.Read(ref _value);
            }
            set
            {
                Interlocked.Exchange(ref _value, value);
            }
        }

        /// <summary>
        /// Int reads the value cast to int and keeps only the low 32 bits, so 5,000,000,000 reads
        /// as 705,032,704; setting Int stores the int widened to long.
        /// </summary>
        public int Int
        {
            get
            {
                return (int)Interlocked.Read(ref _value);
            }
            set
            {
                Interlocked.Exchange(ref _value, value);
            }
        }

        /// <summary>
        /// Inc and Dec return the value after the change, as Interlocked does.
        /// </summary>
        public long Inc()
        {
            return Interlocked.Increment(ref _value);
        }

        public long Dec()
        {
            return Interlocked.Decrement(ref _value);
        }

        public void Add(long value)
        {
            Interlocked.Add(ref _value, value);
        }

        public void Add(int value)
        {
            Interlocked.Add(ref _value, value);
        }


        /// <summary>
        /// Sub adds the negated value, so Sub(3) on 10 leaves 7.
        /// </summary>
        public void Sub(long value)
        {
            Interlocked.Add(ref _value, value * -1);
        }

        public void Sub(int value)
        {
            Interlocked.Add(ref _value, value * -1);
        }
    }
}
