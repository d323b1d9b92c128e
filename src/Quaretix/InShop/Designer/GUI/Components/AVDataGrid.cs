/*
 * Lists records in a virtual-mode grid whose columns are built from a GridDefinition. Width and
 * order changes the user makes are written back to that definition, except while the columns are
 * being built. A header click computes the next sort, lets the owner veto or adjust it, and then
 * reports it so the owner can sort the data. Painting is customised for headers (image, sort
 * triangle, text), for the first visible cell of each row (a coloured stripe marking the record's
 * state), for cell images, and for an EmptyText message when there are no rows.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Record states drawn by the grid at the start of a row (PaintCellStateBitmapEventArgs.State).
    /// </summary>
    public static class IconStates
    {
        /// <summary>
        /// paintCell draws an orange stripe for Changed, a steel-blue stripe for NewerThanServer,
        /// and no stripe for Unchanged or any other value.
        /// </summary>
        public const int Unchanged = 0;
        public const int Changed = 1;
        public const int NewerThanServer = 2;
    }

    /// <summary>
    /// Virtual-mode grid whose columns come from a GridDefinition (saved per account). It sorts by
    /// header click (the owner sorts the data in OnSortedColumnChanged), lets the owner add images
    /// to cells and headers, and shows EmptyText while it has no rows.
    /// </summary>
    public class AVDataGrid : DataGridView
    {
        public delegate void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e);
        public delegate void PaintCellStateBitmap(object sender, PaintCellStateBitmapEventArgs e);
        public delegate void PaintHeaderCellBitmap(object sender, PaintHeaderCellBitmapEventArgs e);
        public delegate void SortedColumnChanged(object sender, SortedColumnChangedEventArgs e);
        public delegate void SortedColumnChanging(object sender, SortedColumnChangingEventArgs e);

        public event PaintCellBitmap OnPaintCellBitmap;
        public event PaintCellStateBitmap OnPaintCellStateBitmap;
        public event PaintHeaderCellBitmap OnPaintHeaderCellBitmap;
        public event SortedColumnChanged OnSortedColumnChanged;
        public event SortedColumnChanging OnSortedColumnChanging;
        /// <summary>
        /// Raised before a column header is painted; the owner can change its cell style.
        /// </summary>
        public event DataGridViewCellPaintingEventHandler BeforePaintHeaderCell;

        private GridDefinition gridDefinition;
        /// <summary>
        /// Index into Columns; -1 means no column is sorted.
        /// </summary>
        private int sortedColumn = -1;
        private SortDirection sortDirection = SortDirection.None;
        private string emptyText = string.Empty;
        /// <summary>
        /// Adding columns and setting DisplayIndex raise the width and display-index events.
        /// Setting one DisplayIndex also shifts other columns, and without this flag those shifted
        /// positions would overwrite definitions that have not been applied yet.
        /// </summary>
        private bool loadingStructure;

        public AVDataGrid()
        {
            DoubleBuffered = true;
            // In virtual mode the grid holds only RowCount, and cell values are requested from the
            // owner.
            VirtualMode = true;
            gridDefinition = new GridDefinition(this);
        }

        public GridDefinition GridDefinition { get { return gridDefinition; } }

        public int SortedColumn
        {
            get { return sortedColumn; }
            // Setting the sort in code only repaints the glyph; it raises no sorting events.
            set { sortedColumn = value; Invalidate(); }
        }

        public SortDirection SortDirection
        {
            get { return sortDirection; }
            set { sortDirection = value; Invalidate(); }
        }

        /// <summary>
        /// Header clicks sort only while this is set.
        /// </summary>
        public bool EnableSorting { get; set; }
        public bool CheckBoxesEnabled { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// The collection whose structure the grid shows (set by LoadStructureFromGridDefinition).
        /// </summary>
        public object Collection { get; set; }
        public string[] ColumnHeaders { get; set; }
        public string[] VisibleColumns { get; set; }

        public string EmptyText
        {
            get { return emptyText; }
            set { emptyText = value; Invalidate(); }
        }

        public bool IsHorizontalScrollBarShowing { get { return HorizontalScrollBar.Visible; } }
        public bool IsVerticalScrollBarShowing { get { return VerticalScrollBar.Visible; } }

        /// <summary>
        /// Builds the grid columns from GridDefinition.Columns (one grid column per definition
        /// column, same index) and sets the row count to the collection's count.
        /// </summary>
        public void LoadStructureFromGridDefinition(object collection)
        {
            loadingStructure = true;
            try
            {
                Collection = collection;
                Columns.Clear();
                foreach (GridColumn gc in gridDefinition.Columns)
                {
                    DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                    column.Name = gc.Name;
                    column.HeaderText = gc.Name;
                    // A width of zero or less falls back to 100 pixels.
                    column.Width = gc.Width > 0 ? gc.Width : 100;
                    column.Visible = gc.Visible;
                    column.DefaultCellStyle.Alignment = gc.Alignment;
                    // Programmatic mode stops the grid from sorting by itself, so sorting stays
                    // with the owner through OnSortedColumnChanged.
                    column.SortMode = DataGridViewColumnSortMode.Programmatic;
                    column.ValueType = gc.PropertyType;
                    // Records the column's grid index so definitions can be matched to grid
                    // columns by index later.
                    gc.Index = Columns.Add(column);
                }
                // Display indexes are applied only once all columns exist, because a DisplayIndex
                // must be below Columns.Count. With 3 columns, a stored DisplayIndex of 5 is
                // ignored and that column keeps the position it was added in.
                foreach (GridColumn gc in gridDefinition.Columns)
                    if (gc.DisplayIndex >= 0 && gc.DisplayIndex < Columns.Count)
                        Columns[gc.Index].DisplayIndex = gc.DisplayIndex;
                ICollection items = collection as ICollection;
                // A collection that is not an ICollection gives zero rows, and EmptyText is then
                // shown.
                RowCount = items != null ? items.Count : 0;
                ColumnHeaders = null;
                VisibleColumns = null;
            }
            finally
            {
                loadingStructure = false;
            }
        }

        protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnDisplayIndexChanged(e);
            GridColumn gc = loadingStructure ? null : gridDefinition.GetColumnByIndex(e.Column.Index);
            if (gc != null)
                gc.DisplayIndex = e.Column.DisplayIndex;
        }

        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            GridColumn gc = loadingStructure ? null : gridDefinition.GetColumnByIndex(e.Column.Index);
            // ColumnsChanged is set only when the width really differs from the stored one.
            if (gc != null && gc.Width != e.Column.Width)
            {
                gc.Width = e.Column.Width;
                gridDefinition.ColumnsChanged = true;
            }
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            if (!EnableSorting || e.Button != MouseButtons.Left || e.ColumnIndex < 0) return;
            GridColumn gc = gridDefinition.GetColumnByIndex(e.ColumnIndex);
            if (gc == null || !gc.CanSort) return;
            // Clicking the column already sorted ascending gives descending. Any other click gives
            // ascending, whether on a new column, on the descending column or with no sort, so
            // clicking never returns to no sort.
            SortDirection direction = e.ColumnIndex == sortedColumn && sortDirection == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
            // The sort key falls back to the column name when the definition has no constraint
            // name.
            string constraintName = string.IsNullOrEmpty(gc.ConstraintName) ? gc.Name : gc.ConstraintName;
            SortedColumnChangingEventArgs changing = new SortedColumnChangingEventArgs(e.ColumnIndex, direction, constraintName);
            if (OnSortedColumnChanging != null)
                OnSortedColumnChanging(this, changing);
            // A vetoed sort leaves the current sort unchanged. Its reason, if any, is shown with
            // the grid's Text as the caption.
            if (changing.SortDisabled)
            {
                if (!string.IsNullOrEmpty(changing.SortDisabledReason))
                    MessageBox.Show(FindForm(), changing.SortDisabledReason, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The values are read back from the event args, so whatever the args hold after the
            // handler runs is applied.
            sortedColumn = changing.ColumnIndex;
            sortDirection = changing.SortDirection;
            Invalidate();
            if (OnSortedColumnChanged != null)
                OnSortedColumnChanged(this, new SortedColumnChangedEventArgs(sortedColumn, sortDirection, changing.ConstraintName));
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            // Data cells already painted by a handler are left alone, but header cells are always
            // repainted here. The top-left corner and row headers fall into neither branch and
            // keep default painting.
            if (e.Handled && e.RowIndex >= 0) return;
            if (e.RowIndex == -1 && e.ColumnIndex >= 0)
                paintHeaderCell(e);
            else if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                paintCell(e);
        }

        private void paintHeaderCell(DataGridViewCellPaintingEventArgs e)
        {
            if (BeforePaintHeaderCell != null)
                BeforePaintHeaderCell(this, e);
            PaintHeaderCellBitmapEventArgs args = new PaintHeaderCellBitmapEventArgs(e);
            if (OnPaintHeaderCellBitmap != null)
                OnPaintHeaderCellBitmap(this, args);
            // Background and borders are painted without the content, because the text is drawn
            // below with room left for the sort triangle.
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
            Image image = args.Image;
            // An explicit Image takes precedence over an ImageList entry. An image index outside
            // the list is ignored.
            if (image == null && args.ImageList != null && args.ImageIndex >= 0 && args.ImageIndex < args.ImageList.Images.Count)
                image = args.ImageList.Images[args.ImageIndex];
            if (image != null)
                e.Graphics.DrawImage(image, e.CellBounds.X + 2 + args.ImageXPos, e.CellBounds.Y + (e.CellBounds.Height - image.Height) / 2 + args.ImageYPos, image.Width, image.Height);
            Rectangle content = args.ContentBounds;
            // The triangle is drawn only when the content is wider than 16 pixels. It is 8 pixels
            // wide, starts 12 pixels from the right and points up for ascending. The text width is
            // then reduced by 14 so the text ends before the triangle.
            if (e.ColumnIndex == sortedColumn && sortDirection != SortDirection.None && content.Width > 16)
            {
                int x = content.Right - 12, y = content.Y + content.Height / 2;
                Point[] glyph = sortDirection == SortDirection.Ascending
                    ? new Point[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 2) }
                    : new Point[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 2) };
                using (Brush brush = new SolidBrush(SystemColors.ControlDark))
                    e.Graphics.FillPolygon(brush, glyph);
                content.Width -= 14;
            }
            // EndEllipsis cuts off header text that does not fit and shows an ellipsis.
            TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font, new Rectangle(content.X + 2, content.Y, content.Width - 4, content.Height), e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            e.Handled = true;
        }

        private void paintCell(DataGridViewCellPaintingEventArgs e)
        {
            // The state stripe goes only in the first visible column, so each row gets one stripe
            // at its left edge. RowID receives the row index.
            if (OnPaintCellStateBitmap != null && e.ColumnIndex == firstDisplayedColumn())
            {
                PaintCellStateBitmapEventArgs state = new PaintCellStateBitmapEventArgs();
                state.RowID = e.RowIndex;
                OnPaintCellStateBitmap(this, state);
                if (state.State == IconStates.Changed || state.State == IconStates.NewerThanServer)
                {
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                    Color color = state.State == IconStates.Changed ? Color.Orange : Color.SteelBlue;
                    using (Brush brush = new SolidBrush(color))
                        e.Graphics.FillRectangle(brush, e.CellBounds.X, e.CellBounds.Y + 1, 3, e.CellBounds.Height - 3);
                    e.Handled = true;
                }
            }
            if (OnPaintCellBitmap == null) return;
            // The args start with image index -1 and no image list, so nothing is drawn unless the
            // handler sets both.
            PaintCellBitmapEventArgs args = new PaintCellBitmapEventArgs(e, -1, null, 0, 0);
            OnPaintCellBitmap(this, args);
            if (args.ImageList == null || args.ImageIndex < 0 || args.ImageIndex >= args.ImageList.Images.Count) return;
            // If the state stripe already painted the cell, it is not painted again, since that
            // would cover the stripe.
            if (!e.Handled)
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            Image image = args.ImageList.Images[args.ImageIndex];
            // Unlike the header image, the cell image is placed at the cell's top-left corner plus
            // the offsets, not centred vertically.
            e.Graphics.DrawImage(image, e.CellBounds.X + args.ImageXPos, e.CellBounds.Y + args.ImageYPos, image.Width, image.Height);
            e.Handled = true;
        }

        private int firstDisplayedColumn()
        {
            DataGridViewColumn column = Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            return column != null ? column.Index : -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The message is drawn below the column headers, centred in grey and wrapped at word
            // breaks.
            if (RowCount == 0 && !string.IsNullOrEmpty(emptyText))
            {
                Rectangle rc = DisplayRectangle;
                int top = ColumnHeadersVisible ? ColumnHeadersHeight : 0;
                rc = new Rectangle(rc.X, rc.Y + top, rc.Width, Math.Max(0, rc.Height - top));
                TextRenderer.DrawText(e.Graphics, emptyText, Font, rc, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            }
        }
    }
}
