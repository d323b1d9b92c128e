/*
 * Builds property refinements for the items and main products of one grouping rule, and marks the
 * first item of each group. fillProductPropertyRefinement reads the temp tables #AGCoupledProduct
 * (main product to item pairs) and #AGMainProduct, which must already hold the rule's rows. For
 * each property binding it stages the items' name/value pairs in #AGProductPropertyRefinement,
 * resolves property and text value IDs, and can create missing text values. It then collects the
 * main products' values and writes new refinements and values into ProductPropertyRefinement and
 * ProductPropertyTextValueRefinement, removing values the products no longer hold. In test mode
 * only the temp tables are filled. updateProductIsFirstPropertyValueMark reads the staged rows, so
 * it depends on the staging being filled first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    internal partial class AutoGrouping
    {
        /// <summary>
        /// Binds the rule's properties: each coupled item gets the value of every bound property
        /// (#AGProductPropertyRefinement, ProductPropertyRefinement with bitAutoCreated=1), and the
        /// main products get a selectable refinement with all values of their items
        /// (#AGMainProductPropertyRefinement, #AGMainProductPropertyRefinementValues). The binding's
        /// position in the rule is the ordering of the property.
        /// </summary>
        private void fillProductPropertyRefinement(GroupingRule rule, AutoGroupingResult result)
        {
            // Records which phase is running.
            _lastPhase = "fillProductPropertyRefinement";
            // These alias sets must match the table aliases in the FROM clauses below, because the
            // SQL expressions built from them refer to these aliases.
            ProductTables mainTables = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainDefPLA", "MainISO");
            ProductTables bandedTables = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedDefPLA", "BandedISO");
            PropertyTables propertyTables = new PropertyTables("Property", "PropISO", "PropLA", "PropDefLA");

            Language curlg = _core.GetLanguage(rule.LanguageCode);
            // When the default language is not used, the default-language joins compare against
            // -1.
            int deflgid = -1;
            if (rule.UseDefLanguage)
                deflgid = _core.GetDefaultLanguageID();

            // The index i is stored as intOrdering, and the later updates and deletes use it to
            // touch only this binding's rows. Skipped bindings still use up an index, so bindings
            // 0 and 2 being valid gives orderings 0 and 2.
            for (int i = 0; i < rule.PropertyBindings.Count; i++)
            {
                PropertyValueBinding binding = rule.PropertyBindings[i];
                if (binding.PropertyValueField == null) continue;
                List<SqlParameter> pars = new List<SqlParameter>();
                pars.Add(new SqlParameter("IDGroupingRule", rule.IDGroupingRule));
                pars.Add(new SqlParameter("intOrdering", i));

                Type valueType;
                string valueField = binding.PropertyValueField.getSqlValueField(bandedTables, rule.UseDefLanguage, out valueType);
                // Non-string values are cast to text so they fit strPropertyValue and can be
                // compared with the text of property values.
                if (valueType != typeof(string))
                    valueField = "cast(" + valueField + " as nvarchar(1000))";
                // A non-empty code join reads the code table passed as the XML parameter
                // @xmlCodeTable.
                string codeJoin = binding.getJoinToCodeMapping(valueField);
                if (!string.IsNullOrEmpty(codeJoin))
                    pars.Add(new SqlParameter("xmlCodeTable", SqlDbType.Xml) { Value = binding.getCodeTableAsXml() });
                valueField = binding.getSqlPropertyValueByCode(valueField);
                string nameField = binding.PropertyDefinition.getSqlProductPropertyNameField(mainTables, bandedTables, rule.UseDefLanguage);

                // DISTINCT keeps one row per item, name and value. The property ID starts as 0 and
                // is resolved by the next statement. Rows whose name or value is NULL are not
                // staged.
                string cmd = @"INSERT INTO #AGProductPropertyRefinement (IDGroupingRule, intIDProduct, intIDProperty, strPropertyName, strPropertyValue, intOrdering) 
SELECT DISTINCT @IDGroupingRule, BandedProduct.intIDProduct, 0, {PropertyNameField}, {PropertyValueField}, @intOrdering 
FROM #AGCoupledProduct 
  INNER JOIN Product as MainProduct ON MainProduct.intIDProduct = #AGCoupledProduct.intIDProduct 
  INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject 
  INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase 
  LEFT JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase and MainPLA.intIDLanguage = {CURRENTLANGUAGEID} 
  LEFT JOIN ProductBaseLangAttrs as MainDefPLA ON MainDefPLA.intIDProductBase = MainProduct.intIDProductBase and MainDefPLA.intIDLanguage = {DEFAULTLANGUAGEID} 
  INNER JOIN Product as BandedProduct ON BandedProduct.intIDProduct = #AGCoupledProduct.intIDCoupledProduct 
  INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject 
  INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase 
  LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} 
  LEFT JOIN ProductBaseLangAttrs as BandedDefPLA ON BandedDefPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedDefPLA.intIDLanguage = {DEFAULTLANGUAGEID} 
{CodeJoin}
WHERE #AGCoupledProduct.IDGroupingRule = @IDGroupingRule 
  AND {PropertyNameField} IS NOT NULL AND {PropertyValueField} IS NOT NULL ";
                // The placeholders are replaced as text, and the language IDs are written into the
                // SQL as numbers.
                cmd = cmd.Replace("{PropertyNameField}", nameField).Replace("{PropertyValueField}", valueField).Replace("{CodeJoin}", codeJoin);
                cmd = cmd.Replace("{CURRENTLANGUAGEID}", curlg.IDLanguage.ToString()).Replace("{DEFAULTLANGUAGEID}", deflgid.ToString());
                int rows = execQuery(cmd, pars, "fillProductPropertyRefinement-values of items");

                // the property is found by its name as the definition identifies it
                cmd = @"UPDATE PR SET intIDProperty = Property.intIDProperty 
FROM #AGProductPropertyRefinement as PR 
  CROSS JOIN Property 
  INNER JOIN ISObject as PropISO ON PropISO.intIDISObject = Property.intIDISObject and PropISO.bitIsDeleted=0 
  LEFT JOIN PropertyLangAttrs as PropLA ON PropLA.intIDProperty = Property.intIDProperty and PropLA.intIDLanguage = {CURRENTLANGUAGEID} 
  LEFT JOIN PropertyLangAttrs as PropDefLA ON PropDefLA.intIDProperty = Property.intIDProperty and PropDefLA.intIDLanguage = {DEFAULTLANGUAGEID} 
WHERE PR.IDGroupingRule = @IDGroupingRule and PR.intOrdering = @intOrdering and PR.intIDProperty = 0 
  and {PropertyName} = PR.strPropertyName ";
                cmd = cmd.Replace("{PropertyName}", binding.PropertyDefinition.getSqlPropertyNameField(propertyTables));
                cmd = cmd.Replace("{CURRENTLANGUAGEID}", curlg.IDLanguage.ToString()).Replace("{DEFAULTLANGUAGEID}", deflgid.ToString());
                execQuery(cmd, new List<SqlParameter> { new SqlParameter("IDGroupingRule", rule.IDGroupingRule), new SqlParameter("intOrdering", i) }, "fillProductPropertyRefinement-find properties");

                // Rows whose name matched no property are still 0 here; they are deleted, and
                // their count is logged as unknown properties.
                int missing = execQuery("DELETE #AGProductPropertyRefinement WHERE IDGroupingRule = @IDGroupingRule and intOrdering = @intOrdering and intIDProperty = 0",
                    new List<SqlParameter> { new SqlParameter("IDGroupingRule", rule.IDGroupingRule), new SqlParameter("intOrdering", i) }, "fillProductPropertyRefinement-unknown properties");
                LogMessage("Property binding {0}: {1} item values, {2} with unknown property", i, rows, missing);

                // The matching covers every row of the rule that has no text value yet, not only
                // this binding's rows.
                matchPropertyTextValues(rule, curlg);
                // With creation enabled, each distinct unmatched value becomes a new text value
                // with the same text in the rule's language, and matching is repeated so the new
                // IDs reach the staged rows.
                if (binding.PropertyDefinition.CreateMissingEnabled)
                {
                    List<KeyValuePair<int, string>> newValues = new List<KeyValuePair<int, string>>();
                    string query = "SELECT DISTINCT intIDProperty, strPropertyValue FROM #AGProductPropertyRefinement WHERE IDGroupingRule = @IDGroupingRule and intOrdering = @intOrdering and intIDPropertyTextValue IS NULL";
                    if (_logEachQuery) logQuery(query, "fillProductPropertyRefinement-missing values");
                    // The values are read into a list first, so the reader is closed before the
                    // Save calls run.
                    using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader(CommandType.Text, query, new SqlParameter("IDGroupingRule", rule.IDGroupingRule), new SqlParameter("intOrdering", i)))
                    {
                        while (dr.Read())
                            newValues.Add(new KeyValuePair<int, string>(dr.GetInt32(0), dr.GetString(1)));
                    }
                    // In test mode nothing is created, but the count still reports how many values
                    // would be created.
                    if (!_testMode)
                    {
                        foreach (KeyValuePair<int, string> newValue in newValues)
                        {
                            PropertyTextValue textValue = new PropertyTextValue(_core, new Property(_core, newValue.Key));
                            textValue.Value = newValue.Value;
                            textValue.AddNewLangTextValue(curlg).Value = newValue.Value;
                            textValue.Save();
                        }
                        if (newValues.Count > 0)
                            matchPropertyTextValues(rule, curlg);
                    }
                    result.AffectedCounts.NewPropertyTextValues += newValues.Count;
                    DebugMessage("New property values: {0}", newValues.Count);
                }
            }

            // Each main product gets every resolved value of its items, through the pairs in
            // #AGCoupledProduct where intIDProduct is the main product and intIDCoupledProduct is
            // the item.
            if (rule.MainSetting.IsMainProduct)
            {
                string cmd = @"INSERT INTO #AGMainProductPropertyRefinementValues (IDGroupingRule, intIDProduct, intIDProperty, intIDPropertyTextValue) 
SELECT DISTINCT @IDGroupingRule, CP.intIDProduct, PR.intIDProperty, PR.intIDPropertyTextValue 
FROM #AGCoupledProduct as CP 
  INNER JOIN #AGMainProduct as MP ON MP.intIDProduct = CP.intIDProduct and MP.IDGroupingRule = CP.IDGroupingRule 
  INNER JOIN #AGProductPropertyRefinement as PR ON PR.intIDProduct = CP.intIDCoupledProduct and PR.IDGroupingRule = CP.IDGroupingRule 
WHERE CP.IDGroupingRule = @IDGroupingRule and PR.intIDPropertyTextValue IS NOT NULL";
                execQuery(cmd, rule.IDGroupingRule, "fillProductPropertyRefinement-values of main products");

                // One row per main product and property, with the lowest binding index among its
                // items; a property staged at orderings 1 and 3 gets ordering 1.
                cmd = @"INSERT INTO #AGMainProductPropertyRefinement (IDGroupingRule, intIDProduct, intIDProperty, intOrdering) 
SELECT @IDGroupingRule, CP.intIDProduct, PR.intIDProperty, Min(PR.intOrdering) 
FROM #AGCoupledProduct as CP 
  INNER JOIN #AGMainProduct as MP ON MP.intIDProduct = CP.intIDProduct and MP.IDGroupingRule = CP.IDGroupingRule 
  INNER JOIN #AGProductPropertyRefinement as PR ON PR.intIDProduct = CP.intIDCoupledProduct and PR.IDGroupingRule = CP.IDGroupingRule 
WHERE CP.IDGroupingRule = @IDGroupingRule and PR.intIDPropertyTextValue IS NOT NULL 
GROUP BY CP.intIDProduct, PR.intIDProperty";
                execQuery(cmd, rule.IDGroupingRule, "fillProductPropertyRefinement-main products");
            }

            // Test mode stops here, so the shop tables stay unchanged.
            if (_testMode) return;

            // items: one fixed value, main products: a selectable property with the items' values
            string insert = @"INSERT INTO ProductPropertyRefinement (intIDProduct, intIDProperty, intOrdering, bitSelectable, bitMustChoose, bitAutoCreated) 
SELECT TNew.intIDProduct, TNew.intIDProperty, Min(TNew.intOrdering), {Selectable}, 0, 1 
FROM {Table} as TNew 
  LEFT JOIN ProductPropertyRefinement as TOld ON TOld.intIDProduct = TNew.intIDProduct and TOld.intIDProperty = TNew.intIDProperty 
WHERE TNew.IDGroupingRule = @IDGroupingRule and TOld.intIDProductPropertyRefinement IS NULL {Where} 
GROUP BY TNew.intIDProduct, TNew.intIDProperty";
            // Item refinements get bitSelectable 0 and need a resolved value; main product
            // refinements get 1.
            int newCount = execQuery(insert.Replace("{Table}", "#AGProductPropertyRefinement").Replace("{Selectable}", "0").Replace("{Where}", "and TNew.intIDPropertyTextValue IS NOT NULL"),
                rule.IDGroupingRule, "fillProductPropertyRefinement-insert item refinements");
            newCount += execQuery(insert.Replace("{Table}", "#AGMainProductPropertyRefinement").Replace("{Selectable}", "1").Replace("{Where}", string.Empty),
                rule.IDGroupingRule, "fillProductPropertyRefinement-insert main product refinements");
            result.AffectedCounts.NewPropertiesCount += newCount;

            // the values bound now: items' own values and the main products' values
            string boundValues = @"(SELECT intIDProduct, intIDProperty, intIDPropertyTextValue FROM #AGProductPropertyRefinement WHERE IDGroupingRule = @IDGroupingRule and intIDPropertyTextValue IS NOT NULL 
  UNION SELECT intIDProduct, intIDProperty, intIDPropertyTextValue FROM #AGMainProductPropertyRefinementValues WHERE IDGroupingRule = @IDGroupingRule)";
            // Values are added to the matching refinement even when that refinement existed before
            // and was not auto-created.
            string cmdValues = @"INSERT INTO ProductPropertyTextValueRefinement (intIDProductPropertyRefinement, intIDPropertyTextValue) 
SELECT PPR.intIDProductPropertyRefinement, TNew.intIDPropertyTextValue 
FROM " + boundValues + @" as TNew 
  INNER JOIN ProductPropertyRefinement as PPR ON PPR.intIDProduct = TNew.intIDProduct and PPR.intIDProperty = TNew.intIDProperty 
  LEFT JOIN ProductPropertyTextValueRefinement as TOld ON TOld.intIDProductPropertyRefinement = PPR.intIDProductPropertyRefinement and TOld.intIDPropertyTextValue = TNew.intIDPropertyTextValue 
WHERE TOld.intIDProductPropertyRefinement IS NULL";
            int newValuesCount = execQuery(cmdValues, rule.IDGroupingRule, "fillProductPropertyRefinement-insert values");

            // values no longer held by the products are removed from the auto-created refinements
            cmdValues = @"DELETE ProductPropertyTextValueRefinement 
FROM ProductPropertyTextValueRefinement 
  INNER JOIN ProductPropertyRefinement as PPR ON PPR.intIDProductPropertyRefinement = ProductPropertyTextValueRefinement.intIDProductPropertyRefinement and PPR.bitAutoCreated = 1 
  INNER JOIN (SELECT DISTINCT intIDProduct, intIDProperty FROM " + boundValues + @" as T) as Bound ON Bound.intIDProduct = PPR.intIDProduct and Bound.intIDProperty = PPR.intIDProperty 
  LEFT JOIN " + boundValues + @" as TNew ON TNew.intIDProduct = PPR.intIDProduct and TNew.intIDProperty = PPR.intIDProperty and TNew.intIDPropertyTextValue = ProductPropertyTextValueRefinement.intIDPropertyTextValue 
WHERE TNew.intIDProduct IS NULL";
            int removedValuesCount = execQuery(cmdValues, rule.IDGroupingRule, "fillProductPropertyRefinement-remove old values");
            LogMessage("Property refinements added: {0}, values added: {1}, values removed: {2}", newCount, newValuesCount, removedValuesCount);
        }

        /// <summary>
        /// Fills intIDPropertyTextValue of the rule's item values from the existing values of the
        /// property (text in the rule's language, else the value itself).
        /// </summary>
        private void matchPropertyTextValues(GroupingRule rule, Language language)
        {
            // The value's text in the given language wins over its base text. The base text counts
            // only when no language text exists, and deleted values never match.
            string cmd = @"UPDATE PR SET intIDPropertyTextValue = PTV.intIDPropertyTextValue 
FROM #AGProductPropertyRefinement as PR 
  INNER JOIN PropertyTextValue as PTV ON PTV.intIDProperty = PR.intIDProperty 
  INNER JOIN ISObject as PTVISO ON PTVISO.intIDISObject = PTV.intIDISObject and PTVISO.bitIsDeleted=0 
  LEFT JOIN PropertyTextValueLangAttrs as PTVLA ON PTVLA.intIDPropertyTextValue = PTV.intIDPropertyTextValue and PTVLA.intIDLanguage = @intIDLanguage 
WHERE PR.IDGroupingRule = @IDGroupingRule and PR.intIDPropertyTextValue IS NULL 
  and IsNull(PTVLA.strValue, PTV.strValue) = PR.strPropertyValue";
            execQuery(cmd, new List<SqlParameter> { new SqlParameter("IDGroupingRule", rule.IDGroupingRule), new SqlParameter("intIDLanguage", language.IDLanguage) }, "fillProductPropertyRefinement-find values");
        }

        /// <summary>
        /// In every group the item whose value of the first bound property comes first is marked
        /// (bitIsFirst in #AGProductPropertyRefinement, Product.bitIsFirstPropertyValue); the other
        /// items of the groups lose the mark.
        /// </summary>
        private void updateProductIsFirstPropertyValueMark(AutoGroupingResult result)
        {
            _lastPhase = "updateProductIsFirstPropertyValueMark";
            // The flag is first cleared on every staged row, for all rules. ROW_NUMBER then ranks
            // every item row of a main product by ordering, then value text, then item ID. If main
            // product 10 has items 11 with "Blue" and 12 with "Red", both at ordering 0, item 11
            // is marked.
            string cmd = @"UPDATE #AGProductPropertyRefinement SET bitIsFirst = 0; 
UPDATE #AGProductPropertyRefinement SET bitIsFirst = 1 
FROM #AGProductPropertyRefinement 
  INNER JOIN ( 
    SELECT PR.IDGroupingRule, PR.intIDProduct, PR.intIDProperty, PR.strPropertyName, 
      ROW_NUMBER() OVER (PARTITION BY CP.IDGroupingRule, CP.intIDProduct ORDER BY PR.intOrdering, PR.strPropertyValue, PR.intIDProduct) as RowNumber 
    FROM #AGCoupledProduct as CP 
      INNER JOIN #AGProductPropertyRefinement as PR ON PR.intIDProduct = CP.intIDCoupledProduct and PR.IDGroupingRule = CP.IDGroupingRule 
  ) as First ON First.IDGroupingRule = #AGProductPropertyRefinement.IDGroupingRule and First.intIDProduct = #AGProductPropertyRefinement.intIDProduct 
      and First.intIDProperty = #AGProductPropertyRefinement.intIDProperty and First.strPropertyName = #AGProductPropertyRefinement.strPropertyName 
WHERE First.RowNumber = 1";
            execQuery(cmd, null, "updateProductIsFirstPropertyValueMark-temp table");

            // An item counts as first when any of its staged rows has the flag.
            string mark = "CASE WHEN exists(Select * from #AGProductPropertyRefinement as PR where PR.intIDProduct = Product.intIDProduct and PR.bitIsFirst = 1) THEN 1 ELSE 0 END";
            // Only coupled items are looked at, and only where the stored flag (NULL taken as 0)
            // differs. Test mode selects those products instead of updating them.
            if (!_testMode)
                cmd = @"UPDATE Product SET bitIsFirstPropertyValue = " + mark + @" 
FROM Product 
  INNER JOIN (SELECT DISTINCT intIDCoupledProduct FROM #AGCoupledProduct) as CP ON CP.intIDCoupledProduct = Product.intIDProduct 
WHERE IsNull(Product.bitIsFirstPropertyValue, 0) <> " + mark;
            else
                cmd = @"SELECT Product.intIDProduct 
FROM Product 
  INNER JOIN (SELECT DISTINCT intIDCoupledProduct FROM #AGCoupledProduct) as CP ON CP.intIDCoupledProduct = Product.intIDProduct 
WHERE IsNull(Product.bitIsFirstPropertyValue, 0) <> " + mark;
            int count = execQuery(cmd, null, "updateProductIsFirstPropertyValueMark");
            DebugMessage("First property value mark changed on {0} products", count);
        }
    }
}
