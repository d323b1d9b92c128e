/*
 * Parses a small path syntax into steps and matches each step against a tag. XPath splits the text
 * on '/' outside square brackets and marks the path absolute when it starts with '/'. Each
 * XPathItem keeps a tag name or '*' plus the [@name='value'] conditions of its step. For
 * "/div[@id='main']/ul/li" this gives three steps, isRelative false, lastId "main" and a
 * PathAfterLastID of "ul", "li".
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{
    /// <summary>
    /// Jeden krok cesty: jmeno tagu (nebo *) a podminky [@atribut='hodnota']
    /// </summary>
    public class XPathItem
    {
        public string name;
        public List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();

        public XPathItem(string step)
        {
            int br = step.IndexOf('[');
            name = (br < 0 ? step : step.Substring(0, br)).Trim();
            while (br >= 0)
            {
                int end = step.IndexOf(']', br);
                // An unclosed bracket takes the rest of the step as its condition, and the loop
                // then ends.
                if (end < 0) end = step.Length;
                string cond = step.Substring(br + 1, end - br - 1).Trim();
                int eq = cond.IndexOf('=');
                // Only conditions of the form @name=value are kept, with whitespace and
                // surrounding quotes trimmed, so "a[@href = 'x'][2]" keeps href=x and ignores [2].
                if (cond.StartsWith("@") && eq > 0)
                    attributes.Add(new KeyValuePair<string, string>(cond.Substring(1, eq - 1).Trim(), cond.Substring(eq + 1).Trim().Trim('\'', '"')));
                br = end < step.Length ? step.IndexOf('[', end) : -1;
            }
        }

        public string id
        {
            get
            {
                foreach (KeyValuePair<string, string> attr in attributes)
                    if (string.Equals(attr.Key, "id", StringComparison.OrdinalIgnoreCase)) return attr.Value;
                return null;
            }
        }

        public bool match(HtmlTag tag)
        {
            if (tag == null) return false;
            if (name != "*" && !string.Equals(name, tag.name, StringComparison.OrdinalIgnoreCase)) return false;
            foreach (KeyValuePair<string, string> attr in attributes)
                if (tag.getAttribute(attr.Key) != attr.Value) return false;
            return true;
        }
    }

    /// <summary>
    /// Jednoducha cesta k tagum: kroky oddelene '/', zacina-li '/', je absolutni (od rootu)
    /// </summary>
    public class XPath : List<XPathItem>
    {
        private bool _isRelative = true;

        private XPath()
        {
        }

        public XPath(string path)
        {
            path = (path ?? string.Empty).Trim();
            _isRelative = !path.StartsWith("/");
            int depth = 0, start = 0;
            for (int i = 0; i <= path.Length; i++)
            {
                // depth counts open brackets, so a '/' inside a condition value, as in
                // [@href='/a'], does not split the step. The loop runs one position past the end
                // so that the last step is flushed.
                if (i < path.Length && path[i] == '[') depth++;
                else if (i < path.Length && path[i] == ']') depth--;
                else if (i == path.Length || (path[i] == '/' && depth == 0))
                {
                    // Empty segments from a leading '/' or from '//' add no step.
                    if (i > start) Add(new XPathItem(path.Substring(start, i - start)));
                    start = i + 1;
                }
            }
        }

        public bool isRelative
        {
            get { return _isRelative; }
        }

        private int lastIdIndex
        {
            get
            {
                for (int i = Count - 1; i >= 0; i--)
                    if (this[i].id != null) return i;
                return -1;
            }
        }

        /// <summary>
        /// Hodnota posledniho id v ceste, null pokud v ceste neni
        /// </summary>
        public string lastId
        {
            get { return lastIdIndex < 0 ? null : this[lastIdIndex].id; }
        }

        /// <summary>
        /// Relativni cesta za krokem s poslednim id
        /// </summary>
        public XPath PathAfterLastID
        {
            // With no id in the path, lastIdIndex is -1, so the tail is a copy of every step.
            get { return getTail(lastIdIndex + 1); }
        }

        /// <summary>
        /// Relativni cesta bez prvnich count kroku
        /// </summary>
        public XPath getTail(int count)
        {
            // The private constructor leaves _isRelative true, so every tail is relative. The tail
            // shares its XPathItem objects with this path, and a negative count is treated as
            // zero.
            XPath tail = new XPath();
            for (int i = Math.Max(0, count); i < Count; i++) tail.Add(this[i]);
            return tail;
        }
    }
}
