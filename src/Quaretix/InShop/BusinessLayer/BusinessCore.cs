using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using System.Collections.Specialized;
using Quaretix.InShop.Misc.General;
using System.Data;
using System.Xml.Serialization;
using System.Reflection;
using System.Diagnostics;
using Quaretix.InShop.BusinessLayer.EventListener;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.DatabaseLayer;
using System.Collections.Concurrent;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// BusinessCore - class which holds pointers to used modules in Front-End WebApplication or XMLFeed processor
    /// </summary>
    public partial class BusinessCore
    {
        internal void CallAfterChangeObject(int Key, EnumSaveState actionState, Type objectType, int? ParentID)
        {
            if (AfterChangeObject != null) AfterChangeObject(Key, actionState, objectType, ParentID);
        }
        public event ISObjectBase.AfterSaveHandler AfterChangeObject;


        private Language _ActiveLanguage = null;
        private DBEngine _DBEngine;

        private PriceModule _PriceModule = null;
        private CacheManager _Cache;
        private Misc.Logging.LogObject _LogModule;
        private MicroCoreModule _MicroCore;
        private OrderNumberConstructor _OrderNumber = null;
        private IInShopCryptoProvider _CryptoProvider = null;
        private ISObjectBase _ActiveProfile = null;
        private ISObjectBase _ActiveSkin;
        private Session _Session;
        private Hashtable _ConfigTable ;
        private BusinessLayerConfig _Config;
        private IGetFileRemover _getFileRemover;
        //Prichoze kodovani
        private Hashtable _CacheExternalIDS = null;
        private bool _BuiltImportMode;
        
        //Exchange
        private string _ExchangeID;
        private bool _ForExchange = false;
        private DateTime _LimitExportTo = DateTime.MaxValue;
        private List<ChangeObjectInfo> _ChangeObjects = null;

        private Country _DefaultCountry;
        private XmlFeedSettings _XmlFeedSettings;
        private bool _XmlFeedMode = false;
        private bool _ImportFromServer = false;
        private bool _GenerateAutoFriendlyNameDisabled = false;
        private DateTime _DateLastOrdersDownloaded = DateTime.MinValue;

        //const
        private const string ANONYMOUS_USER = "GUEST";

        //role
        private Role custRole = null;

        private DeliverySetting _DeliverySettings;
        private DeliveryTimeSetting _DeliveryTimeSettings;
        private OrderSetting _OrderSettings;

        #region AutoGrouping fields

        private bool _autoGroupingSectionLoaded = false;
        private bool? _autoGroupingEnabled = null;
        private GlobalSettSection _autoGroupingSection;

        #endregion

        private Level _LevelRoot = null;

        internal BusinessCoreContainer Container = new BusinessCoreContainer();
        private Dictionary<Type, object> _fastSearchers;

        public int ContainerGetCount = 0;
        public int ContainerHitCount = 0;

        private bool _ServerMode = false;

        private ManufacturerCollection _manufacturers = null;

        internal Language _DefaultLanguage = null;
        private int _DefaultLangIDForCacheDisabled = 0;

        private bool _MasterExchangeMode = false;
        private bool _ExchangeAllMode = false;
        private BusinessConfig.EnumExportMode _ExportMode = BusinessConfig.EnumExportMode.None;

        private bool _ForCurrentLanguageDefault = true;

        private PriceList _ImportEndPriceList;
        private PriceList _ImportBuyingPriceList;
        private PriceList _ImportRecommendedPriceList;
        private PriceList _ImportPriceListA;
        private PriceList _ImportPriceListB;
        private PriceList _ImportPriceListC;
        private PriceList _ImportPriceListD;
        private string _WebAppDomain;
        private IFriendlyURLManager _FriendlyUrlManager;
        private SpecialProductImport _SpecialProductImport;
        private SpecialPriceImportCond _SpecialPriceImportConds;
        private DateTime? _dateImportStart;
        private OrderStateMappings _orderStateMappings;

        //collection store to prevent multiple executes
        internal Hashtable CollectionStore = null;
        //prevent get object by reflexe
        private Hashtable _ReflexeTable = new Hashtable();

        //Qov
        private string _TargetWebAppDomain = null;

        private Tracer _tracer = null;
        private LanguageCollection langs = null;
        private string _DomainForSEO = string.Empty;
        private Quaretix.InShop.BusinessLayer.EventListener.EventListener _EventListener = null;
        private bool _ProductSegmentationDisabled = false;
        private bool _wasError = false;
        private bool _VATEURulesDisabled = false;

        #region Product Segmentation Members

        // Evidence rezervovaneho mnozstvi zbozi na skladech
        private static ConcurrentDictionary<int, double> _StoreReservedAmountTable = 
            new ConcurrentDictionary<int, double>();

        private static ProductSegmentation _ProductSegmentation;
        private static bool? _IsGrouping;

        #endregion


        private FunctionClassCollection _AllFunctions = null;
        private static bool? _debugLangAttrsEnabled = null;
        //GDPR
        private bool? _SubtractReservedFromAmountInStore = null;
        private bool? _IsDataEncrypted = null;
        private bool? _IsDataEncryptionRequired = null;
        private bool? _isPersonalDataKeyPasswordValid = null;
        private Quaretix.InShop.BusinessLayer.GDPR.GDPRBasicSetting _GDPRBasicSetting= null;

        private DeliveryMethodCollection _enabledDeliveriesForEndCustomer;
        private PaymentMethodCollection _enabledPaymentsForEndCustomer;
        private PaymentMethodCollection _enabledCODPaymentsForEndCustomer;
        private ElectronicGoodsSetting _electronicGoodsSetting;
        //Container for product picture ambiguity loaded data
        private ProductPictureAmbiguityInfo _productPictureAmbiguity;
        private ProductPictureAmbiguityInfo _productPictureIDAmbiguity;
        private ProductPictureAmbiguityInfo _productThumbnailAmbiguity;
        private ProductPictureAmbiguityInfo _productThumbnailIDAmbiguity;
        //Container for level picture ambiguity loaded data
        private LevelPictureAmbiguityInfo _levelPictureAmbiguity;
        private LevelPictureAmbiguityInfo _levelPictureIDAmbiguity;
        private LevelPictureAmbiguityInfo _levelThumbnailAmbiguity;
        private LevelPictureAmbiguityInfo _levelThumbnailIDAmbiguity;
        //Container for affected levels loaded data
        private Dictionary<int, bool> _affectedLevelsTable;
        private List<int> _affectedLevels;

        /// <summary>
        /// This container contains all IDLevels for parent and queried level. (including queried level)
        /// </summary>
        private Dictionary<int, bool> _affectedLevelsWithParentsTable = null;

        /// <summary>
        /// This container contains all IDLevels for parent and queried level. (including queried level)
        /// </summary>
        private List<int> _affectedLevelsWithParents = null;

        /// <summary>
        /// This switch toggles if tree discounds should be cached when available (Global setting CacheTreeDiscounts)
        /// </summary>
        private bool? _cacheTreeDiscountsEnabled = null;

        /// <summary>
        /// Tree structure of product tree
        /// </summary>
        private TreeStructure _treeStructure = null;

        /// <summary>
        /// This container contains all values for CacheEntry
        /// Container structure:
        /// - key1 = type qname; value = Dictionary&lt;key2, value&gt;
        ///             key2 = keyText (Property1=Value1;Property2=Value2;...); balue = IDCache
        /// </summary>
        private Dictionary<int, Dictionary<string, int>> _propertyTextValuesTables = null;

        /// <summary>
        /// Konstruktor BC
        /// </summary>
        public BusinessCore(DBEngine inDBEngine, LogObject inLogModule, CacheManager inCache, Hashtable configTable)
        {
            _LogModule = inLogModule;
            _DBEngine = inDBEngine;
            _Cache = inCache;
            _ConfigTable = configTable;

            //Load Config Data
            ReadConfig((string)_ConfigTable["ConfigPath"], true);

            // MicroCore is built from the same database, log, cache and config table, so those
            // fields must be set before this call.
            _MicroCore = ConnectMicroCore();
        }
        public BusinessCore(DBEngine inDBEngine, LogObject inLogModule, CacheManager inCache, Hashtable configTable,BusinessLayerConfig configObject)
        {
            _LogModule = inLogModule;
            _DBEngine = inDBEngine;
            _Cache = inCache;
            _ConfigTable = configTable;

            //Load Config Data
            _Config = configObject;

            _MicroCore = ConnectMicroCore();
        }

        /// <summary>
        /// Get price module class
        /// vrací instanci třídy PriceModule
        /// </summary>
        public PriceModule PriceModule
        {
            get
            {
                // The price module is created lazily on first access. It is not locked, so two
                // threads reaching this together may each build one.
                if (_PriceModule == null)
                {
                    _PriceModule = new PriceModule(this);  
                }

                return _PriceModule;
            }
        }

        public bool PriceModuleCreated 
        {
            get { return (_PriceModule != null ); }           
        }

        /// <summary>
        /// Get or set Base Country
        /// Ulozeni a uloženi bazvích informací o zemi ve které aktuálně aplikace běží
        /// (je vyplněno ve fázi exportu v InShopManager.cs, zde je využito v XMLFeedProcessor.cs, PriceModule)
        /// Je nutné pro práci s DPH
        /// V případě revizí přejít na DefaultBaseCountry
        /// </summary>
        public Country DefaultCountry
        {
            get { return _DefaultCountry; }
            set {
                _DefaultCountry = value;

                //pokud je jiz vytvoren PriceModul v danem okamziku je nutne provest refresh
                if (_PriceModule != null)
                {
                    _PriceModule.RefreshVatCountry(true);
                }
            }
        }

        /// <summary>
        /// Uvolni a resetuje price modul. Hodi se pro restart cen, pri zmene sazby DPH, ...
        /// </summary>
        public void ReleasePriceModule ()
        {
            // Dropping the reference is enough, because the PriceModule getter builds a fresh
            // module on the next access.
            _PriceModule = null;  // celkem snadne.
        }

        /// <summary>
        /// Vraci aktivni skin
        /// </summary>
        public ISObjectBase ActiveSkin
        {
            get { return _ActiveSkin; }
            set { _ActiveSkin = value; }
        }

        /// <summary>
        /// Vraci <see cref="Quaretix.InShop.BusinessLayer.FileRemoving.IGetFileRemover">fabrika pro mazače souborů</see>
        /// </summary>
        public Quaretix.InShop.BusinessLayer.FileRemoving.IGetFileRemover FileRemovers
        {
            get { return _getFileRemover; }
            set { _getFileRemover = value; }
        }

        /// <summary>
        /// Return language
        /// BC umožňuje držet aktivní jazyk , další jazyky se doptávají na tento jazyk.
        /// Jazyk je nastavován v session stavu.
        /// Jazyk je podle tabulky Languages.
        /// </summary>
        public Language ActiveLanguage
        {
            get { return _ActiveLanguage; }
            set { _ActiveLanguage = value; }
        }
        /// <summary>
        /// Cache manager
        /// </summary>
        public CacheManager Cache
        {
            get { return _Cache; }
            set { _Cache = value; }

        }
        /// <summary>
        /// Return DBEngine object
        /// </summary>
        public DBEngine DBEngineMod
        {
            get { return _DBEngine; }
        }




        /// <summary>
        /// Cryptage interface access
        /// </summary>
        public IInShopCryptoProvider CryptoProvider
        {
            get { return _CryptoProvider; }
            set
            {
                _CryptoProvider = value;
            }
        }

        /// <summary>
        /// Aktivni profil zakazniku
        /// </summary>
        public ISObjectBase ActiveProfile
        {
            get { return _ActiveProfile;}
            set { _ActiveProfile = value;}
        }

        /// <summary>
        /// Build Import Mode Switch
        /// </summary>
        public bool BuiltImportMode
		{
            get { return _BuiltImportMode; }
            set { _BuiltImportMode = value; }
		}

        /// <summary>
        /// Metoda pro ziskani converze prevodu externalID pro udany typ,pro property 
        /// </summary>
        public string GetExternalIDByProperty(string myType, string Property, object Value)
        {
            string strExternalID = string.Empty;

            //Build hashcode for the object+property
            if (_CacheExternalIDS == null) _CacheExternalIDS = new Hashtable();
            // The cache key joins the type and property in lower case, so "Product"/"Name" and
            // "product"/"NAME" share one table. For example "Product" and "Code" give
            // "product_code".
            string hash = myType.ToLower() + "_" + Property.ToLower();

            //If tehre is no cache for this type+property try to load it
            StringDictionary tabExternalIDByProperty;
            // Each type and property pair is loaded from the database only once per core. Later
            // lookups read the cached table, so values added to the database afterwards are not
            // seen unless they also go through AddExternaIDByProperty.
            if (!_CacheExternalIDS.ContainsKey(hash))
            {
                tabExternalIDByProperty = GetStringTableForProperty(myType,Property);
                _CacheExternalIDS.Add(hash,tabExternalIDByProperty);
            }

            tabExternalIDByProperty = (_CacheExternalIDS[hash]) as StringDictionary;

            // The value is formatted the same way as in AddExternaIDByProperty. A lookup matches
            // only if both sides format the value to the same text.
            string strKey = XmlFormatter.Format(Value);

            //Read and return value is exists
            if (tabExternalIDByProperty.ContainsKey(strKey))
                strExternalID = tabExternalIDByProperty[strKey];

            // An empty string means no external ID is known for this value. It is not an error.
            return strExternalID;
        }

        /// <summary>
        /// Allow adding property to idcache externalid matching
        /// </summary>
        public void AddExternaIDByProperty(string myType, string Property, object Value, string extid)
        {
            //Build hashcode for the object+property
            if (_CacheExternalIDS == null) _CacheExternalIDS = new Hashtable();
            string hash = myType.ToLower() + "_" + Property.ToLower();

            //If tehre is no cache for this type+property try to load it
            StringDictionary tabExternalIDByProperty;
            if (!_CacheExternalIDS.ContainsKey(hash))
            {
                tabExternalIDByProperty = GetStringTableForProperty(myType, Property);
                _CacheExternalIDS.Add(hash, tabExternalIDByProperty);
            }

            tabExternalIDByProperty = (_CacheExternalIDS[hash]) as StringDictionary;

            string strKey = XmlFormatter.Format(Value);

            //Read and return value is exists
            tabExternalIDByProperty.Add(strKey, extid);
        }

        /// <summary>
        /// gets StringDictionary table for particular Type and Property
        /// </summary>
        public StringDictionary GetStringTableForProperty(string myType, string Property)
        {
            StringDictionary tabExternalIDByProperty = null;

            //Configuration objects for queried type
            BusinessObjectConfig boConfig = (BusinessObjectConfig)Config.BusinessObjects[myType.ToUpper()];

            //Ziskej informace o query pro tento typ objektu
            SimpleProcedure spReadProp = boConfig.FindProcedureByType("READEXTIDBYPROP");

            // Without a READEXTIDBYPROP procedure, the default loader reads the mapped column
            // straight from the object's SQL table, and the property must map to a column.
            if (spReadProp == null)
            {
                MappedColumn col = boConfig.FindColumn(Property);
                if (col == null) throw new Quaretix.InShop.Misc.Exceptions.EInvalidReferField(Property);

                MicroCore.Bases.BaseModule.LoadExtIDByPropDefault(col.Name, boConfig.SqlTable, out tabExternalIDByProperty);
            }
            else
            {
                // A dotted property such as "Child.Name" is resolved through the child object's
                // config and the table alias of the procedure. A property without a dot is read
                // from the object's own columns.
                int parDotIndex = Property.LastIndexOf('.');
                if (parDotIndex < 0)
                {
                    string loadProj;
				    //Ziskani konfigurace z property
				    MappedColumn col = boConfig.FindColumn(Property);

                    //For support CAST and CONVERT SQL functions in select column data requests
                    if (col == null)
                    {
                        Assembly ass = System.Reflection.Assembly.Load(boConfig.Assembly);
                        Type d = ass.GetType(boConfig.ItemType, true, true);
                        Type type = BusinessLayer.BaseBusinessObject.GetPropertyType(d, Property);
                        switch (type.Name.ToLower())
                        {
                            case "string":
                                loadProj = @"str" + Property;
                                break;
                            case "int32":
                                loadProj = @"int" + Property;
                                break;
                            // Int16 takes the same "int" prefix as Int32.
                            case "int16":
                                loadProj = @"int" + Property;
                                break;
                            case "double":
                                loadProj = @"num" + Property;
                                break;
                            default:
                                loadProj = Property;
                                break;
                        }
                    }
                    else
                        loadProj = col.Name;
				
				    //Spusteni query pres microcore
                    if (MicroCore.Bases.BaseModule.LoadExtIDByProp(loadProj, spReadProp.SqlName, ActiveLanguage.IDLanguage, out tabExternalIDByProperty) != RESULT_STATE.STATE_OK)
                        throw new Misc.Exceptions.ESQLError(_MicroCore.LastError, _MicroCore.LastException);
                }
                else
                {
                    string objName = Property.Substring(0, parDotIndex);

                    //Nacteni prislusneho typu a konfigurace kvuli PropType
                    Assembly ass = System.Reflection.Assembly.Load(boConfig.Assembly);
                    Type d = ass.GetType(boConfig.ItemType, true, true);
                    Type propType = BusinessLayer.BaseBusinessObject.GetPropertyType(d, objName);
                    BusinessObjectConfig childConfig = (BusinessObjectConfig)Config.BusinessObjects[propType.Name.ToUpper()];

                    //Ziskani konfigurace z property
                    MappedColumn col = childConfig.FindColumn(Property);
                    if (col == null) throw new Quaretix.InShop.Misc.Exceptions.EInvalidReferField(Property);

                    //Ziskani aliasu pro tabulku, ktera se bude selectit
                    string table = null;
                    // The first mapped table whose property equals the object name gives the
                    // alias. An empty alias means the column is used without a prefix.
                    for (int i = 0; i < spReadProp.MappedTables.Count; i++)
                    {
                        if (spReadProp.MappedTables[i].Property == objName)
                        {
                            table = spReadProp.MappedTables[i].Prefix;
                            break;
                        }
                    }

                    //Spusteni query pres microcore
                    if (table != null)
                    {
                        // With a prefix "p" and column "strName", the projection becomes
                        // "p.strName".
                        string loadProj = (table == string.Empty ? col.Name : table + "." + col.Name);
                        MicroCore.Bases.BaseModule.LoadExtIDByProp(loadProj, spReadProp.SqlName, ActiveLanguage.IDLanguage, out tabExternalIDByProperty);
                    }
                    else
                        throw new Quaretix.InShop.Misc.Exceptions.EInvalidReferField(objName);

                }
            }

            return tabExternalIDByProperty;
        }

        /// <summary>
        /// Return Session pro Business Core
        /// session / Object ktery je popisem uzivatele a jeho prihlaseni a prav k objektu databaze
        /// </summary>
        public Session UserSession
        {
            get
            {
                // Reading the session while nobody is logged in throws instead of returning null.
                // Use IsLoggedIn to test first.
                if (_Session == null) throw new EUserNotLogin();
                return _Session;
            }
        }
        /// <summary>
        /// Return True if SessionExist
        /// </summary>
        public bool IsLoggedIn
        {
            get { return (_Session != null); }         
        }

        /// <summary>
        /// Return/Set True in case of importing
        /// </summary>
        public bool ForExchange
        {
            get { return _ForExchange; }
            set { _ForExchange = value; }
        }

        /// <summary>
        /// Return ExportDate
        /// </summary>
        public DateTime LimitExportTo
        {
            get { return _LimitExportTo; }
            set { _LimitExportTo = value; }
        }

        //Internal list for all changed objects in exported counter checkings
        internal List<ChangeObjectInfo> ChangeObjects
        {
            get { return _ChangeObjects; }
        }

        /// <summary>
        /// Return exchange ID
        /// </summary>
        public string ExchangeID
        {
            get { return _ExchangeID; }
            // Setting an exchange ID also switches the core into exchange mode and starts a new,
            // empty change list, so objects recorded under an earlier ID are dropped unless
            // WriteChangeObjects ran first.
            set { _ExchangeID = value; _ForExchange = true; _ChangeObjects = new List<ChangeObjectInfo>(); }
        }


		/// <summary>
		/// Klic pro sifrovani outputu exportu
		/// </summary>
		public byte[] ExchangeEncryptionKey { get; set; }


		/// <summary>
		/// Priznak zda je zapnuto sifrovani exportu
		/// </summary>
		public bool IsExchangeEncryption { get; set; }


		/// <summary>
		/// Write a list of changed objects to exchange table
		/// </summary>
		public void WriteChangeObjects()
        {
            // The change list is null until ExchangeID has been set, so outside an exchange this
            // method does nothing.
            if (_ChangeObjects != null)
                if (ServerMode)
                {
                    //Write all changed objects
                    for (int i = 0; i < _ChangeObjects.Count; i++)
                    {
                        // Only confirmed entries reach the exchange table. Unconfirmed ones are
                        // still cleared below, so an entry gets one chance per write.
                        if (_ChangeObjects[i].IsConfirmed)
                        {
                            SqlParameter[] parms = new SqlParameter[5];
                            parms[0] = new SqlParameter("@strExternalID", _ChangeObjects[i].ExternalID);
                            parms[1] = new SqlParameter("@intVersionID", _ChangeObjects[i].VersionID);
                            parms[2] = new SqlParameter("@intISObjectType", _ChangeObjects[i].ISObjectType);
                            parms[3] = new SqlParameter("@intPrimaryKey", _ChangeObjects[i].PrimaryKey);
                            parms[4] = new SqlParameter("@ExchangeID", _ExchangeID);
                            // Each confirmed object is written by its own stored procedure call,
                            // tagged with the current exchange ID. If one call throws, the list is
                            // not cleared, and the next write sends the earlier entries again.
                            DBEngineMod.ExecuteNonQuery("sp_insert_changeobjects", System.Data.CommandType.StoredProcedure, "sp_insert_changeobjects", parms);
                        }
                    }
                    // Clearing happens only in server mode. Otherwise the list keeps growing
                    // across calls and is never written.
                    _ChangeObjects.Clear();
                }
        }

        /// <summary>
        /// Logovaci modul
        /// </summary>
        public LogObject LogModule
        {
            get { return _LogModule; }
        }

        /// <summary>
        /// MicroCore modul
        /// </summary>
        public MicroCoreModule MicroCore
        {
            get { return _MicroCore; }
        }

        /// <summary>
        /// Business layer configuration
        /// </summary>
       public Quaretix.InShop.BusinessLayer.BusinessConfig.BusinessLayerConfig Config
        {
            get
            {
                return _Config;
            }
        }

        public Hashtable ConfigTable
        {
            get { return _ConfigTable; }
        }

        public XmlFeedSettings XmlFeedSettings
        {
            get
            {
                if (_XmlFeedSettings == null)
                {
                    _XmlFeedSettings = new XmlFeedSettings(this);
                }
                return _XmlFeedSettings;
            }
        }

        public bool XmlFeedMode
        {
            get { return _XmlFeedMode; }
            set { _XmlFeedMode = value; }
        }

        /// <summary>
        /// Login a user (inde or for webservices) action registered into log
        /// </summary>
        /// <param name="inpUserName">user name to login</param>
        /// <param name="inpPassword">user password</param>
        public Session Login(string inpUserName, string inpPassword)
        {
            // Only one session per core is allowed. A second login throws until LogOut has run.
            if (_Session == null)
            {
                _Session = new Session(inpUserName, inpPassword, this);
                return _Session;
            }
            else
            {
                throw new EUserAlreadyLogin("userName=" + inpUserName);
            }
        }
        public Session Login(Account account)
        {
            if (_Session == null)
            {
                _Session = new Session(account, this);
                return _Session;
            }
            else
            {
                throw new EUserAlreadyLogin("userName=" + account.Username);
            }
        }

        public bool ImportFromServer
        {
            get { return _ImportFromServer; }
            set { _ImportFromServer = value; }
        }

        public bool GenerateAutoFriendlyNameDisabled
        {
            get { return _GenerateAutoFriendlyNameDisabled; }
            set { _GenerateAutoFriendlyNameDisabled = value; }
        }

        public DateTime DateLastOrdersDownloaded
        {
            get { return _DateLastOrdersDownloaded; }
            set { _DateLastOrdersDownloaded = value; }
        }

        /// <summary>
        ///  Logout from system if there is session
        /// </summary>
        public void LogOut()
        {
            // The session is marked inactive and saved with its logout time before the reference
            // is cleared, so the stored record shows the end of the session.
            if (_Session != null)
            {
                _Session.LoggedOut = DateTime.Now;
                _Session.Active = false;
                _Session.Save();
                _Session = null;
            }
            else throw new EUserNotLogin();
        }

        /// <summary>
        /// Get Exeption by MicroCore Result state
        /// </summary>
        public Exception GetExceptionByResult(RESULT_STATE result)
        {
            return GetExceptionByResult(result, null);
        }

        private void CheckRightsToGetFunction(int IDISobject, int FunctionRead, int FunctionUpdate, bool ForUpdate)
        {
            int Function = FunctionRead;
            EnumRightType Right = EnumRightType.oread;
            if (ForUpdate)
            {
                Function = FunctionUpdate;
                Right = EnumRightType.oupdate;
            }
        }

        /// <summary>
        /// Return Exeption by MicroCore Result state
        /// </summary>
        public Exception GetExceptionByResult(RESULT_STATE result, Exception InnerException)
        {
            Exception exp = null;
            // The MicroCore result state is mapped to a business exception. The exception is
            // returned, not thrown, so callers must throw it themselves.
            switch (result)
            {
                //Login
                case RESULT_STATE.STATE_USER_COR:
                    exp = new EAccountNotFound();
                    break;
                case RESULT_STATE.STATE_SQL_FAILED:
                    // An SQL error already raised by MicroCore is passed on as it is. Other
                    // exceptions are wrapped in a new ESQLError.
                    if (_MicroCore.LastException is ESQLError)
                        exp = _MicroCore.LastException;
                    else
                        exp = new ESQLError(null, _MicroCore.LastException);
                    break;
                case RESULT_STATE.STATE_PWD_COR:
                    exp = new EInvalidPassword(InnerException);
                    break;
                case RESULT_STATE.STATE_ACT_COR:
                    exp = new EDisabledAccount();
                    break;
                case RESULT_STATE.STATE_ACCESS_REQ:
                    exp = new EAccountHasNotRight();
                    break;
                case RESULT_STATE.STATE_USER_EXIST:
                    exp = new EAccountAlreadyExists();
                    break;
                case RESULT_STATE.STATE_OBJECT_EXIST:
                    exp = new EObjectAlreadyExists();
                    break;
                case RESULT_STATE.STATE_OBJECT_NOEXIST:
                    exp = new EdbItmNotExists();
                    break;
                case RESULT_STATE.STATE_OBJECT_COR:
                    exp = new EObjectOldVersion();
                    break;
                case RESULT_STATE.STATE_EXTERNAL_ID_EXIST:
                    exp = new EDuplicatedExternalID(null, _MicroCore.LastException);
                    break;
                case RESULT_STATE.STATE_LANGUAGE_NOEXIST:
                    exp = new EdbItmNotExists();
                    break;
                case RESULT_STATE.STATE_OBJECTTYPE_NOEXIST:
                    exp = new EdbItmNotExists();
                    break;
                case RESULT_STATE.STATE_TYPE_INVALID:
                    exp = new EdbItmNotExists();
                    break;
                case RESULT_STATE.STATE_TEMPLATE_NOEXIST:
                    exp = new ETemplateUsageTypeNotFound();
                    break;
                // An unknown state gives a plain Exception with no message.
                default:
                    exp = new Exception();
                    break;
            }
            return exp;
        }

        // ----------------- PUBLIC CONSTRUCTORS ---------------------------

        /// <summary>
        /// Account loading by IDAccount
        /// </summary>
        public Account GetAccount(int inpAccountID)
        {
            return new Account(this, inpAccountID);
        }
        /// <summary>
        /// Customer loading by UniqueID
        /// </summary>
        public Account GetCustomer(string UniqueID)
        {
            try
            {
                // A customer that is not found gives null instead of an exception.
                return new Account(this, UniqueID, 1, true);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }
        /// <summary>
        /// země
        /// </summary>
        public Country GetCountry(int inpCountryID)
        {
            return new Country(this, inpCountryID);
        }
        /// <summary>
        /// země
        /// </summary>
        public Country GetCountryByExternalID(string CountryID)
        {
            try
            {
                // The external ID is resolved within the logged-in user's nest, so this call needs
                // a session. A country that is not found gives null.
                return new Country(this, CountryID, UserSession.UserNest.IDNest, true);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }

        /// <summary>
        /// Create a new Account
        /// </summary>
        public Account CreateAccount()
        {
            return new Account(this);

        }
        /// <summary>
        /// Vytvoreni Firmy
        /// </summary>
        public Firm CreateFirm()
        {
            // A firm may be created only if the current user has the right to run function 14.
            // Otherwise EAccountHasNotRight is thrown.
            if (this.UserHasRightToFunctionExecute(14))
            {
                return new Firm(this);
            }
            else
                throw new EAccountHasNotRight();

        }

        /// <summary>
        /// Vytvoreni pohotovosti
        /// </summary>
        public Subject CreateSubject()
        {
            // A subject may be created only if the current user has the right to run function 10.
            if (this.UserHasRightToFunctionExecute(10))
            {
                return new Subject(this);
            }
            else
                throw new EAccountHasNotRight();

        }

        public Role GetRole(EnumRole IDRole)
        {
            // The customer role is loaded once and then reused. Other roles are loaded anew on
            // each call.
            if (IDRole == EnumRole.CUSTOMER && custRole != null)
                return custRole;

            Role r = new Role(this, (int)IDRole);

            if (IDRole == EnumRole.CUSTOMER) custRole = r;

            return r;
        }

        /// <summary>
        /// Function for calling after online setting changes
        /// </summary>
        public void ReadOrdernumberClass()
        {
            // The order number builder reads the ORDERSETTINGS section when this runs, so it has
            // to be called again after those settings change online.
            GlobalSettSection settSection = new GlobalSettSection(this, "ORDERSETTINGS");
            _OrderNumber = new OrderNumberConstructor(settSection);
        }


        // ************************* Firm *****************

        public Firm GetFirm(int IDFirm)
        {
            Firm f = new Firm(this, IDFirm);
            // The firm is loaded first, because the right is checked against its ISObject. Loading
            // can itself throw before the right check runs.
            if (CheckRights(15, f.IDISObject))
                return f;
            else
                throw new EAccountHasNotRight(); ;
        }

        /// <summary>
        /// Load AnonymousAccount for easiear work
        /// </summary>
        public Account GetAnonymousAccount()
        {
            return new Account(this, ANONYMOUS_USER);
        }
        /// <summary>
        /// Account loading by UserName
        /// </summary>
        public Account GetAccount(string UserName)
        {
            return new Account(this, UserName);
        }

        /// <summary>
        /// Load an account from AltUserName. It is used in authentication as other way of username
        /// </summary>
        public Account GetAccountByAltUserName(string AltUserName)
        {
            return new Account(this, AltUserName, true);
        }

        /// <summary>
        /// Account loading by UserName and IDProvider (microsoft passport / Bussiness)
        /// </summary>
        public Account GetAccount(string ProviderName, Account.EnumProviderID ProviderID)
        {
            // With no provider, the name is treated as a user name. A missing account then throws
            // instead of giving null.
            if (ProviderID == Account.EnumProviderID.NONE)
                return GetAccount(ProviderName);

            Account Acc = null;
            // With a provider, both "not found" exceptions are swallowed, so the caller gets null.
            try
            {
                Acc = new Account(this, ProviderName, (short)ProviderID);
            }
            catch (EdbItmNotExists)
            {
            }
            catch (EAccountNotFound)
            {
            }
            return Acc;
        }

        public Subject GetSubject(int IDSubject)
        {
            Subject s = new Subject(this, IDSubject);
            // As for firms, the subject is loaded and then checked for function 16 on its
            // ISObject.
            if (CheckRights(16, s.IDISObject))
                return s;
            else
                throw new EAccountHasNotRight();
        }


        private MicroCoreModule ConnectMicroCore()
        {
            return new MicroCoreModule(_DBEngine, _LogModule, _Cache, _ConfigTable );
        }

        /// <summary>
        /// Load nest data by NestIdentity
        /// </summary>
        public Nest GetNest(string NestIdentity)
        {
            // A missing nest gives null instead of an exception.
            try
            {
                return new Nest(this, NestIdentity);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }

        /// <summary>
        /// Create nest
        /// </summary>
        public Nest CreateNest(string NestIdentity)
        {
            // The new nest is saved right away with the given identity, so the returned nest
            // already exists in the database.
            Nest n = new Nest(this);
            n.TextID = NestIdentity;

            n.Save();
            return n;
        }


        /// <summary>
        /// Connect EXISTS session
        /// </summary>
        public Session ConnectSession(int SessionID)
        {
            if (_Session == null)
            {
                // An existing session is attached only if it is still active. An inactive one
                // throws, and the core stays without a session.
                Session UserSession = new Session(this, SessionID);
                if (UserSession.Active)
                    _Session = UserSession;
                else
                    throw new ESessionDeactivated();
                return UserSession;
            }
            else
                throw new ESessionAlreadyConnected();
        }


        /// <summary>
        ///  Check rights, actual call returns false, return exceptions are not wholesome!!
        /// </summary>
        public bool UserHasRightToFunctionExecute(string functionName)
        {
            bool hasRight = UserHasRightToFunctionExecute(UserSession.UserAccount, functionName);
            return hasRight;
        }

        /// <summary>
        ///  Check rights, actual call returns false, return exceptions are not wholesome!!
        /// </summary>
        public bool UserHasRightToFunctionExecute(Account account, string functionName)
        {
            bool hasRight = false;

            FunctionClass fc = GetFunction(functionName);
            // An unknown function name throws instead of returning false.
            if (fc == null) throw new EInvalidFunctionName(functionName);

            RESULT_STATE result = _MicroCore.Users.Rights.RightsChecking.CheckRightsFunctionExecute(account.IDAccount, fc.IDFunctionClass, ref hasRight);

            // Any result other than STATE_OK is turned into its mapped exception and thrown. Only
            // a successful check returns the right flag.
            if (result != RESULT_STATE.STATE_OK) throw GetExceptionByResult(result);
            return hasRight;
        }

        /// <summary>
        /// Check rights for running of function
        /// </summary>
        public bool UserHasRightToFunctionExecute(int Function)
        {
            bool HasRight = false;

            RESULT_STATE result = _MicroCore.Users.Rights.RightsChecking.CheckRightsFunctionExecute(UserSession.IDAccount, Function, ref HasRight);

            if (result != RESULT_STATE.STATE_OK) throw GetExceptionByResult(result);
            return HasRight;
        }


        /// <summary>
        /// Check rights for running of function
        /// </summary>
        internal bool CheckRights(int Function, int IDISObject)
        {
            bool HasRight = false;

            // The right is checked for the logged-in account against one specific ISObject. The
            // session getter throws if nobody is logged in.
            RESULT_STATE result = _MicroCore.Users.Rights.RightsChecking.CheckRightsFunctionExecuteToISObject(UserSession.IDAccount, Function, IDISObject, ref HasRight);

            if (result != RESULT_STATE.STATE_OK) throw GetExceptionByResult(result);
            return HasRight;
        }

        /// <summary>
        /// Create FunctionClass Instance  
        /// </summary> 
        public FunctionClass CreateFunctionClass()
        {
            return new FunctionClass(this);
        }

        /// <summary>
        /// Get Collecction of All functions in system
        /// </summary> 
        public FunctionClassCollection GetFunctions()
        {
            return new FunctionClassCollection(this, "functions");
        }

        /// <summary>
        /// Get Collecction of All available languages in nest
        /// </summary> 
        public LanguageCollection GetLanguages()
        {
            return new LanguageCollection(this, "EnabledLanguages");
        }

        /// <summary>
        /// Get object by its type and ID
        /// </summary> 
        public ISObjectBase GetObjectByType(ISObjectTypeEnum type, int ID)
        {
            switch (type)
            {
                case ISObjectTypeEnum.ACCOUNT:
                    return GetAccount(ID);
                case ISObjectTypeEnum.SUBJECT:
                    return GetSubject(ID);
                case ISObjectTypeEnum.ROLE:
                    // For roles, the ID is cast straight to EnumRole.
                    return GetRole((EnumRole)ID);
                default:
                    // Only accounts, subjects and roles are supported. Any other type throws.
                    throw new Exception("Object Type not supported");

            }
        }

        /// <summary>
        /// Get Collecction of feasible for nest countries
        /// </summary> 
        public CountryCollection GetEnabledCountries()
        {
            CountryCollection EnabledCountries = new CountryCollection(this, "EnabledCountries");

            // Countries flagged as disabled are excluded by filtering IsDisabled not equal to 1.
            WhereFilterValue IsDisabled = EnabledCountries.DynamicSql.FilterRoot.AddFilterValue(this.Config.GetConstraint("IsDisabled"));
            IsDisabled.CompareOperator = EnumCompareOperator.NONEQUAL;
            IsDisabled.Value = 1;

            // Country data is read for the current language.
            EnabledCountries.DynamicSql.ForCurrentLang = true;

            return EnabledCountries;
        }

    }
}
