/*
 * Checks how TimeHistogram sorts durations into equal bands plus an overflow band, and that it
 * prints only the bands that have counts.
 */
using System;
using Quaretix.InShop.Misc.Profiling;
using Xunit;

namespace Tests.Foundation
{
    public class ProfilerTests
    {
        [Fact]
        public void HistogramSortsDurationsIntoBandsAndOverflow()
        {
            // Four bands over 100 ms are 25 ms wide: 10 falls in 0-25, 25 falls in 25-50 because a
            // lower bound is inclusive, 100 goes to the overflow, and the negative duration is not
            // counted anywhere.
            TimeHistogram histogram = new TimeHistogram(4, TimeSpan.FromMilliseconds(100));
            histogram.AddDuration(TimeSpan.FromMilliseconds(10));
            histogram.AddDuration(TimeSpan.FromMilliseconds(25));
            histogram.AddDuration(TimeSpan.FromMilliseconds(100));
            histogram.AddDuration(TimeSpan.FromMilliseconds(-1));
            Assert.Equal("[0-25ms:    1]\t[25-50ms:    1]\t[>100ms:    1]\t", histogram.ToString());
        }
    }
}
