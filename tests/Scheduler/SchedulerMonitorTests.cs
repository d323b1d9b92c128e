using Quaretix.InShop.Modules.Scheduler.Monitor;
using Xunit;

namespace Tests.Scheduler
{
    public class SchedulerMonitorTests
    {
        // Mono has no Windows service manager: the helper ends by its own error (-3) instead of failing.
        [Fact]
        public void HelperAnswersItsErrorWithoutAServiceManager()
        {
            Assert.Equal(-3, Program.Main(new string[] { "start", "InShopScheduler" }));
        }
    }
}
