/*
 * Exports business objects to CSV or text files in two XSLT stages. WritePreXsl walks each
 * configured top-level export node and resolves its .NET type from the business configuration. It
 * then maps child nodes to properties recursively: nested objects are written inline and each
 * collection gets its own stylesheet. Every generated stylesheet is recorded in dicts against the
 * name of the top-level object whose XML it reads. ProcessAction then copies ToCSV_General.xslt
 * and CSVrules.xslt into the protocol directory with their placeholders filled in. ConvertFiles
 * runs each generated stylesheet over that object's XML and passes the result through the shared
 * stylesheet into the destination file, so generation and copying must come first.
 */
namespace Quaretix.InShop.DataExchange{

    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Text;

    using System.Reflection;
    using System.Xml.Xsl;

    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.BusinessLayer.BusinessConfig;
    using Quaretix.InShop.DataTransfer;

    using Quaretix.InShop.Misc.General;

    using System.Xml;

    /// <summary>
    ///  Prevodnik objektu do CSV.
    /// </summary>
    internal class ConvertToCSVAction : BaseExchangeAction
    {
        #region Vars

        /// <summary>
        /// Set once by the constructor: _UserData supplies the directories, export file type and
        /// text export attributes, _Core supplies the object and collection configs used to resolve
        /// types, and _ExchCfg supplies the tree of export nodes.
        /// </summary>
        private Quaretix.InShop.DataTransfer.UserData _UserData = null;
        private Quaretix.InShop.BusinessLayer.BusinessCore _Core = null;
        private Quaretix.InShop.DataExchange.ExchangeConfig _ExchCfg = null;

        /// <summary>Seznamy</summary>
        private StringDictionary dicts = new StringDictionary();
        #endregion

        #region Construct

        /// <summary>
        /// Konstruktor.  Nastavuje promennou pro prevod.
        /// </summary>
        /// <param name="UserData"></param>
        /// <param name="ExchCfg"></param>
        public ConvertToCSVAction(Quaretix.InShop.DataTransfer.UserData UserData, ExchangeConfig ExchCfg, BusinessCore Core)
        {
            this._UserData = UserData;
            this._Core = Core;
            this._ExchCfg = ExchCfg;
        }
        #endregion

        #region Base
        /// <summary>
        /// Nastavuje promennou pocet na 0.
        /// </summary>
        protected override void Load()
        {
            // The inherited counter is cleared before the base load runs.
            this._Count = 0;
            base.Load();
        }
        #endregion

        #region Processing
        /// <summary>
        /// Resolves the config node's name to a public instance property of type, ignoring case; a
        /// node with no matching property is skipped without error. Object properties are written
        /// inline, collection properties go to their own stylesheet and add nothing to sb, and any
        /// other property becomes one value-of column. prop is the XPath from the current context
        /// to the owning object, empty at the top level.
        /// </summary>
        private void WriteNodes(StringBuilder sb, XmlNode node, Type type, string prop, string ObjectName)
        {
            // jmeno ciziho property
            PropertyInfo pi = type.GetProperty(node.Name,
                BindingFlags.IgnoreCase |
                BindingFlags.Instance |
                BindingFlags.Public);
            if (pi != null)
            {
                if(StaticFunctions.IsAncestorType(pi.PropertyType, typeof(BaseBusinessObject)))
                    WriteISObjectProperty(sb, node, prop, pi.PropertyType, ObjectName);
                else if (StaticFunctions.IsAncestorType(pi.PropertyType, typeof(BasicCollection)))
                    WriteCollectionProperty(node, prop, pi.PropertyType, ObjectName);
                else
                    WriteSimpleProperty(sb, node, prop);
            }
        }

