/*
 * Implements a catalogue property as an ISObjectBase business object. Its scalar settings live in
 * one PropertyAttributes record: each getter passes its own name to CheckAttributes before
 * reading, and each setter goes through SetAttrribute. Name and Description come from
 * LanguageAttrs records reached through a LanguageDependant object, with the active-language
 * record tried first and the default-language record used as a fallback. Group links, selectable
 * text values and the default text value are loaded or created on first read and cached in fields
 * until Refresh clears them. SaveAttrs writes language data, then its own attributes, then child
 * collections, then the default text value followed by a second attribute save.
 */
using System;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Třída obsahující informace o vlastnosti. Vlastnosti jsou jazykově zavislé.
    /// </summary>
    public class Property : ISObjectBase
    {
        /// <summary>
        /// Language container for Name and Description. The two new-object constructors create it
        /// directly; otherwise it is loaded on first read of LanguageDependant using
        /// IDLanguageDependant, and SaveAttrs saves it before this object's own attributes.
        /// </summary>
        private LanguageDependant _LanguageDependant;
        /// <summary>
        /// Group-membership collection; it stays null until PropertyInPropertyGroups is first read,
        /// and only a loaded collection is saved or checked for changes.
        /// </summary>
        private PropertyInPropertyGroupCollection _PropertyInPropertyGroups;
        /// <summary>
        /// Cached LanguageAttrs for the active language; SelectedLangAttrs reloads it whenever its
        /// IDLanguage no longer matches BusinessCore.ActiveLanguage.
        /// </summary>
        private LanguageAttrs _SelectedLangAttrs;
        /// <summary>
        /// Cached default text value object, kept in step with
        /// _Attributes.IDDefaultPropertyTextValue by the DefaultPropertyTextValue setter and by
        /// SaveAttrs.
        /// </summary>
        private PropertyTextValue _DefaultPropertyTextValue;
        /// <summary>
        /// Static, so the label is shared by every Property instance once GetPrimaryKeyLabelLower
        /// has obtained a non-empty value from the base class.
        /// </summary>
        static private string _primaryKeyLabelLower;
        /// <summary>
        /// Texts of the default text value in the active language, filled only while this field is
        /// null.
        /// </summary>
        private PropertyTextValueLangAttrs _SelectedDefaultTextValue;
        /// <summary>
        /// Texts of the default text value in the default language, filled only while this field is
        /// null.
        /// </summary>
        private PropertyTextValueLangAttrs _DefaultDefaultTextValue;

        /// <summary>
        /// Attribute record behind every scalar property; SetObjectAttributes may replace it with a
        /// whole new record.
        /// </summary>
        private PropertyAttributes _Attributes = new PropertyAttributes();
        /// <summary>
        /// Selectable text values; null until first read of PropertyTextValues.
        /// </summary>
        private PropertyTextValueCollection _PropertyTextValues = null;
        /// <summary>
        /// Default-language record; it is loaded once while null and is then only cleared again by
        /// Refresh.
        /// </summary>
        private LanguageAttrs _DefaultLangAttrs = null;
        /// <summary>
        /// Language ID of the single-entry cache used by GetLanguageAttrs; int.MinValue marks that
        /// nothing has been cached yet.
        /// </summary>
        private int _LangID = int.MinValue;
        /// <summary>
        /// Record cached for _LangID by GetLanguageAttrs.
        /// </summary>
        private LanguageAttrs _LanguageAttrs = null;

        /// <summary>
        /// Always throws, so every instance must be built through one of the constructors that take
        /// a BusinessCore.
        /// </summary>
        public Property()
        {
            throw new NotImplementedException("Nespravne uziti, tento konstruktor se nesmi pouzivat.");
        }

        /// <summary>
        /// Loads an existing property by primary key; no LanguageDependant is created here, so it
        /// is loaded later from IDLanguageDependant.
        /// </summary>
        public Property(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Looks the property up by external ID within the given nest. If the base leaves it in the
        /// INSERTED state, a fresh LanguageDependant is created so language texts can be added
        /// before the first save.
        /// </summary>
        public Property(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.PROPERTY, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            if (_SaveState == EnumSaveState.INSERTED)
                _LanguageDependant = new LanguageDependant(_BusinessCore);
        }

        /// <summary>
        /// Builds the object from preloaded ObjectAttributes; the SetObjectAttributes override
        /// below decides whether the attribute record is taken over.
        /// </summary>
        public Property(BusinessCore core, MicroCore.ObjectAttributes attrs)
            : base(core, attrs)
        {
        }

        /// <summary>
        /// Builds the object from an ObjectData tree at the given path; the language and text-value
        /// loaders later look in the same tree through _ObjectData.
        /// </summary>
        public Property(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// New property: the LanguageDependant exists from the start, so AddLanguageAttrs and
        /// SaveAttrs have a container to work with.
        /// </summary>
        public Property(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PROPERTY, inBusinessCore)
        {
            _LanguageDependant = new LanguageDependant(_BusinessCore);
        }

        /// <summary>
        /// Unlike the other getters, this reads the record without calling CheckAttributes first.
        /// </summary>
        public int IDProperty
        {
            get
            {
                return _Attributes.IDProperty;
            }
        }

        /// <summary>
        /// Jednotka vlastnosti.
        /// </summary>
        [ExchangeAttrs(true)]
        public string Unit
        {
            get
            {
                CheckAttributes("Unit");
                return _Attributes.Unit;
            }
            set
            {
                // SetAttrribute receives the field by ref, and its return value is assigned back
                // to the same field; every setter in this class follows this pattern.
                _Attributes.Unit = SetAttrribute<string>(ref _Attributes.Unit, value);
            }
        }

        /// <summary>
        /// Indikuje, jesli se z fity dana vlastnost nepouziva v parametrickem vyhledani.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool ParamSearchDisabled
        {
            get
            {
                CheckAttributes("ParamSearchDisabled");
                return _Attributes.ParamSearchDisabled;
            }
            set
            {
                _Attributes.ParamSearchDisabled = SetAttrribute<bool>(
                    ref _Attributes.ParamSearchDisabled,
                    value);
            }
        }

        [ExchangeAttrs(true)]
        public short ParamSearchControlType
        {
            get
            {
                CheckAttributes("ParamSearchControlType");
                return _Attributes.ParamSearchControlType;
            }
            set
            {
                _Attributes.ParamSearchControlType = SetAttrribute<short>(ref _Attributes.ParamSearchControlType, value);
            }
        }

        /// <summary>
        /// Priznak, jestli u produktu musi byt predepsana urcita hodnota dane vlastnosti nebo vyjimecne
        /// to neni nutne.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool MustChoose
        {
            get
            {
                CheckAttributes("MustChoose");
                return _Attributes.MustChoose;
            }
            set
            {
                _Attributes.MustChoose = SetAttrribute<bool>(ref _Attributes.MustChoose, value);
            }
        }

        /// <summary>
        /// Priznak, jestli mohou pro produkt mit vlastnosti typu String ulozenou svoji uzivatelem definovanou
        /// hodnotu tezto vlastnosti nebo vyjimecne
        /// to neni nutne.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool AllowOwnTextValue
        {
            get
            {
                CheckAttributes("AllowOwnTextValue");
                return _Attributes.AllowOwnTextValue;
            }
            set
            {
                _Attributes.AllowOwnTextValue = SetAttrribute<bool>(ref _Attributes.AllowOwnTextValue, value);
            }
        }

        /// <summary>
        /// Priznak, jestli informace o vlastnosti uz se mohou zobrazit do e-shopu.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool WriteToOrder
        {
            get
            {
                CheckAttributes("WriteToOrder");
                return _Attributes.WriteToOrder;
            }
            set
            {
                _Attributes.WriteToOrder = SetAttrribute<bool>(
                    ref _Attributes.WriteToOrder,
                    value);
            }
        }

        /// <summary>
        /// Priorita vlastnosti pro filtrovani produktu
        /// </summary>
        public int Priority
        {
            get
            {
                CheckAttributes("Priority");
                return _Attributes.Priority;
            }
            set
            {
                _Attributes.Priority = SetAttrribute<int>(ref _Attributes.Priority, value);
            }
        }

        /// <summary>
        /// Druh vlastnosti
        /// </summary>
        public short Kind
        {
            get
            {
                CheckAttributes("Kind");
                return _Attributes.Kind;
            }
            set
            {
                _Attributes.Kind = SetAttrribute<short>(ref _Attributes.Kind, value);
            }
        }

        /// <summary>
        /// Read-only from outside; SaveAttrs copies the saved LanguageDependant's ID into it.
        /// </summary>
        public int IDLanguageDependant
        {
            get
            {
                CheckAttributes("IDLanguageDependant");
                return _Attributes.IDLanguageDependant;
            }
        }

        /// <summary>
        /// Typ vlastnosti (string, boolean, atd).
        /// </summary>
        [ExchangeAttrs(true)]
        public short Type
        {
            get
            {
                CheckAttributes("Type");
                return _Attributes.Type;
            }
            set
            {
                _Attributes.Type = SetAttrribute<short>(ref _Attributes.Type, value);
            }
        }


        #region Date properties
        [ExchangeAttrs(true)]
        public DateTime DateFrom
        {
            get
            {
                CheckAttributes("DateFrom");
                return _Attributes.DateFrom;
            }
            set
            {
                _Attributes.DateFrom = SetAttrribute<DateTime>(ref _Attributes.DateFrom, value);
            }
        }

        [ExchangeAttrs(true)]
        public DateTime DateTo
        {
            get
            {
                CheckAttributes("DateTo");
                return _Attributes.DateTo;
            }
            set
            {
                _Attributes.DateTo = SetAttrribute<DateTime>(ref _Attributes.DateTo, value);
            }
        }

        [ExchangeAttrs(true)]
        public double DateStep
        {
            get
            {
                CheckAttributes("DateStep");
                return _Attributes.DateStep;
            }
            set
            {
                _Attributes.DateStep = SetAttrribute<double>(ref _Attributes.DateStep, value);
            }
        }
        #endregion Date properties

        #region Number properties
        /// <summary>
        /// Od jake hodnoty dana vlastnost nabyva hodnot pro VÝCHOZÍ! hodnotu vlastnosti
        /// </summary>
        [ExchangeAttrs(true)]
        public double NumberFrom
        {
            get
            {
                CheckAttributes("NumberFrom");
                return _Attributes.NumberFrom;
            }
            set
            {
                _Attributes.NumberFrom = SetAttrribute<double>(ref _Attributes.NumberFrom, value);
            }
        }

        /// <summary>
        /// Do jake hodnoty dana vlastnost nabyva hodnot pro VÝCHOZÍ! hodnotu vlastnosti
        /// </summary>
        [ExchangeAttrs(true)]
        public double NumberTo
        {
            get
            {
                CheckAttributes("NumberTo");
                return _Attributes.NumberTo;
            }
            set
            {
                _Attributes.NumberTo = SetAttrribute<double>(ref _Attributes.NumberTo, value);
            }
        }

        /// <summary>
        /// Rozmezi kroku, po kterem dana vlastnost nabyva hodnot u produktu.
        /// </summary>
        [ExchangeAttrs(true)]
        public double NumberStep
        {
            get
            {
                CheckAttributes("NumberStep");
                return _Attributes.NumberStep;
            }
            set
            {
                _Attributes.NumberStep = SetAttrribute<double>(ref _Attributes.NumberStep, value);
            }
        }
        #endregion Number properties

        /// <summary>
        /// Datum zadane dane vlastnosti pro pripad, ze u produktu nebude vyplneno pro danou vlastnost
        /// hodnota (nepovinna vlastnost).
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime DefaultDate
        {
            get
            {
                CheckAttributes("DefaultDate");
                return _Attributes.DefaultDate;
            }
            set
            {
                _Attributes.DefaultDate = SetAttrribute<DateTime>(ref _Attributes.DefaultDate, value);
            }
        }

        /// <summary>
        /// Cislo zadane dane vlastnosti pro pripad, ze u produktu nebude vyplnena pro danou vlastnost
        /// hodnota (nepovinna vlastnost).
        /// </summary>
        [ExchangeAttrs(true)]
        public double DefaultNumber
        {
            get
            {
                CheckAttributes("DefaultNumber");
                return _Attributes.DefaultNumber;
            }
            set
            {
                _Attributes.DefaultNumber = SetAttrribute<double>(ref _Attributes.DefaultNumber, value);
            }
        }

        /// <summary>
        /// Boolovska hodnota zadane dane vlastnosti pro pripad, ze u produktu nebude vyplnena pro danou vlastnost
        /// hodnota (nepovinna vlastnost).
        /// </summary>
        [ExchangeAttrs(true)]
        public bool DefaultBool
        {
            get
            {
                CheckAttributes("DefaultBool");
                return _Attributes.DefaultBool;
            }
            set
            {
                _Attributes.DefaultBool = SetAttrribute<bool>(ref _Attributes.DefaultBool, value);
            }
        }
        
        /// <summary>
        /// ID textove hodnoty pro vychozi textovou hodnotu vlastnosti
        /// </summary>
        public int IDDefaultPropertyTextValue
        {
            get
            {
                CheckAttributes("IDDefaultPropertyTextValue");
                return _Attributes.IDDefaultPropertyTextValue;
            }
            // Private so the ID changes only together with the cached object, through the
            // DefaultPropertyTextValue setter, its getter's reset and SaveAttrs.
            private set
            {
                _Attributes.IDDefaultPropertyTextValue = SetAttrribute<int>(ref _Attributes.IDDefaultPropertyTextValue, value);
            }
        }

        public LanguageDependant LanguageDependant
        {
            get
            {
                // GetPropertyValue receives the cached instance and the key, and its result is
                // stored back in the field so that later reads reuse it.
                return _LanguageDependant =
                    GetPropertyValue("LanguageDependant", _LanguageDependant,
                    IDLanguageDependant);
            }
        }

        /// <summary>
        /// Textova hodnota pro pripad, ze u produktu nebude vyplneno pro danou vlastnost.
        /// pouze tehdy pokud je typ promenne text nebo selectpropertytext
        /// </summary>
        [ExchangeAttrs(true, "Property", ExportableISObject=true)]
        public PropertyTextValue DefaultPropertyTextValue
        {
            get
            {
                // The first load attempt handles a stored ID that no longer resolves. If the inner
                // exception is EPrimaryKeyIsNull or EdbItmNotExists, the cache is cleared and the
                // ID is reset to int.MinValue; any other exception is thrown again.
                try
                {
                    _DefaultPropertyTextValue =
                        GetPropertyValue("DefaultPropertyTextValue", _DefaultPropertyTextValue, IDDefaultPropertyTextValue);
                }
                catch (Exception ex)
                {
                    if (ex.InnerException is EPrimaryKeyIsNull || ex.InnerException is EdbItmNotExists)
                    {
                        _DefaultPropertyTextValue = null;
                        IDDefaultPropertyTextValue = int.MinValue;
                    }
                    else
                        throw ex;
                }
                // A second call runs with the current ID, which may have just been reset, and its
                // result is both cached and returned.
                return _DefaultPropertyTextValue =
                    GetPropertyValue("DefaultPropertyTextValue", _DefaultPropertyTextValue, IDDefaultPropertyTextValue);
            }
            set
            {
                // A value that has not been saved yet (PrimaryKey int.MinValue) is first put into
                // PropertyTextValues, unless an item that Compare reports as equal is already
                // there.
                if (value != null && value.PrimaryKey == int.MinValue)
                    this.AddPropertyTextValueToProperty(value);

                // SetProperty receives the old and new objects, a ref to the ID field and the new
                // key; the key is int.MinValue when null is assigned.
                _DefaultPropertyTextValue = SetProperty(_DefaultPropertyTextValue, value, ref _Attributes.IDDefaultPropertyTextValue, (value == null ? int.MinValue : value.IDPropertyTextValue));
                // The ID is then written again from the cached object's PrimaryKey, or set to
                // int.MinValue when no object is assigned.
                if (this._DefaultPropertyTextValue == null)
                    this.IDDefaultPropertyTextValue = int.MinValue;
                else
                    this.IDDefaultPropertyTextValue = this._DefaultPropertyTextValue.PrimaryKey;
            }
        }

        public string TextID
        {
            get { return ISObject.TextID; }
        }

        /// <summary>
        /// Fallback order: active-language name, then default-language name, then null. For
        /// example, with English active but only a Czech default record present, the Czech name is
        /// returned.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.SelectedLangAttrs != null)
                    return this.SelectedLangAttrs.Name;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Name;
                return null;
            }
            set
            {
                // Writing never touches the default-language record. When the active language has
                // no record, AddLanguageAttrs creates one, or reuses one with the same IDLanguage,
                // and the value goes there.
                if (this.SelectedLangAttrs == null)
                    this._SelectedLangAttrs = this.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                this.SelectedLangAttrs.Name = value;
            }
        }

        /// <summary>
        /// Popis dane vlastnosti.
        /// </summary>
        public string Description
        {
            get
            {
                if (this.SelectedLangAttrs != null)
                    return this.SelectedLangAttrs.Description;
                else if (this.DefaultLangAttrs != null)
                    return this.DefaultLangAttrs.Description;
                return null;
            }
            // Same fallback and write rules as Name, applied to the description text.
            set
            {
                if (this.SelectedLangAttrs == null)
                    this._SelectedLangAttrs = this.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
                this.SelectedLangAttrs.Description = value;
            }
        }

        /// <summary>
        /// Seznam skupin, ve kterych se dana vlastnost vyskytuje.
        /// </summary>
        [ExchangeAttrs(true, "Property")]
        public PropertyInPropertyGroupCollection PropertyInPropertyGroups
        {
            // Created on first read with this property as the owner under the name
            // "PropertyInPropertyGroups", then reused.
            get
            {
                if (_PropertyInPropertyGroups == null)
                    _PropertyInPropertyGroups = new PropertyInPropertyGroupCollection(_BusinessCore, "PropertyInPropertyGroups", this);
                return _PropertyInPropertyGroups;
            }
        }

        public LanguageAttrs SelectedLangAttrs
        {
            get
            {
                // The language is checked again on every read, so changing ActiveLanguage between
                // two reads returns the new language's record, or null if none can be loaded.
                if (_SelectedLangAttrs == null || _SelectedLangAttrs.IDLanguage != _BusinessCore.ActiveLanguage.IDLanguage)
                    this.SetLangAttrs(_BusinessCore.ActiveLanguage);
                return _SelectedLangAttrs;
            }
        }
        private void SetLangAttrs(Language language)
        {
            // Throws EActiveLanguageNotSet when no active language is set.
            if (_BusinessCore.ActiveLanguage != null)
            {
                if (_SelectedLangAttrs == null || _SelectedLangAttrs.IDLanguage != language.IDLanguage)
                {
                    string property = GetThisPropertyName();
                    // The data path is "SelectedLangAttrs" when GetThisPropertyName returns an
                    // empty string, otherwise it is prefixed: under a parent path "Property" it
                    // becomes "Property.SelectedLangAttrs".
                    property = property == string.Empty ? "SelectedLangAttrs" : property + ".SelectedLangAttrs";
                    // Preloaded object data is tried first; a record with a null primary key
                    // yields null instead of an exception.
                    if (IsExistsPropertyObjectData(property))
                    {
                        try
                        {
                            this._SelectedLangAttrs = new LanguageAttrs(_BusinessCore, this._ObjectData, property);
                        }
                        catch (Quaretix.InShop.Misc.Exceptions.EPrimaryKeyIsNull)
                        {
                            this._SelectedLangAttrs = null;
                        }
                    }
                    // Falls back to loading from LanguageDependant when nothing was preloaded or
                    // the preloaded record belongs to another language. A not-inserted container
                    // or a missing row leaves the result null.
                    if (this._SelectedLangAttrs == null || this._SelectedLangAttrs.IDLanguage != language.IDLanguage)
                    {
                        try
                        {
                            this._SelectedLangAttrs = new LanguageAttrs(_BusinessCore, this.LanguageDependant, language, false);
                        }
                        catch (EObjectNotInserted)
                        {
                            this._SelectedLangAttrs = null;
                        }
                        catch (EdbItmNotExists)
                        {
                            this._SelectedLangAttrs = null;
                        }
                    }
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }

        public LanguageAttrs DefaultLangAttrs
        {
            get
            {
                // Loaded only while null, so a later change of default language is not picked up
                // until Refresh.
                if (_DefaultLangAttrs == null)
                    SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());
                return _DefaultLangAttrs;
            }
        }
        private void SetDefLangAttrs(Language language)
        {
            // Unlike SetLangAttrs, the LanguageDependant lookup runs only when nothing is
            // preloaded at the path; a preloaded record with a null key leaves the result null.
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                if (_DefaultLangAttrs == null || _DefaultLangAttrs.IDLanguage != language.IDLanguage)
                {
                    string property = GetThisPropertyName();
                    // The data path uses the segment "DefaultLanguageAttrs", either alone or
                    // appended to this object's own path.
                    property = property == string.Empty? "DefaultLanguageAttrs" : property + ".DefaultLanguageAttrs";
                    if (IsExistsPropertyObjectData(property))
                    {
                        try
                        {
                            this._DefaultLangAttrs = new LanguageAttrs(_BusinessCore, this._ObjectData, property);
                        }
                        catch (Quaretix.InShop.Misc.Exceptions.EPrimaryKeyIsNull)
                        {
                            this._DefaultLangAttrs = null;
                        }
                    }
                    else
                    {
                        try
                        {
                            this._DefaultLangAttrs = new LanguageAttrs(_BusinessCore, this.LanguageDependant, language, false);
                        }
                        catch (EObjectNotInserted)
                        {
                            this._DefaultLangAttrs = null;
                        }
                        catch (EdbItmNotExists)
                        {
                            this._DefaultLangAttrs = null;
                        }
                    }
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }

        public PropertyTextValueLangAttrs SelectedDefaultTextValue
        {
            get
            {
                // Filled only while null. Refresh clears it, which is the way to make a language
                // switch take effect here.
                if (_SelectedDefaultTextValue == null)
                    SetDefaultTextValueAttrs(_BusinessCore.ActiveLanguage);
                return _SelectedDefaultTextValue;
            }
        }
        private void SetDefaultTextValueAttrs(Language language)
        {
            if (_BusinessCore.ActiveLanguage != null)
            {
                if (_SelectedDefaultTextValue == null || _SelectedDefaultTextValue.IDLanguage != language.IDLanguage)
                {
                    string property = GetThisPropertyName();
                    property = property == string.Empty ? "SelectedDefaultTextValue" : property + ".SelectedDefaultTextValue";
                    // Unlike the default-language variant, no exceptions are caught here, so
                    // failures from either constructor reach the caller. The fallback reads
                    // DefaultPropertyTextValue, which may load it.
                    if (IsExistsPropertyObjectData(property))
                        _SelectedDefaultTextValue = new PropertyTextValueLangAttrs(_BusinessCore, this._ObjectData, property);
                    else
                        _SelectedDefaultTextValue = new PropertyTextValueLangAttrs(_BusinessCore, DefaultPropertyTextValue, language);
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }

        public PropertyTextValueLangAttrs DefaultDefaultTextValue
        {
            get
            {
                // Filled only while null, using the default language at that moment.
                if (_DefaultDefaultTextValue == null)
                    this.SetDefaultDefaultTextValueAttrs(_BusinessCore.GetDefaultLanguage());
                return _DefaultDefaultTextValue;
            }
        }
        private void SetDefaultDefaultTextValueAttrs(Language language)
        {
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                if (_DefaultDefaultTextValue == null || _DefaultDefaultTextValue.IDLanguage != language.IDLanguage)
                {
                    string property = GetThisPropertyName();
                    property = property == string.Empty ? "DefaultDefaultTextValue" : property + ".DefaultDefaultTextValue";
                    // Preloaded data is tried first, and a null key gives null. Otherwise the
                    // record is built from DefaultPropertyTextValue for the language, and a
                    // not-inserted or missing value gives null.
                    if (IsExistsPropertyObjectData(property))
                    {
                        try
                        {
                            _DefaultDefaultTextValue = new PropertyTextValueLangAttrs(_BusinessCore, this._ObjectData, property);
                        }
                        catch (EPrimaryKeyIsNull)
                        {
                            _DefaultDefaultTextValue = null;
                        }
                    }
                    else
                    {
                        try
                        {
                            _DefaultDefaultTextValue = new PropertyTextValueLangAttrs(_BusinessCore, DefaultPropertyTextValue, language);
                        }
                        catch (EObjectNotInserted)
                        {
                            _DefaultDefaultTextValue = null;
                        }
                        catch (EdbItmNotExists)
                        {
                            _DefaultDefaultTextValue = null;
                        }
                    }
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }

        /// <summary>
        /// Single-entry cache keyed by language ID. For example, calls for languages 1, 1, 2, 1
        /// reach LanguageDependant three times, because each change of ID replaces the cached
        /// record.
        /// </summary>
        public LanguageAttrs GetLanguageAttrs(int IDLanguage)
        {
            if (_LangID == IDLanguage)
                return _LanguageAttrs;
            _LanguageAttrs = LanguageDependant.GetLanguageAttrs(IDLanguage);
            _LangID = IDLanguage;
            return _LanguageAttrs;
        }

        /// <summary>
        /// Kolekce volitelnych hodnot pro danou vlastnost
        /// </summary>
        [ExchangeAttrs(false, "Property")]
        public PropertyTextValueCollection PropertyTextValues
        {
            get
            {
                // Created on first read as a PropertyTextValueForPropertyCollection owned by this
                // property under the name "PropertyTextValues".
                if (_PropertyTextValues == null)
                    _PropertyTextValues = new PropertyTextValueForPropertyCollection(_BusinessCore, "PropertyTextValues", this);
                return _PropertyTextValues;
            }
        }

        /// <summary>
        /// Held only in memory: it is not part of _Attributes and has no ExchangeAttrs, so
        /// SaveAttrs does not persist it.
        /// </summary>
        private string _FriendlyName;

        public string FriendlyName
        {
            get { return _FriendlyName; }
            set { _FriendlyName = value; }
        }




        /// <summary>
        /// Gives the base class the same record instance that all the getters and setters use.
        /// </summary>
        protected override MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Returns the Properties.Property module of the MicroCore catalogue.
        /// </summary>
        protected override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Properties.Property;
        }

        protected override bool IsObjectForUpdate()
        {
            return base.IsObjectForUpdate();
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // LanguageDependant is saved first so that its ID exists. That ID is copied into the
            // attributes only when this object's SaveState is not UNCHANGED.
            if (_LanguageDependant != null)
            {
                _LanguageDependant.Save();
                if (SaveState != EnumSaveState.UNCHANGED)
                    _Attributes.IDLanguageDependant = _LanguageDependant.IDLanguageDependant;
            }
            // The active-language record is saved before the base writes this object's own
            // attributes.
            if (_SelectedLangAttrs != null)
                _SelectedLangAttrs.Save(CheckVersion);
            base.SaveAttrs(CheckVersion);
            //podrizene objekty musi mit jiz nastavene IDProperty
            if (_PropertyInPropertyGroups != null)
                _PropertyInPropertyGroups.SaveCollection(CheckVersion);
            if (_PropertyTextValues != null)
                _PropertyTextValues.SaveCollection(CheckVersion);
            // kvůli referenci na PropertyTextValues
            if (_DefaultPropertyTextValue != null)
            {
                // The default text value is saved after the text-value collection, and its ID is
                // read back through the DefaultPropertyTextValue getter.
                _DefaultPropertyTextValue.Save(CheckVersion);
                this.IDDefaultPropertyTextValue = DefaultPropertyTextValue.IDPropertyTextValue;
                // Second attribute save, which writes the ID that was only assigned after the
                // first save.
                base.SaveAttrs(CheckVersion);
            }
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // An empty result from the base class is not cached, so the base is asked again on the
            // next call.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        [ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
        public LanguageAttrsCollection LanguageAttrs
        {
            get
            {
                // All language records of the property; reading them loads LanguageDependant if it
                // is not loaded yet.
                return LanguageDependant.LanguageAttrs;
            }
        }

        public override void Refresh()
        {
            // After the base refresh, the cached related objects are dropped so the next reads
            // load them again, including LanguageDependant from IDLanguageDependant.
            base.Refresh();
            _SelectedDefaultTextValue = null;
            _SelectedLangAttrs = null;
            _DefaultLangAttrs = null;
            _DefaultPropertyTextValue = null;
            _LanguageDependant = null;
            _PropertyInPropertyGroups = null;
            _PropertyTextValues = null;
        }

        /// <summary>
        /// Prida novou jazykovou verzi daneho prvku
        /// </summary>
        /// <param name="Language">Objekt s Jazykem</param>
        /// <returns>Objekt s verzi textu pro zadany jazyk</returns>
        public LanguageAttrs AddLanguageAttrs(Language Language)
        {
            // Returns the existing record whose IDLanguage matches, so a language is never added
            // twice.
            for (int pos = 0; pos < this.LanguageAttrs.Count; pos++)
            {
                if (this.LanguageAttrs[pos].IDLanguage == Language.IDLanguage)
                    return this.LanguageAttrs[pos];
            }
            // A new record is added to the LanguageDependant collection, so it is saved when
            // SaveAttrs saves LanguageDependant.
            LanguageAttrs newLang = new LanguageAttrs(_BusinessCore, this.LanguageDependant, Language, true);
            this.LanguageAttrs.Add(newLang);
            return newLang;
        }

        /// <summary>
        /// Metoda, ktera prida vlastnost do skupiny vlastnosti
        /// </summary>
        /// <param name="propertyGroup">skupina vlastnosti, kam se ma vlastnost zarazovat</param>
        /// <returns>vazba vlastnost - skupina vlastnosti</returns>
        public PropertyInPropertyGroup AddPropertyToPropertyGroup(PropertyGroup propertyGroup)
        {
            // Matches on IDPropertyGroup and returns the existing link instead of adding a
            // duplicate.
            for (int pos = 0; pos < PropertyInPropertyGroups.Count; pos++)
            {
                if (PropertyInPropertyGroups[pos].IDPropertyGroup == propertyGroup.IDPropertyGroup)
                    return PropertyInPropertyGroups[pos];
            }
            // The new link is created with this property and the group, then added to the
            // collection that SaveAttrs saves after IDProperty is set.
            PropertyInPropertyGroup newPIPG = new PropertyInPropertyGroup(_BusinessCore, this, propertyGroup, true);
            PropertyInPropertyGroups.Add(newPIPG);
            return newPIPG;
        }

        /// <summary>
        /// Vytvori novou textovou hodnotu a prida ji k vlastnosti
        /// </summary>
        /// <param name="Value">text nove hodnoty</param>
        /// <returns>nova textova hodnota</returns>
        public PropertyTextValue AddNewPropertyTextValueToProperty(string Value)
        {
            // Always adds a new item with no duplicate check; a null Value leaves the new item's
            // Value untouched.
            PropertyTextValue newValue = new PropertyTextValue(_BusinessCore, this);
            if (Value != null)
                newValue.Value = Value;
            PropertyTextValues.Add(newValue);
            return newValue;
        }

        private void AddPropertyTextValueToProperty(PropertyTextValue textValue)
        {
            // Items are matched through PropertyTextValue.Compare. On a match nothing is added,
            // although the DefaultPropertyTextValue setter still keeps the object it was given.
            for (int pos = 0; pos < PropertyTextValues.Count; pos++)
            {
                if (PropertyTextValues[pos].Compare(textValue))
                    return;
            }
            PropertyTextValues.Add(textValue);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            // Any changed child forces CHANGED. For example, a base state of UNCHANGED with only
            // PropertyTextValues changed yields CHANGED.
            EnumSaveState state = base.GetPropertiesState();
            if (WriteSinglePropertyToSaveInfos(_LanguageDependant, "LanguageDependant") != EnumSaveState.UNCHANGED)
                state = EnumSaveState.CHANGED;
            if (WriteCollectionToSaveInfos(_PropertyInPropertyGroups, "PropertyInPropertyGroups") != EnumSaveState.UNCHANGED)
                state = EnumSaveState.CHANGED;
            if (WriteCollectionToSaveInfos(_PropertyTextValues, "PropertyTextValues") != EnumSaveState.UNCHANGED)
                state = EnumSaveState.CHANGED;
            return state;
        }

        /// <summary>
        /// Testuje platnost poduzlu
        /// </summary>
        /// <returns>true pokud bylo co mazat, false pokud bylo vse jiz ok</returns>
        public override bool ReCheckItemValidity()
        {
            bool bReturn = false;
            // Checked only when a default text value ID is set.
            if (this.IDDefaultPropertyTextValue != int.MinValue)
            {
                // An ID that no longer points to a valid PropertyTextValue is cleared through the
                // setter, which also resets the ID to int.MinValue.
                if (this.IsInValidISObjectBase(typeof(PropertyTextValue), this.IDDefaultPropertyTextValue))
                {
                    this.DefaultPropertyTextValue = null;
                    bReturn = true;
                }
            }
            // The collection is checked only if it has already been loaded; reading the property
            // here never forces a load.
            if (this._PropertyTextValues != null)
                if (this.PropertyTextValues.ReCheckItemsValidity())
                {
                    bReturn = true;
                }
            return bReturn;
        }

        /// <summary>
        /// Provede zamek na prvek a vsechny jeho podrizene prvky
        /// </summary>
        public override void PrepareForUpdate()
        {
            base.PrepareForUpdate();
            // Beyond the base call, only the default text value is prepared; reading it may load
            // it first.
            if (this.DefaultPropertyTextValue != null)
                this.DefaultPropertyTextValue.PrepareForUpdate();
        }

        /// <summary>
        /// Výchozí hodnota do formu pro daný typ vlastnosti
        /// </summary>
        public object DefaultValue
        {
            get
            {
                // The returned runtime type depends on Type: DateTime for the date types, bool for
                // boolean, double for the number types, and a string for text or any other type.
                switch (Type)
                {
                    case (short)Quaretix.InShop.BusinessLayer.PropertyType.DateType:
                        return this.DefaultDate;
                    case (short)Quaretix.InShop.BusinessLayer.PropertyType.LongDateType:
                        return this.DefaultDate;
                    case (short)Quaretix.InShop.BusinessLayer.PropertyType.BooleanType:
                        return this.DefaultBool;
                    case (short)Quaretix.InShop.BusinessLayer.PropertyType.NumberType:
                        return this.DefaultNumber;
                    case (short)Quaretix.InShop.BusinessLayer.PropertyType.NumberExpandedType:
                        return this.DefaultNumber;
                    case (short)Quaretix.InShop.BusinessLayer.PropertyType.TextType:
                        // A text property without a default text value yields an empty string, not
                        // null.
                        return (DefaultPropertyTextValue != null ? DefaultPropertyTextValue.Value : string.Empty);
                    case (short)Quaretix.InShop.BusinessLayer.PropertyType.TextExpandedType:
                        return (DefaultPropertyTextValue != null ? DefaultPropertyTextValue.Value : string.Empty);
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Vyplni defaultni hodnoty pripravenyho objektu pro ulozeni
        /// !!! dava mu typ vlastnosti textexpandedtype (7)
        /// </summary>
        public override void PrefillValues()
        {
            // Acts only on new objects. It adds a record for the active language when one is set,
            // then writes Type directly to the record instead of going through the setter.
            if (this._SaveState == EnumSaveState.INSERTED)
            {
                // default language
                if (_BusinessCore.ActiveLanguage != null)
                    this.AddLanguageAttrs(_BusinessCore.ActiveLanguage);

                _Attributes.Type = (short)PropertyType.TextExpandedType;
            }
        }

        public override void CopyLangTexts(Language lang)
        {
            // Delegates to LanguageDependant, loading it first if needed.
            this.LanguageDependant.CopyLangTexts(lang);
        }
        public override bool ExistLangTexts(Language lang)
        {
            // Delegates to LanguageDependant, loading it first if needed.
            return this.LanguageDependant.ExistLangTexts(lang);
        }

        protected override void SetObjectAttributes(MicroCore.ObjectAttributes objAttrs)
        {
            // The record is replaced only when the incoming attributes are a PropertyAttributes;
            // otherwise the current record is kept.
            if (objAttrs != null && objAttrs.Attributes is MicroCore.Catalogue.Properties.PropertyAttributes)
                _Attributes = objAttrs.Attributes as MicroCore.Catalogue.Properties.PropertyAttributes;

            // The base handling runs only when child entries are present.
            if (objAttrs.children != null && objAttrs.children.Count > 0)
                base.SetObjectAttributes(objAttrs);
        }
    }
}
