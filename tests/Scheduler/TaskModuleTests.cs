using Quaretix.InShop.Designer.Modules.BackupRestore.Tasks;
using Quaretix.InShop.Modules.Scheduler;
using Xunit;

namespace Tests.Scheduler
{
    public class TaskModuleTests
    {
        // The service asks the module holding a task name for its executor: "Backup" and
        // "BackupTask" both name the backup task in the library.
        [Fact]
        public void ModuleFindsTheTaskExecutorByName()
        {
            TaskModule module = new TaskModule("Backup", new string[] { "BackupTask" });
            module.AssemblyInstance = typeof(BackupTask).Assembly;

            Assert.True(module.isSupportedTask("backuptask"));
            Assert.IsType<BackupTask>(module.getTaskExecutor("Backup"));
            Assert.IsType<BackupTask>(module.getTaskExecutor("BackupTask"));
            Assert.Null(module.getTaskExecutor("NoSuch"));
        }
    }
}
