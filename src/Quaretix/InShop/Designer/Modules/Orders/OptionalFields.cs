/*
 * Shows an order's optional fields in a two-column name and value grid and writes user edits back
 * to the order. Setting Order rebuilds the rows, links each row to its field through Tag and locks
 * the name cell, while _loading keeps that rebuild from being taken as edits. A later cell change
 * either updates the linked field's value or, for an unlinked row that has a name, asks the order
 * to add a new field and links the row to it. Both paths then raise OnChanged.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// Table of the order's optional fields (name and value); values are edited in the order's
    /// objects and saved with the order, new rows add fields.
    /// </summary>
    public class OptionalFields : UserControl
    {
        /// <summary>
        /// Raised only after a user edit has been written to the order, never during a rebuild of
        /// the rows.
        /// </summary>
        public event EventHandler OnChanged;

        private DesignerInfrastructure _infrastructure;
        private Order _order;
        /// <summary>
        /// True while the Order setter fills the grid, so the CellValueChanged events fired by
        /// Rows.Add are ignored.
        /// </summary>
        private bool _loading;
        private DataGridView dgvFields;

        public OptionalFields(DesignerInfrastructure infrastructure)
        {
            _infrastructure = infrastructure;
            dgvFields = new DataGridView();
            dgvFields.Dock = DockStyle.Fill;
            dgvFields.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvFields.AllowUserToDeleteRows = false;
            dgvFields.RowHeadersVisible = false;
            // The change handler reads the name from Cells[0] and the value from Cells[1], so
            // these two columns must stay in this order.
            dgvFields.Columns.Add("Name", infrastructure.LanguageManager.GetString("OrdersCodebookEdit.OptionalFields.Name"));
            dgvFields.Columns.Add("Value", infrastructure.LanguageManager.GetString("OrdersCodebookEdit.OptionalFields.Value"));
            dgvFields.CellValueChanged += dgvFields_CellValueChanged;
            Controls.Add(dgvFields);
        }

        public Order Order
        {
            get { return _order; }
            set
            {
                // A null order just empties the grid; the early return still runs the finally
                // block, so _loading is reset.
                _order = value;
                _loading = true;
                try
                {
                    dgvFields.Rows.Clear();
                    if (_order == null)
                        return;
                    for (int i = 0; i < _order.OrderOptionalFields.Count; i++)
                    {
                        OrderOptionalField optionalField = _order.OrderOptionalFields[i];
                        int row = dgvFields.Rows.Add(optionalField.Name, optionalField.Value);
                        // The Tag marks a row as an existing field; untagged rows are treated as
                        // new by the change handler.
                        dgvFields.Rows[row].Tag = optionalField;
                        dgvFields.Rows[row].Cells[0].ReadOnly = true;
                    }
                }
                finally
                {
                    _loading = false;
                }
            }
        }

        private void dgvFields_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A negative RowIndex means the header row, which has no field behind it.
            if (_loading || _order == null || e.RowIndex < 0)
                return;
            DataGridViewRow row = dgvFields.Rows[e.RowIndex];
            string name = Convert.ToString(row.Cells[0].Value);
            string value = Convert.ToString(row.Cells[1].Value);
            OrderOptionalField optionalField = row.Tag as OrderOptionalField;
            // A row typed into the grid's new-row line starts untagged. If its value is entered
            // first, for example "5", nothing is saved; once the name "Gift" is typed,
            // AddNewOrderOptionalField("Gift", "5") is called with the value already entered.
            if (optionalField == null)
            {
                // A new row becomes a field once it has a name.
                if (string.IsNullOrEmpty(name))
                    return;
                optionalField = _order.AddNewOrderOptionalField(name, value);
                row.Tag = optionalField;
                // Locking the name right after creation keeps the row's name and the created
                // field's name the same.
                row.Cells[0].ReadOnly = true;
            }
            else
                optionalField.Value = value;
            if (OnChanged != null)
                OnChanged(this, EventArgs.Empty);
        }
    }
}
