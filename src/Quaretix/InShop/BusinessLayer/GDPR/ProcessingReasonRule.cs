using System;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// A data-retention rule for one processing reason kind, keyed by kind plus GUID. Most settings
    /// come in pairs: a user value and a Def* value, and the getters fall back to the Def* value
    /// when the user value is unset (int.MinValue, zero or empty) or its IsValid flag is false.
    /// </summary>
    public class ProcessingReasonRule : BaseBusinessObject
    {

        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        protected override void CreateAttributes()
        {
            _Attributes = new ProcessingReasonRuleAttributes();
        }

        /// <summary>
        /// Rules when datetime has been expired using Kind (orders, reception)
        /// </summary>
        private ProcessingReasonRuleAttributes _Attributes;

        /// <summary>
        /// Cached related objects; each is reloaded through GetPropertyValue using the matching ID
        /// attribute.
        /// </summary>
        private ProcessingReasonKind _Kind;

        private LegalTitle _NewLegalTitle;

        private LegalTitle _NewLegalTitle2;
        private LegalTitle _DefNewLegalTitle;
        private LegalTitle _DefNewLegalTitle2;
        private ProcessingReasonRuleCollection _Rules;

        private ProcessingReasonRuleCollection _BuiltInRules;

        /// <summary>
        /// Typed access to the same attributes object that the overridden Attributes property
        /// returns.
        /// </summary>
        private ProcessingReasonRuleAttributes MyAttributes
        {
            get
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// Primary key of the rule
        /// </summary>
        public int IDRule
        {
            get
            {
                return _Attributes.IDRule;
            }
        }

        /// <summary>
        /// kind of processing reason
        /// </summary>
        public int IDProcessingReasonKind
        {
            get
            {
                CheckAttributes("IDProcessingReasonKind");
                return _Attributes.IDProcessingReasonKind;
            }
            set
            {
                _Attributes.IDProcessingReasonKind = SetAttrribute(ref _Attributes.IDProcessingReasonKind, value);
            }
        }

        /// <summary>
        /// GUID of the rule
        /// </summary>
        public Guid GUID
        {
            get
            {
                CheckAttributes("GUID");
                return _Attributes.GUID;
            }
            set
            {
                _Attributes.GUID = SetAttrribute(ref _Attributes.GUID, value);
            }
        }

        /// <summary>
        /// Type of processing reason rule
        /// </summary>
        public EnumProcessingReasonRule RuleType
        {
            get
            {
                CheckAttributes("RuleType");
                return (EnumProcessingReasonRule)_Attributes.RuleType;
            }
            set
            {
                _Attributes.RuleType = SetAttrribute(ref _Attributes.RuleType, (short)value);
            }
        }

        /// <summary>
        /// For which order state is this rule valid
        /// </summary>
        public short OrderState
        {
            get
            {
                CheckAttributes("OrderState");
                return _Attributes.OrderState;
            }
            set
            {
                _Attributes.OrderState = SetAttrribute(ref _Attributes.OrderState, value);
            }
        }

        /// <summary>
        /// Allow set expiration date
        /// </summary>
        public bool SetExpiration
        {
            get
            {
                CheckAttributes("SetExpiration");
                // SetExpiration is only honoured once SetExpirationIsValid is true; until then
                // DefSetExpiration wins, even when the stored value differs.
                return SetExpirationIsValid ? _Attributes.SetExpiration : DefSetExpiration;
            }
            set
            {
                _Attributes.SetExpiration = SetAttrribute(ref _Attributes.SetExpiration, value);
                // Setting a value equal to the default does not clear an earlier true IsValid
                // flag; only ResetToDefault or an explicit assignment turns it off.
                if (_Attributes.SetExpiration!=DefSetExpiration)
                    SetExpirationIsValid = true;
            }
        }

        /// <summary>
        /// Default value for SetExpiration
        /// </summary>
        public bool DefSetExpiration
        {
            get
            {
                CheckAttributes("DefSetExpiration");
                return _Attributes.DefSetExpiration;
            }
            set
            {
                _Attributes.DefSetExpiration = SetAttrribute(ref _Attributes.DefSetExpiration, value);
            }
        }

        /// <summary>
        /// Only when it has been changed by user; else Def* values is used
        /// </summary>
        public bool SetExpirationIsValid
        {
            get
            {
                CheckAttributes("SetExpirationIsValid");
                return _Attributes.SetExpirationIsValid;
            }
            set
            {
                _Attributes.SetExpirationIsValid = SetAttrribute(ref _Attributes.SetExpirationIsValid, value);
            }
        }


        /// <summary>
        /// set expiration by days, months or years
        /// </summary>
        public Int32 Expiration
        {
            get
            {
                CheckAttributes("Expiration");
                // Int32.MinValue marks "not set", so any real value, including zero or a negative
                // one, overrides DefExpiration.
                return _Attributes.Expiration > Int32.MinValue ? _Attributes.Expiration : DefExpiration;
            }
            set
            {
                _Attributes.Expiration = SetAttrribute(ref _Attributes.Expiration, value);
            }
        }

        /// <summary>
        /// Default value for Expiration
        /// </summary>
        public Int32 DefExpiration
        {
            get
            {
                CheckAttributes("DefExpiration");
                return _Attributes.DefExpiration;
            }
            set
            {
                _Attributes.DefExpiration = SetAttrribute(ref _Attributes.DefExpiration, value);
            }
        }

        /// <summary>
        /// Kind of expiration; set now (from now) or it is banner for calculation
        /// </summary>
        public EnumProcessingExpirationBorder ExpirationBorder
        {
            get
            {
                CheckAttributes("ExpirationBorder");
                // Zero means unset here, so UNKNOWN cannot be stored as a user choice; it always
                // falls through to DefExpirationBorder.
                return _Attributes.ExpirationBorder != 0 ? (EnumProcessingExpirationBorder)_Attributes.ExpirationBorder : DefExpirationBorder;
            }
            set
            {
                _Attributes.ExpirationBorder = SetAttrribute(ref _Attributes.ExpirationBorder, (short)value);
            }
        }

        /// <summary>
        /// Default value for ExpirationBorder
        /// </summary>
        public EnumProcessingExpirationBorder DefExpirationBorder
        {
            get
            {
                // Unlike the other getters, this one does not call CheckAttributes first.
                return (EnumProcessingExpirationBorder)_Attributes.DefExpirationBorder;
            }
            set
            {
                _Attributes.DefExpirationBorder = SetAttrribute(ref _Attributes.DefExpirationBorder, (short)value);
            }
        }

        /// <summary>
        /// unit of expiration
        /// </summary>
        public EnumExpirationUnit ExpirationUnit
        {
            get
            {
                CheckAttributes("ExpirationUnit");
                // Zero means unset, and the getter falls back to DefExpirationUnit in that case.
                return _Attributes.ExpirationUnit != 0 ? (EnumExpirationUnit)_Attributes.ExpirationUnit : DefExpirationUnit;
            }
            set
            {
                _Attributes.ExpirationUnit = SetAttrribute(ref _Attributes.ExpirationUnit, (short)value);
            }
        }

        /// <summary>
        /// Def value for ExpirationUnit
        /// </summary>
        public EnumExpirationUnit DefExpirationUnit
        {
            get
            {
                CheckAttributes("DefExpirationUnit");
                return (EnumExpirationUnit)_Attributes.DefExpirationUnit;
            }
            set
            {
                _Attributes.DefExpirationUnit = SetAttrribute(ref _Attributes.DefExpirationUnit, (short)value);
            }
        }


        /// <summary>
        /// is this built in row? then you can modify it, userdefined can be edited and deleted
        /// </summary>
        public bool BuiltIn
        {
            get
            {
                CheckAttributes("BuiltIn");
                return _Attributes.BuiltIn;
            }
            set
            {
                _Attributes.BuiltIn = SetAttrribute(ref _Attributes.BuiltIn, value);
            }
        }

        /// <summary>
        /// Any other conditions
        /// </summary>
        public string OtherConditions
        {
            get
            {
                CheckAttributes("OtherConditions");
                // Both null and an empty string fall back to DefOtherConditions, so clearing the
                // text brings back the default.
                return string.IsNullOrEmpty(_Attributes.OtherConditions) ? DefOtherConditions : _Attributes.OtherConditions;
            }
            set
            {
                _Attributes.OtherConditions = SetAttrribute(ref _Attributes.OtherConditions, value); ;
            }
        }

        /// <summary>
        /// Def value for OtherConditions
        /// </summary>
        public string DefOtherConditions
        {
            get
            {
                CheckAttributes("DefOtherConditions");
                return _Attributes.DefOtherConditions;
            }
            set
            {
                _Attributes.DefOtherConditions = SetAttrribute(ref _Attributes.DefOtherConditions, value); ;
            }
        }


        /// <summary>
        /// Allow change legal title
        /// </summary>
        public bool ChangeLegalTitle
        {
            get
            {
                CheckAttributes("ChangeLegalTitle");
                // Follows the same IsValid pattern as SetExpiration: the default applies until the
                // flag is set.
                return ChangeLegalTitleIsValid ? _Attributes.ChangeLegalTitle : DefChangeLegalTitle;
            }
            set
            {
                _Attributes.ChangeLegalTitle = SetAttrribute(ref _Attributes.ChangeLegalTitle, value);
                // The flag is raised only when the value differs from the default; it is never
                // lowered here.
                if (_Attributes.ChangeLegalTitle != DefChangeLegalTitle)
                    ChangeLegalTitleIsValid = true;
            }
        }

        /// <summary>
        /// Default value for ChangeLegalTitle
        /// </summary>
        public bool DefChangeLegalTitle
        {
            get
            {
                CheckAttributes("DefChangeLegalTitle");
                return _Attributes.DefChangeLegalTitle;
            }
            set
            {
                _Attributes.DefChangeLegalTitle = SetAttrribute(ref _Attributes.DefChangeLegalTitle, value);
            }
        }

        /// <summary>
        /// Only when it has been changed by user; else Def* values is used
        /// </summary>
        public bool ChangeLegalTitleIsValid
        {
            get
            {
                CheckAttributes("ChangeLegalTitleIsValid");
                return _Attributes.ChangeLegalTitleIsValid;
            }
            set
            {
                _Attributes.ChangeLegalTitleIsValid = SetAttrribute(ref _Attributes.ChangeLegalTitleIsValid, value);
            }
        }



        /// <summary>
        /// Change legal title to idLegalTitle id.
        /// </summary>
        public int IDNewLegalTitle
        {
            get
            {
                CheckAttributes("IDNewLegalTitle");
                return _Attributes.IDNewLegalTitle;
            }
            set
            {
                _Attributes.IDNewLegalTitle = SetAttrribute(ref _Attributes.IDNewLegalTitle, value);
            }
        }

        /// <summary>
        /// Def value for IDNewLegalTitle
        /// </summary>
        public int DefIDNewLegalTitle
        {
            get
            {
                CheckAttributes("DefIDNewLegalTitle");
                return _Attributes.DefIDNewLegalTitle;
            }
            set
            {
                _Attributes.DefIDNewLegalTitle = SetAttrribute(ref _Attributes.DefIDNewLegalTitle, value);
            }
        }



        /// <summary>
        /// Change legal title 2 to idLegalTitle id.
        /// </summary>
        public int IDNewLegalTitle2
        {
            get
            {
                CheckAttributes("IDNewLegalTitle2");
                return _Attributes.IDNewLegalTitle2;
            }
            set
            {
                _Attributes.IDNewLegalTitle2 = SetAttrribute(ref _Attributes.IDNewLegalTitle2, value);
            }
        }

        /// <summary>
        /// Def value for IDNewLegalTitle2
        /// </summary>
        public int DefIDNewLegalTitle2
        {
            get
            {
                CheckAttributes("DefIDNewLegalTitle2");
                return _Attributes.DefIDNewLegalTitle2;
            }
            set
            {
                _Attributes.DefIDNewLegalTitle2 = SetAttrribute(ref _Attributes.DefIDNewLegalTitle2, value);
            }
        }



        #region BusinessObjects From foreign key

        /// <summary>
        /// Retrieve or set the related BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.ProcessingReasonKind.
        /// Kind of processing reason
        /// </summary>
        /// <value>BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.ProcessingReasonKind object with PrimaryKey equal to IDProcessingReasonKind property</value>
        public ProcessingReasonKind Kind
        {
            get
            {
                // Loads the kind lazily from IDProcessingReasonKind and caches it in _Kind.
                return _Kind = GetPropertyValue("Kind", _Kind, IDProcessingReasonKind);
            }
            set
            {
                // Assigning null stores int.MinValue as the key, which detaches the kind.
                _Kind = SetProperty(_Kind, value, ref _Attributes.IDProcessingReasonKind, value != null ? value.IDProcessingReasonKind : int.MinValue);
            }
        }


        /// <summary>
        /// Retrieve or set the related BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.LegalTitle.
        /// 
        /// </summary>
        /// <value>BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.LegalTitle object with PrimaryKey equal to IDNewLegalTitle property</value>
        public LegalTitle NewLegalTitle
        {
            get
            {
                _NewLegalTitle = GetPropertyValue("NewLegalTitle", _NewLegalTitle, IDNewLegalTitle);
                // Falls back to the default title when no custom title resolves.
                // CustomNewLegalTitle gives the raw value with no fallback.
                return _NewLegalTitle != null ? _NewLegalTitle : DefNewLegalTitle;
            }
            set
            {
                // Assigning null sets IDNewLegalTitle to int.MinValue, so the getter then returns
                // DefNewLegalTitle.
                _NewLegalTitle = SetProperty(_NewLegalTitle, value, ref _Attributes.IDNewLegalTitle, value != null ? value.IDLegalTitle : int.MinValue);
            }
        }


        /// <summary>
        /// The same backing field and key as NewLegalTitle, but without the default fallback. Use
        /// it to tell a user choice apart from the default.
        /// </summary>
        public LegalTitle CustomNewLegalTitle
        {
            get
            {
                _NewLegalTitle = GetPropertyValue("NewLegalTitle", _NewLegalTitle, IDNewLegalTitle);
                return _NewLegalTitle;
            }
            set
            {
                _NewLegalTitle = SetProperty(_NewLegalTitle, value, ref _Attributes.IDNewLegalTitle, value != null ? value.IDLegalTitle : int.MinValue);
            }
        }

        /// <summary>
        /// Retrieve or set the related BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.LegalTitle.
        /// Def value for NewLegalTitle
        /// </summary>
        /// <value>BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.LegalTitle object with PrimaryKey equal to IDNewLegalTitle property</value>
        public LegalTitle DefNewLegalTitle
        {
            get
            {
                return _DefNewLegalTitle = GetPropertyValue("DefNewLegalTitle", _DefNewLegalTitle, DefIDNewLegalTitle);
            }
            set
            {
                _DefNewLegalTitle = SetProperty(_DefNewLegalTitle, value, ref _Attributes.DefIDNewLegalTitle, value != null ? value.IDLegalTitle : int.MinValue);
            }
        }

        /// <summary>
        /// Retrieve or set the related BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.LegalTitle.
        /// 
        /// </summary>
        /// <value>BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.LegalTitle object with PrimaryKey equal to IDNewLegalTitle2 property</value>
        public LegalTitle NewLegalTitle2
        {
            get
            {
                _NewLegalTitle2 = GetPropertyValue("NewLegalTitle2", _NewLegalTitle2, IDNewLegalTitle2);
                // Falls back to DefNewLegalTitle2 when no custom second title resolves.
                return _NewLegalTitle2 != null ? _NewLegalTitle2 : DefNewLegalTitle2;
            }
            set
            {
                _NewLegalTitle2 = SetProperty(_NewLegalTitle2, value, ref _Attributes.IDNewLegalTitle2, value != null ? value.IDLegalTitle : int.MinValue);
            }
        }


        /// <summary>
        /// Returns the raw second title, which is null when unset, with no default fallback.
        /// </summary>
        public LegalTitle CustomNewLegalTitle2
        {
            get
            {
                _NewLegalTitle2 = GetPropertyValue("NewLegalTitle2", _NewLegalTitle2, IDNewLegalTitle2);
                return _NewLegalTitle2;
            }
            set
            {
                _NewLegalTitle2 = SetProperty(_NewLegalTitle2, value, ref _Attributes.IDNewLegalTitle2, value != null ? value.IDLegalTitle : int.MinValue);
            }
        }

        /// <summary>
        /// Retrieve or set the related BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.LegalTitle.
        /// Def value for NewLegallTitle2
        /// </summary>
        /// <value>BusinessLayer.Quaretix.InShop.BusinessLayer.GDPR.LegalTitle object with PrimaryKey equal to IDNewLegalTitle2 property</value>
        public LegalTitle DefNewLegalTitle2
        {
            get
            {
                return _DefNewLegalTitle2 = GetPropertyValue("DefNewLegalTitle2", _DefNewLegalTitle2, DefIDNewLegalTitle2);
            }
            set
            {
                _DefNewLegalTitle2 = SetProperty(_DefNewLegalTitle2, value, ref _Attributes.DefIDNewLegalTitle2, value != null ? value.IDLegalTitle : int.MinValue);
            }
        }

        #endregion

        #region constructors
        public ProcessingReasonRule(BusinessCore core) : base(core) { }

        public ProcessingReasonRule(BusinessCore core, int idRule) : base(core, idRule) { }

        public ProcessingReasonRule(BusinessCore core, MicroCore.ObjectData data, string propertyName)
            : base(core, data, propertyName) { }

        public ProcessingReasonRule(BusinessCore core, System.Reflection.PropertyInfo[] props, object[] keyValues)
            : base(core, props, keyValues) { }

        /// <summary>
        /// Loads the rule for this kind and GUID, or when allowed starts a new unsaved one. If a
        /// saved kind has no matching row and creation is not allowed, no exception is thrown and
        /// the object stays unloaded.
        /// </summary>
        internal ProcessingReasonRule(BusinessCore inBusinessCore, ProcessingReasonKind inKind, Guid guid, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both a kind and a non-empty GUID are required; either missing throws ENullObject.
            if (inKind == null || guid == Guid.Empty) throw new Misc.Exceptions.ENullObject();
            // A kind that is not saved yet cannot have rules in the database, so the lookup is
            // skipped.
            if (inKind.IDProcessingReasonKind != int.MinValue)
            {
                string[] keys = new string[] { "intIDProcessingReasonKind", "GUID" };
                object[] Keys = new object[] { inKind.IDProcessingReasonKind, guid };
                try
                {
                    LoadByForeignKeys(keys, Keys);
                }
                catch (Misc.Exceptions.EdbItmNotExists)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inKind, guid);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inKind, guid);
            else throw new Misc.Exceptions.EObjectNotInserted();
        }


        /// <summary>
        /// Sets the attribute fields directly, not through the setters, and marks the object
        /// INSERTED so that a later save inserts it.
        /// </summary>
        private void CreateNew(ProcessingReasonKind reasonKind, Guid guid)
        {
            _Kind = reasonKind;
            _Attributes.GUID = guid;
            _Attributes.IDProcessingReasonKind = reasonKind.IDProcessingReasonKind;
            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion


        /// <summary>
        /// Set default values (all valid=false)
        /// </summary>
        public void ResetToDefault()
        {
            // Clearing the titles stores int.MinValue IDs, so the Def* titles apply again.
            NewLegalTitle = null;
            NewLegalTitle2 = null;
            SetExpirationIsValid = false;
            ChangeLegalTitleIsValid = false;
            // Each sentinel written here (int.MinValue, UNKNOWN, empty) is what the getters treat
            // as "use the default".
            Expiration = int.MinValue;
            ExpirationBorder = EnumProcessingExpirationBorder.UNKNOWN;
            ExpirationUnit = EnumExpirationUnit.UNKNOWN;
            OtherConditions = string.Empty;
        }

        /// <summary>
        /// Returns true when ExpirationUnit,Expiration,ExpirationBorder,IDNewLegalTitle,IDNewLegalTitle2 are defined
        /// </summary>
        /// <returns></returns>
        public bool IsChanged()
        {
            CheckAttributes();
            // Reads the raw attributes, not the fallback getters, so only user overrides count.
            // Default values alone give false.
            bool result = (IDNewLegalTitle > 0 || IDNewLegalTitle2 > 0 || ChangeLegalTitleIsValid || SetExpirationIsValid || _Attributes.Expiration > Int32.MinValue || _Attributes.ExpirationBorder != 0 || MyAttributes.ExpirationUnit != 0 || !string.IsNullOrEmpty(MyAttributes.OtherConditions));
            return result;
        }

        /// <summary>
        /// Get all expiration time related with this rule
        /// </summary>
        internal DateTime GetExpirationTime(double afterMonths)
        {
            return GetExpirationTime(afterMonths, DateTime.Now);
        }

        /// <summary>
        /// Moves forward from since by afterMonths and then by Expiration in ExpirationUnit. The
        /// fraction of a month is counted as 30-day months. For example, 2.5 months from 1 Jan is 1
        /// Mar, plus 15 days, giving 16 Mar.
        /// </summary>
        internal DateTime GetExpirationTime(double afterMonths, DateTime since)
        {
            DateTime result = since;
            // Zero or negative afterMonths adds no offset.
            if (afterMonths > 0.0)
            {
                int month = (int)Math.Floor(afterMonths);
                double restOfMonth = afterMonths - month;
                int daysFromRestOfMonth = (int)Math.Round(restOfMonth * 30);
                result = result.AddMonths(month);
                result = result.AddDays(daysFromRestOfMonth);
            }
            DateTime ret = result;
            // When the unit is UNKNOWN, or any other unit not listed, Expiration is ignored and
            // the date after the month offset is returned.
            switch (ExpirationUnit)
            {
                case EnumExpirationUnit.DAY:
                    // Expiration here is the resolved value. If both it and its default are
                    // int.MinValue, the date arithmetic throws ArgumentOutOfRangeException.
                    ret = ret.AddDays(Expiration);
                    break;
                case EnumExpirationUnit.HOUR:
                    ret = ret.AddHours(Expiration);
                    break;
                case EnumExpirationUnit.MONTH:
                    ret = ret.AddMonths(Expiration);
                    break;
                case EnumExpirationUnit.YEAR:
                    ret = ret.AddYears(Expiration);
                    break;
            }
            return ret;
        }



        #region Attributes

        /// <summary>
        /// Contains attributes for BussinesLayer.Quaretix.InShop.BusinessLayer.GDPR.ProcessingReasonRule
        /// Rules when datetime has been expired using Kind (orders, reception)
        /// </summary>
        private class ProcessingReasonRuleAttributes : Quaretix.InShop.MicroCore.BaseAttributes
        {
            /// <summary>
            /// IDRule is the primary key; int.MinValue marks a row that is not saved yet.
            /// </summary>
            public override int GetPrimaryKey()
            {
                return IDRule;
            }

            /// <param name="Value">Value to set</param>
            public override void SetPrimaryKey(int Value)
            {
                IDRule = Value;
            }

            /// <summary>Primary key (Entity)</summary>
            public Int32 IDRule = Int32.MinValue;
            /// <summary>Kind of processing reason</summary>
            public int IDProcessingReasonKind = int.MinValue;
            /// <summary>GUID of the rule</summary>
            public Guid GUID = Guid.NewGuid();
            /// <summary>Built-it predefined rows (editable)</summary>
            public bool BuiltIn = false;
            /// <summary> Type of processing reason rule</summary>
            public short RuleType = 0;
            /// <summary> For which order state is this rule valid</summary>
            public short OrderState = 0;
            /// <summary>Allow set expiration date</summary>
            public bool SetExpiration = false;
            /// <summary>Def value for SetExpiration</summary>
            public bool DefSetExpiration = false;
            /// <summary>Only when is changed by user; else Def* values is used</summary>
            public bool SetExpirationIsValid = false;
            /// <summary>Exp. from now or from when</summary>
            public short ExpirationBorder = 0;
            /// <summary>Def value for ExpirationBorder</summary>
            public short DefExpirationBorder = 0;
            /// <summary>Year, month, day, hour</summary>
            public short ExpirationUnit = 0;
            /// <summary>Def value for ExpirationUnit</summary>
            public short DefExpirationUnit = 0;
            /// <summary>After X Years, months, days or hours is required, set it and use</summary>
            public Int32 Expiration = Int32.MinValue;
            /// <summary>Def value for Expiration</summary>
            public Int32 DefExpiration = Int32.MinValue;
            /// <summary>Allow change legal title</summary>
            public bool ChangeLegalTitle = false;
            /// <summary>Def value for ChangeLegalTitle</summary>
            public bool DefChangeLegalTitle = false;
            /// <summary>Only when is changed by user; else Def* values is used</summary>
            public bool ChangeLegalTitleIsValid = false;
            /// <summary>Change legal title to idLegalTitle id.</summary>
            public Int32 IDNewLegalTitle = Int32.MinValue;
            /// <summary>Def value for IDNewLegalTitle</summary>
            public Int32 DefIDNewLegalTitle = Int32.MinValue;
            /// <summary>Change legal title 2 to idLegalTitle id.</summary>
            public Int32 IDNewLegalTitle2 = Int32.MinValue;
            /// <summary>Def value for IDNewLegalTitle2</summary>
            public Int32 DefIDNewLegalTitle2 = Int32.MinValue;
            /// <summary>Any other conditions</summary>
            public string OtherConditions = string.Empty;
            /// <summary>Def value for OtherConditions</summary>
            public string DefOtherConditions = string.Empty;
        }

        #endregion

    }

}
