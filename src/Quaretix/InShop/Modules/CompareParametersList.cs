/*
 * Declares a list tag that takes all its behaviour from PropertiesList, including 100-row pages
 * and GetProperty rows.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:CompareParametersList runat=server></{0}:CompareParametersList>")]
    public class CompareParametersList : PropertiesList
    {
    }
}
