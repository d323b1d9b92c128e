/*
 * Typed collection of ISObjectToProductInfo items on BasicCollection, with forwarding
 * constructors, a casting indexer and a linear search for the first item of an info type that
 * points to a given product.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectToProductInfoCollection : BasicCollection
	{
		public ISObjectToProductInfoCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ISObjectToProductInfoCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ISObjectToProductInfoCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ISObjectToProductInfoCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public ISObjectToProductInfo this[int index]
		{
			get { return (ISObjectToProductInfo)GetObject(index); }
		}

		/// <summary>
		/// The first information of the type about the product, or null.
		/// </summary>
		public ISObjectToProductInfo GetFirstValueForProduct(int IDProduct, int infoType)
		{
			// Scans in index order and stops at the first match, so among duplicates the lowest
			// index wins; items without a Product are skipped before IDProduct is read. Example:
			// items [type 1/product 5, type 2/product 5] and a call with (5, 2) return the item at
			// index 1.
			for (int i = 0; i < Count; i++)
				if (this[i].InfoType == infoType && this[i].Product != null && this[i].Product.IDProduct == IDProduct)
					return this[i];
			return null;
		}
	}
}
