namespace Quaretix.InShop.Modules.FriendlyURL
{
    using System;
    using Quaretix.InShop.Misc.FileLog;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.Misc.General;
    using Quaretix.InShop.Modules.FriendlyURL.ContinuityURL;
    using Quaretix.InShop.DatabaseLayer;

    /// <summary>
    /// Hlavní Class zajišťující práci s FriendlyUrl.
    /// </summary>
    public partial class FriendlyURLManager : IFriendlyURLManager, IDisposable
    {
        /// <summary>
        /// Preklad FriendlyUrl na "nativni" Url. Vraci prelozena data.
        /// Hlavni cast prekladu. Deleguje preklad obsahu query stringu.
        /// </summary>
        private bool FriendlyURLToURLData(URLParser FriendlyURL, FriendlyURLSettings Settings, bool UseContinuityURL, bool UseURLActions, out URLData_Ex Data)
        {
            Data = new URLData_Ex();
            if (FriendlyURL == null)
                return false;

            // Hledame podle friendly name
            bool Found = false;
            // Actions are tried twice: first with true before the tree walk, then with false only
            // if the tree walk found nothing, so an action can take precedence over, or fall back
            // behind, the friendly-name tree.
            if (UseURLActions)
                Found = this._friendlyURLActions.FindAction(FriendlyURL, Settings, Data, true);
            if (!Found)
                Found = this.FindItemByTreeWalking(FriendlyURL, UseContinuityURL, Data);
            if (!Found && UseURLActions)
                Found = this._friendlyURLActions.FindAction(FriendlyURL, Settings, Data, false);

            // The tree walk stopped on a product with path left over. The remainder must match a
            // product action, or the whole result is dropped and ID and RefersTo are cleared, so
            // the fallback below can still run.
            if (Found && Data.UrlErrors.OnlyPartialPathProductFound)
            {
                // dohledani zbyle casti cesty za nalezenym produktem
                bool ProductFound = false;
                if (UseURLActions)
                    ProductFound = this._friendlyURLActions.FindProductAction(Data.UrlErrors.RemainingPath, Data);
                // nastaveni informace o doreseni produktu
                Data.UrlErrors.OnlyPartialPathProductFound = false;
                if (!ProductFound)
                {
                    Found = false;
                    // reset informace o tom že jsme našli ID produktu
                    Data.RefersTo = null;
                    Data.ID = null;
                }
            }

            // Only a full match reaches this branch. A partial level match, or no match at all,
            // falls to the else branch and tries the fixed-structure ID lookup.
            if (Found && !Data.UrlErrors.OnlyPartialPathFound)
            {
                int? FoundID;
                // produkt s ID v query stringu a zapnutym presmerovanim chybnych adres?
                if (Data.RefersTo == ReferenceType.Product && Settings.ProductIDFormat == ItemIDInUrlType.ItemIDInQueryString && Settings.RedirectMalformedFriendlyURL)
                {
                    FoundID = this.FindProductIdInFriendlyUrl(FriendlyURL, Settings);

                    // Nalezené ID není stejné jako to z cesty?
                    if (Data.ID != FoundID)
                    {
                        // When the query-string ID differs from the ID found in the tree, the URL
                        // is always flagged. Only the ID that is kept depends on
                        // PreferProductIdFromFriendlyNamesTree.
                        Data.UrlErrors.MalformedUrl = true;
                        if (Settings.PreferProductIdFromFriendlyNamesTree == false) // pokud je nastaveno, že preferujeme IDcka ve friendly names, tak ponechavame nacteny ID, jinak prepsat
                            Data.ID = FoundID;
                    }
                }
            }
            else // stejne budeme hledat v URL podle URLParseru 
            {
                // Pokud to nebylo nalezeno (nebo jen cast cesty), zkusime pokud jde, to vyhledat pomoci defaultniho mechanismu s pevnou strukturou
                if (Found || Settings.ProductIDFormat != ItemIDInUrlType.None)
                {
                    int? ProductId = this.FindProductIdInFriendlyUrl(FriendlyURL, Settings);
                    if (ProductId.HasValue)
                    {
                        Data.ID = ProductId;
                        Data.RefersTo = ReferenceType.Product;
                        // A URL that only resolves through its product ID is flagged malformed
                        // unless continuity lookup is in use. OnlyPartialPathFound is cleared
                        // because the product now covers the whole address.
                        if (!UseContinuityURL)
                        {
                            Data.UrlErrors.MalformedUrl = true;
                            Data.UrlErrors.OnlyPartialPathFound = false;
                        }
                    }
                }
            }

            // The original query-string values are kept. Parameters found during translation
            // overwrite keys that already exist and add the rest.
            if (Data.ID.HasValue && !FriendlyURL.IsRelative)
            {
                QueryStringHashtable QSH = new QueryStringHashtable(FriendlyURL.QueryString);
                foreach (string Key in Data.QueryStringParams.Keys)
                {
                    if (QSH.ContainsKey(Key))
                        QSH[Key] = Data.QueryStringParams[Key];
                    else
                        QSH.Add(Key, Data.QueryStringParams[Key]);
                }
                Data.QueryStringParams = QSH;
            }

            // Jazyk... a jeste pokud to jde tak nastaveni linku v QUERY STRINGU aktualni
            string LanguageInUrlParams = "langid";
            if (Data.LanguageID.HasValue && Data.LanguageID.Value > 0)
            {
                // Remove before Add keeps a single langid entry; a plain Add would clash with an
                // existing key.
                Data.QueryStringParams.Remove(LanguageInUrlParams);
                Data.QueryStringParams.Add(LanguageInUrlParams, Data.LanguageID.Value.ToString());
            }

            if (Data.ID.HasValue)
            {
                if (FriendlyURL.IsRelative)
                {
                    Data.RelativeAddress = true;
                }
                else
                {
                    Data.Protocol = FriendlyURL.Protocol;
                    Data.Host = FriendlyURL.Host;
                    Data.Port = FriendlyURL.Port;
                    // The product ID parameter was only used to find the product and is removed,
                    // so it is not carried into the native address a second time.
                    if (Settings.ProductIDFormat == ItemIDInUrlType.ItemIDInQueryString)
                    {
                        if (!string.IsNullOrEmpty(Settings.ProductIDInQueryStringParamName))
                        {
                            Data.QueryStringParams.Remove(Settings.ProductIDInQueryStringParamName);
                        }
                    }

                    if (Settings.LanguageInFriendlyUrl == UseLanguageInUrl.Always || Settings.LanguageInFriendlyUrl == UseLanguageInUrl.NonDefaultOnly)
                    {
                        // The language parameter is dropped only when its name differs from
                        // "langid", so the langid just set above is never removed.
                        if (!string.IsNullOrEmpty(Settings.LanguageInQueryStringParamName) && Settings.LanguageInQueryStringParamName != LanguageInUrlParams)
                        {
                            Data.QueryStringParams.Remove(Settings.LanguageInQueryStringParamName);
                        }
                    }
                    Data.RelativeAddress = false;
                }

                // doreseno
                return true;
            }
            else
            {
                // asi homepage
                return false;
            }
        }

