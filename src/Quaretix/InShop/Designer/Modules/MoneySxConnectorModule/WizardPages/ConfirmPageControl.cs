/*
 * Builds the closing page of the conversion wizard: a result label and a check box, with texts
 * from ConvertWizardTexts and Czech fallbacks. The label text is set each time the page is shown.
 * ValidAndSave copies the check box state into the wizard's OpenWizard setting, but only when the
 * wizard is an IDataConvertorWizard. ConvertPageControl reaches this page through Key, and this
 * page names itself as its next page.
 */
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.WizardPages
{
    /// <summary>
    /// Last page: tells that the conversion is done and lets the user open the setup wizard next
    /// (IDataConvertorWizard.OpenWizard).
    /// </summary>
    public class ConfirmPageControl : UserControl, IWizardPageExtend
    {
        public const string Key = "MoneySxConvertConfirm";
        /// <summary>
        /// Set through Wizard and read only in ValidAndSave. When it is null or not an
        /// IDataConvertorWizard, the check box choice is dropped.
        /// </summary>
        private DefaultWizard _wizard;
        private Label lblResult;
        private CheckBox chbOpenWizard;

        public ConfirmPageControl()
        {
            lblResult = new Label();
            lblResult.Dock = DockStyle.Top;
            lblResult.Height = 80;
            lblResult.Padding = new Padding(10);
            chbOpenWizard = new CheckBox();
            chbOpenWizard.Dock = DockStyle.Top;
            chbOpenWizard.Padding = new Padding(10, 0, 0, 0);
            chbOpenWizard.Text = ConvertWizardTexts.Get("OpenWizard", "Po dokončení spustit průvodce přenosem dat");
            // Top-docked controls are laid out starting from the last one added, so lblResult sits
            // above the check box. Swapping these two calls swaps them on screen.
            Controls.Add(chbOpenWizard);
            Controls.Add(lblResult);
        }

        public string PageKey { get { return Key; } }
        public string PageCaption { get { return ConvertWizardTexts.Get("ConfirmCaption", "Dokončení převodu"); } }
        public string NavigatorCaption { get { return ConvertWizardTexts.Get("ConfirmNavigator", "Dokončení"); } }
        public string MainNextPageKey { get { return Key; } }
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

        public ValidationResult ValidAndSave()
        {
            IDataConvertorWizard form = _wizard as IDataConvertorWizard;
            if (form != null)
                form.OpenWizard = chbOpenWizard.Checked ? (WizardMode?)WizardMode.Both : null;
            return new ValidationResult();
        }

        public void Shown()
        {
            lblResult.Text = ConvertWizardTexts.Get("ConvertOK", "Převod vazeb byl dokončen.");
        }

        public bool CanClose
        {
            get { return true; }
        }

        public void WizardClosing(object sender, FormClosingEventArgs e)
        {
        }

        public bool CallSaveOnNextPage
        {
            get { return true; }
        }

        public bool NotCallSaveOnCloseWizard
        {
            get { return true; }
        }
    }
}
