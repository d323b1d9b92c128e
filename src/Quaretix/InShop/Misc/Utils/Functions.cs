/*
 * Static helpers for lenient value conversion and simple text handling. They add a trailing
 * backslash to paths, read whole text files, and restore separator characters stored as numeric
 * entities. They also convert loosely typed values to bool, int or string with defaults, double
 * single quotes for SQL literals, and pull rough plain text out of HTML. The methods share no
 * state, and the short overloads only forward to their fuller siblings.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Quaretix.InShop.Misc.Utils
{
    public static class Functions
    {
        /// <summary>
        /// Adds a backslash only when one is missing, so "C:\data" becomes "C:\data\" and
        /// "C:\data\" stays unchanged. An empty string is returned as is rather than becoming a
        /// lone "\". A null path passes the empty-string test and then throws on EndsWith.
        /// </summary>
        public static string AddBackSlash(string Path)
        {
            if (Path != "" && !(Path.EndsWith("\\")))
            {
                return Path + "\\";
            }
            else
            {
                return Path;
            }
        }

        public static string LoadTextFile(string filename)
        {
            // Defaults to the windows-1250 code page when the caller gives no encoding.
            return LoadTextFile(filename, Encoding.GetEncoding("windows-1250"));
        }
        public static string LoadTextFile(string filename, Encoding encoding)
        {
            // Any exception while opening or reading is swallowed, so an empty result covers both
            // an empty file and a failed read.
            string obrCont = "";
            try
            {
                using (StreamReader sr = new StreamReader(filename, encoding))
                {
                    obrCont = sr.ReadToEnd();
                    sr.Close();
                }
                return obrCont;
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// The Contains test is only a quick filter: text without "&amp;#00" is returned untouched.
        /// Otherwise the four fixed entities are mapped in turn, each to the character shown in its
        /// Replace call.
        /// </summary>
        public static string ReturnSeparators(string value)
        {
            if (value.Contains("&#00"))
            {
                // These replacements run only when the text contains "&#00".
                return value.Replace("&#0009", "\t").Replace("&#0013", "\n").Replace("&#0044", ",").Replace("&#0059", ";");
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Matching is case-insensitive because the text is lowered first. The listed words are
        /// checked before Convert.ToBoolean, and the empty string counts as false. Anything else
        /// falls back to Convert.ToBoolean, where any exception gives false. Example: "YES" gives
        /// true, "2" throws inside Convert and gives false, and " true " is not in the list but
        /// Convert trims it and gives true.
        /// </summary>
        public static bool AsBool(object value)
        {
            if (value == null) return false;
            string sValue = value.ToString().ToLower();
            if (sValue == "1" || sValue == "yes" || sValue == "ano" || sValue == "true")
            {
                return true;
            }
            else if (sValue == "0" || sValue == "no" || sValue == "ne" || sValue == "false" || sValue=="")
            {
                return false;
            }
            else
            {
                try
                {
                    return Convert.ToBoolean(sValue);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same rules as AsBool, except that null or an empty string returns defValue. Unrecognised
        /// text still returns false, not defValue.
        /// </summary>
        internal static bool AsBoolDef(object value, bool defValue)
        {
            if (value == null) return defValue;
            string sValue = value.ToString().ToLower();
            if (sValue == "") return defValue;
            else if (sValue == "1" || sValue == "yes" || sValue == "ano" || sValue == "true")
            {
                return true;
            }
            else if (sValue == "0" || sValue == "no" || sValue == "ne" || sValue == "false" || sValue == "")
            {
                return false;
            }
            else
            {
                try
                {
                    return Convert.ToBoolean(sValue);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A boxed int is returned directly. Otherwise the lowered string only serves the empty
        /// check. Convert.ToInt32 then receives the original object, so numeric types are converted
        /// and strings are parsed. Example: "42" gives 42, 2.5 gives 2 (Convert rounds half to
        /// even), and "abc" or a long too large for int throws and returns defValue.
        /// </summary>
        public static int AsIntegerDef(object value, int defValue)
        {
            if (value == null) return defValue;
            else if (value.GetType() == typeof(int)) return Convert.ToInt32(value);
            string sValue = value.ToString().ToLower();
            if (sValue == "") return defValue;
            else
            {
                try
                {
                    return Convert.ToInt32(value);
                }
                catch (Exception)
                {
                    return defValue;
                }
            }
        }

        /// <summary>
        /// Doubles every single quote so the text can sit between quotes in a SQL literal, for
        /// example it's becomes it''s. Null becomes an empty string.
        /// </summary>
        public static string StrToSql(string value)
        {
            if (value == null)  return ""; 
            else return value.Replace("'", "''");
        }

        public static string AsString(object value, string defValue)
        {
            if (value == null) return defValue;
            return value.ToString();
        }

        public static string AsString(object value)
        {
            return AsString(value, "");
        }

        /// <summary>
        /// When a "&lt;body" tag is found, only the text between the '&gt;' closing that tag and
        /// the first "&lt;/body&gt;" is kept; both searches ignore case. Without a closing
        /// "&lt;/body&gt;", the whole input is kept. The tag replacements after that are ordinal
        /// and case-sensitive. Only exact lowercase &lt;p&gt;, &lt;div&gt; and &lt;span&gt; without
        /// attributes are removed, their closing tags become newlines, and all other markup stays.
        /// </summary>
        public static string HtmlToStr(string html)
        {
            string sRes = html;

            int pos = sRes.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
            if(pos > -1)
            {
                pos = sRes.IndexOf('>', pos + 1);
                int posEnd = sRes.IndexOf("</body>", pos + 1, StringComparison.InvariantCultureIgnoreCase);
                if(posEnd > 0)
                {
                    sRes = sRes.Substring(pos + 1, posEnd-pos-1);
                }
            }

            sRes = sRes.Replace("<p>", "");
            sRes = sRes.Replace("</p>", "\n");
            sRes = sRes.Replace("<div>", "");
            sRes = sRes.Replace("</div>", "\n");
            sRes = sRes.Replace("<span>", "");
            sRes = sRes.Replace("</span>", "\n");

            return sRes;
        }
    }
}
