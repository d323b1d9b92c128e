/*
 * A tag provider declared with toolbox markup and nothing beyond its base class.
 */
namespace Quaretix.InShop.Modules
{
    [System.Web.UI.ToolboxData("<{0}:GetSubject runat=server />")]
    public class GetSubject : InShopBaseTagProvider
    {
    }


}
