/*
 * Defines a tag provider with no logic of its own that only carries three text settings.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;

namespace Quaretix.InShop.Modules
{
    public class FormatSearch : InShopBaseTagProvider
    {
        private string mask;
		/// <summary>
		/// Marked for number parsing and binding, yet stored as text; null until the template sets
		/// it.
		/// </summary>
		[ParsingType(ParseType.Number), Bindable(true)]
        public string Mask { 
			get { return mask;} 
			set { mask = value;}
		}

        /// <summary>
        /// Not marked for number parsing, unlike Mask and DefaultValue.
        /// </summary>
        private string _maskProperty;
        public string MaskProperty  {
            get { return _maskProperty; }
            set { _maskProperty = value;}
        }

        /// <summary>
        /// Null until set; the tag supplies no built-in default value.
        /// </summary>
        private string defaultValue;
		[Bindable(true), ParsingType(ParseType.Number)]
        public string DefaultValue  { 
			get { return defaultValue;} 
			set { defaultValue = value;}
		}
    }
}
