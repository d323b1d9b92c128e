/*
 * Holds one grid column's display and binding settings and is tied to the GridDefinition passed
 * in. Only DisplayIndex, Visible and Width report changes: their setters set the owner's
 * ColumnsChanged flag, and only when the new value differs from the stored one. Assigning the same
 * value again leaves the flag alone. All other properties are plain storage.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    public class GridColumn
    {
        /// <summary>
        /// The definition must be non-null before DisplayIndex, Visible or Width is changed,
        /// because those setters write to its ColumnsChanged flag.
        /// </summary>
        public GridColumn(GridDefinition gridDefinition)
        {
            this.gridDefinition = gridDefinition;
        }

        int id;
        int index;
        int displayIndex;
        int nameTextID;
        int nameDescID;
        DataGridViewContentAlignment alignment;
        bool canSort;
        bool visible;
        int width;

        /// <summary>
        /// The string fields start empty rather than null, so string calls and comparisons on a
        /// column that has not been filled in do not throw.
        /// </summary>
        string name = String.Empty;

        string constraintName = String.Empty;

        string propertyFullName = String.Empty;
        Type propertyType;
        GridDefinition gridDefinition;
        bool _MassReplaceDisabled;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public int DisplayIndex
        {
            get { return displayIndex; }
            set 
            {
                // For example, a new column has displayIndex 0, so setting 0 leaves ColumnsChanged
                // as it was, while setting 3 marks it.
                if (displayIndex != value)
                {
                    displayIndex = value; 
                    gridDefinition.ColumnsChanged = true; 
                }
            }
        }

        public bool MassReplaceDisabled { get { return _MassReplaceDisabled; } set { _MassReplaceDisabled = value; } }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        public int NameTextID
        {
            get { return nameTextID; }
            set { nameTextID = value; }
        }

        /// <summary>
        /// Backed by nameDescID; RefreshColumns stores 0 here when the database value is NULL.
        /// </summary>
        public int DescTextID
        {
            get { return nameDescID; }
            set { nameDescID = value; }
        }

        public DataGridViewContentAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public bool CanSort
        {
            get { return canSort; }
            set { canSort = value; }
        }

        public string ConstraintName
        {
            get { return constraintName; }
            set { constraintName = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    gridDefinition.ColumnsChanged = true;
                }
            }
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public int Width
        {
            get { return width; }
            set 
            {
                if (width != value)
                {
                    width = value;
                    gridDefinition.ColumnsChanged = true; 
                }
            }
        }


        public string PropertyFullName
        {
            get { return propertyFullName; }
            set { propertyFullName = value; }
        }

        public Type PropertyType
        {
            get { return propertyType; }
            set { propertyType = value; }
        }
    }
}
