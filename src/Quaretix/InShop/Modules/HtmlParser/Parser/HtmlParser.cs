/*
 * Turns an HTML string into an HtmlDocument in one forward pass. parse keeps a cursor _pos into
 * the text and a stack _open of open tags, with a synthetic div at the bottom. Each step adds
 * text, a comment or a new tag, or closes tags. openTag calls closeImplicit first, so tags such as
 * p, li or td end without an end tag. All state lives in instance fields that parse resets, so an
 * instance handles one parse at a time.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Modules.HtmlParser.HtmlDoc;

namespace Quaretix.InShop.Modules.HtmlParser.Parser
{
    /// <summary>
    /// Prevede html text na HtmlDocument. Je-li na nejvyssi urovni jediny tag, je rootNode,
    /// jinak se obsah obali tagem div, ktery ve zdroji nebyl (wasInSource = false). Komentare a
    /// chyby mimo root jsou v TopLevelNodes.
    /// </summary>
    public class HtmlParser
    {
        private HtmlDocument _doc;
        private string _html;
        private int _pos;
        private List<HtmlTag> _open;

        public HtmlDocument parse(string html)
        {
            // Null input is read as empty and gives a document whose root is the empty synthetic
            // div.
            _html = html ?? string.Empty;
            _pos = 0;
            _doc = new HtmlDocument();
            _doc.TagDefs = TagDefsTable.Default;
            HtmlTag root = new HtmlTag("div", _doc, null);
            root.wasInSource = false;
            _open = new List<HtmlTag>();
            // The synthetic root stays at the bottom of the stack, because closeTag searches only
            // above index 0 and closeImplicit stops when one entry is left.
            _open.Add(root);

            while (_pos < _html.Length)
            {
                HtmlTag current = _open[_open.Count - 1];
                int lt = _html.IndexOf('<', _pos);
                if (lt < 0) lt = _html.Length;
                // Text up to the next '<' becomes one text node. When the cursor is on '<', the
                // next characters choose the case: '<!--' reads a comment through '-->', '<!' or
                // '<?' reads through '>' as a comment node, and '</' closes tags.
                if (lt > _pos)
                {
                    current.ChildNodes.Add(new HtmlText(_html.Substring(_pos, lt - _pos), _doc, current));
                    _pos = lt;
                }
                else if (string.CompareOrdinal(_html, _pos, "<!--", 0, 4) == 0)
                    current.ChildNodes.Add(new HtmlComment(readTo("-->"), _doc, current));
                else if (_pos + 1 < _html.Length && (_html[_pos + 1] == '!' || _html[_pos + 1] == '?'))
                    current.ChildNodes.Add(new HtmlComment(readTo(">"), _doc, current));
                else if (_pos + 1 < _html.Length && _html[_pos + 1] == '/')
                    closeTag(current);
                else if (_pos + 1 >= _html.Length || Functions.isWhiteSpace(_html[_pos + 1]) || Functions.isInvalidFirstCharInTagName(_html[_pos + 1]))
                {
                    // A '<' at the end of input, or one followed by whitespace or a character
                    // rejected as a tag name start, is literal text up to the next '<', so "a < b"
                    // gives the nodes "a " and "< b".
                    int next = _html.IndexOf('<', _pos + 1);
                    if (next < 0) next = _html.Length;
                    current.ChildNodes.Add(new HtmlText(_html.Substring(_pos, next - _pos), _doc, current));
                    _pos = next;
                }
                else
                    openTag();
            }

            // A wrapping div with exactly one tag inside is replaced by that tag even when
            // whitespace or invalid text sits beside it, while "<p>a</p><p>b</p>" keeps the div.
            HtmlTag single = null;
            bool onlyOne = true;
            foreach (HtmlNode node in root.ChildNodes)
            {
                if (node is HtmlTag)
                {
                    if (single == null) single = (HtmlTag)node;
                    else onlyOne = false;
                }
                else if (node is HtmlText && node.isValid && !Functions.isWhiteSpace(((HtmlText)node).value))
                    onlyOne = false;
            }
            HtmlNodeList topLevelNodes = new HtmlNodeList();
            if (single != null && onlyOne)
            {
                foreach (HtmlNode node in root.ChildNodes)
                {
                    // Valid text, which is whitespace only by this point, is dropped. Comments and
                    // invalid end-tag text move to TopLevelNodes without a parent, in source
                    // order.
                    if (node == single || (node is HtmlText && node.isValid)) continue;
                    node.parent = null;
                    topLevelNodes.Add(node);
                }
                single.parent = null;
                _doc.rootNode = single;
            }
            else
                _doc.rootNode = root;
            _doc.TopLevelNodes = topLevelNodes;
            return _doc;
        }

        private string readTo(string end)
        {
            // Returns the text from the cursor through the end marker and moves the cursor past
            // it. The search starts one character after the cursor, and when the marker is missing
            // the rest of the input is taken.
            int stop = _html.IndexOf(end, _pos + 1, StringComparison.Ordinal);
            stop = stop < 0 ? _html.Length : stop + end.Length;
            string value = _html.Substring(_pos, stop - _pos);
            _pos = stop;
            return value;
        }

        /// <summary>
        /// Koncovy tag uzavre nejblizsi otevreny tag stejneho jmena (i s neuzavrenymi uvnitr);
        /// koncovy tag bez pocatecniho je chyba (isValid = false)
        /// </summary>
        private void closeTag(HtmlTag current)
        {
            string raw = readTo(">");
            // "</b >" loses its first two characters and the '>' and gives the name "b".
            string name = raw.Substring(2).TrimEnd('>').Trim();
            for (int i = _open.Count - 1; i > 0; i--)
            {
                if (string.Equals(_open[i].name, name, StringComparison.OrdinalIgnoreCase))
                {
                    _open.RemoveRange(i, _open.Count - i);
                    return;
                }
            }
            HtmlText error = new HtmlText(raw, _doc, current);
            error.isValid = false;
            current.ChildNodes.Add(error);
        }

        private static bool isNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == ':' || c == '-' || c == '_' || c == '.';
        }

        private void openTag()
        {
            int p = _pos + 1;
            while (p < _html.Length && isNameChar(_html[p])) p++;
            string name = _html.Substring(_pos + 1, p - _pos - 1);
            // The lowercased name drives the lookup and the closing rules, while the tag keeps the
            // name as written.
            string lname = name.ToLower();
            TagDef def = _doc.getTagDefByName(lname);

            // Implied closings run before the parent is taken, so in "<p>a<p>b" the second p
            // becomes a sibling of the first.
            closeImplicit(lname, def);
            HtmlTag parent = _open[_open.Count - 1];
            HtmlTag tag = new HtmlTag(name, _doc, parent);
            parent.ChildNodes.Add(tag);

            bool selfClosed = false;
            while (p < _html.Length && _html[p] != '>')
            {
                char c = _html[p];
                if (Functions.isWhiteSpace(c)) { p++; continue; }
                // Only a '/' after the last attribute self-closes, because any later attribute
                // resets the flag. In <a href=x/> the unquoted value is "x/" and the tag stays
                // open.
                if (c == '/') { selfClosed = true; p++; continue; }
                selfClosed = false;
                int start = p;
                while (p < _html.Length && !Functions.isWhiteSpace(_html[p]) && _html[p] != '=' && _html[p] != '>' && _html[p] != '/') p++;
                if (p == start) { p++; continue; }
                string attrName = _html.Substring(start, p - start);
                string value = null;
                int q = p;
                while (q < _html.Length && Functions.isWhiteSpace(_html[q])) q++;
                if (q < _html.Length && _html[q] == '=')
                {
                    q++;
                    while (q < _html.Length && Functions.isWhiteSpace(_html[q])) q++;
                    if (q < _html.Length && (_html[q] == '"' || _html[q] == '\''))
                    {
                        char quote = _html[q];
                        int end = _html.IndexOf(quote, q + 1);
                        if (end < 0) end = _html.Length;
                        value = _html.Substring(q + 1, end - q - 1);
                        p = Math.Min(end + 1, _html.Length);
                    }
                    else
                    {
                        p = q;
                        while (p < _html.Length && !Functions.isWhiteSpace(_html[p]) && _html[p] != '>') p++;
                        value = _html.Substring(q, p - q);
                    }
                }
                tag.addAttribute(attrName, value);
            }
            _pos = Math.Min(p + 1, _html.Length);

            // Self-closed and empty tags are never pushed, so the content after them goes to their
            // parent.
            if (selfClosed || def.isEmpty) return;
            _open.Add(tag);
            // For script, style and textarea, everything up to "</name", matched without case,
            // becomes one text node. The end tag itself is left for closeTag on the next pass.
            if (lname == "script" || lname == "style" || lname == "textarea")
            {
                int end = _html.IndexOf("</" + lname, _pos, StringComparison.OrdinalIgnoreCase);
                if (end < 0) end = _html.Length;
                if (end > _pos) tag.ChildNodes.Add(new HtmlText(_html.Substring(_pos, end - _pos), _doc, tag));
                _pos = end;
            }
        }

        /// <summary>
        /// Uzavre tagy, ktere novy tag ukoncuje bez koncoveho tagu (p pred blokem, li pred li, ...)
        /// </summary>
        private void closeImplicit(string lname, TagDef def)
        {
            // Pops tags while the top one is ended by the new tag. With div, table, tr, td open, a
            // new tr closes td, then tr, and becomes a child of table.
            while (_open.Count > 1)
            {
                string top = _open[_open.Count - 1].name.ToLower();
                bool close = (top == "p" && (def.type == HtmlTagTypeEnum.BOX || def.type == HtmlTagTypeEnum.PARAGRAPH))
                    || (top == "li" && lname == "li") || (top == "option" && lname == "option")
                    || ((top == "dt" || top == "dd") && (lname == "dt" || lname == "dd"))
                    || ((top == "td" || top == "th") && (lname == "td" || lname == "th" || lname == "tr"))
                    || (top == "tr" && lname == "tr");
                if (!close) return;
                _open.RemoveAt(_open.Count - 1);
            }
        }
    }
}
