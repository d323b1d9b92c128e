/*
 * Builds the XML text of a small business layer configuration around one Product table and writes
 * it into a fresh temporary directory for the tests to load. The constraint, business object,
 * collection and SQL query texts refer to each other by name. The COLLECTION's two query
 * identities match the SQLPROCEDURE and SQLQUERY names in SqlQueries, and the query column
 * expressions use the alias p from the query bodies. Tests pass the returned directory to
 * BusinessLayerConfig or OfflineBusinessCore.Create, leaving out any file they don't need.
 */
using System.IO;

namespace Tests.BusinessLayer
{
    /// <summary>
    /// Writes a small business layer ConfigDir in the form BusinessLayerConfig reads: one root
    /// element per file, one element per entry, properties as attributes (case ignored), lists as
    /// child elements carrying SubType.
    /// </summary>
    internal static class BusinessConfigFiles
    {
        /// <summary>
        /// Prefix joined to each SubType value, so a list element names a full type name in the
        /// BusinessConfig namespace, for example NS + "MappedColumn".
        /// </summary>
        private const string NS = "Quaretix.InShop.BusinessLayer.BusinessConfig.";

        /// <summary>
        /// The three constraints the ProductList query can filter or order on; constrainttype gives
        /// each one's SQL type.
        /// </summary>
        public const string CONSTRAINTS =
            "<CONSTRAINTS>\n" +
            "  <CONSTRAINT name=\"Name\" constrainttype=\"nvarchar\" />\n" +
            "  <CONSTRAINT name=\"Price\" constrainttype=\"float\" />\n" +
            "  <CONSTRAINT name=\"IDLevel\" constrainttype=\"int\" />\n" +
            "</CONSTRAINTS>\n";

        // Constraints collections filter on by themselves: a level's texts by IDLevel (IDLanguage
        // beside it), levels by IDLevelLangAttrs, property values by Selectable, enquiries by
        // IsValid, the EET log by State, DateCreated and IsTest.
        public const string COLLECTION_CONSTRAINTS =
            "<CONSTRAINTS>\n" +
            "  <CONSTRAINT name=\"IDLevel\" constrainttype=\"int\" />\n" +
            "  <CONSTRAINT name=\"IDLevelLangAttrs\" constrainttype=\"int\" />\n" +
            "  <CONSTRAINT name=\"IDLanguage\" constrainttype=\"int\" />\n" +
            "  <CONSTRAINT name=\"Selectable\" constrainttype=\"bit\" />\n" +
            "  <CONSTRAINT name=\"IsValid\" constrainttype=\"bit\" />\n" +
            "  <CONSTRAINT name=\"State\" constrainttype=\"smallint\" />\n" +
            "  <CONSTRAINT name=\"DateCreated\" constrainttype=\"datetime\" />\n" +
            "  <CONSTRAINT name=\"IsTest\" constrainttype=\"bit\" />\n" +
            "</CONSTRAINTS>\n";

        // Booleans both as the config's Save methods write them (bool.ToString: "True") and as xs:boolean.
        public const string BUSINESSOBJECTS =
            "<BUSINESSOBJECTS>\n" +
            "  <BUSINESSOBJECT name=\"Product\" itemtype=\"Quaretix.InShop.BusinessLayer.Product\" assembly=\"Quaretix.InShop\" sqltable=\"Product\">\n" +
            "    <MAPPEDCOLUMNS SubType=\"" + NS + "MappedColumn\">\n" +
            "      <mappedcolumn name=\"intIDProduct\" property=\"IDProduct\" isidentity=\"True\" isprimarykey=\"True\" />\n" +
            "      <mappedcolumn name=\"strName\" property=\"Name\" />\n" +
            "      <mappedcolumn name=\"numPrice\" property=\"Price\" />\n" +
            "    </MAPPEDCOLUMNS>\n" +
            "    <PROCEDURES SubType=\"" + NS + "SimpleProcedure\">\n" +
            "      <simpleprocedure type=\"READOBJECT\" sqlname=\"spProductRead\" />\n" +
            "    </PROCEDURES>\n" +
            "  </BUSINESSOBJECT>\n" +
            "</BUSINESSOBJECTS>\n";

        /// <summary>
        /// ProductCollection holds Product items and offers two queries, matched by identity to the
        /// SQLPROCEDURE "ProductByName" and the SQLQUERY "ProductList" in SqlQueries; only
        /// ProductList maps the prefix p to Product.
        /// </summary>
        public const string COLLECTIONS =
            "<COLLECTIONS>\n" +
            "  <COLLECTION name=\"ProductCollection\" itemtype=\"Quaretix.InShop.BusinessLayer.ProductCollection\" assembly=\"Quaretix.InShop\" subitem=\"Quaretix.InShop.BusinessLayer.Product\">\n" +
            "    <SQLQUERIES SubType=\"" + NS + "CollectionSqlQuery\">\n" +
            "      <collectionsqlquery identity=\"ProductByName\" />\n" +
            "      <collectionsqlquery identity=\"ProductList\">\n" +
            "        <MAPPEDTABLES SubType=\"" + NS + "MappedTable\">\n" +
            "          <mappedtable prefix=\"p\" property=\"Product\" />\n" +
            "        </MAPPEDTABLES>\n" +
            "      </collectionsqlquery>\n" +
            "    </SQLQUERIES>\n" +
            "  </COLLECTION>\n" +
            "</COLLECTIONS>\n";

