/*
 * Extends the property list with string settings for a product ID, an only-main switch,
 * restriction values and a restriction operator. It stores these values without interpreting them.
 * It inherits the GetProperty item and the default page size of 100 from PropertiesList.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:ParametersList runat=server></{0}:ParametersList>")]
    public class ParametersList : PropertiesList
    {
        private string _ProductID;
        public string ProductID
        {
            get { return _ProductID; }
            set { _ProductID = value; }
        }


        /// <summary>
        /// The backing field is public, so it can be set directly as well as through OnlyMain.
        /// </summary>
        public string _onlyMain;
        public string OnlyMain
        {
            get { return _onlyMain; }
            set { _onlyMain = value; }
        }


        private string _restrictions;
        public string Restrictions
        {
            get { return _restrictions; }
            set { _restrictions = value; }
        }

        private string restrictionOperator;
        public string RestrictionOperator
        {
            get { return restrictionOperator; }
            set { restrictionOperator = value; }
        }
    }
}
