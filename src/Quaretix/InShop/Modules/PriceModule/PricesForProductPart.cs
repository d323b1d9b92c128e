/*
 * Calculates the price of one product part for a given currency, country and amount, and exposes
 * the intermediate results as properties and through a dot-separated reflection lookup. A
 * calculation starts at CalcPrice, which stores the amount and currency, resolves VAT rates and
 * reads the product discounts. It then asks GetInitCalcPrice for a starting price, which
 * GetInitPrice picks from the amount-filtered price collection. CreateInitCalcPrice adjusts that
 * price for margins, extra pays and unit amount and builds the catalogue price, after which
 * filterProductDiscounts trims the discounts according to the chosen price type. The trimmed
 * discounts, base price and minimal-margin buying price go to a PriceCalculator, whose results
 * become the unit and amount base prices; most steps share fields such as _PriceType,
 * _IsAmountPrice and _ProductDiscounts, so they depend on that order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.Modules.PriceModule
{
    /// <summary>
    /// Implements IInShopItem through GetValue, so a caller can read any readable public property
    /// path of this object by name, for example "UnitPartBasePrice.Value".
    /// </summary>
    public class PricesForProductPart : IInShopItem
    {
        #region IInshopItem Members

        /// <summary>
        /// Walks a dot-separated property path starting at this instance: for
        /// "UnitPartBasePrice.Value" it reads UnitPartBasePrice here, then Value on that result.
        /// Each segment is trimmed and matched ignoring case, and a null at any step ends the walk
        /// with null. An empty or dot-only Name yields no segments and returns null.
        /// </summary>
        public object GetValue(String Name)
        {
            char[] delimiterChar = { '.' };
            // RemoveEmptyEntries makes "a..b" or a trailing dot behave like "a.b".
            string[] strChildProp = Name.Split(delimiterChar, StringSplitOptions.RemoveEmptyEntries);
            string strPropName = string.Empty;
            object parentObject = this;
            object objValue = null;

            for (int j = 0; j < strChildProp.Length; j++)
            {
                strPropName = strChildProp[j].Trim();

                // GetObject returns null both for a missing property and for a property whose
                // value is null, so the two cases cannot be told apart here.
                objValue = GetObject(parentObject, strPropName);
                if (objValue == null) break;

                parentObject = objValue;
            }

            return objValue;
        }

        /// <summary>
        /// Reads one public instance property by name, ignoring case. An unknown or write-only
        /// property gives null, and any exception from the lookup or the getter, such as an
        /// ambiguous name differing only in case or an indexed property read without index, is
        /// swallowed and also gives null.
        /// </summary>
        private object GetObject(object parentObject, string name)
        {
            Object objValue = null;

            try
            {
                Type t = parentObject.GetType();
                PropertyInfo objProp = t.GetProperty(name,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

                if (objProp != null)
                    if (objProp.CanRead == true)
                        objValue = objProp.GetValue(parentObject, null);
            }
            catch (Exception) { }

            return objValue;
        }

        #endregion

        /// <summary>
        /// Context for all lookups: price module settings, configuration and construction of
        /// collections and prices pass through it.
        /// </summary>
        protected BusinessCore _BusinessCore;
        /// <summary>
        /// Part quantity of the current calculation; it is set at the start of CalcPrice and read
        /// later by IsAllPacking and CheckExtraPay, so it must be set before GetInitCalcPrice runs.
        /// </summary>
        private double _Amount;
        /// <summary>
        /// Cart quantity passed to CalcPrice; the same value goes on to GetInitCalcPrice, where it
        /// selects the amount tier of the starting price.
        /// </summary>
        private double _CartAmount;
        /// <summary>
        /// Raw price picked by GetInitPrice; null means no price matched and the calculation
        /// continues from a zero price.
        /// </summary>
        private Price _InitPrice;
        /// <summary>
        /// Starting CalcPrice after margins, extra pays, division by AmountUnit and currency
        /// exchange, before the PriceCalculator has run.
        /// </summary>
        protected CalcPrice _PartBasePrice;
        protected CalcPrice _AmountPartBasePrice;
        /// <summary>
        /// Purchase price found alongside the init price, or null; GetPrices and GetInitPrice clear
        /// it before each search.
        /// </summary>
        private Price _BuyingPrice;
        /// <summary>
        /// Buying price converted to the target country's VAT and the selected currency and reduced
        /// by a MINIMALMARGINTOBUYINGPRICE discount; rebuilt on each CalcPrice and null when no
        /// buying price exists.
        /// </summary>
        internal CalcPrice BuyingPriceWithMin
        {
            get { return _BuyingPriceWithMin; }
        }
        protected CalcPrice _BuyingPriceWithMin = null;

        protected CalcPrice _ExtraCalcPrice;

        /// <summary>
        /// Cache for SetBasePriceForCalculator; CalcPrice sets it back to null right after building
        /// a new _PartBasePrice.
        /// </summary>
        private CalcPrice _PriceForDiscountApply = null;

        /// <summary>
        /// Calculator result for one unit; CalcAmountPrice starts from it when the amount price is
        /// computed.
        /// </summary>
        protected CalcPrice _UnitPartBasePrice;
        /// <summary>
        /// Catalogue price per amount unit in the selected currency; it is zero when no init price
        /// was found.
        /// </summary>
        public CalcPrice CatPrice;
        /// <summary>
        /// Raw catalogue price chosen by GetCataloguePrice; _CatalogueBuyingPrice below is the
        /// buying price used for the below-purchase check in CreateCataloguePrice.
        /// </summary>
        protected Price _CataloguePrice;
        protected Price _CatalogueBuyingPrice;
        protected Currency _SelectedCurrency;
        /// <summary>
        /// Source of the product record (VAT rate ID, AmountUnit, PiecesInPackage, stock, currency)
        /// and of its discounts.
        /// </summary>
        protected ISubItemForPriceCalc _Product;
        /// <summary>
        /// VAT rate of the target country for the part's VAT rate ID, resolved at the start of
        /// CalcPrice.
        /// </summary>
        protected CountryVATRate _CountryVatRate;
        /// <summary>
        /// Starts as the product's discounts in ReadDiscounts and is then replaced by filtered
        /// collections instead of being edited.
        /// </summary>
        protected DiscountCollection _ProductDiscounts = null;
        /// <summary>
        /// Overrides the product's VAT rate ID when above zero; see AssemblyIDVATRate.
        /// </summary>
        private int _AssemblyIDVATRate = 0;

        public PricesForProductPart(BusinessCore inBusinessCore, ISubItemForPriceCalc inProduct)
        {
            _Product = inProduct;
            _BusinessCore = inBusinessCore;
        }

        protected PricesForProductPart(BusinessCore inBusinessCore)
        {
        }

        /// <summary>
        /// Buying price as a CalcPrice, multiplied by the amount during CalcPrice; it is rebuilt
        /// only when a buying price exists.
        /// </summary>
        public CalcPrice BuyingCalcPrice
        {
            get { return _BuyingCalcPrice; }
        }
        protected CalcPrice _BuyingCalcPrice = null;

        public Price InitPrice
        {
            get { return _InitPrice; }
        }

        public CalcPrice UnitPartBasePrice
        {
            get { return _UnitPartBasePrice; }
        }

        public CalcPrice AmountPartBasePrice
        {
            get { return _AmountPartBasePrice; }
        }

        public CalcPrice PartBasePrice
        {
            get { return _PartBasePrice; }
        }

        public Price BuyingPrice
        {
            get { return _BuyingPrice; }
        }

        public double Amount
        {
            get { return _Amount; }
        }

        #region "DEBUG"
        /// <summary>
        /// Created on the first log entry when logging is on; it can also be assigned from outside
        /// and is handed to the PriceCalculator.
        /// </summary>
        private CalcLog _calcLog;

        /// <summary>
        /// Lets a subscriber supply the price collection for a currency; if the handler leaves the
        /// reference null, GetPrices builds the default collection.
        /// </summary>
        public event GetPriceCollectionEvent OnGetPriceCollection;

        /// <summary>
        /// The collection is passed by ref so a handler can assign a new one.
        /// </summary>
        public delegate void GetPriceCollectionEvent(ref PriceBasicCollection priceCollection, Currency inCurrency);
     
        /// <summary>
        /// Log entry for a discount: percentage discounts keep DiscountPercent, absolute ones keep
        /// Value, taking the with-VAT value when one is set.
        /// </summary>
        public class DiscountLogItem : LogItem
        {
            public double DiscountPercent;
            public double Value;
            public int DiscountType;
            public bool IsAbsolute;
            public bool IsValid;

            public DiscountLogItem(string msg, Discount disc)
                :base(msg)
            {
                IsAbsolute = disc.IsAbsolute;
                if (!disc.IsAbsolute)
                    DiscountPercent = disc.Value;
                else
                {
                    Value = disc.Value;
                    // double.MinValue marks an unset with-VAT value, in which case the net value
                    // is kept.
                    if (disc.ValueWithVat != double.MinValue)
                        Value = disc.ValueWithVat;
                }

                // Validity is recorded when the entry is made, not when it is printed.
                IsValid = disc.IsValidDiscount(true);
            }

            public override string ToString()
            {
                // Builds the text with "absolutni" and the value for absolute discounts or the
                // percentage otherwise, and appends " mimo platnost" when the discount was not
                // valid.
                string res = Message + " - Sleva ";
                if (IsAbsolute)
                    res = res + "absolutni " + Value.ToString();
                else
                    res = res + DiscountPercent.ToString() + "%";
                if (!IsValid)
                    res += " mimo platnost";
                
                return res;
            }
        }

        /// <summary>
        /// Log entry for a price; int.MinValue in Value or ValueWithVat means the value was absent,
        /// and ToString leaves that part out.
        /// </summary>
        public class PriceLogItem : LogItem
        {
            public double Value = int.MinValue;
            public double ValueWithVat = int.MinValue;
            public EnumBasicPriceType? PriceType;
            public string CurrencyCode;
            public string PriceList;            
            public bool IsAdjustedValue;
            public bool IsAdjustedValueWithVat;
            public bool IsCalculatedValue;
            public bool IsCalculatedValueWithVat;

            /// <summary>
            /// Null inputs leave the values at int.MinValue. Adjusted flags are cleared and
            /// calculated flags keep their false default.
            /// </summary>
            public PriceLogItem(string msg, double? value, double? valueWithVat, string currencyCode, string priceList, EnumBasicPriceType? priceType):
                base(msg)
            {
                if (value.HasValue)
                    Value = value.Value;
                if (valueWithVat.HasValue)
                    ValueWithVat = valueWithVat.Value;
                CurrencyCode = currencyCode;
                PriceType = priceType;
                PriceList = priceList;
                IsAdjustedValue = false;
                IsAdjustedValueWithVat = false;
            }

            /// <summary>
            /// Copies values and the adjusted and calculated markers from a CalcPrice; the currency
            /// code stays null when the price has no currency.
            /// </summary>
            public PriceLogItem(string msg, CalcPrice price, EnumBasicPriceType? priceType)
                : base(msg)
            {
                Value = price.Value;
                ValueWithVat = price.ValueWithVat;
                if (price.Currency != null)
                    CurrencyCode = price.Currency.Code;
                PriceType = priceType;
                PriceList = string.Empty;
                IsAdjustedValue = price.IsAdjustedValue;
                IsAdjustedValueWithVat = price.IsAdjustedValueWithVat;
                IsCalculatedValue = price.IsCalculatedValue;
                IsCalculatedValueWithVat = price.IsCalculatedValueWithVat;
            }

            /// <summary>
            /// Joins only the parts that are set: net value and with-VAT value, each followed by
            /// "=" when adjusted and "~" when calculated, then price type, currency and price list.
            /// For an adjusted Value of 100 and nothing else, the text ends with "bez DPH: 100=, ".
            /// </summary>
            public override string ToString()
            {
                string res = Message + " - Cena ";
                if (Value != int.MinValue)
                {
                    res = res + "bez DPH: " + Value.ToString();
                    if (IsAdjustedValue)
                        res += "=";
                    if (IsCalculatedValue)
                        res += "~";
                    res += ", ";
                }
                if (ValueWithVat != int.MinValue)
                {
                    res = res + "s DPH: " + ValueWithVat.ToString();
                    if (IsAdjustedValueWithVat)
                        res += "=";
                    if (IsCalculatedValueWithVat)
                        res += "~";
                    res += ", ";
                }
                if (PriceType.HasValue)
                    res = res + PriceType.Value.ToString() + ", ";
                if (!String.IsNullOrEmpty(CurrencyCode))
                    res = res + "mena: " + CurrencyCode + ", ";
                if (!String.IsNullOrEmpty(PriceList))
                    res = res + "cenik: " + PriceList;
                return res;
            }
        }

        public CalcLog CalcLog
        {
            get { return _calcLog; }
            set { _calcLog = value; }
        }

        public bool LoggingEnabled
        {
            get { return _LoggingEnabled; }
            set { _LoggingEnabled = value; }
        }

        /// <summary>
        /// Each Log overload does nothing unless LoggingEnabled is true, creates the CalcLog on
        /// first use and prefixes the message with the product's catalogue number.
        /// </summary>
        protected void Log(string msg)
        {
            if (LoggingEnabled)
            {
                if (_calcLog == null)
                    _calcLog = new CalcLog();
                _calcLog.Add(new LogItem(Product.Product.CatalogueNumber + ": " + msg));
            }
        }

        protected void Log(string msg, double? value, double? valueWithVat)
        {
            if (LoggingEnabled)
            {
                if (_calcLog == null)
                    _calcLog = new CalcLog();
                _calcLog.Add(new PriceLogItem(Product.Product.CatalogueNumber + ": " + msg, value, valueWithVat, null, null, null));
            }
        }
        /// <summary>
        /// Dereferences price.Currency and price.PriceList, so both must be set on the given price.
        /// </summary>
        protected void Log(string msg, Price price, EnumBasicPriceType priceType)
        {
            if (LoggingEnabled)
            {
                if (_calcLog == null)
                    _calcLog = new CalcLog();
                _calcLog.Add(new PriceLogItem(Product.Product.CatalogueNumber + ": " + msg, price.Value, price.ValueWithVat, price.Currency.Code, price.PriceList.UniqueID, priceType));
            }
        }

        /// <summary>
        /// Logs a calculated price without a price type.
        /// </summary>
        protected void Log(string msg, CalcPrice calcPrice)
        {
            Log(msg, calcPrice, null);
        }

        /// <summary>
        /// Dereferences calcPrice.Currency; the price list stays empty for calculated prices.
        /// </summary>
        protected void Log(string msg, CalcPrice calcPrice, EnumBasicPriceType? priceType)
        {
            if (LoggingEnabled)
            {
                if (_calcLog == null)
                    _calcLog = new CalcLog();
                _calcLog.Add(new PriceLogItem(Product.Product.CatalogueNumber + ": " + msg, calcPrice.Value, calcPrice.ValueWithVat, calcPrice.Currency.Code, null, priceType));
            }
        }

        #endregion

        /// <summary>
        /// Basic type of the chosen init price; CreateInitCalcPrice, filterProductDiscounts,
        /// CreateCataloguePrice and the PriceCalculator all branch on it.
        /// </summary>
        protected EnumBasicPriceType _PriceType;
        public EnumBasicPriceType PriceType
        {
            get { return _PriceType; }
        }

        public Currency SelectedCurrency
        {
            get { return _SelectedCurrency; }
        }
        public ISubItemForPriceCalc Product
        {
            get { return _Product; }
        }        
        public CountryVATRate CountryVATRate
        {
            get { return _CountryVatRate; }
        }

        /// <summary>
        /// Cleared in place at the start of each CalcPrice, so the same list instance is handed to
        /// the calculator every time.
        /// </summary>
        private List<CalcDiscount> _CalcDiscounts = new List<CalcDiscount>();
        public List<CalcDiscount> CalcDiscounts
        {
            get { return _CalcDiscounts; }
        }
        /// <summary>
        /// True when the chosen init price has a MinAmount above zero, that is, when it is an
        /// amount-tier price.
        /// </summary>
        protected bool _IsAmountPrice = false;
        /// <summary>
        /// Type the catalogue price was taken from; CreateCataloguePrice reuses the base price when
        /// it equals _PriceType.
        /// </summary>
        protected EnumBasicPriceType _CataloguePriceType;

        /// <summary>
        /// Nacteni slev, ktere jsou validni pro otevreny obchod.
        /// </summary>
        public virtual void ReadDiscounts()
        {
            // Starts from the product's own discount collection.
            _ProductDiscounts = _Product.ProductDiscounts;
            // With discounts disabled on the product, only ACTION, PRODUCT, CATEGORY and EXTERN
            // discounts and every type at or above EXTRAPAY are kept; any other type is dropped.
            if (_Product.Product.DiscountsDisabled)
            {
                ProductDiscountCollection discounts = new ProductDiscountCollection(_BusinessCore, "discounts", _Product as BaseBusinessObject);
                discounts.ManuallyFilled = true;
                for (int i = 0; i < _ProductDiscounts.Count; i++)
                {
                    Discount disc = _ProductDiscounts[i];

                    if (disc.DiscountType == (int)EnumDiscountType.ACTION ||
                        disc.DiscountType >= (int)EnumDiscountType.EXTRAPAY ||
                        disc.DiscountType == (int)EnumDiscountType.PRODUCT ||
                        disc.DiscountType == (int)EnumDiscountType.CATEGORY ||
                        disc.DiscountType == (int)EnumDiscountType.EXTERN)
                        discounts.Add(disc);
                }

                _ProductDiscounts = discounts;
            }
        }

        /// <summary>
        /// The copy is made once per calculation, so later calls return the same base price until
        /// CalcPrice runs again.
        /// </summary>
        internal CalcPrice SetBasePriceForCalculator()
        {
            if (_PriceForDiscountApply == null)
                _PriceForDiscountApply = _PartBasePrice.Copy();            
            return _PriceForDiscountApply;
        }

        /// <summary>
        /// Returns null when there is no buying price. Otherwise the buying price is moved to the
        /// target country's VAT and the selected currency, then reduced by the applicable
        /// minimal-margin discount; the result is passed to the calculator as BuingPrice.
        /// </summary>
        private CalcPrice GetBuyingPriceWithMinimalDiscount(CountryVATRate DefaultCountryVatRate, DiscountCollection productDiscounts)
        {
            // Reset first so that a previous calculation's value does not survive when no buying
            // price exists now.
            _BuyingPriceWithMin = null;
            if (_BuyingPrice != null)
            {
                _BuyingPriceWithMin = new CalcPrice(_BusinessCore, _BuyingPrice, DefaultCountryVatRate);
                _BuyingPriceWithMin.CalculatePricesForVat(_CountryVatRate);
                _BuyingPriceWithMin.ExchangeCurrency(_SelectedCurrency);
                Discount disc = productDiscounts.GetApplicableDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (disc != null)
                {
                    // The discount amount is computed against this same price before Minus
                    // subtracts it.
                    CalcDiscount cdisc = BuyingPriceWithMin.ApplyDiscount(disc, DefaultCountryVatRate);
                    _BuyingPriceWithMin.Minus(cdisc);
                }
            }
            
            return _BuyingPriceWithMin;
        }

        /// <summary>
        /// Virtual, so a subclass can use another rounding than the module-wide setting.
        /// </summary>
        public virtual CalcPrice.EnumRoundType GetRoundingType()
        {
            return _BusinessCore.PriceModule.RoundType;
        }

        /// <summary>
        /// Uses inAmount as the cart amount too.
        /// </summary>
        public virtual void CalcPrice(Currency inSelectedCurrency, Country inCountry, double inAmount, ref PriceCalculator priceCalculator)
        {
            CalcPrice(inSelectedCurrency, inCountry, inAmount, inAmount, ref priceCalculator);
        }

        /// <summary>
        /// VAT rate ID used for this part: the product's own rate, unless a positive override was
        /// assigned; an override of 0 or -1 keeps the product rate.
        /// </summary>
        internal virtual int AssemblyIDVATRate
        {
            get
            {
                int IDVATRate = _Product.Product.IDVATRate;
                if (_AssemblyIDVATRate > 0)
                    IDVATRate = _AssemblyIDVATRate;
                return IDVATRate;
            }
            set
            {
                _AssemblyIDVATRate = value;
            }
        }

        /// <summary>
        /// Runs one full calculation and leaves its results in the unit and amount base price
        /// fields. A supplied priceCalculator is reconfigured and reused; a null one is created and
        /// handed back through the ref parameter.
        /// </summary>
        public virtual void CalcPrice(Currency inSelectedCurrency, Country inCountry, double inAmount, double cartAmount, ref PriceCalculator priceCalculator)
        {
            if (CalcDiscounts != null)
                CalcDiscounts.Clear();
            
            // These must be set before GetInitCalcPrice: IsAllPacking and CheckExtraPay read
            // Amount, and the price lookups and conversions use _SelectedCurrency.
            _SelectedCurrency = inSelectedCurrency;
            _Amount = inAmount;
            _CartAmount = cartAmount;

            int IDVATRate = AssemblyIDVATRate;

            // Two rates are resolved for the same rate ID: the target country's, used for
            // conversions, and the default country's, with which the raw prices are wrapped before
            // conversion.
            _CountryVatRate = inCountry.CountryVATRates.FindValueByVATRate(IDVATRate);
            Currency defCurrency = _BusinessCore.PriceModule.DefaultCurrency;
            CountryVATRate DefaultCountryVatRate = _BusinessCore.PriceModule.DefaultCountry.CountryVATRates.FindValueByVATRate(IDVATRate);

            // Must run before GetInitCalcPrice, because the margin discounts, the action discount
            // check and the extra pays built there all read _ProductDiscounts.
            ReadDiscounts();
            // The cart amount, not inAmount, selects the amount tier of the starting price.
            _PartBasePrice = GetInitCalcPrice(defCurrency, DefaultCountryVatRate, cartAmount);
            // Clearing the cache makes SetBasePriceForCalculator copy the new base price below.
            _PriceForDiscountApply = null;

            if (_IsAmountPrice)
                Log("Vychozi cena je mnozstevni", _PartBasePrice, _PriceType);
            else Log("Vychozi cena neni mnozstevni", _PartBasePrice, _PriceType);

            // Runs after GetInitCalcPrice because it branches on _PriceType and _IsAmountPrice set
            // there; extra pays were already built from the unfiltered discounts.
            filterProductDiscounts();
            if (priceCalculator == null)
                priceCalculator = new PriceCalculator(_BusinessCore);
            priceCalculator.VATFreeOrder = this.VATFreeOrder;
            priceCalculator.CatalogueNumber = Product.Product.CatalogueNumber;
            priceCalculator.CountryVatRate = _CountryVatRate;
            priceCalculator.Currency = _SelectedCurrency;
            // Null when the module has no extra pay configuration.
            priceCalculator.ExtraPays = _ExtraPays;
            priceCalculator.Discounts = _ProductDiscounts;
            
            priceCalculator.PriceType = _PriceType;
            priceCalculator.RoundType = GetRoundingType();
            priceCalculator.BasePrice = SetBasePriceForCalculator();
            priceCalculator.CalcDiscounts = _CalcDiscounts;
            priceCalculator.CalcLog = this.CalcLog;            
            // Built from the filtered discounts.
            priceCalculator.BuingPrice = GetBuyingPriceWithMinimalDiscount(DefaultCountryVatRate, _ProductDiscounts);

            // Components compute the unit price at the UNIPRICEWITHPROPS level and the amount
            // price at PRICEFORAMOUNT; other parts use UNIPARTBASEPRICE for both.
            if (this is PricesForComponent)
            {
                _UnitPartBasePrice = priceCalculator.CalcPrice(_PartBasePrice, EnumCalculationLevel.UNIPRICEWITHPROPS);
                // Scales the buying price to the whole amount, so 4 pieces at 10 give 40.
                if (_BuyingCalcPrice != null)
                    _BuyingCalcPrice.Multiply(inAmount);
                // CalcAmountPrice supplies the input, which by default is the unit result computed
                // just above.
                _AmountPartBasePrice = priceCalculator.CalcPrice(CalcAmountPrice(inAmount), EnumCalculationLevel.PRICEFORAMOUNT, true);
            }
            else
            {
                _UnitPartBasePrice = priceCalculator.CalcPrice(_PartBasePrice, EnumCalculationLevel.UNIPARTBASEPRICE);
                Log("Vypoctena Jednotkova zakladni cena", _UnitPartBasePrice, null);
                if (_BuyingCalcPrice != null)
                    _BuyingCalcPrice.Multiply(inAmount);

                _AmountPartBasePrice = priceCalculator.CalcPrice(CalcAmountPrice(inAmount), EnumCalculationLevel.UNIPARTBASEPRICE);
            }
        }

        /// <summary>
        /// Narrows _ProductDiscounts by the chosen price type. Only extra pays (types at or above
        /// EXTRAPAY) remain for group or individual prices when the module forbids discounts on
        /// them, and for amount prices when amount prices never take discounts. Amount prices
        /// limited to individual discounts keep extra pays plus MEMBERSHIP, and action prices lose
        /// ACTION discounts. A log line is written only when something was removed.
        /// </summary>
        private void filterProductDiscounts()
        {
            bool includeDiscount;

            // For example, an ACCOUNT price with NotApplyDiscountOnIndividualPrice set excludes
            // discounts whatever the amount settings say, while a DEFAULT price that is not an
            // amount price keeps the full list.
            if ((_PriceType == EnumBasicPriceType.ACCOUNTGROUP && _BusinessCore.PriceModule.NotApplyDiscountOnGroupPrice) || (_PriceType == EnumBasicPriceType.ACCOUNT && _BusinessCore.PriceModule.NotApplyDiscountOnIndividualPrice))
                includeDiscount = false;
            else
                includeDiscount = !_IsAmountPrice || _BusinessCore.PriceModule.DiscountApplyOnAmountPrices != EnumAppliedOnAmountPrices.Never;

            if (!includeDiscount)
            {
                DiscountCollection discounts = new DiscountCollection(_BusinessCore, "discounts", Product as BaseBusinessObject);                
                discounts.ManuallyFilled = true;
                for (int i = 0; i < _ProductDiscounts.Count; i++)
                {
                    if (_ProductDiscounts[i].DiscountType >= (int)EnumDiscountType.EXTRAPAY)
                    {
                        discounts.Add(_ProductDiscounts[i]);
                    }
                }
                // The reason is derived again from the same condition so the log line names it.
                if (discounts.Count < _ProductDiscounts.Count)
                {
                    if ((_PriceType == EnumBasicPriceType.ACCOUNTGROUP && _BusinessCore.PriceModule.NotApplyDiscountOnGroupPrice) || (_PriceType == EnumBasicPriceType.ACCOUNT && _BusinessCore.PriceModule.NotApplyDiscountOnIndividualPrice))
                        Log("Zakazany slevy na skupinove nebo individualni ceny");
                    else
                        Log("Zakazany slevy na mnozstevni ceny");
                }
                _ProductDiscounts = discounts;
            }
            else
            {
                // Reached only when discounts are allowed; an amount price under
                // IndividualDiscurAllowed keeps membership discounts besides extra pays.
                if (_IsAmountPrice && _BusinessCore.PriceModule.DiscountApplyOnAmountPrices == EnumAppliedOnAmountPrices.IndividualDiscurAllowed)
                {
                    DiscountCollection discounts = new DiscountCollection(_BusinessCore, "discounts", Product as BaseBusinessObject);                    
                    discounts.ManuallyFilled = true;
                    for (int i = 0; i < _ProductDiscounts.Count; i++)
                    {
                        if (_ProductDiscounts[i].DiscountType >= (int)EnumDiscountType.EXTRAPAY)
                        {
                            discounts.Add(_ProductDiscounts[i]);
                        }
                        else
                        {
                            if (_ProductDiscounts[i].DiscountType == (int)EnumDiscountType.MEMBERSHIP)
                                discounts.Add(_ProductDiscounts[i]);
                        }
                    }
                    if (discounts.Count < _ProductDiscounts.Count)
                    {
                        Log("Zakazany slevy na mnozstevni ceny krome osobni slevy");
                    }
                    _ProductDiscounts = discounts;                    
                }
                else
                {
                    // Any other price type keeps the full list.
                    if (_PriceType == EnumBasicPriceType.PRODUCTACTION)
                    {
                        //za akcni ceny se nesmi prirazovat akcni sleva
                        DiscountCollection discounts = new DiscountCollection(_BusinessCore, "discounts", Product as BaseBusinessObject);
                        discounts.ManuallyFilled = true;
                        for (int i = 0; i < _ProductDiscounts.Count; i++)
                        {
                            if (_ProductDiscounts[i].DiscountType != (int)EnumDiscountType.ACTION)
                            {
                                discounts.Add(_ProductDiscounts[i]);
                            }
                        }
                        if (discounts.Count < _ProductDiscounts.Count)
                        {
                            Log("Na akcni cenu se nebude aplikovat akcni sleva");
                        }
                        _ProductDiscounts = discounts;
                    }
                }
            }
        }

        #region Extra pays

        /// <summary>
        /// Built by CheckExtraPay only while null, so it is built once per instance and reused by
        /// later calculations; it stays null when the module has no extra pay settings.
        /// </summary>
        private List<ExtraPay> _ExtraPays = null;
        /// <summary>
        /// Returns the shared extra pay list, null until CheckExtraPay has built it.
        /// </summary>
        public virtual List<ExtraPay> GetExtraPay()
        {
            return _ExtraPays;
        }       
        #endregion
        
        /// <summary>
        /// The cart amount defaults to the part amount.
        /// </summary>
        public virtual void CalcPrice(Currency inSelectedCurrency, Country inCountry, double inAmount)
        {
            CalcPrice(inSelectedCurrency, inCountry, inAmount, inAmount);
        }
        /// <summary>
        /// Uses a fresh calculator that the caller does not get back.
        /// </summary>
        public virtual void CalcPrice(Currency inSelectedCurrency, Country inCountry, double inAmount, double cartAmount)
        {
            PriceCalculator pc = null;
            CalcPrice(inSelectedCurrency, inCountry, inAmount, cartAmount, ref pc);
        }

        /// <summary>
        /// Virtual hook for the amount price input; this version returns the unit result, so the
        /// calculator runs again on the unit price.
        /// </summary>
        protected virtual CalcPrice CalcAmountPrice(double inAmount)
        {
            return _UnitPartBasePrice;
        }

        /// <summary>
        /// Prices a single piece.
        /// </summary>
        public void CalcPrice(Currency inSelectedCurrency, Country inCountry)
        {
            CalcPrice(inSelectedCurrency, inCountry, 1);
        }

        /// <summary>
        /// Wraps the price found by GetInitPrice into a CalcPrice. When none is found, both the
        /// base and the catalogue price become zero in the selected currency and target VAT, and
        /// the type resets to DEFAULT.
        /// </summary>
        protected virtual CalcPrice GetInitCalcPrice(Currency defCurrency, CountryVATRate defCountryVatRate, double inAmount)
        {
            _InitPrice = GetInitPrice(_BusinessCore.PriceModule.IDDefaultPriceList, defCurrency,  _BusinessCore.PriceModule.PaymentSetting, inAmount);
            if (_InitPrice != null)
                return CreateInitCalcPrice(defCountryVatRate, _BusinessCore.PriceModule.PaymentSetting);
            else
            {
                _PriceType = EnumBasicPriceType.DEFAULT;
                _IsAmountPrice = false;
                CalcPrice res = new CalcPrice(_BusinessCore, _SelectedCurrency, _CountryVatRate);
                res.Value = 0;
                res.ValueWithVat = 0;
                CatPrice = new CalcPrice(_BusinessCore, _SelectedCurrency, _CountryVatRate);
                CatPrice.Value = 0;
                CatPrice.ValueWithVat = 0;
                return res;
            }
        }

        /// <summary>
        /// Builds the catalogue price. When the catalogue type equals the init price type, it is a
        /// copy of BasePrice; otherwise it is built from _CataloguePrice with its own margin, VAT,
        /// currency and catalogue-level extra pays. Either result may then be replaced by the
        /// buying price less the minimal margin.
        /// </summary>
        private CalcPrice CreateCataloguePrice(CountryVATRate DefaultCountryVATRate, GlobalSettSection inPaymentSetting, CalcPrice BasePrice)
        {
            CalcPrice Res;
            // BasePrice here already contains the extra pays that are not one-per-item, added in
            // CreateInitCalcPrice.
            if (_PriceType == _CataloguePriceType)
            {
                Res = BasePrice.Copy();
            }
            else
            {
                Res = new CalcPrice(_BusinessCore, _CataloguePrice, DefaultCountryVATRate);
                CalcDiscount cdisc;
                switch (_CataloguePriceType)
                {
                    case EnumBasicPriceType.PRODUCTRECOMMEND:
                        // For a recommended catalogue price the MARGINTORECOMMENDEDPRICE discount
                        // is applied with Add.
                        Discount rdisc = _ProductDiscounts.GetApplicableDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                        if (rdisc != null)
                        {
                            cdisc = Res.ApplyDiscount(rdisc, DefaultCountryVATRate);
                            Res.Add(cdisc);
                        }
                        break;
                    case EnumBasicPriceType.PRODUCTBUYING:
                        // Converted to the target country's VAT before the margin is computed.
                        Res.CalculatePricesForVat(_CountryVatRate);
                        Discount bdisc = _ProductDiscounts.GetApplicableDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                        if (bdisc != null)
                        {
                            cdisc = Res.ApplyDiscount(bdisc, DefaultCountryVATRate);
                            Res.Add(cdisc);
                        }
                        break;
                }
                // Every type ends in the target VAT and the selected currency before extra pays
                // are added.
                Res.CalculatePricesForVat(_CountryVatRate);
                Res.ExchangeCurrency(_SelectedCurrency);
                // _ExtraPays is filled by CheckExtraPay here unless extra pays are off; a null or
                // empty list skips the loop.
                for (int i = 0; _ExtraPays != null && i < _ExtraPays.Count; i++)
                {
                    // Only extra pays marked for the catalogue price are added, with their
                    // amount-scaled values.
                    if (_ExtraPays[i].IncludeAt == ExtraPay.EnumExtraPayInclude.CATALOGUEPRICE)
                    {
                        Res.AddValues(_ExtraPays[i].ValueForAmount, _ExtraPays[i].ValueWithForAmount);
                    }
                }
            }

            // Only active when the module checks buying prices and a catalogue buying price was
            // found.
            if (_BusinessCore.PriceModule.CheckBuyingPriceEnabled && _CatalogueBuyingPrice != null)
            {
                CalcPrice buyPrice = new CalcPrice(_BusinessCore, _CatalogueBuyingPrice, DefaultCountryVATRate);
                //zjistit jestli prodejni cena je nizsi nez nakupni
                double compareResult = buyPrice.ComparePrice(Res);
                //pokud ano pak neumoznit slevu poskytnout kvuli prilisnemu prodeji pod nakupni cenou
                if (compareResult > 0)
                {
                    Discount disc = _ProductDiscounts.GetApplicableDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                    if (disc != null)
                    {
                        // The buying price loses the minimal-margin amount and replaces the
                        // catalogue price; without such a discount the catalogue price stays as
                        // built.
                        CalcDiscount cdisc = buyPrice.ApplyDiscount(disc, DefaultCountryVATRate);
                        buyPrice.CalculatePricesForVat(_CountryVatRate);
                        buyPrice.Minus(cdisc);
                        Res = buyPrice;
                    }
                }
            }

            return Res;
        }

        /// <summary>
        /// Turns _InitPrice, which must be non-null, into the starting CalcPrice: move it to the
        /// target VAT and apply the margin for recommended or buying types, add the extra pays that
        /// are not one-per-item, derive the catalogue price, divide by AmountUnit, add the
        /// one-per-item extra pays and exchange into the selected currency.
        /// </summary>
        internal CalcPrice CreateInitCalcPrice(CountryVATRate DefaultCountryVATRate, GlobalSettSection inPaymentSetting)
        {
            CalcPrice Res = new CalcPrice(_BusinessCore, _InitPrice, DefaultCountryVATRate);

            // An init price with MinAmount 5 makes this an amount price; MinAmount 0 does not.
            _IsAmountPrice = _InitPrice.MinAmount > 0;
            
            CalcDiscount cdisc;
            switch (_PriceType)
            {
                case EnumBasicPriceType.PRODUCTRECOMMEND:
                    Discount rdisc = _ProductDiscounts.GetApplicableDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                    Res.CalculatePricesForVat(_CountryVatRate);
                    if (rdisc != null)
                    {
                        cdisc = Res.ApplyDiscount(rdisc, DefaultCountryVATRate);
                        // The margin discount is computed on the converted price and subtracted.
                        Res.Minus(cdisc);
                        Log("Odectena marze od doporucene prodejni ceny", Res, _PriceType);
                    }
                    break;
                case EnumBasicPriceType.PRODUCTBUYING:
                    Discount bdisc = _ProductDiscounts.GetApplicableDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                    Res.CalculatePricesForVat(_CountryVatRate);
                    if (bdisc != null)
                    {
                        cdisc = Res.ApplyDiscount(bdisc, DefaultCountryVATRate);
                        Res.Minus(cdisc);
                        Log("Prictena marze k nakupni cene", Res, _PriceType);
                    }
                    break;
                default:
                    Res.CalculatePricesForVat(_CountryVatRate);
                    break;
            }

            // Rebuilt only when a buying price exists; CalcPrice later multiplies it by the
            // amount.
            if (_BuyingPrice != null)
                _BuyingCalcPrice = new CalcPrice(_BusinessCore, _BuyingPrice, DefaultCountryVATRate);

            // Keeps the price before any extra pay; the one-per-item pass below uses it as the
            // unit price for percentage extra pays.
            CalcPrice BasePrice = Res.Copy();
            /* pro katalogovou cenu se davaji extrapays pouze za polozku*/
            Res = CheckExtraPay(Res, null, false);
            // The catalogue price starts from the price that already has the extra pays that are
            // not one-per-item.
            CatPrice = CreateCataloguePrice(DefaultCountryVATRate, inPaymentSetting, Res);
            if (CatPrice != null)
            {
                // Like the selling price, the catalogue price is brought to one amount unit and
                // the selected currency.
                CatPrice = RecalculateForUnitAmount(CatPrice);                
                CatPrice.ExchangeCurrency(_SelectedCurrency);
            }            
            /* pro last pricu se davaji extrapaya za polozku*/
            Res = RecalculateForUnitAmount(Res);
            // One-per-item extra pays are applied after the division by AmountUnit, so they are
            // not divided.
            Res = CheckExtraPay(Res, BasePrice, true);

            if (Product.Product.AmountUnit != int.MinValue && Product.Product.AmountUnit != 1d)
                Log("Prepocitano pro AmountUnit=" + Product.Product.AmountUnit.ToString(), Res, _PriceType);

            // When CheckExtraPay changes the price it returns it in the module's active currency;
            // this step moves the result to the selected currency.
            Res.ExchangeCurrency(_SelectedCurrency);            
            
            
            Log("Prepocitano do cilove meny", Res, _PriceType);

            return Res;
        }

        /// <summary>
        /// Divides both values by the product's AmountUnit in place and returns the same instance,
        /// so 250 with AmountUnit 10 becomes 25. An AmountUnit of 1 or int.MinValue leaves the
        /// price as it is, and a value of int.MinValue stays unset.
        /// </summary>
        private CalcPrice RecalculateForUnitAmount(CalcPrice price)
        {
            if (Product.Product.AmountUnit != int.MinValue && Product.Product.AmountUnit != 1d)
            {
                if (price.Value != int.MinValue)
                    price.Value = price.Value / Product.Product.AmountUnit;
                if (price.ValueWithVat != int.MinValue)
                    price.ValueWithVat = price.ValueWithVat / Product.Product.AmountUnit;
            }
            return price;
        }

        /// <summary>
        /// Puts the extra pays whose setting places them in the price into the price, and records
        /// the amount of every extra pay of the current pass. OnePerItemExtraPays selects the pass:
        /// false handles settings without OnePerItem, true those with it. The input price is not
        /// modified; a copy exchanged into the active currency is returned, or the input itself
        /// when extra pays are off or none exist.
        /// </summary>
        private CalcPrice CheckExtraPay(CalcPrice price, CalcPrice unitPrice, bool OnePerItemExtraPays)
        {
            if (_BusinessCore.PriceModule.ExtraPay == null)
                return price;

            // Types above EXTRAPAY map to setting index type minus EXTRAPAY.
            if (_ExtraPays == null)
            {
                _ExtraPays = new List<ExtraPay>();
                for (int i = 0; i < _ProductDiscounts.Count; i++)
                {
                    if (_ProductDiscounts[i].DiscountType > (int)EnumDiscountType.EXTRAPAY)
                    {
                        ExtraPaySetting setting = _BusinessCore.PriceModule.getExtraPaySetting(_ProductDiscounts[i].DiscountType - (int)EnumDiscountType.EXTRAPAY);
                        // NoForAllPacking extra pays are skipped when the amount fills whole
                        // packages, or, if the module restricts them to over-stock orders, when
                        // stock covers the amount. With 6 pieces per package, an amount of 18
                        // skips it and 19 keeps it.
                        if (setting.NoForAllPacking)
                        {
                            bool isAllPacking = IsAllPacking();
                            if (isAllPacking)
                                continue;
                            if (_BusinessCore.PriceModule.UnPackingExtraPayOnlyForOverstoreOrder && Amount <= Product.Product.AmountInStore)
                                continue;
                        }

                        // Components only receive extra pays whose setting includes components.
                        if (this is PricesForComponent)
                        {
                            if (setting.IncludeComponent)
                            {
                                ExtraPay extPay = new ExtraPay();
                                extPay.ExtraPayDef = _ProductDiscounts[i];
                                _ExtraPays.Add(extPay);
                            }
                        }
                        else
                        {
                            ExtraPay extPay = new ExtraPay();
                            extPay.ExtraPayDef = _ProductDiscounts[i];
                            _ExtraPays.Add(extPay);
                        }
                    }
                }               
            }

            // Nothing to apply: the price is returned as given, not copied.
            if (_ExtraPays.Count == 0)
                return price;

            CalcPrice Res = price.Copy();
            bool inPrice = false;

            //byla pridana cena za baleni - teď ty typy extrapay, které se maji promitnout do ceny si dam do pole
            List<int> inPriceTypes = new List<int>();
            // Settings 1 to 5 are checked; each with ExtraPayInPrice adds its type code 100 plus
            // index to inPriceTypes.
            for (int i = 1; i <= 5; i++)
            {
                ExtraPaySetting setting = _BusinessCore.PriceModule.getExtraPaySetting(i);
                inPrice = setting.ExtraPayInPrice;
                if (inPrice)
                    inPriceTypes.Add(100 + i);
            }

            double pValue = 0;
            double pVatValue = 0;
            CalcPrice minusPrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, _CountryVatRate);
            for (int i = 0; i < _ExtraPays.Count; i++)
            {
                ExtraPaySetting setting = _BusinessCore.PriceModule.getExtraPaySetting(_ExtraPays[i].ExtraPayDef.DiscountType - (int)EnumDiscountType.EXTRAPAY);
                // Only in-price extra pays change the price; the others still get their flags
                // copied below.
                if (inPriceTypes.IndexOf(_ExtraPays[i].ExtraPayDef.DiscountType) > -1)
                {
                    var bIsExtraPayOnePerItem = setting.OnePerItem;
                    
                    // Extra pays of the other pass are skipped entirely, including the flag copy
                    // at the end of this loop.
                    if (!OnePerItemExtraPays && bIsExtraPayOnePerItem)
                        continue;
                    if (OnePerItemExtraPays && !bIsExtraPayOnePerItem)
                        continue;
                    // Absolute values are negated into minusPrice, so the later Minus adds them;
                    // an int.MinValue value stays unset.
                    if (_ExtraPays[i].ExtraPayDef.IsAbsolute)
                    {
                        CalcPrice minPrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, _CountryVatRate);
                        minPrice.Value = (_ExtraPays[i].ExtraPayDef.Value == int.MinValue) ? int.MinValue : (-1 * _ExtraPays[i].ExtraPayDef.Value);
                        minPrice.ValueWithVat = (_ExtraPays[i].ExtraPayDef.ValueWithVat == int.MinValue) ? int.MinValue : (-1 * _ExtraPays[i].ExtraPayDef.ValueWithVat);
                        minPrice.CalculatePricesForVat(minPrice.CountryVatRate);
                        minusPrice.Add(minPrice);
                    }
                    else
                    {
                        // Percentages are summed into pValue, or into pVatValue when they are
                        // taken from the package price.
                        bool percentOnPack = setting.PercentFromPacking;
                        if (!percentOnPack)
                            pValue += _ExtraPays[i].ExtraPayDef.Value;
                        else pVatValue += _ExtraPays[i].ExtraPayDef.Value;
                    }
                }
                // Flags are copied for every extra pay that reaches this point, including those
                // not in inPriceTypes.
                _ExtraPays[i].ApplyOnDiscounts = setting.DiscountOnExtraPay;
                _ExtraPays[i].IncludeForDelivery = setting.ExtraPayOnDelivery;
                _ExtraPays[i].IncludeForPayment = setting.ExtrapayOnPayment;
                _ExtraPays[i].IncludeAt = setting.OrderExtraPayInclude;

            }
            Res.CalculatePricesForVat(Res.CountryVatRate);
            minusPrice.CalculatePricesForVat(minusPrice.CountryVatRate);
            Res.Minus(minusPrice);            
            // In the pass without one-per-item pays, or without a unit price, percentages scale
            // the whole price: pValue 10 gives factor 0.9, so 200 becomes 180, and -10 gives 1.1.
            // In the one-per-item pass the percentage of the unit price is subtracted instead:
            // unit price 50 with pValue 10 removes 5.
            if (!OnePerItemExtraPays || unitPrice == null)
            {
                pValue = (100 - pValue) / 100;
                Res.Multiply(pValue);
            }
            else
            {
                pValue = pValue / 100;
                CalcPrice unitPriceForPay = unitPrice.Copy();
                unitPriceForPay.Multiply(pValue);
                Res.Minus(unitPriceForPay);
            }

            // PercentFromPacking percentages are taken from unitPrice times PiecesInPackage; a
            // missing unitPrice falls back to the price before extra pays.
            if (unitPrice == null)
                unitPrice = price;
            // With unit price 20, 6 pieces per package and pVatValue 5, the subtraction is 20 x 6
            // x 0.05 = 6.
            if (pVatValue != 0)
            {
                pVatValue = pVatValue / 100;
                CalcPrice unitPriceForPay = unitPrice.Copy();
                unitPriceForPay.Multiply(Product.Product.PiecesInPackage);
                unitPriceForPay.Multiply(pVatValue);
                Res.Minus(unitPriceForPay);
            }
            // A new copy is exchanged into the module's active currency.
            Res = Res.Copy();
            Res.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);

            //zapsani hodnot extra pays
            for (int i = 0; i < _ExtraPays.Count; i++)
            {
                ExtraPaySetting setting = _BusinessCore.PriceModule.getExtraPaySetting(_ExtraPays[i].ExtraPayDef.DiscountType - (int)EnumDiscountType.EXTRAPAY);
                // Same pass filter as above; recording covers every extra pay of the pass, whether
                // or not it is part of the price.
                if (OnePerItemExtraPays)
                {
                    if (!setting.OnePerItem)
                        continue;
                }
                else
                {
                    if (setting.OnePerItem)
                        continue;
                }
                // A one-per-item extra pay is recorded for a quantity of 1.
                if (setting.OnePerItem)
                    _ExtraPays[i].Amount = 1;
                // Packing percentages are based on the unit price times PiecesInPackage, times
                // Amount unless one-per-item; other extra pays are based on the adjusted result
                // Res.
                if (setting.PercentFromPacking)
                {
                    CalcPrice unitPriceForPay = unitPrice.Copy();
                    unitPriceForPay.Multiply(Product.Product.PiecesInPackage);
                    if (!setting.OnePerItem)
                        unitPriceForPay.Multiply(Amount);
                    _ExtraPays[i].CalcInitPrice(unitPriceForPay);
                }
                else
                    _ExtraPays[i].CalcInitPrice(Res);
            }
            return Res;
        }

        /// <summary>
        /// A subscriber to OnGetPriceCollection may supply the collection; otherwise a default
        /// collection is created for the product. Only the default path resets the price type,
        /// amount flag and buying price and sets the default price list, the selected and default
        /// currencies and the action price list.
        /// </summary>
        protected virtual PriceBasicCollection GetPrices()
        {
            PriceBasicCollection res = null;
            if (OnGetPriceCollection != null)
                OnGetPriceCollection(ref res, _SelectedCurrency);

            if (res == null)
            {
                var defCurrency = _BusinessCore.PriceModule.DefaultCurrency;

                // When the product has its own currency other than the module default, that
                // currency becomes the default currency of the collection.
                if (_Product.Product.IDCurrency != int.MinValue && _Product.Product.IDCurrency != defCurrency.IDCurrency)
                    defCurrency = _Product.Product.Currency;
                _PriceType = EnumBasicPriceType.DEFAULT;
                _IsAmountPrice = false;
                _BuyingPrice = null;

                res = GetPriceCollection();
                res.IDDefaultPriceList = _BusinessCore.PriceModule.IDDefaultPriceList;
                res.IDSelectedCurrency = _SelectedCurrency.IDCurrency;
                res.IDDefaultCurrency = defCurrency.IDCurrency;
                if (_BusinessCore.PriceModule.DefaultActionPriceList != null)
                    res.IDActionPriceList = _BusinessCore.PriceModule.DefaultActionPriceList.IDPriceList;

            }
            return res;
        }

        /// <summary>
        /// Virtual; a subclass can return another collection.
        /// </summary>
        protected virtual PriceBasicCollection GetPriceCollection()
        {
            return new PriceBasicCollection(_BusinessCore, "BasicPrices", _Product.Product);
        }

        /// <summary>
        /// Najde validni katalogovou cenu.
        /// </summary>
        /// <param name="Prices">cenova kolekce zbozi z ktere se budou ceny hledat</param>
        public Price GetCataloguePrice(PriceBasicCollection Prices, ConstraintDef constrPriceType)
        {
            Price Res;

            // Search order: PRODUCTEND, then PRODUCTRECOMMEND if recommended prices are used, then
            // PRODUCTBUYING if buying prices are used, and finally INTERNET with
            // _CataloguePriceType DEFAULT. The catalogue buying price is looked up every time,
            // whichever price wins.
            Res = Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.PRODUCTEND, _SelectedCurrency);
            _CatalogueBuyingPrice = Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);
            if (Res != null)
            {
                _CataloguePriceType = EnumBasicPriceType.PRODUCTEND;
                return Res;
            }
            if (_BusinessCore.PriceModule.UsingRecommendedPrice)
            {
                _CataloguePriceType = EnumBasicPriceType.PRODUCTRECOMMEND;
                Res = Prices.FindPriceByConstraint(constrPriceType, (int)_CataloguePriceType, _SelectedCurrency);
                if (Res != null) return Res;
            }

            if (_BusinessCore.PriceModule.UsingBuyingPrice)
            {
                Res = Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);
                if (Res == null)
                {
                    _CataloguePriceType = EnumBasicPriceType.DEFAULT;
                    return Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.INTERNET, _SelectedCurrency);
                }
                else
                {
                    _CataloguePriceType = EnumBasicPriceType.PRODUCTBUYING;
                    return Res;
                }
            }
            else
            {
                _CataloguePriceType = EnumBasicPriceType.DEFAULT;
                return Prices.FindPriceByConstraint(constrPriceType, (int)EnumBasicPriceType.INTERNET, _SelectedCurrency);
            }
        }

        /// <summary>
        /// With ApplyAmountPrices on, prices are handled in runs of the same BasicPriceType; each
        /// run keeps its first price, then moves to a later price whose MinAmount is at least the
        /// held one and below numAmount (or equal to it when IncludeMinAmountLowLimit is set).
        /// Tiers 0, 10 and 50 with amount 20 keep the 10 tier. With the option off, only prices
        /// with MinAmount 0 are kept.
        /// </summary>
        private PriceBasicCollection SelectPricesByAmount(PriceBasicCollection prices, double numAmount)
        {
            PriceBasicCollection Res = new PriceBasicCollection(_BusinessCore, "ceny", null);
            Res.ManuallyFilled = true;
            ConstraintDef constPriceType = _BusinessCore.Config.GetConstraint("BasicPriceType");
            if (prices.Count > 0)
            {
                int LastPriceType = 0;
                List<Price> priceHlpColl = new List<Price>();
                for (int i = 0; i < prices.Count; i++)
                {
                    /*pokud se ceny nenacitasi mnozstevne tak se vezmou ty s minimalni castkou = 0 */
                    if (_BusinessCore.PriceModule.ApplyAmountPrices)
                    {
                        object objPriceType = prices[i].GetConstraintValue(constPriceType);
                        int PriceType = (int)objPriceType;
                        // A new type moves the held prices of the previous run into the result and
                        // starts a new run with this price.
                        if (LastPriceType != PriceType)
                        {
                            /* v helper objektu jsou v tuto chvili akcni ceny a byl nalezen novy typ takze tyto akcni ceny dam do vysledne kolekce
                             nahradim je novou cenou*/
                            if (priceHlpColl.Count > 0)
                            {
                                foreach (Price itemPrice in priceHlpColl)
                                {
                                    Price hlpprice = itemPrice;
                                    Res.Add(hlpprice);
                                }
                                priceHlpColl.Clear();
                                priceHlpColl.Add(prices[i]);
                            }
                            else priceHlpColl.Add(prices[i]);
                        }
                        else
                        {
                            /* pokud je v seznamu nejaka cena a maji stejnou MinAmount tak obe vlozit do seznamu */
                            if (priceHlpColl.Count > 0)
                            {
                                // A price with the same MinAmount as the held one is kept
                                // alongside it, so several prices of one tier survive.
                                if (priceHlpColl[0].MinAmount == prices[i].MinAmount)
                                {
                                    priceHlpColl.Add(prices[i]);
                                }
                                else
                                {
                                    if (IsValidAmountPrice(numAmount, priceHlpColl[0].MinAmount, prices[i].MinAmount))
                                    {
                                        priceHlpColl.Clear();
                                        priceHlpColl.Add(prices[i]);
                                    }
                                }
                            }
                            else
                            {
                                /* pokud je seznam prazdny tak vlozit cenu */
                                priceHlpColl.Add(prices[i]);
                            }
                        }
                        LastPriceType = PriceType;
                    }
                    else
                    {
                        if (prices[i].MinAmount == 0)
                            Res.Add(prices[i]);
                    }
                }
                // Adds the last run, which no type change closed.
                if (priceHlpColl.Count > 0)
                {
                    foreach (Price itemPrice in priceHlpColl)
                    {
                        Price hlpprice = itemPrice;
                        Res.Add(hlpprice);
                    }
                }
            }
            return Res;
        }

        /// <summary>
        /// With IncludeMinAmountLowLimit a tier applies from its MinAmount, so amount 10 selects
        /// the tier starting at 10. Without it, amount 10 stays on the lower tier and 10.5 reaches
        /// it.
        /// </summary>
        private bool IsValidAmountPrice(double numAmount, double activeAmount, double newAmount)
        {
            if (_BusinessCore.PriceModule.IncludeMinAmountLowLimit)
                return newAmount <= numAmount && newAmount >= activeAmount;
            else
                return newAmount < numAmount && newAmount >= activeAmount;
        }

        /// <summary>
        /// Function gets initial price. I.e. such a price which is typically shown to the client, even no discounts were applied.
        /// </summary>
        /// <returns>The founded price. If no price is found then is null.</returns>
        public virtual Price GetInitPrice(int IDDefaultPriceList, Currency DefaultCurrency, GlobalSettSection inPaymentSetting, double inAmount)
        {
            // Chooses the starting price from the amount-filtered prices. A first price of a
            // special type up to PRODUCTEND is tried first, then recommended, buying or INTERNET
            // prices by module settings, and an action price may replace any result that is not an
            // account or account-group price. Returns null when nothing matches, including when no
            // price passes the amount filter.
            PriceBasicCollection prices = GetPrices();
            PriceBasicCollection priceByAmount = SelectPricesByAmount(prices, inAmount);
            
            // Without this reset, a collection supplied by OnGetPriceCollection would leave the
            // previous calculation's values in place.
            _PriceType = EnumBasicPriceType.DEFAULT;
            _IsAmountPrice = false;
            _BuyingPrice = null;

            Price Res = null;
            ConstraintDef constPriceType = _BusinessCore.Config.GetConstraint("BasicPriceType");


            if (priceByAmount.Count > 0)
            {
                // Only the type of the first filtered price is checked.
                int PriceType = (int)priceByAmount[0].GetConstraintValue(constPriceType);
                /* pokud prvni cena neni vyssi nez PRODUCTEND tzn. zbozi bylo overene jako specialni cena, zakaznik s clenskou slevou nebo ukol
                 takovou cenu zkusim hledat a pokud se nenajde pokracuju dal v algoritmu */
                if (PriceType <= (int)EnumBasicPriceType.PRODUCTEND)
                {
                    // _CataloguePrice is looked up in the unfiltered prices, and only on this
                    // path.
                    _CataloguePrice = GetCataloguePrice(prices, constPriceType);
                    _PriceType = (EnumBasicPriceType)PriceType;
                    _BuyingPrice = priceByAmount.FindPriceByConstraint(constPriceType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);
                    Res = priceByAmount.FindPriceByConstraint(constPriceType, PriceType, _SelectedCurrency);
                    if (Res != null)
                    {
                        Log("Vychozi cena je osobni nebo skupinova", Res, _PriceType);
                    }
                }
                // Reached when no special price was found or the first type was above PRODUCTEND.
                if (Res == null && _BusinessCore.PriceModule.UsingRecommendedPrice)
                {
                    _BuyingPrice = priceByAmount.FindPriceByConstraint(constPriceType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);
                    _PriceType = EnumBasicPriceType.PRODUCTRECOMMEND;
                    _CataloguePriceType = _PriceType;
                    Res = priceByAmount.FindPriceByConstraint(constPriceType, (int)this.PriceType, _SelectedCurrency);
                    if (Res != null)
                    {
                        Log("Vychozi cena je doporucena", Res, _PriceType);
                    }
                }
                if (Res == null)
                {
                    if (_BusinessCore.PriceModule.UsingBuyingPrice)
                    {
                        Res = priceByAmount.FindPriceByConstraint(constPriceType, (int)EnumBasicPriceType.PRODUCTBUYING, _SelectedCurrency);
                        // With buying prices in use, a found buying price is both the init price
                        // and _BuyingPrice.
                        _BuyingPrice = Res;
                        if (Res == null)
                        {
                            _PriceType = EnumBasicPriceType.DEFAULT;
                            _CataloguePriceType = _PriceType;
                            Res = priceByAmount.FindPriceByConstraint(constPriceType, (int)EnumBasicPriceType.INTERNET, _SelectedCurrency);
                            if (Res != null)
                            {
                                Log("Vychozi cena je defaultni koncova", Res, _PriceType);
                            }
                        }
                        else
                        {
                            _PriceType = EnumBasicPriceType.PRODUCTBUYING;
                            _CataloguePriceType = _PriceType;
                            Log("Vychozi cena je nakupni", Res, _PriceType);
                        }
                    }
                    else
                    {
                        _PriceType = EnumBasicPriceType.DEFAULT;
                        _CataloguePriceType = _PriceType;
                        Res = priceByAmount.FindPriceByConstraint(constPriceType, (int)EnumBasicPriceType.INTERNET, _SelectedCurrency);
                        if (Res != null)
                        {
                            Log("Vychozi cena je defaultni koncova", Res, _PriceType);
                        }
                    }
                }

                // Action prices never replace account or account-group prices.
                if (Res != null && _PriceType != EnumBasicPriceType.ACCOUNT && _PriceType != EnumBasicPriceType.ACCOUNTGROUP)
                {
                    /* je potreba opet kontrolovat aby se nepouzivala akcni cena v jine mene */
                    Price AccPrice = priceByAmount.FindPriceByConstraint(constPriceType, (int)EnumBasicPriceType.PRODUCTACTION, _SelectedCurrency, true);
                    // An action price in another currency is dropped when the module limits action
                    // prices to the selected currency.
                    if (AccPrice != null && AccPrice.IDCurrency != _SelectedCurrency.IDCurrency &&
                        _BusinessCore.PriceModule.UseActionPriceOnlyForSelectedCurrency)
                    {
                        if (Res != null)
                        {
                            Log("Vychozi cena: akcni cena neni pro pozadovanou menu", AccPrice, EnumBasicPriceType.PRODUCTACTION);
                        }
                        AccPrice = null;
                    }
                    else if (AccPrice == null && !_BusinessCore.PriceModule.UseActionPriceOnlyForSelectedCurrency && _SelectedCurrency.IDCurrency != _BusinessCore.PriceModule.DefaultCurrency.IDCurrency)
                    {
                        // Without that limit, and when the selected currency is not the default,
                        // the default-currency action price is used instead, unless the module
                        // setting gives way to the product's action discount and the product has
                        // one.
                        bool useActionPriceForOtherCurrency = true;
                        if (_BusinessCore.PriceModule.UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount)
                        {
                            if (Product.Product.ActionDiscount != null)
                                useActionPriceForOtherCurrency = false;
                        }
                        if (useActionPriceForOtherCurrency)
                        {
                            AccPrice = priceByAmount.FindPriceByConstraint(constPriceType, (int)EnumBasicPriceType.PRODUCTACTION, _BusinessCore.PriceModule.DefaultCurrency, false);
                        }
                    }
                   
                        if (AccPrice != null)
                        {
                            bool usePrice = true;
                            // An existing but invalid ACTION discount blocks the action price;
                            // having no ACTION discount at all does not block it.
                            if (_BusinessCore.PriceModule.UseActionDiscountLimitOnActionPrice)
                            {
                                Discount ProductActionDiscount = _ProductDiscounts.GetDiscountByType(EnumDiscountType.ACTION);
                                if (ProductActionDiscount != null)
                                {
                                    if (!ProductActionDiscount.IsValidDiscount())
                                      usePrice = false;
                                }
                            }
                            if (usePrice)
                            {
                                Log("Vychozi cena: bere se akcni cena", AccPrice, EnumBasicPriceType.PRODUCTACTION);
                                // PRODUCTACTION later makes filterProductDiscounts drop ACTION
                                // discounts.
                                _PriceType = EnumBasicPriceType.PRODUCTACTION;
                                Res = AccPrice;
                            }
                            else
                                Log("Vychozi cena: akcni cenu nelze pouzit kvuli omezeni platnosti akcni slevy", AccPrice, EnumBasicPriceType.PRODUCTACTION);

                        }

                }
            }
            return Res;
        }

        bool _LoggingEnabled;
        bool _VATFreeOrder;

        /// <summary>
        /// Passed to the PriceCalculator on each calculation.
        /// </summary>
        public bool VATFreeOrder
        {
            get { return _VATFreeOrder; }
            set { _VATFreeOrder = value; }
        }

        /// <summary>
        /// True when Amount is a whole number of packages, allowing a remainder of up to 1e-9;
        /// false when the package size is zero or less. With 6 pieces per package, 12 gives true
        /// and 13 false.
        /// </summary>
        public bool IsAllPacking()
        {
            if (Product.Product.PiecesInPackage > 0)
            {
                double res = Amount % Product.Product.PiecesInPackage;
                if (res > 0.000000001)
                    return false;
                else
                    return true;
            }
            else return false;
        }
    }
}
