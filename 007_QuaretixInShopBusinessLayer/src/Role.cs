using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class RoleAttributes : ISObjectBaseAttributes
	{
		public int IDRole = int.MinValue;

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

		public int IDRole
		{
			get { return _Attributes.IDRole; }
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
