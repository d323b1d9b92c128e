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
	}
}
