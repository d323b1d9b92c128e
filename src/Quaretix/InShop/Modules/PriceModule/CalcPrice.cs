using System;
using System.Data;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;
using System.Data.SqlClient;

namespace Quaretix.InShop.Modules.PriceModule
{
	/// <summary>
	/// Stará se o celkový výpočet ceny až do konce
	/// </summary>
	public class CalcPrice : IInShopItem
	{
		#region Enumy
		/// <summary>
		/// Typ zaokrouhlování ceny při výpočtu
		/// <see cref="CalcPrice.RoundPrice(CalcPrice.EnumRoundType,PriceCalculationLevel)"/>
		/// </summary>
		public enum EnumRoundType {
			NONE = 0,//nezaokrouhlovat
			CEILING = 1,//vždy nahoru	
			FLOOR = 2,//vždy dolů
			ROUND = 3,//matematicky
		};

		public enum EnumRounding
		{
			/// <summary>
			/// Nezaokrouhlovat
			/// </summary>
			NOTROUNDING = 0,
			/// <summary>
			/// Zaokrouhlovat podle  <see cref="Quaretix.InShop.BusinessLayer.CountryConfiguration.RoundingProduct"/>
			/// </summary>
			PRODUCTROUNDING = 1,
			/// <summary>
			/// Zaokrouhlovat podle  <see cref="Quaretix.InShop.BusinessLayer.CountryConfiguration.RoundingOrder"/>
			/// </summary>
			ORDERROUNDING = 2,
			/// <summary>
			/// Konečné zaokrouhlení a zaokrouhlení dodací ceny podlé <see cref="Quaretix.InShop.BusinessLayer.CountryConfiguration.RoundingFinalOrder"/>
			/// </summary>
			FINALORDERROUNDING = 3,
		};
		#endregion


		#region Attributes
		private BusinessCore _BusinessCore;
		/// <summary>
		/// Cena bez DPH
		/// </summary>
		private double _Value;
		/// <summary>
		/// Cena vč. DPH 
		/// </summary>
		private double _ValueWithVat;
		/// <summary>
		/// Měna
		/// </summary>
		private Currency _Currency = null;
		/// <summary>
		/// Sazba DPH
		/// </summary>
		private CountryVATRate _CountryVatRate = null;
		/// <summary>
		/// použitá pro prodej/Je-li TRUE, pak způsobí, že se po zavolání metody <see cref="CalcPrice.CalculatePricesForVat"/> nebude dopočítávat hodnota <see cref="CalcPrice.Value"/> z určené hodnoty <see cref="CalcPrice.ValueWithVat"/>, aby se nemenila původní hodnota určené ceny <see cref="CalcPrice.ValueWithVat"/> 
		/// </summary>
		private bool _WasGivenValue = false;

		/// <summary>
		/// použitá pro prodej/Je-li TRUE, pak způsobí, že se po zavolání metody <see cref="CalcPrice.CalculatePricesForVat"/> nebude dopočítávat hodnota <see cref="CalcPrice.Value"/> z určené hodnoty <see cref="CalcPrice.ValueWithVat"/>, aby se nemenila původní hodnota určené ceny <see cref="CalcPrice.ValueWithVat"/>/ 
		/// </summary>
		private bool _WasGivenValueWithVat = false;

		/// <summary>
		/// použitá pro prodej/ Je-li TRUE, pak způsobí, že se po zavolání metody <see cref="CalcPrice.CalculatePricesForVat"/>, hodnota <see cref="CalcPrice.ValueWithVat"/>, bude dopočítaná z hodnoty <see cref="CalcPrice.Value"/>a <see cref="CalcPrice.CountryVatRate.Rate"/>. Jinak se naopak provádí přepočet mezi hodnotami
		/// </summary>
		private bool _IsCalculatedValueWithVat = false;

		/// <summary>
		/// použitá pro prodej/ Je-li TRUE, pak způsobí, že se po zavolání metody <see cref="CalcPrice.CalculatePricesForVat"/>, hodnota <see cref="CalcPrice.Value"/>, bude dopočítaná z hodnoty <see cref="CalcPrice.ValueWithVat"/>a <see cref="CalcPrice.CountryVatRate.Rate"/>. Jinak se naopak provádí přepočet mezi hodnotami
		/// </summary>
		private bool _IsCalculatedValue = false;

		private bool _IsAdjustedValueWithVat = false;

		private bool _IsAdjustedValue = false;
		#endregion

		#region IInShopItem Members

		/// <summary>
		/// [GetValue(string Name)]
		/// Ziska hodnotu pole
		/// </summary>
		/// <param name="Name">Nazev pole</param>
		/// <returns>Hodnota pole</returns>
		public object GetValue(string Name) {
			// Splits a dotted path such as "Currency.IDCurrency" and resolves each segment as a
			// property of the previous result. Empty segments from doubled or trailing dots are
			// dropped.
			char[] delim=new char[]{'.'};
			string[] splittedName = Name.Split(delim, StringSplitOptions.RemoveEmptyEntries);

