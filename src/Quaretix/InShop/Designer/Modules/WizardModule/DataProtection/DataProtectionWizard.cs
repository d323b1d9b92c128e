using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.WizardModule.DataProtection
{
	/// <summary>
	/// The personal data protection wizard: start, backup, encryption, password hashing and the
	/// initial legacy reason assignment, each page naming the next. It opens when the Designer has
	/// shown its start agenda, until the encryption and the password hashes are finished.
	/// </summary>
	public class DataProtectionWizard : DefaultWizard
	{
		public DataProtectionWizard()
		{
			Text = InstanceInfo.Infrastructure.LanguageManager.GetString("Wizards", "DataProtectionWizard.WizardpageStart.lblTitle");
			// The pages are 592 x 320, beside the navigator and between the head and the buttons.
			ClientSize = new System.Drawing.Size(792, 445);
			AddWizardPage(new WizardPageStart());
			AddWizardPage(new BackupPage());
			AddWizardPage(new EncryptionPage());
			AddWizardPage(new PasswordHashingPage());
			AddWizardPage(new InitLegacyReasonAssignmentPage());
			Load += new EventHandler(DataProtectionWizard_Load);
		}

		private void DataProtectionWizard_Load(object sender, EventArgs e)
		{
			StartWizard();
		}

		/// <summary>
		/// Shows the wizard unless there is no warehouse or its data protection is finished; a state
		/// that cannot be read counts as not finished, the wizard's pages show it.
		/// </summary>
		public static void ShowWhenNotFinished()
		{
			BusinessCore core = InstanceInfo.Infrastructure.BusinessCore;
			if (core == null)
				return;
			try
			{
				if (core.GetIsDataEncryptionFinished() && core.GetPasswordHashesDownloaded())
					return;
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
			using (DataProtectionWizard wizard = new DataProtectionWizard())
				wizard.ShowDialog();
		}
	}
}
