/*
 * Stores four string settings named Value, Index, Delimiter and IncludeDelimiter in private fields
 * behind read-write properties. No member of this class reads them; every property only gets or
 * sets its field.
 */
using System.ComponentModel;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:TextSplit runat=server />")]
    public class TextSplit : InShopBaseTagProvider
    {
        #region " Properties "
        private string _Value;
        /// <summary>
        /// Index and IncludeDelimiter start as empty strings, while Value and Delimiter start as
        /// null.
        /// </summary>
        private string _Index = string.Empty;
        private string _Delimiter;
        private string _includeDelimiter = string.Empty;

        /// <summary>
        /// RW - Data
        /// </summary>
        [Bindable( true )]
        [Category("Data")]
        [ParsingType( ParseType.String )]
        public string Value
        {
            get
            {
                return _Value;
            }
            
            set
            {
                _Value = value ;
            }
        }

        /// <summary>
        /// Index is kept as text, not as a number, and carries the same Bindable, Category and
        /// ParsingType attributes as Value.
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public string Index
        {
            get
            {
                return _Index;
            }

            set
            {
                _Index = value;
            }
        }
        
        /// <summary>
        /// RW - Jaky znak se ma pouzit jako oddelovac polozek pro nasledne pouziti v Script tagu
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        public string Delimiter
        {
            get
            {
                return _Delimiter;
            }
            
            set
            {
                _Delimiter = value;
            }
        }

        /// <summary>
        /// Unlike the other three settings, IncludeDelimiter carries no Bindable, Category or
        /// ParsingType attribute, and it is plain text rather than a bool.
        /// </summary>
        public string IncludeDelimiter
        {
            get
            {
                return _includeDelimiter;
            }
            
            set
            {
                _includeDelimiter = value;
            }
        }


        #endregion
    }
}
