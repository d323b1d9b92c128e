/*
 * Typed collection of EetProviderBasicAttrs objects; every constructor forwards to
 * BasicCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class EetProviderBasicAttrsCollection : BasicCollection
	{
		public EetProviderBasicAttrsCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public EetProviderBasicAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public EetProviderBasicAttrsCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public EetProviderBasicAttrsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// Returns the element at the position cast to EetProviderBasicAttrs; unlike the merchant
		/// attribute collection, there is no lookup by name here.
		/// </summary>
		public EetProviderBasicAttrs this[int index]
		{
			get { return (EetProviderBasicAttrs)GetObject(index); }
		}

	}
}
