/*
 * Loads and saves a grid's column layout for one account and one grid variation through stored
 * procedures on the assigned DBEngine. RefreshColumns rebuilds Columns from the database in row
 * order and pushes the stored sort column and direction onto the AVDataGrid. SaveDefinition
 * deletes the stored layout and inserts one row per column inside a single transaction. The grid
 * key is the hash of the grid's Name unless an explicit ID is set. DBEngine must be assigned
 * before either method is called, and both methods also read the wrapped grid's sort state.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Designer.GUI.Components
{
    public class GridDefinition
    {
        /// <summary>
        /// The account starts at -1, which RefreshColumns rejects, so AccountID must be set before
        /// loading. The hash stored here is recomputed anyway at the start of every save or
        /// refresh.
        /// </summary>
        public GridDefinition(AVDataGrid grid)
        {
            accountID = -1;
            this.grid = grid;
            this.columns = new List<GridColumn>();
            this.id = this.grid.Name.GetHashCode();
        }

        /// <summary>
        /// This constructor sets no grid, so ID returns 0 unless a value is assigned explicitly.
        /// </summary>
        public GridDefinition(int accountID)
        {
            this.accountID = accountID;
            this.columns = new List<GridColumn>();
        }

        /// <summary>
        /// Working key passed to the stored procedures; it is set again from _id or from the grid
        /// name hash at the start of SaveDefinition and RefreshColumns.
        /// </summary>
        private int id = 0;
        private int accountID;

        private int descriptionTextID = 0;
        private Type collectionClass;
        private Type collectionItemClass;
        private List<GridColumn> columns;
        private DBEngine dbEngine = null;
        private AVDataGrid grid;
        private bool columnsChanged = false;

        private bool loaded = false;
        public bool Loaded 
        { 
            get { return loaded; } 
        }

        private int gridVariation = 0;
        public int GridVariation { get { return gridVariation; } set { gridVariation = value; } }

        /// <summary>
        /// Explicit key. A value of 0 means it is not set, and the grid name hash is used instead.
        /// </summary>
        private int _id = 0;
        public int ID
        {
            get { if (_id != 0) return _id; else if (grid != null) return grid.Name.GetHashCode(); else return 0; }
            set { _id = value; }
        }
        
        public Type CollectionClass
        {
            get { return collectionClass; }
            set { collectionClass = value; }
        }

        public Type CollectionItemClass
        {
            get { return collectionItemClass; }
            set { collectionItemClass = value; }
        }

        public int DescriptionTextID
        {
            get { return descriptionTextID; }
            set { descriptionTextID = value; }
        }

        public int AccountID 
        {
            get { return accountID; }
            set { accountID = value; }
        }

        public List<GridColumn> Columns { get { return columns; } } 
        public DBEngine DBEngine { get { return dbEngine; } set { dbEngine = value; } }
        public bool ColumnsChanged { get { return columnsChanged; } set { columnsChanged = value; } }

        /// <summary>
        /// Matches on Index, not DisplayIndex. Returns the first match, or null when no column
        /// matches or Columns is null.
        /// </summary>
        public GridColumn GetColumnByIndex(int columnIndex)
        {
            GridColumn gc = null;
            
            if (columns != null)
            {
                foreach (GridColumn g in columns)
                    if (g.Index == columnIndex)
                    {
                        gc = g;
                        break;
                    }
            }
            return gc;
        }

        /// <summary>
        /// Replaces the stored layout with one delete for (id, account, variation) followed by one
        /// insert per column, all in one transaction. An exception from any of these calls rolls
        /// back and returns false, while a missing DBEngine throws instead.
        /// </summary>
        public bool SaveDefinition()
        {
            if (dbEngine == null) throw new Exception("DBEngine is null! You must set DBEngine property first!");
            if (_id == 0) id = grid.Name.GetHashCode(); else id = _id;

            dbEngine.BeginTransaction();
            try
            {
                dbEngine.ExecuteSP("DSG_GridColumnsToAccount_Delete", new object[] { id, accountID, gridVariation });
                foreach (GridColumn column in columns)
                {
                    // Each row records whether this column is the grid's sorted column, matched by
                    // column.Index, and the direction as a bool that is true for anything other
                    // than Ascending. The same direction value is written on every row.
                    dbEngine.ExecuteSP("DSG_GridColumnsToAccount_Insert", new object[] {    id,
                                                                                            accountID,
                                                                                            column.ID,
                                                                                            column.Width, 
                                                                                            column.Visible, 
                                                                                            column.DisplayIndex, 
                                                                                            column.Index == grid.SortedColumn,
                                                                                            grid.SortDirection == SortDirection.Ascending?false:true, 
                                                                                            gridVariation });
                }
                dbEngine.CommitTransaction();
                return true;
            }
            catch 
            { 
                dbEngine.RollbackTransaction(); 
                return false;
            } 
        }

        /// <summary>
        /// Clears Columns first. After a failure, Columns holds only the columns read before the
        /// error, and Loaded keeps its previous value.
        /// </summary>
        public bool RefreshColumns()
        {
            if (dbEngine == null) throw new Exception("DBEngine is null! You must set DBEngine property first!");
            // An AccountID of -1, the grid constructor's default, throws here.
            if (id == -1 || accountID == -1) throw new Exception("GridID or AccountID property is not set!");
            columns.Clear();
            if (_id != 0) id = _id; else id = grid.Name.GetHashCode();

            try
            {
                // Only the first row is read. If there is no row, CollectionClass and
                // CollectionItemClass keep their previous values; an unknown type name gives null.
                using (SqlDataReader reader = dbEngine.ExecuteReader("DSG_Grid_GetInfo", new object[] { id }))
                {
                    if (reader.Read())
                    {
                        collectionClass = Type.GetType(Convert.ToString(reader["strCollectionClass"]));
                        collectionItemClass = Type.GetType(Convert.ToString(reader["strCollectionItemClass"]));
                    }
                }

                int orderingIndex = -1;
                using (SqlDataReader reader = dbEngine.ExecuteReader("DSG_GridColumnsToAccount_Get", new object[] { id, accountID, gridVariation }))
                {
                    // Display order follows the reader's row order: the first row gets 0, the
                    // second gets 1, and so on.
                    int col_index = 0;
                    while (reader.Read())
                    {
                        GridColumn gc = new GridColumn(this);
                        // Setting DisplayIndex, Visible and Width on the new column already flips
                        // ColumnsChanged through the GridColumn setters, which is why the flag is
                        // cleared at the end.
                        gc.DisplayIndex = col_index;
                        col_index++;
                        gc.Name = Convert.ToString(reader["strColumnName"]).ToLower();
                        gc.NameTextID = Convert.ToInt32(reader["intColumnNameTextID"]);
                        if (reader["intColumnNameDescID"] == DBNull.Value) gc.DescTextID = 0;
                        else gc.DescTextID = Convert.ToInt32(reader["intColumnNameDescID"]);

                        // Stored codes 0, 1 and 2 map to middle left, middle center and middle
                        // right; any other value falls back to middle left.
                        switch (Convert.ToInt32(reader["intColumnAlignment"]))
                        {
                            case 0:
                                gc.Alignment = DataGridViewContentAlignment.MiddleLeft;
                                break;
                            case 1:
                                gc.Alignment = DataGridViewContentAlignment.MiddleCenter;
                                break;
                            case 2:
                                gc.Alignment = DataGridViewContentAlignment.MiddleRight;
                                break;
                            default:
                                gc.Alignment = DataGridViewContentAlignment.MiddleLeft;
                                break;
                        }
                        gc.CanSort = Convert.ToBoolean(reader["bitCanSort"]);
                        gc.Visible = Convert.ToBoolean(reader["bitVisible"]);
                        gc.Width = Convert.ToInt32(reader["intWidth"]);
                        gc.ID = Convert.ToInt32(reader["intID"]);
                        gc.PropertyFullName = Convert.ToString(reader["strPropertyFullName"]);
                        string propertyFullTypeName = Convert.ToString(reader["strPropertyType"]);
                        // This overload throws when the type cannot be found and ignores case when
                        // matching. The exception ends the loop and the method returns false.
                        gc.PropertyType = Type.GetType(propertyFullTypeName, true, true);

                        // A NULL value means false. IsDBNull is checked first so that
                        // Convert.ToBoolean never receives DBNull, which it cannot convert.
                        gc.MassReplaceDisabled = !reader.IsDBNull(reader.GetOrdinal("bitMassReplaceDisabled"))
                            && Convert.ToBoolean(reader["bitMassReplaceDisabled"]);

                        // SortedColumn takes the row position, and if several rows are flagged the
                        // last one wins. A true direction means Descending, the same mapping
                        // SaveDefinition writes.
                        if (Convert.ToBoolean(reader["bitSortEnabled"]))
                        {
                            grid.SortedColumn = gc.DisplayIndex;
                            grid.SortDirection = (Convert.ToBoolean(reader["bitSortDirection"])) ? SortDirection.Descending : SortDirection.Ascending;
                        }

                        columns.Add(gc);
                        if (gc.Name.ToLower() == "ordering")
                            orderingIndex = gc.DisplayIndex;
                    }
                }

                // The fallback runs only when the grid's SortedColumn is already -1, since this
                // method does not reset it. For example, rows "id", "Ordering" and "name" with no
                // sort flag give SortedColumn 1, Ascending; the name matches because it was
                // lowercased when read.
                if (grid.SortedColumn == -1 && orderingIndex != -1)
                {
                    // pokud neexistuje žádný sloupec, podle kterého sa má řadit, hledá se sloupec ordering.
                    grid.SortedColumn = orderingIndex;
                    grid.SortDirection = SortDirection.Ascending;
                }

                // Cleared after the columns are built, because building them set the flag.
                columnsChanged = false;
                loaded = true;
                return true;
            }
            catch (Exception e)
            {
                // The error goes only to the console; the caller sees just false.
                System.Console.WriteLine(e.ToString());
                return false;
            }
        }
    }
}
