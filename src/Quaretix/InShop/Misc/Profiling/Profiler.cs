/*
 * Times nested method calls on each thread and totals the results per class and method pair, with
 * a separate equal-width histogram of durations. Starting a run pauses the enclosing run's pause
 * stopwatch and pushes the new run onto a stack. Stopping a run pops the stack, resumes the
 * parent, and folds the elapsed time into a FullMethodCallDuration keyed by the combined hash
 * codes of the class and method names. Inner time is elapsed time minus the time spent paused in
 * child runs. A run is recursive when the same key is still on the stack below it. The static
 * Profiler keeps one ProfilerDurations per managed thread id and turns its entries into sorted
 * results and a tab-separated text report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace Quaretix.InShop.Misc.Profiling
{
    #region Internal Classes

    /// <summary>
    /// Ties a started run to a using block: disposing it stops the run with the id it was created
    /// with.
    /// </summary>
    class RunMeasurement : IDisposable
    {
        public Int64 RunID;
        private ProfilerDurations owner;
        private string className;
        private string methodName;

        public RunMeasurement(long runID, ProfilerDurations owner, string className, string methodName)
        {
            RunID = runID;
            this.owner = owner;
            this.methodName = methodName;
            this.className = className;
        }

        /// <summary>
        /// A second Dispose finds the id already removed from the started runs, so it changes
        /// nothing.
        /// </summary>
        public void Dispose() 
        {
            owner.Stop(this.RunID);
        }
    }

    #endregion

    /// <summary>
    /// Covers durations from DurationMax minus BandWidth up to DurationMax, where the lower bound
    /// is included and the upper bound is not; Count and Duration are totals over every duration
    /// added.
    /// </summary>
    public class TimeHistogramBand
    {
        public TimeHistogramBand(TimeSpan durationMax, TimeSpan  bandWidth)
        {
            this.DurationMax = durationMax; this.BandWidth = bandWidth;
        }

        public TimeSpan DurationMax { get; private set; }
        public TimeSpan BandWidth { get; private set; }
        public Int32 Count { get; private set; }
        public TimeSpan Duration { get; private set; }

        public void AddDuration(TimeSpan duration)
        {
            Count++;
            Duration += duration;
        }

    }

    /// <summary>
    /// time based histogram
    /// </summary>
    public class TimeHistogram
    {
        /// <summary>
        /// Bands in ascending order, each starting where the previous one ends, with the first one
        /// starting at zero.
        /// </summary>
        private List<TimeHistogramBand> bands;
        /// <summary>
        /// Overflow band for any duration at or above the top of the last regular band; only its
        /// DurationMax and totals are read.
        /// </summary>
        public TimeHistogramBand LastBand { get; private set; }
        private TimeSpan bandWidth;
        private TimeSpan timeScale;

        /// <summary>
        /// Width uses integer tick division, so timeParts of zero throws DivideByZeroException.
        /// Example: 4 parts over 100 ms gives bands ending at 25, 50, 75 and 100 ms. Ticks left
        /// over from the division shorten the covered range: 10 ticks in 3 parts gives width 3 and
        /// a top of 9 ticks.
        /// </summary>
        public TimeHistogram(Int32 timeParts, TimeSpan timeScale)
        {
            this.timeScale = timeScale;
            this.bands = new List<TimeHistogramBand>();
            this.bandWidth = new TimeSpan(timeScale.Ticks / timeParts);
            TimeSpan durationMax = new TimeSpan(0);
            for (Int32 i = 0; i < timeParts; i++)
            {
                durationMax = durationMax + bandWidth;
                TimeHistogramBand timeBand = new TimeHistogramBand(durationMax, bandWidth);
                bands.Add(timeBand);
            }

            // The overflow band starts where the last regular band ends, so the two ranges never
            // overlap.
            this.LastBand = new TimeHistogramBand(durationMax, TimeSpan.MinValue);
        }

        /// <summary>
        /// Example with 4 bands over 100 ms: 60 ms is under 100, so the loop runs and 60 lands in
        /// the 50 to 75 ms band; 100 ms or more goes to LastBand. A negative duration matches no
        /// band and is not counted anywhere.
        /// </summary>
        public void AddDuration(TimeSpan duration)
        {
            if (duration >= LastBand.DurationMax)
            {
                this.LastBand.AddDuration(duration);
            }
            else
            {
                foreach (TimeHistogramBand band in bands)
                {
                    // Both bounds are checked because the bands are tested in order and each one
                    // must accept only its own half-open range.
                    if (duration < band.DurationMax && duration >= band.DurationMax - band.BandWidth)
                    {
                        band.AddDuration(duration);
                        break;
                    }
                }
            }
        }

        public override string ToString()
        {
            return this.ToString(false);
        }

        /// <summary>
        /// Empty bands are left out unless includeZero is set, and the overflow band is always
        /// placed last.
        /// </summary>
        public string ToString(Boolean includeZero)
        {
            string result = string.Empty;
            foreach (TimeHistogramBand band in bands)
            {
                // Uses the millisecond component of each bound, from 0 to 999, not the total, so a
                // bound of 1.5 s is printed as 500.
                int durMin = (band.DurationMax - band.BandWidth).Milliseconds;
                int durMax = band.DurationMax.Milliseconds;
                if (includeZero || band.Count > 0)
                {
                    result = result + "[" + durMin.ToString() + "-" + durMax.ToString() + "ms:" + band.Count.ToString().PadLeft(5) + "]\t";
                }
            }
            int durMaxLast = LastBand.DurationMax.Milliseconds;
            if (includeZero || this.LastBand.Count > 0)
            {
                result = result + "[>" + durMaxLast.ToString() + "ms:" + this.LastBand.Count.ToString().PadLeft(5) + "]\t";
            }
            return result;
        }
    }

    /// <summary>
    /// call duration
    /// </summary>
    public class CallDuration
    {
        /// <summary>
        /// Creates a nex call duration
        /// </summary>
        public CallDuration()
        {
            this.CallCount = 0;
            this.RecursiveCallCount = 0;
        }

        /// <summary>
        /// All totals are kept in TimeSpan ticks and turned into TimeSpan values only when read.
        /// </summary>
        private Int64 InnerDurationTicks = 0;
        private Int64 DurationTicks = 0;
        private Int64 MaxDurationTicks = 0;
        private Int64 RecursiveDurationTicks = 0;
        private Int64 MaxInnerDurationTicks = 0;

        /// <summary>
        /// total duration of calls including the inner method duration
        /// </summary>
        public TimeSpan RecursiveDuration
        {
            get
            {
                return new TimeSpan(this.RecursiveDurationTicks);
            }
        }

        /// <summary>
        /// total duration of calls
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return new TimeSpan(this.DurationTicks);
            }
        }

        /// <summary>
        /// total duration of calls without the inner method duration
        /// </summary>
        public TimeSpan InnerDuration
        {
            get
            {
                return new TimeSpan(this.InnerDurationTicks);
            }
        }

        /// <summary>
        /// number of calls
        /// </summary>
        public Int32 CallCount { get; protected set; }

        /// <summary>
        /// number of called nested methods
        /// </summary>
        public Int32 RecursiveCallCount { get; protected set; }

        /// <summary>
        /// max duration of one call
        /// </summary>
        public TimeSpan MaxDuration
        {
            get
            {
                return new TimeSpan(this.MaxDurationTicks);
            }
        }

        /// <summary>
        /// max duration of one call without nested methods duration
        /// </summary>
        public TimeSpan MaxInnerDuration { get; protected set; }

        /// <summary>
        /// avg duration of one call
        /// </summary>
        public TimeSpan AvgDuration
        {
            get
            {
                if (this.CallCount > 0)
                    return new TimeSpan(this.DurationTicks / CallCount);
                else
                    return new TimeSpan(0);
            }
        }

        /// <summary>
        /// avg call duration without calling nested methods duration
        /// </summary>
        public TimeSpan AvgInnerDuration
        {
            get
            {
                if (this.CallCount > 0)
                    return new TimeSpan(this.InnerDuration.Ticks / CallCount);
                else
                    return new TimeSpan(0);
            }
        }

        /// <summary>
        /// adds a profiling measurement
        /// </summary>
        /// <param name="runItem"></param>
        /// <param name="isRecursive"></param>
        internal virtual void AddRun(RunItem runItem, bool isRecursive)
        {
            // Each run adds to the recursive totals. Only runs that are not nested in a frame of
            // the same method add to the call count, the duration, the inner duration and the
            // maximum, so recursive time is not counted twice.
            long ticks = runItem.Elapsed.Ticks;
            this.RecursiveDurationTicks += ticks;
            this.RecursiveCallCount += 1;

            if (!isRecursive)
            {
                this.CallCount += 1;
                this.DurationTicks += ticks;
                TimeSpan duration = runItem.PauseDuration;
                // Inner time is the run's elapsed ticks minus the time its pause stopwatch ran
                // while child runs were active.
                this.InnerDurationTicks += ticks - duration.Ticks;
                if (ticks > this.MaxDurationTicks) this.MaxDurationTicks = ticks;
                if (this.InnerDurationTicks > this.MaxInnerDurationTicks) this.MaxInnerDurationTicks = this.InnerDurationTicks;
            }
        }

        /// <summary>
        /// Example: 65.25 s is printed by TimeSpan as 00:01:05.2500000, so the fraction is .2500000
        /// and the result is "  1:05.2500000". Minutes are truncated and padded to three characters
        /// so they can pass 59.
        /// </summary>
        private string FormatDuration(TimeSpan value)
        {
            string str = value.ToString();
            int i = str.IndexOf('.');
            string fraction = string.Empty;
            if (i > 0)
            {
                fraction = str.Substring(i);
            }

            // Whole minutes come from TotalMinutes and seconds from the Seconds component, so 90 s
            // becomes "  1:30".
            return Math.Truncate(value.TotalMinutes).ToString().PadLeft(3) + ":" + value.Seconds.ToString("00") + fraction;
        }

        public override string ToString()
        {
            return FormatDuration(this.Duration).PadRight(15) + "\t" + 
                FormatDuration(this.InnerDuration).PadRight(15) + "\t" +
                ("(" + this.CallCount.ToString() + ")").PadRight(8) + "\t" +
                 FormatDuration(this.MaxDuration).PadRight(15) + "\t" +
                 FormatDuration(this.AvgDuration).PadRight(15);
        }

        public virtual string GetTxtHeader()
        {
            return "Duration".PadRight(15) + "\t" +
                    "InnerDuration".PadRight(15) + "\t" +
                    "CallCount".PadRight(8) + "\t" +
                    "MaxDuration".PadRight(15) + "\t" +
                    "AvgDuration".PadRight(15);
        }

        /// <summary>
        /// The result is negated so that sorting puts the longest total duration first.
        /// </summary>
        internal static int compareByDuration(CallDuration item1, CallDuration item2)
        {
            return -item1.DurationTicks.CompareTo(item2.DurationTicks);
        }
    }

    /// <summary>
    /// duration of calls of a method in a class
    /// </summary>
    public class MethodCallDuration : CallDuration
    {
        /// <summary>
        /// Creates a new duration measurement item for a method in a class
        /// </summary>
        /// <param name="className"></param>
        /// <param name="methodName"></param>
        public MethodCallDuration(string className, string methodName)
        {
            this.ClassName = className;
            this.MethodName = methodName;
        }

        /// <summary>
        /// applicatino wide unique class method number
        /// </summary>
        protected long _classMethodKey = 0;

        /// <summary>
        /// class of profiled method
        /// </summary>
        public string ClassName { get; private set; }

        /// <summary>
        /// name of profiled method
        /// </summary>
        public string MethodName { get; private set; }

        /// <summary>
        /// indicates that method is called recursively
        /// </summary>
        public bool IsRecursive { get; set; }

        /// <summary>
        /// Puts the class name hash in the high 32 bits and the method name hash in the low 32
        /// bits. Two name pairs whose hash codes both match share one key, and so one entry.
        /// </summary>
        internal static long getClassMethodKey(string className, string methodName)
        {
            return ProfilerDurations.MakeLong(className.GetHashCode(), methodName.GetHashCode());
        }

        public override string ToString()
        {
            return this.ToString(0);
        }

        /// <summary>
        /// Zero means the key has not been computed yet; a key that really is zero is computed
        /// again on each read, with the same result.
        /// </summary>
        public long ClassMethodKey
        {
            get
            {
                if (this._classMethodKey == 0) this._classMethodKey = getClassMethodKey(this.ClassName, this.MethodName);
                return this._classMethodKey;
            }
        }

        /// <summary>
        /// leftIndent shortens the padded name column so that indented lines keep the tab-separated
        /// columns aligned; a " *" after the name marks the method as recursive.
        /// </summary>
        public String ToString(int leftIndent)
        {
            string add = string.Empty;
            if (this.IsRecursive) add = " *";

            string methodName = this.ClassName;
            if (!string.IsNullOrEmpty(methodName) && !string.IsNullOrEmpty(this.MethodName)) methodName += ".";
            methodName += this.MethodName;

            // Names longer than the pad width push that line's columns to the right, because
            // PadRight never cuts a string.
            return (methodName + add + ": ").PadRight(65 - leftIndent) + "\t" + base.ToString();
        }


        public override String GetTxtHeader()
        {
            return "Method".PadRight(65) + "\t" + base.GetTxtHeader();
        }

        /// <summary>
        /// Example: when A calls itself, the inner A stops first while the outer A is still on the
        /// stack. CallCount is 0, so IsRecursive is set and CallCount becomes 1. When the outer A
        /// stops, it is not recursive and CallCount becomes 2.
        /// </summary>
        internal override void AddRun(RunItem runItem, bool isRecursive)
        {
            base.AddRun(runItem, isRecursive);
            if (isRecursive && CallCount == 0)
            {
                this.IsRecursive = isRecursive;
                this.CallCount += 1;
            }

        }
    }

    public class ParentCallDuration : MethodCallDuration
    {
        public ParentCallDuration(string parentClass, string parentMethod)
            : base(parentClass, parentMethod)
        {
        }
    }

    /// <summary>
    /// Entries are keyed by the same hash-combined key that MethodCallDuration computes from the
    /// class and method names; the Add overload here derives that key from the item itself.
    /// </summary>
    public class MethodCallDurations : Dictionary<Int64, MethodCallDuration>
    {
        public void Add(MethodCallDuration item)
        {
            long key = MethodCallDuration.getClassMethodKey(item.ClassName, item.MethodName);
            base.Add(key, item);
        }

        /// <summary>
        /// Sorts a copy of the values with the longest duration first and keeps the first count
        /// items. A count of zero or less gives an empty result, and a count above the size keeps
        /// every item.
        /// </summary>
        public MethodCallDurations GetTop(int count)
        {
            MethodCallDurations result = new MethodCallDurations();
            var sorted = new MethodCallDuration[this.Count];
            this.Values.CopyTo(sorted, 0);
            // The copy leaves the dictionary itself unchanged.
            Array.Sort(sorted, CallDuration.compareByDuration);
            for (int i = 0; i < Math.Min(this.Count, count); i++)
            {
                MethodCallDuration item = sorted[i];
                result.Add(item);
            }
            return result;
        }

        public bool Contains(string className, string methodName) 
        {
            long key = MethodCallDuration.getClassMethodKey(className, methodName);
            return ContainsKey(key);
        }

        /// <summary>
        /// returns a method entry
        /// </summary>
        public MethodCallDuration getItem(string className, string methodName)
        {
            // Returns null for an unknown pair instead of throwing; the key is computed once for
            // the check and once for the lookup.
            if (Contains(className, methodName))
            {
                long key = MethodCallDuration.getClassMethodKey(className, methodName);
                return this[key];
            }
            else return null;
        }

        public List<MethodCallDuration> GetItems()
        {
            return new List<MethodCallDuration>(this.Values);
        }
    }

    public class ParentCallDurations : MethodCallDurations
    {
        /// <summary>
        /// A missing key throws KeyNotFoundException from the base indexer, while an entry of
        /// another type gives null because of the "as" cast.
        /// </summary>
        public new ParentCallDuration this[Int64 key]
        {
            get
            {
                return base[key] as ParentCallDuration;
            }
        }
    }

    /// <summary>
    /// DTO of a profiler measurement method
    /// </summary>
    public class FullMethodCallDuration : MethodCallDuration
    {

        /// <summary>
        /// creates a new instance of the FullMethodCallDuration called className, methodName
        /// </summary>
        /// <param name="className"></param>
        /// <param name="methodName"></param>
        public FullMethodCallDuration(string className, string methodName) : base(className, methodName) { this.ClassName = className; this.MethodName = methodName; }

        /// <summary>
        /// creates a new instance of the FullMethodCallDuration called className, methodName with a predefined classMethodKey
        /// </summary>
        /// <param name="className"></param>
        /// <param name="methodName"></param>
        /// <param name="classMethodKey"></param>
        public FullMethodCallDuration(string className, string methodName, long classMethodKey) : base(className, methodName) { _classMethodKey = classMethodKey; this.ClassName = className; this.MethodName = methodName; }

        /// <summary>
        /// persistence method for the measurement result set - name of a class
        /// </summary>
        public string ClassName { get; private set; }

        /// <summary>
        /// persistence method for the measurement result set -  name of a method
        /// </summary>
        public string MethodName { get; private set; }

        internal void AddRun(RunItem runItem, RunItem parentRun, bool isRecursive)
        {
            TimeSpan elapsed = runItem.Elapsed;
            // The recording itself goes through MethodCallDuration.AddRun, which sets the
            // recursion flag and the counts.
            base.AddRun(runItem, isRecursive);
        }

        public override string ToString()
        {
            string result = string.Empty;
            result = base.ToString() + "\t";
            return result;
        }

        private static string getClassMethodKey(RunItem runItem)
        {
            return getClassMethodKey(runItem.ClassName, runItem.MethodName);
        }

        private static string getClassMethodKey(string className, string methodName)
        {
            return className + "$$" + methodName;
        }
    }

    #region Internal Classes

    /// <summary>
    /// One active timing of a method. One stopwatch runs for the whole call, and a second stopwatch
    /// runs only while child runs are active.
    /// </summary>
    internal class RunItem
    {
        /// <summary>
        /// Creates a new running measurement item
        /// </summary>
        /// <param name="runId">unique id of the running item</param>
        /// <param name="stopWatch"></param>
        /// <param name="className">class of measured method class of measured method</param>
        /// <param name="methodName">name of the measured method</param>
        /// <param name="contextData">context data for identifying</param>
        public RunItem(Int64 runId, Stopwatch stopWatch, string className, string methodName, string contextData)
        {
            this.RunID = runId;
            this.stopWatch = stopWatch;
            this.isPause = false;
            this.ClassName = className;
            this.MethodName = methodName;
            this.ContextData = contextData;
        }

        public Int64 RunID { get; private set; } //unique id of this instance
        public DateTime startTime;
        public DateTime StopTime = DateTime.MinValue;
        internal bool isPause;
        private Stopwatch stopWatch;
        private Stopwatch pauseStopWatch;

        public String MethodName { get; private set; }
        public String ClassName { get; private set; }
        public String ContextData { get; private set; }

        /// <summary>
        /// Zero until the first child run starts; after that it is the total of every interval
        /// paused so far.
        /// </summary>
        public TimeSpan PauseDuration
        {
            get
            {
                if (this.pauseStopWatch == null) return new TimeSpan(0);
                else return pauseStopWatch.Elapsed;
            }
        }

        /// <summary>
        /// Raw Stopwatch timer ticks, scaled by Stopwatch.Frequency, which are not TimeSpan ticks;
        /// AddRun works from the TimeSpan values instead.
        /// </summary>
        public Int64 PauseTicks
        {
            get
            {
                if (this.pauseStopWatch == null) return 0;
                else return pauseStopWatch.ElapsedTicks;
            }
        }
        /// <summary>
        /// The first pause creates and starts the stopwatch, and later pauses resume it, so time
        /// across several child runs adds up. The isPause guard keeps a second call from restarting
        /// it.
        /// </summary>
        public void PauseStart()
        {
            if (!isPause)
            {
                this.isPause = true;
                if (pauseStopWatch == null)
                    this.pauseStopWatch = Stopwatch.StartNew();
                else this.pauseStopWatch.Start();
            }
        }

        /// <summary>
        /// Does nothing if the run is not paused, which also covers a run whose pause stopwatch was
        /// never created.
        /// </summary>
        public void PauseStop()
        {
            if (this.isPause)
            { 
                this.pauseStopWatch.Stop();
                this.isPause = false;
            }
        }

        internal void Stop()
        {
            this.stopWatch.Stop();
        }

        /// <summary>
        /// Read after Stop, so it holds the final duration of the call, child time included.
        /// </summary>
        public TimeSpan Elapsed
        {
            get
            {
                return this.stopWatch.Elapsed;
            }
        }


        private string _classMethodName;

        /// <summary>
        /// Uses the same hash combination as MethodCallDuration.getClassMethodKey, so run keys and
        /// result keys match.
        /// </summary>
        private long getClassMethodKey()
        {
            return ProfilerDurations.MakeLong(this.ClassName.GetHashCode(), this.MethodName.GetHashCode());
        }

        /// <summary>
        /// Cached the first time it is read, with zero meaning not yet computed.
        /// </summary>
        public Int64 ClassMethodKey
        {
            get
            {
                if (_classMethodKey == 0) _classMethodKey = getClassMethodKey();
                return _classMethodKey;
            }
        }

        /// <summary>
        /// Built once and cached; the class and method names are set only in the constructor.
        /// </summary>
        public String ClassMethodName
        {
            get
            {
                if (_classMethodName == null) _classMethodName = this.ClassName + "." + this.MethodName;
                return _classMethodName;
            }
        }

        private long _classMethodKey = 0;

        /// <summary>
        /// Raw Stopwatch timer ticks, not TimeSpan ticks.
        /// </summary>
        public long ElapsedTicks
        {
            get
            {
                return this.stopWatch.ElapsedTicks;
            }
        }
    }

    /// <summary>
    /// indexed list with all method call durations
    /// </summary>
    class ProfilerDurations : Dictionary<Int64, FullMethodCallDuration>
    {
        /// <summary>
        /// syncronization object
        /// </summary>
        static object _locker = new object();

        /// <summary>
        /// Results live in the dictionary base, while these collections track the runs that have
        /// started but not stopped.
        /// </summary>
        public ProfilerDurations()
        {
            startedRuns = new Dictionary<Int64, RunItem>();
            runStack = new List<RunItem>();
            callStack = new List<Int64>();
            callStackTable = new Dictionary<Int64, Int32>();
        }

        /// <summary>
        /// last unique measurement id
        /// </summary>
        private static long _lastRunID = 0;

        /// <summary>
        /// The counter is static, so it is shared by every instance rather than restarting for each
        /// thread's profiler. The first id is 1, which leaves 0 free to mean that no run was
        /// started.
        /// </summary>
        public long NewRunID()
        {
            _lastRunID++;
            return _lastRunID;
        }

        /// <summary>
        /// Starts as false; while it stays false, Start returns 0 and Measure returns null.
        /// </summary>
        private bool active = false;

        public Int32 ThreadID { get; set; }
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                this.active = value;
            }
        }

        /// <summary>
        /// index of all currently measured items
        /// </summary>
        private Dictionary<Int64, RunItem> startedRuns;

        /// <summary>
        /// stack of currently measured items
        /// </summary>
        private List<RunItem> runStack;

        /// <summary>
        /// stack of ids of currently measured items
        /// </summary>
        private List<Int64> callStack;

        /// <summary>
        /// Counts how many frames of each key are on the stack right now. An entry is removed when
        /// its count reaches zero, so ContainsKey means the method is active at least once.
        /// </summary>
        private Dictionary<Int64, Int32> callStackTable;

        /// <summary>
        /// Returns 0 when the profiler is inactive; Stop(0) then finds no run and does nothing.
        /// </summary>
        public long Start(string className, string methodName, string contextData)
        {
            if (!this.active)
                return 0;
            else
            {
                // The enclosing run is paused before the new stopwatch starts, so the parent's
                // pause time covers the whole child run.
                RunItem lastRunItem = this.getLastRunStackItem();
                if (lastRunItem != null) lastRunItem.PauseStart();
                Int64 newRunID = NewRunID();
                Stopwatch measuring = Stopwatch.StartNew();
                RunItem newRunItem = new RunItem(newRunID, measuring, className, methodName, contextData);
                this.startedRuns.Add(newRunID, newRunItem);
                this.addCallStack(newRunItem);
                return newRunID;
            }
        }

        internal RunMeasurement Measure(string className, string methodName)
        {
            return this.Measure(className, methodName, null);
        }

        /// <summary>
        /// A null result is allowed in a C# using statement, where it simply does nothing at the
        /// end of the block.
        /// </summary>
        internal RunMeasurement Measure(string className, string methodName, string contextData)
        {
            if (!this.active)
                return null;
            else
            {
                long runID = this.Start(className, methodName, contextData);
                return new RunMeasurement(runID, this, className, methodName);
            }
        }

        /// <summary>
        /// stops a run and stores the measurement results in the measurement results
        /// </summary>
        /// <param name="runID"></param>
        public void Stop(Int64 runID)
        {
            // Unknown ids are ignored. Stopping a run pops the most recent stack entry, not the
            // one for runID, so nested runs must be stopped in reverse start order to keep the
            // stack, the pausing and the recursion counts in line.
            if (this.startedRuns.ContainsKey(runID))
            {
                RunItem runItem = this.startedRuns[runID];
                runItem.Stop();
                // The frame is popped before the recursion check, so isRecursive is true only when
                // another, outer frame of the same method is still active.
                removeFromCallStack();
                RunItem parent = getLastRunStackItem();
                if (parent != null) parent.PauseStop();
                // The parent is resumed first, so that its pause stopwatch stops counting before
                // this run's result is recorded.
                this.UpdateDuration(runItem, parent);
                this.startedRuns.Remove(runID);
            }
        }

        public override string ToString()
        {
            string result = string.Empty;
            foreach (Int64 methodKey in this.Keys)
            {
                string key = this[methodKey].ClassName + "." + this[methodKey];
                // Pads with 50 spaces and then cuts to 30 characters, so the label column has a
                // fixed width and longer labels are truncated.
                result += (key + new String(' ', 50)).Substring(0, 30) + ": \t" + this[methodKey].ToString() + "\n";
            }
            return result;
        }

        /// <summary>
        /// Resets the results together with all bookkeeping for active runs, so runs that were
        /// started before this call can no longer be stopped.
        /// </summary>
        public void Clear()
        {
            base.Clear();
            startedRuns.Clear();
            callStack.Clear();
            callStackTable.Clear();
            runStack.Clear();
        }

        /// <summary>
        /// Example: MakeLong(1, -1) gives 0x00000001FFFFFFFF. The UInt32 cast keeps the low half
        /// from sign-extending, because a negative right value widened to long would set all 64
        /// bits and erase the high half.
        /// </summary>
        public static Int64 MakeLong(int left, int right)
        {
            //implicit conversion of left to a long
            Int64 result = left;

            //shift the high 32 bits
            result = result << 32 ;

            //bitwise logical OR with right
            result = result | (UInt32)right;

            //return the combined result
            return result;
        }

        /// <summary>
        /// Creates the result entry the first time a key is seen, passing the run's key so that the
        /// entry's key matches the dictionary key.
        /// </summary>
        private void UpdateDuration(RunItem runItem, RunItem parentRun)
        {
            FullMethodCallDuration durationItem = null;
            if (!TryGetValue(runItem.ClassMethodKey, out durationItem))
            {
                durationItem = new FullMethodCallDuration(runItem.ClassName, runItem.MethodName, runItem.ClassMethodKey);
                Add(runItem.ClassMethodKey, durationItem);
            }
            bool isRecursive = isInStack(runItem.ClassMethodKey);
            durationItem.AddRun(runItem, parentRun, isRecursive);
        }

        private RunItem getLastRunStackItem()
        {
            if (this.runStack.Count > 0)
                return this.runStack[this.runStack.Count - 1];
            else
                return null;
        }

        /// <summary>
        /// Keeps callStack, runStack and callStackTable in step, one entry per active run.
        /// </summary>
        private void addCallStack(RunItem runItem)
        {
            this.callStack.Add(runItem.ClassMethodKey);
            this.runStack.Add(runItem);

            if (!callStackTable.ContainsKey(runItem.ClassMethodKey))
                this.callStackTable.Add(runItem.ClassMethodKey, 1);
            else
                this.callStackTable[runItem.ClassMethodKey] = this.callStackTable[runItem.ClassMethodKey] + 1;
        }

        /// <summary>
        /// Pops the newest entry from both stacks and lowers its count in the table; on an empty
        /// stack it does nothing.
        /// </summary>
        private void removeFromCallStack()
        {
            if (this.callStack.Count > 0)
            {
                Int64 classMethodKey = this.callStack[this.callStack.Count - 1];
                this.callStack.RemoveAt(this.callStack.Count - 1);
                if (this.callStackTable.ContainsKey(classMethodKey))
                {
                    Int32 count = this.callStackTable[classMethodKey] - 1;
                    if (count <= 0) this.callStackTable.Remove(classMethodKey);
                    else this.callStackTable[classMethodKey] = count;
                }
                if (this.runStack.Count > 0) this.runStack.RemoveAt(this.runStack.Count - 1);
            }
        }

        /// <summary>
        /// Checks the table in constant time instead of scanning the stack.
        /// </summary>
        private bool isInStack(Int64 classMethodKey)
        {
            return this.callStackTable.ContainsKey(classMethodKey);
        }
    }
    #endregion

    /// <summary>
    /// wrapper for Profiler actions
    /// </summary>
    public static class Profiler
    {
        public enum ResultSortEnum {Duration, InnerDuration }

        /// <summary>
        /// One profiler per managed thread id, so runs on different threads never share a stack.
        /// </summary>
        private static Dictionary<int,ProfilerDurations> runningProfilers = new Dictionary<int,ProfilerDurations>();

        /// <summary>
        /// Cache of one profiler, used only when its ThreadID matches the calling thread.
        /// </summary>
        private static ProfilerDurations _current = null;

        /// <summary>
        /// gets the current profiler by threadID
        /// </summary>
        /// <returns></returns>
        private static ProfilerDurations getCurrentProfiler()
        {

            // Checks the cached profiler first, then the per-thread dictionary, and returns null
            // when the thread has no profiler.
            if (_current != null && _current.ThreadID == Thread.CurrentThread.ManagedThreadId)
            {
                return _current;
            }
            else
            {

                if (runningProfilers.ContainsKey(Thread.CurrentThread.ManagedThreadId))
                {
                    return runningProfilers[Thread.CurrentThread.ManagedThreadId];
                }
                else return null;
            }
        }

        /// <summary>
        /// gets the current profiler or creates new if there is not running profiler for the current thread
        /// </summary>
        /// <returns></returns>
        private static ProfilerDurations ensureCurrentProfiler()
        {
            var result = getCurrentProfiler();
            if (result == null)
            {
                if (_current == null) _current = result;
                result = new ProfilerDurations();
                runningProfilers.Add(Thread.CurrentThread.ManagedThreadId, result);
            }
            return result;
        }

        /// <summary>
        /// gets the name of the caller method
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string getMethodName()
        {
            // The method is marked NoInlining so the frame count stays fixed. Frame 0 is this
            // method, frame 1 is the Profiler method that called it, and frame 2 is the code that
            // called that method.
            StackTrace stack = new StackTrace();
            StackFrame callerFrame = stack.GetFrame(2);
            string result = string.Empty;

            MethodBase callerMethod = callerFrame.GetMethod();
            if (callerMethod != null)
            {
                result = callerMethod.Name;
                // When frame 2 is a Profile overload that forwarded the call, the name is taken
                // one frame further up.
                if (result == "Profile")
                {
                    callerFrame = stack.GetFrame(3);
                    callerMethod = callerFrame.GetMethod();
                    if (callerMethod != null)
                    {
                        result = callerMethod.Name;
                    }
                }
                return result;
            }
            else return null;
        }

        /// <summary>
        /// gets the name of the caller class
        /// </summary>
        /// <returns></returns>
        private static String getClassName()
        {
            StackTrace stack = new StackTrace();
            // Same frame depth as getMethodName, but it returns the simple name of the declaring
            // type, not its namespace-qualified name.
            StackFrame callerFrame = stack.GetFrame(2);
            MethodBase callerMethod = callerFrame.GetMethod();
            if (callerMethod != null)
                return callerMethod.DeclaringType.Name;
            else
                return null;
        }

        /// <summary>
        /// starts the measurement
        /// </summary>
        public static void Start()
        {
        }

        /// <summary>
        /// profiles the current method execution
        /// </summary>
        /// <param name="sender">profiled object</param>
        /// <returns></returns>
        public static IDisposable Profile(Object sender)
        {
                return null;
        }

        /// <summary>
        /// profiles a method execution with context specific identification
        /// </summary>
        /// <param name="sender">context object</param>
        /// <param name="method">method name</param>
        /// <param name="contextData">context specific identification</param>
        /// <returns></returns>
        public static IDisposable Profile(Object sender, String method, String contextData)
        {
            return null;
        }

        /// <summary>
        /// profiles the current method execution
        /// </summary>
        /// <returns></returns>
        public static IDisposable Profile()
        {
            return null;
        }

        /// <summary>
        /// profiles the current method execution with custom class and method name
        /// </summary>
        /// <param name="className"></param>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public static IDisposable ProfileClass(string className, string methodName)
        {
            return null;
        }

        /// <summary>
        /// profiles the current method execution with custom class and method name and with context specific identification
        /// </summary>
        /// <param name="className"></param>
        /// <param name="methodName"></param>
        /// <param name="contextData"></param>
        /// <returns></returns>
        public static IDisposable ProfileClass(string className, string methodName, string contextData)
        {
            return null;
        }


        /// <summary>
        /// indicates the profiling is active
        /// </summary>
        public static Boolean IsActive
        {
            get 
            {
                // True when the calling thread has a profiler registered, whatever that profiler's
                // Active flag is.
                var currentProfiler = getCurrentProfiler();
                if (currentProfiler != null) return true;
                else return false;
            }
        }

        /// <summary>
        /// saves the profiling result set
        /// </summary>
        /// <param name="fileName">valid file name</param>
        public static void Save(string fileName)
        {
            return;
        }

        /// <summary>
        /// stops the profiling
        /// </summary>
        public static void Stop()
        {
            // Deactivates this thread's profiler and removes it from the per-thread dictionary; a
            // thread with no profiler is ignored.
            var currentProfiler = getCurrentProfiler();
            if (currentProfiler != null)
            {
                currentProfiler.Active = false;
                Profiler.runningProfilers.Remove(Thread.CurrentThread.ManagedThreadId);
            }
        }

        public static FullMethodCallDuration[] Results
        {
            get
            {
                var currentProfiler = getCurrentProfiler();
                if (currentProfiler != null)
                {
                    // Copies the values into an array so they can be sorted without touching the
                    // dictionary.
                    var result = new FullMethodCallDuration[currentProfiler.Count];
                    currentProfiler.Values.CopyTo(result, 0);
                    // ResultSort is a static setting shared by all threads.
                    switch (ResultSort)
                    {
                        case ResultSortEnum.Duration:
                            Array.Sort(result, durationCompare);
                            break;
                        case ResultSortEnum.InnerDuration:
                            Array.Sort(result, innerDurationCompare);
                            break;
                    }
                    return result;
                }
                else
                {
                    return null;
                }
            }
        }
        public static ResultSortEnum ResultSort = ResultSortEnum.Duration;

        public static string ResultString
        {
            get 
            {
                var results = Profiler.Results;
                if (results != null && results.Length > 0)
                {
                    // The header comes from the first item, because every entry has the same
                    // columns; with no profiler or no results the result is an empty string.
                    string result = results[0].GetTxtHeader() + "\n";
                    foreach (var item in results)
                    {
                        result = result + item.ToString() + "\n";
                    }
                    return result;
                }
                else return string.Empty;
            }
        }


        /// <summary>
        /// The comparison is negated so that sorting puts the longest duration first;
        /// innerDurationCompare does the same with inner time.
        /// </summary>
        private static int durationCompare(FullMethodCallDuration item1, FullMethodCallDuration item2)
        {
            return -item1.Duration.CompareTo(item2.Duration);
        }
        private static int innerDurationCompare(FullMethodCallDuration item1, FullMethodCallDuration item2)
        {
            return -item1.InnerDuration.CompareTo(item2.InnerDuration);
        }
     }
}
