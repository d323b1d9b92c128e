/*
 * Declares GetFormValue, a server control on InShopBaseTagProvider that also implements
 * IPropertyListProvider. Its Render and CreateChildControls overrides only call the base.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:GetFormValue  runat=server />")]
    public class GetFormValue : InShopBaseTagProvider, IPropertyListProvider {

        protected override void Render (HtmlTextWriter output) {base.Render(output);}
        protected override void CreateChildControls() { base.CreateChildControls(); }
    }
}
