using System;

namespace Quaretix.InShop.Misc.Exceptions {

    public class EAccountAlreadyExists : Exception {
        public EAccountAlreadyExists() { }
    }

    public class EAccountHasNotRight : Exception {
        public EAccountHasNotRight() { }
    }

    public class EAccountNotFound : Exception {
        public EAccountNotFound() { }
    }

    public class EActiveLanguageNotSet : Exception {
        public EActiveLanguageNotSet() { }
    }

    public class EAttributesMissing : Exception {
        public EAttributesMissing() { }

        public EAttributesMissing(string message)
            : base(message) { }

        public EAttributesMissing(string message, Exception innerException)
            : base(message, innerException) { }
    }

    public class ECollectionPropertyIsNull : Exception {
        public ECollectionPropertyIsNull(string message)
            : base(message) { }
    }

    public class EConfigMissing : Exception {
        public EConfigMissing(string message)
            : base(message) { }
    }

    public class EConsentRevokedException : Exception {
        public EConsentRevokedException() { }
    }

    public class EDataEncryptionError : Exception {
        public EDataEncryptionError(string message)
            : base(message) { }

        public EDataEncryptionError(string message, Exception innerException)
            : base(message, innerException) { }
    }

    public class EdbItmNotExists : Exception {
        public EdbItmNotExists() { }
    }

    public class EdbExists : Exception {
        public EdbExists() { }
    }

    public class EDeleteBuiltInObject : Exception {
        public EDeleteBuiltInObject() { }
    }

    public class EDisabledAccount : Exception {
        public EDisabledAccount() { }
    }

    public class EDuplicatedExternalID : Exception {
        public EDuplicatedExternalID(string message, Exception innerException)
            : base(message, innerException) { }
    }

    public class EExternalIDAlreadySet : Exception {
        public EExternalIDAlreadySet(string message)
            : base(message) { }
    }

    public class EEmptyPassword : Exception {
        public EEmptyPassword() { }
    }

    public class EExchangeItemMissing : Exception {
        public EExchangeItemMissing(string message)
            : base(message) { }
    }

    public class EFieldValueUnknown : Exception {
        public EFieldValueUnknown(string message)
            : base(message) { }
    }

    public class EGlobalSetSubSectionMissing : Exception {
        public EGlobalSetSubSectionMissing() { }
    }

    public class EIncorrectInputFormat : Exception {
        public EIncorrectInputFormat() { }
    }

    public class EInvalidCheckCode : Exception {
        public EInvalidCheckCode() { }
    }

    public class EInValidIntervalValues : Exception {
        public EInValidIntervalValues() { }
    }

    public class EInvalidItemInCollection : Exception {
        public EInvalidItemInCollection() { }

        public EInvalidItemInCollection(string message)
            : base(message) { }
    }

    public class EInvalidLevelPathIndex : Exception {
        public EInvalidLevelPathIndex(string message)
            : base(message) { }
    }

    public class EInvalidPassword : Exception {
        public EInvalidPassword(Exception innerException)
            : base(innerException != null ? innerException.Message : null, innerException) { }
    }

    public class EInvalidPropertyName : Exception {
        public EInvalidPropertyName(string message)
            : base(message) { }
    }

    public class EInvalidReferField : Exception {
        public EInvalidReferField(string message)
            : base(message) { }
    }

    public class EInvalidRole : Exception {
        public EInvalidRole(string message)
            : base(message) { }
    }

    public class ELayoutForPageIdentifierNotFound : Exception {
        public ELayoutForPageIdentifierNotFound() { }
    }

    public class ELevelHasNotCategorization : Exception {
        public ELevelHasNotCategorization() { }
    }

    public class ELevelHasNotDepartment : Exception {
        public ELevelHasNotDepartment() { }
    }

    public class EMissingEntry : Exception {
        public EMissingEntry() { }
    }

    public class ENetworkDisconnected : Exception {
        public ENetworkDisconnected() { }
    }

    public class ENoLanguageForProfile : Exception {
        public ENoLanguageForProfile() { }
    }

