/*
 * Value-type pair of a day and the numeric value for that day.
 */
using System;


namespace Quaretix.InShop.Modules.Statistics
{
    internal struct TimePoint
    {
        public DateTime Day;
        public double Value;
    }
}
