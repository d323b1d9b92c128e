/*
 * Holds a role's two keys: IDRole is its primary key and IDRightsHolder is the key of the rights
 * holder it belongs to. In both, int.MinValue means unset. Role reads these keys from
 * RoleAttributes and loads the rights holder object from IDRightsHolder when it is first asked
 * for. It then uses that rights holder to build the role's level discounts. A role is created new
 * with the ROLE object type, or loaded by primary key, from object data, or by external ID within
 * a nest.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class RoleAttributes : ISObjectBaseAttributes
	{
		public int IDRole = int.MinValue;
		public int IDRightsHolder = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDRole;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRole = Value;
		}
	}

	public class Role : ISObjectBase
	{
		private RoleAttributes _Attributes = new RoleAttributes();

		private RightsHolder _RightsHolder;

		public int IDRole
		{
			get { return _Attributes.IDRole; }
		}

		public int IDRightsHolder
		{
			get
			{
				CheckAttributes("IDRightsHolder");
				return _Attributes.IDRightsHolder;
			}
		}

		public RightsHolder RightsHolder
		{
			// The value GetPropertyValue returns is stored in _RightsHolder, and that field is
			// passed back in on the next read.
			get { return _RightsHolder = GetPropertyValue("RightsHolder", _RightsHolder, IDRightsHolder); }
		}

		/// <summary>
		/// Discounts of the role that belong to a level.
		/// </summary>
		internal DiscountCollection GetTreeDiscounts()
		{
			DiscountCollection Discounts = new DiscountCollectionForRightsHolder(_BusinessCore, "LevelDiscountsForRole", this.RightsHolder);
			// Keeps only discounts whose IDLevel is above 0: a discount with IDLevel 5 stays,
			// while one with 0 or int.MinValue is dropped.
			Discounts.setFilterCondition("IDLevel", 0, EnumCompareOperator.HIGHER);
			return Discounts;
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region Constructors
		public Role(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ROLE, inBusinessCore) { }

		public Role(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Role(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Role(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.ROLE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
