/*
 * Keeps the editing state of one category in the master edit form: the item being edited, the
 * flags that track unsaved changes, and the account and group discounts read for it or removed
 * from its grids. When another category is shown, IndexChanged drops the cached discounts and
 * images and calls UpdateGUIData with events muted, so filling the controls does not count as an
 * edit. User edits then go through DataChanged, which marks the data changed and tells the master
 * form. SaveDiscounts writes the role and guest discounts and applies the grid deletions gathered
 * since the last save, while the keyword, SEO and picture handlers write straight into the
 * category or its selected language's attributes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.UrlReferences;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class CategoriesCodebookEdit : UserControl, IMasterEditControl
    {
        /// <summary>
        /// The category being edited; most code here casts it to Level, so it must hold a Level
        /// whenever those paths run.
        /// </summary>
        private BaseBusinessObject actualItem;
        private DesignerInfrastructure infrastructure;
        private InterModuleMethodInvoker invoker;
        private IMasterEditForm masterEditForm;
        private EditorModes editorMode;
        /// <summary>
        /// Set by DataChanged and reset at the end of IndexChanged, after the controls are
        /// refilled.
        /// </summary>
        private bool dataChanged = false;
        /// <summary>
        /// While true, DataChanged and SEOTextChanged ignore control events; IndexChanged sets it
        /// around UpdateGUIData inside try/finally, so an exception during the refill does not
        /// leave events muted.
        /// </summary>
        private bool disableEvents = false;

        private SQLFileSystem sqlFileSystem;
        /// <summary>
        /// -1 means no images are recorded as loaded; IndexChanged resets it to this value whenever
        /// another category is shown.
        /// </summary>
        private int lastLoadedImagesID = -1;
        private LevelUrlControl urlReferenceControl;

        private Role customerRole;
        private Account guestAccount;
        /// <summary>
        /// Both discounts stay null until one exists for the category; SaveDiscounts creates one
        /// only when its box holds a non-zero value.
        /// </summary>
        private Discount customerRoleDiscount;
        private Discount guestDiscount;
        /// <summary>
        /// Rows of the account discount grid, read by index in CellValueNeeded, so the order of
        /// this list must match the grid rows.
        /// </summary>
        private List<Account> accountDiscounts = new List<Account>();
        /// <summary>
        /// Accounts whose rows were deleted from the grid; the next SaveDiscounts removes their
        /// discount for the category and then clears this list.
        /// </summary>
        private List<Account> accountDiscountsDeleted = new List<Account>();
        /// <summary>
        /// Same pairing as the account lists, for the account group grid.
        /// </summary>
        private List<AccountGroup> accountGroupDiscounts = new List<AccountGroup>();
        private List<AccountGroup> accountGroupDiscountsDeleted = new List<AccountGroup>();

        private FileLog _fileLog = null;
        private List<Guid> _insertedFiles = null;
        private List<KeyValuePair<int, string>> _prevDescriptionImages;
        private List<KeyValuePair<int, string>> _prevEnhDescriptionImages;
        /// <summary>
        /// Closed by BeforeMasterFormClosing when it has been set.
        /// </summary>
        private PKPopup _popup;
        private string _backupExternalPath;

        /// <summary>
        /// The infrastructure and invoker are taken from InstanceInfo, so they must be set before
        /// this control is made; localization runs after InitializeComponent has created the
        /// controls. With the keyword box empty and nothing selected, UpdateKeywordButtons starts
        /// both keyword buttons disabled.
        /// </summary>
        public CategoriesCodebookEdit()
        {
            InitializeComponent();
            infrastructure = InstanceInfo.Infrastructure;
            invoker = InstanceInfo.Invoker;
            sqlFileSystem = new SQLFileSystem(infrastructure.DbEngine);
            ownfields.Infrastructure = infrastructure;
            infrastructure.LanguageManager.LocalizeControl(this);
            UpdateKeywordButtons();
        }

        /// <summary>
        /// The tree of the categories module the editor was opened from.
        /// </summary>
        private AVCategoryTreeView categoryTreeView
        {
            get
            {
                // Null when no master form is attached or its codebook is not a
                // CategoriesCodebook, so callers must handle null.
                CategoriesCodebook codebook = masterEditForm == null ? null : masterEditForm.objCodebook as CategoriesCodebook;
                return codebook == null ? null : codebook.CategoryTreeView;
            }
        }

        #region IMasterEditControl Members

        public string CurrentWindowText
        {
            get
            {
                // With a blank name only the localized caption is returned; with the name "Shoes"
                // the name and caption are both passed through the form's TaskBarTextFormat.
                string text = infrastructure.LanguageManager.GetString(editorMode == EditorModes.Edit ? "CategoriesCodebookEdit.EditCaption" : "CategoriesCodebookEdit.NewCaption");
                if (leCategoryName.Text.Trim() != string.Empty)
                    text = string.Format(masterEditForm.TaskBarTextFormat, leCategoryName.Text, text);
                return text;
            }
        }

        /// <summary>
        /// Every item is accepted unchanged; nothing here vetoes or replaces the item being
        /// switched to.
        /// </summary>
        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            return item;
        }

        /// <summary>
        /// Another category is shown: what was read for the previous one is dropped.
        /// </summary>
        public void IndexChanged()
        {
            // The values cached for the previous category are cleared before UpdateGUIData runs
            // for the new one.
            lastLoadedImagesID = -1;
            customerRoleDiscount = null;
            guestDiscount = null;
            _prevDescriptionImages = null;
            _prevEnhDescriptionImages = null;
            disableEvents = true;
            try
            {
                UpdateGUIData();
            }
            finally
            {
                disableEvents = false;
            }
            // The newly shown category starts with no unsaved changes.
            dataChanged = false;
        }

        public void DataChanged()
        {
            // Events raised while the controls are being filled are not user edits.
            if (disableEvents)
                return;
            dataChanged = true;
            // The master form is told only when one is attached.
            if (masterEditForm != null)
                masterEditForm.DataChanged();
        }

        /// <summary>
        /// Nothing in this editor reacts to a change of the active language.
        /// </summary>
        public void ActiveLanguageChanged()
        {
        }

        /// <summary>
        /// Nothing in this editor reacts to a change of the default currency.
        /// </summary>
        public void DefaultCurrencyChanged()
        {
        }

        public void BeforeMasterFormClosing()
        {
            if (_popup != null)
                _popup.Close();
        }

        /// <summary>
        /// Images inserted into the descriptions of a category that was not saved are removed.
        /// </summary>
        public void MasterFormClosing()
        {
            removeInsertedFiles();
        }

        #endregion

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            DataChanged();
        }

        /// <summary>
        /// The language's attributes are added to the category, the tabs are rebuilt from the
        /// category's attribute list and the new language is selected before UpdateGUIData, so the
        /// refill shows that language.
        /// </summary>
        private void AddLangAttrs(Language language)
        {
            ((Level)actualItem).AddNewLanguageAttrs(language);
            tbLangAttrs.RefreshLanguages(((Level)actualItem).LevelLangAttrs);
            tbLangAttrs.SelectLanguage(language.IDLanguage);
            UpdateGUIData();
        }

        /// <summary>
        /// Texts of languages that no longer exist are removed from the category.
        /// </summary>
        private void DeleteDeletedLanguages()
        {
            LanguageCollection languages = infrastructure.BusinessCore.GetLanguages();
            LevelLangAttrsCollection attrs = ((Level)actualItem).LevelLangAttrs;
            bool removed = false;
            // Walks backwards so that removing index i does not shift entries not yet checked.
            // Example: attributes for languages 1, 2 and 3 with only 1 and 3 existing: i=2 keeps
            // 3, i=1 removes 2, i=0 keeps 1.
            for (int i = attrs.Count - 1; i >= 0; i--)
            {
                bool exists = false;
                for (int j = 0; j < languages.Count && !exists; j++)
                    exists = languages[j].IDLanguage == attrs[i].Language.IDLanguage;
                if (!exists)
                {
                    attrs.Remove(i);
                    removed = true;
                }
            }
            // The tabs are rebuilt only when something was removed.
            if (removed)
                tbLangAttrs.RefreshLanguages(attrs);
        }

        private void fillPropertyKinds()
        {
            // Adds only the enum values for which getKindIndex gives -1.
            foreach (EnumPropertyKind kind in Enum.GetValues(typeof(EnumPropertyKind)))
                if (getKindIndex((short)kind) == -1)
                    clPropertyKinds.Items.Add(kind);
        }

        private void LoadUrlReferenceControl()
        {
            // The control is made again only for another category, so switching languages keeps
            // its changes.
            if (urlReferenceControl != null && urlReferenceControl.ISObjectBase == actualItem)
                return;
            // The previous control is removed from the page and disposed before the new one is
            // added, so only one sits on the page.
            if (urlReferenceControl != null)
            {
                tpUrlReference.Controls.Remove(urlReferenceControl);
                urlReferenceControl.Dispose();
            }
            urlReferenceControl = new LevelUrlControl(infrastructure, ActualItemObject);
            urlReferenceControl.Dock = DockStyle.Fill;
            tpUrlReference.Controls.Add(urlReferenceControl);
        }

        /// <summary>
        /// Writes the discounts of the customer role and of the guest for the category, and drops
        /// the account and group discounts removed from the grids.
        /// </summary>
        private void SaveDiscounts()
        {
            // A discount record is created only for a non-zero value, but an existing one is
            // updated even to zero. Example: no record and 0 skips the block; an existing record
            // and 0 stores 0.
            if (customerRoleDiscount != null || ceDiscount.Value != 0)
            {
                if (customerRoleDiscount == null)
                    customerRoleDiscount = customerRole.RightsHolder.AddSpecialDiscountForLevel((Level)actualItem);
                customerRoleDiscount.Value = ceDiscount.Value;
                customerRole.RightsHolder.Save(false);
            }
            if (guestDiscount != null || ceGuestDiscount.Value != 0)
            {
                if (guestDiscount == null)
                    guestDiscount = CreateGuestDiscount();
                guestDiscount.Value = ceGuestDiscount.Value;
                guestAccount.RightsHolder.Save(false);
            }
            // Discounts of rows deleted from the grids are removed and saved per holder; the lists
            // are then cleared so a later save does not repeat them.
            foreach (Account account in accountDiscountsDeleted)
            {
                account.RightsHolder.RemoveSpecialDiscountForLevel((Level)actualItem);
                account.RightsHolder.Save(false);
            }
            accountDiscountsDeleted.Clear();
            foreach (AccountGroup group in accountGroupDiscountsDeleted)
            {
                group.RightsHolder.RemoveSpecialDiscountForLevel((Level)actualItem);
                group.RightsHolder.Save(false);
            }
            accountGroupDiscountsDeleted.Clear();
        }

        /// <summary>
        /// Virtual-mode grid: column 0 shows the username, and any other column shows the account's
        /// discount for this category.
        /// </summary>
        private void dgAccountDiscount_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            Account account = accountDiscounts[e.RowIndex];
            e.Value = e.ColumnIndex == 0 ? (object)account.Username : discountValue(account.RightsHolder);
        }

        private void dgAccountGroupDiscount_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            AccountGroup group = accountGroupDiscounts[e.RowIndex];
            e.Value = e.ColumnIndex == 0 ? (object)group.Name : discountValue(group.RightsHolder);
        }

        private object discountValue(RightsHolder rightsHolder)
        {
            // Null when the holder has no special discount for this category, which leaves the
            // cell empty.
            Discount discount = rightsHolder.GetSpecialDiscountForLevel((Level)actualItem);
            return discount == null ? null : (object)discount.Value;
        }

        private void dgAccountDiscount_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // The account is queued for removal before it leaves the list; both steps use the
            // deleted row's index, which keeps the list in step with the grid rows.
            accountDiscountsDeleted.Add(accountDiscounts[e.Row.Index]);
            accountDiscounts.RemoveAt(e.Row.Index);
            DataChanged();
        }

        private void dgAccountGroupDiscount_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            accountGroupDiscountsDeleted.Add(accountGroupDiscounts[e.Row.Index]);
            accountGroupDiscounts.RemoveAt(e.Row.Index);
            DataChanged();
        }

        #region Keywords

        private string GetKeywords()
        {
            // Example: the items "red" and "blue" give "red,blue"; an empty list gives an empty
            // string.
            string[] keywords = new string[lbKeyWords.Items.Count];
            lbKeyWords.Items.CopyTo(keywords, 0);
            return string.Join(",", keywords);
        }

        private void UpdateKeywordButtons()
        {
            string keyword = tbKeyWord.Text.Trim();
            // Add is enabled only for a non-blank trimmed keyword that is not already listed.
            // Example: " red " while "red" is listed leaves Add disabled.
            btnAddKeyWord.Enabled = keyword != string.Empty && !lbKeyWords.Items.Contains(keyword);
            btnDeleteKeyWord.Enabled = lbKeyWords.SelectedIndex != -1;
        }

        private void tbKeyWord_TextChanged(object sender, EventArgs e)
        {
            UpdateKeywordButtons();
        }

        private void lbKeyWords_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateKeywordButtons();
        }

        private void btnAddKeyWord_Click(object sender, EventArgs e)
        {
            // A comma would split the keyword when it is stored.
            lbKeyWords.Items.Add(tbKeyWord.Text.Trim().Replace(",", " "));
            // Clearing the box raises tbKeyWord_TextChanged, which disables Add again.
            tbKeyWord.Text = string.Empty;
            UpdateLanguageAttributeValues();
            DataChanged();
        }

        private void btnDeleteKeyWord_Click(object sender, EventArgs e)
        {
            // Delete is enabled only while an item is selected, so SelectedIndex is not -1 here.
            lbKeyWords.Items.RemoveAt(lbKeyWords.SelectedIndex);
            UpdateKeywordButtons();
            UpdateLanguageAttributeValues();
            DataChanged();
        }

        #endregion

        #region SEO

        private void SEOCheckBoxChanged(object sender, EventArgs e)
        {
            // Each text box is enabled to follow its check box.
            tbFriendlyName.Enabled = chbFriendlyNameEnabled.Checked;
            tbTitle.Enabled = chbTitleEnabled.Checked;
            // An unchecked value is not used, so it is cleared.
            if (!chbFriendlyNameEnabled.Checked)
                tbFriendlyName.Text = string.Empty;
            if (!chbTitleEnabled.Checked)
                tbTitle.Text = string.Empty;
        }

        private void SEOTextChanged(object sender, EventArgs e)
        {
            // Ignored while the controls are being filled or when no category is loaded.
            if (disableEvents || actualItem == null)
                return;
            LevelLangAttrs lla = (LevelLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LevelLangAttrs, tbLangAttrs.GetSelectedLanguageID());
            if (lla == null)
                return;
            // Only the edited value is written: while another language is being shown, the other
            // boxes still hold the previous language's values.
            TextBox textBox = (TextBox)sender;
            // Reads the stored value matching the sender; any sender other than the three named
            // boxes is treated as the page description box.
            string value = sender == tbFriendlyName ? lla.FriendlyName : sender == tbTitle ? lla.Title : sender == tbOldUrl ? lla.OldUrl : lla.PageDescription;
            // Text equal to the stored value is neither written nor counted as a change, for
            // example when a refill sets the same value.
            if (value == textBox.Text)
                return;
            if (sender == tbFriendlyName)
                lla.FriendlyName = textBox.Text;
            else if (sender == tbTitle)
                lla.Title = textBox.Text;
            else if (sender == tbOldUrl)
                lla.OldUrl = textBox.Text;
            else
                lla.PageDescription = textBox.Text;
            DataChanged();
        }

        #endregion

        #region Pictures

        private void btnDeleteThumbnail_Click(object sender, EventArgs e)
        {
            // The file is deleted before the IDs are cleared because deleteFile needs the ID; an
            // empty ID skips the delete.
            deleteFile(ActualItemObject.IDThumbnail);
            ActualItemObject.IDThumbnail = string.Empty;
            ActualItemObject.Thumbnail = string.Empty;
            ShowImagesInListBox();
            DataChanged();
        }

        private void btnDeleteBigPicture_Click(object sender, EventArgs e)
        {
            deleteFile(ActualItemObject.IDPicture);
            ActualItemObject.IDPicture = string.Empty;
            ActualItemObject.Picture = string.Empty;
            ShowImagesInListBox();
            DataChanged();
        }

        private void btnDeletePicture_Click(object sender, EventArgs e)
        {
            // Clears the thumbnail, the big picture and the selected language's banner in turn,
            // and each step raises DataChanged.
            btnDeleteThumbnail_Click(sender, e);
            btnDeleteBigPicture_Click(sender, e);
            btnDeleteBanner_Click(sender, e);
        }

        private void btnDeleteBanner_Click(object sender, EventArgs e)
        {
            LevelLangAttrs lla = (LevelLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LevelLangAttrs, tbLangAttrs.GetSelectedLanguageID());
            // Nothing is deleted when the selected language has no attributes on the category.
            if (lla == null)
                return;
            deleteFile(lla.IDBanner);
            lla.IDBanner = string.Empty;
            lla.Banner = string.Empty;
            ShowBanner();
            DataChanged();
        }

        /// <summary>
        /// The file is removed from the database when the category is saved.
        /// </summary>
        private void deleteFile(string fileID)
        {
            // A null or empty ID means there is no file, so nothing is deleted.
            if (!string.IsNullOrEmpty(fileID))
                sqlFileSystem.DeleteFile(fileID);
        }

        #endregion
    }
}
