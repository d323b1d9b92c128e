/*
 * Gives the business core its entry points for codebook and settings objects: countries,
 * currencies, payment and delivery methods, languages, price lists, levels, products, accounts and
 * discounts. Most getters build a fresh object or collection bound to this core. In server mode,
 * when not working for exchange, key lookups for several types go through per-type fast searchers.
 * These are built once from a full collection and kept in a dictionary. Settings objects and the
 * configuration are first taken from a private field, then from Cache, and are otherwise built and
 * stored there. Account checks, logging helpers and default-language resolution share the
 * UserSession, LogModule and Cache of the core.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer {
    public partial class BusinessCore {

        public CountryCollection GetCountries()
        {
            // The string passed with this core names the collection definition to load; the same
            // pattern is used by every collection getter here.
            return new CountryCollection(this, "Countries");
        }

        public Country CreateCountry()
        {
            return new Country(this);
        }

        public CurrencyCollection GetCurrencies()
        {
            // Two settings are fixed on the collection's DynamicSql before it is returned:
            // ForExchange off and export mode None. This instance also feeds the Currency fast
            // searcher.
            return new CurrencyCollection(this, "EnabledCurrencies"){DynamicSql = {ForExchange = false, ExportMode = BusinessConfig.EnumExportMode.None }};
        }

        public Currency CreateCurrency()
        {
            return new Currency(this);
        }

        public Currency GetCurrency(int IDCurrency)
        {
            // In server mode, when not working for exchange, the lookup is served from the
            // memoized fast searcher instead of a new load. The result is whatever
            // FindByPrimaryKey returns for an unknown key.
            if (_ServerMode && !_ForExchange)
            {
                var fastSearcher = GetFastSearcher<Currency>();
                return fastSearcher.FindByPrimaryKey(IDCurrency);
            }

            
            // On the direct path, any exception thrown while loading, not only the not-exists one,
            // is turned into a null result.
            try
            {
                return new Currency(this, IDCurrency);
            }
            catch
            {
                return null;
            }
        }

        public PaymentMethod CreatePaymentMethod()
        {
            return new PaymentMethod(this);
        }

        public PaymentMethod GetPaymentMethod(int IDPayment)
        {
            if (_ServerMode && !_ForExchange)
            {
                var fastSearcher = GetFastSearcher<PaymentMethod>();
                return fastSearcher.FindByPrimaryKey(IDPayment);
            }

            // Unlike the Currency lookup, the direct path here has no catch, so a load failure
            // reaches the caller as an exception.
            return new PaymentMethod(this, IDPayment);
            
        }

        public PaymentMethod GetPaymentMethod(string UniqueID)
        {
            if (_ServerMode && !_ForExchange)
            {
                var fastSearcher = GetFastSearcher<PaymentMethod>();
                return fastSearcher.FindByExternalID(UniqueID);
            }

            // Only EdbItmNotExists becomes null; other load errors propagate.
            try
            {
                return new PaymentMethod(this, UniqueID, 1, true);
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                return null;
            }
        }

        public PaymentMethodCollection GetPayments(bool OnlyEnabled)
        {
            // načti kolekci platebních metod
            var pmc = new PaymentMethodCollection(this, "Payments");

            // filtruj jen ty, co se oblíbily ?
            if (OnlyEnabled)
            {
                // The filter is added to the collection's ViewFilter, keeping only rows whose
                // PaymentMethodEnabled constraint equals 1.
                var cons_ispaymentmethodenabled = pmc.BusinessCore.Config.GetConstraint("PaymentMethodEnabled");
                var wfv = pmc.ViewFilter.FilterRoot.AddFilterValue(cons_ispaymentmethodenabled);
                wfv.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                wfv.Value = 1;
                // nová filtrovaná zkopírovaná kolekce
                return (PaymentMethodCollection)pmc.GetView();
            }
            // bez hlídání načti jednoduše všechny
            return pmc;
        }

        /// <summary>
        /// Zpřístupňuje informace o nastavení způsobů doručení
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public DeliverySetting DeliverySettings
        {
            // Resolution order is the private field, then Cache under the key "DeliverySettings",
            // then a newly built object. The new object is added to Cache so that later core
            // instances sharing the cache reuse it.
            get
            {
                if (_DeliverySettings == null && Cache != null)
                {
                    // The as-cast makes a cached entry of another type count as missing, so it is
                    // rebuilt below.
                    _DeliverySettings = Cache.Get("DeliverySettings", "", 0, 0, 0, 0, 0) as DeliverySetting;

                }

                if (_DeliverySettings == null)
                {
                    _DeliverySettings = new DeliverySetting(this);

                    if (Cache != null )
                    {
                        Cache.Add("DeliverySettings", "", _DeliverySettings, 0, 0, 0, 0, 0, 1, 12);

                    }
                }

                return _DeliverySettings;
            }
        }

        /// <summary>
        /// Zpřístupňuje informace o nastavení doby dodání
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public DeliveryTimeSetting DeliveryTimeSettings
        {
            // Same field, Cache, build order as DeliverySettings. Here the cached entry is
            // type-checked explicitly and only used when it is a DeliveryTimeSetting.
            get
            {
                if (_DeliveryTimeSettings == null)
                {
                    if (Cache != null)
                    {
                        object o = Cache.Get("DeliveryTimeSettings", "", 0, 0, 0, 0, 0);
                        if (o != null && o is DeliveryTimeSetting)
                        {
                            _DeliveryTimeSettings = o as DeliveryTimeSetting;
                        }
                    }

                    if (_DeliveryTimeSettings == null)
                    {
                        // Built with its second argument set to true; this instance is what gets
                        // cached and returned.
                        _DeliveryTimeSettings = new DeliveryTimeSetting(this, true);

                        if (Cache != null)
                        {
                            Cache.Add("DeliveryTimeSettings", "", _DeliveryTimeSettings, 0, 0, 0, 0, 0, 1, 12);
                        }
                    }
                }
                return _DeliveryTimeSettings;
            }
        }

        /// <summary>
        /// Zpřístupňuje informace o nastavení objednávek v košíku
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public OrderSetting OrderSettings
        {
            // Same lookup chain as the other settings properties, keyed "OrderSettings". Once the
            // field is set, later reads neither touch Cache nor rebuild.
            get
            {
                if (_OrderSettings == null)
                {
                    if (Cache != null)
                    {
                        object o = Cache.Get("OrderSettings", "", 0, 0, 0, 0, 0);

                        if (o != null && o is OrderSetting)
                        {
                            _OrderSettings = o as OrderSetting;
                        }
                    }

                    if (_OrderSettings == null)
                    {
                        _OrderSettings = new OrderSetting(this);

                        if (Cache != null)
                        {
                            Cache.Add("OrderSettings", "", _OrderSettings, 0, 0, 0, 0, 0, 1, 12);
                        }
                    }
                }
                return _OrderSettings;
            }
        }


        public bool AutoGroupingEnabled
        {
            // Recomputed on every read. The nullable field is reset to false first, so a missing
            // section, a missing "Options" subsection or a non-bool value all yield false.
            get
            {
                _autoGroupingEnabled = false;
                if (AutoGroupingSection == null)
                    return false;

                string sub = "Options";
                GlobalSettSubSection gss = this.AutoGroupingSection.FindSubSection(sub);
                if (gss == null)
                    return false;
                // The second argument false is handed to GetSettValue together with the key; the
                // result is accepted only when it is a bool.
                object o = gss.GetSettValue("Enabled", false);
                if (o != null)
                {
                    if (o is bool)
                        _autoGroupingEnabled = (bool)o;
                }
                return _autoGroupingEnabled.Value;
            }
        }

        private GlobalSettSection AutoGroupingSection
        {
            // The loaded flag memoizes the section even when GetGlobalSettSection returned null,
            // so a missing "Autogrouping" section is queried only once per core.
            get
            {
                if (!_autoGroupingSectionLoaded)
                {
                    _autoGroupingSection = GetGlobalSettSection("Autogrouping");
                    _autoGroupingSectionLoaded = true;
                }
                return _autoGroupingSection;
            }
        }

        public Language CreateNewLanguage()
        {
            return new Language(this);
        }
        /// <summary>
        /// Returns one fast searcher per type T, built on first request and kept in _fastSearchers
        /// for the life of this core. The type name, lowercased, selects which collection backs it.
        /// For example, Currency maps to "currency" and so to GetCurrencies(). A type outside the
        /// listed cases throws NotSupportedException.
        /// </summary>
        private FastSearcheableCollection<T> GetFastSearcher<T>() where T : ISObjectBase, new()
        {
            if (_fastSearchers == null)
                _fastSearchers = new Dictionary<Type, object>();
            object o;
            // A stored entry is reused only when it is non-null and of the matching generic type.
            if (_fastSearchers.TryGetValue(typeof(T), out o))
                if (o != null && o is FastSearcheableCollection<T>)
                    return (FastSearcheableCollection<T>)o;
            BasicCollection bc = null;
            switch (typeof(T).Name.ToLower())
            {
                case "language":
                    bc = GetLanguages();
                    break;
                case "pricelist":
                    bc = GetPriceLists();
                    break;
                case "currency":
                    bc = GetCurrencies();
                    break;
                case "country":
                    bc = GetCountries();
                    break;
                case "paymentmethod":
                    // Payments and delivery methods are loaded with OnlyEnabled false, so the
                    // searcher also finds disabled entries by key.
                    bc = GetPayments(false);
                    break;
                case "deliverymethod":
                    bc = GetDeliveryMethods(false);
                    break;
                case "property" :
                    // Properties are loaded without current-language attributes for the searcher.
                    bc = GetProperties(false);
                    break;
                default:
                    throw new NotSupportedException();
            }

            // The searcher wraps the collection just loaded and is registered under typeof(T).
            // Every later Get* call for that type in server mode then reads from this same
            // instance.
            var fsc = new FastSearcheableCollection<T>(this, bc);
            _fastSearchers.Add(typeof(T), fsc);
            return fsc;
        }
        public Language GetLanguage(int IDLanguage)
        {
            // Fast path for server mode outside exchange; otherwise a Language is constructed and
            // load errors propagate.
            if (_ServerMode && !_ForExchange)
            {
                var fastSearcher = GetFastSearcher<Language>();
                return fastSearcher.FindByPrimaryKey(IDLanguage);
            }
            return new Language(this, IDLanguage);
            
        }

        public Language GetLanguage(string LanguageCode)
        {
            if (_ServerMode && !_ForExchange)
            {
                var fastSearcher = GetFastSearcher<Language>();
                return fastSearcher.FindByExternalID(LanguageCode);
            }
            // The direct path passes the code with the arguments 1 and true, the same form used
            // for other external-ID loads here. No exception is caught.
            return new Language(this, LanguageCode, 1, true);
        }
        public Currency GetCurrency(string CurrencyCode)
        {
            if (_ServerMode && !_ForExchange)
            {
                var fastSearcher = GetFastSearcher<Currency>();
                return fastSearcher.FindByExternalID(CurrencyCode);
            }

            // A missing currency code gives null; other errors propagate.
            try
            {
                return new Currency(this, CurrencyCode, 1, true);
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                return null;
            }
        }

        public Level GetLevel(int IDLevel, bool WithActiveLanguageTexts)
        {
            // With WithActiveLanguageTexts the level is loaded together with ActiveLanguage.
            // Either way a missing level yields null.
            try
            {
                Level l = null;

                if (WithActiveLanguageTexts)
                    l = new Level(this, IDLevel, ActiveLanguage);
                else
                    l = new Level(this, IDLevel);
                return l;
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                return null;
            }
        }

        public Level GetLevelByExternalID(string UniqueID)
        {
            Level l = null;
            // Every exception from the load is swallowed, so null means either not found or a
            // failed load.
            try
            {
                l = new Level(this, UniqueID, 1, true);
            }
            catch
            {
            }

            return l;
        }
        public DiscountCollection GetVolumeDiscounts()
        {
            // The default ordering of the collection is replaced: the list is sorted only by the
            // DiscountMinPrice constraint.
            DiscountCollection dc = new DiscountCollection(this, "VolumeDiscounts");
            dc.DiscountType = EnumDiscountType.VOLUME;
            dc.DynamicSql.Ordering.Clear();
            dc.DynamicSql.Ordering.Add(new DynSql.Ordering(this.Config.GetConstraint("DiscountMinPrice")));
            return dc;
        }

        public Discount CreateVolumeDiscount()
        {
            // New volume discounts start as relative (IsAbsolute false) with the VOLUME type
            // stored as a short.
            return new Discount(this) { DiscountType = (short)EnumDiscountType.VOLUME, IsAbsolute = false };
        }
        public Discount GetDiscount(int IDDiscount)
        {
            return new Discount(this, IDDiscount);
        }

        public DiscountCollection GetDiscounts()
        {
            return new DiscountCollection(this, "Discounts");
        }

        public void ImportObjectsFromXml(string FileName, string ConfigFile)
        {
        }


        /// <summary>
        /// Sets _Config, from the shared cache when IsEnabledCache is true and the cached entry is
        /// a BusinessLayerConfig. Otherwise it reads a new configuration from ConfigDir. That new
        /// configuration is stored back in the cache only when caching is enabled.
        /// </summary>
        private void ReadConfig(string ConfigDir, bool IsEnabledCache)
        {
            // Cleared first so that the null check below decides between the cached and the
            // freshly read configuration.
            _Config = null;
            if (IsEnabledCache)
            {
                object cachedData = _Cache.Get(Misc.Cache.CacheObjectTypes.BsConfig, "", 0, 0, 0, 0, 0);
                if (cachedData != null && cachedData is BusinessConfig.BusinessLayerConfig)
                {
                    _Config = (BusinessConfig.BusinessLayerConfig)cachedData;
                }
            }
            if (_Config == null)
            {
                _Config = new BusinessConfig.BusinessLayerConfig(ConfigDir);
                if (IsEnabledCache)
                    _Cache.Add(Misc.Cache.CacheObjectTypes.BsConfig, string.Empty, _Config, 0, 0, 0, 0, 0, 1, 1000);
            }
        }

        public void RefreshConfiguration()
        {
            // Passing false bypasses the cache both for reading and for storing. The configuration
            // is always re-read from the path kept under "ConfigPath" in _ConfigTable.
            ReadConfig((string)_ConfigTable["ConfigPath"], false);
        }

        public void ReleaseLevelRoot()
        {
            // Dropping the memoized root makes the next GetLevelRoot build a new one.
            _LevelRoot = null;
        }

        /// <summary>
        /// Memoized in _LevelRoot until ReleaseLevelRoot. The constructor flag is true exactly when
        /// an active language is set at the moment of the first call.
        /// </summary>
        public Level GetLevelRoot()
        {
            if (_LevelRoot == null)
            {
                if (this.ActiveLanguage != null)
                {
                    _LevelRoot = new Level(this, true);
                }
                else
                    _LevelRoot = new Level(this, false);
            }
            return _LevelRoot;
        }

        public AccountCollection GetAccountCollection()
        {
            return new AccountCollection(this, "Accounts");
        }

        public AccountCollection GetAccountCollection(EnumRole role)
        {
            // The RoleID filter is placed on the collection's DynamicSql filter root and the
            // collection itself is returned, unlike GetPayments, which builds a view.
            AccountCollection ac = new AccountCollection(this, "Accounts");
            var constraint = Config.GetConstraint("RoleID");
            var wfv = ac.DynamicSql.FilterRoot.AddFilterValue(constraint);
            wfv.Value = (short)role;
            wfv.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
            return ac;
        }

        /// <summary>
        /// Vrací hodnotu požadovaného nastavení. Pokud na danou adresu globálního nastavení nebylo nalezeno, je vráceno NULL.
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="SubSection"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public GlobalSettValue GetGlobalSettingValue(string Section, string SubSection, string Key)
        {
            // The value object is always constructed; unlike GetGlobalSettSection, nothing here is
            // caught or mapped to null.
            return new GlobalSettValue(this, Section, SubSection, Key);
        }

        public GlobalSettSection CreateGlobalSettSection()
        {
            return new GlobalSettSection(this);
        }

        public GlobalSettSection GetGlobalSettSection(string Section)
        {
            // A missing section yields null, which AutoGroupingSection relies on to treat
            // auto-grouping as disabled.
            try
            {
                return new GlobalSettSection(this, Section);
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                return null;
            }
        }

        public GlobalSettSubSection GetGlobalSettSubSection(string Section, string SubSection)
        {
            return new GlobalSettSubSection(this, Section, SubSection);
        }

        public DeliveryMethod CreateDeliveryMethod()
        {
            return new DeliveryMethod(this);
        }

        public DeliveryMethod GetDeliveryMethod(int PrimaryKey)
        {
            return new DeliveryMethod(this, PrimaryKey);
        }

        public DeliveryMethod GetDeliveryMethod(string ExternalID)
        {
            // Loads by external ID with the arguments 0 and true; no exception is caught.
            return new DeliveryMethod(this, ExternalID, 0, true);
        }

        public DeliveryMethodCollection GetDeliveryMethods(bool OnlyEnabled)
        {
            // načti kolekci způsobů doručení
            var pmc = new DeliveryMethodCollection(this, "DeliveryMethods");

            // filtruj jen ty, co se oblíbily ?
            if (OnlyEnabled)
            {
                // Same filtering as GetPayments, on the DeliveryMethodEnabled constraint equal to
                // 1.
                var cons_ispaymentmethodenabled = pmc.BusinessCore.Config.GetConstraint("DeliveryMethodEnabled");
                var wfv = pmc.ViewFilter.FilterRoot.AddFilterValue(cons_ispaymentmethodenabled);
                wfv.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                wfv.Value = 1;
                // nová filtrovaná zkopírovaná kolekce
                return (DeliveryMethodCollection)pmc.GetView();
            }
            // bez hlídání načti jednoduše všechny
            return pmc;
        }


        /// <summary>
        /// Ziská produkt podle předaného ID
        /// </summary>
        /// <param name="IDProduct"></param>
        /// <param name="WithActiveLanguageTexts">true pokud se mají načíst odpovídající texty pro aktivní jazyk</param>
        /// <returns></returns>
        /// <remarks></remarks>
        public Product GetProduct(int IDProduct, bool WithActiveLanguageTexts)
        {


            // Stays null when the product does not exist. Other exceptions from either constructor
            // propagate.
            Product p = null;
            if (WithActiveLanguageTexts)
            {
                try
                {
                    p = new Product(this, IDProduct, this.ActiveLanguage);
                }
                catch (Misc.Exceptions.EdbItmNotExists)
                {
                    // nenalezen
                }
            }
            else
            {
                try
                {
                    p = new Product(this, IDProduct);
                }
                catch (Misc.Exceptions.EdbItmNotExists)
                {
                    // nenalezen
                }
            }

            return p;
        }

        /// <summary>
        /// Ziská produkt podle předaného unikátního čísla (jen v aktivní vazbě na atributy v aktuálním jazyce)
        /// </summary>
        /// <param name="CatalogueNumber"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public Product GetProduct(string CatalogueNumber)
        {
            Product p = null;
            try
            {
                // A missing catalogue number gives null.
                p = new Product(this, CatalogueNumber);
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                // není nalezen
            }
            return p;
        }

        public Product GetProductByUID(string UID)
        {
            Product p = null;

            try
            {
                // Loads by UID within the nest of the current user, so UserSession and its
                // UserNest must be set.
                p = new Product(this, UID, UserSession.UserNest.IDNest, true);
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                // není nalezen
            }
            return p;
        }

        internal void AddObjectToContainer(string key, string SubKey, Type DataType, object Data)
        {
            // The key, sub-key and data type together identify the entry, matching
            // GetObjectFromContainer and RemoveObjectFromContainer.
            Container.AddObject(key, SubKey, DataType, Data);
        }

        public void ResetContainerCounter()
        {
            // Both counters are zeroed together so the hit ratio starts fresh.
            ContainerGetCount = 0;
            ContainerHitCount = 0;
        }

        internal object GetObjectFromContainer(string key, string SubKey, Type DataType)
        {
            // Every request counts as a get, and only a non-null result counts as a hit. For
            // example, 10 requests of which 7 find an object leave 10 gets and 7 hits.
            ContainerGetCount += 1;
            object o = Container.GetObject(key, SubKey, DataType);
            if (o != null)
                ContainerHitCount += 1;
            return o;

        }

        internal void RemoveObjectFromContainer(string key, string SubKey, Type DataType)
        {
            Container.Remove(key, SubKey, DataType);
        }

        public void ClearContainer()
        {
            // Clearing the container also resets the counters, so statistics never span a cleared
            // container.
            Container.Clear();
            ResetContainerCounter();
        }

        /// <summary>
        /// Returns true only when a user session exists, the account loads by name, the password
        /// validates and the account is not disabled. A wrong password simply returns false.
        /// </summary>
        public bool IsValidAccount(string UserName, string Password)
        {
            bool result = false;

            if (UserSession != null)
            {

                try
                {
                    // zkus se načíst
                    Account ac = new Account(this, UserName);
                    if (ac != null)
                    {
                        // kontrolu
                        if (ac.ValidatePassword(Password))
                        {
                            result = !ac.Disabled;
                        }
                    }
                }
                catch (Exception)
                {
                    // Only an exception during loading or checking is logged, as an audit note
                    // with the user name. The method then returns false.
                    WriteMessage("Neplatný pokus o přihlášení uživatele " + UserName, (int)Misc.Logging.MessagePriority.Note, Misc.Logging.LogRequestType.Audit);
                }
            }


            return result;
        }

        /// <summary>
        /// Loads the account by its alternative user name (constructor flag true). RealUserName is
        /// set to the account's Username only when the password matches; otherwise it stays empty.
        /// </summary>
        public bool IsValidAltAccount(string AltUserName, string Password, out string RealUserName)
        {
            bool result = false;
            RealUserName = String.Empty;

            if (UserSession != null)
            {

                try
                {
                    // zkus se načíst
                    Account ac = new Account(this, AltUserName, true);
                    if (ac != null)
                    {
                        // kontrolu
                        if (ac.ValidatePassword(Password))
                        {
                            result = !ac.Disabled;
                            // The real name is returned even for a disabled account; only the
                            // result is false then.
                            RealUserName = ac.Username;
                        }
                    }
                }
                catch (Exception)
                {
                    WriteMessage("Neplatný pokus o přihlášení uživatele " + AltUserName, (int)Misc.Logging.MessagePriority.Note, Misc.Logging.LogRequestType.Audit);
                }
            }


            return result;
        }

        /// <summary>
        /// Same checks as IsValidAccount, plus the account's IDRole must equal the requested role.
        /// For example, a valid enabled account with IDRole 2 checked against a role whose value is
        /// 3 returns false.
        /// </summary>
        public bool IsValidAccount(string UserName, string Password, EnumRole role)
        {
            bool result = false;

            if (UserSession != null)
            {

                try
                {
                    // zkus se načíst
                    Account ac = new Account(this, UserName);
                    if (ac != null)
                    {
                        // kontrolu
                        if (ac.ValidatePassword(Password))
                            result = !ac.Disabled;
                        if (result)
                        {
                            result = ac.IDRole == (int)role;
                        }
                    }
                }
                catch (Exception)
                {
                    WriteMessage("Neplatný pokus o přihlášení uživatele " + UserName, (int)Misc.Logging.MessagePriority.Note, Misc.Logging.LogRequestType.Audit);
                }
            }


            return result;
        }

        public void WriteMessage(string Message, int Priority, Misc.Logging.LogRequestType RequestType)
        {
            // The message carries the account ID of UserSession, so a session must exist. It is
            // written to the FileVWeb log with the given priority and request type.
            Misc.Logging.MessageLogRequest LogAction = new Misc.Logging.MessageLogRequest(Priority, this.UserSession.IDAccount, Message);
            LogAction.LogFileID = Misc.Logging.LogFileIdentifier.FileVWeb;
            LogAction.RequestType = RequestType;
            LogModule.WriteMessage(LogAction);
        }

        /// <summary>
        /// Information message with the info priority.
        /// </summary>
        public void WriteMessage(string Message)
        {
            WriteMessage(Message, (int)Misc.Logging.MessagePriority.Info, Misc.Logging.LogRequestType.Information);
        }

        public void LogToDB(string Message, string Description)
        {
            // Like WriteMessage, but it also carries a description, always uses Info priority and
            // the Insert request type.
            Misc.Logging.MessageLogRequest LogAction = new Misc.Logging.MessageLogRequest((int)Misc.Logging.MessagePriority.Info, this.UserSession.IDAccount, Message, Description);
            LogAction.LogFileID = Misc.Logging.LogFileIdentifier.FileVWeb;
            LogAction.RequestType = Misc.Logging.LogRequestType.Insert;
            LogModule.WriteMessage(LogAction);
        }

        public void DebugToDB(string message, string description)
        {
            // Runs only when the log module's minimal message priority is at least 6. An empty or
            // null message is dropped, and any failure while writing is swallowed.
            if (LogModule.MinimalMessagePriority >= 6)
            {

                if (string.IsNullOrEmpty(message))
                    return;
                try
                {
                    // objekt logu a jeho atributy
                    Misc.Logging.MessageLogRequest LogAction = new Misc.Logging.MessageLogRequest(Misc.Logging.LogFileIdentifier.FileDebug, 6, message, description, DateTime.Now, Misc.Logging.LogRequestType.Insert);
                    LogModule.WriteMessage(LogAction);
                }
                catch
                {
                    // chyba pri ukladani logu
                }
            }
        }

        public void DebugToDB(string description)
        {
            if (LogModule.MinimalMessagePriority >= 6)
            {
                try
                {
                    // Frame 1 is the caller of this method, so the recorded method, file and
                    // source line are those of the code that called DebugToDB.
                    StackFrame sf = new StackFrame(1, true);

                    MethodBase mB = sf.GetMethod();
                    string MethodName = mB != null ? mB.Name : "";

                    // uzen se snazi ocaskovat jmena souboru jen na jmena bez adresaru
                    string FileName = sf.GetFileName();
                    // jmeno souboru bez cesty
                    if (FileName != null)
                        FileName = System.IO.Path.GetFileName(FileName);

                    // aktualni radek kodu
                    int LineNumber = sf.GetFileLineNumber();

                    // sestav retezec msg
                    string message = string.Format("{1} ({2}) - {0}", MethodName, Convert.ToString(FileName), Convert.ToString(LineNumber));

                    // vyvolej plnou verzi zapisu logu
                    DebugToDB(message, description);
                }
                catch
                {
                }
            }
        }

        public void DebugToDB()
        {
            // Logs only the caller's location, with an empty description. It goes through the
            // overload above, so the captured frame is this method's caller's caller.
            DebugToDB(string.Empty);
        }

        public PriceList CreateNewPriceList()
        {
            return new PriceList(this);
        }

        public PriceListCollection GetPriceLists()
        {
            // Also feeds the PriceList fast searcher.
            return new PriceListCollection(this, "PriceLists");
        }

        public PriceList GetPriceList(int PrimaryKey)
        {
            if (_ServerMode && !_ForExchange)
            {
                var fastSearcher = GetFastSearcher<PriceList>();
                return fastSearcher.FindByPrimaryKey(PrimaryKey);
            }

            return new PriceList(this, PrimaryKey);
        }

        public PriceList GetPriceListByExternalID(string PriceListID)
        {
            if (_ServerMode && !_ForExchange)
            {
                var fastSearcher = GetFastSearcher<PriceList>();
                return fastSearcher.FindByExternalID(PriceListID);
            }

            try
            {
                // Loads within the current user's nest; a missing price list gives null, other
                // errors propagate.
                return new PriceList(this, PriceListID, UserSession.UserNest.IDNest, true);
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                return null;
            }
        }

        public Supplier CreateSupplier()
        {
            return new Supplier(this);
        }

        public Supplier GetSupplier(int PrimaryKey)
        {
            return new Supplier(this, PrimaryKey);
        }

        public SupplierCollection GetSuppliers()
        {
            return new SupplierCollection(this, "Suppliers");
        }

        public Manufacturer CreateManufacturer()
        {
            return new Manufacturer(this);
        }

        /// <summary>
        /// In server mode outside exchange, the memoized manufacturers collection is searched
        /// first, with CanUseManufacturerCache set before the search. When that path finds nothing,
        /// or is not taken, the manufacturer is loaded directly.
        /// </summary>
        public Manufacturer GetManufacturer(int PrimaryKey)
        {
            Manufacturer m = null;

            ManufacturerCollection fastSearcher;
            if (_ServerMode && !_ForExchange)
            {
                fastSearcher = GetManufacturers();
                CanUseManufacturerCache = true;
                m = (Manufacturer)fastSearcher.FindByPrimaryKey(PrimaryKey);
            }

            if (m == null)
                m = new Manufacturer(this, PrimaryKey);
            return m;
        }

        public Manufacturer GetManufacturer(string manufacturerUniqueID)
        {
            Manufacturer m;
            try
            {
                // A missing external ID gives null.
                m = new Manufacturer(this, manufacturerUniqueID, 1, true);

            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                m = null;
            }
            return m;

        }

        /// <summary>
        /// The collection is built once and kept in _manufacturers until ClearManufacturerCache
        /// drops it. GetManufacturer(int) searches this same instance.
        /// </summary>
        public ManufacturerCollection GetManufacturers()
        {
            ManufacturerCollection manufacturers = null;
            if (_manufacturers == null)
            {
                manufacturers = new ManufacturerCollection(this, "Manufacturers");
                _manufacturers = manufacturers;
            }
            else
                manufacturers = _manufacturers;

            return manufacturers;
        }

        public void ClearManufacturerCache()
        {
            _manufacturers = null;
        }

        public VATRate CreateVatRate()
        {
            return new VATRate(this);
        }


        public VATRate GetVatRate(int PrimaryKey)
        {
            return new VATRate(this, PrimaryKey);
        }

        public VATRate GetVatRate(string UniqueID)
        {
            try
            {
                // Loads within the current user's nest; a missing VAT rate gives null.
                return new VATRate(this, UniqueID, this.UserSession.UserNest.IDNest, true);
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                return null;
            }
        }

        public VATRateCollection GetVatRates()
        {
            return new VATRateCollection(this, "VatRates");
        }

        public AccountGroup CreateAccountGroup(AccountGroup.EnumAccountGroupType AccountGroupType)
        {
            // The group type is stored as a short on the new object.
            return new AccountGroup(this) { Type = (short)AccountGroupType };
        }

        public AccountGroup GetAccountGroup(int PrimaryKey)
        {
            return new AccountGroup(this, PrimaryKey);
        }
        public AccountGroup GetAccountGroup(string externalid)
        {

            AccountGroup ag = null;
            try
            {
                // Any exception during loading, not only not-exists, results in null.
                ag = new AccountGroup(this, externalid, 2, true);
            }
            catch (Exception)
            {
                return null;
            }

            return ag;
        }

        public AccountGroupCollection GetAccountGroups()
        {
            return new AccountGroupCollection(this, "GetAccountGroups");
        }

        public AccountGroupCollection GetAccountGroups (AccountGroup.EnumAccountGroupType GroupType)
        {
            AccountGroupCollection agc = new AccountGroupCollection(this, "GetAccountGroups");
            // Limits the collection to groups whose AccountGroupType constraint equals the
            // requested type.
            DynSql.WhereFilterValue wfv = agc.DynamicSql.FilterRoot
               .AddFilterValue(Config.GetConstraint("AccountGroupType"));
            wfv.Value = (short)GroupType;

            wfv.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
            return agc;
        }

        public Discount CreateDiscount()
        {
            return new Discount(this);
        }

        public SelectedProduct GetSelectedProduct(int IDProduct)
        {
            return new SelectedProduct(this, IDProduct);
        }

        public SelectedProduct GetSelectedProduct(Product product)
        {
            return new SelectedProduct(this, product);
        }

        /// <summary>
        /// A root level may be created only while none exists, that is while reading it fails with
        /// EdbItmNotExists. Otherwise EdbExists is thrown. GetLevelRoot caches the level it returns,
        /// so ReleaseLevelRoot must be called before this for a fresh check.
        /// </summary>
        public Level CreateRootLevel()
        {
            Level l = null;

            // Only EdbItmNotExists is absorbed; any other error from loading the root propagates
            // to the caller.
            try { l = GetLevelRoot(); }
            catch (Misc.Exceptions.EdbItmNotExists) { }
            if (l == null)
            {
                l = new Level(this, (short)4);
                return l;
            }
            else
                throw new Misc.Exceptions.EdbExists();
        }

        public CountryVATRate GetEmptyCountryVatRate(Country inCountry)
        {
            return new CountryVATRate(this, inCountry);
        }

        // Log duration methods
        internal bool LogDurationEnabled()
        {
            // Without a log module there is nothing to time, so duration logging is off.
            if (LogModule == null)
                return false;

            return LogModule.CanLogActions(7, false);
        }
        /// <summary>
        /// Starts an action log of type 7 for the named function and returns its identifier through
        /// mGuid. The caller passes the same Guid to the single-argument overload to finish it. The
        /// request includes the session's account ID, so UserSession must be set.
        /// </summary>
        internal void LogFunctionDuration(string Name, string Description, ref Guid mGuid)
        {
            Misc.Logging.ActionLogRequest ac = new Misc.Logging.ActionLogRequest(7 // Actionduration
               , "Function: " + Name);
            ac.Description = Description;
            ac.LogFileID = Misc.Logging.LogFileIdentifier.FileVWeb;
            ac.RequestType = Misc.Logging.LogRequestType.Insert;
            ac.UserID = this.UserSession.IDAccount;

            // Start the action log
            mGuid = LogModule.StartAction(ac);
        }
        internal void LogFunctionDuration(System.Guid mGuid)
        {
            // Finish the action log
            if (LogDurationEnabled())
                LogModule.FinishAction(mGuid);
        }

        public Address CreateAddress()
        {
            Address a = new Address(this);
            // The address is prefilled before the caller sees it.
            a.PrefillValues();
            return a;
        }
        public OrderCollection GetOrders()
        {
            return new OrderCollection(this, "Orders");
        }

        public OrderCollection GetOrders(int FromNumber)
        {
            OrderCollection oc = new OrderCollection(this, "Orders");
            var cons = this.Config.GetConstraint("IDOrder");
            var wfv = oc.DynamicSql.FilterRoot.AddFilterValue(cons);
            // HIGHER keeps only orders whose IDOrder is strictly greater than FromNumber, so
            // passing 100 starts at the first ID above 100.
            wfv.CompareOperator = DynSql.EnumCompareOperator.HIGHER;
            wfv.Value = FromNumber;
            return oc;
        }

        public Order GetOrder(int IDOrder)
        {
            return new Order(this, IDOrder);
        }

        public Order CreateNewOrder()
        {
            return new Order(this);
        }

        public Product CreateNewProduct()
        {
            return new Product(this);
        }
        internal int FirstDefaultLanguageID
        {
            get
            {
                return _FirstDefaultLanguageID;
            }
        }

        public Language GetDefaultLanguage()
        {
            // Resolved once per core. The first language whose IsDefault constraint equals 1 is
            // taken, else the language with code "CS".
            if (_DefaultLanguage == null)
            {
                LanguageCollection lc = new LanguageCollection(this, "DefaultLangs");
                var cons = Config.GetConstraint("IsDefault");
                DynSql.WhereFilterValue wfv = lc.DynamicSql.FilterRoot
                   .AddFilterValue(cons);
                wfv.Value = 1;
                wfv.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                if (lc.Count > 0)
                    _DefaultLanguage = lc[0];
                else
                    _DefaultLanguage = this.GetLanguage("CS");
                // _FirstDefaultLanguageID starts at -1 and is set by whichever of this method or
                // GetDefaultLanguageID resolves a language first. Later disagreements are only
                // logged, and only when DebugLangAttrsEnabled.
                if (_FirstDefaultLanguageID == -1)
                {
                    _FirstDefaultLanguageID = _DefaultLanguage.IDLanguage;
                    if (this.DebugLangAttrsEnabled)
                    {
                        WriteMessage("FirstDefaultLanguageID loaded: " + _FirstDefaultLanguageID.ToString(), (int)Misc.Logging.MessagePriority.Info, Misc.Logging.LogRequestType.Insert);
                    }
                }
                else if (_FirstDefaultLanguageID != _DefaultLanguage.IDLanguage && DebugLangAttrsEnabled)
                {
                    WriteMessage("WARNING GetDefaultLanguage: " + _DefaultLanguage.IDLanguage.ToString() + " differs from FirstDefaultLanguageID: " + _FirstDefaultLanguageID.ToString(), (int)Misc.Logging.MessagePriority.Info, Misc.Logging.LogRequestType.Audit);
                }
            }
            return _DefaultLanguage;
        }

        public int DefaultLangIDForCacheDisabled
        {
            get { return _DefaultLangIDForCacheDisabled; }
            set { _DefaultLangIDForCacheDisabled = value; }
        }

        /// <summary>
        /// Returns an ID without throwing for a missing default: the Language table default, else
        /// the active profile's default, else 1. With the cache disabled the result is memoized in
        /// _DefaultLangIDForCacheDisabled. With it enabled the cache entry "DefaultLanguageID" is
        /// tried before the database.
        /// </summary>
        public int GetDefaultLanguageID()
        {
            object langid = null;
            if (!Cache.Enabled)
            {
                // Any positive value, whether resolved earlier or assigned through
                // DefaultLangIDForCacheDisabled, short-circuits the lookups.
                if (_DefaultLangIDForCacheDisabled > 0)
                    return _DefaultLangIDForCacheDisabled;

                // The helpers return null when no row is found. The is-int check also rejects any
                // non-int value, which then falls through to the profile lookup.
                langid = GetDefaultLangFromDB(langid);
                if (langid != null && langid is int)
                    _DefaultLangIDForCacheDisabled = (int)langid;
                else
                {
                    langid = GetDefaultLangForProfileFromDB(langid);
                    if (langid != null && langid is int)
                        _DefaultLangIDForCacheDisabled = (int)langid;
                    else
                        _DefaultLangIDForCacheDisabled = 1;
                }
                return _DefaultLangIDForCacheDisabled;
            }

            // -1 marks that nothing was found. Only a real ID found on one of the return paths
            // reaches the bookkeeping in the finally block.
            int retValue = -1;
            try
            {
                langid = Cache.Get("DefaultLanguageID", "DefaultLanguageID", 0, 0, 0, 0, 0);
                if (langid == null)
                {
                    langid = GetDefaultLangFromDB(langid);
                }
                if (langid != null && langid is int)
                {
                    retValue = (int)langid;
                    return (int)langid;
                }
                // neni preddefinovan, tak vratit prvni jazyk z profilu ?
                langid = GetDefaultLangForProfileFromDB(langid);

                if (langid != null && langid is int)
                {
                    retValue = (int)langid;
                    return (int)langid;
                }
            }
            finally
            {
                // The finally block runs on both return paths, so the first resolved ID is
                // recorded even though the method has already chosen its result. For example, with
                // an empty cache and a database default of 3, 3 is recorded as the first default
                // ID if none was recorded yet, then 3 is returned.
                if (retValue != -1)
                {
                    if (_FirstDefaultLanguageID == -1)
                    {
                        _FirstDefaultLanguageID = retValue;
                        if (this.DebugLangAttrsEnabled)
                        {
                            WriteMessage("FirstDefaultLanguageID loaded: " + _FirstDefaultLanguageID.ToString() + " in GetDefaultLangID()", (int)Misc.Logging.MessagePriority.Info, Misc.Logging.LogRequestType.Insert);
                        }
                    }
                    else if (_FirstDefaultLanguageID != retValue && DebugLangAttrsEnabled)
                    {
                        WriteMessage("WARNING GetDefaultLanguageID(): " + retValue.ToString() + " differs from FirstDefaultLanguageID: " + _FirstDefaultLanguageID.ToString(), (int)Misc.Logging.MessagePriority.Info, Misc.Logging.LogRequestType.Audit);
                    }
                }
            }
            if (this.DebugLangAttrsEnabled)
            {
                WriteMessage("WARNING GetDefaultLanguageID returns hard 1, FirstDefaultLanguageID: " + _FirstDefaultLanguageID.ToString(), (int)Misc.Logging.MessagePriority.Info, Misc.Logging.LogRequestType.Audit);
            }
            // Reached only when neither the cache, the Language table nor the active profile
            // yields an int.
            return 1;

        }

        private object GetDefaultLangForProfileFromDB(object langid)
        {
            // Without an active profile nothing is queried and the incoming value is returned
            // unchanged.
            if (_ActiveProfile != null)
            {
                // The profile's primary key is formatted into the SQL text and matched against
                // profile languages flagged as default.
                string st = string.Format("SELECT intIDLanguage FROM [LAY_ProfileLanguage] WHERE intIDprofile={0} and isNull(bitIsDefault,0)=1", _ActiveProfile.PrimaryKey);
                langid = DBEngineMod.ExecuteScalar("GetDefaultLangForProfileFromDB", System.Data.CommandType.Text, st);
                // A non-null result is cached under the same key as the global default for one
                // day, so later cached reads return this profile default.
                if (langid != null)
                    Cache.Add("DefaultLanguageID", "DefaultLanguageID", langid, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
            }

            return langid;
        }

        private object GetDefaultLangFromDB(object langid)
        {
            // nacist prvni dostupny jazyk v db

            string st = "SELECT intIDLanguage FROM [Language] WHERE isNull(bitIsDefault,0)=1";
            // A non-null result is cached for one day under "DefaultLanguageID", which
            // GetDefaultLanguageID reads first when the cache is enabled.
            langid = DBEngineMod.ExecuteScalar("GetDefaultLangFromDB", System.Data.CommandType.Text, st);
            if (langid != null)
                Cache.Add("DefaultLanguageID", "DefaultLanguageID", langid, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));

            return langid;
        }

        public PropertyCollection GetProperties(bool WithLangAttrs)
        {
            PropertyCollection pc = new PropertyCollection(this, "Properties");
            // With WithLangAttrs the collection's DynamicSql is set to load current-language
            // attributes; otherwise the flag is left as the collection sets it.
            if (WithLangAttrs)
                pc.DynamicSql.ForCurrentLang = true;
            return pc;
        }

        public Property CreateProperty()
        {
            return new Property(this);
        }

        public Property GetProperty(int IDProperty)
        {
            // Fast path for server mode outside exchange, backed by the collection from
            // GetProperties(false); otherwise the property is loaded directly and errors
            // propagate.
            if (_ServerMode && !_ForExchange)
            {
                var fastSearcher = GetFastSearcher<Property>();
                return fastSearcher.FindByPrimaryKey(IDProperty);
            }

            return new Property(this, IDProperty);
        }
    } // class BusinessCore
} // namespace Quaretix.InShop.BusinessLayer
