using System;
using System.Collections.Generic;
namespace Quaretix.InShop.Modules.Scheduler
{
	/// <summary>
	/// modul pro pluginy (task)
	/// </summary>
	public interface ITaskModule
	{
		/// <summary>
		/// inicializace
		/// </summary>
		/// <param name="infrastructure">konfigurace aplikace pro task</param>
		void Init(TaskInfrastructure infrastructure);
		/// <summary>
		/// Vrací popisy tasků
		/// </summary>
		/// <param name="LangCode"></param>
		/// <returns></returns>
		List<TaskInfo> getTasks(string LangCode);
		/// <summary>
		/// vrací popis tasku
		/// </summary>
		/// <param name="task">task</param>
		/// <returns></returns>
		string getTaskDescription(TaskBase task);

		/// <summary>
		/// Receives the ResultContext stored by ITask for a given run ID.
		/// </summary>
		void ShowTaskRunResult(ScheduledTask task, Int32 IDRunTask, string ResultContext);
		/// <summary>
		/// Je task připraven ke spuštění (nakonfigurován - webservice připojení...) 
		/// </summary>
		/// <param name="taskIdent"></param>
		/// <returns></returns>
		bool TaskIsPrepared(string taskIdent);
		/// <summary>
		/// Vrátí slovní info o akci, ktterá se provede
		/// </summary>
		/// <param name="task"></param>
		/// <param name="action"></param>
		/// <returns></returns>
		string translateTaskAction(TaskBase task, string action);
		/// <summary>
		/// Vrátí slovní info o akci, ktterá se provede
		/// </summary>
		/// <param name="taskIdent"></param>
		/// <param name="action"></param>
		/// <returns></returns>
		string translateTaskAction(string taskIdent, string action);


	}
}
