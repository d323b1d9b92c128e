using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules.Settings.SettingsControls;

namespace Quaretix.InShop.Designer.Modules.WizardModule.DataProtection
{
	/// <summary>
	/// Wizard page that assigns the initial legacy processing reason to existing accounts and orders;
	/// the password hashing page leads to it. The assignment is the settings module's, run first
	/// for the accounts, then for the orders; the page is done when both complete.
	/// </summary>
	[Localisation(ControlName = "DataProtectionWizard.InitLegacyReasonAssignmentPage", TableName = "Wizards")]
	public class InitLegacyReasonAssignmentPage : UserControl, IWizardPage
	{
		private DefaultWizard _wizard;
		private bool _completed;
		private Label lblTitle;
		private Label lblMainDescription;
		private Label lblRunAssignmentTitle;
		private Label lblRunAssignmentDescription;
		private Button btnRunAssignment;
		private Label lblCompleted;

		public InitLegacyReasonAssignmentPage()
		{
			lblTitle = new Label();
			lblMainDescription = new Label();
			lblRunAssignmentTitle = new Label();
			lblRunAssignmentDescription = new Label();
			btnRunAssignment = new Button();
			lblCompleted = new Label();
			lblTitle.Name = "lblTitle";
			lblTitle.SetBounds(14, 14, 553, 16);
			lblTitle.Font = new Font(Font, FontStyle.Bold);
			lblMainDescription.Name = "lblMainDescription";
			lblMainDescription.SetBounds(33, 40, 534, 110);
			lblRunAssignmentTitle.Name = "lblRunAssignmentTitle";
			lblRunAssignmentTitle.SetBounds(33, 160, 414, 16);
			lblRunAssignmentTitle.Font = lblTitle.Font;
			lblRunAssignmentDescription.Name = "lblRunAssignmentDescription";
			lblRunAssignmentDescription.SetBounds(33, 178, 414, 30);
			btnRunAssignment.Name = "btnRunAssignment";
			btnRunAssignment.SetBounds(453, 160, 114, 29);
			btnRunAssignment.Click += new EventHandler(btnRunAssignment_Click);
			lblCompleted.Name = "lblCompleted";
			lblCompleted.SetBounds(33, 215, 534, 16);
			lblCompleted.Visible = false;
			Controls.AddRange(new Control[] { lblTitle, lblMainDescription, lblRunAssignmentTitle, lblRunAssignmentDescription, btnRunAssignment, lblCompleted });
			Size = new Size(592, 320);
			InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
		}

		public static string Key
		{
			get { return "InitLegacyReasonAssignmentPage"; }
		}

		public string PageKey { get { return Key; } }
		public string PageCaption { get { return getText("PageCaption"); } }
		public string NavigatorCaption { get { return getText("NavigatorCaption"); } }
		public string MainNextPageKey { get { return Key; } }
		public string NextPageKey { get { return MainNextPageKey; } }
		public string HelpKeyword { get { return string.Empty; } }
		public DefaultWizard Wizard { get { return _wizard; } set { _wizard = value; } }

		public ValidationResult Validate()
		{
			ValidationResult result = new ValidationResult();
			// Validate passes only after a run in which both dialogs returned OK. Before the first
			// click it fails.
			result.Result = _completed;
			return result;
		}

		private string getText(string key)
		{
			// The key becomes, for example,
			// "DataProtectionWizard.InitLegacyReasonAssignmentPage.PageCaption".
			return InstanceInfo.Infrastructure.LanguageManager.GetString("DataProtectionWizard." + PageKey + "." + key);
		}

		private void btnRunAssignment_Click(object sender, EventArgs e)
		{
			// A rerun starts again from accounts. A Cancel on either dialog turns this back to
			// false.
			_completed = true;
			// Accounts come before orders. A cancelled accounts dialog breaks out, so the orders
			// dialog is not shown in that run.
			foreach (EnumPersonalDataHolderType holderType in new EnumPersonalDataHolderType[] { EnumPersonalDataHolderType.ACCOUNT, EnumPersonalDataHolderType.ORDER })
			{
				using (FormLegacyAssignReasons form = new FormLegacyAssignReasons())
				{
					form.HolderType = holderType;
					form.IsFirstRun = true;
					if (form.ShowDialog(this) != DialogResult.OK)
					{
						_completed = false;
						break;
					}
				}
			}
			// The label follows the latest run, so a cancelled rerun hides it again.
			lblCompleted.Visible = _completed;
		}
	}
}
