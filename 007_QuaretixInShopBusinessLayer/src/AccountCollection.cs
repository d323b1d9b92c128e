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