			string subName = string.Empty;
			object parentObject = this;
			object foundObject = null;
			for (int i = 0; i < splittedName.Length; i++) { 
					subName = splittedName[i].Trim();
					foundObject = this.GetObject(parentObject, subName);
					// A segment that does not resolve ends the walk, so an unknown or null segment
					// anywhere makes the whole path return null.
					if (foundObject == null) break;
					parentObject = foundObject;
			}
			// For an empty or all-dot Name no segment is read, so the result is null rather than
			// this object.
			return foundObject;
		}

		/// <summary>
		/// [GetObject(parentObject, name)]
		/// </summary>
		/// <param name="parentObject">Rodičovský objekt</param>
		/// <param name="name">Pole objektu</param>
		/// <returns>Objekt</returns>
		private object GetObject(Object parentObject, String name) {
			object value=null;
			// Any reflection failure, including a getter that throws, is reported as null, the
			// same as an unknown name.
			try {
				Type parentType = parentObject.GetType();
				// The lookup ignores case and sees public instance properties only.
				PropertyInfo parentPropertyInfo = parentType.GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
				if (parentPropertyInfo != null && parentPropertyInfo.CanRead) value = parentPropertyInfo.GetValue(parentObject, null);
			} catch (Exception) { }
					return value;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Cena bez DPH
		/// </summary>
		public double Value {
			get {
				return _Value;
			}
			set {
				_Value = value;
			}
		}

		/// <summary>
		/// Cena vč. DPH 
		/// </summary>
		public double ValueWithVat {
			get {
				return _ValueWithVat;
			}
			set {
				_ValueWithVat = value;
			}
		}

		/// <summary>
		/// Měna
		/// </summary>
		public Currency Currency {
			get {
				return _Currency;
			}
		}

		/// <summary>
		/// Sazba DPH
		/// </summary>
		public CountryVATRate CountryVatRate {
			get {
				return _CountryVatRate;
			}
			set {
				_CountryVatRate = value;
			}
		}

		/// <summary>
		/// použitá pro prodej/Je-li TRUE, pak způsobí, že se po zavolání metody <see cref="CalcPrice.CalculatePricesForVat"/> nebude dopočítávat hodnota <see cref="CalcPrice.Value"/> z určené hodnoty <see cref="CalcPrice.ValueWithVat"/>, aby se nemenila původní hodnota určené ceny <see cref="CalcPrice.ValueWithVat"/> 
		/// </summary>
		public bool WasGivenValue {
			get {
				return _WasGivenValue;
			}
			set {
				_WasGivenValue = value;
			}
		}

		/// <summary>
		/// použitá pro prodej/Je-li TRUE, pak způsobí, že se po zavolání metody <see cref="CalcPrice.CalculatePricesForVat"/> nebude dopočítávat hodnota <see cref="CalcPrice.Value"/> z určené hodnoty <see cref="CalcPrice.ValueWithVat"/>, aby se nemenila původní hodnota určené ceny <see cref="CalcPrice.ValueWithVat"/>/ 
		/// </summary>
		public bool WasGivenValueWithVat {
			get
			{
				return _WasGivenValueWithVat;
			}
			set
			{
				_WasGivenValueWithVat = value;
			}
		}

		/// <summary>
		/// použitá pro prodej/ Je-li TRUE, pak způsobí, že se po zavolání metody <see cref="CalcPrice.CalculatePricesForVat"/>, hodnota <see cref="CalcPrice.ValueWithVat"/>, bude dopočítaná z hodnoty <see cref="CalcPrice.Value"/>a <see cref="CalcPrice.CountryVatRate.Rate"/>. Jinak se naopak provádí přepočet mezi hodnotami
		/// </summary>
		public bool IsCalculatedValue {
			get {
				return _IsCalculatedValue;
			}
			set {
				_IsCalculatedValue = value;
			}
		}

		public bool IsCalculatedValueWithVat {
			get {
				return _IsCalculatedValueWithVat;
			}
			set {
				_IsCalculatedValueWithVat = value;
			}
		}

		public bool IsAdjustedValue {
			get {
				return _IsAdjustedValue;
			}
			set {
				_IsAdjustedValue = value;
			}
		}
		public bool IsAdjustedValueWithVat {
			get {
				return _IsAdjustedValueWithVat;
			}
			set {
				_IsAdjustedValueWithVat = value;
			}
		}
		#region Overrides

		/// <summary>
		/// Values are compared exactly as doubles. Currency only takes part when both sides have
		/// one, so a price without a currency equals any price with the same two values.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is CalcPrice) {
				CalcPrice otherP = obj as CalcPrice;
				return (otherP.Value == this.Value) && (otherP.ValueWithVat == this.ValueWithVat) && ((otherP.Currency == null || this.Currency==null) || (otherP.Currency.IDCurrency == this.Currency.IDCurrency));
			} else return false;
		}

		#endregion
		#endregion

		/// <summary>
		/// Vytvoří instanci cenového výpočtu pro určitou měnu bez hodnot a bez DPH
		/// </summary>
		/// <param name="inBusinessCore">Systémový objekt</param>
		/// <param name="inCurrency">Měna</param>
		/// <param name="inCountryVatRate">Sazba DPH</param>
		public CalcPrice(BusinessCore inBusinessCore, Currency inCurrency, CountryVATRate inCountryVatRate)
		{
			this._BusinessCore = inBusinessCore;
			this._Currency = inCurrency;
			this._CountryVatRate = inCountryVatRate;
		}



