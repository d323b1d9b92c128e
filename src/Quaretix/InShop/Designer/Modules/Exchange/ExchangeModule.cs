using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Data import and export of the codebooks (CSV/XML wizards); other modules call it by its
    /// ID or by the name "Exchange".
    /// </summary>
    public class ExchangeModule : IDesignerModule
    {
        /// <summary>
        /// A new Guid is built on each call but always from the same text. Other modules find this
        /// module by it, so the value must not change.
        /// </summary>
        public Guid ModuleUniqueID
        {
            get { return new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"); }
        }

        public string ModuleName
        {
            get { return "Exchange"; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.Static; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.SingleForm; }
        }

        public UserControl ClientInstance
        {
            // The module has no client area. All its work goes through InvokeMethod.
            get { return null; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        /// <summary>
        /// The infrastructure is kept in static fields that every invoker and form in this
        /// namespace reads. The DataExchange library's controls get the same instance through their
        /// own static.
        /// </summary>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
            Quaretix.InShop.DataExchange.ExchangeClientControl.InstanceInfo.Infrastructure = infrastructure;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            return true;
        }

        public bool DisposingInstance()
        {
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new invoker is made for each call. The exchange state (queue and running
            // exchanger) is static, so it is shared across calls.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }

    /// <summary>
    /// Import/export wizards of the codebooks (ExportData, ImportCSVData, ImportXmlData) and the
    /// exchanges with the shop (RunExchangeFromAgend, DownloadPasswordHashes); each runs a
    /// MainExchanger logged in with the Designer's session. One exchange runs at a time.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        public void ExportData(string exportName, string moduleGuid)
        {
            ExportData(exportName, moduleGuid, null);
        }

        /// <summary>
        /// The user picks the target file (CSV or XML), the fields and the filter (or the marked
        /// records); the agenda is exported into the file's folder.
        /// </summary>
        public void ExportData(string exportName, string moduleGuid, List<int> selectedIDs)
        {
            string fileName;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "CSV (*.csv)|*.csv|XML (*.xml)|*.xml";
                dialog.FileName = exportName;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
            }
            ExportData data = new ExportData();
            data.ExportName = exportName;
            data.ModuleGuid = moduleGuid;
            data.SelectedIDs = selectedIDs;
            // The comparison ignores case, so ".XML" also selects XML. Any other extension, or
            // none, gives CSV.
            data.ExportFile = Path.GetExtension(fileName).ToLower() == ".xml" ? EnumExchangeFile.XML : EnumExchangeFile.CSV;
            using (WizzForm wizard = new WizzForm(data))
            {
                wizard.wizList.Add(new UserExport1());
                wizard.wizList.Add(new UserExportFilters());
                if (wizard.ShowDialog() != DialogResult.OK)
                    return;
            }
            // The exchanger is created only after the wizard is confirmed. Null means the user has
            // already been told why.
            MainExchanger exchanger = createExchanger(EnumExchangeMethod.OnlyExportFromDB);
            if (exchanger == null)
                return;
            exchanger.UserData.ExportType = exportName;
            exchanger.UserData.ExportFileType = data.ExportFile;
            // The exchanger reads the export schema from a file: the wizard's schema is saved in the exchange data folder.
            string schemaPath = Path.Combine(exchanger.UserData.ConfigTable.DataDir, "userexport.xml");
            data.ExportXmlSchema.Save(schemaPath);
            exchanger.UserData.ExportXmlDocument = schemaPath;
            exchanger.UserData.DestDir = Path.GetDirectoryName(fileName);
            // With no handler and silently false, every outcome other than Completed reaches the
            // user as a dialog.
            runExchanger(exchanger, null, false, delegate { exchanger.OnlyExportFromDB(); });
        }

        /// <summary>
        /// The user picks the CSV file and maps its columns (with the special pages the template
        /// asks for); the file is imported.
        /// </summary>
        public void ImportCSVData(string importName)
        {
            ImportData data = new ImportData();
            data.ImportName = importName;
            data.ImportFileType = EnumExchangeFile.CSV;
            if (!selectImportFile(data, "CSV (*.csv)|*.csv|*.*|*.*"))
                return;
            using (WizzForm wizard = new WizzForm(data))
            {
                wizard.wizList.Add(new csvmapping());
                if (wizard.ShowDialog() != DialogResult.OK)
                    return;
            }
            runImport(data);
        }

        /// <summary>
        /// The user picks an XML file of the agenda, which is imported as it is.
        /// </summary>
        public void ImportXmlData(string importName)
        {
            ImportData data = new ImportData();
            data.ImportName = importName;
            data.ImportFileType = EnumExchangeFile.XML;
            if (!selectImportFile(data, "XML (*.xml)|*.xml"))
                return;
            runImport(data);
        }

        /// <summary>
        /// The name other modules use for the XML import.
        /// </summary>
        public void ImportXMLData(string importName)
        {
            ImportXmlData(importName);
        }

        public void RunExchangeFromAgend(string syncType, bool all, int exchangeMethod)
        {
            // The default refuses a request made while another exchange runs, and shows its
            // messages.
            RunExchangeFromAgend(syncType, all, exchangeMethod, null, true, false);
        }

        /// <summary>
        /// The same, saying whether a request made while another exchange runs is refused
        /// (immediately) or runs after it.
        /// </summary>
        public void RunExchangeFromAgendEx(string syncType, bool all, int exchangeMethod, bool immediatelly)
        {
            RunExchangeFromAgend(syncType, all, exchangeMethod, null, immediatelly, false);
        }

        /// <summary>
        /// Exchanges one agenda with the shop: method 0 synchronises, 1 sends (all, or the
        /// changes), 2 downloads (all, or the changes). The handler learns the outcome; silently
        /// no message is shown. Asked while another exchange runs: immediately it is refused,
        /// otherwise it runs after that one.
        /// </summary>
        public void RunExchangeFromAgend(string syncType, bool all, int exchangeMethod, EventHandler<Quaretix.InShop.Designer.Modules.TransferEventArgs> handler, bool immediatelly, bool silently)
        {
            // The work is wrapped in a delegate so that finished() can start it later when it has
            // to wait. The exchanger is created only when the delegate runs.
            ThreadStart start = delegate
            {
                // 1 gives Upload and 2 gives Download. Every other value, not only 0, gives
                // Synchronisation.
                EnumExchangeMethod method = exchangeMethod == 1 ? EnumExchangeMethod.Upload
                    : (exchangeMethod == 2 ? EnumExchangeMethod.Download : EnumExchangeMethod.Synchronisation);
                MainExchanger exchanger = createExchanger(method);
                if (exchanger == null)
                {
                    report(handler, Quaretix.InShop.Designer.Modules.TransferStatus.Error, null, null);
                    return;
                }
                exchanger.UserData.ExportType = syncType;
                // With all, everything is exchanged. Otherwise only changed files go, in Export
                // mode.
                exchanger.UserData.ExchangeMode = all ? EnumExchangeMode.All : EnumExchangeMode.Export;
                exchanger.UserData.OnlyChangedFiles = !all;
                if (method == EnumExchangeMethod.Upload)
                    runExchanger(exchanger, handler, silently, delegate { exchanger.UploadToServer(); });
                else if (method == EnumExchangeMethod.Download)
                    runExchanger(exchanger, handler, silently, delegate { exchanger.DownloadFromServer(); });
                else
                    runExchanger(exchanger, handler, silently, delegate { exchanger.SynchronisationData(); });
            };
            // The lock on queue guards both the queue and the running field.
            lock (queue)
            {
                if (running != null)
                {
                    if (!immediatelly)
                    {
                        // A queued request returns without reporting anything. Its handler is
                        // called only once it has run.
                        queue.Enqueue(start);
                        return;
                    }
                    if (!silently)
                        StandardHTMLDialog.Show(getText("captionExchangeRunning", "Výměna dat"),
                            getText("msgExchangeRunning", "Probíhá jiná výměna dat."), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The handler hears Cancelled even when silently suppresses the dialog.
                    report(handler, Quaretix.InShop.Designer.Modules.TransferStatus.Cancelled, null, null);
                    return;
                }
            }
            // The exchange is started outside the lock, so running it does not hold the lock.
            start();
        }

        /// <summary>
        /// Downloads the customers' password hashes from the shop.
        /// </summary>
        public void DownloadPasswordHashes(EventHandler<Quaretix.InShop.Designer.Modules.TransferEventArgs> handler)
        {
            // This call skips the running/queue check and starts at once. It is always silent and
            // reports only through the handler.
            MainExchanger exchanger = createExchanger(EnumExchangeMethod.DownloadPasswordHashes);
            if (exchanger == null)
            {
                report(handler, Quaretix.InShop.Designer.Modules.TransferStatus.Error, null, null);
                return;
            }
            runExchanger(exchanger, handler, true, delegate { exchanger.DownloadPasswordHashes(); });
        }

        #region Running the exchanger

        /// <summary>
        /// Deferred exchange starts, run one per finished exchange in arrival order. The queue is
        /// also the lock object for running.
        /// </summary>
        private static readonly Queue<ThreadStart> queue = new Queue<ThreadStart>();
        /// <summary>
        /// The exchanger now in progress, or null when none is.
        /// </summary>
        private static MainExchanger running;

        private static string getText(string key, string defaultText)
        {
            // Keys are looked up as "Exchange.<key>" in the "Normal" section. A null or empty
            // translation falls back to the built-in text.
            string text = InstanceInfo.Infrastructure.LanguageManager.GetString("Normal", "Exchange." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        private static bool selectImportFile(ImportData data, string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = filter;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                data.ImportFile = dialog.FileName;
            }
            return true;
        }

        private static void runImport(ImportData data)
        {
            MainExchanger exchanger = createExchanger(EnumExchangeMethod.OnlyImportToDB);
            if (exchanger == null)
                return;
            exchanger.UserData.ExportType = data.ImportName;
            exchanger.UserData.ExportFileType = data.ImportFileType;
            exchanger.UserData.ImportCSVSchema = data.ImportCSVSchema;
            exchanger.UserData.SpecialImportData = data.SpecialConds;
            exchanger.UserData.TxtExportAttribs.ColumnSeparator = data.ColumnSeparator;
            exchanger.UserData.TxtExportAttribs.IdiomSeparator = data.IdiomSeparator;
            exchanger.UserData.TxtExportAttribs.ColumnLabelsEnabled = data.ColumnLabelsEnabled;
            // Without an active language, IDSelectedLanguage keeps the exchanger's own default.
            if (InstanceInfo.Infrastructure.ActiveLanguage != null)
                exchanger.UserData.IDSelectedLanguage = InstanceInfo.Infrastructure.ActiveLanguage.IDLanguage;
            // The exchanger is given only the folder of the chosen file.
            string folder = Path.GetDirectoryName(data.ImportFile);
            runExchanger(exchanger, null, false, delegate { exchanger.OnlyImportToDB(folder); });
        }

        /// <summary>
        /// An exchanger of the Designer's warehouse logged in with its session; null (the user is
        /// told) when it cannot be made.
        /// </summary>
        private static MainExchanger createExchanger(EnumExchangeMethod method)
        {
            DesignerInfrastructure infrastructure = InstanceInfo.Infrastructure;
            try
            {
                // This yields <DesignerPaths.Config>\Config\config.xml.
                string configPath = Path.Combine(Path.Combine(infrastructure.DesignerPaths.Config, "Config"), "config.xml");
                return new MainExchanger(configPath, infrastructure.WarehouseIndex.ToString(),
                    infrastructure.BusinessCore.UserSession.IDSession, method);
            }
            catch (Exception ex)
            {
                // A failure is logged and shown here, so callers only need to check for null.
                ProtocolSender.Instance.LogException(ex, infrastructure);
                StandardHTMLDialog.Show(getText("captionExchangeError", "Výměna dat"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        private static void runExchanger(MainExchanger exchanger, EventHandler<Quaretix.InShop.Designer.Modules.TransferEventArgs> handler, bool silently, ThreadStart start)
        {
            // Running is set before the start, so requests arriving meanwhile are queued or
            // refused.
            lock (queue)
                running = exchanger;
            // The subscription comes before start() so that a completion raised during start() is
            // still caught.
            exchanger.onExchangeCompleted += delegate(ResultData result)
            {
                Quaretix.InShop.Designer.Modules.TransferStatus status;
                // A null result counts as Error.
                switch (result != null ? result.Result : EnumFinishState.Error)
                {
                    case EnumFinishState.OK:
                        status = Quaretix.InShop.Designer.Modules.TransferStatus.Completed;
                        break;
                    case EnumFinishState.Warning:
                        status = Quaretix.InShop.Designer.Modules.TransferStatus.Finished;
                        break;
                    case EnumFinishState.Cancel:
                        status = Quaretix.InShop.Designer.Modules.TransferStatus.Cancelled;
                        break;
                    default:
                        status = Quaretix.InShop.Designer.Modules.TransferStatus.Error;
                        break;
                }
                // finished() disposes this exchanger and runs the next queued exchange on this
                // thread before returning. The dialog and the handler come after that start.
                finished(exchanger);
                // Warnings (Finished) and cancellations also get a dialog. Only Completed stays
                // quiet.
                if (!silently && status != Quaretix.InShop.Designer.Modules.TransferStatus.Completed)
                    StandardHTMLDialog.Show(getText("captionExchange", "Výměna dat"),
                        result != null && result.Error != null ? result.Error.Message : status.ToString(), MessageBoxButtons.OK,
                        status == Quaretix.InShop.Designer.Modules.TransferStatus.Error ? MessageBoxIcon.Error : MessageBoxIcon.Information);
                report(handler, status, result != null ? result.Phase : null, result);
            };
            try
            {
                start();
            }
            catch (Exception ex)
            {
                // When start() itself throws, this frees the slot and starts the next queued
                // request.
                finished(exchanger);
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
                if (!silently)
                    StandardHTMLDialog.Show(getText("captionExchangeError", "Výměna dat"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // There is no ResultData here, so the arguments are built by hand and Phase stays
                // unset.
                Quaretix.InShop.Designer.Modules.TransferEventArgs args = new Quaretix.InShop.Designer.Modules.TransferEventArgs();
                args.Status = Quaretix.InShop.Designer.Modules.TransferStatus.Error;
                args.Error = ex;
                if (handler != null)
                    handler(null, args);
            }
        }

        /// <summary>
        /// The exchange is over: the next one asked for starts.
        /// </summary>
        private static void finished(MainExchanger exchanger)
        {
            ThreadStart next = null;
            lock (queue)
            {
                // The slot is cleared only if it still belongs to this exchanger.
                if (running == exchanger)
                    running = null;
                if (queue.Count > 0)
                    next = queue.Dequeue();
            }
            ((IDisposable)exchanger).Dispose();
            if (next != null)
                next();
        }

        private static void report(EventHandler<Quaretix.InShop.Designer.Modules.TransferEventArgs> handler, Quaretix.InShop.Designer.Modules.TransferStatus status, string phase, ResultData result)
        {
            // Without a handler the outcome is simply dropped.
            if (handler == null)
                return;
            Quaretix.InShop.Designer.Modules.TransferEventArgs args = new Quaretix.InShop.Designer.Modules.TransferEventArgs();
            args.Status = status;
            args.Phase = phase;
            if (result != null)
            {
                args.Errors = result.Errors;
                args.Error = result.Error;
            }
            handler(null, args);
        }

        #endregion
    }

    /// <summary>
    /// Static state of the module, set by InitInfrastructure. It is null until then, and every form
    /// and invoker here depends on it.
    /// </summary>
    class InstanceInfo
    {
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;

        public static string GetSQLConfigModuleSectionName()
        {
            // For example, "Modules.Exchange".
            return String.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
