/*
 * Counts and latest times of the runs of one scheduled task over a period. The date fields start
 * at DateTime.MinValue and the error message starts empty, so an unset field never reads as a real
 * run.
 */
using System;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Souhrn běhů jedné naplánované úlohy za období (ScheduledTask.getResultsForPeriod).
    /// </summary>
    [Serializable]
    public class AggregatedTaskRunResults
    {
        public int RunCount;
        public int SuccessCount;
        public int MisconfiguredCount;
        public int FailedCount;
        public int WithErrorsCount;
        public DateTime LastRun = DateTime.MinValue;
        public TaskRunResultEnum LastResult;
        public DateTime LastSuccess = DateTime.MinValue;
        public DateTime LastErrorTime = DateTime.MinValue;
        public string LastErrorMessage = String.Empty;
    }
}
