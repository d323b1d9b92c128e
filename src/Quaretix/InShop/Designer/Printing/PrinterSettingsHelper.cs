/*
 * Asks the user about a print job in a modal dialog built in code and returns which records to
 * print. Two radio buttons sit at fixed positions. The caller's settings control is placed below
 * them at y 64, with OK and Cancel underneath, and the dialog widens to fit that control. The
 * settings control is only borrowed: it goes into the form for the dialog's lifetime and comes out
 * before the form is disposed. Only after OK are its named input controls read, recursively, into
 * the caller's Hashtable.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Printing
{
    /// <summary>
    /// Which records of a codebook are printed; Cancel prints nothing.
    /// </summary>
    public enum EPrintCollectionType
    {
        Cancel,
        All,
        Selected
    }

    /// <summary>
    /// Asks before printing with a template: all records or the selected ones, and the template's
    /// own settings in its settings control.
    /// </summary>
    public static class PrinterSettingsHelper
    {
        /// <summary>
        /// Shows the print settings. On confirmation the values of the settings control's named
        /// input controls (text boxes, check boxes, number boxes, combo boxes) go into
        /// customParameters under their names.
        /// </summary>
        public static EPrintCollectionType Show(DesignerInfrastructure infrastructure, PrinterTemplate template, Hashtable customParameters, UserControl settingsControl)
        {
            using (Form form = new Form())
            {
                // Uses TemplateName as the title, falling back to Name when TemplateName is null
                // or empty.
                form.Text = String.IsNullOrEmpty(template.TemplateName) ? template.Name : template.TemplateName;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.ShowInTaskbar = false;

                RadioButton rbAll = new RadioButton();
                rbAll.Text = getText(infrastructure, "rbAll", "All records");
                rbAll.SetBounds(12, 12, 300, 20);
                // "All" is the default; both radio buttons share one container, so exactly one of
                // them is checked.
                rbAll.Checked = true;
                RadioButton rbSelected = new RadioButton();
                rbSelected.Text = getText(infrastructure, "rbSelected", "Selected records");
                rbSelected.SetBounds(12, 36, 300, 20);
                form.Controls.Add(rbAll);
                form.Controls.Add(rbSelected);

                int top = 64;
                int width = 324;
                if (settingsControl != null)
                {
                    settingsControl.Location = new Point(12, top);
                    form.Controls.Add(settingsControl);
                    // Worked example: a settings control 100 px high moves the buttons to y = 64 +
                    // 100 + 8 = 172.
                    top += settingsControl.Height + 8;
                    // Keeps a 12 px margin on both sides; a 400 px wide control gives width
                    // max(324, 424) = 424.
                    width = Math.Max(width, settingsControl.Width + 24);
                }

                Button btnOK = new Button();
                btnOK.Text = getText(infrastructure, "btnOK", "OK");
                btnOK.DialogResult = DialogResult.OK;
                // Buttons are right-aligned: Cancel ends 12 px from the right edge (width − 87 +
                // 75) and OK ends 6 px before Cancel starts. With width 424, OK sits at x 256 and
                // Cancel at x 337.
                btnOK.SetBounds(width - 168, top, 75, 23);
                Button btnCancel = new Button();
                btnCancel.Text = getText(infrastructure, "btnCancel", "Cancel");
                btnCancel.DialogResult = DialogResult.Cancel;
                btnCancel.SetBounds(width - 87, top, 75, 23);
                form.Controls.Add(btnOK);
                form.Controls.Add(btnCancel);
                // Enter confirms and Esc cancels.
                form.AcceptButton = btnOK;
                form.CancelButton = btnCancel;
                // The 35 extra pixels are the 23 px button height plus a 12 px bottom margin; in
                // the example the client area is 424 × 207.
                form.ClientSize = new Size(width, top + 35);

                DialogResult result = form.ShowDialog();
                if (settingsControl != null)
                    form.Controls.Remove(settingsControl);
                if (result != DialogResult.OK)
                    return EPrintCollectionType.Cancel;

                if (settingsControl != null)
                    readParameters(settingsControl, customParameters);
                return rbSelected.Checked ? EPrintCollectionType.Selected : EPrintCollectionType.All;
            }
        }

        private static string getText(DesignerInfrastructure infrastructure, string key, string defaultText)
        {
            // Texts are looked up as "PrinterSettings." plus the key in the "Normal" section; a
            // null or empty text falls back to the English default.
            string text = infrastructure.LanguageManager.GetString("Normal", "PrinterSettings." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        private static void readParameters(Control parent, Hashtable customParameters)
        {
            foreach (Control control in parent.Controls)
            {
                // Names serve as the keys, so unnamed controls are skipped; a later control with
                // the same name overwrites an earlier value.
                if (!String.IsNullOrEmpty(control.Name))
                {
                    // Stored types differ by control: bool for check and radio buttons, decimal
                    // for number boxes, the selected object (null when nothing is selected) for
                    // combo boxes, and text for any TextBoxBase, such as TextBox or RichTextBox.
                    if (control is CheckBox)
                        customParameters[control.Name] = ((CheckBox)control).Checked;
                    else if (control is RadioButton)
                        customParameters[control.Name] = ((RadioButton)control).Checked;
                    else if (control is NumericUpDown)
                        customParameters[control.Name] = ((NumericUpDown)control).Value;
                    else if (control is ComboBox)
                        customParameters[control.Name] = ((ComboBox)control).SelectedItem;
                    else if (control is TextBoxBase)
                        customParameters[control.Name] = control.Text;
                }
                // Recurses into every child, matched or not, so inputs inside panels and group
                // boxes are also read.
                readParameters(control, customParameters);
            }
        }
    }
}
