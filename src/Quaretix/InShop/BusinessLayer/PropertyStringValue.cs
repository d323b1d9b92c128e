using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class PropertyStringValueAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public string StringValue = string.Empty;
		public int ProductCount = 0;

		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}
	}

	/// <summary>
	/// One text value of a property among the products, with the number of products having it
	/// (the count is set again from a filtered collection, see PropertyValueCollection).
	/// </summary>
	public class PropertyStringValue : BaseBusinessObject
	{
		private PropertyStringValueAttributes _Attributes = new PropertyStringValueAttributes();

		public string StringValue
		{
			get { CheckAttributes("StringValue"); return _Attributes.StringValue; }
		}

		public int ProductCount
		{
			get { CheckAttributes("ProductCount"); return _Attributes.ProductCount; }
			set { _Attributes.ProductCount = value; }
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public PropertyStringValue(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public PropertyStringValue(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }
	}
}
