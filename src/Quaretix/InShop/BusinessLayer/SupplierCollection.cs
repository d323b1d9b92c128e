/*
 * A typed collection of Supplier objects over BasicCollection: the constructors only forward to
 * the base, the indexer casts each stored object to Supplier, and FindSupplier searches by name.
 */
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

		/// <summary>
		/// The supplier with the name (compared without case), or null.
		/// </summary>
		public Supplier FindSupplier(string name)
		{
			// Linear scan from index 0, so with duplicate names the first match wins; ignoreCase
			// true makes "Wood" and "WOOD" equal.
			for (int i = 0; i < Count; i++)
				if (string.Compare(this[i].Name, name, true) == 0) return this[i];
			return null;
		}
	}
}
