using System;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// základní nastavení pro zpracování GDPR
    /// </summary>
    public class GDPRBasicSetting
    {
        /// <summary>Je aktivní modul GDPR</summary>
        public bool ModuleEnabled;
        /// <summary>Mají se objednávky mazat</summary>
        public bool RemovingEnabled;
        /// <summary>Vícenásobné objednávky stejného zákazníka se mají mazat najednou</summary>
        public bool RemovingDefer;
        /// <summary>Datum mazání objednávek</summary>
        public DateTime RemovingAfter;
        /// <summary>Mají se ptát zákazníků po schválení</summary>
        public bool RequestSendingEnabled;
        /// <summary>Vícenásobné požádání zákazníků o schválení se mají zastavit najednou</summary>
        public bool RequestSendingDefer;
        /// <summary>Datum zastavení žádostí o schválení</summary>
        public DateTime RequestSendingAfter;
        /// <summary>
        /// Has no entry in the first group of Save calls; it is written without the trailing true
        /// argument that every other value passes.
        /// </summary>
        public bool LegacyRequestSendingDefer;
        public DateTime LegacyRequestSendingAfter;
        /// <summary>Za kolik dnů může zákazník najít odpověď</summary>
        public int ConfirmationWaitingDays;
        /// <summary>Mají se přeposílat upomínky (když z nějakého důvodu zákazník nenašel email předešlý)</summary>
        public bool RepeatConfirmationEnabled;
        /// <summary>Za kolik dní se mají posílat upomínky</summary>
        public int RepeatConfirmationAfterDays;
        /// <summary>Kolik dní po označení ke smazání se má historie zákazníka opravdu smazat</summary>
        public int WaitingDaysFromMarkedToErased = 7;
        // rozhodnutí, jak se má mailing provádět, případně zda se odložil dotaz
        public enum EnumLegacyDecision
        {
            UNKNOWN = 0,
            NOLEGACY = 1,
            SETTING_ACCEPTED = 2,
        }
        /// <summary>rozhodnutí v kom při mailingu na předešlé zákazníky (podle data) objednávek</summary>
        public EnumLegacyDecision LegacyOrdersDecision;
        /// <summary>datum, kdy bylo učiněno rozhodnutí o mailingu předešlých objednávek</summary>
        public System.DateTime LegacyOrdersDecisionMade;
        /// <summary>rozhodnutí v kom při mailingu na předešlé zákazníky účtů</summary>
        public EnumLegacyDecision LegacyAccountsDecision;
        /// <summary>datum, kdy bylo učiněno rozhodnutí o mailingu předešlých účtů</summary>
        public System.DateTime LegacyAccountsDecisionMade;
        /// <summary>nebudou se posílat upomínky zákazníkům účtu metodou ACC_DeactivateForGDPR, kteří nemají posléze nic nového</summary>
        public bool NoRequestToLegacyAccounts;
        /// <summary>
        /// A stored decision counts as made only when it is anything other than UNKNOWN, and text
        /// that does not parse also reads as UNKNOWN.
        /// </summary>
        public bool IsLegacyAccountsDecided { get { 
            return (LegacyAccountsDecision != EnumLegacyDecision.UNKNOWN); } }
        public bool IsLegacyOrdersDecided { get { 
            return (LegacyOrdersDecision != EnumLegacyDecision.UNKNOWN); } }
        /// <summary>čas poslední úpravy skutečně odeslaný klientovi</summary>
        public DateTime LastSent = DateTime.MinValue;
        /// <summary>
        /// Reads every value from the GDPR/BASIC subsection, using the default given beside each
        /// key when none is stored. It always returns true and throws if the subsection is missing.
        /// </summary>
        public bool Load(BusinessCore core)
        {
            GlobalSettSubSection sSub = core.GetGlobalSettSubSection("GDPR", "BASIC");
            if (sSub == null)
                throw new ArgumentNullException("Chybí objekt GlobalSettSection pro nastavení GDPR");
            this.LastSent = sSub.GlobalSettSection.ISObject.ServerUpdating;
            this.ModuleEnabled = (bool)sSub.GetSettValue("GDPRModuleEnabled", true);
            this.RemovingEnabled = (bool)sSub.GetSettValue("RemovingEnabled", true);
            this.RemovingDefer = (bool)sSub.GetSettValue("RemovingDefer", true);
            // The removal date defaults to a week from today, but never earlier than the fixed
            // minimum date below.
            System.DateTime defaultRemovingAfter = System.DateTime.Today.AddDays(7);
            //pokud se nastavuje počáteční nastavení, je potřeba aby jako datum smazání nepadlo datum, od kdy musí zákazníci dostat upomínky
            System.DateTime defaultMinimalRemovingAfter = new DateTime(2018, 5, 25);
            if (System.DateTime.Now < defaultMinimalRemovingAfter)
                defaultRemovingAfter = defaultMinimalRemovingAfter;//přepsání defaultu pro načítání před 25.5.
            RemovingAfter = (DateTime)sSub.GetSettValue("RemovingAfter", defaultRemovingAfter);
            this.RequestSendingEnabled = (bool)sSub.GetSettValue("RequestSendingEnabled", true);
            this.NoRequestToLegacyAccounts = (bool)sSub.GetSettValue("NoRequestToLegacyAccounts", false);
            this.RequestSendingDefer = (bool)sSub.GetSettValue("RequestSendingDefer", true);

            // If the stored value equals this default, it was most likely never saved, so the
            // settings are written back once loading ends.
            DateTime defaultRequestSendingAfter = System.DateTime.Today.AddDays(7);
            this.RequestSendingAfter = (DateTime)sSub.GetSettValue("RequestSendingAfter", defaultRequestSendingAfter);
            // Compares to the midnight value of today plus 7 days. A stored value that happens to
            // equal it also triggers a save.
            bool hasToResave = defaultRequestSendingAfter == this.RequestSendingAfter;
            this.LegacyRequestSendingDefer = (bool)sSub.GetSettValue("LegacyRequestSendingDefer", true);
            this.LegacyRequestSendingAfter = (DateTime)sSub.GetSettValue("LegacyRequestSendingAfter", System.DateTime.Today.AddDays(7));
            this.ConfirmationWaitingDays = (int)sSub.GetSettValue("ConfirmationWaitingDays", 10);
            this.RepeatConfirmationEnabled = (bool)sSub.GetSettValue("RepeatConfirmationEnabled", true);
            this.RepeatConfirmationAfterDays = (int)sSub.GetSettValue("RepeatConfirmationAfterDays", 5);
            string strValue = (string)sSub.GetSettValue("LegacyAccountsDecision", string.Empty);
            LegacyAccountsDecision = this.strToEnumLegacyDecision(strValue);
            LegacyAccountsDecisionMade = (DateTime)sSub.GetSettValue("LegacyAccountsDecisionMade", System.DateTime.MinValue);
            strValue = (string)sSub.GetSettValue("LegacyOrdersDecision", string.Empty);
            LegacyOrdersDecision = this.strToEnumLegacyDecision(strValue);
            LegacyOrdersDecisionMade = (DateTime)sSub.GetSettValue("LegacyOrdersDecisionMade", System.DateTime.MinValue);
            // The save runs only after every field is loaded, because Save writes all of them.
            if (hasToResave)
            {
                try
                {
                    Save(core);
                }
                catch(System.Data.SqlClient.SqlException ex)
                {
                    // Only SQL errors are logged and dropped. Any other exception from Save still
                    // goes up to the caller.
                    core.LogToDB(ex.Message, null);
                    //nechceme spálit načítání stránky kvůli chybě při ukládání nastavení
                }
            }
            return true;
        }

        /// <summary>
        /// Matching ignores case; null, empty or unknown text becomes UNKNOWN.
        /// </summary>
        private EnumLegacyDecision strToEnumLegacyDecision(string value){
            if (string.IsNullOrEmpty(value))
                return EnumLegacyDecision.UNKNOWN;
            string valueUc = value.ToUpper();
            switch (valueUc)
            {
                case ("NOLEGACY"):
                    return EnumLegacyDecision.NOLEGACY;
                case ("SETTING_ACCEPTED"):
                    return EnumLegacyDecision.SETTING_ACCEPTED;
                default:
                    return EnumLegacyDecision.UNKNOWN;
            }
        }

        /// <summary>
        /// Writes to the whole GDPR section and persists it with one Save call; it throws if the
        /// section or its BASIC subsection is missing.
        /// </summary>
        public void Save(BusinessCore core)
        {
            GlobalSettSection sSubGdpr = core.GetGlobalSettSection("GDPR");
            if (sSubGdpr == null)
                throw new ArgumentNullException("Chybí objekt GlobalSettSection pro nastavení GDPR");

            // Must run before FindSubSection and the value writes so those changes are part of the
            // update.
            sSubGdpr.PrepareForUpdate();
            GlobalSettSubSection sSub = sSubGdpr.FindSubSection("BASIC");
            if (sSub == null)
                throw new ArgumentNullException("Chybí objekt GlobalSettSubSection pro základní nastavení GDPR");

            sSub.SettGlobalValue("GDPRModuleEnabled", ModuleEnabled, true);
            sSub.SettGlobalValue("RemovingEnabled", RemovingEnabled, true);
            sSub.SettGlobalValue("RemovingDefer", RemovingDefer, true);
            sSub.SettGlobalValue("RemovingAfter", RemovingAfter, true);
            sSub.SettGlobalValue("RequestSendingEnabled", RequestSendingEnabled, true);
            sSub.SettGlobalValue("NoRequestToLegacyAccounts", NoRequestToLegacyAccounts, true);
            sSub.SettGlobalValue("RequestSendingDefer", RequestSendingDefer, true);
            sSub.SettGlobalValue("RequestSendingAfter", RequestSendingAfter, true);
            sSub.SettGlobalValue("LegacyRequestSendingDefer", LegacyRequestSendingDefer);
            sSub.SettGlobalValue("LegacyRequestSendingAfter", LegacyRequestSendingAfter);
            sSub.SettGlobalValue("ConfirmationWaitingDays", ConfirmationWaitingDays, true);
            sSub.SettGlobalValue("RepeatConfirmationEnabled", RepeatConfirmationEnabled, true);
            sSub.SettGlobalValue("RepeatConfirmationAfterDays", RepeatConfirmationAfterDays, true);
            // Stored as the enum name, which is the same text strToEnumLegacyDecision reads back.
            sSub.SettGlobalValue("LegacyAccountsDecision", LegacyAccountsDecision.ToString(), true);
            sSub.SettGlobalValue("LegacyAccountsDecisionMade", LegacyAccountsDecisionMade, true);
            sSub.SettGlobalValue("LegacyOrdersDecision", LegacyOrdersDecision.ToString(), true);
            sSub.SettGlobalValue("LegacyOrdersDecisionMade", LegacyOrdersDecisionMade, true);
            sSubGdpr.Save();
        }
    }
}
