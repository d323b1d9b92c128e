/*
 * Middle page of the conversion wizard, between InfoPageControl and ConfirmPageControl. Validate
 * always passes, so all the work is in ValidAndSave. ValidAndSave calls the wizard's
 * ConnectorConvertor.Convert under a wait cursor and logs any exception with ProtocolSender. A
 * false or thrown result becomes the ConvertError text on the returned ValidationResult.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.WizardPages
{
    /// <summary>
    /// Runs the conversion of the wizard's convertor when the user moves on from this page; a
    /// failed conversion keeps the wizard here.
    /// </summary>
    public class ConvertPageControl : UserControl, IWizardPageExtend
    {
        public const string Key = "MoneySxConvertRun";
        private DefaultWizard _wizard;
        private Label lblInfo;

        public ConvertPageControl()
        {
            lblInfo = new Label();
            lblInfo.Dock = DockStyle.Fill;
            lblInfo.Padding = new Padding(10);
            lblInfo.Text = ConvertWizardTexts.Get("ConvertText", "Po stisknutí tlačítka Další se načtou záznamy z účetního programu a jejich vazby se uloží pro nové propojení. Převod může trvat několik minut.");
            Controls.Add(lblInfo);
        }

        public string PageKey { get { return Key; } }
        public string PageCaption { get { return ConvertWizardTexts.Get("ConvertCaption", "Převod vazeb"); } }
        public string NavigatorCaption { get { return ConvertWizardTexts.Get("ConvertNavigator", "Převod"); } }
        /// <summary>
        /// Uses ConfirmPageControl's constant, so the two pages stay linked if that key changes.
        /// </summary>
        public string MainNextPageKey { get { return ConfirmPageControl.Key; } }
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
            ValidationResult result = new ValidationResult();
            IDataConvertorWizard form = _wizard as IDataConvertorWizard;
            // Without an IDataConvertorWizard or a convertor, nothing is converted and the
            // returned result carries no error.
            if (form == null || form.ConnectorConvertor == null)
                return result;
            // Starts false so that a thrown exception, which skips the assignment, counts as a
            // failed conversion.
            bool converted = false;
            // The previous cursor is kept here and put back in finally, so it is restored even
            // when Convert throws.
            Cursor current = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                converted = form.ConnectorConvertor.Convert();
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown; the user sees only the error text set
                // below.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            finally
            {
                Cursor.Current = current;
            }
            // A failed conversion keeps the wizard on this page.
            if (!converted)
                result.setError(ConvertWizardTexts.Get("ConvertError", "Převod vazeb se nezdařil. Podrobnosti jsou v protokolu propojení."));
            return result;
        }

        public void Shown()
        {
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
