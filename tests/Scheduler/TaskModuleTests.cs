using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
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

        // The manager loads <exe dir>\..\Modules: an exe in a bin folder beside a copy of the scheduler's
        // Modules (ExchangeTasks.dll and the library) runs it in its own application domain as the service does;
        // the backup task's module is the library's task module object.
        [Fact]
        public void ManagerOffersOnlyTasksWithAnExecutor()
        {
            runInServiceDomain("ListOfferedTasks", null, domain =>
            {
                string[] offered = (string[])domain.GetData("offered");
                Assert.Contains("RefreshOrders", offered);
                Assert.Contains("ClearExchangeData", offered);
                Assert.Contains("BackupTask", offered);
                Assert.Empty((string[])domain.GetData("withoutExecutor"));
                Assert.Equal(typeof(BackupTaskModule).FullName, domain.GetData("backupModule"));
            });
        }

        // A library in Modules that is no .NET assembly (a native dependency DLL) is skipped: the
        // modules beside it are still offered.
        [Fact]
        public void ManagerSkipsALibraryThatIsNoAssembly()
        {
            runInServiceDomain("ListOfferedTasksOrError",
                modules => File.WriteAllBytes(Path.Combine(modules, "native.dll"), new byte[] { 0x4D, 0x5A, 0, 0, 1, 2, 3 }),
                domain =>
                {
                    Assert.Null(domain.GetData("error"));
                    Assert.Contains("BackupTask", (string[])domain.GetData("offered"));
                });
        }

        // Copies the scheduler's Modules beside a bin folder (addToModules may add files to the
        // copy), writes there an exe whose Main calls probeMethod, runs it in its own application
        // domain and hands that domain to check.
        static void runInServiceDomain(string probeMethod, Action<string> addToModules, Action<AppDomain> check)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string modules = Path.GetFullPath(Path.Combine(baseDir, "..", "..", "..", "..", "Programs", "Scheduler", "bin",
                new DirectoryInfo(baseDir).Parent.Name, "Modules"));
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "Modules"));
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            foreach (string dll in Directory.GetFiles(modules, "*.dll"))
                File.Copy(dll, Path.Combine(root, "Modules", Path.GetFileName(dll)));
            if (addToModules != null)
                addToModules(Path.Combine(root, "Modules"));
            AssemblyBuilder exe = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("probe"), AssemblyBuilderAccess.Save, Path.Combine(root, "bin"));
            TypeBuilder type = exe.DefineDynamicModule("probe", "probe.exe").DefineType("Probe", TypeAttributes.Public);
            MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Call, typeof(TaskModuleTests).GetMethod(probeMethod));
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            exe.SetEntryPoint(main);
            exe.Save("probe.exe");

            AppDomain domain = AppDomain.CreateDomain("service", null, new AppDomainSetup { ApplicationBase = baseDir });
            try
            {
                domain.ExecuteAssembly(Path.Combine(root, "bin", "probe.exe"));
                check(domain);
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(root, true);
            }
        }

        public static void ListOfferedTasksOrError()
        {
            try
            {
                ListOfferedTasks();
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("error", ex.GetType().Name + ": " + ex.Message);
            }
        }

        public static void ListOfferedTasks()
        {
            List<string> offered = new List<string>();
            List<string> withoutExecutor = new List<string>();
            foreach (TaskModule module in TaskModulesManager.Instance.Modules)
                foreach (string task in module.SupportedTasks)
                {
                    offered.Add(task);
                    if (TaskModulesManager.Instance.findModuleForTask(task).getTaskExecutor(task) == null)
                        withoutExecutor.Add(task);
                }
            AppDomain.CurrentDomain.SetData("offered", offered.ToArray());
            AppDomain.CurrentDomain.SetData("withoutExecutor", withoutExecutor.ToArray());
            AppDomain.CurrentDomain.SetData("backupModule", TaskModulesManager.Instance.findModuleForTask("BackupTask").getModuleObject().GetType().FullName);
        }
    }
}
