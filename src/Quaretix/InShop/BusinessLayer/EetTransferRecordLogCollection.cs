/*
 * Typed collection of EetTransferRecordLog objects; all four constructors hand their arguments to
 * BasicCollection as they are.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class EetTransferRecordLogCollection : BasicCollection
	{
		public EetTransferRecordLogCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public EetTransferRecordLogCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public EetTransferRecordLogCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public EetTransferRecordLogCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// Casts the GetObject result by position; an element of another type throws
		/// InvalidCastException.
		/// </summary>
		public EetTransferRecordLog this[int index]
		{
			get { return (EetTransferRecordLog)GetObject(index); }
		}
	}
}
