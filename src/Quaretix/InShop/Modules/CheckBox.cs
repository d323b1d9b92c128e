/*
 * A checkbox whose checked state survives across requests through the shop manager's view state.
 * OnInit loads it: a template Name becomes a static client ID, then the stored "<ID>_Checked"
 * value, or else DefaultChecked, sets Checked. On postback, OnLoad reads the posted data and saves
 * it back whenever it yields a state. Render adds a hidden marker so that an unchecked box can be
 * told apart from one that was never rendered.
 */
using System;
using System.Security.Permissions;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules
{
    using ShopManager = Quaretix.InShop.ShopManager.ShopManager;
    [ToolboxData("<{0}:CheckBox runat=server></{0}:CheckBox>")]
    public class CheckBox : BasicCheckBox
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
        #endregion

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Runs in OnInit so that ID and Checked are settled before OnLoad compares them with
            // the posted data.
            LoadProperties();
        }

        protected override void OnLoad(EventArgs e)
        {
            //nahrani postbackovych dat
            if (Page.IsPostBack && LoadPostedData()) SaveProperties();

            // event inshopu
            if (Action != string.Empty)
            {
                // Uses the same prefixing as BasicTextBox.Render and stores the result back into
                // ActionParams, but wires it to onclick rather than onchange.
                ActionParams = string.IsNullOrEmpty(ActionParams) ? "Action=" + this.Action : "Action=" + this.Action + ";" + ActionParams;
                this.Attributes.Add("onclick",this.Page.ClientScript.GetPostBackEventReference(this, ActionParams));
            }
  
            base.OnLoad(e);
        }

        #region Persistence Mechanism


        private void LoadProperties()
        {
            try
            {

                InShopModuleParametersTable parameters = SM.GetTagParams(this);

                if (!string.IsNullOrEmpty(Name))
                {
                    // Static client ID mode with ID set to Name keeps the rendered id equal to the
                    // template name. It also makes the view-state key built from ID stable across
                    // requests, instead of using the constructor's GUID.
                    ClientIDMode = System.Web.UI.ClientIDMode.Static;
                    ID = Name;
                }

                object b;
                // The stored state is used only when view state is enabled; otherwise
                // DefaultChecked is converted, so "true" checks the box. Any exception in this
                // block is swallowed, and Checked keeps whatever value it had when the exception
                // occurred.
                if (EnableViewState && SM.TryLoadViewState(ID + "_Checked", typeof(bool), out b))
                    Checked = (bool)b;
                else Checked = (bool)SM.ConvertToSystemType(DefaultChecked, typeof(bool));

            }
            catch
            {
            }

        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        
            // tady jde o to, ze chceme odchytit i posilani prazdneho checkboxu
            // coz v POST neexistuje
            writer.Write(string.Format("<input type=\"hidden\" name=\"hfch_{0}\" value=\"send\" />", Name));
        }

        private bool LoadPostedData()
        {
            // With view state disabled, nothing is read from the post and the method returns
            // false.
            if (EnableViewState)
            {
                object oo;

                // Any non-empty cached value for ID counts as checked, since browsers post a
                // checkbox only when it is checked.
                if ((oo = SM.LoadParamFromPageCache(ID)) != null)
                {
                    if (oo.ToString() != string.Empty)
                    {
                        Checked = true;
                        return true;
                    }
                }

                bool defBool = false;
                // The marker is present but no checked value was found, which means the box was
                // rendered and then posted unchecked.
                string markerValue = SM.Page.Request.Form["hfch_" + Name];
                defBool = !string.IsNullOrEmpty(markerValue);
                if (defBool)
                {
                    Checked = false;
                    return true;
                }
            else
                Checked = (bool)SM.ConvertToSystemType(DefaultChecked, typeof(bool));

            }
            // Only a posted checked or unchecked state returns true; otherwise nothing is saved to view state.
            return false;
        }


        private void SaveProperties()
        {
                // Uses the same "<ID>_Checked" key that LoadProperties reads on the next request.
                SM.SaveViewState(ID + "_Checked", Checked);
        }

        #endregion Persistence Mechanism

    }
}
