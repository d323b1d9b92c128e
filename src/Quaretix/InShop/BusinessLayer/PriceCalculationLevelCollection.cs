/*
 * Holds PriceCalculationLevel objects: the four constructors pass their arguments unchanged to
 * BasicCollection, which loads and keeps the items, and the indexer only casts the item that
 * GetObject returns at a position.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PriceCalculationLevelCollection : BasicCollection
	{
		public PriceCalculationLevelCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public PriceCalculationLevelCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PriceCalculationLevelCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public PriceCalculationLevelCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public PriceCalculationLevel this[int index]
		{
			get { return (PriceCalculationLevel)GetObject(index); }
		}
	}
}
