using System.Web.UI;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Polozka seznamu podrizenych uctu.
	/// </summary>
	[ToolboxData("<{0}:GetSubAccount runat=server />")]
    public class GetSubAccount : InshopBaseCollectionItemProvider
	{
	}
}
