using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
    public interface ITaskModule
    {
        /// <summary>
        /// Called with the task infrastructure before every use of the module.
        /// </summary>
        void Init(TaskInfrastructure infrastructure);



        /// <summary>
        /// Vrací seznam objektů popisující podporované úlohy modulem.
        /// </summary>
        /// <param name="LangCode">Jazyk, ve kterém jsou popisky</param>
        /// <returns></returns>
        List<TaskInfo> getTasks(string LangCode);

        /// <summary>
        /// Vrací popisek úlohy.
        /// </summary>
        /// <param name="task">úloha</param>
        /// <returns>popisek úlohy</returns>
        string getTaskDescription(TaskBase task);

        /// <summary>
        /// Zobrazí dialog s výsledkem běhu úlohy.
        /// </summary>
        /// <param name="task">Objekt naplánované úlohy</param>
        /// <param name="IDRunTask">ID objektu definující jeden výsledek běhu úlohy</param>
        /// <param name="ResultContext">Kontext výsledku běhu úlohy.</param>
        void ShowTaskRunResult(ScheduledTask task, int IDRunTask, string ResultContext);

        /// <summary>
        /// Zobrazí dialog, pokud je výsledkem úlohy wizard
        /// </summary>
        /// <param name="taskIdent">jméno úlohy</param>
        /// <remarks>
        /// Pro ostatní úlohy musí metoda vrátit false.
        /// </remarks>
        bool TaskIsPrepared(string taskIdent);

        /// <summary>
        /// Vrací lidský popis akce (stringová konstanta) v jazyce (Threadu.current.CurrentUICulture) podle kódu akce.
        /// V realizaci se konvertuje argument tasku na taskIdent a provede volání obecné metody této třídy.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="action">Kód akce.</param>
        /// <returns>Lidský popis akce (stringová konstanta) nebo prázdný řetěz při neznámém tasku nebo kódu akce.</returns>
        string translateTaskAction(TaskBase task, string action);

        /// <summary>
        /// Vrací lidský popis akce (stringová konstanta) v jazyce (Threadu.current.CurrentUICulture) podle kódu akce
        /// a názvu tasku.
        /// </summary>
        /// <param name="taskIdent">Jméno tasku.</param>
        /// <param name="action">Kód akce.</param>
        /// <returns>Lidský popis akce (stringová konstanta) nebo prázdný řetěz při neznámém tasku nebo kódu akce.</returns>
        string translateTaskAction(string taskIdent, string action);
    }
}
