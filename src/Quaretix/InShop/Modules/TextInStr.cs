/*
 * Stores four settings named Value, Search, Start and CaseSensitive, each in a private field
 * behind a read-write property. No member of this class reads them; every property only gets or
 * sets its field.
 */
using System.ComponentModel;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:TextInStr runat=server />")]
    public class TextInStr : InShopBaseTagProvider
    {
        /// <summary>
        /// Unset settings keep the field defaults: null for Value and Search, 0 for Start and false
        /// for CaseSensitive.
        /// </summary>
        private string _Value;
        private string _Search;
        private int _Start;
        /// <summary>
        /// CaseSensitive is the only setting here without a ParsingType attribute. Start is an int
        /// but is marked ParseType.String like the two text settings.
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
        /// RW - Start
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public int Start
        {
            get
            {
                return _Start;
            }

            set
            {
                _Start = value;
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
