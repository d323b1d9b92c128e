namespace Quaretix.InShop.Designer.Languages
{
  /// <summary>
  /// English texts of the "Normal" table, read by key ("[key]=text"): the Designer's main window,
  /// edit and wizard buttons, and the image selector's messages.
  /// </summary>
  public class NormalTextTable
  {
    public static readonly string[] strings = {
      "[ESRestrictionChecker.NotLicensed]=The licence does not allow the {0} connector.",
      "[MainForm.Text]=Quaretix inShop Manager",
      "[MainForm.miFile.Text]=File",
      "[MainForm.miExit.Text]=Exit",
      "[MainForm.miLanguage.Text]=Language",
      "[MainForm.NoWarehouse]=No shop is set up.",
      "[MasterEditForm.btnPrevious]=< Previous",
      "[MasterEditForm.btnNext]=Next >",
      "[MasterEditForm.btnOK]=OK",
      "[MasterEditForm.btnCancel]=Cancel",
      "[MasterEditForm.btnApply]=Apply",
      "[MasterModalDialog.btnOK]=OK",
      "[MasterModalDialog.btnCancel]=Cancel",
      "[DefaultWizard.btnBack]=< Back",
      "[DefaultWizard.btnNext]=Next >",
      "[DefaultWizard.btnCancel]=Cancel",
      "[DefaultWizard.btnFinish]=Finish",
      "[Wizard.DuplicateWareHouse.StoreName]=A shop with this name already exists.",
      "[Wizard.DuplicateWareHouse.Database]=A shop with this database already exists.",
      "[ImageSelector.WaitMessageProcessLocalImage]=Processing the image…",
      "[ImageSelector.WaitMessageLoadLocalImage]=Loading the image…",
      "[ImageSelector.WaitMessageCheckUrl]=Checking the address…",
      "[ImageSelector.WaitMessageGetRemoteImage]=Downloading the image…",
      "[ImageSelector.GenericError]=The image could not be loaded.",
      "[ImageSelector.NoErrorInfoAfterTimeout]=Timed out; no details of the error are available."
    };
  }
}
