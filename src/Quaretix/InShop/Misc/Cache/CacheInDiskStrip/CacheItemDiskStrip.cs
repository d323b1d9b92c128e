/*
 * A cache item that holds its value either in memory (Data, with an optional PartData) or in a
 * named data file at a strip index. A reader/writer lock guards reads of those values. A
 * manual-reset event tracks whether the data file is being prepared: DataFilePrepare clears it and
 * records a start time, and DataFilePrepared sets it again, optionally flagging a failure. Readers
 * and writers call the TryIsDataFileReady* methods with a shared millisecond budget that each wait
 * reduces. Serialization adds only DataFileName and StripIndex to the base item's data.
 */
using System;
using Quaretix.InShop.Misc.Cache;
using System.Threading;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace Quaretix.InShop.Misc.Cache.CacheInDiskStrip
{
    [Serializable]
    public class CacheItemDiskStrip : CacheItem, ISerializable
    {
        private string _dataFileName = String.Empty;
        private bool _dataFileIndexExtensionExist = false;

        /// <summary>
        /// Serialized together with DataFileName and read back by the deserialization constructor.
        /// </summary>
        private int _stripIndex = 0;




        private object _data = null;
        public object Data { get { return _data; } set { _data = value; } }

        private object _partData = null;
        public object PartData { get { return _partData; } set { _partData = value; } }

        /// <summary>
        /// Guards Data and PartData for GetDataToString. Callers pair the Enter* and Exit* methods
        /// below around their own access.
        /// </summary>
        private ReaderWriterLockSlim _rwLockCacheItem = new ReaderWriterLockSlim();

        /// <summary>
        /// Created signalled, meaning no preparation is running. Only DataFilePrepare resets it and
        /// only DataFilePrepared sets it.
        /// </summary>
        private EventWaitHandle _dataFileReady = new EventWaitHandle(true, EventResetMode.ManualReset);
        /// <summary>
        /// Start of the current preparation. TimeDataFilePrepare measures from this value while the
        /// event is unsignalled.
        /// </summary>
        private DateTime _DT_dataFileReady_Start = DateTime.MinValue;
        /// <summary>
        /// Set by DataFilePrepared(true). It makes TryIsDataFileReadyForReading fail at once until
        /// the next DataFilePrepare clears it.
        /// </summary>
        private bool _dataFileRedyWithException = false;

        private WeakReferences _wrData = new WeakReferences();
        public WeakReferences WeakReferences
        {
            get
            {
                return _wrData;
            }
        }



        /// <summary>
        /// Deserialization constructor. Beyond the base fields it restores only the file name and
        /// strip index, so Data and PartData start as null. The lock and event come fresh from the
        /// field initializers.
        /// </summary>
        public CacheItemDiskStrip(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            DataFileName = (string)info.GetValue("DataFileName", typeof(string));
            _stripIndex = (int)info.GetValue("StripIndex", typeof(int));
        }
        public CacheItemDiskStrip(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime invalidateTime, CacheType cacheType, bool randomData)
            : base(objectType, id, userID, languageID, userRoleID, userGroupID, sessionID, priority, invalidateTime, cacheType, randomData)
        {
            Data = null;
            PartData = null;
        }
        public string DataFileName
        {
            get
            {
                return _dataFileName;
            }
            set
            {
                _dataFileName = value;
            }
        }
        public bool DataFileIndexExtensionExist
        {
            get
            {
                return _dataFileIndexExtensionExist;
            }
            set
            {
                _dataFileIndexExtensionExist = value;
            }
        }
        public int StripIndex
        {
            get
            {
                return _stripIndex;
            }
            set
            {
                _stripIndex = value;
            }
        }

        /// <summary>
        /// Takes the read lock, so a thread already holding the write lock on this item must not
        /// call it. Without in-memory Data, the text names the data file instead.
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
                        return "PartData: " + PartData.ToString() + "; in file '" + DataFileName + "'";
                    else
                        return "in file '" + DataFileName + "'";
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
        /// Uses the whole remaining budget as the cap, so the wait is limited only by timeout
        /// itself.
        /// </summary>
        public bool TryEnterReadLock(ref int timeout)
        {
            return TryEnterReadLock(ref timeout, timeout);
        }
        /// <summary>
        /// timeout is a remaining budget in milliseconds that is decreased by the real time spent,
        /// with a floor of 0. Example: timeout 500 and maxTimeWaiting 100 waits at most 100 ms; if
        /// it took 100 ms, timeout returns as 400.
        /// </summary>
        public bool TryEnterReadLock(ref int timeout, int maxTimeWaiting)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            bool isEnterLockDone;
            if (timeout > maxTimeWaiting)
                isEnterLockDone = _rwLockCacheItem.TryEnterReadLock(maxTimeWaiting);
            else
                isEnterLockDone = _rwLockCacheItem.TryEnterReadLock(timeout);
            sw.Stop();
            int localTimeout = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
            timeout = timeout > localTimeout ? timeout - localTimeout : 0;
            return isEnterLockDone;
        }
        public void ExitReadLock()
        {
            // IsReadLockHeld is per thread, so an exit without a matching enter on this thread is
            // skipped rather than throwing.
            if (_rwLockCacheItem.IsReadLockHeld)
            {
                _rwLockCacheItem.ExitReadLock();
            }
        }
        public void EnterWriteLock()
        {
            _rwLockCacheItem.EnterWriteLock();
        }
        public bool TryEnterWriteLock(ref int timeout)
        {
            return TryEnterWriteLock(ref timeout, timeout);
        }
        /// <summary>
        /// Same budget handling as TryEnterReadLock, applied to the write lock.
        /// </summary>
        public bool TryEnterWriteLock(ref int timeout, int maxTimeWaiting)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            bool isEnterLockDone;
            if (timeout > maxTimeWaiting)
                isEnterLockDone = _rwLockCacheItem.TryEnterWriteLock(maxTimeWaiting);
            else
                isEnterLockDone = _rwLockCacheItem.TryEnterWriteLock(timeout);
            sw.Stop();
            int localTimeout = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
            timeout = timeout > localTimeout ? timeout - localTimeout : 0;
            return isEnterLockDone;
        }
        public void ExitWriteLock()
        {
            // Skips the exit when the calling thread does not hold the write lock.
            if (_rwLockCacheItem.IsWriteLockHeld)
            {
                _rwLockCacheItem.ExitWriteLock();
            }

        }





        /// <summary>
        /// Returns 0 when no preparation is running, otherwise the milliseconds since it started. A
        /// non-positive elapsed time is reported as 1, so 0 always means ready. Example:
        /// preparation started 250 ms ago gives 250.
        /// </summary>
        public double TimeDataFilePrepare
        {
            get
            {
                if (!_dataFileReady.WaitOne(0))
                {
                    double timeElapsedMs = (DateTime.Now - _DT_dataFileReady_Start).TotalMilliseconds;
                    if (timeElapsedMs <= 0)
                    {//prosteli ciste tickama
                        return 1;
                    }
                    else
                        return timeElapsedMs;
                }
                return 0;
            }
        }
        public bool DataFilePrepareWithException
        {
            get
            {
                return _dataFileRedyWithException;
            }
        }

        /// <summary>
        /// Fails at once after a failed preparation. Otherwise it waits at most 100 ms and refuses
        /// when preparation has already run longer than 1000 ms.
        /// </summary>
        public bool TryIsDataFileReadyForReading(ref int timeout)
        {
            if (_dataFileRedyWithException)
                return false;
            else
                return TryIsDataFileReady(ref timeout, 100, false, 0, true, 1000);
        }
        /// <summary>
        /// Writers have no failure check. They refuse when preparation has run under 100 ms or over
        /// 1000 ms, and otherwise wait at most 25 ms.
        /// </summary>
        public bool TryIsDataFileReadyForWriting(ref int timeout)
        {
            return TryIsDataFileReady(ref timeout, 25, true, 100, true, 1000);
        }
        /// <summary>
        /// Returns true without touching timeout when nothing is being prepared. Otherwise it
        /// applies the optional lower and upper limits on preparation time, then waits on the
        /// event.
        /// </summary>
        private bool TryIsDataFileReady(ref int timeout, int maximalTimeWaiting, bool bShortWaitMin, double shortMinTime, bool bShortWaitMax, double shortMaxTime)
        {
            double usedTimeReadingData = TimeDataFilePrepare;
            if (usedTimeReadingData != 0)
            {
                if (bShortWaitMin)
                {
                    if (usedTimeReadingData < shortMinTime)
                    {
                        return false;
                    }
                }
                if (bShortWaitMax)
                {
                    if (usedTimeReadingData > shortMaxTime)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return true;
            }

            Stopwatch sw = new Stopwatch();
            sw.Restart();
            bool isReady = false;
            // The time the preparation has already run is subtracted from the caller's budget
            // before the cap. Example for reading: timeout 300 and preparation at 150 ms gives
            // 150, capped to 100. With timeout 100 and preparation at 150 ms the result is
            // negative, so it does not wait and returns false.
            int localTimeout = timeout - Convert.ToInt32(usedTimeReadingData);
            if (localTimeout > maximalTimeWaiting)
                localTimeout = maximalTimeWaiting;
            if (localTimeout > 0)
                isReady = _dataFileReady.WaitOne(localTimeout);
            sw.Stop();
            int modTimeout = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
            // Only the actual wait is charged to timeout, not the subtracted preparation time.
            timeout = timeout > modTimeout ? timeout - modTimeout : 0;
            return isReady;
        }

        /// <summary>
        /// After a failed preparation the start time is kept, so the elapsed time keeps counting
        /// from the earlier attempt. The flag is then cleared and the event reset.
        /// </summary>
        public void DataFilePrepare()
        {
            if (!_dataFileRedyWithException)
            {
                _DT_dataFileReady_Start = DateTime.Now;
            }
            _dataFileRedyWithException = false;
            _dataFileReady.Reset();
        }
        public void DataFilePrepared()
        {
            DataFilePrepared(false);
        }
        public void DataFilePrepared(bool withException)
        {
            // The failure flag is written before the event is set, so a thread woken by Set
            // already sees it.
            _dataFileRedyWithException = withException;
            _dataFileReady.Set();
        }

        /// <summary>
        /// Hides the base method with new. Because the class lists ISerializable itself, this
        /// public method is the interface implementation the formatter calls. The two added names
        /// must match those read in the deserialization constructor.
        /// </summary>
        public new void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("DataFileName", DataFileName);
            info.AddValue("StripIndex", StripIndex);
        }
    }
}
