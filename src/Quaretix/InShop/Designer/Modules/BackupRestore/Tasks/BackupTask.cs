/*
 * Scheduler task that writes one database backup into a directory and then can delete old files
 * there. Run reads its settings from the TaskBase fields (Str1 directory, Str2 file name format,
 * Str3 description format, Num1 delete flag, Num2 age in days) and fills empty ones with defaults.
 * It then starts the asynchronous backup and blocks until OnCompleted clears _backupRunning.
 * OnCompleted turns the completion arguments into _result, which Run returns. Log messages and
 * exceptions go through OnLogMessageAndException into the same OnProgressChanged path as backup
 * progress, and only the percentage reaches OnProgress subscribers.
 */
using System;
using System.Text;
using Quaretix.InShop.Modules.Scheduler;
using System.Data.SqlClient;
using Quaretix.InShop.Designer.Modules.BackupRestore.WizardPages;
using Quaretix.InShop.Designer;

namespace Quaretix.InShop.Designer.Modules.BackupRestore.Tasks
{
    public class BackupTask : ITask
    {
        /// <summary>
        /// Subscribers attached through the OnProgress event; only OnProgressChanged invokes them.
        /// </summary>
        EventHandler<System.ComponentModel.ProgressChangedEventArgs> _onProgress;
        /// <summary>
        /// Set by Run before the backup starts and cleared by OnCompleted; the wait loop in Run
        /// spins on it.
        /// </summary>
        bool _backupRunning = false;
        /// <summary>
        /// Run sets it to Unknown at the start; OnCompleted overwrites it with Success or
        /// Unsuccessfull, so it stays Unknown if Run throws before completion.
        /// </summary>
        TaskRunResultEnum _result = TaskRunResultEnum.NotSet;
        string _lastMessage = null;
        Exception _lastError = null;
        /// <summary>
        /// Last string UserState seen by OnProgressChanged, which includes text produced by
        /// OnLogMessageAndException.
        /// </summary>
        string _lastPhase = null;

        public string Message
        {
            get { return _lastMessage; }
        }

        public Exception LastException
        {
            get { return _lastError; }
        }
        
        public string LastPhase
        {
            get { return _lastPhase; }
            set { _lastPhase = value; }
        }
        
        string _resultContext;
        public string ResultContext
        {
            get { return _resultContext; }
            set { _resultContext = value; }
        }
        
        #region ITask Members
        
        Quaretix.InShop.Modules.Scheduler.TaskInfrastructure _infrastructure = null;
        
        public bool Init(TaskInfrastructure infrastructure)
        {
            // Stored for Run, which creates a fresh DesignerInfrastructure from it on every call,
            // so Init must come before Run.
            _infrastructure = infrastructure;
            return true;
        }

        /// <summary>
        /// Run task without call infrastructure.CreateRun(). Info about run is sent using external reference infrastructure.CurrentRunItem
        /// </summary>
        /// <returns>TaskRunResultEnum result of run</returns>
        public TaskRunResultEnum Run(string taskName, TaskBase task)
        {
            // Delegates with run id 0 and no scheduled task.
            return Run(taskName, task, 0, null);
        }

        /// <summary>
        /// Run task without call infrastructure.CreateRun() but with internal call infrastructure.CreateRun()
        /// </summary>
        /// <returns>TaskRunResultEnum result of run</returns>
        public TaskRunResultEnum Run(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask)
        {
            DesignerInfrastructure designerInf = null;
            try
            {
                _backupRunning = true;
                _result = TaskRunResultEnum.Unknown;
                // If _infrastructure is null this throws; the catch below logs it and Run returns
                // Unknown.
                designerInf = _infrastructure.createDesignerInfrastructure();
                
                string dirPath = task.Str1;
                string filenameFormat = task.Str2;
                string descriptionFormat = task.Str3;
                
                // An empty directory setting falls back to a default built from the Personal
                // folder's Inshop4\backups subfolder and the database engine; the target directory
                // is then created if missing.
                if (string.IsNullOrEmpty(dirPath))
                    dirPath = WizardPage1.GetInitialBackupPath(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),"Inshop4\\backups"), designerInf.DbEngine);

                if(!System.IO.Directory.Exists(dirPath)) {
                    System.IO.Directory.CreateDirectory(dirPath);
                }

                // Empty formats fall back to localized strings from the language manager.
                if (string.IsNullOrEmpty(filenameFormat))
                    filenameFormat = designerInf.LanguageManager.GetString(1835/*Backup.File name*/);

                if (string.IsNullOrEmpty(descriptionFormat))
                    descriptionFormat = designerInf.LanguageManager.GetString(1837/*Backup.Description*/);

