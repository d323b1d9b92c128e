/*
 * Second step of a data export wizard: a UserExport1 control fills the form, receives the wizard's
 * shared ExportData when the form is shown, and writes the user's choices back into that data's
 * XML schema on any close other than Cancel.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
  public partial class ExportForm1 : WizardForm
  {
    private UserExport1 clientControl = new UserExport1();

    public ExportForm1()
    {
      InitializeComponent();
      this.UserControl = clientControl;
      this.UserControl.Dock = DockStyle.Fill;
    }

    private void ExportForm1_Shown(object sender, EventArgs e)
    {
      ExportData exportData = base.WizzardData as ExportData;
      clientControl.ExportData = exportData;
      clientControl.LoadConfig(exportData.ExportName, exportData.ExportFile, exportData.SelectedLang);
      clientControl.RefreshXmlConfig(exportData.SelectedLang);
    }

    private void ExportForm1_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Cancel skips the write, so the schema keeps what it held before this step.
      if (this.DialogResult != DialogResult.Cancel)
      {
        clientControl.FillXmlSchema((base.WizzardData as ExportData).ExportXmlSchema);
      }
    }

    private void ExportForm1_Activated(object sender, EventArgs e)
    {
    }
  }
}
