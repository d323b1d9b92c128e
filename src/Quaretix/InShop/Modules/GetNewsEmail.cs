/*
 * Declares a toolbox-registered tag control with no members of its own, so all of its behavior
 * comes from InShopBaseTagProvider.
 */
using System.Web;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design.WebControls;
using System.Web.UI.HtmlControls;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:GetNewsEmail runat=server />")]
    public class GetNewsEmail : InShopBaseTagProvider
    {
    }
}
