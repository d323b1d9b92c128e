/*
 * A wizard page that encrypts personal data in a SQL database and tracks progress in the
 * dbo.EncryptionStatus and dbo.EncryptionLog tables. When the page is shown it blocks the Next
 * step, reads the status row, and starts a background count of account, address and optional-field
 * rows. One BackgroundWorker does both the counting and the encryption run, and its completion
 * handler is swapped before each start, so only one task runs at a time. An encryption run works
 * through three stored procedures in batches and reports progress to the UI thread. Cancelling
 * goes through a lock-guarded flag that the worker checks after each batch. The Next step is
 * enabled only once the status row reports the run as finished.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using System.Drawing;
using Microsoft.Win32; 
using System.ComponentModel;
using Quaretix.InShop.Designer.Languages;
using System.Threading;
using System.Data.SqlClient;
using System.Data;

namespace Quaretix.InShop.Designer.Modules.WizardModule.DataProtection 
{
  /// <summary>
  /// Implements wizard page for data encryption (definition).
  /// </summary>
  [Localisation(ControlName = "DataProtectionWizard.EncryptionPage", TableName = "Wizards")]
  public class EncryptionPage : UserControl, IWizardPageExtend 
  {
    private const string CONFIG_SECTION_NAME = "Modules.WizardModule.FirstRunWizard";
    private const string SHOW_WIZARD_COMPUTER_USER_KEY = "DontShowFirstRunWizardAgain.{0}.{1}";

    /// <summary>
    /// Set to false while the Load handler localizes the page and back to true afterwards.
    /// </summary>
    private bool enableEvents = true;
    /// <summary>
    /// Guards _cancelRequest, which the UI thread sets and the worker thread reads.
    /// </summary>
    private object _cancelLocker = new object();
    private bool _cancelRequest = false;
    /// <summary>
    /// Last status read from the database. Shown and the completion handler refresh it; Validate
    /// loads it only if it is still null. Its Counts member is replaced when a count finishes.
    /// </summary>
    private EncryptionStatus _encryptionStatus;
    
    /// <summary>Wizard page key.</summary>
    public static string Key
    {
      get { return "EncryptionPage"; }
    }
    
    /// <summary>
    /// Wizard page key.
    /// </summary>
    public String PageKey
    {
      get
      {
        return Key;
      }
    }
    
    /// <summary>
    /// Wizard page localised caption.
    /// </summary>
    public String PageCaption 
    {
      get 
      {
        return getText("PageCaption");
      }
    }    

    /// <summary>
    /// Navigator caption (left window part text).
    /// </summary>
    public string NavigatorCaption
    {
      get 
      { 
        return getText("navigatorCaption"); 
      }
    }

    /// <summary>
    /// Default key of next wizard page. Changeable by callers (main wizard).
    /// </summary>
    public string MainNextPageKey
    {
      // Always PasswordHashingPage; NextPageKey returns this same value.
      get { return PasswordHashingPage.Key; }
    }

    /// <summary>
    /// Indicates key of next page.
    /// </summary>
    public string NextPageKey
    {
      get 
      { 
        return MainNextPageKey;
      }
    }
    
    private DefaultWizard _wizard;    
    /// <summary>
    /// Wizard instance, set by wizard manager.
    /// </summary>
    public DefaultWizard Wizard
    {
      get { return _wizard;}
      set 
      { 
        _wizard = value;
      }
    }

    /// <summary>
    /// Validate.
    /// </summary>
    /// <returns></returns>
    public ValidationResult ValidAndSave()
    {
      // Nothing is saved here: the run writes its own state to the database, so this only
      // validates.
      return Validate();
    }
    
    /// <summary>
    /// Run validation only, no save on current page.
    /// </summary>
    /// <returns></returns>
    public ValidationResult Validate()
    {
      ValidationResult result = new ValidationResult();

      // Validate can run before Shown has read the status, so the status is loaded on demand here.
      if (_encryptionStatus == null)
        _encryptionStatus = getEncryptionStatus();
      
      // Only FINISHED passes. NOT_FINISHED, NOT_ENCRYPTED and UNKNOWN (from a failed read or a
      // missing row) all fail with the fixed message below.
      result.Result = (_encryptionStatus.Status == EncryptionStatus.EnumEncryptionStatus.FINISHED);

      if (!result.Result)
        result.ResultMsg = "Šifrování dat ještě nebylo dokončeno";
      
      return result;
    }

    /// <summary>
    /// HelpKeyword value, used by FormHelpProvider on F1 events.
    /// Common. Implements IWizardPage interface.
    /// </summary>
    public string HelpKeyword
    {
      get
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Common. Notifies wizard page, that has been shown to user.
    /// </summary>
    public void Shown()
    {
      // Next stays disabled until showStatus sees FINISHED and enables it again.
      Wizard.DisableMoveToNextStep();
      _encryptionStatus = getEncryptionStatus();
      this.showStatus(); 
      // Counting runs on the worker, so the labels show counts only after
      // backgroundWorker1_CountingCompleted.
      StartCountingItemsToEncrypt();
    }
    
    /// <summary>
    /// The page keeps its state in the database itself: the wizard saves nothing for it.
    /// </summary>
    public bool CallSaveOnNextPage { get { return false; } }
    public bool NotCallSaveOnCloseWizard { get { return true; } }

    /// <summary>
    /// Indicates, if current page can be safely closed.
    /// </summary>
    public bool CanClose
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// External event, called by wizard manager before wizard is being closed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void WizardClosing(object sender, FormClosingEventArgs e)
    {
      // Only a running worker needs handling. Either task may be running, and both respond only to
      // the cancel flag.
      if(this.backgroundWorker1.IsBusy)
      {
        this.Cursor = Cursors.WaitCursor;
        try
        {
          this.setCancelRequest();
          
          DateTime startTime = DateTime.Now;

          // The worker's completion is posted to this UI thread, and IsBusy clears only when that
          // posted call runs. Pumping messages here lets it run; without it, the loop would hold
          // the thread and IsBusy would never clear.
          Application.DoEvents();

          while(this.backgroundWorker1.IsBusy)
          {
            System.Threading.Thread.Sleep(100);
            Application.DoEvents(); 
            
            // Gives up after about five seconds, and the wizard then closes even if the worker is
            // still busy. A stored-procedure batch in progress is not interrupted.
            if((DateTime.Now - startTime).TotalSeconds > 5)
            {
              break;
            }
          }
        }
        finally
        {
          this.Cursor = Cursors.Default;
        }
      }
    }
    
    #region Wizard page events
    
    private void WizardPageStart_Load(object sender, EventArgs e)
    {
      enableEvents = false;

      // Localizes with the "Normal" set under the prefix "DataProtectionWizard.EncryptionPage".
      InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("Normal", this, "DataProtectionWizard." + PageKey);

      enableEvents = true;
    }

    /// <summary>
    /// Gets localised text by key path in PageKey token.
    /// </summary>
    /// <param name="key">Relative key path, eg ShopContact1.PageCaption.</param>
    /// <returns>Localized string.</returns>
    private string getText(string key)
    {
      // For example, getText("PageCaption") looks up
      // "DataProtectionWizard.EncryptionPage.PageCaption".
      return InstanceInfo.Infrastructure.LanguageManager.GetString("DataProtectionWizard." + PageKey + "." + key);
    }

    /// <summary>
    /// help provider events
    /// </summary>
    private void hlpName_MouseHover(object sender, System.EventArgs e)
    {
      // Switches the help icon to its colored image while the pointer is over it; MouseLeave
      // switches back to the grey one.
      if (sender is PictureBox)
        (sender as PictureBox).Image = global::WizardModule.Properties.Resources.Help_16x16;
    }

    /// <summary>
    /// help provider events
    /// </summary>
    private void hlpName_MouseLeave(object sender, System.EventArgs e)
    {
      if (sender is PictureBox)
        (sender as PictureBox).Image = global::WizardModule.Properties.Resources.Help_grey_16x16;
    }    
    #endregion
  
    public EncryptionPage()
    {
      this.InitializeComponent();

      // Localization is skipped when the infrastructure or its language manager is null, so the
      // control can still be created without them.
      if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
        InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
    }

    private void btnRunEncryption_Click(object sender, EventArgs e)
    {
      StartRunEncryption();
    }

    /// <summary>
    /// Outcome of doRunEncryption, passed back through e.Result. Success sets Result; a user cancel
    /// sets Cancel with Result false; any other exception sets Error. Only the Total counts are
    /// filled in.
    /// </summary>
    private class EncryptionResult
    {
      public bool Result = false;
      public int AccountsCount = 0;
      public int AddressesCount = 0;
      public int SubjectOptionalFieldsCount = 0;

      public int TotalAccountsCount = 0;
      public int TotalAddressesCount = 0;
      public int TotalSubjectOptionalFieldsCount = 0;

      public Exception Error;

      bool _cancel;
      public bool Cancel 
      {
        get { return _cancel; }
        set { this._cancel = value; }
      }
    }
    
    #region Encryption status and items counts

    /// <summary>
    /// Snapshot of the status row plus the latest item counts. Result false means the row could not
    /// be read, and Error is set if an exception caused that.
    /// </summary>
    private class EncryptionStatus
    {
      public enum EnumEncryptionStatus
      {
        UNKNOWN = 0,
        NOT_ENCRYPTED = 1,
        NOT_FINISHED = 2,
        FINISHED = 3 
      }

      public Exception Error;
      /// <summary>
      /// UNKNOWN remains when the read fails or finds no row.
      /// </summary>
      public EncryptionStatus.EnumEncryptionStatus Status = EncryptionStatus.EnumEncryptionStatus.UNKNOWN;
      public bool Result = false;
      public bool IsActive = false;
      public bool WasBackup = false;
      public ItemsCounts Counts = new ItemsCounts();
    }

    /// <summary>
    /// Counts from doCountItemsToEncrypt. For example, 10 accounts with 4 encrypted leaves
    /// AccountsRemainsToEncrypt at 6. The three remainders add up to RemainsToEncryptSum.
    /// </summary>
    private class ItemsCounts
    {
      public Exception Error;

      public int AccountsRemainsToEncrypt
      {
        get { return this.AccountsTotal - this.AccountsEncrypted; }
      }

      public int AddressesRemainsToEncrypt
      {
        get { return this.AddressesTotal - this.AddressesEncrypted; }
      }

      private int OptFieldsRemainsToEncrypt
      {
        get { return this.OptFieldsTotal - this.OptFieldsEncrypted; }
      }

      public int RemainsToEncryptSum
      {
        get { return AccountsRemainsToEncrypt + AddressesRemainsToEncrypt + OptFieldsRemainsToEncrypt; }
      }

      public int TotalSum
      {
        get { return AccountsTotal + AddressesTotal + OptFieldsTotal; }
      }

      public int FinishedSum
      {
        get { return AccountsEncrypted + AddressesEncrypted + OptFieldsEncrypted; }
      }

      public bool Result = false;
      public int AccountsTotal = 0;
      public int AccountsEncrypted = 0;
      public int AddressesTotal = 0;
      public int AddressesEncrypted = 0;
      public int OptFieldsTotal = 0;
      public int OptFieldsEncrypted = 0;
    }

    /// <summary>
    /// Returns defValue for a NULL column. A negative index throws, and other index errors come
    /// from the reader itself.
    /// </summary>
    private bool readBool(SqlDataReader reader, int field, Boolean defValue)
    {
      if (reader == null) throw new ArgumentNullException("Reader must be valid");
      if (field < 0) throw new ArgumentException("Field index is out of bounds.");
      if (reader.IsDBNull(field)) return defValue;

      Boolean value = reader.GetBoolean(field);

      return value;
    }

    private Int32 readInt(SqlDataReader reader, int field, Int32 defValue)
    {
      if (reader == null) throw new ArgumentNullException("Reader must be valid");
      if (field < 0) throw new ArgumentException("Field index is out of bounds.");
      if (reader.IsDBNull(field)) return defValue;

      Int32 value = reader.GetInt32(field);

      return value;
    }
    
    /// <summary>
    /// Reads a one-byte column (GetByte) and widens it to Int16. NULL gives defValue.
    /// </summary>
    private Int16 readByte(SqlDataReader reader, int field, Int16 defValue)
    {
      if (reader == null) throw new ArgumentNullException("Reader must be valid");
      if (field < 0) throw new ArgumentException("Field index is out of bounds.");
      if (reader.IsDBNull(field)) return defValue;

      Int16 value = reader.GetByte(field);

      return value;
    }

    /// <summary>
    /// Reads the row with intID=1. When bitEncryptionFinished is set, the status is FINISHED.
    /// Otherwise an intStatus above zero, meaning a run has started, gives NOT_FINISHED, and zero
    /// or NULL gives NOT_ENCRYPTED. For example, intStatus 2 with the finished flag clear gives
    /// NOT_FINISHED. IsActive copies bitDataEncrypted.
    /// </summary>
    private EncryptionStatus getEncryptionStatus()
    {
      EncryptionStatus result = new EncryptionStatus();

      try
      {
        String sql = "Select bitEncryptionRequired, bitDataEncrypted, intStatus, bitEncryptionFinished from dbo.EncryptionStatus where intID=1";     
        using(SqlDataReader reader = InstanceInfo.Infrastructure.DbEngine.ExecuteReader(CommandType.Text, sql))
        {
          if (reader.Read())
          {
            Boolean encRequired = readBool(reader, 0, false);
            Boolean dataEncrypted = readBool(reader, 1, false);
            Int32 intStatus = Convert.ToInt32(readByte(reader, 2, 0));
            Boolean encFinished = readBool(reader, 3, false);
            
            result.IsActive = dataEncrypted;
            if(encFinished) 
            {
              result.Status = EncryptionStatus.EnumEncryptionStatus.FINISHED;
            }
            else 
            {
              if (intStatus > 0) result.Status = EncryptionStatus.EnumEncryptionStatus.NOT_FINISHED;
              else result.Status = EncryptionStatus.EnumEncryptionStatus.NOT_ENCRYPTED;
            }
            // Result is true only when a row was read. A missing row or an exception leaves it
            // false, and showStatus then shows an error dialog.
            result.Result = true;
          }
          else result.Result = false;
        }
      }
      catch(Exception e)
      {
        result.Error = e;
        result.Result = false;
      }
      
      return result;
    }

    /// <summary>
    /// Runs on the worker thread and makes six count queries, a total and an encrypted count per
    /// table. If any query throws, Result is false and the partial counts are ignored by
    /// showItemsCounts.
    /// </summary>
    private ItemsCounts doCountItemsToEncrypt()
    {
      ItemsCounts result = new ItemsCounts();

      try
      {
        result.AccountsTotal = getItemsCountForEncryption("Account", EnumItemEncryptionStatus.BOTH);
        result.AccountsEncrypted = getItemsCountForEncryption("Account", EnumItemEncryptionStatus.ENCRYPTED);
        result.AddressesTotal = getItemsCountForEncryption("Address", EnumItemEncryptionStatus.BOTH);
        result.AddressesEncrypted = getItemsCountForEncryption("Address", EnumItemEncryptionStatus.ENCRYPTED);
        result.OptFieldsTotal = getItemsCountForEncryption("SubjectOptionalField", EnumItemEncryptionStatus.BOTH);
        result.OptFieldsEncrypted = getItemsCountForEncryption("SubjectOptionalField", EnumItemEncryptionStatus.ENCRYPTED);
        result.Result = true;
      }
      catch(Exception e)
      {
        result.Result = false;
        result.Error = e;
      }

      return result;
    }
    
    #endregion

    /// <summary>
    /// BOTH adds no bitEncrypted filter, so the count covers all rows.
    /// </summary>
    private enum EnumItemEncryptionStatus
    {
      NOT_ENCRYPTED = 0,
      ENCRYPTED = 1,
      BOTH = 2
    }

    #region GUI control

    /// <summary>
    /// Must run on the UI thread after _encryptionStatus is set. Only FINISHED enables Next and
    /// shows the OK icon. The other states enable the run button and leave Next as it was.
    /// </summary>
    private void showStatus()
    {
      if (this._encryptionStatus.Result)
      {
        switch (this._encryptionStatus.Status)
        {
          case EncryptionStatus.EnumEncryptionStatus.FINISHED:
            lblStartEncryptionTitle.Text = getText("lblStartEncryptionTitle.EncryptionFinished");
            lblStartEncryptionDescription.Text = getText("lblStartEncryptionDescription.EncryptionFinished");
            btnRunEncryption.Enabled = false;
            this.Wizard.EnableMoveToNextStep();
            pbStatus.Visible = true;
            break;

          case EncryptionStatus.EnumEncryptionStatus.NOT_ENCRYPTED:
            lblStartEncryptionTitle.Text = getText("lblStartEncryptionTitle.NotStarted");
            lblStartEncryptionDescription.Text = getText("lblStartEncryptionDescription.NotStarted");
            btnRunEncryption.Enabled = true;
            pbStatus.Visible = false;
            break;
            
          case EncryptionStatus.EnumEncryptionStatus.NOT_FINISHED:
            lblStartEncryptionTitle.Text = getText("lblStartEncryptionTitle.NotFinished");
            lblStartEncryptionDescription.Text = getText("lblStartEncryptionDescription.NotFinished");
            btnRunEncryption.Enabled = true;
            pbStatus.Visible = false;
            break;
          default:  
            pbStatus.Visible = false;
            break;
        }
      }
      else
      {
        pbStatus.Visible = false;
        // Appends the exception message when there is one; otherwise it reports that the status
        // row is missing.
        if (this._encryptionStatus.Error != null)
          StandardHTMLDialog.Show(getText("captionError"), getText("msgErrorReadingEncryptionStatus") + this._encryptionStatus.Error.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        else StandardHTMLDialog.Show(getText("captionError"), getText("msgErrorReadingEncryptionStatus") + getText("msgEncryptionStatusMissing"), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Before any run (NOT_ENCRYPTED), shows how many items remain. After a run has started, shows
    /// encrypted and total counts, with a different text when nothing remains. For example, 700 of
    /// 1000 encrypted gives "RemainsItemsToEncrypt" with 700 and 1000. A failed count shows a dash.
    /// </summary>
    private void showItemsCounts()
    {
      if (this._encryptionStatus.Counts.Result)
      {
        if(this._encryptionStatus.Status == EncryptionStatus.EnumEncryptionStatus.NOT_ENCRYPTED)
          this.lblEncryptionStatus.Text = String.Format(getText("ItemsToEncrypt"), this._encryptionStatus.Counts.RemainsToEncryptSum);
        else if(this._encryptionStatus.Counts.RemainsToEncryptSum == 0) 
          this.lblEncryptionStatus.Text = String.Format(getText("RemainsNoItemsToEncrypt"), this._encryptionStatus.Counts.FinishedSum, this._encryptionStatus.Counts.TotalSum);
        else this.lblEncryptionStatus.Text = String.Format(getText("RemainsItemsToEncrypt"), this._encryptionStatus.Counts.FinishedSum, this._encryptionStatus.Counts.TotalSum);
        }
      else
      {
        lblEncryptionStatus.Text = "–";
      }
    }

    private void StartCountingItemsToEncrypt()
    {
      // A busy worker means a count or a run is already going; that task's completion handler
      // refreshes the page.
      if (this.backgroundWorker1.IsBusy) return;

      this.Cursor = Cursors.WaitCursor;

      // Both handlers are removed before one is added, so each completion reaches only the handler
      // for the task just started. That includes the run handler wired in InitializeComponent.
      this.backgroundWorker1.RunWorkerCompleted -= backgroundWorker1_CountingCompleted;
      this.backgroundWorker1.RunWorkerCompleted -= backgroundWorker1_RunWorkerCompleted;
      
      // Counting never reports progress.
      this.backgroundWorker1.WorkerReportsProgress = false;
      this.backgroundWorker1.RunWorkerCompleted += backgroundWorker1_CountingCompleted;
      this.backgroundWorker1.RunWorkerAsync("countitems");
    }

    private void StartRunEncryption()
    {
      try
      {
        if (!this.backgroundWorker1.IsBusy)
        {
          btnRunEncryption.Enabled = false;
          progressBar1.Visible = true;
          btnCancelEncryption.Visible = true;
          btnCancelEncryption.Enabled = true;

          this.backgroundWorker1.RunWorkerCompleted -= backgroundWorker1_CountingCompleted;
          this.backgroundWorker1.RunWorkerCompleted -= backgroundWorker1_RunWorkerCompleted;
          
          // Must be true before the run: BackgroundWorker.ReportProgress throws
          // InvalidOperationException when progress reporting is off.
          this.backgroundWorker1.WorkerReportsProgress = true;
          this.backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
          this.backgroundWorker1.RunWorkerAsync("runencryption");
        }
      }
      finally
      {
      }
    }

    #endregion

    #region Encryption doing and counting

    /// <summary>
    /// Immutable snapshot passed as UserState with each progress report. The progress handler reads
    /// only Table.
    /// </summary>
    private class EncryptionProgressStatus
    {
      private int _value;
      public int Current
      {
        get { return _value; }
        private set { _value = value; }
      }
      private int _maxValue;
      public int MaxValue
      {
        get { return _maxValue; }
        private set { _maxValue = value; }
      }
      private string _table;
      public string Table
      {
        get { return _table; }
        private set { _table = value; }
      }

      public EncryptionProgressStatus(int current, int maxValue, string table)
      {
        this.Current = current;
        this.MaxValue = maxValue;
        this.Table = table;
      }
    }

    /// <summary>
    /// Builds a COUNT(*) query. The Account query already has a WHERE, so its filter joins with
    /// AND; the other two add their own WHERE. For example, ("Address", ENCRYPTED) counts
    /// non-deleted addresses with Address.bitEncrypted=1. Accounts count only role 1, not deleted,
    /// and not the GUEST or shopadmin users. A null or DBNull result counts as 0.
    /// </summary>
    private int getItemsCountForEncryption(string table, EnumItemEncryptionStatus encryptionStatus)
    {
      string sql = string.Empty;
      string tableColumn = string.Empty;

      switch (encryptionStatus)
      {
        case EnumItemEncryptionStatus.ENCRYPTED: tableColumn = " " + table + ".bitEncrypted=1"; break;
        case EnumItemEncryptionStatus.NOT_ENCRYPTED: tableColumn = " " + table + ".bitEncrypted=0"; break;
      }

      string andTableColumn = string.Empty;
      string whereTableColumn = string.Empty;

      if (!string.IsNullOrEmpty(tableColumn))
      {
        andTableColumn = " AND " + tableColumn;
        whereTableColumn = " WHERE " + tableColumn;
      }

      switch (table.ToLower())
      {
        case "account":
          sql = "SELECT COUNT(*) from Account INNER JOIN ISObject ON Account.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 WHERE Account.intIDRole=1 and Account.strUsername != 'GUEST' and Account.strUsername != 'shopadmin' " + andTableColumn;
          break;

        case "address":
          sql = "SELECT COUNT(*) from Address INNER JOIN ISObject ON Address.intIDISObject = ISObject.intIDISObject AND ISObject.bitIsDeleted=0 " + whereTableColumn;
          break;

        case "subjectoptionalfield":
          sql = "SELECT COUNT(*) from SubjectOptionalField " + whereTableColumn;
          break;
      }

      object sqlResult = InstanceInfo.Infrastructure.BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql);
      if (sqlResult != null && sqlResult != DBNull.Value)
      {
        return Convert.ToInt32(sqlResult);
      }
      else return 0;
    }

    /// <summary>
    /// Runs on the worker thread. The argument selects the task, and an unknown action leaves
    /// e.Result null.
    /// </summary>
    private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
    {
      if (e.Argument is string)
      {
        string action = (e.Argument as string).ToString();
        switch (action.ToLower())
        {
          case "runencryption":
            e.Result = this.doRunEncryption();
            break;

          case "countitems":
            e.Result = this.doCountItemsToEncrypt();
            break;
        }
      }
    }

    /// <summary>
    /// The order of steps: count totals, log the start (intStatus=1), check the two shortcut cases,
    /// then encrypt accounts, addresses and optional fields in turn. Because intStatus moves from 1
    /// to 2 to 3, getEncryptionStatus reports NOT_FINISHED after an interrupted run.
    /// </summary>
    private EncryptionResult doRunEncryption()
    {
      EncryptionResult result = new EncryptionResult();
      try
      {
        // Cleared first so a request left over from an earlier run does not stop this one.
        this._cancelRequest = false;

        int accountsCount = getItemsCountForEncryption("Account", EnumItemEncryptionStatus.BOTH);
        int addressesCount = getItemsCountForEncryption("Address", EnumItemEncryptionStatus.BOTH);
        int subjectOptionalFieldsCount = getItemsCountForEncryption("SubjectOptionalField", EnumItemEncryptionStatus.BOTH);

        result.TotalAccountsCount = accountsCount;
        result.TotalAddressesCount = addressesCount;
        result.TotalSubjectOptionalFieldsCount = subjectOptionalFieldsCount;

        int maxValue = accountsCount + addressesCount + subjectOptionalFieldsCount;
        
        this.writeEncryptionStarted();

        int currentValue = 0;
        double value = 0;

        // With no rows at all, the run is recorded as finished at once and the bar is set to 100.
        if(maxValue == 0)
        {
          value = 100;
          this.backgroundWorker1.ReportProgress((int)Math.Round(value), new EncryptionProgressStatus(100, 100, String.Empty));
          result.Result = true;
          this.writeEncryptionFinished("No records to encrypt");
          return result;
        }
        
        int alreadyEncryptedAccountsCount = getItemsCountForEncryption("Account", EnumItemEncryptionStatus.ENCRYPTED);
        int alreadyEncryptedAddressesCount = getItemsCountForEncryption("Address", EnumItemEncryptionStatus.ENCRYPTED);
        int alreadyEncryptedSubjectOptionalFieldsCount = getItemsCountForEncryption("SubjectOptionalField", EnumItemEncryptionStatus.ENCRYPTED);

        // Progress starts from the rows already encrypted. For example, with 300 of 1000 encrypted
        // the first report starts at 30%.
        currentValue = alreadyEncryptedAccountsCount + alreadyEncryptedAddressesCount + alreadyEncryptedSubjectOptionalFieldsCount;

        // Everything is already encrypted, so the status row is marked finished without calling
        // the procedures.
        if(currentValue == maxValue)
        {
          value = 100;
          this.backgroundWorker1.ReportProgress((int)Math.Round(value), new EncryptionProgressStatus(currentValue, maxValue, String.Empty));
          result.Result = true;
          this.writeEncryptionFinished("All records already encrypted");
          return result;
        }

        try
        {
          int encryptedItems;
          // Each call continues from the previous call's returned value, so the bar keeps rising
          // across all three tables.
          currentValue = this.doEncryptTable("spEncrypt_Accounts", currentValue, maxValue, out encryptedItems);
          InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, "Update dbo.EncryptionStatus Set intStatus=2");

          currentValue = this.doEncryptTable("spEncrypt_Addresses", currentValue, maxValue, out encryptedItems);
          InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, "Update dbo.EncryptionStatus Set intStatus=3");

          currentValue = this.doEncryptTable("spEncrypt_SubjectOptionalFields", currentValue, maxValue, out encryptedItems);

          value = 100;
          this.backgroundWorker1.ReportProgress((int)Math.Round(value), new EncryptionProgressStatus(100, 100, String.Empty));
          this.writeEncryptionFinished();
          
          result.Result = true;
        }
        catch (ECancelRequested)
        {
          //Write cancel to log
          result.Result = false;
          // The cancel is only logged. The status row keeps its current intStatus with the
          // finished flag unset, so the page later shows NOT_FINISHED.
          result.Cancel = true;
          this.writeEncryptionCancelled();
        }
      }
      catch(Exception ex)
      {
        // Any other exception, including one from the count queries, ends the run with Error set
        // and tries to write an entry to the log. A failed log write does not replace the error.
        result.Result = false;
        result.Error = ex;
        try
        {
          this.writeEncryptionError(ex.Message);
        }
        catch (Exception)
        {
        }
      }

      return result;
    }

    /// <summary>
    /// Holds PersonalDataKey open for the whole loop and closes it in finally, including on cancel
    /// or error. Each call encrypts up to 1000 rows and returns how many it did; 0 ends the loop,
    /// and so does a null result, because Convert.ToInt32(null) returns 0. For example, value 1500
    /// of max 2000 reports 75.
    /// </summary>
    private int doEncryptTable(string procedureName, int startValue, int maxValue, out int encryptedItems)
    {
      int value = startValue;
      encryptedItems = 0;

      // The progress label shows this lowercased procedure name, for example "spencrypt_accounts".
      string tableName = procedureName.ToLower().Substring(0);

      InstanceInfo.Infrastructure.BusinessCore.OpenKey("PersonalDataKey", "PersonalDataCert", InstanceInfo.Infrastructure.BusinessCore.PersonalDataKeyPassword);
      try
      {
        while (true)
        {
          object sqlResult = InstanceInfo.Infrastructure.DbEngine.ExecuteScalar(CommandType.StoredProcedure, procedureName,
            new SqlParameter("strKeyName", "PersonalDataKey"),
            new SqlParameter("intMaxCount", 1000));

          int itemsCount = Convert.ToInt32(sqlResult);

          if (itemsCount == 0)
          {
            break;
          }

          encryptedItems = encryptedItems + itemsCount;
          value = value + itemsCount;
          double reportedProgress = (value * 100.0 / maxValue);
          // Capped at 100, since the totals counted earlier can be lower than the rows the
          // procedures actually process.
          if (reportedProgress > 100) reportedProgress = 100;
          this.backgroundWorker1.ReportProgress((int)Math.Round(reportedProgress), new EncryptionProgressStatus(value, maxValue, tableName));

          // Checked after each batch, so a cancel takes effect only once the current batch has
          // finished and been reported. The exception unwinds through finally, which closes the
          // key.
          if(this.isCancelRequested())
          {
            throw new ECancelRequested();
          }
        }
      }
      finally
      {
        InstanceInfo.Infrastructure.BusinessCore.CloseKey("PersonalDataKey");
      }

      return value;
    }

    private bool isCancelRequested()
    {
      bool result = false;
      lock (this._cancelLocker)
      {
        result = this._cancelRequest;
      }
      return result;
    }

    private void setCancelRequest()
    {
      lock (this._cancelLocker)
      {
        this._cancelRequest = true;
      }
    }

    #endregion

    #region Logging
    
    /// <summary>
    /// Logs the start with intType 2, then sets intStatus=1 and the start time. After this,
    /// getEncryptionStatus reads NOT_FINISHED until the run finishes.
    /// </summary>
    private void writeEncryptionStarted()
    {
      string sql = "INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES (2, @msg)";
      InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Zahajuji sifrovani dat: Pruvodce v Manageru"));
      
      InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, "Update dbo.EncryptionStatus Set intStatus=1, datEncryptionStart=GetDate()");
    }

    private void writeEncryptionError(string msg)
    {
      // intType 3 marks errors. The message is passed as a parameter and joined to the fixed
      // prefix in SQL.
      string sql = "INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES (3, 'Chyba sifrovani dat: '+@msg)";
      InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", msg));
    }

    private void writeEncryptionFinished()
    {
      this.writeEncryptionFinished("Pruvodce v Manageru");
    }
    /// <summary>
    /// Sets intStatus=100 and both encrypted flags, which is what getEncryptionStatus reads as
    /// FINISHED. Then it logs with intType 2.
    /// </summary>
    private void writeEncryptionFinished(string msg)
    {
      InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, "Update dbo.EncryptionStatus Set intStatus=100, bitDataEncrypted=1, bitEncryptionFinished=1, datEncryptionFinished=GetDate()");
      
      string sql = "INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES (2, @msg)";
      InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani dat dokonceno: " + msg));
      InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=100, bitDataEncrypted=1, bitEncryptionFinished=1, datEncryptionFinished=GetDate()");
    }

    private void writeEncryptionCancelled()
    {
      string sql = "INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES (2, @msg)";
      InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani dat preruseno uzivatelem"));
    }

    #endregion

    /// <summary>
    /// Runs on the UI thread after a run. Counts are refreshed even after a cancel or error,
    /// because the status row is re-read and counting is queued.
    /// </summary>
    private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      btnRunEncryption.Enabled = true;
      btnCancelEncryption.Visible = false;

      EncryptionResult result = e.Result as EncryptionResult;

      if (result != null)
      {
        this._encryptionStatus = getEncryptionStatus();
        this.showStatus();
        
        // Queued with BeginInvoke, so counting starts after this handler has returned.
        this.BeginInvoke(new Action(this.StartCountingItemsToEncrypt));
      }
    }

    private void backgroundWorker1_CountingCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Keeps the previous counts when the result is not ItemsCounts; showItemsCounts then shows
      // them again.
      if(e.Result is ItemsCounts) this._encryptionStatus.Counts = e.Result as ItemsCounts;
      this.showItemsCounts();
      // Resets the wait cursor set in StartCountingItemsToEncrypt.
      this.Cursor = Cursors.Default;
    }

    private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // Percentages are rounded and capped at 100 in doEncryptTable, so they stay within the bar's
      // range when its limits are the usual 0 to 100.
      this.progressBar1.Value = e.ProgressPercentage;
      
      if(e.UserState is EncryptionProgressStatus)
      {
        EncryptionProgressStatus progress = e.UserState as EncryptionProgressStatus;
        // The final 100% report carries an empty Table, which clears the label.
        this.lblEncryptionStatus.Text = progress.Table;
      }
    }

    private void btnCancelEncryption_Click(object sender, EventArgs e)
    {
      // Only sets the flag; the worker stops after its current batch.
      setCancelRequest();
    }

    /// <summary>
    /// Thrown only by doEncryptTable to leave the batch loop, and caught in doRunEncryption.
    /// </summary>
    private class ECancelRequested : Exception
    {
      public ECancelRequested()
      {
      }
    }

    #region Windows Form Designer generated code

    private AVGradientPanel avGradientPanel3;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Button btnRunEncryption;
    private AVGradientPanel avGradientPanel1;
    private AVGradientPanel lblTitle;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lblStartEncryptionDescription;
    private System.Windows.Forms.ProgressBar progressBar1;
    private System.Windows.Forms.Label lblDescription;
    private System.Windows.Forms.Label lblStartEncryptionTitle;
    private System.Windows.Forms.Button btnCancelEncryption;
    /// <summary>
    /// Shared by the counting and encryption tasks; the Start methods switch its completion handler
    /// between them.
    /// </summary>
    private System.ComponentModel.BackgroundWorker backgroundWorker1;
    private System.Windows.Forms.Label lblEncryptionStatus;
    private System.Windows.Forms.PictureBox pbStatus;

    /// <summary>
    /// Wires backgroundWorker1_RunWorkerCompleted as the first completion handler; both Start
    /// methods remove it before adding their own.
    /// </summary>
    private void InitializeComponent()
    {
      this.btnRunEncryption = new System.Windows.Forms.Button();
      this.lblStartEncryptionDescription = new System.Windows.Forms.Label();
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.lblDescription = new System.Windows.Forms.Label();
      this.lblStartEncryptionTitle = new System.Windows.Forms.Label();
      this.btnCancelEncryption = new System.Windows.Forms.Button();
      this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
      this.lblEncryptionStatus = new System.Windows.Forms.Label();
      this.pbStatus = new System.Windows.Forms.PictureBox();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.lblTitle = new AVGradientPanel();
      ((System.ComponentModel.ISupportInitialize)(this.pbStatus)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // btnRunEncryption
      // 
      this.btnRunEncryption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnRunEncryption.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.btnRunEncryption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.btnRunEncryption.ForeColor = System.Drawing.Color.Black;
      this.btnRunEncryption.Location = new System.Drawing.Point(453, 113);
      this.btnRunEncryption.Name = "btnRunEncryption";
      this.btnRunEncryption.Size = new System.Drawing.Size(114, 29);
      this.btnRunEncryption.TabIndex = 65;
      this.btnRunEncryption.Text = "Spustit šifrování";
      this.btnRunEncryption.UseVisualStyleBackColor = false;
      this.btnRunEncryption.Click += new System.EventHandler(this.btnRunEncryption_Click);
      // 
      // lblStartEncryptionDescription
      // 
      this.lblStartEncryptionDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblStartEncryptionDescription.BackColor = System.Drawing.Color.Transparent;
      this.lblStartEncryptionDescription.Location = new System.Drawing.Point(33, 126);
      this.lblStartEncryptionDescription.Name = "lblStartEncryptionDescription";
      this.lblStartEncryptionDescription.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
      this.lblStartEncryptionDescription.Size = new System.Drawing.Size(414, 36);
      this.lblStartEncryptionDescription.TabIndex = 68;
      this.lblStartEncryptionDescription.Text = "Šifrování může trvat několik minut.\r\n";
      // 
      // progressBar1
      // 
      this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.progressBar1.Location = new System.Drawing.Point(36, 197);
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new System.Drawing.Size(411, 29);
      this.progressBar1.TabIndex = 70;
      this.progressBar1.Visible = false;
      // 
      // lblDescription
      // 
      this.lblDescription.BackColor = System.Drawing.Color.Transparent;
      this.lblDescription.Location = new System.Drawing.Point(33, 33);
      this.lblDescription.Name = "lblDescription";
      this.lblDescription.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
      this.lblDescription.Size = new System.Drawing.Size(534, 61);
      this.lblDescription.TabIndex = 68;
      this.lblDescription.Text = "Budou zašifrovány osobní údaje v adresách a zákaznických účtech.";
      // 
      // lblStartEncryptionTitle
      // 
      this.lblStartEncryptionTitle.AutoSize = true;
      this.lblStartEncryptionTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lblStartEncryptionTitle.Location = new System.Drawing.Point(33, 113);
      this.lblStartEncryptionTitle.Name = "lblStartEncryptionTitle";
      this.lblStartEncryptionTitle.Size = new System.Drawing.Size(105, 13);
      this.lblStartEncryptionTitle.TabIndex = 71;
      this.lblStartEncryptionTitle.Text = "Spusťte šifrování";
      // 
      // btnCancelEncryption
      // 
      this.btnCancelEncryption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancelEncryption.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.btnCancelEncryption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.btnCancelEncryption.ForeColor = System.Drawing.Color.Black;
      this.btnCancelEncryption.Location = new System.Drawing.Point(455, 197);
      this.btnCancelEncryption.Name = "btnCancelEncryption";
      this.btnCancelEncryption.Size = new System.Drawing.Size(114, 29);
      this.btnCancelEncryption.TabIndex = 65;
      this.btnCancelEncryption.Text = "Přerušit";
      this.btnCancelEncryption.UseVisualStyleBackColor = false;
      this.btnCancelEncryption.Visible = false;
      this.btnCancelEncryption.Click += new System.EventHandler(this.btnCancelEncryption_Click);
      // 
      // backgroundWorker1
      // 
      this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
      this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
      this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
      // 
      // lblEncryptionStatus
      // 
      this.lblEncryptionStatus.AutoSize = true;
      this.lblEncryptionStatus.Location = new System.Drawing.Point(33, 178);
      this.lblEncryptionStatus.Name = "lblEncryptionStatus";
      this.lblEncryptionStatus.Size = new System.Drawing.Size(85, 13);
      this.lblEncryptionStatus.TabIndex = 74;
      this.lblEncryptionStatus.Text = "Zbývá zašifrovat";
      // 
      // pbStatus
      // 
      this.pbStatus.Image = global::WizardModule.Properties.Resources.ok;
      this.pbStatus.Location = new System.Drawing.Point(14, 113);
      this.pbStatus.Name = "pbStatus";
      this.pbStatus.Size = new System.Drawing.Size(19, 29);
      this.pbStatus.TabIndex = 75;
      this.pbStatus.TabStop = false;
      this.pbStatus.Visible = false;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox1.Image = global::WizardModule.Properties.Resources.ManagerIconBackground;
      this.pictureBox1.Location = new System.Drawing.Point(456, 174);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(136, 146);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox1.TabIndex = 64;
      this.pictureBox1.TabStop = false;
      // 
      // lblTitle
      // 
      this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblTitle.BackgroundImageAlign = ImageAlign.TopLeft;
      this.lblTitle.BackgroundImageEnabled = false;
      this.lblTitle.ColorGradientEnd = System.Drawing.Color.Transparent;
      this.lblTitle.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
      this.lblTitle.DoubleBufferedEnabled = true;
      this.lblTitle.DrawBottomLine = false;
      this.lblTitle.DrawGradient = true;
      this.lblTitle.DrawLeftLine = false;
      this.lblTitle.DrawRightLine = false;
      this.lblTitle.DrawTopLine = false;
      this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lblTitle.FrameBottomColor = System.Drawing.Color.Gray;
      this.lblTitle.FrameLeftColor = System.Drawing.Color.Gray;
      this.lblTitle.FrameRightColor = System.Drawing.Color.Gray;
      this.lblTitle.FrameTopColor = System.Drawing.Color.Gray;
      this.lblTitle.GradientAngle = 90F;
      this.lblTitle.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
      this.lblTitle.Image = null;
      this.lblTitle.ImageXPos = 4;
      this.lblTitle.ImageYPos = 3;
      this.lblTitle.InnerMargin = new System.Windows.Forms.Padding(0);
      this.lblTitle.Location = new System.Drawing.Point(14, 14);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Resizable = false;
      this.lblTitle.Size = new System.Drawing.Size(553, 16);
      this.lblTitle.TabIndex = 69;
      this.lblTitle.Text = "Šifrování osobních údajů";
      this.lblTitle.TextMargin = new System.Windows.Forms.Padding(0);
      this.lblTitle.ThemesEnabled = true;
      this.lblTitle.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
      // 
      // EncryptionPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pbStatus);
      this.Controls.Add(this.lblEncryptionStatus);
      this.Controls.Add(this.lblStartEncryptionTitle);
      this.Controls.Add(this.lblTitle);
      this.Controls.Add(this.lblStartEncryptionDescription);
      this.Controls.Add(this.lblDescription);
      this.Controls.Add(this.btnCancelEncryption);
      this.Controls.Add(this.btnRunEncryption);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.progressBar1);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.Name = "EncryptionPage";
      this.Size = new System.Drawing.Size(592, 320);
      this.Load += new System.EventHandler(this.WizardPageStart_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pbStatus)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
