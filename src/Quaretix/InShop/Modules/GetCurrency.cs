/*
 * Declares GetCurrency, a server control that adds no members to InshopBaseCollectionItemProvider.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:GetCurrency runat=server />")]
    public class GetCurrency : InshopBaseCollectionItemProvider { }
}
