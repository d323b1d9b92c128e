/*
 * Rebuilds auto-grouping state for one rule through temp tables on the session. One routine copies
 * the rule's ProductGrouping rows into TempProductGroupingTable, either all of them or only those
 * touched since a date. It then hands off to a follow-up update. For rules without a main product,
 * another routine recomputes which grouping values should exist and merges them in as kept, new or
 * deleted rows. A separate step applies a rule's settings to the coupled products listed in
 * #AGCoupledProduct: hiding them, setting a flag column and copying language attributes from each
 * main product.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data.SqlClient;
using Quaretix.InShop.Modules.Custom.AutoGrouping;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    internal partial class AutoGrouping
    {
        #region " Automatické pøiøazení pøíbuzných"

        
        /// <summary>
        /// Works on the main-to-coupled pairs of this rule in #AGCoupledProduct, which must already
        /// be filled, and runs up to four statements: hide, flag, update language rows, insert
        /// missing language rows. When _testMode is set, each UPDATE or INSERT is swapped for a
        /// SELECT over the same joins, so no data changes.
        /// </summary>
        private void setAttributesOfCoupledProducts(GroupingRule rule, bool changes, DateTime fromDate, AutoGroupingResult result)
        {
            // setClausePLA first accumulates the SET list for the language update and is later
            // reused as the INSERT column list.
            string sql = string.Empty;
            string setClausePLA = string.Empty;

            int count;

            //skrytí
            if (rule.HideCoupled)
            {
                // The bitAGHidden=0 filter limits the statement to products not yet hidden, so
                // NewHiddenItemsCount covers only newly hidden ones. Test mode selects the same
                // product IDs instead.
                if (!_testMode)
                    sql = @"Update Product Set bitAGHidden=1  
FROM Product     
    INNER JOIN #AGCoupledProduct  
       ON #AGCoupledProduct.intIDCoupledProduct = Product.intIDProduct  
           AND #AGCoupledProduct.IDGroupingRule = @IDGroupingRule 
WHERE Product.bitAGHidden=0";
                else
                    sql = @"select Product.intIDProduct  
FROM Product     
    INNER JOIN #AGCoupledProduct  
       ON #AGCoupledProduct.intIDCoupledProduct = Product.intIDProduct  
           AND #AGCoupledProduct.IDGroupingRule = @IDGroupingRule 
WHERE Product.bitAGHidden=0";


                // rule.IDGroupingRule is passed with the query to supply the @IDGroupingRule value
                // that every statement here filters on.
                count = execQuery(sql, rule.IDGroupingRule, "setAttributesOfCoupledProducts-Set Hidden");
                result.AffectedCounts.NewHiddenItemsCount = count;
                LogMessage("Hidden coupled products: {0}", count);
            }

            // nastavení pøíznakù
            if (!String.IsNullOrEmpty(rule.SetFlagToCoupled))
            {
                ProductTables pt = new ProductTables("Product", "ProductBase", "PBLA", "DefPBLA", "ISObject");

                // The rule names the flag without its prefix, so a SetFlagToCoupled of X targets
                // column bitX. Only rows where it is still 0 are touched, so a repeated run
                // reports only newly marked products.
                string fieldName = "bit" + rule.SetFlagToCoupled;

                if (!_testMode)
                    sql = "Update Product Set " + fieldName + @"=1  
FROM Product     
    INNER JOIN #AGCoupledProduct  
       ON #AGCoupledProduct.intIDCoupledProduct = Product.intIDProduct  
           AND #AGCoupledProduct.IDGroupingRule = @IDGroupingRule 
WHERE Product." + fieldName + "=0";
                else
                    sql = @"select Product.intIDProduct  
FROM Product     
    INNER JOIN #AGCoupledProduct  
       ON #AGCoupledProduct.intIDCoupledProduct = Product.intIDProduct  
           AND #AGCoupledProduct.IDGroupingRule = @IDGroupingRule 
WHERE Product." + fieldName + "=0";
                count = execQuery(sql, rule.IDGroupingRule, "setAttributesOfCoupledProducts-Set Flag");
                result.AffectedCounts.NewMarkedItemsCount = count;
                LogMessage("Marked coupled products: {0}", count);
            }

            //kopírování jazykových atributù
            if (rule.CopyLangAttrsFromMainToCoupled)
            {
                // These record whether the name or friendly name is among the copied attributes.
                // They decide whether strAutoFriendlyName is cleared and whether friendly names
                // must be regenerated afterwards.
                bool friendlyName = false;
                bool name = false;

                foreach (string attrName in rule.LangAttrsToCopy)
                {
                    string fieldName = attrName;

                    // Every attribute except EnhancedDescription, compared case-insensitively,
                    // gets the str column prefix. For example, Name becomes strName, while
                    // EnhancedDescription keeps its bare name.
                    if (fieldName.ToUpper() != "ENHANCEDDESCRIPTION")
                        fieldName = "str" + fieldName;

                    string source = "MainPLA." + fieldName;
                    string set = fieldName + "=" + source;

                    if (!String.IsNullOrEmpty(setClausePLA))
                        setClausePLA += ", \n";
                    // Builds one assignment per attribute. For example, Name and Description give
                    // strName=MainPLA.strName and strDescription=MainPLA.strDescription, joined by
                    // a comma and newline.
                    setClausePLA += "      " + set;

                    // The ToUpper comparison runs on the prefixed name, so "Name" and
                    // "FriendlyName" in LangAttrsToCopy match as "STRNAME" and "STRFRIENDLYNAME"
                    // in any casing.
                    if (!name && fieldName.ToUpper() == "STRNAME")
                        name = true;
                    if (!friendlyName && fieldName.ToUpper() == "STRFRIENDLYNAME")
                        friendlyName = true;

                }
                // When the name is copied, the same UPDATE also resets the coupled product's
                // strAutoFriendlyName to NULL.
                if (name)
                {
                    string fieldName = "AutoFriendlyName"; //generuje se na základì nastavení RULu
                    fieldName = "str" + fieldName;

                    string set = fieldName + "= NULL";

                    if (!String.IsNullOrEmpty(setClausePLA))
                        setClausePLA += ", \n";
                    setClausePLA += "     " + set;
                }

                // An empty LangAttrsToCopy leaves the clause empty, so neither the update nor the
                // insert runs and the friendly-name flag stays untouched.
                if (!String.IsNullOrEmpty(setClausePLA))
                {
                    // Updates only language rows the coupled product already has, pairing each
                    // with the main product's row of the same intIDLanguage. Languages that only
                    // the coupled product has are left unchanged.
                    if (!_testMode)
                        sql = @"Update ProductBaseLangAttrs  
  SET  
" + setClausePLA + @"  
 FROM #AGCoupledProduct 
    INNER JOIN Product as BandedProduct ON BandedProduct.intIDProduct = #AGCoupledProduct.intIDCoupledProduct  
    INNER JOIN ProductBaseLangAttrs ON BandedProduct.intIDProductBase = ProductBaseLangAttrs.intIDProductBase   
    INNER JOIN Product as MainProduct ON MainProduct.intIDProduct = #AGCoupledProduct.intIDProduct  
    INNER JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase and MainPLA.intIDLanguage = ProductBaseLangAttrs.intIDLanguage 
where #AGCoupledProduct.IDGroupingRule=@IDGroupingRule ";
                    else
                        sql = @"select ProductBaseLangAttrs.intIDProductBase, ProductBaseLangAttrs.intIDLanguage  
 FROM #AGCoupledProduct 
    INNER JOIN Product as BandedProduct ON BandedProduct.intIDProduct = #AGCoupledProduct.intIDCoupledProduct  
    INNER JOIN ProductBaseLangAttrs ON BandedProduct.intIDProductBase = ProductBaseLangAttrs.intIDProductBase   
    INNER JOIN Product as MainProduct ON MainProduct.intIDProduct = #AGCoupledProduct.intIDProduct  
    INNER JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase and MainPLA.intIDLanguage = ProductBaseLangAttrs.intIDLanguage 
where #AGCoupledProduct.IDGroupingRule=@IDGroupingRule ";

                    // count now holds the language update result and is checked again below,
                    // together with the insert result, before asking for friendly-name
                    // regeneration.
                    count = execQuery(sql, rule.IDGroupingRule, "setAttributesOfCoupledProducts-Update lang attrs");
                    LogMessage("Updated lang attrs, affected {0} rows", count);

                    // pridani novych radku s jazykovymi atributy
                    setClausePLA = string.Empty;
                    // assignFields lists the MainPLA source columns in the same order as the
                    // rebuilt column list. strAutoFriendlyName is not part of this insert, so new
                    // rows get no value for it here.
                    string assignFields = string.Empty;
                    string getFields = string.Empty;
                    foreach (string attrName in rule.LangAttrsToCopy)
                    {
                        string fieldName = attrName;

                        if (fieldName.ToUpper() != "ENHANCEDDESCRIPTION")
                            fieldName = "str" + fieldName;

                        String targetField = fieldName;

                        if (!String.IsNullOrEmpty(setClausePLA))
                        {
                            setClausePLA += ", ";
                            assignFields += ", ";
                        }
                        setClausePLA += targetField;
                        assignFields += "MainPLA." + fieldName;
                    }
                    // Inserts a row for each language the main product has but the coupled product
                    // lacks, found where the LEFT JOIN on BandedPLA matches nothing. The join to
                    // the coupled base's lowest-intIDLanguage row keeps each missing language to
                    // one match per pair. It also means a coupled product with no language row at
                    // all gets nothing inserted.
                    if (!_testMode)
                        sql = @"INSERT INTO ProductBaseLangAttrs  
  (intIDProductBase, intIDLanguage, " + setClausePLA + @")  
Select BandedProduct.intIDProductBase, MainPLA.intIDLanguage, " + assignFields + @"   
 FROM #AGCoupledProduct 
    INNER JOIN Product as BandedProduct ON #AGCoupledProduct.intIDCoupledProduct = BandedProduct.intIDProduct  
    INNER JOIN ProductBaseLangAttrs ON BandedProduct.intIDProductBase = ProductBaseLangAttrs.intIDProductBase and ProductBaseLangAttrs.intIDLanguage = (select min(P2.intIDLanguage) from ProductBaseLangAttrs as P2 where P2.intIDProductBase = BandedProduct.intIDProductBase)  
    INNER JOIN Product as MainProduct ON MainProduct.intIDProduct = #AGCoupledProduct.intIDProduct  
    INNER JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase  --and  MainPLA.intIDLanguage = {CURRENTLANGUAGEID} 
    LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase  and  BandedPLA.intIDLanguage = MainPLA.intIDLanguage 
WHERE #AGCoupledProduct.IDGroupingRule=@IDGroupingRule and BandedPLA.intIDProductBase is null";
                    else
                        sql = @"Select BandedProduct.intIDProductBase, MainPLA.intIDLanguage, " + assignFields + @"   
 FROM #AGCoupledProduct 
    INNER JOIN Product as BandedProduct ON #AGCoupledProduct.intIDCoupledProduct = BandedProduct.intIDProduct  
    INNER JOIN ProductBaseLangAttrs ON BandedProduct.intIDProductBase = ProductBaseLangAttrs.intIDProductBase and ProductBaseLangAttrs.intIDLanguage = (select min(P2.intIDLanguage) from ProductBaseLangAttrs as P2 where P2.intIDProductBase = BandedProduct.intIDProductBase)  
    INNER JOIN Product as MainProduct ON MainProduct.intIDProduct = #AGCoupledProduct.intIDProduct  
    INNER JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase  --and  MainPLA.intIDLanguage = {CURRENTLANGUAGEID} 
    LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase  and  BandedPLA.intIDLanguage = MainPLA.intIDLanguage 
WHERE #AGCoupledProduct.IDGroupingRule=@IDGroupingRule and BandedPLA.intIDProductBase is null";


                    int added = execQuery(sql, rule.IDGroupingRule, "setAttributesOfCoupledProducts-insert new lang attrs");
                    LogMessage("Added missing lang attrs, added rows {0}", added);


                    // v pripade prejmenovani, se presunula - nove v banded vznikly polozky, napr. str_cz atd., ale friendlyurl se vytvory jen v pripade zmeny v main
                    if ((count > 0 || added > 0) && (name || friendlyName))
                    {
                        // This only sets _friendlyGenerateNeeded; nothing in this method
                        // regenerates friendly names itself.
                        _friendlyGenerateNeeded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Seeds TempProductGroupingTable with this rule's existing ProductGrouping rows, then
        /// calls the update routine chosen by changes (full or incremental) and by
        /// rule.MainSetting.IsMainProduct. Copied rows keep their intIDProductGrouping through
        /// IDENTITY_INSERT. They start with strPrevGroupingValue equal to the current value, so
        /// later steps can compare it against a recomputed one.
        /// </summary>
        private void fillTempMainGroupingTable(GroupingRule rule, bool changes, DateTime fromDate, Int32 rulesCount, AutoGroupingResult result)
        {
            LogMessage("Starting fillTempMainGroupingTable");

            
            // pripravne vypocty pro klauzule WHERE
            var phase = "fillTempMainGroupingTable";
            // _lastPhase records the step now running, alongside the phase label passed with each
            // query.
            _lastPhase = phase;

            string whereClause = string.Empty;
            // These alias sets name the coupled (banded) and main product tables as the SQL refers
            // to them. Both are handed to execTemplateQueryForTables with each template query.
            var bannedProductAlias = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
            var mainProductAlias = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainPDLA", "MainISO");

            bool insertMainRow = (rulesCount == 1 && _options.CreateMainEnabled && rule.CreateMainProductEnabled);
            
                        
            // Full regroup: every ProductGrouping row of the rule is copied. The LEFT JOIN to the
            // non-deleted main product filters nothing, because the WHERE clause never refers to
            // it.
            if (!changes) 
            {
                // celé pøeskupení - 
                // do docasne tabulky vsechny zaznamy aktualni skupiny
                whereClause = "SET IDENTITY_INSERT " + TempProductGroupingTable + @" ON;  
INSERT INTO " + TempProductGroupingTable + @" (intIDProductGrouping, intIDRule, intIDMainProduct, strGroupingValue, strPrevGroupingValue, datCreatedOn)  
SELECT ProductGrouping.intIDProductGrouping, @IDGroupingRule, ProductGrouping.intIDMainProduct, ProductGrouping.strGroupingValue, ProductGrouping.strGroupingValue, ProductGrouping.datCreatedOn 
from ProductGrouping 
  LEFT JOIN (Product as MainProduct  
     INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject AND MainISO.bitIsDeleted=0   
     INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase  
 )  ON MainProduct.intIDProduct = ProductGrouping.intIDMainProduct  
 WHERE ProductGrouping.intIDRule = @IDGroupingRule 
; 
SET IDENTITY_INSERT " + TempProductGroupingTable + " OFF;  \n";
                execTemplateQueryForTables(whereClause, rule, fromDate, phase + "_ALL-insert all existing", mainProductAlias, bannedProductAlias);

                // The follow-up routine depends on whether the rule designates a main product;
                // both full-regroup variants receive rulesCount.
                if (rule.MainSetting.IsMainProduct)
                {
                    updateTempGroupingTable_All_MainProduct(rule, rulesCount);
                }
                else
                {
                    updateTempGroupingTable_All_NoMainProduct(rule, rulesCount);
                }

            }
            else
            {
                // zmenene skupiny  
                whereClause = "SET IDENTITY_INSERT " + TempProductGroupingTable + @" ON;  
INSERT INTO " + TempProductGroupingTable + @" (intIDProductGrouping, intIDRule, intIDMainProduct, strGroupingValue, strPrevGroupingValue, datCreatedOn) 
SELECT DISTINCT ProductGrouping.intIDProductGrouping, ProductGrouping.intIDRule, ProductGrouping.intIDMainProduct, ProductGrouping.strGroupingValue, ProductGrouping.strGroupingValue, ProductGrouping.datCreatedOn  
from ProductGrouping  
 LEFT JOIN ( Product as MainProduct  
  INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject AND MainISO.bitIsDeleted=0  
  INNER JOIN ProductBase as MainPB ON MainProduct.intIDProductBase = MainPB.intIDProductBase ) 
     ON ProductGrouping.intIDMainProduct = MainProduct.intIDProduct  
  INNER JOIN ProductGroupingMember ON ProductGroupingMember.intIDProductGrouping = ProductGrouping.intIDProductGrouping 
  INNER JOIN Product as BandedProduct ON ProductGroupingMember.intIDProduct = BandedProduct.intIDProduct 
  INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
 WHERE   /* BandedISO.bitIsDeleted=0 kdyby byl smazany po zadanem datu, tak je to taky zmena seskupeni */  " +  @"
   ( IsNull(BandedISO.datChangedOn, BandedISO.datCreatedOn) >= @datChangedOn  or ( MainProduct.intIDProduct is not null and IsNull(MainISO.datChangedOn, MainISO.datCreatedOn) >= @datChangedOn and IsNull(MainPB.Type,0) <> 4) ) 
   AND ProductGrouping.intIDRule = @IDGroupingRule   
