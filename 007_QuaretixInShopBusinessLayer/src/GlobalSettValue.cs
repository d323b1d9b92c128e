using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class GlobalSettValueAttributes : BaseAttributes
	{
		public int IDValue = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDValue;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDValue = Value;
		}
	}

	public class GlobalSettValue : BaseBusinessObject
	{
		private GlobalSettValueAttributes _Attributes = new GlobalSettValueAttributes();

		public int IDValue
		{
			get { return _Attributes.IDValue; }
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
		public GlobalSettValue(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public GlobalSettValue(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public GlobalSettValue(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
