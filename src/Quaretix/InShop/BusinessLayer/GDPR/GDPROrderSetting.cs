/*
 * Keeps the GDPR order settings: an archivation switch, a guaranty flag, a registration expiry
 * switch and eight Expiration periods. Reset fills the defaults through setExpiration. Load calls
 * Reset and reads every value from the GDPR/ORDERS subsection, with the reset value as fallback.
 * Save writes all the values back and saves the GDPR section, and IsEqual compares two instances.
 * Each Expiration is stored under two keys built from its field name.
 */
using System;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// nastavení zpracování objednávek pro GDPR (archivace a doby platnosti), uložené v podsekci GDPR/ORDERS
    /// </summary>
    public class GDPROrderSetting
    {
        public bool ArchivationEnabled;
        /// <summary>
        /// The Expiration objects are created once, and Reset and Load only change them in place,
        /// so references to them stay valid across reloads.
        /// </summary>
        public Expiration ArchivationExpiration = new Expiration();
        public Expiration AfterCancelExpiration = new Expiration();
        public Expiration AfterExecutionExpiration = new Expiration();
        public Expiration AfterGuarantyExpiration = new Expiration();
        /// <summary>Doba se počítá od vyřízení včetně záruky</summary>
        public bool GuarantyOnExecution;
        public Expiration DefaultExpiration = new Expiration();
        public Expiration OptionalDataExpiration = new Expiration();
        public Expiration OnDeliveryExpiration = new Expiration();
        public bool RegExpires;
        public Expiration RegExpiration = new Expiration();
        /// <summary>nastavení je shodné s výchozím</summary>
        public bool IsDefault;
        /// <summary>
        /// Stays DateTime.MinValue unless Load finds a stored date. Save writes it, but IsEqual
        /// does not compare it.
        /// </summary>
        public DateTime DateChanged = DateTime.MinValue;

        /// <summary>
        /// Fills the default values; nothing is stored.
        /// </summary>
        public void Reset(BusinessCore core, ProcessingReasonKindCollection reasonKinds)
        {
            // Defaults: archivation is off with a period of 10 years. The periods after cancel,
            // after guaranty, for optional data and on delivery are 1 year. The periods after
            // execution, by default and for registration are 3 years.
            ArchivationEnabled = false;
            setExpiration(ArchivationExpiration, 10, EnumExpirationUnit.YEAR);
            setExpiration(AfterCancelExpiration, 1, EnumExpirationUnit.YEAR);
            setExpiration(AfterExecutionExpiration, 3, EnumExpirationUnit.YEAR);
            setExpiration(AfterGuarantyExpiration, 1, EnumExpirationUnit.YEAR);
            GuarantyOnExecution = false;
            setExpiration(DefaultExpiration, 3, EnumExpirationUnit.YEAR);
            setExpiration(OptionalDataExpiration, 1, EnumExpirationUnit.YEAR);
            setExpiration(OnDeliveryExpiration, 1, EnumExpirationUnit.YEAR);
            RegExpires = false;
            setExpiration(RegExpiration, 3, EnumExpirationUnit.YEAR);
            DateChanged = DateTime.MinValue;
        }

        /// <summary>
        /// Sets both parts of an existing Expiration in place and never creates a new one, so a
        /// null argument fails with NullReferenceException.
        /// </summary>
        private static void setExpiration(Expiration expiration, int periods, EnumExpirationUnit unit)
        {
            expiration.Periods = periods;
            expiration.Unit = unit;
        }

        /// <summary>
        /// Reads the values from the GDPR/ORDERS subsection; a value not stored keeps its default.
        /// </summary>
        public void Load(BusinessCore core, ProcessingReasonKindCollection reasonKinds)
        {
            // Reset runs first, because each Load and GetSettValue below uses the field's current
            // value as its fallback.
            Reset(core, reasonKinds);
            GlobalSettSubSection sSub = core.GetGlobalSettSubSection("GDPR", "ORDERS");
            ArchivationEnabled = (bool)sSub.GetSettValue("ArchivationEnabled", ArchivationEnabled);
            // With nothing stored, ArchivationExpiration stays 10 YEAR; with
            // ArchivationExpirationPeriods set to 5 and no unit key, it becomes 5 YEAR.
            ArchivationExpiration.Load(sSub, "ArchivationExpiration", ArchivationExpiration.Periods, ArchivationExpiration.Unit);
            AfterCancelExpiration.Load(sSub, "AfterCancelExpiration", AfterCancelExpiration.Periods, AfterCancelExpiration.Unit);
            AfterExecutionExpiration.Load(sSub, "AfterExecutionExpiration", AfterExecutionExpiration.Periods, AfterExecutionExpiration.Unit);
            AfterGuarantyExpiration.Load(sSub, "AfterGuarantyExpiration", AfterGuarantyExpiration.Periods, AfterGuarantyExpiration.Unit);
            GuarantyOnExecution = (bool)sSub.GetSettValue("GuarantyOnExecution", GuarantyOnExecution);
            DefaultExpiration.Load(sSub, "DefaultExpiration", DefaultExpiration.Periods, DefaultExpiration.Unit);
            OptionalDataExpiration.Load(sSub, "OptionalDataExpiration", OptionalDataExpiration.Periods, OptionalDataExpiration.Unit);
            OnDeliveryExpiration.Load(sSub, "OnDeliveryExpiration", OnDeliveryExpiration.Periods, OnDeliveryExpiration.Unit);
            RegExpires = (bool)sSub.GetSettValue("RegExpires", RegExpires);
            RegExpiration.Load(sSub, "RegExpiration", RegExpiration.Periods, RegExpiration.Unit);
            // The stored value is cast to DateTime, so anything other than a date throws
            // InvalidCastException. The fallback is the MinValue set by Reset.
            DateChanged = (DateTime)sSub.GetSettValue("DateChanged", DateChanged);
        }

        public void Save(BusinessCore core)
        {
            GlobalSettSection sSubGdpr = core.GetGlobalSettSection("GDPR");
            if (sSubGdpr == null)
                throw new ArgumentNullException("Chybí objekt GlobalSettSection pro nastavení GDPR");
            // PrepareForUpdate comes before any value is set on the subsection, and the section's
            // Save is called once after the last one.
            sSubGdpr.PrepareForUpdate();
            // The subsection helper lives on GDPRLegacyAccountSetting and adds ORDERS on the first
            // save.
            GlobalSettSubSection sSub = GDPRLegacyAccountSetting.FindOrAddSubSection(sSubGdpr, "ORDERS");
            sSub.SettGlobalValue("ArchivationEnabled", ArchivationEnabled, true);
            // Each Expiration writes two keys, for example ArchivationExpirationPeriods and
            // ArchivationExpirationUnit, so the subsection holds sixteen expiration keys besides
            // the four plain values.
            ArchivationExpiration.Save(sSub, "ArchivationExpiration");
            AfterCancelExpiration.Save(sSub, "AfterCancelExpiration");
            AfterExecutionExpiration.Save(sSub, "AfterExecutionExpiration");
            AfterGuarantyExpiration.Save(sSub, "AfterGuarantyExpiration");
            sSub.SettGlobalValue("GuarantyOnExecution", GuarantyOnExecution, true);
            DefaultExpiration.Save(sSub, "DefaultExpiration");
            OptionalDataExpiration.Save(sSub, "OptionalDataExpiration");
            OnDeliveryExpiration.Save(sSub, "OnDeliveryExpiration");
            sSub.SettGlobalValue("RegExpires", RegExpires, true);
            RegExpiration.Save(sSub, "RegExpiration");
            sSub.SettGlobalValue("DateChanged", DateChanged, true);
            sSubGdpr.Save();
        }

        public bool IsEqual(GDPROrderSetting source)
        {
            // Compares the three flags and all eight expirations by period and unit; DateChanged
            // and IsDefault are not part of the comparison.
            return ArchivationEnabled == source.ArchivationEnabled
                && ArchivationExpiration.IsEqual(source.ArchivationExpiration)
                && AfterCancelExpiration.IsEqual(source.AfterCancelExpiration)
                && AfterExecutionExpiration.IsEqual(source.AfterExecutionExpiration)
                && AfterGuarantyExpiration.IsEqual(source.AfterGuarantyExpiration)
                && GuarantyOnExecution == source.GuarantyOnExecution
                && DefaultExpiration.IsEqual(source.DefaultExpiration)
                && OptionalDataExpiration.IsEqual(source.OptionalDataExpiration)
                && OnDeliveryExpiration.IsEqual(source.OnDeliveryExpiration)
                && RegExpires == source.RegExpires
                && RegExpiration.IsEqual(source.RegExpiration);
        }
    }
}
