using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class OrderDeliveryMethodAttributes : ISObjectBaseAttributes
	{
		public int IDOrderDeliveryMethod = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDOrderDeliveryMethod;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderDeliveryMethod = Value;
		}
	}

	public class OrderDeliveryMethod : ISObjectBase
	{
		private OrderDeliveryMethodAttributes _Attributes = new OrderDeliveryMethodAttributes();

		public int IDOrderDeliveryMethod
		{
			get { return _Attributes.IDOrderDeliveryMethod; }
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
		public OrderDeliveryMethod(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ORDERDELIVERYMETHOD, inBusinessCore) { }

		public OrderDeliveryMethod(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public OrderDeliveryMethod(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public OrderDeliveryMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.ORDERDELIVERYMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
