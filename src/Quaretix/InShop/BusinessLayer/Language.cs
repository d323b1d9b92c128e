/*
 * Language keeps one language's stored attributes and lazily loads the objects tied to them: its
 * default currency by IDCurrency, and a collection of enabled currencies owned by this language.
 * Every getter routes through CheckAttributes and every setter through SetAttrribute, so the base
 * class tracks loading and changes. Saving writes the base attributes first, then the
 * enabled-currency collection if it was ever created, and then clears the core's cached default
 * language. Whether the language is enabled or default in the active profile is not stored here;
 * those flags are read and written through BusinessCore.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents a language.
    /// </summary>
    public class Language : ISObjectBase
    {
        /// <summary>
        /// Created eagerly at construction, so CreateAttributes only builds a new instance after
        /// something has set this field to null.
        /// </summary>
        private LanguageAttributes _Attributes = new LanguageAttributes();
        private Currency _Currency;

        private PropertyTextValueLangAttrsCollection _related_PropertyTextValueLangAttrss;
        private URLReferenceLangAttrsCollection _related_URLReferenceLangAttrss;
        private LanguageAttrsCollection _related_LanguageAttrss;
        private LevelLangAttrsCollection _related_LevelLangAttrss;
        private ProductBaseLangAttrsCollection _related_ProductBaseLangAttrss;
        private AccountCollection _related_Accounts;
        private DecidedProductPropertyLangAttrsCollection _related_DecidedProductPropertyLangAttrss;
        /// <summary>
        /// Static, so one value is shared by every Language instance once the base class has
        /// computed it.
        /// </summary>
        private static String _primaryKeyLabelLower;


        //20070830:Ja pri nacitani z XML pouziju konstruktor BaseBusinessObject.Create se jmennym prostorem namespace, pak volam
        // Language(String inConnectionName). Tak je ale konstruktor BaseBusinessObject.Create obsahuje volani this() s prazdnym konstruktorem.
        //Proto musi tento konstruktor taky existovat.
        public Language()
        {
            // Any direct call fails at once; the other constructors never chain to this one.
            throw new NotImplementedException("Nespravne uziti, tento konstruktor se nemsi volat");
        }

        public Language(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public Language(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.LANGUAGE, inBusinessCore) { }

        public Language(BusinessCore inBusinessCore, ObjectData Data, String Property) : base (inBusinessCore, Data, Property)
        {}

        public Language(BusinessCore inBusinessCore, String inExternalID, Int32 NestID, Boolean InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.LANGUAGE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }

        #region konstruktory


        public Language(BusinessCore core, ObjectAttributes attrs) : base(core, attrs) { }

        #endregion

        #region Vlastnosti
        /// <summary>
        /// Gets ID of language.
        /// </summary>
        public Int32 IDLanguage
        {
            get { return this._Attributes.IDLanguage; }
        }
        /// <summary>
        /// Name of language.
        /// </summary>
        [ExchangeAttrs(true)]
        public String Name
        {
            get
            {
                // Unlike the other getters, this passes no property name to CheckAttributes.
                CheckAttributes();
                return this._Attributes.Name;
            }
            set
            {
                this._Attributes.Name = this.SetAttrribute(ref this._Attributes.Name, value);
            }
        }

        // 20070620: Aktualne se v bussinesLayre neregistruje uzivatelska zmena IsDefault
        // Pouziva se pouze pri ukladani profilu jazyka!!!
        [ExchangeAttrs(true)]
        public Boolean IsDefault
        {
            get
            {
                CheckAttributes("IsDefault");
                return this._Attributes.IsDefault;
            }
            set
            {
                this._Attributes.IsDefault = this.SetAttrribute(ref this._Attributes.IsDefault, value);
                // Every assignment resets the core's DefaultLangIDForCacheDisabled to 0, even when
                // the value does not change.
                this._BusinessCore.DefaultLangIDForCacheDisabled = 0;
            }
        }

        /// <summary>
        /// Default currency ID of language.
        /// </summary>
        public Int32 IDCurrency
        {
            get
            {
                this.CheckAttributes("IDCurrency");
                return this._Attributes.IDCurrency;
            }
        }

        /// <summary>
        /// Define the country code for this language. It is the same as the unique ID.
        /// </summary>
        public String Code
        {
            get
            {
                // Returns UniqueID itself, so Code and UniqueID can never differ.
                return this.UniqueID;
            }
        }

        /// <summary>
        /// Gets currency of language.
        /// </summary>
        public Currency Currency
        {
            get
            {
                // Loads the currency by IDCurrency the first time it is needed and stores the
                // result in _Currency, so later reads reuse it.
                return this._Currency = this.GetPropertyValue("Currency", this._Currency, this.IDCurrency);
            }
            set
            {
                // Passes the new currency's IDCurrency into _Attributes.IDCurrency by reference; a
                // null currency stores Int32.MinValue as the ID.
                this._Currency = this.SetProperty(this._Currency, value, ref this._Attributes.IDCurrency, value != null ? value.IDCurrency : Int32.MinValue);
            }
        }

        private PropertyTextValueLangAttrsCollection related_PropertyTextValueLangAttrss
        {
            get { return this._related_PropertyTextValueLangAttrss; }
            set { this._related_PropertyTextValueLangAttrss = value; }
        }

        private URLReferenceLangAttrsCollection related_URLReferenceLangAttrss
        {
            get { return this._related_URLReferenceLangAttrss; }
            set { this._related_URLReferenceLangAttrss = value; }
        }

        private LanguageAttrsCollection related_LanguageAttrss
        {
            get { return this._related_LanguageAttrss; }
            set { this._related_LanguageAttrss = value; }
        }

        private LevelLangAttrsCollection related_LevelLangAttrss
        {
            get { return this._related_LevelLangAttrss; }
            set { this._related_LevelLangAttrss = value; }
        }

        private ProductBaseLangAttrsCollection related_ProductBaseLangAttrss
        {
            get { return this._related_ProductBaseLangAttrss; }
            set { this._related_ProductBaseLangAttrss = value; }
        }

        private AccountCollection related_Accounts
        {
            get { return this._related_Accounts; }
            set { this._related_Accounts = value; }
        }

        private DecidedProductPropertyLangAttrsCollection related_DecidedProductPropertyLangAttrss
        {
            get { return this._related_DecidedProductPropertyLangAttrss; }
            set { this._related_DecidedProductPropertyLangAttrss = value; }
        }
        #endregion
        #region Kolekce
        private CurrenciesForLanguageCollection _EnabledCurrencies = null;
        /// <summary>
        /// Collection of enabled currencies for language.
        /// </summary>
        [ExchangeAttrs(true, "Language")]
        public CurrenciesForLanguageCollection EnabledCurrencies
        {
            get
            {
                // Created on first access with this language as owner; SaveAttrs and
                // GetPropertiesState read the field directly, so a collection that was never
                // touched is never built or saved.
                if (_EnabledCurrencies == null)
                    _EnabledCurrencies = new CurrenciesForLanguageCollection(_BusinessCore, "EnabledCurrencies",this);
                return _EnabledCurrencies;
            }
        }

        /// <summary>
        /// Remove enabled currency from business object.
        /// </summary>
        /// <param name="currency">Currency to remove.</param>
        /// <returns>True, if currency was removed. False, if currency wasn't in enabled currencies.</returns>
        public Boolean RemoveEnabledCurrency(Currency currency)
        {
            // FindByCurrency returns -1 when the currency is absent, so only an index of 0 or more
            // leads to a removal.
            Int32 index = this.EnabledCurrencies.FindByCurrency(currency);
            if (index > -1)
            {
                this.EnabledCurrencies.Remove(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds currency to collection when it is necesary.
        /// </summary>
        /// <param name="inpCurrency"></param>
        public void AddEnabledCurrency(Currency inpCurrency)
        {
            // Adds only when FindByCurrency finds no match, so calling this twice with the same
            // currency leaves a single entry.
            if (this.EnabledCurrencies.FindByCurrency(inpCurrency) == -1)
                this.EnabledCurrencies.Add(new CurrenciesForLanguage(_BusinessCore, inpCurrency, this, true));
        }

        /// <summary>
        /// Gets indicator if language is enabled.
        /// </summary>
        public Boolean IsEnabledInActiveProfile
        {
            get
            {
                // The profile-specific flag lives in BusinessCore; the language's own IsDefault
                // attribute is not consulted here.
                return 
                _BusinessCore.IsLanguageEnabledInActiveProfile(this);
            }
            set
            {
                _BusinessCore.SetIsLanguageEnabledInActiveProfile(this,value);
            }
        }

        /// <summary>
        /// Gets indicator if language is default in active profile.
        /// </summary>
        public Boolean IsDefaultInActiveProfile
        {
            get
            {
                return
                _BusinessCore.IsLanguageDefaultInActiveProfile(this);
            }
            set
            {
                // Writes into the active profile through the core and does not change this
                // object's attributes or save state.
                _BusinessCore.SetIsLanguageDefaultInActiveProfile(this, value);
            }
        }

        #endregion
        #region metody

        /// <summary>
        /// Gets business core attributes.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get
            {
                return this._Attributes;
            }
        }

        protected override void CreateAttributes()
        {
            if (this._Attributes == null)
                this._Attributes = new LanguageAttributes();
        }
        protected override BaseModule Get_Module()
        {
            return this._BusinessCore.MicroCore.Language;
        }

        protected override void SaveAttrs(Boolean CheckVersion)
        {
            // The language's own attributes are saved first, and the enabled currencies after
            // them.
            base.SaveAttrs(CheckVersion);
            // Uses the field rather than the property, so saving never creates an empty
            // collection.
            if (this._EnabledCurrencies != null)
                this.EnabledCurrencies.SaveCollection(CheckVersion);
            // Runs after every save, so the core has to look the default language up again and
            // picks up any change to IsDefault.
            _BusinessCore._DefaultLanguage = null;            
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState result = base.GetPropertiesState();
            // When the collection reports anything other than UNCHANGED, the result becomes
            // CHANGED; otherwise the base state is kept as it is.
            result = (this.WriteCollectionToSaveInfos(this._EnabledCurrencies, "EnabledCurrencies") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
            return result;
        }

        protected override String GetPrimaryKeyLabelLower()
        {
            // After the first non-empty result, later calls skip the base computation; an empty
            // result is computed again on every call.
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }
        #endregion
    }
}
