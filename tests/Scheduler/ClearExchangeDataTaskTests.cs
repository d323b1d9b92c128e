/*
 * Loads the ExchangeTasks module assembly from the scheduler's build output, asks it for the
 * ClearExchangeData executor and runs that executor against a temporary connector folder under the
 * user's documents. Two files aged 6 and 4 days, checked against a 5-day limit, show that only the
 * older one is deleted.
 */
using System;
using System.IO;
using Quaretix.InShop.Modules.Scheduler;
using Xunit;

namespace Tests.Scheduler
{
    public class ClearExchangeDataTaskTests
    {
        // The scheduler takes the executor from Modules/ExchangeTasks.dll; the task clears the connectors'
        // log folders under Documents\InShop4\Datové konektory (Str1 connector, Num1 days, Num2 0: files only).
        // Its paths are written with '\', as the tests run under MONO_IOMAP=all.
        [Fact]
        public void ClearingRemovesOnlyFilesOlderThanTheLimit()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // The name of the test bin folder's parent is the build configuration, so the module
            // comes from the scheduler's bin folder built with that same configuration.
            string configuration = new DirectoryInfo(baseDir).Parent.Name;
            string modules = Path.GetFullPath(Path.Combine(baseDir, "..", "..", "..", "..", "Programs", "Scheduler", "bin", configuration, "Modules"));
            TaskModule module = new TaskModule("ExchangeTasks", new string[] { "ClearExchangeData" });
            // The assembly is handed to TaskModule directly instead of through the modules
            // manager; getTaskExecutor then finds the executor by task name.
            module.AssemblyInstance = System.Reflection.Assembly.LoadFrom(Path.Combine(modules, "ExchangeTasks.dll"));
            ITask executor = module.getTaskExecutor("ClearExchangeData");

            string inshop = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "InShop4");
            // Cleanup removes the whole InShop4 folder only if this test created it, and otherwise
            // removes only its own connector folder.
            bool createdRoot = !Directory.Exists(inshop);
            // The GUID suffix keeps the connector folder unique, so existing connectors stay
            // untouched.
            string connector = "TestConnector" + Guid.NewGuid().ToString("N");
            string connectorRoot = Path.Combine(inshop, "Datové konektory", connector);
            string targetFiles = Path.Combine(connectorRoot, "Logovací služba", "export", "TargetFiles");
            Directory.CreateDirectory(targetFiles);
            try
            {
                string oldFile = Path.Combine(targetFiles, "old.xml");
                string newFile = Path.Combine(targetFiles, "new.xml");
                File.WriteAllText(oldFile, "old");
                File.WriteAllText(newFile, "new");
                File.SetLastWriteTime(oldFile, DateTime.Now.AddDays(-6));
                File.SetLastWriteTime(newFile, DateTime.Now.AddDays(-4));

                // With no core passed in, the TaskBase only carries the parameters that the
                // executor reads.
                TaskBase task = new TaskBase(null);
                task.Str1 = connector;
                // The limit is 5 days: the 6-day-old file is past it and the 4-day-old file is
                // not.
                task.Num1 = 5;
                task.Num2 = 0;
                Assert.True(executor.Init(null));
                Assert.Equal(TaskRunResultEnum.Success, executor.Run("ClearExchangeData", task));

                Assert.False(File.Exists(oldFile));
                Assert.True(File.Exists(newFile));
                // The message counts the deleted files and the directories they were found in.
                Assert.Equal("Deleted 1 files in 1 directories", executor.Message);
            }
            finally
            {
                Directory.Delete(createdRoot ? inshop : connectorRoot, true);
            }
        }
    }
}
