/*
 * Maintains an auto-grouping run's working data in SQL Server: it creates and drops session temp
 * tables and cleans up product links, hidden flags, property refinements and main products that
 * the new grouping result no longer needs. The SQL compares the current CoupledProduct and
 * ProductPropertyRefinement rows against temp tables such as #AGMainProduct and #AGCoupledProduct,
 * which hold the new state. Counts go into result.AffectedCounts, and two of those counts act as
 * order guards. unhideUngroupedProducts and removeUnnecessaryProductPropertyRefinements must run
 * while the old CoupledProduct rows still exist. They throw if DeletedCoupledProducts is already
 * above zero. In test mode the updates are replaced by SELECTs of the same joins, so those methods
 * change no data.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    internal partial class AutoGrouping
    {
        /// <summary>
        /// Builds the two temp tables that hold, per grouping rule, the wanted property refinements
        /// of main products. The first table's key allows one text value per rule, product and
        /// property. The second table keys on the text value too, so it can hold several values for
        /// the same property.
        /// </summary>
        private void createTempMainProductPropertyRefinementTable()
        {
            string stmt  = string.Empty;

            // Any table of this name left over in the session is dropped first, so calling this
            // twice in one connection doesn't fail. Named constraints on temp tables share one
            // namespace in tempdb. The suffix from getGuid() is what keeps the name from clashing
            // when two sessions create the table at once.
            stmt = "if Object_ID('tempdb..#AGMainProductPropertyRefinement') is not null " +
                   "DROP TABLE #AGMainProductPropertyRefinement;  " +
                   "create table #AGMainProductPropertyRefinement( " +
                   "IDGroupingRule int NOT NULL, " +
                   "intIDProduct int NOT NULL, " +
                   "intIDProperty int NOT NULL, " +
                   "intIDPropertyTextValue int NULL, " +
                   "intOrdering int NULL, " +
                   "CONSTRAINT [agMainProductPropertyRefinementPK_" + getGuid() + "] PRIMARY KEY (IDGroupingRule, intIDProduct, intIDProperty))";

            execQuery(stmt, null, "createTempMainProductPropertyRefinementTable");

            stmt = "if Object_ID('tempdb..#AGMainProductPropertyRefinementValues') is not null " +
                   "DROP TABLE #AGMainProductPropertyRefinementValues;  " +
                   "create table #AGMainProductPropertyRefinementValues( " +
                   "IDGroupingRule int NOT NULL, " +
                   "intIDProduct int NOT NULL, " +
                   "intIDProperty int NOT NULL, " +
                   "intIDPropertyTextValue int NOT NULL, " +
                   "CONSTRAINT [agMainProductPropertyRefinementValuesPK_" + getGuid() + "] PRIMARY KEY (IDGroupingRule, intIDProduct, intIDProperty, intIDPropertyTextValue))";
            // The second table is created in a separate batch after the first, and neither depends
            // on the other.
            execQuery(stmt, null, "createTempMainProductPropertyRefinementValues Table");
        }

        /// <summary>
        /// Each drop is guarded by Object_ID, so tables that were never created in this session are
        /// skipped rather than raising an error. The five drops are independent and may run in any
        /// order.
        /// </summary>
        private void dropTempTables()
        {
            string stmt  = "if Object_ID('tempdb..#AGMainProduct') is not null " +
                           "  Drop table #AGMainProduct";
            execQuery(stmt, null, "dropTempTables-agMainProduct");

            stmt = "if Object_ID('tempdb..#AGCoupledProduct') is not null " +
                   "   Drop table #AGCoupledProduct";
            execQuery(stmt, null, "dropTempTables-agCoupledProduct");

            stmt = "if Object_ID('tempdb..#AGProductPropertyRefinement') is not null " +
                   "   Drop table #AGProductPropertyRefinement";
            execQuery(stmt, null, "dropTempTables-AGProductPropertyRefinement");

            stmt = "if Object_ID('tempdb..#AGMainProductPropertyRefinement') is not null " +
                   "   Drop table #AGMainProductPropertyRefinement";
            execQuery(stmt, null, "dropTempTables-AGMainProductPropertyRefinement");

            stmt = "if Object_ID('tempdb..#AGMainProductPropertyRefinementValues') is not null " +
                   "   Drop table #AGMainProductPropertyRefinementValues";
            execQuery(stmt, null, "dropTempTables-AGMainProductPropertyRefinementValues");

            DebugMessage("Temp tables dropped");
        }

       /// <summary>
       /// Does nothing unless creating main products is enabled. Otherwise it removes main grouping
       /// products that have no auto-grouped product left.
       /// </summary>
       private void removeUnnecessaryCreatedMainProducts(AutoGroupingResult result)
        {
            if (!_options.CreateMainEnabled) return;

            // phase is put into the log entry, so a failure shows whether it came while building
            // and counting the collection or while saving the removal.
            string phase = "opening";
            try
            {
                ProductCollection products = new ProductCollection(_core, "AutoCreatedMainProducts");

                DynSql dynSql = products.DynamicSql;
                FilterBindOperator rootFilter = (FilterBindOperator)dynSql.FilterRoot;
                WhereFilterValue filter;

                // Both filters are added to the same root operator. A product is selected only if
                // it is of the main grouping type and its HasAutoGroupedProduct value equals 0.
                filter = rootFilter.AddFilterValue(_core.Config.GetConstraint("ProductType"));
                filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                filter.Value = (short)EnumProductType.MAINGROUPINGPRODUCT;

                filter = rootFilter.AddFilterValue(_core.Config.GetConstraint("HasAutoGroupedProduct"));
                filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                filter.Value = 0;

                // The count is taken before ClearItems empties the collection. It is the number
                // reported as deleted, even if the save later throws.
                result.AffectedCounts.DeletedMainProducts = products.Count;

                DebugMessage("Deleting unnecessary created main products, queryName=" + products.DynamicSql.SqlProcedure.QueryConfig.Name + ", query=" + products.UsedQuery);

                phase = "deleting";
                // Removal is done by emptying the collection and then persisting it with
                // SaveCollection.
                products.ClearItems();
                products.SaveCollection();

                DebugMessage("Deleting unnecessary created main products finished, deleted count: {0}", result.AffectedCounts.DeletedMainProducts);
            }
            catch (Exception exc)
            {
                LogException("removeUnnecessaryCreatedMainProducts-" + phase, exc);
                // A bare throw rethrows the exception with its original stack trace after logging.
                throw;
            }
        }

       /// <summary>
       /// Clears bitAGHidden on products that are still coupled with significance 7 to a main
       /// product in #AGMainProduct but are absent from the new #AGCoupledProduct set. For example,
       /// if main 10 has coupled rows to 11 and 12 and the new set holds only (10, 11), product 12
       /// is unhidden. It finds these products through the old CoupledProduct rows, which is why it
       /// must run before those rows are deleted.
       /// </summary>
       private void unhideUngroupedProducts(AutoGroupingResult result)
        {
            if (result.AffectedCounts.DeletedCoupledProducts > 0)
                throw new InvalidOperationException("Function unhideUngroupedProduct MUST be called before deleting unnecessary CoupledProduct");

            bool optimized = true;
            if (optimized)
            {
                string stmt = string.Empty;

                if (!_testMode)
                    stmt = @"Update Product Set bitAGHidden=0  
 FROM #AGMainProduct   
  INNER JOIN CoupledProduct ON CoupledProduct.intIDProduct = #AGMainProduct.intIDProduct and CoupledProduct.intSignificance = 7  
  INNER JOIN Product ON Product.intIDProduct = CoupledProduct.intIDCoupledProduct  
  INNER JOIN ISObject ON Product.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0  
  LEFT JOIN #AGCoupledProduct ON #AGCoupledProduct.intIDProduct = #AGMainProduct.intIDProduct AND #AGCoupledProduct.intIDCoupledProduct = Product.intIDProduct   
where Product.bitAGHidden=1 and #AGCoupledProduct.intIDProduct is null ";
                else
                    stmt = @"Select Product.intIDProduct, ProductBase.strCatalogueNumber, Product.bitAGHidden  
 FROM #AGMainProduct   
  INNER JOIN CoupledProduct ON CoupledProduct.intIDProduct = #AGMainProduct.intIDProduct and CoupledProduct.intSignificance = 7  
  INNER JOIN Product ON Product.intIDProduct = CoupledProduct.intIDCoupledProduct  
  INNER JOIN ProductBase ON Product.intIDProductBase = ProductBase.intIDProductBase  
  INNER JOIN ISObject ON Product.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0  
  LEFT JOIN #AGCoupledProduct ON #AGCoupledProduct.intIDProduct = #AGMainProduct.intIDProduct AND #AGCoupledProduct.intIDCoupledProduct = Product.intIDProduct   
where Product.bitAGHidden=1 and #AGCoupledProduct.intIDProduct is null ";

                // The SQL statement is run and the changed-row count is returned. In test mode the
                // statement is a SELECT, so the recorded count is whatever execQuery returns for
                // it.
                int changedCount = execQuery(stmt, null, "unhideUngroupedProducts");
                DebugMessage("UnHidden ex-coupled products: {0}", changedCount);
                result.AffectedCounts.UnhiddenUnCoupledProducts = changedCount;
            }
        }

       /// <summary>
       /// Clears bitAGHidden on every non-deleted product regardless of grouping. It writes to the
       /// same UnhiddenUnCoupledProducts counter that unhideUngroupedProducts uses.
       /// </summary>
       private void unhideAllProducts(AutoGroupingResult result)
        {
            bool optimized = true;
            if (optimized)
            {
                string stmt = string.Empty;

                if (!_testMode)
                    stmt = @"Update Product Set bitAGHidden=0  
 FROM Product   
   INNER JOIN ISObject ON ISObject.intIDISObject = Product.intIDISObject  
where Product.bitAGHidden=1 and ISObject.bitIsDeleted=0 ";
                else
                    stmt = @"Select Product.intIDProduct, ProductBase.strCatalogueNumber, Product.bitAGHidden  
 FROM Product   
   INNER JOIN ProductBase ON Product.intIDProductBase = ProductBase.intIDProductBase  
   INNER JOIN ISObject ON ISObject.intIDISObject = Product.intIDISObject  
where Product.bitAGHidden=1 and ISObject.bitIsDeleted=0 ";

                int changedCount = execQuery(stmt, null, "unhideAllProducts");
                DebugMessage("UnHidden all products: {0}", changedCount);
                result.AffectedCounts.UnhiddenUnCoupledProducts = changedCount;
            }
        }

       /// <summary>
       /// Runs the unhide step first, then three deletes, then the hidden-flag reset, all adding to
       /// DeletedCoupledProducts. Calling unhideUngroupedProducts first is needed because its guard
       /// throws once this counter is above zero.
       /// </summary>
       private void removeUnnecessaryCoupledProducts(AutoGroupingResult result)
       {
           unhideUngroupedProducts(result);

           string stmt = string.Empty;
           // First delete: for main products in #AGMainProduct, it removes every significance-7
           // link whose (product, coupled product) pair is missing from the new #AGCoupledProduct
           // set.
           stmt = @"DELETE CoupledProduct  
from CoupledProduct 
   INNER JOIN #AGMainProduct ON CoupledProduct.intIDProduct = #AGMainProduct.intIDProduct 
   LEFT JOIN #AGCoupledProduct as TNew WITH (TABLOCK) ON TNew.intIDProduct= CoupledProduct.intIDProduct  
       and TNew.intIDCoupledProduct = CoupledProduct.intIDCoupledProduct  
       and CoupledProduct.intSignificance = 7    
WHERE CoupledProduct.intSignificance = 7 and TNew.intIDProduct is null  ";

           // The debug preview turns the DELETE into a SELECT TOP 50 by text replacement. It only
           // works while the statement begins with exactly "DELETE CoupledProduct  " with two
           // spaces.
           if (_debugEnabled) writeSelectToLog("Removing CoupledProduct 1", stmt.Replace("DELETE CoupledProduct  ", "SELECT TOP 50 CoupledProduct.*  "));
           int affectedCount = execQuery(stmt, null, "removeUnnecessaryCoupledProducts 1 (with main product)");
           DebugMessage("Deleted unnecessary coupled products 1 (groups with main): {0} rows", affectedCount);
           result.AffectedCounts.DeletedCoupledProducts += affectedCount;

           // Second delete, for groupings without a main product: for each member marked
           // bitIsDeleted=1 in the temp member table, it removes auto-created links from that
           // member to the grouping's previous members in ProductGroupingMember. The table names
           // come from TempProductGroupingTable and TempProductGroupingMemberTable.
           stmt = @"DELETE CoupledProduct  
FROM " + TempProductGroupingTable + @" as SelectedGrouping  
   INNER JOIN " + TempProductGroupingMemberTable + @" as DeletedMembers ON SelectedGrouping.intIDProductGrouping = DeletedMembers.intIDProductGrouping  and DeletedMembers.bitIsDeleted=1 
   INNER JOIN ProductGroupingMember as PrevMembers ON SelectedGrouping.intIDProductGrouping = PrevMembers.intIDProductGrouping   --puvodni clenove stejne skupiny 
   INNER JOIN CoupledProduct  
        ON  (DeletedMembers.intIDProduct = CoupledProduct.intIDProduct and CoupledProduct.intIDCoupledProduct = PrevMembers.intIDProduct)  
WHERE CoupledProduct.bitAutocreated=1  AND SelectedGrouping.intIDMainProduct IS NULL ";
           if (_debugEnabled) writeSelectToLog("Removing CoupledProduct 2", stmt.Replace("DELETE CoupledProduct  ", "SELECT TOP 50 CoupledProduct.*  "));
           affectedCount = execQuery(stmt, null, "removeUnnecessaryCoupledProducts 2 (left, without main product)");
           DebugMessage("Deleted unnecessary coupled products 2 (left, groups without main): {0} rows", affectedCount);
           result.AffectedCounts.DeletedCoupledProducts += affectedCount;

           // Third delete is the mirror of the second: it removes auto-created links in the other
           // direction, from previous members to the deleted member, so neither side of the pair
           // keeps a link.
           stmt = @"DELETE CoupledProduct  
FROM " + TempProductGroupingTable + @" as SelectedGrouping  
   INNER JOIN " + TempProductGroupingMemberTable + @" as DeletedMembers ON SelectedGrouping.intIDProductGrouping = DeletedMembers.intIDProductGrouping  and DeletedMembers.bitIsDeleted=1 
   INNER JOIN ProductGroupingMember as PrevMembers ON SelectedGrouping.intIDProductGrouping = PrevMembers.intIDProductGrouping   
   INNER JOIN CoupledProduct  
        ON  (DeletedMembers.intIDProduct = CoupledProduct.intIDCoupledProduct and CoupledProduct.intIDProduct = PrevMembers.intIDProduct)  
WHERE CoupledProduct.bitAutocreated=1  AND SelectedGrouping.intIDMainProduct IS NULL ";
           if (_debugEnabled) writeSelectToLog("Removing CoupledProduct 3", stmt.Replace("DELETE CoupledProduct  ", "SELECT TOP 50 CoupledProduct.*  "));
           affectedCount = execQuery(stmt, null, "removeUnnecessaryCoupledProducts 3 (right, without main product)");
           DebugMessage("Deleted unnecessary coupled products 3 (right, groups without main): {0} rows", affectedCount);
           result.AffectedCounts.DeletedCoupledProducts += affectedCount;

           // Runs after all three deletes, so products whose last auto-created link was just
           // removed are also found.
           resetMissplacedAGHidden(result);
       }

       /// <summary>
       /// Unhides every non-deleted hidden product that is no longer the target of any
       /// auto-created, significance-7 CoupledProduct row, as found through the LEFT JOIN with a
       /// null intIDRow.
       /// </summary>
       private void resetMissplacedAGHidden(AutoGroupingResult result)
       {
           string stmt = string.Empty;

           stmt = @"UPDATE Product Set bitAGHidden=0 
from Product 
   INNER JOIN ProductBase as PB ON PB.intIDProductBase = Product.intIDProductBase   
   INNER JOIN ISObject ON Product.intIDISObject=ISObject.intIDISObject and ISObject.bitIsDeleted=0 
   LEFT JOIN CoupledProduct ON CoupledProduct.intIDCoupledProduct=Product.intIDProduct and CoupledProduct.bitAutocreated = 1 AND CoupledProduct.intSignificance = 7 
WHERE Product.bitAGHidden=1 and CoupledProduct.intIDRow is null  ";

           // Here the preview is limited to 20 rows and shows product IDs with catalogue numbers.
           // It relies on the exact UPDATE prefix text for the replacement.
           if (_debugEnabled) writeSelectToLog("resetMissplacedAGHidden", stmt.Replace("UPDATE Product Set bitAGHidden=0 ", "SELECT TOP 20 Product.intIDProduct, PB.strCatalogueNumber "), 20);
           int affectedCount = execQuery(stmt, null, "resetMissplacedAGHidden");
           DebugMessage("Reseted missplaced bitAGHidden: {0} rows", affectedCount);
           result.AffectedCounts.ResetedMissplacedAGHidden = affectedCount;
       }

       /// <summary>
       /// Removes auto-created property refinements that the new grouping state no longer contains.
       /// It needs the old CoupledProduct rows to find them, hence the guard.
       /// </summary>
       private void removeUnnecessaryProductPropertyRefinements(AutoGroupingResult result)
       {
           if (result.AffectedCounts.DeletedCoupledProducts > 0)
               throw new InvalidOperationException("Function removeUnnecessaryProductPropertyRefinement MUST be called before deleting unnecessary CoupledProduct");

           string stmt = string.Empty;
           stmt = @"select top 10 * from #AGCoupledProduct";
           execQuery(stmt, null, "removeUnnecessaryProductPropertyRefinements-test #AGCoupledProduct");

           // First branch: it selects refinements on products coupled with significance 7 to a
           // changed main product whose (product, property) pair is missing from
           // #AGProductPropertyRefinement.
           stmt = @"Select ProductPropertyRefinement.intIDProductPropertyRefinement  
from #AGMainProduct  --vybrana (zmenena) seskupeni 
  INNER JOIN CoupledProduct ON #AGMainProduct.intIDProduct=CoupledProduct.intIDProduct  --drive existujici vazby 
  INNER JOIN ProductPropertyRefinement  
           ON ( CoupledProduct.intIDCoupledProduct=ProductPropertyRefinement.intIDProduct) 
               AND CoupledProduct.intSignificance=7  -- mazat jen vlastnosti vyrobku, ktere jsou vybrane v CoupledProduct 
  LEFT JOIN #AGProductPropertyRefinement as NewTab  
     ON NewTab.intIDProperty = ProductPropertyRefinement.intIDProperty  
        AND NewTab.intIDProduct = ProductPropertyRefinement.intIDProduct  
 WHERE NewTab.intIDProperty IS NULL  -- jen zaznamy neexistujici v docasne tabulce  
      AND ProductPropertyRefinement.bitAutoCreated=1  -- jen automaticky vytvorene zaznamy 
";
          // Second branch: it selects refinements on the main products themselves that are missing
          // from #AGMainProductPropertyRefinement. Its CoupledProduct join has no significance
          // filter and UNION ALL keeps duplicates, so one ID can be returned once per link of the
          // main product. A main product with no CoupledProduct row is not matched at all.
          stmt += @" UNION ALL 
 Select ProductPropertyRefinement.intIDProductPropertyRefinement 
 FROM #AGMainProduct   
   INNER JOIN CoupledProduct ON #AGMainProduct.intIDProduct = CoupledProduct.intIDProduct  
   INNER JOIN ProductPropertyRefinement  
         ON #AGMainProduct.intIDProduct = ProductPropertyRefinement.intIDProduct  
   LEFT JOIN #AGMainProductPropertyRefinement as NewTab  
     ON NewTab.intIDProperty = ProductPropertyRefinement.intIDProperty  
        AND NewTab.intIDProduct = ProductPropertyRefinement.intIDProduct  
 WHERE NewTab.intIDProperty IS NULL  -- jen zaznamy neexistujici v docasne tabulce  
      AND ProductPropertyRefinement.bitAutoCreated=1  -- jen automaticky vytvorene zaznamy ";
            
            // Outside test mode each ID is deleted through the business object rather than by SQL,
            // marking it deleted and saving it one by one.
            if (!_testMode)  //standardni mazani
            {
              int successDeleteCount = 0;
              int failedDeleteCount = 0;
              _lastPhase = "removeUnnecessaryProductPropertyRefinement-create list";
              if (_logEachQuery) logQuery(stmt, _lastPhase);
              // The query runs through the DBEngineMod reader, not execQuery, because the IDs are
              // needed row by row. _lastPhase and the optional query log record which step was
              // running.
              using (System.Data.SqlClient.SqlDataReader sdr = _core.DBEngineMod.ExecuteReader(System.Data.CommandType.Text, stmt))
              {
                  while (sdr.Read())
                  {
                      int id = sdr.GetInt32(0);
                      ProductPropertyRefinement refinement;
                      try
                      {
                          // Each ID is loaded anew; a failure on one row is counted and logged,
                          // and the loop goes on with the next ID.
                          refinement = new ProductPropertyRefinement(_core, id);
                          refinement.SignedAsDeleted(true);
                          refinement.Save();
                          successDeleteCount++;
                      }
                      catch (EdbItmNotExists)
                      {
                          // A refinement that can no longer be loaded raises EdbItmNotExists. This
                          // also happens when an ID appears twice and the first copy was already
                          // handled.
                          failedDeleteCount++;
                          LogMessage("ERROR: Nenalezen objekt ProductPropertyRefinement, IDProductPropertyRefinement={0}", id);
                      }
                      catch (Exception exc)
                      {
                          failedDeleteCount++;
                          LogException("removeUnnecessaryProductPropertyRefinements", exc);
                      }
                  }
              }
              // Only successful deletions are counted in the result; failures appear only in the
              // debug message and the log.
              result.AffectedCounts.DeletedProductPropertyRefinements = successDeleteCount;
              DebugMessage("deleted {0} rows of ProductPropertyRefinement, {1} errors", successDeleteCount, failedDeleteCount);
           }
           else
           {
               // In test mode the combined SELECT is run through execQuery instead, and nothing is
               // marked deleted.
               int changedCount = execQuery(stmt, null, "removeUnnecessaryProductPropertyRefinements");
               result.AffectedCounts.DeletedProductPropertyRefinements = changedCount;
               DebugMessage("removeUnnecessaryProductPropertyRefinements: {0} rows to delete", changedCount);
           }
       }
    }
}
