namespace Quaretix.InShop.Modules
{
    [System.Web.UI.ToolboxData("<{0}:IsAnonymousUser runat=server />")]
    public class IsAnonymousUser : InShopBaseTagProvider
    {
    }

}
