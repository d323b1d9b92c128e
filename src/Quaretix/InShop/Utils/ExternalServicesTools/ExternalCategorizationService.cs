/*
 * Describes one external category source read from a configuration XML file: where to download it,
 * what format the data is in, and how to map that data into categories. LoadFromXml scans the
 * SERVICE elements under the document root for one whose name attribute matches
 * case-insensitively, then fills the public fields from that element. ExternalCategoryTree reads
 * these fields when it parses the downloaded file. The resolved Format decides whether the XML,
 * JSON, column or CSV definition is filled. The nested ServiceAuthentication and
 * AuthenticationResultDef classes hold an optional login request and the shape of its reply.
 */
#region using
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Quaretix.InShop.Misc.General;
#endregion

namespace Quaretix.InShop.Utils.ExternalServicesTools
{
    public class ExternalCategorizationService
    {
        public string Url;
        public string Title;
        /// <summary>
        /// Read from the configuration only when the format is XLS. If it is still empty when the
        /// workbook is opened, the XLS loader uses the workbook's first sheet and writes that
        /// sheet's name back here.
        /// </summary>
        public string XlsSheetName = "";
        /// <summary>
        /// Upper-cased after loading. When the configuration gives none, it comes from the URL's
        /// file extension; for example, a URL ending in .xml gives XML.
        /// </summary>
        public string Format;
        public bool? CategoryHasID;
        public bool RequiresID;
        /// <summary>
        /// Joins the level values of a JSON row into a path. This default is passed as the fallback
        /// when the configuration is read.
        /// </summary>
        public string PathSeparator = " / ";
        /// <summary>
        /// Starts as an empty instance so callers can read it when no authentication element is
        /// configured. It is replaced when one is.
        /// </summary>
        public ServiceAuthentication Authentication = new ServiceAuthentication();

        public XmlTreeDef XmlDefinition;
        public JSONTreeDef JSONDefinition;
        /// <summary>
        /// Source column indexes used when flattening XLS rows, parsed from a semicolon-separated
        /// list. An entry that is not an integer becomes -1, and that slot is left empty.
        /// </summary>
        public int[] Columns;
        public CsvDef CsvDefinition;

        /// <summary>
        /// Null unless the SERVICE element has a header element. Each of its field children adds
        /// one trimmed entry.
        /// </summary>
        public List<string> Header;

