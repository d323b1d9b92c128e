/*
 * Static slots shared across the module: its control, inter-module invoker, infrastructure, module
 * instance and order download timestamps, plus fixed identifiers.
 */
using System;
using Quaretix.InShop.Designer.Modules.Orders;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
        public static DateTime LastOrdersDownloadStart;
        public static DateTime LastOrdersDownloadFinished;

        public static Guid SettingsModuleGuid = new Guid("{7EFB0106-BCE1-4b41-B918-4DE4D9D6FAA0}");

        public static int OrdersTreeItemID = 700100;

        /// <summary>
        /// Returns "Modules." followed by the module name; ModuleInstance must be assigned before
        /// this is called.
        /// </summary>
        public static string GetSQLConfigModuleSectionName()
        {
            return string.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
