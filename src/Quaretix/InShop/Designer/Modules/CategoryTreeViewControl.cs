using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The category tree as it stands on the left of the categories and products modules.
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

        public void RefreshTree(bool reload)
        {
            categoryTreeView.RefreshTree(reload);
        }
    }
}
