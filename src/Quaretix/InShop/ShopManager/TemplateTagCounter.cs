/*
 * Collects per-request timing statistics for included templates and collection tags.
 * TemplateTagCounters finds or creates one TemplateTagCounter per template name and passes each
 * call's TemplateTagCounterArgs to it; CollectionTagCounters does the same per tag Type. Each
 * dictionary is locked only while looking up or creating a counter, and each TemplateTagCounter
 * locks itself while updating, so concurrent renderings can report into the same counters.
 * GetHeader and ValuesToString turn a counter into fixed-width text rows.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// Data of one template inclusion or one rendering of an included template.
    /// </summary>
    public class TemplateTagCounterArgs
    {
        /// <summary>
        /// When true, Add still counts the call but addTime adds nothing to Duration or
        /// MaxDuration.
        /// </summary>
        public bool IsRecursiveCall { get; protected set; }

        public TimeSpan Duration { get; protected set; }

        public bool TemplateNotFound { get; protected set; }

        public TemplateTagCounterArgs(bool isRecursiveCall, TimeSpan duration, bool templateNotFound)
        {
            IsRecursiveCall = isRecursiveCall;
            Duration = duration;
            TemplateNotFound = templateNotFound;
        }
    }

    /// <summary>
    /// Call statistics of one template: inclusions are counted by Add, the time of inclusion and
    /// of rendering is summed by both Add and AddTime. Recursive calls add no time.
    /// </summary>
    public class TemplateTagCounter
    {
        public string TemplateName { get; set; }
        /// <summary>
        /// Only Add raises Count; AddTime adds time without counting a call.
        /// </summary>
        public int Count { get; private set; }
        public int NotFoundCount { get; private set; }
        public TimeSpan Duration { get; private set; }
        public TimeSpan MaxDuration { get; private set; }

        public void Add(TemplateTagCounterArgs args)
        {
            lock (this)
            {
                Count++;
                if (args.TemplateNotFound)
                    NotFoundCount++;
                addTime(args);
            }
        }

        public void AddTime(TemplateTagCounterArgs args)
        {
            lock (this)
            {
                addTime(args);
            }
        }

        private void addTime(TemplateTagCounterArgs args)
        {
            // Example: non-recursive calls of 4 ms and 6 ms give Duration 10 ms and MaxDuration 6
            // ms; a recursive call of 9 ms changes neither.
            if (args.IsRecursiveCall) return;
            Duration += args.Duration;
            if (args.Duration > MaxDuration)
                MaxDuration = args.Duration;
        }

        /// <summary>
        /// Column widths must match ValuesToString.
        /// </summary>
        public string GetHeader()
        {
            // Each row is 96 characters: a 50-character left-aligned name, then right-aligned
            // columns of 8, 10, 14 and 14 characters.
            string ret = "Template".PadRight(50);
            ret += "Calls".PadLeft(8);
            ret += "Not found".PadLeft(10);
            ret += "time".PadLeft(14);
            ret += "max time".PadLeft(14);
            ret += "\r\n";
            ret += new string('_', 8).PadRight(50);
            ret += new string('_', 5).PadLeft(8);
            ret += new string('_', 9).PadLeft(10);
            ret += new string('_', 9).PadLeft(14);
            ret += new string('_', 9).PadLeft(14);
            return ret;
        }

        public string ValuesToString()
        {
            string ret = (this.TemplateName ?? string.Empty).PadRight(50);
            // Example: Count 3 becomes "3x" right-aligned in 8 characters, and a Duration of 12.5
            // ms becomes "12.50 ms" right-aligned in 14.
            ret += string.Format("{0}x", this.Count).PadLeft(8);
            ret += string.Format("{0}x", this.NotFoundCount).PadLeft(10);
            ret += string.Format("{0:0.00} ms", this.Duration.TotalMilliseconds).PadLeft(14);
            ret += string.Format("{0:0.00} ms", this.MaxDuration.TotalMilliseconds).PadLeft(14);
            return ret;
        }
    }

    /// <summary>
    /// Template counters of one request by template name (case-insensitive).
    /// </summary>
    public class TemplateTagCounters : Dictionary<string, TemplateTagCounter>
    {
        /// <summary>
        /// Names that differ only in case share one counter, whose TemplateName keeps the spelling
        /// first seen.
        /// </summary>
        public TemplateTagCounters() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public void Add(string templateName, TemplateTagCounterArgs args)
        {
            getCounter(templateName).Add(args);
        }

        public void AddTime(string templateName, TemplateTagCounterArgs args)
        {
            getCounter(templateName).AddTime(args);
        }

        private TemplateTagCounter getCounter(string templateName)
        {
            // A null name is counted under the empty string, since a dictionary key cannot be
            // null.
            if (templateName == null) templateName = string.Empty;
            // The dictionary lock covers only finding or creating the counter; the update then
            // runs under the counter's own lock.
            lock (this)
            {
                TemplateTagCounter counter;
                if (!TryGetValue(templateName, out counter))
                {
                    counter = new TemplateTagCounter();
                    counter.TemplateName = templateName;
                    base.Add(templateName, counter);
                }
                return counter;
            }
        }
    }

    /// <summary>
    /// Collection tag counters of one request by tag type.
    /// </summary>
    public class CollectionTagCounters : Dictionary<Type, CollectionTagCounter>
    {
        /// <summary>
        /// Keys are Type objects and TagName is the short type name, so same-named types from
        /// different namespaces get separate counters with equal TagName.
        /// </summary>
        public void Add(Type type, CollectionTagCounterArgs args)
        {
            CollectionTagCounter counter;
            lock (this)
            {
                if (!TryGetValue(type, out counter))
                {
                    counter = new CollectionTagCounter();
                    counter.TagName = type.Name;
                    base.Add(type, counter);
                }
            }
            // Runs after the dictionary lock is released.
            counter.Add(args);
        }
    }

    /// <summary>
    /// Collection tag data of a call that opened the database several times.
    /// </summary>
    public class CollectionTagCounterExArgs : CollectionTagCounterArgs
    {
        public int DBOpeningCount { get; protected set; }

        /// <summary>
        /// The first nine arguments go to the base constructor; only the database opening count is
        /// kept here.
        /// </summary>
        public CollectionTagCounterExArgs(string name, bool isRecursiveCall, bool resultCached, bool collCached, bool isRandom, TimeSpan fullDuration, TimeSpan renderingDuration, TimeSpan dbOpeningDuration, string sql, int dbOpeningCount)
            : base(name, isRecursiveCall, resultCached, collCached, isRandom, fullDuration, renderingDuration, dbOpeningDuration, sql)
        {
            DBOpeningCount = dbOpeningCount;
        }
    }
}
