/*
 * Holds a period count and an EnumExpirationUnit, and copies them to and from the places an
 * expiration is kept: a ProcessingReasonKind, a ProcessingReasonRule, or a pair of settings keys
 * in a GlobalSettSubSection. The settings classes fill it with defaults, Load it, compare it with
 * IsEqual and Save it back.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class Expiration
    {
        public int Periods;
        public EnumExpirationUnit Unit;

        internal void Load(ProcessingReasonKind reason)
        {
            Periods = reason.DefaultExpiration;
            Unit = reason.ExpirationUnit;
        }

        internal void Save(ProcessingReasonKind reason)
        {
            reason.DefaultExpiration = Periods;
            reason.ExpirationUnit = Unit;
        }

        internal void Load(ProcessingReasonRule rule)
        {
            Periods = rule.Expiration;
            Unit = rule.ExpirationUnit;
        }

        internal void Save(ProcessingReasonRule rule)
        {
            rule.Expiration = Periods;
            rule.ExpirationUnit = Unit;
        }

        /// <summary>
        /// Reads key+"Periods" and key+"Unit"; for example, key "RegExpiration" uses
        /// RegExpirationPeriods and RegExpirationUnit. A stored unit name that Enum.IsDefined
        /// rejects (it matches names exactly, case included) falls back to defaultUnit, so
        /// Enum.Parse never receives an unknown name.
        /// </summary>
        internal void Load(GlobalSettSubSection sSub, string key, int defaultPeriods, EnumExpirationUnit defaultUnit)
        {
            Periods = (int)sSub.GetSettValue(key + "Periods", defaultPeriods);
            string strUnit = (string)sSub.GetSettValue(key + "Unit", defaultUnit.ToString());
            if (!Enum.IsDefined(typeof(EnumExpirationUnit), strUnit))
                strUnit = defaultUnit.ToString();
            Unit = (EnumExpirationUnit)Enum.Parse(typeof(EnumExpirationUnit), strUnit);
        }

        // Stored as the period count and the unit's enum name, as GDPRBasicSetting stores its decisions.
        internal void Save(GlobalSettSubSection sSub, string key)
        {
            sSub.SettGlobalValue(key + "Periods", Periods, true);
            sSub.SettGlobalValue(key + "Unit", Unit.ToString(), true);
        }

        public bool IsEqual(Expiration source)
        {
            bool result = (Periods == source.Periods) && (Unit == source.Unit);
            return result;
        }
    }
}
