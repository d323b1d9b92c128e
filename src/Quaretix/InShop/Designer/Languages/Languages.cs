/*
 * Defines the contract a designer language pack implements: identity properties, string lookup by
 * numeric ID or key with an optional table, prefix-based bulk lookup, count and number formatting,
 * and loading or exporting tables from an assembly. Two exception types accompany it, one carrying
 * a table name and one with a fixed message.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Languages
{
    public class EUnknownTextTableException : Exception
    {
        /// <summary>
        /// Public field holding the table name given to the constructor.
        /// </summary>
        public string table;
        public EUnknownTextTableException(string table)
        {
            this.table = table;
        }
    }

    public class EInvalidStringIdentifier : Exception
    {
        /// <summary>
        /// Always returns the same fixed text, since no constructor accepts a message.
        /// </summary>
        public override string Message
        {
            get
            {
                return "String with this ID doesn't exists!";
            }
        }
    }

    public interface IInShopLanguage
    {
        Bitmap LanguageFlag { get; }
        /// <summary>
        /// Settable, unlike the read-only identity properties.
        /// </summary>
        Assembly Assembly { get; set; }
        String LanguageName { get; }
        String LanguageCode { get; }
        String LanguageAuthor { get; }
        String ENLanguageName { get; }

        String GetString(int stringID);
        String GetString(string table, int stringID);
        String GetString(string table, string key);
        String GetString(string key);
        Dictionary<string, string> GetStrings(string table, string prefix);
        Dictionary<string, string> GetStrings(string prefix);
        String FormatCountString(string format, params Object[] parameters);
        String FormatNumber(double value, string unit);
        String FormatNumber(double value, string unit, int numOfDecimalPlaces);
       
        void ExportAllTables(Assembly assembly, String fileName, String lang, IInShopLanguage secondLanguage, String secondName);
        void LoadAllTables(Assembly assembly);
    }

}
