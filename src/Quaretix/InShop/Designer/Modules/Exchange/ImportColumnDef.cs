/*
 * Dialog for choosing which import-schema items one CSV column feeds, editing the CSVNode tree in
 * place. The caller sets RootNode, SelCSVField and optionally CSVFields before showing it. On
 * Load, fillTree builds a checkbox tree from RootNode's children and checks the items whose Bind
 * points at SelCSVField. tvNodes_AfterCheck refuses checks on items that cannot hold a bind. Only
 * when the form closes with OK does acceptBinds compare the tree with the current binds and add or
 * drop them, also moving the parent's reference when a unique-ID item is involved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Where one column of the imported file goes: the import schema's items as a tree, the items
    /// fed from this column checked. An item bound to another column shows that column's name.
    /// On OK RootNode holds the changed bindings.
    /// </summary>
    public class ImportColumnDef : Form
    {
        private TreeView tvNodes;
        private CSVRootNode rootNode;
        /// <summary>
        /// Raised while the tree is filled or a check is reverted in code, so tvNodes_AfterCheck
        /// ignores the AfterCheck events those Checked assignments raise.
        /// </summary>
        private bool filling;

        /// <summary>
        /// Column being edited; its FieldIndex is compared with Bind.ListIndex everywhere, so it
        /// must be set before Load whenever RootNode has items.
        /// </summary>
        public csvmapping.CSVField SelCSVField;
        /// <summary>
        /// All columns, indexed by Bind.ListIndex, used only to label items bound to another
        /// column; may stay null.
        /// </summary>
        public csvmapping.CSVField[] CSVFields;

        public ImportColumnDef()
        {
            tvNodes = new TreeView();
            tvNodes.CheckBoxes = true;
            tvNodes.HideSelection = false;
            tvNodes.Dock = DockStyle.Fill;
            tvNodes.AfterCheck += tvNodes_AfterCheck;

            Panel pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 40;
            Button btnOK = new Button();
            btnOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_OK);
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.SetBounds(pnlButtons.Width - 170, 8, 75, 23);
            Button btnCancel = new Button();
            btnCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_Cancel);
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.SetBounds(pnlButtons.Width - 85, 8, 75, 23);
            pnlButtons.Controls.Add(btnOK);
            pnlButtons.Controls.Add(btnCancel);

            Controls.Add(tvNodes);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Size = new Size(420, 520);
            Load += delegate { fillTree(); };
            FormClosing += ImportColumnDef_FormClosing;
        }

        /// <summary>
        /// The same CSVRootNode instance is edited in place on OK, so the caller reads the result
        /// from the object it passed in.
        /// </summary>
        public CSVRootNode RootNode
        {
            get { return rootNode; }
            set { rootNode = value; }
        }

        private void fillTree()
        {
            // Reset in finally so an exception while adding nodes does not leave the check handler
            // muted.
            filling = true;
            tvNodes.BeginUpdate();
            try
            {
                tvNodes.Nodes.Clear();
                if (rootNode != null)
                    addNodes(tvNodes.Nodes, rootNode);
                tvNodes.ExpandAll();
            }
            finally
            {
                tvNodes.EndUpdate();
                filling = false;
            }
        }

        private void addNodes(TreeNodeCollection target, CSVNode parent)
        {
            foreach (CSVNode node in parent.ChildNodes)
            {
                // A disabled item is skipped together with its whole subtree, so acceptBinds never
                // sees or changes any of them.
                if (node.TreeDisabled)
                    continue;
                TreeNode treeNode = new TreeNode(nodeText(node));
                treeNode.Tag = node;
                // Checked only for a bind to this very column; an item bound to another column
                // shows unchecked, with that column named in its text.
                treeNode.Checked = node.Bind != null && node.Bind.ListIndex == SelCSVField.FieldIndex;
                target.Add(treeNode);
                addNodes(treeNode.Nodes, node);
            }
        }

        private string nodeText(CSVNode node)
        {
            // Example: with FieldIndex 2 and an item bound to ListIndex 5, the text is the item
            // name followed by column 5's DisplayName in brackets; null CSVFields or an
            // out-of-range index gives the bare name.
            if (node.Bind != null && node.Bind.ListIndex != SelCSVField.FieldIndex && CSVFields != null
                && node.Bind.ListIndex >= 0 && node.Bind.ListIndex < CSVFields.Length)
                return node.DisplayName + " (" + CSVFields[node.Bind.ListIndex].DisplayName + ")";
            return node.DisplayName;
        }

        private void tvNodes_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (filling)
                return;
            CSVNode node = (CSVNode)e.Node.Tag;
            // Items without a value of their own (objects, collections) are not fed from a column.
            if (e.Node.Checked && !node.BindEnabled)
            {
                // The revert runs with filling raised so this handler does not react to its own
                // change.
                filling = true;
                e.Node.Checked = false;
                filling = false;
            }
        }

        private void ImportColumnDef_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Checks alone only change the TreeView, so closing without OK leaves every bind as it
            // was.
            if (DialogResult == DialogResult.OK)
                acceptBinds(tvNodes.Nodes);
        }

        private void acceptBinds(TreeNodeCollection nodes)
        {
            foreach (TreeNode treeNode in nodes)
            {
                CSVNode node = (CSVNode)treeNode.Tag;
                // Only differences are acted on: checked but not bound here adds a bind, bound
                // here but unchecked removes it, and unchanged items keep their existing Bind and
                // IsRefer flag.
                bool boundHere = node.Bind != null && node.Bind.ListIndex == SelCSVField.FieldIndex;
                if (treeNode.Checked && !boundHere)
                {
                    // A bind to another column is replaced, so an item is fed by at most one
                    // column.
                    node.Bind = new Bind(node.XmlNode, SelCSVField.FieldIndex);
                    // A unique-ID item becomes the reference of its object, so records are matched
                    // by it.
                    if (node is CSVUniqueIDNode && node.ParentNode != null)
                    {
                        // The previous reference item loses IsRefer, so only the newly checked
                        // unique-ID item is marked as the parent's reference.
                        if (node.ParentNode.ReferNode != null && node.ParentNode.ReferNode.Bind != null)
                            node.ParentNode.ReferNode.Bind.IsRefer = false;
                        node.ParentNode.ReferField = SelCSVField.ColumnName;
                        node.ParentNode.ReferNode = node;
                        node.Bind.IsRefer = true;
                    }
                }
                else if (!treeNode.Checked && boundHere)
                {
                    // Unchecking the reference item also clears the parent's reference field and
                    // node.
                    if (node.Bind.IsRefer && node.ParentNode != null)
                    {
                        node.ParentNode.ReferField = null;
                        node.ParentNode.ReferNode = null;
                    }
                    node.Bind = null;
                }
                // Children are walked even when their parent was unchanged.
                acceptBinds(treeNode.Nodes);
            }
        }
    }
}
