/*
 * Edits the options of the grouping rule owned by the wizard that hosts this page: the language
 * whose text values are used, whether to fall back to the default language, and which flag field
 * to set on grouped items. The constructor fills the language combo with a placeholder entry
 * followed by the business core's languages, fills the flag combo with field keys, then localizes
 * the controls. Shown copies the rule into the controls and marks the page initialized. Validate
 * and ValidAndSave write the controls back into the rule, but only after Shown has run. The Format
 * handlers turn Language objects and field keys into display text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Properties;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
    [Localisation(ControlName = "AGSettingsWizard.OptionsPage")]
    public partial class OptionsPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Assigned through the Wizard property; Rule reads the rule from it, so Rule is null until
        /// a wizard is set.
        /// </summary>
        private DefaultWizard _wizard;
        /// <summary>
        /// A counter rather than a flag, so nested lockEvents/unlockEvents pairs balance.
        /// </summary>
        private int _eventsLock = 0;
        /// <summary>
        /// Set only at the end of Shown. Without it, a Validate before the page is shown would
        /// write the constructor-time control state over the rule.
        /// </summary>
        public bool _initialized = false;

        public OptionsPage()
        {
            // The controls must exist before the two fill methods add items; localization runs
            // last so it sees the filled controls.
            InitializeComponent();
            fillLanguages();
            fillComboFlags();
            UpdateGUI();
        }

        private void UpdateGUI()
        {
            if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        private void lockEvents()
        {
            _eventsLock++;
        }
        private void unlockEvents()
        {
            // Never drops below zero, so an extra unlock has no effect.
            if (_eventsLock > 0) _eventsLock--;
        }
        private bool eventsLocked()
        {
            return _eventsLock > 0;
        }

        public Quaretix.InShop.Modules.Custom.AutoGrouping.GroupingRule Rule
        {
            get 
            {
                // Null when no wizard is assigned; otherwise the owning wizard's rule.
                if (_wizard != null) return (_wizard as GroupingRuleWizard).Rule;
                else return null;
            }
        }

        #region "IWizardPage members"
        public static string Key
        {
            get { return "OptionsPage";  }
        }
        public string PageKey
        {
            get { return Key;  }
        }
        public string MainNextPageKey
        {
            get { return Key; }
        }
        /// <summary>
        /// Returns this page's own key, as MainNextPageKey does.
        /// </summary>
        public string NextPageKey
        {
            get { return Key; }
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
        public bool CanClose
        {
            get { return true; }
        }
        public string HelpKeyword
        {
            get { return "OptionsPage"; }
        }
        public ValidationResult ValidAndSave()
        {
            // Validation and saving are the same call; the save happens inside Validate through
            // acceptData.
            return Validate();
        }
        public ValidationResult Validate()
        {
            // No errors are added, so the page never rejects a step.
            ValidationResult result = new ValidationResult();

            if (_initialized) acceptData();

            return result;
        }

        public void Shown()
        {
            lockEvents();
            try
            {
                // Needs a wizard with a rule. An unknown code makes getLangByCode return null,
                // which clears the selection.
                if (!string.IsNullOrEmpty(Rule.LanguageCode))
                    cbLanguageCode.SelectedItem = getLangByCode(Rule.LanguageCode);
                else
                    cbLanguageCode.SelectedIndex = -1;
                // Index 0 is the placeholder entry, so only a real language restores the stored
                // flag. Setting the selection above fires SelectedIndexChanged, which may force
                // the checkbox on, so the stored value must be applied after it.
                if (cbLanguageCode.SelectedIndex > 0)
                    chkUseDefLanguage.Checked = Rule.UseDefLanguage;
                if (!string.IsNullOrEmpty(Rule.SetFlagToCoupled))
                {
                    chkSetFlagToCoupled.Checked = true;
                    cbField.SelectedItem = Rule.SetFlagToCoupled;
                }
                else
                {
                    chkSetFlagToCoupled.Checked = false;
                    cbField.SelectedIndex = -1;
                }
            }
            finally
            {
                unlockEvents();
            }
            // Placed after the try/finally, so it is reached only when the copy completed.
            _initialized = true;
        }
        public void WizardClosing(object sender, FormClosingEventArgs e)
        {
        }
        #endregion

        private Quaretix.InShop.BusinessLayer.Language getLangByCode(string code)
        {
            // Skips the placeholder string and returns the first Language whose Code matches, or
            // null if none matches.
            foreach (object item in cbLanguageCode.Items)
            {
                if (item is Quaretix.InShop.BusinessLayer.Language)
                {
                    Quaretix.InShop.BusinessLayer.Language lang = item as Quaretix.InShop.BusinessLayer.Language;
                    if (lang.Code == code) return lang;
                }
            }

            return null;
        }

        #region "private"
        /// <summary>
        /// Any non-Language selection is stored as an empty LanguageCode, meaning the default
        /// language. UseDefLanguage is written only while its checkbox is enabled. SetFlagToCoupled
        /// is cleared when the box is unchecked and written when it is checked and a field is
        /// chosen; a checked box with no field keeps the previous value.
        /// </summary>
        private void acceptData()
        {
            // The checkbox is enabled only while a real language is selected, so the stored value
            // is kept otherwise.
            if (chkUseDefLanguage.Enabled) Rule.UseDefLanguage = chkUseDefLanguage.Checked;
            if (cbLanguageCode.SelectedItem != null && cbLanguageCode.SelectedItem is Quaretix.InShop.BusinessLayer.Language)
                Rule.LanguageCode = (cbLanguageCode.SelectedItem as Quaretix.InShop.BusinessLayer.Language).Code;
            else Rule.LanguageCode = string.Empty;
            if (chkSetFlagToCoupled.Checked && (cbField.SelectedIndex != -1))
            {
                Rule.SetFlagToCoupled = cbField.SelectedItem as string;
            }
            else if (!chkSetFlagToCoupled.Checked)
            {
                Rule.SetFlagToCoupled = string.Empty;
            }
        }

        private string getText(string key)
        {
            return getText(key, string.Empty);
        }

        private string getText(string key, string def)
        {
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                // The prefix matches the Localisation ControlName on the class. For example, key
                // PageCaption becomes AGSettingsWizard.OptionsPage.PageCaption; a missing or empty
                // text yields def.
                string ret = InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.OptionsPage." + key);
                if (string.IsNullOrEmpty(ret)) ret = def;
                return ret;
            }
            else return def;
        }

        #endregion "private"

        private void fillLanguages()
        {
            cbLanguageCode.Items.Clear();
            Quaretix.InShop.BusinessLayer.Language defLang = InstanceInfo.Infrastructure.BusinessCore.GetDefaultLanguage();
            // The localized or fallback pattern gets the default language's name in {0}. The
            // result serves as both the placeholder entry at index 0 and the text shown when
            // nothing is selected.
            string langname = string.Format(getText("cbLanguageCode.EmptyText", "Základní jazyk: {0}"), defLang.Name);
            cbLanguageCode.EmptyText = langname;
            cbLanguageCode.Items.Add(langname);
            foreach (Quaretix.InShop.BusinessLayer.Language lang in InstanceInfo.Infrastructure.BusinessCore.GetLanguages())
            {
                cbLanguageCode.Items.Add(lang);
            }
        }

        /// <summary>
        /// Field keys stored in Rule.SetFlagToCoupled; cbField_Format maps each key to localized
        /// display text.
        /// </summary>
        static string[] boolFields = new string[]{
            "tip" ,
            "action" ,
            "newbie",
            "sale",
            "preparing",
            "sign1",
            "sign2",
            "sign3",
            "sign4",
            "sign5",
            "sign6",
            "sign7",
            "sign8",
            "sign9",
            "sign10",
            "aghidden"}
        ;
            
        
        private void fillComboFlags()
        {
            // Removes the items added in the designer, so the combo holds only the keys below.
            cbField.Items.Clear();
            foreach (string fieldName in boolFields)
            {
                cbField.Items.Add(fieldName);
            }
        }

        private void cbLanguageCode_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is Quaretix.InShop.BusinessLayer.Language)
            {
                // Only Language items are renamed; the placeholder string displays as is.
                e.Value = (e.Value as Quaretix.InShop.BusinessLayer.Language).Name;
            }
        }

        private void cbLanguageCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbLanguageCode.SelectedIndex == 0)
            {
                // Picking the placeholder clears the selection, so EmptyText shows. The resulting
                // second SelectedIndexChanged takes the else branch with a null language, which
                // disables and unchecks the checkbox.
                cbLanguageCode.SelectedIndex = -1;
            }
            else
            {
                Quaretix.InShop.BusinessLayer.Language lang = cbLanguageCode.SelectedItem as Quaretix.InShop.BusinessLayer.Language;
                bool bOldEnabled = chkUseDefLanguage.Enabled;
                chkUseDefLanguage.Enabled = lang != null;
                if (!chkUseDefLanguage.Enabled) chkUseDefLanguage.Checked = false;
                // Moving from no language to a language turns the fallback on. Switching between
                // two languages keeps the user's choice.
                if (!bOldEnabled && chkUseDefLanguage.Enabled) chkUseDefLanguage.Checked = true; //New default
            }
        }

        private void OptionsPage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.F5)
            {
            }
        }

        private void cbField_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value != null && e.Value is string)
            {
                string orig = e.Value.ToString();
                // For example, item tip is looked up as AGSettingsWizard.OptionsPage.Field.tip;
                // with no text found, the item displays as an empty string.
                string txt = getText("Field." + orig);
                e.Value = txt;
            }
        }
    }
}
