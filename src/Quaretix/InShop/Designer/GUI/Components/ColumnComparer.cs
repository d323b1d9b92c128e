/*
 * Sorts grid columns by ascending DisplayIndex and returns 0 when two indices are equal, so a list
 * sort puts columns in DisplayIndex order.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.GUI.Components
{
    class ColumnComparer : IComparer<GridColumn>
    {
        #region IComparer<GridColumn> Members

        public int Compare(GridColumn x, GridColumn y)
        {
            if (x.DisplayIndex == y.DisplayIndex) return 0;
            else if (x.DisplayIndex > y.DisplayIndex) return 1;
            else return -1;
        }

        #endregion
    }
}
