/*
 * Builds the parts of a shop's friendly product URL. It picks a product's name for one language
 * from renamed entries, custom names and automatic names, and may join a catalogue number to that
 * name. It then chooses which category placement of the product the URL path should run through,
 * and finally joins the application directory, language, category path and product text into one
 * path string. TryCreateFriendlyURLProductNameForLanguage calls
 * GetNameAccordingPreferenceAndRename for the name and then selects the parent level, while the
 * two Combine methods only join values already held in a URLData_Ex. The methods share the partial
 * class's Settings, its logging priority, and its rename and level-parent data.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Text;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public partial class FriendlyURLManager : IFriendlyURLManager, IDisposable
    {
        #region --------------------------------- URL handling routines ---------------------------------

        #region URL path construction
        /// <summary>
        /// Returns the name for one item in one language. Rename records are looked up by (ItemID,
        /// LanguageID), and PreferCustomNames decides whether the custom FriendlyName chain or the
        /// automatic chain is tried first; the other chain is the fallback when the first yields
        /// null or empty. When no automatic name fits and LanguageID differs from
        /// FriendlyLanguageID, the method calls itself with both IDs set to FriendlyLanguageID.
        /// That inner call can't recurse again, so the depth is at most one.
        /// </summary>
        private string GetNameAccordingPreferenceAndRename(bool PreferCustomNames, int ItemID, int LanguageID, RenamedItems RenamedItems, int FriendlyLanguageID, string AutoFriendlyName, string FriendlyName, bool IncludeCatNumber, string CatalogueNumber, bool ForcedDebugLog)
        {
            // Written only when the current logging priority is 10 or lower, or when
            // ForcedDebugLog is set; the other numbered guards in this file work the same way with
            // their own thresholds.
            if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                DebugLog.Write("GetNameAccordingPreferenceAndRename(PreferCustomNames=" + PreferCustomNames.ToString() + ", ItemID=" + ItemID.ToString() + ", LanguageD=" + LanguageID.ToString() + ", ..., AutoFriendlyName=" + AutoFriendlyName + ", FriendlyName=" + FriendlyName + ").", ForcedDebugLog);

            string Name = null;
            RenamedItemValue renameInfo;
            bool catchedByRename;
            // Every branch below assigns this flag. True means the chosen name is final and must
            // not get the catalogue number joined at the end, as with renamed names or a name
            // already returned by the recursive call.
            bool noMoreEncodingCorrection = false;

            // A rename record may carry only one of the two renamed names; a null field means that
            // name was not renamed, so the usual source is used for it.
            catchedByRename = RenamedItems.TryGetValue(new RenamedItemKey(ItemID, LanguageID), out renameInfo);
            if (catchedByRename)
            {
                if (20 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                    DebugLog.Write("RenamedAutoFriendlyName=" + StringUtils.IsNull(renameInfo.RenamedAutoFriendlyName, "NULL") +
                        ", RenamedFriendlyName=" + StringUtils.IsNull(renameInfo.RenamedFriendlyName, "NULL"), ForcedDebugLog);
            }
            else
            {
                if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                    DebugLog.Write("Zadny zaznam o prejmenovani.", ForcedDebugLog);
            }

            if (PreferCustomNames)
            {
                // NOTE:
                //     AutoFriendlyName ani RenamedItem.RenamedAutoFriendlyName si nebudeme kontrolovat, jestli jiz je spravne zacislovan.

                bool bFriendlyNameIsCorrectlyNumbered;
                if (catchedByRename)
                {
                    if (renameInfo.RenamedFriendlyName != null)
                    {
                        // Template: Customer Name
                        Name = renameInfo.RenamedFriendlyName;
                        // A renamed custom name is used exactly as stored, with no preparation and
                        // no catalogue number.
                        noMoreEncodingCorrection = true;
                    }
                    else
                    {
                        // Template: Class-X Product Name
                        Name = PrepareFriendlyName(FriendlyName, Settings.WordSeparator, out bFriendlyNameIsCorrectlyNumbered);
                        // The prepared custom name receives the catalogue number only when
                        // AppendCatalogueNumberToCustomFriendlyName is set; the numbering out
                        // value is not consulted here.
                        noMoreEncodingCorrection = !Settings.AppendCatalogueNumberToCustomFriendlyName;
                    }
                }
                else
                {
                    // Template: Class-X Product Name
                    Name = PrepareFriendlyName(FriendlyName, Settings.WordSeparator, out bFriendlyNameIsCorrectlyNumbered);
                    noMoreEncodingCorrection = !Settings.AppendCatalogueNumberToCustomFriendlyName;
                }

                // A custom name that is null or prepares to empty falls through to the automatic
                // chain.
                if (string.IsNullOrEmpty(Name))
                {
                    if (catchedByRename)
                    {
                        if (renameInfo.RenamedAutoFriendlyName != null)
                        {
                            // Template: Automatic Customer Name
                            Name = renameInfo.RenamedAutoFriendlyName;
                            noMoreEncodingCorrection = true;
                        }
                        else
                        {
                            // Example: LanguageID 2 and FriendlyLanguageID 1 with no renamed
                            // automatic name leads to a call with (ItemID, 1) for both IDs. That
                            // call looks up the rename record of language 1 and can only end at
                            // its own AutoFriendlyName or FriendlyName branches.
                            if (LanguageID != FriendlyLanguageID)
                            {
                                Name = GetNameAccordingPreferenceAndRename(PreferCustomNames, ItemID, FriendlyLanguageID, RenamedItems, FriendlyLanguageID,
                                  AutoFriendlyName, FriendlyName, IncludeCatNumber, CatalogueNumber, ForcedDebugLog);
                                // The inner call already ran the final catalogue-number step with
                                // the same IncludeCatNumber, so marking the name final keeps the
                                // number from being joined twice.
                                noMoreEncodingCorrection = true;
                            }
                            else
                            {
                                // Template: Class-X Automatic Product Name
                                Name = AutoFriendlyName;
                                // The plain automatic name is still open to the catalogue-number
                                // step at the end.
                                noMoreEncodingCorrection = false;
                            }
                        }
                    }
                    else
                    {
                        if (LanguageID != FriendlyLanguageID)
                        {
                            Name = GetNameAccordingPreferenceAndRename(PreferCustomNames, ItemID, FriendlyLanguageID, RenamedItems, FriendlyLanguageID,
                              AutoFriendlyName, FriendlyName, IncludeCatNumber, CatalogueNumber, ForcedDebugLog);
                            noMoreEncodingCorrection = true;
                        }
                        else
                        {
                            // Template: Class-X Automatic Product Name
                            Name = AutoFriendlyName;
                            noMoreEncodingCorrection = false;
                        }
                    }
                }
            }
            else
            {
                // With automatic names preferred, the same rename, recursion and AutoFriendlyName
                // choice runs first, and custom names serve only as the fallback below.
                if (catchedByRename)
                {
                    if (renameInfo.RenamedAutoFriendlyName != null)
                    {
                        // Template: Automatic Customer Name
                        Name = renameInfo.RenamedAutoFriendlyName;
                        noMoreEncodingCorrection = true;
                    }
                    else
                    {
                        if (LanguageID != FriendlyLanguageID)
                        {
                            Name = GetNameAccordingPreferenceAndRename(PreferCustomNames, ItemID, FriendlyLanguageID, RenamedItems, FriendlyLanguageID,
                              AutoFriendlyName, FriendlyName, IncludeCatNumber, CatalogueNumber, ForcedDebugLog);
                            noMoreEncodingCorrection = true;
                        }
                        else
                        {
                            // Template: Class-X Automatic Product Name
                            Name = AutoFriendlyName;
                            noMoreEncodingCorrection = false;
                        }
                    }
                }
                else
                {
                    if (LanguageID != FriendlyLanguageID)
                    {
                        // Recursion into the friendly language, as in the preferred-custom branch;
                        // its result is treated as final.
                        Name = GetNameAccordingPreferenceAndRename(PreferCustomNames, ItemID, FriendlyLanguageID, RenamedItems, FriendlyLanguageID,
                          AutoFriendlyName, FriendlyName, IncludeCatNumber, CatalogueNumber, ForcedDebugLog);
                        noMoreEncodingCorrection = true;
                    }
                    else
                    {
                        // Template: Class-X Automatic Product Name
                        Name = AutoFriendlyName;
                        noMoreEncodingCorrection = false;
                    }
                }

                // Reached when the automatic chain gives null or empty, including an empty result
                // from the recursive call; the custom chain then applies its own catalogue-number
                // rule.
                if (string.IsNullOrEmpty(Name))
                {
                    bool bFriendlyNameIsCorrectlyNumbered;
                    if (catchedByRename)
                    {
                        if (renameInfo.RenamedFriendlyName != null)
                        {
                            // Template: Customer Name
                            Name = renameInfo.RenamedFriendlyName;
                            noMoreEncodingCorrection = true;
                        }
                        else
                        {
                            // Template: Class-X Product Name
                            Name = PrepareFriendlyName(FriendlyName, Settings.WordSeparator, out bFriendlyNameIsCorrectlyNumbered);
                            noMoreEncodingCorrection = !Settings.AppendCatalogueNumberToCustomFriendlyName;
                        }
                    }
                    else
                    {
                        // Template: Class-X Product Name
                        Name = PrepareFriendlyName(FriendlyName, Settings.WordSeparator, out bFriendlyNameIsCorrectlyNumbered);
                        noMoreEncodingCorrection = !Settings.AppendCatalogueNumberToCustomFriendlyName;
                    }
                }
            }

            // Joining happens only when the caller asks for it, the chosen name is not final, and
            // the settings place a product ID in URLs at all. The layout of number, separator,
            // text identifier and brackets is taken from Settings by the joiner.
            if (IncludeCatNumber && !noMoreEncodingCorrection && Settings.ProductIDFormat != ItemIDInUrlType.None)
            {
                StringBuilder product = new StringBuilder();
                ProductFriendlyNameJoiner.JoinFriendlyName(
                                      product, Name, CatalogueNumber, Settings.WordSeparator, Settings.ProductIDFormat,
                                      Settings.ProductIDTextIdentifier, Settings.ProductIDBrackets, false);
                Name = product.ToString();
            }

            return Name;
        }

        /// <summary>
        /// Non-canonical variant: passes URLCanonical as false, so PreferLevelsIdForProductInURL
        /// rather than the canonical setting steers the parent choice.
        /// </summary>
        private bool TryCreateFriendlyURLProductNameForLanguage(Product ProductObject, int ProductID, int LanguageID, bool URLEncode, FriendlyURLSettings Settings,
            InShopModuleInfrastructure Infrastructure,
            out string ProductName, out int ParentLevelID, out Level ParentLevelObject, out string CatalogueNumber, bool ForcedDebugLog)
        {
            return TryCreateFriendlyURLProductNameForLanguage(ProductObject, ProductID, LanguageID, URLEncode, false, Settings, Infrastructure,
                out ProductName, out ParentLevelID, out ParentLevelObject, out CatalogueNumber, ForcedDebugLog);
        }

        /// <summary>
        /// Produces the product's name, URL-escaped if asked, and the level its URL path should run
        /// through. It returns false when no language attributes exist, the name comes out empty,
        /// the product has no placements, or an exception occurs. The out values keep whatever was
        /// set before that point, so a valid ParentLevelID can come with a false result when only
        /// the name was empty.
        /// </summary>
        private bool TryCreateFriendlyURLProductNameForLanguage(Product ProductObject, int ProductID, int LanguageID, bool URLEncode, bool URLCanonical, FriendlyURLSettings Settings,
          InShopModuleInfrastructure Infrastructure,
          out string ProductName, out int ParentLevelID, out Level ParentLevelObject, out string CatalogueNumber, bool ForcedDebugLog)
        {
            // Kept in a variable rather than returned at once, so that an empty name still lets
            // parent selection run and fill the level outputs.
            bool success = true;
            ProductName = null;
            // -1 and null mean no parent level has been chosen; they stay so when levels are not
            // used in URLs.
            ParentLevelID = -1;
            ParentLevelObject = null;
            CatalogueNumber = string.Empty;

            try
            {
                Product p;
                // A product object passed in is used as is; only when it is null is the product
                // loaded by ProductID.
                if (ProductObject == null)
                    p = Infrastructure.BusinessCore.GetProduct(ProductID, false);
                else
                    p = ProductObject;

                if (20 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                    DebugLog.Write("Zjišťuji pěkný název pro výrobek ProductID=" + p.IDProduct.ToString(), ForcedDebugLog);

                // Prepared before name resolution because the catalogue number is handed to the
                // name joiner.
                CatalogueNumber = PrepareCatalogueNumber(p.CatalogueNumber, Settings);

                ProductBaseLangAttrs ATTRS;
                // For the active language the product's selected attributes are used directly; any
                // other language is searched in the product's per-language attributes.
                if (Infrastructure.BusinessCore.ActiveLanguage != null && LanguageID == Infrastructure.BusinessCore.ActiveLanguage.IDLanguage)
                    ATTRS = p.ProductBase.SelectedProductLangAttrs;
                else
                    ATTRS = p.ProductLangAttrs.FindValueByLanguage(LanguageID);

                // Falls back to the default-language attributes. Their IDLanguage is passed as
                // FriendlyLanguageID below, so when it differs from LanguageID the name lookup
                // recurses into that language.
                if (ATTRS == null)
                {
                    ATTRS = p.ProductBase.DefaultProductLangAttrs;
                    if (ATTRS == null)
                    {
                        DebugLog.Write("Prazdne jazykove atributy kategorie. Koncim.", LoggingPriority.LOW, ForcedDebugLog);
                        // Leaves early with ProductName null and no parent level chosen.
                        return false;
                    }
                }

                // Product renames come from _RenamedProducts, and IncludeCatNumber is always true
                // for products.
                ProductName = GetNameAccordingPreferenceAndRename(Settings.PreferCustomNames, ProductID, LanguageID, _RenamedProducts, ATTRS.IDLanguage, ATTRS.AutoFriendlyName, ATTRS.FriendlyName, true, CatalogueNumber, ForcedDebugLog);

                if (string.IsNullOrEmpty(ProductName))
                {
                    if (50 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        DebugLog.Write("HINT: Prazdne jmeno vyrobku. ID=" + ProductID.ToString() + ", LanguageID=" + LanguageID.ToString(), ForcedDebugLog);
                    success = false;
                }
                else
                {
                    if (URLEncode)
                    {
                        // EscapeDataString percent-encodes the name as one data segment, so
                        // spaces, slashes and similar characters cannot split or alter the path.
                        ProductName = Uri.EscapeDataString(ProductName);

                        // Puts back a literal '=' in place of its escaped form when
                        // LeaveEqualUnescaped is set.
                        if (Settings.LeaveEqualUnescaped)
                            ProductName = ProductName.Replace("%3D", "=");

                        // With round brackets around a product ID placed before or after the name,
                        // any literal parentheses left after escaping, such as those the joiner
                        // may have added, become %28 and %29.
                        if (Settings.ProductIDBrackets == BracketsType.Round && (
                            Settings.ProductIDFormat == ItemIDInUrlType.AppendToFriendlyName ||
                            Settings.ProductIDFormat == ItemIDInUrlType.PrefixToFriendlyName
                            ))
                        {
                            ProductName = ProductName.Replace("(", "%28").Replace(")", "%29");
                        }
                    }

                    if (20 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        DebugLog.Write("Přečten pěkný název " + ProductName, ForcedDebugLog);
                }

                // No parent level is needed when levels are unused, or when products are flat
                // without department and subdivision; the name result is returned as it stands.
                if ((Settings.LevelsStructure == LevelsStructureType.DoNotUse) ||
                    ((Settings.LevelsStructure == LevelsStructureType.LevelsStructuredProductsFlat) && (!Settings.ProductsFlatOptionUseDepartmentAndSubdivision)))
                {
                    if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        DebugLog.Write("Výběr parent-kategorie zařazení výrobku není vyžadován.", ForcedDebugLog);
                    return success;
                }

                // bParentWasExpected records that a parent has been chosen; bstopAtTransition is
                // set once a directly placed, non-category level is taken, and from then on only a
                // direct category may replace it.
                bool bParentWasExpected = false;
                bool bstopAtTransition = false;
                Quaretix.InShop.BusinessLayer.Level actualLevel;
                int actualLevelID;

                // First try to keep the visitor's current category in the URL, if the product sits
                // in it or below it.
                if (Settings.ActualInLevelsInURL)
                {
                    if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        DebugLog.Write("Výběr parent-kategorie zařazení výrobku podle aktuální kategorie", ForcedDebugLog);

                    actualLevel = Infrastructure.BaseShopManager.SelectedLevel;
                    // A missing or hidden current level skips this step and leaves selection to
                    // the passes below.
                    if ((actualLevel != null) && (!actualLevel.Hidden))
                    {
                        if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog) DebugLog.Write("Test existence aktuální kategorie v inlevels.", ForcedDebugLog);

                        actualLevelID = actualLevel.IDLevel;
                        // A direct placement in the current level wins immediately.
                        foreach (Inlevels y in p.Inlevels)
                        {
                            if (y.IDLevel == actualLevelID)
                            {
                                // O parent-kategorii rozhodlo podle typu zaznamu v inlevels
                                ParentLevelID = y.IDLevel;
                                ParentLevelObject = y.Level;
                                bParentWasExpected = true;

                                if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                    DebugLog.Write("Výrobek je zařazen přímo do aktuální kategorie (" + y.Level.Name + ", ID=" + y.IDLevel.ToString() + "). Beru toto zarazeni.", ForcedDebugLog);

                                break;
                            }
                        }

                        if (!bParentWasExpected)
                        {
                            // Ziskani podkategorie aktualni kategorie a overeni, jestli se jedna i o jedno z jejich inlevels

                            if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog) DebugLog.Write("Test existence nekteré z podkategorií aktuální kategorie v inlevels.", ForcedDebugLog);

                            // Sublevels are cached in PageCache under a key per current level ID,
                            // so later products that read the same key reuse them.
                            string getSubLevelsItemID = "ActualLevel_SubLevels_" + Infrastructure.BaseShopManager.ActualLevelID.ToString();
                            SubLevelsTable actualLevelSubLevels = (SubLevelsTable)Infrastructure.BaseShopManager.PageCache[getSubLevelsItemID];
                            if (actualLevelSubLevels == null)
                            {
                                if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog) DebugLog.Write("SubLevels není v PageCache, načítám data z DB.", ForcedDebugLog);

                                LevelCollection ActualLevelChildLevelCollection = actualLevel.ChildLevels;
                                // Adds a condition that Hidden is not 1 to the child collection's
                                // filter before the tree is fetched, so hidden sublevels never
                                // count as matches.
                                WhereFilterValue hiddenVal = ((FilterBindOperator)ActualLevelChildLevelCollection.ViewFilter.FilterRoot).AddFilterValue(Infrastructure.BusinessCore.Config.GetConstraint("Hidden"));
                                hiddenVal.Value = 1;
                                hiddenVal.CompareOperator = EnumCompareOperator.NONEQUAL;
                                // The tree is fetched with the argument 100.
                                Tree Tree_ActualLevelChildLevels = ActualLevelChildLevelCollection.GetTree(100);

                                actualLevelSubLevels = new SubLevelsTable(Tree_ActualLevelChildLevels.Collection as LevelCollection);

                                Infrastructure.BaseShopManager.PageCache[getSubLevelsItemID] = actualLevelSubLevels;
                            }

                            // The first placement, in the order of p.Inlevels, that lies under the
                            // current level becomes the parent.
                            foreach (Inlevels y in p.Inlevels)
                            {
                                if (actualLevelSubLevels.ContainSubLevel(y.IDLevel))
                                {
                                    // O parent-kategorii rozhodlo podle typu zaznamu v inlevels
                                    ParentLevelID = y.IDLevel;
                                    ParentLevelObject = y.Level;
                                    bParentWasExpected = true;
                                    break;
                                }
                            }
                            if (!bParentWasExpected)
                            {
                                if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog) DebugLog.Write("Zařazení výrobku v aktuální kategorii neexistuje.", ForcedDebugLog);
                            }
                        }
                    }
                }

                // Canonical URLs and ordinary URLs each have their own preferred-level setting.
                PreferLevels preferLevelsIdPriority = PreferLevels.DoNotUse;
                if (URLCanonical)
                    preferLevelsIdPriority = Settings.PreferLevelsIdForProductInCanonicalURL;
                else
                    preferLevelsIdPriority = Settings.PreferLevelsIdForProductInURL;

                // This filtered pass runs only if no parent is known yet and the matching ID list
                // for the chosen mode is set.
                if (!bParentWasExpected &&
                    ((preferLevelsIdPriority == PreferLevels.PreferLevels && Settings.PreferredLevelIdForProductInURL != null) ||
                     (preferLevelsIdPriority == PreferLevels.NonpreferLevels && Settings.NonpreferredLevelIdForProductInURL != null)
                    ))
                {
                    if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        DebugLog.Write("Výběr libovolné parent-kategorie zařazení výrobku", ForcedDebugLog);
                    // The first visible candidate that passes is taken. A later one replaces it
                    // unless it is inherited, or a direct non-category was already taken and it is
                    // not a direct category. Example: A inherited, B direct department, C
                    // inherited, D direct category gives A, then B (setting the stop flag), C
                    // skipped, D taken with a break.
                    Inlevels shouldBeUsedParent = null;

                    int inlevelsCount = p.Inlevels.Count;
                    for (int countdown = 0; countdown < inlevelsCount; countdown++)
                    {
                        Inlevels y = p.Inlevels[countdown];
                        if (!y.Hidden)
                        {
                            if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                DebugLog.Write("Testuji jako možného parenta zařazení " + y.Level.Name + " (ID=" + y.Level.IDLevel + ")", ForcedDebugLog);

                            if (!(bParentWasExpected && (y.Inherited || bstopAtTransition) && (y.Level.Type != (int)EnumLevelType.CATEGORY || y.Inherited)))
                            {
                                // Preferred mode accepts only levels that IsLevelPreferred
                                // confirms; non-preferred mode accepts every level that
                                // IsLevelNonpreferred does not flag.
                                if ((preferLevelsIdPriority == PreferLevels.PreferLevels && 
                                        _LevelsParentsInfo.IsLevelPreferred(y.IDLevel, Settings.PreferredLevelIdForProductInURL)) ||
                                    (preferLevelsIdPriority == PreferLevels.NonpreferLevels && 
                                        (!_LevelsParentsInfo.IsLevelNonpreferred(y.IDLevel, Settings.NonpreferredLevelIdForProductInURL)))
                                    )
                                {
                                    if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                        DebugLog.Write("Prozatím beru tuto kategorii.", ForcedDebugLog);
                                    shouldBeUsedParent = y;
                                    bParentWasExpected = true;

                                    if (!y.Inherited)
                                    {
                                        if (y.Level.Type == (int)EnumLevelType.CATEGORY)
                                        {
                                            if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                                DebugLog.Write("Jedna se o Non-inherited kategorii typu normal, pouzivam tuto kategorii.", ForcedDebugLog);
                                            break;
                                        }
                                        else
                                        {
                                            bstopAtTransition = true;
                                            if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                                DebugLog.Write("Jedna se o Non-inherited oddeleni, cleneni nebo allstore.", ForcedDebugLog);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // If no candidate passed the filter, bParentWasExpected stays false and the
                    // unfiltered pass below runs.
                    if (shouldBeUsedParent != null)
                    {
                        ParentLevelID = shouldBeUsedParent.IDLevel;
                        ParentLevelObject = shouldBeUsedParent.Level;
                    }
                }

                // Same replacement rule with no preference filter. The first visible placement is
                // always taken, so this pass ends without a parent only when every placement is
                // hidden.
                if (!bParentWasExpected)
                {
                    if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        DebugLog.Write("Výběr libovolné parent-kategorie zařazení výrobku", ForcedDebugLog);
                    Inlevels shouldBeUsedParent = null;

                    int inlevelsCount = p.Inlevels.Count;
                    for (int countdown = 0; countdown < inlevelsCount; countdown++)
                    {
                        Inlevels y = p.Inlevels[countdown];
                        if (!y.Hidden)
                        {
                            if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                DebugLog.Write("Testuji jako možného parenta zařazení " + y.Level.Name + " (ID=" + y.Level.IDLevel + ")", ForcedDebugLog);

                            if (!(bParentWasExpected && (y.Inherited || bstopAtTransition) && (y.Level.Type != (int)EnumLevelType.CATEGORY || y.Inherited)))
                            {
                                if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                    DebugLog.Write("Prozatím beru tuto kategorii.", ForcedDebugLog);
                                shouldBeUsedParent = y;
                                bParentWasExpected = true;

                                if (!y.Inherited)
                                {
                                    if (y.Level.Type == (int)EnumLevelType.CATEGORY)
                                    {
                                        if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                            DebugLog.Write("Jedna se o Non-inherited kategorii typu normal, pouzivam tuto kategorii.", ForcedDebugLog);
                                        break;
                                    }
                                    else
                                    {
                                        bstopAtTransition = true;
                                        if (10 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                            DebugLog.Write("Jedna se o Non-inherited oddeleni, cleneni nebo allstore.", ForcedDebugLog);
                                    }
                                }
                            }
                        }
                    }
                    if (shouldBeUsedParent != null)
                    {
                        ParentLevelID = shouldBeUsedParent.IDLevel;
                        ParentLevelObject = shouldBeUsedParent.Level;
                    }
                }

                // Last resort when no visible placement qualified.
                if (!bParentWasExpected)
                {
                    // Správný parent se nenalezl
                    bool noPossibleLevelFound = false;
                    for (int countdown = 0; countdown < p.Inlevels.Count; countdown++)
                    {
                        Inlevels y = p.Inlevels[countdown];
                        if (y.Hidden)
                        {
                            // Only the first hidden categorization is kept, and the scan goes on.
                            if (!noPossibleLevelFound && y.Level.Type==(int)EnumLevelType.CATEGORIZATION)
                            {
                                ParentLevelID = y.IDLevel;
                                ParentLevelObject = y.Level;
                                noPossibleLevelFound = true;
                            }
                        }
                        else
                        {
                            ParentLevelID = y.IDLevel;
                            ParentLevelObject = y.Level;
                            if (150 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                DebugLog.Write("WARNING! Chyba pri vyberu parenta výrobku ID=" + p.IDProduct, ForcedDebugLog);
                            noPossibleLevelFound = true;
                            break;
                        }
                    }

                    // With no categorization found, a product with no placements fails, and any
                    // other product uses its first placement even though it is hidden.
                    if (!noPossibleLevelFound)
                        if (p.Inlevels.Count == 0)
                        {
                            if (150 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                DebugLog.Write("ERROR! Nelze vytvorit peknou URL - vyrobek nema zadne inlevels! ID=" + p.IDProduct, ForcedDebugLog);
                            success = false;
                        }
                        else
                        {
                            ParentLevelID = p.Inlevels[0].IDLevel;
                            ParentLevelObject = p.Inlevels[0].Level;
                            if (150 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                                DebugLog.Write("WARNING! Chyba pri vyberu parenta výrobku ID=" + p.IDProduct + ". Pouzivam prvni zarazeni.", ForcedDebugLog);
                        }
                }
                if (success)
                    if (20 >= (int)_DebugLogCurrentLoggingPriority || ForcedDebugLog)
                        DebugLog.Write("Pro vytvoření pěkné URL používám zařazení výrobku do kategorie IDLevel=" + ParentLevelID.ToString(), ForcedDebugLog);
            }
            catch (Exception E)
            {
                // Any exception becomes a false result, with the out values left as far as they
                // were set.
                DebugLog.Write("ERROR! Při vytváření názvu výrobku nastala výjimka: " + E.Message, LoggingPriority.ERROR, ForcedDebugLog);
                success = false;
            }

            return success;
        }
        #endregion

        #region URL translation

        /// <summary>
        /// Joins the URL path in a fixed order: virtual server path, application directory, then
        /// language as root, level path, language as leaf, level slash, product text, and language
        /// as product sublevel. LanguageFormat holds one value, so at most one of the three
        /// language positions is used. A homepage reference stops right after the application
        /// directory.
        /// </summary>
        private string CombineFriendlyPathParts(URLData_Ex Data, FriendlyURLSettings Settings, bool URLEncode)
        {
            // Null data or settings yield an empty string, not an exception.
            if (Data == null || Settings == null)
                return string.Empty;

            StringBuilder strFriendlyPath = new StringBuilder("");


            // Adresar aplikace (pripojuje se vsude, at jiz jazyk umistujeme kamkoli)
            strFriendlyPath.Append(VirtualServerPath);
            if (URLEncode)
            {
                // EscapeDataString also encodes inner slashes, so "/my shop/x" becomes
                // "/my%20shop%2Fx"; only the leading slash is kept literal.
                string encodedAppPath = Settings.FriendlyApplicationDir;
                if (encodedAppPath != null &&
                    encodedAppPath.StartsWith("/"))
                {
                    // tohle udelat zbytecne kvuli backward compatibility s path "/foo" (jinak by tady bylo pouze (Uri.EscapeDataString(encodedAppPath))
                    encodedAppPath = "/" + Uri.EscapeDataString(encodedAppPath.Substring(1));
                }
                else if (encodedAppPath != null)
                    encodedAppPath = Uri.EscapeDataString(encodedAppPath);

                strFriendlyPath.Append(encodedAppPath);
            }
            else
                strFriendlyPath.Append(Settings.FriendlyApplicationDir);

            // Root Homepage - dalsi casti se nepripojuji
            if (Data.RefersTo == ReferenceType.Homepage)
            {
                // The homepage URL is the application directory alone, with a trailing slash when
                // levels are shown as directories.
                if (Settings.LevelsAsDirectories)
                    strFriendlyPath.Append("/");

                return strFriendlyPath.ToString();
            }



            // Jazyk jako root adresar
            if ((Settings.LanguageInFriendlyUrl != UseLanguageInUrl.Never) && (Settings.LanguageFormat == LanguageInUrlType.LanguageAsRootLevel))
                if (!string.IsNullOrEmpty(Data.LanguageAbbrev))
                {
                    // The language abbreviation is escaped here whether or not URLEncode is set.
                    strFriendlyPath.Append("/");
                    strFriendlyPath.Append(Uri.EscapeDataString(Data.LanguageAbbrev));
                }



            // Cesta v strome kategorii
            if (!string.IsNullOrEmpty(Data.LevelFriendlyPath))
            {
                // Adds a separator only when the level path lacks one, so no double slash appears.
                if (!Data.LevelFriendlyPath.StartsWith("/"))
                    strFriendlyPath.Append("/");
                // The level path is appended as given, with no escaping here.
                strFriendlyPath.Append(Data.LevelFriendlyPath);
            }




            // Jazyk jako 1. z leaf adresare
            if ((Settings.LanguageInFriendlyUrl != UseLanguageInUrl.Never) && (Settings.LanguageFormat == LanguageInUrlType.LanguageAsLeafLevel))
                if (!string.IsNullOrEmpty(Data.LanguageAbbrev))
                {
                    strFriendlyPath.Append("/");
                    strFriendlyPath.Append(Uri.EscapeDataString(Data.LanguageAbbrev));
                }




            // Lomitko na konec linku, pokud adresare, i kdyz neni zadna koncovka
            if (Data.RefersTo == ReferenceType.Level)
                if (Settings.LevelsAsDirectories)
                    strFriendlyPath.Append("/");



            // Friendly text vyrobku, prip. dalsich 
            if (!string.IsNullOrEmpty(Data.ProductFriendlyText))
            {
                // Product text is appended as given, after a separator slash.
                strFriendlyPath.Append("/");
                strFriendlyPath.Append(Data.ProductFriendlyText);
            }



            // Jazyk jako posledni adresar k produktu
            if ((Settings.LanguageInFriendlyUrl != UseLanguageInUrl.Never) && (Settings.LanguageFormat == LanguageInUrlType.LanguageAsProductSublevel))
                if (!string.IsNullOrEmpty(Data.LanguageAbbrev))
                {
                    // The language is put before an existing trailing slash and the slash is moved
                    // after it: "…/cat/sub/" becomes "…/cat/sub/en/", while "…/cat/chair" becomes
                    // "…/cat/chair/en".
                    bool trailingSlash = strFriendlyPath[(strFriendlyPath.Length - 1)] == '/';
                    if (!trailingSlash)
                        strFriendlyPath.Append("/");
                    strFriendlyPath.Append(Uri.EscapeDataString(Data.LanguageAbbrev));
                    if (trailingSlash)
                        strFriendlyPath.Append("/");
                }

            return strFriendlyPath.ToString();
        }


        /// <summary>
        /// Returns the product's last URL segment, or an empty string for null inputs or when the
        /// data does not refer to a product.
        /// </summary>
        private string CombineFriendlyProductNameParts(URLData_Ex Data, FriendlyURLSettings Settings, bool URLEncode)
        {
            if (Data == null || Settings == null)
                return string.Empty;


            if (Data.RefersTo != ReferenceType.Product)
                return string.Empty;

            StringBuilder strProduct = new StringBuilder();
            // The joiner gets the product name, language settings, both extensions and the
            // reference type, and writes the segment into strProduct; how it lays these out is
            // decided inside the joiner.
            ProductFriendlyNameJoiner.Join(strProduct, 
                                            Data.ProductFriendlyName,
                                            Data.LanguageAbbrev,
                                            Settings.Extension,
                                            Settings.WordSeparator,
                                            Settings.LanguageFormat,
                                            Settings.LanguageTextIdentifier,
                                            Settings.LanguageBrackets, 
                                            Data.RefersTo, 
                                            Settings.ExtensionForLevels, Settings.ExtensionForProducts, 
                                            URLEncode);
            return strProduct.ToString();
        }
        #endregion

        #endregion /// --------------------------------- URL handling routines ---------------------------------

    }
}
