/*
 * Computes a price for one calculation level. CalcPrice copies the input, then takes the discount
 * types configured for the level, which are cached statically per level ID for all instances.
 * Depending on the level's application type it applies the largest discount, the highest-priority
 * discount or the sum of all of them. It then optionally raises the result to the buying-price
 * floor, adds extra pays, runs external plugins, rounds, and finally forces gross equal to net for
 * VAT-free orders. The caller must first set the shared properties (Discounts, BasePrice,
 * BuyingPrice, Currency, CountryVatRate, ExtraPays, CalcDiscounts, CalcLog). Each applied discount
 * is also recorded in CalcDiscounts and applied to the extra pays, which changes those ExtraPay
 * objects. AdjustProductPrice is a separate step that applies the currency's price-adjust setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.PriceModule
{
    public class PriceCalculator
    {
        #region PrivateVariables
            private BusinessCore _BusinessCore;
            private String _CatalogueNumber = String.Empty;
            /// <summary>
            /// Static cache shared by all instances and threads, keyed by IDPriceCalculationLevel.
            /// A level is filled on its first request and nothing in this class clears it, so later
            /// changes to PriceModule.DiscountTypes are not seen for a level that is already
            /// cached.
            /// </summary>
            private static System.Collections.Concurrent.ConcurrentDictionary<int, List<EnumDiscountType>> _discountsForCalculationLevel = new System.Collections.Concurrent.ConcurrentDictionary<int, List<EnumDiscountType>>();

        #endregion

        #region Constructor
            public PriceCalculator(BusinessCore inBusinessCore)
            {
                _BusinessCore = inBusinessCore;
            }
        #endregion
        #region Properties

        public String CatalogueNumber
        {
            get
            {
                return _CatalogueNumber;
            }
            set
            {
                _CatalogueNumber = value;
            }
        }
            /// <summary>
            /// Source of applicable discounts. It must be set whenever the current level has
            /// discount types, because every selection method calls GetApplicableDiscount on it
            /// directly.
            /// </summary>
            private DiscountCollection _Discounts;
            public DiscountCollection Discounts
            {
                get
                {
                    return _Discounts;
                }
                set
                {
                    _Discounts = value;
                }
            }

            /// <summary>
            /// Reference price used instead of the running price when a level's
            /// DiscountApplyWayOnPrice is BASEPRICE, both in ApplyDiscount and ApplyDiscounts; it
            /// must be set for such levels.
            /// </summary>
            private CalcPrice _BasePrice;
            public CalcPrice BasePrice
            {
                get
                {
                    return _BasePrice;
                }
                set
                {
                    _BasePrice = value;
                }
            }


            /// <summary>
            /// Passed unchanged to CalcPrice.RoundPrice by RoundPrice for both rounding modes.
            /// </summary>
            private CalcPrice.EnumRoundType _RoundType;
            public CalcPrice.EnumRoundType RoundType
            {
                get
                {
                    return _RoundType;
                }
                set
                {
                    _RoundType = value;
                }
            }


            /// <summary>
            /// Lower limit for the price. When a level has CheckBuyingPrice set and the price
            /// module enables the check, a price that does not exceed this value is replaced by a
            /// copy of it.
            /// </summary>
            private CalcPrice _BuyingPrice;
            public CalcPrice BuingPrice
            {
                get
                {
                    return _BuyingPrice;
                }
                set
                {
                    _BuyingPrice = value;
                }
            }

            /// <summary>
            /// Inside this class it changes only in CheckForBuyingPrice, which sets it to
            /// BUYINGPRICEWITHMINMARGIN; a caller can read it after CalcPrice to see whether the
            /// floor replaced the price.
            /// </summary>
            private EnumBasicPriceType _PriceType;
            public EnumBasicPriceType PriceType
            {
                get
                {
                    return _PriceType;
                }
                set
                {
                    _PriceType = value;
                }
            }

            /// <summary>
            /// Needed by AdjustProductPrice, which reads its ProductPriceAdjustSetting without a
            /// prior null test, and by ApplyDiscounts to build the empty discount sum.
            /// </summary>
            private Currency _Currency;
            public Currency Currency
            {
                get
                {
                    return _Currency;
                }
                set
                {
                    _Currency = value;
                }
            }

            /// <summary>
            /// VAT rate passed to every discount calculation; AdjustProductPrice also uses it to
            /// derive the net price from the gross price.
            /// </summary>
            private CountryVATRate _CountryVatRate;
            public CountryVATRate CountryVatRate
            {
                get
                {
                    return _CountryVatRate;
                }
                set
                {
                    _CountryVatRate = value;
                }
            }

            /// <summary>
            /// Null by default. While it is null, AddCalcDiscount records nothing and, because one
            /// condition gates both steps, also leaves the extra pays undiscounted.
            /// </summary>
            private List<CalcDiscount> _CalcDiscounts=null;
            public List<CalcDiscount> CalcDiscounts
            {
                get
                {
                    return _CalcDiscounts;
                }
                set
                {
                    _CalcDiscounts = value;
                }
            }
            
            
            /// <summary>
            /// Handles only discount types below EXTRAPAY; any other discount leaves Price
            /// unchanged. The discount is computed on BasePrice or on the running price, as the
            /// level decides, and its amount is added into Price itself, so the same instance is
            /// changed and returned. DiscountApplyWayOnPrice is expected to be one of the two
            /// handled values, because ApplyOnPrice is used right after the switch.
            /// </summary>
            public CalcPrice ApplyDiscount(CalcPrice Price,Discount Discount,PriceCalculationLevel CalculationLevelObject)
            {

                if (Discount!=null && Discount.DiscountType<(int)EnumDiscountType.EXTRAPAY)
                {
                    CalcPrice ApplyOnPrice = null;
                    
                    switch (CalculationLevelObject.DiscountApplyWayOnPrice)
                    {
                        case (short)EnumDiscountApplyWayOnPrice.BASEPRICE:
                        ApplyOnPrice=BasePrice;
                        break;

                        case (short)EnumDiscountApplyWayOnPrice.LEVELPRICE:
                        ApplyOnPrice=Price;
                        break;
                    }
                    CalcDiscount _CalcDiscount=ApplyOnPrice.ApplyDiscount(Discount, CountryVatRate);

                    if (_CalcDiscount != null)
                    {
                        Price.Add(_CalcDiscount);
                        AddCalcDiscount(_CalcDiscount,(EnumCalculationLevel)CalculationLevelObject.IDPriceCalculationLevel);
                        // A discount with a nonzero effect marks the price as calculated and
                        // clears both adjusted flags. As a result, AdjustProductPrice with
                        // OnlyForCalculatedPrice will treat this price as one it may adjust.
                        if (_CalcDiscount.Value != 0 || _CalcDiscount.ValueWithVat != 0)
                        {
                            Price.IsCalculatedValue = true;
                            Price.IsAdjustedValue = false;
                            Price.IsAdjustedValueWithVat = false;
                        }
                    }
                    return Price;
                }
                return Price;
            }

            /// <summary>
            /// Records the discount and then passes it to the extra pays at the same level. Both
            /// steps are skipped when the discount is null or CalcDiscounts was never set.
            /// </summary>
            private void AddCalcDiscount(CalcDiscount CalcDiscount,EnumCalculationLevel CalcLevel)
            {
                if (_CalcDiscounts!=null && CalcDiscount!=null)
                {
                    _CalcDiscounts.Add(CalcDiscount);

                    ApplyDiscountOnExtraPay(CalcDiscount,CalcLevel);
                }
            }


            /// <summary>
            /// Extra pays used by the instance ApplyExtraPay and by ApplyDiscountOnExtraPay; null
            /// means no extra pays are added or discounted.
            /// </summary>
            private List<ExtraPay> _ExtraPay=null;

                public List<ExtraPay> ExtraPays
                {
                    get
                    {
                        return _ExtraPay;
                    }
                    set
                    {
                        _ExtraPay = value;
                    }
                }


            /// <summary>
            /// Variant for an explicit list that changes InitPrice in place. Unlike the instance
            /// method it ignores ExtraPaySetting: a PRODUCTPRICE pay is always added at CARTITEM
            /// and never at PRICEFORAMOUNT. The per-unit kinds (PRODUCTPRICE, CATALOGUEPRICE) add
            /// Value, while the sum and order kinds add ValueForAmount.
            /// </summary>
            public static CalcPrice ApplyExtraPay(CalcPrice InitPrice, EnumCalculationLevel CalcLevel, List<ExtraPay> extrapays)
            {
                if (extrapays != null)
                {
                    for (int i = 0; i < extrapays.Count; i++)
                    {
                        switch (extrapays[i].IncludeAt)
                        {
                            case ExtraPay.EnumExtraPayInclude.PRODUCTPRICE:
                                //pripocitame len raz
                                if (CalcLevel == EnumCalculationLevel.CARTITEM)
                                    InitPrice.AddValues(extrapays[i].Value, extrapays[i].ValueWithVat);
                                break;
                            case ExtraPay.EnumExtraPayInclude.SUMPRODUCTSPRICE:
                                if (CalcLevel == EnumCalculationLevel.CARTBASEPRICE)
                                    InitPrice.AddValues(extrapays[i].ValueForAmount, extrapays[i].ValueWithForAmount);
                                break;
                            case ExtraPay.EnumExtraPayInclude.ORDERPRICE:
                                if (CalcLevel == EnumCalculationLevel.ORDER)
                                    InitPrice.AddValues(extrapays[i].ValueForAmount, extrapays[i].ValueWithForAmount);
                                break;
                            case ExtraPay.EnumExtraPayInclude.CATALOGUEPRICE:
                                //extra platby pripocitatelne k cene v katalogu v smisenej modulovej architektitekture (napr. expires)
                                if (CalcLevel == EnumCalculationLevel.UNIPRICEWITHPROPS)
                                    InitPrice.AddValues(extrapays[i].Value, extrapays[i].ValueWithVat);
                                break;

                        }
                    }
                }
                return InitPrice;
            }
            /// <summary>
            /// Pripocita vsetky extrapays k cene podla urovne vypoctu.
            /// </summary>
            /// <param name="InitPrice"></param>
            /// <param name="CalcLevel"></param>
            /// <returns></returns>
            public CalcPrice ApplyExtraPay(CalcPrice InitPrice, EnumCalculationLevel CalcLevel)
            {
                if (_ExtraPay != null)
                {
                    for (int i = 0; i < _ExtraPay.Count; i++)
                    {
                        ExtraPay _Pay = _ExtraPay[i];

                        switch (_Pay.IncludeAt)
                        {
                            case ExtraPay.EnumExtraPayInclude.PRODUCTPRICE:
                                // The setting index is the extra-pay definition's discount type
                                // minus the EXTRAPAY offset; for example, a type equal to EXTRAPAY
                                // plus 3 reads setting 3.
                                ExtraPaySetting _Setting = _BusinessCore.PriceModule.getExtraPaySetting(_Pay.ExtraPayDef.DiscountType - (int)EnumDiscountType.EXTRAPAY);
                                // A missing setting is treated the same as one with OnePerItem
                                // switched off.
                                bool _NotOnePerItem = (_Setting == null || !_Setting.OnePerItem);

                                // A PRODUCTPRICE pay is added at only one of two levels: a pay
                                // without OnePerItem at CARTITEM, a OnePerItem pay at
                                // PRICEFORAMOUNT. It is never added at both.
                                if ((CalcLevel == EnumCalculationLevel.CARTITEM && _NotOnePerItem) || (CalcLevel == EnumCalculationLevel.PRICEFORAMOUNT && !_NotOnePerItem))
                                    InitPrice.AddValues(_Pay.Value, _Pay.ValueWithVat);
                                break;
                                
                            case ExtraPay.EnumExtraPayInclude.SUMPRODUCTSPRICE:
                                if (CalcLevel == EnumCalculationLevel.CARTBASEPRICE)
                                    InitPrice.AddValues(_Pay.ValueForAmount, _Pay.ValueWithForAmount);
                                break;
                                
                            case ExtraPay.EnumExtraPayInclude.ORDERPRICE:
                                if (CalcLevel == EnumCalculationLevel.ORDER)
                                    InitPrice.AddValues(_Pay.ValueForAmount, _Pay.ValueWithForAmount);
                                break;

                            case ExtraPay.EnumExtraPayInclude.CATALOGUEPRICE:
                                //extra platby pripocitatelne k cene v katalogu v smisenej modulovej architektitekture (napr. expires)
                                if (CalcLevel == EnumCalculationLevel.UNIPRICEWITHPROPS)
                                    InitPrice.AddValues(_Pay.Value, _Pay.ValueWithVat);
                                break;

                            default:
                                break;
                        }
                    }
                }
                return InitPrice;
            }
            /// <summary>
            /// Aplikuje zlavu na extrapays podla ich nastavenia ApplyOnDiscounts a urovne vypoctu.
            /// </summary>
            /// <param name="discount"></param>
            /// <param name="CalcLevel"></param>
            public void ApplyDiscountOnExtraPay(CalcDiscount discount, EnumCalculationLevel CalcLevel)
            {
                // Each extra pay decides by its own ApplyOnDiscounts. ALLDISCOUNTS takes the
                // discount at every level, PRODUCTDISCOUNTS only at the five per-product levels
                // listed, and VOLUMEDISCOUNTS only at CARTPRICE. Any other value ignores the
                // discount. ExtraPay.ApplyDiscount changes the shared ExtraPay objects.
                if (_ExtraPay != null)
                {
                    for (int i = 0; i < _ExtraPay.Count; i++)
                    {
                        switch (_ExtraPay[i].ApplyOnDiscounts)
                        {
                            case ExtraPay.EnumExtraPayApplyDiscount.ALLDISCOUNTS:
                                _ExtraPay[i].ApplyDiscount(discount);
                                break;
                            case ExtraPay.EnumExtraPayApplyDiscount.PRODUCTDISCOUNTS:
                                if (CalcLevel == EnumCalculationLevel.AMOUNTPARTBASEPRICE
                                    || CalcLevel == EnumCalculationLevel.UNIPARTBASEPRICE
                                    || CalcLevel == EnumCalculationLevel.PARTBASEPRICE
                                    || CalcLevel == EnumCalculationLevel.UNIPRICEWITHPROPS
                                    || CalcLevel == EnumCalculationLevel.UNITPRICE)
                                    _ExtraPay[i].ApplyDiscount(discount);
                                break;
                            case ExtraPay.EnumExtraPayApplyDiscount.VOLUMEDISCOUNTS:
                                if (CalcLevel == EnumCalculationLevel.CARTPRICE)
                                    _ExtraPay[i].ApplyDiscount(discount);
                                break;
                        }   
                    }
                }
            }


        #endregion

        #region Public Methods

            /// <summary>
            /// Rounding stays enabled in this overload.
            /// </summary>
            public CalcPrice CalcPrice(CalcPrice InitPrice, EnumCalculationLevel CalculationLevel)
            {
                return this.CalcPrice(InitPrice, CalculationLevel, false);
            }


            public CalcPrice CalcPrice(CalcPrice InitPrice,EnumCalculationLevel CalculationLevel,bool ForceDisableRounding)
            {

                // Works on a copy so InitPrice stays untouched; the original is later handed to
                // external modules as the full, undiscounted price.
                CalcPrice _Price = InitPrice.Copy();

                PriceCalculationLevel settings = _BusinessCore.PriceModule.GetPriceCalculationLevel(CalculationLevel);
               
                Discount _Discount=null;
         
                List<EnumDiscountType> _DiscountTypes = ReadDiscountTypesForCalculationLevel(settings);

                // A level with no configured discount types skips discount selection entirely, but
                // still goes through the floor check, extra pays, plugins and rounding.
                if (_DiscountTypes != null && _DiscountTypes.Count > 0)
                {
                    switch (settings.DiscountApplicationType)
                    {
                        
                        // The max comparison uses the current copy's net Value as the reference
                        // price.
                        case (short)EnumDiscountApplicationType.MAX:
                            // biggest discount
                            _Discount = GetMaxDiscount(_Price, _DiscountTypes);
                            _Price = ApplyDiscount(_Price, _Discount,settings);
                            break;

                        // Takes the first type in configuration order that has an applicable
                        // discount, so the order in PriceModule.DiscountTypes decides priority.
                        case (short)EnumDiscountApplicationType.PRIORITY:
                            //only first discount with the highest priority
                            _Discount = GetDiscountWithHighestPriority(_DiscountTypes);
                            _Price = ApplyDiscount(_Price, _Discount, settings);
                            break;

                        case (short)EnumDiscountApplicationType.SUM:
                            //all possible discounts
                            _Price = ApplyDiscounts(_DiscountTypes, _Price, settings);
                            break;
                    }
                }

                // The floor is checked before extra pays are added, so it compares only the
                // discounted price.
                if (settings.CheckBuyingPrice && _BuyingPrice != null&& _BusinessCore.PriceModule.CheckBuyingPriceEnabled)
                {
                    _Price = CheckForBuyingPrice(_Price);
                }

                // Extra pays are added after the discounts, so this level's discounts are computed
                // on the price without them.
                _Price=this.ApplyExtraPay(_Price,CalculationLevel);
                // Plugins receive both the original InitPrice and the price calculated so far.
                _Price = CalcPriceByExternalModules(InitPrice, _Price, settings);
                
                if (ForceDisableRounding == false)
                    _Price = RoundPrice(settings, _Price);

                // For VAT-free orders the gross value and its flags are copied from the net value
                // after rounding, so the two always match on return.
                if (VATFreeOrder == true)
                {
                    _Price.ValueWithVat = _Price.Value;
                    _Price.IsAdjustedValueWithVat = _Price.IsAdjustedValue;
                    _Price.IsCalculatedValueWithVat = _Price.IsCalculatedValue;
                }

                return _Price;

            }

        #endregion

        /// <summary>
        /// All three Log overloads do nothing while CalcLog is null, and each prefixes the message
        /// with CatalogueNumber.
        /// </summary>
        private void Log(string msg)
        {
            if (CalcLog!=null)
            {
                CalcLog.Add(new LogItem(CatalogueNumber + ": " + msg));
            }
        }
        private void Log(string msg, Discount discount)
        {
            if (CalcLog != null)
                CalcLog.Add(new PricesForProductPart.DiscountLogItem(CatalogueNumber + ": " + msg, discount));
        }
        private void Log(string msg, CalcPrice calcPrice, EnumBasicPriceType? priceType)
        {
            if (CalcLog!=null)
            {
                CalcLog.Add(new PricesForProductPart.PriceLogItem(CatalogueNumber + ": " + msg, calcPrice, priceType));
            }
        }

        #region Private Method

        //Meni cenu podla nastaveni v PriceAdjustSetting. Pokial je nastavenie vypnute, nemeni nic.
        // Pokial pozadujeme adjustaciu len pre spocitanu cenu (OnlyForCalculatedPrice) a cena nebola spocitana,
        // vraciame povodnu cenu.
        // Pokial pozadujeme adjustaciu len pre akciu (OnlyForAction) a cena nie je akciova, vraciame povodnu cenu.
        // V ostatnych pripadoch cenu adjustujeme, bez DPH aj s DPH.
        // Ak sa zmenila cena s DPH a je nastavene RecalculatePriceWithoutVat, prepocitame cenu bez DPH
        // na zaklade sadzby DPH.
        // Na zaver spocitanu cenu vraciame
        internal CalcPrice AdjustProductPrice(CalcPrice price, bool isAction)
        {
            // Both branches need _Currency to be set. A missing or disabled adjust setting returns
            // the same instance unchanged.
            if (_Currency.ProductPriceAdjustSetting != null && _Currency.ProductPriceAdjustSetting.AdjustEnabled)
            {
                PriceAdjustSetting Setting = _Currency.ProductPriceAdjustSetting;
                bool IsPriceCalculated = (price.IsCalculatedValue || price.IsCalculatedValueWithVat);
                if (Setting.OnlyForCalculatedPrice && !IsPriceCalculated)
                {
                    Log("Adjust: NOT ADJUSTING, only for calculated price and price is not calculated", price, null);
                    return price;
                }
                else if (Setting.OnlyForAction && !isAction)
                {
                    Log("Adjust: NOT ADJUSTING, only for action, no action", price, null);
                    return price;
                }

                // The original price stays unchanged; it is compared with the copy afterwards to
                // decide which adjusted flags to set.
                CalcPrice AdjustedPrice = price.Copy();

                // With OnlyForCalculatedPrice, each side is adjusted only if that side was
                // calculated. For example, a calculated net with an uncalculated gross changes
                // only Value.
                if (!Setting.OnlyForCalculatedPrice || price.IsCalculatedValue)
                {
                    AdjustedPrice.Value = Setting.GetAdjustedPrice(AdjustedPrice.Value, false);
                }

                if (!Setting.OnlyForCalculatedPrice || price.IsCalculatedValueWithVat)
                {
                    AdjustedPrice.ValueWithVat = Setting.GetAdjustedPrice(AdjustedPrice.ValueWithVat, true);
                }

                if (price.Value != AdjustedPrice.Value)
                    AdjustedPrice.IsAdjustedValue = true;
                if (price.ValueWithVat != AdjustedPrice.ValueWithVat)
                    AdjustedPrice.IsAdjustedValueWithVat = true;

                Log("Adjust: after adjustation", AdjustedPrice, null);

                //prepocitame cenu bez DPH, pokial to je nastavene (RecalculatePriceWithoutVat) a cena s VAT
                //bola zmenena
                if (AdjustedPrice.ValueWithVat != price.ValueWithVat && Setting.RecalculatePriceWithoutVat
                    && (!VATFreeOrder || !_BusinessCore.PriceModule.UseZeroVatRatesForVATFreeOrders))
                {
                    
                    Log("Adjust: recalculating price without VAT");

                    AdjustedPrice.Value = int.MinValue;

                    AdjustedPrice.CalculatePricesForVat(this._CountryVatRate);

                    // Baseline for detecting whether the second adjustment of the recalculated net
                    // price changes it.
                    double NoVATPriceBeforeAdjust = AdjustedPrice.Value;

                    AdjustedPrice.Value = Setting.GetAdjustedPrice(AdjustedPrice.Value, false);

                    if (NoVATPriceBeforeAdjust != AdjustedPrice.Value)
                        AdjustedPrice.IsAdjustedValue = true;
                    if (CalcLog != null)
                        Log("Adjust: price without VAT recalculated for VAT rate " + this._CountryVatRate.Rate.ToString(), AdjustedPrice, null);
                }
                return (AdjustedPrice);

            }
            else
            {
                Log("Adjust: NOT ADJUSTING, disabled by setting");
                return(price);
            }
        }

        /// <summary>
        /// Runs only when the level defines an external module, and works on a copy of FinishPrice.
        /// Plugins are chained: each one receives the previous plugin's output as Price and
        /// PriceWithVat, while FullPrice always stays the original InitPrice. The last plugin's
        /// output becomes the result. With no plugins the copy is returned unchanged.
        /// </summary>
        private CalcPrice CalcPriceByExternalModules(CalcPrice InitPrice, CalcPrice FinishPrice, PriceCalculationLevel CalculationLevel)
        {
            CalcPrice _NewPrice = null;

            if (CalculationLevel.IsDefinedExternalModule())
            {
                _NewPrice = FinishPrice.Copy();

                PluginInputParams _InputParams = new PluginInputParams();

                _InputParams.CatalogueNumber = CatalogueNumber;
                // default application path is config path with level up (..)
                _InputParams.AppPath= Path.Combine(_BusinessCore.Config.ConfigDir, "..\\..\\");
                _InputParams.FullPrice = InitPrice.Value;
                _InputParams.FullPriceWithVat = InitPrice.ValueWithVat;
                _InputParams.VatRate= InitPrice.CountryVatRate.Rate;
                _InputParams.CurrencyCode = InitPrice.Currency.Code;
                _InputParams.Price = FinishPrice.Value;
                _InputParams.PriceWithVat = FinishPrice.ValueWithVat;
                _InputParams.InputActionParams = _BusinessCore.PriceModule.PriceCalcArgs;

                PluginOutput _OutputObject;
                IInshopPaymentPluginInterface[] oStrategyCol = CalculationLevel.GetInterfaces();
                foreach (IInshopPaymentPluginInterface oStrategy in oStrategyCol)
                {
                    _OutputObject = oStrategy.ReCalcPrices(CalculationLevel.PrimaryKey, _InputParams);
                    // Obsolete parameters are merged into the price module's shared dictionary,
                    // overwriting existing keys. Keys the plugin reports as used are then removed,
                    // and that removal happens only when the plugin also returned ObsoleteParams.
                    if (_OutputObject.ObsoleteParams != null)
                    {
                        Object key;
                        foreach (Object o in _OutputObject.ObsoleteParams.Keys)
                        {
                            key = o;
                            if (_BusinessCore.PriceModule.ObsoleteParams.ContainsKey(key))
                                _BusinessCore.PriceModule.ObsoleteParams[key] = _OutputObject.ObsoleteParams[key];
                            else
                                _BusinessCore.PriceModule.ObsoleteParams.Add(key, _OutputObject.ObsoleteParams[key]);
                        }

                        if (_OutputObject.UsedParams != null)
                        {
                            foreach (Object o in _OutputObject.UsedParams.Keys)
                            {
                                key = o;
                                if (_BusinessCore.PriceModule.ObsoleteParams.ContainsKey(key))
                                    _BusinessCore.PriceModule.ObsoleteParams.Remove(key);
                            }
                        }
                    }
                    
                    _NewPrice.Value = _OutputObject.Price;
                    _NewPrice.ValueWithVat = _OutputObject.PriceWithVat;
                    if (CalcLog != null)
                        Log("External module " + oStrategy.GetType().Name, _NewPrice,null);

                    //vsetko preprceitat
                    _InputParams.Price=_OutputObject.Price;
                    _InputParams.PriceWithVat=_OutputObject.PriceWithVat;
                }
            }
            else
            { _NewPrice = FinishPrice; }

            return _NewPrice;
        }


        /// <summary>
        /// RoundingType 2 rounds as an order and 1 as a product; any other value returns the price
        /// unrounded. Price is rounded in place, not copied.
        /// </summary>
        internal CalcPrice RoundPrice(PriceCalculationLevel CalculationLevelObject,CalcPrice Price)
        {
            
            switch (CalculationLevelObject.RoundingType)
            {
                //zaokruhlenie az po pripocitani poplatku za dopravu
                case 2:
                Price.RoundPrice(false,_RoundType);
                if (CalcLog!=null)
                    Log("After rounding as order, RoundType:"+_RoundType.ToString(), Price, null);
                break;

                case 1:
                Price.RoundPrice(true, _RoundType);
                if (CalcLog != null)
                    Log("After rounding as product, RoundType:" + _RoundType.ToString(), Price, null);
                
                break;
            }

            return Price;
        }

        /// <summary>
        /// A price is kept only when ComparePrice reports it as higher than the buying price. For
        /// example, with a buying price of 10, a price of 8 or of 10 is replaced by a copy of 10,
        /// and PriceType is updated.
        /// </summary>
        private CalcPrice CheckForBuyingPrice(CalcPrice Price)
        {

            //nastala situacia, ze cena je nizsia nez limitna nastavene v cenovom kode, budeme teda pracovat s limitnou cenou
            if (Price.ComparePrice(_BuyingPrice) > 0)
                return Price;
            else
            {
                _PriceType = EnumBasicPriceType.BUYINGPRICEWITHMINMARGIN;
                return _BuyingPrice.Copy();
            }
        }

        /// <summary>
        /// Types at or above EXTRAPAY are skipped. The result is null when no listed type has an
        /// applicable discount.
        /// </summary>
        private Discount GetDiscountWithHighestPriority(List<EnumDiscountType> discountTypes)
        {
            Discount discount = null;
            for (int i = 0; i < discountTypes.Count; i++)
            {
                if ((int)discountTypes[i] < (int)EnumDiscountType.EXTRAPAY)
                {
                    discount = _Discounts.GetApplicableDiscount(discountTypes[i]);


                    if (discount != null)
                    return discount;
                }
            }
            return discount;
        }

        /// <summary>
        /// A type with no applicable discount keeps D null, so a later type can still become the
        /// first candidate. A candidate is replaced only when CompareDiscount against the net price
        /// returns less than zero, so on a tie the earlier type stays.
        /// </summary>
        private Discount GetMaxDiscount(CalcPrice InitPrice, List<EnumDiscountType> discountTypes)
        {
            Discount D= null;
            Discount D2;
            double Price = InitPrice.Value;

            for (int i = 0; i < discountTypes.Count; i++)
            {
                if ((int)discountTypes[i] < (int)EnumDiscountType.EXTRAPAY)
                {
                    if (D == null)
                        D = _Discounts.GetApplicableDiscount(discountTypes[i]);
                    else
                    {
                        D2 = _Discounts.GetApplicableDiscount(discountTypes[i]);

                        //D2 bol null a neotestovalo sa. Potom premenna D bola null a dalej sa s tym pracovalo.
                        if (D2 != null)
                            if (D.CompareDiscount(D2, Price) < 0)
                                D = D2;
                    }
                }
            }

            return D;
        }

        /// <summary>
        /// Returns a new list with only the types below EXTRAPAY, in their original order.
        /// </summary>
        private List<EnumDiscountType> GetEnabledDiscountForPriceListType(List<EnumDiscountType> discountTypes)
        {
            List<EnumDiscountType> returnTypes = new List<EnumDiscountType>();
            for (int i = 0; i < discountTypes.Count; i++)
            {
                switch (discountTypes[i])
                {
                    default:
                        if ((int)discountTypes[i] < (int)EnumDiscountType.EXTRAPAY)
                        {
                            returnTypes.Add(discountTypes[i]);
                        }
                        break;
                }
            }
            return returnTypes;
        }
        /// <summary>
        /// Pripocita vsetky zakladne zlavove kody podla ich poradia priority
        /// </summary>
        /// <param name="discountTypes"></param>
        /// <param name="Price"></param>
        /// <param name="PriceCalculationlevel"></param>
        /// <returns></returns>
        private CalcPrice ApplyDiscounts(List<EnumDiscountType> discountTypes, CalcPrice Price, PriceCalculationLevel PriceCalculationlevel)
        {
            // Every discount is computed from this one reference price, not from a price already
            // lowered by the previous discount. The amounts are summed and added to Price once.
            CalcPrice BasePrice = Price;

            Discount _Discount;
            CalcDiscount _CalcDiscount = null;

            // Starts from an empty price in the calculator's currency and VAT rate, so the sum can
            // be added to Price after the loop.
            CalcPrice SumOfDiscounts = new CalcPrice(_BusinessCore, _Currency, _CountryVatRate);

            switch (PriceCalculationlevel.DiscountApplyWayOnPrice)
            {
                case (short)EnumDiscountApplyWayOnPrice.BASEPRICE:
                    BasePrice=_BasePrice;
                    break;

                case (short)EnumDiscountApplyWayOnPrice.LEVELPRICE:
                    BasePrice=Price;
                    break;

            }
            

            if (discountTypes.Count > 0)
                Log("Applying sum of " + discountTypes.Count.ToString() + " discounts");

            for (int i = 0; i < discountTypes.Count; i++)
            { 
                if ((int)discountTypes[i] < (int)EnumDiscountType.EXTRAPAY)
                {
                    _Discount = _Discounts.GetApplicableDiscount(discountTypes[i]);

                    if (_Discount != null)
                    {
                        Log("Applying discount", _Discount);
                        _CalcDiscount = BasePrice.ApplyDiscount(_Discount, CountryVatRate);

                        SumOfDiscounts.Add(_CalcDiscount);
                        AddCalcDiscount(_CalcDiscount,(EnumCalculationLevel)PriceCalculationlevel.IDPriceCalculationLevel);
                    }
                }
            }
           
            Price.Add(SumOfDiscounts);
            
            // A zero sum leaves the price's flags as they were, just as ApplyDiscount does with a
            // zero discount.
            if (SumOfDiscounts.Value != 0 || SumOfDiscounts.ValueWithVat != 0)
            {
                Price.IsCalculatedValue = true;
                Price.IsAdjustedValue = false;
                Price.IsAdjustedValueWithVat = false;
                Log("Price after discount", Price, null);
            }

            return Price;
        }

        /// <summary>
        /// Metoda cita kolekciu priovanych typov. Ak nebola nacitana, nacita si ju pre danu uroven vypoctu a ulozi do pamati.
        /// Ak uz bola nacitana pre danu uroven vypoctu, vrati kolekciu enumov pre zlavove typy.
        /// </summary>
        /// <param name="CalculationLevelObject"> Uroven vypoctu ceny.</param>
        /// <returns>Vrati kolekciu priovanych zlavovych kodov pre aktualnu uroven vypoctu ceny.</returns>
        private List<EnumDiscountType> ReadDiscountTypesForCalculationLevel(PriceCalculationLevel CalculationLevelObject)
        {
            // Uses ContainsKey and then the indexer on the concurrent dictionary; entries are only
            // ever added, so a present key stays readable.
            if (_discountsForCalculationLevel.ContainsKey(CalculationLevelObject.IDPriceCalculationLevel))
                return _discountsForCalculationLevel[CalculationLevelObject.IDPriceCalculationLevel];
            else
            {
                List<EnumDiscountType> _List = new List<EnumDiscountType>();

                for (int i = 0; i < _BusinessCore.PriceModule.DiscountTypes.Count; i++)
                {
                    if (_BusinessCore.PriceModule.DiscountTypes[i].IDPriceCalculationLevel == CalculationLevelObject.IDPriceCalculationLevel)
                    {
                        _List.Add((EnumDiscountType)_BusinessCore.PriceModule.DiscountTypes[i].IDDiscountType);
                    }
                }
                // If another thread stored this level first, GetOrAdd keeps that list and this
                // call returns its own list with the same content.
                _discountsForCalculationLevel.GetOrAdd(CalculationLevelObject.IDPriceCalculationLevel, _List);
                return _List;

            }
        }


        /// <summary>
        /// Null disables all logging; when it is set, entries are appended in calculation order.
        /// </summary>
        private CalcLog _CalcLog;

        public CalcLog CalcLog
        {
            get { return _CalcLog; }
            set { _CalcLog = value; }
        }
        
        /// <summary>
        /// Read at the end of CalcPrice to force gross equal to net, and in AdjustProductPrice to
        /// decide whether the net price is recalculated.
        /// </summary>
        bool _VATFreeOrder;
        public bool VATFreeOrder
        {
            get { return _VATFreeOrder; }
            set { _VATFreeOrder = value; }
        }

        #endregion

    }
}
