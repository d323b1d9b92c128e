/*
 * Provides a wizard page that edits a grouping rule's MainSetting: whether conditions pick out the
 * main product, the conditions themselves, and the sale-forbidden flag. Shown hands the conditions
 * control a copy of the rule's conditions, so edits reach the rule only when Validate calls
 * acceptData. acceptData copies the conditions back, or clears them when conditions are off.
 * Validate writes back only after Shown has run. Both next-page keys lead to the grouping
 * conditions page.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Modules.Custom.AutoGrouping;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
    /// <summary>
    /// Options of a main product chosen from the grouped products: the conditions that pick it
    /// out and whether it is set as sale forbidden.
    /// </summary>
    public class ExistingMainProductPage : UserControl, IWizardPage
    {
        private DefaultWizard _wizard;
        private bool _initialized = false;
        private CheckBox chkUseConditions = new CheckBox();
        private CheckBox chkSetSaleForbidden = new CheckBox();
        private ConditionsControl conditionsControl1 = new ConditionsControl();

        public ExistingMainProductPage()
        {
            // The fill control is added first and the top checkboxes after it. Docking handles the
            // last-added control first, so the sale-forbidden box ends up on top, the conditions
            // box below it, and the conditions control fills the rest.
            chkSetSaleForbidden.Dock = DockStyle.Top;
            chkUseConditions.Dock = DockStyle.Top;
            conditionsControl1.Dock = DockStyle.Fill;
            Controls.Add(conditionsControl1);
            Controls.Add(chkUseConditions);
            Controls.Add(chkSetSaleForbidden);
            chkUseConditions.Text = getText("chkUseConditions");
            chkSetSaleForbidden.Text = getText("chkSetSaleForbidden");
            // Unchecking disables the conditions control but leaves its conditions in place until
            // acceptData clears the rule's copy.
            chkUseConditions.CheckedChanged += delegate { conditionsControl1.Enabled = chkUseConditions.Checked; };
        }

        public GroupingRule Rule
        {
            // Rule is null until a wizard is assigned, and it needs that wizard to be a
            // GroupingRuleWizard.
            get { return _wizard != null ? (_wizard as GroupingRuleWizard).Rule : null; }
        }

        public string PageKey
        {
            get { return "MainProductOptions"; }
        }

        public string MainNextPageKey
        {
            get { return GroupingConditionsPage.Key; }
        }

        public string NextPageKey
        {
            get { return GroupingConditionsPage.Key; }
        }

        public DefaultWizard Wizard
        {
            get { return _wizard; }
            set { _wizard = value; }
        }

        public string PageCaption
        {
            get { return getText("PageCaption"); }
        }

        public string NavigatorCaption
        {
            get { return getText("NavigatorCaption"); }
        }

        public string HelpKeyword
        {
            get { return "GroupingValue"; }
        }

        public ValidationResult Validate()
        {
            ValidationResult res = new ValidationResult();
            // With conditions turned on, an empty condition set fails validation with the
            // "errNoConditions" text.
            if (chkUseConditions.Checked && conditionsControl1.Conditions.IsEmpty)
            {
                res.Result = false;
                res.ResultMsg = getText("errNoConditions");
            }
            // The write-back happens whatever the validation result, provided Shown has already
            // filled the page.
            if (_initialized)
                acceptData();
            return res;
        }

        public void Shown()
        {
            _initialized = true;
            GroupingConditions conditions = new GroupingConditions();
            // A copy is edited, so leaving the page without Validate leaves the rule's own
            // conditions unchanged.
            Rule.MainSetting.Conditions.CopyTo(conditions);
            conditionsControl1.Conditions = conditions;
            chkUseConditions.Checked = Rule.MainSetting.UseConditions;
            conditionsControl1.Enabled = chkUseConditions.Checked;
            chkSetSaleForbidden.Checked = Rule.MainSetting.SetSaleForbidden;
        }

        private void acceptData()
        {
            Rule.MainSetting.UseConditions = chkUseConditions.Checked;
            if (chkUseConditions.Checked)
                conditionsControl1.Conditions.CopyTo(Rule.MainSetting.Conditions);
            else
                Rule.MainSetting.Conditions.Clear();
            Rule.MainSetting.SetSaleForbidden = chkSetSaleForbidden.Checked;
        }

        private string getText(string key)
        {
            // Without infrastructure or a language manager the texts are empty, so the page can be
            // constructed before InstanceInfo is filled.
            if (InstanceInfo.Infrastructure == null || InstanceInfo.Infrastructure.LanguageManager == null)
                return string.Empty;
            return InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.ExistingMainProductPage." + key);
        }
    }
}
