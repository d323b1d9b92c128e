/*
 * A BasicCollection subtype whose four constructors forward to the base unchanged; its only
 * addition is a typed int indexer.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DefaultComponentForAssemblyCollection : BasicCollection
	{
		public DefaultComponentForAssemblyCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DefaultComponentForAssemblyCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DefaultComponentForAssemblyCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DefaultComponentForAssemblyCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// Items come back as ComponentForProductCompGroup, the same type the
		/// DefaultComponentForCompGroupCollection indexer returns; an item of another type throws
		/// InvalidCastException at the cast.
		/// </summary>
		public ComponentForProductCompGroup this[int index]
		{
			get { return (ComponentForProductCompGroup)GetObject(index); }
		}
	}
}
