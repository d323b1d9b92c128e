/*
 * Declares ShopUrl, a server control on InShopBaseTagProvider. Its only addition is a withProtocol
 * string, which stays null unless set.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:ShopUrl runat=server />")]
    public class ShopUrl :  InShopBaseTagProvider {       

        private String _withProtocol;
        public String withProtocol{get{return _withProtocol;}set{_withProtocol=value;}}
    }
}
