/*
 * Sub-collection tag whose items are produced by GetProductPrice and which takes a ProductID
 * string; page size and collection action are left to the base class.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;
namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:ProductAmountPrices runat=server></{0}:ProductAmountPrices>")]
    public class ProductAmountPrices : InshopBaseSubCollectionProvider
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
