/*
 * Handles the order-state and price-adjustment parts of the global settings control. Order states
 * sit in a grid whose rows carry OrderStateInfo tags. Editing, adding or deleting a state goes
 * through FormEditOrderState, updates _orderStates and the per-state send-mail flag held in a
 * lazily loaded tag group, then marks the states as changed with RaiseOrderStatesChanged. Price
 * adjustment is kept per currency code in _priceAdjustSettingForCurrency, which is filled from
 * subsections of priceAdjustSection, shown as a checked list in a popup and written back through
 * PriceAdjustSetting.Save. The shared enableEvents flag suppresses change reports and saves while
 * the code sets check boxes itself, and two popup flags plus a short timer stop the click that
 * closes the popup from reopening it.
 */
using System;
using Quaretix.InShop.Designer.Modules.SMSSenderModule;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.GUI.Components;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges
    {
        /// <summary>
        /// Maps a state to its localized label through the language manager. Every value not
        /// listed, including numbers outside the enum's named members, falls to the Unknown key.
        /// The resource keys do not follow the enum names one to one: FINISHED reads Executed,
        /// SHIPPED reads Reminder1 and SUCCESSFULLY_DELIVERED reads Finished. Changing a label
        /// therefore means editing the key string, not the case.
        /// </summary>
        private string GetKnownOrderStatusText(EnumOrderState state)
        {
            switch (state)
            {
                case EnumOrderState.ACCEPTED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Accepted");
                case EnumOrderState.CANCELLED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Cancelled");
                case EnumOrderState.FINISHED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Executed");
                case EnumOrderState.ISSUED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.New");
                case EnumOrderState.UNEXECUTABLE:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Refused");
                case EnumOrderState.PROCESSING:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Processing");
                case EnumOrderState.PARTIALLY_EXECUTED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.PartiallyExecuted");
                case EnumOrderState.REACTION:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Waiting");
                case EnumOrderState.SHIPPED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Reminder1");
                // Accepting and Unexecutable map to the keys New and Refused.
                case EnumOrderState.SUCCESSFULLY_DELIVERED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Finished");
                case EnumOrderState.UNDELIVERED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Returned");
                case EnumOrderState.RETURNED_TRIALPERIOD:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.ClaimInTrialPeriod");
                case EnumOrderState.RETURNED_COMPLAINT:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Claim");
                default:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.Unknown");
            }
        }

        /// <summary>
        /// Vrati priznak, zda mame posilat email pro dany stav. Pokud neni definovan tag pro dany email, tak vraci FALSE.
        /// </summary>
        private bool getSendMailInfo(short state)
        {
            // The flag is a boolean property of the MailChangeOrderStateToCustomer tag, and
            // getMailConfigName supplies the property's name. An empty name, as for ISSUED,
            // returns false without touching the layout module, and a missing tag also gives
            // false.
            string s = getMailConfigName(state);
            if (!string.IsNullOrEmpty(s))
            {
                Tag t = this.layoutModule.GetTag("MailChangeOrderStateToCustomer");
                bool b = false;
                if (t != null)
                {
                    TagProperties tp = t.GetTagProperty(s);
                    // pokud nemame definovany tag, tak skusime najit tag pro puvodni stav
                    if (tp != null) b = (bool)tp.GetTagPropertyValue();
                    else 
                        if (state > 100)
                        {
                            // A state 105 that has no property of its own inherits the flag of
                            // whatever state GetInnerState returns for it. A state of 100 or less
                            // with no property keeps false.
                            short innerState = _orderStates.GetInnerState(state);
                            b = getSendMailInfo(innerState);
                        }
                }
                return b;
            }
            else return false;
        }
        /// <summary>
        /// Writes the flag into the _mailSetting group rather than into the layout module directly,
        /// so every flag edited in this control builds up in that one group.
        /// </summary>
        private void setSendMailInfo(short state, bool value)
        {
            // timto zajistime, aby pri inicializaci pracovaly prave vyvijene funkce i z jinych zavislych modulu,
            // ktere potrebuji pro pozdejsi praci s tagy mit priparenou instanci
            if(this.layoutModule == null) this.layoutModule = new InShop.LayoutModule.LayoutModule
                (
                    InstanceInfo.Infrastructure.DbEngine,
                    InstanceInfo.Infrastructure.LogObject, 
                    InstanceInfo.Infrastructure.CacheManager, 
                    InstanceInfo.Infrastructure.BusinessCore
                ); 

            string s = getMailConfigName(state);
            if (!string.IsNullOrEmpty(s))
            {
                // The group is fetched and prepared for update only on first use. Later calls
                // reuse the same instance, so flags set for different states all land in it.
                if (_mailSetting == null)
                {
                    // trida pro nastaveni editu
                    _mailSetting = this.layoutModule.GetTagGroups("E3B725FC-3476-4C6D-B6AB-17559C01321C");
                    _mailSetting.PrepareForUpdate();
                }

                // Unlike the read path, a missing tag throws here. The exception propagates out of
                // editOrderState or addNewOrderState before their remaining steps run.
                Tag t = _mailSetting.Tags.FindTag("MailChangeOrderStateToCustomer");
                if (t != null)
                {
                    t.SetTagValue(s, value, true);
                }
                else throw new Exception("Tag MailChangeOrderStateToCustomer not found");
            }
        }

        /// <summary>
        /// Vrati nazev tagu pro hromadne ukladani nastaveni pro odeslani emailu
        /// </summary>
        private string getMailConfigName(short state)
        {
            // An empty name means no mail is ever sent for that state, as for ISSUED or an
            // unlisted built-in value. The tags are those of the SMS sender module.
            if (isBuiltInState(state))
            {
                // Built-in values are cast back to the enum. The returned strings are property
                // names inside the tag and must match the stored names character for character.
                switch ((EnumOrderState)state)
                {
                    case EnumOrderState.ACCEPTED:
                        return "SendMailToCustomer_AcceptedOrder";
                    case EnumOrderState.ISSUED:
                        return string.Empty;
                    case EnumOrderState.CANCELLED:
                        return "SendMailToCustomer_CancelOrder";
                    case EnumOrderState.PROCESSING:
                        return "SendMailToCustomer_ProcessingOrder";
                    case EnumOrderState.PARTIALLY_EXECUTED:
                        return "SendMailToCustomer_PartiallyExecutedOrder";
                    case EnumOrderState.FINISHED:
                        return "SendMailToCustomer_ExecutedOrder";
                    case EnumOrderState.SHIPPED:
                        return "SendMailToCustomer_ShippedOrder";
                    case EnumOrderState.REACTION:
                        return "SendMailToCustomer_ReactionOrder";
                    case EnumOrderState.UNEXECUTABLE:
                        return "SendMailToCustomer_UnExecutebaleOrder";
                    case EnumOrderState.SUCCESSFULLY_DELIVERED:
                        return "SendMailToCustom_SuccessfullyDeliveredOrder";
                    case EnumOrderState.UNDELIVERED:
                        return "SendMailToCustomer_UndeliveredOrder";
                    case EnumOrderState.RETURNED_TRIALPERIOD:
                        return "SendMailToCustomer_ReturnedInTrialPeriodOrder";
                    case EnumOrderState.RETURNED_COMPLAINT:
                        return "SendMailToCustomer_ReturnedAsComplaintOrder";
                    default:
                        return String.Empty;
                }
            }
            // Custom states get a name built from their number. For example, a state 105 that
            // isBuiltInState rejects maps to SendMailToCustomer_OrderCustomState-105. Such names
            // are never empty, so custom states always reach the tag lookup.
            return "SendMailToCustomer_OrderCustomState-" + state.ToString();
        }

        /// <summary>
        /// Only clicks in column 2 open the editor. RowIndex -1 is the header row, and rows whose
        /// Tag is not an OrderStateInfo are ignored.
        /// </summary>
        private void dgOrderStates_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                if (dgOrderStates.Rows[e.RowIndex].Tag is OrderStateInfo)
                {
                    OrderStateInfo stateInfo = dgOrderStates.Rows[e.RowIndex].Tag as OrderStateInfo;
                    editOrderState(e.RowIndex, stateInfo);
                }
            }
        }

        /// <summary>
        /// Works on the row's own OrderStateInfo. Missing shop and mail texts are created first,
        /// with identifiers derived from the state number, so the dialog always receives both
        /// UserText objects. Those texts stay on the object even if the dialog is cancelled.
        /// </summary>
        private void editOrderState(int rowIndex, OrderStateInfo stateInfo)
        {
            FormEditOrderState dlg = new FormEditOrderState();
            if (stateInfo.TextInShop == null)
            {
                stateInfo.TextInShop = new UserText(InstanceInfo.Infrastructure.BusinessCore);
                stateInfo.TextInShop.UserTextIdentifier = OrderStateInfo.getOrderStateTextIdentifier(stateInfo.state);
            }
            if (stateInfo.TextInMail == null)
            {
                stateInfo.TextInMail = new UserText(InstanceInfo.Infrastructure.BusinessCore);
                stateInfo.TextInMail.UserTextIdentifier = OrderStateInfo.getOrderStateMailTextIdentifier(stateInfo.state);
            }
            dlg.StateInfo = stateInfo;
            dlg.LayoutModule = this.layoutModule;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The name is compared before CopyTo, while stateInfo still holds the old name.
                // After CopyTo both names would be equal, and a rename would never reach
                // _orderStates.
                if (dlg.StateInfo.CustomName != stateInfo.CustomName) _orderStates.SetStateName(stateInfo.state, dlg.StateInfo.CustomName);
                setSendMailInfo(stateInfo.state, dlg.StateInfo.SendMailInfo);
                dlg.StateInfo.CopyTo(stateInfo);
                // Column 0 shows the custom name, or DefaultName when the custom name is null or
                // empty. Column 1 shows the mail flag.
                string sName = stateInfo.CustomName;
                if (string.IsNullOrEmpty(sName)) 
                    sName = stateInfo.DefaultName;
                dgOrderStates.Rows[rowIndex].Cells[0].Value = sName;
                dgOrderStates.Rows[rowIndex].Cells[1].Value = stateInfo.SendMailInfo;
                dgOrderStates.InvalidateRow(rowIndex);
                // Both notifications fire only on OK. A cancelled dialog leaves the grid,
                // _orderStates and the mail tag as they were.
                OptionsChanged(this, EventArgs.Empty);
                RaiseOrderStatesChanged();
            }
        }

        /// <summary>
        /// Walks every grid row tagged with an OrderStateInfo and saves its mail and shop texts,
        /// calling PrepareForUpdate before each Save. A text that is still null is skipped.
        /// </summary>
        private void SaveOrderStatesTexts()
        {
            for (int i = 0; i < dgOrderStates.Rows.Count; i++)
            {
                if (dgOrderStates.Rows[i].Tag is OrderStateInfo)
                {
                    OrderStateInfo info = dgOrderStates.Rows[i].Tag as OrderStateInfo;
                    if (info.TextInMail != null)
                    {
                        info.TextInMail.PrepareForUpdate();
                        info.TextInMail.Save();
                    }
                    if (info.TextInShop != null)
                    {
                        info.TextInShop.PrepareForUpdate();
                        info.TextInShop.Save();
                    }
                }
            }
        }
        /// <summary>
        /// The delete button is enabled only when the current row carries a non-built-in state. No
        /// current row, or a row without an OrderStateInfo tag, disables it.
        /// </summary>
        private void dgOrderStates_CurrentCellChanged(object sender, EventArgs e)
        {
            bool enabled = false;
            if (dgOrderStates.CurrentRow != null)
            {
                OrderStateInfo info = dgOrderStates.CurrentRow.Tag as OrderStateInfo;
                if (info != null)
                {
                    enabled = !info.IsBuiltIn;
                }
            }
            tsBtnDeleteOrderState.Enabled = enabled;
        }

        private void tsBtnAddOrderState_Click(object sender, EventArgs e)
        {
            addNewOrderState();
        }

        private OrderStateInfo getCurrentOrderState()
        {
            if (dgOrderStates.CurrentRow != null)
            {
                return dgOrderStates.CurrentRow.Tag as OrderStateInfo;
            }
            return null;
        }

        /// <summary>
        /// Seeds a new custom state from the current row and registers it only if the dialog
        /// returns OK.
        /// </summary>
        private void addNewOrderState()
        {
            OrderStateInfo currentStateInfo = getCurrentOrderState();

            OrderStateInfo info = new OrderStateInfo();
            // The new number is taken before the dialog opens, so both text identifiers and the
            // dialog all refer to the same state number.
            info.state = _orderStates.getNewState();
            info.TextInMail = new UserText(InstanceInfo.Infrastructure.BusinessCore);
            info.TextInMail.UserTextIdentifier = OrderStateInfo.getOrderStateMailTextIdentifier(info.state);
            info.TextInShop = new UserText(InstanceInfo.Infrastructure.BusinessCore);
            info.TextInShop.UserTextIdentifier = OrderStateInfo.getOrderStateTextIdentifier(info.state);

            if (currentStateInfo != null)
            {
                // pokud je aktualni stav vestavny, tak nastavujeme jako jeho uzel, jinak nastavime stejny uzel
                if(currentStateInfo.IsBuiltIn)
                    info.builtInState = (EnumOrderState)currentStateInfo.state;
                else
                    info.builtInState = currentStateInfo.builtInState;
                // The mail flag and custom name are copied as well, so a state added while a
                // custom state is selected starts as a copy of it under the same built-in parent.
                // With no current row, builtInState keeps whatever the new OrderStateInfo holds.
                info.SendMailInfo = currentStateInfo.SendMailInfo;
                info.CustomName = currentStateInfo.CustomName;
            }

            FormEditOrderState dlg = new FormEditOrderState();
            dlg.LayoutModule = this.layoutModule;
            dlg.StateInfo = info;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The dialog's result is copied into a fresh object before registration. Add runs
                // before SetStateName and setSendMailInfo, so the name and flag are set on a state
                // that _orderStates already holds.
                OrderStateInfo newStateInfo = new OrderStateInfo();
                dlg.StateInfo.CopyTo(newStateInfo);
                _orderStates.Add(newStateInfo.state, (short)newStateInfo.builtInState);
                _orderStates.SetStateName(newStateInfo.state, newStateInfo.CustomName);
                setSendMailInfo(newStateInfo.state, newStateInfo.SendMailInfo);
                showOrderStates(newStateInfo.state);
                RaiseOrderStatesChanged();
            }
        }

        private void RaiseOrderStatesChanged()
        {
            // The change is recorded even while events are off. Only the dirty flag and the ReportDataChangedHandler
            // callback depend on enableEvents.
            _orderStatesChanged = true;
            if (enableEvents)
            {
                dataChanged = true;
                if (ReportDataChangedHandler != null) ReportDataChangedHandler(this);
            }
        }

        /// <summary>
        /// Static, so it works only through InstanceInfo. The order-state mappings are reset before
        /// the two module calls, one addressed by GUID and one by the name SMSSenderModule, so any
        /// mapping lookup those modules make happens after the reset.
        /// </summary>
        private static void NotifyOtherModulesOrderStatesChanged()
        {
            InstanceInfo.Infrastructure.BusinessCore.ResetOrderStateMappings();

            InstanceInfo.Invoker.InvokeModuleMethod(new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}"), false, "CustomOrderStatesChanged");
            InstanceInfo.Invoker.InvokeModuleMethod("SMSSenderModule", false, "CustomOrderStatesChanged");
        }
        /// <summary>
        /// Asks for confirmation with the localized query, whose first placeholder receives the
        /// current state's custom name, and deletes only on Yes.
        /// </summary>
        private void tsBtnDeleteOrderState_Click(object sender, EventArgs e)
        {
            string sMsg = getText("queryDeleteOrderState");
            string sCaption = getText("captionDeleteOrderState");
            OrderStateInfo info = getCurrentOrderState();
            string sCustomName = info.CustomName;
            sMsg = string.Format(sMsg, sCustomName);
            if (StandardHTMLDialog.Show(sCaption, sMsg, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                deleteOrderState();
            }
        }

        private void deleteOrderState()
        {
            // Checks again for a current, non-built-in state, so built-in states are never removed
            // here. The row index is read first; the state then leaves _orderStates before its
            // grid row is removed.
            OrderStateInfo info = getCurrentOrderState();
            if (info != null && !info.IsBuiltIn)
            {
                int rowIndex = dgOrderStates.CurrentRow.Index;
                _orderStates.Remove(info.state);
                dgOrderStates.Rows.RemoveAt(rowIndex);
                RaiseOrderStatesChanged();
            }
        }
        /// <summary>
        /// Localized strings for this control are keyed by its Name, a dot and the key. Under a
        /// Name N, the key captionDeleteOrderState is looked up as N.captionDeleteOrderState.
        /// </summary>
        private string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this.Name + "." + key);
        }

        /// <summary>
        /// Reports the change first, then enables the three EU options only for index 0. Any other
        /// index, including -1 for no selection, disables them without changing their checked
        /// state.
        /// </summary>
        private void cbInternationalVATMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
            bool enable = cbInternationalVATMode.SelectedIndex == 0;
            chkNoVATOutsideEU.Enabled = enable;
            chkAllowNoVatToRegisteredInEU.Enabled = enable;
            chkNoOnlinePaymentWithoutVATInEU.Enabled = enable;
        }

        private void chkNoVATOutsideEU_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }

        private void chkAllowNoVatToRegistered_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }

        private void cbVATRegistrationVerificationLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }

        /// <summary>
        /// The recalculation mode box applies only while this check box is on. The remark text is
        /// refreshed in both cases.
        /// </summary>
        private void chkUseDefCountryVATForPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
            cbRecalcPriceWithDefCountry.Enabled = chkUseDefCountryVATForPrice.Checked;
            updateRecalcPricesRemark();
        }

        private void cbRecalcPriceWithDefCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
            updateRecalcPricesRemark();
        }
        /// <summary>
        /// Chooses one of three remark keys. Unchecked gives NORECALC; checked with index 0 gives
        /// WITHOUTVAT; any other index, including -1, gives WITHVAT. The text is then read through
        /// getText as lblRecalcPricesRemark.WITHVAT and so on, under this control's Name.
        /// </summary>
        private void updateRecalcPricesRemark()
        {
            string num = string.Empty;
            if (chkUseDefCountryVATForPrice.Checked)
            {
                int idx = cbRecalcPriceWithDefCountry.SelectedIndex;
                if (idx == 0) num = "WITHOUTVAT";
                else num = "WITHVAT";
            }
            else num = "NORECALC";
            lblRecalcPricesRemark.Text = getText("lblRecalcPricesRemark." + num);
        }

        private void chkNoOnlinePaymentWithoutVATInEU_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }

        private void chkNoOnlinePaymentWithoutVATLocal_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }

        private void chkAIamTaxPayer_CheckedChanged(object sender, EventArgs e)
        {
            // The whole international panel follows the tax payer check box, so unchecking it
            // makes every control inside the panel unusable.
            pnlInternational.Enabled = chkIAmTaxPayer.Checked;
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }

        private void btnShowPriceAdjustCurrencies_Click(object sender, EventArgs e)
        {
            // The guard reads the flag recorded at mouse down. If the popup was open then, this
            // click is the one that closed it, so no new popup is shown. The flag is cleared
            // afterwards either way.
            if (!_isPriceAdjustPopupWhenMouseDown)
            {
                PKPopup popup = new PKPopup(this.pnlAdjustPriceCurrencies);
                popup.Resizable = true;
                // _isPriceAdjustPopup stays true until shortly after the popup closes; see
                // popup_Closed.
                _isPriceAdjustPopup = true;
                popup.Closed += new ToolStripDropDownClosedEventHandler(popup_Closed);
                popup.Opened += new EventHandler(popup_Opened);
                popup.FocusOnOpen = true;
                // When items exist and none is selected, the first one is selected. A selected
                // row, and with it the drawn … button, then exists as soon as the list gets focus.
                if (cblAdjustPriceCurrencies.Items.Count > 0 && cblAdjustPriceCurrencies.SelectedIndex == -1)
                    cblAdjustPriceCurrencies.SelectedIndex = 0;
                // These list options are set again on every open, before the popup shows.
                cblAdjustPriceCurrencies.CheckOnClick = false;
                cblAdjustPriceCurrencies.CheckOnDoubleClick = false;
                cblAdjustPriceCurrencies.CheckOnCheckBoxOnly = true;
                popup.Show(this.lblPriceAdjustSetting);
            }
            _isPriceAdjustPopupWhenMouseDown = false;
        }
        void popup_Opened(object sender, EventArgs e)
        {
            // Focus is moved into the list once the popup is open, in addition to FocusOnOpen set
            // before showing.
            cblAdjustPriceCurrencies.Focus();
        }

        /// <summary>
        /// Refreshes the summary, then clears _isPriceAdjustPopup only when a 50 ms timer ticks. A
        /// MouseDown on the label or button that arrives right after the close still reads true, so
        /// the click that follows does not reopen the popup.
        /// </summary>
        void popup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            PKPopup popup = sender as PKPopup;
            showPriceAdjustSettingSummary();
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += new EventHandler(popupClosedTimer_Tick);
            timer.Start();
        }
        void popupClosedTimer_Tick(object sender, EventArgs e)
        {
            (sender as Timer).Stop();
            _isPriceAdjustPopup = false;
        }
        /// <summary>
        /// Reads each subsection whose code starts with PRICEADJUSTFORCURRENCY. and keys its
        /// setting by the rest of the code, so PRICEADJUSTFORCURRENCY.EUR becomes EUR. A key
        /// already in the map is left untouched: within one pass the first subsection for a code
        /// wins, and entries already held are not overwritten.
        /// </summary>
        private void LoadPriceAdjustSettingForCurrencies()
        {
            for (int i = 0; i < priceAdjustSection.GlobalSettSubSectionCollection.Count; i++)
            {
                GlobalSettSubSection subSecton = priceAdjustSection.GlobalSettSubSectionCollection[i];
                if (subSecton.SubSectionCode.StartsWith("PRICEADJUSTFORCURRENCY."))
                {
                    string subSectonCode = subSecton.SubSectionCode.Substring(("PRICEADJUSTFORCURRENCY.").Length);
                    PriceAdjustSetting priceAdj = new PriceAdjustSetting();
                    if (!_priceAdjustSettingForCurrency.ContainsKey(subSectonCode))
                    {
                        priceAdj.Load(priceAdjustSection, subSecton, subSectonCode);
                        _priceAdjustSettingForCurrency.Add(subSectonCode, priceAdj);
                    }
                }
            }
        }
        /// <summary>
        /// Refills the list from the business core's currencies. Each one whose code has a setting
        /// with AdjustEnabled is checked, currencies without a setting are unchecked, and items
        /// that are not Currency objects are left alone.
        /// </summary>
        private void showPriceAdjustSetting()
        {
            cblAdjustPriceCurrencies.Items.Clear();

            CurrencyCollection currencies = InstanceInfo.Infrastructure.BusinessCore.GetCurrencies();
            BaseBusinessObjectList list = currencies.GetItems();

            cblAdjustPriceCurrencies.Items.AddRange(list.ToArray());

            for (int i = 0; i < cblAdjustPriceCurrencies.Items.Count; i++)
            {
                Currency currency = cblAdjustPriceCurrencies.Items[i] as Currency;
                if (currency != null)
                {
                    if (_priceAdjustSettingForCurrency.ContainsKey(currency.Code))
                    {
                        PriceAdjustSetting priceAdj = _priceAdjustSettingForCurrency[currency.Code];
                        // SetItemChecked raises ItemCheck. For each item turned on here, the
                        // checking path, including its dialog, runs whenever enableEvents is true
                        // at that moment.
                        cblAdjustPriceCurrencies.SetItemChecked(i, priceAdj.AdjustEnabled);
                    }
                    else
                        cblAdjustPriceCurrencies.SetItemChecked(i, false);
                }
            }
            showPriceAdjustSettingSummary();
        }

        /// <summary>
        /// Builds the label from enabled settings only, in the map's key order. None gives
        /// NoPriceAdjustSetting, one fills that code into the single-currency text, and two to five
        /// are joined with commas.
        /// </summary>
        private void showPriceAdjustSettingSummary()
        {
            int num = 0;
            List<string> settingCurrencies = new List<string>();
            foreach (string curr in _priceAdjustSettingForCurrency.Keys)
            {
                PriceAdjustSetting priceAdj = _priceAdjustSettingForCurrency[curr];
                if (priceAdj.AdjustEnabled)
                {
                    num++;
                    settingCurrencies.Add(curr);
                }
            }
            if (num == 0)
                lblPriceAdjustSetting.Text = getText("NoPriceAdjustSetting");
            else
                if (num == 1)
                    lblPriceAdjustSetting.Text = string.Format(getText("PriceAdjustSettingFor1Currency"), settingCurrencies[0]);
                else
                    if (num <= 5)
                        lblPriceAdjustSetting.Text = string.Format(getText("PriceAdjustSettingFor5Currencies"), string.Join(", ", settingCurrencies));
                    else
                    {
                        // zkratim na pet kodu menu a pridam tri tecky pro znazorneni opakovani
                        string[] currs = new string[5];
                        // CopyTo takes exactly five items. These always exist here, because num
                        // equals the list's count and is above five. With seven enabled codes, the
                        // label gets the first five codes, ',...', and 7.
                        settingCurrencies.CopyTo(0, currs, 0, 5);
                        string s = string.Join(", ", currs) + ",...";
                        lblPriceAdjustSetting.Text = string.Format(getText("PriceAdjustSettingForMoreCurrencies"), s, num);
                    }
        }

        private void cblAdjustPriceCurrencies_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Edits the currency under the cursor, which need not be the selected one. A double-click
        /// outside any item gives -1 and does nothing.
        /// </summary>
        private void cblAdjustPriceCurrencies_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int index = cblAdjustPriceCurrencies.IndexFromPoint(e.Location);
            if (index == -1) return;
            Currency currency = cblAdjustPriceCurrencies.Items[index] as Currency;
            PriceAdjustSetting setting = null;
            if (_priceAdjustSettingForCurrency.ContainsKey(currency.Code))
                setting = _priceAdjustSettingForCurrency[currency.Code];
            // A currency with no stored setting starts from a new one with EnsureBand applied. It
            // enters the map only if the dialog returns OK.
            if (setting == null)
            {
                setting = new PriceAdjustSetting();
                setting.EnsureBand();
            }
            PriceAdjustForm dlg = new PriceAdjustForm();
            dlg.ForCurrency = currency;
            dlg.Setting = setting;
            DialogResult rslt = dlg.ShowDialog();
            if (rslt == DialogResult.OK)
            {
                setting = dlg.Setting;
                if (_priceAdjustSettingForCurrency.ContainsKey(currency.Code))
                    _priceAdjustSettingForCurrency[currency.Code] = setting;
                else
                    _priceAdjustSettingForCurrency.Add(currency.Code, setting);
                // Events are switched off while the check box is synced, so the resulting
                // ItemCheck neither reopens the dialog nor reports a change. They are back on
                // before savePriceAdjustSetting, which writes only while enableEvents is true.
                enableEvents = false;
                try
                {
                    cblAdjustPriceCurrencies.SetItemChecked(index, setting.AdjustEnabled);
                }
                finally { enableEvents = true; }
                savePriceAdjustSetting(currency, setting);
            }
            // The summary is refreshed on Cancel too.
            showPriceAdjustSettingSummary();
        }

        private void cblAdjustPriceCurrencies_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the new check state is applied. Invoke from the UI thread
            // runs the handler synchronously, so it finishes, and may change e.NewValue, before
            // the list applies the value.
            if (enableEvents) this.Invoke(new Action<object, ItemCheckEventArgs>(cblAdjustPriceCurrencies_ItemChecked), sender, e);
        }

        private void cblAdjustPriceCurrencies_ItemChecked(object sender, ItemCheckEventArgs e)
        {
            if (!enableEvents) return;
            bool isChecked = (e.NewValue == CheckState.Checked);
            Currency currency = cblAdjustPriceCurrencies.Items[e.Index] as Currency;
            PriceAdjustSetting setting = null;
            if (_priceAdjustSettingForCurrency.ContainsKey(currency.Code))
                setting = _priceAdjustSettingForCurrency[currency.Code];
            // Unchecking turns off an existing setting and saves it at once. A currency without a
            // setting stores nothing.
            if (!isChecked)
            {
                if (setting != null)
                {
                    setting.AdjustEnabled = false;
                    savePriceAdjustSetting(currency, setting);
                }
            }
            else
            {
                // Checking always opens the dialog, either on a new setting or on the existing one
                // with AdjustEnabled forced on.
                if (setting == null)
                {
                    setting = new PriceAdjustSetting();
                    setting.AdjustEnabled = true;
                    setting.EnsureBand();
                }
                setting.AdjustEnabled = true;

                PriceAdjustForm dlg = new PriceAdjustForm();
                dlg.ForCurrency = currency;
                dlg.Setting = setting;
                DialogResult rslt = dlg.ShowDialog();
                if (rslt == DialogResult.OK)
                {
                    setting = dlg.Setting;
                    if (_priceAdjustSettingForCurrency.ContainsKey(currency.Code))
                        _priceAdjustSettingForCurrency[currency.Code] = setting;
                    else
                        _priceAdjustSettingForCurrency.Add(currency.Code, setting);
                    // As in the double-click handler, the sync runs with events off so that this
                    // handler does not run again for the same item.
                    enableEvents = false;
                    try
                    {
                        cblAdjustPriceCurrencies.SetItemChecked(e.Index, setting.AdjustEnabled);
                    }
                    finally { enableEvents = true; }
                    savePriceAdjustSetting(currency, setting);
                }
                else
                {
                    // On Cancel, copying CurrentValue into NewValue reverts the pending check, so
                    // the box stays unchecked. A stored setting is switched back off without
                    // saving, while a newly created one is dropped.
                    e.NewValue = e.CurrentValue;
                    if (_priceAdjustSettingForCurrency.ContainsKey(currency.Code)) setting.AdjustEnabled = false;
                }
            }
            showPriceAdjustSettingSummary();
        }

        private void cblAdjustPriceCurrencies_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is Currency)
            {
                // Shows each Currency by its Name rather than by its ToString result.
                e.Value = ((Currency)e.Value).Name;
            }
        }

        private void cblAdjustPriceCurrencies_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cblAdjustPriceCurrencies.SelectedIndex != -1)
            {
                // Places the edit button over the right end of the selected row. Adding the list's
                // Left and Top converts the item rectangle into the parent's coordinates: rc.Right
                // 200, button width 20 and list Left 10 give X 190.
                Rectangle rc = cblAdjustPriceCurrencies.GetItemRectangle(cblAdjustPriceCurrencies.SelectedIndex);
                btnEditPriceAdjustSetting.Location = new Point(rc.Right - btnEditPriceAdjustSetting.Width + cblAdjustPriceCurrencies.Left,
                            rc.Top + cblAdjustPriceCurrencies.Top);
                btnEditPriceAdjustSetting.Visible = false;
            }
            else
                btnEditPriceAdjustSetting.Visible = false;
        }
        private void btnEditPriceAdjustSetting_Click(object sender, EventArgs e)
        {
            // Edits the selected currency. A new setting takes its AdjustEnabled value from the
            // current check box. On OK the setting is saved while events are still on, and only
            // then is the check box synced with events off.
            Currency currency = cblAdjustPriceCurrencies.SelectedItem as Currency;
            if (currency == null) return;
            bool isChecked = cblAdjustPriceCurrencies.GetItemChecked(cblAdjustPriceCurrencies.SelectedIndex);
            PriceAdjustSetting setting = null;
            if (_priceAdjustSettingForCurrency.ContainsKey(currency.Code))
                setting = _priceAdjustSettingForCurrency[currency.Code];
            else
            {
                setting = new PriceAdjustSetting();
                setting.AdjustEnabled = isChecked;
                setting.EnsureBand();
            }
            PriceAdjustForm dlg = new PriceAdjustForm();
            dlg.ForCurrency = currency;
            dlg.Setting = setting;
            DialogResult rslt = dlg.ShowDialog();
            if (rslt == DialogResult.OK)
            {
                setting = dlg.Setting;
                if (!_priceAdjustSettingForCurrency.ContainsKey(currency.Code))
                    _priceAdjustSettingForCurrency.Add(currency.Code, setting);
                else
                    _priceAdjustSettingForCurrency[currency.Code] = setting;
                savePriceAdjustSetting(currency, setting);
                enableEvents = false;
                try
                {
                    cblAdjustPriceCurrencies.SetItemChecked(cblAdjustPriceCurrencies.SelectedIndex, setting.AdjustEnabled);
                }
                finally { enableEvents = true; }
                showPriceAdjustSettingSummary();
            }
        }

        /// <summary>
        /// Every price-adjustment save in this code passes through here. Save writes into
        /// priceAdjustSection only while enableEvents is true, but OptionsChanged is raised in
        /// every case.
        /// </summary>
        private void savePriceAdjustSetting(Currency currency, PriceAdjustSetting setting)
        {
            if (enableEvents) setting.Save(currency.Code, priceAdjustSection);
            OptionsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Draws the row normally, then overlays a … button on the selected row only. The square
        /// starts two row heights from the right edge and is one row height plus two pixels wide.
        /// For example, bounds with Right 200, Y 32 and height 16 give a button at 168, 31, sized
        /// 18 by 18.
        /// </summary>
        private void cblAdjustPriceCurrencies_CustomDrawItem(object sender, DrawItemEventArgs e)
        {
            FontStyle fontStyle = FontStyle.Regular;
            bool hyperlinkEnabled = false;
            bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            cblAdjustPriceCurrencies.StandardDrawItem(e);
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                Rectangle btnRect = new Rectangle(e.Bounds.Right - 2 * e.Bounds.Height, e.Bounds.Y - 1, e.Bounds.Height + 2, e.Bounds.Height + 2);
                PushButtonState buttonState = PushButtonState.Default;
                if (Control.MouseButtons == System.Windows.Forms.MouseButtons.Left
                        && (btnRect.Contains(cblAdjustPriceCurrencies.PointToClient(Control.MousePosition))))
                {
                    buttonState = PushButtonState.Pressed;
                }
                ButtonRenderer.DrawButton(e.Graphics, btnRect, "…", this.Font, false, PushButtonState.Default);
            }
        }

        private void cblAdjustPriceCurrencies_MouseClick(object sender, MouseEventArgs e)
        {
            int index = cblAdjustPriceCurrencies.IndexFromPoint(e.Location);
            if (index != -1 && index == cblAdjustPriceCurrencies.SelectedIndex)
            {
                // Only clicks on the selected row that fall inside the same square as the drawn
                // button open the editor.
                Rectangle rc = cblAdjustPriceCurrencies.GetItemRectangle(index);
                // The hit area matches the drawn button.
                Rectangle btnRect = new Rectangle(rc.Right - 2 * rc.Height, rc.Y - 1, rc.Height + 2, rc.Height + 2);
                if (btnRect.Contains(e.Location))
                {
                    btnEditPriceAdjustSetting_Click(sender, e);
                }
            }
        }

        private void lblPriceAdjustSetting_Click(object sender, EventArgs e)
        {
            // The label shares the button's open logic, so a click on the summary text behaves
            // like a click on the button.
            btnShowPriceAdjustCurrencies_Click(sender, e);
            _isPriceAdjustPopupWhenMouseDown = false;
        }

        private void lblPriceAdjustSetting_MouseDown(object sender, MouseEventArgs e)
        {
            // Records at mouse down whether the popup was open. The click handler reads this to
            // tell a closing click from an opening one.
            _isPriceAdjustPopupWhenMouseDown = _isPriceAdjustPopup;
        }

        private void btnShowPriceAdjustCurrencies_MouseDown(object sender, MouseEventArgs e)
        {
            // Same record as for the label, so the button also ignores the click that closed the
            // popup.
            _isPriceAdjustPopupWhenMouseDown = _isPriceAdjustPopup;
        }

        private void rbActionPriceRecalcEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }
    }
}
