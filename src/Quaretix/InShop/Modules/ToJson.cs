/*
 * Stores three string settings named Value, Quot and Type in private fields behind read-write
 * properties. All three start as null, and no member of this class reads them.
 */
using System.Web.UI;
using System.ComponentModel;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:ToJson runat=server />")]
    public class ToJson : InShopBaseTagProvider
    {
        #region " Properties "
        private string _Value;
        private string _Quot;
        private string _Type;

        /// <summary>
        /// RW - Text, ktery se ma formatovat
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// Quot and Type are marked ParsingType(ParseType.String), while Value has no ParsingType
        /// attribute.
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public string Quot
        {
            get { return _Quot; }
            set { _Quot = value; }
        }

        /// <summary>
        /// RW - Typ formatovani (semichar)
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        #endregion
    }
}
