/*
 * Keeps the consent rules for legacy accounts: a global mode plus a GDPRLegacyAccountsRules object
 * of flags and per-group modes. Reset fills the defaults. Load calls Reset and then overwrites
 * each value found in the GDPR/LEGACYACCOUNTS subsection. Save writes every value back into that
 * subsection and saves the GDPR section, and IsEqual compares two instances. FindOrAddSubSection
 * is shared with the new-account and order settings, which store their own subsections the same
 * way.
 */
using System;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// pravidla pro souhlasy předešlých (legacy) účtů
    /// </summary>
    public class GDPRLegacyAccountsRules
    {
        public bool ContractForDealers;
        public bool ImplicitConsentForFirm;
        public bool ImplicitConsentForActiveAccounts;
        public EnumLegacyConsentAccountsMode AutoregisteredMode;
        public EnumLegacyConsentAccountsMode ForSendNewsMode;
        public bool ForSendNewsConsentOnlyInactive;
        public EnumLegacyConsentAccountsMode ForPublicMode;
    }

    /// <summary>
    /// nastavení souhlasů předešlých (legacy) účtů, uložené v podsekci GDPR/LEGACYACCOUNTS
    /// </summary>
    public class GDPRLegacyAccountSetting
    {
        public EnumLegacyConsentAccountsMode Mode;
        /// <summary>
        /// Reset (and therefore Load) replaces this with a new object, so a reference taken to the
        /// old Rules object no longer follows this setting.
        /// </summary>
        public GDPRLegacyAccountsRules Rules = new GDPRLegacyAccountsRules();
        /// <summary>nastavení je shodné s výchozím</summary>
        public bool IsDefault;
        /// <summary>
        /// Stays DateTime.MinValue until Load finds a stored value. Reset restores it and Save
        /// writes it, but IsEqual ignores it.
        /// </summary>
        public DateTime DateChanged = DateTime.MinValue;

        /// <summary>
        /// Fills the default values; nothing is stored.
        /// </summary>
        public void Reset(BusinessCore core, ProcessingReasonKindCollection reasonKinds)
        {
            // Every mode starts as ALL_NEWCONSET_REQUIRED, and every rule flag starts as false,
            // the value a fresh GDPRLegacyAccountsRules holds.
            Mode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            Rules = new GDPRLegacyAccountsRules();
            Rules.AutoregisteredMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            Rules.ForSendNewsMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            Rules.ForPublicMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            DateChanged = DateTime.MinValue;
        }

        /// <summary>
        /// Reads the values from the GDPR/LEGACYACCOUNTS subsection; a value not stored keeps its default.
        /// Modes are stored as their numbers.
        /// </summary>
        public void Load(BusinessCore core, ProcessingReasonKindCollection reasonKinds)
        {
            // Reset runs first so that each GetSettValue call gets the default as its fallback; a
            // key missing from storage leaves that default in place.
            Reset(core, reasonKinds);
            GlobalSettSubSection sSub = core.GetGlobalSettSubSection("GDPR", "LEGACYACCOUNTS");
            // Modes round-trip as integers: Save writes (int)Mode and this line casts it back. The
            // number is not checked against the enum, so any stored integer becomes a Mode value.
            Mode = (EnumLegacyConsentAccountsMode)(int)sSub.GetSettValue("Mode", (int)Mode);
            Rules.ContractForDealers = (bool)sSub.GetSettValue("ContractForDealers", Rules.ContractForDealers);
            Rules.ImplicitConsentForFirm = (bool)sSub.GetSettValue("ImplicitConsentForFirm", Rules.ImplicitConsentForFirm);
            Rules.ImplicitConsentForActiveAccounts = (bool)sSub.GetSettValue("ImplicitConsentForActiveAccounts", Rules.ImplicitConsentForActiveAccounts);
            Rules.AutoregisteredMode = (EnumLegacyConsentAccountsMode)(int)sSub.GetSettValue("AutoregisteredMode", (int)Rules.AutoregisteredMode);
            Rules.ForSendNewsMode = (EnumLegacyConsentAccountsMode)(int)sSub.GetSettValue("ForSendNewsMode", (int)Rules.ForSendNewsMode);
            Rules.ForSendNewsConsentOnlyInactive = (bool)sSub.GetSettValue("ForSendNewsConsentOnlyInactive", Rules.ForSendNewsConsentOnlyInactive);
            Rules.ForPublicMode = (EnumLegacyConsentAccountsMode)(int)sSub.GetSettValue("ForPublicMode", (int)Rules.ForPublicMode);
            DateChanged = (DateTime)sSub.GetSettValue("DateChanged", DateChanged);
        }

        public void Save(BusinessCore core)
        {
            GlobalSettSection sSubGdpr = core.GetGlobalSettSection("GDPR");
            // A missing GDPR section stops the save with an exception before anything is written,
            // whereas the subsection inside it is created if absent.
            if (sSubGdpr == null)
                throw new ArgumentNullException("Chybí objekt GlobalSettSection pro nastavení GDPR");
            // PrepareForUpdate is called on the section before any subsection value is set, and
            // Save is called once after all nine values are written.
            sSubGdpr.PrepareForUpdate();
            GlobalSettSubSection sSub = FindOrAddSubSection(sSubGdpr, "LEGACYACCOUNTS");
            sSub.SettGlobalValue("Mode", (int)Mode, true);
            sSub.SettGlobalValue("ContractForDealers", Rules.ContractForDealers, true);
            sSub.SettGlobalValue("ImplicitConsentForFirm", Rules.ImplicitConsentForFirm, true);
            sSub.SettGlobalValue("ImplicitConsentForActiveAccounts", Rules.ImplicitConsentForActiveAccounts, true);
            sSub.SettGlobalValue("AutoregisteredMode", (int)Rules.AutoregisteredMode, true);
            sSub.SettGlobalValue("ForSendNewsMode", (int)Rules.ForSendNewsMode, true);
            sSub.SettGlobalValue("ForSendNewsConsentOnlyInactive", Rules.ForSendNewsConsentOnlyInactive, true);
            sSub.SettGlobalValue("ForPublicMode", (int)Rules.ForPublicMode, true);
            sSub.SettGlobalValue("DateChanged", DateChanged, true);
            sSubGdpr.Save();
        }

        public bool IsEqual(GDPRLegacyAccountSetting source)
        {
            // Compares the mode and all seven rule values. DateChanged and IsDefault are left out,
            // so two settings that differ only in those count as equal.
            return Mode == source.Mode
                && Rules.ContractForDealers == source.Rules.ContractForDealers
                && Rules.ImplicitConsentForFirm == source.Rules.ImplicitConsentForFirm
                && Rules.ImplicitConsentForActiveAccounts == source.Rules.ImplicitConsentForActiveAccounts
                && Rules.AutoregisteredMode == source.Rules.AutoregisteredMode
                && Rules.ForSendNewsMode == source.Rules.ForSendNewsMode
                && Rules.ForSendNewsConsentOnlyInactive == source.Rules.ForSendNewsConsentOnlyInactive
                && Rules.ForPublicMode == source.Rules.ForPublicMode;
        }

        /// <summary>
        /// The GDPR section's subsection of the code; a section that has none yet gets it added.
        /// </summary>
        internal static GlobalSettSubSection FindOrAddSubSection(GlobalSettSection section, string code)
        {
            GlobalSettSubSection sSub = section.FindSubSection(code);
            if (sSub == null)
            {
                // The new subsection only receives its code here; the caller then fills its values
                // and saves the owning section.
                sSub = section.AddNewSubSection();
                sSub.SubSectionCode = code;
            }
            return sSub;
        }
    }
}
