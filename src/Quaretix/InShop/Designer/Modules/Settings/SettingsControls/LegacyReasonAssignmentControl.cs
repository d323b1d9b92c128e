/*
 * Runs a background job that assigns processing reasons to the legacy personal-data holders of
 * customer accounts or of orders, and shows its progress and outcome. Shown reads the remaining
 * count through a direct SQL COUNT, shows it, raises OnCompleted or OnCancelled, and starts the
 * worker. The worker pages through records 1000 at a time through the business layer, opens the
 * personal-data key around each page, and saves each legacy holder. LastID is the resume point
 * shared by the count queries, the page queries and the worker: accounts advance upward past it,
 * orders move downward below it, and 0 means start from the beginning. Cancel requests go through
 * a locked flag that the worker checks after each record, and RunWorkerCompleted recounts from
 * LastID to report what remains.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Designer.Modules.Settings.Properties;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls {
  public partial class LegacyReasonAssignmentControl : UserControl  {
    #region Events 

    /// <summary>
    /// Raised by showStatus and RunWorkerCompleted when the freshly read remaining count is exactly
    /// zero.
    /// </summary>
    public event EventHandler OnCompleted;
    /// <summary>
    /// Raised whenever the count is not zero, including when counting failed and the count is -1,
    /// not only after the Cancel button.
    /// </summary>
    public event EventHandler OnCancelled;

    #endregion

    #region Properties 

    /// <summary>
    /// Setting this re-reads the title texts for the new type at once. The type also picks which
    /// count query, page query and reason kinds the worker uses, and any value other than ACCOUNT
    /// or ORDER makes counting throw NotImplementedException.
    /// </summary>
    public EnumPersonalDataHolderType HolderType {
      get {
        return _holderType;
      }
      set {
        _holderType = value;
        setHolderType();
      }
    }

    /// <summary>
    /// Locked because the worker thread writes it after every record while the UI thread reads it
    /// when recounting. For accounts it holds the last processed ID going up, for orders the last
    /// processed ID going down.
    /// </summary>
    public int LastID {
      get {
        lock (_locker) {
          return _lastID;
        }
      }
      set {
        lock (_locker) {
          _lastID = value;
        }
      }
    }

    /// <summary>
    /// Read only by setHolderType: when false, the main description is replaced by the repeat-run
    /// text; when true, the designer text stays.
    /// </summary>
    public bool IsFirstRun {
      get { return isFirstRun; }
      set { isFirstRun = value; }
    }

    /// <summary>
    /// True only when the last count was exactly 0; a failed count of -1 reads as not finished.
    /// </summary>
    public bool Finished { 
      get { 
        return _Status.Completed;
      } 
    }

    #endregion

    #region Fields 

    private bool enableEvents = true;


    /// <summary>
    /// Replaced as a whole by Shown; after a run, only its ItemsCountToAssign and Error are
    /// overwritten.
    /// </summary>
    private LegacyStatus _Status = new LegacyStatus();

    bool _downloadInProgress = false;

    object _cancelLocker = new object();
    object _locker = new object();
    /// <summary>
    /// Guarded by _cancelLocker. The Cancel button or FormClosing sets it, and the worker polls it
    /// after each record.
    /// </summary>
    private bool _cancelRequest = false;

    private int _lastID = 0;
    private EnumPersonalDataHolderType _holderType = EnumPersonalDataHolderType.ACCOUNT;
    private bool isFirstRun = false;

    #endregion 

    #region class LegacyStatus

    /// <summary>
    /// Count snapshot shared by the UI thread and the worker. AssignedItemsCount is locked because
    /// the worker writes it while ProgressChanged reads it.
    /// </summary>
    class LegacyStatus {
      public int ItemsCountToAssign = 0;
      public Exception Error;
      public TransferStatus? ExchangeStatus = null;

      private int _AssignedItemsCount = 0;
      private object _locker = new object();

      public int AssignedItemsCount {
        get {
          lock (_locker) {
            return _AssignedItemsCount;
          }
        }
        set {
          lock (_locker) {
            _AssignedItemsCount = value;
          }
        }
      }

      /// <summary>
      /// A count of -1 (unknown) and any positive count both read false.
      /// </summary>
      public bool Completed {
        get {
          return ItemsCountToAssign == 0;
        }
      }
    }

    #endregion

    #region exception

    class ECancelRequested : System.Exception {

    }

    #endregion 

    #region Ctor

    public LegacyReasonAssignmentControl() {
      InitializeComponent();
    }

    #endregion
    
    #region FormControl members

    /// <summary>
    /// The host calls this once the control is shown. The order matters: the count query depends on
    /// HolderType and LastID, and showStatus needs the fresh count. The worker starts even when
    /// nothing remains; it then just reports 100% and returns success.
    /// </summary>
    public void Shown() {
      setHolderType();
      _Status = getStatus();

      lblMassStatus.Visible = false;
      showStatus(false);
      Start();
    }

    /// <summary>
    /// False while the worker runs, because the worker's handlers still update this control's
    /// progress bar and labels.
    /// </summary>
    public bool CanClose {
      get {
       return !backgroundWorker1.IsBusy;
      }
    }

    /// <summary>
    /// Vola ho rodic pri close okna
    /// </summary>
    public void FormClosing(object sender, FormClosingEventArgs e) {
      // Asks the worker to stop and pumps messages every 100 ms so that ProgressChanged and
      // RunWorkerCompleted can run. After 5 seconds it stops waiting and lets the close go on with
      // the worker possibly still busy.
      if (backgroundWorker1.IsBusy) {
        this.Cursor = Cursors.WaitCursor;
        try {
          setCancelRequest();
          DateTime start = DateTime.Now;
          Application.DoEvents();
          while (backgroundWorker1.IsBusy) {
            System.Threading.Thread.Sleep(100);
            Application.DoEvents();
            if ((DateTime.Now - start).TotalSeconds > 5.0) {
              break;
            }
          }
        }
        finally {
          this.Cursor = Cursors.Default;
        }
      }
    }

    #endregion

    #region Infrastructure events 
   

    #endregion 

    private void setHolderType() {
      string holderType = _holderType.ToString();
      // Keys take the enum name as a suffix, for example "lblTitle.ORDER".
      lblTitle.Text = getText("lblTitle." + holderType);
      lblRunAssignmentTitle.Text = getText("lblRunAssignmentTitle." + holderType);
      if (!IsFirstRun)
        lblMainDescription.Text = getText("lblMainDescription.REPEAT");
    }

    string getText(string key) {
      return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
    }

    void Infrastructure_OnShopConnectionStateChanged(object sender, ShopConnectionStateEventArgs args) {
    }

    /// <summary>
    /// Refreshes the status only when no run is in progress, so the progress display is not
    /// overwritten.
    /// </summary>
    void doConnectionStateChanged() {
      if (!_downloadInProgress && !backgroundWorker1.IsBusy)
        showStatus(false);
    }

    #region DB methods

    /// <summary>
    /// Returns bool value from SqlDataReader
    /// </summary>
    private static bool readBool(SqlDataReader reader, int field, bool defValue) {
      // Both readers return defValue for a database NULL instead of throwing; for example, readInt
      // on a NULL column with defValue -1 yields -1.
      if (reader == null) throw new ArgumentNullException("Reader must be valid");
      if (field < 0) throw new ArgumentException("Field index is out of bounds.");
      if (reader.IsDBNull(field))
        return defValue;
      else {
        return reader.GetBoolean(field);
      }
    }

    /// <summary>
    /// Returns int value from SqlDataReader
    /// </summary>
    private static int readInt(SqlDataReader reader, int field, int defValue) {
      if (reader == null) throw new ArgumentNullException("Reader must be valid");
      if (field < 0) throw new ArgumentException("Field index is out of bounds.");
      if (reader.IsDBNull(field))
        return defValue;
      else {
        return reader.GetInt32(field);
      }
    }

    #endregion 

    #region Legacy stuff

    /// <summary>
    /// If the count query fails, ItemsCountToAssign is -1 (unknown), so Completed reads false.
    /// </summary>
    private LegacyStatus getStatus() {
      // Any exception from the count query is stored in Error rather than thrown, so Shown and
      // RunWorkerCompleted carry on with a count of -1.
      this.Cursor = Cursors.WaitCursor;
      try {
        LegacyStatus result = new LegacyStatus();

        try {
          result.ItemsCountToAssign = getItemsCountToAssign(LastID);
        }
        catch (Exception exc) {
          result.ItemsCountToAssign = -1;
          result.Error = exc;
        }

        return result;
      }
      finally {
        this.Cursor = Cursors.Default;
      }
    }

    private int getItemsCountToAssign(int lastID) {
      if (_holderType == EnumPersonalDataHolderType.ACCOUNT)
        return getLegacyAccountsCount(lastID);
      else if (_holderType == EnumPersonalDataHolderType.ORDER)
        return getLegacyOrdersCount(lastID);
      else throw new NotImplementedException();
    }

    /// <summary>
    /// Counts active, non-built-in, non-guest accounts of role 1 whose holder is still marked
    /// legacy and whose ID is above the resume point. After a run with LastID 5000, only accounts
    /// from 5001 up are counted; -1 is returned if no row comes back.
    /// </summary>
    private static int getLegacyAccountsCount(int LastIDAccount) {
      string nqSelect =
      @"Select COUNT(*) FROM dbo.Account INNER JOIN ISObject ON ISObject.intIDISObject = Account.intIDISObject and ISobject.bitIsDeleted=0 
   INNER JOIN GDPR_PersonalDataHolder as PersonalDataHolder ON PersonalDataHolder.intIDPersonalDataHolder = Account.intIDPersonalDataHolder --uz ma prirazeneho PersonalDataHoldera
 WHERE Account.intIDRole=1 and strUsername != 'GUEST' and ISObject.strExternalID != 'ACCOUNT_GUEST'  and ISObject.bitBuiltIn=0   --ne vestavene ucty
   AND PersonalDataHolder.bitIsLegacy=1  --je oznaceny jako LEGACY  
   AND Account.intIDAccount > @intLastIDAccount";

      SqlDataReader reader = InstanceInfo.Infrastructure.DbEngine.ExecuteReader(
           CommandType.Text,
           nqSelect,
           new SqlParameter("@intLastIDAccount", LastIDAccount)
         );
      try {
        if (reader.Read()) {
          return readInt(reader, 0, -1);
        }
      }
      finally {
        if (reader != null)
          reader.Dispose();
      }

      return -1;
    }

    /// <summary>
    /// Counts non-deleted, non-built-in orders with a legacy holder below the resume point. A
    /// LastID of 0 or less becomes int.MaxValue, so every order is counted, which matches the
    /// descending walk in getLegacyOrders.
    /// </summary>
    private static int getLegacyOrdersCount(int LastIDOrder) {
      string nqSelect =
      @"Select COUNT(*) from dbo.[Order] as O INNER JOIN ISObject ON ISObject.intIDISObject = O.intIDISObject and ISObject.bitIsDeleted=0  
   INNER JOIN GDPR_PersonalDataHolder as PersonalDataHolder ON PersonalDataHolder.intIDPersonalDataHolder = O.intIDPersonalDataHolder --uz ma prirazeneho PersonalDataHoldera
    WHERE  
   PersonalDataHolder.bitIsLegacy=1  --je oznaceny jako LEGACY  
      AND ISObject.bitBuiltIn=0 AND O.intIDOrder < @intLastIDOrder";

      SqlDataReader reader = InstanceInfo.Infrastructure.DbEngine.ExecuteReader(
           CommandType.Text,
           nqSelect,
           new SqlParameter("@intLastIDOrder", LastIDOrder > 0 ? LastIDOrder : int.MaxValue)
         );
      try {
        if (reader.Read()) {
          return readInt(reader, 0, -1);
        }
      }
      finally {
        if (reader != null)
          reader.Dispose();
      }

      return -1;
    }

    private void RaiseOnCompleted() {
      if (OnCompleted != null)
        OnCompleted(this, EventArgs.Empty);
    }

    private void RaiseOnCancelled() {
      if (OnCancelled != null)
        OnCancelled(this, EventArgs.Empty);
    }

    /// <summary>
    /// Raises OnCompleted or OnCancelled on every call, so the host learns the state as soon as
    /// Shown runs, before any work is done.
    /// </summary>
    void showStatus(bool afterRun) {
      pbCompleted.Visible = _Status.Completed;
      lblCompleted.Visible = _Status.Completed;
      if (_Status.Completed)
        RaiseOnCompleted();
      else RaiseOnCancelled();
      string holderType = _holderType.ToString();

      if (_Status.Completed)
      {
        // afterRun selects between the "just finished" and "already done" wording.
        if (afterRun)
            lblRunAssignmentTitle.Text = getText("lblRunAssignmentTitle." + holderType + ".Completed");
        else
            lblRunAssignmentTitle.Text = getText("lblRunAssignmentTitle." + holderType + ".AlreadyCompleted");
      }

      if (!_Status.Completed)
      {
        enableRunControls();
      }
      else
        disableRunControls();

      // When the completed label is already visible, the count line goes below a newline. Either
      // way the label ends up visible with the remaining count for the holder type.
      if (!lblCompleted.Visible)
        lblCompleted.Text = string.Empty;
      else lblCompleted.Text = "\n";
      
          lblCompleted.Text += string.Format(getText("msgRemainsToAssign." + holderType), _Status.ItemsCountToAssign);

      lblCompleted.Visible = true;
    }

    void enableRunControls() {
      lblRunAssignmentDescription.Visible = true;
      btnRunAssignment.Enabled = true;
      lblRunAssignmentTitle.Visible = true;
      btnCancel.Visible = false;
      progressBar1.Visible = false;
    }

    void disableRunControls() {
      lblRunAssignmentDescription.Visible = false;
      btnRunAssignment.Visible = false;
      lblRunAssignmentTitle.Visible = true;
      progressBar1.Visible = false;
      btnCancel.Visible = false;
    }

    #endregion 

    #region Cancel request

    private bool isCancelRequested() {
      lock (_cancelLocker) {
        return _cancelRequest;
      }
    }

    void setCancelRequest() {
      lock (_cancelLocker) {
        _cancelRequest = true;
      }
    }

    #endregion

    #region BackgroundWorker

    /// <summary>
    /// Runs on a worker thread; the returned MassAssignmentResult reaches RunWorkerCompleted as
    /// e.Result.
    /// </summary>
    private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e) {
      e.Result = doMassAssignment();
    }

    /// <summary>
    /// Builds one page: up to 1000 customer accounts that have a legacy holder, are not built in
    /// and have an ID above LastID, in ascending ID order, with caching off. Each processed account
    /// moves LastID up, so the next call continues after the last one.
    /// </summary>
    AccountCollection getLegacyAccounts(int LastID) {
      AccountCollection collection = InstanceInfo.Infrastructure.BusinessCore.GetAccountCollection(EnumRole.CUSTOMER);
      collection.CacheEnabled = false;

      var filterValue = collection.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("PersonalDataHolderIsLegacy"));
      filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
      filterValue.Value = 1;

      filterValue = collection.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("AccountBuiltIn"));
      filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
      filterValue.Value = 0; //pouze ne-interni ucty

      filterValue = collection.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("AccountID"));
      filterValue.CompareOperator = EnumCompareOperator.HIGHER;
      filterValue.Value = LastID;

      Ordering order = new Ordering(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("AccountID"));
      order.IsDesc = false;
      collection.DynamicSql.Ordering.Add(order);

      collection.MaxCount = 1000; //defaultni batch

      return collection;
    }

    /// <summary>
    /// Order counterpart that walks downward: orders with an ID below LastID, newest first, 1000
    /// per page. A LastID of 0 becomes int.MaxValue, so the first page holds the newest orders.
    /// </summary>
    OrderCollection getLegacyOrders(int LastID) {
      OrderCollection collection = InstanceInfo.Infrastructure.BusinessCore.GetOrders();
      collection.CacheEnabled = false;

      var filterValue = collection.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("PersonalDataHolderIsLegacy"));
      filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
      filterValue.Value = 1;

      filterValue = collection.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("BuiltIn"));
      filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
      filterValue.Value = 0; //interni objednavky nebo vlastni objednavky (oboji nas ale nezajima, protoze interni se neexportuje a vlastni se nema nastavit pouze uprostred objednavky kvuli zachovani konzistence)

      filterValue = collection.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("IDOrder"));
      filterValue.CompareOperator = EnumCompareOperator.LESS;
      filterValue.Value = LastID > 0 ? LastID : int.MaxValue;

      Ordering order = new Ordering(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("IDOrder"));
      order.IsDesc = true; //postupujeme zpatky od nejvyssiho ID (od nejnovejsiho zaznamu)
      collection.DynamicSql.Ordering.Add(order);

      collection.MaxCount = 1000;

      return collection; 
    }

    private MassAssignmentResult doMassAssignment() {
      //tato metoda je volana z BackgroundWorkeru
      MassAssignmentResult result = new MassAssignmentResult();

      try {
        // A negative count means the count query returned no row or failed, so it is asked again
        // before the run starts; its failure ends the run with the error.
        int totItemsCount = _Status.ItemsCountToAssign;
        if (totItemsCount < 0)
          totItemsCount = getItemsCountToAssign(LastID);

        // Nothing to do: the bar jumps to 100 and success is returned without opening the key.
        if (totItemsCount == 0) {
          backgroundWorker1.ReportProgress(100);
          result.Result = true;
          return result;
        }

        int PercentComplete = 0;
        int assignedCount = 0;
        int procCount = 0;
        BusinessCore core = InstanceInfo.Infrastructure.BusinessCore;

        if (_holderType == EnumPersonalDataHolderType.ACCOUNT) {
          ProcessingReasonKindCollection allProcessingReasonKinds = Quaretix.InShop.BusinessLayer.GDPR.GDPRHelper.GetAccountProcessingReasonKinds(core);

          while (true) {
            AccountCollection accounts = getLegacyAccounts(LastID);

            // The key is opened for each page and closed in finally, including when the empty-page
            // break or a cancel return leaves the loop.
            core.OpenKey("PersonalDataKey", "PersonalDataCert", core.PersonalDataKeyPassword);
            try {
              if (accounts.Count == 0)
                break;

              for (int i = 0; i < accounts.Count; i++) {
                procCount++;
                Account acc = accounts[i];
                acc.DisableChangeMark();

                // Records that fail this check still count in procCount and still move LastID, so
                // this run skips them for good.
                if (acc.PersonalDataHolder != null && acc.PersonalDataHolder.IsLegacy && !acc.IsAnonymous && !acc.IsMerchant) {
                  // Loads the holder's current reasons from the page before auto-assignment
                  // decides what to add.
                  acc.PersonalDataHolder.ProcessingReasons = accounts.GetAssignedProcessingReasons(acc.CollectionIndex, acc.PersonalDataHolder, false);

                  bool wasAssigned = GDPRHelper.AutoAssignProcessingReasons(core, allProcessingReasonKinds, EnumMainAuxData.MAIN, acc, acc.PersonalDataHolder, EnumAutoAssignment.LEGACY);
                  if (wasAssigned)
                    assignedCount++;

                  bool isLastInCollection = i == accounts.Count - 1;
                  if (!isLastInCollection) acc.DisableRemovingFromCache(false);

                  acc.Save();
                }

                // Set for every record so that a cancel or an error resumes after it;
                // RunWorkerCompleted recounts from here.
                LastID = acc.IDAccount;

                // Progress is records seen against the starting count. With 2500 to do, record 25
                // gives round(1.0) = 1, so 1% is reported; values above 100 are clamped.
                // ReportProgress is called only when the percentage rises.
                int newPercentage = (int)Math.Round((procCount * 100.0) / totItemsCount);
                if (newPercentage > PercentComplete) {
                  _Status.AssignedItemsCount = assignedCount;
                  if (newPercentage > 100) newPercentage = 100;
                  backgroundWorker1.ReportProgress(newPercentage);
                }

                PercentComplete = newPercentage;

                // Checked after each record, so at most the current record is written after the
                // request.
                if (isCancelRequested()) {
                  result.Result = false;
                  result.Cancelled = true;
                  return result;
                }
              }

              // A short page is the last one. With 2500 records the pages hold 1000, 1000 and 500,
              // and the loop stops after the third; with exactly 2000, a fourth fetch returns
              // empty and breaks.
              if (accounts.Count < accounts.MaxCount)
                break;
            }
            finally {
              core.CloseKey("PersonalDataKey");
            }
          }
        }

        //---

        int allAssignedCount = 0;

        // Same paging scheme as for accounts, but only the holder is saved, not the order, and
        // there is no anonymous or merchant check.
        if (_holderType == EnumPersonalDataHolderType.ORDER) {
          ProcessingReasonKindCollection allProcessingReasonKinds = Quaretix.InShop.BusinessLayer.GDPR.GDPRHelper.GetOrderProcessingReasonKinds(core);

          procCount = 0;

          while (true) {
            OrderCollection orders = getLegacyOrders(LastID);

            core.OpenKey("PersonalDataKey", "PersonalDataCert", core.PersonalDataKeyPassword);
            try {
              if (orders.Count == 0)
                break;

              for (int i = 0; i < orders.Count; i++) {
                procCount++;
                Order order = orders[i];
                order.DisableChangeMark();

                if (order.PersonalDataHolder != null && order.PersonalDataHolder.IsLegacy) {
                  order.PersonalDataHolder.ProcessingReasons = orders.GetAssignedProcessingReasons(order.CollectionIndex, order.PersonalDataHolder, false);

                  bool wasAssigned = GDPRHelper.AutoAssignProcessingReasons(core, EnumMainAuxData.MAIN, order, order.PersonalDataHolder, EnumAutoAssignment.LEGACY);
                  if (wasAssigned) {
                    allAssignedCount++;
                  }

                  bool isLastInCollection = i == orders.Count - 1;
                  if (!isLastInCollection) order.PersonalDataHolder.DisableRemovingFromCache(false); //pokud uz je v kolekci, tak je potreba, aby zustala, aby se nenacitala rekurzivne

                  order.PersonalDataHolder.Save();
                }

                // LastID falls with each order because the page is in descending order.
                LastID = order.IDOrder;

                int newPercentage = (int)Math.Round((procCount * 100.0) / totItemsCount);
                if (newPercentage > PercentComplete) {
                  _Status.AssignedItemsCount = allAssignedCount;
                  if (newPercentage > 100) newPercentage = 100;
                  backgroundWorker1.ReportProgress(newPercentage);
                }

                PercentComplete = newPercentage;

                if (isCancelRequested()) {
                  result.Result = false;
                  result.Cancelled = true;
                  return result;
                }
              }

              if (orders.Count < orders.MaxCount)
                break;
            }
            finally {
              core.CloseKey("PersonalDataKey");
            }
          }
        }

        backgroundWorker1.ReportProgress(100);
        result.Result = true;
        return result;
      }
      catch (System.Exception ex) {
        // Any failure, including one in the initial recount, ends the run with the error kept;
        // LastID still marks where work stopped.
        result.Error = ex;
        result.Result = false;
        return result;
      }
    }

    /// <summary>
    /// Result is true only when every page was processed; Cancelled or Error explains a false
    /// Result.
    /// </summary>
    class MassAssignmentResult {
      public Exception Error;
      public bool Result = false;
      public bool Cancelled = false;
    }

    /// <summary>
    /// Runs on the UI thread. The remaining figure is the starting count minus assignments so far;
    /// it lags slightly because AssignedItemsCount is stored only when the percentage rises.
    /// </summary>
    private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e) {
      progressBar1.Value = e.ProgressPercentage;
      lblCompleted.Text = string.Format(getText("msgRemainsToAssign"), _Status.ItemsCountToAssign - _Status.AssignedItemsCount);
    }

    private void btnRunAssignment_Click(object sender, EventArgs e) {
      Start();
    }

    /// <summary>
    /// Does nothing while a run is active. Otherwise it resets the cancel flag, the progress bar
    /// and the error button before starting the worker.
    /// </summary>
    void Start() {
      if (!backgroundWorker1.IsBusy) {
        this.Cursor = Cursors.AppStarting;

        lblRunAssignmentDescription.Visible = false;
        _cancelRequest = false;
        progressBar1.Visible = true;
        progressBar1.Maximum = 100;
        progressBar1.Value = 0;
        btnCancel.Visible = true;

        btnRunAssignment.Enabled = false;

        lblMassStatus.Visible = false;

        backgroundWorker1.WorkerReportsProgress = true;

        btnErrorDetail.Visible = false;
        backgroundWorker1.RunWorkerAsync();
      }
    }

    #endregion

    /// <summary>
    /// Only sets the flag; the worker stops after the current record, and RunWorkerCompleted does
    /// the UI cleanup.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e) {
      setCancelRequest();
    }

    private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
      this.Cursor = Cursors.WaitCursor;
      // The count is taken again from the current LastID, so "remaining" covers only records after
      // the last processed one (-1 when it fails).
      this._Status.ItemsCountToAssign = getStatus().ItemsCountToAssign;

      lblCompleted.Text = string.Format(getText("msgRemainsToAssign"), _Status.ItemsCountToAssign);

      btnCancel.Visible = false;
      // Run is enabled again only when a positive count remains; a count of 0 or a failed count of
      // -1 keeps it disabled.
      btnRunAssignment.Enabled = this._Status.ItemsCountToAssign > 0;

      //kontrola vysledku
      if (e.Result is MassAssignmentResult) {
        MassAssignmentResult res = e.Result as MassAssignmentResult;
        this.lblMassStatus.Visible = true;
        // An error takes precedence over cancellation in the message, and the error is stored in
        // _Status so the detail button can show it.
        if (!res.Result) {

          if (res.Error != null) {
            _Status.Error = res.Error;
            btnErrorDetail.Visible = true;
            this.lblMassStatus.Text = getText("massAssignmentError") + "\n" + res.Error.Message;
          }
          else if (res.Cancelled)
            this.lblMassStatus.Text = getText("massAssignmentCancelled");
        }
        else
          this.lblMassStatus.Text = getText("massAssignmentFinished");
      }

      // Decided from the fresh count rather than from the worker's result, so a cancelled run that
      // had already reached the end still raises OnCompleted.
      if (_Status.Completed) //dokonceno uspesne (uz nemusi)
        RaiseOnCompleted();
      else RaiseOnCancelled();

      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Shows the stored error, which comes either from the count in Shown or from a failed run.
    /// </summary>
    private void btnErrorDetail_Click(object sender, EventArgs e) {
      if(_Status.Error != null)
        FormException.ShowError(_Status.Error, InstanceInfo.Infrastructure.LanguageManager);
    }
  }
}
