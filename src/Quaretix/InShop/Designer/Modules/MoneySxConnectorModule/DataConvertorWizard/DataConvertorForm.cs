/*
 * Hosts the data converter as a wizard dialog. The caller passes in a DataConnectorConvertor,
 * which the form exposes read-only. On Load the form sets its title, adds its three pages and
 * starts the wizard. OpenWizard carries an optional follow-up wizard mode out of the dialog, and
 * setup failures are logged rather than rethrown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.WizardPages;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.DataConvertorWizard
{
    public partial class DataConvertorForm : DefaultWizard, IDataConvertorWizard
    {
        /// <summary>
        /// Null until a caller sets a mode.
        /// </summary>
        private WizardMode? _openWizard = null;
        /// <summary>
        /// ModuleControl.ShowWizard reads this after ShowDialog returns. When it has a value, that
        /// wizard runs next while the converter's key data is still open.
        /// </summary>
        public WizardMode? OpenWizard
        {
            get { return _openWizard; }
            set { _openWizard = value; }
        }

        private DataConnectorConvertor _connectorConvertor;
        /// <summary>
        /// ModuleControl passes connectorManager.Convertor here, opens its encrypted key data
        /// before showing the dialog and closes it afterwards.
        /// </summary>
        public DataConnectorConvertor ConnectorConvertor
        {
            get { return _connectorConvertor; }
        }

        public DataConvertorForm()
		{
			InitializeComponent();
		}
        /// <summary>
        /// Chains to this() so the controls exist before the convertor is stored. With the
        /// parameterless constructor ConnectorConvertor stays null.
        /// </summary>
        public DataConvertorForm(DataConnectorConvertor connectorConvertor) : this()
        {
            _connectorConvertor = connectorConvertor;
        }
        private void DataConvertorForm_Load(object sender, EventArgs e)
        {
            try
            {
                this.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(4671);

                // Pages must be added before StartWizard.
                this.AddWizardPage(new InfoPageControl());
                this.AddWizardPage(new ConvertPageControl());
                this.AddWizardPage(new ConfirmPageControl());

                this.StartWizard();
            }
            catch (Exception ex)
            {
                // Because the exception is swallowed, the dialog still shows even if setup failed
                // part-way.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void DataConvertorForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Raised on F1; the help file path comes from the shared infrastructure's HelpProvider.
        /// </summary>
        private void DataConvertorForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens help through the keyword index with a fixed keyword.
            Help.ShowHelp(this, InstanceInfo.Infrastructure.HelpProvider.HelpNamespace, HelpNavigator.KeywordIndex, "money original connection");
        }

    }
}
