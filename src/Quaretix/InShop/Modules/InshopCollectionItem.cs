/*
 * Records one registered collection with its lookup key, a semicolon-separated list of tag names
 * in Item, paging numbers and a lock flag. InshopCollectionTable searches these records by key, by
 * collection type or by tag name.
 */
namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Summary description for InshopCollectionItem.
	/// </summary>
    public class InshopCollectionItem
    {
        private string _UniqueKey;
        private IInShopCollection _Collection;
        private string _Item;
        private int _PageSize;
        private int _PageCount;
        private int _PageIndex;
        /// <summary>
        /// When true, GetCollectionIdentity(string) in InshopCollectionTable skips this record.
        /// </summary>
        private bool _Locked;
       
       
		public string UniqueKey
		{
			get { return _UniqueKey; }
			set { _UniqueKey = value; }
		}
		public bool Locked
		{
			get { return _Locked; }
			set { _Locked = value; }
		}
		public IInShopCollection Collection
		{
			get { return _Collection; }
			set { _Collection = value; }
		}
        
        public string Item
		{
			get { return _Item; }
			set { _Item = value ; }
		}
		public int PageSize
		{
			get { return _PageSize; }
			set { _PageSize = value; }
		}
		public int PageCount
		{
			get { return _PageCount; }
			set { _PageCount = value; }
		}
		public int PageIndex
		{
			get { return _PageIndex; }
			set { _PageIndex = value; }
		}
		                       
        /// <summary>
        /// The paging values are stored as given, and nothing checks that the index lies below the
        /// page count.
        /// </summary>
        public InshopCollectionItem(string UK, IInShopCollection coll, string item,int pageSize, int pageCount, int pageIndex)
        {
            _UniqueKey = UK;
            _Collection = coll;
            _Item = item;
            _PageSize = pageSize; 
            _PageCount = pageCount;
            _PageIndex = pageIndex;
        }

    }
}
