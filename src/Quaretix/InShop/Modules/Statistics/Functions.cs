/*
 * Static helpers for file and text handling. They cover path joining, reading text files in the
 * windows-1250 code page, restoring escaped separator codes and stripping simple HTML. Lenient
 * converters also accept yes/no words, including "ano" and "ne". StrToSql and AsString behave as
 * their Func counterparts do.
 */
using System;
using System.Text;

namespace Quaretix.InShop.Modules.Statistics
{
    public static class Functions
    {

        /// <summary>
        /// Appends a backslash unless the path is empty or already ends with one, e.g. "C:\data"
        /// becomes "C:\data\" while "" stays "".
        /// </summary>
        public static string AddBackSlash(string Path)
        {
            if ((Path!="") && (!Path.EndsWith("\\")))
            {
                return Path + "\\";
            }
            else
            {
                return Path;
            }
        }

        /// <summary>
        /// Any failure, such as a missing file, returns "", so callers cannot tell an empty file
        /// from an error.
        /// </summary>
        public static string LoadTextFile(string filename)
        {
            string raw = "";
            try
            {
                using (System.IO.StreamReader r = new System.IO.StreamReader(filename, Encoding.GetEncoding("windows-1250")))
                {
                    raw = r.ReadToEnd();
                    r.Close();
                }
                return raw;
            }
            catch (Exception)
            {
                return "";
            }

        }



        public static  string ReturnSeparators(string value)
        {
            // The "&#00" test skips the replacements for text with no code. Only the four exact
            // codes are replaced, by tab, line feed, comma and semicolon, e.g. "a&#0059b" gives
            // "a;b".
            if (value.Contains("&#00"))
            {
                return value.Replace("&#0009", "\t").Replace("&#0013", "\n").Replace("&#0044",",").Replace("&#0059",";");
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Words are compared after lower-casing. Other text goes to Convert.ToBoolean, which also
        /// accepts padded forms such as " true ", and anything else gives false. Unlike Func.asBool
        /// this never throws.
        /// </summary>
        public static bool AsBool(object value)
        {
            if (value == null) return false;
            string sVal = value.ToString().ToLower();


            if ((sVal == "1") || (sVal == "yes") || (sVal == "ano") || (sVal == "true"))
            {
                return true;
            }
            else
            if ((sVal == "0") || (sVal == "no") || (sVal == "ne") || (sVal == "false") || (sVal == ""))
            {
                return false;
            }
            else
            {
                try
                {
                    return Convert.ToBoolean(sVal);
                }
                catch (Exception)
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Same rules as AsBool, except that null or empty input returns defValue instead of false.
        /// </summary>
        internal static bool AsBoolDef(object value, bool defValue)
        {
            if (value == null) return defValue;
            string sVal = value.ToString().ToLower();

            if (sVal == "") return defValue;
            else
            if ((sVal == "1") || (sVal == "yes") || (sVal == "ano") || (sVal == "true"))
            {
                return true;
            }
            else
            if ((sVal == "0") || (sVal == "no") || (sVal == "ne") || (sVal == "false") || (sVal == ""))
            {
                return false;
            }
            else
            {
                try
                {
                    return Convert.ToBoolean(sVal);
                }
                catch (Exception)
                {
                    return false;
                }
            }

        }
 
        /// <summary>
        /// An int is returned as is; null, empty text, DBNull (whose ToString is empty) and
        /// unconvertible values give defValue.
        /// </summary>
        public static int AsIntegerDef(object value, int defValue)
        {
            if (value == null) return defValue;
            if (value.GetType() == typeof(int)) return Convert.ToInt32(value); ;
            string sVal = value.ToString().ToLower();

            if (sVal == "") return defValue;


            try
            {
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return defValue;
            }



        }

        public static string StrToSql(string value)
        {
            if (value == null) return "";
            return value.Replace("'", @"''");
        }

        public static string AsString (object value, string defValue)
        {
            if (value == null) return defValue;
            else return value.ToString();
        }

        public static string AsString (object value)
        {
            return AsString(value, "");
        }

        /// <summary>
        /// Keeps the text between the '&gt;' of the first &lt;body tag and the next &lt;/body&gt;,
        /// when both are found. It then drops lowercase &lt;p&gt;, &lt;div&gt; and &lt;span&gt;
        /// opening tags and turns their closing tags into line feeds, e.g.
        /// "&lt;body&gt;&lt;p&gt;a&lt;/p&gt;&lt;/body&gt;" gives "a\n". Tags with attributes or in
        /// upper case stay.
        /// </summary>
        public static string HtmlToStr(string html)
        {
            string R = html;
            //odstraneni <HTML><BODY> ...
            int pos_body = R.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
            if (pos_body > -1)
            {
                pos_body = R.IndexOf('>', pos_body + 1);
                int pos_bodyclose = R.IndexOf("</body>", pos_body + 1, StringComparison.InvariantCultureIgnoreCase);
                if (pos_bodyclose > 0)
                {
                    R = R.Substring(pos_body + 1, pos_bodyclose - pos_body-1);
                }
            }

            R = R.Replace("<p>", "");
            R = R.Replace("</p>", "\n");

            R = R.Replace("<div>", "");
            R = R.Replace("</div>", "\n");

            R = R.Replace("<span>", "");
            R = R.Replace("</span>", "\n");
            return R;
        }


    }

}
