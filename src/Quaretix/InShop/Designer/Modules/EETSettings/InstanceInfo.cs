/*
 * Keeps the module's shared objects in static fields and switches its area between the settings
 * control and a list of all transfers when a tree item is selected. The InstanceInfo fields must
 * be set before any tree item is chosen, because the list is built from Instance, Infrastructure,
 * Invoker and ModuleInstance.
 */
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    class InstanceInfo
    {
        public static CZEETControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// One list per process, shared by every invoker instance.
        /// </summary>
        private static EetAllTransfersCodebook transfers;

        /// <summary>
        /// Tree item 7700002 lays the list of all transfers over the settings control; 7700001
        /// shows the settings again.
        /// </summary>
        public void ContentTreeNodeSelected(TreeItemInfo treeItemInfo)
        {
            if (treeItemInfo.ItemID == 7700002)
            {
                // A disposed list is replaced by a new one, so selecting the item again after the
                // list is closed still works.
                if (transfers == null || transfers.IsDisposed)
                {
                    transfers = new EetAllTransfersCodebook();
                    CodebookHelper.InstantiateCodebook(InstanceInfo.Instance, true, transfers, InstanceInfo.Infrastructure, InstanceInfo.Invoker,
                        new CodebookParameter("ModuleID", InstanceInfo.ModuleInstance.ModuleUniqueID));
                }
                transfers.Visible = true;
                transfers.BringToFront();
            }
            else if (transfers != null && !transfers.IsDisposed)
                transfers.Visible = false;
        }
    }
}
