using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class SupplierCollection : BasicCollection
	{
		public SupplierCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public SupplierCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public SupplierCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public SupplierCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Supplier this[int index]
		{
			get { return (Supplier)GetObject(index); }
		}
	}
}
