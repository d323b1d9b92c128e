/*
 * Turns the full-text filter values under this operator into SQL Server full-text SQL in one of
 * two forms: a CONTAINS predicate for a WHERE clause (ToDynSql), or an INNER JOIN onto a derived
 * table of product ids and ranks built from CONTAINSTABLE selects combined by UNION
 * (ToDynSqlJoin). Both forms gather every WhereFilterValue below this node through
 * getAllContainsFilters. Each value is resolved to a table and column through its
 * AvailableWhereConstraint, and columns are grouped per table in Hashtables before one search per
 * table is written. Each search is written in Language and, unless Language upper-cased is
 * ENGLISH, again with LANGUAGE 'English'. The join form adds rank weights and name and
 * catalogue-number scoring, and searches coupled variant products when FullTextSearchInGroup is
 * on. Its output keeps {CURRENTLANGUAGEID} and {DEFAULTLANGUAGEID} placeholders in the text.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Text.RegularExpressions;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// Operator node whose children are all treated as full-text terms. The WHERE form searches
    /// every table with the value of the last searched filter. The join form searches each table
    /// key with the value of the first filter that created that key.
    /// </summary>
    public class FilterContainsBindOperator : FilterBindOperator
    {
        /// <summary>
        /// Cache behind FullTextSearchInGroup. Because it is static, the value computed by the
        /// first instance that reads the property is reused by every later instance, whatever root
        /// those instances have.
        /// </summary>
        private static bool? _fullTextSearchInGroup;
        /// <summary>
        /// Default full-text language, stored with its SQL quotes because it is spliced verbatim
        /// after LANGUAGE in every generated CONTAINS and CONTAINSTABLE call.
        /// </summary>
        private string _Language  = "'Czech'";
        /// <summary>
        /// The value is inserted into SQL as given, without quoting or escaping, so it must already
        /// be a valid SQL literal like the default. The English passes are skipped only when the
        /// upper-cased value is exactly ENGLISH. The default "'Czech'" upper-cases to "'CZECH'", so
        /// it gets the extra English pass.
        /// </summary>
        public string Language
        {
            get { return _Language; }
            set { _Language = value; }
        }
        
        /// <summary>
        /// ToDynSql and ToDynSqlJoin read Parent.EnumOperator without a null check, so this node
        /// needs a non-null parent.
        /// </summary>
        internal FilterContainsBindOperator(FilterBindOperator Parent)
            : base(Parent)
        {

        }

        #region translating
        /// <summary>
        /// vrací filtr jako textovou reprezentaci pro query na db v duálním formátu (SQL)
        /// </summary>
        /// <param name="availConstrs">seznam povolených filtrovacích omezení - podklad pro převod</param>
        /// <param name="useEncryption">povolit převod filtru jako šifrovaný</param>
        /// <returns>textová reprezentace pro query na db</returns>
        public override string ToDynSql(List<AvailableWhereConstraint> availConstrs, bool useEncryption)
        {
            // The two-argument form always includes the full-text conditions.
            return ToDynSql(availConstrs, useEncryption, true);
        }



        /// <summary>
        /// vrací filtr jako textovou reprezentaci pro query na db v duálním formátu (SQL)
        /// </summary>
        /// <param name="availConstrs">seznam povolených filtrovacích omezení - podklad pro převod</param>
        /// <param name="useEncryption">povolit převod filtru jako šifrovaný</param>
        /// <param name="withFullText">true when generate sql with fulltext, false when generate sql without fulltext </param>
        /// <returns>textová reprezentace pro query na db</returns>
        public override string ToDynSql(List<AvailableWhereConstraint> availConstrs, bool useEncryption,bool withFullText)
        {
            List<WhereFilterValue> containsToExclude = null;
            // When full text is not wanted, every contains filter goes on the exclusion list, so
            // the method returns an empty string. This is skipped when the parent or grandparent
            // is a NOT. ToDynSqlJoin returns nothing in that case, which leaves the WHERE text as
            // the only place the search appears.
            if (!withFullText && Parent.EnumOperator != EnumBindOperator.NOT && (Parent.Parent == null || Parent.Parent.EnumOperator != EnumBindOperator.NOT))
            {
                containsToExclude = getAllContainsFilters();
            }

            
            
            StringBuilder result = new StringBuilder();
            if (this.ChildItems.Count > 0)
            {
                // containsExpr maps a table name to its comma-joined full expressions.
                // containsTable maps a default-language table to comma-joined table.column pairs.
                // defLangConditions keeps the first condition recorded for each default-language
                // table.
                Hashtable containsExpr = new Hashtable();
                Hashtable containsTable = new Hashtable();
                Dictionary<string, string> defLangConditions = new Dictionary<string, string>();

                char[] dotChr = new char[] { '.' };
                string defLangCondition = string.Empty;
                List<WhereFilterValue> wherefilterValues = this.getAllContainsFilters();

                string tabValue = string.Empty;
                bool asParameter = false;

                if (wherefilterValues.Count > 0)
                {
                    // Seeded from the first filter and then overwritten by each searched filter,
                    // so the last searched value is the text used in every CONTAINS below.
                    // asParameter always stays the first filter's flag.
                    tabValue = wherefilterValues[0].Value.ToString();
                    asParameter = wherefilterValues[0].ValueAsParameter;
                    foreach (WhereFilterValue wherefilterValue in wherefilterValues)
                    {
                        bool isValid = (wherefilterValue != null);
                        // The lookup matches by reference. When the exclusion list was built it
                        // holds every filter, so no filter passes.
                        if (isValid && containsToExclude != null) if (containsToExclude.Contains(wherefilterValue)) isValid = false;

                        if (isValid)
                        {
                            tabValue = wherefilterValue.Value.ToString();


                            WhereFilterValue wfValue = wherefilterValue;
                            // The filter's constraint is found in availConstrs. Its full-text
                            // expression and its default-language settings drive everything that
                            // follows for this filter.
                            AvailableWhereConstraint availWhereConstr = wherefilterValue.GetAvailConstraint(availConstrs);
                            // The expression is expected as "table.column" or as a bare column. It
                            // is stored whole in containsExpr; only its parts are used for
                            // grouping and for the default-language column.
                            string expr = availWhereConstr.GetFullTextExpression();

                            string defLangTable = string.Empty;
                            // Language-text constraints also record a default-language table and
                            // condition. These produce an extra OR branch that searches that table
                            // under that condition.
                            if (wfValue.ConstraintConfig.IsLangTextConstraint())
                            {
                                defLangTable = availWhereConstr.GetDefLangTable();
                                defLangCondition = availWhereConstr.DefLangCondition;
                                if (!string.IsNullOrEmpty(defLangCondition) && !string.IsNullOrEmpty(defLangTable))
                                {
                                    if (!defLangConditions.ContainsKey(defLangTable))
                                        defLangConditions.Add(defLangTable, defLangCondition);
                                }
                            }


                            // Only the first two dot-separated parts are read. For
                            // "ProductBase.strName", table is "ProductBase" and column is
                            // "strName".
                            string[] splittedExpr = expr.Split(dotChr, StringSplitOptions.RemoveEmptyEntries);

                            string table, column;

                            if (splittedExpr.Length > 1)
                            {
                                table = splittedExpr[0].Trim();
                                column = splittedExpr[1].Trim();
                                if (!containsExpr.Contains(table))
                                {
                                    containsExpr.Add(table, expr);
                                }
                                else
                                {
                                    Hashtable hsh = containsExpr;
                                    object key = table;
                                    // A second expression for a table already seen extends its
                                    // list. "ProductBase.strName" followed by
                                    // "ProductBase.strKeywords" gives
                                    // "ProductBase.strName,ProductBase.strKeywords", so a single
                                    // CONTAINS covers both columns.
                                    hsh[key] = hsh[key] + "," + expr;
                                }

                            }
                            else
                            {
                                // Bare columns are grouped under the empty-string key, so all of
                                // them share one CONTAINS.
                                table = string.Empty;
                                column = splittedExpr[0].Trim();
                                if (!containsExpr.Contains(table))
                                {
                                    containsExpr.Add(table, expr);
                                }
                                else
                                {
                                    Hashtable hsh = containsExpr;
                                    object key = table;
                                    hsh[key] = hsh[key] + "," + expr;
                                }

                            }
                            if (!string.IsNullOrEmpty(defLangTable))
                            {
                                // The column is re-qualified with the default-language table:
                                // table T and column strName give "T.strName".
                                string commonCond = defLangTable + "." + column;
                                if (!containsTable.ContainsKey(defLangTable))
                                    containsTable.Add(defLangTable, commonCond);
                                else
                                {
                                    Hashtable hsh = containsTable;
                                    object key = defLangTable;
                                    hsh[key] = hsh[key] + "," + commonCond;
                                }
                            }
                        }
                    }

                    // Writes one CONTAINS per table key, joined by OR. The first term opens an
                    // outer parenthesis that is closed at the end. Hashtable enumeration order is
                    // unspecified, so the order of the OR terms can vary without changing the
                    // result.
                    foreach (object key in containsExpr.Keys)
                    {
                        if (result.Length == 0) result.Append("(CONTAINS ("); else result.Append(" OR CONTAINS (");
                        result.Append("(" + containsExpr[key] + "),");
                        // Every term uses the same tabValue and asParameter, whichever table it
                        // searches.
                        result.Append(WhereFilterValue.ToSqlValue(tabValue, "varchar", asParameter));
                        result.Append(", LANGUAGE " + Language + ")");

                    }

                    foreach (object key in containsTable.Keys)
                    {
                        string tableKey = key as string;
                        // A default-language table whose constraint had an empty DefLangCondition
                        // falls back to the hard-coded "ProductBaseLangAttrs.intIDProductBase is
                        // null" condition. Tables that had a condition use the first one recorded.
                        if (defLangConditions.ContainsKey(tableKey))
                            defLangCondition = defLangConditions[tableKey];
                        else
                            defLangCondition = "ProductBaseLangAttrs.intIDProductBase is null";
                        result.Append(" OR (");
                        result.Append(defLangCondition);
                        result.Append(" AND CONTAINS (");
                        result.Append("(" + containsTable[key] + "),");
                        result.Append(WhereFilterValue.ToSqlValue(tabValue, "varchar", asParameter));
                        result.Append(", LANGUAGE " + Language + ")");
                        result.Append(")");

                    }

                    // Repeats both groups of terms with LANGUAGE 'English' unless Language
                    // upper-cased is exactly ENGLISH. With the default, the comparison sees
                    // "'CZECH'", so this pass runs.
                    if (Language.ToUpper() != "ENGLISH")
                    {
                        foreach (object key in containsExpr.Keys)
                        {
                            if (result.Length == 0) result.Append("(CONTAINS ("); else result.Append(" OR CONTAINS (");
                            result.Append("(" + containsExpr[key] + "),");
                            result.Append(WhereFilterValue.ToSqlValue(tabValue, "varchar", asParameter));
                            result.Append(", LANGUAGE 'English')");

                        }

                        foreach (object key in containsTable.Keys)
                        {
                            string tableKey = key as string;
                            if (defLangConditions.ContainsKey(tableKey))
                                defLangCondition = defLangConditions[tableKey];
                            else
                                defLangCondition = "ProductBaseLangAttrs.intIDProductBase is null";
                            result.Append(" OR (");
                            result.Append(defLangCondition);
                            result.Append(" AND CONTAINS (");
                            result.Append("(" + containsTable[key] + "),");
                            result.Append(WhereFilterValue.ToSqlValue(tabValue, "varchar", asParameter));
                            result.Append(", LANGUAGE 'English')");
                            result.Append(")");

                        }

                    }

                    // Closes the outer parenthesis only when some term was written, so a fully
                    // excluded filter set yields an empty string.
                    if (result.Length > 0) result.Append(")");

                }
            }
            return result.ToString();
        }

        /// <summary>
        /// podle zda banded seam je ignorován pokud se musí použít všechny varianty
        /// </summary>
        public bool FullTextSearchInGroup
        {
            get
            {
                // The first read computes the setting and stores it in the static field. Every
                // later read, on any instance, returns the stored value.
                if (_fullTextSearchInGroup.HasValue) return _fullTextSearchInGroup.Value;
                _fullTextSearchInGroup = getFullTextSearchInGroupSetting();
                return _fullTextSearchInGroup.Value;
            }
        }

        /// <summary>
        /// determines how full search is performed - if bandedseams are taken into account or not when performing search
        /// </summary>
        /// <returns>setting of the root operator, true when there is no root</returns>
        private bool getFullTextSearchInGroupSetting()
        {
            // Takes the root operator's setting. When no root is found, the variant search is
            // enabled.
            FilterBindOperator root = this.FindRoot();
            if (root != null) return root.FullTextSearchInGroup;
            else return true;
        }


        /// <summary>
        /// vraci seznam fultext filtru v celem filtru
        /// </summary>
        internal override List<WhereFilterValue> getAllContainsFilters()
        {
            List<WhereFilterValue> result = new List<WhereFilterValue>();
            // Depth-first walk. A direct WhereFilterValue is added in place, and a nested
            // FilterBindOperator contributes its own getAllContainsFilters result at its position,
            // so values keep tree order.
            foreach (IFilter child in this.ChildItems)
            {
                if (child is WhereFilterValue)
                {
                    WhereFilterValue childFilterValue = child as WhereFilterValue;
                    result.Add(childFilterValue);
                }
                if (child is FilterBindOperator)
                {
                    List<WhereFilterValue> childFilterValues = (child as FilterBindOperator).getAllContainsFilters();
                    if (childFilterValues.Count > 0) result.AddRange(childFilterValues);
                }
            }
            return result;
        }


        /// <summary>
        /// vrací filtr jako textovou reprezentaci pro query na db v duálním formátu (SQL)
        /// </summary>
        /// <param name="availConstrs">seznam povolených filtrovacích omezení - podklad pro převod</param>
        /// <param name="useEncryption">povolit převod filtru jako šifrovaný</param>
        /// <returns>textová reprezentace pro query na db</returns>
        public override string ToDynSqlJoin(List<AvailableWhereConstraint> availConstrs, bool useEncryption, bool rankNeeded, bool defLangNeeded, int resIndex,bool useCommonFullTextField)
        {
            // Under a NOT parent or grandparent no join is produced; ToDynSql keeps the search in
            // the WHERE text in that case. Parent must not be null here.
            if (Parent.EnumOperator == EnumBindOperator.NOT || ((Parent.Parent != null) && Parent.Parent.EnumOperator == EnumBindOperator.NOT)) return string.Empty;
            StringBuilder result = new StringBuilder();
            string resIndexStr = string.Empty;
            // resIndex makes the derived-table alias unique when several joins are written: 2
            // gives FTResult2, while 0 or less gives plain FTResult.
            if (resIndex > 0) resIndexStr = resIndex.ToString();

            if (this.ChildItems.Count > 0)
            {
                bool catNumNeeded = false;
                // Here containsExpr maps a key to comma-joined bare column names, not to whole
                // expressions as in ToDynSql. A key is either a table name or a weighted
                // "table$$column$$weight". catNumNeeded records whether any catalogue number
                // column was seen.
                Hashtable containsExpr = new Hashtable();
                Hashtable containsTable = new Hashtable();
                // defTabValueByCol keeps the search value of the filter that first created each
                // containsExpr key.
                Dictionary<string, string> defTabValueByCol = new Dictionary<string, string>();
                Dictionary<string, string> aliasDefLangConditions = new Dictionary<string, string>();

                string tabName;
                string[] splittedTabName;
                string table,column,tabNameCleanValue;
                char[] dotChr = new char[] { '.' };
                string defLangCondition = string.Empty;
                List<WhereFilterValue> wherefilterValues = this.getAllContainsFilters();

                string tabValue = string.Empty;
                bool asParameter = false;


                foreach (WhereFilterValue wherefilterValue in wherefilterValues)
                {
                    // These are overwritten for each filter, so after the loop they hold the last
                    // filter's values. The per-key search value comes from defTabValueByCol
                    // instead.
                    tabValue = wherefilterValue.Value.ToString();
                    asParameter = wherefilterValue.ValueAsParameter;

                    WhereFilterValue wfValue = wherefilterValue;
                    AvailableWhereConstraint availWhereConstr = wherefilterValue.GetAvailConstraint(availConstrs);
                    tabName = availWhereConstr.GetFullTextExpression();

                    string defLangTable = string.Empty;
                    if (wfValue.ConstraintConfig.IsLangTextConstraint())
                    {
                        defLangTable = availWhereConstr.GetDefLangTable();
                        defLangCondition = availWhereConstr.DefLangCondition;
                        if (!string.IsNullOrEmpty(defLangCondition) && !string.IsNullOrEmpty(defLangTable))
                        {
                            if (!aliasDefLangConditions.ContainsKey(defLangTable))
                                aliasDefLangConditions.Add(defLangTable, defLangCondition);
                        }
                    }


                    splittedTabName = tabName.Split(dotChr, StringSplitOptions.RemoveEmptyEntries);

                    if (splittedTabName.Length > 1)
                    {
                        table = splittedTabName[0].Trim();
                        string tabNameKey = table;
                        column = splittedTabName[1].Trim();

                        // Column names are compared lower-cased, with or without square brackets.
                        tabNameCleanValue = column.ToLower();

                        // Without ranking, every column goes under its plain table key. With
                        // ranking, name and keyword columns get their own weighted key and are
                        // also added under the plain key, while a catalogue number column gets
                        // only its weighted key. Other columns keep tabNameKey equal to table.
                        bool alsoGenerateAnother = !rankNeeded;

                        // catalogueNumber ranking
                        if (tabNameCleanValue == "strcataloguenumber" || tabNameCleanValue == "[strcataloguenumber]")
                        {
                            // The weight is encoded after the second "$$":
                            // "ProductBase$$strCatalogueNumber$$5" later becomes table ProductBase
                            // with " * 5" applied to the rank. catNumNeeded is set even without
                            // ranking and enables the variant catalogue number search below.
                            if (rankNeeded) tabNameKey = table + "$$" + column + "$$5";
                            catNumNeeded = true;
                        }

                        // product name ranking
                        if ((tabNameCleanValue == "strname" || tabNameCleanValue == "[strname]") && rankNeeded)
                        {
                            // Name matches get weight 3; keyword matches, below, get weight 2.
                            tabNameKey = table + "$$" + column + "$$3";
                            alsoGenerateAnother = true;
                        }

                        // keyword name ranking
                        if ((tabNameCleanValue == "strkeywords" || tabNameCleanValue == "[strkeywords]") && rankNeeded)
                        {
                            tabNameKey = table + "$$" + column + "$$2";
                            alsoGenerateAnother = true;
                        }


                        // add with table
                        if (!containsExpr.Contains(tabNameKey))
                        {
                            // A new key records the first filter's value. A later filter on the
                            // same key only appends its column: strName then strDescription under
                            // ProductBaseLangAttrs give "strName,strDescription".
                            containsExpr.Add(tabNameKey, column);
                            defTabValueByCol.Add(tabNameKey, tabValue);
                        }
                        else
                        {
                            Hashtable hsh = containsExpr;
                            object key = tabNameKey;
                            hsh[key] = hsh[key] + "," + column;
                        }

                        // add with default also if needed
                        if (tabNameKey != table && alsoGenerateAnother)
                        {
                            if (!containsExpr.Contains(table))
                            {
                                containsExpr.Add(table, column);
                                defTabValueByCol.Add(table, tabValue);
                            }
                            else
                            {
                                Hashtable hsh = containsExpr;
                                object key = table;
                                hsh[key] = hsh[key] + "," + column;
                            }
                        }
                    }
                    else
                    {
                        // Bare columns go under the empty-string key.
                        table = string.Empty;
                        column = splittedTabName[0].Trim();
                        if (!containsExpr.Contains(table))
                        {
                            containsExpr.Add(table, column);
                            defTabValueByCol.Add(table, tabValue);
                        }
                        else
                        {
                            Hashtable hsh = containsExpr;
                            object key = table;
                            hsh[key] = hsh[key] + "," + column;
                        }
                    }

                    if (!string.IsNullOrEmpty(defLangTable))
                    {
                        // containsTable is filled exactly as in ToDynSql.
                        string commonCond = defLangTable + "." + column;
                        if (!containsTable.ContainsKey(defLangTable))
                            containsTable.Add(defLangTable, commonCond);
                        else
                        {
                            Hashtable hsh = containsTable;
                            object key = defLangTable;
                            hsh[key] = hsh[key] + "," + commonCond;
                        }

                    }


                }

                // Tracks which column lists already got a variant search, so each distinct list is
                // searched in variants once even when several keys share it.
                Dictionary<string, bool> searchedGroupColumns = new Dictionary<string, bool>();

                if (containsExpr.Count > 0) 
                {
                    // The whole result is one INNER JOIN onto a derived table. {SelectMaxRank}
                    // marks where the Max(Rank) wrapper goes; whether it is needed is decided only
                    // after all branches are written.
                    result.Append("-- fulltext join \n INNER JOIN (");
                    string unionSep = "UNION \n";
                    // With more than one key, or with an English or default-language pass, the
                    // branches are combined with UNION ALL and wrapped in a Max(Rank) grouped by
                    // product; otherwise plain UNION and no wrapper are kept.
                    bool fullTextSearch = containsExpr.Count > 1 || Language.ToUpper() != "ENGLISH" || defLangNeeded;
                    result.Append("{SelectMaxRank}");
                    string selectMaxRank = "Select intIDProductBase, Max(Rank) as Rank from ( \n";
                    if (fullTextSearch) unionSep = "UNION ALL \n";
                    bool first = true;
                    // Writes one or more UNION branches per key. The first flag keeps the
                    // separator off the first branch. Branch order follows Hashtable enumeration,
                    // which is unspecified.
                    foreach (object key in containsExpr.Keys)
                    {
                        if (!first) result.Append(unionSep);
                        first = false;
                        table = key.ToString();
                        string keyTabValue = tabValue;
                        // Every key has an entry in defTabValueByCol, so each key searches with
                        // the value of the filter that created it.
                        if (defTabValueByCol.ContainsKey(table)) keyTabValue = defTabValueByCol[table];
                        bool generateNormal = true;
                        string translated = WhereFilterValue.ToSqlValue(keyTabValue, "varchar", asParameter);
                        string rankSubstitute = string.Empty;

                        //split rank definition from key
                        if (table.Contains("$$"))
                        {
                            int pos = table.IndexOf("$$");
                            string rank = "2";
                            if (pos < table.Length - 2)
                            {
                                string stringTail = string.Empty;
                                stringTail = table.Substring(pos + 2);
                                if (!string.IsNullOrEmpty(stringTail) && stringTail.Contains("$$"))
                                {
                                    int posTail = stringTail.IndexOf("$$");
                                    rank = stringTail.Substring(posTail + 2);
                                }
                            }
                            table = table.Substring(0, pos);
                            rankSubstitute = " * " + rank;
                        }

                        // remove RANK condition when catalogueNumber is like table value
                        string tabColumnName = containsExpr[key].ToString();
                        string tabColumnNameCleanValue = tabColumnName.ToLower();
                        bool catNumeExact = false;
                        
                        // Applies when the column list is exactly the catalogue number and the
                        // value has the form *x* or _x*. A LIKE select on ProductBase then
                        // replaces the CONTAINSTABLE branch: "_AB12*" drops the underscore and
                        // matches AB12%, and "*AB12*" matches %AB12%. catNumeExact also suppresses
                        // both language branches below.
                        if (tabColumnNameCleanValue == "strcataloguenumber" || tabColumnNameCleanValue == "[strcataloguenumber]")
                        {
                            if ((keyTabValue.StartsWith("*") || keyTabValue.StartsWith("_")) && keyTabValue.EndsWith("*"))
                            {

                                string tabValueToCompare = keyTabValue;
                                if (tabValueToCompare.StartsWith("_")) tabValueToCompare = tabValueToCompare.Substring(1);
                                string catNumSelectLike = getCatNumLikeSelect(tabValueToCompare);
                                result.Append(catNumSelectLike);
                                catNumeExact = true;
                            }
                        }


                        // ProductBaseLangAttrs rows are keyed by intIDRow, not by product. This
                        // table therefore needs a join back to the product id, and it gets the
                        // name-based rank.
                        bool langAttrsProcessed = table.ToLower() == "productbaselangattrs";

                        if (!catNumeExact)
                        {
                            bool joinNeeded = false;

                            // With useCommonFullTextField, the column list on ProductBaseLangAttrs
                            // is replaced by a combined text column whenever
                            // getCommonProductTextField recognises the list. The English branch
                            // below still uses the raw list from containsExpr.
                            if (langAttrsProcessed && useCommonFullTextField)
                            {
                                tabColumnName = getCommonProductTextField(tabColumnName);
                            }

                            if (langAttrsProcessed)
                            {
                                string selectedRank = "KeyTable.RANK";
                                // generateNormal is always true, so this branch ranks through
                                // getIncreasedRankFieldByProductName, which scores exact and
                                // prefix name matches above the full-text rank. The key weight is
                                // appended after that expression.
                                if (generateNormal) selectedRank = getIncreasedRankFieldByProductName(selectedRank, keyTabValue);

                                result.Append("  Select ProductBaseLangAttrs.intIDProductBase, " + selectedRank + rankSubstitute + " as Rank from CONTAINSTABLE(");
                            }
                            else if (table.ToLower() == "manufacturer")
                            {
                                // Manufacturer rows are keyed by their own id, so this branch
                                // joins Product on intID plus the table name to reach product ids.
                                // For other tables the full-text key is taken directly as
                                // intIDProductBase.
                                result.Append(" Select Product.intIDProductBase, KeyTable.RANK" + rankSubstitute + " as Rank from Product INNER JOIN CONTAINSTABLE(");
                                joinNeeded = true;
                            }
                            else
                                result.Append("  Select KeyTable.[Key] as intIDProductBase, KeyTable.RANK" + rankSubstitute + " as Rank from CONTAINSTABLE(");
                            result.Append(table + ", ");
                            result.Append("(" + tabColumnName + "),");
                            result.Append(translated);
                            result.Append(", LANGUAGE " + Language + ") as KeyTable \n");
                            if (joinNeeded)
                            {
                                result.Append("  ON Product.intID" + table + " = KeyTable.[Key] \n");
                            }
                        }

                        // The language-attribute hit is limited to rows in the current language
                        // through the {CURRENTLANGUAGEID} placeholder left in the text.
                        if (langAttrsProcessed)
                        {
                            result.Append("    INNER JOIN ProductBaseLangAttrs ON ProductBaseLangAttrs.intIDRow = KeyTable.[Key] and ProductBaseLangAttrs.intIDLanguage={CURRENTLANGUAGEID} \n");
                            // With defLangNeeded, a second branch finds products whose
                            // default-language row matches and that have no row in the current
                            // language. The LEFT JOIN with the IS NULL check selects exactly those
                            // products.
                            if (defLangNeeded)
                            {
                                result.Append(unionSep);
                                result.Append("  Select DefLA.intIDProductBase, DefKeyTable.RANK" + rankSubstitute + " as Rank from CONTAINSTABLE(");
                                result.Append(table + ", ");
                                result.Append("(" + tabColumnName + "),");
                                result.Append(translated);
                                result.Append(", LANGUAGE " + Language);
                                result.Append(") as DefKeyTable  \n");
                                result.Append("    INNER JOIN ProductBaseLangAttrs as DefLA ON DefLA.intIDRow = DefKeyTable.[Key] and DefLA.intIDLanguage={DEFAULTLANGUAGEID} \n");
                                result.Append("    LEFT JOIN ProductBaseLangAttrs as LA ON LA.intIDProductBase = DefLA.intIDProductBase and LA.intIDLanguage={CURRENTLANGUAGEID} \n");
                                result.Append("  WHERE LA.intIDRow IS NUll -- nalezene vyrobky ve vychozim jazyce ktere nemaji zaznam v aktualnim jazyce \n");
                            }
                        }

                        // English pass for the same key. The separator is always added, because
                        // result already holds the opening JOIN text. This pass uses the plain
                        // KeyTable.RANK with the key weight, without the name-based rank.
                        if (Language.ToUpper() != "ENGLISH" && !catNumeExact)
                        {
                            bool joinNeeded = false;
                            if (result.Length > 0) result.Append(unionSep??"");
                            if (table.ToLower() == "productbaselangattrs")
                                result.Append("  Select ProductBaseLangAttrs.intIDProductBase, KeyTable.RANK" + rankSubstitute + " as Rank from CONTAINSTABLE(");
                            else if (table.ToLower() == "manufacturer")
                            {
                                result.Append(" Select Product.intIDProductBase, KeyTable.RANK" + rankSubstitute + " as Rank from Product INNER JOIN CONTAINSTABLE(");
                                joinNeeded = true;
                            }
                            else
                                result.Append("  Select KeyTable.[Key] as intIDProductBase, KeyTable.RANK" + rankSubstitute + " as Rank from CONTAINSTABLE(");
                            result.Append(table + ", ");
                            result.Append("(" + containsExpr[key] + "),");
                            result.Append(translated);
                            result.Append(", LANGUAGE 'English') as KeyTable \n");

                            if (joinNeeded)
                            {
                                result.Append("  ON Product.intID" + table + " = KeyTable.[Key] \n");
                            }

                            if (langAttrsProcessed)
                            {
                                result.Append("    INNER JOIN ProductBaseLangAttrs ON ProductBaseLangAttrs.intIDRow = KeyTable.[Key] and ProductBaseLangAttrs.intIDLanguage={CURRENTLANGUAGEID} \n");
                                if (defLangNeeded)
                                {
                                    result.Append(unionSep);
                                    result.Append("  Select DefLA.intIDProductBase, DefKeyTable.RANK" + rankSubstitute + " as Rank from CONTAINSTABLE(");
                                    result.Append(table + ", ");
                                    result.Append("(" + containsExpr[key] + "),");
                                    result.Append(translated);
                                    result.Append(", LANGUAGE 'English'");
                                    result.Append(") as DefKeyTable  \n");
                                    result.Append("    INNER JOIN ProductBaseLangAttrs as DefLA ON DefLA.intIDRow = DefKeyTable.[Key] and DefLA.intIDLanguage={DEFAULTLANGUAGEID} \n");
                                    result.Append("    LEFT JOIN ProductBaseLangAttrs as LA ON LA.intIDProductBase = DefLA.intIDProductBase and LA.intIDLanguage={CURRENTLANGUAGEID} \n");
                                    result.Append("  WHERE LA.intIDRow IS NUll -- nalezene vyrobky ve vychozim jazyce ktere nemaji zaznam v aktualnim jazyce \n");
                                }
                            }
                            
                        }

                        // hledani v textu pritomnych v krmenych variantach
                        if (langAttrsProcessed && FullTextSearchInGroup)
                        {
                            // The lower-cased column list is the deduplication key for variant
                            // searches.
                            string groupColumn = tabColumnNameCleanValue;
                            if (!searchedGroupColumns.ContainsKey(groupColumn))
                            {
                                searchedGroupColumns.Add(groupColumn, true);
                                if (result.Length > 0) result.Append(unionSep + " -- hledani v textovem poli variant \n");
                                // Variant hits use a fixed weight of 2, whatever the key's weight.
                                // rankSubstitute is set again for the next key.
                                rankSubstitute = " * 2";
                                // Finds main products through CoupledProduct rows whose coupled
                                // product's language attributes match. For each main product it
                                // takes the best variant rank.
                                result.Append("  Select MainProduct.intIDProductBase, Max(BandedKeyTable.RANK)" + rankSubstitute + " as Rank \n");
                                result.Append("  FROM CoupledProduct \n");
                                result.Append("      INNER JOIN Product as BandedProduct ON BandedProduct.intIDProduct = CoupledProduct.intIDCoupledProduct  \n");
                                result.Append("      INNER JOIN Product as MainProduct ON CoupledProduct.intIDProduct = MainProduct.intIDProduct  \n");
                                result.Append("      INNER JOIN ProductBaseLangAttrs as PBLA ON PBLA.intIDProductBase = BandedProduct.intIDProductBase  AND PBLA.intIDLanguage={CURRENTLANGUAGEID} \n");
                                result.Append("        \n");
                                result.Append("      INNER JOIN CONTAINSTABLE(ProductBaseLangAttrs, ");
                                result.Append("(" + tabColumnName + "),");
                                result.Append(translated);
                                result.Append(", LANGUAGE " + Language + ") as BandedKeyTable \n");
                                result.Append("       ON BandedKeyTable.[Key] = PBLA.intIDRow \n");
                                // Only couplings with intSignificance 7 count, and only when the
                                // coupled product is neither hidden nor forbidden.
                                result.Append("  WHERE CoupledProduct.intSignificance = 7      \n");
                                result.Append("        and BandedProduct.bitHidden=0 \n");
                                result.Append("        and BandedProduct.bitForbidden=0 \n");
                                result.Append("  GROUP BY MainProduct.intIDProductBase      \n");
                                // Any variant branch forces the Max(Rank) wrapper, because a
                                // product can now come out of several branches.
                                fullTextSearch = true;

                                // English variant pass. Unlike the branch above, its join on PBLA
                                // has no language filter.
                                if (Language.ToUpper() != "ENGLISH")
                                {
                                    if (result.Length > 0) result.Append(unionSep + " -- hledani v textovem poli variant jako EN \n");
                                    rankSubstitute = " * 2";
                                    result.Append("  Select MainProduct.intIDProductBase, Max(BandedKeyTable.RANK)" + rankSubstitute + " as Rank \n");
                                    result.Append("  FROM CoupledProduct \n");
                                    result.Append("      INNER JOIN Product as BandedProduct ON BandedProduct.intIDProduct = CoupledProduct.intIDCoupledProduct  \n");
                                    result.Append("      INNER JOIN Product as MainProduct ON CoupledProduct.intIDProduct = MainProduct.intIDProduct  \n");
                                    result.Append("      INNER JOIN ProductBaseLangAttrs as PBLA ON PBLA.intIDProductBase = BandedProduct.intIDProductBase  \n");
                                    result.Append("        \n");
                                    result.Append("      INNER JOIN CONTAINSTABLE(ProductBaseLangAttrs, ");
                                    result.Append("(" + tabColumnName + "),");
                                    result.Append(translated);
                                    result.Append(", LANGUAGE 'English') as BandedKeyTable \n");
                                    result.Append("       ON BandedKeyTable.[Key] = PBLA.intIDRow \n");
                                    result.Append("  WHERE CoupledProduct.intSignificance = 7      \n");
                                    result.Append("        and BandedProduct.bitHidden=0 \n");
                                    result.Append("        and BandedProduct.bitForbidden=0 \n");
                                    result.Append("  GROUP BY MainProduct.intIDProductBase      \n");
                                }
                            }
                        }


                        // hledani podle katalogoveho cisla v nakrmenych variantach
                        if (catNumNeeded && tabColumnName == "strCatalogueNumber")
                        {
                            // Runs for a key whose column list is exactly "strCatalogueNumber"
                            // (case-sensitive, no brackets), once any catalogue number filter was
                            // seen, and only when FullTextSearchInGroup is on.
                            if (FullTextSearchInGroup)
                            {
                                result.Append(unionSep + " -- hledani v katalogovem cisle variant \n");

                                // The same *x* / _x* test as above chooses between a weighted
                                // CONTAINSTABLE search over ProductBase and a LIKE search.
                                bool onlyLike = (keyTabValue.StartsWith("*") || keyTabValue.StartsWith("_")) && keyTabValue.EndsWith("*");
                                // simple catNum fulltext search
                                if (!onlyLike)
                                {
                                    // Takes the best rank among a main product's coupled variants
                                    // and triples it.
                                    result.Append("    Select MainProduct.intIDProductBase, Max(BandedKeyTable.RANK) * 3 as Rank \n");
                                    result.Append("    FROM CoupledProduct \n");
                                    result.Append("       INNER JOIN Product as BandedProduct ON BandedProduct.intIDProduct = CoupledProduct.intIDCoupledProduct \n");
                                    result.Append("       INNER JOIN Product as MainProduct ON MainProduct.intIDProduct = CoupledProduct.intIDProduct \n");
                                    // No LANGUAGE argument is given here, so SQL Server uses the
                                    // column's default full-text language.
                                    result.Append("       INNER JOIN CONTAINSTABLE(ProductBase, (" + containsExpr[key] + "), " + translated + ") as BandedKeyTable ON BandedKeyTable.[Key] = BandedProduct.intIDProductBase \n");
                                    result.Append("    WHERE CoupledProduct.intSignificance=7 \n");
                                    result.Append("    GROUP BY MainProduct.intIDProductBase \n");
                                }
                                // like starts with search - for var code
                                else
                                {
                                    // "_AB12*" gives searchStringCondition "AB12" with exactStart
                                    // set, matched as the prefix AB12%. "*AB12*" gives "AB12",
                                    // matched anywhere as %AB12%.
                                    string searchStringCondition = keyTabValue.Replace("*", "");
                                    bool exactStart = false;
                                    if (keyTabValue.StartsWith("_"))
                                    {
                                        searchStringCondition = searchStringCondition.Substring(1);
                                        exactStart = true;
                                    }

                                    string rankFieldCatNum = string.Empty;
                                    string outputColumns = string.Empty;
                                    // With ranking, the rank is the Max of getCatNumRankField's
                                    // exact/prefix/other scoring, and strCatalogueNumber is added
                                    // to the GROUP BY. Without ranking, the rank column is the
                                    // constant 0.
                                    if (rankNeeded)
                                    {
                                        rankFieldCatNum = getCatNumRankField(searchStringCondition, true);
                                        outputColumns = ", strCatalogueNumber";
                                    }
                                    else rankFieldCatNum = "0";

                                    result.Append("    Select MainProduct.intIDProductBase, " + rankFieldCatNum + " \n");
                                    result.Append("    FROM CoupledProduct \n");
                                    result.Append("       INNER JOIN Product as BandedProduct ON BandedProduct.intIDProduct = CoupledProduct.intIDCoupledProduct \n");
                                    result.Append("       INNER JOIN Product as MainProduct ON MainProduct.intIDProduct = CoupledProduct.intIDProduct \n");
                                    result.Append("       INNER JOIN ProductBase as BandedPB ON BandedProduct.intIDProductBase = BandedPB.intIDProductBase \n");
                                    result.Append("    WHERE CoupledProduct.intSignificance=7 \n");
                                    if (exactStart)
                                        result.Append("       AND BandedPB.strCatalogueNumber LIKE " + WhereFilterValue.ToSqlValue(searchStringCondition + "%", "varchar", false) + " \n");
                                    else
                                        result.Append("       AND BandedPB.strCatalogueNumber LIKE " + WhereFilterValue.ToSqlValue("%" + searchStringCondition + "%", "varchar", false) + " \n");
                                    result.Append("    GROUP BY MainProduct.intIDProductBase" + outputColumns + " \n");
                                }
                                fullTextSearch = true;
                            }
                        }

                    }
                    // fullTextSearch can be switched on by a variant branch after the initial
                    // decision. Only then is the Max(Rank) wrapper inserted and closed with GROUP
                    // BY intIDProductBase, which collapses a product's duplicates to its best
                    // rank. Otherwise the placeholder is removed.
                    if (fullTextSearch)
                    {
                        result.Replace("{SelectMaxRank}", selectMaxRank);
                        result.Append("  ) as T1 \n ");
                        result.Append("  GROUP BY intIDProductBase \n ");
                    }
                    else result.Replace("{SelectMaxRank}", string.Empty);

                    // The caller's query must expose ProductBase, because the join condition
                    // refers to ProductBase.intIDProductBase.
                    result.Append(") as FTResult" + resIndexStr + " ON FTResult" + resIndexStr + ".intIDProductBase = ProductBase.intIDProductBase");
                }
            }
            return result.ToString();
        }

        private string getIncreasedRankFieldByProductName(string rankField,string tabValue)
        {
            // Splits the search text on the literal " AND " (case-sensitive) and cleans each term;
            // Regex.Split always yields at least one part. One term gives one CASE expression. n
            // terms give the sum of each CASE divided by n: "pump AND valve" gives "CASE…END / 2 +
            // CASE…END / 2".
            string[] splittedSearchValues = System.Text.RegularExpressions.Regex.Split(tabValue, " AND ");
            List<string> cleanValues = new List<string>();
            foreach (string splittedSearchValue in splittedSearchValues)
            {
                string cleanValue = getCleanSearchValue(splittedSearchValue);
                cleanValues.Add(cleanValue);
            }
            if (cleanValues.Count == 1)
            {
                string searchValue = cleanValues[0];
                return getRankFieldByProductNameForValue(rankField, searchValue);
            }
            else
            {
                string result = "";
                foreach (string cleanValue in cleanValues)
                {
                    string searchValue = cleanValue;
                    if (!string.IsNullOrEmpty(result)) result += " + ";
                    result +=getRankFieldByProductNameForValue(rankField, searchValue) + " / " + cleanValues.Count.ToString();
                }
                return result;
            }
        }

        private string getRankFieldByProductNameForValue(string rankField, string searchValue)
        {
            // Scores strName against one term: an exact match 100000, a prefix match 90000 minus
            // the name length, a word inside the name starting with the term 80000 minus 10 times
            // its position minus the length, otherwise the given rank. With term "pump", "pump X"
            // scores 90000 - 6 = 89994 and "water pump" scores 80000 - 70 - 10 = 79920. Matching
            // follows the database collation.
            return "CASE WHEN strName = "+StrToSqlValue(searchValue)+" THEN 100000 "+
                   "WHEN strName like "+StrToSqlValue(searchValue+"%")+" THEN 90000 - len(strName) "+
                   "WHEN strName like "+StrToSqlValue("% "+searchValue+"%")+" then 80000-10*CharIndex(" +StrToSqlValue(searchValue)+ ", strName)-Len(strName) "+
                   "ELSE "+rankField+" END";
        }

        private static string StrToSqlValue(string item)
        {
            // Values are always written as literals, never as parameters.
            return WhereFilterValue.ToSqlValue(item, "varchar", false);
        }

        private string getCleanSearchValue(string searchValue)
        {
            // Reduces a full-text term to plain text: asterisks go, then one enclosing pair of
            // parentheses, then one pair of double quotes.
            string result = searchValue.Replace("*","").Trim();
            if (result.StartsWith("(")&&result.EndsWith(")"))
                result = result.Substring(1, result.Length-2); 
            if(result.StartsWith("\"")&&result.EndsWith("\""))
                result = result.Substring(1, result.Length-2); 
            // For a FORMSOF term, the text after "FORMSOF(" and an optional "INFLECTIONAL," prefix
            // is cut at ") or ". FORMSOF(INFLECTIONAL,pump) or "pump*" gives pump. Without ") or
            // ", the term is returned with FORMSOF still in it.
            if (result.Contains("FORMSOF("))
            {
                int pos = result.IndexOf("FORMSOF(");
                string remainder = result.Substring(pos + 8);
                if (remainder.StartsWith("INFLECTIONAL,")) remainder = remainder.Substring(13);
                int orPos = remainder.IndexOf(") or ");
                if (orPos > 0)
                {
                    remainder = remainder.Substring(0, orPos);
                    result = remainder;
                }
            }

            return result;
        }

        /// <summary>
        /// trims sql column brackets "[" "]" if present
        /// </summary>
        /// <param name="fieldName">column name</param>
        /// <returns>simple column name</returns>
        private string trimBrackets(string fieldName)
        {
            // Removes one pair of brackets only when both are present: "[strName]" gives
            // "strName", while "[strName" stays as it is.
            if (fieldName.StartsWith("[") && fieldName.EndsWith("]")) return fieldName.Substring(1,fieldName.Length-2);
            return fieldName;
        }

        /// <summary>
        /// join field names into one field 
        /// </summary>
        /// <returns>name of one field or strAll or same field names</returns>
        private string getCommonProductTextField(string fieldNames)
        {
            // Matching uses lower-cased, bracket-free names split at commas with no whitespace
            // trimming, so "strName, strDescription" would not match strdescription.
            string fname = fieldNames.ToLower();
            string[] splitted  = fname.Split(new char[] { ',' });

            string[] splittedClean = new string[splitted.Length];
            for (int i=0; i<splitted.Length;i++)
            {
                splittedClean[i] = trimBrackets(splitted[i]);
            }


            // Each flag only records whether that column appears in the list, so the order of the
            // list does not affect which combined field is chosen.
            bool nameFullText = Array.IndexOf(splittedClean, "strname") >= 0;
            bool descFullText = Array.IndexOf(splittedClean, "strdescription") >= 0;
            bool enhancedDescriptionFullText = Array.IndexOf(splittedClean, "enhanceddescription") >= 0;
            bool text1FullText = Array.IndexOf(splittedClean, "strtext1") >= 0;
            bool text2FullText = Array.IndexOf(splittedClean, "strtext2") >= 0;
            bool text3FullText = Array.IndexOf(splittedClean, "strtext3") >= 0;
            bool text4FullText = Array.IndexOf(splittedClean, "strtext4") >= 0;
            bool text5FullText = Array.IndexOf(splittedClean, "strtext5") >= 0;
            bool keywordsFullText = Array.IndexOf(splittedClean, "strkeywords") >= 0;

            bool allFullText = false;
            
            // Name, description and enhanced description together with any of the five text
            // columns collapse to strAll alone. Any further columns in the list, keywords
            // included, are dropped.
            if ((nameFullText && descFullText && enhancedDescriptionFullText && (text1FullText || text2FullText || text3FullText || text4FullText || text5FullText)))
                allFullText = true;
            
            string result = string.Empty;
            if (allFullText)
            {
                result = "strAll";
                return result;
            }

            int textParts = 0;
            // Otherwise name, description and optional enhanced description map to the matching
            // combined column, with strKeywords kept beside it when present.
            if (nameFullText && descFullText && enhancedDescriptionFullText)
            {
                result = "strNameDescriptionEnhancedDescription";
                textParts = 3;
                if (keywordsFullText)
                {
                    result += ",strKeywords";
                    textParts++;
                }
            }
            else if (nameFullText && descFullText)
            {
                result = "strNameDescription";
                textParts = 2;
                if (keywordsFullText)
                {
                    result += ",strKeywords";
                    textParts++;
                }
            }

            if (!string.IsNullOrEmpty(result))
            {
                // Columns outside the combined set are appended lower-cased and without brackets:
                // "strName,strDescription,strText1" gives "strNameDescription,strtext1". When
                // neither combined case matches, the original list is returned with its own
                // casing.
                if (textParts < splittedClean.Length)
                {

                    string[] usedParts = "strname;strdescription;enhanceddescription;strkeywords".Split(new char[] { ';' });
                    foreach (string usedPart in splittedClean)
                    {
                        bool isIncluded = (Array.IndexOf(usedParts, usedPart) != -1);
                        if(!isIncluded) result += "," + usedPart;   
                    }
                }
                return result;
            }
            
            // nothing to do return original
            return fieldNames;
        }

        private static string getCatNumLikeSelect(string tabValue)
        {
            // For "*AB12*" the LIKE pattern is %AB12% and the scoring uses AB12. The caller has
            // already stripped any leading underscore.
            string cleanValue = tabValue.Replace("*", "");
            string rankField = getCatNumRankField(cleanValue, false);
            string result;
            result = " Select intIDProductBase, " + rankField + " from ProductBase WHERE strCatalogueNumber LIKE " + WhereFilterValue.ToSqlValue(tabValue.Replace('*', '%'), "varchar", false) + "  \n";
            return result;
        }

        private static string getCatNumRankField(string cleanValue,bool asMax)
        {
            // Scores 10000 for an exact catalogue number, 5000 for a prefix match and 100
            // otherwise, aliased RANK. With asMax the whole CASE is wrapped as Max(...) for
            // grouped queries.
            string rankField = "(case when strCatalogueNumber = " + WhereFilterValue.ToSqlValue(cleanValue, "varchar", false) + " then 10000 \n";
            rankField += " when strCatalogueNumber like " + WhereFilterValue.ToSqlValue(cleanValue + "%", "varchar", false) + " then 5000 else 100 end) as RANK";
            if (asMax) rankField = "Max" + rankField;
            return rankField;
        }

        /// <summary>
        /// nalezne AvailableWhereConstraint dle ConstraintDef
        /// </summary>
        /// <param name="availConstrs">kolekce AvailableWhereConstraint</param>
        /// <param name="constraintDef">help zdroj</param>
        /// <returns>nalezený AvailableWhereConstraint nebo null</returns>
        private AvailableWhereConstraint GetAvailConstraint(List<AvailableWhereConstraint> availConstrs, ConstraintDef constraintDef)
        {
            // Case-insensitive linear search matching Constraint against the definition's Name.
            // The first hit wins; the result is null when nothing matches.
            foreach (AvailableWhereConstraint constr in availConstrs)
            {
                if (constr.Constraint.ToLower() == constraintDef.Name.ToLower())
                    return constr;
            }

            return null;
        }
        #endregion translatin

        /// <summary>
        /// vrací filtr jako textovou reprezentaci pro query na db v duálním formátu (SQL)
        /// </summary>
        /// <param name="availConstrs">seznam povolených filtrovacích omezení - podklad pro převod</param>
        /// <param name="useEncryption">povolit převod filtru jako šifrovaný</param>
        /// <returns>textová reprezentace pro query na db</returns>
        public override string ToDynSql(List<AvailableWhereConstraint> availConstrs, bool useEncryption,  int indexFrom, int indexTo)
        {
            // The ranged form behaves entirely as the base class defines it.
            return base.ToDynSql(availConstrs, useEncryption,  indexFrom,  indexTo);
        }

        #region SerializingToString
        /// <summary>
        /// vraci textovou serializaci celeho podstromu 
        /// </summary>
        /// <returns>serializace</returns>
        public override string ToText()
        {
            // Serialization is left wholly to the base class.
            return base.ToText();
        }
        #endregion SerializingToString
    }
}
