/*
 * Builds BusinessLayerConfig from config files written by BusinessConfigFiles and checks how
 * constraints, business objects, collections and SQL queries are loaded and then found by name. It
 * also covers absent files, a list entry without SubType, a collection naming an undefined query,
 * and a filter tree with an empty nested group.
 */
using System;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Xunit;

namespace Tests.BusinessLayer
{
    public class BusinessConfigTests
    {
        [Fact]
        public void ReadsTheConfigDirAndFindsEntriesByNameLikeBusinessCore()
        {
            // BusinessCore.ReadConfig builds the config from ConfigPath; collections are then found
            // by upper-cased class name, their queries by identity, the sub-item by type name.
            BusinessLayerConfig config = new BusinessLayerConfig(BusinessConfigFiles.WriteAll());

            // Collections are keyed by upper-cased class name, so "ProductCollection" is found as
            // "PRODUCTCOLLECTION".
            BusinessCollectionConfig collection = (BusinessCollectionConfig)config.Collections["PRODUCTCOLLECTION"];
            Assert.Equal(new[] { "ProductByName", "ProductList" }, collection.SqlQueries.ConvertAll(q => q.Identity).ToArray());
            // The collection finds its query regardless of case here: "productlist" finds the one
            // with identity "ProductList".
            CollectionSqlQuery listQuery = collection.GetSqlQuery("productlist");
            Assert.Equal("Product", listQuery.MappedTables.get("product").Property);
            Assert.Equal("p", listQuery.MappedTables.get("product").Prefix);

            // The query the collection picks is the same instance the config holds under that
            // name, not a copy.
            DynSqlConfig dynQuery = Assert.IsType<DynSqlConfig>(collection.GetQuery(listQuery));
            Assert.Same(dynQuery, config.GetSqlQuery("ProductList"));
            Assert.Equal(BusinessConfigFiles.PAGE_BODY, dynQuery.PageQueryBody);
            Assert.False(dynQuery.IsRightSupported);
            Assert.Equal(new[] { "Name", "Price", "IDLevel" }, dynQuery.AvalaibleWhereConstraints.ConvertAll(c => c.Constraint).ToArray());
            Assert.Equal("p.numPrice", dynQuery.AvalaibleOrderByConstraints[0].SqlExpression);
            // Each mapped column becomes "[prefix].[column] as prefix_column", one per line, in
            // the order the columns are defined.
            Assert.Equal("[p].[intIDProduct] as p_intIDProduct,\n[p].[strName] as p_strName,\n[p].[numPrice] as p_numPrice",
                dynQuery.GenerateFields());

            StoreProcedureConfig procedure = Assert.IsType<StoreProcedureConfig>(config.GetSqlQuery("ProductByName"));
            Assert.Equal("spProductByNamePage", procedure.SqlProcedureNameByPage);
            // The procedure's where constraint binds to a parameter, not to a column expression.
            WhereConstraint where = procedure.BindOperator.FindWhereConstraint("Name", "=");
            Assert.Equal("@strName", where.SqlExpression);

            BusinessObjectConfig product = collection.SubItemConfig;
            Assert.Same(config.BusinessObjects["PRODUCT"], product);
            Assert.Equal("Product", product.SqlTable);
            Assert.Equal("intIDProduct", product.GetIdentityName());
            Assert.Equal("strName", product.FindColumn("NAME").Name);
            Assert.Equal("spProductRead", product.FindProcedureByType("readobject").SqlName);

            // The lookup trims and ignores case: " price " finds the Price constraint, while an
            // undefined name gives null instead of throwing.
            Assert.Equal("float", config.GetConstraint(" price ").ConstraintType);
            Assert.Null(config.GetConstraint("Stock"));
        }

        [Fact]
        public void MissingFilesCountAsEmpty()
        {
            // With all four files absent, loading still succeeds and every collection stays empty.
            BusinessLayerConfig empty = new BusinessLayerConfig(BusinessConfigFiles.Write(null, null, null, null));
            Assert.Empty(empty.Constraints);
            Assert.Empty(empty.BusinessObjects);
            Assert.Empty(empty.Collections);
            Assert.Empty(empty.SqlQueryConfigs);

            BusinessLayerConfig onlyConstraints = new BusinessLayerConfig(
                BusinessConfigFiles.Write(BusinessConfigFiles.CONSTRAINTS, null, null, null));
            Assert.Equal(3, onlyConstraints.Constraints.Count);
            Assert.Empty(onlyConstraints.Collections);
            // Without a queries file, a query lookup returns null.
            Assert.Null(onlyConstraints.GetSqlQuery("ProductList"));
        }

        [Fact]
        public void ListWithoutSubTypeStopsLoadingAndNamesTheEntry()
        {
            // Dropping SubType from the list of mapped columns makes loading throw. The message
            // names both the entry and the missing attribute.
            string objects = BusinessConfigFiles.BUSINESSOBJECTS.Replace(
                " SubType=\"Quaretix.InShop.BusinessLayer.BusinessConfig.MappedColumn\"", "");
            Exception ex = Assert.ThrowsAny<Exception>(() => new BusinessLayerConfig(
                BusinessConfigFiles.Write(BusinessConfigFiles.CONSTRAINTS, objects, null, null)));
            Assert.Contains("BUSINESSOBJECT:Product", ex.Message);
            Assert.Contains("SubType", ex.Message);
        }

        [Fact]
        public void QueryNamedByCollectionButNotDefinedFailsWhenTheQueryIsChosen()
        {
            // The collection now names "productlist" while the query is defined as "ProductList".
            // Loading still succeeds, and the mismatch only surfaces when the query is chosen.
            string collections = BusinessConfigFiles.COLLECTIONS.Replace("identity=\"ProductList\"", "identity=\"productlist\"");
            BusinessLayerConfig config = new BusinessLayerConfig(BusinessConfigFiles.Write(
                BusinessConfigFiles.CONSTRAINTS, BusinessConfigFiles.BUSINESSOBJECTS, collections, BusinessConfigFiles.SqlQueries(true)));
            // Query names are case-sensitive, unlike collection and object names.
            Quaretix.InShop.BusinessLayer.DynSql.DynSql dynSql =
                new Quaretix.InShop.BusinessLayer.DynSql.DynSql(config, "ProductCollection", 1, 0, 1);
            EQueryMissing ex = Assert.Throws<EQueryMissing>(() => dynSql.SqlProcedure);
            // The message quotes the name the collection asked for.
            Assert.Contains("'productlist'", ex.Message);
        }

        [Fact]
        public void AnEmptyNestedGroupAddsNothingToTheProcedureWhereClause()
        {
            // A group just added in the filter editor has no children yet.
            BindOperator root = new BindOperator();
            AvailableWhereConstraint name = new AvailableWhereConstraint();
            name.Constraint = "Name";
            name.SqlExpression = "p.strName";
            // A constraint renders as its SQL expression, the operator and a parameter named after
            // the constraint ("@Name").
            root.AddNewWhereConstraint(name).Operator = "=";
            root.AddNewBindOperator();
            // The empty group adds neither an operator nor empty parentheses.
            Assert.Equal("(p.strName = @Name)", root.ToStoreProcSql());
        }
    }
}
