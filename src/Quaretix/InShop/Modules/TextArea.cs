/*
 * A textarea whose value persists in the shop manager's view state under "<ID>_Value". OnInit sets
 * ID from Name and restores the stored value, or DefaultText if none is stored. On postback,
 * OnLoad takes the cached posted value and saves it only when it differs from the current one.
 */
using System;
using System.Security.Permissions;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using ShopManager = Quaretix.InShop.ShopManager.ShopManager;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:TextArea runat=server></{0}:TextArea>")]
	public class TextArea : BasicTextArea
	{
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            LoadProperties();
        }

        #region Persistence Mechanism
        protected virtual void LoadProperties()
        {
            try
            {
                InShopModuleParametersTable parameters = SM.GetTagParams(this);

                // Unlike CheckBox and TextBox, ClientIDMode is left as it is; only ID takes the
                // name, and ID keys the stored value.
                if (!string.IsNullOrEmpty(Name)) ID = Name;

                object b;
                // Either branch overwrites Value, so text set in markup is replaced by the stored
                // value, by DefaultText, or by an empty string. Any exception is swallowed.
                if (EnableViewState && SM.TryLoadViewState(ID + "_Value", typeof(string), out b))
                    Value = (string)b;
                else Value = !string.IsNullOrEmpty(DefaultText) ? DefaultText : string.Empty; // tady je to jinak, nez treba u file edit
            }
            catch
            {
            }

        }

        private bool LoadPostedData()
        {
            object oo;
            if ((oo = SM.LoadParamFromPageCache(ID)) != null)
            {
                string s = oo.ToString();
                // An unchanged post returns false, so nothing is saved for it.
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
            SM.SaveViewState(ID + "_Value", Value);
        }
        #endregion Persistence Mechanism

        protected override void OnLoad(EventArgs e)
        {
            //nahrani postbackovych dat
            if (Page.IsPostBack && LoadPostedData())
                SaveProperties();

            base.OnLoad(e);
        }
	}
}
