/*
 * Refreshes main grouping products made by earlier grouping runs by copying data onto each one
 * from a chosen banded product of its group. getQueryForCreatedMainProductsUpdate builds SQL with
 * brace placeholders. That SQL groups banded products by the rule's grouping value and picks the
 * banded product to copy from; getJoinToSelectedItemByCatalogueNumber adds the join used when the
 * first catalogue number decides the pick. updateCreatedMainProducts loads the mains through
 * getMainProductsCollection, clones the chosen product onto each main while skipping the fields
 * from getMainDisabledFields, then saves and refreshes friendly URLs;
 * updateCreatedMainProducts_OLD does the same from a raw DataSet. Both rerun the inlevels update
 * after changes, and both rely on _core, _options and _dateGroupingStarted being set beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Modules.FriendlyURL;
using System.Data.SqlClient;


namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    internal partial class AutoGrouping
    {
        /// <summary>
        /// Row-based variant: runs the full SELECT, picks a banded product ID for each main row
        /// from the result columns according to NewMainSetting.Source, and, when needed, clones
        /// that product onto the main and saves it. With changes false every row is rewritten; with
        /// changes true only rows whose template differs or whose banded product changed after
        /// fromDate. Any exception is logged with the current _lastPhase and rethrown.
        /// </summary>
        private void updateCreatedMainProducts_OLD(GroupingRule rule, bool changes, DateTime fromDate, AutoGroupingResult result)
        {
            //prime, ktere existuji v tomhle okamziku byly vytvoreny v predchozi beh grupovani.....a nestaraji se o novy vyrobky, ktete napr. budou vznikat z prijemek

            _lastPhase = "updateCreatedMainProducts";
            // Read once up front; the reload flag set in the loop is acted on a single time after
            // the loop instead of once per product.
            IFriendlyURLManager friendlyUrls = FriendlyURLManagerAccessor.Current;
            bool updateNeedReloadingUrlManager = false;

            List<SqlParameter> parameters = new List<SqlParameter>();
            // onlyJoin false gives the complete SELECT limited to main grouping products created
            // before @datGroupingStart; selectMinPriceItem false makes MinPriceBandedProductID a
            // constant 0 in this query.
            string sqlUpdate = getQueryForCreatedMainProductsUpdate(rule, parameters, false, false);
            if (_logEachQuery) logQuery(sqlUpdate, "updateCreatedMainProducts");

            // Switches the core to the rule's language so the products loaded below carry that
            // language; an empty LanguageCode keeps the current one.
            if (_core.ActiveLanguage.Code != rule.LanguageCode && !string.IsNullOrEmpty(rule.LanguageCode)) _core.ActiveLanguage = _core.GetLanguage(rule.LanguageCode);

            int updated = 0, unchanged=0;
            // Fields the clone must not overwrite: the template link and type are set explicitly
            // after cloning, the sale-forbidden and hidden flags are left alone when the rule
            // manages them, and aggregable fields keep the main's own values.
            List<string> disabledFields = new List<string>();
            disabledFields.Add("AGIDTemplateProduct");
            disabledFields.Add("Type");
            if (rule.MainSetting.SetSaleForbidden) disabledFields.Add("SaleForbidden");
            if (rule.HideCoupled) disabledFields.Add("AGHidden");

            List<string> aggrFields = _options.GetAllAggregableFields();
            disabledFields.AddRange(aggrFields);

            // phase stays "opening" until the query has returned, so the catch logs the SQL text
            // only when the query itself failed.
            string phase = "opening";
            try{
                using (DataSet queryResult = _core.DBEngineMod.ExecuteDataset(CommandType.Text, sqlUpdate, parameters.ToArray()))
                {
                    phase = "listing";

                    DebugMessage(string.Format("Checking {0} early created main products", queryResult.Tables[0].Rows.Count));
                    DebugMessage("..NewMain source=" + rule.MainSetting.NewMainSetting.Source.ToString());

                    // Column order follows the SELECT list: 0 main ID, 1 grouping value, 2
                    // MinBandedProductID, 3 MarkedBandedProductID, 4 MinQPrice, 5
                    // FirstCatalogueNumber, 6 SelectedProductID, 7 MaxBandedProductID.
                    for (int i = 0; i < queryResult.Tables[0].Rows.Count; i++)
                    {
                        DataRow row = queryResult.Tables[0].Rows[i];
                        int mainProductID = (int)row[0];
                        string groupingValue = (string)row[1];
                        int minQProductID = (int)row[2];

                        // The default pick is the lowest banded product ID in the group; each
                        // source below may override it.
                        int selectedProductID =minQProductID;
                        if (rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.markedbysignitem)
                        {
                            // MarkedBandedProductID is the highest ID among group members whose
                            // signing flag is 1, or 0 when no member is marked.
                            selectedProductID = (int)row[3];
                            if (selectedProductID == 0)
                            {
                                if (rule.MainSetting.CreateNewOnlyWhenMarkedExists) selectedProductID = minQProductID;
                                else
                                {
                                    DebugMessage("..skipping new main item creation for value: {0}, no marked item found", groupingValue);
                                    continue;
                                }
                            }
                        }
                        else if (rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.firstcataloguenumber)
                        {
                            // Column 6 is SelectedProductID from the catalogue-number join; a 0
                            // falls back to the lowest ID.
                            selectedProductID = (int)row[6];
                            if (selectedProductID == 0) selectedProductID = minQProductID;
                        }
                        else if (rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.minpriceitem)
                        {
                            if (!row.IsNull(4))
                            {
                                // MinQPrice is the group's lowest numOrderingQByPrice, which
                                // getBandedProductByPrice maps back to a product; a NULL minimum
                                // keeps the lowest ID.
                                double minPrice = (double)row[4];
                                selectedProductID = getBandedProductByPrice(rule, groupingValue, minPrice);
                            }
                            else selectedProductID = minQProductID;
                        }

                        // _lastPhase names the product being processed so that the catch can
                        // report where a failure happened.
                        _lastPhase = "updating Main product for " + groupingValue + "  by banded IDProduct: " + selectedProductID;
                        Product bandedProduct = new Product(_core, selectedProductID);
                        _lastPhase += ", catnum: " + bandedProduct.CatalogueNumber+", banded changed on: "+bandedProduct.ChangedOn;
                        DebugMessage(_lastPhase);

                        Product mainProduct = new Product(_core, mainProductID);
                        // Rewrites the main on a full run, when the chosen template differs from
                        // the stored AGIDTemplateProduct, or when the template changed after
                        // fromDate. Example: changes true, stored template 12, selected 12, banded
                        // product last changed before fromDate, so the row is skipped.
                        if (!changes || mainProduct.AGIDTemplateProduct != selectedProductID || bandedProduct.ChangedOn > fromDate)
                        {
                            DebugMessage(_lastPhase);

                            string orgMainCatNum = mainProduct.CatalogueNumber;

                            // The clone keeps the main's own catalogue number and also skips every
                            // disabled field.
                            Product.CloneProductOptions options = new Product.CloneProductOptions(true);
                            options.WithCatalogueNumber = false;
                            bandedProduct.CloneItemTo(mainProduct, options, disabledFields.ToArray());
                            mainProduct.AGIDTemplateProduct = bandedProduct.IDProduct;
                            mainProduct.Type = 4;

                            if(rule.MainSetting.NewMainSetting.RemoveSuffixFromName)
                            {
                                removeSuffixFromName(mainProduct, bandedProduct, rule.MainSetting.NewMainSetting);
                            }

                            string state = string.Empty;
                            // Dirty state is read before Save, so the counters show whether
                            // cloning actually changed anything; unchanged mains are still saved.
                            if (mainProduct.GetTotalSaveState() != EnumSaveState.NotDirty)
                            {
                                updated++;
                                state = "UPDATED";
                            }
                            else
                            {
                                unchanged++;
                                state = "UNCHANGED";
                            }

                            mainProduct.Save();
                            DebugMessage("..saved " + state + " main product with IDProduct={0}, cataloguenumber=\"{1}\"", mainProduct.IDProduct, mainProduct.CatalogueNumber);

                            if (friendlyUrls != null && friendlyUrls.Enabled && friendlyUrls.IsInitialized)
                            {
                                DebugMessage("..calling GenerateAutoFriendlyNames for product");
                                friendlyUrls.GenerateAutoFriendlyNames(mainProduct);
                                DebugMessage("..GenerateAutoFriendlyNames for product finished");

                                updateNeedReloadingUrlManager = true;
                            }
                        }
                        else
                        {
                            DebugMessage(_lastPhase+"  IS NOT NECESSARY, skipping");
                        }
                    }
                }

                // The inlevels refresh runs on a full run, or on a partial run only when at least
                // one main was modified.
                if (!changes || updated > 0)
                {
                    updateInlevelsTable();
                }
            }
            catch (Exception ex)
            {
                if(phase == "opening") logQuery(sqlUpdate, "updateCreatedMainProducts");

                LogException(_lastPhase, ex);
                throw;
            }
            LogMessage("Updated {0} early created main products, {1} unchanged.",updated, unchanged);

            // Reload is signalled once, after all mains are processed, and only if friendly names
            // were generated for at least one of them.
            if (updateNeedReloadingUrlManager) FriendlyURLManager.FriendlyUrlManagerReloadingRequired(_core.DBEngineMod);
        }

        /// <summary>
        /// Loads the mains as a paged MainGroupingProductCollection whose rows already carry the
        /// grouping value and the banded product chosen in SQL. It then clones onto and saves each
        /// main that needs it, using the same update condition as the row-based variant. Counts and
        /// the elapsed time are logged at the end.
        /// </summary>
        private void updateCreatedMainProducts(GroupingRule rule, bool changes, DateTime fromDate, AutoGroupingResult result)
        {
            //prime, ktere existuji v tomhle okamziku byly vytvoreny v predchozi beh grupovani.....a nestaraji se o novy vyrobky, ktete napr. budou vznikat z prijemek

            _lastPhase = "updateCreatedMainProducts";
            IFriendlyURLManager friendlyUrls = FriendlyURLManagerAccessor.Current;
            bool updateNeedReloadingUrlManager = false;

            if (_core.ActiveLanguage.Code != rule.LanguageCode && !string.IsNullOrEmpty(rule.LanguageCode)) _core.ActiveLanguage = _core.GetLanguage(rule.LanguageCode);

            int updated = 0, unchanged=0;
            // Captured before any work so that the logged duration covers loading, cloning, saving
            // and the inlevels refresh.
            DateTime updateStarted = DateTime.Now;

            List<string> disabledFields = getMainDisabledFields(rule);
            // Converted once so that the same array serves every clone call in the loop.
            string[] disabledFields_arr = null;
            if(disabledFields != null) disabledFields_arr = disabledFields.ToArray();

            // Grouping parameter IDs go to the clone as ignored parameters, so parameters that
            // define the group are not copied from the banded product.
            int[] gpIDs = rule.GetGroupingParameters(_core);

            string query = string.Empty;
            string phase = "opening";
            MainGroupingProductCollection mainProducts = null;
            try
            {
                mainProducts = getMainProductsCollection(rule, !changes);
                // Object caching is turned on only for the listed types while the loop runs; it is
                // switched off, and the container cleared, after the loop.
                _core.ISObjectCachingEnabled = true;
                _core.CacheableISObjects = new Type[]{typeof(Currency), typeof(PriceList), typeof(Level)};
                phase = "listing";

                DebugMessage(string.Format("Checking {0} early created main products", mainProducts.Count));
                DebugMessage("..NewMain source=" + rule.MainSetting.NewMainSetting.Source.ToString());
                // Kept so that log calls can refer to the SQL the collection used.
                query = mainProducts.UsedQuery;

                for (int i = 0; i < mainProducts.Count; i++)
                {
                    Product row = mainProducts[i];
                    int mainProductID = row.IDProduct;
                    // These values come from the columns that getMainProductsCollection adds to
                    // the collection's SELECT; a null in either ID makes its int cast throw.
                    string groupingValue = row.GetConstraintValue("GroupingValue") as string;
                    int selectedBandedProductID = (int)row.GetConstraintValue("SelectedBandedProductID");
                    int otherBandedProductID = (int)row.GetConstraintValue("OtherBandedProductID");

                    _lastPhase = string.Format("update of Main product {0} for '{1}'  by banded IDProduct: {2}", mainProductID, groupingValue, selectedBandedProductID);

                    // The collection's selected banded product must match SelectedBandedProductID;
                    // a missing or different product throws, which aborts the whole run through
                    // the catch below.
                    Product sBandedProduct = mainProducts.GetSelectedBandedProduct(i);
                    if (sBandedProduct == null)
                    {
                        throw new Exception("Neni vybrany zadny vzorovy vyrobek");
                    }
                    else if (sBandedProduct.IDProduct != selectedBandedProductID)
                    {
                        throw new Exception(string.Format("Selected banded product {0} is not the same as SelectedBandedProductID {1}", sBandedProduct.IDProduct, selectedBandedProductID));
                    }

                    _lastPhase += ", catnum: " + sBandedProduct.CatalogueNumber + ", banded changed on: " + sBandedProduct.ChangedOn;

                    Product mainProduct = row;
                    // Same condition as the row-based variant. Example: changes true,
                    // AGIDTemplateProduct 40, selected 41, so the main is rewritten even if
                    // product 41 has not changed since fromDate.
                    if (!changes || mainProduct.AGIDTemplateProduct != selectedBandedProductID || sBandedProduct.ChangedOn > fromDate)
                    {
                        DetailDebugMessage("..executing " + _lastPhase);
                        // Prepares this index's main and banded product before the clone below
                        // reads and writes them.
                        mainProducts.PrepareMainProduct(i);
                        mainProducts.PrepareBandedProduct(i);

                        string orgMainCatNum = mainProduct.CatalogueNumber;

                        // Besides the catalogue number, grouping parameters and component groups
                        // are also left out of the copy.
                        Product.CloneProductOptions options = new Product.CloneProductOptions(true);
                        options.WithCatalogueNumber = false;
                        options.IgnoredParameters = gpIDs;
                        options.WithComponentGroups = false;
                        sBandedProduct.CloneItemTo(mainProduct, options, disabledFields_arr);
                        mainProduct.AGIDTemplateProduct = sBandedProduct.IDProduct;
                        mainProduct.Type = 4;

                        // RemoveSuffixFromName takes precedence over UseCommonPartOfName; with
                        // either option on, Name is a disabled field, so only these helpers set
                        // the main's name.
                        if(rule.MainSetting != null && rule.MainSetting.NewMainSetting != null && rule.MainSetting.NewMainSetting.RemoveSuffixFromName)
                        {
                            removeSuffixFromName(row, sBandedProduct, rule.MainSetting.NewMainSetting);
                        }
                        else if(rule.MainSetting != null && rule.MainSetting.NewMainSetting != null && rule.MainSetting.NewMainSetting.UseCommonPartOfName)
                        {
                            if(otherBandedProductID != selectedBandedProductID)// jen nad dvěma zbožími dává smysl kopírovat některé výrobek
                            {
                                // The second product is loaded only in this case; when the two IDs
                                // are equal, common-part naming is skipped and the name is not set
                                // here.
                                Product otherBandedProduct = new Product(_core, otherBandedProductID);
                                useCommonPartOfName(mainProduct, sBandedProduct, otherBandedProduct, rule.MainSetting.NewMainSetting);
                            }
                        }

                        string state = string.Empty;
                        // Dirtiness is read before the discount objects and the main are saved.
                        if (mainProduct.GetTotalSaveState() != EnumSaveState.NotDirty)
                        {
                            updated++;
                            state = "UPDATED";
                        }
                        else
                        {
                            unchanged++;
                            state = "UNCHANGED";
                        }

                        // Each attached discount object is saved on its own, with SaveOnlyDiscount
                        // set, before the main product itself is saved.
                        if(mainProduct.ActionDiscount != null)
                        {
                            mainProduct.ActionDiscount.SaveOnlyDiscount = true;
                            mainProduct.ActionDiscount.Save();
                            mainProduct.ActionDiscount.SaveOnlyDiscount = true;
                        }

                        if(mainProduct.MarginToBuyingPrice != null)
                        {
                            mainProduct.MarginToBuyingPrice.SaveOnlyDiscount = true;
                            mainProduct.MarginToBuyingPrice.Save();
                            mainProduct.MarginToBuyingPrice.SaveOnlyDiscount = true;
                        }

                        if(mainProduct.DiscountToRecommendedPrice != null)
                        {
                            mainProduct.DiscountToRecommendedPrice.SaveOnlyDiscount = true;
                            mainProduct.DiscountToRecommendedPrice.Save();
                            mainProduct.DiscountToRecommendedPrice.SaveOnlyDiscount = true;
                        }

                        if(mainProduct.MinimalMarginToBuyingPrice != null)
                        {
                            mainProduct.MinimalMarginToBuyingPrice.SaveOnlyDiscount = true;
                            mainProduct.MinimalMarginToBuyingPrice.Save();
                            mainProduct.MinimalMarginToBuyingPrice.SaveOnlyDiscount = true;
                        }

                        DebugMessage("....saving " + (i+1) +". main product");
                        mainProduct.Save();
                        DebugMessage("..saved " + state + " main product with IDProduct={0}, cataloguenumber=\"{1}\" by selected item IDProduct={2}, cataloguenumber=\"{3}\"", mainProduct.IDProduct, mainProduct.CatalogueNumber, sBandedProduct.IDProduct, sBandedProduct.CatalogueNumber);

                        // Friendly names are generated after Save, and the flag defers the manager
                        // reload to the end of the method.
                        if (friendlyUrls != null && friendlyUrls.Enabled && friendlyUrls.IsInitialized)
                        {
                            DetailDebugMessage("..calling GenerateAutoFriendlyNames for product");
                            friendlyUrls.GenerateAutoFriendlyNames(mainProduct);
                            DetailDebugMessage("..GenerateAutoFriendlyNames for product finished");

                            updateNeedReloadingUrlManager = true;
                        }
                    }
                    else
                    {
                        DebugMessage(_lastPhase+"  IS NOT NECESSARY, skipping");
                    }
                }

                Role admins = _core.GetRole(EnumRole.Administrator);
                admins.Save();

                _core.ISObjectCachingEnabled = false;
                _core.ClearContainer();

                // Same rule as the row-based variant: a full run, or a partial run that modified
                // at least one main.
                if (!changes || updated > 0)
                {
                    updateInlevelsTable();
                }
            }
            catch (Exception ex)
            {
                // On any failure after the collection exists, its query is logged before the
                // exception is logged and rethrown.
                if(mainProducts != null) logQuery(mainProducts.UsedQuery, "updateCreatedMainProducts");

                LogException(_lastPhase, ex);
                throw;
            }
            // Example: a run that takes 42.5 seconds logs "Duration: 42.5 s".
            var span = DateTime.Now - updateStarted;

            LogMessage("Updated {0} early created main products, {1} unchanged. Duration: {2} s", updated, unchanged, span.TotalSeconds);

            if (updateNeedReloadingUrlManager) FriendlyURLManager.FriendlyUrlManagerReloadingRequired(_core.DBEngineMod);
        }

        /// <summary>
        /// Builds the product fields a clone onto a main must skip. AGIDTemplateProduct and Type
        /// are always in the list, the sale-forbidden and hidden flags are added when the rule sets
        /// them, and every aggregable field from the options is added. Name and AutoFriendlyName
        /// are added when the name is derived from the banded products.
        /// </summary>
        private List<string> getMainDisabledFields(GroupingRule rule)
        {
            List<string> disabledFields = new List<string>();
            disabledFields.Add("AGIDTemplateProduct");
            disabledFields.Add("Type");
            if (rule.MainSetting.SetSaleForbidden) disabledFields.Add("SaleForbidden");
            if (rule.HideCoupled) disabledFields.Add("AGHidden");

            List<string> aggrFields = _options.GetAllAggregableFields();
            disabledFields.AddRange(aggrFields);

            if(rule.MainSetting != null && rule.MainSetting.NewMainSetting != null && (rule.MainSetting.NewMainSetting.RemoveSuffixFromName || rule.MainSetting.NewMainSetting.UseCommonPartOfName))
            {
                disabledFields.Add("Name");//protoze to nastavuje podle bandedItem.Name
                disabledFields.Add("AutoFriendlyName");//protoze se kopiruje z bandes Item, a je zobtrebi, aby to nenaspaval auto FU generator
            }

            return disabledFields;
        }

        /// <summary>
        /// Configures a MainGroupingProductCollection for the rule: it filters on DateCreated later
        /// than _dateGroupingStarted, adds the grouping and selected-banded-product columns that
        /// the update loop reads through GetConstraintValue, and attaches the join text built by
        /// getQueryForCreatedMainProductsUpdate.
        /// </summary>
        private MainGroupingProductCollection getMainProductsCollection(GroupingRule rule, bool all)
        {
            MainGroupingProductCollection list = new MainGroupingProductCollection(_core, "MainProductsCollection");

            List<SqlParameter> parameters = new List<SqlParameter>();
            // onlyJoin true returns only the join chain, to be appended to the collection's own
            // Product query; selectMinPriceItem true emits the min-price subquery so the
            // minpriceitem source is resolved in SQL.
            string queryJoin = getQueryForCreatedMainProductsUpdate(rule, parameters, true, true);

            WhereFilterValue rootFilter = list.DynamicSql.FilterRoot.AddFilterValue(_core.Config.GetConstraint("DateCreated"));
            rootFilter.CompareOperator = EnumCompareOperator.HIGHER;
            rootFilter.Value = _dateGroupingStarted;

            list.DynamicSql.SelectedFields.Add(_core.Config.GetConstraint("GroupingValue"));
            list.DynamicSql.SelectedFields.Add(_core.Config.GetConstraint("IDBandedDef"));
            list.DynamicSql.SelectedFields.Add(_core.Config.GetConstraint("SelectedBandedProductID"));
            list.DynamicSql.SelectedFields.Add(_core.Config.GetConstraint("SelectedBandedProductBaseID"));
            list.DynamicSql.SelectedFields.Add(_core.Config.GetConstraint("SelectedBandedISObjectID"));
            list.DynamicSql.SelectedFields.Add(_core.Config.GetConstraint("MinBandedPrice"));

            list.DynamicSql.SelectedFields.Add(_core.Config.GetConstraint("OtherBandedProductID"));

            list.DynamicSql.IncludeJoin = queryJoin;
            list.PageSize=100;//nastavuju rucne, a ne pres konstruktor, protoze v konstrukotru se to pocita pred nastavenim IncludeJoin, takze se to zmeni na 50
            logQuery(queryJoin, "join for "+_lastPhase);

            return list;
        }

        /// <summary>
        /// Refreshes inlevels data after main products changed: drops tmpLevelParents if it exists,
        /// then runs sp_update_all_inlevels with no parameters.
        /// </summary>
        private void updateInlevelsTable()
        {
            _core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "if object_id('tmpLevelParents') is not null DROP TABLE tmpLevelParents", null);
            DebugMessage("  tmpLevelParents dropped.");

            _core.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_update_all_inlevels", null);
            DebugMessage("  sp_update_all_inlevels finished.");
        }

        /// <summary>
        /// Builds SQL that pairs each main grouping product with aggregates of the banded products
        /// sharing its grouping value. The text is assembled with brace placeholders that are
        /// filled by string replacement at the end. onlyJoin chooses between a complete SELECT and
        /// a join chain for the collection, and selectMinPriceItem chooses whether the min-price
        /// subquery is emitted. IDGroupingRule and datGroupingStart are added to parameters.
        /// </summary>
        private string getQueryForCreatedMainProductsUpdate(GroupingRule rule, List<SqlParameter> parameters, bool onlyJoin, bool selectMinPriceItem)
        {
            string sql = string.Empty;

            // Sign1 is the fallback signing field when the rule has no NewMainSetting.
            string signingField = "Sign1";
            if (rule.MainSetting != null && rule.MainSetting.NewMainSetting != null) signingField = rule.MainSetting.NewMainSetting.SigningField;

            string joinToSelectedItem = string.Empty;
            string selectedProductIDField  ="0 as SelectedProductID";
            // Only the firstcataloguenumber source gets the extra join; for any other source the
            // SELECT list carries a constant 0 as SelectedProductID.
            if (rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.firstcataloguenumber)
            {
                joinToSelectedItem = getJoinToSelectedItemByCatalogueNumber(rule, ref selectedProductIDField, "SelectedBandedProduct2");
            }

            // Records whether the min-price subquery was emitted, so its own placeholders are
            // replaced only in that case.
            bool selectMinPriceItem2 = false;

            sql = "SELECT MainProduct.intIDProduct, {MainGroupingField} as strGroupingValue, GroupedItems.MinBandedProductID, GroupedItems.MarkedBandedProductID, GroupedItems.MinQPrice, GroupedItems.FirstCatalogueNumber, {SELECTEDPRODUCTID}, GroupedItems.MaxBandedProductID  \n" +
"FROM  Product as MainProduct  \n"+
"   INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject and MainISO.bitIsDeleted=0  \n"+
"   INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase   \n"+
"   LEFT JOIN ProductBaseLangAttrs as MainLA ON MainLA.intIDProductBase = MainProduct.intIDProductBase and MainLA.intIDLanguage = {CURRENTLANGUAGEID}  \n" +
"   LEFT JOIN ProductBaseLangAttrs as MainDefLA ON MainDefLA.intIDProductBase = Mainproduct.intIDProductBase and MainDefLA.intIDLanguage = {DEFAULTLANGUAGEID}  \n";

            // The #AGMainProduct temp table limits mains to those recorded for this rule;
            // GroupedItems then aggregates the non-deleted banded products per grouping value.
            string join =  "   INNER JOIN #AGMainProduct  ON #AGMainProduct.IDGroupingRule = "+rule.IDGroupingRule.ToString()+"  \n" +
            "             AND #AGMainProduct.intIDProduct = MainProduct.intIDProduct  \n"+
"   INNER JOIN  \n"+
"    ( \n"+
"     SELECT {GroupingValueField} as GroupingValue, \n"+
"            Min(BandedProduct.intIDProduct) as MinBandedProductID, \n"+
"            Max(BandedProduct.intIDProduct) as MaxBandedProductID, \n";

            // Max over the case expression returns the highest marked product ID, or 0 when no
            // group member has the signing bit set. Example: members 12, 15 and 20, with 15 and 20
            // marked, give 20.
            if(rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.markedbysignitem)
                join += "            Max(case when BandedProduct.bit"+signingField+"=1 then BandedProduct.intIDProduct else 0 end) as MarkedBandedProductID, \n";
            else
                join += "            0 as MarkedBandedProductID, \n";

            join +=    "            Min(BandedProduct.numOrderingQByPrice) as MinQPrice,  \n"+
"            Max( IsNull(BandedISO.datChangedOn, BandedISO.datCreatedOn)) as datLastChangedOn,  \n"+
"            Min( BandedPB.strCatalogueNumber) as FirstCatalogueNumber,  \n";

            // The correlated subquery picks one product per group by ordering: not forbidden
            // before forbidden, not hidden before hidden, then the lowest price ordering value,
            // then the catalogue number.
            if(rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.minpriceitem && selectMinPriceItem)
                {join += "           (Select top 1 SelBandedProduct.intIDProduct  \n"+
"           from Product as SelBandedProduct  \n"+
"              INNER JOIN ProductBase as SelBandedPB ON SelBandedPB.intIDProductBase = SelBandedProduct.intIDProductBase  \n"+
"              INNER JOIN ISObject as SelBandedISO ON SelBandedISO.intIDISObject = SelBandedProduct.intIDISObject and SelBandedISO.bitIsDeleted=0  \n"+
"              LEFT JOIN ProductBaseLangAttrs as SelBandedPLA ON SelBandedPLA.intIDProductBase = SelBandedProduct.intIDProductBase and SelBandedPLA.intIDLanguage = {CURRENTLANGUAGEID} \n"+
"              LEFT JOIN ProductBaseLangAttrs as SelBandedPDLA ON SelBandedPDLA.intIDProductBase = SelBandedProduct.intIDProductBase and SelBandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} \n"+
"           WHERE {SelBandedGroupingField} = {GroupingValueField}  \n"+
"                 {ANDSELWHERE}  \n" +
"           ORDER BY IsNull(SelBandedProduct.bitForbidden,0), IsNull(SelBandedProduct.bitHidden,0), SelBandedProduct.numOrderingQByPrice, SelBandedPB.strCatalogueNumber \n"+
"           ) as MinPriceBandedProductID  \n";
                    selectMinPriceItem2 = true;
                }
            else join +=   "            0 as MinPriceBandedProductID  \n";

            join += "     From Product as BandedProduct \n" +
"         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject \n"+
"         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase \n"+
"         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} \n"+
"         LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} \n"+
"     WHERE BandedISO.bitIsDeleted=0   \n" +
"           {ANDWHERE} \n" +
"   GROUP BY {GroupingValueField}  \n" +
"   ) as GroupedItems   \n"+
"         ON {MainGroupingFieldPrefix}GroupedItems.GroupingValue = {MainGroupingField}   \n"+
"  {JOINTOSELECTEDITEM} ";

// SelectedBandedProduct resolves the chosen banded product in priority order: the min-price pick,
// then the catalogue-number match (firstcataloguenumber only), then the marked product, else the
// lowest ID. Example: min-price 0, marked 20, lowest 12 gives 20.
join += "  LEFT JOIN Product as SelectedBandedProduct   \n" +
"      ON  SelectedBandedProduct.intIDProduct = CASE WHEN IsNull(MinPriceBandedProductID,0)>0 then MinPriceBandedProductID \n";
if(rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.firstcataloguenumber)
            join += "          WHEN IsNull(SelectedBandedProduct2.intIDProduct,0)>0 then SelectedBandedProduct2.intIDProduct  \n";

join += "          WHEN IsNull(MarkedBandedProductID,0) > 0 then MarkedBandedProductID  \n" +
       "          ELSE IsNull(MinBandedProductID,0) END  \n";

            if(!onlyJoin)
            {
                //vyber prime.....nemusim tu delat moc provereni toho,zda produkt je logicky produkt, protoze jinak by se tam ani nedostal
                sql += join +
                    "WHERE MainPB.Type = {MAINPRODUCTTYPE}  \n" +
                    "   AND MainISO.datCreatedOn < @datGroupingStart  \n";
            }
            else
            {
                // In join mode the chain starts from the collection's Product table, joined again
                // as MainProduct so that the shared join text can refer to MainProduct and MainPB.
                sql = "  INNER JOIN Product as MainProduct ON Product.intIDProduct = MainProduct.intIDProduct  \n"+
                "  INNER JOIN ProductBase as MainPB ON MainProduct.intIDProductBase = MainPB.intIDProductBase  \n" + join;
            }

            // Alias sets handed to the rule so that its generated field and condition SQL name the
            // right tables in each part of the query.
            ProductTables tablesBanded = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
            ProductTables tablesSelBanded = new ProductTables("SelBandedProduct", "SelBandedPB", "SelBandedPLA", "SelBandedPDLA", "SelBandedISO");
            ProductTables tablesMain = new ProductTables("MainProduct", "MainPB", "MainLA", "MainDefLA", "MainISO");

            string gvs = rule.getSqlGroupingValueField(tablesBanded);

            // An empty condition leaves both {WHERE} and {ANDWHERE} empty; otherwise they receive
            // the WHERE and AND prefixes.
            string wc = rule.getSqlGroupingWhereCondition(tablesBanded);
            string andwc = string.Empty;
            if (!string.IsNullOrEmpty(wc))
            {
                andwc = " AND "+wc;
                wc = "WHERE " + wc;
            }

            sql = sql.Replace("{GroupingValueField}", gvs);
            sql = sql.Replace("{WHERE}", wc);
            sql = sql.Replace("{ANDWHERE}", andwc);
            // The main product type is written as its numeric short value.
            sql = sql.Replace("{MAINPRODUCTTYPE}", ((short) EnumProductType.MAINGROUPINGPRODUCT).ToString());

            if(selectMinPriceItem2)
            {
                string gvs2 = rule.getSqlGroupingValueField(tablesSelBanded);

                string wc2 = rule.getSqlGroupingWhereCondition(tablesSelBanded);
                string andwc2 = string.Empty;
                if (!string.IsNullOrEmpty(wc2))
                {
                    andwc2 = " AND "+wc2;
                    wc2 = " WHERE " + wc2;
                }

                sql = sql.Replace("{SelBandedGroupingField}", gvs2);
                sql = sql.Replace("{SELWHERE}", wc2);
                sql = sql.Replace("{ANDSELWHERE}", andwc2);
            }
            // {SELECTEDPRODUCTID} becomes either the constant 0 column or the alias column set by
            // getJoinToSelectedItemByCatalogueNumber.
            sql = sql.Replace("{SELECTEDPRODUCTID}", selectedProductIDField);

            string gv = rule.getSqlMainGroupingField(tablesMain, false);
            string gvp = rule.getSqlMainGroupingFieldPrefix();

            sql = sql.Replace("{MainGroupingField}", gv);
            sql = sql.Replace("{MainGroupingFieldPrefix}", gvp);
            // The inserted selected-item join still holds language placeholders, so the language
            // replacements below must come after this one.
            sql = sql.Replace("{JOINTOSELECTEDITEM}", joinToSelectedItem);

            Language lang = _core.GetLanguage(rule.LanguageCode);
            sql = sql.Replace("{CURRENTLANGUAGEID}", lang.IDLanguage.ToString());
            // Without UseDefLanguage, the default-language joins are keyed on -1 instead of a real
            // language ID.
            int defLangID = -1;
            if (rule.UseDefLanguage)
            {
                defLangID = _core.GetDefaultLanguageID();
            }
            sql = sql.Replace("{DEFAULTLANGUAGEID}", defLangID.ToString());

            // Both parameters are added on each call; the rule ID is also written into the text of
            // the #AGMainProduct join.
            parameters.Add(new SqlParameter("IDGroupingRule", rule.IDGroupingRule));
            parameters.Add(new SqlParameter("datGroupingStart", _dateGroupingStarted));
            return sql;
        }

        /// <summary>
        /// Builds an INNER JOIN that finds, per grouping value, the banded product whose catalogue
        /// number equals the group's FirstCatalogueNumber, and rewrites selectedProductIDField to
        /// read its ID through the alias. Language placeholders are left for the caller to replace.
        /// Because the join is INNER, a main whose group has no such match drops out of the result.
        /// </summary>
        private string getJoinToSelectedItemByCatalogueNumber(GroupingRule rule, ref string selectedProductIDField, string aliasName)
        {
            // An empty alias falls back to SelectedBandedProduct; the caller passes
            // SelectedBandedProduct2 so it does not clash with the later join aliased
            // SelectedBandedProduct.
            if (string.IsNullOrEmpty(aliasName)) aliasName = "SelectedBandedProduct";

            string join = "   INNER JOIN ( \n"+
"   Select {GroupingValueField} as GroupingValue, SelBandedProduct.intIDProduct, SelBandedPB.strCatalogueNumber  \n"+
"   FROM Product as SelBandedProduct  \n"+
"     INNER JOIN ProductBase as SelBandedPB ON SelBandedPB.intIDProductBase = SelBandedProduct.intIDProductBase  \n"+
"     INNER JOIN ISObject as SelBandedISO ON SelBandedISO.intIDISObject = SelBandedProduct.intIDISObject and SelBandedISO.bitIsDeleted = 0  \n"+
"        LEFT JOIN ProductBaseLangAttrs as SelBandedLA ON SelBandedLA.intIDProductBase = SelBandedProduct.intIDProductBase and SelBandedLA.intIDLanguage = {CURRENTLANGUAGEID} \n"+
"        LEFT JOIN ProductBaseLangAttrs as SelBandedDefLA ON SelBandedDefLA.intIDProductBase = SelBandedProduct.intIDProductBase and SelBandedDefLA.intIDLanguage = {DEFAULTLANGUAGEID} \n" +
"   {WHERE}  \n" +
"   ) as {ALIASNAME}  \n"+
"      ON {ALIASNAME}.GroupingValue = GroupedItems.GroupingValue   \n" +
"         AND GroupedItems.FirstCatalogueNumber = {ALIASNAME}.strCatalogueNumber   \n ";

            // Example: aliasName SelectedBandedProduct2 gives "SelectedBandedProduct2.intIDProduct
            // as SelectedProductID".
            selectedProductIDField = "{ALIASNAME}.intIDProduct as SelectedProductID".Replace("{ALIASNAME}", aliasName);

            ProductTables tablesSelBanded = new ProductTables("SelBandedProduct", "SelBandedPB", "SelBandedLA", "SelBandedDefLA", "SelBandedISO");
            string gv = rule.getSqlGroupingValueField(tablesSelBanded);

            string wc = rule.getSqlGroupingWhereCondition(tablesSelBanded);
            string andwc = string.Empty;
            if (!string.IsNullOrEmpty(wc))
            {
                andwc = " AND " + wc;
                wc = "WHERE " + wc;
            }

            join = join.Replace("{GroupingValueField}", gv);
            join = join.Replace("{WHERE}", wc);
            join = join.Replace("{ANDWHERE}", andwc);

            join = join.Replace("{ALIASNAME}", aliasName);

            return join;
        }


        /// <summary>
        /// Sets each language name of the main from the banded product's name in the same language,
        /// after the string overload of removeSuffixFromName trims it. Languages the banded product
        /// lacks keep the main's current name.
        /// </summary>
        private void removeSuffixFromName(Product mainProduct, Product bandedProduct, NewMainSetting newMainSetting)
        {
            for (int i = 0; i < mainProduct.LanguageAttrs.Count; i++)
            {
                ProductBaseLangAttrs mainAttrs = mainProduct.LanguageAttrs[i];

                ProductBaseLangAttrs bandedAttrs = bandedProduct.LanguageAttrs.FindValueByLanguage(mainAttrs.IDLanguage);
                if (bandedAttrs != null)
                {
                    string newName = bandedAttrs.Name;
                    newName = removeSuffixFromName(newName, newMainSetting);
                    mainAttrs.Name = newName;
                }
            }

        }
    }
}
