using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Accounts
{
    /// <summary>
    /// Settings of printing account labels: the label on the sheet the print starts at (labels
    /// already used are skipped). The print settings dialog hands the value on by its name.
    /// </summary>
    public class AccountsPrintSettingsControl : UserControl
    {
        private NumericUpDown FirstLabel;

        public AccountsPrintSettingsControl(DesignerInfrastructure infrastructure)
        {
            Label lblFirstLabel = new Label();
            string text = infrastructure.LanguageManager.GetString("Normal", "AccountsPrintSettingsControl.lblFirstLabel");
            lblFirstLabel.Text = String.IsNullOrEmpty(text) ? "Start at label" : text;
            lblFirstLabel.SetBounds(0, 3, 150, 20);
            FirstLabel = new NumericUpDown();
            FirstLabel.Name = "FirstLabel";
            FirstLabel.Minimum = 1;
            FirstLabel.Maximum = 100;
            FirstLabel.Value = 1;
            FirstLabel.SetBounds(156, 0, 70, 20);
            Controls.Add(lblFirstLabel);
            Controls.Add(FirstLabel);
            Size = new System.Drawing.Size(300, 28);
        }
    }
}
