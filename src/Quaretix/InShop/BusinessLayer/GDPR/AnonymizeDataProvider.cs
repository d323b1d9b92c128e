/*
 * Anonymizes an object in place through reflection. Each public property marked with
 * CanBeAnonymized is checked against the requested data type, and eligible readable and writable
 * properties are overwritten. A string becomes a new GUID string when the attribute asks for it,
 * or otherwise its first two characters. int and double values become zero, while null values and
 * other types are left alone. Anonymize returns true on every path that does not throw.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public static class AnonymizeDataProvider
    {
        public static bool Anonymize(object o, EnumMainAuxData eDataType)
        {
            // GetProperties without binding flags returns only public properties, and the Where
            // keeps those carrying CanBeAnonymized.
            var properties = o.GetType().GetProperties().Where(prop => Attribute.IsDefined(prop, typeof(CanBeAnonymized))).ToList();

            foreach (var prop in properties)
            {
                // The attribute forbids multiple use, so index 0 is its single instance on the
                // property.
                var prop_attr = (CanBeAnonymized)prop.GetCustomAttributes(typeof(CanBeAnonymized), false)[0];
                var eCompareDataType = EnumMainAuxData.MAIN;
                
                if (eCompareDataType == EnumMainAuxData.BOTH)
                    eCompareDataType = EnumMainAuxData.MAIN;

                // A property is processed only when its attribute's Value is true and the data
                // types agree: the attribute's DataType is BOTH, the request is BOTH, or the two
                // are equal. An attribute without a DataType counts as MAIN, so
                // CanBeAnonymized(true, false) is processed for a MAIN or BOTH request.
                bool isAttributeOnly = (prop_attr.Value == true && ((prop_attr.DataType != null && (prop_attr.DataType == EnumMainAuxData.BOTH || eDataType == EnumMainAuxData.BOTH || prop_attr.DataType == eDataType)) || (prop_attr.DataType == null && (eDataType == EnumMainAuxData.BOTH || eDataType == eCompareDataType)))) ? false : true;

                if (isAttributeOnly == false)
                {
                    // Properties that are read-only or write-only are skipped without error.
                    if (prop.CanRead && prop.CanWrite)
                    {
                        var value = prop.GetValue(o, null);

                        if (value != null)
                        {
                            if (value is string)
                            {
                                string anonymizedString = null;

                                // The GUID swap replaces the whole string with a new random value
                                // on each call.
                                if (prop_attr.SwapToNewGUID)
                                    anonymizedString = Guid.NewGuid().ToString(); 
                                else
                                    anonymizedString = AnonymizeString(value as string);

                                prop.SetValue(o, anonymizedString, null);
                            }
                            else if (value is int)
                            {
                                int anonymizedNumber = AnonymizeNumber((int)value);
                                prop.SetValue(o, anonymizedNumber, null);
                            }
                            else if (value is double)
                            {
                                double anonymizedNumber = AnonymizeNumber((double)value);
                                prop.SetValue(o, anonymizedNumber, null);
                            }
                        }
                    }
                }
            }

            return true;
        }

        private static string AnonymizeString(string s)
        {
            // Strings shorter than two characters come back unchanged; for example, "abcdef"
            // becomes "ab" and "a" stays "a".
            if (s != null && s.Length >= 2)
            {
                return s.Substring(0, 2);
            }
            return s;
        }

        private static int AnonymizeNumber(int i)
        {
            // Every int becomes 0, whatever its input.
            return 0;
        }

        private static double AnonymizeNumber(double i)
        {
            return 0;
        }
    }
}
