/*
 * Copies the MoneySxConnector settings between connectorManager.Settings and the controls and
 * backing members of this settings page, in both directions. LoadSettings fills text boxes, check
 * boxes, radio pairs and combo boxes from the stored values, building each combo's option list in
 * code. While it runs, eventsEnabled is off. The schema tree views are filled only on the first
 * successful load, which isSettingsLoaded records. Save reads the same controls and members back,
 * collects the grid mappings, settles the category level with a fallback, writes the import and
 * export schemas and then persists the settings and applies the SQL configuration.
 * RefreshDataInModules asks four other modules, by GUID, to run their Refresh method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Sdk.Sfc;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// Resolved through InstanceInfo.Infrastructure on every access and used only to build the
        /// localized labels of the mapping combos below.
        /// </summary>
        private Quaretix.InShop.Designer.Languages.LanguageManager LanguageManager { get { return InstanceInfo.Infrastructure.LanguageManager; } }

        #region Public Methods

        /// <summary>
        /// Can be called more than once. Values are rewritten each time, but the schema trees are
        /// filled only on the first successful call. The save button is disabled first because the
        /// controls are about to match the stored settings exactly.
        /// </summary>
        public void LoadSettings()
        {
            //byla vinna metoda pro zamezeni vzniku zbytecnejch eventu (napr. checked changed)
            btnSaveChanges.Enabled = false;
            // The finally block turns events back on even if a step throws, so a failed load never
            // leaves the page with events off. The save button stays disabled in that case.
            eventsEnabled = false;
            try
            {
                tbServerName.Text = connectorManager.Settings.SQLServerName;
                tbInstanceName.Text = connectorManager.Settings.SQLInstanceName;
                SQLLocalServerAtribute = connectorManager.Settings.SQLLocalAtribute;

                // With SQL authentication the login and password boxes are editable, and with
                // Windows authentication they are greyed out. Their text is loaded below in both
                // cases, so switching back to SQL authentication shows the stored credentials.
                if (connectorManager.Settings.SQLAuthorization)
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
                tbUID.Text = connectorManager.Settings.SQLID;
                tbPassword.Text = connectorManager.Settings.SQLPassword;
                tbDatabase.Text = connectorManager.Settings.SQLDB;

                tbExportUserID.Text = connectorManager.Settings.ExportUserID;
                tbExportSchemaKodCustommer.Text = connectorManager.Settings.ExportSchemaKodCustommer;
                tbExportSchemaKodOrder.Text = connectorManager.Settings.ExportSchemaKodOrder;
                // These keys go into backing members rather than straight into controls, and Save
                // writes the same members back. The matching Use flags and combo enabled states
                // are loaded further down.
                AdrKeyCustomer = connectorManager.Settings.AdrKeyCustomer;
                AdrKeySendNews = connectorManager.Settings.AdrKeySendNews;
                KatKeyRoot = connectorManager.Settings.KatKeyRoot;
                ProductKeyElectornic = connectorManager.Settings.ProductKeyElectornic;
                ProductKeyService = connectorManager.Settings.ProductKeyService;
                ProductKeySeconhand = connectorManager.Settings.ProductKeySeconhand;
                ProductKeyReconditioned = connectorManager.Settings.ProductKeyReconditioned;
                ProductKeyDamaged = connectorManager.Settings.ProductKeyDamaged;
                eShopName = connectorManager.Settings.eShopName;
                eShopGUID = connectorManager.Settings.eShopGUID;
                // The e-shop names are reloaded only when a GUID is stored. With an empty GUID
                // this step is skipped and only eShopName keeps the stored text.
                if (!string.IsNullOrEmpty(eShopGUID))
                {
                    ReloadEShopNames();
                }

                dtpOrderDateTimeIgnoreTo.Value = connectorManager.Settings.OrderDateTimeIgnoreTo;

                cbPriceWithVat.Checked = connectorManager.Settings.UsePriceWithVat;
                chbCustomerAsFirm.Checked = connectorManager.Settings.OrderCustomerAsFirm;
                chbCurrencyToDefaultCurrency.Checked = connectorManager.Settings.OrderCurrencyToDefaultCurrency;

                chbImageCategory.Checked = connectorManager.Settings.ImportCategoryImg;
                txtImageCategoryFolder.Text = connectorManager.Settings.SourceFileLocationImgCategory;
                // SetAccessFolderBtn takes an array of check boxes, so one folder box and button
                // can depend on several options. The database folder below depends on both the
                // image and the attachment option.
                SetAccessFolderBtn(new[] { chbImageCategory }, txtImageCategoryFolder, btnImageCategoryFolder);

                chbImageProduct.Checked = connectorManager.Settings.ImportProductImg;
                txtImageProductFolder.Text = connectorManager.Settings.SourceFileLocationImgProduct;
                SetAccessFolderBtn(new[] { chbImageProduct }, txtImageProductFolder, btnImageProductFolder);

                chbImageDBProduct.Checked = connectorManager.Settings.ImportProductImgDB;
                chbAttachmentDBProduct.Checked = connectorManager.Settings.ImportProductAttachmentDB;
                txtDBProductFolder.Text = connectorManager.Settings.SourceFileLocationFromDB;
                SetAccessFolderBtn(new[] { chbImageDBProduct,chbAttachmentDBProduct }, txtDBProductFolder, btnDBProductFolder);

                // The prioritize option can be used only when database images are imported. Its
                // checked state is still loaded even while it is disabled, so a stored true
                // survives here and Save writes it back unchanged.
                if (chbImageDBProduct.Checked)
                    chbPrioritizeImageFromDB.Enabled = true;
                else
                    chbPrioritizeImageFromDB.Enabled = false;
                chbPrioritizeImageFromDB.Checked = connectorManager.Settings.PrioritizeImageFromDB;

                // Each pair is set from one boolean, with the component button given its negation.
                // Exactly one button of each pair ends up checked whatever the stored value is.
                rbAltCoupled.Checked = connectorManager.Settings.AlternativaIsCoupled;
                rbAltComponent.Checked = !connectorManager.Settings.AlternativaIsCoupled;

                rbDoplCoupled.Checked = connectorManager.Settings.DoplnekIsCoupled;
                rbDoplComponent.Checked = !connectorManager.Settings.DoplnekIsCoupled;

                rbNahrCoupled.Checked = connectorManager.Settings.NahradaIsCoupled;
                rbNahrComponent.Checked = !connectorManager.Settings.NahradaIsCoupled;

                // The first value of each row is the code kept in the settings, and the second is
                // the label shown to the user. rows1 serves the three coupled combos and rows2 the
                // three component combos. These labels are fixed Czech text, not taken from
                // LanguageManager, and each list instance is shared by several combos.
                List<DatabaseRow> rows1 = new List<DatabaseRow>();
                rows1.Add(new DatabaseRow("dop", "doporučené"));
                rows1.Add(new DatabaseRow("dopEx", "zvlášť doporučené"));
                rows1.Add(new DatabaseRow("alt", "alternativní"));
                rows1.Add(new DatabaseRow("skup", "skupinové"));
                List<DatabaseRow> rows2 = new List<DatabaseRow>();
                rows2.Add(new DatabaseRow("konf", "konfigovatelná"));
                rows2.Add(new DatabaseRow("nekonf", "nekonfigurovatelná"));


                // ReloadCmbSimpleDatabaseRow is given the option rows, the stored key and the
                // combo. Its return value becomes the backing member, and Save later reads that
                // member, not the combo.
                KeyAltCoupled = this.ReloadCmbSimpleDatabaseRow(rows1, connectorManager.Settings.KeyAltCoupled, cmbAltCoupled);
                KeyAltComponent = this.ReloadCmbSimpleDatabaseRow(rows2, connectorManager.Settings.KeyAltComponent, cmbAltComponent);

                KeyDoplCoupled = this.ReloadCmbSimpleDatabaseRow(rows1, connectorManager.Settings.KeyDoplCoupled, cmbDoplCoupled);
                KeyDoplComponent = this.ReloadCmbSimpleDatabaseRow(rows2, connectorManager.Settings.KeyDoplComponent, cmbDoplComponent);

                KeyNahrCoupled = this.ReloadCmbSimpleDatabaseRow(rows1, connectorManager.Settings.KeyNahrCoupled, cmbNahrCoupled);
                KeyNahrComponent = this.ReloadCmbSimpleDatabaseRow(rows2, connectorManager.Settings.KeyNahrComponent, cmbNahrComponent);

                chbAltProductComponent.Checked = connectorManager.Settings.UseAltProductAsComponent;
                chbDoplProductComponent.Checked = connectorManager.Settings.UseDoplProductAsComponent;
                chbNahrProductComponent.Checked = connectorManager.Settings.UseNahrProductAsComponent;

                // These rows offer the code columns a catalogue number, EAN or ISBN can be mapped
                // to. The stored value is the column name in the first argument, and the second
                // argument is a localized label.
                List<DatabaseRow> rows = new List<DatabaseRow>();
                rows.Add(new DatabaseRow("Kod", LanguageManager.GetString(StringId.ClassificationColumnCode)));
                rows.Add(new DatabaseRow("Katalog", LanguageManager.GetString(StringId.ClassificationColumnCatNum)));
                rows.Add(new DatabaseRow("CarovyKod", LanguageManager.GetString(StringId.ClassificationColumnBarcode)));
                rows.Add(new DatabaseRow("PLU", LanguageManager.GetString(StringId.ClassificationColumnPLU)));
                MapCatalogueNumber = this.ReloadCmbSimpleDatabaseRow(rows, connectorManager.Settings.MapCatalogueNumber, cmbCatalogueNumber);
                MapEAN = this.ReloadCmbSimpleDatabaseRow(rows, connectorManager.Settings.MapEAN, cmbEAN);
                MapISBN = this.ReloadCmbSimpleDatabaseRow(rows, connectorManager.Settings.MapISBN, cmbISBN);

                // The description labels come from format strings filled with the index 1, 2 or 3.
                // For example, the BasicParamsDescriptionLongX text with 2 gives the label for
                // Popis2. The same list backs the name, description and enhanced description
                // combos.
                List<DatabaseRow> longText_60rows = new List<DatabaseRow>();
                longText_60rows.Add(new DatabaseRow("Nazev", LanguageManager.GetString(StringId.BasicParamsNameLong)));
                longText_60rows.Add(new DatabaseRow("HtmlPopis1", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionShortXBig), 1)));
                longText_60rows.Add(new DatabaseRow("HtmlPopis2", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionShortXBig), 2)));
                longText_60rows.Add(new DatabaseRow("HtmlPopis3", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionShortXBig), 3)));
                longText_60rows.Add(new DatabaseRow("HtmlPopis1_Popis", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionShortXSmall), 1)));
                longText_60rows.Add(new DatabaseRow("HtmlPopis2_Popis", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionShortXSmall), 2)));
                longText_60rows.Add(new DatabaseRow("HtmlPopis3_Popis", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionShortXSmall), 3)));
                longText_60rows.Add(new DatabaseRow("Popis1", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionLongX), 1)));
                longText_60rows.Add(new DatabaseRow("Popis2", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionLongX), 2)));
                longText_60rows.Add(new DatabaseRow("Popis3", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionLongX), 3)));
                longText_60rows.Add(new DatabaseRow("Popis1_Popis", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionLongX1), 1)));
                longText_60rows.Add(new DatabaseRow("Popis2_Popis", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionLongX1), 2)));
                longText_60rows.Add(new DatabaseRow("Popis3_Popis", string.Format(LanguageManager.GetString(StringId.BasicParamsDescriptionLongX1), 3)));
                longText_60rows.Add(new DatabaseRow("Poznamka", LanguageManager.GetString(StringId.ProductAdditionalInfo)));
                MapProductName = this.ReloadCmbSimpleDatabaseRow(longText_60rows, connectorManager.Settings.MapProductName, cmbProductName);
                MapProductDescription = this.ReloadCmbSimpleDatabaseRow(longText_60rows, connectorManager.Settings.MapProductDescription, cmbProductDescription);
                MapProductEnhancedDescription = this.ReloadCmbSimpleDatabaseRow(longText_60rows, connectorManager.Settings.MapProductEnhancedDescription, cmbProductEnhancedDescription);

                List<DatabaseRow> iXProps = new List<DatabaseRow>();
                // The list is rebuilt from the current business properties on every load, so the
                // options follow properties added or removed since the last load.
                foreach (Property prop in InstanceInfo.Infrastructure.BusinessCore.GetProperties(true))
                {
                    if (prop.Type == (short)EnumPropertyType.NUMERIC || prop.Type == (short)EnumPropertyType.STRING)
                    {
                        // The key is the type number, an underscore and the property's UniqueID. For
                        // example, a numeric property with UniqueID "17" gives "2_17". The
                        // saved size and weight mappings hold these strings, so changing the
                        // format changes what is stored. Only numeric and text properties are
                        // offered.
                        iXProps.Add(new DatabaseRow(prop.Type + "_" + prop.UniqueID, prop.Name));
                    }
                }

                // All four size and weight combos share the same property list and can each point
                // at any numeric or text property.
                MapSizeToPropertyHeight = this.ReloadCmbSimpleDatabaseRow(iXProps, connectorManager.Settings.MapSizeToPropertyHeight, cmbSizeToPropertyHeight);
                MapSizeToPropertyWidth = this.ReloadCmbSimpleDatabaseRow(iXProps, connectorManager.Settings.MapSizeToPropertyWidth, cmbSizeToPropertyWidth);
                MapSizeToPropertyLength = this.ReloadCmbSimpleDatabaseRow(iXProps, connectorManager.Settings.MapSizeToPropertyLength, cmbSizeToPropertyLength);
                MapSizeToPropertyWeight = this.ReloadCmbSimpleDatabaseRow(iXProps, connectorManager.Settings.MapSizeToPropertyWeight, cmbSizeToPropertyWeight);

                // For each optional key or size mapping, the check box is set from its Use flag
                // and the combo's enabled state is set directly to match it. A combo therefore
                // starts greyed out exactly when its option is off.
                chbArdKeyCustomer.Checked = connectorManager.Settings.UseAdrKeyCustomer;
                cmbArdKeyCustomer.Enabled = chbArdKeyCustomer.Checked;
                chbArdKeySendNews.Checked = connectorManager.Settings.UseAdrKeySendNews;
                cmbArdKeySendNews.Enabled = chbArdKeySendNews.Checked;
                chbKatKeyRoot.Checked = connectorManager.Settings.UseKatKeyRoot;
                cmbKatKeyRoot.Enabled = chbKatKeyRoot.Checked;
                chbProductKeyElectornic.Checked = connectorManager.Settings.UseProductKeyElectornic;
                cmbProductKeyElectornic.Enabled = chbProductKeyElectornic.Checked;
                chbProductKeyService.Checked = connectorManager.Settings.UseProductKeyService;
                cmbProductKeyService.Enabled = chbProductKeyService.Checked;
                chbProductKeySeconhand.Checked = connectorManager.Settings.UseProductKeySeconhand;
                cmbProductKeySeconhand.Enabled = chbProductKeySeconhand.Checked;
                chbProductKeyReconditioned.Checked = connectorManager.Settings.UseProductKeyReconditioned;
                cmbProductKeyReconditioned.Enabled = chbProductKeyReconditioned.Checked;
                chbProductKeyDamaged.Checked = connectorManager.Settings.UseProductKeyDamaged;
                cmbProductKeyDamaged.Enabled = chbProductKeyDamaged.Checked;

                chbSizeToPropertyHeight.Checked = connectorManager.Settings.UseMapSizeToPropertyHeight;
                cmbSizeToPropertyHeight.Enabled = chbSizeToPropertyHeight.Checked;
                chbSizeToPropertyWidth.Checked = connectorManager.Settings.UseMapSizeToPropertyWidth;
                cmbSizeToPropertyWidth.Enabled = chbSizeToPropertyWidth.Checked;
                chbSizeToPropertyLength.Checked = connectorManager.Settings.UseMapSizeToPropertyLength;
                cmbSizeToPropertyLength.Enabled = chbSizeToPropertyLength.Checked;
                chbSizeToPropertyWeight.Checked = connectorManager.Settings.UseMapSizeToPropertyWeight;
                cmbSizeToPropertyWeight.Enabled = chbSizeToPropertyWeight.Checked;

                // The schema trees are filled only once per control. Later calls to LoadSettings
                // keep whatever state the trees already hold and do not read the schemas again.
                if (!isSettingsLoaded)
                {
                    importSchemaSetuperUIHelper.FillDropDownTreeView(stwCatalogue, connectorManager.CatalogueImportSchemaPath);
                    importSchemaSetuperUIHelper.FillDropDownTreeView(stwCustomer, connectorManager.CustomerImportSchemaPath);
                    importSchemaSetuperUIHelper.FillDropDownTreeView(stwOrders, connectorManager.OrdersImportSchemaPath);
                    importSchemaSetuperUIHelper.FillDropDownTreeView(stwStoreStates, connectorManager.StoreStatesImportSchemaPath);

                    // The orders export tree is fed the transfer rule object with ID "Orders".
                    // Save writes that same object back.
                    exportSchemaSetuperUIHelper.FillDropDownTreeView(stwOrdersExport, connectorManager.Setuper.TransferRulesSetting.GetObjectByID("Orders"));
                }

                // selectedLevel is looked up by external ID only when a level is stored. If none
                // is stored, it keeps the value it already had, which may be null.
                if (!string.IsNullOrEmpty(connectorManager.Settings.Level))
                    selectedLevel = InstanceInfo.Infrastructure.BusinessCore.GetLevelByExternalID(connectorManager.Settings.Level);

                // With no level selected, the text box is left empty rather than showing a name.
                avleNewLevelParentLevel.Text = (selectedLevel == null) ? string.Empty : selectedLevel.Name;

                RefreshFormMenu();

                // This is set only after every step above has succeeded. If an exception occurs
                // first, the flag stays false and the next load tries to fill the schema trees
                // again.
                isSettingsLoaded = true;
            }
            finally
            {
                eventsEnabled = true;
            }
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Writes every value LoadSettings reads and also the grid mappings, which are not loaded
        /// in this method. The settings are persisted only at the end, after the schemas, so any
        /// failure on the way leaves the stored settings file unchanged and the save button
        /// enabled.
        /// </summary>
        private void Save()
        {
            connectorManager.Settings.SQLServerName = tbServerName.Text;
            connectorManager.Settings.SQLInstanceName = tbInstanceName.Text;
            connectorManager.Settings.SQLLocalAtribute = SQLLocalServerAtribute;
            connectorManager.Settings.SQLAuthorization = rbSQL.Checked;
            connectorManager.Settings.SQLID = tbUID.Text;
            connectorManager.Settings.SQLPassword = tbPassword.Text;
            connectorManager.Settings.SQLDB = tbDatabase.Text;

            connectorManager.Settings.ExportUserID = tbExportUserID.Text;
            connectorManager.Settings.ExportSchemaKodCustommer = tbExportSchemaKodCustommer.Text;
            connectorManager.Settings.ExportSchemaKodOrder = tbExportSchemaKodOrder.Text;

            connectorManager.Settings.eShopName = eShopName;
            connectorManager.Settings.eShopGUID = eShopGUID;

            // The delivery, payment and language grids are read without a row type, unlike the
            // flag and own field grids further down.
            connectorManager.Settings.DeliveryMethodsMapping = UIMappingHelper.GetMappingValues(dgvDeliveryMethods);
            connectorManager.Settings.PaymentsMapping = UIMappingHelper.GetMappingValues(dgvPaymentMethods);
            connectorManager.Settings.LanguagesMapping = UIMappingHelper.GetMappingValues(dgvLanguages);

            // Only the date part is kept, so a picker value of 14:30 on a given day is stored as
            // midnight of that day.
            connectorManager.Settings.OrderDateTimeIgnoreTo = dtpOrderDateTimeIgnoreTo.Value.Date;
            connectorManager.Settings.UsePriceWithVat = cbPriceWithVat.Checked;
            connectorManager.Settings.OrderCustomerAsFirm = chbCustomerAsFirm.Checked;
            connectorManager.Settings.OrderCurrencyToDefaultCurrency = chbCurrencyToDefaultCurrency.Checked;
            // The flag is cleared on every save, so after Save it is always false, whatever it was
            // before.
            if (connectorManager.Settings.WithAlreadyExportedOrders)
            {
                connectorManager.Settings.WithAlreadyExportedOrders = false;
            }

            // Each Use flag and its key are saved independently, so a chosen key is kept even
            // while its check box is off and comes back when the box is ticked again.
            connectorManager.Settings.UseKatKeyRoot = chbKatKeyRoot.Checked;
            connectorManager.Settings.KatKeyRoot = KatKeyRoot;

            connectorManager.Settings.UseProductKeyElectornic = chbProductKeyElectornic.Checked;
            connectorManager.Settings.ProductKeyElectornic = ProductKeyElectornic;

            connectorManager.Settings.UseProductKeyService = chbProductKeyService.Checked;
            connectorManager.Settings.ProductKeyService = ProductKeyService;

            connectorManager.Settings.UseProductKeySeconhand = chbProductKeySeconhand.Checked;
            connectorManager.Settings.ProductKeySeconhand = ProductKeySeconhand;

            connectorManager.Settings.UseProductKeyReconditioned = chbProductKeyReconditioned.Checked;
            connectorManager.Settings.ProductKeyReconditioned = ProductKeyReconditioned;

            connectorManager.Settings.UseProductKeyDamaged = chbProductKeyDamaged.Checked;
            connectorManager.Settings.ProductKeyDamaged = ProductKeyDamaged;


            connectorManager.Settings.UseMapSizeToPropertyHeight = chbSizeToPropertyHeight.Checked;
            connectorManager.Settings.MapSizeToPropertyHeight = MapSizeToPropertyHeight;
             connectorManager.Settings.UseMapSizeToPropertyWidth = chbSizeToPropertyWidth.Checked;
            connectorManager.Settings.MapSizeToPropertyWidth = MapSizeToPropertyWidth;
            connectorManager.Settings.UseMapSizeToPropertyLength = chbSizeToPropertyLength.Checked;
            connectorManager.Settings.MapSizeToPropertyLength = MapSizeToPropertyLength;
            connectorManager.Settings.UseMapSizeToPropertyWeight = chbSizeToPropertyWeight.Checked;
            connectorManager.Settings.MapSizeToPropertyWeight = MapSizeToPropertyWeight;

            // Only the coupled button of each pair is stored. The component button is restored on
            // load as its negation.
            connectorManager.Settings.AlternativaIsCoupled = rbAltCoupled.Checked;
            connectorManager.Settings.DoplnekIsCoupled = rbDoplCoupled.Checked;
            connectorManager.Settings.NahradaIsCoupled = rbNahrCoupled.Checked;

            connectorManager.Settings.KeyAltCoupled = KeyAltCoupled;
            connectorManager.Settings.KeyAltComponent = KeyAltComponent;

            connectorManager.Settings.KeyDoplCoupled = KeyDoplCoupled;
            connectorManager.Settings.KeyDoplComponent = KeyDoplComponent;

            connectorManager.Settings.KeyNahrCoupled = KeyNahrCoupled;
            connectorManager.Settings.KeyNahrComponent = KeyNahrComponent;

            connectorManager.Settings.UseAltProductAsComponent = chbAltProductComponent.Checked;
            connectorManager.Settings.UseDoplProductAsComponent = chbDoplProductComponent.Checked;
            connectorManager.Settings.UseNahrProductAsComponent = chbNahrProductComponent.Checked;

            connectorManager.Settings.MapCatalogueNumber = MapCatalogueNumber;
            connectorManager.Settings.MapEAN = MapEAN;
            connectorManager.Settings.MapISBN = MapISBN;

            connectorManager.Settings.MapProductName = MapProductName;
            connectorManager.Settings.MapProductDescription = MapProductDescription;
            connectorManager.Settings.MapProductEnhancedDescription = MapProductEnhancedDescription;

            connectorManager.Settings.ImportCategoryImg = chbImageCategory.Checked;
            connectorManager.Settings.SourceFileLocationImgCategory = txtImageCategoryFolder.Text;

            connectorManager.Settings.ImportProductImg = chbImageProduct.Checked;
            connectorManager.Settings.SourceFileLocationImgProduct = txtImageProductFolder.Text;

            connectorManager.Settings.ImportProductImgDB = chbImageDBProduct.Checked;
            connectorManager.Settings.ImportProductAttachmentDB = chbAttachmentDBProduct.Checked;
            connectorManager.Settings.SourceFileLocationFromDB = txtDBProductFolder.Text;
            connectorManager.Settings.PrioritizeImageFromDB = chbPrioritizeImageFromDB.Checked;

            connectorManager.Settings.UseAdrKeyCustomer = chbArdKeyCustomer.Checked;
            connectorManager.Settings.AdrKeyCustomer = AdrKeyCustomer;
            connectorManager.Settings.UseAdrKeySendNews = chbArdKeySendNews.Checked;
            connectorManager.Settings.AdrKeySendNews = AdrKeySendNews;

            // These two grids are read with DatabaseRow as the row type, while the grids before
            // and after are read without one.
            connectorManager.Settings.FlagsMapping = UIMappingHelper.GetMappingValues(dgvFlags, typeof(DatabaseRow));
            connectorManager.Settings.OwnFieldsMapping = UIMappingHelper.GetMappingValues(dgvOwnFields, typeof(DatabaseRow));

            connectorManager.Settings.VatRateMapping = UIMappingHelper.GetMappingValues(dgvVatRates);
            connectorManager.Settings.PriceListMapping = UIMappingHelper.GetMappingValues(dgvPriceLists);
            connectorManager.Settings.CurrencyMapping = UIMappingHelper.GetMappingValues(dgvCurrencies);
            connectorManager.Settings.CountryMapping = UIMappingHelper.GetMappingValues(dgvCountries);

            // If no level was chosen, the level found by the external ID
            // "MAINCATEGORIZATION_LEVEL" is used. If that lookup fails, the level is cleared and
            // the type is set to CATEGORY. LevelType is always stored as the enum's integer value
            // written as a string.
            if (selectedLevel == null)
            {
                Level mainCatLevel = InstanceInfo.Infrastructure.BusinessCore.GetLevelByExternalID("MAINCATEGORIZATION_LEVEL");
                if (mainCatLevel != null)
                {
                    connectorManager.Settings.Level = mainCatLevel.UniqueID;
                    connectorManager.Settings.LevelType = ((int)mainCatLevel.Type).ToString();
                }
                else
                {
                    connectorManager.Settings.Level = string.Empty;
                    connectorManager.Settings.LevelType = ((int)EnumLevelType.CATEGORY).ToString();
                }
            }
            else
            {
                connectorManager.Settings.Level = selectedLevel.UniqueID;
                connectorManager.Settings.LevelType = ((int)selectedLevel.Type).ToString();
            }

            // Every import schema and the orders export rule are written before the settings
            // themselves. If any write throws, Save and ApplyChanges are not reached.
            importSchemaSetuperUIHelper.SaveSchema(connectorManager.CatalogueImportSchemaPath);
            importSchemaSetuperUIHelper.SaveSchema(connectorManager.CustomerImportSchemaPath);
            importSchemaSetuperUIHelper.SaveSchema(connectorManager.OrdersImportSchemaPath);
            importSchemaSetuperUIHelper.SaveSchema(connectorManager.StoreStatesImportSchemaPath);
            exportSchemaSetuperUIHelper.SaveSchema(connectorManager.Setuper.TransferRulesSetting.GetObjectByID("Orders"));
            
            // The settings are written first, and then the SQL configuration changes are applied,
            // in that order.
            connectorManager.Settings.Save();
            InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();

            // The button is disabled only when every step above has finished without an exception.
            btnSaveChanges.Enabled = false;
        }

        /// <summary>
        /// Calls the method named "Refresh" on four modules identified by fixed GUIDs, through the
        /// inter-module invoker, each with the same false argument, one after another.
        /// </summary>
        private void RefreshDataInModules()
        {
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("7B5C485D-35E2-437b-96D9-74874800D58E"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("2691A3A4-0AF7-462b-9BC8-71919F7EB9AF"), false, "Refresh");
            InstanceInfo.Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("1D518F87-CD77-405d-97EE-C0621487B75A"), false, "Refresh");
        }

        /// <summary>
        /// Joins the server and instance boxes with a backslash, so "SRV" and "INST" give
        /// "SRV\INST". An empty instance box gives "SRV\" with a trailing backslash.
        /// </summary>
        private string getGUI_SQLFullName()
        {
            return tbServerName.Text + "\\" + tbInstanceName.Text;
        }

        #endregion
    }
}
