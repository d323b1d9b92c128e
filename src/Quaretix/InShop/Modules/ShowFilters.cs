/*
 * Declares ShowFilters, a server control on InShopBaseTagProvider that holds five string settings
 * and no logic. Four of them, Separator, ShowBinds, RemoveLink and WithTextSearch, are bindable
 * and marked NotParseable, and each starts with a default. QueryRequired has none of these
 * attributes.
 */
using System.ComponentModel;
using System.Web.UI;


namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:ShowFilters runat=server />")]
    public class ShowFilters : InShopBaseTagProvider {


        /// <summary>
        /// The default is a space followed by a comma, in that order.
        /// </summary>
        private string _Separator = " ,";
        [NotParseableAttribute(true)]
        [Category("Data")]
        [Bindable(true)]
        public string Separator 
        {
            get
            {
                return _Separator;
            }
            set
            {
                _Separator = value;
            }
        }
        
        /// <summary>
        /// ShowBinds and WithTextSearch hold true/false as text and default to "false". RemoveLink
        /// defaults to an empty string, not null.
        /// </summary>
        private string _ShowBinds = "false";
        [Category("Data")]
        [Bindable(true)]
        [NotParseableAttribute(true)]
        public string ShowBinds 
        {
            get
            {
                return _ShowBinds;
            }
            set
            {
                _ShowBinds = value;
            }
        }

        private string _RemoveLink = "";
        [NotParseableAttribute(true)]
        [Bindable(true)]
        [Category("Data")]
        public string RemoveLink 
        {
            get
            {
                return _RemoveLink;
            }
            set
            {
                _RemoveLink = value;
            }
        }

        private string _WithTextSearch = "false";
        [NotParseableAttribute(true)]
        [Category("Data")]
        [Bindable(true)]
        public string WithTextSearch 
        {
            get
            {
                return _WithTextSearch;
            }
            set
            {
                _WithTextSearch = value;
            }
        }

        /// <summary>
        /// Stays null unless set in markup.
        /// </summary>
        public string QueryRequired { get; set; }
    }
}
