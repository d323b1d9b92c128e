using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web.UI;
using System.Xml;

namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// Shared helpers: XML node access, value conversions, exception texts and control rendering.
    /// </summary>
    public static class StaticFunctions
    {
        #region XML

        public static XmlNode GetNode(XmlNode node, string name)
        {
            if (node == null) return null;
            return node.SelectSingleNode(name);
        }

        /// <summary>
        /// Returns the child element, creating it when it does not exist yet.
        /// </summary>
        public static XmlElement GetNodeEx(XmlNode node, string name)
        {
            XmlElement result = node.SelectSingleNode(name) as XmlElement;
            if (result == null)
            {
                XmlDocument doc = node as XmlDocument ?? node.OwnerDocument;
                result = doc.CreateElement(name);
                node.AppendChild(result);
            }
            return result;
        }

        public static string GetNodeValue(XmlNode node, string name)
        {
            XmlNode child = GetNode(node, name);
            return child != null ? child.InnerText : string.Empty;
        }

        /// <summary>
        /// A missing or invalid value gives the type's default (null for reference and nullable
        /// types).
        /// </summary>
        public static object GetNodeValue(XmlNode node, string name, Type type)
        {
            return GetNodeValue(node, name, type, type.IsValueType ? Activator.CreateInstance(type) : null);
        }

        public static object GetNodeValue(XmlNode node, string name, Type type, object defaultValue)
        {
            XmlNode child = GetNode(node, name);
            if (child == null) return defaultValue;
            try
            {
                return ConvertToSystemType(child.InnerText, type);
            }
            catch (Exception e)
            {
                if (!(e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)) throw;
                return defaultValue;
            }
        }

        public static string GetAttributeValue(XmlNode node, string name)
        {
            return GetAttributeValue(node, name, string.Empty);
        }

        public static string GetAttributeValue(XmlNode node, string name, string defaultValue)
        {
            if (node == null || node.Attributes == null) return defaultValue;
            XmlAttribute attr = node.Attributes[name];
            return attr != null ? attr.Value : defaultValue;
        }

        public static object GetAttributeValue(XmlNode node, string name, Type type, object defaultValue)
        {
            if (node == null || node.Attributes == null) return defaultValue;
            XmlAttribute attr = node.Attributes[name];
            if (attr == null) return defaultValue;
            try
            {
                return ConvertToSystemType(attr.Value, type);
            }
            catch (Exception e)
            {
                if (!(e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)) throw;
                return defaultValue;
            }
        }

        public static void SetAttributeValue(XmlNode node, string name, string value)
        {
            XmlAttribute attr = node.Attributes[name];
            if (attr == null)
            {
                attr = node.OwnerDocument.CreateAttribute(name);
                node.Attributes.Append(attr);
            }
            attr.Value = value;
        }

        #endregion

        #region Conversions

        public static bool BoolFromString(this string value)
        {
            return BoolFromString(value, false);
        }

        /// <summary>
        /// "1", "true", "yes", "ano" and "on" are true, "0", "false", "no", "ne" and "off" false;
        /// anything else gives defaultValue.
        /// </summary>
        public static bool BoolFromString(string value, bool defaultValue)
        {
            if (value == null) return defaultValue;
            switch (value.Trim().ToLowerInvariant())
            {
                case "1": case "true": case "yes": case "ano": case "on": case "-1":
                    return true;
                case "0": case "false": case "no": case "ne": case "off":
                    return false;
                default:
                    return defaultValue;
            }
        }

        public static bool ConvertToBool(object value, bool defaultValue)
        {
            if (value == null || value == DBNull.Value) return defaultValue;
            if (value is bool) return (bool)value;
            if (value is string) return BoolFromString((string)value, defaultValue);
            try
            {
                return Convert.ToBoolean(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        public static int ConvertToInt(object value, int defaultValue)
        {
            if (value == null || value == DBNull.Value) return defaultValue;
            if (value is int) return (int)value;
            int result;
            if (int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultValue;
        }

        /// <summary>
        /// Accepts both decimal separators; an empty or invalid value gives 0.
        /// </summary>
        public static double ConvertToDouble(object value)
        {
            if (value == null || value == DBNull.Value) return 0;
            if (value is double) return (double)value;
            if (!(value is string)) return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            double result;
            string s = ((string)value).Trim().Replace(',', '.').Replace(" ", "").Replace("\u00a0", "");
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return 0;
        }

        public static DateTime ConvertToDateTime(object value, DateTime defaultValue)
        {
            if (value == null || value == DBNull.Value) return defaultValue;
            if (value is DateTime) return (DateTime)value;
            DateTime result;
            if (DateTime.TryParse(Convert.ToString(value), out result))
                return result;
            return defaultValue;
        }

        /// <summary>
        /// Converts the value (usually text) to the type: nullable types, enums by name, invariant
        /// numbers; null or an empty text gives null for reference and nullable types.
        /// </summary>
        public static object ConvertToSystemType(object value, Type type)
        {
            if (value == DBNull.Value) value = null;
            if (value != null && type.IsInstanceOfType(value)) return value;
            Type underlying = Nullable.GetUnderlyingType(type);
            string text = value as string;
            if (value != null && text == null)
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (underlying != null)
            {
                if (string.IsNullOrEmpty(text)) return null;
                type = underlying;
            }
            if (type == typeof(string) || type == typeof(object)) return text;
            if (text == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(bool))
            {
                string v = text.Trim().ToLowerInvariant();
                if (v == "1" || v == "true" || v == "yes" || v == "ano" || v == "on") return true;
                if (v == "0" || v == "false" || v == "no" || v == "ne" || v == "off") return false;
                throw new FormatException("Value '" + text + "' is not a boolean.");
            }
            if (type == typeof(Guid)) return new Guid(text);
            if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
                return Convert.ChangeType(text.Trim().Replace(',', '.'), type, CultureInfo.InvariantCulture);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public static object ConvertValueFromString(string value, Type type)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            return converter.ConvertFromInvariantString(value);
        }

        /// <summary>
        /// Reads a value written in XML form (xs:boolean in any case, as the config savers write "True", xs:dateTime, invariant numbers).
        /// </summary>
        public static object ConvertFromXmlValueType(string value, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (string.IsNullOrEmpty(value)) return null;
                type = underlying;
            }
            if (type == typeof(string)) return value;
            if (type == typeof(bool)) return XmlConvert.ToBoolean(value.ToLowerInvariant());
            if (type == typeof(DateTime)) return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
            if (type == typeof(Guid)) return XmlConvert.ToGuid(value);
            if (type.IsEnum) return Enum.Parse(type, value, true);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ODBC timestamp literal, kept within SqlDateTime bounds.
        /// </summary>
        public static string DateTimeToSql(DateTime value)
        {
            if (value < SqlDateTime.MinValue.Value) value = SqlDateTime.MinValue.Value;
            if (value > SqlDateTime.MaxValue.Value) value = SqlDateTime.MaxValue.Value;
            return "{ts '" + value.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'}";
        }

        /// <summary>
        /// Copies the table; nested tables and lists are copied too, other values are shared.
        /// </summary>
        public static Hashtable CloneTable(Hashtable table)
        {
            if (table == null) return null;
            Hashtable result = new Hashtable(table.Count);
            foreach (DictionaryEntry de in table)
            {
                object value = de.Value;
                if (value is Hashtable) value = CloneTable((Hashtable)value);
                else if (value is ArrayList) value = ((ArrayList)value).Clone();
                result[de.Key] = value;
            }
            return result;
        }

        public static bool IsAncestorType(this Type type, Type ancestor)
        {
            if (type == null || ancestor == null) return false;
            return ancestor.IsAssignableFrom(type);
        }

        #endregion

        #region Strings

        /// <summary>
        /// Splits "name=value" at the first '='; without one the result has the name only.
        /// </summary>
        public static string[] SplitNameValue(string text)
        {
            return SplitNameValue(text, '=');
        }

        public static string[] SplitNameValue(string text, char separator)
        {
            return text.Split(new char[] { separator }, 2);
        }

        public static Dictionary<string, string> SplitLineToDictionary(string line, char separator)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string part in line.Split(separator))
            {
                if (part.Trim().Length == 0) continue;
                string[] nv = SplitNameValue(part);
                result[nv[0].Trim()] = nv.Length > 1 ? nv[1].Trim() : string.Empty;
            }
            return result;
        }

        public static string ArrayToString(IEnumerable array, string separator)
        {
            if (array == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (object item in array)
            {
                if (sb.Length > 0) sb.Append(separator);
                sb.Append(Convert.ToString(item));
            }
            return sb.ToString();
        }

        public static string RemoveDiacritics(string text)
        {
            return StringUtils.RemoveDiacriticsStr(text);
        }

        /// <summary>
        /// Detects the encoding by its byte order mark; a file without one is read as Windows-1250.
        /// </summary>
        public static Encoding GetFileEncoding(string fileName)
        {
            byte[] bom = new byte[4];
            int read;
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                read = fs.Read(bom, 0, 4);
            if (read >= 3 && bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF) return Encoding.UTF8;
            if (read >= 4 && bom[0] == 0xFF && bom[1] == 0xFE && bom[2] == 0 && bom[3] == 0) return Encoding.UTF32;
            if (read >= 2 && bom[0] == 0xFF && bom[1] == 0xFE) return Encoding.Unicode;
            if (read >= 2 && bom[0] == 0xFE && bom[1] == 0xFF) return Encoding.BigEndianUnicode;
            return Encoding.GetEncoding(1250);
        }

        public static string GetHtml(string fileName)
        {
            return File.ReadAllText(fileName, GetFileEncoding(fileName));
        }

        #endregion

        #region Exceptions and diagnostics

        /// <summary>
        /// Looks for text in the exception and its inner exceptions: in the type name, message,
        /// source, stack trace, help link or data values as the flags say, optionally only in
        /// exceptions of the given type.
        /// </summary>
        public static bool ExceptionDeepSearch(Exception e, string text, bool inTypeName, bool inMessage,
            bool inSource, bool inStackTrace, bool inHelpLink, bool inData, Type exceptionType)
        {
            for (Exception ex = e; ex != null; ex = ex.InnerException)
            {
                if (exceptionType != null && !exceptionType.IsInstanceOfType(ex)) continue;
                if (inTypeName && Contains(ex.GetType().Name, text)) return true;
                if (inMessage && Contains(ex.Message, text)) return true;
                if (inSource && Contains(ex.Source, text)) return true;
                if (inStackTrace && Contains(ex.StackTrace, text)) return true;
                if (inHelpLink && Contains(ex.HelpLink, text)) return true;
                if (inData)
                    foreach (DictionaryEntry de in ex.Data)
                        if (Contains(Convert.ToString(de.Value), text)) return true;
            }
            return false;
        }

        private static bool Contains(string where, string text)
        {
            return where != null && where.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static string ExceptionsToString(Exception e, bool innerExceptions, bool messages, bool stackTraces)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception ex = e; ex != null; ex = innerExceptions ? ex.InnerException : null)
            {
                if (sb.Length > 0) sb.Append("\r\n");
                sb.Append(ex.GetType().FullName);
                if (messages) sb.Append(": ").Append(ex.Message);
                if (stackTraces && ex.StackTrace != null) sb.Append("\r\n").Append(ex.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Method names of the current call stack, skipping the given number of frames above the
        /// caller.
        /// </summary>
        public static string StackSnapshot(int skipFrames)
        {
            StackTrace st = new StackTrace(skipFrames + 1, false);
            StringBuilder sb = new StringBuilder();
            foreach (StackFrame frame in st.GetFrames() ?? new StackFrame[0])
            {
                MethodBase mb = frame.GetMethod();
                if (mb == null) continue;
                if (sb.Length > 0) sb.Append(" <- ");
                sb.Append(mb.DeclaringType != null ? mb.DeclaringType.Name + "." : "").Append(mb.Name);
            }
            return sb.ToString();
        }

        #endregion

        #region Web

        public static string RenderControl(Control control)
        {
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            using (HtmlTextWriter writer = new HtmlTextWriter(sw))
                control.RenderControl(writer);
            return sb.ToString();
        }

        /// <summary>
        /// Renders the children of the control (without its own tag); "~/" in the result becomes
        /// the application root given.
        /// </summary>
        public static string RenderControlContent(Control control, string applicationRoot)
        {
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            using (HtmlTextWriter writer = new HtmlTextWriter(sw))
                foreach (Control child in control.Controls)
                    child.RenderControl(writer);
            if (applicationRoot != null)
                sb.Replace("~/", applicationRoot.EndsWith("/") ? applicationRoot : applicationRoot + "/");
            return sb.ToString();
        }

        /// <summary>
        /// Joins the parallel lists into crumb items: each an ArrayList of title, link,
        /// description and, when images are given, image url.
        /// </summary>
        public static ArrayList CreateCrumbLinks(ArrayList titles, ArrayList links, ArrayList descriptions, ArrayList images)
        {
            ArrayList result = new ArrayList();
            for (int i = 0; i < titles.Count; i++)
            {
                ArrayList item = new ArrayList();
                item.Add(titles[i]);
                item.Add(links != null && i < links.Count ? links[i] : string.Empty);
                item.Add(descriptions != null && i < descriptions.Count ? descriptions[i] : string.Empty);
                if (images != null && i < images.Count)
                    item.Add(images[i]);
                result.Add(item);
            }
            return result;
        }

        public static Control FindControlRecursive(Control root, string id)
        {
            if (root == null) return null;
            if (root.ID == id) return root;
            foreach (Control child in root.Controls)
            {
                Control found = FindControlRecursive(child, id);
                if (found != null) return found;
            }
            return null;
        }

        #endregion
    }
}
