/*
 * Typed collection of ExternalCategoryForProduct items with two lookups: the first item for a
 * given service, and the items of one product grouped into per-product collections. FindByProduct
 * caches the grouping in _table on its first call.
 */
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ExternalCategoryForProductCollection : BasicCollection
	{
		public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ExternalCategoryForProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public ExternalCategoryForProduct this[int index]
		{
			get { return (ExternalCategoryForProduct)GetObject(index); }
		}

		/// <summary>
		/// Built once from the items present at that time; nothing here clears it, so items added
		/// later are not in the groups.
		/// </summary>
		private Dictionary<int, ExternalCategoryForProductCollectionForProduct> _table;

		/// <summary>
		/// The category of the service, or null.
		/// </summary>
		public ExternalCategoryForProduct FindService(EnumExternalService service)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].ExternalService == (short)service) return this[i];
			return null;
		}

		/// <summary>
		/// The items of the product; the grouping by product is built on first use.
		/// </summary>
		internal ExternalCategoryForProductCollectionForProduct FindByProduct(Product product)
		{
			if (_table == null)
			{
				_table = new Dictionary<int, ExternalCategoryForProductCollectionForProduct>();
				for (int i = 0; i < Count; i++)
				{
					ExternalCategoryForProduct item = this[i];
					ExternalCategoryForProductCollectionForProduct coll;
					// Items with IDProduct 5, 7, 5 give two groups: 5 with two items and 7 with
					// one, each owned by its first item's Product.
					if (!_table.TryGetValue(item.IDProduct, out coll))
					{
						coll = new ExternalCategoryForProductCollectionForProduct(_BusinessCore, "ExternalCategoryForProductCollectionForProduct", item.Product);
						coll.ManuallyFilled = true;
						_table.Add(item.IDProduct, coll);
					}
					coll.Add(item);
				}
			}
			ExternalCategoryForProductCollectionForProduct result;
			// A product with no items gets a new empty collection that is not stored, so each such
			// call returns a different instance.
			if (!_table.TryGetValue(product.IDProduct, out result))
			{
				result = new ExternalCategoryForProductCollectionForProduct(_BusinessCore, "ExternalCategoryForProductCollectionForProduct", product);
				result.ManuallyFilled = true;
			}
			return result;
		}
	}
}
