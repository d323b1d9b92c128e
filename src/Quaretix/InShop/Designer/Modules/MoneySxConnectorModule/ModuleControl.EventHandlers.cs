/*
 * Implements the event handlers of a settings control that configures a connector to an external
 * SQL Server database and runs data exchanges through it. Most edit handlers call SaveEnable,
 * which enables the save button once the Load handler has finished and set eventsEnabled, so
 * filling the controls during load does not mark the form as changed. ShowWizard saves the
 * settings, asks connectorManager to generate a configuration and, if it is valid, opens a data
 * converter dialog or an exchange wizard. The server, login and database fields feed
 * ReloadEShopNames, which refills the eshop combo from the database, and editing them clears that
 * list.
 */
using System;
using System.Collections.Generic;
using DM = Quaretix.InShop.DataExchange.DataConnectors;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
using Quaretix.InShop.MoneySxConnectors.Utils;
using Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.DataConvertorWizard;
using System.Drawing;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
	public partial class ModuleControl : UserControl
	{
        #region *** Public methods ***
        /// <summary>
        /// Runs one wizard for the given mode: converting goes to the converter form, and import or
        /// export go to the exchange wizard. If the restriction check fails, the method returns
        /// without a message. Any exception is logged through ProtocolSender and is not shown or
        /// rethrown, so a failing wizard leaves the control as it was.
        /// </summary>
        public void ShowWizard(WizardMode wizardMode)
		{
			try
			{
				if (!ESRestrictionChecker.CheckRestrictions(InstanceInfo.Infrastructure, "moneysx", false))
				{
						return;
				}

				// Saves before GenerateConfig so that the generated configuration reflects what is
				// currently on screen, including edits the user has not saved yet.
				Save();

				ValidResult category = connectorManager.GenerateConfig();

                // A null result does nothing at all. A result that is not valid has its text shown
                // in a message box, in the else branch.
                if (category != null && category.IsValid)
                {
                    // This stays false in the convert branch, so converting never triggers
                    // RefreshDataInModules or the last-used record below.
                    bool dataWereChanged = false;

                    if (wizardMode == WizardMode.Convert)
                    {						
						var dataConverterForm = new DataConvertorForm(connectorManager.Convertor);
                        // The encrypted key data is opened before the dialog and closed in the
                        // finally block, so it is closed even if the dialog or the nested wizard
                        // throws.
                        connectorManager.Convertor.OpenKeyDataEncrypted();
                        try
                        {
                            dataConverterForm.ShowDialog(ParentForm);
							// The converter form can request another wizard mode. That call is
							// recursive and runs while the key data is still open, and it repeats
							// the restriction check, Save and GenerateConfig before showing the
							// requested wizard.
							if (dataConverterForm.OpenWizard != null) ShowWizard(dataConverterForm.OpenWizard.Value);
						}
                        finally
                        {
                            connectorManager.Convertor.CloseKeyDataEncrypted();
                        }
						RefreshFormMenu();
                    }
                    else
                    {
                        var exchangeWizard = new ExchangeWizard(wizardMode, connectorManager);
                        exchangeWizard.ShowDialog(ParentForm);
						dataWereChanged = exchangeWizard.DataWereChanged;

						// When the exchange changed data, this connector is recorded under the
						// "LastUsedES" property through FormPlacementManager.
						if (dataWereChanged)
							InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, "LastUsedES", "MoneySx");
					}

					// The history view is refreshed after every successful config generation,
					// whether or not the user did anything in the wizard.
					RefreshHistory();

					if (dataWereChanged)
						RefreshDataInModules();
				}
                else
                {
                    if (category != null) MessageBox.Show(category.ToString());
                }
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}
        #endregion

		#region Private methods
		private void RefreshHistory()
		{
			logProtocolExplorer2.DataRefresh();
		}

		/// <summary>
		/// Enables the save button when events are enabled or force is true, and returns that same
		/// condition. It never disables the button; that happens only in ModuleControl_Load.
		/// Callers such as cbLogService_CheckedChanged use the return value to skip work that
		/// should happen only for user edits. The force parameter is not used by any caller in this
		/// file.
		/// </summary>
		private bool SaveEnable(bool force = false)
		{
			bool result = (eventsEnabled || force);
			if (result)
			{
				btnSaveChanges.Enabled = true;
			}
			return result;
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Colours a mapping cell white when its value is acceptable and light salmon when it is
		/// not. A null validValues leaves the cell style untouched. A list value is valid only if
		/// every element matches some row Key, so an empty list is valid. A string value is valid
		/// if it is empty or matches a Key. Any other value type becomes null through the "as" cast
		/// and counts as valid. Example: keys {"A","B"} and a cell with "C" give salmon, while a
		/// cell with "" stays white.
		/// </summary>
		private void DataGridViewCellValidDecorate(DataGridViewCellPaintingEventArgs e, List<DatabaseRow> validValues)
		{
			if (validValues != null)
			{
				bool valid = true;
				if (e.Value is DM.UIMappingHelper.DataGridViewContextMenuItemList<object>)
				{
					var cellObjects = e.Value as DM.UIMappingHelper.DataGridViewContextMenuItemList<object>;
					foreach (var cellValue in cellObjects)
						if (!validValues.Exists(item => item.Key == cellValue))
							valid = false;
				}else
				{
					var cellValue = e.Value as string;
					valid = string.IsNullOrEmpty(cellValue) || validValues.Exists(item => item.Key == cellValue);
				}
				// The background is set on e.CellStyle without setting e.Handled, so the grid
				// still paints the cell normally, using the adjusted colour.
				e.CellStyle.BackColor = valid ? Color.White : Color.LightSalmon;
			}
		}

		/// <summary>
		/// Fills every caption, label, tab and column header with localized text, sets up the
		/// history explorer, and finally turns on eventsEnabled.
		/// </summary>
		private void ModuleControl_Load(object sender, EventArgs e)
		{
			// These two lines must come first. Assigning Text below can raise TextChanged or
			// CheckedChanged handlers, and with eventsEnabled false their SaveEnable calls leave
			// the save button disabled.
			btnSaveChanges.Enabled = false;
			eventsEnabled = false;

			ulServer.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_SQLServer);
			tbServerName.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_SQLFullServer);
			tbInstanceName.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_InstanceName);
			ulLogin.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Login);
			rbWA.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_WAuthorization);
			rbSQL.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_SQLAuthorization);
			tbUID.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_SQLID);
			tbPassword.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_SQLPassword);
			ulStore.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MoneySxStore);
			tbDatabase.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MoneySxDB);
			ulExport.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Ex_MoneySxStore);
			tbExportUserID.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Ex_UserCode);
			tbExportSchemaKodCustommer.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Ex_SchemaCodeCustommer);
			tbExportSchemaKodOrder.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Ex_SchemaCodeOrder);
			btnFindDbMoneySx.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_FindMoneySxEshop);
			btnTestDbMoneySx.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_TestMoneySxEshop);
			lbZpristupneni.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_EshopContent);
			lbEShop.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Eshop);
			ulSizeToProperty.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_DelPackage);
			chbSizeToPropertyHeight.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Height);
			chbSizeToPropertyWidth.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Width);
			chbSizeToPropertyLength.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Length);
			chbSizeToPropertyWeight.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Weight);
			lbOrderDateTimeIgnoreTo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_LoadOrdersSinceSuffix);

			lblTabDesc.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_HeadLine);
			tpHeadLine.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_HeadLine);

			btnSaveChanges.Text = btnSaveChanges.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.Designer_GUI_Save);
			// The toolbar icons are loaded by the resource names "btnExport.Image" and
			// "btnImport.Image", which differ from the tsb control names. Renaming the resources
			// would make GetObject return null.
			this.tsbExport.Image = (Image)resources.GetObject("btnExport.Image");
			tsbExport.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.Designer_GUI_Export);
			this.tsbImport.Image = (Image)resources.GetObject("btnImport.Image");
			tsbImport.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.Designer_GUI_Import);
			grCommunication.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.DataConnectorModule_GUI_Tab_Communication);
			tpConnection.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_Communication);
			tpFlags.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_Flags);
			tpOwnFields.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.DataConnectorModule_GUI_Tab_OwnFields);
			tpPreferenceSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_OtherSettings);
			tpMappingVatRates.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_MappingVatRates);
			tpMappingPriceLists.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.DataConnectorModule_GUI_Tab_MappingPriceLists);
			tpMappingCountries.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.DataConnectorModule_GUI_Tab_MappingCountries);
			tpMappingCurrencies.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.DataConnectorModule_GUI_Tab_MappingCurrencies);
			tpImportSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_ImportSettings);
			tpExportSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_ExportSettings);
			tpHistory.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_History);

			ulMapSpec.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_MapSpecifications);
			lblCatalogueNumber.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_MapSpec_CatalogueNumber);
			lblEAN.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_MapSpec_EAN);
			lblISBN.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_MapSpec_ISBN);
			lblProductName.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_MapSpec_ProductName);
			lblProductDescription.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_MapSpec_ProductDescription);
			lblProductEnhancedDescription.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Tab_MapSpec_ProductEnhancedDescription);

			ulKategory.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Category);
			avleNewLevelParentLevel.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_CategoryFrom);
			cbPriceWithVat.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_PriceWithVat);
			chbCustomerAsFirm.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Ex_AddAsFirm);
			chbCurrencyToDefaultCurrency.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Ex_ToMainCurrency);
			cbLogService.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_LauncherLOG);
			grbObjednavky.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Orders);
			grbZbozi.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Catalogue);
			grbZakaznici.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Customers);
			grbPokrocileVolby.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_AdvancedOptions);
			lbAlternativy.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_AlternativeIndentifier);
			lbNahrady.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ReplacingIndetifier);
			lbDoplnky.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ExtensionIndentifier);
			lblAltCoupled.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ContainerKit);
			lblAltComponent.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ComponentOfKit);
			chbAltProductComponent.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ComponentOfSimilar);
			lblNahrCoupled.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ContainerKit);
			lblNahrComponent.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ComponentOfKit);
			chbNahrProductComponent.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ComponentOfSimilar);
			lblDoplCoupled.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ContainerKit);
			lblDoplComponent.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ComponentOfKit);
			chbDoplProductComponent.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ComponentOfSimilar);
			chbKatKeyRoot.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ProductKeyAsTop);
			ulKind.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_TypeOfCommodity);
			chbProductKeyElectornic.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ProductKeyElectornic);
			chbProductKeyService.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ProductKeyService);
			chbProductKeySeconhand.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ProductKeySeconhand);
			chbProductKeyReconditioned.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ProductKeyReconditioned);
			chbProductKeyDamaged.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ProductKeyDamaged);
			chbImageCategory.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ImageCategory);
			chbImageProduct.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ImageProduct);
			chbImageDBProduct.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ImageDBProduct);
			chbPrioritizeImageFromDB.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_PriorityImagesDB);
			ulFiles.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Attachments);
			lbFileDirectory.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_DirAttachments);
			lbFileDirectory2.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_DirAttachments);
			lbFileDirectoryDB.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_DBDirAttachments);
			chbAttachmentDBProduct.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_DBAttachmentExists);
			chbArdKeyCustomer.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Ex_CustommerKey);
			chbArdKeySendNews.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Ex_FillKeyCommercial);
			columnFlags.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Flags);
			columnMapFlags.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MapFlags);
			columnOwnFields.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.DataConnectorModule_GUI_Tab_GoodsOwnFields);
			columnMapOwnFields.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.DataConnectorModule_GUI_Tab_GoodsMapOwnFields);
			columnVatRate.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_VatRate);
			columnMapVatRate.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MapVatRate);
			columnPriceListName.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_PriceList);
			columnPriceListMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MapPriceList);
			columnCurrencyCode.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_CurrencyCode);
			columnCurrencyMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MapCurrency);
			columnCountryName.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_CountryName);
			columnCountryMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MapCountry);
			columnInshopDeliveryMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MapDelivery);
			columnMoneyS5DeliveryMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_DeliveryType);
			tpMappingDeliveries.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingDeliveries);
			lblDeliveryMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingDeliveriesHelp);
			lblPaymentMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingPaymentsHelp);
			lblLanguagesMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingLanguagesHelp);
			columnInshopPaymentMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MapPayment);
			columnMoneyS5PaymentMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_PaymentType);
			tpMapPayments.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingPayments);
			tpLanguages.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingLanguages);
			columnInshopLanguageMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_LanguageMapping);
			columnMoneyS5LanguageMap.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Language);
			lblVatRateMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingVatRatesHelp);
			lblPricelistMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingPricelistsHelp);
			lblCurrencyMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingCurrenciesHelp);
			lblCountryMappingInfo.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_MappingCountriesHelp);

			btnCatalogueSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ResetSchema);
			btnCustomerSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ResetSchema);
			btnOrderSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ResetSchema);
			btnOrderExportSchemaReset.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_ResetSchema);
			tbpImportSettingsOrders.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Orders);
			tbpImportSettingsCatalogue.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Catalogue);
			tbpImportSettingsCustomer.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Customers);
			tbpExportSettingsOrders.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Orders);
			tsbSetupWizard.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_Ex_ButtonEnabledExport);

			// The history explorer needs the language manager, database name and server before
			// RefreshHistory calls DataRefresh on it.
			logProtocolExplorer2.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
			logProtocolExplorer2.DBName = InstanceInfo.Infrastructure.WarehouseInfo.DBName;
			logProtocolExplorer2.SqlServer = InstanceInfo.Infrastructure.WarehouseInfo.DBServerName;

			if (connectorManager.Settings.ShowInfoForm)
				ShowSetupWizard();

			// From here on, user edits enable the save button through SaveEnable.
			eventsEnabled = true;
		}

        private void btnSelectLevel_Click(object sender, EventArgs e)
        {
            // Only category levels can be chosen as the parent. Cancelling returns null and keeps the
            // current selection.
            var parentLevel = CategorySelectorHelper.ShowDialog(new List<EnumLevelType>() {EnumLevelType.CATEGORY});
            if (parentLevel != null)
            {
                // Setting the text raises avleNewLevelParentLevel_TextChanged, which enables
                // saving and the unselect button, so no explicit SaveEnable call is needed here.
                this.avleNewLevelParentLevel.Text = parentLevel.Name;
                selectedLevel = parentLevel;
            }
        }

		private void cbUseSmartDetermineSex_CheckedChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}
		
		private void cbPriceWithVat_CheckedChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}	
		
		/// <summary>
		/// The unselect button is enabled only while a parent level is shown. When
		/// btnUnselectLevel_Click clears the text, this handler disables that button.
		/// </summary>
		private void avleNewLevelParentLevel_TextChanged(object sender, EventArgs e)
		{
			SaveEnable();
			btnUnselectLevel.Enabled = !string.IsNullOrEmpty(avleNewLevelParentLevel.Text);
		}

		private void avleOrderDescription_TextChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void tsbImport_Click(object sender, EventArgs e)
		{
			ShowWizard(WizardMode.Import);
		}

		private void tsbExport_Click(object sender, EventArgs e)
		{
			ShowWizard(WizardMode.Export);
		}

		private void tsbConvert_Click(object sender, EventArgs e)
		{
			ShowWizard(WizardMode.Convert);
		}

		/// <summary>
		/// Only the Control modifier is tested, so Ctrl+Shift+S also saves. Save runs even before
		/// load has finished, because eventsEnabled is not checked.
		/// </summary>
		private void AnyKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.S)
				Save();
		}

		private void btnSaveChanges_Click(object sender, EventArgs e)
		{
			Save();
		}

		/// <summary>
		/// After an edit, the cell value is converted to a string with every ';' removed; for
		/// example, "a;b;c" becomes "abc". Non-string values therefore end up stored as strings.
		/// Exceptions are logged and swallowed, so a failed edit does not interrupt the grid.
		/// </summary>
		private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				if (sender is DataGridView && (sender as DataGridView).CurrentCell != null && (sender as DataGridView).CurrentCell.Value != null)
				{
					(sender as DataGridView).CurrentCell.Value = (sender as DataGridView).CurrentCell.Value.ToString().Replace(";", "");
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}

		private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			SaveEnable();
		}

		/// <summary>
		/// Validates the price list mapping against validPrices. When that list is null, the cells
		/// are not coloured.
		/// </summary>
		private void dgvPriceLists_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			DataGridViewCellValidDecorate(e, validPrices);
		}

		private void dgvVatRates_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			DataGridViewCellValidDecorate(e, validVatRates);
		}
		
		/// <summary>
		/// Asks for confirmation when the user unchecks the log service option. Answering No checks
		/// the box again, which re-enters this handler with Checked true and therefore raises no
		/// second prompt. During load, SaveEnable returns false and no prompt appears.
		/// </summary>
		private void cbLogService_CheckedChanged(object sender, EventArgs e)
		{
			if (SaveEnable())
			{
				var checkBox = (CheckBox)sender;
				if (!checkBox.Checked)
				{
					if (MessageBox.Show(
						InstanceInfo.Infrastructure.LanguageManager.GetString(LanguagePhrases.MoneySxConnector_GUI_LauncherLOG_Msg),
						"Log service",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning) == DialogResult.No) checkBox.Checked = true;
				}
			}
		}

		private void cbSetDeliveryAddressInOrder_CheckedChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void cmbAgenda_SelectedIndexChanged(object sender, EventArgs e)
		{
			SaveEnable();
			// Changing the selection also rebuilds the form menu through RefreshFormMenu, in
			// addition to enabling save.
			RefreshFormMenu();
		}

		/// <summary>
		/// Fills the control's own ClientRectangle, not just the sender panel's area, with the
		/// theme gradient for FormPanelBackground. The using block disposes the brush after each
		/// paint.
		/// </summary>
		private void pnlClientArea_Paint(object sender, PaintEventArgs e)
		{
			var colorElement = ThemeColorManager.GetColorElementData(ColorElement.FormPanelBackground);

			using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, colorElement.FirstColor, colorElement.SecondColor, colorElement.GradientAngle))
			{
				e.Graphics.FillRectangle(brush, ClientRectangle);
			}
		}
		#endregion

		private void txbPassword_TextChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void chbProductParameterAsSelectable_CheckedChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void cmbOrderingLevels_SelectedIndexChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void stw_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			SaveEnable();
		}

		private void txbDeliveryAddressItemDescription_TextChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void rdbState_CheckedChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void aleCustomerMoneyCategory_TextChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void chbUseDiscountAsAction_CheckedChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void cbItemsInSetAsItemsInOrder_CheckedChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void nupDefaultAmountInStore_ValueChanged(object sender, EventArgs e)
		{
			SaveEnable();
		}

		private void btnCatalogueSchemaReset_Click(object sender, EventArgs e)
		{
			// Sets every entry of the catalogue schema widget to the "Always" item. The three
			// handlers below do the same for the customer, order import and order export schemas.
			stwCatalogue.SetToAll(new DM.UIMappingHelper.ItemObject("Always"));
		}

		private void btnCustomerSchemaReset_Click(object sender, EventArgs e)
		{
			stwCustomer.SetToAll(new DM.UIMappingHelper.ItemObject("Always"));
		}

		private void btnOrderSchemaReset_Click(object sender, EventArgs e)
		{
			stwOrders.SetToAll(new DM.UIMappingHelper.ItemObject("Always"));
		}

		private void btnOrderExportSchemaReset_Click(object sender, EventArgs e)
		{
			stwOrdersExport.SetToAll(new DM.UIMappingHelper.ItemObject("Always"));
		}

        /// <summary>
        /// Setting Text to null clears the parent level. Through
        /// avleNewLevelParentLevel_TextChanged, this also disables this button and enables save.
        /// </summary>
        private void btnUnselectLevel_Click(object sender, EventArgs e)
        {
            this.avleNewLevelParentLevel.Text = null;
            this.selectedLevel = null;
            SaveEnable();
        }

		private void tsbSetupWizard_Click(object sender, EventArgs e)
		{
			ShowSetupWizard();
		}

		private void ShowSetupWizard()
		{
		}

		/// <summary>
		/// Opens the database finder pre-filled with the current connection fields and copies its
		/// results back only when the dialog returns OK. Cancelling leaves every field unchanged.
		/// </summary>
		private void btnFindDBMoney_Click(object sender, EventArgs e)
		{
			var dlg = new MoneySxFinderForm {
				Settings_SQLServerName = tbServerName.Text,
				Settings_SQLInstanceName = tbInstanceName.Text,
				Settings_SQLLocalAtribute = SQLLocalServerAtribute,
				Settings_SQLAuthorization = rbSQL.Checked,
				Settings_SQLID = tbUID.Text,
				Settings_SQLPassword = tbPassword.Text,
				Settings_SQLDB = tbDatabase.Text
			};
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				tbServerName.Text = dlg.Settings_SQLServerName;
				tbInstanceName.Text = dlg.Settings_SQLInstanceName;
				SQLLocalServerAtribute = dlg.Settings_SQLLocalAtribute;
				// The login and password boxes are enabled explicitly to match the chosen
				// authentication, mirroring rbWA_CheckedChanged: enabled for SQL authentication
				// and disabled for Windows authentication.
				if (dlg.Settings_SQLAuthorization)
				{
					rbSQL.Checked = true;
					tbUID.Enabled = true;
					tbPassword.Enabled = true;
				}
				else
				{
					rbWA.Checked = true;
					tbUID.Enabled = false;
					tbPassword.Enabled = false;
				}
				tbUID.Text = dlg.Settings_SQLID;
				tbPassword.Text = dlg.Settings_SQLPassword;
				tbDatabase.Text = dlg.Settings_SQLDB;

				// This runs after all fields have been assigned, because ReloadEShopNames reads
				// them to connect. Text changes made by the assignments above may clear the list
				// first.
				ReloadEShopNames();

				SaveEnable();
			}
		}

		/// <summary>
		/// Reads rbSQL rather than rbWA, which gives the same result because the two options are
		/// exclusive. Changing the authentication makes the loaded eshop list stale, so it is
		/// cleared.
		/// </summary>
		private void rbWA_CheckedChanged(object sender, EventArgs e)
		{
			if (rbSQL.Checked)
			{
				tbUID.Enabled = true;
				tbPassword.Enabled = true;
			}
			else
			{
				tbUID.Enabled = false;
				tbPassword.Enabled = false;
			}
			CleanEshopNames();
			SaveEnable();
		}

		/// <summary>
		/// Any edit to a connection field clears the eshop list, because it may no longer match the
		/// new server or database.
		/// </summary>
		private void SQL_TextChanged(object sender, EventArgs e)
		{
			CleanEshopNames();
			SaveEnable();
		}

		/// <summary>
		/// BeginUpdate and EndUpdate suspend combo redrawing while the items are cleared. The
		/// finally block makes sure redrawing resumes even if Clear throws.
		/// </summary>
		private void CleanEshopNames()
		{
			cmbEshopName.BeginUpdate();
			try
			{
				cmbEshopName.Items.Clear();
			}
			finally
			{
				cmbEshopName.EndUpdate();
			}
		}

		/// <summary>
		/// Reloads the eshop list from the database and selects the stored eShopGUID, or the first
		/// entry if that GUID is not found. The list is cleared first, so it stays empty when a
		/// precondition fails or the query throws.
		/// </summary>
		private void ReloadEShopNames()
		{
			CleanEshopNames();
			// A query is attempted only if the full server name and the database are filled in,
			// and either Windows authentication is chosen or both login and password are
			// non-empty. Example: SQL authentication with an empty password skips the query, and
			// ConnectedToMoneyDB keeps its previous value.
			if (!string.IsNullOrEmpty(getGUI_SQLFullName()) &&
				!string.IsNullOrEmpty(tbDatabase.Text) &&
				((!rbWA.Checked && !string.IsNullOrEmpty(tbPassword.Text) &&
				  !string.IsNullOrEmpty(tbUID.Text)) || rbWA.Checked))
			{
				try
				{
					eShopGUIDs = MoneySxAccess.GetEShopGUIDs(tbDatabase.Text, getGUI_SQLFullName(), rbWA.Checked, tbPassword.Text,
															   tbUID.Text);
					cmbEshopName.BeginUpdate();
					try
					{
						bool set = false;
						foreach (MoneySxeShopGUID guid in eShopGUIDs)
						{
							cmbEshopName.Items.Add(guid);
							// If several entries share the stored GUID, the last one added stays
							// selected.
							if (eShopGUID == guid.GUID)
							{
								set = true;
								cmbEshopName.SelectedItem = guid;
							}
						}
						// When the stored GUID is not in the list, the first entry is selected,
						// its GUID and name replace the stored ones, and saving is enabled,
						// because the settings have effectively changed.
						if (!set)
						{
							if (cmbEshopName.Items.Count > 0)
							{
								cmbEshopName.SelectedIndex = 0;
								eShopGUID = ((MoneySxeShopGUID)cmbEshopName.SelectedItem).GUID;
								eShopName = ((MoneySxeShopGUID)cmbEshopName.SelectedItem).Name;
								SaveEnable();
							}
						}
						// An empty result selects nothing and leaves ConnectedToMoneyDB unchanged.
						// A null result makes the foreach above throw, which ends in the catch
						// block with ConnectedToMoneyDB set to false.
						if (eShopGUIDs != null && eShopGUIDs.Count > 0)
							ConnectedToMoneyDB = true;
					}
					finally
					{
						cmbEshopName.EndUpdate();
					}
				}
				catch (Exception)
				{
					ConnectedToMoneyDB = false;
				}
			}
		}

		/// <summary>
		/// The connection test is a full reload of the eshop list. It succeeds when the combo fills
		/// and ConnectedToMoneyDB becomes true.
		/// </summary>
		private void btnTestDBMoney_Click(object sender, EventArgs e)
		{
			ReloadEShopNames();
		}

	}
}
