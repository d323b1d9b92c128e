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
        private readonly Dictionary<TreeNode, object> values = new Dictionary<TreeNode, object>();

        public DropDownTreeView()
        {
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        /// <summary>
        /// Gives every node the value.
        /// </summary>
        public void SetToAll(object value)
        {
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

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawNode(e);
            object value;
            if (e.Node != null && values.TryGetValue(e.Node, out value) && value != null)
                TextRenderer.DrawText(e.Graphics, value.ToString(), Font, new Point(e.Bounds.Right + 8, e.Bounds.Top), SystemColors.GrayText);
        }
    }
}
