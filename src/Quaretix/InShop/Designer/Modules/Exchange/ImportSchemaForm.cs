/*
 * Dialog for choosing which items of one import template a single source column feeds, working on
 * a list of Bind objects instead of the CSVNode tree. On Load, it finds the template element by
 * SelectedEntry.Key, builds a CSVRootNode from it and SourceCSV, and checks the items findBind
 * matches. On OK, FormClosing rebuilds SavedBinds: it copies the other columns' binds first, then
 * adds one bind for each checked bindable item. The Binds list itself is not changed, but Bind
 * objects reused from it get new XmlName and ParentNode values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Which items of the chosen import template one source column (SelSourceIndx) feeds: the
    /// template's items as a tree, checked where a bind of this column exists. On OK SavedBinds
    /// holds the binds of the other columns unchanged and this column's binds as checked.
    /// </summary>
    public class ImportSchemaForm : Form
    {
        private TreeView tvSchema;
        private Label lblSource;

        public ExchangeTemplates ExchangeTemplates;
        public ExchangeTemplates.MyDictEntry SelectedEntry;
        /// <summary>
        /// Column being edited; only binds whose ListIndex equals it are shown as checked and
        /// replaced on OK.
        /// </summary>
        public int SelSourceIndx;
        public string SelSourceLabel;
        /// <summary>
        /// Input binds for all columns; null is treated as no binds.
        /// </summary>
        public List<Bind> Binds;
        public string[] SourceCSV;
        public Type ImportType;
        /// <summary>
        /// Output, assigned only when the form closes with OK; otherwise it is left as it was.
        /// </summary>
        public List<Bind> SavedBinds;

        public ImportSchemaForm()
        {
            lblSource = new Label();
            lblSource.Dock = DockStyle.Top;
            lblSource.Height = 24;
            lblSource.TextAlign = ContentAlignment.MiddleLeft;
            tvSchema = new TreeView();
            tvSchema.CheckBoxes = true;
            tvSchema.Dock = DockStyle.Fill;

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

            Controls.Add(tvSchema);
            Controls.Add(lblSource);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Size = new Size(420, 520);
            Load += ImportSchemaForm_Load;
            FormClosing += ImportSchemaForm_FormClosing;
        }

        private void ImportSchemaForm_Load(object sender, EventArgs e)
        {
            lblSource.Text = SelSourceLabel;
            tvSchema.Nodes.Clear();
            // The key is evaluated as an XPath relative to the document element; if nothing
            // matches, the tree stays empty and OK yields only the other columns' binds.
            XmlNode templateNode = ExchangeTemplates.Document.DocumentElement.SelectSingleNode(SelectedEntry.Key);
            if (templateNode == null)
                return;
            CSVRootNode root = new CSVRootNode(templateNode, InstanceInfo.Infrastructure.BusinessCore, SourceCSV, false);
            addNodes(tvSchema.Nodes, root);
            tvSchema.ExpandAll();
        }

        private void addNodes(TreeNodeCollection target, CSVNode parent)
        {
            foreach (CSVNode node in parent.ChildNodes)
            {
                if (node.TreeDisabled)
                    continue;
                TreeNode treeNode = new TreeNode(node.DisplayName);
                treeNode.Tag = node;
                // Checked state comes from the Binds list, not from the CSVNode's own bind.
                treeNode.Checked = findBind(node.XmlNode) != null;
                target.Add(treeNode);
                addNodes(treeNode.Nodes, node);
            }
        }

        private Bind findBind(XmlNode node)
        {
            if (Binds == null)
                return null;
            // Matching is by element name, plus the parent's name when both parents exist, not by
            // node identity. Example: a bind on element A under B matches a tree item A under B
            // but not A under C, and the first match wins.
            foreach (Bind bind in Binds)
                if (bind.ListIndex == SelSourceIndx && bind.Node != null && bind.Node.Name == node.Name
                    && (bind.Node.ParentNode == null || node.ParentNode == null || bind.Node.ParentNode.Name == node.ParentNode.Name))
                    return bind;
            return null;
        }

        private void ImportSchemaForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
                return;
            // A fresh list on each OK, so no earlier result leaks in.
            SavedBinds = new List<Bind>();
            // Binds of other columns are copied unchanged, so editing this column cannot disturb
            // them.
            if (Binds != null)
                foreach (Bind bind in Binds)
                    if (bind.ListIndex != SelSourceIndx)
                        SavedBinds.Add(bind);
            addCheckedBinds(tvSchema.Nodes);
        }

        private void addCheckedBinds(TreeNodeCollection nodes)
        {
            foreach (TreeNode treeNode in nodes)
            {
                CSVNode node = (CSVNode)treeNode.Tag;
                // Checking is not blocked in this tree, so checked items that cannot hold a bind
                // are dropped here without notice.
                if (treeNode.Checked && node.BindEnabled)
                {
                    // An existing matching bind is reused with its other settings; a new one is
                    // created for SelSourceIndx.
                    Bind bind = findBind(node.XmlNode) ?? new Bind(node.XmlNode, SelSourceIndx);
                    bind.XmlName = node.DisplayName;
                    // A top-level item without a parent uses itself as ParentNode.
                    bind.ParentNode = node.ParentNode ?? node;
                    SavedBinds.Add(bind);
                }
                // Children are walked whether or not their parent is checked.
                addCheckedBinds(treeNode.Nodes);
            }
        }
    }
}
