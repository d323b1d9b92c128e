/*
 * Handles the user interface for the friendly-URL action rules on the SEO settings control: the
 * lvActions list, the language selector, and the edit, remove and reset buttons. Each list row
 * carries an ActionRuleRowHolder tag holding a rule, a language code and a main flag, and every
 * edit path reads that tag before calling editActionRule. The language selector lists
 * _actionsVisibleLanguages followed by a final "ALL" entry. Picking an entry updates
 * _actionsSelectedLanguage or _actionsShowMoreLanguages and then redraws the list through
 * showFriendlyActions. Each edit to the ActionRules collection sets _actionRulesChanged and calls
 * GenericValueChanged so the host sees unsaved changes. Handlers that react to list changes check
 * the event lock, so filling the list from code is not treated as a user edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.Settings.Properties;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Modules.FriendlyURL;
using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class SeoSettings : UserControl, ISettingsInterface, IReportsChanges
    {
        #region Actions
        /// <summary>
        /// Edit button handler. Only the first selected row is edited, and rows whose Tag is not an
        /// ActionRuleRowHolder are ignored.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            if (lvActions.SelectedItems.Count > 0)
            {
                ActionRuleRowHolder holder = lvActions.SelectedItems[0].Tag as ActionRuleRowHolder;
                if (holder != null)
                    editActionRule(lvActions.SelectedItems[0], holder.Rule, holder.LangCode, holder.IsMain);
            }
        }

        private void lvActions_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateActionRuleButtons();
        }

        /// <summary>
        /// Enables the edit and remove buttons only while a row is selected, and swaps in the grey
        /// icons when nothing is selected.
        /// </summary>
        private void updateActionRuleButtons()
        {
            bool enabled = (lvActions.SelectedItems.Count > 0);
            tsEditActionRule.Enabled = enabled;
            tsRemoveRule.Enabled = enabled;
            if (enabled)
            {
                tsEditActionRule.Image = Resources.friendlyrule_edit;
                tsRemoveRule.Image = Resources.friendlyrule_delete;
            }
            else
            {
                tsEditActionRule.Image = Resources.friendlyrule_edit_grey;
                tsRemoveRule.Image = Resources.friendlyrule_delete_grey;
            }
        }

        /// <summary>
        /// Copies the row's checkbox into the Enabled flag of the rule's item for the row's
        /// language. The return on a locked state keeps list refills from counting as user edits.
        /// </summary>
        private void lvActions_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (isEventsLocked()) return;

            ActionRuleRowHolder holder = e.Item.Tag as ActionRuleRowHolder;
            if (holder != null)
            {
                ActionsDataLanguageItem langItem = holder.Rule.FindLanguageItem(holder.LangCode);
                if (langItem != null)
                {
                    // Compared before assigning, so rechecking a row to the value it already had
                    // does not mark the settings as changed.
                    bool changed = (langItem.Enabled != e.Item.Checked);
                    langItem.Enabled = e.Item.Checked;

                    if (changed)
                    {
                        _actionRulesChanged = true;
                        this.GenericValueChanged(null, new EventArgs());
                    }
                }
            }
        }

        private void lvActions_DoubleClick(object sender, EventArgs e)
        {
            if (lvActions.SelectedItems.Count == 0) return;
            ListViewItem li = lvActions.SelectedItems[0];
            
            ActionRuleRowHolder holder = li.Tag as ActionRuleRowHolder;
            if (holder != null)
            {
                editActionRule(li, holder.Rule, holder.LangCode, holder.IsMain);
            }
        }

        /// <summary>
        /// Builds the languages offered in the selector. First come the codes from the
        /// semicolon-separated string, in their given order, then every enabled profile language
        /// that is not yet listed. Duplicates are removed by Code, so "EN;EN;DE" gives EN, DE and
        /// then the remaining profile languages.
        /// </summary>
        private List<Language> getActionsVisibleLanguages(string strLanguages)
        {
            List<Language> res = new List<Language>();
            if (String.IsNullOrEmpty(strLanguages))
            {
                // An empty or null setting falls back to this fixed list of codes.
                strLanguages = "CS;SK;EN;DE";
            }
            string[] langCodes = strLanguages.Split(new char[] { ';' });
            Dictionary<string, bool> addedLangs = new Dictionary<string, bool>();
            foreach (string langCode in langCodes)
            {
                try
                {
                    Language lang = InstanceInfo.Infrastructure.BusinessCore.GetLanguage(langCode);
                    if (lang != null)
                    {
                        if (!addedLangs.ContainsKey(lang.Code))
                        {
                            res.Add(lang);
                            addedLangs.Add(lang.Code, true);
                        }
                    }
                }
                catch (Exception) { }
            }

            LanguageCollection enabledLanguages = getEnabledLanguages();
            for (int i = 0; i < enabledLanguages.Count; i++)
            {
                Language lang = enabledLanguages[i];
                if (!addedLangs.ContainsKey(lang.Code))
                {
                    addedLangs.Add(lang.Code, true);
                    res.Add(lang);
                }
            }
            return res;
        }

        private Profile getDefaultProfile()
        {
            return layoutModule.GetDefaultProfile();
        }

        /// <summary>
        /// Reads the languages from the active profile, or from the layout module's default profile
        /// when the active profile is not a Profile. The collection is marked ManuallyFilled before
        /// the profile's languages are added to it.
        /// </summary>
        private LanguageCollection getEnabledLanguages()
        {
            Profile profile = InstanceInfo.Infrastructure.BusinessCore.ActiveProfile as Profile;
            if (profile == null) profile = getDefaultProfile();

            LanguageCollection languages = new LanguageCollection(InstanceInfo.Infrastructure.BusinessCore, "EnabledLanguages");
            languages.ManuallyFilled = true;
            for (int i = 0; i < profile.ProfileLanguages.Count; i++)
            {
                ProfileLanguage profileLang = profile.ProfileLanguages[i];
                languages.Add(profileLang.Language);
            }
            return languages;
        }

        /// <summary>
        /// The "ALL" entry is added after every language, so its index equals
        /// _actionsVisibleLanguages.Count. With four languages, indexes 0 to 3 are languages and 4
        /// is "ALL". If no language matches the active one, index 0 is selected.
        /// </summary>
        private void fillComboLanguages()
        {
            tsBtnLanguage.Items.Clear();
            int selIndex = 0;
            for (int i = 0; i < _actionsVisibleLanguages.Count; i++)
            {
                Language lang = _actionsVisibleLanguages[i];
                tsBtnLanguage.Items.Add(lang.Name);
                if (lang.IDLanguage == InstanceInfo.Infrastructure.ActiveLanguage.IDLanguage)
                    selIndex = i;
            }
            tsBtnLanguage.Items.Add("ALL");

            tsBtnLanguage.SelectedIndex = selIndex;
        }

        /// <summary>
        /// Reacts to the selector. A language index shows that language's rows and keeps the
        /// current row position. The last index switches to showing all languages and reselects the
        /// previously selected rule. Events stay locked for the whole run, and the finally block
        /// also unlocks them after the early return.
        /// </summary>
        private void updateSelectedLanguage()
        {
            lockEvents();
            try
            {
                int selIndex = tsBtnLanguage.SelectedIndex;
                if (tsBtnLanguage.Items.Count == 0) return;

                // selIndex still holds -1 after this reset, and it cannot equal Items.Count - 1
                // once the list is non-empty. Neither branch below runs in this call.
                if (selIndex == -1) tsBtnLanguage.SelectedIndex = 0;
                
                if (selIndex >= 0 && selIndex < _actionsVisibleLanguages.Count)
                {                    
                    string selectedLanguage = _actionsVisibleLanguages[selIndex].Code;
                    // The list is redrawn when the language changes or when leaving the "ALL"
                    // view, even if the language code is the same as before.
                    if ((_actionsSelectedLanguage != selectedLanguage) || _actionsShowMoreLanguages)
                    {
                        _actionsShowMoreLanguages = false;
                        _actionsSelectedLanguage = selectedLanguage;
                        int selectedIndex = -1;
                        if (lvActions.SelectedItems.Count > 0) selectedIndex = lvActions.SelectedItems[0].Index;
                        showFriendlyActions(selectedIndex);
                    }
                }
                else if (selIndex == tsBtnLanguage.Items.Count - 1)
                {
                    if (!_actionsShowMoreLanguages)
                    {
                        _actionsShowMoreLanguages = true;
                        // The rule is captured before the redraw, because showFriendlyActions(-1)
                        // clears the selection.
                        ActionDataRule oldSelectedRule = getSelectedActionRule();
                        showFriendlyActions(-1);
                        if (oldSelectedRule != null)
                        {
                            ListViewItem li = findFirstActionListViewItem(oldSelectedRule);
                            li.Selected = true;
                        }
                    }
                }
            }
            finally
            {
                unlockEvents();
            }
        }

        /// <summary>
        /// Returns the rule behind the first selected row, or null when nothing is selected or the
        /// row has no holder tag.
        /// </summary>
        private ActionDataRule getSelectedActionRule()
        {
            if (lvActions.SelectedItems.Count == 0)             
                return null;
            ListViewItem li = lvActions.SelectedItems[0];
            ActionRuleRowHolder holder = li.Tag as ActionRuleRowHolder;
            if (holder != null) return holder.Rule;
            return null;
        }

        private void tsBtnLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateSelectedLanguage();
        }

        private void tsRemoveRule_Click(object sender, EventArgs e)
        {
            deleteSelectedRule();
        }

        /// <summary>
        /// Asks for confirmation and then removes the selected rule in every language. Built-in
        /// rules are not removed from ActionRules; they are only marked Disabled.
        /// </summary>
        private void deleteSelectedRule()
        {
            ActionDataRule rule = getSelectedActionRule();
            if (rule != null)
            {
                string caption = getText("captionQueryRemoveRule");
                string message = "queryRemoveRule.SingleLanguage";
                // Because && binds tighter than ||, the multi-language wording is used in two
                // cases: the rule has several language items, or the list shows a single language
                // that differs from the rule's first item's language.
                if (rule.LanguageItems.Count > 1 ||
                    !_actionsShowMoreLanguages && _actionsSelectedLanguage != rule.LanguageItems[0].LangCode) message = "queryRemoveRule.MoreLanguages";
                message = string.Format(getText(message), rule.Name);

                System.Windows.Forms.DialogResult dr = StandardHTMLDialog.Show(caption, message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.OK)
                {
                    // An empty dictionary is passed as the set of languages to keep, so rows for
                    // all of the rule's languages are removed.
                    removeActionRowsForUnusedLanguages(rule, new Dictionary<string, bool>());
                    if (!rule.BuiltIn)
                        ActionRules.Remove(rule);
                    else rule.Disabled = true;
                    updateActionRuleButtons();
                    _actionRulesChanged = true;
                    GenericValueChanged(null, new EventArgs());
                }
            }
        }

        private string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
        }


        #endregion        

        #region Actions

        private void chkActionRulesEnabled_CheckedChanged(object sender, EventArgs e)
        {
            GenericValueChanged(null, new EventArgs());
            _actionRulesChanged = true;
        }

        /// <summary>
        /// Decides whether a check change may stand. It stands only when the row's language item
        /// has a non-empty Path and no other active rule matches it. When a matching rule exists,
        /// an error naming that rule is shown. In every other case the new state is forced to
        /// Unchecked.
        /// </summary>
        private void lvActions_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            bool cancel = false;
            ListViewItem li = lvActions.Items[e.Index];
            if (li.Tag is ActionRuleRowHolder)
            {
                ActionRuleRowHolder holder = li.Tag as ActionRuleRowHolder;
                if (holder != null)
                {
                    ActionsDataLanguageItem langItem = holder.Rule.FindLanguageItem(holder.LangCode);
                    if (langItem != null)
                        cancel = (!String.IsNullOrEmpty(langItem.Path));
                    if (cancel)
                    {
                        ActionDataRule ruleDuplicit;
                        if (ActionRules.ExistsSameActiveRule(holder.Rule, out ruleDuplicit))                            
                        {
                            cancel = false;
                            string caption = getText("captionDuplicitWithActionRule");
                            string message = getText("errDuplicitWithActionRule");
                            string duplName = "";
                            if (ruleDuplicit != null)
                                duplName = ruleDuplicit.Name;
                            message = String.Format(message, duplName);
                            StandardHTMLDialog.Show(caption, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                    }
                }
            }
            // The empty branch leaves e.NewValue as the user set it.
            if (cancel)
            {
            }
            else e.NewValue = CheckState.Unchecked;
        }

        /// <summary>
        /// Enter on a selected row opens the same editor as a double-click.
        /// </summary>
        private void lvActions_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                if (lvActions.SelectedItems.Count == 0) return;
                ListViewItem li = lvActions.SelectedItems[0];
                ActionRuleRowHolder holder = li.Tag as ActionRuleRowHolder;
                if (holder != null)
                {
                    editActionRule(li, holder.Rule, holder.LangCode, holder.IsMain);                    
                }
            }
        }

        /// <summary>
        /// Insert adds a new rule and Delete goes through the same confirmed removal as the remove
        /// button.
        /// </summary>
        private void lvActions_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Insert)
            {
                addNewActionRule();
            }
            else if (e.KeyCode == Keys.Delete)
            {
                deleteSelectedRule();
            }
        }

        #endregion

        /// <summary>
        /// The four filter checkboxes are enabled only while friendly filtering is on.
        /// </summary>
        private void chkUseFriendlyFiltering_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = chkUseFriendlyFiltering.Checked;
            chkFilterFlags.Enabled = enabled;
            chkFilterManufacturers.Enabled = enabled;
            chkFilterParameters.Enabled = enabled;
            chkFilterPrices.Enabled = enabled;
            GenericValueChanged(sender, e);
        }

        private void tsBtnResetActionRules_Click(object sender, EventArgs e)
        {
            string sCaption = getText("captionQueryResetRules");
            string sMessage = getText("queryResetRules");
            if (StandardHTMLDialog.Show(sCaption, sMessage, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) ==
                DialogResult.Yes)
                resetActionRules();
        }

        /// <summary>
        /// Restores the factory rule set. Custom rules are dropped and built-ins are re-enabled,
        /// the result is saved, and then each built-in is reset under the key "ACTIONRULE_" plus
        /// its UID. Finally the rules are reloaded and the list is redrawn with no row selected.
        /// </summary>
        private void resetActionRules()
        {
            // The loop runs backwards so that RemoveAt does not shift the items that have not been
            // visited yet.
            for (int i = ActionRules.Count - 1; i >= 0; i--)
            {
                ActionDataRule rule = ActionRules[i];
                if (!rule.BuiltIn)
                {
                    ActionRules.RemoveAt(i);
                }
                else if (rule.Disabled)
                {
                    rule.Disabled = false;
                }
            }
            // Saving here, before the per-rule resets, stores the pruned and re-enabled list.
            saveFriendlyActions();

            for (int i = ActionRules.Count - 1; i >= 0; i--)
            {
                ActionDataRule rule = ActionRules[i];
                if (rule.BuiltIn)
                {
                    if (rule.Disabled)
                    {
                        rule.Disabled = false;
                    }
                    string uid = "ACTIONRULE_" + rule.UID;
                    resetActionRule(uid, rule);
                }
            }
            bool activeLanguageIsListed;
            // The out flag from loading is not used here.
            loadFriendlyActions(out activeLanguageIsListed);
            showFriendlyActions(-1);
            this.GenericValueChanged(this, new EventArgs());
        }

    }
}
