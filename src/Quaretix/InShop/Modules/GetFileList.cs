/*
 * Defines a collection tag provider holding settable Path and Filter strings, naming GetFile as
 * its collection item.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace Quaretix.InShop.Modules
{
    public class GetFileList : InShopBaseCollectionTagProvider
    {
        public string Path { get; set; }
        public string Filter { get; set; }
        /// <summary>
        /// Constant, independent of Path and Filter.
        /// </summary>
        public override string CollectionItem { get { return "GetFile"; } }
        public GetFileList()
        {
        }
    }
}
