/*
 * A web server control whose only own state is a username string, stored and returned unchanged.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// The designer replaces {0} with the page's tag prefix when it inserts this control.
    /// </summary>
    [ToolboxData("<{0}:LoginExists runat=server />")]
    public class LoginExists : InShopBaseTagProvider
    {
        private string username;

        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }
    }
}
