using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules
{
    public class GlobalUtils
    {
        /// <summary>
        /// Gives each grid column the text of its definition's NameTextID, or the definition's
        /// name where no text is set.
        /// </summary>
        public void SetGridColumnHeaders(LanguageManager languageManager, AVDataGrid grid)
        {
            foreach (DataGridViewColumn column in grid.Columns)
            {
                GridColumn definition = grid.GridDefinition.GetColumnByIndex(column.Index);
                if (definition == null)
                    continue;
                column.HeaderText = definition.NameTextID > 0 ? languageManager.GetString(definition.NameTextID) : definition.Name;
            }
        }
    }
}
