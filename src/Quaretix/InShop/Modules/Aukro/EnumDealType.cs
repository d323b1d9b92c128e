/*
 * Deal kinds numbered from 1: win, delivery fill, canceled and payd.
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
    public enum EnumDealType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 of an unset EnumDealType matches no named
        /// member.
        /// </summary>
        WIN = 1,
        DELIVERYFILL = 2,
        CANCELED = 3,
        PAYD = 4
    }
}
