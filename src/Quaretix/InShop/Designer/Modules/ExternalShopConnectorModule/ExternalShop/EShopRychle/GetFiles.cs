/*
 * Wizard page for choosing which agendas (customers, orders, products) to import and where each
 * data file lives, either on the web or in local XML files. Each path is normalized by correctPath
 * and registered with the wizard infrastructure for an existence check. Answers are cached in
 * _CheckedFiles under the lower-cased path, whether they come back at once or later through
 * fileCheckedHandler. Validate polls that cache, edits revalidate after a 1.5 s pause, and
 * ValidAndSave writes the choices into the connector settings. Shown must run first, because the
 * change handlers do nothing while _firstShow is set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.Properties;
using Quaretix.InShop.Designer.Modules.WizardModule;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.EShopRychle
{
    public partial class GetFiles : UserControl, IWizardPageExtend
    {
        /// <summary>
        /// Snapshot built by getCheckFilesStatus for one list of paths. AllChecked is set when each
        /// path has a cached answer, and AllExist when each answer is true. NotExisting holds the
        /// paths answered false, in list order.
        /// </summary>
        class CheckFilesStatus
        {
            public bool AllChecked = false;
            public bool AllExist = false;
            public List<string> NotExisting = new List<string>();
        }

        /// <summary>
        /// Set through the Wizard property, whose setter casts, so assigning a DefaultWizard that
        /// is not a WizardExternalShop throws InvalidCastException.
        /// </summary>
        private WizardExternalShop _wizard;
        /// <summary>
        /// Stays true until the first call to Shown finishes. While it is true, DataChanged and
        /// DataChangedLasy return without validating, so loading the saved settings does not touch
        /// the next-step button.
        /// </summary>
        private Boolean _firstShow = true;
        private bool _eventsEnabled = true;
        /// <summary>
        /// Existence answers keyed by lower-cased path, true when the file exists. Written by
        /// registerFilePathForCheck and fileCheckedHandler, read by getCheckFilesStatus, and one
        /// entry is removed when a path box changes.
        /// </summary>
        private ConcurrentDictionary<string, bool> _CheckedFiles = new ConcurrentDictionary<string, bool>();

        #region IWizardPage

        public GetFiles()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Kontext-Help klicove slovo
        /// </summary>
        public string HelpKeyword
        {
            get { return string.Empty; }
        }

        public static string Key
        {
            // Identifies this page to the wizard as the GetData step; NextPageKey leads on to
            // ViewRunning.
            get { return WizardPageKeys.GetData.ToString(); }
        }

        public string PageKey
        {
            get { return Key; }
        }

        public string PageCaption
        {
            get { return getText("GetFiles.PageCaption"); }
        }

        public string NavigatorCaption
        {
            get { return string.Empty; }
        }

        public string MainNextPageKey
        {
            get { return WizardPageKeys.ViewRunning.ToString(); }
        }

        public string NextPageKey
        {
            get { return MainNextPageKey; }
        }

        public DefaultWizard Wizard
        {
            get { return this._wizard; }
            set { this._wizard = (WizardExternalShop)value; }
        }

        #endregion IWizardPage

        /// <summary>
        /// Full validation used by ValidAndSave, waiting up to 15 seconds for pending file checks.
        /// </summary>
        public ValidationResult Validate()
        {
            return Validate(15000);
        }
        
        /// <summary>
        /// Errors are checked in the order accounts, orders, products, and each failure overwrites
        /// ResultMsg, so with both the customer and order boxes empty the message names the orders
        /// file. The file wait runs only when no error was set and at least one path was
        /// registered.
        /// </summary>
        public ValidationResult Validate(int timeout)
        {
            ValidationResult res = new ValidationResult();

            if (!(cbImportAccounts.Checked || cbImportOrders.Checked || cbImportProducts.Checked))
            {
                res.Result = false;
                res.ResultMsg = getText("NoAgendaForImportSelected");
            }

            // pripravime seznam souboru ke kontrole
            List<string> filesToCheck = new List<string>();

            if (cbImportAccounts.Checked)
            {
                string filePathAccounts = correctPath(txbCustomerPath.Text);
                if (string.IsNullOrEmpty(filePathAccounts))
                {
                    res.Result = false;
                    res.ResultMsg = getText("CustomersFileIsEmpty");
                }
                else
                {
                    registerFilePathForCheck(filesToCheck, filePathAccounts);
                }
            }

            if (cbImportOrders.Checked)
            {
                string filePathOrders = correctPath(txbOrderPath.Text);
                if (string.IsNullOrEmpty(filePathOrders))
                {
                    res.Result = false;
                    res.ResultMsg = getText("OrdersFileIsEmpty");
                }
                else
                {
                    registerFilePathForCheck(filesToCheck, filePathOrders);
                }
            }

            if (cbImportProducts.Checked)
            {
                string filePathProducts = correctPath(txbProductPath.Text);
                if (string.IsNullOrEmpty(filePathProducts))
                {
                    res.Result = false;
                    res.ResultMsg = getText("ProductsFileIsEmpty");
                }
                else
                {
                    registerFilePathForCheck(filesToCheck, filePathProducts);
                }
            }

            // pokud neni chyba a mame soubory na kontrolu, tak cekame na jejich zkontrolovani
            if(res.Result && filesToCheck.Count > 0)
            {
                // Every 100 ms the loop re-reads the cache and pumps the message queue with
                // DoEvents so callbacks and the UI keep running. It stops at the first missing
                // file, reporting only NotExisting[0], or when every file is confirmed. If the
                // deadline passes with checks still pending, no failure is added and the result
                // stands as it was.
                DateTime toWaitFor = DateTime.Now.AddMilliseconds(timeout);
                while(DateTime.Now < toWaitFor)
                {
                    // provedeme kontrolu stavu souboru
                    CheckFilesStatus status = getCheckFilesStatus(filesToCheck);
                    // The wait cursor appears only for long waits: with the 300 ms used by
                    // DataChanged it never shows, and with 15000 ms it shows until every path has
                    // an answer.
                    if(!status.AllChecked && timeout > 500)
                        this.Cursor = Cursors.WaitCursor;
                    else
                        this.Cursor = Cursors.Arrow;
                    // pokud existuji chybejici soubory, tak na to upozorneni a nize stop
                    if (status.NotExisting.Count > 0)
                    {
                        res.Result = false;
                        res.ResultMsg = String.Format(getText("FileNotFound"), status.NotExisting[0]);
                        this.Cursor = Cursors.Arrow;
                        break;
                    }

                    // pokud jsou vsechny zkontrolovany a existuji, tak ok a nize stop
                    if (status.AllExist)
                        break;

                    // no pokud je treba cekat, tak budeme cekat
                    System.Threading.Thread.Sleep(100);
                    System.Windows.Forms.Application.DoEvents();
                }
            }

            this.Cursor = Cursors.Arrow;

            return res;
        }

        private string correctPath(string path)
        {
            string res = path.Trim();

            if (string.IsNullOrEmpty(res))
                return res;

            if (rbWeb.Checked)
            {
                // existujici lokalni soubor nechame tak, jak je
                if (System.IO.File.Exists(res))
                    return res;

                // a to fakt jen ty c:\  - nikoliv d:\ a pod.
                if (res.ToLower().StartsWith("c:\\"))
                    return res;

                // nyni web
                if (!(res.StartsWith("http:") || res.StartsWith("https:") || res.StartsWith("ftp:")))
                    res = "http://" + res;
            }
            else
            {
                if (res.StartsWith("www."))
                    res = "http://" + res;
            }

            return res;
        }

        /// <summary>
        /// Each list entry is counted separately, so a path listed twice counts twice on both
        /// sides. Entries with no cached answer count toward neither total: with one pending and
        /// two existing out of three, AllChecked and AllExist are both false and NotExisting is
        /// empty, so Validate keeps waiting.
        /// </summary>
        private CheckFilesStatus getCheckFilesStatus(List<string> paths)
        {
            CheckFilesStatus res = new CheckFilesStatus();
            int allChecked = 0;
            int allExisting = 0;
            foreach (string path in paths)
            {
                if(_CheckedFiles.ContainsKey(path.ToLower()))
                {
                    allChecked++;
                    if(_CheckedFiles[path.ToLower()])
                        allExisting++;
                    else
                    {
                        res.NotExisting.Add(path);
                    }
                }
            }

            res.AllChecked = (allChecked == paths.Count);
            res.AllExist = (allExisting == paths.Count);

            return res;
        }

        /// <summary>
        /// Always appends the path to the list, but asks the infrastructure only when no answer is
        /// cached yet. A non-null return from CheckFileExists is stored at once. A null leaves the
        /// entry absent until fileCheckedHandler, passed as the callback, records it.
        /// </summary>
        private void registerFilePathForCheck(List<string> paths, string filePath)
        {
            // nejprve si dame tuto zaznam do seznamu souboru, ktere chceme testovat,
            // protoze je to ihned, jakmile si zjistime i vysledek testu tak to dame i tam
            if(paths != null)
                paths.Add(filePath);

            // zjistit, jestli lze stav zjistit ihned - pokud ano, tak jej povedeme rovnou ulozit
            // nebo se prihlasit, ze chceme dostat odpoved
            string fileKey = filePath.ToLower();
            if (_CheckedFiles.ContainsKey(fileKey))
                return;

            bool? res = _wizard.PInfrastructure.CheckFileExists(filePath, fileCheckedHandler);
            if (res.HasValue)
            {
                _CheckedFiles.TryAdd(fileKey, res.Value);
            }
        }

        private void fileCheckedHandler(object sender, WizardPageInfrastructure.FileCheckEventArgs args)
        {
            // Answers that arrive after the page is disposed are dropped.
            if (this.IsDisposed || this.Disposing)
                return;

            // An existing entry is overwritten, so a later answer for the same path replaces an
            // earlier one.
            string key = args.FilePath.ToLower();
            if (_CheckedFiles.ContainsKey(key))
                _CheckedFiles[key] = args.FileExists;
            else
                _CheckedFiles.TryAdd(key, args.FileExists);
        }

        /// <summary>
        /// Settings are written only when validation passes. All three paths are saved in corrected
        /// form, even for agendas left unchecked, and GenerateConfig runs after them so it sees the
        /// new values.
        /// </summary>
        public ValidationResult ValidAndSave()
        {
            ValidationResult res = this.Validate();
            if (res.Result)
            {
                _wizard.Accessories.ConnectorManager.Settings.ImportAccounts = cbImportAccounts.Checked;
                _wizard.Accessories.ConnectorManager.Settings.ImportOrders = cbImportOrders.Checked;
                _wizard.Accessories.ConnectorManager.Settings.ImportProducts = cbImportProducts.Checked;
                _wizard.Accessories.ConnectorManager.Settings.DatFileImportCustomer = correctPath(txbCustomerPath.Text);
                _wizard.Accessories.ConnectorManager.Settings.DatFileImportOrder = correctPath(txbOrderPath.Text);
                _wizard.Accessories.ConnectorManager.Settings.DatFileImportProduct = correctPath(txbProductPath.Text);

                ((DataConnectorManager)_wizard.Accessories.ConnectorManager).GenerateConfig();
            }
            return res;
        }

        /// <summary>
        /// The body runs only on the first display. Each handler is called after its check box is
        /// set because CheckedChanged does not fire when the saved value equals the current one,
        /// and the dependent controls must still be enabled or disabled to match.
        /// </summary>
        public void Shown()
        {
            if (_firstShow)
            {
                _eventsEnabled = false;
                cbImportAccounts.Checked = _wizard.Accessories.ConnectorManager.Settings.ImportAccounts;
                cbImportAccounts_CheckedChanged(null, null);
                cbImportOrders.Checked = _wizard.Accessories.ConnectorManager.Settings.ImportOrders;
                cbImportOrders_CheckedChanged(null, null);
                cbImportProducts.Checked = _wizard.Accessories.ConnectorManager.Settings.ImportProducts;
                cbImportProducts_CheckedChanged(null, null);
                _eventsEnabled = true;

                ulImp.Text = getText("title");
                lblInfo.Text = _wizard.PInfrastructure.getESText(CreateInstance.EshopSID(), lblInfo.Name);

                cbImportAccounts.Text = _wizard.PInfrastructure.getESText(CreateInstance.EshopSID(), cbImportAccounts.Name);
                cbImportOrders.Text = _wizard.PInfrastructure.getESText(CreateInstance.EshopSID(), cbImportOrders.Name);
                cbImportProducts.Text = _wizard.PInfrastructure.getESText(CreateInstance.EshopSID(), cbImportProducts.Name);
                lblCustomerPath.Text = lblOrderPath.Text = lblProductPath.Text = getText("DatFile");

                #region Local/Internet

                rbWeb.Text = getText("rbWeb");
                rbLocal.Text = getText("rbLocal");
                // rbWeb starts unchecked, so this fires rbLocal_CheckedChanged through rbWeb's
                // handler. That replaces the "DatFile" label text set above with the web wording
                // and hides the browse buttons.
                rbWeb.Checked = true;

                #endregion

                cbAfterImportSendToServer.Enabled = false;
                cbAfterImportSendToServer.Visible = false;

                // The orders box cannot be toggled here, but it keeps the state loaded from
                // settings, and Validate still checks the orders path whenever that state is
                // checked.
                cbImportOrders.Enabled = false;
                grbImportOrders.Enabled = false;

                // Cleared before the next step is disabled, so later edits trigger validation; the
                // step stays disabled until a DataChanged run passes.
                _firstShow = false;

                ((WizardExternalShop)Wizard).SetBtnNextText(InstanceInfo.Infrastructure.LanguageManager.GetString(Designer.Modules.WizardModule.Strings.FINISH));
                Wizard.DisableMoveToNextStep();
            }
        }

        /// <summary>
        /// Every caption and message is looked up by key for the current shop through the
        /// infrastructure, so Wizard must be set before any of them is read.
        /// </summary>
        private string getText(string key)
        {
            return this._wizard.PInfrastructure.getESText(CreateInstance.EshopSID(), key);
        }

        public bool CanClose
        {
            get { return true; }
        }

        public void WizardClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            //neni treba nic ukladat
        }

        public bool CallSaveOnNextPage
        {
            get { return true; }
        }

        public bool NotCallSaveOnCloseWizard
        {
            get { return true; }
        }

        /// <summary>
        /// The path label, box and browse button follow the check state, then DataChanged
        /// revalidates at once, without the typing delay.
        /// </summary>
        private void cbImportAccounts_CheckedChanged(object sender, EventArgs e)
        {
            lblCustomerPath.Enabled = cbImportAccounts.Checked;
            txbCustomerPath.Enabled = cbImportAccounts.Checked;
            btnBrowseCustomerFile.Enabled = cbImportAccounts.Checked;

            DataChanged();
        }

        private void cbImportOrders_CheckedChanged(object sender, EventArgs e)
        {
            lblOrderPath.Enabled = cbImportOrders.Checked;
            txbOrderPath.Enabled = cbImportOrders.Checked;
            btnBrowseOrderFile.Enabled = cbImportOrders.Checked;

            DataChanged();
        }

        private void cbImportProducts_CheckedChanged(object sender, EventArgs e)
        {
            lblProductPath.Enabled = cbImportProducts.Checked;
            txbProductPath.Enabled = cbImportProducts.Checked;
            btnBrowseProductFile.Enabled = cbImportProducts.Checked;

            DataChanged();
        }

        private void btnBrowseCustomerFile_Click(object sender, EventArgs e)
        {
            string path = FindXmlFile();
            if (!string.IsNullOrEmpty(path))
                txbCustomerPath.Text = path;
        }

        private void btnBrowseOrderFile_Click(object sender, EventArgs e)
        {
            string path = FindXmlFile();
            if (!string.IsNullOrEmpty(path))
                txbOrderPath.Text = path;
        }

        private void btnBrowseProductFile_Click(object sender, EventArgs e)
        {
            string path = FindXmlFile();
            if (!string.IsNullOrEmpty(path))
                txbProductPath.Text = path;
        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled, so the browse handlers leave the
        /// box text unchanged.
        /// </summary>
        private string FindXmlFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();

            fileDialog.Filter = "XML Files|*.xml";
            fileDialog.Title = "XML File";
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                return fileDialog.FileName;
            }
            else return string.Empty;
        }

        /// <summary>
        /// Handles TextChanged for all three path boxes. It removes the cached answer keyed by the
        /// new trimmed text, so a path typed again gets checked again. That key matches the one
        /// stored by registerFilePathForCheck only when correctPath leaves the text unchanged.
        /// </summary>
        private void txbCustomerPath_TextChanged(object sender, EventArgs e)
        {
            // soubor na kontrolu se zmenil - takze ztratime jeho znalost
            string path = (sender as TextBox).Text.Trim();
            if (_CheckedFiles.ContainsKey(path.ToLower()))
            {
                bool dummy;
                _CheckedFiles.TryRemove(path.ToLower(), out dummy);
            }

            DataChangedLasy();
        }

        /// <summary>
        /// Each edit restarts the 1500 ms timer, so validation runs once, 1.5 s after the last
        /// keystroke. timer1_Tick stops the timer before validating, so each restart leads to a
        /// single run.
        /// </summary>
        private void DataChangedLasy()
        {
            if (!_firstShow)
            {
                timer1.Stop();
                timer1.Start();
            }
        }

        /// <summary>
        /// A quick check with a 300 ms wait for file answers, which decides whether the wizard's
        /// next-step button is enabled.
        /// </summary>
        private void DataChanged()
        {
            if (_firstShow)
                return;

            ValidationResult result = Validate(300);
            if (result.Result)
            {
                Wizard.EnableMoveToNextStep();
            }
            else
            {
                Wizard.DisableMoveToNextStep();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop();
            DataChanged();
        }

        /// <summary>
        /// Bound to both radio buttons, so it runs for each change of either. It reads only
        /// rbLocal, so the outcome is the same whichever button fired, and the browse buttons show
        /// only in local mode.
        /// </summary>
        private void rbLocal_CheckedChanged(object sender, EventArgs e)
        {
            bool isChecked = rbLocal.Checked;

            btnBrowseCustomerFile.Visible = isChecked;
            btnBrowseOrderFile.Visible = isChecked;
            btnBrowseProductFile.Visible = isChecked;
            if (isChecked)
            {
                lblCustomerPath.Text = lblOrderPath.Text = lblProductPath.Text = getText("DatFileLocal");
            }
            else
            {
                lblCustomerPath.Text = lblOrderPath.Text = lblProductPath.Text = getText("DatFileWeb");
            }
        }
    }
}
