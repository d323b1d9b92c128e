/*
 * Holds the definition of one tag parameter: its name, its description and a list of value
 * entries, each tied to a profile number. Both constructors start with an empty value list.
 */
using System.Collections.Generic;
using System.Web;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Definuje vlastnosti parametru InShop tagu (jeho definici).
    /// </summary>
    public class InShopAdvancedTagParamInfo : IInShopAdvancedTagParamInfo {
        private string paramName;
        private string paramDescription;
        private List<InShopAdvancedTagParamValueInfo> paramValues;

        public InShopAdvancedTagParamInfo() {
            paramValues = new List<InShopAdvancedTagParamValueInfo>();
        }

        public InShopAdvancedTagParamInfo(string paramName, string paramDescription) {
            this.paramName = paramName;
            this.paramDescription = paramDescription;
            paramValues = new List<InShopAdvancedTagParamValueInfo>();
        }

        public string ParamName {
            get { return paramName; }
            set { paramName = value; }
        }
    
        public string ParamDescription {
            get { return paramDescription; }
            set { paramDescription = value; }
        }
    
        /// <summary>
        /// Returns the stored list itself, so changes made through it show up here; the setter may
        /// replace it with another list or with null.
        /// </summary>
        public List<InShopAdvancedTagParamValueInfo> ParamValues {
            get { return paramValues; }
            set { paramValues = value; }
        }
    
    }
}
