/*
 * Contract for an item whose properties are read and written by integer provider-attribute id,
 * with every value passed as a string.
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
    public interface IAuctionEditedItem
    {
        string GetPropertyValue(int IDProviderAttribute); 
        void SetPropertyValue(int IDProviderAttribute, string value); 
    }
}
