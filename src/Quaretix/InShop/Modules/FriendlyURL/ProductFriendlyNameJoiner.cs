/*
 * Builds the last path segment of a friendly URL into the caller's StringBuilder in a fixed order.
 * First comes the friendly name with the catalogue number as a prefix or suffix, then an optional
 * language tag, then an optional file extension. The second Join overload takes a name already
 * joined with its number and adds only the language and the extension. With URLEncode set,
 * identifiers, numbers, abbreviations and the extension are escaped and brackets are written as
 * %XX. FriendlyName, FriendlyNameAndCatNumber and WordSeparator are always appended as given.
 */
using System;
using System.Text;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    internal static class ProductFriendlyNameJoiner
    {
        public static void Join(StringBuilder Result, string FriendlyName, string CatalogueNumber, string LanguageAbbrev, string Extension, string WordSeparator, ItemIDInUrlType ProductIDFormat, string ProductIDTextIdentifier, BracketsType ProductIDBrackets, LanguageInUrlType LanguageFormat, string LanguageTextIdentifier, BracketsType LanguageBrackets, ReferenceType? RefersTo, bool ExtensionForLevels, bool ExtensionForProducts, bool URLEncode)
        {
            JoinFriendlyName(Result, FriendlyName, CatalogueNumber, WordSeparator, ProductIDFormat, ProductIDTextIdentifier, ProductIDBrackets, URLEncode);
            JoinLanguage(Result, LanguageAbbrev, WordSeparator, LanguageFormat, LanguageTextIdentifier, LanguageBrackets, URLEncode);
            JoinExtension(Result, Extension, RefersTo, ExtensionForLevels, ExtensionForProducts, URLEncode);
        }

        public static void Join(StringBuilder Result, string FriendlyNameAndCatNumber, string LanguageAbbrev, string Extension, string WordSeparator, LanguageInUrlType LanguageFormat, string LanguageTextIdentifier, BracketsType LanguageBrackets, ReferenceType? RefersTo, bool ExtensionForLevels, bool ExtensionForProducts, bool URLEncode)
        {
            // Appended unescaped, like the name in the other overload.
            Result.Append(FriendlyNameAndCatNumber);
            JoinLanguage(Result, LanguageAbbrev, WordSeparator, LanguageFormat, LanguageTextIdentifier, LanguageBrackets, URLEncode);
            JoinExtension(Result, Extension, RefersTo, ExtensionForLevels, ExtensionForProducts, URLEncode);
        }

        public static void JoinFriendlyName(StringBuilder Result, string FriendlyName, string CatalogueNumber, string WordSeparator, ItemIDInUrlType ProductIDFormat, string ProductIDTextIdentifier, BracketsType ProductIDBrackets, bool URLEncode)
        {
            // Example with URLEncode false, separator "-", identifier "id", number "A12" and name
            // "red-shirt". PrefixToFriendlyName gives the opening bracket, "idA12", the closing
            // bracket, then "-red-shirt". AppendToFriendlyName gives "red-shirt-" followed by the
            // bracketed "idA12". Any other format appends the name alone.
            if (ProductIDFormat == ItemIDInUrlType.PrefixToFriendlyName)
            {
                AppendBracket(Result, StringUtils.GetStartingBracket(ProductIDBrackets), URLEncode);
                AppendString(Result, ProductIDTextIdentifier, URLEncode);
                AppendString(Result, CatalogueNumber, URLEncode);
                AppendBracket(Result, StringUtils.GetEndingBracket(ProductIDBrackets), URLEncode);
                Result.Append(WordSeparator);
            }
            Result.Append(FriendlyName);
            if (ProductIDFormat == ItemIDInUrlType.AppendToFriendlyName)
            {
                Result.Append(WordSeparator);
                AppendBracket(Result, StringUtils.GetStartingBracket(ProductIDBrackets), URLEncode);
                AppendString(Result, ProductIDTextIdentifier, URLEncode);
                AppendString(Result, CatalogueNumber, URLEncode);
                AppendBracket(Result, StringUtils.GetEndingBracket(ProductIDBrackets), URLEncode);
            }
        }

        private static void JoinLanguage(StringBuilder Result, string LanguageAbbrev, string WordSeparator, LanguageInUrlType LanguageFormat, string LanguageTextIdentifier, BracketsType LanguageBrackets, bool URLEncode)
        {
            // A tag is added only in this format and only for a non-empty abbreviation. For
            // example, separator "-", identifier "lang" and abbreviation "en" add "-" followed by
            // the bracketed "langen".
            if (LanguageFormat == LanguageInUrlType.AppendToFriendlyName)
            {
                if (!string.IsNullOrEmpty(LanguageAbbrev))
                {
                    Result.Append(WordSeparator);
                    AppendBracket(Result, StringUtils.GetStartingBracket(LanguageBrackets), URLEncode);
                    AppendString(Result, LanguageTextIdentifier, URLEncode);
                    AppendString(Result, LanguageAbbrev, URLEncode);
                    AppendBracket(Result, StringUtils.GetEndingBracket(LanguageBrackets), URLEncode);
                }
            }
        }

        private static void JoinExtension(StringBuilder Result, string Extension, ReferenceType? RefersTo, bool ExtensionForLevels, bool ExtensionForProducts, bool URLEncode)
        {
            if (!string.IsNullOrEmpty(Extension))
            {
                // A null RefersTo matches none of the three tests, so no extension is written.
                // Homepage gets one whenever Extension is non-empty, whatever the two flags say.
                if ((RefersTo == ReferenceType.Level && ExtensionForLevels)
                    || (RefersTo == ReferenceType.Product && ExtensionForProducts)
                    || (RefersTo == ReferenceType.Homepage))
                {
                    Result.Append(".");
                    AppendString(Result, Extension, URLEncode);
                }
            }
        }

        private static void AppendBracket(StringBuilder Result, char BracketChar, bool URLEncode)
        {
            if (URLEncode)
            {
                Result.Append('%');
                // Writes the char code in at least two uppercase hex digits, so '(' (code 40)
                // becomes "%28".
                Result.Append(((int)BracketChar).ToString("X2"));
            }
            else
                Result.Append(BracketChar);
        }

        private static void AppendString(StringBuilder Result, string S, bool URLEncode)
        {
            // Uri.EscapeDataString throws ArgumentNullException on null, so with URLEncode set
            // every string passed here must be non-null. Without it, StringBuilder.Append(null)
            // adds nothing.
            if (URLEncode)
                S = Uri.EscapeDataString(S);
            Result.Append(S);
        }
    }
}
