/*
 * Builds one leaf condition of a dynamic SQL WHERE clause from a constraint definition, a
 * comparison operator and a value. Leaves hang under a tree of FilterBindOperator nodes. ToDynSql
 * finds the matching AvailableWhereConstraint by name and renders either "expression operator
 * value" or, for reverse constraints, "value operator expression", using ToSqlValue to turn the
 * value into a literal. Rendering also writes to the root node: deduplicated join clauses and
 * named parameters, where a later forward rendering replaces an earlier parameter with the same
 * name. SetOperator and the CompareOperator setter keep the operator text and enum in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    public class WhereFilterValue : IFilter
    {

        /// <summary>
        /// Defaults to Czech, so a CONTAINS filter renders a second English-language CONTAINS
        /// clause unless this is set to English.
        /// </summary>
        private EnumLanguageTerm _CurrentLanguageTerm = EnumLanguageTerm.Czech;

        #region common

        public delegate void ChangeAttrs(System.EventArgs Args);

        /// <summary>
        /// Supplies the name used to match where constraints and the ConstraintType string that
        /// ToSqlValue uses to pick a literal format; a ConstraintDefEx can also replace the field
        /// expression through FieldSQL.
        /// </summary>
        private ConstraintDef _ConstraintConfig = null;
        public ConstraintDef ConstraintConfig { get { return _ConstraintConfig; } }

        /// <summary>
        /// Used to reach the root node for joins and parameters, and to detect OR groups; FindRoot
        /// needs it to be non-null.
        /// </summary>
        private FilterBindOperator _Parent = null;
        public FilterBindOperator Parent { get { return _Parent; } }

        /// <summary>
        /// These two fields always change together: the enum drives branch choice in rendering and
        /// the string is the text actually written into the SQL.
        /// </summary>
        private EnumCompareOperator _CompareOperator = EnumCompareOperator.ISEQUAL;
        private string _Operator = "=";

        /// <summary>
        /// Matches the operator case-insensitively through ToUpper; an unrecognised string leaves
        /// both fields unchanged, and unlike the CompareOperator setter this raises no
        /// OnChangedAttrs event. NOTDEFINEDWITHVALUE cannot be set from here.
        /// </summary>
        public void SetOperator(string op)
        {
            switch (op.ToUpper())
            {
                case "=": _CompareOperator = EnumCompareOperator.ISEQUAL; _Operator = op; break;
                case ">": _CompareOperator = EnumCompareOperator.HIGHER; _Operator = op; break;
                case ">=": _CompareOperator = EnumCompareOperator.HIGHEREQUAL; _Operator = op; break;
                case "<": _CompareOperator = EnumCompareOperator.LESS; _Operator = op; break;
                case "<=": _CompareOperator = EnumCompareOperator.LESSEQUAL; _Operator = op; break;
                case "LIKE": _CompareOperator = EnumCompareOperator.LIKE; _Operator = op.ToUpper(); break;
                case "<>": _CompareOperator = EnumCompareOperator.NONEQUAL; _Operator = op; break;
                case "CONTAINS": _CompareOperator = EnumCompareOperator.CONTAINS; _Operator = op.ToUpper(); break;
                case "FREETEXT": _CompareOperator = EnumCompareOperator.FREETEXT; _Operator = op.ToUpper(); break;
                case "IS NULL": _CompareOperator = EnumCompareOperator.ISNULL; _Operator = op.ToUpper(); break;
                case "IS NOT NULL": _CompareOperator = EnumCompareOperator.ISNOTNULL; _Operator = op.ToUpper(); break;
                case "EXISTS": _CompareOperator = EnumCompareOperator.EXISTS; _Operator = op.ToUpper(); break;
                case "&=": _CompareOperator = EnumCompareOperator.BITWISEANDEQUAL; _Operator = op; break;
                // BETWEEN and INRANGE keep the caller's casing, so "between" stays lowercase in
                // the operator text, while LIKE and the keyword operators above are uppercased.
                case "BETWEEN": _CompareOperator = EnumCompareOperator.BETWEEN; _Operator = op; break;
                case "INRANGE": _CompareOperator = EnumCompareOperator.INRANGE; _Operator = op; break;
                // An empty operator text sends rendering into the IS NULL branch, where the
                // expression is written without a comparison.
                case "NOTDEFINED": _CompareOperator = EnumCompareOperator.NOTDEFINED; _Operator = ""; break;
            }
        }

        /// <summary>
        /// Excluded from XML serialization; Operator has only a getter, so XmlSerializer skips it
        /// as well.
        /// </summary>
        [XmlIgnore]
        public EnumCompareOperator CompareOperator
        {
            get { return _CompareOperator; }
            // Maps each enum member back to its SQL text, then notifies listeners; enum members
            // without a case leave the previous text in place.
            set
            {
                _CompareOperator = value;
                switch (value)
                {
                    case EnumCompareOperator.ISEQUAL: _Operator = "="; break;
                    case EnumCompareOperator.HIGHER: _Operator = ">"; break;
                    case EnumCompareOperator.HIGHEREQUAL: _Operator = ">="; break;
                    case EnumCompareOperator.LESS: _Operator = "<"; break;
                    case EnumCompareOperator.LESSEQUAL: _Operator = "<="; break;
                    case EnumCompareOperator.LIKE: _Operator = "LIKE"; break;
                    case EnumCompareOperator.NONEQUAL: _Operator = "<>"; break;
                    case EnumCompareOperator.CONTAINS: _Operator = "CONTAINS"; break;
                    case EnumCompareOperator.FREETEXT: _Operator = "FREETEXT"; break;
                    case EnumCompareOperator.ISNULL: _Operator = "IS NULL"; break;
                    case EnumCompareOperator.ISNOTNULL: _Operator = "IS NOT NULL"; break;
                    // Both undefined modes share the empty text; in rendering, NOTDEFINED
                    // substitutes the value into a {0} placeholder while NOTDEFINEDWITHVALUE
                    // appends the value after the expression.
                    case EnumCompareOperator.NOTDEFINED: 
                    case EnumCompareOperator.NOTDEFINEDWITHVALUE: 
                        _Operator = string.Empty; 
                        break;
                    case EnumCompareOperator.EXISTS:
                        _Operator = "EXISTS";
                        break;
                    case EnumCompareOperator.BITWISEANDEQUAL:
                        _Operator = "&=";
                        break;
                    case EnumCompareOperator.BETWEEN:
                        _Operator = "BETWEEN";
                        break;
                    case EnumCompareOperator.INRANGE:
                        _Operator = "INRANGE";
                        break;
                }

                // Raised only by this setter and by the Value setter.
                if (OnChangedAttrs != null) OnChangedAttrs(new EventArgs());
            }
        }

        public string Operator
        {
            get { return _Operator; }
        }

        /// <summary>
        /// Delegates up the parent chain and throws if this leaf has no parent.
        /// </summary>
        FilterBindOperator FindRoot()
        {
            return Parent.FindRoot();
        }

        /// <summary>
        /// IsConditionMatch casts this to AvailableWhereConstraint, so it must hold that subtype
        /// before that call.
        /// </summary>
        private WhereConstraint _WhereConstraint = null;

        public WhereConstraint WhereConstraint
        {
            get { return _WhereConstraint; }
            set { _WhereConstraint = value; }
        }

        public EnumLanguageTerm CurrentLanguageTerm
        {
            get { return _CurrentLanguageTerm; }
            set { _CurrentLanguageTerm = value; }
        }
        /// <summary>
        /// Holds the raw filter value; its runtime type (bool, DateTime, int, string) steers
        /// ToSqlValue and the bit-join test below.
        /// </summary>
        private object _Value = null;
        public object Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                if (OnChangedAttrs != null) OnChangedAttrs(new EventArgs());
            }
        }

        /// <summary>
        /// When true, ToSqlValue escapes text but leaves out the surrounding quotes.
        /// </summary>
        private bool _ValueAsParameter;
        public bool ValueAsParameter
        {
            get { return _ValueAsParameter; }
            set { _ValueAsParameter = value; }
        }
        #endregion

        #region constructor
        /// <summary>
        /// The parent may be null only for a helper that never reaches FindRoot, as in the
        /// first-chars condition below.
        /// </summary>
        public WhereFilterValue(ConstraintDef ConstraintConfig, FilterBindOperator Parent)
        {
            _ConstraintConfig = ConstraintConfig;
            _Parent = Parent;
        }

        #endregion
        #region methods
        /// <summary>
        /// Listeners hear about changes to CompareOperator and Value.
        /// </summary>
        public event ChangeAttrs OnChangedAttrs;

        /// <summary>
        /// Both the constraint name and the operator text are compared case-insensitively, so
        /// "Price"/"LIKE" matches "price"/"like".
        /// </summary>
        public bool CompareToWhereConstraint(WhereConstraint WhereConstr)
        {
            return (WhereConstr.Constraint.ToLower() == ConstraintConfig.Name.ToLower()) &&
                    (WhereConstr.Operator.ToLower() == Operator.ToLower());
        }

        /// <summary>
        /// Returns the first entry whose Constraint matches the configured name case-insensitively,
        /// ignoring the operator, or null when none matches.
        /// </summary>
        public AvailableWhereConstraint GetAvailConstraint(List<AvailableWhereConstraint> availConstrs)
        {
            foreach (AvailableWhereConstraint constr in availConstrs)
                if (constr.Constraint.ToLower() == ConstraintConfig.Name.ToLower()) return constr;
            return null;
        }

        /// <summary>
        /// Produces a readable "(Name Operator Value)" without going through ToSqlValue, so nothing
        /// is quoted or escaped; a Price filter with "&gt;" and 5 gives "(Price &gt; 5)", and a
        /// null value leaves an empty slot.
        /// </summary>
        public string ToText()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("(" + _ConstraintConfig.Name);
            sql.Append(" " + Operator + " ");
            sql.Append(Value + ")");

            return sql.ToString();
        }

        /// <summary>
        /// Chooses a literal format from the lowercased type name: text types, then float/double,
        /// then by the value's runtime type. Single quotes are always doubled, and asParameter
        /// drops the enclosing quotes from text literals.
        /// </summary>
        public static string ToSqlValue(object Value, string Type, bool asParameter)
        {
            string constrType = Type.ToLower();
            // Matches by substring, so "nvarchar(50)" and "varchar" both land here;
            // Convert.ToString turns null into an empty string, so a null text value becomes ''
            // rather than NULL. Example: O'Brien becomes 'O''Brien'.
            if (constrType.IndexOf("varchar") > -1 || constrType.IndexOf("ntext") > -1)
            {
                if (!asParameter)
                    return "'" + Convert.ToString(Value).Replace("'", "''") + "'";
                else
                    return Convert.ToString(Value).Replace("'", "''");
            }
            else if (constrType == "double" || constrType == "float")
            {
                // A comma decimal separator is switched to a dot, so "3,5" becomes 3.5 and passes
                // the numeric check; a null value is the one case here that yields the bare word
                // NULL.
                if (Value != null)
                {
                    string number = Value.ToString().Replace(",", ".");
                    return IsNumericLiteral(number) ? number : ToSqlTextLiteral(number, asParameter);
                }
                else
                    return "NULL";
            }
            else
                if (Value != null)
                {
                    // A bool value maps to 1 or 0 whatever the column type.
                    if (Value is bool)
                        return ((bool)Value ? "1" : "0");
                    else if (constrType == "bit")
                    {
                        // For bit columns, "1" and "0" pass through, "True"/"false" are parsed to
                        // 1/0, and anything else is treated as a number or a quoted string, so
                        // "yes" becomes 'yes'.
                        string temp = Value.ToString();
                        if (temp == "1" || temp == "0")
                            return temp;
                        else
                        {
                            bool result;
                            if (bool.TryParse(temp, out result))
                            {
                                if (result)
                                    return "1";
                                else
                                    return "0";
                            }
                            else
                                return IsNumericLiteral(temp) ? temp : ToSqlTextLiteral(temp, asParameter);
                        }
                    }
                    else if (Value is DateTime)
                    {
                        // A real DateTime value is formatted by StaticFunctions regardless of
                        // asParameter.
                        return StaticFunctions.DateTimeToSql((DateTime)Value);
                    }
                    else if (constrType == "datetime" && !asParameter)
                    {
                        // The string is parsed with the current culture; a parameter-mode datetime
                        // skips this branch and is handled by the generic branch below.
                        DateTime date;
                        if (DateTime.TryParse(Value.ToString(), out date))
                            return StaticFunctions.DateTimeToSql(date);
                        else
                            return ToSqlTextLiteral(Value.ToString(), asParameter);
                    }
                    else
                    {
                        // Numbers pass through unquoted and everything else is quoted: 42 gives
                        // 42, while abc gives 'abc'. A null value of these types returns an empty
                        // string.
                        string text = Value.ToString();
                        return IsNumericLiteral(text) ? text : ToSqlTextLiteral(text, asParameter);
                    }
                }
                else
                    return string.Empty;
        }

        /// <summary>
        /// Uses the invariant culture with NumberStyles.Float, so "1.5" and "1e3" count as numbers
        /// but "1,000" does not; NaN and infinity are rejected so they end up quoted.
        /// </summary>
        private static bool IsNumericLiteral(string text)
        {
            double number;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                && !double.IsNaN(number) && !double.IsInfinity(number);
        }

        /// <summary>
        /// Doubles embedded single quotes; quotes are added around the text only when not in
        /// parameter mode.
        /// </summary>
        private static string ToSqlTextLiteral(string text, bool asParameter)
        {
            string escaped = text.Replace("'", "''");
            return asParameter ? escaped : "'" + escaped + "'";
        }

        public string ToDynSql(List<AvailableWhereConstraint> availConstrs, bool useEncryption)
        {
            return ToDynSql(availConstrs, useEncryption, true);
        }

        /// <summary>
        /// The configured constraint must be present in availConstrs, since a null lookup result
        /// would fail at the Reverse check.
        /// </summary>
        public string ToDynSql(List<AvailableWhereConstraint> availConstrs, bool useEncryption, bool withFullText)
        {
            AvailableWhereConstraint availConstr = GetAvailConstraint(availConstrs);

            if (availConstr.Reverse)
                return ToDynSqlReverse(availConstr, useEncryption);
            else
                return ToDynSql(availConstr, useEncryption, withFullText);
        }
        public string ToDynSqlJoin(List<AvailableWhereConstraint> availConstrs, bool useEncryption, bool rankNeeded, bool defLangNeeded, int resIndex, bool useCommonTextField)
        {
            return string.Empty;
        }
        /// <summary>
        /// Renders the forward form and, as side effects, registers joins and parameters on the
        /// root node. Branches are tried in order: full-text operators, undefined/IS NULL, bitwise,
        /// BETWEEN, INRANGE, EXISTS, then plain comparisons.
        /// </summary>
        private string ToDynSql(AvailableWhereConstraint availConstr, bool useEncryption, bool withFullText)
        {
            StringBuilder sql = new StringBuilder();
            string sqlExpression = availConstr.SqlExpression;
            bool useEncryptionForConstraint = false;
            // The encrypted expression is used only when the caller asks for encryption and this
            // constraint defines one; that choice later enables the first-chars condition.
            if (useEncryption && !String.IsNullOrEmpty(availConstr.SqlExpressionEncrypted))
            {
                sqlExpression = availConstr.SqlExpressionEncrypted;
                useEncryptionForConstraint = true;
            }

            // The join-aware expression is used only outside an OR group, matching the rule below
            // that joins from OR groups are not added to the root.
            if (!string.IsNullOrEmpty(availConstr.SqlJoin) && !string.IsNullOrEmpty(availConstr.SqlExpressionWithJoin))
            {
                if (!IsInOrGroup())
                    sqlExpression = availConstr.SqlExpressionWithJoin;
            }


            // The outer parentheses are omitted only for a parameter constraint in
            // NOTDEFINEDWITHVALUE mode; this test must stay identical to the closing one after the
            // branches.
            if (!availConstr.AsParameter || CompareOperator != EnumCompareOperator.NOTDEFINEDWITHVALUE) sql.Append("(");
            if (Operator == null) CompareOperator = EnumCompareOperator.NOTDEFINED; 
            // Full-text branches use the constraint's full-text expression instead of
            // sqlExpression, so the encrypted and join variants do not apply here.
            if (Operator.ToLower() == "contains")
            {
                sql.Append(" " + Operator + " ");
                sql.Append("(");
                sql.Append(availConstr.GetFullTextExpression());
                sql.Append(",");
                sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                sql.Append(",");
                sql.AppendFormat(" LANGUAGE '{0}'", _CurrentLanguageTerm.ToString());
                sql.Append(")");
                // With the default Czech term the result is "( CONTAINS (expr,'x', LANGUAGE
                // 'Czech') OR CONTAINS (expr,'x', LANGUAGE 'English'))", the language being
                // written as the enum member name.
                if (_CurrentLanguageTerm != EnumLanguageTerm.English)
                {
                    //hledani ceskych krav bez diakritiky
                    sql.Append(" OR");
                    sql.Append(" " + Operator + " ");
                    sql.Append("(");
                    sql.Append(availConstr.GetFullTextExpression());
                    sql.Append(",");
                    sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                    sql.Append(",");
                    sql.AppendFormat(" LANGUAGE '{0}'", EnumLanguageTerm.English.ToString());
                    sql.Append(")");
                }
            }
            else if (Operator.ToLower() == "freetext")
            {
                // FREETEXT gets a single clause in the current language, with no English
                // alternative.
                sql.Append(" " + Operator + " ");
                sql.Append("(");
                sql.Append(availConstr.GetFullTextExpression());
                sql.Append(",");
                sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                sql.Append(",");
                sql.AppendFormat(" LANGUAGE '{0}'", _CurrentLanguageTerm.ToString());
                sql.Append(")");
            }
            else if (Operator.ToLower() == "is null" || Operator.ToLower() == "is not null" || _Operator.ToLower() == string.Empty)
            {
                // In NOTDEFINED mode the value is substituted into every {0} of the expression;
                // with an expression of "Stock > {0}" and value 5 the output is "(Stock > 5  )".
                if (this.CompareOperator == EnumCompareOperator.NOTDEFINED)
                {
                    if (!string.IsNullOrEmpty(sqlExpression))
                        sqlExpression = sqlExpression.Replace("{0}", ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                }
                sql.Append(sqlExpression);
                sql.Append(" " + Operator + " ");
                // In NOTDEFINEDWITHVALUE mode the expression is expected to end in its own
                // comparison, and the value is appended after it.
                if (this.CompareOperator == EnumCompareOperator.NOTDEFINEDWITHVALUE)
                    sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));                




            }
            else if (Operator.ToLower() == "&=")
            {
                // This branch reads availConstr.SqlExpression directly, so the encrypted or
                // join-aware choice made above does not apply. Value 4 on Flags renders "((Flags &
                // 4 = 4))", true when every bit of the value is set.
                sql.Append("(");
                sql.Append(availConstr.SqlExpression);
                sql.Append(" & ");
                sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                sql.Append(" = ");
                sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                sql.Append(")");
            }
            else if (_CompareOperator == EnumCompareOperator.BETWEEN)
            {
                // The value comes first and the expression supplies the bounds: value 10 with
                // "MinQty AND MaxQty" gives "(10 BETWEEN MinQty AND MaxQty)"; an expression
                // already starting with uppercase "BETWEEN" gets no second keyword.
                sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                if (!string.IsNullOrEmpty(sqlExpression) && !sqlExpression.StartsWith("BETWEEN"))
                    sql.Append(" BETWEEN ");
                else
                    sql.Append(" ");
                sql.Append(sqlExpression);
            }
            else if (_CompareOperator == EnumCompareOperator.INRANGE)
            {
                // Splits the value into bounds; see getSqlRangeExpression for the accepted
                // formats.
                sql.Append(getSqlRangeExpression(sqlExpression));
            }
            else
            {
                // EXISTS wraps the expression as a subquery and ignores Value.
                if (Operator.ToLower() == "exists")
                {
                    sql.Append(" EXISTS(");
                    sql.Append(sqlExpression);
                    sql.Append(")");
                }
                else
                {
                    // A non-empty FieldSQL on an extended constraint definition replaces whichever
                    // expression was chosen above.
                    if (ConstraintConfig is ConstraintDefEx)
                    {
                        ConstraintDefEx c1 = ConstraintConfig as ConstraintDefEx;
                        if (!string.IsNullOrEmpty(c1.FieldSQL))
                        {
                            sqlExpression = c1.FieldSQL;
                        }
                    }
                    //resolves ntext = 'var' issue, when comparing ntext field
                    if ((Operator == "=" || Operator == "!=") && ConstraintConfig.ConstraintType.ToLower() == "ntext")
                    {
                        // SQL Server does not accept an equality comparison on ntext, so the field
                        // is cast to nvarchar(max) first.
                        sqlExpression = "cast(" + sqlExpression + " as nvarchar(max))";
                    }

                    //for text constraints, condition is IsNull(field, '') = '' instead field = ''
                    if ((Operator == "=" || Operator == "!=") && ConstraintConfig.IsTextConstraint() && !(Value != null && (Value.ToString() != "")))
                    {
                        // Applies only when the value is null or empty: an empty Name filter
                        // renders "(IsNull(Name, '') = '')", so NULL rows match as well.
                        sqlExpression = "IsNull(" + sqlExpression + ", '')";
                    }

                    sql.Append(sqlExpression);
             
                    // A literal of exactly NULL, such as a null float value, turns "=" into " IS
                    // NULL " because "= NULL" never matches in SQL.
                    string valueModified = ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter);
                    if (valueModified == "NULL" && Operator == "=")
                        sql.Append(" IS NULL ");
                    else if (valueModified == "NULL" && Operator == "!=")
                        sql.Append(" IS NOT NULL ");
                    else
                    {
                        sql.Append(" " + Operator + " ");
                        sql.Append(valueModified);
                    }

                    //ak je potrebne, vytvorit podmienku pre predbezne testovanie
                    if (useEncryptionForConstraint)
                    {
                        // Only reached when the encrypted expression was selected; the extra
                        // condition is appended inside the same parentheses.
                        bool isFirstCharsConditionsNeeded = getIsFirstCharsConditionsNeeded(availConstr);
                        if (isFirstCharsConditionsNeeded)
                        {
                            appendFirstCharsConditionForEncrypted(availConstr, sql);
                        }
                    }
                }
            }


            // Closes the parenthesis opened before the branches under the same test.
            if (!availConstr.AsParameter || CompareOperator != EnumCompareOperator.NOTDEFINEDWITHVALUE) sql.Append(")");

            //test join
            if (!string.IsNullOrEmpty(availConstr.SqlJoin))
            {
                // Joins are collected on the root so they are emitted once for the whole filter
                // tree; both collections are created together when the list is missing.
                FilterBindOperator root = FindRoot();
                if (root.WhereJoins == null)
                {
                    root.WhereJoins = new List<string>();
                    root.WhereJoinsTable = new Dictionary<string, bool>();
                }

                // A join is skipped only for a bit constraint with an INNER join whose operator is
                // neither NOTDEFINED nor "=" with a true value (1, true, "1" or "TRUE"); a bit "=
                // 0" with an INNER join therefore adds no join. The "bit" comparison here is
                // case-sensitive.
                if (CompareOperator == EnumCompareOperator.NOTDEFINED || 
                    (CompareOperator == EnumCompareOperator.ISEQUAL && ConstraintConfig.ConstraintType == "bit" && (Value is int && (int)Value == 1 || Value is bool && (bool)Value || Value is string && (string)Value == "1" || Value is string && (((string)Value)).ToUpper() == "TRUE") && availConstr.SqlJoin.ToUpper().StartsWith("INNER")) ||
                    ConstraintConfig.ConstraintType != "bit" || !availConstr.SqlJoin.ToUpper().StartsWith("INNER"))
                {
                    //tably v or bloku nepridavat
                    if (!IsInOrGroup())
                    {
                        // Keyed by the uppercased constraint name, so a constraint used by several
                        // leaves contributes its join only once, and the first one stays.
                        if (!root.WhereJoinsTable.ContainsKey(availConstr.Constraint.ToUpper()))
                        {
                            root.WhereJoinsTable.Add(availConstr.Constraint.ToUpper(), true);
                            root.WhereJoins.Add(availConstr.SqlJoin);
                        }
                    }
                }
            }

            // Parameter constraints are stored on the root as "@" plus the constraint name,
            // replacing any earlier entry, so the last rendering wins.
            if (availConstr.AsParameter)
            {
                FilterBindOperator root = FindRoot();
                if (root.Parametres == null) root.Parametres = new ArrayList();
                DictionaryEntry? existing = root.FindParameter(availConstr.Constraint);
                DictionaryEntry de = new DictionaryEntry();
                de.Key = "@" + availConstr.Constraint;
                if (existing.HasValue) root.RemoveParameter(de.Key.ToString());
                // Without UseSQLExpression the parameter holds the whole rendered condition and
                // the method returns an empty string, so nothing is inlined; with it, the
                // parameter holds only the literal and the condition is also returned.
                if (!availConstr.UseSQLExpression) de.Value = sql.ToString();
                else
                {
                    string value = ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter);
                    de.Value = value;
                }
                root.Parametres.Add(de);
                if (!availConstr.UseSQLExpression) return string.Empty;

            }

            // Declares an extra parameter with the value NULL unless the root already has it, so
            // an existing value is never overwritten.
            if (!string.IsNullOrEmpty(availConstr.AddParameter))
            {
                FilterBindOperator root = FindRoot();
                if (root.Parametres == null) root.Parametres = new ArrayList();
                DictionaryEntry? existing = root.FindParameter(availConstr.AddParameter);
                if (!existing.HasValue)
                {
                    DictionaryEntry de = new DictionaryEntry();
                    de.Key = "@" + availConstr.AddParameter;
                    de.Value = "NULL";
                    root.Parametres.Add(de);
                }
            }           


            return sql.ToString();
        }

        #region test first 2 chars condition
        /// <summary>
        /// Appends " AND (IsEncrypted AND shortcond OR NOT(IsEncrypted))", where shortcond compares
        /// the same constraint against at most the first two characters of the value. Parts tied to
        /// IsEncryptedExpression are left out when it is empty.
        /// </summary>
        private void appendFirstCharsConditionForEncrypted(AvailableWhereConstraint availConstr, StringBuilder strBuilder)
        {
            WhereFilterValue cond = new WhereFilterValue(ConstraintConfig, null);
            cond.CompareOperator = CompareOperator;

            string val = Value.ToString();
            bool endPercent = val.EndsWith("%");
            //remove trailing %
            if (endPercent)
            {
                val = val.Substring(0, val.Length - 1);
            }

            // Examples: LIKE "Novak%" becomes "No" and "=" Novak becomes "No", while a short LIKE
            // "ab%" becomes "ab" and gets its "%" back as "ab%".
            if (val.Length > 2)
            {
                val = val.Substring(0, 2);
            }
            else
            {
                //se zastoupenim procent
                if (endPercent) val += "%";
            }

            cond.Value = val;
            strBuilder.Append(" AND (");
            if (!string.IsNullOrEmpty(availConstr.IsEncryptedExpression)) strBuilder.Append(availConstr.IsEncryptedExpression + " AND ");
            // The helper renders with encryption off, so it uses the plain SqlExpression and
            // cannot recurse into another first-chars condition; having no parent, it must not
            // reach the join, parameter or AddParameter steps, which call FindRoot. Its
            // ValueAsParameter is false, so the value is quoted.
            strBuilder.Append(cond.ToDynSql(availConstr, false, false));
            if (!string.IsNullOrEmpty(availConstr.IsEncryptedExpression))
                strBuilder.Append(" OR NOT(" + availConstr.IsEncryptedExpression + ")");
            strBuilder.Append(")");
        }

        /// <summary>
        /// True only when the constraint has a shortcut and a non-null value is compared with "="
        /// or with a LIKE prefix pattern: "ab%" qualifies, "%ab" and "ab" do not.
        /// </summary>
        private bool getIsFirstCharsConditionsNeeded(AvailableWhereConstraint availConstr)
        {
            bool isNeeded = false;
            if (availConstr.EncryptedHasShortcut && Value != null)
            {
                if (Operator == "=")
                {
                    isNeeded = true;
                }
                else if (Operator == "LIKE")
                {
                    string val = string.Empty;
                    if (Value != null) val = Value.ToString();
                    if (!string.IsNullOrEmpty(val) && !val.StartsWith("%") && val.EndsWith("%"))
                    {
                        isNeeded = true;
                    }
                }
            }
            return isNeeded;
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Walks every ancestor; an OR node counts only when it has more than one child, so a
        /// single-child OR behaves like a plain group.
        /// </summary>
        private bool IsInOrGroup()
        {
            FilterBindOperator parent = Parent;
            while (parent != null)
            {
                if (parent.EnumOperator == EnumBindOperator.OR)
                {
                    if (parent.ChildItems.Count > 1)
                        return true;
                }
                parent = parent.Parent;
            }
            return false;
        }

        /// <summary>
        /// Returns null for a null value; a value containing ";" is split on every semicolon, so
        /// "1;2;3" gives three parts, which the range builders do not render.
        /// </summary>
        private string[] splitBetweenValue(object value)
        {
            if (value == null) return null;
            string strVal = value.ToString();
            if (strVal.Contains(";"))
            {
                return strVal.Split(';');
            }
            // The search starts at index 1, so a leading minus is not a separator: "-20" stays one
            // part, "10-20" gives 10 and 20, and "10-" gives 10 and an empty string.
            int i = strVal.IndexOf('-', 1);
            if (i > 0)
            {
                string[] s = new string[2];
                s[0] = strVal.Substring(0, i);
                s[1] = strVal.Substring(i + 1);
                return s;
            }
            else
            {
                string[] s = new string[1];
                s[0] = strVal;
                return s;
            }
        }

        /// <summary>
        /// Converts each bound separately and joins them with AND: "5" and "9" on an int constraint
        /// give "5 AND 9".
        /// </summary>
        private string ToSqlBetweenValue(string value1, string value2, string constraintType)
        {
            return ToSqlValue(value1, constraintType, ValueAsParameter) + " AND " + ToSqlValue(value2, constraintType, ValueAsParameter);
        }
        /// <summary>
        /// Renders the reversed form, with the value on the left and the constraint expression on
        /// the right. Unlike the forward form it does no join-aware expression choice, join
        /// registration, first-chars condition or AddParameter step.
        /// </summary>
        private string ToDynSqlReverse(AvailableWhereConstraint availConstr, bool useEncryption)
        {
            string sqlExpression = availConstr.SqlExpression;
            if (useEncryption && !String.IsNullOrEmpty(availConstr.SqlExpressionEncrypted)) sqlExpression = availConstr.SqlExpressionEncrypted;

            StringBuilder sql = new StringBuilder();

            if (!availConstr.AsParameter || CompareOperator != EnumCompareOperator.NOTDEFINEDWITHVALUE) sql.Append("(");
            if (Operator == null)
                CompareOperator = EnumCompareOperator.NOTDEFINED;
            
            if (Operator.ToLower() == "contains")
            {
                sql.Append(" " + Operator + " ");
                sql.Append("(");
                sql.Append(availConstr.GetFullTextExpression());
                sql.Append(",");
                sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                sql.Append(",");
                sql.AppendFormat(" LANGUAGE '{0}'", _CurrentLanguageTerm.ToString());  
                sql.Append(")");
                if (_CurrentLanguageTerm != EnumLanguageTerm.English)
                {
                    //hledani ceskych krav bez diakritiky
                    sql.Append(" OR");
                    sql.Append(" " + Operator + " ");
                    sql.Append("(");
                    sql.Append(availConstr.GetFullTextExpression());
                    sql.Append(",");
                    sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                    sql.Append(",");
                    sql.AppendFormat(" LANGUAGE '{0}'", EnumLanguageTerm.English.ToString());
                    sql.Append(")");
                }
            }
            else if (Operator.ToLower() == "freetext")
            {
                sql.Append(" " + Operator + " ");
                sql.Append("(");
                sql.Append(availConstr.GetFullTextExpression());
                sql.Append(",");
                sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                sql.Append(",");
                sql.AppendFormat(" LANGUAGE '{0}'", _CurrentLanguageTerm.ToString());
                sql.Append(")");
            }
            else if (Operator.ToLower() == "is null" || Operator.ToLower() == "is not null" || _Operator.ToLower() == string.Empty)
            {
                // Unlike the forward form, no {0} substitution is done here for NOTDEFINED.
                sql.Append(sqlExpression);
                sql.Append(" " + Operator + " ");
                if (this.CompareOperator == EnumCompareOperator.NOTDEFINEDWITHVALUE)
                    sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
            }
            else if (Operator.ToLower() == "&=")
            {
                // Here the selected expression is used, so the encrypted variant applies, unlike
                // the forward bitwise branch.
                sql.Append("(");
                sql.Append(sqlExpression);
                sql.Append(" & ");
                sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                sql.Append(" = ");
                sql.Append(ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter));
                sql.Append(")");
            }
            else
            {
                if (Operator.ToLower() == "exists")
                {
                    sql.Append(" EXISTS(");
                    sql.Append(sqlExpression);
                    sql.Append(")");
                }
                else
                {
                    if (ConstraintConfig is ConstraintDefEx)
                    {
                        ConstraintDefEx c1 = ConstraintConfig as ConstraintDefEx;
                        if (!string.IsNullOrEmpty(c1.FieldSQL))
                        {
                            sqlExpression = c1.FieldSQL;
                        }
                    }
                    //resolves ntext = 'var' issue, when comparing ntext field
                    if ((Operator == "=" || Operator == "!=") && ConstraintConfig.ConstraintType.ToLower() == "ntext")
                    {
                        sqlExpression = "cast(" + sqlExpression + " as nvarchar(max))";
                    }

                    //for text constraints, condition is IsNull(field, '') = '' instead field = ''
                    if ((Operator == "=" || Operator == "!=") && ConstraintConfig.IsTextConstraint() && !(Value != null && (Value.ToString() != "" )))
                    {
                        sqlExpression = "IsNull(" + sqlExpression + ", '')";
                    }
                    string valueModified = ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter);
                    if (valueModified == "NULL" && Operator == "=")
                        sql.Append(" IS NULL ");
                    else if (valueModified == "NULL" && Operator == "!=")
                        sql.Append(" IS NOT NULL ");
                    else if (Operator.ToUpper() == "BETWEEN")
                    {
                        // The keyword check ignores case here, so an expression starting with
                        // "between" is not given a second keyword.
                        sql.Append(valueModified);
                        if (!string.IsNullOrEmpty(sqlExpression) && !sqlExpression.ToLower().StartsWith("between"))
                            sql.Append(" " + Operator + " ");
                        else
                            sql.Append(" ");
                        sql.Append(sqlExpression);
                    }
                    else if (Operator.ToUpper() == "INRANGE")
                    {
                        string s = getSqlReverseRangeExpression(sqlExpression);
                        sql.Append(s);
                    }
                    else
                    {
                        // Value 5 with ">" on MinQty renders "(5 > MinQty)".
                        sql.Append(valueModified);
                        sql.Append(" " + Operator + " ");
                        sql.Append(sqlExpression);
                    }
                }
            }

            if (!availConstr.AsParameter || CompareOperator != EnumCompareOperator.NOTDEFINEDWITHVALUE) sql.Append(")");

            // Unlike the forward form, an existing parameter with the same key is not removed
            // before the new entry is added.
            if (availConstr.AsParameter)
            {
                FilterBindOperator root = FindRoot();
                if (root.Parametres == null) root.Parametres = new ArrayList();

                DictionaryEntry de = new DictionaryEntry();
                de.Key = "@" + availConstr.Constraint;
                if (!availConstr.UseSQLExpression) de.Value = sql.ToString();
                else
                {
                    string value = ToSqlValue(Value, ConstraintConfig.ConstraintType, ValueAsParameter);
                    de.Value = value;
                }
                root.Parametres.Add(de);
                if (!availConstr.UseSQLExpression) return string.Empty;

            }

            return sql.ToString();
        }
        /// <summary>
        /// Mirrors getSqlRangeExpression with the sides swapped: "10-20" gives "10 AND 20 BETWEEN
        /// expr", ";20" gives "20 &lt;= expr", "10-" gives "10 &gt;= expr", and a single value
        /// gives "value = expr".
        /// </summary>
        private string getSqlReverseRangeExpression(string sqlFieldExpression)
        {
            string ret = string.Empty;
            string[] s = splitBetweenValue(Value);
            if (s == null) return ret;

            if (s.Length == 2)
            {
                if (!string.IsNullOrEmpty(s[0]) && !string.IsNullOrEmpty(s[1]))
                {
                    ret += ToSqlBetweenValue(s[0], s[1], ConstraintConfig.ConstraintType);
                    ret += " BETWEEN ";
                    ret += sqlFieldExpression;
                    return ret;
                }
                else if (string.IsNullOrEmpty(s[0]))
                {
                    return ToSqlValue(s[1], ConstraintConfig.ConstraintType, ValueAsParameter) + " <= " + sqlFieldExpression;
                }
                else if (string.IsNullOrEmpty(s[1]))
                {
                    return ToSqlValue(s[0], ConstraintConfig.ConstraintType, ValueAsParameter) + " >= " + sqlFieldExpression;
                }
            }
            else if (s.Length == 1)
            {
                return ToSqlValue(s[0], ConstraintConfig.ConstraintType, ValueAsParameter) + " = " + sqlFieldExpression;
            }

            return string.Empty;
        }
        /// <summary>
        /// Turns the split value into a range test: "10-20" gives "Price BETWEEN 10 AND 20", ";20"
        /// gives "Price &lt;= 20", "10-" gives "Price &gt;= 10", "-20" gives "Price = -20". More
        /// than two parts, or two empty parts, yield an empty string.
        /// </summary>
        private string getSqlRangeExpression(string sqlFieldExpression)
        {
            string ret = string.Empty;
            string[] s = splitBetweenValue(Value);
            if (s == null) return ret;

            if (s.Length == 2)
            {
                if (!string.IsNullOrEmpty(s[0]) && !string.IsNullOrEmpty(s[1]))
                {
                    ret += sqlFieldExpression;
                    ret += " BETWEEN ";
                    ret += ToSqlBetweenValue(s[0], s[1], ConstraintConfig.ConstraintType);
                    return ret;
                }
                else if (string.IsNullOrEmpty(s[0]))
                {
                    return sqlFieldExpression + " <= " + ToSqlValue(s[1], ConstraintConfig.ConstraintType, ValueAsParameter);
                }
                else if (string.IsNullOrEmpty(s[1]))
                {
                    return sqlFieldExpression + " >= " + ToSqlValue(s[0], ConstraintConfig.ConstraintType, ValueAsParameter);
                }
            }
            else if (s.Length == 1)
            {
                return sqlFieldExpression + " = " + ToSqlValue(s[0], ConstraintConfig.ConstraintType, ValueAsParameter);
            }
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// kontroluje jestli value se da pouzit pro query podminku, v opacnem pripade nezarika, bude se ignorovat
        /// </summary>
        /// <returns>false, pokud hodnota je ignorovana, test v commandu spoctu a do dynsql se vstup nepridava</returns>
        internal bool IsConditionMatch()
        {
            // Without a usage condition, and for any condition other than the two below, the value
            // always counts as usable.
            if (!string.IsNullOrEmpty(((AvailableWhereConstraint)WhereConstraint).UsageCondition))
            {
                switch (((AvailableWhereConstraint)WhereConstraint).UsageCondition.ToUpper())
                {

                        // Null, int 0, double 0 and the string "0" are rejected; values of other
                        // types, such as a long 0 or a decimal 0, are accepted.
                        case "NONZERO":
                        case "<>0"://int nebo double
                        if (Value == null) return false;
                        if (Value is int)
                        {
                            int v = (int)Value;
                            return (v != 0);
                        }
                        else if (Value is double)
                        {
                            double v = (double)Value;
                            return v != 0;
                        }
                        else if (Value is string)
                        {
                            string v = (string)Value;
                            return v != "0";
                        }
                        else
                            return true;
                }

            }
            
            
            return true;
        }

        #endregion
    }
}
