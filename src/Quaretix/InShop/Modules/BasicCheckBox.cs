/*
 * Extends the HTML checkbox input with properties set from shop templates: a name, a default
 * checked state kept as text, an action with its parameters, and an Enabled string that maps onto
 * Disabled. The constructor gives each instance a GUID ID, and UniqueID returns that plain ID, so
 * no naming-container prefix is added. The ParsingType attributes tell the template parser how to
 * read each property. CheckBox builds on this class and reads DefaultChecked, Action and
 * ActionParams.
 */
using System;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Quaretix.InShop.Modules
{
    public class BasicCheckBox : HtmlInputCheckBox
	{
        #region Properties

        public BasicCheckBox()
        {
            // A fresh GUID gives every instance a distinct ID until a template name replaces it.
            ID = Guid.NewGuid().ToString();
        }
        // kvuli UniqueID, hack pro prebijeni core,UniqueID v inshop rozhrani ani neni
        public override string UniqueID
        {
            // Returning ID directly skips the prefixes ASP.NET normally builds from naming
            // containers.
            get { return ID; }
        }

        private string _name;

        /// <summary>
        /// Kept as text. CheckBox converts it to bool through the shop manager, so the default
        /// "false" leaves the box unchecked.
        /// </summary>
        private string _defaultChecked = "false";
        [ParsingType(ParseType.static_data)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DefaultValue("")]
        public string DefaultChecked
        {
            set
            {
                _defaultChecked = value;
            }
            get { return _defaultChecked; }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [ParsingType(ParseType.static_data)]
        [System.ComponentModel.DefaultValue("")]
        public override string Name
        {
            // Held in a private field rather than in the base implementation.
            get { return _name; }
            set { _name = value; }
        }

        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.names)]
        public override string Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
            }
        }

        private string _Action = string.Empty;

        [Bindable(true)]
        [Category("Appearance")]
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
        [Bindable(true)]
        [Category("Appearance")]
        [ParsingType(ParseType.static_data)]
        public string ActionParams
        {
            get { return _ActionParams; }
            set
            {
                _ActionParams = value;
            }
        }

        private string _Enabled = string.Empty;
        public string Enabled
        {
            get { return _Enabled; }
            set
            {
                _Enabled = value;
                bool bo = false;
                
                // Only text that bool.TryParse accepts (case-insensitive "true" or "false")
                // changes Disabled, and the value is inverted: "false" disables the box. Any other
                // text is stored but leaves Disabled as it was.
                if (bool.TryParse(_Enabled, out bo))
                    base.Disabled = !bo;
            }
        }

        #endregion

    }
}
