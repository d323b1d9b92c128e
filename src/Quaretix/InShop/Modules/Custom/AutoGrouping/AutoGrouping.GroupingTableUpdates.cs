/*
 * Rebuilds, for one grouping rule, the working table named by TempProductGroupingTable and then
 * the member table named by TempProductGroupingMemberTable, using products, their ISObject rows
 * and language attributes. Each update method creates the session temp table #tmpProductGrouping
 * and fills it with the grouping values that should exist now. It then merges that table into the
 * working table by inserting missing values, reassigning main products and setting bitIsDeleted on
 * values that vanished, and finally drops it. The create, fill, merge and drop calls only work in
 * that order and within one SQL session. SQL that holds brace placeholders goes to
 * execTemplateQueryForTables with the Main and Banded alias sets; plain SQL goes to execQuery with
 * the rule id as parameter.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    internal partial class AutoGrouping
    {
        /// <summary>
        /// Incremental path. It collects the groups touched since fromDate, adds the still valid
        /// groups already in the working table, and merges the result. The merge must come last,
        /// because its final step marks as deleted every group of the rule that is missing from
        /// #tmpProductGrouping.
        /// </summary>
        private void updateTempGroupingTable_Changes_MainProduct(GroupingRule rule, int rulesCount, DateTime fromDate)
        {
            string phaseName = "updateTempGroupingTable_Changes_MainProduct";
            // _lastPhase holds the name of the running method, while every query below gets
            // phaseName plus a suffix as its own label.
            _lastPhase = phaseName;

            // The alias names must match the SQL text exactly. Banded aliases appear in the
            // subqueries grouped by {GroupingValueField}, and Main aliases in the outer queries
            // matched on {MainGroupingField}.
            ProductTables oppProductTables = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
            ProductTables mainProductTables = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainPDLA", "MainISO");
            // Adds HAVING Count > 1 filters below only when this is the sole rule and both options
            // allow main products. For example, with rulesCount 2, groups that have a single
            // member are kept.
            bool isIteration = rulesCount == 1 && _options.CreateMainEnabled && rule.CreateMainProductEnabled;

            // intIDMainProduct is the primary key, so one main product can stand for only one
            // grouping value. The step that re-adds existing groups skips main products already
            // present for that reason.
            string strPrepareGroupedValues = @"  --Naplnim si docasnou tabulku hodnot skupin se zmenenymi polozkami, tj. skupin, v nichz doslo ke zmene  
CREATE TABLE #tmpProductGrouping ( intIDMainProduct int not null primary key, strGroupingValue nvarchar(255) not null ) 
";

            // No placeholders here, so plain execQuery is enough.
            execQuery(strPrepareGroupedValues, null, phaseName + " - create temp table");

            // Step 1 covers groups where a banded product changed. fromDate is written only after
            // the SQL comment marker for log readability; the filter itself uses @datChangedOn.
            // Because the bitIsDeleted test is commented out, a member deleted since fromDate
            // still marks its group as changed.
            strPrepareGroupedValues = @"INSERT INTO #tmpProductGrouping (intIDMainProduct, strGroupingValue)  
SELECT T.intIDProduct, T.GroupingValue  
FROM ( SELECT Min(T1.intIDProduct) as intIDProduct, cast(T1.GroupingValue as nvarchar(255)) as GroupingValue 
 FROM (  
  SELECT MainProduct.intIDProduct, TChanged.GroupingValue  
  FROM Product as MainProduct 
    INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject 
    INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase 
    LEFT JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase and MainPLA.intIDLanguage = {CURRENTLANGUAGEID} 
    LEFT JOIN ProductBaseLangAttrs as MainPDLA ON MainPDLA.intIDProductBase = MainProduct.intIDProductBase and MainPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
    INNER JOIN (      --joinuji na subselekt zmenenych groupovanych vyrobku, v ni NEMUZE byt podminka HAVING Count > 1, protoze zmenena by mohla byt jen jedna polozka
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

            // The changed values are matched to main products whose {MainGroupingField} equals
            // them.
            strPrepareGroupedValues += @"   ) as TChanged ON TChanged.GroupingValue = {MainGroupingField}  
";
                    
            // TAll counts all non-deleted members, not only the changed ones. For example, in a
            // group of three where one product changed, TChanged yields the value once and TAll
            // counts 3, so the group stays; a group left with one member drops out.
            if (isIteration)  
            {
                strPrepareGroupedValues += @"   INNER JOIN (     --joinuji na vsechny groupovane vyrobky - zde teprve lze dat podminku HAVING Count > 1
     SELECT {GroupingValueField} as GroupingValue from Product as BandedProduct 
         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject  and BandedISO.bitIsDeleted=0 
         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} 
         LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
     WHERE   
         BandedISO.bitIsDeleted=0  --jen nesmazane polozky
         {ANDWHERE} 
   GROUP BY {GroupingValueField}  
";
                strPrepareGroupedValues += "   HAVING Count(BandedProduct.intIDProduct) > 1  \n";
                strPrepareGroupedValues += "   ) as TAll ON TAll.GroupingValue = {MainGroupingField}  \n";
            }
            // Min picks the lowest id when several main products match. For example, if value X
            // matches main products 17 and 42, the row gets 17.
            strPrepareGroupedValues += @" WHERE MainISO.bitIsDeleted=0  
    {MAINANDWHERE} 
) as T1  
 GROUP BY T1.GroupingValue  --pro pripad, kdy vyhovuje vice hlavnich vyrobku, bere se jen prvni 
) as T ";

            // The fromDate passed here is what the @datChangedOn in the SQL refers to.
            execTemplateQueryForTables(strPrepareGroupedValues, rule, fromDate, phaseName + "-prepare grouped values with main product, where banded is changed", mainProductTables, oppProductTables);


            // rozptylka nemuze dostat hlavni vyrobek - navic musi doplnit 
            if (!rule.CreateMainProductEnabled)
            {
                // Step 2 runs only for rules without CreateMainProductEnabled. It adds values
                // whose non-deleted main product changed since fromDate, and the LEFT JOIN to
                // TExisting skips any value that step 1 already inserted.
                strPrepareGroupedValues = @" --do docasne tabulky doplnim skupiny, u nichz doslo ke zmene jen v hlavnim vyrobku  
INSERT INTO #tmpProductGrouping (intIDMainProduct, strGroupingValue)  
SELECT T.intIDProduct, cast(T.GroupingValue as nvarchar(255))  
 FROM ( --subselect skupin se zmenenym hlavnim vyrobkem 
SELECT MainProduct.intIDProduct, TChanged.GroupingValue 
FROM Product as MainProduct 
 INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject 
 INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase 
  LEFT JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase and MainPLA.intIDLanguage = {CURRENTLANGUAGEID} 
  LEFT JOIN ProductBaseLangAttrs as MainPDLA ON MainPDLA.intIDProductBase = MainProduct.intIDProductBase and MainPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
   INNER JOIN (      --joinuji na subselekt vsech zgrupovanych vyrobku    
     SELECT {GroupingValueField} as GroupingValue from Product as BandedProduct 
         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} 
         LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
     WHERE IsNull(BandedISO.datChangedOn, BandedISO.datCreatedOn) >= @datChangedOn  -- jen zmenene nebo vytvorene nebo smazane od zadaneho data: " + fromDate.ToString("s") + @"  
        AND BandedISO.bitIsDeleted=0  
     {ANDWHERE} 
   GROUP BY {GroupingValueField}  
";
                if (isIteration) strPrepareGroupedValues += "  HAVING count(BandedProduct.intIDProduct)>1   \n";
                strPrepareGroupedValues += "   ) as TChanged ON TChanged.GroupingValue = {MainGroupingField}  \n";
                strPrepareGroupedValues += @" WHERE MainISO.bitIsDeleted=0 and IsNull(MainISO.datChangedOn, MainISO.datCreatedOn) >= @datChangedOn  --jen zmenene hlavni vyrobky 
    {MAINANDWHERE} 
 ) as T LEFT JOIN #tmpProductGrouping as TExisting ON TExisting.strGroupingValue = T.GroupingValue 
 WHERE TExisting.intIDMainProduct is null --jeste se v docasne tabulce nenachazeji  
";
                execTemplateQueryForTables(strPrepareGroupedValues, rule, fromDate, phaseName + "-prepare grouped values with changed main product", mainProductTables, oppProductTables);
            }

            // Logs the temp table after the changed groups are collected, before unchanged ones
            // are added.
            writeTableToLog("#tmpProductGrouping", 100, string.Empty);

            // Step 3 copies groups from the working table whose value still has non-deleted
            // members. Without these rows the soft-delete step at the end would mark unchanged
            // groups as removed.
            strPrepareGroupedValues = "INSERT INTO #tmpProductGrouping (intIDMainProduct, strGroupingValue)  \n" + " SELECT  G.intIDMainProduct, G.strGroupingValue  \n FROM  " + TempProductGroupingTable + " as G \n";
                   strPrepareGroupedValues += "   INNER JOIN (     --join na vsechny groupovane vyrobky s podminkou HAVING Count > 1, tj. skutecne existujici skupiny   \n     SELECT {GroupingValueField} as GroupingValue from Product as BandedProduct \n         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject  and BandedISO.bitIsDeleted=0 \n         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase \n         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} \n         LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} \n     WHERE   \n         BandedISO.bitIsDeleted=0  --jen nesmazane polozky\n         {ANDWHERE} \n   GROUP BY {GroupingValueField}  \n"; 
            if (isIteration) strPrepareGroupedValues += "   HAVING Count(BandedProduct.intIDProduct) > 1  \n"; 
            // The cast makes the computed value comparable with the nvarchar(255) column. The T2
            // and T3 joins skip rows whose value or main product is already in the temp table,
            // which keeps the intIDMainProduct primary key unbroken.
            strPrepareGroupedValues += @"   ) as T ON Cast(T.GroupingValue as nvarchar(255)) = G.strGroupingValue  
   LEFT JOIN #tmpProductGrouping as T2 ON T2.strGroupingValue = G.strGroupingValue  
   LEFT JOIN #tmpProductGrouping as T3 ON T3.intIDMainProduct = G.intIDMainProduct  
WHERE T2.strGroupingValue is null and T3.intIDMainProduct is null ";

            // The table is logged again only if step 3 actually added rows.
            int addRowCount = execTemplateQueryForTables(strPrepareGroupedValues, rule, fromDate, phaseName + "-adding missing existing values to temp table", mainProductTables, oppProductTables);
            if (addRowCount > 0) writeTableToLog("#tmpProductGrouping", 100, string.Empty);



            // Copies groups that already exist in ProductGrouping for the rule but not yet in the
            // working table. The stored value goes to strPrevGroupingValue and the old
            // intIDProductGrouping and datCreatedOn are kept. IDENTITY_INSERT must be on to write
            // an explicit identity value, and SQL Server allows it on for only one table per
            // session, so it is switched off in the same batch.
            string strInsertAllToMemberTable = @"--pridam neprimo zmenene skupiny, (v jejich polozkach nedoslo ke zmene) a ktere jeste nejsou v tabulce " + TempProductGroupingTable +
                @" 
SET IDENTITY_INSERT " + TempProductGroupingTable + @" ON; 
INSERT INTO " + TempProductGroupingTable + @" (intIDRule, intIDProductGrouping, intIDMainProduct, strGroupingValue, strPrevGroupingValue, datCreatedOn)
SELECT ProductGrouping.intIDRule, ProductGrouping.intIDProductGrouping, TNew.intIDMainProduct, TNew.strGroupingValue, ProductGrouping.strGroupingValue, ProductGrouping.datCreatedOn  
 FROM #tmpProductGrouping as TNew 
    LEFT JOIN " + TempProductGroupingTable + @" as TExisting ON TNew.strGroupingValue = TExisting.strGroupingValue  and TExisting.intIDRule=@IDGroupingRule   
    INNER JOIN ProductGrouping ON TNew.strGroupingValue = ProductGrouping.strGroupingValue and ProductGrouping.intIDRule=@IDGroupingRule   
WHERE  TExisting.strGroupingValue is null  
; SET IDENTITY_INSERT " + TempProductGroupingTable + @" OFF; 
";

            // rule.IDGroupingRule binds @IDGroupingRule in the SQL.
            addRowCount = execQuery(strInsertAllToMemberTable, rule.IDGroupingRule, phaseName + "-adding indirectly modified groups");
            if (addRowCount > 0) writeTableToLog(TempProductGroupingTable, 100, string.Empty);

            // Must follow the copy step. Values with an existing ProductGrouping are in the
            // working table by then, so only new values reach this insert; they get a fresh
            // identity and a null previous value.
            string strInsertNew = @"--pridam nove skupiny, ktere jeste nejsou v tabulce " + TempProductGroupingTable +
                @"
INSERT INTO " + TempProductGroupingTable + @" (intIDRule, intIDMainProduct, strGroupingValue, strPrevGroupingValue)
SELECT @IDGroupingRule, TNew.intIDMainProduct, TNew.strGroupingValue, null  
 FROM #tmpProductGrouping as TNew 
    LEFT JOIN " + TempProductGroupingTable + @" as TExisting ON TNew.strGroupingValue = TExisting.strGroupingValue and TExisting.intIDRule=@IDGroupingRule   
WHERE  TExisting.strGroupingValue is null ";

            addRowCount = execQuery(strInsertNew, rule.IDGroupingRule, phaseName + "-adding new groups");
            if (addRowCount > 0) writeTableToLog(TempProductGroupingTable, 100, string.Empty);
         
            // Reassigns the main product where the new one differs and stamps datChangedOn with
            // the server time. Rows that were just inserted already match, so they are left alone.
            string strUpdateDifferent = @"--opravuji zmenene skupiny v " + TempProductGroupingTable +
                @"  
UPDATE " + TempProductGroupingTable + @" SET intIDMainProduct = TNew.intIDMainProduct, datChangedOn=GetDate()  
from " + TempProductGroupingTable + @"   
 INNER JOIN #tmpProductGrouping as TNew  ON TNew.strGroupingValue = " + TempProductGroupingTable + @".strGroupingValue    
WHERE  " + TempProductGroupingTable + @".intIDMainProduct <> TNew.intIDMainProduct  
    AND " + TempProductGroupingTable + @".intIDRule=@IDGroupingRule 
";
            // The returned count is not used further here.
            int successCount = execQuery(strUpdateDifferent, rule.IDGroupingRule, phaseName + "-updating changed groups");

            // Soft delete: every row of the rule whose value is absent from the temp table gets
            // bitIsDeleted 1, and the rows are not removed.
            string strMarkRemovedGroups = @"--oznacim v " + TempProductGroupingTable +
                @" jako smazane skupiny, ktere jiz nejsou v nove docasne tabulce #tmpProductGrouping 
Update " + TempProductGroupingTable + @" Set bitIsDeleted = 1 
 FROM " + TempProductGroupingTable + @" 
    LEFT JOIN  #tmpProductGrouping as TNew ON TNew.strGroupingValue = " + TempProductGroupingTable + @".strGroupingValue    
WHERE  TNew.strGroupingValue is null 
    AND " + TempProductGroupingTable + @".intIDRule = @IDGroupingRule  
";
            execQuery(strMarkRemovedGroups, rule.IDGroupingRule, phaseName + "-marking deleted groups");

            // Dropping here lets the other update methods create #tmpProductGrouping again in the
            // same session.
            execQuery("Drop table #tmpProductGrouping", null, phaseName + "-dropping temp table");
        }

        /// <summary>
        /// Full rebuild for groups without a main product. The groups are all values shared by more
        /// than one non-deleted product, and rows whose value is not among them are flagged as
        /// deleted.
        /// </summary>
        private void updateTempGroupingTable_All_NoMainProduct(GroupingRule rule, int rulesCount)
        {
            string phaseName = "updateTempGroupingTable_All_NoMainProduct";
            _lastPhase = phaseName;

            ProductTables oppProductTables = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
            ProductTables mainProductTables = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainPDLA", "MainISO");
            bool isIteration = rulesCount == 1 && _options.CreateMainEnabled && rule.CreateMainProductEnabled;
            // This SQL has no @datChangedOn filter; MinValue is only handed on to
            // execTemplateQueryForTables.
            DateTime fromDate = DateTime.MinValue;

            // Drops any leftover #tmpProductGrouping first. The primary key on the value alone
            // means each grouping value appears once.
            string strPrepareGroupedValues = "if OBJECT_ID('tempdb..#tmpProductGrouping') is not null drop table #tmpProductGrouping; CREATE TABLE #tmpProductGrouping ( strGroupingValue nvarchar(255) not null primary key) \n";

            execQuery(strPrepareGroupedValues, null, phaseName + "-creating tmp table");

            // HAVING Count(*) > 1 applies here whatever isIteration is, so single-member values
            // never become groups in this path.
            strPrepareGroupedValues = @"INSERT INTO #tmpProductGrouping  
 SELECT cast(TAll.GroupingValue as nvarchar(255) ) 
 FROM  
 (  
     SELECT {GroupingValueField} as GroupingValue  
         From Product as BandedProduct 
             INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
             INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
             LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} 
             LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} 
         WHERE BandedISO.bitIsDeleted=0  
         {ANDWHERE} 
   GROUP BY {GroupingValueField}  
   HAVING Count(*) > 1  
 ) as TAll 
";

            // Both alias sets are passed even though this SQL uses only Banded aliases.
            execTemplateQueryForTables(strPrepareGroupedValues, rule, fromDate, phaseName + "-prepare grouped values without main product", mainProductTables, oppProductTables);

            //vkladam do tab kde nemaji id produktu
            strPrepareGroupedValues = @"INSERT INTO " + TempProductGroupingTable +
                @" (intIDRule, intIDMainProduct, strGroupingValue, strPrevGroupingValue) 
 SELECT @IDGroupingRule, null, T.strGroupingValue, null  
 FROM  #tmpProductGrouping as T 
   LEFT JOIN " + TempProductGroupingTable + @" as Existing ON Existing.strPrevGroupingValue = T.strGroupingValue and Existing.intIDMainProduct is null  and Existing.intIDRule = @IDGroupingRule 
 WHERE Existing.intIDProductGrouping is null  
";

            // The insert skips a value only when a row of the rule with no main product already
            // carries it in strPrevGroupingValue. New rows get a null main product and a null
            // previous value.
            execQuery(strPrepareGroupedValues, rule.IDGroupingRule, phaseName + "-insert non existing without main product");

            // Flags rows of the rule whose strGroupingValue is not in the temp table.
            string strUpdateDifferent = @"UPDATE " + TempProductGroupingTable + @" Set bitIsDeleted=1  
FROM " + TempProductGroupingTable + @"  
   LEFT JOIN #tmpProductGrouping as TNew  ON TNew.strGroupingValue = " + TempProductGroupingTable + @".strGroupingValue  
WHERE  " + TempProductGroupingTable + @".intIDRule = @IDGroupingRule and TNew.strGroupingValue is null  
";

            execQuery(strUpdateDifferent, rule.IDGroupingRule, phaseName + "-marking deleted");

            execQuery("Drop table #tmpProductGrouping", null, phaseName + "-dropping temp table");
        }

        /// <summary>
        /// Full rebuild for groups with a main product. It computes one main product per current
        /// value, then updates, inserts and flags rows in the working table to match.
        /// </summary>
        private void updateTempGroupingTable_All_MainProduct(GroupingRule rule, int rulesCount)
        {
            string phaseName = "updateTempGroupingTable_All_MainProduct";
            _lastPhase = phaseName;

            ProductTables oppProductTables = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
            ProductTables mainProductTables = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainPDLA", "MainISO");
            bool isIteration = rulesCount == 1 && _options.CreateMainEnabled && rule.CreateMainProductEnabled;
            DateTime fromDate = DateTime.MinValue;

            // The primary key is on the value, which fits the GROUP BY below that yields one row
            // per value; intIDMainProduct may repeat.
            string strPrepareGroupedValues = "CREATE TABLE #tmpProductGrouping ( intIDMainProduct int not null, strGroupingValue nvarchar(255) not null primary key) \n";

            execQuery(strPrepareGroupedValues, null, phaseName + "-creating temp table ");

            // Min chooses the lowest matching main product id per value. For example, ids 8 and 5
            // for value Y give 5.
            strPrepareGroupedValues = @" INSERT INTO #tmpProductGrouping 
   SELECT Min(MainProduct.intIDProduct) as IDMainProduct, cast(T1.GroupingValue as nvarchar(255)) as GroupingValue 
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
            // The member count filter is added only when isIteration is true, as in the
            // incremental path.
            if (isIteration) strPrepareGroupedValues += "   HAVING Count(BandedProduct.intIDProduct)>1  \n";
            strPrepareGroupedValues += @"    ) as T1 ON T1.GroupingValue = {MainGroupingField}  
WHERE MainISO.bitIsDeleted=0 
    {MAINANDWHERE} 
GROUP BY GroupingValue --pro pripad, kdy by podminkam vyhovoval vice nez 1 hlavni vyrobek. Pak vezmu jen ten prvni 
";

            // MinValue is passed as fromDate, and this SQL has no date filter.
            execTemplateQueryForTables(strPrepareGroupedValues, rule, fromDate, phaseName + "-prepare grouped values with main product", mainProductTables, oppProductTables);

            //vkladam do tab kde maji id produktu (pouze hlavnu)
            strPrepareGroupedValues = @" Update " + TempProductGroupingTable + @" Set intIDMainProduct = T.intIDMainProduct  
 FROM " + TempProductGroupingTable + @"  
  INNER JOIN  #tmpProductGrouping as T 
     ON T.strGroupingValue = " + TempProductGroupingTable + @".strGroupingValue 
WHERE T.intIDMainProduct <> " + TempProductGroupingTable + @".intIDMainProduct  
     AND " + TempProductGroupingTable + @".intIDRule=@IDGroupingRule ";

            // Updates existing rows whose main product differs from the newly computed one;
            // matching is by value within the rule.
            execQuery(strPrepareGroupedValues, rule.IDGroupingRule, phaseName + "-updating GroupingValue of existing");

            // Inserts a value when no row of the rule has it with a non-null main product, since
            // the null test on intIDMainProduct also catches a missing match.
            strPrepareGroupedValues = @" INSERT INTO " + TempProductGroupingTable + @"  (intIDRule, intIDMainProduct, strGroupingValue, strPrevGroupingValue) 
 SELECT @IDGroupingRule, T.intIDMainProduct,  T.strGroupingValue, NULL  
 FROM   #tmpProductGrouping as T 
     LEFT JOIN " + TempProductGroupingTable + @" as Existing ON T.strGroupingValue = Existing.strGroupingValue and Existing.intIDRule=@IDGroupingRule 
WHERE Existing.intIDMainProduct is null ";

            execQuery(strPrepareGroupedValues, rule.IDGroupingRule, phaseName + "-insert non existing with main product");

            // Rows of the rule whose value no longer appears are flagged with bitIsDeleted 1.
            string strUpdateDifferent = @" Update " + TempProductGroupingTable + @" Set bitIsDeleted=1 
 FROM " + TempProductGroupingTable + @"  
 LEFT JOIN #tmpProductGrouping as TNew 
     ON TNew.strGroupingValue = " + TempProductGroupingTable + @".strGroupingValue  
WHERE TNew.strGroupingValue is null and " + TempProductGroupingTable + @".intIDRule=@IDGroupingRule ";

            execQuery(strUpdateDifferent, rule.IDGroupingRule, phaseName + "-insert non existing with main product");

            // Drops the temp table so a later method can create it again.
            execQuery("Drop table #tmpProductGrouping", null, phaseName + "-dropping temp table");
        }

        /// <summary>
        /// Prefills the member table for the groups now in the working table, then calls
        /// updateTempGroupingMemberTable for both modes. At the end it logs how many member rows
        /// are valid or flagged.
        /// </summary>
        private void fillTempGroupingMemberTable(GroupingRule rule, bool changes, DateTime fromDate, int rulesCount, AutoGroupingResult result)
        {
            string phaseName = "fillTempGroupingMemberTable";
            _lastPhase = phaseName;
            // Starts empty because each branch assigns its own query.
            string myQuery = string.Empty;

            //Produkty v groupach
            ProductTables oppProductTables = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
            // Only the changes branch passes these sets on, to execTemplateQueryForTables.
            ProductTables mainProductTables = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainPDLA", "MainISO");

            // Full mode copies every stored member of the rule's groups; changes mode goes through
            // the template path.
            if (!changes)
            {

                // Copies existing members of every group of the rule in the working table;
                // ProductGroupingMember.intIDRow lands in intIDCoupledRow.
                myQuery = @"INSERT INTO " + TempProductGroupingMemberTable + @" (intIDProductGrouping, intIDProduct, intIDCoupledRow, datCreatedOn)  
SELECT ProductGroupingMember.intIDProductGrouping, ProductGroupingMember.intIDProduct, ProductGroupingMember.intIDRow, ProductGroupingMember.datCreatedOn 
from ProductGroupingMember 
   INNER JOIN " + TempProductGroupingTable + @" as GroupingTable ON GroupingTable.intIDProductGrouping = ProductGroupingMember.intIDProductGrouping AND GroupingTable.intIDRule=@IDGroupingRule    
";

                if (_debugEnabled)
                {
                    // The leading "--" turns the first line, the INSERT INTO clause, into an SQL
                    // comment, so the debug log runs only the SELECT as a preview. The rule id is
                    // passed by hand because this call takes raw SqlParameters.
                    writeSelectToLog(
                        "prefilling tempProductGroupingMemberTable", 
                        "--" + myQuery, 
                        50,
                        new SqlParameter[] { new SqlParameter("@IDGroupingRule", rule.IDGroupingRule) }
                    );
                }
                // Runs the real insert after the preview, so the preview shows rows before they
                // are copied.
                execQuery(myQuery, rule.IDGroupingRule, phaseName + "_ALL-insert all existing");
                if (_debugEnabled) writeTableToLog(TempProductGroupingMemberTable, 50, string.Empty);

                // Called only after the member table holds the existing rows.
                updateTempGroupingMemberTable(rule, rulesCount);
            }
            else
            {
                //Vybrane produkty, ktere jiz nemusi patrit do Product Groupy
                myQuery = @"INSERT INTO " + TempProductGroupingMemberTable + @" (intIDProductGrouping, intIDProduct, intIDCoupledRow, datCreatedOn) 
SELECT DISTINCT ProductGroupingMember.intIDProductGrouping, ProductGroupingMember.intIDProduct, ProductGroupingMember.intIDRow, ProductGroupingMember.datCreatedOn  
from " + TempProductGroupingTable + @" as SelectedGrouping  
 LEFT JOIN ( Product as MainProduct  
  INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject and MainISO.bitIsDeleted=0 
  INNER JOIN ProductBase as MainPB ON MainProduct.intIDProductBase = MainPB.intIDProductBase ) 
     ON SelectedGrouping.intIDMainProduct = MainProduct.intIDProduct  
  INNER JOIN ProductGroupingMember ON ProductGroupingMember.intIDProductGrouping = SelectedGrouping.intIDProductGrouping 
  INNER JOIN Product as BandedProduct ON ProductGroupingMember.intIDProduct = BandedProduct.intIDProduct 
  INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
WHERE SelectedGrouping.intIDRule = @IDGroupingRule  
";

                // The parenthesized join treats main product, non-deleted ISObject and ProductBase
                // as one unit under the LEFT JOIN, so a member row is kept even when its group's
                // main product is missing or deleted. DISTINCT removes duplicates that these joins
                // may produce.
                execTemplateQueryForTables(myQuery, rule, fromDate, phaseName + "_CHANGES-insert existing", mainProductTables, oppProductTables);

                // Same follow-up as in full mode, after the changes-mode prefill.
                updateTempGroupingMemberTable(rule, rulesCount);
            }

            // The counts read bitIsDeleted 0 and 1, so rows with another or a null value are in
            // neither.
            int successCount = execCountQuery("select count(*) from " + TempProductGroupingMemberTable + " where bitIsDeleted=0");
            int deleteCount = execCountQuery("select count(*) from " + TempProductGroupingMemberTable + " where bitIsDeleted=1");
            LogMessage("Filled-in temp grouping members table #ProductGroupingMember: {0} valid rows, {1} marked as removed", new object[] { successCount, deleteCount });
        }
    }
}
