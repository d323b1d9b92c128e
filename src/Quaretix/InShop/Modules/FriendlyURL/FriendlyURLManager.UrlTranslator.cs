/*
 * Translates between friendly URLs and native URLs in both directions for the shop's URL
 * rewriting. URLDataToFriendlyURL builds a friendly URL from a URLData_Ex. It fills in the
 * language abbreviation, the level path, the product name and any action or script segment, then
 * combines the path parts and appends the leftover query parameters. The public translators go the
 * other way: they parse an incoming URL with FriendlyURLToURLData and weigh its UrlErrors flags
 * against Settings through UrlCorrectionRequired or ContinuityUrlCorrectionRequired. Where a
 * correction applies, they strip some query parameters and compute a redirect target; otherwise
 * they compute a native URL. Most entry points give up and return false unless
 * IsPreparedForTranslating holds.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules.FriendlyURL.Micromodules;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web.Configuration;
using System.Web;
using Quaretix.InShop.Modules.FriendlyURL.ContinuityURL;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;


namespace Quaretix.InShop.Modules.FriendlyURL
    {
    #region FriendlyURLManager

    /// <summary>
    /// Převádí mezi friendly URL a skutečnými URL adresami.
    /// </summary>
    /// 
    public partial class FriendlyURLManager : IFriendlyURLManager, IDisposable
    {

        /// <summary>
        /// Převádí URL data na friendly URL.
        /// Při Infrastructure=null je uvažován defaultní jazyk.
        /// </summary>
        /// <param name="Data">Data, z kterých se generuje pekná adresa.</param>
        /// <param name="URLEncode">Určuje, zda se mají části adresy URL-enkódovat.</param>
        /// <param name="URL">Pekná URL adresa, která odpovídá daným datum.</param>
        /// <param name="Infrastructure">Instance Infrastructury pro vyčítání jazyka, aktivní úrovně apod..</param>
        private bool URLDataToFriendlyURL(URLData_Ex Data, InShopModuleInfrastructure Infrastructure, bool URLEncode, FriendlyURLSettings Settings, out URLParser URL, bool ForcedDebugLog)
            {

            // The out parameter is assigned before any check, so callers receive an empty parser
            // rather than null on every false return.
            URL = new URLParser();


            // Without data or settings nothing can be built, so translation fails at once.
            if (Data == null || Settings == null)
                {
                return false;
                }

                //
                //pokud nebyl zadan jazyk, tak ho nastav na defaultní = webová stránka se zobrazí defaultní
                // -> pekna URL bude bez /jazyk-name/
                //
                if (Data.LanguageID == null)
                    {
                    // With no LanguageID, the language is taken from the infrastructure's
                    // ActiveLanguage, falling back to GetDefaultLanguage. Without an
                    // infrastructure or business core, or if both lookups give null, LanguageID
                    // stays null.
                    if (Infrastructure != null)
                        {
                        if (Infrastructure.BusinessCore != null)
                            {
                            //
                            //z Infrastruktury si aktuální jazyk
                            //
                            Language lang = Infrastructure.BusinessCore.ActiveLanguage;
                            //
                            //pokud není definován =>
                            //
                            if (lang == null)
                                {

                                lang = Infrastructure.BusinessCore.GetDefaultLanguage();
                                }

                            if (lang != null)
                                {
                                Data.LanguageID = lang.IDLanguage;
                                }
                            }
                        }


                    }


                //
                //zjisti zkratku jazyka, pokud ma byt soucasti pekne URL
                //
                bool languageAbbrevNeeded = Data.RefersTo.Value == ReferenceType.Language || Data.RefersTo.Value == ReferenceType.Product
                    || (Data.RefersTo.Value == ReferenceType.Action && Data.UrlRule.ActionRule.ActionObjectType == URLActionDataRule.ActionObjectTypeEnum.Product);
                // An abbreviation is computed only for Language and Product targets and for
                // actions whose object type is Product. For NonDefaultOnly it is added only when
                // the default language's ID differs from Data.LanguageID; e.g. default 1 and
                // LanguageID 2 adds it, LanguageID 1 does not.
                if (languageAbbrevNeeded)
                    {
                    // With NonDefaultOnly and no infrastructure the default language is assumed,
                    // so no abbreviation is added.
                    if (Settings.LanguageInFriendlyUrl == UseLanguageInUrl.Always
                        || (Settings.LanguageInFriendlyUrl == UseLanguageInUrl.NonDefaultOnly && Infrastructure != null && Infrastructure.BusinessCore != null && Infrastructure.BusinessCore.GetDefaultLanguage().IDLanguage != Data.LanguageID))
                        {
                        // The abbreviation comes from the languages catalogue and is passed
                        // through NormalizeName with the current settings before it is stored; a
                        // null LanguageID leaves LanguageAbbrev untouched.
                        if (Data.LanguageID.HasValue)
                            {
                            Data.LanguageAbbrev = NormalizeName(_LanguagesCatalogue.TryTranslateToLanguageAbbrev(Data.LanguageID.Value), Settings);
                            }
                        }
                    }


                // For a level, the path of the level and its parents is built; a null ID is passed
                // on as -1, and an Object that is not a Level is passed as null.
                if (Data.RefersTo.Value == ReferenceType.Level)
                    {
                    string path;
                    //
                    //gets Level Name (and its Parents names) - one part of link
                    //
                    if (!CreateFriendlyURLPath(Data.Object as Level, Data.ID ?? -1, Data.LanguageID, ReferenceType.Level, URLEncode, Settings, Infrastructure, out path, ForcedDebugLog))
                        {
                        //
                        //Level nenalezen, neplatne ID, nejspise je INREGISTRI vyrazne zarogovan zaznam
                        //


                        if (50 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                            {
                            // The guard before each DebugLog.Write writes the message only when
                            // the current logging priority is at or below the given number (here
                            // 50), or when the request forces debug logging.
                            DebugLog.Write("Nepodarilo se vytvorit cestu ke kategorii: " + (Data.ID ?? -1), ForcedDebugLog);
                            }

                        // A level whose path cannot be built makes the whole translation fail, so
                        // no partial URL is returned.
                        return false;
                        }
                    //
                    //pripoj priponu ke kategoriim
                    //
                    if (Settings.ExtensionForLevels && !string.IsNullOrEmpty(Settings.Extension) && path != null)
                        {
                        // A dot is added only when missing, so path "elektro" with extension
                        // "html" becomes "elektro.html", and "elektro." also becomes
                        // "elektro.html" with no doubled dot.
                        if (!path.EndsWith("."))
                            path += '.';
                        path += Settings.Extension;
                        }
                    // LevelFriendlyPath is set only when the level path was built; a null path
                    // skips the extension but is still stored.
                    Data.LevelFriendlyPath = path;
                    }


                //
                //Actions - translation into friendly url
                //
                int productId = -1;
                // Holds the output of the action or script rule further down.
                string str = null;


                if (Data.RefersTo.Value == ReferenceType.Action)
                    {
                    // The returned bool is ignored; the product branch below treats any productId
                    // other than -1 as an action that points to a product.
                    Data.UrlRule.ActionRule.IsProductObjectType(Data.LanguageID.Value, Data.QueryStringParams, out productId);
                    }

                //
                //pridej vsechny ke kategorii vazane adresárové skupiny do pekne URL
                //
                if (Data.RefersTo.Value == ReferenceType.Product || productId != -1)
                    {
                    // A plain product target supplies its own object and ID; for an action
                    // pointing to a product, the object stays null and the ID extracted from the
                    // action is used.
                    Product p = null;
                    int id = productId;
                    if (Data.RefersTo.Value == ReferenceType.Product)
                        {
                        p = (Product)Data.Object;
                        id = Data.ID ?? -1;
                        }
                    string productName;
                    int lastestfoundParentLevelID;
                    Level parentLevel;
                    string s;

                    //
                    //gets Product Friendly Name (urlkey) - one part of link
                    //
                    if (!CreateFriendlyURLProductName(p, id, Data.LanguageID, URLEncode, Data.IsCanonical ?? false, Settings, Infrastructure, out productName, out lastestfoundParentLevelID, out parentLevel, out s, ForcedDebugLog))
                        {
                        if (50 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                            {
                            DebugLog.Write("Nepodarilo se vytvorit pekne jmeno vyrobku: " + (Data.ID ?? -1), ForcedDebugLog);
                            }
                        return false;
                        }

                    // Besides the name, CreateFriendlyURLProductName reports the last found parent
                    // level and its ID, which are stored here for the path step below.
                    Data.ProductFriendlyName = productName;
                    //
                    //poznamenej ID a instanci Levelu ke kteremu vyrobek patri
                    //
                    Data.ProductParentLevelID = lastestfoundParentLevelID;
                    Data.ProductParentLevel = parentLevel;



                    //
                    //gets Product Level Name (a names of its Parents) - one part of link
                    //
                    string path;
                    // The product's URL path comes from its parent level as reported above, not
                    // from any level carried in the incoming data.
                    if (!CreateFriendlyURLPath(Data.ProductParentLevel, Data.ProductParentLevelID, Data.LanguageID, ReferenceType.Product, URLEncode, Settings, Infrastructure, out path, ForcedDebugLog))
                        {
                        if (50 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                            {
                            DebugLog.Write("Nepodarilo se vytvorit peknou cestu k vyrobku: " + (Data.ID ?? -1), ForcedDebugLog);
                            }
                        return false;
                        }
                    Data.LevelFriendlyPath = path;

                    // RefersTo is switched to Product only for the duration of the combine call,
                    // so that an action pointing to a product is formatted like a product.
                    if (productId != -1)
                        {
                        Data.RefersTo = ReferenceType.Product;
                        }
                    try
                        {
                        Data.ProductFriendlyText = CombineFriendlyProductNameParts(Data, Settings, URLEncode);
                        }
                    finally
                        {
                        // Restores Action inside finally even if combining throws, because the
                        // action branch below depends on RefersTo being Action.
                        if (productId != -1)
                            {
                            Data.RefersTo = ReferenceType.Action;
                            }
                        }


                    // With the ID-in-query-string format, the product ID is added under the
                    // configured name unless that key already exists. A null ID only logs a
                    // high-priority hint.
                    if (Settings.ProductIDFormat == ItemIDInUrlType.ItemIDInQueryString)
                        {
                        if (!Data.ID.HasValue)
                            DebugLog.Write("HINT! ID výrobku je null - nelze ", LoggingPriority.HIGH, ForcedDebugLog);
                        else if (!Data.QueryStringParams.ContainsKey(Settings.ProductIDInQueryStringParamName))
                            {

                            if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                {
                                DebugLog.Write("Přidávám do QS ID výrobku " + Data.ID.Value, ForcedDebugLog);
                                }

                            Data.QueryStringParams.Add(Settings.ProductIDInQueryStringParamName, Data.ID.Value.ToString());
                            }
                        }
                    }

                if (Data.RefersTo.Value == ReferenceType.Action)
                    {

                    // A product-type action appends its output to the product text, e.g. "phone-x"
                    // plus "reviews" gives "phone-x/reviews". Any other action output replaces
                    // LevelFriendlyPath.
                    if (Data.UrlRule.ActionRule.ApplyRuleToFriendlyURL(Data.LanguageID.Value, Data.QueryStringParams, out str))
                        {
                        if (Data.UrlRule.ActionRule.ActionObjectType == URLActionDataRule.ActionObjectTypeEnum.Product)
                            {
                            //pouze pridej, protoze vyrobek byl jiz davno pridan ji drive                            
                            if (!string.IsNullOrEmpty(Data.ProductFriendlyText))
                                Data.ProductFriendlyText += "/" + str;
                            else
                                Data.ProductFriendlyText = str;

                            }
                        else
                            {
                            Data.LevelFriendlyPath = str;
                            }
                        }
                    else
                        {
                        if (50 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                            {
                            DebugLog.Write("Nepodarilo se vytvorit peknou cestu k akci: " + Data.UrlRule.ActionRule.ToString(), ForcedDebugLog);
                            }
                        // An action whose rule cannot produce a friendly URL fails the whole
                        // translation.
                        return false;

                        }
                    }

                //
                //pridej nazev konkretni skriptu na zacatek friendly URL, vyhodi soubor
                //
                if (Data.RefersTo.Value == ReferenceType.Script)
                    {
                    // For a script, the rule output becomes the level path; failure to apply the
                    // rule fails the translation.
                    if (Data.UrlRule.ScriptRule.ApplyRuleToFriendlyURL(Data.LanguageID.Value, Data.QueryStringParams, out str))
                        {
                        Data.LevelFriendlyPath = str;
                        }

                    else
                        {
                        if (50 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                            {
                            DebugLog.Write("Nepodarilo se vytvorit peknou cestu pro script: " + Data.UrlRule.ScriptRule.ToString(), ForcedDebugLog);
                            }
                        return false;
                        }
                    }
                //
                //Generuj pekne URL, napr. /default/Elektro
                //                                                
                URL.Path = CombineFriendlyPathParts(Data, Settings, URLEncode);


                // The URL becomes absolute only when both host and protocol are non-empty. Port is
                // copied as is, and IsRelative defaults to false when RelativeAddress is null.
                if (!string.IsNullOrEmpty(Data.Host) && !string.IsNullOrEmpty(Data.Protocol))
                    {
                    if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        {
                        DebugLog.Write("Data obsahuji pole host, proto prekladam na absolutni adresu.", ForcedDebugLog);
                        }
                    URL.IsRelative = Data.RelativeAddress ?? false;
                    URL.Protocol = Data.Protocol;
                    URL.Host = Data.Host;
                    URL.Port = Data.Port;
                    }




                //
                //Pridej QueryString
                //
                //
                //pridej zbyle klice, ktere nebyly prevedeny do friendly URL
                //pokud tam to jeste nejsou
                //
                if (Data.QueryStringParams != null)
                    {
                    // Every parameter still in the data is copied, including those added above
                    // such as the product ID. A null value becomes an empty string. With URLEncode
                    // both key and value are escaped, e.g. "a b" becomes "a%20b".
                    foreach (string StrKey in Data.QueryStringParams.Keys)
                        {
                        string s1;
                        object vobj = Data.QueryStringParams[StrKey];
                        if (vobj == null)
                            {
                            s1 = string.Empty;
                            }
                        else
                            {
                            s1 = vobj.ToString();
                            }


                        string s_key = StrKey;
                        if (URLEncode)
                            {
                            s_key = Uri.EscapeDataString(s_key);
                            s1 = Uri.EscapeDataString(s1);
                            }



                        URL.QueryStringItems.Add(s_key, s1);
                        }
                    }

                //
                //jazyk preved na hodnotu queryparametru a pridej ho
                //Pokud jsme ji neaplikovali v urovni /root/level/Knihy/
                //
                if (Data.RefersTo.Value != ReferenceType.Language && Data.RefersTo.Value != ReferenceType.Product)
                    {
                    // The language goes into the query string only for targets other than Language
                    // and Product, when the setting is not Never and the format is query string.
                    // The abbreviation is escaped even when URLEncode is false.
                    if (Settings.LanguageInFriendlyUrl != UseLanguageInUrl.Never && Settings.LanguageFormat == LanguageInUrlType.LanguageAsQueryString) 
                        {
                        if (!string.IsNullOrEmpty(Data.LanguageAbbrev))
                            {
                            if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                {
                                DebugLog.Write("Přidávám QS parametr jazyka: " + Settings.LanguageInQueryStringParamName + "=" + Data.LanguageAbbrev, ForcedDebugLog);
                                }

                            URL.QueryStringItems.Add(Settings.LanguageInQueryStringParamName, Uri.EscapeDataString(Data.LanguageAbbrev));
                            }
                        }
                    }

            return true;
            }




            #region PUBLIC API



            #region IURLTranslator implementation (HEART OF THIS MODULE)


        /// <summary>
        /// Fetches data to given continuity friendly url
        /// 
        /// When it fails it returns false, otherwise Data contains translation.
        /// </summary>
        public bool ContinuityURLToDataURL(URLParser ContinuityURL, out URLData_Ex Data)
        {
            // Data stays null when any of the gates below fails.
            Data = null;
    
            // Continuity translation requires a configured and enabled continuity component, and a
            // manager that is ready to translate.
            if (_continuityURL==null) return false;
            if (!_continuityURL.Enabled) return false;
            if (!IsPreparedForTranslating)
            {
            return false;
            }

                // Parses with the flag pair true, false, where the native-URL translators pass
                // false, true.
                if (FriendlyURLToURLData(ContinuityURL, Settings, true, false, out Data))
                    {
                //kontrola malformovaneho URL
                if (Data.UrlErrors.IsContinuityURL)
                        {

                        // The correction check only decides whether disallowed query parameters
                        // are stripped and the problems logged; true is returned either way.
                        if (ContinuityUrlCorrectionRequired(Data))
                            {
                        bool ForcedDebugLog = ContinuityURL.ForcedDebugLog;
                            
                        RemoveUndesirableQuerystringParameters(Data);

                        #region native debug
                        if (100 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                            {
                            // Collects the names of the set error flags, joined with ", " into
                            // e.g. "MalformedUrl, BadLetterCase" for the log line.
                            List<string> errors = new List<string>(6);
                            if (Data.UrlErrors.MalformedUrl)
                                errors.Add("MalformedUrl");
                            if (Data.UrlErrors.BadLetterCase)
                                errors.Add("BadLetterCase");
                            if (Data.UrlErrors.OnlyPartialPathFound)
                                errors.Add("OnlyPartialPathFound");
                            if (Data.UrlErrors.UnpreferredInLevel)
                                errors.Add("UnpreferredInLevel");
                            if (Data.UrlErrors.UnpreferredName)
                                errors.Add("UnpreferredName");

                            string s = string.Join(", ", errors.ToArray());
                            DebugLog.Write("Presmerovani Continuity URL " + ContinuityURL.ToString() + " obsahuje nedostatky " + s + ". Cilovy objekt " + Data.RefersTo + ", ID=" + Data.ID, ForcedDebugLog);
                            }
                        #endregion
                            }
                        // Data now carries the continuity translation; callers must take it from
                        // the out parameter.
                        return true;
                        }
                    }//kontrola malformovaneho URL






                //return URLData  -o kus vyssi je operace prevodu, po jejim uspesnem dokonceni je nutne prevzit vystup z Data[out]
                return false;
        }



            /// <summary>
            /// Vrací nativní URL, která odpovídá danému řetězci s friendly URL adresou.
            /// </summary>
            /// <param name="FriendlyURL">FriendlyURL řetězec.</param>
            /// <param name="NativeURL">Nativní URL protějšek k FriendlyURL adrese.</param>
            [Obsolete()]
            public bool FriendlyURLToNativeURL(String FriendlyURL, out String NativeURL)
                {
                // NativeURL is null on every failure except when the manager is not ready, where
                // the input is echoed back.
                NativeURL = null;

                // Checked before IsPreparedForTranslating is read, so an uninitialized manager is
                // caught first.
                CheckIsInitialized();
                if (IsPreparedForTranslating)
                    {
                    var URL = new URLParser(FriendlyURL);
                    URLData_Ex Data;
                    if (this.FriendlyURLToURLData(URL, Settings, false, true, out Data))
                        {

                        // When the parsed URL needs correction, the redirect target built from the
                        // object's ID and converted item type is returned as the result instead of
                        // a native URL.
                        if (UrlCorrectionRequired(Data))
                            {

                            RemoveUndesirableQuerystringParameters(Data);

                            Quaretix.InShop.Modules.UrlRewriteMicropipeline.RedirectionType RedirType;
                            // The computed redirect address is returned in NativeURL.
                            URLParser URL_V2 = GetUrlForRedirectionToFriendlyUrlPrivate(Data.ID.Value.ToString(), this.ConvertItemTypeForRedirectionToFriendlyUrl((ReferenceType)Data.RefersTo), Data.QueryStringParamsAsDictionary, out RedirType);
                            // SafeToString is used so that a null redirect parser yields no
                            // exception here.
                            NativeURL = Quaretix.InShop.Misc.General.StringUtils.SafeToString(URL_V2);


                            return true;
                            }
                        else
                            {
                            URLParser purl;
                            // Without a correction, the parsed data is turned into the native URL
                            // that serves the request.
                            if (this.URLDataToNativeURL(Data, Settings, out purl))
                                {
                                NativeURL = purl.ToString();
                                return true;
                                }
                            else
                                {
                                return false;
                                }
                            }


                        }//if(InicializaceURLData)
                    else
                        {
                        return false;
                        }
                    }
                else
                    {
                    // A manager not ready to translate echoes the input but still reports failure.
                    NativeURL = FriendlyURL;
                    return false;
                    }




                }


            /// <summary>
            /// Převádí Continuity URL na Friedly URL pomocí parametru infrastructure, pokud je validní.
            /// </summary>
            public bool ContinuityURLToFriendlyURL(String FriendlyURL, object infrastructure, out String NewFriendlyURL)
                {
                CheckIsInitialized();
                if (IsPreparedForTranslating)
                    {
                    // The out value starts empty, so failures after this point return an empty
                    // string, not null.
                    NewFriendlyURL = string.Empty;

                    URLData_Ex URLData;
                    URLParser ContinuityURL = new URLParser(FriendlyURL);
                    // ContinuityURLToDataURL has already run the same correction check and may
                    // have stripped query parameters from URLData.
                    if (ContinuityURLToDataURL(ContinuityURL, out URLData))
                        {

                        if (ContinuityUrlCorrectionRequired(URLData))
                            {

                            // Corrected continuity URLs are answered with the redirect target for
                            // the object's ID and type.
                            RemoveUndesirableQuerystringParameters(URLData);

                            Quaretix.InShop.Modules.UrlRewriteMicropipeline.RedirectionType RedirType;
                            // As in the obsolete overload, the computed redirect address is
                            // returned in NewFriendlyURL.
                            URLParser URL = GetUrlForRedirectionToFriendlyUrlPrivate(URLData.ID.Value.ToString(), this.ConvertItemTypeForRedirectionToFriendlyUrl((ReferenceType)URLData.RefersTo), URLData.QueryStringParamsAsDictionary, out RedirType);
                            NewFriendlyURL = URL.Url;

                            return true;
                            }
                        else
                            {
                            URLParser url;
                            // The infrastructure is cast with as, so any other type becomes null
                            // and URLDataToFriendlyURL then skips its language lookups. The URL is
                            // built unencoded.
                            if (this.URLDataToFriendlyURL(URLData, infrastructure as InShopModuleInfrastructure, false, Settings, out url , ContinuityURL.ForcedDebugLog))
                                {
                                NewFriendlyURL = url.Url;
                                return true;
                                }
                            else
                                {
                                return false;
                                }
                            }


                        }//if(InicializaceURLData)
                    else
                        {
                        return false;
                        }


                    }
                else
                    {
                    // A manager not ready to translate echoes the input and reports failure.
                    NewFriendlyURL = FriendlyURL;
                    return false;
                    }
                }

            /// <summary>
            /// Pokuse se najit zaznam s konkretnim ID a ReferresTo v MasterID v databazi.
            /// T.j. metoda je podobna FriendlyURLToURLData, jen za jinych okolnosti.
            /// </summary>
            public bool OldURLToFriendlyURL(String FriendlyURLPathAndQuery, object Infrastructure, out String NewFriendlyURL)
                {
                // Unlike the other translators, no initialization or readiness check runs here;
                // translation rests only on the old-URL lookup.
                NewFriendlyURL = string.Empty;
                string resReferences;
                string resReferenceID;
                string resLanguageID;
                // Looks up the old address through the database connection; the object type, ID
                // and language come back as strings.
                if (OldURLTranslator.GetOldURLTranslatorObjectID(FriendlyURLPathAndQuery, ConnectionString, out resReferences, out resReferenceID, out resLanguageID))
                    {
                    //
                    //definice dat objektu ktery k url existuje
                    //
                    URLData_Ex tmpUrlData = new URLData_Ex();

                    //
                    //parsuj integer LANGUAGE_ID
                    int langId = 0;
                    // An unparsable language or ID string leaves that field unset on the data,
                    // rather than failing.
                    if (int.TryParse(resLanguageID, out langId))
                        {
                        tmpUrlData.LanguageID = langId;
                        }

                    //
                    //parsuj integer ID definice
                    int objId = 0;
                    if (int.TryParse(resReferenceID, out objId))
                        {
                        tmpUrlData.ID = objId;
                        }

                    //
                    //nastav typ definice.
                    if (resReferences == "Product")
                        {
                        tmpUrlData.RefersTo = ReferenceType.Product;
                        }
                    else if (resReferences == "Level")
                        {
                        tmpUrlData.RefersTo = ReferenceType.Level;
                        }





                    //
                    //pouziti staru a novejsi definici pro vypocet pekne URL(Actions, Queryparams)
                    //





                    URLParser URL;
                    // The new friendly URL is built unencoded and without forced debug logging.
                    if (URLDataToFriendlyURL(tmpUrlData, Infrastructure as InShopModuleInfrastructure, false, Settings, out URL, false))
                        {
                        NewFriendlyURL = URL.Url;

                        return true;
                        }
                    }

                return false;
                }

            public bool FriendlyURLToNativeURL(URLParser FriendlyURL, out Quaretix.InShop.Modules.UrlRewriteMicropipeline.RedirectionType RedirType, out URLParser NativeURL)
                {
                // success drives both the return value and, in the finally block, whether the
                // action-to-script rewrite runs.
                bool success = false;
                NativeURL = null;
                URLData_Ex Data = null;

                if (!IsPreparedForTranslating)
                    {
                    // A manager not ready to translate returns a copy of the input that keeps its
                    // relativity, with no redirect and false.
                    NativeURL = new URLParser(FriendlyURL.ToString(), FriendlyURL.IsRelative);
                    RedirType = Quaretix.InShop.Modules.UrlRewriteMicropipeline.RedirectionType.No;
                    return success;
                    }

                RedirType = Quaretix.InShop.Modules.UrlRewriteMicropipeline.RedirectionType.No;
                bool ForcedDebugLog = FriendlyURL.ForcedDebugLog;
                try
                    {
                    if (100 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        DebugLog.Write("FriendlyURLToNativeURL(" + FriendlyURL.ToString() + ") ...", ForcedDebugLog);

                    // Parses with the flag pair false, true, the same as the obsolete string
                    // overload.
                    var parseResult = this.FriendlyURLToURLData(FriendlyURL, Settings, false, true, out Data);

                    if (parseResult)
                        {

                        if (UrlCorrectionRequired(Data))
                            {
                            // success is set before any target is computed, so every correction
                            // branch below reports true.
                            success = true;

                            RemoveUndesirableQuerystringParameters(Data);

                            #region native debug
                            if (100 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                {
                                List<string> errors = new List<string>(6);
                                if (Data.UrlErrors.MalformedUrl)
                                    errors.Add("MalformedUrl");
                                if (Data.UrlErrors.BadLetterCase)
                                    errors.Add("BadLetterCase");
                                if (Data.UrlErrors.OnlyPartialPathFound)
                                    errors.Add("OnlyPartialPathFound");
                                if (Data.UrlErrors.UnpreferredInLevel)
                                    errors.Add("UnpreferredInLevel");
                                if (Data.UrlErrors.UnpreferredName)
                                    errors.Add("UnpreferredName");

                                string s = string.Join(", ", errors.ToArray());
                                DebugLog.Write("Presmerovani pekne URL " + FriendlyURL.ToString() + " na jinou z duvodu " + s + ". Cilovy objekt " + Data.RefersTo + ", ID=" + Data.ID, ForcedDebugLog);
                                }
                            #endregion


                            //catalogue filtering
                            if (Data.UrlErrors.OnlyPartialPathFound && Settings.CatalogueFilteringEnabled && Data.RefersTo.Value == ReferenceType.Level)
                                {
                                // With catalogue filtering on, a level reached only by a partial
                                // path goes to a catalogue URL built from the level ID and the
                                // unmatched rest of the path.
                                NativeURL = GetUrlForCataloguePrivate(Data.ID.Value.ToString(), Data.UrlErrors.RemainingPath, Data.QueryStringParamsAsDictionary, out RedirType);
                                return success;
                                }


                            //continuity url
                            if (Data.UrlErrors.OnlyPartialPathFound && Settings.UseContinuityURL)
                                {

                                // The same incoming URL is parsed again as a continuity URL, so
                                // that continuity also applies to malformed addresses.
                                URLData_Ex ContinuityURLData = null;

                                //
                                //osetri chybu parsovani - pokud prevod na continuity URL uspel.
                                //continuitu chceme aplikovat i na malformované url, takže continuity url transformujeme opět přes FriendlyURLToURLData metodu bez automatických korekcí
                                //
                                if (ContinuityURLToDataURL(FriendlyURL, out ContinuityURLData))
                                    {
                                    //
                                    //transformace vratila content=stranka existuje. lze pouzit continuity url
                                    //
                                    if  (!ContinuityURLData.UrlErrors.OnlyPartialPathFound)
                                        {                                        
                                        // The continuity result is used only when it resolves the
                                        // full path. The target type is passed as its lowercased
                                        // enum name, e.g. Product becomes "product".
                                        NativeURL = new URLParser(GetUrlForRedirectionToFriendlyUrl(ContinuityURLData.ID.ToString(), ContinuityURLData.RefersTo.ToString().ToLower(), ContinuityURLData.QueryStringParamsAsDictionary, out RedirType));
                                        return success;
                                        }

                                    }
                                }


                            //friendly/seo/url/kategorie/produkt        
                            NativeURL = GetUrlForRedirectionToFriendlyUrlPrivate(Data.ID.Value.ToString(), this.ConvertItemTypeForRedirectionToFriendlyUrl((ReferenceType)Data.RefersTo), Data.QueryStringParamsAsDictionary, out RedirType);                                                       

                            // Reached when neither catalogue filtering nor continuity applied; the
                            // redirect to the object's own friendly URL set just above is
                            // returned.
                            return success;
                            }
                        else
                            {

                            // Without a correction, the URL is served by Transfer to the native
                            // URL; an empty native URL leaves success false and the redirect type
                            // No.
                            if (URLDataToNativeURL(Data, Settings, out NativeURL))
                            {
                                if (
                                    string.IsNullOrEmpty(
                                        Quaretix.InShop.Misc.General.StringUtils.SafeToString(NativeURL)))
                                {
                                    return success; 
                                }

                                RedirType = Quaretix.InShop.Modules.UrlRewriteMicropipeline.RedirectionType.Transfer;
                                success = true;
                            }

                            return success;
                            }


                        }//if(InicializaceURLData)
                    else
                        {
                        // A URL that cannot be parsed leaves NativeURL null and reports failure.
                        return success;
                        }


                    }
                finally
                    {
                    // Runs on every exit after the readiness check, only to log the outcome and
                    // apply the action-to-script rewrite; all exceptions are swallowed so the
                    // finally block never throws.
                    try {
                        if (NativeURL != null) {
                            string output = string.Format("... {0} => {1}", FriendlyURL, NativeURL);

                            try
                                {
                                //rewrite to actions to scripts
                                if (success && Data!=null && Data.UrlRule!=null)
                                    {
                                    // The rewrite runs only for successful translations whose data
                                    // carries a URL rule, and its result is appended to the log
                                    // line, e.g. "... a => b => c".
                                    if (ActionURLToScriptURL(NativeURL))
                                        {
                                        output = string.Format("{0} => {1}", output, NativeURL);
                                        }
                                    }
                                }
                            catch //ignore
                                {
                                }



                            if (100 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                DebugLog.Write(output, ForcedDebugLog);
                            }
                        else {
                            if (100 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                DebugLog.Write("... " + FriendlyURL.ToString() + " => NULL", ForcedDebugLog);
                            }
                        }
                    catch {
                        }
                    }
                }


            /// <summary>
            /// Prevede FriendlyURL typu /action/{AKCE} na parametrem danou aplikaci (--> napr. /index.html?ta=...&amp;backsc=...).
            /// </summary>
            public bool ActionURLToScriptURL(URLParser NativeURL)
            {
                // Returns false at once unless friendly URL actions are enabled and configured to
                // map actions onto native scripts.
                if (!_friendlyURLActions.IsEnabled || !_friendlyURLActions.ActionsURLToNativeScripts)
                    return false;

                URLActionScriptRule.ScriptDataRule ScriptRule;

                // The script rule is chosen from the native URL's query string items and then
                // applied to that same URL; false means no rule matched or applying it failed.
                if (_friendlyURLActions.FindScript(NativeURL.QueryStringItems, out ScriptRule))
                    {
                    if (ScriptRule.ApplyRuleToNativeURL(NativeURL))
                        return true;
                        
                    }
                return false;
                }

            #endregion

        #endregion


        /// <summary>
        /// Converts loosely typed configuration values to bool. Null and any other type give
        /// defValue; int accepts only 1 and 0; strings match "1", "TRUE", "0" and "FALSE" in any
        /// case, e.g. "true" gives true and "yes" gives defValue.
        /// </summary>
        private bool asBool(Object value, bool defValue) {
            if (value == null) {
                return defValue;
                }
            else if (value is bool) {
                return (bool)value;
                }
            else if (value is int) {
                int v = (int)value;
                if (v == 1) {
                    return true;
                    }
                else if (v == 0) {
                    return false;
                    }
                else {
                    return defValue;
                    }
                }
            else if (value is string) {
                string v = value.ToString().ToUpper();
                if (v == "1" || v == "TRUE") {
                    return true;
                    }
                else if (v == "0" || v == "FALSE") {
                    return false;
                    }
                }


            return defValue;
            }



        /// <summary>
        /// Reads the catalogue filter switch from appSettings; a missing key or an unrecognized
        /// value leaves it false.
        /// </summary>
        private bool getFriendlyCatalogFilterEnabled() {
            bool ret = false;
            object val = WebConfigurationManager.AppSettings["FriendlyUrl.CatalogueFilter.Enabled"];
            if (val != null) {
                ret = asBool(val, ret);
                }


            return ret;
            }





        /// <summary>
        /// A URL needs correction when any error flag is set and its matching redirect setting is
        /// on; a partial path counts under last-found-category redirects or catalogue filtering.
        /// E.g. only BadLetterCase with RedirectInvalidLetterCase off gives false.
        /// </summary>
        private bool UrlCorrectionRequired(URLData_Ex Data)
        {
            if (Data==null) return false;

            return
                //malformed url is to be corrected
                (Settings.RedirectMalformedFriendlyURL && Data.UrlErrors.MalformedUrl) ||
                (Settings.RedirectToPreferredInLevel && Data.UrlErrors.UnpreferredInLevel) ||
                (Settings.RedirectToPreferredName && Data.UrlErrors.UnpreferredName) ||
                (Settings.RedirectToLastFoundCategory && Data.UrlErrors.OnlyPartialPathFound) ||
                (Settings.CatalogueFilteringEnabled && Data.UrlErrors.OnlyPartialPathFound) ||
                (Settings.RedirectInvalidLetterCase && Data.UrlErrors.BadLetterCase) ;
            }

        /// <summary>
        /// Same as UrlCorrectionRequired, except that the catalogue filtering case also requires
        /// the URL to be marked as a continuity URL.
        /// </summary>
        private bool ContinuityUrlCorrectionRequired(URLData_Ex Data)
            {
            if (Data == null) return false;

            return
                //malformed url is to be corrected
                (Settings.RedirectMalformedFriendlyURL && Data.UrlErrors.MalformedUrl) ||
                (Settings.RedirectToPreferredInLevel && Data.UrlErrors.UnpreferredInLevel) ||
                (Settings.RedirectToPreferredName && Data.UrlErrors.UnpreferredName) ||
                (Settings.RedirectToLastFoundCategory && Data.UrlErrors.OnlyPartialPathFound) ||
                (Settings.CatalogueFilteringEnabled && Data.UrlErrors.OnlyPartialPathFound && Data.UrlErrors.IsContinuityURL) ||
                (Settings.RedirectInvalidLetterCase && Data.UrlErrors.BadLetterCase);
            }





        /// <summary>
        /// Data must be non-null, since its error flags are read without a check; parameters are
        /// removed only under the same settings that trigger the related redirect.
        /// </summary>
        private void RemoveUndesirableQuerystringParameters(URLData_Ex Data)
            {
            //odstran nepovoleny itemidx      
            if (Data.UrlErrors.OnlyPartialPathFound && Settings.RedirectToLastFoundCategory ||
                Data.UrlErrors.UnpreferredInLevel && Settings.RedirectToPreferredInLevel)
                {
                // Drops itemidx when the redirect goes to the last found category or to the
                // preferred place in a level.
                Data.QueryStringParams.Remove("itemidx");
                }
            //end # odstran nepovoleny itemidx         


            //odstran pokud predchazi presmerovani na dalsi redirect
            if (Data.UrlErrors.OnlyPartialPathFound && Settings.RedirectToLastFoundCategory 
                && Settings.ProductIDFormat == ItemIDInUrlType.ItemIDInQueryString && !string.IsNullOrEmpty(Settings.ProductIDInQueryStringParamName))
                {
                // Drops the product ID parameter before a redirect to the last found category, so
                // the product ID is not carried into that redirect.
                Data.QueryStringParams.Remove(Settings.ProductIDInQueryStringParamName);
                }
            //end odstran pokud predchazi presmerovani na dalsi redirect

            }



        
    }

    #endregion

}
