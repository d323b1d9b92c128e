/*
 * Collection of ordered products. It has the four BasicCollection constructors and adds an indexer
 * typed to OrderedProduct.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderedProductCollection : BasicCollection
	{
		public OrderedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public OrderedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public OrderedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// The cast throws InvalidCastException if GetObject returns an object of another type at
		/// that position.
		/// </summary>
		public OrderedProduct this[int index]
		{
			get { return (OrderedProduct)GetObject(index); }
		}
	}
}
