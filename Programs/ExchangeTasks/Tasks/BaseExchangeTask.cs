/*
 * Gives scheduler tasks a shared run frame. Run clears the message, exception and stop flag, calls
 * the subclass's RunTask, and turns any exception it throws into an Exception result carrying that
 * exception's message. Subclasses call reportProgress, getText and isStopping while they work.
 * Exchange-based tasks build a MainExchanger with createExchanger and pass it to runExchanger,
 * which blocks until the exchanger raises onExchangeCompleted and then maps its ResultData to a
 * TaskRunResultEnum. Stop may come from another thread: under lock(this) it sets the flag and
 * cancels whatever exchanger runExchanger has registered. The exchanger helpers read
 * Infrastructure without a null check, so Init must run before them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Společný základ vykonavatelů úloh modulu ExchangeTasks: výsledek posledního běhu (Message,
    /// LastException, LastPhase, ResultContext), infrastruktura, přerušení a průběh. Datové výměny
    /// běží přes MainExchanger přihlášený ke skladu úlohy pod uživatelem plánovače.
    /// </summary>
    public abstract class BaseExchangeTask : ITask
    {
        /// <summary>
        /// Protected so subclasses can set them directly; Run resets both at the start of every
        /// run, but ResultContext and LastPhase carry over.
        /// </summary>
        protected string _message;
        protected Exception _lastException;
        /// <summary>
        /// Set by reportProgress when it gets a non-null action, and by getResult from
        /// ResultData.Phase.
        /// </summary>
        private string _lastPhase;
        private string _resultContext;
        private TaskInfrastructure _infrastructure;
        /// <summary>
        /// Guarded by lock(this). Run clears it, Stop sets it, and subclasses read it through
        /// isStopping.
        /// </summary>
        private bool _stopping = false;
        private EventHandler<ProgressChangedEventArgs> _onProgress;
        /// <summary>
        /// Non-null only while runExchanger waits for an exchange to finish, so Stop knows which
        /// exchanger to cancel.
        /// </summary>
        private MainExchanger _runningExchanger;

        protected TaskInfrastructure Infrastructure
        {
            get { return _infrastructure; }
        }

        /// <summary>
        /// Subclasses poll this between steps. The lock ensures a Stop made on another thread is
        /// seen.
        /// </summary>
        protected bool isStopping()
        {
            lock (this)
            {
                return _stopping;
            }
        }

        /// <summary>
        /// Text z tabulky "ScheduledTasks", bez překladu def.
        /// </summary>
        protected string getText(string key, string def)
        {
            // Falls back to def when Init has not supplied a language manager, and also when the
            // lookup returns null or an empty string.
            if (_infrastructure == null || _infrastructure.LanguageManager == null) return def;
            string retVal = _infrastructure.LanguageManager.GetString("ScheduledTasks", key);
            if (string.IsNullOrEmpty(retVal)) return def;
            return retVal;
        }

        protected void reportProgress(int percent, string action)
        {
            // A null action keeps the previous phase, so a call such as reportProgress(100, null)
            // changes only the percentage.
            if (action != null)
                _lastPhase = action;
            // The delegate is copied to a local so that a listener unsubscribing between the null
            // check and the call cannot cause a null invocation.
            EventHandler<ProgressChangedEventArgs> handler = _onProgress;
            if (handler != null)
            {
                // Exceptions from progress listeners are swallowed so that they cannot end the
                // task.
                try
                {
                    handler(this, new ProgressChangedEventArgs(percent, action));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Implementations return the outcome and may set _message or _lastException; Run catches
        /// anything they throw.
        /// </summary>
        protected abstract TaskRunResultEnum RunTask(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask);

        #region ITask Members

        public string Message
        {
            get { return _message; }
        }

        public Exception LastException
        {
            get { return _lastException; }
        }

        public string LastPhase
        {
            get { return _lastPhase; }
            set { _lastPhase = value; }
        }

        public string ResultContext
        {
            get { return _resultContext; }
            set { _resultContext = value; }
        }

        /// <summary>
        /// Only stores the infrastructure and always reports success.
        /// </summary>
        public bool Init(TaskInfrastructure infrastructure)
        {
            _infrastructure = infrastructure;
            return true;
        }

        public TaskRunResultEnum Run(string taskName, TaskBase task)
        {
            // Without scheduler context, RunID is 0 and no scheduled task is passed, so
            // createExchanger leaves IDScheduledTask unset.
            return Run(taskName, task, 0, null);
        }

        public TaskRunResultEnum Run(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask)
        {
            _message = null;
            _lastException = null;
            lock (this)
            {
                // Clearing the flag here means a Stop issued before this Run starts has no effect
                // on it.
                _stopping = false;
            }
            try
            {
                return RunTask(taskName, task, RunID, scheduledTask);
            }
            catch (Exception exc)
            {
                // Any exception escaping RunTask becomes an Exception result; the exception and
                // its message stay available through LastException and Message.
                _lastException = exc;
                _message = exc.Message;
                return TaskRunResultEnum.Exception;
            }
        }

        public void Stop()
        {
            MainExchanger exchanger;
            lock (this)
            {
                // The flag is set and the exchanger read in one locked block. CancelAsyncOperation
                // is then called outside the lock.
                _stopping = true;
                exchanger = _runningExchanger;
            }
            if (exchanger != null)
                exchanger.CancelAsyncOperation();
        }

        public event EventHandler<ProgressChangedEventArgs> OnProgress
        {
            // Subscriptions go into _onProgress, which reportProgress copies before raising it.
            add { _onProgress += value; }
            remove { _onProgress -= value; }
        }

        #endregion

        #region MainExchanger

        /// <summary>
        /// Konfigurace, ze které plánovač načetl sklady.
        /// </summary>
        protected string getConfigPath()
        {
            // For example, a DesignerPaths.Config of C:\D gives C:\D\Config\config.xml.
            return Path.Combine(Infrastructure.DesignerPaths.Config, @"Config\config.xml");
        }

        /// <summary>
        /// Složka protokolů výměn se serverem (ExchangeTasksModule.ShowTaskRunResult je tam hledá).
        /// </summary>
        protected static string getProtocolFolder()
        {
            // Resolves under the current user's Documents folder. The folder may not exist yet;
            // the callers create it.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "InShop4\\Datové výměny");
        }

        /// <summary>
        /// Výměnník přihlášený ke skladu úlohy; běh je v protokolu označen jako spuštěný plánovačem.
        /// </summary>
        protected MainExchanger createExchanger(EnumExchangeMethod method, int RunID, ScheduledTask scheduledTask)
        {
            // Logs in to the task's warehouse, passing its id as a string, with the scheduler
            // user's name and password.
            MainExchanger exchanger = new MainExchanger(getConfigPath(), Infrastructure.WarehouseId.ToString(),
                Infrastructure.UserName, Infrastructure.Password, method);
            ExchangeInvokeInfo invokeInfo = new ExchangeInvokeInfo();
            invokeInfo.InvokeType = EnumExchangeInvokeType.Scheduler;
            invokeInfo.IDRun = RunID;
            // Set only when a scheduled task is given; plain Run calls leave it unset.
            if (scheduledTask != null)
                invokeInfo.IDScheduledTask = scheduledTask.IDScheduledTask;
            exchanger.InvokeInfo = invokeInfo;
            return exchanger;
        }

        /// <summary>
        /// Spustí výměnu (start volá metodu výměnníku) a čeká na její dokončení; průběh hlásí
        /// podle akcí výměny, jejichž jména překládá ExchangeTasksModule.translateTaskAction.
        /// </summary>
        protected TaskRunResultEnum runExchanger(MainExchanger exchanger, ThreadStart start)
        {
            ResultData resultData = null;
            ManualResetEvent finished = new ManualResetEvent(false);
            // actionNames maps each generated guid to its action name. actionOrder keeps the order
            // in which actions were announced, and that order drives the percentage.
            Dictionary<Guid, string> actionNames = new Dictionary<Guid, string>();
            List<Guid> actionOrder = new List<Guid>();
            // The exchanger announces action names and gets one new guid back for each. Later
            // announcements are appended to the same list.
            exchanger.OnBeforeAction += delegate(string[] actions, out Guid[] guids)
            {
                guids = new Guid[actions.Length];
                for (int i = 0; i < actions.Length; i++)
                {
                    guids[i] = Guid.NewGuid();
                    actionNames[guids[i]] = actions[i];
                    actionOrder.Add(guids[i]);
                }
            };
            exchanger.OnInitAction += delegate(MainExchanger.InitActionArgs args)
            {
                string name;
                if (actionNames.TryGetValue(args.GuidAction, out name))
                    reportProgress(actionOrder.Count > 0 ? actionOrder.IndexOf(args.GuidAction) * 100 / actionOrder.Count : 0, name.ToUpper());
            };
            // Stores the data first, then signals, so the waiting thread reads resultData only
            // after it is set.
            exchanger.onExchangeCompleted += delegate(ResultData data)
            {
                resultData = data;
                finished.Set();
            };
            // The exchanger is registered before the stop check. A Stop arriving at any point is
            // then caught either by that check or by cancelling the exchanger.
            lock (this)
            {
                _runningExchanger = exchanger;
            }
            try
            {
                // Returns without starting the exchange; the finally block still unregisters the
                // exchanger.
                if (isStopping())
                    return TaskRunResultEnum.Cancelled;
                start();
                // There is no timeout: the wait ends only when onExchangeCompleted sets the event.
                finished.WaitOne();
            }
            finally
            {
                lock (this)
                {
                    // Unregistering keeps a later Stop from cancelling an exchanger that has
                    // already finished.
                    _runningExchanger = null;
                }
            }
            reportProgress(100, null);
            return getResult(resultData);
        }

        private TaskRunResultEnum getResult(ResultData resultData)
        {
            // Reached when completion delivered no data; this becomes Failed with a fixed message.
            if (resultData == null)
            {
                _message = "Exchange finished without result";
                return TaskRunResultEnum.Failed;
            }
            if (!string.IsNullOrEmpty(resultData.Phase))
                LastPhase = resultData.Phase;
            // The error is recorded whatever Result says, so a Warning outcome can still carry a
            // message.
            if (resultData.Error != null)
            {
                _lastException = resultData.Error;
                _message = resultData.Error.Message;
            }
            // OK maps to Success, Warning to WithErrors and Cancel to Cancelled. Any other state
            // maps to Failed.
            switch (resultData.Result)
            {
                case EnumFinishState.OK:
                    return TaskRunResultEnum.Success;
                case EnumFinishState.Warning:
                    return TaskRunResultEnum.WithErrors;
                case EnumFinishState.Cancel:
                    return TaskRunResultEnum.Cancelled;
                default:
                    return TaskRunResultEnum.Failed;
            }
        }

        #endregion
    }
}
