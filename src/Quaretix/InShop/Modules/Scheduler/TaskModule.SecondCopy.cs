using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using System.Reflection;


namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Objekt reprezentující jeden modul úloh.
    /// </summary>
    public class TaskModule
    {
        private string _ModuleName;
        private string[] _SupportedTasks;
        private Assembly _assembly; 
        private ITaskModule _moduleObject;
        
        public TaskModule(string ModuleName, string[] tasks)
        {
            _ModuleName = ModuleName;
            _SupportedTasks = tasks;
        }

        /// <summary>
        /// Název modulu.
        /// </summary>
        public string ModuleName
        {
            get { return _ModuleName; }
        }

        /// <summary>
        /// Task infrastrukutra zajišťující spolupráci s jádrem.
        /// </summary>
        public TaskInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// Podporované úlohy.
        /// </summary>
        /// <remarks>Definujeme nahrubo. Jednotlivé úlohy mohou dále řešit parametry.</remarks>
        public string[] SupportedTasks
        {
            get { return _SupportedTasks; }
        }

        /// <summary>
        /// Instance Assembly obsahující úlohu.
        /// </summary>
        public Assembly AssemblyInstance
        {
            get { return _assembly; }
            set { _assembly = value; }
        }

        /// <summary>
        /// Vrací seznam objektů popisující úlohy.
        /// </summary>
        /// <param name="LangCode">Jazyk, ve kterém jsou popisky</param>
        /// <returns></returns>
        public List<TaskInfo> getTaskInfos(string LangCode)
        {
            // A module object supplies its own task list; otherwise each SupportedTasks name
            // becomes a plain TaskInfo. Returns null if neither exists.
            ITaskModule module = getModuleObject();
            if (module != null)
                return module.getTasks(LangCode);
            else
            {
                if (_SupportedTasks != null)
                {
                    var infos = new List<TaskInfo>();
                    foreach (var task in _SupportedTasks)
                    {
                        infos.Add(new TaskInfo(task));
                    }
                    return infos;
                }
                return null;
            }
        }

        public TaskInfo getTaskInfo(string taskIdent, string LangCode)
        {
            // Throws when getTaskInfos returns null; names are matched ignoring case.
            var infos = getTaskInfos(LangCode);
            foreach (var info in infos)
            {
                if (info.TaskIdent.ToLower() == taskIdent.ToLower())
                    return info;
            }
            return null;
        }

        /// <summary>
        /// Provádí kontrolu, zda modul podporuje úlohu uvedeného jména.
        /// </summary>
        /// <remarks>POZOR! Nekontroluje jazykové varianty. Ty je nutné řešit zvlášť.</remarks>
        public bool isSupportedTask(string taskName)
        {
            // Checks only the names given to the constructor, ignoring case; SupportedTasks must
            // not be null.
            foreach (string task in SupportedTasks)
                if (task.ToLower() == taskName.ToLower())
                    return true;
            return false;
        }

        /// <summary>
        /// Vrací popisek úlohy.
        /// </summary>
        /// <param name="task">úloha</param>
        /// <returns>popisek úlohy</returns>
        public string getTaskDescription(TaskBase task)
        {
            ITaskModule module = getModuleObject();
            if (module != null)
            {
                string result = module.getTaskDescription(task);
                return result;
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Vrací lidský popis akce z aktuálního Thread.Current.CurrentUICulture
        /// </summary>
        /// <param name="task"></param>
        /// <param name="action">Kód akce.</param>
        /// <returns>Lidský popis akce (stringová konstanta) nebo prázdný řetěz při neznámém tasku nebo kódu akce.</returns>
        public string translateTaskAction(TaskBase task, string action)
        {
            ITaskModule module = getModuleObject();
            if (module != null)
            {
                string result = module.translateTaskAction(task, action);
                return result;
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Vrací lidský popis akce (stringová konstanta) v jazyce (Threadu.current.CurrentUICulture) podle kódu akce
        /// a názvu tasku.
        /// </summary>
        /// <param name="taskIdent">Jméno tasku.</param>
        /// <param name="action">Kód akce.</param>
        /// <returns>Lidský popis akce (stringová konstanta) nebo prázdný řetěz při neznámém tasku nebo kódu akce.</returns>
        public string translateTaskAction(string taskIdent, string action)
        {
            ITaskModule module = getModuleObject();
            if (module != null)
            {
                string result = module.translateTaskAction(taskIdent, action);
                return result;
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Vrátí objekt pro komunikaci s modulem pro zobrazení výsledků běhu konkrétní úlohy.
        /// </summary>
        /// <returns>instance objektu nebo null</returns>
        public ITaskModule getModuleObject()
        {
            // The module object is found once and cached; if no exported type implements
            // ITaskModule or loading throws, null is returned and the search runs again on the
            // next call.
            if (_moduleObject == null)
            {
                try
                {
                    Type[] types = AssemblyInstance.GetExportedTypes();
                    Type type = null;
                    foreach (Type t in types)
                    {
                        // Interfaces are matched by full name, not by type identity, so a module
                        // built against its own copy of the interface assembly is still found.
                        if (t.GetInterface("Quaretix.InShop.Modules.Scheduler.ITaskModule") != null)
                        {
                            type = t;
                            break;
                        }
                    }
                    if (type != null)
                    {
                        Object obj = AssemblyInstance.CreateInstance(type.FullName);
                        ITaskModule module = obj as ITaskModule;
                        _moduleObject = module;
                    }
                }
                catch (Exception)
                {
                    // pokud modul není, tak to není žádný strašný problém
                }
            }
            // Init runs on every call, not only after creation, so the module always gets the
            // current Infrastructure.
            if (_moduleObject != null) _moduleObject.Init(Infrastructure);
            return _moduleObject;
        }

        /// <summary>
        /// Vrací objekt, který provádí konkrétní task.
        /// </summary>
        /// <param name="taskName">Jméno tasku</param>
        /// <returns>Objekt nebo null.</returns>
        public ITask getTaskExecutor(string taskName)
        {
            // Unlike getModuleObject this searches all types, including non-public ones, and a new
            // instance is created on every call.
            Type[] types = AssemblyInstance.GetTypes();
            Type type = null;
            foreach (Type t in types)
            {
                // A class matches when its name equals the task name plus "Task" or the task name
                // itself ending in "task", ignoring case. Example: "Backup" matches BackupTask.
                if (t.GetInterface("Quaretix.InShop.Modules.Scheduler.ITask") != null)
                    if (
                        t.Name.ToLower() == taskName.ToLower() + "task" ||
                        (t.Name.ToLower().IndexOf("task") == t.Name.Length - 4 && t.Name.ToLower() == taskName.ToLower())
                        )
                    {
                        type = t;
                        break;
                    }
            }
            if (type != null)
            {
                Object obj = AssemblyInstance.CreateInstance(type.FullName);
                ITask module = obj as ITask;
                return module;
            }
            else
                return null;
        }
    }
}
