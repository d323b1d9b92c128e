/*
 * Fills the Money Sx connector's mapping grids and key combo boxes from a Money Sx database, and
 * switches the module's toolbar and warning panel to match the connection and conversion state.
 * LoadMappingCollections builds a MoneySxAccess from the connection fields on the form and reads
 * each list from it. Each list becomes a grid context menu and the set of allowed values when
 * UIMappingHelper pairs local business objects with the mappings stored in
 * connectorManager.Settings. GetFlagsCollection and GetOwnFieldsCollection supply the local rows
 * for the flag and own-field grids, and ReloadCmbSimpleDatabaseRow refills a key combo and returns
 * the key to keep. RefreshFormMenu reads ConnectedToMoneyDB, which only LoadMappingCollections
 * sets, so it should run after a load; it then calls showWarning or hideWarning, and both also
 * save the "MoneySxConnectorReady" property.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using System.Collections.Generic;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
using Exceptions = Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataExchange.DataConnectors.MoneySx;
using Quaretix.InShop.MoneySxConnectors.Utils;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.MoneySxConnectors;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    public partial class ModuleControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Builds the fixed local side of the flag grid, one row per MSxProductFlag member. The row
        /// ID is the enum member name from ToString and the label is a localized string, and the
        /// order of the Add calls is the order the rows reach BuildDataGridViewRow. Twenty-four
        /// rows are built, ten of them the numbered MoneySxFlagUzivatelska entries.
        /// </summary>
        private List<DatabaseRow> GetFlagsCollection()
        { 
    
            List<DatabaseRow> result = new List<DatabaseRow>();
            DatabaseRow dr;
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagBestSeller.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(670));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagFeatured.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(672));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagNew.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(671));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagPromo.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(673));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagSale.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4435));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagStockAlarm.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(674));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagSuggestion.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(675));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagTop.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(676));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagTrade.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(677));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagDarkProdejna.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(3897));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlgaDosazeno.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(3898));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagPripravujse.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(930));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagBrzyDodani.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(3761));
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagEan13Zadano.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(3896));
            result.Add(dr);
            // The ten MoneySxFlagUzivatelska rows share one localized base text, and only the
            // appended suffix tells them apart. For example, MoneySxFlagUzivatelska3 gets that
            // base text followed by " #3".
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska1.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #1");
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska2.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #2");
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska3.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #3");
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska4.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #4");
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska5.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #5");
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska6.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #6");
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska7.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #7");
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska8.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #8");
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska9.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #9");
            result.Add(dr);
            dr = new DatabaseRow(MSxProductFlag.MoneySxFlagUzivatelska10.ToString(), InstanceInfo.Infrastructure.LanguageManager.GetString(4434) + " #10");
            result.Add(dr);
            return result;
        }

        /// <summary>
        /// Builds the local side of the own-field grid as eleven rows: five text fields, three
        /// number fields and three date fields, each with the MSxOwenFiled member name as its ID.
        /// Each label comes from the OWNFIELD section of SQLConfig when a value exists for the
        /// matching key. Otherwise a localized template for that field kind is filled in with the
        /// field's index through String.Format.
        /// </summary>
        private List<DatabaseRow> GetOwnFieldsCollection()
        {
            List<DatabaseRow> result = new List<DatabaseRow>();
            DatabaseRow dr;
            string label;

            // ValueExists is checked before ReadString, so a stored name is used only when
            // present. Example: with no "nproducttexts_1" value, the text-field template is
            // formatted with 1 and becomes the label for MoneySxOWFText1.
            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproducttexts_1"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproducttexts_1");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2244),1);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFText1.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproducttexts_2"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproducttexts_2");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2244),2);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFText2.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproducttexts_3"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproducttexts_3");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2244),3);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFText3.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproducttexts_4"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproducttexts_4");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2244),4);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFText4.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproducttexts_5"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproducttexts_5");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2244),5);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFText5.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductnumbers_1"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductnumbers_1");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2245),1);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFNum1.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductnumbers_2"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductnumbers_2");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2245),2);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFNum2.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductnumbers_3"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductnumbers_3");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2245),3);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFNum3.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductdates_1"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductdates_1");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2246),1);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFDate1.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductdates_2"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductdates_2");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2246),2);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFDate2.ToString(), label);
            result.Add(dr);

            if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductdates_3"))
                label = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductdates_3");
            else label = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2246),3);
            dr = new DatabaseRow(MSxOwenFiled.MoneySxOWFDate3.ToString(), label);
            result.Add(dr);
            return result;
        }

        private void LoadMappingCollections()
        {
            // Loading runs only when a server name and a database name are given and the login is
            // usable. That means Windows authentication (rbWA checked), or both a password and a
            // user ID. Example: rbWA unchecked with an empty tbUID skips the whole block, and
            // ConnectedToMoneyDB keeps whatever value it had before.
            if ((!String.IsNullOrEmpty(getGUI_SQLFullName())) && (!String.IsNullOrEmpty(tbDatabase.Text)) && (((!rbWA.Checked) && (!String.IsNullOrEmpty(tbPassword.Text)) && (!String.IsNullOrEmpty(tbUID.Text))) || rbWA.Checked))
            {
                try
                {   
                    // The access object gets the selected eShop and the SQL access commands from
                    // the connector setup before any Get call, and every list below is read
                    // through it.
                    MoneySxAccess msxAccess= new MoneySxAccess(tbDatabase.Text, getGUI_SQLFullName(), rbWA.Checked, tbPassword.Text, tbUID.Text);
                    msxAccess.SelectedEShop = eShopGUID;
                    msxAccess.SQLAccesCommands = connectorManager.Setuper.SQLAccessCommands;

                    //priceList
                    validPrices = msxAccess.GetPrices();
                    // validPrices stays in a field because the price-list grid is built against it
                    // further down.
                    UIMappingHelper.CreateContextMenu(dgvPriceLists, validPrices, InstanceInfo.Infrastructure.LanguageManager.GetString(860), true);
                    UIMappingHelper.AddToContextMenu(dgvPriceLists, validPrices);

                    //VatRate
                    validVatRates = msxAccess.GetVatRates(); 
                    UIMappingHelper.CreateContextMenu(dgvVatRates, validVatRates);

                    //DeliveryMethods, PaymentProvider - muze chybet tabulka pro tabulku v MSx  
                    try
                    {
                        // Delivery and payment lists have their own try block, so a failure here
                        // shows a warning and loading goes on. If GetDeliveryMethods throws,
                        // GetPaymentTypes is not called, and both fields keep the values they held
                        // before this call.
                        validDeliveryMethods = msxAccess.GetDeliveryMethods();   
                        validPaymentMethods = msxAccess.GetPaymentTypes();
                    }
                    catch (Exception e)
                    {   
                        // The warning includes the exception message, and the method does not stop
                        // after the user closes it.
                        MessageBox.Show("Nelze získat seznam doprav a plateb z Money Sx. \n\n" + e.Message, "Chyba při komunikaci s DB Money Sx!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    //Language
                    validLanguages = msxAccess.GetLanguages();

                    // These context menus are built even after a failed fetch above, from whatever
                    // validDeliveryMethods and validPaymentMethods currently hold.
                    UIMappingHelper.CreateContextMenu(dgvDeliveryMethods, validDeliveryMethods);
                    UIMappingHelper.CreateContextMenu(dgvPaymentMethods, validPaymentMethods);
                    UIMappingHelper.CreateContextMenu(dgvLanguages, validLanguages);

                    //Currency
                    validCurrencies=  msxAccess.GetCurrencies();
                    UIMappingHelper.CreateContextMenu(dgvCurrencies, validCurrencies);

                    // validUserData is kept for the flag and own-field lists below. The grid
                    // builds that follow each take a local list from BusinessCore, the saved
                    // mapping from Settings, the Money Sx list of allowed values and a delegate
                    // for the row text. Countries pass null instead of a Money Sx list, and
                    // currencies and languages pass an extra true argument.
                    validUserData = msxAccess.GetXMLUserData();
                    //done Vat Rate
                    UIMappingHelper.BuildDataGridViewRow(dgvVatRates, InstanceInfo.Infrastructure.BusinessCore.GetVatRates(), connectorManager.Settings.VatRateMapping, validVatRates, delegate(ISObjectBase o) { return ((VATRate)o).Description; });
                    //done Price Lists 
                    UIMappingHelper.BuildDataGridViewRow(dgvPriceLists, InstanceInfo.Infrastructure.BusinessCore.GetPriceLists(), connectorManager.Settings.PriceListMapping, validPrices,delegate(ISObjectBase o) { return ((PriceList)o).Description; });
                    //done: country
                    UIMappingHelper.BuildDataGridViewRow(dgvCountries, InstanceInfo.Infrastructure.BusinessCore.GetCountries(), connectorManager.Settings.CountryMapping, null, delegate(ISObjectBase o) { return ((Country)o).Name; });
                    //done Currency
                    UIMappingHelper.BuildDataGridViewRow(dgvCurrencies, InstanceInfo.Infrastructure.BusinessCore.GetCurrencies(), connectorManager.Settings.CurrencyMapping, validCurrencies,true ,delegate(ISObjectBase o) { return ((Currency)o).Code; });
                    //done: Delivery
                    UIMappingHelper.BuildDataGridViewRow(dgvDeliveryMethods, InstanceInfo.Infrastructure.BusinessCore.GetDeliveryMethods(false), connectorManager.Settings.DeliveryMethodsMapping, validDeliveryMethods, delegate(ISObjectBase o) { return ((DeliveryMethod)o).Name; });
                    //done: Payments
                    UIMappingHelper.BuildDataGridViewRow(dgvPaymentMethods, InstanceInfo.Infrastructure.BusinessCore.GetPayments(false), connectorManager.Settings.PaymentsMapping, validPaymentMethods, delegate(ISObjectBase o) { return ((PaymentMethod)o).Name; });
                    //done: Language
                    UIMappingHelper.BuildDataGridViewRow(dgvLanguages, InstanceInfo.Infrastructure.BusinessCore.GetLanguages(), connectorManager.Settings.LanguagesMapping, validLanguages, true, delegate(ISObjectBase o) { return ((Language)o).Name; });
                    //promenne pro dalsi mapovani
                    try
                    {
                        // Address keys are fetched in their own try block; on failure a warning is
                        // shown and validAdrKeys keeps its earlier value for the combo refills
                        // below.
                        validAdrKeys = msxAccess.GetAdrKeys();
                    }
                    catch (Exception e)
                    {   
                        MessageBox.Show("Nelze získat seznam adresních klíčů z Money Sx. \n\n"+e.Message, "Chyba při komunikaci s DB Money Sx!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // Both address-key combos are filled from the same list. Each field takes back
                    // the returned key: its own stored value when that is still in the list, or
                    // else the first entry.
                    AdrKeyCustomer = ReloadCmbSimpleDatabaseRow(validAdrKeys, AdrKeyCustomer, cmbArdKeyCustomer);
                    AdrKeySendNews = ReloadCmbSimpleDatabaseRow(validAdrKeys, AdrKeySendNews, cmbArdKeySendNews);

                    try
                    {
                        // Product keys follow the same pattern as the address keys, and the same
                        // list also feeds the prefixed flag list below.
                        validProductKeys = msxAccess.GetProductKeys();
                    }
                    catch (Exception e)
                    {   
                        MessageBox.Show("Nelze získat seznam produktových klíčů z Money Sx. \n\n" + e.Message, "Chyba při komunikaci s DB Money Sx!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    // The five product-key combos share one list, and each keeps its own stored
                    // selection or falls back to the first key.
                    ProductKeyElectornic = ReloadCmbSimpleDatabaseRow(validProductKeys, ProductKeyElectornic, cmbProductKeyElectornic);
                    ProductKeyService = ReloadCmbSimpleDatabaseRow(validProductKeys, ProductKeyService, cmbProductKeyService);
                    ProductKeySeconhand = ReloadCmbSimpleDatabaseRow(validProductKeys, ProductKeySeconhand, cmbProductKeySeconhand);
                    ProductKeyReconditioned = ReloadCmbSimpleDatabaseRow(validProductKeys, ProductKeyReconditioned, cmbProductKeyReconditioned);
                    ProductKeyDamaged = ReloadCmbSimpleDatabaseRow(validProductKeys, ProductKeyDamaged, cmbProductKeyDamaged);

                    try
                    {
                        // Category keys are loaded the same way and feed only the root category
                        // combo.
                        validKatKeys = msxAccess.GetKatKeys();
                    }
                    catch (Exception e)
                    {   
                        MessageBox.Show("Nelze získat seznam klíčů kategorií z Money Sx. \n\n" + e.Message, "Chyba při komunikaci s DB Money Sx!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // KatKeyRoot keeps its stored key if it is still in validKatKeys, or else
                    // becomes the first key listed.
                    KatKeyRoot = ReloadCmbSimpleDatabaseRow(validKatKeys, KatKeyRoot, cmbKatKeyRoot);
                    
                    //cast pro flags a vlastni pole
                    List<DatabaseRow> lPrefixedMoneySxUserData = msxAccess.GetPrefixedList(validUserData, MoneySxPropertyPrefixMapping.EnumToPrefix(MoneySxPropertyPrefixMapping.ePropertyMapping.UserData));
                    // User data and product keys are each passed to GetPrefixedList with their own
                    // prefix from MoneySxPropertyPrefixMapping. The two prefixed lists then feed
                    // the flag context menu and the merged validFlags list.
                    List<DatabaseRow> lPrefixedMoneySxProductKeys = msxAccess.GetPrefixedList(validProductKeys, MoneySxPropertyPrefixMapping.EnumToPrefix(MoneySxPropertyPrefixMapping.ePropertyMapping.ProductKey));
                    //contextmenu 
                    UIMappingHelper.CreateContextMenu(dgvFlags, lPrefixedMoneySxUserData, InstanceInfo.Infrastructure.LanguageManager.GetString(4436));
                    // The flag grid's context menu gets two groups, user data first and product
                    // keys second, each under its own localized heading.
                    UIMappingHelper.AddToContextMenu(dgvFlags, lPrefixedMoneySxProductKeys, InstanceInfo.Infrastructure.LanguageManager.GetString(4437));
                    
                    // validFlags is the merged set of both prefixed lists and is the set of
                    // allowed values for the flag grid.
                    validFlags = msxAccess.GetMergedList(lPrefixedMoneySxUserData, lPrefixedMoneySxProductKeys);

                    // The flag grid is built without a row-text delegate, unlike the
                    // business-object grids above. Its local rows come from GetFlagsCollection.
                    UIMappingHelper.BuildDataGridViewRow(dgvFlags, GetFlagsCollection(), connectorManager.Settings.FlagsMapping, validFlags);
                    UIMappingHelper.CreateContextMenu(dgvOwnFields, lPrefixedMoneySxUserData);
                    // Own fields can be mapped only to prefixed user data, not to product keys, so
                    // both the context menu and the allowed values use lPrefixedMoneySxUserData
                    // alone.
                    UIMappingHelper.BuildDataGridViewRow(dgvOwnFields, GetOwnFieldsCollection(), connectorManager.Settings.OwnFieldsMapping, lPrefixedMoneySxUserData);
                    // The connection flag is set only after every step above has finished without
                    // an uncaught exception; RefreshFormMenu reads it to decide which buttons to
                    // enable.
                    ConnectedToMoneyDB = true;
                    
                }
               catch (Quaretix.InShop.DataConnectors.Exceptions.InaccessibleAddressException e)
               {
                   // Only InaccessibleAddressException is caught here. Any other exception from
                   // the unguarded calls passes to the caller and leaves ConnectedToMoneyDB
                   // unchanged.
                   ConnectedToMoneyDB = false;
                   MessageBox.Show(e.Message);
               }
            }      
        }

        //refresh comboboxu pro nacteni noveho nastaveni
        private string ReloadCmbSimpleDatabaseRow(List<DatabaseRow> dataRows, string defaultValue, ComboBox cmb)
        {
            // Unless a fallback is chosen below, the caller's stored value is returned unchanged,
            // even if the combo ends up empty.
            string result = defaultValue;

            // The items are cleared first, so the combo shows only the rows from dataRows after
            // this call.
            cmb.Items.Clear();
            cmb.BeginUpdate();
            try
            {
                bool found = false;
                foreach (DatabaseRow dbRow in dataRows)
                {
                    cmb.Items.Add(dbRow);
                    // IDs are compared with string equality. If several rows share the stored ID,
                    // the last one added ends up selected.
                    if (defaultValue == dbRow.ID)
                    {
                        found = true; 
                        cmb.SelectedItem = dbRow;
                    }
                }

                // When the stored key is missing, the first item is selected, its ID becomes the
                // return value, and SaveEnable(true) is called. Example: stored "K9" with rows K1
                // and K2 returns "K1". With no rows, the stored value is returned and nothing is
                // selected.
                if (!found)
                {
                    if (cmb.Items.Count > 0)
                    {
                        cmb.SelectedIndex = 0;
                        result = ((DatabaseRow)cmb.SelectedItem).ID;
                        SaveEnable(true);
                    }
                }
            }
            finally
            {
                // EndUpdate runs in finally, so the combo leaves update mode even if adding or
                // selecting throws.
                cmb.EndUpdate();
            }
            return result;
        }

        /// <summary>
        /// Sets the toolbar to one of three states: setup incomplete, conversion needed, or ready.
        /// </summary>
        private void RefreshFormMenu()
        {
            // A missing eShop GUID or name, or no successful Money Sx load, disables all three
            // buttons, including convert.
            if (String.IsNullOrEmpty(eShopGUID) || String.IsNullOrEmpty(eShopName) || !ConnectedToMoneyDB)
            {
                tsbExport.Enabled = false;
                tsbImport.Enabled = false;
                tsbConvert.Enabled = false;
                showWarning(DCWarningSetupEnum.DCWarningMainSetupMissing);
            }
            else
            {
                //nastaveni konvertoru, tak aby mohl detekovat nazev eShopu u ktereho je probihajicich
                ((MoneySxConnectorConvertor)connectorManager.Convertor).eShopName = eShopName;
                // The convertor is cast to MoneySxConnectorConvertor and given the eShop name
                // before IsConvertRequire is asked. The cast throws InvalidCastException if the
                // convertor is any other type.
                if (connectorManager.Convertor.IsConvertRequire())
                {
                    tsbExport.Enabled = false;
                    tsbImport.Enabled = false;
                    tsbConvert.Enabled = true;
                    showWarning(DCWarningSetupEnum.DCWarningConvertRequire);
                }
                else
                {
                    // Convert stays enabled once setup is complete, whether or not a conversion is
                    // still required.
                    tsbExport.Enabled = true;
                    tsbImport.Enabled = true;
                    tsbConvert.Enabled = true;
                    hideWarning();
                }
            }
        }

        /// <summary>
        /// Looks a key up in the "Exchanges" section, first with the "MoneySxConnectorModule."
        /// prefix and then with "DataConnectorModuleLibrary.", and falls back to def. Example:
        /// "captionConvertRequired" tries "MoneySxConnectorModule.captionConvertRequired", then
        /// "DataConnectorModuleLibrary.captionConvertRequired", then returns the given default. An
        /// empty result counts as not found, and a null LanguageManager returns def at once.
        /// </summary>
        private string getText(string key, string def)
        {
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string res = InstanceInfo.Infrastructure.LanguageManager.GetString("Exchanges", "MoneySxConnectorModule." + key);
                if (string.IsNullOrEmpty(res)) res = InstanceInfo.Infrastructure.LanguageManager.GetString("Exchanges", "DataConnectorModuleLibrary." + key);

                if (string.IsNullOrEmpty(res))
                    return def;
                else 
                    return res;
            }
            else return def;
        }

        /// <summary>
        /// Saves "MoneySxConnectorReady" as false, then shows the warning control. Only the two
        /// enum values handled here set a caption and message; any other value leaves the previous
        /// texts in place.
        /// </summary>
        private void showWarning(DCWarningSetupEnum warning)
        {
            InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, "MoneySxConnectorReady", false);
            warningControl.Visible = true;

            switch (warning)
            {
                case DCWarningSetupEnum.DCWarningMainSetupMissing:      
                    warningControl.Caption = getText("captionMainSetupMissing", "Chybí základní údaje propojení");
                    warningControl.Message = getText("msgMainSetupMissing", "Nejsou zadány všechny údaje pro propojení s DB Money Sx nebo jsou chybné.");
                    break;

                case DCWarningSetupEnum.DCWarningConvertRequire:
                    warningControl.Caption = getText("captionConvertRequired", "Nebyl proveden přechod ze starého propojení");
                    warningControl.Message = getText("msgConvertRequired", "Je zapotřebí provést přechod ze starého propojení nebo v průvodci přechodem zvolit, že nebylo staré propojení používáno.");
                    break;
            }
        }

        /// <summary>
        /// Saves "MoneySxConnectorReady" as true and hides the warning, the reverse of showWarning.
        /// </summary>
        private void hideWarning()
        {
            InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, "MoneySxConnectorReady", true);
            warningControl.Visible = false;
        }

       
    }
}
