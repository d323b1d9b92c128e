/*
 * Holds scheduler status values with no behaviour; IsModuleActivated is nullable, so it can also
 * hold an unset value besides true and false.
 */
using Quaretix.InShop.Modules.Scheduler;
using Quaretix.InShop.Designer.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    class SchedulerData
    {
        public bool? IsModuleActivated;
        public ServiceStatusEnum ServiceStatus;
        public ScheduledTask LastRunnedTask;
        public ScheduledTask NextPlannedTask;
        public ScheduledTaskRun LastErrRun;
        public TransferStatus LastDataExchangeResult;
    }
}
