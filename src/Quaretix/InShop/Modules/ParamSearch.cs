/*
 * Declares a parameter tag with many configuration properties and keeps its SelectedValue across
 * requests through SM calls keyed by "ParamID_" plus ParamID. OnInit loads the tag parameters and,
 * when allowed, restores a saved SelectedValue. It then records the markup's EnableViewState in
 * _KeepSelection and switches view state off. On postback, OnLoad reads a posted value from the
 * page cache, writes it into Parameters as SelectedValue and saves it under the same key. Because
 * the key depends only on ParamID, two instances with the same ParamID share one saved selection.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;


namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:ParamSearch runat=server />")]
    public class ParamSearch : InShopBaseTagProvider
    {
        private string _ParamID;
        private string _ParamSearchEnabled;
        private string _Operator;
        private string _FirstItemText;
        private string _FormatTag;
        /// <summary>
        /// Starts as an empty string, while the other string fields here start null unless given a
        /// text default.
        /// </summary>
        private string _onChange = string.Empty;

        public string OnChange {
            get {
                return _onChange;
            }
            set {
                _onChange = value;    
            }
        }

        [ParsingType(ParseType.OTHER)]
        [Bindable(true)]
        public string LevelID
        {
            get;
            set;
        }

        [ParsingType(ParseType.STRING)]
        [Bindable(true)]
        public string ParamID
        {
            get { return _ParamID; }
            set { _ParamID = value; }
        }
        
        public string ParamSearchEnabled
        {
            get { return _ParamSearchEnabled; }
            set { _ParamSearchEnabled = value; }
        }
        
        [ParsingType(ParseType.STRING)]
        [Bindable(true)]
        public string Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        [ParsingType(ParseType.STRING)]
        [Bindable(true)]
        public string FirstItemText
        {
            get { return _FirstItemText; }
            set { _FirstItemText = value; }
        }

        /// <summary>
        /// Flag-like settings such as Multiple, LimitToLevel, ShowParamLabel and HideEmpty are
        /// strings, not bools. Multiple, LimitToLevel and HideEmpty default to "true", and
        /// ShowParamLabel defaults to "false".
        /// </summary>
        private string _Multiple = "true";
        public string Multiple
        {
            get { return _Multiple; }
            set { _Multiple = value; }
        }

        public string OrderBy { get; set; }

        public string Descending { get; set; }
        
        [NotParseableAttribute(true)]
        [Bindable(true)]
        public EnumControlType Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        private EnumControlType _Mode = EnumControlType.DEFAULT;

        private string _LimitToLevel = "true";

        [ParsingType(ParseType.STRING)]
        [Bindable(true)]
        public string LimitToLevel
        {
            get { return _LimitToLevel; }
            set { _LimitToLevel = value; }
        }

        /// <summary>
        /// An int, unlike most settings here; it defaults to 6.
        /// </summary>
        private int _Size = 6;
        [Bindable(true)]
        public int Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        [ParsingType(ParseType.STRING)]
        [Bindable(true)]
        public string FormatTag
        {
            get { return _FormatTag; }
            set { _FormatTag = value; }
        }

        private string _ShowParamLabel = "false";
        
        [ParsingType(ParseType.STRING)]
        [Bindable(true)]
        public string ShowParamLabel
        {
            get { return _ShowParamLabel; }
            set { _ShowParamLabel = value; }
        }

        private string _HideEmpty = "true";

        [ParsingType(ParseType.STRING)]
        [Bindable(true)]
        public string HideEmpty
        {
            get { return _HideEmpty; }
            set { _HideEmpty = value; }
        }

        private string _splitBy;

        [ParsingType(ParseType.STRING)]
        [Bindable(true)]
        public string SplitBy
        {
            get { return _splitBy; }
            set { _splitBy = value; }
        }

        /// <summary>
        /// A plain bool with no attributes, false unless set.
        /// </summary>
        private bool _distinctSplit;

        public bool DistinctSplit
        {
            get { return _distinctSplit; }
            set { _distinctSplit = value; }
        }

        public string Layout { get; set; }
        
        public string Grouping { get; set; }

        public string RangeSlider { get; set; }

        public string ShowProductCount { get; set; }

        public string ProductCountMask { get; set; }

        /// <summary>
        /// The EnableViewState set in markup, kept for LoadPostedData after OnInit turns it off.
        /// </summary>
        private bool _KeepSelection;

        /// <summary>
        /// LoadProperties runs before base.OnInit and before EnableViewState is switched off,
        /// because it reads the markup value of that flag. Afterwards EnableViewState reads false
        /// for the rest of the request, so later code must check _KeepSelection instead.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            LoadProperties();
            base.OnInit(e);
            _KeepSelection = EnableViewState;
            EnableViewState = false;
        }

        /// <summary>
        /// On a first request nothing is read from the page cache, and the selection comes only
        /// from LoadProperties. SaveProperties runs only when a posted value was found.
        /// </summary>
        protected override void OnLoad(EventArgs e) {

            if (Page.IsPostBack)
                if (LoadPostedData())
                    SaveProperties();

            base.OnLoad(e);
        }

        /// <summary>
        /// Replaces Parameters with a fresh table from SM.GetTagParams. Any exception is swallowed.
        /// That can leave the new table without a restored selection, or leave Parameters at its
        /// earlier value if GetTagParams itself failed.
        /// </summary>
        private void LoadProperties() {

            try {

                Parameters = SM.GetTagParams(this);

                object value;

                // Restoring is skipped when EnableViewState was off in markup or when
                // SM.CurrectAction equals "dochangelevel" ignoring case. In that case
                // SelectedValue stays as GetTagParams supplied it. A null CurrectAction throws
                // here, and the catch swallows it.
                if (EnableViewState && !(SM.CurrectAction.Equals("dochangelevel", StringComparison.OrdinalIgnoreCase)))
                    if (SM.TryLoadViewState("ParamID_" + ParamID, typeof(object), out value))
                        Parameters.Update("SelectedValue", value);
            }
            catch {}
        }

        private bool LoadPostedData() {

            object val;

            // The assignment inside the condition runs only when EnableViewState was true in
            // markup; a null from the page cache means nothing was posted.
            if (_KeepSelection && (( val = SM.LoadParamFromPageCache("ParamID_" + ParamID)) != null)) {
                Parameters.Update("SelectedValue", val);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores SelectedValue under the same key that LoadProperties reads, so OnInit of a later
        /// request can restore it.
        /// </summary>
        private void SaveProperties() {
            SM.SaveViewState("ParamID_" + ParamID, Parameters["SelectedValue"]);
        }
    }

}
