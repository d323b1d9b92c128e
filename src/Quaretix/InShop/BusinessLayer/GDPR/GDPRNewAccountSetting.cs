/*
 * Keeps the consent settings for new and imported accounts, including two Expiration values for
 * the default expiration and the temporary manual expiration. Reset fills the defaults. Load calls
 * Reset and reads each value from the GDPR/NEWACCOUNTS subsection, with the default as fallback.
 * Save writes the values back through the subsection helper of GDPRLegacyAccountSetting, and
 * IsEqual compares two instances. Unlike the legacy and order settings, it keeps no change date.
 */
using System;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// nastavení souhlasů nových a importovaných účtů, uložené v podsekci GDPR/NEWACCOUNTS
    /// </summary>
    public class GDPRNewAccountSetting
    {
        public bool ConsentIsExplicit;
        public bool EmailVerificationRequired;
        public bool SetDefaultExpiration;
        /// <summary>
        /// Created once with the object; Reset and Load change the Periods and Unit of this and of
        /// TempManualExpiration in place rather than replacing them, so a held reference stays
        /// current.
        /// </summary>
        public Expiration DefaultExpiration = new Expiration();
        public bool AssignHistoryReason;
        public bool HistoryReasonExplicitConsent;
        public EnumImportedAccountMode ImportedAccountMode;
        public Expiration TempManualExpiration = new Expiration();
        public bool ContractForDealers;
        public bool FirmIsConsentImplicit;
        public EnumLegacyConsentAccountsMode ForSendNewsMode;
        public EnumLegacyConsentAccountsMode ForPublicMode;
        /// <summary>nastavení je shodné s výchozím</summary>
        public bool IsDefault;

        /// <summary>
        /// Fills the default values; nothing is stored.
        /// </summary>
        public void Reset(BusinessCore core, ProcessingReasonKindCollection reasonKinds)
        {
            ConsentIsExplicit = false;
            EmailVerificationRequired = false;
            SetDefaultExpiration = false;
            // The default expiration is 3 years, which Load uses as the fallback for
            // DefaultExpirationPeriods and DefaultExpirationUnit.
            DefaultExpiration.Periods = 3;
            DefaultExpiration.Unit = EnumExpirationUnit.YEAR;
            AssignHistoryReason = false;
            HistoryReasonExplicitConsent = false;
            // Imported accounts default to requesting consent, and both consent modes default to
            // ALL_NEWCONSET_REQUIRED.
            ImportedAccountMode = EnumImportedAccountMode.CONSENT_REQUIRED;
            // The temporary manual expiration defaults to 30 days.
            TempManualExpiration.Periods = 30;
            TempManualExpiration.Unit = EnumExpirationUnit.DAY;
            ContractForDealers = false;
            FirmIsConsentImplicit = false;
            ForSendNewsMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            ForPublicMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
        }

        /// <summary>
        /// Reads the values from the GDPR/NEWACCOUNTS subsection; a value not stored keeps its default.
        /// Modes are stored as their numbers.
        /// </summary>
        public void Load(BusinessCore core, ProcessingReasonKindCollection reasonKinds)
        {
            // Reset runs first because every read below passes the current field value as the
            // fallback for a missing key.
            Reset(core, reasonKinds);
            GlobalSettSubSection sSub = core.GetGlobalSettSubSection("GDPR", "NEWACCOUNTS");
            ConsentIsExplicit = (bool)sSub.GetSettValue("ConsentIsExplicit", ConsentIsExplicit);
            EmailVerificationRequired = (bool)sSub.GetSettValue("EmailVerificationRequired", EmailVerificationRequired);
            SetDefaultExpiration = (bool)sSub.GetSettValue("SetDefaultExpiration", SetDefaultExpiration);
            // Passes the 3-year defaults set by Reset, so with no stored keys the value stays 3
            // YEAR; a stored period of 2 with an unknown unit name gives 2 YEAR.
            DefaultExpiration.Load(sSub, "DefaultExpiration", DefaultExpiration.Periods, DefaultExpiration.Unit);
            AssignHistoryReason = (bool)sSub.GetSettValue("AssignHistoryReason", AssignHistoryReason);
            HistoryReasonExplicitConsent = (bool)sSub.GetSettValue("HistoryReasonExplicitConsent", HistoryReasonExplicitConsent);
            // ImportedAccountMode and the two consent modes are stored as integers and cast back
            // without a range check.
            ImportedAccountMode = (EnumImportedAccountMode)(int)sSub.GetSettValue("ImportedAccountMode", (int)ImportedAccountMode);
            TempManualExpiration.Load(sSub, "TempManualExpiration", TempManualExpiration.Periods, TempManualExpiration.Unit);
            ContractForDealers = (bool)sSub.GetSettValue("ContractForDealers", ContractForDealers);
            FirmIsConsentImplicit = (bool)sSub.GetSettValue("FirmIsConsentImplicit", FirmIsConsentImplicit);
            ForSendNewsMode = (EnumLegacyConsentAccountsMode)(int)sSub.GetSettValue("ForSendNewsMode", (int)ForSendNewsMode);
            ForPublicMode = (EnumLegacyConsentAccountsMode)(int)sSub.GetSettValue("ForPublicMode", (int)ForPublicMode);
        }

        public void Save(BusinessCore core)
        {
            GlobalSettSection sSubGdpr = core.GetGlobalSettSection("GDPR");
            // A missing GDPR section throws before anything is changed.
            if (sSubGdpr == null)
                throw new ArgumentNullException("Chybí objekt GlobalSettSection pro nastavení GDPR");
            // The section is prepared before the values are set and is saved once after the last
            // of them.
            sSubGdpr.PrepareForUpdate();
            // Uses the shared find-or-add helper, so the first save creates the NEWACCOUNTS
            // subsection.
            GlobalSettSubSection sSub = GDPRLegacyAccountSetting.FindOrAddSubSection(sSubGdpr, "NEWACCOUNTS");
            sSub.SettGlobalValue("ConsentIsExplicit", ConsentIsExplicit, true);
            sSub.SettGlobalValue("EmailVerificationRequired", EmailVerificationRequired, true);
            sSub.SettGlobalValue("SetDefaultExpiration", SetDefaultExpiration, true);
            // Writes DefaultExpirationPeriods and DefaultExpirationUnit, with the unit stored by
            // its enum name.
            DefaultExpiration.Save(sSub, "DefaultExpiration");
            sSub.SettGlobalValue("AssignHistoryReason", AssignHistoryReason, true);
            sSub.SettGlobalValue("HistoryReasonExplicitConsent", HistoryReasonExplicitConsent, true);
            sSub.SettGlobalValue("ImportedAccountMode", (int)ImportedAccountMode, true);
            TempManualExpiration.Save(sSub, "TempManualExpiration");
            sSub.SettGlobalValue("ContractForDealers", ContractForDealers, true);
            sSub.SettGlobalValue("FirmIsConsentImplicit", FirmIsConsentImplicit, true);
            sSub.SettGlobalValue("ForSendNewsMode", (int)ForSendNewsMode, true);
            sSub.SettGlobalValue("ForPublicMode", (int)ForPublicMode, true);
            sSubGdpr.Save();
        }

        public bool IsEqual(GDPRNewAccountSetting source)
        {
            // Compares all twelve stored values, the two expirations by period and unit; IsDefault
            // is not compared.
            return ConsentIsExplicit == source.ConsentIsExplicit
                && EmailVerificationRequired == source.EmailVerificationRequired
                && SetDefaultExpiration == source.SetDefaultExpiration
                && DefaultExpiration.IsEqual(source.DefaultExpiration)
                && AssignHistoryReason == source.AssignHistoryReason
                && HistoryReasonExplicitConsent == source.HistoryReasonExplicitConsent
                && ImportedAccountMode == source.ImportedAccountMode
                && TempManualExpiration.IsEqual(source.TempManualExpiration)
                && ContractForDealers == source.ContractForDealers
                && FirmIsConsentImplicit == source.FirmIsConsentImplicit
                && ForSendNewsMode == source.ForSendNewsMode
                && ForPublicMode == source.ForPublicMode;
        }
    }
}
