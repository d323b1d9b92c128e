/*
 * Manages the shop's account list: a grid of accounts with a detail panel for the selected row,
 * deletion of several accounts at once, account-state and loyalty actions in the context menu, and
 * print templates. When the selection changes, ShowAccountDetail fills a person or firm detail
 * control and restarts timShowOrders. Its tick runs backgroundWorker1, which loads the order
 * summary into _ordersSummary and hands it to whichever detail control is visible. The "last
 * order" menu item and ShowLastOrder use that summary only when its IDAccount matches the selected
 * account. DeleteItem owns the wait form wf and the per-run choice fields that CanDeleteItem reads
 * and sets for each selected account.
 */
using System;
using Quaretix.InShop.Designer.Codebooks;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Quaretix.InShop.Designer.GUI.Components;
using System.Data;
using Quaretix.InShop.Designer.GUI.Dialogs;
using System.ComponentModel;
using Quaretix.InShop.Designer.Modules.Loyalty;
using Quaretix.InShop.Designer.Modules.PropertiesSettings;
using LoyaltyConnector.LoyaltyService;


namespace Quaretix.InShop.Designer.Modules.Accounts {
    /// <summary>
    /// User control for accounts management
    /// </summary>
    public partial class AccountsModuleControl : BaseCodebook, IPrint {
        /// <summary>
        /// GetMasterEditFormForEdit creates the edit form's client control from this type through
        /// Activator. Because this is a static field, not a constant, a new value applies to every
        /// edit form created afterwards.
        /// </summary>
        internal static Type CLIENT_USER_CONTROL_TYPE = typeof(AccountEdit);
        private const string CONFIG_DETAIL_AREA_HEIGHT_KEY = "DetailAreaKey";
        /// <summary>
        /// AddButtonClick sets this from the Tag of the clicked drop-down item just before AddItem
        /// runs. It is read back through CreatingNewFirm.
        /// </summary>
        private bool creatingNewFirm;
        /// <summary>
        /// When true, CanDeleteItem shows no dialog and applies doWithAccount to every later
        /// account that has orders.
        /// </summary>
        private bool doTheSameForAll;
        /// <summary>
        /// Created on first use by ShowPersonDetail and then reused. At most one of the two detail
        /// controls is visible after a ShowPersonDetail or ShowFirmDetail call.
        /// </summary>
        private PersonDetail personDetailControl;
        private FirmDetail firmDetailControl;
        /// <summary>
        /// SetCollectionParameters copies this role into AccountCollection.IDRole, so only accounts
        /// of this role are listed. The constructor sets it to CUSTOMER.
        /// </summary>
        private BusinessLayer.EnumRole activeEnumRole;
        /// <summary>
        /// The last action chosen in the delete dialog. It is replayed for later accounts while
        /// doTheSameForAll is true.
        /// </summary>
        private DoWithAccountEnum doWithAccount;
        /// <summary>
        /// Created and disposed by DeleteItem. CanDeleteItem hides and shows it around its dialog,
        /// so CanDeleteItem expects DeleteItem to have created it.
        /// </summary>
        private Quaretix.InShop.Designer.WaitForm.WaitFormHelper wf;
        /// <summary>
        /// backgroundWorker1_DoWork writes this on the worker thread. Every reader compares its
        /// IDAccount with ActualAccount first, so a summary left over from an earlier selection is
        /// ignored.
        /// </summary>
        private BusinessLayer.Account.AccountOrdersSummary _ordersSummary;
        /// <summary>
        /// Null means SetCollectionParameters leaves the collection's built-in filter as it is.
        /// True or false is passed on as AccountBuiltIn.
        /// </summary>
        private bool? _ShowBuiltIn;

        /// <summary>
        /// Fields get their defaults before InitializeComponent runs. InitializeComponent also sets
        /// _loading, which makes SaveSettings return early.
        /// </summary>
        public AccountsModuleControl() {
            doTheSameForAll = false;
            activeEnumRole = BusinessLayer.EnumRole.CUSTOMER;
            doWithAccount = DoWithAccountEnum.DoNothing;
            _ShowBuiltIn = null;

            InitializeComponent();

            ExportFileName = "CUSTOMER";
            ImportFileName = "CUSTOMER";
            HelpTopic = @"adresar\adresar.html";


            _warnOnEditedAgendOnly = true;


            // Paging is supported but starts switched off. PagingMode is saved with the settings
            // below, so a stored mode can replace this one.
            this.SupportsPaging = true;
            this.PagingMode = EnumPagingMode.OFF;
            // The list is upper-cased once and split on ';', so every entry is in upper case. It
            // mixes property paths such as SUBJECT.CONTACTADDRESS.CITY with short column names
            // such as CONTACTCITY. The same pairs appear as lower-case keys in
            // getSortConstraintNames.
            this.PagingSortableColumns = "AccountUserName;Username;FirstName;Subject.ContactAddress.FirstName;Subject.Firm.CompanyName;LastName;Subject.ContactAddress.LastName;Subject.ContactAddress.Surname;Firmname;RegistrationDate;Subject.ContactAddress.Phone;ContactPhone;Subject.ContactAddress.City;ContactCity;Subject.ContactAddress.Email;ContactEmail;Subject.ContactAddress.ZipCode;ContactZipCode;Subject.ContactAddress.State;State;Subject.Firm.CompanyID;Subject.Firm.TaxID;subject.contactaddress.country.isobject.textid;contactcountrycode".ToUpper().Split(';');


            // These names are added to the properties that the base settings code stores and
            // restores.
            this.PropertiesForSaving.Add("PagingMode");
            this.PropertiesForSaving.Add("PageSize");
            this.PropertiesForSaving.Add("MaxCountForAutoPaging");
            
        }


        /// <summary>
        /// The sync type is CUSTOMERS. It downloads everything and downloads changes, but uploads
        /// only changes, never a full upload. base.SetSyncStructure runs first so these values
        /// override its defaults.
        /// </summary>
        protected override void SetSyncStructure() {
            base.SetSyncStructure();
            syncStructure.SyncType = "CUSTOMERS";
            syncStructure.SyncEnabled = true;
            syncStructure.DownloadAll = true;
            syncStructure.DownloadChanges = true;
            syncStructure.UploadChanges = true;
            syncStructure.UploadAll = false;
        }