        /// <summary>
        /// Zapis do souboru kolekce
        /// </summary>
        /// <param name="node"></param>
        /// <param name="prop"></param>
        /// <param name="type"></param>
        /// <param name="nodeObject"></param>
        private void WriteCollectionProperty(XmlNode node, string prop, Type type, string nodeObject)
        {
            // Builds a stand-alone stylesheet for one collection. The catch-all template applies a
            // template to every NODE/ITEM path, and that template emits one element per item
            // holding the ancestor UniqueID headers and the item's own columns.
            StringBuilder sb = new StringBuilder();
            Type subType = GetCollSubType(type);
            // The incoming prop is discarded because item columns are selected relative to the
            // item element; for a node Items whose item type is named OrderItem the path becomes
            // ITEMS/ORDERITEM.
            prop = node.Name.ToUpper() + @"/" + subType.Name.ToUpper();
            
            sb.AppendLine(@"<xsl:template match='//*'>");
            sb.AppendLine(@"<xsl:apply-templates select ='" + prop + "'/>");
            sb.AppendLine(@"</xsl:template>");
            sb.AppendLine(string.Empty);

            sb.AppendLine(@"<xsl:template match='//" + prop + "'>");
            sb.AppendLine(@"<" + node.Name.ToUpper() + ">");

            // hlavicka
            string t = WriteCollectionHeader(node);
            sb.Append(t);

            // Children get an empty prop, so their selects start at the item element.
            foreach (XmlNode n in node.ChildNodes)
                WriteNodes(sb, n, subType, string.Empty, nodeObject);

            sb.AppendLine(@"</" + node.Name.ToUpper() + ">");
            sb.AppendLine(@"</xsl:template>");

            StringBuilder sb1 = new StringBuilder();
            // PreCSVColl.xslt is read from the directory of preXsltFile, so ProcessAction must set
            // that path before any collection is reached; its <innertext/> and <path/> markers
            // receive the templates and the item path.
            string preCollXsltFile = Path.Combine(Path.GetDirectoryName(preXsltFile), "PreCSVColl.xslt");
            sb1.Append(File.ReadAllText(preCollXsltFile));
            sb1 = sb1.Replace(@"<innertext/>", sb.ToString());
            sb1 = sb1.Replace(@"<path/>", prop);

            // tell file name
            string fname = node.Name;
            // The parent's name keeps collections of different objects apart, e.g. Items under
            // Order is written to Order-Items.xslt in tmpD.
            if (node.ParentNode != null && !string.IsNullOrEmpty(node.ParentNode.Name))
                fname = node.ParentNode.Name + "-" + fname;

            string xfile = Path.Combine(tmpD, fname + ".xslt");

            // Delete followed by append amounts to an overwrite; File.Delete does nothing when the
            // file does not exist yet.
            File.Delete(xfile);
            File.AppendAllText(xfile, sb1.ToString());

            // StringDictionary.Add throws ArgumentException when the key already exists, so two
            // collections that produce the same file name fail here. The value is the top-level
            // object name, so this stylesheet reads the same source XML as its owner.
            dicts.Add(xfile, nodeObject);
        }

        /// <summary>
        /// Vrati typ polozky kolekce
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private Type GetCollSubType(Type type)
        {
            // Collection configs are keyed by the upper-cased collection type name, and the item
            // type is loaded by name from the assembly that config names.
            BusinessCollectionConfig collCfg = (BusinessCollectionConfig)_Core.Config.Collections[type.Name.ToUpper()];
            Assembly assm = Assembly.Load(collCfg.Assembly);
            return assm.GetType(collCfg.SubItem);
        }

        /// <summary>
        /// Zapis do souboru Objektoveho property
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="node"></param>
        /// <param name="prop"></param>
        /// <param name="type"></param>
        /// <param name="nodeObject"></param>
        private void WriteISObjectProperty(StringBuilder sb, XmlNode node, string prop, Type type, string ObjectName)
        {
            // Writes a nested object as an element with a UniqueID attribute, then recurses with
            // prop extended by this node. At the top level, node Customer gives prop Customer and
            // selects CUSTOMER/@UniqueID, and a simple child Name then selects CUSTOMER/NAME.
            // Selects are upper-cased, so the source XML is expected to use upper-case element
            // names.
            sb.AppendLine(@"<" + node.Name.ToUpper() + ">");
            prop = prop == string.Empty ? node.Name : prop + @"/" + node.Name.ToUpper();

            sb.AppendLine(@"<xsl:attribute name='UniqueID'>");
            sb.AppendLine(@"<xsl:value-of select='" + prop.ToUpper() + @"/@UniqueID'/>");
            sb.AppendLine(@"</xsl:attribute>");

            foreach (XmlNode n in node.ChildNodes)
                WriteNodes(sb, n, type, prop, ObjectName);
            sb.AppendLine(@"</" + node.Name.ToUpper() + ">");
        }

