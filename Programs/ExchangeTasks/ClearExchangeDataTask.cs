/*
 * Scheduled task that deletes old data-connector log data from two roots, each under
 * InShop4\Datové konektory: the user's Personal folder first, then the machine-wide shared
 * documents folder. Run sends each root that exists to deleteDataInRoot, which picks one connector
 * folder or walks a fixed list of five. RemoveData then walks the log directories under Logovací
 * služba, and RemoveDataInDirOrAllDir either deletes each directory whole or prunes its
 * TargetFiles and SourceFiles through DeleteFiles. Counts travel back up through out and ref
 * parameters, and results are folded at each level so that Exception outranks PartialFailure.
 * Errors, the current phase and progress go into shared fields and the OnProgress event, and Stop
 * sets a locked flag that the loops poll to end with Cancelled.
 */
using System;
using System.ComponentModel;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Task na mazání stahovaných dat z datových konektorů
    /// </summary>
    public class ClearExchangeDataTask : ITask
    {
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE whose Common Documents value gives the shared
        /// documents folder.
        /// </summary>
        const string RegShellPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        /// <summary>
        /// Result text exposed through Message; failures overwrite it on the way, and Run replaces
        /// it at the end of each run.
        /// </summary>
        private string _message;
        /// <summary>
        /// Only the most recently caught exception is kept when several files or directories fail.
        /// </summary>
        private Exception _lastException;
        /// <summary>
        /// Holds connector.directory[.subfolder] from progress reports, or the failing path after
        /// an error.
        /// </summary>
        private string _lastPhase;
        private string _ResultContext;
        private TaskInfrastructure _infrastructure;
        /// <summary>
        /// Set by Stop and read by isStopping under the same lock on this instance; nothing shown
        /// clears it, so after Stop every later check on this instance reports stopping.
        /// </summary>
        private bool _stopping = false;
        /// <summary>
        /// Static cache shared by all instances and filled on the first call of
        /// getCommonDocumentsFolder.
        /// </summary>
        private static string _commonDocumentsFolder;

        #region private helpers
        private bool isStopping()
        {
            lock (this)
            {
                return _stopping;
            }
        }

        /// <summary>
        /// Returns the cached folder when it is set. Otherwise it reads Common Documents from the
        /// registry and swallows any failure, such as a missing key. It falls back to
        /// CommonApplicationData when no usable value came back.
        /// </summary>
        private static string getCommonDocumentsFolder()
        {
            if (!String.IsNullOrEmpty(_commonDocumentsFolder))
                return _commonDocumentsFolder;
            //protože nemůžeme spoléhat na to, že je v exchanger aplikaci zároveň správně
            //nakonfigurován datový konektor, získáme cestu ke sdílené datové složce
            //z registrů
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegShellPath, false);
                // The as cast turns a non-string value into null, which leads to the fallback
                // below.
                _commonDocumentsFolder = key.GetValue("Common Documents") as string;

            }
            catch (Exception)
            {
            }
            if (String.IsNullOrEmpty(_commonDocumentsFolder))
            {
                _commonDocumentsFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
            return _commonDocumentsFolder;


        }
        #endregion

        #region ITask Members
        /// <summary>
        /// zpráva o výsledku posledního běhu
        /// </summary>
        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// poslední zachycená výjimka
        /// </summary>
        public Exception LastException
        {
            get { return _lastException; }
        }

        public string LastPhase
        {
            get { return _lastPhase; }
            set { _lastPhase = value; }
        }

        /// <summary>
        /// propert ot store context result
        /// </summary>
        public string ResultContext
        {
            get { return _ResultContext; }
            set { _ResultContext = value; }
        }

        /// <summary>
        /// Only keeps the infrastructure reference and always reports success.
        /// </summary>
        public bool Init(TaskInfrastructure infrastructure)
        {
            _infrastructure = infrastructure;
            return true;
        }

        /// <summary>
        /// Shorthand for the full overload with run id 0 and no scheduled task.
        /// </summary>
        public TaskRunResultEnum Run(string taskName, TaskBase task)
        {
            return Run(taskName, task, 0, null);
        }

        /// <summary>
        /// Cleans the per-user root, then the shared root, and folds the two results. An Exception
        /// from either root wins. A PartialFailure from the first root replaces any non-Exception
        /// result of the second. When the shared root is missing, the first root's result stands.
        /// File and directory counts from both roots are summed into the final message.
        /// </summary>
        public TaskRunResultEnum Run(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask)
        {
            TaskRunResultEnum result = default(TaskRunResultEnum);
            TaskRunResultEnum resultCommon = default(TaskRunResultEnum);
            //poprvé zkusíme v odpovídajícím profilu
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"InShop4\Datové konektory");
            int totalDeletedFiles = 0;
            int clearedDirectories = 0;
            int checkedDirectories = 0;
            if (System.IO.Directory.Exists(path))
            {
                int dFiles;
                int cDirs;
                int chDirs;
                result = deleteDataInRoot(taskName, task, RunID, scheduledTask, path, out dFiles, out cDirs, out chDirs);
                totalDeletedFiles += dFiles;
                clearedDirectories += cDirs;
            }
            //pak ve společném adresáři
            path = System.IO.Path.Combine(getCommonDocumentsFolder(), @"InShop4\Datové konektory");
            if (System.IO.Directory.Exists(path))
            {
                int dFiles;
                int cDirs;
                int chDirs;
                resultCommon = deleteDataInRoot(taskName, task, RunID, scheduledTask, path, out dFiles, out cDirs, out chDirs);
                totalDeletedFiles += dFiles;
                clearedDirectories += cDirs;
            }
            else
                resultCommon = result;

            if (result == TaskRunResultEnum.Exception)
                resultCommon = TaskRunResultEnum.Exception;
            if (resultCommon != TaskRunResultEnum.Exception && result == TaskRunResultEnum.PartialFailure)
                resultCommon = TaskRunResultEnum.PartialFailure;

            // This replaces any message set by the helpers during the run.
            _message = String.Format("Deleted {0} files in {1} directories", totalDeletedFiles, clearedDirectories);
            return resultCommon;
        }

        /// <summary>
        /// Reads the task parameters. Str1 names the connector, and empty means all five. Num1 is
        /// the minimum age in days, with 0 or the unset int.MinValue turned into 5. Num2 is the
        /// delete-whole-directory switch, where any non-zero value counts as true.
        /// </summary>
        private TaskRunResultEnum deleteDataInRoot(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask, string RootDir,
            out int totalDeletedFiles, out int clearedDirectories, out int checkedDirectories)
        {
            //načti parametry
            string connector = task.Str1;
            int days = task.Num1;
            if (days == 0 || days == int.MinValue)
                days = 5;
            bool bdeleteAll = Convert.ToBoolean(task.Num2);
            totalDeletedFiles = 0;
            clearedDirectories = 0;
            checkedDirectories = 0;

            //pokud je connector konkretizovaný, tak omezme hledaní na dadny konektor, jinak prohledej všechny
            if (!String.IsNullOrEmpty(connector))
            {
                // Aliases are lower-cased and mapped to connector folder names; any other text,
                // for example MoneyConnector itself, is used unchanged as the folder name.
                if (connector.ToLower() == "moneys5" || connector.ToLower() == "money s5")
                    connector = "MoneyS5Connector";
                if (connector.ToLower() == "moneysx" || connector.ToLower() == "money sx")
                    connector = "MoneySxConnector";
                if (connector.ToLower() == "money" || connector.ToLower() == "money s3" || connector.ToLower() == "moneys3")
                    connector = "MoneyConnector";
                if (connector.ToLower() == "pohoda")
                    connector = "PohodaConnector";
                if (connector.ToLower() == "universal")
                    connector = "UniversalXMLConnector";

                // A single connector's counts come straight from RemoveData.
                string connectorRoot = System.IO.Path.Combine(RootDir, connector);
                TaskRunResultEnum result = TaskRunResultEnum.Success;
                result = RemoveData(connectorRoot, days, bdeleteAll, out clearedDirectories, out totalDeletedFiles, out checkedDirectories);
                return result;
            }
            else
            {
                // Fixed folder names walked in this order when no connector is given.
                string[] connectors = "MoneyS5Connector;MoneySxConnector;MoneyConnector;PohodaConnector;UniversalXMLConnector".Split(';');
                string connectorRoot;
                int cleared;
                int deleted;
                int checkedDir;
                bool wasPartial = false;

                TaskRunResultEnum result = default(TaskRunResultEnum);
                foreach (string con in connectors)
                {
                    connectorRoot = System.IO.Path.Combine(RootDir, con);
                    result = RemoveData(connectorRoot, days, bdeleteAll, out cleared, out deleted, out checkedDir);
                    clearedDirectories += cleared;
                    totalDeletedFiles += deleted;
                    checkedDirectories += checkedDir;
                    // A PartialFailure is recorded and the remaining connectors are still processed;
                    // any other non-Success result stops them.
                    if (result == TaskRunResultEnum.PartialFailure)
                        wasPartial = true;
                    else if (result != TaskRunResultEnum.Success)
                    {
                        break;
                    }
                    //stačí mezi konektory
                    if (isStopping())
                        return TaskRunResultEnum.Cancelled;
                }
                // A recorded PartialFailure surfaces only when the last connector returned
                // Success; after a break the breaking result, such as Exception, is returned as it
                // is.
                if (result == TaskRunResultEnum.Success && wasPartial)
                    result = TaskRunResultEnum.PartialFailure;
                // Run overwrites this text with its own summary before returning.
                _message = String.Format("Deleted {0} files in {1} directories, checked {2} directories", totalDeletedFiles, clearedDirectories, checkedDirectories);
                return result;
            }
        }

        /// <summary>
        /// Works on &lt;connectorRoot&gt;\Logovací služba; a missing folder counts as Success with
        /// zero counts.
        /// </summary>
        private TaskRunResultEnum RemoveData(string connectorRoot, int minDaysOld, bool bDeleteAll, 
            out int clearedDirectories, out int totalDeletedFiles, out int checkedDirectories)
        {
            totalDeletedFiles = 0;
            clearedDirectories = 0;
            checkedDirectories = 0;

            string RootDir = System.IO.Path.Combine(connectorRoot,"Logovací služba");
            if (!System.IO.Directory.Exists(RootDir))
            { 
                //nemusí nutně střílet chybu, protože je možné, že třeba Universal connector nebyl nikdy použit
                return TaskRunResultEnum.Success;
            }

            // Only immediate subdirectories are listed. A name of exactly 7 characters marks a
            // container, whose own subdirectories are the log directories.
            string[] dirs = System.IO.Directory.GetDirectories(RootDir);
            TaskRunResultEnum result = TaskRunResultEnum.Success;
            int i = 0;
            string connectorName = System.IO.Path.GetFileName(connectorRoot);
            bool wasError = false;
            foreach (string dir in dirs)
            {
                i++;
                if (isStopping())
                    return TaskRunResultEnum.Cancelled;
                string dirName = System.IO.Path.GetFileName(dir);
                if (dirName.Length == 7)
                {
                    //musíme překročit o úroveň hlouběji, protože existuje "Nová složka" nového adresářového formátu
                    string[] dirs2 = System.IO.Directory.GetDirectories(dir);
                    foreach (string dir2 in dirs2)
                    {
                        i++;
                        if (isStopping())
                            return TaskRunResultEnum.Cancelled;
                        TaskRunResultEnum dirResult = RemoveDataInDirOrAllDir(connectorName, dir2, i, dirs.Length, minDaysOld, bDeleteAll,
                            ref clearedDirectories, ref totalDeletedFiles, ref checkedDirectories,ref wasError);
                        // A PartialFailure is remembered and the walk continues; Exception or
                        // Cancelled ends it at once.
                        if (dirResult != TaskRunResultEnum.Success)
                        {
                            result = dirResult;
                            if (result != TaskRunResultEnum.PartialFailure)
                                return result;
                        }
                    }

                }
                else
                {
                    TaskRunResultEnum dirResult = RemoveDataInDirOrAllDir(connectorName, dir, i, dirs.Length, minDaysOld, bDeleteAll,
                        ref clearedDirectories, ref totalDeletedFiles, ref checkedDirectories, ref wasError);
                    if (dirResult != TaskRunResultEnum.Success)
                    {
                        result = dirResult;
                        if (result != TaskRunResultEnum.PartialFailure)
                            return result;
                    }
                }   

            }
            // Failures that the helpers only flagged through wasError still turn an otherwise
            // clean walk into PartialFailure.
            if (result == TaskRunResultEnum.Success && wasError)
                return TaskRunResultEnum.PartialFailure;

            return result;

        }

        /// <summary>
        /// Handles one log directory and adds to the caller's counters through ref parameters. It
        /// returns PartialFailure only when a whole-directory delete fails. It passes up Exception
        /// or Cancelled from DeleteFiles. A PartialFailure from DeleteFiles is only flagged in
        /// wasError, and the method still returns Success.
        /// </summary>
        private TaskRunResultEnum RemoveDataInDirOrAllDir(string connectorName ,string dir, int index, int dirsCount,  int minDaysOld, bool bDeleteAll,
            ref int clearedDirectories, ref int totalDeletedFiles, ref int checkedDirectories, ref bool wasError)
        {
            TaskRunResultEnum result = TaskRunResultEnum.Success;
            string dirName = System.IO.Path.GetFileName(dir);

            DateTime dirDate;
            System.Globalization.CultureInfo invariantCulture = System.Globalization.CultureInfo.InvariantCulture;
            bool CheckIt = true;
            //adresáře pojmenované datem, které ještě nejsou dost staré, se přeskočí
            if (minDaysOld > 0 && DateTime.TryParseExact(dirName, "dd-MM-yyyy-HH-mm-ss", invariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out dirDate))
            {
                // With minDaysOld 5, a directory named for a moment three days ago is skipped,
                // because its date plus five days is still ahead of now. One named for eight days
                // ago is checked. Names that do not match the format are always checked.
                bool bCanclear = dirDate.AddDays(minDaysOld).CompareTo(DateTime.Now) <= 0;
                if (!bCanclear)
                    CheckIt = false;
            }

            if (CheckIt)
            {
                checkedDirectories += 1;
                ReportLog(index, dirsCount, connectorName, dirName);

                // The whole directory goes recursively, whatever its file ages; its files are not
                // added to totalDeletedFiles, and only the directory count grows.
                if (bDeleteAll)
                {
                    try
                    {
                        System.IO.Directory.Delete(dir, true);
                        clearedDirectories += 1;

                    }
                    catch (Exception e)
                    {
                        _lastPhase = dir;
                        _message = e.Message + ", directory: " + dir;
                        _lastException = e;
                        wasError = true;

                        return TaskRunResultEnum.PartialFailure;
                    }
                }
                else
                {
                    // Otherwise only files directly in TargetFiles and SourceFiles are pruned by
                    // age, and the directory itself stays.
                    string targetDir = System.IO.Path.Combine(dir, "TargetFiles");
                    int deleted = 0;
                    int deletedS = 0;
                    if (System.IO.Directory.Exists(targetDir))
                    {
                        result = DeleteFiles(connectorName, dirName, targetDir, minDaysOld,out deleted);
                        totalDeletedFiles += deleted;
                        if (result != TaskRunResultEnum.Success && result != TaskRunResultEnum.PartialFailure)
                            return result;
                        if (result == TaskRunResultEnum.PartialFailure)
                            wasError = true;
                    }

                    string sourceDir = System.IO.Path.Combine(dir, "SourceFiles");
                    if (System.IO.Directory.Exists(sourceDir))
                    {

                        result = DeleteFiles(connectorName, dirName, sourceDir, minDaysOld, out deletedS);
                        totalDeletedFiles += deletedS;
                        if (result != TaskRunResultEnum.Success && result != TaskRunResultEnum.PartialFailure)
                            return result;
                        if (result == TaskRunResultEnum.PartialFailure)
                            wasError = true;
                    }

                    // The directory counts as cleared when at least one file went from either
                    // subfolder.
                    if(deleted+deletedS>0)
                        clearedDirectories += 1;
                }
            }

            result = TaskRunResultEnum.Success;
 
            return result;
        }

        /// <summary>
        /// Deletes only files lying directly in dir. Each failure is caught and recorded, so the
        /// loop goes on. No error gives Success, errors with at least one deletion give
        /// PartialFailure, and errors with nothing deleted give Exception, which the callers pass
        /// up and which stops the connector walk.
        /// </summary>
        private TaskRunResultEnum DeleteFiles(string connectorName, string logDir, string dir, int minDaysOld, out int deletedFiles)
        {
            string[] files = System.IO.Directory.GetFiles(dir);

            int deleted = 0;
            int i = 0;
            bool wasError = false;
            string subdir = System.IO.Path.GetFileName(dir);
            deletedFiles = 0;
            foreach (string file in files)
            {
                // On cancel the out count stays 0, even if files were already deleted in this
                // call.
                if (isStopping())
                    return TaskRunResultEnum.Cancelled;
                i++;
                try
                {
                    string fileName = System.IO.Path.GetFileName(file);
                    ReportFile(i, files.Length, connectorName, logDir, subdir);

                    // With minDaysOld 5, a file last written two days ago is kept, since two plus
                    // five days is still ahead of now; one written six days ago is deleted.
                    DateTime lastWrite = System.IO.File.GetLastWriteTime(file);
                    //soubory novější než zadaný počet dnů se nemažou
                    if (lastWrite.AddDays(minDaysOld).CompareTo(DateTime.Now) > 0)
                        continue;
                    else
                    {
                        System.IO.File.Delete(file);
                        deleted += 1;
                    }
                    

                }
                catch (Exception e)
                {
                    _lastPhase = dir;
                    _message = e.Message + ", file: " + file;
                    _lastException = e;
                    wasError = true;
                }
            }
            deletedFiles = deleted;
            if(!wasError)
                return TaskRunResultEnum.Success;
            else if(deleted>0)
                return TaskRunResultEnum.PartialFailure;
            else
                return TaskRunResultEnum.Exception;
            
            

        }

        /// <summary>
        /// Does nothing without subscribers, and _lastPhase is updated only when it reports. The
        /// percent is 100 * position / maxCount, rounded to even by Math.Round: 3 of 8 gives 37.5,
        /// which becomes 38, and 1 of 8 gives 12.5, which becomes 12.
        /// </summary>
        private void ReportLog(int position, int maxCount, string connectorName, string logDir)
        {
            if (OnProgress != null)
            {
                _lastPhase = connectorName + "." + logDir;
                double value = ((double)(100 * position) / (double)maxCount);
                int eValue = Convert.ToInt32(Math.Round(value));
                ProgressChangedEventArgs args = new ProgressChangedEventArgs(eValue, null);
                OnProgress(this, args);
            }
        }

        /// <summary>
        /// Same percentage as ReportLog, counted over the files of one subfolder; the phase also
        /// names the subfolder, TargetFiles or SourceFiles.
        /// </summary>
        private void ReportFile(int position, int maxCount, string connectorName, string logDir, string subdir)
        {
            if (OnProgress != null)
            {
                _lastPhase = connectorName + "." + logDir +"."+ subdir;
                double value = ((double)(100 * position) / (double)maxCount);
                int eValue = Convert.ToInt32(Math.Round(value));
                ProgressChangedEventArgs args = new ProgressChangedEventArgs(eValue, null);
                OnProgress(this, args);
            }
        }

        /// <summary>
        /// Only requests stopping. The running loops notice it at their next check, between
        /// connectors, directories or files, and return Cancelled.
        /// </summary>
        public void Stop()
        {
            lock (this)
            {
                _stopping = true;
            }
        }

        /// <summary>
        /// event for progress
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> OnProgress;
        #endregion

    }
}
