/*
 * Collection of SoldwithProduct items built directly on BasicCollection, without the sub queries
 * of the selected product collections; each constructor passes its arguments through to the base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class SoldwithProductCollection : BasicCollection
	{
		public SoldwithProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public SoldwithProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public SoldwithProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public SoldwithProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// The explicit cast throws InvalidCastException if the object at that index is not a
		/// SoldwithProduct.
		/// </summary>
		public SoldwithProduct this[int index]
		{
			get { return (SoldwithProduct)GetObject(index); }
		}
	}
}
