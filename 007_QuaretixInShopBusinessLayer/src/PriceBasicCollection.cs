using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PriceBasicCollection : BasicCollection
	{
		public PriceBasicCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public PriceBasicCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PriceBasicCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public PriceBasicCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