        /// <summary>
        /// Zapis do souboru objektoveho xpath
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="node"></param>
        /// <param name="prop"></param>
        /// <param name="type"></param>
        /// <param name="nodeObject"></param>
        private void WriteISObject(StringBuilder sb, XmlNode node, string prop, Type type, string ObjectName)
        {
            // Writes the root element of a top-level export. WritePreXsl passes an empty prop, so
            // the UniqueID comes from the context node itself and the children are selected
            // relative to it.
            sb.AppendLine(@"<" + node.Name.ToUpper() + ">");
            prop = prop == string.Empty ? string.Empty : prop + @"/" + node.Name.ToUpper();

            sb.AppendLine(@"<xsl:attribute name='UniqueID'>");
            if (prop == string.Empty)
                sb.AppendLine(@"<xsl:value-of select='@UniqueID'/>");
            else
                sb.AppendLine(@"<xsl:value-of select='" + prop + @"/@UniqueID'/>");
            sb.AppendLine(@"</xsl:attribute>");

            foreach (XmlNode n in node.ChildNodes)
                WriteNodes(sb, n, type, prop, ObjectName);
            sb.AppendLine(@"</" + node.Name.ToUpper() + ">");
        }

        /// <summary>
        /// Zapiseme hlavicku
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="node"></param>
        /// <param name="prop"></param>
        /// <param name="type"></param>
        private void WriteHeader(StringBuilder sb, XmlNode node, string prop, Type type)
        {
            // Only types deriving from ISObjectBase add a NODE_UniqueID column, read through the
            // ancestor path prop; other types write nothing.
            if (StaticFunctions.IsAncestorType(type, typeof(ISObjectBase)))
            {
                sb.AppendLine(@"<" + node.Name.ToUpper() + "_UniqueID>");
                sb.AppendLine(@"<xsl:value-of select='" + prop + @"/@UniqueID'/>");
                sb.AppendLine(@"</" + node.Name.ToUpper() + "_UniqueID>");
            }
        }

