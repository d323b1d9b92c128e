/*
 * Delivery-way settings: free flag, first and next price as doubles, and packing count.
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
    public interface IAukroDeliveryWay
    {
        /// <summary>
        /// Enabled has only a getter, so implementers decide it while the other members stay
        /// settable.
        /// </summary>
        bool Enabled { get;}
        bool IsFree { get; set; }
        double FirstPrice { get; set; }
        double NextPrice { get; set; }
        int PackingCount { get; set; }
    }
}
