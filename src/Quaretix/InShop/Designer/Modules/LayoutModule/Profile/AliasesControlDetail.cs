/*
 * Shows one domain's settings as read-only text and edits its domain and protocol redirection,
 * which it reads from and writes to the shop's CAConnect web service on a BackgroundWorker.
 * SetValues starts the read; when the read completes, the controls are filled and Save is enabled.
 * Save sends a setting built from the controls through the same worker. The completion handler
 * tells the two requests apart by the type of the result: a setting for a read, a bool for a save.
 * A successful save sets SettingChanged and raises SaveFinish.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.LayoutModule.Profile.Aliases;
using Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect;
using Quaretix.InShop.Modules.FriendlyURL;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    /// <summary>
    /// Detail of one domain of the shop: its settings (read only) and its domain and protocol
    /// redirection, read from and saved to the CAConnect service.
    /// </summary>
    public class AliasesControlDetail : UserControl
    {
        /// <summary>
        /// Raised from the worker's completion handler, only when the service returns true for a
        /// save.
        /// </summary>
        public event EventHandler<EventArgs> SaveFinish;

        private string _bareDomain;
        /// <summary>
        /// Null until a read completes; save does nothing while it is null.
        /// </summary>
        private AliasRedirectionSetting _redirection;
        private bool _settingChanged;
        /// <summary>
        /// One worker serves both reads and saves, so only one request can run at a time.
        /// </summary>
        private BackgroundWorker _sender;

        private TextBox tbSettings;
        private GroupBox gbRedirection;
        private CheckBox chbUseDefaultDomain;
        private ComboBox cmbDomainRedirection;
        private TextBox tbTargetDomain;
        private CheckBox chbUseDefaultProtocol;
        private ComboBox cmbProtocolRedirection;
        private Panel pnlButtons;
        private Button btnSave;
        private Label lblState;

        public AliasesControlDetail()
        {
            tbSettings = new TextBox();
            tbSettings.Dock = DockStyle.Fill;
            tbSettings.Multiline = true;
            tbSettings.ReadOnly = true;
            tbSettings.ScrollBars = ScrollBars.Vertical;

            gbRedirection = new GroupBox();
            gbRedirection.Dock = DockStyle.Bottom;
            gbRedirection.Height = 150;
            chbUseDefaultDomain = new CheckBox();
            chbUseDefaultDomain.SetBounds(10, 20, 400, 20);
            cmbDomainRedirection = new ComboBox();
            cmbDomainRedirection.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbDomainRedirection.SetBounds(30, 44, 250, 21);
            // The items are the enum values themselves, so SelectedItem is set from the enum and
            // cast back to it directly.
            foreach (DomainRedirectionType type in Enum.GetValues(typeof(DomainRedirectionType)))
                cmbDomainRedirection.Items.Add(type);
            tbTargetDomain = new TextBox();
            tbTargetDomain.SetBounds(290, 44, 140, 21);
            chbUseDefaultProtocol = new CheckBox();
            chbUseDefaultProtocol.SetBounds(10, 80, 400, 20);
            cmbProtocolRedirection = new ComboBox();
            cmbProtocolRedirection.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbProtocolRedirection.SetBounds(30, 104, 250, 21);
            foreach (ProtocolRedirectionType type in Enum.GetValues(typeof(ProtocolRedirectionType)))
                cmbProtocolRedirection.Items.Add(type);
            chbUseDefaultDomain.CheckedChanged += delegate { updateEnabled(); };
            chbUseDefaultProtocol.CheckedChanged += delegate { updateEnabled(); };
            cmbDomainRedirection.SelectedIndexChanged += delegate { updateEnabled(); };
            gbRedirection.Controls.AddRange(new Control[] { chbUseDefaultDomain, cmbDomainRedirection, tbTargetDomain, chbUseDefaultProtocol, cmbProtocolRedirection });

            pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 36;
            btnSave = new Button();
            btnSave.SetBounds(10, 6, 100, 24);
            // Stays disabled until the first read of the redirection completes.
            btnSave.Enabled = false;
            btnSave.Click += delegate { save(); };
            lblState = new Label();
            lblState.SetBounds(120, 10, 300, 20);
            pnlButtons.Controls.Add(btnSave);
            pnlButtons.Controls.Add(lblState);

            // tbSettings is added before the two bottom-docked controls, so it fills the space
            // left above them. pnlButtons, added last, sits at the very bottom with the group box
            // above it.
            Controls.Add(tbSettings);
            Controls.Add(gbRedirection);
            Controls.Add(pnlButtons);

            _sender = new BackgroundWorker();
            _sender.DoWork += sender_DoWork;
            _sender.RunWorkerCompleted += sender_RunWorkerCompleted;

            // Without InstanceInfo.Infrastructure the captions stay empty, whereas SetValues and
            // the worker use it without this check.
            if (InstanceInfo.Infrastructure != null)
            {
                gbRedirection.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.gbRedirection");
                chbUseDefaultDomain.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.chbUseDefaultDomain");
                chbUseDefaultProtocol.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.chbUseDefaultProtocol");
                btnSave.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.tsbSave");
            }
        }

        /// <summary>
        /// The redirection of the domain was saved to the service.
        /// </summary>
        public bool SettingChanged
        {
            get { return _settingChanged; }
            set { _settingChanged = value; }
        }

        /// <summary>
        /// A request to the service is running.
        /// </summary>
        public bool IsSending
        {
            get { return _sender.IsBusy; }
        }

        /// <summary>
        /// Shows the domain's settings and starts reading its redirection from the service.
        /// </summary>
        public void SetValues(string bareDomain, SettingDomain sd)
        {
            _bareDomain = bareDomain;
            // Nine lines in a fixed order, with each code in brackets after its name; for example,
            // a country shows as "Germany (DE)".
            tbSettings.Text = string.Join(Environment.NewLine, new string[] {
                bareDomain,
                sd.CountryName + " (" + sd.CountryCode + ")",
                sd.TargetCountryName + " (" + sd.TargetCountryCode + ")",
                sd.LanguageName + " (" + sd.LanguageCode + ")",
                sd.CurrencyName + " (" + sd.CurrencyCode + ")",
                sd.CategoryName,
                sd.SkinName,
                sd.DefaultDeliveryName,
                sd.DefaultPaymentName });
            // Extra settings follow as key=value lines; a null Others adds none.
            if (sd.Others != null)
                foreach (string key in sd.Others.Keys)
                    tbSettings.AppendText(Environment.NewLine + key + "=" + sd.Others[key]);
            lblState.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.Loading");
            // A null argument makes the worker read. RunWorkerAsync throws if a request is still
            // running, which a caller can check first with IsSending.
            _sender.RunWorkerAsync(null);
        }

        private Service createService()
        {
            Service service = new Service();
            service.Url = InstanceInfo.Infrastructure.ShopInfo.getShopUrl("inshop/caconnect/service.asmx");
            // A request gives up after 15000 ms, and the exception reaches the completion handler
            // as e.Error.
            service.Timeout = 15000;
            return service;
        }

        /// <summary>
        /// Without an argument reads the redirection of the domain; with a setting saves it.
        /// </summary>
        private void sender_DoWork(object sender, DoWorkEventArgs e)
        {
            // The credentials are read on the worker thread for each request.
            string user = InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
            string password = InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;
            // The argument picks the mode: a setting means save, and anything else means read.
            AliasRedirectionSetting toSave = e.Argument as AliasRedirectionSetting;
            using (Service service = createService())
            {
                if (toSave != null)
                {
                    e.Result = service.SetDomainRedirection(user, password, toSave.ToRemoteRedirectionSetting());
                    return;
                }
                DomainRedirectionResult result = service.GetDomainRedirection(user, password, _bareDomain);
                AliasRedirectionSetting setting = null;
                // Only a logged-in result with a list is searched. The domain is matched ignoring
                // case, and if several entries match, the last one wins.
                if (result != null && result.IsLoggedIn && result.ListDomainRedirection != null)
                    foreach (ReferenceCAConnect.DomainRedirectionSetting remote in result.ListDomainRedirection)
                        if (string.Equals(remote.Domain, _bareDomain, StringComparison.OrdinalIgnoreCase))
                            setting = new AliasRedirectionSetting(remote);
                // No match, a null result or a failed login all give the defaults from
                // BusinessCore instead of an error.
                if (setting == null)
                {
                    setting = new AliasRedirectionSetting();
                    setting.Domain = _bareDomain;
                    setting.LoadDefault(InstanceInfo.Infrastructure.BusinessCore);
                }
                e.Result = setting;
            }
        }

        private void sender_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The control may have been disposed while the request was running.
            if (IsDisposed)
                return;
            if (e.Error != null)
            {
                lblState.Text = e.Error.Message;
                // Save is enabled again only if a setting was loaded earlier, so a failed first
                // read leaves it disabled.
                btnSave.Enabled = _redirection != null;
                return;
            }
            // A setting means a read has finished; otherwise the result is the bool from a save.
            if (e.Result is AliasRedirectionSetting)
            {
                _redirection = (AliasRedirectionSetting)e.Result;
                chbUseDefaultDomain.Checked = _redirection.UseDefaultDomainRedirection;
                cmbDomainRedirection.SelectedItem = _redirection.DomainRedirectionType;
                tbTargetDomain.Text = _redirection.TargetDomain;
                chbUseDefaultProtocol.Checked = _redirection.UseDefaultProtocolRedirection;
                cmbProtocolRedirection.SelectedItem = _redirection.ProtocolRedirectionType;
                lblState.Text = string.Empty;
                btnSave.Enabled = true;
                // Setting the check boxes and combos raises change events only when a value
                // differs, so updateEnabled is called once more here.
                updateEnabled();
                return;
            }
            btnSave.Enabled = true;
            // True means the service accepted the setting. False leaves SettingChanged unchanged
            // and shows the save error text.
            if ((bool)e.Result)
            {
                _settingChanged = true;
                lblState.Text = string.Empty;
                if (SaveFinish != null)
                    SaveFinish(this, EventArgs.Empty);
            }
            else
                lblState.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.SaveError");
        }

        private void save()
        {
            // Ignored before a read has finished, or while a request is running, where
            // RunWorkerAsync would throw.
            if (_redirection == null || _sender.IsBusy)
                return;
            // A new setting is built from _redirection and then overwritten with the control
            // values; _redirection itself keeps the loaded values.
            AliasRedirectionSetting setting = new AliasRedirectionSetting(_redirection);
            setting.UseDefaultDomainRedirection = chbUseDefaultDomain.Checked;
            // With no selection, the new setting keeps the type it was constructed with.
            if (cmbDomainRedirection.SelectedItem != null)
                setting.DomainRedirectionType = (DomainRedirectionType)cmbDomainRedirection.SelectedItem;
            // Surrounding spaces are trimmed from the target domain.
            setting.TargetDomain = tbTargetDomain.Text.Trim();
            setting.UseDefaultProtocolRedirection = chbUseDefaultProtocol.Checked;
            if (cmbProtocolRedirection.SelectedItem != null)
                setting.ProtocolRedirectionType = (ProtocolRedirectionType)cmbProtocolRedirection.SelectedItem;
            // The completion handler enables Save again whether the save returns true, returns
            // false or throws, since _redirection is set here.
            btnSave.Enabled = false;
            _sender.RunWorkerAsync(setting);
        }

        /// <summary>
        /// The target domain box is editable only when the default domain redirection is off and
        /// RedirectToSpecifiedDomain is chosen; the is check covers an empty selection before the
        /// cast. For example, with the default on, both the domain combo and the box are disabled.
        /// </summary>
        private void updateEnabled()
        {
            cmbDomainRedirection.Enabled = !chbUseDefaultDomain.Checked;
            tbTargetDomain.Enabled = !chbUseDefaultDomain.Checked && (cmbDomainRedirection.SelectedItem is DomainRedirectionType)
                && (DomainRedirectionType)cmbDomainRedirection.SelectedItem == DomainRedirectionType.RedirectToSpecifiedDomain;
            cmbProtocolRedirection.Enabled = !chbUseDefaultProtocol.Checked;
        }
    }
}
