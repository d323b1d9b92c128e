using System;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Nastavení souhrnné zprávy (úloha ESReport) uložené v TaskBase: Num1 je sledované období
    /// (PeriodEnum), Num2 ID jediné sledované plánované úlohy, Str1 ident úlohy výměny s ES, jejíž
    /// běhy se sledují. Bez Num2 i Str1 se sledují všechny úlohy.
    /// </summary>
    public class ESReportTaskSetting
    {
        public enum PeriodEnum
        {
            Day = 1,
            Week = 2,
            Month = 3
        }

        public PeriodEnum Period = PeriodEnum.Day;
        public int IDScheduledTask = Int32.MinValue;
        public string ESTaskIdent = String.Empty;

        public ESReportTaskSetting(TaskBase task)
        {
            if (Enum.IsDefined(typeof(PeriodEnum), task.Num1))
                Period = (PeriodEnum)task.Num1;
            if (task.Num2 > 0)
                IDScheduledTask = task.Num2;
            else if (!String.IsNullOrEmpty(task.Str1))
                ESTaskIdent = task.Str1;
        }

        public void Save(TaskBase task)
        {
            task.Num1 = (int)Period;
            task.Num2 = IDScheduledTask > 0 ? IDScheduledTask : Int32.MinValue;
            task.Str1 = IDScheduledTask > 0 ? String.Empty : (ESTaskIdent ?? String.Empty);
        }

        /// <summary>
        /// Začátek sledovaného období končícího v okamžiku to.
        /// </summary>
        public DateTime GetPeriodStart(DateTime to)
        {
            switch (Period)
            {
                case PeriodEnum.Week: return to.AddDays(-7);
                case PeriodEnum.Month: return to.AddMonths(-1);
                default: return to.AddDays(-1);
            }
        }
    }
}
