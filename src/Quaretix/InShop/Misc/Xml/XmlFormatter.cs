using System;
using System.Globalization;
using System.Xml;

namespace Quaretix.InShop.Misc.Xml
{
    /// <summary>
    /// Writes and reads values in the culture independent XML form, so a value written by
    /// Format is read back by Parse whatever the machine's culture is.
    /// </summary>
    public static class XmlFormatter
    {
        /// <summary>
        /// Null and DBNull give an empty string.
        /// </summary>
        public static string Format(object value)
        {
            string result = FormatWithNull(value);
            return result ?? string.Empty;
        }

        /// <summary>
        /// Like Format, but null and DBNull give null.
        /// </summary>
        public static string FormatWithNull(object value)
        {
            if (value == null || value == DBNull.Value) return null;
            if (value is string) return (string)value;
            if (value is bool) return XmlConvert.ToString((bool)value);
            if (value is DateTime) return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            if (value is double) return XmlConvert.ToString((double)value);
            if (value is float) return XmlConvert.ToString((float)value);
            if (value is decimal) return XmlConvert.ToString((decimal)value);
            if (value is Guid) return XmlConvert.ToString((Guid)value);
            if (value is TimeSpan) return XmlConvert.ToString((TimeSpan)value);
            IFormattable formattable = value as IFormattable;
            if (formattable != null && !(value is Enum)) return formattable.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        public static object Parse(string value, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (string.IsNullOrEmpty(value)) return null;
                type = underlying;
            }
            if (type == typeof(string)) return value;
            if (type == typeof(bool)) return XmlConvert.ToBoolean(value.Trim().ToLowerInvariant());
            if (type == typeof(DateTime)) return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
            if (type == typeof(double)) return XmlConvert.ToDouble(value);
            if (type == typeof(float)) return XmlConvert.ToSingle(value);
            if (type == typeof(decimal)) return XmlConvert.ToDecimal(value);
            if (type == typeof(Guid)) return XmlConvert.ToGuid(value);
            if (type == typeof(TimeSpan)) return XmlConvert.ToTimeSpan(value);
            if (type.IsEnum) return Enum.Parse(type, value, true);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    public static class AddressFormatter
    {
        /// <summary>
        /// Fills the address format; {0}..{n} stand for the values in the order given.
        /// </summary>
        public static string Format(string format, object[] values)
        {
            return string.Format(CultureInfo.CurrentCulture, format, values);
        }
    }
}
