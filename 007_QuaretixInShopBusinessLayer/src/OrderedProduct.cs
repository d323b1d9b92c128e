using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class OrderedProductAttributes : ISObjectBaseAttributes
	{
		public int IDOrderedProduct = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDOrderedProduct;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderedProduct = Value;
		}
	}

	public class OrderedProduct : ISObjectBase
	{
		private OrderedProductAttributes _Attributes = new OrderedProductAttributes();

		public int IDOrderedProduct
		{
			get { return _Attributes.IDOrderedProduct; }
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
		public OrderedProduct(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ORDEREDPRODUCT, inBusinessCore) { }

		public OrderedProduct(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public OrderedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public OrderedProduct(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.ORDEREDPRODUCT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
