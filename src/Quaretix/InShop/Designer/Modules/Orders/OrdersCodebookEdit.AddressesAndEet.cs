/*
 * Event handlers and loaders of the order editor for the comment, shipping code, ordered-products
 * browser, the delivery, invoice and contact addresses, the delivery-state combo box, the VAT flag
 * and the EET receipt panel. Handlers copy control values into ActualItemObject and call
 * DataChanged. Those that check eventsLocked ignore changes raised while a loader runs between
 * lockEvents and unlockEvents. Most handlers catch exceptions and pass them to ProtocolSender
 * instead of letting them reach WinForms. EET display takes two steps: setEETVisible stores the
 * flag from getIsEETEnabled, and ShowEET reads it to fill the panels from the order's last
 * transfer record.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.BusinessLayer;
using System.Diagnostics;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    public partial class OrdersCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl
    {
        #region Form Events

        /// <summary>
        /// Trims the text before storing it, copies it into tbComment2 so both comment boxes match,
        /// and marks the order changed; assigning tbComment.Text also raises TextChanged.
        /// </summary>
        private void tbComment_Leave(object sender, EventArgs e)
        {
            try
            {
                tbComment.Text = tbComment.Text.Trim();
                this.ActualItemObject.Comment = tbComment.Text;
                tbComment2.Text = tbComment.Text;
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// The trimmed code is written only when the order has a selected delivery method;
        /// otherwise the typed text is not stored anywhere.
        /// </summary>
        private void lShippingCode_Leave(object sender, EventArgs e)
        {
            try
            {
                if (this.ActualItemObject.SelectedDeliveryMethod != null)
                {
                    this.ActualItemObject.SelectedDeliveryMethod.ShippingCode = lShippingCode.Text.Trim();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Links are intercepted only while ShowProducts is false: "agend:" links go to the
        /// ContentPanel module's FollowLink, and web links containing "dosearch" are started as a
        /// process. Both cancel navigation so the page stays, and any other URL loads in the
        /// control as usual.
        /// </summary>
        private void wbOrderedProducts_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            //otevre specificke URL odkazy v browseru
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (!ShowProducts)
                {
                    if (e.Url.AbsoluteUri.Contains("agend:"))
                    {
                        String lnkGoTo = e.Url.AbsoluteUri;
                        InstanceInfo.Invoker.InvokeModuleMethod("ContentPanel", "FollowLink", new object[] { lnkGoTo });
                        e.Cancel = true;
                    }
                    else if (e.Url.AbsoluteUri.Contains("dosearch") && isWebUrl(e.Url))
                    {
                        // Starts a process with the URL as FileName; if that throws
                        // Win32Exception, the handler below shows the URL instead.
                        Process p = new Process();
                        p.StartInfo.FileName = e.Url.AbsoluteUri;
                        p.Start();
                        e.Cancel = true;
                    }
                }
                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit wbOrderedProducts_Navigating");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // The dialog shows the URL in a read-only text box that fills it, so the user can
                // copy it by hand; MinimumSize is taken after the box is added, so the dialog
                // cannot shrink below that size.
                MSMultiChoice msmc = new MSMultiChoice(this.infrastructure, this.infrastructure.LanguageManager.GetString(3763));
                TextBox tb = new TextBox();
                tb.Text = e.Url.AbsoluteUri;
                tb.Dock = System.Windows.Forms.DockStyle.Fill;
                tb.ReadOnly = true;

                msmc.DoTheSameForAllVisibility = false;
                msmc.Text = this.infrastructure.LanguageManager.GetString(0);
                msmc.AddControl(tb);
                msmc.MinimumSize = msmc.Size;
                msmc.Show(this.ParentForm);
            }
            catch (Exception ex)
            {
                // Adds whichever of the frame name and URL are non-null to the log entry.
                if (e != null && e.Url != null && e.TargetFrameName != null)
                    ProtocolSender.Instance.LogException(ex, this.infrastructure, "e.TargetFrameName: "+e.TargetFrameName+"e.Url: "+e.Url.ToString());
                else if (e != null && e.Url != null)
                    ProtocolSender.Instance.LogException(ex, this.infrastructure, "e.Url: " + e.Url.ToString());
                else if(e != null && e.TargetFrameName != null)
                    ProtocolSender.Instance.LogException(ex, this.infrastructure, "e.TargetFrameName: " + e.TargetFrameName);
                else
                    ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
            finally
            {
                // Resets the wait cursor on every path, including cancelled navigation and caught
                // errors.
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// True only for absolute URIs with the http or https scheme, so a "dosearch" link with the
        /// file scheme, or a relative one, is left to the browser.
        /// </summary>
        private static bool isWebUrl(Uri url)
        {
            return url != null && url.IsAbsoluteUri
                && (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps);
        }

        private void dgwExtraPay_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Only data row 0 is made bold; header cells have RowIndex -1 and stay normal. A
                // new Font is created each time a cell of that row is painted.
                if (e.RowIndex == 0)
                {
                    //tucne pismo
                    e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Loaders set this text while events are locked, so loading a comment does not count as an
        /// edit.
        /// </summary>
        private void tbComment_TextChanged(object sender, EventArgs e)
        {
            if (!eventsLocked())
                DataChanged();
        }

        /// <summary>
        /// Browser shortcuts are enabled only while Ctrl+C is pressed, so copying works; any other
        /// key press turns them off again.
        /// </summary>
        private void wbOrderedProducts_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                if (e.Control && e.KeyCode == Keys.C)
                {
                    wbOrderedProducts.WebBrowserShortcutsEnabled = true;
                }
                else
                    wbOrderedProducts.WebBrowserShortcutsEnabled = false;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Empty text is skipped because Clipboard.SetText throws on an empty string. The sender is
        /// expected to be a TextBox; any other sender makes the cast yield null, and the resulting
        /// exception is logged.
        /// </summary>
        private void TextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty((sender as TextBox).Text))
                    Clipboard.SetText((sender as TextBox).Text);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
        }

        /// <summary>
        /// Asks another module, addressed by GUID, to show the ordering account, then refreshes the
        /// address fields; exceptions here are not caught.
        /// </summary>
        private void lbGoToAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            InstanceInfo.Invoker.InvokeModuleMethod(new Guid("{7B5C485D-35E2-437b-96D9-74874800D58E}"), "ShowAccount", new object[] { this.ActualItemObject.OrderingAccount });
            UpdateGuiAddressData();
        }

        #endregion Form Events


        /// <summary>
        /// Picks the address to edit in this order: the order's own delivery address, then the
        /// delivery address of a guest account's subject, otherwise a new empty Address that is
        /// assigned to the order. Addresses whose PrimaryKey is not int.MinValue are refreshed
        /// first. Example: a guest order without its own address shows the subject's address with
        /// the editor disabled, and the order's DeliveryAddress stays null.
        /// </summary>
        private void LoadDeliverytAddress(Quaretix.InShop.BusinessLayer.Order ActualItemObject)
        {
            try
            {
                // Events stay locked while SetAddress fills the editor; the inner finally unlocks
                // them even when loading throws, and the outer catch only logs.
                lockEvents();
                try
                {
                    InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit LoadDeliveryAddress");
                    Address da = null;
                    if (ActualItemObject.DeliveryAddress != null)
                    {
                        if (ActualItemObject.DeliveryAddress.PrimaryKey != int.MinValue)
                            ActualItemObject.DeliveryAddress.Refresh();
                        da = ActualItemObject.DeliveryAddress;
                    }
                    if (da == null && ActualItemObject.OrderingAccount != null && ActualItemObject.OrderingAccount.UniqueID == "ACCOUNT_GUEST" && ActualItemObject.OrderingAccount.Subject != null && ActualItemObject.OrderingAccount.Subject.DeliveryAddress != null)
                    {
                        //Tehdy zachovame existujici adresu a umozneme preplneni dat z uctu nacitanim dat
                        oaecDeliveryAddress.Enabled = false;
                        if (ActualItemObject.OrderingAccount.Subject.DeliveryAddress.PrimaryKey != int.MinValue)
                            ActualItemObject.OrderingAccount.Subject.DeliveryAddress.Refresh();
                        da = ActualItemObject.OrderingAccount.Subject.DeliveryAddress;
                    }
                    if (da == null)
                    {
                        ActualItemObject.DeliveryAddress = new Address(InstanceInfo.Infrastructure.BusinessCore);
                        da = ActualItemObject.DeliveryAddress;
                    }

                    oaecDeliveryAddress.SetAddress(da);
                }
                finally
                {
                    unlockEvents();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }


        #region Methods




        /// <summary>
        /// Forwards edits from the delivery address editor as an order change.
        /// </summary>
        private void oaecDeliveryAddress_DataChanged(object sender, EventArgs e)
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit oaecDeliveryAddress_DataChanged");
            DataChanged();
        }

        #endregion


        /// <summary>
        /// Owner-drawn item: background first, then the state icon in a 16x16 box at X+2, then the
        /// text from X+20 on one line with ellipsis trimming, in highlight colour when selected. An
        /// index below 0 draws only the background. Items must be boxed EnumDeliveryState values
        /// for the casts to succeed.
        /// </summary>
        private void cbDeliveryMethodStatus_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0) return;

            //ItemDelivery
            e.Graphics.DrawImage(statusImagesProvider.GetDeliveryStateImage((int)(EnumDeliveryState)cbDeliveryMethodStatus.Items[e.Index]), new Rectangle(e.Bounds.X + 2, e.Bounds.Y, 16, 16));

            using (var format = new StringFormat())
            {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;

                var bounds = new Rectangle(e.Bounds.X + 20, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height);
                e.Graphics.DrawString(GetDeliveryStatusText((EnumDeliveryState)cbDeliveryMethodStatus.Items[e.Index]),
                    this.cbDeliveryMethodStatus.Font,
                    ((e.State & DrawItemState.Selected) == DrawItemState.Selected) ? SystemBrushes.HighlightText : SystemBrushes.ControlText,
                    bounds,
                    format);
            }

            e.DrawFocusRectangle();

            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit cbDeliveryMethodStatus_DrawItem");
        }


        /// <summary>
        /// Each listed delivery state maps to its own language string id; any other value falls
        /// back to string 1364.
        /// </summary>
        public static string GetDeliveryStatusText(EnumDeliveryState state)
        {
            switch (state)
            {
                case EnumDeliveryState.WAITINGFOREXPEDITION:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1412);
                case EnumDeliveryState.NoTDEFINED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1406);
                case EnumDeliveryState.ONTHEROAD:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1407);
                case EnumDeliveryState.DELIVERED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1408);
                case EnumDeliveryState.EXPEDITED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1409);
            }

            return InstanceInfo.Infrastructure.LanguageManager.GetString(1364);
        }

        /// <summary>
        /// Ignored while loading. Otherwise stores the chosen state as a short on the selected
        /// delivery method, which is not null-checked here, then marks the order changed and calls
        /// UpdateGUIData.
        /// </summary>
        private void cbDeliveryMethodStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsLocked()) return;
            this.ActualItemObject.SelectedDeliveryMethod.DeliveryState = (short)(EnumDeliveryState)cbDeliveryMethodStatus.SelectedItem;
            DataChanged();
            UpdateGUIData();
        }

        /// <summary>
        /// Uses the same selection order as LoadDeliverytAddress, applied to the invoice address
        /// and oaecInvoiceAddress.
        /// </summary>
        private void LoadInvoiceAddress(Quaretix.InShop.BusinessLayer.Order ActualItemObject)
        {
            try
            {
                lockEvents();
                try
                {
                    InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit LoadInvoiceAddress");
                    Address ia = null;
                    if (ActualItemObject.InvoiceAddress != null)
                    {
                        if (ActualItemObject.InvoiceAddress.PrimaryKey != int.MinValue)
                            ActualItemObject.InvoiceAddress.Refresh();
                        ia = ActualItemObject.InvoiceAddress;
                    }
                    if (ia == null && ActualItemObject.OrderingAccount != null && ActualItemObject.OrderingAccount.UniqueID == "ACCOUNT_GUEST" && ActualItemObject.OrderingAccount.Subject != null && ActualItemObject.OrderingAccount.Subject.InvoiceAddress != null)
                    {
                        //Tehdy zachovame existujici adresu a umozneme preplneni dat z uctu nacitanim dat
                        oaecInvoiceAddress.Enabled = false;
                        if (ActualItemObject.OrderingAccount.Subject.InvoiceAddress.PrimaryKey != int.MinValue)
                            ActualItemObject.OrderingAccount.Subject.InvoiceAddress.Refresh();
                        ia = ActualItemObject.OrderingAccount.Subject.InvoiceAddress;
                    }
                    if (ia == null)
                    {
                        ActualItemObject.InvoiceAddress = new Address(InstanceInfo.Infrastructure.BusinessCore);
                        ia = ActualItemObject.InvoiceAddress;
                    }

                    oaecInvoiceAddress.SetAddress(ia);
                }
                finally
                {
                    unlockEvents();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void oaecInvoiceAddress_DataChanged(object sender, EventArgs e)
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit oaecInvoiceAddress_DataChanged");
            DataChanged();
        }


        /// <summary>
        /// Shows the account subject's contact address, or clears the editor with null when the
        /// account, subject or address is missing; unlike the order addresses, it is refreshed
        /// whatever its primary key.
        /// </summary>
        private void LoadContactAddress(Account account)
        {
            try
            {
                lockEvents();
                try
                {
                    InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit LoadContactAddress");
                    if (account != null && account.Subject != null && account.Subject.ContactAddress != null)
                    {
                        account.Subject.ContactAddress.Refresh();

                        //predvyplnit podle veci z fimy, pokud lze a ctl mas prazdne
                        if (account.Subject.Firm != null)
                        {
                            // Firm values fill only empty fields: with TaxID empty and Firm.TaxID
                            // set, the firm's value is copied, while a non-empty TaxID is kept.
                            // These writes change the address object itself before it reaches the
                            // editor.
                            if (String.IsNullOrEmpty(account.Subject.ContactAddress.FirmName))
                                account.Subject.ContactAddress.FirmName = account.Subject.Firm.CompanyName;
                            if (String.IsNullOrEmpty(account.Subject.ContactAddress.CompanyID))
                                account.Subject.ContactAddress.CompanyID = account.Subject.Firm.CompanyID;
                            if (String.IsNullOrEmpty(account.Subject.ContactAddress.TaxID))
                                account.Subject.ContactAddress.TaxID = account.Subject.Firm.TaxID;
                        }

                        oaecContactAddress.SetAddress(account.Subject.ContactAddress);
                    }
                    else
                    {
                        oaecContactAddress.SetAddress(null);
                    }


                }
                finally
                {
                    unlockEvents();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void btnMaximizeComment_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedTab = tpComment;
        }

        /// <summary>
        /// Ignored while loading; otherwise writes the checkbox state straight to the order's
        /// VATFree flag.
        /// </summary>
        private void cbVATFree_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsLocked()) return;
            ActualItemObject.VATFree = cbVATFree.Checked;
            DataChanged();
        }

        /// <summary>
        /// Shows the order's VATInfo text through the tooltip component.
        /// </summary>
        private void pbVATInfo_Click(object sender, EventArgs e)
        {
            this.mkToolTip1.Show(this.ActualItemObject.VATInfo, null, 0, 0);
        }

        /// <summary>
        /// Looks up a localised string by key within the scope of this control.
        /// </summary>
        private String getText(String key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
        }

        /// <summary>
        /// Builds a new provider collection named ActiveEETs, limited to active providers, on each
        /// call; EET counts as enabled when at least one provider is found.
        /// </summary>
        private bool getIsEETEnabled()
        {
            var eets = new EetProviderCollection(InstanceInfo.Infrastructure.BusinessCore, "ActiveEETs");
            eets.ActiveOnly = true;
            return eets.Count > 0;
        }

        /// <summary>
        /// The caption and ShowEET both depend on this value; call it before ShowEET, which reads
        /// _eetEnabled.
        /// </summary>
        private void setEETVisible(bool value)
        {
            this.lblCaptionEET.Visible = value;
            this._eetEnabled = value;
        }

        private void ShowEET()
        {
            //skryjeme hlaseni o odlozeni a pak podle stavu objednavky to zobrazime
            lblEETIsPostponed.Visible = false;

            // The postponed label was hidden just above, so it shows only when the current record
            // sets it below; with EET disabled, the panels are left untouched.
            if (this._eetEnabled)
            {
                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit ShowEET");
                var order = this.ActualItemObject;
                if (order.LastEETTransferRecord != null)
                {
                    //vime, ze se objednavka na uctence podepisovala
                    //budeme zjistovat a zobrazovat doklad a FIK z EET
                    String key = "lblCaptionEET.";
                    if (order.LastEETTransferRecord.Mode == EetTransferRecordMode.Normal)
                        key += "Normal";
                    else
                        key += "Simple";
                    if (order.LastEETTransferRecord.IsTest)
                        key += ".Test";

                    // Document info is shown on success, or when a BKP exists and the state is
                    // neither failed (negative) nor unknown. A record that has a BKP but no success shows the
                    // document with a missing-FIK label.
                    bool showDocInfo =
                        order.LastEETTransferRecord.State == EetTransferRecordState.SUCCESS ||
                        !String.IsNullOrEmpty(order.LastEETTransferRecord.BKP) && order.LastEETTransferRecord.State > EetTransferRecordState.UNKNOWN;

                    // && binds tighter than ||, so SUCCESS shows the document even with an empty
                    // BKP, while a BKP whose state is UNKNOWN or lower goes to the error branch.
                    if (showDocInfo)
                    {
                        //All right
                        pnlEETMessages.Visible = false;
                        pnlEETDoc.Visible = true;

                        this.leEETDocNum.Text = order.LastEETTransferRecord.TransferDocId;
                        this.leEETFIK.Text = order.LastEETTransferRecord.FIK;
                        this.leEETBKP.Text = order.LastEETTransferRecord.BKP;

                        // The FIK is shown only on SUCCESS; in the other states that reach this
                        // branch, the missing-FIK label takes its place while the document number
                        // and BKP stay visible.
                        bool fikOK = order.LastEETTransferRecord.State == EetTransferRecordState.SUCCESS;

                        this.leEETFIK.Visible = fikOK;
                        this.lblEETFIKMissing.Visible = !fikOK;

                        if (order.LastEETTransferRecord.IsPostponed)
                            lblEETIsPostponed.Visible = true;
                    }
                    else
                    {
                        //ERRORS
                        var msgKey = "msgEETUnknown";

                        // Every record that fails showDocInfo gets the same unknown-result
                        // message, whatever its state.
                        pnlEETDoc.Visible = false;
                        pnlEETMessages.Visible = true;
                        this.lblEETMessage.Text = getText(msgKey);
                    }
                }
                else
                {
                    // An order without any transfer record is reported as not under EET.
                    pnlEETDoc.Visible = false;
                    pnlEETMessages.Visible = true;
                    this.lblEETMessage.Text = getText("msgOrderNotUnderEET");
                }
            }
        }

        /// <summary>
        /// Forwards edits in the processing reasons control as an order change.
        /// </summary>
        private void processingReasonsControl_DataChanged(object sender, EventArgs e)
        {
            DataChanged();
        }
    }
}
