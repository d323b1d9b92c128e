/*
 * Fetches per-domain shop settings and domain redirection settings from a remote web service and
 * hands them to subscribers through two completion events. GetAsyncSettingDomain first calls Init,
 * which loads the lookup collections (countries, languages, currencies, delivery and payment
 * methods) and the exchange credentials. GetAsyncDomainRedirection sends the credentials without
 * loading them, so it relies on an earlier GetAsyncSettingDomain call on the same instance. Each
 * completion handler checks the login flag in the reply, sets Error and isConnectOK, converts the
 * returned array into a list and raises its event. Settings replies go through
 * GetPartitionSettingDomain, which splits each domain's condition string into codes, and
 * GetTranslateToName, which resolves those codes to display names using the collections loaded by
 * Init.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect;
using Quaretix.InShop.Designer.Modules.LayoutModule.Profile.Aliases;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile 
{
    class ListSettingDomain
    {
        /// <summary>
        /// Backing delegate for OnGetSettingCompleted; service_GetSettingCompleted does nothing at
        /// all while it is null.
        /// </summary>
        private EventHandler<SettingDomainEventArgs> getSettingCompleted;
        public event EventHandler<SettingDomainEventArgs> OnGetSettingCompleted {
            // Lock-free subscribe: reads the current delegate, builds the combined one and stores
            // it only if the field still holds what was read; if another thread changed it
            // meanwhile, CompareExchange returns that newer value and the loop retries from it.
            add {
                EventHandler<SettingDomainEventArgs> expected;
                EventHandler<SettingDomainEventArgs> getSettingCompleted = this.getSettingCompleted;
                do {
                    expected = getSettingCompleted;
                    EventHandler<SettingDomainEventArgs> updated = (EventHandler<SettingDomainEventArgs>)Delegate.Combine(expected, value);
                    getSettingCompleted = Interlocked.CompareExchange<EventHandler<SettingDomainEventArgs>>(ref this.getSettingCompleted, updated, expected);
                }
                while (getSettingCompleted != expected);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the list unchanged.
            remove {
                EventHandler<SettingDomainEventArgs> expected;
                EventHandler<SettingDomainEventArgs> getSettingCompleted = this.getSettingCompleted;
                do {
                    expected = getSettingCompleted;
                    EventHandler<SettingDomainEventArgs> updated = (EventHandler<SettingDomainEventArgs>)Delegate.Remove(expected, value);
                    getSettingCompleted = Interlocked.CompareExchange<EventHandler<SettingDomainEventArgs>>(ref this.getSettingCompleted, updated, expected);
                }
                while (getSettingCompleted != expected);
            }
        }

        /// <summary>
        /// Backing delegate for OnGetRedirectionSettingCompleted, updated by the same
        /// compare-and-swap loops as the event above.
        /// </summary>
        private EventHandler<AliasRedirectionEventArgs> getRedirectionSettingCompleted;
        public event EventHandler<AliasRedirectionEventArgs> OnGetRedirectionSettingCompleted
        {
            add
            {
                EventHandler<AliasRedirectionEventArgs> expected;
                EventHandler<AliasRedirectionEventArgs> getRedirectionSettingCompleted = this.getRedirectionSettingCompleted;
                do
                {
                    expected = getRedirectionSettingCompleted;
                    EventHandler<AliasRedirectionEventArgs> updated = (EventHandler<AliasRedirectionEventArgs>)Delegate.Combine(expected, value);
                    getRedirectionSettingCompleted = Interlocked.CompareExchange<EventHandler<AliasRedirectionEventArgs>>(ref this.getRedirectionSettingCompleted, updated, expected);
                }
                while (getRedirectionSettingCompleted != expected);
            }
            remove
            {
                EventHandler<AliasRedirectionEventArgs> expected;
                EventHandler<AliasRedirectionEventArgs> getRedirectionSettingCompleted = this.getRedirectionSettingCompleted;
                do
                {
                    expected = getRedirectionSettingCompleted;
                    EventHandler<AliasRedirectionEventArgs> updated = (EventHandler<AliasRedirectionEventArgs>)Delegate.Remove(expected, value);
                    getRedirectionSettingCompleted = Interlocked.CompareExchange<EventHandler<AliasRedirectionEventArgs>>(ref this.getRedirectionSettingCompleted, updated, expected);
                }
                while (getRedirectionSettingCompleted != expected);
            }
        }

        /// <summary>
        /// Lookup collections filled by Init and read by GetTranslateToName; they are null until
        /// Init runs.
        /// </summary>
        private Quaretix.InShop.BusinessLayer.CountryCollection countries = null;
        private Quaretix.InShop.BusinessLayer.LanguageCollection langs = null;
        private Quaretix.InShop.BusinessLayer.CurrencyCollection currencies = null;
        private Quaretix.InShop.BusinessLayer.DeliveryMethodCollection deliveries = null;
        private Quaretix.InShop.BusinessLayer.PaymentMethodCollection payments = null;
        private Quaretix.InShop.BusinessLayer.Level rootLevel = null;
        /// <summary>
        /// Credentials sent with both service calls; they stay empty until Init copies them from
        /// ShopInfo.
        /// </summary>
        private string ExchangeUser = string.Empty;
        private string ExchangePassword = string.Empty;

        /// <summary>
        /// Last failure: a service error, an exception thrown while starting the call, or an
        /// exception built for a rejected login.
        /// </summary>
        public System.Exception Error { get; private set; }

        /// <summary>
        /// Set to true when a request starts and cleared by any failure path; read together with
        /// Error.
        /// </summary>
        public bool isConnectOK = true;

        /// <summary>
        /// Init tables countries, langs, currencies,deliveries,payments,rootLevel
        /// </summary>
        private void Init() {
            // Runs on every GetAsyncSettingDomain call, replacing the collections and credentials
            // each time.
            countries = InstanceInfo.Infrastructure.BusinessCore.GetCountries();
            langs = InstanceInfo.Infrastructure.BusinessCore.GetLanguages();
            currencies = InstanceInfo.Infrastructure.BusinessCore.GetCurrencies();
            deliveries = InstanceInfo.Infrastructure.BusinessCore.GetDeliveryMethods(false);
            payments = InstanceInfo.Infrastructure.BusinessCore.GetPayments(false);
            rootLevel = InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot();

            ExchangeUser = InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
            ExchangePassword = InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;
        }

        /// <summary>
        /// Get nSales settings domain
        /// </summary>
        /// <param name="urlWebService">web service url</param>
        public void GetAsyncSettingDomain(string urlWebService)
        {
            // Init must come first: the credentials passed below and the collections later used by
            // GetTranslateToName come from it.
            Init();
            // Clears the previous outcome before starting; the completion handler sets both again.
            Error = null;
            isConnectOK = true;
            // A new proxy is created per call, and only this call's completion is subscribed to
            // it.
            Service service = new Service();
            service.Url = urlWebService;
            // Timeout in milliseconds, i.e. 15 seconds.
            service.Timeout = 15000;
            try
            {
                service.GetSettingDomainCompleted += new GetSettingDomainCompletedEventHandler(service_GetSettingCompleted);
                // Starts the call and returns at once; the reply arrives in
                // service_GetSettingCompleted. The third argument is passed as an empty string.
                service.GetSettingDomainAsync(ExchangeUser, ExchangePassword, "");
            }
            catch (Exception ex) {
                // Only failures while starting the call land here; failures of the call itself
                // arrive through e.Error in the handler.
                isConnectOK = false;
                Error = ex;
            }
        }

        /// <summary>
        /// Get nSales settings domain redirection
        /// </summary>
        /// <param name="urlWebService">web service url</param>
        public void GetAsyncDomainRedirection(string urlWebService)
        {
            // Init is not called here, so the credentials are whatever an earlier
            // GetAsyncSettingDomain loaded, or empty on a fresh instance.
            Error = null;
            isConnectOK = true;
            Service service = new Service();
            service.Url = urlWebService;
            service.Timeout = 15000;
            try
            {
                service.GetDomainRedirectionCompleted += new GetDomainRedirectionCompletedEventHandler(service_GetDomainRedirectionCompleted);
                service.GetDomainRedirectionAsync(ExchangeUser, ExchangePassword, "");
            }
            catch (Exception ex)
            {
                isConnectOK = false;
                Error = ex;
            }
        }

        /// <summary>
        /// Outcomes: a reply that was read, logged in and error-free gives Result true and the
        /// translated List; a reply that was read but not logged in puts a wrong-login exception in
        /// Error; an unreadable reply sets Error from e.Error and leaves eventArg untouched. The
        /// event is raised in all three cases.
        /// </summary>
        private void service_GetSettingCompleted(object sender, GetSettingDomainCompletedEventArgs e)
        {
            if (getSettingCompleted != null)
            {
                SettingDomainEventArgs eventArg = new SettingDomainEventArgs();
                bool isAccessDomainOk = false;
                bool isLoggedIn = false;
                // Reading e.Result throws when the call failed or was cancelled, so
                // isAccessDomainOk becomes true only when a reply actually came back.
                try
                {
                    if (e.Result.IsLoggedIn == true) isLoggedIn = true;
                    else isLoggedIn = false;
                    isAccessDomainOk = true;
                }
                catch
                {
                    this.Error = e.Error;
                    isConnectOK = false;
                }

                if (isLoggedIn && isAccessDomainOk)
                {
                    try
                    {
                        if ((e.Error == null) && (!e.Cancelled)) eventArg.Result = true;
                        if (e.Error != null)
                        {
                            Error = e.Error;
                            isConnectOK = false;
                        }
                        else
                        {
                            isConnectOK = true;
                            Error = null;
                            // A null array makes translateToList throw; the catch below then
                            // reports Result false with that exception.
                            Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.SettingDomains[] resSettingDomain = e.Result.ListSettingDomain;
                            eventArg.List = translateToList(resSettingDomain);
                        }
                    }
                    catch (Exception ex) {
                        eventArg.Result = false;
                        this.isConnectOK = false;
                        this.Error = ex;
                    }
                }
                else {
                    // Only a reply that arrived with IsLoggedIn false gets the wrong-login
                    // message; when the reply could not be read, Error keeps e.Error from the
                    // first catch.
                    if (isAccessDomainOk) {
                        Exception ex = new Exception("Špatné přihlašovací údaje pro " + this.ExchangeUser);
                        eventArg.Result = false;
                        this.isConnectOK = false;
                        this.Error = ex;
                    }
                }
                // Raised on every path, so subscribers must check Result, List and Error
                // themselves rather than assume success.
                getSettingCompleted(this, eventArg);
            }
        }

        /// <summary>
        /// Same flow as service_GetSettingCompleted, but for redirection settings. One difference:
        /// a reply with IsLoggedIn false and a non-null e.Error reports e.Error instead of the
        /// wrong-login message and leaves eventArg.Result unset.
        /// </summary>
        private void service_GetDomainRedirectionCompleted(object sender, GetDomainRedirectionCompletedEventArgs e)
        {
            if (getRedirectionSettingCompleted != null)
            {
                AliasRedirectionEventArgs eventArg = new AliasRedirectionEventArgs();
                bool isAccessDomainOk = false;
                bool isLoggedIn = false;
                try
                {
                    if (e.Result.IsLoggedIn == true) isLoggedIn = true;
                    isAccessDomainOk = true;
                }
                catch
                {
                    this.Error = e.Error;
                    this.isConnectOK = false;
                }

                if (isLoggedIn && isAccessDomainOk)
                {
                    try
                    {
                        if ((e.Error == null) && (!e.Cancelled)) eventArg.Result = true;
                        if (e.Error != null)
                        {
                            Error = e.Error;
                            isConnectOK = false;
                        }
                        else
                        {
                            isConnectOK = true;
                            Error = null;
                            // A null array makes the foreach in translateToList throw, which lands
                            // in the catch below.
                            var resRedirectionList = e.Result.ListDomainRedirection;
                            eventArg.List = translateToList(resRedirectionList);
                        }
                    }
                    catch (Exception ex) {
                        eventArg.Result = false;
                        this.isConnectOK = false;
                        this.Error = ex;
                    }
                }
                else
                {
                    if (isAccessDomainOk)
                    {
                        if (e.Error != null)
                        {
                            this.Error = e.Error;
                            this.isConnectOK = false;
                        }
                        else
                        {
                            Exception ex = new Exception("Špatné přihlašovací údaje pro " + this.ExchangeUser);
                            eventArg.Result = false;
                            this.isConnectOK = false;
                            this.Error = ex;
                        }
                    }
                }

                // Raised on every path while a handler is subscribed, as in the settings handler.
                getRedirectionSettingCompleted(this, eventArg);
            }
        }

        /// <summary>
        /// Translate list of web service domain setting -> List of setting domain
        /// </summary>
        /// <param name="resSettingDomain">list web service domain setting</param>
        /// <returns>list setting domain</returns>
        private List<SettingDomain> translateToList(Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.SettingDomains[] resSettingDomain) {
            // Each service item becomes one SettingDomain, in the same order: its condition string
            // is split into codes, and the codes are resolved to names. Copying a null array into
            // the list throws ArgumentNullException.
            List<SettingDomain> listSettingDomain = new List<SettingDomain>();
            List<Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.SettingDomains> tempSettingDomain = new List<Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.SettingDomains>(resSettingDomain);
            
            foreach (Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.SettingDomains item in tempSettingDomain)
            {
                SettingDomainTextCode codes = GetPartitionSettingDomain(item.Domain, item.StrStartConditions);
                SettingDomain domain = GetTranslateToName(codes);
                listSettingDomain.Add(domain);
            }
            return listSettingDomain;
        }

        /// <summary>
        /// Translate list of web service redirection setting -> List of setting redirection
        /// </summary>
        /// <param name="resRedirectionList">list web service redirection setting</param>
        /// <returns>list setting redirection</returns>
        private List<AliasRedirectionSetting> translateToList(Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.DomainRedirectionSetting[] resRedirectionList)
        {
            // One AliasRedirectionSetting per service item, in order; the conversion itself
            // happens in its constructor.
            var listAliashRedirectionSetting = new List<AliasRedirectionSetting>();
            foreach (var redirectionSetting in resRedirectionList)
            {
                var aliasRedirectionSetting = new AliasRedirectionSetting(redirectionSetting);
                listAliashRedirectionSetting.Add(aliasRedirectionSetting);
            }
            return listAliashRedirectionSetting;
        }

        /// <summary>
        /// Raw codes parsed from one domain's condition string, before any lookup; every field
        /// except Domain and Others is an empty string when its key is absent.
        /// </summary>
        private class SettingDomainTextCode {
            public string Domain { get; set; }
            public string Country { get; set; }
            public string TargetCountry { get; set; }
            public string Language { get; set; }
            public string Currency { get; set; }
            public string Category { get; set; }
            public string Skin { get; set; }
            public string DefaultDelivery { get; set; }
            public string DefaultPayment { get; set; }
            public Dictionary<string, string> Others { get; set; }
        }

        /// <summary>
        /// Example: a condition string whose parts split into LangTextID/CZ and Foo/1 yields
        /// Language "CZ" and Others {"foo": "1"}; keys are lowercased and values kept as given. A
        /// null string gives all fields empty. A repeated known key overwrites the earlier value,
        /// but a repeated unknown key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private SettingDomainTextCode GetPartitionSettingDomain(string domain, string StrStartConditions)
        {
            string c_Skin = "";
            string c_Language = "";
            string c_Currency = "";
            string c_Country = "";
            string c_TargetCountry = "";
            string c_Category = "";
            string defaultDelivery = string.Empty;
            string defaultPayment = string.Empty;
            string strStartConditions = StrStartConditions;
            Dictionary<string, string> others = new Dictionary<string, string>();
            
            if (strStartConditions == null) strStartConditions = string.Empty;
            // RemoveEmptyEntries skips empty parts, such as those produced by "&&" or a trailing
            // "&".
            string[] param = strStartConditions.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string cond in param)
            {
                // Requires SplitNameValue to return at least two elements, since index 1 is read
                // directly.
                string[] splitted = Quaretix.InShop.Misc.General.StaticFunctions.SplitNameValue(cond);
                string key = splitted[0].ToLower();
                string value = splitted[1];
                switch (key)
                {
                    case "langtextid":
                        c_Language = value;
                        break;
                    case "currency":
                        c_Currency = value;
                        break;
                    case "country":
                        c_Country = value;
                        break;
                    case "targetcountry":
                        c_TargetCountry = value;
                        break;
                    case "leveltextid":
                        c_Category = value;
                        break;
                    case "skinuid":
                        c_Skin = value;
                        break;
                    case "defaultdelivery":
                        defaultDelivery = value;
                        break;
                    case "defaultpayment":
                        defaultPayment = value;
                        break;
                    default:
                        others.Add(key, value);
                        break;
                }
            }
            return new SettingDomainTextCode
            {
                Domain = domain,
                Country = c_Country,
                TargetCountry = c_TargetCountry,
                Language = c_Language,
                Currency = c_Currency,
                Category = c_Category,
                Skin = c_Skin,
                DefaultDelivery = defaultDelivery,
                DefaultPayment = defaultPayment,
                Others = others
            };
        }
       
        /// <summary>
        /// Get all setting relation to domain
        /// </summary>
        /// <param name="codes">text codes of the domain setting</param>
        private SettingDomain GetTranslateToName(SettingDomainTextCode codes)
        {
            //country
            string countryName = "";
            // Needs the collections loaded by Init. A code with no match leaves its name empty
            // while the code itself is still copied to the result, so a domain with an unknown
            // country shows the code but no name.
            Quaretix.InShop.BusinessLayer.Country country = this.countries[codes.Country];
            if (country!=null) countryName = country.Name;

            //target country
            string targetCountryName = string.Empty;
            country = this.countries[codes.TargetCountry];
            if (country != null) targetCountryName = country.Name;
            
            //language
            string langName = "";
            // Languages, currencies, deliveries and payments are looked up by unique ID and cast
            // with as, so a match of another type counts as not found.
            Quaretix.InShop.BusinessLayer.Language language = this.langs.FindByUniqueID(codes.Language) as Quaretix.InShop.BusinessLayer.Language;
            if (language != null) langName = language.Name;
            
            //currency
            string currName = "";
            Quaretix.InShop.BusinessLayer.Currency currency = this.currencies.FindByUniqueID(codes.Currency) as Quaretix.InShop.BusinessLayer.Currency;
            if (currency != null) currName = currency.Name;

            //category
            string catName = "";
            Quaretix.InShop.BusinessLayer.Level category = null;
            // The category is fetched from the business core by external ID, and only when a code
            // was given, rather than from the collections loaded by Init.
            if (!string.IsNullOrEmpty(codes.Category))
            {
                category = InstanceInfo.Infrastructure.BusinessCore.GetLevelByExternalID(codes.Category);
                if (category != null) catName = category.Name;
            }
            
            //skin
            Quaretix.InShop.LayoutModule.SkinCollection skins = new Quaretix.InShop.LayoutModule.SkinCollection(InstanceInfo.Infrastructure.BusinessCore, "skiny");
            // The SkinCollection built just above is created once per translated domain. SkinUID
            // and SkinName are set only when the skin is found; otherwise they keep
            // SettingDomain's defaults.
            Quaretix.InShop.LayoutModule.Skin skin = skins.FindByUniqueID(codes.Skin) as Quaretix.InShop.LayoutModule.Skin;
         
            SettingDomain resdomain = new SettingDomain();
            resdomain.Domain = codes.Domain;
            if (skin != null) 
            {
                resdomain.SkinUID = codes.Skin;
                resdomain.SkinName = skin.Name;
            }

            resdomain.CountryName = countryName ;
            resdomain.CountryCode = codes.Country ;
            resdomain.TargetCountryName = targetCountryName;
            resdomain.TargetCountryCode = codes.TargetCountry;
            resdomain.LanguageName = langName;
            resdomain.LanguageCode = codes.Language ;
            resdomain.CurrencyName = currName;
            resdomain.CurrencyCode = codes.Currency;
            resdomain.CategoryName = catName;
            resdomain.CategoryCode = codes.Category;
            
            resdomain.DefaultDeliveryUID = codes.DefaultDelivery;
            // DefaultDeliveryUID is always copied. The name is set only for a non-empty code, to
            // empty when no method matches, and otherwise left at the SettingDomain default.
            if (!string.IsNullOrEmpty(codes.DefaultDelivery))
            {
                Quaretix.InShop.BusinessLayer.DeliveryMethod delivery = this.deliveries.FindByUniqueID(codes.DefaultDelivery) as Quaretix.InShop.BusinessLayer.DeliveryMethod;
                if (delivery != null) resdomain.DefaultDeliveryName = delivery.Name;
                else resdomain.DefaultDeliveryName = string.Empty;
            }

            resdomain.DefaultPaymentUID = codes.DefaultPayment;
            if (!string.IsNullOrEmpty(codes.DefaultPayment))
            {
                Quaretix.InShop.BusinessLayer.PaymentMethod payment = this.payments.FindByUniqueID(codes.DefaultPayment) as Quaretix.InShop.BusinessLayer.PaymentMethod;
                if (payment != null) resdomain.DefaultPaymentName = payment.Name;
                else resdomain.DefaultPaymentName = string.Empty;
            }

            // The Others dictionary is handed over by reference, not copied.
            resdomain.Others = codes.Others;
            return resdomain;
        }
    }
}
