namespace Quaretix.InShop.BusinessLayer.GDPR
{
	/// <summary>
	/// Values after ASSIGNED are implicit; FINISHING2_BY_RULE is the second pass needed for the
	/// tail of a parent-child chain.
	/// </summary>
	public enum EnumProcessingPhase
	{
		ASSIGNED = 0, // prirazen
		FINISHING_BY_RULE, // uceline se ukoncuje
		FINISHING2_BY_RULE, // uceline se ukoncuje v druhem pruchodu (kvuli ocasu retezu z duvodu PARENT-CHILD vztahu duvodu)
		EXPIRED, // zneplatnen (uzavren) platnosti (az k odpovidajicimu PersonalDataHolder-u daneho PersonalDataOwner-a)
		/// <summary>
		/// A consent waiting record has IDProcessingAssignedNextVersion set to 0.
		/// </summary>
		WAITING_FOR_CONSENT, // ceka na informovany souhlas (with IDProcessingAssignedNextVersion = 0)
		EXPIRED_WAITING_FOR_CONSENT, // odcekano (kvuli retezu PARENT-CHILD vztahu duvodu)
		/// <summary>
		/// Revocation can lead to anonymised data but not to archiving.
		/// </summary>
		FINISHED_BY_CONSENT_REVOCATION, // ukonceno je z duvodu odvolani informovaneho souhlasu (mohlo by delat statusy DATA_ANONYMIZED, ale nikoliv ARCHIVED)
		FINISHED_BY_PARENT_REASON_END // automaticky ukoncen kvuli ukonceni PARENT duvodu
	}

}
