using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class AccountCollection : BasicCollection
	{
		public AccountCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public AccountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public AccountCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public AccountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Account this[int index]
		{
			get { return (Account)GetObject(index); }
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

		private EnumRole? _IDRole = null;

		/// <summary>
		/// Only the accounts of the role (no filter when not set).
		/// </summary>
		public EnumRole IDRole
		{
			get { return _IDRole ?? 0; }
			set
			{
				_IDRole = value;
				setFilterCondition("IDRole", (int)value);
			}
		}

		private bool? _AccountBuiltIn = null;

		/// <summary>
		/// Only the built-in (true) or only the other (false) accounts; no filter when not set.
		/// </summary>
		public bool? AccountBuiltIn
		{
			get { return _AccountBuiltIn; }
			set
			{
				_AccountBuiltIn = value;
				if (value.HasValue) setFilterCondition("AccountBuiltIn", value.Value ? 1 : 0);
			}
		}
	}
}
