/*
 * Edits one catalogue category (a Level) and moves its data between the business object and the
 * controls in both directions. UpdateGUIData fills the controls from the category's flags, the
 * selected language's attributes, the search-engine fields, the images, banner, property kinds and
 * discounts, while UpdateObject validates the controls, writes them back and saves the item, its
 * discounts, files and URL references. All members share the actualItem field, which is cast to
 * Level throughout, together with the dataChanged flag and the cached discount and account fields.
 * Choosing another language tab calls UpdateGUIData again, so the values for the current language
 * must first be stored through UpdateLanguageAttributeValues, as the add-language handler does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Designer.UrlReferences;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class CategoriesCodebookEdit : UserControl, IMasterEditControl
    {
        private void UpdateGUIData()
        {
            // With no item loaded nothing is refreshed, and the controls keep whatever they showed
            // before.
            if (actualItem!=null)
            {
                cbHidden.Checked = ((Level)actualItem).Hidden;
                cbSaleForbidden.Checked = ((Level)actualItem).SaleForbidden;
                if (((Level)actualItem).LevelLangAttrs != null)
                    tbLangAttrs.RefreshLanguages(((Level)actualItem).LevelLangAttrs);
                // A selected ID of -1 means no language tab is active, so the infrastructure's
                // active language is passed to AddLangAttrs in place of filling the
                // language-dependent controls.
                if (tbLangAttrs.GetSelectedLanguageID() == -1)
                    AddLangAttrs(infrastructure.ActiveLanguage);
                else
                {
                    leCategoryName.Enabled = true;
                    // GetLanguageAttribute can return null; then the name, descriptions and
                    // keywords are left untouched, but the search-engine data, URL references and
                    // own fields below are still loaded.
                    LevelLangAttrs lla = (LevelLangAttrs)tbLangAttrs.GetLanguageAttribute(((Level)actualItem).LevelLangAttrs, tbLangAttrs.GetSelectedLanguageID());
                    if (lla != null)
                    {
                        leCategoryName.Text = lla.Name;

                        // The helper is built for the selected language, so each language switch
                        // gathers that language's description images again.
                        HtmlImageHelper iHelper = new HtmlImageHelper(this.ActualItemObject, infrastructure, tbLangAttrs.GetSelectedLanguage(), _fileLog);
                        
                        EnsurePrevDescriptionImages(iHelper);

                        string tempPath = infrastructure.DesignerPaths.Temp;
                        // Both editors are given the same temp directory as their image root, so
                        // the images written here are the files they find for their LocalImages
                        // lists.
                        iHelper.SaveImagesToDir(tempPath);

                        wysiwygEditorDescription.LocalImages = iHelper.GetDescriptionPictures();
                        wysiwygEditorDescription.LocalImagesRoot = tempPath;

                        wysiwygEditorEnhancedDescription.LocalImages = iHelper.GetEnhancedDescriptionPictures();
                        wysiwygEditorEnhancedDescription.LocalImagesRoot = tempPath;
                        

                        debug("reading Description: " + lla.Description);
                        debug("--------------------------------------");
                        // Both descriptions are assigned only after each editor's image list and
                        // root are set.
                        wysiwygEditorDescription.XhtmlBodyCode = lla.Description;

                        debug("reading EnhancedDescription: " + lla.EnhancedDescription);
                        debug("--------------------------------------");
                        wysiwygEditorEnhancedDescription.XhtmlBodyCode = lla.EnhancedDescription;

                        wysiwygEditorDescription.Enabled = true;
                        wysiwygEditorEnhancedDescription.Enabled = true;

                        lbKeyWords.BeginUpdate();
                        try
                        {
                            lbKeyWords.Items.Clear();
                            // Keywords are stored as one comma-separated string and
                            // RemoveEmptyEntries drops blank parts, so "red,,blue," gives two
                            // items; spaces are kept, so "red, blue" gives "red" and " blue".
                            lbKeyWords.Items.AddRange(lla.Keywords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

                        }
                        finally
                        {
                            lbKeyWords.EndUpdate();
                        }
                        lbKeyWords.Enabled = true;

                        ownfields.RefreshLangData(lla);
                        UpdateKeywordButtons();
                    }
                    ShowSEOData();
                    LoadUrlReferenceControl();

                    ownfields.LoadData(actualItem as ISObjectBase);
                }

                // Files and discounts are reloaded only when a different category is shown. A
                // language switch on the same category reaches this with an equal IDLevel, so
                // unsaved image and discount edits survive it.
                if (lastLoadedImagesID != ((Level)actualItem).IDLevel)
                {
                    sqlFileSystem.LoadFilesFromLevel(SQLLevels.Level, ((Level)actualItem).IDLevel);
                    lastLoadedImagesID = ((Level)actualItem).IDLevel;

                    customerRole = infrastructure.BusinessCore.GetRole(EnumRole.Customer);
                    guestAccount = infrastructure.BusinessCore.GetAnonymousAccount();
                    // A category that has not been saved yet has no stored discount for the
                    // customer role, so none is looked up.
                    if (((Level)actualItem).GetTotalSaveState() != EnumSaveState.New)
                        customerRoleDiscount = customerRole.RightsHolder.GetSpecialDiscountForLevel((Level)actualItem);
                    else
                        customerRoleDiscount = null;
                    // Clearing the cached guest discount makes GetGuestDiscount read it from the
                    // anonymous account for this category instead of returning the one from the
                    // previous category.
                    guestDiscount = null;
                    guestDiscount = GetGuestDiscount();
                    LoadDiscountsForAccounts();
                    LoadDiscountsForAccountGroups();
                }

                ShowImagesInListBox();
                ShowBanner();

                ShowPropertyKinds();

                // A missing discount is shown as 0 in both editors.
                if (customerRoleDiscount != null)
                    ceDiscount.Value = customerRoleDiscount.Value;
                else
                    ceDiscount.Value = 0;

                if (guestDiscount != null)
                    ceGuestDiscount.Value = guestDiscount.Value;
                else
                    ceGuestDiscount.Value = 0;
            }

        }

        /// <summary>
        /// Unchecks everything, lets fillPropertyKinds set up the base list, then moves each kind
        /// stored on the category to position i and checks it, so the stored kinds come first in
        /// their stored order. Example: list [A,B,C] with stored kinds [C,A]; C is found at 2,
        /// removed and inserted at 0, giving [C,A,B]; A is then at 1, equal to i, and is just
        /// checked.
        /// </summary>
        private void ShowPropertyKinds()
        {
            clPropertyKinds.BeginUpdate();
            try
            {
                for (int i = 0; i < clPropertyKinds.Items.Count; i++)
                    clPropertyKinds.SetItemChecked(i, false);

                //zaskrtnuti zakladnich typu
                fillPropertyKinds();

                //zaskrtnuti ty, ktere tam patri

                short[] actKinds = getActualPropertyKinds();
                if (actKinds != null)
                {
                    for (int i = 0; i < actKinds.Length; i++)
                    {
                        short kind = actKinds[i];
                        int actIndex = getKindIndex(kind);
                        if (actIndex != i)
                        {
                            if (actIndex != -1)
                            {
                                clPropertyKinds.Items.RemoveAt(actIndex);
                                // Values defined in EnumPropertyKind go back in as enum values and
                                // other values as a raw short, so getKindIndex and ToShort can
                                // still match and convert them.
                                if(Enum.IsDefined(typeof(EnumPropertyKind), Convert.ToInt32(kind)))
                                    clPropertyKinds.Items.Insert(i, ((EnumPropertyKind)kind));
                                else
                                    clPropertyKinds.Items.Insert(i, (kind));
                                clPropertyKinds.SetItemChecked(i, true);
                            }
                            else
                            {
                                // A stored kind missing from the list is inserted only when it is
                                // positive; zero or negative kinds are skipped.
                                if (kind > 0)
                                {
                                    if (Enum.IsDefined(typeof(EnumPropertyKind), Convert.ToInt32(kind)))
                                        clPropertyKinds.Items.Insert(i, (EnumPropertyKind)kind);
                                    else
                                        clPropertyKinds.Items.Insert(i, (kind));
                                    clPropertyKinds.SetItemChecked(i, true);
                                }
                            }
                        }
                        else
                            clPropertyKinds.SetItemChecked(i, true);
                    }
                }


            }
            finally
            {
                clPropertyKinds.EndUpdate();
            }
        }

        /// <summary>
        /// Linear search that returns the first item equal to kind, or -1. Items that are neither
        /// EnumPropertyKind nor short are passed over, so ToShort is not reached with any other
        /// type here.
        /// </summary>
        private int getKindIndex(short kind)
        {
            for (int i = 0; i < clPropertyKinds.Items.Count; i++)
            {
                if ((clPropertyKinds.Items[i] is EnumPropertyKind) || (clPropertyKinds.Items[i] is short))
                {
                    short _kind = ToShort(clPropertyKinds.Items[i]);
                    if (_kind == kind)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Converts through Int32 so that boxed int, short and enum values are all accepted; an int
        /// outside the short range makes Convert.ToInt16 throw OverflowException, and any other
        /// type throws InvalidCastException.
        /// </summary>
        private short ToShort(object item)
        {
            if ((item is int) || (item is short) || (item is Enum))
                return Convert.ToInt16(Convert.ToInt32(item));
            else
                throw new InvalidCastException();
        }

        /// <summary>
        /// Collects the checked items in list order, so after ShowPropertyKinds the stored kinds
        /// keep their order; with nothing checked the array is empty.
        /// </summary>
        private short[] acceptPropertyKinds()
        {
            List<short> kinds = new List<short>();
            for (int i = 0; i < clPropertyKinds.CheckedItems.Count; i++)
            {
                short kind = ToShort(clPropertyKinds.CheckedItems[i]);
                kinds.Add(kind);
            }
            return kinds.ToArray();
        }


        /// <summary>
        /// Returns null both when no item is loaded and when the item has no kinds, and
        /// ShowPropertyKinds then checks nothing.
        /// </summary>
        private short[] getActualPropertyKinds()
        {
            if (ActualItemObject != null && ActualItemObject.PropertyKinds.Count > 0)
            {
                short[] kinds = ActualItemObject.PropertyKinds.KindsToArray();
                return kinds;
            }
            return null;
        }

        /// <summary>
        /// Expects ActualItemObject to be set, since it is dereferenced directly. It also refreshes
        /// the language tabs, as UpdateGUIData does, before reading the selected ID.
        /// </summary>
        private void ShowSEOData()
        {
            if (ActualItemObject.LevelLangAttrs != null)
                tbLangAttrs.RefreshLanguages(ActualItemObject.LevelLangAttrs);
            tbGoogleCategory.Text = ActualItemObject.ExternalCategoryForGoogleCZ;
            tbHeurekaCategory.Text = ActualItemObject.ExternalCategoryForHeurekaCZ;
            tbZboziCZCategory.Text = ActualItemObject.ExternalCategoryForZboziCZ;

            // With no language selected, the language-dependent search-engine fields are blanked
            // and both enable checkboxes are cleared.
            if (tbLangAttrs.GetSelectedLanguageID() == -1)
            {
                tbFriendlyName.Text = string.Empty;
                tbTitle.Text = string.Empty;
                tbOldUrl.Text = string.Empty;
                tbFriendlyName.Enabled = false;
                tbTitle.Enabled = false;
                tbOldUrl.Enabled = false;
                tbPageDescription.Text = string.Empty;
                chbFriendlyNameEnabled.Checked = false;
                chbTitleEnabled.Checked = false;
            }
            else
            {
                LevelLangAttrs lla = (LevelLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LevelLangAttrs, tbLangAttrs.GetSelectedLanguageID());
                tbFriendlyName.Text = lla.FriendlyName;
                // Each enable checkbox follows whether its value is non-empty, and its text box is
                // enabled with it; an empty Title leaves the box unchecked and tbTitle disabled.
                chbTitleEnabled.Checked = lla.Title != string.Empty;
                tbTitle.Enabled = chbTitleEnabled.Checked;

                tbOldUrl.Enabled = true;

                tbTitle.Text = lla.Title;
                tbOldUrl.Text = lla.OldUrl;
                tbPageDescription.Text = lla.PageDescription;
                chbFriendlyNameEnabled.Checked = lla.FriendlyName != string.Empty;
                tbFriendlyName.Enabled = chbFriendlyNameEnabled.Checked;
            }
        }

        /// <summary>
        /// Fills accountDiscounts with every account that has a special discount on this category
        /// except the anonymous account, whose discount is edited through ceGuestDiscount. It
        /// compares against guestAccount, so that field must already be set, as UpdateGUIData does
        /// before calling this. Pending deletions are dropped, so a reload discards them.
        /// </summary>
        private void LoadDiscountsForAccounts()
        {
            AccountCollection ar = ((Level)actualItem).GetAccountsWithSpecialDiscount();

            accountDiscounts.Clear();

            for (int i = 0; i <= ar.Count - 1; i++)
                if (ar[i].PrimaryKey != guestAccount.PrimaryKey) accountDiscounts.Add(ar[i]);

            accountDiscountsDeleted.Clear();

            RefreshDataInGridAccountDiscounts();
        }

        /// <summary>
        /// The grid's row count follows the list; when the count is unchanged, Invalidate repaints
        /// it so that changed values still show.
        /// </summary>
        private void RefreshDataInGridAccountDiscounts()
        {
            if (accountDiscounts.Count != dgAccountDiscount.RowCount)
                dgAccountDiscount.RowCount = accountDiscounts.Count;
            else
                dgAccountDiscount.Invalidate();
        }

        /// <summary>
        /// Same reload as for accounts, but no group is excluded; pending group deletions are
        /// cleared as well.
        /// </summary>
        private void LoadDiscountsForAccountGroups()
        {
            AccountGroupCollection ar = ((Level)actualItem).GetAccountGroupsWithSpecialDiscount();

            accountGroupDiscounts.Clear();

            for (int i = 0; i <= ar.Count - 1; i++) accountGroupDiscounts.Add(ar[i]);

            accountGroupDiscountsDeleted.Clear();

            RefreshDataInGridAccountGroupDiscounts();
        }


        private void RefreshDataInGridAccountGroupDiscounts()
        {
            if (accountGroupDiscounts.Count != dgAccountGroupDiscount.RowCount)
                dgAccountGroupDiscount.RowCount = accountGroupDiscounts.Count;
            else
                dgAccountGroupDiscount.Invalidate();
        }

        /// <summary>
        /// Returns the cached guestDiscount when one is set and otherwise asks the anonymous
        /// account, which is fetched first if guestAccount is still null.
        /// </summary>
        private Discount GetGuestDiscount()
        {
            if (guestAccount == null) guestAccount = infrastructure.BusinessCore.GetAnonymousAccount();
            if (guestDiscount == null) return guestAccount.RightsHolder.GetSpecialDiscountForLevel((Level)actualItem); else return guestDiscount;
        }

        /// <summary>
        /// Adds a new special discount for this category to the anonymous account and throws if
        /// that account cannot be obtained.
        /// </summary>
        private Discount CreateGuestDiscount()
        {
            if (guestAccount == null) guestAccount = infrastructure.BusinessCore.GetAnonymousAccount();
            if (guestAccount == null) throw new Exception("Guest account is null!");
            return guestAccount.RightsHolder.AddSpecialDiscountForLevel((Level)actualItem);
        }

        /// <summary>
        /// Looks up the selected language's banner by IDBanner. A missing file gets an empty
        /// placeholder so it can still be queried, and the delete button is disabled. The full
        /// image is tried first, then the thumbnail, and the picture box is sized to whichever
        /// image loads.
        /// </summary>
        private void ShowBanner()
        {
            pbBanner.Image = null;
            LevelLangAttrs lla = (LevelLangAttrs)tbLangAttrs.GetLanguageAttribute(((Level)actualItem).LevelLangAttrs, tbLangAttrs.GetSelectedLanguageID());
            if (lla != null)
            {
                if (!string.IsNullOrEmpty(lla.IDBanner))
                {
                    SQLFile file = null;

                    file = sqlFileSystem.GetFileByID(lla.IDBanner);
                    btnDeleteBanner.Enabled = (file != null);

                    if (file == null)
                    {
                        file = new SQLFile();
                        file.DataAssigned = false;
                    }

                    pbBanner.Image = file.GetImageAsImage();
                    if (pbBanner.Image != null)
                    {
                        pbBanner.Height = pbBanner.Image.Height;
                        pbBanner.Width = pbBanner.Image.Width;
                    }
                    else
                    {
                        linkLabel1.Visible = file.ImageType == 1;
                        linkLabel1.Text = lla.Banner;

                        pbBanner.Image = file.GetThumbnailAsImage();
                        if (pbBanner.Image != null)
                        {
                            pbBanner.Height = pbBanner.Image.Height;
                            pbBanner.Width = pbBanner.Image.Width;
                        }
                    }
                }
            }
            // With no image, the picture box fills the panel minus the toolbar's height and width.
            if (pbBanner.Image == null)
            {
                pbBanner.Height = pBanner.Height - tsBanner.Height;
                pbBanner.Width = pBanner.Width - tsBanner.Width;
            }

            // Deleting is allowed when the category has a thumbnail or picture path, or a banner
            // is shown.
            btnDeletePicture.Enabled = ((((Level)actualItem).Thumbnail != string.Empty) || (((Level)actualItem).Picture != string.Empty) || (pbBanner.Image != null));
        }

        /// <summary>
        /// Shows at most one list entry, which pairs the thumbnail with the big picture and only
        /// exists when at least one of their IDs is non-empty. A missing file is replaced by an
        /// empty placeholder, and its delete button is disabled.
        /// </summary>
        private void ShowImagesInListBox()
        {
            imageListBox.BeginUpdate();
            try
            {
                imageListBox.Items.Clear();

                if ((((Level)actualItem).IDThumbnail != string.Empty) || (((Level)actualItem).IDPicture != string.Empty))
                {
                    SQLFile thumbnail = null, bigPicture = null;
                    if (((Level)actualItem).IDThumbnail != string.Empty)
                    {
                        thumbnail = sqlFileSystem.GetFileByID(((Level)actualItem).IDThumbnail);
                    }

                    if (((Level)actualItem).IDPicture != string.Empty)
                    {
                        bigPicture = sqlFileSystem.GetFileByID(((Level)actualItem).IDPicture);
                    }

                    btnDeleteThumbnail.Enabled = (thumbnail != null);
                    btnDeleteBigPicture.Enabled = (bigPicture != null);

                    if (thumbnail == null)
                    {
                        thumbnail = new SQLFile();
                        thumbnail.DataAssigned = false;
                    }

                    if (bigPicture == null)
                    {
                        bigPicture = new SQLFile();
                        bigPicture.DataAssigned = false;
                    }

                    ImageListBoxItem iibi = new ImageListBoxItem(thumbnail, bigPicture);
                    imageListBox.Items.Add(iibi);

                }

                // UpdateGUIData calls this before ShowBanner, so pbBanner still holds the previous
                // banner here; ShowBanner recomputes the same button state afterwards.
                btnDeletePicture.Enabled = ((((Level)actualItem).Thumbnail != string.Empty) || (((Level)actualItem).Picture != string.Empty) || (pbBanner.Image != null));
            }
            finally
            {
                imageListBox.EndUpdate();
            }
        }

        public bool IsURL(string dummy)
        {
            return dummy.ToLower().StartsWith("http:");
        }

        #region IMasterEditControl Members

        public BaseBusinessObject ActualItem
        {
            get { return actualItem; }
            set { actualItem = value; }
        }

        /// <summary>
        /// Typed view of the same actualItem field; the getter throws InvalidCastException if the
        /// item is not a Level.
        /// </summary>
        public Level ActualItemObject
        {
            get { return (Level)actualItem; }
            set { actualItem = value; }
        }

        /// <summary>
        /// Returns true when the save succeeds or the user declines to save, and false when a
        /// language has a blank name or the user refuses to overwrite a newer version.
        /// </summary>
        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            debug("UpdateObject: start");
            // Editor changes are copied into the selected language's attributes first, so the
            // checks and the save below see them.
            if (wysiwygEditorDescription.IsCodeChanged || wysiwygEditorEnhancedDescription.IsCodeChanged) UpdateLanguageAttributeValues();
            if (showMessage && dataChanged)
            {
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(69), infrastructure.LanguageManager.GetString(68),
                        System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, infrastructure.LanguageManager) == System.Windows.Forms.DialogResult.No)
                    return true;
            }
            // Every language needs a non-blank name. The first one without it is reported,
            // selected and focused, and nothing is saved.
            for (int i = 0; i <= ((Level)actualItem).LevelLangAttrs.Count - 1; i++)
            {
                if (((Level)actualItem).LevelLangAttrs[i].Name.Trim() == string.Empty)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(267), string.Format(infrastructure.LanguageManager.GetString(528), ((Level)actualItem).LevelLangAttrs[i].Language.Name), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, infrastructure.LanguageManager);
                    tbLangAttrs.SelectLanguage(((Level)actualItem).LevelLangAttrs[i].Language.IDLanguage);
                    leCategoryName.Focus();
                    return false;
                }
            }
            ((Level)actualItem).Hidden = cbHidden.Checked;
            ((Level)actualItem).SaleForbidden = cbSaleForbidden.Checked;

            // The property kinds are replaced by the checked items in their list order.
            short[] kinds = acceptPropertyKinds();
            ActualItemObject.PropertyKinds.UpdateByArray(kinds);

            ownfields.UpdateObject(actualItem as ISObjectBase);

            try
            {
                // The steps below run only after Save succeeds, so the IDLevel given to cloned
                // files is the one the item has after saving.
                actualItem.Save(checkVersion);

                SaveDiscounts();

                if (editorMode == EditorModes.CloneItem)
                {
                    foreach (SQLFile file in sqlFileSystem.Files) file.SubLevelID = ((Level)actualItem).IDLevel;
                }

                sqlFileSystem.ApplyChanges();

                urlReferenceControl.SaveData();

                if (_insertedFiles != null)
                    _insertedFiles.Clear();

                removeUnusedDescriptionImages();


                // The changed flag is reset only after every step has completed.
                dataChanged = false;
                return true;
            }
            catch (EObjectOldVersion)
            {
                // On a version conflict the user may retry, which calls this again with
                // checkVersion false; otherwise the form reloads the item and the edit is reported
                // as not saved.
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(204), infrastructure.LanguageManager.GetString(205), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    return UpdateObject(showMessage, false);
                }
                else
                {
                    masterEditForm.RefreshActualItem();
                    return false;
                }
            }

        }

        public bool IsDataChanged
        {
            get { return dataChanged; }
        }

        public UserControl ClientUserControl
        {
            get { return this; }
        }

        public EditorModes EditorMode
        {
            get { return editorMode; }
            set { editorMode = value; }
        }

        public IMasterEditForm MasterEditForm
        {
            set { masterEditForm = value; }
        }

        /// <summary>
        /// Picks the parent from the category tree. In full view it is the selected level;
        /// otherwise a selected root node makes the parent load by SelectedCategoryID. A null
        /// parent creates a root-level category. The new level always gets attributes for the
        /// active language, so it has one language tab to edit.
        /// </summary>
        public BaseBusinessObject CreateNewItem()
        {
            Level SuperLevel;

            if (((CategoriesCodebook)masterEditForm.objCodebook).CategoryTreeView.ViewMode == CategoryTreeViewMode.FullView)
                SuperLevel = ((CategoriesCodebook)masterEditForm.objCodebook).CategoryTreeView.GetSelectedLevel();
            else
            {
                if (((CategoriesCodebook)masterEditForm.objCodebook).CategoryTreeView.IsRootSelected())
                    SuperLevel = InstanceInfo.Infrastructure.BusinessCore.GetLevel(((CategoriesCodebook)masterEditForm.objCodebook).CategoryTreeView.SelectedCategoryID, false);
                else
                    SuperLevel = ((CategoriesCodebook)masterEditForm.objCodebook).CategoryTreeView.GetSelectedLevel();
            }



            Level c;
            if (SuperLevel == null)
                c = infrastructure.BusinessCore.CreateRootLevel();
            else
                c = SuperLevel.CreateSubLevel();
            c.AddNewLanguageAttrs(infrastructure.ActiveLanguage);
            return c;
        }

        public void FocusDefaultControl()
        {
            leCategoryName.Focus();
        }

        /// <summary>
        /// Returns true when there is no category tree, and false after the tree or the selected
        /// node has been refreshed.
        /// </summary>
        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            if (categoryTreeView != null)
            {
                if (!categoryTreeView.IsRootSelected())
                    categoryTreeView.RefreshTree(false);
                else
                    categoryTreeView.RefreshLevel(categoryTreeView.SelectedNode, new int[0]);
            }
            else
                return true;
            return false;
        }

        #endregion

        /// <summary>
        /// dataChanged is saved before the reload and restored after it, so whatever UpdateGUIData
        /// does to the flag is undone and only switching the language does not mark the edit as
        /// changed.
        /// </summary>
        private void tbLangAttrs_OnLanguageChanged(object sender, EventArgs e)
        {
            bool saveDataChanged = dataChanged;

            if (ownfields != null)
                ownfields.UpdateLangAttrs();

            UpdateGUIData();
            dataChanged = saveDataChanged;
        }
        private void ownfields_datachanged(object sender, EventArgs e)
        {
            DataChanged();

        }

        private void ownfields_OnLangAttrsChanged(object sender, EventArgs e)
        {
            DataChanged();
            UpdateLanguageAttributeValues();
        }

        /// <summary>
        /// The current language's values are stored before the selection dialog opens, because
        /// selecting a language reloads every control. Only the first chosen language is used: an
        /// existing one is just selected, and a new one gets attributes added and the tabs rebuilt.
        /// </summary>
        private void tbLangAttrs_OnAddLanguageClicked(object sender, EventArgs e)
        {
            LangAttrTextBoxLeave(sender, e);

            List<BaseBusinessObject> ar = CodebookHelper.ShowCodebookForSelection(false, new LanguagesCodebook(), infrastructure, invoker);
            // DeleteDeletedLanguages runs after the dialog whether or not anything was chosen.
            DeleteDeletedLanguages();


            if (ar.Count == 0)
                return;


            if (tbLangAttrs.LanguageExists(((Language)ar[0]).IDLanguage))
            {
                tbLangAttrs.SelectLanguage(((Language)ar[0]).IDLanguage);
                UpdateGUIData();
                leCategoryName.Focus();
            }
            else
            {
                ((Level)actualItem).AddNewLanguageAttrs((Language)ar[0]);
                tbLangAttrs.RefreshLanguages(((Level)actualItem).LevelLangAttrs);
                tbLangAttrs.SelectLanguage(((Language)ar[0]).IDLanguage);
                UpdateGUIData();
                leCategoryName.Focus();
            }
            TextBoxTextChanged(sender, e);
        }

        /// <summary>
        /// The name is trimmed before it is stored, so "  Shoes " is saved as "Shoes".
        /// </summary>
        private void LangAttrTextBoxLeave(object sender, EventArgs e)
        {
            leCategoryName.Text = leCategoryName.Text.Trim();
            UpdateLanguageAttributeValues();
        }

        /// <summary>
        /// Writes the name, both editor bodies, the keywords and the own fields into the selected
        /// language's attributes; with no item, or no attribute for the selected ID, nothing
        /// changes.
        /// </summary>
        private void UpdateLanguageAttributeValues()
        {

            debug("UpdateLanguageAttributeValues");

            if (actualItem != null)
            {
                LevelLangAttrs lla = (LevelLangAttrs)tbLangAttrs.GetLanguageAttribute(((Level)actualItem).LevelLangAttrs, tbLangAttrs.GetSelectedLanguageID());
                if (lla != null)
                {
                    lla.Name = leCategoryName.Text;

                    debug("..updating Descripton by Wysiwyg editor");
                    string body = getXhtmlBody(wysiwygEditorDescription);
                    lla.Description = body;

                    debug("..updating EnhancedDescripton by Wysiwyg editor");
                    string body2 = getXhtmlBody(wysiwygEditorEnhancedDescription);

                    lla.EnhancedDescription = body2;

                    lla.Keywords = GetKeywords();

                    ownfields.UpdateLanguageAttributeValues(lla);
                }

            }
        }
    }

}
