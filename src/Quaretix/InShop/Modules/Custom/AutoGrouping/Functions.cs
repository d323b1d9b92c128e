/*
 * Static helpers for the grouping code. They turn loosely typed values and XML node text into
 * bool, int and enum values, each with a fallback default, and compare two string arrays.
 */
using System;
using System.Xml;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{

    static class Functions
    {
        #region conversion funtions
        /// <summary>
        /// převod (nullable) objektu na bool hodnotu
        /// </summary>
        /// <param name="value">převáděný objekt</param>
        /// <param name="defValue">výchozí hodnota</param>
        /// <returns></returns>
        public static bool asBool(object value, bool defValue)
        {
            // Checks run in order: null gives the default, a bool is returned as is, then "1" and
            // "0" are tried. After that Boolean.TryParse is used, which ignores case, so "TRUE"
            // gives true and "yes" gives defValue.
            if (value == null) return defValue;
            else if (value is bool) return (bool)value;
            else
            {
                string asString = value.ToString();
                if (asString == "1") return true;
                else if (asString == "0") return false;
                else
                {
                    bool temp;
                    if (Boolean.TryParse(asString, out temp))
                        return temp;
                    else return defValue;
                }
            }
        }

        public static int asInteger(object value, int defValue)
        {
            // A non-int value is parsed from its ToString text, so a long 5 gives 5, while "12.0"
            // or "abc" gives defValue.
            if (value == null) return defValue;
            else if (value is int) return (int)value;
            else
            {
                int temp;
                if (int.TryParse(value.ToString(), out temp))
                    return temp;
                else return defValue;
            }
        }

        #endregion conversion funtions

        #region xml funtions
        public static bool asBoolXmlNode(XmlNode baseNode, string nodeName)
        {
            // A missing node or unreadable text reads as false.
            return asBoolXmlNode(baseNode, nodeName, false);
        }
        public static bool asBoolXmlNode(XmlNode baseNode, string nodeName, bool defValue)
        {
            return asBool(getNodeValue(baseNode, nodeName), defValue);
        }

        public static string getNodeValue(XmlNode baseNode, string nodeName)
        {
            return getNodeValue(baseNode, nodeName, null);
        }
        public static string getNodeValue(XmlNode baseNode, string nodeName, string defValue)
        {
            // Tries the XPath name exactly as given, then lowercased, then uppercased. For
            // example, "Enabled" tries Enabled, enabled and ENABLED. Retries that would repeat the
            // same name are skipped.
            XmlNode targetNode = baseNode.SelectSingleNode(nodeName);
            if (targetNode == null && nodeName.ToLower() != nodeName)
                targetNode = baseNode.SelectSingleNode(nodeName.ToLower());

            if (targetNode == null && nodeName.ToUpper() != nodeName)
                targetNode = baseNode.SelectSingleNode(nodeName.ToUpper());

            if (targetNode != null)
            {
                // InnerText joins the text of all descendants, not only the node's own text.
                return targetNode.InnerText;
            }
            else return defValue;
        }

        #endregion funtions

        internal static TEnum asEnum<TEnum>(string value, TEnum defValue) where TEnum : struct
        {
            // Parsing ignores case. A numeric string such as "7" also parses, even when no member
            // has that value.
            if (string.IsNullOrEmpty(value)) return defValue;
            else
            {
                TEnum result;
                if (Enum.TryParse(value, true, out result))
                    return result;
                else return defValue;
            }
        }

        internal static bool IsEqual(string[] list1, string[] list2)
        {
            // Two nulls count as equal and exactly one null does not. Otherwise the arrays must
            // match element by element in the same order.
            if (list1 == null && list2 == null) return true;
            else if (list1 == null && list2 != null) return false;
            else if (list1 != null && list2 == null) return false;
            else if (list1.Length != list2.Length) return false;
            else
            {
                for (int i = 0; i < list1.Length; i++)
                {
                    if (list1[i] != list2[i])
                        return false;
                }
            }
            return true;
        }
    }
}
