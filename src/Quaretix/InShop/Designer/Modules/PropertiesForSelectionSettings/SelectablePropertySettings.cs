/*
 * Builds the editors for a product property that the customer chooses when buying. A common base
 * lays out the must-choose check box and the initial charge box, and each subclass adds editors
 * for its property type. Every editor is created through addEditor, which stacks it under the
 * previous one and routes its change event to valueChanged. ShowData copies
 * CodebookEdit.ActualObjectProperty into the editors with events suppressed, and each later edit
 * writes all shown values back into that same parameter and raises OnDataChanged.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings
{
    /// <summary>
    /// Settings control of a property the customer chooses when buying the product: whether a
    /// choice is required and the initial extra charge, plus the settings of its property type.
    /// The editor's parameter is CodebookEdit.ActualObjectProperty.
    /// </summary>
    public abstract class SelectablePropertySettingsBase : UserControl, IProductSelectablePropertyInterface
    {
        private CheckBox chkMustChoose;
        private TextBox tbInitialCharge;
        protected ProductsCodebookEdit codebookEdit;
        /// <summary>
        /// Set while ShowData fills the editors, so that the change events raised by filling them
        /// do not write the values straight back to the parameter.
        /// </summary>
        protected bool disableEvents = false;

        public event EventHandler OnDataChanged;

        protected SelectablePropertySettingsBase()
        {
            chkMustChoose = addEditor(new CheckBox());
            tbInitialCharge = addEditor(new TextBox());
        }

        public ProductsCodebookEdit CodebookEdit
        {
            get { return codebookEdit; }
            set { codebookEdit = value; }
        }

        public abstract EnumPropertyType PropertyType { get; }

        protected virtual void showValue(ProductPropertyRefinement parameter)
        {
        }

        protected virtual void acceptValue(ProductPropertyRefinement parameter)
        {
        }

        public void ShowData()
        {
            // codebookEdit is used without a null check, so CodebookEdit must be assigned first. A
            // null parameter leaves the editors showing whatever they held before.
            ProductPropertyRefinement parameter = codebookEdit.ActualObjectProperty;
            if (parameter == null)
                return;
            disableEvents = true;
            try
            {
                chkMustChoose.Text = codebookEdit.Infrastructure.LanguageManager.GetString("SelectablePropertySettings.MustChoose");
                chkMustChoose.Checked = parameter.MustChoose;
                // Formatted in the current culture, which is the same culture double.TryParse uses
                // when parseNumber reads the text back.
                tbInitialCharge.Text = parameter.InitialCharge.ToString();
                showValue(parameter);
            }
            finally
            {
                // Reset in the finally block so that an exception in showValue does not leave
                // valueChanged ignoring every later edit.
                disableEvents = false;
            }
        }

        private void valueChanged(object sender, EventArgs e)
        {
            // This check also makes the handler return while the constructors are adding editors,
            // because codebookEdit is still null then.
            if (disableEvents || codebookEdit == null || codebookEdit.ActualObjectProperty == null)
                return;
            ProductPropertyRefinement parameter = codebookEdit.ActualObjectProperty;
            // Every change, whichever editor raised it, rewrites all common fields and then the
            // subtype's fields through acceptValue.
            parameter.MustChoose = chkMustChoose.Checked;
            parameter.InitialCharge = parseNumber(tbInitialCharge.Text);
            acceptValue(parameter);
            if (OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);
        }

        protected T addEditor<T>(T editor) where T : Control
        {
            editor.Dock = DockStyle.Top;
            Controls.Add(editor);
            // WinForms docks the control at the front of the z-order last, so bringing each new
            // editor to the front places it below the ones added earlier. Without this call, the
            // newest editor would appear at the top.
            editor.BringToFront();
            Control control = editor;
            // The hooked event must fire on user edits: CheckedChanged for check boxes,
            // ValueChanged for date pickers, and TextChanged for everything else, which fires on
            // every keystroke.
            if (control is CheckBox)
                ((CheckBox)control).CheckedChanged += new EventHandler(valueChanged);
            else if (control is DateTimePicker)
                ((DateTimePicker)control).ValueChanged += new EventHandler(valueChanged);
            else
                editor.TextChanged += new EventHandler(valueChanged);
            return editor;
        }

        protected static double parseNumber(string text)
        {
            double value;
            // Unparsable or empty text gives 0 rather than an error. For example, "abc" stores an
            // InitialCharge of 0 while the box keeps showing "abc" until the next ShowData.
            return double.TryParse(text, out value) ? value : 0;
        }
    }

    /// <summary>
    /// Numbers to choose from: the first number, the step and the extra charge for each step.
    /// </summary>
    public abstract class NumberSelectablePropertySettings : SelectablePropertySettingsBase
    {
        private TextBox tbNumberFrom;
        private TextBox tbIntervalStep;
        private TextBox tbIntervalStepExtraCharge;

        protected NumberSelectablePropertySettings()
        {
            tbNumberFrom = addEditor(new TextBox());
            tbIntervalStep = addEditor(new TextBox());
            tbIntervalStepExtraCharge = addEditor(new TextBox());
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            tbNumberFrom.Text = parameter.NumberFrom.ToString();
            tbIntervalStep.Text = parameter.IntervalStep.ToString();
            tbIntervalStepExtraCharge.Text = parameter.IntervalStepExtraCharge.ToString();
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            // The three boxes are parsed independently and each falls back to 0, so a half-typed
            // value such as "-" stores 0 for that field only.
            parameter.NumberFrom = parseNumber(tbNumberFrom.Text);
            parameter.IntervalStep = parseNumber(tbIntervalStep.Text);
            parameter.IntervalStepExtraCharge = parseNumber(tbIntervalStepExtraCharge.Text);
        }
    }

    /// <summary>
    /// Dates to choose from: the first date, the step in days and the extra charge for each step.
    /// </summary>
    public abstract class DateFromSelectablePropertySettings : SelectablePropertySettingsBase
    {
        private DateTimePicker dtDateFrom;
        private TextBox tbIntervalStep;
        private TextBox tbIntervalStepExtraCharge;

        protected DateFromSelectablePropertySettings()
        {
            dtDateFrom = addEditor(new DateTimePicker());
            tbIntervalStep = addEditor(new TextBox());
            tbIntervalStepExtraCharge = addEditor(new TextBox());
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            // The DateTimePicker.Value setter throws ArgumentOutOfRangeException outside
            // MinDate..MaxDate. A DateFrom such as DateTime.MinValue is therefore not shown, and
            // the picker keeps its current date.
            if (parameter.DateFrom >= dtDateFrom.MinDate && parameter.DateFrom <= dtDateFrom.MaxDate)
                dtDateFrom.Value = parameter.DateFrom;
            tbIntervalStep.Text = parameter.IntervalStep.ToString();
            tbIntervalStepExtraCharge.Text = parameter.IntervalStepExtraCharge.ToString();
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            parameter.DateFrom = dtDateFrom.Value;
            parameter.IntervalStep = parseNumber(tbIntervalStep.Text);
            parameter.IntervalStepExtraCharge = parseNumber(tbIntervalStepExtraCharge.Text);
        }
    }

    public class BooleanSelectablePropertySettings : SelectablePropertySettingsBase
    {
        private CheckBox chkDefault;

        public BooleanSelectablePropertySettings()
        {
            chkDefault = addEditor(new CheckBox());
        }

        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.LOGICAL; }
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            // Only a boxed true checks the box. Null, or a value of another type such as the
            // string "true", leaves it unchecked.
            chkDefault.Checked = parameter.DefaultValue is bool && (bool)parameter.DefaultValue;
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            // Stored as a boxed bool, which is the form showValue recognises on the next ShowData.
            parameter.DefaultValue = chkDefault.Checked;
        }
    }

    public class DateSelectablePropertySettings : DateFromSelectablePropertySettings
    {
        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.DATETIME; }
        }
    }

    public class DateIntervalSelectablePropertySettings : DateFromSelectablePropertySettings
    {
        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.DATETIMEINTERVAL; }
        }
    }

    public class NumericSelectablePropertySettings : NumberSelectablePropertySettings
    {
        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.NUMERIC; }
        }
    }

    public class NumericIntervalSelectablePropertySettings : NumberSelectablePropertySettings
    {
        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.NUMERICINTERVAL; }
        }
    }

    public class TextValueSelectablePropertySettings : SelectablePropertySettingsBase
    {
        private TextBox tbDefault;

        public TextValueSelectablePropertySettings()
        {
            tbDefault = addEditor(new TextBox());
        }

        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.STRING; }
        }

        protected override void showValue(ProductPropertyRefinement parameter)
        {
            // A null default shows as an empty box, but accepting stores the empty string, so
            // after any edit DefaultValue is no longer null.
            tbDefault.Text = parameter.DefaultValue != null ? parameter.DefaultValue.ToString() : string.Empty;
        }

        protected override void acceptValue(ProductPropertyRefinement parameter)
        {
            parameter.DefaultValue = tbDefault.Text;
        }
    }

    /// <summary>
    /// The customer picks one of the property's values: only the common settings apply.
    /// </summary>
    public class ValueListSelectablePropertySettings : SelectablePropertySettingsBase
    {
        /// <summary>
        /// This class adds no editors of its own. The base showValue and acceptValue do nothing, so
        /// only the must-choose flag and the initial charge are edited.
        /// </summary>
        public override EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.VALUELIST; }
        }
    }
}
