namespace Quaretix.InShop.Designer.Modules.WizardModule.DataProtection
{
	/// <summary>
	/// Wizard page that assigns the initial legacy processing reason to existing accounts and orders;
	/// the password hashing page leads to it.
	/// </summary>
	public class InitLegacyReasonAssignmentPage
	{
		public static string Key
		{
			get { return "InitLegacyReasonAssignmentPage"; }
		}
	}
}