; 
SET IDENTITY_INSERT " + TempProductGroupingTable + " OFF;  \n";
                // Incremental mode copies only groupings that have a member whose ISObject was
                // created or changed on or after @datChangedOn, deleted members included. It also
                // copies groupings whose non-deleted main product changed since then, unless that
                // main product's Type is 4. DISTINCT collapses the one row per member that the
                // member join yields. For example, a grouping with three members, one edited after
                // fromDate, is copied once.
                execTemplateQueryForTables(whereClause, rule, fromDate, phase + "_CHANGES-insert existing", mainProductAlias, bannedProductAlias);

                // zda by nemelo byt az potom napojeni na spolecne kody
                writeTableToLog(TempProductGroupingTable, 100, String.Empty);

                if (rule.MainSetting.IsMainProduct)
                {
                    // The incremental variants also receive fromDate so they can find products
                    // changed since that date.
                    updateTempGroupingTable_Changes_MainProduct(rule, rulesCount, fromDate);
                }
                else
                {
                    updateTempGroupingTable_Changes_NoMainProduct(rule, rulesCount, fromDate);
                }
                

            }

            // This counts every row in the temp table, not only this rule's rows.
            int count = execCountQuery("select count(*) from " + TempProductGroupingTable);
            LogMessage("Filled-in temp main groupings table #ProductGrouping: {0} rows", count);
        }

        /// <summary>
        /// Pokud pøeskupení neeliminuje hlavní produkt, pak se v selecty, co následuje dole ještì pøidávají skupiny, které zmìnìny byly a pøitom v hlavní tabulce názvù skupin nejsou
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="rulesCount"></param>
        /// <param name="fromDate"></param>
        private void updateTempGroupingTable_Changes_NoMainProduct(GroupingRule rule, Int32 rulesCount, DateTime fromDate)
        {

            string phase = "updateTempGroupingTable_Changes_NoMainProduct";
            _lastPhase = phase;

            var bannedProductAlias = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
            var mainProductAlias = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainPDLA", "MainISO");

            bool insertMainRow = (rulesCount == 1 && _options.CreateMainEnabled && rule.CreateMainProductEnabled);

            // #tmpProductGrouping holds the recomputed set of grouping values for this run, and
            // its primary key rejects duplicate values. It is dropped at the end, so the next call
            // can create it again under the same name.
            string sql = @"CREATE TABLE #tmpProductGrouping ( strGroupingValue nvarchar(255) not null primary key) 
";
            // A null parameter list runs the DDL without binding any parameters.
            execQuery(sql, (List<SqlParameter>)null, phase + "-create temp table");

            // aktaulne pocitam jen s pripadem kdy se busi produkt zmenil, takze ON je jen na strGroupingValue 
            // a ne jeste i na produktu
            sql = @"INSERT INTO #tmpProductGrouping  
 SELECT cast(TAll.GroupingValue as nvarchar(255) ) 
 FROM  
 (   -- vsechny skupiny, kde je pocet prvku vetsi nez 1     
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
 INNER JOIN (  --zmenene skupiny - muze byt zmeneny jen jeden, proto zde nesmi byt podminka HAVING Count>1    
     SELECT {GroupingValueField} as GroupingValue  
         From Product as BandedProduct 
             INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
             INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
             LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID}  
             LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID}  
         WHERE -- BandedISO.bitIsDeleted=0  --i smazany je zmeneny 
             IsNull(BandedISO.datChangedOn, BandedISO.datCreatedOn)> @datChangedOn 
         {ANDWHERE} 
   GROUP BY {GroupingValueField}  
 ) as TChanged 
      ON TChanged.GroupingValue = TAll.GroupingValue 