		/// <summary>
		/// Vytvoří instanci cenového výpočtu pro určitou měnu s hodnotami ceny a DPH
		/// </summary>
		/// <param name="inBusinessCore">Systémový objekt</param>
		/// <param name="inPrice">Aktuální cena</param>
		/// <param name="inCountryVatRate">Sazba DPH</param>
		public CalcPrice(BusinessCore inBusinessCore, Price inPrice, CountryVATRate inCountryVatRate)
		{
			
			// Throughout this class int.MinValue stands for "value not set". The WasGiven flags
			// record which of the two values the Price actually carried.
			if (inPrice != null) {
				this._Value = inPrice.Value;
                this._ValueWithVat = inPrice.ValueWithVat;

				this.WasGivenValue = this._Value > int.MinValue;
				this.WasGivenValueWithVat = this._ValueWithVat > int.MinValue;

				// The active or default currency instance held by the price module is preferred
				// over the one on the Price, so later comparisons and rounding use the module's
				// currency settings.
				if (inBusinessCore.PriceModule.ActiveCurrency.IDCurrency == inPrice.IDCurrency)
					this._Currency = inBusinessCore.PriceModule.ActiveCurrency;
				else if (inBusinessCore.PriceModule.DefaultCurrency.IDCurrency == inPrice.IDCurrency)
					this._Currency = inBusinessCore.PriceModule.DefaultCurrency;
				else
					this._Currency = inPrice.Currency;						
			} 
			else
			{
				this._Value = 0;
				this._ValueWithVat = 0;
				this.WasGivenValue = false;
				this.WasGivenValueWithVat = false;
				// Without a Price the result is zero in the active currency. Both values are set,
				// so a later CalculatePricesForVat will not derive one from the other.
				this._Currency = inBusinessCore.PriceModule.ActiveCurrency;
			}
			this._CountryVatRate = inCountryVatRate;
			this._BusinessCore = inBusinessCore;
		}

		/// <summary>
		/// Vytvoří kopii ceny
		/// </summary>
		/// <returns>Nová cena</returns>
		public CalcPrice Copy() {
			// The copy shares the same BusinessCore, Currency and VAT rate instances. Only the
			// values and flags are separate.
			return new CalcPrice(this._BusinessCore, this._Currency, this._CountryVatRate) {
				Value = this.Value,
				ValueWithVat = this.ValueWithVat,
				IsAdjustedValue = this.IsAdjustedValue,
				IsAdjustedValueWithVat = this.IsAdjustedValueWithVat,
				IsCalculatedValue = this.IsCalculatedValue,
				IsCalculatedValueWithVat = this.IsCalculatedValueWithVat,
				WasGivenValue = this.WasGivenValue,
				WasGivenValueWithVat = this.WasGivenValueWithVat,
			};
		}

		/// <summary>
		/// Smění měnu ceny
		/// </summary>
		/// <param name="inCurrency">Měna, na kterou chceme přepočítat cenu</param>
		public void ExchangeCurrency(Currency inCurrency)
		{
			// Only the IDs are compared, so two currency instances with the same ID count as the
			// same and no conversion happens.
			if (this.Currency.IDCurrency != inCurrency.IDCurrency) {
				// A currency without a rate (int.MinValue) is treated as rate 1 to the root
				// currency.
				double exRateOrg = (this.Currency.RootCurrencyExchangeRate == int.MinValue) ? 1 : this.Currency.RootCurrencyExchangeRate;
				double exRateNew = (inCurrency.RootCurrencyExchangeRate == int.MinValue) ? 1 : inCurrency.RootCurrencyExchangeRate;

				if (!(this.Value == int.MinValue))
					this.Value = Math.Round(this.Value * exRateOrg / exRateNew * 1000) / 1000;

				if (!(this.ValueWithVat == int.MinValue))
					this.ValueWithVat = Math.Round(this.ValueWithVat * exRateOrg / exRateNew * 1000) / 1000;
				this._Currency = inCurrency;
				// When the effective rates are equal the values are unchanged, so the Calculated
				// flags are left as they were.
				if (!(exRateOrg / exRateNew == 1)) {
					this.IsCalculatedValue = true;
					this.IsCalculatedValueWithVat = true;
				}
			}
		}

		/// <summary>
		/// Smění měnu ceny
		/// </summary>
		/// <param name="OldCurrency">Původní Měna</param>
		/// <param name="NewCurrency">Nová Měna, na kterou chceme přepočítat cenu</param>
		/// <param name="Price">Cena</param>
		public static double ExchangeCurrency(Currency OldCurrency, Currency NewCurrency, double Price)
		{
			if (OldCurrency.IDCurrency == NewCurrency.IDCurrency)
				return Price;
			else {
				// The result stays int.MinValue when the input price is unset.
				double exchangedPrice = int.MinValue;
				double exRateOrg = (OldCurrency.RootCurrencyExchangeRate == int.MinValue) ? 1 : OldCurrency.RootCurrencyExchangeRate;
				double exRateNew = (NewCurrency.RootCurrencyExchangeRate == int.MinValue) ? 1 : NewCurrency.RootCurrencyExchangeRate;

				if (!(Price == int.MinValue))
					exchangedPrice = Math.Round(Price * exRateOrg / exRateNew * 1000) / 1000;

				return exchangedPrice;
			}
		}

