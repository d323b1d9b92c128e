using System;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Timers;
using System.Web.Configuration;

using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;


using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Modules;


using System.Web.SessionState;



namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// Manažér nad základnými objektami Shop-u. Zabezpečuje prístup k objektom ako sú: BusinessCore, DBEngine, 
    /// GlobalEngine, Template ....
    /// </summary>
    public partial class ShopManager : IDisposable, IBaseShopManager
    {
        private bool _absoluteUrlsRequired;
        /// <summary>
        /// Ak má nastavenú hodnotu na true, znamená to že predgenerovaný odkaz budú absolutné a nie relatívne
        /// </summary>
        public bool AbsoluteUrlsRequired
        {
            get
            {
                return _absoluteUrlsRequired;
            }
            set
            {
                _absoluteUrlsRequired = value;
            }
        }        

        #region Basic query

        #region Vars and Props

        #region querystrings

        /// <summary>
        /// querystring obsahujúca informácie o zobrazovaní produktov (orderby, orderbydirection)
        /// </summary>
        public Hashtable OrderingTypeQueryString
        {
            get { return _OrderingTypeQueryString; }
            set { _OrderingTypeQueryString = value; }
        }

        /// <summary>
        /// vráti queryString - order informáciu ako string
        /// <br /> nesmie predchádzať znak "?" alebo "&", string začína "&"
        /// </summary>
        public string OrderingTypeQueryStringAsString
        {
            get
            {
                string qry = string.Empty;
                if (_OrderingTypeQueryString != null)
                {
                    // Each pair is URL-encoded and prefixed with "&", so the result is appended to
                    // an existing query. A null value throws in ToString.
                    foreach (string key in _OrderingTypeQueryString.Keys)
                    {
                        qry += string.Format("&{0}={1}",
                            UrlPath.UrlEncode(key),
                            UrlPath.UrlEncode(_OrderingTypeQueryString[key].ToString()));
                    }
                }
                return qry;
            }
        }


        /// <summary>
        /// vráti queryString - order informáciu ako string
        /// <br /> nesmie predchádzať znak "?" alebo "&", string začína "&"
        /// </summary>
        public string OrderingQueryStringAsString
        {
            get
            {
                string qry = string.Empty;
                if (_OrderingQueryString != null)
                {
                    foreach (string key in _OrderingQueryString.Keys)
                    {
                        qry += string.Format("&{0}={1}",
                            UrlPath.UrlEncode(key),
                            UrlPath.UrlEncode(_OrderingQueryString[key].ToString()));
                    }
                }
                return qry;
            }
        }

        /// <summary>
        /// basicsearchquery as string
        /// <br /> nesmie predchádzať znak "?" alebo "&", string začína "&"
        /// </summary>
        public string BasicSearchQueryForListingAsString
        {
            get
            {
                string qry = string.Empty;
                if (null != basicSearchQueryForListing)
                {
                    foreach (string key in basicSearchQueryForListing.Keys)
                    {
                        qry += string.Format("&{0}={1}",
                            UrlPath.UrlEncode(key),
                            UrlPath.UrlEncode(basicSearchQueryForListing[key]));
                    }
                }
                return qry;
            }
        }


        /// <summary>
        /// basicsearchquery as string
        /// </summary>
        public string GetBasicSearchQueryForListingAsString(bool ignoreViewType, bool encode)
        {
            string qry = string.Empty;
            if (null != basicSearchQueryForListing)
            {
                string separator = "&";
                // With encode set, the separator is "&amp;" for embedding in HTML. The viewtype
                // key is compared case-insensitively.
                if (encode) separator = "&amp;";
                foreach (string key in basicSearchQueryForListing.Keys)
                {
                    if (key.ToLower() == "viewtype" && ignoreViewType)
                        continue;
                    qry += string.Format(separator + "{0}={1}",
                        UrlPath.UrlEncode(key),
                        UrlPath.UrlEncode(basicSearchQueryForListing[key]));
                }
            }
            return qry;
        }

        #endregion

        /// <summary>
        /// Priradí zoznam parametrov basicSearchQueryForListing do SESSION.
        /// </summary>
        /// <param name="list"></param>
        public void AssignBasicSearchQueryForListing(Dictionary<string, string> list)
        {
            basicSearchQueryForListing = list;
            // The list is also stored in the session so LoadBasicSearchQueryForListingFromSession
            // can restore it on later requests.
            FrontEndSession[SESSION_BASICSEARCHQUERYFORLISTING] = list;
        }

        /// <summary>
        /// Priradí zoznam parametrov basicSearchQueryForListing do SESSION.
        /// </summary>
        /// <param name="list"></param>
        public void AssignBasicSearchQueryForListing(Hashtable list)
        {
            Dictionary<string, string> li = new Dictionary<string, string>();
            // Null values are dropped. Keys are converted with ToString, and two keys with the
            // same text throw in Add.
            foreach (object key in list.Keys)
            {
                string k = key.ToString();
                if (list[key] != null)
                {
                    string v = list[key].ToString();
                    li.Add(k, v);
                }
            }
            this.AssignBasicSearchQueryForListing(li);
        }

        /// <summary>
        /// Načíta zoznam parametrov basicSearchQueryForListing zo SESSION.
        /// </summary>
        public void LoadBasicSearchQueryForListingFromSession()
        {
            // A missing or differently typed session value leaves the field null. SearchPhrase is
            // only restored from the upper-case SEARCHPHRASE key.
            basicSearchQueryForListing = FrontEndSession[SESSION_BASICSEARCHQUERYFORLISTING] as Dictionary<string, string>;
            if (basicSearchQueryForListing != null
                && basicSearchQueryForListing.ContainsKey("SEARCHPHRASE"))
            {
                SearchPhrase = basicSearchQueryForListing["SEARCHPHRASE"];
            }
        }
        #endregion

        #endregion       

        #region OrderingQueryString

        /// <inheritdoc cref="IBaseShopManager.GetOrderingFormData(bool, out Dictionary{System.String,System.String})"/>
        public string GetOrderingFormData(bool encodeUrl, out Dictionary<string, string> parameters)
        {
            parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string actionUrl = string.Empty;
            string productListUrl = string.Empty;

            bool hasProductListUrlFilter = false;

            #region ActionUrl + ProductListUrlFilter
            // A text search normally posts to the search action, but an explicit dochangelevel
            // action is still treated as a listing.
            if (!this.IsTextSearch
                || this.CurrectAction.ToLower() == "dochangelevel")
            {
                InShopModuleParametersTable parameters2 = new InShopModuleParametersTable();
                parameters2.Add("Property", "pageurl");
                parameters2.Add("pageindex", 1);
                // Passed through so the returned URL matches the caller's encoding choice;
                // unencoded URLs are consumed by SMscript via searchParams().
                parameters2.Add("encoded", encodeUrl); //SMscript uses not encoded url to satisfy .searchParams() arg
                parameters2.Add("queryrequired", false);

                productListUrl = ProcessTag("GetProductListProperty", parameters2) as string;

                // When no listing URL is returned, including when ProcessTag failed and returned
                // null, the form falls back to shop.aspx with the selected level.
                if (String.IsNullOrEmpty(productListUrl))
                {
                    // Ak to nevratil doplnime to manualne...
                    actionUrl = "~/scripts/shop.aspx";
                    parameters[URL_ACTION_PARAM_NAME] = "dochangelevel";
                    parameters["level"] = this.SelectedLevel.IDLevel.ToString();
                }
                else
                {
                    hasProductListUrlFilter = true;
                    actionUrl = productListUrl;

                    Dictionary<string, string> nqp = UrlPath.GetQueryParameters(productListUrl);
                    // Parameters taken from the listing URL replace the dictionary built above, so
                    // the result is no longer case-insensitive.
                    if (null != nqp && nqp.Count > 0) parameters = nqp;
                }
            }
            else
            {
                actionUrl = "~/scripts/shop.aspx";
                parameters[URL_ACTION_PARAM_NAME] = "dosearch";
            }
            #endregion

            #region BasicSearchQueryForListing
            // Stored search and ordering parameters are added only without a listing URL, since
            // that URL already carries its own filter. Later keys overwrite earlier ones
            // case-insensitively.
            if (!hasProductListUrlFilter)
            {
                if (this.BasicSearchQueryForListing != null)
                {
                    foreach (object key in this.BasicSearchQueryForListing.Keys)
                    {
                        string k = (string)key;
                        parameters[k] = this.BasicSearchQueryForListing[k].ToString();
                    }
                }
            }
            #endregion

            #region OrderingTypeQueryString
            if (!hasProductListUrlFilter)
            {
                if (this.OrderingTypeQueryString != null)
                {
                    foreach (object key in this.OrderingTypeQueryString.Keys)
                    {
                        string k = (string)key;
                        parameters[k] = this.OrderingTypeQueryString[k].ToString();
                    }
                }
            }
            #endregion

            return actionUrl;
        }

        #endregion

        #region Cache


        #region Client cache

        /// <summary>
        /// Inicializuje a vráti hodnotu intervalu z konfiguračného súboru v ktorom majú klienti (browsery) kontrolovať validitu svojho cache
        /// </summary>
        private Int32 CatalogueClientCachingInterval
        {
            get
            {
                // Read once from configuration and kept for the lifetime of this manager instance.
                if (_catalogueClientCachingInterval.HasValue) return _catalogueClientCachingInterval.Value;

                _catalogueClientCachingInterval = getClientCachingIntervalSetting("Catalogue");

                return _catalogueClientCachingInterval.Value;
            }
        }

        /// <summary>
        /// Vráti čas v minútach v ktorom má klient (browser) kontrolovať validitu svojho Cache
        /// </summary>
        /// <returns></returns>
        private Int32 getClientCachingIntervalSetting(string configName)
        {
            // The interval is in minutes. It defaults to 3 when the ClientCaching.<name>.Interval
            // key is absent or cannot be converted to Int32.
            Int32 defaultValue = 3;
            if(string.IsNullOrEmpty(configName)) configName = "Catalogue";
            object setting = WebConfigurationManager.AppSettings["ClientCaching." + configName + ".Interval"];
            if (null != setting)
            {
                try
                {
                    return (Int32)StaticFunctions.ConvertToSystemType(setting, typeof(Int32));
                }
                catch
                {
                    return defaultValue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Vráti hodnotu priznaku ci je cache klienta validny
        /// </summary>
        /// <returns></returns>
        public bool IsClientCacheValid()
        {
            if (Page == null || Page.Request == null) return false;

            DateTime clientTime;

            bool result = isClientCacheValid(Page.Request, out clientTime);
            if (result)
            {
                // Every stamp must be older than the client's copy for the cache to count as
                // valid. The checks are the cache creation time, then the application-wide
                // invalidation, then the per-session invalidation, then the last cart change. A
                // missing or unconvertible stamp falls back to the creation time, so it never
                // rejects on its own.
                DateTime cacheCreatedOn = CacheManager.CacheStateAndStatistics.CacheCreatedOn;

                if (clientTime < cacheCreatedOn) return false;

                DateTime cacheInvalidatedTime = StaticFunctions.ConvertToDateTime(Page.Application["CacheInvalidatedTime"], cacheCreatedOn);

                if (clientTime < cacheInvalidatedTime) return false;

                cacheInvalidatedTime = StaticFunctions.ConvertToDateTime(FrontEndSession["CacheInvalidatedTime"], cacheCreatedOn);

                if (clientTime < cacheInvalidatedTime) return false;

                cacheInvalidatedTime = StaticFunctions.ConvertToDateTime(FrontEndSession["CartModificationTime"], cacheCreatedOn);

                if (clientTime < cacheInvalidatedTime) return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Vynuluje cas platnoti cache daneho zakaznika. Az do momentu kym xCache subsystem nepreinicializuje len konkretneho zakaznika
        /// </summary>
        /// <param name="forAll">Ak je true znamena to vynulovanie cache pre vsetkych zakaznikov</param>
        public void InvalidateClientCache(bool forAll)
        {
            if (Page == null) return;

            if (forAll)
                Page.Application["CacheInvalidatedTime"] = DateTime.Now;
            else
                FrontEndSession["CacheInvalidatedTime"] = DateTime.Now;
        }

        /// <summary>
        /// Vráti hodnotu priznaku ci je cache klienta validny
        /// </summary>
        /// <returns></returns>
        private bool isClientCacheValid(HttpRequest request, out DateTime clientTime)
        {
            // When the header is missing or cannot be parsed, the client time is set to now and
            // the method returns false.
            clientTime = DateTime.Now;

            if (request != null)
            {
                string text = request.Headers["If-Modified-Since"];
                if (null != text)
                {
                    DateTime client;
                    // Format "r" is the RFC1123 pattern used in HTTP date headers. AssumeUniversal
                    // makes a header without a zone be read as UTC.
                    if (DateTime.TryParseExact(text, "r", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out client))
                    {
                        clientTime = client;
                        // The client's copy is fresh only if its If-Modified-Since time lies
                        // within the configured interval. With the default of 3 minutes, a header
                        // 2 minutes old passes and one 4 minutes old fails.
                        return DateTime.Now.AddMinutes(-this.CatalogueClientCachingInterval) <= client;
                    }
                }
            }
            return false;
        }

        #endregion
        #endregion

        #region Restrictions
        /// <summary>
        /// Vracia sa pravda ak aplikacia ma povoleny urcity rezim reprezentovany reflexnym textovym nazvom (pouzitie social markets).
        /// </summary>
        /// <param name="restrictionName"></param>
        /// <returns></returns>
        public bool CheckRestriction(string restrictionName)
        {
            return RestrictionManager.Instance.IsEnabled(restrictionName, true);
        }

        /// <summary>
        /// Vráti nastavenie zadaného obmedzenia               
        /// <param name="restrictionName">The restriction name.</param>
        /// </summary>
        /// <returns></returns>
        public object GetRestriction(string restrictionName)
        {
            return RestrictionManager.Instance.GetRestriction(restrictionName);
        }
        #endregion Restrictions

        #region JSONText

        /// <summary>
        /// Property sets and gets if result should be returned in JSON format
        /// </summary>
        public bool JSONResult
        {
            get { return _jsonResult; }
            set { _jsonResult = value; }
        }

        #endregion
        #region tax ID verification

        /// <summary>
        /// Načítanie DIC sa deje iba po zadaní/zmene DIC. Overený ukladám spolu s validným DIC do
        /// session (trvalé dáta). Verifikáciu kontrolujem jej platnosť pri vytváraní OJ (vytvorenie
        /// novej objednávky).
        /// </summary>
        /// <param name="taxID"></param>
        /// <param name="countryCode"></param>
        /// <param name="verifiedOnLevel">Úroveň - EU atď</param>
        /// <param name="state">stav overenia DIČ</param>
        public void SetTaxPayerVerification(string taxID, string countryCode,
            EnumTaxPayerVerificationLevel verifiedOnLevel, EnumTaxIDVerificationState state)
        {
            SaveDataToSession("TaxIDVerification_TaxID", taxID);
            SaveDataToSession("TaxIDVerification_CountryCode", countryCode);
            SaveDataToSession("TaxIDVerification_Level", verifiedOnLevel);
            SaveDataToSession("TaxIDVerification_State", state);
            SaveDataToSession("TaxIDVerification_Date", DateTime.Now);
        }

        /// <summary>
        /// Metóda overí či je DIČ overené pri zadanom číse krajiny. Kontrola je platná pre Level predajcu. Overenné DIČ je uložené v session.
        /// </summary>
        /// <param name="taxID"></param>
        /// <param name="countryCode"></param>
        /// <param name="verificationState">Platná hodnota iba vtedy ak zákazník nemá platné overenie (nie je platca alebo zmenil adresu) - zistený stav overenia</param>
        /// <returns></returns>
        public bool IsTaxIDVerified(string taxID, string countryCode, out EnumTaxIDVerificationState verificationState)
        {
            verificationState = EnumTaxIDVerificationState.NONE;
            string storedTaxID = LoadDataFromSession("TaxIDVerification_TaxID") as string;
            string storedCountryCode = LoadDataFromSession("TaxIDVerification_CountryCode") as string;
            object verifiedLevel = LoadDataFromSession("TaxIDVerification_Level");
            EnumTaxPayerVerificationLevel taxPayerVerification = EnumTaxPayerVerificationLevel.UNVERIFIED;
            if (verifiedLevel != null && verifiedLevel is EnumTaxPayerVerificationLevel)
                taxPayerVerification = (EnumTaxPayerVerificationLevel)verifiedLevel;

            // A tax ID prefixed with its country code is compared without the prefix. For example,
            // a code CZ and an ID "CZ 123" compare as "123". Note that the stored ID must be saved
            // in the same unprefixed form for the match to work. A null taxID or countryCode
            // throws at this point.
            if (taxID.StartsWith(countryCode))
                taxID = taxID.Substring(countryCode.Length).Trim();

            // Session data only counts if it belongs to the same ID and country. A different or
            // missing stored ID means no verification, regardless of the level stored.
            if (taxPayerVerification == EnumTaxPayerVerificationLevel.UNVERIFIED ||
                string.IsNullOrEmpty(storedTaxID) || storedTaxID != taxID ||
                storedCountryCode != countryCode)
                return false; // nema overene DIČ pre požadovaný level

            // The stored state is handed out through the out parameter only once the ID and
            // country match. Otherwise the caller receives NONE.
            verifiedLevel = LoadDataFromSession("TaxIDVerification_State");
            if (verifiedLevel != null && verifiedLevel is EnumTaxIDVerificationState)
            {
                verificationState = (EnumTaxIDVerificationState)verifiedLevel;
            }
            EnumTaxPayerVerificationLevel targetLevel = this.businessCore.PriceModule.TaxPayerVerificationLevel;
            // Verification levels are compared by their enum order. The session level must reach
            // the level the catalogue module requires.
            bool taxIDVerified = taxPayerVerification >= targetLevel;

            return taxIDVerified;
        }

        /// <summary>
        /// Metóda overí či je DIČ odmietnuté (neplatné) pri zadanom číse krajiny. Kontrola je platná pre Level predajcu
        /// </summary>
        /// <param name="taxID"></param>
        /// <param name="countryCode"></param>
        /// <returns></returns>
        public bool IsTaxIDDeclined(string taxID, string countryCode)
        {
            string storedTaxID = LoadDataFromSession("TaxIDVerification_TaxID") as string;
            string storedCountryCode = LoadDataFromSession("TaxIDVerification_CountryCode") as string;
            object verifiedLevel = LoadDataFromSession("TaxIDVerification_Level");
            EnumTaxPayerVerificationLevel taxPayerVerification = EnumTaxPayerVerificationLevel.UNVERIFIED;
            if (verifiedLevel != null && verifiedLevel is EnumTaxPayerVerificationLevel)
                taxPayerVerification = (EnumTaxPayerVerificationLevel)verifiedLevel;

            if (taxID.StartsWith(countryCode))
                taxID = taxID.Substring(countryCode.Length).Trim();

            // Unlike IsTaxIDVerified, an UNVERIFIED level does not return early here. Such an ID
            // can therefore be reported as declined when the required level is higher.
            if (string.IsNullOrEmpty(storedTaxID) || storedTaxID != taxID ||
                storedCountryCode != countryCode)
                return false; // nema overene DIČ pre požadovaný level

            verifiedLevel = LoadDataFromSession("TaxIDVerification_State");
            EnumTaxIDVerificationState verifiedState = EnumTaxIDVerificationState.NONE;

            if (verifiedLevel != null && verifiedLevel is EnumTaxIDVerificationState)
                verifiedState = (EnumTaxIDVerificationState)verifiedLevel;

            // ak je DIC zo zvysku sveta (status = -1) tak je platna
            if (verifiedState == EnumTaxIDVerificationState.DECLINED)
                return false;

            EnumTaxPayerVerificationLevel targetLevel = businessCore.PriceModule.TaxPayerVerificationLevel;
            bool taxIDDeclined = taxPayerVerification < targetLevel;

            return taxIDDeclined;
        }

        /// <summary>
        /// Overuje či zadané údaje o fakturačnej adrese (DIC, CountryCode) sú valídne v systéme a podľa nich nastaví svojstvá adresy (overená global DIC, XML DIC)
        /// </summary>

        public void CheckAndSetTaxIDValidation(Firm firm, Address invoiceAddress, string defCountryCode, bool startCheckTaxIDEnabled)
        {
            string taxID = string.Empty;
            string countryCode = defCountryCode;

            if (null != invoiceAddress)
            {
                taxID = invoiceAddress.TaxID;
                countryCode = invoiceAddress.CountryTextCode;

                // A changed tax ID resets the stored verification so the old result is not carried
                // over to a new number. An INDICATED level is never reset. The address takes
                // priority, and the firm is only touched when no address is given.
                if (invoiceAddress.VerifiedTaxID != taxID
                    && invoiceAddress.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.INDICATED)
                {
                    invoiceAddress.TaxPayerVerification = (int)EnumTaxPayerVerificationLevel.UNVERIFIED;
                    invoiceAddress.TaxPayerVerifiedOn = DBEngine.DATETIME_NULL_VALUE;
                    invoiceAddress.TaxIDVerificationState = EnumTaxIDVerificationState.NONE;
                    invoiceAddress.VerifiedTaxID = taxID;
                }
            }
            else if (null != firm)
            {
                taxID = firm.TaxID;

                if (firm.VerifiedTaxID != taxID
                    && firm.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.INDICATED)
                {
                    firm.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.UNVERIFIED;
                    firm.TaxPayerVerifiedOn = DBEngine.DATETIME_NULL_VALUE;
                    firm.TaxIDVerificationState =EnumTaxIDVerificationState.NONE;
                    firm.VerifiedTaxID = taxID;
                }

                // Without an invoice address, the country comes from the firm's own address,
                // falling back to defCountryCode.
                if (null != firm.FirmAddress) countryCode = firm.FirmAddress.CountryTextCode;
            }

            EnumTaxIDVerificationState verificationState = EnumTaxIDVerificationState.NONE;

            // Values from a successful session verification are copied onto both the address and
            // the firm. An INDICATED level on either is kept as it is.
            if (IsTaxIDVerified(taxID, countryCode, out verificationState))
            {
                object verifiedLevel = LoadDataFromSession("TaxIDVerification_Level");
                if (verifiedLevel != null && verifiedLevel is EnumTaxPayerVerificationLevel)
                {
                    if (null != invoiceAddress)
                    {
                        if (invoiceAddress.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.INDICATED)
                            invoiceAddress.TaxPayerVerification = Convert.ToInt16((EnumTaxPayerVerificationLevel)verifiedLevel);
                    }
                    if (null != firm)
                    {
                        if (firm.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.INDICATED)
                            firm.TaxPayerVerification = Convert.ToInt16((EnumTaxPayerVerificationLevel)verifiedLevel);
                    }

                    verifiedLevel = LoadDataFromSession("TaxIDVerification_Date");
                    if (verifiedLevel != null && verifiedLevel is DateTime)
                    {
                        if (null != invoiceAddress) invoiceAddress.TaxPayerVerifiedOn = (DateTime)verifiedLevel;
                        if (null != firm) firm.TaxPayerVerifiedOn = (DateTime)verifiedLevel;
                    }
                }
            }
            else
            {
                //ak je declined pre požadovaný level (t.j. status na LEVEL_DATA = -1), 
                //zákaznikovi nastavenie VerificationLevel = -1 (ak je to EU DIC), 
                //do objednávky sa dáva -1 a nenastavujú sa dátumy verifikácie na zákazníkovi ani na objednávkach, nebude sa kontrolovať ďalej
                if (IsTaxIDDeclined(taxID, countryCode))
                {
                    // verificationState here is the value filled in by IsTaxIDVerified. It stays
                    // NONE unless the ID and country match the session data.
                    if (verificationState == EnumTaxIDVerificationState.DECLINED)
                    {
                        if (null != firm)
                        {
                            firm.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.DECLINED;
                            firm.TaxPayerVerifiedOn = DateTime.Now;
                        }
                        if (null != invoiceAddress)
                        {
                            invoiceAddress.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.DECLINED;
                            invoiceAddress.TaxPayerVerifiedOn = DateTime.Now;
                        }
                    }
                } 
                else {
                    // The remote check runs only when the caller allows it. Otherwise the entities
                    // keep the state set above.
                    if (!startCheckTaxIDEnabled) // to je povolenie pre asynchronne cakanie na kontrolu DIC a such
                        return;

                    string firmName = string.Empty;
                    string street = string.Empty;
                    string streetNo = string.Empty;
                    string streetNo2 = string.Empty;
                    string zipCode = string.Empty;
                    string city = string.Empty;
                    string countryName = string.Empty;

                    if (null != firm && null != firm.FirmAddress)
                    {
                        street = firm.FirmAddress.Street;
                        streetNo = firm.FirmAddress.StreetNo;
                        streetNo2 = firm.FirmAddress.StreetNo2;
                        zipCode = firm.FirmAddress.ZipCode;
                        city = firm.FirmAddress.City;
                        countryName = firm.FirmAddress.Country.Name;
                    }

                    // The invoice address overrides the firm address field by field. The firm's
                    // company name is used only when the address has no firm name.
                    if (null != invoiceAddress)
                    {
                        firmName = invoiceAddress.FirmName;
                        street = invoiceAddress.Street;
                        streetNo = invoiceAddress.StreetNo;
                        streetNo2 = invoiceAddress.StreetNo2;
                        zipCode = invoiceAddress.ZipCode;
                        city = invoiceAddress.City;
                        countryName = invoiceAddress.Country.Name;
                    }

                    if (string.IsNullOrEmpty(firmName) && null != firm)
                        firmName = firm.CompanyName;

                    InShopModuleParametersTable parameters2 = new InShopModuleParametersTable();
                    parameters2.Add("TaxID", taxID);
                    parameters2.Add("CountryCode", countryCode);
                    parameters2.Add("FirmName", firmName);
                    parameters2.Add("Street", street);
                    parameters2.Add("StreetNo", streetNo);
                    parameters2.Add("StreetNo2", streetNo2);
                    parameters2.Add("City", city);
                    parameters2.Add("ZipCode", zipCode);
                    parameters2.Add("CountryName", countryName);
                    parameters2.Add("Repeat", true);
                    // A short timeout and a repeat are requested because the status is needed
                    // during the current request.
                    parameters2.Add("Timeout",  500); //DIC musi byt overene v momente kedy pouzivatel chce status poznat

                    InShopModuleActionProcessorResult taxIDRes = ProcessAction("CheckTaxID", parameters2);

                    if (taxIDRes.Result)
                    {
                        if ( taxIDRes.ResultData["STATUS"]!=null)
                        {
                            string status = "NONE";
                            EnumTaxPayerVerificationLevel verificationLevel = EnumTaxPayerVerificationLevel.UNVERIFIED;
                            DateTime verifiedOn= DateTime.Now;

                            status = taxIDRes.ResultData["STATUS"].ToString();

                            if (status == "VERIFIED")
                            {
                                string strLevel = Convert.ToString(taxIDRes.ResultData["VERIFICATION_LEVEL"]);
                                // If the level text does not parse, TryParse leaves
                                // verificationLevel at the enum's default, not at the UNVERIFIED
                                // value set earlier.
                                Enum.TryParse< EnumTaxPayerVerificationLevel>(strLevel, out verificationLevel);

                                if (null != invoiceAddress)
                                {
                                    if (invoiceAddress.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.INDICATED)
                                        invoiceAddress.TaxPayerVerification = (short)verificationLevel;
                                }
                                if (null != firm)
                                {
                                    if (firm.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.INDICATED)
                                        firm.TaxPayerVerification = (short)verificationLevel;
                                }

                                if (taxIDRes.ResultData["VERIFIED_ON"] !=null)
                                {
                                    object vo = taxIDRes.ResultData["VERIFIED_ON"];
                                    verifiedOn = Convert.ToDateTime(vo);
                                }

                                if (null != invoiceAddress) invoiceAddress.TaxPayerVerifiedOn = verifiedOn;
                                if (null != firm) firm.TaxPayerVerifiedOn = verifiedOn;

                            }
                            else if (status == "REJECTED")
                            {
                                if (null != invoiceAddress)
                                {
                                    invoiceAddress.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.DECLINED;
                                    invoiceAddress.TaxPayerVerifiedOn = DateTime.Now;
                                }
                                if (null != firm)
                                {
                                    firm.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.DECLINED;
                                    firm.TaxPayerVerifiedOn = DateTime.Now;
                                }
                            }
                        }
                        
                        
                    }

                    // The verification state is applied even when the action reports failure, as
                    // long as the result data carries a state. An empty or unparsable value leaves
                    // the earlier state in place.
                    if (taxIDRes.ResultData["VERIFICATION_STATE"]!=null)
                    {
                        string strState = Convert.ToString(taxIDRes.ResultData["VERIFICATION_STATE"]);
                        if (!string.IsNullOrEmpty(strState))
                            Enum.TryParse< EnumTaxIDVerificationState>(strState, out verificationState);
                    }
                    if (null != invoiceAddress)
                    {
                        invoiceAddress.TaxIDVerificationState = verificationState;
                    }
                    if (null != firm)
                    {
                        firm.TaxIDVerificationState = verificationState;
                    }
                }//else nie je na vsetkych levelu platny
            } //if validated
        }
        #endregion tax ID verification

        #region modul metody
        /// <summary>
        /// Zaregistruje dany .dll súbor ako modul v shope
        /// </summary>
        public bool RegisterModule(string moduleFileName)
        {
            // Module and tag files are resolved under the ModulesFolder setting relative to the
            // application root. This needs a current HTTP request.
            string mdPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, configManager.ReadValue("Shop.Modules", "ModulesFolder"));
            return moduleManager.RegisterModule(Path.Combine(mdPath, moduleFileName));
        }

        /// <summary>
        /// Vymaže daný .dll súbor v shope
        /// </summary>
        /// <param name="moduleFileName">The module file name.</param>
        /// <returns></returns>
        public bool DeleteModule(string moduleFileName)
        {
            string mdPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, configManager.ReadValue("Shop.Modules", "ModulesFolder"));
            return moduleManager.DeleteModule(Path.Combine(mdPath, moduleFileName));
        }


        /// <summary>
        /// Spracuje požiadavku na tag zadaného názvu a zadaných parametroch
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="parameters"></param>
        /// <returns>
        /// Vráti tabuľku s dynamickou množinou atribútov ktoré majú byť dostupný pomocou dynamického objektu InShopModuleResult
        /// </returns>
        public object ProcessTag(string tagName, InShopModuleParametersTable parameters)
        {
            try
            {
                // Tag errors are recorded through SetLastTagError and turned into null, so callers
                // must check for null.
                return moduleManager.ProcessTag(tagName, parameters);
            }
            catch (Exception ex)
            {
                SetLastTagError(ex);
                 
                return null;
            }
        }

        /// <summary>
        /// Spracuje požiadavku na tag zadaného názvu a zadaných parametroch.
        /// </summary>
        /// <param name="parentIdentity"></param>
        /// <param name="tagName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public object ProcessTag(string parentIdentity, string tagName, InShopModuleParametersTable parameters)
        {
            try
            {
                return moduleManager.ProcessTag(parentIdentity, tagName, parameters);
            }
            catch (Exception ex)
            {
                // SQL errors are additionally recorded as the general last error.
                if (ex is Quaretix.InShop.Misc.Exceptions.ESQLError)
                    SetLastError(ex, true);
                SetLastTagError(ex);

                return null;
            }
        }

        /// <summary>
        /// Vráti informáciu o programovom tagu, či je možné jeho spracovanie do objektu InShopModuleProcessedTag
        /// </summary>
        /// <param name="tagName"></param>
        public bool IsProcessableTag(string tagName)
        {
            return moduleManager.IsProcessableTag(tagName);
        }


        /// <summary>
        /// Zaregistruje Tag uložený v zadanom .dll.
        /// </summary>
        public bool RegisterTag(string tagAssemblyFileName)
        {
            string mdPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, configManager.ReadValue("Shop.Modules", "ModulesFolder"));
            return tagManager.RegisterTag(Path.Combine(mdPath, tagAssemblyFileName));
        }

        /// <summary>
        /// Zabezpečuje povolenie tagu, tzn. pokiaľ je tag deaktivovaný tak ho opäť
        /// aktivuje. V prípade, že tag nie je fyzicky v shope a nemá vytvorený záznam
        /// v systémovej tabuľke, tak pri zadaní správneho mena zaregistruje tag v systémoch
        /// </summary>
        /// <param name="tagName">The tag name.</param>
        /// <returns></returns>
        public bool EnableTag(string tagName)
        {
            return moduleManager.SetTagState(tagName, true);
        }

        /// <summary>
        /// Zabezpečuje potlačenie tagu zo systémov, tzn. pokiaľ je tag aktivny tak ho
        /// zakáže. V prípade, že tag nie je fyzicky v shope a nemá vytvorený záznam
        /// v systémovej tabuľke, tak pri zadaní správneho mena zaregistruje tag v systémoch,
        /// ale nech bude tag potlačeni kým sa nepovolí.
        /// </summary>
        /// <param name="tagName">The tag name.</param>
        /// <returns></returns>
        public bool DisableTag(string tagName)
        {
            return moduleManager.SetTagState(tagName, false);
        }

        /// <summary>
        /// Overuje vlastnosť tagu tagName ho ohľadom jeho "pred-kompilovateľnosti" (InShopModulePrecompilableType).
        /// V prípade že je niektorý z "pred-compilovateľných" typov (1,2,4), vráti true, inak metóda vráti false.
        /// Druhý parameter metódy je upresňujúca informácia o type.
        /// </summary>
        public bool CheckTagPreCompilableType(string tagName, out InShopModulePrecompilableType precompType)
        {
            bool isPreCompilableTag = false;
            precompType = moduleManager.GetTagPreCompilableType(tagName);
            // All types above PreCompilableNone that the switch lists count as precompilable. Any
            // other value returns false.
            if (precompType > InShopModulePrecompilableType.PreCompilableNone)
            {
                switch (precompType)
                {
                    case InShopModulePrecompilableType.PreCompilablePage:
                    case InShopModulePrecompilableType.PreCompilableUnknownLevel:
                        isPreCompilableTag = true;
                        break;
                    case InShopModulePrecompilableType.PreCompilableLevel:
                        isPreCompilableTag = true;
                        break;

                }
            }

            return isPreCompilableTag;
        }

        /// <summary>
        /// Vracia defaultny parameter pre zadany tag. Napr. pre tag GetSortingCbx je defaultny paramter OrderBy.
        /// </summary>
        /// <param name="tagName">The tag name.</param>
        /// <returns></returns>
        public string GetTagDefaultParameter(string tagName)
        {
            return moduleManager.GetTagDefaultParameter(tagName);
        }
        #endregion


        /// <summary>
        /// Vracia sa pravda ak je v profile jedna schema, ak je to tak posunie shop do profilu, skipne template z homepage
        /// </summary>
        public bool IsOneSchema()
        {
            bool isOneSchema = false;
            try
            {
                // Any failure, such as a profile of another type, is swallowed and reported as
                // false. With exactly one skin condition the active skin is switched as a side
                // effect.
                Profile homPro = (Profile)businessCore.ActiveProfile;
                if (homPro.AllSkinUsageConditions.Count == 1)
                {
                    isOneSchema = true;
                    businessCore.ActiveSkin = homPro.AllSkinUsageConditions[0].Skin;
                }
            }
            catch
            {
            }

            return isOneSchema;
        }

        #region ProcessCollectionTag

        /// <summary>
        /// Spracuje kolekciu ktorá je zadaná v tagu tagName a vloží ju do InshopCollaectionTable. Funkcia vráti identifikátum
        /// spracovanej kolekcie, parameter item väčšinou tvorý "Current".
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="item"></param>
        /// <param name="identity"></param>
        /// <param name="parameters"></param>
        /// <param name="collItem">The coll item.</param>
        /// <returns></returns>
        public string ProcessCollectionTag(string tagName, string item, string identity, InShopModuleParametersTable parameters, out InshopCollectionItem collItem)
        {
            // The id is generated even when no collection is found, so callers always get a key
            // back. In that case collItem stays null.
            string id = this.GetUniqueKey();

            collItem = null;

            IInShopCollection collection = GetCollection(tagName, identity, parameters);

            if (collection != null)
            {
                // PageSize and PageIdx are unboxed directly as int, so both must be present and
                // must hold int values. A missing key or another numeric type throws here.
                int pageSize = (int)parameters["PageSize"];

                // A page size of 0 means everything on one page: it becomes the item count, or
                // 1000 when the collection is empty. This keeps the divisor in the page count
                // above from being zero.
                if (pageSize == 0)
                {

                    if (collection.Count > 0)
                        pageSize = collection.Count;
                    else
                        pageSize = 1000;

                }
                int currPageIndex = (int)parameters["PageIdx"];
                int numPages = 0;
                try
                {
                    // Page count rounds up, so 25 items with a page size of 10 give 2 full pages
                    // plus 1 partial page, 3 in all. An exact multiple such as 20 with size 10
                    // gives 2. The catch only handles ESQLError raised while Count is read, and
                    // numPages then stays 0.
                    numPages = (collection.Count % pageSize == 0) ? (collection.Count / pageSize) : ((collection.Count / pageSize) + 1);
                }
                catch (ESQLError ex)
                {
                    SetLastError(ex);
                }
                // A page index outside 1..numPages falls back to the first page. This also covers
                // numPages of 0, where any index becomes 1.
                if (currPageIndex > numPages || currPageIndex < 1) currPageIndex = 1;

                // Positions the collection on the first record of the chosen page. For example,
                // page 3 with a page size of 10 starts at record 20.
                collection.RecNo = (currPageIndex - 1) * pageSize;
                collItem = CollectionTable.Add(id, collection, item, pageSize, numPages, currPageIndex);
            }

            return id;
        }
        #endregion

        #region CollectionTag membery...

        /// <summary>
        /// Otvori kolekciu s danym menom a danym identifikatorom
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="Identity"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public IInShopCollection GetCollection(string tagName, string Identity, InShopModuleParametersTable parameters)
        {
            IInShopCollection collection = null;
            try
            {
                collection = PrepareCollection(tagName, Identity, parameters);
                if (collection != null)
                {
                    // The collection is positioned on its first record before being returned;
                    // empty collections are left untouched.
                    if (collection.Count > 0)
                        collection.First();
                }

            }
            catch (System.Exception ex)
            {
                SetLastError(ex);
            }

            return collection;
        }


        public IInShopCollection PrepareCollection(string tagName, string Identity, InShopModuleParametersTable parameters)
        {
            IInShopCollection collection = null;
            try
            {
                if (Identity == String.Empty)
                    collection = moduleManager.GetCollection(tagName, parameters);
                else
                    collection = moduleManager.GetCollection(tagName, Identity, parameters);
            }
            catch (System.Exception ex)
            {
                SetLastError(ex);
            }

            return collection;
        }
        #endregion

        #region standart action
        /// <summary>
        /// Spracuje požiadavku na pomocnú akciu. 
        /// </summary>
        /// <param name="actionName"></param>
        /// <param name="parameters"></param>
        /// <returns>Vráti objekt InShopModuleActionProcessorResult obsahujúci 
        /// informáciu o priebehu akcie</returns>
        public InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters)
        {
            return ProcessAction(actionName, parameters, false, null);
        }

        private InShopModuleActionProcessorResult ProcessActionSystemChecks(InShopModuleParametersTable parameters)
        {
            int freq = (int)parameters.GetValue("Freq", typeof(int), 0);
            bool isPlanned = (bool)parameters.GetValue("isPlanned", typeof(bool), false);
            int runId = (int)parameters.GetValue("IDScheduledTaskRun", typeof(int), 0);

            InShopModuleActionProcessorResult result = new InShopModuleActionProcessorResult();

            // Success means only that a result list came back, not that every check passed.
            IList<ISystemCheckRunResult> rr = PerformSystemChecks(freq, isPlanned, runId, parameters);
            if (rr!=null)
            {
                result.Result = true;
            }
            return result;
        }

        private InShopModuleActionProcessorResult ProcessActionSystemCheck(string actionName, InShopModuleParametersTable parameters)
        {
            TimeLogStart("ProcessActionSystemCheck");

            InShopModuleActionProcessorResult result = new InShopModuleActionProcessorResult();

            // Everything after the first 12 characters of the action name is taken as the check
            // name, so names shorter than 12 throw.
            string chk = actionName.Substring(12);
            bool isPlanned = (bool)parameters.GetValue("isPlanned", typeof(bool), false);
            int runId = (int)parameters.GetValue("IDScheduledTaskRun", typeof(int), 0);

            ISystemCheckRunResult rr = PerformSystemCheck(chk, isPlanned, runId, parameters);
            result.SystemMessage = rr.Message;

            if (rr.Result == 1)
                result.Result = true;
            else
            {
                result.Error = rr.Error;
            }

            TimeLogStop("ProcessActionSystemCheck");
            return result;
        }
        #endregion

        /// <summary>
        /// Specialna akcia v ktorej nastavehom parametri privateCall sa do Objektu moduleManager nastavy hodnota true, v Objekte moduleManager tato hodnota sluzi na osetrenie
        /// volania InShopModule metod (napr ProcessAction) ktore su prisutupne komponentu v bloku tela sp_pretty_print, v pripode ze hodnota je true znamena to, ze
        /// ProcessAction bol volany "standard" sposobom - zo strany html kodu, v opacnom pripade je InShopModuleAction zavolany priamo zo sp_pretty_print, cize je zavolany 
        /// z databazovej vrstvy.
        /// </summary>
        /// <param name="actionName"></param>
        /// <param name="parameters"></param>
        /// <returns>Vráti objekt InShopModuleActionProcessorResult obsahujúci 
        /// informáciu o priebehu akcie</returns>
        public InShopModuleActionProcessorResult ProcessPrivateAction(string actionName, InShopModuleParametersTable parameters)
        {
            bool privCall = parameters.PrivateCall;
            // The caller's PrivateCall flag is restored in finally, even if the action throws.
            parameters.PrivateCall = true;
            try
            {
                InShopModuleActionProcessorResult res = ProcessAction(actionName, parameters);

                return res;
            }
            finally
            {
                parameters.PrivateCall = privCall;
            }
        }

        /// <summary>
        /// Spracuje požiadavku na pomocnú akciu. 
        /// </summary>
        /// <param name="actionName"></param>
        /// <param name="parameters"></param>
        /// <param name="PreAction"></param>
        /// <returns>Vráti objekt InShopModuleActionProcessorResult obsahujúci 
        /// informáciu o priebehu akcie</returns>
        public InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters, InShopModuleActionProcessorResult PreAction)
        {
            return ProcessAction(actionName, parameters, false, PreAction);
        }
    }
}
