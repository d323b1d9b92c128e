/*
 * Runs the external e-shop data exchange as a wizard page, driving one ExchangeClientControl
 * through a chain of asynchronous steps. StartExchange copies the connector settings into mode
 * fields, builds a fresh client control and connector, and starts either a server download (an
 * export with pre-sync) or the connector step directly. Each step's completion handler detaches
 * the other handlers and then either starts the next step (download, then connector, then an
 * optional upload after an import) or shows the ActionResult panel, unlocks the wizard and raises
 * ExchangeCompleted. The exchangeActive and _runningPhase fields are shared across steps, so
 * closing is refused while a step runs and a failure reports the step it stopped in. Progress
 * events from the client control are re-raised to this control's own subscribers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.EShopRychle
{
    using C = DataConnectors;
    using DCManager = DataExchange.DataConnectors.ExternalShop.ExternalShopConnectorManager;

    /// <summary>
    /// Serves both as a wizard page, started from Shown, and as an executor that other callers
    /// start through StartExchange, with or without silent mode.
    /// </summary>
    public class ViewRunning : UserControl, IWizardPageExtend, IESExecutorControl<DCManager>
    {
        #region private
        /// <summary>
        /// Set through the Wizard property, whose cast throws InvalidCastException for any other
        /// DefaultWizard type. Almost every method reads paths, infrastructure and the connector
        /// manager from its Accessories, so it must be set before a run starts.
        /// </summary>
        private WizardExternalShop _wizard;

        private bool _eventsEnabled = true;
        private bool _firstShow = true;
        private string esConnectorTemplatePath;
        /// <summary>
        /// Replaced by a new instance on each StartExchange and reused by every step of that run;
        /// each step calls InitCore on it and each completion handler calls DeInitCore.
        /// </summary>
        private Quaretix.InShop.DataExchange.ExchangeClientControl clientControl = null;
        private Quaretix.InShop.ExternalShopConnectors.ExternalShopConnector _connector;
        /// <summary>
        /// Null means no caller supplied invocation info; getInvokeInfo then gives each step an
        /// empty one, and Debug sends nothing.
        /// </summary>
        private C.ExchangeInvokeInfo _InvokeInfo;
        /// <summary>
        /// True runs the connector import, false the export; the Import and Export properties both
        /// read and write this one flag.
        /// </summary>
        private bool import = true;
        /// <summary>
        /// Filled by GetOptions; None leaves that kind of data out of both the connector step and
        /// the server sync flags.
        /// </summary>
        private C.Mode importAccounts = C.Mode.None;
        private C.Mode importOrders = C.Mode.None;
        private C.Mode importProducts = C.Mode.None;
        private C.Mode importStore = C.Mode.None;
        private bool afterImportSendToServer = false;

        private C.Mode exportAccounts = C.Mode.None;
        private C.Mode exportOrders = C.Mode.None;
        private bool beforeExportDownloadFromServer = false;
        /// <summary>
        /// True from just before a step's RunActionAsync until that step's completion handler runs;
        /// WizardClosing and the startup catch in StartExchange read it.
        /// </summary>
        private bool exchangeActive = false;
        /// <summary>
        /// Name of the step in progress, copied into ResultData.Phase whenever a failed result is
        /// reported.
        /// </summary>
        private string _runningPhase = "initialization";
        private Panel pControlHolder;
        /// <summary>
        /// Result of the connector step, kept so the upload handler can still report a connector
        /// failure or cancel when the upload itself succeeds.
        /// </summary>
        private DataExchange.EnumFinishState ESActionResult;
        /// <summary>
        /// One result panel reused for every step and run; handlers swap it into pControlHolder in
        /// place of the client control.
        /// </summary>
        private ActionResult resultControl = new ActionResult(InstanceInfo.Infrastructure);
        public int IDTaskRun { get; set; }
        private bool _debugEnabled = true;
        private System.ComponentModel.IContainer components = null;
        #endregion

        public ViewRunning()
        {
            InitializeComponent();
        }

        /// <summary>
        /// clientControl is disposed on its own because it is added to the panel at run time and is
        /// not held in components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                if (clientControl != null) clientControl.Dispose();
            }
            base.Dispose(disposing);
        }

        #region private fuctions
        private DCManager GetConnectorManager()
        {
            return _wizard.Accessories.ConnectorManager;
        }

        /// <summary>
        /// Example: import true with only ImportProducts on gives true, so a store-only import
        /// counts as well; any export run gives false.
        /// </summary>
        private bool getWasImportSelected()
        {
            return import && (ConnectorManager.Settings.ImportAccounts || ConnectorManager.Settings.ImportOrders ||
                ConnectorManager.Settings.ImportProducts);
        }

        /// <summary>
        /// The mode fields are set back to None first and only raised here, so a setting that is
        /// off leaves its part out of the run, also when an earlier run had it on.
        /// </summary>
        private void GetOptions()
        {
            importAccounts = importOrders = importProducts = importStore = exportAccounts = exportOrders = C.Mode.None;
            if (ConnectorManager.Settings.ImportAccounts) importAccounts = ConnectorManager.Settings.ImportAccountsChanges ? C.Mode.OnlyChange : C.Mode.All;
            if (ConnectorManager.Settings.ImportOrders) importOrders = ConnectorManager.Settings.ImportOrdersChanges ? C.Mode.OnlyChange : C.Mode.All;

            if (ConnectorManager.Settings.ImportProducts)
            {
                // A store import replaces the product import: importProducts stays None, so the
                // connector step gets no product mode, and importStore is read only by the upload
                // step's sync flags.
                if (ConnectorManager.Settings.ImportStore)
                {
                    importStore = C.Mode.OnlyChange;
                }
                else
                {
                    // Later assignments win. Example: ImportProductsChanges and
                    // ImportProductsMirror both on with ImportImages on gives AllWithFilesMirror;
                    // with ImportImages off it gives AllMirror.
                    importProducts = ConnectorManager.Settings.ImportImages ? C.Mode.AllWithFiles : C.Mode.All;
                    if (ConnectorManager.Settings.ImportProductsChanges) importProducts = ConnectorManager.Settings.ImportImages ? C.Mode.OnlyChangeWithFiles : C.Mode.OnlyChange;
                    if (ConnectorManager.Settings.ImportProductsMirror) importProducts = ConnectorManager.Settings.ImportImages ? C.Mode.AllWithFilesMirror : C.Mode.AllMirror;
                }
            }

            // Both flags are copied whatever the direction; afterImportSendToServer is acted on
            // only after an import and beforeExportDownloadFromServer only before an export.
            afterImportSendToServer = ConnectorManager.Settings.AfterImportSendToServer;

            beforeExportDownloadFromServer = ConnectorManager.Settings.SynchronizeBeforeExport;

            if (ConnectorManager.Settings.ExportAccounts) exportAccounts = ConnectorManager.Settings.ExportAccountsChanges ? C.Mode.OnlyChange : C.Mode.All;
            if (ConnectorManager.Settings.ExportOrders) exportOrders = ConnectorManager.Settings.ExportOrdersChanges ? C.Mode.OnlyChange : C.Mode.All;
        }
        #endregion

        #region Implementace interface WizardModule.IWizardPage
        public string HelpKeyword { get { return String.Empty; } }

        public static string Key { get { return WizardPageKeys.ViewRunning.ToString(); } }
        public string PageKey { get { return Key; } }
        public string PageCaption { get { return String.Empty; } }
        public string NavigatorCaption { get { return String.Empty; } }

        /// <summary>
        /// The next page key is this page's own key.
        /// </summary>
        public string MainNextPageKey { get { return WizardPageKeys.ViewRunning.ToString(); } }
        public string NextPageKey { get { return MainNextPageKey; } }

        public DefaultWizard Wizard { get { return _wizard; } set { _wizard = (WizardExternalShop)value; } }

        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();

            return result;
        }

        public ValidationResult ValidAndSave()
        {
            ValidationResult result = this.Validate();

            return result;
        }

        /// <summary>
        /// Each time the wizard shows this page, a new, non-silent run starts.
        /// </summary>
        public void Shown()
        {
            StartExchange(false);
        }

        public bool CanClose { get { return true; } }

        /// <summary>
        /// While a step runs, closing becomes a cancel request on the client control and the close
        /// is refused; closing succeeds once that step's completion handler has cleared
        /// exchangeActive.
        /// </summary>
        public void WizardClosing(object sender, FormClosingEventArgs e)
        {
            if (exchangeActive)
            {
                clientControl.btnCancel_Click(EventArgs.Empty);
                e.Cancel = true;
            }
        }

        public bool CallSaveOnNextPage { get { return true; } }

        public bool NotCallSaveOnCloseWizard { get { return true; } }
        #endregion

        private void ViewRunning_Load(object sender, EventArgs e)
        {
            // Fills whatever host the wizard places the page in.
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Example: with no InvokeInfo set, each step gets a fresh empty ExchangeInvokeInfo rather
        /// than null.
        /// </summary>
        private C.ExchangeInvokeInfo getInvokeInfo()
        {
            return (_InvokeInfo != null) ? InvokeInfo : new C.ExchangeInvokeInfo();
        }

        /// <summary>
        /// First step of an export with pre-sync: a complete replication from the server, run
        /// before the connector step; its completion goes to
        /// clientControl_OnCompletedDownloadAction.
        /// </summary>
        private void LoadDataFromServer()
        {
            _runningPhase = "Preparing LoadDataFromServer";
            Quaretix.InShop.Designer.Modules.Exchange.PreExchange pre = new Quaretix.InShop.Designer.Modules.Exchange.PreExchange();
            pre.ExchangeMethod = Quaretix.InShop.DataExchange.EnumExchangeMethod.CompleteReplication;
            pre.SyncAgend += 8; // zamezi stahnuti produktu
            // The sync flags are added together: with export orders and accounts both on, 16 and 2
            // are added on top of the 8.
            if (exportOrders != C.Mode.None) pre.SyncAgend += 16;
            if (exportAccounts != C.Mode.None) pre.SyncAgend += 2;
            pre.ExchangeMode = 1;
            pre.ExchangeDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), @"..\ExchangeClient");
            pre.PrepareExchange();

            clientControl.InitCore(System.IO.Path.Combine(_wizard.Accessories.Infrastructure.DesignerPaths.Config, @"Config\config.xml"), this._wizard.Accessories.Infrastructure.BusinessCore.UserSession.IDSession, this._wizard.Accessories.Infrastructure.WarehouseIndex.ToString(), "EshopRychle.LoadDataFromServer");
            clientControl.ImportXmlSchema = pre.ImportTemplate;
            clientControl.ExportXmlSchema = pre.ExportTemplate;
            clientControl.ExchangeMethod = pre.ExchangeMethod;
            clientControl.ExchangeMode = pre.ExchangeMode;
            clientControl.ExchangeType = pre.ExchangeType;
            clientControl.ExchangeTypeNum = pre.ExchangeTypeNum;
            clientControl.WithFiles = pre.WithFiles;
            clientControl.Exchanger.UserData.IsExchangeEncryption = false;

            // Only the download handler should answer this step; removing a delegate that is not
            // attached leaves the event unchanged.
            clientControl.OnCompletedAction -= new DataExchange.ExchangeClientControl.CompletedAction(clientControl_OnCompletedESAction);
            clientControl.OnCompletedAction += new DataExchange.ExchangeClientControl.CompletedAction(clientControl_OnCompletedDownloadAction);

            clientControl.Dock = DockStyle.Fill;
            clientControl.InvokeInfo = getInvokeInfo();
            clientControl.ProtocolPath = getProtocolPath();

            // Set before the call, so WizardClosing blocks closing as soon as the asynchronous
            // step may be running. The catch clears it only when starting throws, and rethrows so
            // StartExchange reports the error.
            exchangeActive = true;
            _runningPhase = "LoadDataFromServer";
            try
            {
                clientControl.RunActionAsync();
            }
            catch
            {
                exchangeActive = false;
                throw;
            }
        }

        /// <summary>
        /// Creates the per-user folder on first use; every step is given this same
        /// ExchangeProtocol.xml path.
        /// </summary>
        private string getProtocolPath()
        {
            string Folder = _wizard.Accessories.Infrastructure.DesignerPaths.LocalUser;
            if (!System.IO.Directory.Exists(Folder)) System.IO.Directory.CreateDirectory(Folder);
            return System.IO.Path.Combine(Folder, "ExchangeProtocol.xml");
        }

        /// <summary>
        /// Upload step after an import when AfterImportSendToServer is on; it is started from the
        /// connector handler and completes in clientControl_OnCompletedUploadAction.
        /// </summary>
        private void UpdateDataToServer()
        {
            _runningPhase = "Preparing UpdateDataToServer";
            Quaretix.InShop.Designer.Modules.Exchange.PreExchange pre = new Quaretix.InShop.Designer.Modules.Exchange.PreExchange();
            pre.ExchangeMethod = Quaretix.InShop.DataExchange.EnumExchangeMethod.UploadData;
            // Assigned, not added, so the flags start from 8. Example: importAccounts All and
            // importProducts OnlyChange give 8 + 2 + 1 = 11; a store import adds 32 and switches
            // the method to GenerateSpecialData.
            pre.SyncAgend = 8; // zamezi stahnuti produktu
            if (importOrders != C.Mode.None) pre.SyncAgend += 16;
            if (importAccounts != C.Mode.None) pre.SyncAgend += 2;
            if (importProducts != C.Mode.None) pre.SyncAgend += 1;
            if (importStore != C.Mode.None)
            {
                pre.SyncAgend += 32;
                pre.ExchangeMethod = Quaretix.InShop.DataExchange.EnumExchangeMethod.GenerateSpecialData;
            }
            pre.ExchangeMode = 1;
            // True for AllWithFiles, OnlyChangeWithFiles and AllWithFilesMirror, and false for
            // All, OnlyChange, AllMirror and None.
            pre.WithFiles = importProducts.ToString().Contains("WithFiles");
            pre.ExchangeDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), @"..\ExchangeClient");
            pre.PrepareExchange();

            clientControl.ConfigManager = _wizard.Accessories.Infrastructure.ConfigManager;
            clientControl.InitCore(System.IO.Path.Combine(_wizard.Accessories.Infrastructure.DesignerPaths.Config, @"Config\config.xml"), this._wizard.Accessories.Infrastructure.BusinessCore.UserSession.IDSession, this._wizard.Accessories.Infrastructure.WarehouseIndex.ToString(), "EshopRychle.UpdateDataToServer");
            clientControl.ImportXmlSchema = pre.ImportTemplate;
            clientControl.ExportXmlSchema = pre.ExportTemplate;
            clientControl.ExchangeMethod = pre.ExchangeMethod;
            clientControl.ExchangeMode = pre.ExchangeMode;
            clientControl.ExchangeType = pre.ExchangeType;
            clientControl.ExchangeTypeNum = pre.ExchangeTypeNum;
            clientControl.WithFiles = pre.WithFiles;
            clientControl.Exchanger.UserData.IsExchangeEncryption = false;

            // Both earlier handlers are detached, so the connector and download handlers cannot
            // run again on this step's result.
            clientControl.OnCompletedAction -= new DataExchange.ExchangeClientControl.CompletedAction(clientControl_OnCompletedESAction);
            clientControl.OnCompletedAction -= new DataExchange.ExchangeClientControl.CompletedAction(clientControl_OnCompletedDownloadAction);
            clientControl.OnCompletedAction += new DataExchange.ExchangeClientControl.CompletedAction(clientControl_OnCompletedUploadAction);

            clientControl.InvokeInfo = getInvokeInfo();
            clientControl.ProtocolPath = getProtocolPath();

            // Navigation stays locked, because the connector handler that starts this upload skips
            // unlocking it once the upload has started.
            if (Wizard != null)
            {
                Wizard.DisableMoveToNextStep();
                Wizard.DisableMoveToBackStep();
            }

            exchangeActive = true;
            _runningPhase = "UpdateDataToServer";
            try
            {
                clientControl.RunActionAsync();
            }
            catch
            {
                exchangeActive = false;
                throw;
            }
        }

        /// <summary>
        /// On success it moves straight on to the connector step and reports nothing yet. On
        /// failure, including a connector step that throws while starting, it ends the run here.
        /// </summary>
        void clientControl_OnCompletedDownloadAction(DataExchange.ResultData args)
        {
            exchangeActive = false;
            // DataWereChanged is set whatever the download result was.
            clientControl.DeInitCore("EshopRychle.ViewRunning_OnCOmpletedDownloadAction");
            // pokud jsme tahli data ze serveru, zahlasime, ze se zmenila data
            _wizard.Accessories.DataWereChanged = true;
            if (args.Result == DataExchange.EnumFinishState.Successfull)
            {
                // A connector step that fails to start is reported as this step's failure below.
                try { LoadESExchange(); }
                catch (Exception exc) { ProtocolSender.Instance.LogException(exc, _wizard.Accessories.Infrastructure); args.Result = DataExchange.EnumFinishState.Failed; args.Error = exc; }
            }
            if (args.Result != DataExchange.EnumFinishState.Successfull)
            {
                // These messages reach subscribers only for UserInterface invocations; see Debug.
                Debug("clientControl_OnCompletedDownloadAction: download failed?");
                if (args.Error != null) Debug("  error " + args.Error.GetType().Name + ": " + args.Error.Message);
                // sta se, kdyz je server nedostupny
                // pokud je chyba na strane uzivatele, je zobrazen block Result
                this.pControlHolder.Controls.Clear();
                this.pControlHolder.Controls.Add(resultControl);
                resultControl.ProtocolPath = clientControl.ProtocolPath;
                resultControl.UpdateGuiData((int)args.Result, args.Error, "DOWNLOAD");
                resultControl.Dock = DockStyle.Fill;

                if (Wizard != null)
                {
                    Wizard.EnableMoveToNextStep();
                    Wizard.DisableCancelButton();
                }

                if (ExchangeCompleted != null)
                {
                    Debug("clientControl_OnCompletedDownloadAction: calling ExchangeCompleted");
                    // The phase names the step that was in progress; after a failed connector
                    // start it is a connector phase, not LoadDataFromServer.
                    if (args.Result == DataExchange.EnumFinishState.Failed) args.Phase = _runningPhase; // znovu
                    ExchangeCompleted(args);
                    Debug("clientControl_OnCompletedDownloadAction: after ExchangeCompleted");
                }
            }
        }

        /// <summary>
        /// The upload is the last step of an import run, so this handler always shows the result
        /// panel, raises ExchangeCompleted and only then unlocks the wizard.
        /// </summary>
        void clientControl_OnCompletedUploadAction(DataExchange.ResultData args)
        {
            exchangeActive = false;
            clientControl.DeInitCore("EshopRychle.ViewRunning_OnCOmpletedUploadAction");
            // pokud jsme poslali data na server, zahlasime, ze se zmenila data
            _wizard.Accessories.DataWereChanged = true;

            this.pControlHolder.Controls.Clear();
            this.pControlHolder.Controls.Add(resultControl);
            resultControl.ProtocolPath = clientControl.ProtocolPath;
            resultControl.UpdateGuiData((int)args.Result, args.Error, "UPLOAD");
            resultControl.Dock = DockStyle.Fill;

            if (ExchangeCompleted != null)
            {
                if (args.Result == DataExchange.EnumFinishState.Failed) args.Phase = _runningPhase; // znovu
                // Example: connector Cancelled with upload Successfull reports Cancelled; a Failed
                // upload is reported as Failed with the upload phase, whatever the connector
                // result.
                if ((ESActionResult == Quaretix.InShop.DataExchange.EnumFinishState.Failed || ESActionResult == Quaretix.InShop.DataExchange.EnumFinishState.Cancelled) &&
                    args.Result == Quaretix.InShop.DataExchange.EnumFinishState.Successfull)
                {   // pokud nahravani probehlo uspesne, zohlednime vysledek naimportu
                    args.Result = ESActionResult;
                }
                ExchangeCompleted(args);
            }

            if (Wizard != null)
            {
                Wizard.EnableMoveToNextStep();
                Wizard.DisableCancelButton();
            }
        }

        /// <summary>
        /// Connector step: applies the modes to the run's connector, points the client control at
        /// the connector's channel folders, writes a schema for the chosen direction and starts the
        /// run; its completion goes to clientControl_OnCompletedESAction.
        /// </summary>
        private void LoadESExchange()
        {
            _runningPhase = "Preparing ESExchange";
            // LogFinish is a static event; LogManager_LogFinish removes this subscription on its
            // first call, so each connector step gets one callback.
            Quaretix.InShop.DataConnectors.Log.LogManager.LogFinish += new DataConnectors.Log.LogManager.LogManagerEventHandler(LogManager_LogFinish);
            C.DataConnector esConnector = _connector;
            esConnector.ImportCustomer = importAccounts;
            esConnector.ImportOrder = importOrders;
            esConnector.ImportProduct = importProducts;
            esConnector.ExportCustomer = exportAccounts;
            esConnector.ExportOrder = exportOrders;

            // The client control's own cancel button is hidden for this step; closing the wizard
            // still sends a cancel through btnCancel_Click.
            clientControl.VisibleCancelButton = false;
            clientControl.DisabledConfirmCancel = true;
            clientControl.Dock = DockStyle.Fill;
            clientControl.InitCore(System.IO.Path.Combine(_wizard.Accessories.Infrastructure.DesignerPaths.Config, @"Config\config.xml"), this._wizard.Accessories.Infrastructure.BusinessCore.UserSession.IDSession, this._wizard.Accessories.Infrastructure.WarehouseIndex.ToString(), "EshopRychle.LoadESExchange");
            clientControl.ESConnector = esConnector;
            clientControl.InvokeInfo = getInvokeInfo();
            clientControl.IDSelectedlanguage = _wizard.Accessories.Infrastructure.BusinessCore.ActiveLanguage.IDLanguage;

            clientControl.ForcedImportType = Quaretix.InShop.DataExchange.Importer.EnumImportMode.Unknown;
            clientControl.ExchangeMethod = import ? Quaretix.InShop.DataExchange.EnumExchangeMethod.ESConnectorImport : Quaretix.InShop.DataExchange.EnumExchangeMethod.ESConnectorExport;
            // The same WithFiles test as in the upload step also decides whether an import file
            // list is built at importfileinfo.xml.
            clientControl.WithFiles = importProducts.ToString().Contains("WithFiles");
            clientControl.CreateImportFileList = importProducts.ToString().Contains("WithFiles");
            clientControl.ImportFileInfoPath = System.IO.Path.Combine(_wizard.Accessories.Infrastructure.DesignerPaths.Temp, "importfileinfo.xml");

            // The client's input folder is the import channel's TargetDataLocation and its
            // destination folder is the export channel's SourceDataLocation; relative import file
            // roots use the input folder.
            clientControl.InputDir = esConnector.Configuration.Channels.Import.Locations.TargetDataLocation;
            clientControl.DestDir = esConnector.Configuration.Channels.Export.Locations.SourceDataLocation;
            clientControl.ImportFileRootDir = clientControl.InputDir;
            clientControl.ExportTypeFile = DataExchange.EnumExchangeFile.XML;
            clientControl.ProtocolPath = getProtocolPath();

            clientControl.OnCompletedAction -= new DataExchange.ExchangeClientControl.CompletedAction(clientControl_OnCompletedDownloadAction);
            clientControl.OnCompletedAction -= new DataExchange.ExchangeClientControl.CompletedAction(clientControl_OnCompletedUploadAction);
            clientControl.OnCompletedAction += new DataExchange.ExchangeClientControl.CompletedAction(clientControl_OnCompletedESAction);

            // One temp schema path serves both directions and is kept in a field, so
            // LogManager_LogFinish can back up the schema file this run used.
            esConnectorTemplatePath = System.IO.Path.Combine(_wizard.Accessories.Infrastructure.DesignerPaths.Temp, "esconnectortemplate.xml");
            if (import)
            {
                // The store mode is always passed as None here.
                GetConnectorManager().GenerateInShopImportSchema(esConnectorTemplatePath, importAccounts, importOrders, importProducts, C.Mode.None);
                clientControl.ImportXmlSchema = esConnectorTemplatePath;
                // The client control and the connector configuration are given the same schema
                // file.
                esConnector.Configuration.Channels.Import.Locations.ESConnectorTemplatePath = esConnectorTemplatePath;
            }
            else
            {
                GetConnectorManager().GenerateInShopExportSchema(esConnectorTemplatePath, exportAccounts, exportOrders);
                clientControl.ExportXmlSchema = esConnectorTemplatePath;
                esConnector.Configuration.Channels.Export.Locations.ESConnectorTemplatePath = esConnectorTemplatePath;
            }

            exchangeActive = true;
            _runningPhase = "ESExchange";
            try
            {
                clientControl.RunActionAsync();
            }
            catch
            {
                exchangeActive = false;
                throw;
            }
        }

        /// <summary>
        /// Debug text goes out through OnProgressChanged with percentage 0 and a Debug: prefix,
        /// only when invocation info is set and its type is UserInterface.
        /// </summary>
        private void Debug(string msg)
        {
            if ((_InvokeInfo != null && _InvokeInfo.InvokeType == C.EnumExchangeInvokeType.UserInterface) &&
                _debugEnabled)
            {   // pokud je akce ve stavu UserInterface (nenabihame), zobrazime message
                ProgressChangedEventArgs args =
                    new ProgressChangedEventArgs(0, "Debug: " + msg);
                if (OnProgressChanged != null) OnProgressChanged(this, args);
            }
        }
        #region esexchange
        /// <summary>
        /// Passed to the connector constructor in StartExchange to name the current warehouse's
        /// database server, database and shop.
        /// </summary>
        C.Log.File.DataStoreInfo   getDataStore()
        {
            return new InShop.DataConnectors.Log.File.DataStoreInfo(
                _wizard.Accessories.Infrastructure.WarehouseInfo.DBServerName,
                _wizard.Accessories.Infrastructure.WarehouseInfo.DBName,
                _wizard.Accessories.Infrastructure.WarehouseInfo.ShopName);
        }


        /// <summary>
        /// Connector completion: records the result for the upload handler, then either starts the
        /// upload or ends the run.
        /// </summary>
        void clientControl_OnCompletedESAction(DataExchange.ResultData args)
        {
            exchangeActive = false;
            clientControl.DeInitCore("EshopRychle.ViewRunning_OnCOmpletedESAction");

            // DataWereChanged is raised only for an import with at least one data kind selected;
            // an export leaves it unchanged.
            if (getWasImportSelected())
            {
                _wizard.Accessories.DataWereChanged = true;
            }
            // Holds the folder LogManager_LogFinish reported, or the one set in StartExchange if
            // that callback has not run.
            LogFolder = resultControl.LogFolder;
            resultControl.ProtocolPath = clientControl.ProtocolPath;
            resultControl.UpdateGuiData((int)args.Result, args.Error, "ES");
            ESActionResult = args.Result;

            // After an import with upload enabled the wizard stays locked and the result is
            // reported from the upload handler; in every other case, and when the upload fails to
            // start, the result is shown and reported here.
            bool uploadStarted = false;
            if (import && afterImportSendToServer)
            {
                try { UpdateDataToServer(); uploadStarted = true; }
                catch (Exception exc) { ProtocolSender.Instance.LogException(exc, _wizard.Accessories.Infrastructure); args.Result = DataExchange.EnumFinishState.Failed; args.Error = exc; resultControl.UpdateGuiData((int)args.Result, args.Error, "UPLOAD"); }
            }
            if (!uploadStarted)
            {
                clientControl.ClearProgress();
                pControlHolder.Controls.Clear();
                pControlHolder.Controls.Add(resultControl);
                resultControl.Dock = DockStyle.Fill;

                if (Wizard != null)
                {
                    Wizard.EnableMoveToNextStep();
                    Wizard.DisableCancelButton();
                }

                if (ExchangeCompleted != null)
                {
                    if (args.Result == DataExchange.EnumFinishState.Failed) args.Phase = _runningPhase; // znovu
                    ExchangeCompleted(args);
                }
            }
        }

        /// <summary>
        /// Removes its own subscription first, then points the result panel at the connector's log
        /// folder and copies the schema into that folder's Backup subfolder. Copy errors, such as a
        /// missing folder or an existing file that File.Copy without overwrite rejects, are
        /// swallowed and do not change the result.
        /// </summary>
        private void LogManager_LogFinish(DataConnectors.Log.LogManagerEventArgs e)
        {
            DataConnectors.Log.LogManager.LogFinish -= new Quaretix.InShop.DataConnectors.Log.LogManager.LogManagerEventHandler(LogManager_LogFinish);

            resultControl.LogFolder = e.LogFolder;
            try
            {
                if (!String.IsNullOrEmpty(esConnectorTemplatePath)) System.IO.File.Copy(esConnectorTemplatePath,
                    System.IO.Path.Combine(System.IO.Path.Combine(e.LogFolder, DataConnectors.Log.BackupFolder.Backup.ToString()),
                    new System.IO.FileInfo(esConnectorTemplatePath).Name));
            }
            catch (Exception) { }
        }
        #endregion


        #region interface IESExecutorControl
        public event DataExchange.ExchangeClientControl.CompletedAction ExchangeCompleted;
        public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> OnProgressChanged;
        public event EventHandler<Quaretix.InShop.DataExchange.MainExchanger.MaxActionValueSetEventArgs> OnMaxActionValueSet;
        public event EventHandler<Quaretix.InShop.DataExchange.MainExchanger.ActionsCreatedEventArgs> OnActionsCreated;
        /// <summary>
        /// Read by getInvokeInfo and Debug; it must be set before StartExchange to reach the client
        /// control.
        /// </summary>
        public C.ExchangeInvokeInfo InvokeInfo
        {
            get { return _InvokeInfo; }
            set { _InvokeInfo = value; }
        }
        /// <summary>
        /// The getter and setter go through the wizard accessories, so Wizard must be set first;
        /// the same holds for ConnectorManager.
        /// </summary>
        public DesignerInfrastructure Infrastructure
        {
            get { return _wizard.Accessories.Infrastructure; }
            set { _wizard.Accessories.Infrastructure = value; }
        }
        #endregion

        public DCManager ConnectorManager 
        {
            get { return _wizard.Accessories.ConnectorManager; }
            set { _wizard.Accessories.ConnectorManager = value; }
        }
        public string LogFolder { get; set; }
        public bool Import
        {
            get { return import; }
            set { import = value; }
        }
        public bool Export
        {
            get { return !import; }
            set { import = !value; }
        }

        /// <summary>
        /// silentMode only reaches the result panel; the step sequence is the same in both modes.
        /// </summary>
        public void StartExchange(bool silentMode)
        {
            try
            {
                GetOptions();
                clientControl = new DataExchange.ExchangeClientControl();
                _connector = new Quaretix.InShop.ExternalShopConnectors.ExternalShopConnector(
                    DataExchange.DataConnectors.DataConnectorDeployer.GetMultiConfigPath(typeof(Quaretix.InShop.ExternalShopConnectors.ExternalShopConnector), _wizard.Accessories.SpecificInstanceName),
                    new DataExchange.DataConnectors.DataConnectorRelationDatabase(_wizard.Accessories.Infrastructure.DbEngine, "EShopConnector"),
                    getDataStore());
                C.Configurations.LogService logService = _connector.Configuration.LogService;
                // A new subfolder named from the current time (day-month-year-hour-minute-second)
                // is used when the current folder is empty or equals the base folder, so each such
                // run logs to its own folder; any other current folder is kept.
                if (logService.CurrentFolder == logService.Folder || String.IsNullOrEmpty(logService.CurrentFolder))
                    logService.CurrentFolder = System.IO.Path.Combine(logService.Folder, DateTime.Now.ToString("dd-MM-yyyy-HH-mm-ss"));
                resultControl.LogFolder = logService.CurrentFolder;
                resultControl.SilentMode = silentMode;

                // The forwarding handlers re-raise these events with this control as sender.
                clientControl.OnProgressChanged += new System.EventHandler<System.ComponentModel.ProgressChangedEventArgs>(clientControl_OnProgressChanged);
                clientControl.OnActionsCreated += new System.EventHandler<Quaretix.InShop.DataExchange.MainExchanger.ActionsCreatedEventArgs>(clientControl_OnActionsCreated);
                clientControl.OnMaxActionValueSet += new System.EventHandler<Quaretix.InShop.DataExchange.MainExchanger.MaxActionValueSetEventArgs>(clientControl_OnMaxActionValueSet);

                // zobraz naseho cunatka - ale kanal do uzivatelskeho rozhrani zustava!
                pControlHolder.Controls.Clear();
                pControlHolder.Controls.Add(clientControl);

                if (Wizard != null)
                {
                    Wizard.DisableMoveToNextStep();
                    Wizard.DisableMoveToBackStep();
                }

                // Only an export with pre-sync goes through the server download first; every
                // import, and an export without pre-sync, starts with the connector step.
                if (!import && beforeExportDownloadFromServer)
                    LoadDataFromServer();
                else
                    LoadESExchange();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, _wizard.Accessories.Infrastructure);
                // zobraz naseho cunatka
                pControlHolder.Controls.Clear();
                pControlHolder.Controls.Add(resultControl);
                resultControl.Dock = DockStyle.Fill;
                // exchangeActive is false here unless a step is still running, in which case that
                // step's handler reports instead; a failure before any step starts is reported
                // here with phase initialization.
                if (!exchangeActive && ExchangeCompleted != null)
                {
                    DataExchange.ResultData result = new DataExchange.ResultData();
                    result.Result = DataExchange.EnumFinishState.Failed;
                    result.Phase = "initialization";
                    result.Error = exc;
                    ExchangeCompleted(result);
                }
            }
        }

        public void StopExchange()
        {
            // Does nothing before the first StartExchange.
            if (clientControl != null) clientControl.StopExchange();
        }

        /// <summary>
        /// Subscribers attach to this control once, while the client control they listen to is
        /// replaced on every run.
        /// </summary>
        void clientControl_OnMaxActionValueSet(object sender, Quaretix.InShop.DataExchange.MainExchanger.MaxActionValueSetEventArgs e)
        {
            if (OnMaxActionValueSet != null)
            {
                OnMaxActionValueSet(this, e);
            }
        }

        void clientControl_OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (OnProgressChanged != null)
            {
                OnProgressChanged(this, e);
            }
        }

        void clientControl_OnActionsCreated(object sender, Quaretix.InShop.DataExchange.MainExchanger.ActionsCreatedEventArgs e)
        {
            if (OnActionsCreated != null)
            {
                OnActionsCreated(this, e);
            }
        }

        /// <summary>
        /// Layout: one panel fills the control, and each run swaps the client control or the result
        /// panel into it.
        /// </summary>
        private void InitializeComponent()
        {
            this.pControlHolder = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pControlHolder
            // 
            this.pControlHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pControlHolder.Location = new System.Drawing.Point(0, 0);
            this.pControlHolder.Name = "pControlHolder";
            this.pControlHolder.Size = new System.Drawing.Size(535, 378);
            this.pControlHolder.TabIndex = 0;
            // 
            // ViewRunning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pControlHolder);
            this.Name = "ViewRunning";
            this.Size = new System.Drawing.Size(535, 378);
            this.Load += new System.EventHandler(this.ViewRunning_Load);
            this.ResumeLayout(false);
        }
    }
}
