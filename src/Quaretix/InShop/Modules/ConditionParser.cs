/*
 * Turns a restriction string such as "price>10&name LIKE shoe" into Condition records. Each
 * condition whose constraint the shop configuration knows becomes a where filter on a collection's
 * query. ParseSimple does the text work. Both ApplyRestrictions overloads call it, resolve each
 * constraint name through core.Config, and place every resolved filter under one shared bind
 * operator created on first use. getOnStoreConstraintName supplies the stock constraint that the
 * name "instore" stands for in the BasicCollection overload.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;


namespace Quaretix.InShop.Modules {
    public class ConditionParser {



        /// <summary>
        /// One parsed comparison: the constraint name, the operator in two forms (a filter compare
        /// operator and a search operator), and the value text, already adjusted for LIKE and
        /// !EMPTY.
        /// </summary>
        public class Condition {
            public string Constraint;
            public EnumCompareOperator Operator;
            public LayoutModule.EnumSearchOperator SearchOperator;
            public string Value;
        }

        /// <summary>
        /// Adds the parsed restrictions to the collection's ViewFilter. RestrictionType chooses how
        /// the filters are bound and ignores letter case, so "or" becomes OR if EnumBindOperator
        /// defines it. Null, empty or unknown values keep AND.
        /// </summary>
        public static void ApplyRestrictions(BusinessCore core, BasicCollection dummy, string restrictions, string RestrictionType) {

            EnumBindOperator BindOperator = EnumBindOperator.AND;
            if (!string.IsNullOrEmpty(RestrictionType)) {
                RestrictionType = RestrictionType.ToUpper();
                if (Enum.IsDefined(typeof(EnumBindOperator), RestrictionType.ToUpper()))
                    BindOperator = (EnumBindOperator)Enum.Parse(typeof(EnumBindOperator), RestrictionType);
            }
            ConstraintDef cdef = null;
            Condition[] parsed = ParseSimple(restrictions);
            FilterBindOperator bind = null;
            foreach (Condition simple in parsed) {
                // Reset so a constraint from the previous pass is never reused when the lookup
                // fails.
                cdef = null;
               
                try {
                    cdef = core.Config.GetConstraint(simple.Constraint);
                    
                    // The "instore" alias, in any letter case, is resolved only when GetConstraint
                    // returns null, not when it throws EConstraintMissing.
                    if (cdef == null) {
                        if (simple.Constraint.ToLower() == "instore") {
                            cdef = core.Config.GetConstraint(getOnStoreConstraintName(core));
                        }


                    }
                }
                catch (EConstraintMissing ) {
                }
                
                if (cdef != null) {
                    // The bind operator is created lazily, so no group is added to FilterRoot when
                    // no condition resolves. All later conditions join this same group.
                    if(bind==null)
                        bind = dummy.ViewFilter.FilterRoot.AddFilterOperator(BindOperator);
                    WhereFilterValue wv = bind.AddFilterValue(cdef);
                    wv.Value = simple.Value;
                    wv.CompareOperator = simple.Operator;
                }

            }
        }


        /// <summary>
        /// Maps the not-in-store detection setting to a constraint name and appends "Subtract" when
        /// reserved items are subtracted from stock. For example, AmountValue with subtraction on
        /// gives "OnStoreAmountSubtract". Any other detection mode keeps "OnStoreFlag", which never
        /// gets the suffix.
        /// </summary>
        public static string getOnStoreConstraintName(BusinessCore core) {
            string ret = "OnStoreFlag";
            string subtract = string.Empty;
            if (core.SubtractReservedFromAmountInStore) subtract = "Subtract";
            switch (core.DeliveryTimeSettings.NotInStoreDetection) {
                case DeliveryTimeSetting.NotInStoreDetectionEnum.CombineFlagAndAmount:
                    ret = "OnStoreCombine" + subtract;
                    break;
                case DeliveryTimeSetting.NotInStoreDetectionEnum.AmountValue:
                    ret = "OnStoreAmount" + subtract;
                    break;
            }


            return ret;
        }

        /// <summary>
        /// Same flow as the BasicCollection overload, but the filter group goes onto
        /// DynamicSql.FilterRoot and there is no "instore" alias lookup.
        /// </summary>
        public static void ApplyRestrictions(BusinessCore core, SubQueryPageCollection dummy, string restrictions, string RestrictionType) {
            EnumBindOperator BindOperator = EnumBindOperator.AND;
            if (!string.IsNullOrEmpty(RestrictionType)) {

                RestrictionType = RestrictionType.ToUpper();
                if (Enum.IsDefined(typeof(EnumBindOperator), RestrictionType.ToUpper()))
                    BindOperator = (EnumBindOperator)Enum.Parse(typeof(EnumBindOperator), RestrictionType);
            }

            ConstraintDef cdef = null;
            Condition[] parsed = ParseSimple(restrictions);
            FilterBindOperator bind = null;
            foreach (Condition simple in parsed) {
                cdef = null;
                try {
                    cdef = core.Config.GetConstraint(simple.Constraint);
                }catch (EConstraintMissing ) {
                }
                if (cdef != null) {
                    if (bind == null)
                        bind = dummy.DynamicSql.FilterRoot.AddFilterOperator(BindOperator);
                    WhereFilterValue wv = bind.AddFilterValue(cdef);
                    wv.Value = simple.Value;
                    wv.CompareOperator = simple.Operator;
                }

            }
        }


        
      

        /// <summary>
        /// Splits the equation on "&amp;", skipping the empty pieces that "&amp;&amp;" leaves, then
        /// splits each piece on its comparison operator. A null equation throws on Split. Because
        /// the operator is a capture group, Regex.Split returns it as the middle element, so
        /// "price&gt;10" gives "price", "&gt;", "10". Pieces that do not split into exactly three
        /// parts are dropped without error.
        /// </summary>
        static public Condition[] ParseSimple(string equation) {

            List<Condition> ret = new List<Condition>();


            string[] conds = equation.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
            // The lookbehind accepts an operator only after a leading word, after a quote not
            // preceded by "=", or after a "/>" ending. The lookahead needs a word, a quoted word
            // or "<shop" after it.
            string pattern = @"(?<=.*/>\s*|[^=]""\s*|^\w+\s*)(<>|!=|=|<|<=|>|>=|LIKE|EMPTY|!EMPTY)(?=\s*<shop|\s*""\w+""|\s*\w+)";
            Regex rx = new Regex(pattern, RegexOptions.Compiled);
            foreach (string cond in conds) {
                string[] mbs = rx.Split(cond.Trim());
                if (mbs.Length == 3) {
                    Condition c = new Condition();
                    c.Constraint = mbs[0].Trim();
                    c.Value = mbs[2].Trim();



                    switch (mbs[1].Trim()) {
                        case "=":
                            c.Operator = EnumCompareOperator.ISEQUAL;
                            c.SearchOperator = LayoutModule.EnumSearchOperator.Equal;
                            break;
                        case ">":
                            c.Operator = EnumCompareOperator.HIGHER;
                            c.SearchOperator = LayoutModule.EnumSearchOperator.GreaterThan;
                            break;
                        case ">=":
                            c.Operator = EnumCompareOperator.HIGHEREQUAL;
                            c.SearchOperator = LayoutModule.EnumSearchOperator.GreaterThanOrEqual;
                            break;
                        case "<":
                            c.Operator = EnumCompareOperator.LESS;
                            c.SearchOperator = LayoutModule.EnumSearchOperator.LessThan;
                            break;
                        case "<=":
                            c.Operator = EnumCompareOperator.LESSEQUAL;
                            c.SearchOperator = LayoutModule.EnumSearchOperator.LessThanOrEqual;
                            break;
                        case "<>":
                        case "!=":
                            c.Operator = EnumCompareOperator.NONEQUAL;
                            c.SearchOperator = LayoutModule.EnumSearchOperator.NotEqual;
                            break;
                        case "LIKE":
                            // LIKE becomes a contains match: "shoe" turns into "%shoe%".
                            c.Value = "%" + c.Value + "%";
                            c.Operator = EnumCompareOperator.LIKE;
                            c.SearchOperator = LayoutModule.EnumSearchOperator.Like;
                            break;
                        // Not-empty is expressed as greater than an empty string, and the parsed
                        // value is discarded.
                        case "!EMPTY":
                            c.Value = string.Empty;
                            c.Operator = EnumCompareOperator.HIGHER;
                            c.SearchOperator = LayoutModule.EnumSearchOperator.NotEmpty;
                            break;
                        // EMPTY keeps the parsed value but compares with ISNULL.
                        case "EMPTY":
                            c.Operator = EnumCompareOperator.ISNULL;
                            c.SearchOperator = LayoutModule.EnumSearchOperator.Empty;
                            break;
                    }


                    ret.Add(c);
                }



            }
            return ret.ToArray();

        }

    }
}
