using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Kolekce logů dokončených úloh.
    /// </summary>
    public class ScheduledTaskFinishedLogCollection : ScheduledTaskLogCollection
    {

        // kostruktor pro lazy loading
        public ScheduledTaskFinishedLogCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        {
        }

    }
}
