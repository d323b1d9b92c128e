/*
 * A wizard page that chooses how each group of items gets a main product: create a new one, attach
 * to an existing one, or use none. Shown sets the three radio buttons from the rule's
 * CreateMainProductEnabled and MainSetting.IsMainProduct flags. Once shown, Validate calls
 * acceptData, which swaps the page registered as "MainProductOptions" for the page type matching
 * the choice and writes the flags back to the rule. Both next-page keys are "MainProductOptions",
 * so where the wizard goes next depends on that swap. Texts come from the language manager under
 * the "AGSettingsWizard.MainProductPage." prefix.
 */
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Modules.Custom.AutoGrouping;


namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
    [Localisation(ControlName = "AGSettingsWizard.MainProductPage")]
    public partial class MainProductPage : UserControl, IWizardPage
    {
        private DefaultWizard _wizard;
        public bool _initialized = false;

        public MainProductPage()
        {
            InitializeComponent();

            UpdateGUI();
        }

        /// <summary>
        /// Null until the wizard is assigned; Shown and acceptData dereference it, so the wizard
        /// must be set first.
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

        private void UpdateGUI()
        {
            if ((InstanceInfo.Infrastructure != null) && (InstanceInfo.Infrastructure.LanguageManager != null))
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        #region IWizardPage Members

        public static string Key
        {
            get
            {
                return "MainProductSelect";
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
                return "MainProductOptions";
            }
        }

        public string NextPageKey
        {
            get
            {
                return "MainProductOptions";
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

        public ValidationResult ValidAndSave()
        {
            return Validate();
        }

        public ValidationResult Validate()
        {
            // No field is checked here; the returned result keeps whatever defaults
            // ValidationResult has.
            ValidationResult vr = new ValidationResult();

            // Skipped before Shown, so the radio buttons have been loaded from the rule before
            // they are written back.
            if (_initialized) acceptData();
    
            return vr;
        }

        public void Shown()
        {
            // Flags map to buttons as follows: create=true and main=true selects New; create=false
            // and main=true selects Existing; main=false selects None whatever create is. Exactly
            // one button ends up checked.
            rbNewMainProduct.Checked = Rule.CreateMainProductEnabled && Rule.MainSetting.IsMainProduct;
            rbExistingMainProduct.Checked = !Rule.CreateMainProductEnabled && Rule.MainSetting.IsMainProduct;
            rbNoMainProduct.Checked = !Rule.MainSetting.IsMainProduct;

            _initialized = true;
        }

        public void WizardClosing(object sender, FormClosingEventArgs e)
        {
            
        }


        #endregion

        private void acceptData()
        {
            // page replacement
            if (rbNewMainProduct.Checked)
            {
                this.Wizard.ReplacePage("MainProductOptions", typeof(NewMainProductPage));
            }
            else if (rbExistingMainProduct.Checked)
            {
                this.Wizard.ReplacePage("MainProductOptions", typeof(ExistingMainProductPage));
            }
            else
            {
                this.Wizard.ReplacePage("MainProductOptions", typeof(NoMainProductPage));
            }

            // New main product keeps any existing NewMainSetting and creates one only when it is
            // null, so earlier options survive a revisit. Both main-product choices set
            // HideCoupled.
            if (rbNewMainProduct.Checked)
            {
                Rule.CreateMainProductEnabled = true;
                Rule.MainSetting.IsMainProduct = true;
                Rule.HideCoupled = true;
                if (Rule.MainSetting.NewMainSetting == null)
                    Rule.MainSetting.NewMainSetting = new NewMainSetting();
            }
            else if (rbExistingMainProduct.Checked)
            {
                Rule.CreateMainProductEnabled = false;
                Rule.MainSetting.IsMainProduct = true;
                Rule.HideCoupled = true;
                // Attaching to existing products discards any settings made for creating new ones.
                Rule.MainSetting.NewMainSetting = null;
            }
            else // no main product
            {
                // With no main product, every main-product flag is cleared and HideCoupled is
                // turned off.
                Rule.CreateMainProductEnabled = false;
                Rule.HideCoupled = false;
                Rule.MainSetting.IsMainProduct = false;
                Rule.MainSetting.NewMainSetting = null;
            }
        }

        #region language functions
        private string getText(string key)
        {
            return getText(key, string.Empty);
        }

        /// <summary>
        /// For key "NavigatorCaption" it looks up
        /// "AGSettingsWizard.MainProductPage.NavigatorCaption". A null or empty result falls back
        /// to def; with no language manager, def is returned directly.
        /// </summary>
        private string getText(string key, string def)
        {

            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string ret = InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.MainProductPage." + key);
                if (string.IsNullOrEmpty(ret)) 
                    ret = def;
                return ret;
            }
            else
                return def;
        }
        #endregion
    }
}
