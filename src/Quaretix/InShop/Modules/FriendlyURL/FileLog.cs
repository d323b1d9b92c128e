/*
 * Buffers log lines in memory and appends them to a text file in batches. Each write is checked
 * against a precalculated minimum priority, given a timestamp and queued under one lock. A
 * one-shot timer, or the queue growing past MaxCachedLines, triggers _Flush, which rotates the
 * file once it reaches the size limit and then drains the queue into it. Repeated flush failures
 * disable the log. Changing Enabled or MinPriority, or disposing, recomputes the effective
 * priority and notifies LoggingPriorityChanged subscribers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Timers;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class FileLog : IDisposable
    {
        private string _FileName;
        private int _Interval;
        /// <summary>
        /// Pending lines; created on the first write and set back to null once a flush empties it.
        /// </summary>
        private Queue<string> Cache;
        /// <summary>
        /// One-shot timer (AutoReset false) that flushes the queue Interval milliseconds after a
        /// write finds it missing or stopped.
        /// </summary>
        private Timer CacheFlushTimer;


        /// <summary>
        /// A write that pushes the queue past this count flushes at once instead of waiting for the
        /// timer; with 300, the 301st queued line triggers it.
        /// </summary>
        private int _MaxCachedLines = 300;

        public FileLog(string FileName, int Interval, LoggingPriority MinPriority, int MaxFileSize)
            : this(FileName, Interval, MinPriority, MaxFileSize, null)
        {
        }

        /// <summary>
        /// A handler passed here is called once by the event's add accessor with the raw
        /// MinPriority, and again by FireLoggingPriorityChanged with the effective one.
        /// </summary>
        public FileLog(string FileName, int Interval, LoggingPriority MinPriority, int MaxFileSize, LoggingPriorityChangeDelegate PriorityChanged)
        {
            _FileName = FileName;
            _Interval = Interval;
            _MinPriority = MinPriority;
            _FlushErrorCounter = 0;
            _MaxFileSize = MaxFileSize;

            if (PriorityChanged != null)
                LoggingPriorityChanged += PriorityChanged;
            FireLoggingPriorityChanged();
        }


        /// <summary>
        /// Guards the queue, the timer and the mutable fields; the timer's Elapsed handler runs on
        /// another thread and takes it too. It is re-entered when a failing flush sets Enabled,
        /// which Monitor locks allow.
        /// </summary>
        private object CacheAndTimerLock = new object();


        /// <summary>
        /// The effective minimum is NONE while disabled or disposed, otherwise MinPriority; the
        /// write filters read only this precalculated value.
        /// </summary>
        private void FireLoggingPriorityChanged()
        {
            lock (CacheAndTimerLock)
            {
                if ((!_Enabled) || _Disposed)
                    _PrecalculatedMinLoggingPriority = LoggingPriority.NONE;
                else
                    _PrecalculatedMinLoggingPriority = _MinPriority;
                if (_LoggingPriorityChangedDelegates != null)
                    _LoggingPriorityChangedDelegates(_PrecalculatedMinLoggingPriority);
            }
        }

        private bool _Disposed = false;
        private LoggingPriority _PrecalculatedMinLoggingPriority = LoggingPriority.NORMAL;

        ~FileLog()
        {
            Dispose(false);
        }

        private bool _Enabled = true;
        public bool Enabled
        {
            get
            {
                lock (CacheAndTimerLock)
                    return _Enabled;
            }
            set
            {
                lock (CacheAndTimerLock)
                {
                    if (!(_Enabled == value))
                    {
                        _Enabled = value;
                        FireLoggingPriorityChanged();
                    }
                }
            }
        }

        public int MaxCachedLines
        {
            get
            {
                lock (CacheAndTimerLock)
                    return _MaxCachedLines;
            }
            set
            {
                lock (CacheAndTimerLock)
                {
                    // Lowering the limit below the current queue length flushes right away.
                    _MaxCachedLines = value;

                        if (Cache != null)
                        {
                            if (Cache.Count > _MaxCachedLines)
                            {
                                _Flush();
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Reads the precalculated priority without taking the lock, so a caller can test a
        /// priority before building the text.
        /// </summary>
        public bool PriorityEnabledTest(LoggingPriority Priority)
        {
            return (Priority >= _PrecalculatedMinLoggingPriority);
        }

        public void Write(string Text, LoggingPriority Priority)
        {
            Write(Text, Priority, false);
        }

        public void Write(string Text, LoggingPriority Priority, bool ForcedWrite)
        {
            lock (CacheAndTimerLock)
            {

                // Forced writes skip the priority filter, so they still reach the queue while the
                // log is disabled or disposed.
                if (((int)Priority >= (int)_PrecalculatedMinLoggingPriority) || (ForcedWrite))
                {
                    ProtectedWrite(Text, ForcedWrite);
                }
            }
        }

        /// <summary>
        /// Concatenates the message and stack trace, then does the same for up to 10 inner
        /// exceptions; with 12 nested inner exceptions the last two are left out.
        /// </summary>
        string GetExceptionErrorString(Exception E)
        {
            if (E == null)
                return "No Exception to log.";

            StringBuilder Buff = new StringBuilder();
            Buff.Append(E.Message);
            Buff.Append(E.StackTrace);
            int InnerExceptionIndex = 0;
            Exception ActualInner = E.InnerException;

            while (ActualInner != null && InnerExceptionIndex < 10)
            {
                Buff.Append("\r\nInnerException=");
                Buff.Append(ActualInner.Message);
                Buff.Append(ActualInner.StackTrace);
                ActualInner = ActualInner.InnerException;
                InnerExceptionIndex++;
            }
            return Buff.ToString();
        }

        public void Write(Exception E, LoggingPriority Priority)
        {
            Write(E, Priority, false);
        }

        public void Write(Exception E, LoggingPriority Priority, bool ForcedWrite)
        {
            Write(GetExceptionErrorString(E), Priority, ForcedWrite);
            // Exception entries are flushed immediately instead of waiting for the timer.
            Flush();
        }

        public void Write(string Text)
        {
            Write(Text, false);
        }

        public void Write(string Text, bool ForcedWrite)
        {
            lock (CacheAndTimerLock)
            {
                // Writes without a priority pass unless the precalculated value is numerically
                // Int32.MaxValue.
                if (((int)_PrecalculatedMinLoggingPriority < Int32.MaxValue) || (ForcedWrite))
                {
                    ProtectedWrite(Text, ForcedWrite);
                }
            }
        }

        /// <summary>
        /// Callers must hold CacheAndTimerLock, and every caller here does. Null or empty text
        /// queues a blank line with no timestamp; other text gets the local time as day.month.year
        /// hours:minutes:seconds.milliseconds, plus a Forced marker when forced.
        /// </summary>
        protected void ProtectedWrite(string Text, bool ForcedWrite)
        {
            if (Cache == null)
                Cache = new Queue<string>();

            if (string.IsNullOrEmpty(Text))
                Cache.Enqueue("");
            else
            {
                DateTime TodayTime = DateTime.Now;
                string Date = TodayTime.ToString("dd.MM.yyyy HH:mm:ss.fff");
                if (ForcedWrite)
                    Cache.Enqueue(Date + " - Forced - " + Text);
                else
                    Cache.Enqueue(Date + " - " + Text);
            }
            // With AutoReset false the timer stops after one Elapsed, so a later write restarts
            // the existing timer instead of creating a new one.
            if (CacheFlushTimer == null)
            {
                CacheFlushTimer = new Timer();
                CacheFlushTimer.Interval = _Interval;
                CacheFlushTimer.AutoReset = false;
                CacheFlushTimer.Elapsed += new ElapsedEventHandler(CacheFlushTimer_Elapsed);
                CacheFlushTimer.Start();
            }
            else if (!CacheFlushTimer.Enabled)
            {
                CacheFlushTimer.Start();
            }
            if (Cache.Count > _MaxCachedLines)
            {
                _Flush();
            }

        }

        /// <summary>
        /// Runs on a thread pool thread; _Flush takes the lock itself.
        /// </summary>
        void CacheFlushTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _Flush();
        }

        public void Flush()
        {
            _Flush();
        }

        int _FlushErrorCounter;
        /// <summary>
        /// Appends all queued lines to the file. When a positive size limit is set and the file has
        /// reached it, the file is rotated first, and a rotation error is queued so that it is
        /// written with the batch. A failed flush keeps the lines, which are retried only when a
        /// later write's timer, the size check or an explicit Flush calls this again.
        /// </summary>
        private void _Flush()
        {
            lock (CacheAndTimerLock)
            {
                if (Cache != null)
                {
                    try
                    {
                        FileInfo F = new FileInfo(_FileName);
                        if (_MaxFileSize > 0)
                        {
                            if (F.Exists)
                            {
                                if (F.Length >= _MaxFileSize)
                                {
                                    string Err;
                                    if (!BackupFile(out Err))
                                        Cache.Enqueue(Err);
                                    F = new FileInfo(_FileName);
                                }
                            }
                        }

                        using (StreamWriter SW = F.AppendText())
                        {
                            while (Cache.Count > 0)
                            {
                                SW.WriteLine(Cache.Dequeue());
                            }
                        }
                        _FlushErrorCounter = 0;
                    }
                    catch (Exception E)
                    {
                        // Up to five consecutive failures queue the error text together with the
                        // pending lines; the sixth drops everything and disables the log, which
                        // sets the effective priority to NONE.
                        _FlushErrorCounter++;
                        if (_FlushErrorCounter <= 5)
                        {
                            Cache.Enqueue("EXCEPTION! " + E.Message + " v " + E.Source);
                        }
                        else
                        {
                            Cache.Clear();
                            Enabled = false;
                        }
                    }
                    // An empty queue releases both the queue and the timer, so the next write
                    // creates new ones.
                    if (Cache.Count == 0)
                    {
                        Cache = null;
                        CacheFlushTimer = null;
                    }
                }
            }
        }

        /// <summary>
        /// Rotates by renaming: an existing .old becomes .old.old, the log becomes .old, and any
        /// .old.old is then deleted, so one backup remains after each rotation. Returns false with
        /// the message and stack trace on any error.
        /// </summary>
        protected bool BackupFile(out string ErrorMessage)
        {
            try
            {
                FileInfo FileInfo = new FileInfo(_FileName);
                if (FileInfo.Exists)
                {
                    string OldFileName = _FileName + ".old";
                    string OldOldFileName = _FileName + ".old.old";
                    FileInfo OldFile = new FileInfo(OldFileName);
                    FileInfo OldOldFile;
                    if (OldFile.Exists)
                    {
                        OldOldFile = new FileInfo(OldOldFileName);
                        if (OldOldFile.Exists)
                            OldOldFile.Delete();
                        OldFile.MoveTo(OldOldFileName);
                    }
                    FileInfo.MoveTo(OldFileName);
                    OldOldFile = new FileInfo(OldOldFileName);
                    if (OldOldFile.Exists)
                        OldOldFile.Delete();
                }
            }
            catch (Exception E)
            {
                ErrorMessage = E.Message + E.StackTrace;
                return false;
            }
            ErrorMessage = null;
            return true;
        }

        public string FileName
        {
            get
            {
                lock (CacheAndTimerLock)
                    return _FileName;
            }
        }

        private LoggingPriority _MinPriority;
        public LoggingPriority MinPriority
        {
            get
            {
                lock (CacheAndTimerLock)
                    return _MinPriority;
            }
            set
            {
                lock (CacheAndTimerLock)
                {
                    if (!(_MinPriority == value))
                    {
                        _MinPriority = value;
                        FireLoggingPriorityChanged();
                    }
                }
            }
        }

        int _MaxFileSize;
        public delegate void LoggingPriorityChangeDelegate(LoggingPriority NewLoggingPriority);
        LoggingPriorityChangeDelegate _LoggingPriorityChangedDelegates;
        /// <summary>
        /// Adding a handler calls it at once with the raw MinPriority, not the precalculated value.
        /// </summary>
        public event LoggingPriorityChangeDelegate LoggingPriorityChanged
        {
            add
            {
                lock (CacheAndTimerLock)
                {
                    _LoggingPriorityChangedDelegates += value;
                    if (value != null)
                        value(_MinPriority);
                }
            }
            remove { lock (CacheAndTimerLock) _LoggingPriorityChangedDelegates -= value; }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Flushes once; only on explicit disposal are the queue and timer released. Marking the
        /// log disposed before firing makes the effective priority NONE for later filtered writes.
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
                    FireLoggingPriorityChanged();
                }
            }
        }
    }
}
