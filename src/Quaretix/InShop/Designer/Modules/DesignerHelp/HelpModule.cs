using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.DesignerHelp
{
    /// <summary>
    /// Opens a topic of the Designer's help (called by GUID with "ShowHelp" from the codebooks' info
    /// panels); it has no tree item or panel of its own.
    /// </summary>
    public class HelpModule : MethodsOnlyModule
    {
        public override Guid ModuleUniqueID { get { return new Guid("{88f9b369-720f-4483-ab45-06c92c4941aa}"); } }
        public override string ModuleName { get { return "Help"; } }

        protected override ModuleMethodInvoker CreateMethodInvoker()
        {
            return new MethodInvoker();
        }
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// The topic (e.g. "manual\cleneni.html") in the help the infrastructure's help provider
        /// names, as the controls' F1 help opens it.
        /// </summary>
        public void ShowHelp(string topic)
        {
            System.Windows.Forms.Help.ShowHelp(null, HelpModule.Infrastructure.HelpProvider.HelpNamespace, HelpNavigator.Topic, topic);
        }
    }
}
