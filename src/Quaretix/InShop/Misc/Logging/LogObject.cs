using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;

namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// Writes log requests into text files, one file per LogFileIdentifier ("&lt;id&gt;.log") in the
    /// log directory, and into the database log and WMI events. A request is written when its
    /// priority is at most the minimal priority of the output (lower numbers are more important).
    /// </summary>
    public class LogObject
    {
        private const int FLUSH_INTERVAL = 5000;
        private const int MAX_LOG_SIZE = 20000000;

        private static LogObject _instance;

        private readonly string _logDirectory;
        private readonly Dictionary<LogFileIdentifier, FileLog.FileLog> _files = new Dictionary<LogFileIdentifier, FileLog.FileLog>();
        private readonly Dictionary<Guid, ActionIdentifier> _actions = new Dictionary<Guid, ActionIdentifier>();
        private readonly object _lock = new object();

        private int _MinimalMessagePriority;
        private int _MinimalSQLMessagePriority;
        private int _MinimalWMIMessagePriority;
        private bool _WMIEventsEnabled;
        private bool _EnableCodeLogging;
        private string _ConnectionString;

        /// <summary>
        /// Logs into the Logs folder of the web application (or of the program outside a web
        /// application).
        /// </summary>
        public LogObject()
            : this(true, null)
        {
        }

        /// <summary>
        /// logToFile false keeps the object silent; logDirectory null means the default Logs
        /// folder.
        /// </summary>
        public LogObject(bool logToFile, string logDirectory)
        {
            if (logToFile)
            {
                if (!string.IsNullOrEmpty(logDirectory))
                    _logDirectory = logDirectory;
                else if (!string.IsNullOrEmpty(HttpRuntime.AppDomainAppId))
                    _logDirectory = Path.Combine(HttpRuntime.AppDomainAppPath, "Logs");
                else
                    _logDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            }
            lock (typeof(LogObject))
            {
                if (_instance == null)
                    _instance = this;
            }
        }

        /// <summary>
        /// The first log object created in this application domain, null before any.
        /// </summary>
        public static LogObject GetInstance()
        {
            return _instance;
        }

        public int MinimalMessagePriority
        {
            get { return _MinimalMessagePriority; }
            set { _MinimalMessagePriority = value; }
        }

        public int MinimalSQLMessagePriority
        {
            get { return _MinimalSQLMessagePriority; }
            set { _MinimalSQLMessagePriority = value; }
        }

        public int MinimalWMIMessagePriority
        {
            get { return _MinimalWMIMessagePriority; }
            set { _MinimalWMIMessagePriority = value; }
        }

        public bool WMIEventsEnabled
        {
            get { return _WMIEventsEnabled; }
            set { _WMIEventsEnabled = value; }
        }

        public bool EnableCodeLogging
        {
            get { return _EnableCodeLogging; }
            set { _EnableCodeLogging = value; }
        }

        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }

        /// <summary>
        /// True when actions of this priority are written; sqlAction tests against
        /// MinimalSQLMessagePriority.
        /// </summary>
        public bool CanLogActions(int priority, bool sqlAction)
        {
            if (_logDirectory == null) return false;
            return priority <= (sqlAction ? _MinimalSQLMessagePriority : _MinimalMessagePriority);
        }

        /// <summary>
        /// Writes the request into its log file (priority up to MinimalMessagePriority), into the
        /// database log through spWriteLogMessage (up to MinimalSQLMessagePriority, with
        /// ConnectionString set) and as a WMI event (WMIEventsEnabled, up to
        /// MinimalWMIMessagePriority).
        /// </summary>
        public void WriteMessage(IMessageLogRequest request)
        {
            if (request == null) return;
            StringBuilder sb = new StringBuilder();
            sb.Append(request.RequestType.ToString()).Append(" [").Append(request.Priority).Append("] ");
            sb.Append(request.Message);
            if (!string.IsNullOrEmpty(request.Description))
                sb.Append(" - ").Append(request.Description);
            if (request.UserID != 0 || request.ShopID != 0)
                sb.Append(" (user ").Append(request.UserID).Append(", shop ").Append(request.ShopID).Append(")");
            if (request.Priority <= _MinimalMessagePriority)
                Write(request.LogFileID, sb.ToString());
            if (request.Priority <= _MinimalSQLMessagePriority && !string.IsNullOrEmpty(_ConnectionString))
                WriteToDB(sb.ToString());
            if (_WMIEventsEnabled && request.Priority <= _MinimalWMIMessagePriority)
                FireWMIEvent(request);
        }

        /// <summary>
        /// A failing database or WMI write is ignored: logging must not break the caller.
        /// </summary>
        private void WriteToDB(string text)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(_ConnectionString))
                using (SqlCommand command = new SqlCommand("spWriteLogMessage", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@strMessage", text);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
            }
        }

        private static void FireWMIEvent(IMessageLogRequest request)
        {
            try
            {
                WMIMessageLogRequest wmiEvent = new WMIMessageLogRequest();
                wmiEvent.LogFileID = (int)request.LogFileID;
                wmiEvent.Priority = request.Priority;
                wmiEvent.Message = request.Message;
                wmiEvent.Description = request.Description;
                wmiEvent.TimeStamp = request.TimeStamp.Ticks;
                wmiEvent.RequestType = (int)request.RequestType;
                wmiEvent.MessageID = Guid.NewGuid().ToString();
                wmiEvent.ShopID = request.ShopID;
                wmiEvent.UserID = request.UserID;
                wmiEvent.Fire();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes a debug message (priority LogFileSeverity.Debug) as WriteMessage does: into the
        /// database log when MinimalSQLMessagePriority reaches Debug, into the debug log file when
        /// MinimalMessagePriority does; an empty message is skipped.
        /// </summary>
        public void DebugToDB(string message, string description)
        {
            if (string.IsNullOrEmpty(message)) return;
            WriteMessage(new MessageLogRequest(LogFileIdentifier.Debug, (int)LogFileSeverity.Debug,
                message, description, DateTime.Now, LogRequestType.Debug));
        }

        /// <summary>
        /// Starts timing the action and writes its start; returns the id for FinishAction, or
        /// Guid.Empty when the action's priority is not logged.
        /// </summary>
        public Guid StartAction(IActionLogRequest request)
        {
            if (request == null || !CanLogActions(request.Priority, false)) return Guid.Empty;
            Guid id = Guid.NewGuid();
            request.ActionID = id;
            request.ActionType = ActionType.ActionStart;
            lock (_lock)
                _actions[id] = new ActionIdentifier(id, request);
            Write(request.LogFileID, "Start " + FormatAction(request));
            return id;
        }

        /// <summary>
        /// Writes the finish of a started action with its duration in seconds.
        /// </summary>
        public void FinishAction(Guid actionID)
        {
            ActionIdentifier action;
            lock (_lock)
            {
                if (!_actions.TryGetValue(actionID, out action)) return;
                _actions.Remove(actionID);
            }
            IActionLogRequest request = action.LogRequest;
            request.Duration = action.ResetStopWatch();
            action.DisposeStopWatch();
            request.ActionType = ActionType.ActionFinish;
            Write(request.LogFileID, "Finish " + FormatAction(request) + " duration " + request.Duration.ToString("0.000") + " s");
        }

        /// <summary>
        /// Writes all cached lines of the log files now.
        /// </summary>
        public void FlushQueue()
        {
            lock (_lock)
                foreach (FileLog.FileLog file in _files.Values)
                    file.Flush();
        }

        private static string FormatAction(IActionLogRequest request)
        {
            string text = request.ActionID.ToString() + " [" + request.Priority + "] " + request.Message;
            if (!string.IsNullOrEmpty(request.Description))
                text += " - " + request.Description;
            return text;
        }

        private void Write(LogFileIdentifier logFileID, string text)
        {
            if (_logDirectory == null) return;
            FileLog.FileLog file;
            lock (_lock)
            {
                if (!_files.TryGetValue(logFileID, out file))
                {
                    file = new FileLog.FileLog(Path.Combine(_logDirectory, logFileID.ToString() + ".log"),
                        FLUSH_INTERVAL, FileLog.LoggingPriority.ALL, MAX_LOG_SIZE);
                    _files.Add(logFileID, file);
                }
            }
            file.Write(text);
        }
    }
}
