/*
 * A wizard page that picks which data the MoneySx export sends: customers, orders, "changes only"
 * or "all", and a pre-export synchronization. Shown copies the connector settings into the
 * controls, and each control handler writes straight back to those same settings. Because
 * assigning Checked raises CheckedChanged, loading in Shown also runs the handlers, which can
 * change other controls. ValidAndSave requires at least one export type, saves the settings, and
 * regenerates the connector config only if the already-exported-orders box has changed.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataConnectors;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule {
	public partial class SettingForExport : UserControl, IWizardPageExtend {
        /// <summary>
        /// Backing field for Wizard. The ExchangeWizard property casts it.
        /// </summary>
        private DefaultWizard _wizard;

        /// <summary>
        /// Only the constructor sets this to false. After the first change to cbWithExportedObj it
        /// stays true for the life of this page instance.
        /// </summary>
        private bool bRegenerateConfig;

		/// <summary>
		/// The designer texts are replaced with localized strings. Both "all" radios share one
		/// string, and so do both "changes" radios.
		/// </summary>
		public SettingForExport() {
            bRegenerateConfig = false;
			InitializeComponent();
			cbSynchronizeBeforeExport.Text =
				InstanceInfo.Infrastructure.LanguageManager.GetString(3751);
			cbExportAccounts.Text =
				InstanceInfo.Infrastructure.LanguageManager.GetString(3712);
		    cbExportOrders.Text =
                InstanceInfo.Infrastructure.LanguageManager.GetString(3713);
		    rbExportAccountsAll.Text =
		        InstanceInfo.Infrastructure.LanguageManager.GetString(3715);
			rbExportAccountsChanges.Text =
			    InstanceInfo.Infrastructure.LanguageManager.GetString(3714);
		    rbExportOrdersAll.Text =
		        InstanceInfo.Infrastructure.LanguageManager.GetString(3715);
		    rbExportOrdersChanges.Text =
		        InstanceInfo.Infrastructure.LanguageManager.GetString(3714);
            cbWithExportedObj.Text = 
                InstanceInfo.Infrastructure.LanguageManager.GetString(4688);
		}

        public ExchangeWizard ExchangeWizard
        {
            // Throws InvalidCastException if Wizard holds another DefaultWizard type. Every
            // handler and Shown go through this cast.
            get { return (ExchangeWizard)Wizard; }
        }
	    #region IWizardPageExtend Members

        public string HelpKeyword
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Static, so the page key can be used without an instance.
        /// </summary>
        public static string Key
        {
            get 
            {
                return "SettingForExport";
            }
        }

        public string PageKey
        {
            get { return Key; }
        }

        public string PageCaption
        {
            get
            {
                return
                    InstanceInfo.Infrastructure.LanguageManager.GetString(3749);
            }
        }

        public string NavigatorCaption
        {
            get 
            {
                return InstanceInfo.Infrastructure.LanguageManager.GetString(4522);
            }
        }

        public string MainNextPageKey
        {
            get { return ViewRunning.Key; }
        }

        public string NextPageKey
        {
            get { return MainNextPageKey; }
        }

        public DefaultWizard Wizard
        {
            get
            {
                return _wizard;
            }
            set
            {
                _wizard = value;
            }
        }

        /// <summary>
        /// Passes when at least one of the customer or order export boxes is checked.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            if ((!cbExportAccounts.Checked) && (!cbExportOrders.Checked)) {
                result.setError(
                    InstanceInfo.Infrastructure.LanguageManager.GetString(3719));
            }
            return result;
        }

        /// <summary>
        /// Settings are saved before config generation, so generation sees the current choices.
        /// </summary>
        public ValidationResult ValidAndSave()
        {
            ValidationResult validationResult = Validate();
            if (validationResult.Result)
            {
                this.ExchangeWizard.ConnectorManager.Settings.Save();

                if(bRegenerateConfig == true)
                {
                    ValidResult result = this.ExchangeWizard.ConnectorManager.GenerateConfig();
                    // A null result counts as a failure and is recorded with an empty message.
                    if (result == null || !result.IsValid)
                    {
                        if (result != null)
                            validationResult.setError(result.ToString());
                        else
                            validationResult.setError(String.Empty);
                    }
                }
            }
            return validationResult;
        }

        public void Shown()
        {
            // Each assignment that changes a value fires that control's handler. For example,
            // setting cbExportOrders to true at this point forces customers on and copies the
            // order radios, which are not yet loaded, onto the customer radios. The later order
            // radio assignments then set the customer radios again.
            cbSynchronizeBeforeExport.Checked = this.ExchangeWizard.ConnectorManager.Settings.SynchronizeBeforeExport;
            cbExportAccounts.Checked = this.ExchangeWizard.ConnectorManager.Settings.ExportAccounts;
            grbExportAccounts.Enabled = cbExportAccounts.Checked;
            rbExportAccountsChanges.Checked = this.ExchangeWizard.ConnectorManager.Settings.ExportAccountsChanges;
            rbExportAccountsAll.Checked = this.ExchangeWizard.ConnectorManager.Settings.ExportAccountsAll;
            cbExportOrders.Checked = this.ExchangeWizard.ConnectorManager.Settings.ExportOrders;
            grbExportOrders.Enabled = cbExportOrders.Checked;
            rbExportOrdersChanges.Checked = this.ExchangeWizard.ConnectorManager.Settings.ExportOrdersChanges;
            rbExportOrdersAll.Checked = this.ExchangeWizard.ConnectorManager.Settings.ExportOrdersAll;

            // The label shows the later of the configured order date and the last ORDER export. A
            // configured date is printed as a short date, and the transfer time as a full date and
            // time.
            DateTime last = this.ExchangeWizard.ConnectorManager.Settings.OrderDateTimeIgnoreTo;
            DateTime lastTransfer = DBLastTransfer.getLastExportTransfer_OldVersion(
                this.ExchangeWizard.ConnectorManager.Infrastructure.BusinessCore.DBEngineMod, "ORDER");
            if (last > lastTransfer)
                lblLastChangeDate.Text =
                    InstanceInfo.Infrastructure.LanguageManager.GetString(4021) + " " + last.ToShortDateString();
            else
                lblLastChangeDate.Text =
                    InstanceInfo.Infrastructure.LanguageManager.GetString(4021) + " " + lastTransfer;
            lblLastDate.Text =
                InstanceInfo.Infrastructure.LanguageManager.GetString(4022) + " " + last.ToShortDateString();
            cbWithExportedObj.Checked = this.ExchangeWizard.ConnectorManager.Settings.WithAlreadyExportedOrders;
            // On this page the Next button gets its own text.
            Wizard.SetBtnNextText(InstanceInfo.Infrastructure.LanguageManager.GetString(2905));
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

	    #endregion

        /// <summary>
        /// Updates both the group's state and the setting.
        /// </summary>
        void cbExportAccounts_CheckedChanged(object sender, EventArgs e)
        {
            grbExportAccounts.Enabled = cbExportAccounts.Checked;
            this.ExchangeWizard.ConnectorManager.Settings.ExportAccounts = cbExportAccounts.Checked;
        }

        /// <summary>
        /// Handles the orders box. Ticking or unticking it always checks customers. While orders
        /// are exported, the customer box and group are locked and follow the order radios.
        /// </summary>
        void cbExportProducts_CheckedChanged(object sender, EventArgs e)
        {
            grbExportOrders.Enabled = cbExportOrders.Checked;
            this.ExchangeWizard.ConnectorManager.Settings.ExportOrders = cbExportOrders.Checked;
            cbExportAccounts.Checked = true;
            cbExportAccounts.Enabled = !cbExportOrders.Checked;
            grbExportAccounts.Enabled = !cbExportOrders.Checked;
            rbExportAccountsChanges.Checked = rbExportOrdersChanges.Checked;
            rbExportAccountsAll.Checked = rbExportOrdersAll.Checked;
        }

        void cbSynchronizeBeforeExport_CheckedChanged(object sender, EventArgs e)
        {
            this.ExchangeWizard.ConnectorManager.Settings.SynchronizeBeforeExport = cbSynchronizeBeforeExport.Checked;
        }

        void rbExportAccountsChanges_CheckedChanged(object sender, EventArgs e)
        {
            this.ExchangeWizard.ConnectorManager.Settings.ExportAccountsChanges = rbExportAccountsChanges.Checked;
        }

        void rbExportAccountsAll_CheckedChanged(object sender, EventArgs e)
        {
            this.ExchangeWizard.ConnectorManager.Settings.ExportAccountsAll = rbExportAccountsAll.Checked;
        }

        /// <summary>
        /// Runs on uncheck as well as check, and in both cases selects customer "changes". The
        /// final customer radio depends on which handler in the pair fires last.
        /// </summary>
        void rbExportOrdersChanges_CheckedChanged(object sender, EventArgs e)
        {
            this.ExchangeWizard.ConnectorManager.Settings.ExportOrdersChanges = rbExportOrdersChanges.Checked;
            rbExportAccountsChanges.Checked = true;
        }

        /// <summary>
        /// Keeps the customer radio choice in step with the orders "all" option.
        /// </summary>
        void rbExportOrdersAll_CheckedChanged(object sender, EventArgs e)
        {
            this.ExchangeWizard.ConnectorManager.Settings.ExportOrdersAll = rbExportOrdersAll.Checked;
            rbExportAccountsAll.Checked = true;
        }

        /// <summary>
        /// Fires on any change, including one made by Shown loading a different saved value.
        /// </summary>
        void cbWithExportedObj_CheckedChanged(object sender, EventArgs e)
        {
            this.ExchangeWizard.ConnectorManager.Settings.WithAlreadyExportedOrders = cbWithExportedObj.Checked;
            // Any change to the box marks the config for regeneration at save time.
            bRegenerateConfig = true;
        }
	}
}
