/*
 * Holds the outcome of checking one product against the grouping rules: overall values plus one
 * CheckProductRuleResult per rule. ToHashtable flattens it into keys for an action result.
 */
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    /// <summary>
    /// Result of checking one product against the grouping rules, with one entry per rule.
    /// </summary>
    public class CheckProductResult
    {
        public bool Succeeded;
        public string Error = string.Empty;
        public bool IsGrouped;
        public int MainProductID;
        public string MainProductCatalogueNumber = string.Empty;
        public int GroupItemsCount;
        public List<CheckProductRuleResult> RuleResults = new List<CheckProductRuleResult>();

        /// <summary>
        /// The values as key/value pairs for the action result; rule values are keyed
        /// "Rule&lt;ID&gt;.&lt;name&gt;".
        /// </summary>
        public Hashtable ToHashtable()
        {
            // Succeeded and Error are not written to the table.
            Hashtable result = new Hashtable();
            result.Add("IsGrouped", IsGrouped);
            result.Add("MainProductID", MainProductID);
            result.Add("MainProductCatalogueNumber", MainProductCatalogueNumber);
            result.Add("GroupItemsCount", GroupItemsCount);
            foreach (CheckProductRuleResult ruleResult in RuleResults)
            {
                // Rule 7 gives keys such as "Rule7.Grouped". The indexer overwrites a repeated
                // rule ID, where Add would throw.
                string prefix = "Rule" + ruleResult.Rule.IDGroupingRule + ".";
                result[prefix + "Grouped"] = ruleResult.Grouped;
                result[prefix + "FullGroupingValue"] = ruleResult.FullGroupingValue;
                result[prefix + "GroupingValue"] = ruleResult.GroupingValue;
                result[prefix + "MatchesConditions"] = ruleResult.MatchesConditions;
                result[prefix + "UnmatchedCondition"] = ruleResult.UnmatchedCondition;
            }
            return result;
        }
    }

    public class CheckProductRuleResult
    {
        public GroupingRule Rule;
        public bool Grouped;
        public string FullGroupingValue = string.Empty;
        public string GroupingValue = string.Empty;
        public bool MatchesConditions;
        public string UnmatchedCondition = string.Empty;

        public CheckProductRuleResult(GroupingRule rule)
        {
            Rule = rule;
            // Grouped starts from whether the rule is active.
            Grouped = rule.Active;
        }
    }
}