        /// <summary>
        /// Vrati navratovou hlavicku
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private string WriteCollectionHeader(XmlNode node)
        {
            // Produces the columns that tie each collection item to its ancestors. li receives the
            // config ancestors from the nearest parent upward and stops before the document
            // element, so at least one such ancestor must exist for li[li.Count - 1] to be valid.
            List<XmlNode> li = new List<XmlNode>();

            XmlNode n = node.ParentNode;
            while (n != null)
            {
                if (n.ParentNode != n.OwnerDocument)
                    li.Add(n);
                n = n.ParentNode;    
            }

            // The outermost ancestor is a top-level export node, so its type comes from
            // configuration. The loop below walks back down, stepping into a collection's item
            // type before looking up the next ancestor's name; each name must match a public
            // property, otherwise pi is null.
            Type t = GetExportObject(li[li.Count - 1]);
            Type[] types = new Type[li.Count];
            types[li.Count - 1] = t;

            // unique id rodickovského rodičovského objekty
            int i = li.Count - 2;
            while(i >= 0)
            {
                // property
                if (StaticFunctions.IsAncestorType(t, typeof(BasicCollection)))
                    t = GetCollSubType(t);
                PropertyInfo pi = t.GetProperty(li[i].Name,
                    BindingFlags.IgnoreCase |
                    BindingFlags.Instance |
                    BindingFlags.Public);

                t = pi.PropertyType;
                types[i] = t;
                i--;
             }

            StringBuilder sb = new StringBuilder();

            // dad is the XPath from an item back to each ancestor, nearest first. For config Order
            // > Lines > Notes where Lines is a collection, li is [Lines, Order]. LINES_UniqueID
            // reads two parent steps (item, NOTES, line item). With the extra collection hop plus
            // the normal one, ORDER_UniqueID reads four parent steps.
            string dad = string.Empty;
            i = 0;
            while (i < types.Length)
            {
                if(StaticFunctions.IsAncestorType(types[i], typeof(BasicCollection)))
                {
                    t = GetCollSubType(types[i]);
                }
                else
                    t = types[i];

                dad = dad == string.Empty ? @"parent::node()/parent::node()" : dad + @"/parent::node()";

                WriteHeader(sb, li[i], dad, t);
                // A collection element wraps its items, so the levels above it need one extra
                // parent hop on top of the normal one.
                if (StaticFunctions.IsAncestorType(types[i], typeof(BasicCollection)))
                    dad = dad + @"/parent::node()";
                i++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Prida do souboru jednotlive properties
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="node"></param>
        /// <param name="prop"></param>
        private static void WriteSimpleProperty(StringBuilder sb, XmlNode node, string prop)
        {
            // At the top level the select is just the node name, otherwise it is appended to prop,
            // and it is upper-cased either way: prop Customer with node City selects
            // CUSTOMER/CITY.
            prop = prop == string.Empty ? node.Name : prop+ @"/" + node.Name.ToUpper();
            sb.AppendLine(@"<" + node.Name.ToUpper() + ">");
            
            sb.AppendLine(@"<xsl:value-of select='" + prop.ToUpper() + @"'/>");
            sb.AppendLine(@"</" + node.Name.ToUpper() + ">");
        }


        #endregion

        #region Transformations
        /// <summary>
        /// Spusti prevod souboru
        /// </summary>
        private void ConvertFiles()
        {
            // The shared stylesheet is loaded once from the protocol directory, where
            // SetTransformFile has written the copy with its placeholders filled in.
            XslCompiledTransform t = new XslCompiledTransform();

            string combFiles = Path.Combine(Path.GetDirectoryName(_UserData.ProtocolPath), "ToCSV_General.xslt");
            t.Load(combFiles);

            // StringDictionary stores keys in lower case, so the intermediate and destination file
            // names derived from them are lower case as well.
            foreach(string xfile in dicts.Keys)
            {
                XslCompiledTransform t2 = new XslCompiledTransform();
                t2.Load(xfile);
                
                // The source is the XML of the registered top-level object: Order-Items.xslt reads
                // Order.xml, writes ~order-items.xml and then order-items with the chosen
                // extension.
                string source = Path.Combine(this._UserData.OutputDir, dicts[xfile] + ".xml");
                string tmpFile =  Path.GetFileNameWithoutExtension(xfile);
                string output = Path.Combine(this._UserData.OutputDir, "~" + tmpFile + ".xml");
                t2.Transform(source, output);

                string ext = ".txt";
                // Every value other than CSV gets ".txt".
                if(this._UserData.ExportFileType == EnumExchangeFile.CSV)
                    ext = ".csv";

                // An existing destination file is overwritten (append is false), and the text is
                // written in Encoding.Default.
                TextWriter tw = new StreamWriter(
                    Path.Combine(_UserData.DestDir, tmpFile + ext),
                    false, Encoding.Default);

                try
                {
                    t.Transform(output, null, tw);
                }
                finally
                {
                    tw.Close();
                }

                //Delete
                File.Delete(output);

            }

            // Sources are deleted only after every stylesheet has run, because a collection
            // stylesheet shares its source with its owner; File.Delete does not throw when a file
            // is already gone.
            foreach(string xfile in dicts.Keys)
            {
                string source = Path.Combine(this._UserData.OutputDir, dicts[xfile] + ".xml");
                File.Delete(source);
            }
        }
        #endregion

        #region Prepare XML

        /// <summary>
        /// preXsltFile is the PreCSV.xslt path set in ProcessAction; tmpD is the protocol
        /// directory, set in WritePreXsl before any stylesheet is written.
        /// </summary>
        private string preXsltFile;
        private string tmpD;

        /// <summary>
        /// Pripravi xsl pro predtransformaci
        /// </summary>
        /// <param name="cfgdir"></param>
        private void WritePreXsl(string cfgdir)
        {
            // For each top-level export node, builds the root element body, places it at
            // PreCSV.xslt's <innertext/> marker and writes tmpD/<name>.xslt. Collection
            // stylesheets reached during the recursion are registered before this one. A repeated
            // top-level name replaces its entry instead of throwing.
            string selxml = string.Empty;
            tmpD = Path.GetDirectoryName(_UserData.ProtocolPath);


            foreach (XmlNode n in _ExchCfg.Configuration)
            {
                // Throws EExchangeTypeNotFound when the node matches neither an object nor a
                // collection config.
                Type t = GetExportObject(n);
                StringBuilder sbribbon = new StringBuilder();
                string csvfile = Path.Combine(tmpD, n.Name + ".xslt");
                WriteISObject(sbribbon, n, string.Empty, t, n.Name);
                File.Delete(csvfile);
                StringBuilder csvbody = new StringBuilder();
                csvbody.Append(File.ReadAllText(preXsltFile));
                csvbody = csvbody.Replace("<innertext/>", sbribbon.ToString());

                File.AppendAllText(csvfile, csvbody.ToString());

                if (dicts.ContainsKey(csvfile))
                    dicts[csvfile] = n.Name;
                else
                    dicts.Add(csvfile, n.Name);
            }            
        }

        /// <summary>
        /// Vrátí typ exportovaného objektu
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private Type GetExportObject(XmlNode node)
        {
            // First tries the ISOBJECTTYPE attribute, defaulting to the node name, with its
            // business object config. Failing that, it tries the Collection attribute, whose
            // config yields the item config, so a collection node resolves to its item type and
            // not the collection type. If neither gives a config, the exception names whatever was
            // looked up.
            List<DefaultProps> prmsDefault;
            ISObjectType t = StaticFuncs.GetIsObjectTypeOrNull(_Core,
                StaticFunctions.GetAttributeValue(node, "ISOBJECTTYPE", typeof(string), node.Name) as string,
                out prmsDefault); 

            BusinessObjectConfig boc = null;

            string objname = string.Empty;
            if (t != null)
            {
                objname = t.ConfigName.ToUpper();
                boc = (BusinessObjectConfig) _Core.Config.BusinessObjects[objname];
            }
            else
            {
                string tmp = (string)StaticFunctions.GetAttributeValue(node, "Collection", typeof(string), string.Empty);
                objname = tmp;

                if (!string.IsNullOrEmpty(tmp))
                {
                    tmp = tmp.ToUpper();
                    BusinessCollectionConfig _tmp = _Core.Config.Collections[tmp] as BusinessCollectionConfig;

                    if (_tmp != null)
                    {
                        boc = _tmp.SubItemConfig;
                    }
                }
            }

            if (boc == null)
                throw new EExchangeTypeNotFound("Nenalezen config objektu nebo kolekce: " + objname);

            // The item type is loaded by name from the configured assembly.
            Assembly assm = Assembly.Load(boc.Assembly);
            Type t1 = assm.GetType(boc.ItemType);

            return t1;
        }
        #endregion

        #region Misc
        /// <summary>
        /// Načte konfigurační soubor pro export do CSV pro danou oblast exportu.
        /// </summary>
        /// <param name="cfgDir">Cesta do adresáře, kde jsou ukládané šablony pro proces exportu do CSV.</param>
        /// <param name="name">Název oblasti programu</param>
        private DictionaryEntry[] GetConfigFiles(string cfgDir, string name, out DictionaryEntry[] DependEntry)
        {
            // Reads CSVDefinitions.xml and returns name and stylesheet pairs for one program area.
            // An area with no node yields one default pair for each array. Otherwise each CSV
            // child and each DEPEND child contributes its name and config attributes, so an area
            // node with no such children gives empty arrays.
            DictionaryEntry[] cfgEntry = null;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(Path.Combine(cfgDir, "CSVDefinitions.xml"));
            
            XmlNode nodeDef = StaticFunctions.GetNode(xmlDoc.DocumentElement, name);

            if (nodeDef == null)
            {
                cfgEntry = new DictionaryEntry[1];
                cfgEntry[0] = new DictionaryEntry(name, "ToCSV_General.xslt");
                
                DependEntry = new DictionaryEntry[1];
                DependEntry[0] = new DictionaryEntry(name, "CSVrules.xslt");
            }
            else{
                XmlNodeList nl = nodeDef.SelectNodes("CSV");
                cfgEntry = new DictionaryEntry[nl.Count];

                for(int i = 0; i < nl.Count; i++)
                {
                    string key = StaticFunctions.GetAttributeValue(nl[i], "name");
                    string v = StaticFunctions.GetAttributeValue(nl[i], "config");
                    cfgEntry[i] = new DictionaryEntry(key, v);
                }

                nl = nodeDef.SelectNodes("DEPEND");
                DependEntry = new DictionaryEntry[nl.Count];

                for(int i = 0; i < nl.Count; i++)
                {
                    string key = StaticFunctions.GetAttributeValue(nl[i], "name");
                    string v = StaticFunctions.GetAttributeValue(nl[i], "config");
                    DependEntry[i] = new DictionaryEntry(key, v);
                }
            }

            return cfgEntry;
        }
        #endregion

        #region Transformations

        /// <summary>
        /// Provede exportní transformaci ze souboru XML pomocí transformace XSL (nastavené v konfiguraci exportu)
        /// </summary>
        /// <returns></returns>
        protected override EnumFinishState ProcessAction()
        {
            // Order matters: preXsltFile must be set before WritePreXsl, and both shared templates
            // must be copied into the protocol directory before ConvertFiles loads
            // ToCSV_General.xslt from there. Exceptions propagate; success is returned only after
            // every file is converted.
            string cfgDir;
            
            cfgDir = Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient");
            preXsltFile = Path.Combine(cfgDir, "PreCSV.xslt");
            WritePreXsl(cfgDir);
            
            SetTransformFile(cfgDir, "ToCSV_General.xslt");
            SetTransformFile(cfgDir, "CSVrules.xslt");

            ConvertFiles();

            return EnumFinishState.FINISHSUCCESS;
        }

        /// <summary>
        /// Vezme obsah souboru.
        /// </summary>
        /// <param name="cfgDir"></param>
        /// <param name="file"></param>
        private void SetTransformFile(string cfgDir, string file)
        {
            // Copies a shared template into the protocol directory, replacing every occurrence of
            // the placeholders. With separator ; and labels enabled, SEP_VALUE becomes ; and
            // LE_VALUE becomes 1. File.CreateText overwrites an earlier copy.
            string ProtocolDir;
            StringBuilder sb;
            StreamWriter sw;
            
            ProtocolDir = Path.GetDirectoryName(_UserData.ProtocolPath);
            
            string sf = Path.Combine(cfgDir, file);
            sb = new StringBuilder(File.ReadAllText(sf));            

            
            sb.Replace(XML_SEPARATOR_VALUE, this._UserData.TxtExportAttribs.ColumnSeparator);
            sb.Replace(XML_QUOTE_VALUE, this._UserData.TxtExportAttribs.IdiomSeparator);

            if (this._UserData.TxtExportAttribs.ColumnLabelsEnabled)
                sb.Replace(XML_LABELSENABLED_VALUE, "1");
            else
                sb.Replace(XML_LABELSENABLED_VALUE, "0");
            
            string wf = Path.Combine(ProtocolDir, file);

            sw = File.CreateText(wf);
            try
            {
                sw.Write(sb.ToString());
            }
            finally
            {
                sw.Close();
            }
        }

        /// <summary>
        /// Same substitution, but the template name comes from de.Value, the copy goes to tmpDir
        /// and the filled text is handed back through sb.
        /// </summary>
        private void SetTransformFile(string cfgDir, ref StringBuilder sb, string tmpDir, DictionaryEntry de)
        {
            string sf = Path.Combine(cfgDir, de.Value.ToString());
            sb = new StringBuilder(File.ReadAllText(sf));

            sb.Replace(XML_SEPARATOR_VALUE, this._UserData.TxtExportAttribs.ColumnSeparator);
            sb.Replace(XML_QUOTE_VALUE, this._UserData.TxtExportAttribs.IdiomSeparator);
            
            if (this._UserData.TxtExportAttribs.ColumnLabelsEnabled)
                sb.Replace(XML_LABELSENABLED_VALUE, "1");
            else
                sb.Replace(XML_LABELSENABLED_VALUE, "0");

            string wf = Path.Combine(tmpDir,de.Value.ToString());

            StreamWriter sw = File.CreateText(wf);
            try
            {
                sw.Write(sb.ToString());
            }
            finally
            {
                sw.Close();
            }


        }
        #endregion

        #region Constants
        /// <summary>
        /// Markers searched for in the shared templates: ColumnSeparator replaces SEP_VALUE,
        /// IdiomSeparator replaces QUOTE_VALUE, and the labels flag as 1 or 0 replaces LE_VALUE.
        /// </summary>
        private const string XML_SEPARATOR_VALUE = "SEP_VALUE";
        private const string XML_QUOTE_VALUE = "QUOTE_VALUE";
        private const string XML_LABELSENABLED_VALUE = "LE_VALUE";
        #endregion
    }

    /// <summary>
    /// Handler signatures used around a transformation; each passes the sender and its own
    /// event-args type.
    /// </summary>
    internal delegate void AfterTransformationDelegate(object sender, AfterTransformationEventArgs args);

    internal delegate void BeforeTransformationDelegate(object sender, BeforeTransformationEventArgs args);
}
