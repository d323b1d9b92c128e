/*
 * Shows a grid's column definitions as a checked list in display order, where the check mark is
 * visibility and Up and Down change the position. LoadDefinition must be called before the dialog
 * is shown, because it sets the grid that columnText and SaveDefinition read. OK and Cancel only
 * close the dialog, so the caller has to call SaveDefinition itself after OK. The columns list and
 * the list box items are kept index for index, which lets SaveDefinition take both the order and
 * the check state from position i.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.GridEditor
{
    /// <summary>
    /// Lets the user show, hide and reorder the columns of a grid; SaveDefinition writes the
    /// choice to the grid and to its stored GridDefinition.
    /// </summary>
    public class GridDefinitionEditorForm : Form
    {
        private AVDataGrid grid;
        /// <summary>
        /// Always in the same order as the list box items; moveColumn moves an entry in both
        /// together.
        /// </summary>
        private List<GridColumn> columns = new List<GridColumn>();
        private CheckedListBox lbColumns = new CheckedListBox();
        private Button btnUp = new Button();
        private Button btnDown = new Button();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public GridDefinitionEditorForm()
        {
            Text = "Grid columns";
            ClientSize = new Size(360, 320);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            lbColumns.SetBounds(8, 8, 256, 304);
            lbColumns.CheckOnClick = true;
            btnUp.SetBounds(272, 8, 80, 24);
            btnUp.Text = "Up";
            btnUp.Click += delegate { moveColumn(-1); };
            btnDown.SetBounds(272, 40, 80, 24);
            btnDown.Text = "Down";
            btnDown.Click += delegate { moveColumn(1); };
            btnOK.SetBounds(272, 256, 80, 24);
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.SetBounds(272, 288, 80, 24);
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lbColumns, btnUp, btnDown, btnOK, btnCancel });
        }

        public void LoadDefinition(AVDataGrid grid)
        {
            // The grid is stored first because columnText, called in the loop below, reads
            // grid.Columns.
            this.grid = grid;
            columns.Clear();
            columns.AddRange(grid.GridDefinition.Columns);
            // List.Sort is not stable, so columns with equal DisplayIndex may come out in any
            // order.
            columns.Sort(delegate(GridColumn a, GridColumn b) { return a.DisplayIndex.CompareTo(b.DisplayIndex); });
            lbColumns.Items.Clear();
            foreach (GridColumn column in columns)
                lbColumns.Items.Add(columnText(column), column.Visible);
        }

        public void SaveDefinition()
        {
            for (int i = 0; i < columns.Count; i++)
            {
                GridColumn column = columns[i];
                column.Visible = lbColumns.GetItemChecked(i);
                // The list position becomes the display index, so a column moved from the third
                // place to the top gets 0.
                column.DisplayIndex = i;
                // A definition whose Index has no grid column changes only in the definition.
                if (column.Index >= 0 && column.Index < grid.Columns.Count)
                {
                    grid.Columns[column.Index].Visible = column.Visible;
                    grid.Columns[column.Index].DisplayIndex = i;
                }
            }
            // The definition is written to storage only when it reports changed columns and has a
            // DBEngine. The flag is cleared only if that save returns true, so a failed save
            // leaves it set.
            if (grid.GridDefinition.ColumnsChanged && grid.GridDefinition.DBEngine != null && grid.GridDefinition.SaveDefinition())
                grid.GridDefinition.ColumnsChanged = false;
        }

        private string columnText(GridColumn column)
        {
            // Uses the grid column's header text, and falls back to the definition's name when the
            // index is out of range or the header is empty.
            if (column.Index >= 0 && column.Index < grid.Columns.Count && !string.IsNullOrEmpty(grid.Columns[column.Index].HeaderText))
                return grid.Columns[column.Index].HeaderText;
            return column.Name;
        }

        private void moveColumn(int step)
        {
            // step is -1 for Up and 1 for Down. Nothing happens without a selection or at either
            // end; for example, Up on item 0 gives target -1.
            int index = lbColumns.SelectedIndex;
            int target = index + step;
            if (index < 0 || target < 0 || target >= columns.Count)
                return;
            GridColumn column = columns[index];
            // The check state is read before the removal, because a reinserted item starts
            // unchecked.
            bool visible = lbColumns.GetItemChecked(index);
            columns.RemoveAt(index);
            columns.Insert(target, column);
            lbColumns.Items.RemoveAt(index);
            lbColumns.Items.Insert(target, columnText(column));
            lbColumns.SetItemChecked(target, visible);
            // Keeping the selection on the moved item lets repeated clicks keep moving it.
            lbColumns.SelectedIndex = target;
        }
    }
}
