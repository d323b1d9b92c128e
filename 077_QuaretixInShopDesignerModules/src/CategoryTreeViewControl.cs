using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Panel with the category tree of the catalogue, shown beside the products and categories
    /// lists.
    /// </summary>
    public class CategoryTreeViewControl : UserControl
    {
        private AVCategoryTreeView categoryTreeView;

        public CategoryTreeViewControl()
        {
            categoryTreeView = new AVCategoryTreeView();
            categoryTreeView.Dock = DockStyle.Fill;
            Controls.Add(categoryTreeView);
        }

        public AVCategoryTreeView CategoryTreeView
        {
            get { return categoryTreeView; }
        }

        public void RefreshTree(bool keepNodeStates)
        {
            categoryTreeView.RefreshTree(keepNodeStates);
        }
    }
}