        /// <summary>
        /// Returns false and changes no field when no SERVICE child of the root element matches.
        /// The name comparison ignores case, so "abc" matches a name attribute of "ABC".
        /// </summary>
        public bool LoadFromXml(string fileName, string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            //
            XmlNodeList services = doc.SelectNodes("/*/SERVICE");
            foreach (XmlNode node in services)
            {
                string s = StaticFunctions.GetAttributeValue(node, "name");
                if (s.ToLower() == name.ToLower())
                {
                    // Only the first matching SERVICE element is used; later ones with the same
                    // name are never read.
                    loadFromXml(node, name);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills every field from one SERVICE element. Url and Format must be settled before the
        /// closing branch, because Format selects which definition object is created.
        /// </summary>
        void loadFromXml(XmlNode node, string name)
        {
            Url = StaticFunctions.GetNodeValue(node, "url");
            // When no url is configured, a few recognized service names get a built-in address.
            // The names are matched in upper case, with or without a country suffix. Any other
            // name leaves Url empty.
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
                        Url = @"http://www.google.com/basepages/producttype/taxonomy-with-ids.cs-CZ.txt";
                        break;
                    default:
                        break;
                }
            }
            Title = StaticFunctions.GetNodeValue(node, "title");
            Format = StaticFunctions.GetNodeValue(node, "format");
            // Falls back to the URL's extension, which is why the built-in URL is chosen first.
            if (string.IsNullOrEmpty(Format))
            {
                Format = getFormat(Url);
            }
            //
            if (!string.IsNullOrEmpty(Format)) Format = Format.ToUpper();
            //
            CategoryHasID = (bool?)StaticFunctions.GetNodeValue(node, "categoryhasid", typeof(bool?));
            RequiresID = (bool)StaticFunctions.GetNodeValue(node, "requiresid", typeof(bool));
            PathSeparator = (string)StaticFunctions.GetNodeValue(node, "pathseparator", typeof(string), PathSeparator);
            // A header element replaces the null Header with a new list of its trimmed field
            // values.
            XmlNode childNode = StaticFunctions.GetNode(node, "header");
            if (childNode != null)
            {
                Header = new List<string>();
                XmlNodeList list = childNode.SelectNodes("field");
                foreach (XmlNode n in list)
                {
                    string field = n.InnerText.Trim();
                    Header.Add(field);
                }
            }
            // Without an authentication element, the empty default instance from the field
            // initializer stays in place.
            XmlNode authNode = StaticFunctions.GetNode(node, "authentication");
            if (authNode != null)
            {
                Authentication = new ServiceAuthentication();
                Authentication.LoadFromXml(authNode);
            }

            // XML and JSON always get a definition object, even without an xmldef or jsondef
            // element, so that object's defaults apply.
            if (Format == "XML")
            {
                XmlDefinition = new XmlTreeDef();
                XmlNode xmlDefNode = node.SelectSingleNode("xmldef");
                if (xmlDefNode != null) XmlDefinition.LoadFromXml(xmlDefNode);
            }
            else if (Format == "JSON")
            {
                JSONDefinition = new JSONTreeDef();
                XmlNode jsonDefNode = node.SelectSingleNode("jsondef");
                if (jsonDefNode != null) JSONDefinition.LoadFromXml(jsonDefNode);
            }
            else
            {
                XmlNode columnsNode = node.SelectSingleNode("columns");
                if (columnsNode != null)
                {
                    // The text is split on semicolons. For example, "0;2;x" gives [0, 2, -1].
                    string[] values = columnsNode.InnerText.Trim().Split(new char[] { ';' });
                    Columns = new int[values.Length];
                    for (int i = 0; i < values.Length; i++)
                    {
                        int value;
                        if (int.TryParse(values[i], out value))
                            Columns[i] = value;
                        else
                            Columns[i] = -1;
                    }
                }
                // Only XLS reads a sheet name, and only CSV builds a CsvDef. Any other non-XML,
                // non-JSON format gets just the optional Columns.
                if (Format.ToUpper() == "XLS")
                {
                    XlsSheetName = StaticFunctions.GetNodeValue(node, "xlssheetname", typeof(string), "Kategorie Zboží.cz") as string;
                }
                else
                if (Format.ToUpper() == "CSV")
                {
                    // CSV gets a definition object even without a csvdef element, so its defaults
                    // are used.
                    CsvDefinition = new CsvDef();
                    XmlNode csvDefNode = node.SelectSingleNode("csvdef");
                    if (csvDefNode != null) CsvDefinition.LoadFromXml(csvDefNode);
                }
            }
        }

        /// <summary>
        /// Returns the extension without the dot, in upper case. For example, ".../list.txt" gives
        /// "TXT", and a URL with no extension gives an empty string.
        /// </summary>
        static string getFormat(string url)
        {
            string ext = Path.GetExtension(url);
            if(ext.StartsWith(".")) ext = ext.Substring(1);
            ext = ext.ToUpper();
            return ext;
        }

        /// <summary>
        /// Describes the reply to the login request: its format and the field names listed under
        /// data/fields. Fields stays null when either of those elements is absent.
        /// </summary>
        public class AuthenticationResultDef
        {
            public string Format;
            public List<string> Fields;

            internal void LoadFromXml(XmlNode node)
            {
                Format = StaticFunctions.GetNodeValue(node, "format");
                XmlNode childNode = StaticFunctions.GetNode(node, "data");
                if (childNode != null)
                {
                    XmlNode subNode = StaticFunctions.GetNodeEx(childNode, "fields");
                    if (subNode != null)
                    {
                        Fields = new List<string>();
                        XmlNodeList list = subNode.SelectNodes("field");
                        foreach (XmlNode n in list)
                        {
                            string field = n.InnerText.Trim();
                            Fields.Add(field);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defaults to a GET request that is not required, with an empty URL and no header lines,
        /// post data or identity values.
        /// </summary>
        public class ServiceAuthentication
        {
            public bool Required = false;
            public string Method = "GET";
            public string Url = string.Empty;
            public List<string> Header = new List<string>();
            public string PostData = string.Empty;
            public AuthenticationResultDef Result = new AuthenticationResultDef();
            /// <summary>
            /// Keys ignore case, so "User" and "user" name the same entry.
            /// </summary>
            public Dictionary<string, string> IdentData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Header lines and IdentData entries are appended to the existing collections, so
            /// loading twice into the same instance accumulates them.
            /// </summary>
            internal void LoadFromXml(XmlNode node)
            {
                Required = (bool)StaticFunctions.GetNodeValue(node, "required", typeof(bool), false);
                Method = StaticFunctions.GetNodeValue(node, "method");
                Url = StaticFunctions.GetNodeValue(node, "url");
                PostData = StaticFunctions.GetNodeValue(node, "postdata").Trim();
                XmlNode childNode = StaticFunctions.GetNode(node, "header");
                if (childNode != null)
                {
                    XmlNodeList list = childNode.SelectNodes("field");
                    foreach (XmlNode n in list)
                    {
                        string field = n.InnerText.Trim();
                        Header.Add(field);
                    }
                }
                XmlNode childNode2 = StaticFunctions.GetNode(node, "identdata");
                if (childNode2 != null)
                {
                    // Each child element of identdata becomes one entry keyed by its element name;
                    // for example, <user>abc</user> gives user -> abc. Two children whose names
                    // differ only in case count as duplicates and make Add throw.
                    XmlNodeList list = childNode2.SelectNodes("*");
                    foreach (XmlNode n in list)
                    {
                        string fieldName = n.Name;
                        string fieldValue = n.InnerText.Trim();
                        IdentData.Add(fieldName, fieldValue);
                    }
                }
                // Without a result element, Result keeps its empty default instance.
                XmlNode childNode3 = StaticFunctions.GetNode(node, "result");
                if (childNode3 != null)
                {
                    Result.LoadFromXml(childNode3);
                }
            }
        }
    }
}
