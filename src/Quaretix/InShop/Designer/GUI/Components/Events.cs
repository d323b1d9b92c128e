/*
 * Event argument types for a grid's sort changes and for painting images into cells and header
 * cells. The two sort types carry the column index, sort direction and constraint name passed to
 * their constructors. The changing variant adds SortDisabled and SortDisabledReason, which the
 * constructor leaves as false and null, so a handler can set them and the code that raised the
 * event can read them back. The paint types wrap a DataGridViewCellPaintingEventArgs and start
 * ContentBounds from its CellBounds. Every image field has a setter, so a handler can change what
 * is drawn and where.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Quaretix.InShop.Designer.GUI.Components
{
    public class SortedColumnChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the three values as given with no checks, so a null constraint name or a negative
        /// index passes straight through.
        /// </summary>
        public SortedColumnChangingEventArgs(int columnIndex, SortDirection sortDirection, string constraintName)
        {
            this.columnIndex = columnIndex;
            this.sortDirection = sortDirection;
            this.constraintName = constraintName;
        }

        int columnIndex;
        SortDirection sortDirection;
        string constraintName;
        /// <summary>
        /// Starts as false; nothing in this class sets it, so it becomes true only through the
        /// SortDisabled setter.
        /// </summary>
        bool _sortDisabled;
        /// <summary>
        /// Null until assigned through SortDisabledReason.
        /// </summary>
        string _sortDisabledReason;

        public string ConstraintName 
        {
            get 
            { 
                return constraintName; 
            }
            set 
            { 
                constraintName = value; 
            }
        }
        public SortDirection SortDirection 
        {
            get 
            { 
                return sortDirection; 
            }
            set
            {
                sortDirection = value;
            }
        }
        public int ColumnIndex 
        { 
            get 
            { 
                return columnIndex; 
            }
            set 
            { 
                columnIndex = value; 
            }
        }

        public bool SortDisabled { get { return _sortDisabled; } set { _sortDisabled = value; } }
        public string SortDisabledReason { get { return _sortDisabledReason; } set { _sortDisabledReason = value; } }
    }

    /// <summary>
    /// Carries the same three values as the changing variant, but has no disable flag or reason.
    /// </summary>
    public class SortedColumnChangedEventArgs : EventArgs
    {
        public SortedColumnChangedEventArgs(int columnIndex, SortDirection sortDirection, string constraintName)
        {
            this.columnIndex = columnIndex;
            this.sortDirection = sortDirection;
            this.constraintName = constraintName;
        }

        int columnIndex;
        SortDirection sortDirection;
        string constraintName;

        public string ConstraintName 
        {
            get 
            { 
                return constraintName; 
            }
            set 
            { 
                constraintName = value; 
            }
        }
        public SortDirection SortDirection 
        {
            get 
            { 
                return sortDirection; 
            }
            set
            {
                sortDirection = value;
            }
        }
        public int ColumnIndex 
        { 
            get 
            { 
                return columnIndex; 
            }
            set 
            { 
                columnIndex = value; 
            }
        }
    }

    /// <summary>
    /// A plain class with two public fields, both starting at -1 until a caller assigns them.
    /// </summary>
    public class PaintCellStateBitmapEventArgs
    {
        public PaintCellStateBitmapEventArgs()
        {
        }

        public int State = -1;
        public int RowID = -1;

    }

    public class PaintCellBitmapEventArgs:EventArgs
    {
        /// <summary>
        /// The e argument must be non-null, because its CellBounds is read at once to seed
        /// ContentBounds.
        /// </summary>
        public PaintCellBitmapEventArgs(DataGridViewCellPaintingEventArgs e, int imageIndex, ImageList imageList, int imageXPos, int imageYPos)
        {
            this.e = e;
            this.imageIndex = imageIndex;
            this.imageXPos = imageXPos;
            this.imageYPos = imageYPos;
            this.imageList = imageList;
            // Rectangle is a struct, so ContentBounds is a copy, and later changes to it leave
            // e.CellBounds untouched.
            contentBounds = e.CellBounds;
        }

        int imageXPos;
        int imageYPos;
        ImageList imageList;
        int imageIndex;
        /// <summary>
        /// Exposed only through the read-only GridViewCellPaintingEventArgs property, so the
        /// wrapped painting args cannot be replaced after construction.
        /// </summary>
        DataGridViewCellPaintingEventArgs e;
        Rectangle contentBounds;

        public int ImageXPos 
        {
            get 
            { 
                return imageXPos; 
            }
            set 
            { 
                imageXPos = value; 
            }
        }
        public int ImageYPos 
        {
            get 
            { 
                return imageYPos; 
            }
            set 
            { 
                imageYPos = value; 
            }
        }
        public int ImageIndex 
        {
            get 
            { 
                return imageIndex; 
            }
            set 
            { 
                imageIndex = value; 
            }
        }
        public ImageList ImageList 
        {
            get 
            { 
                return imageList; 
            }
            set 
            { 
                imageList = value; 
            }
        }
        public Rectangle ContentBounds 
        {
            get 
            { 
                return contentBounds; 
            }
            set 
            { 
                contentBounds = value; 
            }
        }
        public DataGridViewCellPaintingEventArgs GridViewCellPaintingEventArgs 
        { 
            get 
            { 
                return e; 
            }
        }
    }

    public class PaintHeaderCellBitmapEventArgs : EventArgs
    {
        /// <summary>
        /// Only the painting args are taken. ImageIndex and both positions start at 0, and
        /// ImageList and Image start as null, until a handler sets them.
        /// </summary>
        public PaintHeaderCellBitmapEventArgs(DataGridViewCellPaintingEventArgs e)
        {
            this.e = e;
            contentBounds = e.CellBounds;
        }

        int imageXPos;
        int imageYPos;
        ImageList imageList;
        /// <summary>
        /// A standalone image kept alongside the ImageList and ImageIndex pair; this class does not
        /// decide which of them gets drawn.
        /// </summary>
        Image image;
        int imageIndex;
        DataGridViewCellPaintingEventArgs e;
        Rectangle contentBounds;

        public int ImageXPos 
        {
            get 
            { 
                return imageXPos; 
            }
            set 
            { 
                imageXPos = value; 
            }
        }
        public int ImageYPos 
        {
            get 
            { 
                return imageYPos; 
            }
            set 
            { 
                imageYPos = value; 
            }
        }

        public int ImageIndex 
        {
            get 
            { 
                return imageIndex; 
            }
            set 
            { 
                imageIndex = value; 
            }
        }
        public ImageList ImageList 
        {
            get 
            { 
                return imageList; 
            }
            set 
            { 
                imageList = value; 
            }
        }
        public Image Image 
        {
            get 
            { 
                return image; 
            }
            set 
            { 
                image = value; 
            }
        }
        public Rectangle ContentBounds 
        {
            get 
            { 
                return contentBounds; 
            }
            set 
            { 
                contentBounds = value; 
            }
        }
        public DataGridViewCellPaintingEventArgs GridViewCellPaintingEventArgs 
        { 
            get 
            { 
                return e; 
            }
        }

    }
}
