/*
 * A text input whose value persists in the shop manager's view state under "<ID>_Value". OnInit
 * fixes a static client ID from Name and restores the stored value, falling back to DefaultText
 * only when no value is set. On postback, OnLoad saves a posted value that differs from the
 * current one. Placeholder reads and writes the placeholder attribute directly.
 */
using System;
using System.Security.Permissions;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace Quaretix.InShop.Modules
{
    using ShopManager = Quaretix.InShop.ShopManager.ShopManager;
    [ToolboxData("<{0}:TextBox runat=server></{0}:TextBox>")]
    public class TextBox : BasicTextBox
	{
        #region Properties

        ShopManager _SM;
        public ShopManager SM
        {
            get
            {
                if (_SM == null)
                {
                    _SM = ShopManager.GetFromCurrentHttpHandler();
                    if (_SM == null) _SM = new ShopManager();
                }

                return _SM;
            }
        }

        public string Placeholder
        {
            // Stored in the HTML attribute collection, so it is rendered as the placeholder
            // attribute.
            get { return GetAttribute("placeholder"); }
            set { SetAttribute("placeholder", value); }
        }

                #endregion Properties

        protected override void OnInit(EventArgs e)
        {

            base.OnInit(e);
            LoadProperties();
        }

        protected override void OnLoad(EventArgs e)
        {
            //nahrani postbackovych dat
            if (Page.IsPostBack && LoadPostedData()) SaveProperties();

            base.OnLoad(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

        protected virtual void LoadProperties()
        {
            try
            {
                InShopModuleParametersTable parameters = SM.GetTagParams(this);

                if (!string.IsNullOrEmpty(Name))
                {
                    ClientIDMode = System.Web.UI.ClientIDMode.Static;
                    ID = Name;
                }

                object b;
                // Unlike TextArea, a value already set in markup is kept when nothing is stored:
                // Value "abc" stays "abc", while an empty Value takes DefaultText. Any exception
                // is swallowed.
                if (EnableViewState && SM.TryLoadViewState(ID + "_Value", typeof(string), out b))
                    Value = (string)b;
                else if (string.IsNullOrEmpty(Value)) Value = !string.IsNullOrEmpty(DefaultText) ? DefaultText : string.Empty; // tady je to jinak, nez treba u file edit
            }
            catch
            {
            }
        }

        private bool LoadPostedData()
        {
            object oo;

            // With view state disabled, the post is ignored and false is returned, so the value is
            // neither updated nor saved.
            if (EnableViewState && (oo = SM.LoadParamFromPageCache(ID)) != null)
            {
                string s = oo.ToString();

                if (Value != s)
                {
                    Value = s;
                    return true;
                }
            }

            return false;
        }

        private void SaveProperties()
        {
                // Saved under the key that LoadProperties reads on the next request.
                SM.SaveViewState(ID + "_Value", Value);
        }
	}
}
