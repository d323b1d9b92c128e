/*
 * Edits one payment method inside a master edit form. The master form first hands over itself,
 * which brings the infrastructure and the localized texts. UpdateGUIData then copies the item into
 * the controls, and each control's handler writes its change straight back into the item and calls
 * DataChanged. While controls are filled, the eventsLocked counter is raised so handlers ignore
 * changes made by code. A gateway matched to the method's ident gets its own tab, whose settings
 * grid reads and writes merchant values. UpdateObject checks that every language has a name, then
 * saves the item and the gateway's data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks.Payments;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Editor of one payment method: names and descriptions by language, use, account types,
    /// prices, VAT rate and the delivery methods it goes with; a payment gateway built into the
    /// Designer (IPaymentInterface with the method's ident as PaymentID) adds its settings, kept
    /// as merchant values of the method.
    /// </summary>
    public class PaymentsCodebookEdit : UserControl, IMasterEditControl
    {
        /// <summary>
        /// Set only by the MasterEditForm setter; text lookups, business calls and dialogs all need
        /// it, so that setter must run before the controls are filled.
        /// </summary>
        private DesignerInfrastructure infrastructure;
        private IMasterEditForm masterEditForm;
        private EditorModes editorMode;
        private BaseBusinessObject actualItem;
        /// <summary>
        /// True once any edit reached the item; cleared after another item is loaded and after a
        /// successful save, and exposed through IsDataChanged.
        /// </summary>
        private bool dataChanged;
        /// <summary>
        /// A counter rather than a flag, so nested locks release only when the outermost one ends;
        /// while it is above zero the change handlers return early.
        /// </summary>
        private int eventsLocked;
        /// <summary>
        /// Gateway of the shown method; it is kept across items while its PaymentID still matches,
        /// and it is null when the method has none.
        /// </summary>
        private IPaymentInterface paymentInterface;

        private LangAttributesToolbar tbLangAttrs;
        private Panel pnlMain;
        private TabControl tcPayment;
        private TabPage tpGeneral;
        private TabPage tpDeliveries;
        private TabPage tpGateway;
        private Panel pnlGateway;
        private AVPropertyGrid pgPaymentElements;
        private Button btnShowForm;
        private Label lblName;
        private AVLabeledEdit leName;
        private Label lblDescription;
        private TextBox tbDescription;
        private CheckBox cbEnableUse;
        private CheckBox chbEndCustomer;
        private CheckBox chbFirm;
        private CheckBox chbDealer;
        private Label lblPrice;
        private CurrencyEdit lePrice;
        private Label lblPriceWithVAT;
        private CurrencyEdit lePriceWithVAT;
        private Label lblMinPrice;
        public LabeledCurrencyEdit leMinPrice;
        private Label lblMaxPrice;
        private CurrencyEdit leMaxPrice;
        private Label lblVATRate;
        private TextBox tbVATRate;
        private Button btnSelectVATRate;
        private AVCheckedListBox cbDeliveryCombos;

        public PaymentsCodebookEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the three tab pages, but only the general and delivery pages go into the tab
        /// control here; showPaymentGateway adds the gateway page when a gateway is found. Control
        /// texts stay empty until UpdateTexts runs.
        /// </summary>
        private void InitializeComponent()
        {
            tbLangAttrs = new LangAttributesToolbar();
            tbLangAttrs.OnLanguageChanged += tbLangAttrs_OnLanguageChanged;
            tbLangAttrs.OnAddLanguageClicked += tbLangAttrs_OnAddLanguageClicked;

            pnlMain = new Panel();
            pnlMain.Dock = DockStyle.Fill;
            tcPayment = new TabControl();
            tcPayment.Dock = DockStyle.Fill;
            tpGeneral = new TabPage();
            tpDeliveries = new TabPage();
            tpGateway = new TabPage();

            lblName = createLabel(tpGeneral, 8, 11);
            leName = new AVLabeledEdit();
            leName.SetBounds(130, 8, 300, 20);
            leName.TextChanged += langText_TextChanged;
            lblDescription = createLabel(tpGeneral, 8, 37);
            tbDescription = new TextBox();
            tbDescription.Multiline = true;
            tbDescription.ScrollBars = ScrollBars.Vertical;
            tbDescription.SetBounds(130, 34, 300, 60);
            tbDescription.TextChanged += langText_TextChanged;
            cbEnableUse = createCheckBox(tpGeneral, 130, 100, cbEnableUse_CheckedChanged);
            chbEndCustomer = createCheckBox(tpGeneral, 130, 124, accountType_CheckedChanged);
            chbFirm = createCheckBox(tpGeneral, 230, 124, accountType_CheckedChanged);
            chbDealer = createCheckBox(tpGeneral, 330, 124, accountType_CheckedChanged);
            lblPrice = createLabel(tpGeneral, 8, 155);
            lePrice = createCurrencyEdit(new CurrencyEdit(), 130, 152);
            lblPriceWithVAT = createLabel(tpGeneral, 230, 155);
            lePriceWithVAT = createCurrencyEdit(new CurrencyEdit(), 330, 152);
            lblMinPrice = createLabel(tpGeneral, 8, 181);
            leMinPrice = (LabeledCurrencyEdit)createCurrencyEdit(new LabeledCurrencyEdit(), 130, 178);
            lblMaxPrice = createLabel(tpGeneral, 230, 181);
            leMaxPrice = createCurrencyEdit(new CurrencyEdit(), 330, 178);
            lblVATRate = createLabel(tpGeneral, 8, 207);
            tbVATRate = new TextBox();
            tbVATRate.ReadOnly = true;
            tbVATRate.SetBounds(130, 204, 270, 20);
            btnSelectVATRate = new Button();
            btnSelectVATRate.Text = "...";
            btnSelectVATRate.SetBounds(405, 203, 25, 22);
            btnSelectVATRate.Click += btnSelectVATRate_Click;
            tpGeneral.Controls.AddRange(new Control[] { leName, tbDescription, lePrice, lePriceWithVAT, leMinPrice, leMaxPrice, tbVATRate, btnSelectVATRate });

            cbDeliveryCombos = new AVCheckedListBox();
            cbDeliveryCombos.Dock = DockStyle.Fill;
            cbDeliveryCombos.CheckOnClick = true;
            cbDeliveryCombos.FormattingEnabled = true;
            cbDeliveryCombos.Format += cbDeliveryCombos_Format;
            cbDeliveryCombos.ItemCheck += cbDeliveryCombos_ItemCheck;
            tpDeliveries.Controls.Add(cbDeliveryCombos);

            // The gateway's settings grid lies five parents below this editor (grid, panel, tab
            // page, tab control, main panel), as the gateways look for the editor.
            pnlGateway = new Panel();
            pnlGateway.Dock = DockStyle.Fill;
            pgPaymentElements = new AVPropertyGrid();
            pgPaymentElements.Dock = DockStyle.Fill;
            btnShowForm = new Button();
            btnShowForm.Name = "btnShowForm";
            btnShowForm.Dock = DockStyle.Bottom;
            btnShowForm.Click += btnShowForm_Click;
            pnlGateway.Controls.Add(pgPaymentElements);
            pnlGateway.Controls.Add(btnShowForm);
            tpGateway.Controls.Add(pnlGateway);

            tcPayment.TabPages.Add(tpGeneral);
            tcPayment.TabPages.Add(tpDeliveries);
            pnlMain.Controls.Add(tcPayment);
            Controls.Add(pnlMain);
            Controls.Add(tbLangAttrs);
            Size = new Size(460, 290);
        }

        /// <summary>
        /// Adds an auto-sized label at the given point; its text is set later by UpdateTexts.
        /// </summary>
        private Label createLabel(Control parent, int left, int top)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(left, top);
            parent.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Hooks the given handler before the box is added, so a later change of Checked reaches
        /// it.
        /// </summary>
        private CheckBox createCheckBox(Control parent, int left, int top, EventHandler checkedChanged)
        {
            CheckBox check = new CheckBox();
            check.AutoSize = true;
            check.Location = new Point(left, top);
            check.CheckedChanged += checkedChanged;
            parent.Controls.Add(check);
            return check;
        }

        /// <summary>
        /// Sizes the edit and hooks the shared price handler without adding it to a parent, so the
        /// caller adds it. The same instance is returned, so the caller can cast it back to the
        /// subtype it passed in.
        /// </summary>
        private CurrencyEdit createCurrencyEdit(CurrencyEdit edit, int left, int top)
        {
            edit.SetBounds(left, top, 95, 20);
            edit.OnValueChanged += price_ValueChanged;
            return edit;
        }

        /// <summary>
        /// Null when no item is set or the item is not a PaymentMethod; most members below use it
        /// without a check.
        /// </summary>
        public PaymentMethod ActualItemObject
        {
            get { return actualItem as PaymentMethod; }
        }

        private bool IsEventsLocked()
        {
            return eventsLocked > 0;
        }

        /// <summary>
        /// Looks up "PaymentsCodebookEdit." plus the key in the "Normal" section; a null or empty
        /// result falls back to the default, so getText("lblPrice", "Price") shows "Price" when no
        /// translation exists.
        /// </summary>
        private string getText(string key, string defaultText)
        {
            string text = infrastructure.LanguageManager.GetString("Normal", "PaymentsCodebookEdit." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        /// <summary>
        /// Also hands the infrastructure to the language toolbar before the captions are set.
        /// </summary>
        private void UpdateTexts()
        {
            tbLangAttrs.Infrastructure = infrastructure;
            tpGeneral.Text = getText("tpGeneral", "General");
            tpDeliveries.Text = getText("tpDeliveries", "Delivery methods");
            tpGateway.Text = getText("tpGateway", "Payment gateway");
            lblName.Text = getText("lblName", "Name");
            lblDescription.Text = getText("lblDescription", "Description");
            cbEnableUse.Text = getText("cbEnableUse", "Enabled");
            chbEndCustomer.Text = getText("chbEndCustomer", "End customer");
            chbFirm.Text = getText("chbFirm", "Company");
            chbDealer.Text = getText("chbDealer", "Dealer");
            lblPrice.Text = getText("lblPrice", "Price");
            lblPriceWithVAT.Text = getText("lblPriceWithVAT", "Price with VAT");
            lblMinPrice.Text = getText("lblMinPrice", "Minimum order");
            lblMaxPrice.Text = getText("lblMaxPrice", "Maximum order");
            lblVATRate.Text = getText("lblVATRate", "VAT rate");
        }

        /// <summary>
        /// The payment gateway built into the Designer whose PaymentID is the method's ident; null
        /// when there is none.
        /// </summary>
        private IPaymentInterface findPaymentInterface()
        {
            // An empty ident skips the assembly scan entirely.
            string ident = ActualItemObject.PaymentIdent;
            if (String.IsNullOrEmpty(ident))
                return null;
            Type[] types;
            try
            {
                types = typeof(IPaymentInterface).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                // Types needing libraries missing on this machine are left out.
                types = ex.Types;
            }
            // Each concrete type with a public parameterless constructor is instantiated in turn
            // until one reports a matching PaymentID; the non-matching instances are dropped.
            foreach (Type type in types)
            {
                // The null check is needed because, on the loader-exception path, the slots of
                // types that failed to load hold null.
                if (type == null || type.IsAbstract || !typeof(IPaymentInterface).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                IPaymentInterface candidate = (IPaymentInterface)Activator.CreateInstance(type);
                if (String.Equals(candidate.PaymentID, ident, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the matching gateway receives the infrastructure.
                    candidate.Infrastructure = infrastructure;
                    return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// A case-insensitive linear search over the merchant attributes; a missing name yields an
        /// empty string, which showPaymentGateway treats as "use the element's default".
        /// </summary>
        public string GetPaymentMerchantValue(string name)
        {
            for (int i = 0; i < ActualItemObject.PaymentMethodMerchantAttrs.Count; i++)
                if (String.Equals(ActualItemObject.PaymentMethodMerchantAttrs[i].Name, name, StringComparison.OrdinalIgnoreCase))
                    return ActualItemObject.PaymentMethodMerchantAttrs[i].Value;
            return string.Empty;
        }

        public void SetPaymentMerchantValue(string name, string value)
        {
            // The master form is told only when SetMerchantValue returns true.
            if (ActualItemObject.SetMerchantValue(name, value, false))
                DataChanged();
        }

        private void showPaymentGateway()
        {
            // The grid is rebuilt for every shown item, so the old editors are removed first.
            pgPaymentElements.DeleteItems();
            // The gateway of the method shown before is kept while it serves this one too.
            if (paymentInterface == null || !String.Equals(paymentInterface.PaymentID, ActualItemObject.PaymentIdent, StringComparison.OrdinalIgnoreCase))
                paymentInterface = findPaymentInterface();
            if (paymentInterface == null)
            {
                // Without a gateway the tab is removed; a later item with one adds it back at the
                // end of the tab list.
                tcPayment.TabPages.Remove(tpGateway);
                return;
            }
            if (!tcPayment.TabPages.Contains(tpGateway))
                tcPayment.TabPages.Add(tpGateway);
            // The tab is titled with the gateway's name, and the form button is shown only when
            // the gateway asks for it.
            tpGateway.Text = paymentInterface.PaymentFriendlyName;
            btnShowForm.Visible = paymentInterface.ShowFormButton;

            pgPaymentElements.BeginUpdate();
            try
            {
                foreach (PaymentElement element in paymentInterface.PaymentElements)
                {
                    // The stored merchant value comes first, then the gateway may replace it
                    // through OnValueNeeded before it is shown.
                    object value = GetPaymentMerchantValue(element.ValueName);
                    paymentInterface.OnValueNeeded(element, this, ref value);
                    string text = Convert.ToString(value);
                    // A copy for this iteration, so each editor's handler reports its own element.
                    PaymentElement current = element;
                    if (element.ValueType == typeof(bool))
                    {
                        // Empty text takes the element's default; otherwise only a
                        // case-insensitive "True" checks the box, so "1" or "yes" show unchecked.
                        bool check = text == string.Empty ? Convert.ToBoolean(element.DefaultValue) : String.Equals(text, bool.TrueString, StringComparison.OrdinalIgnoreCase);
                        pgPaymentElements.AddBooleanPropertyItem(element.ValueName, element.Caption, check, false);
                        // The grid creates the checkbox itself, so it is taken from the last added
                        // item to hook its change.
                        CheckBox editor = (CheckBox)pgPaymentElements.Items[pgPaymentElements.Items.Count - 1].Component;
                        editor.CheckedChanged += delegate { elementChanged(current, editor.Checked.ToString()); };
                    }
                    else if (element.ValueType == typeof(string[]))
                    {
                        // For list elements the stored text is the selected index and DefaultValue
                        // holds the choices: "2" selects the third choice, while empty or
                        // non-numeric text selects the first.
                        int index;
                        if (!int.TryParse(text, out index))
                            index = 0;
                        pgPaymentElements.AddComboBoxPropertyItem(element.ValueName, element.Caption, index, (string[])element.DefaultValue, false, false);
                        ComboBox editor = (ComboBox)pgPaymentElements.Items[pgPaymentElements.Items.Count - 1].Component;
                        editor.SelectedIndexChanged += delegate { elementChanged(current, editor.SelectedIndex.ToString()); };
                    }
                    else
                    {
                        // Any other type is edited as plain text, with empty stored text replaced
                        // by the default.
                        TextBox editor = new TextBox();
                        editor.Dock = DockStyle.Fill;
                        editor.Text = text == string.Empty ? Convert.ToString(element.DefaultValue) : text;
                        pgPaymentElements.AddCustomPropertyItem(element.ValueName, element.Caption, editor, editor.Text, false, element.Required);
                        editor.TextChanged += delegate { elementChanged(current, editor.Text); };
                    }
                }
            }
            finally
            {
                pgPaymentElements.EndUpdate();
            }
            // The gateway receives the finished grid, then the tab control, in this order.
            paymentInterface.AfterComponentsCreated(pgPaymentElements);
            paymentInterface.AddOnTabControl(tcPayment);
        }

        /// <summary>
        /// Changes made while the grid is filled are ignored. Otherwise the gateway may rewrite the
        /// value through OnSettingNewValue, and the result is stored as a string merchant value
        /// under the element's name.
        /// </summary>
        private void elementChanged(PaymentElement element, string text)
        {
            if (IsEventsLocked())
                return;
            object value = text;
            paymentInterface.OnSettingNewValue(element, this, ref value);
            SetPaymentMerchantValue(element.ValueName, Convert.ToString(value));
        }

        private void btnShowForm_Click(object sender, EventArgs e)
        {
            // The gateway gets this editor, through which it can read and set merchant values.
            if (paymentInterface != null)
                paymentInterface.ShowPaymentForm(this);
        }

        private void showDeliveryCombos()
        {
            // Every delivery method is listed, checked when the payment method already goes with
            // it; an ItemCheck raised during the fill returns early under the lock of
            // UpdateGUIData.
            cbDeliveryCombos.BeginUpdate();
            try
            {
                cbDeliveryCombos.Items.Clear();
                DeliveryMethodCollection deliveries = infrastructure.BusinessCore.GetDeliveryMethods(false);
                for (int i = 0; i < deliveries.Count; i++)
                {
                    DeliveryMethod delivery = (DeliveryMethod)deliveries[i];
                    cbDeliveryCombos.Items.Add(delivery, containsDeliveryMethod(delivery));
                }
            }
            finally
            {
                cbDeliveryCombos.EndUpdate();
            }
        }

        /// <summary>
        /// Matches by IDDeliveryMethod rather than by reference, so objects from a fresh fetch of
        /// delivery methods still match.
        /// </summary>
        private bool containsDeliveryMethod(DeliveryMethod delivery)
        {
            for (int i = 0; i < ActualItemObject.PaymentDeliveryCombos.Count; i++)
                if (ActualItemObject.PaymentDeliveryCombos[i].IDDeliveryMethod == delivery.IDDeliveryMethod)
                    return true;
            return false;
        }

        /// <summary>
        /// Each list entry is shown by the delivery method's Name.
        /// </summary>
        private void cbDeliveryCombos_Format(object sender, ListControlConvertEventArgs e)
        {
            e.Value = ((DeliveryMethod)e.ListItem).Name;
        }

        /// <summary>
        /// ItemCheck is raised before the box changes, so the new state is read from e.NewValue;
        /// SaveCombo is set on every toggle.
        /// </summary>
        private void cbDeliveryCombos_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (IsEventsLocked())
                return;
            DeliveryMethod delivery = (DeliveryMethod)cbDeliveryCombos.Items[e.Index];
            if (e.NewValue == CheckState.Checked)
                ActualItemObject.AddDeliveryMethod(delivery);
            else
                ActualItemObject.RemoveDeliveryMethod(delivery);
            ActualItemObject.SaveCombo = true;
            DataChanged();
        }

        private static string formatPrice(double value)
        {
            return value == int.MinValue ? string.Empty : value.ToString();
        }

        public void UpdateGUIData()
        {
            // Held for the whole fill; the finally block releases it even if a step throws, which
            // would otherwise leave all handlers silenced.
            eventsLocked++;
            try
            {
                PaymentMethod payment = ActualItemObject;
                tbLangAttrs.RefreshLanguages(payment.LanguageAttrs);
                // When no language can be selected and an active language exists, attributes for
                // that language are added so that the name and description have a target.
                if (tbLangAttrs.GetSelectedLanguageID() == -1 && infrastructure.ActiveLanguage != null)
                {
                    payment.AddLanguageAttrs(infrastructure.ActiveLanguage);
                    tbLangAttrs.RefreshLanguages(payment.LanguageAttrs);
                }
                // When la is null, both text boxes are left blank.
                LanguageAttrs la = (LanguageAttrs)tbLangAttrs.GetLanguageAttribute(payment.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID());
                leName.Text = la == null ? string.Empty : la.Name;
                tbDescription.Text = la == null ? string.Empty : la.Description;
                cbEnableUse.Checked = payment.UsageEnabled;
                // Each account type is one bit of AccountType, and a box is checked when its bit
                // is set.
                chbEndCustomer.Checked = (payment.AccountType & (short)EnumAccountType.ENDCUSTOMER) != 0;
                chbFirm.Checked = (payment.AccountType & (short)EnumAccountType.COMPANY) != 0;
                chbDealer.Checked = (payment.AccountType & (short)EnumAccountType.DEALER) != 0;
                lePrice.Value = payment.PaymentPrice;
                lePriceWithVAT.Value = payment.PaymentPriceWithVat;
                leMinPrice.Value = payment.MinPrice;
                leMaxPrice.Value = payment.MaxPrice;
                tbVATRate.Text = payment.VATRate == null ? string.Empty : payment.VATRate.Description;
                showDeliveryCombos();
                // The gateway is filled last, under the same lock as the other controls.
                showPaymentGateway();
            }
            finally
            {
                eventsLocked--;
            }
        }

        private void tbLangAttrs_OnLanguageChanged(object sender, EventArgs e)
        {
            // DataChanged sets the flag even under the lock, so a call made during the fill is
            // undone here; switching languages alone does not mark the item changed.
            bool saveDataChanged = dataChanged;
            UpdateGUIData();
            dataChanged = saveDataChanged;
        }

        private void tbLangAttrs_OnAddLanguageClicked(object sender, EventArgs e)
        {
            // Offers only languages the item lacks. Picking one adds its attributes, selects it
            // and refills the controls, then marks the item changed outside the lock so the master
            // form is notified.
            ContextMenuStrip menu = new ContextMenuStrip();
            LanguageCollection languages = infrastructure.BusinessCore.GetLanguages();
            for (int i = 0; i < languages.Count; i++)
            {
                Language language = (Language)languages[i];
                if (tbLangAttrs.LanguageExists(language.IDLanguage))
                    continue;
                ToolStripItem item = menu.Items.Add(language.Name);
                item.Click += delegate
                {
                    ActualItemObject.AddLanguageAttrs(language);
                    tbLangAttrs.RefreshLanguages(ActualItemObject.LanguageAttrs);
                    tbLangAttrs.SelectLanguage(language.IDLanguage);
                    UpdateGUIData();
                    DataChanged();
                    leName.Focus();
                };
            }
            // The menu opens below the toolbar, aligned to its right edge.
            menu.Show(tbLangAttrs, new Point(tbLangAttrs.Width - menu.Width, tbLangAttrs.Height));
        }

        private void langText_TextChanged(object sender, EventArgs e)
        {
            if (IsEventsLocked() || actualItem == null)
                return;
            // Any keystroke in either box writes both name and description into the selected
            // language's attributes.
            LanguageAttrs la = (LanguageAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID());
            if (la == null)
                return;
            la.Name = leName.Text;
            la.Description = tbDescription.Text;
            DataChanged();
        }

        private void cbEnableUse_CheckedChanged(object sender, EventArgs e)
        {
            if (IsEventsLocked() || actualItem == null)
                return;
            ActualItemObject.UsageEnabled = cbEnableUse.Checked;
            DataChanged();
        }

        private void accountType_CheckedChanged(object sender, EventArgs e)
        {
            if (IsEventsLocked() || actualItem == null)
                return;
            // The mask is rebuilt from all three boxes, so unchecking a box clears its bit; for
            // example, with Company and Dealer checked the result is COMPANY | DEALER.
            short type = 0;
            if (chbEndCustomer.Checked) type |= (short)EnumAccountType.ENDCUSTOMER;
            if (chbFirm.Checked) type |= (short)EnumAccountType.COMPANY;
            if (chbDealer.Checked) type |= (short)EnumAccountType.DEALER;
            ActualItemObject.AccountType = type;
            DataChanged();
        }

        private void price_ValueChanged(object sender, EventArgs e)
        {
            if (IsEventsLocked() || actualItem == null)
                return;
            // All four prices are copied on any single change.
            ActualItemObject.PaymentPrice = lePrice.Value;
            ActualItemObject.PaymentPriceWithVat = lePriceWithVAT.Value;
            ActualItemObject.MinPrice = leMinPrice.Value;
            ActualItemObject.MaxPrice = leMaxPrice.Value;
            DataChanged();
        }

        private void btnSelectVATRate_Click(object sender, EventArgs e)
        {
            try
            {
                // Only a selection of exactly one rate is taken, and any other count changes
                // nothing; errors are logged and not rethrown.
                List<BaseBusinessObject> list = CodebookHelper.ShowCodebookForSelection(false, new VATRatesCodebook(), infrastructure, null);
                if (list.Count == 1)
                {
                    ActualItemObject.VATRate = (VATRate)list[0];
                    tbVATRate.Text = ActualItemObject.VATRate.Description;
                    DataChanged();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        #region IMasterEditControl Members

        /// <summary>
        /// The setter only stores the item; the controls are refilled by IndexChanged or
        /// UpdateGUIData.
        /// </summary>
        public BaseBusinessObject ActualItem
        {
            get { return actualItem; }
            set { actualItem = value; }
        }

        public UserControl ClientUserControl
        {
            get { return this; }
        }

        public EditorModes EditorMode
        {
            set { editorMode = value; }
        }

        /// <summary>
        /// Must be set before data is shown, because it supplies the infrastructure for every text
        /// lookup and business call.
        /// </summary>
        public IMasterEditForm MasterEditForm
        {
            set
            {
                masterEditForm = value;
                infrastructure = ((BaseCodebook)value.objCodebook).Infrastructure;
                UpdateTexts();
            }
        }

        public string CurrentWindowText
        {
            // Empty when there is no item; otherwise the method's name and the codebook's caption
            // fill the master form's format.
            get { return actualItem == null ? string.Empty : String.Format(masterEditForm.TaskBarTextFormat, ActualItemObject.Name, ((BaseCodebook)masterEditForm.objCodebook).ModalWindowCaption); }
        }

        public bool IsDataChanged
        {
            get { return dataChanged; }
        }

        /// <summary>
        /// A new method starts with attributes in the active language, so its name can be typed at
        /// once.
        /// </summary>
        public BaseBusinessObject CreateNewItem()
        {
            PaymentMethod payment = infrastructure.BusinessCore.CreatePaymentMethod();
            payment.AddLanguageAttrs(infrastructure.ActiveLanguage);
            return payment;
        }

        /// <summary>
        /// The item is accepted unchanged.
        /// </summary>
        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            return item;
        }

        /// <summary>
        /// Loading another item is not an edit, so the flag is cleared after the fill.
        /// </summary>
        public void IndexChanged()
        {
            UpdateGUIData();
            dataChanged = false;
        }

        /// <summary>
        /// The flag is always set, but the master form is notified only outside a fill.
        /// </summary>
        public void DataChanged()
        {
            dataChanged = true;
            if (!IsEventsLocked() && masterEditForm != null)
                masterEditForm.DataChanged();
        }

        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            // With showMessage and unsaved edits, a No answer returns true without saving.
            if (showMessage && dataChanged)
            {
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(69), infrastructure.LanguageManager.GetString(68),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.No)
                    return true;
            }
            // Every language must have a name; the first one without is selected.
            for (int i = 0; i < ActualItemObject.LanguageAttrs.Count; i++)
            {
                LanguageAttrs la = (LanguageAttrs)ActualItemObject.LanguageAttrs[i];
                if (la.Name.Trim() == string.Empty)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(267), string.Format(infrastructure.LanguageManager.GetString(528), la.Language.Name), MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
                    tbLangAttrs.SelectLanguage(la.Language.IDLanguage);
                    UpdateGUIData();
                    leName.Focus();
                    return false;
                }
            }
            try
            {
                // The gateway's data is saved only after the item saved without an exception, and
                // the flag clears only after both.
                actualItem.Save(checkVersion);
                if (paymentInterface != null)
                    paymentInterface.SaveData();
                dataChanged = false;
                return true;
            }
            catch (EObjectOldVersion)
            {
                // On a version conflict, Yes retries the save with the version check off, while No
                // reloads the item and returns false.
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(204), infrastructure.LanguageManager.GetString(205), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    return UpdateObject(showMessage, false);
                masterEditForm.RefreshActualItem();
                return false;
            }
        }

        public void FocusDefaultControl()
        {
            leName.Focus();
        }

        /// <summary>
        /// Nothing is refreshed; the call always returns true.
        /// </summary>
        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            return true;
        }

        /// <summary>
        /// This and the following notifications do no work in this editor.
        /// </summary>
        public void ActiveLanguageChanged()
        {
        }

        public void DefaultCurrencyChanged()
        {
        }

        public void BeforeMasterFormClosing()
        {
        }

        public void MasterFormClosing()
        {
        }

        #endregion
    }
}
