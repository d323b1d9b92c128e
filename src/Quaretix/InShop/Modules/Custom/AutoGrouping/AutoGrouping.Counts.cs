/*
 * Fills the run's statistics objects, each with a single multi-column SELECT. getAffectedCounts
 * reads the #AG working tables and the tables named by TempProductGroupingMemberTable and
 * TempProductGroupingTable. Tables with a # name are local SQL Server temporary tables, visible
 * only to the session that created them. getTotalCounts reads the permanent tables and, for
 * products, counts only those whose ISObject is not deleted. Both methods record their name in
 * _lastPhase, log the query when _logEachQuery is set and pass the main grouping product type as
 * @MainProductType.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    internal partial class AutoGrouping
    {
        /// <summary>
        /// Counts of the products and groupings this run worked on, read from the working tables
        /// after the permanent tables were updated; the counters set by the steps stay as they are.
        /// </summary>
        private void getAffectedCounts(EditedGroupingCounts counts)
        {
            _lastPhase = "getAffectedCounts";
            // The columns are read by position, so their order here fixes the reader indexes
            // below. The second column adds two counts; for example 3 product refinements plus 4
            // main product refinements give 7. Hidden items are counted among the coupled
            // products, sale-forbidden ones among the main products.
            string query = @"SELECT 
  (SELECT Count(DISTINCT intIDProduct) FROM #AGCoupledProduct), 
  (SELECT Count(*) FROM #AGProductPropertyRefinement) + (SELECT Count(*) FROM #AGMainProductPropertyRefinement), 
  (SELECT Count(*) FROM #AGMainProduct INNER JOIN Product ON Product.intIDProduct = #AGMainProduct.intIDProduct 
      INNER JOIN ProductBase ON ProductBase.intIDProductBase = Product.intIDProductBase WHERE ProductBase.Type = @MainProductType), 
  (SELECT Count(*) FROM Product INNER JOIN (SELECT DISTINCT intIDCoupledProduct FROM #AGCoupledProduct) as CP ON CP.intIDCoupledProduct = Product.intIDProduct WHERE Product.bitAGHidden = 1), 
  (SELECT Count(*) FROM Product INNER JOIN (SELECT DISTINCT intIDProduct FROM #AGMainProduct) as MP ON MP.intIDProduct = Product.intIDProduct WHERE Product.bitSaleForbidden = 1), 
  (SELECT Count(*) FROM " + TempProductGroupingMemberTable + @" WHERE bitIsDeleted = 1), 
  (SELECT Count(*) FROM " + TempProductGroupingTable + @" WHERE bitIsDeleted = 1)";
            if (_logEachQuery) logQuery(query, _lastPhase);
            // The short cast makes the parameter smallint, which ProductBase.Type is compared
            // against.
            using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader(CommandType.Text, query, new SqlParameter("MainProductType", (short)EnumProductType.MAINGROUPINGPRODUCT)))
            {
                // A single row is expected. If none is read, every field of counts keeps the value
                // it had.
                if (dr.Read())
                {
                    // Indexes 0 to 6 follow the SELECT order; adding or moving a column means
                    // shifting these reads.
                    counts.MainCoupledCount = dr.GetInt32(0);
                    counts.RefinementsCount = dr.GetInt32(1);
                    counts.CreatedMainProducts = dr.GetInt32(2);
                    counts.HiddenItemsCount = dr.GetInt32(3);
                    counts.SaleForbiddenProductCount = dr.GetInt32(4);
                    counts.DeletedProductGroupingMembers = dr.GetInt32(5);
                    counts.DeletedProductGroupings = dr.GetInt32(6);
                }
            }
        }

        /// <summary>
        /// Counts of all groupings in the shop: groupings and their members, main products with
        /// grouped items, auto-created refinements, created main products, hidden items and main
        /// products forbidden for sale.
        /// </summary>
        private GroupingCounts getTotalCounts()
        {
            _lastPhase = "getTotalCounts";
            GroupingCounts counts = new GroupingCounts();
            // Groupings, grouping members and auto-created refinements are counted without a
            // deleted filter, while the product counts join ISObject and skip deleted objects. The
            // third column counts each product only once, however many coupled rows it has.
            string query = @"SELECT 
  (SELECT Count(*) FROM ProductGrouping), 
  (SELECT Count(*) FROM ProductGroupingMember), 
  (SELECT Count(DISTINCT CoupledProduct.intIDProduct) FROM CoupledProduct 
      INNER JOIN Product ON Product.intIDProduct = CoupledProduct.intIDProduct 
      INNER JOIN ISObject ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted = 0 
    WHERE CoupledProduct.intSignificance = 7), 
  (SELECT Count(*) FROM ProductPropertyRefinement WHERE bitAutoCreated = 1), 
  (SELECT Count(*) FROM Product INNER JOIN ProductBase ON ProductBase.intIDProductBase = Product.intIDProductBase 
      INNER JOIN ISObject ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted = 0 
    WHERE ProductBase.Type = @MainProductType), 
  (SELECT Count(*) FROM Product INNER JOIN ISObject ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted = 0 
    WHERE Product.bitAGHidden = 1), 
  (SELECT Count(*) FROM Product INNER JOIN ISObject ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted = 0 
    WHERE Product.bitSaleForbidden = 1 and exists(Select * from CoupledProduct where CoupledProduct.intIDProduct = Product.intIDProduct and CoupledProduct.intSignificance = 7))";
            if (_logEachQuery) logQuery(query, _lastPhase);
            using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader(CommandType.Text, query, new SqlParameter("MainProductType", (short)EnumProductType.MAINGROUPINGPRODUCT)))
            {
                if (dr.Read())
                {
                    // The layout differs from getAffectedCounts: GroupingsCount comes first, and
                    // index 1 is the member count stored as CoupledProductCount.
                    counts.GroupingsCount = dr.GetInt32(0);
                    counts.CoupledProductCount = dr.GetInt32(1);
                    counts.MainCoupledCount = dr.GetInt32(2);
                    counts.RefinementsCount = dr.GetInt32(3);
                    counts.CreatedMainProducts = dr.GetInt32(4);
                    counts.HiddenItemsCount = dr.GetInt32(5);
                    counts.SaleForbiddenProductCount = dr.GetInt32(6);
                }
            }
            // When no row is read, a GroupingCounts with default field values is returned.
            return counts;
        }
    }
}
