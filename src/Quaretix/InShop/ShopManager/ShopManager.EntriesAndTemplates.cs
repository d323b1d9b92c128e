/*
 * Validates form and address input against configuration tags that mark fields as required,
 * decides whether the current account's registration is complete, and resolves and renders the
 * page layout and templates for a request. The Check methods walk a config Tag's properties and
 * skip fields by omit list, prefix or the person/firm rule. They collect the missing field names
 * in one Error whose LastException holds the most recent failure kind. GetLayoutInfo turns the
 * action result into a LayoutInfo through a session-scoped cache, and
 * AssignActionResultToLayoutInfo expands bare template file names through GetTemplatePath.
 * RenderFromTemplate renders a template into a string through a ShopBasePage, swapping the HTTP
 * handler when no page is handling the request and appending a one-time forced template.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Net;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Text;
using Quaretix.InShop.Modules;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules.StatLog;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc;
using System.Linq;
using System.Web.Configuration;
using System.Text.RegularExpressions;
using System.Collections;

namespace Quaretix.InShop.ShopManager {
    public partial class ShopManager : IDisposable, Quaretix.InShop.Modules.IBaseShopManager {

        #region Chech if is field filled
        /// <summary>
        /// Returns null when every named field is defined in parameters. Otherwise it returns one
        /// Error whose UserArray lists each missing name in the given order. For example, fields
        /// {"A","B","C"} with only B defined yield UserArray {"A","C"}. An empty fields array
        /// returns null.
        /// </summary>
        public Error CheckObligedEntries(string[] fields, InShopModuleParametersTable parameters) {
            Error p = null;
            
            foreach(string s in fields) {
                if (!parameters.IsDefinedEx(s, string.Empty)) {
                    // The Error is created lazily, so callers can compare the result with null to
                    // learn whether anything was missing.
                    if (p == null) p = new Error();
                    if (p.UserArray == null) p.UserArray = new ArrayList();
                    // LastException is overwritten on each miss and records only the kind of
                    // failure, while UserArray carries the field names.
                    p.LastException = new EMissingEntry();
                    p.UserArray.Add(s);
                }
            }
            
            return p;
        }

        /// <summary>
        /// Runs the same defined-or-not test as the array overload of CheckObligedEntries and
        /// builds its result the same way, so a null return means every listed field is defined.
        /// </summary>
        public Error CheckValidityEntries(string[] fields, InShopModuleParametersTable parameters) {
            Error p = null;
            
            foreach(string s in fields) {
                if (!parameters.IsDefinedEx(s, string.Empty)) {
                    if (p == null) p = new Error();
                    if (p.UserArray == null) p.UserArray = new ArrayList();
                    p.LastException = new EMissingEntry();
                    p.UserArray.Add(s);
                }
            }
            
            return p;
        }

        /// <summary>
        /// Both prefix arrays are passed as null, so only onlyExisting, OmitFields and the
        /// person/firm rule can skip a field.
        /// </summary>
        private Error CheckObligedEntries(Tag config, string regType, InShopModuleParametersTable parameters, bool onlyExisting) {
            return CheckObligedEntries(config, regType, parameters, onlyExisting, null, null);
        }
        
        /// <summary>
        /// Walks the config tag's properties in order; each property names a field and holds its
        /// required flag. A field is reported missing when it is required, not defined in
        /// parameters and not named CheckValidity, unless one of the filters below skips it first.
        /// Returns null when nothing is missing.
        /// </summary>
        private Error CheckObligedEntries(Tag config, string regType, InShopModuleParametersTable parameters, bool onlyExisting, string[] onlyPrefixes, string[] omitPrefixes){
            Error p=null;
            
            string[] omitFields = null;
            // OmitFields may arrive as a string array or as one semicolon-separated string, so
            // "Subject.Phone;Account.Fax" becomes two names. An empty string leaves omitFields
            // null, and then nothing is omitted.
            if (parameters.ContainsKey("OmitFields")) {
                object o = parameters["OmitFields"];
                
                if (o is string[]) {
                    omitFields=(string[]) o;
                } else if(o is string){
                    string str=(string) o;
                    
                    if(!String.IsNullOrEmpty(str)) {
                        omitFields=str.Split(';');
                    }
                }
            }
            for (int index = 0; index < config.TagProperties.Count; index++) {
                string fieldName=config.TagProperties[index].Name;
                
                // With onlyExisting set, fields absent from parameters are not checked at all,
                // which lets a partial form be validated against the full config.
                if (onlyExisting && !parameters.ContainsKey(fieldName)) {
                    continue;
                }
                
                // ArrayContains ignores case, so omit entries need not match the casing used in
                // the config.
                if (omitFields != null && ArrayContains(omitFields, fieldName)) {
                    continue;
                }
                
                // A name without a dot has an empty prefix. With onlyPrefixes set, such a field is
                // therefore skipped unless the list contains an empty string.
                if (onlyPrefixes!=null) {
                    string prefix = getPrefix(fieldName);
                    if (!ArrayContains(onlyPrefixes,prefix)) {
                        continue;
                    }
                }
                
                // Both the first segment and the first two segments are tested. For
                // "InvoiceAddress.Bank.Account" these are "InvoiceAddress" and
                // "InvoiceAddress.Bank". An empty prefix never matches here.
                if (omitPrefixes!=null) {
                    string prefix = getPrefix(fieldName);
                    if (!String.IsNullOrEmpty(prefix) && ArrayContains(omitPrefixes, prefix)) {
                        continue;
                    }
                    
                    prefix = getPrefix2(fieldName);
                    if (!String.IsNullOrEmpty(prefix) && ArrayContains(omitPrefixes, prefix)) {
                        continue;
                    }
                }

                // The required flag is the property's value cast to Boolean, so a non-Boolean
                // value throws InvalidCastException. The "person" match on regType below is
                // case-sensitive and is not applied when regType is empty.
                if ((Boolean)config.TagProperties[index].GetTagPropertyValue() &&
                    !parameters.IsDefinedEx(fieldName, string.Empty) &&
                    config.TagProperties[index].Name.ToLower() != "checkvalidity") {
                        //jestli je to property pro firmu a pokud je vybrany registracni typ=osoba, tak ignoruj
                        if ((regType != string.Empty && regType.TrimStart().StartsWith("person")
                             && IsFirmField(config.TagProperties[index]))) {
                            continue;
                        }
                        if (p == null) p = new Error();
                        if (p.UserArray == null) p.UserArray = new ArrayList();
                        p.LastException = new EMissingEntry();
                        p.UserArray.Add(config.TagProperties[index].Name);
                }
            }
            return p;
        }

        /// <summary>
        /// Runs the same walk as CheckObligedEntries, but only over fields that isEmailEntry
        /// accepts and without any OmitFields handling, since omitFields stays null. With
        /// oneIsEnough, the first email field that does not fail the required-and-undefined test
        /// ends the search. That includes a field that is simply not required. Its name is returned
        /// through foundField and the method returns null, even if earlier email fields were
        /// recorded as missing. Without oneIsEnough, foundField stays null and every missing email
        /// field is collected.
        /// </summary>
        private Error CheckObligedEmailEntries(Tag config, string regType, InShopModuleParametersTable parameters, bool onlyExisting, string[] onlyPrefixes, bool oneIsEnough, out string foundField) {
            Error p=null;
            foundField = null;
            
            string[] omitFields = null;
            
            for (int index = 0; index < config.TagProperties.Count; index++) {
                string fieldName=config.TagProperties[index].Name;
                
                if (onlyExisting && !parameters.ContainsKey(fieldName)) {
                    continue;
                }
                
                if (omitFields != null && ArrayContains(omitFields, fieldName)) {
                    continue;
                }

                // Unlike the general check, a field with no prefix passes this filter, because an
                // empty prefix is let through.
                if (onlyPrefixes != null) {
                    string prefix = getPrefix(fieldName);
                    if (!String.IsNullOrEmpty(prefix) && !ArrayContains(onlyPrefixes, prefix)) {
                        continue;
                    }
                }
                
                if ( !isEmailEntry(fieldName)) {
                    //field that is not email - ignore
                    continue;
                }
                
                if ((Boolean)config.TagProperties[index].GetTagPropertyValue() &&
                    !parameters.IsDefinedEx(fieldName, string.Empty) &&
                    config.TagProperties[index].Name.ToLower() != "checkvalidity") {
                        //jestli je to property pro firmu a pokud je vybrany registracni typ=osoba, tak ignoruj
                        if ((regType != string.Empty && regType.TrimStart().StartsWith("person")
                             && IsFirmField(config.TagProperties[index]))) {
                            continue;
                        }
                        if (p == null) p = new Error();
                        if (p.UserArray == null) p.UserArray = new ArrayList();
                        p.LastException = new EMissingEntry();
                        p.UserArray.Add(config.TagProperties[index].Name);
                } else {
                    //one is sufficient
                    if (oneIsEnough) {
                        foundField = fieldName;
                        return null;
                    }
                }
            }
            return p;
        }
        
        /// <summary>
        /// Returns the part before the first dot when the name has at least one dot, else an empty
        /// string. "Subject.Email" gives "Subject" and "Email" gives "".
        /// </summary>
        private string getPrefix(string fieldName) {
            string[] items = fieldName.Split(new char[] { '.' });
            if (items.Length > 1) return items[0];
            return string.Empty;
        }
        
        /// <summary>
        /// Returns the first two dot segments only when the name has at least three.
        /// "InvoiceAddress.Bank.Account" gives "InvoiceAddress.Bank", while "Subject.Email" gives
        /// "".
        /// </summary>
        private string getPrefix2(string fieldName) {
            string[] items = fieldName.Split(new char[] { '.' });
            if (items.Length > 2) return items[0]+"."+items[1];
            return string.Empty;
        }

        /// <summary>
        /// Checks an Address object, rather than posted parameters, against the named config. Only
        /// properties named addressType plus a dot plus an address property are considered. If
        /// Shop.InputValidation then holds a ZipCode_Country_ entry for the address's country code,
        /// ZipCode must match that regular expression.
        /// </summary>
        public Error CheckAddressValidity(string config, string regType, string addressType, Address address) {
            Error p=null;
            Tag tconfig=null;
            try {
                // A missing config item is swallowed, so the method returns null and skips both
                // the required-field part and the ZIP check, which sits in the same branch.
                tconfig = (Tag)GetConfig(config);
            } catch (EdbItmNotExists) {
                
            }
            if (tconfig != null) {
                for (int index = 0; index < tconfig.TagProperties.Count; index++) {
                    //tohle je checkovani pro adresy - napr. ContactAddress.Address, ContactAddress.Country
                    //StartsWith abych obsadil treba i pripadne InvoiceAddress.Bank.Account
                    string fieldName = tconfig.TagProperties[index].Name;
                    // The prefix match ignores case. With addressType "ContactAddress" (14
                    // characters), "ContactAddress.Street" matches and Substring strips 15
                    // characters, leaving "Street" for Address.GetValue.
                    if (fieldName.ToLower().StartsWith(addressType.ToLower() + ".")) {
                        string propertyName = fieldName.Substring(addressType.Length + 1, fieldName.Length - (addressType.Length + 1));
                        
                        bool isRequired=(Boolean)tconfig.TagProperties[index].GetTagPropertyValue();
                        if (fieldName.ToLower() != "checkvalidity" && isRequired) {
                        

                            //jestli je to property pro firmu a pokud je vybrany registracni typ=osoba, tak ignoruj
                            if ((IsFirmField(tconfig.TagProperties[index])) && regType.TrimStart().ToLower().StartsWith("person")) {
                                continue;
                            }
                            
                            // A null address leaves value null, so every required field of this
                            // address type is reported missing. An empty string counts as missing;
                            // a value of any other type never does.
                            object value = null;
                            if (address != null) value = address.GetValue(propertyName);
                            if (value == null || (value is string && (string)value == string.Empty)) {
                                if (p == null) p = new Error();
                                if (p.UserArray == null) p.UserArray = new ArrayList();
                                p.LastException = new EMissingEntry();
                                p.UserArray.Add(tconfig.TagProperties[index].Name);
                            }
                        }
                    }
                }
                // Per-country ZIP rules come from the Shop.InputValidation section, and a country
                // without an entry gets no ZIP check. Regex.IsMatch succeeds on a match anywhere
                // in the string unless the pattern is anchored.
                Hashtable h1 = configManager.ReadValues("Shop.InputValidation");
                if (h1 != null && address != null) {
                    //kontrola validity ZIP kodu pro kazdou zemi zvlast...
                    if (h1.ContainsKey("ZipCode_Country_" + address.CountryTextCode)) {
                        string regex = h1["ZipCode_Country_" + address.CountryTextCode].ToString();
                        if (!System.Text.RegularExpressions.Regex.IsMatch(address.ZipCode, regex)) {
                            if (p == null) p = new Error();
                            if (p.UserArray == null) p.UserArray = new ArrayList();
                            // A ZIP failure overwrites LastException, so a caller reading only
                            // LastException sees ENotValidZipForCountry even when required fields
                            // were missing too. UserArray then also holds "ZipCode".
                            p.LastException = new ENotValidZipForCountry();
                            p.UserArray.Add("ZipCode");
                        }
                    }
                }
            }
            
            return p;
        }

        /// <summary>
        /// Runs the same address check as CheckAddressValidity, but only for properties that
        /// isEmailEntry accepts and without the ZIP validation.
        /// </summary>
        public Error CheckAddressEmailValidity(string config, string regType, string addressType, Address address) {
            Error p=null;
            Tag tconfig=null;
            try {
                tconfig=(Tag) GetConfig(config);
            } catch (EdbItmNotExists) {
            }
            if (tconfig != null) {
                for (int index = 0; index < tconfig.TagProperties.Count; index++) {
                    //tohle je checkovani pro adresy - napr. ContactAddress.Address, ContactAddress.Country
                    //StartsWith abych obsadil treba i pripadne InvoiceAddress.Bank.Account
                    string fieldName=tconfig.TagProperties[index].Name;
                    if (fieldName.ToLower().StartsWith(addressType.ToLower() + ".")) {
                        string propertyName = fieldName.Substring(addressType.Length + 1, fieldName.Length - (addressType.Length + 1));
                        
                        // The email test is applied to the property name after the address prefix
                        // has been stripped, for example "Email" rather than
                        // "ContactAddress.Email".
                        if(!isEmailEntry(propertyName)) continue;
                        
                        bool isRequired=(Boolean)tconfig.TagProperties[index].GetTagPropertyValue();
                        if (fieldName.ToLower() != "checkvalidity" && isRequired) {
                        

                            //jestli je to property pro firmu a pokud je vybrany registracni typ=osoba, tak ignoruj
                            if ((IsFirmField(tconfig.TagProperties[index])) && regType.TrimStart().ToLower().StartsWith("person")) {
                                continue;
                            }
                            
                            object value = null;
                            if (address != null) value = address.GetValue(propertyName);
                            if (value == null || (value is string && (string)value == string.Empty)) {
                                if (p == null) p = new Error();
                                if (p.UserArray == null) p.UserArray = new ArrayList();
                                p.LastException = new EMissingEntry();
                                p.UserArray.Add(tconfig.TagProperties[index].Name);
                            }
                        }
                    }
                    
                }
            }
            
            return p;
        }

        /// <summary>
        /// Delegates to the string overload with the property's name.
        /// </summary>
        private bool IsFirmField(TagProperties tgProperties) {
            bool isFirmField = false;
            //zkus se podivat, jestli je dany prvek property pro firmu
            isFirmField=IsFirmField(tgProperties.Name);

            return isFirmField;
        }

        /// <summary>
        /// A field counts as a firm field when its name starts, case-sensitively, with Subject.Firm
        /// or with the company ID, firm name or tax ID entry of the delivery or invoice address.
        /// Only the start is compared, so "InvoiceAddress.TaxIDCountry" also matches.
        /// </summary>
        private bool IsFirmField(string fieldName) {
            bool isFirmField = false;
            //zkus se podivat, jestli je dany prvek property pro firmu
            isFirmField = fieldName.StartsWith("Subject.Firm");
            if (!isFirmField) {    
                isFirmField = fieldName.StartsWith("DeliveryAddress.CompanyID");
                if (!isFirmField)
                    isFirmField = fieldName.StartsWith("DeliveryAddress.FirmName");
                if (!isFirmField)
                    isFirmField = fieldName.StartsWith("DeliveryAddress.TaxID");
                if (!isFirmField)
                    isFirmField = fieldName.StartsWith("InvoiceAddress.TaxID");
                if (!isFirmField)
                    isFirmField = fieldName.StartsWith("InvoiceAddress.CompanyID");
                if (!isFirmField)
                    isFirmField = fieldName.StartsWith("InvoiceAddress.FirmName");
            }

            return isFirmField;
        }
        #endregion
        //overuje, jestli je nutne doplnit, jinak ne
        public IEnumerable<string> GetRequiredRegistrationFields() {
            // Collects every property of ObligedRegistrationEntries whose Boolean value is true,
            // except names that contain "Firm." anywhere. For example, "Subject.Firm.Name" is left
            // out while "InvoiceAddress.TaxID" stays.
            List<string> requiredFields = new List<string>();
            Tag tconfig = this.GetConfig("ObligedRegistrationEntries") as Tag;
            for (int index = 0; index < tconfig.TagProperties.Count; index++) {
                if ((Boolean) tconfig.TagProperties[index].GetTagPropertyValue()) {
                    if (!tconfig.TagProperties[index].Name.Contains("Firm.")) requiredFields.Add(tconfig.TagProperties[index].Name);
                }    
            }
            return requiredFields;
        }

        /// <summary>
        /// Registration is finished only for a signed-in account that has a Subject and a non-empty
        /// value for every required field. The loop skips CheckValidity, firm fields for
        /// first-subject accounts, the password and any field listed in
        /// PartialRegistration.UncheckedFields.
        /// </summary>
        public bool IsRegistrationFinished() {
            if (IsAnonymousUser)
                return false;
            Account account = BusinessCore.UserSession.UserAccount;
            if (account.Subject == null) {
                //byly zadany jen dulezite udaje o uzivateli bez subjectu
                return false;
            }
            EnumAccountType accType = account.GetAccountType();
            IEnumerable<string> requiredFields = GetRequiredRegistrationFields();
            string[] fieldsToOmit = getUncheckedFieldsForFinishedRegistration();
            foreach (string s in requiredFields) {
                if (s.ToLower() == "checkvalidity") { 
                    // at je to neco jako kontakt address nebo subject.address nebo account
                    // nezabyvej se property CheckValidity, která je také svázaná s property
                    continue;
                }

                //je to osoba, takze ignoruj kontrolu validity poli IC a DIC
                if (accType == EnumAccountType.accountFirstSubject && IsFirmField(s)) {
                    continue;
                }
                // Values are read from the account itself, so a leading "Account." (8 characters)
                // is removed. "Account.Email" becomes "Email", while "Subject.Street" is passed to
                // account.GetValue unchanged.
                string path = s;
                // musi se odendvat "account." na zacatku a pak zkouset vzdycky na jednodulehych objektech
                if (path.ToLower().StartsWith("account.")) 
                    path = path.Substring(8);

                if (path.ToLower() == "password") {
                    // heslo se neda overit, protoze je zasifrovano
                    continue;
                }
                // Only null and the empty string count as unset; any other value, such as zero,
                // counts as filled in.
                object test = account.GetValue(path);
                if (test == null || (test is string && (string)test == "")) {
                    // The omit list is already lower-cased, so the lower-cased path is looked up
                    // in it. The first unset field not on the list ends the check with false.
                    if ( fieldsToOmit==null || Array.IndexOf(fieldsToOmit, path.ToLower()) == -1) { 
                        //mezi fieldsToOmit se nenachazi nazev pole, ktere nyni controlujeme
                        return false;
                    }
                }
            }
            return true;
        }

        // vraci pole nazvu fieldu, ktere NESMI mit valued, aby se nastavila vlajka RegistrationFinish na True
        // hodnoty jsou oddelene ;
        // vraci array[string][lowcase]
        private string[] getUncheckedFieldsForFinishedRegistration() {
            // The list is read from web.config appSettings, and a missing or empty setting returns
            // null, which IsRegistrationFinished treats as nothing omitted. For example,
            // "Subject.Phone;Fax" yields {"subject.phone","fax"}, matched against paths after any
            // "Account." prefix is removed.
            string fieldsValues = System.Web.Configuration.WebConfigurationManager.AppSettings["PartialRegistration.UncheckedFields"];
            if (string.IsNullOrEmpty(fieldsValues)) return null;
            
            return fieldsValues.ToLower().Split(';');
        }

        /// <summary>
        /// Places delim only between items, so {"a","b","c"} with ", " gives "a, b, c" and an empty
        /// list gives an empty string.
        /// </summary>
        public string ListToString(List<string> list, string delim) {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++) {
                sb.Append(list[i]);
                if (i < list.Count - 1)
                    sb.Append(delim);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Tests membership with a case-insensitive ordinal comparison. Neither arr nor its
        /// elements may be null, since the loop calls Equals on each element.
        /// </summary>
        public bool ArrayContains(string[] arr, string str) {
            foreach (string s in arr)
                if (s.Equals(str, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>
        /// Reads the remote address of the current HTTP request, so HttpContext.Current must be
        /// set.
        /// </summary>
        public string ClientIPAddress {
            get {
                return HttpContext.Current.Request.UserHostAddress;
            }
        }

        /// <summary>
        /// Resolves the visitor's country code from the instance field first, then from a session
        /// value stored as code plus "/" plus IP, and finally from the stat logger's IP lookup. The
        /// session value is accepted only when it ends with the current client IP, so a changed
        /// address triggers a fresh lookup. For "XX/" plus an IP of length n, Substring(0, length -
        /// 1 - n) leaves "XX".
        /// </summary>
        public string CountryByIPAddress {
            get {
                if (string.IsNullOrEmpty(_CountryByIPAddress)) {
                    string countryWithIP = LoadDataFromSession("CountryByIPAddress") as string;
                    if (!string.IsNullOrEmpty(countryWithIP) && countryWithIP.EndsWith("/" + ClientIPAddress)) {
                            _CountryByIPAddress = countryWithIP.Substring(0, countryWithIP.Length - 1 - ClientIPAddress.Length);
                    }
                }
                // The lookup runs only when a stat logger exists and an IP is known. A non-empty
                // result is stored in the session; an empty one stores nothing, so the lookup is
                // retried on the next access.
                if (string.IsNullOrEmpty(_CountryByIPAddress) && !string.IsNullOrEmpty(ClientIPAddress) && statLogger != null) {
                    string ip = ClientIPAddress;
                    _CountryByIPAddress = statLogger.GetCountryCodeByIP(ip);
                    if (!string.IsNullOrEmpty(_CountryByIPAddress)) 
                        SaveDataToSession("CountryByIPAddress", _CountryByIPAddress + "/" + ip);
                } 
                return _CountryByIPAddress;
            }
            // Setting the value also writes the code/IP pair to the session, so later reads from
            // the same IP reuse it.
            internal set {
                _CountryByIPAddress = value;
                SaveDataToSession("CountryByIPAddress", value + "/" + ClientIPAddress );
            }
        }
        
        /// <summary>
        /// True when the request's remote address equals one of the addresses DNS returns for this
        /// machine's host name. The answer is computed once per front-end session and stored under
        /// IsLocalHost, so later requests in that session reuse it even if the client address
        /// changes.
        /// </summary>
        public bool IsLocalHost {
            get {
                if (FrontEndSession["IsLocalHost"] == null) {

                    bool test = false;
                    IPHostEntry thisMachine;
                    thisMachine = Dns.GetHostEntry(Dns.GetHostName());

                    IPAddress[] addresses = thisMachine.AddressList;

                    for (int i = 0; i < addresses.Length; ++i) {
                        if (HttpContext.Current.Request.UserHostAddress == addresses[i].ToString()) {
                            test = true;
                            break;
                        }
                    }
                    FrontEndSession.Add("IsLocalHost", test);
                }
                return (bool)FrontEndSession["IsLocalHost"];
            }
        }

        /// <summary>
        /// Instantiates a type named as "Class, Assembly" through its public parameterless
        /// constructor. ResolveType returns null when the class is not found in the loaded
        /// assembly, and that becomes an ArgumentException here.
        /// </summary>
        public object CreateObject(string FullTypeName) {
            Type type = ResolveType(FullTypeName);
            if (type == null)
                throw new ArgumentException("Can't load type " + FullTypeName);

            Type[] consTypes = new Type[0];
            ConstructorInfo cons = type.GetConstructor(consTypes);
            object instance = cons.Invoke(null);

            if (instance == null)
                throw new ArgumentException("Can't instantiate type " + FullTypeName);
            return instance;
        }

        /// <summary>
        /// Resolve type and assembly
        /// </summary>
        /// <param name="typeString">Class_FullName,Namespace_FullName</param>
        /// <returns></returns>
        private Type ResolveType(string typeString) {
            // Splits at the first comma: the class name is before it, and everything after it,
            // including any version or culture parts, goes to Assembly.Load. The string must
            // contain a comma; with none, pos is -1 and Substring(0, -1) throws.
            int pos = typeString.IndexOf(",");
            string classString = typeString.Substring(0, pos).Trim();
            string assemblyString = typeString.Substring(pos + 1).Trim();

            Assembly asm = null;
            try {
                asm = Assembly.Load(assemblyString);
            } catch {
                try {
                    asm = Assembly.Load(assemblyString);
                } catch {
                    throw new ArgumentException("Can't load assembly " + assemblyString);
                }
            }
            // The type lookup ignores case and returns null instead of throwing when the class is
            // missing.
            return asm.GetType(classString, false, true);
        }

        public InShopModuleActionProcessorResult ActionResult {
            get { return actionResult; }
            set { actionResult = value; }
        }

        public Error ActionError {
            get { return actionError; }
            set { actionError = value; }
        }

        /// <summary>
        /// Prefers an explicitly assigned server utility, then the current request's, and returns
        /// null outside any HTTP context, so the manager can also run where no request exists.
        /// </summary>
        public System.Web.HttpServerUtility Server {
            get { 
                if(_Server!=null) {
                    return _Server;
                } else if(HttpContext.Current!=null) {
                    return HttpContext.Current.Server;
                } else {
                    return null;
                }
            }
            set {
                _Server=value;
            }
        }

        /// <summary>
        /// Runs the action for the request and builds the LayoutInfo from its result. A redirected
        /// result gets a bare LayoutInfo carrying only redirect data. Statistics pages and static
        /// pages without layout get a template-less layout with the action's templates applied, and
        /// every other page goes through the cached full layout. Every path ends by copying
        /// LayoutIncluded from the action result.
        /// </summary>
        public LayoutInfo GetLayoutInfo(HttpRequest request) {
            LayoutInfo layoutInfo = null;

            // The result is kept in the actionResult field, so the ActionResult property exposes
            // it to later code in the same request.
            actionResult = GetActionResult(request);
            
            if (!actionResult.Redirected) {
                
                // A welcome page that is a full page request, not an AJAX or image request, resets
                // navigation state. The level returns to the domain default, the product list
                // level is cleared, ParamID_ session entries are removed and search filters are
                // cleared, and then a home hit is logged.
                if (actionResult.HasPageIdentifier("welcome") && !isAjaxRequest() && !isImageRequest()) {
                    if (ActualLevelID != DefaultLevelIDForDomain)
                        SetActualLevelID(DefaultLevelIDForDomain);
                        
                    this.ProductListLevelID = Int32.MinValue;
                    
                    RemoveAllDataFromSessionWithKeyPrefix("ParamID_");
                    
                    if(SearchFilters!=null) SearchFilters.Clear();
                    
                    // Logging is wrapped so that a stat logger failure cannot stop the page from
                    // being built.
                    try {
                        LogActionInfo logActionInfo = new LogActionInfo();
                        statLogger.LogAction("home", logActionInfo);
                    } catch {
                        //nechci aby prihazovalo chybu
                    }
                }

                // Friendly filter results echo the raw request URL back in a response header.
                if (actionResult.ResultData.ContainsKey("IsFriendlyFilter")) {
                    Page.Response.AddHeader("x-friendlyfilter-url", HttpContext.Current.Request.RawUrl); 
                }
                
                if(actionResult.HasPageIdentifier("statistics")
                    || (actionResult.HasPageIdentifier("staticpage") && !actionResult.LayoutIncluded)
                ) {
                    
                    layoutInfo = layoutModule.GetLayoutInfoWithoutTemplates();
                    AssignActionResultToLayoutInfo(layoutInfo, actionResult);
                } else {

                    // if actionresult.TemplatesPath[MAINBAR] != null ... pak se to neresi
                    if (actionResult.PageIdentifier == "staticpage"
                        && (
                                actionResult.TemplatesPath == null
                                || (
                                    actionResult.TemplatesPath["mainbar"] == null 
                                    && actionResult.TemplatesPath["MAINBAR"] == null 
                                    && actionResult.TemplatesPath[GlobalConstants.TemplatePosition.MAINBAR] == null
                                    )
                            )
                    ) {
                            
                        // A static page whose action supplied no main bar template under any
                        // spelling of the key falls back to the static page path stored in the
                        // front-end session.
                        string mainBarPathFromAction = (string)FrontEndSession["ActualStaticPage"];
                        
                        if (!string.IsNullOrEmpty(mainBarPathFromAction)) {
                            if (actionResult.TemplatesPath == null) actionResult.TemplatesPath=new Hashtable();
                            actionResult.TemplatesPath["mainbar"]=mainBarPathFromAction;                              
                        }
                    }

                    // The cache key is the hash code of the layout module's code for this action
                    // and skin, and a new session skips the cache read. On a cache hit
                    // layoutModule.GetLayoutInfo is not called; the active skin is set from
                    // ActualSkinID instead.
                    int code = layoutModule.getLayoutInfoCode(actionResult, this.ActualSkinID).GetHashCode();
                    if (!FrontEndSession.IsNewSession) layoutInfo = (LayoutInfo)LoadDataFromCache(typeof(LayoutInfo), code, BusinessCore.UserSession.IDSession, BusinessCore.ActiveLanguage.IDLanguage);
                    if (layoutInfo == null) {
                        layoutInfo = layoutModule.GetLayoutInfo(actionResult, request);
                        // A null from the layout module means no layout exists for the page
                        // identifier.
                        if (layoutInfo == null) throw new ELayoutForPageIdentifierNotFound();
                    } else {
                        BusinessCore.ActiveSkin = layoutModule.GetSkin(this.ActualSkinID);
                    }
                    if (actionResult.HasPageIdentifier("staticpage")) {
                        AssignActionResultToLayoutInfo(layoutInfo, actionResult);
                    }
                }
                layoutInfo.ReturnNotChanged = actionResult.ReturnNotChanged;
                SaveDataToPageCache("LayoutInfo", layoutInfo);
                layoutInfo.ReturnJSON = actionResult.ReturnJSON;                    
                layoutInfo.ActionResult = new BriefActionResult(actionResult);
            } else {
                // A redirect needs no templates, so a fresh LayoutInfo holds only the JSON flag,
                // redirect status, URL and reason.
                layoutInfo = new LayoutInfo();
                layoutInfo.ReturnJSON = actionResult.ReturnJSON;
                layoutInfo.Redirected = true;
                // The redirect HTTP status is optional and is copied as text only when the action
                // put one in ResultData.
                if(actionResult.ResultData["redirectionhttpstatus"]!=null) layoutInfo.RedirectStatus=actionResult.ResultData["redirectionhttpstatus"].ToString();
                layoutInfo.RedirectUrl = actionResult.RedirectUrl;
                layoutInfo.RedirectReason = actionResult.RedirectReason;
                layoutInfo.ActionResult = new BriefActionResult(actionResult);
            }
            layoutInfo.LayoutIncluded = actionResult.LayoutIncluded; 
            
            return layoutInfo;
        }

        /// <summary>
        /// Builds a layout code from the skin ID, the page identifier and the text "True",
        /// appending "#devmode" in develop mode so develop and normal layouts get different codes.
        /// Skin 3 with "basket" gives "3basketTrue".
        /// </summary>
        public string getLayoutInfoCode(string PageIdentifier, int IDSkin) {
            string codebase = IDSkin.ToString() + PageIdentifier + "" + true;
            if (this.IsDevelopMode) 
                codebase += "#devmode";
            return codebase;
        }

        /// <summary>
        /// Fetches the layout for a page identifier outside the action flow and records its main
        /// bar template in LastMainTemplate.
        /// </summary>
        public LayoutInfo GetLayoutInfo(string pageIdent, HttpRequest request) {
            LayoutInfo layoutInfo = null;
            // This overload's cache key hashes only the skin ID plus the identifier, unlike the
            // action-based overload, which hashes the layout module's code.
            int code = (this.ActualSkinID.ToString() + pageIdent).GetHashCode();
            layoutInfo = (LayoutInfo)LoadDataFromCache(typeof(LayoutInfo), code, BusinessCore.UserSession.IDSession, BusinessCore.ActiveLanguage.IDLanguage);
            if (layoutInfo == null) {
                layoutInfo = layoutModule.GetLayoutInfo(new InShopModuleActionProcessorResult(true, pageIdent), request);
                if (layoutInfo == null) throw new ELayoutForPageIdentifierNotFound();
            }
            
            if (layoutInfo!=null) LastMainTemplate = GetMainBar(layoutInfo);
            else {
                BusinessCore.ActiveSkin = layoutModule.GetSkin(this.ActualSkinID);
            }

            return layoutInfo;
        }

        /// <summary>
        /// Returns the main bar template path, or an empty string when the layout has none.
        /// </summary>
        private string GetMainBar(LayoutInfo layoutInfo) {
            if (layoutInfo.ContainsTemplate("mainbar")) return (string)layoutInfo.TemplatesPath["mainbar"];
            return string.Empty;
        }

        /// <summary>
        /// Copies each template position from the action result onto the layout. A value that is a
        /// bare file name, with no directory part, is expanded for that position through
        /// GetTemplatePath using the current template set and variant, while MAINBAR_ORIG keeps its
        /// value as given. The mainbar entry also seeds MAINBAR_ORIG with its unexpanded value
        /// unless the layout already has one.
        /// </summary>
        private void AssignActionResultToLayoutInfo(LayoutInfo result, InShopModuleActionProcessorResult actionResult) {
            if (actionResult.TemplatesPath != null) {
                foreach (System.Collections.DictionaryEntry p in actionResult.TemplatesPath) {
                    string key=p.Key.ToString();
                    string se;
                    if (p.Value != null) se= p.Value.ToString(); else se=string.Empty;
                    string path=se;
                    if (se.Equals(System.IO.Path.GetFileName(se), StringComparison.OrdinalIgnoreCase)) {
                        //If path is the same as FileName ... no subdirs were set or read from db
                        if (key.ToUpper()!="MAINBAR_ORIG") { //neprepisovat origin
                            // Every key other than MAINBAR_ORIG must name a TemplatePosition (case
                            // ignored), or Enum.Parse throws.
                            GlobalConstants.TemplatePosition Pos = (GlobalConstants.TemplatePosition)Enum.Parse(typeof(GlobalConstants.TemplatePosition), key, true);
                            se = GetTemplatePath(se, Pos, ActualTemplateSetDirectory, this.ActualTemplateSetVariant);
                        }
                    }
                    result.UpdateTemplateByUsageType(key, se);
                    if (key.ToLower() == "mainbar" && result.TemplatesPath["MAINBAR_ORIG"] == null ) //nastav i mainbar_orig
                        result.UpdateTemplateByUsageType("MAINBAR_ORIG", path);
                }
                // An explicit MAINBAR_ORIG from the action overrides the one derived from mainbar
                // above.
                if (actionResult.TemplatesPath["MAINBAR_ORIG"] != null) result.TemplatesPath["MAINBAR_ORIG"] = actionResult.TemplatesPath["MAINBAR_ORIG"];
            }
        }

        /// <summary>
        /// Loads a template from the current template set. When the item does not exist, EMAIL
        /// templates fall back to the default template set and other misses rethrow
        /// EdbItmNotExists. Any other exception yields null.
        /// </summary>
        public object GetTemplate(string PageIdentifierName, string TemplateUsageTypeName) {

            // A template set ID of zero or less means no set is active yet, so the active skin is
            // set up first.
            if (!(ActualTemplateSetID > 0)) SetActiveSkinToBusinessCore(false);
            try {
                return layoutModule.GetTemplate(ActualTemplateSetID, PageIdentifierName, TemplateUsageTypeName);
            } catch (EdbItmNotExists) {
                if(TemplateUsageTypeName.ToUpper()=="EMAIL" && layoutModule.DefaultTemplateSetID > 0)
                    return layoutModule.GetTemplate(layoutModule.DefaultTemplateSetID, PageIdentifierName, TemplateUsageTypeName);
                else throw;
            } catch (Exception) { 
                //with GetTemplate - neni moc dulezite, kdyz to nenajde
                return null;
            }
        }

        /// <summary>
        /// Uses the current template set variant.
        /// </summary>
        public string GetTemplatePath(string TemplatePath, GlobalConstants.TemplatePosition TemplatePosition, string TemplateSetDirectory) {
            return GetTemplatePath(TemplatePath, TemplatePosition, TemplateSetDirectory, this.ActualTemplateSetVariant);
        }

        /// <summary>
        /// Decides which template sources the layout module may use and delegates the lookup to it.
        /// Designer mode disables precompiled templates, and query string standardtemplates=1
        /// disables both standard and precompiled ones. Otherwise precompiledtemplates=0 disables
        /// precompiled templates; without that parameter they are used only outside develop mode.
        /// Any failure is rethrown with the template path appended to the message and the original
        /// kept as inner exception.
        /// </summary>
        public string GetTemplatePath(string TemplatePath, GlobalConstants.TemplatePosition TemplatePosition, string TemplateSetDirectory, string TemplateSetVariant) {
            bool allowStandardTemplates = true;
            bool allowPrecompiledTemplates = true;
            if (this.IsDesignerMode) allowPrecompiledTemplates = false; //v designeru vzdycky neprecompiluj ...
            try {
                if (HttpContext.Current != null && HttpContext.Current.Request != null) {
                    // Reading the query string is guarded, so a request that cannot be read leaves
                    // the defaults in place.
                    try {
                        if (HttpContext.Current.Request.QueryString != null) {
                        }
                        string val = HttpContext.Current.Request.QueryString["standardtemplates"];
                        if (!string.IsNullOrEmpty(val) && val == "1") {
                            allowStandardTemplates = false;
                            allowPrecompiledTemplates = false;
                        }
                        if (allowPrecompiledTemplates) {
                            val = HttpContext.Current.Request.QueryString["precompiledtemplates"];
                            if (!string.IsNullOrEmpty(val) && val == "0") {
                                allowPrecompiledTemplates = false;
                            } else allowPrecompiledTemplates = !IsDevelopMode;
                        }
                    } catch (Exception) { 
                    }
                }
                return layoutModule.GetTemplatePath(TemplatePath, TemplatePosition, TemplateSetDirectory, TemplateSetVariant, allowStandardTemplates, allowPrecompiledTemplates, IsDevelopMode);
            } catch (System.Exception ex) {
                throw new Exception(ex.Message + ", Path: " + TemplatePath, ex);
            }
        }

        public string RenderFromTemplate(string TemplatePath) {
            return RenderFromTemplate(TemplatePath, null);
        }

        /// <summary>
        /// Renders a template to a string. Within a page request the current ShopBasePage loads and
        /// renders it; otherwise a temporary ShopBasePage is created for the job. asTxt, when
        /// given, sets whether the page treats the template as text. Rendering errors go to
        /// SetLastError, and because RetVal is set only after rendering succeeds, an empty string
        /// is returned.
        /// </summary>
        public string RenderFromTemplate(string TemplatePath, bool? asTxt) {
            TimeLogStart("RenderFromTemplate " + TemplatePath);
            // CurrentTemplate points at this path during the render and is restored in the outer
            // finally, but only when the saved value was not empty.
            string templateCopy = this.CurrentTemplate;
            string forcedTemplate = LoadDataFromPageCache("forceincludetemplate") as string;
            CurrentTemplate = TemplatePath;
            try {
                string RetVal = string.Empty; 
                StringBuilder stringBuilder = new StringBuilder();
                System.IO.StringWriter stringWriter = new System.IO.StringWriter(stringBuilder);
                HtmlTextWriter htmlTextWriter = new HtmlTextWriter(stringWriter);
                    try {
                        if (System.Web.HttpContext.Current != null 
                            && System.Web.HttpContext.Current.Handler != null 
                            && System.Web.HttpContext.Current.Handler is System.Web.UI.Page
                        ) {
                            // When the handler is a Page but not a ShopBasePage, nothing is
                            // rendered and the result is an empty string.
                            ShopBasePage templatePage = System.Web.HttpContext.Current.Handler as ShopBasePage;
                            if (templatePage != null) {
                                // The manager is published in HttpContext.Items under ShopManager,
                                // added only if not already present.
                                if (!HttpContext.Current.Items.Contains("ShopManager")) HttpContext.Current.Items.Add("ShopManager", this);
                                templatePage.IsTextTemplate = false;
                                if (asTxt.HasValue) templatePage.IsTextTemplate = asTxt.Value;
                                ITemplate template = templatePage.LoadTemplate(TemplatePath);
                                // The template is instantiated in a container that is briefly
                                // added to the page so its controls render within the page. The
                                // container is then removed, leaving the page's control tree as
                                // before.
                                Container container = new Container(templatePage);
                                template.InstantiateIn(container);
                                templatePage.Controls.Add(container);
                                container.RenderControl(htmlTextWriter);
                                templatePage.Controls.Remove(container);
                            }
                        } else {
                            ShopBasePage templatePage = new ShopBasePage();
                            templatePage.ShopManager = this;
                            templatePage.IsTextTemplate = false;
                            if (asTxt.HasValue) templatePage.IsTextTemplate = asTxt.Value;
                            // A fresh page may have no virtual path, and "~/" gives it the
                            // application root.
                            if (string.IsNullOrEmpty(templatePage.AppRelativeVirtualPath))
                                templatePage.AppRelativeVirtualPath = "~/";
                            System.Web.IHttpHandler oldHandler = null;
                            if (System.Web.HttpContext.Current != null) oldHandler = System.Web.HttpContext.Current.Handler;
                            if (System.Web.HttpContext.Current != null) {
                                // Outside a page request a temporary page becomes the handler; the
                                // old handler is restored, also when rendering throws.
                                System.Web.HttpContext.Current.Handler = templatePage;
                                if (!HttpContext.Current.Items.Contains("ShopManager")) HttpContext.Current.Items.Add("ShopManager", this);
                            }
                            try {
                                ITemplate template = templatePage.LoadTemplate(TemplatePath);
                                Container container = new Container(templatePage);
                                template.InstantiateIn(container);
                                templatePage.Controls.Add(container);
                                container.RenderControl(htmlTextWriter);
                                templatePage.Controls.Remove(container);
                            } finally {
                                if (System.Web.HttpContext.Current != null) System.Web.HttpContext.Current.Handler = oldHandler;
                            }
                        }
                        RetVal = stringBuilder.ToString();
                        // The forced template is removed from the page cache before it is
                        // rendered, so the recursive call does not include it again. Its output is
                        // inserted before the closing body tag.
                        if (!string.IsNullOrEmpty(forcedTemplate) && !this.IsForcedTemplateIncluded) {
                            this.RemovePageCache("forceincludetemplate");
                            string forcedTemplateIncl = this.RenderFromTemplate(forcedTemplate);
                            if (!string.IsNullOrEmpty(forcedTemplateIncl)) {
                                RetVal = InsertAtBodyEnd(RetVal, forcedTemplateIncl);
                            }
                        }
                    } catch (System.Exception ex) {
                        SetLastError(ex);
                    } finally {
                        stringWriter.Dispose();
                        htmlTextWriter.Dispose();
                    }
                    return RetVal;
            } finally {
                if (!string.IsNullOrEmpty(templateCopy)) CurrentTemplate = templateCopy;
                TimeLogStop("RenderFromTemplate " + TemplatePath);
            }
        }

        /// <summary>
        /// Inserts incl before the first &lt;/body&gt;, or failing that before the first
        /// &lt;/html&gt;, matching case-insensitively, and appends it when neither is found. An
        /// index of 0 counts as not found, so a source starting with &lt;/body&gt; gets incl at its
        /// end. An empty source returns incl alone.
        /// </summary>
        private string InsertAtBodyEnd(string source, string incl) {
            if (string.IsNullOrEmpty(source)) return incl;
            int idx = source.ToLower().IndexOf("</body>");
            if (idx > 0) {
                return source.Insert(idx, incl);
            } else {
                idx = source.ToLower().IndexOf("</html>");
                if (idx > 0) return source.Insert(idx, incl);
                else return source + incl;
            }
        }

        /// <summary>
        /// When this flag is true, RenderFromTemplate does not add the forced template.
        /// </summary>
        private bool IsForcedTemplateIncluded { get { return _forcedTemplateIncluded; } }

    }
}
