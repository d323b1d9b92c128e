/*
 * Wizard page that lets the user attach extra conditions, which grouped items must meet, to the
 * grouping rule being edited. Shown loads the rule's conditions into the checkbox and the
 * conditions editor, then marks the page initialized. From then on Validate checks that a ticked
 * checkbox comes with at least one condition and writes the editor's state back into the rule
 * through acceptData. The page always leads on to PropertyBindingsPage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Modules.Custom.AutoGrouping;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
  [Localisation (ControlName = "AGSettingsWizard.GroupingConditionsPage")]
  public partial class GroupingConditionsPage : UserControl, IWizardPage
  {
    /// <summary>
    /// Set by Shown. Until then Validate leaves the rule untouched, so validating a page that was
    /// never displayed does not replace the rule's conditions with the empty editor's.
    /// </summary>
    public bool _initialized = false;

    public GroupingConditionsPage ()
    {
      InitializeComponent ( );
      UpdateGUI ( );
    }

    private void UpdateGUI ()
    {
      if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
        InstanceInfo.Infrastructure.LanguageManager.LocalizeControl (this);
    }

    #region IWizardPage Members

    public GroupingRule Rule
    {
      get
      {
        // Read from the wizard on each access, so the page holds no reference of its own; null
        // while no Wizard is assigned.
        return _wizard != null ? (_wizard as GroupingRuleWizard).Rule : null;
      }
    }

    public static string Key
    {
      get
      {
        return "GroupingConditionsPage";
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
        return PropertyBindingsPage.Key;
      }
    }

    public string NextPageKey
    {
      get
      {
        return PropertyBindingsPage.Key;
      }
    }

    private DefaultWizard _wizard;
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
    

    public string PageCaption
    {
      get
      {
        return getText ("PageCaption");
      }
    }

    public string NavigatorCaption
    {
      get
      {
        return getText ("NavigatorCaption");
      }
    }

    public bool CanClose
    {
      get
      {
        return true;
      }
    }

    public string HelpKeyword
    {
      get
      {
        return "GroupingValue";
      }
    }

    public ValidationResult ValidAndSave ()
    {
      ValidationResult res = Validate ( );

      return res;
    }

    /// <summary>
    /// Result starts true and fails only when the checkbox is ticked and the editor holds no
    /// conditions. acceptData runs whether or not that check passes, so a failing page still writes
    /// its state into the rule.
    /// </summary>
    public ValidationResult Validate ()
    {
      ValidationResult res = new ValidationResult ( );
      res.Result = true;

      if (chkUseGroupingConditions.Checked)
      {
        res.Result = !conditionsControl1.Conditions.IsEmpty;

        if (!res.Result)
          res.ResultMsg = getText ("errNoConditions", "Nejsou zadané žádné podmínky!");
      }

      if (_initialized)
        acceptData ( );

      return res;
    }

    public void Shown ()
    {
      _initialized = true;

      GroupingConditions conditions = new GroupingConditions ( );
      
      // Ticked exactly when the rule already has a non-empty condition set. The editor gets a
      // separate GroupingConditions object, so its edits reach the rule only through acceptData.
      chkUseGroupingConditions.Checked = Rule.GroupingConditions != null && !Rule.GroupingConditions.IsEmpty; 
      Rule.GroupingConditions.CopyTo (conditions);
      conditionsControl1.Conditions = conditions;
    }

    private void acceptData ()
    {
      // Unticking clears the rule's conditions instead of keeping whatever the editor shows.
      if (chkUseGroupingConditions.Checked)
        conditionsControl1.Conditions.CopyTo (Rule.GroupingConditions);
      else
        Rule.GroupingConditions.Clear ();
    }

    public void WizardClosing (object sender, FormClosingEventArgs e)
    {
    }

    #endregion

    #region Private methods
    private string getText (string key)
    {
      return getText (key, string.Empty);
    }

    private string getText (string key, string def)
    {
      if (InstanceInfo.Infrastructure.LanguageManager != null)
      {
        // Example: key PageCaption looks up AGSettingsWizard.GroupingConditionsPage.PageCaption,
        // and a null or empty lookup falls back to def.
        string result = InstanceInfo.Infrastructure.LanguageManager.GetString (String.Concat ("AGSettingsWizard.", PageKey, ".", key));
        if (String.IsNullOrEmpty (result))
          result = def;
        return result;
      } else
        return def;
    }

    #endregion
  }
}
