using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Kolekce logů běhu úlohy.
    /// </summary>
    public class ScheduledTaskRunLogCollection : ScheduledTaskLogCollection
    {

        // kostruktor pro lazy loading
        public ScheduledTaskRunLogCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        {
        }

        // konstruktor pro cache
        public ScheduledTaskRunLogCollection(ScheduledTaskRunLogCollection parentCollection)
            : base(parentCollection)
        {
        }
    }
}
