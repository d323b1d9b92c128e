/*
 * Shows an exception in a modal 600 by 400 window titled with its message, with a read-only,
 * scrollable text box holding error.ToString(), which includes the type, inner exceptions and
 * stack trace. The window is localised when a language manager is given and is owned by the
 * currently active form, if there is one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
  /// <summary>
  /// Shows an exception's message and its full detail (type, inner exceptions, stack) to the user.
  /// </summary>
  public static class FormException
  {
    public static void ShowError(Exception error, LanguageManager languageManager)
    {
      using (Form form = new Form())
      {
        form.Text = error.Message;
        form.StartPosition = FormStartPosition.CenterParent;
        form.Size = new Size(600, 400);
        form.MinimizeBox = false;
        form.ShowInTaskbar = false;
        TextBox text = new TextBox();
        text.Multiline = true;
        text.ReadOnly = true;
        text.ScrollBars = ScrollBars.Both;
        text.Dock = DockStyle.Fill;
        text.Text = error.ToString();
        form.Controls.Add(text);
        if (languageManager != null)
          languageManager.LocalizeControl(form);
        form.ShowDialog(Form.ActiveForm);
      }
    }
  }
}
