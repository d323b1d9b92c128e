using System;
using System.Data.SqlClient;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

#pragma warning disable 1591

namespace Quaretix.InShop.BusinessLayer
{
    #region Class LanguageInCountry

    /// <summary>
    /// Atributy pro objekt <see cref="LanguageInCountry"/>
    /// </summary>
    [Serializable]
    public class LanguageInCountryAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        /// <summary>
        /// IDRow is the primary key. Int32.MinValue means not yet stored.
        /// </summary>
        public override void SetPrimaryKey(int Value) => IDRow = Value;

        public override int GetPrimaryKey() => IDRow;

        /// <summary>
        /// Id záznamu [tLanguageInCountry.IDRow]
        /// </summary>
        public int IDRow = Int32.MinValue;

        /// <summary>
        /// ID země [tLanguageInCountry.IDCountry]
        /// </summary>
        public int IDCountry = Int32.MinValue;

        /// <summary>
        /// ID jazyka [tLanguageInCountry.IDLanguage]
        /// </summary>
        public int IDLanguage = Int32.MinValue;

        /// <summary>
        /// Přiřazené pořadové číslo pro tento jazyk v této zemi [tLanguageInCountry.Ordering]
        /// </summary>
        public int Ordering = Int32.MinValue;

        /// <summary>
        /// Je-li atribut roven <i>true</i> je tento jazyk v této zemi přednastaven [tLanguageInCountry.IsDefault]
        /// </summary>
        public bool IsDefault = false;

    }//EoC LanguageInCountryAttributes
    #endregion

    #region Class LanguageInCountry
    /// <summary>
    /// Obchodni objekt nacitajici a zapisujici z/do tabulky jazyků v zemi [tLanguageInCountry] atributy definovane ve
    /// <see cref="LanguageInCountryAttributes"/> v jehoz instanci a v instanci tohoto objektu se ukladaji/cti hodnoty se
    /// zaznamu tabulky
    /// </summary>
    public class LanguageInCountry : BaseBusinessObject
    {
        private Country _Country;
        private Language _Language;

        /// <summary>
        /// ID záznamu atribut relace [tLanguageInCountry.IDRow]
        /// </summary>
        public int IDRow
        {
            get
            {
                return _Attributes.IDRow;
            }
        }
        /// <summary>
        /// ID země atribut relace [tLanguageInCountry.IDCountry]
        /// </summary>
        public int IDCountry
        {
            get
            {
                // CheckAttributes is called with the field name before reading, in the same way
                // for every attribute getter except IDRow.
                CheckAttributes("IDCountry");
                return _Attributes.IDCountry;
            }
        }

        /// <summary>
        /// ID jazyka atribut relace [tLanguageInCountry.IDLanguage]
        /// </summary>
        public int IDLanguage
        {
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
            internal set
            {
                _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value);
            }
        }

        /// <summary>
        /// Přiřazené pořadové číslo pro tento jazyk v této zemi atribut relace [tLanguageInCountry.Ordering]
        /// </summary>
        /// <exception cref="EReadOnlyProperty">Vyhozena pokud je property určena pouze pro čtení</exception>
        public int Ordering
        {
            get
            {
                CheckAttributes("Ordering");
                return _Attributes.Ordering;
            }
            set
            {
                _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value);
            }
        }

        /// <summary>
        /// Je-li atribut roven <i>true</i> je tento jazyk v této zemi předněstaven atribut relace [tLanguageInCountry.IsDefault]
        /// </summary>
        /// <exception cref="EReadOnlyProperty">Vyhozena pokud je property určena pouze pro čtení</exception>
        public bool IsDefault
        {
            get
            {
                CheckAttributes("IsDefault");
                return _Attributes.IsDefault;
            }
            set
            {
                _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value);
            }
        }

        /// <summary>
        /// Země
        /// </summary>
        /// <remarks>
        /// Property je vytvořena do podobné pojmenované privátní proměnné tohoto objektu. Pokud je privátní proměnná
        /// uložena do vnitřního seznamu objektů <see cref="BaseBusinessObject._ObjectList"/> vrací se po následujících
        /// přístupech ta indexována.<p/> Pokud je privátní proměnná rovna <i>null</i> a její povolený výběr [<see cref="BusinessCore.AllowAutoLoadObjectList"/>]
        /// je povolen dojde k nahrání dat z atributové relace[<see cref="LanguageInCountryAttributes"/>] přes instanci objetu
        /// [<see cref="Country"/>] a tato property poté vrací nově vytvořenou instanci objektu.<p/>
        /// Pro nastavení property je vhodné generovat událost [<see cref="SaveState"/>] pro aktualizaci informací.
        /// </remarks>
        public Country Country
        {
            get { return _Country = GetPropertyValue("Country", _Country, IDCountry); }
            internal set
            {
                // Sets the object and the IDCountry attribute together. A null value stores
                // Int32.MinValue as the ID.
                _Country = SetProperty(_Country, value, ref _Attributes.IDCountry, value != null ? value.IDCountry : Int32.MinValue);
            }
        }

        /// <summary>
        /// Jazyk
        /// </summary>
        /// <remarks>
        /// Property je vytvořena do podobné pojmenované privátní proměnné tohoto objektu. Pokud je privátní proměnná
        /// uložena do vnitřního seznamu objektů <see cref="BaseBusinessObject._ObjectList"/> vrací se po následujících
        /// přístupech ta indexova.<p/> Pokud je privátní proměnná rovna <i>null</i> a její povolený výběr [<see cref="BusinessCore.AllowAutoLoadObjectList"/>]
        /// je povolen dojde k nahrání dat z atributové relace[<see cref="LanguageInCountryAttributes"/>] přes instanci objetu
        /// [<see cref="Language"/>] a tato property poté vrací nově vytvořenou instanci objektu.<p/>
        /// Pro nastavení property je vhodné generovat událost [<see cref="SaveState"/>] pro aktualizaci informací.
        /// </remarks>
        public Language Language
        {
            get { return _Language = GetPropertyValue("Language", _Language, IDLanguage); }
            internal set { _Language = SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : Int32.MinValue); }
        }



        private LanguageInCountryAttributes _Attributes = new LanguageInCountryAttributes();

        #region BaseBusinessObject constructors
        public LanguageInCountry(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
        public LanguageInCountry(BusinessCore inBusinessCore) : base(inBusinessCore) { }
        public LanguageInCountry(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, Object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
        public LanguageInCountry(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, String Property) : base(inBusinessCore, Data, Property) { }
        public LanguageInCountry(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }
        public LanguageInCountry(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
        #endregion

        #region New LanguageInCountry constructor
        /// <summary>
        /// Konstruktor zakladajici nový záznam v tabulce spojující tabulky <see cref="Country"/> a <see cref="Language"/>
        /// s danými klíči. <p/>
        /// Data se načítají z tabulky [tLanguageInCountry].
        /// </summary>
        /// <param name="inBusinessCore">Systémový objekt</param>
        /// <param name="inCountry">Země</param>
        /// <param name="inLanguage">Jazyk</param>
        /// <param name="CreateNewIfNotExists">Je-li true a objekt není nalezen vytvoří se nový [dle pravidel pro
        /// zakládání objektu]</param>
        /// <exception cref="ENullObject">Neplatný (null) objekt v některém z parametrů</exception>
        /// <exception cref="EObjectNotInserted">Objekt nemá platné klíče a nemá se vytvořit nový</exception>
        internal LanguageInCountry(BusinessCore inBusinessCore, Country inCountry, Language inLanguage, bool CreateNewIfNotExists)
            :
            base(inBusinessCore)
        {



            // Both objects are required even when CreateNewIfNotExists is false.
            if (inCountry == null || inLanguage == null) throw new ENullObject();

            // jak je na tom s identifikátorem
            if (inCountry.IDCountry != Int32.MinValue && inLanguage.IDLanguage != Int32.MinValue)
            {
                string[] arrColumns = { "intIDCountry", "intIDLanguage" };
                object[] arrValues = { inCountry.IDCountry, inLanguage.IDLanguage };

                try
                {
                    LoadByForeignKeys(arrColumns, arrValues);
                }
                catch (EdbItmNotExists)
                {
                    // A missing row without permission to create leaves this object unloaded, with
                    // no exception.
                    if (CreateNewIfNotExists) CreateNew(inCountry, inLanguage);
                }
            }
            else
            {
                // Objects without IDs cannot be looked up, so a new link is created or
                // EObjectNotInserted is thrown.
                if (CreateNewIfNotExists) CreateNew(inCountry, inLanguage);
                else throw new EObjectNotInserted();
            }
        }
        #endregion

        private void CreateNew(Country inCountry, Language inLanguage)
        {
            // The objects are kept as they are so that properties can return them before any save
            // assigns IDs.
            _Language = inLanguage;
            _Country = inCountry;

            _Attributes.IDCountry = inCountry.IDCountry;
            _Attributes.IDLanguage = inLanguage.IDLanguage;

            // Marks the record as new so that saving inserts a row instead of updating one.
            _SaveState = EnumSaveState.INSERTED;
        }

        #region Properties Of BaseBusinessObject

        /// <inheritdoc />
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes => _Attributes;


        #endregion
    }//EoC LanguageInCountry
    #endregion

	/// <summary>
	/// A country with its language texts, VAT rates, used languages and currency.
	/// </summary>
	public class Country : LangISObjectBase
	{
		private Currency _Currency;
		private Language _DefaultLanguage;
		private CountryVATRateCollection _CountryVATRates;
		private LanguageInCountryCollection _UsedLanguages;

		#region ObjectAttributes
		private class CountryAttributes : LangISObjectBaseAttributes
		{
			public override int GetPrimaryKey()
			{
				return IDCountry;
			}
			public override void SetPrimaryKey(int Value)
			{
				IDCountry = Value;
			}

			public int IDCountry = int.MinValue;
			public string TextCode = string.Empty;
			public bool IsEUMember = false;
			public bool UseCountryVAT = false;
			public bool Disabled = false;
			public int IDCurrency = int.MinValue;
			public int IDDefaultLanguage = int.MinValue;
			public string AddressFormat = string.Empty;
		}
		#endregion

		protected override void CreateAttributes()
		{
			_Attributes = new CountryAttributes();
		}
		private CountryAttributes MyAttributes
		{
			get { return (CountryAttributes)_Attributes; }
		}

		public int IDCountry
		{
			get { return _Attributes.GetPrimaryKey(); }
		}

		public string TextID
		{
			get { return ISObject.TextID; }
			set { ISObject.TextID = value; }
		}

		/// <summary>
		/// Code of the country (ISO), e.g. CZ.
		/// </summary>
		[ExchangeAttrs(true)]
		public string TextCode
		{
			get
			{
				CheckAttributes("TextCode");
				return MyAttributes.TextCode;
			}
			set { MyAttributes.TextCode = SetAttrribute(ref MyAttributes.TextCode, value); }
		}

		[ExchangeAttrs(true)]
		public bool IsEUMember
		{
			get
			{
				CheckAttributes("IsEUMember");
				return MyAttributes.IsEUMember;
			}
			set { MyAttributes.IsEUMember = SetAttrribute(ref MyAttributes.IsEUMember, value); }
		}

		/// <summary>
		/// Prices for buyers from this country use its own VAT rates.
		/// </summary>
		[ExchangeAttrs(true)]
		public bool UseCountryVAT
		{
			get
			{
				CheckAttributes("UseCountryVAT");
				return MyAttributes.UseCountryVAT;
			}
			set { MyAttributes.UseCountryVAT = SetAttrribute(ref MyAttributes.UseCountryVAT, value); }
		}

		/// <summary>
		/// The shop does not sell to the country (constraint IsDisabled).
		/// </summary>
		[ExchangeAttrs(true)]
		public bool Disabled
		{
			get
			{
				CheckAttributes("Disabled");
				return MyAttributes.Disabled;
			}
			set { MyAttributes.Disabled = SetAttrribute(ref MyAttributes.Disabled, value); }
		}

		/// <summary>
		/// Key of the address format setting of the country.
		/// </summary>
		[ExchangeAttrs(true)]
		public string AddressFormat
		{
			get
			{
				CheckAttributes("AddressFormat");
				return MyAttributes.AddressFormat;
			}
			set { MyAttributes.AddressFormat = SetAttrribute(ref MyAttributes.AddressFormat, value); }
		}

		public int IDCurrency
		{
			get
			{
				CheckAttributes("IDCurrency");
				return MyAttributes.IDCurrency;
			}
		}

		[ExchangeAttrs(true)]
		public Currency Currency
		{
			get { return _Currency = GetPropertyValue("Currency", _Currency, IDCurrency); }
			set { _Currency = SetProperty(_Currency, value, ref MyAttributes.IDCurrency, value != null ? value.IDCurrency : int.MinValue); }
		}

		public int IDDefaultLanguage
		{
			get
			{
				CheckAttributes("IDDefaultLanguage");
				return MyAttributes.IDDefaultLanguage;
			}
		}

		[ExchangeAttrs(true)]
		public Language DefaultLanguage
		{
			get { return _DefaultLanguage = GetPropertyValue("DefaultLanguage", _DefaultLanguage, IDDefaultLanguage); }
			set { _DefaultLanguage = SetProperty(_DefaultLanguage, value, ref MyAttributes.IDDefaultLanguage, value != null ? value.IDLanguage : int.MinValue); }
		}

		[ExchangeAttrs(true, "Country")]
		public CountryVATRateCollection CountryVATRates
		{
			get
			{
				if (_CountryVATRates == null)
					_CountryVATRates = new CountryVATRateCollection(_BusinessCore, "CountryVATRates", this);
				return _CountryVATRates;
			}
		}

		[ExchangeAttrs(true, "Country")]
		public LanguageInCountryCollection UsedLanguages
		{
			get
			{
				if (_UsedLanguages == null)
					_UsedLanguages = new LanguageInCountryCollection(_BusinessCore, "UsedLanguages", this);
				return _UsedLanguages;
			}
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			if (_CountryVATRates != null) _CountryVATRates.SaveCollection(CheckVersion);
			if (_UsedLanguages != null) _UsedLanguages.SaveCollection(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();
			state = WriteCollectionToSaveInfos(_CountryVATRates, "CountryVATRates") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			state = WriteCollectionToSaveInfos(_UsedLanguages, "UsedLanguages") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			return state;
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}

		#region Constructors
		public Country(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.COUNTRY, inBusinessCore) { }

		public Country(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Country(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Country(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.COUNTRY, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}

	public class LanguageInCountryCollection : BasicCollection
	{
		public LanguageInCountryCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public LanguageInCountry this[int index]
		{
			get { return (LanguageInCountry)GetObject(index); }
		}
	}
}
