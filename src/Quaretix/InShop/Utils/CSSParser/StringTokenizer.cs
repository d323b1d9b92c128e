using System;
using System.Text;

namespace Quaretix.InShop.Utils.CSSParser
{
    /// <summary>
    /// Nastaveni poznamek tokenizeru
    /// </summary>
    public class TokenizerOptions
    {
        public bool RemarksEnabled = false;
        public string RemarkStart = "/*";
        public string RemarkEnd = "*/";
    }

    /// <summary>
    /// Rozdeli text na tokeny: slova, cisla, retezce v uvozovkach, mezery, konce radku, symboly a
    /// poznamky. Po konci textu vraci vzdy token EOF.
    /// </summary>
    public class StringTokenizer
    {
        private string _data;
        private int _pos = 0;
        private int _line = 1;
        private int _column = 1;

        public StringTokenizer(string data)
        {
            _data = data ?? string.Empty;
            Options = new TokenizerOptions();
            QuoteString = true;
            SymbolChars = "=+-/,.*~!@#$%^&(){}[]:;<>?|\\".ToCharArray();
        }

        public TokenizerOptions Options { get; private set; }
        /// <summary>
        /// Retezce v uvozovkach (" nebo ') se vraci jako jeden token QuotedString i s uvozovkami
        /// </summary>
        public bool QuoteString { get; set; }
        /// <summary>
        /// Uvozovka za zpetnym lomitkem retezec neukoncuje
        /// </summary>
        public bool IgnoreEscapeQuotationInQuoteString { get; set; }
        public bool IgnoreWhiteSpace { get; set; }
        public char[] SymbolChars { get; set; }

        private char LA(int count)
        {
            return _pos + count < _data.Length ? _data[_pos + count] : '\0';
        }

        private bool AtEnd(int count)
        {
            return _pos + count >= _data.Length;
        }

        private string Consume(int count)
        {
            string s = _data.Substring(_pos, count);
            foreach (char c in s)
            {
                if (c == '\n') { _line++; _column = 1; }
                else _column++;
            }
            _pos += count;
            return s;
        }

        private bool IsSymbol(char c)
        {
            return SymbolChars != null && Array.IndexOf(SymbolChars, c) >= 0;
        }

        public Token Next()
        {
            while (true)
            {
                int line = _line, column = _column;
                if (AtEnd(0)) return new Token(TokenKind.EOF, string.Empty, line, column);

                char ch = LA(0);
                int len = 1;
                TokenKind kind;

                if (Options.RemarksEnabled && !string.IsNullOrEmpty(Options.RemarkStart) && string.CompareOrdinal(_data, _pos, Options.RemarkStart, 0, Options.RemarkStart.Length) == 0)
                {
                    int end = _data.IndexOf(Options.RemarkEnd, _pos + Options.RemarkStart.Length, StringComparison.Ordinal);
                    len = end < 0 ? _data.Length - _pos : end + Options.RemarkEnd.Length - _pos;
                    kind = TokenKind.Remark;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    len = (ch == '\r' && LA(1) == '\n') ? 2 : 1;
                    kind = TokenKind.EOL;
                }
                else if (ch == ' ' || ch == '\t')
                {
                    while (!AtEnd(len) && (LA(len) == ' ' || LA(len) == '\t')) len++;
                    if (IgnoreWhiteSpace) { Consume(len); continue; }
                    kind = TokenKind.WhiteSpace;
                }
                else if (QuoteString && (ch == '"' || ch == '\''))
                {
                    while (!AtEnd(len) && LA(len) != ch)
                    {
                        if (IgnoreEscapeQuotationInQuoteString && LA(len) == '\\' && !AtEnd(len + 1)) len++;
                        len++;
                    }
                    if (!AtEnd(len)) len++;
                    kind = TokenKind.QuotedString;
                }
                else if (char.IsDigit(ch))
                {
                    bool dot = false;
                    while (!AtEnd(len) && (char.IsDigit(LA(len)) || (!dot && LA(len) == '.' && char.IsDigit(LA(len + 1)))))
                    {
                        if (LA(len) == '.') dot = true;
                        len++;
                    }
                    kind = TokenKind.Number;
                }
                else if (char.IsLetter(ch) || ch == '_')
                {
                    while (!AtEnd(len) && (char.IsLetterOrDigit(LA(len)) || LA(len) == '_')) len++;
                    kind = TokenKind.Word;
                }
                else if (IsSymbol(ch))
                    kind = TokenKind.Symbol;
                else
                    kind = TokenKind.Unknown;

                return new Token(kind, Consume(len), line, column);
            }
        }
    }
}