		/// <summary>
		/// Vydělí cenu kurzem
		/// </summary>
		/// <param name="Price">Cena</param>
		/// <param name="Rate">Kurz</param>
		public static double ExchangeCurrency(double Price, double Rate)
		{
			// Rate is used as a divisor without a check. A rate of 0 yields an infinity, and NaN
			// for a zero price.
			double exchangedPrice = int.MinValue;			

			// Example: 2500 with Rate 25 gives 100.000, rounded to three decimals.
			if (!(Price == int.MinValue))
				exchangedPrice = Math.Round(Price / Rate  * 1000) / 1000;
		
			return exchangedPrice;
		}

		/// <summary>
		/// Aplikuje slevu na danou cenu
		/// <returns>Nova cena o slevu zmenena</returns>
		/// </summary>
		public CalcDiscount ApplyDiscount(Discount inDiscount, CountryVATRate DefaultCountryVatRate)
		{
			CalcDiscount NewDiscountPrice = null;

			if (inDiscount != null)
			{
				//pokud je sleva v datovem rozmezi, aplikuj ji
				if ((DateTime.Now > inDiscount.ValidSince) && ((inDiscount.ValidThru == DateTime.MinValue)
					                                  || (inDiscount.ValidThru >= DateTime.Now.Date)))
				{
					if (inDiscount.IsAbsolute) {
						// An absolute discount is stated in the default currency and the default
						// VAT rate. It is negated, completed for this price's VAT rate, and then
						// converted into this price's currency.
						NewDiscountPrice = new CalcDiscount(this._BusinessCore, this._BusinessCore.PriceModule.DefaultCurrency, DefaultCountryVatRate, inDiscount);
						NewDiscountPrice._Value = inDiscount.Value == int.MinValue ? int.MinValue : -inDiscount.Value;
						NewDiscountPrice.ValueWithVat = inDiscount.ValueWithVat == int.MinValue ? int.MinValue : -inDiscount.ValueWithVat;
						NewDiscountPrice.CalculatePricesForVat(this._CountryVatRate);
						NewDiscountPrice.ExchangeCurrency(this._Currency);
					}
					else {
						// A percentage discount takes this price's currency and VAT rate. Each set
						// value is multiplied by -Value/100. Example: 200 with a 10 % discount
						// gives -20.
						NewDiscountPrice = new CalcDiscount(this._BusinessCore, this._Currency, this._CountryVatRate, inDiscount);
						// Only inDiscount.Value is used as the percentage, for both the net and
						// the gross amount.
						if (!(Value == int.MinValue))
							NewDiscountPrice.Value = -(Value  * (inDiscount.Value*0.01));
						if (!(ValueWithVat == int.MinValue))
							NewDiscountPrice.ValueWithVat = -(ValueWithVat * (inDiscount.Value*0.01));
					} // if abs
				 } // if <data platnosti discountu>
			} // if not null
			else NewDiscountPrice = null;
			// Returns null when there is no discount or the discount lies outside its validity
			// dates.
			return NewDiscountPrice;
		}

