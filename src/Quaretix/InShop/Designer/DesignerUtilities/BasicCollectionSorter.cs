using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.DesignerUtilities
{
    /// <summary>
    /// SortMode converner data
    /// </summary>
    public enum SortMode
    {
        /// <summary>
        /// Ascending order
        /// </summary>
        Ascending = 0,
        /// <summary>
        /// Descending order
        /// </summary>
        Descending = 1
    }

    /// <summary>
    /// Provides collection sorting functionality.
    /// </summary>
    public static class BasicCollectionSorter
    {
        /// <summary>
        /// Sprocess sortring collection of basic objects according to selected property of underlying BaseBusinessObject.
        /// </summary>
        public static List<int> SortCollection(BasicCollection collection, string propertyName, SortMode sortMode)
        {
            // The collection is left untouched; the result lists its indexes in sorted order.
            List<Int32> sortedIndexes = new List<int>(collection.Count);

            for (int idx = 0; idx <= collection.Count - 1; idx++)
                sortedIndexes.Add(idx);

            BasicCollectionSortComparer comparer = new BasicCollectionSortComparer(collection, propertyName);
            // List.Sort is not stable, so the order of equal values between calls is not
            // guaranteed.
            sortedIndexes.Sort(comparer);

            // Descending is the ascending result reversed, so equal items come out in reverse
            // order as well.
            if (sortMode == SortMode.Descending)
            {
                List<Int32> sortedIndexesRev = new List<int>(sortedIndexes.Count);
                for (int idx = sortedIndexes.Count - 1; idx >= 0; idx--)
                    sortedIndexesRev.Add(sortedIndexes[idx]);

                return sortedIndexesRev;
            }
            else
                return sortedIndexes;
        }
    }

    /// <summary>
    /// Provides comparison functionality for indexes of BasicObjects in BasicCollection according to the specified collection property value.
    /// </summary>
    public class BasicCollectionSortComparer : System.Collections.Generic.IComparer<System.Int32>
    {
        private BasicCollection basicCollection;
        private string propertyName;

        public BasicCollectionSortComparer(BasicCollection basicCollection, string propertyName)
        {
            this.basicCollection = basicCollection;
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Comapres collection items according to the underlying property value of basicCollection collection.
        /// </summary>
        public int Compare(int x, int y)
        {
            // no need to protect items comparison against exceptions
            object val1 = ((BaseBusinessObject)basicCollection[x]).GetValue(propertyName);
            object val2 = ((BaseBusinessObject)basicCollection[y]).GetValue(propertyName);

            // The type of the first value picks the comparison, so a second value of a different
            // type throws an invalid cast. Subtracting ints can overflow and flip the sign, for
            // example int.MinValue - 1. A null value throws on the string path.
            if (val1 is int)
                return ((int)val1) - ((int)val2);
            else if (val1 is Int16)
                return ((Int16)val1) - ((Int16)val2);
            else if (val1 is double)
                return ((double)val1).CompareTo(((double)val2));
            else //string
                return string.Compare(val1.ToString(), val2.ToString());
        }
    }
}
