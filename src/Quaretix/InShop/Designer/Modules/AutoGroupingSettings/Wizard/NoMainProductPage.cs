/*
 * Wizard page for rules whose grouped products are not tied to one main product, where the user
 * only picks the coupling type between group members. The constructor fills the combo box with
 * four EnumCoupledSignficance values, and the Format handler shows them under translated names.
 * Shown selects the rule's current value and marks the page initialized. After that, Validate
 * copies the selection into the rule and always reports success. The page leads on to
 * GroupingConditionsPage.
 */
using System;
using System.ComponentModel;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Modules.Custom.AutoGrouping;
using System.Windows.Forms;
using static Quaretix.InShop.BusinessLayer.CoupledProduct;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
  public partial class NoMainProductPage : UserControl, IWizardPage
  {
    public NoMainProductPage ()
    {
      InitializeComponent ( );

      fillComboSignificance ( );
    }


    #region IWizardPage Members

    #region properties

    public string PageKey
    {
      get
      {
        return "NoMainProductOptions";
      }
    }

    public string MainNextPageKey
    {
      get
      {
        return GroupingConditionsPage.Key;
      }
    }

    public string NextPageKey
    {
      get
      {
        return GroupingConditionsPage.Key;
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

    public bool EmptyPage
    {
      get
      {
        return false;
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

    #endregion

    #region methods

    public ValidationResult ValidAndSave ()
    {
      return Validate ( );
    }

    public ValidationResult Validate ()
    {
      ValidationResult res = new ValidationResult ( );
      res.Result = true;

      // Before Shown has run, the rule is left as it is. Once the page is initialized, an empty
      // selection stores UpAndDown instead of leaving the rule's previous value.
      if (_initialized)
      {
        if (cbSignificance.SelectedItem != null && cbSignificance.SelectedItem is EnumCoupledSignficance)
          Rule.CoupledSignificance = (EnumCoupledSignficance)cbSignificance.SelectedItem;
        else
          Rule.CoupledSignificance = EnumCoupledSignficance.UpAndDown;
      }

      return res;
    }

    public void Shown ()
    {
      // The rule's stored value is selected first. Only then does the flag let Validate write the
      // selection back into the rule.
      cbSignificance.SelectedItem = Rule.CoupledSignificance;
      _initialized = true;
    }

    public void WizardClosing (object sender, FormClosingEventArgs e)
    {
    }

    #endregion

    #endregion

    #region Private

    public GroupingRule Rule
    {
      get
      {
        return _wizard != null ? (_wizard as GroupingRuleWizard).Rule : null;
      }
    }

    private bool _initialized = false;

    private string getText (string key)
    {
      return getText (key, string.Empty);
    }

    private string getText (string key, string def)
    {
      if (InstanceInfo.Infrastructure.LanguageManager != null)
      {
        // Keys are built under AGSettingsWizard.NoMainProduct, not under PageKey. For example,
        // PageCaption looks up AGSettingsWizard.NoMainProduct.PageCaption, and def is returned for
        // a null or empty result.
        string result = InstanceInfo.Infrastructure.LanguageManager.GetString ("AGSettingsWizard.NoMainProduct." + key);
        if (String.IsNullOrEmpty (result))
          result = def;
        return result;
      } else
        return def;
    }

    private void fillComboSignificance ()
    {
      // The items appear to the user in this order. Clear keeps a repeated call from adding
      // duplicates.
      cbSignificance.Items.Clear ( );
      cbSignificance.Items.Add (EnumCoupledSignficance.UpAndDown);
      cbSignificance.Items.Add (EnumCoupledSignficance.MainUpOnly);
      cbSignificance.Items.Add (EnumCoupledSignficance.MainDownOnly);
      cbSignificance.Items.Add (EnumCoupledSignficance.Uncoupled);
    }

    private void cbSignificance_Format (object sender, ListControlConvertEventArgs e)
    {
      // Only the displayed text changes; the item stays the enum value that Validate reads. For
      // example, MainUpOnly is shown as the translation of Significance.MainUpOnly, or as the
      // plain text MainUpOnly when no translation exists.
      if (e.Value is EnumCoupledSignficance)
      {
        EnumCoupledSignficance val = (EnumCoupledSignficance)e.Value;
        string text = val.ToString ( );
        string translation = getText ("Significance." + text, text);
        e.Value = translation;
      }
    }

    #endregion
  }
}
