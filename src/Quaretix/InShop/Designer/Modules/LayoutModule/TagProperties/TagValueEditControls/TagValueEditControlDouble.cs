/*
 * Edits a numeric tag property in a CurrencyEdit box and exposes the value as TagValue. SetDefault
 * loads the property's default and marks the value as default. The next user edit clears that
 * mark.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
    public partial class TagValueEditControlDouble : UserControl, ITagValueEditControl
    {
        public TagValueEditControlDouble()
        {
            InitializeComponent();
        }

        public object TagValue
        {
            get { return ceValue.Value; }
            set
            {
                // The unboxing cast succeeds only for a boxed double; a boxed int or a string
                // throws.
                ceValue.Value = (double)value;
            }
        }

        private Quaretix.InShop.LayoutModule.TagProperties tagProperty;
        /// <summary>
        /// Vlastnost reprezentovaná tímto controlem
        /// </summary>
        public Quaretix.InShop.LayoutModule.TagProperties TagProperty
        {
            get { return tagProperty; }
            set { tagProperty = value; }
        }


        private void ceValue_OnValueChanged(object sender, EventArgs e)
        {
            // int.MinValue is the value the designer gives the box along with its null text. When
            // the value falls back to it, the property's default, converted to double, is put back
            // in its place.
            if (ceValue.Value == int.MinValue)
                ceValue.Value = (double)Quaretix.InShop.Misc.General.StaticFunctions.ConvertToSystemType(tagProperty.DefaultValue, typeof(double));
        }

        private bool _IsDefault = false;
        public bool IsDefault
        {
            get { return _IsDefault; }
        }

        bool eventDisabled = false;

        public void SetDefault()
        {
            _IsDefault = true;
            eventDisabled = true;
            // Goes through the same cast, so DefaultValue must hold a boxed double.
            TagValue = tagProperty.DefaultValue;
            eventDisabled = false;
        }

        private void ceValue_TextChanged(object sender, EventArgs e)
        {
            if (!eventDisabled)
                _IsDefault = false;
        }
    }
}
