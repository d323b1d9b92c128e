/*
 * Loads, saves and resets the GDPR settings as four parts: a basic setting plus order, legacy
 * account and new account sections. Load and Reset build one reason-kind collection from the core
 * and pass it to every section, while Save passes only the core. The control loads its current and
 * original settings this way and resets a default copy, which the sections are compared against.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class GDPRSettingsControl
    {
        /// <summary>
        /// Cleared after each save and load, and read through the DataChanged property.
        /// </summary>
        private bool _DataChanged = false;

        public IReportsChanges.DataChangedHandler ReportDataChangedHandler { get; set; }

        private partial class GDPRSetting
        {
            /// <summary>
            /// Reads the basic setting and the three sections from the GDPR settings section.
            /// </summary>
            public void Load(BusinessCore core)
            {
                var reasonKinds = new ProcessingReasonKindCollection(core, "AllProcessingReasonKinds");
                BasicSetting.Load(core);
                OrderSetting.Load(core, reasonKinds);
                LegacyAccountSetting.Load(core, reasonKinds);
                NewAccountSetting.Load(core, reasonKinds);
            }

            public void Save(BusinessCore core)
            {
                BasicSetting.Save(core);
                OrderSetting.Save(core);
                LegacyAccountSetting.Save(core);
                NewAccountSetting.Save(core);
            }

            /// <summary>
            /// Fills the default values: a fresh basic setting and each section reset to its
            /// defaults.
            /// </summary>
            public void Reset(BusinessCore core)
            {
                var reasonKinds = new ProcessingReasonKindCollection(core, "AllProcessingReasonKinds");
                // The basic setting is replaced rather than reset in place, so it takes whatever
                // values a new instance holds.
                BasicSetting = new GDPRBasicSetting();
                OrderSetting.Reset(core, reasonKinds);
                LegacyAccountSetting.Reset(core, reasonKinds);
                NewAccountSetting.Reset(core, reasonKinds);
            }
        }
    }
}
