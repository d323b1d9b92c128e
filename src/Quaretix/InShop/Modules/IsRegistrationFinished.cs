namespace Quaretix.InShop.Modules
{
    [System.Web.UI.ToolboxData("<{0}:IsRegistrationFinished runat=server />")]
    public class IsRegistrationFinished : InShopBaseTagProvider
    {
    }
}
