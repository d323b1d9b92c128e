/*
 * Collection of ISObjectToISObjectInfo items on BasicCollection. The constructors only forward to
 * the base, and the indexer casts what GetObject returns, so an item of another type throws
 * InvalidCastException when read.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectToISObjectInfoCollection : BasicCollection
	{
		public ISObjectToISObjectInfoCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ISObjectToISObjectInfoCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ISObjectToISObjectInfoCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ISObjectToISObjectInfoCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public ISObjectToISObjectInfo this[int index]
		{
			get { return (ISObjectToISObjectInfo)GetObject(index); }
		}
	}
}
