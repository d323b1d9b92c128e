/*
 * Represents a processing reason that keeps two sets of texts. The inherited LanguageDependant
 * record holds its name and description, and a second LanguageDependant holds its consent title
 * and description. Beside those texts, the attribute object stores the reason's key, Code,
 * Ordering and the consent record's key. On save, the consent record is written first and its key
 * is copied into this row's attributes, and then the base writes its own language record and the
 * row. The consent record is created lazily by any consent setter or by AddConsentLanguageAttrs,
 * while consent getters return null or an empty string when it is absent.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Processing reason carrying two sets of language texts: the inherited name and description,
    /// plus a separate consent title and description held in ConsentLanguageDependant.
    /// </summary>
    public class ProcessingReason : LangISObjectBase
    {
        /// <summary>
        /// Holds the consent text record. It stays null until a constructor creates it, the
        /// ConsentLanguageDependant getter loads it, or a consent setter creates it on demand.
        /// </summary>
        private LanguageDependant _ConsentLanguageDependant;

        /// <summary>
        /// Stores the attributes in the inherited _Attributes field, so the base's
        /// IDLanguageDependant and this class's MyAttributes read the same object.
        /// </summary>
        protected override void CreateAttributes()
        {
            _Attributes = new ProcessingReasonAttributes();
        }
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        /// <summary>
        /// The cast relies on CreateAttributes having stored a ProcessingReasonAttributes, which
        /// derives from LangISObjectBaseAttributes.
        /// </summary>
        private ProcessingReasonAttributes MyAttributes
        {
            get { return (ProcessingReasonAttributes)_Attributes; }
        }

        /// <summary>
        /// The consent record is saved first so its key can be written into
        /// IDConsentLanguageDependant before the base saves this row. The key is copied on every
        /// save, not only on insert.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // When no consent record was ever created or loaded, IDConsentLanguageDependant keeps
            // whatever value it already had.
            if (_ConsentLanguageDependant != null)
            {
                _ConsentLanguageDependant.Save(CheckVersion);
                IDConsentLanguageDependant = _ConsentLanguageDependant.IDLanguageDependant;
            }
            // The base then saves the inherited language record and this row, so the copied
            // consent key is written in the same save.
            base.SaveAttrs(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            // The UNREAD value is overwritten straight away; the result depends only on the base
            // state and the consent record.
            EnumSaveState eState = EnumSaveState.UNREAD;
            eState = base.GetPropertiesState();
            // This registers the consent record under "ConsentLanguageDependant". For example,
            // base UNCHANGED with an edited consent record gives PROPERTIES, and a base result is
            // kept whenever the consent record reports UNCHANGED.
            eState = WriteSinglePropertyToSaveInfos(_ConsentLanguageDependant, "ConsentLanguageDependant") == EnumSaveState.UNCHANGED ? eState : EnumSaveState.PROPERTIES;
            return eState;
        }

        #region ObjectAttributes
        /// <summary>
        /// Every field starts at Int32.MinValue or an empty string, which this code treats as "not
        /// set".
        /// </summary>
        private class ProcessingReasonAttributes : LangISObjectBaseAttributes
        {
            public override int GetPrimaryKey()
            {
                return IDProcessingReason;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDProcessingReason = Value;
            }



            /// <summary>
            /// This is the primary key, read and written through GetPrimaryKey and SetPrimaryKey.
            /// </summary>
            public int IDProcessingReason = System.Int32.MinValue;
            public string Code = string.Empty;
            /// <summary>
            /// This stays MinValue while no consent record is linked. The ConsentLanguageDependant
            /// setter changes it, and SaveAttrs overwrites it on each save while a consent record
            /// is held.
            /// </summary>
            public int IDConsentLanguageDependant = System.Int32.MinValue;
            public int Ordering = System.Int32.MinValue;
        }
        #endregion
        /// <summary>
        /// 12003 is the object type passed to the base for all constructors that look objects up by
        /// type.
        /// </summary>
        public ProcessingReason(BusinessCore core)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASON, core)
        {
            // Only brand-new objects get a consent record at construction; loaded objects resolve
            // it through the property on first access.
            _ConsentLanguageDependant = new LanguageDependant(core);
        }

        /// <summary>
        /// Loads by code for this object type and creates no consent record; a loaded reason
        /// reaches its consent texts through ConsentLanguageDependant.
        /// </summary>
        public ProcessingReason(BusinessCore core, string code)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASON, core, code)
        {
        }

        /// <summary>
        /// Loads by primary key without passing an object type.
        /// </summary>
        public ProcessingReason(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey)
        {
        }

        /// <summary>
        /// Builds the object from preloaded ObjectData found under the given property path.
        /// </summary>
        public ProcessingReason(BusinessCore core, ObjectData data, string Property)
            : base(core, data, Property)
        {
        }

        /// <summary>
        /// Looks the reason up by external ID within a nest, with InvokeErrorOnMissing passed on to
        /// the base lookup.
        /// </summary>
        public ProcessingReason(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASON, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            // This mirrors the base constructor, so a reason created by this lookup gets an empty
            // consent record next to the inherited one, and a found reason gets neither.
            if (SaveState == EnumSaveState.INSERTED)
                _ConsentLanguageDependant = new LanguageDependant(inBusinessCore);
        }


        #region Code
        /// <summary>
        /// Reads the key straight from the attributes, without the CheckAttributes call the other
        /// properties make.
        /// </summary>
        public int IDProcessingReason
        {
            get { return _Attributes.GetPrimaryKey(); }
        }
        public string Code
        {
            get
            {
                CheckAttributes("Code");
                return MyAttributes.Code;
            }
            // SetAttrribute receives the field by ref, and its return value is written back into
            // that same field.
            set { MyAttributes.Code = SetAttrribute<string>(ref MyAttributes.Code, value); }
        }

        public int IDConsentLanguageDependant
        {
            get
            {
                CheckAttributes("IDConsentLanguageDependant");
                return MyAttributes.IDConsentLanguageDependant;
            }
            // Setting the key directly leaves the held consent record as it is. While a record is
            // held, SaveAttrs replaces this value with that record's key on the next save.
            set { MyAttributes.IDConsentLanguageDependant = SetAttrribute<int>(ref MyAttributes.IDConsentLanguageDependant, value); }
        }

        public int Ordering
        {
            get
            {
                CheckAttributes("Ordering");
                return MyAttributes.Ordering;
            }
            set { MyAttributes.Ordering = SetAttrribute<int>(ref MyAttributes.Ordering, value); }
        }

        public LanguageDependant ConsentLanguageDependant
        {
            get
            {
                // Unlike the base LanguageDependant property, this may return null when no consent
                // record is linked, so every consent member checks for null.
                _ConsentLanguageDependant = GetPropertyValue("ConsentLanguageDependant", _ConsentLanguageDependant, IDConsentLanguageDependant);
                return _ConsentLanguageDependant;
            }
            // Assigning a record also stores its key, or MinValue when null is assigned, so the
            // link and the attribute stay in step.
            set { _ConsentLanguageDependant = SetProperty(_ConsentLanguageDependant, value, ref MyAttributes.IDConsentLanguageDependant, value != null ? value.IDLanguageDependant : System.Int32.MinValue); }
        }
        #endregion

        #region LangTexts

        /// <summary>
        /// Exchanges the consent entries under "ConsentLanguageDependant", alongside the inherited
        /// LanguageAttrs, which use "LanguageDependant".
        /// </summary>
        [ExchangeAttrs(true, "LanguageDependant", "ConsentLanguageDependant")]
        public LanguageAttrsCollection ConsentLanguageAttrs
        {
            get
            {
                // Returns null rather than throwing when there is no consent record.
                if (ConsentLanguageDependant != null)
                    return ConsentLanguageDependant.LanguageAttrs;
                else
                    return null;
            }
        }
        /// <summary>
        /// This is null when there is no consent record; otherwise it is the entry that record
        /// reports as selected, which may itself be null.
        /// </summary>
        public LanguageAttrs ConsentSelectedLangAttrs
        {
            get
            {
                if (ConsentLanguageAttrs != null)
                    return (ConsentLanguageDependant.SelectedLangAttrs);
                else
                    return null;
            }
        }

        private LanguageAttrs _ConsentDefaultLangAttrs = null;
        /// <summary>
        /// Unlike the inherited DefaultLangAttrs, this skips the lookup when no consent record
        /// exists. A null result is looked up again on the next read.
        /// </summary>
        public LanguageAttrs ConsentDefaultLangAttrs
        {
            get
            {
                if ((_ConsentDefaultLangAttrs == null) && (ConsentLanguageDependant != null))
                    SetConsentDefLangAttrs(_BusinessCore.GetDefaultLanguage());
                return _ConsentDefaultLangAttrs;
            }
        }
        /// <summary>
        /// Mirrors SetDefLangAttrs but reads from the consent record. It uses its own
        /// "ConsentDefaultLanguageAttrs" property path, separate from that of the inherited texts.
        /// </summary>
        private void SetConsentDefLangAttrs(Language language)
        {
            // This throws when the core has no default language, even though the language to load
            // is passed in separately.
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                // The entry is rebuilt only when none is cached or the cached entry has a
                // different IDLanguage.
                if ((_ConsentDefaultLangAttrs == null) || (_ConsentDefaultLangAttrs.IDLanguage != language.IDLanguage))
                {
                    string sProperty = GetThisPropertyName();
                    // For example, this gives "ConsentDefaultLanguageAttrs" at top level, or
                    // "Parent.ConsentDefaultLanguageAttrs" when this object is nested under a
                    // property named Parent.
                    sProperty = sProperty == string.Empty ? "ConsentDefaultLanguageAttrs" : sProperty + ".ConsentDefaultLanguageAttrs";
                    if (IsExistsPropertyObjectData(sProperty))
                    {
                        try
                        {
                            // Preloaded data without a key raises EPrimaryKeyIsNull, which leaves
                            // no default entry.
                            _ConsentDefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, sProperty);
                        }
                        catch (EPrimaryKeyIsNull) { _ConsentDefaultLangAttrs = null; }
                    }
                    else
                    {
                        try
                        {
                            // The catch clauses turn an unsaved consent record, or a missing entry
                            // for the language, into a null default entry.
                            _ConsentDefaultLangAttrs = new LanguageAttrs(_BusinessCore, ConsentLanguageDependant, language, false);
                        }
                        catch (EObjectNotInserted) { _ConsentDefaultLangAttrs = null; }
                        catch (EdbItmNotExists) { _ConsentDefaultLangAttrs = null; }
                    }
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }

        public string ConsentTitle
        {
            get
            {
                // For example, when the selected language has no consent entry but the default
                // language does, the default entry's Name is returned.
                if (ConsentSelectedLangAttrs != null)
                    return ConsentSelectedLangAttrs.Name;
                else if (ConsentDefaultLangAttrs != null)
                    return ConsentDefaultLangAttrs.Name;
                else
                    return null;
            }
            // Creates the consent record and an entry for the active language when they are
            // missing, so setting a title on a loaded reason without consent texts still succeeds.
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    // The new record is only held in the field; its key reaches
                    // IDConsentLanguageDependant when SaveAttrs runs.
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                if (ConsentSelectedLangAttrs == null)
                    ConsentLanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                ConsentSelectedLangAttrs.Name = value;
            }
        }

        public string ConsentDescription
        {
            get
            {
                // This falls back in the same way as ConsentTitle, first to the selected entry and
                // then to the default one.
                if (ConsentSelectedLangAttrs != null)
                    return ConsentSelectedLangAttrs.Description;
                else if (ConsentDefaultLangAttrs != null)
                    return ConsentDefaultLangAttrs.Description;
                else
                    return null;
            }
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    // As in the ConsentTitle setter, the record is created without setting
                    // IDConsentLanguageDependant, which is filled in at save.
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                if (ConsentSelectedLangAttrs == null)
                    ConsentLanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                ConsentSelectedLangAttrs.Description = value;
            }
        }

        /// <summary>
        /// Getters return an empty string rather than null when there is no consent record, unlike
        /// ConsentTitle, which returns null.
        /// </summary>
        public string DefaultConsentTitleCS
        {
            get
            {
                if (ConsentLanguageDependant != null)
                    return ConsentLanguageDependant.DefaultNameCS;
                else
                    return string.Empty;
            }
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                // The fixed-language name properties need no entry for the active language, only a
                // consent record.
                ConsentLanguageDependant.DefaultNameCS = value;
            }
        }
        public string DefaultConsentTitleSK
        {
            get
            {
                if (ConsentLanguageDependant != null)
                    return ConsentLanguageDependant.DefaultNameSK;
                else
                    return string.Empty;
            }
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                // This creates the consent record on demand, in the same way as
                // DefaultConsentTitleCS.
                ConsentLanguageDependant.DefaultNameSK = value;
            }
        }
        public string DefaultConsentTitleDE
        {
            get
            {
                if (ConsentLanguageDependant != null)
                    return ConsentLanguageDependant.DefaultNameDE;
                else
                    return string.Empty;
            }
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                // The write needs only a consent record, not an entry for the active language.
                ConsentLanguageDependant.DefaultNameDE = value;

            }
        }
        public string DefaultConsentTitleEN
        {
            get
            {
                if (ConsentLanguageDependant != null)
                    return ConsentLanguageDependant.DefaultNameEN;
                else
                    return string.Empty;
            }
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                // This works in the same way as the other default consent title setters.
                ConsentLanguageDependant.DefaultNameEN = value;
            }
        }
        /// <summary>
        /// Descriptions go through GetDefaultDescription and SetDefaultDescription with a language
        /// code, while titles use named properties.
        /// </summary>
        public string DefaultConsentDescriptionCS
        {
            get
            {
                if (ConsentLanguageDependant != null)
                    return ConsentLanguageDependant.GetDefaultDescription("CS");
                else
                    return string.Empty;
            }
            set
            {
                if (ConsentLanguageDependant == null)
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                // This creates the record if needed, then sets the "CS" description on it.
                ConsentLanguageDependant.SetDefaultDescription("CS", value);
            }
        }
        public string DefaultConsentDescriptionSK
        {
            get
            {
                if (ConsentLanguageDependant != null)
                    return ConsentLanguageDependant.GetDefaultDescription("SK");
                else
                    return string.Empty;
            }
            set
            {
                if (ConsentLanguageDependant == null)
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                // This uses the "SK" code on the consent record, created on demand.
                ConsentLanguageDependant.SetDefaultDescription("SK", value);
            }
        }
        public string DefaultConsentDescriptionDE
        {
            get
            {
                if (ConsentLanguageDependant != null)
                    return ConsentLanguageDependant.GetDefaultDescription("DE");
                else
                    return string.Empty;
            }
            set
            {
                if (ConsentLanguageDependant == null)
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                // This uses the "DE" code on the consent record, created on demand.
                ConsentLanguageDependant.SetDefaultDescription("DE", value);
            }
        }
        public string DefaultConsentDescriptionEN
        {
            get
            {
                if (ConsentLanguageDependant != null)
                    return ConsentLanguageDependant.GetDefaultDescription("EN");
                else
                    return string.Empty;
            }
            set
            {
                if (ConsentLanguageDependant == null)
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                // This uses the "EN" code on the consent record, created on demand.
                ConsentLanguageDependant.SetDefaultDescription("EN", value);
            }
        }
        #endregion

        #region Description
        /// <summary>
        /// These write to the inherited LanguageDependant, not the consent record. The CZ name maps
        /// to the "CS" language code.
        /// </summary>
        public string DefaultDescriptionCZ
        {
            get
            {
                return LanguageDependant.GetDefaultDescription("CS");
            }
            set
            {
                LanguageDependant.SetDefaultDescription("CS", value);
            }
        }
        /// <summary>
        /// This reads and writes the inherited record with the same codes as the inherited member
        /// of the same name.
        /// </summary>
        public string DefaultDescriptionSK
        {
            get
            {
                return LanguageDependant.GetDefaultDescription("SK");
            }
            set
            {
                LanguageDependant.SetDefaultDescription("SK", value);
            }
        }
        public string DefaultDescriptionDE
        {
            get
            {
                return LanguageDependant.GetDefaultDescription("DE");
            }
            set
            {
                LanguageDependant.SetDefaultDescription("DE", value);
            }
        }
        public string DefaultDescriptionEN
        {
            get
            {
                return LanguageDependant.GetDefaultDescription("EN");
            }
            set
            {
                LanguageDependant.SetDefaultDescription("EN", value);
            }
        }
        #endregion

        /// <summary>
        /// Prefills both text sets for the active language; nothing is added when no active
        /// language is set.
        /// </summary>
        public override void PrefillValues()
        {
            // The base adds the inherited text entry for the active language first, and the
            // consent entry follows.
            base.PrefillValues();
            if (_BusinessCore.ActiveLanguage != null)
                AddConsentLanguageAttrs(_BusinessCore.ActiveLanguage);
        }

        /// <summary>
        /// Creates the consent record when it is missing, then returns the existing entry for the
        /// language or appends a new one, so languages are never duplicated.
        /// </summary>
        public LanguageAttrs AddConsentLanguageAttrs(Language Language)
        {
            if (ConsentLanguageDependant == null)
                _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
            // For example, a reason that already has a CS consent entry, asked for CS, returns
            // that entry and adds nothing.
            for (int i = 0; i < ConsentLanguageAttrs.Count; i++)
            {
                if (ConsentLanguageAttrs[i].IDLanguage == Language.IDLanguage)
                    return (ConsentLanguageAttrs[i]);
            }
            // This passes true, as the base AddLanguageAttrs does when it creates a new entry.
            LanguageAttrs newLA = new LanguageAttrs(_BusinessCore, ConsentLanguageDependant, Language, true);
            ConsentLanguageAttrs.Add(newLA);
            return newLA;
        }
    }
}
