/*
 * Loads, shows, edits and saves the SEO settings for friendly catalog filters and friendly URL
 * action rules, which are kept as subsections of SeoSettingsSection. Loading reads each
 * "ACTIONRULE_<uid>" subsection together with its per-language "ACTIONRULELANG_<uid>_<lang>"
 * subsections into ActionRules. The lvActions list shows those rules as rows whose Tag holds an
 * ActionRuleRowHolder naming the rule object and language. Adding or editing goes through
 * FormEditActionRule, and only the rule list is changed in place, so rows stay linked to the same
 * objects. Saving writes ActionRules back, renumbers rule IDs and deletes every rule or language
 * subsection that no longer matches a rule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
  public partial class SeoSettings : UserControl, ISettingsInterface, IReportsChanges
  {
    #region actions rules datas

    /// <summary>
    /// Copies the friendly filter flags from the "FRIENDLYCATALOGFILTER" subsection into the
    /// checkboxes. A missing or unconvertible value falls back to a default: the main switch
    /// defaults to off, and the four filter kinds default to on.
    /// </summary>
    private void loadFriendlyFilters()
    {
      string settSubsectionID = "FRIENDLYCATALOGFILTER";

      object settValue = SeoSettingsSection.FindValue(settSubsectionID, "Enabled");
      chkUseFriendlyFiltering.Checked = StaticFunctions.ConvertToBool(settValue, false);

      settValue = SeoSettingsSection.FindValue(settSubsectionID, "ManufacturerEnabled");
      chkFilterManufacturers.Checked = StaticFunctions.ConvertToBool(settValue, true);

      settValue = SeoSettingsSection.FindValue(settSubsectionID, "FlagsEnabled");
      chkFilterFlags.Checked = StaticFunctions.ConvertToBool(settValue, true);

      settValue = SeoSettingsSection.FindValue(settSubsectionID, "PricesEnabled");
      chkFilterPrices.Checked = StaticFunctions.ConvertToBool(settValue, true);

      settValue = SeoSettingsSection.FindValue(settSubsectionID, "PropertiesEnabled");
      chkFilterParameters.Checked = StaticFunctions.ConvertToBool(settValue, true);
    }

    /// <summary>
    /// Rebuilds ActionRules from scratch out of every subsection whose code starts with
    /// "ACTIONRULE_", keeping the collection's order. isChange tells the caller whether loading
    /// itself changed any data, which happens when a rule had to be turned off as a duplicate.
    /// </summary>
    private void loadFriendlyActions(out bool isChange)
    {
      isChange = false;

      chkActionRulesEnabled.Checked = StaticFunctions.ConvertToBool(SeoSettingsSection.FindValue("ACTIONRULES", "Enabled"), false);
      ActionRules = new ActionDataRuleList();
      for (int i = 0; i < SeoSettingsSection.GlobalSettSubSectionCollection.Count; i++)
      {
        BusinessLayer.GlobalSettSubSection subsection = SeoSettingsSection.GlobalSettSubSectionCollection[i];
        // "ACTIONRULELANG_" does not match this prefix, because its twelfth character is 'L' and
        // not '_', so language subsections are never loaded as rules.
        if (subsection.SubSectionCode.StartsWith("ACTIONRULE_"))
        {
          ActionDataRule rule = loadActionRule(subsection);
          // loadActionRule returns null when a rule has no action parameter or no language with a
          // path, and such subsections are skipped.
          if ( rule != null )
          {
            // An active rule that matches one already loaded keeps its place in the list but has
            // every language disabled, so only the first of two identical active rules stays in
            // effect.
            if (!rule.Disabled && !rule.AllLangDisabled
              && ActionRules.ExistsSameActiveRule(rule))
            {
              rule.DisableAllLanguages();
              isChange = true;
            }

            ActionRules.Add(rule);
            // A stored ID of 0 means no ID yet, so the rule takes its 1-based position in the
            // list. For example, the third rule loaded becomes ID 3.
            if ( rule.ID == 0 )
              rule.ID = ActionRules.Count;
          }
        }
      }
    }

    /// <summary>
    /// Builds one ActionDataRule out of a rule subsection and its language subsections. A
    /// subsection code such as "ACTIONRULE_ABC" yields the UID "ABC", because the prefix is 11
    /// characters long. Numeric and boolean values fall back to 0 or false when missing.
    /// </summary>
    private ActionDataRule loadActionRule(BusinessLayer.GlobalSettSubSection subSection)
    {
      string ruleUID = subSection.SubSectionCode.Substring(11);
     
      int ruleID = StaticFunctions.ConvertToInt(subSection.GetSettValue("RuleID", 0), 0);
      int rank = StaticFunctions.ConvertToInt(subSection.GetSettValue("Rank", 0), 0);
      bool builtin = StaticFunctions.ConvertToBool(subSection.GetSettValue("BuiltIn", false), false);
      bool disabled = StaticFunctions.ConvertToBool(subSection.GetSettValue("Disabled", false), false);
      
      string ruleName = subSection.GetSettValue("RuleName", String.Empty) as string;
      string actionObjTypeStr = subSection.GetSettValue("ActionObjectType", ActionObjectTypeEnum.Undefined.ToString()) as string;
      string actionParam = subSection.GetSettValue("ActionParam", String.Empty) as string;
      string otherParams = subSection.GetSettValue("OtherParams", String.Empty) as string;
      string mappingParams = subSection.GetSettValue("MappingParams", String.Empty) as string;


      ActionObjectTypeEnum actionObjType = ActionDataRule.GetActionObjectType(actionObjTypeStr);
      List<Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses.ParamItem> otherParamsCollection = ActionDataRule.GetParamItems(otherParams);
      Hashtable otherParamsHashEx = ActionDataRule.GetParamExItems(otherParams);

      List<ActionsDataLanguageItem> langItems = loadActionDataLanguageItems(ruleUID);
      Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses.MappingParameters mapParams = null;
      // An empty mapping string leaves mapParams null, so the rule is built without mapping
      // parameters.
      if (!String.IsNullOrEmpty(mappingParams))
        mapParams = Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses.MappingParameters.FromString(mappingParams);


      // A rule needs both an action parameter and at least one language item with a path.
      // Otherwise null is returned and the caller drops the rule.
      if (!String.IsNullOrEmpty(actionParam) && langItems.Count > 0)
      {
        ActionDataRule rule = new ActionDataRule(ruleUID, ruleName,
            actionObjType, actionParam, otherParamsCollection, otherParamsHashEx,
            langItems, mapParams,
            ruleID, rank, builtin, disabled);
        return rule;
      }
      else
        return null;
    }

    /// <summary>
    /// Collects a rule's language items by trying every language the business core knows. It looks
    /// for "ACTIONRULELANG_&lt;uid&gt;_&lt;code&gt;" for each one, so "ABC" and "EN" give
    /// "ACTIONRULELANG_ABC_EN". The result follows the order of the language collection.
    /// </summary>
    private List<ActionsDataLanguageItem> loadActionDataLanguageItems(string subsectionId)
    {
      List<ActionsDataLanguageItem> result = new List<ActionsDataLanguageItem>();

      Quaretix.InShop.BusinessLayer.LanguageCollection langCol = InstanceInfo.Infrastructure.BusinessCore.GetLanguages();
      for (int i = 0; i < langCol.Count; i++)
      {
        BusinessLayer.Language lang = langCol[i];
        BusinessLayer.GlobalSettSubSection actionRuleLangSubSection = SeoSettingsSection.FindSubSection("ACTIONRULELANG_" + subsectionId + "_" + lang.Code);
        if (actionRuleLangSubSection != null)
        {
          string name = actionRuleLangSubSection.GetSettValue("name") as string;
          string path = actionRuleLangSubSection.GetSettValue("path") as string;
          // A language without a stored "enabled" value counts as enabled.
          bool enabled = StaticFunctions.ConvertToBool(actionRuleLangSubSection.GetSettValue("enabled", true), true);
          // A language subsection with an empty or missing path is ignored, as if that language
          // had no item.
          if (!String.IsNullOrEmpty(path))
          {
            ActionsDataLanguageItem langItem = new ActionsDataLanguageItem(
              name, path, enabled, lang.Code);
            result.Add(langItem);
          }
        }
      }

      return result;
    }

    #region save actions data

    /// <summary>
    /// Writes the enabled flag and every rule in ActionRules, then deletes rule and language
    /// subsections that were not written in this pass. Rule IDs are renumbered on the way so that
    /// they rise strictly in list order. For example, stored IDs 0, 5, 3 become 1, 5, 6.
    /// </summary>
    private void saveFriendlyActions()
    {
      int ridGen = 0;
      SeoSettingsSection.SetValue("ACTIONRULES", "Enabled", chkActionRulesEnabled.Checked, true);

      Dictionary<string, bool> usedSubsections = new Dictionary<string, bool>();

      for (int i = 0; i < ActionRules.Count; i++)
      {
        ActionDataRule rule = ActionRules[i];
        string ruleSubSectionID = "ACTIONRULE_" + rule.UID;
        // set id
        if (rule.ID <= ridGen)
        {
          ridGen++;
          rule.ID = ridGen;
        }
        else
        {
          if (rule.ID > ridGen)
            ridGen = rule.ID;
        }
        // Dictionary.Add throws on a duplicate key. Rule UIDs must therefore be unique when
        // compared in upper case, and the same holds for each rule's language codes inside
        // saveActionRule.
        usedSubsections.Add(ruleSubSectionID.ToUpper(), true);
        // save action
        saveActionRule(ruleSubSectionID, rule, usedSubsections);
      }

      // remove bad subsections
      for (int i = SeoSettingsSection.GlobalSettSubSectionCollection.Count - 1; i >= 0; i--)
      {
        BusinessLayer.GlobalSettSubSection subsection = SeoSettingsSection.GlobalSettSubSectionCollection[i];
        if (subsection.SubSectionCode.StartsWith("ACTIONRULE_")
          || subsection.SubSectionCode.StartsWith("ACTIONRULELANG_"))
        {
          if (!usedSubsections.ContainsKey(subsection.SubSectionCode.ToUpper()))
          {
            SeoSettingsSection.GlobalSettSubSectionCollection.Remove(i);
          }
        }
      }

    }

    /// <summary>
    /// Writes the checkbox states back to the same keys that loadFriendlyFilters reads, so saving
    /// and loading round-trip.
    /// </summary>
    private void saveFriendlyFilters()
    {
      string settSubsectionID = "FRIENDLYCATALOGFILTER";

      SeoSettingsSection.SetValue(settSubsectionID, "Enabled", chkUseFriendlyFiltering.Checked, true);
      SeoSettingsSection.SetValue(settSubsectionID, "ManufacturerEnabled", chkFilterManufacturers.Checked);
      SeoSettingsSection.SetValue(settSubsectionID, "FlagsEnabled", chkFilterFlags.Checked);
      SeoSettingsSection.SetValue(settSubsectionID, "PricesEnabled", chkFilterPrices.Checked);
      SeoSettingsSection.SetValue(settSubsectionID, "PropertiesEnabled", chkFilterParameters.Checked);
    }

    /// <summary>
    /// Creates or updates the subsection for one rule, then writes one language subsection per
    /// language item. It records each language subsection code in usedSectionsTable so that the
    /// cleanup in saveFriendlyActions keeps it. Languages whose items were removed from the rule
    /// are not written, so that cleanup deletes them.
    /// </summary>
    private void saveActionRule(string subsectionCode, ActionDataRule rule, Dictionary<string, bool> usedSectionsTable)
    {
      BusinessLayer.GlobalSettSubSection subsection = SeoSettingsSection.FindSubSection(subsectionCode);
      if (subsection == null)
      {
        subsection = SeoSettingsSection.AddNewSubSection();
        subsection.SubSectionCode = subsectionCode;
      }

      subsection.SettGlobalValue("RuleID", rule.ID, true);
      subsection.SettGlobalValue("Disabled", rule.Disabled, true);
      subsection.SettGlobalValue("RuleName", rule.Name, true);
      subsection.SettGlobalValue("ActionObjectType", rule.ActionObjectType.ToString(), true);
      subsection.SettGlobalValue("ActionParam", rule.ActionParam.ParamValue, true);
      string otherParamsString = rule.GetOthersParamsAsString();
      subsection.SettGlobalValue("OtherParams", otherParamsString, true);

      subsection.SettGlobalValue("Rank", rule.Rank, true);
      subsection.SettGlobalValue("MappingParams", rule.GetMappingParametersAsString(), true);

      // Removes the 11-character "ACTIONRULE_" prefix to get the UID back, so the language codes
      // match the ones loadActionDataLanguageItems looks for.
      string idForLangItems = subsectionCode.Substring(11);
      for (int i = 0; i < rule.LanguageItems.Count; i++)
      {
        ActionsDataLanguageItem langItem = rule.LanguageItems[i];
        string subsectionCodeLang = "ACTIONRULELANG_" + idForLangItems + "_"
          + langItem.LangCode;

        usedSectionsTable.Add(subsectionCodeLang.ToUpper(), true);
        saveActionDataLanguageItem(subsectionCodeLang, langItem);
      }
    }

    /// <summary>
    /// Resets every value that saveActionRule writes for this rule and its language items, with the
    /// same key names. A rule with no stored subsection is left alone.
    /// </summary>
    private void resetActionRule(string subsectionCode, ActionDataRule rule)
    {
      BusinessLayer.GlobalSettSubSection subsection = SeoSettingsSection.FindSubSection(subsectionCode);
      if (subsection == null)
        return;

      subsection.ResetGlobalValue("RuleID");
      subsection.ResetGlobalValue("Disabled");
      subsection.ResetGlobalValue("RuleName");
      subsection.ResetGlobalValue("ActionObjectType");
      subsection.ResetGlobalValue("ActionParam");
      subsection.ResetGlobalValue("OtherParams");
      subsection.ResetGlobalValue("Rank");
      subsection.ResetGlobalValue("MappingParams");

      string idForLangItems = subsectionCode.Substring(11);
      for (int i = 0; i < rule.LanguageItems.Count; i++)
      {
        ActionsDataLanguageItem langItem = rule.LanguageItems[i];
        string subsectionCodeLang = "ACTIONRULELANG_" + idForLangItems + "_"
          + langItem.LangCode;

        resetActionDataLanguageItem(subsectionCodeLang, langItem);
      }
    }

    /// <summary>
    /// Creates the language subsection on first save and then overwrites its name, path and enabled
    /// flag.
    /// </summary>
    private void saveActionDataLanguageItem(string langSubsectionCode, ActionsDataLanguageItem langItem)
    {
      BusinessLayer.GlobalSettSubSection subsection = SeoSettingsSection.FindSubSection(langSubsectionCode);
      if (subsection == null)
      {
        subsection = SeoSettingsSection.AddNewSubSection();
        subsection.SubSectionCode = langSubsectionCode;
      }

      subsection.SettGlobalValue("name", langItem.Name, true);
      subsection.SettGlobalValue("path", langItem.Path, true);
      subsection.SettGlobalValue("enabled", langItem.Enabled, true);
    }

    /// <summary>
    /// Resets one language item's values. When no values remain, the subsection itself is removed
    /// from its section.
    /// </summary>
    private void resetActionDataLanguageItem(string langSubsectionCode, ActionsDataLanguageItem langItem)
    {
      BusinessLayer.GlobalSettSubSection subsection = SeoSettingsSection.FindSubSection(langSubsectionCode);
      if (subsection == null)
        return;

      subsection.ResetGlobalValue("name");
      subsection.ResetGlobalValue("path");
      subsection.ResetGlobalValue("enabled");

      // Delete subsection if is empty
      if (subsection.Values.Count == 0)
      {
        subsection.GlobalSettSection.GlobalSettSubSectionCollection.Remove(subsection);
        subsection.GlobalSettSection.ClearTable(); // tell to global collection to delete removed subsection
      }
    }
    #endregion

    /// <summary>
    /// Clears lvActions and refills it with one or more rows for each rule that is not disabled.
    /// Disabled rules stay in ActionRules and are still saved, but they are not listed. The
    /// selection is restored only when selectedIndex points inside the new row count. The rule
    /// buttons are then refreshed to match.
    /// </summary>
    private void showFriendlyActions(int selectedIndex)
    {
      lvActions.Items.Clear();
      if (ActionRules == null)
        return;

      foreach (ActionDataRule rule in ActionRules)
      {
        if ( !rule.Disabled )
          showActionRule(rule);
      }

      if (selectedIndex != -1 && selectedIndex < lvActions.Items.Count)
        lvActions.Items[selectedIndex].Selected = true;

      updateActionRuleButtons();
    }

    private void showActionRule(ActionDataRule rule)
    {
      int index = lvActions.Items.Count;
      showActionRuleAt(index, rule);
    }

    /// <summary>
    /// Rules whose action parameter is "viewtemplate", in any letter case, go in the second list
    /// group. All other rules go in the first.
    /// </summary>
    private ListViewGroup getActionGroup(ActionDataRule rule)
    {
      if (rule.ActionParam.ParamValue.ToLower() == "viewtemplate")
        return lvActions.Groups[1];
      else
        return lvActions.Groups[0];
    }

    #region show actions with languages option

    /// <summary>
    /// Vraci kod vybraneho jazyka v seznamu akci
    /// </summary>
    private string getActionsSelectedLangCode()
    {
      // When no language has been chosen, the active language is used and stored in the field, so
      // later calls return it without looking again.
      if (String.IsNullOrEmpty(_actionsSelectedLanguage))
        _actionsSelectedLanguage = InstanceInfo.Infrastructure.ActiveLanguage.Code;

      return _actionsSelectedLanguage;
    }

    /// <summary>
    /// Adds a rule's rows in one of two display modes. With more languages shown, it adds one row
    /// for each visible language and then one row for each other language the rule has an item for,
    /// always appended at the end. Otherwise it adds a single row for the selected language at
    /// index, or appends it when index is -1 or past the end.
    /// </summary>
    private void showActionRuleAt(int index, ActionDataRule rule)
    {
      ListViewGroup actionGroup = getActionGroup(rule);

      if (_actionsShowMoreLanguages)
      {
        Dictionary<string, bool> usedLanguages = new Dictionary<string, bool>();

        foreach (ActionsDataLanguageItem item in rule.LanguageItems)
        {
          usedLanguages.Add(item.LangCode, true);
        }

        for (int i = 0; i < _actionsVisibleLanguages.Count; i++)
        {
          BusinessLayer.Language lang = _actionsVisibleLanguages[i];
          string langCode = lang.Code;
          ActionsDataLanguageItem item = addListViewItemForActionLang(rule, actionGroup, langCode);
          // After this loop, usedLanguages holds only the rule languages that are not among the
          // visible languages, and those get their own rows below.
          if (item != null && usedLanguages.ContainsKey(langCode))
            usedLanguages.Remove(langCode);
        }

        // dalsi jazyky
        foreach (String s in usedLanguages.Keys)
        {
          string langCode = s;
          ActionsDataLanguageItem item = addListViewItemForActionLang(rule, actionGroup, langCode);
        }
      }
      else
      {
        string langCode = getActionsSelectedLangCode();
        ActionsDataLanguageItem langItem = rule.FindLanguageItem(langCode);
        int pathColIndex = -1;
        string[] values = getRuleVisibleTexts(rule, langCode, langItem, out pathColIndex);

        ListViewItem lvItem = new ListViewItem(values, actionGroup);
        lvItem.Tag = new ActionRuleRowHolder(rule, langCode, true);
        // WinForms applies a sub-item's ForeColor only when UseItemStyleForSubItems is false. For
        // that reason the flag is cleared before the empty path cell is grayed out and given a
        // placeholder text.
        if (pathColIndex != -1)
        {
          if (String.IsNullOrEmpty(values[pathColIndex]))
          {
            lvItem.UseItemStyleForSubItems = false;
            lvItem.SubItems[pathColIndex].ForeColor = SystemColors.GrayText;
            lvItem.SubItems[pathColIndex].Text = getText("emptyPathForLanguage");
          }
          else
            lvItem.SubItems[pathColIndex].ForeColor = lvActions.ForeColor;
        }

        // check uspesne nalezeno
        bool langEnabled = false;
        // The row's checkbox shows whether the language item is enabled. A language the rule has
        // no item for is shown unchecked.
        if (langItem != null)
          langEnabled = langItem.Enabled;
        lvItem.Checked = langEnabled;

        if (index == -1 || index >= lvActions.Items.Count)
          lvActions.Items.Add(lvItem);
        else
          lvActions.Items.Insert(index, lvItem);
      }
    }

    /// <summary>
    /// Vytvari zaznam v seznamu akci a vraci jazykovy item s ulozenym cestou
    /// </summary>
    private ActionsDataLanguageItem addListViewItemForActionLang(ActionDataRule rule, ListViewGroup group, string langCode)
    {
      ActionsDataLanguageItem langItem = rule.FindLanguageItem(langCode);
      int pathColIndex = -1;
      string[] values = getRuleVisibleTexts(rule, langCode, langItem, out pathColIndex);

      ListViewItem newForLang = new ListViewItem(values, group);
      if (pathColIndex != -1)
      {
        if (String.IsNullOrEmpty(values[pathColIndex]))
        {
          newForLang.UseItemStyleForSubItems = false;
          newForLang.SubItems[pathColIndex].Text = getText("emptyPathForLanguage");
          newForLang.SubItems[pathColIndex].ForeColor = SystemColors.GrayText;
        }
        else
          newForLang.SubItems[pathColIndex].ForeColor = lvActions.ForeColor;
      }

      newForLang.Tag = new ActionRuleRowHolder(rule, langCode, true);

      // check uspesne nalezeno
      bool langEnabled = false;
      if (langItem != null)
        langEnabled = langItem.Enabled;
      newForLang.Checked = langEnabled;

      lvActions.Items.Add(newForLang);

      return langItem;
    }

    /// <summary>
    /// Metoda vraci z rules informace pro view
    /// </summary>
    private static string[] getRuleVisibleTexts(ActionDataRule rule, string langCode, ActionsDataLanguageItem langItem, out int pathColIndex)
    {
      List<string> result = new List<string>();

      // jmeno
      result.Add(rule.Name);

      bool mustEdit = true;

      string path = String.Empty;
      if (langItem != null)
        path = langItem.Path;

      if (rule.ActionObjectType == ActionObjectTypeEnum.Product)
        path = "{product}" + path;

      if (mustEdit)
      {
        result.Add(langCode);
        result.Add(path);
        pathColIndex = result.Count-1;
        // akce
        result.Add(rule.ActionParam.ParamValue);
        //parametry
        result.Add(rule.GetOthersParamsAsString());
      }
      else
      {
        // akce
        result.Add(rule.ActionParam.ParamValue);
        // parametry
        result.Add(rule.GetOthersParamsAsString());
        // jazyk
        result.Add(langCode);
        // path
        result.Add(path);
        pathColIndex = result.Count - 1;
      }

      return result.ToArray();
    }
    #endregion

    /// <summary>
    /// Opens the rule editor for a new rule and, on OK, adds the result to ActionRules. If an equal
    /// active rule already exists, the new rule is still added but with every language disabled,
    /// and a warning naming the existing rule is shown after the list is updated.
    /// </summary>
    private void addNewActionRule()
    {
      FormEditActionRule frmActionRule = new FormEditActionRule();
      frmActionRule.IsEdit = false;
      frmActionRule.AllRules = ActionRules;

      DialogResult dlgRes = frmActionRule.ShowDialog();
      if (dlgRes == DialogResult.OK)
      {
        ActionDataRule actionRule = frmActionRule.ActionRule;

        ActionDataRule sameActionRule = null;

        bool isOk = true;
        bool isDupl = false;
        bool existsSameAlready = ActionRules.ExistsSameActiveRule(actionRule, out sameActionRule);
        string captionDupl = getText("captionDuplicitWithActionRule");
        string msgDupl = getText("msgNewActionRuleIsDuplicit");

        if (existsSameAlready)
        {
          string ruleName = String.Empty;
          if (sameActionRule != null)
            ruleName = sameActionRule.Name;
          msgDupl = String.Format(msgDupl, ruleName);
          actionRule.DisableAllLanguages();
          isDupl = true;
        }


        if (isOk)
        {
          _actionRulesChanged = true;
          _DataChanged = true;

          ActionRules.Add(actionRule);
          // The ID is the new list count, and saveFriendlyActions renumbers it later if needed.
          actionRule.ID = ActionRules.Count;

          // The new row is placed right after the last row of the first run of similar rows. If
          // similar rows sit at indexes 2 and 3, the search returns 3 and the row is inserted at
          // 4. A result of -1 stays -1, and showActionRuleAt then appends.
          int newRowIndex = findLastSimilarActionRow(actionRule);
          if (newRowIndex != -1)
            newRowIndex++;

          showActionRuleAt(newRowIndex, actionRule);

          // Raises the shared value-changed handler so the settings host learns that the page has
          // unsaved changes.
          GenericValueChanged(null, EventArgs.Empty);
        }

        if (isDupl)
          GUI.Dialogs.StandardHTMLDialog.Show(captionDupl, msgDupl, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
    }


    /// <summary>
    /// Metoda zkusi najit posledni akci, ktera jim je podobna danymi nastaveními.
    /// Pokud nenajde, vraci -1
    /// </summary>
    /// <returns></returns>
    private int findLastSimilarActionRow(ActionDataRule rule)
    {
      bool relevantFound = false;

      // others Params srovnej
      ActionDataRule ruleSorted = rule;
      if (rule.OthersParamsCount > 0)
      {
        ActionDataRule ruleClone = new ActionDataRule(rule);
        ruleClone.SortOthersParamsAlphabeticaly();
        ruleSorted = ruleClone;
      }

      int resultIndex = -1;

      // projit listview polozky
      for (int i = 0; i < lvActions.Items.Count; i++)
      {
        ListViewItem item = lvActions.Items[i];
        ActionRuleRowHolder holder = item.Tag as ActionRuleRowHolder;
        ActionDataRule itemRule = holder.Rule;

        // porovnat zda ma stejny real type
        bool isSimilar = ruleSorted.IsSimilarTo(itemRule);
        if (isSimilar)
        {
          relevantFound = true;
          resultIndex = i;
        }
        else if ( !isSimilar && relevantFound )
        {
          // vratime index rule
          return resultIndex;
        }

      }
      return resultIndex;
    }

    /// <summary>
    /// Finds a rule's first row by reference identity of the rule object, so a copy with equal
    /// values does not match.
    /// </summary>
    private ListViewItem findFirstActionListViewItem(ActionDataRule rule)
    {
      foreach (ListViewItem item in lvActions.Items)
      {
        ActionRuleRowHolder holder = item.Tag as ActionRuleRowHolder;
        if (holder != null && holder.Rule == rule)
        {
          return item;
        }
      }
      return null;
    }

    /// <summary>
    /// Finds the row for a rule and language. Both the rule reference and the language code must
    /// match exactly.
    /// </summary>
    private ListViewItem findActionListViewItem(ActionDataRule rule, string langCode)
    {
      foreach (ListViewItem item in lvActions.Items)
      {
        ActionRuleRowHolder holder = item.Tag as ActionRuleRowHolder;
        if (holder != null && holder.Rule == rule && holder.LangCode == langCode)
        {
          return item;
        }
      }
      return null;
    }

    /// <summary>
    /// The dialog edits a copy of the rule, so Cancel leaves the listed rule untouched. On OK,
    /// UpdateBy copies the edited values into the existing object. Rows and ActionRules keep
    /// pointing at the same instance, and only its rows are refreshed.
    /// </summary>
    private void editActionRule(ListViewItem lvItem, ActionDataRule rule, string langCode, bool isMain)
    {
      ActionDataRule origRule = new ActionDataRule(rule);

      FormEditActionRule frmActionRule = new FormEditActionRule();
      frmActionRule.AllRules = ActionRules;
      frmActionRule.IsEdit = true;
      frmActionRule.IsMain = isMain;
      frmActionRule.OriginalRule = rule;
      frmActionRule.ActionRule = new ActionDataRule(rule);
      frmActionRule.LangCode = langCode;

      DialogResult dlgRes = frmActionRule.ShowDialog();
      if (dlgRes == DialogResult.OK)
      {
        _actionRulesChanged = true;
        _DataChanged = true;

        rule.UpdateBy(frmActionRule.ActionRule, isMain, isMain);

        updateActionRuleInList(rule);

        GenericValueChanged(null, EventArgs.Empty);
      }
    }

    /// <summary>
    /// In single-language mode, this rewrites the rule's first row for the selected language. In
    /// multi-language mode, it updates or creates a row for each visible language and for each
    /// other language the rule has, then removes the rule's rows for languages no longer shown.
    /// </summary>
    private void updateActionRuleInList(ActionDataRule rule)
    {
      if (!_actionsShowMoreLanguages)
      {
        ListViewItem item = findFirstActionListViewItem(rule);
        if (item != null)
        {
          ActionsDataLanguageItem langItem = rule.FindLanguageItem(_actionsSelectedLanguage);
          int pathColIndex = -1;
          string[] values = getRuleVisibleTexts(rule, _actionsSelectedLanguage, langItem, out pathColIndex);
          item.Text = rule.Name;
          // Sub-item indexes 1 to 4 follow the column order from getRuleVisibleTexts: language,
          // path, action parameter, other parameters.
          item.SubItems[1].Text = values[1];
          item.SubItems[2].Text = values[2];
          item.SubItems[3].Text = values[3];
          item.SubItems[4].Text = values[4];

          item.UseItemStyleForSubItems = false;
          if (pathColIndex != -1)
          {
            if (String.IsNullOrEmpty(values[pathColIndex]))
            {
              item.SubItems[pathColIndex].Text = getText("emptyPathForLanguage");
              item.SubItems[pathColIndex].ForeColor = SystemColors.GrayText;
            }
            else
              item.SubItems[pathColIndex].ForeColor = lvActions.ForeColor;
          }

          item.Tag = new ActionRuleRowHolder(rule, _actionsSelectedLanguage, true);
        }
      }
      else
      {
        // more languages

        Dictionary<string, bool> usedLanguagesDict = new Dictionary<string, bool>();
        Dictionary<string, bool> shownLanguagesDict = new Dictionary<string, bool>();
        foreach (ActionsDataLanguageItem actionItem in rule.LanguageItems)
        {
          usedLanguagesDict.Add(actionItem.LangCode, true);
        }

        // update stavajicich
        for (int i = 0; i < _actionsVisibleLanguages.Count; i++)
        {
          BusinessLayer.Language lang = _actionsVisibleLanguages[i];
          string langCode = lang.Code;

          ActionsDataLanguageItem item = updateRuleRowForLang(rule, langCode);
          if (item != null && usedLanguagesDict.ContainsKey(langCode))
            usedLanguagesDict.Remove(langCode);
          // Every visible language is marked as shown, even one the rule has no item for, so its
          // placeholder row is kept and not removed.
          shownLanguagesDict.Add(langCode, true);
        }

        // vytvoreni dalsich
        foreach (String s in usedLanguagesDict.Keys)
        {
          string langCode = s;
          ActionsDataLanguageItem item = updateRuleRowForLang(rule, langCode);
          shownLanguagesDict.Add(langCode, true);
        }

        removeActionRowsForUnusedLanguages(rule, shownLanguagesDict);
      }
    }

    /// <summary>
    /// Updates the rule's row for one language, or creates it when missing. A new row goes right
    /// after the rule's first row and into that row's group. If the rule has no row at all, the new
    /// row is appended with no group. The returned item is null when the rule has no item for the
    /// language.
    /// </summary>
    private ActionsDataLanguageItem updateRuleRowForLang(ActionDataRule rule, string langCode)
    {
      ActionsDataLanguageItem langItem = rule.FindLanguageItem(langCode);
      int pathColIndex = -1;
      string[] values = getRuleVisibleTexts(rule, langCode, langItem, out pathColIndex);
 
      ListViewItem item = findActionListViewItem(rule, langCode);
      if (item == null)
      {
        ListViewGroup group = null;
        ListViewItem firstItem = findFirstActionListViewItem(rule); 
        int indexToInsert = -1;
        if (firstItem != null)
        {
          group = firstItem.Group;
          indexToInsert = firstItem.Index + 1;
        }
        item = new ListViewItem(values, group);
        if (indexToInsert >= 0)
          lvActions.Items.Insert(indexToInsert, item);
        else
          lvActions.Items.Add(item);
      }
     
      item.Text = rule.Name;
      item.SubItems[1].Text = values[1];
      item.SubItems[2].Text = values[2];
      item.SubItems[3].Text = values[3];
      item.SubItems[4].Text = values[4];
      // pathColIndex is always set by getRuleVisibleTexts, so it can be used here without a -1
      // check.
      if (String.IsNullOrEmpty(values[pathColIndex]))
      {
        item.UseItemStyleForSubItems = false;
        item.SubItems[pathColIndex].Text = getText("emptyPathForLanguage");
        item.SubItems[pathColIndex].ForeColor = SystemColors.GrayText;
      }
      else
        item.SubItems[pathColIndex].ForeColor = lvActions.ForeColor;

      item.Tag = new ActionRuleRowHolder(rule, langCode, true);
      return langItem;
    }

    /// <summary>
    /// Updates an existing row in place for a given language. When asMain is set, the name, action
    /// parameter and other parameters are rewritten too. The row's holder is switched to langCode,
    /// and the path cell is updated only when the rule has an item for that language.
    /// </summary>
    private void updateActionRuleInList(ActionDataRule rule, ListViewItem lvItem, string langCode, bool asMain)
    {
      if (asMain)
      {
        lvItem.Text = rule.Name;
        lvItem.SubItems[1].Text = rule.ActionParam.ParamValue;
        lvItem.SubItems[2].Text = rule.GetOthersParamsAsString();
      }

      ActionRuleRowHolder holder = lvItem.Tag as ActionRuleRowHolder;
      if (holder != null && holder.LangCode != langCode)
        holder.LangCode = langCode;

      if (lvItem.SubItems.Count < 4)
        lvItem.SubItems.Add(langCode);
      lvItem.SubItems[3].Text = langCode;

      ActionsDataLanguageItem langItem = rule.FindLanguageItem(langCode);
      if (langItem != null)
        lvItem.SubItems[4].Text = langItem.Path;
    }

    /// <summary>
    /// Goes backwards so that RemoveAt does not skip the row after each one removed. Rows of other
    /// rules are never touched.
    /// </summary>
    private void removeActionRowsForUnusedLanguages(ActionDataRule rule, Dictionary<string, bool> shownLanguages)
    {
      for (int i = lvActions.Items.Count - 1; i >= 0; i--)
      {
        ActionRuleRowHolder holder = lvActions.Items[i].Tag as ActionRuleRowHolder;
        if (holder.Rule == rule && !shownLanguages.ContainsKey(holder.LangCode))
        {
          lvActions.Items.RemoveAt(i);
        }
      }
    }

    /// <summary>
    /// True when ActionRules already holds an active rule equal to the given one.
    /// </summary>
    private bool checkActionRuleExists(ActionDataRule rule)
    {
      return ActionRules.ExistsSameActiveRule(rule);
    }
    #endregion
    /// <summary>
    /// Starts the add-rule flow from the toolbar button.
    /// </summary>
    private void toolStripButton1_Click(object sender, EventArgs e)
    {
      addNewActionRule();
    }
  }
}