		/// <summary>
		/// Dopočítá chybějící cenu z hodnoty <see cref="CalcPrice.Value"/> pro takovou sazbu DPH, aby o celkové hodnotě drželo že  <see cref="CalcPrice.Value"/> = <see cref="CalcPrice.ValueWithVat"/> v <see cref="CalcPrice.Value"/> <see cref="CalcPrice.CountryVatRate"/> 
		/// </summary>
		/// <param name="inCountryVatRate">Sazba DPH</param>
		public void CalculatePricesForVat(CountryVATRate inCountryVatRate)
		{
			// Fills whichever of Value and ValueWithVat is unset (int.MinValue) using the rate, or
			// re-prices the gross value when the stored rate differs. Finally inCountryVatRate
			// becomes the price's rate.
			CountryVATRate localVatRate = inCountryVatRate;

			if (!(Value == int.MinValue)) {
				/*
				 * Cena je bez DPH známa
				 */
				bool recalculate = false;
				// With this module setting the gross value is first derived from the price's own
				// stored rate. Value is then cleared and derived again from that gross value for
				// inCountryVatRate by the recursive call below.
				if (_BusinessCore.PriceModule.UseDefCountryForPriceWithVatFromPriceWithoutVat) { 
					localVatRate = this._CountryVatRate;
					recalculate = true;
				}

				// With no rate at all, the gross value simply equals the net value.
				if (localVatRate == null) {
					/* Nemišlí se vlastní výpočet*/
					if (this.ValueWithVat == int.MinValue) {
						this.ValueWithVat = this.Value;
						this.IsAdjustedValueWithVat = this.IsAdjustedValue;
					}
				}
				else {
					if (this.ValueWithVat == int.MinValue) {
						// Example: 100 at a 21 % rate gives 100 * 1.21 = 121.
						this.ValueWithVat = this.Value * (1 + localVatRate.Rate * 0.01);
						if (this.ValueWithVat!=this.Value) this.IsAdjustedValueWithVat = false;
						else this.IsAdjustedValueWithVat = this.IsAdjustedValue;
						this.IsCalculatedValueWithVat = true;
					}
					else {
						// Both values are known. If the stored rate differs from the target rate,
						// one of them is scaled by the ratio of the two (1 + rate/100) factors.
						if ((this.CountryVatRate == null) || (this.CountryVatRate.IDVATRate != localVatRate.IDVATRate) || (this.CountryVatRate.Rate != localVatRate.Rate) || (this.ValueWithVat == int.MinValue)) {
							/* Sazba DPH se změnila*/
							double ratio = (1 + localVatRate.Rate * 0.01) / (1 + ((this.CountryVatRate == null) ? 0 : this.CountryVatRate.Rate*0.01));
							if (!_BusinessCore.PriceModule.UseDefCountryForPriceWithVatFromPriceWithoutVat) {
								double oldCurVatValue = this.ValueWithVat * ratio;
								this.ValueWithVat = oldCurVatValue;
							}
							else {
								// Under the setting, the gross value is kept and the net value is
								// moved to the target rate instead.
								this.Value/= ratio;
							}
						}
						if (this.ValueWithVat!=this.Value) this.IsAdjustedValueWithVat = false;
						else this.IsAdjustedValueWithVat = this.IsAdjustedValue;
					}
				}

				/* Ochrana: znovu volat provedeny vypocet, pokud byla pouzita jina sazba DPH */
				if (recalculate) {
					// Clearing Value sends the recursive call into the branch that derives the net
					// value from the gross one.
					this.Value = int.MinValue;
					// The recursion ends because the clear makes the next call take the
					// net-from-gross branch. That branch does not recurse again, because with the
					// other module setting on the stored rate is already inCountryVatRate.
					if (_BusinessCore.PriceModule.UseDefCountryForPriceWithoutVatFromPriceWithVat) this._CountryVatRate = inCountryVatRate;
					this.CalculatePricesForVat(inCountryVatRate);
				}
			}
			else {
				/*
				 * Cena je vcetne DPH znama
				 */
				if (!(this.ValueWithVat == int.MinValue)) {
					bool recalculate = false;
					if (_BusinessCore.PriceModule.UseDefCountryForPriceWithoutVatFromPriceWithVat && (!_BusinessCore.PriceModule.UseDefCountryForPriceWithVatFromPriceWithoutVat || this._CountryVatRate != inCountryVatRate)) {
						localVatRate = _CountryVatRate;
						recalculate = true;
					}
					// Falls back to the price's own rate when no rate was passed in. Only when
					// both are missing does the net value equal the gross value.
					if (localVatRate == null) localVatRate = _CountryVatRate;
					if (localVatRate == null) {
						this.Value = this.ValueWithVat;
						this.IsAdjustedValue = this.IsAdjustedValueWithVat;
					}
					else {
						// Example: 121 at a 21 % rate gives 121 / 1.21 = 100.
						this.Value = this.ValueWithVat / (1 + localVatRate.Rate*0.01);
						if (this.Value!=this.ValueWithVat) this.IsAdjustedValue = false;
						else this.IsAdjustedValue = this.IsAdjustedValueWithVat;
						this.IsCalculatedValue = true;
					}

					/* Ochrana: znovu volat provedeny vypocet, pokud byla pouzita jina sazba DPH */
					if (recalculate) {
						// Clearing ValueWithVat sends the recursive call into the gross-from-net
						// branch, which now uses inCountryVatRate.
						this.ValueWithVat = int.MinValue;
						this.CalculatePricesForVat(inCountryVatRate);
					}					
				}
			}

			// With both values unset nothing is computed, but the rate is still replaced here.
			this._CountryVatRate = inCountryVatRate;
			// A null rate is replaced by a new rate object for the active VAT country, so
			// CountryVatRate is non-null after this call.
			if (this._CountryVatRate == null) this._CountryVatRate = new CountryVATRate(this._BusinessCore, this._BusinessCore.PriceModule.ActiveVatCountry);
			
		}

		/// <summary>
		/// Porovna ceny obou objektů CalcPrice a vratí rozdíl
		/// </summary>
		/// <param name="inPrice">CalcPrice - cena pro porovnání</param>
		/// <returns>Rozdíl cen bez DPH</returns>
		public double ComparePrice(CalcPrice inPrice)
		{
			// The argument is copied and brought to this price's currency and rate, so inPrice
			// itself is not changed.
			CalcPrice CompCalcPrice = inPrice.Copy();
			CompCalcPrice.ExchangeCurrency(this._Currency);
			CompCalcPrice.CalculatePricesForVat(this.CountryVatRate);
			// Positive when this net price is higher. An unset net value on either side enters the
			// difference as int.MinValue.
			return this.Value - CompCalcPrice.Value;
		}
		/// <summary>
		/// [CalculatePriceForCountry(inCountry)]
		/// Pokud sazba DPH ceny patří jiné zemi, přepočte cenu pro odpovídající sazbu DPH dané země.
		/// </summary>
		/// <param name="inCountry">Země</param>
		public void CalculatePriceForCountry(Country inCountry)
		{
			// Nothing happens when the price has no rate or no country, or is already in
			// inCountry. Otherwise the rate with the same IDVATRate is looked up in that country.
			if ((this._CountryVatRate != null) && (this._CountryVatRate.Country != null) && (!this._CountryVatRate.Country.Compare(inCountry)))
			{
				CountryVATRate CountryVatRate = inCountry.CountryVATRates.FindValueByVATRate(this._CountryVatRate.IDVATRate);
				this.CalculatePricesForVat(CountryVatRate);
			}
		}

