/*
 * A tag provider with toolbox markup and no members beyond its base class.
 */
namespace Quaretix.InShop.Modules
{
    [System.Web.UI.ToolboxData("<{0}:GetFirm runat=server />")]
    public class GetFirm : InShopBaseTagProvider
    {
    }

}