";
            // A grouping value is kept only if it has more than one non-deleted product and at
            // least one product, deleted or not, changed strictly after @datChangedOn. Example:
            // value A with products P1 and P2, where P1 was edited after the date, qualifies. If
            // P2 had instead been deleted after the date, TAll would count one and A would be left
            // out. Both subqueries group by the value, so the join gives one row per value.
            execTemplateQueryForTables(sql, rule, fromDate, phase + "-prepare grouped values without main product", mainProductAlias, bannedProductAlias);


            //pridam skupiny (v tabulce #ProductGrouping a zaroven jeste na ne neodkazuje automaticke pridane pole intIDMainProduct)
            sql = @"--pridam neprimo zmenene existujici skupiny (v jejich polozkach nedoslo ke zmene) a jeste je nemam v tabulce " + TempProductGroupingTable + @"  
SET IDENTITY_INSERT " + TempProductGroupingTable + @" ON; INSERT INTO " + TempProductGroupingTable + @" (intIDProductGrouping, intIDRule, strGroupingValue, strPrevGroupingValue)
SELECT ProductGrouping.intIDProductGrouping, ProductGrouping.intIDRule, TNew.strGroupingValue, null  
 FROM #tmpProductGrouping as TNew 
    INNER JOIN ProductGrouping ON ProductGrouping.strGroupingValue = TNew.strGroupingValue  and ProductGrouping.intIDRule = @IDGroupingRule 
    LEFT JOIN " + TempProductGroupingTable + @" as TExisting ON TNew.strGroupingValue = TExisting.strGroupingValue  and TExisting.intIDRule = @IDGroupingRule   