        /// <summary>
        /// Základní metoda hledající podle lomítek v cestě
        /// </summary>
        private bool FindItemByTreeWalking(URLParser FriendlyURL, bool TryFindItemInContinuityURL, URLData_Ex Data)
        {
            using (IForwardBackwardEnumerator<string> PathEnumerator = FriendlyURL.PathItems.GetEnumerator())
            {
                //Reset enumerator, abychom byli pripraveni na prvni hodnotu
                PathEnumerator.Reset();

                bool ForcedDebugLog = FriendlyURL.ForcedDebugLog;

                if (!PathEnumerator.ExistsNext())
                {
                    this.DebugLog.Write("Jedná se o homepage.", LoggingPriority.LOW, ForcedDebugLog);
                    Data.RefersTo = ReferenceType.Homepage;
                    // An empty path returns false with RefersTo set to Homepage, so the caller can
                    // tell the homepage apart from an unknown address.
                    return false;
                }
                else
                {
                    int Language = 0;
                    ItemsTreeValue Result = FindItemInTree(PathEnumerator, this._UltimateRootParentID, true, TryFindItemInContinuityURL, Data.UrlErrors, out Language, ForcedDebugLog);

                    //Pokud jsme URL nenasli, koncime a vracime zadnou hodnotu.
                    if (Result == null)
                        return false;

                    // je v URL nastaven jazyk?
                    if (Language > 0)
                    {
                        // A language given in the URL must be one the item offers; otherwise the
                        // whole lookup fails instead of falling back to another language.
                        if (!Result.ContainsLanguage(Language))
                        {
                            // v dane polozce nelze prepnout na tento jazyk...
                            return false;
                        }
                        Data.LanguageID = Language;
                    }

                    switch (Result.ItemType)
                    {
                        case ItemTypes.Product:
                            Data.RefersTo = ReferenceType.Product;
                            Data.ID = Result.ID;
                            break;
                        case ItemTypes.Level:
                            Data.RefersTo = ReferenceType.Level;
                            Data.ID = Result.ID;
                            break;
                        case ItemTypes.ApplicationDir:
                            Data.RefersTo = ReferenceType.Homepage;
                            break;
                        default:
                            //Not expected! V budoucnu rozsireni o dalsi typy!
                            throw new Exception("Unknown item type: " + Result.ItemType);
                    }

                    if (Result.IsUnpreferredName)
                        // Nenasli jsme nazev v preferovanem jazyce
                        Data.UrlErrors.UnpreferredName = true;

                    return true;
                }
            }
        }

