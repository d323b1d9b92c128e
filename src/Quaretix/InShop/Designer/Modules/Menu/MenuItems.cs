/*
 * Records what modules add to the main window: MenuItemInfo says where a menu item goes, in what
 * order and when it shows, MenuItems lists those entries, and ToolBars maps toolbar items by
 * integer ID.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Menu
{
    public enum MenuItemVisibility
    {
        Always,
        /// <summary>
        /// Visibility of these items follows whether the active module has a control in the client
        /// area; all other values leave visibility alone.
        /// </summary>
        ClientContent,
        DesignTime
    }

    /// <summary>
    /// A module's entry in the main menu, placed under ParentItemID and ordered by Rank.
    /// </summary>
    public class MenuItemInfo
    {
        public Guid ModuleID;
        public long ItemID;
        public long ParentItemID;
        public long Rank;
        public ToolStripMenuItem MenuItem;
        public MenuItemVisibility Visibility;

        /// <summary>
        /// Visibility defaults to Always.
        /// </summary>
        public MenuItemInfo(Guid moduleID, long itemID, long parentItemID, long rank, ToolStripMenuItem menuItem)
            : this(moduleID, itemID, parentItemID, rank, menuItem, MenuItemVisibility.Always)
        {
        }

        public MenuItemInfo(Guid moduleID, long itemID, long parentItemID, long rank, ToolStripMenuItem menuItem, MenuItemVisibility visibility)
        {
            ModuleID = moduleID;
            ItemID = itemID;
            ParentItemID = parentItemID;
            Rank = rank;
            MenuItem = menuItem;
            Visibility = visibility;
        }
    }

    public class MenuItems
    {
        /// <summary>
        /// Entries keep the order they were added; RecreateMenuItems refills this list sorted by
        /// Rank.
        /// </summary>
        public List<MenuItemInfo> Items = new List<MenuItemInfo>();
    }

    /// <summary>
    /// Toolbar items of the modules, by their item ID.
    /// </summary>
    public class ToolBars
    {
        /// <summary>
        /// SetToolBarItemState looks items up here; an unknown ID changes nothing.
        /// </summary>
        public Dictionary<int, ToolStripItem> Items = new Dictionary<int, ToolStripItem>();
    }
}
