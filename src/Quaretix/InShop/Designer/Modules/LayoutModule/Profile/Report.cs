using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    /// <summary>
    /// Formulář reportu.
    /// </summary>
    public partial class Report : Form
    {
        /// <summary>
        /// Vyžaduje se v konstruktoru předávat prefix pole, pro které se mají zobrazit chyby a varování.
        /// Například pokud je v messageDomain prefix "Site.", tak se v reportu zobrazí jen chyby a varování týkající se:
        /// Site.Domain a pod. (Pokud na server, který ohlašuje chybu je version=3 - a současně, tedy InShop 2.99).
        /// </summary>

        public Report(string messageDomain)
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates reportControl1. The prefix filters
            // which messages are shown.
            reportControl1.Load(messageDomain);
        }
    }
}
