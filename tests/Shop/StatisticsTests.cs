/*
 * Tests the Predictions class on small hand-built visit histories. Each test builds a DataSet with
 * an empty "main" table followed by a "hist" table of daily rows (date, period id, visit count),
 * predicts over a ten-day history, and checks the values for the days that follow. The helper
 * builds the same shape with an item column, so one test can compare an item's prediction inside a
 * mixed history with its prediction on its own.
 */
using System;
using System.Data;
using Quaretix.InShop.Modules.Statistics;
using Xunit;

namespace Tests.Shop
{
    public class StatisticsTests
    {
        // Ten daily visit counts rising by 2 a day: the predictions pick the linear trend and
        // continue the line into the next five days.
        [Fact]
        public void PredictionsContinueALinearTrend()
        {
            DateTime first = new DateTime(2024, 3, 1);
            DataTable hist = new DataTable("hist");
            hist.Columns.Add("Date1", typeof(DateTime));
            hist.Columns.Add("IDPeriod", typeof(int));
            hist.Columns.Add("VisitsCount", typeof(double));
            // Day i gets 10 + 2i visits, so the history runs 10, 12, … 28 over days 0 to 9.
            for (int i = 0; i < 10; i++)
                hist.Rows.Add(first.AddDays(i), 0, 10 + 2 * i);
            // The empty "main" table goes in first, so the history table is the second table in
            // the set.
            DataSet ds = new DataSet();
            ds.Tables.Add(new DataTable("main"));
            ds.Tables.Add(hist);

            // The period runs from day 10 to day 15, yet the test expects five rows, days 10 to
            // 14.
            Period forPeriod = new Period(first.AddDays(10), first.AddDays(15), false);
            Predictions predictions = new Predictions(ds, 0, 1, new Period(first, first.AddDays(9), false), forPeriod, "Date1");
            DataTable predicted = predictions.buildPredictedTable(0, "VisitsCount", 1, forPeriod);

            Assert.Equal("linear", predictions.getStatus("VisitsCount").TrendName);
            Assert.True(predictions.HasPrediction);
            Assert.Equal(5, predicted.Rows.Count);
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(first.AddDays(10 + i), (DateTime)predicted.Rows[i]["Date1"]);
                // Continuing the line, day 10 gives 10 + 2·10 = 30 and day 14 gives 38, compared
                // to six decimal places.
                Assert.Equal(30 + 2 * i, (double)predicted.Rows[i]["VisitsCount"], 6);
            }
        }

        // Two products' daily visits in one history: the predicted sum for one product follows
        // that product's own history alone.
        [Fact]
        public void PredictedSumOfOneItemUsesOnlyItsHistory()
        {
            DateTime first = new DateTime(2024, 3, 1);
            Period histPeriod = new Period(first, first.AddDays(9), false);
            Period forPeriod = new Period(first.AddDays(10), first.AddDays(15), false);
            // Item 2 falls by 15 a day from 200 while item 1 rises by 2, so mixing them into item
            // 1's sum would change it.
            DataSet both = HistoryOfItems(first, 2, 1);
            DataSet one = HistoryOfItems(first, 1);

            double sum = new Predictions(both, 0, 1, histPeriod, forPeriod, "Date1").getSumPredictedValue(1, "VisitsCount", forPeriod);
            Assert.Equal(new Predictions(one, 0, 1, histPeriod, forPeriod, "Date1").getSumPredictedValue(1, "VisitsCount", forPeriod), sum, 6);
        }

        /// <summary>
        /// Writes one row per listed item for each of ten days, in the order given, with item 1
        /// rising and any other item falling.
        /// </summary>
        private static DataSet HistoryOfItems(DateTime first, params int[] items)
        {
            DataTable hist = new DataTable("hist");
            hist.Columns.Add("Date1", typeof(DateTime));
            hist.Columns.Add("IDPeriod", typeof(int));
            hist.Columns.Add("IDItem", typeof(int));
            hist.Columns.Add("VisitsCount", typeof(double));
            for (int i = 0; i < 10; i++)
                foreach (int item in items)
                    hist.Rows.Add(first.AddDays(i), 0, item, item == 1 ? 10 + 2 * i : 200 - 15 * i);
            DataSet ds = new DataSet();
            ds.Tables.Add(new DataTable("main"));
            ds.Tables.Add(hist);
            return ds;
        }
    }
}
