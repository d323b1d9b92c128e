/*
 * Builds the categories view, with the category tree filling the left panel and the categories
 * codebook in the right area. Selecting a node in the tree makes the codebook reload the selected
 * level's children and puts that level's name in the codebook header. SaveSettings stores the
 * tree's node states. Errors in the selection handler and in SaveSettings are logged, not thrown.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.Categories
{
    /// <summary>
    /// The categories module: the category tree on the left, the categories under the selected
    /// one on the right.
    /// </summary>
    public partial class ModuleControl : UserControl
    {
        private CategoryTreeViewControl categoryTreeViewControl;
        private CategoriesCodebook categoriesCodebook;

        public ModuleControl()
        {
            InitializeComponent();

            categoryTreeViewControl = new CategoryTreeViewControl();
            categoryControlPanel.Controls.Add(categoryTreeViewControl);
            categoryTreeViewControl.Dock = DockStyle.Fill;

            categoriesCodebook = new CategoriesCodebook();
            // The tree is given before InstantiateCodebook, whose data are the selected category's.
            categoriesCodebook.CategoryTreeView = categoryTreeViewControl.CategoryTreeView;
            CodebookHelper.InstantiateCodebook(categoryCodebookArea, true, categoriesCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);
            // The handler is attached only after the codebook exists, so the first load does not
            // go through it; the next line sets the header once for the level selected at start.
            categoryTreeViewControl.CategoryTreeView.AfterSelect += new TreeViewEventHandler(CategoryTreeView_AfterSelect);
            ShowLevelNameInHeader(categoryTreeViewControl.CategoryTreeView.GetSelectedLevel());
        }

        public CategoryTreeViewControl CategoryTreeViewControl
        {
            get { return categoryTreeViewControl; }
        }

        public CategoriesCodebook CategoriesCodebook
        {
            get { return categoriesCodebook; }
        }

        private void CategoryTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Cursor oldCursor = Cursor.Current;
            // The wait cursor is restored in finally even when the reload throws; if it does, the
            // exception is logged and the header keeps the previous level's name.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                categoriesCodebook.SourceLevelChanged();
                ShowLevelNameInHeader(categoryTreeViewControl.CategoryTreeView.GetSelectedLevel());
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            finally
            {
                Cursor.Current = oldCursor;
            }
        }

        private void ShowLevelNameInHeader(Level level)
        {
            // With no level selected, the header keeps its earlier text rather than being cleared.
            if (level != null)
                categoriesCodebook.HeaderText = level.Name;
        }

        public void SaveSettings()
        {
            try
            {
                // A failure to save the node states is only logged, so it does not reach the
                // caller that saves the settings.
                categoryTreeViewControl.CategoryTreeView.DoSaveNodeStates();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }
    }
}
