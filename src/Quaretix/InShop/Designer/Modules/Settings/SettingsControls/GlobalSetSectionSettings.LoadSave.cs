/*
 * Moves price, order, order-number, order-state and price-adjustment settings between stored
 * global setting sections and the controls of this settings panel. LoadSettings reads each value,
 * applies a default when it is missing, fills the combo boxes and sets the controls, with
 * enableEvents off so those changes are not reported as user edits. SaveSettings checks the order
 * settings, writes the controls back into the same sections, saves them, and saves margin
 * discounts on the role's rights holder. LoadSettings creates the section objects, the discount
 * references and the order number constructor that SaveSettings later writes through, so
 * LoadSettings must run first. OptionsChanged sets dataChanged and reports edits; both methods
 * clear dataChanged when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;


namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges
    {
        #region ISettingsInterface Members

        /// <summary>
        /// Returns false without storing anything when CheckOrderSettings rejects the input;
        /// otherwise it writes every value and returns true. Price settings are saved before order
        /// settings, so a failure partway through leaves the earlier sections stored.
        /// </summary>
        public bool SaveSettings()
        {
            // Exceptions are rethrown with "throw;", which keeps their original stack trace for
            // the caller.
            try
            {
                // actualize local values from GUI
                if (!CheckOrderSettings())
                    return false;

                // With no country chosen, the stored default country is left as it was.
                if (selectedCountry != null)
                    priceSettings.SetValue("BASIC", "DEFAULTCOUNTRY", selectedCountry.ISObject.ExternalID);
                //i am tax payer
                priceSettings.SetValue("BASIC", "IAMTAXPAYER", chkIAmTaxPayer.Checked);
                //buying price
                priceSettings.SetValue("BASIC", "USINGBUYINGPRICE", cbUsingBuyingPrice.Checked);
                // Besides the stored setting, the running price module gets the new flag at once.
                InstanceInfo.Infrastructure.BusinessCore.PriceModule.UsingBuyingPrice = cbUsingBuyingPrice.Checked;
                // The margin is written only while its field is enabled. LoadSettings disables the
                // field when the feature is off, so a disabled margin leaves the stored discount
                // unchanged.
                if (leBuingPriceMargin.Enabled)
                {
                    // A discount for this level is created only when LoadSettings found none, so
                    // saving twice reuses the same object and does not add a duplicate.
                    if (buyingPriceDiscount == null)
                        buyingPriceDiscount = role.RightsHolder.AddDiscountForLevel(level, EnumDiscountType.MARGINTOBUYINGPRICE);
                    // Blank text becomes 0. Parsing uses en-US, so the dot is the decimal
                    // separator whatever the user's locale is; "12.5" gives 12.5, and this matches
                    // the format LoadSettings writes into the field.
                    buyingPriceDiscount.Value = leBuingPriceMargin.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(leBuingPriceMargin.Text, new CultureInfo("en-US"));
                    // The discount is saved first and then the role that holds it; the same pair
                    // of calls is used for every margin below.
                    buyingPriceDiscount.Save();
                    role.Save();
                }

                //recommended price
                priceSettings.SetValue("BASIC", "USINGRECOMMENDEDPRICE", cbUsingRecommendedPrice.Checked);
                // As with the buying price, the live price module is updated along with the stored
                // flag.
                InstanceInfo.Infrastructure.BusinessCore.PriceModule.UsingRecommendedPrice = cbUsingRecommendedPrice.Checked;
                if (leRecommendedPriceMargin.Enabled)
                {
                    if (recommPriceDiscount == null)
                        recommPriceDiscount = role.RightsHolder.AddDiscountForLevel(level, EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                    // Blank or whitespace-only text is stored as 0, and other text is parsed with
                    // en-US rules.
                    recommPriceDiscount.Value = leRecommendedPriceMargin.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(leRecommendedPriceMargin.Text, new CultureInfo("en-US"));
                    recommPriceDiscount.Save();
                    role.Save();
                }

                //checking higher buying price
                priceSettings.SetValue("BASIC", "CHECKPRICEVERSUSBUYING", cbCheckPriceVersusBuying.Checked);
                if (leMinBuyingPriceMargin.Enabled)
                {
                    if (minBuyingPriceDiscount == null)
                        minBuyingPriceDiscount = role.RightsHolder.AddDiscountForLevel(level, EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                    // Unlike the two margins above, the text is not trimmed before the blank
                    // check, so only a truly empty field gives 0.
                    minBuyingPriceDiscount.Value = leMinBuyingPriceMargin.Text == string.Empty ? 0 : Convert.ToDouble(leMinBuyingPriceMargin.Text, new CultureInfo("en-US"));
                    minBuyingPriceDiscount.Save();
                    role.Save();
                }

                //discount apply way in component price
                priceSettings.SetValue("BASIC", "COMPONENTDISCOUNTAPPLYWAY", cmbComponentDiscountApplyWay.SelectedIndex + 1);

                //price rounding settings
                priceSettings.SetValue("BASIC", "COMPONENTROUNDINGTYPE", cmbPriceRoundingType.SelectedIndex + 1);
                // The selected mask is a string such as "0.50" and is parsed with en-US rules into
                // a double. LoadSettings formats it back with "0.00" to select the same item.
                priceSettings.SetValue("BASIC", "COMPONENTROUNDINGMASK", (Convert.ToDouble(cmbPriceRoundingMask.SelectedItem, new CultureInfo("en-US"))));

                //for discount way 
                priceSettings.SetValue("BASIC", "NOTAPPPLYDISCOUNTONTINDIVIDUALPRICE", chbIndividualPrice.Checked);
                // The two flags are stored exactly as their checkboxes show them.
                priceSettings.SetValue("BASIC", "NOTAPPPLYDISCOUNTONTGROUPPRICE", chbPriceGroup.Checked);
                // Unlike the rounding and apply-way combos, both discount-way indexes are stored
                // without the +1 shift. LoadSettings reads them back directly.
                priceSettings.SetValue("BASIC", "DISCOUNTWAY", cbDiscountWay.SelectedIndex);
                // Stored as the raw combo index, matching how LoadSettings reads SPDISCOUNTWAY.
                priceSettings.SetValue("BASIC", "SPDISCOUNTWAY", cbSpDiscountWay.SelectedIndex);

                //amount prices
                priceSettings.SetValue("AMOUNTPRICES", "APPLYAMOUNTPRICES", chbAmountPricesEnabled.Checked);
                // The combo items carry int values 0 to 2, so the stored number is the item's
                // Value and not its position.
                if (cbAplyDiscountOnAmountPrices.SelectedItem != null)
                    priceSettings.SetValue("AMOUNTPRICES", "DISCOUNTAPPLY", (int)(cbAplyDiscountOnAmountPrices.SelectedItem as ComboItem).Value);
                else
                    priceSettings.SetValue("AMOUNTPRICES", "DISCOUNTAPPLY", 0);    //default First Discount
                // The item values are booleans; with no selection, true is stored, which is the
                // value of the first item.
                if (cbAmountLimit.SelectedItem != null)
                    priceSettings.SetValue("AMOUNTPRICES", "INCLUDEMINLIMIT", (bool)(cbAmountLimit.SelectedItem as ComboItem).Value);
                else
                    priceSettings.SetValue("AMOUNTPRICES", "INCLUDEMINLIMIT", true);

                //action prices
                priceSettings.SetValue("ACTIONPRICES", "USEACTIONPRICEONLYFORSELECTEDCURRENCY", rbActionPriceRecalcDisabled.Checked, true);
                // These action price calls pass a fourth argument of true, as the first of them
                // and the VAT mode call do.
                priceSettings.SetValue("ACTIONPRICES", "USEACTIONDISCOUNTLIMITONACTIONPRICE", chkUseActionDiscountLimitOnActionPrice.Checked, true);
                // This flag and the one above are stored exactly as their checkboxes show them.
                priceSettings.SetValue("ACTIONPRICES", "ACTIONPRICERECALCFORCURRENCIESWHENNOACTIONDISCOUNT", chkActionPriceRecalcOnlyWithoutActionDiscount.Checked, true);

                //international 
                priceSettings.SetValue("INTERNATIONAL", "VATMODE", cbInternationalVATMode.SelectedIndex + 1, true);
                // Stays empty when the checkbox is off. LoadSettings treats an empty value as the
                // checkbox being unchecked.
                string enumValueString = string.Empty;
                // The combo picks between the two stored words: index 0 gives "WITHOUTVAT" and any
                // other index gives "WITHVAT".
                if (chkUseDefCountryVATForPrice.Checked)
                {
                    var s = cbRecalcPriceWithDefCountry.SelectedIndex;  //0-bez, 1 s
                    if (s == 0)
                    {
                        enumValueString = "WITHOUTVAT";
                    }
                    else
                    {
                        enumValueString = "WITHVAT";
                    }
                }
                // An empty string is written rather than skipping the key, so turning the option
                // off replaces an earlier value.
                priceSettings.SetValue("INTERNATIONAL", "RECALC_VAT_PRICETYPE", enumValueString);
                // These VAT flags are stored exactly as their checkboxes show them.
                priceSettings.SetValue("INTERNATIONAL", "NO_VAT_OUTSIDE_EU", chkNoVATOutsideEU.Checked);
                priceSettings.SetValue("INTERNATIONAL", "NO_VAT_TO_REGISTERED_FOR_VAT_IN_EU", chkAllowNoVatToRegisteredInEU.Checked);
                EnumTaxPayerVerificationLevel verLevel = EnumTaxPayerVerificationLevel.MANUAL;
                // With no selection, the level stored is MANUAL.
                if (cbVATRegistrationVerificationLevel.SelectedIndex != -1)
                    verLevel = comboIndexToVerificationLevel(cbVATRegistrationVerificationLevel.SelectedIndex);
                // The level is stored by its enum name, and LoadSettings parses that name back.
                enumValueString = verLevel.ToString();
                priceSettings.SetValue("INTERNATIONAL", "REGISTERED_FOR_VAT_VERIFICATION_LEVEL", enumValueString);
                priceSettings.SetValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_EU", chkNoOnlinePaymentWithoutVATInEU.Checked);
                priceSettings.SetValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_LOCAL", chkNoOnlinePaymentWithoutVATLocal.Checked);
                // Stored as the checkbox shows it; LoadSettings reads it back with false as the
                // default.
                priceSettings.SetValue("INTERNATIONAL", "COUNTRYBYIP_REQUIRED", chkCheckCountryByIP.Checked);

                //save price settings
                priceSettings.PrepareForUpdate();
                // Each section is prepared for update before Save; the order and price-adjust
                // sections below follow the same two steps.
                priceSettings.Save();

                //save order settings
                orderSettings.SetValue("GENERAL", "EXPIRATIONTIME", int.Parse(leExpirationTime.Text));
                // Same +1 shift as the price rounding type: combo index 0 is stored as 1.
                orderSettings.SetValue("GENERAL", "ORDERROUNDINGTYPE", cmbOrderRoundingType.SelectedIndex + 1);
                // Parsed with en-US rules like the component mask, for example "0.50" gives 0.5.
                orderSettings.SetValue("GENERAL", "ORDERROUNDINGMASK", (Convert.ToDouble(cmbOrderRoundingMask.SelectedItem, new CultureInfo("en-US"))));
                orderSettings.SetValue("GENERAL", "PAYMENTFREEBYDELIVERY", chbPaymentFreeByDelivery.Checked);

                // Adds a PREORDER subsection when the lookup finds none, so the next two SetValue
                // calls have a subsection to write into.
                if (orderSettings.FindSubSection("preorder") == null)
                {
                    GlobalSettSubSection sub = orderSettings.AddNewSubSection();
                    sub.SubSectionCode = "PREORDER";
                }

                orderSettings.SetValue("PREORDER", "NOTINSTORE", chbPreOrderNotInStore.Checked);
                orderSettings.SetValue("PREORDER", "PREPARING", chbPreOrderPreparing.Checked);

                // The order section is prepared and saved only after its subsection and all its
                // values are set.
                orderSettings.PrepareForUpdate();
                orderSettings.Save();

                //save order numbers
                orderNumberConstuctor.WriteElements();

                //save order states
                SaveOrderStatesTexts();
                // These objects are saved only when they were created; a null reference is
                // skipped.
                if (_orderStates != null)
                    _orderStates.Save();
                if (_mailSetting != null)
                    _mailSetting.Save();
                // Other modules are told only when order states were marked changed, not on every
                // save.
                if (_orderStatesChanged)
                    NotifyOtherModulesOrderStatesChanged();


                priceAdjustSection.PrepareForUpdate();
                priceAdjustSection.Save();

                // Clearing the flag marks the panel as saved; OptionsChanged sets it again on the
                // next edit.
                dataChanged = false;
                return true;

            }
            catch (Exception e)
            {
                //General error!
                throw;
            }
        }

        /// <summary>
        /// Turns a combo position into the enum by adding one, so index 0 gives the value 1 and
        /// index 2 gives the value 3.
        /// </summary>
        private EnumTaxPayerVerificationLevel comboIndexToVerificationLevel(int index)
        {
            return (EnumTaxPayerVerificationLevel)(Int16)(index + 1);
        }

        /// <summary>
        /// Rebuilds the section objects from storage on every call and pushes each value into the
        /// controls. It returns true or rethrows whatever failed.
        /// </summary>
        public bool LoadSettings()
        {
            try
            {
                // Turned off while the controls are set here, so OptionsChanged and TextBoxesLeave
                // ignore these programmatic changes. It is turned back on at the end.
                enableEvents = false;

                priceSettings = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore, "PRICESETTINGS");
                orderSettings = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore, "ORDERSETTINGS");

                try
                {
                    // When building the section by its code throws, an empty section with that
                    // code is created and prefilled, so the panel still has one to show and save.
                    priceAdjustSection = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore, "PRICEADJUSTSETTINGS");
                }
                catch (Exception e)
                {
                    priceAdjustSection = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore);
                    priceAdjustSection.SectionCode = "PRICEADJUSTSETTINGS";
                    priceAdjustSection.PrefillValues();
                }

                object val = null;


                try
                {
                    // A missing stored country raises EdbItmNotExists, and the first country in
                    // the list is used instead.
                    selectedCountry = InstanceInfo.Infrastructure.BusinessCore.GetCountryByExternalID((string)priceSettings.FindValue("BASIC", "DEFAULTCOUNTRY"));
                }
                catch (EdbItmNotExists)
                {
                    selectedCountry = InstanceInfo.Infrastructure.BusinessCore.GetCountries()[0];   //any country in case of not set
                }

                //i am tax payer
                val = priceSettings.FindValue("BASIC", "IAMTAXPAYER");
                // A missing or non-boolean value defaults to checked.
                if (val != null && val is bool)
                    chkIAmTaxPayer.Checked = (bool)val;
                else
                    chkIAmTaxPayer.Checked = true;

                // The localized Name is shown when language attributes are loaded; otherwise the
                // TextID is shown.
                if (selectedCountry != null)
                {
                    if (selectedCountry.SelectedLangAttrs != null)
                        tbDefaultCountry.Text = selectedCountry.Name;
                    else
                        tbDefaultCountry.Text = selectedCountry.TextID;
                }

                //buying price
                val = priceSettings.FindValue("BASIC", "USINGBUYINGPRICE"); cbUsingBuyingPrice.Checked = (val != null && ((bool)val));
                // The discount reference is kept in a field so that SaveSettings updates this
                // object instead of adding a new one. It is null when the level has none, and then
                // the field text is left as it was.
                buyingPriceDiscount = role.RightsHolder.GetDiscountForLevel(level, EnumDiscountType.MARGINTOBUYINGPRICE);

                if (buyingPriceDiscount != null)
                    leBuingPriceMargin.Text = buyingPriceDiscount.Value.ToString(new CultureInfo("en-US"));
                // The field is only disabled here, never enabled. A disabled field makes
                // SaveSettings skip this margin.
                if (!cbUsingBuyingPrice.Checked)
                    leBuingPriceMargin.Enabled = false;

                //recom. price
                val = priceSettings.FindValue("BASIC", "USINGRECOMMENDEDPRICE"); cbUsingRecommendedPrice.Checked = (val != null && ((bool)val));
                // Same pattern as the buying price: keep the discount, show its value, and disable
                // the field when the feature is off.
                recommPriceDiscount = role.RightsHolder.GetDiscountForLevel(level, EnumDiscountType.MARGINTORECOMMENDEDPRICE);

                if (recommPriceDiscount != null)
                    leRecommendedPriceMargin.Text = recommPriceDiscount.Value.ToString(new CultureInfo("en-US"));
                if (!cbUsingRecommendedPrice.Checked)
                    leRecommendedPriceMargin.Enabled = false;

                //checking higher buying price
                val = priceSettings.FindValue("BASIC", "CHECKPRICEVERSUSBUYING"); cbCheckPriceVersusBuying.Checked = (val != null && ((bool)val));

                // Handled the same way as the two margins above, but tied to the buying-price
                // check option.
                minBuyingPriceDiscount = role.RightsHolder.GetDiscountForLevel(level, EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (minBuyingPriceDiscount != null)
                    leMinBuyingPriceMargin.Text = minBuyingPriceDiscount.Value.ToString(new CultureInfo("en-US"));
                if (!cbCheckPriceVersusBuying.Checked)
                    leMinBuyingPriceMargin.Enabled = false;

                //discount apply way in component price
                if (cmbComponentDiscountApplyWay.Items.Count == 0)
                {
                    ArrayList componentDiscountWays = new ArrayList();
                    componentDiscountWays.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1641), EnumComponentDiscountApplyWay.NoDiscountApplyWay));
                    componentDiscountWays.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1642), EnumComponentDiscountApplyWay.SumOfDiscountsApplyWay));
                    componentDiscountWays.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1643), EnumComponentDiscountApplyWay.HigherDiscountApplyWay));
                    componentDiscountWays.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1644), EnumComponentDiscountApplyWay.LowerDiscountApplyWay));
                    cmbComponentDiscountApplyWay.Items.AddRange(componentDiscountWays.ToArray());
                    cmbComponentDiscountApplyWay.DisplayMember = "Name";
                    cmbComponentDiscountApplyWay.ValueMember = "Value";
                    // The stored value is one-based, so 3 selects index 2. A missing value
                    // converts to 0, which gives index -1 and no selection.
                    cmbComponentDiscountApplyWay.SelectedIndex = Convert.ToInt32(priceSettings.FindValue("BASIC", "COMPONENTDISCOUNTAPPLYWAY")) - 1;
                }

                // Built on every load; the same items go into both the price and order rounding
                // combos, each only while it is empty.
                ArrayList rounding = new ArrayList();
                rounding.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1646), CalcPrice.EnumRoundType.CEILING));
                rounding.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1647), CalcPrice.EnumRoundType.FLOOR));
                rounding.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString(1648), CalcPrice.EnumRoundType.ROUND));

                if (cmbPriceRoundingType.Items.Count == 0)
                {
                    cmbPriceRoundingType.Items.AddRange(rounding.ToArray());
                    cmbPriceRoundingType.DisplayMember = "Name";
                    cmbPriceRoundingType.ValueMember = "Value";
                    val = priceSettings.FindValue("BASIC", "COMPONENTROUNDINGTYPE");
                    // A stored 1 selects index 0, and a missing value also selects index 0.
                    cmbPriceRoundingType.SelectedIndex = val == null ? 0 : (((int)val) - 1);      //default first value
                }

                val = priceSettings.FindValue("BASIC", "COMPONENTROUNDINGMASK");
                // Falls back to 0.5 when no mask is stored.
                double roundMask = val == null ? 0.5 : (double)val;      //default

                // The mask is turned into text like "0.50", so an item is selected only if the
                // combo holds an equal string.
                cmbPriceRoundingMask.SelectedItem = roundMask.ToString("0.00", new CultureInfo("en-US"));

                // Shows the sample amount 123.43 rounded with the loaded type and mask.
                lPriceRoundingPreview.Text = GetRoundingPreview(123.43, cmbPriceRoundingType.SelectedIndex, cmbPriceRoundingMask.SelectedItem);

                //for discount way 
                val = priceSettings.FindValue("BASIC", "NOTAPPPLYDISCOUNTONTINDIVIDUALPRICE"); chbIndividualPrice.Checked = val != null ? ((bool)val) : true;
                val = priceSettings.FindValue("BASIC", "NOTAPPPLYDISCOUNTONTGROUPPRICE"); chbPriceGroup.Checked = val != null ? ((bool)val) : true;
                // Both indexes are used as stored, with no shift; a missing value selects the
                // first entry.
                val = priceSettings.FindValue("BASIC", "DISCOUNTWAY"); cbDiscountWay.SelectedIndex = val == null ? 0 : (int)val;
                val = priceSettings.FindValue("BASIC", "SPDISCOUNTWAY"); cbSpDiscountWay.SelectedIndex = val == null ? 0 : (int)val;


                //if in moduleController are not pay rules.. else remove allSettings to Payment
                if (_ShowPayRules)
                    tGlobalSetSectionSettings.TabPages.Remove(tOrderSettings);
                else
                    tGlobalSetSectionSettings.TabPages.Remove(tPriceSettings);

                //amount prices
                val = priceSettings.FindValue("AMOUNTPRICES", "APPLYAMOUNTPRICES"); chbAmountPricesEnabled.Checked = val != null ? ((bool)val) : true;

                // Cleared and refilled on every load, unlike the rounding combos, so the items
                // always carry the values 0 to 2.
                cbAplyDiscountOnAmountPrices.Items.Clear();
                List<ComboItem> discountTypes = new List<ComboItem>();
                discountTypes.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAplyDiscountOnAmountPrices.Items.0"), 0));
                discountTypes.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAplyDiscountOnAmountPrices.Items.1"), 1));
                discountTypes.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAplyDiscountOnAmountPrices.Items.2"), 2));
                cbAplyDiscountOnAmountPrices.Items.AddRange(discountTypes.ToArray());
                cbAplyDiscountOnAmountPrices.DisplayMember = "Name";
                cbAplyDiscountOnAmountPrices.ValueMember = "Value";

                val = priceSettings.FindValue("AMOUNTPRICES", "DISCOUNTAPPLY");
                ComboItem oComboItem = null;
                // The stored int is matched against each item's Value and not its position. A
                // missing or non-int value matches nothing and falls back to index 0.
                if (val != null && val is Int32)
                    oComboItem = discountTypes.SingleOrDefault(m => (int)m.Value == (int)val);
                cbAplyDiscountOnAmountPrices.SelectedItem = oComboItem;
                if (cbAplyDiscountOnAmountPrices.SelectedItem == null)
                    cbAplyDiscountOnAmountPrices.SelectedIndex = 0;    //default First Discount

                // Also rebuilt on every load; the true item comes first, so index 0 means
                // including the minimum limit.
                cbAmountLimit.Items.Clear();
                List<ComboItem> amountOptions = new List<ComboItem>();
                amountOptions.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAmountLimit.Items.0"), true));
                amountOptions.Add(new ComboItem(InstanceInfo.Infrastructure.LanguageManager.GetString("GlobalSetSectionSettings.cbAmountLimit.Items.1"), false));
                cbAmountLimit.Items.AddRange(amountOptions.ToArray());
                cbAmountLimit.DisplayMember = "Name";
                cbAmountLimit.ValueMember = "Value";

                val = priceSettings.FindValue("AMOUNTPRICES", "INCLUDEMINLIMIT");
                // A non-boolean stored value is ignored, and the combo falls back to index 0.
                if (val != null && val is bool)
                    cbAmountLimit.SelectedItem = amountOptions.SingleOrDefault(m => (bool)m.Value == (bool)val);
                if (cbAmountLimit.SelectedItem == null)
                    cbAmountLimit.SelectedIndex = 0;    //default setting

                // Calls the checkbox handler directly, since setting Checked raises CheckedChanged
                // only when the value actually changes.
                chbAmountPricesEnabled_CheckedChanged(this, EventArgs.Empty);

                //actionprices
                rbActionPriceRecalcEnabled.Checked = !asBool(priceSettings.FindValue("ACTIONPRICES", "USEACTIONPRICEONLYFORSELECTEDCURRENCY"), true);
                // Exactly one of the two radio buttons ends up checked.
                rbActionPriceRecalcDisabled.Checked = !rbActionPriceRecalcEnabled.Checked;
                // Both checkboxes default to checked when nothing is stored.
                chkUseActionDiscountLimitOnActionPrice.Checked = asBool(priceSettings.FindValue("ACTIONPRICES", "USEACTIONDISCOUNTLIMITONACTIONPRICE"), true);
                chkActionPriceRecalcOnlyWithoutActionDiscount.Checked = asBool(priceSettings.FindValue("ACTIONPRICES", "ACTIONPRICERECALCFORCURRENCIESWHENNOACTIONDISCOUNT"), true);


                //international 
                val = priceSettings.FindValue("INTERNATIONAL", "VATMODE");
                if (val != null && val is int)
                {
                    // The stored mode is one-based, so 2 selects index 1.
                    cbInternationalVATMode.SelectedIndex = (int)val - 1;
                }
                else
                    cbInternationalVATMode.SelectedIndex = 0;    //default Outside EU

                // Stays empty when nothing is stored, which leaves the checkbox unchecked.
                var enumValueString = string.Empty;
                val = priceSettings.FindValue("INTERNATIONAL", "RECALC_VAT_PRICETYPE");
                if (val != null)
                {
                    enumValueString = val.ToString();
                }

                var lIndex = 0;
                // Compared in upper case; "WITHVAT" selects index 1, and any other text keeps
                // index 0.
                switch (enumValueString.ToUpper())
                {
                    case "WITHOUTWAT":
                        lIndex = 0;
                        break;
                    case "WITHVAT":
                        lIndex = 1;
                        break;
                }

                this.cbRecalcPriceWithDefCountry.SelectedIndex = lIndex;
                // The checkbox follows whether any text is stored at all. For example, "WITHVAT"
                // checks it and selects index 1, while an empty value unchecks it.
                this.chkUseDefCountryVATForPrice.Checked = !string.IsNullOrEmpty(enumValueString);
                // The choice combo is usable only while the checkbox is checked.
                this.cbRecalcPriceWithDefCountry.Enabled = this.chkUseDefCountryVATForPrice.Checked;

                val = priceSettings.FindValue("INTERNATIONAL", "NO_VAT_OUTSIDE_EU");
                // A missing or non-boolean value leaves each VAT checkbox unchecked.
                if (val != null && val is bool)
                    chkNoVATOutsideEU.Checked = (bool)val;
                else
                    chkNoVATOutsideEU.Checked = false;    //default false

                val = priceSettings.FindValue("INTERNATIONAL", "NO_VAT_TO_REGISTERED_FOR_VAT_IN_EU");
                if (val != null && val is bool)
                    chkAllowNoVatToRegisteredInEU.Checked = (bool)val;
                else
                    chkAllowNoVatToRegisteredInEU.Checked = false;    //default false

                EnumTaxPayerVerificationLevel verLevel;
                val = priceSettings.FindValue("INTERNATIONAL", "REGISTERED_FOR_VAT_VERIFICATION_LEVEL");
                enumValueString = string.Empty;
                lIndex = 0;
                // A missing or non-string value leaves index 0, the first combo entry.
                if (val != null && val is string)
                {
                    enumValueString = val.ToString().ToUpper();
                    // Enum.TryParse is case-sensitive here, which is why the text was upper-cased
                    // first; text that does not parse becomes MANUAL.
                    if (!Enum.TryParse(enumValueString, out verLevel))
                        verLevel = EnumTaxPayerVerificationLevel.MANUAL;    //default MANUAL
                    // NONE has no combo entry and is shown as MANUAL.
                    if (verLevel == EnumTaxPayerVerificationLevel.NONE)
                        verLevel = EnumTaxPayerVerificationLevel.MANUAL;
                    lIndex = verificationLevelToComboIndex(verLevel);
                }

                cbVATRegistrationVerificationLevel.SelectedIndex = lIndex;

                // A missing or non-boolean value leaves the IP check off.
                val = priceSettings.FindValue("INTERNATIONAL", "COUNTRYBYIP_REQUIRED");
                var lInternalVal = false;
                if (val != null && val is bool)
                    lInternalVal = (bool)val;
                chkCheckCountryByIP.Checked = lInternalVal;

                // Both online-payment flags default to unchecked when nothing is stored.
                val = priceSettings.FindValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_EU");
                if (val != null && val is bool)
                    chkNoOnlinePaymentWithoutVATInEU.Checked = (bool)val;
                else
                    chkNoOnlinePaymentWithoutVATInEU.Checked = false;    //default false

                val = priceSettings.FindValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_LOCAL");
                if (val != null && val is bool)
                    chkNoOnlinePaymentWithoutVATLocal.Checked = (bool)val;
                else
                    chkNoOnlinePaymentWithoutVATLocal.Checked = false;    //default false

                // Runs after all the VAT controls above are set.
                updateRecalcPricesRemark();

                //order settings
                val = orderSettings.FindValue("GENERAL", "EXPIRATIONTIME");
                // Seven is shown when no expiration time is stored.
                leExpirationTime.Text = val == null ? "7" : val.ToString();

                if (cmbOrderRoundingType.Items.Count == 0)
                {
                    cmbOrderRoundingType.Items.AddRange(rounding.ToArray());
                    cmbOrderRoundingType.DisplayMember = "Name";
                    cmbOrderRoundingType.ValueMember = "Value";
                    val = orderSettings.FindValue("GENERAL", "ORDERROUNDINGTYPE");
                    // The stored type is one-based; a missing value selects index 0.
                    int lSelIndex = val == null ? 0 : ((int)val - 1);      //default first value
                    // A stored type beyond the last entry also falls back to index 0, for example
                    // a stored 5 gives 4 and then 0.
                    if (lSelIndex >= cmbOrderRoundingType.Items.Count)
                        lSelIndex = 0;
                    cmbOrderRoundingType.SelectedIndex = lSelIndex;
                }

                val = orderSettings.FindValue("GENERAL", "ORDERROUNDINGMASK");
                // The same 0.5 default as the component mask.
                roundMask = val == null ? 0.5 : (double)val;      //default

                cmbOrderRoundingMask.SelectedItem = roundMask.ToString("0.00", new CultureInfo("en-US"));

                lOrderRoundingPreview.Text = GetRoundingPreview(123.43, cmbOrderRoundingType.SelectedIndex, cmbOrderRoundingMask.SelectedItem);

                // Missing values leave these checkboxes unchecked.
                val = orderSettings.FindValue("GENERAL", "PAYMENTFREEBYDELIVERY"); chbPaymentFreeByDelivery.Checked = (val != null && (bool)val);

                val = orderSettings.FindValue("PREORDER", "NOTINSTORE"); chbPreOrderNotInStore.Checked = (val != null && (bool)val);
                val = orderSettings.FindValue("PREORDER", "PREPARING"); chbPreOrderPreparing.Checked = (val != null && (bool)val);

                // Each user field gets its whole setting value object, or null when none is
                // stored, and its changes go to one shared handler.
                val = orderSettings.FindSettValueObject("GENERAL", "USERFIELD1");
                ownField1.UpdateGuiData(val as GlobalSettValue);
                ownField1.OnChange += ownField1_OnChange;
                val = orderSettings.FindSettValueObject("GENERAL", "USERFIELD2");
                ownField2.UpdateGuiData(val as GlobalSettValue);
                ownField2.OnChange += ownField1_OnChange;
                val = orderSettings.FindSettValueObject("GENERAL", "USERFIELD3");
                ownField3.UpdateGuiData(val as GlobalSettValue);
                ownField3.OnChange += ownField1_OnChange;

                // Built from the freshly loaded order section; SaveSettings later writes its
                // elements back.
                orderNumberConstuctor = new Quaretix.InShop.Modules.OrderNumberConstructor(orderSettings);

                // Each element is tagged with a color chosen by its position.
                for (var i = 0; i <= orderNumberConstuctor.Elements.Count - 1; i++)
                    orderNumberConstuctor.Elements[i].Tag = GetElementColor(i);

                ShowElements(-1);

                //order states
                showOrderStates();
                LoadPriceAdjustSettingForCurrencies();
                showPriceAdjustSetting();

                // Set last, after all the control changes above, so loading does not leave the
                // panel marked as changed.
                dataChanged = false;
                enableEvents = true;

                return true;
            }
            catch (Exception e)
            {
                //General error!
                throw;
            }
        }

        /// <summary>
        /// Reads a stored setting as a bool, returning defValue when it cannot. Strings accept "1"
        /// or "true" and "0" or "false" in any case, and other strings give defValue. Any other
        /// type goes through Convert.ToBoolean, so the int 0 gives false and 5 gives true, while a
        /// type that fails to convert gives defValue.
        /// </summary>
        private bool asBool(object value, bool defValue)
        {
            if (value == null)
                return defValue;

            if (value is bool)
                return (bool)value;

            if (value is string)
            {
                string lStr = value.ToString();
                if (lStr == "1" || lStr.ToLower() == "true")
                    return true;
                if (lStr == "0" || lStr.ToLower() == "false")
                    return false;
                return defValue;
            }

            try
            {
                return Convert.ToBoolean(value);
            }
            catch
            {
                return defValue;
            }
        }

        /// <summary>
        /// This maps the other way, from a level to a combo position: AUTO_PARTIAL is 0, AUTO_FULL is 1
        /// and MANUAL is 2. Any other level gives -1, which clears the combo selection.
        /// </summary>
        private int verificationLevelToComboIndex(EnumTaxPayerVerificationLevel verificationLevel)
        {
            switch (verificationLevel)
            {
                case EnumTaxPayerVerificationLevel.AUTO_PARTIAL:
                    return 0;

                case EnumTaxPayerVerificationLevel.AUTO_FULL:
                    return 1;

                case EnumTaxPayerVerificationLevel.MANUAL:
                    return 2;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// All three user fields use this handler, so an edit in any of them marks the panel
        /// changed.
        /// </summary>
        private void ownField1_OnChange(object sender, EventArgs e)
        {
            OptionsChanged(sender, e);
        }

        /// <summary>
        /// Builds a text like "123.43 -&gt; x", where x is BaseValue rounded with the chosen type
        /// and mask.
        /// </summary>
        private string GetRoundingPreview(double BaseValue, int SelRoundTypeIndex, object SelRoundMask)
        {
            // Stays "?" when no type is selected, no mask is chosen, or the conversion or rounding
            // throws.
            string lResult = "?";

            if (SelRoundTypeIndex > -1 && SelRoundMask != null)
            {
                try
                {
                    double lmask = (double)Convert.ToDouble(SelRoundMask, new CultureInfo("en-US"));
                    // The index is shifted by one because the rounding enum is one-based. For
                    // example, index 2 gives value 3, ROUND.
                    lResult = CalcPrice.RoundValue(BaseValue, (CalcPrice.EnumRoundType)Enum.ToObject(typeof(CalcPrice.EnumRoundType), SelRoundTypeIndex + 1), lmask).ToString();
                }
                catch (Exception)
                {

                    //nebudu v pripade nejake chyby zobrazovat
                }
            }
            return BaseValue.ToString() + " -> " + lResult;

        }

        #endregion

        /// <summary>
        /// Edits count only while enableEvents is on, so changes made by LoadSettings are ignored.
        /// Otherwise it sets dataChanged and passes the sender to the subscribed handler, if there
        /// is one.
        /// </summary>
        private void OptionsChanged(object sender, EventArgs e)
        {
            if (enableEvents)
            {
                dataChanged = true;

                if (ReportDataChangedHandler != null)
                    ReportDataChangedHandler(sender);
            }
        }

        /// <summary>
        /// The callback used to report edits; while it is null, edits only set dataChanged.
        /// </summary>
        public Quaretix.InShop.Designer.Modules.IReportsChanges.DataChangedHandler ReportDataChangedHandler { get; set; }

        /// <summary>
        /// Trims surrounding spaces when a text box loses focus; the sender must be a TextBox or
        /// the cast throws.
        /// </summary>
        private void TextBoxesLeave(object sender, EventArgs e)
        {
            if (enableEvents)
            {
                ((TextBox)sender).Text = ((TextBox)sender).Text.Trim();
            }
        }
    }
}
