/*
 * Defines storage-backed business objects for two link records and for a global-settings section.
 * PostageIntervalLumpPriceToCountry and PaymentDeliveryCombo each pair two foreign keys under a
 * row id, keep their fields in an attributes record, and can be found by that key pair or created
 * when no row exists. GlobalSettSection loads a section by code and caches the section's primary
 * key. It answers lookups in one of two ways: from a lazily built lowercase dictionary when in
 * server mode and not exchanging, or by scanning its subsections otherwise. SetValue writes
 * values, creating keys and optionally subsections, and saving cascades into the subsection
 * collection. Picture-related calls on a WATERMARKING section are routed to a helper.
 */
using System;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    #region Subsetions attributes
    //-------------------------------------------------------------------------------------------------------------------
    //-------------------------------------------------------------------------------------------------------------------
   

    public class PostageIntervalLumpPriceToCountryAttributes : BaseAttributes
    {
        /// <summary>
        /// Every field starts at the NO_VALUE sentinel, so an instance that has not been loaded or
        /// assigned can be told apart from stored data. IDRow is the key the base class reads and
        /// writes through GetPrimaryKey and SetPrimaryKey.
        /// </summary>
        public int IDRow = (int) CommonValues.NO_VALUE;
        /// <summary>
        /// Price and PriceWithVAT are doubles but start from the same integer sentinel, converted
        /// to double, so comparisons against NO_VALUE still match.
        /// </summary>
        public double Price = (int) CommonValues.NO_VALUE;
        public double PriceWithVAT = (int) CommonValues.NO_VALUE;
        public int IDCountry = (int) CommonValues.NO_VALUE;
        public int IDPostageInterval = (int) CommonValues.NO_VALUE;

        /// <summary>
        /// The primary key is the row id alone; the pair of foreign keys is used only by the lookup
        /// constructors below.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDRow;
        }

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}

	}

	//-------------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------------
	#endregion

	#region Subsections
	//-------------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------------

	
	public class PostageIntervalLumpPriceToCountry : BaseBusinessObject
	{
		/// <summary>
		/// Cached related objects, filled lazily by the Country and PostageInterval getters or
		/// directly by CreateNew; the matching ids live in _Attributes and are what gets stored.
		/// </summary>
		private Quaretix.InShop.BusinessLayer.Country _Country = null;
		private PostageIntervalLumpPriceToCountryAttributes _Attributes = new PostageIntervalLumpPriceToCountryAttributes();
		private Quaretix.InShop.BusinessLayer.PostageInterval _PostageInterval = null;
		
		


        /// <summary>
        /// Unlike the other getters, IDRow skips CheckAttributes and returns the raw field, which
        /// is NO_VALUE on a record not yet given a key.
        /// </summary>
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }


        [ExchangeAttrs(true)]
        public double Price
            {
                get
                {
                    CheckAttributes("Price");
                    return _Attributes.Price;
                }
                set
                {
                    // SetAttrribute receives the field by reference, and its return value is
                    // written back into that same field.
                    _Attributes.Price = SetAttrribute(ref _Attributes.Price, value);
                    
                }
            }

        [ExchangeAttrs(true)]
        public double PriceWithVAT
            {
                get
                {
                    CheckAttributes("PriceWithVAT");
                    return _Attributes.PriceWithVAT;
                }
                set
                {
                    _Attributes.PriceWithVAT = SetAttrribute(ref _Attributes.PriceWithVAT, value);
                    
                }
            }

        /// <summary>
        /// IDCountry and IDPostageInterval have no public setter; they change only through the
        /// internal Country and PostageInterval setters or through CreateNew.
        /// </summary>
        public int IDCountry
            {
                get
                {
                    CheckAttributes("IDCountry");
                    return _Attributes.IDCountry;
                }
                
            }

        public int IDPostageInterval
            {
                get
                {
                    CheckAttributes("IDPostageInterval");
                    return _Attributes.IDPostageInterval;
                }
                
            }

                
        public PostageInterval PostageInterval
            {
                get
                {
                    // The current cached object and the stored id are both passed to
                    // GetPropertyValue, and the result is written back into _PostageInterval so
                    // later reads can reuse it.
                    return _PostageInterval = GetPropertyValue("PostageInterval", _PostageInterval, IDPostageInterval);
                }       
                internal set
                {
                    // Assigning null stores NO_VALUE as the id; otherwise the id comes from the
                    // assigned object. SetProperty gets the id field by reference so the object
                    // and the id are updated together.
                    _PostageInterval = SetProperty<PostageInterval>(_PostageInterval, value, ref _Attributes.IDPostageInterval, value != null ? value.IDPostageInterval : (int) CommonValues.NO_VALUE);
                }
            }

        [ExchangeAttrs(true)]
        public Country Country
            {
                get
                {
                    return _Country = GetPropertyValue("Country", _Country, IDCountry);
                }
                internal set
                {
                    _Country = SetProperty<Country>(_Country, value, ref _Attributes.IDCountry, value != null ? value.IDCountry : (int) CommonValues.NO_VALUE);
                }
            }



		/// <summary>
		/// Konstruktor, ktery vrati data podle zadaneho idecka
		/// </summary>
		/// <param name="inBusinessCore">Referrence na business-core objekt</param>
		/// <param name="PrimaryKey">Id požadovaného záznamu</param>
		public PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
        {
		}

		/// <summary>
		/// Looks the row up by its pair of foreign keys rather than by row id; the strings must
		/// match the column names that LoadByForeignKeys expects.
		/// </summary>
		public PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore, int IDPostageInterval, int IDCountry) : base(inBusinessCore)
		{
			string[] keyNames = {"intIDPostageInterval", "intIDCountry"};
			object[] keyValues = {IDPostageInterval, IDCountry};

			LoadByForeignKeys(keyNames, keyValues);
		}

		/// <summary>
		/// Konstruktor, ktery vrati data z ObjectData podle zadane property nazvu
		/// </summary>
		/// <param name="inBusinessCore">Referrence na business-core objekt</param>
		/// <param name="Data">Vstupni strukura v objektu ObjectData, obsahujici property podle názvu urceneho nazvem v parametru Property, ze ktere ziska ID pozadavkuj. objektu </param>
		/// <param name="Property">Nazev byznys atributu objektu ObjectData, ktery obsahuje ID pozadavkuj. objektu</param>
		public	PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
				: base(inBusinessCore, Data, Property)
			{

			}//end constructor 

		internal PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore) : base(inBusinessCore)
		{
            
        }

		/// <summary>
		/// Find-or-create constructor. Both objects are required, and a null for either raises
		/// ENullObject before any lookup.
		/// </summary>
		internal PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore, PostageInterval inPostageInterval, Country inCountry, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			if (inPostageInterval == null || inCountry == null)
				throw new ENullObject();

			// A lookup is tried only when both objects already have stored primary keys. If either
			// key is still NO_VALUE, no stored link can exist, so the code goes straight to
			// create-or-fail.
			if( (inPostageInterval.PrimaryKey != (int) CommonValues.NO_VALUE)
				&&	(inCountry.PrimaryKey != (int) CommonValues.NO_VALUE))
			{
				string[] keyNames = {"intIDPostageInterval", "intIDCountry"};
				object[] keyValues = {inPostageInterval.PrimaryKey, inCountry.PrimaryKey};
	
				// Only the not-found exception is caught. Any other failure from LoadByForeignKeys
				// propagates unchanged.
				try
				{
					LoadByForeignKeys(keyNames, keyValues);
				}
				catch(EdbItmNotExists oex)
				{
					// With CreateNewIfNotExists false, the same EdbItmNotExists instance is
					// rethrown to the caller.
					if(CreateNewIfNotExists)
						this.CreateNew(inPostageInterval, inCountry);
					else
						throw oex;
				}
			}
			else
				if(CreateNewIfNotExists)
					this.CreateNew(inPostageInterval, inCountry);
				else
					throw new EObjectNotInserted();
		}

		public PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}

		/// <summary>
		/// Metoda provadi logicke zalozeni noveho objektu
		/// </summary>
		private void CreateNew(PostageInterval inPostageInterval, Country inCountry)
		{
			// Fills both cached objects and both ids from the inputs, then sets the save state to
			// INSERTED. IDRow stays NO_VALUE until the base class assigns a key.
			_Country = inCountry;
			_PostageInterval = inPostageInterval;
			// The ids come from PrimaryKey, which is still NO_VALUE when CreateNew is reached
			// through the unsaved-object branch of the constructor.
			_Attributes.IDCountry = inCountry.PrimaryKey;
			_Attributes.IDPostageInterval = inPostageInterval.PrimaryKey;
			this._SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// Gives the base class access to this instance's attribute record, which holds the key and
		/// the stored fields.
		/// </summary>
		protected override BaseAttributes Attributes
		{
			get	{	return _Attributes;		}
		}
	}
    
	//-------------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------------
	#endregion

    public class PaymentDeliveryComboAttributes : BaseAttributes
    {
        /// <summary>
        /// Same pattern as the postage attributes: IDRow is the primary key, and the other two ids
        /// are the foreign keys of the pair.
        /// </summary>
        public int IDRow = (int)CommonValues.NO_VALUE;
        public int IDPaymentMethod = (int)CommonValues.NO_VALUE;
        public int IDDeliveryMethod = (int)CommonValues.NO_VALUE;

        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

    }

    //-------------------------------------------------------------------------------------------------------------------
    //-------------------------------------------------------------------------------------------------------------------

    #region Subsections
    //-------------------------------------------------------------------------------------------------------------------
    //-------------------------------------------------------------------------------------------------------------------

    public class PaymentDeliveryCombo : BaseBusinessObject
    {
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public int IDPaymentMethod
        {
            get
            {
                CheckAttributes("IDPaymentMethod");
                return _Attributes.IDPaymentMethod;
            }
        }

        public int IDDeliveryMethod
        {
            get
            {
                CheckAttributes("IDDeliveryMethod");
                return _Attributes.IDDeliveryMethod;
            }
        }


        /// <summary>
        /// Cached the same way as the postage link: the getter stores whatever GetPropertyValue
        /// returns, and the internal setter keeps _PaymentMethod and IDPaymentMethod in step.
        /// </summary>
        public PaymentMethod PaymentMethod
        {
            get
            {
                return _PaymentMethod = GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);
            }
            internal set
            {
                // A null assignment writes NO_VALUE into the id field.
                _PaymentMethod = SetProperty<PaymentMethod>(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : (int)CommonValues.NO_VALUE);
            }
        }

        [ExchangeAttrs(true)]
        public DeliveryMethod DeliveryMethod
        {
            get
            {
                return _DeliveryMethod = GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);
            }
            internal set
            {
                _DeliveryMethod = SetProperty<DeliveryMethod>(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : (int)CommonValues.NO_VALUE);
            }
        }  

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }


        /// <summary>
        /// These fields are declared after the properties that use them, but their initialisers
        /// still run before any constructor body, so _Attributes is never null inside a
        /// constructor.
        /// </summary>
        private PaymentDeliveryComboAttributes _Attributes = new PaymentDeliveryComboAttributes();
        private Quaretix.InShop.BusinessLayer.PaymentMethod _PaymentMethod = null;
        private DeliveryMethod _DeliveryMethod = null;

        /// <summary>
        /// Konstruktor, ktery vrati data podle zadaneho idecka
        /// </summary>
        /// <param name="inBusinessCore">Referrence na business-core objekt</param>
        /// <param name="PrimaryKey">Id požadovaného záznamu</param>
        public PaymentDeliveryCombo(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Loads by the pair of foreign-key columns instead of by row id.
        /// </summary>
        public PaymentDeliveryCombo(BusinessCore inBusinessCore, int IDPaymentMethod, int IDDeliveryMethod) : base(inBusinessCore)
        {
            string[] keyNames = { "intIDPaymentMethod", "intIDDeliveryMethod" };
            object[] keyValues = { IDPaymentMethod, IDDeliveryMethod };

            LoadByForeignKeys(keyNames, keyValues);
        }

        /// <summary>
        /// Konstruktor, ktery vrati data z ObjectData podle zadane property nazvu
        /// </summary>
        /// <param name="inBusinessCore">Referrence na business-core objekt</param>
        /// <param name="Data">Vstupni strukura v objektu ObjectData, obsahujici property podle názvu urceneho nazvem v parametru Property, ze ktere ziska ID pozadavkuj. objektu </param>
        /// <param name="Property">Nazev byznys atributu objektu ObjectData, ktery obsahuje ID pozadavkuj. objektu</param>
        public PaymentDeliveryCombo(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
                : base(inBusinessCore, Data, Property)
        {

        }//end constructor 

        internal PaymentDeliveryCombo(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {

        }

        /// <summary>
        /// Find-or-create constructor. Null inputs raise ENullObject, and a not-found row is
        /// created or rethrown depending on CreateNewIfNotExists.
        /// </summary>
        internal PaymentDeliveryCombo(BusinessCore inBusinessCore, PaymentMethod inPaymentMethod, DeliveryMethod inDeliveryMethod, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inPaymentMethod == null || inDeliveryMethod == null)
                throw new ENullObject();

            if ((inPaymentMethod.IDLanguageDependant != (int)CommonValues.NO_VALUE)
                && (inDeliveryMethod.IDDeliveryMethod != (int)CommonValues.NO_VALUE))
            {
                string[] keyNames = { "intIDPaymentMethod", "intIDDeliveryMethod" };
                // The key values are taken from IDPaymentMethod and IDDeliveryMethod of the two
                // objects passed in.
                object[] keyValues = { inPaymentMethod.IDPaymentMethod, inDeliveryMethod.IDDeliveryMethod };

                try
                {
                    LoadByForeignKeys(keyNames, keyValues);
                }
                catch (EdbItmNotExists oex)
                {
                    if (CreateNewIfNotExists)
                        this.CreateNew(inPaymentMethod, inDeliveryMethod);
                    else
                        throw oex;
                }
            }
            else
                if (CreateNewIfNotExists)
                    this.CreateNew(inPaymentMethod, inDeliveryMethod);
                else
                    throw new EObjectNotInserted();
        }

        public PaymentDeliveryCombo(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// Same as the previous overload, except that the keys are plain values rather than
        /// business objects.
        /// </summary>
        public PaymentDeliveryCombo(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// Metoda provadi logicke zalozeni noveho objektu
        /// </summary>
        private void CreateNew(PaymentMethod inPaymentMethod, DeliveryMethod inDeliveryMethod)
        {
            // Stores both objects and their ids and sets the save state to INSERTED; the row id is
            // left at NO_VALUE.
            _DeliveryMethod = inDeliveryMethod;
            _PaymentMethod = inPaymentMethod;
            _Attributes.IDDeliveryMethod = inDeliveryMethod.IDDeliveryMethod;
            _Attributes.IDPaymentMethod = inPaymentMethod.IDPaymentMethod;
            this._SaveState = EnumSaveState.INSERTED;
        }
    }

    public class GlobalSettSection : ISObjectBase, IConditionalTemplatePrecomileObject
    {
        #region private prop

        /// <summary>
        /// The subsection collection is created on first access. A null _valuesTable means the
        /// server-mode lookup dictionary has not been built yet.
        /// </summary>
        private GlobalSettSectionAttributes _Attributes = new GlobalSettSectionAttributes();
        private GlobalSettSubSectionCollection _GlobalSettSubSectionCollection = null;
        /// <summary>
        /// Dictionary keys have the form "subsection:key" and are all lowercase.
        /// </summary>
        private Dictionary<string, GlobalSettValue> _valuesTable = null;

        #endregion

        #region getters/setters

        public int IDGlobalSettSection
        {
            get { return _Attributes.IDGlobalSettSection; }
        }

        public string SectionCode
        {
            get
            {
                CheckAttributes("SectionCode");
                return _Attributes.SectionCode;
            }
            set { _Attributes.SectionCode = SetAttrribute(ref _Attributes.SectionCode, value); }
        }

        public bool TemplatePrecompileRequired
        {
            get
            {
                CheckAttributes("TemplatePrecompileRequired");
                return _Attributes.TemplatePrecompileRequired;
            }
            set { _Attributes.TemplatePrecompileRequired = SetAttrribute(ref _Attributes.TemplatePrecompileRequired, value); }
        }

        [ExchangeAttrs(true, "GlobalSettSection")]
        public GlobalSettSubSectionCollection GlobalSettSubSectionCollection
        {
            get
            {
                // Lazy creation matters: SaveAttrs and GetPropertiesState read the backing field,
                // so a collection that was never accessed is neither saved nor inspected.
                if (_GlobalSettSubSectionCollection == null)
                    _GlobalSettSubSectionCollection = new GlobalSettSubSectionCollection(_BusinessCore, "GlobalSettSubSectionCollection", this);

                return _GlobalSettSubSectionCollection;
            }
        }

        #endregion

        #region ctors

        /// <summary>
        /// Konstruktor, ktery vrati data podle zadaneho idecka. Datovy pristup je resen pres Override AssignDataToMicroCore() a AssignDataMicroCoreToAttributes()
        /// </summary>
        /// <param name="inBusinessCore">Referrence na business-core objekt</param>
        /// <param name="PrimaryKey">Id požadovaného záznamu</param>
        public GlobalSettSection(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Konstruktor, ktery nevraci zadna data, ale pouze vytvori prazdnou instanci tridy. Pouziva se pro zisk instanci tridy, kdy datovy pristup je resen pres
        /// Override AssignDataToMicroCore() a AssignDataMicroCoreToAttributes()
        /// </summary>
        public GlobalSettSection(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.GLOBALSETTSECTION, inBusinessCore)
        {

        }

        /// <summary>
        /// Konstruktor, ktery vrati data z ObjectData podle zadane property nazvu
        /// </summary>
        /// <param name="inBusinessCore">Referrence na business-core objekt</param>
        /// <param name="Data">Vstupni strukura v objektu ObjectData, obsahujici property podle názvu urceneho nazvem v parametru Property, ze ktere ziska ID pozadavkuj. objektu </param>
        /// <param name="Property">Nazev byznys atributu objektu ObjectData, ktery obsahuje ID pozadavkuj. objektu</param>
        public GlobalSettSection(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {

        }//end constructor 

        public GlobalSettSection(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.GLOBALSETTSECTION, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {

        }//end constructor 

        /// <summary>
        /// This constructor calls the parameterless base constructor. _BusinessCore must therefore
        /// be set first, because LoadBySection uses it for the cache, the module and the
        /// exceptions.
        /// </summary>
        public GlobalSettSection(BusinessCore inBusinessCore, string Section)
        {
            _BusinessCore = inBusinessCore;
            LoadBySection(Section);
        }

        #endregion

        /// <summary>
        /// On a cache hit, the section is loaded by its cached primary key. On a miss, it is read
        /// by name through the module with the SQL of the "SECTION" procedure, and then both the
        /// key and the data are cached.
        /// </summary>
        protected void LoadBySection(string Section)
        {
            RESULT_STATE iRetVal;

            var key = LoadPrimaryKeyForSectionFromCache(Section);
            // int.MinValue is the miss marker returned by LoadPrimaryKeyForSectionFromCache.
            if (key == int.MinValue)
            {
                BaseData oData = AssignDataToMicroCore();
                GlobalSettingsModule oModule = _BusinessCore.MicroCore.GlobalSettings;
                SimpleProcedure oProcedure = GetProcedure("SECTION");
                iRetVal = oModule.ReadSectionByName(Section, ref oData, oProcedure.SqlName);
                // Any result other than RS_FETCHED is turned into an exception by
                // GetExceptionByResult and thrown, so an unknown section code does not yield an
                // empty object.
                if (iRetVal == RESULT_STATE.RS_FETCHED)
                {
                    // The mapped tables are attached before GetDataPrefix and SetPrimaryKey read
                    // the data.
                    oData.Data.Tables = oProcedure.MappedTables;
                    _Prefix = GetDataPrefix(oData);
                    SetPrimaryKey(oData.Data);
                    // The key is cached only after SetPrimaryKey, because
                    // SavePrimaryKeyForSectionToCache reads it back from Attributes.GetPrimaryKey.
                    SavePrimaryKeyForSectionToCache(Section);
                    SaveDataToCache(oData.Data);
                }
                else
                    throw _BusinessCore.GetExceptionByResult(iRetVal);
            }
            else
                LoadByPrimaryKey(key);
        }

        protected void SavePrimaryKeyForSectionToCache(string Key)
        {
            // The cache category is built from the runtime type name in upper case, for example
            // "$$__QUARETIX.INSHOP.BUSINESSLAYER.GLOBALSETTSECTION_BySection_&_", so a subclass
            // gets a category of its own. The entry expires twenty minutes after it is added.
            string classType = GetType().ToString().ToUpper();
            classType = string.Format("$$__{0}_BySection_&_", classType);
            _BusinessCore.Cache.Add(classType, Key, Attributes.GetPrimaryKey(), 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
        }

        protected int LoadPrimaryKeyForSectionFromCache(string Key)
        {
            string classType = GetType().ToString().ToUpper();
            classType = string.Format("$$__{0}_BySection_&_", classType);
            var _value = _BusinessCore.Cache.Get(classType, Key, 0, 0, 0, 0, 0);
            // A missing entry, or any entry that is not a boxed int, gives int.MinValue, which
            // LoadBySection treats as a miss.
            if (_value != null && _value is int)
                return (int)_value;
            else
                return int.MinValue;
        }

		/// <summary>
		/// Metoda prida novou podsekci
		/// </summary>
		/// <returns></returns>
		public GlobalSettSubSection AddNewSubSection()
		{
			// The new subsection gets this section as its parent and is added to the collection,
			// which creates the collection if needed. The lookup table is then dropped so the next
			// server lookup rebuilds it.
			GlobalSettSubSection _GlobalSettSubSection = new GlobalSettSubSection(_BusinessCore, this);
            this.GlobalSettSubSectionCollection.Add(_GlobalSettSubSection);
            ClearTable(); //to make sure we reload table values
			return _GlobalSettSubSection;
		}

        /// <summary>
        /// After this, the next FindValue in server mode calls loadValuesTable again.
        /// </summary>
        public void ClearTable()
        {
            _valuesTable = null;
        }
        private void addToValuesTable(string subSection, string valueKey, GlobalSettValue value)
        {
            // When the table has not been built, nothing is recorded here; the table is filled on
            // its next load instead.
            if(_valuesTable != null)
            {
                // For example, ("Mail", "Host") gives "mail:host". An existing entry under that
                // key is replaced.
                var keyName = (subSection.ToLower() + ":" + valueKey.ToLower());
                if (_valuesTable.ContainsKey(keyName))
                    _valuesTable[keyName] = value;
                else
                    _valuesTable.Add(keyName, value);
            }
        }
        /// <summary>
        /// Reuses and clears an existing dictionary, or creates one, then fills it from the
        /// section's "AllValues" value collection.
        /// </summary>
        private void loadValuesTable()
        {
            if (_valuesTable == null)
                _valuesTable = new Dictionary<string, GlobalSettValue>();
            else
                _valuesTable.Clear();
            

            GlobalSettValueCollection values = new GlobalSettValueCollection(_BusinessCore, "AllValues", this);
            for(int i=0;i<values.Count;i++)
            {
                var val = values[i];
                // Keys are "subsection:key" in lowercase. A "srv_" prefix is stripped from the
                // key name.
                var valName = (val.GlobalSettSubSection.SubSectionCode + ":" + val.KeyName).ToLower();
                // For example, in subsection Mail, both "Host" and "srv_Host" map to "mail:host";
                // isSrvVal marks the second.
                bool isSrvVal = false;
                if(val.KeyName.ToLower().StartsWith("srv_"))
                {
                    valName = (val.GlobalSettSubSection.SubSectionCode + ":" + val.KeyName.Substring(4)).ToLower();
                    isSrvVal = true;
                }
                if(!_valuesTable.ContainsKey(valName))
                    _valuesTable.Add(valName, val);
                else
                {
                    // On a duplicate key, outside server mode the first value read is kept. In
                    // server mode a srv_ value replaces an existing entry, while a later plain
                    // value never replaces one, so the srv_ value wins whichever order the two
                    // arrive in.
                    if(_BusinessCore.ServerMode)
                    {
                        if (isSrvVal)
                            _valuesTable[valName] = val;
                    }
                }
                    
            }

        }

        public object FindValue(string SubSection, string Key)
        {
            // The dictionary path is used only in server mode when not exchanging. Every other
            // case scans the subsections directly.
            if (!_BusinessCore.ForExchange && _BusinessCore.ServerMode)
            {
                if (_valuesTable == null)
                    loadValuesTable();
                // The whole key is lowercased to match the table. No srv_ retry is needed because
                // the table already maps srv_ values under the plain key. A missing key returns
                // null.
                var keyName = (SubSection + ":" + Key).ToLower();
                if (_valuesTable.ContainsKey(keyName))
                    return _valuesTable[keyName].GetSettValue();
                else
                    return null;
            }
            else
            {

                // The first subsection whose code matches case-insensitively answers the lookup
                // through GetSettValue. If no subsection matches, the result is null.
                for (int i = 0; i < GlobalSettSubSectionCollection.Count; i++)
                    if (GlobalSettSubSectionCollection[i].SubSectionCode.ToLower().CompareTo(SubSection.ToLower()) == 0)
                    {
                        return GlobalSettSubSectionCollection[i].GetSettValue(Key);
                    }
                return null;
            }
        }

        public GlobalSettValue FindSettValueObject(string SubSection, string Key)
        {

            for (int i = 0; i < GlobalSettSubSectionCollection.Count; i++)
                if (GlobalSettSubSectionCollection[i].SubSectionCode.ToLower().CompareTo(SubSection.ToLower()) == 0)
                {
                    // In server mode, a srv_-prefixed value takes precedence, with the plain key
                    // used as fallback. For example, Key "Host" first tries "srv_Host".
                    if (_BusinessCore.ServerMode)
                    {
                        GlobalSettValue val = GlobalSettSubSectionCollection[i].GetSettValueObject("srv_" + Key);
                        if (val != null)
                            return val;
                    }
                    
                    return GlobalSettSubSectionCollection[i].GetSettValueObject(Key);
                }
            return null;
        }
        /// <summary>
        /// Same as SetValue without creating subsections; the returned value object is discarded.
        /// </summary>
        public void SetNewValue(string SubSection, string Key, object Value)
        {
            SetValue(SubSection, Key, Value);
        }

        public GlobalSettValue SetValue(string SubSection, string Key, object Value)
        {
            return SetValue(SubSection, Key, Value, false);
        }

        public GlobalSettValue SetValue(string SubSection, string Key, object Value, bool createSubSectionIfMissing)
        {
            GlobalSettValue _SettValue = null;
            GlobalSettSubSection _SettSubSection = null;
            // Subsection codes are matched case-insensitively, and the first match is used.
            for (int i = 0; i < GlobalSettSubSectionCollection.Count; i++)
            {
                if (GlobalSettSubSectionCollection[i].SubSectionCode.ToLower().CompareTo(SubSection.ToLower()) == 0)
                {
                    _SettSubSection = GlobalSettSubSectionCollection[i];
                    break;
                }
            }

            if (_SettSubSection == null)
            {
                // Without permission to create it, a missing subsection raises
                // EGlobalSetSubSectionMissing.
                if (!createSubSectionIfMissing)
                    throw new EGlobalSetSubSectionMissing();

                // AddNewSubSection clears the lookup table, so the later addToValuesTable call
                // does nothing until the table is rebuilt.
                _SettSubSection = AddNewSubSection();
                _SettSubSection.SubSectionCode = SubSection;
                
            }


            // Keys are matched case-insensitively within the subsection, and the first match is
            // used.
            for (int i = 0; i < _SettSubSection.Values.Count; i++)
            {
                if (_SettSubSection.Values[i].KeyName.ToLower() == Key.ToLower())
                {
                    _SettValue = _SettSubSection.Values[i];
                    break;
                }
            }
            
            if (_SettValue == null)
            {
                // A new value is created under Key exactly as the caller spelled it.
                _SettValue = new GlobalSettValue(_BusinessCore, _SettSubSection, Key);
                _SettSubSection.Values.Add(_SettValue);
            }

        	// The value object's SetValue result is assigned to Value, and ValueType records the
        	// runtime type name, such as "System.Int32". Value must therefore be non-null here.
        	_SettValue.Value = _SettValue.SetValue(Value);
            _SettValue.ValueType = Value.GetType().ToString();
            // Updates an already built lookup table in place, so server-mode reads see the new
            // value without a rebuild.
            addToValuesTable(SubSection, Key, _SettValue);
            return _SettValue;
        }


        //------------------------------------


        protected override void SaveAttrs(bool CheckVersion)
        {
            // The section's own record is saved before its subsections, and only if the collection
            // was ever created.
            base.SaveAttrs(CheckVersion);

            if (_GlobalSettSubSectionCollection != null)
                GlobalSettSubSectionCollection.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState state = base.GetPropertiesState();
            // The result becomes CHANGED whenever the subsection collection reports anything other
            // than UNCHANGED; otherwise the base state is kept.
            state = (WriteCollectionToSaveInfos(_GlobalSettSubSectionCollection, "GlobalSettSubSectionCollection") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED);
            return state;
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        #region internal types

        protected override BaseModule Get_Module()
        {
            // Ties this object to the global-settings module of the micro core, which
            // LoadBySection also uses for reading by name.
            return _BusinessCore.MicroCore.GlobalSettings;
        }
        #endregion
        
        #region pictures stuff

        public bool SupportPictures
        {
            get
            {
                // Only a section whose code is exactly "WATERMARKING", case-sensitive, exposes
                // extra picture properties.
                return SectionCode == "WATERMARKING";
            }
        }

        public GlobalSettSubSection FindSubSection(string SubSectionCode)
        {
            // Case-insensitive search that returns the first match, or null when there is none.
            for (int i = 0; i < GlobalSettSubSectionCollection.Count; i++)
            {
                if (GlobalSettSubSectionCollection[i].SubSectionCode.ToLower() == SubSectionCode.ToLower())
                    return GlobalSettSubSectionCollection[i];
            }
            return null;
        }

        public override PictureInfo[] GetPictureInfos()
        {
            var infos = base.GetPictureInfos();
            if (SupportPictures)
            {
                // The helper's picture infos are appended after the base class's own; sections
                // without the helper return the base list unchanged.
                var sectionWithPictures = getSectionWithPictures();
                if (sectionWithPictures != null)
                {
                    List<PictureInfo> list = new List<PictureInfo>();
                    list.AddRange(infos);
                    list.AddRange(sectionWithPictures.GetPictureInfos());
                    return list.ToArray();
                }
            }
            return infos;
        }

        public override string GetPictureGuid(string Property)
        {
            // Routing rule shared by the picture methods: file properties go to the base class,
            // others go to the watermarking helper when present, and the base class is the
            // fallback.
            if (IsFilesProp(Property))
            {
                return base.GetPictureGuid(Property);
            }
            else
            {
                if (SupportPictures)
                {
                    var sectionWithPictures = getSectionWithPictures();
                    if (sectionWithPictures != null)
                    {
                        return sectionWithPictures.GetPictureGuid(Property);
                    }
                }
                return base.GetPictureGuid(Property);
            }
        }

        private ISectionWithPictures getSectionWithPictures()
        {
            if (this.SectionCode == "WATERMARKING")
            {
                // A new helper wrapping this section is built on each call, so no helper state is
                // kept between calls.
                return new WatermarkingSection(this);
            }
            return null;
        }

        public override void SetPictureGuid(string Property, string guid)
        {
            if (IsFilesProp(Property))
            {
                base.SetPictureGuid(Property, guid);
            }
            else
            {
                if (SupportPictures)
                {
                    var sectionWithPictures = getSectionWithPictures();
                    if (sectionWithPictures != null)
                    {
                        sectionWithPictures.SetPictureGuid(Property, guid);
                    }
                }
            }
        }

        public override int GetPictureType(string Property)
        {
            if (IsFilesProp(Property))
            {
                return base.GetPictureType(Property);
            }
            else
            {
                if (SupportPictures)
                {
                    var sectionWithPictures = getSectionWithPictures();
                    if (sectionWithPictures != null)
                    {
                        return sectionWithPictures.GetPictureType(Property);
                    }
                }
                return base.GetPictureType(Property);
                
            }
        }

        public override int GetPictureSubLevel(String Property)
        {
            if (IsFilesProp(Property))
                return base.GetPictureSubLevel(Property);
            else
            {
                if (SupportPictures)
                {
                    var sectionWithPictures = getSectionWithPictures();
                    if (sectionWithPictures != null)
                    {
                        return sectionWithPictures.GetPictureSubLevel(Property);
                    }
                }
                return base.GetPictureSubLevel(Property);
            }
        }

        public override int GetPictureLevel(String Property)
        {
            // File properties use the base level. Others use the helper's level when available,
            // and otherwise the fixed level 10 rather than the base value.
            if (IsFilesProp(Property))
                return base.GetPictureLevel(Property);
            else
            {
                if (SupportPictures)
                {
                    var sectionWithPictures = getSectionWithPictures();
                    if (sectionWithPictures != null)
                    {
                        return sectionWithPictures.GetPictureLevel(Property);
                    }
                }
                return 10;
            }
        }

        #endregion

    #endregion
    }

}
