using System;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Modules.Custom.AutoGrouping;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
    /// <summary>
    /// Creates or edits one grouping rule: grouping value, main product, its options, the
    /// conditions, the property bindings and the options. A rule set before showing is edited,
    /// otherwise a new one.
    /// </summary>
    public class GroupingRuleWizard : DefaultWizard
    {
        private GroupingRule _rule = new GroupingRule();

        public GroupingRuleWizard()
        {
            Text = InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.Caption");
            AddWizardPage(new GroupingValuePage());
            AddWizardPage(new MainProductPage());
            AddWizardPage(new NewMainProductPage());
            AddWizardPage(new GroupingConditionsPage());
            AddWizardPage(new PropertyBindingsPage());
            AddWizardPage(new OptionsPage());
            Load += new EventHandler(GroupingRuleWizard_Load);
        }

        public GroupingRule Rule
        {
            get { return _rule; }
            set { _rule = value; }
        }

        private void GroupingRuleWizard_Load(object sender, EventArgs e)
        {
            // The pages read the rule when shown, so the wizard starts once the rule is set.
            StartWizard();
        }
    }
}
