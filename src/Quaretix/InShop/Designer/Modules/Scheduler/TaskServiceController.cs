/*
 * Connects the designer to a scheduler service over .NET Remoting and keeps polling it with a
 * Windows Forms timer. Init makes a first connection attempt and starts the timer; each tick
 * either retries the connection or checks the existing proxy. Status changes reach
 * ServiceStatusUpdated only when the new status differs from the last one. Once a proxy exists and
 * a handler is subscribed, remote task status and progress events pass through EventWrapper
 * instances into local handlers, which filter by the current warehouse before re-raising
 * TaskStatusChanged and TaskProgressChanged. StartService and StopService run an external monitor
 * program with the runas verb and shorten the poll interval so the new state is noticed quickly.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using Quaretix.InShop.Modules.Scheduler;
using System.Runtime.Remoting;
using System.IO;
using System.Runtime.Remoting.Channels;
using Quaretix.InShop.Designer.Modules;
using System.ServiceProcess;
using System.Threading;

namespace Quaretix.InShop.Designer.Modules.Scheduler
{
    /// <summary>
    /// Init must be called before the timer runs or any task event arrives, because the event
    /// handlers, CancelTask and RefreshModules all read _Infrastructure.
    /// </summary>
    public class TaskServiceController : ITaskServiceController
    {
        /// <summary>
        /// Remote proxy, where null means no working connection; every failure path resets it to
        /// null, and the timer tick treats null as a reason to reconnect.
        /// </summary>
        private ISchedulerServiceServer _service = null;
        /// <summary>
        /// New wrappers are created on each attach; the remote events point at their RaiseEvent,
        /// and their OnEvent points at this class's handlers.
        /// </summary>
        private EventWrapper _serviceEventWrapper = null;
        private EventWrapper _taskProgressEventWrapper = null;
        private System.Windows.Forms.Timer serviceTimer = null;
        private DesignerInfrastructure _Infrastructure;
        /// <summary>
        /// Set after a StartService whose monitor exit code is not one of the handled negatives,
        /// and cleared by StopService; while it is set and there is no proxy, the timer polls every
        /// second instead of every ten.
        /// </summary>
        private bool _wasStart = false;
        /// <summary>
        /// Last reported status, starting at the enum's default value, so a first report equal to
        /// that value raises no event.
        /// </summary>
        private ServiceStatusEnum _status;
        private bool eventsAttached = false;
        private System.Exception _lastError = null;
        // Mono has no Windows service lookup: elsewhere the remoting probe alone tells the state.
        private static readonly bool _windowsServices = Environment.OSVersion.Platform == PlatformID.Win32NT;

        #region Constructor and Destructors
        /// <summary>
        /// Loads remoting client settings from SchedulerClient.config beside the executable; a
        /// missing or invalid file does not stop construction, and the exception is only kept in
        /// LastError.
        /// </summary>
        public TaskServiceController ()
        {
            //Nacteni konfigurace
            string configFile = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath),
                "SchedulerClient.config");
            try
            {
                RemotingConfiguration.Configure(configFile, false);
            }
            catch (System.Exception ex)
            {
                _lastError = ex;
            }
        }

        /// <summary>
        /// Any exception is swallowed, because an exception escaping a finalizer would end the
        /// process.
        /// </summary>
        ~TaskServiceController ()
        {
            try
            {
                //pri destrukci prezentace odpojim veskery registrovane eventy(kanaly, event handlery proti smeti)
                detachServiceEvents();
                // Only the first registered channel is removed, and only when the array holds one.
                if (System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels != null &&
                    System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels.Length > 0 &&
                    System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels[0] != null)
                    System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(
                    System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels[0]);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Most recent exception recorded by the constructor, initServiceRemoting,
        /// attachServiceEvents or detachServiceEvents; it is never cleared, so it can be stale
        /// after a later success.
        /// </summary>
        public System.Exception LastError
        {
            get
            {
                return _lastError;
            }
        }
        #endregion

        #region Remote events

        private event System.EventHandler<ServiceStatusEventArgs> _ServiceStatusUpdated;
        /// <summary>
        /// Adding a handler to any of the three events tries to wire the remote events, but with no
        /// proxy yet nothing is attached here; removing a handler leaves the remote wiring in
        /// place.
        /// </summary>
        public event System.EventHandler<ServiceStatusEventArgs> ServiceStatusUpdated
        {
            add
            {
                _ServiceStatusUpdated += value;
                ensureEventsAttached();
            }
            remove
            {
                _ServiceStatusUpdated -= value;
            }
        }

        private event System.EventHandler<TaskChangedEventArgs> _TaskStatusChanged;
        public event System.EventHandler<TaskChangedEventArgs> TaskStatusChanged
        {
            add
            {
                _TaskStatusChanged += value;
                ensureEventsAttached();
            }
            remove
            {
                _TaskStatusChanged -= value;
            }
        }

        private event System.EventHandler<TaskProgressChangedEventArgs> _TaskProgressChanged;
        public event System.EventHandler<TaskProgressChangedEventArgs> TaskProgressChanged
        {
            add
            {
                _TaskProgressChanged += value;
                ensureEventsAttached();
            }
            remove
            {
                _TaskProgressChanged -= value;
            }
        }
        #endregion
        #region Public interface

        public void Init(DesignerInfrastructure infrastructure)
        {
            _Infrastructure = infrastructure;
            // The return value is ignored; the outcome is reported through the status event and
            // decides the first timer interval below.
            if (initServiceRemoting()) { };

            //pripravime si timer
            serviceTimer = new System.Windows.Forms.Timer();
            this.serviceTimer.Tick += new EventHandler(serviceTimer_Tick);
            // When connected, the first check comes after 10 s; when not connected, the first
            // retry comes after 1 s.
            if (_service != null) this.serviceTimer.Interval = 10000;
            else this.serviceTimer.Interval = 1000;
            this.serviceTimer.Enabled = true;
        }

        public ServiceStatusEnum ServiceStatus
        {
            get
            {
                return this._status;
            }
        }
        #endregion

        private void ensureEventsAttached()
        {
            if (!eventsAttached)
                attachServiceEvents();
        }

        /// <summary>
        /// The timer is disabled while the tick runs and re-enabled at the end with an interval
        /// chosen from the result.
        /// </summary>
        private void serviceTimer_Tick(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Timer).Enabled = false;
            if (_service == null)
            {
                if (initServiceRemoting())
                {
                    ensureEventsAttached();
                }
            }
            else
            {
                if (!checkServiceRemoting())
                {
                    // A failed probe may have dropped the proxy already; detach still clears the
                    // attached flag.
                    detachServiceEvents();
                    _service = null;
                }
            }
            // After a StartService, _wasStart stays true, so failed retries come one second apart
            // while the service comes up; once connected, or when no start was requested, ticks
            // are ten seconds apart.
            if (_wasStart && _service == null)
                this.serviceTimer.Interval = 1000;
            else
                (sender as System.Windows.Forms.Timer).Interval = 10000;
            (sender as System.Windows.Forms.Timer).Enabled = true;
        }

        private void detachServiceEvents()
        {
            // The flag is cleared first so that a later subscription or reconnect can attach again
            // even if unhooking below throws.
            this.eventsAttached = false;
            if (_service != null)
            {
                try
                {
                    this._serviceEventWrapper.OnEvent -= _service_TaskStatusChanged;
                    this._taskProgressEventWrapper.OnEvent -= _service_TaskProgressChanged;

                    this._service.TaskStatusChanged -= _serviceEventWrapper.RaiseEvent;
                    this._service.TaskProgressChanged -= this._taskProgressEventWrapper.RaiseEvent;
                    // When an unhook throws, _service stays non-null here; in the timer path the
                    // caller nulls it afterwards.
                    this._service = null;
                }
                catch (System.Exception ex)
                {
                    _lastError = ex;
                }
            }
        }

        /// <summary>
        /// Duplicate statuses are swallowed, e.g. two consecutive serviceNotRunning results raise
        /// one event; the field is updated before handlers run, so a handler reading ServiceStatus
        /// sees the new value.
        /// </summary>
        private void RaiseServiceStatusEvent(ServiceStatusEnum status)
        {
            if (status != this._status)
            {
                this._status = status;
                if (this._ServiceStatusUpdated != null)
                {
                    this._ServiceStatusUpdated(this, new ServiceStatusEventArgs(status));
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive match of ServiceName over all installed services; returns false
        /// when none matches.
        /// </summary>
        private bool TestServiceExist(string serviceName)
        {
            System.ServiceProcess.ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
            foreach (ServiceController currentService in services)
            {
                if (currentService.ServiceName == serviceName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when InShopScheduler is installed, running (both looked up on Windows
        /// only) and answers the probe within 200 ms. Every path raises the matching status.
        /// </summary>
        private bool initServiceRemoting()
        {
            // These flags record how far the checks got, so the catch can pick a status: a failure
            // before the lookup gives serviceNotInstalled, one before the running check gives
            // serviceNotRunning, and one after it, including a probe that threw, gives
            // serviceTimedOut.
            bool boolExists = false;
            bool boolRunning = false;
            try
            {
                //  '====TestServiceExist===
                if (_windowsServices && !TestServiceExist("InShopScheduler"))
                {
                    this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotInstalled);
                    return false;
                }

                //'=====TestServiceRunning==
                System.ServiceProcess.ServiceController svc = new System.ServiceProcess.ServiceController("InShopScheduler");
                if (svc == null)
                {
                    this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotInstalled);
                    return false;
                }
                boolExists = true;
                // Off Windows both service checks are skipped, and the code goes straight to the
                // remoting probe.
                if (!_windowsServices || svc.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    boolRunning = true;


                    // The old proxy is dropped before the new one is fetched, so a failure below
                    // leaves no stale proxy behind.
                    this._service = null;
                    // '====InitServiceRemoting===

                    Object obj = Activator.GetObject(typeof(ISchedulerServiceServer), @"tcp://localhost:2233/InshopSchedulerService.rem");
                    //namisto Activ.. pouziju getObject 
                    if (obj != null && obj is ISchedulerServiceServer)
                    {
                        // Activator.GetObject only builds a proxy and does not contact the server,
                        // so the DownloadAllPages call below is what shows the service answers.
                        this._service = obj as ISchedulerServiceServer;
                        System.Exception exWaitThread = null;
                        // The call runs on its own thread so the UI thread waits at most 200 ms;
                        // an exception thrown there is captured and rethrown here, which lands in
                        // the catch as serviceTimedOut.
                        Thread waitThread = new Thread(delegate()
                        {
                            try
                            {
                                _service.DownloadAllPages();
                            }
                            catch (System.Exception e)
                            {
                                exWaitThread = e;
                            }

                        });
                        waitThread.Start();

                        if (waitThread.Join(200))
                        {
                            if (exWaitThread != null)
                            {
                                //throw old exception
                                throw exWaitThread;
                            }
                        }
                        else
                        {
                            // A probe still running after 200 ms is aborted and reported as a
                            // timeout.
                            waitThread.Abort();

                            this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceTimedOut);
                            _service = null;
                            return false;
                        }
                    }

                    if (_service != null)
                    {
                        this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceRunning);
                    }
                    // The proxy is null here when the returned object is not an
                    // ISchedulerServiceServer; false is then returned with no status change.
                    return _service != null;
                }
                // Reached on Windows only, when the service is installed but not in the Running
                // state, e.g. Stopped or StartPending.
                this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotRunning);
                return false;
            }
            catch (System.Exception ex)
            {
                _lastError = ex;
                if (!boolExists)
                    this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotInstalled);
                else if (!boolRunning)
                    this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotRunning);
                else
                {
                    this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceTimedOut);
                }
                _service = null;
                return false;
            }
        }

        /// <summary>
        /// Acts only when a proxy exists, and the flag is set only after all four subscriptions
        /// succeed; a remote subscription that throws drops the proxy and reports serviceTimedOut,
        /// so the next tick tries a full reconnect.
        /// </summary>
        private void attachServiceEvents()
        {
            if (_service != null)
            {
                try
                {
                    // The previous wrappers are unhooked from the local handlers, so an earlier
                    // wiring no longer reaches them.
                    if (_serviceEventWrapper != null)
                        this._serviceEventWrapper.OnEvent -= _service_TaskStatusChanged;
                }
                catch { }
                try
                {
                    if (_taskProgressEventWrapper != null)
                        this._taskProgressEventWrapper.OnEvent -= _service_TaskProgressChanged;
                }
                catch { }
                try
                {
                    _serviceEventWrapper = new EventWrapper();
                    _taskProgressEventWrapper = new EventWrapper();

                    this._service.TaskStatusChanged += _serviceEventWrapper.RaiseEvent;
                    this._serviceEventWrapper.OnEvent += _service_TaskStatusChanged;

                    this._service.TaskProgressChanged += this._taskProgressEventWrapper.RaiseEvent;
                    this._taskProgressEventWrapper.OnEvent += _service_TaskProgressChanged;

                    this.eventsAttached = true;
                }
                catch (System.Exception ex)
                {
                    this._service = null;
                    _lastError = ex;
                    this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceTimedOut);
                }
            }
        }

        /// <summary>
        /// provede kontrolu stavu serveru
        /// </summary>
        /// <returns></returns>
        private bool checkServiceRemoting()
        {
            // On Windows a running service only gets a fresh proxy, with no probe call and no
            // serviceRunning report; this lighter check relies on the service state alone.
            try
            {
                // Without the service lookup only the probe tells that the service still answers.
                if (!_windowsServices)
                    return initServiceRemoting();
                // Reading Status on a ServiceController for a name that is not installed throws,
                // which ends in the catch as serviceNotInstalled.
                ServiceController svc = new ServiceController("InShopScheduler");
                if (svc == null)
                {
                    this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotInstalled);
                    return false;
                }

                if (svc.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    // The proxy is replaced on every successful check.
                    this._service = Activator.GetObject(typeof(ISchedulerServiceServer), @"tcp://localhost:2233/InshopSchedulerService.rem") as ISchedulerServiceServer;
                    if (_service != null)
                    {
                        return true;
                    }
                    this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotRunning);
                    return false;
                }
                else
                {
                    this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotRunning);
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception counts as not installed here, and unlike the other catches, the
                // error is not kept in LastError.
                this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotInstalled);
                _service = null;
                return false;
            }
        }

        #region Invokery
        /// <summary>
        /// Runs InshopSchedulerMonitor.exe with the runas verb, so Windows asks for elevation, and
        /// blocks until the program exits; the timer cannot tick meanwhile because the UI thread is
        /// blocked.
        /// </summary>
        private void sService (bool start)
        {

            Process p = new Process();
            p.StartInfo.FileName = "InshopSchedulerMonitor.exe";
            p.StartInfo.Arguments = start ? "start InShopScheduler" : "stop InShopScheduler";
            p.StartInfo.Verb = "runas";

            this.serviceTimer.Enabled = true;

            p.Start();
            p.WaitForExit();

            // Exit codes -1, -3 and -4 return with nothing changed, and -2 reports
            // serviceNotInstalled; any other code, negative or not, continues as a success.
            if (p.ExitCode < 0)
            {
                switch (p.ExitCode)
                {
                    case -1:
                        return;
                    case -2:
                        this.RaiseServiceStatusEvent(ServiceStatusEnum.serviceNotInstalled);
                        return;
                    case -3:
                        return;
                    case -4:
                        return;
                }
            }
            // A successful start arms one-second polling until the proxy connects; see
            // serviceTimer_Tick.
            if (start)
                _wasStart = true;
            this.serviceTimer.Interval = 1000;
        }

        public void StartService()
        {
            this.sService(true);
        }

        public void StopService()
        {
            this.sService(false);
            // Cleared after the monitor returns, so the next tick goes back to ten-second polling.
            _wasStart = false;
        }

        #endregion


        /// <summary>
        /// Silently ignored while disconnected.
        /// </summary>
        public void CancelTask(int IDScheduledTask)
        {
            if (_service != null)
                _service.CancelTask(IDScheduledTask, _Infrastructure.WarehouseInfo);
        }

        /// <summary>
        /// Events for other warehouses are ignored; for a match, subscribers get the original
        /// sender, and then the task is reloaded from the business core to decide which modules to
        /// refresh.
        /// </summary>
        private void _service_TaskStatusChanged(object sender, EventArgs e)
        {
            TaskChangedEventArgs ea = (e) as TaskChangedEventArgs;
            if (ea.Warehouse.WarehouseIndex == this._Infrastructure.WarehouseIndex)
            {
                if (this._TaskStatusChanged != null)
                {
                    this._TaskStatusChanged(sender, ea);
                }
                ScheduledTask task = new ScheduledTask(_Infrastructure.BusinessCore, ea.IDScheduledTask);
                this.RefreshModules(task);
            }
        }

        private void RefreshModules(ScheduledTask scheduledTask)
        {
            // The ident match is case-insensitive; e.g. a REFRESHORDERS task that is no longer
            // EXECUTING and has Num1 = 1 refreshes all three modules, while Num1 = 0 or a task
            // still EXECUTING refreshes only the last one.
            if (scheduledTask.TaskIdent.ToLower() == "refreshorders")
            {
                if (scheduledTask.TaskState != Quaretix.InShop.Modules.Scheduler.TaskStateEnum.EXECUTING)
                {
                    if (scheduledTask.TaskBase.Num1 == 1 || scheduledTask.TaskBase.Num1 == Int32.MinValue) // V Num1 nepř. info o tom, v jakém režimu běžel proces
                    {
                        this._Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(
                            new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}"), false, "Refresh");
                        this._Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(
                            new Guid("{7B5C485D-35E2-437b-96D9-74874800D58E}"), false, "Refresh");
                    }
                }
            }
            // Runs for every task status change of the current warehouse.
            this._Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(
                new Guid("{1D518A66-CD77-405d-97EE-C0621487B444}"), false, "Refresh");
        }

        /// <summary>
        /// Progress is matched by Equals on the whole warehouse info rather than by WarehouseIndex
        /// as for status changes, and nothing is forwarded when there are no subscribers.
        /// </summary>
        private void _service_TaskProgressChanged(object sender, EventArgs e)
        {
            TaskProgressChangedEventArgs ea = (e) as TaskProgressChangedEventArgs;
            if (this._TaskProgressChanged != null && ea.Warehouse.Equals(this._Infrastructure.WarehouseInfo))
                this._TaskProgressChanged(sender, ea);
        }
    }
}
