/*
 * A wizard page that asks which field holds the value shared by related items in a grouping rule.
 * The wizard assigns Wizard first. Shown then binds the embedded field-value control to the rule's
 * GroupingValue setting and marks the page initialized. Validate requires the rule's
 * GroupingValueField to be non-empty, flagging the control only after Shown. Texts come from the
 * language manager, and both next-page keys lead to "MainProductSelect", the key of
 * MainProductPage.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Modules.Custom.AutoGrouping;


namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
    [Localisation(ControlName = "AGSettingsWizard.GroupingValuePage")]
    public partial class GroupingValuePage : UserControl, IWizardPage
    {
        private DefaultWizard _wizard;
        /// <summary>
        /// Set only by Shown; until then Validate neither flags the field control nor calls
        /// acceptData.
        /// </summary>
        public bool _initialized = false;

        public GroupingValuePage()
        {
            InitializeComponent();

            UpdateGUI();
        }

        /// <summary>
        /// Null until the wizard is assigned. Shown and Validate dereference it, so the wizard must
        /// be set before either is called.
        /// </summary>
        public GroupingRule Rule
        {
            get
            {
                if (_wizard != null)
                    return (_wizard as GroupingRuleWizard).Rule;
                else
                    return null;
            }
        }

        /// <summary>
        /// Runs from the constructor; when there is no infrastructure or language manager, the
        /// designer-set texts stay in place.
        /// </summary>
        private void UpdateGUI()
        {
            if ((InstanceInfo.Infrastructure != null) && (InstanceInfo.Infrastructure.LanguageManager != null))
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        #region IWizardPage Members

        /// <summary>
        /// Static, so other pages can name this page without an instance; PageKey returns the same
        /// value.
        /// </summary>
        public static string Key
        {
            get
            {
                return "GroupingValuePage";
            }
        }


        public string PageKey
        {
            get
            {
                return Key;
            }
        }

        public string MainNextPageKey
        {
            get
            {
                return "MainProductSelect";
            }
        }

        public string NextPageKey
        {
            get
            {
                return "MainProductSelect";
            }
        }

        public DefaultWizard Wizard
        {
            get
            {
                return _wizard;
            }
            set
            {
                _wizard = value;
            }
        }

        public string PageCaption{
            get
            {
                return getText("PageCaption");
            }
        }

        public string NavigatorCaption
        {
            get
            {
                return getText("NavigatorCaption");
            }
        }

        public bool CanClose
        {
            get { return true; }
        }

        public string HelpKeyword
        {
            get
            {
                return "GroupingValue";
            }
        }

        /// <summary>
        /// Saving adds nothing beyond Validate, which itself calls acceptData once the page has
        /// been shown.
        /// </summary>
        public ValidationResult ValidAndSave()
        {
            return Validate();
        }

        public ValidationResult Validate()
        {
            ValidationResult vr = new ValidationResult();
            vr.Result = true;

            // Checks the rule itself rather than the control's contents; both null and "" count as
            // missing.
            if (string.IsNullOrEmpty(Rule.GroupingValue.GroupingValueField))
            {
                if (_initialized) fieldValueControl1.SetFieldMissing(true);
                vr.Result = false;
                // The second argument is the fallback shown when the language manager has no text
                // for the key.
                vr.ResultMsg = getText("errGroupingFieldMissing", 
                    "Pole obsahující společnou hodnotu musí být zadáno!");
            }
            else fieldValueControl1.SetFieldMissing(false);

            if (_initialized) acceptData();

            return vr;
        }

        public void Shown()
        {
            // The control's Setting is set before the page is marked initialized, so later
            // validation sees the bound control.
            fieldValueControl1.Setting = Rule.GroupingValue;
            _initialized = true;
        }

        public void WizardClosing(object sender, FormClosingEventArgs e)
        {
            
        }


        #endregion

        private void acceptData()
        {
            
        }

        #region language functions
        private string getText(string key)
        {
            return getText(key, string.Empty);
        }

        /// <summary>
        /// For key "PageCaption" it looks up "AGSettingsWizard.GroupingValuePage.PageCaption". A
        /// null or empty result falls back to def, which is "" when called through getText(key).
        /// </summary>
        private string getText(string key, string def)
        {

            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string ret = InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.GroupingValuePage." + key);
                if (string.IsNullOrEmpty(ret)) 
                    ret = def;
                return ret;
            }
            else
                return def;
        }
        #endregion

        private void GroupingValuePage_Load(object sender, EventArgs e)
        {

        }

        private void fieldValueControl1_DataChanged(object sender, EventArgs e)
        {

        }
    }
}
