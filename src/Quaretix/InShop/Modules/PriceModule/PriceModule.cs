/*
 * Holds the pricing and VAT configuration for one BusinessCore. The constructor loads the
 * PRICESETTINGS and EXTRAPAY sections, the currencies, the default country and the default price
 * lists. It then gets a price-context ID through a process-wide cache that falls back to a stored
 * procedure. Most properties read one value from PRICESETTINGS or appSettings on first access, use
 * a fixed default when it is missing or of the wrong type, and cache it in a nullable field. The
 * VAT part combines tax-payer status, the default, target and invoice countries and the
 * international mode into ActiveVatCountry and IsVATFree. Setters of the countries and of the
 * override flags clear the cached VAT country, so the next read recomputes it.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using System.Collections;
using Quaretix.InShop.Misc.Exceptions;
using System.Web.Configuration;
using System.Collections.Concurrent;
using Quaretix.InShop.BusinessLayer.Loyalty;

namespace Quaretix.InShop.Modules.PriceModule
{
    /// <summary>
    /// Instance state is filled in the constructor and then lazily on first use, and nothing here
    /// takes a lock. Only _priceContexts is static, so it is shared by every instance in the
    /// process.
    /// </summary>
    public class PriceModule
    {
        /// <summary>
        /// Sizes the _extraPaySettings cache, so getExtraPaySetting accepts indexes 1 to 5 and
        /// looks up subsections EXTRAPAY_1 to EXTRAPAY_5.
        /// </summary>
        public const int ExtrapayCount = 5; // jestli se zvýší počet settingů, opravít i v inshopsettings.ascx.cs
        /// <summary>
        /// Set by SetupDefaultCountry in the constructor and again by RefreshVatCountry(true).
        /// Nearly every VAT decision below compares another country's IDCountry with this one.
        /// </summary>
        public Country DefaultCountry { get { return _DefaultCountry; } }
        /// <summary>
        /// Taken from the active profile value DefBuyingPriceList, otherwise from the price list
        /// with external ID PRICELIST_DEFAULTBUYING. It can be null; it then adds ".0" to the
        /// price-context cache key and DBNull to the stored-procedure call.
        /// </summary>
        public PriceList DefBuyingPriceList { get { return _DefBuyingPriceList; } }
        /// <summary>
        /// Resolved the same way as the buying list, from the profile value DefRecPriceList or from
        /// external ID PRICELIST_DEFAULTREC, and it is also part of the price-context key.
        /// </summary>
        public PriceList DefRecommendedPriceList { get { return _DefRecPriceList; } }

        public EnumInternationalVATMode InternationalVATMode
        {
            get
            {
                // A non-tax-payer always behaves as BYDEFAULTCOUNTRY, and the stored setting is
                // not read in that case.
                if (!IAmTaxPayer) return EnumInternationalVATMode.BYDEFAULTCOUNTRY; // Not tax payer
                if (!this._InternationalVATMode.HasValue)
                {
                    // FindValue returns an object, so the type test guards the enum cast. A stored
                    // string or long therefore counts as missing, not as an error.
                    object o = _PaymentSetting.FindValue("INTERNATIONAL", "VATMODE");
                    // A missing or non-int setting falls back to BYEURULES.
                    if (o != null && o is int)
                        _InternationalVATMode = (EnumInternationalVATMode)o;
                    else
                        _InternationalVATMode = EnumInternationalVATMode.BYEURULES;
                    
                    // The substitution is applied when the value is first cached;
                    // VATEURulesDisabled clears this cache so the setting is re-read on change.
                    if ((_InternationalVATMode.Value == EnumInternationalVATMode.BYEURULES) && VATEURulesDisabled )
                        _InternationalVATMode = EnumInternationalVATMode.BYTARGETCOUNTRY;
                }
                return _InternationalVATMode.Value;
            }
            // Stores the mode directly, so the BYEURULES-to-BYTARGETCOUNTRY substitution in the
            // getter does not apply. It does not clear the cached ActiveVatCountry, and for a
            // non-tax-payer the getter never reads the stored value.
            internal set
            {
                this._InternationalVATMode = value;
            }
        }

        public bool VATEURulesDisabled
        {
            get { return this._VATEURulesDisabled; }
            set
            {
                this._VATEURulesDisabled = value;
                // Both the cached mode and the active VAT country depend on this flag, so both are
                // reset.
                this._InternationalVATMode = null;
                // Passing false keeps DefaultCountry and only drops the cached VAT country and its
                // reason. The next ActiveVatCountry read then sees the recomputed mode.
                this.RefreshVatCountry(false);
            }
        }
        /// <summary>
        /// Has no setter and no reset, so the value found on first read stays for the lifetime of
        /// the instance. Both ActiveVatCountry and IsVATFree test it before anything else.
        /// </summary>
        public bool IAmTaxPayer
        {
            get
            {
                // Defaults to true when the setting is missing or not a bool, so VAT logic is
                // active unless turned off.
                if (!_IAmTaxPayer.HasValue)
                {
                    object o = _PaymentSetting.FindValue("BASIC", "IAMTAXPAYER");
                    if (o != null && o is bool)
                        _IAmTaxPayer = (bool)o;
                    else
                        _IAmTaxPayer = true;
                }
                return _IAmTaxPayer.Value;
            }
        }
        ///<summary>Bez VAT všem firmám registrovaným k VAT v EU</summary>
        public bool NoVATToRegisteredForVATInEU
        {
            get
            {
                if (!_NoVATToRegisteredForVATInEU.HasValue)
                {
                    // Consulted only in IsVATFree, together with the customer's verified-tax-payer
                    // flag. A missing value means false, so VAT-free sales to EU firms stay off
                    // until configured.
                    object o = _PaymentSetting.FindValue("INTERNATIONAL", "NO_VAT_TO_REGISTERED_FOR_VAT_IN_EU");
                    if (o != null && o is bool)
                    {
                        _NoVATToRegisteredForVATInEU = (bool)o;
                    }
                    else
                        _NoVATToRegisteredForVATInEU = false;

                }
                return _NoVATToRegisteredForVATInEU.Value;
            }
        }

        ///<summary>Odhad země dodání podle IP adresy zákazníka</summary>
        public bool CountryByIPRequired
        {
            get
            {
                if (!_CountryByIPRequired.HasValue)
                {
                    // A missing or non-bool value gives false, and the result is cached without
                    // any reset.
                    object o = _PaymentSetting.FindValue("INTERNATIONAL", "COUNTRYBYIP_REQUIRED");
                    if (o != null && o is bool)
                    {
                        _CountryByIPRequired = (bool)o;
                    }
                    else
                        _CountryByIPRequired = false;

                }
                return _CountryByIPRequired.Value;
            }
        }

        ///<summary>Úroveň ověřování VIES pro plátce VAT</summary>
        public EnumTaxPayerVerificationLevel TaxPayerVerificationLevel
        {
            get
            {
                if (!_TaxPayerVerificationLevel.HasValue)
                {
                    EnumTaxPayerVerificationLevel level = EnumTaxPayerVerificationLevel.MANUAL;
                    object o = _PaymentSetting.FindValue("INTERNATIONAL", "REGISTERED_FOR_VAT_VERIFICATION_LEVEL");
                    // Only string values are parsed, case-insensitively; anything unknown,
                    // including a missing value, means MANUAL.
                    if (o != null && o is string)
                    {
                        var val = o.ToString().ToUpper();
                        // Upper-casing makes the match case-insensitive. For example,
                        // "Auto_Partial" maps to AUTO_PARTIAL, while "AUTO" falls to the default
                        // branch and gives MANUAL.
                        switch (val)
                        {
                            case "AUTO_PARTIAL":
                                level = EnumTaxPayerVerificationLevel.AUTO_PARTIAL;
                                break;
                            case "AUTO_FULL":
                                level = EnumTaxPayerVerificationLevel.AUTO_FULL;
                                break;
                            case "MANUAL":
                            default:
                                level = EnumTaxPayerVerificationLevel.MANUAL;
                                break;
                        }
                    }
                    _TaxPayerVerificationLevel = level;
                }
                return _TaxPayerVerificationLevel.Value;
            }
        }

        /// <summary>
        /// Both flags are set from outside to override the address-based choice in the BYEURULES
        /// branch of ActiveVatCountry. They have no effect in the other modes, on domestic sales or
        /// for non-tax-payers.
        /// </summary>
        private bool _ForceUseTargetVatCountry = false;
        private bool _ForceUseInvoiceVatCountry = false;
        public bool ForceUseTargetVatCountry
        {
            get { return _ForceUseTargetVatCountry; }
            set
            {
                // Only the VAT country and its reason need clearing, because InternationalVATMode
                // does not depend on these flags.
                _ForceUseTargetVatCountry = value;
                _ActiveVatCountry = null;
                _ActiveVatCountryReason = null;
            }
        }
        public bool ForceUseInvoiceVatCountry
        {
            get { return _ForceUseInvoiceVatCountry; }
            set
            {
                _ForceUseInvoiceVatCountry = value;
                _ActiveVatCountry = null;
                _ActiveVatCountryReason = null;
            }
        }

        public string ActiveVatCountryReason { 
            get {
                // Reading ActiveVatCountry fills the reason as a side effect; the reason is null
                // until that has happened at least once.
                if (string.IsNullOrEmpty(this._ActiveVatCountryReason))
                {
                    Country temp = this.ActiveVatCountry;
                    // The console line only traces the resolved code. The value returned is the
                    // reason that the ActiveVatCountry getter left in the field.
                    Console.WriteLine("ActiveVatCountry: " + temp.TextCode);
                }

                return _ActiveVatCountryReason;
            }
        }
        public bool IsInternationalSale
        {
            get
            {
                // Domestic only when target and invoice both equal the default. Otherwise an
                // explicitly set target country decides alone; without it the invoice country
                // decides. Example: default CZ, no forced target, delivery address CZ, invoice SK
                // gives true through the second branch.
                if (DefaultCountry.IDCountry == this.TargetCountry.IDCountry && DefaultCountry.IDCountry == this.InvoiceCountry.IDCountry)
                    return false;
                else if ((this._TargetCountry != null && DefaultCountry.IDCountry != this.TargetCountry.IDCountry)
                    || (this._TargetCountry == null && DefaultCountry.IDCountry != this.InvoiceCountry.IDCountry))
                    return true;

                // Reached, for example, when TargetCountry was set explicitly to the default
                // country while the invoice country differs. The set target makes the sale
                // domestic.
                return false;
            }
        }

        /// <summary>Aktivní země pro výpočet VAT</summary>
        public Country ActiveVatCountry
        {
            // Resolved lazily and cached together with _ActiveVatCountryReason; setting
            // TargetCountry, InvoiceCountry, either Force flag, VATEURulesDisabled or calling
            // RefreshVatCountry clears the cache so the next read recomputes. The order of checks
            // matters: tax payer status first, then domestic sale, then the configured
            // international mode.
            get
            {
                // A null field marks the cache as stale. The branches below either return early
                // without caching or assign both the country and the reason.
                if (_ActiveVatCountry == null)
                {
                    // This is the starting value. A BYEURULES case that matches none of the
                    // branches keeps it along with the "By default" reason. Example: default CZ,
                    // TargetCountry set to SK, invoice country CZ. The sale is international, but
                    // the invoice country equals the default, so every address branch is skipped
                    // and CZ stays.
                    _ActiveVatCountry = _DefaultCountry;
                    _ActiveVatCountryReason = string.Format("By default DefaultCountry {0}", this.DefaultCountry.TextCode);

                    
                    // A shop that is not a tax payer always charges VAT of its default country,
                    // whatever the customer's addresses. This path returns without storing
                    // _ActiveVatCountry, so the decision is re-evaluated on every read while the
                    // reason stays set.
                    if (!IAmTaxPayer)
                    {
                        // I am not tax payer - vždy výchozí země
                        this._ActiveVatCountryReason = string.Format("I AM NOT TAX PAYER, taking DefaultCountry {0}", DefaultCountry.TextCode);
                        return this._DefaultCountry;
                    }
                    else if (!this.IsInternationalSale)
                    {
                        // Tuzemský prodej
                        // vždy se účtuje v tuzemsku
                        this._ActiveVatCountryReason = string.Format("IN-Country sale, taking DefaultCountry {0}", DefaultCountry.TextCode);
                        // Like the non-tax-payer path, this returns without storing
                        // _ActiveVatCountry. IsInternationalSale, and through it the TargetCountry
                        // and InvoiceCountry getters, therefore run again on every read of a
                        // domestic sale.
                        return DefaultCountry;
                    }

                    // Only international sales of a tax payer reach this point. BYEURULES is
                    // replaced with BYTARGETCOUNTRY when VATEURulesDisabled is set, so that mode
                    // never arrives here in that case.
                    switch (this.InternationalVATMode)
                    {
                        case EnumInternationalVATMode.BYEURULES:
                            // ------------------- Určit podle EU pravidel ---------------------
                            if (this.InvoiceCountry != null)
                            {
                                // Je-li povoleno export outside EU, není třeba se starat o místo dodání
                                // Export mimo EU - (místo dodání libovolné, fakturační mimo EU)
                                if (NoVATOutsideEUEnabled && InvoiceCountry.IDCountry != DefaultCountry.IDCountry)
                                {
                                    if (!InvoiceCountry.IsEUMember)
                                    {
                                        _ActiveVatCountryReason =
                                            string.Format("Sale outside EU, using DefaultCountry '{0}', Invoice country '{1}' is not EU member",
                                            DefaultCountry.TextCode, InvoiceCountry.TextCode);

                                        _ActiveVatCountry = DefaultCountry;
                                        return DefaultCountry;
                                    }
                                    // Here the invoice country is inside the EU, so this branch
                                    // catches only a shop whose own default country is outside the
                                    // EU.
                                    if (!DefaultCountry.IsEUMember)
                                    {
                                        _ActiveVatCountryReason =
                                            string.Format("Sale outside EU, Using DefaultCountry '{0}' which is not EU member",
                                            DefaultCountry.TextCode);

                                        _ActiveVatCountry = DefaultCountry;
                                        return DefaultCountry;
                                    }
                                }

                                // Je-li VAT země mimo EU, použije se ta pro fakturaci
                                if (!DefaultCountry.IsEUMember)
                                {
                                    _ActiveVatCountryReason = string.Format("Using InvoiceCountry '{1}', Default country '{0}' is not EU member", DefaultCountry.TextCode, InvoiceCountry.TextCode);
                                    _ActiveVatCountry = InvoiceCountry;
                                    return InvoiceCountry;
                                }

                                // Flags set by the shopping cart override the address-based choice
                                // below; target country wins when both are set.
                                if (this.ForceUseTargetVatCountry)
                                {
                                    _ActiveVatCountryReason = string.Format("Using TargetCountry '{0}', it is forced by shopping cart", TargetCountry.TextCode);
                                    _ActiveVatCountry = TargetCountry;
                                }
                                else if (this.ForceUseInvoiceVatCountry)
                                {
                                    _ActiveVatCountryReason = string.Format("Using InvoiceCountry '{0}', it is forced by shopping cart", InvoiceCountry.TextCode);
                                    _ActiveVatCountry = InvoiceCountry;
                                }
                                else if (InvoiceCountry.IDCountry != _DefaultCountry.IDCountry
                                    && InvoiceCountry.IsEUMember)
                                {
                                    // UseCountryVAT on the invoice country's record decides
                                    // between the customer's EU country and the shop's own
                                    // country. Example: default CZ, invoice DE marked
                                    // UseCountryVAT gives DE; the same invoice country without the
                                    // flag gives CZ.
                                    if (InvoiceCountry.UseCountryVAT)
                                    {
                                        _ActiveVatCountryReason = string.Format("EU sale, taking InvoiceCountry '{0}' with setting UseCountryVAT", InvoiceCountry.TextCode);
                                        _ActiveVatCountry = InvoiceCountry;
                                    }
                                    else
                                    {
                                        _ActiveVatCountryReason = string.Format("EU sale, taking DefaultCountry '{1}', InvoiceCountry '{0}' has not setting UseCountryVAT", InvoiceCountry.TextCode, DefaultCountry.TextCode);
                                        _ActiveVatCountry = _DefaultCountry;
                                    }
                                }
                                else if (InvoiceCountry.IDCountry != _DefaultCountry.IDCountry
                                && !InvoiceCountry.IsEUMember
                                && InvoiceCountry.UseCountryVAT)
                                {
                                    _ActiveVatCountryReason = string.Format("Sale outside EU to InvoiceCountry '{0}' with setting UseCountryVAT", InvoiceCountry.TextCode);
                                    _ActiveVatCountry = InvoiceCountry;
                                }
                            }
                            else
                            {
                                _ActiveVatCountryReason = string.Format("Unknown invoice country, taking DefaultCountry '{0}'", DefaultCountry.TextCode);
                                _ActiveVatCountry = _DefaultCountry;
                            }

                            // Every BYEURULES outcome falls through to the common return, which
                            // now returns a cached value.
                            break;



                        // ------------------- výchozí země ---------------------
                        case EnumInternationalVATMode.BYDEFAULTCOUNTRY:
                            // The default country is charged whatever the addresses are. This is
                            // also the mode that the InternationalVATMode getter reports for
                            // non-tax-payers, although they return earlier.
                            _ActiveVatCountryReason = string.Format("InternationalVATMode=BYDEFAULTCOUNTRY ('{0}')", this.DefaultCountry.TextCode);
                            _ActiveVatCountry = _DefaultCountry;
                            break;

                        // ------------------- cílová země ---------------------
                        case EnumInternationalVATMode.BYTARGETCOUNTRY:
                            // Despite the mode's name, the invoice country is used here, not
                            // TargetCountry.
                            _ActiveVatCountryReason = string.Format("InternationalVATMode=BYTARGETCOUNTRY ('{0}')", this.InvoiceCountry.TextCode);
                            _ActiveVatCountry = this.InvoiceCountry;
                            break;

                        // ------------------- bez vat ---------------------
                        case EnumInternationalVATMode.WITHOUTVAT:
                            // The VAT country is still the default one, so rates come from it.
                            // IsVATFree returns true for international sales in this mode, and
                            // that is what removes VAT from the order.
                            _ActiveVatCountryReason = "InternationalVATMode=WITHOUTVAT";
                            _ActiveVatCountry = _DefaultCountry;
                            break;
                        // Any other enum value keeps the default country and the "By default"
                        // reason set at the top.
                        default: break;
                    }
                }
                return _ActiveVatCountry;
            }

            internal set
            {
                // Stores a country without touching _ActiveVatCountryReason, which keeps whatever
                // it held before. Assigning null makes the next read recompute both.
                this._ActiveVatCountry = value;
            }
        }

        public List<IInshopPaymentPluginInterface> ExtModules
        {
            get
            {
                // The live list is returned, so callers add or remove payment plugins on it
                // directly. It is created together with the instance.
                return this._ExtModules;
            }
        }
        public Hashtable PriceCalcArgs
        {
            // Starts as an empty Hashtable. The setter replaces it as a whole, and null is also
            // accepted.
            get { return this._PriceCalcArgs; }
            set { this._PriceCalcArgs = value; }
        }
        /// <summary>
        /// ObsoleteParams is hashtable with some old Params. SAVE THERE YOUR CART PARAMS BEFORE ANALYZE TO PRESERVE THEM.
        /// </summary>
        public Hashtable ObsoleteParams
        {
            // Unlike PriceCalcArgs, this table starts as null until a caller assigns one.
            get { return this._ObsoleteParams; }
            set { this._ObsoleteParams = value; }
        }
        public Currency ActiveCurrency
        {
            get
            {
                // Until a currency is chosen, the default currency is reported; RefreshCurrencies
                // resets it to that again.
                if (this._ActiveCurrency == null)
                    this._ActiveCurrency = this._DefaultCurrency;

                return this._ActiveCurrency;
            }
            set
            {
                this._ActiveCurrency = value;
            }
        }

        public GlobalSettSection PaymentSetting
        {
            // This is the PRICESETTINGS section fetched in the constructor. Nearly every lazily
            // read setting in this class goes through its FindValue.
            get { return this._PaymentSetting; }
        }
        public CurrencyCollection Currencies
        {
            // The collection from which RefreshCurrencies and the constructor pick the default
            // currency.
            get { return this._Currencies; }
        }

        public CalcPrice.EnumRoundType RoundType
        {
            get
            {
                if (!this._RoundType.HasValue)
                {
                    // Stored as an int and cast to the enum. A missing value gives ROUND. There is
                    // no setter, and ClearPrices leaves it cached.
                    object o = this._PaymentSetting.FindValue("BASIC", "COMPONENTROUNDINGTYPE");
                    if (o != null && o is int)
                        this._RoundType = (CalcPrice.EnumRoundType)o;
                    else
                        this._RoundType = CalcPrice.EnumRoundType.ROUND;
                }
                return this._RoundType.Value;
            }
        }
        public bool UsingRecommendedPrice
        {
            get
            {
                if (!this._UsingRecommendedPrice.HasValue)
                {
                    object o = this._PaymentSetting.FindValue("BASIC", "USINGRECOMMENDEDPRICE");
                    if (o != null && o is bool)
                    {
                        this._UsingRecommendedPrice = (bool)o;
                    }
                    else
                    {
                        this._UsingRecommendedPrice = false;
                    }
                }
                return this._UsingRecommendedPrice.Value;
            }
            set
            {
                // The setter overrides the stored setting for this instance until ClearPrices sets
                // the cache back to null, after which the next read goes to PRICESETTINGS again.
                this._UsingRecommendedPrice = value;
            }
        }

        public bool UsingBuyingPrice
        {
            get
            {
                if (!this._UsingBuyingPrice.HasValue)
                {
                    object o = this._PaymentSetting.FindValue("BASIC", "USINGBUYINGPRICE");
                    if (o != null && o is bool)
                    {
                        this._UsingBuyingPrice = (bool)o;
                    }
                    else
                    {
                        this._UsingBuyingPrice = false;
                    }
                }
                return this._UsingBuyingPrice.Value;
            }
            set
            {
                // Same override behaviour as UsingRecommendedPrice: the assigned value holds until
                // ClearPrices.
                this._UsingBuyingPrice = value;
            }
        }

        public bool NotApplyDiscountOnIndividualPrice
        {
            get
            {
                if (!this._NotApplyDiscountOnIndividualPrice.HasValue)
                {
                    // Missing settings default to true, so discounts are not applied to individual
                    // or group prices unless configured.
                    object o = this._PaymentSetting.FindValue("BASIC", "NOTAPPPLYDISCOUNTONTINDIVIDUALPRICE");
                    if (o != null && o is bool)
                    {
                        this._NotApplyDiscountOnIndividualPrice = (bool)o;
                    }
                    else
                    {
                        this._NotApplyDiscountOnIndividualPrice = true;
                    }
                }
                return this._NotApplyDiscountOnIndividualPrice.Value;
            }
        }

        public bool NotApplyDiscountOnGroupPrice
        {
            get
            {
                if (!this._NotApplyDiscountOnGroupPrice.HasValue)
                {
                    // The key mirrors the individual-price one in spelling and default, so a
                    // missing value also means discounts are not applied on group prices.
                    object o = this._PaymentSetting.FindValue("BASIC", "NOTAPPPLYDISCOUNTONTGROUPPRICE");
                    if (o != null && o is bool)
                    {
                        this._NotApplyDiscountOnGroupPrice = (bool)o;
                    }
                    else
                    {
                        this._NotApplyDiscountOnGroupPrice = true;
                    }
                }
                return this._NotApplyDiscountOnGroupPrice.Value;
            }
        }

        public EnumAppliedOnAmountPrices DiscountApplyOnAmountPrices
        {
            get
            {
                if (!this._DiscountApplyOnAmountPrices.HasValue)
                {
                    object o = this._PaymentSetting.FindValue("AMOUNTPRICES", "DISCOUNTAPPLY");
                    if (o != null && o is int)
                    {
                        // Cached as a raw int and cast on every read. A missing value gives 0,
                        // whichever enum member that is.
                        this._DiscountApplyOnAmountPrices = (int)o;
                    }
                    else
                    {
                        this._DiscountApplyOnAmountPrices = 0;
                    }
                }
                return (EnumAppliedOnAmountPrices)this._DiscountApplyOnAmountPrices.Value;
            }
        }
        public bool PreferAmmountPrice
        {
            get
            {
                if (!this._PreferAmountPrice.HasValue)
                {
                    // A missing or non-bool value gives false.
                    object o = this._PaymentSetting.FindValue("AMOUNTPRICES", "PREFERAMOUNTPRICE");
                    if (o != null && o is bool)
                    {
                        this._PreferAmountPrice = (bool)o;
                    }
                    else
                    {
                        this._PreferAmountPrice = false;
                    }
                }
                return this._PreferAmountPrice.Value;
            }
        }
        public bool CheckAmountPrices
        {
            get
            {
                if (!this._CheckAmountPrices.HasValue)
                {
                    object o = this._PaymentSetting.FindValue("AMOUNTPRICES", "CHECKPRICES");
                    if (o != null && o is bool)
                    {
                        this._CheckAmountPrices = (bool)o;
                    }
                    else
                    {
                        this._CheckAmountPrices = false;
                    }
                }
                return this._CheckAmountPrices.Value;
            }
        }
        public bool ApplyAmountPrices
        {
            get
            {
                if (!this._ApplyAmountPrices.HasValue)
                {
                    // Together with IncludeMinAmountLowLimit, this defaults to true when missing.
                    // ClearPrices does not reset either of them.
                    object o = this._PaymentSetting.FindValue("AMOUNTPRICES", "APPLYAMOUNTPRICES");
                    if (o != null && o is bool)
                    {
                        this._ApplyAmountPrices = (bool)o;
                    }
                    else
                    {
                        this._ApplyAmountPrices = true;
                    }
                }
                return this._ApplyAmountPrices.Value;
            }
        }
        public bool IncludeMinAmountLowLimit
        {
            get
            {
                if (!this._IncludeMinAmountLowLimit.HasValue)
                {
                    object o = this._PaymentSetting.FindValue("AMOUNTPRICES", "INCLUDEMINLIMIT");
                    if (o != null && o is bool)
                    {
                        this._IncludeMinAmountLowLimit = (bool)o;
                    }
                    else
                    {
                        this._IncludeMinAmountLowLimit = true;
                    }
                }
                return this._IncludeMinAmountLowLimit.Value;
            }
        }
        ///<summary>Vynulování hodnot cen.</summary>
        public void ClearPrices()
        {
            // Resets seven cached settings: the two price-list usage flags, both discount
            // exclusions, and three amount-price settings. ApplyAmountPrices,
            // IncludeMinAmountLowLimit, RoundType, CheckBuyingPriceEnabled and the VAT settings
            // keep their cached values.
            _UsingRecommendedPrice = null;
            _UsingBuyingPrice = null;
            _NotApplyDiscountOnIndividualPrice = null;
            _NotApplyDiscountOnGroupPrice = null;
            _DiscountApplyOnAmountPrices = null;
            _PreferAmountPrice = null;
            _CheckAmountPrices = null;
        }

        public EnumComponentDiscountApplyWay ComponentDiscountApplyWay
        {
            get
            {
                if (!this._ComponentDiscountApplyWay.HasValue)
                {
                    // The key is in mixed case, unlike the other BASIC keys, and must match as
                    // written. A missing or non-int value gives ALL.
                    object o = this._PaymentSetting.FindValue("BASIC", "ComponentDiscountApplyWay");
                    if (o != null && o is int)
                    {
                        this._ComponentDiscountApplyWay = (EnumComponentDiscountApplyWay)o;
                    }
                    else
                    {
                        this._ComponentDiscountApplyWay = EnumComponentDiscountApplyWay.ALL;
                    }
                }
                return this._ComponentDiscountApplyWay.Value;
            }
        }
        public EnumAmountOfComponentForAmountPrice AmountOfComponentForAmountPrice
        {
            get
            {
                if (!this._AmountOfComponentForAmountPrice.HasValue)
                {
                    // A missing or non-int value gives ASSEMBLYAMOUNT.
                    object o = this._PaymentSetting.FindValue("BASIC", "AmountOfComponentForAmountPrice");
                    if (o != null && o is int)
                    {
                        this._AmountOfComponentForAmountPrice = (EnumAmountOfComponentForAmountPrice)o;
                    }
                    else
                    {
                        this._AmountOfComponentForAmountPrice = EnumAmountOfComponentForAmountPrice.ASSEMBLYAMOUNT;
                    }
                }
                return this._AmountOfComponentForAmountPrice.Value;
            }
        }
        public int IDDefaultPriceList
        {
            get
            {
                // After construction this is at least 1: it is the profile's DefaultPriceListID
                // when positive, otherwise 1.
                return _IDDefaultPriceList;
            }
        }
        public int IDPriceContext
        {
            get
            {
                // After construction this is at least 1: it is the result of getIDPriceContext
                // when positive, otherwise 1.
                return _IDPriceContext;
            }
        }
        public Currency DefaultCurrency
        {
            get
            {
                // Either the currency marked as default or, when there is none, the first one in
                // the collection.
                return _DefaultCurrency;
            }
        }

        public BusinessCore BusinessCore
        {
            get
            {
                // Every database, settings and user-session access in this class goes through this
                // object.
                return _BusinessCore;
            }
        }

        ///<summary>Kontrola, jestli je cena stejná jako nákupní nebo menší<para>ne: vypočtenou cenu, která je menší než nákupní, doplnit na nákupní</para></summary>
        public bool CheckBuyingPriceEnabled
        {
            get
            {
                if (!this._CheckBuyingPriceEnabled.HasValue)
                {
                    // A missing value gives false. The setter overrides the stored value for the
                    // lifetime of the instance, because ClearPrices does not reset this field.
                    object o = this._PaymentSetting.FindValue("BASIC", "CHECKPRICEVERSUSBUYING");
                    if (o != null && o is bool)
                    {
                        this._CheckBuyingPriceEnabled = (bool)o;
                    }
                    else
                    {
                        this._CheckBuyingPriceEnabled = false;
                    }
                }
                return this._CheckBuyingPriceEnabled.Value;
            }
            set
            {
                this._CheckBuyingPriceEnabled = value;
            }
        }

        private static bool readBoolDefSetting(string name, bool defValue)
        {
            // Reads keys of the form "PriceModule.<name>" from appSettings; accepts 1/0/true/false
            // in any case, and anything else, including an empty value, gives defValue.
            string val = WebConfigurationManager.AppSettings["PriceModule." + name];
            // Example: PriceModule.RecalcPriceWithoutVatInCart set to "TRUE" gives true, while
            // "yes" or an absent key gives defValue. The method is static so that it can also
            // initialise the static defaults further down.
            if (!string.IsNullOrEmpty(val))
            {
                val = val.ToLower();
                if (val == "1" || val == "true")
                    return true;
                else if (val == "0" || val == "false")
                    return false;
                else
                    return defValue;
            }
            else
                return defValue;
        }

        public bool UseDefCountryForPriceWithoutVatFromPriceWithVat
        {
            get
            {
                if (!this._UseDefCountryForPriceWithoutVatFromPriceWithVat.HasValue)
                {
                    string type = string.Empty;
                    // Both recalculation flags come from the same RECALCVATPRICETYPE string:
                    // "WITHOUTVAT" sets this one, "WITHVAT" the other, any other string clears
                    // both. Only a missing or non-string value falls back to the web.config
                    // default.
                    object o = this._PaymentSetting.FindValue("INTERNATIONAL", "RECALCVATPRICETYPE");
                    if (o != null && o is string)
                    {
                        type = o.ToString();
                        // The comparison is case-sensitive. "WITHOUTVAT" gives true here and false
                        // in the sibling property, while "withoutvat" gives false in both and does
                        // not fall back to web.config.
                        this._UseDefCountryForPriceWithoutVatFromPriceWithVat = (type == "WITHOUTVAT");
                    }
                    else
                    {
                        this._UseDefCountryForPriceWithoutVatFromPriceWithVat = _defUseDefCountryForPriceWithoutVatFromPriceWithVat;
                    }
                }
                return this._UseDefCountryForPriceWithoutVatFromPriceWithVat.Value;
            }
            set
            {
                this._UseDefCountryForPriceWithoutVatFromPriceWithVat = value;
            }
        }

        public bool UseDefCountryForPriceWithVatFromPriceWithoutVat
        {
            get
            {
                if (!this._UseDefCountryForPriceWithVatFromPriceWithoutVat.HasValue)
                {
                    string type = string.Empty;
                    object o = this._PaymentSetting.FindValue("INTERNATIONAL", "RECALCVATPRICETYPE");
                    if (o != null && o is string)
                    {
                        type = o.ToString();
                        // "WITHVAT" gives true here and false in the sibling property, so at most
                        // one of the two stored-setting results is true.
                        this._UseDefCountryForPriceWithVatFromPriceWithoutVat = (type == "WITHVAT");
                    }
                    else
                    {
                        this._UseDefCountryForPriceWithVatFromPriceWithoutVat = _defUseDefCountryForPriceWithVatFromPriceWithoutVat;
                    }
                }
                return this._UseDefCountryForPriceWithVatFromPriceWithoutVat.Value;
            }
            set
            {
                this._UseDefCountryForPriceWithVatFromPriceWithoutVat = value;
            }
        }

        internal void RefreshCurrencies()
        {
            // The chosen currency is cleared first, so the next ActiveCurrency read returns the
            // newly picked default. The same _Currencies object is searched again, not reloaded.
            _ActiveCurrency = null;
            // If no currency is marked default, the first in the collection is used; an empty
            // collection throws here.
            _DefaultCurrency = _Currencies.GetDefaultCurrency();
            if (_DefaultCurrency == null)
                _DefaultCurrency = _Currencies[0];
        }

        #region definitions

        /// <summary>
        /// Assigned once in the constructor and used for all later lookups.
        /// </summary>
        private BusinessCore _BusinessCore = null;
        private GlobalSettSection _PaymentSetting = null;
        private CurrencyCollection _Currencies;
        /// <summary>
        /// Null only between RefreshVatCountry(true) and the SetupDefaultCountry call that follows
        /// it.
        /// </summary>
        private Country _DefaultCountry;
        private int _IDDefaultPriceList;
        private int _IDPriceContext;
        private PriceList _DefBuyingPriceList = null;
        private PriceList _DefRecPriceList = null;
        /// <summary>
        /// _DefEndPriceList is filled lazily by DefaultPriceList. The buying, recommended and
        /// action lists are set in the constructor.
        /// </summary>
        private PriceList _DefEndPriceList = null;
        private PriceList _DefActionPriceList = null;
        private Currency _DefaultCurrency = null;
        private Currency _ActiveCurrency = null;
        /// <summary>
        /// Cache behind the ActiveVatCountry getter, where null means recompute. It is cleared by
        /// the target and invoice country setters, both Force flags, VATEURulesDisabled and
        /// RefreshVatCountry.
        /// </summary>
        private Country _ActiveVatCountry = null;
        private bool _VATEURulesDisabled = false;
        private List<IInshopPaymentPluginInterface> _ExtModules = new List<IInshopPaymentPluginInterface>();
        private Hashtable _PriceCalcArgs = new Hashtable();
        private Hashtable _ObsoleteParams;

        /// <summary>
        /// Each nullable field below caches one setting read, with null meaning not read yet. The
        /// matching getter fills it on first access.
        /// </summary>
        private CalcPrice.EnumRoundType? _RoundType = null;
        private bool? _UsingRecommendedPrice = null;
        private bool? _UsingBuyingPrice = null;
        private bool? _NotApplyDiscountOnIndividualPrice = null;
        private bool? _NotApplyDiscountOnGroupPrice = null;
        private int? _DiscountApplyOnAmountPrices = null;
        private bool? _PreferAmountPrice = null;
        private bool? _CheckAmountPrices = null;
        private bool? _ApplyAmountPrices = null;
        private bool? _IncludeMinAmountLowLimit = null;
        private bool? _CheckBuyingPriceEnabled;
        private bool? _UseDefCountryForPriceWithoutVatFromPriceWithVat;
        private bool? _UseDefCountryForPriceWithVatFromPriceWithoutVat;
        private EnumComponentDiscountApplyWay? _ComponentDiscountApplyWay = null;
        private EnumAmountOfComponentForAmountPrice? _AmountOfComponentForAmountPrice = null;
        #endregion
        #region Extra Pay

        #region consts

        /// <summary>
        ///     Zdražování PRODUKTOVÝCH PLATEB v ceně produktu.
        /// </summary>
        public const string EXTRAPAY_EXTRAPAYINPRICE = "EXTRAPAYINPRICE";

        /// <summary>
        ///     Zahrnout i COMPONENTY do výpoču PRODUKTOVÝCH PLATEB.
        /// </summary>
        public const string EXTRAPAY_INCLUDECOMPONENT = "INCLUDECOMPONENT";

        /// <summary>
        ///     Zahrnout i KOUPENÉ BALENÍ do procentuálních PRODUKTOVÝCH PLATEB.
        /// </summary>
        public const string EXTRAPAY_PERCENTFROMPACKING = "PERCENTFROMPACKING";

        /// <summary>
        /// Key read into ExtraPaySetting.OnePerItem; it defaults to false when missing.
        /// </summary>
        public const string EXTRAPAY_ONEPERITEM = "ONEPERITEM";

        /// <summary>
        /// Key read into ExtraPaySetting.NoForAllPacking; it defaults to false when missing.
        /// </summary>
        public const string EXTRAPAY_NOFORALLPACKING = "NOFORALLPACKING";

        /// <summary>
        ///     Metoda zahrnutí PRODUKTOVÝCH PLATEB do objenavky (součet/maximum).
        /// </summary>
        public const string EXTRAPAY_ORDEREXTRAPAYINCLUDE = "ORDEREXTRAPAYINCLUDE";

        /// <summary>
        ///     Použít této slevy na PRODUKTOVÉ PLATBY.
        /// </summary>
        public const string EXTRAPAY_DISCOUNTONEXTRAPAY = "DISCOUNTONEXTRAPAY";

        /// <summary>
        ///     Převzetí Extrapay z důvodu dodání zboží od jiného než prodejce
        /// </summary>
        public const string EXTRAPAY_EXTRAPAYONDELIVERY = "EXTRAPAYONDELIVERY";

        /// <summary>
        /// Key read into ExtraPaySetting.ExtrapayOnPayment; it defaults to false when missing.
        /// </summary>
        public const string EXTRAPAY_EXTRAPAYONPAYMENT = "EXTRAPAYONPAYMENT";

        /// <summary>
        ///     Podsekce globálních nastavení.
        /// </summary>
        public const string EXTRAPAY_SUBSECTION = "EXTRAPAY_";
        /// <summary>
        /// Evaluated once, at type initialisation, from appSettings keys prefixed "PriceModule.".
        /// Both RECALCVATPRICETYPE properties use these values only when PRICESETTINGS has no
        /// string value.
        /// </summary>
        readonly static bool _defUseDefCountryForPriceWithoutVatFromPriceWithVat = readBoolDefSetting("UseDefCountryForPriceWithoutVatFromPriceWithVat", false);
        readonly static bool _defUseDefCountryForPriceWithVatFromPriceWithoutVat = readBoolDefSetting("UseDefCountryForPriceWithVatFromPriceWithoutVat", false);

        #endregion
        /// <summary>
        /// The EXTRAPAY section, fetched in the constructor. The extra-pay readers reach it through
        /// the business core's PriceModule, not through this field.
        /// </summary>
        private GlobalSettSection _ExtraPay = null;
        /// <summary>
        /// Lazy cache with one slot per extra-pay index. A slot stays null until it is first
        /// requested.
        /// </summary>
        private ExtraPaySetting[] _extraPaySettings;

        public GlobalSettSection ExtraPay
        {
            get { return this._ExtraPay; }
        }

        /// <summary>
        /// index is 1-based, 1..ExtrapayCount; 0 or more than ExtrapayCount throws IndexOutOfRange.
        /// Each slot loads once and is cached.
        /// </summary>
        public ExtraPaySetting getExtraPaySetting(int index)
        {
            // The array is allocated on the first call only, with all slots empty.
            if (this._extraPaySettings == null)
                this._extraPaySettings = new ExtraPaySetting[ExtrapayCount];

            // Once a slot is loaded, later changes to the EXTRAPAY section are not seen through
            // this method on the same instance.
            if (this._extraPaySettings[index - 1] == null)
            {
                this._extraPaySettings[index - 1] = this.loadExtraPaySetting(index);
            }
            return this._extraPaySettings[index - 1];
        }
        private ExtraPaySetting loadExtraPaySetting(int index)
        {
            // Each field of a new ExtraPaySetting is filled from one key of subsection
            // EXTRAPAY_<index>. The plain bool reads give false for a missing key.
            ExtraPaySetting extraPaySetting = new ExtraPaySetting();

            extraPaySetting.ExtraPayInPrice = this.readExtraPaySetting(index, EXTRAPAY_EXTRAPAYINPRICE);

            // Settings read through the generic overload keep the ExtraPaySetting's own initial
            // value when missing.
            extraPaySetting.DiscountOnExtraPay = this.readExtraPaySetting(index, EXTRAPAY_DISCOUNTONEXTRAPAY, extraPaySetting.DiscountOnExtraPay);

            extraPaySetting.ExtraPayOnDelivery = this.readExtraPaySetting(index, EXTRAPAY_EXTRAPAYONDELIVERY);
            extraPaySetting.ExtrapayOnPayment = this.readExtraPaySetting(index, EXTRAPAY_EXTRAPAYONPAYMENT);
            extraPaySetting.IncludeComponent = this.readExtraPaySetting(index, EXTRAPAY_INCLUDECOMPONENT);
            extraPaySetting.PercentFromPacking = this.readExtraPaySetting(index, EXTRAPAY_PERCENTFROMPACKING);
            extraPaySetting.NoForAllPacking = this.readExtraPaySetting(index, EXTRAPAY_NOFORALLPACKING);
            extraPaySetting.OnePerItem = this.readExtraPaySetting(index, EXTRAPAY_ONEPERITEM);

            // If OrderExtraPayInclude is an enum type, a stored int or short is converted to it by
            // the generic reader instead of being ignored.
            extraPaySetting.OrderExtraPayInclude = this.readExtraPaySetting(index, EXTRAPAY_ORDEREXTRAPAYINCLUDE, extraPaySetting.OrderExtraPayInclude);

            return extraPaySetting;
        }

        private bool readExtraPaySetting(int index, string settingName)
        {
            // Looks up subsection "EXTRAPAY_<index>", e.g. EXTRAPAY_3 for index 3; missing or
            // non-bool values read as false.
            object o = this._BusinessCore.PriceModule.ExtraPay.FindValue(EXTRAPAY_SUBSECTION + index.ToString(), settingName);
            bool b = false;
            if (o != null && o is bool)
                b = (bool)o;
            return b;
        }
        private T readExtraPaySetting<T>(int index, string settingName, T defValue)
        {
            object o = this._BusinessCore.PriceModule.ExtraPay.FindValue(EXTRAPAY_SUBSECTION + index.ToString(), settingName);
            T t = defValue;
            // An exact type match is taken first. For enum targets, an int or short is also
            // accepted through Enum.ToObject, so a stored short 2 becomes the member with value 2.
            // A string keeps defValue.
            if (o != null && o is T)
                t = (T)o;
            else if (o != null && typeof(T).IsEnum && (o is int || o is short))
            {
                t = (T)Enum.ToObject(typeof(T), Convert.ToInt32(o));
            }
            return t;
        }

        #endregion PriceCalculationLevel

        private void AppPriceSettsOnPriceCalcLevels(GlobalSettSubSection subsection)
        {
            try
            {
                // Stored way is 0-based while DiscountApplicationType is 1-based, hence the
                // increment: stored 0 gives 1. Levels with type 0 are left untouched, meaning no
                // discount is applied there.
                object o = subsection.GetSettValue("DISCOUNTWAY");
                if (o != null && (o is short || o is int))
                {
                    // Reads DISCOUNTWAY from BASIC and writes it into the level objects of
                    // PriceCalculationLevels, loading that collection on first use.
                    PriceCalculationLevel levelRecSelPr = null;

                    short wayRecSelPr = Convert.ToInt16(o);
                    // Example: stored 2 becomes 3, so levels with type 1 or 2 get 3, while levels
                    // with 0 stay 0.
                    wayRecSelPr++;

                    for (int i = 0; i < this.PriceCalculationLevels.Count; i++)
                    {
                        levelRecSelPr = this.PriceCalculationLevels[i];
                        if (levelRecSelPr.DiscountApplicationType > 0)
                            levelRecSelPr.DiscountApplicationType = wayRecSelPr;
                    }
                }
            }
            catch (EPropertyNotFound)
            {
                // nastavení slev neexistuje, takže přeskočit
            }
        }
        private void ReadSpDiscountWay(GlobalSettSubSection subsection)
        {
            try
            {
                // Both short and int are accepted and narrowed to short before the cast.
                object o = subsection.GetSettValue("SPDISCOUNTWAY");
                if (o != null && (o is short || o is int))
                {
                    // Without the setting the default MAX stays in place.
                    _SpecialDiscountWay = (EnumSpecialDiscountWay)Convert.ToInt16(o);
                }
            }
            catch (EPropertyNotFound)
            {
                // nastavení slev neexistuje, takže přeskočit
            }
        }

        /// <summary>
        /// MAX stays in place unless ReadSpDiscountWay found SPDISCOUNTWAY during construction.
        /// There is no setter.
        /// </summary>
        private EnumSpecialDiscountWay _SpecialDiscountWay = EnumSpecialDiscountWay.MAX;
        public EnumSpecialDiscountWay SpecialDiscountWay
        {
            get { return _SpecialDiscountWay; }
        }

        public PriceList DefaultPriceList
        {
            get
            {
                // Loaded from the database on first access only.
                if (_DefEndPriceList == null)
                    _DefEndPriceList = this._BusinessCore.GetPriceList(this.IDDefaultPriceList);
                return _DefEndPriceList;
            }
        }
        public PriceList DefaultActionPriceList
        {
            get
            {
                // Found only by external ID PRICELIST_DEFAULTACTION in the constructor; the
                // profile is not consulted. It can be null.
                return _DefActionPriceList;
            }
        }

        private DiscountTypeCollection _DiscountTypes = null;
        public DiscountTypeCollection DiscountTypes
        {
            get
            {
                // Built from the business core under the name "DiscountTypes" on first access and
                // kept for the lifetime of the instance.
                if (_DiscountTypes == null)
                    _DiscountTypes = new DiscountTypeCollection(this._BusinessCore, "DiscountTypes");
                return _DiscountTypes;
            }
        }


        private PriceCalculationLevelCollection _PriceCalculationLevels = null;
        public PriceCalculationLevelCollection PriceCalculationLevels
        {
            get
            {
                // Same lazy pattern. The constructor loads it through
                // AppPriceSettsOnPriceCalcLevels only when DISCOUNTWAY is present, and
                // GetPriceCalculationLevel indexes these same objects.
                if (_PriceCalculationLevels == null)
                    _PriceCalculationLevels = new PriceCalculationLevelCollection(this._BusinessCore, "PriceCalculationLevels");
                return _PriceCalculationLevels;
            }
        }

        private PriceAdjustSetting _DefProductPriceAdjustSetting;
        public PriceAdjustSetting DefProductPriceAdjustSetting
        {
            get
            {
                if (_DefProductPriceAdjustSetting != null) return _DefProductPriceAdjustSetting;

                // The key has no "PriceModule." prefix, unlike readBoolDefSetting. An empty or
                // missing value gives a PriceAdjustSetting from its parameterless constructor,
                // cached once per instance.
                string adjust = WebConfigurationManager.AppSettings["ProductPriceAdjust"];
                if (!string.IsNullOrEmpty(adjust))
                    _DefProductPriceAdjustSetting = new PriceAdjustSetting(adjust);
                else
                    _DefProductPriceAdjustSetting = new PriceAdjustSetting();

                return _DefProductPriceAdjustSetting;
            }
        }
        #region ActionPricesSettings
        /// <summary>
        /// Accepts bool, "1"/"0", "true"/"false" in any case, or anything Convert.ToBoolean
        /// handles; any other value gives defValue, never an exception.
        /// </summary>
        private bool asBool(object value, bool defValue)
        {
            if (value == null) return defValue;
            else if (value is bool) return (bool)value;
            else if (value is string)
            {
                string sval = value.ToString();
                // Only exact texts match. " TRUE" with a leading space and "yes" both give
                // defValue.
                if (sval == "1" || sval.ToLower() == "true")
                    return true;
                else if (sval == "0" || sval.ToLower() == "false")
                    return false;
                else
                    return defValue;
            }
            else
            {
                try
                {
                    // Numbers convert as non-zero means true, so 2 gives true and 0 gives false.
                    // Types without a conversion throw, and that is turned into defValue.
                    return Convert.ToBoolean(value);
                }
                catch
                {
                    return defValue;
                }
            }
        }

        private bool? _UseActionDiscountLimitOnActionPrice = null;
        public bool UseActionDiscountLimitOnActionPrice
        {
            get
            {
                if (_UseActionDiscountLimitOnActionPrice != null) return _UseActionDiscountLimitOnActionPrice.Value;
                // All three ACTIONPRICES flags go through asBool with default true. They therefore
                // accept strings and numbers, unlike the bool-only reads elsewhere in the class.
                object val = this._PaymentSetting.FindValue("ACTIONPRICES", "USEACTIONDISCOUNTLIMITONACTIONPRICE");
                _UseActionDiscountLimitOnActionPrice = asBool(val, true);
                return _UseActionDiscountLimitOnActionPrice.Value;
            }
        }


        private bool? _UseActionPriceOnlyForSelectedCurrency = null;
        public bool UseActionPriceOnlyForSelectedCurrency
        {
            get
            {
                if (_UseActionPriceOnlyForSelectedCurrency != null) return _UseActionPriceOnlyForSelectedCurrency.Value;
                object val = this._PaymentSetting.FindValue("ACTIONPRICES", "USEACTIONPRICEONLYFORSELECTEDCURRENCY");
                _UseActionPriceOnlyForSelectedCurrency = asBool(val, true);
                return _UseActionPriceOnlyForSelectedCurrency.Value;
            }
        }


        private bool? _UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount = null;
        public bool UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount
        {
            get
            {
                if (_UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount != null) return _UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount.Value;
                object val = this._PaymentSetting.FindValue("ACTIONPRICES", "USEACTIONPRICERECALCFOROTHERCURRENCYWHENNOACTIONDISCOUNT");
                _UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount = asBool(val, true);
                return _UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount.Value;
            }
        }
        #endregion



        #region INTERNATIONAL
        /// <summary>
        /// Explicitly assigned countries. A null field means the getters derive the value from the
        /// logged-in account.
        /// </summary>
        private Country _TargetCountry = null;
        private Country _InvoiceCountry = null;

        public Country TargetCountry
        {
            get
            {
                // An explicitly assigned target country wins. The fallbacks below are not cached,
                // so they follow changes in the logged-in account's delivery address.
                if (this._TargetCountry != null) return this._TargetCountry;

                // Target country not forced
                if (!_BusinessCore.UserSession.UserAccount.IsAnonymous)
                {
                    if (_BusinessCore.UserSession.UserAccount.Subject != null
                        && _BusinessCore.UserSession.UserAccount.Subject.DeliveryAddress != null)
                    {
                        return _BusinessCore.UserSession.UserAccount.Subject.DeliveryAddress.Country;
                    }
                }

                // Anonymous users and accounts without a delivery address are treated as buying in
                // the default country.
                return _DefaultCountry;
            }
            set
            {
                // Only the VAT country is reset. An InvoiceCountry that was earlier copied from
                // the previous TargetCountry stays cached until InvoiceCountry is set.
                _TargetCountry = value;
                _ActiveVatCountry = null;
                _ActiveVatCountryReason = null;
            }
        }

        public Country InvoiceCountry
        {
            get
            {
                // Once resolved, the invoice country is cached until set again, unlike
                // TargetCountry.
                if (_InvoiceCountry == null)
                {
                    if (!_BusinessCore.UserSession.UserAccount.IsAnonymous)
                    {
                        if (_BusinessCore.UserSession.UserAccount.Subject != null
                            && _BusinessCore.UserSession.UserAccount.Subject.ContactAddress != null)
                        {
                            // The contact address country is only a fallback; a non-empty invoice
                            // address below overwrites it.
                            _InvoiceCountry = _BusinessCore.UserSession.UserAccount.Subject.ContactAddress.Country; // Přepisuje _InvoiceCountry!!!
                        }
                        if (_BusinessCore.UserSession.UserAccount.Subject != null
                            && _BusinessCore.UserSession.UserAccount.Subject.InvoiceAddress != null
                            && !_BusinessCore.UserSession.UserAccount.Subject.InvoiceAddress.AddressIsEmpty())
                        {
                            _InvoiceCountry = _BusinessCore.UserSession.UserAccount.Subject.InvoiceAddress.Country;
                        }
                    }

                    // Without any usable address the invoice country equals the target country,
                    // which can itself be the default country.
                    if (_InvoiceCountry == null)
                        _InvoiceCountry = this.TargetCountry;
                }
                return _InvoiceCountry;
            }
            set
            {
                // Assigning null makes the next read derive the value again from the account's
                // addresses or from TargetCountry.
                _InvoiceCountry = value;
                _ActiveVatCountry = null;
                _ActiveVatCountryReason = null;
            }
        }

        /// <summary>
        /// Fixed values, not read from settings.
        /// </summary>
        public double ReverseChargeLimit
        {
            get { return 100000; }
        }
        public bool ReverseChargeEnabled
        {
            get { return true; }
        }

        private bool? _NoVATOutsideEUEnabled = null;
        public bool NoVATOutsideEUEnabled
        {
            get
            {
                if (!_NoVATOutsideEUEnabled.HasValue)
                {
                    // Read by both the BYEURULES branch of ActiveVatCountry and IsVATFree. A
                    // missing value gives false.
                    object o = this._PaymentSetting.FindValue("INTERNATIONAL", "NO_VAT_OUTSIDE_EU");
                    if (o != null && o is bool)
                        _NoVATOutsideEUEnabled = (bool)o;
                    else
                        _NoVATOutsideEUEnabled = false;

                }
                return _NoVATOutsideEUEnabled.Value;
            }
        }

        private bool? _EUOnlinePaymentWithoutVATDisabled = null;
        public bool EUOnlinePaymentWithoutVATDisabled
        {
            get
            {
                if (!_EUOnlinePaymentWithoutVATDisabled.HasValue)
                {
                    object o = this._PaymentSetting.FindValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_EU");
                    // Both online-payment-without-VAT switches default to true, i.e. disabled,
                    // when not configured.
                    if (o != null && o is bool)
                    {
                        _EUOnlinePaymentWithoutVATDisabled = (bool)o;
                    }
                    else
                        _EUOnlinePaymentWithoutVATDisabled = true;

                }
                return _EUOnlinePaymentWithoutVATDisabled.Value;
            }
        }

        private bool? _LocalOnlinePaymentWithoutVATDisabled = null;
        public bool LocalOnlinePaymentWithoutVATDisabled
        {
            get
            {
                if (!_LocalOnlinePaymentWithoutVATDisabled.HasValue)
                {
                    // Same default as the EU switch: a missing or non-bool value gives true.
                    object o = this._PaymentSetting.FindValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_LOCAL");
                    if (o != null && o is bool)
                    {
                        _LocalOnlinePaymentWithoutVATDisabled = (bool)o;
                    }
                    else
                        _LocalOnlinePaymentWithoutVATDisabled = true;

                }
                return _LocalOnlinePaymentWithoutVATDisabled.Value;
            }
        }


        #endregion INTERNATIONAL

        /// <summary>
        /// Built once per instance. Levels added to PriceCalculationLevels later are not reflected
        /// here.
        /// </summary>
        private Dictionary<EnumCalculationLevel, PriceCalculationLevel> _CalculationLevelsTable = null;
        public PriceCalculationLevel GetPriceCalculationLevel(EnumCalculationLevel CalculationLevel)
        {
            // The table is built once from the levels collection; a duplicate level ID throws on
            // Add, and asking for an absent level throws KeyNotFoundException.
            if (this._CalculationLevelsTable == null)
            {
                _CalculationLevelsTable = new Dictionary<EnumCalculationLevel, PriceCalculationLevel>();
                for (int i = 0; i < this.PriceCalculationLevels.Count; i++)
                {
                    // IDPriceCalculationLevel is cast directly to the enum, so a level is found
                    // under the enum member with the same number.
                    _CalculationLevelsTable.Add((EnumCalculationLevel)this.PriceCalculationLevels[i].IDPriceCalculationLevel, this.PriceCalculationLevels[i]);
                }
            }
            return _CalculationLevelsTable[CalculationLevel];
        }

        private List<DiscountRestriction> _volumeDiscountRestrictions;
        public List<DiscountRestriction> VolumeDiscountRestrictions
        {
            // This is null when the VOLUMEDISCOUNT/RESTRICTIONS subsection is missing or was
            // returned as null. It is a possibly empty list when the subsection was read.
            get { return _volumeDiscountRestrictions; }
            set { _volumeDiscountRestrictions = value; }
        }

        private void ReadVolumeDiscountRestrictions(GlobalSettSubSection subsection)
        {
            List<DiscountRestriction> restrictions = new List<DiscountRestriction>();

            // Values that DiscountRestriction.Create rejects with null are dropped; an empty
            // subsection yields an empty list, not null.
            for (int i = 0; i < subsection.Values.Count; i++)
            {
                GlobalSettValue value = subsection.Values[i];
                DiscountRestriction restriction = DiscountRestriction.Create(value);
                if (restriction != null) restrictions.Add(restriction);
            }

            VolumeDiscountRestrictions = restrictions;
        }

        #region FinalOrderRounding

        private CalcPrice.EnumRounding? _FinalOrderRoundingSelection = null;
        public CalcPrice.EnumRounding FinalOrderRoundingSelection
        {
            get
            {
                if (!this._FinalOrderRoundingSelection.HasValue)
                {
                    // Order of lookup: BASIC/FINALORDERROUNDING, then appSetting
                    // PriceModule.FinalOrderRoundingBy, then PRODUCTROUNDING. An unknown stored
                    // string falls back to the web.config value; for example, stored "X" with
                    // web.config "order" gives ORDERROUNDING.
                    this._FinalOrderRoundingSelection = this.getFinalOrderRounding();
                }
                return this._FinalOrderRoundingSelection.Value;
            }
        }
        private CalcPrice.EnumRounding getFinalOrderRounding()
        {
            CalcPrice.EnumRounding defValue = this.getDefFinalOrderRoundingItemType();
            object o = this._PaymentSetting.FindValue("BASIC", "FINALORDERROUNDING");
            // A non-string value is matched by its ToString text, so a stored number such as 1
            // does not match any case and gives the default.
            if (o != null)
                return strToEnumRounding(o.ToString(), defValue);
            else
                return defValue;
        }
        /// <summary>
        /// Čteme z Web.config
        /// </summary>
        /// <returns></returns>
        private CalcPrice.EnumRounding getDefFinalOrderRoundingItemType()
        {
            string val = WebConfigurationManager.AppSettings["PriceModule.FinalOrderRoundingBy"];
            if (!string.IsNullOrEmpty(val))
            {
                // An unrecognised web.config text also ends as PRODUCTROUNDING.
                return strToEnumRounding(val, CalcPrice.EnumRounding.PRODUCTROUNDING);
            }
            else
                return CalcPrice.EnumRounding.PRODUCTROUNDING;
        }

        private static CalcPrice.EnumRounding strToEnumRounding(string value, CalcPrice.EnumRounding defValue)
        {
            if (value == null) return defValue;
            // Short and long forms are both accepted, case-insensitively, e.g. "order" and
            // "ORDERROUNDING" give the same value.
            switch (value.ToUpper())
            {
                case "ORDER":
                case "ORDERROUNDING":
                    // NOTROUNDING is the only value without a short form.
                    return CalcPrice.EnumRounding.ORDERROUNDING;
                case "NOTROUNDING":
                    return CalcPrice.EnumRounding.NOTROUNDING;
                case "PRODUCT":
                case "PRODUCTROUNDING":
                    return CalcPrice.EnumRounding.PRODUCTROUNDING;
                case "FINALORDER":
                case "FINALORDERROUNDING":
                    return CalcPrice.EnumRounding.FINALORDERROUNDING;
                default:
                    return defValue;
            }
        }


        #endregion FinalOrderRounding

        private bool? _UseZeroVatRatesForVATFreeOrders = null;

        private const bool _defUseZeroVatRatesForVATFreeOrders = false;

        public bool UseZeroVatRatesForVATFreeOrders
        {
            get
            {
                if (_UseZeroVatRatesForVATFreeOrders != null) return _UseZeroVatRatesForVATFreeOrders.Value;

                // A stored bool wins. Otherwise appSetting
                // PriceModule.UseZeroVatRatesForVATFreeOrders decides, and without it the value is
                // false. The result is cached for the instance.
                object o = this._PaymentSetting.FindValue("INTERNATIONAL", "ZERO_VATRATES_ON_VATFREE");
                if (o != null && o is bool)
                    _UseZeroVatRatesForVATFreeOrders = (bool)o;
                else
                    _UseZeroVatRatesForVATFreeOrders = readBoolDefSetting("UseZeroVatRatesForVATFreeOrders", _defUseZeroVatRatesForVATFreeOrders);

                return _UseZeroVatRatesForVATFreeOrders.Value;
            }
        }
        /// <summary>
        /// A plain flag set from outside through IsVATFreeOrder. IsVATFree computes its answer
        /// without reading or writing it.
        /// </summary>
        private bool _IsVATFreeOrder = false;
        /// <summary>
        /// Returns true when the order is to be sold without VAT; vatInfo always gets the reason.
        /// Reads ActiveVatCountry, so the VAT country is resolved as a side effect.
        /// </summary>
        public bool IsVATFree(ICartContentAnalyzer cart, out string vatInfo)
        {
            vatInfo = string.Empty;
            // A non-tax-payer never sells VAT-free, whatever the mode or the cart.
            if (!IAmTaxPayer)
            {
                vatInfo = "I AM NOT A TAX PAYER";
                return false;
            }

            if (IsInternationalSale)
            {
                // The fixed international modes decide at once without looking at the cart.
                if (InternationalVATMode == EnumInternationalVATMode.BYDEFAULTCOUNTRY || InternationalVATMode == EnumInternationalVATMode.BYTARGETCOUNTRY)
                {
                    vatInfo = "International Sale in mode ALWAYS WITH VAT";
                    return false;
                }
                else if (InternationalVATMode == EnumInternationalVATMode.WITHOUTVAT)
                {
                    vatInfo = "International Sale in mode ALWAYS WITHOUT VAT";
                    return true;
                }
                else if ((!InvoiceCountry.IsEUMember || !DefaultCountry.IsEUMember)
                    && NoVATOutsideEUEnabled)
                {
                    if (!InvoiceCountry.UseCountryVAT)
                    {
                        vatInfo = "International Sale outside EU";
                        return true;
                    }
                    else
                        vatInfo = "International Sale outside EU but country has setting UseCountryVAT";
                }
                // The EU exemption needs both the shop and the resolved VAT country inside the EU.
                if (DefaultCountry.IsEUMember && ActiveVatCountry.IsEUMember) // Výchozí země je v EU, použita bude také!!!
                {
                    // NoVATToRegisteredForVATInEU => jen když je definována VAT země jako "EU"

                    // REVCHARGE (režim RI) klasicky pro všechny (nejen registrační země podle VIES)
                    if (cart.IsInternationalSaleWithVATRequired())
                    {
                        vatInfo = "In order is goods with InternationalSale setting EU_WITHOUTVAT_DISABLED";
                        return false;
                    }

                    // The verified flag comes from IsCustomerVerifiedTaxPayer, which callers set;
                    // no VIES check happens here.
                    if (NoVATToRegisteredForVATInEU && this._IsCustomerVerifiedTaxPayer)
                    {
                        vatInfo = "EU sale to verified tax payer";
                        return true;
                    }
                }
            }
            else
                vatInfo = "Not international sale, Target country: " + TargetCountry.TextCode + ", Invoice country: " + InvoiceCountry.TextCode + ", Default country: " + DefaultCountry.TextCode;

            // O verifikaci plátce a kontaktní zemi jste již rozhodovali všude předtím
            if (NoVATToRegisteredForVATInEU && this._IsCustomerVerifiedTaxPayer && cart.IsReverseCharge)
            {
                vatInfo = "Customer is verified tax payer and order is in REVERSE CHARGE mode";
                return true;
            }
            return false; // false=with VAT
        }

        public bool IsCustomerVerifiedTaxPayer
        {
            get
            {
                return this._IsCustomerVerifiedTaxPayer;
            }
            set
            {
                // Changing this flag does not clear the cached ActiveVatCountry, which does not
                // depend on it. Only IsVATFree reads it.
                if (this._IsCustomerVerifiedTaxPayer != value)
                {
                    this._IsCustomerVerifiedTaxPayer = value;
                }
            }
        }
        private bool _IsCustomerVerifiedTaxPayer = false;

        public bool IsVATFreeOrder
        {
            get { return _IsVATFreeOrder; }
            set { _IsVATFreeOrder = value; }
        }
        private bool? _FreeShippingForProductForPoints = null;


        public bool FreeShippingForProductForPoints
        {
            get
            {
                if (_FreeShippingForProductForPoints != null) return _FreeShippingForProductForPoints.Value;

                _FreeShippingForProductForPoints = getFreeShippingForProductForPoints();
                return _FreeShippingForProductForPoints.Value;
            }
        }

        private bool getFreeShippingForProductForPoints()
        {
            try
            {
                // LoyaltySetting is built on the first read only. The cached result includes the
                // true that a failure produces.
                LoyaltySetting setting = new LoyaltySetting(this._BusinessCore);
                return setting.FreeDeliveryOnProductForPoints;
            }
            catch
            {
                // Any failure reading loyalty settings is treated as free delivery enabled.
                return true;
            }
        }




        private bool? _UnPackingExtraPayOnlyForOverstoreOrder = null;


        public bool UnPackingExtraPayOnlyForOverstoreOrder
        {
            get
            {
                if (_UnPackingExtraPayOnlyForOverstoreOrder == null) _UnPackingExtraPayOnlyForOverstoreOrder = getUnPackingExtraPayOnlyForOverstoreOrder();
                return _UnPackingExtraPayOnlyForOverstoreOrder.Value;
            }
        }


        private bool getUnPackingExtraPayOnlyForOverstoreOrder()
        {
            // Read only from appSetting PriceModule.UnPackingExtraPayOnlyForOverstoreOrder, not
            // from PRICESETTINGS, with default false.
            bool setting = readBoolDefSetting("UnPackingExtraPayOnlyForOverstoreOrder", false);
            return setting;
        }


        private bool? _RecalcPriceWithoutVatInCart = null;


        public bool RecalcPriceWithoutVatInCart
        {
            get
            {
                if (_RecalcPriceWithoutVatInCart == null)
                {
                    _RecalcPriceWithoutVatInCart = getRecalcPriceWithoutVatInCart();
                }
                return _RecalcPriceWithoutVatInCart.Value;
            }
        }

        private bool getRecalcPriceWithoutVatInCart()
        {
            // This and both RecalcPriceWithVatInCart flags come only from PriceModule.*
            // appSettings, each with default false, and are cached per instance.
            bool setting = readBoolDefSetting("RecalcPriceWithoutVatInCart", false);
            return setting;

        }

        private bool? _RecalcPriceWithVatInCartForFirms = null;

        public bool RecalcPriceWithVatInCartForFirms
        {
            get
            {
                if (_RecalcPriceWithVatInCartForFirms == null)
                {
                    _RecalcPriceWithVatInCartForFirms = getRecalcPriceWithVatInCartForFirms();
                }
                return _RecalcPriceWithVatInCartForFirms.Value;
            }
        }

        private bool? _RecalcPriceWithVatInCartForAll = null;

        public bool RecalcPriceWithVatInCartForAll
        {
            get
            {
                if (_RecalcPriceWithVatInCartForAll == null)
                {
                    _RecalcPriceWithVatInCartForAll = getRecalcPriceWithVatInCartForAll();
                }
                return _RecalcPriceWithVatInCartForAll.Value;
            }
        }

        private bool getRecalcPriceWithVatInCartForFirms()
        {
            bool setting = readBoolDefSetting("RecalcPriceWithVatInCartForFirms", false);
            return setting;

        }
        private bool getRecalcPriceWithVatInCartForAll()
        {
            bool setting = readBoolDefSetting("RecalcPriceWithVatInCartForAll", false);
            return setting;

        }

        private bool _IsCustomerFirm = false;
        public bool IsCustomerFirm
        {
            get
            {
                // True when forced by the setter, or when a logged-in account is a dealer or a
                // firm with company ID; anonymous users are never firms unless forced.
                return _IsCustomerFirm || (!_BusinessCore.UserSession.UserAccount.IsAnonymous && (_BusinessCore.UserSession.UserAccount.IsDealer || this._BusinessCore.UserSession.UserAccount.IsFirmWithCompanyID()));
            }
            set
            {
                // Setting false only removes a forced true. A dealer or firm account with a
                // company ID still reads as a firm.
                _IsCustomerFirm = value;
            }
        }

        #region Müžes struktury
        // global cache for priceContext, dictionary of priceContexts
        static ConcurrentDictionary<string, int> _priceContexts = new ConcurrentDictionary<string, int>();

        #endregion Müžes struktury

        #region Price construction


        public PriceModule(BusinessCore inBusinessCore)
        {
            // The order matters. The settings and currencies come first, then the default country,
            // then the price lists that form the price-context key, then the currency, the
            // discount settings for calculation levels, EXTRAPAY and the volume restrictions.
            _BusinessCore = inBusinessCore;
            // PRICESETTINGS backs nearly every lazily read property of this class, so it is
            // fetched before anything else.
            _PaymentSetting = inBusinessCore.GetGlobalSettSection("PRICESETTINGS");
            _Currencies = inBusinessCore.GetCurrencies();
            CountryCollection Countries = inBusinessCore.GetCountries();
            GlobalSettSubSection BasicSettSubSection = null;
            if (this.PaymentSetting != null)
            {
                BasicSettSubSection = this.PaymentSetting.FindSubSection("BASIC");
            }

            // Default country must be set before any VAT property is read.
            this.SetupDefaultCountry();

            // 2 defined price list
            // - DefBuyingPriceList
            // - DefRecPriceList

            _IDDefaultPriceList = 1;
            _IDPriceContext = 1;

            ISObjectBase ActiveProfile = _BusinessCore.ActiveProfile;
            object objDefaultPriceListID = null;
            if (ActiveProfile != null)
            {
                // Reading the profile once here means later profile changes do not affect the
                // chosen default price list.
                objDefaultPriceListID = _BusinessCore.ActiveProfile.GetValue("DefaultPriceListID");

                // If _BusinessCore.ActiveProfile is null, DefaultPriceListID will be not initialized and default value will be setted
            }
            // Cast assumes the profile stores an int; values of 0 or less fall back to price list
            // 1.
            if (objDefaultPriceListID != null)
                _IDDefaultPriceList = (int)objDefaultPriceListID;
            if (!(this.IDDefaultPriceList > 0))
                this._IDDefaultPriceList = 1;

            // The as-cast gives null for a missing or differently typed value, and that triggers
            // the external-ID lookup below.
            if (ActiveProfile != null)
                _DefBuyingPriceList = _BusinessCore.ActiveProfile.GetValue("DefBuyingPriceList") as PriceList;
            if (_DefBuyingPriceList == null) //kódové řešení PRICER
                _DefBuyingPriceList = _BusinessCore.GetPriceListByExternalID("PRICELIST_DEFAULTBUYING");
            if (ActiveProfile != null)
                _DefRecPriceList = _BusinessCore.ActiveProfile.GetValue("DefRecPriceList") as PriceList;
            if (_DefRecPriceList == null) // kódové řešení PRICER
                _DefRecPriceList = _BusinessCore.GetPriceListByExternalID("PRICELIST_DEFAULTREC");

            // Runs after the default, buying and recommended price lists are known because they
            // form the cache key.
            this._IDPriceContext = this.getIDPriceContext();
            if (!(this.IDPriceContext > 0))
                this._IDPriceContext = 1;

            // The action price list comes only from external ID PRICELIST_DEFAULTACTION. It is
            // looked up after the price context, which does not use it.
            if (_DefActionPriceList == null) // kódové řešení PRICER
                _DefActionPriceList = _BusinessCore.GetPriceListByExternalID("PRICELIST_DEFAULTACTION");

            // Same selection rule as RefreshCurrencies: the marked default, otherwise the first
            // currency.
            _DefaultCurrency = _Currencies.GetDefaultCurrency();

            if (_DefaultCurrency == null)
                _DefaultCurrency = _Currencies[0];

            // The BASIC subsection may be null when PRICESETTINGS is missing; the callers do not
            // check for it.
            this.AppPriceSettsOnPriceCalcLevels(BasicSettSubSection);
            this.ReadSpDiscountWay(BasicSettSubSection);

            // Extra pay
            _ExtraPay = _BusinessCore.GetGlobalSettSection("EXTRAPAY");

            try
            {
                // A missing subsection can show up as null or as EdbItmNotExists. Either way
                // VolumeDiscountRestrictions stays null.
                GlobalSettSubSection restrictionsSubsection = _BusinessCore.GetGlobalSettSubSection("VOLUMEDISCOUNT", "RESTRICTIONS");
                if (restrictionsSubsection != null) ReadVolumeDiscountRestrictions(restrictionsSubsection);
            }
            catch (EdbItmNotExists)
            {
                // A missing restrictions subsection leaves restrictions as null, distinct from an
                // empty list.
                VolumeDiscountRestrictions = null;
            }
        }
        private int getIDPriceContext()
        {
            string priceStructCacheKey = _IDDefaultPriceList.ToString() + "."
                                            + "0";
            int priceContext = 0;
            if (_DefBuyingPriceList != null) priceStructCacheKey += "." + _DefBuyingPriceList.IDPriceList.ToString(); else priceStructCacheKey += ".0";
            if (_DefRecPriceList != null) priceStructCacheKey += "." + _DefRecPriceList.IDPriceList.ToString(); else priceStructCacheKey += ".0";

            // A hit skips the database. The dictionary is static, so every PriceModule in the
            // process with the same price lists shares one lookup.
            if (_priceContexts.ContainsKey(priceStructCacheKey))
            {
                priceContext = _priceContexts[priceStructCacheKey];
                return priceContext;
            }
            // Get PriceStructure from database
            else
            {
                System.Data.SqlClient.SqlParameter[] Params = new System.Data.SqlClient.SqlParameter[4];
                Params[0] = new System.Data.SqlClient.SqlParameter("@intIDDefaultPriceList", _IDDefaultPriceList);
                Params[1] = new System.Data.SqlClient.SqlParameter("@intIDActionPriceList", System.DBNull.Value);
                if (_DefBuyingPriceList != null) Params[2] = new System.Data.SqlClient.SqlParameter("@intIDDefBuyingPriceList", _DefBuyingPriceList.IDPriceList); else Params[2] = new System.Data.SqlClient.SqlParameter("@intIDDefBuyingPriceList", System.DBNull.Value);
                if (_DefRecPriceList != null) Params[3] = new System.Data.SqlClient.SqlParameter("@intIDDefRecPriceList", _DefRecPriceList.IDPriceList); else Params[3] = new System.Data.SqlClient.SqlParameter("@intIDDefRecPriceList", System.DBNull.Value);

                // The stored procedure spGetPriceContext receives the four list IDs and returns
                // the context ID as a scalar.
                object resultValue = _BusinessCore.DBEngineMod.ExecuteScalar("PriceModule.getIDPriceContext", System.Data.CommandType.StoredProcedure, "spGetPriceContext", Params);
                // A non-int result leaves context 0, which is cached too, and the constructor then
                // uses 1.
                if (resultValue != null && resultValue is int) priceContext = (int)resultValue;

                // metodu eliminuje race condition, klíč se nepřepíše
                _priceContexts.GetOrAdd(priceStructCacheKey, priceContext);
                // If two threads miss at the same time, both query the database and only the first
                // value is kept. This thread still returns its own result, not the stored one.
                return priceContext;
            }

        }
        private void SetupDefaultCountry()
        {
            GlobalSettValue ValDefCode = _BusinessCore.GetGlobalSettingValue("PRICESETTINGS", "BASIC", "DEFAULTCOUNTRY");
            // The country from the request's business core wins; the stored setting, or its
            // default value when empty, is used only when that is null, and "CZ" is the last
            // fallback.
            _DefaultCountry = _BusinessCore.DefaultCountry; // používá se bContext.DefaultCountry z URL http://host/cs-cz/ - systém ho posléze zavolá bContext.PriceModule.RefreshVatCountry(false)
            if (_DefaultCountry == null)
                _DefaultCountry = _BusinessCore.GetCountryByExternalID(((ValDefCode.GetSettValue().ToString() == string.Empty) ? (ValDefCode.DefaultValue.ToString()) : (ValDefCode.GetSettValue().ToString())));
            if (_DefaultCountry == null) // any if not found
                _DefaultCountry = _BusinessCore.GetCountryByExternalID("CZ");
        }

        /// <summary>
        /// Pass true after the business core's default country has changed; the active VAT country
        /// is always reset.
        /// </summary>
        public void RefreshVatCountry(bool refreshDefaultCountry)
        {
            // VAT se mění podle výchozí země a podle nastavení
            if (refreshDefaultCountry)
            {
                // Nulling the field first lets SetupDefaultCountry rebuild it from the business
                // core. InternationalVATMode and IAmTaxPayer keep their cached values.
                _DefaultCountry = null;
                this.SetupDefaultCountry();

            }
            _ActiveVatCountry = null;
            _ActiveVatCountryReason = null;
        }
        /// <summary>
        /// Caches for the VAT settings. _InternationalVATMode is cleared by VATEURulesDisabled, and
        /// _ActiveVatCountryReason by each VAT-country reset. The others are read once and kept.
        /// </summary>
        private EnumInternationalVATMode? _InternationalVATMode;
        private EnumTaxPayerVerificationLevel? _TaxPayerVerificationLevel;
        private bool? _IAmTaxPayer;
        private bool? _NoVATToRegisteredForVATInEU;
        private bool? _CountryByIPRequired;
        private string _ActiveVatCountryReason = null;
        #endregion Price construction
    }
}
