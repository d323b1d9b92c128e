/*
 * Holds an ordered list of named values and writes them out either as XML elements or as a
 * hand-built JSON string. The runtime type of each value picks the branch: nested objects and
 * arrays of them recurse through the same methods, strings are escaped, and numbers, booleans and
 * dates get JavaScript-friendly text. ToJSON wraps writeAttributesToJSON in braces, and subclasses
 * override that method to put their own fields first. The static ArrayToXML overloads call ToXML
 * once per array item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.BusinessLayer.Compact
{
    [Serializable]
    public class BaseCompactObject
    {
        /// <summary>
        /// The order of this list is the output order in both XML and JSON. The setter replaces the
        /// list, so assigning null makes both serializers throw.
        /// </summary>
        private List<ObjectAttribute> _Attributes = new List<ObjectAttribute>();
        private CompactLayer compactLayer = null;
        
        public BaseCompactObject()
        {
        }

        private string _Type = null;
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        private int _ID = 0;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }


        public List<ObjectAttribute> Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; }
        }

        /// <summary>
        /// A new XmlDocument is created only to own the elements. The returned element belongs to
        /// it but is not added to it, so placing it in another document needs ImportNode.
        /// </summary>
        public static XmlElement ArrayToXML(string mainElementName, string itemElementName, BaseCompactObject[] compactArray)
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlElement mainElement = xmldoc.CreateElement(mainElementName);
            ArrayToXML(mainElement, itemElementName, compactArray);
            
            return mainElement;
        }

        /// <summary>
        /// Adds one child named itemElementName per entry, in array order, each created through
        /// mainElement.OwnerDocument. A null array or a null entry throws.
        /// </summary>
        public static void ArrayToXML(XmlElement mainElement, string itemElementName, BaseCompactObject[] compactArray)
        {
            foreach (BaseCompactObject baseCompactObject in compactArray)
            {
                XmlElement itemElement = mainElement.OwnerDocument.CreateElement(itemElementName);
                baseCompactObject.ToXML(itemElement);
                mainElement.AppendChild(itemElement);
            }
        }

        /// <summary>
        /// Zápis do XML
        /// </summary>
        /// <param name="mainElement"></param>
        public virtual void ToXML(XmlElement mainElement)
        {
            // Each attribute becomes a child element named by its upper-cased Name, e.g. price
            // becomes PRICE. A null value still gives an empty element.
            foreach (ObjectAttribute oAttribute in Attributes)
            {
                string oaName = oAttribute.Name;
                object oaValue = oAttribute.Value;

                XmlElement attribElement = mainElement.OwnerDocument.CreateElement(oaName.ToUpper());
                
                if (oaValue is BaseCompactObject)
                {
                    BaseCompactObject baseCompactObject = oaValue as BaseCompactObject;
                    baseCompactObject.ToXML(attribElement);
                }
                else if (oaValue is BaseCompactObject[])
                {
                    BaseCompactObject[] array = oaValue as BaseCompactObject[];
                    // Array items keep the attribute's original-case Name, so an attribute named
                    // lines gives a LINES element containing lines elements.
                    ArrayToXML(attribElement, oAttribute.Name, array);
                }
                else if (oaValue != null)
                {
                    object oav = oaValue;

                    // Only strings pass through StringUtils.RemoveInvalidXmlChars. Every non-null
                    // value is then turned into text by XmlFormatter.Format.
                    if (oav is string)
                    {
                        string valString = oav.ToString();
                        string valStringValid = StringUtils.RemoveInvalidXmlChars(valString);
                        oav = valStringValid;
                    }

                    attribElement.InnerText = XmlFormatter.Format(oav);
                }
                mainElement.AppendChild(attribElement);
            }
        }

        /// <summary>
        /// Zápis do JSON
        /// </summary>
        public virtual string ToJSON()
        {
            return ToJSON(0);
        }

        protected virtual string ToJSON(int indentLevel)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("{");

            writeAttributesToJSON(builder, indentLevel);

            builder.Append("}");
            return builder.ToString();
        }

        protected string escapeJSONString(string value)
        {
            // Backslashes must be doubled first, or the backslashes added for quotes, CR, LF and
            // tab would be doubled again. For example, say "hi" becomes say \"hi\". A null value
            // throws.
            string escapedValue = value
                .Replace(@"\", @"\\")
                .Replace(@"""", @"\""")

                .Replace("\r", @"\r")
                .Replace("\n", @"\n")
                .Replace("\t", @"\t");
            return escapedValue;
        }

        protected virtual void writeAttributesToJSON(StringBuilder builder, int indentLevel)
        {

            // With more than one attribute, each pair goes on its own line and the comma ends the
            // previous line. For attributes a=1 and b=true at level 0, ToJSON gives {, then "a":
            // 1, then "b": true, then }, each on its own line. A single attribute stays on one
            // line.
            for (int i = 0; i < Attributes.Count; i++)
            {
                ObjectAttribute oAttribute = Attributes[i];

                if (i > 0) builder.Append(", ");
                if (Attributes.Count > 1) builder.AppendLine();
                writeIndent(builder, indentLevel);
                builder.Append("\"" + escapeJSONString(oAttribute.Name) + "\": ");
                if (oAttribute.Value == null) builder.Append("null");
                else if (oAttribute.Value is string)
                {
                    builder.Append("\"" + escapeJSONString(oAttribute.Value.ToString()) + "\"");
                }
                else if (oAttribute.Value is BaseCompactObject)
                {
                    BaseCompactObject baseCompactObject = oAttribute.Value as BaseCompactObject;
                    string json2 = baseCompactObject.ToJSON(indentLevel + 1);
                    writeIndent(builder, indentLevel);
                    builder.Append(json2);
                }
                else if (oAttribute.Value is BaseCompactObject[])
                {
                    BaseCompactObject[] array = oAttribute.Value as BaseCompactObject[];
                    builder.Append("[");
                    bool first = true;
                    foreach (BaseCompactObject baseCompactObject in array)
                    {
                        // Items are separated by a comma and CRLF. The newline before ] is added
                        // only when the array has items, so at level 0 an empty array prints [].
                        if (!first) builder.Append(",\r\n");
                        string json3 = baseCompactObject.ToJSON(indentLevel + 1);
                        builder.Append(json3);
                        first = false;
                    }
                    if (array.Length > 0) builder.AppendLine();
                    writeIndent(builder, indentLevel);
                    builder.Append("]");
                }

                // zobrazení čísel s tečkou a hodnot odpovídající javascriptu (kvůli zpracování v KendoUI frameworku)
                // čísla a bool se neovokančí uvozovkami takže musíme použít jinak formátovaný string
                else if (oAttribute.Value is float || oAttribute.Value is double)
                {
                    // The "R" format prints a round-trippable value in the current culture, and
                    // replacing the comma turns a decimal comma into the dot JavaScript expects,
                    // so 2,5 becomes 2.5. A value equal to int.MinValue is written as null.
                    double doubleValue = Convert.ToDouble(oAttribute.Value);
                    string strVal = doubleValue.ToString("R").Replace(',', '.');
                    if (doubleValue == int.MinValue) strVal = "null";
                    builder.Append(strVal);
                }
                else if (oAttribute.Value is int)
                {
                    // The int is widened to double only for formatting. "R" prints no decimals for
                    // a whole number, so 42 stays 42, and int.MinValue is written as null.
                    double doubleValue = Convert.ToInt32(oAttribute.Value);
                    string strVal = doubleValue.ToString("R");
                    if (doubleValue == int.MinValue) strVal = "null";
                    builder.Append(strVal);
                }
                else if (oAttribute.Value is bool)
                {
                    bool boolValue = Convert.ToBoolean(oAttribute.Value);
                    string strVal = boolValue.ToString().ToLower();
                    builder.Append(strVal);
                }
                else if (oAttribute.Value is DateTime)
                {
                    // DateTime.MinValue is written as null. This check uses the original value,
                    // not the converted UTC one.
                    DateTime dtValue = Convert.ToDateTime(oAttribute.Value);
                    string strVal;
                    // aby aplikace lépe pracovala s časy a nemusela tolik konvertovat časy
                    // převádím jej rovnou, včetně milisekund, na formát ISO-8601
                    // bez něj javascript JSON parser neuměl pracovat s datem
                    strVal = "\"" + escapeJSONString(dtValue.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff"))+ "Z\"";
                    if (dtValue == DateTime.MinValue) strVal = "null";
                    builder.Append(strVal);
                }
                else
                {
                    // Any other type, such as long or decimal, is written unquoted with
                    // ToString(), so its text depends on that type and on the current culture.
                    string strVal = oAttribute.Value.ToString();
                    builder.Append(strVal);
                }
            }
            if (Attributes.Count > 1) builder.AppendLine();
        }


        /// <summary>
        /// Writes two spaces per level. Zero or a negative level writes nothing.
        /// </summary>
        protected static void writeIndent(StringBuilder builder, int indentLevel)
        {
            if (indentLevel > 0)
            {
                for (int i=0; i < indentLevel; i++)
                    builder.Append("  ");
            }
        }
    }
}
