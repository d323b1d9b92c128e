/*
 * Loads the friendly-URL catalogues from SQL result sets, one item type per query, and builds
 * friendly names for categories and products in every language. ReadDataFromDatabase runs a query
 * and passes the reader to ReadDataFromRecordset. That method dispatches on ReadItemsType and
 * fills tables the caller shares across calls: LevelTypeTable and LevelsParentsInfo from
 * level-parent rows, ReverseCatNumbersTable from catalogue numbers, and ProductInlevels from
 * product placements. Product rows depend on all of these, so those reads must come first. For
 * each product, ReadProduct registers an automatic and a custom name per language, and languages
 * without a row are then filled in from the default-language row. CheckIsInitialized runs
 * Initialize under a lock when the scheduler allows it, and a failed attempt is rescheduled.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Text;
using System.Threading;

using Quaretix.InShop.DatabaseLayer;

using Quaretix.InShop.Modules.FriendlyURL.Collections;

using ProductsInlevelsListsCollection = System.Collections.Generic.Dictionary<int, Quaretix.InShop.Modules.FriendlyURL.InLevelsList>;
using System.Diagnostics;
using System.Diagnostics.Contracts;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Třída spravující pěkné názvy (v tuto chvíli se zatím nejedná singleton, ale je to zamýšleno).
    /// Třída uchovává několik katalogů (stromová struktura, slovník pro katalogová čísla, slovník pro ID výrobků, objekt pro jazyky).
    /// </summary>
    public partial class FriendlyURLManager : IFriendlyURLManager, IDisposable
    {
        #region ReadFunctions

        /// <summary>
        /// Funkce pro načtení pěkného názvu ve všech jazycích (jednotlivé texty se přidají linkou s větším počtem textů seznamu).
        /// Metoda je určena pouze pro použití z <c>ReadDataFromRecordset</c>.
        /// </summary>
        /// <param name="ProductID">ProductID výrobku.</param>
        /// <param name="InLevels">Seznam přímých kategorií, ve kterých výrobek leží.</param>
        /// <param name="Languages">Seznam ID jazyků, pro které se mají načíst pěkné názvy</param>
        /// <param name="AutoFriendlyName">Automaticky vygenerovaná část pěkného názvu, jinak <c>null</c>.</param>
        /// <param name="FriendlyName">Ručně zadaná část pěkného názvu, jinak <c>null</c>.</param>
        /// <param name="LevelsParentsInfo">Kategorie svými LevelID, kterým není k dispozici informace o LevelsParent.</param>
        /// <param name="UniquenessLookupTable"> Slouží pro kontrolu, zda-li již daná pěkná cesta existuje. </param>
        /// <param name="ReverseCatNumbersTable"> Slouží pro zjištění katalogového čísla pro pěkné URL s ProductID. </param>
        /// <param name="OKNamesCounter">Počet spravně přidaných pěkných cest.</param>
        /// <param name="KONamesCounter">Počet chybně přidaných pěkných cest.</param>
        /// <returns>Provádění další hledání. (Všeobecně <c>true</c>.)</returns>
        private bool ReadProductForMultipleLanguages(int ProductID, InLevelsList InLevels,
                LanguageIDs Languages, string AutoFriendlyName, string FriendlyName,
                LevelsParentsInfoCollection LevelsParentsInfo,
                NumberedItemsLookupTable UniquenessLookupTable,
                Dictionary<int, string> ReverseCatNumbersTable,
                out int OKNamesCounter, out int KONamesCounter)
        {
            // Both counters start at zero, so an empty Languages set returns true with both counts
            // still zero.
            OKNamesCounter = 0;
            KONamesCounter = 0;

            // Each language gets its own ReadProduct call with the same untranslated names. The
            // language suffix, the catalogue number and the uniqueness check are applied inside
            // ReadProduct for each language separately. The tree value that ReadProduct returns is
            // not needed here and is discarded.
            foreach (int lang in Languages)
            {
                int loc_OKNamesCounter, loc_KONamesCounter;
                ItemsTreeValue treeItemValue;
                // Counts are added only when ReadProduct returns true. As shown, ReadProduct
                // always returns true, so the counts of every language are summed into the totals.
                if (ReadProduct(ProductID, InLevels, lang, AutoFriendlyName, FriendlyName, LevelsParentsInfo, UniquenessLookupTable, ReverseCatNumbersTable, out loc_OKNamesCounter, out loc_KONamesCounter, out treeItemValue))
                {
                    OKNamesCounter += loc_OKNamesCounter;
                    KONamesCounter += loc_KONamesCounter;
                }
            }

            // Always true. Callers use only the summed out counters.
            return true;
        }

        /// <summary>
		/// Funkce pro načtení pěkného názvu výrobku pro konkrétní jazyk.
		/// Metoda je určena pouze pro použití z <c>ReadDataFromRecordset</c>.
		/// </summary>
		/// <param name="ProductID">ProductID výrobku.</param>
		/// <param name="InLevels">Seznam přímých kategorií, ve kterých výrobek leží.</param>
		/// <param name="LanguageID">Jazyk pro načtení pěkného názvu.</param>
		/// <param name="AutoFriendlyName">Automaticky vygenerovaná část pěkného názvu, jinak <c>null</c>.</param>
		/// <param name="FriendlyName">Ručně zadaná část pěkného názvu, jinak <c>null</c>.</param>
		/// <param name="LevelsParentsInfo">Kategorie svými LevelID, kterým není k dispozici informace o LevelsParent.</param>
        /// <param name="UniquenessLookupTable"> Slouží pro kontrolu, zda-li již daná pěkná cesta existuje. </param>
        /// <param name="ReverseCatNumbersTable"> Slouží pro zjištění katalogového čísla pro pěkné URL s ProductID. </param>
		/// <param name="OKNamesCounter">Počet spravně přidaných pěkných cest.</param>
		/// <param name="KONamesCounter">Počet chybně přidaných pěkných cest.</param>
		/// <returns>Provádění další hledání. (Všeobecně <c>true</c>.)</returns>
        private bool ReadProduct(int ProductID, InLevelsList InLevels, int LanguageID, string AutoFriendlyName, string FriendlyName, LevelsParentsInfoCollection LevelsParentsInfo, NumberedItemsLookupTable UniquenessLookupTable, Dictionary<int, string> ReverseCatNumbersTable, out int OKNamesCounter, out int KONamesCounter, out ItemsTreeValue OutTreeItemValue)
        {
            // OutTreeItemValue ends as the custom name's tree value if that name was added,
            // otherwise as the auto name's tree value, and null if neither name was added.
            OutTreeItemValue = null;

            bool bRes = true;
            OKNamesCounter = 0;
            KONamesCounter = 0;
            // The auto and custom tree values are kept apart so that the redirect step at the end
            // can compare them and flag one of them.
            ItemsTreeValue treeValueAuto = null;
            ItemsTreeValue treeValueCustom = null;

            string uniqueAutoFriendlyName = null;
            string uniqueCustomFriendlyName = null;
            // The markers record whether a stored name differs from its input text. This decides
            // whether the product is written to _RenamedProducts under that name.
            bool autoOtherLanguageMarker = false;
            bool customOtherLanguageMarker = false;
            bool customProductIDMarker = false;
            // Records whether the catalogue number went into the auto name. The custom name is
            // treated as a duplicate of the auto name only when it got the same treatment.
            bool useProductIDInAutoFriendlyName = false;
            string catalogueNumber;

            // A null or empty auto name counts as one failure, and processing moves straight on to
            // the custom name.
            if (!string.IsNullOrEmpty(AutoFriendlyName))
            {
                if ((Settings.ProductIDFormat == ItemIDInUrlType.PrefixToFriendlyName || Settings.ProductIDFormat == ItemIDInUrlType.AppendToFriendlyName) && ReverseCatNumbersTable.TryGetValue(ProductID, out catalogueNumber))
                {
                    StringBuilder sb = new StringBuilder();
                    // A product without an entry keeps its name without the ID. Catalogue
                    // numbers must be read before products whenever ProductIDFormat puts
                    // the ID into the name; that reverse table is filled only under this same
                    // condition.
                    ProductFriendlyNameJoiner.JoinFriendlyName(sb, AutoFriendlyName, catalogueNumber, Settings.WordSeparator, Settings.ProductIDFormat, Settings.ProductIDTextIdentifier, Settings.ProductIDBrackets, false);
                    AutoFriendlyName = sb.ToString();
                    useProductIDInAutoFriendlyName = true;
                }

                // ProductIDFormat a LanguageFormat hohou na FriendlyName i automaticky generovaný FriendlyName, takže je obvykle potřeba neřešit pouze LanguageCode, ale i ProductID.
                if (Settings.LanguageFormat == LanguageInUrlType.AppendToFriendlyName && (Settings.LanguageInFriendlyUrl == UseLanguageInUrl.Always || (Settings.LanguageInFriendlyUrl == UseLanguageInUrl.NonDefaultOnly && LanguageID != _LanguagesCatalogue.GetDefaultLanguageItem().LanguageID)))
                {
                    // A suffix is added only with AppendToFriendlyName and either Always, or
                    // NonDefaultOnly for a language that is not the default. For example, with
                    // NonDefaultOnly and default language 1, LanguageID 2 gets a suffix and
                    // LanguageID 1 does not.
                    string strLanguage = _LanguagesCatalogue.TryTranslateToLanguageAbbrev(LanguageID);
                    // An unknown LanguageID yields null here, and the name then stays without a
                    // language suffix.
                    if (strLanguage != null)
                    {
                        StringBuilder sb = new StringBuilder();
                        ProductFriendlyNameJoiner.Join(sb, AutoFriendlyName, strLanguage, Settings.Extension, Settings.WordSeparator, Settings.LanguageFormat, Settings.LanguageTextIdentifier, Settings.LanguageBrackets, null, Settings.ExtensionForLevels, Settings.ExtensionForProducts, false);
                        // The suffixed form replaces AutoFriendlyName, so the later comparison
                        // with the custom name sees the suffix as well.
                        AutoFriendlyName = sb.ToString();
                    }
                }
                // The candidate is checked against UniquenessLookupTable for this language and
                // these categories. A null result counts as one failure, and nothing is added to
                // the catalogue.
                uniqueAutoFriendlyName = GenerateUniqueFriendlyName(AutoFriendlyName, LanguageID, InLevels, ProductID, false, ItemTypes.Product, UniquenessLookupTable, 5000);
                if (uniqueAutoFriendlyName != null)
                {
                    // A unique name that differs from its input means the text was altered, so the
                    // product is recorded as renamed once it is added.
                    if (AutoFriendlyName != uniqueAutoFriendlyName)
                        autoOtherLanguageMarker = true;

                    // Only a successful AddItem publishes the tree value and counts a success. A
                    // failed AddItem on the auto name adds to neither counter.
                    if (_FriendlyNamesCatalogue.AddItem(uniqueAutoFriendlyName, ItemTypes.Product, ProductID, false, LanguageID, InLevels, out treeValueAuto))
                    {
                        OutTreeItemValue = treeValueAuto;
                        if (autoOtherLanguageMarker)
                            _RenamedProducts.AddAutoFriendlyName(ProductID, LanguageID, uniqueAutoFriendlyName);
                        ++OKNamesCounter;
                    }
                }
                else
                    ++KONamesCounter;
            }
            else
                ++KONamesCounter;
            // The custom name is handled independently of the auto name, so a product can end with
            // zero, one or two catalogue entries per language.
            if (!string.IsNullOrEmpty(FriendlyName))
            {
                // Forbidden characters are replaced first. If that changed the text,
                // customOtherLanguageMarker is already true before uniqueness is checked.
                FriendlyName = PrepareFriendlyName(FriendlyName, Settings.WordSeparator, out customOtherLanguageMarker);
                // Catalogue numbers go into custom names only when this setting is on. They are
                // then added under the same format and reverse-table conditions as for the auto
                // name.
                if (Settings.AppendCatalogueNumberToCustomFriendlyName)
                {
                    if ((Settings.ProductIDFormat == ItemIDInUrlType.PrefixToFriendlyName || Settings.ProductIDFormat == ItemIDInUrlType.AppendToFriendlyName) && ReverseCatNumbersTable.TryGetValue(ProductID, out catalogueNumber))
                    {
                        StringBuilder sb = new StringBuilder();
                        ProductFriendlyNameJoiner.JoinFriendlyName(sb, FriendlyName, catalogueNumber, Settings.WordSeparator, Settings.ProductIDFormat, Settings.ProductIDTextIdentifier, Settings.ProductIDBrackets, false);
                        FriendlyName = sb.ToString();
                        customProductIDMarker = true;
                    }
                }
                // No second entry is added when three things hold: the prepared custom name equals
                // the final auto name, both or neither got the catalogue number, and custom names
                // are not preferred. For example, auto "red-shoe" and custom "red-shoe", both
                // without an ID, produce a single catalogue item.
                if (FriendlyName == AutoFriendlyName && customProductIDMarker == useProductIDInAutoFriendlyName && !Settings.PreferCustomNames)
                {
                    // In that case only the rename record is written, using the unique auto name,
                    // and only when the custom text had to be cleaned.
                    if (customOtherLanguageMarker)
                        _RenamedProducts.AddFriendlyName(ProductID, LanguageID, uniqueAutoFriendlyName);
                }
                else
                {
                    // PreferCustomNames is passed to both the uniqueness check and AddItem for the
                    // custom name. The auto name always passes false in the same two places.
                    uniqueCustomFriendlyName = GenerateUniqueFriendlyName(FriendlyName, LanguageID, InLevels, ProductID, Settings.PreferCustomNames, ItemTypes.Product, UniquenessLookupTable, 5000);
                    if (uniqueCustomFriendlyName != null)
                    {
                        if (FriendlyName != uniqueCustomFriendlyName)
                            customOtherLanguageMarker = true;

                        // Unlike the auto branch, a failed AddItem here counts as a failure, while
                        // a null unique name adds to neither counter.
                        if (_FriendlyNamesCatalogue.AddItem(uniqueCustomFriendlyName, ItemTypes.Product, ProductID, Settings.PreferCustomNames, LanguageID, InLevels, out treeValueCustom))
                        {
                            OutTreeItemValue = treeValueCustom;
                            if (customOtherLanguageMarker)
                                _RenamedProducts.AddFriendlyName(ProductID, LanguageID, uniqueCustomFriendlyName);
                            ++OKNamesCounter;
                        }
                        else
                            ++KONamesCounter;
                    }
                }
            }
            // Both names must have been added as distinct tree values. If either value is null or
            // both refer to the same object, nothing is flagged.
            if (Settings.RedirectToPreferredName)
            {
                // IsUnpreferredName is set when redirecting must occur
                if (treeValueAuto != null && treeValueCustom != null && !Object.ReferenceEquals(treeValueAuto, treeValueCustom))
                {
                    // One side is flagged only when the auto value's ItemType is the enum default
                    // and the custom value's ItemType is Product. PreferCustomNames decides which
                    // of the two is marked as unpreferred.
                    if (treeValueAuto.ItemType == default(ItemTypes) && treeValueCustom.ItemType == ItemTypes.Product)
                    {
                        // So push redirect in correct direction
                        if (Settings.PreferCustomNames)
                            treeValueAuto.IsUnpreferredName = true;
                        else
                            treeValueCustom.IsUnpreferredName = true;
                    }
                }
            }

            // bRes is never changed after it is set, so the method returns true.
            return bRes;
        }

        /// <summary>
        /// Přidá do hašovací tabulky slovníku jazyků nový jazyk.
        /// </summary>
        /// <param name="LanguageID">ID jazyka.</param>
        /// <param name="LanguageAbbr">Zkratka (kód) jazyka.</param>
        /// <param name="isDefault"> Pokud je true, jde o výchozí jazyk. </param>
        /// <returns>Indikuje zda-li v pořádku proběhlo přidání.</returns>
        private bool ReadLanguage(int LanguageID, string LanguageAbbr, bool isDefault)
        {
            // How a repeated LanguageID is handled depends on _LanguagesCatalogue.Add. This method
            // reports success whenever Add returns without throwing.
            _LanguagesCatalogue.Add(LanguageID, LanguageAbbr, isDefault);

            // The trace is written only when the current priority is LOW or lower, like the other
            // per-item traces in this file.
            if (_DebugLogCurrentLoggingPriority <= LoggingPriority.LOW)
                DebugLog.Write("Přidán jazyk \"" + LanguageAbbr + "\", ID=" + LanguageID.ToString());

            return true;
        }
        /// <summary>
        /// Adds exactly one to one of the two counters, so OK plus KO always equals the number of
        /// calls.
        /// </summary>
        private void UpdateCounters(bool Success, ref int OKCounter, ref int KOCounter)
        {
            if (Success)
                ++OKCounter;
            else
                ++KOCounter;
        }
        private void UpdateProcessingFlags(string Current, bool Is)
        {
        }
        /// <summary>
        /// Zkontroluje zda-li FriendlyName neobsahuje nevhodné znaky, pokud ano, vrátí upravenou verzi.
        /// Metoda redukuje tento druh znaků:
        /// - / - OBECNÉ
        /// - \ - OBECNÉ
        /// - @ - Apache
        /// - ? - Microsoft (ASP.NET), CherryPy
        /// - & - Microsoft (ASP.NET), CherryPy, URLREWRITE
        /// - # - IIS, IIS Express
        /// - * - IIS, IIS Express
        /// </summary>
        /// <param name="FriendlyName"> Řetězec k provedení defenzivní kontroly. </param>
        /// <param name="WordSeparator"> Hodnota separátoru nahrazující zakázané znaky (pokud je prázdný, zákaky znaky jsou prostě vypuštěny). </param>
        /// <param name="Modified">True pokud došlo k modifikaci pěkného názvu.</param>
        /// <returns> Upravený řetězec. </returns>
        private string PrepareFriendlyName(string FriendlyName, string WordSeparator, out bool Modified)
        {
            // Null or empty input is returned unchanged with Modified set to false.
            if (string.IsNullOrEmpty(FriendlyName))
            {
                Modified = false;
                return FriendlyName;
            }

            string orig = FriendlyName;
            // Each forbidden character, the double quote included, is replaced by WordSeparator,
            // and only then are leading and trailing dots trimmed. For example, "a/b?." with
            // separator "-" becomes "a-b-". With an empty separator the characters are simply
            // deleted.
            string result = FriendlyName.Replace("/", WordSeparator)
                                        .Replace("\\", WordSeparator)
                                        .Replace("@", WordSeparator)
                                        .Replace("?", WordSeparator)
                                        .Replace("&", WordSeparator)
                                        .Replace("#", WordSeparator)
                                        .Replace("*", WordSeparator)
                                        .Replace("\"", WordSeparator)
                                        .Trim(new char[] { '.' });
            // Modified compares result and input by value, so trimming a single dot also counts as
            // a change.
            Modified = result != orig;
            return result;
        }
        /// <summary>
        /// Načte pěkné názvy z databázového serveru.
        /// </summary>
        /// <param name="Recordset">Načtený výsledek z databáze.</param>
        /// <param name="ItemsType">Typ položek, které se mají načítat.</param>
        /// <param name="LevelsParentsInfo">Objekt, do kterého se mají načíst LevelsParent hodnoty.</param>
        /// <param name="ProductInlevels">Výrobky a přímé kategorie, do kterých je výrobek zařazen.</param>
        /// <param name="UniquenessLookupTable"> Slouží pro kontrolu, zda-li již daná pěkná cesta existuje. </param>
        /// <param name="ReverseCatNumbersTable"> Slouží pro zjištění katalogového čísla pro pěkné URL s ProductID. </param>
        /// <param name="LevelTypeTable"> Slouží pro zjištění stavu LevelType pro danou kategorii. </param>
        /// <returns>Indikuje zda-li v pořádku proběhlo načítání.</returns>
        private bool ReadDataFromRecordset(SqlDataReader Recordset,
            ReadItemsType ItemsType, LevelsParentsInfoCollection LevelsParentsInfo,
            ProductsInlevelsList ProductInlevels, NumberedItemsLookupTable UniquenessLookupTable,
            Dictionary<int, string> ReverseCatNumbersTable, Dictionary<int, int> LevelTypeTable)
        {
            // Depending on the branch, the counters count rows or names, and together they decide
            // the return value at the end.
            int OKCounter = 0;
            int KOCounter = 0;
            // This value is read once before the switch. Level and product reads rely on languages
            // having been read earlier, because the copied language IDs and this default drive the
            // fill-in of missing languages. If it is null, no leftover languages are filled in.
            LanguageItem defaultLanguage = _LanguagesCatalogue.GetDefaultLanguageItem();

            switch (ItemsType)
            {
                #region LevelsParents

                // Rows carry the LevelID, the parent LevelID and a byte LevelType in columns 0 to
                // 2. A NULL in any of them rejects the row.
                case ReadItemsType.LevelsParents:
                    while (Recordset.Read())
                    {
                        // Each row has its own try, so one bad row is logged and counted as a
                        // failure without ending the loop.
                        try
                        {
                            bool bState;
                            if (!Recordset.IsDBNull(0) && !Recordset.IsDBNull(1) && !Recordset.IsDBNull(2))
                            {
                                int LevelID = Recordset.GetInt32(0);
                                int LevelParentID = Recordset.GetInt32(1);
                                // GetByte does not convert types, so column 2 must be byte-typed.
                                // Any other type throws, and the row is counted as a failure by
                                // the catch below.
                                byte LevelType = Recordset.GetByte(2);

                                // LevelType je vyžadován pouze k určení, jestli je ProductParentLevelID roven LevelID (tj. LevelID ukazuje na výrobek, ale ukazzuje ne na 2. úroveň)
                                LevelTypeTable[LevelID] = LevelType;
                                // LevelTypeTable is written before this call, so the type is
                                // stored even if ReadLevelsParents fails or throws.
                                bState = ReadLevelsParents(LevelID, LevelParentID, LevelType, LevelsParentsInfo);
                            }
                            else
                            {
                                bState = false;
                                DebugLog.Write("WARNING! Některá požadovaná data jsou NULL. LevelParent nebyl přidán.", LoggingPriority.HIGH);
                                GlobalStats._Stats.ErrorQueue.Add("WARNING! Některá požadovaná data jsou NULL. LevelParent nebyl přidán.");
                            }
                            UpdateCounters(bState, ref OKCounter, ref KOCounter);
                        }
                        catch (Exception exLPnames)
                        {
                            DebugLog.Write(exLPnames, LoggingPriority.HIGH);
                            GlobalStats._Stats.ErrorQueue.Add(exLPnames.Message + exLPnames.StackTrace);
                            UpdateCounters(false, ref OKCounter, ref KOCounter);
                        }
                    }
                    if (_DebugLogCurrentLoggingPriority <= LoggingPriority.NORMAL)
                        DebugLog.Write("Načteno " + OKCounter.ToString() + " LevelsParents, počet chyb: " + KOCounter.ToString());
                    // The statistics are assigned rather than added, so a later read of the same
                    // type replaces these values.
                    GlobalStats._Stats.LevelsParentsOK.Value = OKCounter;
                    GlobalStats._Stats.LevelsParentsKO.Value = KOCounter;
                    break;
                #endregion

                #region Level
                // Level musí být načítáno jako poslední s ohledem na mazání LevelsParents.
                case ReadItemsType.Level:
                    {
                        // Ochrana proti zbytečnému opakování provádění akcí
                        int processedLevelID = -1;
                        // processedLevelID is -1 until the first level starts. languageIDs holds
                        // the languages that still have no successful row for the current level.
                        // This branch has no per-row try, so an exception ends the read and is
                        // handled by ReadDataFromDatabase.
                        LanguageIDs languageIDs = null;
                        // valueTree is the default-language tree value of the current level, which
                        // receives that level's remaining languages.
                        ItemsTreeValue valueTree = null;

                        // Rows are grouped by LevelID only when the query returns them
                        // consecutively. A level that appears in two separate runs is processed as
                        // two groups.
                        while (Recordset.Read())
                        {
                            bool bState;
                            // Only LevelID and LanguageID are required. NULL names in columns 2
                            // and 3 are passed on as null.
                            if (!Recordset.IsDBNull(0) && !Recordset.IsDBNull(1))
                            {
                                int LevelID = Recordset.GetInt32(0);   
                                int LanguageID = Recordset.GetInt32(1);
                                string AutoFriendlyName = null;
                                if (!Recordset.IsDBNull(2))
                                    AutoFriendlyName = Recordset.GetString(2);
                                string FriendlyName = null;
                                if (!Recordset.IsDBNull(3))
                                    FriendlyName = Recordset.GetString(3);

                                int loc_OKNamesCounter, loc_KONamesCounter;
                                ItemsTreeValue treeItemValue;
                                // ReadLevel's counts are added after the if below, even when it
                                // returns false.
                                bState = ReadLevel(LevelID, LanguageID, AutoFriendlyName, FriendlyName, LevelsParentsInfo, UniquenessLookupTable, out loc_OKNamesCounter, out loc_KONamesCounter, out treeItemValue);

                                if (bState)
                                {
                                    // A new LevelID first flushes the previous group. Its leftover
                                    // languages are attached to its default-language tree value,
                                    // if that value exists.
                                    if (processedLevelID != LevelID)
                                    {
                                        if (processedLevelID != -1)
                                        {
                                            if(false == languageIDs.IsEmpty && valueTree != null)
                                            {
                                                _FriendlyNamesCatalogue.AddLanguaguesToItem(valueTree, languageIDs);
                                            }
                                        }
                                        // A fresh copy of all language IDs starts the new group.
                                        // For example, with languages 1, 2 and 3 and rows for 1
                                        // and 3, language 2 remains and is attached to language
                                        // 1's item when 1 is the default.
                                        languageIDs = _LanguagesCatalogue.GetCopyLanguageIDs();
                                        valueTree = null;
                                        processedLevelID = LevelID;
                                    }
                                    // Only rows for which ReadLevel succeeded remove their
                                    // language, so a failed language is also filled in from the
                                    // default.
                                    languageIDs.DeleteID(LanguageID);
                                    // Zbylé jazyky se přiřadí k položce výchozího jazyka.
                                    if (defaultLanguage != null && LanguageID == defaultLanguage.LanguageID)
                                        valueTree = treeItemValue;
                                }

                                // Přičtení OK pěkných názvů
                                OKCounter += loc_OKNamesCounter;
                                KOCounter += loc_KONamesCounter;
                            }
                            else
                            {
                                bState = false;
                                // A row without a LevelID or LanguageID counts one failure and
                                // leaves the current group untouched.
                                if (_DebugLogCurrentLoggingPriority <= LoggingPriority.ABOVENORMAL)
                                    DebugLog.Write("WARNING! Některá požadovaná data jsou NULL. Název kategorie nebyl přidán.");
                                GlobalStats._Stats.ErrorQueue.Add("WARNING! Některá požadovaná data jsou NULL. Název kategorie nebyl přidán.");
                                ++KOCounter;
                            }
                        }

                        // The last group still needs a flush after the loop, because otherwise
                        // flushing happens only when the next LevelID starts.
                        if (processedLevelID != -1)
                        {
                            if (false == languageIDs.IsEmpty && valueTree != null)
                            {
                                _FriendlyNamesCatalogue.AddLanguaguesToItem(valueTree, languageIDs);
                            }
                        }

                        if (_DebugLogCurrentLoggingPriority <= LoggingPriority.NORMAL)
                            DebugLog.Write("Načteno " + OKCounter.ToString() + " kategorií, počet chyb: " + KOCounter.ToString());
                        GlobalStats._Stats.LevelsOK.Value = OKCounter;
                        GlobalStats._Stats.LevelsKO.Value = KOCounter;
                    }
                    break;
                #endregion
                case ReadItemsType.CatalogueNumbers:
                    {
                        // Evaluated once before the loop rather than per row.
                        bool useCatalogueNumberInUrl = Settings.ProductIDFormat == ItemIDInUrlType.PrefixToFriendlyName || Settings.ProductIDFormat == ItemIDInUrlType.AppendToFriendlyName;

                        while (Recordset.Read())
                        {
                            bool bState;
                            if (!Recordset.IsDBNull(0) && !Recordset.IsDBNull(1))
                            {
                                int ProductID = Recordset.GetInt32(0);
                                // GetString requires a string column. The number is cleaned before
                                // use.
                                string CatalogueNumber = Recordset.GetString(1);

                                // Cleaning can leave nothing, for example for a value made only of
                                // dots, and the row then counts as a failure.
                                CatalogueNumber = PrepareCatalogueNumber(CatalogueNumber, Settings);
                                if (!string.IsNullOrEmpty(CatalogueNumber))
                                {
                                    // Katalogové číslo použité více výrobky se označí hodnotou -1.
                                    try
                                    {
                                        // The first product for a number is stored by Add. If Add
                                        // throws ArgumentException, as a dictionary does for an
                                        // existing key, the number is remapped to -1. For example,
                                        // products 7 and 9 both with "A1" leave "A1" mapped to -1.
                                        _CatalogueNumbersCatalogue.Add(CatalogueNumber, ProductID);
                                    }
                                    catch (ArgumentException)
                                    {
                                        _CatalogueNumbersCatalogue[CatalogueNumber] = -1;
                                    }
                                    
                                    // Reversní tabulka
                                    if (useCatalogueNumberInUrl)
                                        ReverseCatNumbersTable[ProductID] = CatalogueNumber;

                                    if (_DebugLogCurrentLoggingPriority <= LoggingPriority.LOW)
                                        DebugLog.Write("Výrobek ProductID=" + ProductID.ToString() + " byl zařazen pod katalogovým číslem " + CatalogueNumber + ".");

                                    // The reverse entry is written even for a number shared by
                                    // several products. A product with several numbers keeps the
                                    // last one read, because the indexer overwrites the earlier
                                    // entry.
                                    bState = true;
                                }
                                else
                                {
                                    bState = false;
                                    if (_DebugLogCurrentLoggingPriority <= LoggingPriority.ABOVENORMAL)
                                        DebugLog.Write("WARNING! Prázdné katalogové číslo pro výrobek ProductID=" + ProductID.ToString() + " je prázdné. Katalogové číslo nebylo přidáno.");
                                    GlobalStats._Stats.ErrorQueue.Add("WARNING! Prázdné katalogové číslo pro výrobek ProductID=" + ProductID.ToString() + " je prázdné. Katalogové číslo nebylo přidáno.");
                                }
                            }
                            else
                            {
                                bState = false;
                                if (_DebugLogCurrentLoggingPriority <= LoggingPriority.ABOVENORMAL)
                                    DebugLog.Write("WARNING! Některá požadovaná data jsou NULL. Katalogové číslo nebylo přidáno.");
                                GlobalStats._Stats.ErrorQueue.Add("WARNING! Některá požadovaná data jsou NULL. Katalogové číslo nebylo přidáno.");
                            }

                            UpdateCounters(bState, ref OKCounter, ref KOCounter);
                        }
                        if (_DebugLogCurrentLoggingPriority <= LoggingPriority.NORMAL)
                            DebugLog.Write("Načteno " + OKCounter.ToString() + " katalogových čísel, počet chyb: " + KOCounter.ToString());
                        GlobalStats._Stats.CatalogueNumbersOK.Value = OKCounter;
                        GlobalStats._Stats.CatalogueNumbersKO.Value = KOCounter;
                    }
                    break;

                #region ProductInLevels
                case ReadItemsType.ProductInLevels:
                    {
                        // There is no per-row try here, so any exception leaves the loop, and
                        // ReadDataFromDatabase logs it and returns false.
                        while (Recordset.Read())
                        {
                            if (!Recordset.IsDBNull(0) && !Recordset.IsDBNull(1))
                            {
                                int ProductID = Recordset.GetInt32(0);
                                int InLevelID = Recordset.GetInt32(1);
                                // A NULL in column 2 counts as not top level.
                                bool IsTopLevel = !Recordset.IsDBNull(2) && Recordset.GetBoolean(2);

                                bool processAsProduct;
                                // The indexer throws for a category that is not in LevelTypeTable,
                                // so level parents must be read before product placements.
                                int inlevelType = LevelTypeTable[InLevelID];

                                // Stav, kdy inlevel odkazuje na výrobek, nikoli skutečnou inlevel
                                processAsProduct = inlevelType == 1 && !IsTopLevel;

                                // A převedení LevelID do jakéhokoli případu na skutečnou kategorii (nikdy nemělo být LevelID s nulovou ProductParent 1., ale mohla by vzniknout chyba v databázi)
                                InLevelID = LevelsParentsInfo.GetProductsParentIDBySettings(InLevelID, Settings);

                                // processAsProduct is taken from the original InLevelID, before
                                // the remapping above. For example, type 1 and not top level gives
                                // true, while type 1 marked as top level, or any other type, gives
                                // false.
                                ProductInlevels.AddProductInlevel(ProductID, InLevelID, processAsProduct);

                                if (_DebugLogCurrentLoggingPriority <= LoggingPriority.LOW)
                                    DebugLog.Write("Výrobek ProductID=" + ProductID.ToString() + " byl zařazen do kategorie LevelID=" + InLevelID.ToString() + ".");

                                // Značka OK
                                UpdateCounters(true, ref OKCounter, ref KOCounter);
                            }
                            else
                            {
                                DebugLog.Write("WARNING! Některá požadovaná data jsou NULL. Katalogové číslo nebylo přidáno.", LoggingPriority.HIGH);
                                GlobalStats._Stats.ErrorQueue.Add("WARNING! Některá požadovaná data jsou NULL. Katalogové číslo nebylo přidáno.");
                                // Značka KO
                                UpdateCounters(false, ref OKCounter, ref KOCounter);
                            }
                        }
                        if (_DebugLogCurrentLoggingPriority <= LoggingPriority.NORMAL)
                            DebugLog.Write("Načteno " + OKCounter.ToString() + " zařazení výrobku do kategorií, počet chyb: " + KOCounter.ToString());
                        GlobalStats._Stats.InlevelsOK.Value = OKCounter;
                        GlobalStats._Stats.InlevelsKO.Value = KOCounter;
                    }
                    break;
                #endregion

                #region Products
                case ReadItemsType.Product:
                    {
                        // Ochrana proti zbytečnému opakování provádění akcí
                        int processedProductID = -1;
                        // The state mirrors the Level branch: the current product, its languages
                        // still without a row, and the default-language tree value and names.
                        LanguageIDs languageIDs = null;
                        ItemsTreeValue valueTree = null;
                        // The default-language names are kept in raw form, so that missing
                        // languages can be built from them by ReadProductForMultipleLanguages.
                        string processedClearAutoFriendlyName = null, processedClearCustomFriendlyName = null;

                        // As with levels, the rows of one product must come consecutively to be
                        // treated as one group.
                        while (Recordset.Read())
                        {
                            bool bState;
                            if (!Recordset.IsDBNull(0) && !Recordset.IsDBNull(1))
                            {
                                int ProductID = Recordset.GetInt32(0);
                                int LanguageID = Recordset.GetInt32(1);
                                string AutoFriendlyName = null;
                                if (!Recordset.IsDBNull(2))
                                    AutoFriendlyName = Recordset.GetString(2);
                                string FriendlyName = null;
                                if (!Recordset.IsDBNull(3))
                                    FriendlyName = Recordset.GetString(3);

                                // Pokud je pěkné URL s ProductID v QueryString, načtou se nějaké informace o výrobku (třeba 0), aby se proběhla kontrola existence ProductID (jinak nemá smysl, aby se z databáze a z disku četly informace o takovém výrobku, tj. vstoupí se do diagnózy IDENTIFYVARIABLES)
                                if (Settings.ProductIDFormat == ItemIDInUrlType.ItemIDInQueryString)
                                {
                                    // With the ID in the query string, every product with a valid
                                    // row is registered once with value 0. This happens before any
                                    // name checks and even if the product has no category.
                                    if(false == _ProductIDCatalogue.ContainsKey(ProductID))
                                        _ProductIDCatalogue.Add(ProductID, 0);
                                }

                                // A product without placements gets no names and counts one
                                // failure. This relies on ProductInLevels having been read
                                // earlier.
                                InLevelsList inLevels = ProductInlevels.GetProductInlevels(ProductID);
                                int loc_OKNamesCounter, loc_KONamesCounter;
                                if (inLevels != null)
                                {
                                    ItemsTreeValue currentItem;
                                    // ReadProduct receives the raw names and builds the joined and
                                    // unique forms itself.
                                    bState = ReadProduct(ProductID, inLevels, LanguageID, AutoFriendlyName, FriendlyName, LevelsParentsInfo, UniquenessLookupTable, ReverseCatNumbersTable, out loc_OKNamesCounter, out loc_KONamesCounter, out currentItem);

                                    if (bState)
                                    {
                                        // A new ProductID first flushes the previous product's
                                        // leftover languages, then starts a new group.
                                        if (processedProductID != ProductID)
                                        {
                                            if (processedProductID != -1)
                                            {
                                                if (false == languageIDs.IsEmpty && valueTree != null)
                                                {
                                                    // With AppendToFriendlyName, the missing languages
                                                    // get names generated separately from the saved
                                                    // default-language texts. With other formats, they
                                                    // are attached to the existing default-language tree
                                                    // value.
                                                    if (Settings.LanguageFormat == LanguageInUrlType.AppendToFriendlyName)
                                                    {
                                                        int loc_OKNameCounterTri;
                                                        int loc_KONamesCounterTri;
                                                        // Placements are looked up again for the previous
                                                        // product, because inLevels now belongs to the
                                                        // current row's product.
                                                        ReadProductForMultipleLanguages(processedProductID, ProductInlevels.GetProductInlevels(processedProductID), languageIDs, processedClearAutoFriendlyName, processedClearCustomFriendlyName, LevelsParentsInfo, UniquenessLookupTable, ReverseCatNumbersTable, out loc_OKNameCounterTri, out loc_KONamesCounterTri);

                                                        OKCounter += loc_OKNameCounterTri;
                                                        KOCounter += loc_KONamesCounterTri;
                                                    }
                                                    else
                                                    {
                                                        _FriendlyNamesCatalogue.AddLanguaguesToItem(valueTree, languageIDs);
                                                    }
                                                }
                                            }

                                            // The saved names are cleared so that one product
                                            // never receives another product's default-language
                                            // texts.
                                            languageIDs = _LanguagesCatalogue.GetCopyLanguageIDs();
                                            valueTree = null;
                                            processedClearAutoFriendlyName = null;
                                            processedClearCustomFriendlyName = null;

                                            //  Ochrana proti zbytečnému opakování provádění akcí
                                            processedProductID = ProductID;
                                        }

                                        // A language is removed only on success. As shown,
                                        // ReadProduct always succeeds, so every language read for
                                        // this product is removed.
                                        languageIDs.DeleteID(LanguageID);
                                        // Zbylé jazyky se odvodí od názvů ve výchozím jazyce.
                                        if (defaultLanguage != null && LanguageID == defaultLanguage.LanguageID)
                                        {
                                            valueTree = currentItem;
                                            // These are still the raw names, because ReadProduct
                                            // received the strings by value and its reassignments
                                            // do not reach these locals.
                                            processedClearAutoFriendlyName = AutoFriendlyName;
                                            processedClearCustomFriendlyName = FriendlyName;
                                        }
                                    }

                                    // Name counts, not rows, are added, so one row can add up to
                                    // two successes.
                                    OKCounter += loc_OKNamesCounter;
                                    KOCounter += loc_KONamesCounter;
                                }
                                else
                                {
                                    bState = false;
                                    if (_DebugLogCurrentLoggingPriority <= LoggingPriority.ABOVENORMAL)
                                        DebugLog.Write("WARNING! Výrobku " + ProductID + " nelze vygenerovat pěkný název, protože Inlevels je prázdný.");
                                    GlobalStats._Stats.ErrorQueue.Add("WARNING! Výrobku " + ProductID + " nelze vygenerovat pěkný název, protože Inlevels je prázdný.");
                                    ++KOCounter;
                                }
                            }
                            else
                            {
                                bState = false;
                                DebugLog.Write("WARNING! Některá požadovaná data jsou NULL. Název výrobku nebyl přidán.", LoggingPriority.HIGH);
                                GlobalStats._Stats.ErrorQueue.Add("WARNING! Některá požadovaná data jsou NULL. Název výrobku nebyl přidán.");
                                ++KOCounter;
                            }
                        }
                        // The last product still needs its flush after the loop, handled the same
                        // way as inside the loop.
                        if (processedProductID != -1)
                        {
                            if (false == languageIDs.IsEmpty && valueTree != null)
                            {
                                if (Settings.LanguageFormat == LanguageInUrlType.AppendToFriendlyName)
                                {
                                    int loc_OKNameCounterTri;
                                    int loc_KONamesCounterTri;
                                    ReadProductForMultipleLanguages(processedProductID, ProductInlevels.GetProductInlevels(processedProductID), languageIDs, processedClearAutoFriendlyName, processedClearCustomFriendlyName, LevelsParentsInfo, UniquenessLookupTable, ReverseCatNumbersTable, out loc_OKNameCounterTri, out loc_KONamesCounterTri);

                                    OKCounter += loc_OKNameCounterTri;
                                    KOCounter += loc_KONamesCounterTri;
                                }
                                else
                                {
                                    _FriendlyNamesCatalogue.AddLanguaguesToItem(valueTree, languageIDs);
                                }
                            }
                        }
                        if (_DebugLogCurrentLoggingPriority <= LoggingPriority.NORMAL)
                            DebugLog.Write("Načteno " + OKCounter.ToString() + " výrobků, počet chyb: " + KOCounter.ToString());
                        GlobalStats._Stats.ProductsOK.Value = OKCounter;
                        GlobalStats._Stats.ProductsKO.Value = KOCounter;
                    }
                    break;
                #endregion

                #region Language
                case ReadItemsType.Language:
                    while (Recordset.Read())
                    {
                        bool bState;
                        if (!Recordset.IsDBNull(0) && !Recordset.IsDBNull(1))
                        {
                            int LanguageID = Recordset.GetInt32(0);
                            string LanguageAbbr = Recordset.GetString(1);
                            // Abbreviations are stored in normalized form, so later lookups see
                            // the normalized text.
                            LanguageAbbr = NormalizeName(LanguageAbbr, Settings);
                            bool isDefault = Recordset.GetBoolean(2);

                            bState = ReadLanguage(LanguageID, LanguageAbbr, isDefault);
                        }
                        else
                        {
                            bState = false;
                            DebugLog.Write("WARNING! Některá požadovaná data jsou NULL. Jazyk nebyl přidán.", LoggingPriority.HIGH);
                            GlobalStats._Stats.ErrorQueue.Add("WARNING! Některá požadovaná data jsou NULL. Jazyk nebyl přidán.");
                        }
                        UpdateCounters(bState, ref OKCounter, ref KOCounter);
                    }
                    if (_DebugLogCurrentLoggingPriority <= LoggingPriority.NORMAL)
                        DebugLog.Write("Načteno " + OKCounter.ToString() + " jazyků, počet chyb: " + KOCounter.ToString());
                    GlobalStats._Stats.LanguagesOK.Value = OKCounter;
                    GlobalStats._Stats.LanguagesKO.Value = KOCounter;
                    break;
                #endregion

                default:
                    {
                        // An unknown ItemsType reads no rows. Both counters stay zero, so the
                        // method still returns true.
                        DebugLog.Write("WARNING: Neznámý typ dat k načtení.", LoggingPriority.ERROR);
                        GlobalStats._Stats.ErrorQueue.Add("WARNING: Neznámý typ dat k načtení.");
                        bool bState = false;
                        break;
                    }
            }
            // True when at least one item succeeded or nothing failed. For example, 0 OK and 3 KO
            // gives false, 1 OK and 50 KO gives true, and an empty result set gives true.
            return OKCounter > 0 || KOCounter == 0;
        }
        /// <summary>
        /// Transformuje kat. číslo (vhodné je ho prozkoumat předem, protože je nutné mít výstup dočasných aktuálních katalogových čísel).
        /// </summary>
        /// <param name="CatalogueNumber"> Kat. číslo.</param>
        /// <param name="Settings"> Application settings (in this case, the one which is interesting is WordSeparator). </param>
        /// <returns> Vypracované (připravené) kat. číslo. </returns>
        private string PrepareCatalogueNumber(string CatalogueNumber, FriendlyURLSettings Settings)
        {
            // Čistě kosmetické - pro časté kontroly.
            string WordSeparator = Settings.WordSeparator;
            // Uses the same replacements as PrepareFriendlyName plus "+", then trims dots. For
            // example, "AB+12/3" with separator "-" becomes "AB-12-3". The caller passes only
            // non-NULL values.
            return CatalogueNumber.Replace("/", WordSeparator)
                                        .Replace("\\", WordSeparator)
                                        .Replace("@", WordSeparator)
                                        .Replace("?", WordSeparator)
                                        .Replace("&", WordSeparator)
                                        .Replace("#", WordSeparator)
                                        .Replace("*", WordSeparator)
                                        .Replace("\"", WordSeparator)
                                        .Replace("+", WordSeparator)
                                        .Trim(new char[] { '.' });
        }
        /// <summary>
        /// Načte pěkné názvy z databázového serveru.
        /// </summary>
        /// <param name="Database">Spojení s databázovým serverem.</param>
        /// <param name="Query">Dotaz do databázového serveru.</param>
        /// <param name="ItemsType">Typ načítaného obsahu.</param>
        /// <param name="LevelsParentsInfo">Objekt, kam se ukládají informace o tom, že kategorie nemá LevelsParent v celém stromě (celá větev je 1tého typu).</param>
        /// <param name="ReverseCatNumbersTable"> Výsledná jmenovitá tabulka. </param>
        /// <param name="LevelTypeTable"> Slouží pro zjištění stavu LevelType pro danou kategorii. </param>
        /// <returns>Indikuje, zda-li načítání proběhlo bez výjimky.</returns>
        private bool ReadDataFromDatabase(DBEngine Database, string Query, ReadItemsType ItemsType, LevelsParentsInfoCollection LevelsParentsInfo, ProductsInlevelsList ProductsInlevels, NumberedItemsLookupTable UniquenessLookupTable, Dictionary<int, string> ReverseCatNumbersTable, Dictionary<int, int> LevelTypeTable)
        {
			// Any exception from the query or from reading is logged and turns into false,
			// including those that ReadDataFromRecordset does not catch itself.
			try
			{
				SqlDataReader Recordset;
				// Two durations are logged: executing the query and reading its results.
				Stopwatch sw = Stopwatch.StartNew();
				Recordset = Database.ExecuteReader(CommandType.Text, Query);
				sw.Stop();
				DebugLog.Write("DB query execution time (" + ItemsType + "): " + sw.ElapsedMilliseconds + " ms", LoggingPriority.NORMAL);
				// A null reader skips reading, and the method still returns true.
				if (Recordset != null)
				{
					try
					{
						if (Recordset != null)
						{
							sw.Reset();
							sw.Start();
							ReadDataFromRecordset(Recordset, ItemsType, LevelsParentsInfo, ProductsInlevels, UniquenessLookupTable, ReverseCatNumbersTable, LevelTypeTable);
							sw.Stop();
							DebugLog.Write("DB query result loading time (" + ItemsType + "): " + sw.ElapsedMilliseconds + " ms", LoggingPriority.NORMAL);
						}
					}
					finally
					{
						// The reader is closed in finally, so it is released even when reading
						// throws and the outer catch then runs.
						Recordset.Close();
					}
				}
			}
			catch (Exception exRDD)
			{
				DebugLog.Write("WARNING: Při načínání pěkných názvů nastala výjimka:" + exRDD.Message + ", " + exRDD.StackTrace, LoggingPriority.ERROR);
				if (exRDD.InnerException != null)
				{
					DebugLog.Write("Vnitřní výjimka:" + exRDD.InnerException.Message + ", " + exRDD.InnerException.StackTrace, LoggingPriority.ERROR);
				}
				return false;
			}

			// True means no exception escaped, not that any rows were loaded.
			return true;
        }
        #endregion

        /// <summary>
        /// Once initialized, this returns at once without taking the lock, so callers can invoke it
        /// before every use.
        /// </summary>
        public void CheckIsInitialized()
        {
            if (IsInitialized)
                return;
            // lockTaken and the saved lock object let finally release exactly the monitor that was
            // entered, and only if Enter succeeded.
            bool lockTaken = false;
            object lockedObject = null;
            try
            {
                Monitor.Enter(lockedObject = SyncObjectForInitialization, ref lockTaken);
                // Without the scheduler's permission the call returns with nothing loaded, and
                // IsInitialized stays false.
                if (InitializationScheduler.ActionAllowed)
                {
                    DebugLog.Write("Planovac povolil inicializaci peknych URL.", LoggingPriority.HIGH);
                    Initialize();
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(lockedObject);
            }
        }

        /// <summary>
        /// Runs under SyncObjectForInitialization when called from CheckIsInitialized.
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Settings are loaded only if they are not loaded yet. If loading fails, the names
                // tree is skipped.
                if (!Settings.IsLoaded)
                    LoadSettings();
                if (Settings.IsLoaded)
                {
                    LoadFriendlyNamesTree();
                    // The schedule is disabled and the flag is set only when the tree actually
                    // loaded.
                    if (IsLoaded)
                    {
                        InitializationScheduler.DisableSchedule();
                        _IsInitialized = true;
                    }
                }
            }
            finally
            {
                // Pri chybe inicializace naplanujeme ve vzdalenem case novy pokus.
                if (!_IsInitialized)
                {
                    // finally runs even when loading throws, so a failed attempt is rescheduled
                    // before the exception passes on to CheckIsInitialized's caller.
                    InitializationScheduler.RescheduleAction(300000);
                }
            }
        }
    }
}
