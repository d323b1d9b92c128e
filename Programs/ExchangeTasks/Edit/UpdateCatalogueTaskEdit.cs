/*
 * Edits the catalogue update task. Two radio buttons set Num1 (1 sends the full catalogue, 0 only
 * changes), and a checkbox sets Num2 (1 includes files). showValues treats any Num1 other than 1
 * as changes only, and acceptValues always writes 0 or 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Editor úlohy UpdateCatalogue: Num1 = 1 odešle celý katalog, jinak jen změny; Num2 = 1 včetně
    /// souborů.
    /// </summary>
    public class UpdateCatalogueTaskEdit : BaseTaskEdit
    {
        private RadioButton rbModeAll;
        private RadioButton rbModeChanges;
        private CheckBox chkWithFiles;

        public UpdateCatalogueTaskEdit()
        {
            rbModeAll = new RadioButton();
            rbModeAll.Name = "rbModeAll";
            rbModeAll.AutoSize = true;
            rbModeAll.Location = new Point(16, 36);
            rbModeAll.CheckedChanged += control_Changed;
            rbModeChanges = new RadioButton();
            rbModeChanges.Name = "rbModeChanges";
            rbModeChanges.AutoSize = true;
            rbModeChanges.Location = new Point(16, 58);
            // Changes only is selected until a task is shown.
            rbModeChanges.Checked = true;
            rbModeChanges.CheckedChanged += control_Changed;
            chkWithFiles = new CheckBox();
            chkWithFiles.Name = "chkWithFiles";
            chkWithFiles.AutoSize = true;
            chkWithFiles.Location = new Point(16, 86);
            chkWithFiles.CheckedChanged += control_Changed;
            Controls.AddRange(new Control[] { rbModeAll, rbModeChanges, chkWithFiles });
            Size = new Size(380, 115);
        }

        protected override void UpdateGUI()
        {
            // The title uses the fixed key "ExchangeTasks.UpdateCatalogue.name" with no fallback
            // and is empty without a language manager. The other captions go through getText with
            // the prefix "UpdateCatalogueTaskEdit".
            lblTaskTitle.Text = Infrastructure.LanguageManager != null ? Infrastructure.LanguageManager.GetString("ScheduledTasks", "ExchangeTasks.UpdateCatalogue.name") : String.Empty;
            rbModeAll.Text = getText("rbModeAll", "Vše");
            rbModeChanges.Text = getText("rbModeChanges", "Jen změny");
            chkWithFiles.Text = getText("chkWithFiles", "Včetně souborů");
        }

        protected override void showValues()
        {
            // Both radios are set explicitly rather than relying on grouping, so for example Num1
            // = 0 or int.MinValue selects changes only.
            rbModeAll.Checked = Task.Num1 == 1;
            rbModeChanges.Checked = Task.Num1 != 1;
            chkWithFiles.Checked = Task.Num2 == 1;
        }

        protected override void acceptValues()
        {
            Task.Num1 = rbModeAll.Checked ? 1 : 0;
            Task.Num2 = chkWithFiles.Checked ? 1 : 0;
        }
    }
}
