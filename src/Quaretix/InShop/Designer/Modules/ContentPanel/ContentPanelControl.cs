/*
 * Drives a navigation panel of module entries: a tree built from a TreeItems list, a text search
 * whose hits appear in a list laid over the tree, a favourites list, and back and forward history
 * buttons. CreateTreeItems only stores the items until Load has run; BuildTree then fills the tree
 * and two lookups keyed by ItemID, mapping for list items and relace for tree nodes, which search,
 * favourites and double-clicks resolve through. Most selections end in tvModules_AfterSelect,
 * which asks the core module to activate the entry and records it in AgendHistory unless
 * _historyLocked is set. Favourites, the splitter position and the last selected entry are written
 * to SQLConfig on Disposed and read back on Load and BuildTree, and the startup entry is written
 * from the context menus. The nested MyTreeView draws node text, expand glyphs and an overlay
 * image for new or updated entries itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Xml.Serialization;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Properties;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Misc.General;


namespace Quaretix.InShop.Designer.Modules.ContentPanel
{
    public partial class ContentPanelControl : UserControl
    {
        /// <summary>
        /// The format has no placeholder, so String.Format returns the literal text and the section
        /// name is the same for every machine and user; only the keys below embed
        /// Environment.MachineName and Environment.UserName, e.g. "FavoriteAgends.HOST.USER" on
        /// machine HOST for user USER.
        /// </summary>
        public static string SettingSection = String.Format(@"Modules.GUI.ContentPanelControl", Environment.MachineName, Environment.UserName);
        /// <summary>
        /// Holds the ItemID of the node that is selected when the control is disposed;
        /// showStartupAgenda reads it only when the remember-last-entry option is on.
        /// </summary>
        public static string LastAgendaSelectedItemIDKey = String.Format(@"LastAgendaSelectedItemID.{0}.{1}", Environment.MachineName, Environment.UserName);
        /// <summary>
        /// Holds the ItemID chosen through the "set as startup" menu item; showStartupAgenda
        /// selects it when the remember-last-entry option is off and the value is above zero.
        /// </summary>
        public static string StartupAgendaItemIDKey = String.Format(@"StartupAgendaItemIDKey.{0}.{1}", Environment.MachineName, Environment.UserName);
        /// <summary>
        /// Favourites are stored as ItemIDs joined by "|", e.g. "12|40|7"; BuildTree parses this
        /// and ContentPanelControl_Disposed writes it.
        /// </summary>
        public static string FavoriteAgendsKey = String.Format(@"FavoriteAgends.{0}.{1}", Environment.MachineName, Environment.UserName);
        /// <summary>
        /// Stored 20 pixels below the live splitter distance by ContentPanelControl_Disposed and
        /// applied as-is by ContentPanelControl_Load.
        /// </summary>
        public static string SplitterDistanceKey = String.Format(@"SplitterDistance.{0}.{1}", Environment.MachineName, Environment.UserName);

        // Events
        public event EventHandler OnFavoritesChanged;

        // Globals
        private Menu.TreeItems _treeItems;
        /// <summary>
        /// ItemID to the ListViewItem built for every tree item, whose Tag is the ItemID as a boxed
        /// int; the search adds these very objects to ltvResult, and favourites are clones of them.
        /// </summary>
        private Dictionary<int, ListViewItem> mapping = new Dictionary<int, ListViewItem>();
        /// <summary>
        /// ItemID to the TreeNode whose Tag is the TreeItemInfo; filled for every item, hidden ones
        /// included, so lookups here find nodes that were never attached to tvModules.
        /// </summary>
        private Dictionary<int, TreeNode> relace = new Dictionary<int, TreeNode>();
        /// <summary>
        /// ItemID to the clone shown in ltvFavorite; its keys are what ContentPanelControl_Disposed
        /// saves and what a rebuild re-pins.
        /// </summary>
        private Dictionary<int, ListViewItem> favoriteAgends = new Dictionary<int, ListViewItem>();
        /// <summary>
        /// Nesting counter: while above zero, PinToFavorite and UnpinToFavorite do not raise
        /// OnFavoritesChanged, so BuildTree can pin many items and raise the event once at the end.
        /// </summary>
        private int eventsLock = 0;
        /// <summary>
        /// Kept even when the dashboard item is hidden and so not in the tree, so that
        /// Ctrl+Shift+F5 in tvModules_KeyDown can insert it later.
        /// </summary>
        private TreeNode _dashboardTreeNode = null;
        /// <summary>
        /// The ItemID this control treats as the dashboard entry: the home button, the startup
        /// fallback, Ctrl+Shift+F5 and the home button's enabled state all compare against it.
        /// </summary>
        private int _dashboardKey = 111151;
        /// <summary>
        /// Cache for CurrentVersion; filled on first read and then reused.
        /// </summary>
        private Version _currentVersion;
        /// <summary>
        /// Set by ContentPanelControl_Load; until then CreateTreeItems only stores the items,
        /// because BuildTree reads settings and selects a startup entry.
        /// </summary>
        private bool _onLoadExecuted = false;

        /// <summary>
        /// Set before a history-driven selection so that tvModules_AfterSelect does not record it
        /// again; cleared by tvModules_AfterSelect, by SelectFirstItem and by SelectItemInternal
        /// when the entry is not found.
        /// </summary>
        private bool _historyLocked = false;
        private AgendHistory _history = null;
        /// <summary>
        /// True when the dashboard item was not hidden in the last build, or after Ctrl+Shift+F5
        /// has inserted it.
        /// </summary>
        private bool _isDashboardVisible = false;
        
        /// <summary>
        /// Builds the designer layout, applies theme colours, hooks Load, Disposed and language
        /// changes, and creates the context menus of both lists in code.
        /// </summary>
        public ContentPanelControl()
        {
            InitializeComponent();
            // ThemeForm runs first so that the two colours set below from the theme replace
            // whatever it applied to the tree.
            ThemeColorManager.ThemeForm(this);

            tvModules.SelectedColor = ThemeColorManager.GetColorElementData(Quaretix.InShop.Designer.GUI.Components.ColorElement.colBookRow_Overing).FirstColor;

            // ContentPanelControl_Disposed removes the language handler added two lines below and
            // saves the settings.
            Disposed += new EventHandler(ContentPanelControl_Disposed);
            Load += new EventHandler(ContentPanelControl_Load);
            InstanceInfo.Infrastructure.LanguageManager.OnLanguageChanged += languageManager_OnLanguageChanged;

            // Menu item 0 here is "unpin"; localize updates it by index and the two named items by
            // their Name, so the order and names must stay.
            ltvFavorite.ContextMenu = new ContextMenu();
            ltvFavorite.ContextMenu.MenuItems.Add(new MenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(3942), new System.EventHandler(menuItemFavoriteUnpin_Click)));
            ltvFavorite.ContextMenu.Popup += new EventHandler(treeNodeContextMenu_Popup);
            // The Name is how treeNodeContextMenu_Popup and localize recognise this item; these
            // list menu items carry no Tag, so menuSetAsStartupAgend_Click falls back to the
            // list's selected item.
            MenuItem menuSetAsStartupAgend = new MenuItem(getText("menuSetAsStartupAgend"), new EventHandler(menuSetAsStartupAgend_Click));
            menuSetAsStartupAgend.Name = "menuSetAsStartupAgend";
            ltvFavorite.ContextMenu.MenuItems.Add(menuSetAsStartupAgend);
            MenuItem menuRememberLastAgend = new MenuItem(getText("menuRememberLastAgend"), new EventHandler(menuRememberLastAgend_Click));
            menuRememberLastAgend.Name = "menuRememberLastAgend";
            ltvFavorite.ContextMenu.MenuItems.Add(menuRememberLastAgend);

            // getText(control, "ToolTip") builds keys such as "btnClearSearch.ToolTip", which the
            // one-argument getText prefixes to "ContentPanelControl.btnClearSearch.ToolTip".
            toolTip2.SetToolTip(btnClearSearch, getText(btnClearSearch, "ToolTip"));
            toolTip2.SetToolTip(txbSearch, getText(txbSearch, "ToolTip"));
            string tooltipHome = getText("btnGoHome.ToolTip");
            toolTip2.SetToolTip(btnGoHome, tooltipHome);

            // Menu item 0 here is "pin to favourites"; localize updates it by index and the named
            // items by Name.
            ltvResult.ContextMenu = new ContextMenu();
            ltvResult.ContextMenu.Popup += new EventHandler(treeNodeContextMenu_Popup);
            ltvResult.ContextMenu.MenuItems.Add(new MenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(3941), new System.EventHandler(menuItemResultPin_Click)));
            MenuItem menuSetAsStartupAgend2 = new MenuItem(getText("menuSetAsStartupAgend"), new EventHandler(menuSetAsStartupAgend_Click));
            menuSetAsStartupAgend2.Name = "menuSetAsStartupAgend";
            ltvResult.ContextMenu.MenuItems.Add(menuSetAsStartupAgend2);
            MenuItem menuRememberLastAgend2 = new MenuItem(getText("menuRememberLastAgend"), new EventHandler(menuRememberLastAgend_Click));
            menuRememberLastAgend2.Name = "menuRememberLastAgend";
            ltvResult.ContextMenu.MenuItems.Add(menuRememberLastAgend2);

            InstanceInfo.Infrastructure.SetHelpTopic(this, @"manual\cleneni.html");

            // Vlastni tree items.
            tvModules.ShowNodeToolTips = false;

            // _history must exist before updateHistoryButtons, which reads it to set the enabled
            // states and tooltips of the home, back and forward buttons.
            _history = new AgendHistory();
            updateHistoryButtons();

            // Replaces the ButtonFace hot-track colour set by the designer and by the MyTreeView
            // constructor; OnDrawNode fills hovered rows with it and GetTreeNodeForeColor switches
            // to white text when it is dark.
            tvModules.HotTrackColor = ThemeColorManager.GetColorElementData(ColorElement.colBook).FirstColor;
            // MyTreeView raises this for every node it draws; the handler decides whether an
            // overlay image is painted over the node's icon.
            tvModules.NodeOverlayImageNeeded += new EventHandler<TreeNodeOverlayImageEventArgs>(tvModules_NodeOverlayImageNeeded);
        }

        /// <summary>
        /// Gives nodes whose TreeItemInfo is flagged new or updated an asterisk overlay; OnDrawNode
        /// disposes the image it receives once it has drawn it.
        /// </summary>
        private void tvModules_NodeOverlayImageNeeded(object sender, TreeNodeOverlayImageEventArgs e)
        {
            TreeItemInfo tii = e.Node.Tag as TreeItemInfo;
            if (tii != null && (tii.IsNew || tii.IsUpdated))
            {
                e.OverlayImage = Resources.asterisk_red;
            }
        }

        /// <summary>
        /// Turns a control and property into a language key, falling back to the control's type
        /// name when Name is empty; e.g. txbSearch with "ToolTip" gives "txbSearch.ToolTip", and an
        /// empty property leaves just the name.
        /// </summary>
        private string getText(Control control, string property)
        {
            string key = control.Name;
            if (String.IsNullOrEmpty(key)) key = control.GetType().Name;
            if (!String.IsNullOrEmpty(property)) key = key + "." + property;
            return getText(key);
        }

        /// <summary>
        /// Every text of this control lives under the "ContentPanelControl." prefix in the language
        /// manager.
        /// </summary>
        private string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString("ContentPanelControl." + key);
        }

        /// <summary>
        /// Selects the entry with no action; the selection is recorded in history.
        /// </summary>
        public void SelectItem(Guid moduleid, int ItemID)
        {
            SelectItem(moduleid, ItemID, null);
        }

        public void SelectItem(Guid moduleid, int ItemID, String action)
        {
            SelectItemInternal(moduleid, ItemID, action);
        }

        /// <summary>
        /// The lock keeps this selection out of the history; it is released again here even if
        /// tvModules_AfterSelect has already cleared it.
        /// </summary>
        public void SelectItemWithoutHistory(Guid moduleid, int ItemID, String action)
        {
            _historyLocked = true;
            SelectItemInternal(moduleid, ItemID, action);
            _historyLocked = false;
        }

        /// <summary>
        /// Finds the node by module and ItemID in preorder over the attached tree, stores the
        /// action on its TreeItemInfo, records history unless locked and selects it; an entry that
        /// is not in the tree (hidden, or its module not installed) changes nothing but the lock.
        /// </summary>
        private void SelectItemInternal(Guid moduleid, int ItemID, String action)
        {
            TreeNode item = FindItem(tvModules, moduleid, ItemID);
            if (item != null)
            {
                // Stays -1 when the node's Tag is not a TreeItemInfo, and is recorded that way.
                int tempId = -1;
                if (item.Tag is TreeItemInfo)
                {
                    TreeItemInfo tii = item.Tag as TreeItemInfo;
                    // TempAction is consumed either by tvModules_AfterSelect, which records it in
                    // history and clears it, or by the re-select branch below.
                    tii.TempAction = action;
                    tempId = tii.ItemID;
                }

                if (!_historyLocked)
                {
                    _history.Add(moduleid, tempId, action);                    
                    updateHistoryButtons();
                }

                // Assigning the node that is already selected raises no AfterSelect, so in that
                // case the module is activated here directly with the same "ActivateModule" call
                // that tvModules_AfterSelect makes.
                if (tvModules.SelectedNode != item) tvModules.SelectedNode = item;
                else
                {
                    // required to re-select the same node
                    if (InstanceInfo.Invoker != null)
                    {
                        TreeItemInfo tii = item.Tag as TreeItemInfo;
                        if (tii != null)
                        {
                            InstanceInfo.Invoker.InvokeModuleMethod("core", "ActivateModule", new object[] { tii.ModuleID, tii });
                            tii.TempAction = null;
                        }
                    }
                }
            }
            else
            {
                //unlock history if the item is not displayed - for example not installed module
                _historyLocked = false;
            }
                
        }

        /// <summary>
        /// Selects the first node of the module without an action.
        /// </summary>
        public void SelectFirstItem(Guid moduleid)
        {
            SelectFirstItem(moduleid, null);
        }

        /// <summary>
        /// Selects the first node, in preorder, whose TreeItemInfo belongs to the module, records
        /// history unless locked, and in every outcome releases the history lock.
        /// </summary>
        public void SelectFirstItem(Guid moduleid, String action)
        {
            TreeNode item = FindFirstItem(tvModules, moduleid);
            if (item != null)
            {
                int tempId = -1;
                if (item.Tag is TreeItemInfo)
                {
                    TreeItemInfo tii = item.Tag as TreeItemInfo;
                    tii.TempAction = action;
                    tempId = tii.ItemID;
                }

                // Unlike SelectItemInternal, the selection is changed before the history entry is
                // added, and there is no direct activation when the node was already selected.
                tvModules.SelectedNode = item;
                if (!_historyLocked)
                {
                    _history.Add(moduleid, tempId, action);
                    updateHistoryButtons();
                }
                _historyLocked = false;
            }
            else
                _historyLocked = false;
        }

        /// <summary>
        /// Searches each root in order and returns the first match; only nodes attached to the tree
        /// can be found, so hidden items never are.
        /// </summary>
        public TreeNode FindItem(TreeView tree, Guid moduleid, int ItemID)
        {
            for (int i = 0; i < tree.Nodes.Count; i++)
            {
                TreeNode result = FindItem(tree.Nodes[i], moduleid, ItemID);
                if (result != null) return result;
            }

            return null;
        }

        /// <summary>
        /// Preorder search: a node is tested before its children, and nodes whose Tag is not a
        /// TreeItemInfo are passed over but their children are still searched.
        /// </summary>
        public TreeNode FindItem(TreeNode node, Guid moduleid, int ItemID)
        {
            if (node.Tag != null && node.Tag is TreeItemInfo)
            {
                TreeItemInfo tii = node.Tag as TreeItemInfo;
                if (tii.ModuleID == moduleid && ItemID == tii.ItemID) return node;
            }

            for (int i = 0; i < node.Nodes.Count; i++)
            {
                TreeNode result = FindItem(node.Nodes[i], moduleid, ItemID);
                if (result != null) return result;
            }

            return null;
        }

        /// <summary>
        /// Returns the first node, in preorder over all roots, whose ModuleID matches, regardless
        /// of its ItemID.
        /// </summary>
        public TreeNode FindFirstItem(TreeView tree, Guid moduleid)
        {
            for (int i = 0; i < tree.Nodes.Count; i++)
            {
                TreeNode result = FindFirstItem(tree.Nodes[i], moduleid);
                if (result != null) return result;
            }

            return null;
        }

        /// <summary>
        /// Same preorder walk as FindItem, matching on ModuleID only, so a module with several
        /// entries yields the one nearest the top.
        /// </summary>
        public TreeNode FindFirstItem(TreeNode node, Guid moduleid)
        {
            if (node.Tag != null && node.Tag is TreeItemInfo)
            {
                TreeItemInfo tii = node.Tag as TreeItemInfo;
                if (tii.ModuleID == moduleid) return node;
            }

            for (int i = 0; i < node.Nodes.Count; i++)
            {
                TreeNode result = FindFirstItem(node.Nodes[i], moduleid);
                if (result != null) return result;
            }

            return null;
        }

        /// <summary>
        /// Reads relace directly, so hidden items are found too; an ItemID that is not in relace
        /// throws KeyNotFoundException from the indexer.
        /// </summary>
        public TreeItemInfo getTreeItemInfo(int ItemID)
        {
            return (TreeItemInfo)relace[ItemID].Tag;
        }

        /// <summary>
        /// Returns null for an empty tree, and searches only under the first root node, so entries
        /// under other roots are not found here.
        /// </summary>
        public TreeItemInfo getTreeItemInfo(Guid moduleid)
        {
            if (tvModules == null ||  tvModules.Nodes.Count == 0 || tvModules.Nodes[0] == null) return null;
            else
            {
                TreeNode item = FindFirstItem(tvModules.Nodes[0], moduleid);
                if (item != null)
                {
                    return item.Tag as TreeItemInfo;
                }
                else return null;
            }
        }

        /// <summary>
        /// Read by the startup logic, the home fallback and Ctrl+Shift+F5 to decide whether the
        /// dashboard entry can be shown.
        /// </summary>
        public Boolean IsDashboardVisible
        {
            get
            {
                return _isDashboardVisible;
            }
        }
        
        /// <summary>
        /// Before Load the items are only stored and ContentPanelControl_Load builds them; after
        /// Load each call rebuilds the tree at once.
        /// </summary>
        public void CreateTreeItems(Quaretix.InShop.Designer.Modules.Menu.TreeItems treeItems)
        {
            if (_onLoadExecuted) BuildTree(treeItems);
            else _treeItems = treeItems;
        }

        /// <summary>
        /// Rebuilds tree, lookups and favourites from scratch while keeping the pinned entries and
        /// the selected entry, then selects either that entry or the startup one.
        /// </summary>
        private void BuildTree(Quaretix.InShop.Designer.Modules.Menu.TreeItems treeItems)
        {
            // Suspends OnFavoritesChanged during the rebuild; the outer finally unlocks and raises
            // it exactly once, even if building fails.
            lockEvents();
            try
            {
                tvModules.BeginUpdate();
                try
                {
                    // ItemIDs to re-pin, gathered from settings and from the favourites in memory;
                    // duplicates between the two are harmless because PinToFavorite skips IDs it
                    // already holds.
                    List<int> favoritesFromSettings = new List<int>();
                    try
                    {
                        if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SettingSection, FavoriteAgendsKey))
                        {
                            int faID = 0;
                            // Empty parts are dropped and non-numeric parts skipped, e.g.
                            // "12||x|7" gives 12 and 7.
                            foreach (string favoriteStr in InstanceInfo.Infrastructure.SQLConfig.ReadString(SettingSection, FavoriteAgendsKey).Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                if (Int32.TryParse(favoriteStr, out faID))
                                    favoritesFromSettings.Add(faID);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // Without the settings (the database not reached) the tree is built all the same.
                        Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
                    }

                    // A rebuild (e.g. in another language) keeps the favourites and the selected
                    // section.
                    favoritesFromSettings.AddRange(favoriteAgends.Keys);
                    // Read before Nodes.Clear so the same entry can be selected after the rebuild;
                    // -1 means nothing was selected and the startup entry is shown instead.
                    int selectedItemID = tvModules.SelectedNode != null ? ((TreeItemInfo)tvModules.SelectedNode.Tag).ItemID : -1;
                    // Everything is cleared together, so mapping, relace and favoriteAgends all
                    // describe only the new items; the favourite IDs were copied into
                    // favoritesFromSettings above first.
                    tvModules.Nodes.Clear();
                    favoriteAgends.Clear();
                    ltvFavorite.Items.Clear();
                    mapping.Clear();
                    relace.Clear();
                    // Items are added in rank order, and a child can only find its parent if the
                    // parent was added before it; otherwise it lands at top level.
                    treeItems.SortItemsByRank();

                    // rootNode is null throughout, so an item with ParentItemID -1, or whose
                    // parent is hidden or not added yet, becomes a top-level node, and those are
                    // the ones given bold text below.
                    TreeNode rootNode = null;
                    int imageIndex = 0;
                    foreach (TreeItemInfo treeItem in treeItems.Items)
                    {
                        TreeNode node;

                        if (treeItem.ParentItemID == -1)
                        {
                            node = rootNode;
                        }
                        else
                        {
                            node = GetNodeByParentID(treeItem.ParentItemID);
                            if (node == null) node = rootNode;
                        }

                        if (treeItem.Image != null)
                        {
                            // Each item with its own image appends to ilImages and takes the last
                            // index, e.g. with the three designer images the first custom image
                            // gets index 3; items without one use index 0.
                            ilImages.Images.Add(treeItem.Image);
                            imageIndex = ilImages.Images.Count - 1;
                        }
                        else imageIndex = 0;

                        // Tag holds the ItemID as an int: search results, favourites,
                        // drag-and-drop and the menu handlers all cast it back with (int).
                        ListViewItem newItem = new ListViewItem(treeItem.Text, imageIndex);
                        newItem.ToolTipText = treeItem.Tooltip;
                        newItem.Tag = treeItem.ItemID;
                        // Dictionary.Add throws ArgumentException on a duplicate ItemID, which
                        // aborts the rebuild.
                        mapping.Add(treeItem.ItemID, newItem);

                        // Pinning clones mapping[ItemID], so it has to come after the mapping
                        // entry above.
                        if (favoritesFromSettings.Contains(treeItem.ItemID)) PinToFavorite(treeItem.ItemID);

                        // version info - toto by se mohlo hodit na vsechny veci
                        if (IsNewAgend(treeItem)) treeItem.IsNew = true;
                        else if (IsUpdatedAgend(treeItem)) treeItem.IsUpdated = true;

                        // The node's Tag is the TreeItemInfo itself; the other handlers cast
                        // node.Tag to TreeItemInfo.
                        TreeNode newTreeNode = new TreeNode();
                        newTreeNode.ImageIndex = imageIndex;
                        newTreeNode.SelectedImageIndex = imageIndex;
                        newTreeNode.ToolTipText = treeItem.Tooltip;

                        // An updated remark wins over the new-in-version note; either is added
                        // after a blank line and "* ", e.g. tooltip "Orders" with remark "Changed"
                        // gives "Orders\r\n\r\n* Changed".
                        if (treeItem.IsUpdated && !String.IsNullOrEmpty(treeItem.UpdatedRemark))
                        {
                            if (!String.IsNullOrEmpty(newTreeNode.ToolTipText)) newTreeNode.ToolTipText += "\r\n\r\n* ";
                            newTreeNode.ToolTipText += treeItem.UpdatedRemark;
                        }
                        else if (treeItem.IsNew)
                        {
                            if (!String.IsNullOrEmpty(newTreeNode.ToolTipText)) newTreeNode.ToolTipText += "\r\n\r\n* ";
                            // The language text is a format string whose {0} receives
                            // NewInVersion.
                            newTreeNode.ToolTipText += String.Format(getText("TreeItemIsNewInVersion"), treeItem.NewInVersion);
                        }

                        newTreeNode.Tag = treeItem;

                        // Each node gets its own menu whose items carry the node's ListViewItem in
                        // Tag, from which the click handlers read the ItemID.
                        newTreeNode.ContextMenu = new ContextMenu();
                        newTreeNode.ContextMenu.Popup += new EventHandler(treeNodeContextMenu_Popup);
                        newTreeNode.ContextMenu.MenuItems.Add(new MenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(3941), menuItemFavoritePin_Click) { Tag = newItem });
                        MenuItem menuSetAsStartupAgend = new MenuItem(getText("menuSetAsStartupAgend"), new EventHandler(menuSetAsStartupAgend_Click)) { Tag = newItem };
                        menuSetAsStartupAgend.Name = "menuSetAsStartupAgend";
                        newTreeNode.ContextMenu.MenuItems.Add(menuSetAsStartupAgend);
                        MenuItem menuRememberLastAgend = new MenuItem(getText("menuRememberLastAgend"), new EventHandler(menuRememberLastAgend_Click)) { Tag = newItem };
                        menuRememberLastAgend.Name = "menuRememberLastAgend";
                        newTreeNode.ContextMenu.MenuItems.Add(menuRememberLastAgend);

                        // Top-level nodes are drawn bold with four trailing spaces;
                        // MyTreeView.OnDrawNode widens the drawing bounds of bold text by the text
                        // length.
                        if (node == rootNode)
                        {
                            newTreeNode.NodeFont = new Font(tvModules.Font, FontStyle.Bold);
                            newTreeNode.Text = treeItem.Text + "    ";
                        }
                        else newTreeNode.Text = treeItem.Text;

                        // Hidden items still get a node and a relace entry but are not attached to
                        // the tree, so they are invisible to FindItem and GetNodeByParentID.
                        if (!treeItem.IsHidden)
                        {
                            if (node != null) node.Nodes.Add(newTreeNode);
                            else tvModules.Nodes.Add(newTreeNode);
                        }

                        newTreeNode.Text += String.Empty;

                        // The dashboard node is kept even when hidden, and _isDashboardVisible
                        // follows its IsHidden flag.
                        if (treeItem.ItemID == _dashboardKey)
                        {
                            _isDashboardVisible = !treeItem.IsHidden;
                            _dashboardTreeNode = newTreeNode;
                        }

                        // Also throws on a duplicate ItemID.
                        relace.Add(treeItem.ItemID, newTreeNode);
                    }

                    // A rebuild goes back to the previously selected entry; only the first build,
                    // with nothing selected, applies the startup rules.
                    if (selectedItemID == -1) showStartupAgenda();
                    else showAgenda(selectedItemID);
                }
                finally
                {
                    // EndUpdate runs even if building throws, so the tree does not stay frozen;
                    // the first root is expanded afterwards.
                    tvModules.EndUpdate();

                    if (tvModules.Nodes.Count > 0) tvModules.Nodes[0].Expand();
                }
            }
            finally
            {
                unlockEvents();
                RaiseFavoritesChanged();    
            }
        }

        private Boolean IsUpdatedAgend(TreeItemInfo tii)
        {
            if (String.IsNullOrEmpty(tii.UpdatedInVersion)) return false;
            
            // The text must parse as a version with at least three parts: with two parts Build is
            // -1 and the four-part constructor below throws.
            Version verInfo = new Version(tii.UpdatedInVersion);
            if (verInfo.Revision == -1) verInfo = new Version(verInfo.Major, verInfo.Minor, verInfo.Build, 0);
            int compare = CompareVersion(verInfo, CurrentVersion);

            if (compare >= 0) return true;
            return false;
        }

        /// <summary>
        /// The entry assembly's version with the revision forced to 0, so agenda versions that give
        /// three parts compare against it evenly; computed once and cached in _currentVersion.
        /// </summary>
        internal Version CurrentVersion
        {
            get
            {
                if (_currentVersion != null) return _currentVersion;

                Version aVersion = Assembly.GetEntryAssembly().GetName().Version;
                int aRevision = 0;
                Version aCurrentVersion = new Version(aVersion.Major, aVersion.Minor, aVersion.Build, aRevision);
                _currentVersion = aCurrentVersion;
                return aCurrentVersion;
            }
        }

        /// <summary>
        /// Same rule as IsUpdatedAgend applied to NewInVersion: new when that version is at least
        /// the running one.
        /// </summary>
        private Boolean IsNewAgend(TreeItemInfo tii)
        {
            if (String.IsNullOrEmpty(tii.NewInVersion)) return false;

            Version verInfo = new Version(tii.NewInVersion);
            if (verInfo.Revision == -1) verInfo = new Version(verInfo.Major, verInfo.Minor, verInfo.Build, 0);
            int compare = CompareVersion(verInfo, CurrentVersion);

            if (compare >= 0) return true;
            return false;
        }

        /// <summary>
        /// NewVersion>CurrentVersion=1
        ///   NewVersion==CurrentVersion=0
        ///  NewVersion<CurrentVersion=-1
        /// </summary>
        private int CompareVersion(Version ver1, Version ver2)
        {
            if (ver1.Major == ver2.Major && ver1.Minor == ver2.Minor && ver1.Build == ver2.Build && ver1.Revision == ver2.Revision) return 0;
            if (ver1.Major > ver2.Major ||
                ((ver1.Major == ver2.Major) && (ver1.Minor > ver2.Minor)) ||
                (((ver1.Major == ver2.Major) && (ver1.Minor == ver2.Minor)) && (ver1.Build > ver2.Build)) ||
                (((ver1.Major == ver2.Major) && (ver1.Minor == ver2.Minor) && (ver1.Build == ver2.Build)) && (ver1.Revision > ver2.Revision))
                ) return 1;
            return -1;
        }

        /// <summary>
        /// Without remember-last, selects the stored startup entry, or the dashboard when none is
        /// stored; with remember-last, the last selected entry; then schedules the
        /// StartupAgendaShown broadcast in every path.
        /// </summary>
        private void showStartupAgenda()
        {
            int key;
            bool useLastAgenda;
            try
            {
                useLastAgenda = getSettingUseLastAgenda();
            }
            catch (Exception exc)
            {
                // The settings cannot be read (the database not reached): the dashboard opens.
                Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
                // Same fallback as when no startup entry is stored, and the broadcast is still
                // scheduled.
                if (IsDashboardVisible) showAgenda(_dashboardKey);
                this.BeginInvoke(new System.Action(InvokeStartupAgendaShown));
                return;
            }
            if (useLastAgenda)
            {
                // With remember-last on and no stored entry, nothing is selected.
                if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SettingSection, LastAgendaSelectedItemIDKey))
                {
                    key = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(SettingSection, LastAgendaSelectedItemIDKey);
                    showAgenda(key);
                }
            }
            else
            {
                if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SettingSection, StartupAgendaItemIDKey))
                {
                    key = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(SettingSection, StartupAgendaItemIDKey);
                    // A stored value of 0 or below selects nothing and does not fall back to the
                    // dashboard.
                    if (key > 0) showAgenda(key);
                }
                else
                {
                    if (IsDashboardVisible) showAgenda(_dashboardKey);
                }
            }

            // BeginInvoke runs InvokeStartupAgendaShown from the message loop after BuildTree has
            // returned, and that starts the one-second timer.
            this.BeginInvoke(new System.Action(InvokeStartupAgendaShown));
        }

        /// <summary>
        /// A new timer per call, 1000 ms, stopped by its own Tick, so the broadcast fires once,
        /// about a second after the startup selection.
        /// </summary>
        private void InvokeStartupAgendaShown()
        {
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Tick += new EventHandler(timerStartupAgendaShown_Tick);
            t.Interval = 1000;
            t.Start();
        }

        /// <summary>
        /// The timer is stopped before the broadcast so it does not tick again.
        /// </summary>
        private void timerStartupAgendaShown_Tick(object sender, EventArgs e)
        {
            ((System.Windows.Forms.Timer)(sender)).Stop();
            DoStartupAgendaShown(); 
        }

        private void DoStartupAgendaShown()
        {
            // Broadcast with no arguments through the infrastructure's module method invoker.
            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(@"__$$ModuleBroadcast$_", @"StartupAgendaShown", new object[] { });
        }

        /// <summary>
        /// Selects the node for an ItemID; unknown IDs are ignored, and when the control is not
        /// visible the module is also activated directly.
        /// </summary>
        private void showAgenda(int key)
        {
            if (relace.ContainsKey(key))
            {
                tvModules.SelectedNode = relace[key];
                if (!this.Visible)
                {
                    TreeItemInfo previousSelectedItemInfo = (TreeItemInfo)tvModules.SelectedNode.Tag;
                    // vyvolani udalosti je potreba, protoze se tvModules_AfterSelect nemusi vyvolat
                    if (previousSelectedItemInfo != null)
                        InstanceInfo.Invoker.InvokeModuleMethod("core", "ActivateModule", new object[] { previousSelectedItemInfo.ModuleID, previousSelectedItemInfo });
                }
            }
        }

        /// <summary>
        /// Read from the global section, not SettingSection; false when the value is absent.
        /// </summary>
        private Boolean getSettingUseLastAgenda()
        {
            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SQLConfig.GlobalSettingSection, SQLConfig.UseLastAgendaKey))
                return InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(SQLConfig.GlobalSettingSection, SQLConfig.UseLastAgendaKey);

            return false;
        }

        /// <summary>
        /// -1 when no startup entry is stored; treeNodeContextMenu_Popup compares menu entries
        /// against this.
        /// </summary>
        private Int32 getSettingStartupAgenda()
        {
            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SettingSection, StartupAgendaItemIDKey))
                return InstanceInfo.Infrastructure.SQLConfig.ReadInteger(SettingSection, StartupAgendaItemIDKey);

            return -1;
        }

        /// <summary>
        /// Written to the global section and committed at once with ApplyChanges.
        /// </summary>
        private void setSettingUseLastAgenda(Boolean value)
        {
            InstanceInfo.Infrastructure.SQLConfig.WriteValue(SQLConfig.GlobalSettingSection, SQLConfig.UseLastAgendaKey, value);
            InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
        }

        /// <summary>
        /// Returns the live dictionary; changes made through it bypass ltvFavorite and
        /// OnFavoritesChanged.
        /// </summary>
        public Dictionary<int, ListViewItem> FavoriteAgends
        {
            get
            {
                return this.favoriteAgends;
            }
        }

        #region events

        /// <summary>
        /// Calls may nest; events resume only when every lockEvents has its unlockEvents.
        /// </summary>
        private void lockEvents()
        {
            eventsLock++;
        }

        private void unlockEvents()
        {
            // Never goes below zero, so an extra unlock does nothing.
            if (eventsLock > 0) eventsLock--;
        }

        private void RaiseFavoritesChanged()
        {
            if (OnFavoritesChanged != null) OnFavoritesChanged(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Searches only nodes attached to the tree, depth-first from the roots.
        /// </summary>
        private TreeNode GetNodeByParentID(int parentNodeID)
        {
            return ScanLevel(tvModules.Nodes, parentNodeID);
        }

        /// <summary>
        /// Tests each node before its children and returns the first match; the cast assumes any
        /// non-null Tag is a TreeItemInfo.
        /// </summary>
        private TreeNode ScanLevel(TreeNodeCollection level, int parentNodeID)
        {
            TreeNode result = null;

            foreach (TreeNode node in level)
            {
                if (node.Tag != null)
                    if (((TreeItemInfo)node.Tag).ItemID == parentNodeID)
                    {
                        result = node;
                        break;
                    }
                if (node.Nodes.Count > 0)
                {
                    result = ScanLevel(node.Nodes, parentNodeID);
                    if (result != null) { break; }
                }
            }

            return result;
        }

        /// <summary>
        /// Clearing fires txbSearch_TextChanged, which hides ltvResult but keeps its items and
        /// selection, so the selected hit can still be read right after.
        /// </summary>
        private void SelectTreeNodeBySearchRule()
        {
            txbSearch.Clear();
            if (ltvResult.SelectedItems.Count > 0) tvModules.SelectedNode = relace[(Int32)ltvResult.SelectedItems[0].Tag];
        }

        /// <summary>
        /// Adds a clone because the original ListViewItem may already sit in ltvResult, and a
        /// ListViewItem can belong to only one ListView; the clone keeps the ItemID in Tag.
        /// </summary>
        private void PinToFavorite(int itemID)
        {
            if (!favoriteAgends.ContainsKey(itemID)) // this item is not on Favorite list yet
            {
                // An ItemID without a mapping entry throws KeyNotFoundException here.
                ListViewItem tempItem = (ListViewItem)mapping[itemID].Clone();
                favoriteAgends.Add(itemID, tempItem);
                ltvFavorite.Items.Add(tempItem);
            }

            // Raised even when the item was already pinned, unless a rebuild holds the lock.
            if (eventsLock == 0)
            {
                RaiseFavoritesChanged();
            }
        }

        /// <summary>
        /// The ItemID must be pinned; favoriteAgends[itemID] throws KeyNotFoundException otherwise.
        /// </summary>
        private void UnpinToFavorite(int itemID)
        {
            ltvFavorite.Items.Remove(favoriteAgends[itemID]);
            favoriteAgends.Remove(itemID);
            if (eventsLock == 0) RaiseFavoritesChanged();
        }

        /// <summary>
        /// Marks the control as loaded, restores the splitter, applies the texts and builds any
        /// tree items stored by CreateTreeItems before Load.
        /// </summary>
        private void ContentPanelControl_Load(object sender, EventArgs e)
        {
            _onLoadExecuted = true;

            try
            {
                // Any exception while reading or setting the distance is swallowed and the
                // designer value stays.
                if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SettingSection, SplitterDistanceKey))
                    splitContainer1.SplitterDistance = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(SettingSection, SplitterDistanceKey);
                else
                    splitContainer1.SplitterDistance = splitContainer1.Height - (avThinPanelFavorite.Height + 100);
            }
            catch { }

            // Runs before BuildTree, so the list menus have their texts by the time the tree is
            // shown.
            localize();

            // items by mely byt zatim vsechny nactene
            if (_treeItems != null) BuildTree(_treeItems);
        }

        /// <summary>
        /// Re-applies the texts of this control; the tree's own menu texts are not touched here.
        /// </summary>
        private void languageManager_OnLanguageChanged(object sender, Quaretix.InShop.Designer.Languages.LanguageChangedEventArgs e)
        {
            localize();
        }

        /// <summary>
        /// The favourites header, the lists' context menus and the home button's tooltip, in the
        /// language chosen (again when the user chooses another one; the tree's menus are made with
        /// the tree).
        /// </summary>
        private void localize()
        {
            // Item 0 of each list menu is set by language string ID, then every named item by
            // getText(Name); unnamed items keep their text.
            this.avThinPanelFavorite.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3940);
            ltvFavorite.ContextMenu.MenuItems[0].Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3942);
            ltvResult.ContextMenu.MenuItems[0].Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3941);
            foreach (ContextMenu menu in new ContextMenu[] { ltvFavorite.ContextMenu, ltvResult.ContextMenu })
                foreach (MenuItem menuItem in menu.MenuItems)
                    if (!String.IsNullOrEmpty(menuItem.Name))
                        menuItem.Text = getText(menuItem.Name);
            toolTip2.SetToolTip(btnGoHome, getText("btnGoHome.ToolTip"));
        }

        /// <summary>
        /// Unhooks the language event, then saves the selected ItemID, the splitter distance less
        /// 20 and the favourites joined by "|"; any failure is swallowed, and none of these writes
        /// calls ApplyChanges.
        /// </summary>
        private void ContentPanelControl_Disposed(object sender, EventArgs e)
        {
            InstanceInfo.Infrastructure.LanguageManager.OnLanguageChanged -= languageManager_OnLanguageChanged;
            try
            {
                if (tvModules.SelectedNode != null)
                {
                    // Cast assumes the selected node's Tag is a TreeItemInfo, as BuildTree sets
                    // it.
                    TreeItemInfo tii = (TreeItemInfo)tvModules.SelectedNode.Tag;
                    InstanceInfo.Infrastructure.SQLConfig.WriteValue(SettingSection, LastAgendaSelectedItemIDKey, tii.ItemID);
                }

                // E.g. a splitter at 374 is saved as 354, which Load applies unchanged next time.
                InstanceInfo.Infrastructure.SQLConfig.WriteValue(SettingSection, SplitterDistanceKey, splitContainer1.SplitterDistance - 20);

                // E.g. favourites 12 and 40 are written as "12|40"; none pinned writes an empty
                // string.
                StringBuilder sb = new StringBuilder();
                foreach (int key in favoriteAgends.Keys)
                {
                    if (sb.Length > 0) sb.Append("|");
                    sb.Append(key.ToString());
                }
                InstanceInfo.Infrastructure.SQLConfig.WriteValue(SettingSection, FavoriteAgendsKey, sb.ToString());
            }
            catch { }

        }

        /// <summary>
        /// Activates the module of any entry with a non-empty ModuleID, expands its node and
        /// records it with its TempAction unless history is locked; the lock is released in every
        /// case.
        /// </summary>
        private void tvModules_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node != null && e.Node.Tag != null)
            {
                TreeItemInfo treeItemInfo = (TreeItemInfo)e.Node.Tag;
                if ((treeItemInfo != null) && (treeItemInfo.ModuleID != Guid.Empty))
                {
                    if (InstanceInfo.Invoker != null)
                    {
                        InstanceInfo.Invoker.InvokeModuleMethod(@"core", @"ActivateModule", new object[] { treeItemInfo.ModuleID, treeItemInfo });
                        e.Node.Expand();

                        // History
                        if (!_historyLocked) {
                            _history.Add(treeItemInfo.ModuleID, treeItemInfo.ItemID, treeItemInfo.TempAction);                            
                            updateHistoryButtons();
                        }

                        // TempAction is used once: it goes into the activation and history and
                        // then is cleared.
                        treeItemInfo.TempAction = null;
                    }                    
                }
            }
            // Released here even for nodes without a module, so a locked history navigation never
            // keeps the lock past the next selection.
            _historyLocked = false;
        }

        /// <summary>
        /// Steps history back and selects that entry under the history lock; nothing is selected
        /// when the step lands on an entry equal to the current one or either is null.
        /// </summary>
        private void HistoryBack()
        {
            if (_history.CanUndo)
            {
                HistoryItem current = _history.Current;
                HistoryItem histItem = _history.Undo();
                if (current != null && histItem != null && !current.Equals(histItem))
                {
                    _historyLocked = true;
                    SelectItem(histItem.ModuleId, histItem.TreeItemId, histItem.Action);                    
                }
                updateHistoryButtons();
            }
        }

        /// <summary>
        /// Steps history forward and selects that entry under the history lock; unlike HistoryBack,
        /// a null current entry does not stop the selection.
        /// </summary>
        private void HistoryForward()
        {
            if (_history.CanRedo)
            {
                HistoryItem current = _history.Current;
                HistoryItem histItem = _history.Redo();

                if (histItem != null && (current == null || !current.Equals(histItem)))
                {
                    _historyLocked = true;
                    SelectItem(histItem.ModuleId, histItem.TreeItemId, histItem.Action);
                }
                updateHistoryButtons();
            }
        }

        /// <summary>
        /// Enter (13) opens the selected hit, Up (38) on the top item moves focus back to the
        /// search box, and Ctrl+F focuses it.
        /// </summary>
        private void ltvResult_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 13)
                SelectTreeNodeBySearchRule();
            else if (e.KeyValue == 38 && ltvResult.SelectedItems.Count > 0 && ltvResult.SelectedItems[0] == ltvResult.TopItem) 
                txbSearch.Focus();
            else if (e.Control && e.KeyCode == Keys.F)
            {
                txbSearch.Focus();
            }
        }

        /// <summary>
        /// An empty text hides the results and returns focus to the tree; any other text refills
        /// ltvResult with items whose text or tooltip contains it, then with keyword matches if few
        /// were found.
        /// </summary>
        private void txbSearch_TextChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(txbSearch.Text))
            {
                ltvResult.Visible = false;
                tvModules.Focus();
                btnClearSearch.Visible = false;
            }
            else
            {
                btnClearSearch.Visible = true;
                ltvResult.Visible = true;
                ltvResult.Items.Clear();
                // Both sides are lowercased and stripped of diacritics, so matching ignores case
                // and accents.
                string searchedText = StringUtils.RemoveDiacriticsStr(txbSearch.Text.ToLower());

                // The mapping items themselves are added to ltvResult; this is why PinToFavorite
                // adds clones to ltvFavorite.
                foreach (ListViewItem item in mapping.Values)
                {
                    if (ItemContainsText(item, searchedText))
                        ltvResult.Items.Add(item);   
                }

                if (ltvResult.Items.Count < 5) //when have less them 5 results, we perform more detail search in tree items keywords
                {
                    foreach (ListViewItem item in mapping.Values)
                    {
                        if (ltvResult.Items.IndexOf(item) == -1)
                        {
                            // Keywords come from the TreeItemInfo, or when it has none from the
                            // module's ModuleInfo via ModuleManager.
                            TreeItemInfo tii = relace[(Int32)item.Tag].Tag as TreeItemInfo;
                            string[] keywords = tii.keywords;
                            if (keywords == null)
                            {
                                ModuleInfo module = InstanceInfo.Infrastructure.ModuleManager.GetModuleInfo(tii.ModuleID);
                                keywords = module.Keywords;
                            }
                            if (keywords != null)                            
                            {
                                if (foundInKeywords(keywords, searchedText))
                                {                                   
                                    ltvResult.Items.Add(item); 
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Substring match on the item text or, when present, its tooltip, both lowercased and
        /// stripped of diacritics like the search text.
        /// </summary>
        private Boolean ItemContainsText(ListViewItem item, String searchedText)
        {
            return StringUtils.RemoveDiacriticsStr(item.Text.ToLower()).Contains(searchedText) || (item.ToolTipText != null && StringUtils.RemoveDiacriticsStr(item.ToolTipText.ToLower()).Contains(searchedText));
        }

        /// <summary>
        /// Prefix match only, e.g. keyword "Invoices" matches "inv" but not "voice".
        /// </summary>
        private Boolean foundInKeywords(string[] keywords, string searchedText)
        {
            foreach (String keyword in keywords)
            {
                if (StringUtils.RemoveDiacriticsStr(keyword).ToLower().StartsWith(searchedText)) return true;
            }            
            return false;
        }

        /// <summary>
        /// Escape (27) clears the search, which hides the results through txbSearch_TextChanged;
        /// Down (40) or Enter (13) moves focus into the results when there are any.
        /// </summary>
        private void txbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 27)
                txbSearch.Clear();
            else if ((e.KeyValue == 40 || e.KeyValue == 13) && ltvResult.Items.Count > 0)
                ltvResult.Focus();
        }

        private void ltvResult_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            SelectTreeNodeBySearchRule();
        }

        /// <summary>
        /// The favourite's Tag is the ItemID, which relace turns into its tree node; setting
        /// SelectedNode then goes through tvModules_AfterSelect.
        /// </summary>
        private void ltvFavorite_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (ltvFavorite.SelectedItems.Count > 0) tvModules.SelectedNode = relace[(Int32)ltvFavorite.SelectedItems[0].Tag];
        }

        /// <summary>
        /// Unpins each selected favourite by the ItemID in its Tag.
        /// </summary>
        private void menuItemFavoriteUnpin_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in ltvFavorite.SelectedItems)
            {
                UnpinToFavorite((int)item.Tag);
            }
        }

        /// <summary>
        /// Pins the first selected search hit; the clone is made in PinToFavorite.
        /// </summary>
        private void menuItemResultPin_Click(object sender, EventArgs e)
        {
            if (ltvResult.SelectedItems.Count > 0) PinToFavorite((Int32)ltvResult.SelectedItems[0].Tag);
        }

        /// <summary>
        /// Tree node menus carry the node's ListViewItem in Tag, whose own Tag is the ItemID.
        /// </summary>
        private void menuItemFavoritePin_Click(object sender, EventArgs e)
        {
            ListViewItem item = (ListViewItem)(((MenuItem)sender).Tag);
            PinToFavorite((int)item.Tag);
        }

        /// <summary>
        /// Tree menus give the ItemID through their Tag; the list menus have no Tag, so the
        /// selected item of whichever list owns the menu is used, and with no selection nothing is
        /// saved.
        /// </summary>
        private void menuSetAsStartupAgend_Click(object sender, EventArgs e)
        {
            ListViewItem item = (ListViewItem)(((MenuItem)sender).Tag);
            int itemId = -1;
            if (item != null && item.Tag != null)
            {
                itemId = (int)item.Tag;
            }
            else
            {
                MenuItem menuItem = (MenuItem)sender;
                ContextMenu parent = menuItem.GetContextMenu();
                ListView ltvItem = ltvFavorite;
                if (parent == ltvResult.ContextMenu) ltvItem = ltvResult;
                if (ltvItem.SelectedItems.Count > 0 && ltvItem.SelectedItems[0].Tag != null)
                    itemId = (Int32)ltvItem.SelectedItems[0].Tag;
            }
            
            if (itemId != -1)
                InstanceInfo.Infrastructure.SQLConfig.WriteValue(SettingSection, StartupAgendaItemIDKey, itemId);
        }

        /// <summary>
        /// Toggles the check and saves it globally; the other menus pick up the new state in
        /// treeNodeContextMenu_Popup.
        /// </summary>
        private void menuRememberLastAgend_Click(object sender, EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            menuItem.Checked = !menuItem.Checked;
            setSettingUseLastAgenda(menuItem.Checked);
        }

        /// <summary>
        /// Runs each time one of the menus opens: reads both settings, checks remember-last,
        /// disables "set as startup" while remember-last is on, and otherwise checks it only when
        /// this menu's entry is the stored startup entry.
        /// </summary>
        private void treeNodeContextMenu_Popup(object sender, EventArgs e)
        {
            Boolean useLastAgend = getSettingUseLastAgenda();
            Int32 startupAgenda = getSettingStartupAgenda();

            // Shared by the tree node menus and both list menus, so the entry is looked up from
            // several kinds of Tag below.
            ContextMenu treeContextMenu = sender as ContextMenu;
            foreach (MenuItem mi in treeContextMenu.MenuItems)
            {
                if (mi.Name == "menuRememberLastAgend")
                {
                    mi.Checked = useLastAgend;
                }

                if (mi.Name == "menuSetAsStartupAgend")
                {
                    mi.Enabled = !useLastAgend;
                    if (mi.Enabled)         // check if it is visible
                    {
                        mi.Checked = false; // could be checked from other agend.context menu
                        if (startupAgenda != -1)
                        {
                            int tempItemId = -1;
                            // ziskej ItemID z sendera (nelze davat primo ItemID do Tag, protoze potomci typu ListViewItem si musi nest sami ItemID v meta data do Tag
                            if (mi.Tag is ListViewItem)
                            {
                                ListViewItem item = mi.Tag as ListViewItem;
                                if (item.Tag is TreeItemInfo)
                                {
                                    tempItemId = (item.Tag as TreeItemInfo).ItemID;
                                }
                                else if (item.Tag is int)
                                {
                                    tempItemId = (int)item.Tag;
                                }
                            }
                            else if (mi.Tag is TreeItemInfo)
                            {
                                TreeItemInfo item = mi.Tag as TreeItemInfo;
                                tempItemId = item.ItemID;
                            }
                            else if (mi.Tag is int)
                            {
                                tempItemId = (int)mi.Tag;
                            }
                            else
                            {
                                // The list menus reach this branch: the favourites menu reads
                                // ltvFavorite's selection and any other menu ltvResult's.
                                ListView parent = null;
                                if (treeContextMenu == ltvFavorite.ContextMenu) parent = ltvFavorite;
                                else parent = ltvResult;

                                if (parent != null && parent.SelectedItems.Count > 0 && parent.SelectedItems[0].Tag != null && parent.SelectedItems[0].Tag is Int32)
                                {
                                    tempItemId = (Int32)parent.SelectedItems[0].Tag;
                                }
                            }
                            // oznac, pokud je agenda nastavena jako zapamatovana
                            if (tempItemId != -1 && tempItemId == startupAgenda)
                            {
                                mi.Checked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collapses every node of the tree.
        /// </summary>
        private void menuItemCollapsed_Click(object sender, EventArgs e)
        {
            tvModules.CollapseAll();
        }

        /// <summary>
        /// Expands every node of the tree.
        /// </summary>
        private void menuItemUncollapsed_Click(object sender, EventArgs e)
        {
            tvModules.ExpandAll();
        }

        /// <summary>
        /// Offers a link effect for any data dragged over the favourites.
        /// </summary>
        private void ltvFavorite_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Link;
        }

        /// <summary>
        /// Expects the boxed ItemID that tvModules_ItemDrag passes to DoDragDrop.
        /// </summary>
        private void ltvFavorite_DragDrop(object sender, DragEventArgs e)
        {
            PinToFavorite((Int32)e.Data.GetData(typeof(int)));
        }

        /// <summary>
        /// Drags the node's ItemID as an int, which ltvFavorite_DragDrop pins.
        /// </summary>
        private void tvModules_ItemDrag(object sender, ItemDragEventArgs e)
        {

            TreeItemInfo tii = ((TreeNode)e.Item).Tag as TreeItemInfo;
            if (tii != null) this.DoDragDrop(tii.ItemID, DragDropEffects.Link);
        }

        private void avGradientPanel1_Leave(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Tells the core module that this module instance lost focus, passing its ModuleUniqueID.
        /// </summary>
        private void ContentPanelControl_Leave(object sender, EventArgs e)
        {
            InstanceInfo.Invoker.InvokeModuleMethod(@"core", @"LostFocus", new object[] { InstanceInfo.ModuleInstance.ModuleUniqueID, null });
        }

        /// <summary>
        /// Tree view that draws its node text, backgrounds, expand glyphs and an optional overlay
        /// image itself, and asks its owner for that overlay through NodeOverlayImageNeeded.
        /// </summary>
        internal class MyTreeView : TreeView
        {
            public event EventHandler<TreeNodeOverlayImageEventArgs> NodeOverlayImageNeeded;

            private Color _hotTrackColor = SystemColors.HotTrack;
            private Color _selectedColor = SystemColors.Highlight;
            /// <summary>
            /// Owner-drawn text is required for OnDrawNode to do the painting; hot tracking lets
            /// nodes carry the Hot state used there.
            /// </summary>
            public MyTreeView()
            {
                DrawMode = TreeViewDrawMode.OwnerDrawText;
                HotTracking = true;
                HotTrackColor = SystemColors.ButtonFace;
            }

            /// <summary>
            /// Used by OnDrawNode to fill hovered rows and by GetTreeNodeForeColor to pick white
            /// text on a dark hover colour.
            /// </summary>
            public Color HotTrackColor
            {
                get { return _hotTrackColor; }
                set { _hotTrackColor = value; }
            }

            /// <summary>
            /// Fills the selected bold row while focused and outlines the selected row while
            /// unfocused.
            /// </summary>
            public Color SelectedColor
            {
                get { return _selectedColor; }
                set { _selectedColor = value; }
            }

            /// <summary>
            /// ORs an extra bit into the native window style each time the handle is created.
            /// </summary>
            protected override CreateParams CreateParams
            {
                get
                {
                    var cp = base.CreateParams;
                    cp.Style |= 0x80;
                    return cp;
                }
            }

            /// <summary>
            /// Raises the event synchronously and returns the image a handler set, or null when
            /// nobody is subscribed; the caller owns and disposes the image.
            /// </summary>
            private Image getOverlayImage(TreeNode node)
            {
                if (NodeOverlayImageNeeded != null)
                {
                    TreeNodeOverlayImageEventArgs args = new TreeNodeOverlayImageEventArgs();
                    args.Node = node;
                    NodeOverlayImageNeeded(this, args);
                    return args.OverlayImage;
                }
                return null;
            }

            /// <summary>
            /// Runs the base first, then paints glyph, background, text, unfocused outline and
            /// overlay in that order, each later step drawing over the earlier ones.
            /// </summary>
            protected override void OnDrawNode(DrawTreeNodeEventArgs e)
            {
                base.OnDrawNode(e);

                // nastaveni spravneho fontu a barvy
                Font font = GetTreeNodeFont(e.Node);
                Color foreColor = GetTreeNodeForeColor(e.Node, e.State);

                // zjisteni sirky grafu
                int shiftOffset = e.Bounds.Width;
                // Bold text is wider than the bounds the control computes for it, so the drawing
                // width grows by 2 pixels per 5 characters beyond 5, e.g. a 20-character bold text
                // gives (20 − 5) / 5 = 3 and 6 extra pixels.
                if (font.Bold)
                {
                    int boldShift = (e.Node.Text.Length - 5) / 5; // 5 spaces
                    if (boldShift > 0)
                        shiftOffset += 2 * boldShift;
                }

                Point shiftedLocation = e.Bounds.Location;
                Rectangle newBounds = new Rectangle(shiftedLocation.X, shiftedLocation.Y, shiftOffset, e.Bounds.Height);

                // kreslení ikon +/-
                Image imgNode = null;

                // Only nodes with children get a glyph, pointing down when expanded and right
                // otherwise.
                if (e.Node.IsExpanded && e.Node.Nodes.Count > 0)
                    imgNode = Resources.zobacek_down;
                else if (e.Node.Nodes.Count > 0)
                    imgNode = Resources.zobacek_right;

                if (imgNode != null)
                {
                    // Placed 36 pixels left of the text (20 plus the glyph's 16) and 2 down, over
                    // a square first filled with BackColor so the glyph replaces what is beneath.
                    Point pl = new Point(newBounds.Location.X - 20 - 16, newBounds.Location.Y + 2);
                    Rectangle r = new Rectangle(pl, new Size(16, 16));
                    using (Brush b = new SolidBrush(BackColor))
                        e.Graphics.FillRectangle(b, r);

                    e.Graphics.DrawImage(imgNode, pl);
                }

                // provedeni nastaveny barvy pozadi
                bool isSelected = (e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected;
                bool isHot = (e.State & TreeNodeStates.Hot) == TreeNodeStates.Hot;

                if (!isSelected)
                {
                    if (isHot)
                    {
                        using (Brush b = new SolidBrush(HotTrackColor))
                            e.Graphics.FillRectangle(b, newBounds);
                    }
                    else
                    {
                        using (Brush b = new SolidBrush(BackColor))
                            e.Graphics.FillRectangle(b, newBounds);
                    }
                }
                if (isSelected && font.Bold)
                {
                    if (Focused)
                    {
                        using (Brush b = new SolidBrush(SelectedColor))
                            e.Graphics.FillRectangle(b, newBounds);

                    }
                    else
                    {
                        using (Brush b = new SolidBrush(BackColor))
                            e.Graphics.FillRectangle(b, newBounds);
                    }
                }

                // Kreslení textu
                System.Windows.Forms.TextRenderer.DrawText(e.Graphics, e.Node.Text, font, newBounds, foreColor, TextFormatFlags.VerticalCenter);

                // Unfocused, the selection is shown as a SelectedColor outline of the widened
                // width, moved up 1 pixel and shrunk by 1 at top and bottom.
                if ((e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected && !Focused)
                {
                    Point pl = new Point(e.Bounds.Location.X, e.Bounds.Location.Y - 1);
                    Size siz = new Size(shiftOffset, e.Bounds.Size.Height);
                    Rectangle r = new Rectangle(pl, siz);
                    r.Inflate(0, -1);

                    using (Pen p = new Pen(SelectedColor))
                        e.Graphics.DrawRectangle(p, r);
                }
                // Drawn 24 pixels left of and 2 above the node's bounds, i.e. over its icon, and
                // disposed in finally even if drawing throws.
                Image ovrImage = getOverlayImage(e.Node);
                try
                {
                    if (ovrImage != null)
                    {
                        e.Graphics.DrawImage(ovrImage, e.Node.Bounds.X - 24, e.Node.Bounds.Y - 2);
                    }
                }
                finally
                {
                    if (ovrImage != null) ovrImage.Dispose();
                }
            }

            /// <summary>
            /// The node's own font when it has one (the bold top-level nodes), otherwise the tree's
            /// font.
            /// </summary>
            private Font GetTreeNodeFont(TreeNode node)
            {
                Font font = node.NodeFont;

                if (font == null)
                {
                    font = Font;
                }

                return font;
            }

            /// <summary>
            /// Focused selection uses HighlightText; otherwise the node's colour or the tree's,
            /// turned white on hover when HotTrackColor's brightness is below 0.5, e.g. a dark blue
            /// hover colour.
            /// </summary>
            private Color GetTreeNodeForeColor(TreeNode node, TreeNodeStates nodeState)
            {
                Color system = Color.Empty;

                // nastaveni forcolor
                if (Focused && (nodeState & TreeNodeStates.Selected) == TreeNodeStates.Selected)
                {
                    system = System.Drawing.Color.FromKnownColor(KnownColor.HighlightText);//barva textu noveho sel

                }
                else
                {
                    // Priznaky
                    system = node.ForeColor;

                    if (system == Color.Empty)
                    {
                        system = ForeColor;
                    }

                    // vrstva pro oznaceni (jen mouse-over)
                    if ((nodeState & TreeNodeStates.Hot) == TreeNodeStates.Hot)
                    {
                        double hotbrightness = HotTrackColor.GetBrightness(); // za pouziti hot-track-color v ContentPanelControl
                        if (hotbrightness < 0.5) system = System.Drawing.Color.White;
                    }
                }

                // Return final value.
                return system;
            }

            protected override void OnNodeMouseHover(TreeNodeMouseHoverEventArgs e)
            {
                base.OnNodeMouseHover(e);
            }
        }

        /// <summary>
        /// A handler sets OverlayImage for Node; it stays null when no overlay is wanted.
        /// </summary>
        public class TreeNodeOverlayImageEventArgs : EventArgs
        {
            public TreeNode Node;
            public Image OverlayImage;
        }

        private void tvModules_MouseHover(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Rebuilds the tooltip only when the pointer moves onto another node or the tooltip is
        /// inactive, keeping the current node in toolTip1.Tag; nodes without tooltip text clear it.
        /// </summary>
        private void tvModules_MouseMove(object sender, MouseEventArgs e)
        {
            TreeNode node = tvModules.GetNodeAt(tvModules.PointToClient(Cursor.Position));
            if (node != null)
            {
                if (toolTip1.Tag != node || !toolTip1.Active)
                {
                    toolTip1.RemoveAll();

                    string tooltipText = node.ToolTipText;
                    if (!string.IsNullOrEmpty(tooltipText))
                    {
                        toolTip1.Tag = node;
                        // The title is the node text, so top-level titles include their four
                        // trailing spaces.
                        toolTip1.ToolTipTitle = node.Text;
                        tooltipText += "\r\n "; //jinak se delsi tooltip neprekresli
                        toolTip1.SetToolTip(tvModules, tooltipText);
                    }
                    else
                    {
                        toolTip1.Tag = null;
                        toolTip1.RemoveAll();
                    }
                }
            }
            else
            {
                toolTip1.RemoveAll();
                toolTip1.Tag = null;
            }
        }

        /// <summary>
        /// Also wired to ltvFavorite in the designer, so it works on whichever list raised the
        /// event; like the tree handler it tracks the hovered item in toolTip1.Tag and also
        /// re-activates the tooltip.
        /// </summary>
        private void ltvResult_MouseMove(object sender, MouseEventArgs e)
        {
            ListView lv = sender as ListView;
            Point loc = lv.PointToClient(Cursor.Position);
            ListViewItem item = lv.GetItemAt(loc.X, loc.Y);
            if (item != null)
            {
                if (toolTip1.Tag != item || ! toolTip1.Active)
                {                    
                    string tooltipText = item.ToolTipText;
                    if (!string.IsNullOrEmpty(tooltipText))
                    {
                        toolTip1.Tag = item;
                        toolTip1.ToolTipTitle = item.Text;
                        toolTip1.SetToolTip(lv, tooltipText);
                        toolTip1.Active = true;
                    }
                    else
                    {
                        toolTip1.Tag = null;
                        toolTip1.RemoveAll();
                    }
                }
            }
            else
            {
                toolTip1.RemoveAll();
                toolTip1.Tag = null;
            }      
        }

        /// <summary>
        /// Clearing fires txbSearch_TextChanged, which hides the results and this button.
        /// </summary>
        private void btnClearSearch_Click(object sender, EventArgs e)
        {
            txbSearch.Clear();
        }

        private void tvModules_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        /// <summary>
        /// Ctrl+F focuses the search box; Ctrl+Shift+F5 inserts the kept dashboard node as the
        /// first child of the first root node and selects it, only when it is not visible yet and
        /// exists.
        /// </summary>
        private void tvModules_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.F)
            {
                txbSearch.Focus();
            }
            if (e.Control && e.Shift && e.KeyCode == Keys.F5)
            {
                if (!IsDashboardVisible && _dashboardTreeNode != null)
                {
                    _isDashboardVisible = true;
                    tvModules.Nodes[0].Nodes.Insert(0, _dashboardTreeNode);
                    this.showAgenda(_dashboardKey);
                }
            }

        }

        /// <summary>
        /// Selecting all on entry lets typing replace the previous search at once.
        /// </summary>
        private void txbSearch_Enter(object sender, EventArgs e)
        {
            txbSearch.SelectAll();
        }

        /// <summary>
        /// Selects the dashboard entry; does nothing when no item has the dashboard ItemID.
        /// </summary>
        private void btnGoHome_Click(object sender, EventArgs e)
        {
            this.showAgenda(_dashboardKey);
        }

        
        /// <summary>
        /// Home is disabled with no history or when the current entry is the dashboard; back and
        /// forward follow CanUndo and CanRedo, and their tooltips name the entry they would go to
        /// through a {0} in the language text.
        /// </summary>
        private void updateHistoryButtons()
        {
            if (_history.Current == null || _history.Current.TreeItemId == _dashboardKey)
                btnGoHome.Enabled = false;
            else
                btnGoHome.Enabled = true;

            this.btnHistoryBack.Enabled = _history.CanUndo;
            this.btnHistoryForward.Enabled = _history.CanRedo;
          
            // update of tooltips
            string tooltip;
            string itemName;

            if (btnHistoryBack.Enabled)
            {
                itemName = String.Empty;
                if (_history.PrevItem != null)
                {
                    itemName = getAgendName(_history.PrevItem.TreeItemId);
                }
                tooltip = string.Format(getText("HistoryBack.ToolTip"), itemName);
            }
            else
                tooltip = getText("NoHistoryBack.ToolTip");
            toolTip2.SetToolTip(btnHistoryBack, tooltip);

            if (btnHistoryForward.Enabled)
            {
                itemName = String.Empty;
                if (_history.NextItem != null)
                {
                    itemName = getAgendName(_history.NextItem.TreeItemId);
                }
                tooltip = string.Format(getText("HistoryForward.ToolTip"), itemName);
            }
            else
                tooltip = getText("NoHistoryForward.ToolTip");
            toolTip2.SetToolTip(btnHistoryForward, tooltip);
        }

        /// <summary>
        /// Returns the entry's text or an empty string; an ItemID missing from relace throws
        /// KeyNotFoundException inside getTreeItemInfo.
        /// </summary>
        private String getAgendName(int itemId)
        {
            TreeItemInfo tii = getTreeItemInfo(itemId);
            if (tii != null)
            {
                return tii.Text;
            }
            else return String.Empty;
        }

        /// <summary>
        /// Runs HistoryBack.
        /// </summary>
        private void btnHistoryBack_Click(object sender, EventArgs e)
        {
            HistoryBack();
        }

        /// <summary>
        /// Runs HistoryForward.
        /// </summary>
        private void btnHistoryForward_Click(object sender, EventArgs e)
        {
            HistoryForward();
        }


    }
}
