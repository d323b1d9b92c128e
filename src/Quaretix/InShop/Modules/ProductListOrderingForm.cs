/*
 * A form for ordering a product list whose action and hidden fields come from the shop manager at
 * render time. RenderAttributes asks GetOrderingFormData for the action and a name-value
 * dictionary before the attributes are written. RenderChildren then turns each dictionary entry
 * into a hidden input placed ahead of the existing children. This relies on RenderAttributes
 * running first, since parameters stays null until then. The nested Hidden input returns its plain
 * ID as UniqueID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Resources;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:ProductListOrderingForm runat=server></{0}:ProductListOrderingForm>")]
    [Designer(typeof(System.Web.UI.Design.ContainerControlDesigner))]
    [ToolboxItem(typeof(System.Web.UI.Design.WebControlToolboxItem))]
	public class ProductListOrderingForm : Form
	{
        private ShopManager.ShopManager _SM;
        public ShopManager.ShopManager SM
        {
            get
            {
                if (_SM == null)
                {
                    _SM = Quaretix.InShop.ShopManager.ShopManager.GetFromCurrentHttpHandler();
                    if (_SM == null) _SM = new Quaretix.InShop.ShopManager.ShopManager();
                }

                return _SM;
            }
        }

        private Dictionary<string, string> parameters = null;

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
        }

        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            
            // Sets the form action and fills parameters through the out argument. If this has not
            // run, RenderChildren adds no hidden fields.
            Action = SM.GetOrderingFormData(true, out parameters);
            base.RenderAttributes(writer);
        }

        protected override void RenderChildren(HtmlTextWriter writer)
        {
            if (parameters != null)
            {
                Hidden hh;
                foreach (string k in parameters.Keys)
                {
                    hh = new Hidden();
                    // ID, name and UniqueID all equal the key, so the posted field name is the key
                    // itself.
                    hh.ID = k;
                    hh.Name = k;
                    hh.Value = parameters[k];
                    // AddAt(0) puts each field first, so the fields end up ahead of the form's own
                    // children in reverse order of enumeration.
                    this.Controls.AddAt(0, hh);
                }
            }
            base.RenderChildren(writer);
        }

        private class Hidden : HtmlInputHidden
        {
            public override string UniqueID
            {
                get
                {
                    return ID;
                }
            }
        }
    }
}
