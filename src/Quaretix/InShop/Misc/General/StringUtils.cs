/*
 * String helpers: fall back to defaults for null or empty values, parse text with the invariant
 * culture, split and join text, substitute placeholders, hash, filter XML characters and normalize
 * Unicode text. The ConvertTo methods write their ref target only on success, so the caller's
 * prior value survives bad input. DivideByBrackets gets each part's closing character from
 * GetEndingBracket. Normalize decomposes the text and picks one action per character:
 * SymbolsUntouched first, then the forbidden set, then the decimal rule, then GetAction by Unicode
 * category. Apply then appends the character, a substitute or nothing, and the result is
 * recomposed and optionally lowercased.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// Kind of bracket around a part of a friendly name; stored as a number in the settings.
    /// </summary>
    public enum BracketsType
    {
        /// <summary>
        /// None has no bracket character, so GetStartingBracket and GetEndingBracket throw for it.
        /// </summary>
        None = 0,
        Round = 1,
        SquareBrackets = 2,
        /// <summary>
        /// Dash uses '-' at both ends, but DivideByBrackets recognises only '(' and '[', so it
        /// never yields Dash parts.
        /// </summary>
        Dash = 3
    }

    /// <summary>
    /// Only Lowercase changes anything: Normalize lowercases its recomposed result with the
    /// invariant culture.
    /// </summary>
    public enum CharactersCase
    {
        None = 0,
        Lowercase = 1
    }

    /// <summary>
    /// What Normalize does with a character of a given category.
    /// </summary>
    public enum ConversionAction
    {
        LeaveUntouched = 0,
        /// <summary>
        /// Apply has no case for Remove, so the character is simply not appended.
        /// </summary>
        Remove = 1,
        /// <summary>
        /// Appends options.SpacesSubstitute whichever rule chose this action.
        /// </summary>
        SubstituteSpaces = 2,
        /// <summary>
        /// Appends the substitute chosen by the rule that matched: SymbolsForbiddenSubstitute,
        /// DecimalPointSubstitute or SymbolsSubstitute.
        /// </summary>
        SubstituteSymbols = 3
    }

    public static class StringUtils
    {
        public static string IsNull(object value, string defaultValue)
        {
            // DBNull.Value also counts as missing, so database field values can be passed
            // directly; an empty string is returned as it is, not replaced.
            return value == null || value == DBNull.Value ? defaultValue : value.ToString();
        }

        /// <summary>
        /// The first of the values that is not null.
        /// </summary>
        public static string IsNull(string value, string value2, string defaultValue)
        {
            // Empty strings count as values here: IsNull("", "x", "d") returns "".
            return value ?? value2 ?? defaultValue;
        }

        public static string IsNullOrEmpty(string value, string defaultValue)
        {
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public static string SafeToString(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        public static int? ToNullableInt(string value)
        {
            int result;
            // NumberStyles.Integer accepts surrounding white space and a leading sign but no group
            // separators, so "1,000" gives null; a null value fails TryParse and also gives null.
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return null;
        }

        /// <summary>
        /// Sets target and returns true when the text is a boolean ("1"/"0" too); otherwise leaves
        /// target unchanged and returns false.
        /// </summary>
        public static bool ConvertToBool(string value, ref bool target)
        {
            if (value == null) return false;
            string v = value.Trim();
            // "1" and "0" are tested before bool.TryParse, which accepts only "true" or "false" in
            // any letter case.
            if (v == "1") { target = true; return true; }
            if (v == "0") { target = false; return true; }
            bool result;
            if (bool.TryParse(v, out result)) { target = result; return true; }
            return false;
        }

        public static bool ConvertToInt(string value, ref int target)
        {
            int result;
            // On failure target keeps its value, e.g. "abc" leaves a preset default untouched.
            if (value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                target = result;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits at the first separator; without one the whole text is the key and the value is
        /// empty. trim removes surrounding white space from both parts.
        /// </summary>
        public static void Divide(string text, string separator, bool trim, out string key, out string value)
        {
            // Ordinal search for the first separator. Divide("a=b=c", "=") gives key "a" and value
            // "b=c"; a null text gives an empty key and value.
            int pos = text == null ? -1 : text.IndexOf(separator, StringComparison.Ordinal);
            if (pos < 0)
            {
                key = text ?? string.Empty;
                value = string.Empty;
            }
            else
            {
                key = text.Substring(0, pos);
                // The value keeps any further separators; only the first one splits.
                value = text.Substring(pos + separator.Length);
            }
            if (trim)
            {
                key = key.Trim();
                value = value.Trim();
            }
        }

        /// <summary>
        /// The path's parts between '/' or '\', without empty ones.
        /// </summary>
        public static string[] SeparatePathParts(string path)
        {
            if (path == null) return new string[0];
            // "/a//b\c/" gives "a", "b", "c", because the empty pieces between repeated or
            // trailing separators are dropped.
            return path.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The characters from start to end, both included.
        /// </summary>
        public static string CopySubstring(string text, int start, int end)
        {
            // end is inclusive, so the length is end - start + 1: CopySubstring("abcdef", 1, 3)
            // gives "bcd".
            return text.Substring(start, end - start + 1);
        }

        public static string Insert(string text, string value, int index)
        {
            // Only an index past the end is clamped, appending the value; a negative index is not
            // corrected and string.Insert throws for it.
            if (index > text.Length) index = text.Length;
            return text.Insert(index, value);
        }

        /// <summary>
        /// Joins the items; each is written with the format when one is given.
        /// </summary>
        public static string Join(string separator, string format, IEnumerable items)
        {
            if (items == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (object item in items)
            {
                // The separator goes in only once some text has been written, so leading items
                // that format to empty text get no separator: items "" and "a" joined by "," give
                // "a".
                if (sb.Length > 0) sb.Append(separator);
                // Without a format the item is converted with the invariant culture; with one,
                // string.Format uses the current culture.
                sb.Append(format == null ? Convert.ToString(item, CultureInfo.InvariantCulture) : string.Format(format, item));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Replaces each {name} by its value from the table; unknown names stay as they are.
        /// </summary>
        public static string Format(string text, IDictionary<string, string> values)
        {
            return Format(text, "{", "}", values, false);
        }

        /// <summary>
        /// Replaces each name between the given brackets by its value from the table (the table's
        /// comparer decides about case). Unknown names are removed when removeUnknown is set,
        /// otherwise kept with their brackets.
        /// </summary>
        public static string Format(string text, string startBracket, string endBracket, IDictionary<string, string> values, bool removeUnknown)
        {
            // Null or empty text is returned unchanged.
            if (string.IsNullOrEmpty(text)) return text;
            StringBuilder sb = new StringBuilder(text.Length);
            int pos = 0;
            while (pos < text.Length)
            {
                int start = text.IndexOf(startBracket, pos, StringComparison.Ordinal);
                // With no further opening bracket, the loop ends and the rest is copied after it.
                if (start < 0) break;
                int end = text.IndexOf(endBracket, start + startBracket.Length, StringComparison.Ordinal);
                // An opening bracket without a closing one ends the search; the rest, bracket
                // included, is copied unchanged.
                if (end < 0) break;
                // The name runs from just after the opening bracket to the first closing bracket:
                // "Hi {user}!" with user mapped to "Ann" gives "Hi Ann!".
                string name = text.Substring(start + startBracket.Length, end - start - startBracket.Length);
                string value;
                // Copies the plain text between the previous position and this bracket.
                sb.Append(text, pos, start - pos);
                if (values != null && values.TryGetValue(name, out value))
                {
                    sb.Append(value);
                    pos = end + endBracket.Length;
                }
                else if (removeUnknown)
                {
                    pos = end + endBracket.Length;
                }
                else
                {
                    // keep the opening bracket and go on after it, the name may hold a placeholder
                    sb.Append(startBracket);
                    // Trace "{a{b}}" with only b known: the name "a{b" is unknown, so "{" is kept
                    // and the scan resumes at "a"; the next pass replaces "{b}" by its value and
                    // the final "}" is copied, giving "{a" + value + "}".
                    pos = start + startBracket.Length;
                }
            }
            // Copies what follows the last handled placeholder.
            sb.Append(text, pos, text.Length - pos);
            return sb.ToString();
        }

        public static string getMD5Hash(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // The text is hashed as UTF-8 bytes.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Drops characters that XML 1.0 does not allow.
        /// </summary>
        public static string RemoveInvalidXmlChars(string text)
        {
            if (text == null) return null;
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // A complete surrogate pair is kept as a whole, so characters outside the basic
                // plane survive; a lone surrogate falls through and is dropped, as D800–DFFF lies
                // outside the kept ranges.
                if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    sb.Append(c).Append(text[++i]);
                    continue;
                }
                // Control characters below 0x20 other than tab, line feed and carriage return, and
                // U+FFFE and U+FFFF, are dropped.
                if (c == 0x9 || c == 0xA || c == 0xD || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD))
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public static string RemoveDiacriticsStr(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // FormD splits "é" into "e" plus a combining mark of category NonSpacingMark, which
            // the loop drops; FormC then recomposes the rest, so "Café" becomes "Cafe".
            string decomposed = text.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder(decomposed.Length);
            foreach (char c in decomposed)
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        public static char GetStartingBracket(BracketsType brackets)
        {
            switch (brackets)
            {
                case BracketsType.Round: return '(';
                case BracketsType.SquareBrackets: return '[';
                case BracketsType.Dash: return '-';
                // None, and any number that is not a named member, has no bracket.
                default: throw new ArgumentException("No bracket for " + brackets.ToString());
            }
        }

        public static char GetEndingBracket(BracketsType brackets)
        {
            switch (brackets)
            {
                case BracketsType.Round: return ')';
                case BracketsType.SquareBrackets: return ']';
                case BracketsType.Dash: return '-';
                default: throw new ArgumentException("No bracket for " + brackets.ToString());
            }
        }

        /// <summary>
        /// Splits the text into the parts inside round or square brackets and the parts between
        /// them (BracketsType.None). An opening bracket without its end stays plain text.
        /// </summary>
        public static List<StringInBrackets> DivideByBrackets(string text)
        {
            List<StringInBrackets> result = new List<StringInBrackets>();
            if (string.IsNullOrEmpty(text)) return result;
            StringBuilder plain = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                // Only '(' and '[' open a part; every other character is plain text.
                BracketsType type = text[i] == '(' ? BracketsType.Round : text[i] == '[' ? BracketsType.SquareBrackets : BracketsType.None;
                // Nesting is not tracked: the first matching closer ends the part, so "(a(b)c)"
                // gives Round "a(b" followed by plain "c)".
                int end = type == BracketsType.None ? -1 : text.IndexOf(GetEndingBracket(type), i + 1);
                // An opening bracket without its closer is kept as a plain character and the scan
                // goes on with the next one.
                if (end < 0)
                {
                    plain.Append(text[i]);
                    i++;
                    continue;
                }
                // Pending plain text is stored first so the parts keep their order in the text.
                if (plain.Length > 0)
                {
                    result.Add(new StringInBrackets(plain.ToString(), BracketsType.None));
                    plain.Length = 0;
                }
                // Empty brackets such as "[]" give an empty SquareBrackets part.
                result.Add(new StringInBrackets(text.Substring(i + 1, end - i - 1), type));
                i = end + 1;
            }
            if (plain.Length > 0)
                result.Add(new StringInBrackets(plain.ToString(), BracketsType.None));
            return result;
        }

        /// <summary>
        /// Decomposes the text, treats each character by its Unicode category as the options say
        /// (characters in SymbolsUntouched are kept, forbidden ones follow Forbidden, '.' and ','
        /// between digits follow DecimalPoint) and converts the case.
        /// </summary>
        public static string Normalize(string text, NormalizationOptions options)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // After decomposition accents are separate NonSpacingMark characters, so
            // options.NonSpacingMark decides whether they stay.
            string decomposed = text.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder(decomposed.Length);
            for (int i = 0; i < decomposed.Length; i++)
            {
                char c = decomposed[i];
                // The checks run in a fixed order, so a character listed both in SymbolsUntouched
                // and in the forbidden set is kept.
                if (options.SymbolsUntouched != null && options.SymbolsUntouched.IndexOf(c) >= 0)
                {
                    sb.Append(c);
                    continue;
                }
                if (options.ForbiddenOtherPunctuation != null && options.ForbiddenOtherPunctuation.Contains(c))
                {
                    Apply(sb, c, options.Forbidden, options.SymbolsForbiddenSubstitute, options);
                    continue;
                }
                // Both neighbours must be digits in the decomposed text: the '.' in "3.5" follows
                // DecimalPoint, while in "a.b" or a trailing "5." it follows its category.
                if ((c == '.' || c == ',') && i > 0 && i + 1 < decomposed.Length && char.IsDigit(decomposed[i - 1]) && char.IsDigit(decomposed[i + 1]))
                {
                    Apply(sb, c, options.DecimalPoint, options.DecimalPointSubstitute, options);
                    continue;
                }
                Apply(sb, c, GetAction(CharUnicodeInfo.GetUnicodeCategory(c), options), options.SymbolsSubstitute, options);
            }
            // Recomposition comes before lowercasing, so kept base letters and marks join again.
            string result = sb.ToString().Normalize(NormalizationForm.FormC);
            if (options.CaseConversion == CharactersCase.Lowercase)
                result = result.ToLowerInvariant();
            return result;
        }

        private static void Apply(StringBuilder sb, char c, ConversionAction action, string substitute, NormalizationOptions options)
        {
            switch (action)
            {
                case ConversionAction.LeaveUntouched:
                    sb.Append(c);
                    break;
                case ConversionAction.SubstituteSpaces:
                    sb.Append(options.SpacesSubstitute);
                    break;
                case ConversionAction.SubstituteSymbols:
                    sb.Append(substitute);
                    break;
            }
        }

        /// <summary>
        /// Maps a Unicode category to the action chosen in the options; categories with no case of
        /// their own, such as OtherNotAssigned, fall to the default.
        /// </summary>
        private static ConversionAction GetAction(UnicodeCategory category, NormalizationOptions o)
        {
            switch (category)
            {
                case UnicodeCategory.UppercaseLetter:
                // Upper and lowercase letters are always kept here; their case is handled by
                // CaseConversion later.
                case UnicodeCategory.LowercaseLetter: return ConversionAction.LeaveUntouched;
                case UnicodeCategory.TitlecaseLetter: return o.TitlecaseLetter;
                case UnicodeCategory.ModifierLetter: return o.ModifierLetter;
                case UnicodeCategory.OtherLetter: return o.OtherLetter;
                case UnicodeCategory.NonSpacingMark: return o.NonSpacingMark;
                case UnicodeCategory.SpacingCombiningMark: return o.SpacingCombiningMark;
                case UnicodeCategory.EnclosingMark: return o.EnclosingMark;
                case UnicodeCategory.DecimalDigitNumber: return o.DecimalDigitNumber;
                case UnicodeCategory.LetterNumber: return o.LetterNumber;
                case UnicodeCategory.OtherNumber: return o.OtherNumber;
                case UnicodeCategory.SpaceSeparator: return o.SpaceSeparator;
                case UnicodeCategory.LineSeparator: return o.LineSeparator;
                case UnicodeCategory.ParagraphSeparator: return o.ParagraphSeparator;
                case UnicodeCategory.Control: return o.Control;
                case UnicodeCategory.Format: return o.Format;
                case UnicodeCategory.Surrogate: return o.Surrogate;
                case UnicodeCategory.PrivateUse: return o.PrivateUse;
                case UnicodeCategory.ConnectorPunctuation: return o.ConnectorPunctuation;
                case UnicodeCategory.DashPunctuation: return o.DashPunctuation;
                case UnicodeCategory.OpenPunctuation: return o.OpenPunctuation;
                case UnicodeCategory.ClosePunctuation: return o.ClosePunctuation;
                case UnicodeCategory.InitialQuotePunctuation: return o.InitialQuotePunctuation;
                case UnicodeCategory.FinalQuotePunctuation: return o.FinalQuotePunctuation;
                case UnicodeCategory.OtherPunctuation: return o.OtherPunctuation;
                case UnicodeCategory.MathSymbol: return o.MathSymbol;
                case UnicodeCategory.CurrencySymbol: return o.CurrencySymbol;
                case UnicodeCategory.ModifierSymbol: return o.ModifierSymbol;
                case UnicodeCategory.OtherSymbol: return o.OtherSymbol;
                default: return o.OtherNotAssigned;
            }
        }
    }
}
