using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    /// <summary>
    /// Formulář pro zobrazení a editaci detailu aliasu. Vyvolá se po kliknutí na doménu ve layoutu, záložka parametry, Více..
    /// </summary>
    public partial class AliasesDetails : Form
    {
        /// <summary>
        /// Relayed from the inner control's SaveFinish with this form as sender.
        /// </summary>
        public event EventHandler<EventArgs> OnSaveFinish;

        /// <summary>
        /// Obsahuje true, pokud došlo ke změně nastavení aliasu (doména/site-alias, těžká cache).
        /// </summary>
        public bool SettingChanged
        {
            get { return aliasesControlDetail1.SettingChanged; }
        }

        /// <summary>
        /// Leaves the detail control without values.
        /// </summary>
        public AliasesDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Formulář vyžaduje v konstruktoru textové jméno domény a objekt s popisnými informacemi.
        /// </summary>        
        public AliasesDetails(string bareDomain, SettingDomain sd)
        {
            InitializeComponent();

            StartPosition = FormStartPosition.CenterScreen;

            aliasesControlDetail1.SetValues(bareDomain, sd);

            // Localization is skipped when the infrastructure or its language manager is not set.
            if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        private void aliasesControlDetail1_SaveFinish(object sender, EventArgs e)
        {
            if (OnSaveFinish != null)
            {
                OnSaveFinish(this, e);
            }
        }

        private void AliasesDetails_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused while the detail control is still sending, so a pending save is
            // not cut off.
            if (aliasesControlDetail1.IsSending)
            {
                e.Cancel = true;
            }
        }
    }
}
