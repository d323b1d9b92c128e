/*
 * Hosts the status strip and keeps the message state: a current item, a stack of earlier items and
 * a default text. The constructor fills the profile, currency and language labels from
 * InstanceInfo.Infrastructure, so that must be set before the control is built. Picking a language
 * in the drop-down stores it in the infrastructure and the SQL configuration, and
 * UpdateSelectedLanguages keeps the check mark and button text in line with it. A 500 ms timer
 * expires timed items, falling back through the stack to DefaultStatus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.StatusBar
{
  // Control v sobe zapouzdřuje StatusStrip
  public partial class StatusBarControl : UserControl
  {
    /// <summary>
    /// Items saved by ShowTempStatus, with the most recent on top; created only at the end of the
    /// constructor.
    /// </summary>
    private Stack<StatusItem> history;
    public StatusItem CurrentItem;
    private string defaultStatus;
    
    public StatusBarControl()
    {
      this.InitializeComponent();
      this.statusLabelInfo.Text = string.Empty;
      this.statusLabelShopName.Text = string.Empty;
      this.statusLabelUserName.Text = string.Empty;

      this.StatusStrip.CanOverflow = true;

      this.btnActiveLanguage.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.SelectInterfaceLanguage);

      ShowLanguages();

      ShowDefaultCurrency();

      ShowActiveProfile();

      this.history = new Stack<StatusItem>();
    }

    public Stack<StatusItem> History
    {
      get { return history; }
    }

    public StatusStrip StatusStrip
    {
      get{return statusStrip;}
    }
  
    public ToolStripLabel StatusLabelInfo
    {
      get{return statusLabelInfo;}
    }

    public ToolStripLabel StatusLabelShopName
    {
      get { return statusLabelShopName; }
    }

    public ToolStripLabel StatusLabelUserName
    {
      get { return statusLabelUserName; }
    }

    public ToolStripLabel StatusLabelWarehouse
    {
      get { return statusLabelWarehouse; }
    }

    /// <summary>
    /// Rebuilds the drop-down from the profile's ProfileLanguages, labelling each item "Name
    /// (ExternalID)" with its Language in Tag. The default entry's key goes into deflangid for the
    /// fallback in UpdateSelectedLanguages.
    /// </summary>
    public void ShowLanguages()
    {
      btnActiveLanguage.DropDownItems.Clear();
      // Without an active profile (the warehouse not reached, or none set up) the menu stays
      // empty, as the profile label is hidden.
      if (InstanceInfo.Infrastructure.BusinessCore == null || InstanceInfo.Infrastructure.BusinessCore.ActiveProfile == null)
        return;
      BasicCollection languages = (BasicCollection)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("ProfileLanguages");
      for (int i = 0; i <= languages.Count - 1; i++)
      {
        ToolStripMenuItem menuItem = new ToolStripMenuItem();
        menuItem.Text = string.Format("{0} ({1})",
          (languages[i] as BaseBusinessObject).GetValue("Language.Name"),
          (languages[i] as BaseBusinessObject).GetValue("Language.ISObject.ExternalID"));
        menuItem.Tag = (languages[i] as BaseBusinessObject).GetValue("Language");

        bool IsDefault = (bool)(languages[i] as BaseBusinessObject).GetValue("IsDefault");
        if (IsDefault)
        {
          this.deflangid = (menuItem.Tag as Language).PrimaryKey;
        }
        menuItem.Click += new EventHandler(menuItem_Click);
        menuItem.CheckedChanged += new EventHandler(menuItem_CheckedChanged);
        btnActiveLanguage.DropDownItems.Add(menuItem);
      }
      this.UpdateSelectedLanguages();
    }

    /// <summary>
    /// Hides the profile label when there is no active profile or its TextID cannot be read; in the
    /// failing case the text is also emptied.
    /// </summary>
    public void ShowActiveProfile()
    {
      if (InstanceInfo.Infrastructure.BusinessCore == null || InstanceInfo.Infrastructure.BusinessCore.ActiveProfile == null)
        lblProfile.Visible = false;
      else
      {
        string txt = string.Empty;
        try
        {
          txt = (string)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("TextID");
        }
        catch
        {
          lblProfile.Visible = false;
        }
        lblProfile.Text = txt;
        lblCurrency.Visible = true;
      }

    }

    /// <summary>
    /// Uses the currency name in the selected language, falling back to TextID if reading it
    /// throws, and appends a non-empty code in brackets: "Euro" and "EUR" give "Euro (EUR)".
    /// </summary>
    public void ShowDefaultCurrency()
    {
      if (InstanceInfo.Infrastructure.DefaultCurrency == null)
        lblCurrency.Visible = false;
      else
      {
        string txt = string.Empty;
        try
        {
          txt = InstanceInfo.Infrastructure.DefaultCurrency.SelectedLangAttrs.Name;
        }
        catch
        {
          txt = InstanceInfo.Infrastructure.DefaultCurrency.ISObject.TextID;
        }
        if (InstanceInfo.Infrastructure.DefaultCurrency.Code != string.Empty)
          txt = txt + " " + "(" + InstanceInfo.Infrastructure.DefaultCurrency.Code + ")";
        lblCurrency.Text = txt;
        lblCurrency.Visible = true;
      }
    }

    /// <summary>
    /// The wait cursor is restored in finally, so a failing configuration write does not leave it
    /// on screen.
    /// </summary>
    void menuItem_Click(object sender, EventArgs e)
    {
      System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
      try
      {
        InstanceInfo.Infrastructure.ActiveLanguage = (Language)((ToolStripMenuItem)sender).Tag;
        InstanceInfo.Infrastructure.SQLConfig.WriteValue("core.Settings", "ActiveLanguage", InstanceInfo.Infrastructure.ActiveLanguage.IDLanguage);
        InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }
    private void menuItem_CheckedChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Checks the first item whose IDLanguage equals the active language and copies its text to the
    /// button; ActiveLanguage must be set whenever the menu has items.
    /// </summary>
    public void UpdateSelectedLanguages()
    {
      bool changed = false;
      for (int i = 0; i <= btnActiveLanguage.DropDownItems.Count - 1; i++)
      {
        changed = ((Language)btnActiveLanguage.DropDownItems[i].Tag).IDLanguage == InstanceInfo.Infrastructure.ActiveLanguage.IDLanguage;
        ((ToolStripMenuItem)btnActiveLanguage.DropDownItems[i]).Checked = changed;
        if (changed)
        {
          btnActiveLanguage.Text = btnActiveLanguage.DropDownItems[i].Text;
          break;
        }
      }
      // When no item matches, the item whose IDLanguage equals deflangid becomes checked and
      // active, and that choice is written to the configuration.
      if (!changed)
      {
        for (int i = 0; i < btnActiveLanguage.DropDownItems.Count; i++)
        {
          if ((btnActiveLanguage.DropDownItems[i].Tag as Language).IDLanguage == this.deflangid)
          {
            ((ToolStripMenuItem)btnActiveLanguage.DropDownItems[i]).Checked = true;
            btnActiveLanguage.Text = btnActiveLanguage.DropDownItems[i].Text;
            InstanceInfo.Infrastructure.ActiveLanguage = (Language)btnActiveLanguage.DropDownItems[i].Tag;
            InstanceInfo.Infrastructure.SQLConfig.WriteValue("core.Settings", "ActiveLanguage", InstanceInfo.Infrastructure.ActiveLanguage.IDLanguage);
          }
        }
      }
    }
    private int deflangid = 0;
    private void btnActiveLanguage_Click(object sender, EventArgs e)
    {

    }

    public string DefaultStatus
    {
      get { return defaultStatus; }
      set { defaultStatus = value; }
    }


    internal void RunTimer()
    {
      timer1.Enabled = true;
    }


    /// <summary>
    /// Stops only when the stack is empty and the current item has no positive timeout; while
    /// anything is stacked the timer keeps ticking.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e)
    {
      CheckCurrentItemTimeout();
      if (!((History.Count != 0)||((CurrentItem != null)&&(CurrentItem.Timeout > 0))))
        timer1.Enabled = false;
    }

    private void CheckCurrentItemTimeout()
    {
      if ((CurrentItem != null)&&(CurrentItem.Timeout > 0))
      {
        if (CurrentItem.Timeouted())
        {
          DoCurrentItemTimeouted();
        }
      }
    }

    /// <summary>
    /// The next saved item is popped and checked again at once, so a chain of expired items is
    /// dropped in one tick. A popped 5-second item inserted 10 seconds ago is discarded too. The
    /// final text, or DefaultStatus, gets the 200-pixel minimum width.
    /// </summary>
    private void DoCurrentItemTimeouted()
    {
      if (History.Count > 0)
      {
        CurrentItem = History.Pop();
        CheckCurrentItemTimeout();
      }
      else
        CurrentItem = null;
      string text = DefaultStatus;
      if (CurrentItem != null)
        text = CurrentItem.Text;
      StatusLabelInfo.Text = text;
      int w;
      using (Graphics g = this.CreateGraphics())
        w = (int)g.MeasureString(text, InstanceInfo.Instance.StatusLabelInfo.Font).Width + 5;
      StatusLabelInfo.Width = w <= 200 ? 200 : InstanceInfo.Instance.StatusLabelInfo.Width = w;
      this.StatusLabelInfo.Invalidate();
      this.Invalidate();
    }

    /// <summary>
    /// Clears saved items and stops the timer, so no expiry can bring an old text back.
    /// </summary>
    internal void ResetHistory()
    {
      History.Clear();
      this.timer1.Enabled = false;
    }

    /// <summary>
    /// ToArray lists a stack from top to bottom, so items[0] is the most recently pushed item; its
    /// text changes in place and nothing is redrawn now.
    /// </summary>
    internal void SetMainStatusItem(string text)
    {
      if (History.Count > 0)
      {
        StatusItem[] items = History.ToArray();
        StatusItem item = items[0];
        item.Text = text;
      }
    }
  }
}
