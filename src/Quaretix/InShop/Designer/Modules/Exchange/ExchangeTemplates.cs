/*
 * Builds the list of exchange templates offered to the user by merging three XML sources into one
 * document: the built-in schema file at BuiltSchemaPath, schemas stored in SQLConfig for the
 * current import or export file type, and an optional file of the same name in a "user" subfolder.
 * ReadTemplates does the merge, keeps only nodes whose object type appears in Data.ExchangeName,
 * and fills Entries and, when set, Combo, choosing a selected item. ReadXmlConfig triggers that
 * rebuild, and WriteOwnSchemas saves a schema document to SQLConfig and rebuilds. Data and
 * BuiltSchemaPath must be set before either is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Xml;

using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.GUI;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class ExchangeTemplates
    {
        #region class members
        private const string SCHEMA_EXPORT_XML = "SCHEMA_EXPORT_XML";
        private const string SCHEMA_EXPORT_CSV = "SCHEMA_EXPORT_CSV";
        private const string SCHEMA_EXPORT = "SCHEMA_EXPORT";
        /// <summary>
        /// Same string as SCHEMA_EXPORT_XML, so import and export XML schemas share one key name
        /// and differ only by section.
        /// </summary>
        private const string SCHEMA_IMPORT_XML = SCHEMA_EXPORT_XML;
        private const string SCHEMA_IMPORT_CSV = "SCHEMA_IMPORT_CSV";
        private const string SCHEMA_IMPORT = "SCHEMA_IMPORT";

        private IExchangeData _Data;
        /// <summary>
        /// Replaced by a new document on every ReadTemplates call, so a value assigned through
        /// Document lasts only until the next read.
        /// </summary>
        private XmlDocument document;
        private string _BuildSchemaPath;
        /// <summary>
        /// Null until the first ReadXmlConfig run, which makes that first run always read
        /// regardless of Force.
        /// </summary>
        private bool? _OnlyForOneLang;
        /// <summary>
        /// Filled again by each ReadTemplates call, holding only the templates that matched
        /// Data.ExchangeName.
        /// </summary>
        private List<MyDictEntry> _Entries = new List<MyDictEntry>();
        private ComboBox _Combo;
        #endregion

        #region class properties
        public IExchangeData Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public XmlDocument Document
        {
            get { return document; }
            set { document = value; }
        }

        public string BuiltSchemaPath
        {
            get { return _BuildSchemaPath; }
            set { _BuildSchemaPath = value; }
        }

        public bool? OnlyForOneLang
        {
            get { return _OnlyForOneLang; }
            set
            {
                // The read runs before the field is stored, and the cast to bool throws on null,
                // so null cannot be assigned here.
                ReadXmlConfig((bool)value);
                _OnlyForOneLang = value;
            }
        }

        public ComboBox Combo
        {
            get { return _Combo; }
            set { _Combo = value; }
        }
        #endregion

        #region class methods
        public void ReadXmlConfig(bool OnlyForOneLang, bool Force)
        {
            // Skips the rebuild only when a flag is already cached, it equals the requested one,
            // and Force is false; for example a cached true with a request for true and no Force
            // does nothing.
            if (!((_OnlyForOneLang!=null && _OnlyForOneLang==OnlyForOneLang) && !Force))
            {
                // Stored before the file check, so after an IOException a repeat call with the
                // same flag and no Force is skipped.
                _OnlyForOneLang = OnlyForOneLang;
                if (File.Exists(BuiltSchemaPath))
                {
                    ReadTemplates(string.Empty);
                }
                else
                    throw new IOException(BuiltSchemaPath + " not found!");
            }
        }

        public void ReadXmlConfig(bool OnlyForOneLang)
        { ReadXmlConfig(OnlyForOneLang, false); }

        public XmlDocument ReadOwnSchemas()
        {
            XmlDocument retDoc = new XmlDocument();
            // With no resolver, external references in the stored XML are not fetched.
            retDoc.XmlResolver = null;
            string docText = string.Empty;
            if (Data is ExportData)
            {
                // TXT has no key of its own and reads the CSV schema entry.
                switch (Data.ExchangeFileType)
                {
                    case (EnumExchangeFile.CSV):
                        {
                            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV))
                                docText = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV);
                            break;
                        }
                    case (EnumExchangeFile.TXT):
                        {
                            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV))
                                docText = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV);
                            break;
                        }
                    case (EnumExchangeFile.XML):
                        {
                            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_EXPORT, SCHEMA_EXPORT_XML))
                                docText = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_EXPORT, SCHEMA_EXPORT_XML);
                            break;
                        }
                }
            }
            else if (Data is ImportData)
            {
                switch (Data.ExchangeFileType)
                {
                    case (EnumExchangeFile.CSV):
                        {
                            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV))
                                docText = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV);
                            break;
                        }
                    case (EnumExchangeFile.TXT):
                        {
                            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV))
                                docText = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV);
                            break;
                        }
                    case (EnumExchangeFile.XML):
                        {
                            // Import XML reads the SCHEMA_IMPORT section under the shared XML key
                            // name.
                            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_IMPORT, SCHEMA_EXPORT_XML))
                                docText = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_IMPORT, SCHEMA_EXPORT_XML);
                            break;
                        }
                }
            }
            // When no value was found, docText stays empty and LoadXml throws; the catch turns
            // that, and any malformed text, into an empty document whose DocumentElement is null,
            // which ReadTemplates checks.
            try { retDoc.LoadXml(docText); }
            catch (Exception) { }
            return retDoc;
        }

        public void WriteOwnSchemas(XmlDocument document, string name)
        {
            // This parameter shadows the field of the same name; only its text is stored here.
            string docText = document.OuterXml;
            if (Data is ExportData)
            {
                switch (Data.ExchangeFileType)
                {
                    case (EnumExchangeFile.CSV):
                        {
                            InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV, docText);
                            break;
                        }
                    case (EnumExchangeFile.TXT):
                        {
                            InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV, docText);
                            break;
                        }
                    case (EnumExchangeFile.XML):
                        {
                            InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_EXPORT, SCHEMA_EXPORT_XML, docText);
                            break;
                        }
                }
            }
            else if (Data is ImportData)
            {
                switch (Data.ExchangeFileType)
                {
                    case (EnumExchangeFile.CSV):
                        {
                            InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV, docText);
                            break;
                        }
                    case (EnumExchangeFile.TXT):
                        {
                            InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV, docText);
                            break;
                        }
                    case (EnumExchangeFile.XML):
                        {
                            InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_IMPORT, SCHEMA_EXPORT_XML, docText);
                            break;
                        }
                }
            }
            // Changes are applied before the rebuild so ReadOwnSchemas reads the new text back;
            // name then picks the item to select, and must not be null while Combo is set, since
            // it is lowercased during the match.
            InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
            ReadTemplates(name);
        }
        #endregion
        #region helper class for Combobox Dictionary

        /// <summary>
        /// Combo items are boxed copies of each entry, so changing an entry in Entries does not
        /// change the item shown.
        /// </summary>
        public struct MyDictEntry
        {
            private string _Value;
            private string _Key;
            /// <summary>
            /// Marks templates from the built-in file; stored and user templates are read back as
            /// false.
            /// </summary>
            public bool BuiltIn;

            public string Value
            {
                get { return _Value; }
                set { _Value = value; }
            }
            public string Key
            {
                get { return _Key; }
                set { _Key = value; }
            }
        }
        public List<MyDictEntry> Entries
        {
            get { return _Entries; }
        }

        private string ReadTemplates(string selected)
        {
            // Both lists are cleared first so repeated reads do not accumulate duplicates.
            _Entries.Clear();
            if (Combo != null)
                Combo.Items.Clear();

            bool isDefSelected = false;
            XmlDocument BuiltInSchemas = new XmlDocument();
            BuiltInSchemas.XmlResolver = null;
            // Unlike the user file, failures loading the built-in file are not caught and reach
            // the caller.
            BuiltInSchemas.Load(BuiltSchemaPath);

            // build schemas together
            document = new XmlDocument();
            // A deep import copies the built-in root with all its children into the new document,
            // which later sources append to.
            XmlNode importNode = document.ImportNode(BuiltInSchemas.DocumentElement, true);
            document.AppendChild(importNode);
            XmlDocument AppDocument = ReadOwnSchemas();
            XmlAttribute builtIn;
            if (AppDocument.DocumentElement != null)
            {
                foreach (XmlNode node in AppDocument.DocumentElement.ChildNodes)
                {
                    importNode = document.ImportNode(node, true);
                    // Any BuiltIn value carried by a stored schema is replaced with "false", so
                    // saved copies never count as built-in.
                    if (importNode.Attributes["BuiltIn"] != null)
                        importNode.Attributes.RemoveNamedItem("BuiltIn");
                    builtIn = document.CreateAttribute("BuiltIn");
                    builtIn.Value = "false";
                    importNode.Attributes.Append(builtIn);
                    document.DocumentElement.AppendChild(importNode);
                }
            }

            // load user templates
            string strUserSchema = Path.Combine(Path.GetDirectoryName(BuiltSchemaPath), "user");
            // For example a BuiltSchemaPath of schemas/export.xml gives schemas/user/export.xml.
            strUserSchema = Path.Combine(strUserSchema, Path.GetFileName(BuiltSchemaPath));
            if (File.Exists(strUserSchema))
            {
                // Errors reading the user file are swallowed, leaving the list with built-in and
                // stored templates only.
                try
                {
                    XmlDocument UserSchemas = new XmlDocument();
                    UserSchemas.XmlResolver = null;
                    UserSchemas.Load(strUserSchema);
                    if (UserSchemas.DocumentElement != null)
                    {
                        foreach (XmlNode node in UserSchemas.DocumentElement.ChildNodes)
                        {
                            importNode = document.ImportNode(node, true);
                            if (importNode.Attributes["BuiltIn"] != null)
                                importNode.Attributes.RemoveNamedItem("BuiltIn");
                            builtIn = document.CreateAttribute("BuiltIn");
                            builtIn.Value = "false";
                            importNode.Attributes.Append(builtIn);
                            document.DocumentElement.AppendChild(importNode);
                        }
                    }
                }
                catch { }
            }

            // For example an ExchangeName of "Article;Customer" gives "article" and "customer"; a
            // node matches when its ISObjectType, or its own name when that attribute is absent,
            // equals one of them ignoring case.
            string[] arrayOfNames = Data.ExchangeName.ToLower().Split(';');
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                string objType = (string)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "ISObjectType", typeof(string), node.Name);
                if (Array.IndexOf(arrayOfNames, objType.ToLower()) != -1)
                {
                    string text = (string)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue
                        (node, "Description", typeof(string), node.Name);
                    MyDictEntry entry = new MyDictEntry();
                    entry.Key = node.Name;
                    entry.Value = text;
                    // Built-in nodes get no forced BuiltIn attribute, so for them the result rests
                    // on the true passed as the last argument.
                    entry.BuiltIn = (bool)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "BuiltIn", typeof(bool), true);
                    int idx = -1;
                    if (Combo != null)
                        idx = Combo.Items.Add(entry);
                    _Entries.Add(entry);
                    // Reassigned per node; only the first DefTemp node is used, because once
                    // selected is non-empty the next check fails.
                    isDefSelected = (bool)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue
                        (node, "DefTemp", typeof(bool), false);
                    if (selected == string.Empty && isDefSelected)
                        selected = node.Name.ToLower();

                    // Matching ignores case, and if several matching nodes share the selected name
                    // the last one ends up selected.
                    if (Combo != null)
                        if (selected.ToLower() == node.Name.ToLower())
                            Combo.SelectedIndex = idx;
                }
            }
            if (Combo != null)
            {
                // With no requested name and no DefTemp node, the first item is selected and its
                // Key becomes the result.
                if (selected == string.Empty && Combo.Items.Count > 0)
                {
                    selected = ((ExchangeTemplates.MyDictEntry)Combo.Items[0]).Key.ToString();
                    Combo.SelectedIndex = 0;
                }

                // These bind to the Value and Key properties of MyDictEntry, so the description is
                // shown and the node name is the value.
                Combo.DisplayMember = "Value";
                Combo.ValueMember = "Key";
            }
            // The resolved name is returned, but both callers here discard it.
            return selected;
        }
        #endregion
    }
}
