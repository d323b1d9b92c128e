using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A codebook's view of a business collection: one page of it when PageSize is set, sorted by
    /// the property path SortedColumn when SortingEnabled.
    /// </summary>
    public class SortedCollection
    {
        private BasicCollection basicCollection;
        private int pageIndex = 1;
        /// <summary>
        /// View position -> collection position while sorted; null while not sorted.
        /// </summary>
        private int[] order;

        public DesignerInfrastructure Infrastructure;
        public string SortedColumn = String.Empty;
        public bool IsDescSorting;
        public bool SortingEnabled;
        public bool IsFiltered;

        public SortedCollection(BasicCollection basicCollection)
        {
            this.basicCollection = basicCollection;
        }

        public BasicCollection BasicCollection
        {
            get { return basicCollection; }
        }

        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        /// <summary>
        /// The page size of the business collection; 0 shows it whole.
        /// </summary>
        public int PageSize
        {
            get { return basicCollection.PageSize; }
            set { basicCollection.PageSize = value; }
        }

        /// <summary>
        /// Number of items of the whole collection.
        /// </summary>
        public int FullCount
        {
            get { return basicCollection.Count; }
        }

        public int PageCount
        {
            get { return PageSize > 0 ? Math.Max(1, (FullCount + PageSize - 1) / PageSize) : 1; }
        }

        public bool IsLastPage
        {
            get { return pageIndex >= PageCount; }
        }

        private int firstIndex
        {
            get { return PageSize > 0 ? (pageIndex - 1) * PageSize : 0; }
        }

        /// <summary>
        /// Number of items in the view (on the current page when paging).
        /// </summary>
        public int Count
        {
            get { return PageSize > 0 ? Math.Max(0, Math.Min(PageSize, FullCount - firstIndex)) : FullCount; }
        }

        public int VisibleCount
        {
            get { return Count; }
        }

        public object this[int index]
        {
            get { return basicCollection[order != null ? order[index] : firstIndex + index]; }
        }

        /// <summary>
        /// True when both views show the same business collection.
        /// </summary>
        public bool CompareTo(SortedCollection other)
        {
            return other != null && basicCollection.CompareTo(other.basicCollection);
        }

        /// <summary>
        /// Reads the collection again and sorts it when sorting is on.
        /// </summary>
        public void Refresh()
        {
            basicCollection.Refresh();
            order = null;
            if (!SortingEnabled || String.IsNullOrEmpty(SortedColumn) || PageSize > 0)
                return;
            int count = basicCollection.Count;
            object[] keys = new object[count];
            int[] positions = new int[count];
            for (int i = 0; i < count; i++)
            {
                keys[i] = getValue(basicCollection[i], SortedColumn);
                positions[i] = i;
            }
            Comparer<object> comparer = Comparer<object>.Default;
            Array.Sort(keys, positions, Comparer<object>.Create(delegate(object a, object b)
            {
                int result = a == null ? (b == null ? 0 : -1) : (b == null ? 1 : comparer.Compare(a, b));
                return IsDescSorting ? -result : result;
            }));
            order = positions;
        }

        /// <summary>
        /// Value of a dotted property path ("Account.Subject.Name") of an item; null when a part
        /// of the path is null.
        /// </summary>
        private static object getValue(object item, string path)
        {
            foreach (string name in path.Split('.'))
            {
                if (item == null)
                    return null;
                PropertyInfo pi = item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (pi == null)
                    return null;
                item = pi.GetValue(item, null);
            }
            return item is IComparable ? item : (item == null ? null : item.ToString());
        }
    }
}
