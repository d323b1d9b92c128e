using System;
using System.Collections.Generic;
using System.Reflection;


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
	/// modul tasků
	/// </summary>
	public class TaskModule
	{
		private string _ModuleName;
		private string[] _SupportedTasks;
		private Assembly _assembly;
		/// <summary>
		/// Created once on first use and cached; if creation fails it stays null and is retried on
		/// each call.
		/// </summary>
		private ITaskModule _moduleObject = null;
		private TaskInfrastructure infrastructure;
		// konstruktor
		public TaskModule(string ModuleName, string[] tasks)
		{
			_ModuleName = ModuleName;
			_SupportedTasks = tasks;
		}
		public string ModuleName
		{
			get
			{
				return _ModuleName;
			}
		}
		/// <summary>
		/// Konfigurace core aplikace pro potřeby tasků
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
		/// Vrací pole tasků podporovaných tímto modulem
		/// </summary>
		public string[] SupportedTasks
		{
			get
			{
				return _SupportedTasks;
			}
		}
		/// <summary>
		/// Vrací sestavení, ze kterého je modul načítán
		/// </summary>
		public Assembly AssemblyInstance
		{
			get
			{
				return _assembly;
			}
			set
			{
				_assembly = value;
			}
		}
		/// <summary>
		/// Lokalizace popisu tasků
		/// </summary>
		/// <param name="LangCode">Language Code</param>
		/// <returns></returns>
		public List<TaskInfo> getTaskInfos(string LangCode)
		{
			// Falls back to bare TaskInfo entries built from the names when the module has no
			// ITaskModule type.
			ITaskModule iModule = getModuleObject();
			if( iModule != null)
				return iModule.getTasks(LangCode);
			else
			{
				if (_SupportedTasks != null)
				{
					List<TaskInfo> res = new List<TaskInfo>();
					foreach (String taskName in _SupportedTasks)
					{
						res.Add(new TaskInfo(taskName));
					}
					return res;
				}
			}
			// Only reached when there is no module object and no task list.
			return null;
		}
		//Vrací popis konkrétního tasku
		public TaskInfo getTaskInfo(string taskIdent, string LangCode)
		{
			List<TaskInfo> infos = getTaskInfos(LangCode);
			foreach (TaskInfo info in infos)
			{
				// getTaskInfos can return null, in which case this loop throws; matching ignores
				// case.
				if (info.TaskIdent.ToLower() == taskIdent.ToLower() )
					return info;
			}
			return null;
		}
		/// <summary>
		/// Určuje zda modul podporuje daný task (dle názvu)
		/// </summary>
		/// <param name="taskName">jméno tasku</param>
		/// <returns></returns>
		public bool isSupportedTask(string taskName)
		{
			// Comparison ignores case, so "refreshorders" matches "RefreshOrders".
			foreach (string tn in SupportedTasks)
			{
				if (tn.ToLower() == taskName.ToLower())
					return true;
			}
			return false;
		}
		/// <summary>
		/// Vrací textový popis daného pracovního úkolu
		/// </summary>
		/// <param name="task"></param>
		/// <returns></returns>
		public string getTaskDescription(TaskBase task)
		{
			// Returns an empty string, not null, when the module has no ITaskModule type.
			ITaskModule mod = getModuleObject();
			if (mod != null) {
				return mod.getTaskDescription(task);
			} else
				return String.Empty;
		}
		
		public string translateTaskAction(TaskBase task, string action)
		{
			ITaskModule mod = getModuleObject();
			if (mod != null)
			{
				return mod.translateTaskAction(task, action);
			}
			else
				return String.Empty;
		}
		
		public string translateTaskAction(string taskIdent, string action)
		{
			ITaskModule mod = getModuleObject();
			if (mod != null)
			{
				return mod.translateTaskAction(taskIdent, action);
			}
			else
				return String.Empty;
		}
		
		/// <summary>
		/// vrací instanci modulu tasků
		/// </summary>
		/// <returns></returns>
		public ITaskModule getModuleObject()
		{
			if (_moduleObject == null)
			{
				try
				{
					// Only public types are searched, unlike getTaskExecutor, which uses all
					// types.
					Type[] types = AssemblyInstance.GetExportedTypes();
					Type TaskModule = null;
					// The first matching type wins; a second ITaskModule type in the same DLL is
					// ignored.
					foreach (Type type in types) //najdeme prvni objekt s interface ITaskModul
					{
						if (type.GetInterface("Quaretix.InShop.Modules.Scheduler.ITaskModule") != null)
						{
							TaskModule = type;
							break;
						}
					}
					if (TaskModule != null)
					{
						object obj = AssemblyInstance.CreateInstance(TaskModule.FullName);
						ITaskModule iTaskInfo = obj as ITaskModule;
						_moduleObject = iTaskInfo;
					}
				}
				catch (Exception)
				{
				}
			}
		   // Init runs on every call, not only after creation, so each caller re-initialises the
		   // cached object with the current Infrastructure.
		   if(_moduleObject != null)
			   _moduleObject.Init(Infrastructure);
			return _moduleObject;
		}

		/// <summary>
		/// vrací Instanci daného tasku
		/// </summary>
		/// <param name="taskName"></param>
		/// <returns></returns>
		public ITask getTaskExecutor(string taskName)
		{
			Type[] types = AssemblyInstance.GetTypes();
			Type TaskModule = null;
			foreach (Type type in types) //najdeme prvni objekt s interface ITask
			{
				if (type.GetInterface("Quaretix.InShop.Modules.Scheduler.ITask") != null)
				{
					// For example, taskName "RefreshOrders" matches type "RefreshOrdersTask", and
					// "RefreshOrdersTask" matches itself only when the type name ends in "task".
					if ((type.Name.ToLower() == taskName.ToLower() + "task")||( type.Name.ToLower().IndexOf("task")==type.Name.Length-4 && type.Name.ToLower() ==taskName.ToLower()))
					{
						TaskModule = type;
						break;
					}
				}
			}
			if (TaskModule != null)
			{
				// Creates a new instance on each call; callers do not share task runners.
				object obj = AssemblyInstance.CreateInstance(TaskModule.FullName);
				return obj as ITask;
			}
			return null;
		}
	}
}
