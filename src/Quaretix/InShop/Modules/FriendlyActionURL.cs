/*
 * Declares FriendlyActionURL, a server control whose only additions to InShopBaseTagProvider are
 * two string properties, nativeURL and absoluteURL. Each is backed by a field that starts as an
 * empty string, not null.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:FriendlyActionURL runat=server />")]
    public class FriendlyActionURL : InShopBaseTagProvider {
        private string _nativeURL = string.Empty;
        private string _absoluteURL = string.Empty;

        public string nativeURL {
            get {
                return _nativeURL;
            }
            set {
                _nativeURL = value;
            }
        }

        public string absoluteURL {
            get {
                return _absoluteURL;
            }
            set {
                _absoluteURL = value;
            }
        }
    }
}
