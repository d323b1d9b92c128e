/*
 * Tests how DynSql turns filter values and orderings on ProductCollection into SQL through
 * SqlProcedure.ToSql. The checks cover whether it picks the configured stored procedure or the
 * dynamic query, how it builds the PAGE, COUNT and ALL forms, and how it writes values into the
 * text. Further tests build real collections over OfflineBusinessCore and check that their
 * switches add the expected conditions to ViewFilter or DynamicSql and remove them again. Only
 * filter trees and SQL text are compared, and nothing runs against a database.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Modules.Enquiry;
using Xunit;

namespace Tests.BusinessLayer
{
    public class DynSqlTests
    {
        private const int USER = 7;

        /// <summary>
        /// Writes a new config directory on each call, so no test sees another test's files.
        /// </summary>
        private static BusinessLayerConfig Config(bool withCountAndPage = true)
        {
            return new BusinessLayerConfig(BusinessConfigFiles.Write(BusinessConfigFiles.CONSTRAINTS,
                BusinessConfigFiles.BUSINESSOBJECTS, BusinessConfigFiles.COLLECTIONS, BusinessConfigFiles.SqlQueries(withCountAndPage)));
        }

        /// <summary>
        /// The request BasicCollection builds: filter values on named constraints, an ordering.
        /// </summary>
        private static DynSql NameAndPriceRequest(BusinessLayerConfig config)
        {
            // The collection name must match a COLLECTION name in the config.
            DynSql dynSql = new DynSql(config, "ProductCollection", USER, 0, 1);
            // Filter values added under FilterRoot are joined by AND, as WHERE below shows.
            WhereFilterValue name = dynSql.FilterRoot.AddFilterValue(config.GetConstraint("Name"));
            name.CompareOperator = EnumCompareOperator.LIKE;
            name.Value = "O'Brien%";
            WhereFilterValue price = dynSql.FilterRoot.AddFilterValue(config.GetConstraint("Price"));
            price.CompareOperator = EnumCompareOperator.HIGHER;
            price.Value = 100.5;
            // Price descending becomes "ORDER BY p.numPrice DESC"; in the page body it fills the
            // OVER clause.
            Ordering order = new Ordering(config.GetConstraint("Price"));
            order.IsDesc = true;
            dynSql.Ordering.Add(order);
            return dynSql;
        }

        /// <summary>
        /// Each value is written in its own parentheses and the group in outer ones. The text value
        /// is quoted with its apostrophe doubled, and the double 100.5 is written bare.
        /// </summary>
        private const string WHERE = "((p.strName LIKE 'O''Brien%') AND (p.numPrice > 100.5))";
        /// <summary>
        /// One line per mapped column of the selected table, in MAPPEDCOLUMNS order, as
        /// "[alias].[column] as prefix_column".
        /// </summary>
        private const string FIELDS = "[p].[intIDProduct] as p_intIDProduct,\n[p].[strName] as p_strName,\n[p].[numPrice] as p_numPrice";

        [Fact]
        public void PageOfAFilteredOrderedListBecomesOneSqlText()
        {
            // ProductByName takes only Name, so with Price also filtered the dynamic ProductList
            // query is used.
            SqlProcedure procedure = NameAndPriceRequest(Config()).SqlProcedure;
            Assert.False(procedure.IsStoreProcedure());

            CommandType commandType;
            SqlParameter[] parameters;
            EnumProcedureType realType;
            // Page index 3 and page size 20; the last argument 0 means no TOP limit.
            string sql = procedure.ToSql(EnumProcedureType.PAGE, false, out commandType, out parameters, 3, 20, out realType, 0);

            Assert.Equal(EnumProcedureType.PAGE, realType);
            Assert.Equal(CommandType.Text, commandType);
            // {ORDERBY} becomes "\n ORDER BY ...", {FIELDS} gains a leading " \n ", {ANDWHERE}
            // becomes "\n AND " plus the filter, and the page tags become the numbers.
            Assert.Equal("SELECT * FROM (SELECT ROW_NUMBER() OVER (\n ORDER BY p.numPrice DESC) AS RowNum, \n " + FIELDS +
                " FROM Product p WHERE p.bitActive = 1 \n AND " + WHERE + ") x WHERE RowNum BETWEEN 3 * 20 + 1 AND (3 + 1) * 20", sql);
            // Filter values of a dynamic query are written into the text (quotes doubled), so no
            // parameters go with it.
            Assert.Null(parameters);
        }

        [Fact]
        public void CountUsesTheCountBodyAndMissingBodiesFallBackToTheFullQuery()
        {
            CommandType commandType;
            SqlParameter[] parameters;
            EnumProcedureType realType;

            SqlProcedure procedure = NameAndPriceRequest(Config()).SqlProcedure;
            // The COUNT overload takes no paging arguments; the count body has no {ORDERBY}, so
            // the ordering is dropped.
            string sql = procedure.ToSql(EnumProcedureType.COUNT, out commandType, out parameters, out realType, 0);
            Assert.Equal(EnumProcedureType.COUNT, realType);
            Assert.Equal("SELECT COUNT(*) FROM Product p WHERE p.bitActive = 1 \n AND " + WHERE, sql);

            // Page size 0 means no paging: the whole list with the filter as WHERE clause.
            string all = "SELECT \n " + FIELDS + " FROM Product p \n WHERE " + WHERE + " \n ORDER BY p.numPrice DESC";
            // Page size 0 turns a PAGE request into ALL, and realType reports it.
            sql = procedure.ToSql(EnumProcedureType.PAGE, false, out commandType, out parameters, 3, 0, out realType, 0);
            Assert.Equal(EnumProcedureType.ALL, realType);
            Assert.Equal(all, sql);

            // Without count and page bodies, both requests give the full list text, and only
            // realType ALL tells the caller that no page or count came back.
            SqlProcedure noBodies = NameAndPriceRequest(Config(false)).SqlProcedure;
            Assert.Equal(all, noBodies.ToSql(EnumProcedureType.PAGE, false, out commandType, out parameters, 3, 20, out realType, 0));
            Assert.Equal(EnumProcedureType.ALL, realType);
            Assert.Equal(all, noBodies.ToSql(EnumProcedureType.COUNT, out commandType, out parameters, out realType, 0));
            Assert.Equal(EnumProcedureType.ALL, realType);

            // Without filter and ordering the tags vanish; a positive maxCount becomes TOP.
            DynSql plain = new DynSql(Config(), "ProductCollection", USER, 0, 1);
            // The emptied {WHERE} and {ORDERBY} tags leave their spaces behind, hence the two
            // trailing spaces; TOP 50 goes before the fields.
            Assert.Equal("SELECT \n  TOP 50 " + FIELDS + " FROM Product p  ",
                plain.SqlProcedure.ToSql(EnumProcedureType.ALL, out commandType, out parameters, out realType, 50));
        }

        [Fact]
        public void InlinedValuesStayLiterals()
        {
            BusinessLayerConfig config = Config();
            DynSql dynSql = new DynSql(config, "ProductCollection", USER, 0, 1);
            // With no operator set, the value is written with "=". Every value here is written
            // inside single quotes with its quotes doubled, even for the int and float
            // constraints, so each stays one literal.
            dynSql.FilterRoot.AddFilterValue(config.GetConstraint("Name")).Value = "x' OR '1'='1";
            dynSql.FilterRoot.AddFilterValue(config.GetConstraint("IDLevel")).Value = "5; DROP TABLE Product";
            WhereFilterValue price = dynSql.FilterRoot.AddFilterValue(config.GetConstraint("Price"));
            price.CompareOperator = EnumCompareOperator.LESS;
            price.Value = "1 OR 1=1";

            CommandType commandType;
            SqlParameter[] parameters;
            EnumProcedureType realType;
            string sql = dynSql.SqlProcedure.ToSql(EnumProcedureType.ALL, out commandType, out parameters, out realType, 0);
            Assert.Contains(" WHERE ((p.strName = 'x'' OR ''1''=''1') AND (p.intIDLevel = '5; DROP TABLE Product') AND (p.numPrice < '1 OR 1=1'))", sql);
        }

        // A text filter for an empty value (null) asks for rows whose text is missing or empty.
        [Fact]
        public void TextEqualToNullBecomesAnEmptyTextCondition()
        {
            BusinessLayerConfig config = Config();
            DynSql dynSql = new DynSql(config, "ProductCollection", USER, 0, 1);
            // Null on the nvarchar Name with the default operator becomes IsNull(column, '') = '';
            // the int 5 on Price is written bare.
            dynSql.FilterRoot.AddFilterValue(config.GetConstraint("Name")).Value = null;
            WhereFilterValue price = dynSql.FilterRoot.AddFilterValue(config.GetConstraint("Price"));
            price.CompareOperator = EnumCompareOperator.LESS;
            price.Value = 5;

            CommandType commandType;
            SqlParameter[] parameters;
            EnumProcedureType realType;
            string sql = dynSql.SqlProcedure.ToSql(EnumProcedureType.ALL, out commandType, out parameters, out realType, 0);
            Assert.Contains(" WHERE ((IsNull(p.strName, '') = '') AND (p.numPrice < 5))", sql);
        }

        [Fact]
        public void StoredProcedureMatchingTheFilterTakesValuesAndPagingAsParameters()
        {
            BusinessLayerConfig config = Config();
            DynSql dynSql = new DynSql(config, "ProductCollection", USER, 0, 1);
            // Only Name is filtered, which matches the single whereconstraint of ProductByName, so
            // that stored procedure is chosen.
            dynSql.FilterRoot.AddFilterValue(config.GetConstraint("Name")).Value = "O'Brien";
            SqlProcedure procedure = dynSql.SqlProcedure;
            Assert.True(procedure.IsStoreProcedure());

            CommandType commandType;
            SqlParameter[] parameters;
            EnumProcedureType realType;
            // PAGE calls the sqlprocedurenamebypage name, and the value goes as a parameter
            // without quote doubling.
            string sql = procedure.ToSql(EnumProcedureType.PAGE, false, out commandType, out parameters, 2, 10, out realType, 0);
            Assert.Equal(EnumProcedureType.PAGE, realType);
            Assert.Equal(CommandType.StoredProcedure, commandType);
            Assert.Equal("spProductByNamePage", sql);
            // Parameter order: the filter values, then @pagesize, @pageindex and the session
            // account.
            Assert.Equal(new[] { "@strName=O'Brien", "@pagesize=10", "@pageindex=2", "@intSessionAccountID=7" },
                System.Array.ConvertAll(parameters, p => p.ParameterName + "=" + p.Value));

            // COUNT calls the sqlcountprocedurename and drops the paging parameters.
            sql = procedure.ToSql(EnumProcedureType.COUNT, out commandType, out parameters, out realType, 0);
            Assert.Equal("spProductByNameCount", sql);
            Assert.Equal(new[] { "@strName=O'Brien", "@intSessionAccountID=7" },
                System.Array.ConvertAll(parameters, p => p.ParameterName + "=" + p.Value));
        }

        private static BusinessCore Core()
        {
            // Only the constraints file is written; the collection tests below need only the
            // constraints they filter on.
            return OfflineBusinessCore.Create(BusinessConfigFiles.Write(BusinessConfigFiles.COLLECTION_CONSTRAINTS, null, null, null));
        }

        // A property values collection switched from selectable properties to parameters
        // (Selectable true, then false) refuses to give selectable properties.
        [Fact]
        public void CollectionSwitchedToParametersGivesNoSelectableProperties()
        {
            BusinessCore core = Core();
            ProductPropertyRefinementCollection values = new ProductPropertyRefinementCollection(core, "ProductPropertyRefinementCollection");
            values.Selectable = true;
            values.Selectable = false;

            Assert.Throws<InvalidOperationException>(() => values.GetSelectableProps());
        }

        // The texts of one level, asked of a level collection, are filtered on that level's ID.
        [Fact]
        public void LevelTextsAreFilteredOnTheLevel()
        {
            BusinessCore core = Core();
            LevelCollection levels = new LevelCollection(core, "LevelCollection");

            // IsAppliedConstr looks the filter value up by constraint name and operator.
            WhereFilterValue filter = levels.GetLevelLangs(5).DynamicSql.FilterRoot.IsAppliedConstr("IDLevel", EnumCompareOperator.ISEQUAL);
            Assert.NotNull(filter);
            Assert.Equal(5, filter.Value);
        }

        // Levels without texts left out of the shown list: the list keeps the levels that have
        // texts (IDLevelLangAttrs is not null); off again, that condition is gone.
        [Fact]
        public void LevelsWithoutTextsSwitchFiltersOnTheTextsAndIsRemovedAgain()
        {
            LevelCollection levels = new LevelCollection(Core(), "LevelCollection");
            levels.DisableLevelWithoutLangAttrs = true;
            // Describe leaves a trailing space because an ISNOTNULL value is null.
            Assert.Equal("IDLevelLangAttrs ISNOTNULL ", Describe(Assert.Single(levels.ViewFilter.FilterRoot.ChildItems)));

            levels.DisableLevelWithoutLangAttrs = false;
            // Switching off removes the condition instead of reversing it.
            Assert.Empty(levels.ViewFilter.FilterRoot.ChildItems);
        }

        /// <summary>
        /// Fails unless the filter is a single value, and renders it as "name operator value", with
        /// the operator's enum name.
        /// </summary>
        private static string Describe(IFilter filter)
        {
            WhereFilterValue value = Assert.IsType<WhereFilterValue>(filter);
            return value.ConstraintConfig.Name + " " + value.CompareOperator + " " + value.Value;
        }

        // The enquiry list's "valid only" switch: on, both the shown list and the query keep the valid
        // enquiries (IsValid = 1); off again, neither keeps any IsValid condition.
        [Fact]
        public void ValidEnquiriesSwitchFiltersTheViewAndTheQueryAlikeAndIsRemovedAgain()
        {
            EnquiryCollection enquiries = new EnquiryCollection(Core(), "Enquiries");
            enquiries.ValidEnquiry = true;
            // Both lists must carry the same single condition.
            Assert.Equal("IsValid ISEQUAL 1", Describe(Assert.Single(enquiries.ViewFilter.FilterRoot.ChildItems)));
            Assert.Equal("IsValid ISEQUAL 1", Describe(Assert.Single(enquiries.DynamicSql.FilterRoot.ChildItems)));

            enquiries.ValidEnquiry = false;
            Assert.Empty(enquiries.ViewFilter.FilterRoot.ChildItems);
            Assert.Empty(enquiries.DynamicSql.FilterRoot.ChildItems);
        }

        // The EET health report counts failed transfers of the last hours: a failure has State below
        // -200, -100 or -1, one OR group beside the date and production (IsTest = 0) conditions.
        [Fact]
        public void FailedEetTransfersAreAnyOfTheFailureStatesWithinTheWindow()
        {
            // The method is not public, so it is reached through reflection; the collection it
            // returns is only inspected, never loaded.
            BasicCollection failed = (BasicCollection)typeof(EetChecker)
                .GetMethod("getFailedTransferRecordLogItems", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new EetChecker(Core()), new object[] { false, 48 });

            // Everything sits in one AND group of four. Only its third and fourth children are
            // checked here.
            FilterBindOperator all = Assert.IsType<FilterBindOperator>(Assert.Single(failed.DynamicSql.FilterRoot.ChildItems));
            Assert.Equal(EnumBindOperator.AND, all.EnumOperator);
            Assert.Equal(4, all.ChildItems.Count);
            Assert.Equal("IsTest ISEQUAL 0", Describe(all.ChildItems[2]));
            FilterBindOperator states = Assert.IsType<FilterBindOperator>(all.ChildItems[3]);
            Assert.Equal(EnumBindOperator.OR, states.EnumOperator);
            // The OR group holds the three state conditions in this order.
            Assert.Equal(new[] { "State LESS -200", "State ISEQUAL -100", "State ISEQUAL -1" }, states.ChildItems.Select(Describe));
        }
    }
}
