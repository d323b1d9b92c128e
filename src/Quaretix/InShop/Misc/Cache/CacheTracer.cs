/*
 * Collects trace lines for one cache operation and writes them to the cache file log only when the
 * tracer is enabled and its raised priority passes the log's minimum. Callers raise the priority
 * with LogPrioritySet as problems occur, then call FlushWithPriority at the end of the operation.
 * CacheLogObject formats debug messages with the calling method, file and line and sends them to a
 * LogObject. CacheFileLog chooses where the log file lives and skips every write when none could
 * be opened.
 */
using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Web;

using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Misc.Cache {
  public class CacheTracer {
    #region variables and properties
    private CacheFileLog _fileLog;

    private List<string> _lines = new List<string>();

    private bool _enabled = false;

    private LoggingPriority _priority = LoggingPriority.Debug;
    #endregion

    #region constructor
    internal CacheTracer(CacheFileLog log, bool enabled) {
      _fileLog = log;
      _enabled = enabled;
    }

    internal CacheTracer(CacheFileLog log, bool enabled, LoggingPriority priority) {
      _fileLog = log;
      _enabled = enabled;
      _priority = priority;
    }
    #endregion

    #region methods
    internal LoggingPriority LogPriority {
      get {
        return _priority;
      }
    }

    /// <summary>
    /// With bIfGreater set, the priority can only rise, so a later Warning never lowers an earlier
    /// Error.
    /// </summary>
    internal void LogPrioritySet(LoggingPriority priority, bool bIfGreater) {
      if (bIfGreater) {
        if (priority > _priority) {
          _priority = priority;
        }
      }
      else {
        _priority = priority;
      }
    }

    /// <summary>
    /// A disabled tracer drops every line, and its flushes do nothing.
    /// </summary>
    internal void Add(string Line) {
      if (!_enabled) return;

      _lines.Add(Line);
    }

    /// <summary>
    /// Writes at the file log's default priority, ignoring _priority.
    /// </summary>
    internal void Flush() {
      if (!_enabled) return;

      foreach (string s in _lines) {
        _fileLog.Write(s);
      }
      _lines.Clear();
    }

    internal void FlushWithPriority() {
      FlushWithPriority(_priority);
    }

    internal void FlushWithPriority(LoggingPriority priority) {
      if (!_enabled) return;

      // Lines are written only when the log's minimum compares below the priority and the priority
      // is not OFF; the buffer is cleared either way.
      if (_fileLog.GetMinPriorityToLog() < priority && priority != LoggingPriority.OFF) {
        foreach (string s in _lines) {
          _fileLog.Write(s, priority);
        }
      }
      _lines.Clear();
    }
    #endregion
  }

  public class CacheLogObject
  {
    public LogObject LogObject
    {
      get { return _logObject; }
      set { _logObject = value; }
    }
    private LogObject _logObject;

    public void DebugToDB(params string[] descrParams)
    {
      if (getDebugEnabled())
      {
        try
        {
          // Frame 1 is the direct caller of this overload, so calls made through the parameterless
          // DebugToDB report that method rather than its caller.
          StackFrame sf = new StackFrame(1, true);
          MethodBase mb = sf.GetMethod();
          string methodName = mb != null ? mb.Name : "";
          string fileName = sf.GetFileName();
          if (fileName != null) fileName = Path.GetFileName(fileName);
          int rowNumber = sf.GetFileLineNumber();

          string source = String.Format("{1} ({2}) - {0}", methodName, Convert.ToString(fileName), Convert.ToString(rowNumber));

          // The thread id is padded to four digits, so thread 7 becomes "0007", and each parameter
          // is then appended after a semicolon.
          string descr = "ID: " + Convert.ToString(Thread.CurrentThread.ManagedThreadId).PadLeft(4, '0');
          foreach (string desc in descrParams)
          {
            descr += String.Format(";{0}", desc);
          }

          MessageLogRequest request =
            new MessageLogRequest(LogFileIdentifier.Misc, (int)LogFileSeverity.Debug,
                                  source, descr, DateTime.Now, LogRequestType.Debug);
          _logObject.WriteMessage(request);
        }
        catch
        {
          //catch at all
        }
      }
    }
    public void DebugToDB()
    {
      // Passes one empty string, so the description ends with a trailing semicolon.
      DebugToDB(new string[] { string.Empty });
    }


    private bool getDebugEnabled()
    {
      // Debug output is produced only when a log object is set and its MinimalMessagePriority is
      // at least 8.
      return _logObject != null && _logObject.MinimalMessagePriority >= 8;
    }
    
  }

  internal class CacheFileLog
  {
    /// <summary>
    /// Limit of CacheManager log file size is 20MB
    /// </summary>
    public static int MAX_LOG_SIZE = 20000000;

    private FileLog.FileLog fileLog = null;

    public CacheFileLog(string logDirectory)
    {
      string logFile;

      // In an ASP.NET application the log goes under Logs in the application path and logDirectory
      // is ignored. Otherwise logDirectory is used. If neither applies or creation fails, fileLog
      // stays null and every write is skipped.
      if (!String.IsNullOrEmpty(HttpRuntime.AppDomainAppId))
      // Is this an ASP.NET application?
      {
        logFile = Path.Combine(HttpRuntime.AppDomainAppPath, @"Logs\" + "CacheManager.log");

        fileLog = new FileLog.FileLog(logFile, 5000, LoggingPriority.Information, MAX_LOG_SIZE);
      }
      else if (String.IsNullOrEmpty(logDirectory) == false)
      {
        try
        {
          logFile = Path.Combine(logDirectory, "CacheManager.log");

          fileLog = new FileLog.FileLog(logFile, 5000, LoggingPriority.Information, MAX_LOG_SIZE);
        }
        catch
        {
        }
      }
    }

    public void Write(string Text) { 
      if (fileLog != null) fileLog.Write(Text); 
    }
    public void Write(Exception E, LoggingPriority Priority) { 
      if (fileLog != null) fileLog.Write(E, Priority); 
    }
    public void Write(string Text, LoggingPriority Priority) { 
      if (fileLog != null) fileLog.Write(Text, Priority); 
    }
    public LoggingPriority GetMinPriorityToLog() {
      if (fileLog != null) {
        return fileLog.MinPriority;
      }

      // Without an open file, OFF is returned.
      return LoggingPriority.OFF;
    }
  }
}
