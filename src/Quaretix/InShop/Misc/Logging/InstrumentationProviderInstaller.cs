/*
 * Declares three WMI event types for message, action and SQL action log records, plus an installer
 * that registers the assembly's instrumentation schema with WMI. Each class derives from
 * BaseEvent, so it is a WMI event whose public fields become event properties, raised through the
 * inherited Fire method.
 */
using System.ComponentModel;
using System.Management.Instrumentation;

namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// RunInstaller(true) lets installer tools such as InstallUtil find this class and run the base
    /// installer's schema registration.
    /// </summary>
    [RunInstaller(true)]
    public class InstrumentationProviderInstaller : DefaultManagementProjectInstaller
    {
        public InstrumentationProviderInstaller()
            : base()
        {
        }
    }

    public class WMIMessageLogRequest : BaseEvent
    {
        // Fields
        public int LogFileID;
        public int Priority;
        public string Message;
        public string Description;
        public long TimeStamp;
        public int RequestType;
        public string MessageID;
        public int ShopID;
        public int UserID;
        public WMIMessageLogRequest() { }
    }

    /// <summary>
    /// Holds the same fields as the message record, with an ActionID in place of MessageID plus a
    /// Duration and an ActionType flag.
    /// </summary>
    public class WMIActionLogRequest : BaseEvent
    {
        // Fields    
        public int LogFileID;
        public int Priority;
        public string Message;
        public string Description;
        public long TimeStamp;
        public int RequestType;
        public string ActionID;
        public int ShopID;
        public int UserID;
        public double Duration;
        public bool ActionType;
        public WMIActionLogRequest() { }
    }

    /// <summary>
    /// Extends the action record with the SQL query text, its parameters, database name and server
    /// name, all as plain strings.
    /// </summary>
    public class WMISQLActionLogRequest : BaseEvent
    {
        // Fields    
        public int LogFileID;
        public int Priority;
        public string Message;
        public string SqlQuery;
        public string SqlParameters;
        public string SqlDatabaseName;
        public string SqlServerName;
        public long TimeStamp;
        public int RequestType;
        public string ActionID;
        public int ShopID;
        public int UserID;
        public double Duration;
        public bool ActionType;
        public WMISQLActionLogRequest() { }
    }
}
