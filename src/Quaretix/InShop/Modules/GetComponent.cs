/*
 * Declares the row item tag that ComponentsList and GetGroupComponents name as their
 * CollectionItem; its overrides only call the base.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:GetComponent runat=server />")]
	public class GetComponent : InshopBaseCollectionItemProvider
    {
		protected override void Render(HtmlTextWriter output)
		{
			base.Render(output);
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
		}

	}
}
