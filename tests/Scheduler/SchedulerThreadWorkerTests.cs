/*
 * Builds the scheduler infrastructure on a database engine pointed at an unreachable server, calls
 * the worker's private runTask by reflection and checks through the OnLog event that the task is
 * reported as not started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Modules.Scheduler;
using Quaretix.InShop.Modules.Scheduler.Service;
using Xunit;

namespace Tests.Scheduler
{
    public class SchedulerThreadWorkerTests
    {
        // A due task runs only under its TaskLock row: where the lock cannot be taken (here the database
        // does not answer), the worker leaves the task to the service that holds it.
        [Fact]
        public void TaskIsNotRunWithoutItsLock()
        {
            // One fresh temp folder holds both the file log and the cache files.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            LogObject logObject = new LogObject(true, folder);
            // Every database call through this engine fails, so taking the task's TaskLock row
            // fails too.
            DBEngine dbEngine = new DBEngine(Tests.Foundation.DBEngineTests.UnreachableServer(), null, logObject, null);
            Hashtable config = new Hashtable();
            // BusinessCore needs the Designer's configuration folder, which is found relative to
            // the test output.
            config.Add("ConfigPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Programs", "Designer", "Config"));
            BusinessCore core = new BusinessCore(dbEngine, logObject, new CacheManager("CacheEmpty", "CacheInMemoryBase", folder), config);
            TaskInfrastructure infrastructure = new TaskInfrastructure(dbEngine, logObject, null, null, core, null, null, null, null, null);
            // The expected message starts with "Shop:", which matches the names given to this
            // warehouse.
            infrastructure.Warehouse = new WarehouseInfo(0, "127.0.0.1", "Shop", "Shop");

            ScheduledTask task = new ScheduledTask(null);
            task.Name = "Clear";
            task.TaskIdent = "ClearExchangeData";
            SchedulerThreadWorker worker = new SchedulerThreadWorker(infrastructure);
            List<string> log = new List<string>();
            worker.OnLog += (sender, e) => log.Add(e.Message);
            // runTask is private and is invoked by reflection; the assertions below rely on it
            // having logged everything by the time Invoke returns.
            typeof(SchedulerThreadWorker).GetMethod("runTask", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(worker, new object[] { task });

            // Exactly one line is expected: the refusal, with no start or finish messages.
            Assert.Single(log);
            Assert.StartsWith("Shop: Task Clear not started, its lock was not taken:", log[0]);
        }
    }
}
