/*
 * Builds and evaluates the parts of a parsed expression. Tokenizer cuts text into operand text and
 * separator tokens. OperandProvider turns a token, or a value a tag returns, into a typed operand;
 * a pending unary minus kept in the ParserContext shared with the parser is applied to the next
 * number only. OperatorProvider creates operators by symbol, ranks them by priority and flags the
 * parser when it creates "shop". MonadicOperator and BinaryOperator compute results from operands,
 * comparing as numbers when both sides are numeric and as ordinal text otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// State of one Parser shared with the operands it creates: a pending unary sign.
    /// </summary>
    public class ParserContext
    {
        /// <summary>
        /// createDigit reads TokenIsNegative: when it is set, the next number is negated and the
        /// flag is cleared, so one sign applies to exactly one number. Every number clears
        /// TokenIsPositive.
        /// </summary>
        public bool TokenIsNegative { get; set; }
        public bool TokenIsPositive { get; set; }
    }

    public class Token
    {
        public Token(string value)
        {
            // A null value becomes empty, so Value is never null.
            Value = value ?? string.Empty;
        }

        public string Value { get; private set; }
    }

    /// <summary>
    /// Splits a text into text tokens and separator tokens, in order, as Regex.Split with a
    /// capturing group does; empty text between two separators is an empty token.
    /// </summary>
    public class Tokenizer : IEnumerable<Token>
    {
        /// <summary>
        /// The order of this list does not matter; createRegex sorts it by length first. With a
        /// space as a separator, "a + b" yields a, " ", "", "+", "", " ", b.
        /// </summary>
        private static readonly string[] DefaultSeparators = new string[] { " ", ":", "(", ")", ",", "+", "-", "*", "/", "%", "<>", "<=", ">=", "=", "<", ">", "!", "&&", "||", "&", "?", "[", "]" };
        private List<Token> _tokens = new List<Token>();

        public Tokenizer(string text)
            : this(text, DefaultSeparators)
        {
        }

        /// <summary>
        /// Longer separators are matched first, so "&lt;=" is one token.
        /// </summary>
        public Tokenizer(string text, string[] separators)
            : this(text, createRegex(separators))
        {
        }

        public Tokenizer(string text, Regex regex)
        {
            // Null text is split as "", which yields a single empty token. Example: "a<=1" gives
            // "a", "<=", "1".
            foreach (string part in regex.Split(text ?? string.Empty))
                _tokens.Add(new Token(part));
        }

        private static Regex createRegex(string[] separators)
        {
            List<string> list = new List<string>(separators);
            // A regex alternation takes the first alternative that matches at a position, so
            // longer separators must come first; otherwise "<=" would split as "<" then "=".
            list.Sort(delegate(string a, string b) { return b.Length.CompareTo(a.Length); });
            // Escaping is needed because "(", ")", "*", "+", "?", "|" and "[" are regex
            // metacharacters.
            for (int i = 0; i < list.Count; i++) list[i] = Regex.Escape(list[i]);
            // The capturing group makes Regex.Split return each separator as a token between the
            // text pieces.
            return new Regex("(" + string.Join("|", list.ToArray()) + ")");
        }

        public int TokensCount
        {
            get { return _tokens.Count; }
        }

        /// <summary>
        /// Null outside the tokens.
        /// </summary>
        public Token GetToken(int index)
        {
            // Reading before the first token or past the last gives null rather than an exception.
            if (index < 0 || index >= _tokens.Count) return null;
            return _tokens[index];
        }

        public IEnumerator<Token> GetEnumerator()
        {
            return _tokens.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _tokens.GetEnumerator();
        }
    }

    #region Operands
    /// <summary>
    /// Value in a parsed expression; any object a tag returns.
    /// </summary>
    public class Operand
    {
        /// <summary>
        /// Protected so that subclasses can cast it back to the type their constructor stored
        /// (BoolValue, DoubleValue).
        /// </summary>
        protected object _value;

        public Operand(object value)
        {
            _value = value;
        }

        public virtual object Value
        {
            get { return _value; }
        }

        public virtual string StringValue
        {
            // The invariant culture keeps numbers in a fixed form, so 1.5 becomes "1.5" whatever
            // the thread culture is.
            get { return _value == null ? string.Empty : Convert.ToString(_value, CultureInfo.InvariantCulture); }
        }

        public override string ToString()
        {
            return StringValue;
        }
    }

    public class StringOperand : Operand
    {
        public StringOperand(string value)
            : base(value ?? string.Empty)
        {
        }
    }

    /// <summary>
    /// Text taken over as it is, without evaluation (an unprocessed shop tag).
    /// </summary>
    public class NOOPOperand : Operand
    {
        public NOOPOperand(string value)
            : base(value ?? string.Empty)
        {
        }
    }

    /// <summary>
    /// Missing value: Value is null, the text is kept for display.
    /// </summary>
    public class NullOperand : Operand
    {
        private string _text;

        public NullOperand(string text)
            : base(null)
        {
            // Because Value is null, GetBool returns false and IsNumeric returns false for this
            // operand, whatever text it shows.
            _text = text ?? string.Empty;
        }

        public override string StringValue
        {
            get { return _text; }
        }
    }

    public class BoolOperand : Operand
    {
        public BoolOperand(bool value)
            : base(value)
        {
        }

        public bool BoolValue
        {
            get { return (bool)_value; }
        }
    }

    /// <summary>
    /// Number; the text keeps the form it was written in (ToString), the value is a double.
    /// </summary>
    public class DigitOperand : Operand, IConvertible
    {
        /// <summary>
        /// The written text is kept apart from the value: "1,5" has DoubleValue 1.5 but StringValue
        /// "1,5", and joining text uses the written form.
        /// </summary>
        private string _text;

        public DigitOperand(double value, string text)
            : base(value)
        {
            _text = text;
        }

        public DigitOperand(double value)
            : this(value, value.ToString("R", CultureInfo.InvariantCulture))
        {
        }

        public double DoubleValue
        {
            // The cast holds because both constructors store a double.
            get { return (double)_value; }
        }

        public override string StringValue
        {
            get { return _text; }
        }

        #region IConvertible
        public TypeCode GetTypeCode() { return TypeCode.Double; }
        /// <summary>
        /// Any non-zero value, including NaN, is true.
        /// </summary>
        public bool ToBoolean(IFormatProvider provider) { return DoubleValue != 0; }
        public byte ToByte(IFormatProvider provider) { return Convert.ToByte(DoubleValue); }
        public char ToChar(IFormatProvider provider) { return Convert.ToChar(Convert.ToInt32(DoubleValue)); }
        public DateTime ToDateTime(IFormatProvider provider) { return Convert.ToDateTime(DoubleValue); }
        public decimal ToDecimal(IFormatProvider provider) { return Convert.ToDecimal(DoubleValue); }
        public double ToDouble(IFormatProvider provider) { return DoubleValue; }
        public short ToInt16(IFormatProvider provider) { return Convert.ToInt16(DoubleValue); }
        /// <summary>
        /// Convert rounds a double to the nearest integer, ties to even (2.5 gives 2, 3.5 gives 4),
        /// and throws OverflowException outside the target range.
        /// </summary>
        public int ToInt32(IFormatProvider provider) { return Convert.ToInt32(DoubleValue); }
        public long ToInt64(IFormatProvider provider) { return Convert.ToInt64(DoubleValue); }
        public sbyte ToSByte(IFormatProvider provider) { return Convert.ToSByte(DoubleValue); }
        public float ToSingle(IFormatProvider provider) { return Convert.ToSingle(DoubleValue); }
        /// <summary>
        /// Returns the written text and ignores the provider.
        /// </summary>
        public string ToString(IFormatProvider provider) { return _text; }
        public object ToType(Type conversionType, IFormatProvider provider) { return Convert.ChangeType(DoubleValue, conversionType, provider); }
        public ushort ToUInt16(IFormatProvider provider) { return Convert.ToUInt16(DoubleValue); }
        public uint ToUInt32(IFormatProvider provider) { return Convert.ToUInt32(DoubleValue); }
        public ulong ToUInt64(IFormatProvider provider) { return Convert.ToUInt64(DoubleValue); }
        #endregion
    }

    /// <summary>
    /// Variable "$name" (par., cfg., var. prefixes); the parser looks its value up.
    /// </summary>
    public class VariableOperand : Operand
    {
        public VariableOperand(string name)
            : base("$" + name)
        {
            // Name lacks the dollar sign that Value and StringValue carry: "$par.x" gives Name
            // "par.x" and StringValue "$par.x".
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class OperandProvider
    {
        /// <summary>
        /// Operand for a token or a value: "$x" is a variable, a number (with a pending unary
        /// sign from the context) a digit operand, other text a string; other objects are kept.
        /// </summary>
        public static Operand CreateOperand(object value, IBaseShopManager shopManager, ParserContext context)
        {
            // The order matters. An operand is returned as it is, and null becomes an empty
            // NullOperand. The numeric CLR types become numbers with invariant text and take the
            // pending sign, and any other non-string object is wrapped unchanged.
            if (value is Operand) return (Operand)value;
            if (value == null) return new NullOperand(string.Empty);
            if (value is bool) return new BoolOperand((bool)value);
            if (value is int || value is long || value is short || value is byte || value is double || value is float || value is decimal)
                return createDigit(Convert.ToDouble(value, CultureInfo.InvariantCulture), Convert.ToString(value, CultureInfo.InvariantCulture), context);
            string s = value as string;
            if (s == null) return new Operand(value);

            // A lone "$" has length 1 and is not a variable, so it goes on to the number test and
            // otherwise becomes a string.
            if (s.Length > 1 && s[0] == '$')
                return new VariableOperand(s.Substring(1));
            if (Parser.isDigit(s, shopManager))
                return createDigit(ToDouble(s), s, context);
            return new StringOperand(s);
        }

        private static Operand createDigit(double value, string text, ParserContext context)
        {
            if (context != null)
            {
                // Clearing the flag here means a pending plus sign is dropped by the first number
                // that follows it.
                context.TokenIsPositive = false;
                if (context.TokenIsNegative)
                {
                    context.TokenIsNegative = false;
                    // The text is flipped along with the value: with the flag set, "3" becomes -3
                    // shown as "-3", and "-3" becomes 3 shown as "3".
                    return new DigitOperand(-value, text.StartsWith("-") ? text.Substring(1) : "-" + text);
                }
            }
            return new DigitOperand(value, text);
        }

        public static Operand CreateNOOPOperand(string value)
        {
            return new NOOPOperand(value);
        }

        /// <summary>
        /// Text of both operands joined into one string operand.
        /// </summary>
        public static Operand JoinOperands(Operand operand1, Operand operand2)
        {
            // The written texts are joined: a number written "1,5" and "kg" give "1,5kg".
            return new StringOperand(operand1.StringValue + operand2.StringValue);
        }

        /// <summary>
        /// Number written with '.' or ',' as the decimal separator.
        /// </summary>
        internal static double ToDouble(string text)
        {
            // Commas are turned into dots before an invariant parse, so "1,5" gives 1.5. Thousands
            // separators are not allowed: "1,234.5" becomes "1.234.5" and Double.Parse throws
            // FormatException.
            return Double.Parse(text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        internal static bool IsNumeric(Operand operand)
        {
            if (operand is DigitOperand) return true;
            // Only a string value can count as a number besides a DigitOperand; bool, null and
            // other objects never do.
            string s = operand.Value as string;
            return s != null && Parser.isDigit(s.Trim(), null);
        }

        internal static double GetDouble(Operand operand)
        {
            if (operand is DigitOperand) return ((DigitOperand)operand).DoubleValue;
            // A non-number operand is parsed from its text, so "-", "*", "/" and "%" on text that
            // is not a number throw FormatException.
            return ToDouble(operand.StringValue);
        }

        internal static bool GetBool(Operand operand)
        {
            // Null operands and NullOperand are false; text counts as true only for "1" or "true"
            // in any case, so "yes" and "2" are false.
            if (operand == null || operand.Value == null) return false;
            if (operand.Value is bool) return (bool)operand.Value;
            if (operand is DigitOperand) return ((DigitOperand)operand).DoubleValue != 0;
            string s = operand.StringValue.Trim();
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
    #endregion

    #region Operators
    /// <summary>
    /// Operator of a parsed expression, known by its symbol.
    /// </summary>
    public abstract class Operator
    {
        private string _symbol;

        protected Operator(string symbol)
        {
            _symbol = symbol;
        }

        public object Value
        {
            get { return _symbol; }
        }

        public string StringValue
        {
            get { return _symbol; }
        }

        public virtual object Eval(Operand operand)
        {
            // The base Eval overloads throw, and each subclass overrides only the arity it
            // supports; the one-operand overload reports that the operator is binary.
            throw new InvalidOperationException("Operator '" + _symbol + "' needs two operands");
        }

        public virtual object Eval(Operand operand1, Operand operand2)
        {
            throw new InvalidOperationException("Operator '" + _symbol + "' needs one operand");
        }

        public override string ToString()
        {
            return _symbol;
        }
    }

    /// <summary>
    /// "!" logical not, "_" unary minus.
    /// </summary>
    public class MonadicOperator : Operator
    {
        public MonadicOperator(string symbol)
            : base(symbol)
        {
        }

        public override object Eval(Operand operand)
        {
            // Any symbol other than "!" is treated as unary minus; CreateOperator builds this
            // class only for "!" and "_".
            if (StringValue == "!")
                return new BoolOperand(!OperandProvider.GetBool(operand));
            // "_" applied to "2" gives -2, shown as "-2".
            return new DigitOperand(-OperandProvider.GetDouble(operand));
        }
    }

    /// <summary>
    /// Arithmetic (+ - * / %; + joins text that is not a number), "#" joining text, comparisons
    /// (numbers when both sides are numbers, text otherwise) and the logical "&amp;&amp;", "||".
    /// </summary>
    public class BinaryOperator : Operator
    {
        public BinaryOperator(string symbol)
            : base(symbol)
        {
        }

        public override object Eval(Operand operand1, Operand operand2)
        {
            string op = StringValue;
            // The check is made once, but only "+" and the comparisons use it; "-", "*", "/" and
            // "%" parse both sides anyway. Example: "2" + "3" gives 5, while "a" + 3 gives "a3".
            bool numeric = OperandProvider.IsNumeric(operand1) && OperandProvider.IsNumeric(operand2);
            switch (op)
            {
                case "#":
                    return new StringOperand(operand1.StringValue + operand2.StringValue);
                case "+":
                    if (!numeric) return new StringOperand(operand1.StringValue + operand2.StringValue);
                    return new DigitOperand(OperandProvider.GetDouble(operand1) + OperandProvider.GetDouble(operand2));
                case "-":
                    return new DigitOperand(OperandProvider.GetDouble(operand1) - OperandProvider.GetDouble(operand2));
                case "*":
                    return new DigitOperand(OperandProvider.GetDouble(operand1) * OperandProvider.GetDouble(operand2));
                case "/":
                    return new DigitOperand(OperandProvider.GetDouble(operand1) / OperandProvider.GetDouble(operand2));
                case "%":
                    return new DigitOperand(OperandProvider.GetDouble(operand1) % OperandProvider.GetDouble(operand2));
                case "&&":
                    return new BoolOperand(OperandProvider.GetBool(operand1) && OperandProvider.GetBool(operand2));
                case "||":
                    return new BoolOperand(OperandProvider.GetBool(operand1) || OperandProvider.GetBool(operand2));
            }

            // Numeric comparison puts "9" below "10", but if either side is not a number the
            // ordinal text comparison puts "10" below "9".
            int cmp = numeric
                ? OperandProvider.GetDouble(operand1).CompareTo(OperandProvider.GetDouble(operand2))
                : string.CompareOrdinal(operand1.StringValue, operand2.StringValue);
            switch (op)
            {
                case "=":
                case "==":
                    return new BoolOperand(cmp == 0);
                case "<>":
                case "!=":
                    return new BoolOperand(cmp != 0);
                case "<":
                    return new BoolOperand(cmp < 0);
                case ">":
                    return new BoolOperand(cmp > 0);
                case "<=":
                    return new BoolOperand(cmp <= 0);
                case ">=":
                    return new BoolOperand(cmp >= 0);
            }
            // Reached only by a BinaryOperator built with a symbol that none of the cases above
            // handle.
            throw new InvalidOperationException("Unknown operator '" + op + "'");
        }
    }

    /// <summary>
    /// "shop" of a shop tag; the parser calls the tag when it meets it.
    /// </summary>
    public class ShopOperator : Operator
    {
        /// <summary>
        /// Neither Eval overload is overridden here, so evaluating this operator throws.
        /// </summary>
        public ShopOperator()
            : base("shop")
        {
        }
    }

    public static class OperatorProvider
    {
        /// <summary>
        /// Priorities, higher binds tighter; "shop" is the lowest, so a whole tag comes first.
        /// </summary>
        private static readonly Dictionary<string, int> _priorities = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "shop", 0 },
            { "||", 1 },
            { "&&", 2 },
            { "=", 3 }, { "==", 3 }, { "<>", 3 }, { "!=", 3 }, { "<", 3 }, { ">", 3 }, { "<=", 3 }, { ">=", 3 },
            { "+", 4 }, { "-", 4 }, { "#", 4 },
            { "*", 5 }, { "/", 5 }, { "%", 5 },
            { "!", 6 }, { "_", 6 }
        };

        public static bool IsOperator(string token)
        {
            // Brackets and comma count as operators here but have no priority and cannot be
            // created by CreateOperator. The lookup ignores case, so "SHOP" counts too.
            return token == "(" || token == ")" || token == "," || _priorities.ContainsKey(token);
        }

        /// <summary>
        /// No operator is taken as text after a parameter name; text holding operator characters
        /// is written quoted.
        /// </summary>
        public static bool IsIgnoredOperator(string parameterName, string token)
        {
            // Returns false for every argument.
            return false;
        }

        public static bool IsHigherPriority(string operator1, string operator2)
        {
            // Symbols not in the table rank -1, below "shop". Example: IsHigherPriority("*", "+")
            // is 5 > 4, true; "+" and "#" are equal at 4.
            return getPriority(operator1) > getPriority(operator2);
        }

        public static bool IsLowerPriority(string operator1, string operator2)
        {
            return getPriority(operator1) < getPriority(operator2);
        }

        public static bool IsEqualPriority(string operator1, string operator2)
        {
            return getPriority(operator1) == getPriority(operator2);
        }

        private static int getPriority(string op)
        {
            int priority;
            return _priorities.TryGetValue(op, out priority) ? priority : -1;
        }

        /// <summary>
        /// Creating "shop" marks the parser's expression as a shop tag.
        /// </summary>
        public static Operator CreateOperator(object op, Parser parser)
        {
            // The symbol is trimmed, so " + " is taken as "+".
            string symbol = op.ToString().Trim();
            if (symbol.Equals("shop", StringComparison.OrdinalIgnoreCase))
            {
                // A side effect on the parser; a null parser still gets the operator.
                if (parser != null) parser.IsShopTag = true;
                return new ShopOperator();
            }
            // "!" and "_" are also in the priority table, so they must be caught here before the
            // table test would make them binary.
            if (symbol == "!" || symbol == "_")
                return new MonadicOperator(symbol);
            if (_priorities.ContainsKey(symbol))
                return new BinaryOperator(symbol);
            throw new ArgumentException("Unknown operator '" + symbol + "'");
        }
    }

    /// <summary>
    /// Operators of a search phrase: brackets and the EnumBindOperator names.
    /// </summary>
    public static class BINDOperatorProvider
    {
        public static bool IsBINDOperator(string token)
        {
            // Enum.IsDefined with a string matches member names case-sensitively. Upper-casing the
            // token lets "and" match a member named "AND", but it never matches a member whose
            // name has lower-case letters.
            return token == "(" || token == ")" || Enum.IsDefined(typeof(EnumBindOperator), token.ToUpper());
        }
    }
    #endregion
}
