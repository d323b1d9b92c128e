/*
 * Represents an invoice whose scalar values live in an InvoiceAttributes record, read through
 * CheckAttributes and written through SetAttrribute. Related objects (currency, issuer and
 * receiver addresses, receiver account, VAT summary) are cached in fields and linked to the record
 * by their IDs. Item and order collections are created on first access. Saving runs in a fixed
 * order: related objects first, so their IDs can be copied into the attributes, then the invoice
 * record, then the child collections. Both SaveAttrs and GetPropertiesState carry reentrancy flags
 * that turn a nested call into a no-op or a base-only result.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
    public class Invoice : ISObjectBase
    {
        /// <summary>
        /// Values are stored as short casts of these members, so their order fixes the stored
        /// numbers (UNDEFINED is 0, INSHOP_SERVER is 1, and so on); reordering or inserting members
        /// changes what existing records mean. The same holds for the two enums below.
        /// </summary>
        public enum EnumInvoiceCreator
        {
            UNDEFINED, INSHOP_SERVER, INSHOP_MANAGER, ECONOMIC_SYSTEM,
            ECONOMIC_SYSTEM_POHODA, ECONOMIC_SYSTEM_MONEYS3, ECONOMIC_SYSTEM_MONEYS4, ECONOMIC_SYSTEM_MONEYS5
        }
        public enum EnumInvoiceType { UNDEFINED, PROFORMA, ISSUED, RECEIVED }
        public enum EnumPaymentType { UNDEFINED, BANK_TRANSFER, CASH }
        /// <summary>
        /// Backing record for every scalar property; CreateAttributes recreates it if it is null.
        /// </summary>
        MicroCore.Users.Invoices.InvoiceAttributes _Attributes = new MicroCore.Users.Invoices.InvoiceAttributes();
        /// <summary>
        /// Cached related objects stay null until loaded through a getter, assigned, or created by
        /// a constructor or an Ensure method. SaveAttrs and GetPropertiesState only handle the ones
        /// that are non-null.
        /// </summary>
        private Currency _Currency = null;
        private Address _IssuerAddress = null;
        private Address _ReceiverAddress = null;
        private Account _ReceiverAccount = null;
        private VATSummary _VATSummary = null;
        private InvoiceItemCollection _InvoiceItems = null;
        private OrderInInvoiceCollection _OrdersInInvoice = null;
        /// <summary>
        /// Set while SaveAttrs runs, so a save that loops back into this invoice through a related
        /// object returns at once.
        /// </summary>
        private bool _savingInvoice = false;
        /// <summary>
        /// Set while GetPropertiesState inspects inner objects, so a nested call returns only the
        /// base state instead of recursing.
        /// </summary>
        private bool _gettingSaveState = false;

        /// <summary>
        /// Loads an existing invoice by primary key; related objects are fetched lazily by their
        /// getters.
        /// </summary>
        public Invoice(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) {}

        /// <summary>
        /// A new invoice starts with two empty addresses, so both are saved and linked on the first
        /// SaveAttrs.
        /// </summary>
        public Invoice(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.INVOICE, inBusinessCore) 
        {
            _IssuerAddress = new Address(inBusinessCore);
            _ReceiverAddress = new Address(inBusinessCore);
        }

        public Invoice(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) {}

        /// <summary>
        /// Looks up an invoice by external ID within a nest; InvokeErrorOnMissing is passed through
        /// to the base lookup.
        /// </summary>
        public Invoice(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.INVOICE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            if (_SaveState == EnumSaveState.INSERTED) //obecne by to sem nemelo vubec chodit ale pro jistotu...500
            {
            }
        }

        public int IDInvoice
        {
            get { CheckAttributes("IDInvoice"); return _Attributes.IDInvoice; }
        }

        [ExchangeAttrs(true)]
        public EnumInvoiceCreator InvoiceCreator
        {
            get { CheckAttributes("IvoiceCreator"); return (EnumInvoiceCreator)_Attributes.InvoiceCreator; }
            // Each setter stores whatever SetAttrribute returns for the field, passed by
            // reference, and the enum setters cast to short first.
            set { _Attributes.InvoiceCreator = SetAttrribute(ref _Attributes.InvoiceCreator, (short)value); }
        }

        public int IDCurrency
        {
            get { CheckAttributes("IDCurrency"); return _Attributes.IDCurrency; }
            set { _Attributes.IDCurrency = SetAttrribute(ref _Attributes.IDCurrency, value); }
        }

        [ExchangeAttrs(true)]
        public string InvoiceNumber
        {
            get { CheckAttributes("InvoiceNumber"); return _Attributes.InvoiceNumber; }
            set { _Attributes.InvoiceNumber = SetAttrribute(ref _Attributes.InvoiceNumber, value); }
        }

        public int IDIssuerAddress
        {
            get { CheckAttributes("IDIssuerAddress"); return _Attributes.IDIssuerAddress; }
            set { _Attributes.IDIssuerAddress = SetAttrribute(ref _Attributes.IDIssuerAddress, value); }
        }

        public int IDReceiverAddress
        {
            get { CheckAttributes("IDReceiverAddress"); return _Attributes.IDReceiverAddress; }
            set { _Attributes.IDReceiverAddress = SetAttrribute(ref _Attributes.IDReceiverAddress, value); }
        }

        public int IDReceiverAccount
        {
            get { CheckAttributes("IDReceiverAccount"); return _Attributes.IDReceiverAccount; }
            set { _Attributes.IDReceiverAccount = SetAttrribute(ref _Attributes.IDReceiverAccount, value); }
         }

        public int IDVATSummary
        {
            get { CheckAttributes("IDVATSummary"); return _Attributes.IDVATSummary; }
            set { _Attributes.IDVATSummary = SetAttrribute(ref _Attributes.IDVATSummary, value); }
        }

        [ExchangeAttrs(true)]
        public DateTime FulfillmentDate
        {
            get { CheckAttributes("FulfillmentDate"); return _Attributes.FulfillmentDate; }
            set { _Attributes.FulfillmentDate = SetAttrribute(ref _Attributes.FulfillmentDate, value); }
        }

        [ExchangeAttrs(true)]
        public DateTime IssuedOn
        {
            get { CheckAttributes("IssuedOn"); return _Attributes.IssuedOn; }
            set { _Attributes.IssuedOn = SetAttrribute(ref _Attributes.IssuedOn, value); }
        }

        [ExchangeAttrs(true)]
        public DateTime SentOn
        {
            get { CheckAttributes("SentOn"); return _Attributes.SentOn; }
            set { _Attributes.SentOn = SetAttrribute(ref _Attributes.SentOn, value); }
        }

        [ExchangeAttrs(true)]
        public DateTime ReceivedOn
        {
            get { CheckAttributes("ReceivedOn"); return _Attributes.ReceivedOn; }
            set { _Attributes.ReceivedOn = SetAttrribute(ref _Attributes.ReceivedOn, value); }
        }

        [ExchangeAttrs(true)]
        public DateTime Due
        {
            get { CheckAttributes("Due"); return _Attributes.Due; }
            set { _Attributes.Due = SetAttrribute(ref _Attributes.Due, value); }
        }

        [ExchangeAttrs(true)]
        public double AmountWithoutVat
        {
            get { CheckAttributes("AmountWithoutVat"); return _Attributes.AmountWithoutVat; }
            set { _Attributes.AmountWithoutVat = SetAttrribute(ref _Attributes.AmountWithoutVat, value); }
        }

        [ExchangeAttrs(true)]
        public double AmountWithVat
        {
            get { CheckAttributes("AmountWithVat"); return _Attributes.AmountWithVat; }
            set { _Attributes.AmountWithVat = SetAttrribute(ref _Attributes.AmountWithVat, value); }
        }

        [ExchangeAttrs(true)]
        public EnumInvoiceType InvoiceType
        {
            get
            {
                CheckAttributes("InvoiceType");
                return (EnumInvoiceType)_Attributes.InvoiceType;
            }
            set { _Attributes.InvoiceType = SetAttrribute(ref _Attributes.InvoiceType, (short)value); }
        }

        [ExchangeAttrs(true)]
        public EnumPaymentType PaymentType
        {
            get { CheckAttributes("PaymentType"); return (EnumPaymentType)_Attributes.PaymentType; }
            set { _Attributes.PaymentType = SetAttrribute(ref _Attributes.PaymentType, (short)value); }
        }

        [ExchangeAttrs(true)]
        public string PaymentForm
        {
            get { CheckAttributes("PaymentForm"); return _Attributes.PaymentForm; }
            set { _Attributes.PaymentForm = SetAttrribute(ref _Attributes.PaymentForm, value); }
        }

        [ExchangeAttrs(true)]
        public string VariableCode
        {
            get { CheckAttributes("VariableCode"); return _Attributes.VariableCode; }
            set { _Attributes.VariableCode = SetAttrribute(ref _Attributes.VariableCode, value); }
        }

        [ExchangeAttrs(true)]
        public string ConstantCode
        {
            get { CheckAttributes("ConstantCode"); return _Attributes.ConstantCode; }
            set { _Attributes.ConstantCode = SetAttrribute(ref _Attributes.ConstantCode, value); }
        }

        [ExchangeAttrs(true)]
        public string TextBeforeItems
        {
            get { CheckAttributes("TextBeforeItems"); return _Attributes.TextBeforeItems; }
            set { _Attributes.TextBeforeItems = SetAttrribute(ref _Attributes.TextBeforeItems, value); }
        }

        [ExchangeAttrs(true)]
        public string TextAfterItems
        {
            get { CheckAttributes("TextAfterItems"); return _Attributes.TextAfterItems; }
            set { _Attributes.TextAfterItems = SetAttrribute(ref _Attributes.TextAfterItems, value); }
        }
       
        [ExchangeAttrs(true)]
        public string Comment
        {
            get { CheckAttributes("Comment"); return _Attributes.Comment; }
            set { _Attributes.Comment = SetAttrribute(ref _Attributes.Comment, value); }
        }

        [ExchangeAttrs(true)]
        public Currency Currency
        {
            get
            {
                // GetPropertyValue receives the cached instance and the linked ID, and its result
                // replaces the cache on every read.
                _Currency = GetPropertyValue("Currency", _Currency, IDCurrency);
                return _Currency;
            }
            set
            {
                // A null currency is passed with int.MinValue as its ID.
                _Currency = SetProperty(_Currency, value,
                                                        ref _Attributes.IDCurrency,
                                                        (value != null) ? value.IDCurrency : int.MinValue);

                // Keeps the code in step with the currency. Setting a currency with code "EUR"
                // calls the CurrencyCode setter with "EUR". That setter sees Currency.Code already
                // equal to "EUR" and does not assign again, so the two setters stop after one
                // round.
                if (_Currency != null) CurrencyCode = _Currency.Code;
            }
        }

        public string CurrencyCode
        {
            get
            {
                CheckAttributes("CurrencyCode");
                return _Attributes.CurrencyCode;
            }
            set
            {
                _Attributes.CurrencyCode = SetAttrribute(ref _Attributes.CurrencyCode, value);

                // A null or empty code updates only the attribute and leaves the linked currency
                // as it was.
                if (!string.IsNullOrEmpty(value))
                {
                    if (this.Currency == null || this.Currency.Code != value)
                    {
                        // Resolves the currency object from the code through the business core,
                        // which in turn calls the Currency setter above.
                        this.Currency = _BusinessCore.GetCurrency(value);
                    }
                }
            }
        }

        [ExchangeAttrs(true, CreateObjectMethod = "EnsureIssuerAddress")]
        public Address IssuerAddress
        {
            get
            {
                _IssuerAddress = GetPropertyValue("IssuerAddress", _IssuerAddress, IDIssuerAddress);
                return _IssuerAddress;
            }
            set
            {
                _IssuerAddress = SetProperty(_IssuerAddress, value,
                                                              ref _Attributes.IDIssuerAddress,
                                                              (value != null) ? value.IDAddress : int.MinValue);
            }
        }

        [ExchangeAttrs(true, CreateObjectMethod = "EnsureReceiverAddress")]
        public Address ReceiverAddress
        {
            get
            {
                _ReceiverAddress = GetPropertyValue("ReceiverAddress", _ReceiverAddress, IDReceiverAddress);
                return _ReceiverAddress;
            }
            set
            {
                _ReceiverAddress = SetProperty(_ReceiverAddress, value,
                                                                ref _Attributes.IDReceiverAddress,
                                                                (value != null) ? value.IDAddress : int.MinValue);
            }
        }

        /// <summary>
        /// Assigns the field directly rather than through the setter, so IDReceiverAddress is
        /// unchanged until SaveAttrs saves the new address and copies its ID.
        /// </summary>
        public void EnsureReceiverAddress()
        {
            if (ReceiverAddress == null)
            {
                _ReceiverAddress = new Address(_BusinessCore);
            }
        }

        /// <summary>
        /// Same pattern as EnsureReceiverAddress: the ID link is filled in only by SaveAttrs.
        /// </summary>
        public void EnsureIssuerAddress()
        {
            if (IssuerAddress == null)
            {
                _IssuerAddress = new Address(_BusinessCore);
            }
        }

        [ExchangeAttrs(true)]
        public Account ReceiverAccount
        {
            get
            {
                _ReceiverAccount = GetPropertyValue("ReceiverAccount", _ReceiverAccount, IDReceiverAccount);
                return _ReceiverAccount;
            }
            set
            {
                _ReceiverAccount = SetProperty(_ReceiverAccount, value,
                                                                ref _Attributes.IDReceiverAccount,
                                                                (value != null) ? value.IDAccount : int.MinValue);
            }
        }

        [ExchangeAttrs(true, CreateObjectMethod = "EnsureVATSummary")]
        public VATSummary VATSummary
        {
            get
            {
                _VATSummary = GetPropertyValue("VATSummary", _VATSummary, IDVATSummary);
                return _VATSummary;
            }
            set
            {
                _VATSummary = SetProperty(_VATSummary, value,
                                                              ref _Attributes.IDVATSummary,
                                                              (value != null) ? value.IDVATSummary : int.MinValue);
            }
        }

        /// <summary>
        /// Creates an empty VAT summary without linking its ID; SaveAttrs saves it and then sets
        /// IDVATSummary.
        /// </summary>
        public void EnsureVATSummary()
        {
            if (VATSummary == null)
            {
                _VATSummary = new VATSummary(_BusinessCore);
            }
        }

        /// <summary>
        /// Created on first read as a collection owned by this invoice. The collection is saved
        /// only when this field is non-null, so items never touched are not saved. Assigning
        /// replaces it without any ID bookkeeping.
        /// </summary>
        [ExchangeAttrs(true, "Invoice")]
        public InvoiceItemCollection InvoiceItems
        {
            get
            {
                if (_InvoiceItems == null)
                {
                    _InvoiceItems = new InvoiceItemCollectionForInvoice(_BusinessCore, "InvoiceItems", this);
                }
                return _InvoiceItems;
            }
            set { _InvoiceItems = value; }
        }

        /// <summary>
        /// Same lazy creation and save rule as InvoiceItems.
        /// </summary>
        [ExchangeAttrs(true, "Invoice")]
        public OrderInInvoiceCollection OrdersInInvoice
        {
            get
            {
                if (_OrdersInInvoice == null)
                {
                    _OrdersInInvoice = new OrderInInvoiceCollectionForInvoice(_BusinessCore, "OrdersInInvoice", this);
                }
                return _OrdersInInvoice;
            }
            set { _OrdersInInvoice = value; }
        }

        protected override MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Restores the backing record only if it was cleared, leaving an existing one untouched.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new MicroCore.Users.Invoices.InvoiceAttributes();
        }

        /// <summary>
        /// The order matters. Each related object is saved before its ID is copied into the
        /// attributes, and base.SaveAttrs runs after all IDs are set, so the stored invoice record
        /// carries current links. The collections are saved last.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_savingInvoice) return;
            _savingInvoice = true;
            try
            {
                if (_Currency != null)
                {
                    _Currency.Save(CheckVersion);
                    IDCurrency = _Currency.IDCurrency;
                    // Writes the code straight into the attributes rather than through
                    // CurrencyCode, which avoids the currency lookup in that setter.
                    _Attributes.CurrencyCode = _Currency.Code;
                }
                if (_IssuerAddress != null)
                {
                    _IssuerAddress.Save(CheckVersion);
                    IDIssuerAddress = _IssuerAddress.IDAddress;
                }
                if (_ReceiverAddress != null)
                {
                    _ReceiverAddress.Save(CheckVersion);
                    IDReceiverAddress = _ReceiverAddress.IDAddress;
                }
                if (_ReceiverAccount != null)
                {
                    // Only an account with no positive ID is saved here; an existing account is
                    // just linked by its ID.
                    if (_ReceiverAccount.IDAccount <= 0)
                        _ReceiverAccount.Save(CheckVersion);
                    IDReceiverAccount = _ReceiverAccount.IDAccount;
                }
                if (_VATSummary != null)
                {
                    _VATSummary.Save(CheckVersion);
                    IDVATSummary = _VATSummary.IDVATSummary;
                }
                base.SaveAttrs(CheckVersion);
                if (_InvoiceItems != null) _InvoiceItems.SaveCollection(CheckVersion);
                if (_OrdersInInvoice != null) _OrdersInInvoice.SaveCollection(CheckVersion);
            }
            finally { _savingInvoice = false; }
        }

        /// <summary>
        /// Starts from the base state and turns it into UPDATED if any inner object or collection
        /// reports a change. For example, a base state of UNCHANGED with a new issuer address gives
        /// UPDATED, and later UNCHANGED results keep it UPDATED.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState result = base.GetPropertiesState();
            // Checked after the base call, so a nested call still returns the base state.
            if (_gettingSaveState) return result;
            try
            {
                _gettingSaveState = true;
                result = (WriteSinglePropertyToSaveInfos(_IssuerAddress, "IssuerAddress") == EnumSaveState.UNCHANGED) ? result : EnumSaveState.UPDATED; //GetPropertyState typu simple vraci pri NEW pro nulu hodnotu EnumSaveState.NEW a tim cely objekt mel az pri save status INSERT
                result = (WriteSinglePropertyToSaveInfos(_ReceiverAddress, "ReceiverAddress") == EnumSaveState.UNCHANGED) ? result : EnumSaveState.UPDATED;
                result = (WriteSinglePropertyToSaveInfos(_VATSummary, "VATSummary") == EnumSaveState.UNCHANGED) ? result : EnumSaveState.UPDATED;
                // Only an account whose IDAccount is negative is included in the state; an account
                // with an ID of zero or more does not affect it.
                if (_ReceiverAccount != null && _ReceiverAccount.IDAccount < 0)
                    result = (WriteSinglePropertyToSaveInfos(_ReceiverAccount, "ReceiverAccount") == EnumSaveState.UNCHANGED) ? result : EnumSaveState.UPDATED;

                result = (WriteSinglePropertyToSaveInfos(_Currency, "Currency") == EnumSaveState.UNCHANGED) ? result : EnumSaveState.UPDATED;

                result = (WriteCollectionToSaveInfos(_InvoiceItems, "InvoiceItems") == EnumSaveState.UNCHANGED) ? result : EnumSaveState.UPDATED;
                result = (WriteCollectionToSaveInfos(_OrdersInInvoice, "OrdersInInvoice") == EnumSaveState.UNCHANGED) ? result : EnumSaveState.UPDATED;
                return result;
            }
            finally { _gettingSaveState = false; }
        }

        /// <summary>
        /// Adds the cached currency and both addresses when they are loaded, plus the two child
        /// collections, to the base inner-object list.
        /// </summary>
        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            if (_Currency != null) _innerObjects.Add(_Currency);
            if (_IssuerAddress != null) _innerObjects.Add(_IssuerAddress);
            if (_ReceiverAddress != null) _innerObjects.Add(_ReceiverAddress);

            RegisterInnerCollection(_InvoiceItems);
            RegisterInnerCollection(_OrdersInInvoice);
        }
    }
}
