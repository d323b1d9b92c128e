/*
 * Adds a Run overload to ITask that also receives a TaskRunInfo.
 */
using Quaretix.InShop.Designer.Modules.Scheduler;

namespace Quaretix.InShop.Modules.Scheduler
{
    public interface ITaskExtension : ITask
    {
        TaskRunResultEnum Run(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask, TaskRunInfo taskRunInfo);
    }
}
