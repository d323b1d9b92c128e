using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.WizardModule.DataProtection
{
	/// <summary>
	/// First page of the data protection wizard: what the wizard does; it leads to the backup page.
	/// </summary>
	[Localisation(ControlName = "DataProtectionWizard.WizardpageStart", TableName = "Wizards")]
	public class WizardPageStart : UserControl, IWizardPage
	{
		private DefaultWizard _wizard;
		private Label lblTitle;
		private Label lblMainDescription;
		private Label lblDescription2;

		public WizardPageStart()
		{
			lblTitle = new Label();
			lblMainDescription = new Label();
			lblDescription2 = new Label();
			lblTitle.Name = "lblTitle";
			lblTitle.SetBounds(14, 14, 553, 16);
			lblTitle.Font = new Font(Font, FontStyle.Bold);
			lblMainDescription.Name = "lblMainDescription";
			lblMainDescription.SetBounds(33, 40, 534, 150);
			lblDescription2.Name = "lblDescription2";
			lblDescription2.SetBounds(33, 200, 534, 40);
			Controls.AddRange(new Control[] { lblTitle, lblMainDescription, lblDescription2 });
			Size = new Size(592, 320);
			InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
		}

		public static string Key
		{
			// Keep the lower-case p, "WizardpageStart". It matches the Localisation ControlName
			// and forms the text keys.
			get { return "WizardpageStart"; }
		}

		public string PageKey { get { return Key; } }
		public string PageCaption { get { return getText("PageCaption"); } }
		public string NavigatorCaption { get { return getText("NavigatorCaption"); } }
		public string MainNextPageKey { get { return BackupPage.Key; } }
		public string NextPageKey { get { return MainNextPageKey; } }
		public string HelpKeyword { get { return string.Empty; } }
		public DefaultWizard Wizard { get { return _wizard; } set { _wizard = value; } }

		public ValidationResult Validate()
		{
			// This page has nothing of its own to check, so the result is returned just as
			// constructed.
			return new ValidationResult();
		}

		private string getText(string key)
		{
			// For example "DataProtectionWizard.WizardpageStart.NavigatorCaption".
			return InstanceInfo.Infrastructure.LanguageManager.GetString("DataProtectionWizard." + PageKey + "." + key);
		}
	}
}
