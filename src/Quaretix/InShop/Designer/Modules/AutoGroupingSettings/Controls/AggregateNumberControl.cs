/*
 * Provides a grid cell editor made of three drop-down lists, one for each aggregation enum, laid
 * out in equal columns. It edits an AggregableNumber in place. Setting Value fills the lists while
 * change events are suppressed. A user's change in any list writes all three selections back to
 * the object, enables the function and empty-value lists only when the mode isn't none, and raises
 * OnDataChanged. If no value has been set when the handle is created, the control finds its own
 * row in the enclosing AVPropertyGrid and takes that row's value.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Modules.Custom.AutoGrouping;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Controls
{
    /// <summary>
    /// The value cell of a numeric property in the aggregation grid: how the property's values of
    /// the items are aggregated to the main product (mode, function, treatment of empty values).
    /// It edits the AggregableNumber its grid row holds.
    /// </summary>
    public class AggregateNumberControl : UserControl
    {
        private AllGroupingOptions.AggregableNumber number;
        /// <summary>
        /// While true, list changes are not written back to the edited object.
        /// </summary>
        private bool disableEvents;
        private ComboBox cbMode;
        private ComboBox cbFunction;
        private ComboBox cbNullTreatment;

        public event EventHandler OnDataChanged;

        public AggregateNumberControl()
        {
            // The lists hold the enum values themselves, so assigning a boxed enum to SelectedItem
            // selects the matching entry.
            cbMode = createCombo(typeof(AllGroupingOptions.AggregationModeEnum));
            cbFunction = createCombo(typeof(AllGroupingOptions.AggregationFunctionEnum));
            cbNullTreatment = createCombo(typeof(AllGroupingOptions.AggregationNullTreatmentEnum));
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 3;
            table.RowCount = 1;
            for (int i = 0; i < 3; i++)
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3F));
            table.Controls.Add(cbMode, 0, 0);
            table.Controls.Add(cbFunction, 1, 0);
            table.Controls.Add(cbNullTreatment, 2, 0);
            Controls.Add(table);
            Height = 24;
        }

        private ComboBox createCombo(Type enumType)
        {
            ComboBox combo = new ComboBox();
            // DropDownList blocks typed text, so each list's selection is always one of the enum
            // values or null.
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Dock = DockStyle.Fill;
            foreach (object value in Enum.GetValues(enumType))
                combo.Items.Add(value);
            combo.SelectedIndexChanged += combo_SelectedIndexChanged;
            return combo;
        }

        /// <summary>
        /// The aggregation setting edited.
        /// </summary>
        public AllGroupingOptions.AggregableNumber Value
        {
            get { return number; }
            set
            {
                number = value;
                // Assigning SelectedItem raises SelectedIndexChanged. Without this guard, setting
                // the mode would copy the function list's previous selection onto the new object
                // before its own function was shown.
                disableEvents = true;
                try
                {
                    // A null value clears all three lists.
                    cbMode.SelectedItem = number != null ? (object)number.Mode : null;
                    cbFunction.SelectedItem = number != null ? (object)number.Function : null;
                    cbNullTreatment.SelectedItem = number != null ? (object)number.NullTreatment : null;
                    updateEnabled();
                }
                finally
                {
                    // The finally block resets the flag even if a selection throws, so later user
                    // changes are still written back.
                    disableEvents = false;
                }
            }
        }

        /// <summary>
        /// The grid row holding this control gives the setting to edit.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // A value given in code before the handle exists takes precedence over the grid
            // lookup.
            if (number != null)
                return;
            // The search walks up the parents to the first AVPropertyGrid and then stops at the
            // break, even when no row matches.
            for (Control parent = Parent; parent != null; parent = parent.Parent)
            {
                AVPropertyGrid grid = parent as AVPropertyGrid;
                if (grid == null)
                    continue;
                // The row whose Component is this control supplies the value; a row value of
                // another type gives null.
                foreach (AVPropertyGrid.IPropertyItem item in grid.Items)
                    if (item.Component == this)
                        Value = item.Value as AllGroupingOptions.AggregableNumber;
                break;
            }
        }

        private void updateEnabled()
        {
            // With mode none or no object at all, the function and empty-value lists are disabled.
            bool aggregated = number != null && number.Mode != AllGroupingOptions.AggregationModeEnum.none;
            cbFunction.Enabled = aggregated;
            cbNullTreatment.Enabled = aggregated;
        }

        private void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes made while Value is being set, or with nothing to edit, are ignored.
            if (disableEvents || number == null)
                return;
            // Each list with a selection is copied back, while a list without one leaves its field
            // unchanged.
            if (cbMode.SelectedItem != null)
                number.Mode = (AllGroupingOptions.AggregationModeEnum)cbMode.SelectedItem;
            if (cbFunction.SelectedItem != null)
                number.Function = (AllGroupingOptions.AggregationFunctionEnum)cbFunction.SelectedItem;
            if (cbNullTreatment.SelectedItem != null)
                number.NullTreatment = (AllGroupingOptions.AggregationNullTreatmentEnum)cbNullTreatment.SelectedItem;
            updateEnabled();
            if (OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);
        }
    }
}
