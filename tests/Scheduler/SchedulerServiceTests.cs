/*
 * Starts SchedulerService in-process with debugrun=1, then uses a .NET Remoting TCP proxy to check
 * that the object the Designer talks to is published and that the service log records the remoting
 * port.
 */
using System;
using System.IO;
using Quaretix.InShop.Designer.Modules.Scheduler;
using Quaretix.InShop.Modules.Scheduler;
using Quaretix.InShop.Modules.Scheduler.Service;
using Xunit;

namespace Tests.Scheduler
{
    public class SchedulerServiceTests
    {
        /// <summary>
        /// Repository root, four levels above the test output folder.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        // The service as debugrun=1 starts it: it publishes its remoting object from
        // SchedulerService.config, and the Designer's client reaches it on 127.0.0.1:2233.
        [Fact]
        public void ServicePublishesTheRemotingObjectTheDesignerUses()
        {
            // The service reads its remoting setup from a config file beside the running assembly,
            // so the scheduler's own config is copied there first, replacing any earlier copy.
            File.Copy(Path.Combine(Root, "Programs", "Scheduler", "SchedulerService.config"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SchedulerService.config"), true);
            using (SchedulerService service = new SchedulerService(new string[] { "debugrun=1" }))
            {
                // Activator.GetObject only builds a proxy, and nothing is contacted until the
                // first call, so DownloadAllPages is what proves the object can be reached.
                ISchedulerServiceServer server = (ISchedulerServiceServer)Activator.GetObject(typeof(ISchedulerServiceServer),
                    "tcp://127.0.0.1:2233/InshopSchedulerService.rem");
                // No pages exist in this setup, so the result is expected to be empty.
                Assert.Empty(server.DownloadAllPages());
                string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InshopSchedulerService.log"));
                Assert.Contains("Remoting initialized on port 2233", log);
            }
        }
    }
}
