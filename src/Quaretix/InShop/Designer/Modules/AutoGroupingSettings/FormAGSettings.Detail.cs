/*
 * Fills the settings form's detail grid with a summary of one grouping rule: its name as a header,
 * followed by rows for active state, grouping value, main product handling, hiding of grouped
 * products and conditions.
 */
using Quaretix.InShop.Modules.Custom.AutoGrouping;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings
{
    public partial class FormAGSettings
    {
        /// <summary>
        /// Lists the chosen rule in the detail grid under the rules; null leaves the grid empty.
        /// </summary>
        private void ShowRuleDetail(GroupingRule rule)
        {
            // The rule is stored before the grid is cleared, so the field also holds null when the
            // grid is left empty.
            _showingRule = rule;
            // BeginUpdate is paired with EndUpdate in the finally block, so the grid resumes
            // drawing after the null return or an exception.
            detailGrid.BeginUpdate();
            try
            {
                detailGrid.DeleteItems();
                if (rule == null)
                    return;
                AddHeader("Detail.Rule", rule.Name);
                AddRow("Detail.Active", "Aktivní", rule.Active);
                AddRow("Detail.GroupingValue", "Seskupovat", getGroupingValueDescription(rule.GroupingValue));
                string mainProduct;
                // When creation is enabled, the creation text is used, naming its source if a
                // NewMainSetting exists. Otherwise an existing main product names its value field,
                // and failing both the text for no main products is used.
                if (rule.CreateMainProductEnabled)
                    mainProduct = rule.MainSetting.NewMainSetting != null ? "Hlavní vytvářet podle " + getNewMainSourceDescription(rule.MainSetting.NewMainSetting) : "Hlavní vytvářet";
                else if (rule.MainSetting.IsMainProduct)
                    mainProduct = "Hlavní má hodnotu v " + getFieldValueDescription(rule.MainSetting.GroupingValueField);
                else
                    mainProduct = "Bez hlavních výrobků";
                AddRow("Detail.MainProduct", "Hlavní výrobek", mainProduct);
                AddRow("Detail.HideCoupled", "Skrýt seskupené", rule.HideCoupled);
                // Null or empty conditions show the "IncludeAll" text instead of a description.
                AddRow("Detail.Conditions", "Podmínky", (rule.GroupingConditions != null && !rule.GroupingConditions.IsEmpty)
                    ? getConditionsDescription(rule.GroupingConditions) : getText("IncludeAll", "vše"));
            }
            finally
            {
                detailGrid.EndUpdate();
            }
        }
    }
}
