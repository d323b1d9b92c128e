/*
 * Tree view that keeps one value per node in a dictionary keyed by the node object, and optionally
 * a list of choices per node. Owner drawing paints each value in grey after the node's text. A
 * left click on a node with choices opens a menu of them, and picking a different one stores it,
 * repaints and raises ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tree whose nodes each carry a chosen value, drawn after the node text.
    /// </summary>
    public class DropDownTreeView : TreeView
    {
        /// <summary>
        /// Keyed by the node instances, so nodes need no Tag or Name; GetValue returns null for a
        /// node with no entry.
        /// </summary>
        private readonly Dictionary<TreeNode, object> values = new Dictionary<TreeNode, object>();
        private readonly Dictionary<TreeNode, object[]> choices = new Dictionary<TreeNode, object[]>();

        /// <summary>
        /// Raised when the user picks another value of a node.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public DropDownTreeView()
        {
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        /// <summary>
        /// Gives every node the value.
        /// </summary>
        public void SetToAll(object value)
        {
            // Only the values are cleared; choice lists set with SetValue stay.
            values.Clear();
            setToAll(Nodes, value);
            Invalidate();
        }

        private void setToAll(TreeNodeCollection nodes, object value)
        {
            foreach (TreeNode node in nodes)
            {
                values[node] = value;
                setToAll(node.Nodes, value);
            }
        }

        /// <summary>
        /// Gives the node its value and the values the user may pick from (a click on the node offers them).
        /// </summary>
        public void SetValue(TreeNode node, object value, object[] nodeChoices)
        {
            values[node] = value;
            choices[node] = nodeChoices;
            Invalidate();
        }

        public object GetValue(TreeNode node)
        {
            object value;
            return values.TryGetValue(node, out value) ? value : null;
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            object[] nodeChoices;
            // Only a left click on a node with a choice list opens the menu.
            if (e.Button != MouseButtons.Left || !choices.TryGetValue(e.Node, out nodeChoices) || nodeChoices == null)
                return;
            ContextMenuStrip menu = new ContextMenuStrip();
            TreeNode node = e.Node;
            foreach (object choice in nodeChoices)
            {
                // Copied for each iteration so each menu item's handler keeps its own choice.
                object value = choice;
                ToolStripMenuItem item = new ToolStripMenuItem(value.ToString());
                // The static object.Equals compares null values without throwing; the node's
                // current value is shown checked.
                item.Checked = Equals(value, GetValue(node));
                item.Click += delegate
                {
                    // Picking the current value changes nothing and raises no event.
                    if (Equals(value, GetValue(node)))
                        return;
                    values[node] = value;
                    Invalidate();
                    if (ValueChanged != null)
                        ValueChanged(this, new ValueChangedEventArgs(node, value));
                };
                menu.Items.Add(item);
            }
            // A new menu is built on each click, and its Dispose is posted with BeginInvoke so it
            // runs after the menu's own closing work has finished.
            menu.Closed += delegate { BeginInvoke(new MethodInvoker(menu.Dispose)); };
            menu.Show(this, new Point(e.Node.Bounds.Right, e.Node.Bounds.Bottom));
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // The default text drawing is kept, then the value is drawn 8 pixels right of the text
            // bounds.
            e.DrawDefault = true;
            base.OnDrawNode(e);
            object value;
            if (e.Node != null && values.TryGetValue(e.Node, out value) && value != null)
                TextRenderer.DrawText(e.Graphics, value.ToString(), Font, new Point(e.Bounds.Right + 8, e.Bounds.Top), SystemColors.GrayText);
        }
    }

    /// <summary>
    /// Carries the node whose value was picked and the new value.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        private readonly TreeNode node;
        private readonly object value;

        public ValueChangedEventArgs(TreeNode node, object value)
        {
            this.node = node;
            this.value = value;
        }

        public TreeNode Node
        {
            get { return node; }
        }

        public object Value
        {
            get { return value; }
        }
    }
}
