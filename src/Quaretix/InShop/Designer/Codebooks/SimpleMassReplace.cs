/*
 * Builds a fixed dialog in which the user picks one column of the codebook's grid and one of the
 * selected rows as the source value for a mass fill. The caller sets Infrastructure and CodeBook,
 * plus ColIndex, RowID and Rewrite as starting values, before showing it. The Load handler then
 * loads the texts and fills both lists. Choosing a column refills the row list with each row's
 * value in that column. OK copies the choice back into the public fields and closes with
 * DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Asks which column of the codebook's grid is filled into the selected rows, from which of
    /// them the value is taken (RowID) and whether values already set are overwritten (Rewrite).
    /// </summary>
    public class SimpleMassReplace : Form
    {
        private ComboBox cbColumn;
        private ComboBox cbRow;
        private CheckBox chkRewrite;
        /// <summary>
        /// Maps each position in cbColumn to a grid column index. Only visible columns not disabled
        /// for mass replace get an entry, so positions and grid indexes can differ.
        /// </summary>
        private List<int> columnIndexes = new List<int>();
        /// <summary>
        /// Grid row indexes behind each entry of cbRow, kept sorted ascending.
        /// </summary>
        private List<int> rowIndexes = new List<int>();

        public int ColIndex;
        public int RowID;
        public bool Rewrite;
        public DesignerInfrastructure Infrastructure;
        public BaseCodebook CodeBook;

        public SimpleMassReplace()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 150);

            cbColumn = new ComboBox();
            cbColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            cbColumn.SetBounds(150, 12, 258, 21);
            // The handler is wired before any item is added, so setting SelectedIndex in the Load
            // handler fills the row list.
            cbColumn.SelectedIndexChanged += cbColumn_SelectedIndexChanged;
            cbRow = new ComboBox();
            cbRow.DropDownStyle = ComboBoxStyle.DropDownList;
            cbRow.SetBounds(150, 42, 258, 21);
            chkRewrite = new CheckBox();
            chkRewrite.SetBounds(12, 74, 396, 20);

            Button btnOK = new Button();
            btnOK.SetBounds(252, 115, 75, 23);
            // OK has no DialogResult of its own. btnOK_Click sets one only when both lists have a
            // selection, so otherwise the dialog stays open.
            btnOK.Click += btnOK_Click;
            Button btnCancel = new Button();
            btnCancel.SetBounds(333, 115, 75, 23);
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            // The labels get names so the Load handler can find them through Controls by key.
            Controls.AddRange(new Control[] { createLabel("lblColumn", 15), cbColumn, createLabel("lblRow", 45), cbRow, chkRewrite, btnOK, btnCancel });
            // The buttons are named for the same keyed lookup in the Load handler.
            btnOK.Name = "btnOK";
            btnCancel.Name = "btnCancel";
            Load += SimpleMassReplace_Load;
        }

        private Label createLabel(string name, int top)
        {
            Label label = new Label();
            label.Name = name;
            label.AutoSize = true;
            label.Location = new Point(12, top);
            return label;
        }

        private string getText(string key, string defaultText)
        {
            // Keys are prefixed with "SimpleMassReplace." in the "Normal" section, and a null or
            // empty result falls back to the given English text.
            string text = Infrastructure.LanguageManager.GetString("Normal", "SimpleMassReplace." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        private void SimpleMassReplace_Load(object sender, EventArgs e)
        {
            // Infrastructure and CodeBook are used here without a null check, so both must be set
            // before the form loads.
            Text = getText("Caption", "Fill column");
            Controls["lblColumn"].Text = getText("lblColumn", "Column");
            Controls["lblRow"].Text = getText("lblRow", "Value from row");
            chkRewrite.Text = getText("chkRewrite", "Overwrite values already set");
            Controls["btnOK"].Text = getText("btnOK", "OK");
            Controls["btnCancel"].Text = getText("btnCancel", "Cancel");
            chkRewrite.Checked = Rewrite;

            AVDataGrid grid = CodeBook.DataGrid;
            List<GridColumn> columns = grid.GridDefinition.Columns;
            for (int i = 0; i < columns.Count; i++)
            {
                if (!columns[i].Visible || columns[i].MassReplaceDisabled)
                    continue;
                columnIndexes.Add(i);
                cbColumn.Items.Add(Infrastructure.LanguageManager.GetString(columns[i].NameTextID));
            }

            // The row that supplied RowID stays in the list even when it is not selected. Selected
            // rows 5 and 2 with RowID 7 give the sorted list 2, 5, 7.
            foreach (DataGridViewRow row in grid.SelectedRows)
                rowIndexes.Add(row.Index);
            if (!rowIndexes.Contains(RowID))
                rowIndexes.Add(RowID);
            rowIndexes.Sort();

            // When ColIndex is not among the offered columns, the first offered one is chosen.
            // With no columns SelectedIndex stays -1 and no change event fires, so the row list is
            // filled directly, without values.
            int columnPosition = columnIndexes.IndexOf(ColIndex);
            cbColumn.SelectedIndex = columnPosition >= 0 ? columnPosition : (cbColumn.Items.Count > 0 ? 0 : -1);
            if (cbColumn.SelectedIndex < 0)
                fillRows(-1);
        }

        /// <summary>
        /// Lists the selected rows with their value in the chosen column.
        /// </summary>
        private void fillRows(int columnIndex)
        {
            // The chosen row is kept across refills by its grid index. On the first fill nothing
            // is selected yet, so the RowID row starts selected.
            int selectedRow = cbRow.SelectedIndex >= 0 ? rowIndexes[cbRow.SelectedIndex] : RowID;
            cbRow.Items.Clear();
            AVDataGrid grid = CodeBook.DataGrid;
            foreach (int rowIndex in rowIndexes)
            {
                string value = string.Empty;
                // A column of -1 or an index out of range leaves the value empty instead of
                // throwing.
                if (columnIndex >= 0 && columnIndex < grid.Columns.Count && rowIndex >= 0 && rowIndex < grid.Rows.Count)
                    value = Convert.ToString(grid.Rows[rowIndex].Cells[columnIndex].FormattedValue);
                // Rows are shown one-based: grid row 4 with the value "abc" appears as "5: abc".
                cbRow.Items.Add((rowIndex + 1).ToString() + ": " + value);
            }
            // A refill leaves rowIndexes unchanged, so IndexOf finds the kept row again.
            cbRow.SelectedIndex = rowIndexes.IndexOf(selectedRow);
        }

        private void cbColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            fillRows(cbColumn.SelectedIndex >= 0 ? columnIndexes[cbColumn.SelectedIndex] : -1);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Without a column or a row, the click does nothing and the dialog stays open.
            if (cbColumn.SelectedIndex < 0 || cbRow.SelectedIndex < 0)
                return;
            ColIndex = columnIndexes[cbColumn.SelectedIndex];
            RowID = rowIndexes[cbRow.SelectedIndex];
            Rewrite = chkRewrite.Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
