/*
 * Runs the scheduling loop for one warehouse on its own thread. DoWork reloads all scheduled tasks
 * on each pass and runs those whose isTimeToRun is true, then waits about 30 seconds in 500 ms
 * steps. Each due task runs only after a TaskLock row for it is saved, and the row is marked
 * deleted and saved again afterwards. The running task and its executor are shared under _locker
 * with StopTask and the progress callback. Monitoring state gathers in _FormData and, with task
 * state and progress, goes to RemotingServer when one is set; log lines and tray balloons go out
 * as events.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Scheduler;

namespace Quaretix.InShop.Modules.Scheduler.Service
{
    public class LogEventArgs : EventArgs
    {
        public string Message;

        public LogEventArgs(string message)
        {
            Message = message;
        }
    }

    public class TrayBubleEventArgs : EventArgs
    {
        public string Title;
        public string Text;
        public ToolTipIcon Icon;

        public TrayBubleEventArgs(string title, string text, ToolTipIcon icon)
        {
            Title = title;
            Text = text;
            Icon = icon;
        }
    }

    /// <summary>
    /// Pracovní vlákno plánovače pro jeden sklad: v intervalu prochází naplánované úlohy, spouští
    /// ty, jejichž čas nastal (TaskTiming), jejich vykonavatelem (ITask z TaskModulesManager)
    /// a zapisuje výsledek běhu.
    /// </summary>
    public class SchedulerThreadWorker
    {
        private const int CHECK_INTERVAL = 30000; // ms mezi kontrolami úloh
        private const int SLEEP_STEP = 500;

        private TaskInfrastructure _infrastructure;
        private ScheduledTask _currentScheduledTask = null;
        private ITask _currentExecutor = null;
        /// <summary>
        /// Volatile, because Stop sets it from another thread while DoWork, runDueTasks and the
        /// wait loop read it.
        /// </summary>
        private volatile bool _stopping = false;
        private object _locker = new object();

        /// <summary>
        /// Sent whole to remoting clients by raiseFormUpdate; the worker updates its text fields as
        /// a task starts and finishes.
        /// </summary>
        public FormDataEventArgs _FormData = new FormDataEventArgs();
        /// <summary>
        /// Optional; while null, no state, progress or form updates are sent anywhere.
        /// </summary>
        public ISchedulerServiceServer RemotingServer;
        public SelfRestart SelfRestart;

        public event EventHandler<LogEventArgs> OnLog;
        public event EventHandler<TrayBubleEventArgs> OnTrayBuble;

        public SchedulerThreadWorker(TaskInfrastructure infrastructure)
        {
            _infrastructure = infrastructure;
            _FormData.Warehouse = infrastructure.Warehouse;
            _FormData.serviceRun = DateTime.Now;
        }

        public TaskInfrastructure TaskInfrastructure
        {
            get { return _infrastructure; }
        }

        public ScheduledTask CurrentScheduledTask
        {
            get { lock (_locker) { return _currentScheduledTask; } }
        }

        public void DoWork()
        {
            log("Worker started");
            // A failing check is only logged, so one bad pass does not end the loop.
            while (!_stopping)
            {
                try
                {
                    runDueTasks();
                }
                catch (Exception exc)
                {
                    log("Error checking tasks: " + exc.Message);
                }
                // 30000 / 500 gives at most 60 sleeps, and _stopping is checked before each, so
                // Stop ends the wait within about 500 ms.
                for (int waited = 0; waited < CHECK_INTERVAL && !_stopping; waited += SLEEP_STEP)
                    Thread.Sleep(SLEEP_STEP);
            }
            log("Worker stopped");
        }

        /// <summary>
        /// Zastaví právě běžící úlohu.
        /// </summary>
        public void StopTask()
        {
            ITask executor;
            // The executor is copied under the lock and stopped outside it, so the lock is not
            // held while the executor reacts, and a concurrent clear of the field cannot turn the
            // call into a null call.
            lock (_locker) { executor = _currentExecutor; }
            if (executor != null)
                executor.Stop();
        }

        public void Stop()
        {
            Stop(true);
        }

        /// <summary>
        /// Ukončí smyčku; s stopTask=false nechá běžící úlohu doběhnout.
        /// </summary>
        public void Stop(bool stopTask)
        {
            // Only raises the flag; DoWork leaves its loop once the task now running returns and
            // any wait step in progress ends.
            _stopping = true;
            if (stopTask)
                StopTask();
        }

        private void runDueTasks()
        {
            _FormData.txLastCheck = DateTime.Now.ToString();
            // Reloaded on every pass, so changes to the stored tasks take effect at the next
            // check.
            ScheduledTaskCollection tasks = new ScheduledTaskCollection(_infrastructure.BusinessCore, "ScheduledTasks");
            DateTime nextTime = DateTime.MaxValue;
            string nextName = String.Empty;
            // Checking _stopping here skips the remaining tasks once Stop is called.
            for (int i = 0; i < tasks.Count && !_stopping; i++)
            {
                ScheduledTask task = tasks[i] as ScheduledTask;
                if (task == null)
                    continue;
                if (task.isTimeToRun())
                    runTask(task);
                // Read after a possible run. With tasks planned at 10:05 and 10:02, nextName ends
                // as the 10:02 task; on equal times the first task in the list stays, because the
                // comparison is strict.
                DateTime planned = task.NextPlannedTime;
                if (planned < nextTime)
                {
                    nextTime = planned;
                    nextName = task.Name;
                }
            }
            // MaxValue still here means no task was read, so the form shows an empty next time.
            _FormData.txNextRunTime = nextTime == DateTime.MaxValue ? String.Empty : nextTime.ToString();
            _FormData.txNextRunName = nextName;
            raiseFormUpdate();
        }

        private void runTask(ScheduledTask task)
        {
            // Services sharing the database run a task only while holding its TaskLock row.
            TaskLock taskLock = takeLock(task);
            // Without the lock the task is not run in this pass.
            if (taskLock == null)
                return;
            try
            {
                runLockedTask(task);
            }
            finally
            {
                releaseLock(task, taskLock);
            }
        }

        /// <summary>
        /// Inserts the task's lock row (this computer, now); when the database refuses it, another
        /// service holds the lock and null is returned.
        /// </summary>
        private TaskLock takeLock(ScheduledTask task)
        {
            TaskLock taskLock = new TaskLock(_infrastructure.BusinessCore);
            taskLock.IDScheduledTask = task.IDScheduledTask;
            taskLock.RunOnPC = Environment.MachineName;
            // The row's creation time and its ServiceEcho start as the same timestamp.
            taskLock.Created = taskLock.ServiceEcho = DateTime.Now;
            // Any exception from Save counts as a lock not taken.
            try
            {
                taskLock.Save();
                return taskLock;
            }
            catch (Exception exc)
            {
                log("Task " + task.Name + " not started, its lock was not taken: " + exc.Message);
                return null;
            }
        }

        private void releaseLock(ScheduledTask task, TaskLock taskLock)
        {
            try
            {
                // The lock row is flagged as deleted and then saved; a failure is only logged and
                // not retried.
                taskLock.SignedAsDeleted(false);
                taskLock.Save();
            }
            catch (Exception exc)
            {
                log("Task " + task.Name + ": its lock was not released: " + exc.Message);
            }
        }

        private void runLockedTask(ScheduledTask task)
        {
            string taskIdent = task.TaskIdent;
            // The shared manager instance gets this worker's infrastructure before the module
            // lookup.
            TaskModulesManager.Instance.Infrastructure = _infrastructure;
            TaskModule module = TaskModulesManager.Instance.findModuleForTask(taskIdent);
            // An unknown TaskIdent, or a module with no executor for it, leaves executor null,
            // which ends as Misconfigured below.
            ITask executor = module != null ? module.getTaskExecutor(taskIdent) : null;

            // The task is marked as executing before it is published as current and before its
            // executor is called.
            task.setAsExecuting();
            lock (_locker)
            {
                _currentScheduledTask = task;
                _currentExecutor = executor;
            }
            log("Task " + task.Name + " (" + taskIdent + ") started");
            _FormData.currentTaskIdent = taskIdent;
            _FormData.txActualTaskName = task.Name;
            _FormData.txCurrentRunStarted = DateTime.Now.ToString();
            _FormData.pRunProgress = true;
            raiseStateChanged(task);

            TaskRunResultEnum result;
            string message = String.Empty;
            string resultContext = String.Empty;
            bool needRestart = false;
            // Without an executor, Init and Run are never called.
            if (executor == null)
            {
                result = TaskRunResultEnum.Misconfigured;
                message = "No task executor for " + taskIdent;
            }
            else
            {
                // Progress is subscribed only for this run; the finally below removes the handler
                // even when Init or Run throws.
                executor.OnProgress += executor_OnProgress;
                try
                {
                    // When Init returns false, Run is skipped.
                    if (!executor.Init(_infrastructure))
                        result = TaskRunResultEnum.Misconfigured;
                    else if (executor is ITaskExtension)
                    {
                        TaskRunInfo runInfo = new TaskRunInfo();
                        result = ((ITaskExtension)executor).Run(taskIdent, task.TaskBase, task.LastRunID, task, runInfo);
                        needRestart = runInfo.bNeedSchedulerRestart;
                    }
                    else
                        result = executor.Run(taskIdent, task.TaskBase, task.LastRunID, task);
                    // A successful run keeps an empty message; otherwise the last exception's text
                    // is preferred over the executor's Message.
                    if (result != TaskRunResultEnum.Success)
                        message = executor.LastException != null ? executor.LastException.Message : executor.Message;
                    resultContext = executor.ResultContext;
                }
                catch (Exception exc)
                {
                    result = TaskRunResultEnum.Exception;
                    message = exc.Message;
                }
                finally
                {
                    executor.OnProgress -= executor_OnProgress;
                }
            }

            // The result is recorded on the task before the current task and executor are cleared.
            task.setAsFinished(message, result, resultContext);
            lock (_locker)
            {
                _currentScheduledTask = null;
                _currentExecutor = null;
            }
            log("Task " + task.Name + " finished: " + result.ToString() + (String.IsNullOrEmpty(message) ? String.Empty : " - " + message));
            _FormData.pRunProgress = false;
            _FormData.lastResult = result;
            _FormData.txLastRunName = task.Name;
            // The last run's start is the text saved when this run began.
            _FormData.txLastRunStarted = _FormData.txCurrentRunStarted;
            _FormData.txLastRunFinished = DateTime.Now.ToString();
            _FormData.txResMsg = message;
            _FormData.txRunResult = result.ToString();
            // Every result other than Success raises an error balloon with the task name and
            // message.
            if (result != TaskRunResultEnum.Success && OnTrayBuble != null)
                OnTrayBuble(this, new TrayBubleEventArgs(task.Name, message, ToolTipIcon.Error));
            raiseStateChanged(task);

            // The restart comes last, after the result is stored, logged and published.
            if (needRestart && SelfRestart != null)
                SelfRestart();
        }

        private void executor_OnProgress(object sender, ProgressChangedEventArgs e)
        {
            // Read under the lock; progress reported after the task is cleared, or with no
            // remoting server, is dropped.
            ScheduledTask task = CurrentScheduledTask;
            if (RemotingServer == null || task == null)
                return;
            TaskProgressChangedEventArgs args = new TaskProgressChangedEventArgs();
            args.IDScheduledTask = task.IDScheduledTask;
            args.Warehouse = _infrastructure.Warehouse;
            args.Percentage = e.ProgressPercentage;
            args.MainAction = task.Name;
            args.Action = e.UserState as string;
            // Remoting failures are swallowed so a lost client cannot break the running task.
            try { RemotingServer.RaiseProgressChanged(args); }
            catch (Exception) { }
        }

        private void raiseStateChanged(ScheduledTask task)
        {
            if (RemotingServer == null)
                return;
            TaskChangedEventArgs args = new TaskChangedEventArgs();
            args.IDScheduledTask = task.IDScheduledTask;
            args.Warehouse = _infrastructure.Warehouse;
            try { RemotingServer.RaiseStateChanged(args); }
            catch (Exception) { }
            // Each state change is followed by a full form update.
            raiseFormUpdate();
        }

        private void raiseFormUpdate()
        {
            if (RemotingServer == null)
                return;
            try { RemotingServer.RaiseFormUpdate(_FormData); }
            catch (Exception) { }
        }

        private void log(string message)
        {
            // Each line is prefixed with the warehouse's ShopName so output from several workers
            // can be told apart.
            if (OnLog != null)
                OnLog(this, new LogEventArgs(_infrastructure.Warehouse.ShopName + ": " + message));
        }
    }
}
