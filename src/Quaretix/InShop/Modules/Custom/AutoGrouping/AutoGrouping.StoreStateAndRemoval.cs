/*
 * Recomputes the store state, stock amount, reserved amount, delivery time and configured flags
 * and numbers of grouped main products from the products coupled to them, and also clears all
 * groupings together with what they produced. updateMainStoreStateAndAvailability builds SET and
 * WHERE fragments through the getAggregated* helpers. It then runs one statement per target table,
 * Product first and ProductBase second, joined to a per-main-product aggregate subquery.
 * RemoveAllGroupings calls the delete helpers in a fixed order and collects their counts in one
 * AutoGroupingResult. doGroupingByRule moves a single rule through temp-table, coupling and
 * attribute steps, each reading tables that earlier steps filled, while _options, _testMode and a
 * lazily loaded default delivery time are shared class state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EC = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Logging;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    /// <summary>
    /// The class Autogrouping.
    /// </summary>
    internal partial class AutoGrouping
    {
        /// <summary>
        /// Does nothing but log when isSetMainStoreAggregation is false; otherwise runs the Product
        /// and ProductBase passes and stores the larger of their affected counts in
        /// result.AffectedCounts.StateUpdatedMainProducts.
        /// </summary>
        private void updateMainStoreStateAndAvailability(AutoGroupingResult result)
        {
            string sql = string.Empty;
            if (isSetMainStoreAggregation())
            {
                
                // Each pass writes its own count here, and the two are combined only after both
                // passes have run.
                int mainProductsCount = 0, basesCount = 0;
                // Each pass targets one table: the Product pass gets store state, stock amount and
                // flag signs, and the ProductBase pass gets aggregated numbers and availability.
                foreach (string tableName in new string[] { "Product", "ProductBase" })
                {
                    // setOperation collects comma-separated assignments, whereOperation collects
                    // inequalities joined by " OR " so that only rows whose stored value differs
                    // from the computed one are touched, and coupledCountFields adds extra
                    // aggregate columns to the subquery.
                    string setOperation = string.Empty;
                    string coupledCountFields = string.Empty;
                    string whereOperation = string.Empty;

                    if ((_options.UpdateMainStoreState != AllGroupingOptions.SignAggregationModeEnum.none) && tableName == "Product")
                    {
                        if (!String.IsNullOrEmpty(setOperation)) setOperation += ",  \n";
                        // ISEQUAL yields the bare column as the left side of the assignment, e.g.
                        // mode atleastone gives "bitNotInStore = case when NotInStoreSumAll > 0
                        // then 1 else 0 end".
                        setOperation += String.Format("\t\t {0}", getAggregatedSignFieldCompare(_options.UpdateMainStoreState, "NotInStore", EC.ISEQUAL));
                        // NONEQUAL wraps the stored value in IsNull(...,0), so a NULL flag is
                        // compared as 0 and the row is still selected when the computed value is
                        // 1; a plain NULL <> 1 is not true in SQL.
                        whereOperation = append(whereOperation, getAggregatedSignFieldCompare(_options.UpdateMainStoreState, "NotInStore", EC.NONEQUAL), " OR ");
                    }

                    if ((_options.UpdateMainStoreAmount != AllGroupingOptions.AggregationModeEnum.none) && tableName == "Product")
                    {
                        if (!String.IsNullOrEmpty(setOperation)) setOperation += ", \n";
                        // For mode all this gives "numAmountInStore = AmountInStoreSumAll".
                        setOperation += String.Format("\t\t {0}", getAggregatedNumFieldCompare(_options.UpdateMainStoreAmount, "AmountInStore", EC.ISEQUAL));
                        // These resolve to the subquery column names for the mode, e.g.
                        // onlyvisible gives ReservedAmountSumVisible and AmountInStoreSumVisible.
                        string reservedAmountSumAggrFields  = getAggregatedFieldName("ReservedAmountSum", _options.UpdateMainStoreAmount);
                        string amountInStoreSumAggrFields  = getAggregatedFieldName("AmountInStoreSum", _options.UpdateMainStoreAmount);
                        var replaceValues = new Dictionary<string, string>();
                        replaceValues.Add("ReservedAmountSum", reservedAmountSumAggrFields);
                        replaceValues.Add("AmountInStoreSum", amountInStoreSumAggrFields);

                        if (!String.IsNullOrEmpty(setOperation)) setOperation += ", \n";
                        // The {ReservedAmountSum} and {AmountInStoreSum} placeholders are filled
                        // from replaceValues, capping the reserved amount at the aggregated stock:
                        // reserved 12 with stock 10 stores 10, while reserved 4 with stock 10
                        // stores 4.
                        setOperation += String.Format("\t\t {0}", Misc.General.StringUtils.Format(
                            "numReservedAmount = case when {ReservedAmountSum} > {AmountInStoreSum} then {AmountInStoreSum} ELSE {ReservedAmountSum} END", replaceValues));
                        whereOperation = append(whereOperation, getAggregatedNumFieldCompare(_options.UpdateMainStoreAmount, "AmountInStore", EC.NONEQUAL), " OR ");
                        // Mirrors the assignment above, so a row whose only change is the reserved
                        // amount is still selected.
                        string whereOperationAdd = Misc.General.StringUtils.Format(
                            "numReservedAmount != case when {ReservedAmountSum} > {AmountInStoreSum} then {AmountInStoreSum} ELSE {ReservedAmountSum} END", replaceValues);
                        whereOperation = append(whereOperation, whereOperationAdd, " OR ");
                    }

                    // Flag signs are aggregated only in the Product pass.
                    if (this._options.MainStoreAggregateSigns != null && this._options.MainStoreAggregateSigns.Count > 0 && tableName == "Product")
                    {
                        foreach (AllGroupingOptions.AggregableSign aggregableSign in this._options.MainStoreAggregateSigns)
                        {
                            if (!String.IsNullOrEmpty(setOperation)) setOperation += ", \n";
                            // These names must match the aliases emitted into coupledCountFields
                            // below and the fieldName + "SumAll"/"SumVisible" columns that
                            // getAggregatedSignFieldCompare refers to.
                            string allCountColumnName = aggregableSign.SignName + "SumAll";
                            string visibleCountColumnName = aggregableSign.SignName + "SumVisible";

                            string operationText = getAggregatedSignFieldCompare(aggregableSign.Mode, aggregableSign.SignName, EC.ISEQUAL);
                            setOperation += String.Format("\t\t {0}", operationText);

                            operationText = getAggregatedSignFieldCompare(aggregableSign.Mode, aggregableSign.SignName, EC.NONEQUAL);
                            whereOperation = append(whereOperation, operationText, " OR ");

                            // For a sign named X this adds ", Sum(
                            // cast(IsNull(BandedProduct.bitX,0) as int)) as XSumAll", the number
                            // of coupled items with the flag set.
                            coupledCountFields += String.Format(", \n\t\t Sum( cast(IsNull({0}.bit{1},0) as int)) as {2}",
                                "BandedProduct", aggregableSign.SignName, allCountColumnName);

                            // Counts only items that are not hidden; hidden items add 0 rather
                            // than NULL.
                            coupledCountFields += String.Format(", \n\t\t Sum( case when IsNull({0}.bitHidden,0) = 0 then cast(IsNull({0}.bit{1},0) as int) else 0 end ) as {2}",
                                "BandedProduct", aggregableSign.SignName, visibleCountColumnName);
                        }
                    }
                    // Aggregated numbers are handled only in the ProductBase pass, and
                    // AggregableNumber supplies its own assignment and comparison text.
                    if (this._options.MainStoreAggregateNumbers != null && this._options.MainStoreAggregateNumbers.Count > 0 && tableName == "ProductBase")
                    {
                        foreach (AllGroupingOptions.AggregableNumber aggregableNumber in this._options.MainStoreAggregateNumbers)
                        {
                            if (!String.IsNullOrEmpty(setOperation)) setOperation += ", \n";
                            string allCountColumnName = aggregableNumber.PropertyName + "SumAll";
                            string visibleCountColumnName = aggregableNumber.PropertyName + "SumVisible";

                            string operationText = aggregableNumber.getAggregatedNumFieldAssign();
                            setOperation += String.Format("\t\t {0}", operationText);

                            operationText = aggregableNumber.getAggregatedNumFieldCompare(EC.NONEQUAL);
                            whereOperation = append(whereOperation, operationText, " OR ");

                            // The false variant feeds the ...SumAll alias and the true variant
                            // feeds ...SumVisible; both read from the BandedProductBase alias used
                            // in the subquery.
                            string allAggregation = aggregableNumber.getNullTreatedAggregatedFieldSQL("BandedProductBase", false);
                            string visibleAggregation = aggregableNumber.getNullTreatedAggregatedFieldSQL("BandedProductBase", true);
                            coupledCountFields += $", \n\t\t {allAggregation} as {allCountColumnName}";
                            coupledCountFields += $", \n\t\t {visibleAggregation} as {visibleCountColumnName}";

                        }
                    }


                    // Availability updates numDeliveryTime in the ProductBase pass, using either
                    // the minimum or the maximum over the coupled items.
                    if (this._options.UpdateMainAvailability != AllGroupingOptions.AggregationModeEnum.none && tableName == "ProductBase")
                    {
                        if (!String.IsNullOrEmpty(setOperation)) setOperation += ", \n";
                        string whereOperationAdd = String.Empty;
                        if (this._options.UseMinItemsAvailability)
                        {
                            // Mode onlyvisible gives "numDeliveryTime = DeliveryTimeMinVisible";
                            // in that column hidden items count as 1000, so when every item is
                            // hidden the stored value becomes 1000.
                            setOperation += String.Format("\t\t {0}",
                                            getAggregatedNumFieldCompare(_options.UpdateMainAvailability, "DeliveryTime", "DeliveryTimeMin", EC.ISEQUAL));
                            whereOperationAdd = getAggregatedNumFieldCompare(_options.UpdateMainAvailability, "DeliveryTime", "DeliveryTimeMin", EC.NONEQUAL);
                        }
                        else
                        {
                            // DeliveryTimeMaxVisible counts hidden items as 0, so when every item
                            // is hidden the stored value becomes 0.
                            setOperation += String.Format("\t\t {0}", 
                                            getAggregatedNumFieldCompare(_options.UpdateMainAvailability, "DeliveryTime", "DeliveryTimeMax", EC.ISEQUAL));
                            whereOperationAdd = getAggregatedNumFieldCompare(_options.UpdateMainAvailability, "DeliveryTime", "DeliveryTimeMax", EC.NONEQUAL);
                        }
                        whereOperation = append(whereOperation, whereOperationAdd, " OR ");
                    }
                    

                    // For example, with only availability enabled the Product pass has an empty
                    // setOperation and is skipped, so no statement with an empty SET or WHERE is
                    // ever sent.
                    if (String.IsNullOrEmpty(setOperation) || String.IsNullOrEmpty(whereOperation))
                        continue;

                    // Both branches use the same subquery, joins and WHERE, so the test-mode row
                    // count matches the rows the update would change.
                    if (!_testMode)
                    {
                        // SumTable holds one row per main product, aggregating the products linked
                        // through CoupledProduct rows with intSignificance 7 and skipping those
                        // whose ISObject has bitIsDeleted=1. Main products with no remaining
                        // coupled items drop out through the inner join and are not updated. Each
                        // item's reservation is capped at its own stock before summing, and a
                        // missing numDeliveryTime counts as @DefaultDeliveryTime.
                        sql = $@"Update {tableName} 
    SET  
{setOperation}   
 FROM Product
   INNER JOIN ProductBase ON ProductBase.intIDProductBase = Product.intIDProductBase 
   INNER JOIN (
     Select Product.intIDProduct, 
             Count(BandedProduct.intIDProduct) as AllItemsCount, 
            Count(case when IsNull(BandedProduct.bitHidden, 0) = 0 then BandedProduct.intIDProduct else null end) as VisibleItemsCount, 
            Sum(IsNull(BandedProduct.numAmountInStore,0)) as AmountInStoreSumAll, 
            Sum(case when IsNull(BandedProduct.numReservedAmount,0) > IsNull(BandedProduct.numAmountInStore,0) then IsNull(BandedProduct.numAmountInStore,0) ELSE IsNull(BandedProduct.numReservedAmount,0) end) as ReservedAmountSumAll, 
            Sum(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN IsNull(BandedProduct.numAmountInStore,0) ELSE 0 END) as AmountInStoreSumVisible, 
            Sum(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN case when IsNull(BandedProduct.numReservedAmount,0) > IsNull(BandedProduct.numAmountInStore,0) then IsNull(BandedProduct.numAmountInStore,0) ELSE IsNull(BandedProduct.numReservedAmount,0) end ELSE 0 END) as ReservedAmountSumVisible, 
            Sum(cast(IsNull(BandedProduct.bitNotInStore,0) as int)) as NotInStoreSumAll, 
            Sum(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN cast(IsNull(BandedProduct.bitNotInStore,0) as int) ELSE NULL END) as NotInStoreSumVisible, 
            Min(IsNull(BandedProductBase.numDeliveryTime, @DefaultDeliveryTime)) as DeliveryTimeMinAll,
            Min(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN IsNull(BandedProductBase.numDeliveryTime, @DefaultDeliveryTime) ELSE 1000 END) as DeliveryTimeMinVisible,
            Max(IsNull(BandedProductBase.numDeliveryTime, @DefaultDeliveryTime)) as DeliveryTimeMaxAll,
            Max(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN IsNull(BandedProductBase.numDeliveryTime, @DefaultDeliveryTime) ELSE 0 END) as DeliveryTimeMaxVisible
{coupledCountFields} 
     From Product
       INNER JOIN CoupledProduct ON Product.intIDProduct = CoupledProduct.intIDProduct and CoupledProduct.intSignificance = 7
       INNER JOIN Product as BandedProduct ON BandedProduct.intIDProduct = CoupledProduct.intIDCoupledProduct
       INNER JOIN ProductBase as BandedProductBase ON BandedProductBase.intIDProductBase = BandedProduct.intIDProductBase
       INNER JOIN ISObject as ISObject_Banded ON ISObject_Banded.intIDISObject = BandedProduct.intIDISObject
     WHERE ISObject_Banded.bitIsDeleted=0
     GROUP BY Product.intIDProduct 
    ) as SumTable
     ON SumTable.intIDProduct = Product.intIDProduct 
 WHERE {whereOperation} ";
                    }
                    else
                    {
                        // Выборка информации о полученных остатках на главных производных (без обновления)
                        // в любом случае выполняем, чтобы определить, сколько записей должно было бы обновиться
                        sql = $@"Select Product.intIDProduct, SumTable.*
  FROM Product
   INNER JOIN ProductBase ON ProductBase.intIDProductBase = Product.intIDProductBase 
   INNER JOIN (
     Select Product.intIDProduct, 
             Count(BandedProduct.intIDProduct) as AllItemsCount, 
            Count(case when IsNull(BandedProduct.bitHidden, 0) = 0 then BandedProduct.intIDProduct else null end) as VisibleItemsCount, 
            Sum(IsNull(BandedProduct.numAmountInStore,0)) as AmountInStoreSumAll, 
            Sum(case when IsNull(BandedProduct.numReservedAmount,0) > IsNull(BandedProduct.numAmountInStore,0) then IsNull(BandedProduct.numAmountInStore,0) ELSE IsNull(BandedProduct.numReservedAmount,0) end) as ReservedAmountSumAll, 
            Sum(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN IsNull(BandedProduct.numAmountInStore,0) ELSE 0 END) as AmountInStoreSumVisible, 
            Sum(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN case when IsNull(BandedProduct.numReservedAmount,0) > IsNull(BandedProduct.numAmountInStore,0) then IsNull(BandedProduct.numAmountInStore,0) ELSE IsNull(BandedProduct.numReservedAmount,0) end ELSE 0 END) as ReservedAmountSumVisible, 
            Sum(cast(IsNull(BandedProduct.bitNotInStore,0) as int)) as NotInStoreSumAll, 
            Sum(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN cast(IsNull(BandedProduct.bitNotInStore,0) as int) ELSE NULL END) as NotInStoreSumVisible, 
            Min(IsNull(BandedProductBase.numDeliveryTime, @DefaultDeliveryTime)) as DeliveryTimeMinAll,
            Min(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN IsNull(BandedProductBase.numDeliveryTime, @DefaultDeliveryTime) ELSE 1000 END) as DeliveryTimeMinVisible,
            Max(IsNull(BandedProductBase.numDeliveryTime, @DefaultDeliveryTime)) as DeliveryTimeMaxAll,
            Max(CASE WHEN IsNull(BandedProduct.bitHidden,0)=0 THEN IsNull(BandedProductBase.numDeliveryTime, @DefaultDeliveryTime) ELSE 0 END) as DeliveryTimeMaxVisible{coupledCountFields} 
     From Product
       INNER JOIN CoupledProduct ON Product.intIDProduct = CoupledProduct.intIDProduct and CoupledProduct.intSignificance = 7
       INNER JOIN Product as BandedProduct ON BandedProduct.intIDProduct = CoupledProduct.intIDCoupledProduct
       INNER JOIN ProductBase as BandedProductBase ON BandedProductBase.intIDProductBase = BandedProduct.intIDProductBase
       INNER JOIN ISObject as ISObject_Banded ON ISObject_Banded.intIDISObject = BandedProduct.intIDISObject
     WHERE ISObject_Banded.bitIsDeleted=0
     GROUP BY Product.intIDProduct
)  as SumTable
     ON SumTable.intIDProduct = Product.intIDProduct 
 WHERE {whereOperation}";
                    }

                    // double.MinValue marks the value as not yet loaded, so getDefaultDeliveryTime
                    // is called at most once while the field keeps its loaded value.
                    if (this._defaultDeliveryTime == double.MinValue) 
                        this._defaultDeliveryTime = getDefaultDeliveryTime();
                    var parameters = new List<SqlParameter>();
                    parameters.Add(new SqlParameter("DefaultDeliveryTime", this._defaultDeliveryTime));
                    // The return value of execQuery is taken as the number of affected or selected
                    // rows for this pass.
                    int execResult = execQuery(sql, parameters, "updateMainStoreStateAndAvailability");
                    if (tableName == "Product") mainProductsCount = execResult;
                    else basesCount = execResult;
                }

                
                // Takes the larger count instead of the sum, e.g. 5 Product rows and 3 ProductBase
                // rows report 5.
                result.AffectedCounts.StateUpdatedMainProducts = Math.Max(mainProductsCount, basesCount);
                DebugMessage("Updated store state and availability, products affected: {0}", result.AffectedCounts.StateUpdatedMainProducts);
            }
            else
            {
                DebugMessage("No store aggregation is enabled by setting");
            }

        }

        /// <summary>
        /// Returns SQL text comparing the stored bit column with a flag derived from the subquery
        /// counts: ISEQUAL gives the assignment form and NONEQUAL gives the change test. Mode all
        /// requires every coupled item to have the flag, and allvisible requires every visible item
        /// to have it. Any mode not listed, including none, returns an empty string.
        /// </summary>
        private string getAggregatedSignFieldCompare(AllGroupingOptions.SignAggregationModeEnum mode, string fieldName, EC compareOperator)
        {
            string operand = "=";
            string aggregatedFieldName = "bit" + fieldName;

            if (compareOperator == EC.NONEQUAL)
            {
                operand = "<>";
                aggregatedFieldName = "IsNull(" + aggregatedFieldName + ",0)";
            }
            switch (mode)
            {
                case AllGroupingOptions.SignAggregationModeEnum.atleastone: return aggregatedFieldName + " " + operand + " case when " + fieldName + "SumAll > 0 then 1 else 0 end";
                case AllGroupingOptions.SignAggregationModeEnum.atleastonevisible: return aggregatedFieldName + " " + operand + " case when " + fieldName + "SumVisible > 0 then 1 else 0 end";
                // With no visible items, a custom sign gives XSumVisible 0 = VisibleItemsCount 0,
                // so the result is 1. NotInStoreSumVisible uses ELSE NULL, so its sum is NULL in
                // that case and the result is 0.
                case AllGroupingOptions.SignAggregationModeEnum.allvisible: return aggregatedFieldName + " " + operand + " case when " + fieldName + "SumVisible = VisibleItemsCount then 1 else 0 end";
                case AllGroupingOptions.SignAggregationModeEnum.all: return aggregatedFieldName + " " + operand + " case when " + fieldName + "SumAll = AllItemsCount then 1 else 0 end";
            }
            return String.Empty;
        }

        /// <summary>
        /// Defaults the subquery column stem to fieldName + "Sum", e.g. "AmountInStore" becomes
        /// "AmountInStoreSum".
        /// </summary>
        private string getAggregatedNumFieldCompare(AllGroupingOptions.AggregationModeEnum mode, string fieldName, EC compareOperator)
        {
            return getAggregatedNumFieldCompare(mode, fieldName, fieldName + "Sum", compareOperator);
        }

        private string getAggregatedNumFieldCompare(AllGroupingOptions.AggregationModeEnum mode, string fieldName, string aggregatedFieldName, EC compareOperator)
        {
            return getAggregatedNumFieldCompare(mode, fieldName, aggregatedFieldName, String.Empty, compareOperator);
        }

        /// <summary>
        /// Builds "numField = Column" or "IsNull(numField, 0) &lt;&gt; Column", where Column is the
        /// stem with its mode suffix. A non-empty aggregatedFieldMask is a composite format string
        /// into which that column name is placed as {0}; none of the shown callers pass one.
        /// </summary>
        private string getAggregatedNumFieldCompare(AllGroupingOptions.AggregationModeEnum mode, string fieldName, string aggregatedFieldName,
                                                string aggregatedFieldMask, EC compareOperator)
        {
            string operand = "=";
            fieldName = "num" + fieldName;
            if (compareOperator == EC.NONEQUAL)
            {
                operand = "<>";
                fieldName = "IsNull(" + fieldName + ", 0)";
            }
            // For example, ("DeliveryTimeMin", all) resolves to "DeliveryTimeMinAll".
            string aggregatedFieldModeName = getAggregatedFieldName(aggregatedFieldName, mode);
            if (!String.IsNullOrEmpty(aggregatedFieldMask))
                aggregatedFieldModeName = String.Format(aggregatedFieldMask, aggregatedFieldModeName);
            string condition = fieldName + " " + operand + " " + aggregatedFieldModeName;
            return condition;
        }

        /// <summary>
        /// Appends "All" or "Visible" to the stem; any other mode appends nothing.
        /// </summary>
        private static string getAggregatedFieldName(string aggregatedFieldName, AllGroupingOptions.AggregationModeEnum mode)
        {
            string modeSuffix = string.Empty;
            switch (mode)
            {
                case AllGroupingOptions.AggregationModeEnum.all: modeSuffix = "All"; break;
                case AllGroupingOptions.AggregationModeEnum.onlyvisible: modeSuffix = "Visible"; break;
                default: break;
            }
            string aggregatedFieldModeName = aggregatedFieldName + modeSuffix;
            return aggregatedFieldModeName;
        }



        /// <summary>
        /// True when store state, store amount or availability aggregation is set to a mode other
        /// than none, or when IsSignToAggregate reports flag signs to aggregate.
        /// </summary>
        private bool isSetMainStoreAggregation()
        {
            return (this._options.UpdateMainStoreState != AllGroupingOptions.SignAggregationModeEnum.none ||
                    this._options.UpdateMainStoreAmount != AllGroupingOptions.AggregationModeEnum.none ||
                    this._options.UpdateMainAvailability != AllGroupingOptions.AggregationModeEnum.none ||
                    this._options.IsSignToAggregate() 
               );
        }


        private double getDefaultDeliveryTime()
        {
            return 7;
        }

        /// <summary>
        /// Вызов запроса на очистку всех группировок
        /// </summary>
        public AutoGroupingResult RemoveAllGroupings(AllGroupingOptions options)
        {
            // Deletes every grouping and what it produced, and reports the counts, a success flag
            // and the failing phase's message in the returned result.
            LogMessage("RemoveGroupings STARTING...");
            // The helpers read this, e.g. removeAllCreatedMainProducts checks CreateMainEnabled.
            this._options = options;
            AutoGroupingResult autoGroupingResult = new AutoGroupingResult();
            // Result starts as true and is set to false only in the catch block.
            autoGroupingResult.Result = true;
            // Updated before each step so that the exception log names the step that failed.
            string phase = string.Empty;
            DateTime start = DateTime.Now;
            try
            {
                // Counted before removeAllCoupledProducts deletes the intSignificance 7 rows,
                // since the query would find none afterwards.
                autoGroupingResult.AffectedCounts.GroupingsCount = execQuery("select Distinct intIDProduct from CoupledProduct where intSignificance=7", null,  "RemoveAllGroupings-counting groupings");
                phase = "removeAllProductGroupingMembers";
                // Group members are removed before their groupings, and couplings before the
                // created main products.
                removeAllProductGroupingMembers(autoGroupingResult);
                phase = "removeAllProductGroupings";
                removeAllProductGroupings(autoGroupingResult);
                phase = "removeAllCoupledProducts";
                removeAllCoupledProducts(autoGroupingResult);
                phase = "removeAllCreatedMainProducts";
                removeAllCreatedMainProducts(autoGroupingResult);
                phase = "removeAllProductPropertyRefinements";
                removeAllProductPropertyRefinements(autoGroupingResult);
                phase = "unhideAllProducts";
                unhideAllProducts(autoGroupingResult);
            }
            catch (Exception e)
            {
                // Any exception stops the remaining steps; the message is returned in Reason
                // instead of being rethrown.
                LogException("RemoveAllGroupings in phase: " + phase, e);
                autoGroupingResult.Result = false;
                autoGroupingResult.Reason = "Exception: " + e.Message;
            }
            string successFail = "SUCCESS";
            string reason = string.Empty;
            if (!autoGroupingResult.Result)
            {
                reason = ", reason: " + autoGroupingResult.Reason;
                successFail = "FAILED";
            }            
            TimeSpan dur = DateTime.Now - start;
            // The format prints at least one and at most two decimals, e.g. 2.5 seconds prints as
            // "2.5".
            LogMessage("REMOVING FINISHED. Result=" + successFail + reason + ", Duration: {0:0.0#} s", dur.TotalSeconds);
            LogMessage("---------------------------------------------------------------------------------------------------------");
            return autoGroupingResult;
        }

        /// <summary>
        /// Runs two stored procedures in sequence without parameters, passing the phase label to
        /// execProcedure.
        /// </summary>
        private void GenerateInlevels()
        {
            string phase = "GenerateInlevels";

            execProcedure("sp_update_all_inlevels", null, phase);
            execProcedure("sp_UpdateProductCountInLevel", null, phase);
        }

        private void UpdateCataloguePrefilledTables()
        {
            // Runs eight stored procedures in the listed order without parameters, all under the
            // same phase label.
            string phase = "UpdateCataloguePrefilledTables";
            execProcedure("sp_UpdatePropertyUsedInLevel", null, phase);
            execProcedure("sp_UpdatePropertyTextValueUsedInLevel", null, phase);
            execProcedure("sp_UpdateManufacturerUsedInLevel", null, phase);
            execProcedure("sp_UpdateActionProduct", null, phase);
            execProcedure("sp_UpdateTipProduct", null, phase);
            execProcedure("sp_UpdateSaleProduct", null, phase);
            execProcedure("sp_UpdateNewBieProduct", null, phase);
            execProcedure("sp_UpdateAddedOnProduct", null, phase);

        }

        private void removeAllProductPropertyRefinements(AutoGroupingResult result)
        {
            // Only rows with bitAutoCreated=1 are deleted; all other refinements remain.
            string sql = "Delete from ProductPropertyRefinement where bitAutoCreated=1";
            result.AffectedCounts.DeletedProductPropertyRefinements = execQuery(sql, null, "removeAllProductPropertyRefinements");
        }

        private void removeAllCreatedMainProducts(AutoGroupingResult result)
        {
            // When CreateMainEnabled is false nothing is deleted and DeletedMainProducts is left
            // unchanged.
            if (this._options.CreateMainEnabled)
            {
                ProductCollection coll = new ProductCollection(_core, "AutoCreatedMainProducts");
                // Filters the collection on the ProductType constraint equal to
                // MAINGROUPINGPRODUCT.
                Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue filter = coll.DynamicSql.FilterRoot.AddFilterValue(_core.Config.GetConstraint("ProductType"));
                filter.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
                filter.Value = (short)EnumProductType.MAINGROUPINGPRODUCT;
                // Read before ClearItems so that it reflects the products the filter found.
                int count = coll.Count;
                if (_logEachQuery || _testMode)
                    logQuery(coll.UsedQuery, "Deleting all created main products");
                coll.ClearItems();
                // ClearItems followed by SaveCollection is how the collection removes the loaded
                // products.
                coll.SaveCollection();
                result.AffectedCounts.DeletedMainProducts = count;
                DebugMessage("Deleting created main products finished, deleted count: {0}", result.AffectedCounts.DeletedMainProducts);
            }
        }

        private void removeAllCoupledProducts(AutoGroupingResult result)
        {
            // Removes grouping couplings (intSignificance 7) and any coupling flagged
            // bitAutocreated=1.
            string sql = "Delete from CoupledProduct where intSignificance = 7 or bitAutocreated=1";
            result.AffectedCounts.DeletedCoupledProducts = execQuery(sql,null,"removeAllCoupledProducts");
        }

        private void removeAllProductGroupingMembers(AutoGroupingResult result)
        {
            // Unfiltered, so every member row is deleted, not only those of automatic groupings.
            string sql = "Delete from ProductGroupingMember";
            result.AffectedCounts.DeletedProductGroupingMembers = execQuery(sql,null,"removeAllProductGroupingMembers");
        }

        private void removeAllProductGroupings(AutoGroupingResult result)
        {
            // Unfiltered, so every grouping row is deleted.
            string sql = "Delete from ProductGrouping";
            result.AffectedCounts.DeletedProductGroupings = execQuery(sql,null,"removeAllProductGroupings");
        }

        #region grouping
        /// <summary>
        /// Runs one rule through the full pipeline, with each step adding its counts to the same
        /// result; exceptions from a step propagate to the caller.
        /// </summary>
        private AutoGroupingResult doGroupingByRule(GroupingRule rule, bool changes, DateTime fromDate, int rulesCount)
        {
            LogMessage("STARTING GROUPING BY RULE {0}, grouping field: {1}", rule.IDGroupingRule, rule.GroupingValue.ToString());
            AutoGroupingResult autoGroupingResult = new AutoGroupingResult();
            // Sets ProductSegmentationDisabled on the shared _core object, and this method does
            // not reset it.
            _core.ProductSegmentationDisabled = true;
            // Writes the default language code back into the rule object when it has none.
            if (String.IsNullOrEmpty(rule.LanguageCode))
                rule.LanguageCode = getDefLanguageCode();

            // Missing main products are created only when the global option, the rule's own option
            // and the main-product setting all allow it.
            if (_options.CreateMainEnabled && rule.CreateMainProductEnabled && rule.MainSetting.IsMainProduct)
            {
                createMissingMainProducts(rule, changes, fromDate, rulesCount, autoGroupingResult);
            }
            // Steps run in this order because each one reads the temp tables that earlier steps
            // filled.
            fillTempMainGroupingTable(rule, changes, fromDate, rulesCount, autoGroupingResult);
            if (rule.MainSetting.IsMainProduct)
                fillTempMainProductsTable(rule, changes, fromDate, rulesCount, autoGroupingResult);
            fillTempGroupingMemberTable(rule, changes, fromDate, rulesCount, autoGroupingResult);
            // Must run after fillTempGroupingMemberTable, or every grouping would look empty, and
            // before fillCoupledProductsTable, so flagged groupings are in place before couplings
            // are built.
            removeTempMainProductsTableWithoutMembers(rule);
            fillCoupledProductsTable(rule, rulesCount, autoGroupingResult);
            setAttributesOfCoupledProducts(rule, changes, fromDate, autoGroupingResult);
            if (_options.CreateMainEnabled && rule.CreateMainProductEnabled)
            {
                updateCreatedMainProducts(rule, changes, fromDate, autoGroupingResult);
            }

            if (rule.MainSetting.IsMainProduct)
                setAttributesOfMainProducts(rule, autoGroupingResult);
            if (rule.PropertyBindings != null && rule.PropertyBindings.Count > 0)
                fillProductPropertyRefinement(rule, autoGroupingResult);
            // Reached only when every step returned normally, since this method catches nothing.
            autoGroupingResult.Result = true;
            return autoGroupingResult;
        }

        /// <summary>
        /// Конечная очистка группировок без подрейзделов - чтобы вывод статистики был корректным.
        /// </summary>
        private void removeTempMainProductsTableWithoutMembers(GroupingRule rule)
        {
            // Records the running step in _lastPhase.
            _lastPhase = "removeTempMainProductsTableWithoutMembers";
            // The LEFT JOIN with "is null" picks groupings that have no member row; they are
            // flagged with bitIsDeleted=1 rather than removed.
            string sql = $@"Update {TempProductGroupingTable} Set bitIsDeleted=1 from {TempProductGroupingTable} as GroupingTable LEFT JOIN {TempProductGroupingMemberTable} as MemberTable ON GroupingTable.intIDProductGrouping = MemberTable.intIDProductGrouping " +
                @" WHERE MemberTable.intIDProductGrouping is null ";
            // Passes the rule ID along with the query and a label naming the temp table.
            execQuery(sql, rule.IDGroupingRule, "remove empty groupings from temp table " + TempProductGroupingTable);
        }
        #endregion
    }
}
