using System;
using Quaretix.InShop.Designer.Modules.Scheduler;
using System.ComponentModel;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Event type stored with each log row written by ScheduledTaskRun.logEvent.
    /// </summary>
    public enum EventTypeEnum
    {
        TaskRun = 0,
        TaskDone = 1,
        TaskError = 2,
        ServiceInfo = 3
    }

    public interface ITask
    {
        #region Attributes

        string Message { get; }
        Exception LastException { get; }
        string LastPhase { get; set; }
        string ResultContext { get; set; }

        #endregion

        /// <summary>
        /// Initialization of Task.
        /// </summary>
        /// <param name="infrastructure">TaskInfrastructure</param>
        /// <returns>True - Init ok, False - Init failed</returns>
        bool Init(TaskInfrastructure infrastructure);

        /// <summary>
        /// Returns the run result; the longer overload also gets the run record id and the
        /// scheduled task.
        /// </summary>
        TaskRunResultEnum Run(string taskName, TaskBase task);

        TaskRunResultEnum Run(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask );

        /// <summary>
        /// Stop running task
        /// </summary>
        void Stop();

        /// <summary>
        /// Event informing about task progress
        /// </summary>
        event EventHandler<ProgressChangedEventArgs> OnProgress;
    }
}
