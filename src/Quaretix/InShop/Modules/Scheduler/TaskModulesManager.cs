using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;


using Quaretix.InShop.Modules.Scheduler;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
	/// <summary>
	/// Manager tasků a balíčků
	/// - singleton
	/// </summary>
    public class TaskModulesManager
    {
        /// <summary>
        /// Lazily created by Instance and cleared by Dispose; the check-then-create in Instance has
        /// no lock, so two threads may each build and load modules.
        /// </summary>
        private static TaskModulesManager _instance = null;
        /// <summary>
        /// Static, so every manager instance shares one list; null until Instance first runs and
        /// again after Dispose.
        /// </summary>
        private static List<TaskModule> _Modules = null;
        //global tasks info 

        private TaskInfrastructure infrastructure;
        private TaskModulesManager()
        {

        }

        /// <summary>
        /// Builds the module list: the core module first with a fixed task list, then every other
        /// DLL in the modules folder that exposes ITask types.
        /// </summary>
        private static void initModules()
        {
            _Modules = new List<TaskModule>();
            //core tasks


            //get all modules from Modules folder
            string ModulesPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), @"..\Modules");

            // Skipped in the folder scan below so the core module is loaded only once and keeps
            // its fixed task list.
            string coreModuleName = "ExchangeTasks";
            // The core task names are fixed here rather than read by reflection; a new core task
            // must be added to this array or findModuleForTask will not find it.
            TaskModule exModule = new TaskModule(coreModuleName, new string[] { "RefreshOrders", "UpdateCatalogue", "MoneyS5Exchange", "MoneySxExchange", "MoneyExchange", "PohodaExchange", "UniversalXMLExchange", "ClearExchangeData", "ESReport", "GenerateAvailabilityFeed", "Test" });
            exModule.AssemblyInstance = Assembly.LoadFrom(Path.Combine(ModulesPath, "ExchangeTasks.dll"));
            _Modules.Add(exModule);

            string[] Modules = Directory.GetFiles(ModulesPath, "*.dll");
            foreach (string modulePath in Modules)
            {
                if (Path.GetFileNameWithoutExtension(modulePath) == coreModuleName)
                {
                    continue;//core module je zpracován výše
                }

                // A DLL that fails to load or whose types fail to resolve is skipped and the scan
                // continues with the next one.
                Assembly modDLL;
                Type[] types;
                try
                {
                    modDLL = Assembly.LoadFrom(modulePath);
                    types = modDLL.GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }

                List<string> taskList = new List<string>();
                foreach (Type type in types)
                {
                    // Matched by full interface name so types from any loaded copy of the
                    // interface still qualify; only classes getTaskExecutor can create are tasks.
                    if (type.IsClass && !type.IsAbstract && type.GetInterface("Quaretix.InShop.Modules.Scheduler.ITask") != null)
                    {
                        // Only the type name is stored; the type itself is looked up again in
                        // getTaskExecutor.
                        taskList.Add(type.Name);// je vhodnější vracet jen názvy tasků, typ/dll se může zjistovat jen dle potřeby, viz. níže
                    }
                }
                // DLLs without any ITask type are not registered as modules.
                if ( taskList.Count > 0)
                {
                    TaskModule tModule = new TaskModule(Path.GetFileNameWithoutExtension(modulePath), taskList.ToArray());
                    tModule.AssemblyInstance = modDLL;
                    _Modules.Add(tModule);
                }
            }
        }

        /// <summary>
        /// vrací a inicializuje instanci nového manažera tasků
        /// </summary>
        public static TaskModulesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    TaskModulesManager manager = new TaskModulesManager();
                    // Runs before _instance is set, so an exception here leaves _instance null and
                    // the next call loads the modules again.
                    initModules(); //načte pluginy, pokud nebudou třeba lze načítat a vracet načtené postupně...
                    _instance = manager;
                }
                return _instance;
            }
        }

        /// <summary>
        /// uvolní zdroje manažeru (selfrefernce)
        /// </summary>
        public static void Dispose()
        {
            // Instance will rebuild and reload all modules on its next call.
            _instance = null;
            _Modules = null;
        }

        /// <summary>
        /// infrastruktura core aplikace pro tasky
        /// </summary>
        public TaskInfrastructure Infrastructure
        {
            get
            {
                return infrastructure;
            }
            set
            {
                infrastructure = value;
            }
        }
        
        /// <summary>
        /// seznam balíčků tasků
        /// </summary>
        public List<TaskModule> Modules
        {
            get
            {
                return _Modules;
            }
        }
        /// <param name="taskName">název tasku</param>
        public TaskModule findModuleForTask(string taskName)
        {
            // Returns the first module whose task list contains the name, case-insensitively; the
            // core module is checked first.
            if (String.IsNullOrEmpty(taskName))
                return null;
            if (Modules == null)
                return null;
            foreach (TaskModule module in Modules)
            {
                if (module.isSupportedTask(taskName))
                {
                    return module;
                }
            }
            return null;
        }

        /// <summary>
        /// Pushes the current Infrastructure into every module before asking it for descriptions,
        /// so set Infrastructure first.
        /// </summary>
        public List<TaskInfo> getTaskInfos(string LangCode)
        {
            List<TaskInfo> res = new List<TaskInfo>();
            
            // Modules is null after Dispose, which makes this throw.
            foreach (TaskModule module in Modules)
            {
                module.Infrastructure = Infrastructure;
                List<TaskInfo> orList = module.getTaskInfos(LangCode);
                // A module returning null makes AddRange throw.
                res.AddRange(orList);
            }
            return res;
        }
    }
}
