/*
 * Shows the shop's category hierarchy as a tree built from the business core's root level, with
 * every node tagged by the category it stands for. The whole hierarchy is built at once by a
 * recursive walk. Each rebuild first captures which categories are expanded and selected, and then
 * restores them by category ID. The same two facts are stored through the form placement manager
 * and read back when the control is constructed. Dragging a node onto another sets the new parent,
 * saves the category and rebuilds the tree from a reload.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tree of the shop's categories (levels) under one root node; every node holds a LevelTag.
    /// With AcceptDragDropOperations a category can be dragged under another one.
    /// </summary>
    public class AVCategoryTreeView : AVTreeView
    {
        /// <summary>
        /// These key names are used both for saving and for loading, so renaming either one makes
        /// the next start lose the stored expanded or selected state.
        /// </summary>
        private const string EXPANDED_PROPERTY = "ExpandedLevels";
        private const string SELECTED_PROPERTY = "SelectedLevel";

        /// <summary>
        /// What a node of the tree stands for.
        /// </summary>
        public class LevelTag
        {
            /// <summary>
            /// Every node this control creates carries a LevelTag, and the casts of Tag throughout
            /// the class depend on that.
            /// </summary>
            public Level Level;

            public LevelTag(Level level)
            {
                Level = level;
            }
        }

        private CategoryTreeViewMode viewMode = CategoryTreeViewMode.FullView;
        private bool acceptDragDropOperations = true;

        /// <summary>
        /// HideSelection is off so the selected category stays highlighted while another control
        /// has focus. The tree is built here only when the infrastructure exists; otherwise it
        /// stays empty.
        /// </summary>
        public AVCategoryTreeView()
        {
            HideSelection = false;
            AllowDrop = true;
            if (Infrastructure != null)
                loadNodeStates();
        }

        private static DesignerInfrastructure Infrastructure
        {
            get { return Quaretix.InShop.Designer.InstanceInfo.Infrastructure; }
        }

        public CategoryTreeViewMode ViewMode
        {
            get { return viewMode; }
            set { viewMode = value; }
        }

        public bool AcceptDragDropOperations
        {
            get { return acceptDragDropOperations; }
            set
            {
                acceptDragDropOperations = value;
                // AllowDrop follows the flag, so a tree with drag and drop disabled does not
                // receive drag events at all. canDrop checks the flag as well.
                AllowDrop = value;
            }
        }

        /// <summary>
        /// The selected category (the root level for the root node); null when nothing is selected.
        /// </summary>
        public Level GetSelectedLevel()
        {
            if (SelectedNode == null)
                return null;
            return ((LevelTag)SelectedNode.Tag).Level;
        }

        /// <summary>
        /// IDLevel of the selected category; -1 when nothing is selected.
        /// </summary>
        public int SelectedCategoryID
        {
            get
            {
                Level level = GetSelectedLevel();
                return level == null ? -1 : level.IDLevel;
            }
        }

        public bool IsRootSelected()
        {
            // When nothing is selected this also returns true, so callers treat that case the same
            // as a selected root.
            return SelectedNode == null || SelectedNode.Parent == null;
        }

        public TreeNode GetLevelNode(int idLevel)
        {
            return findNode(Nodes, idLevel);
        }

        /// <summary>
        /// Depth-first search that checks a node before its children and returns the first match. A
        /// node without a LevelTag is not matched, but its children are still searched.
        /// </summary>
        private static TreeNode findNode(TreeNodeCollection nodes, int idLevel)
        {
            foreach (TreeNode node in nodes)
            {
                LevelTag tag = node.Tag as LevelTag;
                if (tag != null && tag.Level.IDLevel == idLevel)
                    return node;
                TreeNode found = findNode(node.Nodes, idLevel);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Builds the tree again keeping the expanded and selected categories; with reload the
        /// categories are read again from the database.
        /// </summary>
        public void RefreshTree(bool reload)
        {
            if (Infrastructure == null)
                return;
            if (reload)
                Infrastructure.BusinessCore.ReleaseLevelRoot();
            // The expanded and selected state has to be read before loadTree clears Nodes.
            // int.MinValue marks "no selection", and loadTree then selects the root.
            List<int> expanded = getExpandedIDs(Nodes);
            int selected = SelectedNode == null ? int.MinValue : ((LevelTag)SelectedNode.Tag).Level.IDLevel;
            loadTree(expanded, selected);
        }

        /// <summary>
        /// Reads the sub-categories of the node again; the ones in expandedIDs are expanded.
        /// </summary>
        public void RefreshLevel(TreeNode node, int[] expandedIDs)
        {
            // A null node means there is no subtree to refresh, so the whole tree is reloaded from
            // the database.
            if (node == null)
            {
                RefreshTree(true);
                return;
            }
            Level level = ((LevelTag)node.Tag).Level;
            BeginUpdate();
            try
            {
                node.Nodes.Clear();
                // If the category can no longer be read, the node keeps its old tag and is left
                // with no children.
                Level fresh = Infrastructure.BusinessCore.GetLevel(level.IDLevel, true);
                if (fresh != null)
                {
                    node.Tag = new LevelTag(fresh);
                    // Passing a null expandedIDs makes the List constructor throw
                    // ArgumentNullException.
                    addChildNodes(node, fresh, new List<int>(expandedIDs));
                }
                node.Expand();
            }
            finally
            {
                EndUpdate();
            }
        }

        private void loadTree(List<int> expanded, int selected)
        {
            BeginUpdate();
            try
            {
                Nodes.Clear();
                Level root = Infrastructure.BusinessCore.GetLevelRoot();
                // The root uses image index 0. Child nodes use one image index for hidden
                // categories and another for visible ones.
                TreeNode rootNode = new TreeNode(root.Name, 0, 0);
                rootNode.Tag = new LevelTag(root);
                Nodes.Add(rootNode);
                addChildNodes(rootNode, root, expanded);
                rootNode.Expand();
                // If the previously selected category no longer appears in the tree, for example
                // after it was deleted, the root is selected instead.
                TreeNode selectedNode = selected == int.MinValue ? null : GetLevelNode(selected);
                SelectedNode = selectedNode ?? rootNode;
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Recurses through every ChildLevels collection, so the entire hierarchy becomes nodes in
        /// one pass. A child's subtree is added before that child is expanded.
        /// </summary>
        private void addChildNodes(TreeNode parent, Level level, List<int> expanded)
        {
            LevelCollection children = level.ChildLevels;
            for (int i = 0; i < children.Count; i++)
            {
                Level child = children[i];
                int image = child.Hidden ? 5 : 3;
                TreeNode node = new TreeNode(child.Name, image, image);
                node.Tag = new LevelTag(child);
                parent.Nodes.Add(node);
                addChildNodes(node, child, expanded);
                if (expanded.Contains(child.IDLevel))
                    node.Expand();
            }
        }

        /// <summary>
        /// Visits every node, including those inside collapsed parents. The root is left out
        /// because loadTree always expands it anyway.
        /// </summary>
        private static List<int> getExpandedIDs(TreeNodeCollection nodes)
        {
            List<int> result = new List<int>();
            foreach (TreeNode node in nodes)
            {
                if (node.IsExpanded && node.Parent != null)
                    result.Add(((LevelTag)node.Tag).Level.IDLevel);
                result.AddRange(getExpandedIDs(node.Nodes));
            }
            return result;
        }

        /// <summary>
        /// Stores the expanded and selected categories for the next start.
        /// </summary>
        public void DoSaveNodeStates()
        {
            if (Infrastructure == null)
                return;
            // Stored as a comma-separated ID list; for example, expanded categories 4 and 17 are
            // saved as "4,17". The selection is saved as an int, which is -1 when nothing is
            // selected.
            Infrastructure.FormPlacementManager.saveProperty(this, string.Empty, EXPANDED_PROPERTY,
                string.Join(",", getExpandedIDs(Nodes).ConvertAll(id => id.ToString()).ToArray()));
            Infrastructure.FormPlacementManager.saveProperty(this, string.Empty, SELECTED_PROPERTY, SelectedCategoryID);
        }

        /// <summary>
        /// Builds the tree with the categories stored by DoSaveNodeStates expanded and selected.
        /// </summary>
        private void loadNodeStates()
        {
            object expanded = Infrastructure.FormPlacementManager.loadProperty(this, string.Empty, EXPANDED_PROPERTY);
            object selected = Infrastructure.FormPlacementManager.loadProperty(this, string.Empty, SELECTED_PROPERTY);
            List<int> ids = new List<int>();
            // A missing setting becomes an empty string, and RemoveEmptyEntries then yields no
            // IDs. An entry that is not a number makes Convert.ToInt32 throw FormatException.
            foreach (string id in Convert.ToString(expanded).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                ids.Add(Convert.ToInt32(id));
            // A stored -1 matches no node in the tree, so the root ends up selected, the same as
            // when no value is stored.
            loadTree(ids, selected == null ? int.MinValue : Convert.ToInt32(selected));
        }

        #region Drag and drop

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            TreeNode node = e.Item as TreeNode;
            // The root node has no parent, so it can never be dragged.
            if (acceptDragDropOperations && node != null && node.Parent != null)
                DoDragDrop(node, DragDropEffects.Move);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            // GetData returns null when the dragged data is not a TreeNode, and canDrop rejects
            // null.
            TreeNode dragged = (TreeNode)e.Data.GetData(typeof(TreeNode));
            // The drag event reports screen coordinates, so they are converted to client
            // coordinates before looking up the node under the cursor.
            TreeNode target = GetNodeAt(PointToClient(new System.Drawing.Point(e.X, e.Y)));
            e.Effect = canDrop(dragged, target) ? DragDropEffects.Move : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            TreeNode dragged = (TreeNode)e.Data.GetData(typeof(TreeNode));
            TreeNode target = GetNodeAt(PointToClient(new System.Drawing.Point(e.X, e.Y)));
            // The drop is checked again because the pointer may be over a different node than at
            // the last drag-over.
            if (!canDrop(dragged, target))
                return;
            Level level = ((LevelTag)dragged.Tag).Level;
            // The parent change is saved first. The tree is then rebuilt with a reload, so the
            // nodes show the saved hierarchy while RefreshTree keeps the expanded and selected
            // state.
            level.ParentLevel = ((LevelTag)target.Tag).Level;
            level.Save(true);
            RefreshTree(true);
        }

        private bool canDrop(TreeNode dragged, TreeNode target)
        {
            // Nodes coming from another tree are rejected, and so is dropping a node on its
            // current parent, which would change nothing.
            if (!acceptDragDropOperations || dragged == null || target == null || dragged.TreeView != this || dragged.Parent == target)
                return false;
            // A category cannot go under itself or one of its own sub-categories.
            for (TreeNode node = target; node != null; node = node.Parent)
                if (node == dragged)
                    return false;
            return true;
        }

        #endregion
    }
}
