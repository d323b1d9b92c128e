/*
 * A server-side button that, once rendered, also writes a hidden input named Action carrying the
 * Action property, so a postback sends that value along with the button. HiddenAction holds that
 * fixed name. Button reaches the shop manager through SM, and asks it for its tag parameters
 * during OnLoad.
 */
namespace Quaretix.InShop.Modules
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using Quaretix.InShop.ShopManager;

	/// <summary>
	/// Hidden control for the value of Action, rendered by Button.
	/// </summary>
	public class HiddenAction : System.Web.UI.HtmlControls.HtmlInputHidden
	{
        /// <summary>
        /// Backing field for Name; the override keeps exactly the name assigned, which
        /// RenderControl sets to Action.
        /// </summary>
        private string _name;
		/// <summary>name</summary>
		public override string Name
		{
			get
			{
				return this._name;
			}

			set
			{
				this._name = value;
			}
		}
	}

	/// <summary>
	/// Image button tag
	/// </summary>
	public class ButtonImage : System.Web.UI.HtmlControls.HtmlInputImage
	{
	}
	/// <summary>
	/// buton pro invokovani udalosti na strance
	/// </summary>
    public class Button : System.Web.UI.WebControls.Button
    {
        private Quaretix.InShop.ShopManager.ShopManager _SM;
        // atributy
        private string _Action;
        public Quaretix.InShop.ShopManager.ShopManager SM
        {
            get
            {
                // Resolved once and cached: the manager tied to the current HTTP handler, or a
                // newly constructed one when that yields null.
                if (this._SM == null)
                {
                    this._SM = Quaretix.InShop.ShopManager.ShopManager.GetFromCurrentHttpHandler();
                    if (this._SM == null)
                        this._SM = new Quaretix.InShop.ShopManager.ShopManager();
                }
                return this._SM;
            }
        }
        /// Action
        [System.ComponentModel.Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.UniqueIdentifier)]
        public string Action
        {
            get{return _Action;}
            set{_Action = value;}
        }

        protected override void OnLoad(EventArgs e)
        {
            InShopModuleParametersTable parameters = SM.GetTagParams(this);
            base.OnLoad (e);
        }
  
        public override void RenderControl(System.Web.UI.HtmlTextWriter writer)
		{
			// The button markup comes first, and a fresh HiddenAction with the current Action
			// value is rendered straight after it.
			base.RenderControl (writer);		
			HiddenAction hctrl = new HiddenAction();
			hctrl.Name = "Action";
			hctrl.Value = Action;
			hctrl.RenderControl(writer);
		}

    }
}
