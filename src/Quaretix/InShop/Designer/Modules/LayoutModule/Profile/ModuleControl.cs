/*
 * Builds its whole interface in code and ties it to two kinds of data. The default domain and
 * protocol redirection are read through DomainRedirectionSetting and written back to tags of a tag
 * group, with a dirty flag driving the Save button. The domain grid is filled from two independent
 * asynchronous requests, alias check results and domain settings. Each callback stores its list in
 * a field and rebuilds the whole grid, so the answers may arrive in either order. LoadSettings,
 * Save and LoadMainPage all need InstanceInfo.Infrastructure to be set first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.LayoutModule.Profile.Aliases;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Modules.FriendlyURL;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    /// <summary>
    /// Main panel of the shop profile: the shop's default domain and protocol redirection (the
    /// FriendlyURL tags, saved here) and the list of the shop's domains from the CAConnect service
    /// with the check result of their four addresses; a domain's detail, error report and removal
    /// open from the list.
    /// </summary>
    public class ModuleControl : UserControl
    {
        /// <summary>
        /// Save writes the redirection values to the two named tags inside this tag group.
        /// </summary>
        private const string strTagGroups = "FriendlyURL";
        private const string strDomainsTagName = "FriendlyURLDomains";
        private const string strProtocolTagName = "FriendlyURLProtocol";

        private ToolStrip toolStrip1;
        private ToolStripButton tsbSave;
        private ToolStripButton tsbRefresh;
        private ToolStripButton tsbDetail;
        private ToolStripButton tsbReport;
        private ToolStripButton tsbRemove;
        private GroupBox gbRedirection;
        private Label lblDomainRedirection;
        private ComboBox cmbDomainRedirection;
        private Label lblProtocolRedirection;
        private ComboBox cmbProtocolRedirection;
        private DataGridView dgvDomains;
        private Label lblState;

        /// <summary>
        /// Always changed together with tsbSave.Enabled through setChanged, so Save is clickable
        /// only while there are unsaved edits.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// True while LoadSettings sets the combo boxes in code, so redirection_Changed does not
        /// mark those selections as user edits.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Both lists start empty so fillDomains can run before either answer arrives; each
        /// callback replaces its whole list.
        /// </summary>
        private List<ListAliases.AliasStatus> _aliases = new List<ListAliases.AliasStatus>();
        private List<SettingDomain> _settingDomains = new List<SettingDomain>();

        public ModuleControl()
        {
            toolStrip1 = new ToolStrip();
            tsbSave = new ToolStripButton();
            tsbRefresh = new ToolStripButton();
            tsbDetail = new ToolStripButton();
            tsbReport = new ToolStripButton();
            tsbRemove = new ToolStripButton();
            toolStrip1.Items.AddRange(new ToolStripItem[] { tsbSave, tsbRefresh, tsbDetail, tsbReport, tsbRemove });
            // Starts disabled and is enabled only by a user change of a redirection combo box.
            tsbSave.Enabled = false;
            tsbSave.Click += delegate { Save(); };
            tsbRefresh.Image = Properties.Resources.view_refresh_5;
            tsbRefresh.Click += delegate { LoadMainPage(); };
            tsbDetail.Image = Properties.Resources.konfiguracni_parametry;
            tsbDetail.Click += delegate { showDetail(); };
            tsbReport.Image = Properties.Resources.notes_warning;
            tsbReport.Click += delegate { showReport(); };
            tsbRemove.Image = Properties.Resources.delete;
            tsbRemove.Click += delegate { removeDomain(); };

            gbRedirection = new GroupBox();
            gbRedirection.Dock = DockStyle.Top;
            gbRedirection.Height = 80;
            lblDomainRedirection = new Label();
            lblDomainRedirection.SetBounds(10, 22, 200, 20);
            cmbDomainRedirection = new ComboBox();
            cmbDomainRedirection.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbDomainRedirection.SetBounds(220, 20, 250, 21);
            // Every enum value except RedirectToSpecifiedDomain is offered, so that type cannot be
            // chosen here. The items are the boxed enum values, which Save casts back to int.
            foreach (DomainRedirectionType type in Enum.GetValues(typeof(DomainRedirectionType)))
                if (type != DomainRedirectionType.RedirectToSpecifiedDomain)
                    cmbDomainRedirection.Items.Add(type);
            cmbDomainRedirection.SelectedIndexChanged += redirection_Changed;
            lblProtocolRedirection = new Label();
            lblProtocolRedirection.SetBounds(10, 49, 200, 20);
            cmbProtocolRedirection = new ComboBox();
            cmbProtocolRedirection.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbProtocolRedirection.SetBounds(220, 47, 250, 21);
            foreach (ProtocolRedirectionType type in Enum.GetValues(typeof(ProtocolRedirectionType)))
                cmbProtocolRedirection.Items.Add(type);
            cmbProtocolRedirection.SelectedIndexChanged += redirection_Changed;
            gbRedirection.Controls.AddRange(new Control[] { lblDomainRedirection, cmbDomainRedirection, lblProtocolRedirection, cmbProtocolRedirection });

            dgvDomains = new DataGridView();
            dgvDomains.Dock = DockStyle.Fill;
            dgvDomains.ReadOnly = true;
            dgvDomains.AllowUserToAddRows = false;
            dgvDomains.AllowUserToDeleteRows = false;
            dgvDomains.RowHeadersVisible = false;
            dgvDomains.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvDomains.MultiSelect = false;
            dgvDomains.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Column order matters: fillDomains reads cells 1 to 4 as status values and writes the
            // joined settings into the last column.
            dgvDomains.Columns.Add("Domain", "Domain");
            dgvDomains.Columns.Add("HTTP", "http://");
            dgvDomains.Columns.Add("HTTPWWW", "http://www.");
            dgvDomains.Columns.Add("HTTPS", "https://");
            dgvDomains.Columns.Add("HTTPSWWW", "https://www.");
            dgvDomains.Columns.Add("Settings", "");
            // A RowIndex of -1 means the header row was double-clicked, which must not open a
            // detail.
            dgvDomains.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) showDetail(); };

            lblState = new Label();
            lblState.Dock = DockStyle.Bottom;
            lblState.Height = 20;

            // The grid is added first so its Fill docking takes only the space left by the label,
            // group box and toolstrip docked around it.
            Controls.Add(dgvDomains);
            Controls.Add(lblState);
            Controls.Add(gbRedirection);
            Controls.Add(toolStrip1);

            // Without Infrastructure the control can still be built, but the toolbar buttons and
            // labels keep no text.
            if (InstanceInfo.Infrastructure != null)
            {
                tsbSave.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.tsbSave");
                tsbRefresh.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.tsbRefresh");
                tsbDetail.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.tsbDetail");
                tsbReport.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.tsbReport");
                tsbRemove.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.tsbRemove");
                gbRedirection.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.gbRedirection");
                lblDomainRedirection.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.lblDomainRedirection");
                lblProtocolRedirection.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.lblProtocolRedirection");
            }
        }

        /// <summary>
        /// The default redirection was edited and not saved yet.
        /// </summary>
        public bool Changed
        {
            get { return _changed; }
        }

        /// <summary>
        /// Alias check results of the last load (the report reads them).
        /// </summary>
        internal List<ListAliases.AliasStatus> AliasStatuses
        {
            get { return _aliases; }
        }

        private string serviceUrl
        {
            // The service address is built from the shop URL, so each call reads the current shop
            // info.
            get { return InstanceInfo.Infrastructure.ShopInfo.getShopUrl("inshop/caconnect/service.asmx"); }
        }

        /// <summary>
        /// Loads the shop's default domain and protocol redirection from the FriendlyURL tags.
        /// </summary>
        public void LoadSettings()
        {
            DomainRedirectionSetting setting = new DomainRedirectionSetting();
            setting.LoadDefault(InstanceInfo.Infrastructure.BusinessCore);
            // Setting SelectedItem raises SelectedIndexChanged; the flag stays set until both
            // boxes are filled and is reset in finally even if an assignment throws.
            _loading = true;
            try
            {
                cmbDomainRedirection.SelectedItem = setting.DomainRedirectionType;
                cmbProtocolRedirection.SelectedItem = setting.ProtocolRedirectionType;
            }
            finally
            {
                _loading = false;
            }
            // A fresh load counts as unedited, so Save is disabled again.
            setChanged(false);
        }

        /// <summary>
        /// Writes the default redirection to the FriendlyURL tags.
        /// </summary>
        public void Save()
        {
            Quaretix.InShop.LayoutModule.LayoutModule layoutModule = new Quaretix.InShop.LayoutModule.LayoutModule(InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject, InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore);
            TagGroups group = layoutModule.GetTagGroupsByName(strTagGroups);
            // Tags are changed only after PrepareForUpdate, and all changes are persisted together
            // by group.Save.
            group.PrepareForUpdate();
            // A combo box with no selection leaves its tag untouched. For example, an enum value
            // of 2 is stored as the string "2".
            if (cmbDomainRedirection.SelectedItem != null)
                group.Tags.FindTag(strDomainsTagName).SetTagValue("DomainRedirection", ((int)(DomainRedirectionType)cmbDomainRedirection.SelectedItem).ToString());
            if (cmbProtocolRedirection.SelectedItem != null)
                group.Tags.FindTag(strProtocolTagName).SetTagValue("ProtocolRedirection", ((int)(ProtocolRedirectionType)cmbProtocolRedirection.SelectedItem).ToString());
            group.Save();
            setChanged(false);
        }

        /// <summary>
        /// Asks the CAConnect service for the shop's domains with their check results and for the
        /// domains' settings; the list fills as the answers come.
        /// </summary>
        public void LoadMainPage()
        {
            // The loading text stays until the aliases callback clears it or an error replaces it.
            lblState.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.Loading");
            ListAliases listAliases = new ListAliases();
            listAliases.MainDomain = InstanceInfo.Infrastructure.ShopInfo.DomainName;
            listAliases.OnGetAliasesCompleted += listAliases_OnGetAliasesCompleted;
            // The connection state is checked right after the request starts. The settings request
            // below is sent even if that check failed.
            listAliases.GetListAsync(serviceUrl);
            if (!listAliases.isConnectOK)
                showError(listAliases.Error);

            ListSettingDomain listSettings = new ListSettingDomain();
            listSettings.OnGetSettingCompleted += listSettings_OnGetSettingCompleted;
            listSettings.GetAsyncSettingDomain(serviceUrl);
        }

        private void listAliases_OnGetAliasesCompleted(object sender, AliasesEventArgs e)
        {
            if (InvokeRequired)
            {
                // The completion can be raised on another thread, so the handler re-posts itself
                // with the same arguments to the UI thread and returns.
                BeginInvoke(new EventHandler<AliasesEventArgs>(listAliases_OnGetAliasesCompleted), sender, e);
                return;
            }
            ListAliases listAliases = (ListAliases)sender;
            // A failed answer keeps the previous list and grid and only shows the error text.
            if (!e.Result || !listAliases.isConnectOK)
            {
                showError(listAliases.Error);
                return;
            }
            // A null list is treated as an empty one, which clears the grid.
            _aliases = e.List ?? new List<ListAliases.AliasStatus>();
            lblState.Text = string.Empty;
            fillDomains();
        }

        private void listSettings_OnGetSettingCompleted(object sender, SettingDomainEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<SettingDomainEventArgs>(listSettings_OnGetSettingCompleted), sender, e);
                return;
            }
            // A failed or empty settings answer is ignored without any message, so the previous
            // settings stay in use.
            if (e.Result && e.List != null)
            {
                _settingDomains = e.List;
                fillDomains();
            }
        }

        private void fillDomains()
        {
            // The grid is always rebuilt from scratch from both lists, which is why either
            // callback can call this method.
            dgvDomains.Rows.Clear();
            foreach (ListAliases.AliasStatus alias in _aliases)
            {
                SettingDomain setting = findSetting(alias.BareDomainName);
                // The settings column joins four names with ", ", giving "A, B, C, D"; a domain
                // without a matching setting gets an empty cell.
                int row = dgvDomains.Rows.Add(alias.BareDomainName, alias.StatusHTTPNoWWW, alias.StatusHTTPWithWWW, alias.StatusHTTPSNoWWW, alias.StatusHTTPSWithWWW,
                    setting != null ? string.Join(", ", new string[] { setting.LanguageName, setting.CurrencyName, setting.CountryName, setting.SkinName }) : string.Empty);
                // The row keeps its alias so selectedAlias can recover it for detail, report and
                // removal.
                dgvDomains.Rows[row].Tag = alias;
                for (int i = 1; i <= 4; i++)
                    dgvDomains.Rows[row].Cells[i].Style.ForeColor = statusColor((Status)dgvDomains.Rows[row].Cells[i].Value);
            }
        }

        /// <summary>
        /// Any status other than OK, WARNING or ERROR is shown in the system gray text color.
        /// </summary>
        private static Color statusColor(Status status)
        {
            switch (status)
            {
                case Status.OK:
                    return Color.Green;
                case Status.WARNING:
                    return Color.DarkOrange;
                case Status.ERROR:
                    return Color.Red;
                default:
                    return SystemColors.GrayText;
            }
        }

        private SettingDomain findSetting(string bareDomain)
        {
            foreach (SettingDomain setting in _settingDomains)
            {
                if (setting.Domain == null)
                    continue;
                string domain = setting.Domain.ToLower();
                if (domain == bareDomain.ToLower() || domain == "www." + bareDomain.ToLower())
                    return setting;
            }
            return null;
        }

        private ListAliases.AliasStatus selectedAlias
        {
            // Null when no row is current or the row's Tag holds no alias.
            get { return dgvDomains.CurrentRow != null ? dgvDomains.CurrentRow.Tag as ListAliases.AliasStatus : null; }
        }

        private void showDetail()
        {
            ListAliases.AliasStatus alias = selectedAlias;
            if (alias == null)
                return;
            // A domain without settings gets an empty SettingDomain. The list is reloaded only
            // when the dialog reports a changed setting.
            using (AliasesDetails details = new AliasesDetails(alias.BareDomainName, findSetting(alias.BareDomainName) ?? new SettingDomain()))
            {
                details.ShowDialog(this);
                if (details.SettingChanged)
                    LoadMainPage();
            }
        }

        private void showReport()
        {
            ListAliases.AliasStatus alias = selectedAlias;
            // The report opens even with no selected row; it then gets an empty domain name.
            using (Report report = new Report(alias != null ? alias.BareDomainName : string.Empty))
                report.ShowDialog(this);
        }

        private void removeDomain()
        {
            ListAliases.AliasStatus alias = selectedAlias;
            if (alias == null)
                return;
            // Any answer other than Yes cancels the removal.
            if (StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(186),
                    string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(188), alias.BareDomainName),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            RemoveDomain remove = new RemoveDomain();
            // The completion may come on another thread, so the reload is posted to the UI thread.
            // It is skipped once the control has been disposed.
            remove.RemoveDomainComplete += delegate
            {
                if (!IsDisposed)
                    BeginInvoke(new MethodInvoker(LoadMainPage));
            };
            // The grid is not changed here; the removed domain disappears only after the reload
            // that follows completion.
            remove.AsyncDeleteDomain(alias.BareDomainName);
        }

        /// <summary>
        /// Has no parameters and no return value, matching LoadMainPage so it can be passed to
        /// BeginInvoke.
        /// </summary>
        private delegate void MethodInvoker();

        private void showError(Exception error)
        {
            // A null error, as from a failed connect with no exception, shows the generic connect
            // error text instead.
            lblState.Text = error != null ? error.Message : InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.ConnectError");
        }

        private void redirection_Changed(object sender, EventArgs e)
        {
            if (!_loading)
                setChanged(true);
        }

        private void setChanged(bool changed)
        {
            _changed = changed;
            tsbSave.Enabled = changed;
        }
    }
}
