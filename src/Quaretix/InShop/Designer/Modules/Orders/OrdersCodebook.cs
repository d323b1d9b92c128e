/*
 * Shows shop orders in a filterable grid, with a detail panel, per-state row colours and icons,
 * menus that move selected orders to another state, and synchronisation and print hooks. Orders
 * are loaded whole in PrepareData, and the state filter is applied afterwards in ApplyOtherFilters
 * by handing a bool array, indexed by state number, to the order collection. Two such arrays are
 * kept: the main selection, which is saved in settings, and a temporary one that, while it exists,
 * overrides the main one for filtering, menu checks and the button caption. The toolbar and
 * context menus are built once in PrepareGUI and rebuilt from the current state collection
 * whenever CustomOrderStates is assigned. Every filter setter ends by refreshing the state button
 * and, if anything changed, requesting a data reload.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.Orders.Properties;
using System.Linq;
using Quaretix.InShop.Designer.WaitForm;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// Order list codebook; it relies on the base class calling the overridden hooks (PrepareGUI,
    /// PrepareData, ApplyOtherFilters, CellValueNeeded, PaintCellBitmap and the filter hooks) and
    /// implements IPrint for the two order print templates.
    /// </summary>
    public class OrdersCodebook : BaseCodebook, IPrint
    {
        /// <summary>
        /// Configuration section under which the space-key choice is stored.
        /// </summary>
        private const string SECTION = "Modules.Orders.OrdersCodebook";
        /// <summary>
        /// Formatted with the machine name and then the user name, so the space-key answer is
        /// remembered separately for each user on each machine.
        /// </summary>
        private const string KEY_CHANGE_ORDERSTATE_BY_SPACE = "ChangeOrderStateBySpace.{0}.{1}";

        /// <summary>
        /// Sync menu entry added by ShowSyncMenu; it starts an exchange run for this codebook's
        /// sync type.
        /// </summary>
        private ToolStripMenuItem tsDownloadSelected;
        /// <summary>
        /// Created from the business core on first use by UpdateOrderStatesGUI or either menu
        /// builder, so code that runs after those can assume it is set.
        /// </summary>
        private CustomOrderStates customOrderStates = null;
        /// <summary>
        /// Detail panel, created on the first selection change and handed the current state
        /// collection every time it is shown.
        /// </summary>
        private OrderDetail orderDetail = null;
        private StatusImagesProvider statusImagesProvider = new StatusImagesProvider();

        /// <summary>
        /// Holds the fourteen status icons that PrepareGUI adds in a fixed order;
        /// GetOrderStatusIconIndex and PaintCellBitmap pick icons by position in this list.
        /// </summary>
        private ImageList imageList;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Filter-toolbar button listing the states to filter by; it stays null if PrepareGUI finds
        /// its buttons already present, and UpdateStatesFilterButton does nothing while it is null.
        /// </summary>
        ToolStripDropDownButton btnSelectState = null;
        /// <summary>
        /// Points to the multi-select toggle inside the latest copy of the state filter menu, so
        /// the MultiStateSelect setter can keep its check mark in sync.
        /// </summary>
        ToolStripMenuItem tsMultiStateSelect = null;

        /// <summary>
        /// Fast filter that was active before the first temporary search; DoDeactivateTempFilters
        /// puts it back when asked to restore.
        /// </summary>
        private FastFilter _backupFastFilter = null;
        private FastFilter _tempFastFilter = null;

        /// <summary>
        /// Cleared once the space-key choice has been read from configuration or answered in the
        /// dialog.
        /// </summary>
        public bool askOnChangeOrderStateBySpace = true;
        /// <summary>
        /// Result of the space-key choice: true lets a plain Space press step the selected orders
        /// to the next state.
        /// </summary>
        private bool changeOrderStateBySpace = false;

        /// <summary>
        /// The two names added to PropertiesForSaving match the public MultiStateSelect and
        /// FilterOrderStates properties; FilterOrderStates converts the selection to and from a
        /// comma-separated string so it can be stored as text.
        /// </summary>
        public OrdersCodebook()
        {
            ExportFileName = "ORDER";
            ImportFileName = "ORDER";
            FilterToolbarControl.DateToolbarVisible = true;
            HelpTopic = "objednavky\\objednavka.html";
            PropertiesForSaving.Add("MultiStateSelect");
            PropertiesForSaving.Add("FilterOrderStates");

            _warnOnEditedAgendOnly = true;
        }

        /// <summary>
        /// Created with Activator.CreateInstance in GetMasterEditFormForEdit, so the type needs a
        /// public parameterless constructor.
        /// </summary>
        private System.Type CLIENT_USER_CONTROL_TYPE = typeof(OrdersCodebookEdit);

        /// <summary>
        /// Main state filter: element i is true when state number i is selected; null means no
        /// state filter. Index 0 matches the Tag of the "All states" menu item, and the clearing
        /// loops start at 1.
        /// </summary>
        private bool[] _selectedStates = null;
        /// <summary>
        /// Temporary state filter set from outside through SetTempStateFilter or
        /// SetTempInnerStateFilter; while it is not null it is used instead of the main selection
        /// and the filter counts as temporary.
        /// </summary>
        private bool[] _tempSelectedStates = null;

        /// <summary>
        /// When false, selecting a state clears every other selected state, so at most one stays
        /// selected; when true, clicks add to or remove from the set.
        /// </summary>
        private bool _multiStateSelect = false;
        /// <summary>
        /// Context-menu copy of the "change state" menu; it is kept as a field because
        /// UpdateContextMenu adds it again after every rebuild of the context menu.
        /// </summary>
        private ToolStripMenuItem btnChangeState = null;

        /// <summary>
        /// Swapping in a state collection may drop states, so the setter first removes selections
        /// that could point at states that no longer exist, then stores the collection and rebuilds
        /// the menus; assigning null makes UpdateOrderStatesGUI load a fresh collection from the
        /// business core.
        /// </summary>
        public CustomOrderStates CustomOrderStates
        {
            set
            {
                if ((customOrderStates != null) && (value != null))
                {
                    // Pruning happens only when the new collection has fewer states and a
                    // selection exists. For example, going from 12 states to 10 with state 11
                    // selected clears index 11 if it was a custom state; built-in states stay
                    // selected.
                    if ((customOrderStates.Count > value.Count) 
                        && ((getSelectedStatesCount(_selectedStates) > 0)
                           || (getSelectedStatesCount(_tempSelectedStates) > 0)
                       ))
                    {
                        // The loop runs to the longer of the two arrays. The arrays keep their
                        // length, so a later menu rebuild still finds an element for every index
                        // up to the old maximum.
                        int statesLength = Math.Max((_selectedStates != null) ? _selectedStates.Length : 0,
                            (_tempSelectedStates != null) ? _tempSelectedStates.Length : 0);
                        for (int i = 1; i < statesLength; i++)
                        {
                            if ((_selectedStates != null) && (i < _selectedStates.Length) && _selectedStates[i])
                            {
                                // customOrderStates still holds the outgoing collection here
                                // because it is replaced only after the loop, so the built-in
                                // check uses the state definitions that the stored index referred
                                // to.
                                CustomOrderState stateInfo = customOrderStates.GetInfo((short)i);
                                if (!stateInfo.IsBuiltIn)
                                { // remove no built in state from filter
                                    _selectedStates[i] = false;
                                }
                            }
                            // Every temporary selection is cleared, built-in or not. This loop is
                            // bounded by the longer of the two arrays, so each is checked before
                            // it is read.
                            if ((_tempSelectedStates != null) && (i < _tempSelectedStates.Length) && _tempSelectedStates[i])
                            {
                                _tempSelectedStates[i] = false;
                            }
                        }
                    }
                }
                // Stored after pruning so that UpdateOrderStatesGUI builds the menus from the new
                // collection with the pruned selections.
                customOrderStates = value;
                UpdateOrderStatesGUI();
            }

            get
            {
                return customOrderStates;
            }
        }

        /// <summary>
        /// Persisted form of the main state filter, for example "1,3"; the temporary filter is
        /// neither read nor written here.
        /// </summary>
        public string FilterOrderStates
        {
            set
            {
                setFilterOrderStates(value);
            }
            get
            {
                return getFilterOrderStatesString();
            }
        }

        /// <summary>
        /// Can be set before the filter menu exists; updateSelectOrderStatesMenu copies the flag
        /// into the menu item when it builds the menu.
        /// </summary>
        public bool MultiStateSelect
        {
            set
            {
                _multiStateSelect = value;
                if (tsMultiStateSelect != null)
                {
                    tsMultiStateSelect.Checked = _multiStateSelect;
                }
            }
            get
            {
                return _multiStateSelect;
            }
        }

        /// <summary>
        /// Picks the wording that matches the number of downloaded orders and shows it as a
        /// temporary info line in the warning panel for 30 seconds.
        /// </summary>
        public void ShowInfoOrdersDownloaded(int count)
        {
            string text = getCountText("DownloadedOrdersInfo", count);
            warningPanel.AddTempInfo(text, null, "InfoOrdersDownloaded", "update", new TimeSpan(0, 0, 30));
        }

        /// <summary>
        /// Joins the indices of the selected main states with commas. For example, [false, true,
        /// false, true] gives "1,3". It returns an empty string when there is no infrastructure or
        /// no main filter.
        /// </summary>
        private string getFilterOrderStatesString()
        {
            string result = String.Empty;

            if ((InstanceInfo.Infrastructure == null) || (_selectedStates == null))
                return result;

            var selectedStatesList = new List<string>();
            for (int i = 0; i < _selectedStates.Length; i++)
            {
                if (_selectedStates[i])
                    selectedStatesList.Add(i.ToString());
            }

            result = String.Join(",", selectedStatesList);
            return result;
        }

        /// <summary>
        /// Rebuilds the main filter from a comma-separated list; each item may be a state number or
        /// the name of a built-in EnumOrderState value. An empty string removes the main filter.
        /// </summary>
        private void setFilterOrderStates(string statesString)
        {
            bool doPrepareData = false;
            if (!String.IsNullOrEmpty(statesString))
            {
                // Nulled first so InitSelectedStates creates a new all-false array; a stored
                // filter therefore replaces the current selection rather than adding to it.
                _selectedStates = null;
                InitSelectedStates();

                foreach (var stateString in statesString.Split(new char[] {','}))
                {
                    try
                    {
                        int index;
                        if (!Int32.TryParse(stateString, out index))
                        { 
                            EnumOrderState builtInState;
                            if (Enum.TryParse<EnumOrderState>(stateString, out builtInState))
                            {
                                index = (int)builtInState;
                            }
                        }

                        // Numbers past the end of the array are skipped. A negative number throws
                        // when used as an index, and the catch below skips that item.
                        if (index < _selectedStates.Length)
                        { 
                            _selectedStates[index] = true;
                            // A reload is requested only if at least one item landed in the array.
                            doPrepareData = true;
                        }
                    }
                    catch (Exception)
                    {
                        // nepodarila se konverze zretezce na hodnotu, neni co delat - breakpoint oznamene musi stat aby se prislo na to proc
                    }
                }

                // More than one item means a multi-state filter was saved, so multi-select is
                // switched on; otherwise the next menu click would collapse the restored set to
                // one state. For example, "1,3" has two items and turns it on. This step never
                // switches it off.
                if (statesString.Split(new char[] { ',' }).Length > 1)
                    MultiStateSelect = true;
            }
            else
            {
                // Clearing an already empty filter requests no reload.
                if (_selectedStates != null)
                {
                    _selectedStates = null;
                    doPrepareData = true;
                }
            }

            // True also refreshes the check marks in the drop-down, because the array changed
            // without going through the menu.
            UpdateStatesFilterButton(true);

            if (doPrepareData)
            {
                DoPrepareData(true);
            }
        }

        /// <summary>
        /// Builds the temporary state filter. "allunfinished", in any letter case, expands to four
        /// built-in state names and gets a fixed button caption. When byInner is true, each
        /// built-in state is expanded to every custom state mapped to it.
        /// </summary>
        private void setTempFilterOrderStates(string statesString, bool byInner)
        {
            string tempFilterCaption = String.Empty;
            switch (statesString.ToLower())
            { 
                case "allunfinished":
                {
                    statesString = "ISSUED,ACCEPTED,PROCESSING,PARTIALLY_EXECUTED";
                    tempFilterCaption = getText("btnselectstate.allunfinished");
                    break;
                }
                default:
                {
                    break;
                }
            }

            bool doPrepareDate = false;

            // The first temporary filter always reloads: once the temporary array exists, every
            // filtering reader switches to it, even if no item matches.
            if (_tempSelectedStates == null)
                doPrepareDate = true;

            if (!String.IsNullOrEmpty(statesString))
            {
                // A new all-false array on every call, so each temporary filter replaces the
                // previous one.
                _tempSelectedStates = createSelectedStates();


                foreach (var stateString in statesString.Split(new char[] { ',' }))
                {
                    try
                    {
                        int index;
                        if (!Int32.TryParse(stateString, out index))
                        {
                            EnumOrderState builtInState;
                            if (Enum.TryParse<EnumOrderState>(stateString, out builtInState))
                            {
                                index = (int)builtInState;
                            }
                        }

                        // In inner mode, a positive number no greater than the count of
                        // EnumOrderState values is read as a built-in state, and all custom states
                        // that GetStatesByInternal returns for it are marked. Other values fall
                        // through to a direct index.
                        if ((byInner) && (index > 0) && (index <= Enum.GetValues(typeof(EnumOrderState)).Length))
                        { 
                            var states = customOrderStates.GetStatesByInternal((EnumOrderState)index);
                            foreach (var state in states)
                            {
                                int stateIndex = state.state;

                                // The custom state number is used as the array index unchecked; if
                                // it is past the end, the exception goes to the catch and the rest
                                // of this item is skipped.
                                _tempSelectedStates[stateIndex] = true;
                                doPrepareDate = true;
                            }
                        }
                        else 
                        { 
                            if (index < _tempSelectedStates.Length)
                            {
                                _tempSelectedStates[index] = true;
                                doPrepareDate = true;
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // nepodarila se konverze zretezce na hodnotu, neni co delat - breakpoint oznamene musi stat aby se prislo na to proc
                    }
                }
                // As with the main filter, a list of several items turns multi-select on.
                if (statesString.Split(new char[] { ',' }).Length > 1)
                    MultiStateSelect = true;
            }
            else
            {
                // An empty string keeps the temporary filter active with nothing selected (an
                // all-false array, not null), so it still overrides the main selection until
                // DoDeactivateTempFilters clears it.
                if (_tempSelectedStates != null)
                {
                    _tempSelectedStates = createSelectedStates();
                    doPrepareDate = true;
                }
            }

            // The alias caption replaces the computed button text only while some state is
            // selected.
            UpdateStatesFilterButton(true, tempFilterCaption);

            if (doPrepareDate)
            {
                // TempFilterChanged runs before the reload so the base class knows a temporary
                // filter is active when the data is refreshed.
                TempFilterChanged();
                DoPrepareData(true);
            }
        }

        /// <summary>
        /// The data lock makes PrepareData return before loading, so reloads requested while
        /// base.LoadSettings restores properties such as FilterOrderStates are skipped; the finally
        /// block releases the lock even if restoring fails.
        /// </summary>
        protected override void LoadSettings()
        {
            LockData();
            try
            {
                base.LoadSettings();

                // If the user has never changed the date filter and none is active after loading,
                // the list opens on the current month.
                if (!FilterToolbarControl.DateToolbar.WasUserChange && !FilterToolbarControl.DateToolbar.IsFilterActive)
                {
                    FilterToolbarControl.DateToolbar.ShorthandPeriod = ShorthandPeriodEnum.ThisMonth;
                    FilterToolbarControl.DateToolbar.IsFilterActive = true;
                }
            }
            finally
            {
                UnlockData();
            }
        }
        #region Inherited methods

        /// <summary>
        /// Nastaveni synchronizacni struktury.
        /// </summary>
        protected override void SetSyncStructure()
        {
            base.SetSyncStructure();

            // The same sync type string is passed to the exchange module by
            // tsDownloadSelected_Click, and all four download and upload directions are enabled.
            syncStructure.SyncType = "ORDERS";
            syncStructure.SyncEnabled = true;
            syncStructure.DownloadAll = true;
            syncStructure.DownloadChanges = true;
            syncStructure.UploadChanges = true;
            syncStructure.UploadAll = true;
        }

        protected override void ShowSyncMenu()
        {
            base.ShowSyncMenu();

            // Built after base.ShowSyncMenu fills the menu; the item borrows the image of the last
            // entry already there, so the base menu must contain at least one item.
            tsDownloadSelected = new System.Windows.Forms.ToolStripMenuItem();
            tsDownloadSelected.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("Normal", "Orders.MenuDownloadSelected");
            tsDownloadSelected.Image = SyncDropDown.DropDownItems[SyncDropDown.DropDownItems.Count - 1].Image;
            tsDownloadSelected.Click += new EventHandler(tsDownloadSelected_Click);
            SyncDropDown.DropDownItems.Add(tsDownloadSelected);
        }

        protected override bool getSupportExportSelected()
        {
            return true;
        }

        /// <summary>
        /// Asks the Exchange module to run an exchange for this codebook's sync type; any exception
        /// is logged through ProtocolSender rather than shown to the user.
        /// </summary>
        private void tsDownloadSelected_Click(object sender, EventArgs e)
        {
                bool doDownloading = true;
 
                if (doDownloading)
                {
                    try
                    {
                        InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgendEx", syncStructure.SyncType, false, 2, true);
                    }
                    catch (Exception ex)
                    {
                        ProtocolSender.Instance.LogException(ex, Infrastructure);
                    }
                }
        }

        /// <summary>
        /// Orders cannot be created from this list.
        /// </summary>
        public override bool SupportAdd()
        {
            return false;
        }

        /// <summary>
        /// For show/edit, a form that is already open for the same order is restored if minimised
        /// and brought to the front, and null is returned so no second form opens. In any other
        /// case a new form is built around the shared data collection.
        /// </summary>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            if (editorMode == EditorModes.emShowEdit)
            {
                MasterEditForm editForm = GetOpenedMasterForm(((BaseBusinessObject)DataCollection[index]).PrimaryKey);
                if (editForm != null)
                {
                    if (editForm.WindowState == FormWindowState.Minimized)
                        editForm.WindowState = FormWindowState.Normal;

                    editForm.Activate();
                    return null;
                }
            }

            MasterEditForm res = new MasterEditForm(GetType().Name, InstanceInfo.Infrastructure, InstanceInfo.Infrastructure.InterModuleMethodInvoker, editorMode);
            res.Codebook = this;
            res.DataCollection = DataCollection;

            // Only an insert form goes without a row index; every other mode points at the row
            // being edited.
            if (editorMode != EditorModes.emInsertNew)
                res.Index = index;

            res.ClientUserControl = (UserControl)System.Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);

            return res;
        }

        /// <summary>
        /// Makes sure a state collection exists, passes it to the detail panel, and rebuilds both
        /// state menus from it. The change-state button is found by name anywhere in the toolbar,
        /// including nested items.
        /// </summary>
        private void UpdateOrderStatesGUI()
        {
            if (customOrderStates == null)
                customOrderStates = new CustomOrderStates(InstanceInfo.Infrastructure.BusinessCore);

            if (orderDetail != null)
                orderDetail.CustomOrderStates = customOrderStates;

            ToolStripItem[] buttons = ToolStrip.Items.Find("btnSetState", true);

            if (buttons.Length > 0 && buttons[0] is ToolStripDropDownButton)
                updateChangeOrderStatesMenu(buttons[0] as ToolStripDropDownButton, btnChangeState);

            if (btnSelectState != null)
            {
                updateSelectOrderStatesMenu(btnSelectState);
            }
        }

        /// <summary>
        /// Hooks the grid key handlers, loads the icons and adds the state buttons. The separator
        /// name is used as a marker so that the buttons and menus are created only once, even if
        /// this runs again.
        /// </summary>
        public override void PrepareGUI()
        {
            base.PrepareGUI();

            var dataGridView = DataGrid;
            dataGridView.KeyUp += new KeyEventHandler(dataGridView_KeyUp);
            dataGridView.KeyDown += new KeyEventHandler(dataGridView_KeyDown);

            #region set gui params
            HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(1303);

            // vycistime a pridame image
            ImageList.Images.Add(Resources.kostka);
            ImageList.Images.Add(Resources.kostka_red);

            // Reused and cleared on later calls so icons are not added twice. The add order sets
            // the indices used elsewhere: 0 blue, 1 dark blue, 2 gray, 3 green, 4 orange, 5 pink,
            // 6 red, 7 violet, 8 yellow, 9 light green, 10 green hand, 11 green warning, 12 green
            // red1, 13 green red3. For example, ACCEPTED maps to 4, the orange icon.
            if (imageList == null)
                imageList = new ImageList();
            else
                imageList.Images.Clear();

            // pridame vlastni image list pro stavy objednavky & menu
            imageList.Images.Add(Resources.status_blue);
            imageList.Images.Add(Resources.status_dark_blue);
            imageList.Images.Add(Resources.status_gray);
            imageList.Images.Add(Resources.status_green);
            imageList.Images.Add(Resources.status_orange);
            imageList.Images.Add(Resources.status_pink);
            imageList.Images.Add(Resources.status_red);
            imageList.Images.Add(Resources.status_violet);
            imageList.Images.Add(Resources.status_yellow);
            imageList.Images.Add(Resources.status_light_green);
            imageList.Images.Add(Resources.status_green_hand);
            imageList.Images.Add(Resources.status_green_warning);
            imageList.Images.Add(Resources.status_green_red1);
            imageList.Images.Add(Resources.status_green_red3);

            UseGridCache = true;
            #endregion

            //  pridat specialni tlacitko na nastaveni stavu objednavek pouze v pripade kdy tlcitko neexistuje
            if (ToolStrip.Items.IndexOfKey("sepOrderStates") == -1)
            {
                // oddelovnik
                ToolStripSeparator tsep = new System.Windows.Forms.ToolStripSeparator();
                // This name is the marker that the guard above looks up.
                tsep.Name = "sepOrderStates";
                ToolStrip.Items.Add(tsep);

                // tlacitko
                ToolStripDropDownButton tsbtn = new ToolStripDropDownButton();
                tsbtn.Name = "btnSetState";
                tsbtn.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1816);
                // Toolbar item 1 must already exist; its image is reused for the new buttons.
                tsbtn.Image = ToolStrip.Items[1].Image;

                // Context-menu copy of the toolbar drop-down; both are filled by the same call
                // below.
                btnChangeState = new ToolStripMenuItem();
                btnChangeState.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1816);
                btnChangeState.Image = ToolStrip.Items[1].Image;

                updateChangeOrderStatesMenu(tsbtn, btnChangeState);

                // toolbar
                ToolStrip.Items.Add(tsbtn);

                // Added only when the base has already filled the context menu; UpdateContextMenu
                // adds it again at the same position after each rebuild.
                if (ContextMenuStrip.Items.Count > 0)
                    ContextMenuStrip.Items.Insert(4, btnChangeState);

                // Lives on the filter toolbar, not the main toolbar; its menu is rebuilt by
                // updateSelectOrderStatesMenu and its caption by UpdateStatesFilterButton.
                btnSelectState = new ToolStripDropDownButton();
                btnSelectState.Name = "btnSelectState";
                btnSelectState.Text = getText("btnSelectState");
                btnSelectState.Image = ToolStrip.Items[1].Image;
                updateSelectOrderStatesMenu(btnSelectState);
                FilterToolbarControl.ToolBar.Items.Add(btnSelectState);
            }
        }

        /// <summary>
        /// Rebuilds the change-state menus of the toolbar button and of the context-menu item in
        /// step. A ToolStripItem can belong to only one collection, so every entry is created
        /// twice.
        /// </summary>
        private void updateChangeOrderStatesMenu(ToolStripDropDownButton statesButton, ToolStripMenuItem statesMenu)
        {
            if (customOrderStates == null)
                customOrderStates = new CustomOrderStates(InstanceInfo.Infrastructure.BusinessCore);

            // Only ToolStripMenuItem entries are removed and disposed; other kinds of items, such
            // as separators, stay in place.
            for (int i = statesButton.DropDownItems.Count - 1; i >= 0; --i)
            { 
                var menuItem = statesButton.DropDownItems[i] as ToolStripMenuItem;
                if (menuItem != null) 
                {
                    statesButton.DropDownItems.RemoveAt(i);
                    menuItem.Dispose();
                }
            }

            for (int i = statesMenu.DropDownItems.Count - 1; i >= 0; --i)
            { 
                var menuItem = statesMenu.DropDownItems[i] as ToolStripMenuItem;
                if (menuItem != null) 
                {
                    statesMenu.DropDownItems.RemoveAt(i);
                    menuItem.Dispose();
                }
            }

            foreach (CustomOrderState state in customOrderStates)
            {
                var menuItem = new ToolStripMenuItem();
                menuItem.Text = GetOrderStatusText(state);
                // btn_ChangeOrderState unboxes this Tag as short, so it must hold the state number
                // exactly as a boxed short.
                menuItem.Tag = state.state;
                menuItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                menuItem.Image = imageList.Images[GetOrderStatusIconIndex(state)];

                menuItem.Click += new EventHandler(btn_ChangeOrderState);
                statesButton.DropDownItems.Add(menuItem);

                // do menu kontextu pridam take, postaru se o to aby byly stale v synchronu
                var menuItem2 = new ToolStripMenuItem();
                menuItem2.Text = GetOrderStatusText(state);
                menuItem2.Tag = state.state;
                menuItem2.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                menuItem2.Image = imageList.Images[GetOrderStatusIconIndex(state)];
                menuItem2.Click += new EventHandler(btn_ChangeOrderState);
                statesMenu.DropDownItems.Add(menuItem2);
            }

            // presuneme konfiruraci stavu sem, aby byly na konci menu
            var defineItem = new ToolStripMenuItem();
            defineItem.Text = getText("tsMenuDefineStates");
            defineItem.Image = Resources.settings;
            defineItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            defineItem.Click += new EventHandler(tsDefineStates_Click);
            statesMenu.DropDownItems.Add(defineItem);

            defineItem = new ToolStripMenuItem();
            defineItem.Text = getText("tsMenuDefineStates");
            defineItem.Image = Resources.settings;
            defineItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            defineItem.Click += new EventHandler(tsDefineStates_Click);
            statesButton.DropDownItems.Add(defineItem);
        }

        /// <summary>
        /// Rebuilds the state filter menu: "All states" (Tag 0), a separator, one checkable item
        /// per state, a separator, and an options submenu with the multi-select toggle. Check marks
        /// come from the temporary selection if it exists, otherwise from the main one.
        /// </summary>
        private void updateSelectOrderStatesMenu(ToolStripDropDownButton statesButton)
        {
            if (customOrderStates == null)
                customOrderStates = new CustomOrderStates(InstanceInfo.Infrastructure.BusinessCore);

            for (int i = statesButton.DropDownItems.Count - 1; i >= 0; --i)
            {
                // Unlike the change-state menus, every item is removed here, separators included,
                // because the whole menu is rebuilt.
                var menuItem = statesButton.DropDownItems[i];
                if (menuItem != null)
                {
                    statesButton.DropDownItems.RemoveAt(i);
                    menuItem.Dispose();
                }
            }

            bool[] selectedStates = _selectedStates;
            if (_tempSelectedStates != null)
                selectedStates = _tempSelectedStates;
            int selectedCount = getSelectedStatesCount(selectedStates);

            // zajisti ze se vsechno nastavi dobre pro default 
            var defaultMenuItem = new ToolStripMenuItem();
            defaultMenuItem.Text = getText("AllStates");
            // Tag 0 marks the "All states" item: btn_SelectOrderState clears the main filter for
            // it, and UpdateStatesFilterButton checks it only when nothing is selected.
            defaultMenuItem.Tag = 0;
            defaultMenuItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            defaultMenuItem.Image = null;

            defaultMenuItem.Click += new EventHandler(btn_SelectOrderState);
            defaultMenuItem.Checked = (selectedCount == 0);
            statesButton.DropDownItems.Add(defaultMenuItem);

            // odelovnik
            var separator = new ToolStripSeparator();
            statesButton.DropDownItems.Add(separator);

            foreach (CustomOrderState state in customOrderStates)
            {
                var menuItem = new ToolStripMenuItem();
                menuItem.Text = GetOrderStatusText(state);
                // Stored as a boxed int so that the (int) unboxing in btn_SelectOrderState and the
                // "is int" test in UpdateStatesFilterButton both accept it.
                menuItem.Tag = Convert.ToInt32(state.state);
                menuItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                menuItem.Image = imageList.Images[GetOrderStatusIconIndex(state)];
                menuItem.Click += new EventHandler(btn_SelectOrderState);

                // The array is indexed by state number, so it has to be at least MaxState+1 long
                // for the current collection.
                if ((selectedStates != null) && (selectedStates[state.state]))
                    menuItem.Checked = true;

                statesButton.DropDownItems.Add(menuItem);
            }

            // odelovnik
            separator = new ToolStripSeparator();
            statesButton.DropDownItems.Add(separator);

            // menu s konfiguraci
            var configureItem = new ToolStripMenuItem();
            configureItem.Text = getText("btnSelectStateOptions");

            statesButton.DropDownItems.Add(configureItem);

            var multiSelectItem = new ToolStripMenuItem();
            multiSelectItem.Text = getText("btnSelectStateOptions.Multi");
            multiSelectItem.Click += new EventHandler(multiSelectItem_Click);
            // The field always points to the newest toggle; older menu items were disposed above.
            tsMultiStateSelect = multiSelectItem;
            tsMultiStateSelect.Checked = _multiStateSelect;
            configureItem.DropDownItems.Add(multiSelectItem);
        }

        /// <summary>
        /// Opens a settings page through the ContentPanel module, passing the settings module id
        /// and a fixed tree item number.
        /// </summary>
        private void tsDefineStates_Click(object sender, EventArgs e)
        {
            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("ContentPanel",
                "ShowTreeItem", InstanceInfo.SettingsModuleGuid, 900120);
        }

        /// <summary>
        /// Only flips the mode; the current selection is left as it is, and the next click applies
        /// the new rule.
        /// </summary>
        private void multiSelectItem_Click(object sender, EventArgs e)
        {
            _multiStateSelect = !_multiStateSelect;
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem != null)
                menuItem.Checked = _multiStateSelect;
        }

        /// <summary>
        /// DataRequested runs before the lock check. While data is locked (see LoadSettings) it
        /// returns without loading and without calling DataPrepared.
        /// </summary>
        public override void PrepareData()
        {
            this.DataRequested();

            if (IsDataLock())
            {
                return;
            }

            // Loads every order; state filtering is applied later in ApplyOtherFilters.
            DataCollection = new SortedCollection(InstanceInfo.Infrastructure.BusinessCore.GetOrders());
            FilterToolbarControl.ViewSortedButtonVisible = false;

            this.DataPrepared();
        }

        /// <summary>
        /// Gives the order collection the active state array and reports whether a state filter
        /// restricts the list. It also picks the key of the text shown when the filtered list is
        /// empty.
        /// </summary>
        protected override bool ApplyOtherFilters()
        {
            bool result = false;

            if (DataCollection != null)
            {
                // The temporary selection, if any, replaces the main one. The array is passed to
                // the collection even when null; the collection is assumed to be an
                // OrderCollection.
                bool[] selectedStates = _selectedStates;
                if (_tempSelectedStates != null)
                    selectedStates = _tempSelectedStates;

                ((OrderCollection)DataCollection.BasicCollection).OrderStates = selectedStates;

                int selectedCount = getSelectedStatesCount(selectedStates);
                result = selectedCount > 0;
                // One selected state gives the singular key and several give the plural key. For
                // example, 1 gives "SelectedState", 3 gives "SelectedStates", and 0 gives no key.
                if (selectedCount == 1)
                    _otherFilterEmptyKey = "SelectedState";
                else if (selectedCount > 0) 
                    _otherFilterEmptyKey = "SelectedStates";
                else
                    _otherFilterEmptyKey = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Marks the "orderstate" column as filtered when any state is selected, and the
        /// "documentnumber" column when the active fast filter searches by order document number.
        /// Any answer from the base class takes priority.
        /// </summary>
        protected override bool IsOtherFilterActive(string colName)
        {
            bool result = base.IsOtherFilterActive(colName);

            if ((!result) && (colName.ToLower() == "orderstate"))
            {
                bool[] selectedStates = _selectedStates;
                if (_tempSelectedStates != null)
                    selectedStates = _tempSelectedStates;

                int selectedCount = getSelectedStatesCount(selectedStates);
                return selectedCount > 0;
            }

            else if ((!result) && (colName.ToLower() == "documentnumber"))
            {
                // Same constraint that isSearchFilterByOrderNumber uses to find the document
                // number search.
                if ((FilterToolbarControl.ActiveFastFilter != null) && (FilterToolbarControl.ActiveFastFilter.Filter.ContainsConstraint("OrderDocumentNumber")))
                    return true;
            }


            return result;
        }

        /// <summary>
        /// Returns 0 for a null or empty array, which every caller reads as "no state filter".
        /// </summary>
        private int getSelectedStatesCount(bool[] selectedStates) 
        {
            if ((selectedStates == null) || (selectedStates.Length == 0))
                return 0;

            int count = 0;
            for (int i = 0; i < selectedStates.Length; i++)
            {
                if (selectedStates[i])
                    count++;
            }
        
            return count;
        }

        /// <summary>
        /// Returns the lowest selected index, or null when nothing is selected.
        /// </summary>
        private short? getFirstSelectedState(bool[] selectedStates)
        {
            if ((selectedStates == null) || (selectedStates.Length == 0))
                return null;

            for (short i = 0; i < selectedStates.Length; i++)
            {
                if (selectedStates[i])
                    return i;
            }

            return null;
        }

        /// <summary>
        /// The contact name column has no single field to filter on, so it is filtered on first
        /// name, last name and firm name together.
        /// </summary>
        protected override string[] getConstraintNames(string colName)
        {
            switch (colName.ToLower())
            {
                case "contactaddressname":
                    return "firstname;lastname;firmname".Split(new char[] { ';' });

                default:
                    return base.getConstraintNames(colName);
            }
        }

        /// <summary>
        /// A custom name wins; otherwise the built-in state's text is used. Null gets the
        /// "undefined" text.
        /// </summary>
        private string GetOrderStatusText(CustomOrderState state)
        { 
            if (state == null)
                return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Undefined");

            if (!String.IsNullOrEmpty(state.CustomName))
                return state.CustomName;

            return GetOrderStatusText(state.builtInState);
        }

        /// <summary>
        /// Most built-in states use numbered language strings; these states use module keys, and
        /// any other value gets string 1364.
        /// </summary>
        private string GetOrderStatusText(EnumOrderState state)
        {
            switch (state)
            {
                case EnumOrderState.ACCEPTED:     
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1317);
                    }

                case EnumOrderState.FINISHED:
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1319);
                    }

                case EnumOrderState.PROCESSING:
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1324);
                    }

                case EnumOrderState.REACTION:
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1318);
                    }

                case EnumOrderState.PARTIALLY_EXECUTED:
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1321);
                    }

                case EnumOrderState.SHIPPED:
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1322);
                    }

                case EnumOrderState.CANCELLED:
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1323);
                    }

                case EnumOrderState.ISSUED:
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1320);
                    }

                case EnumOrderState.UNEXECUTABLE:
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1958);
                    }

                // These states have no numbered language string; their text comes from module keys
                // such as "OrdersCodebook.OrderState.SUCCESSFULLY_DELIVERED".
                case EnumOrderState.RETURNED_COMPLAINT:
                case EnumOrderState.UNDELIVERED:
                case EnumOrderState.RETURNED_TRIALPERIOD:
                case EnumOrderState.SUCCESSFULLY_DELIVERED:
                    {
                        return getText("OrderState." + state.ToString());
                    }

                default:
                    {
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1364);
                    }
            }
        }

        /// <summary>
        /// Icons depend only on the built-in state, so custom states mapped to the same built-in
        /// state share its icon.
        /// </summary>
        private int GetOrderStatusIconIndex(CustomOrderState stateInfo)
        { 
            return GetOrderStatusIconIndex(stateInfo.builtInState);
        }

        /// <summary>
        /// Indices refer to positions in imageList as filled in PrepareGUI. PROCESSING and REACTION
        /// share the red icon, and SHIPPED shares index 0 with the default.
        /// </summary>
        private int GetOrderStatusIconIndex(EnumOrderState state)
        {
            switch (state)
            {
                case EnumOrderState.ACCEPTED:
                    {
                        return 4;
                    }

                case EnumOrderState.FINISHED:
                    {
                        return 3;
                    }

                case EnumOrderState.PROCESSING:
                    {
                        return 6;
                    }

                case EnumOrderState.REACTION:
                    {
                        return 6;
                    }

                case EnumOrderState.PARTIALLY_EXECUTED:
                    {
                        return 8;
                    }

                case EnumOrderState.SHIPPED:
                    {
                        return 0;
                    }

                case EnumOrderState.CANCELLED:
                    {
                        return 5;
                    }

                case EnumOrderState.ISSUED:
                    {
                        return 7;
                    }
                case EnumOrderState.RETURNED_COMPLAINT:
                    {
                        return 13;
                    }

                case EnumOrderState.UNEXECUTABLE:
                    {
                        return 9;
                    }

                case EnumOrderState.UNDELIVERED:
                    {
                        return 11;
                    }

                case EnumOrderState.RETURNED_TRIALPERIOD:
                    {
                        return 12;
                    }

                case EnumOrderState.SUCCESSFULLY_DELIVERED:
                    {
                        return 10;
                    }

                default:
                    {
                        return 0;
                    }
            }
        }

        /// <summary>
        /// Without infrastructure the caption is empty instead of failing on the language manager.
        /// </summary>
        public override string ModalWindowCaption
        {
            get
            {
                if (InstanceInfo.Infrastructure != null)
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1302);
                else
                    return String.Empty;
            }
        }

        #endregion
               
        /// <summary>
        /// Shows a wait cursor while the detail panel loads; the finally block resets it even if
        /// loading throws.
        /// </summary>
        public override void GridSelectionChanged()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                ShowOrderDetail();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Creates the detail panel on first use and docks it into the detail area. It then shows
        /// the order in the first selected row, or hides the panel and clears it when no row is
        /// selected.
        /// </summary>
        private void ShowOrderDetail()
        {
            if (orderDetail == null)
            {
                orderDetail = new OrderDetail(InstanceInfo.Infrastructure);
                DetailClientArea.Controls.Add(orderDetail);
                orderDetail.Dock = DockStyle.Fill;
            }

            // Passed again on every call because the state collection may have been replaced since
            // the panel was created.
            orderDetail.CustomOrderStates = customOrderStates;

            if (DataGrid.SelectedRows.Count > 0)
            {
                orderDetail.Visible = true;
                orderDetail.ShowOrderDetails((Order)(GetItemFromCollection(DataGrid.SelectedRows[0].Index)) );
            }
            else
            {
                orderDetail.Visible = false;
                orderDetail.ShowOrderDetails(null);
            }
        }

        /// <summary>
        /// The base rebuilds the context menu, so the change-state item has to be added again each
        /// time. Item 5 is disabled before the insertion at 4, so the disabled item is the base
        /// menu's sixth entry, which then moves to index 6.
        /// </summary>
        protected override void UpdateContextMenu()
        {
            base.UpdateContextMenu();

            ContextMenuStrip.Items[5].Enabled = false;

            if (btnChangeState != null)
                ContextMenuStrip.Items.Insert(4, btnChangeState);
        }


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // OrdersCodebook
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "OrdersCodebook";
            this.ShowDetailClientArea = true;
            this.ResumeLayout(false);

        }

        #endregion 


        public override void LoadFirstChars()
        {
        }

        public override void ApplyFirstCharSelection()
        {
        }

        /// <summary>
        /// Reloads the list, then stores the chosen first-character filter under
        /// "FirstCharForStore" in the module's configuration section.
        /// </summary>
        public override void OnFirstCharChanged()
        {
            PrepareData();

            InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),
                "FirstCharForStore", FilterToolbarControl.SelectedCharFilter);
        }

        /// <summary>
        /// Restores the stored first-character filter only if one was saved earlier.
        /// </summary>
        public void FilterToolbarControl_OnLoadFirstChar(object sender, EventArgs e)
        {
            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(), "FirstCharForStore"))
                FilterToolbarControl.SelectedCharFilter = InstanceInfo.Infrastructure.SQLConfig.ReadString(InstanceInfo.GetSQLConfigModuleSectionName(), "FirstCharForStore");
        }

        /// <summary>
        /// Moves each selected order to the state in the clicked item's Tag, but only if
        /// GetNextAvailableStates lists that state for the order. Otherwise it explains why, and
        /// the user can continue with the next order (OK) or stop (Cancel). The list is then
        /// reloaded and the detail panel refreshed.
        /// </summary>
        private void btn_ChangeOrderState(object sender, EventArgs e)
        {
            short stateTag = (short)((ToolStripMenuItem)sender).Tag;


            WaitFormHelper waitForm = new WaitFormHelper(InstanceInfo.Infrastructure,false);
            try
            {
                waitForm.SetInfoLabel(InstanceInfo.Infrastructure.LanguageManager.GetString(1817));
                // One progress step per selected row; a cancelled row breaks out before its step
                // is counted.
                waitForm.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
                waitForm.Show();

                for (int i = 0; i <= DataGrid.SelectedRows.Count - 1; i++)
                {
                    Order order = (Order)(DataCollection[DataGrid.SelectedRows[i].Index]);

                    CustomOrderState neededState = customOrderStates.GetInfo(stateTag);
                    CustomOrderStates availableStates = customOrderStates.GetNextAvailableStates(order, false);

                    // The move is allowed only when the requested state is among the states the
                    // order may move to next.
                    if (availableStates.IndexOf(stateTag) > -1)
                    {
                        order.PrepareForUpdate();
                        order.OrderState = stateTag;

                        // Dates are set according to the built-in state behind the custom target:
                        // an accepted target sets AcceptedOn and a finished one sets ExecutedOn.
                        switch (customOrderStates.GetInfo(stateTag).builtInState)
                        { 
                            case EnumOrderState.ACCEPTED:
                                {
                                    order.AcceptedOn = DateTime.Now;
                                    break;
                                }

                            case EnumOrderState.FINISHED:
                                {
                                    order.ExecutedOn = DateTime.Now;
                                    break;
                                }
                        }
                        order.Save(false);
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder();
                        // A finished order gets a message of its own. Any other order gets a
                        // message naming its current state and the requested state, followed by
                        // one line for each state that is allowed.
                        if (order.OrderState == (short)EnumOrderState.FINISHED)
                        {
                            sb.Append(String.Format(
                                InstanceInfo.Infrastructure.LanguageManager.GetString(1926), 
                                order.DocumentNumber));
                        }
                        else
                        {
                            sb.Append(String.Format(
                                InstanceInfo.Infrastructure.LanguageManager.GetString(1819), 
                                    order.DocumentNumber, GetOrderStatusText((EnumOrderState)order.OrderState), GetOrderStatusText(neededState)));

                            foreach (CustomOrderState state in availableStates)
                            {
                                sb.Append(String.Format(
                                    InstanceInfo.Infrastructure.LanguageManager.GetString(1820),
                                        GetOrderStatusText(state))); 
                            }
                        }

                        // Cancel stops processing the remaining rows; OK continues with the next
                        // one. Orders already saved stay changed either way.
                        if (StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(1818),
                            sb.ToString(),
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                            break;

                    }
                    waitForm.SetProgressBarValue(i + 1);
                } // for - pro vsechny vybrane radky
            
                waitForm.SetInfoLabel(InstanceInfo.Infrastructure.LanguageManager.GetString(527)); // nacitam polozky
                // Reloads after the loop so the grid shows the saved states and the filter is
                // applied again.
                PrepareData();
                DataGrid.Refresh();
                GridSelectionChanged();

            }
            finally
            {
                Cursor.Current = Cursors.Default;
                waitForm.Dispose();
            }
        }

        /// <summary>
        /// Handles a click on the state filter menu. Any click ends the temporary filter first. Tag
        /// 0 clears the main filter; any other tag toggles that state in the main filter, keeping
        /// it the only one unless multi-select is on.
        /// </summary>
        private void btn_SelectOrderState(object sender, EventArgs e)
        {
            int stateTag = (int)((ToolStripMenuItem)sender).Tag;
            ToolStripMenuItem statesMenu = (ToolStripMenuItem)sender;

            if (_tempSelectedStates != null)
            { 
                _tempSelectedStates = null;
                TempFilterChanged();
            }

            if (stateTag == 0)
            {
                _selectedStates = null;
                // "All states" unchecks every state item and stays the only checked entry.
                uncheckOtherDropDownButtons(statesMenu, btnSelectState);
                statesMenu.Checked = true;
            }
            else
            {
                bool[] selectedStates = _selectedStates;
                if (_tempSelectedStates != null)
                    selectedStates = _tempSelectedStates;

                if (selectedStates == null)
                {
                    // The main array is created on the first state click.
                    InitSelectedStates();
                    selectedStates = _selectedStates;
                }

                // toggleSelectedOrderState changes the array; the menu check mark follows its
                // result.
                bool selected = toggleSelectedOrderState((short)stateTag, selectedStates);
                statesMenu.Checked = selected;
                if (selected)
                {
                    // A newly selected state is drawn in the active filter colour and unchecks
                    // "All states" (item 0). In single mode the other items are unchecked too,
                    // matching the array.
                    statesMenu.ForeColor = FilterToolbarControl.DateToolbar.ActiveFilterColor;
                    ((ToolStripMenuItem)(btnSelectState.DropDownItems[0])).Checked = false;
                    if (!_multiStateSelect)
                    { 
                        uncheckOtherDropDownButtons(statesMenu, btnSelectState);
                    }
                }
                else
                    statesMenu.ForeColor = FilterToolbarControl.ForeColor;
            }

            // False because this handler has already set the menu check marks.
            UpdateStatesFilterButton(false);
            DoPrepareData(true);
        }

       

        /// <summary>
        /// Refreshes the button without a caption override.
        /// </summary>
        private void UpdateStatesFilterButton(bool withDropDowns)
        {
            UpdateStatesFilterButton(withDropDowns, String.Empty);
        }

        /// <summary>
        /// Sets the filter button's colour and caption from the effective selection, and can also
        /// refresh the menu check marks. With one state selected, the caption is the custom name,
        /// then the module key "btnSelectState.&lt;state&gt;", then the status text. With several,
        /// the "MoreStates" text shows the count. For example, three states put 3 in the format
        /// string.
        /// </summary>
        private void UpdateStatesFilterButton(bool withDropDowns, string buttonCaption)
        {
            if (btnSelectState == null)
                return;

            bool[] selectedStates = _selectedStates;
            if (_tempSelectedStates != null)
                selectedStates = _tempSelectedStates;

            int selectedCount = getSelectedStatesCount(selectedStates);
            bool selectedAny = selectedCount > 0;

            if (selectedAny)
            {
                btnSelectState.ForeColor = FilterToolbarControl.ActiveFilterColor;
                if (selectedCount == 1)
                {
                    short? stateIndex = getFirstSelectedState(selectedStates);
                    EnumOrderState builtInIndex = EnumOrderState.PROCESSING;

                    if (stateIndex.HasValue)
                        builtInIndex = (EnumOrderState)stateIndex.Value;

                    // The enum overload of GetInfo is used, so the single selected index is read
                    // as a built-in state number.
                    CustomOrderState state = customOrderStates.GetInfo(builtInIndex);
                    string buttonText = state.CustomName;
                    if (String.IsNullOrEmpty(buttonText))
                    { 
                        string key = "btnSelectState." + builtInIndex.ToString();
                        buttonText = getText(key);
                        if (String.IsNullOrEmpty(buttonText))
                            buttonText = GetOrderStatusText(state);
                    }

                    btnSelectState.Text = buttonText;
                }
                else
                {
                    btnSelectState.Text = String.Format(getText("btnSelectState.MoreStates"), selectedCount);
                }
                 
                // An override caption, such as the one for the "allunfinished" alias, applies only
                // while a state is selected.
                if (!String.IsNullOrEmpty(buttonCaption))
                    btnSelectState.Text = buttonCaption;
            }
            else
            {
                btnSelectState.ForeColor = FilterToolbarControl.ForeColor;
                btnSelectState.Text = getText("btnSelectState");
            }

            if (withDropDowns)
            {
                bool selected = false;
                // Only menu items with an int Tag are updated, so separators and the options
                // submenu are skipped. Tag 0 is checked when nothing is selected; any other tag
                // reflects its element, and an index past the end of the array counts as not
                // selected.
                foreach (ToolStripItem menuItem in btnSelectState.DropDownItems)
                {
                    var toolStripMenuItem = menuItem as ToolStripMenuItem;
                    if (toolStripMenuItem != null)
                    {
                        if (toolStripMenuItem.Tag != null && toolStripMenuItem.Tag is int)
                        {
                            int index = (int)toolStripMenuItem.Tag;
                            if (index == 0)
                            {
                                toolStripMenuItem.Checked = (selectedCount == 0);
                            }
                            else
                            {
                                selected = (selectedStates != null) && (selectedStates.Length > index) && selectedStates[index];
                                toolStripMenuItem.Checked = selected;
                                if (selected)
                                    toolStripMenuItem.ForeColor = FilterToolbarControl.ActiveFilterColor;
                                else
                                    toolStripMenuItem.ForeColor = FilterToolbarControl.ForeColor;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks and recolours every menu item except the one given, "All states" included;
        /// items that are not ToolStripMenuItem are skipped.
        /// </summary>
        private void uncheckOtherDropDownButtons(ToolStripMenuItem menuItem, ToolStripDropDownButton parentButton)
        {
            if (parentButton != null)
            { 
                foreach (ToolStripItem parentMenuItem in parentButton.DropDownItems)
                {
                    if ((parentMenuItem != null) && (parentMenuItem is ToolStripMenuItem) && (parentMenuItem != menuItem))
                    {
                        var toolStripMenuItem = parentMenuItem as ToolStripMenuItem;
                        toolStripMenuItem.Checked = false;
                        parentMenuItem.ForeColor = FilterToolbarControl.ForeColor;
                    }
                }
            }
        }

        /// <summary>
        /// Flips one state and returns its new value. In single-select mode, selecting a state
        /// clears all others from index 1 upward. For example, [F,T,F,F] with 3 toggled gives
        /// [F,F,F,T], and toggling 3 again gives all false; deselecting never touches other
        /// entries.
        /// </summary>
        private bool toggleSelectedOrderState(short state, bool[] selectedStates)
        {
            bool wasSelected =  selectedStates[state];
            bool nowSelected = !wasSelected;
            selectedStates[state] = nowSelected;

            if (nowSelected && (!_multiStateSelect))
            {
                for (int i = 1; i < selectedStates.Length; i++)
                {
                    if (i != state)
                        selectedStates[i] = false;
                }
            }
            
            return nowSelected;
        }

        /// <summary>
        /// Does nothing if the main array already exists.
        /// </summary>
        private void InitSelectedStates()
        {
            if (_selectedStates == null)
            {
                _selectedStates = createSelectedStates();
            }
        }

        /// <summary>
        /// Sized MaxState+1 so the highest state number is a valid index. For example, MaxState 12
        /// gives 13 slots, 0 to 12.
        /// </summary>
        private bool[] createSelectedStates()
        { 
            bool[] result = new bool[customOrderStates.MaxState + 1];

            for (int i = 0; i < result.Length; i++)
                result[i] = false;

            return result;
        }

        /// <summary>
        /// Colours the whole row by the order's built-in (inner) state; custom states therefore
        /// share their built-in state's colour. The icon is drawn only in the column displayed
        /// first, 2 pixels from the left and 3 from the top, using the same indices as
        /// GetOrderStatusIconIndex.
        /// </summary>
        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            Order order = (Order)(GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex));

            if (order == null) return;

            // DisplayIndex is the column's position on screen, so the icon follows whichever
            // column the user has moved to the front.
            int currDisplayIndex = DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].DisplayIndex;

            e.ImageXPos = 2;
            e.ImageYPos = 3;
            switch ((EnumOrderState)order.InnerOrderState)
            {
                case EnumOrderState.ACCEPTED:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Accepted).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 4;
                        }
                        break;
                    }

                case EnumOrderState.FINISHED:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Executed).FirstColor;
                        if (currDisplayIndex == 0) 
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 3;
                        }
                        break;
                    }

                case EnumOrderState.PROCESSING:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Processing).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 6;
                        }
                        break;
                    }
                case EnumOrderState.ISSUED:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Issued).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 7;
                        }
                        break;
                    }

                case EnumOrderState.PARTIALLY_EXECUTED:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_PartiallyExecuted).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 8;
                        }
                        break;
                    }
                case EnumOrderState.CANCELLED:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Stopped).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 5;
                        }
                        break;
                    }
                case EnumOrderState.REACTION:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Waiting).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 6;
                        }
                        break;
                    }
                case EnumOrderState.SHIPPED:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Sent).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 0;
                        }
                        break;
                    }
                case EnumOrderState.UNEXECUTABLE:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Error).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 9;
                        }
                        break;
                    }
                case EnumOrderState.SUCCESSFULLY_DELIVERED:
                    {
                        // Delivered orders reuse the executed colour, while undelivered and both returned
                        // states reuse the error colour.
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Executed).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 10;
                        }
                        break;
                    }

                case EnumOrderState.UNDELIVERED:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Error).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 11;
                        }
                        break;
                    }

                case EnumOrderState.RETURNED_TRIALPERIOD:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Error).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 12;
                        }
                        break;
                    }

                case EnumOrderState.RETURNED_COMPLAINT:
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.Order_Error).FirstColor;
                        if (currDisplayIndex == 0)
                        {
                            e.ImageList = imageList;
                            e.ImageIndex = 13;
                        }
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// All module texts are looked up under the "OrdersCodebook." prefix.
        /// </summary>
        private string getText(string key)
        { 
            return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook." + key);
        }

        /// <summary>
        /// Starts from the base key, then tries key.0 up to key.N with N = min(10, count); the last
        /// non-empty text wins. For example, with count 3 and only key.1 defined, key.1 is used;
        /// with count 25, keys up to key.10 are tried. A negative count runs no iterations. The
        /// count then fills {0}.
        /// </summary>
        private string getCountText(string key, int count)
        {
            string result = getText(key);

            for (int i = 0; i <= Math.Min(10, count); i++)
            {
                var checkText = getText(key + "." + i.ToString());
                if (!String.IsNullOrEmpty(checkText))
                    result = checkText;
            }

            return String.Format(result, count);
        }

        protected override void CellValueNeeded(Object sender, DataGridViewCellValueEventArgs e)
        {

            // Sets the cell text for each column by its definition name; columns not handled here
            // go to the base class.
            Order order = (Order)(GetItemFromCollection(e.RowIndex));
            string columnName = DataGrid.GridDefinition.Columns[e.ColumnIndex].Name;

            if (columnName.CompareTo("documentnumber") == 0 || columnName.CompareTo("createon") == 0)
            {
                base.CellValueNeeded(sender, e);
            }
            else if (columnName.CompareTo("acceptedon") == 0)
            {
                // DateTime.MinValue means the date was never set, so the cell stays empty instead
                // of showing that value.
                if (order.AcceptedOn != System.DateTime.MinValue)
                    base.CellValueNeeded(sender, e);
                else
                    e.Value = String.Empty;
            }
            else if (columnName.CompareTo("executedon") == 0)
            {
                if (order.ExecutedOn != System.DateTime.MinValue)
                    base.CellValueNeeded(sender, e);
                else
                    e.Value = String.Empty;
            }
            else if (columnName.CompareTo("orderstate") == 0)
            {
                // The custom state's name is preferred. If the state number is unknown, the inner
                // state is used when it is a built-in one; otherwise the undefined text is shown.
                CustomOrderState customOrderState = customOrderStates.GetInfo(order.OrderState);
                if (customOrderState != null)
                    e.Value = GetOrderStatusText(customOrderState);
                else
                {
                    if (CustomOrderState.isBuiltInState(order.InnerOrderState)) 
                        e.Value = GetOrderStatusText((EnumOrderState)order.InnerOrderState);
                    else
                        e.Value = getText("OrderState.Undefined");
                }
            }
            else if (columnName.CompareTo("deliveryaddressname") == 0)
            {
                // The order's own delivery address is preferred, then the account holder's. The
                // name is joined to the address with ", ", and the comma is left out when the name
                // is blank. With neither address present, the value is left as it was.
                if (order.DeliveryAddress != null)
                { //{jmeno} {prijmeni} {tel}
                    string addressString = order.DeliveryAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME).Trim();
                    e.Value =  addressString
                            + (addressString != String.Empty ? ", " : "")
                            + order.DeliveryAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.ADDRESS);
                }
                else if ((order.OrderingAccount != null) && (order.OrderingAccount.Subject != null) &&
                    (order.OrderingAccount.Subject.DeliveryAddress != null))
                { //{jmeno} {prijmeni} {tel}
                    string addressString = order.OrderingAccount.Subject.DeliveryAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME).Trim();
                    e.Value = addressString
                            + (addressString != String.Empty ? ", " : "")
                            + order.OrderingAccount.Subject.DeliveryAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.ADDRESS); 
                }

            }

            else if (columnName.CompareTo("merchantpriceandpayment") == 0)
                e.Value = order.Currency.FormatPrice(order.MerchantPriceAndPayment);
            else if (columnName.CompareTo("merchantpriceandpaymentvat") == 0)
                e.Value = order.Currency.FormatPrice(order.MerchantPriceAndPaymentWithVAT);


            else if (columnName.CompareTo("merchantprice") == 0)
                e.Value = order.Currency.FormatPrice(order.MerchantPrice);
            else if (columnName.CompareTo("merchantpricevat") == 0)
                e.Value = order.Currency.FormatPrice(order.MerchantPriceWithVAT);

            else if (columnName.CompareTo("cancelledrequested") == 0)
                e.Value = order.CancelRequested ? InstanceInfo.Infrastructure.LanguageManager.GetString(1325) : InstanceInfo.Infrastructure.LanguageManager.GetString(1326);
            else if (columnName.CompareTo("accounted") == 0)
                e.Value = order.Accounted ? InstanceInfo.Infrastructure.LanguageManager.GetString(1325) : InstanceInfo.Infrastructure.LanguageManager.GetString(1326);

            else if (columnName.CompareTo("contactaddressname") == 0)
            {
                // The contact columns use the account holder's contact address when it exists, and
                // otherwise the order's delivery address.
                if ((order.OrderingAccount.Subject != null) && (order.OrderingAccount.Subject.ContactAddress != null))
                    e.Value = order.OrderingAccount.Subject.ContactAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME);
                else
                    e.Value = order.DeliveryAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME);
            }
            else if (columnName.CompareTo("contactaddress") == 0)
            {
                if ((order.OrderingAccount.Subject != null) && (order.OrderingAccount.Subject.ContactAddress != null))
                {
                    string contactAddressString = order.OrderingAccount.Subject.ContactAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME).Trim();

                    e.Value = contactAddressString
                            + ((contactAddressString != String.Empty) ? ", " : "") 
                            + order.OrderingAccount.Subject.ContactAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.ADDRESS); 
                }
                else
                {
                    string addressString = order.DeliveryAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME).Trim();

                    e.Value = addressString
                            + ((addressString != String.Empty) ? ", " : "")
                            + order.DeliveryAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.ADDRESS); 
                }
            }

            else if (columnName.CompareTo("contactphone") == 0)
            {
                if ((order.OrderingAccount.Subject != null) && (order.OrderingAccount.Subject.ContactAddress != null))
                    e.Value = order.OrderingAccount.Subject.ContactAddress.Phone;
                else
                    e.Value = order.DeliveryAddress.Phone;
            }
            else if (columnName.CompareTo("contactemail") == 0)
            {
                if ((order.OrderingAccount.Subject != null) && (order.OrderingAccount.Subject.ContactAddress != null))
                    e.Value = order.OrderingAccount.Subject.ContactAddress.Email;
                else
                    e.Value = order.DeliveryAddress.Email;
            }

            else if (columnName.CompareTo("contactfax") == 0)
            {
                if ((order.OrderingAccount.Subject != null) && (order.OrderingAccount.Subject.ContactAddress != null))
                    e.Value = order.OrderingAccount.Subject.ContactAddress.Fax;
                else
                    e.Value = order.DeliveryAddress.Fax;
            }

            else if (columnName.CompareTo("firm") == 0)
            {
                if ((order.OrderingAccount.Subject != null) && (order.OrderingAccount.Subject.Firm != null))
                    e.Value = order.OrderingAccount.Subject.Firm.CompanyName;
                else
                    e.Value = order.DeliveryAddress.FirmName;
            }

            else if (columnName.CompareTo("selectedpaymentmethodstate") == 0)
            {
                if (order.SelectedPaymentMethod != null)
                    e.Value = OrdersCodebookEdit.GetPaymentStatusText((EnumPaymentState)(order.SelectedPaymentMethod.PaymentState));
                else
                    e.Value = String.Empty;
            }
            else if (columnName.CompareTo("selecteddeliverymethodstate") == 0)
            {
                if (order.SelectedDeliveryMethod != null)
                    e.Value = OrdersCodebookEdit.GetDeliveryStatusText((EnumDeliveryState)(order.SelectedDeliveryMethod.DeliveryState));
                else
                    e.Value = String.Empty;
            }
            else if (columnName.CompareTo("invoiceaddress") == 0)
            {
                // For the guest account (UniqueID "ACCOUNT_GUEST"), the order's invoice address is
                // used, then its delivery address. For other accounts, the account holder's
                // invoice address is used. Any order with an account holder contact address falls
                // back to that; otherwise the cell is empty.
                if ((order.OrderingAccount != null) && (order.OrderingAccount.UniqueID == "ACCOUNT_GUEST") && (order.InvoiceAddress != null))
                {
                    string addressString = order.InvoiceAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME).Trim();

                    e.Value =  addressString
                                + (addressString != String.Empty ? ", " : "")
                                + order.InvoiceAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.ADDRESS);

                }
                else if ((order.OrderingAccount != null) && (order.OrderingAccount.UniqueID == "ACCOUNT_GUEST") && (order.DeliveryAddress != null))
                {
                    string addressString = order.DeliveryAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME).Trim();

                    e.Value = addressString
                                + (addressString != String.Empty ? ", " : "")
                                + order.DeliveryAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.ADDRESS);
                }
                else if ((order.OrderingAccount != null) && (order.OrderingAccount.UniqueID != "ACCOUNT_GUEST") && (order.OrderingAccount.Subject != null) && (order.OrderingAccount.Subject.InvoiceAddress != null))
                {
                    string addressString = order.OrderingAccount.Subject.InvoiceAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME);
                    e.Value = addressString
                                + (addressString != String.Empty ? ", " : "")
                                + order.OrderingAccount.Subject.InvoiceAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.ADDRESS);
                }
                else if ((order.OrderingAccount != null) && (order.OrderingAccount.Subject != null) && (order.OrderingAccount.Subject.ContactAddress != null))
                {
                    string addressString = order.OrderingAccount.Subject.ContactAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.NAME);
                    
                    e.Value = addressString
                                + (addressString != String.Empty ? ", " : "")
                                + order.OrderingAccount.Subject.ContactAddress.GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType.ADDRESS);
                }
                else
                    e.Value = String.Empty;
            }
            else if (columnName.CompareTo("auctionprovider") == 0)
            {
                // A positive provider id means the order came through an auction provider, whose
                // "Name" value is shown.
                if (order.IDAuctionProvider > 0)
                {
                    e.Value = order.AuctionProvider.GetValue("Name"); 
                }
                else
                    e.Value = String.Empty;
            }

            else
                base.CellValueNeeded(sender, e);
            // Seven leading spaces in the column displayed first leave room for the status icon
            // that PaintCellBitmap draws at its left edge.
            if (DataGrid.GridDefinition.Columns[e.ColumnIndex].DisplayIndex == 0)
                e.Value = "       " + e.Value;
        }
#region KeyHandling

        private void dataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!e.Alt && !e.Control && e.KeyData == Keys.Space)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }



        /// <summary>
        /// A plain Space press (no Alt or Ctrl) moves every selected order one state forward, or
        /// back with Shift. On the first press the user is asked, and the answer is stored for this
        /// machine and user. Cancel aborts this press without storing anything. No stores false and
        /// stops, while Yes stores true and continues.
        /// </summary>
        private void dataGridView_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (!e.Alt && !e.Control && e.KeyCode == Keys.Space)
                {
                    if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SECTION, string.Format(KEY_CHANGE_ORDERSTATE_BY_SPACE, Environment.MachineName, Environment.UserName)))
                    {
                        askOnChangeOrderStateBySpace = false;
                        changeOrderStateBySpace = InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(SECTION, string.Format(KEY_CHANGE_ORDERSTATE_BY_SPACE, Environment.MachineName, Environment.UserName));

                        // A stored "no" ends the handler, so Space does nothing here.
                        if (!changeOrderStateBySpace)
                            return;
                    }
                    else
                    {
                        var result = StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0),
                            InstanceInfo.Infrastructure.LanguageManager.GetString(3902), MessageBoxButtons.YesNoCancel);
                        switch (result)
                        {
                            case DialogResult.Cancel:
                                {
                                    return;
                                }
                            case DialogResult.No:
                                {
                                    askOnChangeOrderStateBySpace = false;
                                    changeOrderStateBySpace = false;
                                    InstanceInfo.Infrastructure.SQLConfig.WriteValue(SECTION, string.Format(KEY_CHANGE_ORDERSTATE_BY_SPACE, Environment.MachineName, 
                                        Environment.UserName), false);
                                    InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
            
                                    return;
                                }
                            case DialogResult.Yes:
                                {
                                    askOnChangeOrderStateBySpace = false;
                                    changeOrderStateBySpace = true;
                                    InstanceInfo.Infrastructure.SQLConfig.WriteValue(SECTION, string.Format(KEY_CHANGE_ORDERSTATE_BY_SPACE, Environment.MachineName,
                                        Environment.UserName), true);
      
                                    InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
                                    break;
                                }
                        }
                    }

                    if ((DataGrid != null) && (DataGrid.SelectedRows.Count > 0))
                    {
                        int newState = 0;
                        // The new state is computed once from the first selected order and applied
                        // to every selected order.
                        Order firstOrder = (Order)(GetItemFromCollection(DataGrid.SelectedRows[0].Index));

                        if (e.Shift)
                            newState = firstOrder.OrderState - 1;
                        else
                            newState = firstOrder.OrderState + 1;

                        // Wraps within 1 to 9. For example, state 9 moving forward gives 10, which
                        // becomes 1; state 1 with Shift gives 0, which becomes 9.
                        if (newState >= 10)
                            newState = 1;
                        if (newState <= 0)
                            newState = 9;

                        // provedeme zmenu stavu
                        foreach (DataGridViewRow dataGridViewRow in DataGrid.SelectedRows)
                        {
                            // Each order is saved on its own, and the grid is refreshed once after
                            // all have been saved.
                            Order currentOrder = (Order)(GetItemFromCollection(dataGridViewRow.Index));
                            currentOrder.OrderState =  (short)(newState);
                            currentOrder.Save(true);
                        }

                        RefreshGrid();
                    }

                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the config, dialog or save are logged instead of reaching the
                // grid's event loop.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }
#endregion

        #region IPrint Members

        public bool SupportPrinting
        {
            get { return true; }
        }

        /// <summary>
        /// Two templates, the order list and a single order, share the same two extra texts.
        /// </summary>
        public List<PrinterTemplate> GetPrintTemplates()
        {
            List<PrinterTemplate> templates = new List<PrinterTemplate>();

            templates.Add(new PrinterTemplate("OrderListMain", InstanceInfo.Infrastructure.LanguageManager.GetString(1773), null,
                InstanceInfo.Infrastructure.LanguageManager.GetString(1779),
                InstanceInfo.Infrastructure.LanguageManager.GetString(1780)));


            templates.Add(new PrinterTemplate("OrderBase", InstanceInfo.Infrastructure.LanguageManager.GetString(1774), null,
                InstanceInfo.Infrastructure.LanguageManager.GetString(1779),
                InstanceInfo.Infrastructure.LanguageManager.GetString(1780)));
            return templates;
        }

        public Type PrintCollectionType
        {
            get { return typeof(OrderCollection); }
        }

        public UserControl GetPrintSettingsControl(PrinterTemplate selectedTemplate)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Goes through the FilterOrderStates property, so it works the same way as restoring the
        /// saved filter.
        /// </summary>
        internal void SetStateFilter(string statesString)
        {
            FilterOrderStates = statesString;
        }

        /// <summary>
        /// Numbers or names are read directly as state indices.
        /// </summary>
        internal void SetTempStateFilter(string statesString)
        {
            setTempFilterOrderStates(statesString, false);
        }

        /// <summary>
        /// Numbers or names are read as built-in states and expanded to every custom state mapped
        /// to them.
        /// </summary>
        internal void SetTempInnerStateFilter(string statesString)
        {
            setTempFilterOrderStates(statesString, true);
        }

        /// <summary>
        /// A temporary state array also makes the filter count as temporary.
        /// </summary>
        protected override bool GetIsTempFilter()
        {
            return base.GetIsTempFilter() || (_tempSelectedStates != null);
        }

        /// <summary>
        /// The main filter counts as overridden only when both a main and a temporary state
        /// selection exist.
        /// </summary>
        protected override bool IsMainFilterOverriden()
        {
            return base.IsMainFilterOverriden() || ((_tempSelectedStates != null) && (_selectedStates != null));
        }

        /// <summary>
        /// Adds ".OrderState" to the base key while a temporary state filter is active.
        /// </summary>
        protected override string GetTempFilterKey()
        {
            string result = base.GetTempFilterKey();
            if (_tempSelectedStates != null)
            {
                result += ".OrderState";
            }

            return result;
        }

        /// <summary>
        /// Drops the temporary state filter and the temporary search. With restore set, the fast
        /// filter saved by SetTempSearchFilter is put back; otherwise the fast filter is cleared.
        /// The button is then refreshed from the main selection.
        /// </summary>
        protected override void DoDeactivateTempFilters(bool restore)
        {
            base.DoDeactivateTempFilters(restore);

             _tempSelectedStates = null;
             _tempFastFilter = null;
             if (restore)
                 FilterToolbarControl.ActiveFastFilter = _backupFastFilter;
             else
                 FilterToolbarControl.ActiveFastFilter = null;

             UpdateStatesFilterButton(true);
        }

        /// <summary>
        /// Passing "orderstates" in the exception list keeps the main state selection.
        /// </summary>
        protected override void DoDeactivateMainFilters(string[] except, bool backupMainFilters)
        {
            base.DoDeactivateMainFilters(except, backupMainFilters);
            
            if (!isInArray(except, "orderstates"))
            {
                _selectedStates = null;
                UpdateStatesFilterButton(true);
            }
        }

        /// <summary>
        /// Picks the fast filter that searches by customer last name when name is "customer" (any
        /// letter case), and the one by order document number otherwise, then activates it with the
        /// given value. The previous filter is saved only on the first call, so repeated temporary
        /// searches still restore the user's original filter.
        /// </summary>
        internal void SetTempSearchFilter(string name, string filterValue)
        {
            if (_backupFastFilter == null)
                _backupFastFilter = FilterToolbarControl.ActiveFastFilter;

            Predicate<FastFilter> filterPredicate = isSearchFilterByOrderNumber;
            if (name.ToLower() == "customer")
                filterPredicate = isSearchFilterByCustomer;


            var found = FilterToolbarControl.FastFilters.Find(filterPredicate);
            _tempFastFilter = found;
            FilterToolbarControl.ActiveFastFilter = found;
            FilterToolbarControl.FastFilterValue = filterValue;

        }

        /// <summary>
        /// Identifies the fast filter that searches by order document number.
        /// </summary>
        private bool isSearchFilterByOrderNumber(FastFilter ff)
        {
            return ff.Filter.ContainsConstraint("OrderDocumentNumber");
        }

        /// <summary>
        /// Identifies the fast filter that searches by customer last name.
        /// </summary>
        private bool isSearchFilterByCustomer(FastFilter ff)
        {
            return ff.Filter.ContainsConstraint("LastName");
        }


        }


    }
