/*
 * Converts raw JSON value text into typed .NET values and keeps the converted properties of one
 * object keyed by name. CastValue decides the type of each value, and JSONParser handles nested
 * objects and arrays. UnescapeCharacters and EscapeString handle backslash escapes in the two
 * directions. ToString and ToXmlDocument walk the stored values recursively and write them back
 * out as JSON text or as an XML tree under a DATA root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace Quaretix.InShop.Utils.JSON
{
    /// <summary>
    /// Holds the properties of one JSON object by name and writes them back out as JSON text or
    /// XML; property names are unique.
    /// </summary>
    public class JSONObject
    {

        /// <summary>
        /// Maps property name to its converted value: JSONObject, object[], bool, int, double,
        /// DateTime, string, or null for JSON null.
        /// </summary>
        private Dictionary<string, object> _items;

        public JSONObject()
        {
            _items = new Dictionary<string, object>();
        }
        /// <summary>
        /// Items are copied in list order, and Dictionary.Add throws ArgumentException on the first
        /// repeated key, so the object is never built with duplicate names.
        /// </summary>
        public JSONObject(List<KeyValuePair<string,object>> List)
        {
             _items = new Dictionary<string, object>();
             foreach (KeyValuePair<string, object> item in List)
                 _items.Add(item.Key, item.Value);
        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate name.
        /// </summary>
        internal void AddItem(string name, string value)
        {
            // The value is converted before it is stored, so text that CastValue rejects throws
            // and adds nothing.
            object itemValue = CastValue(value);
            _items.Add(name, itemValue);
        }

        /// <summary>
        /// Converts one raw JSON value text into a JSONObject, object array, bool, null, string,
        /// int, double or DateTime; anything else throws JSONParseException.
        /// </summary>
        public static object CastValue(string strValue)
        {
            object itemValue=null;
            // Object text is passed on with its braces, because JSONParser.Parse checks for them
            // and cuts them off itself.
            if (strValue != null && strValue.StartsWith("{") && strValue.EndsWith("}"))
            {
                string strObj = strValue;
                JSONObject jSubObj = JSONParser.Parse(strObj);
                itemValue = jSubObj;
            }
            else if (strValue.StartsWith("[") && strValue.EndsWith("]"))
            {
                // The brackets are cut here because JSONParser.ParseArray(string) expects only the
                // item list, e.g. "[1,2]" arrives there as "1,2".
                strValue = strValue.Substring(1, strValue.Length - 2);
                object[] items = JSONParser.ParseArray(strValue);
                itemValue = items;
            }
            else
            {
                // Keywords must match exactly, so "True" or "NULL" is not a keyword and falls
                // through to the number and date attempts.
                switch (strValue)
                {
                    case "true": itemValue = true; break;
                    case "false": itemValue = false; break;
                    case "null": itemValue = null; break;
                    default:
                        if (strValue != null)
                        {
                            if (strValue.StartsWith("\"") && strValue.EndsWith("\""))
                            {
                                // The surrounding quotes are removed before unescaping, e.g.
                                // "\"a\\tb\"" becomes a, a tab character and b.
                                strValue = strValue.Substring(1, strValue.Length - 2);
                                string unesc = UnescapeCharacters(strValue);
                                itemValue = unesc;
                            }
                            else
                            {
                                int intValue;
                                double doubleValue;
                                DateTime dtValue;
                                // Order matters: "12" becomes int, "1.5" or values beyond int
                                // range become double, and only non-numeric text is tried as a
                                // date.
                                if (int.TryParse(strValue, out intValue)) itemValue = intValue;
                                else if (double.TryParse(strValue, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue)) itemValue = doubleValue;
                                else if (DateTime.TryParse(strValue, out dtValue)) itemValue = dtValue;
                                else
                                {
                                    throw new JSONParseException("Unknown data format of value: " + strValue);
                                }
                            }
                        }
                        break;
                }
            }
            return itemValue;
        }
        /// <summary>
        /// Internal
        /// </summary>
        internal static string UnescapeCharacters(string strValue)
        {
            // Text without a backslash has nothing to unescape and is returned as it is.
            if (string.IsNullOrEmpty(strValue)) return strValue;
            else if (strValue.IndexOf('\\') == -1) return strValue;
            else
            {
                StringBuilder sbResult = new StringBuilder();
                bool inEntity = false;
                string entity = string.Empty;
                bool isUnicodeEntity = false;
                int unicodeEntityPosition = 0;

                for (int i = 0; i < strValue.Length; i++)
                {
                    char c = strValue[i];
                    if (!inEntity)//start reading entity
                    {

                            if (c == '\\')
                            {
                                inEntity = true;
                                entity = string.Empty;
                                isUnicodeEntity = false;
                                if (i < strValue.Length - 5)
                                {
                                    char c2 = strValue[i + 1];
                                    if (c2 == 'u')
                                    {
                                        isUnicodeEntity = true;
                                        unicodeEntityPosition = 0;
                                        entity = c.ToString();
                                    }
                                }
                            }
                            else
                            {
                                sbResult.Append(c);
                            }
                    }
                    else
                    {
                        if (isUnicodeEntity)
                        {
                            entity += c;
                            unicodeEntityPosition++;
                            if (unicodeEntityPosition == 5)
                            {
                                isUnicodeEntity = false; inEntity = false;
                                string code = translateUnicodeEntity(entity);
                                sbResult.Append(code);
                            }
                        }
                        else if (c == ';')
                        {
                            string translated = translateEntity(entity);
                            sbResult.Append(translated);
                            inEntity = false;
                        }
                        else
                            switch (c)
                            {
                                case '"'://quotation
                                case '\\'://reverse solidus
                                case '/'://solidus
                                case 'b'://backspace
                                case 'f'://form feed
                                case 'n'://line feed
                                case 'r'://carriage return
                                case 't'://horizontal tab
                                    // The single-character escape is translated, and the scan
                                    // returns to copying plain characters.
                                    string translated = translateEntity(c);
                                    sbResult.Append(translated);
                                    inEntity = false;
                                    break;
                            }
                    }
                }
                return sbResult.ToString();
            }
        }

        internal static string EscapeString(string strValue)
        {
            // The result is built up by string concatenation, one character at a time.
            string ret = string.Empty;
            for (int i = 0; i < strValue.Length; i++)
            {
                char c = strValue[i];
                // Only the quote, the backslash, form feed, line feed, carriage return and tab are
                // escaped; any other character is copied unchanged.
                if (c == '"') ret += "\\\"";
                else if (c == '\\') ret += "\\\\";
                else if (c == '\x0C') ret += "\\f";
                else if (c == '\n') ret += "\\n";
                else if (c == '\r') ret += "\\r";
                else if (c == '\t') ret += "\\t";
                else ret += c;
            }
            return ret;
        }

        /// <summary>
        /// Maps the letter after a backslash to the character it stands for; any letter not listed
        /// comes back with its backslash.
        /// </summary>
        private static string translateEntity(char c)
        {
            switch (c)
            {
                case '"': //quotation
                case '/'://solidus
                    return string.Empty + c;
                case '\\'://reverse solidus
                    return string.Empty + c;
                case 'r':////carriage return
                    return "\r";
                case 'n'://line feed
                    return "\n";
                case 't'://horizontal tab
                    return "\t";
                case 's':
                default:
                    return "\\" + c;
            }
        }

        /// <summary>
        /// Only "u" followed by exactly four characters is decoded; any other entity text is
        /// returned unchanged.
        /// </summary>
        private static string translateEntity(string entity)
        {
            if (entity.StartsWith("u"))
            {
                if (entity.Length == 5)
                {
                    string ent = entity.Substring(1, 4);
                    // The first two hex digits are the high byte and the last two the low byte,
                    // e.g. "00e9" gives 0x00 and 0xE9.
                    string hx1 = ent.Substring(0,2);
                    string hx2 = ent.Substring(2);
                    byte b1 = HexToByte(hx1);
                    byte b2 = HexToByte(hx2);
                    // Encoding.Unicode is little-endian, so the low byte comes first: "0041" gives
                    // bytes 0x41, 0x00.
                    byte[] ba = {b2,b1};
                    return Encoding.Unicode.GetString(ba);
                }
            }
            return entity;
        }

        /// <summary>
        /// Drops the leading backslash so that translateEntity receives the "uXXXX" form it
        /// expects.
        /// </summary>
        private static string translateUnicodeEntity(string entity)
        {
            string s2 = entity;
            string s3 = entity.Substring(1);
            string entity2 = translateEntity(s3);
            return entity2;
        }

        /// <summary>
        /// Converts one or two hex digits to a byte; characters that are not hex digits are
        /// skipped.
        /// </summary>
        private static byte HexToByte(string code)
        {
            // Longer input is rejected because the two-step multiplier only handles two digits.
            if (code.Length > 2) throw new ArgumentException("Hex code must be max 2 chars");

            byte ret = 0;
            byte mult = 0;
            for (int i = 0; i < code.Length; i++)
            {
                char c = code[i];
                if (char.IsDigit(c))
                {
                    byte b = (byte)int.Parse(c.ToString());
                    // mult is 0 for the first digit and 16 for the second, so "4f" gives 4*16 + 15
                    // = 79.
                    ret = (byte)(ret * mult + b);
                    mult += 16;
                }
                else
                {
                    // Letters are matched in lower case, and their position in hexAlfaDigits plus
                    // 10 gives their value, a=10 up to f=15.
                    int index = Array.IndexOf(hexAlfaDigits, char.ToLowerInvariant(c));
                    if (index >= 0)
                    {
                        byte b = Convert.ToByte(index + 10);
                        ret = (byte)(ret * mult + b);
                        mult += 16;
                    }
                }
            }
            return ret;
        }

        private static char[] hexAlfaDigits = new char[] { 'a', 'b', 'c', 'd', 'e', 'f' };

        /// <summary>
        /// Uses the dictionary key lookup, so names are compared with case.
        /// </summary>
        public bool Contains(string propName)
        {
            return _items.ContainsKey(propName);
        }

        public object this[string propName]
        {
            // A missing name throws KeyNotFoundException; GetValue returns null in that case
            // instead.
            get { return _items[propName]; }
        }

        public IEnumerable<string> AllProperties
        {
            // Exposes the live key collection, so adding items while it is being enumerated breaks
            // that enumeration.
            get { return _items.Keys.AsEnumerable(); }
        }

        /// <summary>
        /// The document has a UTF-8 declaration and a single DATA root element, and each property
        /// becomes a child element of that root.
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodeDef = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(nodeDef);
            XmlNode nodeParent = doc.CreateElement("DATA");
            doc.AppendChild(nodeParent);
            AddItemToXml(doc, nodeParent);
            return doc;
        }

        /// <summary>
        /// Writes the properties as JSON text, separated by a comma and a line break.
        /// </summary>
        public override string ToString()
        {
            // An object with no properties gives "{  }", with the two spaces left around the empty
            // list.
            string ret = string.Empty;
            string itemStr;
            foreach (string key in _items.Keys)
            {
                itemStr = itemToString(key, _items[key]);
                // The separator goes only between items, so the first item has no comma before it.
                if (!string.IsNullOrEmpty(ret)) ret += ", \r\n";
                ret += itemStr;
            }

            return "{ "+ret+" }";
        }

        private static string itemToString(string key, object itemValue)
        {
            string itemStr = valueToString(itemValue);
            // The key is put between quotes as stored.
            return "\"" + key + "\": " + itemStr;
        }

        private static string valueToString(object itemValue)
        {
            string value = string.Empty;
            if (itemValue == null) value = "null";
            else
            {
                // Arrays and nested objects recurse through arrayToString and ToString, so the
                // output keeps the nesting of the stored values.
                if (itemValue is object[])
                {
                    value = arrayToString(itemValue as object[]);
                }
                else if (itemValue is JSONObject)
                {
                    JSONObject obj = itemValue as JSONObject;
                    value = obj.ToString();
                }
                else if (itemValue is string)
                {
                    string sval = itemValue.ToString();
                    value = "\"" + EscapeString(sval) + "\"";
                }
                else if (itemValue is int)
                {
                    value = ((int)itemValue).ToString();
                }
                else if (itemValue is double)
                {
                    double d = (double)itemValue;
                    // "r" keeps round-trip precision, and replacing ',' with '.' covers cultures
                    // that use a decimal comma.
                    value = d.ToString("r").Replace(",",".");
                }
                else if (itemValue is bool)
                {
                    bool b = (bool)itemValue;
                    if (b) value = "true";
                    else value = "false";
                }
                else if (itemValue is DateTime)
                {
                    DateTime dt = (DateTime)itemValue;
                    // Format "o" writes the full date and time in round-trip form.
                    value = "\"" + dt.ToString("o", CultureInfo.InvariantCulture) + "\"";
                }
                else value = itemValue.ToString();
            }
            return value;
        }

        private static string arrayToString(object[] items)
        {
            string ret = string.Empty;
            foreach (object itm in items)
            {
                string itemStr = valueToString(itm);
                // Array items are joined with ", " and no line breaks, unlike object properties.
                if (!string.IsNullOrEmpty(ret)) ret += ", ";
                ret += itemStr;
            }
            ret = "[" + ret + "]";

            return ret;
        }

        private void AddItemToXml(XmlDocument doc, XmlNode parentNode)
        {
            // Each stored property becomes one child element of parentNode.
            foreach (string key in _items.Keys)
            {
                AddItemToXml(doc, parentNode, key, _items[key]);
            }
        }

        /// <summary>
        /// Each property becomes an element named after it, so names must be valid XML names; array
        /// items become child elements named "&lt;name&gt;_value".
        /// </summary>
        private void AddItemToXml(XmlDocument doc, XmlNode parentNode, string itemName, object itemValue)
        {
            // Properties with an empty name are left out of the XML.
            if (!string.IsNullOrEmpty(itemName))
            {
                XmlNode itemNode = doc.CreateElement(itemName);
                // A null value leaves the element empty, so in the XML it looks the same as an
                // empty string.
                if (itemValue != null)
                {
                    Type tp = itemValue.GetType();
                    // The check uses the exact runtime type, so only plain object[] values are
                    // expanded into item elements.
                    if (tp == typeof(object[]))
                    {
                        object[] values = (object[])itemValue;
                        foreach (object val in values)
                        {
                            // Example: "tags": ["a","b"] gives
                            // <tags><tags_value>a</tags_value><tags_value>b</tags_value></tags>,
                            // and a nested array adds another _value suffix.
                            AddItemToXml(doc, itemNode, itemName + "_value", val);
                        }
                    }
                    else if (tp == typeof(JSONObject))
                    {
                        ((JSONObject)itemValue).AddItemToXml(doc, itemNode);
                    }
                    else
                    {
                        // Scalars use their own ToString, so bools are written as True or False
                        // and numbers and dates follow the current culture, unlike in the JSON
                        // output.
                        itemNode.InnerText = itemValue.ToString();
                    }
                }
                parentNode.AppendChild(itemNode);
            }
        }

        /// <summary>
        /// Returns Value of item in JSONObject. If item doesn't exist return null.
        /// </summary>
        public object GetValue(string name)
        {
            // A missing property and one stored as JSON null both return null, so Contains is
            // needed to tell them apart.
            if (Contains(name)) return this[name];
            return null;
        }

        /// <summary>
        /// True only when at least one property is stored.
        /// </summary>
        public bool HasValues { get { return (_items != null && _items.Count > 0); } }

        public static string ArrayToString(object[] items)
        {
            return arrayToString(items);
        }

        /// <summary>
        /// Null entries are written as null, and each object is written with its own ToString.
        /// </summary>
        public static string ArrayToString(IEnumerable<JSONObject> items)
        {
            string ret = string.Empty;
            foreach (JSONObject itm in items)
            {
                string itemStr = "null";
                if (itm != null) itemStr = itm.ToString();
                if (!string.IsNullOrEmpty(ret)) ret += ", ";
                ret += itemStr;
            }
            ret = "[" + ret + "]";
            return ret;
        }
    }
}
