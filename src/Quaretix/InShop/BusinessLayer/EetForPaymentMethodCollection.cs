/*
 * Typed collection of EetForPaymentMethod objects over BasicCollection, with the same four
 * constructor forms as the other collections here.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class EetForPaymentMethodCollection : BasicCollection
	{
		public EetForPaymentMethodCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public EetForPaymentMethodCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public EetForPaymentMethodCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public EetForPaymentMethodCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// Positional access cast from GetObject; an element of another type throws
		/// InvalidCastException.
		/// </summary>
		public EetForPaymentMethod this[int index]
		{
			get { return (EetForPaymentMethod)GetObject(index); }
		}
	}
}
