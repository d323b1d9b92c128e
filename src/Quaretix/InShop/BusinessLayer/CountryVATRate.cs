/*
 * Holds a country's rate for one VATRate as a row keyed by IDCountryVATRate, with the foreign keys
 * IDCountry and IDVATRate, plus a typed collection to search such rows. The setters of Rate,
 * Country and VATRate write through the base helpers SetAttrribute and SetProperty. SetProperty
 * gets the foreign key field by ref together with the new key. SetVATRate lets a row that is still
 * to be inserted take its VAT rate key later. The collection's finders return the first match or
 * null.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class CountryVATRateAttributes : BaseAttributes
	{
		public int IDCountryVATRate = int.MinValue;
		public int IDCountry = int.MinValue;
		public int IDVATRate = int.MinValue;
		/// <summary>
		/// Rate is a double but starts at the same int.MinValue marker as the keys.
		/// </summary>
		public double Rate = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDCountryVATRate;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDCountryVATRate = Value;
		}
	}

	public class CountryVATRate : BaseBusinessObject
	{
		private CountryVATRateAttributes _Attributes = new CountryVATRateAttributes();
		private Country _Country;
		private VATRate _VATRate;

		/// <summary>
		/// Unlike the other getters this one reads without CheckAttributes, so it returns the key
		/// field as it stands.
		/// </summary>
		public int IDCountryVATRate
		{
			get { return _Attributes.IDCountryVATRate; }
		}

		public int IDCountry
		{
			get
			{
				CheckAttributes("IDCountry");
				return _Attributes.IDCountry;
			}
		}

		public int IDVATRate
		{
			get
			{
				CheckAttributes("IDVATRate");
				return _Attributes.IDVATRate;
			}
		}

		/// <summary>
		/// VAT in percent.
		/// </summary>
		[ExchangeAttrs(true)]
		public double Rate
		{
			get
			{
				CheckAttributes("Rate");
				return _Attributes.Rate;
			}
			set { _Attributes.Rate = SetAttrribute(ref _Attributes.Rate, value); }
		}

		[ExchangeAttrs(true)]
		public Country Country
		{
			get { return _Country = GetPropertyValue("Country", _Country, IDCountry); }
			// A null country sets IDCountry to int.MinValue; otherwise the key is taken from the
			// country's IDCountry.
			set { _Country = SetProperty(_Country, value, ref _Attributes.IDCountry, value != null ? value.IDCountry : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public VATRate VATRate
		{
			get { return _VATRate = GetPropertyValue("VATRate", _VATRate, IDVATRate); }
			set { _VATRate = SetProperty(_VATRate, value, ref _Attributes.IDVATRate, value != null ? value.IDVATRate : int.MinValue); }
		}

		/// <summary>
		/// A new rate takes the key of its VAT rate once that is saved.
		/// </summary>
		internal void SetVATRate(int IDVATRate)
		{
			// Only a row still to be inserted is changed; for a stored row the call does nothing.
			if (_SaveState == EnumSaveState.INSERTED)
				_Attributes.IDVATRate = IDVATRate;
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// Empty because _Attributes is already created by its field initializer.
		/// </summary>
		protected override void CreateAttributes()
		{
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region Constructors
		public CountryVATRate(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		/// <summary>
		/// A new, empty rate for the country.
		/// </summary>
		public CountryVATRate(BusinessCore inBusinessCore, Country inCountry) : base(inBusinessCore)
		{
			// Assigning through the property setter also sets IDCountry from the country.
			Country = inCountry;
		}

		public CountryVATRate(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public CountryVATRate(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}

	public class CountryVATRateCollection : BasicCollection
	{
		public CountryVATRateCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public CountryVATRateCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public CountryVATRateCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public CountryVATRate this[int index]
		{
			get { return (CountryVATRate)GetObject(index); }
		}

		/// <summary>
		/// Linear scan: the first row with this VAT rate key wins, or null if there is none.
		/// FindValueByCountry below works the same way on IDCountry.
		/// </summary>
		public CountryVATRate FindValueByVATRate(int IDVATRate)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].IDVATRate == IDVATRate) return this[i];
			return null;
		}

		public CountryVATRate FindValueByCountry(int IDCountry)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].IDCountry == IDCountry) return this[i];
			return null;
		}
	}
}
