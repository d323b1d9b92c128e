/*
 * A templated wizard step that keeps its Title in its own field rather than in the base step. It
 * adds an Action string, and both values are marked for ProcessTag parsing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Quaretix.InShop;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:InshopWizardStep runat=server></{0}:InshopWizardStep>")]
	public class InshopWizardStep: TemplatedWizardStep
	{
		private string _Title ;
		[ParsingType(ParseType.ProcessTag)]
		[Bindable(true)]
		[Category("Data")]
		public override string Title 
		{
			// Reads and writes only _Title and never base.Title, so the base class does not see
			// the value set here.
			get {return _Title;}
			set {_Title= value;}
		}
		private string _Action;
		[ParsingType(ParseType.ProcessTag)]
		[Bindable(true)]
		[Category("Data")]
		public string Action 
		{
			get {return _Action;}
			set {_Action= value;}
		}
	}
}
