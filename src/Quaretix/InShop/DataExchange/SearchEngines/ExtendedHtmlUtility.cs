using System.Text;
using System.Xml;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    public static class ExtendedHtmlUtility
    {
        /// <summary>
        /// The text without the characters XML does not allow (control characters, lone
        /// surrogates, U+FFFE/U+FFFF); a null text comes back as it is.
        /// </summary>
        public static string RemoveDisabledChars(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    sb.Append(c).Append(text[i + 1]);
                    i++;
                }
                else if (XmlConvert.IsXmlChar(c))
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
