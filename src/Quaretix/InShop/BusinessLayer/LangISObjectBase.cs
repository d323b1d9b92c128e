/*
 * Base for catalogue objects whose name and description vary by language, keeping the per-language
 * texts in a LanguageDependant object referenced by IDLanguageDependant. Name and Description read
 * the selected language's attributes, fall back to the default language's, and return null if
 * neither exists; writes add attributes for the active language when none are selected. The
 * default-language attributes are built lazily, either from preloaded object data or through
 * LanguageDependant. On save the LanguageDependant is written first, so a newly inserted one can
 * supply its ID before the base attributes are saved.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer
{
    public abstract class LangISObjectBase : ISObjectBase
    {
        #region ObjectAttributes
        /// <summary>
        /// Adds the link to the language-dependant record; it starts at Int32.MinValue before a
        /// link is loaded or assigned.
        /// </summary>
        protected abstract class LangISObjectBaseAttributes : ISObjectBaseAttributes
        {
            public int IDLanguageDependant = System.Int32.MinValue;
            protected LangISObjectBaseAttributes() { }
        }
        #endregion
        #region class attributes
        protected LangISObjectBaseAttributes _Attributes;
        /// <summary>
        /// Loaded or created on demand by the LanguageDependant property; SaveAttrs saves it only
        /// when it is not null.
        /// </summary>
        protected LanguageDependant _LanguageDependant;
        private LanguageCollection _Languages;
        #endregion

        #region ctors
        protected LangISObjectBase() : base() { }

        protected LangISObjectBase(int ISObjectType, BusinessCore core, string code)
            : base(ISObjectType, core, code)
        {
        }

        protected LangISObjectBase(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Creates a LanguageDependant only when the base constructor left the object in INSERTED
        /// state; otherwise it is resolved on demand through the LanguageDependant property.
        /// </summary>
        protected LangISObjectBase(int isObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(isObjectType, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            if (_SaveState == EnumSaveState.INSERTED)
                _LanguageDependant = new LanguageDependant(inBusinessCore);
        }

        protected LangISObjectBase(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Always starts with a fresh LanguageDependant.
        /// </summary>
        protected LangISObjectBase(int isObjectType, BusinessCore inBusinessCore)
            : base(isObjectType, inBusinessCore)
        {
            _LanguageDependant = new LanguageDependant(inBusinessCore);
        }

        #endregion
        #region object properties
        public int IDLanguageDependant
        {
            get
            {
                CheckAttributes("IDLanguageDependant");
                return _Attributes.IDLanguageDependant;
            }
        }

        /// <summary>
        /// Resolves the cached instance, or the one referenced by IDLanguageDependant, through
        /// GetPropertyValue. When that yields null it creates an empty LanguageDependant, so this
        /// property never returns null.
        /// </summary>
        public LanguageDependant LanguageDependant
        {
            get
            {
                _LanguageDependant = GetPropertyValue("LanguageDependant", _LanguageDependant, IDLanguageDependant);
                if (_LanguageDependant == null)
                    _LanguageDependant = new LanguageDependant(_BusinessCore);
                return _LanguageDependant;
            }
        }
        private LanguageCollection Languages
        {
            get { return _Languages; }
            set { _Languages = value; }
        }
        #endregion
        #region protected/internal
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        #endregion

        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        /// <summary>
        /// Order matters here. The LanguageDependant is saved before base.SaveAttrs, and on insert
        /// its new IDLanguageDependant is copied into the attributes, so they carry the link before
        /// the base save runs.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {

            if (_LanguageDependant != null)
            {
                _LanguageDependant.Save(CheckVersion);
                if (_SaveState == EnumSaveState.INSERTED)
                    _Attributes.IDLanguageDependant = _LanguageDependant.IDLanguageDependant;
            }
            base.SaveAttrs(CheckVersion);
        }
        /// <summary>
        /// Any change reported for the LanguageDependant raises the state to PROPERTIES; otherwise
        /// the base state stands.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState eState = base.GetPropertiesState();
            eState = WriteSinglePropertyToSaveInfos(_LanguageDependant, "LanguageDependant") == EnumSaveState.UNCHANGED ? eState : EnumSaveState.PROPERTIES;
            return eState;
        }

        [ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
        public LanguageAttrsCollection LanguageAttrs
        {
            get { return LanguageDependant.LanguageAttrs; }
        }
        public LanguageAttrs SelectedLangAttrs
        {
            get { return LanguageDependant.SelectedLangAttrs; }
        }
        /// <summary>
        /// The getter falls back from the selected language to the default language, then to null.
        /// The setter adds attributes for the active language when none are selected, then writes
        /// to SelectedLangAttrs.
        /// </summary>
        public string Name
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Name;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Name;
                else
                    return null;
            }
            set
            {
                if (SelectedLangAttrs == null)
                    LanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Name = value;
            }
        }

        /// <summary>
        /// Adds attributes for the active language, or does nothing when no active language is set.
        /// </summary>
        public override void PrefillValues()
        {
            if (_BusinessCore.ActiveLanguage != null)
                AddLanguageAttrs(_BusinessCore.ActiveLanguage);
        }
        public string Description
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Description;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Description;
                else
                    return null;
            }
            set
            {
                if (SelectedLangAttrs == null)
                    LanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                SelectedLangAttrs.Description = value;
            }
        }
        /// <summary>
        /// A linear search by IDLanguage returns an existing entry, so calling twice for one
        /// language adds no duplicate. Otherwise a new entry bound to this object's
        /// LanguageDependant is created with the flag true and appended.
        /// </summary>
        public LanguageAttrs AddLanguageAttrs(Language Language)
        {
            for (int i = 0; i < LanguageAttrs.Count; i++)
            {
                if (LanguageAttrs[i].IDLanguage == Language.IDLanguage)
                    return (LanguageAttrs[i]);
            }
            LanguageAttrs newLA = new LanguageAttrs(_BusinessCore, LanguageDependant, Language, true);
            LanguageAttrs.Add(newLA);
            return newLA;
        }
        /// <summary>
        /// The DefaultName properties pass straight through to LanguageDependant, which is created
        /// on first access if needed.
        /// </summary>
        public string DefaultNameCS
        {
            get
            {
                return LanguageDependant.DefaultNameCS;
            }
            set
            {
                LanguageDependant.DefaultNameCS = value;
            }
        }
        public string DefaultNameSK
        {
            get
            {
                return LanguageDependant.DefaultNameSK;
            }
            set
            {
                LanguageDependant.DefaultNameSK = value;
            }
        }
        public string DefaultNameEN
        {
            get
            {
                return LanguageDependant.DefaultNameEN;
            }
            set
            {
                LanguageDependant.DefaultNameEN = value;
            }
        }
        public string DefaultNameDE
        {
            get
            {
                return LanguageDependant.DefaultNameDE;
            }
            set
            {
                LanguageDependant.DefaultNameDE = value;
            }
        }

        /// <summary>
        /// Descriptions go through LanguageDependant's getter and setter keyed by a language code,
        /// here "CS".
        /// </summary>
        public string DefaultDescriptionCS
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

        private LanguageAttrs _DefaultLangAttrs = null;
        /// <summary>
        /// Built on first access and cached. If building fails the field stays null, so later reads
        /// try again, and Name and Description then fall back to null.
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
        /// Throws EActiveLanguageNotSet when GetDefaultLanguage returns null. Rebuilds only when
        /// nothing is cached or the cached entry is for another language.
        /// </summary>
        private void SetDefLangAttrs(Language language)
        {
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                if ((_DefaultLangAttrs == null) || (_DefaultLangAttrs.IDLanguage != language.IDLanguage))
                {
                    string sProperty = GetThisPropertyName();
                    // The path is nested under this object's property name: a name of "Product"
                    // gives "Product.DefaultLanguageAttrs", and an empty name gives plain
                    // "DefaultLanguageAttrs".
                    sProperty = sProperty == string.Empty ? "DefaultLanguageAttrs" : sProperty + ".DefaultLanguageAttrs";
                    // Preloaded object data is used when it contains that path; a null primary key
                    // there leaves no default attributes.
                    if (IsExistsPropertyObjectData(sProperty))
                    {
                        try
                        {
                            _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, sProperty);
                        }
                        catch (EPrimaryKeyIsNull) { _DefaultLangAttrs = null; }
                    }
                    else
                    {
                        // Otherwise the entry is loaded through LanguageDependant with the flag
                        // false. A missing or uninserted record also leaves the field null instead
                        // of throwing.
                        try
                        {
                            _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, LanguageDependant, language, false);
                        }
                        catch (EObjectNotInserted) { _DefaultLangAttrs = null; }
                        catch (EdbItmNotExists) { _DefaultLangAttrs = null; }
                    }
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }

        /// <summary>
        /// Both language-text operations delegate to LanguageDependant.
        /// </summary>
        public override void CopyLangTexts(Language lang)
        {
            this.LanguageDependant.CopyLangTexts(lang);
        }

        public override bool ExistLangTexts(Language lang)
        {
            return this.LanguageDependant.ExistLangTexts(lang);
        }
    }
}
