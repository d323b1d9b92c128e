using System;
using System.Collections;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Base of the shop collections: a list of items with a record cursor (RecNo) moved by
    /// First, Last, Next and Prev.
    /// </summary>
    public class InShopCollection : CollectionBase, IInShopCollection
    {
        private int _RecNo = -1;

        public InShopCollection()
        {
        }

        /// <summary>
        /// A collection holding the items of the array.
        /// </summary>
        public InShopCollection(Array collection)
        {
            if (collection != null) InnerList.AddRange(collection);
        }

        public new virtual int Count
        {
            get { return List.Count; }
        }

        public virtual object this[int index]
        {
            get { return List[index]; }
        }

        /// <summary>
        /// Index of the current record; -1 before the first one.
        /// </summary>
        public int RecNo
        {
            get { return _RecNo; }
            set { _RecNo = value; }
        }

        /// <summary>
        /// The item at RecNo, or null when the cursor is outside the collection.
        /// </summary>
        public virtual IInShopItem CurrentItem()
        {
            if (_RecNo < 0 || _RecNo >= Count) return null;
            return this[_RecNo] as IInShopItem;
        }

        /// <summary>
        /// The cursor is before the first record.
        /// </summary>
        public bool Bof()
        {
            return _RecNo < 0 || Count == 0;
        }

        /// <summary>
        /// The cursor is after the last record.
        /// </summary>
        public bool Eof()
        {
            return _RecNo >= Count || Count == 0;
        }

        public bool First()
        {
            _RecNo = 0;
            return Count > 0;
        }

        public bool Last()
        {
            _RecNo = Count - 1;
            return Count > 0;
        }

        public bool Next()
        {
            if (_RecNo < Count) _RecNo++;
            return _RecNo < Count;
        }

        /// <summary>
        /// Enumerator over the same cursor (typed collections that are their own enumerator hide
        /// it): MoveNext is Next, Reset puts the cursor before the first record.
        /// </summary>
        public object Current
        {
            get { return this[_RecNo]; }
        }

        public bool MoveNext()
        {
            return Next();
        }

        public void Reset()
        {
            _RecNo = -1;
        }

        public bool Prev()
        {
            if (_RecNo >= 0) _RecNo--;
            return _RecNo >= 0;
        }
    }
}
