/*
 * Typed collection of bookmarks with linear lookups by product ID. FindBookmark returns the first
 * item whose IDProduct matches, or null. RemoveBookmark removes only that first match and then
 * stops.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class BookmarkedProductCollection : BasicCollection
	{
		public BookmarkedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public BookmarkedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public BookmarkedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public BookmarkedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public BookmarkedProduct this[int index]
		{
			get { return (BookmarkedProduct)GetObject(index); }
		}

		/// <summary>
		/// The bookmark of the product, or null.
		/// </summary>
		public BookmarkedProduct FindBookmark(int IDProduct)
		{
			// Each test goes through the indexer, which casts GetObject(i). An item of another
			// type would throw InvalidCastException.
			for (int i = 0; i < Count; i++)
				if (this[i].IDProduct == IDProduct) return this[i];
			return null;
		}

		/// <summary>
		/// Removes the bookmark of the product, when there is one.
		/// </summary>
		public void RemoveBookmark(int IDProduct)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].IDProduct == IDProduct)
				{
					Remove(i);
					// Returning at once leaves any later item with the same product ID in place.
					return;
				}
			}
		}
	}
}
