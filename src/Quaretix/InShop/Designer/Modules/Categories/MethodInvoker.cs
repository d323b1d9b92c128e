/*
 * Handles the categories module's menu and dock panel events, which currently do nothing, and its
 * language and refresh calls. Those calls go through the shared InstanceInfo.Instance to reload
 * the category tree and, on a full refresh, the codebook grid.
 */
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.BusinessLayer;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Controls;

namespace Quaretix.InShop.Designer.Modules.Categories
{
    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// Menu clicks and the dock panel events below are accepted but ignored.
        /// </summary>
        public void OnMenuItemClick(MenuItemInfo menuItemInfo)
        {

        }

        public void OnDockPanelShow(Quaretix.InShop.Controls.DockPanelInfo dpi)
        {
        }

        public void OnDockPanelHide(Quaretix.InShop.Controls.DockPanelInfo dpi)
        {
        }

        public void OnDockPanelClosed(Quaretix.InShop.Controls.DockPanelInfo dpi)
        {
        }

        public void OnDockPanelReopened(Quaretix.InShop.Controls.DockPanelInfo dpi)
        {
        }

        public void OnDockPanelPinnedUp(Quaretix.InShop.Controls.DockPanelInfo dpi)
        {
        }

        /// <summary>
        /// Change language of categories module
        /// </summary>
        public void ActiveLanguageChanged(Language language)
        {
            // There is no null check here, unlike Refresh, so InstanceInfo.Instance must already
            // exist.
            InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView.RefreshTree(true);
        }

        public void Refresh()
        {        
            // The guard makes Refresh a no-op before the instance exists.
            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.CategoriesCodebook.RefreshGrid();
                InstanceInfo.Instance.CategoryTreeViewControl.RefreshTree(true);
            }
        }

        public void RefreshCategoryTree()
        {
            // Like ActiveLanguageChanged, this assumes InstanceInfo.Instance is set.
            InstanceInfo.Instance.CategoryTreeViewControl.RefreshTree(true);
        }

        public ICategorySelector GetCategorySelect()
        {
            // Each call returns a fresh selector, so callers never share one.
            return new CategorySelect();
        }

    }
}
