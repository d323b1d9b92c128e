/*
 * Hashtable whose string keys compare case-insensitively, used to parse and rebuild query strings.
 * The string constructor splits on '&' and then on '=', and keeps the first value when a key
 * repeats in any casing. ToString joins the entries back as key=value pairs separated by '&'. It
 * uses the table's enumeration order rather than the original order and does no escaping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public sealed class QueryStringHashtable : Hashtable
    {
        internal QueryStringHashtable()
            : base()
        {
        }

        internal QueryStringHashtable(IDictionary d)
            : base(d)
        {
        }

        /// <summary>
        /// Hashing the lowercased key puts "Page" and "page" in the same bucket, where KeyEquals
        /// then treats them as equal.
        /// </summary>
        protected override int GetHash(object key)
        {
            string AsString = key as string;
            if (AsString != null)
                return AsString.ToLower().GetHashCode();
            else
                return base.GetHash(key);
        }

        protected override bool KeyEquals(object item, object key)
        {
            string ItemAsString = item as string;
            string KeyAsString = key as string;
            if (ItemAsString != null && KeyAsString != null)
                return string.Compare(ItemAsString, KeyAsString, true) == 0;
            else
                return base.KeyEquals(item, key);
        }

        internal QueryStringHashtable(string ParamsStr)
        {
            ParseQueryString(ParamsStr);
        }

        internal QueryStringHashtable(Hashtable Params)
        {
            if (Params != null)
            {
                // Keys are cast to string. Among keys differing only in case, the one the source
                // enumerates first is kept.
                foreach (string Key in Params.Keys)
                    if (!this.ContainsKey(Key)) this.Add(Key, Params[Key]);
            }
        }

        private string Assemble()
        {
            StringBuilder Result = new StringBuilder();
            bool FirstRun = true;
            foreach (string Key in Keys)
            {
                if (FirstRun) FirstRun = false; else Result.Append("&");
                Result.Append(Key);
                Result.Append("=");
                // A null value is written as an empty one, so key "q" with null gives "q=".
                Result.Append((this[Key] ?? string.Empty).ToString());
            }
            return Result.ToString();
        }

        private void ParseQueryString(string ParamsStr)
        {
            Clear();
            if (!string.IsNullOrEmpty(ParamsStr))
            {
                string[] Params = ParamsStr.Split('&');
                foreach (string ParamSet in Params)
                {
                    string Key, Value;
                    StringUtils.Divide(ParamSet, "=", true, out Key, out Value);
                    // Example: "a=1&A=2&b=3" yields a=1 and b=3; the A=2 pair is dropped because
                    // "a" is already present.
                    if (!ContainsKey(Key)) this.Add(Key, Value);
                }
            }
        }

        public override string ToString()
        {
            return Assemble();
        }
    }
}
