using System;
using System.Diagnostics;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
  /// <summary>
  /// Writes caught exceptions and events of the Designer to its protocol: exceptions to the error log
  /// of the infrastructure when one is given (where the Designer's errors are read), events to its
  /// debug log, both to the trace listeners.
  /// </summary>
  public class ProtocolSender
  {
    private static readonly ProtocolSender instance = new ProtocolSender();

    public static ProtocolSender Instance
    {
      get { return instance; }
    }

    public void LogException(Exception ex)
    {
      LogException(ex, null, null);
    }

    public void LogException(Exception ex, DesignerInfrastructure infrastructure)
    {
      LogException(ex, infrastructure, null);
    }

    public void LogException(Exception ex, DesignerInfrastructure infrastructure, string note)
    {
      string text = "EXCEPTION " + (string.IsNullOrEmpty(note) ? string.Empty : note + Environment.NewLine) + (ex != null ? ex.ToString() : "(null)");
      write(text, null);
      if (infrastructure != null)
        infrastructure.WriteError(text);
    }

    public void LogEvent(string text)
    {
      write("EVENT " + text, null);
    }

    public void LogEvent(string text, DesignerInfrastructure infrastructure)
    {
      write("EVENT " + text, infrastructure);
    }

    private void write(string text, DesignerInfrastructure infrastructure)
    {
      text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text;
      Trace.WriteLine(text);
      if (infrastructure != null)
        infrastructure.WriteDebug(text);
    }
  }
}