        /// <summary>
        /// Tags in braces are replaced when the query is built: with no filter or ordering, {WHERE}
        /// and {ORDERBY} become empty.
        /// </summary>
        public const string QUERY_BODY = "SELECT {FIELDS} FROM Product p {WHERE} {ORDERBY}";
        /// <summary>
        /// This body has a fixed WHERE of its own, so the filter goes in through {ANDWHERE}, joined
        /// with AND rather than starting a new WHERE.
        /// </summary>
        public const string COUNT_BODY = "SELECT COUNT(*) FROM Product p WHERE p.bitActive = 1 {ANDWHERE}";
        /// <summary>
        /// Rows are numbered in the requested order and the page index counts from zero: index 3
        /// with size 20 keeps RowNum 61 to 80, and the arithmetic stays in the SQL text.
        /// </summary>
        public const string PAGE_BODY =
            "SELECT * FROM (SELECT ROW_NUMBER() OVER ({ORDERBY}) AS RowNum, {FIELDS} FROM Product p WHERE p.bitActive = 1 {ANDWHERE}) x " +
            "WHERE RowNum BETWEEN {PAGEINDEX} * {PAGESIZE} + 1 AND ({PAGEINDEX} + 1) * {PAGESIZE}";

        /// <summary>
        /// With false, the count and page bodies are left out, so the tests can see PAGE and COUNT
        /// requests fall back to the full query.
        /// </summary>
        public static string SqlQueries(bool withCountAndPage)
        {
            // The bodies are pasted into attribute values unescaped, so they must not contain
            // double quotes, '<' or '&'. ProductByName takes only the Name constraint, as
            // @strName, and names a page and a count variant of its procedure.
            return
                "<SQLQUERIES>\n" +
                "  <SQLPROCEDURE name=\"ProductByName\" sqlname=\"spProductByName\" sqlprocedurenamebypage=\"spProductByNamePage\" sqlcountprocedurename=\"spProductByNameCount\">\n" +
                "    <BINDOPERATOR operator=\"AND\">\n" +
                "      <CHILDITEMS>\n" +
                "        <whereconstraint constraint=\"Name\" operator=\"=\" sqlexpression=\"@strName\" />\n" +
                "      </CHILDITEMS>\n" +
                "    </BINDOPERATOR>\n" +
                "  </SQLPROCEDURE>\n" +
                "  <SQLQUERY name=\"ProductList\" isrightsupported=\"false\"\n" +
                "            querybody=\"" + QUERY_BODY + "\"\n" +
                (withCountAndPage
                    ? "            countquerybody=\"" + COUNT_BODY + "\"\n" +
                      "            pagequerybody=\"" + PAGE_BODY + "\"\n"
                    : "") +
                "            >\n" +
                "    <SELECTEDTABLES SubType=\"" + NS + "SelectedTable\">\n" +
                "      <selectedtable objecttype=\"Product\" tablealias=\"p\" prefix=\"p\" />\n" +
                "    </SELECTEDTABLES>\n" +
                "    <AVALAIBLEWHERECONSTRAINTS SubType=\"" + NS + "AvailableWhereConstraint\">\n" +
                "      <availablewhereconstraint constraint=\"Name\" sqlexpression=\"p.strName\" />\n" +
                "      <availablewhereconstraint constraint=\"Price\" sqlexpression=\"p.numPrice\" />\n" +
                "      <availablewhereconstraint constraint=\"IDLevel\" sqlexpression=\"p.intIDLevel\" />\n" +
                "    </AVALAIBLEWHERECONSTRAINTS>\n" +
                "    <AVALAIBLEORDERBYCONSTRAINTS SubType=\"" + NS + "AvalaibleOrderByConstraint\">\n" +
                "      <avalaibleorderbyconstraint constraint=\"Price\" sqlexpression=\"p.numPrice\" />\n" +
                "      <avalaibleorderbyconstraint constraint=\"Name\" sqlexpression=\"p.strName\" />\n" +
                "    </AVALAIBLEORDERBYCONSTRAINTS>\n" +
                "  </SQLQUERY>\n" +
                "</SQLQUERIES>\n";
        }

        /// <summary>
        /// A fresh ConfigDir holding the given files (null leaves that file out).
        /// </summary>
        public static string Write(string constraints, string businessObjects, string collections, string sqlQueries)
        {
            // A random folder per call gives each test its own directory, with "Config" beneath
            // it.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Config");
            Directory.CreateDirectory(dir);
            // Each file goes under its fixed name; a null argument writes no file at all.
            if (constraints != null) File.WriteAllText(Path.Combine(dir, "constraint_cfg.xml"), constraints);
            if (businessObjects != null) File.WriteAllText(Path.Combine(dir, "businessobject_cfg.xml"), businessObjects);
            if (collections != null) File.WriteAllText(Path.Combine(dir, "businesscollections_cfg.xml"), collections);
            if (sqlQueries != null) File.WriteAllText(Path.Combine(dir, "sqlquery_cfg.xml"), sqlQueries);
            return dir;
        }

        public static string WriteAll()
        {
            // Writes every file, with the count and page bodies included.
            return Write(CONSTRAINTS, BUSINESSOBJECTS, COLLECTIONS, SqlQueries(true));
        }
    }
}
