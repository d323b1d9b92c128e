using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaretix.InShop.Utils.CSSParser
{
    /// <summary>
    /// Hodnota barvy v CSS; odvozena hodnota je funkce (lighten(@a, 10%), fade(#fff, 50%), ...)
    /// </summary>
    public class ColorCssValue
    {
        private static readonly Regex _function = new Regex(@"^\s*([A-Za-z_-][A-Za-z0-9_-]*)\s*\((.*)\)\s*$", RegexOptions.Singleline);

        public ColorCssValue(string rawValue)
        {
            RawValue = rawValue;
        }

        public string RawValue { get; private set; }

        public bool IsDerivedValue
        {
            get { return isFunction(RawValue); }
        }

        public static bool isFunction(string cssValue)
        {
            return cssValue != null && _function.IsMatch(cssValue);
        }

        /// <summary>
        /// Vrati jmeno funkce; value = prvni argument (zakladni barva), convertedArguments =
        /// ostatni argumenty. Neni-li cssValue funkce, vraci null.
        /// </summary>
        public static string parseFunction(string cssValue, out ColorCssValue value, out string[] convertedArguments)
        {
            value = null;
            convertedArguments = null;
            Match m = cssValue == null ? Match.Empty : _function.Match(cssValue);
            if (!m.Success) return null;

            List<string> args = new List<string>();
            string inner = m.Groups[2].Value;
            int depth = 0, start = 0;
            for (int i = 0; i <= inner.Length; i++)
            {
                if (i < inner.Length && inner[i] == '(') depth++;
                else if (i < inner.Length && inner[i] == ')') depth--;
                else if (i == inner.Length || (inner[i] == ',' && depth == 0))
                {
                    args.Add(inner.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            value = new ColorCssValue(args[0]);
            args.RemoveAt(0);
            convertedArguments = args.ToArray();
            return m.Groups[1].Value;
        }
    }
}
