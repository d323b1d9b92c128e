/*
 * Czech language plugin: it reports its display metadata (flag, native and English names, culture
 * code, author) and serves text by index from LegacyStringTable. Calls made through the
 * IInShopLanguage interface are passed straight to BaseLanguage, so this class adds only the
 * metadata and the numeric lookup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.Designer.Languages;
using System.Drawing;

namespace Czech
{
    public class Czech:BaseLanguage, IInShopLanguage 
    {
        public System.Drawing.Bitmap LanguageFlag
        {
            // The flag is read from the embedded resource named after this type's namespace plus
            // ".flag.flag.bmp", so a new image is built on every get; the as cast gives null if
            // the image is not a Bitmap.
            get { return Image.FromStream(GetType().Assembly.GetManifestResourceStream(GetType().Namespace+".flag.flag.bmp")) as Bitmap; }
        }

        public string LanguageName
        {
            get { return "Čeština"; }
        }

        public string ENLanguageName
        {
            get { return "Czech"; }
        }

        public string LanguageCode
        {
            get { return "cs-CZ"; }
        }

        public string LanguageAuthor
        {
            get { return "QUARETIX Software"; }
        }
        /// <summary>
        /// Prefixed to every string returned by the numeric GetString.
        /// </summary>
        private string _crosses = string.Empty;

        public override string GetString(int stringID)
        {
            // Valid ids run from 0 to Length-1; with 10 strings, id 10 or -1 returns an empty
            // string instead of throwing.
            if (stringID < 0 || stringID > LegacyStringTable.strings.Length - 1) return String.Empty;
            return _crosses + LegacyStringTable.strings[stringID];
        }


        #region IInShopLanguage Members

        /// <summary>
        /// Each explicit interface member calls the base version, so interface callers get
        /// BaseLanguage behaviour rather than the numeric override above.
        /// </summary>
        string IInShopLanguage.GetString(string table, int numberID)
        {
            return base.GetString(table, numberID);
        }

        string IInShopLanguage.GetString(string table, string stringID)
        {
            return base.GetString(table, stringID);
        }

        string IInShopLanguage.GetString(string stringID)
        {
            return base.GetString(stringID);
        }

        Dictionary<string, string> IInShopLanguage.GetStrings(string table, string prefix)
        {
            return base.GetStrings(table, prefix);
        }

        Dictionary<string, string> IInShopLanguage.GetStrings(string prefix)
        {
            return base.GetStrings(prefix);
        }

        void IInShopLanguage.ExportAllTables(System.Reflection.Assembly executingAssembly, string filePath, string extension, IInShopLanguage language, string oldext)
        {
            base.ExportAllTables(executingAssembly, filePath, extension, language, oldext);
        }

        void IInShopLanguage.LoadAllTables(System.Reflection.Assembly executingAssembly)
        {
            base.LoadAllTables(executingAssembly);
        }

        /// <summary>
        /// The assembly is stored on the base class, where the table methods are implemented.
        /// </summary>
        System.Reflection.Assembly IInShopLanguage.Assembly
        {
            get
            {
                return base.Assembly;
            }
            set
            {
                base.Assembly = value;
            }
        }

        #endregion


    }
}
