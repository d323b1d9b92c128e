/*
 * Answers its tag by returning SM.ActualCollectionPageSize, the page size of the current
 * collection, as is; the tag parameters are not read.
 */
using System.Web;
using System.Web.UI;

using Quaretix.InShop.Misc;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:GetPageSize runat=server/>")]
	public class GetPageSize : InShopBaseTagProvider
	{
		#region [ protected override object DoProcessTag(string tagName, InShopModuleParametersTable parameters) ]
		protected override object DoProcessTag(string tagName, InShopModuleParametersTable parameters)
		{
			return SM.ActualCollectionPageSize;
		}
		#endregion
	}
}
