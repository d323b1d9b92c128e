/*
 * Builds and maintains automatic product grouping data for one grouping rule by creating SQL text
 * from templates and running it through execQuery. Each template uses tokens such as
 * {GroupingValueField}, {ANDWHERE}, {MAINANDWHERE} and the two language ids. Each method fills
 * these tokens from the rule's SQL fragments, which are built for the Main* and Banded* table
 * aliases, before it runs the statement. fillTempMainProductsTable puts candidate main products
 * into #AGMainProduct, and fillCoupledProductsTable turns them, or every product, into pairs in
 * #AGCoupledProduct. updateCoupledProductsTable then copies the pairs that don't exist yet into
 * CoupledProduct. updateTempGroupingMemberTable separately reconciles group memberships against
 * the temporary grouping tables using its own session temp table, and the row counts are recorded
 * in result.AffectedCounts.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    partial class AutoGrouping
    {
        #region updateTempProductGroupingMemberTable
        /// <summary>
        /// Recomputes the members of every non-deleted grouping this rule owns. It builds the full
        /// new membership set in a session temp table, inserts the pairs the member table lacks,
        /// and flags rows the new set no longer contains as deleted. Existing rows are never
        /// physically removed.
        /// </summary>
        private void updateTempGroupingMemberTable(GroupingRule rule, int rulesCount)
        {
                string context = "updateTempGroupingMemberTable";
                _lastPhase = context;

                // The alias names must match the aliases written in the SQL templates, because the
                // rule's fragments are generated against these names and pasted into the query
                // text.
                ProductTables bandedTables = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
                ProductTables mainTables = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainPDLA", "MainISO");

                DateTime noDateLimit;
                // This is the earliest value SQL datetime accepts. It is passed as the date
                // because this template has no date filter, and execTemplateQueryForTables still
                // binds @datChangedOn.
                noDateLimit = System.Data.SqlTypes.SqlDateTime.MinValue.Value;


                // The primary key allows each (grouping, product) pair only once, so the later
                // anti-joins can match on exactly these two columns.
                string cmd = @"CREATE TABLE #tmpProductGroupingMember ( intIDProductGrouping int not null, intIDProduct int not null,  PRIMARY KEY (intIDProductGrouping, intIDProduct)) 
";

                execQuery(cmd, null, context + "-create temp table");



                // pridat k existujicim id skupin ty jejich cleny, ktere souhlasi s podminkami skupiny, a k nim je prirazeny 
                cmd = @" INSERT INTO #tmpProductGroupingMember 
   SELECT MainGrouping.intIDProductGrouping, BandedProduct.intIDProduct 
   From  " + TempProductGroupingTable + @" as MainGrouping  
     INNER JOIN ( 
         Product as BandedProduct 
             INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject and BandedISO.bitIsDeleted = 0 
             INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
             LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} 
             LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
    ) ON cast({GroupingValueField} as nvarchar(255)) = MainGrouping.strGroupingValue  
 WHERE MainGrouping.bitIsDeleted=0  AND MainGrouping.intIDRule=@IDGroupingRule 
         AND MainGrouping.intIDMainProduct <> BandedProduct.intIDProduct --hlavni vyrobek nemuze byt zaroven svym prvkem  
         {ANDWHERE} 
";
                // A banded product becomes a member when its grouping value, cast to
                // nvarchar(255), equals the stored strGroupingValue of a live grouping of this
                // rule. The grouping's own main product is excluded. For example, value 'X' stored
                // on grouping 5 with main product 10 makes products 11 and 12 with value 'X'
                // members of 5, but not 10.
                execTemplateQueryForTables(cmd, rule, noDateLimit, context + "-prepare grouped values with main product", mainTables, bandedTables);

                // Dumps the freshly built membership set to the log so the run can be traced.
                writeTableToLog("#tmpProductGroupingMember", 100);





                //pridat nove clenstvi do tabulky #tmpProductGroupingMember
                cmd = @"INSERT INTO " + TempProductGroupingMemberTable + @"  (intIDProductGrouping, intIDProduct) 
SELECT TNew.intIDProductGrouping, TNew.intIDProduct  
FROM #tmpProductGroupingMember as TNew  
  LEFT JOIN " + TempProductGroupingMemberTable + @" as TExisting   
     ON TExisting.intIDProductGrouping = TNew.intIDProductGrouping  
       AND TExisting.intIDProduct = TNew.intIDProduct 
WHERE TExisting.intIDProductGrouping is null";

                // Anti-join insert: a pair is added only when no row with the same grouping and
                // product exists. An existing pair blocks the insert whether or not its
                // bitIsDeleted is set, so this step never changes an existing row.
                execQuery(cmd, null, context + "-insert new members");




                // smazanani neexistujicich clenstvi
                cmd = @"UPDATE " + TempProductGroupingMemberTable + @" Set bitIsDeleted=1 
FROM " + TempProductGroupingMemberTable +
@"   
  INNER JOIN ProductGrouping ON ProductGrouping.intIDProductGrouping = " + TempProductGroupingMemberTable + @".intIDProductGrouping and ProductGrouping.intIDRule = @IDGroupingRule  --jen pro skupiny vytvorene timto pravidlem 
  LEFT JOIN #tmpProductGroupingMember  as TNew 
     ON TNew.intIDProductGrouping = " + TempProductGroupingMemberTable + @".intIDProductGrouping  
       AND TNew.intIDProduct = " + TempProductGroupingMemberTable + @".intIDProduct 
WHERE TNew.intIDProductGrouping IS NULL";
                // Only member rows whose grouping belongs to this rule, checked through
                // ProductGrouping.intIDRule, are considered, so memberships created by other rules
                // stay untouched. Any such row missing from the new set gets bitIsDeleted=1.
                execQuery(cmd, rule.IDGroupingRule, context +  "-marking as removed non existing members") ;

                
                // A local temp table lives for the whole session. Dropping it lets a later call on
                // the same connection run the CREATE TABLE again without a name clash.
                execQuery("Drop table #tmpProductGroupingMember", null, context + "-dropping temp table");
        }
        #endregion

        
        #region fillTempMainProductsTable
        private void fillTempMainProductsTable(GroupingRule rule, bool changes, DateTime fromDate, int rulesCount, AutoGroupingResult result)
        {
            _lastPhase = "fillTempMainProductsTable";

            string cmd = "";
            List<SqlParameter> pars = new List<SqlParameter>();
            // Full mode collects two sets joined by UNION, which also removes duplicates. The
            // first set is every live product that already has an autogrouped coupling
            // (significance 7), taken from all rules. The second set is every live main product
            // whose main grouping field matches a grouping value found among live banded products
            // that meet the rule's filter.
            if ( ! changes)
            {
                cmd = @"INSERT INTO #AGMainProduct (IDGroupingRule, intIDProduct)  
SELECT DISTINCT @IDGroupingRule, MainProduct.intIDProduct  
from Product as MainProduct 
  INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject 
  INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase 
  INNER JOIN CoupledProduct ON CoupledProduct.intIDProduct = MainProduct.intIDProduct 
 WHERE MainISO.bitIsDeleted=0  and CoupledProduct.intSignificance = 7  -- 7 = AUTOGROUPED   
UNION 
SELECT @IDGroupingRule, MainProduct.intIDProduct  
From Product as MainProduct 
  INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject 
  INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase 
  LEFT JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase and MainPLA.intIDLanguage = {CURRENTLANGUAGEID} 
  LEFT JOIN ProductBaseLangAttrs as MainPDLA ON MainPDLA.intIDProductBase = MainProduct.intIDProductBase and MainPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
   INNER JOIN ( 
     SELECT {GroupingValueField} as GroupingValue  
     From Product as BandedProduct 
         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} 
         LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
     WHERE BandedISO.bitIsDeleted=0  
    {ANDWHERE} 
   GROUP BY {GroupingValueField}  
";
                // This applies only when a single rule runs and creating main products is enabled
                // both globally and on the rule. In that case a grouping value counts only if at
                // least two banded products share it. Example: values A, A, A, B give groups A(3)
                // and B(1), and HAVING keeps only A.
                if (rulesCount == 1 && _options.CreateMainEnabled && rule.CreateMainProductEnabled)
                    cmd += "   HAVING Count(BandedProduct.intIDProduct)>1  \n";
                // The prefix token is placed directly in front of T1.GroupingValue, so whatever
                // the rule returns is combined with the value before it is compared with the main
                // product's field.
                cmd += @"   ) as T1 ON {MainGroupingFieldPrefix}T1.GroupingValue = {MainGroupingField}  
WHERE MainISO.bitIsDeleted=0 
    {MAINANDWHERE} 
";
            }
            else
            {
                // Change mode selects existing autogrouped heads when the banded product, or the
                // main product (unless its ProductBase Type is 4), was created or changed on or
                // after @datChangedOn. Banded products are not filtered by deletion here.
                cmd = @"INSERT INTO #AGMainProduct (IDGroupingRule, intIDProduct) 
SELECT DISTINCT @IDGroupingRule, MainProduct.intIDProduct  
from Product as MainProduct  
  INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject 
  INNER JOIN ProductBase as MainPB ON MainProduct.intIDProductBase = MainPB.intIDProductBase 
  INNER JOIN CoupledProduct ON CoupledProduct.intIDProduct = MainProduct.intIDProduct 
  INNER JOIN Product as BandedProduct ON CoupledProduct.intIDCoupledProduct = BandedProduct.intIDProduct 
  INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
 WHERE MainISO.bitIsDeleted=0  /*and BandedISO.bitIsDeleted=0 kdyby byl smazany po zadanem datu, tak je to taky zmena seskupeni */ and CoupledProduct.intSignificance = 7   -- 7 = AUTOGROUPED 
  AND ( IsNull(BandedISO.datChangedOn, BandedISO.datCreatedOn) >= @datChangedOn  or (IsNull(MainISO.datChangedOn, MainISO.datCreatedOn) >= @datChangedOn and IsNull(MainPB.Type,0) <> 4) ) 
