/*
 * Runs the Money Sx exchange when the wizard shows this page and then shows its outcome. Shown
 * calls StartExchange, which gets a prepared connector, sets its import or export modes from
 * Import and the connector settings, builds an exchange client control, writes a schema template
 * to the temp folder and starts the run asynchronously. From just before the run until the
 * completion callback, exchangeActive is true, and WizardClosing then cancels the run and refuses
 * the close. Success, failure and a missing connector all end in showResult, which swaps the
 * client control for a result label.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.WizardModule;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    using C = Quaretix.InShop.DataConnectors;

    /// <summary>
    /// Last page of ExchangeWizard: runs the Money Sx connector through the exchange client as
    /// soon as it is shown and then shows the result.
    /// </summary>
    public class ViewRunning : UserControl, IWizardPageExtend
    {
        /// <summary>
        /// Set through Wizard, whose setter casts, so assigning any other DefaultWizard throws
        /// InvalidCastException.
        /// </summary>
        private ExchangeWizard _wizard;
        /// <summary>
        /// True means import, false means export; StartExchange and the completion handler both
        /// read it, so set it before the page is shown.
        /// </summary>
        private bool import = true;
        /// <summary>
        /// Also reset when RunActionAsync throws, so a failed start does not block closing.
        /// </summary>
        private bool exchangeActive = false;
        /// <summary>
        /// One temp path used for the generated schema, the client control and the connector
        /// configuration alike.
        /// </summary>
        private string esConnectorTemplatePath;
        private Panel pControlHolder;
        private Label lblResult;
        private Quaretix.InShop.DataExchange.ExchangeClientControl clientControl = null;

        public ViewRunning()
        {
            pControlHolder = new Panel();
            pControlHolder.Dock = DockStyle.Fill;
            lblResult = new Label();
            lblResult.Dock = DockStyle.Fill;
            lblResult.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // Only the holder panel goes in at first; showResult later puts the label into it.
            Controls.Add(pControlHolder);
            Dock = DockStyle.Fill;
        }

        protected override void Dispose(bool disposing)
        {
            // showResult takes the client control out with Controls.Clear, which does not dispose
            // it, so it is disposed here.
            if (disposing && clientControl != null) clientControl.Dispose();
            base.Dispose(disposing);
        }

        public bool Import
        {
            get { return import; }
            set { import = value; }
        }

        #region IWizardPageExtend Members
        public string HelpKeyword { get { return String.Empty; } }

        public static string Key { get { return "ViewRunning"; } }
        public string PageKey { get { return Key; } }
        public string PageCaption { get { return String.Empty; } }
        public string NavigatorCaption { get { return String.Empty; } }

        /// <summary>
        /// This page names itself as the next page, so it is the final step of the wizard.
        /// </summary>
        public string MainNextPageKey { get { return Key; } }
        public string NextPageKey { get { return MainNextPageKey; } }

        public DefaultWizard Wizard { get { return _wizard; } set { _wizard = (ExchangeWizard)value; } }

        public ValidationResult Validate()
        {
            return new ValidationResult();
        }

        public ValidationResult ValidAndSave()
        {
            return Validate();
        }

        public void Shown()
        {
            // Each showing of the page starts a new exchange with a new client control.
            StartExchange();
        }

        public bool CanClose { get { return true; } }

        /// <summary>
        /// While the exchange runs, closing asks the client control to cancel and the close is refused.
        /// </summary>
        public void WizardClosing(object sender, FormClosingEventArgs e)
        {
            if (exchangeActive)
            {
                // The client control's cancel button is hidden, so its click handler is called
                // directly.
                clientControl.btnCancel_Click(EventArgs.Empty);
                e.Cancel = true;
            }
        }

        public bool CallSaveOnNextPage { get { return true; } }

        public bool NotCallSaveOnCloseWizard { get { return true; } }
        #endregion

        private DesignerInfrastructure Infrastructure
        {
            // Throws NullReferenceException until Wizard is set.
            get { return _wizard.ConnectorManager.Infrastructure; }
        }

        private void StartExchange()
        {
            try
            {
                ValidResult validResult;
                C.DataConnector connector = _wizard.ConnectorManager.GetPreparedConnector(out validResult);
                if (connector == null)
                {
                    // With no connector, the validation text is shown, or empty text when there is
                    // no validation result.
                    showResult(validResult != null ? validResult.ToString() : String.Empty);
                    return;
                }

                // All modes start at None, so the direction not chosen stays off; on export, for
                // example, every import mode stays None.
                C.Mode importAccounts = C.Mode.None, importOrders = C.Mode.None, importProducts = C.Mode.None, importStore = C.Mode.None;
                C.Mode exportAccounts = C.Mode.None, exportOrders = C.Mode.None;
                var settings = _wizard.ConnectorManager.Settings;
                if (import)
                {
                    importAccounts = C.Mode.All;
                    importOrders = C.Mode.All;
                    // Product or category images give AllWithFiles, which later also switches on
                    // WithFiles and CreateImportFileList.
                    importProducts = settings.ImportProductImg || settings.ImportCategoryImg ? C.Mode.AllWithFiles : C.Mode.All;
                    importStore = C.Mode.All;
                }
                else
                {
                    // For example, ExportAccounts true with ExportAccountsChanges true gives
                    // OnlyChange, true with false gives All, and ExportAccounts false leaves None.
                    if (settings.ExportAccounts) exportAccounts = settings.ExportAccountsChanges ? C.Mode.OnlyChange : C.Mode.All;
                    if (settings.ExportOrders) exportOrders = settings.ExportOrdersChanges ? C.Mode.OnlyChange : C.Mode.All;
                }
                connector.ImportCustomer = importAccounts;
                connector.ImportOrder = importOrders;
                connector.ImportProduct = importProducts;
                connector.ExportCustomer = exportAccounts;
                connector.ExportOrder = exportOrders;

                clientControl = new Quaretix.InShop.DataExchange.ExchangeClientControl();
                clientControl.VisibleCancelButton = false;
                clientControl.DisabledConfirmCancel = true;
                clientControl.Dock = DockStyle.Fill;
                // Clears out whatever the holder shows, such as the label from an earlier result.
                pControlHolder.Controls.Clear();
                pControlHolder.Controls.Add(clientControl);
                // Both moves stay off until showResult enables the next step.
                Wizard.DisableMoveToNextStep();
                Wizard.DisableMoveToBackStep();

                // Takes the config file under DesignerPaths.Config, the session ID, the warehouse
                // index as text and a caller tag; the completion handler calls DeInitCore with its
                // own tag.
                clientControl.InitCore(System.IO.Path.Combine(Infrastructure.DesignerPaths.Config, @"Config\config.xml"), Infrastructure.BusinessCore.UserSession.IDSession, Infrastructure.WarehouseIndex.ToString(), "MoneySx.StartExchange");
                clientControl.ESConnector = connector;
                clientControl.InvokeInfo = new C.ExchangeInvokeInfo();
                clientControl.IDSelectedlanguage = Infrastructure.BusinessCore.ActiveLanguage.IDLanguage;
                clientControl.ForcedImportType = Quaretix.InShop.DataExchange.Importer.EnumImportMode.Unknown;
                clientControl.ExchangeMethod = import ? Quaretix.InShop.DataExchange.EnumExchangeMethod.ESConnectorImport : Quaretix.InShop.DataExchange.EnumExchangeMethod.ESConnectorExport;
                clientControl.WithFiles = importProducts == C.Mode.AllWithFiles;
                clientControl.CreateImportFileList = importProducts == C.Mode.AllWithFiles;
                clientControl.ImportFileInfoPath = System.IO.Path.Combine(Infrastructure.DesignerPaths.Temp, "importfileinfo.xml");
                // Input comes from the import channel's target location and output goes to the
                // export channel's source location.
                clientControl.InputDir = connector.Configuration.Channels.Import.Locations.TargetDataLocation;
                clientControl.DestDir = connector.Configuration.Channels.Export.Locations.SourceDataLocation;
                clientControl.ImportFileRootDir = clientControl.InputDir;
                clientControl.ExportTypeFile = Quaretix.InShop.DataExchange.EnumExchangeFile.XML;
                string folder = Infrastructure.DesignerPaths.LocalUser;
                // The protocol file is written into LocalUser, so that folder is created first if
                // absent.
                if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
                clientControl.ProtocolPath = System.IO.Path.Combine(folder, "ExchangeProtocol.xml");
                clientControl.OnCompletedAction += new Quaretix.InShop.DataExchange.ExchangeClientControl.CompletedAction(clientControl_OnCompletedAction);

                esConnectorTemplatePath = System.IO.Path.Combine(Infrastructure.DesignerPaths.Temp, "esconnectortemplate.xml");
                // The schema matches the chosen direction and modes and is handed to both the
                // client control and the connector channel.
                if (import)
                {
                    _wizard.ConnectorManager.GenerateInShopImportSchema(esConnectorTemplatePath, importAccounts, importOrders, importProducts, importStore);
                    clientControl.ImportXmlSchema = esConnectorTemplatePath;
                    connector.Configuration.Channels.Import.Locations.ESConnectorTemplatePath = esConnectorTemplatePath;
                }
                else
                {
                    _wizard.ConnectorManager.GenerateInShopExportSchema(esConnectorTemplatePath, exportAccounts, exportOrders);
                    clientControl.ExportXmlSchema = esConnectorTemplatePath;
                    connector.Configuration.Channels.Export.Locations.ESConnectorTemplatePath = esConnectorTemplatePath;
                }

                // Set before the run starts so that a close during the run is cancelled; if the
                // start throws, it is reset and the exception goes to the outer catch.
                exchangeActive = true;
                try
                {
                    clientControl.RunActionAsync();
                }
                catch
                {
                    exchangeActive = false;
                    throw;
                }
            }
            catch (Exception exc)
            {
                // Any failure, from connector preparation, schema generation or the start, is
                // logged and its message shown, which also enables the next step.
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
                showResult(exc.Message);
            }
        }

        private void clientControl_OnCompletedAction(Quaretix.InShop.DataExchange.ResultData args)
        {
            exchangeActive = false;
            clientControl.DeInitCore("MoneySx.ViewRunning_OnCompletedAction");
            // Only an import marks the wizard data as changed; an export leaves DataWereChanged as
            // it was.
            if (import)
                _wizard.DataWereChanged = true;
            clientControl.ClearProgress();
            // With an error, the text is the result, then ": ", then the error message; otherwise
            // it is the result alone.
            showResult(args.Error != null ? args.Result + ": " + args.Error.Message : args.Result.ToString());
        }

        private void showResult(string text)
        {
            lblResult.Text = text;
            pControlHolder.Controls.Clear();
            pControlHolder.Controls.Add(lblResult);
            // Once a result is shown, the next step is enabled and the cancel button is disabled.
            Wizard.EnableMoveToNextStep();
            Wizard.DisableCancelButton();
        }
    }
}
