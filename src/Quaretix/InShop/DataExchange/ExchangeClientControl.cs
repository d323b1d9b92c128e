/*
 * Hosts a MainExchanger inside a WinForms control. InitCore creates the exchanger and subscribes
 * to its events, RunActionAsync fills its UserData from this control's properties and starts one
 * method, and exchanger_onExchangeCompleted ends the run. _Running blocks a second start; it is
 * cleared either when the run completes or when the start call itself throws. Action names arrive
 * through OnBeforeAction and OnNextAction and are kept by Guid in _ActionNames, and later progress
 * and finish events look them up to update the label, the bar and the protocol list. Several
 * exchanger events are re-raised with this control as sender, so a host can follow the run without
 * touching the exchanger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// The Designer's exchange control: runs one MainExchanger method (ExchangeMethod) and shows its
    /// progress, the actions done with their results, and a cancel button. The exchanger runs its
    /// actions on its own background worker; its events arrive here on the GUI thread.
    /// </summary>
    public class ExchangeClientControl : UserControl, ILogger
    {
        /// <summary>
        /// Handler type of OnCompletedAction. It receives the exchanger's ResultData after
        /// getResultState has normalised its Result, or a new ResultData marked Failed when the
        /// exchanger passed null.
        /// </summary>
        public delegate void CompletedAction(ResultData args);

        /// <summary>
        /// Raised when the exchange run has ended; Result is Successfull, Cancelled, Failed or Warning.
        /// </summary>
        public event CompletedAction OnCompletedAction;
        /// <summary>
        /// These three events are re-raised by the exchanger handlers below with this control as
        /// sender. OnMaxActionValueSet is not forwarded; it is built here from OnInitAction and
        /// OnNextAction.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> OnProgressChanged;
        public event EventHandler<MainExchanger.ActionsCreatedEventArgs> OnActionsCreated;
        public event EventHandler<MainExchanger.MaxActionValueSetEventArgs> OnMaxActionValueSet;

        /// <summary>
        /// Designer the exchange runs in; set by the Exchange module. The exchanger is logged in to
        /// its warehouse when RunActionAsync is called without InitCore.
        /// </summary>
        public static class InstanceInfo
        {
            /// <summary>
            /// Static, so it is shared by every instance of the control. RunActionAsync reads it
            /// only when no exchanger was created through InitCore, and the ILogger methods pass it
            /// to ProtocolSender.
            /// </summary>
            public static DesignerInfrastructure Infrastructure;

            public static LanguageManager LangManager
            {
                // Returns null instead of throwing while Infrastructure is not yet set.
                get { return Infrastructure != null ? Infrastructure.LanguageManager : null; }
            }
        }

        private ProgressBar progressBar;
        private Label lStatus;
        private ListBox lbProtocol;
        private Button btnCancel;

        /// <summary>
        /// Null until InitCore runs and again after DeInitCore; RunActionAsync creates it when
        /// needed.
        /// </summary>
        private MainExchanger _Exchanger = null;
        /// <summary>
        /// True from the start of RunActionAsync until onExchangeCompleted, or until the start call
        /// throws. It decides whether cancelling does anything and whether a second start is
        /// refused.
        /// </summary>
        private bool _Running = false;
        /// <summary>
        /// Maps the Guids handed to the exchanger back to action titles for the label and protocol
        /// lines. ClearProgress empties it at every start.
        /// </summary>
        private Dictionary<Guid, string> _ActionNames = new Dictionary<Guid, string>();

        /// <summary>
        /// Each setter of these strings turns null into String.Empty, so UserData never receives
        /// null for these paths, schemas or the exchange type.
        /// </summary>
        private string _ProtocolPath = String.Empty;
        private string _ImportXmlSchema = String.Empty;
        private string _ExportXmlSchema = String.Empty;
        private string _InputDir = String.Empty;
        private string _DestDir = String.Empty;
        private string _ImportFileRootDir = String.Empty;
        private string _ImportFileInfoPath = String.Empty;
        private string _ExchangeType = String.Empty;
        private bool _VisibleCancelButton = true;

        public ExchangeClientControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposing the control also releases an exchanger it still holds. A call with disposing
        /// false leaves the exchanger alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _Exchanger != null)
                DeInitCore("ExchangeClientControl.Dispose");
            base.Dispose(disposing);
        }

        #region properties
        public MainExchanger Exchanger
        {
            get { return _Exchanger; }
        }

        public ConfigManager ConfigManager { get; set; }

        /// <summary>
        /// Chooses which MainExchanger call RunActionAsync makes. It is also passed to the
        /// MainExchanger constructor, so the exchanger keeps the value it was created with even if
        /// this property changes after InitCore.
        /// </summary>
        public EnumExchangeMethod ExchangeMethod { get; set; }

        /// <summary>Mode of the exchange (EnumExchangeMode as a number).</summary>
        public int ExchangeMode { get; set; }

        /// <summary>Exchange type (section of the exchange configuration), e.g. CATALOGUE.</summary>
        public string ExchangeType
        {
            get { return _ExchangeType; }
            set { _ExchangeType = value ?? String.Empty; }
        }

        public int ExchangeTypeNum { get; set; }

        public bool WithFiles { get; set; }

        public string ImportXmlSchema
        {
            get { return _ImportXmlSchema; }
            set { _ImportXmlSchema = value ?? String.Empty; }
        }

        public string ExportXmlSchema
        {
            get { return _ExportXmlSchema; }
            set { _ExportXmlSchema = value ?? String.Empty; }
        }

        public string ProtocolPath
        {
            get { return _ProtocolPath; }
            set { _ProtocolPath = value ?? String.Empty; }
        }

        /// <summary>
        /// Handed to the exchanger itself at each start, not through UserData.
        /// </summary>
        public ExchangeInvokeInfo InvokeInfo { get; set; }

        /// <summary>Connector of an e-shop exchange (ESConnectorImport/ESConnectorExport).</summary>
        public DataConnector ESConnector { get; set; }

        public int IDSelectedlanguage { get; set; }

        /// <summary>
        /// Unknown by default. RunActionAsync passes it to UserData as its integer value.
        /// </summary>
        private Importer.EnumImportMode _ForcedImportType = Importer.EnumImportMode.Unknown;

        public Importer.EnumImportMode ForcedImportType
        {
            get { return _ForcedImportType; }
            set { _ForcedImportType = value; }
        }

        public EnumExchangeFile ExportTypeFile { get; set; }

        public bool CreateImportFileList { get; set; }

        public string ImportFileInfoPath
        {
            get { return _ImportFileInfoPath; }
            set { _ImportFileInfoPath = value ?? String.Empty; }
        }

        /// <summary>Folder the data are imported from.</summary>
        public string InputDir
        {
            get { return _InputDir; }
            set { _InputDir = value ?? String.Empty; }
        }

        /// <summary>Folder an e-shop export writes to.</summary>
        public string DestDir
        {
            get { return _DestDir; }
            set { _DestDir = value ?? String.Empty; }
        }

        public string ImportFileRootDir
        {
            get { return _ImportFileRootDir; }
            set { _ImportFileRootDir = value ?? String.Empty; }
        }

        /// <summary>Customer groups a mailing goes to; null sends it without personalisation.</summary>
        public List<string> AccountGroups { get; set; }

        public bool ShowMailingPreview { get; set; }

        public bool VisibleCancelButton
        {
            get { return _VisibleCancelButton; }
            set
            {
                _VisibleCancelButton = value;
                // This shows or hides the button at once. Whether the button is enabled is still
                // controlled by RunActionAsync, StopExchange and completion.
                btnCancel.Visible = value;
            }
        }

        /// <summary>Cancel without asking the user first.</summary>
        public bool DisabledConfirmCancel { get; set; }
        #endregion

        /// <summary>
        /// Creates the exchanger: reads the configuration file and connects it to the warehouse
        /// (storeroom) with the Designer's session.
        /// </summary>
        public void InitCore(string configPath, int sessionID, string storeroom, string caller)
        {
            // A second InitCore releases the previous exchanger through DeInitCore before building
            // a new one, so the control never holds two exchangers at once.
            if (_Exchanger != null)
                DeInitCore(caller);
            ProtocolSender.Instance.LogEvent("ExchangeClientControl.InitCore (" + caller + ")");

            // The exchanger reads the configuration file at configPath and receives ExchangeMethod
            // as it stands at this moment.
            _Exchanger = new MainExchanger(configPath, storeroom, sessionID, ExchangeMethod);
            // OnBeforeAction must be handled so the exchanger gets a Guid for each action name.
            // The other handlers look those Guids up.
            _Exchanger.OnBeforeAction += new MainExchanger.BeforeAction(exchanger_OnBeforeAction);
            _Exchanger.OnActionsCreated += new EventHandler<MainExchanger.ActionsCreatedEventArgs>(exchanger_OnActionsCreated);
            _Exchanger.OnProgressChanged += new EventHandler<ProgressChangedEventArgs>(exchanger_OnProgressChanged);
            _Exchanger.OnInitAction += new MainExchanger.InitAction(exchanger_OnInitAction);
            _Exchanger.OnNextAction += new MainExchanger.NextAction(exchanger_OnNextAction);
            _Exchanger.OnProgressAction += new MainExchanger.ProgressAction(exchanger_OnProgressAction);
            _Exchanger.OnProgressPreloadAction += new MainExchanger.ProgressPreloadingAction(exchanger_OnProgressPreloadAction);
            _Exchanger.OnFinishSubAction += new MainExchanger.FinishSubAction(exchanger_OnFinishSubAction);
            _Exchanger.OnFinishAction += new MainExchanger.FinishAction(exchanger_OnFinishAction);
            _Exchanger.onExchangeCompleted += new MainExchanger.ExchangeCompleted(exchanger_onExchangeCompleted);
        }

        /// <summary>
        /// Releases the exchanger and its database connection.
        /// </summary>
        public void DeInitCore(string caller)
        {
            ProtocolSender.Instance.LogEvent("ExchangeClientControl.DeInitCore (" + caller + ")");
            if (_Exchanger == null)
                return;
            // The field is cleared before Dispose, so code that checks _Exchanger, such as
            // StopExchange, sees no exchanger while it is being released.
            MainExchanger exchanger = _Exchanger;
            _Exchanger = null;
            ((IDisposable)exchanger).Dispose();
        }

        /// <summary>
        /// Starts the exchange method; the run ends with OnCompletedAction. Throws
        /// ELocalExchangeRunning/ERemoteExchangeRunning when an exchange is already running here or
        /// on another computer.
        /// </summary>
        public void RunActionAsync()
        {
            // Without an earlier InitCore, the exchanger is built from the Designer's
            // Config\config.xml, its current user session and its warehouse index, all read from
            // InstanceInfo.Infrastructure.
            if (_Exchanger == null)
            {
                DesignerInfrastructure infrastructure = InstanceInfo.Infrastructure;
                InitCore(Path.Combine(infrastructure.DesignerPaths.Config, @"Config\config.xml"),
                    infrastructure.BusinessCore.UserSession.IDSession, infrastructure.WarehouseIndex.ToString(), "RunActionAsync");
            }

            // A second start on the same control is refused before the exchanger is asked about
            // runs elsewhere.
            if (_Running)
                throw new ELocalExchangeRunning("Výměna dat již probíhá.");
            bool isRemoteExchange;
            List<string> hostnames;
            // ExchangeAlreadyRuning also reports whether the running exchange is remote and on
            // which hosts. The host names are joined into the message with a comma and a space, so
            // two hosts give "A, B".
            if (_Exchanger.ExchangeAlreadyRuning(out isRemoteExchange, out hostnames, this))
            {
                if (isRemoteExchange)
                    throw new ERemoteExchangeRunning("Výměna dat již probíhá na počítači " + String.Join(", ", hostnames.ToArray()) + ".");
                throw new ELocalExchangeRunning("Výměna dat již probíhá.");
            }

            // Every setting of the control is copied into the exchanger's UserData just before the
            // run, so reassigning the control's properties afterwards does not reach the running
            // exchange.
            UserData userData = _Exchanger.UserData;
            userData.ProtocolPath = _ProtocolPath;
            userData.ImportXmlDocument = _ImportXmlSchema;
            userData.ExportXmlDocument = _ExportXmlSchema;
            userData.ExchangeMode = (EnumExchangeMode)ExchangeMode;
            userData.ExportType = _ExchangeType;
            userData.WithPictures = WithFiles;
            userData.IDSelectedLanguage = IDSelectedlanguage;
            userData.ForcedImportType = (int)_ForcedImportType;
            userData.ExportFileType = ExportTypeFile;
            userData.CreateImportFileList = CreateImportFileList;
            userData.ImportFileInfoPath = _ImportFileInfoPath;
            userData.ImportFileRootDir = _ImportFileRootDir;
            userData.DestDir = _DestDir;
            userData.AccountGroups = AccountGroups;
            userData.WithPreview = ShowMailingPreview;
            // Only the two ESConnector methods hand ESConnector to the exchanger and mark the run
            // as an e-shop exchange. ImportFromESToInShop and ExportFromInShopToES call the same
            // exchanger methods without a connector.
            if (ExchangeMethod == EnumExchangeMethod.ESConnectorImport || ExchangeMethod == EnumExchangeMethod.ESConnectorExport)
            {
                userData.DataConnector = ESConnector;
                userData.IsEsExchange = true;
            }
            _Exchanger.InvokeInfo = InvokeInfo;

            // The protocol of a finished run stays visible until the next start, because the
            // progress and the name map are cleared only here.
            ClearProgress();
            btnCancel.Enabled = true;
            // This is set before the switch so that cancelling works as soon as the exchanger
            // starts. The end of the run is handled in exchanger_onExchangeCompleted.
            _Running = true;
            try
            {
                // Several methods share one exchanger call. For example, UploadStore and
                // GenerateSpecialData both run UploadStoreToServer, and SendMailing and
                // SendNewMailing both run SendNewMailing. WithFiles and _InputDir are passed only
                // where the call takes them.
                switch (ExchangeMethod)
                {
                    case EnumExchangeMethod.Upload:
                    case EnumExchangeMethod.UploadData:
                        _Exchanger.UploadToServer(WithFiles);
                        break;
                    case EnumExchangeMethod.UploadStore:
                    case EnumExchangeMethod.GenerateSpecialData:
                        _Exchanger.UploadStoreToServer();
                        break;
                    case EnumExchangeMethod.Download:
                        _Exchanger.DownloadFromServer(WithFiles);
                        break;
                    case EnumExchangeMethod.Synchronisation:
                    case EnumExchangeMethod.CompleteReplication:
                        _Exchanger.SynchronisationData();
                        break;
                    case EnumExchangeMethod.OnlyExportFromDB:
                        _Exchanger.OnlyExportFromDB();
                        break;
                    case EnumExchangeMethod.OnlyImportToDB:
                        _Exchanger.OnlyImportToDB(_InputDir);
                        break;
                    case EnumExchangeMethod.ImportFromESToInShop:
                    case EnumExchangeMethod.ESConnectorImport:
                        _Exchanger.ImportFromESToInShop(_InputDir);
                        break;
                    case EnumExchangeMethod.ExportFromInShopToES:
                    case EnumExchangeMethod.ESConnectorExport:
                        _Exchanger.ExportFromInShopToES();
                        break;
                    case EnumExchangeMethod.DataTransformation:
                        _Exchanger.DataTransformation();
                        break;
                    case EnumExchangeMethod.DataCheck:
                        _Exchanger.DataConsistencyCheck(false);
                        break;
                    case EnumExchangeMethod.DemoData:
                        _Exchanger.FillDemoData();
                        break;
                    case EnumExchangeMethod.TestConnection:
                        _Exchanger.TestConnection();
                        break;
                    case EnumExchangeMethod.TestFTP:
                        _Exchanger.TestFTP();
                        break;
                    case EnumExchangeMethod.WebCopy:
                        _Exchanger.DownloadPages(_InputDir);
                        break;
                    case EnumExchangeMethod.SendMailing:
                    case EnumExchangeMethod.SendNewMailing:
                        _Exchanger.SendNewMailing();
                        break;
                    case EnumExchangeMethod.MailingConfig:
                    case EnumExchangeMethod.SendMailingConfig:
                        _Exchanger.SendMailingConfig();
                        break;
                    case EnumExchangeMethod.CompleteMailing:
                        _Exchanger.CompleteMailing();
                        break;
                    case EnumExchangeMethod.UploadAuctions:
                        _Exchanger.UploadAuctions();
                        break;
                    case EnumExchangeMethod.DownloadAuctions:
                        _Exchanger.DownloadAuctions();
                        break;
                    case EnumExchangeMethod.DownloadPasswordHashes:
                        _Exchanger.DownloadPasswordHashes();
                        break;
                    // Members without a case, such as Import and Full, throw here, and the catch
                    // below then resets the running state.
                    default:
                        throw new NotSupportedException("Metodu výměny " + ExchangeMethod + " nelze spustit.");
                }
            }
            catch
            {
                _Running = false;
                btnCancel.Enabled = false;
                throw;
            }
        }

        /// <summary>
        /// Cancel asked for by the user (the cancel button); asks first unless DisabledConfirmCancel.
        /// </summary>
        public void btnCancel_Click(EventArgs e)
        {
            // Nothing happens when no run is active, so the question never appears on an idle
            // control.
            if (!_Running)
                return;
            // Any answer other than Yes leaves the exchange running.
            if (!DisabledConfirmCancel &&
                MessageBox.Show("Opravdu chcete výměnu dat přerušit?", "Výměna dat", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            StopExchange();
        }

        /// <summary>
        /// Click handler wired in InitializeComponent. It forwards to the public overload, so code
        /// can start the same confirmation path.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            btnCancel_Click(e);
        }

        /// <summary>
        /// Cancels the running exchange; it ends with OnCompletedAction.
        /// </summary>
        public void StopExchange()
        {
            // This only asks the exchanger to cancel, and _Running stays true until completion.
            // The button is disabled here so the request cannot be repeated.
            if (_Running && _Exchanger != null)
            {
                btnCancel.Enabled = false;
                lStatus.Text = "Přerušování výměny dat...";
                _Exchanger.CancelAsyncOperation();
            }
        }

        /// <summary>
        /// Resets the bar to 0 of 100 and clears the label, the protocol list and the Guid-to-name
        /// map, so names from an earlier run cannot appear in this one.
        /// </summary>
        public void ClearProgress()
        {
            progressBar.Maximum = 100;
            progressBar.Value = 0;
            lStatus.Text = String.Empty;
            lbProtocol.Items.Clear();
            _ActionNames.Clear();
        }

        private void addProtocolLine(string text)
        {
            lbProtocol.Items.Add(text);
            // Scrolls the list so the newest line stays visible.
            lbProtocol.TopIndex = lbProtocol.Items.Count - 1;
        }

        private string getActionName(Guid guid)
        {
            string name;
            // An unknown Guid gives an empty name instead of throwing, for example a progress
            // event for an action that OnBeforeAction never named.
            return _ActionNames.TryGetValue(guid, out name) ? name : String.Empty;
        }

        private void setProgressMaximum(long max)
        {
            progressBar.Value = 0;
            // A maximum of zero or less falls back to 100, and larger values are clamped to the
            // int range. For example, 0 becomes 100 and 5,000,000,000 becomes int.MaxValue. Value
            // restarts at 0 for each new action.
            progressBar.Maximum = max > 0 ? (int)Math.Min(max, int.MaxValue) : 100;
        }

        private void setProgressPosition(long position)
        {
            // The position is clamped to 0..Maximum because ProgressBar rejects a Value outside
            // its range. For example, position 150 with Maximum 100 shows 100, and -5 shows 0.
            progressBar.Value = (int)Math.Max(0, Math.Min(position, progressBar.Maximum));
        }

        private void raiseMaxActionValueSet(Guid guid, long maxValue)
        {
            // The event args are built only when someone is listening.
            if (OnMaxActionValueSet != null)
            {
                MainExchanger.MaxActionValueSetEventArgs args = new MainExchanger.MaxActionValueSetEventArgs();
                args.GuidAction = guid;
                args.MaxValue = maxValue;
                OnMaxActionValueSet(this, args);
            }
        }

        /// <summary>
        /// Maps the end state of the exchanger run (Completed/OK, Cancel, Error/Exception/Timeout,
        /// Warning) to the states the callers test.
        /// </summary>
        private static EnumFinishState getResultState(EnumFinishState state)
        {
            switch (state)
            {
                // For example, OK and Completed both become Successfull and Timeout becomes
                // Failed. Any other state, such as Warning or an already mapped Successfull,
                // passes through unchanged.
                case EnumFinishState.Completed:
                case EnumFinishState.OK:
                    return EnumFinishState.Successfull;
                case EnumFinishState.Cancel:
                    return EnumFinishState.Cancelled;
                case EnumFinishState.Error:
                case EnumFinishState.Exception:
                case EnumFinishState.Timeout:
                    return EnumFinishState.Failed;
                default:
                    return state;
            }
        }

        #region exchanger events
        private void exchanger_OnBeforeAction(string[] Actions, out Guid[] GuidActions)
        {
            // Each action name gets a new Guid, and the Guids go back to the exchanger through the
            // out array in the same order. Index i of Actions pairs with index i of GuidActions,
            // so later events can refer to actions by Guid.
            GuidActions = new Guid[Actions.Length];
            for (int i = 0; i < Actions.Length; i++)
            {
                GuidActions[i] = Guid.NewGuid();
                _ActionNames[GuidActions[i]] = Actions[i];
            }
        }

        private void exchanger_OnActionsCreated(object sender, MainExchanger.ActionsCreatedEventArgs e)
        {
            if (OnActionsCreated != null)
                OnActionsCreated(this, e);
        }

        private void exchanger_OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (OnProgressChanged != null)
                OnProgressChanged(this, e);
        }

        private void exchanger_OnInitAction(MainExchanger.InitActionArgs args)
        {
            // The try/finally sets InitFinishedSignal even when updating the controls throws, so
            // this handler never leaves the waiting action blocked.
            try
            {
                // Shows the action name in the label and as a new protocol line, then sizes the
                // bar from the action's MaxValue.
                string name = getActionName(args.GuidAction);
                lStatus.Text = name;
                addProtocolLine(name);
                setProgressMaximum(args.MaxValue);
                raiseMaxActionValueSet(args.GuidAction, args.MaxValue);
            }
            finally
            {
                // the action waits for this signal before it goes on
                args.InitFinishedSignal.Set();
            }
        }

        private void exchanger_OnNextAction(MainExchanger.NextActionArgs args)
        {
            // The name is stored or replaced under the given Guid, even if OnBeforeAction did not
            // create that Guid, so later progress and finish lines show it.
            _ActionNames[args.Guid] = args.Action;
            lStatus.Text = args.Action;
            setProgressMaximum(args.MaxActionValue);
            raiseMaxActionValueSet(args.Guid, args.MaxActionValue);
        }

        private void exchanger_OnProgressAction(MainExchanger.ProgressActionArgs args)
        {
            setProgressPosition(args.Position);
            string name = getActionName(args.Guid);
            // Without a description, the label shows the name and the position over the maximum,
            // for example "Import 40/200". The maximum shown is the bar's clamped value.
            lStatus.Text = String.IsNullOrEmpty(args.Description) ? name + " " + args.Position + "/" + progressBar.Maximum : args.Description;
        }

        private void exchanger_OnProgressPreloadAction(MainExchanger.ProgressPreloadingActionArgs args)
        {
            // The bar is resized only for a positive count that differs from the current maximum.
            // Repeated preload events with the same count therefore don't reset Value to 0 each
            // time.
            if (args.MaxCount > 0 && progressBar.Maximum != args.MaxCount)
                setProgressMaximum(args.MaxCount);
            setProgressPosition(args.Position);
            lStatus.Text = args.Description;
        }

        private void exchanger_OnFinishSubAction(MainExchanger.FinishSubActionArgs args)
        {
            // Sub-action results are indented four spaces under their action's line.
            addProtocolLine("    " + getActionName(args.Guid) + ": " + args.State);
        }

        private void exchanger_OnFinishAction(MainExchanger.FinishActionArgs args)
        {
            // With a description the line reads like "Export: OK - 12 items", and without one like
            // "Export: OK".
            string line = getActionName(args.Guid) + ": " + args.FinishState;
            if (!String.IsNullOrEmpty(args.Description))
                line += " - " + args.Description;
            addProtocolLine(line);
        }

        private void exchanger_onExchangeCompleted(ResultData resultData)
        {
            // A missing result is treated as a failure, so OnCompletedAction always receives a
            // ResultData with Result set.
            if (resultData == null)
            {
                resultData = new ResultData();
                resultData.Result = EnumFinishState.Failed;
            }
            else
                resultData.Result = getResultState(resultData.Result);

            // The run state is cleared before subscribers are told, so a handler of
            // OnCompletedAction can start a new run right away.
            _Running = false;
            btnCancel.Enabled = false;
            // The bar is filled on every end, including cancel and failure.
            progressBar.Value = progressBar.Maximum;
            lStatus.Text = "Výměna dat skončila: " + resultData.Result;
            // An error carried in the result becomes the last protocol line.
            if (resultData.Error != null)
                addProtocolLine(resultData.Error.Message);

            if (OnCompletedAction != null)
                OnCompletedAction(resultData);
        }
        #endregion

        #region ILogger
        /// <summary>
        /// Exceptions logged through this control's ILogger appear in the protocol list and go to
        /// ProtocolSender with the shared Infrastructure. This one-argument form passes a null
        /// note.
        /// </summary>
        void ILogger.LogException(Exception ex)
        {
            ((ILogger)this).LogException(ex, null);
        }

        void ILogger.LogException(Exception ex, string note)
        {
            addProtocolLine(ex.Message);
            ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure, note);
        }
        #endregion

        /// <summary>
        /// Lays out the label, bar and protocol list so they stretch with the control. The cancel
        /// button is anchored bottom-right and stays disabled until a run starts, and its click
        /// goes to the private handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.lStatus = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lbProtocol = new System.Windows.Forms.ListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lStatus
            // 
            this.lStatus.AutoEllipsis = true;
            this.lStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lStatus.Location = new System.Drawing.Point(8, 8);
            this.lStatus.Name = "lStatus";
            this.lStatus.Size = new System.Drawing.Size(384, 18);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.Location = new System.Drawing.Point(8, 30);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(384, 20);
            // 
            // lbProtocol
            // 
            this.lbProtocol.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbProtocol.IntegralHeight = false;
            this.lbProtocol.Location = new System.Drawing.Point(8, 58);
            this.lbProtocol.Name = "lbProtocol";
            this.lbProtocol.Size = new System.Drawing.Size(384, 196);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(302, 262);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 26);
            this.btnCancel.Text = "Přerušit";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ExchangeClientControl
            // 
            this.Controls.Add(this.lStatus);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lbProtocol);
            this.Controls.Add(this.btnCancel);
            this.Name = "ExchangeClientControl";
            this.Size = new System.Drawing.Size(400, 296);
            this.ResumeLayout(false);
        }
    }
}
