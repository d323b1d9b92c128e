/*
 * Builds an in-memory category tree from a downloaded category file in XML, JSON, TXT, CSV or XLS
 * form, chosen by the service definition or else by the file extension. Each loader turns records
 * into ExternalCategory items. The flat loaders drop later rows whose path repeats and link a row
 * to its parent when the parent's path was seen earlier. The JSON, CSV, XLS and flat XML loaders
 * then call FillParents to link the remaining parents from the paths, then FillChildren to rebuild
 * the parent-to-children index. RootItems and getChildItems read that index. Items without a
 * parent ID are filed under a private root key.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Data.OleDb;
using System.Data;
using LumenWorks.Framework.IO.Csv;
using Quaretix.InShop.Utils.JSON;
using Quaretix.InShop.Misc.General;
#endregion

namespace Quaretix.InShop.Utils.ExternalServicesTools
{
    /// <summary>
    /// The list holds every category in load order, while _children groups them by parent ID. Add
    /// hides List.Add with new, so an item added through a List&lt;ExternalCategory&gt; reference
    /// reaches only the list, not _children, until FillChildren rebuilds the index.
    /// </summary>
    public class ExternalCategoryTree : List<ExternalCategory>
    {
        /// <summary>
        /// Maps a parent's ID to its direct children. Items whose ParentID is null or empty sit
        /// under rootID.
        /// </summary>
        Dictionary<string, List<ExternalCategory>> _children = new Dictionary<string, List<ExternalCategory>>();


        /// <summary>
        /// Sets the item's Tree back-reference and files the item under its ParentID as it stands
        /// at this moment. Later changes to ParentID are reflected only after FillChildren runs.
        /// </summary>
        new public void Add(ExternalCategory item)
        {
            base.Add(item);
            item.Tree = this;
            //
            string parentID = item.ParentID;
            if (string.IsNullOrEmpty(parentID)) parentID = rootID;
            //
            List<ExternalCategory> children = null;
            if (_children.ContainsKey(parentID))
                children = _children[parentID];
            else
            {
                children = new List<ExternalCategory>();
                _children.Add(parentID, children);
            }
            children.Add(item);
        }

        /// <summary>
        /// Vrati seznam korenovych polozek stromu
        /// </summary>
        public List<ExternalCategory> RootItems { get { return getRootItems(); } }

        /// <summary>
        /// Key under which top-level items are grouped in _children.
        /// </summary>
        const string rootID = "<ROOT>";


        /// <summary>
        /// Returns the list held in _children itself, not a copy, so changes to it alter the tree's
        /// index. When there are no top-level items, a new empty list is returned.
        /// </summary>
        List<ExternalCategory> getRootItems()
        {
            List<ExternalCategory> ret = null;
            if (_children.ContainsKey(rootID))
                ret = _children[rootID];
            else
                ret = new List<ExternalCategory>();
            return ret;
        }

        /// <summary>
        /// Vrati vsechny bezprostredni potomky předaného uzlu
        /// </summary>
        public List<ExternalCategory> getChildItems(ExternalCategory category)
        {
            List<ExternalCategory> ret = null;
            // A category with an empty ID is treated as the root, so its children are the
            // top-level items.
            string categoryID = category.ID;
            if (string.IsNullOrEmpty(categoryID)) categoryID = rootID;
            if (_children.ContainsKey(categoryID))
                ret = _children[categoryID];
            else
                ret = new List<ExternalCategory>();
            return ret;
        }

        /// <summary>
        /// Links categories whose ParentID is null to the category whose path is their parent path.
        /// Every path must be not null; when paths repeat, the first category is indexed. An empty
        /// ParentID marks an explicit top-level item and is left alone. With onlyExisting set,
        /// nothing is created. Otherwise missing ancestors are created from the path.
        /// </summary>
        internal void FillParents(bool onlyExisting)
        {
            // Built from the list as it stands. Later duplicates of a path are not indexed, so
            // children whose parent path repeats link to the first holder.
            Dictionary<string, ExternalCategory> pathIndex = new Dictionary<string, ExternalCategory>();
            foreach (ExternalCategory item in this)
            {
                ExternalCategory category = item;
                if (!pathIndex.ContainsKey(category.Path))
                    pathIndex.Add(category.Path, category);
            }
            foreach (ExternalCategory item in this)
            {
                ExternalCategory category = item;
                if (category.ParentID == null)
                {
                    // The parent path comes from the category's own path. A category whose parent
                    // path is not indexed keeps a null ParentID after this pass, leaving it for
                    // the creation pass or for the root.
                    string parentPath = category.getParentCategoryPath();
                    ExternalCategory parentCategory = null;
                    if (!string.IsNullOrEmpty(parentPath) && pathIndex.ContainsKey(parentPath))
                    {
                        parentCategory = pathIndex[parentPath];
                        category.ParentID = parentCategory.ID;
                        // A missing path is rebuilt as parent path, " | ", name.
                        if (string.IsNullOrEmpty(category.Path))
                            category.Path = parentCategory.Path + " | " + category.Name;
                    }
                }
            }
            // With onlyExisting set, for example for flat XML files, unmatched categories keep a
            // null ParentID and end up at the root through FillChildren.
            if (!onlyExisting)
            {
                // GetItemsWithEmptyParent returns a separate list. The loop below appends new
                // ancestors to this tree, and adding to a List while it is being enumerated would
                // throw.
                foreach (ExternalCategory item in GetItemsWithEmptyParent())
                {
                    ExternalCategory category = item;
                    // Checked again because an earlier ancestor walk may already have set this
                    // item's ParentID, when this item was reached as an existing ancestor.
                    if (category.ParentID == null)
                    {
                        string parentPath = category.getParentCategoryPath();
                        string parentName = ExternalCategory.getLastCategoryName(parentPath);
                        ExternalCategory parentCategory = null;
                        if (!string.IsNullOrEmpty(parentPath) && pathIndex.ContainsKey(parentPath))
                        {
                            parentCategory = pathIndex[parentPath];
                            category.ParentID = parentCategory.ID;
                            if (string.IsNullOrEmpty(category.Path))
                                category.Path = parentCategory.Path + " | " + category.Name;
                        }
                        else
                        {
                            // Walks upward, creating missing ancestors. Take a category C whose
                            // parent path P1 and grandparent path P2 are both unindexed. A node
                            // with ID, name and path from P1 is created and C links to it. The
                            // loop then moves to that node, creates one for P2, and links P1's
                            // node to it. When P2 has no parent path, P2's node gets an empty
                            // ParentID and the walk ends.
                            ExternalCategory subCategory = category;
                            while (!string.IsNullOrEmpty(parentPath))
                            {
                                if (!pathIndex.ContainsKey(parentPath))
                                {
                                    // The created node's ID is the parent path text itself, so its
                                    // children link to it through that string. The node is added
                                    // to pathIndex so later walks reuse it instead of creating a
                                    // duplicate.
                                    parentCategory = new ExternalCategory(parentPath, parentName, parentPath);
                                    this.Add(parentCategory);
                                    pathIndex.Add(parentPath, parentCategory);
                                }
                                else
                                    parentCategory = pathIndex[parentPath];
                                subCategory.ParentID = parentCategory.ID;
                                // Any node that gains a child this way is marked as not
                                // assignable, including an existing one found in the index.
                                parentCategory.IsAssignable = false;
                                //
                                if (!string.IsNullOrEmpty(parentCategory.ParentID))
                                    break;
                                // An ancestor whose ParentID is already a non-empty value ends the
                                // walk, since the chain above it is already linked.
                                subCategory = parentCategory;
                                parentPath = subCategory.getParentCategoryPath();
                                // When no parent path remains, the current node becomes top-level
                                // with an empty ParentID, and the loop condition stops the walk.
                                if (!string.IsNullOrEmpty(parentPath)) parentName = ExternalCategory.getLastCategoryName(parentPath);
                                else subCategory.ParentID = string.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns only items whose ParentID is null. An empty string counts as an explicit
        /// top-level marker and is excluded.
        /// </summary>
        IEnumerable<ExternalCategory> GetItemsWithEmptyParent()
        {
            List<ExternalCategory> list = new List<ExternalCategory>();
            foreach (ExternalCategory item in this)
            {
                if (item.ParentID == null)
                    list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Clears the index and rebuilds it from the list in list order. It must run after
        /// FillParents, because Add filed each item under the ParentID it had when it was added.
        /// </summary>
        internal void FillChildren()
        {
            _children.Clear();
            foreach (ExternalCategory item in this)
            {
                ExternalCategory category = item;
                string parentID = category.ParentID;
                if (string.IsNullOrEmpty(parentID)) parentID = rootID;
                List<ExternalCategory> children = null;
                if (_children.ContainsKey(parentID))
                {
                    children = _children[parentID];
                }
                else
                {
                    children = new List<ExternalCategory>();
                    _children.Add(parentID, children);
                }
                children.Add(category);
            }
        }

        /// <summary>
        /// A configured format takes precedence over the file extension. For example, an empty
        /// format with the file "cats.csv" gives CSV. Any unrecognized format, including an empty
        /// one, falls through to the XML loader. The TXT, CSV and JSON loaders return null when the
        /// file does not exist.
        /// </summary>
        public static ExternalCategoryTree LoadFromDataFile(
                string fileName, ExternalCategorizationService ServiceDefinition
            )
        {
            string format = ServiceDefinition.Format;
            //
            string ext = Path.GetExtension(fileName);
            if (ext.StartsWith(".")) ext = ext.Substring(1);
            ext = ext.ToUpper();
            if (string.IsNullOrEmpty(format))
                format = ext;
            format = format.ToUpper();
            //
            ExternalCategoryTree tree = null;
            try
            {
                if (format == "XLS")
                {
                    tree = loadFromXls(fileName, ServiceDefinition);
                }
                else if (format == "TXT")
                    tree = loadFromTxt(fileName);
                else if (format == "CSV")
                    tree = loadFromCsv(fileName, ServiceDefinition.CsvDefinition, ServiceDefinition);
                else if (format == "JSON")
                    tree = loadFromJson(fileName, ServiceDefinition.JSONDefinition, ServiceDefinition);
                else
                    tree = loadFromXml(fileName, ServiceDefinition.XmlDefinition);
                //
                return tree;
            }
            catch (Exception)
            {
                throw;
            }
        }

        static ExternalCategoryTree loadFromXml(string fileName, XmlTreeDef def)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            //
            ExternalCategoryTree tree = loadFromXml(doc, def);
            return tree;
        }

        /// <summary>
        /// Each node matched by CategoryNodePath becomes a category, and in a tree structure its
        /// nested descendants do too. A document with no nodes throws EmptyException; a path that
        /// matches nothing throws FormatException.
        /// </summary>
        static ExternalCategoryTree loadFromXml(XmlDocument doc, XmlTreeDef def)
        {
            ExternalCategoryTree tree = new ExternalCategoryTree();
            if (doc.ChildNodes.Count == 0)
                throw new EmptyException("Xml soubor je prázdný");
            XmlNodeList list = doc.SelectNodes(def.CategoryNodePath);
            if (list.Count == 0)
                throw new FormatException("V XML souboru nebyly nalezeny žádné kategorie na cestě " + def.CategoryNodePath);
            foreach (XmlNode node in list)
            {
                ExternalCategory category = loadExternalCategoryFromXml(tree, node, null, def);
            }
            // Tree-structured files get their parent links during recursion. Flat files are linked
            // only to parents already present; passing true means no missing ancestors are
            // created.
            if (!def.IsTreeStruct)
            {
                tree.FillParents(true);
                tree.FillChildren();
            }
            return tree;
        }

        /// <summary>
        /// The name falls back to the last segment of the path. A node with no ID, name or path at
        /// all is rejected as a format error.
        /// </summary>
        static ExternalCategory loadExternalCategoryFromXml(
                ExternalCategoryTree tree, XmlNode node, ExternalCategory parentCategory, XmlTreeDef def
            )
        {
            string id = StaticFunctions.GetNodeValue(node, def.IDNodeName);
            string name = StaticFunctions.GetNodeValue(node, def.NameNodeName);
            string path = StaticFunctions.GetNodeValue(node, def.FullPathNodeName);
            if (string.IsNullOrEmpty(name)) name = ExternalCategory.getLastCategoryName(path);
            if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(name) && string.IsNullOrEmpty(path))
                throw new FormatException("XML soubor nemá očekávaný formát");
            ExternalCategory ret = new ExternalCategory(id, name, path);
            // For a nested node, ParentID comes from the enclosing category, and a missing path is
            // built from the parent's path. For example, parent path "A" and name "B" give "A |
            // B", and an empty parent path gives just "B".
            if (parentCategory != null)
            {
                ret.ParentID = parentCategory.ID;
                if (string.IsNullOrEmpty(ret.Path))
                {
                    path = parentCategory.Path;
                    if (!string.IsNullOrEmpty(path)) path += " | ";
                    ret.Path = path + ret.Name;
                }
            }
            else
            {
                // A top-level node of a tree structure without a path uses its name as its path,
                // so its children's built paths start from it.
                if (string.IsNullOrEmpty(ret.Path) && def.IsTreeStruct)
                    ret.Path = ret.Name;
            }
            // The category is added before recursing, so every parent precedes its children in the
            // list.
            tree.Add(ret);
            //
            if (def.IsTreeStruct)
            {
                // Children are child elements with the same element name as this node. Nesting can
                // go to any depth, but every level must use the same tag.
                XmlNodeList children = node.SelectNodes(node.Name);
                foreach (XmlNode child in children)
                {
                    ExternalCategory childCategory = loadExternalCategoryFromXml(tree, child, ret, def);
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the top-level "data" array. A missing or non-array value gives an empty tree
        /// rather than an error. Rows are linked to parents seen earlier, and then
        /// FillParents(false) links the rest, creating missing ancestors from the paths.
        /// </summary>
        static ExternalCategoryTree loadFromJson(string sourceFileName, JSONTreeDef jsonDefinition, 
                    ExternalCategorizationService ServiceDefinition
                )
        {
            if (File.Exists(sourceFileName))
            {
                ExternalCategoryTree tree = new ExternalCategoryTree();
                Dictionary<string, ExternalCategory> pathIndex = new Dictionary<string, ExternalCategory>();
                string txt = readTextFile(sourceFileName);
                JSONObject json = JSONParser.Parse2(txt);
                object[] array = json.GetValue("data") as object[];
                if (array != null)
                {
                    if (array.Length > 0)
                    {
                        foreach (JSONObject part in array)
                        {
                            ExternalCategory row = jsonObjectToExternalCategory(part, jsonDefinition, ServiceDefinition);
                            if (row != null)
                            {
                                // Only parents that appeared earlier are linked here. Rows listed
                                // before their parents are handled by FillParents afterwards.
                                string parentPath = row.getParentCategoryPath();
                                if (!string.IsNullOrEmpty(parentPath))
                                {
                                    if (pathIndex.ContainsKey(parentPath))
                                    {
                                        ExternalCategory parentRow = pathIndex[parentPath];
                                        row.ParentID = parentRow.ID;
                                    }
                                }
                                bool add = true;
                                // The first row with a given path wins and later duplicates are
                                // dropped. This keeps paths unique.
                                // Rows with no level values all share the empty path, so only the
                                // first of them is kept.
                                if (!pathIndex.ContainsKey(row.Path))
                                {
                                    pathIndex.Add(row.Path, row);
                                }
                                else
                                {
                                    add = false;
                                }
                                if (add) tree.Add(row);
                            }
                        }
                    }
                }
                tree.FillParents(false);
                tree.FillChildren();
                return tree;
            }
            else return null;
        }

        /// <summary>
        /// Reads the ID and name by attribute name. When a fixed structure with level names is
        /// configured, the path is built from those levels, skipping empty values. For example,
        /// level values "X", "" and "Z" with separator " / " give "X / Z". Without levels the path
        /// stays empty.
        /// </summary>
        static ExternalCategory jsonObjectToExternalCategory(JSONObject itemToken,
                    JSONTreeDef jsonDefinition, ExternalCategorizationService ServiceDefinition
                )
        {
            string id = string.Empty;
            string name = string.Empty;
            string path = string.Empty;
            object obj = itemToken[jsonDefinition.IDName];
            if (obj != null) id = obj.ToString();
            obj = itemToken[jsonDefinition.ItemName];
            if (obj != null) name = obj.ToString();
            if (jsonDefinition.IsFixedTreeStruct && jsonDefinition.LevelNames != null)
            {
                for (int i = 0; i < jsonDefinition.LevelNames.Length; i++)
                {
                    string tokenName = jsonDefinition.LevelNames[i];
                    string item = getChildTokenValue(itemToken, tokenName);
                    if (!string.IsNullOrEmpty(item))
                    {
                        if (!string.IsNullOrEmpty(path)) path += ServiceDefinition.PathSeparator;
                        path += item;
                    }
                }
            }
            ExternalCategory category = new ExternalCategory(id, name, path);
            return category;
        }

        /// <summary>
        /// A dotted name walks nested objects one part at a time. When an array is met, each
        /// element is resolved with the current part, the non-empty results are joined with ", ",
        /// and the walk ends there. For example, "tags.name" on {tags:[{name:"a"},{name:"b"}]}
        /// gives "a, b". A missing part gives an empty string.
        /// </summary>
        static string getChildTokenValue(JSONObject rootToken, string name)
        {
            if (name.IndexOf('.')  == -1)
            {
                object subItem = getChildToken(rootToken, name);
                if (subItem != null) return subItem.ToString();
                return string.Empty;
            }
            else
            {
                string[] items = name.Split(new char[] { '.' });
                object currentItem = rootToken;
                foreach (string item in items)
                {
                    if (currentItem is System.Array)
                    {
                        string txt = string.Empty;
                        foreach (object addendum in (System.Array)currentItem)
                        {
                            object subItem = addendum;
                            string addendumTxt = null;
                            if (subItem is JSONObject)
                                addendumTxt = getChildTokenValue(subItem as JSONObject, item);
                            else
                            if (subItem != null)
                                addendumTxt = subItem.ToString();
                            //
                            if (!string.IsNullOrEmpty(addendumTxt))
                            {
                                if (!string.IsNullOrEmpty(txt)) txt += ", ";
                                txt += addendumTxt;
                            }
                        }
                        return txt;
                    }
                    else
                    if (currentItem is JSONObject)
                    {
                        object subItem = getChildToken(currentItem as JSONObject, item);
                        currentItem = subItem;
                        // A missing member stops the walk, and the empty string is returned.
                        if (subItem == null) break;
                    }
                }
                if (currentItem != null) return currentItem.ToString();
                return string.Empty;
            }
        }

        /// <summary>
        /// For a dotted name, descends through nested objects and returns the first non-object
        /// value it meets. It returns the last object reached when every part resolves to an
        /// object, or null when a part is missing.
        /// </summary>
        static object getChildToken(JSONObject token, string name)
        {
            if (name.Contains("."))
            {
                string[] names = name.Split(new char[] { '.' });
                JSONObject holder = token;
                foreach (string part in names)
                {
                    object item = holder.GetValue(part);
                    if (item is JSONObject)
                    {
                        holder = item as JSONObject;
                        continue;
                    }
                    else
                    {
                        if (item == null) { return null; }
                        return item;
                    }
                }
                return holder;
            }
            else
                return token.GetValue(name);
        }
        
        /// <summary>
        /// nacte data z textoveho souboru formatu:
        /// ID-kategorie - nazev-kategorie
        /// kde "-" je oddelovac kodu a nazvu kategorie
        /// a nase ukladaci cesta se sklada z tvaru "nazev-kategorie"
        /// </summary>
        static ExternalCategoryTree loadFromTxt(string sourceFileName)
        {
            // Skips empty lines and lines starting with '#'. Unlike the other flat loaders, it
            // calls neither FillParents nor FillChildren, so each row keeps the ParentID it had
            // when Add filed it. Throws EmptyException when no row is produced.
            if (System.IO.File.Exists(sourceFileName))
            {
                ExternalCategoryTree tree = new ExternalCategoryTree();
                Dictionary<string, ExternalCategory> pathIndex = new Dictionary<string, ExternalCategory>();
                using (StreamReader reader = new StreamReader(sourceFileName))
                {
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        if (!string.IsNullOrEmpty(line))
                        {
                            if (line.StartsWith("#")) continue;
                            // Each line is parsed with '-' separating the category code from its
                            // name.
                            ExternalCategory row = ExternalCategory.CreateFromString(line, '-');
                            if (row != null)
                            {
                                string parentPath = row.getParentCategoryPath();
                                if (!string.IsNullOrEmpty(parentPath))
                                {
                                    if (pathIndex.ContainsKey(parentPath))
                                    {
                                        ExternalCategory parentRow = pathIndex[parentPath];
                                        row.ParentID = parentRow.ID;
                                    }
                                }
                                //
                                bool add = true;
                                //pouze odstrani chybu s nesparovanymi uzlyd, kde v ramci tridy je jen jedna hodnota
                                if (!pathIndex.ContainsKey(row.Path)) pathIndex.Add(row.Path, row);    // identifikovane chyby v datech pouze s nejednoznacnostmi ve jmenech kategorii!
                                else
                                {
                                    add = false;
                                }
                                if (add) tree.Add(row);
                            }
                        }
                    }
                }
                if (tree.Count == 0)
                    throw new EmptyException("Ze souboru nebyky načteny žádné kategorie");
                return tree;
            }
            else return null;
        }

        /// <summary>
        /// nacte data z csv souboru podle definice sloupcu
        /// (ID kategorie, nazev kategorie, plna cesta k vyberu)
        /// </summary>
        static ExternalCategoryTree loadFromCsv(string sourceFileName, 
                 CsvDef csvDefinition, ExternalCategorizationService ServiceDefinition
                )
        {
            // Each column lookup prefers a configured column name over a column index. When
            // neither an ID name nor an ID index is set, each row gets a new GUID as its ID, so
            // IDs differ from one load to the next.
            if (System.IO.File.Exists(sourceFileName))
            {
                ExternalCategoryTree tree = new ExternalCategoryTree();
                Dictionary<string, ExternalCategory> pathIndex = new Dictionary<string, ExternalCategory>();
                //
                using (CsvReader csv = new CsvReader(
                                new StreamReader(sourceFileName, csvDefinition.Encoding),
                                csvDefinition.HasHeader,
                                csvDefinition.Delimiter))
                {
                    while (!csv.EndOfStream)
                    {
                        // Stops at the first record the reader cannot read, even if the stream
                        // position is not at the end.
                        if (!csv.ReadNextRecord()) break;
                        //
                        string id;
                        if (!string.IsNullOrEmpty(csvDefinition.idColName))
                            id = csv[csvDefinition.idColName];
                        else if (csvDefinition.idColIndex != -1)
                            id = csv[csvDefinition.idColIndex];
                        else
                            id = Guid.NewGuid().ToString();
                        string name;
                        if (!string.IsNullOrEmpty(csvDefinition.nameColName))
                            name = csv[csvDefinition.nameColName];
                        else
                            name = csv[csvDefinition.nameColIndex];
                        string path;
                        if (!string.IsNullOrEmpty(csvDefinition.pathColName))
                            path = csv[csvDefinition.pathColName];
                        else
                            path = csv[csvDefinition.pathColIndex];
                        //
                        ExternalCategory row = new ExternalCategory(id, name, path);
                        if (row != null)
                        {
                            // Links the row only to a parent read on an earlier line. Rows whose
                            // parent comes later are handled by FillParents after the loop.
                            string parentPath = row.getParentCategoryPath();
                            if (!string.IsNullOrEmpty(parentPath))
                            {
                                if (pathIndex.ContainsKey(parentPath))
                                {
                                    ExternalCategory parentRow = pathIndex[parentPath];
                                    row.ParentID = parentRow.ID;
                                }
                            }
                            //
                            bool add = true;
                            //pouze odstrani chybu s nesparovanymi uzlyd, kde v ramci tridy je jen jedna hodnota
                            if (!pathIndex.ContainsKey(row.Path)) pathIndex.Add(row.Path, row);    // identifikovane chyby v datech pouze s nejednoznacnostmi ve jmenech kategorii!
                            else
                            {
                                add = false;
                            }
                            if (add) tree.Add(row);
                        }
                    }
                }
                // Checked before FillParents, so a file whose rows all lack data fails here
                // instead of yielding a tree made only of created ancestors.
                if (tree.Count == 0)
                    throw new EmptyException("Ze souboru nebyly načteny žádné kategorie");
                tree.FillParents(false);
                tree.FillChildren();
                return tree;
            }
            else return null;
        }

        /// <summary>
        /// nacte data z excel soboru formatu:
        /// ID kategorie;ID parent-kategorie;nazev kategorie;plna cesta k vyberu
        /// kdy ID kategorii jsou unikatni a zadane z celeho stromu
        /// </summary>
        static ExternalCategoryTree loadFromXls(string sourceFileName, 
                    ExternalCategorizationService ServiceDefinition
                )
        {
            // Opens the workbook through the Jet OLE DB provider with HDR=Yes, so the sheet's
            // first row is treated as column names, not data.
            string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" +
                                       sourceFileName +
                                       ";Extended Properties='Excel 8.0;HDR=Yes;'";
            ExternalCategoryTree tree = new ExternalCategoryTree();
            Dictionary<string, ExternalCategory> pathIndex = new Dictionary<string, ExternalCategory>();
            //
            using (OleDbConnection con = new OleDbConnection(connectionString))
            {
                con.Open();
                //
                //retrieve sheet name: sheet_name$
                if (string.IsNullOrEmpty(ServiceDefinition.XlsSheetName))
                {
                    // Without a configured sheet name, the first table in the schema is used. A
                    // quoted name such as 'My Sheet$' loses its quotes and trailing $, giving My
                    // Sheet. That name is stored back into the service definition, so later loads
                    // reuse it.
                    DataTable dt = con.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                    if (dt.Rows.Count > 0)
                    {
                        string sheetName = dt.Rows[0]["TABLE_NAME"].ToString();
                        if (!string.IsNullOrEmpty(sheetName) && sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
                            sheetName = sheetName.Substring(1, sheetName.Length - 2);
                        if (!string.IsNullOrEmpty(sheetName) && sheetName.EndsWith("$"))
                            sheetName = sheetName.Substring(0, sheetName.Length - 1);
                        ServiceDefinition.XlsSheetName = sheetName;
                    }
                }
                // The $ is added back because OLE DB addresses a whole worksheet as [name$].
                OleDbCommand command = new OleDbCommand("select * from [" + ServiceDefinition.XlsSheetName + "$]", con);
                using (OleDbDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Each row is flattened to a semicolon-joined line so CreateFromString can
                        // parse it the same way as text input. Database nulls arrive as DBNull,
                        // whose text is empty.
                        string line = string.Empty;
                        if (ServiceDefinition.Columns == null || ServiceDefinition.Columns.Length == 0)
                        {
                            for (int i = 0; i < dr.FieldCount; i++)
                            {
                                object item = dr[i];
                                if (item != null)
                                {
                                    line += item.ToString();
                                }
                                if (i < dr.FieldCount - 1) line += ";";
                            }
                        }
                        else
                        {
                            // With Columns set to [2, -1, 0], the line becomes field2;;field0. An
                            // index of -1, or one past the last field, leaves its slot empty but
                            // keeps the separator.
                            for (int i = 0; i < ServiceDefinition.Columns.Length; i++)
                            {
                                int index = ServiceDefinition.Columns[i];
                                if (index != -1 && index < dr.FieldCount)
                                {
                                    object item = dr[index];
                                    if (item != null) line += item.ToString();
                                }
                                if (i < ServiceDefinition.Columns.Length - 1) line += ";";
                            }
                        }
                        ExternalCategory row = ExternalCategory.CreateFromString(line, ';');
                        if (row != null)
                        {
                            string parentPath = row.getParentCategoryPath();
                            if (!string.IsNullOrEmpty(parentPath))
                            {
                                if (pathIndex.ContainsKey(parentPath))
                                {
                                    ExternalCategory parentRow = pathIndex[parentPath];
                                    row.ParentID = parentRow.ID;
                                }
                            }
                            //
                            bool add = true;
                            //pouze odstrani chybu s nesparovanymi uzlyd, kde v ramci tridy je jen jedna hodnota
                            if (!pathIndex.ContainsKey(row.Path)) pathIndex.Add(row.Path, row);    // identifikovane chyby v datech pouze s nejednoznacnostmi ve jmenech kategorii!
                            else
                            {
                                add = false;
                            }
                            if (add) tree.Add(row);
                        }
                    }
                }
            }
            // Links rows whose parent appeared later, creates missing ancestors, and then rebuilds
            // the child index.
            tree.FillParents(false);
            tree.FillChildren();
            return tree;
        }

        /// <summary>
        /// Reads the whole file at once; StreamReader detects the encoding from a byte order mark
        /// and otherwise reads UTF-8.
        /// </summary>
        static string readTextFile(string fileName)
        {
            using (StreamReader reader = new StreamReader(fileName))
            {
                string content = reader.ReadToEnd();
                return content;
            }
        }

    }

    /// <summary>
    /// Raised when a source yields no categories or an XML document has no nodes. This lets callers
    /// tell empty input apart from the FormatException thrown for unrecognized content.
    /// </summary>
    public class EmptyException : Exception
    {
        public EmptyException(string msg) : base(msg)
        { 
        }
    }

}