		/// <summary>
		/// Vynásobí cenu konstantou
		/// </summary>
		/// <param name="Multiplier">Multiplikační konstanta</param>
		public void Multiply(double Multiplier)
		{
			// Unset values stay unset rather than being multiplied.
			if (!(this._Value == int.MinValue))
				this.Value = this.Value * Multiplier;
			if (!(this._ValueWithVat == int.MinValue))
				this.ValueWithVat = this.ValueWithVat * Multiplier;
		}

		/// <summary>
		/// Zaokrouhlí cenu podle požadovaného typu zaokrouhlování
		/// </summary>
		/// <param name="isProductPrice">Je ve výpočtu produktová cena</param>
		/// <param name="roundType">Typ zaokrouhlování - floor, ceiling, round</param>
		public void RoundPrice(Boolean isProductPrice, EnumRoundType roundType)
		{
			// Uses the currency's rounding step for product or order prices.
			double Rounding = isProductPrice ? this._Currency.RoundProductPrice : this._Currency.RoundOrderPrice;

			// Values marked as adjusted are left unrounded.
			if (!this.IsAdjustedValue)
				_Value = RoundValue(_Value, roundType, Rounding);

			if (!this.IsAdjustedValueWithVat)
				_ValueWithVat = RoundValue(_ValueWithVat, roundType, Rounding);
			
		}

		/// <summary>
		/// Zaokrouhlí cenu podle požadovaného typu zaokrouhlování, ale nezmenuje hodnoty
		/// </summary>
		/// <param name="isProductPrice">Je ve výpočtu produktová cena</param>
		/// <param name="roundType">Typ zaokrouhlování - floor, ceiling, round</param>
		public static double RoundPrice(Boolean isProductPrice, EnumRoundType roundType, Currency currency, double Value)
		{
			double Rounding = isProductPrice ? currency.RoundProductPrice : currency.RoundOrderPrice;
			return RoundValue(Value, roundType, Rounding);
		}

		/// <summary>
		/// Zaokrouhlí cenu podle požadovaného typu zaokrouhlování
		/// </summary>
		/// <param name="roundType">Typ zaokrouhlování - floor, ceiling, round</param>
		/// <param name="calcLevel">Volání pro převod na cenu koncovou nebo nábkupní</param>
		public void RoundPrice(EnumRoundType roundType, PriceCalculationLevel calcLevel)
		{
			// RoundingType is compared with the EnumRounding codes. ORDERROUNDING and
			// FINALORDERROUNDING both use the order step, and any other code leaves the price
			// unrounded.
			switch(calcLevel.RoundingType)
			{
				case (int)EnumRounding.PRODUCTROUNDING :
					RoundPrice(true, roundType);
					break;
				case (int)EnumRounding.NOTROUNDING :
					break;
				case (int)EnumRounding.ORDERROUNDING :				
					RoundPrice(false, roundType);
					break;
				case (int)EnumRounding.FINALORDERROUNDING:
					RoundPrice(false, roundType);
					break;
			}
		}

		/// <summary>
		/// Přičte k ceně a ceně s daní danou hodnotu
		/// </summary>
		/// <param name="value">Cena</param>
		/// <param name="valueWithVat">Cena vč. DPH</param>
		public void AddValues(double value, double valueWithVat)
		{
			// An unset argument leaves that value untouched. An unset current value is replaced by
			// the argument instead of being added to.
			if (!(value == int.MinValue))
			{
				// If the added amount has a finer decimal order than the current value, the sum
				// can no longer count as adjusted. Example: 100 has order 2, 0.5 has order -1, so
				// the flag is cleared.
				if (this.Value != int.MinValue && this.IsAdjustedValue) {
					int order = getRoundingOrder(this.Value);
					int newOrder = getRoundingOrder(value);
					if (newOrder < order) this.IsAdjustedValue = false;
				}
				
				if (!(this.Value == int.MinValue)) this.Value += value;
				else this.Value = value;
			}

			if (!(valueWithVat == int.MinValue))
			{
				if (this.ValueWithVat != int.MinValue && this.IsAdjustedValueWithVat) {
					int order = getRoundingOrder(this.ValueWithVat);
					int newOrder = getRoundingOrder(valueWithVat);
					if (newOrder < order) this.IsAdjustedValueWithVat = false;
				}
				if (!(this.ValueWithVat == int.MinValue)) this.ValueWithVat += valueWithVat;
				else this.ValueWithVat = valueWithVat;
			}
		}
		/// <summary>
		/// Zaokrouhlí cenu s daní v závislosti na druhu zaokrouhlení
		/// </summary>
		/// <param name="isProductPrice">Je ve výpočtu produktová cena</param>
		/// <param name="roundType">Typ zaokrouhlování - floor, ceiling, round</param>
		/// <returns>Zaokrouhlená cena vč. DPH</returns>
		public double RoundPriceWithValue(Boolean isProductPrice, EnumRoundType roundType)
		{
			double Rounding = isProductPrice ? this._Currency.RoundProductPrice : this._Currency.RoundOrderPrice;
			return RoundValue(this._ValueWithVat, roundType, Rounding);
		}

		
		/// <summary>
		/// Vrací zlomkovou část čísla
		/// </summary>
		private static double frac(double value)
		{
			// Keeps the sign of the input. Example: -2.75 gives -0.75.
			double res = value - Math.Truncate(value);
			return res;
		}