UNION 
  -- skupiny, v jejichz polozkach doslo ke zmene  - bez podminky na pocet > 1 
SELECT @IDGroupingRule, MainProduct.intIDProduct  
FROM Product as MainProduct 
 INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject 
 INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase 
  LEFT JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase and MainPLA.intIDLanguage = {CURRENTLANGUAGEID} 
  LEFT JOIN ProductBaseLangAttrs as MainPDLA ON MainPDLA.intIDProductBase = MainProduct.intIDProductBase and MainPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
   INNER JOIN (  --subselekt zmenenych groupovanych vyrobku, bez podminky HAVING count > 1 
     SELECT {GroupingValueField} as GroupingValue from Product as BandedProduct 
         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} 
         LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
     WHERE IsNull(BandedISO.datChangedOn, BandedISO.datCreatedOn) >= @datChangedOn  -- jen zmenene nebo vytvorene nebo smazane od zadaneho data: " + fromDate.ToString("s") + @"  
        --AND BandedISO.bitIsDeleted=0  
     {ANDWHERE} 
     GROUP BY {GroupingValueField}  
";
                // This HAVING follows the same three-way condition as in full mode and restricts
                // only T1, which is the subselect of changed values.
                if (rulesCount == 1 && _options.CreateMainEnabled && rule.CreateMainProductEnabled)
                    cmd += "     HAVING Count(BandedProduct.intIDProduct)>1  \n";
                // T1 requires that the value has at least one banded product changed since the
                // date.
                cmd += "   ) as T1 ON {MainGroupingFieldPrefix}T1.GroupingValue = {MainGroupingField}  \n";

                // T2 always requires that at least two live banded products still share the value.
                // Together the two joins keep a group head only when its group changed and still
                // has two or more members. Example: value A with one changed member and three live
                // members passes, while value B whose only other member was deleted fails T2.
                cmd += @"   INNER JOIN (  --subselect vsech (i nezmenenych) groupovanych vyrobku, s podminkou HAVING count > 1  
     SELECT {GroupingValueField} as GroupingValue from Product as BandedProduct 
         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} 
         LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
     WHERE BandedISO.bitIsDeleted=0  
         {ANDWHERE} 
     GROUP BY {GroupingValueField}  
     HAVING Count(BandedProduct.intIDProduct)>1  
   ) as T2 ON {MainGroupingFieldPrefix}T2.GroupingValue = {MainGroupingField}  
