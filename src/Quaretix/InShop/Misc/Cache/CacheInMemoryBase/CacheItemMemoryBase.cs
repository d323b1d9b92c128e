/*
 * A cache item that keeps its payload in memory. A reader-writer lock guards the payload, so many
 * threads can read it at once while writes are exclusive. Both constructors create the lock,
 * including the one used by deserialization. GetObjectData only delegates to the base, so the
 * private payload field is never written to the SerializationInfo.
 */
using System;
using System.Threading;
using System.Runtime.Serialization;

namespace Quaretix.InShop.Misc.Cache.CacheInMemoryBase
{
    /// <summary>
    /// Items of the cache
    /// </summary>
    [Serializable]
    public class CacheItemMemoryBase : CacheItem, ISerializable
    {
        #region privatni attributy

        /// <summary>
        /// Created in every constructor. Both Data accessors depend on it being non-null.
        /// </summary>
        ReaderWriterLockSlim _rwLock = null;
        object _data = null;

        #endregion

        #region konstruktor

        public CacheItemMemoryBase(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            _rwLock = new ReaderWriterLockSlim();
        }

        public CacheItemMemoryBase(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime invalidateTime, CacheType cacheType, bool randomData)
            : base(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID, priority, invalidateTime, cacheType, randomData)
        {
            _rwLock = new ReaderWriterLockSlim();
        }

        #endregion

        #region ostatni verejne atributy

        public object Data
        {
            get
            {
                // Readers can hold this lock concurrently. The finally block releases it on every
                // path out of the getter.
                _rwLock.EnterReadLock();
                try
                {
                    return _data;
                }
                finally
                {
                    _rwLock.ExitReadLock();
                }
            }
            set
            {
                // The write lock waits for current readers to leave and blocks new ones while the
                // reference is swapped.
                _rwLock.EnterWriteLock();
                try
                {
                    _data = value;
                }
                finally
                {
                    _rwLock.ExitWriteLock();
                }
            }
        }

        public override string GetDataToString()
        {
            // Returns an empty string when Data is null.
            object data = Data;
            return data == null ? string.Empty : data.ToString();
        }

        public override string GetSomethingToStatus()
        {
            // This item type reports no status text.
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Declared with new and re-exposed through ISerializable on this class. It adds nothing to
        /// the base data, so a deserialized item starts with a null payload.
        /// </summary>
        public new void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

    }
}
