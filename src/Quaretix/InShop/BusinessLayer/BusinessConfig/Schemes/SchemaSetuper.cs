/*
 * Loads an XML schema file into a tree of SchemaSetuperItem objects, overlays each item's
 * DisplayValue with values stored through SQLConfig, writes those values back, and can copy them
 * into a fresh load of the same XML file. The static Load reads only the file.
 * GeSchemaWithDBValues then adds database values, and SaveSchemaValuesToDb stores them. Items,
 * database keys and XML elements are all matched by one key format: a lowercased, dot-joined path
 * of element names from the root. The database section is always the schema file's name without
 * its directory.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Quaretix.InShop.DatabaseLayer;
using System.IO;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes
{
    /// <summary>
    /// Nástroj pro čtení/zápis parametrů generátoru
    /// propojování business objektů s databází.
    /// </summary>
    public sealed class SchemaSetuper
    {
        /// <summary>
        /// Load reads setup attributes only in this XML namespace; attributes named by a
        /// {:variable:} value are read without a namespace.
        /// </summary>
        public const string Namespace = "http://quaretix.cz/InShop4/SchemaSetuper";

        /// <summary>
        /// Never null after construction, because the constructor rejects a null argument.
        /// </summary>
        private SQLConfig sqlConfig;

        public SchemaSetuper(SQLConfig sqlConfig)
        {
            if (sqlConfig == null)
                throw new ArgumentNullException("sqlConfig");

            this.sqlConfig = sqlConfig;
        }

        /// <summary>
        /// Vráti schemu s hodnotami načítanými z ebo XML súboru a s hodnotami z databázy.
        /// </summary>
        /// <param name="xmlSchemaPath"></param>
        /// <returns></returns>
        public SchemaSetuperItem GeSchemaWithDBValues(string xmlSchemaPath)
        {
            if (!File.Exists(xmlSchemaPath))
                throw new FileNotFoundException(xmlSchemaPath);

            SchemaSetuperItem rootItem = Load(xmlSchemaPath);
            // The section is the bare file name, e.g. "ebo.xml" for a path ending in that name.
            // Recursion starts at the root's children, so the root item itself never gets a
            // database value.
            ReadSchemaDatabaseValues(rootItem.Items, new FileInfo(xmlSchemaPath).Name);

            return rootItem;
        }

        /// <summary>
        /// Uloží hodnoty schemy do databáze
        /// </summary>
        /// <param name="xmlSchemaPath"></param>
        /// <param name="item"></param>
        public void SaveSchemaValuesToDb(string xmlSchemaPath, SchemaSetuperItem item)
        {
            if (!File.Exists(xmlSchemaPath))
                throw new FileNotFoundException(xmlSchemaPath);

            // Uses the same section and path keys as the read side, so saved values are found by
            // GeSchemaWithDBValues.
            SaveSchemaDatabaseValues(item.Items, new FileInfo(xmlSchemaPath).Name);
        }

        /// <summary>
        /// Načte hodnoty ze schemy a vrátí XmlDocument
        /// </summary>
        /// <param name="xmlSchemaPath"></param>
        /// <returns></returns>
        public XmlDocument GetXmlSchemaWithDBValues(string xmlSchemaPath)
        {
            if (!File.Exists(xmlSchemaPath))
                throw new FileNotFoundException(xmlSchemaPath);

            SchemaSetuperItem rootItem = this.GeSchemaWithDBValues(xmlSchemaPath);            
            return SaveToXmlDocument(rootItem, xmlSchemaPath);
        }


        /// <summary>
        /// Nato schema zo XML súboru - hodnoty sa načitanú len z neho.
        /// </summary>
        /// <param name="xmlSchemaPath">Xml cesta k súboru </param>
        public static SchemaSetuperItem Load(string xmlSchemaPath)
        {
            // Maps depth to the latest element read at that depth. Because XmlReader walks in
            // document order, the entry at Depth - 1 is the current element's parent.
            Dictionary<int, SchemaSetuperItem> tree = new Dictionary<int, SchemaSetuperItem>();

            SchemaSetuperItem rootItem = null;
            SchemaSetuperItem parentItem = null;

            using (XmlReader xmlReader = XmlReader.Create(xmlSchemaPath))
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        SchemaSetuperItem setting = new SchemaSetuperItem();

                        // nastavenie parenta + pridanie itemu do listu
                        if (tree.ContainsKey(xmlReader.Depth - 1))
                        {
                            parentItem = tree[xmlReader.Depth - 1];
                            parentItem.Items.Add(setting);
                        }

                        // Overwriting the entry lets later children attach to this element rather
                        // than to an earlier sibling at the same depth.
                        tree[xmlReader.Depth] = setting;

                        // nastavenie Path
                        setting.Path = ((parentItem == null ? xmlReader.Name : parentItem.Path + "." + xmlReader.Name)).ToLower();

                        // nacitanie atributov do zoznamu + nastavenie vlastnosti setting objektu
                        foreach (PropertyInfo p in setting.GetType().GetProperties())
                        {
                            // Only properties carrying exactly one SchemaSetuperItemAttribute are
                            // filled; all others are skipped.
                            object[] attributes = p.GetCustomAttributes(typeof(SchemaSetuperItemAttribute), false);
                            if (attributes.Length != 1)
                                continue;

                            SchemaSetuperItemAttribute schemaAttribute = (SchemaSetuperItemAttribute)attributes[0];

                            // nastavenie AttributeName na PropertyName, ak nieje nastavene cez SchemaSetuperItemAttribute 
                            if (string.IsNullOrEmpty(schemaAttribute.AttributeName))
                                schemaAttribute.AttributeName = p.Name;


                            // Returns null when the attribute is absent.
                            string value = xmlReader.GetAttribute(schemaAttribute.AttributeName, Namespace);

                            // A missing or empty value is inherited from the parent's raw stored
                            // value, so a setting on an element applies to all its descendants
                            // unless they override it.
                            if (String.IsNullOrEmpty(value) && parentItem != null)
                                value = parentItem.XmlAtributes[schemaAttribute.AttributeName];

                            // Stores the raw value, possibly null and before variable
                            // substitution, so children inherit the unresolved form.
                            setting.XmlAtributes[schemaAttribute.AttributeName] = value;

                            if (!string.IsNullOrEmpty(value))
                            {
                                // podpora pre {:variable:}
                                if (value.StartsWith("{:") && value.EndsWith(":}"))
                                {
                                    // For "{:Name:}" the value has length 8, so Substring(2, 4)
                                    // gives "Name", and the element's own attribute Name supplies
                                    // the value. If that attribute is missing, the value becomes
                                    // null.
                                    string variableName = value.Substring(2, value.Length - 4);
                                    value = xmlReader.GetAttribute(variableName);
                                }

                                // konecne nastavenie property value
                                if (p.PropertyType == typeof(bool))
                                    p.SetValue(setting, bool.Parse(value), null);
                                else if (p.PropertyType == typeof(string))
                                    p.SetValue(setting, value, null);
                                else if (p.PropertyType == typeof(List<string>))
                                    p.SetValue(setting, new List<string>(value.Split(schemaAttribute.CollectionSpliter)), null);
                                else
                                {
                                    // Any property type other than bool, string or List<string>
                                    // stops the load, with the details attached in Data.
                                    UnsupportedPropertyTypeException exx = new UnsupportedPropertyTypeException();
                                    exx.Data.Add("PropertyName", p.Name);
                                    exx.Data.Add("PropertyType", p.PropertyType.FullName);
                                    exx.Data.Add("XmlAttributeValue", value);
                                    exx.Data.Add("AttributeName", schemaAttribute.AttributeName);
                                    
                                    throw exx;
                                }
                            }
                        }
                    }
                }
            }

            // The root is the element at depth 0; a file with no elements yields null.
            return tree.ContainsKey(0) ? tree[0] : null;
        }

        /// <summary>
        /// Vráti Xml dokument schemy s nastavenými hodnotami.
        /// </summary>
        /// <param name="xmlSchemaPath"></param>
        /// <param name="item"></param>
        public static XmlDocument SaveToXmlDocument(SchemaSetuperItem item, string xmlSchemaPath)
        {
            // Keys use the same lowercased dotted path format as SchemaSetuperItem.Path, so items
            // can find their elements.
            Dictionary<string, XmlElement> tree = new Dictionary<string, XmlElement>();
            XmlDocument xmlOutput = new XmlDocument();
            // With no resolver, loading the file does not fetch external resources such as a DTD.
            xmlOutput.XmlResolver = null;
            xmlOutput.Load(xmlSchemaPath);

            // The root element itself is not put in the dictionary; only its descendants are, with
            // keys that start with the root's name.
            CreateTree(xmlOutput.DocumentElement, tree, xmlOutput.DocumentElement.Name);
            WriteXmlValues(tree, item.Items);

            return xmlOutput;
        }
        
        private static void WriteXmlValues(
            Dictionary<string, XmlElement> tree, 
            List<SchemaSetuperItem> items)
        {
            foreach (SchemaSetuperItem setting in items)
            {
                // Children are written before their parent. Each matched element gets the
                // attribute named by SetupAttribute, set to DisplayValue.
                WriteXmlValues(tree, setting.Items);

                // Items whose path has no element in the file are skipped silently.
                if (!tree.ContainsKey(setting.Path))
                    continue;

                tree[setting.Path].SetAttribute(setting.SetupAttribute, setting.DisplayValue);
            }
        }
        
        private static void CreateTree(XmlElement root, Dictionary<string, XmlElement> tree, string path)
        {
            string key;
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlElement el = node as XmlElement;
                if (el == null)
                    continue;

                key = (path + "." + el.Name).ToLower();

                // Two same-named siblings, which compare case-insensitively after lowercasing,
                // would share a key, so the file is rejected. The message reports the parent's
                // path.
                if (tree.ContainsKey(key))
                    throw new Exception(string.Format("Chyba v definici Xml importního souboru. Cesta {0} byla nalezena vícekrát.", path));

                tree.Add(key, el);
                CreateTree(el, tree, key);
            }
        }

        // načítanie hodnôt zo schemy

        /// <summary>
        /// Invokuje sa rekurzivne cez vsetky setting itemy schemy a nastavuje udaje z databazy.
        /// </summary>
        /// <param name="collection"></param>
        private void ReadSchemaDatabaseValues(IEnumerable<SchemaSetuperItem> collection, string section)
        {
            foreach (SchemaSetuperItem setting in collection)
            {
                // Only stored values replace DisplayValue; otherwise the value loaded from the
                // file is kept.
                if (this.sqlConfig.ValueExists(section, setting.Path))
                    setting.DisplayValue = this.sqlConfig.ReadString(section, setting.Path);

                ReadSchemaDatabaseValues(setting.Items, section);
            }
        }
        
        // ukladanie hodnôt do db z schemy

        private void SaveSchemaDatabaseValues(IEnumerable<SchemaSetuperItem> collection, string section)
        {
            foreach (SchemaSetuperItem setting in collection)
            {
                // A null DisplayValue is not written and leaves any stored value unchanged, while
                // an empty string is written.
                if ((setting.DisplayValue != null))
                    this.sqlConfig.WriteValue(section, setting.Path, setting.DisplayValue);

                SaveSchemaDatabaseValues(setting.Items, section);
            }
        }
    }        
}
