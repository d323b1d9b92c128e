using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class CurrencyAttributes : ISObjectBaseAttributes
	{
		public int IDCurrency = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDCurrency;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDCurrency = Value;
		}
	}

	public class Currency : ISObjectBase
	{
		private CurrencyAttributes _Attributes = new CurrencyAttributes();

		public int IDCurrency
		{
			get { return _Attributes.IDCurrency; }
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
		public Currency(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.CURRENCY, inBusinessCore) { }

		public Currency(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Currency(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Currency(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.CURRENCY, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
