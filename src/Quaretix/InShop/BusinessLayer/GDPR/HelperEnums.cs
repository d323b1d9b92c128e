namespace Quaretix.InShop.BusinessLayer.GDPR
{
	/// <summary>
	/// Values are explicit because events are stored or passed on as numbers.
	/// </summary>
	public enum DataInputEventEnum
	{
		UNKNOWN = 0,
		REGISTRATION_ENDCUSTOMER = 1,
		REGISTRATION_FIRM = 2,
		ORDER_UNREGISTERED = 3,
		ORDER_REGISTERED = 4,
		AUTOREGISTRATION_ENDCUSTOMER = 5,
		AUTOREGISTRATION_FIRM = 6,
		EDIT_ENDCUSTOMER = 7,
		EDIT_FIRM = 8,
		NEWSTAKING_REGISTRATION = 9,
		NEWSTAKING_UNREGISTRATION = 10,
		/// <summary>Changed by hand in the Designer.</summary>
		UserInterface = 11
	}

	public enum EnumAccountUsageSelection
	{
		UNKNOWN = 0,
		ALL,
		USED_ONLY,
		UNUSED_ONLY
	}

	public enum EnumPersonalDataTargetType
	{
		UNKNOWN = 0,
		ORDER,
		ORDER_AUX,
		ACCOUNT,
		ACCOUNT_AUX,
		/// <summary>
		/// OTHER is 100, which leaves the gap after ACCOUNT_AUX for more typed targets.
		/// </summary>
		OTHER = 100
	}

	public enum EnumCheckSelection
	{
		UNKNOWN = 0,
		ALL,
		UNCHECKED,
		CHECKED
	}

	public enum EnumRegisteredSelection
	{
		UNKNOWN = 0,
		ALL,
		UNREGISTERED_ONLY,
		REGISTERED_ONLY
	}

	public enum EnumCustomerTypeSelection
	{
		UNKNOWN = 0,
		ALL,
		ENDCUSTOMER_ONLY,
		FIRM_ONLY,
		DEALER_ONLY
	}
	public enum EnumConsentType
	{
		UNKNOWN = 0,
		EXPLICIT = 1,
		/// <summary>
		/// IMPLICIT records a change of situation without rewriting links to earlier validity.
		/// </summary>
		IMPLICIT = 2 // s pravdepodobnou budoucnosti, takze se bude tvorit zaznam popisujici zmenu situace bez manipulace s odkazy predchozi platnosti
	}

	/// <summary>
	/// Negative values mark ended consents and ACQUIRED is 100, so phase order is not numeric
	/// order; waiting phases 3 to 5 have the holder flag GDPR_HAS_UNVERIFIED_CONSENTS set.
	/// </summary>
	public enum EnumConsentAcquirePhase
	{
		UNKNOWN = 0,
		NOT_INSERTED = 1, // Informovany souhlas je popisovan jako objekt v pameti, neni evidovan v databazi

		INSERTED_UNVERIFIED = 2,

		PREPARED_FOR_SEND_VERIFICATION = 3, // Zaevidovany neoverovany zaznam informovaneho souhlasu (v dbUsrClientData je v PersonalDataHolder-u priznak: GDPR_HAS_UNVERIFIED_CONSENTS)

		WAITING_FOR_VERIFICATION = 4, // Na overeni informovaneho souhlasu se caka (v dbUsrClientData je v PersonalDataHolder-u priznak: GDPR_HAS_UNVERIFIED_CONSENTS)
		WAITING_EXPIRED = 5, // Cekani na informovany souhlas zkonceno z duvodu platnosti verifiction kodu (v dbUsrClientData je v PersonalDataHolder-u priznak: GDPR_HAS_UNVERIFIED_CONSENTS)


		REVOKED = -1,
		CANCELLED = -2,
		ACQUIRED = 100 //  Udelen-z, je verifikovany a je zaznamenany v dbUsrClientData v PersonalDataHolder-u GDPR_HAS_UNVERIFIED_CONSENTS = false
		
	}

	public enum EnumPersonalDataHolderType
	{
		UNKNOWN = 0,
		ORDER = 1,
		ACCOUNT = 2,
		NEWSLETTERREGISTRATION = 3,
		DISCUSSIONMEMBER = 4
	}

	/// <summary>
	/// BOTH is 0, so an unset value covers main and aux data together.
	/// </summary>
	public enum EnumMainAuxData
	{
		BOTH = 0,
		MAIN = 1,
		AUX = 2
	}
}
