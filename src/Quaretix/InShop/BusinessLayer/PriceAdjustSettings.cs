/*
 * Computes adjusted prices for a currency. PriceAdjustSetting holds the global switches and a list
 * of BandPriceAdjustSetting price bands. GetAdjustedPrice checks the switches and picks the band
 * covering the price, then rounds by that band's base and optional big rounding, and subtracts the
 * band's SubtractValue if IsSubtractEnabled allows it. Settings come either from a
 * semicolon-separated name=value string that fills a single band, or from global settings
 * subsections, one per band, which Save writes back and prunes. Band lookup relies on bands being
 * sorted by PriceFrom, which setMinPrice does after loading or copying.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.MicroCore;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Settings for one price band for adjust prices
    /// </summary>
    public class BandPriceAdjustSetting
    {
        /// <summary>
        /// Price from include this bands
        /// </summary>
        public double PriceFrom = 0.0;
        /// <summary>
        /// Price to exclusve - not included
        /// </summary>
        public double PriceTo = Double.MaxValue;
        /// <summary>
        /// Value subtract from rounded price
        /// ie. 7 Kc
        /// </summary>
        public double SubtractValue = 0.1;
        /// <summary>
        /// Order price defined if equal OrderCondition e.g. on 100, 200, 10...
        /// </summary>
        public EnumPriceAdjustOrderCondition OrderCondition = EnumPriceAdjustOrderCondition.ALWAYS;

        #region "rounding setting"
        /// <summary>
        /// Base rounding is always used
        /// </summary>
        public bool UseBaseRounding = true;
        /// <summary>
        /// Round up or down the price by this value
        /// </summary>
        public double BaseRounding = 1.0;
        /// <summary>
        /// type of rounding (above/round/under) - mathemnatical up/round/down
        /// </summary>
        public CalcPrice.EnumRoundType BaseRoundingType = CalcPrice.EnumRoundType.ROUND;

        /// <summary>
        /// Flag if use big rounding
        /// </summary>
        public bool UseBigRounding = false;
        /// <summary>
        /// Minimum price for what use big rounding
        /// </summary>
        public double MinPriceForBigRounding = 10.0;
        /// <summary>
        /// Round up or down the price by this big value
        /// </summary>
        public double BigRounding = 10.0;
        /// <summary>
        /// type of rounding (above/round/under) - mathemnatical up/round/down
        /// </summary>
        public CalcPrice.EnumRoundType BigRoundingType = CalcPrice.EnumRoundType.ROUND;
        /// <summary>
        /// Max up rounded price
        /// </summary>
        public double MaxBigRoundUp = 1.0;
        /// <summary>
        /// Max down rounded price
        /// </summary>
        public double MaxBigRoundDown = 1.0;
        /// <summary>
        /// Do subtractValue only when bigrounding
        /// </summary>
        public bool SubtractOnlyWhenBigRound = true;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public BandPriceAdjustSetting() { }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public BandPriceAdjustSetting(BandPriceAdjustSetting source)
        {
            // A null source leaves every field at its default.
            if (source != null)
            {
                this.PriceFrom = source.PriceFrom;
                this.PriceTo = source.PriceTo;
                this.SubtractValue = source.SubtractValue;
                this.UseBaseRounding = source.UseBaseRounding;
                this.BaseRounding = source.BaseRounding;
                this.BaseRoundingType = source.BaseRoundingType;
                this.OrderCondition = source.OrderCondition;

                this.UseBigRounding = source.UseBigRounding;
                this.MinPriceForBigRounding = source.MinPriceForBigRounding;
                this.BigRounding = source.BigRounding;
                this.BigRoundingType = source.BigRoundingType;
                this.MaxBigRoundUp = source.MaxBigRoundUp;
                this.MaxBigRoundDown = source.MaxBigRoundDown;
                this.SubtractOnlyWhenBigRound = source.SubtractOnlyWhenBigRound;
            }
        }

        /// <summary>
        /// Convenience overload for callers that don't need to know whether big rounding was
        /// applied.
        /// </summary>
        internal double getRoundedPrice(double originalPrice)
        {
            bool isUsedBigRounding;
            return getRoundedPrice(originalPrice, out isUsedBigRounding);
        }

        /// <summary>
        /// Base rounding is applied first, and big rounding is then tried on the base-rounded
        /// value. The big-rounded value is kept only if it moves the price by no more than
        /// MaxBigRoundDown downward or MaxBigRoundUp upward. The out flag reports whether it was
        /// kept, and IsSubtractEnabled relies on it.
        /// </summary>
        internal double getRoundedPrice(double originalPrice, out bool isUsedBigRounding)
        {
            isUsedBigRounding = false;
            double resultPrice = originalPrice;
            if (this.UseBaseRounding)
            {
                resultPrice = CalcPrice.RoundValueEx(resultPrice, this.BaseRoundingType, this.BaseRounding);
            }

            // The threshold is compared against the price after base rounding, not the original.
            if (this.UseBigRounding && resultPrice >= this.MinPriceForBigRounding)
            {
                bool useBigRounding = false;
                double bigRoundedPrice = CalcPrice.RoundValueEx(resultPrice, this.BigRoundingType, this.BigRounding);

                // A positive diff means big rounding lowered the price. Example: 103 big-rounded
                // to 100 gives diff 3, so with the default MaxBigRoundDown of 1 it is rejected and
                // 103 stays. If 109 is big-rounded to 110, diff is -1 and it is accepted with
                // MaxBigRoundUp 1.
                double diff = resultPrice - bigRoundedPrice;

                if (diff > 0)
                {
                    useBigRounding = diff <= this.MaxBigRoundDown;
                }
                else
                {
                    if (diff < 0)
                    {
                        useBigRounding = -diff <= this.MaxBigRoundUp;
                    }
                }


                // A diff of exactly zero leaves the flag false even though the price already sits
                // on a big step; IsSubtractEnabled covers that case by comparing the price to its
                // big-rounded value.
                if (useBigRounding)
                {
                    resultPrice = bigRoundedPrice;
                    isUsedBigRounding = true;
                }
            }

            return resultPrice;
        }

        /// <summary>
        /// Decides from the decimal order of magnitude whether the band's subtraction may apply to
        /// this price. Any condition not listed counts as a match.
        /// </summary>
        internal bool priceMatchOrderCondition(double price)
        {
            bool result = true;
            switch (this.OrderCondition)
            {
                case EnumPriceAdjustOrderCondition.ORDERDECREASE:
                    // Matches only when subtracting SubtractValue drops the price to a lower
                    // order. Example: 100 has order 2, and 100 - 0.1 = 99.9 has order 1, so it
                    // matches. 150 becomes 149.9, both order 2, so it does not match.
                    int idOrder = getPriceOrder(price);

                    double adjustedPrice = getAdjustedPrice(price);

                    int adjOrder = getPriceOrder(adjustedPrice);

                    if (idOrder > adjOrder)
                        result = true;
                    else
                        result = false;

                    break;

                case EnumPriceAdjustOrderCondition.HIGHERORDERONLY:
                    // Matches only prices that are whole multiples of their leading power of ten.
                    // Example: 200 has order 2 and floors to 200, so it matches; 250 floors to
                    // 200, so it does not.
                    int order = getPriceOrder(price);

                    double floorValue = FloorToOrder(price, order);

                    if (floorValue == price)
                        result = true;
                    else
                        result = false;
                    break;

                case EnumPriceAdjustOrderCondition.SECONDORDERONLY:
                    // Uses one order lower, so the price must be a whole multiple of the power of
                    // ten just below its leading one. Example: 250 floors to 250 at order 1 and
                    // matches; 255 floors to 250 and does not.
                    int order2 = getPriceOrder(price) - 1;

                    double floorValue2 = FloorToOrder(price, order2);

                    if (floorValue2 == price)
                        result = true;
                    else
                        result = false;
                    break;

                case EnumPriceAdjustOrderCondition.ALWAYS:
                default:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Plain subtraction with no lower bound, so a SubtractValue larger than the price yields a
        /// negative result.
        /// </summary>
        internal double getAdjustedPrice(double originalPrice)
        {
            double result = originalPrice - this.SubtractValue;
            return result;
        }

        /// <summary>
        /// Returns the decimal order: floor of log10 for prices above 1, and ceiling for prices at
        /// or below 1. Examples: 250 gives 2 (log 2.398), 100 gives 2, 1 gives 0, 0.5 gives 0
        /// (ceiling of -0.301), and 0.05 gives -1.
        /// </summary>
        private static int getPriceOrder(double price)
        {
            int result = 0;
            double value = price;

            value = Math.Log10(value);

            if (value > 0.0)
                result = (int)Math.Round(Math.Floor(value));
            else
            {
                result = (int)Math.Ceiling(value);
            }

            return result;
        }


        /// <summary>
        /// Cuts the value down to a whole multiple of 10^order. Example: (250, 2) gives 2.5,
        /// floored to 2, times 100 gives 200; (255, 1) gives 250. Order conditions compare this
        /// result with the price for exact equality.
        /// </summary>
        private static double FloorToOrder(double value, int order)
        {
            double aOrder = Math.Pow(10.0, order);

            double i = value / aOrder;

            i = Math.Floor(i);

            i *= aOrder;

            return i;
        }

        /// <summary>
        /// Maps a lower-cased key to one band field and converts the text by field type. Rounding
        /// and order-condition text that can't be parsed keeps the current value. An unknown key
        /// throws ArgumentException.
        /// </summary>
        private void setValue(String key, String value)
        {
            switch (key.ToLower())
            {

                case "pricefrom":
                    PriceFrom = StaticFunctions.ConvertToDouble(value);
                    break;

                case "priceto":
                    PriceTo = StaticFunctions.ConvertToDouble(value);
                    break;

                case "subtractvalue":
                    SubtractValue = StaticFunctions.ConvertToDouble(value);
                    break;

                case "usebaserounding":
                    UseBaseRounding = StaticFunctions.BoolFromString(value, UseBaseRounding);
                    break;

                case "baserounding":
                    BaseRounding = StaticFunctions.ConvertToDouble(value);
                    break;

                case "baseroundingtype":
                    BaseRoundingType = strToRoundingType(value,BaseRoundingType);
                    break;

                case "ordercondition":
                    OrderCondition = strToPriceAdjustOrderConditionEnum(value, OrderCondition);
                    break;

                //-------------------------

                case "usebigrounding":
                    UseBigRounding = StaticFunctions.BoolFromString(value, UseBigRounding);
                    break;

                case "minpriceforbigrounding":
                    MinPriceForBigRounding = StaticFunctions.ConvertToDouble(value);
                    break;

                case "bigrounding":
                    BigRounding = StaticFunctions.ConvertToDouble(value);
                    break;

                case "bigroundingtype":
                    BigRoundingType = strToRoundingType(value, BigRoundingType);
                    break;

                case "maxbigrounddown":
                    MaxBigRoundDown = StaticFunctions.ConvertToDouble(value);
                    break;

                case "maxbigroundup":
                    MaxBigRoundUp = StaticFunctions.ConvertToDouble(value);
                    break;

                default:
                    throw new ArgumentException("Unknown PriceAdjustSetting attribute " + key);
            }
        }

        /// <summary>
        /// Null or empty text returns the default. Otherwise the text is upper-cased and parsed as
        /// an enum name, so "higherOrderOnly" is accepted; text that doesn't parse also returns the
        /// default.
        /// </summary>
        internal static EnumPriceAdjustOrderCondition strToPriceAdjustOrderConditionEnum(String value, EnumPriceAdjustOrderCondition defValue)
        {
            EnumPriceAdjustOrderCondition result = defValue;
            if (String.IsNullOrEmpty(value)) return defValue;

            if (Enum.TryParse<EnumPriceAdjustOrderCondition>(value.ToUpper(), out result))
            {
                return result;
            }

            return defValue;
        }

        /// <summary>
        /// Same pattern as the order-condition parser: empty or unparsable text keeps the supplied
        /// default, and letter case is ignored through ToUpper.
        /// </summary>
        internal static CalcPrice.EnumRoundType strToRoundingType(String value, CalcPrice.EnumRoundType defValue)
        {
            if (String.IsNullOrEmpty(value)) return defValue;

            CalcPrice.EnumRoundType result = defValue;

            if (Enum.TryParse<CalcPrice.EnumRoundType>(value.ToUpper(), out result))
            {
                return result;
            }

            return defValue;
        }

        /// <summary>
        /// Reads each field from the band's own subsection. A missing key falls back to the current
        /// field value, except PriceFrom and PriceTo, which fall back to 0 and Double.MaxValue.
        /// Enum keys are read with an empty default, so a missing entry keeps the current enum
        /// value through the parsers.
        /// </summary>
        internal void Load(GlobalSettSubSection subSection)
        {
            PriceFrom = Convert.ToDouble(subSection.GetSettValue("PriceFrom", 0));
            PriceTo = Convert.ToDouble(subSection.GetSettValue("PriceTo", Double.MaxValue));
            SubtractValue = Convert.ToDouble(subSection.GetSettValue("SubtractValue", SubtractValue));

            OrderCondition = strToPriceAdjustOrderConditionEnum(subSection.GetSettValue("OrderCondition", String.Empty).ToString(), OrderCondition);

            UseBaseRounding = Convert.ToBoolean(subSection.GetSettValue("UseBaseRounding", UseBaseRounding));
            BaseRounding = Convert.ToDouble(subSection.GetSettValue("BaseRounding", BaseRounding));
            BaseRoundingType = strToRoundingType(subSection.GetSettValue("BaseRoundingType", String.Empty).ToString(), BaseRoundingType);

            UseBigRounding = Convert.ToBoolean(subSection.GetSettValue("UseBigRounding", UseBigRounding));
            MinPriceForBigRounding = Convert.ToDouble(subSection.GetSettValue("MinPriceForBigRounding", MinPriceForBigRounding));
            BigRounding = Convert.ToDouble(subSection.GetSettValue("BigRounding", BigRounding));
            BigRoundingType = strToRoundingType(subSection.GetSettValue("BigRoundingType", String.Empty).ToString(), BigRoundingType);

            MaxBigRoundUp = Convert.ToDouble(subSection.GetSettValue("MaxBigRoundUp", MaxBigRoundUp));
            MaxBigRoundDown = Convert.ToDouble(subSection.GetSettValue("MaxBigRoundDown", MaxBigRoundDown));
            SubtractOnlyWhenBigRound = Convert.ToBoolean(subSection.GetSettValue("SubtractOnlyWhenBigRound", SubtractOnlyWhenBigRound));
        }

        /// <summary>
        /// Writes every field under the same key that Load reads, so a saved band reloads with the
        /// same settings.
        /// </summary>
        internal void Save(GlobalSettSubSection subSection)
        {
            subSection.SettGlobalValue("PriceFrom", PriceFrom, true);
            subSection.SettGlobalValue("PriceTo", PriceTo, true);

            subSection.SettGlobalValue("SubtractValue", SubtractValue, true);
            
            subSection.SettGlobalValue("OrderCondition", OrderCondition.ToString(), true);

            subSection.SettGlobalValue("UseBaseRounding", UseBaseRounding, true);
            subSection.SettGlobalValue("BaseRounding", BaseRounding.ToString(), true);
            subSection.SettGlobalValue("BaseRoundingType", BaseRoundingType, true);

            subSection.SettGlobalValue("UseBigRounding", UseBigRounding, true);
            subSection.SettGlobalValue("MinPriceForBigRounding", MinPriceForBigRounding, true);
            subSection.SettGlobalValue("BigRounding", BigRounding, true);
            subSection.SettGlobalValue("BigRoundingType", BigRoundingType.ToString(), true);

            subSection.SettGlobalValue("MaxBigRoundUp", MaxBigRoundUp, true);
            subSection.SettGlobalValue("MaxBigRoundDown", MaxBigRoundDown, true);

            subSection.SettGlobalValue("SubtractOnlyWhenBigRound", SubtractOnlyWhenBigRound, true);
        }

        /// <summary>
        /// Called with the price after rounding. It refuses subtraction when SubtractValue is zero,
        /// or when the order condition fails. It also refuses when big rounding is on with
        /// SubtractOnlyWhenBigRound and the price is below MinPriceForBigRounding, or when the
        /// price was not big-rounded and does not already equal its big-rounded value.
        /// </summary>
        internal bool IsSubtractEnabled(double aPrice, bool isWithVAT, bool isUsedBigRounding)
        {
            if (SubtractValue == 0)
                return false;

            // Example with MinPriceForBigRounding 10: a price of 8 never gets the subtraction. A
            // price of 103 that big rounding left unchanged gets it only if big-rounding 103 gives
            // 103 again.
            if (UseBigRounding && SubtractOnlyWhenBigRound)
            {
                if (aPrice < this.MinPriceForBigRounding) return false;

                double roundedPrice = CalcPrice.RoundValueEx(aPrice, this.BigRoundingType, this.BigRounding);

                if (!isUsedBigRounding)
                {
                    if (aPrice != roundedPrice) return false;
                }
            }

            // The order condition is always checked last and can still refuse a price that passed
            // the big-rounding checks.
            if (!priceMatchOrderCondition(aPrice)) return false;


            return true;
        }
    }

    /// <summary>
    /// Setting price adjusts
    /// </summary>
    public class PriceAdjustSetting
    {  
        /// <summary>
        /// Flag if params for this currency is set
        /// </summary>
        public bool AdjustEnabled = false;  

        /// <summary>
        /// Band settings
        /// ie in Kc, This Rounding Type, 2-100, Subtract -> 1, 100+, Base rounding, Subtract -> 0.5
        /// </summary>
        public List<BandPriceAdjustSetting> Bands = new List<BandPriceAdjustSetting>();

        /// <summary>
        /// All prices under this value is not modified
        /// </summary>
        public double MinPrice = 2.0;

        /// <summary>
        /// Modify price only on end price
        /// </summary>
        public bool OnlyOnEndPrice = true;

        /// <summary>
        /// Modify price only on calculated price
        /// </summary>
        public bool OnlyForCalculatedPrice = false;

        /// <summary>
        /// Modify price only on price during action
        /// </summary>
        public bool OnlyForAction = false;

        /// <summary>
        /// Flag if apply this setting on price without VAT
        /// </summary>
        public bool ApplyOnPriceWithoutVAT = false;

        /// <summary>
        /// Flag if apply this setting on price with VAT
        /// </summary>
        public bool ApplyOnPriceWithVAT = true;

        /// <summary>
        /// After change the price with VAT, the price without VAT will be recalculated
        /// otherwise esp price without vat will be converted to currency and apply vat.
        /// </summary>
        public bool RecalculatePriceWithoutVat = true;

        //----------------- methods

        /// <summary>
        /// Default constructor
        /// </summary>
        public PriceAdjustSetting() { }

        /// <summary>
        /// load from string e.g. "MinPrice=2;SubtractValue=0.1;OnlyForAction=false;OnlyForCalculatedPrice=false;UseBaseRounding=true;BaseRounding=1;BaseRoundingType=ROUND"
        /// </summary>
        public PriceAdjustSetting(String line)
            : this()
        {
            // A null or empty line keeps the defaults, including AdjustEnabled false and an empty
            // band list, so every price is returned unchanged.
            if (!String.IsNullOrEmpty(line))
            {
                LoadFromString(line);
            }
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public PriceAdjustSetting(PriceAdjustSetting source)
        {
            this.AdjustEnabled = source.AdjustEnabled;
            this.MinPrice = source.MinPrice;
            this.OnlyForCalculatedPrice = source.OnlyForCalculatedPrice;
            this.OnlyForAction = source.OnlyForAction;
            this.OnlyOnEndPrice = source.OnlyOnEndPrice;

            this.ApplyOnPriceWithoutVAT = source.ApplyOnPriceWithoutVAT;
            this.ApplyOnPriceWithVAT = source.ApplyOnPriceWithVAT;

            this.RecalculatePriceWithoutVat = source.RecalculatePriceWithoutVat;

            // Each band is copied through its own copy constructor, so changing a band in the copy
            // leaves the source's bands untouched.
            this.Bands = new List<BandPriceAdjustSetting>();
            for (int i = 0; i < source.Bands.Count; i++)
            {
                BandPriceAdjustSetting band = new BandPriceAdjustSetting(source.Bands[i]);
                this.Bands.Add(band);
            }

            // Sorts the copied bands and overwrites the copied MinPrice with the lowest PriceFrom,
            // or 0 when the source has no bands.
            setMinPrice();
        }

        /// <summary>
        /// Is enabled by params
        /// </summary>
        public bool IsAdjustEnabled(double price, bool IsWithVAT)
        {
            // Runs the same checks as GetAdjustedPrice but discards the chosen band.
            BandPriceAdjustSetting bandSetting = null;
            return isAdjustEnabled(price, IsWithVAT, out bandSetting);
        }

        /// <summary>
        /// Return adjusted price
        /// </summary>
        public double GetAdjustedPrice(double originalPrice, bool isWithVAT)
        {
            bool isUsedBigRounding;
            return GetAdjustedPrice(originalPrice, isWithVAT, out isUsedBigRounding);
        }



        /// <summary>
        /// Return adjusted price
        /// </summary>
        public double GetAdjustedPrice(double originalPrice, bool isWithVAT, out bool isUsedBigRounding)
        {
            // The band is chosen from the original price, but the subtraction check and the
            // subtraction use the rounded price. Example: with base rounding only, SubtractValue
            // 0.1 and order condition ALWAYS, a price that rounds to 100 becomes 99.9.
            BandPriceAdjustSetting bandSetting = null;
            if (isAdjustEnabled(originalPrice, isWithVAT, out bandSetting))
            {
                double resultPrice = bandSetting.getRoundedPrice(originalPrice, out isUsedBigRounding);

                if (bandSetting.IsSubtractEnabled(resultPrice, isWithVAT, isUsedBigRounding))
                {
                    double newPrice = bandSetting.getAdjustedPrice(resultPrice);
                    return newPrice;
                }
                else
                    return resultPrice;
            }
            else
            {
                // When adjustment does not apply, the original price is returned untouched and the
                // flag is false.
                isUsedBigRounding = false;
                return originalPrice;
            }
        }

        /// <summary>
        /// Set setting values from string e.g. "MinPrice=2;SubtractValue=0.1;OnlyForAction=false;OnlyForCalculatedPrice=false;UseBaseRounding=true;BaseRounding=1;BaseRoundingType=ROUND"
        /// </summary>
        public void LoadFromString(String line)
        {
            // Replaces any existing bands with one default band, and every band-level key in the
            // string then writes to that single band. Parts that give no name are skipped, and an
            // unknown name throws and stops parsing the remaining parts.
            string[] parts = line.Split(new char[] { ';' });

            Bands = new List<BandPriceAdjustSetting>();

            //at least is one empty band
            Bands.Add(new BandPriceAdjustSetting());

            foreach (String part in parts)
            {
                String[] nameValue = StaticFunctions.SplitNameValue(part);
                if (nameValue.Length > 0)
                {
                    String name = nameValue[0];
                    String value = String.Empty;

                    if (nameValue.Length > 1)
                    {
                        value = nameValue[1];
                    }

                    if (!String.IsNullOrEmpty(name))
                        setValue(name, value);
                }
            }

            // Checked after all parts are read, so "Enabled=true;SubtractValue=0" still ends with
            // AdjustEnabled false. Clearing both VAT flags disables adjusting as well.
            if (Bands[0].SubtractValue == 0)
                this.AdjustEnabled = false;

            if (!ApplyOnPriceWithoutVAT && !ApplyOnPriceWithVAT) AdjustEnabled = false;
        }

        /// <summary>
        /// Sorts the bands and sets MinPrice to the lowest PriceFrom, or to 0 when there are no
        /// bands, so isAdjustEnabled rejects prices below every band.
        /// </summary>
        private void setMinPrice()
        {
            MinPrice = 0.0;

            sortBands();

            if (Bands.Count > 0)
                MinPrice = Bands[0].PriceFrom;
        }

        private void sortBands()
        {
            Bands.Sort(compareBands);
        }

        /// <summary>
        /// Orders bands by ascending PriceFrom, the order findBandSetting depends on.
        /// </summary>
        private int compareBands(BandPriceAdjustSetting band1, BandPriceAdjustSetting band2)
        {
            return band1.PriceFrom.CompareTo(band2.PriceFrom);
        }

        /// <summary>
        /// Checks run in order: the master switch, then MinPrice, then the VAT flag matching the
        /// price type, then a band covering the price. The first failure returns false, leaving
        /// bandSetting null.
        /// </summary>
        private bool isAdjustEnabled(double price, bool IsWithVAT, out BandPriceAdjustSetting bandSetting)
        {
            bandSetting = null;

            if (!AdjustEnabled) return false;

            if (price < MinPrice) return false;

            if (IsWithVAT && !ApplyOnPriceWithVAT) return false;

            if (!IsWithVAT && !ApplyOnPriceWithoutVAT) return false;

            bandSetting = findBandSetting(price);
            if (bandSetting == null) return false;

            bool isUsedBigRounding;
            double resultPrice = bandSetting.getRoundedPrice(price, out isUsedBigRounding);

            return true;
        }

        /// <summary>
        /// Returns the first band with PriceFrom &lt;= price &lt; PriceTo. It stops at the first
        /// band whose PriceTo already exceeds the price, since no later sorted band can start
        /// lower. Example: bands [2,100) and [100,max): 150 skips the first band and matches the
        /// second; 1 stops at the first band and returns null.
        /// </summary>
        private BandPriceAdjustSetting findBandSetting(double price)
        {
            for (int i = 0; i < this.Bands.Count; i++)
            {
                BandPriceAdjustSetting bandSetting = Bands[i];
                if (bandSetting.PriceFrom <= price && bandSetting.PriceTo > price) return bandSetting;
                
                if (bandSetting.PriceTo > price) 
                { 
                    break; 
                }
            }
            return null;

        }

        /// <summary>
        /// Keys are lower-cased, and several have aliases, such as "enabled" and "adjustenabled".
        /// Band-level keys write to Bands[0], which LoadFromString creates before calling this.
        /// "minprice" sets both MinPrice and the first band's PriceFrom so the two stay equal.
        /// </summary>
        private void setValue(String key, String value)
        {
            switch (key.ToLower())
            {
                case "enabled":
                case "adjustenabled":   
                    AdjustEnabled = StaticFunctions.BoolFromString(value, AdjustEnabled);
                    break;

                case "minprice":
                    MinPrice = StaticFunctions.ConvertToDouble(value);
                    Bands[0].PriceFrom = MinPrice;
                    break;

                case "subtractvalue":
                    Bands[0].SubtractValue = StaticFunctions.ConvertToDouble(value);
                    break;

                case "applyonpricewithvat":
                    ApplyOnPriceWithVAT = StaticFunctions.BoolFromString(value, ApplyOnPriceWithVAT);
                    break;

                case "applyonpricewithoutvat":
                    ApplyOnPriceWithoutVAT = StaticFunctions.BoolFromString(value, ApplyOnPriceWithoutVAT);
                    break;

                case "usebaserounding":
                    Bands[0].UseBaseRounding = StaticFunctions.BoolFromString(value, Bands[0].UseBaseRounding);
                    break;

                case "baserounding":
                    Bands[0].BaseRounding = StaticFunctions.ConvertToDouble(value);
                    break;

                case "baseroundingtype":
                    Bands[0].BaseRoundingType = BandPriceAdjustSetting.strToRoundingType(value, Bands[0].BaseRoundingType);
                    break;

                case "ordercondition":
                    Bands[0].OrderCondition = BandPriceAdjustSetting.strToPriceAdjustOrderConditionEnum(value, Bands[0].OrderCondition);
                    break;

                case "onlyonendprice":
                    OnlyOnEndPrice = StaticFunctions.BoolFromString(value, OnlyOnEndPrice);
                    break;

                case "onlyoncalculatedprice":
                case "onlyforcalculatedprice":
                    OnlyForCalculatedPrice = StaticFunctions.BoolFromString(value, OnlyForCalculatedPrice);
                    break;

                case "onlyforaction":
                case "onlyonaction":
                    OnlyForAction = StaticFunctions.BoolFromString(value, OnlyForAction);
                    break;

                case "recalculatepricewithoutvat":
                    RecalculatePriceWithoutVat = StaticFunctions.BoolFromString(value, RecalculatePriceWithoutVat);
                    break;

                //-------------------------

                case "usebigrounding":
                    Bands[0].UseBigRounding = StaticFunctions.BoolFromString(value, Bands[0].UseBigRounding);
                    break;

                case "minpriceforbigrounding":
                    Bands[0].MinPriceForBigRounding = StaticFunctions.ConvertToDouble(value);
                    break;

                case "bigrounding":
                    Bands[0].BigRounding = StaticFunctions.ConvertToDouble(value);
                    break;

                case "bigroundingtype":
                    Bands[0].BigRoundingType = BandPriceAdjustSetting.strToRoundingType(value, Bands[0].BigRoundingType);
                    break;

                case "maxbigrounddown":
                    Bands[0].MaxBigRoundDown = StaticFunctions.ConvertToDouble(value);
                    break;

                case "maxbigroundup":
                    Bands[0].MaxBigRoundUp = StaticFunctions.ConvertToDouble(value);
                    break;

                default:
                    throw new ArgumentException("Unknown PriceAdjustSetting attribute " + key);
            }
        }

        #region "subsection in GlobalSettSection"

        /// <summary>
        /// Load from GlobalSettSection in PRICEADJUSTFORCURRENCY.currencyCode
        /// </summary>
        public void Load(GlobalSettSection section, String currencyCode)
        {
            // If the currency subsection is missing, the null lookup result is passed on and adjusting stays disabled.
            GlobalSettSubSection mainSubSection = section.FindSubSection("PRICEADJUSTFORCURRENCY." + currencyCode);
            
            Load(section, mainSubSection, currencyCode);
        }

        /// <summary>
        /// Load from GlobalSettSubSection settings
        /// </summary>
        public void Load(GlobalSettSection section, GlobalSettSubSection mainSubSection, String currencyCode)
        {
            // A missing currency subsection leaves adjusting off; otherwise the stored flag is
            // read with a default of false.
            AdjustEnabled = mainSubSection != null && Convert.ToBoolean(mainSubSection.GetSettValue("AdjustEnabled", false));

            // Every subsection whose code starts with the currency code followed by ".BAND."
            // becomes a band, in collection order, and is appended to the existing Bands list.
            for (int i = 0; i < section.GlobalSettSubSectionCollection.Count; i++)
            {
                GlobalSettSubSection subSection = section.GlobalSettSubSectionCollection[i];
                if (subSection.SubSectionCode.StartsWith(currencyCode + ".BAND."))
                {
                    BandPriceAdjustSetting band = new BandPriceAdjustSetting();
                    band.Load(subSection);
                    this.Bands.Add(band);
                }
            }

            // Sorting here lets findBandSetting stop early, whatever order the subsections were
            // stored in.
            setMinPrice();
        }

        /// <summary>
        /// Ensure that is at least one band
        /// </summary>
        public void EnsureBand()
        {
            // Adds a default band only when the list is empty, so there is always a band to edit.
            if (Bands.Count == 0)
                Bands.Add(new BandPriceAdjustSetting());
        }

        /// <summary>
        /// Save to GlobalSettSection as PRICEADJUSTFORCURRENCY.currencyCode
        /// </summary>
        public void Save(String currencyCode, GlobalSettSection section)
        {
            section.PrepareForUpdate();

            // The main subsection is looked up by its full code and created with prefilled values
            // if absent; it then receives only the AdjustEnabled flag.
            GlobalSettSubSection subSection = section.FindSubSection("PRICEADJUSTFORCURRENCY." + currencyCode);
            if (subSection == null)
            {
                subSection = section.AddNewSubSection();
                subSection.PrefillValues();
                subSection.SubSectionCode = "PRICEADJUSTFORCURRENCY." + currencyCode;
            }

            subSection.SettGlobalValue("AdjustEnabled", AdjustEnabled, true);

            Dictionary<String, bool> bandSubSections = new Dictionary<String, bool>();
            // Bands are numbered from 1 in their current list order, for example "EUR.BAND.1". An
            // existing subsection with that code is reused after PrepareForUpdate, and a missing
            // one is created.
            for (int i = 0; i < Bands.Count; i++)
            {
                String subSectionCode = currencyCode + ".BAND." + (i + 1).ToString();

                GlobalSettSubSection bandSubSection = section.FindSubSection(subSectionCode);

                if (bandSubSection == null)
                {
                    bandSubSection = section.AddNewSubSection();
                    bandSubSection.SubSectionCode = subSectionCode;
                    bandSubSection.PrefillValues();
                }
                else
                    bandSubSection.PrepareForUpdate();

                Bands[i].Save(bandSubSection);

                // Records each code written, so the loop below can tell current bands from stale
                // ones.
                bandSubSections.Add(subSectionCode, true);
            }
            //delete old
            int ctrDel = 0;
            // Iterates backwards so RemoveAt does not shift entries not yet visited. Example: if
            // three bands were stored and two are saved now, "EUR.BAND.3" is removed.
            for (int i = section.GlobalSettSubSectionCollection.Count - 1; i >= 0; i--)
            {
                GlobalSettSubSection bandSubSection = section.GlobalSettSubSectionCollection[i];

                if (bandSubSection.SubSectionCode.StartsWith(currencyCode + ".BAND."))
                {
                    if (!bandSubSections.ContainsKey(bandSubSection.SubSectionCode))
                    {
                        section.GlobalSettSubSectionCollection.RemoveAt(i);
                        ctrDel++;
                    }
                }
            }
        }

        #endregion
    }
}
