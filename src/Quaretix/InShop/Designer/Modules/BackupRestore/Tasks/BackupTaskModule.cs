using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.BackupRestore.Tasks
{
    /// <summary>
    /// Scheduler module of the library: lists the backup task (BackupTask, edited in BackupTaskEdit)
    /// with its localized name and description and shows the result of its run. The task's ident is
    /// its executor's type name, the name the task modules manager registers the library's tasks by.
    /// Call Init before using members that read Infrastructure.
    /// </summary>
    public class BackupTaskModule : ITaskModule
    {
        private TaskInfrastructure Infrastructure;

        private TaskInfo[] myTasks = { new TaskInfo("BackupTask", typeof(BackupTaskEdit)) };

        /// <summary>
        /// Without a language manager, the lookup key itself is returned.
        /// </summary>
        private string getText(string key)
        {
            if (Infrastructure != null && Infrastructure.LanguageManager != null)
                return Infrastructure.LanguageManager.GetString("ScheduledTasks", "BackupRestore." + key);
            else return key;
        }

        public void Init(TaskInfrastructure infrastructure)
        {
            Infrastructure = infrastructure;
        }

        /// <summary>
        /// Vraci seznam podporovanych uloh
        /// </summary>
        public List<TaskInfo> getTasks(string LangCode)
        {
            if (Infrastructure != null && Infrastructure.LanguageManager != null)
            {
                if (Infrastructure.LanguageManager.SelectedLanguage == null ||
                    (!string.IsNullOrEmpty(LangCode) && Infrastructure.LanguageManager.SelectedLanguage.LanguageCode != LangCode))
                    Infrastructure.LanguageManager.SelectLanguage(LangCode);
            }
            List<TaskInfo> retVal = new List<TaskInfo>();
            foreach (TaskInfo aInfo in myTasks)
            {
                TaskInfo newInfo = new TaskInfo(aInfo.TaskIdent, aInfo.EditControlType);
                newInfo.Label = getText(aInfo.TaskIdent + ".name");
                if (string.IsNullOrEmpty(newInfo.Label)) newInfo.Label = aInfo.TaskIdent;
                newInfo.Description = getText(aInfo.TaskIdent + ".description");
                retVal.Add(newInfo);
            }
            return retVal;
        }

        /// <summary>
        /// Zobrazitelny popis jednotlive polozky seznamu uloh: a backup folder set on the task that
        /// the application can't reach is named as the error.
        /// </summary>
        public string getTaskDescription(TaskBase task)
        {
            if (!string.IsNullOrEmpty(task.Str1) && !System.IO.Directory.Exists(task.Str1))
                return getText("BackupTask.description.ErrDirectory");
            return getText("BackupTask.description");
        }

        /// <summary>
        /// The backup writes no protocol of its own (its ResultContext stays empty): the run's
        /// result and the error it ended with are shown.
        /// </summary>
        public void ShowTaskRunResult(ScheduledTask task, int IDRunTask, string ResultContext)
        {
            ScheduledTaskRun run = new ScheduledTaskRun(Infrastructure.BusinessCore, IDRunTask);
            string key;
            switch (run.TaskResult)
            {
                case TaskRunResultEnum.SUCCESS: key = "SUCCESS"; break;
                case TaskRunResultEnum.FAILED: key = "FAILED"; break;
                case TaskRunResultEnum.FINISHEDWITHERROR: key = "FINISHEDWITHERROR"; break;
                case TaskRunResultEnum.MISCONFIGURED: key = "MISCONFIGURED"; break;
                case TaskRunResultEnum.CANCELLED: key = "CANCELLED"; break;
                default: key = "UNKNOWN"; break;
            }
            string msg = Infrastructure.LanguageManager.GetString("ScheduledTasks", "TaskResult." + key);
            if (!string.IsNullOrEmpty(run.LastErrorDesc)) msg += "\n" + run.LastErrorDesc;
            MessageBox.Show(msg, task.Name, MessageBoxButtons.OK,
                run.TaskResult == TaskRunResultEnum.SUCCESS ? MessageBoxIcon.Information : MessageBoxIcon.Error);
        }

        /// <summary>
        /// The backup needs no connection to be set up.
        /// </summary>
        public bool TaskIsPrepared(string taskIdent)
        {
            return true;
        }

        /// <summary>
        /// The backup reports its phases as readable text: the action is shown as it is.
        /// </summary>
        public string translateTaskAction(TaskBase task, string action)
        {
            return action;
        }

        public string translateTaskAction(string taskIdent, string action)
        {
            return action;
        }
    }
}
