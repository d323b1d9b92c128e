/*
 * Splits an HTML string into chunks, one per call. Each ParseNext reads from _pos and returns a
 * text run, a comment or declaration, or a start or end tag with its attributes, and returns null
 * at the end. After a script or style start tag, _rawTextEnd makes the next call return everything
 * up to the matching closing tag as plain text, so markup inside is not parsed. The setter methods
 * switch entity decoding and lower-casing of attribute names for later calls.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;

namespace Quaretix.InShop.CSSParser
{
    /// <summary>
    /// Cast html: text, pocatecni/koncovy tag (sTag malymi pismeny, atributy v oParams) nebo
    /// komentar; oHTML je text (u tagu puvodni html, pokud bKeepRawHTML)
    /// </summary>
    public class HTMLChunk
    {
        public HTMLChunkType oType;
        public string sTag;
        public Hashtable oParams = new Hashtable();
        public string oHTML;
    }

    /// <summary>
    /// Postupne cteni html po castech (ParseNext)
    /// </summary>
    public class HTMLParser
    {
        private string _html;
        /// <summary>
        /// Index of the next unread character; every call that returns a chunk moves it forward.
        /// </summary>
        private int _pos = 0;
        private bool _decodeEntities = false;
        private bool _chunkHashMode = true;
        /// <summary>
        /// Set to "&lt;/script" or "&lt;/style" after such a start tag and cleared on the next
        /// call, which then reads that element's body raw.
        /// </summary>
        private string _rawTextEnd = null;

        public string Filename;
        public bool bKeepRawHTML = false;

        public HTMLParser(string html, Encoding encoding)
        {
            _html = html ?? string.Empty;
        }

        /// <summary>
        /// true = nazvy atributu v oParams malymi pismeny, false = jak jsou ve zdroji
        /// </summary>
        public void SetChunkHashMode(bool hashMode)
        {
            _chunkHashMode = hashMode;
        }

        /// <summary>
        /// true = entity v textu a hodnotach atributu se dekoduji
        /// </summary>
        public void SetDecodeEntitiesMode(bool decode)
        {
            _decodeEntities = decode;
        }

        /// <summary>
        /// Nahradi &amp;, &lt;, &gt; entitami, pri changeAllNonASCII i znaky nad 127 (&#NNN;)
        /// </summary>
        public string ChangeToEntities(string line, bool changeAllNonASCII)
        {
            // Example: "a<b & é" becomes "a&lt;b &amp; é", and with changeAllNonASCII it becomes
            // "a&lt;b &amp; &#233;".
            StringBuilder sb = new StringBuilder(line.Length);
            foreach (char c in line)
            {
                if (c == '&') sb.Append("&amp;");
                else if (c == '<') sb.Append("&lt;");
                else if (c == '>') sb.Append("&gt;");
                else if (changeAllNonASCII && c > 127) sb.Append("&#").Append((int)c).Append(';');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public HTMLChunk ParseNext()
        {
            if (_pos >= _html.Length) return null;
            HTMLChunk chunk = new HTMLChunk();
            int start = _pos;

            if (_rawTextEnd != null)
            {
                // The search ignores case, so "</SCRIPT>" also ends a script; with no closing tag
                // the rest of the input becomes one text chunk, which is not entity-decoded.
                int end = _html.IndexOf(_rawTextEnd, _pos, StringComparison.OrdinalIgnoreCase);
                _rawTextEnd = null;
                if (end < 0) end = _html.Length;
                // An empty body (end equal to _pos) yields no chunk, and parsing goes on with the
                // closing tag.
                if (end > _pos)
                {
                    chunk.oType = HTMLChunkType.Text;
                    chunk.oHTML = _html.Substring(_pos, end - _pos);
                    _pos = end;
                    return chunk;
                }
            }

            // A '<' counts as markup only when a letter, '/', '!' or '?' follows, so in "a < b"
            // the "< b" stays text, and so does a '<' at the very end.
            if (_html[_pos] != '<' || _pos + 1 >= _html.Length || !(char.IsLetter(_html[_pos + 1]) || _html[_pos + 1] == '/' || _html[_pos + 1] == '!' || _html[_pos + 1] == '?'))
            {
                // Searching from _pos + 1 keeps a lone '<' at _pos in the text and makes sure the
                // position advances.
                int end = _html.IndexOf('<', _pos + 1);
                if (end < 0) end = _html.Length;
                chunk.oType = HTMLChunkType.Text;
                chunk.oHTML = decode(_html.Substring(_pos, end - _pos));
                _pos = end;
                return chunk;
            }

            // "<!--" ends at the next "-->", while "<!DOCTYPE ...>" and "<?...?>" end at the next
            // '>'; an unclosed one runs to the end of input, and oHTML always holds its full
            // source.
            if (string.CompareOrdinal(_html, _pos, "<!--", 0, 4) == 0 || _html[_pos + 1] == '!' || _html[_pos + 1] == '?')
            {
                string close = string.CompareOrdinal(_html, _pos, "<!--", 0, 4) == 0 ? "-->" : ">";
                int end = _html.IndexOf(close, _pos + 2, StringComparison.Ordinal);
                _pos = end < 0 ? _html.Length : end + close.Length;
                chunk.oType = HTMLChunkType.Comment;
                chunk.oHTML = _html.Substring(start, _pos - start);
                return chunk;
            }

            bool endTag = _html[_pos + 1] == '/';
            int p = _pos + (endTag ? 2 : 1);
            int nameStart = p;
            while (p < _html.Length && (char.IsLetterOrDigit(_html[p]) || _html[p] == ':' || _html[p] == '-' || _html[p] == '_')) p++;
            // A tag name is made of letters, digits, ':', '-' and '_' and is lower-cased, so
            // "<Div" gives "div".
            chunk.sTag = _html.Substring(nameStart, p - nameStart).ToLower();
            chunk.oType = endTag ? HTMLChunkType.EndTag : HTMLChunkType.StartTag;

            // '/' is skipped like whitespace, so "<br/>" parses as a tag with no attributes.
            while (p < _html.Length && _html[p] != '>')
            {
                char c = _html[p];
                if (char.IsWhiteSpace(c) || c == '/') { p++; continue; }
                int attrStart = p;
                while (p < _html.Length && !char.IsWhiteSpace(_html[p]) && _html[p] != '=' && _html[p] != '>' && _html[p] != '/') p++;
                // A character that cannot start a name, such as a stray '=', is skipped so the
                // loop always advances.
                if (p == attrStart) { p++; continue; }
                string name = _html.Substring(attrStart, p - attrStart);
                string value = string.Empty;
                int q = p;
                while (q < _html.Length && char.IsWhiteSpace(_html[q])) q++;
                // Whitespace is allowed around '='; an attribute without '=' gets an empty value,
                // as in "<input disabled>", which gives disabled = "".
                if (q < _html.Length && _html[q] == '=')
                {
                    q++;
                    while (q < _html.Length && char.IsWhiteSpace(_html[q])) q++;
                    if (q < _html.Length && (_html[q] == '"' || _html[q] == '\''))
                    {
                        // A quoted value runs to the next matching quote, so a '>' inside it, as
                        // in title="a>b", does not end the tag.
                        int end = _html.IndexOf(_html[q], q + 1);
                        if (end < 0) end = _html.Length;
                        value = _html.Substring(q + 1, end - q - 1);
                        p = Math.Min(end + 1, _html.Length);
                    }
                    else
                    {
                        p = q;
                        while (p < _html.Length && !char.IsWhiteSpace(_html[p]) && _html[p] != '>') p++;
                        value = _html.Substring(q, p - q);
                    }
                }
                // End tags have their attributes parsed but not stored.
                if (!endTag)
                {
                    if (_chunkHashMode) name = name.ToLower();
                    chunk.oParams[name] = decode(value);
                }
            }
            // Steps past the closing '>'; an unclosed tag ends at the end of input.
            _pos = Math.Min(p + 1, _html.Length);
            if (bKeepRawHTML) chunk.oHTML = _html.Substring(start, _pos - start);
            // Only script and style start tags switch the next call into raw-text mode.
            if (!endTag && (chunk.sTag == "script" || chunk.sTag == "style")) _rawTextEnd = "</" + chunk.sTag;
            return chunk;
        }

        private string decode(string text)
        {
            return _decodeEntities ? WebUtility.HtmlDecode(text) : text;
        }
    }
}
