/*
 * Edits one PropertyValueBinding through a main check box, an identifier text box, an ident-type
 * combo, a FieldValueControl and a "value is code" check box. Setting PropertyBinding loads the
 * binding into the controls with change handling muted. After that, each change in the text box,
 * combo or code check box is written straight back into the held binding by control_Changed. The
 * field-value part is not written on change: the PropertyBinding getter copies it from
 * FieldValueControl on every read, which IsValid also relies on before filling Err with fault
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Modules.Custom.AutoGrouping;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
    /// <summary>
    /// One property binding of a grouping rule: whether it is used, the property (its identifier
    /// and what the identifier is), where its value comes from in the product, and whether the
    /// value is a code of another value.
    /// </summary>
    public class PropertyBindingControl : UserControl
    {
        /// <summary>
        /// Never null after the constructor, because the constructor assigns null through
        /// PropertyBinding, which creates an empty binding; control_Changed uses it without a null
        /// check.
        /// </summary>
        private PropertyValueBinding propertyBinding;
        /// <summary>
        /// True only while the PropertyBinding setter fills the controls. Without it, setting the
        /// text box would fire control_Changed and write the combo's old IdentType into the new
        /// binding before the setter had loaded it.
        /// </summary>
        private bool disableEvents;
        /// <summary>
        /// Cleared and refilled on each read of IsValid, so it holds only the keys of the latest
        /// check.
        /// </summary>
        private List<string> err = new List<string>();

        private CheckBox cbMain;
        private Label lblCaption;
        private Label lblProperty;
        private TextBox tbPropertyIdent;
        private ComboBox cbIdentType;
        private FieldValueControl fieldValueControl;
        private CheckBox cbUseValueAsCode;
        private Label lblBottomLine;

        public PropertyBindingControl()
        {
            cbMain = new CheckBox();
            // Shares its place with lblCaption; MainCheckVisible shows exactly one of the two.
            cbMain.SetBounds(8, 4, 300, 20);
            cbMain.CheckedChanged += delegate(object sender, EventArgs e) { updateEnabled(); };
            lblCaption = new Label();
            lblCaption.SetBounds(8, 6, 300, 20);
            lblCaption.Visible = false;
            lblProperty = new Label();
            lblProperty.Name = "lblProperty";
            lblProperty.Text = "Vlastnost";
            lblProperty.SetBounds(24, 31, 100, 20);
            tbPropertyIdent = new TextBox();
            tbPropertyIdent.SetBounds(130, 28, 200, 20);
            tbPropertyIdent.TextChanged += control_Changed;
            cbIdentType = new ComboBox();
            cbIdentType.DropDownStyle = ComboBoxStyle.DropDownList;
            // The enum values themselves are the items, so SelectedItem can be assigned an
            // IdentType and cast back in control_Changed.
            foreach (object value in Enum.GetValues(typeof(PropertyIdentTypeEnum)))
                cbIdentType.Items.Add(value);
            cbIdentType.SetBounds(336, 28, 120, 21);
            cbIdentType.SelectedIndexChanged += control_Changed;
            fieldValueControl = new FieldValueControl();
            fieldValueControl.Location = new Point(24, 54);
            cbUseValueAsCode = new CheckBox();
            cbUseValueAsCode.Name = "cbUseValueAsCode";
            cbUseValueAsCode.Text = "Hodnota je kód";
            // The Y position follows the FieldValueControl's bottom as sized at this point; a
            // later change of that control's height does not move this check box.
            cbUseValueAsCode.SetBounds(24, fieldValueControl.Bottom + 2, 300, 20);
            cbUseValueAsCode.CheckedChanged += control_Changed;
            lblBottomLine = new Label();
            lblBottomLine.BorderStyle = BorderStyle.Fixed3D;
            lblBottomLine.Height = 2;
            lblBottomLine.Dock = DockStyle.Bottom;

            Controls.Add(cbMain);
            Controls.Add(lblCaption);
            Controls.Add(lblProperty);
            Controls.Add(tbPropertyIdent);
            Controls.Add(cbIdentType);
            Controls.Add(fieldValueControl);
            Controls.Add(cbUseValueAsCode);
            Controls.Add(lblBottomLine);
            // Creates the empty binding and loads it, so propertyBinding is set before any handler
            // can run.
            PropertyBinding = null;
            updateEnabled();
        }

        public string Caption
        {
            get { return cbMain.Text; }
            set
            {
                cbMain.Text = value;
                lblCaption.Text = value;
            }
        }

        /// <summary>
        /// Without the check box the binding is always used and the caption is a plain label.
        /// </summary>
        public bool MainCheckVisible
        {
            get { return cbMain.Visible; }
            set
            {
                cbMain.Visible = value;
                lblCaption.Visible = !value;
                // The enabled state depends on the check box's visibility through IsChecked, so it
                // is recomputed here.
                updateEnabled();
            }
        }

        public bool IsChecked
        {
            // A hidden check box counts as checked. The setter changes cbMain even when hidden,
            // which fires CheckedChanged and updateEnabled.
            get { return !cbMain.Visible || cbMain.Checked; }
            set { cbMain.Checked = value; }
        }

        public bool BottomLineVisible
        {
            get { return lblBottomLine.Visible; }
            set { lblBottomLine.Visible = value; }
        }

        /// <summary>
        /// The binding edited; the control always holds one (null gives an empty binding).
        /// </summary>
        public PropertyValueBinding PropertyBinding
        {
            get
            {
                // Each read copies the FieldValueControl's current Setting into the held binding
                // and returns that same object, not a new one.
                propertyBinding.PropertyValueField = fieldValueControl.Setting;
                return propertyBinding;
            }
            set
            {
                // The given object itself is held, so later edits from control_Changed and the
                // getter change the caller's binding in place.
                propertyBinding = value ?? new PropertyValueBinding();
                disableEvents = true;
                // The finally block turns change handling back on even if loading a control
                // throws.
                try
                {
                    tbPropertyIdent.Text = propertyBinding.PropertyDefinition.PropertyIdent;
                    cbIdentType.SelectedItem = propertyBinding.PropertyDefinition.IdentType;
                    cbUseValueAsCode.Checked = propertyBinding.UseValueAsCode;
                    fieldValueControl.Setting = propertyBinding.PropertyValueField;
                }
                finally
                {
                    disableEvents = false;
                }
            }
        }

        /// <summary>
        /// The keys of the faults IsValid found.
        /// </summary>
        public List<string> Err
        {
            get { return err; }
        }

        public bool IsValid
        {
            get
            {
                // Clearing first keeps keys from an earlier check out of the result.
                err.Clear();
                PropertyValueBinding binding = PropertyBinding;
                // The identifier is required only when PropertyByProduct is false; an empty
                // identifier with PropertyByProduct true passes. IsChecked is not looked at here.
                if (!binding.PropertyDefinition.PropertyByProduct && String.IsNullOrEmpty(binding.PropertyDefinition.PropertyIdent))
                    err.Add("errPropertyIdentMissing");
                // A missing field setting and an empty ValueField give the same key; with both
                // faults present Err holds two keys and the result is false.
                if (binding.PropertyValueField == null || String.IsNullOrEmpty(binding.PropertyValueField.ValueField))
                    err.Add("errValueFieldMissing");
                return err.Count == 0;
            }
        }

        private void updateEnabled()
        {
            // A single flag drives all edit controls; cbMain and lblCaption stay enabled so the
            // binding can be switched back on.
            bool enabled = IsChecked;
            lblProperty.Enabled = enabled;
            tbPropertyIdent.Enabled = enabled;
            cbIdentType.Enabled = enabled;
            fieldValueControl.Enabled = enabled;
            cbUseValueAsCode.Enabled = enabled;
        }

        private void control_Changed(object sender, EventArgs e)
        {
            // Skips the write-back while the PropertyBinding setter is loading the controls.
            if (disableEvents)
                return;
            // The identifier is stored trimmed, for example "  EAN " becomes "EAN", while the text
            // box keeps the spaces.
            propertyBinding.PropertyDefinition.PropertyIdent = tbPropertyIdent.Text.Trim();
            // With no selection the binding keeps its earlier IdentType.
            if (cbIdentType.SelectedItem != null)
                propertyBinding.PropertyDefinition.IdentType = (PropertyIdentTypeEnum)cbIdentType.SelectedItem;
            propertyBinding.UseValueAsCode = cbUseValueAsCode.Checked;
        }
    }
}
