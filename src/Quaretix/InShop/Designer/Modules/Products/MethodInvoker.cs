/*
 * Handlers for the Products module's menu clicks, dock panel show, hide, close, reopen and pin
 * events, and language changes, declared on a partial class derived from ModuleMethodInvoker.
 * Every body here is empty, so this part of the class does nothing on these events.
 */
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Controls;

namespace Quaretix.InShop.Designer.Modules.Products
{
    public partial class MethodInvoker : ModuleMethodInvoker
    {
        //-----------------------------------------
        //
        // akce na Menu (Methods)
        //
        //-----------------------------------------

        public void OnMenuItemClick(MenuItemInfo menuItemInfo)
        {
        }

        
        //-----------------------------------------
        //
        // akce na DockPanelConteinerInfo  (Methods)
        //
        //-----------------------------------------

        public void OnDockPanelShow(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelHide(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelClosed(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelReopened(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelPinnedUp(DockPanelInfo dpi)
        {
        }

        /// <summary>
        /// Receives the language that became active. The body is empty, so nothing in this part of
        /// the class reacts to the change.
        /// </summary>
        public void ActiveLanguageChanged(Language language)
        {
        }
    }
}