        /// <summary>
        /// The four business object types this module works with: address, account, subject and
        /// firm.
        /// </summary>
        protected override Type[] getAllDataTypes() {
            return new Type[]{typeof(BusinessLayer.Address),
                              typeof(BusinessLayer.Account),
                              typeof(BusinessLayer.Subject),
                              typeof(BusinessLayer.Firm)
            };
        }

        /// <summary>
        /// An exception from the base refresh is logged and not rethrown, so the grid keeps
        /// whatever state the base left it in.
        /// </summary>
        public override void RefreshGrid() {

            try {
                base.RefreshGrid();
            } catch (Exception e) {
                Codebooks.ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// save settings
        /// </summary>
        public override void SaveSettings() {
            // InitializeComponent sets _loading to true. While it stays true nothing is written,
            // so layout changes during setup do not overwrite stored settings.
            if (_loading)
                return;

            
            // Base settings are saved first. The grid definition is then saved only if both the
            // grid and its definition exist.
            base.SaveSettings();
            if (DataGrid != null && DataGrid.GridDefinition != null)
                DataGrid.GridDefinition.SaveDefinition();

        }

        /// <summary>
        /// load settings
        /// </summary>
        protected override void LoadSettings() {
            base.LoadSettings();
        }

        /// <summary>
        /// In EDIT mode, an edit form that is already open for the row's primary key is restored
        /// from minimized and activated. The method then returns null, so the caller opens no
        /// second form for the same record.
        /// </summary>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index) {
            MasterEditForm result;

            if (editorMode == EditorModes.EDIT) {
                result = GetOpenedMasterForm(((BusinessLayer.BaseBusinessObject)DataCollection[index]).PrimaryKey);
                if (result != null) {
                    if (result.WindowState == FormWindowState.Minimized)
                        result.WindowState = FormWindowState.Normal;
                    result.Activate();
                    return null;
                }
            }

            // NEW and other non-EDIT modes always get a new form.
            result = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);

            result.Codebook = this;
            result.DataCollection = DataCollection;
            // A NEW form gets no row index because it does not edit an existing item.
            if (editorMode != EditorModes.NEW)
                result.Index = index;

            result.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);
            
            return result;
        }

        public bool CreatingNewFirm {
            get { return creatingNewFirm; }
            set { creatingNewFirm = value; }
        }

        /// <summary>
        /// Before an account is deleted, its personal discount is removed and saved.
        /// PrepareForUpdate runs before the change and Save runs after it. Accounts without a
        /// personal discount are not touched.
        /// </summary>
        public override void DeletingItem(BusinessLayer.BaseBusinessObject obj) {
            BusinessLayer.Account account;


            account = (BusinessLayer.Account)obj;
            if (account.RightsHolder.PersonalDiscount != null) {
                account.PrepareForUpdate();
                account.RightsHolder.RemovePersonalDiscount();
                account.Save();
            }
        }

        /// <summary>
        /// delete items
        /// </summary>
        /// <param name="message">message which is shown to the user</param>
        public override void DeleteItem(string message) {
            // Any answer except Yes ends the call before the wait cursor or the wait form is
            // created.
            if (StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(70), message, MessageBoxButtons.YesNo, MessageBoxIcon.Question, Infrastructure.LanguageManager) != DialogResult.Yes)
                return;

            Cursor.Current = Cursors.WaitCursor;

            // Created before the try block so that the finally block can dispose it.
            wf = new Quaretix.InShop.Designer.WaitForm.WaitFormHelper(Infrastructure, false);
            

            try {
                wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(526));
                // The bar's maximum is the number of selected rows, and each row sets the value to
                // i + 1. With 4 rows selected it ends at 4 of 4, whether or not a row was deleted.
                wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
                wf.Show();

                // This flag and the stored action are reset for every delete run. Without the reset, an "apply to all"
                // choice from an earlier run would silently decide for the accounts in this run.
                doTheSameForAll = false;
                doWithAccount = DoWithAccountEnum.DoNothing;

                BusinessLayer.BaseBusinessObject obj;
                MasterEditForm masterForm;
                // A selected row's Index is used directly as the index into DataCollection.
                // Selecting grid rows 3 and 7 processes DataCollection[3] and DataCollection[7].
                for (int i = 0; i <= DataGrid.SelectedRows.Count - 1; i++) {
                    obj = (BusinessLayer.BaseBusinessObject)DataCollection[DataGrid.SelectedRows[i].Index];
                    // Per account the order is: decide (this may ban the account or delete its
                    // orders), remove the discount, delete the addresses, mark the account as
                    // deleted, and close any edit form open on it.
                    if (CanDeleteItem(obj)) {
                        DeletingItem(obj);
                        DeleteAccountAddress(obj as BusinessLayer.Account);
                        // This only marks the object. The database write happens in the save loop
                        // below.
                        obj.SignedAsDeleted(false);
                        masterForm = GetOpenedMasterForm(obj.PrimaryKey);
                        if (masterForm != null)
                            masterForm.ForceClose();
                    }
                    wf.SetProgressBarValue(i + 1);
                }

