using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class OrderPaymentMethodAttributes : ISObjectBaseAttributes
	{
		public int IDOrderPaymentMethod = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDOrderPaymentMethod;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderPaymentMethod = Value;
		}
	}

	public class OrderPaymentMethod : ISObjectBase
	{
		private OrderPaymentMethodAttributes _Attributes = new OrderPaymentMethodAttributes();

		public int IDOrderPaymentMethod
		{
			get { return _Attributes.IDOrderPaymentMethod; }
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
		public OrderPaymentMethod(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ORDERPAYMENTMETHOD, inBusinessCore) { }

		public OrderPaymentMethod(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public OrderPaymentMethod(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public OrderPaymentMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.ORDERPAYMENTMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
