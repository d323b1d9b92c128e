/*
 * Reads the settings of one external categorization service from an XML file and keeps them in
 * public fields. LoadFromXml(fileName, name) picks the first SERVICE element under the root whose
 * name attribute matches. The private loader then fills the URL, title, format, ID flags, path
 * separator, header and authentication settings. The format, either given or taken from the URL's
 * extension, decides which definition is built: XmlTreeDef for XML, JSONTreeDef for JSON, and for
 * anything else a column list plus either the XLS sheet name or a CsvDef. The nested
 * authentication classes and the definition classes each read their own sub-element through their
 * own LoadFromXml.
 */
using Quaretix.InShop.Misc.General;
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Holds whether authentication succeeded, together with name/value data.
    /// </summary>
    internal class ServiceAuthenticationResult
    {
        public bool IsAuthenticated = false;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
    }

    /// <summary>
    /// Represents settings of external categorization service
    /// </summary>
    public class ExternalCategorizationService
    {
        /// <summary>
        /// Inner class representing definition of data after authentication
        /// </summary>
        internal class AuthenticationResultDef
        {
            public string Format;
            public List<string> Fields;

            /// <summary>
            /// Format comes straight from the format child. Fields is created only when both data
            /// and its fields child exist; otherwise it keeps its previous value, which is null on
            /// a fresh instance. Each field element adds its trimmed text in document order,
            /// duplicates included.
            /// </summary>
            internal void LoadFromXml(XmlNode node)
            {
                this.Format = StaticFunctions.GetNodeValue(node, "format");
                XmlNode dataNode = StaticFunctions.GetNode(node, "data");
                if (dataNode != null)
                {
                    XmlNode fieldsNode = StaticFunctions.GetNodeEx(dataNode, "fields");
                    if (fieldsNode != null)
                    {
                        this.Fields = new List<string>();
                        XmlNodeList fieldsList = fieldsNode.SelectNodes("field");
                        foreach (XmlNode fieldNode in fieldsList)
                        {
                            string item = fieldNode.InnerText.Trim();
                            this.Fields.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inner class representing settings for service authentication
        /// </summary>
        internal class ServiceAuthentication
        {
            public bool Required = false;
            public string Method = "GET";
            public string Url = string.Empty;
            public List<string> Header = new List<string>();
            public string PostData = string.Empty;
            public AuthenticationResultDef Result = new AuthenticationResultDef();
            /// <summary>
            /// Keys compare without regard to case, so identdata children whose element names
            /// differ only in case collide on Add.
            /// </summary>
            public Dictionary<string, string> IdentData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Header and IdentData are appended to rather than cleared. Calling this twice on one
            /// instance would accumulate header fields and throw on repeated identdata names, so
            /// loadFromXml builds a new instance before each call.
            /// </summary>
            internal void LoadFromXml(XmlNode node)
            {
                this.Required = (bool) StaticFunctions.GetNodeValue(node, "required", typeof (bool), false);
                this.Method = StaticFunctions.GetNodeValue(node, "method");
                this.Url = StaticFunctions.GetNodeValue(node, "url");
                this.PostData = StaticFunctions.GetNodeValue(node, "postdata").Trim();
                XmlNode headerNode = StaticFunctions.GetNode(node, "header");
                if (headerNode != null)
                {
                    XmlNodeList fieldsList = headerNode.SelectNodes("field");
                    foreach (XmlNode fieldNode in fieldsList)
                    {
                        string item = fieldNode.InnerText.Trim();
                        Header.Add(item);
                    }
                }
                XmlNode identData = StaticFunctions.GetNode(node, "identdata");
                if (identData != null)
                {
                    // Every child element of identdata, whatever its name, becomes one entry with
                    // the element name as key and the trimmed text as value; for example, <user> x
                    // </user> gives user = x. A repeated name makes Dictionary.Add throw
                    // ArgumentException.
                    XmlNodeList dataList = identData.SelectNodes("*");
                    foreach (XmlNode dataNode in dataList)
                    {
                        string name = dataNode.Name;
                        string value = dataNode.InnerText.Trim();

                        this.IdentData.Add(name, value);
                    }
                }
                // Without a result element, Result stays the instance created by the field
                // initializer, with Format and Fields unset.
                XmlNode resultNode = StaticFunctions.GetNode(node, "result");
                if (resultNode != null)
                {
                    this.Result.LoadFromXml(resultNode);
                }
            }
        }

        /// <summary>
        /// Starts as an empty settings object with Required false, so callers can read
        /// Authentication even for services without an authentication element.
        /// </summary>
        internal ServiceAuthentication Authentication = new ServiceAuthentication();


        /// <summary>
        /// URL of service
        /// </summary>
		public string Url;

        /// <summary>
        /// Title of service
        /// </summary>
        public string Title;

        /// <summary>
        /// XLS worksheet name (if service is in XLS format)
        /// </summary>
        public string XlsSheetName = "";

        /// <summary>
        /// Format of external source: used XML or TXT format
        /// </summary>
        public string Format;
        /// <summary>
        /// defines if category node in external source must have ID
        /// </summary>
        public bool? CategoryHasID;
        /// <summary>
        /// defines if category node in external source must have refID
        /// </summary>
        public bool RequiresID;
        /// <summary>
        /// XML def of service
        /// </summary>
		public XmlTreeDef XmlDefinition;
        /// <summary>
        /// JSON def of service
        /// </summary>
        public JSONTreeDef JSONDefinition;
        /// <summary>
        /// columns of excel file, that contains values to be used (ID, NAME, PATH ...)
        /// </summary>
        public int[] Columns;
        /// <summary>
        /// Definition of CSV service
        /// </summary>
        public CsvDef CsvDefinition;
        /// <summary>
        /// contains full path separator in CSV file
        /// </summary>
        public string PathSeparator = " / ";
        /// <summary>
        /// Header of CSV file
        /// </summary>
        public List<string> Header;


        /// <summary>
        /// Returns false when no SERVICE element matches; on a match only the first one is loaded.
        /// Both sides are lower-cased, so "ShopA" and "SHOPA" select the same entry.
        /// </summary>
        public bool LoadFromXml(String fileName, String name)
        {
            XmlDocument XMLDoc = new XmlDocument();
            // Clearing the resolver stops XmlDocument from fetching external DTDs or entities
            // while loading.
            XMLDoc.XmlResolver = null;
            XMLDoc.Load(fileName);
            // Only SERVICE elements that are direct children of the root element are considered,
            // whatever the root is named.
            XmlNodeList serviceList = XMLDoc.SelectNodes("/*/SERVICE");
            foreach (XmlNode serviceNode in serviceList)
            {
                string nameAttr = StaticFunctions.GetAttributeValue(serviceNode, "name");
                if (nameAttr.ToLower() == name.ToLower())
                {
                    loadFromXml(serviceNode, name);
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Order matters here. Format can depend on Url when no format element is given, and the
        /// definition branch at the end depends on the upper-cased Format.
        /// </summary>
        private void loadFromXml(XmlNode node, string name)
        {
            Url = StaticFunctions.GetNodeValue(node, "url");
            // When the url element is empty, a few recognized service names, compared upper-case,
            // supply a built-in URL; any other name leaves Url as it was read.
            if (string.IsNullOrEmpty(Url))
            {
                switch (name.ToUpper())
                {
                    case "HEUREKA":
                    case "HEUREKACZ":
                    case "HEUREKA.CZ":
                        Url = "http://www.heureka.cz/direct/xml-export/shops/heureka-sekce.xml";
                        break;
                    case "GOOGLE":
                    case "GOOGLECZ":
                    case "GOOGLE.CZ":
                        Url = "http://www.google.com/basepages/producttype/taxonomy-with-ids.cs-CZ.txt"; 
                        break;
                }
            }

            this.Title = StaticFunctions.GetNodeValue(node, "title");
            Format = StaticFunctions.GetNodeValue(node, "format");
            // Without a format element, the format is taken from the URL's file extension: a URL
            // ending in .xml gives XML, and a URL with no extension gives an empty format.
            if (string.IsNullOrEmpty(Format))
            {
                Format = getFormat(Url);
            }
            // Upper-casing here lets the branches below compare against XML, JSON, XLS and CSV
            // exactly.
            if (!string.IsNullOrEmpty(Format)) 
                Format = Format.ToUpper();
            CategoryHasID = (bool?) StaticFunctions.GetNodeValue(node, "categoryhasid", typeof (bool?));
            RequiresID = (bool) StaticFunctions.GetNodeValue(node, "requiresid", typeof (bool));
            // The current PathSeparator, " / " unless changed, is passed as the fallback argument.
            PathSeparator = (string)StaticFunctions.GetNodeValue(node, "pathseparator", typeof(string), PathSeparator);

            // Header is created only when a header element exists; otherwise it keeps its earlier
            // value, which is null on a new object.
            XmlNode headerNode = StaticFunctions.GetNode(node, "header");
            if (headerNode != null)
            {
                Header = new List<string>();
                XmlNodeList headerList = headerNode.SelectNodes("field");
                foreach (XmlNode hdrNode in headerList)
                {
                    string item = hdrNode.InnerText.Trim();
                    Header.Add(item);
                }
            }


            // A fresh ServiceAuthentication is built because its LoadFromXml appends to its lists.
            // Without this element, the default from the field initializer remains.
            XmlNode authenticationNode = StaticFunctions.GetNode(node, "authentication");
            if (authenticationNode != null)
            {
                Authentication = new ServiceAuthentication();
                Authentication.LoadFromXml(authenticationNode);
            }


            // The XML and JSON branches create their definition even when xmldef or jsondef is
            // absent, so the definition then carries its class defaults.
            if (Format == "XML")
            {
                XmlDefinition = new XmlTreeDef();
                XmlNode xmlDef = node.SelectSingleNode("xmldef");

                if (xmlDef != null) 
                    XmlDefinition.LoadFromXml(xmlDef);
            }
            else if (Format == "JSON")
            {
                JSONDefinition = new JSONTreeDef();
                XmlNode jsonDef = node.SelectSingleNode("jsondef");
                if (jsonDef != null)
                    JSONDefinition.LoadFromXml(jsonDef);
            }
            else
            {
                // Any format other than XML or JSON, including an empty one, reaches this branch
                // and may read a column list.
                XmlNode columnsNode = node.SelectSingleNode("columns");
                if (columnsNode != null)
                {
                    // The list is semicolon-separated, and entries that do not parse as integers
                    // become -1; for example, "0;2;x" gives {0, 2, -1}. Spaces around a number are
                    // accepted by int.TryParse.
                    string[] columnsSplitted = columnsNode.InnerText.Trim().Split(';');
                    Columns = new int[columnsSplitted.Length];
                    for (int i = 0; i < columnsSplitted.Length; i++)
                    {
                        int value;
                        if (int.TryParse(columnsSplitted[i], out value))
                            Columns[i] = value;
                        else
                            Columns[i] = -1;
                    }
                }

                // XLS reads the sheet name with a fixed default. CSV builds a CsvDef with its
                // defaults and overrides them from csvdef if present. Other formats set neither.
                if (Format.ToUpper() == "XLS")
                {
                    XlsSheetName = StaticFunctions.GetNodeValue(node, "xlssheetname", typeof(string), "Kategorie Zboží.cz") as string;
                }
                else if (Format.ToUpper() == "CSV")
                {
                    CsvDefinition = new CsvDef();
                    XmlNode csvDef = node.SelectSingleNode("csvdef");
                    if (csvDef != null) CsvDefinition.LoadFromXml(csvDef);
                }
            }
        }


        /// <summary>
        /// Path.GetExtension keeps the leading dot, which is removed before upper-casing, so
        /// "list.txt" becomes TXT.
        /// </summary>
        private static string getFormat(string url)
        {
            var ext = Path.GetExtension(url);
            if (ext.StartsWith(".")) ext = ext.Substring(1);
            ext = ext.ToUpper();

            return ext;
        }

    }


    /// <summary>
    /// Represents definition of external source of type HEUREKA
    /// </summary>
    public class XmlTreeDef
    {
        /// <summary>
        /// returns XML def for HEUREKA category source
        /// </summary>
        /// <returns></returns>
        public static XmlTreeDef GetHeurekaXmlDef()
        {
            // Only IsTreeStruct differs from a new instance; all node names keep their field
            // defaults.
            XmlTreeDef tmp = new XmlTreeDef();
            tmp.IsTreeStruct = true;

            return tmp;
        }


        /// <summary>
        /// Node name, where individual categories can be found.
        /// </summary>
        public string CategoryNodePath = "/*/*";
        /// <summary>
        /// Defines if source structure is logic tree or simple linear structure.
        /// last category is the main category - others are defined by path
        /// </summary>
        public bool IsTreeStruct = false;

        /// <summary>
        /// Name of node, in which category information exists. If no node name present, information itself is contained in this node.
        /// </summary>
        public string CategoryNodeName = "";
        /// <summary>
        /// name of node containing category ID
        /// </summary>
        public string IDNodeName = "CATEGORY_ID";
        /// <summary>
        /// name of node contining category name
        /// </summary>
        public string NameNodeName = "NAME|CATEGORY_NAME";
        /// <summary>
        /// name of node containig complete path of category
        /// </summary>
        public string FullPathNodeName = "CATEGORY_FULLNAME|CATEGORYTEXT|CATEGORYPATH|PATH|FULLPATH";

        /// <summary>
        /// Each string setting passes its current value as the fallback argument, while
        /// IsTreeStruct uses the overload without one. Three element names differ from the field
        /// names they fill: IDNode, NameNode and FullPathNode.
        /// </summary>
        internal void LoadFromXml(XmlNode node)
        {
            this.CategoryNodePath = (string)StaticFunctions.GetNodeValue(node, "CategoryNodePath", typeof(string), CategoryNodePath);
            this.CategoryNodeName = (string)StaticFunctions.GetNodeValue(node, "CategoryNodeName", typeof(string), CategoryNodeName);
            this.IDNodeName = (string)StaticFunctions.GetNodeValue(node, "IDNode", typeof(string), IDNodeName);
            this.NameNodeName = (string)StaticFunctions.GetNodeValue(node, "NameNode", typeof(string), NameNodeName);
            this.FullPathNodeName = (string) StaticFunctions.GetNodeValue(node, "FullPathNode", typeof (string), FullPathNodeName);
            this.IsTreeStruct = (bool) StaticFunctions.GetNodeValue(node, "IsTreeStruct", typeof(bool));
        }
    }

    /// <summary>
    /// Holds the settings read from a jsondef element: two tree flags, the IDName and ItemName
    /// strings, and, for a fixed structure, one level name per tree level.
    /// </summary>
    public class JSONTreeDef
    {
        public bool IsTreeStruct = false;
        public bool IsFixedTreeStruct = true;
        public int TreeLevels = 1;
        public string IDName;
        public string ItemName;
        public string[] LevelNames;

        /// <summary>
        /// IDName and ItemName fall back to their current values, which are null on a new instance.
        /// LevelNames is filled only when IsFixedTreeStruct is true, which is also its default;
        /// otherwise LevelNames and TreeLevels keep their current values.
        /// </summary>
        internal void LoadFromXml(XmlNode node)
        {
            this.IDName = (string)StaticFunctions.GetNodeValue(node, "IDName", typeof(string), IDName);
            this.ItemName = (string)StaticFunctions.GetNodeValue(node, "ItemName", typeof(string), ItemName);
            this.IsFixedTreeStruct = (bool)StaticFunctions.GetNodeValue(node, "IsFixedTreeStruct", typeof(bool), IsFixedTreeStruct);
            this.IsTreeStruct = (bool)StaticFunctions.GetNodeValue(node, "IsTreeStruct", typeof(bool), IsTreeStruct);

            if (IsFixedTreeStruct)
            {
                // When conversion fails, TreeLevels falls back to its current value (1 on a new
                // instance), and the array then gets one slot per level.
                this.TreeLevels = StaticFunctions.ConvertToInt(StaticFunctions.GetNodeValue(node, "TreeLevels", typeof(int), TreeLevels), TreeLevels);
                this.LevelNames = new string[TreeLevels];
                for (int i = 0; i < TreeLevels; i++)
                {
                    // Level names come from elements LevelName-1 through LevelName-N; for example,
                    // TreeLevels 3 reads LevelName-1, LevelName-2 and LevelName-3, with an empty
                    // string for any that is missing.
                    this.LevelNames[i] = (string)StaticFunctions.GetNodeValue(node, "LevelName-" + (i + 1).ToString(), typeof(string), string.Empty);
                }
            }
        }

    }

    /// <summary>
    /// Holds CSV reading settings: encoding, header flag, delimiter, and both a column name and a
    /// column index for each of ID, name and path. LoadFromXml overrides the field defaults from a
    /// csvdef element.
    /// </summary>
    public class CsvDef
    {
        public void LoadFromXml(XmlNode rootNode)
        {
            // HasHeader changes only when a hasheader element exists;
            // StaticFunctions.BoolFromString decides how its text maps to true or false.
            XmlNode headerNode = rootNode.SelectSingleNode("hasheader");
            if (headerNode != null)
            {
                HasHeader = StaticFunctions.BoolFromString(headerNode.InnerText.Trim());
            }

            XmlNode delimiterNode = rootNode.SelectSingleNode("delimiter");
            // Only the first character of the trimmed text is used, so "|x" gives '|'.
            // Whitespace-only text, including a lone tab, keeps the default ';'.
            if (delimiterNode != null && !string.IsNullOrEmpty(delimiterNode.InnerText.Trim())) Delimiter = delimiterNode.InnerText.Trim()[0];

            // Column names are read without a fallback. The three indices keep their current
            // values (0, 1 and 2 by default) when conversion fails.
            idColName = StaticFunctions.GetNodeValue(rootNode, "idcolname");
            nameColName = StaticFunctions.GetNodeValue(rootNode, "namecolname");
            pathColName = StaticFunctions.GetNodeValue(rootNode, "pathcolname");
            idColIndex = StaticFunctions.ConvertToInt(StaticFunctions.GetNodeValue(rootNode, "idcolindex"), idColIndex);
            nameColIndex = StaticFunctions.ConvertToInt(StaticFunctions.GetNodeValue(rootNode, "namecolindex"), nameColIndex);
            pathColIndex = StaticFunctions.ConvertToInt(StaticFunctions.GetNodeValue(rootNode, "pathcolindex"), pathColIndex);

            string encStr = StaticFunctions.GetNodeValue(rootNode, "encoding");
            // A numeric value is taken as a code page number, such as "1252", and anything else as
            // an encoding name, such as "utf-8". An empty value keeps the default code page 1250,
            // and an unknown number or name makes Encoding.GetEncoding throw.
            if (!string.IsNullOrEmpty(encStr))
            {
                int encInt;
                if (int.TryParse(encStr, out encInt))
                {
                    Encoding = System.Text.Encoding.GetEncoding(encInt);
                }
                else Encoding = System.Text.Encoding.GetEncoding(encStr);
            }

        }

        public System.Text.Encoding Encoding = System.Text.Encoding.GetEncoding(1250);
        public bool HasHeader = true;
        public char Delimiter = ';';
        public string idColName = "";
        public string nameColName = "";
        public string pathColName = "";
        public int idColIndex = 0;
        public int nameColIndex = 1;
        public int pathColIndex = 2;
    }
}
