using System;
using Quaretix.InShop.DataExchange.DataConnectors.MoneySx;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
using Quaretix.InShop.Designer.Modules.WizardModule;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    /// <summary>
    /// Import or export with Money Sx: an export first shows its settings page, then both run the
    /// exchange on ViewRunning.
    /// </summary>
    public class ExchangeWizard : DefaultWizard
    {
        private WizardMode wizardMode;
        private MoneySxConnectorManager connectorManager;
        private bool dataWereChanged;

        public ExchangeWizard(WizardMode wizardMode, MoneySxConnectorManager connectorManager)
        {
            this.wizardMode = wizardMode;
            this.connectorManager = connectorManager;
            base.LinkClickEnabled = false;
            base.SaveUnfinishedEnabled = false;
            this.Load += new EventHandler(ExchangeWizard_Load);
        }

        private void ExchangeWizard_Load(object sender, EventArgs e)
        {
            if (wizardMode == WizardMode.Export)
                base.AddWizardPage(new SettingForExport());
            ViewRunning running = new ViewRunning();
            running.Import = wizardMode != WizardMode.Export;
            base.AddWizardPage(running);
            base.StartWizard();
        }

        public MoneySxConnectorManager ConnectorManager
        {
            get { return connectorManager; }
        }

        /// <summary>
        /// Set by ViewRunning when an import has run.
        /// </summary>
        public bool DataWereChanged
        {
            get { return dataWereChanged; }
            set { dataWereChanged = value; }
        }
    }
}
