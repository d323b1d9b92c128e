/*
 * Accumulates timing and cache statistics for one collection tag and formats them as text. Each
 * finished call passes a CollectionTagCounterArgs to Add. Add updates counts, sums and maxima
 * while holding a lock on the instance, so concurrent calls can share one counter. ToString gives
 * a one-line summary. GetHeader and ValuesToString produce a header and a row whose columns line
 * up for a tabular report.
 */
using System;

namespace Quaretix.InShop.ShopManager {
    public class CollectionTagCounter {
        
        public string TagName { get; set; }
        public int Count { get; private set; }
        public int ResultCachedCount { get; private set; }
        public int CollCachedCount { get; private set; }
        public int RandomCount { get; private set; }
        public int DBOpeningCount { get; private set; }
        public TimeSpan FullDuration { get; private set; }
        public TimeSpan RenderingDuration { get; private set; }
        public TimeSpan DBOpeningDuration { get; private set; }
        public TimeSpan MaxDBOpening { get; private set; }
        public TimeSpan MaxRendering { get; private set; }
        public TimeSpan MaxDuration { get; private set; }
        public string LongestSQL { get; private set; }
        public string LongestName { get; private set; }
        public string NoCacheReason { get; set; }

        /// <summary>
        /// Calls answered from the result cache are not rendered, so 10 calls with 3 result-cached
        /// give 7.
        /// </summary>
        public int RenderingCount { get { return Count - ResultCachedCount; } }

        /// <summary>
        /// RandomCount and the Max values are not set here and start at zero by default, so the
        /// first positive duration becomes the maximum.
        /// </summary>
        public CollectionTagCounter() {
            Count = 0;
            ResultCachedCount = 0;
            CollCachedCount = 0;
            DBOpeningCount = 0;
            FullDuration = new TimeSpan(0);
            RenderingDuration = new TimeSpan(0);
            DBOpeningDuration = new TimeSpan(0);
        }

        public void Add(CollectionTagCounterArgs args) {
            lock (this) {
                Count++;
                if (args.IsRandom)
                    RandomCount++;
                // Recursive calls are counted, but their duration is left out of FullDuration and
                // MaxDuration.
                if (!args.IsRecursiveCall) {
                    FullDuration += args.FullDuration;
                    if (args.FullDuration > MaxDuration) {
                        LongestName = args.Name;
                        MaxDuration = args.FullDuration;
                    }
                }
                // Only the first non-empty no-cache reason is kept; later ones are ignored.
                if (!string.IsNullOrEmpty(args.NoCacheReason) && string.IsNullOrEmpty(NoCacheReason)) {
                    NoCacheReason = args.NoCacheReason;
                }

                // A result-cached call stops here, so it adds nothing to the database or rendering
                // figures.
                if (args.ResultCached) {
                    ResultCachedCount++;
                    return;
                }

                if (args.CollCached) {
                    CollCachedCount++;
                } else {
                    DBOpeningDuration += args.DBOpeningDuration;
                    // Extended args can report several database openings for one call, and plain
                    // args count as one. Either is counted only when some opening time was
                    // measured, though the duration itself is always added.
                    if (args.DBOpeningDuration.Ticks > 0) {
                        if (args is CollectionTagCounterExArgs)
                            DBOpeningCount += (args as CollectionTagCounterExArgs).DBOpeningCount;
                        else
                            DBOpeningCount++;
                    }
                    // LongestName is also written by the MaxDuration check above, so it names
                    // whichever maximum was updated last.
                    if (args.DBOpeningDuration > MaxDBOpening) {
                        MaxDBOpening = args.DBOpeningDuration;
                        LongestSQL = args.SQL;
                        LongestName = args.Name;
                    }
                }

                

                // Rendering time is added for collection-cached calls as well as database calls,
                // but again not for recursive ones.
                if (!args.IsRecursiveCall) {
                    if (args.RenderingDuration > MaxRendering) {
                        MaxRendering = args.RenderingDuration;
                    }
                    RenderingDuration += args.RenderingDuration;
                }
                
            }
            
        }

        public override string ToString() {

            
            // Gives a single-line summary of all counters, with durations in TimeSpan's default
            // text form.
            string ret = this.TagName + ":  " + string.Format("Call count: {0}, ", this.Count) + ", ";
            ret += string.Format("random: {0}, ", this.RandomCount);
            ret += string.Format("full duration: {0}, ", this.FullDuration);
            ret += string.Format("db opening: {0} ms {1}x, ", this.DBOpeningDuration, this.DBOpeningCount);
            ret += string.Format("rendering: {0} ms {1}x, ", this.RenderingDuration, this.RenderingCount);
            ret += string.Format("longest name: {0}, ", this.LongestName);
            ret += string.Format("no cache reason: {0}", this.NoCacheReason);

            return ret;
        }

        /// <summary>
        /// Column widths are 30, 8, 8, 12, 20, 20, 20 and 20. The 20-wide db opening and rendering
        /// columns match the pair of an 8-wide count and a 12-wide time in ValuesToString.
        /// </summary>
        public string GetHeader() {
            string ret = "Tag name".PadRight(30);
            ret += "Calls".PadLeft(8);
            ret += "Random".PadLeft(8);
            ret += "full time".PadLeft(12);
            ret += "db opening".PadLeft(20);
            ret += "rendering".PadLeft(20);
            ret += "longest name".PadLeft(20);
            ret += "no cache reason".PadLeft(20);
            ret += "\r\n";
            ret += new string('_', 8).PadRight(30);
            ret += new string('_', 4).PadLeft(8);
            ret += new string('_', 6).PadLeft(8);
            ret += new string('_', 9).PadLeft(12);
            ret += new string('_', 15).PadLeft(20);
            ret += new string('_', 15).PadLeft(20);
            ret += new string(' ', 8);
            ret += new string('_', 15);
            ret += new string('_', 15);
            return ret;
        }
        /// <summary>
        /// Writes one row under GetHeader. Each time is shown in milliseconds with two decimals, so
        /// a full time of 1234.5 ms appears as "1234.50 ms" right-aligned in 12 characters.
        /// </summary>
        public string ValuesToString() {
            string ret = ("shop:" + this.TagName).PadRight(30);
            ret += string.Format("{0}x", this.Count).PadLeft(8);
            ret += string.Format("{0}x", this.RandomCount).PadLeft(8);
            ret += string.Format("{0:0.00} ms", this.FullDuration.TotalMilliseconds).PadLeft(12);
            ret += string.Format("{0}x ", this.DBOpeningCount).PadLeft(8);
            ret += string.Format("{0:0.00} ms", this.DBOpeningDuration.TotalMilliseconds).PadLeft(12);
            ret += string.Format("{0}x ", this.RenderingCount).PadLeft(8);
            ret += string.Format("{0:0.00} ms", this.RenderingDuration.TotalMilliseconds).PadLeft(12);
            ret += string.Format("        {0}", this.LongestName);
            ret += string.Format("        {0}", this.NoCacheReason);

            return ret;
        }
    }
}
