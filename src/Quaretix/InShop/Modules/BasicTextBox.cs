/*
 * Extends the HTML text input with template-set properties: name, value, default text, CSS class,
 * an action with parameters, and a disabled flag given as text. At render time a non-empty Action
 * becomes an onchange postback reference, and a non-empty CssClass becomes the class attribute.
 * UniqueID returns the plain ID. TextBox builds on this class and fills the value from view state
 * or DefaultText.
 */
using System;
using System.Security.Permissions;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;


namespace Quaretix.InShop.Modules
{
    public class BasicTextBox : HtmlInputText
	{
        private string _name = "";

        #region Properties
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.DefaultValue("")]
        [ParsingType(ParseType.static_data)]
        public override string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [System.ComponentModel.Bindable(true)]
        [ParsingType(ParseType.all)]
        [System.ComponentModel.Category("Data")]
        public override string Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
            }
        }

        // kvuli UniqueID, hack pro prebijeni core,UniqueID v inshop rozhrani ani neni
        public override string UniqueID
        {
            get { return ID; }
        }
        
        private string _defaultText;

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DefaultValue("")]
        [ParsingType(ParseType.names)]
        public string DefaultText
        {
            get { return _defaultText; }
            set
            {
                _defaultText = value;
            }
        }

        private string _CssClass = string.Empty;

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Appearence")]
        [ParsingType(ParseType.static_data)]
        public string CssClass
        {
            get { return _CssClass; }
            set
            {
                _CssClass = value;
            }
        }

        private string _Action = string.Empty;

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Appearance")]
        [ParsingType(ParseType.static_data)]
        public string Action
        {
            get { return _Action; }
            set
            {
                _Action = value;
            }
        }

        private string _ActionParams = string.Empty;
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Appearance")]
        [ParsingType(ParseType.static_data)]
        public string ActionParams
        {
            get { return _ActionParams; }
            set
            {
                _ActionParams = value;
            }
        }

        private string _disabled;
        public string IsDisabled 
        {
            get { return _disabled; }
            set {
                _disabled = value;
                bool b;
                // Unlike BasicCheckBox.Enabled, the parsed flag is applied directly, so "true"
                // disables the input. Text that does not parse is stored but leaves Disabled
                // unchanged.
                if (bool.TryParse(value, out b)) base.Disabled = b;
            }
        }


        #endregion

        protected override void Render(HtmlTextWriter writer)
        {
            // event inshopu

            if (_Action != string.Empty)
            {
                // Prefixes the action name. For example, Action "Save" with ActionParams "id=5"
                // gives "Action=Save;id=5", and with empty ActionParams it gives just
                // "Action=Save". The combined string is stored back in _ActionParams.
                _ActionParams = string.IsNullOrEmpty(_ActionParams) ? "Action=" + _Action : "Action=" + _Action + ";" + _ActionParams;
                // The string becomes the postback event argument, so changing the field posts the
                // page back carrying it.
                this.Attributes.Add("onchange", this.Page.ClientScript.GetPostBackEventReference(this, _ActionParams));
            }
            // Added only when set. A non-empty value replaces any class already present in
            // Attributes.
            if (!string.IsNullOrEmpty(_CssClass)) this.Attributes.Add("class", _CssClass);
            // The attributes are added before the base renders so that they appear in the emitted
            // tag.
            base.Render(writer);
        }

	}
}
