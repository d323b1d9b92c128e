/*
 * Checks PerformanceCounterProvider's counter arithmetic when enabled, and that a disabled
 * provider refuses updates and reads zero; counters are looked up by name, and an unknown name
 * makes an update return false.
 */
using Quaretix.InShop.Misc.Monitoring;
using Xunit;

namespace Tests.Foundation
{
    public class PerformanceCounterProviderTests
    {
        [Fact]
        public void EnabledProviderCountsIncrements()
        {
            // The second constructor argument switches counting on; the provider is disposed when
            // the block ends.
            using (PerformanceCounterProvider provider = new PerformanceCounterProvider("Test Shop", true))
            {
                string name = PerformanceCounterProvider.PC_DBENGINE_QUERIES_PER_PAGE_NAME;
                Assert.True(provider.SetCounterValue(name, 5));
                Assert.True(provider.IncrementCounter(name));
                Assert.True(provider.IncrementCounter(name, 3));
                // Set to 5, plus 1, plus 3, gives 9.
                Assert.Equal(9, provider.GetCounterValue(name));
                Assert.False(provider.IncrementCounter("NoSuchCounter"));
            }
        }

        [Fact]
        public void DisabledProviderCountsNothing()
        {
            using (PerformanceCounterProvider provider = new PerformanceCounterProvider("Test Shop", false))
            {
                // Updates are refused while disabled.
                Assert.False(provider.IncrementCounter(PerformanceCounterProvider.PC_DBENGINE_QUERIES_PER_PAGE_NAME));
                // Reads still work while disabled and give 0 instead of failing.
                Assert.Equal(0, provider.GetCounterValue(PerformanceCounterProvider.PC_DBENGINE_QUERIES_PER_PAGE_NAME));
            }
        }
    }
}
