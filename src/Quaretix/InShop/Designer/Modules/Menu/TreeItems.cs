/*
 * Holds the flat list of content tree sections that modules add, and reorders it so that each
 * section comes after its parent. SortItemsByRank sorts a copy of the list by rank. It then walks
 * the copy depth first from each top-level section through addWithChildren and puts the result
 * back in Items, so the tree can be built in one pass over Items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.Menu
{
    /// <summary>
    /// One section of the content tree; ParentItemID -1 puts it at the top level.
    /// </summary>
    public class TreeItemInfo
    {
        public Guid ModuleID;
        public int ItemID;
        public int ParentItemID;
        public int Rank;
        public string Text;
        public string Tooltip;
        public string[] keywords;
        public Image Image;
        public string NewInVersion;
        public string UpdatedInVersion;
        public string UpdatedRemark;
        public string Flags;
        public string PermissionCategory;
        public bool IsHidden;
        public bool IsNew;
        public bool IsUpdated;
        /// <summary>
        /// Set by the activated module when it has sent the user elsewhere; the module manager then
        /// skips the rest of that activation and clears the flag.
        /// </summary>
        public bool ModuleHidden;
        /// <summary>
        /// Action passed to the module with the next activation, cleared after it.
        /// </summary>
        public string TempAction;

        public TreeItemInfo(Guid moduleID, int itemID, int parentItemID, int rank, string text, string tooltip, Image image)
            : this(moduleID, itemID, parentItemID, rank, text, tooltip, null, image)
        {
        }

        public TreeItemInfo(Guid moduleID, int itemID, int parentItemID, int rank, string text, string tooltip, string[] keywords, Image image)
            : this(moduleID, itemID, parentItemID, rank, text, tooltip, keywords, image, null, null, null)
        {
        }

        public TreeItemInfo(Guid moduleID, int itemID, int parentItemID, int rank, string text, string tooltip, string[] keywords, Image image,
            string newInVersion, string flags, string permissionCategory)
        {
            ModuleID = moduleID;
            ItemID = itemID;
            ParentItemID = parentItemID;
            Rank = rank;
            Text = text;
            Tooltip = tooltip;
            this.keywords = keywords;
            Image = image;
            NewInVersion = newInVersion;
            Flags = flags;
            PermissionCategory = permissionCategory;
        }
    }

    public class TreeItems
    {
        public List<TreeItemInfo> Items = new List<TreeItemInfo>();

        /// <summary>
        /// Orders the items by Rank (items of equal rank keep the order they were added in), each
        /// item after its parent, so a tree can be built in one pass.
        /// </summary>
        public void SortItemsByRank()
        {
            // The copy is sorted because the comparer looks up each item's position in Items, so
            // Items must keep its added order during the sort; equal ranks fall back to that
            // position.
            List<TreeItemInfo> sorted = new List<TreeItemInfo>(Items);
            sorted.Sort(delegate(TreeItemInfo a, TreeItemInfo b)
            {
                int result = a.Rank.CompareTo(b.Rank);
                return result != 0 ? result : Items.IndexOf(a).CompareTo(Items.IndexOf(b));
            });
            List<TreeItemInfo> ordered = new List<TreeItemInfo>(sorted.Count);
            // An item is a root when no other item has its ParentItemID as its ItemID, so both -1
            // parents and orphans start a branch. Example: A (ID 1, parent -1, rank 300), B (ID 5,
            // parent 1, rank 10) and C (ID 2, parent -1, rank 100) sort to B, C, A; B is skipped,
            // C is placed, then A and B, giving C, A, B.
            foreach (TreeItemInfo item in sorted)
                if (!sorted.Exists(delegate(TreeItemInfo p) { return p != item && p.ItemID == item.ParentItemID; }))
                    addWithChildren(item, sorted, ordered);
            // Items reachable only through a parent loop are not placed above, so they are
            // appended in rank order instead of being dropped.
            foreach (TreeItemInfo item in sorted)
                if (!ordered.Contains(item))
                    ordered.Add(item);
            Items = ordered;
        }

        private static void addWithChildren(TreeItemInfo item, List<TreeItemInfo> sorted, List<TreeItemInfo> ordered)
        {
            // Each item is placed only once, and the recursion stops if parent links lead back to
            // an item already placed.
            if (ordered.Contains(item))
                return;
            ordered.Add(item);
            foreach (TreeItemInfo child in sorted)
                if (child != item && child.ParentItemID == item.ItemID)
                    addWithChildren(child, sorted, ordered);
        }
    }
}
