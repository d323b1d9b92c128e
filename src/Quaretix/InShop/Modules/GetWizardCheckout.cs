/*
 * Declares GetWizardCheckout, a server control on InShopBaseTagProvider. Its only addition is a
 * bindable Step string, marked ParseType.STRING, which stays null until set.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Quaretix.InShop.Modules
{ 
	[ToolboxData("<{0}:GetWizardCheckout runat=server />")]
	public class GetWizardCheckout : InShopBaseTagProvider
	{
        private string _Step;

		[ParsingType(ParseType.STRING)]
		[Bindable(true)]
		public string Step
		{
			get
			{
				return _Step;
			}
			set
			{
				_Step = value;
			}
		}
	}
}
