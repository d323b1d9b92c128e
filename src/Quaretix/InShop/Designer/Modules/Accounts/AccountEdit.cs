/*
 * Hosts the account editor inside a master edit form: it shows a firm frame when the account's
 * subject has a firm and a person frame otherwise, and loads the account's order summary on a
 * background worker. Saving goes through UpdateObject, which may first ask whether to auto-assign
 * processing reasons, then delegates the save to the matching frame. If the newsletter or
 * public-address flag was switched off, it asks whether to revoke the matching consent, then marks
 * and saves the account. Three remembered dialog answers are loaded in UpdateGUI and written back
 * through the form placement manager when the user keeps an answer or a frame changes the
 * auto-assign setting. The dataChanged and disableEvents flags together keep programmatic
 * refreshes from reporting edits to the master form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using static Quaretix.InShop.BusinessLayer.Account;
using Quaretix.InShop.BusinessLayer.GDPR;

using Quaretix.InShop.Designer.GUI;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Frames;



namespace Quaretix.InShop.Designer.Modules.Accounts
{
    public partial class AccountEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl
    {
        /// <summary>
        /// Dirty flag read by UpdateObject to decide whether to ask before saving; set by
        /// DataChanged and by frame edits, cleared by IndexChanged and by a successful save.
        /// </summary>
        private bool dataChanged = false;

        /// <summary>
        /// While true, DataChanged ignores calls and OnDataChanged does not notify the master form;
        /// IndexChanged raises it around its GUI refresh.
        /// </summary>
        private bool disableEvents = false;

        private DesignerInfrastructure infrastructure;
        private InterModuleMethodInvoker invoker;

        private EditorModes editorMode;
        private IMasterEditForm masterEditForm;
        public bool IsFirm = false;

        public event EventHandler OnItemChanged;
        /// <summary>
        /// Snapshots of SendNews and PublicDeliveryAddress taken when the item is shown, compared
        /// after a save to detect a switch from true to false.
        /// </summary>
        private bool _origSendNews = false;
        private bool _origPublicAddress = false;

        /// <summary>
        /// Builds the designer components, which wires the background worker, and registers this
        /// control's help topic.
        /// </summary>
        public AccountEdit()
        {
            this.InitializeComponent();
            InstanceInfo.Infrastructure.SetHelpTopic(this, "adresar\\ucet.htm");
        }

        public void MasterFormClosing()
        {

        }

        void IMasterEditControl.BeforeMasterFormClosing()
        {
        }

        /// <summary>
        /// Provede obnovu položky v kolekci
        /// </summary>
        /// <param name="index">Index v kolekci</param>
        /// <param name="dataCollection">Aktuální data</param>
        /// <returns>True... Pokud se zpracoval objekt<br></br>
        /// False... Jinak<br></br>
        /// </returns>
        public virtual bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            // Returning false tells the caller that this editor did not refresh the collection
            // item itself.
            return false;
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return this.infrastructure; }
            set { this.infrastructure = value; }
        }

        public InterModuleMethodInvoker Invoker
        {
            get { return this.invoker; }
            set { this.invoker = value; }
        }

        public void IndexChanged()
        {
            // With no item, neither the GUI, the dirty flag nor OnItemChanged is touched.
            if (actualItem == null) return;

            this.disableEvents = true;
            this.UpdateGUIData();
            this.disableEvents = false;

            // Cleared after the refresh because OnDataChanged sets dataChanged even while events
            // are disabled, so frame events raised during UpdateGUIData would otherwise leave the
            // new item marked dirty.
            this.dataChanged = false;
            if (this.OnItemChanged != null) this.OnItemChanged(this, EventArgs.Empty);
        }

        public void ActiveLanguageChanged()
        {
        }

        public void DefaultCurrencyChanged()
        {
        }

        public void UpdateGUIData()
        {
            if (this.ActualItem != null)
            {
                // Taken before ShowAccountDetails, so UpdateObject compares against the values as
                // loaded rather than as edited.
                _origSendNews = ((Account)this.ActualItem).SendNews;
                _origPublicAddress = ((Account)this.ActualItem).PublicDeliveryAddress;

            }
            this.ShowAccountDetails();
        }

        Quaretix.InShop.BusinessLayer.BaseBusinessObject actualItem;
        ///<summary>
        ///Akruální objekt zobrazený v editoru
        ///</summary>
        public Quaretix.InShop.BusinessLayer.BaseBusinessObject ActualItem
        {
            get { return actualItem; }
            set { actualItem = value; }
        }

        /// <summary>
        /// Casts the shown item; an item that is not an Account throws here. UpdateObject
        /// dereferences it without a null check, so an item must be set before saving.
        /// </summary>
        private Account CurrentAccount
        {
            get
            {
                return (Account)this.actualItem;
            }
        }

        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            bool saved = false;

            // Asks only when showMessage is set and something changed. Answering No returns true
            // without saving, and dataChanged stays set.
            if (showMessage && this.dataChanged)
            {
                if (StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(69), this.infrastructure.LanguageManager.GetString(68),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, this.infrastructure.LanguageManager) == System.Windows.Forms.DialogResult.No)
                    return true;
            }

            #region Pro případ kdy nejsou vybrány ŽÁDNÉ procesní účely je nutno si ZEPTAT zda je uživateli nemá automaticky přiřadit
            // With no processing reasons, a remembered answer is used if present; otherwise the
            // user is asked. Cancel leaves res false but does not stop the save, unlike the revoke
            // dialogs below.
            if (CurrentAccount.MainProcessingReasons == null || CurrentAccount.MainProcessingReasons.Count == 0)
            {
                string caption = getText("captionMissingProcessingReasons");
                string msg = getText("queryAutoAssignProcessingReasons");
                bool res;
                if (queryAutoAssignProcessingReasonsResult == null)
                {
                    res = false;
                    System.Windows.Forms.DialogResult sdResult;
                    bool sdShowAgain;
                    sdResult = StandardHTMLDialog.Show(caption, msg, MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question, this.Infrastructure.LanguageManager, true, out sdShowAgain);
                    if (sdResult != System.Windows.Forms.DialogResult.Cancel)
                    {
                        res = (sdResult == System.Windows.Forms.DialogResult.Yes);
                        // The answer is stored in memory and persisted only when the dialog's
                        // sdShowAgain out flag comes back true; otherwise the next save asks
                        // again.
                        if (sdShowAgain)
                        {
                            queryAutoAssignProcessingReasonsResult = res;
                            this.Infrastructure.FormPlacementManager.saveProperty(this, null, "QueryAutoAssignProcessingReasonsResult", queryAutoAssignProcessingReasonsResult);
                        }
                    }

                }
                else
                    res = queryAutoAssignProcessingReasonsResult.Value;

                if (res)
                {
                    // provádím automatické přiřazení procesních účelů 
                    GDPRHelper.NormalAutoAssignProcessingReasons(this.Infrastructure.BusinessCore, CurrentAccount,true);
                }
            }
            #endregion

            // Same firm test as ShowAccountDetails, so the frame that saves is the one being
            // shown. It receives the remembered auto-assign answer, which may still be null.
            if (CurrentAccount.Subject != null && CurrentAccount.Subject.Firm != null)
            {
                firmFrame.AutoAssignSetting = queryAutoAssignProcessingReasonsResult;
                saved = firmFrame.Save(showMessage, checkVersion);
            }
            else
            {
                personFrame.AutoAssignSetting = queryAutoAssignProcessingReasonsResult;
                saved = personFrame.Save(showMessage, checkVersion);
            }

            // Consent revocation is considered only after the frame save succeeded.
            if (saved)
            {
                AssignedProcessingReason apr;
                bool need;

                // True only for a change from true to false: loaded true and now false asks; false
                // to false or false to true does not.
                if (_origSendNews != CurrentAccount.SendNews && !CurrentAccount.SendNews)
                {
                    apr = CurrentAccount.PersonalDataHolder.FindReason("ACCOUNT_SENDNEWS");
                    // The question is asked only when the account holds a valid ACCOUNT_SENDNEWS
                    // reason.
                    if (apr != null && apr.IsValid)
                    {
                        // po úpravě se SendNews změnil na ne - ZEPTÁM SE zda rušit činnost SEM
                        need = false;
                        if (queryRevokeUserSendNewsConsents == null)
                        {
                            string caption = getText("captionRevokeSendNewsConsent");
                            string msg = getText("msgRevokeSendNewsConsent");
                            System.Windows.Forms.DialogResult sdResult;
                            bool sdShowAgain;
                            sdResult = StandardHTMLDialog.Show(caption, msg, MessageBoxButtons.YesNoCancel,
                                MessageBoxIcon.Question, this.Infrastructure.LanguageManager, true, out sdShowAgain);
                            need = (sdResult == System.Windows.Forms.DialogResult.Yes);
                            // Cancel returns false after the frame has already saved, so
                            // MarkAsSend and the account Save below are skipped and dataChanged
                            // stays set.
                            if (sdResult == DialogResult.Cancel) return false;
                            if (sdShowAgain)
                            {
                                queryRevokeUserSendNewsConsents = need;
                                this.Infrastructure.FormPlacementManager.saveProperty(this, null, "QueryRevokeUserSendNewsConsents", queryRevokeUserSendNewsConsents);
                            }
                        }
                        else
                            need = queryRevokeUserSendNewsConsents.Value;

                        if (need)
                            GDPRHelper.RevokeConsent(this.CurrentAccount, DataInputEventEnum.UserInterface, "ACCOUNT_SENDNEWS");

                    }
                }
                // Same true-to-false rule as for SendNews, applied to PublicDeliveryAddress and
                // the ACCOUNT_PUBLIC reason.
                if (_origPublicAddress != CurrentAccount.PublicDeliveryAddress && !CurrentAccount.PublicDeliveryAddress)
                {
                    apr = CurrentAccount.PersonalDataHolder.FindReason("ACCOUNT_PUBLIC");
                    if (apr != null && apr.IsValid)
                    {
                        // po úpravě se PublicDeliveryAddress změnil na ne - ZEPTÁM SE zda rušit činnost SEM
                        need = false;
                        if (queryRevokeUserPublicConsents == null)
                        {
                            string caption = getText("captionRevokePublicConsent");
                            string msg = getText("msgRevokePublicConsent");
                            System.Windows.Forms.DialogResult sdResult;
                            bool sdShowAgain;
                            sdResult = StandardHTMLDialog.Show(caption, msg, MessageBoxButtons.YesNoCancel,
                                MessageBoxIcon.Question, this.Infrastructure.LanguageManager, true, out sdShowAgain);

                            need = (sdResult == System.Windows.Forms.DialogResult.Yes);
                            // As with SendNews, Cancel returns false after the frame save,
                            // skipping the final account save.
                            if (sdResult == DialogResult.Cancel) return false;
                            if (sdShowAgain)
                            {
                                queryRevokeUserPublicConsents = need;
                                this.Infrastructure.FormPlacementManager.saveProperty(this, null, "QueryRevokeUserPublicConsents", queryRevokeUserPublicConsents);
                            }
                        }
                        else
                            need = queryRevokeUserPublicConsents.Value;

                        if (need)
                            GDPRHelper.RevokeConsent(this.CurrentAccount, DataInputEventEnum.UserInterface, "ACCOUNT_PUBLIC");

                    }
                }
            }
            // Reached only when no revoke dialog was cancelled; the account is marked, saved on
            // its own, and the dirty flag cleared.
            if (saved)
            {
                CurrentAccount.MarkAsSend();
                this.actualItem.Save();
                dataChanged = false;
            }

            return saved;
        }

        public bool IsDataChanged
        {
            get
            {
                return this.dataChanged;
            }
        }

        public UserControl ClientUserControl
        {
            get
            {
                return this;
            }
        }

        public EditorModes EditorMode
        {
            get
            {
                return this.editorMode;
            }
            set
            {
                this.editorMode = value;
            }
        }

        public IMasterEditForm MasterEditForm
        {
            get
            {
                return this.masterEditForm;
            }
            set
            {
                this.masterEditForm = value;
            }
        }

        /// <summary>
        /// Sets the header from string 225 for a new item or 226 for an edit, then loads the three
        /// remembered dialog answers. A missing or non-bool stored value leaves the field as it
        /// was, null by default, so the user is asked.
        /// </summary>
        public void UpdateGUI()
        {
            //Nastavení textového popisku nad záhlavím
            if (this.editorMode == EditorModes.AddNewItem)
            {
                this.masterEditForm.HeaderText = this.infrastructure.LanguageManager.GetString(225);
            }
            else
            {
                this.masterEditForm.HeaderText = this.infrastructure.LanguageManager.GetString(226);
            }

            object vl = this.Infrastructure.FormPlacementManager.loadProperty(this, null, "QueryAutoAssignProcessingReasonsResult");
            if (vl != null && vl is bool)
                queryAutoAssignProcessingReasonsResult = (bool)vl;

            vl = this.Infrastructure.FormPlacementManager.loadProperty(this, null, "QueryRevokeUserSendNewsConsents");
            if (vl != null && vl is bool)
                queryRevokeUserSendNewsConsents = (bool)vl;

            vl = this.Infrastructure.FormPlacementManager.loadProperty(this, null, "QueryRevokeUserPublicConsents");
            if (vl != null && vl is bool)
                queryRevokeUserPublicConsents = (bool)vl;
        }

        /// <summary>
        /// Builds an account with a new subject and contact address; a firm is added only when the
        /// accounts module is creating a firm. The master form's codebook must be an
        /// AccountsModuleControl, since its CreatingNewFirm is read after an as-cast with no null
        /// check.
        /// </summary>
        public Quaretix.InShop.BusinessLayer.BaseBusinessObject CreateNewItem()
        {
            Account account = this.infrastructure.BusinessCore.CreateAccount();
            account.CreateNewSubject();
            account.Subject.CreateNewContactAddress();

            if ((this.masterEditForm.objCodebook as AccountsModuleControl).CreatingNewFirm)
                account.Subject.CreateNewFirm();

            // Uses the running instance's active role, or CUSTOMER when there is no instance.
            account.AccountRole = InstanceInfo.Infrastructure.BusinessCore.GetRole(InstanceInfo.Instance != null ? InstanceInfo.Instance.ActiveEnumRole : EnumRole.CUSTOMER);
            return account;
        }

        public void FocusDefaultControl()
        {
        }

        public string CurrentWindowText
        {
            get
            {
                // Description priority is firm name, then "Surname FirstName", then username. For
                // example, no firm, surname "Novak" and first name "Jan" give "Novak Jan", which
                // is put into TaskBarTextFormat as argument 0 with the mode text as argument 1.
                string wndText = this.editorMode == EditorModes.AddNewItem ? this.infrastructure.LanguageManager.GetString(225) : this.infrastructure.LanguageManager.GetString(226);
                string username = string.Empty;
                string subname = string.Empty;
                string firmName = string.Empty;

                // With no item, only the mode text is returned.
                if (this.actualItem != null)
                    username = ((Account)this.actualItem).Username.Trim();
                else
                    return wndText;

                if (((Account)this.actualItem).Subject != null)
                {
                    if (((Account)this.actualItem).Subject.ContactAddress != null)
                        subname = (((Account)this.actualItem).Subject.ContactAddress.Surname + " " + ((Account)this.actualItem).Subject.ContactAddress.FirstName).Trim();
                    if (((Account)this.actualItem).Subject.Firm != null)
                        firmName = ((Account)this.actualItem).Subject.Firm.CompanyName.Trim();
                }

                string description = string.Empty;
                if (firmName != string.Empty)
                    description = firmName;
                else if (subname != string.Empty)
                    description = subname;
                else if (username != string.Empty)
                    description = username;

                // When all three names are empty, the plain mode text is returned without
                // formatting.
                if (description != string.Empty)
                    wndText = string.Format(this.masterEditForm.TaskBarTextFormat, description, wndText);

                return wndText;
            }
        }

        /// <summary>
        /// Unlike OnDataChanged, this sets the dirty flag only when events are enabled and a master
        /// form is attached.
        /// </summary>
        public void DataChanged()
        {
            if (!this.disableEvents)
            {
                if (this.masterEditForm != null)
                {
                    this.dataChanged = true;
                    this.masterEditForm.DataChanged();
                }
            }
        }

        private ModulesIntegrator integrator;
        private FirmFrame firmFrame;
        private PersonFrame personFrame;
        /// <summary>
        /// Chooses and fills the firm or person frame, remembers it for the orders summary, and
        /// starts the background summary load. The wait cursor is restored in finally even if a
        /// frame throws.
        /// </summary>
        public void ShowAccountDetails()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (actualItem != null)
                {
                    if (((Account)actualItem).Subject != null && ((Account)actualItem).Subject.Firm != null)
                    {
                        ShowFirmFrame();
                        _currentFrame = firmFrame;
                    }
                    else
                    {
                        ShowPersonFrame();
                        _currentFrame = personFrame;
                    }

                    invokeGetOrdersData();

                    ResumeLayout();
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }

        /// <summary>
        /// Frame that receives the order summary when the background worker completes.
        /// </summary>
        private IAccountFrame _currentFrame;
        /// <summary>
        /// The firm frame is created once and reused; each creation also replaces integrator. The
        /// person frame is hidden, then the auto-assign setting and account are handed over before
        /// PrepareForUpdate and ShowAccountDetails run.
        /// </summary>
        private void ShowFirmFrame()
        {
            if (firmFrame == null)
            {
                integrator = new ModulesIntegrator(this, InstanceInfo.Infrastructure);

                firmFrame = new FirmFrame(integrator);
                this.Controls.Add(firmFrame); //přidání na plochu
                firmFrame.Dock = System.Windows.Forms.DockStyle.Fill;
                firmFrame.OnDataChanged += new EventHandler(OnDataChanged);
                firmFrame.MasterEditForm = this.masterEditForm as MasterEditForm;
                firmFrame.AutoAssignSettingChanged += new EventHandler(frame_AutoAssignSettingChanged);
            }

            if (personFrame != null && personFrame.Visible)
            {//pokud je tato záložka zobrazena, skryj ji
                personFrame.Visible = false;
            }

            firmFrame.Visible = true;
            firmFrame.AutoAssignSetting = queryAutoAssignProcessingReasonsResult;
            firmFrame.Account = (Account)this.actualItem;
            firmFrame.PrepareForUpdate();
            firmFrame.ShowAccountDetails();
        }

        /// <summary>
        /// Mirror of ShowFirmFrame for accounts without a firm, hiding the firm frame if it is
        /// visible.
        /// </summary>
        private void ShowPersonFrame()
        {
            if (personFrame == null)
            {
                integrator = new ModulesIntegrator(this, InstanceInfo.Infrastructure);

                personFrame = new PersonFrame(integrator);
                this.Controls.Add(personFrame); //přidání na plochu
                personFrame.Dock = System.Windows.Forms.DockStyle.Fill;
                personFrame.OnDataChanged += new EventHandler(OnDataChanged);
                personFrame.MasterEditForm = this.masterEditForm as MasterEditForm;
                personFrame.AutoAssignSettingChanged += new EventHandler(frame_AutoAssignSettingChanged);
            }

            if (firmFrame != null && firmFrame.Visible)
            {//pokud je tato záložka zobrazena, skryj ji
                firmFrame.Visible = false;
            }

            personFrame.Visible = true;
            personFrame.AutoAssignSetting = queryAutoAssignProcessingReasonsResult;
            personFrame.Account = (Account)this.actualItem;
            personFrame.PrepareForUpdate();
            personFrame.ShowAccountDetails();
        }

        /// <summary>
        /// Handler for frame edits: always sets the dirty flag, but notifies the master form only
        /// when events are enabled. Unlike DataChanged, it does not check masterEditForm for null.
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
            this.dataChanged = true;
            if (!this.disableEvents)
                this.masterEditForm.DataChanged();
        }

        public virtual Quaretix.InShop.BusinessLayer.BaseBusinessObject OnActualItemChanging(Quaretix.InShop.BusinessLayer.BaseBusinessObject item)
        {
            return item;
        }

        /// <summary>
        /// Written on the worker thread and read on completion, both under _ordersSummaryLock.
        /// </summary>
        MerchantAccountOrdersSummary _ordersSummary;
        object _ordersSummaryLock = new object();
        private void invokeGetOrdersData()
        {
            // A request made while the worker is busy is dropped. After a quick switch between
            // accounts, the newer account gets no summary, and the IDAccount check on completion
            // keeps the older summary off its frame.
            if (!backgroundWorker1.IsBusy)
                backgroundWorker1.RunWorkerAsync(actualItem as Account);
        }

        /// <summary>
        /// Runs on a worker thread and reads the summary for the account passed to RunWorkerAsync;
        /// a null argument leaves the previous summary in place.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            Account account = e.Argument as Account;
            if (account != null)
            {
                lock (_ordersSummaryLock)
                {
                    _ordersSummary = account.MerchantOrderSummary;
                    int count = account.Orders.Count;
                }
            }
        }

        /// <summary>
        /// Shows the summary only if it belongs to the account currently in the editor and a frame
        /// has been chosen.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (_ordersSummaryLock)
            {
                if (_ordersSummary != null && actualItem != null
                    && _ordersSummary.IDAccount == ((Account)actualItem).IDAccount
                    && _currentFrame != null)
                {
                    _currentFrame.ShowOrdersSummary(_ordersSummary);
                }
            }
        }

        private void AccountEdit_SizeChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Looks up a localized string by key in this control's context.
        /// </summary>
        private string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
        }

        /// <summary>
        /// Remembered dialog answers: null means ask, true or false is reused without asking. Each
        /// is persisted under its own property name.
        /// </summary>
        bool? queryAutoAssignProcessingReasonsResult = null;
        bool? queryRevokeUserSendNewsConsents = null;  
        bool? queryRevokeUserPublicConsents = null;  
        /// <summary>
        /// Takes the auto-assign setting from whichever frame raised the event; any other sender
        /// leaves the value unchanged, so nothing is saved.
        /// </summary>
        private void frame_AutoAssignSettingChanged(object sender, EventArgs e)
        {
            var item = queryAutoAssignProcessingReasonsResult;
            if (sender is PersonFrame)
            {
                item = ((PersonFrame)sender).AutoAssignSetting;
            }
            else if (sender is FirmFrame)
            {
                item = ((FirmFrame)sender).AutoAssignSetting;
            }

            // Only a real change is stored and persisted. If persisting fails, the error is logged
            // and the new in-memory value is kept.
            if (item != queryAutoAssignProcessingReasonsResult)
            {
                queryAutoAssignProcessingReasonsResult = item;
                try
                {
                    this.infrastructure.FormPlacementManager.saveProperty(this, null, "QueryAutoAssignProcessingReasonsResult", item);
                }
                catch (Exception ex)
                {
                    ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);

                    // tady neřeším nic zásadního - jenom se neuloží informace o stavu checkboxu
                }
            }
        }


    }
}
