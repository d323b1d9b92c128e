/*
 * Holds a discount type as an attribute record keyed by IDDiscountType, and a business object that
 * exposes its fields read-only. Every read goes through the single _Attributes instance that the
 * Attributes override returns.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable()]
	public class DiscountTypeAttributes : BaseAttributes
	{
		/// <summary>
		/// int.MinValue marks an ID that is not set, and both IDs start unset.
		/// </summary>
		public int IDDiscountType = int.MinValue;
		public int IDPriceCalculationLevel = int.MinValue;
		public string Description = string.Empty;

		public override int GetPrimaryKey()
		{
			return this.IDDiscountType;
		}

		public override void SetPrimaryKey(int Value)
		{
			this.IDDiscountType = Value;
		}
	}

	/// <summary>
	/// Kind of discount (its ID is the EnumDiscountType code) and the price calculation level
	/// it is applied at.
	/// </summary>
	public class DiscountType : BaseBusinessObject
	{
		private DiscountTypeAttributes _Attributes = new DiscountTypeAttributes();

		/// <summary>
		/// Reads the key straight from the attributes without CheckAttributes, unlike the other two
		/// getters.
		/// </summary>
		public int IDDiscountType { get { return _Attributes.IDDiscountType; } }
		public int IDPriceCalculationLevel { get { CheckAttributes("IDPriceCalculationLevel"); return _Attributes.IDPriceCalculationLevel; } }
		public string Description { get { CheckAttributes("Description"); return _Attributes.Description; } }

		public DiscountType(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public DiscountType(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
	}
}
