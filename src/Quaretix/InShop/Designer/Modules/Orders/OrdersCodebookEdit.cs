/*
 * Provides the editor panel for a single order: it fills combo boxes, date pickers, price labels,
 * address boxes and extra grids from the current Order, and saves the order when its host asks.
 * The host assigns ActualItem and then calls IndexChanged, which runs UpdateGUIData under an event
 * lock and finally raises OnItemChanged. UpdateGUIData fills the controls section by section,
 * lazily creating the optional-fields panel and feeding the processing-reasons control.
 * UpdateObject saves the order and its ordering account's subject, asks before overwriting a newer
 * stored version, and clears the dirty flag only after a successful save.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Designer.Modules.Orders.Properties;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// Summary description for OrdersCodebookEdit.
    /// </summary>
    public partial class OrdersCodebookEdit : System.Windows.Forms.UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl
    {
        /// <summary>
        /// Raised by IndexChanged after the controls have been refreshed for the newly selected
        /// order, and only when an order is present.
        /// </summary>
        public event EventHandler OnItemChanged;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Dirty flag read by IsDataChanged and by the save prompt in UpdateObject; it is reset to
        /// false only after a successful save.
        /// </summary>
        private bool dataChanged = false;
        /// <summary>
        /// Nesting counter rather than a bool, so an inner lock/unlock pair (UpdateGUIData inside
        /// IndexChanged) does not release the outer lock early.
        /// </summary>
        private int _eventsLock = 0;

        private bool ShowProducts = false;

        private bool _productDetailLinkOnWeb = false;

        /// <summary>
        /// Read by UpdateGUIData to decide whether ShowEET runs on each refresh.
        /// </summary>
        private bool _eetEnabled = false;

        private void lockEvents()
        {
            _eventsLock++;
        }

        private void unlockEvents()
        {
            // Floors the counter at zero so an extra unlock cannot push it negative and leave
            // later locks ineffective.
            if (_eventsLock > 0)
                _eventsLock--;
        }

        private bool eventsLocked()
        {
            return _eventsLock > 0;
        }

        /// <summary>
        /// Controls must exist before anything below touches tabControl1 or the EET controls, so
        /// InitializeComponent runs first. The integrator then adds the module tabs registered for
        /// the Order type. The EET check result is passed straight to setEETVisible once, at
        /// construction.
        /// </summary>
        public OrdersCodebookEdit()
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit constructor start");
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit constructor after InitializeComponent");
            statusImagesProvider = new StatusImagesProvider();
            InstanceInfo.Infrastructure.SetHelpTopic(this, "objednavky\\objednavka.html");
            integrator = new Codebooks.ModulesIntegrator(this, InstanceInfo.Infrastructure);
            // Adds the editor tabs for the Order type, with an empty string as the third argument.
            integrator.AddEditorTabs(tabControl1, typeof(Order), String.Empty);
            // Kept in a field because UpdateGUIData asks it for the states reachable from the
            // current order on every refresh.
            customOrderStates = new CustomOrderStates(InstanceInfo.Infrastructure.BusinessCore);
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit constructor: calling getIsEETEnabled");
            bool eetEnabled = getIsEETEnabled();
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit constructor: calling setEETVisible");
            setEETVisible(eetEnabled);
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit constructor finished");
        }

        #region Vlastnost Infrastructure
        /// <summary>
        /// Besides storing the infrastructure, the setter hides the processing-reasons control's
        /// auto-assign setting and hands it the same infrastructure.
        /// </summary>
        public DesignerInfrastructure Infrastructure
        {
            get
            {
                return infrastructure;
            }
            set
            {
                infrastructure = value;

                processingReasonsControl.AutoAssignSettingVisible = false;
                processingReasonsControl.Infrastructure = Infrastructure;
            }
        }
        #endregion

        #region Vlastnost Invoker


        public InterModuleMethodInvoker Invoker
        {
            get
            {
                return invoker;
            }
            set
            {
                invoker = value;
            }
        }
        #endregion



        #region IntegratedModuleEditor Members

        /// <summary>
        /// Does nothing, and raises no event, when no order is assigned. The GUI refresh runs
        /// inside a try/finally lock so the lock is released even if a control throws, and
        /// OnItemChanged fires only after unlocking.
        /// </summary>
        public void IndexChanged()
        {
            if (actualItem == null)
                return;

            lockEvents();
            try
            {
                UpdateGUIData();
            }
            finally
            {
                unlockEvents();
            }

            if (OnItemChanged != null)
                OnItemChanged(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Rebuilds the extra-pay grid's rows and captions. Row 0 is the localized base row,
        /// followed by one indented row for each discount type whose IDDiscountType is above 100,
        /// in collection order. UpdateGuidDataExtraPayGrid later writes amounts into these rows by
        /// index, so the row order here fixes which amount lands in which row.
        /// </summary>
        private void UpdateGuiExtraPay()
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGuiExtraPay");
            dgwExtraPay.Rows.Clear();
            colText.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(2512);
            colValue.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(2509);
            colValueWithVat.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(2510);

            tbExtraPay.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2507);
            toolStripExtraPayLabel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2508);

            int lastAddedRow = dgwExtraPay.Rows.Add();
            dgwExtraPay[0, lastAddedRow].Value = InstanceInfo.Infrastructure.LanguageManager.GetString(2511);  //zakladni

            DiscountTypeCollection discountTypeCol = infrastructure.BusinessCore.PriceModule.DiscountTypes;
            for (int i = 0; i < discountTypeCol.Count; i++)
            {
                //vyber zakladni a vyssi typy, pre nez je prodejna defaultni (tj. >100)
                if (discountTypeCol[i].IDDiscountType > 100)
                {
                    lastAddedRow = dgwExtraPay.Rows.Add();
                    dgwExtraPay[0, lastAddedRow].Value = "   " + discountTypeCol[i].Description;
                }
            }
        }

        /// <summary>
        /// Fills the value and with-VAT columns by fixed row index: 0 total, 1 settling, 2 author,
        /// 3 to 5 user extra pays 1 to 3. Each row is written only if the grid has that many rows.
        /// With three rows, only the total, settling and author amounts are shown.
        /// </summary>
        private void UpdateGuidDataExtraPayGrid()
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGuidDataExtraPayGrid");
            if (ActualItemObject.Currency != null)
            {
                if (dgwExtraPay.Rows.Count > 0)
                {
                    dgwExtraPay[1, 0].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.TotalExtraPay);
                    dgwExtraPay[2, 0].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.TotalExtraPayWithVat);
                }

                if (dgwExtraPay.Rows.Count > 1)
                {
                    dgwExtraPay[1, 1].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.SettlingExtraPay);
                    dgwExtraPay[2, 1].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.SettlingExtraPayWithVat);
                }

                if (dgwExtraPay.Rows.Count > 2)
                {
                    dgwExtraPay[1, 2].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.AuthorExtraPay);
                    dgwExtraPay[2, 2].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.AuthorExtraPayWithVat);
                }

                if (dgwExtraPay.Rows.Count > 3)
                {
                    dgwExtraPay[1, 3].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.UserExtraPay1);
                    dgwExtraPay[2, 3].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.UserExtraPayWithVat1);
                }

                if (dgwExtraPay.Rows.Count > 4)
                {
                    dgwExtraPay[1, 4].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.UserExtraPay2);
                    dgwExtraPay[2, 4].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.UserExtraPayWithVat2);
                }

                if (dgwExtraPay.Rows.Count > 5)
                {
                    dgwExtraPay[1, 5].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.UserExtraPay3);
                    dgwExtraPay[2, 5].Value = ActualItemObject.Currency.FormatPrice(ActualItemObject.UserExtraPayWithVat3);
                }
            }
            else
                if (ActualItemObject.Currency == null && editorMode == EditorModes.NewItem)
                ActualItemObject.Currency = infrastructure.BusinessCore.PriceModule.DefaultCurrency;
        }

        /// <summary>
        /// Copies the whole order into the controls in a fixed sequence while events are locked, so
        /// value changes made here are not taken as user edits. Some steps write back to the order:
        /// an unset AcceptedOn, payment issue date or payment acceptance date is stamped with the
        /// current time.
        /// </summary>
        private void UpdateGUIData()
        {
            if (actualItem == null)
                return;

            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUIData starting");
            lockEvents();
            try
            {
                // nastavujeme Combobox s povolenými možnostmi states
                cbStatus.BeginUpdate();
                try
                {
                    cbStatus.Items.Clear();

                    // Offers only the states the order may move to next, according to
                    // customOrderStates.
                    CustomOrderStates availableStates = customOrderStates.GetNextAvailableStates(this.ActualItemObject, true);
                    foreach (CustomOrderState cos in availableStates)
                        cbStatus.Items.Add(cos.state);

                    // Adds the current state if it is not among the allowed next states, so that
                    // the SelectedItem assignment further down can still show it.
                    if (cbStatus.Items.IndexOf(ActualItemObject.OrderState) == -1)
                        cbStatus.Items.Add(ActualItemObject.OrderState);
                }
                finally
                {
                    cbStatus.EndUpdate();
                }

                // nastavujeme Combobox s povolenými možnostmi platebního stavu
                cbPaymentState.BeginUpdate();
                try
                {
                    cbPaymentState.Items.Clear();
                    // The payment-state combo is disabled when the order has no payment method.
                    // Otherwise it lists the states that method allows, plus its current state if
                    // that state is missing, and selects the current state.
                    if (this.ActualItemObject.SelectedPaymentMethod != null)
                    {
                        cbPaymentState.Enabled = true;
                        foreach (EnumPaymentState eps in this.ActualItemObject.SelectedPaymentMethod.AvalaiblePaymentStates())
                            cbPaymentState.Items.Add(eps);

                        if (cbPaymentState.Items.IndexOf((EnumPaymentState)ActualItemObject.SelectedPaymentMethod.PaymentState) == -1)
                            cbPaymentState.Items.Add((EnumPaymentState)ActualItemObject.SelectedPaymentMethod.PaymentState);

                        cbPaymentState.SelectedItem = (EnumPaymentState)ActualItemObject.SelectedPaymentMethod.PaymentState;
                    }
                    else
                        cbPaymentState.Enabled = false;
                }
                finally
                {
                    cbPaymentState.EndUpdate();
                }

                // nastavujeme Combobox doručovacího stavu
                cbDeliveryMethodStatus.BeginUpdate();
                try
                {
                    cbDeliveryMethodStatus.Items.Clear();

                    // Same pattern as the payment combo, applied to the selected delivery method's
                    // delivery states.
                    if (ActualItemObject.SelectedDeliveryMethod != null)
                    {
                        cbDeliveryMethodStatus.Enabled = true;
                        foreach (EnumDeliveryState eds in ActualItemObject.SelectedDeliveryMethod.AvalaibleDeliveryStates())
                            cbDeliveryMethodStatus.Items.Add(eds);

                        if (cbDeliveryMethodStatus.Items.IndexOf((EnumDeliveryState)ActualItemObject.SelectedDeliveryMethod.DeliveryState) == -1)
                            cbDeliveryMethodStatus.Items.Add((EnumDeliveryState)ActualItemObject.SelectedDeliveryMethod.DeliveryState);

                        cbDeliveryMethodStatus.SelectedItem = (EnumDeliveryState)ActualItemObject.SelectedDeliveryMethod.DeliveryState;
                    }
                    else
                        cbDeliveryMethodStatus.Enabled = false;
                }
                finally
                {
                    cbDeliveryMethodStatus.EndUpdate();
                }

                cbPreorder.Checked = ActualItemObject.PreOrder;

                cbStatus.SelectedItem = ActualItemObject.OrderState;

                // A MinValue acceptance date counts as unset, so the order is stamped with now
                // before the picker shows it.
                if (ActualItemObject.AcceptedOn == DateTime.MinValue)
                    ActualItemObject.AcceptedOn = DateTime.Now;

                leOrderNumber.Text = ActualItemObject.DocumentNumber;

                dtpCreatedOn.Value = ActualItemObject.CreatedOn;

                dtpAccepted.Value = ActualItemObject.AcceptedOn;

                // A MinValue ExecutedOn means the order has not been executed, so the picker is
                // hidden instead of showing a meaningless date.
                if (ActualItemObject.ExecutedOn == DateTime.MinValue)
                    dtpExecuted.Visible = false;
                else
                {
                    dtpExecuted.Value = ActualItemObject.ExecutedOn;
                    dtpExecuted.Visible = true;
                }

                // Both payment pickers start at the creation date; the branch below overwrites
                // them when the payment method has its own dates.
                dtpPaymentIssued.Value = ActualItemObject.CreatedOn;
                dtpPaymentAccepted.Value = ActualItemObject.CreatedOn;

                // Payment dates are hidden when there is no payment method or the payment has not
                // been issued yet.
                if (ActualItemObject.SelectedPaymentMethod == null || ActualItemObject.SelectedPaymentMethod.PaymentState == (int)EnumPaymentState.NOTISSUEDYET)
                {
                    dtpPaymentIssued.Visible = false;
                    dtpPaymentAccepted.Visible = false;
                }
                else
                {

                    // An unset issue date is stamped with now on the payment method. Only an
                    // existing date is copied into the picker, which otherwise keeps the creation
                    // date set above.
                    if (ActualItemObject.SelectedPaymentMethod.PaymentIssuedOn == DateTime.MinValue)
                        ActualItemObject.SelectedPaymentMethod.PaymentIssuedOn = DateTime.Now;
                    else
                        dtpPaymentIssued.Value = ActualItemObject.SelectedPaymentMethod.PaymentIssuedOn;

                    dtpPaymentIssued.Visible = true;
                    leVarSymbol.Text = ActualItemObject.SelectedPaymentMethod.VarSymbol;

                    // The acceptance date applies only to accepted payments; an unset one is
                    // stamped with now before being shown.
                    if (ActualItemObject.SelectedPaymentMethod.PaymentState == (int)EnumPaymentState.ACCEPTED)
                    {
                        if (ActualItemObject.SelectedPaymentMethod.PaymentAcceptedOn == DateTime.MinValue)
                            ActualItemObject.SelectedPaymentMethod.PaymentAcceptedOn = DateTime.Now;
                        dtpPaymentAccepted.Visible = true;
                        dtpPaymentAccepted.Value = ActualItemObject.SelectedPaymentMethod.PaymentAcceptedOn;
                    }
                    else
                        dtpPaymentAccepted.Visible = false;
                }

                cbCancelRequested.Checked = ActualItemObject.CancelRequested;
                this.cbAccounted.Checked = ActualItemObject.Accounted;

                this.cbVATFree.Checked = ActualItemObject.VATFree;


                // The VAT info icon is enabled, and drawn in colour, only when the order has VAT
                // info text; the grey icon stands for no info.
                pbVATInfo.Enabled = !string.IsNullOrEmpty(ActualItemObject.VATInfo);

                if (!pbVATInfo.Enabled)
                    pbVATInfo.Image = Resources.QuestionMark_gray_16x16;
                else
                    pbVATInfo.Image = Resources.QuestionMark_16x16;

                mkToolTip1.SetToolTip(pbVATInfo, ActualItemObject.VATInfo);

                if (ActualItemObject.VATCountry != null)
                    leVATCountry.Text = ActualItemObject.VATCountry.Name;
                else
                    leVATCountry.Text = string.Empty;


                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUIData calling UpdateGuiAddressData");
                UpdateGuiAddressData();

                if (ActualItemObject.OrderingAccount != null)
                {
                    // The literal UniqueID "ACCOUNT_GUEST" picks the guest caption (string 3588)
                    // for the contact box; every other account gets string 3639.
                    if (ActualItemObject.OrderingAccount.UniqueID == "ACCOUNT_GUEST")
                        gbContactAddress.Text = infrastructure.LanguageManager.GetString(3588);
                    else
                        gbContactAddress.Text = infrastructure.LanguageManager.GetString(3639);
                }

                if (this.ActualItemObject.SelectedPaymentMethod != null)
                {
                    lePayment.Text = ActualItemObject.SelectedPaymentMethod.NameForMerch;
                    lePaymentPrice.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.SelectedPaymentMethod.Fee);
                    lePaymentPriceVAT.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.SelectedPaymentMethod.FeeWithVAT);
                    // int.MinValue marks a missing VAT rate and is shown as "0%"; a rate of 21 is
                    // shown as "21%".
                    lePaymentVAT.Text = (ActualItemObject.SelectedPaymentMethod.VATRate == int.MinValue ? "0" : ActualItemObject.SelectedPaymentMethod.VATRate.ToString()) + "%";
                }
                else
                {
                    // Without a payment method, the localized placeholder 3516 is shown and every
                    // price field shows "-".
                    lePayment.Text = infrastructure.LanguageManager.GetString(3516);
                    lePaymentPrice.Text = lePaymentPriceVAT.Text = lePaymentVAT.Text = "-";
                }

                if (ActualItemObject.SelectedDeliveryMethod != null)
                {
                    lShippingCode.Text = ActualItemObject.SelectedDeliveryMethod.ShippingCode;
                    leDeliveryMethod.Text = ActualItemObject.SelectedDeliveryMethod.NameForMerch;
                    // The method box copies the price box's background, undoing the Salmon
                    // highlight that a previous order without a delivery method may have left.
                    leDeliveryMethod.BackColor = leDeliveryMethodPrice.BackColor;
                    //dodacifirma
                    leDeliveryPoint.Text = ActualItemObject.SelectedDeliveryMethod.IDDeliveryPoint + ": " + 
                        ActualItemObject.SelectedDeliveryMethod.DeliveryPointName;
                    // The point text is always built as "ID: name", but it is shown only when the
                    // delivery point ID is non-empty.
                    if (!string.IsNullOrEmpty(ActualItemObject.SelectedDeliveryMethod.IDDeliveryPoint))
                        leDeliveryPoint.Visible = true;
                    else
                        leDeliveryPoint.Visible = false;
                    leDeliveryMethodPrice.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.SelectedDeliveryMethod.SumPrice);
                    leDeliveryMethodPriceVAT.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.SelectedDeliveryMethod.SumPriceWithVAT);
                    lePostagePrice.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.SelectedDeliveryMethod.PostagePrice);
                    lePostagePriceVAT.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.SelectedDeliveryMethod.PostagePriceWithVAT);
                    // int.MinValue again means no rate and becomes 0 in the "{0}%" format, so the
                    // label reads "0%".
                    lePostageVAT.Text = String.Format("{0}%", ActualItemObject.SelectedDeliveryMethod.PostageVATRate == int.MinValue ? 0.0 : ActualItemObject.SelectedDeliveryMethod.PostageVATRate);
                    lePackingPrice.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.SelectedDeliveryMethod.PackingPrice);
                    lePackingPriceVAT.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.SelectedDeliveryMethod.PackingPriceWithVAT);
                    lePackingVAT.Text = String.Format("{0}%", ActualItemObject.SelectedDeliveryMethod.PackingVATRate == int.MinValue ? 0.0 : ActualItemObject.SelectedDeliveryMethod.PackingVATRate);
                }
                else
                {
                    leDeliveryMethod.Text = infrastructure.LanguageManager.GetString(3516);
                    leDeliveryMethodPrice.Text = leDeliveryMethodPriceVAT.Text = "-";
                    //dodacifirma
                    leDeliveryPoint.Text = "-";
                    leDeliveryPoint.Visible = false;

                    lePostagePrice.Text = lePostagePriceVAT.Text = lePostageVAT.Text = "-";
                    lShippingCode.Text = lePackingPrice.Text = lePackingPriceVAT.Text = lePackingVAT.Text = "-";
                    // Salmon background flags an order that has no delivery method.
                    leDeliveryMethod.BackColor = Color.Salmon;
                }

                // The four price labels are filled only when a currency is set; otherwise they
                // keep whatever text they had before.
                if (ActualItemObject.Currency != null)
                {
                    cePrice.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.MerchantPrice);
                    cePriceVAT.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.MerchantPriceWithVAT);
                    ceTotalPrice.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.MerchantPriceAndPayment);
                    ceTotalPriceVAT.Text = ActualItemObject.Currency.FormatPrice(ActualItemObject.MerchantPriceAndPaymentWithVAT);
                }

                // The same order comment feeds two text boxes.
                tbComment.Text = ActualItemObject.Comment;
                tbComment2.Text = ActualItemObject.Comment;

                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUIData calling ShowOrderedProducts");
                this.ShowOrderedProducts(ActualItemObject);
                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUIData calling ShowOrderOptionalFields");
                this.ShowOrderOptionalFields();
                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUIData calling UpdateGuiDataExtraPayGrid");
                // Runs after the other sections; for a new item without a currency, this is where
                // the default currency gets assigned.
                this.UpdateGuidDataExtraPayGrid();

                // Jumping to the account is possible only for a real account: missing or guest
                // accounts disable the link.
                lbGoToAccount.Enabled = ActualItemObject.OrderingAccount != null && ActualItemObject.OrderingAccount.UniqueID != "ACCOUNT_GUEST";

                // Known provider UIDs get their logo. Aukro shows the transaction ID as "ID: {0}",
                // Heureka shows localized string 4495, and any other value hides both the logo and
                // the label.
                switch (ActualItemObject.AuctionProviderUID)
                {
                    case "AUKRO_CZ_PROVIDER":
                        pbAuctionProvider.Visible = true;
                        pbAuctionProvider.Image = Properties.Resources.aukro32x32;
                        lbAuctionTransaction.Visible = true;
                        lbAuctionTransaction.Text = String.Format("ID: {0}", ActualItemObject.IDAuctionTransaction);
                        break;
                    case "HEUREKA_CZ_PROVIDER":
                        pbAuctionProvider.Visible = true;
                        pbAuctionProvider.Image = Properties.Resources.heureka;
                        lbAuctionTransaction.Visible = true;
                        lbAuctionTransaction.Text = String.Empty;
                        lbAuctionTransaction.Text = infrastructure.LanguageManager.GetString(4495);
                        break;
                    default:
                        pbAuctionProvider.Visible = false;
                        lbAuctionTransaction.Visible = false;
                        break;
                }

                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUIData before ShowEET");

                // EET details are refreshed only when the _eetEnabled flag is set.
                if (_eetEnabled)
                    ShowEET();

                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUIData calling ShowPersonalDataHolders");
                this.ShowPersonalDataHolders();

                // Runs after the optional-fields panel may have been created above, so the theme
                // also reaches controls added during this refresh.
                Quaretix.InShop.Designer.GUI.Components.ThemeColorManager.ThemeForm(this);

                InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateGUIData finished");
            }
            finally
            {
                unlockEvents();
            }
        }

        /// <summary>
        /// Loads the invoice, delivery and contact addresses; the contact address comes from the
        /// ordering account rather than the order itself.
        /// </summary>
        private void UpdateGuiAddressData()
        {
            if (ActualItemObject != null)
                LoadInvoiceAddress(ActualItemObject);

            if (ActualItemObject != null)
                LoadDeliverytAddress(ActualItemObject);

            if (ActualItemObject != null)
                LoadContactAddress(ActualItemObject.OrderingAccount);
        }

        /// <summary>
        /// The optional-fields panel is created, docked and subscribed only on the first call, so
        /// the change handler is attached once. Every call rebinds it to the current order.
        /// </summary>
        private void ShowOrderOptionalFields()
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit ShowOrderOptionalFields");
            if (optionalFields == null)
            {
                optionalFields = new OptionalFields(InstanceInfo.Infrastructure);
                tpOptionalFields.Controls.Add(optionalFields);
                this.optionalFields.Dock = System.Windows.Forms.DockStyle.Fill;

                optionalFields.OnChanged += new System.EventHandler(optionalFields_OnChanged);
            }

            optionalFields.Order = ActualItemObject;
        }

        /// <summary>
        /// Points the processing-reasons control at the current order as owner and at its main and
        /// auxiliary personal-data holders, then tells it to redraw.
        /// </summary>
        private void ShowPersonalDataHolders()
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit ShowPersonalDataHolders");
            processingReasonsControl.Infrastructure = InstanceInfo.Infrastructure;
            // The "as" cast leaves Owner null if the order does not implement IPersonalDataOwner.
            processingReasonsControl.Owner = ActualItemObject as IPersonalDataOwner;
            processingReasonsControl.MainPersonalDataHolder = ActualItemObject.PersonalDataHolder;
            processingReasonsControl.AuxPersonalDataHolder = ActualItemObject.AuxPersonalDataHolder;
            processingReasonsControl.ShowData();
        }

        /// <summary>
        /// Edits made in the optional-fields panel are forwarded to DataChanged.
        /// </summary>
        void optionalFields_OnChanged(object sender, EventArgs e)
        {
            DataChanged();
        }

        #region IMasterEditControl Members

        /// <summary>
        /// Plain storage with no refresh; the controls change only when IndexChanged or
        /// UpdateGUIData runs afterwards.
        /// </summary>
        public BaseBusinessObject ActualItem
        {
            get
            {
                return actualItem;
            }
            set
            {
                actualItem = value;
            }
        }


        /// <summary>
        /// Returns true when the save succeeded or the user declined to save, and false when the
        /// user dropped a version conflict. If changes exist and a message is requested, the user
        /// is asked first; answering No returns true without saving and leaves dataChanged set.
        /// </summary>
        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit UpdateObject");

            if (showMessage && dataChanged)
            {

                if (Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(
                  infrastructure.LanguageManager.GetString(69),
                  infrastructure.LanguageManager.GetString(68),
                  MessageBoxButtons.YesNo,
                  MessageBoxIcon.Question,
                  infrastructure.LanguageManager) == DialogResult.No)
                    return true;
            }

            try
            {
                // The order is saved before the ordering account's subject; if the order save
                // throws, the subject is not saved.
                actualItem.Save(checkVersion);

                //jeste ulozime subjekt s ktorym je dana objednavka spojena
                if (ActualItemObject.OrderingAccount != null
                    && ActualItemObject.OrderingAccount.Subject != null)
                {
                    ActualItemObject.OrderingAccount.Subject.Save(checkVersion);
                }

                dataChanged = false;
                return true;
            }
            catch (InShop.Misc.Exceptions.EObjectOldVersion)
            {
                // On a version conflict, Yes retries the whole update with version checking off,
                // which overwrites the stored version. No reloads the item through the master form
                // and reports failure, leaving dataChanged unchanged.
                if (Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(
                  infrastructure.LanguageManager.GetString(204),
                  infrastructure.LanguageManager.GetString(205),
                  MessageBoxButtons.YesNo,
                  MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    return (UpdateObject(showMessage, false));
                }
                else
                {
                    masterEditForm.RefreshActualItem();
                    return (false);
                }
            }
        }

        public bool IsDataChanged
        {
            get
            {
                return dataChanged;
            }
        }

        public UserControl ClientUserControl
        {
            get
            {
                return this;
            }
        }

        public EditorModes EditorMode
        {
            get
            {
                return editorMode;
            }
            set
            {
                editorMode = value;
            }
        }


        public IMasterEditForm MasterEditForm
        {
            get
            {
                return masterEditForm;
            }
            set
            {
                masterEditForm = value;
            }
        }
        #endregion


        #region IMasterEditControl Members


        /// <summary>
        /// New orders come from the business core and get their default values through
        /// PrefillValues before the host receives them.
        /// </summary>
        public BaseBusinessObject CreateNewItem()
        {
            Order o = infrastructure.BusinessCore.CreateNewOrder();
            o.PrefillValues();

            return o;
        }

        /// <summary>
        /// Only logs; no control receives focus.
        /// </summary>
        public void FocusDefaultControl()
        {
            InstanceInfo.Infrastructure.WriteDebug("OrdersCodebookEdit FocusDefaultControl");
        }

        #endregion

        #region IMasterEditControl Members


        /// <summary>
        /// Always returns false, whatever the index or collection.
        /// </summary>
        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            return false;
        }

        public void MasterFormClosing()
        {
        }

        #endregion

        #region  IAcceptIntegratedModuleEditor Members

        /// <summary>
        /// Casts the stored item to Order: null stays null, and any other type throws
        /// InvalidCastException. Most methods here read the order through this property.
        /// </summary>
        public Order ActualItemObject
        {
            get
            {
                return (Order)actualItem;
            }
        }


        /// <summary>
        /// Passes the item through unchanged, so no substitution happens.
        /// </summary>
        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            return item;
        }

        #endregion

        #region IAcceptIntegratedModuleEditor Members


        public void ActiveLanguageChanged()
        {
        }


        public void DefaultCurrencyChanged()
        {
        }

        #endregion

        #region IAcceptIntegratedModuleEditor Members


        /// <summary>
        /// The base title is string 482 for a new item and string 1410 otherwise. With a non-blank
        /// order number, the master form's TaskBarTextFormat receives the number as {0} and the
        /// title as {1}; for example, "{0} - {1}" with number "OBJ-15" gives "OBJ-15 - " followed
        /// by the title.
        /// </summary>
        public string CurrentWindowText
        {
            get
            {
                string txtToFormat = editorMode == EditorModes.NewItem ?
                    infrastructure.LanguageManager.GetString(482) : infrastructure.LanguageManager.GetString(1410);

                if (leOrderNumber.Text.Trim() != string.Empty)
                    txtToFormat = string.Format(masterEditForm.TaskBarTextFormat, leOrderNumber.Text, txtToFormat);

                return txtToFormat;
            }
        }

        /// <summary>
        /// Explicit implementation with an empty body, so nothing happens before the master form
        /// closes.
        /// </summary>
        void IMasterEditControl.BeforeMasterFormClosing()
        {
            
        }

        #endregion
    }
}