";
                cmd += @" WHERE MainISO.bitIsDeleted=0  
    {MAINANDWHERE} 
";
                // When the rule does not create main products, heads that changed themselves are
                // added as well, matched against all live grouping values with no change condition
                // on the banded side.
                if (!rule.CreateMainProductEnabled)
                {
                    cmd += @"UNION 
  -- skupiny, jejichz hlavni vyrobky byly zmeneny 
SELECT @IDGroupingRule, MainProduct.intIDProduct  
FROM Product as MainProduct 
 INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject 
 INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase 
  LEFT JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase and MainPLA.intIDLanguage = {CURRENTLANGUAGEID} 
  LEFT JOIN ProductBaseLangAttrs as MainPDLA ON MainPDLA.intIDProductBase = MainProduct.intIDProductBase and MainPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
   INNER JOIN ( 
     SELECT {GroupingValueField} as GroupingValue from Product as BandedProduct 
         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} 
         LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
     WHERE BandedISO.bitIsDeleted=0  
        {ANDWHERE} 
   GROUP BY {GroupingValueField}  
";
                    if (rulesCount == 1 && _options.CreateMainEnabled && rule.CreateMainProductEnabled)
                        cmd += "   HAVING Count(BandedProduct.intIDProduct)>1  \n";
                    cmd += @"   ) as T1 ON {MainGroupingFieldPrefix}T1.GroupingValue = {MainGroupingField}  
 WHERE MainISO.bitIsDeleted=0  
    AND IsNull(MainISO.datChangedOn, MainISO.datCreatedOn) >= @datChangedOn --jen zmenene vyrobky 
    {MAINANDWHERE} 
";
                }

                // The date parameter is bound only in change mode, because only those templates
                // reference @datChangedOn.
                pars.Add(new SqlParameter("datChangedOn", fromDate));
            }
            ProductTables bandedTables = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
            ProductTables mainTables = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainPDLA", "MainISO");


            // The banded fragments are built against the Banded* aliases and the main fragments
            // against the Main* aliases, matching the aliases written in the templates above.
            string groupingValueField = rule.getSqlGroupingValueField(bandedTables);
            string groupingWHERE = rule.getSqlGroupingWhereCondition(bandedTables);
            string groupingANDWHERE = string.Empty;

            string mainWhere = rule.getSqlMainWhereCondition(mainTables);
            string mainAndWhere = string.Empty;

            // An empty condition leaves the token as an empty string, so the template stays valid
            // SQL with no dangling AND.
            if (!String.IsNullOrEmpty(mainWhere)) mainAndWhere = " AND " + mainWhere;
            if (!String.IsNullOrEmpty(groupingWHERE))
            {
                groupingANDWHERE = " AND " + groupingWHERE;
                groupingWHERE = "WHERE " + groupingWHERE;
            }

            // None of the token names is contained in another, so the order of these Replace calls
            // doesn't change the result.
            cmd = cmd.Replace("{GroupingValueField}", groupingValueField);
            cmd = cmd.Replace("{WHERE}", groupingWHERE);
            cmd = cmd.Replace("{ANDWHERE}", groupingANDWHERE);
            cmd = cmd.Replace("{MAINANDWHERE}", mainAndWhere);
            string mainGroupingField = rule.getSqlMainGroupingField(mainTables, false);
            string mainGroupingFieldPrefix = rule.getSqlMainGroupingFieldPrefix();
            cmd = cmd.Replace("{MainGroupingField}", mainGroupingField);
            cmd = cmd.Replace("{MainGroupingFieldPrefix}", mainGroupingFieldPrefix);
            
            // The language ids are substituted last, so any language token that appears inside the
            // rule's generated fragments is filled in as well.
            Language curlg = _core.GetLanguage(rule.LanguageCode);
            cmd = cmd.Replace("{CURRENTLANGUAGEID}", curlg.IDLanguage.ToString());
            // The value -1 is used when the rule doesn't use a default language. The
            // default-language LEFT JOINs then match only if some language has id -1, and
            // otherwise their columns are NULL.
            int deflgid = -1;
            if (rule.UseDefLanguage)
            {
                deflgid = _core.GetDefaultLanguageID();
            }
            cmd = cmd.Replace("{DEFAULTLANGUAGEID}", deflgid.ToString());
            
            pars.Add(new SqlParameter("IDGroupingRule", rule.IDGroupingRule));
            int rows;
            rows = execQuery(cmd, pars, "fillMainProductsTable");
            // The count is the number of rows the INSERT reported, which is the number of
            // candidate heads found for this rule.
            result.AffectedCounts.GroupingsCount = rows;
            LogMessage("Filled-in main products table: {0} rows", result.AffectedCounts.GroupingsCount);
        }
        #endregion


        #region fillCoupledProductsTable
        /// <summary>
        /// Chooses how pairs are built from the rule's main setting: heads from #AGMainProduct, or
        /// every product matched against every other. In both cases it then copies the new pairs
        /// into CoupledProduct.
        /// </summary>
        private void fillCoupledProductsTable(GroupingRule rule, int rulesCount, AutoGroupingResult result)
        {
            if (rule.MainSetting.IsMainProduct)
                fillCoupledProductsTableForMainProducts(rule, rulesCount, result);
            else
                fillCoupledProductsTableForEachMember(rule, rulesCount, result);

            updateCoupledProductsTable(rule, result);
        }


        /// <summary>
        /// Pairs each head stored in #AGMainProduct for this rule with every live banded product
        /// whose prefixed grouping value equals the head's main grouping field. The head itself is
        /// excluded, so fillTempMainProductsTable must already have run for this rule.
        /// </summary>
        void fillCoupledProductsTableForMainProducts(GroupingRule rule, int rulesCount, AutoGroupingResult result)
        {
            string cmd = string.Empty;

            // The rule's significance enum is cast to short and written as a numeric literal into
            // the SELECT list, so every inserted row carries the same significance.
            string significance = ((short)rule.CoupledSignificance).ToString();

            cmd = @"INSERT INTO #AGCoupledProduct WITH (TABLOCK) (IDGroupingRule, intIDProduct, intIDCoupledProduct, intSignificance) 
  Select @IDGroupingRule, MainProduct.intIDProduct, BandedProduct.intIDProduct as intIDCoupledProduct, " + significance + @" 
  FROM #AGMainProduct WITH (TABLOCK) 
     INNER JOIN Product as MainProduct ON MainProduct.intIDProduct = #AGMainProduct.intIDProduct  
     INNER JOIN ISObject as MainISO ON MainProduct.intIDISObject = MainISO.intIDISObject and MainISO.bitIsDeleted=0 
     INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase  
     LEFT JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase  and MainPLA.intIDLanguage = {CURRENTLANGUAGEID}  
     LEFT JOIN ProductBaseLangAttrs as MainDefPLA ON MainDefPLA.intIDProductBase = MainProduct.intIDProductBase  and MainDefPLA.intIDLanguage = {DEFAULTLANGUAGEID}  
     INNER JOIN (Product as BandedProduct 
         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase  
         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject and BandedISO.bitIsDeleted=0  
         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase  and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID}  
         LEFT JOIN ProductBaseLangAttrs as BandedDefPLA ON BandedDefPLA.intIDProductBase = BandedProduct.intIDProductBase  and BandedDefPLA.intIDLanguage = {DEFAULTLANGUAGEID}  
     ) ON {MainGroupingField}={MainGroupingFieldPrefix}{GroupingValueField}  
 WHERE #AGMainProduct.IDGroupingRule=@IDGroupingRule 
  and #AGMainProduct.intIDProduct <> BandedProduct.intIDProduct  
  {ANDWHERE} 
  {MAINANDWHERE} 
