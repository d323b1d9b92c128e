/*
 * User control that, on first load, reads the definition of the service named by ServiceName,
 * downloads that service's category data to a temp file and builds the tree from it. The node
 * whose category path equals SelectedPath, ignoring case, is selected and scrolled into view.
 * Choosing a node writes its category's path to SelectedPath before OnSelected is raised, so
 * handlers read the choice from there. Any failure replaces the tree with a message label.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Quaretix.InShop.Utils.ExternalServicesTools;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Picks a category of an external catalogue service (Heureka, Zboží, Google): the service's
    /// category tree, read from the address its definition gives (ExternalCategorization.xml
    /// beside the program, SERVICE elements by name), the node of SelectedPath selected. A double
    /// click or Enter chooses the node (OnSelected), the close button raises OnClose.
    /// </summary>
    public class ExternalCategorizationTreeView : UserControl
    {
        public const string DefinitionFileName = "ExternalCategorization.xml";

        private TreeView tvCategories;
        private Label lblMessage;
        private string serviceName;
        private string selectedPath = String.Empty;
        private ExternalCategorizationService service;
        /// <summary>
        /// Set once loading has been tried, so OnLoad does not load twice; cleared when ServiceName
        /// changes.
        /// </summary>
        private bool loaded;

        public event EventHandler OnSelected;
        public event EventHandler OnClose;

        public ExternalCategorizationTreeView()
        {
            tvCategories = new TreeView();
            tvCategories.Dock = DockStyle.Fill;
            tvCategories.HideSelection = false;
            tvCategories.NodeMouseDoubleClick += delegate(object sender, TreeNodeMouseClickEventArgs e) { choose(e.Node); };
            tvCategories.KeyDown += tvCategories_KeyDown;
            lblMessage = new Label();
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.Visible = false;
            Button btnClose = new Button();
            btnClose.Text = "X";
            btnClose.Dock = DockStyle.Right;
            btnClose.Width = 24;
            btnClose.Click += delegate
            {
                if (OnClose != null)
                    OnClose(this, EventArgs.Empty);
            };
            Panel pnlTop = new Panel();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 24;
            pnlTop.Controls.Add(btnClose);
            // Docking starts from the last added control: pnlTop takes the top strip first, then
            // the tree and the message label fill the rest, and showMessage keeps only the label
            // visible.
            Controls.Add(tvCategories);
            Controls.Add(lblMessage);
            Controls.Add(pnlTop);
            Height = 300;
        }

        public string ServiceName
        {
            get { return serviceName; }
            set
            {
                serviceName = value;
                loaded = false;
            }
        }

        /// <summary>
        /// The chosen category's path (as the service writes it).
        /// </summary>
        public string SelectedPath
        {
            get { return selectedPath; }
            // Null is stored as empty text.
            set { selectedPath = value ?? String.Empty; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!loaded)
                loadTree();
        }

        private void loadTree()
        {
            // Set before anything can fail, so a failed load is not tried again by OnLoad.
            loaded = true;
            Cursor = Cursors.WaitCursor;
            try
            {
                service = new ExternalCategorizationService();
                string definitionFile = Path.Combine(Application.StartupPath, DefinitionFileName);
                // A missing file, a definition without this service, or an empty Url each end here
                // with a message in place of the tree.
                if (!File.Exists(definitionFile) || !service.LoadFromXml(definitionFile, serviceName) || String.IsNullOrEmpty(service.Url))
                {
                    showMessage("No definition of the categorization service " + serviceName + " in " + definitionFile);
                    return;
                }
                // The file name joins the service name with the extension of the URL's path;
                // service X with a URL ending in /feed.xml gives ExternalCategorization_X.xml in
                // the temp folder, overwritten on each load.
                string dataFile = Path.Combine(Path.GetTempPath(), "ExternalCategorization_" + serviceName + Path.GetExtension(new Uri(service.Url).AbsolutePath));
                using (WebClient client = new WebClient())
                {
                    // Each header string is added as one "Name: value" header.
                    if (service.Header != null)
                        foreach (string header in service.Header)
                            client.Headers.Add(header);
                    client.DownloadFile(service.Url, dataFile);
                }
                ExternalCategoryTree tree = ExternalCategoryTree.LoadFromDataFile(dataFile, service);
                // BeginUpdate and EndUpdate keep the tree from repainting for every added node.
                tvCategories.BeginUpdate();
                try
                {
                    tvCategories.Nodes.Clear();
                    TreeNode selected = null;
                    addNodes(tvCategories.Nodes, tree, tree.RootItems, ref selected);
                    if (selected != null)
                    {
                        tvCategories.SelectedNode = selected;
                        selected.EnsureVisible();
                    }
                }
                finally
                {
                    tvCategories.EndUpdate();
                }
            }
            catch (Exception ex)
            {
                // Errors from the download, the URI or parsing all show their message in place of
                // the tree.
                showMessage(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void addNodes(TreeNodeCollection target, ExternalCategoryTree tree, List<ExternalCategory> categories, ref TreeNode selected)
        {
            foreach (ExternalCategory category in categories)
            {
                TreeNode node = new TreeNode(category.Name);
                node.Tag = category;
                target.Add(node);
                // The first match in depth-first order is selected; later nodes with the same path
                // are not.
                if (selected == null && String.Equals(category.Path, selectedPath, StringComparison.OrdinalIgnoreCase))
                    selected = node;
                // Children come from the tree's own lookup, so the depth of the view follows the
                // category data.
                addNodes(node.Nodes, tree, tree.getChildItems(category), ref selected);
            }
        }

        private void showMessage(string message)
        {
            lblMessage.Text = message;
            lblMessage.Visible = true;
            tvCategories.Visible = false;
        }

        private void tvCategories_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && tvCategories.SelectedNode != null)
            {
                choose(tvCategories.SelectedNode);
                e.Handled = true;
            }
        }

        private void choose(TreeNode node)
        {
            // Nodes without an ExternalCategory in Tag are ignored.
            ExternalCategory category = node.Tag as ExternalCategory;
            if (category == null)
                return;
            selectedPath = category.Path;
            if (OnSelected != null)
                OnSelected(this, EventArgs.Empty);
        }
    }
}
