/*
 * Property list that adds a ValueOrdering string to everything inherited from PropertiesList,
 * including the GetProperty item and the 100-item default page.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:SelectablePropertiesList runat=server></{0}:SelectablePropertiesList>")]
    public class SelectablePropertiesList : PropertiesList
    {        
        private string _ValueOrdering;
        public string ValueOrdering
        {
            get { return _ValueOrdering; }
            set { _ValueOrdering = value; }
        }
    }
}
