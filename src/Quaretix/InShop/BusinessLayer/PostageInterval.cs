/*
 * Postage band of a delivery method. Its record stores minimum and maximum bounds, a lump price
 * with and without VAT, and the AlwaysUseLumpPrice flag, and it owns a lazily built collection of
 * weight bands. Prices come back as CalcPrice objects. The lump price comes from a per-country row
 * when one exists and from the band otherwise; parcel prices come from the weight band that
 * FindWeightInterval picks. On save, the band takes its cached delivery method's key, writes
 * itself, and then saves the weight bands if they were loaded.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Keys, bounds and prices start at int.MinValue, which marks "not yet set". AlwaysUseLumpPrice
	/// starts false.
	/// </summary>
	[Serializable]
	public class PostageIntervalAttributes : BaseAttributes
	{
		public int IDPostageInterval = int.MinValue;
		public int IDDeliveryMethod = int.MinValue;
		public double Minimum = int.MinValue;
		public double Maximum = int.MinValue;
		public double LumpPrice = int.MinValue;
		public double LumpPriceWithVAT = int.MinValue;
		public bool AlwaysUseLumpPrice = false;

		/// <summary>
		/// IDPostageInterval serves as the primary key for both reading and setting.
		/// </summary>
		public override int GetPrimaryKey()
		{
			return IDPostageInterval;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPostageInterval = Value;
		}
	}

	public class PostageInterval : BaseBusinessObject
	{
		private PostageIntervalAttributes _Attributes = new PostageIntervalAttributes();
		private DeliveryMethod _DeliveryMethod;
		/// <summary>
		/// Stays null until WeightIntervals is read. SaveAttrs relies on this to skip weight bands
		/// that were never loaded.
		/// </summary>
		private WeightIntervalCollection _WeightIntervals;

		public int IDPostageInterval
		{
			get { return _Attributes.IDPostageInterval; }
		}

		public int IDDeliveryMethod
		{
			get
			{
				CheckAttributes("IDDeliveryMethod");
				return _Attributes.IDDeliveryMethod;
			}
		}

		[ExchangeAttrs(true)]
		public double Minimum
		{
			get
			{
				CheckAttributes("Minimum");
				return _Attributes.Minimum;
			}
			set { _Attributes.Minimum = SetAttrribute(ref _Attributes.Minimum, value); }
		}

		[ExchangeAttrs(true)]
		public double Maximum
		{
			get
			{
				CheckAttributes("Maximum");
				return _Attributes.Maximum;
			}
			set { _Attributes.Maximum = SetAttrribute(ref _Attributes.Maximum, value); }
		}

		[ExchangeAttrs(true)]
		public double LumpPrice
		{
			get
			{
				CheckAttributes("LumpPrice");
				return _Attributes.LumpPrice;
			}
			set { _Attributes.LumpPrice = SetAttrribute(ref _Attributes.LumpPrice, value); }
		}

		[ExchangeAttrs(true)]
		public double LumpPriceWithVAT
		{
			get
			{
				CheckAttributes("LumpPriceWithVAT");
				return _Attributes.LumpPriceWithVAT;
			}
			set { _Attributes.LumpPriceWithVAT = SetAttrribute(ref _Attributes.LumpPriceWithVAT, value); }
		}

		/// <summary>
		/// Aliases for the lump price pair: DefaultPrice reads and writes LumpPrice, and
		/// DefaultPriceWithVAT reads and writes LumpPriceWithVAT.
		/// </summary>
		public double DefaultPrice { get { return LumpPrice; } set { LumpPrice = value; } }
		public double DefaultPriceWithVAT { get { return LumpPriceWithVAT; } set { LumpPriceWithVAT = value; } }

		public bool AlwaysUseLumpPrice
		{
			get { CheckAttributes("AlwaysUseLumpPrice"); return _Attributes.AlwaysUseLumpPrice; }
			set { _Attributes.AlwaysUseLumpPrice = SetAttrribute(ref _Attributes.AlwaysUseLumpPrice, value); }
		}

		public DeliveryMethod DeliveryMethod
		{
			// Resolves the delivery method from IDDeliveryMethod and caches it in _DeliveryMethod.
			get { return _DeliveryMethod = GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod); }
			// Setting null writes int.MinValue into IDDeliveryMethod. Otherwise the method's own
			// key is written.
			set { _DeliveryMethod = SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : int.MinValue); }
		}

		/// <summary>
		/// Weight bands of the postage band.
		/// </summary>
		public WeightIntervalCollection WeightIntervals
		{
			get
			{
				// Built once on first read, with this band as owner, then reused.
				if (_WeightIntervals == null)
					_WeightIntervals = new WeightIntervalCollection(_BusinessCore, "WeightIntervals", this);
				return _WeightIntervals;
			}
		}

		private PostageIntervalLumpPriceToCountry GetLumpPriceToCountry(int IDCountry)
		{
			// A band still at int.MinValue has no key, so no country row can be looked up for it.
			if (IDPostageInterval == int.MinValue) return null;
			try
			{
				// The row is found by band key and country key. EdbItmNotExists from that
				// constructor means the country has no price of its own, which is returned as
				// null.
				return new PostageIntervalLumpPriceToCountry(_BusinessCore, IDPostageInterval, IDCountry);
			}
			catch (EdbItmNotExists)
			{
				return null;
			}
		}

		/// <summary>
		/// Lump price of the band for the country; int.MinValue when the country has none.
		/// </summary>
		public double GetPriceForCountry(int IDCountry)
		{
			PostageIntervalLumpPriceToCountry p = GetLumpPriceToCountry(IDCountry);
			// Example: a country row priced 7 returns 7. Without a row the result is int.MinValue,
			// not the band's LumpPrice.
			return p != null ? p.Price : int.MinValue;
		}

		public double GetPriceWithVatForCountry(int IDCountry)
		{
			PostageIntervalLumpPriceToCountry p = GetLumpPriceToCountry(IDCountry);
			// Repeats the lookup done by GetPriceForCountry and returns the with-VAT price, or
			// int.MinValue when there is no row.
			return p != null ? p.PriceWithVAT : int.MinValue;
		}

		/// <summary>
		/// Lump price of the band: the country's own one, else the band's.
		/// </summary>
		public CalcPrice GetLumpPrice(CountryVATRate VatDelivery, Country deliveryCountry)
		{
			// Uses the delivery method's postage currency when it is set, else the price module's
			// default currency. The method comes through the DeliveryMethod property, which
			// resolves it from IDDeliveryMethod.
			Currency currency = DeliveryMethod.PostageCurrency ?? _BusinessCore.PriceModule.DefaultCurrency;
			CalcPrice price = new CalcPrice(_BusinessCore, currency, VatDelivery);
			// A null country skips the lookup. Example: a band of 5 and 6.05 with a country row of
			// 7 and 8.47 gives 7 and 8.47, and without the row gives 5 and 6.05. Both values
			// always come from the same source.
			PostageIntervalLumpPriceToCountry p = deliveryCountry != null ? GetLumpPriceToCountry(deliveryCountry.IDCountry) : null;
			price.Value = p != null ? p.Price : LumpPrice;
			price.ValueWithVat = p != null ? p.PriceWithVAT : LumpPriceWithVAT;
			return price;
		}

		/// <summary>
		/// Price of the parcel by its weight band; null when no band fits the weight.
		/// </summary>
		public CalcPrice CalcPriceForParcel(double Weight, CountryVATRate VatDelivery, Country deliveryCountry, bool floor)
		{
			// floor is passed to FindWeightInterval unchanged. A null result means no band covers
			// the weight, which is not the same as a price of zero.
			WeightInterval wi = WeightIntervals.FindWeightInterval(Weight, floor);
			return wi != null ? wi.GetPrice(VatDelivery, deliveryCountry) : null;
		}

		/// <summary>
		/// Price of the lowest weight band.
		/// </summary>
		public CalcPrice CalcPriceForFirstWeightInterval(CountryVATRate VatDelivery, Country deliveryCountry)
		{
			// Needs at least one weight band in the collection. The first item is used as it
			// stands, without any lookup by weight.
			return WeightIntervals[0].GetPrice(VatDelivery, deliveryCountry);
		}

		/// <summary>
		/// A new band keeps the key of its delivery method, which is saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// Reads the cached _DeliveryMethod, so nothing is fetched here. For other states, or
			// with no cached method, the stored key is kept.
			if (_SaveState == EnumSaveState.INSERTED && _DeliveryMethod != null)
				_Attributes.IDDeliveryMethod = _DeliveryMethod.IDDeliveryMethod;
			base.SaveAttrs(CheckVersion);
			// Weight bands are saved only after the band itself, and only if the collection was
			// built by reading WeightIntervals.
			if (_WeightIntervals != null) _WeightIntervals.SaveCollection(CheckVersion);
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// Empty because the record is created by its field initializer.
		/// </summary>
		protected override void CreateAttributes()
		{
		}

		protected override BaseModule Get_Module()
		{
			// Postage bands are served by the base module of the micro core.
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// New band. The next two constructors take a primary key, or ObjectData with a property
		/// name, for the base.
		/// </summary>
		public PostageInterval(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public PostageInterval(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public PostageInterval(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
