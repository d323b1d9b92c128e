/*
 * Handles the item actions of a codebook grid: opening add, copy and edit forms, selecting rows by
 * primary key, deleting the selected items, reloading data, and saving or restoring the layout
 * settings. Each editor form comes from the virtual GetMasterEditFormForEdit, which returns null
 * here, so a subclass must supply it. PrepareMasterEditForm then attaches the event handlers and
 * records edit-mode forms in openedForms, and LoadLastPositionOf moves the form before it is
 * shown. Settings live in a config section named after the concrete type, under keys built from
 * the machine and user name. LoadSettings sets _loading and locks the data, so SaveSettings writes
 * nothing and DoPrepareData does not reload while values are being applied. Deleting marks
 * objects, saves the whole collection, reloads through DoPrepareData and then restores a nearby
 * grid selection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;

using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.DesignerGlobalConstants;
using Quaretix.InShop.Designer.GUI.Dialogs;

using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.WaitForm;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.Utils;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// There are some externally visible methods that should not be used at top levels
    /// They are visible only to satisfy ICodebook interface
    /// FilterToolbarControl.FilterChanged() must be used instead to filter data set to change
    /// </summary>
    public partial class BaseCodebook : UserControl
    {
        /// <summary>
        /// Sets up the sync menu and labels once per instance. It adds one item to the tsRecord
        /// dropdown that calls MarkItemAsChanged, and fills the sync, download and send items with
        /// localized format strings. Each string gets the label that GetAgendLabel or
        /// GetAgendLabelAll returns.
        /// </summary>
        public void UpdateGuiSync()
        {
            // UpdateGuiSyncMark is set only at the end, so later calls do nothing and the tsRecord
            // menu item is not added a second time.
            if (!UpdateGuiSyncMark)
            {
                // A codebook hosted in a modal form hides the whole sync dropdown. Its items are
                // still labelled below.
                if (this.ParentForm != null && this.ParentForm.Modal)
                    tsSyncDropDown.Visible = false;

                ToolStripMenuItem m = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(2538));
                m.Click += new EventHandler(MarkItemAsChanged);
                tsRecord.DropDownItems.Add(m);

                // The text and the tooltip use different resource strings here, while the send and
                // sync items below use one string for both.
                tsSyncDropDown.Text = string.Format(infrastructure.LanguageManager.GetString(1217), infrastructure.LanguageManager.GetString(GetAgendLabel()));
                tsSyncDropDown.ToolTipText = string.Format(infrastructure.LanguageManager.GetString(1218), infrastructure.LanguageManager.GetString(GetAgendLabel()));

                // The "all" variants take GetAgendLabelAll, and the "changes" variants take
                // GetAgendLabel.
                tsDownloadAll.Text = string.Format(infrastructure.LanguageManager.GetString(1223), infrastructure.LanguageManager.GetString(GetAgendLabelAll()));
                tsDownloadAll.ToolTipText = string.Format(infrastructure.LanguageManager.GetString(1223), infrastructure.LanguageManager.GetString(GetAgendLabelAll()));
                tsDownloadChanges.Text = string.Format(infrastructure.LanguageManager.GetString(1222), infrastructure.LanguageManager.GetString(GetAgendLabel()));
                tsDownloadChanges.ToolTipText = string.Format(infrastructure.LanguageManager.GetString(1222), infrastructure.LanguageManager.GetString(GetAgendLabel()));

                // The chained assignment gives the text and the tooltip the same formatted value.
                tsSync.Text = tsSync.ToolTipText = string.Format(infrastructure.LanguageManager.GetString(1219), infrastructure.LanguageManager.GetString(GetAgendLabel()));
                tsSendAll.Text = tsSendAll.ToolTipText = string.Format(infrastructure.LanguageManager.GetString(1221), infrastructure.LanguageManager.GetString(GetAgendLabelAll()));
                tsSendChanges.Text = tsSendChanges.ToolTipText = string.Format(infrastructure.LanguageManager.GetString(1220), infrastructure.LanguageManager.GetString(GetAgendLabel()));

                if (!SyncHandled)
                {
                    SyncHandled = true;
                }
                UpdateGuiSyncMark = true;
            }
        }

        /// <summary>
        /// Saves settings to configuration file
        /// </summary>
        public virtual void SaveSettings()
        {
            // Nothing is written while LoadSettings is running (_loading). Otherwise the property
            // values that LoadSettings applies would be written straight back.
            if (infrastructure == null || _loading)
                return;

            // The section is formatted from the concrete type name, so each subclass keeps its own
            // settings.
            string section = string.Format(CONFIG_SECTION_NAME, this.GetType().Name);

            // Visibility is stored only for codebooks that can show the detail area. Including the
            // machine and user name in the key gives each user on each computer a separate value.
            if (_canShowDetailClientArea)
            {
                infrastructure.SQLConfig.WriteValue(section, string.Format(CONFIG_DETAIL_AREA_VISIBLE_COMPUTER_USER, Environment.MachineName, Environment.UserName), ShowDetailClientArea);
            }
            // The height is written only while the detail panel is visible, so hiding it keeps the
            // last stored height for the next load.
            if (ShowDetailClientArea)
                infrastructure.SQLConfig.WriteValue(section, string.Format(CONFIG_DETAIL_AREA_HEIGHT_COMPUTER_USER, Environment.MachineName, Environment.UserName), this.gpDetail.Height);

            // Modal and non-modal use keys that differ by the ".Modal" suffix. With ModuleID "X",
            // the two placements are stored as "X" and "X.Modal", so each keeps its own placement.
            string moduleID = ModuleID.ToString();
            if (ShowAsModal)
                moduleID += ".Modal";

            infrastructure.FormPlacementManager.SaveProperties(this, moduleID);
        }

        /// <summary>
        /// Loads settings from configuration file
        /// </summary>
        protected virtual void LoadSettings()
        {
            // Reads back what SaveSettings writes, under the same keys. Any missing value leaves
            // the current state or falls back to a default.
            WriteDebug("BaseCodebook.LoadSettings start");
            // LockData and _loading are both undone in the finally block. While they are set,
            // SaveSettings returns early and DoPrepareData skips reloading.
            LockData();
            _loading = true;
            try
            {
                string moduleID = ModuleID.ToString();
                if (ShowAsModal)
                    moduleID += ".Modal";

                // Uses the same module key as SaveSettings and restores only the properties listed
                // in PropertiesForSaving.
                infrastructure.FormPlacementManager.LoadProperties(this, moduleID, PropertiesForSaving.ToArray());

                string section = string.Format(CONFIG_SECTION_NAME, this.GetType().Name);

                bool b;
                // A stored visibility is read whenever the key exists, but it is applied only when
                // the codebook can show the detail area.
                if (infrastructure.SQLConfig.ValueExists(section, string.Format(CONFIG_DETAIL_AREA_VISIBLE_COMPUTER_USER, Environment.MachineName, Environment.UserName)))
                {
                    b = infrastructure.SQLConfig.ReadBoolean(section, string.Format(CONFIG_DETAIL_AREA_VISIBLE_COMPUTER_USER, Environment.MachineName, Environment.UserName));
                    if (_canShowDetailClientArea)
                        ShowDetailClientArea = b;
                }

                int h;
                if (infrastructure.SQLConfig.ValueExists(section, string.Format(CONFIG_DETAIL_AREA_HEIGHT_COMPUTER_USER, Environment.MachineName, Environment.UserName)))
                {
                    h = infrastructure.SQLConfig.ReadInteger(section, string.Format(CONFIG_DETAIL_AREA_HEIGHT_COMPUTER_USER, Environment.MachineName, Environment.UserName));
                    // The stored height is clamped to at least 25 before use. A stored 10 becomes
                    // 25, and 300 stays 300.
                    h = Math.Max(25, h); //ochrana proti spatnemu nastaveni
                    setDetailHeight(h);
                }
                else
                {
                	// With no stored height, the detail panel gets half of the space below
                	// tpHeader. With Height 600 and a header of 40, it gets (600-40)/2 = 280.
                	this.gpDetail.Height = (this.Height - tpHeader.Height)/2; 
                }
                // _settingsLoaded is set only when every step above finished without an exception.
                _settingsLoaded = true;
            }
            finally
            {
                WriteDebug("BaseCodebook.LoadSettings End");
                _loading = false;
                UnlockData();
            }
        }

        /// <summary>
        /// Applies a requested detail height. autoHeight is the control height minus the minimum
        /// top area and the splitter. A height of zero or less, or one larger than autoHeight while
        /// the control sits on a form, is replaced by half of autoHeight. Example: Height 500, top
        /// minimum 80 and splitter 3 give autoHeight 417. A request of 450 on a form becomes 208;
        /// without a parent form, 450 is kept.
        /// </summary>
        private void setDetailHeight(int height)
        {
            int TOP_MIN_HEIGHT = 0,autoHeight;

            TOP_MIN_HEIGHT = getTopMinHeight();
           
            autoHeight = (this.Height - TOP_MIN_HEIGHT - this.splitter1.Height);
            if ((this.ParentForm != null && height > autoHeight) || height <= 0)
            {
                this.gpDetail.Height = ((autoHeight) / 2);
            }
            else
            {
                this.gpDetail.Height = height;
            }
            // The result is checked again against the visible panels, because autoHeight does not
            // include gpBackground.
            adjustOversizedDetailPanel();
        }


        /// <summary>
        /// Applies only to codebooks on a form. If detail, background and splitter together are
        /// taller than the control, the detail panel shrinks by the overflow. Example: Height 500,
        /// detail 300, background 250, splitter 3 give an overflow of 53, so the detail becomes
        /// 247. A result of zero or less leaves the height unchanged.
        /// </summary>
        private void adjustOversizedDetailPanel()
        {
            //maximalni detail - oprava pro detaily na formach
            if (this.ParentForm == null)
                return;

            if (gpDetail.Visible && gpDetail.Height + gpBackground.Height + this.splitter1.Height > this.Height)
            {
                int height = gpDetail.Height;
                height -= ((gpDetail.Height + gpBackground.Height + this.splitter1.Height) - this.Height);
                if (height > 0)
                    this.gpDetail.Height = height;
            }
        }

        private int getTopMinHeight()
        {
            int TOP_MIN_HEIGHT;
            
            // The minimum top area is panel1.Top plus DataGrid.Top plus a margin of 20 pixels.
            TOP_MIN_HEIGHT = panel1.Top + DataGrid.Top + 20;
            return TOP_MIN_HEIGHT;
        }

        public string InfoTextName
        {
            get;
            set;
        }
        #region Standard toolbar buttons accesssors

        /// <summary>
        /// Pass-through accessors that let subclasses relabel the standard Add, Edit and Delete
        /// buttons.
        /// </summary>
        protected string AddText
        {
            get
            {
                return btnAdd.Text;
            }
            set
            {
                btnAdd.Text = value;
            }
        }
        protected string EditText
        {
            get
            {
                return btnEdit.Text;
            }
            set
            {
                btnEdit.Text = value;
            }
        }
        protected string DeleteText
        {
            get
            {
                return btnDelete.Text;
            }
            set
            {
                btnDelete.Text = value;
            }
        }

        /// <summary>
        /// Tells if the codebook will be shown as a modal form
        /// Mainly refers to Doan and other modal codebooks
        /// </summary>
        public bool ShowAsModal
        {
            get
            {
                return _ShowAsModal;
            }
            // Setting true clears the export and import file names and hides the sync, record,
            // import and export items. Setting false only stores the flag and does not show them
            // again. The flag also selects the ".Modal" placement key in LoadSettings and
            // SaveSettings.
            set
            {
                _ShowAsModal = value;
                if (_ShowAsModal)
                {
                    ExportFileName = string.Empty;
                    importFileName = string.Empty;
                    tsSyncDropDown.Visible = false;
                    tsRecord.Visible = false;
                    btnImport.Visible = false;
                    btnExport.Visible = false;
                    
                }
            }

        }
        #endregion

        #region Messages
        /// <summary>
        /// Pokud neni dovoleno uzivateli akceptovat zvoleny polozku /neodpovida prava/, tak vyvola se show dialog.
        /// </summary>
        protected void ShowMessageEAccountHasNotRight()
        {
            // A temporary 32x32 image list holds the single icon for the dialog. It is disposed in
            // finally once Show returns, even if the dialog throws.
            ImageList imglist = new ImageList();
            try
            {
                imglist.ImageSize = new Size(32, 32);
                imglist.ColorDepth = ColorDepth.Depth32Bit;
                imglist.Images.Add(global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.zamek);

                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(67),
                                        infrastructure.LanguageManager.GetString(66),
                                        MessageBoxButtons.OK,
                                        imglist,
                                        infrastructure.LanguageManager);
            }
            finally
            {
                imglist.Dispose();
            }

            // After the message, Delete stays disabled until UpdateToolbar sets it again.
            btnDelete.Enabled = false;
        }

        /// <summary>
        /// Pokud neni dovoleno uzivateli vymazat vnitřni (statický) objekt, tak vyvola se show dialog
        /// </summary>
        protected void ShowMessageEDeleteBuiltIn()
        {
            // Same dialog pattern as above, with other resource strings. This one leaves the
            // Delete button unchanged.
            ImageList imglist = new ImageList();
            try
            {
                imglist.ImageSize = new Size(32, 32);
                imglist.ColorDepth = ColorDepth.Depth32Bit;
                imglist.Images.Add(global::Quaretix.InShop.Designer.Codebooks.Properties.Resources.zamek);

                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(2140),
                                        infrastructure.LanguageManager.GetString(2139),
                                        MessageBoxButtons.OK,
                                        imglist,
                                        infrastructure.LanguageManager);
            }
            finally
            {
                imglist.Dispose();
            }
        }
        #endregion

        #region ICodebook Interface implementation

        /// <summary>
        /// Empty virtual hooks for the first-character filter. The base class does nothing, and
        /// subclasses override them as needed.
        /// </summary>
        public virtual void LoadFirstChars()
        {            
        }

        /// <summary>
        /// Metoda je volana predtim, nez se zacaly char pouzivat ve filtru 
        /// </summary>
        public virtual void ApplyFirstCharSelection()
        {
        }

        /// <summary>
        /// Method is called after first character of codebooks name changed
        /// </summary>
        public virtual void OnFirstCharChanged()
        {
        }

        /// <summary>
        /// Empty hook, so a subclass can adjust the collection before it is used.
        /// </summary>
        public virtual void SetCollectionParameters(Quaretix.InShop.Designer.Modules.SortedCollection collection)
        {
        }

        #endregion

        #region Actualizace Stavu formulare

        /// <summary>
        /// With no collection, all three buttons are disabled. Otherwise Add follows SupportAdd,
        /// and Edit and Delete also need at least one item and one selected row. Paging controls
        /// are refreshed only when a collection exists.
        /// </summary>
        void UpdateToolbar()
        {
            if (dataCollection == null)
            {
                btnAdd.Enabled = false;
                btnDelete.Enabled = false;
                btnEdit.Enabled = false;
            }
            else
            {
                btnAdd.Enabled = SupportAdd();
                btnEdit.Enabled = (dataCollection.Count > 0 && dgGrid.SelectedRows.Count > 0) ? SupportEdit() : false;
                btnDelete.Enabled = (dataCollection.Count > 0 && dgGrid.SelectedRows.Count > 0) ? SupportDelete() : false;
                UpdatePagingToolStrip();
            }

            // Visibility depends only on ReadOnly, separately from the enabled state set above.
            btnAdd.Visible = !ReadOnly;
            btnEdit.Visible = !ReadOnly;
            btnDelete.Visible = !ReadOnly;

            // The enabled states are copied to the module manager's toolbar items with the ids
            // passed here, so the main toolbar matches the codebook buttons.
            if (infrastructure != null)
            {
                infrastructure.ModuleManager.SetToolBarItemState(2101, btnAdd.Enabled);
                infrastructure.ModuleManager.SetToolBarItemState(2102, btnEdit.Enabled);
                infrastructure.ModuleManager.SetToolBarItemState(2103, btnDelete.Enabled);
            } 
        }
        #endregion



        #region Standard codebook action processing
        /// <summary>
        /// Does nothing when there is no Infrastructure, so it can be called during setup.
        /// </summary>
        protected void WriteDebug(string msg)
        {
            if (Infrastructure != null)
                Infrastructure.WriteDebug(msg);
        }

        /// <summary>
        /// Standard action for add new item
        /// </summary>
        public virtual void AddItem()
        {
            WriteDebug("Basiccodebook.AddItem start");
            // Add mode with index 0. A null form means the codebook offers no editor (the base
            // GetMasterEditFormForEdit always returns null), so nothing is shown.
            MasterEditForm frm = GetMasterEditFormForEdit(EditorModes.emAdd, 0);

            if (frm == null)
                return;

            WriteDebug("Basiccodebook.AddItem calling PrepareMasterEditForm");
            PrepareMasterEditForm(frm);
            WriteDebug("Basiccodebook.AddItem calling frm.Show");
            // Shown non-modally with the parent form as owner, so this method returns at once.
            frm.Show(this.ParentForm);
        }

        /// <summary>
        /// Metoda je volana pouze ve pripade pokud uzivatel duplikuje nejaky objekt
        /// V tucto metode se urci chovani souboru vazaneho k produktu
        /// </summary>
        /// <param name="originalProduct">Objekt ze ktereho se duplikuje</param>
        /// <param name="DuplicitProduct">Vysledny objekt po duplikaci</param>
        /// <param name="form"></param>
        protected virtual void CloneFiles(BaseBusinessObject originalProduct, BaseBusinessObject DuplicitProduct, MasterEditForm form)
        {

        }

        /// <summary>
        /// Standard action for copy new item
        /// </summary>
        public virtual void AddCopyItem(BaseBusinessObject copyItem, BaseBusinessObject originalItem)
        {
            // Opens an add form pre-filled with copyItem. The steps run in order: clear picture
            // ambiguities, prepare the form, set the mode, assign the item, let CloneFiles adjust
            // it, then DataChanged and Show.
            MasterEditForm frm = GetMasterEditFormForEdit(EditorModes.emAdd, 0);

            if (frm == null)
                return;

            infrastructure.BusinessCore.ClearProductPictureAmbiguities();

            PrepareMasterEditForm(frm);
            // These are set after PrepareMasterEditForm. The form is prepared in the add mode it
            // was created with, so it is not added to openedForms and gets no OnDataSync handler.
            frm.EditorMode = EditorModes.emAdd;
            frm.AddingByTemplate = true;

            ((IMasterEditControl)frm.ClientUserControl).ActualItem = copyItem;
            ((IMasterEditControl)frm.ClientUserControl).IndexChanged();

            // CloneFiles runs after the copy is bound and IndexChanged is called, and before
            // DataChanged. Overrides therefore see the bound item, and the control is notified of
            // their changes.
            CloneFiles(originalItem, copyItem, frm);

            ((IMasterEditControl)frm.ClientUserControl).DataChanged();

            frm.Show(this.ParentForm);
        }

        /// <summary>
        /// Standard action for edit current item
        /// </summary>
        public virtual void EditItem()
        {
            // Opens one edit form per selected row. The row indexes are copied first and then
            // processed in selection order, with offsets 0, 20, 40 and so on passed to each call.
            List<int> _prevIndex = new List<int>();
            try
            {
                foreach (DataGridViewRow r in DataGrid.SelectedRows)
                {
                    _prevIndex.Add(r.Index);
                }
                for (int i = 0; i < _prevIndex.Count; i++)
                    ProcessEditOneItem(_prevIndex[i], i * 20, i * 20);
            }
            catch (Exception e)
            {
                // The per-row overload catches its own errors, so this handler only sees errors
                // from reading the selection. They are logged and rethrown.
                ProtocolSender.Instance.LogException(e, infrastructure);
                throw;
            }
        }

        /// <summary>
        /// Opens an edit form for the collection item at index and returns it. It returns null when
        /// GetMasterEditFormForEdit gives no form, and also when any step throws; such exceptions
        /// are not logged here.
        /// </summary>
        public MasterEditForm ProcessEditOneItem(int index)
        {
            try
            {
                MasterEditForm frm = GetMasterEditFormForEdit(EditorModes.emEdit, index);

                if (frm == null)
                {
                    return null;
                }

                PrepareMasterEditForm(frm);

                // The form is made a normal top-level window before the stored position is
                // applied, so the Left and Top values take effect.
                frm.TopLevel = true;
                frm.WindowState = FormWindowState.Normal;

                LoadLastPositionOf(frm);
                frm.Show(this.ParentForm);
                return frm;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Same steps as the public overload, but it returns nothing. Errors are logged with the
        /// index and both offsets.
        /// </summary>
        private void ProcessEditOneItem(int index, int xoffset, int yoffset)
        {
            try
            {
                MasterEditForm frm = GetMasterEditFormForEdit(EditorModes.emEdit, index);

                if (frm == null) { return; }

                PrepareMasterEditForm(frm);

                frm.TopLevel = true;
                frm.WindowState = FormWindowState.Normal;

                LoadLastPositionOf(frm);
                frm.Show(this.ParentForm);
            }
            catch (Exception e)
            {
                ProtocolSender.Instance.LogException(e, infrastructure, "index: " + index.ToString() + ", xoffset: " + xoffset + ", yoffset:" + yoffset.ToString());
            }
        }

        /// <summary>
        /// Loads data if needed, then searches the collection in order for the first object with
        /// this primary key and selects its row. Keys of zero or less, or no collection, return
        /// false without touching the selection.
        /// </summary>
        public bool SelectItem(int primaryKey)
        {
            EnsureData();
            if (DataCollection != null && primaryKey > 0)
            {
                for (int i = 0; i < DataCollection.Count; i++)
                {
                    if (i < DataCollection.Count)
                    {
                        BaseBusinessObject bo = DataCollection[i] as BaseBusinessObject;
                        if (bo != null &&
                            bo.PrimaryKey == primaryKey)
                        {
                            // Only the first selected row is deselected before the match is
                            // selected.
                            if (DataGrid.SelectedRows.Count > 0)
                                DataGrid.SelectedRows[0].Selected = false;

                            DataGrid.Rows[i].Selected = true;
                            DataGrid.FirstDisplayedScrollingRowIndex = i;
                            // The current cell moves to the first visible column of the matched
                            // row, so the grid's focus matches the selection.
                            DataGrid.CurrentCell = DataGrid.Rows[i].Cells[this.GetFirstVisibleColumn()];                            
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the selection with every row whose primary key is in primaryKeys. An empty list
        /// does nothing, and the current selection stays.
        /// </summary>
        protected void SelectItems(List<int> primaryKeys)
        {
            if (DataCollection != null && primaryKeys.Count > 0)
            {
                List<int> _prevIndex = new List<int>();

                if (DataGrid.SelectedRows.Count > 0)
                {
                    // The indexes of the current selection are saved before clearing it, so they
                    // can be restored if no key matches.
                    for (int i = DataGrid.SelectedRows.Count - 1; i >= 0; i--)
                    {
                        _prevIndex.Add(DataGrid.SelectedRows[i].Index);
                        DataGrid.SelectedRows[i].Selected = false;
                    }
                }

                Hashtable values = new Hashtable();

                // The hashtable acts as a set, so duplicate keys are ignored. For [5, 5, 9], the
                // set holds 5 and 9.
                for (int i = 0; i < primaryKeys.Count; i++)
                {
                    if (!values.ContainsKey(primaryKeys[i]))
                        values.Add(primaryKeys[i], true);
                }

                bool focus = true;

                // Every matching row is selected. Only the first match is scrolled into view.
                for (int i = 0; i < DataCollection.Count; i++)
                {
                    if (i < DataCollection.Count)
                    {
                        // Every item in the collection is read as a BaseBusinessObject here.
                        int pk = (DataCollection[i] as BaseBusinessObject).PrimaryKey;
                        if (values.ContainsKey(pk))
                        {
                            DataGrid.Rows[i].Selected = true;
                            if (focus)
                            {
                                // Scroll or current-cell errors are ignored, so the remaining
                                // matches are still selected.
                                try
                                {
                                    DataGrid.FirstDisplayedScrollingRowIndex = i;
                                    DataGrid.CurrentCell = DataGrid.Rows[i].Cells[this.GetFirstVisibleColumn()];
                                }
                                catch (Exception) { }
                            }

                            focus = false;
                            continue;
                        }
                    }
                }

                // If no key matched, the previous selection comes back. Indexes at or beyond the
                // current row count are skipped.
                if (DataGrid.SelectedRows.Count == 0)
                {
                    for (int i = 0; i < _prevIndex.Count; i++)
                    {
                        if (_prevIndex[i] < DataGrid.Rows.Count)
                            DataGrid.Rows[_prevIndex[i]].Selected = true;
                    }
                }
            }
        }


        /// <summary>
        /// Standard action for edit current item properties
        /// </summary>
        public virtual void EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty editItemProperty)
        {
            // Opens an edit form for the first selected row and switches it to the tab given by
            // editItemProperty. With no selection, reading SelectedRows[0] throws, and the error
            // is logged.
            try
            {
                MasterEditForm frm = GetMasterEditFormForEdit(EditorModes.emEdit, DataGrid.SelectedRows[0].Index);

                if (frm == null)
                    return;

                PrepareMasterEditForm(frm);
               
                frm.TopLevel = true;
                frm.WindowState = FormWindowState.Normal;

                LoadLastPositionOf(frm);
                frm.Show(this.ParentForm);

                // SwitchTab is called after Show, once the form is displayed.
                frm.SwitchTab(editItemProperty);
            }
            catch (Exception e)
            {
                ProtocolSender.Instance.LogException(e, infrastructure);
            }
        }

        /// <summary>
        /// Left and top are read separately from this codebook's section, under keys that include
        /// the machine and user name. Each is applied only if stored and is cast to int. On any
        /// error the form keeps its position and the error is logged.
        /// </summary>
        private void LoadLastPositionOf(MasterEditForm frm)
        {
            try
            {
                if (infrastructure.SQLConfig.ValueExists(string.Format(CONFIG_SECTION_NAME, this.GetType().Name), string.Format(PRODUCTSCODEBOOKEDIT_LEFT_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName)))
                {
                    long left = infrastructure.SQLConfig.ReadInt64(string.Format(CONFIG_SECTION_NAME, this.GetType().Name), string.Format(PRODUCTSCODEBOOKEDIT_LEFT_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName));
                    frm.Left = (int)left;
                }

                if (infrastructure.SQLConfig.ValueExists(string.Format(CONFIG_SECTION_NAME, this.GetType().Name), string.Format(PRODUCTSCODEBOOKEDIT_TOP_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName)))
                {
                    long top = infrastructure.SQLConfig.ReadInt64(string.Format(CONFIG_SECTION_NAME, this.GetType().Name), string.Format(PRODUCTSCODEBOOKEDIT_TOP_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName));
                    frm.Top = (int)top;
                }
            }
            catch (Exception e)
            {
                ProtocolSender.Instance.LogException(e, infrastructure);
            }
        }

        /// <summary>
        /// SupportAdd, SupportEdit, SupportDelete and UpdateToolbar all read this flag. Setting it
        /// does not refresh the toolbar by itself.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                _ReadOnly = value;
            }
        }

        /// <summary>
        /// Overrideable. Checks availability of adding new item
        /// </summary>
        public virtual bool SupportAdd()
        {
            // Default rule for the three Support methods: allowed unless the codebook is
            // read-only. Subclasses may add conditions.
            return !ReadOnly;
        }

        /// <summary>
        /// Overrideable. Checks availability of editing new item
        /// </summary>
        public virtual bool SupportEdit()
        {
            return !ReadOnly;
        }

        /// <summary>
        /// Overrideable. Checks availability of deleting current item
        /// </summary>
        public virtual bool SupportDelete()
        {
            return !ReadOnly;
        }

        /// <summary>
        /// Overrideable. Terminates operation of deleting current item profil
        /// Pretizenim ve tride predka ocekavam vymazani konektech objektu souvisejicich s maznanym objektem
        /// </summary>
        public virtual void DeletingItem(BaseBusinessObject obj)
        {
        }

        /// <summary>
        /// V pripade vyvolane exception se provadi zobrazeni chybove zpravy
        /// </summary>
        protected virtual bool CatchDeleteException(BaseBusinessObject bo, Exception e)
        {
            // The return value tells the save loop in DeleteItem whether to go on. A built-in
            // object shows its message and returns true, so the other objects are still saved.
            // Missing rights disables Delete, shows its message and returns false, which stops
            // saving. Any other exception is rethrown.
            if (e is EDeleteBuiltInObject)
            {
                ShowMessageEDeleteBuiltIn();
                return true;
            }
            else if (e is EAccountHasNotRight)
            {
                btnDelete.Enabled = false;
                ShowMessageEAccountHasNotRight();
                return false;
            }
            else
                throw e;
        }

        /// <summary>
        /// Standard action for delete current item
        /// </summary>
        public virtual void DeleteItem(string message)
        {
            // Nothing happens unless the user answers Yes. The delete runs in two passes: first
            // every selected object that CanDeleteItem allows is marked deleted and its open edit
            // form is closed, then every object in the whole collection is saved.
            if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(70), message, MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.Yes)
            {
                Cursor.Current = Cursors.WaitCursor;
                WaitFormHelper w = new WaitFormHelper(infrastructure, false);
                try
                {
                    w.SetInfoLabel(infrastructure.LanguageManager.GetString(526));
                    // Progress counts the selected rows, one step per row, whether or not the row
                    // was deleted.
                    w.SetProgressBarMaxValue(dgGrid.SelectedRows.Count);
                    w.Show();

                    BaseBusinessObject baseBusinessObject;

                    for (int i = 0; i < dgGrid.SelectedRows.Count; i++)
                    {
                        // The grid row index is used directly as the collection index, so grid
                        // rows and collection items must be in the same order.
                        baseBusinessObject = (BaseBusinessObject)dataCollection[dgGrid.SelectedRows[i].Index];
                        if (CanDeleteItem(baseBusinessObject))
                        {
                            // DeletingItem runs before the object is marked, so overrides still
                            // see it unmarked.
                            DeletingItem(baseBusinessObject);
                            baseBusinessObject.SignedAsDeleted(false);

                            // An edit form already open for this primary key is force-closed, so
                            // it cannot keep editing the deleted object.
                            MasterEditForm form = GetOpenedMasterForm(baseBusinessObject.PrimaryKey);

                            if (form != null)
                                form.ForceClose();
                        }

                        w.SetProgressBarValue(i + 1);
                    }

                    // Save(false) is called on every object in the collection, not only the
                    // selected ones. A failed save goes to CatchDeleteException, and a false
                    // result stops the loop and leaves the remaining objects unsaved.
                    int cycles = 0;
                    while (cycles < dataCollection.Count)
                    {
                        try
                        {
                            (dataCollection[cycles] as BaseBusinessObject).Save(false);
                        }
                        catch (Exception e)
                        {
                            if (!CatchDeleteException(dataCollection[cycles] as BaseBusinessObject, e))
                            {
                                break;
                            }
                        }

                        cycles = cycles + 1;
                    }

                    w.SetInfoLabel(infrastructure.LanguageManager.GetString(527));

                    // Reloads without resetting the page, repaints the grid and re-runs selection
                    // handling, so the toolbar and detail area reflect the new rows.
                    DoPrepareData(false);
                    dgGrid.Refresh();
                    DoGridSelectionChanged();
                }
                finally
                {
                    // The cursor is restored and the wait form disposed even if saving throws.
                    Cursor.Current = Cursors.Default;
                    w.Dispose();
                }

                // Raised only after a confirmed delete whose steps finished without an exception
                // escaping.
                OnItemDeleted();
            }

        }

        /// <summary>
        /// Overrideumi se pri mazani prislusneho objektu, pokud je objeket v pouziti pak se objekt nemaze.
        /// Pokud je zarazeny jineho produktu pak se nemaze.
        /// </summary>
        public virtual bool CanDeleteItem(BaseBusinessObject obj)
        {
            // The default allows every object. When an override returns false, the object is not
            // marked, its form stays open, and progress still advances.
            return true;
        }

        /// <summary>
        /// Standard action for delete current item
        /// </summary>
        public virtual void DeleteItem()
        {
            // Deletes with the default confirmation text, then restores a selection near the old
            // one. It selects the same index if it still exists, the last row if the list got
            // shorter, and nothing if the grid is empty. Example: the first selected row was 7 and
            // 5 rows remain, so row 4 is selected.
            try
            {
                int previndex = 0;
                if (dgGrid != null && dgGrid.SelectedRows != null && dgGrid.SelectedRows.Count > 0)
                {
                    previndex = dgGrid.SelectedRows[0].Index;
                }

                DeleteItem(infrastructure.LanguageManager.GetString(71));

                if (dgGrid != null && dgGrid.SelectedRows != null && dgGrid.SelectedRows.Count > 0)
                {
                    // The selection is corrected only when the reload moved it away from the old
                    // index.
                    if (previndex != dgGrid.SelectedRows[0].Index)
                    {
                        dgGrid.SelectedRows[0].Selected = false;
                        if (dgGrid.Rows.Count > previndex)
                        {
                            dgGrid.Rows[previndex].Selected = true;
                            dgGrid.FirstDisplayedScrollingRowIndex = previndex;
                        }
                        else if (dgGrid.Rows.Count == 0)
                        {
                            //kursor je na tabulce neni co vyplnit radkem
                        }
                        else
                        {
                            dgGrid.Rows[dgGrid.Rows.Count - 1].Selected = true;
                            dgGrid.FirstDisplayedScrollingRowIndex = dgGrid.Rows.Count - 1;
                        }
                    }
                }
                else
                {

                    // Runs when nothing is selected after the delete, using the same rules as
                    // above.
                    if (dgGrid.Rows.Count > previndex)
                    {
                        dgGrid.Rows[previndex].Selected = true;
                        dgGrid.FirstDisplayedScrollingRowIndex = previndex;
                    }
                    else if (dgGrid.Rows.Count == 0)
                    {
                        //kursor je na tabulce neni co vyplnit radkem
                    }
                    else
                    {
                        dgGrid.Rows[dgGrid.Rows.Count - 1].Selected = true;
                        dgGrid.FirstDisplayedScrollingRowIndex = dgGrid.Rows.Count - 1;
                    }
                }

                //po deletu polozky dochazi k smazani propojovacich objektu, jako byla zarazena produktu. 
                if (DependentModules != null)
                    foreach (Guid moduleId in DependentModules)
                    {
                        Infrastructure.ModuleManager.InvokeModuleMethod(moduleId, false, "LazyRefresh");
                    }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown.
                ProtocolSender.Instance.LogException(e, infrastructure);
            }
        }

        protected virtual string GetDataGridName()
        {
            // The name is "CODEBOOK_GRID_" plus the type name. If the type itself (not inherited)
            // declares BaseClassTypeAttribute, that attribute's type name is used instead, so
            // related codebooks can share one grid name. Example: class Foo marked with
            // BaseClassType Bar gives "CODEBOOK_GRID_Bar".
            object[] attributes = (this.GetType()).GetCustomAttributes(typeof(BaseClassTypeAttribute), false);
            Type baseClassType = null;
            if (attributes.Length > 0)
                baseClassType = ((BaseClassTypeAttribute)attributes[0]).BaseClassType;

            if (baseClassType == null)
                return "CODEBOOK_GRID_" + this.GetType().Name;
            else
                return "CODEBOOK_GRID_" + baseClassType.Name;
        }
        #endregion

        /// <summary>
        /// The show/hide detail menu item is created and registered only once, guarded by the null
        /// check. The filter toolbar is prepared on every call.
        /// </summary>
        public virtual void PrepareGUI()
        {
            #region ShowHideDetailPanel Tool Strip Item and Menu Item

            //begin ShowHideDetailPanel Tool Strip Item and Menu Item
            //We only run this code once so we check for a null menu item first
            if (_canShowDetailClientArea)
            {
                if (tsmiShowHideDetailPanel == null)
                {
                    tsmiShowHideDetailPanel = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString(this, "MenuShowHideDetailPanel"));
                    tsmiShowHideDetailPanel.Click += new System.EventHandler(tsMenuShowHideDetailPanel_Click);

                    // The numeric arguments are passed to MenuItemInfo as given. The item is
                    // visible only at design time.
                    MenuItemInfo menuItem = new MenuItemInfo(ModuleID, 123456L, 2147483646L, 100000L, tsmiShowHideDetailPanel);
                    menuItem.Visibility = MenuItemVisibility.DesignTime;
                    Infrastructure.ModuleManager.AddMenuItem(menuItem);
                }
            }
            #endregion //End ShowHideDetailPanel Tool Strip Item and Menu Item

            FilterToolbarControl.PrepareGUI();
        }

        #region Common things

        /// <summary>
        /// The page goes back to 1 only when paging is active. Otherwise _CurrentPage is left as it
        /// is.
        /// </summary>
        protected void ResetPage()
        {
            if (IsPagingActive)
                _CurrentPage = 1;
        }

        /// <summary>
        /// Reloads the grid data. DataRequested comes first, then an optional page reset. The
        /// method stops if the data is locked, as it is during LoadSettings, and also stops when
        /// there is no infrastructure. Otherwise it sets the status label, calls PrepareData,
        /// updates the move up/down state, and raises DataCollectionChanged and DataPrepared.
        /// </summary>
        protected void DoPrepareData(bool resetPage)
        {
            DataRequested();

            if (resetPage)
                ResetPage();

            if (IsDataLock())
                return;

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (infrastructure != null)
                    infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "UpdateStatusLabelInfo", infrastructure.LanguageManager.GetString(728));
                else
                    return;

                // Processes pending messages, so the status label is painted before the possibly
                // long PrepareData call.
                Application.DoEvents(); //Show setting status label
                PrepareData();

                // Move up/down is enabled only when the grid is sorted by a column named
                // "ordering", compared case-insensitively.
                if (MenuMoveUpDownRecordVisible && DataGrid.SortedColumn !=-1)
                {
                    //zjisteni, zda je sortovano podle ordering nebo name
                    MenuMoveUpDownRecordEnabled = this.DataGrid.Columns[this.DataGrid.SortedColumn].Name.ToLower() == "ordering";
                }

                DataCollectionChanged(true);
                DataPrepared();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// The base version loads nothing. It only signals DataRequested and, unless the data is
        /// locked, DataPrepared. Subclasses override it to fill the collection.
        /// </summary>
        public virtual void PrepareData()
        {
            DataRequested();

            if (IsDataLock())
                return;


            DataPrepared();

        }

        /// <summary>
        /// Overrideable. Prepares data. Called at first program running and switching modules
        /// </summary>
        public virtual void EnsureData()
        {
            // PrepareData runs when a reload has been requested or no collection exists yet.
            if (_dataRequested || dataCollection == null)
                PrepareData();
        }

        /// <summary>
        /// Creates nad prepares an instance of a special master edit class that is used to create a new form showing properties of one item
        /// </summary>
        /// <param name="editorMode"></param>
        /// <param name="index"></param>
        /// <returns></returns>        
        public virtual MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            // Returns null, so the add, copy and edit actions above show nothing until a subclass
            // overrides this.
            return null;
        }

        /// <summary>
        /// Prepares generic form with user editing controls
        /// </summary>
        /// <param name="frm"></param>
        public virtual void PrepareMasterEditForm(MasterEditForm frm)
        {
            // Subscribes to the form's close and object-updated events, and takes the window title
            // from the client control when it is non-empty. Each call adds the handlers again, so
            // it is called once per form. The client control must implement IMasterEditControl;
            // any failure is logged and rethrown.
            try
            {
                frm.FormClosed += new FormClosedEventHandler(MasterEditFormClosed);

                frm.ObjectUpdatedEvent += new ObjectUpdatedDelegate(MasterEditForm_ObjectUpdatedEvent);
                if (!string.IsNullOrEmpty(((IMasterEditControl)(frm.ClientUserControl)).CurrentWindowText))
                {
                    frm.Text = ((IMasterEditControl)(frm.ClientUserControl)).CurrentWindowText;
                }

                // Only edit-mode forms are kept in openedForms (never twice) and get the sync
                // handler.
                if (frm.EditorMode == EditorModes.emEdit)
                {
                    if (openedForms.IndexOf(frm) == -1)
                        openedForms.Add(frm);
                    frm.OnDataSync += new EventHandler<DataSyncEventArgs>(MasterEditForm_OnDataSync); //Po prvni synchronizaci v edit formu je nutne synchronizace v codebooku vypocitat znovu od zacatku
                }

            }
            catch (Exception e)
            {
                ProtocolSender.Instance.LogException(e);
                throw;
            }
        }

        /// <summary>
        /// Starts an exchange run for a sync requested by an edit form. A missing SyncType is taken
        /// from syncStructure. The request goes to the "Exchange" module's "RunExchangeFromAgend"
        /// method, with downloadChangesFinished as the completion handler and the two trailing
        /// flags passed as given.
        /// </summary>
        private void MasterEditForm_OnDataSync(object sender, DataSyncEventArgs args)
        {
            if (String.IsNullOrEmpty(args.SyncType))
                args.SyncType = syncStructure.SyncType;
            EventHandler<TransferEventArgs> handler = new EventHandler<TransferEventArgs>(downloadChangesFinished);
            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend", args.SyncType, args.All, args.ExchangeMethod, handler, true, false);
        }

        #endregion


    }
}
