using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Lets the user pick a category; other modules get one from the categories module's
    /// GetCategorySelect.
    /// </summary>
    public interface ICategorySelector
    {
        /// <summary>
        /// Returns the chosen category, or null when the dialog is cancelled.
        /// </summary>
        Level ShowDialog(IWin32Window owner, Level selectedLevel, string caption);
    }
}
