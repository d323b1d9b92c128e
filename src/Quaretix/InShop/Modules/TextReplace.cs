/*
 * Stores four settings named Value, Search, Replacement and CaseSensitive, each in a private field
 * behind a read-write property. No member of this class reads them; every property only gets or
 * sets its field.
 */
using System.ComponentModel;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:TextReplace runat=server />")]
    public class TextReplace : InShopBaseTagProvider
    {
        /// <summary>
        /// Unset settings keep the field defaults: null for the three strings and false for
        /// CaseSensitive.
        /// </summary>
        private string _Value;
        private string _Search;
        private string _Replacement;
        /// <summary>
        /// CaseSensitive alone has no ParsingType attribute, while the three string settings are
        /// marked ParseType.String and Bindable.
        /// </summary>
        private bool _CaseSensitive;

        #region " Properties "


        #region " Parameters "
        /// <summary>
        /// RW - Value
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public string Value
        {
            get
            {
                return _Value;
            }

            set
            {
                _Value = value;
            }
        }

        /// <summary>
        /// RW - Search
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public string Search
        {
            get
            {
                return _Search;
            }

            set
            {
                _Search = value;
            }
        }

        /// <summary>
        /// RW - Replacement
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public string Replacement
        {
            get
            {
                return _Replacement;
            }

            set
            {
                _Replacement = value;
            }
        }

        /// <summary>
        /// RW - CaseSensitive
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        public bool CaseSensitive
        {
            get
            {
                return _CaseSensitive;
            }

            set
            {
                _CaseSensitive = value;
            }
        }
        #endregion
        #endregion
    }
}
