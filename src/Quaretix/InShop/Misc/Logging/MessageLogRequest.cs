/*
 * Priority constants and two mutable request objects, each carrying one log entry.
 * MessageLogRequest holds a message with an optional description, user, shop and target log file.
 * ActionLogRequest holds an action with its type, ID, duration and result. Priorities are plain
 * ints, so a value from any of the constant sets here can be assigned to Priority. The
 * MessageLogRequest constructors chain, each longer form calling the shorter one and adding
 * fields. Only the form that takes a timestamp stands alone and takes its time from the caller.
 */
using System;

namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// Message priorities: lower numbers are more important. A message is written when its
    /// priority is at most the log object's MinimalMessagePriority.
    /// </summary>
    public static class LogPriority
    {
        /// <summary>
        /// With the rule above, an entry of priority 2 is written whenever MinimalMessagePriority
        /// is 2 or higher.
        /// </summary>
        public const int Error = 2;
    }

    public static class LogLevels
    {
        /// <summary>
        /// Defined by reference to LogPriority.Error, so the two always hold the same value.
        /// </summary>
        public const int logERROR = LogPriority.Error;
    }

    /// <summary>
    /// Priorities of diagnostic traces that are written only with a detailed log level.
    /// </summary>
    public enum LogMessageFlags
    {
        AmountInStoreCalculation = 8
    }

    /// <summary>
    /// These values sit on the same int scale as LogPriority and must be cast to int for Priority.
    /// Info (5) therefore ranks as less important than Note (4).
    /// </summary>
    public enum MessagePriority
    {
        Note = 4,
        Info = 5
    }

    /// <summary>
    /// Short shares the value 2 with LogPriority.Error, and Debug lies further down the scale.
    /// </summary>
    public enum LogFileSeverity
    {
        Short = 2,
        Debug = 6
    }

    public class MessageLogRequest : IMessageLogRequest
    {
        /// <summary>
        /// The value 1 is the most important on the lower-is-more-important scale, ranking above
        /// Error (2).
        /// </summary>
        public static class Prio
        {
            public const int PriorityCritical = 1;
        }

        private LogFileIdentifier _LogFileID;
        private int _Priority;
        private string _Message;
        private string _Description;
        private DateTime _TimeStamp;
        private LogRequestType _RequestType;
        /// <summary>
        /// UserID and ShopID stay 0 unless a constructor that takes them, or their setter, assigns
        /// them.
        /// </summary>
        private int _UserID;
        private int _ShopID;

        /// <summary>
        /// Stamps the request with the local time at creation. Every constructor except the one
        /// taking a timestamp reaches this through the chain.
        /// </summary>
        public MessageLogRequest()
        {
            _TimeStamp = DateTime.Now;
        }

        public MessageLogRequest(int priority, string message)
            : this()
        {
            _Priority = priority;
            _Message = message;
        }

        public MessageLogRequest(int priority, int userID, string message)
            : this(priority, message)
        {
            _UserID = userID;
        }

        public MessageLogRequest(int priority, int userID, string message, string description)
            : this(priority, userID, message)
        {
            _Description = description;
        }

        public MessageLogRequest(LogFileIdentifier logFileID, int priority, int shopID, int userID, string message, string description)
            : this(priority, userID, message, description)
        {
            _LogFileID = logFileID;
            _ShopID = shopID;
        }

        /// <summary>
        /// Builds a request with a caller-given timestamp and request type. It does not chain, so
        /// UserID and ShopID stay 0 here.
        /// </summary>
        public MessageLogRequest(LogFileIdentifier logFileID, int priority, string message, string description, DateTime timeStamp, LogRequestType requestType)
        {
            _LogFileID = logFileID;
            _Priority = priority;
            _Message = message;
            _Description = description;
            _TimeStamp = timeStamp;
            _RequestType = requestType;
        }

        public LogFileIdentifier LogFileID { get { return _LogFileID; } set { _LogFileID = value; } }
        public int Priority { get { return _Priority; } set { _Priority = value; } }
        public string Message { get { return _Message; } set { _Message = value; } }
        public string Description { get { return _Description; } set { _Description = value; } }
        public DateTime TimeStamp { get { return _TimeStamp; } set { _TimeStamp = value; } }
        public LogRequestType RequestType { get { return _RequestType; } set { _RequestType = value; } }
        public int UserID { get { return _UserID; } set { _UserID = value; } }
        public int ShopID { get { return _ShopID; } set { _ShopID = value; } }
    }

    /// <summary>
    /// Unlike MessageLogRequest, this has only one constructor. Log file, description, duration,
    /// action type and ID, user, shop and result are all set through the properties after creation.
    /// </summary>
    public class ActionLogRequest : IActionLogRequest
    {
        private LogFileIdentifier _LogFileID;
        private int _Priority;
        private string _Message;
        private string _Description;
        private DateTime _TimeStamp;
        private double _Duration;
        private LogRequestType _RequestType;
        private ActionType _ActionType;
        private Guid _ActionID;
        private int _UserID;
        private int _ShopID;
        private object _Result;

        /// <summary>
        /// Timestamped with the local creation time, like the chained MessageLogRequest
        /// constructors.
        /// </summary>
        public ActionLogRequest(int priority, string message)
        {
            _Priority = priority;
            _Message = message;
            _TimeStamp = DateTime.Now;
        }

        public LogFileIdentifier LogFileID { get { return _LogFileID; } set { _LogFileID = value; } }
        public int Priority { get { return _Priority; } set { _Priority = value; } }
        public string Message { get { return _Message; } set { _Message = value; } }
        public string Description { get { return _Description; } set { _Description = value; } }
        public DateTime TimeStamp { get { return _TimeStamp; } set { _TimeStamp = value; } }
        public double Duration { get { return _Duration; } set { _Duration = value; } }
        public LogRequestType RequestType { get { return _RequestType; } set { _RequestType = value; } }
        public ActionType ActionType { get { return _ActionType; } set { _ActionType = value; } }
        public Guid ActionID { get { return _ActionID; } set { _ActionID = value; } }
        public int UserID { get { return _UserID; } set { _UserID = value; } }
        public int ShopID { get { return _ShopID; } set { _ShopID = value; } }
        public object Result { get { return _Result; } set { _Result = value; } }
    }
}