		/// <summary>
		/// Vrátí řád nejvyšší neulé číslice po desetinné čárce 
		/// </summary>
		/// <returns>řád -x znazená míst za desetinnou čárkou, řád +x znamená, že nenula je jsou až x-1 místa před celým číslem</returns>
		private static int getRoundingOrder(double value)
		{
			// Checks at most five decimal places.
			return getRoundingOrder(value, 5);
		}
		/// <summary>
		/// Vrátí řád nejvyšší neulé číslice po desetinné čárce 
		/// </summary>
		/// <returns>řád -x znazená míst za desetinnou čárkou, +x pokud je číslo kulaté může být nula ale +x znamená okraj počítaný jako 10^x, tj pro 1 m se vrátí 1</returns>
		private static int getRoundingOrder(double value, int maxOrder)
		{
			// Zero has no non-zero digit, so it returns int.MaxValue, which never counts as finer
			// than anything.
			if (value == 0) return int.MaxValue;

			double frc =frac( value);
			double val = value;
			int count = 0;

			// With a fractional part the result is minus the number of decimal places. Example:
			// 1.25 gives -2. The limit stops binary floating-point tails such as 0.1 after
			// maxOrder + 1 steps.
			if (frc > 0) {
				// Zjisti za jak velkou dilici nejsou trvale zaokrouhlena - max maxOrder
				while (frc > 0) {
					count++;
					val *= 10;
					frc = frac(val);
					if (count > maxOrder) break;
				}
				return -count;
			}
			else {
					// zjisti za jak velkou dilici  jsou trvale zaokrouhlena
				while (frc == 0) {
					
					val /= 10;
					frc = frac(val);
					if (frc == 0) count++;
					if (count > maxOrder) break;
				}
				return count;
			}
				
		}

		/// <summary>
		/// Zaokrouhlí hodontu podle určeného řazení: floor / ceiling/ round vybraného dělitele
		/// </summary>
		/// <param name="inValue">Hodnota</param>
		/// <param name="roundType">Typ zaokrouhlování - floor, ceiling, round</param>
		/// <param name="Rounding">Dělitel zaokrouhlení</param>
		/// <returns>Zaokrouhlená hodnota</returns>
	 public static double RoundValue(double inValue, EnumRoundType roundType, double Rounding)
	 {
		 double outValue = inValue;
		 if (outValue != int.MinValue) {
			 // A zero or negative step leaves the value unrounded. Unset values also pass through
			 // unchanged.
			 if (Rounding > 0) {
				 switch (roundType) {
					 case EnumRoundType.CEILING:
						 // The 1E-12 offset keeps floating-point noise from pushing an exact
						 // multiple up a step. Example: step 0.1 with 0.30000000000000004 still
						 // gives 0.3. Floor uses the mirrored offset.
						 outValue = Math.Ceiling((outValue / Rounding) - 1E-12) * Rounding;
						 break;
					 case EnumRoundType.FLOOR:
						 outValue = Math.Floor((outValue / Rounding) + 1E-12) * Rounding;
						 break;
					 default:
						 double val1 = inValue /Rounding;
						 // Halves round away from zero. Example: step 0.5 with 1.25 gives 1.5.
						 outValue = Math.Round(val1, MidpointRounding.AwayFromZero) * Rounding;
						 break;
				 }
			 }
		 }
		 return outValue;
	 }

