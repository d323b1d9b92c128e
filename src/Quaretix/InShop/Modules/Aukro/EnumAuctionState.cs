/*
 * Four auction states numbered 0 to 3, from preparing through waiting and published to finished.
 */
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Quaretix.InShop.Modules.Aukro;

namespace Quaretix.InShop.Modules.Aukro
{
    public enum EnumAuctionState
    {
        /// <summary>
        /// As the zero member, PREPARING is what an unassigned EnumAuctionState field holds by
        /// default.
        /// </summary>
        PREPARING = 0,
        WAITING = 1,
        PUBLISHED = 2,
        FINISHED = 3
    }
}