    public class ENotValidEntry : Exception {
        public ENotValidEntry() { }
    }

    public class ENotValidZipForCountry : Exception {
        public ENotValidZipForCountry() { }
    }

    public class ENullObject : Exception {
        public ENullObject() { }
    }

    public class EObjectAlreadyExists : Exception {
        public EObjectAlreadyExists() { }
    }

    public class EObjectIsNull : Exception {
        public EObjectIsNull(string message)
            : base(message) { }
    }

    public class EObjectNotInserted : Exception {
        public EObjectNotInserted() { }

        public EObjectNotInserted(string message)
            : base(message) { }
    }

    public class EObjectOldVersion : Exception {
        public EObjectOldVersion() { }
    }

    public class EOldDataSentToServer : Exception {
        public EOldDataSentToServer(string message)
            : base(message) { }
    }

    public class EPrimaryKeyIsNull : Exception {
        public EPrimaryKeyIsNull() { }
    }

    public class EPrimaryObjectsNotAssigned : Exception {
        public EPrimaryObjectsNotAssigned(string message)
            : base(message) { }
    }

    public class EPrimaryObjectsNotSaved : Exception {
        public EPrimaryObjectsNotSaved(string message)
            : base(message) { }
    }

    public class EProcedureMissing : Exception {
        public EProcedureMissing(string message)
            : base(message) { }
    }

    public class EProcedureNotSelected : Exception {
        public EProcedureNotSelected(string message)
            : base(message) { }
    }

    public class EPropertyMissing : Exception {
        public EPropertyMissing(string message)
            : base(message) { }
    }

    public class EPropertyNodDefined : Exception {
        public EPropertyNodDefined() { }
    }

    public class EPropertyNotFound : Exception {
        public EPropertyNotFound() { }

        public EPropertyNotFound(string message)
            : base(message) { }
    }

    public class EPropertyRefinementExists : Exception {
        public EPropertyRefinementExists() { }
    }

    public class EPropertyValueOverRange : Exception {
        public EPropertyValueOverRange(string message)
            : base(message) { }
    }

    public class ERecodSetDataMissing : Exception {
        public ERecodSetDataMissing(string message)
            : base(message) { }
    }

    public class ESelfBandedProduct : Exception {
        public ESelfBandedProduct() { }
    }

    public class ESessionAlreadyConnected : Exception {
        public ESessionAlreadyConnected() { }
    }

    public class ESessionDeactivated : Exception {
        public ESessionDeactivated() { }
    }

    public class ESQLError : Exception {
        public ESQLError(string message, Exception innerException)
            : base(message, innerException) { }
    }

    public class ESQLQueryForCollectionNotFound : Exception {
        public ESQLQueryForCollectionNotFound(string message)
            : base(message) { }
    }

    public class ESubItemTypeUnKnown : Exception {
        public ESubItemTypeUnKnown(string message, Exception innerException)
            : base(message, innerException) { }
    }

    public class ETemplateUsageTypeNotFound : Exception {
        public ETemplateUsageTypeNotFound() { }
    }

    public class EUserAlreadyLogin : Exception {
        public EUserAlreadyLogin(string message)
            : base(message) { }
    }

    public class EUserNotLogin : Exception {
        public EUserNotLogin() { }
        public EUserNotLogin(string message)
            : base(message) { }
    }

    public class EWaitingPeriodExpired : Exception {
        public EWaitingPeriodExpired() { }
    }

    public class EWebRequest : Exception {
        public EWebRequest(string message)
            : base(message) { }
    }
}

namespace Quaretix.InShop.Misc.Exceptions.Framework {

    public class EAntiForgeryTokenCheckMismatch : Exception {
        public EAntiForgeryTokenCheckMismatch() { }
    }

    public class EAntiForgeryTokenMissing : Exception {
        public EAntiForgeryTokenMissing() { }
    }

    public class ESystemCheckConfigError : Exception {
        public ESystemCheckConfigError(string message)
            : base(message) { }
    }
}
