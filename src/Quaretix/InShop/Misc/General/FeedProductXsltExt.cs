/*
 * Computes cutoff-based dates and returns them as formatted strings. An order placed before
 * limitHour counts for today and one placed later counts for tomorrow. The processing day is then
 * passed through DayHelper, optionally moved by a number of days, and given a pickup time.
 */
using System;

namespace Quaretix.InShop.Misc.General
{
    public class FeedProductXsltExt
    {
        public string GetorderingDay(int limitHour, string format)
        {
            DateTime orderingDay;
            DateTime currDate = DateTime.Now;

            // limitHour is compared with the current hour. With limitHour 14, 10:30 gives today
            // and 15:00 gives tomorrow. A limitHour of 0 always gives tomorrow, and 24 always
            // gives today.
            if (currDate.Hour < limitHour)
            {
                currDate = DateTime.Now;
                orderingDay = currDate.Date;
            }
            else
            {
                currDate = DateTime.Now;
                currDate = currDate.Date;
                orderingDay = currDate.AddDays(1);
            }
            // The result carries the cutoff time, e.g. today at 14:00 for limitHour 14 at 10:30.
            orderingDay = orderingDay.AddHours(limitHour);

            return orderingDay.ToString(format);
        }

        public string GetProcessingDay(int limitHour, string format)
        {
            return GetProcessingDay(limitHour).ToString(format);

        }

        #region [Compute Processing Day]
        private DateTime GetProcessingDay(int limitHour)
        {
            DateTime orderingDay;
            DateTime currDate = DateTime.Now;

            if (currDate.Hour < limitHour)
            {
                currDate = DateTime.Now;
                orderingDay = currDate.Date;
            }
            else
            {
                currDate = DateTime.Now;
                currDate = currDate.Date;
                orderingDay = currDate.AddDays(1);
            }

            // Starts from the same today-or-tomorrow midnight date as GetorderingDay; this method
            // adds no time of day itself.
            orderingDay = DayHelper.GetNearestWorkDayWithCurrent(orderingDay);

            return orderingDay;
        }

        public string AddWorkDaysToProcessingDay(int limitHour,int Days, int PickupHour, int PickupMinutes, string format)
        {
            DateTime orderingDay = GetProcessingDay(limitHour);                   

            // DayHelper.GetWorkDay moves the processing day by Days. The pickup hour and minutes
            // are then added, e.g. 9 and 30 give 09:30 on the resulting day.
            orderingDay = DayHelper.GetWorkDay(orderingDay, Days );
            orderingDay = orderingDay.AddHours(PickupHour);
            orderingDay = orderingDay.AddMinutes(PickupMinutes);

            return orderingDay.ToString(format);
        }
        #endregion
    }
}
