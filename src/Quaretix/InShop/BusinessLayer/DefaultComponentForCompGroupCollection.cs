/*
 * A BasicCollection subtype that adds a typed int indexer; its four constructors hand their
 * arguments straight to the base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DefaultComponentForCompGroupCollection : BasicCollection
	{
		public DefaultComponentForCompGroupCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DefaultComponentForCompGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DefaultComponentForCompGroupCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DefaultComponentForCompGroupCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// Casts the base object to ComponentForProductCompGroup, so a different item type at that
		/// index fails with InvalidCastException rather than returning null.
		/// </summary>
		public ComponentForProductCompGroup this[int index]
		{
			get { return (ComponentForProductCompGroup)GetObject(index); }
		}
	}
}
