/*
 * Static helpers that turn loosely typed database and form values into strings, booleans,
 * integers, doubles and dates. Null and most bad input fall back to a default instead of failing.
 * Also holds quote doubling for SQL text, Base64 and ASCII conversion, and parsing of a
 * period-type name. Each one-argument overload calls its two-argument form with a default of "",
 * false, 0 or DateTime.MinValue.
 */
using System;
using System.Text;

namespace Quaretix.InShop.Modules.Statistics
{
    public static class Func
    {
        /// <summary>
        /// Doubles each single quote, e.g. O'Neil becomes O''Neil, for use inside a quoted SQL
        /// literal; null gives "".
        /// </summary>
        public static string StrToSql(string value)
        {
            if (value == null) return "";
            return value.Replace("'", @"''");
        }

        /// <summary>
        /// "1" and "0" are tested before Convert.ToBoolean, so numeric flags stored as text work.
        /// DBNull gives defValue because its ToString is empty. Other text such as "yes" makes
        /// Convert.ToBoolean throw, and that is not caught here.
        /// </summary>
        public static bool asBool(object value, bool defValue)
        {
            if (value == null) return defValue;
            else if (value.ToString() == "") return defValue;
            else if (value.ToString() == "1") return true;
            else if (value.ToString() == "0") return false;
            else
            return Convert.ToBoolean(value);
        }

        public static bool asBool(object value)
        {
            return asBool(value, false);
        }

        public static string asString(object value, string defValue)
        {
            if (value == null) return defValue;
            else return value.ToString();
        }

        public static string asString(object value)
        {
            return asString(value, "");
        }

        /// <summary>
        /// DBNull, non-numeric text and values outside the Int32 range give defValue. A double is
        /// rounded by Convert.ToInt32 to the nearest even, e.g. 2.5 gives 2.
        /// </summary>
        public static int asInteger(object value, int defValue)
        {
            if ((value == null) || (value.GetType() == typeof(DBNull)))
                return defValue;
            else
                try
                {
                    return Convert.ToInt32(value);
                }
                catch
                {
                    return defValue;
                }
        }

        public static int asInteger(object value)
        {
            return asInteger(value, 0);
        }

        public static double asFloat(object value, float defValue)
        {
            if (value == null) return defValue;
            else 
            try
            {
                return Convert.ToDouble(value);
            }
            catch
            {
                return defValue;
            }            
        }

        public static double asFloat(object value)
        {
                return asFloat(value,0);
        }

        /// <summary>
        /// value must be non-null because GetType is called on it first; DBNull and unparseable
        /// text reach the catch and give defValue.
        /// </summary>
        public static DateTime asDate(object value, DateTime defValue)
        {
            if (value.GetType() == typeof(DateTime)) return (DateTime)value;
            else
            {
                try
                {
                    return Convert.ToDateTime(value);
                }
                catch
                {
                    return defValue;
                }
            }
        }

        public static DateTime asDate(object value)
        {
            return asDate(value, DateTime.MinValue);
        }

        /// <summary>
        /// Linear search using item.Equals, so item must be non-null and types must match exactly,
        /// e.g. boxed int 3 does not equal boxed long 3.
        /// </summary>
        public static int getIndexInArray(Array arr, object item)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                object obj = arr.GetValue(i);
                if (item.Equals(obj))
                {
                    return i; //we found it!
                }
            }
            return -1; //if we get here we didn't find it (-1) is normally not used as index anywhere..
        }

        public static string base64Encode(string data)
        {
             try
             {
                  byte[] encData = new byte[data.Length];
                  encData = System.Text.Encoding.UTF8.GetBytes(data);
                  string encodedData = Convert.ToBase64String(encData);
                  return encodedData;
             }
             catch (Exception e)
             {
                  // Any failure, e.g. null data, becomes a plain Exception whose message joins the
                  // prefix and the inner message with no space; the original exception is not
                  // kept.
                  throw new Exception("Error in base64Encode" + e.Message);
             }
        }

        public static string ToASCIIEncode(string data)
        {
            try
            {
                //  Encode data into a byte array using Unicode.
                byte[] unicodeBytes = new byte[data.Length];
                // Characters outside ASCII come out as '?' from the ASCII encoding's replacement
                // fallback, e.g. "café" becomes "caf?".
                unicodeBytes = System.Text.Encoding.Unicode.GetBytes(data);

                //  Perform the conversion from one encoding to the other
                //  using the Encoding class's Convert method.
                byte[] asciiBytes = Encoding.Convert(Encoding.Unicode,
                                                       Encoding.ASCII,
                                                       unicodeBytes);

                //  Convert result to a character array in order to create
                //  the ASCII string.
                string asciiData = System.Text.Encoding.ASCII.GetString(asciiBytes);
                return asciiData;
            }
            catch (Exception e)
            {
                throw new Exception("Error in ToASCIIEncode" + e.Message);
            }
        }



        /// <summary>
        /// "month" and "" both give Month and "year" gives Year, case-insensitively. Any other text
        /// gives Custom rather than an error, and value must be non-null.
        /// </summary>
        public static ViewPeriodTypeEnum asViewPeriodType(string value)
        {
            switch (value.ToLower())
            {
                case "month":
                    return ViewPeriodTypeEnum.Month;
                case "year":
                    return ViewPeriodTypeEnum.Year;
                case "":
                    return ViewPeriodTypeEnum.Month;
                default:
                    return ViewPeriodTypeEnum.Custom;
            }
        }
   }
}
