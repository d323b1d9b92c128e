/*
 * Runs an automatic product-grouping pass against the shop database and answers per-product checks
 * for the same rules. DoGroupings drives the pass: it builds session temp tables (#AGMainProduct,
 * #AGCoupledProduct, #AGProductPropertyRefinement and the grouping staging tables), processes each
 * active rule into them, prunes the results, and then syncs the staging tables into
 * ProductGrouping and ProductGroupingMember. Shared fields such as _options, _lastPhase and
 * _friendlyGenerateNeeded carry state between those steps, so the rule methods must run before the
 * cleanup and sync steps. CheckProduct evaluates one product against every rule by building
 * single-product SQL queries from each rule's field and condition definitions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Modules.FriendlyURL;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
	internal partial class AutoGrouping
	{
    /// <summary>
    /// Minimum priority of the fallback logger the constructor creates when no logger is passed in.
    /// </summary>
    private const LoggingPriority DEFAULT_LOGGING_PRIORITY = LoggingPriority.priNoLog;
  
    /// <summary>
    /// Supplies the database engine, language lookups, configuration and friendly-URL manager used
    /// by every query and post-processing step.
    /// </summary>
    private BusinessCore _core;
    private FileLog _Logger;
    private string _appPath;
    private double _defaultDeliveryTime;
    private AllGroupingOptions _options;
    private LayoutModule.LayoutModule _layoutModule;
    private DateTime _dateGroupingStarted;

    /// <summary>
    /// When true, the single-product value queries are written to the log through logQuery before
    /// they run.
    /// </summary>
    private bool _logEachQuery = true;
    private bool _testMode = false;
    /// <summary>
    /// Set by each step before it runs SQL, so a failure reason and res.LastAction name the step
    /// that was active when an exception occurred.
    /// </summary>
    private string _lastPhase = string.Empty;

    /// <summary>
    /// When true after the rules have run, DoGroupings calls generateMissingFriendlyNames; debug
    /// mode also forces that call.
    /// </summary>
    private bool _friendlyGenerateNeeded = false;

    /// <summary>
    /// A dash-free GUID per instance, appended to temp table constraint names, because SQL Server
    /// needs constraint names to be unique in tempdb even when the temp tables themselves are per
    /// session.
    /// </summary>
    private string _guid = Guid.NewGuid().ToString().Replace("-","");

    /// <summary>
    /// Staging table names; the create methods check for a leading "#", and with these initial
    /// values they build permanent dbo tables instead of session temp tables.
    /// </summary>
    string TempProductGroupingTable = "AGtmpProductGrouping";
    string TempProductGroupingMemberTable = "AGtmpProductGroupingMember";

    /// <summary>
    /// Keeps the core and application path; when logger is null, a FileLog under
    /// &lt;physicalAppPath&gt;/Logs/AutoGrouping.Log is created with DEFAULT_LOGGING_PRIORITY.
    /// </summary>
    public AutoGrouping(BusinessCore core, string physicalAppPath, FileLog logger)
    {
      _core = core;
      _appPath = physicalAppPath;
      _Logger = logger;
      if (_Logger == null)
        _Logger = new FileLog(Path.Combine(physicalAppPath, "Logs", "AutoGrouping.Log"), 5000, DEFAULT_LOGGING_PRIORITY, 5000000, null);
      _defaultDeliveryTime = Double.MinValue;
    }

    /// <summary>
    /// Returns Result=false with Reason "disabled" or "norules" without touching the database in
    /// those cases; otherwise runs all active rules, post-processes, and syncs permanent tables,
    /// reporting affected and total counts.
    /// </summary>
    public AutoGroupingResult DoGroupings(AllGroupingOptions options, bool changes, DateTime fromDate)
    {
      if (options == null) throw new ArgumentNullException("options");
      _options = options;

      // Debug mode is only switched on here, never off, so once set it stays on for later calls on
      // this instance, and the logger is raised to priMedium.
      if (_options.DebugEnabled)
      {
        _debugEnabled = true;
      }
      if (_debugEnabled) _Logger.MinPriority = LoggingPriority.priMedium; 

      AutoGroupingResult res = new AutoGroupingResult();
      if (options.Enabled)
      {
        if (options.GroupingRules == null || options.GroupingRules.Count == 0)
        {
          res.Result = false;
          res.Reason = "norules";
        }
        else
        {
          res.Result = true;
          int nActiveRules = 0;
          // Start time for the duration written in the finally block, which runs whether
          // processing succeeds, fails or throws.
          DateTime started = DateTime.Now;
          LogMessage("STARTING... Changes: " + changes.ToString() + ", fromDate: " + fromDate.ToString("s"));
          try
          {
            _dateGroupingStarted = DateTime.Now;
            // Sits outside the inner try, so an exception while creating temp tables is not turned
            // into a failed result: the finally still logs, but the exception reaches the caller
            // and dropTempTables is not called.
            createTempTables();
            bool useTransaction = false;
            if (!_testMode && useTransaction) _core.DBEngineMod.BeginTransaction();
            try
            {
              // The active-rule count is passed to each rule and also decides whether single-item
              // groups are pruned afterwards.
              int nRulesCount = options.GetActiveRulesCount();
              for (int i = 0; i < options.GroupingRules.Count; i++)
              {
                GroupingRule rule = options.GroupingRules[i];
                // Each rule's IDGroupingRule becomes its zero-based list index, the value written
                // into the IDGroupingRule columns of the temp tables.
                rule.IDGroupingRule = i;
                if (rule.Active)
                {
                  nActiveRules++;
                  AutoGroupingResult ruleRes = doGroupingByRule(rule, changes, fromDate, nRulesCount);
                  res.AppendResult(ruleRes);
                  // AppendResult merges the rule's result into res; once res.Result turns false,
                  // the remaining rules are skipped and post-processing continues with what was
                  // gathered.
                  if (!res.Result)
                  {
                    break;
                  }
                }
              }
              // Test mode skips only the pruning steps; store state, inlevels, catalogue tables
              // and the permanent grouping tables are still updated.
              if (!_testMode)
              {
                // Only with two or more active rules are main products left with exactly one
                // coupled product removed; with one rule such groups stay.
                if (nRulesCount > 1) removeSingleItemGroups();
                if (_options.BindProperties) removeUnnecessaryProductPropertyRefinements(res);
                // Marking the first property value needs property binding, so both option flags
                // must be set.
                if (_options.BindProperties && _options.MarkItemWithFirstPropertyValue)
                {
                  updateProductIsFirstPropertyValueMark(res);
                }
                removeUnnecessaryCoupledProducts(res);
                removeUnnecessaryCreatedMainProducts(res);
              }
              updateMainStoreStateAndAvailability(res);
              // Inlevels are regenerated only when the run produced at least one new main product.
              if (res.AffectedCounts.NewMainProducts > 0)
              {
                GenerateInlevels();
              }

              UpdateCataloguePrefilledTables();
              // Runs after all temp-table pruning, so only the final staging rows reach
              // ProductGrouping and ProductGroupingMember.
              UpdatePermanentGroupingTables();

              if (useTransaction && !_testMode) _core.DBEngineMod.CommitTransaction();
              // Affected counts are collected after the permanent tables are synced, and total
              // counts after that.
              getAffectedCounts(res.AffectedCounts);

              res.TotalCounts = getTotalCounts();

              if ((_friendlyGenerateNeeded || _debugEnabled) && _core.FriendlyUrlManager != null)
              {
                generateMissingFriendlyNames();
              }
              else
                DebugMessage("no need to generate friendly names");

              // Segmentation is rebuilt only when at least one grouping exists and at least one of
              // the listed change counters is non-zero; a run that changed nothing skips it.
              if (res.AffectedCounts.GroupingsCount > 0 && (
                res.AffectedCounts.NewMainProducts > 0 || res.AffectedCounts.NewCoupledProducts > 0 || res.AffectedCounts.ResetedMissplacedAGHidden > 0 || res.AffectedCounts.NewPropertiesCount > 0 || res.AffectedCounts.DeletedProductGroupingMembers > 0 || res.AffectedCounts.CreatedMainProducts > 0 || res.AffectedCounts.DeletedCoupledProducts > 0)
                )
              {
                DebugMessage("calling RebuildProductSegmentation");
                _core.RebuildProductSegmentation();
                DebugMessage("RebuildProductSegmentation finished");
              }
            }
            catch (Exception ex)
            {
              // Any exception after the temp tables exist becomes a failed result whose reason
              // holds the message and the last phase, and the temp tables are still dropped below.
              res.Result = false;
              res.Reason = "Exception: " + ex.Message + ", LastPhase: " + _lastPhase;
              LogException("DoGroupings", ex);
              if (_core.DBEngineMod.IsTransactionActive && !_testMode && useTransaction) _core.DBEngineMod.RollbackTransaction();
            }
            dropTempTables();
          }
          finally
          {
            TimeSpan time = DateTime.Now - started;
            string strReason = string.Empty;
            string sResult = "SUCCESS";
            if (!res.Result)
            {
              strReason = ", reason: " + res.Reason;
              res.LastAction = _lastPhase;
              sResult = "FAILED";
            }
            // Appended for both success and failure, e.g. 3 active rules gives " - 3 rules
            // processed".
            if (nActiveRules == 0) strReason += " - NO ACTIVE RULES";
            else strReason += String.Format(" - {0} rules processed", nActiveRules); ;
            string strCounts = getCountsAsString(res);
            // The duration is formatted with 0.0#, so 12.5 seconds prints as "12.5" and 3 seconds
            // as "3.0"; the counts follow on a new line.
            LogMessage("GROUPING FINISHED. Result=" + sResult + strReason + ", Duration: {0:0.0#} s\n" + strCounts, time.TotalSeconds);
            LogMessage("-------------------------------------------------------------------------------------------------");
          }
        }
      }
      else
      {
        res.Result = false;
        res.Reason = "disabled";
        DebugMessage("Grouping disabled by options");
      }

      return res;
    }

    /// <summary>
    /// Groupings are synced before members, so new grouping rows exist before member rows that
    /// point at them are inserted.
    /// </summary>
    private void UpdatePermanentGroupingTables()
    {
      updateMainGroupingProductTable();
      updateProductGroupingMemberTable();
    }

    private void updateMainGroupingProductTable()
    {
      string phase = "updateMainGroupingProductTable";
      // IDENTITY_INSERT lets staging ids be copied unchanged into ProductGrouping; only ids not
      // yet present and not flagged deleted are inserted.
      string query = @"SET IDENTITY_INSERT ProductGrouping ON; INSERT INTO ProductGrouping ( intIDProductGrouping, intIDRule,  intIDMainProduct, strGroupingValue, strPrevGroupingValue)  
Select TNew.intIDProductGrouping, TNew.intIDRule, TNew.intIDMainProduct, TNew.strGroupingValue, TNew.strPrevGroupingValue  
FROM " + TempProductGroupingTable + @" as TNew  
   LEFT JOIN ProductGrouping as TExisting ON TNew.intIDProductGrouping = TExisting.intIDProductGrouping  
WHERE TExisting.intIDProductGrouping is null and TNew.bitIsDeleted=0 
SET IDENTITY_INSERT ProductGrouping OFF";

      execQuery(query, null, phase + "-insert missing rows");

      // Rewrites only rows whose main product or grouping value differs from the staging row, and
      // stamps datChangedOn on each of those rows.
      query = @"Update ProductGrouping  SET intIDMainProduct = TNew.intIDMainProduct, strGroupingValue = TNew.strGroupingValue, strPrevGroupingValue=TNew.strGroupingValue, datChangedOn = GetDate()  
FROM ProductGrouping  
   INNER JOIN " + TempProductGroupingTable + @" as TNew  
      ON TNew.intIDProductGrouping = ProductGrouping.intIDProductGrouping and TNew.bitIsDeleted=0 
WHERE ProductGrouping.intIDMainProduct != TNew.intIDMainProduct OR ProductGrouping.strGroupingValue != TNew.strGroupingValue ";
      execQuery(query, null, phase + "-update changed rows");

           // Members of groupings flagged deleted are removed before the grouping rows; the exists
           // check skips the join when no grouping is flagged.
           query = " if exists(select * from " + TempProductGroupingTable + @" where bitIsDeleted=1)   
    DELETE ProductGroupingMember   
    FROM ProductGroupingMember  
       INNER JOIN " + TempProductGroupingTable + @" as TNew  ON TNew.intIDProductGrouping = ProductGroupingMember.intIDProductGrouping  
    WHERE  TNew.bitIsDeleted=1 ";
      execQuery(query, null, phase + " - deleting members of removed groupings");

      // Removes the ProductGrouping rows flagged deleted in staging; their members were removed by
      // the previous statement.
      query = @"DELETE ProductGrouping  
FROM ProductGrouping  
  INNER JOIN " + TempProductGroupingTable + @" as TNew  
      ON TNew.intIDProductGrouping = ProductGrouping.intIDProductGrouping  
WHERE TNew.bitIsDeleted=1 ";
      execQuery(query, null, phase + "-removing cancelled groupings");
    }

    private void updateProductGroupingMemberTable()
    {
      string phase = "updateProductGroupingMemberTable";
      // Inserts product-grouping pairs from staging that have no matching permanent row and are
      // not flagged deleted; a pair already present is not inserted again.
      string query = @"INSERT INTO ProductGroupingMember ( intIDProductGrouping, intIDProduct)  
Select TNew.intIDProductGrouping, TNew.intIDProduct  
FROM " + TempProductGroupingMemberTable + @" as TNew  
   LEFT JOIN ProductGroupingMember as TExisting ON TNew.intIDProductGrouping = TExisting.intIDProductGrouping  and TNew.intIDProduct = TExisting.intIDProduct    
WHERE TExisting.intIDProductGrouping is null and TNew.bitIsDeleted=0 
";

      execQuery(query, null, phase + "-insert missing rows");

      // Deletes permanent member rows whose exact pair of grouping and product is flagged deleted
      // in staging.
      query = @"DELETE ProductGroupingMember  
FROM ProductGroupingMember  
  INNER JOIN " + TempProductGroupingMemberTable + @" as TNew  
      ON TNew.intIDProductGrouping = ProductGroupingMember.intIDProductGrouping and TNew.intIDProduct = ProductGroupingMember.intIDProduct 
WHERE TNew.bitIsDeleted=1 ";

      execQuery(query, null, phase + "-removing cancelled groupings");
    }

    /// <summary>
    /// For each rule, records the product's full and short grouping values and whether it meets the
    /// rule's conditions; then reports its current group from GroupedWithProducts. Any exception
    /// sets Succeeded=false and Error instead of being thrown.
    /// </summary>
    public CheckProductResult CheckProduct(AllGroupingOptions options, Product product)
    {
      CheckProductResult res = new CheckProductResult();

      try
      {
        for (int i = 0; i < options.GroupingRules.Count; i++)
        {
          GroupingRule rule = options.GroupingRules[i];
          // Here the rule id is the index plus one, unlike the zero-based id set in DoGroupings.
          rule.IDGroupingRule = i+1;
          CheckProductRuleResult ruleRes = new CheckProductRuleResult(rule);

          if (rule.Active)
          {
            ruleRes.FullGroupingValue = getProductFullGroupingValue(rule, product);
            ruleRes.GroupingValue = getProductGroupingValue(rule, product);

            GroupingCondition conditionUnmatched;
            ruleRes.MatchesConditions = getProductMatchesConditions(rule, product, out conditionUnmatched);
            // Stores the condition reported by getProductMatchesConditions; that method can return
            // false with the condition still null when no single child fails on its own.
            if (!ruleRes.MatchesConditions) ruleRes.UnmatchedCondition = conditionUnmatched.ToString();
          }
          else
          {
            ruleRes.Grouped = false;
          }
          res.RuleResults.Add(ruleRes);
        }

        // The first entry of GroupedWithProducts is taken as the main product, and its
        // GroupedProducts count is reported as the group size.
        res.IsGrouped = product.GroupedWithProducts.Count > 0;
        if (res.IsGrouped)
        {
          res.MainProductID = product.GroupedWithProducts[0].IDProduct;
          res.MainProductCatalogueNumber = product.GroupedWithProducts[0].Product.CatalogueNumber;
          res.GroupItemsCount = product.GroupedWithProducts[0].Product.GroupedProducts.Count;
        }

        res.Succeeded = true;
      }
      catch (Exception ex)
      {
        res.Succeeded = false;
        res.Error = ex.Message;
      }

      return res;
    }

    /// <summary>
    /// Fills the rule's language into {CURRENTLANGUAGEID} and the default language into
    /// {DEFAULTLANGUAGEID}.
    /// </summary>
    private string replaceLanguageIDs(string query, GroupingRule rule)
    {
      // The current language comes from the rule's language code; the default language id stays -1
      // unless the rule has UseDefLanguage set.
      Language lang = _core.GetLanguage(rule.LanguageCode);
      query = query.Replace("{CURRENTLANGUAGEID}",lang.IDLanguage.ToString());
      int defLangId = -1;
      if (rule.UseDefLanguage)
      {
        defLangId = _core.GetDefaultLanguageID();
      }
      return query.Replace("{DEFAULTLANGUAGEID}",defLangId.ToString());
    }

    /// <summary>
    /// Returns the rule's full grouping value for one product, or null when the product row is
    /// missing, its ISObject is marked deleted, or the value is NULL.
    /// </summary>
    private string getProductFullGroupingValue(GroupingRule rule, Product product)
    {
      _lastPhase = "getProductFullGroupingValue";
      string query = "Select {GroupingValueField} as GroupingValue from Product \n"+
" INNER JOIN ProductBase as PB ON PB.intIDProductBase = Product.intIDProductBase \n"+
" INNER JOIN ISObject as ISO ON Product.intIDISObject = ISO.intIDISObject and ISO.bitIsDeleted=0 \n"+
" LEFT JOIN ProductBaseLangAttrs as PLA ON PLA.intIDProductBase = Product.intIDProductBase and PLA.intIDLanguage = {CURRENTLANGUAGEID}  \n"+
" LEFT JOIN ProductBaseLangAttrs as DefPLA ON DefPLA.intIDProductBase = Product.intIDProductBase and DefPLA.intIDLanguage = {DEFAULTLANGUAGEID}  \n" +
" WHERE Product.intIDProduct = @intIDProduct";

      Type expectedType;
      ProductTables tables = new ProductTables("Product","PB","PLA","DefPLA","ISO");
      // The rule builds the SQL expression against the aliases given here (Product, PB, PLA,
      // DefPLA, ISO) and reports the .NET type the expression yields.
      string sField = rule.getSqlFullGroupingValueField(tables,out expectedType);
      if (expectedType != typeof(string))
      {
        // Non-string expressions are cast to nvarchar(100) so the reader can return them with
        // GetString.
        sField = "cast(" + sField + " as nvarchar(100))";
      }
      query = query.Replace("{GroupingValueField}",sField);

      query = replaceLanguageIDs(query, rule);
      _lastPhase = "checkProduct-getProductFullGroupingValue";
      if (_logEachQuery) logQuery(query, _lastPhase);

      SqlParameter[] parameters = new SqlParameter[]{new SqlParameter("intIDProduct",product.IDProduct)};
      using(SqlDataReader dr = _core.DBEngineMod.ExecuteReader(CommandType.Text,query,parameters))
      {
        if (dr.Read())
        {
          if (!dr.IsDBNull(0))
          {
            return dr.GetString(0);
          }
          return null;
        }
      }
      return null;
    }

    /// <summary>
    /// Same query shape as getProductFullGroupingValue, but uses the rule's short grouping field;
    /// returns null when there is no row or the value is NULL.
    /// </summary>
    private string getProductGroupingValue(GroupingRule rule, Product product)
    {
      _lastPhase = "getProductGroupingValue";
      string query = "Select {GroupingValueField} as GroupingValue from Product \n" +
" INNER JOIN ProductBase as PB ON PB.intIDProductBase = Product.intIDProductBase \n" +
" INNER JOIN ISObject as ISO ON Product.intIDISObject = ISO.intIDISObject and ISO.bitIsDeleted=0 \n" +
" LEFT JOIN ProductBaseLangAttrs as PLA ON PLA.intIDProductBase = Product.intIDProductBase and PLA.intIDLanguage = {CURRENTLANGUAGEID}  \n" +
" LEFT JOIN ProductBaseLangAttrs as DefPLA ON DefPLA.intIDProductBase = Product.intIDProductBase and DefPLA.intIDLanguage = {DEFAULTLANGUAGEID}  \n" +
" WHERE Product.intIDProduct = @intIDProduct";

      Type expectedType;
      ProductTables tables = new ProductTables("Product", "PB", "PLA", "DefPLA", "ISO");
      string sField = rule.getSqlGroupingValueField(tables, out expectedType);
      if (expectedType != typeof(string))
      {
        sField = "cast(" + sField + " as nvarchar(100))";
      }
      query = query.Replace("{GroupingValueField}", sField);

      query = replaceLanguageIDs(query, rule);
      _lastPhase = "checkProduct-getProductGroupingValue";
      if (_logEachQuery) logQuery(query, _lastPhase);

      SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("intIDProduct", product.IDProduct) };
      using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader(CommandType.Text, query, parameters))
      {
        if (dr.Read())
        {
          if (!dr.IsDBNull(0))
          {
            return dr.GetString(0);
          }
          return null;
        }
      }
      return null;
    }

    /// <summary>
    /// Starts the recursive check at the rule's root condition tree.
    /// </summary>
    private bool getProductMatchesConditions(GroupingRule rule, Product product, out GroupingCondition unmatchedCondition)
    {
      unmatchedCondition = null;
      return getProductMatchesConditions((GroupingConditionTree)rule.GroupingConditions, rule, product, out unmatchedCondition);
    }

    /// <summary>
    /// Counts the product with the whole tree's SQL as an extra filter; a count of 1 means the
    /// product matches. On 0 it walks the children in order, recursing into subtrees, and stops at
    /// the first failing leaf, which becomes unmatchedCondition. An empty condition counts as
    /// matching.
    /// </summary>
    private bool getProductMatchesConditions(GroupingConditionTree conditions, GroupingRule rule, Product product, out GroupingCondition unmatchedCondition)
    {
      unmatchedCondition = null;
      ProductTables tables = new ProductTables("Product", "PB", "PLA", "DefPLA", "ISO");

      string baseQuery = @"Select Count(*) from Product 
   INNER JOIN ProductBase as PB ON PB.intIDProductBase = Product.intIDProductBase  
   INNER JOIN ISObject as ISO ON ISO.intIDISObject = Product.intIDISObject and ISO.bitIsDeleted= 0  
   LEFT JOIN ProductBaseLangAttrs as PLA ON PLA.intIDProductBase = Product.intIDProductBase and PLA.intIDLanguage = {CURRENTLANGUAGEID}  
   LEFT JOIN ProductBaseLangAttrs as DefPLA ON DefPLA.intIDProductBase = Product.intIDProductBase and DefPLA.intIDLanguage = {DEFAULTLANGUAGEID}  
 WHERE Product.intIDProduct = @intIDProduct 
";

      string condition = conditions.getSqlCondition(tables, rule.UseDefLanguage);
      if (!string.IsNullOrEmpty(condition))
      {
        string query = baseQuery + " AND (" + condition + ")";
        query = replaceLanguageIDs(query, rule);
        List<SqlParameter> pars = new List<SqlParameter>();
        pars.Add(new SqlParameter("intIDProduct", product.IDProduct));
        int count = execCountQuery(query, pars, "getProductMatchesConditions");
        if (count == 0)
        {
          // Each child is tested on its own, so when every child passes separately the method
          // still returns false, with unmatchedCondition left null.
          foreach (GroupingConditionItem item in conditions.ChildItems)
          {
            bool ok = false;
            if (item is GroupingConditionTree)
            {
              ok = getProductMatchesConditions(item as GroupingConditionTree, rule, product, out unmatchedCondition);
              if (!ok) return ok;
            }
            else
            {
              ok = getProductMatchesCondition(item as GroupingCondition, rule, product);
              if (!ok)
              {
                unmatchedCondition = item as GroupingCondition;
                return false;
              }
            }
          }
        }
        // Only a count of exactly 1 counts as a match; any other count gives false.
        return count == 1;
      }
      return true;
    }

    /// <summary>
    /// Tests one leaf condition with the same single-product count query; an empty condition counts
    /// as matching, otherwise only a count of 1 does.
    /// </summary>
    private bool getProductMatchesCondition(GroupingCondition condition, GroupingRule rule, Product product)
    {
      ProductTables tables = new ProductTables("Product", "PB", "PLA", "DefPLA", "ISO");

      string baseQuery = @"Select Count(*) from Product 
   INNER JOIN ProductBase as PB ON PB.intIDProductBase = Product.intIDProductBase  
   INNER JOIN ISObject as ISO ON ISO.intIDISObject = Product.intIDISObject and ISO.bitIsDeleted= 0  
   LEFT JOIN ProductBaseLangAttrs as PLA ON PLA.intIDProductBase = Product.intIDProductBase and PLA.intIDLanguage = {CURRENTLANGUAGEID}  
   LEFT JOIN ProductBaseLangAttrs as DefPLA ON DefPLA.intIDProductBase = Product.intIDProductBase and DefPLA.intIDLanguage = {DEFAULTLANGUAGEID}  
 WHERE Product.intIDProduct = @intIDProduct 
";

      string conditionSql = condition.getSqlCondition(tables, rule.UseDefLanguage);
      if (!string.IsNullOrEmpty(conditionSql))
      {
        string query = baseQuery + " AND (" + conditionSql + ")";
        query = replaceLanguageIDs(query, rule);
        List<SqlParameter> pars = new List<SqlParameter>();
        pars.Add(new SqlParameter("intIDProduct", product.IDProduct));
        int count = execCountQuery(query, pars, "getProductMatchesCondition");
        if (count == 0)
        {
        }
        return count == 1;
      }
      return true;
    }

    /// <summary>
    /// Finds main products that have exactly one row in #AGCoupledProduct, counted across all
    /// rules, and removes that coupling so no group has one member.
    /// </summary>
    private void removeSingleItemGroups()
    {
      string query;
      int count;

      if (_options.BindProperties)
      {
        // Runs before the coupled rows are deleted because its subquery finds the single coupled
        // product through #AGCoupledProduct; with a single row per group, Min returns that one
        // product.
        query = @"Delete #AGProductPropertyRefinement 
from #AGProductPropertyRefinement  
   INNER JOIN (Select #AGCoupledProduct.intIDProduct, Min(intIDCoupledProduct) as intIDCoupledProduct from #AGMainProduct INNER JOIN #AGCoupledProduct ON #AGMainProduct.intIDProduct = #AGCoupledProduct.intIDProduct GROUP BY #AGCoupledProduct.intIDProduct HAVING count(*) = 1) as SingleItems  
         ON SingleItems.intIDCoupledProduct=#AGProductPropertyRefinement.intIDProduct  
";
        count = execQuery(query, null, "removeSingleItemGroups Properties at last");
      }

      query = "DELETE #AGCoupledProduct from #AGCoupledProduct \n" +
          "   INNER JOIN (Select #AGCoupledProduct.intIDProduct from #AGMainProduct INNER JOIN #AGCoupledProduct ON #AGMainProduct.intIDProduct = #AGCoupledProduct.intIDProduct GROUP BY #AGCoupledProduct.intIDProduct HAVING count(*) = 1) as SingleItems  \n" +
          "      ON SingleItems.intIDProduct=#AGCoupledProduct.intIDProduct ";
      // In debug mode, up to 20 rows that are about to be deleted are logged by rewriting the
      // DELETE into a SELECT TOP 20 before the delete runs.
      if (_debugEnabled) writeSelectToLog("Odstranene vazby jednoclennych skupin", query.Replace("DELETE #AGCoupledProduct ", "SELECT TOP 20 #AGCoupledProduct.* "), 20);

      count = execQuery(query, null, "removeSingleItemGroups at last");

    }

    /// <summary>
    /// Loads products whose HasEmptyAutoFriendlyName constraint equals 1, generates and saves names
    /// for them, and then flags a reload and runs the full generation; nothing is done when no
    /// product matches.
    /// </summary>
    private void generateMissingFriendlyNames()
    {
      DebugMessage("generateMissingFriendlyNames");
      ProductCollection products = new ProductCollection(_core, "products with empty AutoFriendlyName");
      WhereFilterValue filter = products.DynamicSql.FilterRoot.AddFilterValue(_core.Config.GetConstraint("HasEmptyAutoFriendlyName"));
      filter.CompareOperator = EnumCompareOperator.ISEQUAL;
      filter.Value = 1;
      if (products.Count > 0)
      {
        // The core flag stays set while names are generated and saved, and is cleared in finally
        // even if generation or saving throws.
        _core.GenerateAutoFriendlyNameDisabled = true;
        try
        {
          _core.FriendlyUrlManager.GenerateAutoFriendlyNames(products);
          products.SaveCollection();
          LogMessage("generated missing friendly names for {0} products", products.Count);
          FriendlyUrlGenerate.FriendlyUrlManagerReloadingRequired(_core.DBEngineMod);
          _core.FriendlyUrlManager.GenerateAutoFriendlyNames(_core, false);
          
        }
        finally
        {
          _core.GenerateAutoFriendlyNameDisabled = false;
        }
      }
      else
        DebugMessage("Any products need generate friendly names");
    } 

    #region public methods for re grouping 
    /// <summary>
    /// Recomputes only the main products' store state and availability, without temp tables or
    /// rules; with options disabled it returns a fresh default result.
    /// </summary>
    public AutoGroupingResult RefreshStoreStates(AllGroupingOptions options)
    {
      if (options == null) throw new ArgumentNullException("options");
      _options = options;
      AutoGroupingResult res = new AutoGroupingResult();
      if (options.Enabled)
      {
        updateMainStoreStateAndAvailability(res);
      }
      return res;
    }
    #endregion

    #region temp tables
    /// <summary>
    /// Sets the phase before creating any table, so a failure during creation is reported under
    /// "createTempTables".
    /// </summary>
    private void createTempTables()
    {
      _lastPhase = "createTempTables";
      createTempMainProductsTable();
      createTempCoupledProductsTable();
      createTempProductPropertyRefinementTable();
      createTempMainProductPropertyRefinementTable();
      
      createTempProductGroupingTable();
      createTempProductGroupingMemberTable();

      DebugMessage("Temp tables created");
    }

    private string getGuid()
    {
      return _guid;
    }

    private void createTempProductGroupingTable()
    {
      string query = string.Empty;
      int seed = 1;
      // The identity seed continues after the largest existing ProductGrouping id, e.g. a maximum
      // of 41 gives 42 and an empty table gives 1, so new staging ids can be copied into
      // ProductGrouping without colliding.
      seed = execCountQuery("IF exists(select * from ProductGrouping) SELECT max(intIDProductGrouping)+1 from ProductGrouping ELSE SELECT 1", 0, "createTempProductGrouping-getSeed");
      // A name starting with "#" is checked in tempdb; any other name is created in dbo, and an
      // existing table of the same name is dropped first in both cases.
      if (TempProductGroupingTable.StartsWith("#")) // temporary Table
        query = "if Object_ID('tempdb.." + TempProductGroupingTable + "') is not null DROP TABLE " + TempProductGroupingTable + ";  create table " + TempProductGroupingTable + " ( intIDProductGrouping int not null identity(" + seed + ",1) primary key, intIDRule int not null, intIDMainProduct int null, strGroupingValue nvarchar(255) not null, strPrevGroupingValue nvarchar(255) null, datCreatedOn datetime not null default(GetDate()), datChangedOn datetime null, bitIsDeleted bit not null default(0) )";
      else //not temporary
        query = "if Object_ID('dbo." + TempProductGroupingTable + "') is not null DROP TABLE dbo." + TempProductGroupingTable + ";  create table dbo." + TempProductGroupingTable + " ( intIDProductGrouping int not null identity(" + seed +",1) primary key, intIDRule int not null, intIDMainProduct int null, strGroupingValue nvarchar(255) not null, strPrevGroupingValue nvarchar(255) null, datCreatedOn datetime not null default(GetDate()), datChangedOn datetime null, bitIsDeleted bit not null default(0) )";

      execQuery(query, null, "createTempProductGroupingTable");
    }

    private void createTempProductGroupingMemberTable()
    {
      string query = string.Empty;
      // Staging members get their own row identity from 1, and bitIsDeleted defaults to 0, so rows
      // count as kept unless flagged otherwise.
      if (TempProductGroupingMemberTable.StartsWith("#")) // temporary Table
        query = "if Object_ID('tempdb.." + TempProductGroupingMemberTable + "') is not null DROP TABLE " + TempProductGroupingMemberTable + ";  create table " + TempProductGroupingMemberTable + " ( intIDRow int not null identity(1,1), intIDProductGrouping int not null, intIDProduct int not null, intIDCoupledRow int null, datCreatedOn datetime not null default(GetDate()), bitIsDeleted bit not null default(0))";
      else //not temporary
        query = "if Object_ID('dbo." + TempProductGroupingMemberTable + "') is not null DROP TABLE dbo." + TempProductGroupingMemberTable + ";  create table dbo." + TempProductGroupingMemberTable + " ( intIDRow int not null identity(1,1), intIDProductGrouping int not null, intIDProduct int not null, intIDCoupledRow int null, datCreatedOn datetime not null default(GetDate()), bitIsDeleted bit not null default(0))";

      execQuery(query, null, "createTempProductGroupingMemberTable");
    }

    private void createTempMainProductsTable()
    {
      string query = string.Empty;
      // The key on rule and product lets a product be a main product once per rule; the GUID makes
      // the constraint name unique in tempdb.
      query = "if Object_ID('tempdb..#AGMainProduct') is not null DROP TABLE #AGMainProduct;  create table #AGMainProduct ( IDGroupingRule int not null, intIDProduct int not null, CONSTRAINT [agMainProductPK_" + getGuid() + "] PRIMARY KEY (IDGroupingRule, intIDProduct) )"; 

      execQuery(query, null, "createTempMainProductsTable");
    }

    private void createTempCoupledProductsTable()
    {
      string query = string.Empty;
      // The key includes significance, so the same main and coupled pair can appear under one rule
      // once for each significance value.
      query = "if Object_ID('tempdb..#AGCoupledProduct') is not null DROP TABLE #AGCoupledProduct;  create table #AGCoupledProduct ( IDGroupingRule int not null, intIDProduct int not null, intIDCoupledProduct int not null, intSignificance smallint not null, PRIMARY KEY (IDGroupingRule, intIDProduct, intIDCoupledProduct, intSignificance) )"; 

      execQuery(query, null, "createTempCoupledProductsTable");
    }

    private void createTempProductPropertyRefinementTable()
    {
      string query = string.Empty;
      // One refinement row per rule, product, property and property name; property values may be
      // up to 1000 characters.
      query = "if Object_ID('tempdb..#AGProductPropertyRefinement') is not null DROP TABLE #AGProductPropertyRefinement;  create table #AGProductPropertyRefinement( IDGroupingRule int NOT NULL, intIDProduct int NOT NULL, intIDProperty int NOT NULL, strPropertyName nvarchar(255) NOT NULL, intIDPropertyTextValue int NULL, strPropertyValue nvarchar(1000) NOT NULL, intOrdering int NULL, bitIsFirst bit NULL, CONSTRAINT [agProductPropertyRefinementPK_" + getGuid() + "] PRIMARY KEY (IDGroupingRule, intIDProduct, intIDProperty, strPropertyName))";

      execQuery(query, null, "createTempProductPropertyRefinementTable");
    }
    #endregion
  }


}
