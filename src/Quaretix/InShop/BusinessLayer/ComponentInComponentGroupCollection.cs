/*
 * Typed list of ComponentInComponentGroup objects; its four constructors only forward to
 * BasicCollection, and its indexer casts the base items.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentInComponentGroupCollection : BasicCollection
	{
		public ComponentInComponentGroupCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ComponentInComponentGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ComponentInComponentGroupCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ComponentInComponentGroupCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// The cast throws InvalidCastException if the item at the index is of another type.
		/// </summary>
		public ComponentInComponentGroup this[int index]
		{
			get { return (ComponentInComponentGroup)GetObject(index); }
		}
	}
}
