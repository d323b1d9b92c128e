/*
 * TimeInterval describes a daily window in which only the time of day of each bound is compared. A
 * bound counts as set when it lies strictly between DateTime.MinValue and DateTime.MaxValue, and a
 * window whose From time is later than its To time wraps past midnight. TaskTimingAttributes holds
 * a task's schedule settings as a BaseAttributes record keyed by IDTaskTiming.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class TimeInterval
    {
        public DateTime From;
        public DateTime To;


        /// <summary>
        /// Indicates whether this TimeInterval has its From or To attributes set
        /// </summary>
        public bool IsSet {
            get {
                return IsSetFrom || IsSetTo;
            }
        }

        /// <summary>
        /// Indicates whether From attribute is set
        /// </summary>
        public bool IsSetFrom {
            get {
                // A new TimeInterval has both fields equal to DateTime.MinValue, so it counts as
                // unset.
                return From > DateTime.MinValue && From < DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Indicates whether To attribute is set
        /// </summary>
        public bool IsSetTo {
            get {
                return To > DateTime.MinValue && To < DateTime.MaxValue;
            }
        }

        public bool IsOverMidnight {
            get {
                // Example: From 22:00 and To 06:00 give 22:00 > 06:00, so the window is over
                // midnight. Equal times are not.
                return From.TimeOfDay > To.TimeOfDay;
            }
        }

        /// <summary>
        /// Determines whether the suplied baseTime is within this interval.
        /// Only time (not date) is considered from the baseTime
        /// </summary>
        /// <param name="baseTime"></param>
        /// <returns></returns>
        public bool IsInRestrictedTime(DateTime baseTime) {
            // When only one bound is set, the other still takes part in the comparison. For
            // example, From 08:00 with To unset (time 00:00) is over midnight, so the window runs
            // from 08:00 to midnight.
            if (IsSet) {
                return getIsInInterval(baseTime);
            }
            else
                return false;
        }

        public bool getIsInInterval(DateTime time) {
            if (!IsOverMidnight) {
                // Both ends are inclusive. For a window of 08:00 to 17:00, 17:00 matches but
                // 17:00:01 does not.
                return (time.TimeOfDay.CompareTo(this.From.TimeOfDay) >= 0 && time.TimeOfDay.CompareTo(this.To.TimeOfDay) <= 0);
            }
            else {
                // For a window of 22:00 to 06:00, 23:30 passes the first test and 05:00 passes the
                // second, while 12:00 fails both.
                return (time.TimeOfDay.CompareTo(this.From.TimeOfDay) >= 0 || time.TimeOfDay.CompareTo(this.To.TimeOfDay) <= 0);
            }
        }

        /// <summary>
        /// Gives only the times, in the current culture's short time format, whereas ToString
        /// includes the full dates.
        /// </summary>
        public string getString() {
            if (IsSet)
                return From.ToShortTimeString() + " - " + To.ToShortTimeString();
            else
                return " - ";
        }

        public override string ToString() {
            if (IsSet)
                return From.ToString() + " - " + To.ToString();
            else
                return " - ";
        }
    }

    public class TaskTimingAttributes : BaseAttributes
    {
        public bool Enabled = true;
        public DateTime RestrictedFrom = DBEngine.DATETIME_NULL_VALUE;
        public DateTime RestrictedTo = DBEngine.DATETIME_NULL_VALUE;

        public DateTime BaseDateTime;

        public int DaysInWeek = 0;

        public int TimeToLive = 60;

        public override int GetPrimaryKey() { return IDTaskTiming; }
        public override void SetPrimaryKey(int Value) { IDTaskTiming = Value; }
        /// <summary>
        /// The key and the numeric settings start at int.MinValue until they are assigned.
        /// </summary>
        public int IDTaskTiming = int.MinValue;
        public int Period = int.MinValue;
        public int PeriodUnit = int.MinValue;
        public int TimingType = int.MinValue;
    }
}
