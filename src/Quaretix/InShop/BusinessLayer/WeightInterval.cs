/*
 * Postage prices by weight: a WeightInterval is a weight band from Minimum to Maximum inside a
 * PostageInterval, with a default net and gross price, and each WeightIntervalPriceToCountry row
 * replaces those prices for one country. Both objects keep their data in serializable attribute
 * records whose fields start at int.MinValue and are keyed by IDWeightInterval and IDRow. GetPrice
 * turns a band into a CalcPrice in the delivery method's postage currency. SaveAttrs writes the
 * band before its country prices.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class WeightIntervalAttributes : BaseAttributes
	{
		public int IDWeightInterval = int.MinValue;
		public int IDPostageInterval = int.MinValue;
		/// <summary>
		/// The double fields also start at int.MinValue (-2147483648.0), so an unset value reads as
		/// that number, not 0.
		/// </summary>
		public double Minimum = int.MinValue;
		public double Maximum = int.MinValue;
		public double DefaultPrice = int.MinValue;
		public double DefaultPriceWithVAT = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDWeightInterval;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDWeightInterval = Value;
		}
	}

	/// <summary>
	/// Weight band inside a postage band: its default price and the prices for single countries.
	/// </summary>
	public class WeightInterval : BaseBusinessObject
	{
		private WeightIntervalAttributes _Attributes = new WeightIntervalAttributes();
		private PostageInterval _PostageInterval = null;
		/// <summary>
		/// Created on the first read of WeightIntervalPriceToCountries; SaveAttrs saves it only
		/// once it exists.
		/// </summary>
		private WeightIntervalPriceToCountryCollection _WeightIntervalPriceToCountries = null;

		public int IDWeightInterval
		{
			get { return _Attributes.IDWeightInterval; }
		}

		public int IDPostageInterval
		{
			get { CheckAttributes("IDPostageInterval"); return _Attributes.IDPostageInterval; }
		}

		public double Minimum
		{
			get { CheckAttributes("Minimum"); return _Attributes.Minimum; }
			set { _Attributes.Minimum = SetAttrribute(ref _Attributes.Minimum, value); }
		}

		public double Maximum
		{
			get { CheckAttributes("Maximum"); return _Attributes.Maximum; }
			set { _Attributes.Maximum = SetAttrribute(ref _Attributes.Maximum, value); }
		}

		public double DefaultPrice
		{
			get { CheckAttributes("DefaultPrice"); return _Attributes.DefaultPrice; }
			set { _Attributes.DefaultPrice = SetAttrribute(ref _Attributes.DefaultPrice, value); }
		}

		public double DefaultPriceWithVAT
		{
			get { CheckAttributes("DefaultPriceWithVAT"); return _Attributes.DefaultPriceWithVAT; }
			set { _Attributes.DefaultPriceWithVAT = SetAttrribute(ref _Attributes.DefaultPriceWithVAT, value); }
		}

		public PostageInterval PostageInterval
		{
			// The result is stored in _PostageInterval and passed back in on the next read, looked
			// up by IDPostageInterval.
			get { return _PostageInterval = GetPropertyValue("PostageInterval", _PostageInterval, IDPostageInterval); }
			set { _PostageInterval = SetProperty(_PostageInterval, value, ref _Attributes.IDPostageInterval, value != null ? value.IDPostageInterval : int.MinValue); }
		}

		public WeightIntervalPriceToCountryCollection WeightIntervalPriceToCountries
		{
			get
			{
				if (_WeightIntervalPriceToCountries == null)
					_WeightIntervalPriceToCountries = new WeightIntervalPriceToCountryCollection(_BusinessCore, "WeightIntervalPriceToCountries", this);
				return _WeightIntervalPriceToCountries;
			}
		}

		/// <summary>
		/// Price of the band for the country: the country's own one, else the default one.
		/// </summary>
		public CalcPrice GetPrice(CountryVATRate VatDelivery, Country deliveryCountry)
		{
			// Requires a linked PostageInterval with a DeliveryMethod; when that method has no
			// postage currency, the price module's default currency is used.
			Currency currency = PostageInterval.DeliveryMethod.PostageCurrency ?? _BusinessCore.PriceModule.DefaultCurrency;
			CalcPrice price = new CalcPrice(_BusinessCore, currency, VatDelivery);
			WeightIntervalPriceToCountry p = null;
			// With no delivery country the search is skipped and the default prices apply.
			if (deliveryCountry != null)
			{
				// The first row with a matching IDCountry wins. Example: band defaults 5.00 and
				// 6.05 with rows only for other countries give 5.00 net and 6.05 with VAT for this
				// country.
				for (int i = 0; i < WeightIntervalPriceToCountries.Count; i++)
				{
					if (WeightIntervalPriceToCountries[i].IDCountry == deliveryCountry.IDCountry)
					{
						p = WeightIntervalPriceToCountries[i];
						break;
					}
				}
			}
			// Net and gross both come from the country row when one was found, never one from each
			// source.
			price.Value = p != null ? p.Price : DefaultPrice;
			price.ValueWithVat = p != null ? p.PriceWithVAT : DefaultPriceWithVAT;
			return price;
		}

		/// <summary>
		/// A new band keeps the key of its postage band, which is saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED && _PostageInterval != null)
				_Attributes.IDPostageInterval = _PostageInterval.IDPostageInterval;
			base.SaveAttrs(CheckVersion);
			// Country prices are saved after the band's own row, and only when the collection was
			// loaded.
			if (_WeightIntervalPriceToCountries != null) _WeightIntervalPriceToCountries.SaveCollection(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public WeightInterval(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public WeightInterval(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public WeightInterval(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
	}

	[Serializable]
	public class WeightIntervalPriceToCountryAttributes : BaseAttributes
	{
		/// <summary>
		/// The row key; IDWeightInterval and IDCountry are foreign keys to the band and the
		/// country.
		/// </summary>
		public int IDRow = int.MinValue;
		public int IDWeightInterval = int.MinValue;
		public int IDCountry = int.MinValue;
		/// <summary>
		/// Unset prices start at int.MinValue, as in the band's record.
		/// </summary>
		public double Price = int.MinValue;
		public double PriceWithVAT = int.MinValue;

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
	/// Price of a weight band for one country.
	/// </summary>
	public class WeightIntervalPriceToCountry : BaseBusinessObject
	{
		private WeightIntervalPriceToCountryAttributes _Attributes = new WeightIntervalPriceToCountryAttributes();
		private WeightInterval _WeightInterval = null;
		private Country _Country = null;

		public int IDRow
		{
			get { return _Attributes.IDRow; }
		}

		public int IDWeightInterval
		{
			get { CheckAttributes("IDWeightInterval"); return _Attributes.IDWeightInterval; }
		}

		public int IDCountry
		{
			get { CheckAttributes("IDCountry"); return _Attributes.IDCountry; }
		}

		public double Price
		{
			get { CheckAttributes("Price"); return _Attributes.Price; }
			set { _Attributes.Price = SetAttrribute(ref _Attributes.Price, value); }
		}

		public double PriceWithVAT
		{
			get { CheckAttributes("PriceWithVAT"); return _Attributes.PriceWithVAT; }
			set { _Attributes.PriceWithVAT = SetAttrribute(ref _Attributes.PriceWithVAT, value); }
		}

		public WeightInterval WeightInterval
		{
			// The result is stored in _WeightInterval for the next read and looked up by
			// IDWeightInterval.
			get { return _WeightInterval = GetPropertyValue("WeightInterval", _WeightInterval, IDWeightInterval); }
			// Null clears the link and writes int.MinValue into IDWeightInterval; otherwise the
			// band's own key is written.
			set { _WeightInterval = SetProperty(_WeightInterval, value, ref _Attributes.IDWeightInterval, value != null ? value.IDWeightInterval : int.MinValue); }
		}

		public Country Country
		{
			get { return _Country = GetPropertyValue("Country", _Country, IDCountry); }
			// Null writes int.MinValue into IDCountry, which GetPrice then matches to no delivery
			// country.
			set { _Country = SetProperty(_Country, value, ref _Attributes.IDCountry, value != null ? value.IDCountry : int.MinValue); }
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public WeightIntervalPriceToCountry(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public WeightIntervalPriceToCountry(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public WeightIntervalPriceToCountry(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
	}
}
