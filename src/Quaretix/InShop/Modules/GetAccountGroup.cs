/*
 * A tag provider declared with toolbox markup and no members beyond its base.
 */
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:GetAccountGroup runat=server />")]
    public class GetAccountGroup : InShopBaseTagProvider
    {
    }}
