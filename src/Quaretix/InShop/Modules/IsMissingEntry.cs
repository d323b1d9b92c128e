/*
 * Declares four server controls: IsMissingEntry, IsNotValidEntry, RegistrationType and IPBlocked.
 * Each derives from InShopBaseTagProvider with no members of its own. The semicolons after their
 * bodies are empty declarations and have no effect.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:IsMissingEntry runat=server />")]
    public class IsMissingEntry : InShopBaseTagProvider { };



    [ToolboxData("<{0}:IsNotValidEntry runat=server />")]
    public class IsNotValidEntry : InShopBaseTagProvider { };



    [ToolboxData("<{0}:RegistrationType runat=server />")]
    public class RegistrationType : InShopBaseTagProvider { };



    [ToolboxData("<{0}:IPBlocked runat=server />")]
    public class IPBlocked : InShopBaseTagProvider { };
}
