using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
  /// <summary>
  /// Asks the user for one text value.
  /// </summary>
  public static class InputQuery
  {
    /// <summary>
    /// Returns true when the user confirmed; value then holds the entered text, else defaultValue.
    /// </summary>
    public static bool Show(string caption, string panelText, string description, string labelText, string defaultValue, DesignerInfrastructure infrastructure, out string value)
    {
      using (InputQueryForm form = new InputQueryForm())
      {
        form.Text = caption;
        form.ThinPanel.Text = panelText;
        form.Description = description;
        form.LabeledEdit.LabelText = labelText;
        form.LabeledEdit.Text = defaultValue;
        if (infrastructure != null)
          infrastructure.LanguageManager.LocalizeControl(form);
        if (form.ShowDialog(Form.ActiveForm) == DialogResult.OK)
        {
          value = form.LabeledEdit.Text;
          return true;
        }
        value = defaultValue;
        return false;
      }
    }
  }
}
