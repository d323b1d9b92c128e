/*
 * Models one record of an order payment's transfer to an EET provider, with its request data,
 * signing codes, amounts per VAT bucket, status and log history. All persisted values live in one
 * attributes object: getters call CheckAttributes before reading it, and setters go through
 * SetAttrribute, which returns the value to store. The Order, OrderPaymentMethod and EetProvider
 * references are cached objects keyed by IDs held in the attributes. The two FillValuesByOrder
 * methods derive the amount and VAT fields from the linked Order and a currency rate. Log entries
 * are appended with CreateLogItem and saved together with the record in SaveAttrs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class EetTransferRecord : BaseBusinessObject
    {
        /// <summary>
        /// Holds every persisted column value; CreateAttributes replaces it with a fresh, empty
        /// instance.
        /// </summary>
        private EetTransferRecordAttributes _Attributes=new EetTransferRecordAttributes();
        /// <summary>
        /// Cached referenced objects; the ID setters build them by key at once, and the object
        /// getters refresh them through GetPropertyValue with the ID stored in the attributes.
        /// </summary>
        private Order _Order;
        private OrderPaymentMethod _OrderPaymentMethod;
        private EetProvider _EetProvider;
        /// <summary>
        /// Stays null until the TransferRecordLog property is first read, so a record whose log was
        /// never touched does not create or save one.
        /// </summary>
        private EetTransferRecordLogCollection _TransferRecordLog;

        protected override void CreateAttributes()
        {
            _Attributes = new EetTransferRecordAttributes();
        }
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        #region BaseBusinessObject class methods implementation
        /// <summary>
        /// Writes the record's own attributes first and then the log collection, so log rows are
        /// saved after their owning record; an untouched (null) log is skipped.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
  	        base.SaveAttrs(CheckVersion);
	        if (_TransferRecordLog!=null) _TransferRecordLog.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// Any change in the log collection marks the record UPDATED even when its own fields are
        /// unchanged, e.g. base state UNCHANGED plus one added log item gives UPDATED; otherwise
        /// the base state is kept.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState result = base.GetPropertiesState();
		    result = (WriteCollectionToSaveInfos(_TransferRecordLog, "TransferRecordLog")==EnumSaveState.UNCHANGED?result:EnumSaveState.UPDATED);
	        return result;
        }
        #endregion

        #region Constructors
        public EetTransferRecord(BusinessCore core): base(core){}
        public EetTransferRecord(BusinessCore core, int primaryKey): base(core, primaryKey){}
        public EetTransferRecord(BusinessCore core, ObjectAttributes objAttributes): base(core, objAttributes){}
        public EetTransferRecord(BusinessCore core, ObjectData objectData, string propertyName) : base(core, objectData, propertyName) { }
        /// <summary>
        /// Builds an empty object through the base constructor and then loads it by its guid.
        /// </summary>
        public EetTransferRecord(BusinessCore core, Guid guid): base(core)
        {
            LoadByGuid(guid);
        }
        public EetTransferRecord(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {}

        public EetTransferRecord(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }
        #endregion



        #region IDs and references
        /// <summary>
        /// Read-only; the key comes from the attributes, so it exists only for a loaded or saved
        /// record.
        /// </summary>
        public int IDTransferRecord
        {
            get
            {
                CheckAttributes("IDTransferRecord");
                return _Attributes.GetPrimaryKey();
            }
        }
        /// <summary>
        /// The setter silently ignores zero and negative values, so 0 or int.MinValue leaves both
        /// the stored ID and the cached Order unchanged. A positive value constructs the Order by
        /// key straight away and flips the save state from UNCHANGED to UPDATED directly, without
        /// going through SetAttrribute.
        /// </summary>
        public int IDOrder {
            get {
                CheckAttributes("IDOrder");
                return _Attributes.IDOrder;
            }
            set
            {
                if (value > 0)
                {
                    _Order = new Order(_BusinessCore, value);
                    _Attributes.IDOrder = value;
                    if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
                }
            }
        }
        /// <summary>
        /// Same rules as IDOrder: only positive IDs are accepted, the payment method object is
        /// built at once, and an unchanged record becomes UPDATED.
        /// </summary>
        public int IDOrderPaymentMethod
        {
            get
            {
                CheckAttributes("IDOrderPaymentMethod");
                return _Attributes.IDOrderPaymentMethod;
            }
            set
            {
                if (value > 0)
                {
                    _OrderPaymentMethod = new OrderPaymentMethod(_BusinessCore, value);
                    _Attributes.IDOrderPaymentMethod = value;
                    if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
                }
            }
        }
        /// <summary>
        /// Same rules as IDOrder: only positive IDs are accepted, the provider object is built at
        /// once, and an unchanged record becomes UPDATED.
        /// </summary>
        public int IDEETProvider
        {
            get
            {
                CheckAttributes("IDEETProvider");
                return _Attributes.IDEETProvider;
            }
            set
            {
                if (value > 0)
                {
                    _EetProvider = new EetProvider(_BusinessCore, value);
                    _Attributes.IDEETProvider = value;
                    if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
                }
            }
        }
        #endregion

        #region Data fields access
        /// <summary>
        /// Unlike the other getters, this one calls CheckAttributes without an attribute name.
        /// </summary>
        public Guid guid
        {
            get
            {
                CheckAttributes();
                return _Attributes.guid;
            }
            set
            {
                _Attributes.guid = SetAttrribute(ref _Attributes.guid, value);
            }
        }

        public string UUID
        {
        get
        {
            CheckAttributes("UUID");
            return _Attributes.UUID;
        }
        set
        {
            _Attributes.UUID = SetAttrribute(ref _Attributes.UUID, value);
        }
        }
        [ExchangeAttrs(true)]
        public double PaidAmount
        {
            get
            {
                CheckAttributes("PaidAmount");
                return _Attributes.PaidAmount;
            }
            set
            {
                _Attributes.PaidAmount = SetAttrribute(ref _Attributes.PaidAmount, value);
            }
        }
        [ExchangeAttrs(true)]
        public DateTime TransferDate
        {
            get
            {
                CheckAttributes("TransferDate");
                return _Attributes.TransferDate;
            }
            set
            {
                _Attributes.TransferDate = SetAttrribute(ref _Attributes.TransferDate, value);
            }
        }

        [ExchangeAttrs(true)]
        public DateTime CreatedOn
        {
            get
            {
                CheckAttributes("CreatedOn");
                return _Attributes.CreatedOn;
            }
            set
            {
                _Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn, value);
            }
        }
        [ExchangeAttrs(true)]
        public DateTime SendOn
        {
            get
            {
                CheckAttributes("SendOn");
                return _Attributes.SendOn;
            }
            set
            {
                _Attributes.SendOn = SetAttrribute(ref _Attributes.SendOn, value);
            }
        }
        [ExchangeAttrs(true)]
        public DateTime ServerDate {
            get {
                CheckAttributes("ServerDate");
                return _Attributes.ServerDate;
            }
            set {
                _Attributes.ServerDate = SetAttrribute(ref _Attributes.ServerDate, value);
            }
        }

        [ExchangeAttrs(true)]
        public bool IsPostponed
        {
            get
            {
                CheckAttributes("IsPostponed");
                return _Attributes.IsPostponed;
            }
            set
            {
                _Attributes.IsPostponed = SetAttrribute(ref _Attributes.IsPostponed, value);
            }
        }
        [ExchangeAttrs(true)]
        public bool IsTest
        {
            get
            {
                CheckAttributes("IsTest");
                return _Attributes.IsTest;
            }
            set
            {
                _Attributes.IsTest = SetAttrribute(ref _Attributes.IsTest, value);
            }
        }
        [ExchangeAttrs(true)]
        public bool InPlaygroundMode
        {
        get
        {
            CheckAttributes("InPlaygroundMode");
            return _Attributes.InPlaygroundMode;
        }
        set
        {
            _Attributes.InPlaygroundMode = SetAttrribute(ref _Attributes.InPlaygroundMode, value);
        }
        }
        [ExchangeAttrs(true)]
        public string ReceivedTransferID
        {
            get
            {
                CheckAttributes("ReceivedTransferID");
                return _Attributes.ReceivedTransferID;
            }
            set
            {
                _Attributes.ReceivedTransferID = SetAttrribute(ref _Attributes.ReceivedTransferID, value);
            }
        }
        [ExchangeAttrs(true)]
        public string SigningCode
        {
            get
            {
                CheckAttributes("SigningCode");
                return _Attributes.SigningCode;
            }
            set
            {
                _Attributes.SigningCode = SetAttrribute(ref _Attributes.SigningCode, value);
            }
        }
        [ExchangeAttrs(true)]
        public string SigningCodeDigest
        {
            get
            {
                CheckAttributes("SigningCodeDigest");
                return _Attributes.SigningCodeDigest;
            }
            set
            {
                _Attributes.SigningCodeDigest = SetAttrribute(ref _Attributes.SigningCodeDigest, value);
            }
        }

        /// <summary>
        /// Alias of ReceivedTransferID; reads and writes pass through that property, so they share
        /// its storage and change tracking.
        /// </summary>
        public string FIK
        {
            get { return ReceivedTransferID; }
            set { ReceivedTransferID = value; }
        }
        /// <summary>
        /// Alias of SigningCode, sharing its storage and change tracking.
        /// </summary>
        public string PKP
        {
            get { return SigningCode; }
            set { SigningCode = value; }
        }
        /// <summary>
        /// Alias of SigningCodeDigest, sharing its storage and change tracking.
        /// </summary>
        public string BKP
        {
            get { return SigningCodeDigest; }
            set { SigningCodeDigest = value; }
        }
        /// <summary>
        /// The getter turns every exception into null, including EPrimaryKeyIsNull when no order is
        /// linked, so callers must null-check. The setter stores the order's own IDOrder, or
        /// int.MinValue when given null.
        /// </summary>
        [ExchangeAttrs(true)]
        public Order Order
        {
            get
            {
                try
                {
                    return _Order = GetPropertyValue("Order", _Order, IDOrder);
                }
                catch (EPrimaryKeyIsNull)
                {
                    return null;
                }
                catch (Exception) { return null; }
            }
            set
            {
                _Order = SetProperty<Order>(_Order, value, ref _Attributes.IDOrder, value != null ? value.IDOrder : int.MinValue);
            }
        }
        /// <summary>
        /// The getter swallows every exception and returns null. Setting null stores int.MinValue
        /// as the ID.
        /// </summary>
        [ExchangeAttrs(true)]
        public OrderPaymentMethod OrderPaymentMethod
        {
            get
            {
                try
                {
                    return _OrderPaymentMethod = GetPropertyValue("OrderPaymentMethod", _OrderPaymentMethod, IDOrderPaymentMethod);
                }
                catch { return null; }
            }
            set
            {
                _OrderPaymentMethod = SetProperty<OrderPaymentMethod>(_OrderPaymentMethod, value, ref _Attributes.IDOrderPaymentMethod, value != null ? value.IDOrderPaymentMethod : int.MinValue);
            }
        }
        /// <summary>
        /// Unlike Order and OrderPaymentMethod, the getter has no catch, so a failed lookup
        /// propagates to the caller.
        /// </summary>
        public EetProvider EetProvider
        {
            get
            {
                return _EetProvider = GetPropertyValue("EetProvider", _EetProvider, IDEETProvider);
            }
            set
            {
                _EetProvider = SetProperty<EetProvider>(_EetProvider, value, ref _Attributes.IDEETProvider, value != null ? value.IDEETProvider : int.MinValue);
            }
        }

        public string TransferDocId
        {
            get
            {
                CheckAttributes("TransferDocId");
                return _Attributes.TransferDocID;
            }
            set
            {
                _Attributes.TransferDocID = SetAttrribute(ref _Attributes.TransferDocID, value);
            }
        }

        public double AmountNoVAT
        {
            get
            {
                CheckAttributes("AmountNoVAT");
                return _Attributes.AmountNoVAT;
            }
            set
            {
                _Attributes.AmountNoVAT = SetAttrribute(ref _Attributes.AmountNoVAT, value);
            }
        }
        public double AmountVAT1
        {
            get
            {
                CheckAttributes("AmountVAT1");
                return _Attributes.AmountVAT1;
            }
            set
            {
                _Attributes.AmountVAT1 = SetAttrribute(ref _Attributes.AmountVAT1, value);
            }
        }
        public double VAT1
        {
            get
            {
                CheckAttributes("VAT1");
                return _Attributes.VAT1;
            }
            set
            {
                _Attributes.VAT1 = SetAttrribute(ref _Attributes.VAT1, value);
            }
        }
        public double AmountVAT2
        {
            get
            {
                CheckAttributes("AmountVAT2");
                return _Attributes.AmountVAT2;
            }
            set
            {
                _Attributes.AmountVAT2 = SetAttrribute(ref _Attributes.AmountVAT2, value);
            }
        }
        public double VAT2
        {
            get
            {
                CheckAttributes("VAT2");
                return _Attributes.VAT2;
            }
            set
            {
                _Attributes.VAT2 = SetAttrribute(ref _Attributes.VAT2, value);
            }
        }
        public double AmountVAT3
        {
            get
            {
                CheckAttributes("AmountVAT3");
                return _Attributes.AmountVAT3;
            }
            set
            {
                _Attributes.AmountVAT3 = SetAttrribute(ref _Attributes.AmountVAT3, value);
            }
        }
        public double VAT3
        {
            get
            {
                CheckAttributes("VAT3");
                return _Attributes.VAT3;
            }
            set
            {
                _Attributes.VAT3 = SetAttrribute(ref _Attributes.VAT3, value);
            }
        }
        public double AmountForNextUse
        {
            get
            {
                CheckAttributes("AmountForNextUse");
                return _Attributes.AmountForNextUse;
            }
            set
            {
                _Attributes.AmountForNextUse = SetAttrribute(ref _Attributes.AmountForNextUse, value);
            }
        }
        public double NextUseAmount
        {
            get
            {
                CheckAttributes("NextUseAmount");
                return _Attributes.NextUseAmount;
            }
            set
            {
                _Attributes.NextUseAmount = SetAttrribute(ref _Attributes.NextUseAmount, value);
            }
        }
        public double UsedAmount1
        {
            get
            {
                CheckAttributes("UsedAmount1");
                return _Attributes.UsedAmount1;
            }
            set
            {
                _Attributes.UsedAmount1 = SetAttrribute(ref _Attributes.UsedAmount1, value);
            }
        }
        public double UsedAmount2
        {
            get
            {
                CheckAttributes("UsedAmount2");
                return _Attributes.UsedAmount2;
            }
            set
            {
                _Attributes.UsedAmount2 = SetAttrribute(ref _Attributes.UsedAmount2, value);
            }
        }
        public double UsedAmount3
        {
            get
            {
                CheckAttributes("UsedAmount3");
                return _Attributes.UsedAmount3;
            }
            set
            {
                _Attributes.UsedAmount3 = SetAttrribute(ref _Attributes.UsedAmount3, value);
            }
        }

        /// <summary>
        /// Stored as a short in the attributes; the getter casts it to the enum and the setter
        /// casts the enum back to short.
        /// </summary>
        public EetTransferRecordState State
        {
            get
            {
                CheckAttributes("Mode");
                return (EetTransferRecordState)_Attributes.State;  
            }
            set
            {
                _Attributes.State = SetAttrribute(ref _Attributes.State, (short)value);
            }
        }
        public short Mode
        {
            get
            {
                CheckAttributes("Mode");
                return _Attributes.Mode;
            }
            set
            {
                _Attributes.Mode = SetAttrribute(ref _Attributes.Mode, value);
            }
        }
        public bool IsWarning
        {
            get
            {
                CheckAttributes("IsWarning");
                return _Attributes.IsWarning;
            }
            set
            {
                _Attributes.IsWarning = SetAttrribute(ref _Attributes.IsWarning, value);
            }
        }

		public bool ServerAsTest {
			get {
				CheckAttributes("ServerAsTest");
				return _Attributes.ServerAsTest;
			}
			set {
				_Attributes.ServerAsTest = SetAttrribute(ref _Attributes.ServerAsTest, value);
			}
		}
        public string Warnings
        {
            get
            {
                CheckAttributes("Warnings");
                return _Attributes.Warnings;
            }
            set
            {
                _Attributes.Warnings = SetAttrribute(ref _Attributes.Warnings, value);
            }
        }
        public string Errors
        {
            get
            {
                CheckAttributes("Errors");
                return _Attributes.Errors;
            }
            set
            {
                _Attributes.Errors = SetAttrribute(ref _Attributes.Errors, value);
            }
        }
        

        public string DataHash
        {
            get
            {
                CheckAttributes("DataHash");
                return _Attributes.DataHash;
            }
            set
            {
                _Attributes.DataHash = SetAttrribute(ref _Attributes.DataHash, value);
            }
        }
        public string CertHash
        {
            get
            {
                CheckAttributes("CertHash");
                return _Attributes.CertHash;
            }
            set
            {
                _Attributes.CertHash = SetAttrribute(ref _Attributes.CertHash, value);
            }
        }




		public string Str1 {
			get {
				CheckAttributes("Str1");
				return _Attributes.Str1;
			}
			set {
				_Attributes.Str1 = SetAttrribute(ref _Attributes.Str1, value);
			}
		}
		public string Str2 {
			get {
				CheckAttributes("Str2");
				return _Attributes.Str2;
			}
			set {
				_Attributes.Str2 = SetAttrribute(ref _Attributes.Str2, value);
			}
		}
		public string Str3 {
			get {
				CheckAttributes("Str3");
				return _Attributes.Str3;
			}
			set {
				_Attributes.Str3 = SetAttrribute(ref _Attributes.Str3, value);
			}
		}


        public double OriginalAmount
        {
            get
            {
                CheckAttributes("OriginalAmount");
                return _Attributes.OriginalAmount;
            }
            set
            {
                _Attributes.OriginalAmount = SetAttrribute(ref _Attributes.OriginalAmount, value);
            }
        }
        public double RateToMainCurrency
        {
            get
            {
                CheckAttributes("RateToMainCurrency");
                return _Attributes.RateToMainCurrency;
            }
            set
            {
                _Attributes.RateToMainCurrency = SetAttrribute(ref _Attributes.RateToMainCurrency, value);
            }
        }
        public string OriginalCurrency
        {
            get
            {
                CheckAttributes("OriginalCurrency");
                return _Attributes.OriginalCurrency;
            }
            set
            {
                _Attributes.OriginalCurrency = SetAttrribute(ref _Attributes.OriginalCurrency, value);
            }
        }
        public string Remark
        {
            get
            {
                CheckAttributes("Remark");
                return _Attributes.Remark;
            }
            set
            {
                _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value);
            }
        }

        public bool Repeat
        {
            get
            {
                CheckAttributes("Repeat");
                return _Attributes.Repeat;
            }
            set
            {
                _Attributes.Repeat = SetAttrribute(ref _Attributes.Repeat, value);
            }
        }
        /// <summary>
        /// Persisted as a short and cast to and from EetTransferType.
        /// </summary>
        public EetTransferType TransferType
        {
            get
            {
                CheckAttributes("TransferType");
                return (EetTransferType)_Attributes.TransferType;
            }
            set
            {
                _Attributes.TransferType = SetAttrribute(ref _Attributes.TransferType, (short)value);
            }
        }
        /// <summary>
        /// Persisted as a short and cast to and from EnumEetInsertMethod.
        /// </summary>
        public EnumEetInsertMethod InsertMethod {
            get {
                CheckAttributes("InsertMethod");
                return (EnumEetInsertMethod)_Attributes.InsertMethod;
            }
            set {
                _Attributes.InsertMethod = SetAttrribute(ref _Attributes.InsertMethod, (short)value);
            }
        }

        public short Reason
        {
            get
            {
                CheckAttributes("Reason");
                return _Attributes.Reason;
            }
            set
            {
                _Attributes.Reason = SetAttrribute(ref _Attributes.Reason, value);
            }
        }
        public string InsertedBy
        {
            get
            {
                CheckAttributes("InsertedBy");
                return _Attributes.InsertedBy;
            }
            set
            {
                _Attributes.InsertedBy = SetAttrribute(ref _Attributes.InsertedBy, value);
            }
        }
        #endregion

        #region sub-items
        /// <summary>
        /// Created lazily as the owner-bound EetTransferRecordLogCollectionForTransfer under the
        /// name "EETTransferRecordLog"; once created it takes part in SaveAttrs and
        /// GetPropertiesState.
        /// </summary>
        public EetTransferRecordLogCollection TransferRecordLog
        {
            get
            {
                if (_TransferRecordLog == null) _TransferRecordLog = new EetTransferRecordLogCollectionForTransfer(_BusinessCore, "EETTransferRecordLog", this);
                return _TransferRecordLog;
            }
        }
        #endregion
        #region helper for filling basic values
        /// <summary>
        /// Fills currency, amounts and VAT buckets from the linked Order, converting each amount to
        /// the main currency by multiplying by rateToMainCurrency. Example: an order total of 100
        /// at rate 25 gives OriginalAmount 100 and PaidAmount 2500. When the shop is not a VAT
        /// payer, the VAT and no-VAT fields keep whatever values they already had. Order must
        /// resolve to a non-null object, or the first line throws.
        /// </summary>
        public void FillValuesByOrder(double rateToMainCurrency)
        {
            OriginalCurrency = Order.CurrencyTextCode;
            OriginalAmount = Order.CustomerPriceAndPostagePackingWithVAT;
            RateToMainCurrency = rateToMainCurrency;

            // Uses the order total including postage and packing, the same figure as
            // OriginalAmount, multiplied by the rate.
            PaidAmount = Order.CustomerPriceAndPostagePackingWithVAT * rateToMainCurrency;

            // Buckets 1 to 3 come from the standard, reduced and second reduced rates, each looked
            // up by code within the current user's nest.
            if (_BusinessCore.PriceModule.IAmTaxPayer)
            {
                #region VAT Calculation
                VATRate VATStandartRate = new VATRate(_BusinessCore, "VATRATE_STANDARD", _BusinessCore.UserSession.UserNest.IDNest, true);
                int standardRateID = VATStandartRate.IDVATRate;
                // Each bucket holds the base amount without VAT in AmountVATn and the VAT itself
                // in VATn, both taken for one rate ID and converted to the main currency.
                AmountVAT1 = Order.GetPriceSumWithoutVATForVATRate(standardRateID) * rateToMainCurrency;
                VAT1 = Order.GetVATSumForVATRate(standardRateID) * rateToMainCurrency;

                VATRate VATReducedRate = new VATRate(_BusinessCore, "VATRATE_REDUCED", _BusinessCore.UserSession.UserNest.IDNest, false);
                if (VATReducedRate != null)
                {
                    int reducedRateID = VATReducedRate.IDVATRate;
                    AmountVAT2 = Order.GetPriceSumWithoutVATForVATRate(reducedRateID) * rateToMainCurrency;
                    VAT2 = Order.GetVATSumForVATRate(reducedRateID) * rateToMainCurrency;
                }

                // If the second reduced rate does not exist, the lookup throws EdbItmNotExists and
                // bucket 3 is set to zero. The reduced-rate lookup above has no such catch, so its
                // failure propagates out of the method.
                try
                {
                    VATRate VATReduced2Rate = new VATRate(_BusinessCore, "VATRATE_REDUCED2", _BusinessCore.UserSession.UserNest.IDNest, false);
                    if (VATReduced2Rate != null)
                    {
                        int reducedRate2ID = VATReduced2Rate.IDVATRate;
                        AmountVAT3 = Order.GetPriceSumWithoutVATForVATRate(reducedRate2ID) * rateToMainCurrency;
                        VAT3 = Order.GetVATSumForVATRate(reducedRate2ID) * rateToMainCurrency;
                    }
                }
                catch (EdbItmNotExists) 
                {
                    AmountVAT3 = 0;
                    VAT3 = 0;
                }

                // Order items without VAT are summed separately from the three buckets.
                AmountNoVAT = Order.GetPriceWithNoVat() * rateToMainCurrency;
                #endregion
            }
            else
            {
            }
        }

        /// <summary>
        /// Fills the same fields as FillValuesByOrder, but it picks VAT rates by their numeric
        /// value in vatCountry rather than by rate code. Each bucket may span several rate IDs that
        /// share that value.
        /// </summary>
        public void FillValuesByOrderEx( double rateToMainCurrency, Country vatCountry, double vatRate1, double vatRate2, double vatRate3)
        {
            OriginalCurrency = Order.CurrencyTextCode;
            OriginalAmount = Order.CustomerPriceAndPostagePackingWithVAT;
            RateToMainCurrency = rateToMainCurrency;

            PaidAmount = Order.CustomerPriceAndPostagePackingWithVAT * rateToMainCurrency;

            if (_BusinessCore.PriceModule.IAmTaxPayer)
            {
                
                #region VAT Calculation
                // Bucket 1 is computed even when no rate ID matches; the Order methods then
                // receive an empty array along with the rate value.
                int[] rateIDs1 = getIDVatRatesForValue(vatRate1, vatCountry);
                AmountVAT1 = Order.GetPriceSumWithoutVATForVATRates(rateIDs1, vatRate1) * rateToMainCurrency;
                VAT1 = Order.GetVATSumForVATRates(rateIDs1, vatRate1) * rateToMainCurrency;

                int[] rateIDs2 = getIDVatRatesForValue(vatRate2, vatCountry);
                // Buckets 2 and 3 are set to zero when no rate in the country matches the
                // requested value.
                if (rateIDs2.Length > 0)
                {
                    AmountVAT2 = Order.GetPriceSumWithoutVATForVATRates(rateIDs2, vatRate2) * rateToMainCurrency;
                    VAT2 = Order.GetVATSumForVATRates(rateIDs2, vatRate2) * rateToMainCurrency;
                }
                else
                {
                    AmountVAT2 = 0;
                    VAT2 = 0;
                }

                int[] rateIDs3 = getIDVatRatesForValue(vatRate3, vatCountry);
                if (rateIDs3.Length > 0)
                {
                    AmountVAT3 = Order.GetPriceSumWithoutVATForVATRates(rateIDs3, vatRate3) * rateToMainCurrency;
                    VAT3 = Order.GetVATSumForVATRates(rateIDs3, vatRate3) * rateToMainCurrency;
                }
                else
                {
                    AmountVAT3 = 0;
                    VAT3 = 0;
                }

                AmountNoVAT = Order.GetPriceWithNoVat() * rateToMainCurrency;
                #endregion
            }
            else
            {
            }
        }

        /// <summary>
        /// Scans every VAT rate from the business core and keeps those whose rate for vatCountry
        /// lies within 0.5 of vatRateValue. Example: a value of 21 with country rates 21, 15 and 10
        /// returns only the first rate's ID. Rates that have no entry for the country are skipped,
        /// and an empty array means no match.
        /// </summary>
        private int[] getIDVatRatesForValue(double vatRateValue, Country vatCountry)
        { 
            List<int> result = new List<int>();

            VATRateCollection rates = _BusinessCore.GetVatRates();
            for (int i = 0; i < rates.Count; i++)
            {
                VATRate rate = rates[i];
                CountryVATRate countryRate = rate.CountryVATRates.FindValueByCountry(vatCountry.IDCountry);
                if (countryRate != null && compareRateValue(countryRate.Rate, vatRateValue) == 0)
                {
                    result.Add(rate.IDVATRate);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns 0 when the two rates differ by less than 0.5, otherwise the sign of rate1 -
        /// rate2. Examples: 20.6 vs 21 gives a difference of 0.4 and returns 0; 20.4 vs 21 gives
        /// 0.6 and returns -1.
        /// </summary>
        private int compareRateValue(double rate1, double rate2)
        {
            // Because of EET is base unit now percent units.
            // Difference 0.5 is considered to be the same
            if ( Math.Abs(rate1 - rate2) < 0.5)
                return 0;

            if (rate1 > rate2)
                return 1;
            else
                return -1;
        }
        #endregion
        #region helper for other user operations

        /// <summary>
        /// Create new instance of log item, add it to collection and return it to caller to fill data.
        /// Set State to EetTransferRecordState.INSERTED
        /// </summary>
        /// <returns></returns>
        public EetTransferRecordLog CreateLogItem()
        {
            EetTransferRecordLog logItem = new EetTransferRecordLog(_BusinessCore,this);
            // Stamped with local time, not UTC.
            logItem.CreatedOn = DateTime.Now;

            // Goes through the TransferRecordLog property so that the collection is created on
            // first use and later saved with the record.
            TransferRecordLog.Add(logItem);
            // The INSERTED state is set on the new log item, not on the record, after the item is
            // added.
            logItem.State = EetTransferRecordState.INSERTED;
            return logItem;
        }
        #endregion
        #region helper properties

        /// <summary>
        /// Returns the item at the highest index, or null for an empty log; reading it creates the
        /// log collection if needed.
        /// </summary>
        public EetTransferRecordLog LastTransferRecordLog
        {
            get
            {
                if (TransferRecordLog.Count > 0) return TransferRecordLog[TransferRecordLog.Count-1];
                else return null;
            }
        }

        /// <summary>
        /// Appends msg with a ", " separator unless Remark is null or empty. Example: Remark "a"
        /// plus msg "b" gives "a, b". Each of the two assignments passes through the Remark setter.
        /// </summary>
        public void AddRemark(String msg)
        {
            if (!String.IsNullOrEmpty(Remark))
            {
                Remark += ", ";
                Remark += msg;
            }
            else Remark = msg;
        }

        /// <summary>
        /// CANCELLED and SUCCESS always count as finished. REQUEST_DENIED and CREATION_FAILED count
        /// as finished only when Repeat is false. Every other state counts as unfinished.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                if (State == EetTransferRecordState.CANCELLED)
                    return true;

                if (State == EetTransferRecordState.SUCCESS)
                    return true;

                if (State == EetTransferRecordState.REQUEST_DENIED || State == EetTransferRecordState.CREATION_FAILED)
                    return !Repeat;

                else return false;
            }
        }


        /// <summary>
        /// Returns null when the Order getter yields null, including when its lookup threw.
        /// </summary>
        public string OrderDocumentNumber
        {
            get
            {
                if (Order != null)
                    return Order.DocumentNumber;

                return null;
            }
        }

        /// <summary>
        /// Needs both the order payment method and its PaymentMethod; returns null if either is
        /// missing.
        /// </summary>
        public String PaymentName
        {
            get
            {
                if (OrderPaymentMethod != null && OrderPaymentMethod.PaymentMethod != null)
                    return OrderPaymentMethod.PaymentMethod.Name;

                return null;
            }
        }

        #endregion
    }
}
