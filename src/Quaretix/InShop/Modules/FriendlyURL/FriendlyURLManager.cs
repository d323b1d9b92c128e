using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;

using Quaretix.InShop.Modules.FriendlyURL.ContinuityURL;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Hlavní a jediná instance třídy FriendlyURLManager v problikaci.
    /// </summary>
    /// <remarks></remarks>
    public partial class FriendlyURLManager : IFriendlyURLManager, IDisposable
    {

        /// <summary>
        /// Globální zámek pro FriendlyURLManager
        /// </summary>
        public static readonly object FriendlyURLGlobalSyncObject = new object();

        private System.Nullable<int> _AllStoreID;
        private int _UltimateRootParentID;

        private string _VirtualAppPath;
        private string _VirtualServerPath;

        
        private volatile string _ConnectionString;
        private volatile bool _ConnectionStringAcquired;

        /// <summary>
        /// Nastavení použité pro hromadné generování pěkných názvů. Není-li nastaveno, použije se Settings.
        /// </summary>
        /// <remarks></remarks>
        private FriendlyURLSettings _FriendlyNamesGenerationSettings;
        private InShopModuleInfrastructure _TranslationByIDInfrastracture;

        /// <summary>
        /// Jednoznačně identifikuje instanci třídy FriendlyURLManager.
        /// </summary>
        /// <remarks></remarks>
        public int InstanceID = RandomGenerator.Random.Next();

        private WeakLoggingPriorityChangedDelegator _WeakLoggingPriorityChangedDelegator;

        private static FriendlyURLManager _Current;

        private SwitchFriendlyURLManagerInstancesDelegate _InstancesSwitchedHandler;

        static FriendlyURLManager()
        {
            FriendlyURLManagerAccessor.FriendlyURLManagerProvider = new FriendlyURLManagerProvider();
        }

        /// <summary>
        /// Globální synchronizační objekt pro inicializaci.
        /// </summary>
        /// <remarks></remarks>
        public readonly object SyncObjectForInitialization = new object();

        /// <summary>
        /// IODevice pro logovaní v modulu.
        /// </summary>
        /// <remarks></remarks>
        public readonly FileLog DebugLog = FriendlyURLLog.Log;

        /// <summary>
        /// Cesta ke skriptu ASPX, který vyvořuje Captcha image.
        /// </summary>
        public readonly string CaptchaPath = VirtualPathBuilder.CombineVirtualPaths(System.Web.HttpRuntime.AppDomainAppVirtualPath, "/scripts/captcha.ashx");

        /// <summary>
        /// Cesta ke skriptu ASPX, který vyvořuje Captcha image.
        /// </summary>
        public readonly string Captcha2Path = VirtualPathBuilder.CombineVirtualPaths(System.Web.HttpRuntime.AppDomainAppVirtualPath, "/scripts/captcha2.ashx");

        /// <summary>
        /// Struktura, která uchovává nastavení FriendlyURL modulu. Tyto hodnoty se ukládají do mod_furl_setup.
        /// </summary>
        /// <remarks></remarks>
        public readonly FriendlyURLSettings Settings = new FriendlyURLSettings();

        //Friendly names
        //------------------------------------------------------------------


        private ItemsTree _FriendlyNamesCatalogue = new ItemsTree(false);

        /// <summary>
        /// Vráti zoznam všetkých názvov bez ohľadu na to či sú custom alebo generované automaticky.
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        internal ItemsTree FriendlyNamesCatalogue
        {
            get
            {
                return _FriendlyNamesCatalogue;
            }
        }


        private LevelsParentsInfoCollection _LevelsParentsInfo = null;

        #region "Cache pro náhradu DLookupu nad mda_ViewLevel"

        /// <summary>
        /// Cache pro View_Level, implementovaná pomocí pair [ID Level, ID parent]
        /// </summary>
        /// <remarks></remarks>
        private LevelsCache _LevelsFriendlyPathCache = new LevelsCache();


        /// <summary>
        /// Cache pro View_Level VIRTUAL CATEGORIES, implementovaná pomocí pair [ID Level, ID parent] pro virtualni produkty
        /// </summary>
        /// <remarks></remarks>
        private LevelsCache _ProductFriendlyPathCache = new LevelsCache();

        #endregion




        /// <summary>
        /// Vráti zoznam FriendlyNames ku častiam URL pre každú kategóriu v store
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        internal LevelsCache LevelsFriendlyPathCache
        {
            get
            {
                return _LevelsFriendlyPathCache;
            }
        }


        internal LevelsCache ProductFriendlyPathCache
        {
            get
            {
                return _ProductFriendlyPathCache;
            }
        }





        //Caches for ID levelu, ID category, ID language & ID item
        //------------------------------------------------------------------




        /// <summary>
        /// Označuje či je modul Friendly URL načítaný z DB.
        /// </summary>
        /// <remarks></remarks>
        private bool _IsLoaded = false;


        /// <summary>
        /// Označuje či je modul Friendly URL kompletne inicializován. 
        /// </summary>
        /// <remarks></remarks>
        private bool _IsInitialized = false;

        /// <summary>
        /// Vrací, zda je modul Friendly URL načten.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return _IsLoaded;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return _IsInitialized;
            }
        }


        bool Disposed = false;

        /// <summary>
        /// Vrací, zda je FriendlyURL enabled. 
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public bool IsEnabled
        {
            get
            {
                return Settings.FriendlyURLEnabled;
            }
        }

        /// <summary>
        /// Vrací, zda se do URL zahrnují kategorie. tj. LevelsStructureType je rozdílný než LevelsStructureType.NoLevelInUrl
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public bool IsCategoryInProductUrl
        {
            get
            {
                return Settings.LevelsStructure == LevelsStructureType.FullStructure || Settings.LevelsStructure == LevelsStructureType.LastLevelOnly;
            }
        }


        private Dictionary<string, int> _CatalogueNumbersCatalogue = new Dictionary<string, int>();

        private Dictionary<int, int> _ProductIDCatalogue = new Dictionary<int, int>();

        private LanguageList _LanguagesCatalogue = new LanguageList();

        private RenamedItems _RenamedLevels = new RenamedItems();
        private RenamedItems _RenamedProducts = new RenamedItems();


        internal Dictionary<string, int> CatalogueNumbersCatalogue
        {
            get
            {
                return _CatalogueNumbersCatalogue;
            }
        }

        internal LanguageList LanguagesCatalogue
        {
            get
            {
                return _LanguagesCatalogue;
            }
        }

        internal RenamedItems RenamedLevels
        {
            get
            {
                return _RenamedLevels;
            }
        }

        internal RenamedItems RenamedProducts
        {
            get
            {
                return _RenamedProducts;
            }
        }

        /// <summary>
        /// Definuje absolutní ID Store kategorie v aktuálním katalogu.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal int? AllStoreID
        {
            get
            {
                return _AllStoreID;
            }
        }



        /// <summary>
        /// Definuje ID místního kořene. Tj. místní kategorie, která nemá parenty.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal int UltimateRootParentID
        {
            get
            {
                return _UltimateRootParentID;
            }
        }

        /// <summary>
        /// Definuje absolutní virtual path aplikace - aplikační doména v IIS
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public string VirtualAppPath
        {
            get
            {
                return _VirtualAppPath;
            }
        }


        /// <summary>
        /// Ukládá virtual path serveru - virtual path neobsahuje /inshop
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string VirtualServerPath
        {
            get
            {
                return _VirtualServerPath;
            }
        }



        /// <summary>
        /// Definuje ConnectionString k inShop databázi. Jedná-li se o SQL databázi, pak připojovací stringy mají tvar:
        /// DSN Data Source=<server address>;Initial Catalog=<database name>;Integrated Security=True
        /// User ID Data Source=<server address>;Initial Catalog=<database name>;Persist Security Info=True;User ID=<user id>;Password=<password>
        /// </summary>
        /// <value></value>
        /// <returns></returns>

        public string ConnectionString
        {
            get
            {
                if (_ConnectionStringAcquired)
                {
                    return _ConnectionString;
                }

                AcquireConnectionString();

                if (_ConnectionStringAcquired)
                {
                    return _ConnectionString;
                }

                // The exception is thrown only when a second fetch still returns null or empty.
                throw new Exception("ConnectionString not available.");
            }
        }

        /// <summary>
        /// Zajistí, že atributy _ConnectionString a _ConnectionStringAcquired budou inicializovány.
        /// </summary>
        /// <remarks></remarks>
        private void AcquireConnectionString()
        {
            if (!_ConnectionStringAcquired)
            {
                _ConnectionString = ConnectionStringAccessor.ConnectionString;

                if (!string.IsNullOrEmpty(_ConnectionString))
                {
                    // The value is cached only when it is non-empty, so a missing string is
                    // fetched again on the next access instead of being stuck as empty.
                    _ConnectionStringAcquired = true;
                    string cs = _ConnectionString;
                    // je-li tam heslo, zneprehlednit, pro debug
                    int pwdIndex = cs.IndexOf("pwd=", StringComparison.OrdinalIgnoreCase);
                    int passwordIndex = cs.IndexOf("password=", StringComparison.OrdinalIgnoreCase);
                    if (passwordIndex >= 0 && (pwdIndex < 0 || passwordIndex < pwdIndex))
                        pwdIndex = passwordIndex;
                    if (pwdIndex >= 0)
                        cs = cs.Remove(pwdIndex);
                    DebugLog.Write("ConnectionString=" + cs, LoggingPriority.NORMAL);
                }
                else
                {
                    DebugLog.Write("ERROR! Nepodarilo se nacist ConnectionString.", LoggingPriority.ERROR);
                }
            }
        }


        /// <summary>
        /// Označuje zda se scheduluje inicializace FriendlyURL modulu
        /// </summary>
        /// <remarks></remarks>
        private readonly ActionScheduler InitializationScheduler = new ActionScheduler(true);

        /// <summary>
        /// Počet objektů, které potřebují InShop DB pro čtení
        /// </summary>
        /// <remarks></remarks>
        private int _usingCounter_TranslationByIDInfrastracture = 0;
        /// <summary>
        /// Zámek pro _usingCounter
        /// </summary>
        /// <remarks></remarks>
        private object _lock_TranslationByIDInfrastracture = new object();


        /// <summary>
        /// Definuje "logovaci" priority debu logu (v IODevice je zvláštna objekt, který se používá pro zápis do logu. Popř. lze vyuzit tento object). Pokud je  DebugLogCurrentLoggingPriority < DebugLog.MinPriority := nelogujeme (četnější události by jen zatěžovaly soubor debug logu).
        /// 
        /// Pokud by to bylo místo kritické na výkon, pak je lepší anebo logovat bez testování na prioritu, nebo lepší je prioritu dát "bokem" a nezajišťovat thread synchronizaci .
        /// </summary>
        /// <remarks></remarks>
        private LoggingPriority _DebugLogCurrentLoggingPriority = LoggingPriority.NORMAL;

        private FriendlyURLActions _friendlyURLActions = null;

        private ContinuityURLItemsTree _continuityURL = null;


        /// <summary>
        /// Uloží novou prioritu logování, pokud se v DebugLogu změní.
        /// </summary>
        /// <param name="NewLoggingPriority"></param>
        /// <remarks></remarks>
        private void DebugLogLoggingPriorityChanged(LoggingPriority NewLoggingPriority)
        {
            _DebugLogCurrentLoggingPriority = NewLoggingPriority;
        }

        /// <summary>
        /// Definuje, zda je povoleno logovani s danou prioritou. Pokud by to bylo místo kritické na výkon, pak je lepší anebo logovat bez testování na prioritu, nebo lepší je prioritu dát "bokem" a nezajišťovat thread synchronizaci .
        /// </summary>
        /// <param name="Priority"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool DebugLogLoggingPriorityTest(LoggingPriority Priority)
        {
            // A priority passes when it is at or above the current minimum. The method comparisons
            // elsewhere use the same rule with the operands reversed.
            return (int)Priority >= (int)_DebugLogCurrentLoggingPriority;
        }

        /// <summary>
        /// Konstruktor FriendlyURLManageru, inicializuje všechny atributy.
        /// </summary>
        /// <remarks></remarks>
        public FriendlyURLManager()
        {
            GlobalStats._Stats.FriendlyURLManagerStart.ReserTimer();
            GlobalStats._Stats.FriendlyURLManagerActiveInstances.Inc();
            GlobalStats._Stats.FriendlyURLManagerCreatedInstances.Inc();

            DebugLog.Write("", LoggingPriority.NORMAL);
            DebugLog.Write("", LoggingPriority.NORMAL);
            DebugLog.Write("Vytvořen objekt FriendlyURLManager, ID=" + InstanceID.ToString(), LoggingPriority.NORMAL);
            
            AcquireConnectionString();

            LoadSettings();


            // Naplanování inicializačního threadu, protože nastavení FriendlyURL je načítáno z DB a to může někdy trvat dlouho.
            if (!Settings.IsLoaded)
                InitializationScheduler.RescheduleAction(120 * 1000);

            // A failure to subscribe is ignored, so the manager still works and simply keeps the
            // priority it sets below.
            try
            {
                _WeakLoggingPriorityChangedDelegator = new WeakLoggingPriorityChangedDelegator(DebugLogLoggingPriorityChanged);
                // The weak delegator keeps the shared log from holding this instance alive through
                // its event.
                DebugLog.LoggingPriorityChanged += _WeakLoggingPriorityChangedDelegator;
                DebugLog.Write("FriendlyURLManager " + InstanceID + " si zaregistroval udalost zmeny priority logovani.", LoggingPriority.NORMAL);
            }
            catch
            {
            }

            // This runs after subscribing, so the change event may also update the cached
            // priority. The next line sets it directly anyway.
            DebugLog.MinPriority = Settings.MinLoggingPriority;
            _DebugLogCurrentLoggingPriority = DebugLog.MinPriority;
            DebugLog.Write("Nastavená priorita logování: " + Settings.MinLoggingPriority, LoggingPriority.LOW);

            // The collections are re-created even though the field initializers already created
            // them, so construction always ends with empty caches.
            _FriendlyNamesCatalogue = new ItemsTree(false);
            _LevelsFriendlyPathCache = new LevelsCache();
            _ProductFriendlyPathCache = new LevelsCache();
            _CatalogueNumbersCatalogue = new Dictionary<string, int>();
            _ProductIDCatalogue = new Dictionary<int, int>();
            _LanguagesCatalogue = new LanguageList();

            _RenamedLevels = new RenamedItems();
            _RenamedProducts = new RenamedItems();

            _VirtualAppPath = VirtualPathBuilder.EnsureVirtualPathBeginsSlash(System.Web.HttpRuntime.AppDomainAppVirtualPath);
            DebugLog.Write("Virtuální cesta aplikacni domeny: " + _VirtualAppPath, LoggingPriority.NORMAL);

            var vpb = new VirtualPathBuilder(_VirtualAppPath);

            // The app path is cut at its "inshop" part, and everything after that part is dropped
            // too, to get the server path.
            int inshopPathIndex = vpb.FindPathPart("inshop", true);
            if (inshopPathIndex >= 0)
                vpb.RemoveRange(inshopPathIndex);

            _VirtualServerPath = vpb.ToString();

            DebugLog.Write("Virtuální cesta serveru: " + _VirtualServerPath, LoggingPriority.NORMAL);


            _friendlyURLActions = new FriendlyURLActions(DebugLog);

            var s = new ContinuityURLSettings();
            s.DebugLog = DebugLog;
            // ConnectionString throws when no connection string could be read, so construction
            // fails here in that case.
            s.DBConnectionString = ConnectionString;
            s.Enabled = Settings.UseContinuityURL;

            _continuityURL = new ContinuityURLItemsTree(s);
        }


        /// <summary>
        /// Vygeneruje automaticky friendly name pro všechny Attrs.
        /// </summary>
        /// <param name="Product"></param>
        /// <remarks></remarks>
        public void GenerateAutoFriendlyNames(Quaretix.InShop.BusinessLayer.Product Product)
        {
            if (Product is null)
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
                    DebugLog.Write("WARNING! Nelze vygenerovat pěkný název, protože Product==null");
                GlobalStats._Stats.AutoFriendlyNames_ProductObjects.KO.Inc();
                return;
            }

            int ok = 0, ko = 0;

            if (GenerateAutoFriendlyNames(Product, Settings, out ok, out ko))
            {
                GlobalStats._Stats.AutoFriendlyNames_ProductObjects.OK.Inc();
            }
            else
            {
                GlobalStats._Stats.AutoFriendlyNames_ProductObjects.KO.Inc();
                DebugLog.Write("WARNING! Generování pěkněho názvu pro výrobek ID=" + Product.IDProduct + " selhalo.", LoggingPriority.HIGH);
            }

            GlobalStats._Stats.AutoFriendlyNames_ProductNames.OK.Add(ok);
            GlobalStats._Stats.AutoFriendlyNames_ProductNames.KO.Add(ko);
        }

        /// <summary>
        /// Generuje pěkný název podle nastavení SettingsSource a ukládá je do atributu AutoFriendlyName daného ProductBaseLangAttrs.
        /// </summary>
        /// <param name="Attrs">ProductBaseLangAttrs</param>
        /// <param name="GeneratingSettings">Nastavení atributu SettingsSource definované vzhled inShopu pro danou lokalitu (domenu).</param>
        /// <remarks></remarks>

        private bool GenerateAutoFriendlyNames(ProductBaseLangAttrs Attrs, FriendlyURLSettings GeneratingSettings)
        {
            string orig_AutoFriendlyName = Attrs.AutoFriendlyName;

            // The previous name is kept only to detect a change. The change flag is set but never
            // cleared by these methods.
            Attrs.AutoFriendlyName = SupposeAutoFriendlyName(Attrs.Name, GeneratingSettings);

            if (string.IsNullOrEmpty(Attrs.AutoFriendlyName))
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.WARNING)
                {
                    if (string.IsNullOrEmpty(Attrs.Name))
                        DebugLog.Write("WARNING: Nepodařilo se vygenerovat pěkný název v jazyce " + Attrs.Language.Name + " - prázdný název výrobku.");
                    else
                        DebugLog.Write("WARNING: Nepodařilo se vygenerovat pěkný název v jazyce " + Attrs.Language.Name + " z názvu " + Attrs.Name);
                }
                return false;
            }
            else
            {
                if (Attrs.AutoFriendlyName != orig_AutoFriendlyName)
                    Attrs.AutoFriendlyNameChanged = true;
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                {
                    DebugLog.Write("Vygenerován pěkný název " + Attrs.AutoFriendlyName + " pro výrobek ID=PB{" + Attrs.IDProductBase + "} v jazyce " + Attrs.Language.Name + " z názvu " + Attrs.Name);
                }
                return true;
            }
        }

        /// <summary>
        /// Generuje pěkný název podle nastavení SettingsSource a ukládá je do atributu AutoFriendlyName daného ProductBaseLangAttrs.
        /// </summary>
        /// <param name="Attrs">ProductBaseLangAttrs</param>
        /// <remarks></remarks>
        public void GenerateAutoFriendlyNames(ProductBaseLangAttrs Attrs)
        {
            if (GenerateAutoFriendlyNames(Attrs, Settings))
                GlobalStats._Stats.AutoFriendlyNames_ProductNames.OK.Inc();
            else
                GlobalStats._Stats.AutoFriendlyNames_ProductNames.KO.Inc();
        }


        /// <summary>
        /// Vygeneruje pěkné názvy pro všechny atributy daného výrobku. Speciální verze s počítánim úspěšných a neúspěšných generování.
        /// </summary>
        /// <param name="Product">Objekt, jehož atributy se pokusí funkce přejmenovat.</param>
        /// <param name="GeneratingSettings">Nastavení FriendlyURL modulu.</param>
        /// <param name="SuccessCounter">Výstupní argument obsahující úspěšných generací.</param>
        /// <param name="FailCounter">Výstupní argument obsahující neúspěšných generací.</param>
        /// <returns>Vrací true pokud jsou názvy vygenerovány pro všechny atributy, jinak false.</returns>
        /// <remarks></remarks>
        private bool GenerateAutoFriendlyNames(Product Product, FriendlyURLSettings GeneratingSettings, out int SuccessCounter, out int FailCounter)
        {
            bool allok = true;
            SuccessCounter = 0;
            FailCounter = 0;

            if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                DebugLog.Write("Generování pěkných jmen pro výrobek ID=" + Product.IDProduct);


            foreach (ProductBaseLangAttrs PBLA in Product.LanguageAttrs)
            {
                if (GenerateAutoFriendlyNames(PBLA, GeneratingSettings))
                    SuccessCounter += 1;
                else
                {
                    allok = false;
                    FailCounter += 1;
                }
            }

            if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                DebugLog.Write("Vygenerováno: " + SuccessCounter + ", nevygenerováno: " + FailCounter);

            return allok;
        }

        /// <summary>
        /// Vygeneruje pěkné názvy pro všechny atributy všech daných výrobků a výrobky uloží.
        /// </summary>
        /// <param name="Products">Výrobky, jejichž atributy se pokusí funkce přejmenovat.</param>
        /// <remarks></remarks>
        public void GenerateAutoFriendlyNames(ProductCollection Products)
        {
            if (Products != null)
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
                    DebugLog.Write("Hromadné přejmenování " + Products.Count + " výrobků.");
            }
            else
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
                    DebugLog.Write("Hromadné přejmenování výrobků.");
            }

            FriendlyURLSettings GeneratingSettings;

            if (_FriendlyNamesGenerationSettings != null)
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                    DebugLog.Write("Pro generování budu používat _FriendlyNamesGenerationSettings: " + _FriendlyNamesGenerationSettings);
                GeneratingSettings = _FriendlyNamesGenerationSettings;
            }
            else
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                    DebugLog.Write("Pro generování budu používat Settings: " + Settings);
                GeneratingSettings = Settings;
            }

            GlobalStats._Stats.BatchProductsRenamingCalls.Inc();

            int _OKProducts = 0;
            Product P;
            int okpn = 0;
            int konn = 0;
            int tempok, tempko;

            // Products is used here without a null check, so a null collection, which the log
            // message above accepts, throws at this point.
            for (int i1 = 0; i1 < Products.Count; i1++)
            {
                P = (Product)Products[i1];
                if (GenerateAutoFriendlyNames(P, GeneratingSettings, out tempok, out tempko))
                {
                    GlobalStats._Stats.BatchAutoFriendlyNames_ProductObjects.OK.Inc();
                    _OKProducts += 1;
                }
                else
                {
                    GlobalStats._Stats.BatchAutoFriendlyNames_ProductObjects.KO.Inc();
                }
                okpn += tempok;
                konn += tempko;

                GlobalStats._Stats.BatchAutoFriendlyNames_ProductNames.OK.Add(tempok);
                GlobalStats._Stats.BatchAutoFriendlyNames_ProductNames.KO.Add(tempko);

                // Each product is saved even when its names failed to generate, and is then
                // dropped from memory so a large batch does not stay loaded.
                P.Save();
                Products.ClearItemFromMemory(i1);
            }

            if (_OKProducts != Products.Count)
            {
                DebugLog.Write("WARNING! Pěkné jméno nebylo vygenerováno pro všechny výrobky!", LoggingPriority.HIGH);
            }

            if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
            {
                DebugLog.Write("Celkem bylo přegenerováno " + _OKProducts + " výrobků.");
                DebugLog.Write("Celkem bylo úspěšně přegenerováno " + okpn + " pěkných názvů.");
            }

            if (konn > 0)
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
                    DebugLog.Write("Celkem nebylo přegenerováno " + konn + " pěkných názvů.");
            }

            DebugLog.Write("Konec hromadného přejmenování výrobků.", LoggingPriority.NORMAL);
        }

        /// <summary>
        /// Vygeneruje automaticky friendly name pro všechny Attrs.
        /// </summary>
        /// <param name="Level"></param>
        /// <remarks></remarks>
        public void GenerateAutoFriendlyNames(Level Level)
        {
            if (Level is null)
            {
                DebugLog.Write("WARNING! Nelze vygenerovat pěkný název, protože Level==null", LoggingPriority.NORMAL);
                GlobalStats._Stats.AutoFriendlyNames_LevelObjects.KO.Inc();
                return;
            }

            int ok = 0, ko = 0;

            if (GenerateAutoFriendlyNames(Level, Settings, out ok, out ko))
            {
                GlobalStats._Stats.AutoFriendlyNames_LevelObjects.OK.Inc();
            }
            else
            {
                GlobalStats._Stats.AutoFriendlyNames_LevelObjects.KO.Inc();
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.HIGH)
                    DebugLog.Write("WARNING! Generování pěkněho názvu pro kategorii ID=" + Level.IDLevel + " selhalo.");
            }

            GlobalStats._Stats.AutoFriendlyNames_LevelNames.OK.Add(ok);
            GlobalStats._Stats.AutoFriendlyNames_LevelNames.KO.Add(ko);


        }


        /// <summary>
        /// Generuje pěkný název podle nastavení SettingsSource a ukládá je do atributu AutoFriendlyName daného LevelLangAttrs.
        /// </summary>
        /// <param name="Attrs">LevelLangAttrs.</param>
        /// <param name="GeneratingSettings">Nastavení atributu SettingsSource definované vzhled inShopu pro danou lokalitu (domenu).</param>
        /// <remarks></remarks>
        private bool GenerateAutoFriendlyNames(LevelLangAttrs Attrs, FriendlyURLSettings GeneratingSettings)
        {
            string orig_AutoFriendlyName = Attrs.AutoFriendlyName;

            Attrs.AutoFriendlyName = SupposeAutoFriendlyName(Attrs.Name, GeneratingSettings);

            if (string.IsNullOrEmpty(Attrs.AutoFriendlyName))
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.WARNING)
                {
                    if (string.IsNullOrEmpty(Attrs.Name))
                        DebugLog.Write("WARNING: Nepodařilo se vygenerovat pěkný název v jazyce " + Attrs.Language.Name + " - prázdný název kategorie.");
                    else
                        DebugLog.Write("WARNING: Nepodařilo se vygenerovat pěkný název v jazyce " + Attrs.Language.Name + " z názvu " + Attrs.Name);
                }
                return false;
            }
            else
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                {
                    DebugLog.Write("Vygenerován pěkný název " + Attrs.AutoFriendlyName + " pro výrobek ID=PB{" + Attrs.IDLevel + "} v jazyce " + Attrs.Language.Name + " z názvu " + Attrs.Name);
                }

                if (orig_AutoFriendlyName != Attrs.AutoFriendlyName)
                    Attrs.AutoFriendlyNameChanged = true;

                return true;
            }
        }

        /// <summary>
        /// Generuje pěkný název podle nastavení SettingsSource a ukládá je do atributu AutoFriendlyName daného LevelLangAttrs.
        /// </summary>
        /// <param name="Attrs">LevelLangAttrs</param>
        /// <remarks></remarks>
        public void GenerateAutoFriendlyNames(LevelLangAttrs Attrs)
        {
            if (GenerateAutoFriendlyNames(Attrs, Settings))
                GlobalStats._Stats.AutoFriendlyNames_LevelNames.OK.Inc();
            else
                GlobalStats._Stats.AutoFriendlyNames_LevelNames.KO.Inc();
        }

        /// <summary>
        /// Generuje pěkný název pro kategorii podle daných nastavení.
        /// </summary>
        /// <param name="Level"></param>
        /// <param name="GeneratingSettings">Nastavení</param>
        /// <param name="SuccessCounter">Výstupní argument, do kterého se přičítá počet úspěšných generování pěkných názvů.</param>
        /// <param name="FailCounter">Výstupní argument, do kterého se přičítá počet neúspěšných generování pěkných názvů.</param>
        /// <returns>Vrací true pokud pro všechny atributy Levelu proběhlo generování úspěšně.</returns>
        /// <remarks></remarks>
        private bool GenerateAutoFriendlyNames(Level Level, FriendlyURLSettings GeneratingSettings, out int SuccessCounter, out int FailCounter)
        {
            SuccessCounter = 0;
            FailCounter = 0;

            bool allok = true;

            if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                DebugLog.Write("Generování pěkných jmen pro kategorii ID=" + Level.IDLevel);

            foreach (LevelLangAttrs LLA in Level.LevelLangAttrs)
            {
                if (GenerateAutoFriendlyNames(LLA, GeneratingSettings))
                    SuccessCounter += 1;
                else
                {
                    allok = false;
                    FailCounter += 1;
                }
            }

            if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                DebugLog.Write("Vygenerováno: " + SuccessCounter + ", nevygenerováno: " + FailCounter);

            return allok;
        }

        /// <summary>
        /// Vygeneruje pěkné názvy pro všechny dané kategorie podle nastavení.
        /// </summary>
        /// <param name="Levels"></param>
        /// <remarks></remarks>
        public void GenerateAutoFriendlyNames(LevelCollection Levels)
        {
            if (Levels != null)
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
                    DebugLog.Write("Hromadné přejmenování " + Levels.Count + " kategorií.");
            }
            else
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
                    DebugLog.Write("Hromadné přejmenování kategorií.");
            }

            FriendlyURLSettings GeneratingSettings;

            if (_FriendlyNamesGenerationSettings != null)
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                    DebugLog.Write("Pro generování budu používat _FriendlyNamesGenerationSettings: " + _FriendlyNamesGenerationSettings);
                GeneratingSettings = _FriendlyNamesGenerationSettings;
            }
            else
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOW)
                    DebugLog.Write("Pro generování budu používat Settings: " + Settings);
                GeneratingSettings = Settings;
            }

            GlobalStats._Stats.BatchLevelsRenamingCalls.Inc();

            int _OKLevels = 0;
            int okpn = 0;
            int konn = 0;

            int tempok, tempko;

            // Unlike the product batch, levels are neither saved nor released here. Callers must
            // save them.
            for (int i1 = 0; i1 < Levels.Count; i1++)
            {
                if (GenerateAutoFriendlyNames(Levels[i1], GeneratingSettings, out tempok, out tempko))
                {
                    _OKLevels += 1;
                    GlobalStats._Stats.BatchAutoFriendlyNames_LevelObjects.OK.Inc();
                }
                else
                {
                    GlobalStats._Stats.BatchAutoFriendlyNames_LevelObjects.KO.Inc();
                }
                okpn += tempok;
                konn += tempko;

                GlobalStats._Stats.BatchAutoFriendlyNames_LevelNames.OK.Add(tempok);
                GlobalStats._Stats.BatchAutoFriendlyNames_LevelNames.KO.Add(tempko);
            }

            if (_OKLevels != Levels.Count)
            {
                DebugLog.Write("WARNING! Pěkné jméno nebylo vygenerováno pro všecny kategorie!", LoggingPriority.HIGH);
            }

            if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
            {
                DebugLog.Write("Celkem bylo přegenerováno " + _OKLevels + " kategorií.");
                DebugLog.Write("Celkem bylo úspěšně přegenerováno " + okpn + " pěkných názvů.");
            }

            if (konn > 0)
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
                    DebugLog.Write("Celkem nebylo přegenerováno " + konn + " pěkných názvů.");
            }

            DebugLog.Write("Konec hromadného přejmenování kategorií.", LoggingPriority.NORMAL);
        }



        private string GetIDFromLangAttrsCollection(LevelLangAttrsCollection Attrs)
        {
            string _ItemID;
            try
            {
                // Any failure, such as an empty collection, gives "N/A", because this value only
                // labels log messages.
                _ItemID = Attrs[0].IDLevel.ToString();
            }
            catch
            {
                _ItemID = "N/A";
            }
            return _ItemID;
        }

        private string GetIDFromLangAttrsCollection(ProductBaseLangAttrsCollection Attrs)
        {
            string _ItemID;
            try
            {
                _ItemID = "PB{" + Attrs[0].IDProductBase.ToString() + "}";
            }
            catch
            {
                _ItemID = "N/A";
            }
            return _ItemID;
        }

        /// <summary>
        /// Generuje unikátní název - tj. modifikuje název. Název je modifikován tak, že se k němu přičítají "inkrementálně" čísla 2,3,4... Více čísel v jednom názvu se nepřičítá.
        /// </summary>
        /// <param name="FriendlyName">Název, jehož nalezení se pokouší</param>
        /// <param name="LanguageID"></param>
        /// <param name="InLevels"></param>
        /// <param name="ItemID"></param>
        /// <param name="PreferCustomNames"></param>
        /// <param name="ItemType"></param>
        /// <param name="UniquenessLookupTable"></param>
        /// <param name="UniquenessCounterLimit">Nejvyšší číslo, které lze k názvu připojit.</param>
        /// <returns></returns>
        /// <remarks></remarks>
        private string GenerateUniqueFriendlyName(string FriendlyName, int LanguageID, InLevelsList InLevels, int ItemID, bool PreferCustomNames, ItemTypes ItemType, Quaretix.InShop.Modules.FriendlyURL.Collections.NumberedItemsLookupTable UniquenessLookupTable, int UniquenessCounterLimit)
        {

            if (_FriendlyNamesCatalogue.CanBeAdded(FriendlyName, InLevels, PreferCustomNames, ItemID, ItemType))
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOWEST)
                    DebugLog.Write("Pěkný název " + FriendlyName + " je platný.");
                return FriendlyName;
            }
            else
            {
                if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOWEST)
                    DebugLog.Write("Pěkný název " + FriendlyName + " není platný. Zkusíme přidat číslo.");
            }

            // The default start of 1 makes the first candidate tried in the loop name + "2". A
            // counter stored for this name in any of the InLevels lets the search skip past
            // numbers that are already taken.
            int i = 1;
            {
                if (UniquenessLookupTable != null)
                {
                    int k;
                    int? c = null;
                    // přes všechny InLevels
                    foreach (int _InLevel in InLevels)
                    {
                        int currentINLevel = _InLevel;

                        if (UniquenessLookupTable.TryGetValue(new ItemsTreeKey(FriendlyName, currentINLevel, false), out k))
                        {
                            // Among the InLevels the highest stored counter wins, so no level
                            // restarts below a number another level has already used.
                            if (k > (c.HasValue ? c.Value : -1))
                            {
                                c = k;
                            }
                        }
                    }

                    if (c.HasValue)
                    {
                        i = c.Value;
                    }
                }
            }

            string newFriendlyName = null;


            // i is incremented before use, so the highest candidate tried is
            // UniquenessCounterLimit itself. With a limit of 5000 and a start of 1, that is
            // "name2" through "name5000".
            while (i < UniquenessCounterLimit)
            {
                i += 1;
                newFriendlyName = AppendNumberToFriendlyName(FriendlyName, i);
                if (_FriendlyNamesCatalogue.CanBeAdded(newFriendlyName, InLevels, PreferCustomNames, ItemID, ItemType))
                {

                    // A counter is stored only once the suffix reaches 4. Low suffixes are cheap
                    // to find again, and this keeps the lookup table small.
                    if (i >= 4 &&
                        UniquenessLookupTable != null)
                    {
                        int currentINLevel;
                        foreach (int _InLevel in InLevels)
                        {
                            currentINLevel = _InLevel;
                            // The counter is stored under the base name, not the numbered name, so
                            // the next collision with the same base starts at this number.
                            UniquenessLookupTable[new ItemsTreeKey(FriendlyName, currentINLevel, false)] = i;
                        }
                    }

                    if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOWEST)
                        DebugLog.Write("Pěkný název " + FriendlyName + " byl upraven na " + newFriendlyName + ".");
                    return newFriendlyName;
                }
            }



            if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.NORMAL)
                DebugLog.Write("Nepodařilo se vygenerovat pěkný název pro " + FriendlyName + " ani po přidání čísla.");

            // null means every number up to the limit was taken. Callers count this as a failed
            // name and do not add it to the catalogue.
            return null;
        }

        /// <summary>
        /// Přidá číslo Number k názvu nebo převzaný název vrátí nedotčený jestliže Number=1.
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Number"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private string AppendNumberToFriendlyName(string Name, int Number)
        {
            // Number 1 means no suffix, so suffixes run "name", "name2", "name3" and never produce
            // "name1".
            if (Number == 1)
                return Name;
            else
                return Name + Number;
        }

        /// <summary>
        /// Removes redundant characters from a string.
        /// </summary>
        /// <param name="OriginalString">The original string.</param>
        /// <param name="CharacterToRemoveMultiplicity">The character pattern to remove multiplicity.</param>
        /// <returns>The cleaned string.</returns>
        /// <remarks>Removes redundant characters from a string by removing multiple occurrences of the specified character pattern. 
        /// Also removes the specified character pattern from the start and end of the string.</remarks>
        private string RemoveMultipleSubsequentCharacters(string OriginalString, string CharacterToRemoveMultiplicity)
        {
            // An empty CharacterToRemoveMultiplicity would make StartsWith true on every pass and
            // loop forever. The only caller checks for an empty separator before calling, and the
            // other call passes ".".
            string Res = OriginalString;
            string SingleChar = CharacterToRemoveMultiplicity;
            int CharLength = SingleChar.Length;

            // Odstraní znaky SingleChar na začátku řetězce.
            while (Res.StartsWith(SingleChar))
            {
                Res = Res.Remove(0, CharLength);
            }

            // Odstraní znaky SingleChar na konci řetězce.
            while (Res.EndsWith(SingleChar))
            {
                Res = Res.Remove(Res.Length - CharLength, CharLength);
            }

            int CharIndex = Res.IndexOf(SingleChar);
            // int.MinValue keeps the first match from ever counting as adjacent, since Prev +
            // CharLength can never equal a real index.
            int Prev = int.MinValue;

            // Projde celý řetězec po jednom a hledá znaky SingleChar. Při nálezu dvou sousedících odstraní jeden z nich.
            while (!(CharIndex < 0))
            {
                // A separator found exactly CharLength after the previous one is adjacent, so it
                // is removed and CharIndex stays put; the next IndexOf then checks the same
                // position again. Example with "-": "a---b" becomes "a-b", because the second and
                // third dashes are each removed at index 2.
                if (CharIndex == Prev + CharLength)
                {
                    Res = Res.Remove(CharIndex, CharLength);
                }
                else
                {
                    Prev = CharIndex;
                    // Searching resumes one character after a non-adjacent match. With a
                    // multi-character separator this can still find an overlapping match, which is
                    // then judged against Prev as usual.
                    CharIndex += 1;
                }
                // IndexOf with a start index beyond the last character would not find anything, so
                // the loop stops here.
                if (CharIndex <= Res.Length - 1)
                {
                    CharIndex = Res.IndexOf(SingleChar, CharIndex);
                }
                else
                {
                    CharIndex = -1;
                }
            }
            return Res;
        }


        /// <summary>
        /// Vrací "pěkný" název na základě zadaného názvu a nastavení Friendly URL.
        /// </summary>
        /// <param name="ItemName">Výchozí plný název.</param>
        /// <param name="Settings"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public string SupposeAutoFriendlyName(string ItemName, FriendlyURLSettings Settings)
        {
            // Normalizuje název podle nastavení.
            string res = NormalizeName(ItemName, Settings);

            // odstraníme "duplicity" (t.j. vicenásobnou multiplicitu oddelovacov)

            // Pokud je nastaven WordSeparator, tj. jiný než "" (ve většině případů se jedná o "-"):
            if (!string.IsNullOrEmpty(Settings.WordSeparator))
            {
                // Pokud existuje v řetězci vícenásobný výskyt WordSeparatoru, pak se nechá jen jeden výskyt.
                res = RemoveMultipleSubsequentCharacters(res, Settings.WordSeparator);
            }

            // Pokud existuje SpecialCharactersReplacement tj. nahrazení speciálních znaků znakem, pak se pro SpecialCharactersReplacement stejně jako pro WordSeparator nechá max. 1 znak.
            if (!string.IsNullOrEmpty(Settings.SpecialCharactersReplacement) && Settings.SpecialCharactersReplacement != Settings.WordSeparator && Settings.SpecialCharacters == SpecialCharactersHandling.ReplaceByCharacter)
            {
                // This is skipped when the replacement is the same as the word separator, because
                // that was already collapsed above.
                res = RemoveMultipleSubsequentCharacters(res, Settings.SpecialCharactersReplacement);
            }

            // Pokud existuje SpecialForbiddenCharactersReplacement tj. nahrazení speciálních zakázaných znaků znakem, pak se pro SpecialForbiddenCharactersReplacement stejně jako pro WordSeparator nechá max. 1 znak.
            if (!string.IsNullOrEmpty(Settings.SpecialForbiddenCharactersReplacement) && Settings.SpecialForbiddenCharactersReplacement != Settings.WordSeparator && Settings.SpecialForbiddenCharactersReplacement != Settings.SpecialCharactersReplacement && Settings.SpecialForbiddenCharacters == SpecialCharactersHandling.ReplaceByCharacter)
            {
                res = RemoveMultipleSubsequentCharacters(res, Settings.SpecialForbiddenCharactersReplacement);
            }

            // Dots are always collapsed unless the dot is the word separator itself, in which case
            // the separator step above has already collapsed them.
            if (Settings.WordSeparator != ".")
            {
                res = RemoveMultipleSubsequentCharacters(res, ".");
            }

            // Pokud je friendly_url "xxx." pak převést na "xxx":
            res = res.TrimEnd('.');

            if ((int)_DebugLogCurrentLoggingPriority <= (int)LoggingPriority.LOWEST)
                DebugLog.Write("Pro název " + ItemName + " bylo navrženo pěkné jméno " + res);

            return res;
        }


        /// <summary>
        /// Načítá parenty cetegorií do LevelsParentsInfo.
        /// </summary>
        /// <param name="LevelID"></param>
        /// <param name="ParentID"></param>
        /// <param name="LevelType"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool ReadLevelsParents(int LevelID, int ParentID, byte LevelType, LevelsParentsInfoCollection LevelsParentsInfo)
        {
            // Add throws on a duplicate LevelID if the collection behaves like a dictionary, so
            // each level should be read once.
            LevelsParentsInfo.Add(LevelID, new LevelParentsInfo(LevelType, ParentID, null, null));

            return true;
        }

        /// <summary>
        /// Načte data o kategorii
        /// </summary>
        /// <param name="LevelID"></param>
        /// <param name="LanguageID"></param>
        /// <param name="AutoFriendlyName"></param>
        /// <param name="FriendlyName"></param>
        /// <param name="LevelsParentsInfo"></param>
        /// <param name="UniquenessLookupTable"></param>
        /// <param name="OKNamesCounter"></param>
        /// <param name="KONamesCounter"></param>
        /// <param name="OutTreeItemValue"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool ReadLevel(
            int LevelID,
            int LanguageID,
            string AutoFriendlyName,
            string FriendlyName,
            LevelsParentsInfoCollection LevelsParentsInfo,
            Quaretix.InShop.Modules.FriendlyURL.Collections.NumberedItemsLookupTable UniquenessLookupTable,
            out int OKNamesCounter,
            out int KONamesCounter,
            out ItemsTreeValue OutTreeItemValue
            )
        {
            OutTreeItemValue = null;
            var _InLevels = new InLevelsList();

            bool addedOK = true;

            // Vrací počet úspěšných přidání jmen do cache
            OKNamesCounter = 0;
            // Vrací počet neúspěšných přidání jmen do cache
            KONamesCounter = 0;

            // Aktuálně přidaný auto friendly name do ItemsTree cache
            ItemsTreeValue AutoFriendlyItemsTreeValue = null;
            // Aktuálně přidaný custom name do ItemsTree cache
            ItemsTreeValue CustomFriendlyItemsTreeValue = null;

            string TempAutoFriendlyName = null;
            string TempCustomFriendlyName = null;


            bool _ExistingFriendlyNameRenamed = false;


            // Uniqueness is checked only under the parent chosen by the settings. The same name
            // may therefore exist under other parents.
            _InLevels.Add(LevelsParentsInfo.GetLevelsParentIDBySettings(LevelID, Settings));

            if (!string.IsNullOrEmpty(AutoFriendlyName))
            {
                // This runs first, so the generated name claims its slot in the catalogue before
                // the custom name is checked against it.
                TempAutoFriendlyName = GenerateUniqueFriendlyName(AutoFriendlyName, LanguageID, _InLevels, LevelID, false, ItemTypes.Level, UniquenessLookupTable, 5000);
                if (TempAutoFriendlyName != null)
                {
                    // A generated name that had to be given a number is recorded as renamed, so it
                    // is tracked under its new form.
                    if (AutoFriendlyName != TempAutoFriendlyName)
                        _ExistingFriendlyNameRenamed = true;
                    if (_FriendlyNamesCatalogue.AddItem(TempAutoFriendlyName, ItemTypes.Level, LevelID, false, LanguageID, _InLevels, out AutoFriendlyItemsTreeValue))
                    {
                        OutTreeItemValue = AutoFriendlyItemsTreeValue;
                        if (_ExistingFriendlyNameRenamed)
                            _RenamedLevels.AddAutoFriendlyName(LevelID, LanguageID, TempAutoFriendlyName);

                        OKNamesCounter += 1;
                    }
                }
                else
                    KONamesCounter += 1;
            }
            else
                KONamesCounter += 1;

            if (!string.IsNullOrEmpty(FriendlyName))
            {
                bool _FriendlyNameModified;
                FriendlyName = PrepareFriendlyName(FriendlyName, Settings.WordSeparator, out _FriendlyNameModified);

                // A custom name equal to the generated one is not added a second time unless
                // custom names are preferred. If only its preparation changed it, the rename is
                // recorded with the generated name as it ended up after uniqueness numbering.
                if (FriendlyName == AutoFriendlyName && !Settings.PreferCustomNames)
                {
                    if (_FriendlyNameModified)
                        _RenamedLevels.AddFriendlyName(LevelID, LanguageID, TempAutoFriendlyName);
                }
                else
                {
                    // PreferCustomNames is passed through so the catalogue can decide whether this
                    // custom name may take precedence over a generated name.
                    TempCustomFriendlyName = GenerateUniqueFriendlyName(FriendlyName, LanguageID, _InLevels, LevelID, Settings.PreferCustomNames, ItemTypes.Level, UniquenessLookupTable, 5000);


                    if (TempCustomFriendlyName != null)
                    {
                        if (FriendlyName != TempCustomFriendlyName)
                            _FriendlyNameModified = true;
                        if (_FriendlyNamesCatalogue.AddItem(TempCustomFriendlyName, ItemTypes.Level, LevelID, Settings.PreferCustomNames, LanguageID, _InLevels, out CustomFriendlyItemsTreeValue))
                        {
                            // When both names are added, the custom entry replaces the generated
                            // one as the returned value.
                            OutTreeItemValue = CustomFriendlyItemsTreeValue;
                            if (_FriendlyNameModified)
                                _RenamedLevels.AddFriendlyName(LevelID, LanguageID, TempCustomFriendlyName);

                            OKNamesCounter += 1;
                        }
                        else
                            KONamesCounter += 1;
                    }
                }
            }




            if (Settings.RedirectToPreferredName)
            {
                // The name that is not preferred is marked only when both names were actually
                // added as separate Level entries, so a single entry is never marked against
                // itself.
                if (AutoFriendlyItemsTreeValue != null && CustomFriendlyItemsTreeValue != null && !object.ReferenceEquals(AutoFriendlyItemsTreeValue, CustomFriendlyItemsTreeValue) && AutoFriendlyItemsTreeValue.ItemType == ItemTypes.Level && CustomFriendlyItemsTreeValue.ItemType == ItemTypes.Level)
                {
                    if (Settings.PreferCustomNames)
                        AutoFriendlyItemsTreeValue.IsUnpreferredName = true;
                    else
                        CustomFriendlyItemsTreeValue.IsUnpreferredName = true;
                }
            }


            // addedOK is never set to false, so this always returns true. Failures show up only in
            // KONamesCounter.
            return addedOK;
        }
    }
}
