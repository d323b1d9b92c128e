/*
 * Contracts for objects that own personal data kept in a PersonalDataHolder, with an optional
 * second aux holder. They cover consent handling: checking for unverified or missing consents,
 * generating a request for an email and reason codes, marking requests as sent, and confirming by
 * code and IP. They also cover holder creation and anonymization.
 */
using System;


namespace Quaretix.InShop.BusinessLayer.GDPR
{
	public interface IAuxPersonalDataOwner : IPersonalDataOwner
	{
		PersonalDataHolder AuxPersonalDataHolder { get; set; }
		bool HasAuxData();
		void EnsureAuxPersonalDataHolder();
	}

	public interface IPersonalDataOwner
	{
		PersonalDataHolder PersonalDataHolder { get; set; }
		string GetEmail();
		bool HasUnverifiedConsents(string verifyEmail, bool withWaiting, bool withRevoked);
		bool HasMissingConsents();
		bool ConfirmConsentRequest(string code, string[] processingReasonCodes, string fromIP);
		void MarkAsSentConsentRequests(DateTime preparingStart);
		string GenerateNewConsentRequest(string email, string[] reasonCodes, UserConsentText userConsentText);
		string UniqueID { get; } // unikatni identifikator holdera v ramci typu holdera
		void CreateMainPersonalDataHolder();
		bool Anonymize(EnumMainAuxData eAnonymizeDataType);
		void FinishedProcessingReason(AssignedProcessingReason assignedReason);
	}
}
