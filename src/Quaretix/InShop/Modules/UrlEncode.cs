/*
 * Declares UrlEncode, a server control on InShopBaseTagProvider whose Render and
 * CreateChildControls overrides only call the base. Its toolbox tag is named GetUrlEncode.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;



namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:GetUrlEncode  runat=server />")]
    public class UrlEncode : InShopBaseTagProvider {

        protected override void Render (HtmlTextWriter output) {base.Render(output);}
        protected override void CreateChildControls() { base.CreateChildControls(); }
    }
}
