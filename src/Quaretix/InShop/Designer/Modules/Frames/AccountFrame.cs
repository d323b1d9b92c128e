/*
 * Edits one Account on a tab control. The tabs are an account page, a processing-reasons page and
 * the editor tabs supplied by the integrator. Rows on the account page are laid out top-down by
 * AddTextBox and AddCheckBox. Subclasses extend AddControls, ShowValues and UpdateValues;
 * FirmFrame puts the firm's fields above the shared ones. Callers set Account before
 * ShowAccountDetails, which fills the controls with change events muted, and before Save, which
 * checks the user name, copies the controls back into the account and saves it. Any edit
 * afterwards raises OnDataChanged.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Codebooks.GDPR;
using Quaretix.InShop.Designer.GUI.Dialogs;
using InstanceInfo = Quaretix.InShop.Designer.Modules.Accounts.InstanceInfo;

namespace Quaretix.InShop.Designer.Modules.Frames
{
    /// <summary>
    /// A frame of the account editor that can show the account's orders summary.
    /// </summary>
    public interface IAccountFrame
    {
        /// <summary>
        /// The frame implements this by formatting the counts and totals into its summary label.
        /// </summary>
        void ShowOrdersSummary(Account.MerchantAccountOrdersSummary summary);
    }

    /// <summary>
    /// The account editor's page for one kind of account: login, contact address and options,
    /// the processing reasons, and the editor tabs other modules add for accounts.
    /// </summary>
    public abstract class AccountFrame : UserControl, IAccountFrame
    {
        private ModulesIntegrator integrator;
        private Account account;
        /// <summary>
        /// True while ShowAccountDetails fills the controls, so the text and check changes it
        /// causes do not raise OnDataChanged.
        /// </summary>
        private bool disableEvents;
        private MasterEditForm masterEditForm;

        protected TabControl tcMain;
        protected TabPage tpAccount;
        /// <summary>
        /// The next free y coordinate on the account page; each row adds 26 pixels, and it is
        /// protected so subclass rows continue the same layout.
        /// </summary>
        protected int nextTop = 12;
        private TextBox tbUsername;
        private TextBox tbPassword;
        private TextBox tbFirstName;
        private TextBox tbSurname;
        private TextBox tbEmail;
        private TextBox tbPhone;
        private TextBox tbStreet;
        private TextBox tbCity;
        private TextBox tbZipCode;
        private CheckBox cbSendNews;
        private CheckBox cbPublicDeliveryAddress;
        private Label lblOrdersSummary;
        private AssignedProcessingReasonsControl processingReasonsControl;

        public event EventHandler OnDataChanged;
        /// <summary>
        /// Relayed from the processing-reasons control with this frame as the sender.
        /// </summary>
        public event EventHandler AutoAssignSettingChanged;

        protected AccountFrame(ModulesIntegrator integrator)
        {
            this.integrator = integrator;
            tcMain = new TabControl();
            tcMain.Dock = DockStyle.Fill;
            tpAccount = new TabPage(getText("tpAccount", "Account"));
            tpAccount.AutoScroll = true;
            tcMain.TabPages.Add(tpAccount);

            // AddControls is virtual and runs here, before any subclass constructor body, so an
            // override can rely only on what is already set up: tpAccount and nextTop.
            AddControls();

            TabPage tpProcessingReasons = new TabPage(getText("tpProcessingReasons", "Processing reasons"));
            processingReasonsControl = new AssignedProcessingReasonsControl();
            processingReasonsControl.Dock = DockStyle.Fill;
            processingReasonsControl.Infrastructure = InstanceInfo.Infrastructure;
            // Routed through dataChanged, so these changes are muted while an account is being
            // shown, like the page's own inputs.
            processingReasonsControl.DataChanged += delegate(object sender, EventArgs e) { dataChanged(); };
            processingReasonsControl.AutoAssignSettingChanged += delegate(object sender, EventArgs e)
            {
                if (AutoAssignSettingChanged != null)
                    AutoAssignSettingChanged(this, EventArgs.Empty);
            };
            tpProcessingReasons.Controls.Add(processingReasonsControl);
            tcMain.TabPages.Add(tpProcessingReasons);

            // The integrator's tabs come after the frame's own two tabs.
            integrator.AddEditorTabs(tcMain, typeof(Account), String.Empty);
            Controls.Add(tcMain);
        }

        /// <summary>
        /// Places the frame's input controls on the account page.
        /// </summary>
        protected virtual void AddControls()
        {
            tbUsername = AddTextBox("Username", "User name");
            tbPassword = AddTextBox("Password", "Password");
            tbPassword.UseSystemPasswordChar = true;
            tbFirstName = AddTextBox("FirstName", "First name");
            tbSurname = AddTextBox("Surname", "Surname");
            tbEmail = AddTextBox("Email", "E-mail");
            tbPhone = AddTextBox("Phone", "Phone");
            tbStreet = AddTextBox("Street", "Street");
            tbCity = AddTextBox("City", "City");
            tbZipCode = AddTextBox("ZipCode", "ZIP code");
            cbSendNews = AddCheckBox("SendNews", "Send news");
            cbPublicDeliveryAddress = AddCheckBox("PublicDeliveryAddress", "Public delivery address");
            lblOrdersSummary = new Label();
            // The summary row follows the check boxes; ShowOrdersSummary fills it and
            // PrepareForUpdate clears it.
            lblOrdersSummary.SetBounds(12, nextTop, 420, 20);
            tpAccount.Controls.Add(lblOrdersSummary);
            nextTop += 26;
        }

        protected TextBox AddTextBox(string name, string caption)
        {
            Label label = new Label();
            // For name "Email" the label key is "lblEmail", which getText looks up as the frame's
            // type name plus ".lblEmail"; the text box is named "tbEmail".
            label.Text = getText("lbl" + name, caption);
            // The label sits 3 pixels lower than its text box in the same row.
            label.SetBounds(12, nextTop + 3, 130, 20);
            TextBox textBox = new TextBox();
            textBox.Name = "tb" + name;
            textBox.SetBounds(150, nextTop, 280, 20);
            textBox.TextChanged += delegate(object sender, EventArgs e) { dataChanged(); };
            tpAccount.Controls.Add(label);
            tpAccount.Controls.Add(textBox);
            // Starting at 12, the rows sit at 12, 38, 64 and so on.
            nextTop += 26;
            return textBox;
        }

        protected CheckBox AddCheckBox(string name, string caption)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Name = "cb" + name;
            checkBox.Text = getText("cb" + name, caption);
            checkBox.SetBounds(150, nextTop, 280, 20);
            checkBox.CheckedChanged += delegate(object sender, EventArgs e) { dataChanged(); };
            tpAccount.Controls.Add(checkBox);
            nextTop += 26;
            return checkBox;
        }

        protected string getText(string key, string defaultText)
        {
            // GetType().Name is the concrete class, so PersonFrame and FirmFrame look up separate
            // keys; an empty or missing translation falls back to the given default.
            string text = InstanceInfo.Infrastructure.LanguageManager.GetString("Normal", GetType().Name + "." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        private void dataChanged()
        {
            if (!disableEvents && OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);
        }

        public Account Account
        {
            get { return account; }
            set { account = value; }
        }

        public MasterEditForm MasterEditForm
        {
            get { return masterEditForm; }
            set { masterEditForm = value; }
        }

        public bool? AutoAssignSetting
        {
            get { return processingReasonsControl.AutoAssignSetting; }
            set { processingReasonsControl.AutoAssignSetting = value; }
        }

        /// <summary>
        /// Gets the frame ready for another account: the other modules' tabs refresh themselves.
        /// </summary>
        public void PrepareForUpdate()
        {
            // Cleared so the previous account's figures are not shown beside the next account.
            lblOrdersSummary.Text = String.Empty;
            integrator.UpdateGUI();
        }

        public void ShowAccountDetails()
        {
            // Without an account nothing is shown and the controls keep their earlier values.
            if (account == null)
                return;
            // The finally block re-enables events even if showing the values or the processing
            // reasons throws.
            disableEvents = true;
            try
            {
                ShowValues();
                processingReasonsControl.Owner = account;
                processingReasonsControl.MainPersonalDataHolder = account.PersonalDataHolder;
                // Only the account's own personal data holder is used; the auxiliary one is reset
                // so a previous value is not kept.
                processingReasonsControl.AuxPersonalDataHolder = null;
                processingReasonsControl.ShowData();
            }
            finally
            {
                disableEvents = false;
            }
        }

        protected virtual void ShowValues()
        {
            tbUsername.Text = account.Username;
            tbPassword.Text = account.Password;
            // An account without a subject has no contact address, so the address boxes are shown
            // empty.
            Address address = ContactAddress;
            tbFirstName.Text = address != null ? address.FirstName : String.Empty;
            tbSurname.Text = address != null ? address.Surname : String.Empty;
            tbEmail.Text = address != null ? address.Email : String.Empty;
            tbPhone.Text = address != null ? address.Phone : String.Empty;
            tbStreet.Text = address != null ? address.Street : String.Empty;
            tbCity.Text = address != null ? address.City : String.Empty;
            tbZipCode.Text = address != null ? address.ZipCode : String.Empty;
            cbSendNews.Checked = account.SendNews;
            cbPublicDeliveryAddress.Checked = account.PublicDeliveryAddress;
        }

        protected virtual void UpdateValues()
        {
            // The user name is trimmed, but the password is stored exactly as typed.
            account.Username = tbUsername.Text.Trim();
            account.Password = tbPassword.Text;
            Address address = ContactAddress;
            // Without a contact address, the address boxes' text is not written anywhere.
            if (address != null)
            {
                address.FirstName = tbFirstName.Text.Trim();
                address.Surname = tbSurname.Text.Trim();
                address.Email = tbEmail.Text.Trim();
                address.Phone = tbPhone.Text.Trim();
                address.Street = tbStreet.Text.Trim();
                address.City = tbCity.Text.Trim();
                address.ZipCode = tbZipCode.Text.Trim();
            }
            account.SendNews = cbSendNews.Checked;
            account.PublicDeliveryAddress = cbPublicDeliveryAddress.Checked;
        }

        protected Address ContactAddress
        {
            get { return account.Subject != null ? account.Subject.ContactAddress : null; }
        }

        /// <summary>
        /// Writes the frame's values into the account and saves it; false when it cannot be
        /// saved (the user is told why).
        /// </summary>
        public bool Save(bool showMessage, bool checkVersion)
        {
            // A blank or whitespace-only user name stops the save before anything is written to
            // the account; the account tab is selected and the box focused.
            if (tbUsername.Text.Trim() == String.Empty)
            {
                StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(267), getText("msgUsernameMissing", "Enter the user name."),
                    MessageBoxButtons.OK, MessageBoxIcon.Error, InstanceInfo.Infrastructure.LanguageManager);
                tcMain.SelectedTab = tpAccount;
                tbUsername.Focus();
                return false;
            }
            // The values are copied into the account before saving, so after a failed save the
            // object still holds the edits.
            UpdateValues();
            try
            {
                account.Save(checkVersion);
            }
            catch (Exception e)
            {
                ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
                StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(267), e.Message,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, InstanceInfo.Infrastructure.LanguageManager);
                return false;
            }
            return true;
        }

        public void ShowOrdersSummary(Account.MerchantAccountOrdersSummary summary)
        {
            // For 3 orders totalling 1234.5 and 1493.75 with VAT, the en-US result is "Orders: 3,
            // total 1,234.50 (1,493.75 with VAT)"; N2 follows the current culture.
            lblOrdersSummary.Text = String.Format(getText("lblOrdersSummary", "Orders: {0}, total {1:N2} ({2:N2} with VAT)"),
                summary.Count, summary.TotalPrice, summary.TotalPriceWithVAT);
        }
    }

    /// <summary>
    /// The account editor's page for a person.
    /// </summary>
    public class PersonFrame : AccountFrame
    {
        public PersonFrame(ModulesIntegrator integrator) : base(integrator)
        {
        }
    }

    /// <summary>
    /// The account editor's page for a firm: the person's values and the firm's name and ids.
    /// </summary>
    public class FirmFrame : AccountFrame
    {
        private TextBox tbCompanyName;
        private TextBox tbCompanyID;
        private TextBox tbTaxID;

        public FirmFrame(ModulesIntegrator integrator) : base(integrator)
        {
        }

        protected override void AddControls()
        {
            // The firm rows are added before base.AddControls moves nextTop further, so they
            // appear above the person rows.
            tbCompanyName = AddTextBox("CompanyName", "Company name");
            tbCompanyID = AddTextBox("CompanyID", "Company ID");
            tbTaxID = AddTextBox("TaxID", "Tax ID");
            base.AddControls();
        }

        protected override void ShowValues()
        {
            // The firm's values are shown from the account's subject first, then the base fills
            // the shared fields.
            Firm firm = Account.Subject.Firm;
            tbCompanyName.Text = firm.CompanyName;
            tbCompanyID.Text = firm.CompanyID;
            tbTaxID.Text = firm.TaxID;
            base.ShowValues();
        }

        protected override void UpdateValues()
        {
            // The firm's fields are written first; the base then writes the user name, password,
            // address and options.
            Firm firm = Account.Subject.Firm;
            firm.CompanyName = tbCompanyName.Text.Trim();
            firm.CompanyID = tbCompanyID.Text.Trim();
            firm.TaxID = tbTaxID.Text.Trim();
            base.UpdateValues();
        }
    }
}
