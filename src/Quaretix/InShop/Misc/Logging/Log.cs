using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// Describes a logged database query. Priority is a plain int, not LoggingPriority.
    /// </summary>
    public interface ISQLActionLogRequest
    {
        /// <summary>
        /// LogFile Identifier
        /// </summary>
        LogFileIdentifier LogFileID { get; set; }
        /// <summary>
        /// Log priority
        /// </summary>
        int Priority { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Log timestamp
        /// </summary>
        DateTime TimeStamp { get; set; }
        /// <summary>
        /// Duration
        /// </summary>
        TimeSpan Duration { get; set; }
        /// <summary>
        /// Action type
        /// </summary>
        ActionType ActionType { get; set; }
        /// <summary>
        /// Unique ID of this action
        /// </summary>
        Guid ActionID { get; set; }
        /// <summary>
        /// Query
        /// </summary>
        string SQLQuery { get; set; }
        /// <summary>
        /// Server name
        /// </summary>
        string SQLServerName { get; set; }
        /// <summary>
        /// ID of this logged in user
        /// </summary>
        int UserID { get; set; }
        /// <summary>
        /// ID of Shop
        /// </summary>
        int ShopID { get; set; }
    }

    /// <summary>
    /// DefaultLog is 0, so a request whose LogFileID was never set targets the default log.
    /// </summary>
    public enum LogFileIdentifier
    {
        DefaultLog = 0,
        BusinessLayer = 1,
        DatabaseLayer = 2,
        PresentationLayer = 3,
        MicroCore = 4,
        ExternalModules = 5,
        DeepCodeScan = 6,
        InShopLog = 7,
        FileVWeb = 8,
        FileDebug = 9,
        Debug = 10,
        ERROR_LOG = 11,
        SQLLOG = 12,
        Misc = 13
    }

    public interface IMessageLogRequest
    {
        /// <summary>
        /// LogFile Identifier
        /// </summary>
        LogFileIdentifier LogFileID { get; set; }
        /// <summary>
        /// Log priority
        /// </summary>
        int Priority { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        string Message { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Log timestamp
        /// </summary>
        DateTime TimeStamp { get; set; }
        /// <summary>
        /// Request type
        /// </summary>
        LogRequestType RequestType { get; set; }
        /// <summary>
        /// ID of this logged in user
        /// </summary>
        int UserID { get; set; }
        /// <summary>
        /// ID of Shop
        /// </summary>
        int ShopID { get; set; }
    }

    /// <summary>
    /// Numbering starts at 1, so an unset field (0) matches none of the named values.
    /// </summary>
    public enum LogRequestType 
    { 
        Information = 1, 
        Warning = 2, 
        Error = 3,
        Info = 4,
        Debug = 5,
        normal = 6,
        Start = 7,
        Insert = 8,
        Audit = 9,
        File = 10,
        Additional = 11,
        BusinessLayer = 12,
        REQUEST_WARNING = 13,
        REQUEST_ERROR = 14,
        IError = 15,
        FailSaveBusinessLayerError = 16,
        ReservedAmountCalculation = 17
    }

    public interface ILogger
    {
        void LogException(Exception ex);
        /// <summary>
        /// Same as LogException(ex), with extra caller-supplied text.
        /// </summary>
        void LogException(Exception ex, string note);
    }

    public enum ActionType
    {
        /// <summary>
        /// ActionStart is 0, so an unset ActionType reads as a start.
        /// </summary>
        ActionStart = 0, 
        ActionFinish = 1
    }

    /// <summary>
    /// Describes a logged action. Unlike IMessageLogRequest, it adds duration, action type and ID,
    /// and a result.
    /// </summary>
    public interface IActionLogRequest
    {
        /// <summary>
        /// LogFile Identifier
        /// </summary>
        LogFileIdentifier LogFileID { get; set; }
        /// <summary>
        /// Log priority
        /// </summary>
        int Priority { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        string Message { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Log timestamp
        /// </summary>
        DateTime TimeStamp { get; set; }
        /// <summary>
        /// Duration
        /// </summary>
        double Duration { get; set; }
        /// <summary>
        /// Request type
        /// </summary>
        LogRequestType RequestType { get; set; }
        /// <summary>
        /// Action type
        /// </summary>
        ActionType ActionType { get; set; }
        /// <summary>
        /// Unique ID of this action
        /// </summary>
        Guid ActionID { get; set; }
        /// <summary>
        /// ID of this logged in user
        /// </summary>
        int UserID { get; set; }
        /// <summary>
        /// ID of Shop
        /// </summary>
        int ShopID { get; set; }
        /// <summary>
        /// Result
        /// </summary>
        object Result { get; set; }
    }
}
