/*
 * Describes one grouping property, where its value comes from, and how both turn into SQL text.
 * PropertyDefinition names the property either by a fixed ident, matched against a column chosen
 * by IdentType, or by a value read from a product field. PropertyValueBinding adds the field that
 * supplies the property value and an optional code table that maps raw codes to values. Both
 * classes round-trip through XML (LoadFromXml) or settings subsections (Load/Save), and can be
 * deep-copied and compared. ProductTables and PropertyTables carry the table names that the SQL
 * builders join with column names to form expressions such as "alias.column".
 */
using System.Data.SqlClient;
using Microsoft.Win32;

using Quaretix.InShop.BusinessLayer;


using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Web;

using System.Web.Security;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    /// <summary>
    /// Identifies one property: either a fixed ident matched by IdentType, or, when
    /// PropertyByProduct is set, a value taken from the main or banded product through
    /// PropertyByProductSetting.
    /// </summary>
    public class PropertyDefinition
    {
        public string PropertyIdent;                      // support for Ident like "param.SIZE"
        /// <summary>
        /// Chooses which column getSqlPropertyNameField compares the ident against.
        /// </summary>
        public PropertyIdentTypeEnum IdentType;
        public bool PropertyByProduct;                      // Property based upon product Name
        public GroupingProductTypeEnum ProductWithProperty; // product with Property / Main / Banded
        public FieldValueSetting PropertyByProductSetting;  // how to extract property value from product
        bool _CreateMissingEnabled;     // specifies if you enable create new values for properties if corresponding rows do not exist
        public bool CreateMissingEnabled
        {
            get { return _CreateMissingEnabled; }
            set { _CreateMissingEnabled = value; }
        }

        /// <summary>
        /// Defaults are ident-based with UniqueID matching, Item product and creation of missing
        /// values on. PropertyByProductSetting stays null until a load or CopyTo fills it.
        /// </summary>
        public PropertyDefinition()
        {
            PropertyIdent = string.Empty;
            ProductWithProperty = GroupingProductTypeEnum.Item;
            PropertyByProduct = false;
            IdentType = PropertyIdentTypeEnum.UniqueID;
            CreateMissingEnabled = true;
        }

        /// <summary>
        /// Returns false only when the definition turns out to be product-based and no product
        /// setting node exists. For example, a node with neither an ident child nor a Product child
        /// makes PropertyByProduct true and then fails. The ident is read from the first of
        /// Property, PropertyIdent or Ident.
        /// </summary>
        public bool LoadFromXml(XmlNode node)
        {
            PropertyIdent = Functions.getNodeValue(node, "Property|PropertyIdent|Ident");
            IdentType = Functions.asEnum<PropertyIdentTypeEnum>(Functions.getNodeValue(node, "IdentType|@IdentType"), PropertyIdentTypeEnum.UniqueID);

            // The default is whether the ident is empty, so a definition without an ident counts
            // as product-based unless the node says otherwise.
            PropertyByProduct = Functions.asBoolXmlNode(node, "PropertyByProduct", string.IsNullOrEmpty(PropertyIdent));
            // The current value is passed as the fallback, so the constructor's true survives when
            // the element is absent.
            CreateMissingEnabled = Functions.asBoolXmlNode(node, "CreateMissingEnabled", CreateMissingEnabled);
            if (PropertyByProduct)
            {
                // Reads either a ProductWithProperty element or the type attribute of a Product
                // child, and keeps the current value as the fallback.
                ProductWithProperty = Functions.asEnum<GroupingProductTypeEnum>(Functions.getNodeValue(node, "ProductWithProperty|Product/@type"), ProductWithProperty);
                // The XPath union returns the first matching child in document order, whichever of
                // the three names it has.
                XmlNode nodePropByProd = node.SelectSingleNode("PropertyByProduct|PropertyByProductSetting|Product");
                if (nodePropByProd != null)
                {
                    FieldValueSetting set = new FieldValueSetting();
                    set.LoadFromXml(nodePropByProd);
                    PropertyByProductSetting = set;
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the SQL expression for the property's name column. With IdentType Name, LangAttrs
        /// "la" and DefLangAttrs "dla", the result is "IsNull(la.strName, dla.strName)", which
        /// prefers the language-specific text and falls back to the default language. TextID gives
        /// "obj.strTextID" and UniqueID gives "obj.strExternalID", where obj is the ISObject table.
        /// Any other type gives an empty string.
        /// </summary>
        internal string getSqlPropertyNameField(PropertyTables propertyTables)
        {
            switch (this.IdentType)
            {
                case PropertyIdentTypeEnum.Name:
                case PropertyIdentTypeEnum.Description:
                    string fieldName = "str" + this.IdentType.ToString();
                    return "IsNull(" + propertyTables.LangAttrs + "." + fieldName + ", " + propertyTables.DefLangAttrs + "." + fieldName + ")";
                case PropertyIdentTypeEnum.TextID:
                    string table = propertyTables.ISObject;
                    fieldName = "str" + this.IdentType.ToString();
                    return table + "." + fieldName;
                case PropertyIdentTypeEnum.UniqueID:
                    table = propertyTables.ISObject;
                    fieldName = "strExternalID";
                    return table + "." + fieldName;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// For a product-based definition, asks PropertyByProductSetting for the value expression
        /// on the main tables (Main) or the banded tables (Item). Any other product type gives an
        /// empty string, and the returned value type is discarded. Otherwise it returns the ident
        /// as a SQL string literal with apostrophes doubled, so O'Neil becomes 'O''Neil'.
        /// </summary>
        internal string getSqlProductPropertyNameField(ProductTables mainProductTables, ProductTables bandedProductTables, bool useDefLanguage)
        {
            if (this.PropertyByProduct)
            {
                Type valueType;
                switch (this.ProductWithProperty)
                {
                    case GroupingProductTypeEnum.Main:
                        return PropertyByProductSetting.getSqlValueField(mainProductTables, useDefLanguage, out valueType);
                    case GroupingProductTypeEnum.Item:
                        return PropertyByProductSetting.getSqlValueField(bandedProductTables, useDefLanguage, out valueType);
                    default:
                        return string.Empty;
                }
            }
            else
                return "'" + this.PropertyIdent.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Reads keys prefixed with ident, so ident "PropDef" reads "PropDef.PropertyIdent",
        /// "PropDef.IdentType" and so on. Unlike LoadFromXml, a missing product setting does not
        /// fail; the setting becomes null when its ValueField is empty. When the definition is not
        /// product-based, PropertyByProductSetting keeps whatever it held before.
        /// </summary>
        internal void Load(GlobalSettSubSection subSection, string ident)
        {
            PropertyIdent = subSection.GetSettValue(ident + ".PropertyIdent", string.Empty) as string;
            string sIdentType = subSection.GetSettValue(ident + ".IdentType", string.Empty) as string;
            IdentType = Functions.asEnum<PropertyIdentTypeEnum>(sIdentType, PropertyIdentTypeEnum.UniqueID);
            PropertyByProduct = Functions.asBool(subSection.GetSettValue(ident + ".PropByProduct"), string.IsNullOrEmpty(PropertyIdent));
            CreateMissingEnabled = Functions.asBool(subSection.GetSettValue(ident + ".CreateMissing"), CreateMissingEnabled);
            if (PropertyByProduct)
            {
                ProductWithProperty = Functions.asEnum<GroupingProductTypeEnum>(subSection.GetSettValue(ident + ".ProductWithProp", string.Empty) as string, ProductWithProperty);
                FieldValueSetting set = new FieldValueSetting();
                set.Load(subSection, ident + ".PropByProductSet");
                if (!string.IsNullOrEmpty(set.ValueField))
                {
                    PropertyByProductSetting = set;
                }
                else
                    PropertyByProductSetting = null;
            }
        }

        /// <summary>
        /// Writes the same keys that Load reads. When PropertyByProductSetting is null, nothing is
        /// written under the ".PropByProductSet" prefix, so a later Load sees whatever that prefix
        /// already holds in the subsection.
        /// </summary>
        internal void Save(GlobalSettSubSection subSection, string ident)
        {
            subSection.SettGlobalValue(ident + ".PropertyIdent", this.PropertyIdent, true);
            subSection.SettGlobalValue(ident + ".IdentType", this.IdentType.ToString(), true);
            subSection.SettGlobalValue(ident + ".PropByProduct", this.PropertyByProduct, true);
            subSection.SettGlobalValue(ident + ".ProductWithProp", this.ProductWithProperty.ToString(), true);
            subSection.SettGlobalValue(ident + ".CreateMissing", this.CreateMissingEnabled, true);
            if (this.PropertyByProductSetting != null)
                PropertyByProductSetting.Save(subSection, ident + ".PropByProductSet");
        }

        /// <summary>
        /// Copies the product setting into a new FieldValueSetting, so the two definitions never
        /// share that object.
        /// </summary>
        public void CopyTo(PropertyDefinition target)
        {
            target.PropertyIdent = this.PropertyIdent;
            target.IdentType = this.IdentType;
            target.PropertyByProduct = this.PropertyByProduct;
            target.ProductWithProperty = this.ProductWithProperty;
            target.CreateMissingEnabled = this.CreateMissingEnabled;
            if (this.PropertyByProductSetting != null)
            {
                target.PropertyByProductSetting = new FieldValueSetting();
                this.PropertyByProductSetting.CopyTo(target.PropertyByProductSetting);
            }
            else
                target.PropertyByProductSetting = null;
        }

        /// <summary>
        /// Compares every field, and compares the product setting through the static
        /// FieldValueSetting.Equals. This is an overload, not an override of object.Equals, so it
        /// is called only where the static type is PropertyDefinition.
        /// </summary>
        public bool Equals(PropertyDefinition target)
        {
            bool result = target.PropertyIdent == this.PropertyIdent;
            result = result && target.IdentType == this.IdentType;
            result = result && target.PropertyByProduct == this.PropertyByProduct;
            result = result && target.ProductWithProperty == this.ProductWithProperty;
            result = result && target.CreateMissingEnabled == this.CreateMissingEnabled;
            result = result && FieldValueSetting.Equals(this.PropertyByProductSetting, target.PropertyByProductSetting);

            return result;
        }
    }

    /// <summary>
    /// Binds a property definition to the field that supplies the property's value. An optional
    /// code table translates raw values before they are used.
    /// </summary>
    public class PropertyValueBinding
    {
        PropertyDefinition _PropertyDefinition;
        FieldValueSetting _PropertyValueField; // how to extract property value from product
        bool _UseValueAsCode;                // if true, use property value to other property 
        /// <summary>
        /// Makes getJoinToCodeMapping emit an INNER JOIN instead of a LEFT JOIN, which drops rows
        /// whose code has no entry in the table.
        /// </summary>
        bool _UseOnlyKnownValues;
        /// <summary>
        /// Keeps code-to-value pairs in insertion order, duplicates included. Order matters to
        /// EqualsCodeTable and to the serialized string.
        /// </summary>
        List<KeyValuePair<string, string>> _CodeTable;

        public PropertyDefinition PropertyDefinition
        {
            get { return _PropertyDefinition; }
            set { _PropertyDefinition = value; }
        }
        public FieldValueSetting PropertyValueField
        {
            get { return _PropertyValueField; }
            set { _PropertyValueField = value; }
        }
        public bool UseValueAsCode
        {
            get { return _UseValueAsCode; }
            set { _UseValueAsCode = value; }
        }
        public bool UseOnlyKnownValues
        {
            get { return _UseOnlyKnownValues; }
            set { _UseOnlyKnownValues = value; }
        }
        public List<KeyValuePair<string, string>> CodeTable
        {
            get { return _CodeTable; }
            set { _CodeTable = value; }
        }

        /// <summary>
        /// CodeTable starts as an empty list rather than null, so Add calls in deserializeCodeTable
        /// can follow at once.
        /// </summary>
        public PropertyValueBinding()
        {
            this.PropertyDefinition = new PropertyDefinition();
            if (this.PropertyDefinition.PropertyByProductSetting != null)
                if (this.PropertyDefinition.PropertyByProductSetting.ValueField.ToLower() == "cataloguenumber")
                    this.PropertyDefinition.PropertyByProductSetting.Partial = true;
            this.CodeTable = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Needs both a property definition child and a value child, and returns false if either is
        /// missing or the definition fails to load. Earlier steps may already have changed the
        /// object by then. Each child name is accepted in its mixed-case, lowercase and uppercase
        /// spelling.
        /// </summary>
        internal bool LoadFromXml(XmlNode node)
        {
            XmlNode nodePropDef = node.SelectSingleNode("Property|PropertyDefinition|property|propertydefinition|PROPERTY|PROPERTYDEFINITION");
            if (nodePropDef != null)
            {
                if (!this.PropertyDefinition.LoadFromXml(nodePropDef))
                    return false;
            }
            else
                return false;

            XmlNode nodeValueField = node.SelectSingleNode("Value|ValueField|PropertyValue|PropertyValueField|value|valuefield|propertyvalue|propertyvaluefield|VALUE|VALUEFIELD|PROPERTYVALUE|PROPERTYVALUEFIELD");
            if (nodeValueField != null)
            {
                this.PropertyValueField = new FieldValueSetting();
                this.PropertyValueField.LoadFromXml(nodeValueField);
            }
            else
                return false;
            this.UseValueAsCode = Functions.asBoolXmlNode(node, "UseValueAsCode");
            this.UseOnlyKnownValues = Functions.asBoolXmlNode(node, "UseOnlyKnownValues", false);
            return true;
        }

        internal string getCodeTableAsXml()
        {
            const string xmlheader = "<table>";
            string xmlbody = "";
            foreach (KeyValuePair<string, string> pair in this.CodeTable)
            {
                string row = "  <row>\n";
                row += "\t<code>" + System.Security.SecurityElement.Escape(pair.Key) + "</code>\n";
                string sValue = pair.Value;
                if (string.IsNullOrEmpty(sValue))
                    sValue = pair.Key;
                row += "\t<value>" + System.Security.SecurityElement.Escape(sValue) + "</value>\n";
                row += "  </row>\n";
                xmlbody += row;
            }
            const string xmlfooter = "</table>";
            xmlbody = xmlheader + xmlbody + xmlfooter;
            return xmlbody;
        }

        internal string getJoinToCodeMapping(string codeSqlExpression)
        {
            string sResult = string.Empty;
            if (this.CodeTable != null && this.CodeTable.Count > 0)
            {
                string xmlTableSqlNodes = "select tab.value('code[1]', 'nvarchar(50)') as strCode, tab.value('value[1]', 'nvarchar(1000)') as strValue from @xmlCodeTable.nodes('/table/row') as xmlTab(tab)";
                // With the LEFT JOIN, unmatched rows keep a null strValue, and
                // getSqlPropertyValueByCode then falls back to the raw field.
                if (this.UseOnlyKnownValues)
                    return "  INNER JOIN  ( " + xmlTableSqlNodes + " ) as CodesTable ON CodesTable.strCode="+codeSqlExpression+"  \n";
                else
                    return "  LEFT JOIN  ( " + xmlTableSqlNodes + " ) as CodesTable ON CodesTable.strCode=" + codeSqlExpression + "  \n";
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Refers to the CodesTable alias, so its output works only in a query that also contains
        /// getJoinToCodeMapping's join. Both methods test the same condition, so they agree on
        /// whether the join is present.
        /// </summary>
        internal string getSqlPropertyValueByCode(string productPropertyValueField)
        {
            if (this.CodeTable != null && this.CodeTable.Count > 0)
                return "IsNull(CodesTable.strValue, " + productPropertyValueField + ")";
            else
                return productPropertyValueField;
        }

        /// <summary>
        /// Uses the fixed prefixes "PropDef" and "Value". A value field with an empty ValueField is
        /// stored as null. The result is always true.
        /// </summary>
        internal bool Load(GlobalSettSubSection subSection)
        {
            this.PropertyDefinition.Load(subSection, "PropDef");
            FieldValueSetting propVF = new FieldValueSetting();
            propVF.Load(subSection, "Value");
            if(!string.IsNullOrEmpty(propVF.ValueField))
                this.PropertyValueField = propVF;
            else
                this.PropertyValueField = null;

            this.UseValueAsCode = Functions.asBool(subSection.GetSettValue("UseValueAsCode"), false);
            this.UseOnlyKnownValues = Functions.asBool(subSection.GetSettValue("UseOnlyKnownValues"), false);

            LoadCodeTable(subSection);

            return true;
        }

        /// <summary>
        /// Replaces the whole list on each call. When the single "CodeTable" key is empty, the
        /// method joins CodeTable-1, CodeTable-2 and so on, and stops at the first empty or missing
        /// chunk.
        /// </summary>
        internal void LoadCodeTable(GlobalSettSubSection subSection)
        {
            this.CodeTable = new List<KeyValuePair<string, string>>();
            string settValue = (string)subSection.GetSettValue("CodeTable", string.Empty);
            if (string.IsNullOrEmpty(settValue))
            {
                for (int i = 1; ; i++)
                {
                    string part = (string)subSection.GetSettValue("CodeTable-" + i, string.Empty);
                    if (string.IsNullOrEmpty(part))
                        break;
                    settValue += part;
                }
            }
            this.deserializeCodeTable(settValue);
        }

        /// <summary>
        /// The format joins pairs with ';'. Inside a pair, ';' is written as &lt;sep&gt; and '=' in
        /// the key as &lt;eq&gt;. Each pair splits at its first '=', so '=' inside values is kept.
        /// Pairs without '=' or with an empty key (p == 0) are skipped. Example:
        /// "A&lt;eq&gt;1=x&lt;sep&gt;y;B=" yields ("A=1", "x;y") and ("B", "").
        /// </summary>
        private void deserializeCodeTable(string sCodeTable)
        {
            if (!string.IsNullOrEmpty(sCodeTable))
            {
                string[] codesTable = sCodeTable.Split(';');  // important - use concatenated table code names !
                foreach (string codePair in codesTable)
                {
                    string sPair = codePair.Replace("<sep>", ";");
                    int p = sPair.IndexOf('=');
                    if (p > 0)
                    {
                        string name = sPair.Substring(0, p).Replace("<eq>", "=");
                        string value = sPair.Substring(p + 1);
                        this.CodeTable.Add(new KeyValuePair<string, string>(name, value));
                    }
                }
            }
        }
        /// <summary>
        /// When PropertyValueField is null, nothing is written under the "Value" prefix.
        /// </summary>
        internal void Save(GlobalSettSubSection subSection)
        {
            this.PropertyDefinition.Save(subSection, "PropDef");
            if (this.PropertyValueField != null)
                this.PropertyValueField.Save(subSection, "Value");
            subSection.SettGlobalValue("UseValueAsCode", this.UseValueAsCode, true);
            subSection.SettGlobalValue("UseOnlyKnownValues", this.UseOnlyKnownValues, true);
            this.SaveCodeTable(subSection);
        }

        /// <summary>
        /// Below 4000 characters the table goes into one key. Otherwise it is split into
        /// 4000-character chunks: 9500 characters become CodeTable-1 (4000), CodeTable-2 (4000) and
        /// CodeTable-3 (1500). A string of exactly 4000 characters takes the chunk path and writes
        /// only CodeTable-1.
        /// </summary>
        internal void SaveCodeTable(GlobalSettSubSection subSection)
        {
            string sCodeTable = this.serializeCodeTable();
            if (sCodeTable.Length < 4000)
                subSection.SettGlobalValue("CodeTable", sCodeTable, true);
            else
            {
                // Saving chunks clears the single "CodeTable" key but not chunk keys with
                // higher numbers left by an earlier, longer save. LoadCodeTable reads "CodeTable"
                // first and reads chunks only when it is empty.
                subSection.SettGlobalValue("CodeTable", string.Empty, true);
                for (int i = 1; ; i++)
                {
                    string part = sCodeTable;
                    if (part.Length > 4000)
                    {
                        part = part.Substring(0, 4000);
                        sCodeTable = sCodeTable.Substring(4000);
                    }
                    else
                        sCodeTable = string.Empty;
                    subSection.SettGlobalValue("CodeTable-" + i, part, true);
                    if (string.IsNullOrEmpty(sCodeTable))
                        break;
                }
            }
        }

        /// <summary>
        /// Escapes '=' in the key before the pair is joined with its own '=', then turns every ';'
        /// in the whole pair into &lt;sep&gt;. This is why deserializeCodeTable restores
        /// &lt;sep&gt; before splitting the pair. A null table serializes to an empty string.
        /// </summary>
        private string serializeCodeTable()
        {
            string sResult = string.Empty;
            if (this.CodeTable != null)
            {
                foreach (KeyValuePair<string, string> pair in this.CodeTable)
                {
                    string sPair = pair.Key.Replace("=", "<eq>") + "=" + pair.Value;
                    sPair = sPair.Replace(";", "<sep>");
                    if (!string.IsNullOrEmpty(sResult))
                        sResult += ";";
                    sResult += sPair;
                }
            }
            return sResult;
        }

        /// <summary>
        /// Needs target.PropertyDefinition to be non-null, which the constructor guarantees. The
        /// value field and the code table are rebuilt as new objects, so the target shares neither
        /// with the source.
        /// </summary>
        public void CopyTo(PropertyValueBinding target)
        {
            this.PropertyDefinition.CopyTo(target.PropertyDefinition);

            if (this.PropertyValueField != null)
            {
                target.PropertyValueField = new FieldValueSetting();
                this.PropertyValueField.CopyTo(target.PropertyValueField);
            }
            else
                target.PropertyValueField = null;

            target.UseValueAsCode = this.UseValueAsCode;
            target.UseOnlyKnownValues = this.UseOnlyKnownValues;

            if (this.CodeTable == null)
            {
                target.CodeTable = null;
            }
            else
            {
                target.CodeTable = new List<KeyValuePair<string, string>>();
                foreach (KeyValuePair<string, string> pair in this.CodeTable)
                {
                    string name = pair.Key;
                    string value = pair.Value;
                    target.CodeTable.Add(new KeyValuePair<string, string>(name, value));
                }
            }
        }

        /// <summary>
        /// Checks the definition and the value field first and returns early on a mismatch, then
        /// compares the flags and the code table.
        /// </summary>
        public bool Equals(PropertyValueBinding target)
        {
            if (!this.PropertyDefinition.Equals(target.PropertyDefinition))
                return false;
            if (!FieldValueSetting.Equals(this.PropertyValueField, target.PropertyValueField))
                return false;
            bool result = target.UseValueAsCode == this.UseValueAsCode;
            result = result && target.UseOnlyKnownValues == this.UseOnlyKnownValues;
            result = result && EqualsCodeTable(this.CodeTable, target.CodeTable);

            return result;
        }

        /// <summary>
        /// Comparison depends on order: the same pairs in a different order count as unequal, and a
        /// null list never equals an empty one.
        /// </summary>
        private bool EqualsCodeTable(List<KeyValuePair<string, string>> table1, List<KeyValuePair<string, string>> table2)
        {
            if ((table1 == null && table2 != null) || (table2 == null && table1 != null))
            {
                return false;
            }
            else
            {
                if (table1 == null && table2 == null)
                    return true;
                if (table1.Count != table2.Count)
                    return false;
                for (int i = 0; i < table1.Count; i++)
                {
                    KeyValuePair<string, string> pair1 = table1[i];
                    KeyValuePair<string, string> pair2 = table2[i];
                    if (pair1.Key != pair2.Key)
                        return false;
                    if (pair1.Value != pair2.Value)
                        return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Holds the table names passed to FieldValueSetting.getSqlValueField for the main or banded
    /// product. They are spliced into SQL text as they are, without quoting.
    /// </summary>
    class ProductTables
    {
        string _product;
        string _productBase;
        string _langAttrs;
        string _defLangAttrs;
        string _isobject;

        public ProductTables(
            string ProductTable,
            string ProductBaseTable,
            string LangAttrsTable,
            string DefLangAttrsTable,
            string ISObjectTable)
        {
            _product = ProductTable;
            _productBase = ProductBaseTable;
            _langAttrs = LangAttrsTable;
            _defLangAttrs = DefLangAttrsTable;
            _isobject = ISObjectTable;
        }

        public string Product
        {
            get
            {
                return _product;
            }
        }

        public string ProductBase
        {
            get
            {
                return _productBase;
            }
        }

        public string LangAttrs
        {
            get
            {
                return _langAttrs;
            }
        }

        public string DefLangAttrs
        {
            get
            {
                return _defLangAttrs;
            }
        }

        public string ISObject
        {
            get
            {
                return _isobject;
            }
        }

    }
    /// <summary>
    /// Holds the table names that getSqlPropertyNameField places in front of column names: ISObject
    /// for TextID and UniqueID, and LangAttrs with DefLangAttrs for Name and Description.
    /// </summary>
    class PropertyTables
    {
        string _isobject;
        string _property;
        string _langAttrs;
        string _defLangAttrs;

        public PropertyTables(string PropertyTable, string ISObjectTable, string LangAttrsTable, string DefLangAttrsTable)
        {
            _property = PropertyTable;
            _isobject = ISObjectTable;
            _langAttrs = LangAttrsTable;
            _defLangAttrs = DefLangAttrsTable;
        }

        public string Property
        {
            get
            {
                return _property;
            }
        }

        public string ISObject
        {
            get
            {
                return _isobject;
            }
        }

        public string LangAttrs
        {
            get
            {
                return _langAttrs;
            }
        }

        public string DefLangAttrs
        {
            get
            {
                return _defLangAttrs;
            }
        }
    }
}
