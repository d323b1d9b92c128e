using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class DiscountAttributes : ISObjectBaseAttributes
	{
		public int IDDiscount = int.MinValue;
		public short DiscountType = 0;
		public double Value = int.MinValue;
		public double ValueWithVat = int.MinValue;
		public bool IsAbsolute = false;
		public DateTime ValidSince = DateTime.MinValue;
		public DateTime ValidThru = DateTime.MinValue;
		public int IDLevel = int.MinValue;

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
		private Level _Level;
		private RightsHolder _CustomerRightsHolder;

		/// <summary>
		/// Discount types kept for the customer role; the values equal EnumDiscountType.
		/// </summary>
		public enum DiscountTypeConst
		{
			Personal = EnumDiscountType.PERSONAL,
			Special = EnumDiscountType.SPECIAL,
			Action = EnumDiscountType.ACTION,
			Volume = EnumDiscountType.VOLUME
		}

		public int IDDiscount
		{
			get { return _Attributes.IDDiscount; }
		}

		[ExchangeAttrs(true)]
		public short DiscountType
		{
			get
			{
				CheckAttributes("DiscountType");
				return _Attributes.DiscountType;
			}
			set
			{
				_Attributes.DiscountType = SetAttrribute(ref _Attributes.DiscountType, value);
			}
		}

		/// <summary>
		/// Percent, or an amount without VAT when IsAbsolute; int.MinValue when not set.
		/// </summary>
		[ExchangeAttrs(true)]
		public double Value
		{
			get
			{
				CheckAttributes("Value");
				return _Attributes.Value;
			}
			set
			{
				_Attributes.Value = SetAttrribute(ref _Attributes.Value, value);
			}
		}

		[ExchangeAttrs(true)]
		public double ValueWithVat
		{
			get
			{
				CheckAttributes("ValueWithVat");
				return _Attributes.ValueWithVat;
			}
			set
			{
				_Attributes.ValueWithVat = SetAttrribute(ref _Attributes.ValueWithVat, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool IsAbsolute
		{
			get
			{
				CheckAttributes("IsAbsolute");
				return _Attributes.IsAbsolute;
			}
			set
			{
				_Attributes.IsAbsolute = SetAttrribute(ref _Attributes.IsAbsolute, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime ValidSince
		{
			get
			{
				CheckAttributes("ValidSince");
				return _Attributes.ValidSince;
			}
			set
			{
				_Attributes.ValidSince = SetAttrribute(ref _Attributes.ValidSince, value);
			}
		}

		/// <summary>
		/// DateTime.MinValue: valid without end.
		/// </summary>
		[ExchangeAttrs(true)]
		public DateTime ValidThru
		{
			get
			{
				CheckAttributes("ValidThru");
				return _Attributes.ValidThru;
			}
			set
			{
				_Attributes.ValidThru = SetAttrribute(ref _Attributes.ValidThru, value);
			}
		}

		public int IDLevel
		{
			get
			{
				CheckAttributes("IDLevel");
				return _Attributes.IDLevel;
			}
		}

		[ExchangeAttrs(true)]
		public Level Level
		{
			get { return _Level = GetPropertyValue("Level", _Level, IDLevel); }
			set { _Level = SetProperty(_Level, value, ref _Attributes.IDLevel, value != null ? value.IDLevel : int.MinValue); }
		}

		public string TextID
		{
			get { return ISObject.TextID; }
			set { ISObject.TextID = value; }
		}

		/// <summary>
		/// Save writes only the discount, not its link to the customer role.
		/// </summary>
		public bool SaveOnlyDiscount = false;

		/// <summary>
		/// The discount is linked to the rights holder of the customer role.
		/// </summary>
		public bool CustomerDiscount
		{
			get { return IsForCustomerRole(); }
			set
			{
				if (value) AddDiscountToCustomer();
				else RemoveFromCustomer();
			}
		}

		private RightsHolder CustomerRightsHolder
		{
			get
			{
				if (_CustomerRightsHolder == null)
					_CustomerRightsHolder = _BusinessCore.GetRole(EnumRole.CUSTOMER).RightsHolder;
				return _CustomerRightsHolder;
			}
		}

		public bool IsForCustomerRole()
		{
			return CustomerRightsHolder.DiscountsForRightHolder.FindByDiscount(this) != null;
		}

		public void AddDiscountToCustomer()
		{
			CustomerRightsHolder.AddDiscount(this);
		}

		/// <summary>
		/// Drops the link to the customer role made for a discount not saved yet.
		/// </summary>
		public void RemoveFromCustomer()
		{
			CustomerRightsHolder.RemoveNonSavedDiscount(this);
		}

		/// <summary>
		/// Valid today: after ValidSince and not after ValidThru (MinValue: no end).
		/// </summary>
		public bool IsValidDiscount()
		{
			return DateTime.Now > ValidSince && (ValidThru == DateTime.MinValue || ValidThru >= DateTime.Now.Date);
		}

		/// <summary>
		/// As IsValidDiscount(); with CheckValue the discount must also have a value.
		/// </summary>
		public bool IsValidDiscount(bool CheckValue)
		{
			return IsValidDiscount() && (!CheckValue || (Value != int.MinValue && Value != 0));
		}

		/// <summary>
		/// Compares the amounts the two discounts take off the price: below zero when this one
		/// takes less.
		/// </summary>
		public int CompareDiscount(Discount other, double Price)
		{
			return GetAmount(Price).CompareTo(other.GetAmount(Price));
		}

		private double GetAmount(double Price)
		{
			if (Value == int.MinValue) return 0;
			return IsAbsolute ? Value : Price * Value / 100;
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			if (!SaveOnlyDiscount && _CustomerRightsHolder != null)
				_CustomerRightsHolder.Save(CheckVersion);
			SaveOnlyDiscount = false;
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

		/// <summary>
		/// A discount of the level tree cache, built from its proxy without reading the database.
		/// </summary>
		public Discount(BusinessCore inBusinessCore, TreeStructure.DiscountProxy proxy) : base(inBusinessCore)
		{
			_Attributes.IDDiscount = proxy.IDDiscount;
			_Attributes.IDISObject = proxy.IDISObject;
			_Attributes.DiscountType = proxy.DiscountType;
			_Attributes.Value = proxy.Value;
			_Attributes.ValueWithVat = proxy.ValueWithVat;
			_Attributes.IsAbsolute = proxy.IsAbsolute;
			_Attributes.ValidSince = proxy.ValidSince;
			_Attributes.ValidThru = proxy.ValidThru;
			_Attributes.IDLevel = proxy.IDLevel;
			_SaveState = EnumSaveState.UNCHANGED;
		}

		public Discount(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.DISCOUNT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
