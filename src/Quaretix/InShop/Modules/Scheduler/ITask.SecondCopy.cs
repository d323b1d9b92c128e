using System;
using System.ComponentModel;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
	public interface ITask
	{
		/// <summary>
		/// vrací zpracovanou zpráva nebo exception
		/// </summary>
		string Message { get; }
		/// <summary>
		/// Set by the task when a run fails; Message carries the processed text or the error.
		/// </summary>
		Exception LastException { get; }
		string LastPhase { get; set; }
		string ResultContext { get; set; }
		/// <summary>
		/// inicializuje task
		/// </summary>
		/// <param name="infrastructure"></param>
		/// <returns></returns>
		bool Init(TaskInfrastructure infrastructure);
		/// <summary>
		/// spustí task
		/// </summary>
		/// <param name="task"></param>
		/// <returns></returns>
		TaskRunResultEnum Run(string taskName, TaskBase task);
		/// <summary>
		/// spustí task
		/// </summary>
		/// <param name="task"></param>
		/// <returns></returns>
		TaskRunResultEnum Run(string taskName, TaskBase task, Int32 RunID, ScheduledTask scheduledTask);
		/// <summary>
		/// zastaví
		/// </summary>
		void Stop();
		/// <summary>
		/// událost při komunikaci s taskem, informace o postupu
		/// </summary>
		event EventHandler<ProgressChangedEventArgs> OnProgress;
	}

	/// <summary>
	/// Adds a Run overload that reports back through TaskRunInfo.
	/// </summary>
	public interface ITaskExtension : ITask
	{
		/// <summary>
		/// spustí task
		/// </summary>
		/// <param name="task"></param>
		/// <returns></returns>
		TaskRunResultEnum Run(string taskName, TaskBase task, Int32 RunID, ScheduledTask scheduledTask, TaskRunInfo taskRunInfo);
	}
}
