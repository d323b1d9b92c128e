/*
 * A collection tag provider that uses the GetAccount tag for each item and names no collection
 * action. IsDealer is a stored string that defaults to empty.
 */
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:CustomerList runat=server></{0}:CustomerList>")]
    public class CustomerList : InShopBaseCollectionTagProvider
    {
        private string _IsDealer = string.Empty;

        public override string CollectionItem { get { return "GetAccount"; } }

        public string IsDealer
        {
            get { return _IsDealer; }
            set
            {
                _IsDealer = value;
            }
        }

        public override string CollectionAction { get { return string.Empty; } }
    }
}
