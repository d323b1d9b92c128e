/*
 * Opening page of the conversion wizard: one full-size label with an explanatory text from
 * ConvertWizardTexts, with a Czech fallback. It implements the plain IWizardPage, has no save
 * step, and its Validate always succeeds.
 */
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.WizardModule;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.WizardPages
{
    /// <summary>
    /// First page of the conversion wizard: tells what the conversion does.
    /// </summary>
    public class InfoPageControl : UserControl, IWizardPage
    {
        public const string Key = "MoneySxConvertInfo";
        private DefaultWizard _wizard;
        private Label lblInfo;

        public InfoPageControl()
        {
            lblInfo = new Label();
            lblInfo.Dock = DockStyle.Fill;
            lblInfo.Padding = new Padding(10);
            // The text is read once, when the control is built, so a later language change does
            // not reach this label.
            lblInfo.Text = ConvertWizardTexts.Get("InfoText", "Průvodce převede vazby mezi záznamy InShopu a účetního programu vytvořené starým propojením, aby je nové propojení dále používalo. Převod se provádí jen jednou.");
            Controls.Add(lblInfo);
        }

        public string PageKey { get { return Key; } }
        public string PageCaption { get { return ConvertWizardTexts.Get("InfoCaption", "Přechod ze starého propojení"); } }
        public string NavigatorCaption { get { return ConvertWizardTexts.Get("InfoNavigator", "Úvod"); } }
        /// <summary>
        /// Leads to ConvertPageControl through that class's Key constant; that page in turn leads
        /// to ConfirmPageControl.
        /// </summary>
        public string MainNextPageKey { get { return ConvertPageControl.Key; } }
        public string NextPageKey { get { return MainNextPageKey; } }
        public string HelpKeyword { get { return "money original connection"; } }

        public DefaultWizard Wizard
        {
            get { return _wizard; }
            set { _wizard = value; }
        }

        public ValidationResult Validate()
        {
            return new ValidationResult();
        }
    }
}
