using System;

namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// Work days (Monday to Friday) for delivery and processing dates.
    /// </summary>
    public static class DayHelper
    {
        public static bool IsWorkDay(DateTime day)
        {
            return day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday;
        }

        /// <summary>
        /// The day itself when it is a work day, otherwise the next work day.
        /// </summary>
        public static DateTime GetNearestWorkDayWithCurrent(DateTime day)
        {
            while (!IsWorkDay(day))
                day = day.AddDays(1);
            return day;
        }

        /// <summary>
        /// The work day that lies the given number of work days after the day.
        /// </summary>
        public static DateTime GetWorkDay(DateTime day, int workDays)
        {
            for (int i = 0; i < workDays; i++)
                day = GetNearestWorkDayWithCurrent(day.AddDays(1));
            return day;
        }
    }
}
