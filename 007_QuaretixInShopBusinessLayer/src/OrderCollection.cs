using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderCollection : BasicCollection
	{
		public OrderCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public OrderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public OrderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Order this[int index]
		{
			get { return (Order)GetObject(index); }
		}

		private SubQueryPageCollection _ReasonsSubQuery = null;
		private SubQueryPageCollection _AuxReasonsSubQuery = null;

		/// <summary>
		/// Processing reasons of the main (or aux) personal data holder of the item at the index,
		/// read for the whole page at once; the holder's own reasons when none are read.
		/// </summary>
		public GDPR.AssignedProcessingReasonCollection GetAssignedProcessingReasons(int index, GDPR.PersonalDataHolder holder, bool aux)
		{
			SubQueryPageCollection subQuery = aux ? _AuxReasonsSubQuery : _ReasonsSubQuery;
			if (subQuery == null)
			{
				subQuery = new SubQueryPageCollection(this, typeof(GDPR.AssignedProcessingReasonCollectionForDataHolder), "IDPersonalDataHolder");
				subQuery.InPropertyIndex = aux ? "IDAuxPersonalDataHolder" : "IDPersonalDataHolder";
				if (aux) _AuxReasonsSubQuery = subQuery; else _ReasonsSubQuery = subQuery;
			}
			GDPR.AssignedProcessingReasonCollection reasons = subQuery.FindValuesByID(index) as GDPR.AssignedProcessingReasonCollection;
			return reasons ?? holder.ProcessingReasons;
		}
	}
}
