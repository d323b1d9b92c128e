/*
 * Defines ProcessingReasonKind, a saved business object. Its values live in a private attribute
 * class and are read and written through properties built on CheckAttributes and SetAttrribute.
 * Related objects (two processing reasons and a legal title) are held as IDs, with lazily fetched
 * object references kept alongside them. Its rules form a lazily created child collection that is
 * saved together with the kind. DataInputEventList converts the kind's event list to and from a
 * ';'-separated string of enum numbers, which CanAssign reads to decide assignment.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Kind of personal data processing (a code with language texts); the processing reasons of a
    /// data holder are assigned per kind.
    /// </summary>
    public class ProcessingReasonKind : LangISObjectBase
    {
        /// <summary>
        /// Cached objects for the related IDs; GetPropertyValue and SetProperty in the reference
        /// properties take and return these caches along with the attribute IDs.
        /// </summary>
        private ProcessingReason _ProcessingReason;
        private ProcessingReason _AccountProcessingReason;
        private LegalTitle _LegalTitle;
        /// <summary>
        /// Created only on first access to Rules; while it is null, SaveAttrs skips the rules.
        /// </summary>
        private ProcessingReasonRuleCollectionForReasonKind _Rules;

        protected override void CreateAttributes()
        {
            // Supplies the attribute holder; MyAttributes casts _Attributes back to this type to
            // reach its fields.
            _Attributes = new ProcessingReasonKindAttributes();
        }
        /// <summary>
        /// Returns the same _Attributes object, typed as BaseAttributes for the base class.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        private ProcessingReasonKindAttributes MyAttributes
        {
            get { return (ProcessingReasonKindAttributes)_Attributes; }
        }

        #region ObjectAttributes
        /// <summary>
        /// Holds the field values as stored. Int32.MinValue marks an unset integer or reference ID,
        /// DBEngine.DATETIME_NULL_VALUE marks an unset date, and enum properties are kept as short
        /// numbers.
        /// </summary>
        private class ProcessingReasonKindAttributes : LangISObjectBaseAttributes
        {
            /// <summary>
            /// The primary key is IDProcessingReasonKind, which starts at Int32.MinValue.
            /// </summary>
            public override int GetPrimaryKey()
            {
                return IDProcessingReasonKind;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDProcessingReasonKind = Value;
            }

            public int IDProcessingReasonKind = System.Int32.MinValue;
            public int IDProcessingReason = System.Int32.MinValue;
            public short TargetType = 0;
            public short AutoAssignment = 0;
            public bool IsUserConsentRequired = false;
            public bool IsConsentImplicit = false;
            public bool ImplicitConsentOnAutoAssignment = false;
            public bool EmailVerificationRequired = false;
            public string FormConsentName = string.Empty;
            public short DependencyMode = 0;
            public int IDAccountProcessingReason = System.Int32.MinValue;
            public bool Enabled = false;
            public int IDLegalTitle = System.Int32.MinValue;
            public int DefaultExpiration = System.Int32.MinValue;
            public short ExpirationUnit = 0;
            public System.DateTime ExpiresOn = DBEngine.DATETIME_NULL_VALUE;
            public bool SetDefaultExpiration = false;
            public bool AssignOnEventEnabled = false;
            public int Ordering = System.Int32.MinValue;
            public short FinishingMode = 0;
            /// <summary>
            /// A ';'-separated list of DataInputEventEnum numbers; for example, events numbered 1
            /// and 4 are stored as 1;4 and parsed by DataInputEventList.Parse.
            /// </summary>
            public string Events = string.Empty;
        }
        #endregion

        /// <summary>
        /// The code-based and external-ID constructors pass the GDPR_PROCESSINGREASONKIND object
        /// type to the base; the primary-key and ObjectData constructors do not.
        /// </summary>
        public ProcessingReasonKind(BusinessCore core)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND, core)
        {
        }

        public ProcessingReasonKind(BusinessCore core, string code)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND, core, code)
        {
        }

        public ProcessingReasonKind(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey)
        {
        }

        public ProcessingReasonKind(BusinessCore core, ObjectData data, string Property)
            : base(core, data, Property)
        {
        }

        public ProcessingReasonKind(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        /// <summary>
        /// Read straight from the primary key, with no CheckAttributes call and no setter.
        /// </summary>
        public int IDProcessingReasonKind
        {
            get { return _Attributes.GetPrimaryKey(); }
        }

        /// <summary>
        /// The attribute-backed properties from here to FinishingMode, and Events, call
        /// CheckAttributes with their own name before reading the field; each setter stores what
        /// SetAttrribute returns.
        /// </summary>
        [ExchangeAttrs(true)]
        public int IDProcessingReason
        {
            get
            {
                CheckAttributes("IDProcessingReason");
                return MyAttributes.IDProcessingReason;
            }
            // Only the ID is written here; the ProcessingReason getter passes this ID to
            // GetPropertyValue together with the cached object.
            set { MyAttributes.IDProcessingReason = SetAttrribute(ref MyAttributes.IDProcessingReason, value); }
        }

        [ExchangeAttrs(true)]
        public EnumPersonalDataTargetType TargetType
        {
            get
            {
                CheckAttributes("TargetType");
                // Enum-typed properties store the enum as a short and cast it back on read, so any
                // stored short number is returned, whether or not the enum defines it.
                return (EnumPersonalDataTargetType)MyAttributes.TargetType;
            }
            set { MyAttributes.TargetType = SetAttrribute(ref MyAttributes.TargetType, (short)value); }
        }

        [ExchangeAttrs(true)]
        public EnumAutoAssignment AutoAssignment
        {
            get
            {
                CheckAttributes("AutoAssignment");
                return (EnumAutoAssignment)MyAttributes.AutoAssignment;
            }
            set { MyAttributes.AutoAssignment = SetAttrribute(ref MyAttributes.AutoAssignment, (short)value); }
        }

        [ExchangeAttrs(true)]
        public bool IsUserConsentRequired
        {
            get
            {
                CheckAttributes("IsUserConsentRequired");
                return MyAttributes.IsUserConsentRequired;
            }
            set { MyAttributes.IsUserConsentRequired = SetAttrribute(ref MyAttributes.IsUserConsentRequired, value); }
        }

        [ExchangeAttrs(true)]
        public bool IsConsentImplicit
        {
            get
            {
                CheckAttributes("IsConsentImplicit");
                return MyAttributes.IsConsentImplicit;
            }
            set { MyAttributes.IsConsentImplicit = SetAttrribute(ref MyAttributes.IsConsentImplicit, value); }
        }

        [ExchangeAttrs(true)]
        public bool ImplicitConsentOnAutoAssignment
        {
            get
            {
                CheckAttributes("ImplicitConsentOnAutoAssignment");
                return MyAttributes.ImplicitConsentOnAutoAssignment;
            }
            set { MyAttributes.ImplicitConsentOnAutoAssignment = SetAttrribute(ref MyAttributes.ImplicitConsentOnAutoAssignment, value); }
        }

        [ExchangeAttrs(true)]
        public bool EmailVerificationRequired
        {
            get
            {
                CheckAttributes("EmailVerificationRequired");
                return MyAttributes.EmailVerificationRequired;
            }
            set { MyAttributes.EmailVerificationRequired = SetAttrribute(ref MyAttributes.EmailVerificationRequired, value); }
        }

        [ExchangeAttrs(true)]
        public string FormConsentName
        {
            get
            {
                CheckAttributes("FormConsentName");
                return MyAttributes.FormConsentName;
            }
            set { MyAttributes.FormConsentName = SetAttrribute(ref MyAttributes.FormConsentName, value); }
        }

        [ExchangeAttrs(true)]
        public EnumDependencyMode DependencyMode
        {
            get
            {
                CheckAttributes("DependencyMode");
                return (EnumDependencyMode)MyAttributes.DependencyMode;
            }
            set { MyAttributes.DependencyMode = SetAttrribute(ref MyAttributes.DependencyMode, (short)value); }
        }

        [ExchangeAttrs(true)]
        public int IDAccountProcessingReason
        {
            get
            {
                CheckAttributes("IDAccountProcessingReason");
                return MyAttributes.IDAccountProcessingReason;
            }
            set { MyAttributes.IDAccountProcessingReason = SetAttrribute(ref MyAttributes.IDAccountProcessingReason, value); }
        }

        [ExchangeAttrs(true)]
        public bool Enabled
        {
            get
            {
                CheckAttributes("Enabled");
                return MyAttributes.Enabled;
            }
            set { MyAttributes.Enabled = SetAttrribute(ref MyAttributes.Enabled, value); }
        }

        [ExchangeAttrs(true)]
        public int IDLegalTitle
        {
            get
            {
                CheckAttributes("IDLegalTitle");
                return MyAttributes.IDLegalTitle;
            }
            set { MyAttributes.IDLegalTitle = SetAttrribute(ref MyAttributes.IDLegalTitle, value); }
        }

        /// <summary>
        /// Int32.MinValue means no relative expiration. IsExpirationSet relies on that, and
        /// Expiration.Load copies the value as it is.
        /// </summary>
        [ExchangeAttrs(true)]
        public int DefaultExpiration
        {
            get
            {
                CheckAttributes("DefaultExpiration");
                return MyAttributes.DefaultExpiration;
            }
            set { MyAttributes.DefaultExpiration = SetAttrribute(ref MyAttributes.DefaultExpiration, value); }
        }

        [ExchangeAttrs(true)]
        public EnumExpirationUnit ExpirationUnit
        {
            get
            {
                CheckAttributes("ExpirationUnit");
                return (EnumExpirationUnit)MyAttributes.ExpirationUnit;
            }
            set { MyAttributes.ExpirationUnit = SetAttrribute(ref MyAttributes.ExpirationUnit, (short)value); }
        }

        /// <summary>
        /// DBEngine.DATETIME_NULL_VALUE means no fixed expiry date.
        /// </summary>
        [ExchangeAttrs(true)]
        public System.DateTime ExpiresOn
        {
            get
            {
                CheckAttributes("ExpiresOn");
                return MyAttributes.ExpiresOn;
            }
            set { MyAttributes.ExpiresOn = SetAttrribute(ref MyAttributes.ExpiresOn, value); }
        }

        [ExchangeAttrs(true)]
        public bool SetDefaultExpiration
        {
            get
            {
                CheckAttributes("SetDefaultExpiration");
                return MyAttributes.SetDefaultExpiration;
            }
            set { MyAttributes.SetDefaultExpiration = SetAttrribute(ref MyAttributes.SetDefaultExpiration, value); }
        }

        [ExchangeAttrs(true)]
        public bool AssignOnEventEnabled
        {
            get
            {
                CheckAttributes("AssignOnEventEnabled");
                return MyAttributes.AssignOnEventEnabled;
            }
            set { MyAttributes.AssignOnEventEnabled = SetAttrribute(ref MyAttributes.AssignOnEventEnabled, value); }
        }

        [ExchangeAttrs(true)]
        public int Ordering
        {
            get
            {
                CheckAttributes("Ordering");
                return MyAttributes.Ordering;
            }
            set { MyAttributes.Ordering = SetAttrribute(ref MyAttributes.Ordering, value); }
        }

        [ExchangeAttrs(true)]
        public EnumFinishingMode FinishingMode
        {
            get
            {
                CheckAttributes("FinishingMode");
                return (EnumFinishingMode)MyAttributes.FinishingMode;
            }
            set { MyAttributes.FinishingMode = SetAttrribute(ref MyAttributes.FinishingMode, (short)value); }
        }

        /// <summary>
        /// The kind has an expiration: a relative one (DefaultExpiration) or a fixed date.
        /// </summary>
        public bool IsExpirationSet
        {
            // A value of 0 periods counts as set, since only Int32.MinValue is treated as missing;
            // a kind with both values unset returns false.
            get { return DefaultExpiration != System.Int32.MinValue || ExpiresOn != DBEngine.DATETIME_NULL_VALUE; }
        }

        [ExchangeAttrs(true)]
        public ProcessingReason ProcessingReason
        {
            // GetPropertyValue receives the cached object and the current ID, and its result is
            // stored back in the cache field.
            get { return _ProcessingReason = GetPropertyValue("ProcessingReason", _ProcessingReason, IDProcessingReason); }
            // The ID passed with the ref attribute is the reason's IDProcessingReason, or
            // Int32.MinValue for null, the same marker an unset ID holds.
            set { _ProcessingReason = SetProperty(_ProcessingReason, value, ref MyAttributes.IDProcessingReason, value != null ? value.IDProcessingReason : System.Int32.MinValue); }
        }

        /// <summary>
        /// The reason of the account this kind depends on, or null.
        /// </summary>
        [ExchangeAttrs(true)]
        public ProcessingReason AccountProcessingReason
        {
            get { return _AccountProcessingReason = GetPropertyValue("AccountProcessingReason", _AccountProcessingReason, IDAccountProcessingReason); }
            // Takes the reason's IDProcessingReason for IDAccountProcessingReason; null again maps
            // to Int32.MinValue.
            set { _AccountProcessingReason = SetProperty(_AccountProcessingReason, value, ref MyAttributes.IDAccountProcessingReason, value != null ? value.IDProcessingReason : System.Int32.MinValue); }
        }

        [ExchangeAttrs(true)]
        public LegalTitle LegalTitle
        {
            get { return _LegalTitle = GetPropertyValue("LegalTitle", _LegalTitle, IDLegalTitle); }
            // Takes the title's IDLegalTitle, or Int32.MinValue for null.
            set { _LegalTitle = SetProperty(_LegalTitle, value, ref MyAttributes.IDLegalTitle, value != null ? value.IDLegalTitle : System.Int32.MinValue); }
        }

        [ExchangeAttrs(true, "Kind")]
        public ProcessingReasonRuleCollectionForReasonKind Rules
        {
            get
            {
                // Created on first access, with this kind as owner and the name
                // RulesForReasonKind; later calls return the same instance.
                if (_Rules == null)
                    _Rules = new ProcessingReasonRuleCollectionForReasonKind(_BusinessCore, "RulesForReasonKind", this);
                return _Rules;
            }
        }

        /// <summary>
        /// The data input events (stored as their numbers separated by ';') on which the kind is
        /// assigned.
        /// </summary>
        public DataInputEventList Events
        {
            get
            {
                CheckAttributes("Events");
                // Parses a new list on every read, so adding to the returned list changes nothing
                // stored; assign the changed list back through the setter. A non-numeric item
                // makes int.Parse throw FormatException.
                return DataInputEventList.Parse(MyAttributes.Events);
            }
            // null is stored as an empty string, which Parse reads back as an empty list.
            set { MyAttributes.Events = SetAttrribute(ref MyAttributes.Events, value != null ? value.ToString() : string.Empty); }
        }

        /// <summary>
        /// The enabled kind is assigned to the owner (account or order) on the input event.
        /// </summary>
        public bool CanAssign(DataInputEventEnum inputEvent, IPersonalDataOwner owner)
        {
            // True only when the kind is enabled and its event list contains inputEvent.
            return Enabled && Events.Contains(inputEvent);
        }

        /// <summary>
        /// The enabled kind is assigned without a user action.
        /// </summary>
        public bool CanAutoAssign(IPersonalDataOwner owner)
        {
            // UNKNOWN and NONE both count as no automatic assignment; any other AutoAssignment
            // value on an enabled kind returns true.
            return Enabled && AutoAssignment != EnumAutoAssignment.UNKNOWN && AutoAssignment != EnumAutoAssignment.NONE;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The base attributes are saved first, then the rules with the same CheckVersion flag;
            // rules never accessed are not saved.
            base.SaveAttrs(CheckVersion);
            if (_Rules != null) _Rules.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState state = base.GetPropertiesState();
            // If the rules collection reports anything other than UNCHANGED, the kind counts as
            // CHANGED whatever the base state was; otherwise the base state is returned.
            return WriteCollectionToSaveInfos(_Rules, "Rules") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
        }
    }

    /// <summary>
    /// Data input events of a processing reason kind.
    /// </summary>
    public class DataInputEventList : System.Collections.Generic.List<DataInputEventEnum>
    {
        /// <summary>
        /// Returns true at the first listed event this list contains; an empty array gives false.
        /// </summary>
        public bool ContainsAny(DataInputEventEnum[] events)
        {
            foreach (DataInputEventEnum e in events)
                if (Contains(e)) return true;
            return false;
        }

        /// <summary>
        /// Null or empty text gives an empty list rather than an error.
        /// </summary>
        internal static DataInputEventList Parse(string text)
        {
            DataInputEventList list = new DataInputEventList();
            if (string.IsNullOrEmpty(text)) return list;
            // RemoveEmptyEntries skips empty items, so "1;;4" and "1;4;" both give two events; the
            // numbers are cast to DataInputEventEnum without a range check.
            foreach (string item in text.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
                list.Add((DataInputEventEnum)int.Parse(item));
            return list;
        }

        public override string ToString()
        {
            // Each event is written as its integer value and joined with ';', the format Parse
            // reads; an empty list gives an empty string.
            string[] items = new string[Count];
            for (int i = 0; i < Count; i++) items[i] = ((int)this[i]).ToString();
            return string.Join(";", items);
        }
    }
}
