/*
 * Models one shop payment method as a persisted business object. Scalar settings live in a
 * PaymentMethodAttributes record, while related objects (VAT rate, currency, parent payment,
 * language texts) and child collections are loaded on first access and cached in fields. A method
 * may point to a parent, and PaymentIdent, PaymentOriginalID and the payment-attribute dictionary
 * walk up that chain. Payment, merchant and forced name/value attributes are merged into one
 * case-insensitive dictionary, which drives the currency, domain and country filters. Saving runs
 * through SaveAttrs and GetPropertiesState: the language record is saved first so that a new
 * method can take its key, then the base attributes, then the child collections.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders;
using System.Linq;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Business object for one payment method; depending on the constructor, the base class loads
    /// an existing record by key, finds or inserts one by external ID, wraps preloaded object data,
    /// or starts a new record.
    /// </summary>
    public class PaymentMethod : ISObjectBase
    {
        public PaymentMethod()
        {
            // Always throws, so every instance must come from one of the constructors that take a
            // BusinessCore.
            throw new NotImplementedException("Nespravne uziti, tento konstruktor se nesmi volat");
        }

        public PaymentMethod(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        { }

        public PaymentMethod(BusinessCore inBusinessCore, String inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.PAYMENTMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            // When the lookup by external ID leaves the object in the INSERTED state, a fresh
            // LanguageDependant is created so that SaveAttrs can save it and copy its new key into
            // IDLanguageDependant.
            if (_SaveState == EnumSaveState.INSERTED)
                _LanguageDependant = new LanguageDependant(inBusinessCore);
        }

        public PaymentMethod(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        { }

        public PaymentMethod(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PAYMENTMETHOD, inBusinessCore)
        {
            // A brand-new method gets its own LanguageDependant at once; SaveAttrs saves it before
            // the base attributes and, because the state is INSERTED, copies its key into the
            // attribute record.
            _LanguageDependant = new LanguageDependant(inBusinessCore);
        }

        public PaymentMethod(BusinessCore core, ObjectAttributes attrs)
            : base(core, attrs) 
        {}


        #region Vlastnosti


        /// <summary>
        /// Cached related object; it stays null until the VATRate property first resolves it from
        /// IDVATRate.
        /// </summary>
        private VATRate _VATRate;

        private LanguageDependant _LanguageDependant;

        private Currency _Currency;

        /// <summary>
        /// Child collections start null and are created on first property read; SaveAttrs saves the
        /// combos, merchant and payment collections only when they have been created.
        /// </summary>
        private PaymentDeliveryComboCollection _PaymentDeliveryCombos;
        private PaymentMethodForcedAttrsCollection _PaymentMethodForcedAttrs;
        private PaymentMethodMerchantAttrsCollection _PaymentMethodMerchantAttrs;
        private PaymentMethodPaymentAttrsCollection _PaymentMethodPaymentAttrs;

        /// <summary>
        /// Static, so it is shared by all instances: GetPrimaryKeyLabelLower fills it once from the
        /// base class and returns the cached value from then on.
        /// </summary>
        private static string _primaryKeyLabelLower;
    
        /// <summary>
        /// Holds the scalar column values; getters read it after calling CheckAttributes with their
        /// property name, and setters store the result of SetAttrribute, which receives the current
        /// field by ref.
        /// </summary>
        private Quaretix.InShop.MicroCore.Orders.PaymentMethodAttributes _Attributes = new
            Quaretix.InShop.MicroCore.Orders.PaymentMethodAttributes();

        #endregion //Private Data



        #region Public


        public int IDPaymentMethod
        {
            get { return _Attributes.IDPaymentMethod; }
        }

        [ExchangeAttrs(true)]
        public bool UsageEnabled
        {
            get {
                CheckAttributes("UsageEnabled");
                return _Attributes.UsageEnabled; 
            }
            // The value returned by SetAttrribute is stored back into the same field that was
            // passed by ref; every setter below follows this pattern.
            set { _Attributes.UsageEnabled = SetAttrribute(ref _Attributes.UsageEnabled, value); }
        }

        [ExchangeAttrs(true)]
        public double PaymentPrice
        {
            get
            {
                CheckAttributes("PaymentPrice");
                return _Attributes.PaymentPrice; 
            }
            set { _Attributes.PaymentPrice = SetAttrribute(ref _Attributes.PaymentPrice, value); }
        }

        [ExchangeAttrs(true)]
        public double MaxPrice
        {
            get {
                CheckAttributes("MaxPrice");
                return _Attributes.MaxPrice; 
            }
            set { _Attributes.MaxPrice = SetAttrribute(ref _Attributes.MaxPrice, value); }
        }

        [ExchangeAttrs(true)]
        public short PaymentType
        {
            get { 
                CheckAttributes("PaymentType");
                return _Attributes.PaymentType; }
            set { _Attributes.PaymentType = SetAttrribute(ref _Attributes.PaymentType, value); }
        }

        [ExchangeAttrs(true)]
        public int Ordering
        {
            get {
                CheckAttributes("Ordering");
                return _Attributes.Ordering; 
            }
            set { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value); }
        }

        /// <summary>
        /// Builds the customer-facing payment price. It looks up the active VAT country's rate for
        /// IDVATRate, starts from both stored prices in the default currency, converts them to the
        /// active currency, recomputes them for that rate, and rounds with the module's round type
        /// and the calculation level whose key is 13.
        /// </summary>
        private Modules.PriceModule.CalcPrice CalcPaymentPrice()
        {
            CountryVATRate vatRate = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(IDVATRate); ;
            // No rate matches IDVATRate in the active VAT country, so a new CountryVATRate for
            // that country is used instead of failing.
            if (vatRate == null)
                vatRate = new CountryVATRate(_BusinessCore, _BusinessCore.PriceModule.ActiveVatCountry);

            Modules.PriceModule.CalcPrice paymentPrice =
                new Modules.PriceModule.CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, vatRate);
            // Both the net and the gross values are taken from the stored fields before
            // conversion; CalculatePricesForVat then derives the pair for vatRate in the active
            // currency.
            paymentPrice.Value = PaymentPrice;
            paymentPrice.ValueWithVat = PaymentPriceWithVat;
            paymentPrice.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
            paymentPrice.CalculatePricesForVat(vatRate);
            Quaretix.InShop.BusinessLayer.PriceCalculationLevel oPriceCalculationLevel = (PriceCalculationLevel)_BusinessCore.PriceModule.PriceCalculationLevels.FindByPrimaryKey(13);
            paymentPrice.RoundPrice(_BusinessCore.PriceModule.RoundType, oPriceCalculationLevel);

            return paymentPrice;
        }

        /// <summary>
        /// Cache for RealPaymentPrice; null means not yet computed.
        /// </summary>
        private Modules.PriceModule.CalcPrice paymentPrice = null;

        public Modules.PriceModule.CalcPrice RealPaymentPrice
        {
            get
            {
                // Computed on the first read and reused afterwards; later changes to PaymentPrice,
                // PaymentPriceWithVat or the active currency don't refresh the value cached on
                // this instance.
                if(paymentPrice==null)
                    paymentPrice = CalcPaymentPrice();
                return paymentPrice;
            }
        }

        [ExchangeAttrs(true)]
        public double PaymentPriceWithVat
        {
            get
            {
                CheckAttributes("PaymentPriceWithVAt");
                return _Attributes.PaymentPriceWithVat;
            }
            set { _Attributes.PaymentPriceWithVat = SetAttrribute(ref _Attributes.PaymentPriceWithVat, value); }
        }

        [ExchangeAttrs(true)]
        public double PaymentDiscount
        {
            get
            {
                CheckAttributes("PaymentDiscount");
                return _Attributes.PaymentDiscount;
            }
            set { _Attributes.PaymentDiscount = SetAttrribute(ref _Attributes.PaymentDiscount, value); }
        }

        [ExchangeAttrs(true)]
        public double MinPrice
        {
            get { 
                CheckAttributes("MinPrice");
                return _Attributes.MinPrice; 
            }
            set { _Attributes.MinPrice = SetAttrribute(ref _Attributes.MinPrice, value); }
        }

        [ExchangeAttrs(true)]
        public bool MinMaxPriceWithVat
        {
            get {
                CheckAttributes("MinMaxPriceWithVat");
                return _Attributes.MinMaxPriceWithVat; 
            }
            set { _Attributes.MinMaxPriceWithVat = SetAttrribute(ref _Attributes.MinMaxPriceWithVat, value); }
        }

        [ExchangeAttrs(true)]
        public short AccountType
        {
            get { 
                CheckAttributes("AccountType"); 
                                return _Attributes.AccountType; 
            }
            set { _Attributes.AccountType = SetAttrribute(ref _Attributes.AccountType, value); }
        }

        /// <summary>
        /// AccountType is used as a bit mask: the method is enabled when every bit of type is set
        /// in it, and an AccountType of 0 enables all types. For example, with AccountType 6, type
        /// 2 gives 2 &amp; 6 = 2 and passes, while type 1 gives 0 and fails.
        /// </summary>
        public bool IsEnabledForAccountType(EnumAccountType type)
        {
            return (((short)type & AccountType) == (short)type) || AccountType == 0;
        }

        /// <summary>
        /// Treats MinPrice as a gross amount in the default currency and converts it to the active
        /// currency. Only ValueWithVat is set and returned, and the VAT rate is a new
        /// CountryVATRate for the active VAT country.
        /// </summary>
        public double GetMinPriceForActiveCurrency()
        {
            Modules.PriceModule.CalcPrice price = new Modules.PriceModule.CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, 
                new CountryVATRate(_BusinessCore, _BusinessCore.PriceModule.ActiveVatCountry));
            price.ValueWithVat = MinPrice;
            price.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
            return price.ValueWithVat;
        }

        public int IDLanguageDependant
        {
            get {
                CheckAttributes("IDLanguageDependant");
                return _Attributes.IDLanguageDependant; 
            }
        }

        public int IDCurrency
        {
            get {
                CheckAttributes("IDCurrency");
                return _Attributes.IDCurrency; 
            }
        }

        public int IDParentPayment
        {
            get
            {
                CheckAttributes("IDParentPayment");
                return _Attributes.IDParentPayment;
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

        [ExchangeAttrs(true)]
        public VATRate VATRate
        {
            // Resolves the related VAT rate lazily from IDVATRate through GetPropertyValue and
            // keeps the result in _VATRate.
            get { return _VATRate = GetPropertyValue("VATRate", _VATRate, IDVATRate); }
            set
            {
                // Assigning null stores int.MinValue as the key, which this class elsewhere treats
                // as no reference (see IDParentPayment checks).
                _VATRate = SetProperty(_VATRate, value, ref _Attributes.IDVATRate, value != null ? value.IDVATRate : int.MinValue);             
            }
        }

        public string PaymentOriginalID
        {
            get
            {
                // A method without a parent returns its own UniqueID; otherwise the call recurses
                // up the parent chain, so every descendant reports the root's UniqueID.
                if ( IDParentPayment == int.MinValue) {
                    return UniqueID;
                }
                else
                {
                    return ParentPayment.PaymentOriginalID;
                } 
            }
        }

        public LanguageDependant LanguageDependant
        {
            get { return _LanguageDependant = GetPropertyValue("LanguageDependant", _LanguageDependant, IDLanguageDependant); }
        }

        [ExchangeAttrs(true)]
        public Currency Currency
        {
            get
            {
                return _Currency = GetPropertyValue("Currency", _Currency, IDCurrency);
            }
            set
            {
                _Currency = SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : int.MinValue);
            }
        }

        [ExchangeAttrs(true)]
        public PaymentMethod ParentPayment
        {
            // Loaded from IDParentPayment on first read; the setter writes the parent's
            // IDPaymentMethod, or int.MinValue for null, into the attribute record.
            get { return _ParentPayment = GetPropertyValue("ParentPayment", _ParentPayment, IDParentPayment); }
            set { 
                _ParentPayment =
                    SetProperty(_ParentPayment, value, ref _Attributes.IDParentPayment, value != null ? value.IDPaymentMethod : int.MinValue); 
            }
        }

        private PaymentMethod _ParentPayment = null;

        //ukladat PaymentDeliveryCombos jen v pripade, ze to nastavim primo
        private bool _SaveCombo = false;

        /// <summary>
        /// Set to true to include PaymentDeliveryCombos in GetPropertiesState and SaveAttrs;
        /// SaveAttrs resets it to false after saving. AddDeliveryMethod and RemoveDeliveryMethod
        /// don't set it, so callers must set it for their changes to be persisted.
        /// </summary>
        public bool SaveCombo
        {
            get { return _SaveCombo; }
            set { _SaveCombo = value; }
        }

        [ExchangeAttrs(true, "PaymentMethod")]
        public PaymentDeliveryComboCollection PaymentDeliveryCombos
        {
            get
            {
                // The payment-specific collection subclass is created with this method as its
                // owner.
                if (_PaymentDeliveryCombos == null)
                    _PaymentDeliveryCombos = new PaymentDeliveryComboCollectionForPayment(_BusinessCore, "PaymentDeliveries", this);
                return _PaymentDeliveryCombos;
            }
        }

        [ExchangeAttrs(true, "PaymentMethod")]
        public PaymentMethodForcedAttrsCollection PaymentMethodForcedAttrs
        {
            get
            {
                if (_PaymentMethodForcedAttrs == null)
                    _PaymentMethodForcedAttrs = new PaymentMethodForcedAttrsCollection(_BusinessCore, "PaymentMethodForcedAttrs", this);
                return _PaymentMethodForcedAttrs;
            }
        }

        [ExchangeAttrs(true, "PaymentMethod")]
        public PaymentMethodMerchantAttrsCollection PaymentMethodMerchantAttrs
        {
            get
            {
                if (_PaymentMethodMerchantAttrs == null)
                    _PaymentMethodMerchantAttrs = new PaymentMethodMerchantAttrsCollection(_BusinessCore, "PaymentMethodMerchantAttrs", this);
                return _PaymentMethodMerchantAttrs;
            }
        }


        [ExchangeAttrs(true, "PaymentMethod")]
        public PaymentMethodPaymentAttrsCollection PaymentMethodPaymentAttrs
        {
            get
            {
                if (_PaymentMethodPaymentAttrs == null)
                    _PaymentMethodPaymentAttrs = new PaymentMethodPaymentAttrsCollection(_BusinessCore, "PaymentMethodPaymentAttrss", this);
                return _PaymentMethodPaymentAttrs;
            }
        }



        /// <summary>
        /// Gives the base class access to the same attribute record the properties read and write.
        /// </summary>
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }


        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }


        /// <summary>
        /// Saves in a fixed order: first the language record, so that an inserted method can copy
        /// the new IDLanguageDependant; then the base attributes; then the delivery combos, only
        /// when SaveCombo is set; and finally the merchant and payment attribute collections, if
        /// they were created.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_LanguageDependant != null)
            {
                _LanguageDependant.Save(CheckVersion);

                if (_SaveState == EnumSaveState.INSERTED) //New IDLanguageDependant for new PaymentMethod
                    _Attributes.IDLanguageDependant = _LanguageDependant.IDLanguageDependant;
            }

            // This must follow the language save, since for an inserted record it is only there
            // that IDLanguageDependant receives its key.
            base.SaveAttrs(CheckVersion);

            if (_SaveCombo)
            {
                if (_PaymentDeliveryCombos != null) _PaymentDeliveryCombos.SaveCollection(CheckVersion);
                // Reset so that a later save skips the combos unless SaveCombo is set again.
                _SaveCombo = false;
            }

            if (_PaymentMethodMerchantAttrs != null) _PaymentMethodMerchantAttrs.SaveCollection(CheckVersion);
            if (_PaymentMethodPaymentAttrs != null) _PaymentMethodPaymentAttrs.SaveCollection(CheckVersion);
        }


        /// <summary>
        /// Starts from the base state and switches to UPDATED as soon as the language record or one
        /// of the collections reports anything other than UNCHANGED. For example, a base state of
        /// UNCHANGED with an edited merchant collection yields UPDATED. The combos count only while
        /// SaveCombo is set.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState State = base.GetPropertiesState();

            State = WriteSinglePropertyToSaveInfos(_LanguageDependant, "LanguageDependant") == EnumSaveState.UNCHANGED ?
                  State : EnumSaveState.UPDATED;

            State = WriteCollectionToSaveInfos(_PaymentMethodMerchantAttrs, "PaymentMethodMerchantAttrs") == EnumSaveState.UNCHANGED ?
                State : EnumSaveState.UPDATED;

            State = WriteCollectionToSaveInfos(_PaymentMethodPaymentAttrs, "PaymentMethodPaymentAttrs") == EnumSaveState.UNCHANGED ?
                State : EnumSaveState.UPDATED;

            if (_SaveCombo)
            {
                State = WriteCollectionToSaveInfos(_PaymentDeliveryCombos, "PaymentDeliveryCombos") == EnumSaveState.UNCHANGED ?
                    State : EnumSaveState.UPDATED;
            }


            return State;
        }

        /// <summary>
        /// Memoizes the base label in the static field; an empty result is recomputed on each call,
        /// because IsNullOrEmpty treats it as not yet cached.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower)) {
                return _primaryKeyLabelLower;
            }
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        /// <summary>
        /// Same resolution as PaymentOriginalID: the UniqueID of the root of the parent chain.
        /// </summary>
        public string PaymentIdent
        {
            get
            {
                if (IDParentPayment == int.MinValue)
                {
                    return UniqueID;
                }
                else
                {
                    return ParentPayment.PaymentIdent;
                }
            }
        }

        

        #endregion //Public


        /// <summary>
        /// Fills PaymentAttrs with payment attributes from the parent chain, parents first. The
        /// recursion reaches the root before any loop runs, so a child's value overwrites its
        /// parent's for the same name. For example, parent A=1 and child A=2 leave A=2.
        /// </summary>
        internal void ReadPaymentAttrs(ref Dictionary<string, string> PaymentAttrs)
        {

            if (IDParentPayment != int.MinValue)
            {
                ParentPayment.ReadPaymentAttrs(ref PaymentAttrs);
            }

            for (int i = 0; i < PaymentMethodPaymentAttrs.Count; i++)
            {
                PaymentAttrs[PaymentMethodPaymentAttrs[i].Name] = PaymentMethodPaymentAttrs[i].Value;
            }
        }

        /// <summary>
        /// Lazily built merged dictionary; null means not built yet, and SetMerchantValue patches
        /// it in place once it exists.
        /// </summary>
        private Dictionary<string, string> _AllPaymentAttrs = null;

        public Boolean AllPaymentAttrsLoaded
        {
            get {
                return _AllPaymentAttrs != null;
            }
        }

        public Dictionary<String, String> AllPaymentAttrs
        {
            get
            {
                if (_AllPaymentAttrs == null)
                {
                    // Case-insensitive keys, so lookups such as
                    // GetPaymentAttribute("enabledcurrencies") and "EnabledCurrencies" hit the
                    // same entry.
                    _AllPaymentAttrs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                    ReadPaymentAttrs(ref _AllPaymentAttrs);




                    // Merchant attributes, from this method only and not from its parents,
                    // overwrite inherited and own payment attributes with the same name.
                    for (int i = 0; i < PaymentMethodMerchantAttrs.Count; i++)
                    {
                        _AllPaymentAttrs[PaymentMethodMerchantAttrs[i].Name] = PaymentMethodMerchantAttrs[i].Value;
                    }

                    // Forced attributes are applied last, so they win over both payment and
                    // merchant values.
                    for (int i = 0; i < PaymentMethodForcedAttrs.Count; i++)
                    {
                        _AllPaymentAttrs[PaymentMethodForcedAttrs[i].Name] = PaymentMethodForcedAttrs[i].Value;
                    }


                }
                // Built once per instance; edits made to the collections other than through
                // SetMerchantValue are not reflected until a new instance is loaded.
                return _AllPaymentAttrs;
            }
        }


        [ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
        public LanguageAttrsCollection LanguageAttrs
        {
            get
            {                 
                return LanguageDependant.LanguageAttrs;
            }
        }

        public LanguageAttrs SelectedLangAttrs
        {
            get
            {
                return LanguageDependant.SelectedLangAttrs;
            }
        }

        #region Delivery

        /// <summary>
        /// If a combo already points at a delivery method that Compare reports as equal, that combo
        /// is returned and nothing is added, so repeated calls don't create duplicates. CloneItem
        /// relies on this.
        /// </summary>
        public PaymentDeliveryCombo AddDeliveryMethod(DeliveryMethod Delivery)
        {
            for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
            {
                if (Delivery.Compare(PaymentDeliveryCombos[i].DeliveryMethod))
                    return PaymentDeliveryCombos[i];
            }

            PaymentDeliveryCombo DeliveryPayment = new PaymentDeliveryCombo(_BusinessCore, this, Delivery, true);
            PaymentDeliveryCombos.Add(DeliveryPayment);
            return DeliveryPayment;
        }

        /// <summary>
        /// Removes only the first matching combo; if none matches, EdbItmNotExists is thrown.
        /// </summary>
        public void RemoveDeliveryMethod(DeliveryMethod Delivery)
        {
            for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
            {
                if (Delivery.Compare(PaymentDeliveryCombos[i].DeliveryMethod))
                {
                    PaymentDeliveryCombos.Remove(i);
                    return;
                }
            }
            throw new EdbItmNotExists();
        }




        #endregion //Delivery

        /// <summary>
        /// Změni status objektu na Edited (pro vynuceni updatu dat)
        /// </summary>
        public void MarkUnchangedAsChanged()
        {
            // Only UNCHANGED is promoted; INSERTED and other states are left as they are, so a new
            // record still goes through insert.
            if (this._SaveState == EnumSaveState.UNCHANGED)
            {
                this._SaveState = EnumSaveState.UPDATED;
            }
        }

        /// <summary>
        /// Reads the selected language's text, then falls back to the default language's, then to
        /// null. Writing first creates language attrs for the active language when none is
        /// selected.
        /// </summary>
        public string Name
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Name;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Name;
                else return null;
            }
            set
            {
                if (SelectedLangAttrs == null)
                    AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Name = value;
            }
        }

        public string TextID
        {
            get { return ISObject.TextID; }
        }

        /// <summary>
        /// Uses the same selected-then-default fallback and the same write path as Name.
        /// </summary>
        public String Description
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Description;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Description;
                else return null;
            }
            set
            {
                if (SelectedLangAttrs == null)
                    AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Description = value;
            }
        }

        /// <summary>
        /// Returns the existing entry for the language's IDLanguage when there is one, so the call
        /// is idempotent per language. Otherwise it creates a new entry on LanguageDependant and
        /// adds it.
        /// </summary>
        public LanguageAttrs AddLanguageAttrs(Language Language)
        {
            //Overime, zda jiz neexistuji
            for (int i = 0; i < LanguageAttrs.Count; i++)
                if (LanguageAttrs[i].IDLanguage == Language.IDLanguage)
                    return LanguageAttrs[i];

            LanguageAttrs attrs = new LanguageAttrs(_BusinessCore, LanguageDependant, Language, true);
            LanguageAttrs.Add(attrs);
            return attrs;
        }





        #region modify, memoize lang data

        /// <summary>
        /// A one-entry memo: the last requested language ID and its result, replaced whenever a
        /// different ID is asked for.
        /// </summary>
        private int _LangID = int.MinValue;
        private LanguageAttrs _LanguageAttrs = null;
        public LanguageAttrs GetLanguageAttrs(int IDLanguage)
        {
            // Because _LangID starts at int.MinValue, a first call with int.MinValue returns null
            // without any lookup.
            if (_LangID == IDLanguage)
                return _LanguageAttrs;
            _LanguageAttrs = LanguageDependant.GetLanguageAttrs(IDLanguage);
            _LangID = IDLanguage;
            return _LanguageAttrs;
        }
        #endregion

        /// <summary>
        /// Creates text entries for the active language so a new method has somewhere to store Name
        /// and Description; with no active language, nothing is added.
        /// </summary>
        public override void PrefillValues()
        {
            if(_BusinessCore.ActiveLanguage!=null)
                AddLanguageAttrs(_BusinessCore.ActiveLanguage);
        }


        #region DefaultLanguageAttrs




        /// <summary>
        /// These four properties pass straight through to LanguageDependant, which is resolved on
        /// first use.
        /// </summary>
        public String DefaultNameCS
        {
            get { return LanguageDependant.DefaultNameCS; }
            set { LanguageDependant.DefaultNameCS = value; }
        }


        public String DefaultNameSK
        {
            get { return LanguageDependant.DefaultNameSK; }
            set { LanguageDependant.DefaultNameSK = value; }
        }


        public String DefaultNameDE
        {
            get { return LanguageDependant.DefaultNameDE; }
            set { LanguageDependant.DefaultNameDE = value; }
        }


        public String DefaultNameEN
        {
            get { return LanguageDependant.DefaultNameEN; }
            set { LanguageDependant.DefaultNameEN = value; }
        }


        private LanguageAttrs _DefaultLangAttrs = null;
        /// <summary>
        /// Resolved on the first read for the business core's default language; if resolution
        /// leaves it null, each later read tries again.
        /// </summary>
        public LanguageAttrs DefaultLangAttrs
        {
            get
            {
                if (_DefaultLangAttrs == null)
                    SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());
                return _DefaultLangAttrs;
            }
        }


        /// <summary>
        /// Throws EActiveLanguageNotSet when there is no default language. When the cache is empty
        /// or holds another language, it prefers attrs present in the preloaded object data.
        /// Otherwise it loads them through LanguageDependant. A missing key, an uninserted object
        /// or a missing row all leave it null.
        /// </summary>
        private void SetDefLangAttrs(Language language)
        {
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                if ((_DefaultLangAttrs == null) || (_DefaultLangAttrs.IDLanguage != language.IDLanguage))
                {
                    string thisPropertyName = GetThisPropertyName();
                    // For example, if GetThisPropertyName returns "PaymentMethod", the key looked
                    // up is "PaymentMethod.DefaultLanguageAttrs"; at top level it is plain
                    // "DefaultLanguageAttrs".
                    String propName = thisPropertyName == String.Empty ? "DefaultLanguageAttrs" : thisPropertyName + ".DefaultLanguageAttrs";
                    if (IsExistsPropertyObjectData(propName))
                    {
                        try
                        {
                            _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, propName);                            
                        }
                        catch (EPrimaryKeyIsNull)
                        {
                            _DefaultLangAttrs = null;
                        }

                    }
                    else
                    {
                        try
                        {
                            _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, LanguageDependant, language, false);
                        }
                        catch (EObjectNotInserted)
                        {
                            _DefaultLangAttrs = null;
                        }
                        catch (EdbItmNotExists)
                        {
                            _DefaultLangAttrs = null;
                        }

                    }
                }
            }
            else
                throw new EActiveLanguageNotSet();

        }


        #endregion //DefaultLanguageAttrs



        public override void CopyLangTexts(Quaretix.InShop.BusinessLayer.Language lang)
        {
            this.LanguageDependant.CopyLangTexts(lang);
        }


        public override bool ExistLangTexts(Quaretix.InShop.BusinessLayer.Language lang)
        {
            return this.LanguageDependant.ExistLangTexts(lang);
        }

        /// <summary>
        /// Disabled takes priority. Otherwise the method is Enabled as soon as one linked delivery
        /// method is enabled. It is DeliversNotSuported when none is, including when there are no
        /// combos at all, since the flag starts false.
        /// </summary>
        public EnumPaymentMethodUsing GetMethodState()
        {
            if (!UsageEnabled)
                return EnumPaymentMethodUsing.Disabled;
            bool DeliverySuported = false;
            for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
            {
                DeliverySuported = false;
                if (PaymentDeliveryCombos[i].DeliveryMethod.UsageEnabled)
                {
                    DeliverySuported = true;
                    break;
                }
            }
            if (!DeliverySuported)
                return EnumPaymentMethodUsing.DeliversNotSuported;

            return EnumPaymentMethodUsing.Enabled;
        }


        public enum EnumPaymentMethodUsing
        {
            Enabled = 0,
            Disabled = 1,
            DeliversNotSuported = 2
        }


        public string GetPaymentAttribute(string name)
        {
            // The overload with no currency and no empty marker returns null when the attribute is
            // missing.
            return GetPaymentAttribute(name, string.Empty, string.Empty);
        }

        /// <summary>
        /// With a currency code, this first looks up "&lt;code&gt;-&lt;name&gt;" and falls back to
        /// the plain name. For example, name "Account" with code "EUR" tries "EUR-Account", then
        /// "Account". A non-empty emptyValue turns an equal result into null.
        /// </summary>
        public string GetPaymentAttribute(string name, string currencyCode, string emptyValue)
        {
            string pm = null;
            string n = name;
            if (!string.IsNullOrEmpty(currencyCode)) 
                n = currencyCode + "-" + n;
            if (AllPaymentAttrs.ContainsKey(n))
                pm = AllPaymentAttrs[n];
            else if (!string.IsNullOrEmpty(currencyCode) && AllPaymentAttrs.ContainsKey(name))
                pm = AllPaymentAttrs[name];
            
            if(pm!=null)
                if (!String.IsNullOrEmpty(emptyValue))
                    if (pm.Equals(emptyValue)) pm = null;
            return pm;            
        }

        /// <summary>
        /// Copies the base fields, then child data into bO, which must be a PaymentMethod. Payment
        /// attributes are copied unless "PaymentMethodPaymentAttrs" is in omitFields; merchant
        /// attributes, language texts and delivery combos are always copied. omitFields must not be
        /// null, because Array.IndexOf throws on null.
        /// </summary>
        public override BaseBusinessObject CloneItem(BaseBusinessObject bO, string[] omitFields)
        {
            base.CloneItem(bO, omitFields);

            PaymentMethod item = bO as PaymentMethod;

            if (Array.IndexOf(omitFields, "PaymentMethodPaymentAttrs") == -1)
            {
                if (PaymentMethodPaymentAttrs.Count > 0)
                {
                    for (int i = 0; i < PaymentMethodPaymentAttrs.Count; i++)
                    {
                        PaymentMethodPaymentAttrs pa = new PaymentMethodPaymentAttrs(_BusinessCore);
                        PaymentMethodPaymentAttrs[i].CloneItem(pa);
                        item.PaymentMethodPaymentAttrs.Add(pa);
                        // Each copied attribute is attached to the clone rather than to the source
                        // method.
                        pa.PaymentMethod = item;
                    }
                }
            }

            if (PaymentMethodMerchantAttrs.Count > 0)
            {
                for (int i = 0; i < PaymentMethodMerchantAttrs.Count; i++)
                {
                    var o1 = PaymentMethodMerchantAttrs[i];
                    var ma = new PaymentMethodMerchantAttrs(_BusinessCore);
                    PaymentMethodMerchantAttrs[i].CloneItem(ma);

                    // prozatimni reseni, ktere zajisti ze pri duplikaci se zkopiruje i prislusny unique id
                    ma.Name = o1.Name;
                    ma.PaymentMethod = item;
                    item.PaymentMethodMerchantAttrs.Add(ma);
                }
            }

            for (int i = 0; i < LanguageAttrs.Count; i++)
            {
                LanguageAttrs o = LanguageAttrs[i];
                // Going through the target's AddLanguageAttrs means that an existing entry for the
                // same language is overwritten rather than duplicated.
                LanguageAttrs n = item.AddLanguageAttrs(o.Language);
                o.CloneItem(n);
            }

            for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
            {
                PaymentDeliveryCombo o = PaymentDeliveryCombos[i];
                // AddDeliveryMethod returns the target's existing combo for an equal delivery
                // method, so CloneItem overwrites that combo instead of adding a second one.
                PaymentDeliveryCombo n = item.AddDeliveryMethod(o.DeliveryMethod);
                o.CloneItem(n);
            }

            return bO;
        }

        /// <summary>
        /// The checks run in this order: three fixed unique IDs always return false; then an
        /// INADVANCE payment type returns true; and HIREPURCHASE returns true only when
        /// includingHire is set. The ID exclusion therefore beats the type.
        /// </summary>
        public bool IsInAdvanceOnlinePayment(bool includingHire)
        {
            if (this.UniqueID == "PAY_CASH" || this.UniqueID == "OFFLINE-BANK" || this.UniqueID == "PAY_CASHONDELIVERY") // pokud hotovost nebo bankovni prevod neni online platba
                return false;
            if (this.PaymentType == (short)EnumPaymentType.INADVANCE) // pokud platba predem (prevod, drobnej prevod, hotovost) 
                return true;
            if (includingHire && this.PaymentType == (short)EnumPaymentType.HIREPURCHASE) // pokud platba na splatky a zaroven se jedna o uzivatelsky obednavku -> hire orders
                return true;

            return false;
        }

        /// <summary>
        /// Returns true only when UniqueID matches one entry of the fixed list exactly and
        /// case-sensitively; two cash IDs are rejected before the list is checked.
        /// </summary>
        public bool IsOnlinePayment()
        {
            if (this.UniqueID == "PAY_CASH" || this.UniqueID == "PAY_CASHONDELIVERY") // pokud hotovost 
                return false;

            // The list is split on every call; making a new method count as online means appending
            // its UniqueID here.
            string onlines = "EBANKA;MUZOPAY;CARDPAY;ISU;OKKARTA;TATRAPAY;SPOROPAY;SPOROPAY2;HOMECREDIT;GSMBANKING;3DSECURE-CS;CSOB-3DSECURE;ESSOX-LITE;MPENIZE;HOMECREDIT_SK;MONEYBOOKERS;PAYPAL;CETELEM2;PAYU;QUATRO;EDENRED;PAYU-EUR";
            String[] payments = onlines.Split(';');
            if (Array.IndexOf(payments, this.UniqueID) != -1) 
                return true;

            return false;
        }


        /// <summary>
        /// PossibleCurrencies defines the allowed set and EnabledCurrencies the chosen subset. With
        /// both, the result is the upper-cased enabled codes that appear among the possible ones.
        /// With only one, that list is returned; with neither, null. For example, possible
        /// "CZK;EUR" and enabled "eur;usd" give ["EUR"].
        /// </summary>
        public string[] GetEnabledCurrencies()
        {
            string[] currenciesArray = null;
            List<string> enabledCurrenciesList = new List<string>();
            string currencies = GetPaymentAttribute("PossibleCurrencies");
            if (!String.IsNullOrEmpty(currencies))
                currenciesArray = currencies.Split(';');

            string enabledCurrencies = GetPaymentAttribute("EnabledCurrencies");
            

            if (!String.IsNullOrEmpty(enabledCurrencies))
            {
                string[] enabledCurrencyArray = enabledCurrencies.ToUpper().Split(';');

                if (currenciesArray != null && currenciesArray.Length > 0)
                {
                    foreach (var item in enabledCurrencyArray)
                    {
                        // The comparison is case-sensitive, and only the enabled codes were
                        // upper-cased, so possible codes must be stored in upper case to match.
                        int index = Array.IndexOf(currenciesArray, item);
                        if (index != -1)
                            enabledCurrenciesList.Add(item);
                    }
                }
                else
                    enabledCurrenciesList.AddRange(enabledCurrencyArray);

                return enabledCurrenciesList.ToArray();
            }
            else
            {
                if(currenciesArray != null && currenciesArray.Length > 0)
                    return currenciesArray;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the lower-cased, semicolon-split EnabledDomains value, or null when the
        /// attribute is missing or empty, which IsEnabledForDomain treats as no restriction.
        /// </summary>
        public string[] GetEnabledDomains()
        {
            string enabledDomains = GetPaymentAttribute("EnabledDomains");
            if (string.IsNullOrEmpty(enabledDomains)) return null;
            enabledDomains = enabledDomains.ToLower();
            string[] enabledDomainArray = enabledDomains.Split(';');
            return enabledDomainArray;
        }

        /// <summary>
        /// No configured currencies means every currency is allowed; otherwise the upper-cased ID
        /// must appear in the list. currencyUniqueID must not be null.
        /// </summary>
        public bool IsEnabledForCurrency(string currencyUniqueID)
        {
            string[] enabledCurrencies = GetEnabledCurrencies();

            if (enabledCurrencies == null || enabledCurrencies.Length == 0)
                return true;

            int index = Array.IndexOf(enabledCurrencies, currencyUniqueID.ToUpper());
            return index != -1;
        }

        /// <summary>
        /// No configured domains allows every domain. Otherwise the check is non-recursive: "x.y.z"
        /// is accepted by an exact entry, "*.x.y.z", or a wildcard on any parent such as "*.y.z" or
        /// "*.z", but not by a plain "y.z".
        /// </summary>
        public bool IsEnabledForDomain(string domain)
        {
            string[] enabledDomains = GetEnabledDomains();
            if (enabledDomains == null || enabledDomains.Length == 0)
                return true;
            return isDomainInArray(domain, enabledDomains, false);
        }


        /// <summary>
        /// Returns the upper-cased, semicolon-split EnabledCountries value, or null when it is
        /// unset or empty.
        /// </summary>
        public string[] GetEnabledCountries()
        {
            string enabledCountries = GetPaymentAttribute("EnabledCountries");
            if (String.IsNullOrEmpty(enabledCountries))
                return null;

            enabledCountries = enabledCountries.ToUpper();
            String[] countriesArray = enabledCountries.Split(';');
                  
            return countriesArray;
        }


        /// <summary>
        /// True when PaymentType appears in paymentTypes; an empty array gives false.
        /// </summary>
        internal bool IsTypeOf(short[] paymentTypes)
        {
            int index = Array.IndexOf(paymentTypes, PaymentType);
            return index != -1;
        }

        /// <summary>
        /// Walks from domain toward its parents, dropping the leftmost label at each step. The
        /// first loop tests the name itself, its "*." form, and the parent's wildcard. With
        /// checkHigherOrderDomain true it repeats for every parent, so plain parent entries also
        /// match. A null or empty domain returns false.
        /// </summary>
        public static bool isDomainInArray(string domain, string[] domains, bool checkHigherOrderDomain)
        {
            string r = domain;
            string h;
            while (!String.IsNullOrEmpty(r))
            {
                //uloz si puvodni nebo vyssi v hierarchii
                if (isInArray(r, domains) || isInArray("*." + r, domains))
                    return true;

                //posun se v hierarchii
                h = getHigherOrderDomain(r);

                //konec hierarchie
                if (String.IsNullOrEmpty(h))
                    return false;

                //test
                if (isInArray("*." + h, domains))
                    return true;

                // In non-recursive mode, only one step is taken here and the loop below handles
                // the remaining wildcards.
                if (!checkHigherOrderDomain)
                    break;

                //nizsi uroven, kontrola subdomeny
                if (h == r) break;

                //pokracuj
                r = h;
            }

            // Tests "*." wildcards for the current name and each parent up to the last label,
            // where getHigherOrderDomain returns its input and the loop stops.
            if (!checkHigherOrderDomain)
            {
                while (!String.IsNullOrEmpty(r))
                {
                    //test
                    if (isInArray("*." + r, domains))
                        return true;

                    //posun se v hierarchii
                    h = getHigherOrderDomain(r);

                    //nizsi uroven, kontrola subdomeny
                    if (h == r) break;

                    //pokracuj
                    r = h;
                }
            }

            return false;

        }

        /// <summary>
        /// Drops everything up to and including the first dot, so "x.y.z" gives "y.z". With no dot
        /// or a leading dot, the input comes back unchanged, which the callers use as the
        /// end-of-hierarchy signal.
        /// </summary>
        private static string getHigherOrderDomain(string domainName)
        {
            int pos = domainName.IndexOf('.');
            if (pos == -1 || pos == 0)
                return domainName;
            return domainName.Substring(pos + 1);
        }

        /// <summary>
        /// Case-insensitive exact match. First throws InvalidOperationException when nothing
        /// matches, and that exception is turned into false, as is a null or empty array.
        /// </summary>
        private static bool isInArray(string value, string[] arr)
        {
            if (arr == null || arr.Length == 0) return false;
            try
            {
                string result = arr.First((item) => (string.Compare(item, value, true) == 0));
                return !String.IsNullOrEmpty(result);
            }
            catch (System.InvalidOperationException)
            {
                return false;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// No configured countries allows every country; otherwise the upper-cased code must be
        /// listed. countryCode must not be null.
        /// </summary>
        public bool IsEnabledForCountry(string countryCode)
        {
            string[] enabledCountries = GetEnabledCountries();

            if (enabledCountries == null || enabledCountries.Length == 0)
                return true;

            int index = Array.IndexOf(enabledCountries, countryCode.ToUpper());
            return index != -1;
        }

        /// <summary>
        /// Delegates to a PaymentCalculator bound to this method, passing the price module's active
        /// currency and target country along with the cart and the already computed postage and
        /// packing prices.
        /// </summary>
        internal Modules.PriceModule.CalcPrice GetPaymentPrice(ICartContentAnalyzer cart, Modules.PriceModule.CalcPrice postagePrice, Modules.PriceModule.CalcPrice packingPrice)
        {
            var calc = new PaymentCalculator(_BusinessCore)
            {
                PaymentMethod = this
            };
            return calc.CalcPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.PriceModule.TargetCountry, cart, postagePrice, packingPrice);
        }

        /// <summary>
        /// Sets a merchant attribute like DeliveryMethod.SetMerchantValue: an empty value removes it
        /// unless EmptyAllowed; returns whether anything changed.
        /// </summary>
        public bool SetMerchantValue(string id, string value, bool EmptyAllowed)
        {
            bool found = false;
            bool changed = false;
            for (int i = 0; i <= PaymentMethodMerchantAttrs.Count - 1; i++)
            {
                // Names are compared case-insensitively by lower-casing both sides, and only the
                // first match is handled.
                if (PaymentMethodMerchantAttrs[i].Name.ToLower().CompareTo(id.ToLower()) == 0)
                {
                    found = true;
                    if (PaymentMethodMerchantAttrs[i].Value != value)
                        PaymentMethodMerchantAttrs[i].Value = value;
                    // An empty value with EmptyAllowed false removes the entry it just updated.
                    if (string.IsNullOrEmpty(value) && !EmptyAllowed)
                        PaymentMethodMerchantAttrs.Remove(i);
                    // Any match reports a change, even when the stored value was already equal.
                    changed = true;
                    break;
                }
            }
            // A missing attribute is added only when it has a value or empties are allowed. For
            // example, id "Key" with an empty value and EmptyAllowed false changes nothing and
            // returns false.
            if ((!found) && (EmptyAllowed || !string.IsNullOrEmpty(value)))
            {
                PaymentMethodMerchantAttrs pma = new PaymentMethodMerchantAttrs(_BusinessCore, this);
                pma.Name = id;
                pma.Value = value;
                this.PaymentMethodMerchantAttrs.Add(pma);
                changed = true;
            }
            // If the merged dictionary was already built, it is patched directly under id rather
            // than rebuilt.
            if (AllPaymentAttrsLoaded)
                _AllPaymentAttrs[id] = value;
            return changed;
        }
    }
}
