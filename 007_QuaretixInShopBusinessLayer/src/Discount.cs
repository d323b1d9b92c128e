using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class DiscountAttributes : ISObjectBaseAttributes
	{
		public int IDDiscount = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDDiscount;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDDiscount = Value;
		}
	}

	public class Discount : ISObjectBase
	{
		private DiscountAttributes _Attributes = new DiscountAttributes();

		public int IDDiscount
		{
			get { return _Attributes.IDDiscount; }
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
		public Discount(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.DISCOUNT, inBusinessCore) { }

		public Discount(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Discount(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Discount(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.DISCOUNT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
