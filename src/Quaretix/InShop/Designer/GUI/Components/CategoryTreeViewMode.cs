using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Layout of the category view; both modes show the category tree on the left.
    /// </summary>
    public enum CategoryTreeViewMode
    {
        /// <summary>
        /// tree structure is displayed - left tree structure of categories,
        /// right non tree table with categories in selected tree structure
        /// </summary>
        FullView,
        /// <summary>
        /// only table of categories is displayed - left tree structure of
        /// categories, right product
        /// </summary>
        SimpleView
    }
}