        /// <summary>
        /// Hleda v tabulce FriendlyNames FriendlyName v FirstLevelName
        /// pod ParentID.
        /// Pokud bylo nalezeno...
        ///   1) pokud je posledni: vraci Nalezene polozky
        ///   2) pokud neni posledni: volani se rekurzivne sebe sama s ParentID = Nalezena polozka.ID
        ///      a s FirstLevelName = FirstLevelName.Next
        /// Pokud bylo nenalezeno, vraci null
        /// </summary>
        /// <param name="LanguageIDInURl">Jazyk nastaveny v URL adrese</param>
        /// <returns>FriendlyNames.FriendlyValue prislusny k FirstLevelName 
        /// v nadrazeném ParentID úrovni</returns>
        private ItemsTreeValue FindItemInTree(IForwardBackwardEnumerator<string> PathEnumerator, int ParentID, bool ParentIsAllStore, bool TryFindItemInContinuityURL, UrlErrors Errors, out int LanguageIDInURl, bool ForcedDebugLog)
        {
            //Pokud nemame dalsi polozky v ceste, nemuzeme ji nalezt => hodnota je nenalezena.
            LanguageIDInURl = 0;
            // Each call consumes exactly one path segment. The recursion depth equals the number
            // of segments matched.
            if (!PathEnumerator.MoveNext())
                return null;

            ItemsTreeValue CurrentItem;
            FileName fn = new FileName();
            fn.WholeFileName = PathEnumerator.Current;
            bool Result;

            //Hleda v katalogu hodnotu na ParentID aktualni cestne urovni.
            bool LetterCaseMatches = false;
            bool IsItemWithFileNameExtension = false;
            int LanguageIDInURlNew = 0;
            Result = TryGetFriendlyNamesValue(fn, ParentID, Errors, TryFindItemInContinuityURL, out LanguageIDInURlNew, out CurrentItem, out LetterCaseMatches, out IsItemWithFileNameExtension, ForcedDebugLog);
            if (LanguageIDInURlNew != 0)
            {
                // Conflicting languages from different levels are not reported as an error; the
                // most recent value wins.
                if (LanguageIDInURl != 0 && LanguageIDInURl != LanguageIDInURlNew)
                {
                    // Language id from friendly names do tree
                    // Nachazime se jiz napr . v casti s priponou. Jazyk je urcen i pruchodem stromem friendly url a 
                    // zaroven se dal hleda za priponou, jazyk nastaveny v jedne casti URL
                }
                LanguageIDInURl = LanguageIDInURlNew;
            }

            if (!Result)
            {
                // nenasli jsme ani v FriendlyNames, zkusime zda se nejedna o jazyk
                if (this.Settings.LanguageInFriendlyUrl != UseLanguageInUrl.Never || TryFindItemInContinuityURL)
                {
                    // Zkusime zda neni cast URL jazyk
                    int? LanguageIDURL = this._LanguagesCatalogue.TryTranslateToLanguageID(fn.WholeFileName);
                    if (LanguageIDURL.HasValue)
                    {
                        LanguageIDInURl = LanguageIDURL.Value;
                        // A segment that is only a language code becomes a pseudo-item with
                        // ItemType Language and its language ID as ID, so the walk can go on below
                        // it.
                        CurrentItem = new ItemsTreeValue(LanguageIDURL.Value, ItemTypes.Language, -1);
                        Result = true;
                    }
                }
            }

            if (Result)
            {
                //Pokud se nejedna o posledni hodnotu v kontrolovane ceste
                if (PathEnumerator.ExistsNext())
                {
                    // Je to all store uroven?
                    bool futurParentIsAllStore = (CurrentItem.ItemType == ItemTypes.Level && CurrentItem.ID == AllStoreID.GetValueOrDefault(-1) && AllStoreID != null);
                    // for searching purpose
                    int addPathParentID = CurrentItem.ID;

                    // A language segment at the root has no parent in the friendly-names table. In
                    // the configurations below, the next segment is looked up under the global
                    // root ID instead.
                    if (CurrentItem.ItemType == ItemTypes.Language && ParentID == this._UltimateRootParentID)
                    {
                        // Jsme v urovni jazyka, pokud jsou jazyky jako prvni uroven, nebude existovat rodic v tableFNames
                        // a budeme hledat v globalni strukture. Proto pro tyto pripady pouzijeme globalni strukturni ID
                        if (Settings.LanguageInFriendlyUrl == UseLanguageInUrl.NonDefaultOnly && Settings.LanguageFormat == LanguageInUrlType.LanguageAsRootLevel || (Settings.LanguageInFriendlyUrl != UseLanguageInUrl.Never && (Settings.LanguageFormat == LanguageInUrlType.LanguageAsLeafLevel) && (Settings.LevelsStructure == LevelsStructureType.LevelsStructuredProductsFlat || Settings.LevelsStructure == LevelsStructureType.DoNotUse)))
                        {
                            addPathParentID = this._UltimateRootParentID;
                        }
                    }

                    // Zavolame se rekurzivne sebe sama, s rodicem = Item.ID
                    int LID;
                    ItemsTreeValue NextLevel = this.FindItemInTree(PathEnumerator, addPathParentID, futurParentIsAllStore, TryFindItemInContinuityURL, Errors, out LID, ForcedDebugLog);
                    if (LID != 0)
                    {
                        if (LanguageIDInURl != 0 && LanguageIDInURl != LID)
                        {
                            // narazili jsme na jazyk v url
                            // dve ruzne hodnoty jazyka v cestne FriendlyUrl? Muze se stat, pokud byl jazyk nastaven uz na tehle urovni, nebo o uroven o dova vyse...
                        }
                        LanguageIDInURl = LID;
                    }

                    // Nasledujici polozka cesty je jazyk a aktualni polozka jazyk neni
                    if (NextLevel != null && NextLevel.ItemType == ItemTypes.Language && CurrentItem.ItemType != ItemTypes.Language)
                    {
                        //  Pokud neni jazyk nastaven jako posledni uroven
                        if ((this.Settings.LanguageFormat != LanguageInUrlType.LanguageAsLeafLevel && TryFindItemInContinuityURL == false))
                            Errors.MalformedUrl = true;
                        if (IsItemWithFileNameExtension == false && ExtensionRequiredBySettings(CurrentItem) && TryFindItemInContinuityURL == false)  // pokud nevime ze je polozka s priponou nastavenou v FNames tabulce a zaroven mame v nastaveni aby priponu mela tak ohlasime Malformed
                            Errors.MalformedUrl = true;
                        if (ParentIsAllStore && CurrentItem.ItemType == ItemTypes.Product && (this.Settings.LevelsStructure == LevelsStructureType.FullStructure || this.Settings.LevelsStructure == LevelsStructureType.LastLevelOnly) && CurrentItem.RedirectFromAllStoreAllowed && this.Settings.RedirectToPreferredInLevel)
                            Errors.UnpreferredInLevel = true;
                        // Změna jazyka v nativní části friendly url
                        return new ItemsTreeValue(CurrentItem.ID, CurrentItem.ItemType, NextLevel.ID);
                    }
                    else if (NextLevel == null && !Errors.OnlyPartialPathFound && CurrentItem.ItemType == ItemTypes.Level && (this.Settings.RedirectToLastFoundCategory || this.Settings.CatalogueFilteringEnabled)) // partial Path funguje pouze pro levely (kategorie)
                    {
                        Errors.OnlyPartialPathFound = true;
                        // zbyla cesta za nalezenou urovni
                        Errors.RemainingPath = this.GetRemainingPath(PathEnumerator);
                        // a vracim doreseny level, s vedomim ze chybi nejaka cast nativni URL, kterou dopiseme zvlast
                        return CurrentItem;
                    }
                    else if (NextLevel == null && !Errors.OnlyPartialPathFound && CurrentItem.ItemType == ItemTypes.Product)// velmi specialni pripad, kdy jsme dohledali produkt 
                    {
                        Errors.OnlyPartialPathProductFound = true;
                        Errors.RemainingPath = this.GetRemainingPath(PathEnumerator);
                        return CurrentItem;
                    }
                    else
                    {
                        if (NextLevel != null && CurrentItem.ItemType == ItemTypes.Level && CurrentItem.IsUnpreferredName && Settings.RedirectToPreferredName )
                            Errors.UnpreferredName = true;

                        // NextLevel may be null here, which fails the whole walk. An unpreferred
                        // level name is flagged only when the deeper part did resolve.
                        return NextLevel;
                    }
                }
                else
                {
                    // Jsme v poslední části Friendly url adresy
                    if (IsItemWithFileNameExtension == false && ExtensionRequiredBySettings(CurrentItem) && TryFindItemInContinuityURL == false)   // pokud nevime ze je polozka s priponou nastavenou v FNames tabulce a zaroven mame v nastaveni aby priponu mela tak ohlasime Malformed,
                        Errors.MalformedUrl = true;

                    if (ParentIsAllStore && CurrentItem.ItemType == ItemTypes.Product && (this.Settings.LevelsStructure == LevelsStructureType.FullStructure || this.Settings.LevelsStructure == LevelsStructureType.LastLevelOnly) && CurrentItem.RedirectFromAllStoreAllowed && this.Settings.RedirectToPreferredInLevel)
                        Errors.UnpreferredInLevel = true;

                    // korektne zpracovany navrat - pro nativní část url
                    return CurrentItem;
                }
            }
            else
            {
                // Nemame výsledek dohledání v této úrovni
                return null;
            }
        }

