/*
 * Declares GetUpdateTime, a server control that adds nothing to InShopBaseTagProvider.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:GetUpdateTime runat=server />")]
    public class GetUpdateTime : InShopBaseTagProvider {}
}
