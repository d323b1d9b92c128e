/*
 * Extends the HTML textarea with template-set Name and DefaultText values and a lazily obtained
 * shop manager. UniqueID returns the plain ID. Both OnLoad and Render call EnsureChildControls
 * before they continue. TextArea builds on this class and uses SM, Name and DefaultText to restore
 * and persist the value.
 */
using System;
using System.Security.Permissions;
using System.ComponentModel;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;



namespace Quaretix.InShop.Modules
{
    using ShopManager = Quaretix.InShop.ShopManager.ShopManager;
	public class BasicTextArea : HtmlTextArea
	{
        #region Properties
        private ShopManager _SM;

        public ShopManager SM
        {
            get
            {
                // Resolved on first use: the manager attached to the current HTTP handler, or else
                // a new one. It is then cached for the control's lifetime.
                if (_SM == null)
                {
                    _SM = ShopManager.GetFromCurrentHttpHandler();
                    if (_SM == null) _SM = new ShopManager();
                }
                return _SM;
            }

        }

        // kvuli UniqueID, hack pro prebijeni core,UniqueID v inshop rozhrani ani neni
        public override string UniqueID { get { return ID; } }

        private string _defaultText;

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        [ParsingType(ParseType.names)]
        public string DefaultText
        {
            set { _defaultText = value; }
            get { return _defaultText; }
        }

        private string _name = "";

        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.names)]
        [DefaultValue("")]
        public override string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // EnsureChildControls creates children only once, so this second call does nothing
            // when OnLoad already ran.
            EnsureChildControls();
            base.Render(writer);
        }
        
	}
}
