/*
 * Copies a task's last run result and error text from task.LastRun once, at construction, so later
 * runs do not change this object.
 */
using System;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Výsledek posledního běhu naplánované úlohy (ScheduledTask.LastResult); bez běhu NOT_SET.
    /// </summary>
    [Serializable]
    public class TaskResult
    {
        public TaskRunResultEnum Result = TaskRunResultEnum.NOT_SET;
        public string ErrorMessage = String.Empty;

        public TaskResult(ScheduledTask task)
        {
            ScheduledTaskRun run = task.LastRun;
            if (run == null)
                return;
            Result = run.TaskResult;
            ErrorMessage = run.LastErrorDesc;
        }
    }
}