WHERE  TExisting.strGroupingValue is null  
;SET IDENTITY_INSERT " + TempProductGroupingTable + " OFF";
            // This must run before the new-groups insert. Values that already have a
            // ProductGrouping row for the rule, but are not yet in the temp table, are added with
            // their existing ID and a null previous value. If the next statement ran first, it
            // would give such groups a fresh identity instead.
            execQuery(sql, rule.IDGroupingRule, phase + "-adding indirectly modified groups");

            sql = @"--pridam nove skupiny, v jejichz polozkach doslo ke zmene a ktere jeste nejsou v tabulce  
INSERT INTO " + TempProductGroupingTable + @" (intIDRule, strGroupingValue, strPrevGroupingValue)
SELECT @IDGroupingRule, TNew.strGroupingValue, null  
 FROM #tmpProductGrouping as TNew 
    LEFT JOIN " + TempProductGroupingTable + @" as TExisting ON TNew.strGroupingValue = TExisting.strGroupingValue  and TExisting.intIDRule = @IDGroupingRule   
WHERE  TExisting.strGroupingValue is null ";
            // Values still absent from the temp table have no ProductGrouping row for the rule.
            // They are inserted without an ID, so the temp table's identity column assigns one.
            execQuery(sql, rule.IDGroupingRule, phase + "-adding new groups");

            //oznacime jako smazane 
            sql = @"--oznacim jako smazane skupiny, ktere jiz nejsou v nove docasne tabulce  
Update " + TempProductGroupingTable + @" Set bitIsDeleted = 1 
 FROM " + TempProductGroupingTable + @" 
    LEFT JOIN  #tmpProductGrouping as TNew ON TNew.strGroupingValue = " + TempProductGroupingTable + @".strGroupingValue  
WHERE  TNew.strGroupingValue is null 
   AND " + TempProductGroupingTable + @".intIDRule=@IDGroupingRule  
";
            // Any temp row of this rule whose value is not in the recomputed set, including rows
            // copied by fillTempMainGroupingTable, is flagged with bitIsDeleted = 1 rather than
            // removed.
            execQuery(sql, rule.IDGroupingRule, phase + "-marking deleted groups");

            // Dropping the table here lets a later call recreate it under the same name.
            execQuery("Drop table #tmpProductGrouping", (List<SqlParameter>)null, phase + "-dropping temp table");
        }
        #endregion
    }
}
