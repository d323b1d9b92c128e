using System;

namespace Quaretix.InShop.Designer.Modules.StatusBar
{
  /// <summary>
  /// reprezentuje zprávu ve statusbaru
  /// </summary>
  public class StatusItem
  {
    /// <summary>
    /// text zprávy
    /// </summary>
    public string Text;

    /// <summary>
    /// čas vzniku zprávy
    /// </summary>
    public DateTime Inserted;

    /// <summary>
    /// timeout pro časové omezení platnosti zprávy ve statusbaru
    /// pokud je nastavena na &lt;= 0 zpráva neexpiruje a stav se musí resetovat
    /// </summary>
    public int Timeout;

    /// <summary>
    /// A Timeout of -1 makes a message that never expires.
    /// </summary>
    public StatusItem(string text)
    {
      this.Text = text;
      this.Inserted = DateTime.Now;
      this.Timeout = -1;
    }

    public StatusItem(string text, int timeout)
    {
      this.Text = text;
      this.Inserted = DateTime.Now;
      this.Timeout = timeout;
    }

    /// <summary>
    /// Timeout is in seconds. A message inserted at time T with Timeout 5 counts as expired once
    /// the current time is later than T + 5 s.
    /// </summary>
    internal bool Timeouted()
    {
      return (Timeout <= 0) ? false : Inserted.AddSeconds(Timeout) < DateTime.Now;
    }
  }
}