	 /// <summary>
	/// Zaokrouhlí hodontu podle určeného řazení: floor / ceiling/ round vybraného dělitele - pomoci decimal type
	/// </summary>
	/// <param name="inValue">Hodnota</param>
	/// <param name="roundType">Typ zaokrouhlování - floor, ceiling, round</param>
	/// <param name="Rounding">Dělitel zaokrouhlení</param>
	/// <returns>Zaokrouhlená hodnota</returns>
	 public static double RoundValueEx(double inValue, EnumRoundType roundType, double Rounding) {
			double outValue = inValue;
			// Same as RoundValue, but the multiplication by the step is done in decimal to avoid
			// binary error in the result. Ceiling subtracts a larger offset of 5E-12 here.
			if (outValue != int.MinValue && Rounding > 0) {
				double Divide = outValue / Rounding;
				// Quotients outside the decimal range fall back to plain double arithmetic without
				// offsets.
				if ((Divide <= (double)decimal.MaxValue) && (Divide >= (double)decimal.MinValue)) {
						switch (roundType) {
							case EnumRoundType.CEILING:
								double valMinusOffset = Divide - 5E-12;
								outValue = (double)((decimal)Math.Ceiling(valMinusOffset) * (decimal)Rounding);
								break;
							case EnumRoundType.FLOOR:
								outValue = (double)((decimal)Math.Floor(Divide + 1E-12) * (decimal)Rounding);
								break;
							case EnumRoundType.ROUND:								
								outValue = (double)((decimal)Math.Round(Divide, 0, MidpointRounding.AwayFromZero) * (decimal)Rounding);
								break;
						 }
					}
					else {
						switch (roundType) {
							case EnumRoundType.CEILING:
								outValue = Math.Ceiling(Divide) * Rounding;
								break;
							case EnumRoundType.FLOOR:
								outValue = Math.Floor(Divide) * Rounding;
								break;
							case EnumRoundType.ROUND:
								outValue = Math.Round(Divide, 0, MidpointRounding.AwayFromZero) * Rounding;
								break;
						}
					}
			 }
			return outValue;
		}
		/// <summary>
		/// Od ceny odečte danou hodnotu
		/// </summary>
		/// <param name="inPrice">Cena</param>
		public void Minus(CalcPrice inPrice)
		{
			// The argument is copied and brought to this currency and this rate before
			// subtracting. A null argument does nothing.
			if (inPrice != null) {
				CalcPrice MinusPrice = inPrice.Copy();

				MinusPrice.ExchangeCurrency(this._Currency);
				MinusPrice.CalculatePricesForVat(this._CountryVatRate);

				// An unset own value takes the other value as it is, not its negation.
				if (this._Value == int.MinValue) this._Value = MinusPrice._Value;
				else if (!(MinusPrice.Value == int.MinValue)) this._Value -= MinusPrice.Value;

				if (this._ValueWithVat == int.MinValue) this._ValueWithVat = MinusPrice._ValueWithVat;
				else if (!(MinusPrice._ValueWithVat == int.MinValue)) this._ValueWithVat -= MinusPrice.ValueWithVat;
			}
		}

		/// <summary>
		/// Přičte cenu
		/// </summary>
		/// <param name="inPrice">Cena</param>
		public void Add(CalcPrice inPrice)
		{
			if (inPrice != null) {
				// The copy is converted to this currency, but its values are completed with its
				// own VAT rate, not with this price's rate.
				CalcPrice AddPrice = inPrice.Copy();

				AddPrice.ExchangeCurrency(this._Currency);
				AddPrice.CalculatePricesForVat(AddPrice.CountryVatRate);

				// Unset sides follow the same rules as in Minus. The sum is only treated as
				// adjusted if the added price was adjusted too.
				if (this._Value == int.MinValue) this._Value = AddPrice._Value;
				else if (!(AddPrice.Value == int.MinValue)) this._Value += AddPrice.Value;

				if (this._ValueWithVat == int.MinValue) this._ValueWithVat = AddPrice._ValueWithVat;
				else if (!(AddPrice._ValueWithVat == int.MinValue)) this._ValueWithVat += AddPrice.ValueWithVat;

				if (!inPrice.IsAdjustedValue) this.IsAdjustedValue = false;
				if (!inPrice.IsAdjustedValueWithVat) this.IsAdjustedValueWithVat = false;

			}
		}

		/// <summary>
		/// Dopočte cenu podle ceny s DPH
		/// </summary>
		public void RecalcValueByVat()
		{
			// Discards the net value and derives it again from the gross value at the current
			// rate. Nothing happens when the gross value is unset.
			if (!(_ValueWithVat == int.MinValue)) {
				_Value = int.MinValue;
				CalculatePricesForVat(this.CountryVatRate);
			}
		}

		/// <summary>
		/// Dopočte cenu s DPH podle ceny
		/// </summary>
		public void RecalcValueWithVatByVat()
		{			
			if (!(Value == int.MinValue))
			{
				// Discards the gross value and derives it again from the net value at the current
				// rate.
				_ValueWithVat = int.MinValue;
				CalculatePricesForVat(this.CountryVatRate);
			}
		}

	}

	/// <summary>
	/// Sleva - váže se ke kategoriím
	/// </summary>
	public class CalcDiscount : CalcPrice
	{
		#region Attributes
		/// <summary>
		/// The discount this amount was computed from. It is set only in the constructor.
		/// </summary>
		private Discount _Discount;
		#endregion

		/// <summary>
		/// Sleva, ze které je cena vypočtena
		/// </summary>
		public Discount Discount
		{
			get { return _Discount; }
		}
		

		/// <summary>
		/// Vytvoří nový objekt slevy na cenu
		/// </summary>
		/// <param name="inBusinessCore">Systémový objekt</param>
		/// <param name="inCurrency">Měna slevy</param>
		/// <param name="inCountryVatRate">Sazba DPH - slouží jako koeficient i pro absolutní slevy</param>
		/// <param name="inDiscount">Sleva</param>
		public CalcDiscount(BusinessCore inBusinessCore, Currency inCurrency, CountryVATRate inCountryVatRate, Discount inDiscount)
			: base(inBusinessCore, inCurrency, inCountryVatRate)
		{
			this._Discount = inDiscount;
		}
	}

}
