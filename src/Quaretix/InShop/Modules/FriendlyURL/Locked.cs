/*
 * Wraps a value type so that each read, write and compound update through these members runs while
 * holding the wrapper's own monitor, and concurrent callers cannot interleave their updates.
 * Subclasses add atomic arithmetic on an int, an elapsed-time timer over a DateTime, and get/set
 * of the S field of a StringStruct.
 */
using System;
using System.Threading;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>Využívá monitor, ke zprostředkování zámku - postarejte se, aby se v rámci jedné hodnoty provádělo najednou jen jedna operace</summary>
    /// <typeparam name="ValueType"></typeparam>
    public class Locked<ValueType> where ValueType : struct
    {
        /// <summary>
        /// Protected so subclasses can update it inside their own lock(this) blocks.
        /// </summary>
        protected ValueType _Value;

        public Locked()
        {
            //pro strukturu je ukladano v defaultnim stavu
        }

        public Locked(ValueType InitialValue)
        {
            _Value = InitialValue;
        }

        public ValueType Value
        {
            get { lock(this) { return _Value; } }
            set { lock(this) { _Value = value; } }
        }
    }

    public class LockedInt32 : Locked<int>
    {
        public LockedInt32()
        { }

        public LockedInt32(int InitialValue) : base(InitialValue)
        { }

        public int Inc()
        {
            // Changing and reading the value happen under one lock, so the result is the value
            // this call produced. Example: starting at 5, two concurrent Inc calls return 6 and 7
            // in some order.
            lock(this)
            {
                _Value++;
                return _Value; 
            }
        }

        public int Dec()
        {
            lock(this)
            {
                _Value--;
                return _Value;
            }
        }

        public int Add(int I)
        {
            lock(this)
            {
                _Value = _Value + I;
                return _Value;
            }
        }

        public int Sub(int I)
        {
            lock(this)
            {
                _Value = _Value - I;
                return _Value; 
            }
        }
    }

    public class LockedDateTime : Locked<DateTime>
    {
        public LockedDateTime()
        { }

        public LockedDateTime(DateTime InitialValue)
            : base(InitialValue)
        { }

        public DateTime ReserTimer()
        {
            // Stores the current time and returns that same instant.
            lock(this)
            {
                DateTime _DateTimeNow = DateTime.Now;
                _Value = _DateTimeNow;
                return _DateTimeNow;
            }
        }

        /// <summary>
        /// Time elapsed since the stored instant, such as the last ReserTimer; with the default
        /// constructor the base is DateTime.MinValue, which gives a very large span.
        /// </summary>
        public TimeSpan Timer
        {
            get
            {
                lock(this)
                {
                    DateTime _DateTimeOld = _Value;
                    return DateTime.Now.Subtract(_DateTimeOld);
                }
            }
        }
    }

    public class LockedTimeSpan : Locked<TimeSpan>
    { }

    public class LockedStringStruct : Locked<StringStruct>
    {
        public string GetValue()
        {
            // Reads only the S field under the lock instead of copying the whole struct through
            // Value.
            lock(this)
            {
                return _Value.S;
            }
        }

        public void SetValue(string S)
        {
            lock(this)
            {
                // Assigns into the stored struct's field in place; going through Value would
                // change only a copy.
                _Value.S = S;
            }
        }
    }
}
