/*
 * Connects the XML feeds settings to the designer host through the module interface, with no menus
 * or tool bars of its own. All state lives in the static members of InstanceInfo.
 * InitInfrastructure stores the infrastructure, the invoker and the module instance there.
 * CreatingInstance creates the control, Show lays it out, and DisposingInstance saves the settings
 * and releases the control. InitInfrastructure must run before CreateTreeItems, which reads two of
 * those values, and CreatingInstance must run before Show, which dereferences the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{
    /// <summary>
    /// Designer module of the XML feeds settings (search engine product feeds).
    /// </summary>
    public class XMLFeeds : IDesignerModule
    {
        /// <summary>
        /// ID of this module's node in the designer tree; it is public so other code can refer to
        /// the node.
        /// </summary>
        public const int XmlFeedsTreeItemId = 900130;

        Guid IDesignerModule.ModuleUniqueID
        {
            // A new Guid on each call, but always with the same value, so the host sees one fixed
            // identity.
            get { return new Guid("{AAC633DB-71A2-494A-82EC-15476DA88A94}"); }
        }

        String IDesignerModule.ModuleName
        {
            // Taken from the runtime type, so a subclass would report its own name.
            get { return this.GetType().Name; }
        }

        DesignerModuleInstanceType IDesignerModule.InstanceType
        {
            get { return DesignerModuleInstanceType.InstanceUniversal; }
        }

        DesignerModuleLayoutType IDesignerModule.LayoutType
        {
            get { return DesignerModuleLayoutType.WithToolBars; }
        }

        UserControl IDesignerModule.ClientInstance
        {
            // Null until CreatingInstance has run, and again after DisposingInstance.
            get { return InstanceInfo.Instance; }
        }

        bool IDesignerModule.CanDispose
        {
            get { return true; }
        }

        void IDesignerModule.InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            // CreateTreeItems reads ModuleInstance and Infrastructure, so these must be set before
            // the tree is built.
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        void IDesignerModule.CreateMenuItems(MenuItems menuItems)
        {
        }

        void IDesignerModule.CreateTreeItems(TreeItems treeItems)
        {
            // Caption and tooltip come from the "XMLFeeds" section of the language manager; the
            // icon is the shared bitmap from Resources.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, XmlFeedsTreeItemId, 2000, 50020,
                InstanceInfo.Infrastructure.LanguageManager.GetString("XMLFeeds", "AgendTreeItem.Name"),
                InstanceInfo.Infrastructure.LanguageManager.GetString("XMLFeeds", "AgendTreeItem.ToolTip"), Properties.Resources.xml_feeds));
        }

        void IDesignerModule.CreateToolBars(ToolBars toolBars)
        {
        }

        bool IDesignerModule.CreatingInstance()
        {
            // An existing control is reused, so repeated calls keep a single instance.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        bool IDesignerModule.Show(ScrollableControl clientArea)
        {
            // Needs CreatingInstance first; with no control this line throws
            // NullReferenceException.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.BackColor = Color.FromName("Control");
            return true;
        }

        bool IDesignerModule.DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                // Settings are saved before Dispose, because the control can no longer be used
                // afterwards.
                InstanceInfo.Instance.SaveSettings(false);
                InstanceInfo.Instance.Dispose();
            }
            // Cleared in every case, so the next CreatingInstance builds a fresh control.
            InstanceInfo.Instance = null;
            return true;
        }

        object IDesignerModule.InvokeMethod(string methodName, params object[] parameters)
        {
            MethodInvoker invoker = new MethodInvoker();
            // A new invoker is made on each call, so nothing carries over between invocations.
            return invoker.InvokeMethod(methodName, parameters);
        }
    }
}
