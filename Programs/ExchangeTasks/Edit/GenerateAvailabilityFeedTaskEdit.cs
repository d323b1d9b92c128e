/*
 * Shows the title and description of the availability feed task. It overrides neither showValues
 * nor acceptValues, so ShowTask and UpdateTask leave the task untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Editor úlohy GenerateAvailabilityFeed; úloha nemá nastavitelné parametry, editor ukazuje její
    /// název a popis.
    /// </summary>
    public class GenerateAvailabilityFeedTaskEdit : BaseTaskEdit
    {
        private Label lblDescription;

        public GenerateAvailabilityFeedTaskEdit()
        {
            lblDescription = new Label();
            lblDescription.Name = "lblDescription";
            lblDescription.Location = new Point(16, 36);
            lblDescription.Size = new Size(350, 40);
            Controls.Add(lblDescription);
            Size = new Size(380, 85);
        }

        protected override void UpdateGUI()
        {
            // The texts come from fixed ExchangeTasks keys rather than from getText, so there is
            // no fallback text; Init must have been given a non-null infrastructure, since it is
            // dereferenced here.
            if (Infrastructure.LanguageManager == null)
                return;
            lblTaskTitle.Text = Infrastructure.LanguageManager.GetString("ScheduledTasks", "ExchangeTasks.GenerateAvailabilityFeed.name");
            lblDescription.Text = Infrastructure.LanguageManager.GetString("ScheduledTasks", "ExchangeTasks.GenerateAvailabilityFeed.description");
        }
    }
}
