/*
 * Three tag providers, GetUserName, GetNewUserName and GetNewPasswordRequestUrl, each declared
 * with toolbox markup and no members beyond the base class.
 */
namespace Quaretix.InShop.Modules
{
    [System.Web.UI.ToolboxData("<{0}:GetUserName runat=server />")]
    public class GetUserName : InShopBaseTagProvider
    {
    }

    [System.Web.UI.ToolboxData("<{0}:GetNewUserName runat=server />")]
    public class GetNewUserName : InShopBaseTagProvider
    {
    }

    [System.Web.UI.ToolboxData("<{0}:GetNewPasswordRequestUrl runat=server />")]
    public class GetNewPasswordRequestUrl : InShopBaseTagProvider
    {
    }

}
