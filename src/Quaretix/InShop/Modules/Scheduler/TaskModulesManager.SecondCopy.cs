/*
 * Discovers scheduler task modules the first time Instance is read. ExchangeTasks is registered
 * with a fixed list of task names. Every other DLL in the Modules folder is then scanned, and each
 * one with at least one type implementing ITask is added, using those types' short names as task
 * names. The module list is static, so it is shared by every instance. Dispose clears it, and the
 * next Instance access scans again. Module order matters, because findModuleForTask returns the
 * first module that accepts a name, so ExchangeTasks is checked before any scanned module.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

using Quaretix.InShop.Modules.Scheduler.Tasks;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class TaskModulesManager
    {
        static TaskModulesManager _instance;

        #region Singleton

        private static List<TaskModule> _Modules;

        /// <summary>
        /// Constructor is private for Singleton purposes
        /// </summary>
        private TaskModulesManager() {
        }
        private static void initModules() {
            _Modules = new List<TaskModule>();
            // The folder sits beside the entry assembly's directory. For example, an executable in
            // C:\App\bin gives C:\App\Modules.
            string strModulePath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), @"..\Modules");
            TaskModule exchangeTasks = new TaskModule(
                "ExchangeTasks",
                new string[] {
				    "RefreshOrders",
				    "UpdateCatalogue",
                    "ESExchange",
                    "MoneyS5Exchange",
                    "MoneySxExchange",
                    "MoneyExchange",
                    "PohodaExchange",
                    "ClearExchangeData",
                    "ESReport",
                    "GenerateAvailabilityFeed"
		    }
            );
            // This load is not wrapped in a try, so a missing or unloadable ExchangeTasks.dll
            // throws out of Instance.
            exchangeTasks.AssemblyInstance = System.Reflection.Assembly.LoadFrom(Path.Combine(strModulePath,"ExchangeTasks.dll"));
            _Modules.Add(exchangeTasks);

            string[] modules = Directory.GetFiles(strModulePath, "*.dll");

            foreach (string module in modules) {
                // ExchangeTasks is already registered with its explicit task list. Without this
                // skip it would be loaded and added a second time. The name comparison is
                // case-sensitive.
                if (Path.GetFileNameWithoutExtension(module) == "ExchangeTasks")
                    continue;

                Assembly test;
                Type[] types;
                try {
                    test = Assembly.LoadFrom(module);
                } catch (Exception) {
                    // Files that cannot be loaded as assemblies, such as native DLLs, are skipped
                    // without any report.
                    continue;
                }

                // GetTypes throws if any type in the assembly cannot be loaded; the types that did
                // load are then taken from the exception, with null entries for the failed ones.
                try {
                    types = test.GetTypes();
                } catch (ReflectionTypeLoadException ex) {
                    types = ex.Types;
                }
                List<string> tasks = new List<string>();

                foreach (Type t in types) {
                    // The interface is matched by its full name, and only the type's short name is
                    // kept, so two tasks with the same class name in different namespaces give
                    // duplicate names.
                    if (t != null && t.GetInterface("Quaretix.InShop.Modules.Scheduler.ITask") != null) {
                        tasks.Add(t.Name);
                    }
                }
                // Assemblies with no task types are loaded but not registered.
                if (tasks.Count > 0) {
                    TaskModule tm = new TaskModule(Path.GetFileNameWithoutExtension(module), tasks.ToArray());
                    tm.AssemblyInstance = test;
                    _Modules.Add(tm);
                }
            }
        }

        /// <summary>
        /// Returns the singleton object
        /// </summary>
        public static TaskModulesManager Instance {
            get {
                if (_instance == null) {
                    TaskModulesManager manager = new TaskModulesManager();
                    // Not locked, so two threads hitting the first access together can both run
                    // the scan. Stored only after the scan, so a failed scan runs again next time.
                    initModules();
                    _instance = manager;
                }
                return _instance;
            }
        }

        /// <summary>
        /// Disposes the singleton instance
        /// </summary>
        public static void Dispose() {
            // The next Instance access builds a new manager with a null Infrastructure and rescans
            // the folder.
            _instance = null;
            _Modules = null;
        }
        #endregion

        TaskInfrastructure _infrastructure;
        public TaskInfrastructure Infrastructure {
            get { return _infrastructure; }
            set { _infrastructure = value; }
        }
        /// <summary>
        /// Provides list of installed scheduller modules
        /// </summary>
        public List<TaskModule> Modules {
            get {
                return _Modules;
            }
        }

        /// <summary>
        /// Returns null for an empty name, after Dispose has cleared the list, or when no module
        /// accepts the name.
        /// </summary>
        public TaskModule findModuleForTask(string taskName) {
            if (string.IsNullOrEmpty(taskName))
                return null;

            if (this.Modules==null)
                return null;

            foreach (TaskModule moduleItem in this.Modules) {
                if (moduleItem.isSupportedTask(taskName)) {
                    return moduleItem;
                }
            }
            return null;
        }


        public List<TaskInfo> getTaskInfos(string LangCode) {
            List<TaskInfo> result = new List<TaskInfo>();

            List<TaskInfo> one;

            foreach (TaskModule task in this.Modules) {
                // Each module is given the manager's current Infrastructure just before it is
                // asked for its task infos, replacing whatever it held.
                task.Infrastructure = Infrastructure;
                one = task.getTaskInfos(LangCode);
                result.AddRange(one);
            }
            return result;
        }
    }
}
