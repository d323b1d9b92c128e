/*
 * Declares IsFilter, a server control on InShopBaseTagProvider. It adds a bindable FilterType that
 * defaults to FilterType.APPLIED and a WithTextSearch string that stays null unless set.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;


namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:IsFilter runat=server />")]
    public class IsFilter : InShopBaseTagProvider {

        private FilterType _FilterType = FilterType.APPLIED;

        [Bindable(true)]
        public FilterType FilterType 
        {
            get
            {
                return _FilterType;
            }
            set
            {
                _FilterType = value;
            }
        }

        public string WithTextSearch { get; set; }

    }
}
