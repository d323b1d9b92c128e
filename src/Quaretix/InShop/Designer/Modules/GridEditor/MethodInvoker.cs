/*
 * Opens a modal editor for a grid's layout definition and reports whether the user confirmed it.
 */
namespace Quaretix.InShop.Designer.Modules.GridEditor
{
    using System.Windows.Forms;
    using Quaretix.InShop.Designer.GUI.Components;
    using Quaretix.InShop.Designer.Modules.Actions;

    public class MethodInvoker : ModuleMethodInvoker
    {
        public bool EditGridLayout(AVDataGrid grid)
        {
            bool result = false;
            using(GridDefinitionEditorForm form = new GridDefinitionEditorForm())
            {
                form.LoadDefinition(grid);
                // Only an OK result calls SaveDefinition and returns true; any other dialog result
                // returns false without saving.
                if(form.ShowDialog() == DialogResult.OK)
                {
                    form.SaveDefinition();
                    result = true;
                }
            }
            return result;
        }
    }
}
