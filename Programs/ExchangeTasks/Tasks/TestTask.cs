/*
 * Appends RepeatCount timestamped lines to a log file and reports progress after each one. Between
 * lines it waits about Interval milliseconds in 100 ms slices, checking isStopping on each slice,
 * so Stop is noticed within roughly 100 ms.
 */
using System;
using System.IO;
using System.Threading;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Testovací úloha: každé dvě sekundy zapíše řádek do souboru TestTask.log v kořeni aplikace,
    /// celkem stokrát; lze ji přerušit.
    /// </summary>
    public class TestTask : BaseExchangeTask
    {
        private const int RepeatCount = 100;
        private const int Interval = 2000;

        protected override TaskRunResultEnum RunTask(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask)
        {
            string logFile = Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "TestTask.log");
            for (int i = 1; i <= RepeatCount; i++)
            {
                if (isStopping())
                {
                    // i - 1 because line i has not been written yet.
                    _message = String.Format("Stopped after {0} writes", i - 1);
                    return TaskRunResultEnum.Cancelled;
                }
                File.AppendAllText(logFile, String.Format("{0} {1} run {2}: {3}/{4}{5}", DateTime.Now, taskName, RunID, i, RepeatCount, Environment.NewLine));
                // For example, i = 25 reports 25 * 100 / 100 = 25%.
                reportProgress(i * 100 / RepeatCount, null);
                // There is no wait after the last line, so the task ends right after writing it.
                if (i < RepeatCount)
                    for (int waited = 0; waited < Interval && !isStopping(); waited += 100)
                        Thread.Sleep(100);
            }
            _message = String.Format("{0} lines written to {1}", RepeatCount, logFile);
            return TaskRunResultEnum.Success;
        }
    }
}
