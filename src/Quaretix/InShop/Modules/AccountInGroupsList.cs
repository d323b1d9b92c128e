/*
 * A collection tag provider whose items come from the GetAccountGroup tag and which names no
 * collection action. GroupTypes is a plain string, stored as given.
 */
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:AccountInGroupsList runat=server></{0}:AccountInGroupsList>")]
    public class AccountInGroupsList : InShopBaseCollectionTagProvider
    {
        private string _groupTypes;

        public override string CollectionItem { get { return "GetAccountGroup"; } }

        public string GroupTypes
        {
            get { return _groupTypes; }
            set
            {
                _groupTypes = value;
            }
        }

        public override string CollectionAction { get { return string.Empty; } }
    }

}
