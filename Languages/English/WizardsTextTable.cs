/*
 * Keeps the English texts of two wizards in one static string array of bracketed keys with '=' and
 * the text. The first-run wizard sets the basic shop, language, currency and communication
 * settings. The data protection wizard walks through a backup, encryption of personal data,
 * assignment of temporary processing reasons and re-stamping of customer password hashes. The
 * class holds only this data.
 */
namespace Quaretix.InShop.Designer.Languages
{
  /// <summary>
  /// English texts of the "Wizards" table ("[key]=text"): the first-run wizard and the personal data
  /// protection wizard, with the keys of the Czech pack's table.
  /// </summary>
  public class WizardsTextTable
  {
    /// <summary>
    /// Keys follow Wizard.Page.Control paths, with the page name between the wizard name and the
    /// control name. Multi-line texts use \n escapes, with double \n for paragraph breaks, and the
    /// first-run start page description carries two trailing breaks. The two wizards spell their
    /// start page differently, WizardPageStart and WizardpageStart, and each entry keeps its own
    /// spelling as written. Texts such as Stop, Start... and the tens-of-minutes notice recur under
    /// separate page keys, so each page can be retranslated on its own.
    /// </summary>
    public static readonly string[] strings = {
      "[FirstRunWizard.BasicInformation.btnCreateNewInShop]=Create a new shop",
      "[FirstRunWizard.BasicInformation.lblTitle]=Creating a new Quaretix InShop shop:",
      "[FirstRunWizard.WizardPageStart.lblTitle]=Welcome to the InShop Manager basic settings wizard",
      "[FirstRunWizard.WizardPageStart.lblDescription]=This wizard sets all the important parameters of the shop needed for the first start.\nIf you do not want to fill in the wizard now, you can come back to it at any time later.\n\n",
      "[FirstRunWizard.WizardPageStart.cbDontShowAgain]=Do not show next time",
      "[FirstRunWizard.DemoDataPage.lblTitle]=Sample data:",
      "[FirstRunWizard.BasicSettings.leDefaultLanguage]=Main language",
      "[FirstRunWizard.BasicSettings.leDefaultCurrency]=Main currency",
      "[FirstRunWizard.BasicSettings.lblDisplayName]=Display name:",
      "[FirstRunWizard.BasicSettings.lblOptional]=(optional)",
      "[FirstRunWizard.BasicSettings.lblEmail]=E-mail address:",
      "[FirstRunWizard.BasicSettings.lblTitleShop]=Shop",
      "[FirstRunWizard.BasicSettings.lblTitleDefaults]=Languages and currencies",
      "[FirstRunWizard.BasicSettings.lblTitleCommunication]=Communication settings",
      "[FirstRunWizard.BasicSettings.txMerchantReceiver]=Recipient address",
      "[FirstRunWizard.BasicSettings.txMerchantSender]=Sender address",
      "[FirstRunWizard.ServerCommunicationSettings.btnInsertReport]=Insert the final report",
      "[FirstRunWizard.ServerCommunicationSettings.hlpInsertReport]=",
      "[FirstRunWizard.ServerCommunicationSettings.btnTestConnection]=Test the connection to the server",
      "[DataProtectionWizard.WizardpageStart.lblTitle]=Personal data protection  –  GDPR",
      "[DataProtectionWizard.WizardpageStart.lblMainDescription]=Under the General Data Protection Regulation (GDPR) the personal data must be secured first.\n\nThis includes: \n\n - Encrypting the personal data in customer accounts and orders\n - Raising the protection level of customers' passwords",
      "[DataProtectionWizard.WizardpageStart.lblDescription2]=You can close the wizard before it is finished; it then starts again the next time Quaretix Inshop Manager starts.",
      "[DataProtectionWizard.BackupPage.lblTitle]=Data backup",
      "[DataProtectionWizard.BackupPage.lblMainDescription]=The data must be backed up before they are encrypted. The password for access to the personal data must also be written down and kept safe.",
      "[DataProtectionWizard.BackupPage.lblDoBackupTitle]=1. Back up the data warehouse",
      "[DataProtectionWizard.BackupPage.lblDoBackupDescription]=We recommend backing up the data warehouse before the encryption starts.",
      "[DataProtectionWizard.BackupPage.btnCreateBackup]=Back up...",
      "[DataProtectionWizard.BackupPage.lblSavePasswordTitle]=2. Write down the password",
      "[DataProtectionWizard.BackupPage.btnSavePassword]=Save...",
      "[DataProtectionWizard.BackupPage.lblSavePasswordDescription]=that protects the encryption key. You may need it when restoring from the backup.",
      "[DataProtectionWizard.EncryptionPage.lblTitle]=Encrypting personal data",
      "[DataProtectionWizard.EncryptionPage.lblDescription]=The personal data in addresses and customer accounts will be encrypted.",
      "[DataProtectionWizard.EncryptionPage.lblStartEncryptionTitle]=Start the encryption",
      "[DataProtectionWizard.EncryptionPage.lblStartEncryptionDescription]=The encryption may take several minutes.",
      "[DataProtectionWizard.EncryptionPage.btnRunEncryption]=Start the encryption",
      "[DataProtectionWizard.EncryptionPage.lblEncryptionStatus]=Left to encrypt",
      "[DataProtectionWizard.EncryptionPage.btnCancelEncryption]=Stop",
      "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblTitle]=Initial assignment of processing reasons to customer accounts and orders",
      "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblMainDescription]=The General Data Protection Regulation requires keeping track of the reasons for processing personal data. Data with no valid reason for processing will be removed. \n\nAll existing customer accounts and orders must therefore now get a temporary processing reason.\nOnce you have made the settings in the GDPR module, this temporary reason will be replaced by processing in line with the GDPR settings for earlier orders and customers.",
      "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblRunAssignmentTitle]=Start the automatic assignment of the temporary processing reason",
      "[DataProtectionWizard.InitLegacyReasonAssignmentPage.btnRunAssignment]=Start...",
      "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblRunAssignmentDescription]=This may take tens of minutes.",
      "[DataProtectionWizard.InitLegacyReasonAssignmentPage.btnCancel]=Stop",
      "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblCompleted]=The temporary processing reasons have been assigned.",
      "[DataProtectionWizard.InitLegacyReasonAssignmentPage.btnErrorDetail]=More...",
      "[DataProtectionWizard.PasswordHashingPage.lblTitle]=Raising the security level of customers' passwords",
      "[DataProtectionWizard.PasswordHashingPage.lblMainDescription]=Quaretix Inshop does not keep the customers' passwords themselves, only their hashes. The way hashes were made before is no longer secure enough; we have replaced it with a newer and safer one.\n\nThe existing older hashes must be \"re-stamped\" with a new hash. Higher security means longer hashing, so re-stamping all hashes may take a long time.\n\nThe new hashes have already been made on the server; they only need to be downloaded to the Manager.",
      "[DataProtectionWizard.PasswordHashingPage.lblDownloadHashesTitle]=Download the password hashes from the server",
      "[DataProtectionWizard.PasswordHashingPage.btnDownloadHashes]=Start the data exchange...",
      "[DataProtectionWizard.PasswordHashingPage.lblCompleted]=The password hashes have been downloaded.",
      "[DataProtectionWizard.PasswordHashingPage.lblStatus]=Please wait until the data exchange is finished...",
      "[DataProtectionWizard.PasswordHashingPage.lblRunRehash]=Re-stamp the remaining hashes:",
      "[DataProtectionWizard.PasswordHashingPage.btnRunRehash]=Start...",
      "[DataProtectionWizard.PasswordHashingPage.lblRunRehashDescription]=This may take tens of minutes.",
      "[DataProtectionWizard.PasswordHashingPage.btnCancel]=Stop",
      "[DataProtectionWizard.PasswordHashingPage.lblMassStatus]=Re-stamping finished.",
      "[DataProtectionWizard..]="
    };
  }
}
