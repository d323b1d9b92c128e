/*
 * A case-insensitive tree lookup whose keys combine a name, a parent ID and a custom-name
 * preference, storing int values.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;

namespace Quaretix.InShop.Modules.FriendlyURL.Collections {
  internal class NumberedItemsLookupTable : CaseInsensitiveTreeBase<int> {
  }
}
