/*
 * Declares ParamIsSearch, a server control that adds nothing to InShopBaseTagProvider.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:ParamIsSearch runat=server />")]
    public class ParamIsSearch : InShopBaseTagProvider {}
}