                // Every item in DataCollection is saved, not only the selected ones.
                for(int ix = 0; ix < DataCollection.Count; ix++) {
                    //second for cycle is important because Afert first save is calculated User.HasAssociatedWays, but not saved(wrong save is to database)
                    try {
                        (DataCollection[ix] as BusinessLayer.BaseBusinessObject).Save(true);
                    }
                    catch (Misc.Exceptions.EAccountHasNotRight) {
                        // A rights error shows one message and stops the loop, so the items after
                        // it are not saved in this run.
                        ShowMessageEAccountHasNotRight();
                        break;
                    }
                    catch (Misc.Exceptions.EDeleteBuiltInObject) {
                        // A built-in account shows a message and the loop goes on with the next
                        // item.
                        ShowMessageEDeleteBuiltIn();
                    }
                    catch (Misc.Exceptions.ESQLError err) {
                        // The ACCOUNTHASORDERS marker is looked for in the error message and in
                        // the inner exception's message. In that case the user sees the account's
                        // username and the loop goes on. Any other SQL error leaves the method.
                        // The finally block still runs, but the data is not reloaded and
                        // OnItemDeleted is not raised.
                        if (err.Message.Contains("ACCOUNTHASORDERS")
                            || (err.InnerException != null && err.InnerException.Message.Contains("ACCOUNTHASORDERS"))) {
                            StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2401),
                                string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2402), (DataCollection[ix] as BusinessLayer.Account).Username),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                        else
                            throw err;
                    }
                }

                wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(527));

                // After saving, the data is loaded again, the grid is redrawn and the detail panel
                // is updated for the new selection.
                DoPrepareData(false);
                DataGrid.Refresh();
               
                DoGridSelectionChanged();
            } finally {
                Cursor.Current = Cursors.Default;
                wf.Dispose();
            }
            
            // Reached only when no exception has left the save loop.
            OnItemDeleted();
        }


        /// <summary>
        /// If account has only one address (if account has one common address for all three address objects in db(contact,delivery,billing) ), 
        /// it is not possible to delete this account, because there are three references to one address. This method delete this address 
        /// </summary>
        /// <param name="account"></param>
        private void DeleteAccountAddress(BusinessLayer.Account account) {
            // Deletes the delivery, invoice and contact addresses of the account's subject, in
            // that order, and saves each one at once. An exception is logged and the remaining
            // addresses are skipped. An account or subject that is null changes nothing.
            try {
                if (account != null && account.Subject != null) {

                    BusinessLayer.Subject subject = account.Subject;

                    if (subject.DeliveryAddress != null) {
                        subject.DeliveryAddress.SignedAsDeleted(false);
                        subject.DeliveryAddress.Save();
                    }

                    if (subject.InvoiceAddress != null) {
                        // If the firm address is the same record as the invoice address, with
                        // equal IDs, the firm's reference is cleared first, so the firm does not
                        // point to an address that is being deleted.
                        if (subject.Firm != null && subject.Firm.IDFirmAddress == subject.IDInvoiceAddress) {
                            subject.Firm.FirmAddress = null;
                        }
                        subject.InvoiceAddress.SignedAsDeleted(false);
                        subject.InvoiceAddress.Save();
                    }


                    if (subject.ContactAddress != null) {
                        // This is the same check for the contact address, in case the firm address
                        // was not the invoice address.
                        if (subject.Firm != null && subject.Firm.IDFirmAddress == subject.IDContactAddress) {
                            subject.Firm.FirmAddress = null;
                        }
                        subject.ContactAddress.SignedAsDeleted(false);
                        subject.ContactAddress.Save();
                    }
                }
            } catch (Exception e) {
                Codebooks.ProtocolSender.Instance.LogException(e, this.Infrastructure);
            }
        }

        /// <summary>
        /// method which is invoked before deleting account.
        /// if the account has orders, the user chooses whether the account is banned instead of deleted,
        /// deleted together with all its orders, or kept. The choice can be applied to all selected accounts.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool CanDeleteItem(BusinessLayer.BaseBusinessObject obj) {
            // Non-Account objects and accounts without orders can always be deleted. An exception
            // anywhere in this method is logged and the account is kept (false).
            try {
                if (obj is BusinessLayer.Account) {
                    BusinessLayer.Account account = obj as BusinessLayer.Account;

                    // Null or empty Orders returns true at once, without reading or changing the
                    // dialog state.
                    if (account.Orders == null || account.Orders.Count == 0)
                        return true;


                    // With "the same for all" in effect, the stored action is replayed with no
                    // dialog. Ban keeps the account, and DeleteWithOrders deletes its orders and
                    // lets the account go.
                    if (doTheSameForAll) {
                        switch (doWithAccount) {
                            case DoWithAccountEnum.DoNothing:
                                return false;
                            case DoWithAccountEnum.BanAccount:
                                //do not delete account, but set account to banned access
                                BanAccount(account);
                                return false;
                            case DoWithAccountEnum.DeleteWithOrders:
                                //delete all orderd related to account and allow to delete account
                                DeleteOrdersByAccount(account);
                                return true;
                        }
                    }

                    // The Name of each radio button is what identifies the user's choice when
                    // form.ListOfControls is read after the dialog closes.
                    RadioButton banAccountCheckBox = new RadioButton();
                    banAccountCheckBox.Text = Infrastructure.LanguageManager.GetString(3663);
                    banAccountCheckBox.Name = "BanAccount";

                    RadioButton deleteWithOrdersCheckBox = new RadioButton();
                    deleteWithOrdersCheckBox.Text = Infrastructure.LanguageManager.GetString(3664);
                    deleteWithOrdersCheckBox.Name = "DeleteWithOrders";

                    RadioButton doNothingCheckBox = new RadioButton();
                    doNothingCheckBox.Text = Infrastructure.LanguageManager.GetString(3665);
                    doNothingCheckBox.Name = "DoNothing";


                    MSMultiChoice form = new MSMultiChoice(Infrastructure, String.Format(Infrastructure.LanguageManager.GetString(3662), account.Username));
                    form.Text = Infrastructure.LanguageManager.GetString(1448) + " - " + account.ContactPersonFirstName + " " + account.ContactPersonSurname + " (" + account.Username + ")";
                    form.AddControl(banAccountCheckBox);
                    form.AddControl(deleteWithOrdersCheckBox);
                    form.AddControl(doNothingCheckBox);

                    // The wait form is hidden while the modal choice dialog is open and shown
                    // again afterwards.
                    wf.Hide();

                    form.ShowDialog(ParentForm);

                    DialogResult mmResult = form.Result;
                    // The checkbox is read even when the dialog is not confirmed with OK. Example:
                    // cancelling on the first account with the box checked leaves doWithAccount at
                    // DoNothing from the reset in DeleteItem, so every later account with orders
                    // is kept without asking.
                    doTheSameForAll = form.DoTheSameForAll;

                    wf.Show();

                    // Only OK is examined. Any other result, or OK with no radio button checked,
                    // keeps the account.
                    switch (mmResult) {
                        case DialogResult.OK:
                            foreach (Control one in form.ListOfControls) {

                                RadioButton rb = (one as RadioButton);

                                if (rb.Name == "BanAccount" && rb.Checked) {
                                    doWithAccount = DoWithAccountEnum.BanAccount;
                                    // A banned account is kept: Disabled is saved and false is
                                    // returned.
                                    BanAccount(account);
                                    return false;
                                }
                                else if (rb.Name == "DeleteWithOrders" && rb.Checked) {
                                    doWithAccount = DoWithAccountEnum.DeleteWithOrders;
                                    
                                    // The orders are deleted and saved here, before the account
                                    // itself is marked. The account's own save happens later in
                                    // DeleteItem.
                                    DeleteOrdersByAccount(account);
                                    
                                    return true;
                                }
                                else if (rb.Name == "DoNothing" && rb.Checked) {
                                    doWithAccount = DoWithAccountEnum.DoNothing;
                                    return false;
                                }
                            }
                            break;
                    }

                    return false;
                }
                return true;
            } catch (Exception e) {
                Codebooks.ProtocolSender.Instance.LogException(e, this.Infrastructure);
            }
            return false;
        }


        /// <summary>
        /// Marks each order's delivery and invoice addresses and then the order as deleted, and
        /// saves each one at once. The orders module is then refreshed. An exception is logged, and
        /// the orders already saved stay deleted.
        /// </summary>
        private void DeleteOrdersByAccount(BusinessLayer.Account account) {
            try {
                if (account.Orders != null || account.Orders.Count > 0) {
                    foreach (BusinessLayer.Order ord in account.Orders) {
                        if (ord.DeliveryAddress != null) {
                            ord.DeliveryAddress.SignedAsDeleted(false);
                            ord.DeliveryAddress.Save();
                        }

                        if (ord.InvoiceAddress != null) {
                            ord.InvoiceAddress.SignedAsDeleted(false);
                            ord.InvoiceAddress.Save();
                        }
                        ord.SignedAsDeleted(false);
                        ord.Save();
                    }
                    // This refreshes the orders module (InstanceInfo.OrdersModuleGuid), so it
                    // stops showing the removed orders.
                    Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(InstanceInfo.OrdersModuleGuid, "Refresh");//refresh orders
                }
            } catch (Exception e) {
                Codebooks.ProtocolSender.Instance.LogException(e, this.Infrastructure);
            }
        }

        /// <summary>
        /// Sets Disabled and saves with Save(true). A failure is only logged, and CanDeleteItem
        /// still keeps the account.
        /// </summary>
        private void BanAccount(BusinessLayer.Account account) {
            try {
                account.Disabled = true;
                account.Save(true);
            }catch(Exception e)
            {
                Codebooks.ProtocolSender.Instance.LogException(e, this.Infrastructure);
            }
        }

        /// <summary>
        /// The three images are added in a fixed order, and PaintCellBitmap picks among them with
        /// ImageIndex 0, 1 or 2.
        /// </summary>
        public override void PrepareGUI() {
            base.PrepareGUI();

            HeaderText = Infrastructure.LanguageManager.GetString(100);
            ImageList.Images.Add(Quaretix.InShop.Designer.Modules.Properties.Resources.kostka); 
            ImageList.Images.Add(Quaretix.InShop.Designer.Modules.Properties.Resources.user_red); 
            ImageList.Images.Add(Quaretix.InShop.Designer.Modules.Properties.Resources.house);
            
            // Runs after base.PrepareGUI, which is where the toolbar with btnAdd is expected to be
            // set up.
            ChangeAddButtons();
        }

        protected override void UpdateContextMenu() {
            ToolStripMenuItem tswItems;

            try {
                // Everything below is built only while ContextMenuUpdated is false, so repeated
                // calls do not add duplicate items or a second Opening handler.
                if (!ContextMenuUpdated) {
                    base.UpdateContextMenu();

                    // The separator is inserted at position 2, and then printStrip is also
                    // inserted at 2. This pushes the separator to 3, so the separator ends up
                    // below the loyalty submenu.
                    ContextMenuStrip.Items.Insert(2, new ToolStripSeparator());


                    printStrip = new ToolStripMenuItem();
                    printStrip.Image = Properties.Resources.clubcard_gift_16x16;
                    printStrip.Text = Infrastructure.LanguageManager.GetString(3050);
                    (printStrip as ToolStripMenuItem).DropDownDirection = ToolStripDropDownDirection.Right;
                    ContextMenuStrip.Items.Insert(2, printStrip);

                    tswItems = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(3051));
                    tswItems.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    // Each of the four loyalty items runs a handler that collects the selected
                    // accounts and calls the loyalty connector.
                    tswItems.Click += new EventHandler(LoyaltySuspend);
                    tswItems.TextImageRelation = TextImageRelation.ImageBeforeText;
                    (printStrip as ToolStripMenuItem).DropDownItems.Add(tswItems);


                    tswItems = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(3052));
                    tswItems.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    tswItems.Click += new EventHandler(LoyaltyActivate);
                    tswItems.TextImageRelation = TextImageRelation.ImageBeforeText;
                    (printStrip as ToolStripMenuItem).DropDownItems.Add(tswItems);

                    tswItems = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(3053));
                    tswItems.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    tswItems.Click += new EventHandler(LoyaltyMakeDeposits);
                    tswItems.TextImageRelation = TextImageRelation.ImageBeforeText;
                    (printStrip as ToolStripMenuItem).DropDownItems.Add(tswItems);

                    tswItems = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(3054));
                    tswItems.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    tswItems.Click += new EventHandler(LoyaltySetValues);
                    tswItems.TextImageRelation = TextImageRelation.ImageBeforeText;
                    (printStrip as ToolStripMenuItem).DropDownItems.Add(tswItems);

                    // This submenu holds four items. Each writes a fixed number from 0 to 3 into
                    // PointsAccountAccess for the selected accounts.
                    ToolStripMenuItem accountStateMenu = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(3055));
                    accountStateMenu.DropDownDirection = ToolStripDropDownDirection.Right;
                    (printStrip as ToolStripMenuItem).DropDownItems.Add(accountStateMenu);


                    tswItems = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(3056));
                    tswItems.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    tswItems.Click += new EventHandler(SetAccountStateDefault);
                    tswItems.TextImageRelation = TextImageRelation.ImageBeforeText;
                    accountStateMenu.DropDownItems.Add(tswItems);

                    tswItems = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(3057));
                    tswItems.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    tswItems.Click += new EventHandler(SetAccountStateActive);
                    tswItems.TextImageRelation = TextImageRelation.ImageBeforeText;
                    accountStateMenu.DropDownItems.Add(tswItems);

                    tswItems = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(3058));
                    tswItems.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    tswItems.Click += new EventHandler(SetAccountStateDisabled);
                    tswItems.TextImageRelation = TextImageRelation.ImageBeforeText;
                    accountStateMenu.DropDownItems.Add(tswItems);

                    tswItems = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(3059));
                    tswItems.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    tswItems.Click += new EventHandler(SetAccountStateSuspended);
                    tswItems.TextImageRelation = TextImageRelation.ImageBeforeText;
                    accountStateMenu.DropDownItems.Add(tswItems);

                    //account orders
                    tswItems = new ToolStripMenuItem(getText("contextMenu.ShowLastOrder", "Přejít na poslední objednávku"));
                    // ContextMenuStrip_Opening looks this item up by its Name.
                    tswItems.Name = "ctxShowLastOrder";
                    tswItems.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    tswItems.Click += new EventHandler(ShowLastOrder);
                    tswItems.TextImageRelation = TextImageRelation.ImageBeforeText;
                    // Added with Items.Add, so it is the last top-level item, and Find without
                    // child search reaches it.
                    ContextMenuStrip.Items.Add(tswItems);




                    // Subscribed inside the guard, so the handler is attached only once.
                    ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);

                }

            } catch (Exception e) {
                Codebooks.ProtocolSender.Instance.LogException(e, Infrastructure);
            }
        }


        /// <summary>
        /// Enables "last order" only when the loaded summary belongs to the selected account and
        /// that account has orders. Right after a selection change, before the worker finishes, the
        /// IDs differ and the item stays disabled.
        /// </summary>
        void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            ToolStripItem[] menuItems = ContextMenuStrip.Items.Find("ctxShowLastOrder", false);
            if (menuItems != null && menuItems.Length > 0) {
                menuItems[0].Enabled = _ordersSummary != null && ActualAccount != null && _ordersSummary.IDAccount == ActualAccount.IDAccount && ActualAccount.Orders.Count > 0;
            } else {
                //try to find menu item item by foreach
                foreach (ToolStripItem tsi in ContextMenuStrip.Items) {
                    if (tsi.Name == "ctxShowLastOrder")
                        tsi.Enabled = _ordersSummary != null && ActualAccount != null && _ordersSummary.IDAccount == ActualAccount.IDAccount && ActualAccount.Orders.Count > 0;
                }
            }
        }

        void ShowLastOrder(object sender, EventArgs e) {
            // The same summary check as the menu's Opening handler, so a stale summary cannot open
            // an order of another account.
            if (ActualAccount != null && _ordersSummary != null && _ordersSummary.IDAccount == ActualAccount.IDAccount) {
                if (ActualAccount.Orders.Count > 0) {
                    // The order taken is the last element of the Orders list.
                    BusinessLayer.Order order = ActualAccount.Orders[ActualAccount.Orders.Count - 1];

                    //determinate order period according to creation date
                    DateTime firstDayOfThisMonth, firstDayOfThisYear;
                    string periodType;
                    // Subtracting Day - 1 days gives the 1st. On the 15th this adds -14 days.
                    firstDayOfThisMonth = DateTime.Today.AddDays(-DateTime.Today.Day + 1);
                    firstDayOfThisYear = new DateTime(DateTime.Today.Year, 1, 1);
                    periodType = "thismonth";

                    // Each test is strictly greater than. An order created exactly at midnight
                    // today is not "today" and falls to "thismonth", and one created exactly at
                    // midnight on the 1st falls to "lastmonth". Because "lastmonth" is tested
                    // before "thisyear", a January view still reaches December.
                    if (order.CreatedOn > DateTime.Today) periodType = "today";
                    else if (order.CreatedOn > firstDayOfThisMonth) periodType = "thismonth";
                    else if (order.CreatedOn > firstDayOfThisMonth.AddMonths(-1)) periodType = "lastmonth";
                    else if (order.CreatedOn > firstDayOfThisYear) periodType = "thisyear";
                    else if (order.CreatedOn > firstDayOfThisYear.AddYears(-1)) periodType = "lastyear";
                    else {   //use exact month of order creation
                        // For older orders the filter is an explicit range,
                        // "dd.MM.yyyy-dd.MM.yyyy", from the 1st to the last day of the order's
                        // month. The first day plus one month minus one day gives the 30th for a
                        // 30-day month.
                        firstDayOfThisMonth = order.CreatedOn.AddDays(-order.CreatedOn.Day + 1);
                        periodType = firstDayOfThisMonth.ToString("dd.MM.yyyy") + "-" + firstDayOfThisMonth.AddMonths(1).AddDays(-1).ToString("dd.MM.yyyy");
                    }

                    // Asks the content panel to open the orders tree item with a command string.
                    // It starts the temporary date filters, sets the period chosen above and
                    // selects the order by IDOrder.
                    InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(
                    "ContentPanel", "ShowTreeItem", 
                        InstanceInfo.OrdersModuleGuid,
                        InstanceInfo.OrdersTreeItemID,
                        "starttempfilters:date;settempdatefilter:" + periodType + ";selectitem:" + order.IDOrder
                    );

                }
            }    
        }

        /// <summary>
        /// Asks once for all selected rows, then writes 0 to PointsAccountAccess and saves each
        /// account in turn. A failing Save is not caught here, and the accounts saved before it
        /// keep the new value.
        /// </summary>
        void SetAccountStateDefault(object sender, EventArgs e) {
            if (DataGrid.SelectedRows.Count > 0)
                if (MessageBox.Show(Infrastructure.LanguageManager.GetString(3061), Infrastructure.LanguageManager.GetString(3060), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    foreach (DataGridViewRow selectedRow in DataGrid.SelectedRows) {
                        BusinessLayer.Account account = (BusinessLayer.Account)GetItemFromCollection(selectedRow.Index);
                        account.PointsAccountAccess = 0;
                        account.Save();
                    }
                    
                }
        }


        /// <summary>
        /// Same flow as SetAccountStateDefault, with its own question text, writing 1.
        /// </summary>
        void SetAccountStateActive(object sender, EventArgs e) {
            
            if (DataGrid.SelectedRows.Count > 0)
                if (MessageBox.Show(Infrastructure.LanguageManager.GetString(3062), Infrastructure.LanguageManager.GetString(3060), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    foreach (DataGridViewRow selectedRow in DataGrid.SelectedRows) {
                        BusinessLayer.Account account = (BusinessLayer.Account)GetItemFromCollection(selectedRow.Index);
                        account.PointsAccountAccess = 1;
                        account.Save();
                    }

                }
        }

        /// <summary>
        /// Same flow, writing 2.
        /// </summary>
        void SetAccountStateSuspended(object sender, EventArgs e) {
            
            if (DataGrid.SelectedRows.Count > 0)
                if (MessageBox.Show(Infrastructure.LanguageManager.GetString(3063), Infrastructure.LanguageManager.GetString(3060), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    foreach (DataGridViewRow selectedRow in DataGrid.SelectedRows) {
                        BusinessLayer.Account account = (BusinessLayer.Account)GetItemFromCollection(selectedRow.Index);
                        account.PointsAccountAccess = 2;
                        account.Save();
                    }

                }
        }

        /// <summary>
        /// Same flow, writing 3.
        /// </summary>
        void SetAccountStateDisabled(object sender, EventArgs e) {
            if (DataGrid.SelectedRows.Count > 0)
                if (MessageBox.Show(Infrastructure.LanguageManager.GetString(3064), Infrastructure.LanguageManager.GetString(3060), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    foreach (DataGridViewRow selectedRow in DataGrid.SelectedRows) {
                        BusinessLayer.Account account = (BusinessLayer.Account)GetItemFromCollection(selectedRow.Index);
                        account.PointsAccountAccess = 3;
                        account.Save();
                    }

                }
        }

        /// <summary>
        /// The connector uses the shop's LoyaltyService.asmx URL and the ServerUser and
        /// ServerPassword values from the configuration section "Shop.Connection." followed by the
        /// warehouse index. The selected accounts are sent by UniqueID in one call, together with a
        /// fixed note text.
        /// </summary>
        void LoyaltyActivate(object sender, EventArgs e) {
            if (DataGrid.SelectedRows.Count > 0) {
                Loyalty.LoyaltyConnector loyaltyConnector = new Loyalty.LoyaltyConnector(
                        Infrastructure.ShopInfo.getWebServiceUrl("LoyaltyService.asmx"),
                        Infrastructure.ConfigManager.ReadValue("Shop.Connection." + Infrastructure.WarehouseIndex, "ServerUser"),
                        Infrastructure.ConfigManager.ReadValue("Shop.Connection." + Infrastructure.WarehouseIndex, "ServerPassword"));



                List<string> accounts = new List<string>();
                foreach (DataGridViewRow selectedRow in DataGrid.SelectedRows) {
                    accounts.Add(((BusinessLayer.Account)GetItemFromCollection(selectedRow.Index)).UniqueID);
                }
                
                LoyaltyConnector.LoyaltyService.LoyaltyRequestResult[] loyaltyResult = loyaltyConnector.resumeAccounts(accounts.ToArray(), "Hromadně aktivováno");

                
            }

        }
        

        /// <summary>
        /// Builds the connector and the UniqueID list like LoyaltyActivate, but calls
        /// suspendAccounts with its own note text.
        /// </summary>
        void LoyaltySuspend(object sender, EventArgs e) {
            
            if (DataGrid.SelectedRows.Count > 0) {
                Loyalty.LoyaltyConnector loyaltyConnector = new Loyalty.LoyaltyConnector(
                    Infrastructure.ShopInfo.getWebServiceUrl("LoyaltyService.asmx"),
                    Infrastructure.ConfigManager.ReadValue("Shop.Connection." + Infrastructure.WarehouseIndex, "ServerUser"),
                    Infrastructure.ConfigManager.ReadValue("Shop.Connection." + Infrastructure.WarehouseIndex, "ServerPassword"));



                List<string> accounts = new List<string>();
                foreach (DataGridViewRow selectedRow in DataGrid.SelectedRows) {
                    accounts.Add(((BusinessLayer.Account)GetItemFromCollection(selectedRow.Index)).UniqueID);
                }

                LoyaltyConnector.LoyaltyService.LoyaltyRequestResult[] loyaltyResult = loyaltyConnector.suspendAccounts(accounts.ToArray(), "Hromadně suspendováno");


                
            }
        }
        /// <summary>
        /// The same connector and UniqueID list are passed to a modal makeDeposits dialog, which
        /// does the rest.
        /// </summary>
        void LoyaltyMakeDeposits(object sender, EventArgs e) {
        
            if (DataGrid.SelectedRows.Count > 0) {
                Loyalty.LoyaltyConnector loyaltyConnector = new Loyalty.LoyaltyConnector(
                    Infrastructure.ShopInfo.getWebServiceUrl("LoyaltyService.asmx"),
                    Infrastructure.ConfigManager.ReadValue("Shop.Connection." + Infrastructure.WarehouseIndex, "ServerUser"),
                    Infrastructure.ConfigManager.ReadValue("Shop.Connection." + Infrastructure.WarehouseIndex, "ServerPassword"));



                List<string> accounts = new List<string>();
                foreach (DataGridViewRow selectedRow in DataGrid.SelectedRows) {
                    accounts.Add(((BusinessLayer.Account)GetItemFromCollection(selectedRow.Index)).UniqueID);
                }
                makeDeposits newDialog = new makeDeposits(accounts.ToArray(), loyaltyConnector);
                newDialog.ShowDialog();

                
            }
        }

        /// <summary>
        /// The same connector and UniqueID list are passed to a modal setValues dialog.
        /// </summary>
        void LoyaltySetValues(object sender, EventArgs e) {

            if (DataGrid.SelectedRows.Count > 0) {
                Loyalty.LoyaltyConnector loyaltyConnector = new Loyalty.LoyaltyConnector(
                    Infrastructure.ShopInfo.getWebServiceUrl("LoyaltyService.asmx"),
                    Infrastructure.ConfigManager.ReadValue("Shop.Connection." + Infrastructure.WarehouseIndex, "ServerUser"),
                    Infrastructure.ConfigManager.ReadValue("Shop.Connection." + Infrastructure.WarehouseIndex, "ServerPassword"));

                

                List<string> accounts = new List<string>();
                foreach (DataGridViewRow selectedRow in DataGrid.SelectedRows) {
                    accounts.Add(((BusinessLayer.Account)GetItemFromCollection(selectedRow.Index)).UniqueID);
                    }
                setValues newDialog = new setValues(accounts.ToArray(), loyaltyConnector);
                newDialog.ShowDialog();
               
                
            }

        }


        /// <summary>
        /// change add button to dropdown button add with select add new account relation to existing firm
        /// </summary>
        protected virtual void ChangeAddButtons() {
            // Replaces the plain btnAdd with a drop-down that offers a person (Tag 1) or a firm
            // (Tag 2), and keeps btnAdd's image. A second call finds btnAdd already gone and
            // btnAddCombo already present, so it changes nothing.
            int lastIndex = ToolStrip.Items.IndexOfKey("btnAdd");
            ToolStripItem btnAdd = null;

            if (lastIndex > -1) {
                btnAdd = ToolStrip.Items[lastIndex];
                ToolStrip.Items.RemoveByKey("btnAdd");
            }

            if (ToolStrip.Items.IndexOfKey("btnAddCombo") == -1) {
                ToolStripDropDownButton btnAddCombo = new ToolStripDropDownButton();
                btnAddCombo.Text = Infrastructure.LanguageManager.GetString(228);
                if (btnAdd != null) btnAddCombo.Image = btnAdd.Image;
                btnAddCombo.Name = "btnAddCombo";

                ToolStripMenuItem miAddPerson = new ToolStripMenuItem();
                miAddPerson.Text = Infrastructure.LanguageManager.GetString(229);
                miAddPerson.Tag = 1;

                miAddPerson.Click += new EventHandler(AddButtonClick);
                btnAddCombo.DropDownItems.Add(miAddPerson);

                ToolStripMenuItem miAddFirm = new ToolStripMenuItem();
                miAddFirm.Text = Infrastructure.LanguageManager.GetString(230);
                miAddFirm.Tag = 2;
                miAddFirm.Click += new EventHandler(AddButtonClick);
                btnAddCombo.DropDownItems.Add(miAddFirm);

                // Inserted at position 1, next to the first toolbar item.
                ToolStrip.Items.Insert(1, btnAddCombo);
            }
        }

        private void AddButtonClick(object sender, EventArgs e) {
            // Tag holds a boxed int. The value 2 means a firm, and any other value means a person.
            if ((int)((ToolStripItem)sender).Tag == 2)
                creatingNewFirm = true;
            else
                creatingNewFirm = false;

            AddItem();
        }

        public override void SetCollectionParameters(SortedCollection collection) {
            // Account-group collections are left as they are. Any other collection is cast to
            // AccountCollection and filtered by role, and by built-in flag only when ShowBuiltIn
            // has a value.
            if (!(collection.BasicCollection is BusinessLayer.AccountInAccountGroupCollectionForAccountGroup)) {
                ((BusinessLayer.AccountCollection)collection.BasicCollection).IDRole = activeEnumRole;
                if (_ShowBuiltIn.HasValue)
                    ((BusinessLayer.AccountCollection)collection.BasicCollection).AccountBuiltIn = _ShowBuiltIn;
            }
        }

        /// <summary>
        /// Each call loads a new account collection and wraps it for sorting. Local sorting is
        /// switched off while paging is active.
        /// </summary>
        public override void PrepareData() {
            
                BusinessLayer.AccountCollection accounts = InstanceInfo.Infrastructure.BusinessCore.GetAccountCollection();

                SortedCollection sortedAccounts = new SortedCollection(accounts);
                if (IsPagingActive)
                    sortedAccounts.SortingEnabled = false;

                DataCollection = sortedAccounts;

                

                // With no accounts, both detail controls are hidden, because no row selection will
                // update them.
                if (accounts.Count == 0) {
                    if (firmDetailControl != null)
                        firmDetailControl.Visible = false;

                    if (personDetailControl != null)
                        personDetailControl.Visible = false;
                }

                FilterToolbarControl.ViewSortedButtonVisible = false;


        }

        public BusinessLayer.EnumRole ActiveEnumRole {
            get { return activeEnumRole; }
            set {
                // Assigning the current role again does nothing. A different role reloads the data
                // immediately.
                if (activeEnumRole != value) {
                    activeEnumRole = value;
                    PrepareData();
                }
            }
        }


        /// <summary>
        /// Unlike ActiveEnumRole, setting this does not reload. It takes effect the next time
        /// SetCollectionParameters runs.
        /// </summary>
        public bool? ShowBuiltIn {
            get { return _ShowBuiltIn; }
            set { _ShowBuiltIn = value; }
        }


        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e) {
            base.PaintCellBitmap(sender, e);

            // Only the column displayed first gets an icon. It is 0 for an account without a
            // subject, 1 for a subject without a firm, and 2 for a firm.
            if (DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].DisplayIndex == 0) {
                BusinessLayer.Account account = (BusinessLayer.Account)GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex);

                if (account == null)
                    return;

                if (account.Subject == null)
                    e.ImageIndex = 0;
                else {
                    if (account.Subject.Firm == null)
                        e.ImageIndex = 1;
                    else
                        e.ImageIndex = 2;
                }
            }
        }

        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
            BusinessLayer.Account account = (BusinessLayer.Account)GetItemFromCollection(e.RowIndex);

            string columnName = DataGrid.GridDefinition.Columns[e.ColumnIndex].Name;


            // CompareTo is case-sensitive, so the column name must be exactly "subjectstreet". The
            // same holds for the other two names.
            if (columnName.CompareTo("subjectstreet") == 0) {
                if (account.Subject != null && account.Subject.ContactAddress != null)
                    e.Value = account.Subject.ContactAddress.GetFormatAddress(BusinessLayer.Address.FormatAddressType.STREETADDRESS);
            }
            else if (columnName.CompareTo("subjectcity") == 0) {
                if (account.Subject != null && account.Subject.ContactAddress != null)
                    e.Value = account.Subject.ContactAddress.GetFormatAddress(BusinessLayer.Address.FormatAddressType.CITYADDRESS);
            }
            else if (columnName.CompareTo("lastaccess") == 0) {
                // Shown as the long date and long time of the current culture, separated by a
                // comma.
                e.Value = string.Format("{0}, {1}", account.LastAccess.ToLongDateString(), account.LastAccess.ToLongTimeString());
            }
            else {
                // All other columns get the default value from the base class.
                base.CellValueNeeded(sender, e);
            }

            //to avoid image before value in cell
            if (DataGrid.Columns[e.ColumnIndex].DisplayIndex == 0)
                e.Value = "        " + e.Value;
        }

        public override string ModalWindowCaption {
            get {
                if (Infrastructure != null)
                    return Infrastructure.LanguageManager.GetString(2356);
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// The wait cursor is restored in finally even if building the detail fails.
        /// </summary>
        public override void GridSelectionChanged() {

            Cursor.Current = Cursors.WaitCursor;
            try {
                ShowAccountDetail();
            } finally {
                Cursor.Current = Cursors.Default;
            }
        }

        private void ShowAccountDetail() {

            // Only the first selected row is shown. With no selection the detail panel and the
            // timer are left as they are.
            if (DataGrid.SelectedRows.Count > 0) {
                BusinessLayer.Account account = (BusinessLayer.Account)GetItemFromCollection(DataGrid.SelectedRows[0].Index);

                if (account == null)
                    return;

                // A person detail is used when there is no subject or the subject has no firm.
                // Otherwise the firm detail is used.
                if ((account.Subject == null) || (account.Subject.Firm == null)) {
                    ShowPersonDetail(account);
                }
                else
                    ShowFirmDetail(account);

                // Turning the timer off and on restarts its countdown. Fast changes of selection
                // end in a single tick and one worker run, for the row selected last. If the
                // worker is still busy at that tick, no new run starts, and the ID checks then
                // ignore the older summary.
                timShowOrders.Enabled = false;
                timShowOrders.Enabled = true;
            }
        }

        /// <summary>
        /// vrací právě vybraný profil v GridView
        /// </summary>
        public BusinessLayer.Account ActualAccount {
            // Read from the grid on every access and not cached. It returns null when no row is
            // selected.
            get {
                if (this.DataGrid.SelectedRows.Count > 0) {
                    return (BusinessLayer.Account)GetItemFromCollection(DataGrid.SelectedRows[0].Index);
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// The control is created and docked into DetailClientArea on first use. Later calls only
        /// refresh its content and visibility.
        /// </summary>
        private void ShowPersonDetail(BusinessLayer.Account account) {
            if (personDetailControl == null) {
                personDetailControl = new PersonDetail();
                DetailClientArea.Controls.Add(personDetailControl);
                personDetailControl.Dock = DockStyle.Fill;
            }

            personDetailControl.ShowAccountInfo(account);
            personDetailControl.Visible = true;

            if (firmDetailControl != null)
                firmDetailControl.Visible = false;
        }

        /// <summary>
        /// The firm version of ShowPersonDetail. It hides the person control instead.
        /// </summary>
        private void ShowFirmDetail(BusinessLayer.Account account) {
            if (firmDetailControl == null) {
                firmDetailControl = new FirmDetail();
                DetailClientArea.Controls.Add(firmDetailControl);
                firmDetailControl.Dock = DockStyle.Fill;
            }

            firmDetailControl.ShowFirmInfo(account);
            firmDetailControl.Visible = true;

            if (personDetailControl != null)
                personDetailControl.Visible = false;
        }


        #region IPrint interface

        /// <summary>
        /// Return true if module support printing of codebook
        /// </summary>
        public bool SupportPrinting {
            get { return true; }
        }
        public List<Quaretix.InShop.Designer.Modules.PrinterTemplate> GetPrintTemplates() {
            List<PrinterTemplate> result = new List<PrinterTemplate>();

            // Two templates are offered: "AccountList" and "AccountListLabel". Both take their
            // display texts from the language manager.
            result.Add(new PrinterTemplate("AccountList", InstanceInfo.Infrastructure.LanguageManager.GetString(1781), null, InstanceInfo.Infrastructure.LanguageManager.GetString(1782), InstanceInfo.Infrastructure.LanguageManager.GetString(1780)));
            result.Add(new PrinterTemplate("AccountListLabel", InstanceInfo.Infrastructure.LanguageManager.GetString(1796), null, InstanceInfo.Infrastructure.LanguageManager.GetString(1782), InstanceInfo.Infrastructure.LanguageManager.GetString(1797)));

            return result;
        }

        public Type PrintCollectionType {
            get { return typeof(BusinessLayer.AccountCollection); }
        }

        public UserControl GetPrintSettingsControl(PrinterTemplate selectedTemplate) {
            // The name is compared without regard to case. Only the label template has a settings
            // control, and every other template gets null.
            if (String.Compare(selectedTemplate.Name, "AccountListLabel", true) == 0)
                return new AccountsPrintSettingsControl(Infrastructure);
            else
                return null;
        }

        #endregion

        /// <summary>
        /// Action taken for an account that has orders. CanDeleteItem stores it in doWithAccount so
        /// it can be replayed when "the same for all" is checked.
        /// </summary>
        private enum DoWithAccountEnum { DoNothing, BanAccount, DeleteWithOrders }
    }
}
