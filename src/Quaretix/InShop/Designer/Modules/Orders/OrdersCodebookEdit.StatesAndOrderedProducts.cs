/*
 * Connects the order edit form's order, payment and state controls to the order being edited, and
 * renders the order's products as an HTML table. UpdateGUI sets the captions from the language
 * manager. The change handlers copy each edited value into ActualItemObject and then call
 * DataChanged, which marks the form dirty and notifies the master edit form. Apart from
 * leVarSymbol_Leave, the control change handlers first check eventsLocked, so values pushed into
 * controls while events are locked are neither written back nor flagged. ShowOrderedProducts
 * builds the table through a cached renderer and uses the three GetDynamic helpers to choose and
 * fill the optional columns in one shared order. The two status combo boxes are owner-drawn, each
 * item showing an icon and localized text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using DynamicParametersEnum = Quaretix.InShop.Designer.Modules.Orders.Orders.DynamicParametersEnum;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    partial class OrdersCodebookEdit
    {
        /// <summary>
        /// Sets every caption, label, tooltip and date format on the form from the language
        /// manager, then hands off to UpdateGuiExtraPay, LocalizeControl and the integrator, in
        /// that order.
        /// </summary>
        public void UpdateGUI()
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUI starting");
            //			
            //Main Header
            //
            this.masterEditForm.HeaderText = this.infrastructure.LanguageManager.GetString(1410); //"Upravit objednávku";

            // A new ToolTip is created on each call and is used for the three reset buttons only.
            ToolTip toolTip1 = new ToolTip();

            // All three reset buttons show the same localized tooltip string.
            toolTip1.SetToolTip(this.btnResetDelivery, this.infrastructure.LanguageManager.GetString(1821));
            toolTip1.SetToolTip(this.btnResetOrderState, this.infrastructure.LanguageManager.GetString(1821));
            toolTip1.SetToolTip(this.btnResetPayment, this.infrastructure.LanguageManager.GetString(1821));

            // The chained assignment gives all five date pickers the same custom format, so their
            // display format is changed in one place.
            dtpAccepted.CustomFormat = dtpCreatedOn.CustomFormat = dtpExecuted.CustomFormat = dtpPaymentAccepted.CustomFormat = dtpPaymentIssued.CustomFormat = this.infrastructure.LanguageManager.GetString(823);

            this.tpOptionalFields.Text = this.infrastructure.LanguageManager.GetString(1810); //"Volitelná pole"

            this.tpOrder.Text = this.infrastructure.LanguageManager.GetString(1404); //Objednávka
            this.tpProducts.Text = this.infrastructure.LanguageManager.GetString(1405); //Zbozí

            this.gbParams.Text = this.infrastructure.LanguageManager.GetString(1327);// "Parametry";
            this.leOrderNumber.LabelText = this.infrastructure.LanguageManager.GetString(1304);//"Číslo objednávky:";
            this.dtpCreatedOn.LabelText = this.infrastructure.LanguageManager.GetString(1305); //"Vytvořeno:";
            this.dtpAccepted.LabelText = this.infrastructure.LanguageManager.GetString(1306); //"Přijato:";
            this.dtpExecuted.LabelText = this.infrastructure.LanguageManager.GetString(1307); //"Vyřízeno:";
            this.lblStatus.Text = this.infrastructure.LanguageManager.GetString(1331); //"Stav:";
            this.cbCancelRequested.Text = this.infrastructure.LanguageManager.GetString(1332); //"Požadavek na zrušení";
            this.cbAccounted.Text = this.infrastructure.LanguageManager.GetString(1333);//"Účtováno";
            this.lShippingCode.LabelText = this.infrastructure.LanguageManager.GetString(2248); //"Přepravní kód";

            // gbContactAddress.Text is assigned again further down, and because that later
            // assignment runs afterwards, its string is the caption that remains.
            this.gbContactAddress.Text = this.infrastructure.LanguageManager.GetString(1379); //"Řešitel objednávky";

            this.gbPayment.Text = this.infrastructure.LanguageManager.GetString(1394); //"Cena";

            // The "with VAT" and "without VAT" labels take consecutive string ids. Keep each label
            // paired with its id, because the two sets of controls look alike.
            this.cePrice.LabelText = this.infrastructure.LanguageManager.GetString(1395);//"Cena celkem(s DPH):";
            this.cePriceVAT.LabelText = this.infrastructure.LanguageManager.GetString(1396); //"Cena celkem(bez DPH):";
            this.ceTotalPrice.LabelText = this.infrastructure.LanguageManager.GetString(1397); //"Cena zboží (s DPH):";
            this.ceTotalPriceVAT.LabelText = this.infrastructure.LanguageManager.GetString(1398); //"Cena zboží (bez DPH):";

            //payment
            this.gbPayment.Text = this.infrastructure.LanguageManager.GetString(1399);//"Platba";
            this.lePayment.LabelText = this.infrastructure.LanguageManager.GetString(1342); //"Způsob platby:";
            // One chained assignment labels both the payment price and the delivery method price.
            // The delivery labels are then overwritten further down with their own strings.
            this.lePaymentPrice.LabelText = this.leDeliveryMethodPrice.LabelText = this.infrastructure.LanguageManager.GetString(1343); //"Cena (s DPH):";
            this.lePaymentPriceVAT.LabelText = this.leDeliveryMethodPriceVAT.LabelText = this.infrastructure.LanguageManager.GetString(1344); //"Cena (bez DPH):";
            this.lePaymentVAT.LabelText = this.infrastructure.LanguageManager.GetString(1345); //"Sazba DPH:";
            this.dtpPaymentIssued.LabelText = this.infrastructure.LanguageManager.GetString(1400); //"Datum vystavení dokladu:";
            this.dtpPaymentAccepted.LabelText = this.infrastructure.LanguageManager.GetString(1401); //"Datum přijetí platby:";
            this.leVarSymbol.LabelText = this.infrastructure.LanguageManager.GetString(1402); //"Variabilní symbol:";
            this.lblPaymentState.Text = this.infrastructure.LanguageManager.GetString(1403); //"Stav platby:";

            //postage
            this.gbPostage.Text = this.infrastructure.LanguageManager.GetString(1367); //"Doprava";
            this.leDeliveryMethod.LabelText = this.infrastructure.LanguageManager.GetString(1368); //"Způsob dopravy:";
            this.lblDeliveryMethodStatus.Text = this.infrastructure.LanguageManager.GetString(1369); //"Stav:";
            // This label is resolved by control and name rather than by a numeric string id.
            this.leDeliveryPoint.LabelText = this.infrastructure.LanguageManager.GetString(this, "leDeliveryPoint"); //"Výdejní místo:";
            this.ulPostage.Text = this.infrastructure.LanguageManager.GetString(1372); //"Poštovné:";
            this.ulPacking.Text = this.infrastructure.LanguageManager.GetString(1373); //"Balné:";
            this.lePostagePrice.LabelText = this.infrastructure.LanguageManager.GetString(1374); //"Cena (s DPH):";
            this.lePostagePriceVAT.LabelText = this.infrastructure.LanguageManager.GetString(1375); //"Cena (bez DPH):";
            this.lePostageVAT.LabelText = this.lePackingVAT.LabelText = this.infrastructure.LanguageManager.GetString(1376); //"Sazba DPH:;";
            this.lePackingPrice.LabelText = this.infrastructure.LanguageManager.GetString(1377); //"Cena (s DPH):";
            this.lePackingPriceVAT.LabelText = this.infrastructure.LanguageManager.GetString(1378); //"Cena (bez DPH):";

            this.gbInvoiceAddress.Text = this.infrastructure.LanguageManager.GetString(1334); //"Fakturační adresa";
            this.gbDeliveryAddress.Text = this.infrastructure.LanguageManager.GetString(1335);//"Doručovací adresa";
            // This overrides the caption given to gbContactAddress earlier, so this string is the
            // one that shows.
            this.gbContactAddress.Text = this.infrastructure.LanguageManager.GetString(2564);//"Kontaktní adresa";
            // This runs after the shared payment/delivery label assignment above and replaces it
            // for the delivery price controls only.
            this.leDeliveryMethodPrice.LabelText = this.infrastructure.LanguageManager.GetString(1350);//"Cena dopravy(s DPH):";
            this.leDeliveryMethodPriceVAT.LabelText = this.infrastructure.LanguageManager.GetString(1351);//"Cena dopravy(bez DPH):";
            this.cbPreorder.Text = this.infrastructure.LanguageManager.GetString(1927); //Jedná se o předobjednávku
            this.tpComment.Text = this.infrastructure.LanguageManager.GetString(2026);//Poznámky

            this.lbGoToAccount.Text = this.infrastructure.LanguageManager.GetString(4059); // Go to accounting

            // Extra payment captions are set after the main labels and before control-wide
            // localization and the integrator refresh.
            this.UpdateGuiExtraPay();

            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit calling LocalizeControl");
            this.infrastructure.LanguageManager.LocalizeControl(this);
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit calling integrator.UpdateGUI");
            // The integrator gets its GUI update last, after the form's own captions are in place.
            this.integrator.UpdateGUI();
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUI finished");
        }

        /// <summary>
        /// Setting data changed flags- for enabling 'SaveChanges' button and calls 'dataChanged()'method of parent form
        /// 
        /// *Called from UI handler, when UI data changed
        /// </summary>
        public void DataChanged()
        {
            // Returns early while events are locked, so controls filled programmatically during
            // loading do not mark the order as modified.
            if (this.eventsLocked())
                return;
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit DataChanged");
            // The dirty flag is set before the master form is notified.
            this.dataChanged = true;

            if (!this.eventsLocked())
                this.masterEditForm.DataChanged();
        }
        /// <summary>
        /// OnChangeData control event handler- trigger to changed data
        /// Non lock, calls 'DataChanged()' method
        /// Use for:
        /// - TextboxChanged 		
        /// </summary>
        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            // The lock is also checked here, so a text change made while loading never reaches
            // DataChanged.
            if (!this.eventsLocked())
            {
                this.DataChanged();
            }
        }

        /// <summary>
        /// Trims surrounding whitespace when a text box loses focus. Senders that are not TextBox
        /// instances are ignored.
        /// </summary>
        private void TextBoxLeave(object sender, EventArgs e)
        {
            if (sender is TextBox)
                ((TextBox)sender).Text = ((TextBox)sender).Text.Trim();
        }

        /// <summary>
        /// Resolves the display text for a custom order state. A null state falls back to the
        /// built-in text for enum value 0. A non-empty CustomName takes priority over the built-in
        /// text. Otherwise the text of the state's builtInState is used.
        /// </summary>
        public string GetOrderStatusText(CustomOrderState state)
        {
            if (state == null)
                return GetOrderStatusText((BusinessLayer.EnumOrderState)0);
            else if (!String.IsNullOrEmpty(state.CustomName))
                return state.CustomName;
            else
                return GetOrderStatusText(state.builtInState);
        }

        /// <summary>
        /// Maps a built-in order state to localized text. Most states use a fixed numeric string
        /// id, and any value not listed falls through to the generic default text.
        /// </summary>
        public static string GetOrderStatusText(BusinessLayer.EnumOrderState state)
        {
            switch (state)
            {
                case BusinessLayer.EnumOrderState.ACCEPTED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1317);
                case BusinessLayer.EnumOrderState.REACTION: return InstanceInfo.Infrastructure.LanguageManager.GetString(1318);
                case BusinessLayer.EnumOrderState.FINISHED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1319);
                case BusinessLayer.EnumOrderState.ISSUED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1320);
                case BusinessLayer.EnumOrderState.PARTIALLY_EXECUTED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1321);
                case BusinessLayer.EnumOrderState.SHIPPED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1322);
                case BusinessLayer.EnumOrderState.CANCELLED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1323);
                case BusinessLayer.EnumOrderState.PROCESSING: return InstanceInfo.Infrastructure.LanguageManager.GetString(1324);
                case BusinessLayer.EnumOrderState.UNEXECUTABLE: return InstanceInfo.Infrastructure.LanguageManager.GetString(1958);
                // These four states share a name-based key built from the enum member name, so
                // renaming one of these members changes the resource key that is looked up.
                case BusinessLayer.EnumOrderState.SUCCESSFULLY_DELIVERED:
                case BusinessLayer.EnumOrderState.UNDELIVERED:
                case BusinessLayer.EnumOrderState.RETURNED_TRIALPERIOD:
                case BusinessLayer.EnumOrderState.RETURNED_COMPLAINT:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState." + state.ToString());
                default: return InstanceInfo.Infrastructure.LanguageManager.GetString(1364);//Neznámý
            }
        }

        /// <summary>
        /// Maps a payment state to localized text. Values outside the listed cases get the same
        /// default string that the order-state mapping uses.
        /// </summary>
        public static string GetPaymentStatusText(BusinessLayer.EnumPaymentState state)
        {
            switch (state)
            {
                case BusinessLayer.EnumPaymentState.NOTISSUEDYET: return InstanceInfo.Infrastructure.LanguageManager.GetString(1411);//Čeká na odeslání
                case BusinessLayer.EnumPaymentState.ISSUED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1358);//Odeslaná
                case BusinessLayer.EnumPaymentState.REQUEST_ACCEPTED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1359);//Přijatá
                case BusinessLayer.EnumPaymentState.CANCELLED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1360);//Zrušená
                case BusinessLayer.EnumPaymentState.REFUSED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1361);//valuta
                case BusinessLayer.EnumPaymentState.FINISHED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1362);//valuta
                case BusinessLayer.EnumPaymentState.ACCEPTED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1363);//Zaplaceno
                default: return InstanceInfo.Infrastructure.LanguageManager.GetString(1364);//Neznámý
            }
        }

        /// <summary>
        /// Owner-draws one entry of the order-state combo box: a 16x16 icon at the left, then the
        /// state text, highlighted when selected. Each item is a short state id, not a state
        /// object.
        /// </summary>
        private void cbStatus_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // The background is drawn before the index check, so an entry with index -1 (no item)
            // still gets a cleared background and nothing else.
            e.DrawBackground();

            if (e.Index < 0)
                return;

            //draw image first
            var stateId = (short)cbStatus.Items[e.Index];
            // Looks the id up in the custom order states. The result decides both the icon and the
            // text.
            var order = customOrderStates.GetInfo(stateId);
            var text = string.Empty;
            var stateCode = 0;
            // For a known state, the icon is picked by its built-in state code and the text comes
            // from the custom-state overload, so a custom name is shown when one is set.
            if (order != null)
            {
                stateCode = (int)order.builtInState;
                text = GetOrderStatusText(order);
            }
            else
            {
                // For an unknown id, the icon code stays 0 and the text is prefixed with the raw
                // id. For example, id 12 with no matching state shows as "12-" followed by the
                // text for a null state, which is the built-in state 0 text.
                text = stateId + "-" + GetOrderStatusText(order);
            }
            System.Drawing.Image image = this.statusImagesProvider.GetOrderStateImage(stateCode);
            // The icon is drawn only when the provider returns one. The text is drawn either way.
            if (image != null)
                e.Graphics.DrawImage(image, new System.Drawing.Rectangle(e.Bounds.X + 2, e.Bounds.Y, 16, 16));

            //then draw value
            using (System.Drawing.StringFormat drawFormat = new System.Drawing.StringFormat())
            {
                drawFormat.Alignment = System.Drawing.StringAlignment.Near;
                drawFormat.LineAlignment = System.Drawing.StringAlignment.Center;
                drawFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
                drawFormat.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;

                // The text area starts 20 pixels in and is 20 pixels narrower, leaving room for
                // the 16 pixel icon at offset 2. Long text is cut with an ellipsis and never
                // wraps.
                System.Drawing.Rectangle drawDimension = new System.Drawing.Rectangle(e.Bounds.X + 20, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height);
                // The brush follows the selected flag, so the text stays readable on the highlight
                // background.
                e.Graphics.DrawString(text, cbStatus.Font, ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected) ? System.Drawing.SystemBrushes.HighlightText : System.Drawing.SystemBrushes.ControlText, drawDimension, drawFormat);
            }

            e.DrawFocusRectangle();
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit cbStatus_DrawItem");
        }

        /// <summary>
        /// Owner-draws one payment-state entry in the same layout as the order-state combo box.
        /// Here the items are EnumPaymentState values, and the icon is picked by their integer
        /// value.
        /// </summary>
        private void cbPaymentState_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            e.DrawBackground();

            // An index of -1 draws only the background and the focus handling is skipped.
            if (e.Index < 0)
                return;

            //draw image first
            e.Graphics.DrawImage(this.statusImagesProvider.GetPaymentStateImage((int)(BusinessLayer.EnumPaymentState)cbPaymentState.Items[e.Index]), new System.Drawing.Rectangle(e.Bounds.X + 2, e.Bounds.Y, 16, 16));

            //then draw value
            using (System.Drawing.StringFormat drawFormat = new System.Drawing.StringFormat())
            {
                drawFormat.Alignment = System.Drawing.StringAlignment.Near;
                drawFormat.LineAlignment = System.Drawing.StringAlignment.Center;
                drawFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
                drawFormat.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;

                System.Drawing.Rectangle drawDimension = new System.Drawing.Rectangle(e.Bounds.X + 20, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height);
                // The text comes from the static payment mapping. Unknown enum values get the
                // default string.
                e.Graphics.DrawString(GetPaymentStatusText((BusinessLayer.EnumPaymentState)cbPaymentState.Items[e.Index]), cbPaymentState.Font, ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected) ? System.Drawing.SystemBrushes.HighlightText : System.Drawing.SystemBrushes.ControlText, drawDimension, drawFormat);
            }

            e.DrawFocusRectangle();
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit cbPaymentState_DrawItem");
        }

        /// <summary>
        /// Like the other checkbox and date handlers below, this skips work while events are
        /// locked, copies the control value straight onto the edited order, then flags the change.
        /// </summary>
        private void cbCancelRequested_CheckedChanged(object sender, EventArgs e)
        {
            if (this.eventsLocked())
                return;
            ActualItemObject.CancelRequested = cbCancelRequested.Checked;
            this.DataChanged();
        }

        private void cbAccounted_CheckedChanged(object sender, EventArgs e)
        {
            if (this.eventsLocked())
                return;
            ActualItemObject.Accounted = cbAccounted.Checked;
            this.DataChanged();
        }

        /// <summary>
        /// The creation date is copied as-is, including the time part the picker holds.
        /// </summary>
        private void dtpCreatedOn_ValueChanged(object sender, EventArgs e)
        {
            if (this.eventsLocked())
                return;
            ActualItemObject.CreatedOn = dtpCreatedOn.Value;
            this.DataChanged();
        }

        private void dtpAccepted_ValueChanged(object sender, EventArgs e)
        {
            if (this.eventsLocked())
                return;
            ActualItemObject.AcceptedOn = dtpAccepted.Value;
            this.DataChanged();
        }

        private void dtpExecuted_ValueChanged(object sender, EventArgs e)
        {
            if (this.eventsLocked())
                return;
            ActualItemObject.ExecutedOn = dtpExecuted.Value;
            this.DataChanged();
        }

        /// <summary>
        /// The payment date handlers write into the selected payment method, not the order itself.
        /// </summary>
        private void dtpPaymentIssued_ValueChanged(object sender, EventArgs e)
        {
            if (!this.eventsLocked())
            {
                ActualItemObject.SelectedPaymentMethod.PaymentIssuedOn = dtpPaymentIssued.Value;
                this.DataChanged();
            }
        }

        private void dtpPaymentAccepted_ValueChanged(object sender, EventArgs e)
        {
            if (!this.eventsLocked())
            {
                ActualItemObject.SelectedPaymentMethod.PaymentAcceptedOn = dtpPaymentAccepted.Value;
                this.DataChanged();
            }
        }

        /// <summary>
        /// Trims the variable symbol on leaving the field and flags a change only when the trimmed
        /// text differs from the stored value. For example, leaving an unedited field, or one where
        /// only outer spaces were added, does not mark the form dirty.
        /// </summary>
        private void leVarSymbol_Leave(object sender, EventArgs e)
        {
            leVarSymbol.Text = leVarSymbol.Text.Trim();
            if (ActualItemObject.SelectedPaymentMethod.VarSymbol != leVarSymbol.Text)
            {
                ActualItemObject.SelectedPaymentMethod.VarSymbol = leVarSymbol.Text;
                this.DataChanged();
            }
        }

        /// <summary>
        /// Stores the chosen state id on the order. If no execution date has been set yet
        /// (DateTime.MinValue) and the inner state the order now reports is cancelled, returned or
        /// undelivered, the execution date is stamped with the current time. The form is then
        /// refreshed from the order.
        /// </summary>
        private void cbStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.eventsLocked())
                return;
            ActualItemObject.OrderState = (short)cbStatus.SelectedItem;
            // The execution date is stamped only once, so an existing execution date is never
            // overwritten by a later state change.
            if (ActualItemObject.ExecutedOn == DateTime.MinValue)
            {
                switch ((BusinessLayer.EnumInnerOrderState)ActualItemObject.InnerOrderState)
                {
                    case BusinessLayer.EnumInnerOrderState.CANCELLED:
                    case BusinessLayer.EnumInnerOrderState.RETURNED:
                    case BusinessLayer.EnumInnerOrderState.UNDELIVERED:
                        ActualItemObject.ExecutedOn = DateTime.Now;
                        break;
                }
            }
            // The change is flagged before the refresh. UpdateGUIData runs only while events are
            // unlocked.
            this.DataChanged();
            if (!(this.eventsLocked()))
                this.UpdateGUIData();
        }

        /// <summary>
        /// Stores the chosen payment state and fills in the issued and accepted dates the first
        /// time they apply. For example, moving a payment from NOTISSUEDYET straight to ACCEPTED
        /// with both dates unset stamps both with the current time.
        /// </summary>
        private void cbPaymentState_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.eventsLocked())
                return;
            BusinessLayer.EnumPaymentState state = (BusinessLayer.EnumPaymentState)cbPaymentState.SelectedItem;
            //issued date = today in first entering 
            if (state != BusinessLayer.EnumPaymentState.NOTISSUEDYET)
                if (ActualItemObject.SelectedPaymentMethod.PaymentIssuedOn == DatabaseLayer.DBEngine.DATETIME_NULL_VALUE)
                    ActualItemObject.SelectedPaymentMethod.PaymentIssuedOn = DateTime.Now;

            // The state is saved as its short value on the selected payment method.
            ActualItemObject.SelectedPaymentMethod.PaymentState = (short)((BusinessLayer.EnumPaymentState)cbPaymentState.SelectedItem);

            //confirm date = today in first entering, once the payment is received (accepted or finished)
            if (state == BusinessLayer.EnumPaymentState.ACCEPTED || state == BusinessLayer.EnumPaymentState.FINISHED)
                if (ActualItemObject.SelectedPaymentMethod.PaymentAcceptedOn == DatabaseLayer.DBEngine.DATETIME_NULL_VALUE)
                    ActualItemObject.SelectedPaymentMethod.PaymentAcceptedOn = DateTime.Now;

            this.DataChanged();
            // The refresh lets the date pickers show the dates just stamped.
            this.UpdateGUIData();
        }
        /// <summary>
        /// Show ordered products on the html page
        /// </summary>
        private void ShowOrderedProducts(BusinessLayer.Order order)
        {
            // ShowProducts stays true for the whole render and is reset in the finally block, even
            // when rendering throws.
            ShowProducts = true;
            try
            {
                #region Renderer a formát tabulky

                // The renderer is created once and then reused, so its Script link template is
                // fixed at the first render. Later calls keep that template.
                if (this.renderer == null)
                {
                    this.renderer = new OrderedProductsHTMLRenderer();
                    if (_productDetailLinkOnWeb)
                    {
                        // The web-link variant reads the shop address from a configuration section
                        // keyed by the current warehouse index. If that section is missing, Script
                        // keeps the renderer's own default.
                        string section = "Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex.ToString();

                        if (InstanceInfo.Infrastructure.ConfigManager.SectionExists(section))
                        {
                            this.renderer.Script = InstanceInfo.Infrastructure.ConfigManager.ReadValue(section, "WWWAddress");
                            this.renderer.Script =
                                "http://" + this.renderer.Script + "/inshop/scripts/shop.aspx?action=dosearch&productcataloguenumber=";
                        }
                    }
                    else
                    {
                        // Without web links, the template is an in-application command. The
                        // {CATALOGUENUMBER} placeholder in it is presumably filled per product by
                        // the renderer.
                        this.renderer.Script = "agend:products:starttempfilters;searchitem:{CATALOGUENUMBER};openitem:";
                    }

                }
                #endregion

                //find which parameter show (EAN, ProductNo, UserField1, UserField2, UserField3)
                var dynamicParamtersToShow = GetDynamicParametersToShow(order.OrderedProducts);
                //get header for dynamic parameters
                var dynamicHeaderParamters = GetDynamicHeaderParameters(order.OrderedProducts, dynamicParamtersToShow);

                //Hlavička tabulky
                this.renderer.BeginRender();
                // Eight fixed column captions are passed, then the optional columns and their
                // captions as two lists in the same order.
                this.renderer.AddHeader(
                    this.infrastructure.LanguageManager.GetString(1136),
                    this.infrastructure.LanguageManager.GetString(1137),
                    this.infrastructure.LanguageManager.GetString(1138),
                    this.infrastructure.LanguageManager.GetString(1139),
                    this.infrastructure.LanguageManager.GetString(1140),
                    this.infrastructure.LanguageManager.GetString(1141),
                    this.infrastructure.LanguageManager.GetString(1142),
                    this.infrastructure.LanguageManager.GetString(1143),
                    dynamicParamtersToShow,
                    dynamicHeaderParamters
                    );

                //Položky
                for (int i = 0; i < order.OrderedProducts.Count; i++)
                {

                    // Each product row is followed by its chosen properties and then its component
                    // groups, so the three calls must stay in this order.
                    BusinessLayer.OrderedProduct orderProd = order.OrderedProducts[i];
                    // The values come back in the same order as dynamicParamtersToShow, so they
                    // line up with the header captions.
                    List<string> dynamicParamater = GetDynamicParameters(orderProd, dynamicParamtersToShow);

                    // Int32.MinValue marks a missing VAT rate. In that case the column shows a
                    // bare "%".
                    string vatValue = "%";
                    if (!orderProd.VATRateValue.Equals(Int32.MinValue))
                        vatValue = String.Format("{0}%", orderProd.VATRateValue);
                    this.renderer.AddProduct(
                        orderProd.IDProduct,
                        orderProd.NameForMerch,
                        orderProd.CatalogueNumber,
                        String.Format("{0} {1}", orderProd.Pieces, orderProd.Product.MeasurementUnit),
                        order.Currency.FormatPrice(orderProd.PiecePrice),
                        order.Currency.FormatPrice(orderProd.PiecePriceWithVAT),
                        vatValue,
                        order.Currency.FormatPrice(orderProd.AllPiecesPrice),
                        order.Currency.FormatPrice(orderProd.AllPiecesPriceWithVAT),
                        orderProd.BuyedForPoints,
                        orderProd.PriceInPoints,
                        orderProd.AsGift,
                        dynamicParamtersToShow,
                        dynamicParamater);


                    for (int j = 0; j < orderProd.OrderedProductBase.DecidedProductProperties.Count; j++)
                    {
                        string itemValue = string.Empty;
                        // Boolean property values are replaced by one of two localized strings.
                        // Every other value is shown through ToString.
                        Object aValue = orderProd.OrderedProductBase.DecidedProductProperties[j].ValueForMerch;
                        if (aValue.GetType() == typeof(System.Boolean))
                            itemValue = ((Boolean)aValue) ? infrastructure.LanguageManager.GetString(1325) : infrastructure.LanguageManager.GetString(1326);
                        else
                            itemValue = aValue.ToString();

                        // The merchant-facing property name is preferred, and the customer-facing
                        // name is used when the merchant one is null or empty.
                        string propNameToAdd = String.IsNullOrEmpty(orderProd.OrderedProductBase.DecidedProductProperties[j].PropertyNameForMerch) ? orderProd.OrderedProductBase.DecidedProductProperties[j].PropertyNameForCust : orderProd.OrderedProductBase.DecidedProductProperties[j].PropertyNameForMerch;
                        // false marks this as a property of the product row itself. Component
                        // properties below pass true.
                        this.renderer.AddProperty(propNameToAdd, itemValue, false);
                    }


                    if (orderProd.ComponentOfOrderedProducts.Count > 0)
                    {
                        // Collects component indexes by component group id, so that each group is
                        // rendered as one block. For example, components in groups [5, 7, 5] give
                        // 5 -> [0, 2] and 7 -> [1].
                        Hashtable icgls = new Hashtable();
                        for (int j = 0; j < orderProd.ComponentOfOrderedProducts.Count; j++)
                        {
                            // A missing key yields null from the Hashtable, which starts a new
                            // index list for that group.
                            List<int> idxs = (List<int>)icgls[orderProd.ComponentOfOrderedProducts[j].IDComponentGroup];
                            if (idxs == null)
                            {
                                idxs = new List<int>();
                                icgls.Add(orderProd.ComponentOfOrderedProducts[j].IDComponentGroup, idxs);
                            }

                            idxs.Add(j);
                        }

                        // Hashtable does not keep insertion order, so groups may appear in a
                        // different order than their first components.
                        foreach (int key in icgls.Keys)
                        {
                            // The group caption is taken from the first component collected for
                            // that group.
                            BusinessLayer.ComponentOfOrderedProduct compOp = orderProd.ComponentOfOrderedProducts[((List<int>)icgls[key])[0]];
                            this.renderer.AddComponentGroup(compOp.ComponentGroupNameForMerch);

                            List<int> idxs = (List<int>)icgls[key];
                            for (int j = 0; j < idxs.Count; j++)
                            {
                                compOp = orderProd.ComponentOfOrderedProducts[idxs[j]];
                                // The component quantity uses the parent product's measurement
                                // unit. Prices are formatted in the order's currency.
                                this.renderer.AddComponent(
                                    compOp.IDProduct,
                                    compOp.OrderedProductBase.ProductNameForMerch,
                                    compOp.OrderedProductBase.CatalogueNumber,
                                    String.Format("{0} {1}", compOp.OrderedProductBase.Pieces, orderProd.Product.MeasurementUnit),
                                    order.Currency.FormatPrice(compOp.OrderedProductBase.PiecePrice),
                                    order.Currency.FormatPrice(compOp.OrderedProductBase.PiecePriceWithVAT),
                                    String.Format("{0}%", compOp.OrderedProductBase.VATRateValue),
                                    order.Currency.FormatPrice(compOp.OrderedProductBase.AllPiecesPrice),
                                    order.Currency.FormatPrice(compOp.OrderedProductBase.AllPiecesPriceWithVAT)

                                    );

                                for (int k = 0; k < compOp.OrderedProductBase.DecidedProductProperties.Count; k++)
                                {
                                    string itemValue = string.Empty;
                                    Object aValue = compOp.OrderedProductBase.DecidedProductProperties[k].ValueForMerch;
                                    if (aValue.GetType() == typeof(System.Boolean))
                                        itemValue = ((Boolean)aValue) ? infrastructure.LanguageManager.GetString(1325) : infrastructure.LanguageManager.GetString(1326);
                                    else
                                        itemValue = aValue.ToString();

                                    // Component properties use only the merchant-facing name.
                                    this.renderer.AddProperty(compOp.OrderedProductBase.DecidedProductProperties[k].PropertyNameForMerch, itemValue, true);
                                }
                            }
                        }
                    }
                }

                // The HTML is taken only after EndRender, and assigning DocumentText loads it into
                // the browser control.
                this.renderer.EndRender();
                this.wbOrderedProducts.DocumentText = this.renderer.InnerHTML;
                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit ShowOrderedProducts finished");
            }
            catch (Exception ex)
            {
                // Any failure while rendering is logged and the browser keeps its previous
                // content.
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
            finally
            {
                ShowProducts = false;
            }
        }
        /// <summary>
        /// Finding dynamic parameters to show (EAN, ProductNo, UserField1, UserField2, UserField3)
        /// </summary>
        /// <param name="orderedProductCollection"></param>
        /// <returns></returns>
        private List<DynamicParametersEnum> GetDynamicParametersToShow(BusinessLayer.OrderedProductCollection orderedProductCollection)
        {
            // Builds the list of optional columns to show. A column is added the first time any
            // product has a non-empty value for it, so the order follows first appearance. For
            // example, if product A has only UserField2 and product B has an EAN, the result is
            // [UserField2, EAN].
            var dynamicParamtersToShow = new List<DynamicParametersEnum>();
            try
            {
                foreach (BusinessLayer.OrderedProduct orderedProd in orderedProductCollection)
                {
                    //EAN
                    if (!String.IsNullOrEmpty(orderedProd.EAN))
                        if (!dynamicParamtersToShow.Contains(DynamicParametersEnum.EAN))
                            dynamicParamtersToShow.Add(DynamicParametersEnum.EAN);

                    //ProductNo
                    if (!String.IsNullOrEmpty(orderedProd.ProductNo))
                        if (!dynamicParamtersToShow.Contains(DynamicParametersEnum.ProductNo))
                            dynamicParamtersToShow.Add(DynamicParametersEnum.ProductNo);

                    //UserField1
                    if (!String.IsNullOrEmpty(orderedProd.UserField1))
                        if (!dynamicParamtersToShow.Contains(DynamicParametersEnum.UserField1))
                            dynamicParamtersToShow.Add(DynamicParametersEnum.UserField1);

                    //UserField2
                    if (!String.IsNullOrEmpty(orderedProd.UserField2))
                        if (!dynamicParamtersToShow.Contains(DynamicParametersEnum.UserField2))
                            dynamicParamtersToShow.Add(DynamicParametersEnum.UserField2);

                    //UserField3
                    if (!String.IsNullOrEmpty(orderedProd.UserField3))
                        if (!dynamicParamtersToShow.Contains(DynamicParametersEnum.UserField3))
                            dynamicParamtersToShow.Add(DynamicParametersEnum.UserField3);
                }
            }
            catch (Exception ex)
            {
                // On an exception, the columns found so far are still returned.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            return dynamicParamtersToShow;
        }
        /// <summary>
        /// Get dynamic header parameters
        /// </summary>
        private List<String> GetDynamicHeaderParameters(BusinessLayer.OrderedProductCollection orderedProductCollection, List<DynamicParametersEnum> dynamicParamtersToShow)
        {
            var result = new List<string>();
            try
            {
                foreach (var dynamicParam in dynamicParamtersToShow)
                {
                    switch (dynamicParam)
                    {
                        case DynamicParametersEnum.EAN:
                            result.Add(infrastructure.LanguageManager.GetString(3890));
                            break;
                        case DynamicParametersEnum.ProductNo:
                            result.Add(infrastructure.LanguageManager.GetString(3891));
                            break;
                        case DynamicParametersEnum.UserField1:
                            // The three user fields share one template string, formatted with the
                            // field number 1, 2 or 3.
                            result.Add(String.Format(infrastructure.LanguageManager.GetString(1202), 1));
                            break;
                        case DynamicParametersEnum.UserField2:
                            result.Add(String.Format(infrastructure.LanguageManager.GetString(1202), 2));
                            break;
                        case DynamicParametersEnum.UserField3:
                            result.Add(String.Format(infrastructure.LanguageManager.GetString(1202), 3));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            return result;
        }
        /// <summary>
        /// Get dynamic parameters
        /// </summary>
        private List<string> GetDynamicParameters(BusinessLayer.OrderedProduct orderedProduct, List<DynamicParametersEnum> dynamicParamtersToShow)
        {
            var result = new List<string>();
            try
            {
                foreach (var dynamicParam in dynamicParamtersToShow)
                {
                    switch (dynamicParam)
                    {
                        case DynamicParametersEnum.EAN:
                            result.Add(orderedProduct.EAN);
                            break;
                        case DynamicParametersEnum.ProductNo:
                            result.Add(orderedProduct.ProductNo);
                            break;
                        case DynamicParametersEnum.UserField1:
                            result.Add(orderedProduct.UserField1);
                            break;
                        case DynamicParametersEnum.UserField2:
                            result.Add(orderedProduct.UserField2);
                            break;
                        case DynamicParametersEnum.UserField3:
                            result.Add(orderedProduct.UserField3);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            return result;
        }

        /// <summary>
        /// Copies the preorder flag onto the order while events are unlocked.
        /// </summary>
        private void cbPreorder_CheckedChanged(object sender, EventArgs e)
        {
            if (this.eventsLocked())
                return;
            ActualItemObject.PreOrder = cbPreorder.Checked;
            this.DataChanged();
        }

        /// <summary>
        /// Resets the order to ISSUED without checking the event lock. The change is always
        /// flagged, and the form is refreshed only while unlocked.
        /// </summary>
        private void btnResetOrderState_Click(object sender, EventArgs e)
        {
            ActualItemObject.OrderState = (short)BusinessLayer.EnumOrderState.ISSUED;
            this.DataChanged();
            if (!(this.eventsLocked()))
                this.UpdateGUIData();
        }

        /// <summary>
        /// Puts the selected payment method back to NOTISSUEDYET. The issued and accepted dates
        /// already stored are left as they are.
        /// </summary>
        private void btnResetPayment_Click(object sender, EventArgs e)
        {
            ActualItemObject.SelectedPaymentMethod.PaymentState = (short)BusinessLayer.EnumPaymentState.NOTISSUEDYET;
            this.DataChanged();
            if (!(this.eventsLocked()))
                this.UpdateGUIData();
        }

        /// <summary>
        /// Returns the selected delivery method to WAITINGFOREXPEDITION, then flags the change and
        /// refreshes the form the same way as the other reset buttons.
        /// </summary>
        private void btnResetDelivery_Click(object sender, EventArgs e)
        {
            ActualItemObject.SelectedDeliveryMethod.DeliveryState = (short)BusinessLayer.EnumDeliveryState.WAITINGFOREXPEDITION;
            this.DataChanged();
            if (!(this.eventsLocked()))
                this.UpdateGUIData();
        }

    }
}