";

            // These aliases use MainDefPLA and BandedDefPLA for the default-language join,
            // matching this template rather than the *PDLA names used by the methods above.
            ProductTables mainTables = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainDefPLA", "MainISO");
            ProductTables bandedTables = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedDefPLA", "BandedISO");

            string groupingValueField = rule.getSqlGroupingValueField(bandedTables);
            string groupingWHERE = rule.getSqlGroupingWhereCondition(bandedTables);
            string groupingANDWHERE = string.Empty;
            if (!string.IsNullOrEmpty(groupingWHERE))
            {
                groupingANDWHERE = " AND " + groupingWHERE;
                groupingWHERE ="WHERE " + groupingWHERE;
            }


            cmd = cmd.Replace("{GroupingValueField}", groupingValueField);
            cmd = cmd.Replace("{WHERE}", groupingWHERE);
            cmd = cmd.Replace("{ANDWHERE}", groupingANDWHERE);


            string mainGroupingField = rule.getSqlMainGroupingField(mainTables, false);
            string mainGroupingFieldPrefix = rule.getSqlMainGroupingFieldPrefix();

            // The head-side filter comes from the main setting's value field condition, which is
            // built with the default-language flag. It is not the rule's main WHERE condition used
            // in fillTempMainProductsTable.
            string mainValueFieldCondition = rule.MainSetting.GroupingValueField.getSqlValueFieldCondition(mainTables, rule.UseDefLanguage);
            string mainANDWHERE = string.Empty;
            if (!string.IsNullOrEmpty(mainValueFieldCondition))
                mainANDWHERE = " AND " + mainValueFieldCondition;

            cmd = cmd.Replace("{MainGroupingField}", mainGroupingField);
            cmd = cmd.Replace("{MainGroupingFieldPrefix}", mainGroupingFieldPrefix);
            cmd = cmd.Replace("{MAINANDWHERE}", mainANDWHERE);

            Language curlg = _core.GetLanguage(rule.LanguageCode);
            cmd = cmd.Replace("{CURRENTLANGUAGEID}", curlg.IDLanguage.ToString());
            int deflgid = -1;
            if (rule.UseDefLanguage)
            {
                deflgid = _core.GetDefaultLanguageID();
            }
            cmd = cmd.Replace("{DEFAULTLANGUAGEID}", deflgid.ToString());

            int rows;
            rows = execQuery(cmd, rule.IDGroupingRule, "fillCoupledProductsTable");
            LogMessage("Table #AGCoupledProduct filled-in, rows: {0}", rows);


            int removed = 0;
            // Under the same single-rule create-main condition, heads left with exactly one
            // coupled row are removed. Example: head M paired only with B1 is deleted, while M
            // paired with B1 and B2 stays.
            if (rulesCount == 1 && rule.CreateMainProductEnabled && _options.CreateMainEnabled)
            {
                //smazat nesluzici, hlavni vyrobky poustene samostatne (neseskupene)                 

                cmd = @"Delete #AGCoupledProduct  
from #AGCoupledProduct  
 INNER JOIN (Select intIDProduct from #AGCoupledProduct where IDGroupingRule=@IDGroupingRule GROUP BY #AGCoupledProduct.intIDProduct HAVING count(*)=1 ) as SingleItems  
   ON #AGCoupledProduct.intIDProduct = SingleItems.intIDProduct 
";

                // The inner query counts only this rule's rows, but the outer DELETE matches on
                // intIDProduct alone.
                removed = execQuery(cmd, rule.IDGroupingRule, "removeSingleCoupledItems");
                LogMessage("removed single items from #AGCoupledProduct table, rows: {0}", removed);
            }

            // The result is the number of pairs kept. For example, 10 inserted and 2 removed gives
            // a count of 8.
            result.AffectedCounts.CoupledProductCount = rows - removed;
        }

        /// <summary>
        /// Pairs every live product with every other live product that has the same grouping value,
        /// both evaluated through the rule's banded expression on their own aliases. The pairs come
        /// out symmetric: three products sharing a value give 3×2 = 6 rows. No head table is read
        /// here.
        /// </summary>
        void fillCoupledProductsTableForEachMember(GroupingRule rule, int rulesCount, AutoGroupingResult result)
        {
            string cmd = string.Empty;

            string significance = ((short)rule.CoupledSignificance).ToString();

            cmd = @"INSERT INTO #AGCoupledProduct WITH (TABLOCK) (IDGroupingRule, intIDProduct, intIDCoupledProduct, intSignificance) 
  Select @IDGroupingRule, MainProduct.intIDProduct, BandedProduct.intIDProduct as intIDCoupledProduct, " + significance + @" 
  FROM Product as MainProduct   
     INNER JOIN ISObject as MainISO ON MainProduct.intIDISObject = MainISO.intIDISObject and MainISO.bitIsDeleted=0 
     INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase  
     LEFT JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase  and MainPLA.intIDLanguage = {CURRENTLANGUAGEID}  
     LEFT JOIN ProductBaseLangAttrs as MainDefPLA ON MainDefPLA.intIDProductBase = MainProduct.intIDProductBase  and MainDefPLA.intIDLanguage = {DEFAULTLANGUAGEID}  
     INNER JOIN (Product as BandedProduct 
         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase  
         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject and BandedISO.bitIsDeleted=0  
         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase  and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID}  
         LEFT JOIN ProductBaseLangAttrs as BandedDefPLA ON BandedDefPLA.intIDProductBase = BandedProduct.intIDProductBase  and BandedDefPLA.intIDLanguage = {DEFAULTLANGUAGEID}  
     ) ON {MainGroupingField}={GroupingValueField}  
 WHERE  
   MainProduct.intIDProduct <> BandedProduct.intIDProduct  
   {ANDWHERE} 
   {MAINANDWHERE} 
