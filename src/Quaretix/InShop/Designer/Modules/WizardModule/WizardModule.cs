using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.WizardModule
{
    /// <summary>
    /// The wizard module: it holds the wizard host (DefaultWizard), which other modules open, and
    /// the data protection wizard, which it opens itself; it has no agenda, menu or toolbar of its own.
    /// </summary>
    public class WizardModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            get { return new Guid("{581EE03C-7EA9-45AA-98BB-AF29FAE37CCF}"); }
        }

        /// <summary>
        /// The config sections of the module are "Modules.WizardModule.*".
        /// </summary>
        public string ModuleName
        {
            get { return "WizardModule"; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.Static; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.Default; }
        }

        public UserControl ClientInstance
        {
            get { return null; }
        }

        public bool CanDispose
        {
            get { return false; }
        }

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            return false;
        }

        public bool Show(ScrollableControl clientArea)
        {
            return false;
        }

        public bool DisposingInstance()
        {
            return true;
        }

        /// <summary>
        /// StartupAgendaShown: the navigator's broadcast once the start agenda is shown; the data
        /// protection wizard opens then until it is finished.
        /// </summary>
        public object InvokeMethod(string methodName, params object[] parameters)
        {
            if (methodName == "StartupAgendaShown")
            {
                DataProtection.DataProtectionWizard.ShowWhenNotFinished();
                return null;
            }
            throw new MissingMethodException(GetType().FullName, methodName);
        }
    }

    /// <summary>
    /// Keys of the wizard texts other modules read.
    /// </summary>
    public static class Strings
    {
        public const string FINISH = "DefaultWizard.btnFinish";
    }
}
