/*
 * Subclasses the ASP.NET Wizard and exposes a shop manager that is resolved once and then cached
 * in the control. All lifecycle, event-bubbling and view/control-state overrides pass straight
 * through to the base Wizard, so its step handling and state persistence are unchanged.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Kontrol, ktory zaobaluje Wizard ASP.NET s integraciou do Internet Shop. Wizard musi obsahovat  
	/// kolekciu kontain prvkov typu InshopWizardStep
	/// </summary>
	[ToolboxData("<{0}:InshopWizard runat=server></{0}:InshopWizard>")]
	public class InshopWizard: Wizard
	{
		private Quaretix.InShop.ShopManager.ShopManager _SM;
		/// <summary>
		/// Aktualny manager Shopu
		/// </summary>
		public Quaretix.InShop.ShopManager.ShopManager SM
		{
			get 
			{
				// Resolved on the first read only; later reads return the cached instance for this
				// control's lifetime.
				if(_SM==null)
				{
					_SM = Quaretix.InShop.ShopManager.ShopManager.GetFromCurrentHttpHandler();
					// When the current HTTP handler supplies no manager, a fresh one is created,
					// so SM never returns null.
					if(_SM==null) _SM = new Quaretix.InShop.ShopManager.ShopManager();
				}
				return _SM;
			}
		}
		#region OnBubbleEvent
		/// <summary>
		/// Bubbled events from steps are forwarded unchanged; the return value tells the parent
		/// whether the event was handled.
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs e)
		{
			return base.OnBubbleEvent (source, e);
		}
		#endregion
		#region OnInit
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}
		#endregion
		#region LoadState
		protected override void LoadControlState(object state)
		{
			base.LoadControlState(state);			
		}
		/// <summary>
		/// Saved state is exactly the base Wizard's, so it loads back through the base
		/// LoadControlState.
		/// </summary>
		protected override object SaveControlState()
		{
			return   base.SaveControlState ();
		}
		protected override void LoadViewState(object savedState)
		{
			base.LoadViewState(savedState);			
		}
		protected override object SaveViewState()
		{
			return   base.SaveViewState ();
		}
		#endregion
	}
}
