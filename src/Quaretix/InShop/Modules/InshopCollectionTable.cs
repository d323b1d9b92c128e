/*
 * Keeps registered collection records in insertion order and looks them up by key, by exact or
 * inherited type, or by tag name. Every search runs from the last record backwards, so when keys
 * or types repeat, the most recently added record wins. The lookups that take no argument read the
 * last record, which is the newest collection.
 */
using System;
using System.Collections;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Tabulka sbirek. Zpristupnuje dulezite vlastnosti, ktere budou pro zivot tabulek.
    /// </summary>
	public class InshopCollectionTable : ArrayList
	{
		/// <summary>
		/// Returns the new record so the caller can still change its paging or lock state.
		/// </summary>
		public InshopCollectionItem Add(string UK, IInShopCollection coll, string item, int pageSize, int pageCount, int pageIndex)
        {
            InshopCollectionItem collitem = new InshopCollectionItem(UK, coll, item, pageSize, pageCount, pageIndex);
            base.Add(collitem);
            return collitem;
        }
		
		public void Remove(string UK)
        {
            // Scanning down from Count-1 keeps RemoveAt from shifting unvisited items and removes
            // only the newest duplicate; for keys A, B, A it removes the third. An unknown key
            // changes nothing.
            for (int i=Count-1;i >= 0;i--)
                if (((InshopCollectionItem)this[i]).UniqueKey==UK)
                {
                    this.RemoveAt(i);
                    return;
                }
        }
        
        /// <summary>
        /// Returns null when no record has the key.
        /// </summary>
        public IInShopCollection GetCollection(string UK)
        {
            IInShopCollection ret = null;
            for (int i=Count-1;i >= 0;i--)
                if (((InshopCollectionItem)this[i]).UniqueKey==UK)
                {
                    ret = ((InshopCollectionItem)this[i]).Collection;
                    break;
                }
            return ret;
        }
        
        /// <summary>
        /// Only the newest record with the key changes; older duplicates keep their flag.
        /// </summary>
        public void LockOrUnlock(string UK,bool Lock)
        {
            for (int i=Count-1;i >= 0;i--)
                if (((InshopCollectionItem)this[i]).UniqueKey==UK)
                {
                    ((InshopCollectionItem)this[i]).Locked = Lock;
                    break;
                }
        }
        
        public IInShopCollection GetCollectionByType(Type type)
        {
        	return GetCollectionByType(type, false);
        }
        
        /// <summary>
        /// Each record is tested first for an exact type match. With withInheritedTypes set, a
        /// collection of a derived class also matches, but a match through an interface alone does
        /// not, because IsSubclassOf ignores interfaces. A record with a null Collection throws
        /// here.
        /// </summary>
        public IInShopCollection GetCollectionByType(Type type, bool withInheritedTypes)
        {
            IInShopCollection ret = null;
            for (int i=Count-1;i >= 0;i--)
            {
                if (((InshopCollectionItem)this[i]).Collection.GetType()==type)
                {
                    ret = ((InshopCollectionItem)this[i]).Collection;
                    break;
                }
                else
                	if(withInheritedTypes && ((InshopCollectionItem)this[i]).Collection.GetType().IsSubclassOf(type))
        			{
                    	ret = ((InshopCollectionItem)this[i]).Collection;
                    	break;
        			}
            }
            return ret;
        }
        
        /// <summary>
        /// Finds the newest unlocked record whose Item lists tagName, comparing ordinally and
        /// ignoring case, so Item "Product;Price" matches "price". Returns an empty string when no
        /// record matches.
        /// </summary>
        public string GetCollectionIdentity(string tagName)
        {
	        for (int i=Count-1;i >= 0;i--)
            {
                if (!((InshopCollectionItem)this[i]).Locked)
                {
                	if (! string.IsNullOrEmpty(((InshopCollectionItem)this[i]).Item) )
                	{
                		// Entries are not trimmed, so " Product" with a leading space does not
                		// match "Product".
                		Array ar = ((InshopCollectionItem)this[i]).Item.Split(';');
                		foreach (string item in ar)
                		{
                			if (item.Equals(tagName, StringComparison.OrdinalIgnoreCase))
                				return ((InshopCollectionItem)this[i]).UniqueKey;
                		}
                	}
                }
            }
            return string.Empty;
        }
        
        public string GetCollectionIdentity()
        {
            string ret = string.Empty;
            if(Count>0)
                ret = ((InshopCollectionItem)this[Count-1]).UniqueKey;
            return ret;
        }
        
        public IInShopCollection GetLastCollection()
        {
            IInShopCollection ret = null;
            if(Count>0)
                ret = ((InshopCollectionItem)this[Count-1]).Collection;
            return ret;
        }
        
        /// <summary>
        /// Unlike the other lookups it does not check for an empty table, so on an empty table the
        /// indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public InshopCollectionItem GetLastRecord()
        {
        	return (InshopCollectionItem)this[Count-1];
        }
        
	}
}
