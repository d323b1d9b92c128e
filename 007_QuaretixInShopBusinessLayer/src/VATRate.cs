using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class VATRateAttributes : ISObjectBaseAttributes
	{
		public int IDVATRate = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDVATRate;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDVATRate = Value;
		}
	}

	public class VATRate : ISObjectBase
	{
		private VATRateAttributes _Attributes = new VATRateAttributes();

		public int IDVATRate
		{
			get { return _Attributes.IDVATRate; }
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
		public VATRate(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.VATRATE, inBusinessCore) { }

		public VATRate(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public VATRate(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public VATRate(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.VATRATE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
