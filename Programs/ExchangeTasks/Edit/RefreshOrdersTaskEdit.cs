/*
 * Shows the title and description of the refresh-orders task. No showValues or acceptValues
 * override exists, so ShowTask and UpdateTask change nothing in the task.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Editor úlohy RefreshOrders; úloha nemá nastavitelné parametry, editor ukazuje její název a
    /// popis.
    /// </summary>
    public class RefreshOrdersTaskEdit : BaseTaskEdit
    {
        private Label lblDescription;

        public RefreshOrdersTaskEdit()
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
            // The fixed keys have no default text, and the labels stay empty without a language
            // manager; Infrastructure itself is dereferenced, so Init must have received one.
            if (Infrastructure.LanguageManager == null)
                return;
            lblTaskTitle.Text = Infrastructure.LanguageManager.GetString("ScheduledTasks", "ExchangeTasks.RefreshOrders.name");
            lblDescription.Text = Infrastructure.LanguageManager.GetString("ScheduledTasks", "ExchangeTasks.RefreshOrders.description");
        }
    }
}
