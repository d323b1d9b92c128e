/*
 * Builds the mailing module's screen and runs mailing jobs through an exchange form. The
 * constructor fills texts, per-tab child controls and the customer-group list, then loads the
 * saved info-panel visibility and the state of the last mailing from a stored procedure. Send,
 * complete and config actions each create a fresh ExchangeForm, set the _ExchangeRunning flag and
 * start the job asynchronously. ExchangeCompleted clears that flag, disposes the form, reports the
 * result and reloads the last-mailing state, so the flag and the exchangeForm field are shared by
 * every exchange path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Modules.LayoutModule;
using Quaretix.InShop.Designer.Modules.Exchange;
using Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks;


namespace Quaretix.InShop.Designer.Modules.Mailing
{
    public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// Holds the exchange window of the current run; it is replaced on each start and set back
        /// to null by DisposeExchangeForm.
        /// </summary>
        private ExchangeForm exchangeForm = null;
		private emailNews emailNews = null;
        /// <summary>
        /// Both controls are created in UpdateGUI, and LoadSettings calls into them, so they must
        /// exist before LoadSettings runs.
        /// </summary>
        private TextGroupControl txControl = null;
        private Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagGroupControl groupControl = null;

        /// <summary>
        /// Guards against starting a second local exchange: ExchangeInit sets it, ExchangeCompleted
        /// and the ERemoteExchangeRunning handlers clear it, and CheckExchange and bSend_Click read
        /// it.
        /// </summary>
        private bool _ExchangeRunning = false;
        public bool ExchangeRunning 
        {
            get { return _ExchangeRunning; }
            set { _ExchangeRunning = value; }
        }
        /// <summary>
        /// Split on ';' yields a one-element array here; add further property paths with ';' to
        /// have FormPlacementManager restore them too.
        /// </summary>
        string[] PropertiesForSave = "infoPanel1.Visible".Split(';');
		
		// events disabling
		private bool disableEvents = false;
		
        public ModuleControl()
        {
            // Designer controls must exist before UpdateGUI writes their texts.
            InitializeComponent();

            UpdateGUI();
            // Must follow UpdateGUI, which creates emailNews and groupControl; calling it first
            // would hit null fields.
            LoadSettings();
        }

        /// <summary>
        /// Returns the email_edit resource, which differs from zpravy_edit_nadpis shown in the
        /// header picture box.
        /// </summary>
        public System.Drawing.Image Image
        {
            get
            {
                return ((System.Drawing.Image)(global::Quaretix.InShop.Designer.Modules.Mailing.Properties.Resources.email_edit));
            }
        }

        /// <summary>
        /// Replaces the designer's placeholder texts with localized strings and builds the child
        /// controls of the texts, config and unregistered-news tabs.
        /// </summary>
        private void UpdateGUI()
        {
            // texty

            ((AVGradientPanel)(this.tpMain)).Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2165);
            lblTabDesc.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2191);
            tMailingControl.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2192);
            tMailingConfig.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2193);
            this.gpLastMailingState.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2194);
            lDate.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2195);
            lState.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2196);
            lSendedCount.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2197);
            lNotSendedCount.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2198);
            lMessage.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2199);
            this.bCompleteMailing.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2200);

            

            this.gpNewMailSending.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2201);
            this.cbWithPreview.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2202);
            this.rbSendSelectedCustomers.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3259);
            this.rbSendAllCustomers.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3258);
            
            this.tpMailingHistory.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3260);
            this.bSend.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2203);

            // Each tab is cleared before its control is added, so a repeated call replaces the
            // control instead of stacking a second one.
            this.tpTexts.Controls.Clear();
            this.tpTexts.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3539);
            txControl = new Quaretix.InShop.Designer.Modules.LayoutModule.TextGroupControl("4B8DA840-B0E3-45D6-A032-9BAEB3C90D20");
            txControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpTexts.Controls.Add(txControl);

			this.tMailingConfig.Controls.Clear();
			// The Newsletter tag group feeds the config tab and writes its help into the shared
			// infoPanel1; tMailing_Selected asks it to refresh that text when its tab is chosen.
			groupControl = new TagGroupControl();
            groupControl.Infrastructure = InstanceInfo.Infrastructure;
			groupControl.TagGroupID = "Newsletter";
			groupControl.Dock = DockStyle.Fill;
            groupControl.InfoPanel = infoPanel1;
			groupControl.FixedInfoText = InstanceInfo.Infrastructure.LanguageManager.GetString("MailingModuleControl.FixedInfoText");
            this.tMailingConfig.Controls.Add(groupControl);

            // The designer's four placeholder entries are dropped and replaced by AccountGroup
            // objects; chbGroups_Format supplies each one's Name as display text, and
            // SendNewMailingExchange reads their UniqueID.
            AccountGroupCollection dtGroups = InstanceInfo.Infrastructure.BusinessCore.GetAccountGroups();

            this.chbGroups.Items.Clear();
            for (int i = 0; i < dtGroups.Count; i++)
            {
                this.chbGroups.Items.Add(dtGroups[i]);
            }

            this.tpNewsEmailUnregistered.Controls.Clear();
            this.emailNews = new emailNews();
            this.emailNews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emailNews.UpdateGui();
            this.tpNewsEmailUnregistered.Controls.Add(emailNews);
            this.tpNewsEmailUnregistered.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3232);

            this.chbWithPersonalisation.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3257);

            // atributy
            infoPanel1.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            infoPanel1.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("MailingModuleControl.InfoText1");
            // Runs last, after the tab pages have received their new controls.
            ThemeColorManager.ThemeForm(this);
        }
		
        /// <summary>
        /// Restores saved properties, reloads the child controls' data and shows the newest mailing
        /// record; any exception is logged and leaves the labels as they were.
        /// </summary>
        private void LoadSettings()
		{
			try
			{
				// Settings are keyed by the module instance's unique ID, the same key SaveSettings
				// writes under.
				InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(this, InstanceInfo.ModuleInstance.ModuleUniqueID.ToString(), PropertiesForSave);

                this.emailNews.UpdateGuiData();
                this.groupControl.LoadTags();

                // Only the first row is read; with no row the history labels keep their previous
                // text.
                System.Data.SqlClient.SqlDataReader dr = InstanceInfo.Infrastructure.DbEngine.ExecuteReader(System.Data.CommandType.StoredProcedure, "EXCH_sp_read_last_Mailing");
                try
                {
                    if (dr.Read())
                    {

                        this.lDate_Value.Text = dr.GetDateTime(2).ToString();

                        // Values below 3 are shown as unfinished in red and enable the complete
                        // button; 3 or more are shown in green. The button is never disabled here,
                        // so once enabled it stays enabled after a later reload.
                        int InSendMail = dr.GetInt32(3);
                        if (InSendMail < 3)
                        {
                            this.bCompleteMailing.Enabled = true;
                            this.lState_Value.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2204);
                            this.lState_Value.ForeColor = Color.Red;
                        }
                        else
                        {
                            this.lState_Value.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2205);
                            this.lState_Value.ForeColor = Color.Green;
                        }

                        // A value equal to int.MinValue is read as 0 before the subtraction.
                        int all = dr.GetInt32(4) == int.MinValue ? 0 : dr.GetInt32(4);
                        int notSended = dr.GetInt32(5) == int.MinValue ? 0 : dr.GetInt32(5);
                        // Sent count is total minus unsent, floored at 0: 120 total and 15 unsent
                        // show 105; 10 total and 12 unsent would give -2 and show 0.
                        int Sended = all - notSended;
                        if (Sended < 0) Sended = 0;
                        this.lSendedCount_Value.Text = Sended.ToString();
                        this.lSendedCount_Value.ForeColor = Color.Green;
                        this.lNotSendedCount_Value.Text = notSended.ToString();
                        this.lNotSendedCount_Value.ForeColor = Color.Red;
                        string text = dr.GetString(1);
                        if (text == null) text = string.Empty;
                        this.rtbMessage_Value.Text = text;
                    }
                }
                finally
                {
                    // The reader is disposed even when reading a column throws, before the outer
                    // catch logs the error.
                    if(dr != null) dr.Dispose();
                }
	        }
            catch (Exception e)
            {
                ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
            }
		}
	
		/// <summary>
		/// Called from infoPanel1_VisibleChanged so the panel's visibility persists per module
		/// instance.
		/// </summary>
		private void SaveSettings()
		{
            InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this, InstanceInfo.ModuleInstance.ModuleUniqueID.ToString());
        }

		/// <summary>
		/// Throws when this control already started an exchange. The flag is set by ExchangeInit
		/// and cleared in ExchangeCompleted, or when the run is refused because an exchange is
		/// running on another computer.
		/// </summary>
		internal void CheckExchange()
		{
            if (_ExchangeRunning)
                throw new ELocalExchangeRunning(InstanceInfo.Infrastructure.LanguageManager.GetString(2206));
		}
		/// <summary>
		/// Sets the flag before the form is shown, so a click during the run is refused by
		/// CheckExchange or bSend_Click.
		/// </summary>
		internal void ExchangeInit()
		{
			this._ExchangeRunning = true;
		}

        /// <summary>
        /// Errors from DeInitCore or Close are ignored, and the finally block still disposes the
        /// form and nulls the field so the next run starts with a new one.
        /// </summary>
        private void DisposeExchangeForm()
        {
            if (exchangeForm != null)
            {
                try
                {

                    exchangeForm.ExchangeClientControl.DeInitCore("Mailing.ModuleControl.DisposeExchangeForm");
                    exchangeForm.Close();
                }
                catch
                {
                }
                finally
                {
                    this.exchangeForm.Dispose();
                    exchangeForm = null;
                }
            }
        }

        /// <summary>
        /// Handler for OnCompletedAction of every exchange this control starts.
        /// </summary>
        private void ExchangeCompleted(ResultData Args)
        {
            try
            {
                string msg = string.Empty;
                MessageBoxIcon icon;
                // Cleared first so a new exchange is allowed even if later steps throw.
                this.ExchangeRunning = false;
                // Successfull and Finished show string 2208 with an Asterisk icon; Cancelled and
                // Aborted show 2209; Failed shows 2210, with the error message on a new line when
                // one exists; Success and any other value take the default branch with 2207.
                switch (Args.Result)
                {
                    case EnumFinishState.Success:
                    default:

                        msg = InstanceInfo.Infrastructure.LanguageManager.GetString(2207);
                        icon = MessageBoxIcon.Hand;
                        break;
                    case EnumFinishState.Successfull:
                    case EnumFinishState.Finished:

                        msg = InstanceInfo.Infrastructure.LanguageManager.GetString(2208);
                        icon = MessageBoxIcon.Asterisk;
                        break;
                    case EnumFinishState.Cancelled:
                    case EnumFinishState.Aborted:

                        msg = InstanceInfo.Infrastructure.LanguageManager.GetString(2209);
                        icon = MessageBoxIcon.Hand;
                        break;
                    case EnumFinishState.Failed:
                        if (Args.Error != null)
                            msg = InstanceInfo.Infrastructure.LanguageManager.GetString(2210) + "\n" + Args.Error.Message;
                        else
                            msg = InstanceInfo.Infrastructure.LanguageManager.GetString(2210);
                        icon = MessageBoxIcon.Exclamation;
                        break;
                }
                // The form is disposed before the modal message box, so the progress window is
                // gone when the result appears.
                DisposeExchangeForm();
                MessageBox.Show(msg, InstanceInfo.Infrastructure.LanguageManager.GetString(2211), MessageBoxButtons.OK, icon);
                // Cache is cleared before LoadSettings so the reloaded history and tag data come
                // from fresh queries.
                InstanceInfo.Infrastructure.CacheManager.ClearCache();
                LoadSettings();
            }
            catch (Exception e)
            {
                ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
            }
        }

        #region Events
        /// <summary>
        /// The nested try lets a remote-exchange error be reported without masking a local one;
        /// both show the same caption 2137.
        /// </summary>
        private void bCompleteMailing_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Dokončit odesílání předchozí zprávy?", "Dokončení předchozí zprávy", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                try
                {
                    CheckExchange();
                    try
                    {
                        CompleteMailingExchange();
                    }
                    catch (ERemoteExchangeRunning remoteEx)
                    {
                        MessageBox.Show(remoteEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                catch (ELocalExchangeRunning localEx)
                {
                    MessageBox.Show(localEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                finally
                {
                    
                }
            }
        }

        /// <summary>
        /// Starts the CompleteMailing job; the form is shown without an owner and focused.
        /// </summary>
        private void CompleteMailingExchange()
        {
            try
            {
                exchangeForm = new ExchangeForm();
                // The form is new on every call, so this subscription is never doubled on one
                // instance.
                exchangeForm.ExchangeClientControl.OnCompletedAction += this.ExchangeCompleted;
                exchangeForm.ExchangeClientControl.ExchangeMethod = EnumExchangeMethod.CompleteMailing;

                try
                {
                    ExchangeInit();
                    exchangeForm.Show();
                    exchangeForm.Focus();
                    // If this throws ERemoteExchangeRunning, the flag is reset so the user can try
                    // again, and the form is left open.
                    exchangeForm.ExchangeClientControl.RunActionAsync();
                }
                catch (ERemoteExchangeRunning ex)
                {
                    this.ExchangeRunning = false;
                    MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

            }
            catch (ELocalExchangeRunning ex)
            {
                MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
        }

        /// <summary>
        /// Checks the flag directly instead of calling CheckExchange, and reports a running
        /// exchange with an HTML dialog and string 2206 before asking for confirmation.
        /// </summary>
        private void bSend_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ExchangeRunning)
                {
                    StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0),
                        InstanceInfo.Infrastructure.LanguageManager.GetString(2206), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                if (DialogResult.Yes == MessageBox.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2994), InstanceInfo.Infrastructure.LanguageManager.GetString(2995), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    SendNewMailingExchange();
                }
            }
            catch (ELocalExchangeRunning ex)
            {
                MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK,MessageBoxIcon.Hand);
                return;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Starts the SendMailing job with the recipient, preview and path options taken from the
        /// current controls.
        /// </summary>
        private void SendNewMailingExchange()
        {
            try
            {
                exchangeForm = new ExchangeForm();
                exchangeForm.ExchangeClientControl.OnCompletedAction += this.ExchangeCompleted;
                exchangeForm.ExchangeClientControl.ExchangeMethod = EnumExchangeMethod.SendMailing;
                // rbSendAllCustomers_CheckedChanged keeps this box checked while group mode is on.
                // Example: with group mode on and groups A and C ticked, AccountGroups gets the
                // UniqueIDs of A and C; with all-customers mode and the box ticked, it gets an
                // empty list; with the box clear, it gets null.
                if (this.chbWithPersonalisation.Checked)
                {
                    List<string> accountGroupIDs = new List<string>();
                    if (this.rbSendSelectedCustomers.Checked)
                    {
                        // CheckedItems holds the AccountGroup objects added in UpdateGUI, so the
                        // cast in the foreach matches.
                        foreach (AccountGroup ag in this.chbGroups.CheckedItems)
	                    {
                            accountGroupIDs.Add(ag.UniqueID);
	                    }
                    }
                    exchangeForm.ExchangeClientControl.AccountGroups = accountGroupIDs;
                }
                else
                {
                    exchangeForm.ExchangeClientControl.AccountGroups = null;
                }
                // Preview defaults to on, as set in the designer.
                exchangeForm.ExchangeClientControl.ShowMailingPreview = cbWithPreview.Checked;
                exchangeForm.ExchangeClientControl.ProtocolPath = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol.xml");
                // Resolves to the executable's folder, then its sibling ExchangeClient folder,
                // then mailing.xml; the relative ".." part is kept in the string.
                exchangeForm.ExchangeClientControl.ExportXmlSchema = Path.Combine(
                    Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "..\\ExchangeClient"), "mailing.xml");


                try
                {
                    ExchangeInit();
                    // Shown with the parent form as owner, unlike the other two exchange paths.
                    exchangeForm.Show(this.ParentForm);
                    exchangeForm.ExchangeClientControl.RunActionAsync();
                }
                catch (ERemoteExchangeRunning ex)
                {
                    this.ExchangeRunning = false;
                    MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (ELocalExchangeRunning ex)
            {
                MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

        }

        /// <summary>
        /// Same start sequence as the send path, but for the MailingConfig job, with no recipient
        /// or preview options.
        /// </summary>
        private void MailingConfigExchange()
        {
            try
            {
                exchangeForm = new ExchangeForm();
                exchangeForm.ExchangeClientControl.OnCompletedAction += this.ExchangeCompleted;
                exchangeForm.ExchangeClientControl.ExchangeMethod = EnumExchangeMethod.MailingConfig;

                exchangeForm.ExchangeClientControl.ProtocolPath = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExchangeProtocol.xml");
                exchangeForm.ExchangeClientControl.ExportXmlSchema = Path.Combine(
                    Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "..\\ExchangeClient"), "mailing.xml");


                try
                {
                    ExchangeInit();
                    exchangeForm.Show();
                    exchangeForm.ExchangeClientControl.RunActionAsync();
                }
                catch (ERemoteExchangeRunning ex)
                {
                    this.ExchangeRunning = false;
                    MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (ELocalExchangeRunning ex)
            {
                MessageBox.Show(ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

        }

        /// <summary>
        /// Runs the same SendNewMailingExchange as bSend, so the recipient, personalisation and
        /// preview settings apply here too; the button starts hidden in the designer.
        /// </summary>
        private void btnSendTest_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2997), InstanceInfo.Infrastructure.LanguageManager.GetString(2996), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                try
                {
                    // Throws ELocalExchangeRunning while an exchange is running, handled by the
                    // outer catch.
                    CheckExchange();
                    try
                    {
                        SendNewMailingExchange();
                    }
                    catch (ERemoteExchangeRunning remoteEx)
                    {
                        MessageBox.Show(remoteEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                catch (ELocalExchangeRunning localEx)
                {
                    MessageBox.Show(localEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                finally
                {
                    
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the info panel text for the selected tab; the config tab lets groupControl choose
        /// the text for its current property, and the history tab leaves the text unchanged.
        /// </summary>
        private void tMailing_Selected(object sender, TabControlEventArgs e)
        {
            if (this.tMailing.SelectedTab == this.tMailingControl)
                this.infoPanel1.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("MailingModuleControl.InfoText1");
            else if (this.tMailing.SelectedTab == this.tMailingConfig)
                this.groupControl.UpdateInfoPanelForCurrentProperty();
            else if(this.tMailing.SelectedTab == this.tpTexts)
                this.infoPanel1.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("MailingModuleControl.InfoText3");
            else if (this.tMailing.SelectedTab == this.tpNewsEmailUnregistered)
                this.infoPanel1.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("MailingModuleControl.InfoText4");
        }

        /// <summary>
        /// Saves on every visibility change so the state stored through PropertiesForSave stays
        /// current.
        /// </summary>
        private void infoPanel1_VisibleChanged(object sender, EventArgs e)
        {
            this.SaveSettings();
        }

        private void lSendedCount_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Gives each AccountGroup its Name as display text; other items keep their default
        /// formatting.
        /// </summary>
        private void chbGroups_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.ListItem is AccountGroup)
                e.Value = (e.ListItem as AccountGroup).Name;
        }

        /// <summary>
        /// Wired to both radio buttons, so it runs on each switch. Group mode enables the group
        /// list and forces personalisation on and locked; all-customers mode disables the list and
        /// unlocks personalisation but also clears it.
        /// </summary>
        private void rbSendAllCustomers_CheckedChanged(object sender, EventArgs e)
        {
            this.chbGroups.Enabled = this.rbSendSelectedCustomers.Checked;
            this.chbWithPersonalisation.Enabled = !this.rbSendSelectedCustomers.Checked;
            // Enabled is set on the line above, so Checked becomes its inverse: locked means
            // checked, unlocked means cleared.
            this.chbWithPersonalisation.Checked = !this.chbWithPersonalisation.Enabled;
        }
    }
}
