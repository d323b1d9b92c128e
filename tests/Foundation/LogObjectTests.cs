using System.IO;
using Quaretix.InShop.Misc.Logging;
using Xunit;

namespace Tests.Foundation
{
    public class LogObjectTests
    {
        private static string NewDirectory()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        [Fact]
        public void WritesMessagesUpToTheMinimalPriorityIntoTheirLogFile()
        {
            string dir = NewDirectory();
            LogObject log = new LogObject(true, dir);
            log.MinimalMessagePriority = 3;
            log.WriteMessage(new MessageLogRequest(LogFileIdentifier.BusinessLayer, 2, 7, 5, "order failed", "no stock"));
            log.WriteMessage(new MessageLogRequest(LogFileIdentifier.BusinessLayer, 3, 0, 0, "at limit", null));
            log.WriteMessage(new MessageLogRequest(LogFileIdentifier.BusinessLayer, 4, 0, 0, "too detailed", null));
            log.FlushQueue();

            string text = File.ReadAllText(Path.Combine(dir, "BusinessLayer.log"));
            Assert.Contains("[2] order failed - no stock (user 5, shop 7)", text);
            Assert.Contains("[3] at limit", text);
            Assert.DoesNotContain("too detailed", text);
        }
    }
}