                // Fill file path
                string filepath = System.IO.Path.Combine(dirPath, String.Format(filenameFormat, DateTime.Now.ToString("yyyy-MM-dd--HHmmss"), Quaretix.InShop.Designer.Modules.BackupRestore.Wizard.BACKUP_EXTENSION));
                // The file name format gets {0} as the current time in yyyy-MM-dd--HHmmss form and
                // {1} as the backup extension; the description format gets {0} as the long date
                // and {1} as the long time.
                string description = String.Format(descriptionFormat, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
                
                // Prepare backup thread
                SqlBackupRestoreQuietMode backupRestoreQuiteMode = new SqlBackupRestoreQuietMode(true, OnLogMessageAndException);
                // The quiet-mode object created above routes messages and exceptions raised during
                // the backup to OnLogMessageAndException.
                Backup backup = new Backup(designerInf, false, filepath, filepath, 0 /*=automatic*/, description);
                // Completion and progress come back through OnCompleted and OnProgressChanged.
                backup.RunBackupAsync(OnCompleted, OnProgressChanged, backupRestoreQuiteMode);
                
                // Wait for backup completion
                while (_backupRunning)
                {
                    // Sleeping in 100 ms steps while pumping the Windows message queue lets
                    // callbacks delivered through this thread's message loop run; the loop ends
                    // only when OnCompleted sets _backupRunning to false.
                    System.Threading.Thread.Sleep(100);
                    System.Windows.Forms.Application.DoEvents();
                }
                
                // On success run, delete old files
                if (_result == TaskRunResultEnum.Success)
                {
                    // Delete older files
                    bool deleteOld = Convert.ToBoolean(task.Num1);
                    // Num1 is used as a flag (zero is false, any other value true) and Num2 as the
                    // age limit in days.
                    int days = task.Num2;
                    if (deleteOld)
                    {
                        // Every file in the directory is considered, whatever its extension,
                        // including the backup just written.
                        string[] files = System.IO.Directory.GetFiles(dirPath);

                        foreach (String file in files)
                        {
                            try
                            {
                                DateTime lastModified = System.IO.File.GetLastWriteTime(file);
                                // A file is deleted once its last write time plus days is earlier
                                // than now; with days = 7, a file last written 8 days ago is
                                // deleted and one written 6 days ago is kept, while with days = 0
                                // even the fresh backup qualifies.
                                if (lastModified.AddDays(days) < DateTime.Now) 
                                {
                                    System.IO.File.Delete(file);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one file is logged and the loop moves on to the
                                // next.
                                OnLogMessageAndException("Error on delete file \"" + file + "\"", ex);
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other exception is logged and _result keeps its current value: Unknown
                // before completion, or Success if the failure happened while deleting old files.
                OnLogMessageAndException(null, ex);
            }
            finally
            {
                if (designerInf != null)
                {
                    // Runs after the wait loop has ended, whether the run succeeded or threw.
                    designerInf.Dispose();
                    designerInf = null;
                }
            }
            return _result;
        }
        /// <summary>
        /// Stop task immediatly, without call infrastructure.StopRun()
        /// </summary>
        public void Stop()
        {
        }
        public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> OnProgress
        {
            add { _onProgress += value; }
            remove { _onProgress -= value; }
        }

        #endregion
        /// <summary>
        /// Joins the message and the exception text with a space, for example "Error on delete file
        /// ..." followed by the exception's ToString output. Non-empty text is reported as 100
        /// percent progress. _lastMessage and _lastError are overwritten only by non-empty input.
        /// </summary>
        void OnLogMessageAndException(string message, Exception ex)
        {
            string progressMessage = string.Empty;
            if (!string.IsNullOrEmpty(message))
            {
                _lastMessage = message;
                progressMessage += message;
            }
            if (ex != null)
            {
                _lastError = ex;
                if (!string.IsNullOrEmpty(progressMessage)) progressMessage += " ";
                progressMessage += ex.ToString();
            }
            if (!string.IsNullOrEmpty(progressMessage))
            {
                System.ComponentModel.ProgressChangedEventArgs args = new System.ComponentModel.ProgressChangedEventArgs(100, progressMessage);
                OnProgressChanged(this, args);
            }
        }

        void OnCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Starts as failure, so a null argument, an error, a cancellation, or a missing or
            // false result all end as Unsuccessfull; only a true bool result gives Success.
            _result = TaskRunResultEnum.Unsuccessfull;
            if (e != null)
            {
                if (e.Error == null && !e.Cancelled && e.Result != null)
                {
                    if ((bool)e.Result)
                    {
                        _result = TaskRunResultEnum.Success;
                    }
                }
            }
            // Cleared last, so Run already sees the final _result when its wait loop exits.
            _backupRunning = false;

            
        }
 
        void OnProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            try 
            {
                // Nothing happens without subscribers, so _lastPhase is only updated while
                // something listens to OnProgress.
                if (_onProgress != null)
                {
                    if (e != null)
                    {
                        if (e.UserState != null && e.UserState is string)
                        {
                            _lastPhase = e.UserState as string;
                        }
                        int progressPercentage = e.ProgressPercentage;
                        // Subscribers receive only the percentage; the text stays in LastPhase.
                        System.ComponentModel.ProgressChangedEventArgs progressChangedArgs = new System.ComponentModel.ProgressChangedEventArgs(progressPercentage, null);
                        _onProgress(this, progressChangedArgs);
                    }
                }
            }
            catch { } // do not want to stop system due exception
        }

    }
}
