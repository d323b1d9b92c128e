/*
 * Defines a sub-collection tag that renders rows through GetProductPrice items, the same item type
 * ProductAmountPrices uses; its ProductID starts null and paging comes from the base.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;
namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:ProductPrices runat=server></{0}:ProductPrices>")]
    public class ProductPrices : InshopBaseSubCollectionProvider
    {
        private string _ProductID;
        public string ProductID
        {
            get { return _ProductID; }
            set { _ProductID = value; }
        }
        public override string CollectionItem
        {
            get { return "GetProductPrice"; }
        }
	}
}