        private string GetRemainingPath(IForwardBackwardEnumerator<string> pathEnumerator)
        {
            // dohledavame zbylou cast cesty za drive nalezenou urovni
            string RemainingPath = string.Empty;
            // Current already holds the first unmatched segment when this runs, because the failed
            // recursion has moved onto it.
            while (pathEnumerator.Current != null)
            {
                if (!string.IsNullOrEmpty(RemainingPath))
                    RemainingPath += '/';
                RemainingPath += pathEnumerator.Current;
                if (!pathEnumerator.MoveNext())
                    break;
            }

            // A trailing slash in the request is kept. For segments "a","b" and a path ending in
            // "/", the result is "a/b/".
            if (!string.IsNullOrEmpty(RemainingPath) && pathEnumerator.PathEndsWithSlash && !RemainingPath.EndsWith("/"))
                RemainingPath += '/';

            return RemainingPath;
        }

        private bool TryGetFriendlyNamesValue(FileName CurrentSegment, int ParentID, UrlErrors Errors, bool TryFindInContinuityURL, out int LanguageIDInURl, out ItemsTreeValue CurrentItem, out bool LetterCaseMatches, out bool ItemHasExtension, bool ForcedDebugLog)
        {
            bool Result = false;
            LanguageIDInURl = 0;
            // touto fuknci chceme byt informovani zda se nejedna o polozku, ktera obsahuje priponu v FNames databazi
            ItemHasExtension = false;
            //Hledáme podle celého jména
            if (10 >= (int)this._DebugLogCurrentLoggingPriority || ForcedDebugLog)
                this.DebugLog.Write("Testuji existenci " + CurrentSegment.WholeFileName + ", " + ParentID.ToString(), ForcedDebugLog);
            // With PreferCustomNames the first lookup asks for custom names only and the second
            // for the other names, so a custom name always wins.
            Result = _FriendlyNamesCatalogue.TryGetValue(new ItemsTreeKey(CurrentSegment.WholeFileName, ParentID, Settings.PreferCustomNames), out CurrentItem, out LetterCaseMatches);

            if (!Result && Settings.PreferCustomNames) // pokud hledam jen "preferovane" nazvy a nenasel jsem je tak zkusim najit ostatni
                Result = _FriendlyNamesCatalogue.TryGetValue(new ItemsTreeKey(CurrentSegment.WholeFileName, ParentID, !Settings.PreferCustomNames), out CurrentItem, out LetterCaseMatches);            

            if (Result && !LetterCaseMatches && Settings.RedirectInvalidLetterCase && TryFindInContinuityURL == false)   // Narazili jsme na chybny tvar pismen
                Errors.BadLetterCase = true;

            //Pokud se polozka nenasla testujeme s priponou (maji smysl jen soubory)
            if (!Result && !string.IsNullOrEmpty(CurrentSegment.Extension))
            {
                //Pouzijeme test na nazev souboru bez pripony

                if (10 >= (int)this._DebugLogCurrentLoggingPriority || ForcedDebugLog)
                    this.DebugLog.Write("Testuji existenci " + CurrentSegment.Name + ", " + ParentID.ToString(), ForcedDebugLog);
                Result = _FriendlyNamesCatalogue.TryGetValue(new ItemsTreeKey(CurrentSegment.Name, ParentID, Settings.PreferCustomNames), out CurrentItem, out LetterCaseMatches);
                if (!Result && Settings.PreferCustomNames)
                    Result = _FriendlyNamesCatalogue.TryGetValue(new ItemsTreeKey(CurrentSegment.Name, ParentID, !Settings.PreferCustomNames), out CurrentItem, out LetterCaseMatches);

                if (Result && !LetterCaseMatches && Settings.RedirectInvalidLetterCase && TryFindInContinuityURL == false)
                    Errors.BadLetterCase = true;

                // nalezli jsme prislusnou polozku s priponou, tudiz nastavujeme true, ze je polozka s priponou
                if (Result)
                    ItemHasExtension = true;

                // Extension checks are skipped for continuity lookups, since old addresses are
                // redirected anyway.
                if (Result && TryFindInContinuityURL == false)
                {
                    // Test korektnosti s priponou
                    bool BadLetterCase = false;
                    if (ExtensionIsMalformed(CurrentItem, CurrentSegment.Extension, out BadLetterCase))
                    {
                        if (BadLetterCase)
                            Errors.BadLetterCase = true;
                        else
                            Errors.MalformedUrl = true;
                    }
                }
            }

            // The continuity database is asked only when the current catalogue has no match. Its
            // result overwrites every out value, including LanguageIDInURl.
            if ( Result== false && TryFindInContinuityURL == true)            
            {
                bool IsContinuity = TryGetFriendlyNamesValueFromContinuityDB(CurrentSegment, ParentID, Errors, out LanguageIDInURl, out CurrentItem, out LetterCaseMatches, out ItemHasExtension, ForcedDebugLog);
                if (IsContinuity)
                {
                    Result = IsContinuity;                    
                }
            }

            // A language item with exactly one language supplies that language. With several
            // languages none is chosen, and LanguageIDInURl stays 0.
            if (Result && CurrentItem != null && CurrentItem.ItemType == ItemTypes.Language && LanguageIDInURl == 0)
            { // pokud nebyl pro polozku dosazen jazyk a ma jen jeden, pouzijeme ho
                List<int> listOfLanguages = CurrentItem.ListLanguagesID();
                if (listOfLanguages.Count == 1)
                {
                    LanguageIDInURl = listOfLanguages[0];
                }
            }
            return Result;
        }

