/*
 * A VAT rate with a description and a lazily created collection of per-country rates. On save the
 * base object is written first, then every loaded country rate gets IDVATRate and the collection
 * is saved. GetPropertiesState reports CHANGED when that collection has changes, even if the own
 * fields do not. IsUsed counts products filtered by the rate's key.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class VATRateAttributes : ISObjectBaseAttributes
	{
		public int IDVATRate = int.MinValue;
		public string Description = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDVATRate;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDVATRate = Value;
		}
	}

	public class VATRate : ISObjectBase
	{
		private VATRateAttributes _Attributes = new VATRateAttributes();
		/// <summary>
		/// Stays null until CountryVATRates is read, and SaveAttrs skips it while null.
		/// </summary>
		private CountryVATRateCollection _CountryVATRates;

		public int IDVATRate
		{
			get { return _Attributes.IDVATRate; }
		}

		[ExchangeAttrs(true)]
		public string Description
		{
			get
			{
				CheckAttributes("Description");
				return _Attributes.Description;
			}
			set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
		}

		/// <summary>
		/// The rate in percent for each country.
		/// </summary>
		[ExchangeAttrs(true, "VATRate")]
		public CountryVATRateCollection CountryVATRates
		{
			get
			{
				if (_CountryVATRates == null)
					_CountryVATRates = new CountryVATRateCollection(_BusinessCore, "CountryVATRatesForVATRate", this);
				return _CountryVATRates;
			}
		}

		/// <summary>
		/// Adds the rate of this VAT rate for the country.
		/// </summary>
		public CountryVATRate AddVatRateForCountry(Country inCountry)
		{
			// The rate is linked to this object before it is added; an unsaved VATRate still has
			// int.MinValue as its key, so SaveAttrs sets the key on every rate after the base
			// save.
			CountryVATRate rate = new CountryVATRate(_BusinessCore, inCountry);
			rate.VATRate = this;
			CountryVATRates.Add(rate);
			return rate;
		}

		/// <summary>
		/// Some product has this VAT rate.
		/// </summary>
		public bool IsUsed()
		{
			// A rate with no key yet cannot be referenced by products, so no query is made.
			if (IDVATRate == int.MinValue) return false;
			ProductCollection products = new ProductCollection(_BusinessCore, "ProductsWithVATRate");
			products.setFilterCondition("IDVATRate", IDVATRate);
			return products.Count > 0;
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			// Runs before the loop, so the loop reads IDVATRate as it stands after the base save.
			base.SaveAttrs(CheckVersion);
			if (_CountryVATRates != null)
			{
				for (int i = 0; i < _CountryVATRates.Count; i++)
					_CountryVATRates[i].SetVATRate(IDVATRate);
				_CountryVATRates.SaveCollection(CheckVersion);
			}
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();
			// Any collection state other than UNCHANGED turns the result into CHANGED; otherwise
			// the base state stands.
			return WriteCollectionToSaveInfos(_CountryVATRates, "CountryVATRates") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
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
		public VATRate(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.VATRATE, inBusinessCore) { }

		public VATRate(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public VATRate(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public VATRate(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.VATRATE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
