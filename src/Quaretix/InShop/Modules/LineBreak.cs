/*
 * Produces a line break that depends on the page: an HTML <br /> when the page is a ShopBasePage
 * whose IsTextTemplate is false. Otherwise it is a CR LF pair, including when there is no page or
 * it is another page type.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Vkládá zalomení řádků
    /// </summary>
    [ToolboxData("<{0}:LineBreak runat=server />")]
    public class LineBreak : InShopBaseTagProvider, IPropertyListProvider
    {
        protected override object DoProcessTag(string tagName, InShopModuleParametersTable parameters)
        {
            bool isTextTemplate = true;

            if (this.Page != null && this.Page is Quaretix.InShop.ShopManager.ShopBasePage)
            {
                if ((this.Page as Quaretix.InShop.ShopManager.ShopBasePage).IsTextTemplate == false)
                    isTextTemplate = false;
            }

            return isTextTemplate ? "\r\n" : "<br />";
        }
    }
}
