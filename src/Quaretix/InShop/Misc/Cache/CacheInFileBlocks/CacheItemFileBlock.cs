/*
 * A cache item whose value is either held in memory (Data, with an optional PartData) or stored in
 * a data block and an index block taken from a block file. FileBlockDataHelper.SaveData fills
 * these fields and hands block ownership to the item. Dispose later frees the blocks. A
 * reader/writer lock guards reads of the values, and the Try* lock methods charge the time spent
 * to a shared millisecond budget. Only the base item's data is serialized, so block references
 * never survive serialization.
 */
using System;
using Quaretix.InShop.Misc.Cache;
using System.Threading;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace Quaretix.InShop.Misc.Cache.CacheInFileBlocks
{
    [Serializable]
    public class CacheItemFileBlock : CacheItem, ISerializable, IDisposable
    {
        private object _data = null;
        public object Data { get { return _data; } set { _data = value; } }

        private object _partData = null;
        public object PartData { get { return _partData; } set { _partData = value; } }

        /// <summary>
        /// Taken by GetDataToString in read mode. Callers use the Enter* and Exit* pairs for their
        /// own access.
        /// </summary>
        private ReaderWriterLockSlim _rwLockCacheItem = new ReaderWriterLockSlim();

        private WeakReferences _wrData = new WeakReferences();
        public WeakReferences WeakReferences
        {
            get
            {
                return _wrData;
            }
        }


        /// <summary>
        /// Owned by the item once assigned. SaveData frees a previous block before replacing it,
        /// and Dispose frees the current one.
        /// </summary>
        private Block _blockData = null;
        public Block BlockData { get { return _blockData; } set { _blockData = value; } }

        /// <summary>
        /// Index block that goes with BlockData. It stays null when no index stream was written.
        /// </summary>
        private Block _blockIndex = null;
        public Block BlockIndex { get { return _blockIndex; } set { _blockIndex = value; } }



        /// <summary>
        /// Blocks are not serialized, so a deserialized item starts with no block data.
        /// </summary>
        public CacheItemFileBlock(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            BlockData = null;
            BlockIndex = null;
        }
        public CacheItemFileBlock(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime invalidateTime, CacheType cacheType, bool randomData)
            : base(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID, priority, invalidateTime, cacheType, randomData)
        {
            Data = null;
            PartData = null;
            BlockData = null;
            BlockIndex = null;
        }

        /// <summary>
        /// Each freed block reference is set to null, so a second Dispose does nothing. Exceptions
        /// from Free are swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (BlockData != null)
                {
                    BlockData.Free();
                    BlockData = null;
                }
                if (BlockIndex != null)
                {
                    BlockIndex.Free();
                    BlockIndex = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// With neither Data nor BlockData (e.g. a deserialized item) the block part is empty.
        /// </summary>
        public override string GetDataToString()
        {
            EnterReadLock();
            try
            {
                if (Data != null)
                {
                    if (PartData != null)
                        return "PartData: " + PartData.ToString() + "; Data: " + Data.ToString();
                    else
                        return "Data: " + Data.ToString();
                }
                else
                {
                    if (PartData != null)
                        return "PartData: " + PartData.ToString() + "; BlockData: " + (BlockData == null ? string.Empty : BlockData.GetBlockToString());
                    else
                        return "BlockData: " + (BlockData == null ? string.Empty : BlockData.GetBlockToString());
                }
            }
            finally
            {
                ExitReadLock();
            }
        }

        public override string GetSomethingToStatus()
        {
            return String.Empty;
        }

        public void EnterReadLock()
        {
            _rwLockCacheItem.EnterReadLock();
        }
        /// <summary>
        /// timeout is a remaining budget that is decreased by the time spent, with a floor of 0.
        /// Example: 200 with a 50 ms wait returns 150. A 250 ms wait returns 0.
        /// </summary>
        public bool TryEnterReadLock(ref int timeout)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            bool isEnterLockDone = _rwLockCacheItem.TryEnterReadLock(timeout);
            sw.Stop();
            int localTimeout = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
            timeout = timeout > localTimeout ? timeout - localTimeout : 0;
            return isEnterLockDone;
        }
        public void ExitReadLock()
        {
            // Skips the exit when the calling thread does not hold the read lock.
            if (_rwLockCacheItem.IsReadLockHeld)
            {
                _rwLockCacheItem.ExitReadLock();
            }
        }
        public void EnterWriteLock()
        {
            _rwLockCacheItem.EnterWriteLock();
        }
        /// <summary>
        /// Same budget handling as TryEnterReadLock, applied to the write lock.
        /// </summary>
        public bool TryEnterWriteLock(ref int timeout)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            bool isEnterLockDone = _rwLockCacheItem.TryEnterWriteLock(timeout);
            sw.Stop();
            int localTimeout = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
            timeout = timeout > localTimeout ? timeout - localTimeout : 0;
            return isEnterLockDone;
        }
        public void ExitWriteLock()
        {
            if (_rwLockCacheItem.IsWriteLockHeld)
            {
                _rwLockCacheItem.ExitWriteLock();
            }

        }
        /// <summary>
        /// Writes only the base data. BlockData and BlockIndex are deliberately set to null by the
        /// deserialization constructor.
        /// </summary>
        public new void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