";

            ProductTables mainTables = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainDefPLA", "MainISO");
            ProductTables bandedTables = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedDefPLA", "BandedISO");

            string groupingValueField = rule.getSqlGroupingValueField(bandedTables);
            string groupingWHERE = rule.getSqlGroupingWhereCondition(bandedTables);
            string groupingANDWHERE = string.Empty;
            if (!string.IsNullOrEmpty(groupingWHERE))
            {
                groupingANDWHERE = " AND " + groupingWHERE;
                groupingWHERE = "WHERE " + groupingWHERE;
            }


            cmd = cmd.Replace("{GroupingValueField}", groupingValueField);
            cmd = cmd.Replace("{WHERE}", groupingWHERE);
            cmd = cmd.Replace("{ANDWHERE}", groupingANDWHERE);


            // The main side reuses the banded grouping field and filter built against the Main*
            // aliases, so both sides of the join apply identical rules.
            string mainGroupingField = rule.getSqlGroupingValueField(mainTables);
            string mainWHERE = rule.getSqlGroupingWhereCondition(mainTables);
            string mainANDWHERE = string.Empty;
            if (!string.IsNullOrEmpty(mainWHERE))
                mainANDWHERE = " AND " + mainWHERE;

            cmd = cmd.Replace("{MainGroupingField}", mainGroupingField);
            cmd = cmd.Replace("{MAINANDWHERE}", mainANDWHERE);

            Language curlg = _core.GetLanguage(rule.LanguageCode);
            cmd = cmd.Replace("{CURRENTLANGUAGEID}", curlg.IDLanguage.ToString());
            int deflgid = -1;
            if (rule.UseDefLanguage)
            {
                deflgid = _core.GetDefaultLanguageID();
            }
            cmd = cmd.Replace("{DEFAULTLANGUAGEID}", deflgid.ToString());

            int rows;
            // The row count is only logged here. CoupledProductCount is not set on this path.
            rows = execQuery(cmd, rule.IDGroupingRule, "fillCoupledProductsTable.ForEachMember");
            LogMessage("Table #AGCoupledProduct filled-in, rows: {0}", rows);
        }


        /// <summary>
        /// Adds the rows of #AGCoupledProduct for this rule that have no autocreated CoupledProduct
        /// row with the same product, coupled product and significance. Existing couplings are
        /// neither updated nor removed here.
        /// </summary>
        void updateCoupledProductsTable(GroupingRule rule, AutoGroupingResult result)
        {
            string cmd = string.Empty;

            // In test mode the same anti-join runs as a plain SELECT, so CoupledProduct is not
            // written. The count stored below is then whatever execQuery reports for that SELECT.
            if (!_testMode)
                cmd = @"INSERT INTO CoupledProduct (intIDProduct, intIDCoupledProduct, intSignificance, bitAutocreated) 
   Select TNew.intIDProduct, TNew.intIDCoupledProduct,  TNew.intSignificance, 1 as bitAutocreated  
   from #AGCoupledProduct as TNew  
     LEFT JOIN CoupledProduct as TOld ON TOld.intIDProduct = TNew.intIDProduct and TOld.intIDCoupledProduct = TNew.intIDCoupledProduct and TOld.intSignificance=TNew.intSignificance and TOld.bitAutocreated=1 
   WHERE TNew.IDGroupingRule=@IDGroupingRule and  TOld.intIDProduct is null  -- jeste v existujicich zaznamech takovy neni ";
              else
                cmd =@"Select TNew.intIDProduct, TNew.intIDCoupledProduct,  TNew.intSignificance, 1 as bitAutocreated  
   from #AGCoupledProduct as TNew  
     LEFT JOIN CoupledProduct as TOld ON TOld.intIDProduct = TNew.intIDProduct and TOld.intIDCoupledProduct = TNew.intIDCoupledProduct and TOld.intSignificance=TNew.intSignificance and TOld.bitAutocreated=1 
   WHERE TNew.IDGroupingRule=@IDGroupingRule and  TOld.intIDProduct is null  -- jeste v existujicich zaznamech takovy neni ";


            int rows = execQuery(cmd, rule.IDGroupingRule, "UpdateCoupledProductsTable-Add new records");
            // Records how many couplings were newly added by this run.
            result.AffectedCounts.NewCoupledProducts = rows;
            LogMessage("Added missing rows in CoupledProduct: {0} rows", rows);
        }
        #endregion


        private int execTemplateQueryForTables(string cmd, GroupingRule rule, DateTime fromDate, string context, ProductTables mainTables, ProductTables bandedTables)
        {
            List<SqlParameter> pars = new List<SqlParameter>();


            // DateTime.MinValue lies below the range of SQL datetime and can't be sent as a
            // parameter of that type, so it is raised to the SQL minimum. Any later date passes
            // through unchanged.
            DateTime changed = fromDate;
            if (changed == DateTime.MinValue)
                changed = System.Data.SqlTypes.SqlDateTime.MinValue.Value;

            // Both parameters are always bound, even when the template does not reference one of
            // them.
            pars.Add(new SqlParameter("datChangedOn", changed));
            pars.Add(new SqlParameter("IDGroupingRule", rule.IDGroupingRule));


            string groupingValueField = rule.getSqlGroupingValueField(bandedTables);
            string groupingWHERE = rule.getSqlGroupingWhereCondition(bandedTables);
            string groupingANDWHERE = string.Empty;

            string mainWhere = rule.getSqlMainWhereCondition(mainTables);
            string mainAndWhere = string.Empty;
            string mainGroupingField = rule.getSqlMainGroupingField(mainTables, false);

            // As in the other builders, a non-empty condition gets a leading " AND " so it can be
            // appended after an existing WHERE clause.
            if (!String.IsNullOrEmpty(mainWhere)) mainAndWhere = " AND " + mainWhere;
            if (!String.IsNullOrEmpty(groupingWHERE))
            {
                groupingANDWHERE = " AND " + groupingWHERE;
                groupingWHERE = "WHERE " + groupingWHERE;
            }

            cmd = cmd.Replace("{GroupingValueField}", groupingValueField);
            cmd = cmd.Replace("{WHERE}", groupingWHERE);
            cmd = cmd.Replace("{ANDWHERE}", groupingANDWHERE);
            cmd = cmd.Replace("{MAINANDWHERE}", mainAndWhere);
            cmd = cmd.Replace("{MainGroupingField}", mainGroupingField);

            Language curlg = _core.GetLanguage(rule.LanguageCode);
            cmd = cmd.Replace("{CURRENTLANGUAGEID}", curlg.IDLanguage.ToString());
            int deflgid = -1;
            if (rule.UseDefLanguage)
            {
                deflgid = _core.GetDefaultLanguageID();
            }
            // The value -1 goes into the default-language join when the rule doesn't use a default
            // language, exactly as in the other builders.
            cmd = cmd.Replace("{DEFAULTLANGUAGEID}", deflgid.ToString());

            // Returns execQuery's count for the statement, which for the membership INSERT is the
            // number of rows placed into the temp table.
            return execQuery(cmd, pars, context);
        }
    }
}
