using System;
using System.Windows.Forms;
using NumericArrayType = Quaretix.InShop.Modules.NumericArrayType;
using OrderNumberType = Quaretix.InShop.Modules.OrderNumberType;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Editor of one part of the order number mask; raises DataChanged when the user edits a value
    /// (not while DisabledEvents is set).
    /// </summary>
    public class OrderNumberBaseSettings : UserControl
    {
        private DesignerInfrastructure _infrastructure;
        public DesignerInfrastructure Infrastructure
        {
            get { return _infrastructure; }
            set
            {
                // Localization runs only on assignment and covers just the controls present at
                // that moment.
                _infrastructure = value;
                if (_infrastructure != null && _infrastructure.LanguageManager != null)
                    _infrastructure.LanguageManager.LocalizeControl(this);
            }
        }

        public bool DisabledEvents;

        public event DataChangedEventHandler DataChanged;

        /// <summary>
        /// Setting DisabledEvents while the properties are filled from code keeps those loads from
        /// being reported as user edits. The handler passes this control, not the inner editor, as
        /// the sender.
        /// </summary>
        protected void OnDataChanged(object sender, EventArgs e)
        {
            if (!DisabledEvents && DataChanged != null)
                DataChanged(this);
        }

        protected TextBox AddTextBox(string labelName, string labelText)
        {
            Label label = new Label();
            label.Name = labelName;
            label.Text = labelText;
            label.AutoSize = true;
            label.Dock = DockStyle.Top;
            TextBox textBox = new TextBox();
            textBox.Dock = DockStyle.Top;
            textBox.TextChanged += OnDataChanged;
            // Controls docked Top that are added later sit above earlier ones, so the label is
            // added after its box to appear above it.
            Controls.Add(textBox);
            Controls.Add(label);
            return textBox;
        }
    }

    public class OrderNumberUserTextSettings : OrderNumberBaseSettings
    {
        private TextBox tbUserText;

        public OrderNumberUserTextSettings()
        {
            tbUserText = AddTextBox("lblUserText", "Text");
        }

        public string UserText
        {
            get { return tbUserText.Text; }
            set { tbUserText.Text = value; }
        }
    }

    public class OrderNumberDateTimeSettings : OrderNumberBaseSettings
    {
        private TextBox tbDateFormat;

        public OrderNumberDateTimeSettings()
        {
            tbDateFormat = AddTextBox("lblDateFormat", "Date format");
        }

        public string DateFormat
        {
            get { return tbDateFormat.Text; }
            set { tbDateFormat.Text = value; }
        }
    }

    public class OrderNumberCustomerNumberSettings : OrderNumberBaseSettings
    {
        private TextBox tbFormat;

        public OrderNumberCustomerNumberSettings()
        {
            tbFormat = AddTextBox("lblFormat", "Number format");
        }

        public string Format
        {
            get { return tbFormat.Text; }
            set { tbFormat.Text = value; }
        }
    }

    public class OrderNumberOrderNumberSettings : OrderNumberBaseSettings
    {
        private TextBox tbFormat;
        private ComboBox cbOrderNumberType;
        private ComboBox cbNumericArrayType;
        private NumericUpDown nudOwnDateDay;
        private NumericUpDown nudOwnDateMonth;

        public OrderNumberOrderNumberSettings()
        {
            // Because later Top-docked controls sit higher, the pairs show in the reverse of this
            // order, with Number format at the top and Own date - month at the bottom.
            nudOwnDateMonth = addNumeric("lblOwnDateMonth", "Own date - month", 12);
            nudOwnDateDay = addNumeric("lblOwnDateDay", "Own date - day", 31);
            cbNumericArrayType = addCombo("lblNumericArrayType", "Numbering restarts", typeof(NumericArrayType));
            cbOrderNumberType = addCombo("lblOrderNumberType", "Numbering", typeof(OrderNumberType));
            tbFormat = AddTextBox("lblFormat", "Number format");
        }

        private ComboBox addCombo(string labelName, string labelText, Type enumType)
        {
            Label label = new Label();
            label.Name = labelName;
            label.Text = labelText;
            label.AutoSize = true;
            label.Dock = DockStyle.Top;
            ComboBox comboBox = new ComboBox();
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Dock = DockStyle.Top;
            foreach (object value in Enum.GetValues(enumType))
                comboBox.Items.Add(value);
            // Selecting the first value before the handler is attached keeps construction from
            // raising DataChanged and keeps SelectedItem non-null, so the enum casts in the
            // getters do not fail. An enum with no values would make this assignment throw.
            comboBox.SelectedIndex = 0;
            comboBox.SelectedIndexChanged += OnDataChanged;
            Controls.Add(comboBox);
            Controls.Add(label);
            return comboBox;
        }

        private NumericUpDown addNumeric(string labelName, string labelText, int maximum)
        {
            Label label = new Label();
            label.Name = labelName;
            label.Text = labelText;
            label.AutoSize = true;
            label.Dock = DockStyle.Top;
            NumericUpDown numeric = new NumericUpDown();
            // Raising Minimum to 1 pulls the default value up to 1 before the handler is attached,
            // so no event fires here.
            numeric.Minimum = 1;
            numeric.Maximum = maximum;
            numeric.Dock = DockStyle.Top;
            numeric.ValueChanged += OnDataChanged;
            Controls.Add(numeric);
            Controls.Add(label);
            return numeric;
        }

        public string Format
        {
            get { return tbFormat.Text; }
            set { tbFormat.Text = value; }
        }

        public OrderNumberType OrderNumberType
        {
            get { return (OrderNumberType)cbOrderNumberType.SelectedItem; }
            set { cbOrderNumberType.SelectedItem = value; }
        }

        public NumericArrayType NumericArrayType
        {
            get { return (NumericArrayType)cbNumericArrayType.SelectedItem; }
            set { cbNumericArrayType.SelectedItem = value; }
        }

        public bool NumericArrayTypeEnabled
        {
            get { return cbNumericArrayType.Enabled; }
            set { cbNumericArrayType.Enabled = value; }
        }

        public int OwnDateDay
        {
            get { return (int)nudOwnDateDay.Value; }
            // NumericUpDown throws when the value is outside 1..31. The day is not checked against
            // the month.
            set { nudOwnDateDay.Value = value; }
        }

        public int OwnDateMonth
        {
            get { return (int)nudOwnDateMonth.Value; }
            // Values outside 1..12 make NumericUpDown throw.
            set { nudOwnDateMonth.Value = value; }
        }
    }
}
