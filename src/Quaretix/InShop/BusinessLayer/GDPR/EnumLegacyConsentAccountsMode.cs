namespace Quaretix.InShop.BusinessLayer.GDPR
{
	/// <summary>
	/// Whether legacy accounts (and the rule groups of GDPRLegacyAccountsRules) need a new consent:
	/// all of them, none of them, or only those the rules specify.
	/// </summary>
	public enum EnumLegacyConsentAccountsMode
	{
		ALL_NEWCONSET_REQUIRED,
		NONE_NEWCONSENT_NOTREQUIRED,
		NEWCONSENT_FORSPECIFIED
	}

	/// <summary>
	/// How an account created by import gets its consent: assigned manually, implicit, or requested.
	/// </summary>
	public enum EnumImportedAccountMode
	{
		MANUAL,
		CONSENT_ISIMPLICIT,
		CONSENT_REQUIRED
	}
}
