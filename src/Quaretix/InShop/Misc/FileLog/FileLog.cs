/*
 * Buffers timestamped log lines in memory and appends them to one text file, dropping lines below
 * a priority threshold. Every write reaches ProtectedWrite under CacheAndTimerLock, which queues
 * the line and arms a one-shot timer. _Flush writes the queue to disk when that timer elapses,
 * when the queue grows past MaxCachedLines, right after an exception is logged, or on Flush and
 * Dispose. Before appending, _Flush renames the file through BackupFile once it has reached the
 * size limit. The effective threshold is computed from MinPriority, Enabled and the disposed state
 * under _settingLock and sent to LoggingPriorityChanged subscribers whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Timers;
using System.IO;

namespace Quaretix.InShop.Misc.FileLog
{
    /// <summary>
    /// Priorities are compared by numeric value. Names sharing a value are interchangeable, so a
    /// threshold of Warning (120) admits HIGH (150) and drops Information (50).
    /// </summary>
    public enum LoggingPriority
    {
        ALL = 0,
        /// <summary>
        /// None is 0 and admits everything as a threshold, the opposite of NONE.
        /// </summary>
        None = 0,
        LOWEST = 0,
        SPECIAL = 1,
        Tiny = 5,
        DETAILED_DEBUG = 10,
        VERBOSE = 10,
        Detail = 15,
        DEBUG = 20,
        Debug = 20,
        LOW = 50,
        Information = 50,
        NORMAL = 100,
        Medium = 100,
        priMedium = 100,
        Warning = 120,
        WARNING = 120,
        priorityWarning = 120,
        ABOVENORMAL = 120,
        HIGH = 150,
        High = 150,
        ERROR = 200,
        Error = 200,
        Critical = 250,
        /// <summary>
        /// As the effective threshold this value means logging is off. Only lines whose own
        /// priority is also int.MaxValue still pass Priority &gt;= threshold.
        /// </summary>
        NONE = int.MaxValue,
        OFF = int.MaxValue,
        priNoLog = int.MaxValue
    }

    public class FileLog : IDisposable
    {
        /// <summary>
        /// Receives the effective threshold, which is NONE while the log is disabled or disposed.
        /// </summary>
        public delegate void LoggingPriorityChangeDelegate(LoggingPriority NewLoggingPriority);
        public static int DEF_MAX_LOG_SIZE = 20000000;
        private string _FileName;
        private int _Interval, _MaxCachedLines;
        /// <summary>
        /// Holds formatted lines waiting for _Flush. It is null whenever nothing is pending, and it
        /// is created again by the next write.
        /// </summary>
        private Queue<string> Cache;
        /// <summary>
        /// Set to null together with Cache after a flush that empties the queue, so the next write
        /// creates a fresh timer.
        /// </summary>
        private System.Timers.Timer CacheFlushTimer;
        /// <summary>
        /// Guards Cache, CacheFlushTimer and the flush. _Flush takes _settingLock while holding
        /// this lock (through Enabled), so code that nests the two locks takes this one first.
        /// </summary>
        private object CacheAndTimerLock;
        private bool _Disposed;
        /// <summary>
        /// Counts consecutive failed flushes. A successful flush resets it, and the sixth failure
        /// in a row disables the log.
        /// </summary>
        private int _FlushErrorCounter;

        private object _settingLock;

        private LoggingPriorityChangeDelegate _LoggingPriorityChangedDelegates;

        #region Setting_access

        /// <summary>
        /// The threshold that writers test, kept apart from MinPriority so that disabling or
        /// disposing can raise it to NONE without losing the configured value.
        /// </summary>
        internal LoggingPriority PrecalculatedMinLoggingPriority
        {
            get { lock (_settingLock) { return _PrecalculatedMinLoggingPriority; }}
            set { lock (_settingLock) { _PrecalculatedMinLoggingPriority = value; } }
        }

        #endregion

        #region public_events



        public event LoggingPriorityChangeDelegate LoggingPriorityChanged
        {
            add
            {
                lock (_settingLock)
                {
                    _LoggingPriorityChangedDelegates += value;
                    // A new subscriber is called at once with the configured _MinPriority, even if
                    // the log is disabled at that moment.
                    if (value != null)
                        value(this._MinPriority);
                }
            }
            remove
            {
                lock (_settingLock)
                {
                    _LoggingPriorityChangedDelegates -= value;
                }
            }
        }

        #endregion


        public FileLog(string FileName, int Interval, LoggingPriority MinPriority, int MaxFileSize)
            : this(FileName, Interval, MinPriority, MaxFileSize, null)
        { }

        /// <summary>
        /// Interval is the flush delay in milliseconds. MaxFileSize is compared with the file
        /// length in bytes, and a value of 0 or less turns rotation off. A handler passed here is
        /// called twice: once on subscription and once by FireLoggingPriorityChanged.
        /// </summary>
        public FileLog(string FileName, int Interval, LoggingPriority MinPriority, int MaxFileSize, LoggingPriorityChangeDelegate PriorityChanged)
        {
            _FileName = FileName;
            _Interval = Interval;
            _MinPriority = MinPriority;
            _FlushErrorCounter = 0;
            _MaxFileSize = MaxFileSize;
            _MaxCachedLines = 300;

            CacheAndTimerLock = new object();
            _Disposed = false;

            _settingLock = new object();
            // Placeholder only; FireLoggingPriorityChanged below replaces it with _MinPriority.
            _PrecalculatedMinLoggingPriority = LoggingPriority.NORMAL;
            _Enabled = true;

            if (PriorityChanged != null)
                LoggingPriorityChanged += PriorityChanged;

            FireLoggingPriorityChanged();
        }
        /// <summary>
        /// locking condition: _settings
        /// </summary>
        private void FireLoggingPriorityChanged()
        {
            lock (_settingLock)
            {
                // A disabled or disposed log uses NONE, so plain writes are dropped without
                // touching the cache lock.
                if (_Enabled && ! _Disposed)
                    _PrecalculatedMinLoggingPriority = _MinPriority;
                else
                    _PrecalculatedMinLoggingPriority = LoggingPriority.NONE;

                if (_LoggingPriorityChangedDelegates != null)
                {
                    _LoggingPriorityChangedDelegates(_PrecalculatedMinLoggingPriority);
                }
            }
        }

        /// <summary>
        /// Flushes pending lines but leaves the cache and timer fields alone, because disposing is
        /// false.
        /// </summary>
        ~FileLog()
        {
            Dispose(false);
        }


        #region public_configuration_properties

        public bool Enabled
        {
            get { lock (_settingLock) {return _Enabled;} }
            set
            {
                lock (_settingLock)
                {
                    // Subscribers are notified only on a real change, so setting the same value
                    // again raises nothing.
                    if (_Enabled != value)
                    {
                        _Enabled = value;
                        FireLoggingPriorityChanged();
                    }
                }
            }
        }

        public int MaxCachedLines
        {
            get { lock (_settingLock) { return _MaxCachedLines; } }
            set
            {
                lock (_settingLock)
                {
                    _MaxCachedLines = value;
                }
                // Lowering the limit below the number of queued lines writes them out immediately
                // rather than waiting for the timer.
                lock (CacheAndTimerLock)
                {
                    if (Cache != null)
                    {
                        if (Cache.Count > value)
                        {
                            _Flush();
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// locking condition: _settings
        /// </summary>
        public string FileName
        {
            get { lock (_settingLock) { return _FileName; }}
        }
        /// <summary>
        /// locking condition: _settings
        /// </summary>
        public LoggingPriority MinPriority
        {
            get { lock (_settingLock) { return _MinPriority; } }
            set
            {
                lock (_settingLock)
                {
                    if (_MinPriority != value)
                    {
                        _MinPriority = value;
                        FireLoggingPriorityChanged();
                    }
                }
            }
        }

        private int _MaxFileSize;
        private LoggingPriority _MinPriority;

        private LoggingPriority _PrecalculatedMinLoggingPriority;
        private bool _Enabled;

        /// <summary>
        /// Lets callers skip building an expensive message that Write would drop anyway.
        /// </summary>
        public bool PriorityEnabledTest(LoggingPriority Priority)
        {
            return Priority >= PrecalculatedMinLoggingPriority;
        }


        public void Write(string Text, LoggingPriority Priority)
        {
            Write(Text, Priority, false);
        }

        /// <summary>
        /// ForcedWrite ignores the threshold (also of a disabled log); such lines are marked
        /// "Forced".
        /// </summary>
        public void Write(string Text, LoggingPriority Priority, bool ForcedWrite)
        {
            // The threshold is read under _settingLock before the cache lock is taken, so a
            // filtered line costs no contention on the cache.
            if (Priority >= PrecalculatedMinLoggingPriority || ForcedWrite)
            {
                lock (CacheAndTimerLock)
                    ProtectedWrite(Text, ForcedWrite);
            }
        }

        /// <summary>
        /// Get's string with exception error messages for internal + down to 10 inner exceptions.
        /// If there is no exception, a notice text is returned.
        /// </summary>
        private string GetExceptionErrorString(Exception E) 
        {
            // A null exception still produces a line, so the call site remains visible in the log.
            if (E == null)
                return "No Exception to log.";

            StringBuilder SB = new StringBuilder();

            // Message and stack trace are appended without a separator between them.
            SB.Append(E.Message); SB.Append(E.StackTrace);

            int Counter = 0;
            Exception InnerEx = E.InnerException;
            // Stops after ten inner exceptions. For a chain of twelve, the outer exception and its
            // first ten inner ones are written.
            while (InnerEx != null && Counter < 10)
            {
                SB.Append("\r\nInnerException=");
                SB.Append(InnerEx.Message);
                SB.Append(InnerEx.StackTrace);

                InnerEx = InnerEx.InnerException;
                Counter++;
            }

            return SB.ToString();
        }

        /// <summary>
        /// Logs exception with automatic flush.
        /// </summary>
        public void Write(Exception E, LoggingPriority Priority)
        {
            Write(E, Priority, false);
        }

        public void Write(Exception E, LoggingPriority Priority, bool ForcedWrite)
        {
            Write(GetExceptionErrorString(E), Priority, ForcedWrite);
            // Exceptions are written to disk at once instead of waiting for the timer.
            Flush();
        }

        public void Write(string Text)
        {
            Write(Text, false);
        }

        /// <summary>
        /// Has no priority of its own and passes whenever logging is on at all, or when ForcedWrite
        /// is set.
        /// </summary>
        public void Write(string Text, bool ForcedWrite)
        {
            // nehledici
            // fatalni chyby logovat vzdy
            if (PrecalculatedMinLoggingPriority < LoggingPriority.NONE || ForcedWrite)
            {
                  lock (CacheAndTimerLock)
                      ProtectedWrite(Text, ForcedWrite);
            }
        }

        /// <summary>
        /// Writes text to this file log in asynchronous mode by caching it - formats text
        /// according to set pattern.
        /// 
        /// It's caller responsibility to hold this.CacheAndTimerLock before this function is called.
        /// </summary>
        protected void ProtectedWrite(string Text, bool ForcedWrite)
        {
            if (Cache == null)
                Cache = new Queue<string>();

            // Null or empty text becomes a blank line without a timestamp.
            if (string.IsNullOrEmpty(Text))
            {
                Cache.Enqueue("");
            }
            else
            {
                DateTime NOW = DateTime.Now;
                string NOWstring = NOW.ToString("dd.MM.yyyy HH:mm:ss.fff");
                if (ForcedWrite)
                    Cache.Enqueue(NOWstring + " - Forced - " + Text);
                else
                    Cache.Enqueue(NOWstring + " - " + Text);
            }

            // start timer to assure timely flush
            if (CacheFlushTimer == null)
            {
                // This is a one-shot timer; _Interval is in milliseconds. A timer that elapsed
                // while lines stayed cached (failed flush) is started again below.
                CacheFlushTimer = new System.Timers.Timer();
                CacheFlushTimer.Interval = _Interval;
                CacheFlushTimer.AutoReset = false;
                CacheFlushTimer.Elapsed += new ElapsedEventHandler(CacheFlushTimer_Elapsed);
                CacheFlushTimer.Start();
            }
            else if (!CacheFlushTimer.Enabled)
            {
                // The timer exists but has stopped, which happens after a failed flush left lines
                // queued; restarting it schedules a retry.
                CacheFlushTimer.Start();
            }

            // With the default limit of 300, the 301st queued line triggers a synchronous flush on
            // the writing thread.
            if (Cache.Count > MaxCachedLines)
            {
                _Flush();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; _Flush takes CacheAndTimerLock itself.
        /// </summary>
        private void CacheFlushTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _Flush();
        }

        public void Flush()
        {
            _Flush();
        }

        private void _Flush()
        {
            lock (CacheAndTimerLock)
            {
                if (Cache != null)
                {
                    try
                    {
                        // Missing folders are created on each flush, so the log path may point
                        // into a directory that does not exist yet.
                        string Folder = Path.GetDirectoryName(_FileName);
                        if(!string.IsNullOrEmpty(Folder) && ! Directory.Exists(Folder))
                            Directory.CreateDirectory(Folder);

                        FileInfo FI = new FileInfo(_FileName);
                        int MaxFileSize = _MaxFileSize;
                        // The size check happens before appending, so one flush can push the file
                        // past the limit; the file is rotated at the next flush.
                        if (MaxFileSize > 0)
                        {
                            if (FI.Exists)
                            {
                                if (FI.Length >= MaxFileSize)
                                {
                                    string ErrorMessage;
                                    // A failed rename is logged into the same file instead of
                                    // throwing.
                                    if(!BackupFile(out ErrorMessage))
                                        Cache.Enqueue(ErrorMessage);

                                    // A fresh FileInfo is taken because the earlier one holds the
                                    // length and existence state read before the rename.
                                    FI = new FileInfo(_FileName);
                                }
                            }
                        }
                        // AppendText creates the file if it does not exist. Lines leave the queue
                        // only as they are written, so lines queued before a mid-write failure
                        // stay queued.
                        using (StreamWriter SW = FI.AppendText())
                        {
                            while (Cache.Count > 0)
                            {
                                SW.WriteLine(Cache.Dequeue());
                            }
                        }

                        _FlushErrorCounter = 0;
                    }
                    catch (Exception ex)
                    {
                        _FlushErrorCounter++;
                        // For the first five consecutive failures the error text is queued and all
                        // pending lines are kept for the next attempt.
                        if (_FlushErrorCounter <= 5)
                        {
                            Cache.Enqueue("EXCEPTION! " + ex.Message + " v " + ex.Source);
                        }
                        else
                        {
                            Cache.Clear();
                            // Goes through the property, so subscribers are told the threshold is
                            // now NONE and plain writes stop.
                            Enabled = false;
                        }
                    }

                    // Clearing both fields marks the idle state that ProtectedWrite checks before
                    // creating a new queue and timer.
                    if (Cache.Count == 0)
                    {
                        Cache = null;
                        CacheFlushTimer = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false with the exception message and stack trace when any file operation throws.
        /// A missing log file counts as success.
        /// </summary>
        protected bool BackupFile(out string ErrorMessage)
        {
            try
            {
                FileInfo FI = new FileInfo(_FileName);
                if (FI.Exists)
                {
                    string Old, Old2;
                    FileInfo Old2FI;

                    Old = _FileName + ".old";
                    Old2 = _FileName + ".old.old";

                    FileInfo Old1FI = new FileInfo(Old);
                    // An existing .old.old file is deleted first so the move cannot fail on an
                    // existing target.
                    if (Old1FI.Exists)
                    {
                        // move .old  to .old.old
                        Old2FI = new FileInfo(Old2);
                        if (Old2FI.Exists) Old2FI.Delete();
                        Old1FI.MoveTo(Old2);
                    }
                    // rename log to .old
                    FI.MoveTo(Old);

                    // delete .old.old
                    Old2FI = new FileInfo(Old2);
                    if (Old2FI.Exists) Old2FI.Delete();

                }                
            }
            catch (Exception EX)
            {
                ErrorMessage = EX.Message + EX.StackTrace;
                return false;
            }
            ErrorMessage = null;
            return true;
        }


        #region IDisposable Members

        /// <summary>
        /// Idempotent: the flag checked under CacheAndTimerLock makes later calls do nothing. The
        /// final flush happens before the cache is discarded.
        /// </summary>
        public void Dispose(bool disposing)
        {
            lock (CacheAndTimerLock)
            {
                if (!_Disposed)
                {
                    _Flush();

                    if (disposing)
                    {
                        Cache = null;

                        if (CacheFlushTimer != null)
                        {
                            CacheFlushTimer.Dispose();
                            CacheFlushTimer = null;
                        }
                    }
                    _Disposed = true;
                
                    // Sets the threshold to NONE, so later plain writes are filtered out before
                    // reaching the discarded cache.
                    FireLoggingPriorityChanged();
                }
            }
        }

        /// <summary>
        /// Explicit implementation; callers that only have the class type can call Dispose(true)
        /// directly or use a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
