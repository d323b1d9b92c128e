/*
 * Loads small category files, written to the temp folder, through
 * ExternalCategoryTree.LoadFromDataFile. Each file is read by an ExternalCategorizationService
 * whose XML or CSV definition describes the layout. The tests then check the tree's count, root
 * items, parent ids and paths. The last two tests check JSONParser: Parse2 on empty objects, and
 * Parse on nested values and on text without its opening brace.
 */
using System.IO;
using Quaretix.InShop.Utils.ExternalServicesTools;
using Quaretix.InShop.Utils.JSON;
using Xunit;

namespace Tests.Utils
{
    public class ExternalCategoryTreeTests
    {
        [Fact]
        public void LoadsANestedXmlCategorizationIntoATreeWithPaths()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // Category 2 is nested inside category 1, so parenthood comes from the XML nesting,
            // not from any id field.
            File.WriteAllText(file, "<HEUREKA><CATEGORY><CATEGORY_ID>1</CATEGORY_ID><CATEGORY_NAME>Home</CATEGORY_NAME>"
                + "<CATEGORY><CATEGORY_ID>2</CATEGORY_ID><CATEGORY_NAME>Chairs</CATEGORY_NAME></CATEGORY></CATEGORY></HEUREKA>");
            ExternalCategorizationService service = new ExternalCategorizationService();
            service.XmlDefinition = XmlTreeDef.GetHeurekaXmlDef();

            ExternalCategoryTree tree = ExternalCategoryTree.LoadFromDataFile(file, service);

            // Both the outer and the nested category are counted, but only the outer one is a
            // root.
            Assert.Equal(2, tree.Count);
            Assert.Single(tree.RootItems);
            ExternalCategory child = tree.getChildItems(tree.RootItems[0])[0];
            Assert.Equal("1", child.ParentID);
            // The child's path joins the names from the root down, separated by " | ".
            Assert.Equal("Home | Chairs", child.Path);
        }

        [Fact]
        public void ACategoryWithAnEmptyPathParentsNoTopLevelCategory()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            // Semicolon-separated with a header row; the second row's path column is empty.
            File.WriteAllText(file, "id;name;path\n1;Home;Home\nx;Other;\n");
            ExternalCategorizationService service = new ExternalCategorizationService();
            service.CsvDefinition = new CsvDef();
            service.CsvDefinition.idColName = "id";
            service.CsvDefinition.nameColName = "name";
            service.CsvDefinition.pathColName = "path";

            ExternalCategoryTree tree = ExternalCategoryTree.LoadFromDataFile(file, service);

            // The row with an empty path becomes a second root instead of being attached under
            // "Home".
            Assert.Equal(2, tree.RootItems.Count);
            Assert.Null(tree[0].ParentID);
            Assert.Null(tree[1].ParentID);
        }

        [Fact]
        public void FlatXmlWithARepeatedPathLinksEachCategoryToItsParent()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // Flat layout: hierarchy is given only by the full-name path, and categories 2 and 3
            // share the same path.
            File.WriteAllText(file, "<SHOP><CATEGORY><CATEGORY_ID>1</CATEGORY_ID><CATEGORY_FULLNAME>Home</CATEGORY_FULLNAME></CATEGORY>"
                + "<CATEGORY><CATEGORY_ID>2</CATEGORY_ID><CATEGORY_FULLNAME>Home | Chairs</CATEGORY_FULLNAME></CATEGORY>"
                + "<CATEGORY><CATEGORY_ID>3</CATEGORY_ID><CATEGORY_FULLNAME>Home | Chairs</CATEGORY_FULLNAME></CATEGORY></SHOP>");
            ExternalCategorizationService service = new ExternalCategorizationService();
            // A default definition is used here rather than the Heureka one used for the nested
            // file.
            service.XmlDefinition = new XmlTreeDef();

            ExternalCategoryTree tree = ExternalCategoryTree.LoadFromDataFile(file, service);

            Assert.Equal(3, tree.Count);
            Assert.Single(tree.RootItems);
            // Both categories with the path "Home | Chairs" get parent 1, so the repeated path
            // never makes 3 a child of 2.
            Assert.Equal("1", tree[1].ParentID);
            Assert.Equal("1", tree[2].ParentID);
        }

        [Fact]
        public void JsonParserReadsEmptyObjects()
        {
            // Parse2 turns "{}" into an object with no values, not into null.
            Assert.False(JSONParser.Parse2("{}").HasValues);
            JSONObject json = JSONParser.Parse2("{ \"size\": {}, \"name\": \"Chair\" }");
            Assert.False(((JSONObject)json["size"]).HasValues);
            Assert.Equal("Chair", json["name"]);
        }

        [Fact]
        public void JsonParserReadsNestedValuesAndRejectsAMissingBracket()
        {
            JSONObject json = JSONParser.Parse("{ \"name\": \"Chair\", \"price\": 12.5, \"tags\": [\"a\", \"b\"], \"size\": { \"w\": 3 } }");
            Assert.Equal("Chair", json["name"]);
            // Arrays come back as object arrays and nested objects as JSONObject.
            Assert.Equal(2, ((object[])json["tags"]).Length);
            Assert.True(((JSONObject)json["size"]).Contains("w"));
            // The text lacks its opening brace, and Parse reports that with a JSONParseException.
            Assert.Throws<JSONParseException>(() => JSONParser.Parse("\"name\": 1 }"));
        }
    }
}
