/*
 * Holds the definition of one tag: its name, description, group number and a list of parameter
 * definitions. Both constructors create an empty parameter list, so TagParams is not null unless a
 * caller assigns null through its setter.
 */
using System.Collections.Generic;
using System.Web;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Definuje vlastnosti InShop tagu (jeho definici).
    /// </summary>
    public class InShopAdvancedTagInfo : IInShopAdvancedTagInfo {
        private string tagName;
        private string tagDescription;
        private int tagGroupID;
        private List<InShopAdvancedTagParamInfo> tagParams;

        public InShopAdvancedTagInfo() {
            tagParams = new List<InShopAdvancedTagParamInfo>();
        }

        public InShopAdvancedTagInfo(string tagName, string tagDescription, int tagGroupID) {
            this.tagName = tagName;
            this.tagDescription = tagDescription;
            this.tagGroupID = tagGroupID;
            tagParams = new List<InShopAdvancedTagParamInfo>();
        }

        public string TagName {
            get { return tagName; }
            set { tagName = value; }
        }
        public string TagDescription {
            get { return tagDescription; }
            set { tagDescription = value; }
        }
        public int TagGroupID {
            get { return tagGroupID; }
            set { tagGroupID = value; }
        }
        /// <summary>
        /// The getter hands out the live list, so callers add parameters by changing it directly;
        /// the setter replaces the list object itself.
        /// </summary>
        public List<InShopAdvancedTagParamInfo> TagParams {
            get { return tagParams; }
            set { tagParams = value; }
        }
    }
}
