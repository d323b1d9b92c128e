/*
 * Splits text into tokens, one per Next call, by moving a cursor so that each character is
 * consumed once and the token values joined give back the text. The checks run in a fixed order:
 * non-breaking space, whitespace, a short entity, a quoted span, a separator character, then a
 * word. Once the text is used up, Next keeps returning EOF with an empty value.
 */
using System;

namespace Quaretix.InShop.Modules.HtmlParser
{
    /// <summary>
    /// WORD = slovo, SEP = interpunkce (jeden znak nebo entita &#8230;), SEP_CHAR = jeden bily
    /// znak, SPACE = pevna mezera (U+00A0, &amp;nbsp;), EOF = konec textu
    /// </summary>
    public enum TokenKind
    {
        WORD,
        SEP,
        SEP_CHAR,
        SPACE,
        EOF
    }

    public class Token
    {
        public Token(TokenKind kind, string value)
        {
            Kind = kind;
            Value = value;
        }

        public TokenKind Kind { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// Deli text na slova a oddelovace pro SplitSentences a SplitWords
    /// </summary>
    public class StringTokenizer
    {
        private const string C_SepChars = ".,;:!?…()[]/\"'„“";
        private string _text;
        private int _pos = 0;

        public StringTokenizer(string text)
        {
            _text = text ?? string.Empty;
            QuoteString = true;
        }

        /// <summary>
        /// true = text v uvozovkach je jedno slovo i s uvozovkami
        /// </summary>
        public bool QuoteString { get; set; }

        public Token Next()
        {
            if (_pos >= _text.Length) return new Token(TokenKind.EOF, string.Empty);
            char c = _text[_pos];
            int start = _pos;

            if (c == '\u00A0') return take(start, 1, TokenKind.SPACE);
            if (Functions.isWhiteSpace(c)) return take(start, 1, TokenKind.SEP_CHAR);
            if (c == '&')
            {
                // An entity needs a ';' within ten characters and at least one character before
                // it. "&nbsp;" and "&#160;" become spaces, the two ellipsis forms become
                // separators, and any other such entity becomes one word. Entities are compared in
                // lower case but returned as written.
                int semi = _text.IndexOf(';', _pos);
                if (semi > _pos + 1 && semi - _pos <= 10)
                {
                    string entity = _text.Substring(_pos, semi - _pos + 1).ToLower();
                    if (entity == "&nbsp;" || entity == "&#160;") return take(start, entity.Length, TokenKind.SPACE);
                    if (entity == "&#8230;" || entity == "&hellip;") return take(start, entity.Length, TokenKind.SEP);
                    return take(start, entity.Length, TokenKind.WORD);
                }
            }
            if (QuoteString && c == '"')
            {
                int end = _text.IndexOf('"', _pos + 1);
                // Without a closing quote, the '"' falls through to the separator check.
                if (end > 0) return take(start, end - _pos + 1, TokenKind.WORD);
            }
            if (C_SepChars.IndexOf(c) >= 0) return take(start, 1, TokenKind.SEP);

            // A word runs to the next non-breaking space, '&', whitespace or separator, so
            // "e-shop," gives "e-shop" then ",". A lone '&' that forms no entity starts a word.
            int len = 1;
            while (_pos + len < _text.Length)
            {
                char n = _text[_pos + len];
                if (n == '\u00A0' || n == '&' || Functions.isWhiteSpace(n) || C_SepChars.IndexOf(n) >= 0) break;
                len++;
            }
            return take(start, len, TokenKind.WORD);
        }

        private Token take(int start, int length, TokenKind kind)
        {
            _pos = start + length;
            return new Token(kind, _text.Substring(start, length));
        }
    }
}
