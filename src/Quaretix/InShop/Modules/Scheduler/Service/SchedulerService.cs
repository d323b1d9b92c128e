/*
 * Runs as a Windows service, or under mono-service, that finds the warehouses listed in config.xml
 * whose database holds the scheduled-task table, builds a TaskInfrastructure for each, and gives
 * each one its own background SchedulerThreadWorker thread. OnStart publishes a remoting object
 * and then runs loadInfrastructures, InitThreads and DoMainLoop on a BackgroundWorker. The main
 * loop ticks every 500 ms, clears old application logs once a day, and now and then looks for new
 * warehouses; when it finds one, it restarts the service through an installer executable. OnStop
 * sets a stopping flag that is shared under the log lock, stops the workers, joins their threads
 * within one 15-second budget and waits for the main loop to end. All logging appends to a text
 * file next to the executable, and a static lock keeps writes from interleaving.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.Designer.Exceptions;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Scheduler;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.FilesRemoving;
using Quaretix.InShop.Designer.DesignerUtilities;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using System.Configuration;
using Quaretix.InShop.Modules.Scheduler;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;

namespace Quaretix.InShop.Modules.Scheduler.Service
{
    public class SchedulerService : ServiceBase
    {
        /// <summary>
        /// SelfRestart refuses to restart unless this executable sits beside the running program,
        /// and RestartDoWork launches it with silent restart arguments.
        /// </summary>
        private const String SERVICE_INSTALLER_FILE_NAME = "InshopSchedulerInstaller.exe";

        /// <summary>
        /// The path is static so the static LogMessage overloads can use it, and each write appends
        /// to this single file in the base directory.
        /// </summary>
        static String _logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InshopSchedulerService.log");
        /// <summary>
        /// Keeps log writes from different threads apart and also guards reads and writes of
        /// _stopping.
        /// </summary>
        static Object _logLocker = new Object();
        /// <summary>
        /// Makes the check and set of _restarting in SelfRestart atomic, so concurrent callers
        /// start at most one restart thread.
        /// </summary>
        static Object _restartLocker = new Object();
        /// <summary>
        /// Gets one entry per warehouse that passes login and the table check, and InitThreads
        /// starts one thread per entry. CheckNewWarehouses compares candidates against this list by
        /// shop name, database and server. An empty list makes DoMainLoop use the shorter 10-minute
        /// polling interval.
        /// </summary>
        private List<TaskInfrastructure> _InfrastructureList = new List<TaskInfrastructure>();

        /// <summary>
        /// Holds the value of the "wh=" start argument. When it is non-empty, only the warehouse
        /// whose SectionID text equals it is loaded or treated as new; null or empty means all
        /// warehouses.
        /// </summary>
        private String _selectedWarehouse;
        /// <summary>
        /// Filled by InitThreads next to _workers. OnStop and RestartDoWork join these threads; the
        /// list stays null until InitThreads runs.
        /// </summary>
        private System.Collections.Generic.List<System.Threading.Thread> _warehouseThreads;
        /// <summary>
        /// Holds one worker per started thread. It is used for stopping, for remote cancel requests
        /// and by DownloadAllPages, and it is null before InitThreads.
        /// </summary>
        private System.Collections.Generic.List<SchedulerThreadWorker> _workers;

        /// <summary>
        /// Runs initialization and the main loop off the service-control thread. RunWorkerCompleted
        /// sets it to null, which ends the waiting loop in OnStop.
        /// </summary>
        private BackgroundWorker _mainThreadWorker = null;

        /// <summary>
        /// Stays null when remoting is turned off in config or fails before the object is created.
        /// Each worker gets this same reference.
        /// </summary>
        private ISchedulerServiceServer _remotingServer;

        /// <summary>
        /// The sequential int fields follow the Win32 SERVICE_STATUS layout, so the struct can be
        /// passed by ref to SetServiceStatus.
        /// </summary>
        internal struct SERVICE_STATUS
        {
            public int serviceType;
            public int currentState;
            public int controlsAccepted;
            public int win32ExitCode;
            public int serviceSpecificExitCode;
            public int checkPoint;
            public int waitHint;
        }
        /// <summary>
        /// The values are the Win32 current-state codes that SetStatus writes into currentState.
        /// </summary>
        internal enum ServiceState
        {
            SERVICE_STOPPED = 0x00000001,
            SERVICE_START_PENDING = 0x00000002,
            SERVICE_STOP_PENDING = 0x00000003,
            SERVICE_RUNNING = 0x00000004,
            SERVICE_CONTINUE_PENDING = 0x00000005,
            SERVICE_PAUSE_PENDING = 0x00000006,
            SERVICE_PAUSED = 0x00000007,
        }
        /// <summary>
        /// These are Win32 service type and accepted-control flags; SetStatus ORs the two accept
        /// flags together.
        /// </summary>
        internal const int SERVICE_WIN32_OWN_PROCESS = 0x00000010;
        internal const int SERVICE_ACCEPT_STOP = 0x1;
        internal const int SERVICE_ACCEPT_SHUTDOWN = 0x00000004;
        internal const int SERVICE_INTERACTIVE_PROCESS = 0x00000100; // For service to interact with user
        /// <summary>
        /// Reports status straight to the service control manager with the handle from
        /// ServiceBase.ServiceHandle.
        /// </summary>
        [DllImport("ADVAPI32.DLL")]
        private static extern bool SetServiceStatus(IntPtr hServiceStatus, ref SERVICE_STATUS lpServiceStatus);
        /// <summary>
        /// SetStatus reuses and fully rewrites this struct on every call.
        /// </summary>
        private SERVICE_STATUS myServiceStatus;

        /// <summary>
        /// Writes the context, the exception message and the stack trace as one time-stamped entry
        /// through LogMessage.
        /// </summary>
        private void LogError(String context, Exception error)
        {
            String msg = "ERROR in " + context + ": " + error.Message + "\n" + error.StackTrace;
            LogMessage(msg);
        }

        private static void LogMessage(String msg)
        {
            LogMessage(msg, true);
        }
        /// <summary>
        /// Opens the file in append mode for each message and disposes it at once, so no handle
        /// stays open between writes. The lock keeps messages forwarded from worker threads by
        /// worker_OnLog from mixing.
        /// </summary>
        private static void LogMessage(String msg, Boolean withTime)
        {
            // nemusi se loggovat prizan logu
            if (!String.IsNullOrEmpty(_logFile))
                lock (_logLocker)
                {
                    using (StreamWriter sw = new StreamWriter(_logFile, true))
                    {
                        String message = String.Empty;
                        if (withTime)
                            message += DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " - ";
                        message += msg;
                        sw.WriteLine(message);
                    }
                }
        }

        /// <summary>
        /// Writes only after "debug=1" or "debugrun=1" turned on _debugEnabled in the constructor,
        /// or "debug=1" did so in OnStart.
        /// </summary>
        private void DebugMessage(String msg)
        {
            if (_debugEnabled)
                LogMessage(msg);
        }
        private bool _debugEnabled = false;

        /// <summary>
        /// Set once by OnStop under _logLocker. It is read through IsStopping by the main loop, the
        /// warehouse-loading loops and the restart thread.
        /// </summary>
        private bool _stopping = false;
        private bool IsStopping()
        {
            // Taking the same lock as the writer in OnStop makes the flag change visible across
            // threads.
            lock (_logLocker)
            {
                return _stopping;
            }
        }

        /// <summary>
        /// SelfRestart sets this once it has created the restart thread, and the shown code never
        /// clears it, so later restart requests return at once.
        /// </summary>
        private bool _restarting = false;
        private Thread _restartingThread = null;

        /// <summary>
        /// Holds the latest tray-bubble event from a worker; DoMainLoop throws it away on its next
        /// tick.
        /// </summary>
        private TrayBubleEventArgs _trayBubbleParams = null;

        /// <summary>
        /// Builds the config path from the base directory with a trailing bin folder removed. For
        /// example, "C:\App\bin\" minus its last 5 characters gives "C:\App", and "C:\App\bin"
        /// minus 4 also gives "C:\App". Both checks test the original base directory, so at most
        /// one of them cuts the path.
        /// </summary>
        private ConfigManager loadConfigManagerFromFile()
        {
            String tempPath = AppDomain.CurrentDomain.BaseDirectory;

            LogMessage("  tempPath=" + tempPath);
            if (AppDomain.CurrentDomain.BaseDirectory.EndsWith(Path.DirectorySeparatorChar + "Bin") || AppDomain.CurrentDomain.BaseDirectory.EndsWith(Path.DirectorySeparatorChar + "bin"))
                tempPath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.Length - 4);
            if (AppDomain.CurrentDomain.BaseDirectory.EndsWith(Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar) || AppDomain.CurrentDomain.BaseDirectory.EndsWith(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar))
                tempPath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.Length - 5);
            LogMessage(tempPath);
            // The relative part uses a backslash, so the resulting path carries that separator as
            // written.
            String configFileName = Path.Combine(tempPath, @"Config\config.xml");
            LogMessage("  Adresa konfigu je " + configFileName);
            ConfigManager configManager = new ConfigManager();
            configManager.LoadConfig(configFileName);
            LogMessage("  Config.xml nacten");
            return configManager;
        }

        /// <summary>
        /// The login must come first, because LoginToWarehouse creates the DBEngine that
        /// isTaskSupportInstalled queries. The literal password goes to LoginToWarehouse, which
        /// uses its fallbacks only when the argument is null or empty.
        /// </summary>
        private Boolean isTaskSupportInWarehouse(TaskInfrastructure taskInfrastructure, FullWarehouseInfo wi)
        {
            String password = "<password>";

            if (!LoginToWarehouse(password, taskInfrastructure, wi))
                return false;
            if (isTaskSupportInstalled(taskInfrastructure))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Walks the first CSCount entries of the warehouse list, creates and logs into an
        /// infrastructure for each, and keeps those with the task table. It returns false when
        /// stopping is requested or when anything throws, and true otherwise, even if no warehouse
        /// qualified.
        /// </summary>
        private bool loadInfrastructures(String selectedWareHouse)
        {
            // Sets the current directory to the executable folder so that relative paths used
            // later resolve there.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            LogMessage("loading infrastructures");
            try
            {
                ConfigManager configManager = loadConfigManagerFromFile();
                int csCount = -1;
                // If CSCount is missing or not a number, TryParse writes 0, so the loop does not
                // run and no warehouse is loaded.
                int.TryParse(configManager.ReadValue("Shop.DatabaseLayer.Config", "CSCount"), out csCount);
                List<FullWarehouseInfo> warehouseInfos = loadWarehouses(configManager);
                // The loop indexes the list by position; if CSCount is larger than the number of
                // warehouses read, the index throws and the catch below returns false.
                for (int i = 0; i <= csCount - 1; i++)
                {
                    // Checked before each warehouse so OnStop does not have to wait for the
                    // remaining logins.
                    if (IsStopping())
                    {
                        LogMessage("loading infrastructures is cancelled");
                        return false;
                    }
                    FullWarehouseInfo wi = warehouseInfos[i];
                    // A "wh=" filter skips every warehouse whose SectionID text differs; for
                    // example, with "wh=2" only SectionID 2 is tried.
                    if (!String.IsNullOrEmpty(selectedWareHouse) && selectedWareHouse != wi.SectionID.ToString())
                        continue;

                    TaskInfrastructure taskInfra = CreateInfrastructure();
                    taskInfra.WarehouseId = wi.SectionID;
                    taskInfra.Warehouse = new WarehouseInfo(wi.SectionID, wi.DBServerName, wi.DatabaseName, wi.WarehouseName);

                    // Warehouses that fail login or lack the table are skipped; login failures
                    // were already logged inside LoginToWarehouse.
                    if (!isTaskSupportInWarehouse(taskInfra, wi))
                        continue;

                    LogMessage("  ADDING WAREHOUSE: " + wi.SectionID.ToString() + " - " + wi.WarehouseName);
                    // The session account ID must be set before LoadConfig, which reads the
                    // per-account SQL settings.
                    taskInfra.SQLConfig.AccountID = taskInfra.Session.IDAccount;
                    taskInfra.SQLConfig.LoadConfig();
                    // This static provider is overwritten for each warehouse added, so after the
                    // loop it holds the SQL config of the last one.
                    Quaretix.InShop.DatabaseLayer.DBEngine.SqlSettingsProvider.SqlConfig = taskInfra.SQLConfig;
                    _InfrastructureList.Add(taskInfra);
                }
                LogMessage("Loaded " + _InfrastructureList.Count.ToString() + " warehouses with task support");
                return true;
            }
            catch (Exception exc)
            {
                LogMessage("Error loading infrastructures: " + exc.Message);
                LogError("loading infrastructures", exc);
                return false;
            }
        }

        /// <summary>
        /// The query returns 1 when a user table named SCHED_ScheduledTask exists and 0 otherwise.
        /// The cast expects an int, and a null scalar counts as not installed.
        /// </summary>
        private Boolean isTaskSupportInstalled(TaskInfrastructure taskInfrastructure)
        {
            String sql = "if exists(SELECT name FROM sysobjects WHERE (type = 'U' )and(name=  'SCHED_ScheduledTask')) select 1 else select 0";
            Object result = taskInfrastructure.DBEngine.ExecuteScalar(System.Data.CommandType.Text, sql);
            if (result == null)
                return false;
            return (int)result > 0;
        }

        /// <summary>
        /// Returns true for any infrastructure passed in.
        /// </summary>
        private static Boolean checkingTasks(TaskInfrastructure taskInfrastructure)
        {
            return true;
        }

        /// <summary>
        /// Logs a start banner, sets the service name, sets up secure communication and reads the
        /// "wh", "debug" and "debugrun" arguments. With "debugrun=1" it runs the whole service
        /// pipeline inside the constructor, so the constructor returns only after the main loop
        /// stops.
        /// </summary>
        public SchedulerService(String[] args)
        {
            // zapsat startovaci hlaseni do logu
            LogMessage("---------------------------------------------------------------------------------------");
            LogMessage("Starting service...");

            InitializeComponent();

            // Vypis argument
            if (args != null && args.Length > 0)
            {
                LogMessage("... with params: " + String.Join(" ", args));
            }

            // Runs before any warehouse login or remoting setup in this constructor.
            SecureCommunicationManager.Init();

            _selectedWarehouse = getParam("wh", args);
            if (getParam("debug", args) == "1")
            {
                LogMessage("... debug mode enabled");
                _debugEnabled = true;
            }
            if (getParam("debugrun", args) == "1")
            {
                LogMessage("... debug mode enabled");
                _debugEnabled = true;
                initRemoting();
                loadInfrastructures(_selectedWarehouse);
                // InitThreads returns false when no thread started, including when no warehouse
                // was loaded, so in that case the debug run skips the main loop.
                if (InitThreads())
                {
                    LogMessage("DebugRun: running main loop");
                    DoMainLoop();
                    LogMessage("DebugRung: Main loop finished");
                }
            }
        }

        /// <summary>
        /// Returns each worker's _FormData in worker order; before InitThreads has run, the list is
        /// empty.
        /// </summary>
        public List<FormDataEventArgs> DownloadAllPages()
        {
            List<FormDataEventArgs> args = new List<FormDataEventArgs>();

            if (_workers != null)
                foreach (SchedulerThreadWorker worker in _workers)
                {
                    FormDataEventArgs arg = worker._FormData;
                    args.Add(arg);
                }

            return args;
        }

        /// <summary>
        /// Asks the Windows service control manager for 60 more seconds of start time, then hands
        /// the slow warehouse loading to a BackgroundWorker, so OnStart returns quickly while the
        /// status stays START_PENDING until that worker reports RUNNING or STOPPED.
        /// </summary>
        protected override void OnStart(String[] args)
        {
            // Windows service control manager only; under mono-service the host keeps the status itself
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                RequestAdditionalTime(60000);
            // Vypis argument
            if (args != null && args.Length > 0)
            {
                LogMessage("... with params: " + String.Join(" ", args));
            }

            if (getParam("debug", args) == "1")
            {
                LogMessage("... debug mode enabled");
                _debugEnabled = true;
            }

            SetStatus(ServiceState.SERVICE_START_PENDING);

            // Remoting must be set up before InitThreads, which hands _remotingServer to every
            // worker.
            initRemoting();

            // Ted je potreba spustit main thread.
            _mainThreadWorker = new BackgroundWorker();
            _mainThreadWorker.DoWork += new DoWorkEventHandler(initWorker_DoWork);
            _mainThreadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(initWorker_RunWorkerCompleted);
            // RunWorkerAsync runs initWorker_DoWork on a pool thread; the completion handler fires
            // only after DoMainLoop returns.
            _mainThreadWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Does nothing off Windows NT. On Windows it reports the given state with a 60-second wait
        /// hint and checkpoint 0, and it rewrites every field on each call.
        /// </summary>
        private void SetStatus(ServiceState status)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            IntPtr hServiceStatusHandle = this.ServiceHandle;
            this.myServiceStatus.currentState = (int)status;
            this.myServiceStatus.serviceType = SERVICE_INTERACTIVE_PROCESS;
            this.myServiceStatus.controlsAccepted = SERVICE_ACCEPT_SHUTDOWN | SERVICE_ACCEPT_STOP;
            this.myServiceStatus.checkPoint = 0;
            this.myServiceStatus.serviceSpecificExitCode = 0;
            this.myServiceStatus.waitHint = 60000;
            this.myServiceStatus.win32ExitCode = 0;
            SetServiceStatus(hServiceStatusHandle, ref this.myServiceStatus);
        }

        /// <summary>
        /// Reads the RemotingEnabled app setting and, unless it disables remoting, loads channel
        /// settings from SchedulerService.config, creates the remoting object and publishes it. Any
        /// failure is logged and the service carries on.
        /// </summary>
        private void initRemoting()
        {
            try
            {
                Boolean remotingEnabled = true;
                try
                {
                    Object remotingEnabledConfig = System.Configuration.ConfigurationSettings.AppSettings["RemotingEnabled"];
                    // A missing key leaves remoting on. A string value enables it only if it is
                    // "1" or "true" in any letter case, so any other text turns it off. An error
                    // while reading is logged and remoting stays on.
                    if (remotingEnabledConfig != null)
                    {
                        if (remotingEnabledConfig is Boolean) remotingEnabled = (Boolean)remotingEnabledConfig;
                        else
                            if (remotingEnabledConfig is String) remotingEnabled = remotingEnabledConfig.ToString() == "1" || remotingEnabledConfig.ToString().ToLower() == "true";
                        if (!remotingEnabled)
                        {
                            LogMessage("Remoting disabled by config.");
                            return;
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    LogError("reading Configuration - RemotingEnabled", exc);
                }
                // The configuration file name is relative, so the current directory has to point
                // at the executable folder first.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                System.Runtime.Remoting.RemotingConfiguration.Configure("SchedulerService.config", false);
                DebugMessage("creating instance of remoting object");

                _remotingServer = new ServiceRemotingObject(this);

                (_remotingServer as ServiceRemotingObject).TaskCancelRequested += new EventHandler<TaskChangedEventArgs>(SchedulerService_TaskCancelRequested);
                
                // Publishes the existing instance under a well-known URI, so every remote client
                // talks to this one object.
                ObjRef o = RemotingServices.Marshal(_remotingServer as ServiceRemotingObject, "InshopSchedulerService.rem");

                LogMessage("Remoting initialized on port 2233 with name InshopSchedulerService.rem");
            }
            catch (System.Exception exc)
            {
                LogError("InitRemoting", exc);
            }
        }

        /// <summary>
        /// Finds the first worker whose WarehouseId equals the event's WarehouseIndex. It stops
        /// that worker's task only if the task ID matches the running one, and the loop ends at the
        /// first warehouse match either way.
        /// </summary>
        void SchedulerService_TaskCancelRequested(object sender, TaskChangedEventArgs e)
        {
            LogMessage("Accepted request for task execution. IDScheduledTask: " + e.IDScheduledTask.ToString() + ", Warehouse: " + e.Warehouse.ShopName);

            foreach (SchedulerThreadWorker worker in _workers)
                if (worker.TaskInfrastructure.WarehouseId == e.Warehouse.WarehouseIndex)
                {
                    if (worker.CurrentScheduledTask != null && worker.CurrentScheduledTask.IDScheduledTask == e.IDScheduledTask)
                    {
                        worker.StopTask();
                    }
                    break;
                }
        }

        /// <summary>
        /// Clearing the field lets the waiting loop in OnStop end.
        /// </summary>
        private void initWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _mainThreadWorker = null;
            LogMessage("Service initialization finished.");
        }

        /// <summary>
        /// If loading fails, the service reports STOPPED. If threads started, or no warehouse
        /// qualified, it reports RUNNING and stays in the main loop; with no warehouses the loop
        /// only polls for new ones every 10 minutes.
        /// </summary>
        private void initWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!loadInfrastructures(_selectedWarehouse))
            {
                LogMessage("Service initialization failed while loading warehouses, exiting");
                SetStatus(ServiceState.SERVICE_STOPPED);
            }
            else
            {
                // InitThreads is evaluated first; the count test only keeps the service running
                // when there was nothing to start.
                if (InitThreads() || _InfrastructureList.Count == 0)
                {
                    LogMessage("Service initialization succeeded, service is running");

                    SetStatus(ServiceState.SERVICE_RUNNING);

                    if (_InfrastructureList.Count == 0)
                    {
                        LogMessage("Service is waiting for warehouse...");
                    }

                    DoMainLoop();
                    LogMessage("Service main loop is stopped");
                }
                else
                {
                    LogMessage("Service initialization failed while starting working threads, exiting");
                    SetStatus(ServiceState.SERVICE_STOPPED);
                }            
            }
        }

        /// <summary>
        /// Any exception from the remote call is swallowed, so an unreachable client cannot break
        /// thread start-up.
        /// </summary>
        private void RaiseTabsReset()
        {
            if (_remotingServer != null)
            {
                try
                {
                    _remotingServer.RaiseTabsReset();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Clears old logs if due, replaces both lists with new ones, and starts one background
        /// thread per infrastructure. It returns true if at least one thread started. If Start
        /// throws, that thread stays in _warehouseThreads without a matching worker.
        /// </summary>
        private bool InitThreads()
        {
            CheckClearAppLogs();

            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            _warehouseThreads = new System.Collections.Generic.List<System.Threading.Thread>();
            _workers = new List<SchedulerThreadWorker>();
            Boolean result = false;

            foreach (TaskInfrastructure infrastructure in _InfrastructureList)
            {
                LogMessage("Starting thread for warehouse: " + infrastructure.WarehouseId + ": " + infrastructure.Warehouse.ShopName);
                try
                {
                    SchedulerThreadWorker schedulerThreadWorker = new SchedulerThreadWorker(infrastructure);
                    schedulerThreadWorker.OnLog += new EventHandler<LogEventArgs>(worker_OnLog);
                    schedulerThreadWorker.OnTrayBuble += new EventHandler<TrayBubleEventArgs>(worker_OnTrayBuble);
                    schedulerThreadWorker.RemotingServer = _remotingServer;
                    // Lets a worker ask for a service restart through SelfRestart.
                    schedulerThreadWorker.SelfRestart = new SelfRestart(this.SelfRestart);
                    Thread schedulerThread = new Thread(schedulerThreadWorker.DoWork);
                    schedulerThread.Name = infrastructure.Warehouse.WarehouseIndex.ToString() + ": " + infrastructure.Warehouse.ShopName;
                    // Background threads do not keep the process alive once the service thread
                    // ends.
                    schedulerThread.IsBackground = true;
                    _warehouseThreads.Add(schedulerThread);
                    
                    schedulerThread.Start();

                    // The worker is added only after Start succeeds, so _workers lists only
                    // started threads.
                    _workers.Add(schedulerThreadWorker);

                    RaiseTabsReset();
                    result = true;
                }
                catch (Exception exc)
                {
                    LogMessage("Error initializing working thread for warehouse " + infrastructure.WarehouseId + ": " + infrastructure.Warehouse.ShopName);
                    // Walks the whole InnerException chain, logging message and stack for each
                    // level.
                    Exception innerStack = exc;
                    while (innerStack != null)
                    {
                        LogMessage("   Message: " + innerStack.Message);
                        LogMessage("   Stack  :" + innerStack.StackTrace);
                        innerStack = innerStack.InnerException;
                        LogMessage("-------------------------------");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Loops in 500 ms ticks until stopping is requested. With no warehouses the check interval
        /// is 10 min / 500 ms = 1200 ticks; otherwise it is 60 min / 500 ms = 7200 ticks. The
        /// interval is fixed when the loop starts, so a restart is needed for it to change.
        /// </summary>
        private void DoMainLoop()
        {
            int timerTicksBeforeCheckingNewWarehouses;
            if (_InfrastructureList.Count == 0)
            {
                timerTicksBeforeCheckingNewWarehouses = (10 * 60 * 1000) / 500;
            }
            else
            {
                timerTicksBeforeCheckingNewWarehouses = (60 * 60 * 1000) / 500;
            }

            // The counter starts full, so the first check for new warehouses comes after a whole
            // interval, not at once.
            int i = timerTicksBeforeCheckingNewWarehouses;
            while (true)
            {
                // Stopping is checked both before and after the sleep, so OnStop waits at most
                // about one tick plus log cleanup.
                if (IsStopping()) return;

                System.Threading.Thread.Sleep(500);
                CheckClearAppLogs();
                if (_trayBubbleParams != null)
                {
                    _trayBubbleParams = null;
                }

                try
                {
                    // Pumps pending Windows messages on this thread and ignores any exception from
                    // it.
                    Application.DoEvents();
                }
                catch
                {
                }
                if (IsStopping()) return;
                i--;
                if (i <= 0)
                {
                    // CheckNewWarehouses may call SelfRestart, after which the workers stop but
                    // this loop keeps ticking until stopping is requested.
                    CheckNewWarehouses();
                    i = timerTicksBeforeCheckingNewWarehouses;
                }
            }
        }

        /// <summary>
        /// Treats a warehouse as known when its shop name, database and server all match a loaded
        /// one; SectionID is not compared. For each unknown warehouse that passes the filter, it
        /// builds an infrastructure and logs in, and the first one with task support triggers
        /// SelfRestart. Unknown warehouses without support are checked again on every interval.
        /// </summary>
        private void CheckNewWarehouses()
        {
            LogMessage("Service check new warehouses...");
            try
            {
                ConfigManager configManager = loadConfigManagerFromFile();
                List<FullWarehouseInfo> warehouseInfos = loadWarehouses(configManager);
                foreach (FullWarehouseInfo wi in warehouseInfos)
                {
                    if (IsStopping())
                    {
                        LogMessage("... loading infrastructures is cancelled");
                        return;
                    }
                    Boolean isexist = false;
                    foreach (TaskInfrastructure task in _InfrastructureList)
                    {
                        if (wi.WarehouseName == task.Warehouse.ShopName && wi.DatabaseName == task.Warehouse.DBName && wi.DBServerName == task.Warehouse.DBServerName)
                        {
                            isexist = true;
                            break;
                        }
                    }
                    if (isexist)
                    {
                        continue;
                    }
                    if (!String.IsNullOrEmpty(_selectedWarehouse) && _selectedWarehouse != wi.SectionID.ToString())
                        continue;
                    TaskInfrastructure taskInfra = CreateInfrastructure();
                    taskInfra.WarehouseId = wi.SectionID;
                    taskInfra.Warehouse = new WarehouseInfo(wi.SectionID, wi.DBServerName, wi.DatabaseName, wi.WarehouseName);

                    if (isTaskSupportInWarehouse(taskInfra, wi))
                    {
                        LogMessage("... service has found new warehouse \"" + wi.WarehouseName + "\"");
                        SelfRestart();
                        return;
                    }
                }
                LogMessage("... service could not find any new warehouses");
            }
            catch (Exception exc)
            {
                LogMessage("Error service could not check any new warehouses: " + exc.Message);
            }
        }

        /// <summary>
        /// Starts at DateTime's default minimum, so the first CheckClearAppLogs call clears logs at
        /// once.
        /// </summary>
        private DateTime _LastLogClearTime;
        /// <summary>
        /// Clears at most once per 24 hours, counted from the last clearing.
        /// </summary>
        private void CheckClearAppLogs()
        {
            if (DateTime.Now > _LastLogClearTime.AddDays(1))
            {
                ClearOldAppLogs();
                _LastLogClearTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Takes the parent of the per-version local user data folder and cleans the Logs folder of
        /// every version folder beneath it, with a 72-hour age limit.
        /// </summary>
        private void ClearOldAppLogs()
        {
            String s = Application.LocalUserAppDataPath;
            String dir = Path.GetDirectoryName(s);
            String[] folders = Directory.GetDirectories(dir);
            foreach (String folder in folders)
            {
                String logDir = Path.Combine(folder, "Logs");
                RemoveOldFiles(logDir, 72);
            }
        }

        /// <summary>
        /// The age limit is given in hours. Files last written before now minus that limit are
        /// deleted. A remaining file without a trailing "~" that was written within the last 2
        /// hours and created more than 24 hours before that write is renamed by BackupLogFile. For
        /// example, a file created at 08:00 on one day and written at 09:00 the next, checked at
        /// 10:00, spans 25 hours and is renamed.
        /// </summary>
        private void RemoveOldFiles(String dir, double older)
        {
            if (!Directory.Exists(dir))
                return;

            String[] files = Directory.GetFiles(dir);
            foreach (String file in files)
            {
                DateTime lastWriteTime = File.GetLastWriteTime(file);
                if (lastWriteTime < DateTime.Now.AddHours(-older))
                {
                    File.Delete(file);
                }
                else
                {
                    String extension = Path.GetExtension(file);
                    if (!extension.EndsWith("~") && lastWriteTime > DateTime.Now.AddHours(-2))
                    {
                        DateTime creationTime = File.GetCreationTime(file);
                        if (creationTime < lastWriteTime.AddHours(-24))
                        {
                            BackupLogFile(file);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames the file by adding "~" after its full name; if that name is taken, it tries the
        /// full name plus 1, 2 and so on, then "~". For example, app.log becomes app.log~, then
        /// app.log1~. The tilde branch is not reached from RemoveOldFiles, which passes only
        /// extensions without "~".
        /// </summary>
        private void BackupLogFile(String fileName)
        {
            String extension = Path.GetExtension(fileName);
            if (extension.StartsWith(".")) extension = extension.Substring(1);
            String backupFileName;
            String originalFilenameWithoutTilde;
            if (extension.EndsWith("~"))
            {
                extension = extension.Substring(0, extension.Length - 1);
                originalFilenameWithoutTilde = Path.GetFileNameWithoutExtension(fileName) + "." + extension;
                backupFileName = originalFilenameWithoutTilde + "~";
            }
            else
            {
                originalFilenameWithoutTilde = fileName;
                backupFileName = fileName + "~";
            }

            int i = 0;
            while (File.Exists(backupFileName))
            {
                i++;
                backupFileName = fileName + i.ToString() + "~";
            }
            File.Move(fileName, backupFileName);
        }

        public void trayClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Always returns a new, empty list; DownloadAllPages is the one that gathers worker form
        /// data.
        /// </summary>
        public List<FormDataEventArgs> getAllFormsData()
        {
            List<FormDataEventArgs> dataArgs = new List<FormDataEventArgs>();

            return dataArgs;
        }

        /// <summary>
        /// Sends worker log lines to the shared file through the locked static writer.
        /// </summary>
        void worker_OnLog(object sender, LogEventArgs e)
        {
            LogMessage(e.Message);
        }

        /// <summary>
        /// Keeps only the latest event, and DoMainLoop clears it within one tick.
        /// </summary>
        void worker_OnTrayBuble(object sender, TrayBubleEventArgs e)
        {
            _trayBubbleParams = e;
        }

        /// <summary>
        /// Sets the stopping flag under the lock, asks each worker to stop, then joins the threads
        /// within one shared 15-second budget. Each join may use only what is left: if the first
        /// thread takes 10 s, the second gets 5 s, and once the budget reaches zero a live thread
        /// is aborted right away. Afterwards it waits for the main loop, unsubscribes the cancel
        /// handler and reports STOPPED.
        /// </summary>
        protected override void OnStop()
        {
            LogMessage("Stopping service...");
            lock (_logLocker)
            {
                _stopping = true;
            }

            // If InitThreads never ran, no thread is joined or aborted.
            if (_workers != null)
            {
                foreach (SchedulerThreadWorker schedulerThreadWorker in _workers)
                {
                    schedulerThreadWorker.Stop();
                }
                if (_warehouseThreads != null)
                {
                    TimeSpan totalTimeOut = new TimeSpan(0, 0, 0, 15); // 15 sec
                    foreach (Thread schedulerThread in _warehouseThreads)
                    {
                        if (schedulerThread.IsAlive)
                        {
                            DateTime start = DateTime.Now;
                            if (!schedulerThread.Join(totalTimeOut))
                            {
                                LogMessage("...Thread \"" + schedulerThread.Name + "\" wasn't stopped in 15 s, aborting");
                                schedulerThread.Abort();
                                LogMessage("...Thread \"" + schedulerThread.Name + "\" aborted");
                            }
                            else
                            {
                                LogMessage("...Thread \"" + schedulerThread.Name + "\" stopped.");
                            }
                            TimeSpan duration = DateTime.Now - start;
                            // The time spent on each join is subtracted and the result is clamped
                            // at zero, so Join is never given a negative timeout.
                            totalTimeOut -= duration;
                            if (totalTimeOut < TimeSpan.Zero)
                                totalTimeOut = TimeSpan.Zero;
                        }
                        else
                            LogMessage("...Thread \"" + schedulerThread.Name + "\" already inactive.");
                    }
                }
            }

            //Waitting for main loop (in main thread) to exit.
            if (_mainThreadWorker != null)
            {
                LogMessage("...Waiting for a cancellation of a main thread...");
                // The null check is repeated because RunWorkerCompleted sets the field to null
                // from another thread while this loop polls every 100 ms.
                while (_mainThreadWorker != null && _mainThreadWorker.IsBusy)
                {
                    System.Threading.Thread.Sleep(100);
                }
                LogMessage("...Main thread cancelled.");
            }

            if (_remotingServer != null)
                (_remotingServer as ServiceRemotingObject).TaskCancelRequested -= new EventHandler<TaskChangedEventArgs>(SchedulerService_TaskCancelRequested);

            SetStatus(ServiceState.SERVICE_STOPPED);
            LogMessage("ALL THREADS STOPPED");
        }

        /// <summary>
        /// Under the lock, it returns if a restart is already under way or the installer is
        /// missing; in the missing case the flag stays false, so later calls try again. Outside the
        /// lock it stops every worker with Stop(false) and starts the restart thread, which waits
        /// for the worker threads to end.
        /// </summary>
        public void SelfRestart()
        {
            lock (_restartLocker)
            {
                if (_restarting)
                    return;

                String installerFileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), SERVICE_INSTALLER_FILE_NAME);
                if (!File.Exists(installerFileName))
                {
                    LogMessage("Restarting service - SchedulerServiceInstaller not exist!");
                    return;
                }

                _restarting = true;

                _restartingThread = new Thread(RestartDoWork);
                _restartingThread.Name = "ServiceRestartingThread";
                _restartingThread.IsBackground = true;
            }

            LogMessage("Prepare to restarting service...");
            if (_workers != null)
            {
                foreach (SchedulerThreadWorker schedulerThreadWorker in _workers)
                {
                    schedulerThreadWorker.Stop(false);
                }
            }

            _restartingThread.Start();
        }

        /// <summary>
        /// Goes over all worker threads again and again, giving each live one up to 60 seconds per
        /// pass, until a pass finds them all ended. It gives up whenever stopping is requested.
        /// Then it starts the installer with silent restart arguments and does not wait for it to
        /// exit.
        /// </summary>
        public void RestartDoWork()
        {
            if (_warehouseThreads != null)
            {
                Boolean allStopped;
                do
                {
                    if (IsStopping()) return;

                    allStopped = true;
                    TimeSpan totalTimeOut = new TimeSpan(0, 0, 0, 60); // 1 min
                    foreach (Thread sp in _warehouseThreads)
                    {
                        if (sp.IsAlive)
                        {
                            if (!sp.Join(totalTimeOut))
                            {
                                LogMessage("...Thread \"" + sp.Name + "\" wasn't stopped in 1 min, waiting");
                                allStopped = false;
                            }
                            else
                            {
                                LogMessage("...Thread \"" + sp.Name + "\" stopped.");
                            }
                        }
                        else
                        {
                            LogMessage("...Thread \"" + sp.Name + "\" already inactive.");
                        }
                    }
                } while (allStopped == false);
            }

            // Checked again so a stop that arrives during the joins does not also launch the
            // installer.
            if (IsStopping()) return;

            String installerFileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), SERVICE_INSTALLER_FILE_NAME);
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(installerFileName, "/silent /doAction=\"Restart\"");
            // Redirecting the standard streams requires UseShellExecute to be false.
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.CreateNoWindow = true;
            startInfo.ErrorDialog = false;
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            LogMessage("Restarting service...");
            System.Diagnostics.Process proc = System.Diagnostics.Process.Start(startInfo);

        }

        #region My Methods
        /// <summary>
        /// Works out the application root and the working folders from the base directory and
        /// config.xml, builds the log, cache and language objects, and returns a TaskInfrastructure
        /// with no database, session or business core yet; LoginToWarehouse fills those in. It is
        /// called once per warehouse and once per candidate in CheckNewWarehouses.
        /// </summary>
        public static TaskInfrastructure CreateInfrastructure()
        {
            DesignerPaths designerPaths = new DesignerPaths();
            // mono-service gives the base directory without its closing separator
            String baseDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Because the path now ends with exactly one separator, GetDirectoryName returns the
            // folder itself; for example, "C:\App\bin\" gives "C:\App\bin", and the next check
            // cuts 4 characters to reach "C:\App".
            designerPaths.ApplicationRoot = Path.GetDirectoryName(baseDirectory);
            if (designerPaths.ApplicationRoot.EndsWith(Path.DirectorySeparatorChar + "bin") || designerPaths.ApplicationRoot.EndsWith(Path.DirectorySeparatorChar + "Bin"))
                designerPaths.ApplicationRoot = designerPaths.ApplicationRoot.Substring(0, designerPaths.ApplicationRoot.Length - 4);
            if (designerPaths.ApplicationRoot.EndsWith(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar) || designerPaths.ApplicationRoot.EndsWith(Path.DirectorySeparatorChar + "Bin" + Path.DirectorySeparatorChar))
                designerPaths.ApplicationRoot = designerPaths.ApplicationRoot.Substring(0, designerPaths.ApplicationRoot.Length - 5);
            // Adds a separator when cutting leaves none; for example, "C:\bin\" becomes "C:" here
            // and then "C:\".
            if (designerPaths.ApplicationRoot.IndexOf(System.IO.Path.DirectorySeparatorChar) == -1)
                designerPaths.ApplicationRoot += System.IO.Path.DirectorySeparatorChar;

            // The per-version common data folder is deleted recursively on each call, and any
            // failure is ignored; only its parent is kept as Appdata.
            String appdata = Application.CommonAppDataPath;
            if (Directory.Exists(appdata))
            {
                try
                {
                    Directory.Delete(appdata, true);
                }
                catch (Exception)
                {
                }
            }

            designerPaths.Appdata = Path.GetDirectoryName(appdata);

            String localUserAppData = Application.LocalUserAppDataPath;
            designerPaths.LocalUser = Path.GetDirectoryName(localUserAppData);

            // A new DesignerPaths has no Config folder set yet, so the check falls back to the
            // application root and config.xml is read from its Config folder.
            if (String.IsNullOrEmpty(designerPaths.Config))
                designerPaths.Config = designerPaths.ApplicationRoot;
            String configFileName = Path.Combine(designerPaths.Config, @"Config\config.xml");
            ConfigManager configManager = null;

            // A missing config.xml throws EConfigFileNoExists; callers catch it, so
            // loadInfrastructures returns false and CheckNewWarehouses logs the error.
            if (File.Exists(configFileName))
            {
                configManager = new ConfigManager();
                configManager.LoadConfig(configFileName);
                designerPaths.Bin = System.IO.Path.Combine(designerPaths.ApplicationRoot, configManager.ReadValue("Shop.Directories", "Bin"));
                designerPaths.Modules = System.IO.Path.Combine(designerPaths.ApplicationRoot, configManager.ReadValue("Shop.Directories", "Modules"));
                designerPaths.Languages = System.IO.Path.Combine(designerPaths.ApplicationRoot, configManager.ReadValue("Shop.Directories", "Languages"));
                // Log lives under the local user data folder, while Temp and Cache go under the
                // system temp path.
                designerPaths.Log = System.IO.Path.Combine(System.Windows.Forms.Application.LocalUserAppDataPath, configManager.ReadValue("Shop.Directories", "Log"));
                designerPaths.Temp = System.IO.Path.Combine(System.IO.Path.GetTempPath(), configManager.ReadValue("Shop.Directories", "Temp"));
                designerPaths.Cache = System.IO.Path.Combine(System.IO.Path.GetTempPath(), configManager.ReadValue("Shop.Directories", "Cache"));
            }
            else
                throw new EConfigFileNoExists(configFileName);

            if (!Directory.Exists(designerPaths.Appdata))
                Directory.CreateDirectory(designerPaths.Appdata);
            if (!Directory.Exists(designerPaths.Log))
                Directory.CreateDirectory(designerPaths.Log);
            if (!Directory.Exists(designerPaths.LocalUser))
                Directory.CreateDirectory(designerPaths.LocalUser);
            if (!Directory.Exists(designerPaths.Temp))
                Directory.CreateDirectory(designerPaths.Temp);
            if (!Directory.Exists(designerPaths.Cache))
                Directory.CreateDirectory(designerPaths.Cache);

            // Kontrola na prvni existencu ;)
            if (!configManager.SectionExists("Shop.DatabaseLayer.ConnectionString.Default"))
                if (configManager.SectionExists("Shop.DatabaseLayer.ConnectionString.0"))
                {
                    // Tady jsme se objevili v doposud neexistujici ConnectionString.Default sekci ;)
                    Hashtable cs0 = configManager.ReadValues("Shop.DatabaseLayer.ConnectionString.0");

                    // Only when there is no Default connection-string section but section 0
                    // exists, every key of section 0 is written into Default. The keys cs,
                    // description and shopname, matched trimmed and in any letter case, are
                    // written with newItem false; all other keys with true.
                    foreach (String key in cs0.Keys)
                    {
                        Boolean newItem = true;
                        switch (key.ToLower().Trim())
                        {
                            case "cs":
                                newItem = false;
                                break;
                            case "description":
                                newItem = false;
                                break;
                            case "shopname":
                                newItem = false;
                                break;
                        }
                        configManager.WriteValue("Shop.DatabaseLayer.ConnectionString.Default", key, cs0[key].ToString(), newItem);
                    }
                }


            // Vytvoreni objektu
            LogObject logObject = new LogObject(true, designerPaths.Log);
            // The disk and memory implementation names come from config, and cache files go to the
            // Cache folder created above.
            CacheManager cacheManager = new CacheManager(configManager.ReadValue("Shop.Cache", "DiskImplementationName"), configManager.ReadValue("Shop.Cache", "MemoryImplementationName"), designerPaths.Cache);
            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = designerPaths.Languages;
            languageManager.LoadLanguages();
            // The language is always set to cs-CZ, whatever the configuration says.
            languageManager.SelectLanguage("cs-CZ");

            ConfigManager globalAppSettings = new ConfigManager(true);
            String globalApplicationSettings = Path.Combine(designerPaths.Appdata, configManager.ReadValue("Shop.Files", "GlobalApplicationSettings"));
            // The global settings file is optional; if it is missing, globalAppSettings stays
            // empty.
            if (File.Exists(globalApplicationSettings))
                globalAppSettings.LoadConfig(globalApplicationSettings);

            // Each on/off flag is true only when the text is exactly "1".
            logObject.WMIEventsEnabled = (configManager.ReadValue("Shop.Monitoring", "EnableWMIEvents") == "1");

            int tempInt;
            // Each priority is changed only when its value parses as an integer; otherwise the
            // LogObject keeps its own default.
            if (Int32.TryParse(configManager.ReadValue("Shop.Monitoring", "MinimalMessagePriority"), out tempInt))
                logObject.MinimalMessagePriority = tempInt;
            if (Int32.TryParse(configManager.ReadValue("Shop.Monitoring", "MinimalSQLMessagePriority"), out tempInt))
                logObject.MinimalSQLMessagePriority = tempInt;
            if (Int32.TryParse(configManager.ReadValue("Shop.Monitoring", "MinimalWMIMessagePriority"), out tempInt))
                logObject.MinimalWMIMessagePriority = tempInt;

            logObject.EnableCodeLogging = (configManager.ReadValue("Shop.Monitoring", "DeepFunctionLogging") == "1");

            // These use int.Parse, so a missing or non-numeric cache value throws and
            // CreateInfrastructure fails for that warehouse.
            cacheManager.MaxCacheMemoryCapacity = int.Parse(configManager.ReadValue("Shop.Cache", "MemoryCacheCapacity"));
            cacheManager.MaxCacheDiskCapacity = int.Parse(configManager.ReadValue("Shop.Cache", "DiskCacheCapacity"));
            cacheManager.RemoveFactorMemory = int.Parse(configManager.ReadValue("Shop.Cache", "MemoryCacheRemoveFactor"));
            cacheManager.RemoveFactorDisk = int.Parse(configManager.ReadValue("Shop.Cache", "DiskCacheRemoveFactor"));
            cacheManager.PriorityWeight = int.Parse(configManager.ReadValue("Shop.Cache", "CachePriorityWeight"));
            cacheManager.UsageWeight = int.Parse(configManager.ReadValue("Shop.Cache", "CacheUsageWeight"));
            cacheManager.UseMemoryTableTypes = (configManager.ReadValue("Shop.Cache", "UseMemoryTableTypes") == "1");
            cacheManager.UseDiskTableTypes = (configManager.ReadValue("Shop.Cache", "UseDiskTableTypes") == "1");

            TaskInfrastructure manager = new TaskInfrastructure(null, logObject, cacheManager, configManager, null, languageManager, designerPaths, globalAppSettings, null, new GlobalUtils());

            return manager;
        }

        /// <summary>
        /// Fills a list through FullWarehouseInfo.ReadWareHouses from the WAREHOUSENAME section.
        /// loadInfrastructures relies on the order of this list because it indexes it by position.
        /// </summary>
        private List<FullWarehouseInfo> loadWarehouses(ConfigManager configManager)
        {
            List<FullWarehouseInfo> infos = new List<FullWarehouseInfo>();
            const String section = "WAREHOUSENAME";

            FullWarehouseInfo.ReadWareHouses(infos, configManager, section);

            return infos;
        }

        /// <summary>
        /// Returns the text after the first '=' of the first argument that starts with name
        /// followed by '=', so ["debug=1","wh=3"] gives "3" for "wh". Because "=" is part of the
        /// prefix, "whx=1" does not match "wh". It returns null when args is null or no argument
        /// matches, and "wh=" gives an empty string, which callers treat as no filter.
        /// </summary>
        private String getParam(String name, String[] parameters)
        {
            if (parameters != null)
            {
                foreach (String parameter in parameters)
                {
                    if (parameter.StartsWith(name + "="))
                    {
                        Int32 i = parameter.IndexOf('=');
                        if (i > 0)
                        {
                            return parameter.Substring(i + 1);
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Pomocná funkce pro prihlasovani k databazi.
        /// </summary>
        /// <param name="wi"></param>
        /// <returns></returns>
        private bool LoginToWarehouse(String password, TaskInfrastructure infrastructure, FullWarehouseInfo wi)
        {
            // The user name starts as shopadmin. If the password is empty, it falls back in turn
            // to the frmLogin/UserName value of the global settings, then to the warehouse's
            // UserPassword, and finally, when AutomaticLogin is "1", to the configured UID and
            // PWD. It fills the connection-string placeholders, creates the database engine, SQL
            // config and business core on the infrastructure, and logs in; a failed login is
            // logged and returns false.
            DebugMessage("LoginToWarehouse: Zkousim se dostat do dataku " + wi.SectionID.ToString());
            // loguj se k databazi
            FullWarehouseInfo warehouseInfo = wi;
            String userName = "shopadmin";

            if (String.IsNullOrEmpty(password))
                password = infrastructure.GlobalAppSettings.ReadValue("frmLogin", "UserName");
            if (String.IsNullOrEmpty(password))
                password = warehouseInfo.UserPassword;
            if (String.IsNullOrEmpty(password))
            {
                if (infrastructure.ConfigManager.ReadValue("Shop.BusinessLayer.Login", "AutomaticLogin") == "1")
                {
                    userName = infrastructure.ConfigManager.ReadValue("Shop.BusinessLayer.Login", "UID");
                    password = infrastructure.ConfigManager.ReadValue("Shop.BusinessLayer.Login", "PWD");
                }

            }
            // Fills in the placeholders; for example, "Server=%SQLSERVER%;Database=%DATABASENAME%"
            // with server SRV and database Shop becomes "Server=SRV;Database=Shop".
            warehouseInfo.ConnectionString = warehouseInfo.ConnectionString.Replace("%DATABASENAME%", warehouseInfo.DatabaseName).Replace("%SQLSERVER%", warehouseInfo.DBServerName);
            warehouseInfo.ConnectionString = warehouseInfo.ConnectionString.Replace("%UID%", warehouseInfo.ServerLogin).Replace("%PWD%", warehouseInfo.ServerPassword);

            // The password is masked only when it is non-empty, because String.Replace throws on
            // an empty search string.
            DebugMessage("Connection string je " + (String.IsNullOrEmpty(warehouseInfo.ServerPassword) ? warehouseInfo.ConnectionString : warehouseInfo.ConnectionString.Replace(warehouseInfo.ServerPassword, "***")));

            // The engine, SQL config and business core are set on the infrastructure before the
            // login, so they stay set even when the login then fails.
            infrastructure.DBEngine = createDBEngine(warehouseInfo.ConnectionString, infrastructure);
            infrastructure.SQLConfig = new SQLConfig(infrastructure.DBEngine);
            DebugMessage("Vytvoril jsem sqlConfig");

            infrastructure.BusinessCore = createBusinessCore(infrastructure.DBEngine, infrastructure);
            infrastructure.BusinessCore.PersonalDataKeyPassword = wi.PersonalDataKeyPassword;
            DebugMessage("Vytvoril jsem businessObject" + userName);
            try
            {
                // On success, the session, user name and password are kept on the infrastructure;
                // loadInfrastructures later reads the session's account ID.
                Session session = infrastructure.BusinessCore.Login(userName, password);
                DebugMessage("LO");

                infrastructure.Session = session;
                infrastructure.UserName = userName;
                infrastructure.Password = password;

                DebugMessage("Lognul jsem se do BO");

                return true;
            }
            catch (Exception exc)
            {
                String msg = warehouseInfo.DatabaseName + ": " + exc.Message;
                // The inner exception is added whole through its ToString, so its type and stack
                // appear in the log too.
                if (exc.InnerException != null) msg += "; \n" + exc.InnerException;
                LogMessage(msg);
                LogError("LoginToWarehouse", exc);
                return false;
            }
        }
        /// <summary>
        /// Sends the engine's logging to the infrastructure's LogObject.
        /// </summary>
        private DBEngine createDBEngine(String connectionString, TaskInfrastructure infrastructure)
        {
            DBEngine dbEngine = new DBEngine(connectionString);
            dbEngine.LogObjectInstance = infrastructure.LogObject;
            return dbEngine;
        }
        /// <summary>
        /// The configured BusinessCore path is kept as is when it contains a double backslash or a
        /// colon. Otherwise it is joined to the application root, so "Config\BC" becomes
        /// root\Config\BC while "D:\BC" stays unchanged.
        /// </summary>
        private BusinessCore createBusinessCore(DBEngine dbEngine, TaskInfrastructure infrastructure)
        {
            Hashtable hashtable = new Hashtable();
            String temp = infrastructure.ConfigManager.ReadValue("Shop.Directories.BusinessCore", "Config");
            if (!(temp.IndexOf("\\\\") < 0 && temp.IndexOf(":") < 0))
                hashtable.Add("ConfigPath", temp);
            else
                hashtable.Add("ConfigPath", System.IO.Path.Combine(infrastructure.DesignerPaths.ApplicationRoot, temp));

            BusinessCore businessObject = new BusinessCore(dbEngine, infrastructure.LogObject, infrastructure.CacheManager, hashtable);
            // Each business core gets a file remover built on the same database engine.
            businessObject.FileRemovers = new ManagerFileRemover(dbEngine);
            return businessObject;
        }

        private void tmNextChecking_Tick(object sender, EventArgs e)
        {
        }

        #endregion
        #region Destructors
        /// <summary>
        /// Disposes the designer container when it exists, then lets ServiceBase release its own
        /// resources.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // Pass down to continue
            base.Dispose(disposing);
        }
        #endregion

        #region Designer
        /// <summary>
        /// InitializeComponent never creates this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// ServiceBase.ServiceName is the name the service control manager uses to identify this
        /// service.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "InShopScheduler";
        }

        #endregion
    }
}
