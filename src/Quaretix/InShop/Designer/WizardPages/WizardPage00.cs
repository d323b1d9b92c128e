/*
 * First wizard page: the user chooses between creating a new data store and connecting to an
 * existing one. GetNextPageIndex turns that choice into the next page index and a "Connect" entry
 * in the wizard's shared InternalParameters. PageShow and GetNextPageIndex dereference the wizard
 * field, and PageShow and UpdateGUI use Infrastructure, so the host must set Wizard and
 * Infrastructure first.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.WizardPages
{
  public partial class WizardPage00 : UserControl, IWizardPage
  {
    public WizardPage00()
    {
      InitializeComponent();
    }

    #region IWizardPage Members
    private void rbServerExists_CheckedChanged(object sender, EventArgs e)
    {
    
    }

    public void PageShow(bool firstShow)
    {
      try
      {
        // The designer leaves rbAddWarehouse checked, so only the first show switches the
        // selection to a new store. Later shows keep whatever the user picked.
        if (firstShow)
          this.rbNewWarehouse.Checked = true;

        this.wizard.UpdateWizardButtons(true, false, true);
      }
      catch (Exception ex)
      {
        // Failures are logged, not rethrown, so showing the page never fails because of this
        // method.
        ProtocolSender.Instance.LogException(ex, Infrastructure);
      }
    }

    public void UpdateGUI()
    {
      try
      {
        // If any lookup throws, the labels after it keep their previous text and the exception is
        // only logged.
        this.lblTitle.Text = this.Infrastructure.LanguageManager.GetString(1662);
        this.lblWelcomeInfo.Text = this.Infrastructure.LanguageManager.GetString(1663);
        this.lblDataStoreDescription.Text = this.Infrastructure.LanguageManager.GetString(3780);
        this.rbNewWarehouse.Text = Infrastructure.LanguageManager.GetString(2274);
        this.rbAddWarehouse.Text = Infrastructure.LanguageManager.GetString(2275);
      }
      catch (Exception ex)
      {
        ProtocolSender.Instance.LogException(ex, Infrastructure);
      }
    }

    private DesignerInfrastructure infrastructure;
    private Wizard wizard;

    public DesignerInfrastructure Infrastructure
    {
      get { return this.infrastructure; }
      set { this.infrastructure = value; }
    }

    public Wizard Wizard
    {
      get { return wizard; }
      set { wizard = value; }
    }
    #endregion

    #region IWizardPage Members

    public int GetNextPageIndex(bool nextBottonPressed)
    {
      // Clearing the key first means it exists only when the existing-store option is chosen. It
      // also stops Add below from meeting an entry left over from an earlier pass through this
      // page.
      if (this.wizard.InternalParameters.ContainsKey("Connect"))
        this.wizard.InternalParameters.Remove("Connect");

      if (this.rbNewWarehouse.Checked)
      {
        return 2; //stranka 3 s parametry noveho skladu
      }
      else
      {
        this.wizard.InternalParameters.Add("Connect", true);
        return 9;
      }
    }
    #endregion
  }
}
