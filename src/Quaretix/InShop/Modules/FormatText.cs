using System.ComponentModel;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Umoznuje formatovat text. pouziti napriklad k omezeni delky textu.
    /// </summary>
    [ToolboxData("<{0}:FormatText runat=server />")]
    public class FormatText : InShopBaseTagProvider
    {
        #region " Properties "
        private string _Value;
        private string _TypeFormat;
        /// <summary>
        /// Count is held as text, not as a number, so any conversion happens wherever the tag is
        /// processed.
        /// </summary>
        private string _Count;
        /// <summary>
        /// ClearHtml defaults to false, so HTML tags are kept unless the template asks for them to
        /// be removed.
        /// </summary>
        private bool _ClearHtml;
        /// <summary>
        /// Etc and EtcLink carry the NotParseable attribute, unlike Value and Count. They are taken
        /// as written rather than parsed like the other parameters.
        /// </summary>
        private string _Etc;
        private string _EtcLink;
        /// <summary>
        /// Padding, TextAlign and Side are plain strings. No allowed values are enforced by this
        /// class.
        /// </summary>
        private string _Padding;
        private string _TextAlign;
        private string _Side;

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
        /// RW - Typ formatovani (semichar)
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public string TypeFormat
        {
            get { return _TypeFormat; }
            set { _TypeFormat = value; }
        }

        /// <summary>
        /// RW - Pocet pozadovanych znaku
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public string Count
        {
            get { return _Count; }
            set { _Count = value; }
        }

        /// <summary>
        /// RW - Zda se maji z textu odstranit HTML znacky
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.String)]
        public bool ClearHtml
        {
            get { return _ClearHtml; }
            set { _ClearHtml = value; }
        }

        /// <summary>
        /// RW - Zda se text orezal, co se ma vlozit na konec.
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [NotParseable(true)]
        public string Etc
        {
            get { return _Etc; }
            set { _Etc = value; }
        }

        /// <summary>
        /// RW - Odkaz, ktery se vlozi na konec pri oriznuti textu.
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [NotParseable(true)]
        public string EtcLink
        {
            get { return _EtcLink; }
            set { _EtcLink = value; }
        }

        /// <summary>
        /// RW - Vypln na pravo/levo - strana
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [NotParseable(true)]
        public string Padding
        {
            get { return _Padding; }
            set { _Padding = value; }
        }

        /// <summary>
        /// RW - Vypln na pravo/levo/center - strana
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [NotParseable(true)]
        public string TextAlign
        {
            get { return _TextAlign; }
            set { _TextAlign = value; }
        }

        /// <summary>
        /// RW - Vypln vlevo/vpravo - strana
        /// </summary>
        [Bindable(true)]
        [Category("Data")]
        [NotParseable(true)]
        public string Side
        {
            get { return _Side; }
            set { _Side = value; }
        }


        #endregion
    }
}
