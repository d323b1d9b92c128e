/*
 * Holds two property name strings and a value of any type for an ordered product, as an
 * ISObjectBase of type DECIDEDPROPERTY keyed by IDDecidedProductProperty. Getters call
 * CheckAttributes before reading a field, and setters go through SetAttrribute. The attributes
 * object is created by its field initializer, so CreateAttributes is empty.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class DecidedProductPropertyAttributes : ISObjectBaseAttributes
	{
		public int IDDecidedProductProperty = int.MinValue;
		public string PropertyNameForMerch = string.Empty;
		public string PropertyNameForCust = string.Empty;
		/// <summary>
		/// Typed object, so value types are boxed and callers must cast on reading; null is the
		/// not-set state.
		/// </summary>
		public object ValueForMerch = null;

		public override int GetPrimaryKey()
		{
			return IDDecidedProductProperty;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDDecidedProductProperty = Value;
		}
	}

	/// <summary>
	/// A property of an ordered product as the customer decided it: the property's names and the
	/// value chosen.
	/// </summary>
	public class DecidedProductProperty : ISObjectBase
	{
		private DecidedProductPropertyAttributes _Attributes = new DecidedProductPropertyAttributes();

		public int IDDecidedProductProperty
		{
			// Read without CheckAttributes, returning the field as it stands, which is
			// int.MinValue until a key is assigned.
			get { return _Attributes.IDDecidedProductProperty; }
		}

		public string PropertyNameForMerch
		{
			get
			{
				CheckAttributes("PropertyNameForMerch");
				return _Attributes.PropertyNameForMerch;
			}
			set { _Attributes.PropertyNameForMerch = SetAttrribute(ref _Attributes.PropertyNameForMerch, value); }
		}

		public string PropertyNameForCust
		{
			get
			{
				CheckAttributes("PropertyNameForCust");
				return _Attributes.PropertyNameForCust;
			}
			set { _Attributes.PropertyNameForCust = SetAttrribute(ref _Attributes.PropertyNameForCust, value); }
		}

		public object ValueForMerch
		{
			get
			{
				CheckAttributes("ValueForMerch");
				return _Attributes.ValueForMerch;
			}
			set { _Attributes.ValueForMerch = SetAttrribute(ref _Attributes.ValueForMerch, value); }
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
			// Uses the shared base module, as CountryVATRate does.
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Only this constructor passes the DECIDEDPROPERTY object type; the key and data
		/// constructors go straight to the base.
		/// </summary>
		public DecidedProductProperty(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.DECIDEDPROPERTY, inBusinessCore) { }

		public DecidedProductProperty(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public DecidedProductProperty(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
