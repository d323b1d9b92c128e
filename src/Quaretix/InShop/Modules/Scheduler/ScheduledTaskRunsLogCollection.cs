using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Kolekce logů běhů úlohy.
    /// </summary>
    public class ScheduledTaskRunsLogCollection : ScheduledTaskLogCollection
    {

        // kostruktor pro lazy loading
        public ScheduledTaskRunsLogCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        {
        }

    }
}
