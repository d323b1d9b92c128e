/*
 * Holds one log entry for a transfer to the electronic sales register as a business object whose
 * stored values live in an EetTransferRecordLogAttributes instance. Most getters call
 * CheckAttributes with the attribute's name before they read, and most setters pass the new value
 * through SetAttrribute. The constructor that takes a transfer record links that record and then
 * copies its amounts, VAT rates, flags, mode, date and document id into the entry. The other
 * constructors only hand their arguments to the base class. The link to the transfer record is
 * kept twice: as a cached object and as its key in the attributes.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Log entry for one transfer to the electronic sales register: a snapshot of the amounts and
    /// flags of an EetTransferRecord plus the codes and messages that came back.
    /// </summary>
    public class EetTransferRecordLog : BaseBusinessObject
    {
        /// <summary>
        /// Cached linked record. The IDTransferRecord setter replaces it with a newly built record,
        /// and the EETTransferRecord getter refreshes it through GetPropertyValue using the
        /// IDTransferRecord key.
        /// </summary>
        private EetTransferRecord _EETTransferRecord;

        /// <summary>
        /// Holds every stored value of the entry. The base class reaches it through the Attributes
        /// override below.
        /// </summary>
        EetTransferRecordLogAttributes _Attributes = new EetTransferRecordLogAttributes();

        protected override MicroCore.BaseAttributes Attributes { get { return _Attributes; } }

        /// <summary>
        /// Assigning a fresh attributes object discards all current values; the cached
        /// _EETTransferRecord field is not reset here.
        /// </summary>
        protected override void CreateAttributes() { _Attributes = new EetTransferRecordLogAttributes(); }

        /// <summary>
        /// Only the base constructor runs, so nothing is copied from a transfer record.
        /// </summary>
        public EetTransferRecordLog(BusinessCore core)
            : base(core)
        { }

        public EetTransferRecordLog(BusinessCore core, int primaryKey)
            : base(core, primaryKey)
        { }

        /// <summary>
        /// Builds a new log entry from a transfer record. The record is assigned first because
        /// CopyValuesFromTransferRecord reads every value through EETTransferRecord.
        /// </summary>
        public EetTransferRecordLog(BusinessCore core, EetTransferRecord inTransferRecord)
            : base(core)
        {
            // Assigning through the property also writes the record's IDTransferRecord into the
            // attributes.
            EETTransferRecord = inTransferRecord;
            // The copy runs inside the constructor, so a new entry already holds the record's
            // values before any caller can read it.
            CopyValuesFromTransferRecord();
        }

        public EetTransferRecordLog(BusinessCore core, MicroCore.ObjectAttributes objAttributes)
            : base(core, objAttributes)
        { }

        public EetTransferRecordLog(BusinessCore core, MicroCore.ObjectData objectData, string propertyName)
            : base(core, objectData, propertyName)
        { }


        #region Atributy

        /// <summary>
        /// There is no setter. The key comes from the attributes object through GetPrimaryKey after
        /// an unnamed attribute check.
        /// </summary>
        public int IDTransferRecordLog
        {
            get { CheckAttributes(); return _Attributes.GetPrimaryKey(); }
        }

        public int IDTransferRecord
        {
            get { CheckAttributes("IDTransferRecord"); return _Attributes.IDTransferRecord; }
            // Values of zero or below are ignored, so this setter can never clear the link. A
            // positive value reloads the linked record at once and marks an unchanged object as
            // updated.
            set
            {
                // For example, setting 42 builds a new EetTransferRecord for key 42, stores 42 and
                // turns UNCHANGED into UPDATED. Setting 0 or -1 leaves both the cached record and
                // the stored key as they were.
                if (value > 0)
                {
                    _EETTransferRecord = new EetTransferRecord(_BusinessCore, value);
                    _Attributes.IDTransferRecord = value;
                    // Only UNCHANGED is promoted; any other save state is kept as it is.
                    if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
                }
            }
        }
        public string UUID
        {
            get { CheckAttributes("UUID"); return _Attributes.UUID; }
            // SetAttrribute receives the field by reference, and its return value is assigned back
            // to the same field; the simple setters below follow the same pattern.
            set { _Attributes.UUID = SetAttrribute(ref _Attributes.UUID, value); }
        }
        /// <summary>
        /// The properties from here to EETTransferRecord carry ExchangeAttrs(true). TransferDocId
        /// and the properties after it do not, even though CopyValuesFromTransferRecord fills
        /// several of them.
        /// </summary>
        [ExchangeAttrs(true)]
        public double PaidAmount
        {
            get { CheckAttributes("PaidAmount"); return _Attributes.PaidAmount; }
            set { _Attributes.PaidAmount = SetAttrribute(ref _Attributes.PaidAmount, value); }
        }
        [ExchangeAttrs(true)]
        public DateTime TransferDate
        {
            get { CheckAttributes("TransferDate"); return _Attributes.TransferDate; }
            set { _Attributes.TransferDate = SetAttrribute(ref _Attributes.TransferDate, value); }
        }
        /// <summary>
        /// CreatedOn, SendOn, AnsweredOn and ServerDate are not copied from the transfer record, so
        /// they have to be set separately.
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime CreatedOn
        {
            get { CheckAttributes("CreatedOn"); return _Attributes.CreatedOn; }
            set { _Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn, value); }
        }
        [ExchangeAttrs(true)]
        public DateTime SendOn
        {
            get { CheckAttributes("SendOn"); return _Attributes.SendOn; }
            set { _Attributes.SendOn = SetAttrribute(ref _Attributes.SendOn, value); }
        }
        [ExchangeAttrs(true)]
        public DateTime AnsweredOn
        {
            get { CheckAttributes("AnsweredOn"); return _Attributes.AnsweredOn; }
            set { _Attributes.AnsweredOn = SetAttrribute(ref _Attributes.AnsweredOn, value); }
        }
        [ExchangeAttrs(true)]
        public DateTime ServerDate
        {
            get { CheckAttributes("ServerDate"); return _Attributes.ServerDate; }
            set { _Attributes.ServerDate = SetAttrribute(ref _Attributes.ServerDate, value); }
        }
        [ExchangeAttrs(true)]
        public bool IsPostponed
        {
            get { CheckAttributes("IsPostponed"); return _Attributes.IsPostponed; }
            set { _Attributes.IsPostponed = SetAttrribute(ref _Attributes.IsPostponed, value); }
        }
        [ExchangeAttrs(true)]
        public bool IsTest
        {
            get { CheckAttributes("IsTest"); return _Attributes.IsTest; }
            set { _Attributes.IsTest = SetAttrribute(ref _Attributes.IsTest, value); }
        }
        [ExchangeAttrs(true)]
        public bool InPlaygroundMode
        {
            get { CheckAttributes("InPlaygroundMode"); return _Attributes.InPlaygroundMode; }
            set { _Attributes.InPlaygroundMode = SetAttrribute(ref _Attributes.InPlaygroundMode, value); }
        }
        [ExchangeAttrs(true)]
        public string ReceivedTransferID
        {
            // ReceivedTransferID, SigningCode and SigningCodeDigest hold codes returned for the
            // transfer. None of the three is copied from the transfer record.
            get { CheckAttributes("ReceivedTransferID"); return _Attributes.ReceivedTransferID; }
            set { _Attributes.ReceivedTransferID = SetAttrribute(ref _Attributes.ReceivedTransferID, value); }
        }
        [ExchangeAttrs(true)]
        public string SigningCode
        {
            get { CheckAttributes("SigningCode"); return _Attributes.SigningCode; }
            set { _Attributes.SigningCode = SetAttrribute(ref _Attributes.SigningCode, value); }
        }
        [ExchangeAttrs(true)]
        public string SigningCodeDigest
        {
            get { CheckAttributes("SigningCodeDigest"); return _Attributes.SigningCodeDigest; }
            set { _Attributes.SigningCodeDigest = SetAttrribute(ref _Attributes.SigningCodeDigest, value); }
        }

        /// <summary>
        /// FIK, PKP and BKP are alias names that read and write the same attributes as
        /// ReceivedTransferID, SigningCode and SigningCodeDigest.
        /// </summary>
        public string FIK { get { return ReceivedTransferID; } set { ReceivedTransferID = value; } }
        public string PKP { get { return SigningCode; } set { SigningCode = value; } }
        public string BKP { get { return SigningCodeDigest; } set { SigningCodeDigest = value; } }

        [ExchangeAttrs(true)]
        public EetTransferRecord EETTransferRecord
        {
            // Assigning the getter's result back to the field keeps the cache current, so later
            // reads reuse what GetPropertyValue returned for the current IDTransferRecord key.
            get { return _EETTransferRecord = GetPropertyValue("EETTransferRecord", _EETTransferRecord, IDTransferRecord); }
            // Assigning null stores int.MinValue as the record key. Otherwise the key is taken
            // from the assigned record.
            set { _EETTransferRecord = SetProperty(_EETTransferRecord, value, ref _Attributes.IDTransferRecord, value != null ? value.IDTransferRecord : int.MinValue); }
        }

        /// <summary>
        /// TransferDocId reads and writes the attribute field TransferDocID; the property name and
        /// the field name differ only in case.
        /// </summary>
        public string TransferDocId { get { CheckAttributes("TransferDocId"); return _Attributes.TransferDocID; } set { _Attributes.TransferDocID = SetAttrribute(ref _Attributes.TransferDocID, value); } }
        /// <summary>
        /// The plain amount and VAT properties are stored snapshots. None of them is computed from
        /// another here, and each is copied one to one from the transfer record.
        /// </summary>
        public double AmountNoVAT { get { CheckAttributes("AmountNoVAT"); return _Attributes.AmountNoVAT; } set { _Attributes.AmountNoVAT = SetAttrribute(ref _Attributes.AmountNoVAT, value); } }
        public double AmountVAT1 { get { CheckAttributes("AmountVAT1"); return _Attributes.AmountVAT1; } set { _Attributes.AmountVAT1 = SetAttrribute(ref _Attributes.AmountVAT1, value); } }
        public double VAT1 { get { CheckAttributes("VAT1"); return _Attributes.VAT1; } set { _Attributes.VAT1 = SetAttrribute(ref _Attributes.VAT1, value); } }
        public double AmountVAT2 { get { CheckAttributes("AmountVAT2"); return _Attributes.AmountVAT2; } set { _Attributes.AmountVAT2 = SetAttrribute(ref _Attributes.AmountVAT2, value); } }
        public double VAT2 { get { CheckAttributes("VAT2"); return _Attributes.VAT2; } set { _Attributes.VAT2 = SetAttrribute(ref _Attributes.VAT2, value); } }
        public double AmountVAT3 { get { CheckAttributes("AmountVAT3"); return _Attributes.AmountVAT3; } set { _Attributes.AmountVAT3 = SetAttrribute(ref _Attributes.AmountVAT3, value); } }
        public double VAT3 { get { CheckAttributes("VAT3"); return _Attributes.VAT3; } set { _Attributes.VAT3 = SetAttrribute(ref _Attributes.VAT3, value); } }
        public double AmountForNextUse { get { CheckAttributes("AmountForNextUse"); return _Attributes.AmountForNextUse; } set { _Attributes.AmountForNextUse = SetAttrribute(ref _Attributes.AmountForNextUse, value); } }
        public double NextUseAmount { get { CheckAttributes("NextUseAmount"); return _Attributes.NextUseAmount; } set { _Attributes.NextUseAmount = SetAttrribute(ref _Attributes.NextUseAmount, value); } }
        /// <summary>
        /// The attribute check uses the name "Mode" even though the value comes from State. State
        /// is stored as a short and cast to the enum on read.
        /// </summary>
        public EetTransferRecordState State { get { CheckAttributes("Mode"); return (EetTransferRecordState)_Attributes.State; } set { _Attributes.State = SetAttrribute(ref _Attributes.State, (short)value); } }
        public short Mode { get { CheckAttributes("Mode"); return _Attributes.Mode; } set { _Attributes.Mode = SetAttrribute(ref _Attributes.Mode, value); } }
        public bool IsWarning { get { CheckAttributes("IsWarning"); return _Attributes.IsWarning; } set { _Attributes.IsWarning = SetAttrribute(ref _Attributes.IsWarning, value); } }
        public bool ServerAsTest { get { CheckAttributes("ServerAsTest"); return _Attributes.ServerAsTest; } set { _Attributes.ServerAsTest = SetAttrribute(ref _Attributes.ServerAsTest, value); } }
        /// <summary>
        /// Warnings, Errors, Response and Message are not set by CopyValuesFromTransferRecord, so
        /// they are filled separately.
        /// </summary>
        public string Warnings { get { CheckAttributes("Warnings"); return _Attributes.Warnings; } set { _Attributes.Warnings = SetAttrribute(ref _Attributes.Warnings, value); } }
        public string Errors { get { CheckAttributes("Errors"); return _Attributes.Errors; } set { _Attributes.Errors = SetAttrribute(ref _Attributes.Errors, value); } }
        public string Response { get { CheckAttributes("Response"); return _Attributes.Response; } set { _Attributes.Response = SetAttrribute(ref _Attributes.Response, value); } }
        public string Message { get { CheckAttributes("Message"); return _Attributes.Message; } set { _Attributes.Message = SetAttrribute(ref _Attributes.Message, value); } }
        #endregion

        /// <summary>
        /// Copies the amounts, VAT rates and flags from the linked transfer record. PrefillValues
        /// runs first so the copied values overwrite whatever it set. This must not run before
        /// EETTransferRecord is assigned.
        /// </summary>
        private void CopyValuesFromTransferRecord()
        {
            PrefillValues();

            // Each read goes through the EETTransferRecord getter, so every line calls
            // GetPropertyValue again. Each assignment runs through the same SetAttrribute setter
            // that an outside caller would use.
            PaidAmount = EETTransferRecord.PaidAmount;
            AmountNoVAT = EETTransferRecord.AmountNoVAT;
            AmountVAT1 = EETTransferRecord.AmountVAT1;
            VAT1 = EETTransferRecord.VAT1;
            AmountVAT2 = EETTransferRecord.AmountVAT2;
            VAT2 = EETTransferRecord.VAT2;
            AmountVAT3 = EETTransferRecord.AmountVAT3;
            VAT3 = EETTransferRecord.VAT3;
            AmountForNextUse = EETTransferRecord.AmountForNextUse;
            NextUseAmount = EETTransferRecord.NextUseAmount;
            IsPostponed = EETTransferRecord.IsPostponed;
            IsTest = EETTransferRecord.IsTest;
            InPlaygroundMode = EETTransferRecord.InPlaygroundMode;
            // Mode is copied as a raw short. State is left untouched by this copy.
            Mode = EETTransferRecord.Mode;
            TransferDate = EETTransferRecord.TransferDate;
            TransferDocId = EETTransferRecord.TransferDocId;
        }
    }
}
