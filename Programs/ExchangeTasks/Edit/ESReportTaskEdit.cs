/*
 * Edits the ES report task: the report period, and whether it covers all tasks, one scheduled
 * task, or all exchanges with one economic system. Values pass through ESReportTaskSetting, which
 * is built from the task and saved back into it in acceptValues. UpdateGUI fills the task combo
 * from the ScheduledTasks collection. taskIds is kept parallel to the combo items, so a selected
 * index maps to a task ID. The radio buttons enable only the combo that belongs to the chosen
 * scope.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Editor úlohy ESReport (texty "ReportESTaskEdit.*"): období zprávy a rozsah sledovaných úloh
    /// (všechny, jedna plánovaná úloha, všechny výměny s jedním ES), uložené jako ESReportTaskSetting.
    /// </summary>
    public class ESReportTaskEdit : BaseTaskEdit
    {
        /// <summary>
        /// Parallel to esNames, so comboAgend index i stands for esIdents[i]; unlike the clear-data
        /// editor there is no empty "all" entry.
        /// </summary>
        private static readonly string[] esIdents = { "MoneyS5Exchange", "MoneySxExchange", "MoneyExchange", "PohodaExchange", "UniversalXMLExchange" };
        private static readonly string[] esNames = { "Money S5", "Money Sx (S4/S5)", "Money S3", "Pohoda", "Universal XML" };

        private Label captionLastPeriod;
        private ComboBox comboPeriod;
        private RadioButton radioAllTasks;
        private RadioButton radioOneTask;
        private ComboBox comboTask;
        private RadioButton radioOneES;
        private Label captionComboAgend;
        private ComboBox comboAgend;
        /// <summary>
        /// taskIds[i] is the ID of comboTask item i; loadTasks clears and refills both together to
        /// keep them aligned.
        /// </summary>
        private List<int> taskIds = new List<int>();

        public ESReportTaskEdit()
        {
            captionLastPeriod = new Label();
            captionLastPeriod.AutoSize = true;
            captionLastPeriod.Location = new Point(16, 39);
            comboPeriod = new ComboBox();
            comboPeriod.DropDownStyle = ComboBoxStyle.DropDownList;
            comboPeriod.Location = new Point(130, 36);
            comboPeriod.Size = new Size(120, 21);
            comboPeriod.Items.AddRange(new object[] { "den", "týden", "měsíc" });
            comboPeriod.SelectedIndex = 0;
            comboPeriod.SelectedIndexChanged += control_Changed;
            radioAllTasks = new RadioButton();
            radioAllTasks.AutoSize = true;
            radioAllTasks.Location = new Point(16, 66);
            radioAllTasks.Checked = true;
            radioAllTasks.CheckedChanged += radio_CheckedChanged;
            radioOneTask = new RadioButton();
            radioOneTask.AutoSize = true;
            radioOneTask.Location = new Point(16, 90);
            radioOneTask.CheckedChanged += radio_CheckedChanged;
            comboTask = new ComboBox();
            comboTask.DropDownStyle = ComboBoxStyle.DropDownList;
            comboTask.Location = new Point(160, 88);
            comboTask.Size = new Size(200, 21);
            comboTask.SelectedIndexChanged += control_Changed;
            radioOneES = new RadioButton();
            radioOneES.AutoSize = true;
            radioOneES.Location = new Point(16, 116);
            radioOneES.CheckedChanged += radio_CheckedChanged;
            captionComboAgend = new Label();
            captionComboAgend.AutoSize = true;
            captionComboAgend.Location = new Point(36, 143);
            comboAgend = new ComboBox();
            comboAgend.DropDownStyle = ComboBoxStyle.DropDownList;
            comboAgend.Location = new Point(160, 140);
            comboAgend.Size = new Size(200, 21);
            comboAgend.Items.AddRange(esNames);
            comboAgend.SelectedIndexChanged += control_Changed;
            Controls.AddRange(new Control[] { captionLastPeriod, comboPeriod, radioAllTasks, radioOneTask, comboTask, radioOneES, captionComboAgend, comboAgend });
            Size = new Size(380, 170);
            // Sets the initial enabled state for the default "all tasks" choice.
            updateEnabled();
        }

        protected override string TextPrefix
        {
            // Text keys start with "ReportESTaskEdit." instead of the class name.
            get { return "ReportESTaskEdit"; }
        }

        protected override void UpdateGUI()
        {
            lblTaskTitle.Text = getText("lblTaskTitle", "Poslat zprávu o vykonaných úlohách");
            captionLastPeriod.Text = getText("captionLastPeriod", "Za poslední");
            radioAllTasks.Text = getText("radioAllTasks", "pro všechny úkoly");
            radioOneTask.Text = getText("radioOneTask", "jen pro vybraný úkol");
            radioOneES.Text = getText("radioOneES", "vše pro vybraný ES");
            captionComboAgend.Text = getText("captionComboAgend", "Agenda");
            // The task list is built here, once Init has supplied the infrastructure, so it exists
            // before showValues searches it for the stored ID.
            loadTasks();
        }

        /// <summary>
        /// Naplní výběr plánovaných úloh skladu.
        /// </summary>
        private void loadTasks()
        {
            comboTask.Items.Clear();
            taskIds.Clear();
            // Without infrastructure or a business core the combo stays empty, and any stored task
            // ID later resolves to index -1.
            if (Infrastructure == null || Infrastructure.BusinessCore == null)
                return;
            ScheduledTaskCollection tasks = new ScheduledTaskCollection(Infrastructure.BusinessCore, "ScheduledTasks");
            for (int i = 0; i < tasks.Count; i++)
            {
                // Entries that are not ScheduledTask are skipped for both lists, so the index
                // parallelism is preserved.
                ScheduledTask task = tasks[i] as ScheduledTask;
                if (task == null)
                    continue;
                taskIds.Add(task.IDScheduledTask);
                comboTask.Items.Add(task.Name);
            }
        }

        protected override void showValues()
        {
            ESReportTaskSetting setting = new ESReportTaskSetting(Task);
            // The combo index is Period minus 1, so the items den, týden and měsíc correspond to
            // Period values 1, 2 and 3.
            comboPeriod.SelectedIndex = (int)setting.Period - 1;
            // A positive ID that is not in the list yields -1, which leaves comboTask unselected
            // while radioOneTask is still checked.
            int taskIndex = setting.IDScheduledTask > 0 ? taskIds.IndexOf(setting.IDScheduledTask) : -1;
            int esIndex = Array.IndexOf(esIdents, setting.ESTaskIdent);
            // The order sets precedence: one task wins over one ES, and all tasks is the fallback
            // when neither applies.
            radioOneTask.Checked = setting.IDScheduledTask > 0;
            radioOneES.Checked = !radioOneTask.Checked && esIndex >= 0;
            radioAllTasks.Checked = !radioOneTask.Checked && !radioOneES.Checked;
            comboTask.SelectedIndex = taskIndex;
            comboAgend.SelectedIndex = esIndex;
            // The radio handlers fire during these assignments, but their RaiseDataChanged is
            // suppressed by the ShowTask lock; this call brings the enabled state in line with the
            // final choice.
            updateEnabled();
        }

        protected override void acceptValues()
        {
            ESReportTaskSetting setting = new ESReportTaskSetting(Task);
            setting.Period = (ESReportTaskSetting.PeriodEnum)(comboPeriod.SelectedIndex + 1);
            // Only the chosen scope keeps a value; the other is cleared to Int32.MinValue or an
            // empty string. If one task is checked but nothing is selected, the ID becomes
            // Int32.MinValue, and the next showValues shows all tasks.
            setting.IDScheduledTask = radioOneTask.Checked && comboTask.SelectedIndex >= 0 ? taskIds[comboTask.SelectedIndex] : Int32.MinValue;
            setting.ESTaskIdent = radioOneES.Checked && comboAgend.SelectedIndex >= 0 ? esIdents[comboAgend.SelectedIndex] : String.Empty;
            setting.Save(Task);
        }

        private void updateEnabled()
        {
            comboTask.Enabled = radioOneTask.Checked;
            comboAgend.Enabled = captionComboAgend.Enabled = radioOneES.Checked;
        }

        /// <summary>
        /// Switching radios changes two buttons, so this runs for both the unchecked and the
        /// checked one, each time updating enabling and reporting a change.
        /// </summary>
        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            updateEnabled();
            RaiseDataChanged();
        }
    }
}
