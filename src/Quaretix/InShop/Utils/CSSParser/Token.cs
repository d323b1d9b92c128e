namespace Quaretix.InShop.Utils.CSSParser
{
    /// <summary>
    /// Jeden token ze StringTokenizer; Line a Column jsou pozice zacatku tokenu (od 1).
    /// </summary>
    public class Token
    {
        public Token(TokenKind kind, string value, int line, int column)
        {
            Kind = kind;
            Value = value;
            Line = line;
            Column = column;
        }

        public TokenKind Kind { get; private set; }
        public string Value { get; private set; }
        public int Line { get; private set; }
        public int Column { get; private set; }
    }
}
