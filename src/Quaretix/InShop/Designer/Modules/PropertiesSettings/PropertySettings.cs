/*
 * Builds the editors for a product's own value of a property, one class per property type. A check
 * box added first decides between two modes: the parameter either uses the property default, in
 * which case its own value is cleared and the other editors are disabled, or it carries the value
 * typed into those editors. Single-value and interval subclasses supply hasValue and clearValue
 * for ParamValue or for the Min/Max pair, and the leaf classes supply the editors with showValue
 * and acceptValue. ShowData fills the editors from CodebookEdit.ActualObjectProperty with events
 * suppressed, and each later edit writes back through valueChanged and raises OnDataChanged.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings
{
    /// <summary>
    /// Settings control of a product's parameter value: either the property's default (no value of
    /// its own) or the value typed in. The editor's parameter is CodebookEdit.ActualObjectProperty.
    /// </summary>
    public abstract class PropertySettingsBase : UserControl, IProductPropertyInterface
    {
        private CheckBox cbUseDefault;
        protected ProductsCodebookEdit codebookEdit;
        protected bool disableEvents = false;

        public event EventHandler OnDataChanged;

        protected PropertySettingsBase()
        {
            cbUseDefault = new CheckBox();
            // This box is added without BringToFront while each editor is brought to the front. It
            // therefore keeps the last z-order index, docks first and stays above all editors.
            cbUseDefault.Dock = DockStyle.Top;
            cbUseDefault.CheckedChanged += new EventHandler(valueChanged);
            Controls.Add(cbUseDefault);
        }

        public ProductsCodebookEdit CodebookEdit
        {
            get { return codebookEdit; }
            set
            {
                codebookEdit = value;
                // The setter reads value.Infrastructure at once, so assigning null throws
                // NullReferenceException. The caption is refreshed on every assignment.
                cbUseDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(775);
            }
        }

        public abstract EnumPropertyType PropertyType { get; }

        protected abstract void showValue(ProductPropertyRefinement parameter);
        protected abstract void acceptValue(ProductPropertyRefinement parameter);
        protected abstract void clearValue(ProductPropertyRefinement parameter);
        protected abstract bool hasValue(ProductPropertyRefinement parameter);

        public void ShowData()
        {
            ProductPropertyRefinement parameter = codebookEdit.ActualObjectProperty;
            if (parameter == null)
                return;
            disableEvents = true;
            try
            {
                // The box is checked when hasValue finds no value of its own. For example, a
                // NumericIntervalPropertySettings with both bounds null shows the box checked.
                cbUseDefault.Checked = !hasValue(parameter);
                showValue(parameter);
                // This call is needed here because the CheckedChanged handler returns early while
                // disableEvents is set, so it cannot sync the editors' Enabled state during
                // ShowData.
                enableEditors();
            }
            finally
            {
                disableEvents = false;
            }
        }

        private void enableEditors()
        {
            // Every child control other than the check box follows it, including any control a
            // subclass adds without addEditor.
            foreach (Control control in Controls)
                if (control != cbUseDefault)
                    control.Enabled = !cbUseDefault.Checked;
        }

        /// <summary>
        /// Handler of every editor: the shown value is written to the parameter.
        /// </summary>
        protected void valueChanged(object sender, EventArgs e)
        {
            if (disableEvents || codebookEdit == null || codebookEdit.ActualObjectProperty == null)
                return;
            // Runs before the value is written, so toggling the box enables or disables the
            // editors at once.
            enableEditors();
            // Checking the box drops the parameter's own value, and unchecking it stores whatever
            // the editors show. For example, unchecking on an empty NumericPropertySettings parses
            // "" to null, so hasValue stays false and the next ShowData checks the box again.
            if (cbUseDefault.Checked)
                clearValue(codebookEdit.ActualObjectProperty);
            else
                acceptValue(codebookEdit.ActualObjectProperty);
            if (OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);
        }

        protected T addEditor<T>(T editor) where T : Control
        {
            editor.Dock = DockStyle.Top;
            Controls.Add(editor);
            // Each editor brought to the front docks after, and therefore below, those added
            // earlier. The order of addEditor calls is thus the top-to-bottom order on screen.
            editor.BringToFront();
            Control control = editor;
            if (control is CheckBox)
                ((CheckBox)control).CheckedChanged += new EventHandler(valueChanged);
            else if (control is DateTimePicker)
                ((DateTimePicker)control).ValueChanged += new EventHandler(valueChanged);
            else
                editor.TextChanged += new EventHandler(valueChanged);
            return editor;
        }

        protected static object parseNumber(string text)
        {
            double value;
            // Returns null rather than 0 for empty or unparsable text, so clearing a numeric box
            // removes the value. "abc" stores null as well.
            return double.TryParse(text, out value) ? (object)value : null;
        }
    }

    public abstract class SingleValuePropertySettings : PropertySettingsBase
    {
        protected override bool hasValue(ProductPropertyRefinement parameter)
        {
            // Any non-null ParamValue counts as an own value, including false and the empty
            // string.
            return parameter.ParamValue != null;
        }

        protected override void clearValue(ProductPropertyRefinement parameter)
        {
            parameter.ParamValue = null;
        }
    }

    public abstract class IntervalPropertySettings : PropertySettingsBase
    {
        protected override bool hasValue(ProductPropertyRefinement parameter)
        {
            // One bound is enough: Min 10 with Max null still counts as an own value.
            return parameter.MinParamValue != null || parameter.MaxParamValue != null;
        }

        protected override void clearValue(ProductPropertyRefinement parameter)
        {
            // Both bounds are cleared together, so switching to the default never leaves one bound
            // behind.
            parameter.MinParamValue = null;
            parameter.MaxParamValue = null;
        }
    }

    public class BooleanPropertySettings : SingleValuePropertySettings
    {
        private CheckBox chkValue;

        public BooleanPropertySettings()
        {
            chkValue = addEditor(new CheckBox());
        }

        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.LOGICAL; }
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            chkValue.Checked = parameter.ParamValue is bool && (bool)parameter.ParamValue;
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            // Always stores a non-null bool, so once the box is unchecked, a false value still
            // counts as an own value.
            parameter.ParamValue = chkValue.Checked;
        }
    }

    public class DatePropertySettings : SingleValuePropertySettings
    {
        private DateTimePicker dtValue;

        public DatePropertySettings()
        {
            dtValue = addEditor(new DateTimePicker());
        }

        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.DATETIME; }
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            // For null or a non-DateTime value, the picker keeps the date it showed before, and
            // the next edit with the default box unchecked stores that date.
            if (parameter.ParamValue is DateTime)
                dtValue.Value = (DateTime)parameter.ParamValue;
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            parameter.ParamValue = dtValue.Value;
        }
    }

    public class NumericPropertySettings : SingleValuePropertySettings
    {
        private TextBox tbValue;

        public NumericPropertySettings()
        {
            tbValue = addEditor(new TextBox());
        }

        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.NUMERIC; }
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            tbValue.Text = parameter.ParamValue != null ? Convert.ToDouble(parameter.ParamValue).ToString() : string.Empty;
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            parameter.ParamValue = parseNumber(tbValue.Text);
        }
    }

    public class TextValuePropertySettings : SingleValuePropertySettings
    {
        private TextBox tbValue;

        public TextValuePropertySettings()
        {
            tbValue = addEditor(new TextBox());
        }

        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.STRING; }
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            tbValue.Text = parameter.ParamValue != null ? parameter.ParamValue.ToString() : string.Empty;
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            // Stores the text even when it is empty, so an empty box still counts as an own value
            // for hasValue.
            parameter.ParamValue = tbValue.Text;
        }
    }

    public class NumericIntervalPropertySettings : IntervalPropertySettings
    {
        private TextBox tbMin;
        private TextBox tbMax;

        public NumericIntervalPropertySettings()
        {
            tbMin = addEditor(new TextBox());
            tbMax = addEditor(new TextBox());
        }

        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.NUMERICINTERVAL; }
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            tbMin.Text = parameter.MinParamValue != null ? Convert.ToDouble(parameter.MinParamValue).ToString() : string.Empty;
            tbMax.Text = parameter.MaxParamValue != null ? Convert.ToDouble(parameter.MaxParamValue).ToString() : string.Empty;
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            // Each bound is parsed on its own: "10" and "" give MinParamValue 10.0 and
            // MaxParamValue null.
            parameter.MinParamValue = parseNumber(tbMin.Text);
            parameter.MaxParamValue = parseNumber(tbMax.Text);
        }
    }

    public class DateIntervalPropertySettings : IntervalPropertySettings
    {
        private DateTimePicker dtMin;
        private DateTimePicker dtMax;

        public DateIntervalPropertySettings()
        {
            dtMin = addEditor(new DateTimePicker());
            dtMax = addEditor(new DateTimePicker());
        }

        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.DATETIMEINTERVAL; }
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            if (parameter.MinParamValue is DateTime)
                dtMin.Value = (DateTime)parameter.MinParamValue;
            if (parameter.MaxParamValue is DateTime)
                dtMax.Value = (DateTime)parameter.MaxParamValue;
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            parameter.MinParamValue = dtMin.Value;
            parameter.MaxParamValue = dtMax.Value;
        }
    }
}
