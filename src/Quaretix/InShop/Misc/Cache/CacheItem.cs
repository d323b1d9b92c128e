/*
 * Holds one cache entry's identity and bookkeeping: fields fixed at construction (hashed object
 * type and id, user, language, role, group, session, cache type, random flag) and mutable state
 * kept in LockDateTime, LockBool and LockLong wrappers. The in-memory manager stamps AddedOn,
 * counts reads through AccessedCounter, replaces priority and expiry on update, and calls
 * SetDataDeleted on removal so readers holding the item see it as gone. Serialization writes named
 * values in GetObjectData and the deserialization constructor reads them back by the same names,
 * so both must change together.
 */
using System;
using System.Runtime.Serialization;


namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Položka cache
    /// </summary>
    [Serializable]
    public class CacheItem : ISerializable
    {
        #region private members

        /// <summary>
        /// Set only in the two constructors and never changed afterwards, so an item's identity
        /// cannot drift while it sits in the cache.
        /// </summary>
        readonly int _objectType;
        readonly int _id;
        readonly int _userID;
        readonly int _userRoleID;
        readonly int _userGroupID;
        readonly int _sessionID;
        readonly CacheType _cacheType;
        readonly int _languageID;
        readonly bool _randomData;


        /// <summary>
        /// The mutable members are wrapper objects, and the properties hand out the wrapper itself,
        /// so callers change state through it, as in AddedOn.DateTime = DateTime.Now or
        /// AccessedCounter.Inc().
        /// </summary>
        LockDateTime _addedOn = new LockDateTime();
        /// <summary>
        /// Starts false; SetDataDeleted is the only member that changes it, and nothing in this
        /// class sets it back to false.
        /// </summary>
        LockBool _dataDeleted = new LockBool(false);

        LockLong _priority = new LockLong(0);
        LockDateTime _invalidateTime = new LockDateTime();
        LockLong _accessedCounter = new LockLong(0);
        /// <summary>
        /// Stays null until KeyInit runs; KeyInit also treats an empty string as not yet set.
        /// </summary>
        string _key = null;
        #endregion

        #region construktor

        /// <summary>
        /// Deserialization constructor; the field names must match those written in GetObjectData.
        /// AddedOn and the deleted flag are not serialized and start fresh.
        /// </summary>
        public CacheItem(SerializationInfo info, StreamingContext ctxt)
        {
            // The access count is restored, so the usage part of the shrink score survives a
            // serialization round trip.
            _accessedCounter.Long = (long)info.GetValue("AccessedCounter", typeof(long));
            _cacheType = (CacheType)info.GetValue("CacheType", typeof(CacheType));
            _id = (int)info.GetValue("ID", typeof(int));
            _invalidateTime.DateTime = (DateTime)info.GetValue("InvalidateTime", typeof(DateTime));
            _key = (string)info.GetValue("Key", typeof(string));
            _objectType = (int)info.GetValue("ObjectType", typeof(int));
            // Priority is written as int, so it is read as int and then widened.
            _priority.Long = (int)info.GetValue("Priority", typeof(int));
            _sessionID = (int)info.GetValue("SessionID", typeof(int));
            _userGroupID = (int)info.GetValue("UserGroupID", typeof(int));
            _userID = (int)info.GetValue("UserID", typeof(int));
            _userRoleID = (int)info.GetValue("UserRoleID", typeof(int));
            _languageID = (int)info.GetValue("LanguageID", typeof(int));
            _randomData = (bool)info.GetValue("RandomData", typeof(bool));
        }

        public CacheItem(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime invalidateTime, CacheType cacheType, bool randomData)
        {
            // Only string hashes are stored, so two distinct strings with the same hash look like
            // the same type or id.
            _objectType = objectType.GetHashCode();
            _id = id.GetHashCode();
            _userID = userID;
            _userRoleID = userRoleID;
            _userGroupID = userGroupID;
            _sessionID = sessionID;
            _invalidateTime.DateTime = invalidateTime;
            // Written directly, so the constructor skips the 1 to 10 clamp the Priority setter
            // applies.
            _priority.Long = priority;
            _cacheType = cacheType;
            _languageID = languageID;
            _randomData = randomData;
        }

        #endregion

        #region public property

        public int ObjectType
        {
            get
            {
                return _objectType;
            }
        }

        public int ID
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// The setter swaps the whole wrapper; the manager writes through the existing wrapper's
        /// DateTime instead.
        /// </summary>
        public LockDateTime AddedOn
        {
            get
            {
                return _addedOn;
            }
            set
            {
                _addedOn = value;
            }
        }

        /// <summary>
        /// Read-only from outside; GetMemoryBaseData checks it before returning data and returns
        /// null once it is set.
        /// </summary>
        public bool DataDeleted
        {
            get
            {
                return _dataDeleted.Bool;
            }
        }

        public int UserID
        {
            get
            {
                return _userID;
            }
        }

        public int Priority
        {
            get
            {
                // The cast to int cannot lose data, because the setter and the constructor both
                // take int values.
                return (int)_priority.Long;
            }
            set
            {
                // Out-of-range values are clamped, not rejected: 0 becomes 1 and 15 becomes 10.
                if (value >= 1 && value <= 10)
                    _priority.Long = value;
                else if (value > 10)
                    _priority.Long = 10;
                else if (value < 1)
                    _priority.Long = 1;
            }
        }

        public int UserRoleID
        {
            get
            {
                return _userRoleID;
            }
        }

        public CacheType CacheType
        {
            get
            {
                return _cacheType;
            }
        }

        /// <summary>
        /// After the setter runs, two items can share one wrapper, so a later change through either
        /// item's InvalidateTime.DateTime shows in both.
        /// </summary>
        public LockDateTime InvalidateTime
        {
            get
            {
                return _invalidateTime;
            }
            set
            {
                _invalidateTime = value;
            }
        }

        /// <summary>
        /// Has no setter; the manager bumps it with Inc on each successful, unexpired read.
        /// </summary>
        public LockLong AccessedCounter
        {
            get
            {
                return _accessedCounter;
            }
        }

        public string Key
        {
            get
            {
                return _key;
            }
        }

        /// <summary>
        /// The key can be set once; later calls keep the first key and return false.
        /// </summary>
        public bool KeyInit(string key)
        {
            if (String.IsNullOrEmpty(_key))
            {
                _key = key;
                return true;
            }
            return false;
        }

        public int UserGroupID
        {
            get
            {
                return _userGroupID;
            }
        }

        public int SessionID
        {
            get
            {
                return _sessionID;
            }
        }

        public int LanguageID
        {
            get
            {
                return _languageID;
            }
        }

        public bool RandomData
        {
            get
            {
                return _randomData;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The base item has no data of its own and reports the literal "NULL"; the memory item
        /// overrides this and returns an empty string when its data is null.
        /// </summary>
        public virtual string GetDataToString()
        {
            return "NULL";
        }

        public virtual string GetSomethingToStatus()
        {
            return String.Empty;
        }

        /// <summary>
        /// Values are pulled by name when reading, so their order here is free but every name must
        /// match the constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AccessedCounter", this.AccessedCounter.Long);
            info.AddValue("ID", this.ID);
            info.AddValue("LanguageID", this.LanguageID);
            info.AddValue("InvalidateTime", this.InvalidateTime.DateTime);
            info.AddValue("Key", this.Key);
            info.AddValue("ObjectType", this.ObjectType);
            // Written as int, which is why the constructor reads Priority as int before widening
            // it to long.
            info.AddValue("Priority", this.Priority);
            info.AddValue("SessionID", this.SessionID);
            info.AddValue("UserGroupID", this.UserGroupID);
            info.AddValue("UserID", this.UserID);
            info.AddValue("UserRoleID", this.UserRoleID);
            // The enum value is stored as CacheType and read back with typeof(CacheType), so the
            // two sides agree on its type.
            info.AddValue("CacheType", this.CacheType);
            info.AddValue("RandomData", this.RandomData);

        }

        /// <summary>
        /// One-way: the manager calls this after taking the item out of the table, and an item
        /// handed out earlier keeps reporting DataDeleted as true.
        /// </summary>
        public void SetDataDeleted()
        {
            _dataDeleted.Change(true);
        }

        #endregion
    }

}
