using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class PropertyNumericValueAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public double NumericValue = 0;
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
	/// One numeric value of a property among the products, with the number of products having it
	/// (the count is set again from a filtered collection, see PropertyValueCollection).
	/// </summary>
	public class PropertyNumericValue : BaseBusinessObject
	{
		private PropertyNumericValueAttributes _Attributes = new PropertyNumericValueAttributes();

		public double NumericValue
		{
			get { CheckAttributes("NumericValue"); return _Attributes.NumericValue; }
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

		public PropertyNumericValue(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public PropertyNumericValue(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }
	}
}
