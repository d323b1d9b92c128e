using System;
using System.Configuration;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.ShopManager
{
    public class Parser : IInshopParser
    {
        IBaseShopManager shopManager = null;
        InShopModuleInfrastructure infrastructure = null;

        private bool TokenIsNegative
        {
            get
            {
                return this.Context.TokenIsNegative;
            }
            set
            {
                this.Context.TokenIsNegative = value;
            }
        }

        private bool TokenIsPositive
        {
            get
            {
                return this.Context.TokenIsPositive;
            }
            set
            {
                this.Context.TokenIsPositive = value;
            }
        }

        public Parser()
        {
            this.Context = new ParserContext();
        }

        public Parser(InShopModuleInfrastructure infrastructure)
        {
            this.infrastructure = infrastructure;
            this.shopManager = infrastructure.BaseShopManager;

            this.Context = new ParserContext();
        }

        public Parser(ShopManager shopManager)
        {
            this.Context = new ParserContext();
            this.shopManager = shopManager;
            if (!fastParsingEnabled.HasValue)
            {
                if (shopManager.Page != null)
                {
                    if (shopManager.Page is ShopBasePage)
                    {
                        fastParsingEnabled = asBool(System.Web.Configuration.WebConfigurationManager.AppSettings["Parser.FastParsingEnabled"], true);
                    }
                }
            }

            if (!tagNestingEnabled.HasValue)
            {
                if (shopManager.Page != null)
                {
                    if (shopManager.Page is ShopBasePage)
                    {
                        tagNestingEnabled = asBool(System.Web.Configuration.WebConfigurationManager.AppSettings["Parser.TagNestingEnabled"], false);
                    }
                }
            }
        }

        public Parser(ShopManager shopManager, bool checkPreComp)
        {
            this.Context = new ParserContext();

            this.shopManager = shopManager;
            this.checkTagPrecompilability = checkPreComp;

            if (!fastParsingEnabled.HasValue)
            {
                if (shopManager.Page != null)
                {
                    if (shopManager.Page is ShopBasePage)
                    {
                        fastParsingEnabled = asBool(System.Web.Configuration.WebConfigurationManager.AppSettings["Parser.FastParsingEnabled"], true);
                    }
                }
            }

            if (!tagNestingEnabled.HasValue)
            {
                if (shopManager.Page != null)
                {
                    if (shopManager.Page is ShopBasePage)
                    {
                        tagNestingEnabled = asBool(System.Web.Configuration.WebConfigurationManager.AppSettings["Parser.TagNestingEnabled"], false);
                    }
                }
            }
        }

        static Parser()
        {
            /* short hands for academic titles */
            titleParts = new string[] { "ph", "ph.d", "ph.d.", "rndr", "judr", "pharmdr", "rsdr", "ing", "arch", "mudr", "mddr", "msdr", "mvdr", "mga", "mgr", "thdr", "paeddr", "rcdr", "dr", "ak", "arch", "soch", "akad", "mal", "msc", "bc", "doc", "prof", "csc", "brig", "gen" };

            /* The list is not the complete set of shorthands used in the Czech language. */
            shortHands = new string[] { "svob", "des", "mjr", "gen", "pplk", "rtn", "por", "ppor", "plk", "tit", "zkr", "str", "atd", "apod", "etc", "aj", "stř", "chem", "mn", "ž", "m", "bud", "násl", "jm", "mj", "os", "odb", "podst", "příd", "příjm", "příč", "srov", "viz", "s", "st", "tj", "tzv", "vl", "zn", "spis", "zvl" };

            digits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

            _locker = new object();

            _operatorChars = new char[] { ' ', '=', '|', '&', '<', '>', '!', '+', '-', '*' }; 

            _regExCache = new Dictionary<string, Regex>();
        }

        public bool IsShopTag = false;
        private bool checkTagPrecompilability = false;

        #region Statics
        private static bool? fastParsingEnabled = null;
        private static bool? tagNestingEnabled = null;
        private static string[] titleParts;
        private static string[] shortHands;
        private static char[] digits;
        private static char[] _operatorChars;
        #endregion

        #region Internals and internal helper methods
        internal ParserContext Context { get; set; }


        private bool _splitNumbersByDots = false;
        public bool SplitNumbersByDots
        {
            get
            {
                return _splitNumbersByDots;
            }
            set
            {
                _splitNumbersByDots = value;
            }
        }

        private bool? _quotingEnabled = null;

        /// <summary>
        /// Represent the property activating the string quoting in parser operations.
        /// </summary>
        public bool QuotingEnabled
        {
            get
            {
                if (_quotingEnabled.HasValue) return _quotingEnabled.Value;

                _quotingEnabled = getWebConfigAsBool("Parser.QuotingEnabled", true);
                return _quotingEnabled.Value;
            }
        }

        private static bool getWebConfigAsBool(string name, bool defValue)
        {
            object value = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (value != null)
            {
                if (value is string)
                {
                    string t_value = value.ToString();
                    if (t_value == "1" || t_value.ToLower() == "true") return true;
                    if (t_value == "0" || t_value.ToLower() == "false") return false;
                }
            }

            return defValue;
        }

        private bool? _variableCascading = null;
        /// <summary>
        /// Determines if cascading should be applied on variable value detection
        /// </summary>
        public bool VariableOperandCascading
        {
            get
            {
                if (_variableCascading.HasValue) return _variableCascading.Value;

                _variableCascading = getWebConfigAsBool("Parser.VariableOperandCascading", true);
                return _variableCascading.Value;
            }
        }
        #endregion

        #region Evaluate(object expression)
        /// <summary>
        ///     Evaluates expression like "[Operand] [Operator] [Operand]"
        /// </summary>
        /// <param name="expression">"[Operand] [Operator] [Operand]" expression</param>
        /// <returns></returns>
        public object Evaluate(object expression)
        {
            //	parse first using regular expression to find
            //	any known operators and corresponding operands

            string t_expr = String.Empty;
            if (expression is string)
                t_expr = (string)expression;
            else
                t_expr = expression.ToString();
            Regex regexSplit = Parser.GetRegEx("OPERATORS", this.shopManager);
            string[] arrSplit = null;
            arrSplit = regexSplit.Split(t_expr);
            if (arrSplit.Length == 3)
            {
                Operand o1 = OperandProvider.CreateOperand(arrSplit[0], this.shopManager, this.Context);
                Operand o2 = OperandProvider.CreateOperand(arrSplit[2], this.shopManager, this.Context);
                Operator op = OperatorProvider.CreateOperator(arrSplit[1], this);
                return op.Eval(o1, o2);
            }
            else
                return this.Parse(t_expr);
        }
        #endregion

        #region Evaluate(object operand1, object operand2, object objOperator)
        /// <summary>
        ///     Evaluates expression for two operands and one operator
        /// </summary>
        /// <param name="operand1">Operand 1</param>
        /// <param name="operand2">Operand 2</param>
        /// <param name="objOperator">Operator</param>
        /// <returns></returns>
        public object Evaluate(object operand1, object operand2, object objOperator)
        {
            Operand o1 = OperandProvider.CreateOperand(operand1, this.shopManager, this.Context);
            Operand o2 = OperandProvider.CreateOperand(operand2, this.shopManager, this.Context);
            Operator op = OperatorProvider.CreateOperator(objOperator, this);
            return op.Eval(o1, o2);
        }
        #endregion

        #region Parse(object expression)
        /// <summary>
        ///     Parses and Evaluates the expression like (((5+5)/2)*10)-100
        /// </summary>
        /// <param name="expression">expression to Parse</param>
        /// <returns>The value of <paramref name="expression"/></returns>
        public object Parse(object expression)
        {
            string t_expr = String.Empty;
            if (expression is string)
                t_expr = (string)expression;
            else
                t_expr = expression.ToString();

            t_expr = t_expr.Replace('"', ' ').Trim();

            ArrayList arrExpr = ParseToRPN(t_expr);
            return EvaluateFromRPN(arrExpr);
        }

        /// <summary>
        ///     Try to parse and evaluate expression. No exception thrown.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool TryParse(object expression, out object result)
        {
            try
            {
                result = EvaluateFromRPN(ParseToRPN(expression.ToString().Replace('"', ' ').Trim()));
                return true;
            }
            catch (Exception e)
            {
                result = null;
                if (this.infrastructure != null)
                    if (this.infrastructure.BaseShopManager != null)
                        this.infrastructure.BaseShopManager.SetLastError(e);
                return false;
            }
        }

        public bool TryParse(object expression, ParseType parseType, out object result)
        {
            try
            {
                result = Parse(expression, parseType);
                return true;
            }
            catch (Exception e)
            {
                result = null;
                if (this.infrastructure != null)
                    if (this.infrastructure.BaseShopManager != null)
                        this.infrastructure.BaseShopManager.SetLastError(e);
                return false;
            }
        }

        /// <summary>
        /// Provede parsing jako by text nebo záměr parsování expression
        /// </summary>
        /// <param name="expression">Výraz ke zparsování jako text</param>
        /// <param name="parseType">Styl zaparsování textu</param>
        /// <returns>Výsledek zparsování expressionu</returns>
        public object Parse(object expression, ParseType parseType)
        {
            switch (parseType)
            {
                case ParseType.Text:
                    return ParseText(expression);

                case ParseType.SearchPhrase:
                    return ParseRegText(expression);

                case ParseType.Math:
                    return Evaluate(expression);

                case ParseType.Other:
                    return Parse(expression);

                case ParseType.Html:
                    return ParseHtml(expression);

                case ParseType.HtmlHead:
                    return ParseHtmlHead(expression);

                default:
                    return Parse(expression);
            }
        }
        #endregion

        #region Parse(object expression, SearchType searchType)

        /// <summary>
        /// Provede parsování pro dotazovací klauzuli fulltext
        /// </summary>
        /// <param name="expression">Výraz k zparsování jako klauzule dotazu</param>
        /// <param name="searchType">Styl zaparsování výrazu do dotazu</param>
        /// <returns>Parsovaný obsah</returns>
        public object Parse(object expression, SearchType searchType)
        {
            return Parse(expression, searchType, true);
        }


        /// <summary>
        /// Provede parsování pro dotazovací klauzuli fulltext
        /// </summary>
        /// <param name="expression">Výraz k zparsování jako klauzule dotazu</param>
        /// <param name="searchType">Styl zaparsování výrazu do dotazu</param>
        /// <returns>Parsovaný obsah</returns>
        public object Parse(object expression, SearchType searchType, bool CacheEnabled)
        {
            switch (searchType)
            {
                case SearchType.ALLWORDSBEGIN:
                case SearchType.EXACTPHRASE:
                case SearchType.ANYWORD:
                case SearchType.WildcardWord:
                case SearchType.NEARANDWordTotal20:
                case SearchType.NEARWord50Order:
                case SearchType.NEARWord200Any:
                case SearchType.WildcardWordInSpecifiedOrder:
                case SearchType.FREETEXT:
                case SearchType.WildcardWordWithAnyPrefixAndSuffix:
                case SearchType.WordsBeginingWithTheWord:
                    return ParseSpecialPhrases(expression, searchType, BusinessLayer.DynSql.EnumBindOperator.EMPTY, CacheEnabled);
                case SearchType.ANDONLY:
                    return ParseSpecialPhrases(expression, searchType, BusinessLayer.DynSql.EnumBindOperator.EMPTY);
                case SearchType.ANDOVERRIDE:
                    return ParseSpecialPhrases(expression, searchType, BusinessLayer.DynSql.EnumBindOperator.EMPTY);
                case SearchType.ORANDOVERRIDE:
                    return ParseSpecialPhrases(expression, searchType, BusinessLayer.DynSql.EnumBindOperator.OR);
                case SearchType.FORMSOF:
                    return ParseSearchPhrase(expression, "{0}", CacheEnabled);
                default:
                    return ParseSearchPhrase(expression, CacheEnabled);
            }
        }
        #endregion

        #region ParseText(object expression)
        private object ParseText(object expression)
        {
            string expressionHashCode = getExpressionHashCode(expression);
            ArrayList arrItems = LoadArrayListFromCache(expressionHashCode);

            StringBuilder result = new StringBuilder();
            if (arrItems == null)
            {
                arrItems = new ArrayList();
                string[] separators = new string[] { "shop:", "&" };
                bool breakProcessing = true;

                arrItems.Add(expression.ToString());
                string[] strSeparator = new string[1];
                ArrayList newItems = new ArrayList();

               
               foreach (string separator in separators)
                {
                    strSeparator[0] = separator;
                    newItems.Clear();

                    foreach (string str in arrItems)
                    {
                        bool respectBracketing = false;
                        if (tagNestingEnabled.HasValue) respectBracketing = tagNestingEnabled.Value;
                        object[] splitItems = splitBy(str, separator, respectBracketing);
                        string[] splitItems2 = (string[])splitItems;
                        if (respectBracketing)
                        {
                            splitItems2 = splitBy(str, separator, false);
                            System.Diagnostics.Debug.Assert(splitItems.Length == splitItems2.Length, "selhala kontrola parseru");                            
                        }
                        if (!(splitItems.Length == splitItems2.Length))
                        {
                            bool bracketsOk = false;
                            if (splitItems2.Length > splitItems.Length)
                            {
                                bracketsOk = !checkBrackets(splitItems2);
                            }
                            if (!bracketsOk)
#if DEBUG
                                throw new ArgumentException("Selhala kontrola parseru pro výraz: " + str);
#else
                                throw new ArgumentException("Error of pars check for statement: " + str);
#endif
                        }
                        else
                            if (respectBracketing) splitItems = splitItems2;


                        if (splitItems.Length > 1)
                        {
                            string t_output = string.Empty;
                            for (int i = 0; i < splitItems.Length; i++)
                            {
                                if (respectBracketing && splitItems.Length == splitItems2.Length)
                                {
                                    System.Diagnostics.Debug.Assert((splitItems[i].Equals(splitItems2[i])), "selhala kontrola parseru");
                                    if (!(((string)splitItems[i]).Equals(splitItems2[i])))
#if DEBUG
                                        throw new ArgumentException("Selhala kontrola parseru pro výraz: " + str);
#else
                                        throw new ArgumentException("Error of pars check for statement: " + str);
#endif
                                }
                                newItems.Add(t_output + splitItems[i].ToString());
                                if (i < splitItems.Length - 1)
                                    t_output = separator;
                            }
                        }
                        else
                        {
                            newItems.Add(str);
                            if (separator.CompareTo("shop:") == 0) breakProcessing = false;
                        }
                    }
                    arrItems.Clear();
                    arrItems.AddRange(newItems);
                    if (!breakProcessing) break;
                }
                SaveArrayListToCache(expressionHashCode, arrItems);
            }

            object objResult = null;
            foreach (string t_piece in arrItems)
            {
                if (t_piece.StartsWith("shop:", StringComparison.OrdinalIgnoreCase))
                {
                    objResult = this.Parse(t_piece, ParseType.Other);
                    if (objResult != null)
                        result.Append(objResult.ToString());
                    else
                        result.Append(string.Empty);
                }
                else
                    result.Append(t_piece);
            }
            return result.ToString();
        }

        private string getExpressionHashCode(object expression)
        {
            if (expression == null) return "0";

            string t_expr = expression.ToString();
            if (t_expr.Length > 5) return t_expr.Substring(0, 5) + t_expr.GetHashCode();
            else return t_expr + t_expr.GetHashCode();
        }

        private bool checkBrackets(string[] items)
        {
            foreach (string line in items)
            {
                if (!checkBrackets(line)) return false;
            }

            return true;
        }

        private bool checkBrackets(string line)
        {
            if (String.IsNullOrEmpty(line)) return true;

            int bracketCount = 0;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '(') bracketCount++;
                else if (c == ')' && bracketCount > 0) bracketCount--;
            }

            return bracketCount == 0;
        }

        private static string[] splitBy(string line, string separator, bool respectBracketing)
        {
            string[] results;

            if (!respectBracketing || String.IsNullOrEmpty(line))
            {
                string[] s_sep = new string[] { separator };
                results = line.Split(s_sep, StringSplitOptions.None);
            }
            else
            {
                List<string> items = new List<string>();
                int bracketingCount = 0;
                Tokenizer tokenizer = new Tokenizer(line);
                string buffer = string.Empty;
                Token prevToken = null;
                bool isTagSeparator = separator == "shop:";

                foreach(Token token in tokenizer)
                {
                    string value = token.Value;
                    if (prevToken != null)
                        value = prevToken.Value + value;

                    if (token.Value == "(")
                    {
                        bracketingCount++;
                        buffer += token.Value;
                    }
                    else if (token.Value == ")" && bracketingCount > 0)
                    {
                        bracketingCount--;
                        buffer += token.Value;
                    }
                    else if (token.Value.ToLower() == separator && bracketingCount == 0)
                    {
                        items.Add(buffer);
                        buffer = string.Empty;
                    }
                    else if (isTagSeparator && value.ToLower() == separator && bracketingCount == 0)
                    {
                        if (buffer.EndsWith("shop"))
                        {
                            buffer = buffer.Substring(0, buffer.Length - 4);
                        }
                        items.Add(buffer);
                        buffer = string.Empty;
                    }
                    else if (isTagSeparator && token.Value == ":" && value.EndsWith("shop:") && bracketingCount == 0)
                    {
                        if (buffer.EndsWith("shop"))
                        {
                            buffer = buffer.Substring(0, buffer.Length - 4);
                        }
                        items.Add(buffer);
                        buffer = string.Empty;
                    }
                    else
                        buffer += token.Value;

                    prevToken = token;

                }
                if (!String.IsNullOrEmpty(buffer)) items.Add(buffer);
                results = items.ToArray();
            }

            return results;
        }

        /// <summary>
        /// Splits the text into sentences. Academic titles, shorthands and numbers are respected.
        /// </summary>
        /// <param name="line">Text to split</param>
        /// <param name="maxCount">Maximum count of sentences</param>
        /// <param name="options">Splitting options</param>
        /// <param name="shortened">True if the text was shortened</param>
        /// <returns>Array of sentences</returns>
        public static string[] SplitSentences(string line, int maxCount, SentenceSplitOptions options, out bool shortened)
        {
            shortened = false;
            string[] results;
            List<string> sentences = new List<string>();
            string[] separators = new string[] { " ", ":", "(", ")", ",", "+", "-", "*", "/", "%", "<>", "<=", ">=", "=", "<", ">", "!", "&&", "||", "&", "_", ".", "?", "[", "]", "…" };
            Tokenizer tokenizer = new Tokenizer(line, separators);
            string buffer = string.Empty;
            Token prevToken = null;
            Token prevToken2 = null;
            Token prevToken3 = null;
            int processedLength = 0;
            bool academicTitle = false;
            bool lastIsNumber = false;
            bool lastIsShorthand = false;

            for (int i = 0; i < tokenizer.TokensCount; i++)
            {
                Token token = tokenizer.GetToken(i);
                if (String.IsNullOrEmpty(token.Value)) continue;

                string value2 = token.Value;
                if (prevToken != null)
                    value2 = prevToken.Value + value2;
                string value3 = value2;
                if (prevToken2 != null)
                    value3 = prevToken2.Value + value3;
                string value = token.Value;

                if ((isSentenceSeparator(value) || isSentenceSeparator(value2) || isSentenceSeparator(value3)) && buffer.Trim().Length > options.MinSentenceLen)
                {
                    buffer += token.Value;
                    if (!academicTitle && !lastIsShorthand)
                    {
                        Token nextToken = tokenizer.GetToken(i + 1);
                        if (nextToken != null && nextToken.Value == string.Empty)
                            nextToken = tokenizer.GetToken(i + 2);

                        bool split = !options.SpaceBetweenSentencesRequired || nextToken == null || startsWithWhiteSpace(nextToken.Value);
                        if (split && !options.SplitNumbers && lastIsNumber)
                            split = false;

                        if (split)
                        {
                            sentences.Add(buffer);
                            processedLength += buffer.Length;
                            processedLength++;
                            buffer = string.Empty;
                            if (sentences.Count == maxCount && processedLength < line.Length - 10)
                            {
                                shortened = true;
                                break;
                            }
                        }
                    }
                    academicTitle = false;
                }
                else
                {
                    buffer += token.Value;
                    if (!academicTitle && (isAcademicTitlePart(token.Value) || isAcademicTitlePart(value2) || isAcademicTitlePart(value3)))
                        academicTitle = true;
                    lastIsNumber = isNumber(token.Value);
                    lastIsShorthand = isShorthand(token.Value);
                }

                prevToken3 = prevToken2;
                prevToken2 = prevToken;
                prevToken = token;
            }
            if (!String.IsNullOrEmpty(buffer)) sentences.Add(buffer);
            results = sentences.ToArray();

            return results;
        }

        private static bool startsWithWhiteSpace(string value)
        {
            if (String.IsNullOrEmpty(value)) return false;

            return isWhiteSpace(value[0]);
        }

        private static bool isWhiteSpace(char c)
        {
            switch (c)
            {
                case ' ':
                case '\r':
                case '\n':
                case '\t':
                    return true;
                default:
                    return false;
            }
        }

        private static bool isWhiteSpace(string text)
        {
            foreach (char c in text)
            {
                if (!isWhiteSpace(c)) return false;
            }
            return true;
        }

        private static bool isSentenceSeparator(string word)
        {
            return word == "." || word == "?" || word == "!" || word == "…]" || word == "…" || word == "&#8230;" || word == "&#8230;]";
        }

        private static bool isAcademicTitlePart(string word)
        {
            return Array.IndexOf<string>(titleParts, word.ToLower()) != -1;
        }

        private static bool isShorthand(string word)
        {
            return Array.IndexOf<string>(shortHands, word.ToLower()) != -1;
        }

        private static bool isNumber(string word)
        {
            int t_num;
            return int.TryParse(word, out t_num);
        }

        /// <summary>
        /// Parses the text containing shop tags. Only the shop tags are evaluated.
        /// </summary>
        /// <param name="expr">Text to parse</param>
        /// <returns>Parsed text or the result of the single shop tag</returns>
        private object ParseRegText(object expr)
        {
            StringBuilder result = new StringBuilder();
            string t_expr;
            if (expr is string)
                t_expr = (string)expr;
            else
                t_expr = expr.ToString();

            string[] parts = null;
            if (t_expr.IndexOf("||") > -1 || t_expr.IndexOf("&&") > -1)
            {
                parts = new string[] { t_expr };
            }
            else
            {
                bool singleTag = false;
                if (t_expr.StartsWith("shop:", StringComparison.OrdinalIgnoreCase))
                {
                    int bracketPos = t_expr.IndexOf('(');
                    if (bracketPos > 0)
                    {
                        string t_tagName = t_expr.Substring(0, bracketPos);
                        if (t_tagName.IndexOf(' ') == -1)
                        {
                            string t_params = t_expr.Substring(bracketPos);
                            if (t_params.EndsWith(")") && t_params.IndexOf("shop:", StringComparison.OrdinalIgnoreCase) == -1)
                            {
                                singleTag = true;
                                parts = new string[] { t_expr };
                            }
                        }
                    }
                }

                bool splitRequired = !singleTag;
                Dictionary<string, string[]> splitCache = null;
                if (!singleTag)
                {
                    if (this.infrastructure != null)
                        splitCache = this.infrastructure.BaseShopManager.PageCache["Parser.rxShopSplitCache"] as Dictionary<string, string[]>;
                    else if (this.shopManager != null)
                        splitCache = this.shopManager.PageCache["Parser.rxShopSplitCache"] as Dictionary<string, string[]>;

                    if (splitCache == null)
                    {
                        splitCache = new Dictionary<string, string[]>();
                        if (this.infrastructure != null)
                            this.infrastructure.BaseShopManager.PageCache.Add("Parser.rxShopSplitCache", splitCache);
                        else if (this.shopManager != null)
                            this.shopManager.PageCache.Add("Parser.rxShopSplitCache", splitCache);
                    }

                    if (splitCache.ContainsKey(t_expr))
                    {
                        parts = splitCache[t_expr];
                        splitRequired = false;
                    }
                }

                if (splitRequired)
                {
                    Regex rxShopSplit = new Regex("(                     shop:  \\w+             \\(                      (?>                       [^()]+              |                       \\( (?<DEPTH>)       |                       \\) (?<-DEPTH>)    )*                    (?(DEPTH)(?!))      \\)                   )                     ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
                    if (!fastParsingEnabled.HasValue || !fastParsingEnabled.Value)
                        parts = rxShopSplit.Split(t_expr);
                    else
                        parts = splitByShopTag(t_expr, true, true);

                    if (splitCache != null) splitCache.Add(t_expr, parts);
                }
            }

            object t_result = null;
            bool singleResult = false;
            if (parts.Length == 1 || (parts.Length == 2 && String.IsNullOrEmpty(parts[1])))
                singleResult = true;

            foreach (string t_part in parts)
            {
                if (t_part == string.Empty) continue;

                if (getIsShopTag(t_part))
                {
                    t_result = this.Parse(t_part, ParseType.Other);
                    if (singleResult) return t_result;
                    if (t_result != null) result.Append(t_result.ToString());
                }
                else
                    result.Append(t_part);
            }
            return result.ToString();
        }

        private bool getIsShopTag(string str)
        {
            if (String.IsNullOrEmpty(str)) return false;
            if (str.Length < 6) return false;
            if (str.IndexOf(':') == -1) return false;

            if (str.StartsWith("shop:", StringComparison.OrdinalIgnoreCase))
            {
                string[] parts = splitByShopTag(str, false, true);
                if (parts.Length == 1) return true;
            }

            Regex rx = Parser.GetRegEx("ISSHOPTAG", this.shopManager);
            return rx.IsMatch(str);
        }

        private static bool IsEqualArray(string[] arr1, string[] arr2)
        {
            int offset = 0;
            if (arr1.Length > 0 && arr1.Length == arr2.Length + 1)
            {
                if (arr1[0] == "" && arr2[0] != string.Empty)
                    offset = 1;
            }

            if (offset == 0 && arr1.Length != arr2.Length) return false;

            for (int i = offset; i < arr1.Length; i++)
            {
                if (arr1[i] != arr2[i - offset]) return false;
            }
            return true;
        }

        private bool asBool(object value)
        {
            return asBool(value, false);
        }

        private bool asBool(object value, bool defValue)
        {
            if (value == null) return defValue;
            if (value is bool) return (bool)value;

            string t_value = value.ToString();
            if (t_value == "1") return true;
            if (t_value == "0") return false;

            bool t_result;
            if (bool.TryParse(t_value, out t_result)) return t_result;

            return defValue;
        }
        #endregion

        #region ParseHtml(object expression)
        private object ParseHtml(object expression)
        {
            int expHashCode = ("html" + expression.ToString()).GetHashCode();
            Hashtable t_res = null;
            string preparedInnerBody = PrepareHtmlForLoadXml(expression);
            t_res = SafeHtml.ParseHtml(preparedInnerBody);

            return t_res;
        }

        private object ParseHtmlHead(object expression)
        {
            int expHashCode = ("html" + expression.ToString()).GetHashCode();
            Hashtable t_res = null;
            string preparedInnerHead = PrepareHtmlHeadForLoadXml(expression);
            t_res = SafeHtml.ParseHtmlHead(preparedInnerHead);

            return t_res;
        }

        private static string PrepareHtmlForLoadXml(object expression)
        {
            string t_str = expression.ToString();
            Regex reg = new Regex("(?<=[\\d*])\"");
            t_str = reg.Replace(t_str, string.Empty);
            t_str = t_str.Replace("&", "&amp;");

            StringBuilder sb = new StringBuilder();
            sb.Append("<HTML>");
            sb.Append(t_str);
            sb.Append("</HTML>");

            return sb.ToString();
        }

        private static string PrepareHtmlHeadForLoadXml(object expression)
        {
            string t_str = expression.ToString();
            Regex reg = new Regex("(?<=[\\d*])\"");
            t_str = t_str.Replace("&", "&amp;");

            StringBuilder sb = new StringBuilder();
            sb.Append("<HTML>");
            sb.Append("<HEAD>");
            sb.Append(t_str);
            sb.Append("</HEAD>");
            sb.Append("</HTML>");

            return sb.ToString();
        }
        #endregion

        #region ParseSearchPhrase(object objSearchpPhrase)
        /// <summary>
        /// Zparsuje do formátu postfixové notace RPN zadaný dotaz
        /// </summary>
        /// <param name="objSearchPhrase">Dotaz k parsování do postfix. notace</param>
        /// <returns>pole objektů zradané ve tvaru postfix. notace</returns>
        private ArrayList ParseSearchPhrase(object objSearchPhrase, bool CacheEnabled)
        {
            return ParseSearchPhrase(objSearchPhrase, "{0}", CacheEnabled);
        }

        /// <summary>
        /// Parsuje na RPN hledací frázi
        /// </summary>
        /// <param name="objSearchPhrase">Hledací fráze - hodnota query parametru</param>
        /// <param name="exprFormat">Format hodnoty slova výrazu použitého ve vyhledávací frázi</param>
        /// <returns>RPN výraz. Pole stringů</returns>
        private ArrayList ParseSearchPhrase(object objSearchPhrase, string exprFormat, bool CacheEnabled)
        {
            string expressionHashCode = "osp#" + getExpressionHashCode(objSearchPhrase);
            ArrayList resultPhraseArray = null;
            if (CacheEnabled)
                resultPhraseArray = LoadArrayListFromCache(expressionHashCode);
            if (resultPhraseArray == null)
            {
                Stack<string> stOperators = new Stack<string>();
                ArrayList arrOutput = new ArrayList();
                ArrayList arrTokens = TokenizeSearchPhrase(objSearchPhrase.ToString());

                foreach (string token in arrTokens)
                {
                    string t_token = token.Trim();
                    if (t_token.Length == 0) continue;

                    if (!BINDOperatorProvider.IsBINDOperator(t_token))
                    {
                        arrOutput.Add(string.Format(exprFormat, t_token));
                        continue;
                    }

                    if (t_token == "(")
                    {
                        stOperators.Push(t_token);
                        continue;
                    }

                    if (t_token == ")")
                    {
                        string t_operator;
                        while ((t_operator = stOperators.Pop()) != "(")
                        {
                            arrOutput.Add(t_operator);
                            if (stOperators.Count == 0)
                                throw new Exception("Unmatched braces!");
                        }
                        continue;
                    }

                    if (stOperators.Count == 0 || stOperators.Peek() == "(")
                    {
                        stOperators.Push(t_token);
                        continue;
                    }

                    if (stOperators.Peek().Equals(t_token, StringComparison.OrdinalIgnoreCase))
                        continue;

                    while (stOperators.Count != 0)
                    {
                        string t_operator = stOperators.Peek();
                        if (t_operator == "(")
                        {
                            break;
                        };
                        t_operator = stOperators.Pop();
                        arrOutput.Add(t_operator);
                    }
                    stOperators.Push(t_token);
                }

                while (stOperators.Count != 0)
                {
                    string t_operator = stOperators.Pop();
                    if (t_operator == "(")
                        throw new Exception("Unmatched braces");
                    arrOutput.Add(t_operator);
                }
                resultPhraseArray = ReverseArrayList(arrOutput);
                if (CacheEnabled)
                    SaveArrayListToCache(expressionHashCode, resultPhraseArray);
            }
            return resultPhraseArray;
        }

        /// <summary>
        /// Parses expression with respect to special phrases
        /// </summary>
        /// <param name="objSearchPhrase">expression</param>
        /// <param name="searchType">Search type</param>
        /// <param name="bindOperator">Bind operator</param>
        /// <returns></returns>
        private ArrayList ParseSpecialPhrases(object objSearchPhrase, SearchType searchType, BusinessLayer.DynSql.EnumBindOperator bindOperator)
        {
            return ParseSpecialPhrases(objSearchPhrase, searchType, bindOperator, true); 
        }

        private ArrayList ParseSpecialPhrases(object objSearchPhrase, SearchType searchType, BusinessLayer.DynSql.EnumBindOperator bindOperator, bool Cache)
        {
            string t_expression = objSearchPhrase.ToString().Trim();
            string t_bind = bindOperator.ToString().Trim();

            string expressionHashCode = "0";
            ArrayList arrExpr = null;
            if (Cache)
            {
                expressionHashCode = getExpressionHashCode(t_expression) + searchType.ToString() + t_bind + this._splitNumbersByDots.ToString();
                arrExpr = LoadArrayListFromCache(expressionHashCode);
            }
            if (arrExpr == null)
            {
                arrExpr = new ArrayList();
                arrExpr.Add(t_bind);

                switch (searchType)
                {
                    case SearchType.ALLWORDS:
                    case SearchType.FORMSOF:
                        arrExpr.Add(t_expression);
                        break;

                    case SearchType.EXACTPHRASE:
                        arrExpr.Add(string.Format("\"{0}\"", t_expression));
                        break;

                    case SearchType.ALLWORDSBEGIN:
                        arrExpr.Add(t_expression.Replace(" ", " AND "));
                        break;

                    case SearchType.WordsBeginingWithTheWord:
                        arrExpr.Add("\"" + t_expression.Trim().Replace(" ", "*\" AND \"") + "*\"");
                        break;

                    case SearchType.ANDOVERRIDE:
                        arrExpr.Add(ParseForContains(t_expression, "AND", this._splitNumbersByDots));
                        break;

                    case SearchType.ANDONLY:
                        arrExpr.Add(ParseForContains(t_expression, "OR", this._splitNumbersByDots));
                        break;

                    case SearchType.ANYWORD:
                        arrExpr.Add(t_expression.Replace(" ", " OR ") + "*");
                        break;

                    case SearchType.WildcardWordWithAnyPrefixAndSuffix:
                        arrExpr.Add("\"" + t_expression.Trim().Replace(" ", "*\" OR \"") + "*\"");
                        break;

                    case SearchType.ORANDOVERRIDE:
                        arrExpr.Add(t_expression.Replace(" ", " OR "));
                        break;

                    case SearchType.WildcardWord:
                        arrExpr.Add(String.Format("\"{0}*\"", t_expression));
                        break;

                    case SearchType.NEARWord50Order:
                        arrExpr.Add(String.Format("FORMSOF (INFLECTIONAL,\"{0}\")", t_expression));
                        break;

                    case SearchType.NEARWord200Any:
                        arrExpr.Add(String.Format("FORMSOF (THESAURUS,\"{0}\")", t_expression));
                        break;

                    case SearchType.NEARANDWordTotal20:
                        arrExpr.Add(t_expression.Replace(" ", " ~ "));
                        break;

                    case SearchType.WildcardWordInSpecifiedOrder:
                        arrExpr.Add(ParseForLike(t_expression));
                        break;

                    default:
                        arrExpr.Add(t_expression);
                        break;
                }
                if (Cache)
                    SaveArrayListToCache(expressionHashCode, arrExpr);
            }

            return arrExpr;
        }

        /// <summary>
        /// Indicate if the specified term is some kind of user selection ignoring term
        /// </summary>
        /// <param name="word">The term handled</param>
        /// <returns>If true, the term should be treated by search parser as the ignored one.</returns>
        private bool IgnoreList(string word)
        {
            string[] ignoredWords = new string[] { "do", "na", "po", "z", "za", "o", "i", "co", "a", "ni", "ma", "ta", "to", "já", "ty", "je" };
            return (Array.IndexOf(ignoredWords, word.ToLower()) > -1);
        }

        private bool NumberInWord(string word)
        {
            string digits = "0123456789";
            return(word.IndexOfAny(digits.ToCharArray()) >= 0);
        }

        private bool IsNumber(char c)
        {
            string digits = "0123456789";
            return digits.IndexOf(c) >= 0;
        }

        private bool IsOperator(string word)
        {
            string[] operators = new string[] { "and", "or","not" };
            return (Array.IndexOf(operators, word.ToLower()) > -1);
        }
       

        /// <summary>
        /// zparsuje do tvaru udávajícího FTS config soubor synonym.xml
        /// </summary>
        /// <param name="expression">textový výraz k parsování pro synonym.xml FTS soubor</param>
        /// <param name="op">operator který se má použít. Může nabývat hodnot AND a OR</param>
        /// <returns>zparsovaný výraz pro konfigurační synonym.xml soubor</returns>
        private string ParseForContains(string expression, string op, bool splitNumbersByDots)
        {
            string result = string.Empty;
            string temp = string.Empty;
            string[] delim = new string[] { " ", ";", "(", ")", "\"", "!" };
            string[] forWhiteSpaces = expression.Split(delim, StringSplitOptions.RemoveEmptyEntries);

            List<string> comma_words = new List<string>();

            foreach (string swords in forWhiteSpaces)
            {
                string word = swords;
                List<string> words = splitWordsByComma(word);
                comma_words.AddRange(words);
            }

            if (splitNumbersByDots)
            {
                List<string> dot_words = new List<string>();
                foreach (string word in comma_words)
                {
                    List<string> words = splitWordsByDot(word,true);
                    dot_words.AddRange(words);
                }
                comma_words = dot_words;
            }

            bool numberInWord = false;
            foreach (string word in comma_words.ToArray())
            {
                if (comma_words.Count == 1 || (word.Length > 1 && !IgnoreList(word)))
                {
                    if (!IsOperator(word))
                    {
                        numberInWord = NumberInWord(word);

                        if (numberInWord)
                        {
                            if (String.IsNullOrEmpty(result))
                                result += String.Format(" (\"{1}*\") ", op, word.ToLower());
                            else
                                if (String.IsNullOrEmpty(temp))
                                result += String.Format("{0} (\"{1}*\") ", op, word.ToLower());
                            else
                            {
                                result += String.Format("{0} (\"{1}*\") ", temp, word.ToLower());
                                temp = String.Empty;
                            }
                        }
                        else
                        {
                            if (String.IsNullOrEmpty(result))
                                result += String.Format(" (FORMSOF(INFLECTIONAL,{1}) or \"{1}*\") ", op, word.ToLower());
                            else
                                if (String.IsNullOrEmpty(temp))
                                result += String.Format("{0} (FORMSOF(INFLECTIONAL,{1}) or \"{1}*\") ", op, word.ToLower());
                            else
                            {
                                result += String.Format("{0} (FORMSOF(INFLECTIONAL,{1}) or \"{1}*\") ", temp, word.ToLower());
                                temp = String.Empty;
                            }
                        }
                    }
                    else
                        temp = word;
                }

            }

            return result;
        }

        private List<string> splitWordsByComma(string line)
        {
            List<string> results = new List<string>();

            if (String.IsNullOrEmpty(line.Trim())) return results;

            int curr_pos = 0;
            int index = line.IndexOf(',', curr_pos);
            if (index != -1)
            {
                int index_dec = index - 1;
                int index_inc = index + 1;
                if (index_dec > -1 && index_inc < line.Length && IsNumber(line[index_dec]) && IsNumber(line[index_inc]))
                {//the comma is in number
                    results.Add(line);
                }
                else
                {
                    string prefix = line.Substring(0, index);
                    prefix = prefix.Trim();
                    if (!String.IsNullOrEmpty(prefix)) results.Add(prefix);
                    string suffix = line.Substring(index + 1, line.Length - index - 1);
                    List<string> subResults = splitWordsByComma(suffix.Trim());
                    if (subResults.Count > 0) results.AddRange(subResults);
                }
            }
            else
                results.Add(line);

            return results;
        }

        private List<string> splitWordsByDot(string line, bool onlyNumeric)
        {
            List<string> results = new List<string>();

            if (String.IsNullOrEmpty(line.Trim())) return results;

            int curr_pos = 0;
            int index = line.IndexOf('.', curr_pos);
            if (index != -1)
            {
                string[] words = line.Split('.');
                string word = string.Empty;
                for (int i = 0; i < words.Length; i++)
                {
                    word += words[i];
                    if (i < words.Length - 1)
                    {
                        string word_next = words[i + 1];
                        if (word_next != string.Empty && word != string.Empty && IsNumber(word[word.Length - 1]) && IsNumber(word_next[0]) && word_next.Length >= 2)
                        {//na cislo vpravo od tecky je nasledovano alespon dvema cisly - jedna se o oddelovac tisicu.
                            results.Add(word);
                            word = string.Empty;
                        }
                    }
                }
                if (!String.IsNullOrEmpty(word)) results.Add(word);
            }
            else
                results.Add(line);

            return results;
        }

        /// <summary>
        /// Převede wildcard syntax do RDBMS orientováné syntax
        /// </summary>
        /// <param name="expression">Výraz k parsování jako klauzule dotazu</param>
        /// <returns>Přeparsované výrazy pro query</returns>
        private string ParseForLike(string expression)
        {
            string result = string.Empty;
            string[] delim = new string[] { " ", "\"" };
            string[] forWhiteSpaces = expression.Split(delim, StringSplitOptions.RemoveEmptyEntries);

            foreach (string word in forWhiteSpaces)
            {
                if (!String.IsNullOrEmpty(word))
                {
                    result += String.Format("%{0}%", word.Trim());
                }
            }
            return result;
        }

        #endregion

        #region Helpers
        private ArrayList InsOperBtwTerms(object[] arrObj, string oper)
        {
            ArrayList arrWithSpecOper = new ArrayList();
            for (int i = 0; i < arrObj.Length; i++)
            {
                arrWithSpecOper.Add(arrObj[i]);
                if (i < arrObj.Length - 1)
                {
                    if (arrObj[i].ToString().ToLower().CompareTo(oper.ToLower()) != 0 &&
                        arrObj[i + 1].ToString().ToLower().CompareTo(oper.ToLower()) != 0)
                        arrWithSpecOper.Add(oper);
                }
            }
            return arrWithSpecOper;
        }

        private string ArrayToString(ArrayList arrObj)
        {
            StringBuilder t_sb = new StringBuilder();
            for (int i = 0; i < arrObj.Count; i++)
            {
                t_sb.Append(arrObj[i].ToString());
                if (i < arrObj.Count - 1)
                    t_sb.Append(" ");
            }
            return t_sb.ToString();
        }

        private string ReverseString(string str)
        {
            string t_res = "";
            for (int i = str.Length - 1; i >= 0; i--)
                t_res += str[i];
            return t_res;
        }

        private ArrayList ReverseArrayList(ArrayList arrList)
        {
            ArrayList t_arrOut = new ArrayList(arrList);
            t_arrOut.Reverse();
            return t_arrOut;
        }

        /// <summary>
        /// Creates an ArrayList of tokens from given string 
        /// by splitting the string at each space. Phrases enclosed
        /// in double quotes are kept together and the AND operator
        /// is inserted between terms not joined by an operator.
        /// </summary>
        /// <param name="strSplit">expression to split</param>
        /// <returns>ArrayList of splitted tokens</returns>
        private ArrayList TokenizeSearchPhrase(string strSplit)
        {
            string expressionHashCode = "splt#" + getExpressionHashCode(strSplit);
            ArrayList arrSplit = LoadArrayListFromCache(expressionHashCode);
            if (arrSplit == null) 
            {
                arrSplit = new ArrayList();
                
                char[] separators = new char[] { ' ' };
                arrSplit.Add(strSplit.ToUpper());

                object[] t_output;
                char[] separator = new char[1];
                ArrayList newOutput = new ArrayList();
                foreach (char sep in separators)
                {
                    separator[0] = sep;
                    newOutput.Clear();

                    foreach (string str in arrSplit)
                    {
                        /* split string by given separator to an array */
                        t_output = str.Split(separator, StringSplitOptions.None); ;
                        if (t_output.Length > 1)
                        {
                            for (int t_i = 0; t_i < t_output.Length; t_i++)
                            {
                                if (t_output[t_i].ToString().Trim().StartsWith("\""))
                                {
                                    int t_cnt = t_i - 1;
                                    string t_cur_output = string.Empty;
                                    do
                                    {//try to join operands into phrases encapsulated to double quotes
                                        t_cnt++;
                                        t_cur_output = string.Join(" ", new string[] { t_cur_output, t_output[t_cnt].ToString() });
                                    } while (t_cnt < t_output.Length - 1 && !t_output[t_cnt].ToString().Trim().EndsWith("\""));

                                    t_i = t_cnt;
                                    t_output[t_i] = t_cur_output;
                                }
                                newOutput.Add(t_output[t_i]);
                                if (t_i < t_output.Length - 1 &&
                                    !Enum.IsDefined(typeof(BusinessLayer.DynSql.EnumBindOperator), t_output[t_i]) &&
                                    !Enum.IsDefined(typeof(BusinessLayer.DynSql.EnumBindOperator), t_output[t_i + 1]))
                                    newOutput.Add("AND");
                            }
                        }
                        else
                        {
                            newOutput.Add(str);
                        }
                    }
                    arrSplit.Clear();
                    arrSplit.AddRange(newOutput);
                }
                SaveArrayListToCache(expressionHashCode, arrSplit);
            }

            return arrSplit;
        }
        #endregion

        #region ParseSearchPhrase(object objSearchPhrase)
        private static bool IgnoreOperator(string token, string previosToken)
        {
            bool ignore = false;
            switch (token)
            {
                case "|":
                    ignore = (previosToken == "=");
                    break;
            }
            return ignore;
        }

        private ArrayList ParseToRPN(string strExpression)
        {
            int expHashCode = ("rpn" + strExpression).GetHashCode();
            RPNExpression rpnExpr = (RPNExpression)this.shopManager.LoadDataFromCache(typeof(RPNExpression), expHashCode);
            if (rpnExpr == null)
            {
                ArrayList arrExpr = new ArrayList();
                double t_num;
                if (Double.TryParse(strExpression, out t_num))
                {
                    arrExpr.Add(OperandProvider.CreateOperand(t_num, this.shopManager, this.Context));
                    rpnExpr = new RPNExpression(arrExpr, this.IsShopTag);
                    this.shopManager.SaveDataToCache(expHashCode, rpnExpr);
                    return arrExpr;
                }

                this.IsShopTag = false;
                Stack stOperators = new Stack();
                StringBuilder query = new StringBuilder();
                string t_prevToken = "";
                bool t_tokenIsConcat = false;
                Regex regexTokenize = Parser.GetRegEx("TOKENIZE", this.shopManager);

                Tokenizer tokenizer = new Tokenizer(strExpression, regexTokenize);
                string t_prevNextToken = string.Empty;
                bool isIgnoredOperator = false;
                bool isSkippedOperator = false;
                int t_tokenNum = -1;

                bool quotedToken = false;
                char quoteChar = '\0';
                string quotedValue = string.Empty;

                foreach (Token t_token in tokenizer)
                {
                    t_tokenNum++;
                    string t_tok = t_token.Value.ToString();

                    if (this.QuotingEnabled)
                    {
                        if (!quotedToken && (t_tok == "'" || t_tok == "\""))
                        {
                            quotedToken = true;
                            quoteChar = t_tok[0];
                            continue;
                        }
                        if (quotedToken)
                        {
                            if (t_tok.Length > 0 && t_tok[0] == quoteChar && t_prevToken != "\\")
                            {
                                Operand t_operand = new StringOperand(quotedValue);
                                arrExpr.Add(t_operand);
                                query.Append(t_tok);
                                t_prevToken = String.Empty;

                                quotedToken = false;
                                quoteChar = '\0';
                                quotedValue = string.Empty;
                                continue;
                            }
                            else
                            {
                                
                                if (t_tok != string.Empty)
                                {
                                    if (t_tok == quoteChar.ToString() && t_prevToken == "\\")
                                        quotedValue = quotedValue.Substring(0, quotedValue.Length - 1);
                                    quotedValue += t_tok;
                                    t_prevToken = t_tok;
                                }
                                continue;
                            }
                        }
                    }

                    t_tok = t_tok.Trim();
                    if (t_tok.Length == 0) continue;

                    bool isOperator;
                    if (OperatorProvider.IsOperator(t_tok) &&
                        !(isIgnoredOperator = OperatorProvider.IsIgnoredOperator(t_prevNextToken, t_tok)))
                        isOperator = !(isSkippedOperator = IgnoreOperator(t_tok, t_prevToken));
                    else
                        isOperator = false;

                    if (!isOperator)
                    {
                        Operand t_operand = OperandProvider.CreateOperand(t_tok, this.shopManager, this.Context);
                        if (!isIgnoredOperator || isSkippedOperator)
                            arrExpr.Add(t_operand);
                        else
                            arrExpr[arrExpr.Count - 1] = OperandProvider.JoinOperands((Operand)arrExpr[arrExpr.Count - 1], t_operand);
                        query.Append(t_tok);

                        if (t_operand is VariableOperand && this.TokenIsNegative)
                        {
                            arrExpr.Add(new MonadicOperator("_"));
                            this.TokenIsNegative = false;
                            query.Append("_");
                        }
                        t_prevToken = t_tok;
                        continue;
                    }

                    if (t_tok == "=")
                        t_prevNextToken = t_prevToken;

                    string t_str = t_tok;
                    if (t_str == "(")
                    {
                        if (this.TokenIsNegative)
                        {
                            stOperators.Push("_");
                            this.TokenIsNegative = false;
                        }
                        if (this.TokenIsPositive)
                        {
                            t_tokenIsConcat = true;
                            this.TokenIsPositive = false;
                        }
                        stOperators.Push(t_str);
                    }
                    else if (t_str == ")")
                    {
                        isIgnoredOperator = false;
                        string t_operator;
                        while ((t_operator = (string)stOperators.Pop()) != "(")
                        {
                            Operator op = OperatorProvider.CreateOperator(t_operator, this);
                            arrExpr.Add(op);
                            query.Append(t_operator);
                            if (stOperators.Count == 0)
                                throw new Exception("CS:Nebyla nalezena odpovidajici ukoncovaci zavorka! - EN:Unmatched braces!");
                        }
                        if (t_tokenIsConcat)
                        {
                            Operator op = OperatorProvider.CreateOperator("#", this);
                            arrExpr.Add(op);
                            query.Append("#");
                            t_tokenIsConcat = false;
                        }
                    }
                    else if (t_str == ",")
                    {
                        isIgnoredOperator = false;
                        while (stOperators.Count > 0 && (string)stOperators.Peek() != "(")
                        {
                            string t_operator = (string)stOperators.Pop();
                            Operator op = OperatorProvider.CreateOperator(t_operator, this);
                            arrExpr.Add(op);
                            query.Append(t_operator);
                        }
                    }
                    else
                    {
                        string tok_low = t_str.ToLower();
                        if (this.TokenIsNegative)
                        {
                            if (tok_low == "shop")
                            {
                                stOperators.Push("_");
                                this.TokenIsNegative = false;
                            }
                        }

                        if (t_str == "+" || t_str == "-")
                        {
                            if (t_prevToken == "" || (t_prevToken != ")" && regexTokenize.IsMatch(t_prevToken) && (IsNextTokenDigit(tokenizer, t_tokenNum,this.shopManager) || GetNextTokenValue(tokenizer, t_tokenNum) == "(" || GetNextTokenValue(tokenizer, t_tokenNum) == "shop" || TokenIsVariable(GetNextTokenValue(tokenizer,t_tokenNum)))))
                            {
                                if (t_str == "+")
                                    this.TokenIsPositive = true;
                                else
                                    this.TokenIsNegative = true;
                                continue;
                            }
                        }

                        if (stOperators.Count == 0 || (string)stOperators.Peek() == "(" || OperatorProvider.IsHigherPriority(t_str, (string)stOperators.Peek()))
                        {
                            stOperators.Push(t_str);
                        }
                        else
                        {
                            while (stOperators.Count != 0)
                            {
                                if (OperatorProvider.IsLowerPriority(t_str, (string)stOperators.Peek()) || OperatorProvider.IsEqualPriority(t_str, (string)stOperators.Peek()))
                                {
                                    string t_operator = (string)stOperators.Peek();
                                    if (t_operator == "(")
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        t_operator = (string)stOperators.Pop();
                                        Operator op = OperatorProvider.CreateOperator(t_operator, this);
                                        arrExpr.Add(op);
                                        query.Append(t_operator);
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            stOperators.Push(t_str);
                        }
                    }
                    t_prevToken = t_tok;
                }

                while (stOperators.Count != 0)
                {
                    string t_operator = (string)stOperators.Pop();
                    if (t_operator == "(")
                        throw new Exception("Unmatched braces");
                    Operator op = OperatorProvider.CreateOperator(t_operator, this);
                    arrExpr.Add(op);
                    query.Append(t_operator);
                }
                rpnExpr = new RPNExpression(arrExpr, this.IsShopTag);
                this.shopManager.SaveDataToCache(expHashCode, rpnExpr);
            }
            else
            {
                if (rpnExpr != null)
                {
                    if (rpnExpr.IsShopTag)
                        this.IsShopTag = true;
                }
            }
            return rpnExpr.List;
        }

        private bool TokenIsVariable(string token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                if (token[0] == '$')
                    return true;
            }
            return false;
        }

        private static bool IsNextTokenDigit(Tokenizer tokenizer, int index,IBaseShopManager shopManager)
        {
            Token t_token = tokenizer.GetToken(index + 1);
            if (t_token == null) return false;

            bool t_isDigit = isDigit(t_token.Value.Trim(), shopManager);
            return t_isDigit;
        }

        private static string GetNextTokenValue(Tokenizer tokenizer, int index)
        {
            Token t_token = tokenizer.GetToken(index + 1);
            if (t_token != null && t_token.Value.Trim() == string.Empty)
                t_token = tokenizer.GetToken(index + 2);

            if (t_token == null) return "";
            else return t_token.Value;
        }

        private static Operand ToOperand(object value)
        {
            Operand t_res;
            if (value is Operand)
                t_res = value as Operand;
            else
            {
                if (value is Operator)
                {
                    object tmp = (value as Operator).Value;
                    if (tmp != null)
                        t_res = new StringOperand(tmp.ToString());
                    else
                        t_res = new NullOperand(string.Empty);
                }
                else
                    t_res = new NullOperand(string.Empty);
            }
            return t_res;
        }

        private object EvaluateFromRPN(ArrayList arrExpr)
        {
            if (arrExpr.Count == 0)
                return string.Empty;

            if (arrExpr.Count == 1)
            {
                object objOut = string.Empty;
                if (arrExpr[0] != null)
                {
                    if (arrExpr[0] is StringOperand)
                    {
                        StringOperand t_opOut = (StringOperand)arrExpr[0];
                        objOut = t_opOut.StringValue;
                    }
                    else if (arrExpr[0] is BoolOperand)
                    {
                        BoolOperand t_opOut = (BoolOperand)arrExpr[0];
                        objOut = t_opOut.BoolValue;
                    }
                    else if (arrExpr[0] is DigitOperand)
                    {
                        bool t_isFloat = isFloat(arrExpr[0].ToString(), this.shopManager);
                        if (!t_isFloat)
                            objOut = Convert.ToInt32(arrExpr[0]);
                        else
                            objOut = Convert.ToDouble(arrExpr[0]);
                    }
                    else if (arrExpr[0] is Operator)
                        objOut = arrExpr[0];
                    else
                        objOut = string.Empty;
                }
                return objOut;
            }

            Operand operand1 = null;
            Operand operand2 = null;
            Operator op = null;
            string tagName = null;
            string buffer = null;
            InShopModuleParametersTable tagParameters = null;
            InShopModuleParametersTable precompParameters = null;
            InShopModulePrecompilableType preCompilableType;
            Stack stEvaluate = new Stack();
            foreach (object obj in arrExpr)
            {
                if (obj == null)
                    continue;

                if (this.IsShopTag)
                {
                    if (obj is ShopOperator)
                    {
                        tagName = string.Empty;
                        buffer = null;
                        tagParameters = new InShopModuleParametersTable();
                        precompParameters = null;
                        bool lastConc = false;
                        while (stEvaluate.Count != 0)
                        {
                            string par = stEvaluate.Pop().ToString();
                            if (par.CompareTo(":") == 0)
                                break;

                            if (par.CompareTo("=") == 0)
                            {
                                Operand opVal = ToOperand(stEvaluate.Pop());
                                if (stEvaluate.Count > 2)
                                    operand1 = ToOperand(stEvaluate.Pop());
                                else
                                    operand1 = new Operand("parameter");

                                string key = operand1.Value.ToString();
                                string val = null;
                                object value = null;
                                if (opVal != null && opVal.Value != null)
                                {
                                    val = opVal.Value.ToString();
                                    value = opVal.Value;
                                }
                                
                                if (opVal is StringOperand && this.QuotingEnabled)
                                {
                                    /* V pripade, ze se prekompiluje tag, musi se zachovat ve vysledcich i dual quota a esacovani lomitkem. */
                                    if (checkTagPrecompilability)
                                    {
                                        if (val.IndexOfAny(Parser._operatorChars) != -1)
                                        {
                                            if (precompParameters == null) precompParameters = new InShopModuleParametersTable();

                                            precompParameters.Add(key, ("'" + val.Replace("'", "\\'") + "'"));
                                        }
                                    }
                                }
                                tagParameters.Add(key, value);

                                //shop tag as a parameters value was found - processTag is required, but the result cannot be cached
                                if (opVal != null && opVal.Value != null && opVal.StringValue.IndexOf("shop:", StringComparison.OrdinalIgnoreCase) != -1)
                                    lastConc = true;
                            }
                            else
                            {
                                if (buffer != null)
                                    tagName += buffer;
                                buffer = par;
                            }
                        }
                        if (tagParameters.Count == 0 && !string.IsNullOrEmpty(tagName) && !string.IsNullOrEmpty(buffer))
                        {
                            string defPar = shopManager.GetTagDefaultParameter(buffer);
                            if (string.IsNullOrEmpty(defPar))
                                defPar = "parameter";
                            tagParameters.Add(defPar, tagName);
                            tagName = string.Empty;
                        }

                        if (this.QuotingEnabled && !string.IsNullOrEmpty(buffer))
                        {//process quoting in tag parameters
                            string[] keys = new string[tagParameters.Count];
                            tagParameters.Keys.CopyTo(keys, 0);
                            foreach (string t_parName in keys)
                            {
                                string key = t_parName;
                                string t_val = null;
                                if (tagParameters[key] != null)
                                {
                                    t_val = tagParameters[key].ToString();
                                    if (!string.IsNullOrEmpty(t_val))
                                    {
                                        ParseType prPrType = this.getTagParameterParsingType(buffer, key);

                                        if (t_val.Contains("shop:") || prPrType == ParseType.Math)
                                        {
                                            object obtval = this.Parse(t_val, prPrType);
                                            tagParameters[key] = obtval;
                                        }
                                    }
                                }
                            }
                        }

                        bool tagExecuted = false;
                        if (!checkTagPrecompilability || (checkTagPrecompilability && shopManager.CheckTagPreCompilableType(buffer, out preCompilableType) && !lastConc))
                        {
                            if (shopManager.CurrentControl != null)
                                tagParameters.Add("BindingContainer", shopManager.CurrentControl.BindingContainer);

                            object result = ProcessTag(buffer, tagParameters);
                            tagExecuted = true;
                            if (shopManager.TagCachingContext != null)
                            {
                                if (shopManager.TagCachingContext.PostProcessingRequired)
                                {
                                    if (result != null && (result.ToString().ToLower().Contains("shop:")))
                                    {
                                        lastConc = true;
                                        tagExecuted = false;
                                        stEvaluate.Push(OperandProvider.CreateNOOPOperand(result.ToString() + tagName));
                                    }
                                }
                            }

                            if (tagExecuted)
                            {
                                if (!string.IsNullOrEmpty(tagName))
                                {
                                    if (result != null)
                                        stEvaluate.Push(new StringOperand(result.ToString() + tagName));
                                    else
                                        stEvaluate.Push(OperandProvider.CreateOperand(result, this.shopManager, this.Context));
                                }
                                else
                                    stEvaluate.Push(result is string ? new StringOperand((string)result) : OperandProvider.CreateOperand(result, this.shopManager, this.Context));
                            }
                        }
                        else
                        {
                            if (precompParameters != null)
                            {
                                foreach (string name in precompParameters.Keys)
                                    tagParameters[name] = precompParameters[name];//the tagParameters must contain original values to render control.html correctly (parameter 3 -> FormatedNum) 
                            }
                            stEvaluate.Push(OperandProvider.CreateNOOPOperand(CreateShopTag(buffer, tagParameters) + tagName));
                        }
                    }
                    else
                        stEvaluate.Push(obj);
                    continue;
                }


                if (obj is Operand)
                {
                    Operand op2push = obj as Operand;
                    if (obj is VariableOperand)
                    {
                        object r_val = evaluateVariableOperand((VariableOperand)obj);
                        op2push = OperandProvider.CreateOperand(r_val, this.shopManager, this.Context);
                    }
                    stEvaluate.Push(op2push);
                }
                else if (obj is Operator)
                {
                    Operand result = null;
                    if (obj is MonadicOperator)
                    {
                        operand1 = (Operand)stEvaluate.Pop();
                        op = (MonadicOperator)obj;
                        result = (Operand)op.Eval(operand1);
                    }
                    else if (obj is BinaryOperator)
                    {
                        if (stEvaluate.Count > 1)
                        {
                            operand2 = (Operand)stEvaluate.Pop();

                            object operand1_ph = stEvaluate.Pop();
                            if (operand1_ph is BinaryOperator)
                            {
                                object[] stack = stEvaluate.ToArray();
                                StringBuilder sbs = new StringBuilder();
                                foreach (object item in stack)
                                {
                                    if (item != null)
                                    {
                                        if (item is Operand)
                                        {
                                            sbs.Append(((Operand)item).StringValue);
                                        }
                                        else if (obj is Operator)
                                        {
                                            sbs.Append(((Operator)item).StringValue);
                                        }
                                        else
                                            sbs.Append(item.ToString());
                                    }
                                }
                                StringBuilder expr = getExpressionAsString(arrExpr);
                                throw new Exception(string.Format("expr:{0}, stack:{1}, op1:{2},op2:{3}", expr.ToString(), sbs.ToString(), ((BinaryOperator)operand1_ph).Value, operand2.Value));
                            }

                            operand1 = (Operand)operand1_ph;
                            op = (BinaryOperator)obj;
                            result = (Operand)op.Eval(operand1, operand2);
                        }
                        else if (stEvaluate.Count == 1)
                            result = (Operand)stEvaluate.Pop();
                    }
                    stEvaluate.Push(result);
                }
            }

            if (stEvaluate.Peek() == null)
                return null;

            Type type = stEvaluate.Peek().GetType();

            if (type == typeof(string) || type == typeof(bool) || type == typeof(double) || type == typeof(int) || type == typeof(short))
                return stEvaluate.Pop();
            else if (type.IsSubclassOf(typeof(Operator)))
                return EvalStack(stEvaluate);
            else
                return ((Operand)stEvaluate.Pop()).Value;
        }

        private object evaluateVariableOperand(VariableOperand variableOperand)
        {
            InShopModuleParametersTable t_parameters = new InShopModuleParametersTable();
            object varValue = null;

            string varName = variableOperand.Name;
            
            string varNameCopy;
            if (varName.ToLower().StartsWith("par."))
            {
                varNameCopy = varName.Substring(4);
                varValue = getTemplateParameter(varNameCopy);
            }
            else if (varName.ToLower().StartsWith("cfg."))
            {
                varNameCopy = varName.Substring(4);
                varValue = getConfigValue(varNameCopy);
            }
            else 
            {
                if (varName.StartsWith("var."))
                {
                    varName = varName.Substring(4);
                    varValue = getVarValue(varName);
                }
                else
                {
                    bool t_cascading = this.VariableOperandCascading;
                    if (t_cascading)
                    { //try search parameter in parameters
                        varValue = getTemplateParameter(varName);
                        if (varValue != null)
                            if (varValue.ToString() != string.Empty)
                                return varValue;
                    }

                    //try search var
                    varValue = getVarValue(varName);
                    if (t_cascading)
                    {//try to search Config
                        if (varValue == null || varValue.ToString() == string.Empty)
                        {
                            varValue = getConfigValue(varName);
                        }
                    }
                }
            }

            return varValue;
        }

        private object getTemplateParameter(string parName)
        {
            object t_val;
            InShopModuleParametersTable t_pt = new InShopModuleParametersTable();
            
            t_pt.Add("Parameter", parName);
            t_val = shopManager.ProcessTag("GetTemplateParameter", t_pt);

            return t_val;
        }

        private object getVarValue(string varName)
        {
            object t_val;
            InShopModuleParametersTable t_pt = new InShopModuleParametersTable();
            
            t_pt.Add("Name", varName);
            t_val = shopManager.ProcessTag("GetVarValue", t_pt);

            return t_val;
        }

        private object getConfigValue(string config)
        {
            object t_val;
            InShopModuleParametersTable t_pt = new InShopModuleParametersTable();
            
            t_pt.Add("config", config);
            t_val = shopManager.ProcessTag("Config", t_pt);

            return t_val;
        }

        private ParseType getTagParameterParsingType(string tagName, string paramName)
        {
            if (this.shopManager != null)
                return this.shopManager.GetTagParameterParsingType(tagName, paramName);

            if (this.infrastructure != null && this.infrastructure.BaseShopManager != null)
                return this.infrastructure.BaseShopManager.GetTagParameterParsingType(tagName, paramName);

            return ParseType.Other;
        }

        private static object _locker;
        internal static bool isFloat(string token, IBaseShopManager shopManager)
        {
            if (string.IsNullOrEmpty(token))
                return false;

            int idx = token.IndexOfAny(new char[] { '.', ',' });
            if (idx == -1) return false;

            char tokenPrefix = token[0];
            if ((tokenPrefix == '+' || tokenPrefix == '-') && token.Length > 1)
            {
                tokenPrefix = token[1];
            }

            if (!Char.IsDigit(tokenPrefix)) return false;

            Regex rx = getIsFloatRegEx(shopManager);
            return rx.IsMatch(token);
        }

        private static bool isCharDigit(char c)
        {
            return Array.IndexOf<char>(digits, c) != -1;
        }

        internal static bool isDigit(string token, IBaseShopManager shopManager)
        {
            if (string.IsNullOrEmpty(token)) return false;

            char prefix = token[0];
            int checkLen = 1;
            if (token.Length > 1 && (prefix == '+' || prefix == '-'))
            {
                prefix = token[1];
                checkLen = 2;
            }
            if (!isCharDigit(prefix)) return false;
            if (token.Length == checkLen) return true;

            if (token.Length == checkLen + 1)
            {
                return isCharDigit(token[checkLen]);
            }

            Regex rx = getIsDigitRegEx(shopManager);
            return rx.IsMatch(token);
        }

        private static Regex _isFloatRegex = null;
        private static Regex getIsFloatRegEx(IBaseShopManager shopManager)
        {
            if (!ReferenceEquals(_isFloatRegex, null)) return _isFloatRegex;

            Regex result = Parser.GetRegEx("ISFLOAT", shopManager);
            lock (_locker) _isFloatRegex = result;
            return result;
        }

        private static Regex _isDigitRegex = null;
        private static Regex getIsDigitRegEx(IBaseShopManager shopManager)
        {
            if (!ReferenceEquals(_isDigitRegex, null)) return _isDigitRegex;

            Regex result = Parser.GetRegEx("ISDIGIT", shopManager);
            lock(_locker) _isDigitRegex = result;
            return result;
        }

        private static StringBuilder getExpressionAsString(ArrayList arrExpr)
        {
            StringBuilder sb = new StringBuilder();
            foreach (object obj in arrExpr)
            {
                if (obj != null)
                {
                    if (obj is Operand)
                    {
                        if (((Operand)obj).Value != null)
                            sb.Append(((Operand)obj).StringValue);
                    }
                    else if (obj is Operator)
                    {
                        if (((Operator)obj).Value != null)
                            sb.Append(((Operator)obj).StringValue);
                    }
                    else
                    {
                        if (obj != null)
                            sb.Append(obj.ToString());
                    }
                }
            }
            return sb;
        }

        private object EvalStack(Stack stack)
        {
            this.IsShopTag = false;
            ArrayList arrToProcess = new ArrayList();
            object t_obj = null;

            while (stack.Count != 0)
            {
                t_obj = stack.Pop();
                if (t_obj != null)
                {
                    Type type = t_obj.GetType();
                    if (!type.IsSubclassOf(typeof(Operator)) && !type.IsSubclassOf(typeof(Operand)))
                        t_obj = OperandProvider.CreateOperand(t_obj, this.shopManager, this.Context);
                    arrToProcess.Add(t_obj);
                }
            }

            return EvaluateFromRPN(ReverseArrayList(arrToProcess));
        }

        private object ProcessTag(string tagName, InShopModuleParametersTable parameters)
        {
            object t_content = null;
            string t_collIdentity = this.shopManager.GetCollectionIdentity(tagName);
            bool saveJSONResult = this.shopManager.JSONResult;
            this.shopManager.JSONResult = false; //internal parser potreby json by nemely indikovat nic
            try
            {
                if (t_collIdentity == string.Empty)
                    t_content = shopManager.ProcessTag(tagName, parameters);
                else
                {
                    t_content = shopManager.ProcessTag(t_collIdentity, tagName, parameters);
                }
            }
            finally
            {
                this.shopManager.JSONResult = saveJSONResult;
            }
            if (t_content == null)
                t_content = string.Empty;

            return t_content;
        }

        private string ConvertToString(ArrayList arrExpr)
        {
            string t_converted = "";
            foreach (object obj in arrExpr)
            {
                t_converted += obj.ToString();
            }
            return t_converted;
        }

        private bool IsNotInsidePar(int index, string exp)
        {
            string tmp = exp.Substring(0, index);
            return Count(tmp, '(') == Count(tmp, ')');
        }

        private int Count(string str, char chr)
        {
            int cnt = 0;
            foreach (char c in str)
                if (c == chr)
                    cnt++;
            return cnt;
        }

        private string CreateShopTag(string tagName, InShopModuleParametersTable parameters)
        {
            StringBuilder buff = new StringBuilder();
            buff.Append("shop:" + tagName);
            if (parameters.Count > 0)
            {
                buff.Append("(");
                foreach (System.Collections.DictionaryEntry de in parameters)
                {
                    string k = de.Key.ToString();
                    string v = de.Value.ToString();
                    if (k.ToLower() == "expression" && !v.StartsWith("'"))
                    {
                        if (v.IndexOfAny(Parser._operatorChars) != -1)
                            v = "'" + v + "'";
                    }
                    buff.Append(k + "=" + v);
                    buff.Append(", ");
                }
                buff.Remove(buff.Length - 2, 2);
                buff.Append(")");
            }
            return buff.ToString();
        }
        #endregion ParseSearchPhrase(object objSearchPhrase)
        #region Cache management
        private void SavePETDataToCache(int HashCode, object Data)
        {
            string t_cacheName = typeof(InShopPETProcessTagItem).ToString().ToUpper();
            t_cacheName = string.Format("$$__{0}_&_", t_cacheName);
            shopManager.CacheManager.Add(t_cacheName, HashCode.ToString(), Data, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
        }

        private InShopPETProcessTagItem LoadPETDataFromCache(int HashCode)
        {
            string t_cacheName = typeof(InShopPETProcessTagItem).ToString().ToUpper();
            t_cacheName = string.Format("$$__{0}_&_", t_cacheName);
            object t_res = shopManager.CacheManager.Get(t_cacheName, HashCode.ToString(), 0, 0, 0, 0, 0);
            if (t_res != null)
                if (t_res is InShopPETProcessTagItem)
                    return (InShopPETProcessTagItem)t_res;
            return null;
        }

        private void SaveArrayListToCache(string HashCode, object Data)
        {
            string t_cacheName = typeof(ArrayList).ToString().ToUpper();
            t_cacheName = string.Format("$$__{0}_&_", t_cacheName);
            shopManager.CacheManager.Add(t_cacheName, HashCode, Data, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
        }

        private ArrayList LoadArrayListFromCache(string HashCode)
        {
            string t_cacheName = typeof(ArrayList).ToString().ToUpper();
            t_cacheName = string.Format("$$__{0}_&_", t_cacheName);
            object t_res = shopManager.CacheManager.Get(t_cacheName, HashCode, 0, 0, 0, 0, 0);
            if (t_res != null)
                if (t_res is ArrayList)
                    return (ArrayList)t_res;
            return null;
        }
        #endregion
        #region Regular epressions

        public static Regex GetRegEx(string regExName, IBaseShopManager shopManager)
        {
            Regex cachedRx;
            lock (_locker)
            {
                if (_regExCache.TryGetValue(regExName, out cachedRx))
                    return cachedRx;
            }

            int regExHash = regExName.ToUpper().GetHashCode();
            Regex rx = null;
            if (shopManager != null)
                rx = shopManager.LoadDataFromCache(typeof(Regex), regExHash) as Regex;

            if (rx == null)
            {
                string loRegEx;
                switch (regExName.ToUpper())
                {
                    case "ISDIGIT":
                        loRegEx = @"^[+-]{0,1}\d+[.,]{0,1}\d*$";
                        break;

                    case "ISSTTRING":
                        loRegEx = @"^\w*[\s*|\w*|.|,|:|;|?|!|""|'|\-|_]*$";
                        break;

                    case "ISEMAIL":
                        loRegEx = @"([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})";
                        break;

                    case "ISWEBADDRESS":
                        loRegEx = @"(?<Protocol>\w+):\/\/(?<Domain>[\w.]+\/?)\S*";
                        break;

                    case "TOKENIZE":
                        loRegEx = @"([+\-*\/%():,""'\\]{1}|[=<>!]{1,2}|[&|]{2})";
                        break;

                    case "OPERATORS":
                        loRegEx = @"(?<=.*/>\s*|[^=]""\s*|^\w+\s*)(<>|=|<|<=|>|>=)(?=\s*<shop|\s*""\w+""|\s*\w+)";
                        break;

                    case "ISSHOPTAG":
                        loRegEx = @"^\(*shop:.*";
                        break;

                    case "ISFLOAT":
                        loRegEx = @"^[+-]{0,1}\d+[.,]{1}\d*$";
                        break;

                    default:
                        loRegEx = string.Empty;
                        break;
                }

                rx = new Regex(loRegEx, RegexOptions.Compiled);
                if (shopManager != null)
                    shopManager.SaveDataToCache(regExHash, rx, 0, 0, TimeSpan.FromDays(1d));
            }

            lock (_locker)
            {
                if (!_regExCache.ContainsKey(regExName))
                    _regExCache.Add(regExName, rx);
            }

            return rx;
        }

        private static Dictionary<string, Regex> _regExCache;

        private static string[] splitByShopTag(string expression, bool includeEmpty, bool spaceBeforeBracketEnabled)
        {
            List<string> results = new List<string>();
            int endPos = -1;
            int brackets = 0;
            string lower = expression.ToLower();
            int shopPos = getNextShopPos(lower, 0, true);

            string str;
            while (true)
            {
                str = string.Empty;
                if (shopPos > endPos + 1)
                {//text before the shop tag
                    str = expression.Substring(endPos + 1, shopPos - endPos - 1);
                    endPos = shopPos - 1;
                    if (includeEmpty || !string.IsNullOrEmpty(str)) results.Add(str);
                }
                if (shopPos == -1)
                {
                    break;
                }

                if (shopPos > endPos)
                {//shop tag found
                    bool tagEndFound = false;
                    for (int i = shopPos + 5; i < expression.Length; i++)
                    {
                        char c = expression[i];
                        if (Char.IsLetter(c))
                        {
                        }
                        else if (c == ')')
                        {
                            if (brackets > 0)
                            {
                                brackets--;

                                if (brackets == 0)
                                {
                                    str = expression.Substring(shopPos, i - shopPos + 1);
                                    results.Add(str);
                                    endPos = i;
                                    shopPos = getNextShopPos(lower, endPos + 1, true);
                                    tagEndFound = true;
                                    break;
                                }
                            }
                        }
                        else if (c == '(')
                        {
                            brackets++;
                        }
                        else if (brackets == 0 && c == ' ' && i < expression.Length - 1)
                        {
                            bool pass = true;
                            if (spaceBeforeBracketEnabled)
                            {
                                char next = expression[i + 1];
                                if (next == '(') pass = false;
                            }

                            if (pass)
                            {
                                str = expression.Substring(shopPos, i - shopPos + 1);
                                results.Add(str);
                                endPos = i;
                                shopPos = getNextShopPos(lower, endPos + 1, true);
                                tagEndFound = true;
                                break;
                            }
                        }
                        else if (brackets == 0 && (Char.IsPunctuation(c) || Char.IsSeparator(c) || Char.IsSymbol(c) || Char.IsWhiteSpace(c)))
                        {
                            str = expression.Substring(shopPos, i - shopPos);
                            results.Add(str);
                            endPos = i - 1;
                            shopPos = getNextShopPos(lower, endPos + 1, true);
                            tagEndFound = true;
                            break;
                        }
                    }
                    if (!tagEndFound)
                    {
                        shopPos = -1;
                    }
                }
            }

            if (endPos < expression.Length - 1)
            {//posledni slovo
                str = expression.Substring(endPos + 1, expression.Length - endPos - 1);
                results.Add(str);
            }
            else
            {
                if (includeEmpty) results.Add(string.Empty);
            }
            return results.ToArray();
        }

        private static int getNextShopPos(string line, int startIndex, bool inBracketsEnabled)
        {
            int result = -1;
            int index = startIndex;
            while (true)
            {
                result = line.IndexOf("shop:", index);
                if (result == -1) return result;
                if (inBracketsEnabled) return result;

                int bracketStart = line.IndexOf('(', index);
                if (bracketStart >= 0 && bracketStart < result)
                {
                    int bracketCount = 1;
                    bool bracketEndFound = false;
                    for (int i = bracketStart + 1; i < line.Length; i++)
                    {
                        char c = line[i];
                        if (c == ')')
                        {
                            bracketCount--;
                            if (bracketCount == 0)
                            {
                                index = i + 1;
                                bracketEndFound = true;
                                break;
                            }
                        }
                        else if (c == '(')
                        {
                            bracketCount++;
                        }

                    }

                    if (!bracketEndFound)
                    {
                        result = -1;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            return result;
        }
        #endregion
    }
}
