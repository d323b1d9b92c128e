using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Kolekce logů plánu úlohy.
    /// </summary>
    public class ScheduledTaskLogCollection : BasicCollection
    {

        // kostruktor pro lazy loading
        public ScheduledTaskLogCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        {
        }

        // konstruktor pro cache
        public ScheduledTaskLogCollection(ScheduledTaskLogCollection parentCollection)
            : base(parentCollection)
        {
        }
    }
}
