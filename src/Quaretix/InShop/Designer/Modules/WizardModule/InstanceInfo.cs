
/*
 * Keeps static shared references for the wizard module and builds its configuration section name
 * as "Modules." followed by the module's ModuleName.
 */
namespace Quaretix.InShop.Designer.Modules.WizardModule
{
	class InstanceInfo
	{

		public static System.Windows.Forms.UserControl Instance;
		public static InterModuleMethodInvoker Invoker;
		public static DesignerInfrastructure Infrastructure;
		public static IDesignerModule ModuleInstance;


        public static string GetSQLConfigModuleSectionName()
        {
            return string.Format("Modules.{0}", ModuleInstance.ModuleName);
        }

	}
}
