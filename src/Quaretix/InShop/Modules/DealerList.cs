/*
 * A collection tag provider that, like CustomerList, uses the GetAccount tag for its items and
 * names no collection action. Restrictions is a stored string that defaults to empty.
 */
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:DealerList runat=server></{0}:DealerList>")]
    public class DealerList : InShopBaseCollectionTagProvider
    {
        private string _Restrictions = string.Empty;

        public override string CollectionItem { get { return "GetAccount"; } }

        public string Restrictions
        {
            get { return _Restrictions; }
            set
            {
                _Restrictions = value;
            }
        }
    
        public override string CollectionAction { get { return string.Empty; } }
    
    }

}
