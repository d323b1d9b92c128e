/*
 * Declares a tag that takes its paging, GetProperty rows and Kinds filter unchanged from
 * PropertiesList.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:ParametersListInCoupledProducts runat=server></{0}:ParametersList>")]
    public class ParametersListInCoupledProducts : PropertiesList
    {
    }
}