        /// <summary>
        /// Hledáme položku v continuityURL databázi ( pokud tato existuje)
        /// </summary>
        /// <param name="ParentID">ID nadřazené položky, pod kterou se hledá</param>
        private bool TryGetFriendlyNamesValueFromContinuityDB(FileName CurrentSegment, int ParentID, UrlErrors Errors, out int LanguageIDInURl, out ItemsTreeValue CurrentItem, out bool LetterCaseMatches, out bool ItemHasExtension, bool ForcedDebugLog)
        {
            bool Result = false;
            LanguageIDInURl = 0;
            ItemHasExtension = false;
            CurrentItem = null;
            LetterCaseMatches = false;

            if (this._continuityURL == null)
                return false;

            // One connection serves all lookups in this call and is released in finally, even when
            // a lookup throws.
            DBEngine DB = this._continuityURL.CreateDBEngine();
            try
            {

                //Hledáme podle celého jména
                if (10 >= (int)this._DebugLogCurrentLoggingPriority || ForcedDebugLog)
                    this.DebugLog.Write("Testuji existenci " + CurrentSegment.WholeFileName + ", " + ParentID.ToString(), ForcedDebugLog);
                Result = _continuityURL.TryGetValueFromDB(DB, new ItemsTreeKey(CurrentSegment.WholeFileName, ParentID, Settings.PreferCustomNames), out CurrentItem, out LetterCaseMatches);

                if (!Result && Settings.PreferCustomNames) // pokud hledam jen "preferovane" nazvy a nenasel jsem je tak zkusim najit ostatni
                    Result = _continuityURL.TryGetValueFromDB(DB, new ItemsTreeKey(CurrentSegment.WholeFileName, ParentID, !Settings.PreferCustomNames), out CurrentItem, out LetterCaseMatches);

                //Pokud se polozka nenasla testujeme s priponou
                if (!Result && !string.IsNullOrEmpty(CurrentSegment.Extension))
                {
                    //Pouzijeme test na nazev souboru bez pripony
                    if (10 >= (int)this._DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        this.DebugLog.Write("Testuji existenci " + CurrentSegment.Name + ", " + ParentID.ToString(), ForcedDebugLog);
                    Result = _continuityURL.TryGetValueFromDB(DB, new ItemsTreeKey(CurrentSegment.Name, ParentID, Settings.PreferCustomNames), out CurrentItem, out LetterCaseMatches);

                    if (!Result && Settings.PreferCustomNames)
                        Result = _continuityURL.TryGetValueFromDB(DB, new ItemsTreeKey(CurrentSegment.Name, ParentID, !Settings.PreferCustomNames), out CurrentItem, out LetterCaseMatches);

                    // nalezli jsme prislusnou polozku s priponou
                    if (Result)
                        ItemHasExtension = true;
                }       

                // A hit marks the URL as coming from the continuity store so the caller can
                // redirect to the current address.
                if (Result)
                {
                    // polozka byla nalezena v continuityURL, nastavime flag
                    Errors.IsContinuityURL = true;
                }
            }
            finally
            {
                if (DB != null)
                    DB.DisposeConnection();
            }
            return Result;
        }

        /// <summary>
        /// Test pripony polozky FriendlyUrl podle nastaveni.
        /// </summary>
        private bool ExtensionIsMalformed(ItemsTreeValue CurrentItem, string Extension, out bool BadLetterCase)
        {
            BadLetterCase = false;

            if ((CurrentItem.ItemType == ItemTypes.Product && this.Settings.ExtensionForProducts) 
                || (CurrentItem.ItemType == ItemTypes.Level && this.Settings.ExtensionForLevels))
            {
                // Používáme extenzi u této hodnoty

                //    Pokud není stejná, testujeme jestli jsou obě prázdné.
                if (Extension != Settings.Extension)
                {
                    //      Pokud nejsou obě prázdné, zkoušíme case nesenzitivní srovnání.
                    if (string.IsNullOrEmpty(Extension) && string.IsNullOrEmpty(Settings.Extension))
                        return false;
                    // A case-only mismatch always sets BadLetterCase, but the extension counts as
                    // malformed only when letter-case redirection is enabled.
                    if (string.Compare(Extension, Settings.Extension, true) == 0)
                    {
                        // Jsou shodné, ale nemají stejný case
                        BadLetterCase = true;
                        // Podle toho co je nastaveno rozhodujeme.
                        if (this.Settings.RedirectInvalidLetterCase)
                            return true;
                    } else
                    {
                        // Nejsou stejné ani bez ohledu na velikost písmen, je to Malformed.
                        return true;
                    }
                }
            }
            else if ((CurrentItem.ItemType == ItemTypes.Product && !this.Settings.ExtensionForProducts)
                    || (CurrentItem.ItemType == ItemTypes.Level && !this.Settings.ExtensionForLevels))
            {
                // Tato hodnota extenzi nepoužívá. Pokud je extenze plná, jedná se o malformed.
                return !string.IsNullOrEmpty(Extension);
            }

            // Item types other than Product and Level never have a malformed extension.
            return false;
        }

        private bool ExtensionRequiredBySettings(ItemsTreeValue CurrentItem)
        {
            // With no extension configured, none is required, whatever the product and level
            // switches say.
            if (!string.IsNullOrEmpty(this.Settings.Extension))
            {
                if ((this.Settings.ExtensionForProducts && CurrentItem.ItemType == ItemTypes.Product)
                    || (this.Settings.ExtensionForLevels && CurrentItem.ItemType == ItemTypes.Level))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Zjistuje z url adresy ID produktu. Bud z Query Stringu nebo podle Katalogoveho cisla.
        /// </summary>
        private int? FindProductIdInFriendlyUrl(URLParser FriendlyURL, FriendlyURLSettings Settings)
        {
            int? ID = null;
            if (Settings.ProductIDFormat == ItemIDInUrlType.ItemIDInQueryString)
            {
                // get int ID from the Query string
                if (GetIDFromQueryString(FriendlyURL.QueryStringItems, Settings, ref ID))
                {
                    // Overime, ze ID patri nactenemu vyrobku.
                    if (ID.HasValue && this._ProductIDCatalogue.ContainsKey(ID.Value))
                        return ID;
                    else
                        return null;
                }
                else
                    return null;
            }
            else if (Settings.ProductIDFormat == ItemIDInUrlType.AppendToFriendlyName || Settings.ProductIDFormat == ItemIDInUrlType.PrefixToFriendlyName)
            {
                int Pos = 0;
                string BracketsStart = System.Uri.EscapeUriString(StringUtils.GetStartingBracket(Settings.ProductIDBrackets).ToString() + Settings.ProductIDTextIdentifier);
                // Cesta i zacatek bloku se porovnavaji v escapovanem tvaru
                string UrlPath = System.Uri.EscapeUriString(FriendlyURL.Path);
                do
                {
                    // Both the path and the block opening are compared in escaped form, so Pos and
                    // every index below are offsets into the escaped path, not the raw one.
                    Pos = UrlPath.IndexOf(BracketsStart, Pos);
                    if (Pos >= 0)
                    {
                        // Nalezen začátek bloku katalogového čísla v závorkách
                        int BlockStart = UrlPath.LastIndexOf("/", Pos - 1) + 1;
                        if (BlockStart < 0)
                            // Blok = cely string, nebyl nalezen zacatek foldru
                            BlockStart = 0;

                        // Hledáme konec Bracket vzorku.
                        int BlockEnd = Pos;
                        BlockEnd = UrlPath.IndexOf("/", BlockEnd + 1);
                        while (BlockEnd >= 0)
                        {
                            // The block is extended slash by slash until a segment containing the
                            // escaped closing bracket is included, so a catalogue number holding
                            // "/" still ends up in one block.
                            if (StringUtils.CopySubstring(UrlPath, BlockStart, BlockEnd).Contains(System.Uri.EscapeUriString(StringUtils.GetEndingBracket(Settings.ProductIDBrackets).ToString())))
                            {
                                break; // ukoncen subfolder s bracketem
                            }
                            BlockEnd = UrlPath.IndexOf("/", BlockEnd + 1);
                        }
                        if (BlockEnd < 0)
                            // Nebyl nalezen konec subfoldru, bereme zbytek cesty
                            BlockEnd = UrlPath.Length - 1;

                        if (BlockEnd >= BlockStart)
                        {
                            // extrahovany subfolder s nalezenym bracketem
                            string pathcontainerBracket = StringUtils.CopySubstring(UrlPath, BlockStart, BlockEnd);

                            string CatNumberUnescaped; // v pripade nalezu katalogove cislo v UNESCAPE formatu
                            // Pokusíme se extrahovat ID vyrobku
                            if (GetIDFromURLPath(System.Uri.UnescapeDataString(pathcontainerBracket), Settings, ref ID, out CatNumberUnescaped))
                            {
                                return ID;
                            }
                        }
                        // Searching continues one character after the last match, so a later
                        // bracket block is still tried when an earlier one yields no known
                        // catalogue number.
                        Pos = Pos + 1;
                    }
                } while (Pos >= 0 && !ID.HasValue);
            }

            return null;
        }

        public string NormalizeName(string Name, FriendlyURLSettings Settings)
        {
            return StringUtils.Normalize(Name, Settings.NormalizationSettings);
        }

        /// <summary>
        /// Pokusi se zjistit id produktu z konce url adresy. Predpoklada se, ze PathSegment
        /// je posledni cast pathu v url adrese bez hooku a query stringu.
        /// </summary>
        private bool GetIDFromURLPath(string PathSegment, FriendlyURLSettings Setting, ref int? ID, out string CatalogueNumber)
        {
            // ID is set to 0 before the search and reset to null at the end, so on a false return
            // it is null unless the -1 entry was hit.
            ID = 0;
            List<StringInBrackets> StringInBracketsList = StringUtils.DivideByBrackets(PathSegment);

            int i = 0;
            while (i < StringInBracketsList.Count)
            {
                StringInBrackets b = StringInBracketsList[i];
                // Hledame blok ID v zavorkach podle nastaveni
                if (b.Brackets == Setting.ProductIDBrackets)
                {
                    if (!string.IsNullOrEmpty(b.Str))
                    {
                        if (string.IsNullOrEmpty(Setting.ProductIDTextIdentifier) || b.Str.StartsWith(Setting.ProductIDTextIdentifier))
                        {
                            // Blok je v zavorkach a zacina textovym identifikatorem
                            string CatNumber = StringUtils.IsNull(b.Str, Setting.ProductIDTextIdentifier).Substring(string.IsNullOrEmpty(Setting.ProductIDTextIdentifier) ? 0 : Setting.ProductIDTextIdentifier.Length);
                            // Hodnotu hledame v katalogu katalogovych cisel.
                            int ProductID;
                            if (this._CatalogueNumbersCatalogue.TryGetValue(CatNumber, out ProductID))
                            {
                                CatalogueNumber = CatNumber;
                                ID = ProductID;
                                if (20 >= (int)this._DebugLogCurrentLoggingPriority) this.DebugLog.Write("Podle kat. cisla " + CatalogueNumber + " nalezen vyrobek ID=" + ID.ToString());
                                // A catalogue entry mapped to -1 counts as found but is not
                                // accepted, so ID stays -1 and the caller gets false.
                                if (!(ProductID == -1))
                                    return true;
                                else
                                    return false;
                            }
                            else
                            {
                                // Katalogove cislo nenalezeno
                                if (0 >= (int)this._DebugLogCurrentLoggingPriority) this.DebugLog.Write("Test kat. cisla " + CatNumber + " nenalezl zadny vyrobek.");
                            }
                        }
                    }
                }
                i++;
            }

            ID = null;
            CatalogueNumber = null;
            return false;
        }


        /// <summary>
        /// Prevede data na nativni adresu do shopu. Vraci false, pokud konverze neprobehla korektne.
        /// </summary>
        private bool URLDataToNativeURL(URLData_Ex Data, FriendlyURLSettings Settings, out URLParser NativeURL)
        {
            NativeURL = new URLParser();
            // Zjisti, jestli jsou platna data.
            if (Data == null)
                return false;
            if (Settings == null)
                return false;
            if (!Data.RefersTo.HasValue)
                return false;

            // Nastavi za NativeURL adresu shop.aspx
            NativeURL.Path = VirtualPathBuilder.CombineVirtualPaths(this.VirtualAppPath, "/scripts/shop.aspx");
            // NativeURL adresa podle dat je relativni.
            NativeURL.IsRelative = Data.RelativeAddress.GetValueOrDefault(true);

            switch (Data.RefersTo.Value)
            {
                case ReferenceType.Level:
                    NativeURL.QueryStringItems.Add("action", "DoChangeLevel");
                    NativeURL.QueryStringItems.Add("ClearSearch", "1");
                    // Level and product targets need an ID; without it the conversion fails
                    // instead of producing an address with no target.
                    if (Data.ID.HasValue)
                        NativeURL.QueryStringItems.Add("level", Data.ID.Value.ToString());
                    else
                        return false;
                    break;
                case ReferenceType.Product:
                    NativeURL.QueryStringItems.Add("action", "DoViewProductDetail");
                    if (Data.ID.HasValue)
                        NativeURL.QueryStringItems.Add("productid", Data.ID.Value.ToString());
                    else
                        return false;
                    break;
                case ReferenceType.Homepage:
                    // Zadné akce netřeba udělat.
                    break;
                case ReferenceType.Action:
                    // Zpracujeme jako pravidlo.
                    if (Data.UrlRule != null)
                    {
                        try
                        {
                            // A rule that throws while mapping parameters fails the conversion. An
                            // action with no UrlRule passes through with no action parameters.
                            Data.UrlRule.ActionRule.ApplyRuleToNativeURL(NativeURL.QueryStringItems, Data.QueryStringParams, Data.UrlRule.ParamExMapping);
                        }
                        catch (Exception)
                        {
                            // Konverze nastavenych hodnot nedopadla dobre.
                            return false;
                        }
                    }
                    break;
                case ReferenceType.Script:
                    // Zadné akce netřeba udělat.
                    break;
            }

            // Protocol and port are copied only together with a host, so a relative address gets
            // none of them.
            if (!string.IsNullOrEmpty(Data.Host) && !string.IsNullOrEmpty(Data.Host))
            {
                // Nastavi cilovy host pro absolutni adresy
                NativeURL.Host = Data.Host;
                NativeURL.Protocol = Data.Protocol;
                NativeURL.Port = Data.Port;
            }


            // Zjistime jestli je nutné přidat do nativní adresy Query paramsy
            if (Data.QueryStringParams.Count > 0)
            {
                // Nastaví predane query params v ramci friendly url
                foreach (string Kx in Data.QueryStringParams.Keys)
                {
                    // Query parameters are appended after the action parameters. A key already
                    // added above would be added a second time, not replaced.
                    NativeURL.QueryStringItems.Add(Kx, Data.QueryStringParams[Kx].ToString());
                }
            }
            return true;
        }

        /// <summary>
        /// Zjisti identifikator produktu z nesparsovaneho QueryStringu
        /// </summary>
        private bool GetIDFromQueryString(QueryStringParser_Lazy QS, FriendlyURLSettings Setting, ref int? ID)
        {
            ID = null;

            // We can simply find query param
            if (!string.IsNullOrEmpty(Settings.ProductIDInQueryStringParamName))
            {
                string StrValue = QS[Settings.ProductIDInQueryStringParamName];
                if (!string.IsNullOrEmpty(StrValue))
                {
                    // Pokusit se extrahovat ID produktu
                    int ParsedInt;
                    // A value that is not an integer is treated as absent, not as an error.
                    if (int.TryParse(StrValue, out ParsedInt))
                    {
                        ID = ParsedInt;
                        return true;
                    }
                }
            }
            return false;
        }

        #region Reinit methods

        /// <summary>
        /// Nahodi novou instanci FriendlyURLManageru s novymi daty.
        /// </summary>
        /// <returns>True, pokud se data podarilo nahrat. False, pokud se instance nepovedlo nahodit</returns>
        [Obsolete()]
        public bool ReloadDataFromDatabase()
        {
            return ReloadDataFromDatabase(null);
        }

        /// <summary>
        /// Nahodi novou instanci FriendlyURLManageru s novymi daty.
        /// Deprecated - use ReloadFriendlyUrlManager
        /// </summary>
        /// <param name="LogFileName">Kvuli moznosti loggovani</param>
        /// <returns>True, pokud se data podarilo nahrat. False, pokud se instance nepovedlo nahodit</returns>
        [Obsolete()]
        public bool ReloadDataFromDatabase(string LogFileName)
        {
            return ReloadFriendlyUrlManager();
        }

        public static bool ReloadFriendlyUrlManager()
        {
            FriendlyURLManager oldInstance;
            FileLog log;
            FriendlyURLHTTPModule oldHTTPModule;
            Delegate oldDelegate;
            FriendlyURLManager newInstance;
            try
            {
                // Both locks are held for the whole swap, so no other reload can run at the same
                // time and the old instance finishes initialising before it is replaced.
                lock (FriendlyURLGlobalSyncObject)
                {
                    oldInstance = FriendlyURLManager._Current;
                    lock (oldInstance.SyncObjectForInitialization)
                    {
                        log = FriendlyURLLog.Log;
                        // The old instance stops receiving logging priority changes before it is
                        // replaced.
                        log.LoggingPriorityChanged -= (FileLog.LoggingPriorityChangeDelegate)oldInstance._WeakLoggingPriorityChangedDelegator;
                        log.Write("FriendlyURLManager " + oldInstance.InstanceID + " si odregistroval udalost zmeny priority logovani.", LoggingPriority.NORMAL);

                        // Log starou inicializaci a odregistrovat logovani atd.
                        log.Write("ReloadFriendlyUrlManager(...)", LoggingPriority.NORMAL);
                        log.Write("", LoggingPriority.NORMAL);
                        log.Write("*****************************************", LoggingPriority.NORMAL);
                        log.Write("Instance (" + oldInstance.InstanceID + ") FriendlyURLManageru bude nahrazena novou.", LoggingPriority.NORMAL);

                        // Oznámit celému světu že dojde k výměně instancí.

                        if (oldInstance._SwitchFriendlyURLManagerInstances != null)
                        {
                            if (log.PriorityEnabledTest(LoggingPriority.NORMAL))
                            {
                                log.Write("InvocationList udalosti SwitchFriendlyURLManagerInstances:");
                                var invocationList = oldInstance._SwitchFriendlyURLManagerInstances.GetInvocationList();
                                for (int i = 0; i < invocationList.Length; i++)
                                {
                                    oldDelegate = invocationList[i];
                                    log.Write(" - " + oldDelegate.Method.Name);
                                    oldHTTPModule = oldDelegate.Target as FriendlyURLHTTPModule;
                                    if (oldHTTPModule != null)
                                        log.Write("HTTPModuleID=" + oldHTTPModule.InstanceID);
                                }
                            }
                        }

                        newInstance = new FriendlyURLManager();
                        // The new instance is fully initialised before being published in
                        // _Current, so readers never see a half-loaded manager.
                        newInstance.CheckIsInitialized();
                        FriendlyURLManager._Current = newInstance;
                        GlobalStats._Stats.FriendlyURLManager_SwitchInstances.Inc();
                        if (oldInstance._SwitchFriendlyURLManagerInstances != null)
                        {
                            log.Write("Spoustim udalost SwitchFriendlyURLManagerInstances(OldID=" + oldInstance.InstanceID + ", NewID=" + newInstance.InstanceID + ")", LoggingPriority.DEBUG);
                            // Subscribers are told only after _Current points to the new instance,
                            // and they receive both instances.
                            oldInstance._SwitchFriendlyURLManagerInstances(oldInstance, newInstance);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;

        }

        public static void FriendlyUrlManagerReloadingRequired(Quaretix.InShop.DatabaseLayer.DBEngine DB)
        {
            FriendlyUrlGenerate.FriendlyUrlManagerReloadingRequired(DB);
        }

        /// <summary>
        /// Vygeneruje automaticke friendly names.
        /// </summary>
        public void GenerateAutoFriendlyNames(BusinessCore Core, bool Force, out bool ClearCacheNeccessary)
        {
            GenerateAutoFriendlyNamesInternal(Core, Force, out ClearCacheNeccessary);
        }

        /// <summary>
        /// Vygeneruje automaticke friendly names.
        /// </summary>
        public void GenerateAutoFriendlyNames(BusinessCore Core, bool Force)
        {
            bool ClearCacheNeccessary;
            GenerateAutoFriendlyNamesInternal(Core, Force, out ClearCacheNeccessary);
        }

        #endregion

    }

}
