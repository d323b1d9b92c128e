/*
 * Collection type for component prices, derived from PriceBasicCollection rather than
 * BasicCollection; each of its four constructors only passes its arguments to the base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The collection adds no members, so price handling comes from PriceBasicCollection.
	/// </summary>
	public class ComponentPriceBasicCollection : PriceBasicCollection
	{
		public ComponentPriceBasicCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ComponentPriceBasicCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ComponentPriceBasicCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ComponentPriceBasicCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
