/*
 * A collection item provider tag whose only addition is a plain ForReasons string with no default.
 */
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:GetAccount runat=server />")]
    public class GetAccount : InshopBaseCollectionItemProvider
    {
        private string _ForReasons;

        public string ForReasons { 
            get { return _ForReasons; } 
            set { _ForReasons = value; } 
        }
    }
}
