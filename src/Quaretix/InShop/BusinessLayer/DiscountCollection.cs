using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DiscountCollection : BasicCollection
	{
		public DiscountCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DiscountCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DiscountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Discount this[int index]
		{
			get { return (Discount)GetObject(index); }
		}

		private EnumDiscountType? _DiscountType = null;

		/// <summary>
		/// Limits the collection to discounts of the type (constraint DiscountType).
		/// </summary>
		public EnumDiscountType? DiscountType
		{
			get { return _DiscountType; }
			set
			{
				_DiscountType = value;
				if (value.HasValue) setFilterCondition("DiscountType", (short)value.Value);
			}
		}

		/// <summary>
		/// The first discount of the type, or null.
		/// </summary>
		public Discount GetDiscountByType(EnumDiscountType type)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].DiscountType == (short)type) return this[i];
			return null;
		}

		/// <summary>
		/// The first discount of the type valid today, or null.
		/// </summary>
		public Discount GetApplicableDiscount(EnumDiscountType type)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].DiscountType == (short)type && this[i].IsValidDiscount()) return this[i];
			return null;
		}

		/// <summary>
		/// The first discount of the type given to the customer role, or null.
		/// </summary>
		public Discount FindCustomerRoleDiscount(EnumDiscountType type)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].DiscountType == (short)type && this[i].IsForCustomerRole()) return this[i];
			return null;
		}
	}
}
