/*
 * Runs the setup wizard as a dialog that swaps page controls, kept by integer index, into one
 * panel above the Back, Next and Cancel buttons. The constructor registers every page and hands
 * each IWizardPage its infrastructure and this wizard, and the first page (index 0) is shown once
 * the form appears. Next and Back ask the current page for the index to show; a negative index on
 * Next closes the dialog with OK. Pages share data through InternalParameters and the SQL instance
 * list, and the duplicate checks work on the warehouse list that ReadWarehouses fills from the
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.WizardPages;
using Quaretix.InShop.Misc.Configuration;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// The setup wizard: finds the SQL Server instances, then creates a new warehouse or connects
    /// an existing one. Its pages are addressed by the indices the pages name: 0 the search, 1 the
    /// welcome page WizardPage00, 2 the new warehouse (WizardPage3), 7 the SQL Server installation
    /// (WizardPage6), 8 the warehouse written and the server checked (WizardPage8), 9 connecting an
    /// existing warehouse (WizardPage9); each page names the index that follows it.
    /// </summary>
    public class Wizard : Form
    {
        /// <summary>
        /// Kind of clash IsExistWareHouse found; None means no clash, and the other names become
        /// the end of the language key of the message shown.
        /// </summary>
        public enum EnumDuplicateWareHouseReason
        {
            None,
            StoreName,
            Database
        }

        private const string DEFAULT_STORE_NAME = "InShop";

        private DesignerInfrastructure infrastructure;
        /// <summary>
        /// Pages by index; a second addPage with the same index makes Dictionary.Add throw, and
        /// ShowPage with an unregistered index throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, Control> pages = new Dictionary<int, Control>();
        /// <summary>
        /// Pages shown at least once, so ShowPage can tell PageShow whether this is a page's first
        /// showing.
        /// </summary>
        private List<Control> shownPages = new List<Control>();
        /// <summary>
        /// Null until the first ShowPage; movePage asks this page for the following index.
        /// </summary>
        private Control currentPage;
        /// <summary>
        /// Empty until ReadWarehouses runs, so before that the duplicate checks find no clash.
        /// </summary>
        private List<FullWarehouseInfo> warehouses = new List<FullWarehouseInfo>();
        /// <summary>
        /// The property returns this same list, so the pages fill and read one shared instance.
        /// </summary>
        private List<SQLServerInstanceInfo> sqlServerInstances = new List<SQLServerInstanceInfo>();
        private Dictionary<string, object> internalParameters = new Dictionary<string, object>();

        private Panel pnlPage;
        private Panel pnlButtons;
        private Button btnBack;
        private Button btnNext;
        private Button btnCancel;

        public Wizard(DesignerInfrastructure infrastructure)
        {
            this.infrastructure = infrastructure;
            InitializeComponent();
            addPage(0, new WizardPage0());
            addPage(1, new WizardPage00());
            addPage(2, new WizardPage3());
            addPage(7, new WizardPage6());
            addPage(8, new WizardPage8());
            addPage(9, new WizardPage9());
        }

        private void InitializeComponent()
        {
            this.pnlPage = new Panel();
            this.pnlButtons = new Panel();
            this.btnBack = new Button();
            this.btnNext = new Button();
            this.btnCancel = new Button();

            this.pnlPage.Dock = DockStyle.Fill;
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Height = 45;
            this.btnBack.SetBounds(258, 11, 75, 23);
            this.btnBack.Text = "< Zpět";
            this.btnBack.Click += new EventHandler(btnBack_Click);
            this.btnNext.SetBounds(339, 11, 75, 23);
            this.btnNext.Text = "Další >";
            this.btnNext.Click += new EventHandler(btnNext_Click);
            this.btnCancel.SetBounds(430, 11, 75, 23);
            this.btnCancel.Text = "Storno";
            this.btnCancel.Click += new EventHandler(btnCancel_Click);
            this.pnlButtons.Controls.AddRange(new Control[] { this.btnBack, this.btnNext, this.btnCancel });

            this.Controls.Add(this.pnlPage);
            this.Controls.Add(this.pnlButtons);
            this.ClientSize = new Size(517, 400);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Quaretix inShop Manager";
        }

        private void addPage(int index, Control page)
        {
            // A page that is not an IWizardPage is still shown, but gets no infrastructure, and
            // ShowPage then enables only Cancel and Next for it.
            IWizardPage wizardPage = page as IWizardPage;
            if (wizardPage != null)
            {
                wizardPage.Infrastructure = infrastructure;
                wizardPage.Wizard = this;
                // UpdateGUI runs after Infrastructure and Wizard are set, so the page can already
                // use both; it runs once, at construction, before any page is shown.
                wizardPage.UpdateGUI();
            }
            page.Dock = DockStyle.Fill;
            pages.Add(index, page);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The first page is shown only when the form is on screen, so work a page starts in
            // PageShow runs with the wizard visible.
            ShowPage(0);
        }

        public List<SQLServerInstanceInfo> SqlServerInstances
        {
            get { return sqlServerInstances; }
        }

        /// <summary>
        /// Values the pages hand on to the pages after them.
        /// </summary>
        public Dictionary<string, object> InternalParameters
        {
            get { return internalParameters; }
        }

        public void AddToInternalParameters(string key, object value)
        {
            // The indexer adds or overwrites, so a page shown again replaces the values it set
            // before.
            internalParameters[key] = value;
        }

        /// <summary>
        /// The value as text, null when it is not set.
        /// </summary>
        public string GetInternalParameter(string key)
        {
            object value;
            if (!internalParameters.TryGetValue(key, out value) || value == null)
                return null;
            // Any stored type comes back as text: an int 5 is returned as "5", which callers parse
            // again with int.TryParse.
            return value.ToString();
        }

        /// <summary>
        /// Reads the warehouses of the configuration again.
        /// </summary>
        public void ReadWarehouses()
        {
            // Cleared first so that reading again does not add the same warehouses twice.
            warehouses.Clear();
            FullWarehouseInfo.ReadWareHouses(warehouses, infrastructure.ConfigManager, "WAREHOUSENAME");
        }

        /// <summary>
        /// "InShop", or "InShop 2", "InShop 3"... when a warehouse has that name already.
        /// </summary>
        public string GetDefaultStoreName()
        {
            EnumDuplicateWareHouseReason reason;
            string name = DEFAULT_STORE_NAME;
            // Only the name is checked, with no message. With "InShop" and "InShop 2" configured,
            // "InShop" clashes, i = 2 gives "InShop 2", which clashes, and i = 3 gives "InShop 3",
            // which is returned; the comparison ignores case, so "inshop" also clashes.
            for (int i = 2; IsExistWareHouse(name, null, null, false, out reason); i++)
                name = DEFAULT_STORE_NAME + " " + i.ToString();
            return name;
        }

        /// <summary>
        /// Whether a warehouse of the name, or of the database on the instance, is configured
        /// already; with showMessage the user is told which.
        /// </summary>
        public bool IsExistWareHouse(string storeName, string instanceName, string databaseName, bool showMessage, out EnumDuplicateWareHouseReason reason)
        {
            reason = EnumDuplicateWareHouseReason.None;
            foreach (FullWarehouseInfo info in warehouses)
            {
                // Per warehouse the name is tested first; the database only clashes when a
                // database name is given and both it and the server name match, ignoring case.
                if (String.Equals(info.WarehouseName, storeName, StringComparison.OrdinalIgnoreCase))
                    reason = EnumDuplicateWareHouseReason.StoreName;
                else if (!String.IsNullOrEmpty(databaseName) && String.Equals(info.DatabaseName, databaseName, StringComparison.OrdinalIgnoreCase)
                    && String.Equals(info.DBServerName, instanceName, StringComparison.OrdinalIgnoreCase))
                    reason = EnumDuplicateWareHouseReason.Database;
                // The first clashing warehouse in list order decides the reason.
                if (reason != EnumDuplicateWareHouseReason.None)
                    break;
            }
            if (reason != EnumDuplicateWareHouseReason.None && showMessage)
                StandardHTMLDialog.Show(Text, infrastructure.LanguageManager.GetString("Wizard.DuplicateWareHouse." + reason.ToString()),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, infrastructure.LanguageManager);
            return reason != EnumDuplicateWareHouseReason.None;
        }

        /// <summary>
        /// Pages call this from PageShow to set which buttons can be used on them.
        /// </summary>
        public void UpdateWizardButtons(bool cancelEnabled, bool backEnabled, bool nextEnabled)
        {
            btnCancel.Enabled = cancelEnabled;
            btnBack.Enabled = backEnabled;
            btnNext.Enabled = nextEnabled;
        }

        public void ShowPage(int index)
        {
            Control page = pages[index];
            // The previous page is only removed from the panel; it stays in pages with its state,
            // ready for a later return.
            if (currentPage != null)
                pnlPage.Controls.Remove(currentPage);
            currentPage = page;
            pnlPage.Controls.Add(page);
            bool firstShow = !shownPages.Contains(page);
            if (firstShow)
                shownPages.Add(page);
            IWizardPage wizardPage = page as IWizardPage;
            if (wizardPage != null)
                wizardPage.PageShow(firstShow);
            else
                UpdateWizardButtons(true, false, true);
        }

        /// <summary>
        /// A page that names no page after it ends the wizard.
        /// </summary>
        private void movePage(bool next)
        {
            try
            {
                IWizardPage wizardPage = currentPage as IWizardPage;
                // A page that is not an IWizardPage gives -1, so Next closes the wizard and Back
                // does nothing.
                int index = wizardPage == null ? -1 : wizardPage.GetNextPageIndex(next);
                if (index >= 0)
                    ShowPage(index);
                else if (next)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
                StandardHTMLDialog.Show(Text, exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            movePage(true);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            movePage(false);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel closes at once with Cancel; no page is asked for anything.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
