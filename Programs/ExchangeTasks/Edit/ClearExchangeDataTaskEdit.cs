/*
 * Edits the clear-exchange-data task. The connector choice is stored in Str1, the age in days in
 * Num1, and the delete-whole-folder flag in Num2 (1 or 0). The combo shows connectorNames, and the
 * selected index picks the stored identifier from the parallel connectors array. showValues
 * normalises stored values into the ranges the controls accept; acceptValues writes them back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Editor úlohy ClearExchangeData: Str1 konektor (prázdný = všechny), Num1 stáří dat ve dnech,
    /// Num2 = 1 smaže celou logovací složku (jak je čte ClearExchangeDataTask).
    /// </summary>
    public class ClearExchangeDataTaskEdit : BaseTaskEdit
    {
        /// <summary>
        /// Serves both as the initial control value and as the substitute when the stored Num1 is
        /// unset.
        /// </summary>
        private const int DefaultDays = 5;
        /// <summary>
        /// Hodnoty Str1 v pořadí položek comboES; první (prázdná) znamená všechny konektory.
        /// </summary>
        private static readonly string[] connectors = { "", "MoneyS5Connector", "MoneySxConnector", "MoneyConnector", "PohodaConnector", "UniversalXMLConnector" };
        /// <summary>
        /// Same order and count as connectors, so combo item i stands for connectors[i]; the first
        /// empty entry means all connectors.
        /// </summary>
        private static readonly string[] connectorNames = { "", "Money S5", "Money Sx (S4/S5)", "Money S3", "Pohoda", "Universal XML" };

        private Label captionESCombo;
        private ComboBox comboES;
        private Label captionOnlyOlder;
        private NumericUpDown numDays;
        private Label captionInDays;
        private CheckBox checkDeleteAll;

        public ClearExchangeDataTaskEdit()
        {
            captionESCombo = new Label();
            captionESCombo.AutoSize = true;
            captionESCombo.Location = new Point(16, 39);
            comboES = new ComboBox();
            comboES.DropDownStyle = ComboBoxStyle.DropDownList;
            comboES.Location = new Point(130, 36);
            comboES.Size = new Size(180, 21);
            comboES.Items.AddRange(connectorNames);
            comboES.SelectedIndexChanged += control_Changed;
            captionOnlyOlder = new Label();
            captionOnlyOlder.AutoSize = true;
            captionOnlyOlder.Location = new Point(16, 69);
            numDays = new NumericUpDown();
            numDays.Location = new Point(130, 66);
            numDays.Size = new Size(60, 20);
            // Range 1 to 3650 days; showValues clamps stored values to it, because assigning a
            // NumericUpDown value outside its range throws.
            numDays.Minimum = 1;
            numDays.Maximum = 3650;
            numDays.Value = DefaultDays;
            numDays.ValueChanged += control_Changed;
            captionInDays = new Label();
            captionInDays.AutoSize = true;
            captionInDays.Location = new Point(196, 69);
            checkDeleteAll = new CheckBox();
            checkDeleteAll.AutoSize = true;
            checkDeleteAll.Location = new Point(16, 96);
            checkDeleteAll.CheckedChanged += control_Changed;
            Controls.AddRange(new Control[] { captionESCombo, comboES, captionOnlyOlder, numDays, captionInDays, checkDeleteAll });
            Size = new Size(380, 125);
        }

        protected override void UpdateGUI()
        {
            lblTaskTitle.Text = getText("lblTaskTitle", "Smazat přenosová data");
            captionESCombo.Text = getText("captionESCombo", "Pro ekon. systém");
            captionOnlyOlder.Text = getText("captionOnlyOlder", "Jen starší než");
            captionInDays.Text = getText("captionInDays", "dnů");
            checkDeleteAll.Text = getText("captionDeleteAll", "Odstranit celou logovací složku");
        }

        protected override void showValues()
        {
            // A null Str1 is matched as empty; an unknown identifier gives -1 and falls back to
            // index 0, which means all connectors.
            int index = Array.IndexOf(connectors, Task.Str1 ?? String.Empty);
            comboES.SelectedIndex = index < 0 ? 0 : index;
            int days = Task.Num1;
            // 0 and int.MinValue count as unset. For example, Num1 = 0 shows 5, Num1 = 5000 is
            // clamped to 3650, and Num1 = -3 is raised to 1.
            if (days == 0 || days == int.MinValue)
                days = DefaultDays;
            numDays.Value = Math.Max(numDays.Minimum, Math.Min(numDays.Maximum, days));
            checkDeleteAll.Checked = Task.Num2 == 1;
        }

        protected override void acceptValues()
        {
            // Index 0 or no selection (-1) is stored as an empty string, so "all connectors"
            // round-trips through showValues back to index 0.
            Task.Str1 = comboES.SelectedIndex > 0 ? connectors[comboES.SelectedIndex] : String.Empty;
            Task.Num1 = (int)numDays.Value;
            Task.Num2 = checkDeleteAll.Checked ? 1 : 0;
        }
    }
}
