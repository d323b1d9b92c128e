using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaretix.InShop.MoneySxConnectors
{
    /// <summary>
    ///  Defines the mapping between property prefixes and their mapping types. For this to work the correct string format is required.
    ///  These strings are case sensitive! So make sure you're using the correct ones!
    /// </summary>
    public static class MoneySxPropertyPrefixMapping
    {
        public enum ePropertyMapping
        {
            UserData = 0,   // "__UD__"
            ProductKey = 1  // "__PK__"
        }

        /// <summary>
        /// Keys are case sensitive, so "__ud__" is not found. Any prefix added here needs its
        /// reverse entry in dEnumToStr and an enum member.
        /// </summary>
        private static readonly Dictionary<String, ePropertyMapping> dStrToEnum = new Dictionary<string, ePropertyMapping>()
                                                                           {
                                                                                { "__UD__", ePropertyMapping.UserData },
                                                                                { "__PK__", ePropertyMapping.ProductKey },
                                                                           };

        /// <summary>
        /// Every ePropertyMapping value needs an entry here, otherwise EnumToPrefix and the loop in
        /// GetTypeFromPrefixedString throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ePropertyMapping, String> dEnumToStr = new Dictionary<ePropertyMapping, String>()
                                                                           {
                                                                               { ePropertyMapping.UserData, "__UD__" },
                                                                               { ePropertyMapping.ProductKey, "__PK__" },
                                                                           };

        /// <summary>
        /// Converts from EnumToPrefix
        /// </summary>
        /// <param name="e">Mapping type</param>
        /// <returns>The mapped prefix</returns>
        static public String EnumToPrefix(ePropertyMapping e)
        {
            return dEnumToStr[e];
        }
        /// <summary>
        /// Converts from Prefix to Mapping type
        /// </summary>
        /// <param name="prefix">Prefix to find</param>
        /// <returns>The mapped type</returns>
        static public ePropertyMapping EnumToPrefix(String prefix)
        {
            // An unknown or differently cased prefix throws KeyNotFoundException, and a null
            // prefix throws ArgumentNullException.
            return dStrToEnum[prefix];
        }

        /// <summary>
        /// Retrieves the type mapping associated with the prefixed-string. I.e.: "__UD__sometext", would return ePropertyMapping.UserData and NonPrefixedStr = "sometext"
        /// </summary>
        /// <param name="PrefixedStr">The prefixed string, i.e: "__UD__sometext"</param>
        /// <param name="NonPrefixedStr">Non-prefixed string, i.e: "sometext"</param>
        /// <returns>Parse mapping</returns>
        static public ePropertyMapping? GetTypeFromPrefixedString(String PrefixedStr, out String NonPrefixedStr)
        {
            // On a null result the out value stays empty.
            NonPrefixedStr = String.Empty;
            // Both prefixes have the same length and neither begins the other, so at most one can
            // match and the loop order does not matter.
            foreach (ePropertyMapping  e in Enum.GetValues(typeof(ePropertyMapping)))
            {
                var prefix = EnumToPrefix(e);
                // Null or empty input never matches, and a prefix found later in the text does not
                // count.
                if (!String.IsNullOrEmpty(PrefixedStr) && PrefixedStr.IndexOf( prefix ) == 0)
                {
                    // For example, "__PK__123" gives "123", and exactly "__UD__" gives an empty
                    // string.
                    NonPrefixedStr = PrefixedStr.Substring(prefix.Length);
                    return e;
                }
            }
            return null;
        }
    }
}
