/*
 * Lists processing reason kinds, narrowed by three optional filters whose setters store the value
 * and pass a named condition to setFilterCondition. The indexer casts each item of the base
 * collection to ProcessingReasonKind.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	public class ProcessingReasonKindCollection : BasicCollection
	{
		private bool _EnabledOnly = false;
		private EnumPersonalDataTargetType? _ForTargetType = null;
		private bool _NotExpired = false;

		/// <summary>
		/// Only enabled kinds (constraint Enabled).
		/// </summary>
		public bool EnabledOnly
		{
			get { return _EnabledOnly; }
			set
			{
				_EnabledOnly = value;
				// The condition is passed only when the value is true. Setting false later stores
				// false but calls nothing, so a condition passed earlier is not removed here.
				if (value) setFilterCondition("Enabled", 1);
			}
		}

		/// <summary>
		/// Only kinds of the target type (constraint TargetType).
		/// </summary>
		public EnumPersonalDataTargetType? ForTargetType
		{
			get { return _ForTargetType; }
			set
			{
				_ForTargetType = value;
				// The enum is passed as its short value. Null stores null and passes no condition.
				if (value.HasValue) setFilterCondition("TargetType", (short)value.Value);
			}
		}

		/// <summary>
		/// Only kinds whose fixed expiration has not passed (constraint NotExpired).
		/// </summary>
		public bool NotExpired
		{
			get { return _NotExpired; }
			set
			{
				_NotExpired = value;
				if (value) setFilterCondition("NotExpired", 1);
			}
		}

		public ProcessingReasonKindCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ProcessingReasonKindCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ProcessingReasonKindCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ProcessingReasonKindCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public ProcessingReasonKind this[int index]
		{
			// The cast throws InvalidCastException if the item at index is of another type.
			get { return (ProcessingReasonKind)GetObject(index); }
		}
	}
}
