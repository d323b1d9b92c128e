/*
 * Stores a DateTime as its tick count in a long and reads, writes and shifts it atomically through
 * Interlocked, so the 64-bit value is never seen half-written.
 */
using System;
using System.Threading;

namespace Quaretix.InShop.Misc.Cache
{
    public class LockDateTime
    {
        /// <summary>
        /// _value is the tick count; C_ms1 holds TimeSpan.TicksPerMillisecond (10,000) and is used
        /// to turn hours and milliseconds into ticks.
        /// </summary>
        private long _value;

        //nemenna pomocna promenna
        private long C_ms1;

        public LockDateTime()
        {
            DateTime date = DateTime.MinValue;
            _value = date.Ticks;

            C_ms1 = 0;
            C_ms1 = TimeSpan.TicksPerMillisecond;
        }

        public LockDateTime(long ticks)
        {
            DateTime date = DateTime.MinValue;
            _value = date.Ticks;

            C_ms1 = 0;
            C_ms1 = TimeSpan.TicksPerMillisecond;

            _value = ticks;
        }

        public LockDateTime(DateTime dt)
        {
            DateTime date = DateTime.MinValue;
            _value = date.Ticks;

            C_ms1 = 0;
            C_ms1 = TimeSpan.TicksPerMillisecond;

            _value = dt.Ticks;
        }

        public DateTime DateTime
        {
            get
            {
                return new DateTime(Interlocked.Read(ref _value));
            }
            set
            {
                Interlocked.Exchange(ref _value, value.Ticks);
            }
        }



        /// <summary>
        /// dt is treated as a span measured from DateTime.MinValue: its Ticks are added, so a
        /// DateTime one hour after MinValue moves the value forward by one hour.
        /// </summary>
        public void Add(DateTime dt)
        {
            Interlocked.Add(ref _value, dt.Ticks);
        }

        public void Sub(DateTime dt)
        {
            Interlocked.Add(ref _value, dt.Ticks * -1);
        }

        public void AddHours(int hours)
        {
            // One hour is 60 * 60 * 1000 ms * 10,000 = 36,000,000,000 ticks; the long cast keeps
            // the product from overflowing int.
            Interlocked.Add(ref _value, ((long)hours * 60 * 60 * 1000 * C_ms1));
        }

        public void SubHours(int hours)
        {
            Interlocked.Add(ref _value, ((long)hours * 60 * 60 * 1000 * C_ms1) * -1);
        }

        public void AddMilliseconds(int milliseconds)
        {
            // Multiplying by the long C_ms1 widens milliseconds to long, so 5 ms adds 50,000
            // ticks.
            Interlocked.Add(ref _value, (milliseconds * C_ms1));
        }

        public void SubMilliseconds(int milliseconds)
        {
            Interlocked.Add(ref _value, (milliseconds * C_ms1) * -1);
        }

        public void AddTicks(long ticks)
        {
            Interlocked.Add(ref _value, ticks);
        }

        public void SubTicks(long ticks)
        {
            Interlocked.Add(ref _value, ticks * -1);
        }
    }
}
