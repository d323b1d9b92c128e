using System.ServiceProcess;

namespace Quaretix.InShop.Modules.Scheduler.Service
{
    /// <summary>
    /// Start of the scheduler service (InShopScheduler). Run as a service (mono-service), or with
    /// the switch debugrun=1 in the foreground, where the service's constructor runs the main loop.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServiceBase.Run(new SchedulerService(args));
        }
    }
}
