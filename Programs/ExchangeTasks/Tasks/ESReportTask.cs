/*
 * Builds a plain-text summary of scheduled-task runs over a period and mails it. RunTask sets the
 * period to end now and to start where ESReportTaskSetting decides. It takes the recipient and
 * sender from the scheduled task's settings and returns Misconfigured if either is missing. It
 * then picks tasks from ScheduledTaskCollection according to the setting's filter. createBody asks
 * each picked task for getResultsForPeriod and formats the counts through appendResults and
 * getResultText. Every text comes from getText with a built-in default. A failure while sending
 * propagates to Run, which reports it as Exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Úloha ESReport: sestaví souhrnnou zprávu o bězích plánovaných úloh za období (den, týden,
    /// měsíc) podle ESReportTaskSetting a pošle ji e-mailem příjemci souhrnných zpráv (není-li
    /// zadán, příjemci chybových zpráv) z nastavení plánovaných úloh. Poštu odesílá SmtpClient
    /// podle system.net/mailSettings konfigurace aplikace.
    /// </summary>
    public class ESReportTask : BaseExchangeTask
    {
        /// <summary>
        /// esIdents and esNames are parallel arrays: a task ident's index in esIdents selects its
        /// display name in esNames. Both must keep the same order and length.
        /// </summary>
        private static readonly string[] esIdents = { "MoneyS5Exchange", "MoneySxExchange", "MoneyExchange", "PohodaExchange", "UniversalXMLExchange" };
        private static readonly string[] esNames = { "Money S5", "Money Sx (S4/S5)", "Money S3", "Pohoda", "Universal XML" };

        protected override TaskRunResultEnum RunTask(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask)
        {
            ESReportTaskSetting setting = new ESReportTaskSetting(task);
            TimeInterval period = new TimeInterval();
            period.To = DateTime.Now;
            // The start is computed from the end, so the period always closes at the moment the
            // report runs.
            period.From = setting.GetPeriodStart(period.To);

            if (Infrastructure.SQLConfig != null)
                DBEngine.SqlSettingsProvider.SqlConfig = Infrastructure.SQLConfig;
            // With no scheduled task, or one without settings, an empty ScheduledTaskSettings
            // object is used.
            ScheduledTaskSettings settings = scheduledTask != null && scheduledTask.Settings != null ? scheduledTask.Settings : new ScheduledTaskSettings();
            // The report recipient is preferred. If it is empty, the error-mail recipient is used
            // instead.
            string recipient = String.IsNullOrEmpty(settings.Report_recipient) ? settings.Email_recipient : settings.Report_recipient;
            // A sender is also required, because the MailMessage constructor needs both addresses.
            if (String.IsNullOrEmpty(recipient) || String.IsNullOrEmpty(settings.Email_sender))
            {
                _message = getText("TaskParametersMissing", "Nejsou nastaveny potřebné parametry úkolu");
                return TaskRunResultEnum.Misconfigured;
            }

            reportProgress(10, null);
            List<ScheduledTask> tasks = new List<ScheduledTask>();
            ScheduledTaskCollection all = new ScheduledTaskCollection(Infrastructure.BusinessCore, "ScheduledTasks");
            for (int i = 0; i < all.Count; i++)
            {
                ScheduledTask item = all[i] as ScheduledTask;
                // Skips the report task itself. A positive IDScheduledTask then keeps only that
                // task. Otherwise a non-empty ESTaskIdent keeps tasks with that ident. Failing
                // both, all other tasks are kept.
                if (item == null || (scheduledTask != null && item.IDScheduledTask == scheduledTask.IDScheduledTask))
                    continue;
                if (setting.IDScheduledTask > 0 && item.IDScheduledTask != setting.IDScheduledTask)
                    continue;
                if (setting.IDScheduledTask <= 0 && !String.IsNullOrEmpty(setting.ESTaskIdent) && item.TaskIdent != setting.ESTaskIdent)
                    continue;
                tasks.Add(item);
            }
            // Stop is checked only here. Building the body and sending cannot be interrupted.
            if (isStopping())
                return TaskRunResultEnum.Cancelled;

            string body = createBody(setting, period, tasks);
            reportProgress(80, null);
            // An address string the MailMessage constructor cannot parse throws, and Run turns
            // that into an Exception result.
            MailMessage mail = new MailMessage(settings.Email_sender, recipient);
            mail.Subject = getText("MailReport.Subject", "Report o plánovaných úlohách inShop");
            mail.Body = body;
            mail.BodyEncoding = Encoding.UTF8;
            mail.SubjectEncoding = Encoding.UTF8;
            SmtpClient smtp = new SmtpClient();
            // Sends synchronously; SMTP failures propagate out of RunTask.
            smtp.Send(mail);
            _message = String.Format("Report sent to {0}", recipient);
            return TaskRunResultEnum.Success;
        }

        private string createBody(ESReportTaskSetting setting, TimeInterval period, List<ScheduledTask> tasks)
        {
            StringBuilder sb = new StringBuilder();
            // The title follows the same three-way priority as the task filter: a single task id,
            // then an ident, then all tasks.
            if (setting.IDScheduledTask > 0)
                sb.AppendLine(String.Format(getText("MailReport.Body.TitleForTask", "SOUHRNNÝ PŘEHLED O SPUŠTĚNÍCH ÚLOHY {0}"), tasks.Count > 0 ? tasks[0].Name : setting.IDScheduledTask.ToString()));
            else if (!String.IsNullOrEmpty(setting.ESTaskIdent))
            {
                // An ident not found in esIdents gives -1, and the raw ident is printed instead of
                // a display name.
                int index = Array.IndexOf(esIdents, setting.ESTaskIdent);
                sb.AppendLine(String.Format(getText("MailReport.Body.TitleForES", "SOUHRNNÝ PŘEHLED O PLÁNOVANÝCH DATOVÝCH VÝMĚNÁCH s ES {0}"), index >= 0 ? esNames[index] : setting.ESTaskIdent));
            }
            else
                sb.AppendLine(getText("MailReport.Body.CommonTitle", "SOUHRNNÝ PŘEHLED O VYKONANÝCH PLÁNOVANÝCH ÚLOHÁCH"));
            sb.AppendLine();
            // Both ends of the period use the default DateTime formatting.
            string inPeriod = String.Format(getText("MailReport.Body.InTimePeriod", "Ve sledovaném období {0} - {1}"), period.From, period.To);

            if (setting.IDScheduledTask > 0)
            {
                string name = tasks.Count > 0 ? tasks[0].Name : setting.IDScheduledTask.ToString();
                // When the id matched no task, an empty AggregatedTaskRunResults is used and its
                // RunCount decides whether the no-run text is printed.
                AggregatedTaskRunResults results = tasks.Count > 0 ? tasks[0].getResultsForPeriod(period) : new AggregatedTaskRunResults();
                if (results.RunCount == 0)
                {
                    // String.Empty fills {0} and the name fills {1}, so a translated text must use
                    // {1} for the task name.
                    sb.AppendLine(inPeriod + " " + String.Format(getText("MailReport.Body.oneTaskNoRun", "nebyl úkol {1} spuštěn"), String.Empty, name));
                }
                else
                {
                    sb.AppendLine(inPeriod + " " + String.Format(getText("MailReport.Body.oneTaskStart", "byl úkol {0}"), name));
                    appendResults(sb, results);
                }
                return sb.ToString();
            }

            List<KeyValuePair<ScheduledTask, AggregatedTaskRunResults>> runTasks = new List<KeyValuePair<ScheduledTask, AggregatedTaskRunResults>>();
            foreach (ScheduledTask item in tasks)
            {
                AggregatedTaskRunResults results = item.getResultsForPeriod(period);
                // Tasks with no run in the period are left out of the multi-task report.
                if (results.RunCount > 0)
                    runTasks.Add(new KeyValuePair<ScheduledTask, AggregatedTaskRunResults>(item, results));
            }
            if (runTasks.Count == 0)
            {
                sb.AppendLine(inPeriod + " " + getText("MailReport.Body.MoreTasksNoRun", "nebyla spuštěna žádná plánovaná úloha"));
                return sb.ToString();
            }
            // The count is of distinct tasks that ran at least once, not of runs.
            sb.AppendLine(inPeriod + " " + String.Format(getText("MailReport.Body.MoreTasksStart", "bylo alespoň 1x spuštěno {0} různých plánovaných úloh:"), runTasks.Count));
            foreach (KeyValuePair<ScheduledTask, AggregatedTaskRunResults> item in runTasks)
            {
                sb.AppendLine();
                sb.AppendLine(String.Format(getText("MailReport.Body.MoreTasksOneStart", "Úkol {0}"), item.Key.Name));
                appendResults(sb, item.Value);
            }
            return sb.ToString();
        }

        private void appendResults(StringBuilder sb, AggregatedTaskRunResults results)
        {
            sb.AppendLine(String.Format(getText("MailReport.Body.TaskRunSummary", "Spuštěn celkem:     {0} x, naposledy: {1}  s výsledkem: {2}"),
                results.RunCount, results.LastRun, getResultText(results.LastResult)));
            sb.AppendLine(String.Format(getText("MailReport.Body.SuccessRunCount", "Počet úspěšných:    {0} x,  naposledy: {1}"),
                results.SuccessCount, results.LastSuccess == DateTime.MinValue ? String.Empty : results.LastSuccess.ToString()));
            // Every run that did not succeed counts as failed. For example, 5 runs with 3
            // successes give 2.
            int failedCount = results.RunCount - results.SuccessCount;
            sb.AppendLine(String.Format(getText("MailReport.Body.FailedRunCount", "Počet neúspěšných:  {0} x,  naposledy: {1}"),
                failedCount, results.LastErrorTime == DateTime.MinValue ? String.Empty : results.LastErrorTime.ToString()));
            // The last error text appears only when at least one run failed.
            if (failedCount > 0 && !String.IsNullOrEmpty(results.LastErrorMessage))
                sb.AppendLine(String.Format(getText("MailReport.Body.LastErrorMessage", "Poslední chyba:  {0}"), results.LastErrorMessage));
        }

        private string getResultText(TaskRunResultEnum result)
        {
            // Values not listed here fall to the unknown-result text.
            switch (result)
            {
                case TaskRunResultEnum.SUCCESS: return getText("TaskResult.SUCCESS", "Úspěšně");
                case TaskRunResultEnum.FAILED: return getText("TaskResult.FAILED", "Selhal");
                case TaskRunResultEnum.FINISHEDWITHERROR: return getText("TaskResult.FINISHEDWITHERROR", "Dokončen, s chybami");
                case TaskRunResultEnum.MISCONFIGURED: return getText("TaskResult.MISCONFIGURED", "Chybné nastavení, úkol nelze spustit");
                case TaskRunResultEnum.CANCELLED: return getText("TaskResult.CANCELLED", "Přerušeno uživatelem");
                default: return getText("TaskResult.UNKNOWN", "Výsledek neznámý");
            }
        }
    }
}
