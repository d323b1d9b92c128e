/*
 * Loads, holds and saves the business-layer configuration, which lives as four XML files in one
 * directory: constraints, business objects, collections and SQL queries. Loading reads the
 * children of each file's root into config objects, stored by name in per-instance Hashtables.
 * Those objects can fill themselves through the static LoadFromNode and LoadAttributesFromNode,
 * which map XML attributes and child elements onto public properties by reflection and share
 * static caches of resolved properties and types. Saving goes the other way: scalar properties
 * become lower-cased attributes, and list properties become upper-cased child elements tagged with
 * a SubType attribute so LoadFromNode can rebuild their items. Objects from the CreateNew*
 * factories are written by a Save* call only after they are registered with the matching Add*
 * method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Web;
using System.Reflection;
using System.IO;
using System.Collections;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Profiling;
using System.Collections.Concurrent;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// These three exception types add no members beyond a parameterless constructor and a
    /// constructor that passes a message to Exception.
    /// </summary>
    public class EConstraintMissing : Exception
    { 
        public EConstraintMissing()
        { 
        }

        public EConstraintMissing(string  Message)
            : base (Message)
        { 
        }
    }

    public class EQueryMissing : Exception
    {
        public EQueryMissing()
        { 
        }

        public EQueryMissing(string  Message)
            : base (Message)
        { 
        }
    }



    public class ETypeByConfigNotFoundInAssembly : Exception
    {
        public ETypeByConfigNotFoundInAssembly()
        { 
        }

        public ETypeByConfigNotFoundInAssembly(string Message)
            : base(Message)
        { 
        }
    }


    public class BusinessLayerConfig
    {
        /// <summary>
        /// Static, so it is shared by every instance and thread. It maps an upper-cased
        /// "TYPEFULLNAME_MEMBERNAME" key to the PropertyInfo that LoadFromNode resolved for that
        /// attribute or element name. It is created lazily and emptied at the end of each
        /// constructor.
        /// </summary>
        private static ConcurrentDictionary<string, PropertyInfo> _PropertyInfoTable;
        /// <summary>
        /// Static map from a SubType string, exactly as written in the XML, to the Type that
        /// Type.GetType returned for it. It is created lazily and emptied at the end of each
        /// constructor.
        /// </summary>
        private static ConcurrentDictionary<string, Type> _TypeTable;

        private string _ConfigDir;

        public string ConfigDir
        {
            get { return _ConfigDir; }
        }

        public const string BUSINESSOBJECT_CONFIG_FILENAME = "businessobject_cfg";
        public const string BUSINESSCOLLECTION_CONFIG_FILENAME = "businesscollections_cfg";
        public const string SQLQUERY_CONFIG_FILENAME = "sqlquery_cfg";
        public const string CONSTRAINT_CONFIG_FILENAME = "constraint_cfg";

        /// <summary>
        /// Keys are upper-cased names and the default Hashtable comparer is case-sensitive, so
        /// lookups through Collections must use the upper-cased name, e.g. "ORDERS" rather than
        /// "Orders".
        /// </summary>
        private Hashtable _Collections = new Hashtable();

        /// <summary>
        /// Keys are upper-cased names, compared case-sensitively like _Collections. The
        /// BusinessObjects setter can swap this table for another one.
        /// </summary>
        private Hashtable _BusinessObjects = new Hashtable();

        /// <summary>
        /// Keys are stored upper-cased, but the OrdinalIgnoreCase comparer makes every lookup
        /// case-insensitive, so GetConstraint does not need to upper-case.
        /// </summary>
        private Hashtable _Constraints = new Hashtable(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keys are the query names exactly as given, with no upper-casing, so lookups here are
        /// case-sensitive.
        /// </summary>
        private Hashtable _SqlQueryConfigs = new Hashtable();

        /// <summary>
        /// Initializes the configuration
        /// </summary>
        public BusinessLayerConfig(string ConfigDir)
        {
            // Must be set before any Load call, because each loader builds its file path from this
            // directory.
            _ConfigDir = ConfigDir;

            // The loaders run in this fixed order. Each config object receives this instance, so
            // one that reads back from it while being built sees only the tables loaded before it.
            LoadConstraints();
            LoadBusinessObject();
            LoadCollections();
            LoadSqlQueries();

            // The static caches filled while loading are emptied, so the next LoadFromNode call
            // resolves properties and SubType types again by reflection.
            if (_TypeTable != null)
                _TypeTable.Clear();
            if (_PropertyInfoTable != null)
                _PropertyInfoTable.Clear();
        }

        /// <summary>
        /// Writes every public property of objectValue into node. A property whose type implements
        /// IList becomes an upper-cased child element filled by SaveListToXml. A property
        /// implementing ITreeNode becomes an upper-cased child element filled recursively through
        /// SaveTreeNodeToXml. Any other property becomes a lower-cased attribute holding its
        /// ToString text.
        /// </summary>
        private void SaveProperty(XmlDocument doc, XmlNode node, object objectValue)
        {
            using (Profiler.Profile(this))
            {
                XmlNode n;
                XmlAttribute a;
                Type t;
                PropertyInfo[] properties;
                PropertyInfo property;

                t = objectValue.GetType();
                properties = t.GetProperties();

                foreach (PropertyInfo p in properties)
                {
                    if (p.PropertyType.GetInterface(typeof(IList).ToString()) != null)
                    {

                        // For example, a list property named Fields produces a FIELDS element.
                        // LoadFromNode later matches that name back to the property
                        // case-insensitively.
                        n = doc.CreateElement(p.Name.ToUpper());
                        node.AppendChild(n);
                        IList pValue = (IList)p.GetValue(objectValue, null);
                        SaveListToXml(pValue, n);

                    }
                    else if (p.PropertyType.GetInterface(typeof(ITreeNode).ToString()) != null)
                    {
                        object pValue = p.GetValue(objectValue, null);
                        n = doc.CreateElement(p.Name.ToUpper());
                        node.AppendChild(n);
                        // A null tree node still produces its element, but SaveTreeNodeToXml
                        // leaves it empty.
                        SaveTreeNodeToXml((ITreeNode)pValue, n);


                    }
                    else
                    {
                        object pValue = p.GetValue(objectValue, null);
                        // The attribute is appended even when the value is null, with an empty
                        // value. For example, Name = "Orders" gives name="Orders", and Name = null
                        // gives name="".
                        a = doc.CreateAttribute(p.Name.ToLower());
                        if (pValue != null)
                        {
                            a.Value = pValue.ToString();
                        }
                        node.Attributes.Append(a);

                    }

                }
            }
        }

        /// <summary>
        /// A null node leaves ParentNode empty. Otherwise the node's properties are written through
        /// SaveProperty, so tree nodes and lists can nest to any depth.
        /// </summary>
        private void SaveTreeNodeToXml(ITreeNode TreeNode, XmlNode ParentNode)
        {
            if (TreeNode != null)
            {
                SaveProperty(ParentNode.OwnerDocument, ParentNode, TreeNode);
            }
        }

        /// <summary>
        /// Writes each item of tbl as a child element of ParentNode and records the item type in a
        /// SubType attribute. This is the format LoadFromNode expects for list properties. An empty
        /// list produces neither children nor SubType, which LoadFromNode accepts because it needs
        /// SubType only when the element has children.
        /// </summary>
        private void SaveListToXml(IList tbl, XmlNode ParentNode)
        {

            Type objectType;
            PropertyInfo[] properties;
            XmlNode child;
            XmlNode nForeach;
            XmlAttribute a;
            IList pValue;


            foreach (Object obj in tbl)
            {
                objectType = obj.GetType();
                // SubType is taken from the first item only, as the namespace-qualified name that
                // Type.ToString returns. LoadFromNode builds every child element with that one
                // type.
                if (ParentNode.Attributes["SubType"] == null)
                {
                    a = ParentNode.OwnerDocument.CreateAttribute("SubType");
                    a.Value = objectType.ToString();
                    ParentNode.Attributes.Append(a);
                }
                properties = objectType.GetProperties();

                // Each item gets an element named after its lower-cased short type name, e.g.
                // MappedColumn gives "mappedcolumn". LoadFromNode ignores these names and relies
                // only on SubType.
                child = ParentNode.OwnerDocument.CreateElement(objectType.Name.ToLower());
                ParentNode.AppendChild(child);

                // Unlike SaveProperty, this loop has no ITreeNode branch. Properties of item
                // objects are either nested lists or attributes written with ToString.
                foreach (PropertyInfo p in properties)
                {
                    if (p.PropertyType.GetInterface(typeof(IList).ToString()) != null)
                    {
                        nForeach = ParentNode.OwnerDocument.CreateElement(p.Name.ToUpper());
                        child.AppendChild(nForeach);
                        pValue = (IList)p.GetValue(obj, null);
                        SaveListToXml(pValue, nForeach);
                        
                    }
                    else
                    {
                        object pValue_ = p.GetValue(obj, null);
                        a = ParentNode.OwnerDocument.CreateAttribute(p.Name.ToLower());
                        if (pValue_ != null)
                        {
                            a.Value = pValue_.ToString();
                        }
                        child.Attributes.Append(a);

                    }
                    
                }

            }
        }




         
        /// <summary>
        /// Sets public instance properties from the node's attributes only, matching names
        /// case-insensitively and converting text with StaticFunctions.ConvertFromXmlValueType to
        /// the property type. Attributes without a matching property are ignored. Child elements
        /// are not read, and no cache is used.
        /// </summary>
        public static void LoadAttributesFromNode(Object cfgObject, XmlNode node)
        {
            using (Profiler.Profile())
            {
                PropertyInfo prop;
                
                foreach (XmlAttribute a in node.Attributes)
                {
                    prop = cfgObject.GetType().GetProperty(a.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (prop != null)
                        prop.SetValue(cfgObject, StaticFunctions.ConvertFromXmlValueType( a.InnerText,prop.PropertyType), null);
                }
            }
        }

        /// <summary>
        /// Fills cfgObject from an XML element. Attributes set scalar properties. Child elements
        /// either fill list properties, with items built as the SubType type, or replace object
        /// properties with instances constructed from the child element.
        /// </summary>
        public static void LoadFromNode(object cfgObject, XmlNode node)
        {

            // Comment nodes are ignored, so callers may pass any child node of a config file.
            if (node.NodeType == XmlNodeType.Comment)
                return;
            Type theObject;
            string attrText;
            Type attrType;

            Object objectChild = null;
            Object[] pars;
            IList iL;
            PropertyInfo prop;
            string bo_node_name;

            using (Profiler.Profile())
            {

                theObject = cfgObject.GetType();
                // Non-element nodes such as text have a null Attributes collection.
                if (node.Attributes != null)
                {
                    foreach (XmlAttribute a in node.Attributes)
                    {
                        // A miss is stored even when GetProperty returns null. Because a stored
                        // null reads back like a miss, unknown attribute names are looked up by
                        // reflection every time.
                        prop = LoadFromPropertyInfoTable(theObject.FullName, a.Name);
                        if (prop == null)
                        {
                            prop = theObject.GetProperty(a.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                            SaveToPropertyInfoTable(theObject.FullName, a.Name, prop);
                        }
                        if (prop != null)
                            prop.SetValue(cfgObject, StaticFunctions.ConvertFromXmlValueType(a.InnerText, prop.PropertyType), null);
                    }
                }

                foreach (XmlNode n in node.ChildNodes)
                {
                    // Comment children are skipped. Every other child must name a public property
                    // of cfgObject, compared case-insensitively.
                    if (n.NodeType == XmlNodeType.Comment)
                    { }
                    else
                    {
                        prop = LoadFromPropertyInfoTable(theObject.FullName, n.Name);
                        if (prop == null)
                        {
                            prop = theObject.GetProperty(n.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                            SaveToPropertyInfoTable(theObject.FullName, n.Name, prop);
                        }
                        if (prop.PropertyType.GetInterface(typeof(IList).ToString()) != null)
                        {


                            //kolekcia
                            if (n.HasChildNodes)
                            {
                                // Items are added to the list instance the property already holds,
                                // so cfgObject must have created that list. Existing items are
                                // kept and new ones appended.
                                iL = (IList)prop.GetValue(cfgObject, null);

                                if (n.Attributes["SubType"] == null)
                                {
                                    // The error names the parent element, plus its name attribute
                                    // when present, e.g. "BUSINESSOBJECT:Order".
                                    bo_node_name = node.Name;

                                    if (node.Attributes["name"] != null)
                                        bo_node_name += ":" + node.Attributes["name"].InnerText;
                                    throw new MissingMemberException(String.Format("Missing SubType attribute in object configuration: {0} ", bo_node_name));

                                }
                                attrText = n.Attributes["SubType"].InnerText;

                                // SubType carries no assembly name, so Type.GetType resolves it
                                // only in the calling assembly or the core library.
                                attrType = LoadFromTypeTable(attrText);
                                if (attrType == null)
                                {
                                    attrType = Type.GetType(attrText);
                                    SaveToTypeTable(attrText, attrType);

                                }


                                foreach (XmlNode nChild in n.ChildNodes)
                                {
                                    // Comments, whitespace and text inside a list element are
                                    // skipped; only elements become items.
                                    if (nChild.NodeType != XmlNodeType.Element)
                                    {

                                    }
                                    else
                                    {
                                        // The known config types are constructed directly. Any
                                        // other SubType goes through Activator, so it needs a
                                        // public constructor that takes a single XmlNode.
                                        if (attrType == typeof(CollectionSqlQuery))
                                            objectChild = new CollectionSqlQuery(nChild);
                                        else if (attrType == typeof(AvailableWhereConstraint))
                                            objectChild = new AvailableWhereConstraint(nChild);
                                        else if (attrType == typeof(AvalaibleOrderByConstraint))
                                            objectChild = new AvalaibleOrderByConstraint(nChild);
                                        else if (attrType == typeof(MappedTable))
                                            objectChild = new MappedTable(nChild);
                                        else if (attrType == typeof(MappedColumn))
                                            objectChild = new MappedColumn(nChild);
                                        else if (attrType == typeof(SimpleProcedure))
                                            objectChild = new SimpleProcedure(nChild);
                                        else if (attrType == typeof(SelectedTable))
                                            objectChild = new SelectedTable(nChild);
                                        else if (attrType == typeof(AvalaibleSelectField))
                                            objectChild = new AvalaibleSelectField(nChild);
                                        else if (attrType == typeof(OrderByConstraint))
                                            objectChild = new OrderByConstraint(nChild);
                                        else if (attrType == typeof(SelectField))
                                            objectChild = new SelectField(nChild);
                                        else
                                        {
                                            pars = new Object[1];
                                            pars[0] = nChild;
                                            objectChild = Activator.CreateInstance(attrType, pars);
                                        }

                                        iL.Add(objectChild);

                                    }

                                }
                            }

                        }
                        else
                        {
                            // A non-list child builds a new object from the child element and
                            // replaces the property value. BindOperator is constructed directly;
                            // every other type needs a public constructor taking an XmlNode.
                            if (prop.PropertyType == typeof(BindOperator))
                                objectChild = new BindOperator(n);
                            else
                            {
                                pars = new Object[1];
                                pars[0] = n;
                                objectChild = Activator.CreateInstance(prop.PropertyType, pars);
                            }
                            prop.SetValue(cfgObject, objectChild, null);

                        }


                    }
                }

            }
        }

        /// <summary>
        /// Returns the cached PropertyInfo for a type and member name, or null when none is cached.
        /// Both parts are upper-cased, e.g.
        /// "QUARETIX.INSHOP.BUSINESSLAYER.BUSINESSCONFIG.MAPPEDTABLE_PREFIX".
        /// </summary>
        private static PropertyInfo LoadFromPropertyInfoTable(string type, string child)
        {
            string key;

            key = type.ToUpper() + "_" + child.ToUpper();
            if (_PropertyInfoTable == null)
                _PropertyInfoTable = new ConcurrentDictionary<string, PropertyInfo>();
            if (_PropertyInfoTable.ContainsKey(key))
            {
                PropertyInfo val;
                if (_PropertyInfoTable.TryGetValue(key, out val))
                    return val;
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Upper-casing the joined string gives the same key that LoadFromPropertyInfoTable builds.
        /// GetOrAdd keeps whichever value was stored first when two threads resolve the same key.
        /// </summary>
        private static void SaveToPropertyInfoTable(string type, string child, PropertyInfo pInfo)
        {
            string key;    

            key = (type + "_" + child).ToUpper();
            if (_PropertyInfoTable == null)
                _PropertyInfoTable = new ConcurrentDictionary<string, PropertyInfo>();
            _PropertyInfoTable.GetOrAdd(key, pInfo);
        }

        /// <summary>
        /// Returns the cached Type for a SubType string, or null. Keys are case-sensitive and not
        /// normalised.
        /// </summary>
        private static Type LoadFromTypeTable(string typeName)
        {
            if (_TypeTable == null)
                _TypeTable = new ConcurrentDictionary<string, Type>();
            if (_TypeTable.ContainsKey(typeName))
            {
                Type val;
                if (_TypeTable.TryGetValue(typeName, out val))
                    return val;
                else
                    return null;
            }
            else
                return null;
        }
        /// <summary>
        /// A null Type from a failed Type.GetType is stored too. It reads back as a miss, so
        /// resolution is retried on the next lookup.
        /// </summary>
        private static void SaveToTypeTable(string typeName, Type type)
        {

            if (_TypeTable == null)
                _TypeTable = new ConcurrentDictionary<string, Type>();
            _TypeTable.GetOrAdd(typeName, type);

        }






        /// <summary>
        /// Surrounding spaces are trimmed. Case does not matter because of the OrdinalIgnoreCase
        /// comparer. Returns null when no constraint has that name.
        /// </summary>
        public ConstraintDef GetConstraint(string Name)
        {
            if (_Constraints.ContainsKey(Name.Trim()))
                return (ConstraintDef)_Constraints[Name.Trim()];
            else
                return null;
        }

        /// <summary>
        /// The name must match exactly, including case. Returns null when it is not found.
        /// </summary>
        public SqlReadQueryConfig GetSqlQuery(String Name)
        {
            if (_SqlQueryConfigs.ContainsKey(Name))
                return (SqlReadQueryConfig)_SqlQueryConfigs[Name];
            else
                return null;
        }

        /// <summary>
        /// Returns the live table, so entries changed through it are what SaveCollections writes.
        /// </summary>
        public System.Collections.Hashtable Collections
        {
            get { return _Collections; }
        }

        public System.Collections.Hashtable BusinessObjects
        {
            get { return _BusinessObjects; }
            set { _BusinessObjects = value; }
        }

        public System.Collections.Hashtable Constraints
        {
            get { return _Constraints; }
            set { _Constraints = value; }
        }

        public System.Collections.Hashtable SqlQueryConfigs
        {
            get { return _SqlQueryConfigs; }
        }


        /// <summary>
        /// The new constraint is bound to this config but not registered; AddConstraint must be
        /// called before SaveConstraints includes it.
        /// </summary>
        public ConstraintDef CreateNewConstraint()
        {
            return  new ConstraintDef(this);
        }

        /// <summary>
        /// Stores the constraint under its upper-cased name. A name already present, in any case,
        /// throws.
        /// </summary>
        public void AddConstraint(ConstraintDef constr)
        {
            if (!_Constraints.ContainsKey(constr.Name.ToUpper()))
            {
                _Constraints.Add(constr.Name.ToUpper(), constr);
            }
            else
                throw new Exception("Constraint ");
        }

        /// <summary>
        /// Rewrites constraint_cfg.xml as a CONSTRAINTS root with one CONSTRAINT element per stored
        /// constraint. Each element gets one lower-cased attribute per public property declared on
        /// ConstraintDef, taken from that type rather than the runtime type. Element order follows
        /// Hashtable enumeration.
        /// </summary>
        public void SaveConstraints()
        {
            XmlAttribute a;
            XmlDocument doc = new XmlDocument();
            string filePath = Path.Combine(_ConfigDir, "constraint_cfg.xml");

            doc.AppendChild(doc.CreateElement("CONSTRAINTS"));

            
            Type constType = typeof(ConstraintDef);

            PropertyInfo[] oProps = constType.GetProperties();
            ConstraintDef constraintDef;
            XmlNode n;
            Object oValue;

            foreach (Object existsCon in _Constraints.Keys)
            {
                constraintDef = (ConstraintDef)_Constraints[existsCon];
                n = doc.CreateElement("CONSTRAINT");
                doc.DocumentElement.AppendChild(n);
                foreach (PropertyInfo prop in oProps)
                {
                    oValue = prop.GetValue(constraintDef, null);
                    a = doc.CreateAttribute(prop.Name.ToLower());
                    if (oValue != null)
                    {
                        a.Value = oValue.ToString();
                    }
                    n.Attributes.Append(a);

                }

            }

            doc.Save(filePath);
        }

        /// <summary>
        /// Does nothing when the file is missing or has no root element. Every child node of the
        /// root is passed to the ConstraintDef constructor. A repeated name makes Hashtable.Add
        /// throw, without a wrapping message.
        /// </summary>
        public void LoadConstraints()
        {
            using (Profiler.Profile(this))
            {
                XmlDocument doc;
                ConstraintDef c;

                string filePath;
                doc = new XmlDocument();
                // With no resolver, DTDs or external entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;

                filePath = Path.Combine(_ConfigDir, "constraint_cfg.xml");
                if (File.Exists(filePath))
                {
                    doc.Load(filePath);
                    if (doc.DocumentElement != null)
                    {
                        foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                        {
                            c = new ConstraintDef(this, n);
                            _Constraints.Add(c.Name.ToUpper(), c);
                        }
                    }
                }
            }
        }

       
        /// <summary>
        /// Saves collections to xml config
        /// </summary>
        public void SaveCollections()
        {
            // Rewrites businesscollections_cfg.xml as a COLLECTIONS root with one COLLECTION
            // element per entry. Properties are read from each entry's runtime type: list
            // properties become child elements through SaveListToXml, and every other property
            // becomes a lower-cased attribute.
            XmlAttribute a;
            XmlDocument doc = new XmlDocument();
            XmlNode nBOGroup;

            string filePath = Path.Combine(_ConfigDir, "businesscollections_cfg.xml");

            doc.AppendChild(doc.CreateElement("COLLECTIONS"));
            
            XmlNode n;
            Type configType;
            PropertyInfo[] oProps;
            Object oValue;

            
            foreach (Object boCfg in _Collections.Keys)
            {

                n = doc.CreateElement("COLLECTION");
                
                doc.DocumentElement.AppendChild(n);
                configType = _Collections[boCfg].GetType();
                oProps = configType.GetProperties();
                foreach (PropertyInfo prop in oProps)
                {

                  
                    //ak je property typ ILIST napr .business objects
                    if (prop.PropertyType.GetInterface(typeof(IList).ToString()) != null)
                    {
                        nBOGroup = doc.CreateElement(prop.Name.ToUpper());
                        n.AppendChild(nBOGroup);
                        IList pValue = (IList)prop.GetValue(_Collections[boCfg], null);
                        SaveListToXml(pValue, nBOGroup);
                    }
                    else
                    {
                        oValue = prop.GetValue(_Collections[boCfg], null);                        
                            a = doc.CreateAttribute(prop.Name.ToLower());
                            if (oValue != null)
                            {
                                a.Value = oValue.ToString();
                            }
                            n.Attributes.Append(a);
                    }
                }

            }

            doc.Save(filePath);
        }

       
        /// <summary>
        /// Loads collections from xml config
        /// </summary>
        public void LoadCollections()
        {
            // Only the first failing node is reported; entries added before it stay in the table.
            // The wrapped exception carries the node name and the original message, but not the
            // original exception itself.
            using (Profiler.Profile(this))
            {
                XmlDocument doc;
                BusinessCollectionConfig bC;

                string filePath;
                doc = new XmlDocument();
                doc.XmlResolver = null;

                filePath = Path.Combine(_ConfigDir, "businesscollections_cfg.xml");
                if (File.Exists(filePath))
                {
                    doc.Load(filePath);
                    if (doc.DocumentElement != null)
                    {
                        foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                        {
                            try
                            {
                                bC = new BusinessCollectionConfig(this, n);
                                // A duplicate name throws inside the try block, so it is reported
                                // with the node name like any other load error.
                                _Collections.Add(bC.Name.ToUpper(), bC);

                            }
                            catch (Exception ex)
                            { 
            
                                string bo_node_name = n.Name;

                                if (n.Attributes["name"] != null)
                                    bo_node_name += ":" + n.Attributes["name"].InnerText;

                                throw new Exception(String.Format("Error loading config of collection {0}: ", bo_node_name) + ex.Message);

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// factory method -> for a new Business Collection configuration
        /// </summary>
        public BusinessCollectionConfig CreateNewBusinessCollectionConfig()
        {
            // The new config is bound to this instance but only reaches SaveCollections after
            // AddCollectionObjCfg.
            return new BusinessCollectionConfig(this);
        }

        /// <summary>
        /// method for saving business collection configuration to collection of business collection configs
        /// </summary>
        public void AddCollectionObjCfg(BusinessCollectionConfig boCfg)
        {
            // Stores the config under its upper-cased name. A name that is already present throws.
            if (!_Collections.ContainsKey(boCfg.Name.ToUpper()))
            {
                _Collections.Add(boCfg.Name.ToUpper(), boCfg);
            }
            else
                throw new Exception("BusinessObject already exists");
        }


        /// <summary>
        /// Loads the SqlQuery configuration
        /// </summary>
        public void LoadSqlQueries()
        {
            // A child named SQLQUERY becomes a DynSqlConfig, and every other child node becomes a
            // StoreProcedureConfig. SaveSqlQueries writes the same two element names back. Errors
            // are wrapped with the node name and keep the original exception as InnerException.
            using (Profiler.Profile(this))
            {
                XmlDocument doc;
                SqlReadQueryConfig btc;
                string filePath;
                doc = new XmlDocument();
                doc.XmlResolver = null;

                filePath = System.IO.Path.Combine(_ConfigDir, "sqlquery_cfg.xml");

                if (System.IO.File.Exists(filePath))
                {
                    doc.Load(filePath);
                    if (doc.DocumentElement != null)
                    {
                        foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                        {
                            try
                            {
                                if (n.Name == "SQLQUERY")
                                {
                                    btc = new DynSqlConfig(this, n);
                                    // Queries are keyed by their name as written, so GetSqlQuery
                                    // must match its case.
                                    _SqlQueryConfigs.Add(btc.Name, btc);
                                }
                                else
                                {
                                    btc = new StoreProcedureConfig(this, n);
                                    _SqlQueryConfigs.Add(btc.Name, btc);
                                }
                            }
                            catch (Exception ex)
                            {
                                string bo_node_name = n.Name;

                                if (n.Attributes["name"] != null)
                                    bo_node_name += ":" + n.Attributes["name"].InnerText;

                                throw new Exception(String.Format("Error loading config of Sql query {0}: ", bo_node_name) + ex.Message, ex);

                            }
                        }
                    }
                }
            }
        }

        public DynSqlConfig CreateNewDynReadSqlConfig()
        {
            return new DynSqlConfig(this);
        }

        /// <summary>
        /// The key is the name as given, not upper-cased. A name that is already present throws.
        /// </summary>
        public void AddSqlQueryConfigs(SqlReadQueryConfig queryCfg)
        {
            if (!_SqlQueryConfigs.ContainsKey(queryCfg.Name))
            {
                _SqlQueryConfigs.Add(queryCfg.Name, queryCfg);
            }
            else
                throw new Exception("BusinessObject already exists");
        }

     
        public StoreProcedureConfig CreateNewStoreProcedureReadConfig()
        {
            return new StoreProcedureConfig(this);
        }

        /// <summary>
        /// Rewrites sqlquery_cfg.xml under a SQLQUERIES root. Unlike the other Save methods, this
        /// one uses SaveProperty, so ITreeNode properties of query configs are nested as elements.
        /// </summary>
        public void SaveSqlQueries()
        {
            XmlDocument doc = new XmlDocument();
            string filePath = Path.Combine(_ConfigDir, "sqlquery_cfg.xml");

            doc.AppendChild(doc.CreateElement("SQLQUERIES"));

            
            XmlNode n;
            foreach (object existsConfig in _SqlQueryConfigs.Keys)
            {
                // DynSqlConfig gives SQLQUERY and everything else gives SQLPROCEDURE, matching how
                // LoadSqlQueries picks the class.
                if (_SqlQueryConfigs[existsConfig] is DynSqlConfig)
                    n = doc.CreateElement("SQLQUERY");
                else
                    n = doc.CreateElement("SQLPROCEDURE");

                doc.DocumentElement.AppendChild(n);

                SaveProperty(doc, n, _SqlQueryConfigs[existsConfig]);

            }

            doc.Save(filePath);

        }
        /// <summary>
        /// Loads the businessobject configuration
        /// </summary>
        public void LoadBusinessObject() 
        {
            // Only root children named BUSINESSOBJECT are read; other nodes, including comments,
            // are skipped. A failure is wrapped with the node name and the original message.
            using (Profiler.Profile(this))
            {
                XmlDocument doc;
                BusinessObjectConfig bC;
                string filePath;

                doc = new XmlDocument();
                doc.XmlResolver = null;

                filePath = Path.Combine(_ConfigDir, "businessobject_cfg.xml");
                if (File.Exists(filePath))
                {
                    doc.Load(filePath);
                    if (doc.DocumentElement != null)
                    {
                        foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                        {
                            if (n.Name == "BUSINESSOBJECT")
                            {
                                try
                                {
                                    bC = new BusinessObjectConfig(this, n);
                                    _BusinessObjects.Add(bC.Name.ToUpper(), bC);
                                }
                                catch (Exception ex)
                                {
                                    string bo_node_name = n.Name;

                                    if (n.Attributes["name"] != null)
                                        bo_node_name += ":" + n.Attributes["name"].InnerText;

                                    throw new Exception(String.Format("Error loading config of business object {0}: ", bo_node_name) + ex.Message);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// factory method -> for a new Business Object configuration
        /// </summary>
        public BusinessObjectConfig CreateNewBusinessObjectConfig()
        {
            // The new config is bound to this instance but only reaches SaveBusinessObjects after
            // AddBusinessObjCfg.
            return new BusinessObjectConfig(this);
        }

        /// <summary>
        /// method for saving businessobject configuration to collection of business objects configs
        /// </summary>
        public void AddBusinessObjCfg(BusinessObjectConfig boCfg)
        {
           // Stores the config under its upper-cased name. A name that is already present throws.
           if (!_BusinessObjects.ContainsKey(boCfg.Name.ToUpper()))
           {
               _BusinessObjects.Add(boCfg.Name.ToUpper(), boCfg);
           }
           else
               throw new Exception("BusinessObject already exists");
        }

        /// <summary>
        /// Saves businessobject config - all configs are saved in one xml file
        /// </summary>
        public void SaveBusinessObjects()
        {
            // Rewrites businessobject_cfg.xml as a BUSINESSOBJECTS root with one BUSINESSOBJECT
            // element per entry. Each entry is written from its runtime type's properties in the
            // same way as SaveCollections.
            XmlAttribute a;
            XmlDocument doc = new XmlDocument();
            XmlNode nBOGroup;

            string filePath = Path.Combine(_ConfigDir, "businessobject_cfg.xml");

            doc.AppendChild(doc.CreateElement("BUSINESSOBJECTS"));

            XmlNode n;
            Type configType;
            PropertyInfo[] oProps;
            Object oValue;


            foreach (Object boCfg in _BusinessObjects.Keys)
            {

                n = doc.CreateElement("BUSINESSOBJECT");

                
                doc.DocumentElement.AppendChild(n);
                configType = _BusinessObjects[boCfg].GetType();
                oProps = configType.GetProperties();
                foreach (PropertyInfo prop in oProps)
                {

                   //ak je property typ ILIST napr .business objects
                    if (prop.PropertyType.GetInterface(typeof(IList).ToString()) != null)
                    {
                        nBOGroup = doc.CreateElement(prop.Name.ToUpper());
                        n.AppendChild(nBOGroup);
                        IList pValue = (IList)prop.GetValue(_BusinessObjects[boCfg], null);
                        SaveListToXml(pValue, nBOGroup); 
                    }
                    else
                    {

                        oValue = prop.GetValue(_BusinessObjects[boCfg], null);


                        a = doc.CreateAttribute(prop.Name.ToLower());
                        if (oValue != null)
                        {
                            a.Value = oValue.ToString();
                        }
                        n.Attributes.Append(a);
                    }
                }
            }

            doc.Save(filePath);
        }


    }
}
