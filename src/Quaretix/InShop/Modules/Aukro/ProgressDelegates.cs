/*
 * Four delegate types with no return value, taking a string and maximum, one integer, or nothing.
 */
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Quaretix.InShop.Modules.Aukro;

namespace Quaretix.InShop.Modules.Aukro {
    public delegate void delegSet (string s, int max);
    public delegate void delegSetStep (int i);
    public delegate void delegStep ();
    public delegate void delegEnd ();
}
