/*
 * Collection of packing intervals. It has the four BasicCollection constructors and an indexer
 * typed to PackingInterval.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PackingIntervalCollection : BasicCollection
	{
		public PackingIntervalCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public PackingIntervalCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PackingIntervalCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public PackingIntervalCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// Throws InvalidCastException if the object at that position is not a PackingInterval.
		/// </summary>
		public PackingInterval this[int index]
		{
			get { return (PackingInterval)GetObject(index); }
		}
	}
}
