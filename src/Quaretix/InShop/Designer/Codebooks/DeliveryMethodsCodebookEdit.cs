/*
 * Builds the delivery method editor in code and keeps its controls and the DeliveryMethod in step.
 * UpdateGUIData copies the item into the controls while eventsLocked is raised, and the control
 * handlers write each change back into the item and call DataChanged. The interval grids run in
 * virtual mode: their cells are read from the item's interval collections and parsed back into
 * them, so the grids themselves store nothing. Setting MasterEditForm supplies the infrastructure
 * and fills the texts, so it must happen before texts, prices or data are shown. UpdateObject
 * commits open grid edits, checks that each language has a name, and saves; when Save raises
 * EObjectOldVersion, it offers a save without the version check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Editor of one delivery method: names and descriptions by language, use and account types,
    /// the postage (one price, or price intervals with weight intervals and prices by country),
    /// the packing (one price, or intervals with single package prices) and the payment methods
    /// it goes with.
    /// </summary>
    public partial class DeliveryMethodsCodebookEdit
    {
        /// <summary>
        /// Null until MasterEditForm is set, then taken from the codebook behind that form.
        /// </summary>
        private DesignerInfrastructure infrastructure;
        private IMasterEditForm masterEditForm;
        private EditorModes editorMode;
        private BaseBusinessObject actualItem;
        private bool dataChanged;
        /// <summary>
        /// A counter and not a flag, so nested locked sections end only when the outermost one
        /// does; handlers skip their writes while it is above zero.
        /// </summary>
        private int eventsLocked;

        private LangAttributesToolbar tbLangAttrs;
        private TabControl tcMain;
        private TabPage tpGeneral;
        private TabPage tpPostage;
        private TabPage tpPacking;
        private TabPage tpPayments;
        private Label lblName;
        private AVLabeledEdit leName;
        private Label lblDescription;
        private TextBox tbDescription;
        private CheckBox cbEnableUse;
        private CheckBox chbEndCustomer;
        private CheckBox chbFirm;
        private CheckBox chbDealer;
        private Label lblMaxWeight;
        private CurrencyEdit leMaxWeight;

        private Label lblPostagePriceType;
        private ComboBox cbPostagePriceType;
        private TabControl tcPostage;
        private TabPage tpPostageLump;
        private TabPage tpPostageInterval;
        private Label lblPostageLumpPrice;
        private CurrencyEdit cePostageLumpPrice;
        private Label lblPostageLumpPriceVAT;
        private CurrencyEdit cePostageLumpPriceVAT;
        private Label lblPostageIntervalsType;
        private ComboBox cbPostageIntervalsType;
        private DataGridView dgPostageIntervals;
        private Button btnAddPostageInterval;
        private Button btnRemovePostageInterval;
        private Button btnSetPostagePriceForCountries;

        private Label lblPackingPriceType;
        private ComboBox cbPackingPriceType;
        private TabControl tcPacking;
        private TabPage tpPackingLump;
        private TabPage tpPackingInterval;
        private Label lblLumpPrice;
        private CurrencyEdit ceLumpPrice;
        private Label lblLumpPriceWithVAT;
        private CurrencyEdit ceLumpPriceWithVAT;
        private Label lblVATRate;
        private TextBox tbVATRate;
        private Button btnSelectVATRate;
        private Label lblPackageIntervalsBy;
        private ComboBox cbPackageIntervalsBy;
        private DataGridView dgPackingIntervals;
        private Button btnAddPackingInterval;
        private Button btnRemovePackingInterval;
        private Button btnSetPackingPrice;
        private Label lblVATRate2;
        private TextBox tbVATRate2;
        private Button btnSelectVATRate2;

        private AVCheckedListBox cbDeliveryCombos;
        private ImageList ilImages;

        public DeliveryMethodsCodebookEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates every control in code and wires its handlers, with texts left empty for
        /// UpdateTexts. The single-price and interval pages are created but not put on tcPostage or
        /// tcPacking here; showPostagePriceType adds the postage page that applies.
        /// </summary>
        private void InitializeComponent()
        {
            // Images of the interval grids: [0] the interval has its own detail prices, [1] it has
            // none (blank placeholders).
            ilImages = new ImageList();
            ilImages.ImageSize = new Size(16, 16);
            ilImages.Images.Add(new Bitmap(16, 16));
            ilImages.Images.Add(new Bitmap(16, 16));

            tbLangAttrs = new LangAttributesToolbar();
            tbLangAttrs.OnLanguageChanged += tbLangAttrs_OnLanguageChanged;
            tbLangAttrs.OnAddLanguageClicked += tbLangAttrs_OnAddLanguageClicked;

            tcMain = new TabControl();
            tcMain.Dock = DockStyle.Fill;
            tpGeneral = new TabPage();
            tpPostage = new TabPage();
            tpPacking = new TabPage();
            tpPayments = new TabPage();
            tcMain.TabPages.AddRange(new TabPage[] { tpGeneral, tpPostage, tpPacking, tpPayments });

            // General
            lblName = createLabel(tpGeneral, 8, 11);
            leName = new AVLabeledEdit();
            leName.SetBounds(140, 8, 360, 20);
            leName.TextChanged += leName_TextChanged;
            tpGeneral.Controls.Add(leName);
            lblDescription = createLabel(tpGeneral, 8, 37);
            tbDescription = new TextBox();
            tbDescription.Multiline = true;
            tbDescription.ScrollBars = ScrollBars.Vertical;
            tbDescription.SetBounds(140, 34, 360, 80);
            tbDescription.Leave += tbDescription_Leave;
            tbDescription.TextChanged += tbDescription_TextChanged;
            tpGeneral.Controls.Add(tbDescription);
            cbEnableUse = createCheckBox(tpGeneral, 140, 122, cbDisable_CheckedChanged);
            chbEndCustomer = createCheckBox(tpGeneral, 140, 146, accountType_CheckedChanged);
            chbFirm = createCheckBox(tpGeneral, 260, 146, accountType_CheckedChanged);
            chbDealer = createCheckBox(tpGeneral, 380, 146, accountType_CheckedChanged);
            lblMaxWeight = createLabel(tpGeneral, 8, 177);
            leMaxWeight = createCurrencyEdit(tpGeneral, 140, 174);
            leMaxWeight.AutoUpdateValue = true;
            leMaxWeight.TextChanged += leMaxWeight_TextChanged;

            // Postage
            lblPostagePriceType = createLabel(tpPostage, 8, 11);
            cbPostagePriceType = createComboBox(tpPostage, 140, 8, cbPostagePriceType_SelectedIndexChanged);
            tcPostage = createTabControl(tpPostage);
            tpPostageLump = new TabPage();
            tpPostageInterval = new TabPage();
            lblPostageLumpPrice = createLabel(tpPostageLump, 8, 11);
            cePostageLumpPrice = createCurrencyEdit(tpPostageLump, 140, 8);
            cePostageLumpPrice.TextChanged += cePostageLumpPrice_TextChanged;
            cePostageLumpPrice.Leave += cePostageLumpPrice_Leave;
            lblPostageLumpPriceVAT = createLabel(tpPostageLump, 8, 37);
            cePostageLumpPriceVAT = createCurrencyEdit(tpPostageLump, 140, 34);
            cePostageLumpPriceVAT.TextChanged += cePostageLumpPriceVAT_TextChanged;
            cePostageLumpPriceVAT.Leave += cePostageLumpPrice_Leave;
            lblPostageIntervalsType = createLabel(tpPostageInterval, 8, 11);
            cbPostageIntervalsType = createComboBox(tpPostageInterval, 140, 8, cbPostageIntervalsType_SelectedIndexChanged);
            dgPostageIntervals = createIntervalGrid(tpPostageInterval);
            dgPostageIntervals.CellBeginEdit += dgPostageIntervals_CellBeginEdit;
            dgPostageIntervals.CellEndEdit += dgPostageIntervals_CellEndEdit;
            dgPostageIntervals.CellParsing += dgPostageIntervals_CellParsing;
            dgPostageIntervals.CellValueNeeded += dgPostageIntervals_CellValueNeeded;
            dgPostageIntervals.SelectionChanged += dgPostageIntervals_SelectionChanged;
            btnAddPostageInterval = createButton(tpPostageInterval, 8, btnAddPostageInterval_Click);
            btnRemovePostageInterval = createButton(tpPostageInterval, 114, btnRemovePostageInterval_Click);
            btnSetPostagePriceForCountries = createButton(tpPostageInterval, 220, btnSetPostagePriceForCountries_Click);
            btnSetPostagePriceForCountries.Width = 180;

            // Packing
            lblPackingPriceType = createLabel(tpPacking, 8, 11);
            cbPackingPriceType = createComboBox(tpPacking, 140, 8, cbPackingPriceType_SelectedIndexChanged);
            tcPacking = createTabControl(tpPacking);
            tpPackingLump = new TabPage();
            tpPackingInterval = new TabPage();
            lblLumpPrice = createLabel(tpPackingLump, 8, 11);
            ceLumpPrice = createCurrencyEdit(tpPackingLump, 140, 8);
            ceLumpPrice.TextChanged += ceLumpPrice_TextChanged;
            ceLumpPrice.Leave += ceLumpPrice_Leave;
            lblLumpPriceWithVAT = createLabel(tpPackingLump, 8, 37);
            ceLumpPriceWithVAT = createCurrencyEdit(tpPackingLump, 140, 34);
            ceLumpPriceWithVAT.TextChanged += ceLumpPriceWithVAT_TextChanged;
            ceLumpPriceWithVAT.Leave += ceLumpPrice_Leave;
            lblVATRate = createLabel(tpPackingLump, 8, 63);
            tbVATRate = createVATRateBox(tpPackingLump, 60, out btnSelectVATRate);
            lblPackageIntervalsBy = createLabel(tpPackingInterval, 8, 11);
            cbPackageIntervalsBy = createComboBox(tpPackingInterval, 140, 8, cbPackageIntervalsBy_SelectedIndexChanged);
            dgPackingIntervals = createIntervalGrid(tpPackingInterval);
            dgPackingIntervals.CellBeginEdit += dgPackingIntervals_CellBeginEdit;
            dgPackingIntervals.CellEndEdit += dgPackingIntervals_CellEndEdit;
            dgPackingIntervals.CellParsing += dgPackingIntervals_CellParsing;
            dgPackingIntervals.CellValueNeeded += dgPackingIntervals_CellValueNeeded;
            dgPackingIntervals.SelectionChanged += dgPackingIntervals_SelectionChanged;
            btnAddPackingInterval = createButton(tpPackingInterval, 8, btnAddPackingInterval_Click);
            btnRemovePackingInterval = createButton(tpPackingInterval, 114, btnRemovePackingInterval_Click);
            btnSetPackingPrice = createButton(tpPackingInterval, 220, btnSetPackingPrice_Click);
            btnSetPackingPrice.Width = 180;
            lblVATRate2 = createLabel(tpPackingInterval, 8, 251);
            lblVATRate2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            tbVATRate2 = createVATRateBox(tpPackingInterval, 248, out btnSelectVATRate2);
            tbVATRate2.Anchor = btnSelectVATRate2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            // Payment methods
            cbDeliveryCombos = new AVCheckedListBox();
            cbDeliveryCombos.Dock = DockStyle.Fill;
            cbDeliveryCombos.CheckOnClick = true;
            cbDeliveryCombos.FormattingEnabled = true;
            cbDeliveryCombos.Format += cbDeliveryCombos_Format;
            cbDeliveryCombos.ItemCheck += cbDeliveryCombos_ItemCheck;
            tpPayments.Controls.Add(cbDeliveryCombos);

            Controls.Add(tcMain);
            Controls.Add(tbLangAttrs);
            Size = new Size(540, 380);
        }

        private Label createLabel(Control parent, int left, int top)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(left, top);
            parent.Controls.Add(label);
            return label;
        }

        private CheckBox createCheckBox(Control parent, int left, int top, EventHandler checkedChanged)
        {
            CheckBox check = new CheckBox();
            check.AutoSize = true;
            check.Location = new Point(left, top);
            check.CheckedChanged += checkedChanged;
            parent.Controls.Add(check);
            return check;
        }

        private CurrencyEdit createCurrencyEdit(Control parent, int left, int top)
        {
            CurrencyEdit edit = new CurrencyEdit();
            edit.SetBounds(left, top, 100, 20);
            parent.Controls.Add(edit);
            return edit;
        }

        private ComboBox createComboBox(Control parent, int left, int top, EventHandler selectedIndexChanged)
        {
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.SetBounds(left, top, 220, 21);
            combo.SelectedIndexChanged += selectedIndexChanged;
            parent.Controls.Add(combo);
            return combo;
        }

        private TabControl createTabControl(Control parent)
        {
            TabControl tabControl = new TabControl();
            tabControl.SetBounds(4, 36, 500, 300);
            tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            parent.Controls.Add(tabControl);
            return tabControl;
        }

        /// <summary>
        /// Column 0 (From) is read-only and left-aligned; columns 1 to 3 (To, Price, Price with
        /// VAT) are right-aligned; a 24-pixel image column comes last. In virtual mode, cell values
        /// come from CellValueNeeded and edits enter through CellParsing, and the user cannot add
        /// or delete rows directly.
        /// </summary>
        private DataGridView createIntervalGrid(Control parent)
        {
            DataGridView grid = new DataGridView();
            grid.SetBounds(8, 36, 476, 176);
            grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            grid.VirtualMode = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            for (int i = 0; i < 4; i++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                if (i > 0)
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                grid.Columns.Add(column);
            }
            grid.Columns[0].ReadOnly = true;
            DataGridViewImageColumn imageColumn = new DataGridViewImageColumn();
            imageColumn.ReadOnly = true;
            imageColumn.Width = 24;
            imageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            grid.Columns.Add(imageColumn);
            parent.Controls.Add(grid);
            return grid;
        }

        /// <summary>
        /// All buttons sit in one row at top 218 and stay at the bottom-left corner, so only their
        /// left edge differs.
        /// </summary>
        private Button createButton(Control parent, int left, EventHandler click)
        {
            Button button = new Button();
            button.SetBounds(left, 218, 100, 23);
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            button.Click += click;
            parent.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Both VAT boxes are read-only, and their "..." buttons share one click handler.
        /// </summary>
        private TextBox createVATRateBox(Control parent, int top, out Button selectButton)
        {
            TextBox box = new TextBox();
            box.ReadOnly = true;
            box.SetBounds(140, top, 200, 20);
            parent.Controls.Add(box);
            selectButton = new Button();
            selectButton.Text = "...";
            selectButton.SetBounds(345, top - 1, 25, 22);
            selectButton.Click += SelectPackageVATRatesButtonClick;
            parent.Controls.Add(selectButton);
            return box;
        }

        /// <summary>
        /// Looks up "DeliveryMethodsCodebookEdit." plus the key in the "Normal" set, and a null or
        /// empty result falls back to the default; e.g. getText("tpGeneral", "General") shows
        /// "General" when no translation exists.
        /// </summary>
        private string getText(string key, string defaultText)
        {
            string text = infrastructure.LanguageManager.GetString("Normal", "DeliveryMethodsCodebookEdit." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        /// <summary>
        /// The combo items are appended here, and the handlers rely on their order. For the price
        /// type, index 0 is one price and 1 is intervals. Postage intervals are 0 by order price
        /// and 1 by order weight. Packing intervals are 0 by order weight and 1 by count of pieces.
        /// </summary>
        private void UpdateTexts()
        {
            // The toolbar receives the infrastructure here because this is where it first becomes
            // known.
            tbLangAttrs.Infrastructure = infrastructure;
            tpGeneral.Text = getText("tpGeneral", "General");
            tpPostage.Text = getText("tpPostage", "Postage");
            tpPacking.Text = getText("tpPacking", "Packing");
            tpPayments.Text = getText("tpPayments", "Payment methods");
            lblName.Text = getText("lblName", "Name");
            lblDescription.Text = getText("lblDescription", "Description");
            cbEnableUse.Text = getText("cbEnableUse", "Enabled");
            chbEndCustomer.Text = getText("chbEndCustomer", "End customer");
            chbFirm.Text = getText("chbFirm", "Company");
            chbDealer.Text = getText("chbDealer", "Dealer");
            lblMaxWeight.Text = getText("lblMaxWeight", "Maximum weight");

            string lumpText = getText("PriceTypeLump", "One price");
            string intervalText = getText("PriceTypeIntervals", "By intervals");
            lblPostagePriceType.Text = lblPackingPriceType.Text = getText("lblPriceType", "Price");
            cbPostagePriceType.Items.AddRange(new object[] { lumpText, intervalText });
            cbPackingPriceType.Items.AddRange(new object[] { lumpText, intervalText });
            tpPostageLump.Text = tpPackingLump.Text = lumpText;
            tpPostageInterval.Text = tpPackingInterval.Text = intervalText;
            lblPostageLumpPrice.Text = lblLumpPrice.Text = getText("lblLumpPrice", "Price without VAT");
            lblPostageLumpPriceVAT.Text = lblLumpPriceWithVAT.Text = getText("lblLumpPriceWithVAT", "Price with VAT");
            lblVATRate.Text = lblVATRate2.Text = getText("lblVATRate", "VAT rate");
            lblPostageIntervalsType.Text = lblPackageIntervalsBy.Text = getText("lblIntervalsBy", "Intervals by");
            cbPostageIntervalsType.Items.AddRange(new object[] { getText("PostageByPrice", "Order price"), getText("PostageByWeight", "Order weight") });
            cbPackageIntervalsBy.Items.AddRange(new object[] { getText("PackingByWeight", "Order weight"), getText("PackingByCount", "Count of pieces") });
            btnAddPostageInterval.Text = btnAddPackingInterval.Text = getText("btnAddInterval", "Add");
            btnRemovePostageInterval.Text = btnRemovePackingInterval.Text = getText("btnRemoveInterval", "Remove");
            btnSetPostagePriceForCountries.Text = getText("btnSetPostagePriceForCountries", "Weights and countries...");
            btnSetPackingPrice.Text = getText("btnSetPackingPrice", "Single prices...");
            foreach (DataGridView grid in new DataGridView[] { dgPostageIntervals, dgPackingIntervals })
            {
                grid.Columns[0].HeaderText = getText("colMinimum", "From");
                grid.Columns[1].HeaderText = getText("colMaximum", "To");
                grid.Columns[2].HeaderText = getText("colPrice", "Price");
                grid.Columns[3].HeaderText = getText("colPriceWithVAT", "Price with VAT");
                grid.Columns[4].HeaderText = string.Empty;
            }
        }

        /// <summary>
        /// Null when there is no item or the item is not a DeliveryMethod; the members below that
        /// use it expect a delivery method to be loaded.
        /// </summary>
        public DeliveryMethod ActualItemObject
        {
            get { return actualItem as DeliveryMethod; }
        }

        private bool IsEventsLocked()
        {
            return eventsLocked > 0;
        }

        private string PostageCurrencySymbol
        {
            get { return currencySymbol(ActualItemObject.PostageCurrency); }
        }

        private string PackingCurrencySymbol
        {
            get { return currencySymbol(ActualItemObject.PackingCurrency); }
        }

        /// <summary>
        /// Falls back to the default currency when the item names none, and to an empty symbol when
        /// neither exists.
        /// </summary>
        private string currencySymbol(Currency currency)
        {
            if (currency == null)
                currency = infrastructure.DefaultCurrency;
            return currency == null ? string.Empty : currency.Symbol;
        }

        /// <summary>
        /// int.MinValue marks a price that is not set and shows as an empty cell. Other values get
        /// two decimals and group separators in the current culture; e.g. 1234.5 with "€" gives
        /// "1,234.50 €" in an English culture.
        /// </summary>
        private static string FormatPrice(double value, string currencySymbol)
        {
            if (value == int.MinValue)
                return string.Empty;
            return String.IsNullOrEmpty(currencySymbol) ? value.ToString("N2") : value.ToString("N2") + " " + currencySymbol;
        }

        /// <summary>
        /// A bound of a postage interval: an order price or an order weight (PostageIntervalsBy 1).
        /// </summary>
        private string FormatWeight(double value)
        {
            // The format 0.### drops trailing zeros, so with weight intervals 2.5 shows "2.5 kg"
            // and 3 shows "3 kg".
            if (ActualItemObject.PostageIntervalsBy == 1)
                return value.ToString("0.###") + " kg";
            return FormatPrice(value, PostageCurrencySymbol);
        }

        /// <summary>
        /// A bound of a packing interval: an order weight, or a count of pieces (PackingIntervalsBy 1).
        /// </summary>
        private string FormatPackingWeight(double value)
        {
            // With count intervals, 4 shows "4"; with weight intervals, it shows "4 kg".
            if (ActualItemObject.PackingIntervalsBy == 1)
                return value.ToString("0.###");
            return value.ToString("0.###") + " kg";
        }

        /// <summary>
        /// Keeps what a number is written with: digits, signs and separators.
        /// </summary>
        private static string RemoveAlphabetFromString(string text)
        {
            // Letters such as "kg" or a currency symbol are dropped so that a formatted cell can
            // be parsed back, e.g. "2.5 kg" becomes "2.5"; E and e stay for exponent notation.
            StringBuilder result = new StringBuilder();
            foreach (char c in text)
                if (char.IsDigit(c) || c == '-' || c == '+' || c == ',' || c == '.' || c == 'E' || c == 'e')
                    result.Append(c);
            return result.ToString();
        }

        /// <summary>
        /// The last interval reaches all orders above, so its upper bound is not edited.
        /// </summary>
        private static void showIntervalRows(DataGridView grid, int count)
        {
            // In virtual mode, RowCount alone creates the rows. ReadOnly is set again on every
            // row, so a row that is no longer last becomes editable again.
            grid.RowCount = count;
            foreach (DataGridViewRow row in grid.Rows)
                row.Cells[1].ReadOnly = row.Index == count - 1;
            grid.Invalidate();
        }

        private void ShowPostageIntervals()
        {
            showIntervalRows(dgPostageIntervals, ActualItemObject.PostageIntervals.Count);
            // Runs the selection handler directly, so whatever it derives from the selected row
            // follows the new row count.
            dgPostageIntervals_SelectionChanged(dgPostageIntervals, EventArgs.Empty);
        }

        private void ShowPackingIntervals()
        {
            showIntervalRows(dgPackingIntervals, ActualItemObject.PackingIntervals.Count);
            dgPackingIntervals_SelectionChanged(dgPackingIntervals, EventArgs.Empty);
            // Single prices need an interval to apply to.
            btnSetPackingPrice.Enabled = dgPackingIntervals.RowCount > 0;
        }

        /// <summary>
        /// Makes the postage intervals follow each other: the first starts at 0, each starts where
        /// the previous ends and ends above its start.
        /// </summary>
        private void CalculateIntervals()
        {
            try
            {
                // An open cell edit is dropped before the bounds change.
                dgPostageIntervals.CancelEdit();
                PostageIntervalCollection intervals = ActualItemObject.PostageIntervals;
                if (intervals.Count > 0)
                {
                    intervals[0].Minimum = 0;
                    if (intervals[0].Maximum <= intervals[0].Minimum)
                        intervals[0].Maximum = intervals[0].Minimum + 1;
                    // E.g. bounds [5,3], [7,10], [10,10] become [0,3], [3,10], [10,11]; a last
                    // interval ending at double.MaxValue keeps that end.
                    for (int i = 1; i < intervals.Count; i++)
                    {
                        if (intervals[i - 1].Maximum != intervals[i].Minimum)
                            intervals[i].Minimum = intervals[i - 1].Maximum;
                        if (intervals[i].Minimum >= intervals[i].Maximum)
                            intervals[i].Maximum = intervals[i].Minimum + 1;
                    }
                }
                dgPostageIntervals.Invalidate();
            }
            catch (Exception e)
            {
                // Errors are only logged through ProtocolSender, and the user gets no message.
                ProtocolSender.Instance.LogException(e, infrastructure);
            }
        }

        private void showPostagePriceType()
        {
            // Only one of the two pages is on tcPostage at a time: index 0 shows the single-price
            // page and any other index shows the intervals page; Contains keeps a page from being
            // added twice.
            if (cbPostagePriceType.SelectedIndex == 0)
            {
                tcPostage.TabPages.Remove(tpPostageInterval);
                if (!tcPostage.TabPages.Contains(tpPostageLump)) tcPostage.TabPages.Add(tpPostageLump);
            }
            else
            {
                tcPostage.TabPages.Remove(tpPostageLump);
                if (!tcPostage.TabPages.Contains(tpPostageInterval)) tcPostage.TabPages.Add(tpPostageInterval);
                ShowPostageIntervalsBy();
            }
        }

        public void UpdateGUIData()
        {
            // Raised for the whole copy, so handlers fired by setting control values neither write
            // into the item nor tell the master form; the finally block lowers it even on error.
            eventsLocked++;
            try
            {
                DeliveryMethod delivery = ActualItemObject;
                tbLangAttrs.RefreshLanguages(delivery.LanguageAttrs);
                // When the toolbar reports -1 and an active language exists, an entry for the
                // active language is added to the item, and the toolbar is refreshed to show it.
                if (tbLangAttrs.GetSelectedLanguageID() == -1 && infrastructure.ActiveLanguage != null)
                {
                    delivery.AddLanguageAttrs(infrastructure.ActiveLanguage);
                    tbLangAttrs.RefreshLanguages(delivery.LanguageAttrs);
                }
                LanguageAttrs la = (LanguageAttrs)tbLangAttrs.GetLanguageAttribute(delivery.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID());
                leName.Text = la == null ? string.Empty : la.Name;
                tbDescription.Text = la == null ? string.Empty : la.Description;

                cbEnableUse.Checked = delivery.UsageEnabled;
                // The account type boxes can be ticked only while use is enabled.
                chbDealer.Enabled = chbEndCustomer.Enabled = chbFirm.Enabled = cbEnableUse.Checked;
                // AccountType is a bit set; e.g. ENDCUSTOMER|DEALER ticks those two boxes and
                // leaves Company clear.
                chbEndCustomer.Checked = (delivery.AccountType & (short)EnumAccountType.ENDCUSTOMER) != 0;
                chbFirm.Checked = (delivery.AccountType & (short)EnumAccountType.COMPANY) != 0;
                chbDealer.Checked = (delivery.AccountType & (short)EnumAccountType.DEALER) != 0;
                leMaxWeight.Value = delivery.MaxWeight;

                // Setting SelectedIndex raises its handler, which while locked only swaps the
                // pages. The direct call covers the case where the index did not change and no
                // event fired.
                cbPostagePriceType.SelectedIndex = delivery.AlwaysUsePostageLumpPrice ? 0 : 1;
                showPostagePriceType();
                // The single postage price is stored in the first interval. With no interval, both
                // boxes get int.MinValue, the value that FormatPrice treats as not set.
                if (delivery.PostageIntervals.Count > 0)
                {
                    cePostageLumpPrice.Value = delivery.PostageIntervals[0].DefaultPrice;
                    cePostageLumpPriceVAT.Value = delivery.PostageIntervals[0].DefaultPriceWithVAT;
                }
                else
                    cePostageLumpPrice.Value = cePostageLumpPriceVAT.Value = int.MinValue;
                ShowPostageIntervalsBy();

                cbPackingPriceType.SelectedIndex = delivery.AlwaysUsePackingLumpPrice ? 0 : 1;
                ceLumpPrice.Value = delivery.PackingLumpPrice;
                ceLumpPriceWithVAT.Value = delivery.PackingLumpPriceWithVAT;
                ShowPackingIntervalsBy();
                // The same rate appears on both packing pages.
                tbVATRate.Text = tbVATRate2.Text = delivery.PackingVATRate == null ? string.Empty : delivery.PackingVATRate.Description;

                ShowDeliveryCombos();
            }
            finally
            {
                eventsLocked--;
            }
        }

        private void tbLangAttrs_OnLanguageChanged(object sender, EventArgs e)
        {
            // Showing another language is not an edit, so the flag is saved before the reload and
            // put back after it.
            bool saveDataChanged = dataChanged;
            UpdateGUIData();
            dataChanged = saveDataChanged;
        }

        private void tbLangAttrs_OnAddLanguageClicked(object sender, EventArgs e)
        {
            // Lists only the languages the item has no entry for yet; choosing one adds it and
            // marks the item changed.
            ContextMenuStrip menu = new ContextMenuStrip();
            LanguageCollection languages = infrastructure.BusinessCore.GetLanguages();
            for (int i = 0; i < languages.Count; i++)
            {
                // language is declared inside the loop, so each menu item's handler adds its own
                // language.
                Language language = (Language)languages[i];
                if (tbLangAttrs.LanguageExists(language.IDLanguage))
                    continue;
                ToolStripItem item = menu.Items.Add(language.Name);
                item.Click += delegate
                {
                    AddLangAttrs(language);
                    DataChanged();
                };
            }
            // Aligns the menu's right edge with the toolbar's right edge, just below it.
            menu.Show(tbLangAttrs, new Point(tbLangAttrs.Width - menu.Width, tbLangAttrs.Height));
        }

        private void leName_TextChanged(object sender, EventArgs e)
        {
            if (IsEventsLocked() || actualItem == null)
                return;
            // The text goes only into the entry of the selected language; without an entry, the
            // change is still reported.
            LanguageAttrs la = (LanguageAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID());
            if (la != null)
                la.Name = leName.Text;
            DataChanged();
        }

        private void tbDescription_TextChanged(object sender, EventArgs e)
        {
            if (IsEventsLocked() || actualItem == null)
                return;
            LanguageAttrs la = (LanguageAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID());
            if (la != null)
                la.Description = tbDescription.Text;
            DataChanged();
        }

        private void accountType_CheckedChanged(object sender, EventArgs e)
        {
            if (IsEventsLocked() || actualItem == null)
                return;
            // Rebuilt from all three boxes on any change; e.g. only Company and Dealer ticked
            // gives COMPANY|DEALER.
            short type = 0;
            if (chbEndCustomer.Checked) type |= (short)EnumAccountType.ENDCUSTOMER;
            if (chbFirm.Checked) type |= (short)EnumAccountType.COMPANY;
            if (chbDealer.Checked) type |= (short)EnumAccountType.DEALER;
            ActualItemObject.AccountType = type;
            DataChanged();
        }

        private void cbPostagePriceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unlike the other handlers, this one swaps the pages even while locked, so the pages
            // follow the combo during UpdateGUIData; only the write to the item waits until the
            // lock is gone.
            if (actualItem == null)
                return;
            try
            {
                showPostagePriceType();
                if (!IsEventsLocked())
                {
                    ActualItemObject.AlwaysUsePostageLumpPrice = cbPostagePriceType.SelectedIndex == 0;
                    DataChanged();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// The one postage price is kept as the only postage interval, over all orders.
        /// </summary>
        private void cePostageLumpPrice_Leave(object sender, EventArgs e)
        {
            // Both price boxes share this Leave handler, so both values are written together
            // whichever box was left.
            if (actualItem == null || IsEventsLocked())
                return;
            try
            {
                PostageInterval interval;
                // More than one interval is cleared first, and a missing interval is created over
                // 0 to double.MaxValue, so a single interval holds the price.
                if (ActualItemObject.PostageIntervals.Count > 1)
                    ActualItemObject.PostageIntervals.ClearItems();
                if (ActualItemObject.PostageIntervals.Count == 0)
                    interval = ActualItemObject.AddNewPostageInterval(0, double.MaxValue);
                else
                    interval = ActualItemObject.PostageIntervals[0];
                interval.AlwaysUseLumpPrice = true;
                interval.DefaultPrice = cePostageLumpPrice.Value;
                interval.DefaultPriceWithVAT = cePostageLumpPriceVAT.Value;
                ActualItemObject.AlwaysUsePostageLumpPrice = true;
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void cbPostageIntervalsType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (actualItem == null || IsEventsLocked())
                return;
            try
            {
                // The combo index is stored directly, so 0 means the bounds are order prices and 1
                // means order weights, as FormatWeight reads them.
                ActualItemObject.PostageIntervalsBy = (short)cbPostageIntervalsType.SelectedIndex;
                ShowPostageIntervals();
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void btnAddPostageInterval_Click(object sender, EventArgs e)
        {
            try
            {
                // The new interval goes before the last one, which reaches all orders above.
                double minimum = 0;
                // The new interval starts where the second-to-last one ends, or at 0 when there
                // are fewer than two. E.g. with [0,10],[10,MaxValue], a new [10,11] goes in at
                // index 1, and CalculateIntervals moves the last interval to start at 11.
                if (ActualItemObject.PostageIntervals.Count > 1)
                    minimum = ActualItemObject.PostageIntervals[ActualItemObject.PostageIntervals.Count - 2].Maximum;
                PostageInterval interval = ActualItemObject.CreateNewPostageInterval();
                interval.Minimum = minimum;
                interval.Maximum = minimum + 1;
                // Prices start as not set (int.MinValue), which shows as empty cells.
                interval.DefaultPrice = int.MinValue;
                interval.DefaultPriceWithVAT = int.MinValue;
                interval.AlwaysUseLumpPrice = true;
                // The first interval ever added reaches all orders, so its end is double.MaxValue.
                if (ActualItemObject.PostageIntervals.Count == 0)
                {
                    interval.Maximum = double.MaxValue;
                    ActualItemObject.PostageIntervals.Add(interval);
                }
                else
                    ActualItemObject.PostageIntervals.Insert(interval, ActualItemObject.PostageIntervals.Count - 1);
                CalculateIntervals();
                ShowPostageIntervals();
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void dgPostageIntervals_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The cell being edited is coloured in the system tooltip colours.
            dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.InfoText;
            dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.Info;
        }

        private void dgPostageIntervals_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            try
            {
                double value = 0;
                // Convert.ToString turns null into an empty string, and a reset skips the parse,
                // so a blank or null entry counts as a reset. A reset puts a price back to
                // int.MinValue and leaves an upper bound unchanged.
                bool reset = Convert.ToString(e.Value).Trim() == string.Empty;
                // Text that still fails to parse after stripping leaves ParsingApplied false, and
                // the item is not touched; double.TryParse follows the current culture.
                if (reset || double.TryParse(RemoveAlphabetFromString(e.Value.ToString()), out value))
                {
                    PostageInterval interval = ActualItemObject.PostageIntervals[e.RowIndex];
                    switch (e.ColumnIndex)
                    {
                        case 1:
                            if (!reset)
                            {
                                interval.Maximum = value;
                                // A new upper bound moves the following intervals' starts; e.g.
                                // raising row 0's end from 10 to 15 makes row 1 start at 15.
                                if (ActualItemObject.PostageIntervals.Count > 1) CalculateIntervals();
                            }
                            break;
                        case 2:
                            interval.DefaultPrice = reset ? int.MinValue : value;
                            break;
                        case 3:
                            interval.DefaultPriceWithVAT = reset ? int.MinValue : value;
                            break;
                    }
                    // Applied parsing stops the grid from parsing the text itself; the cell shows
                    // the item's value again through CellValueNeeded.
                    e.ParsingApplied = true;
                    DataChanged();
                }
                else
                    e.ParsingApplied = false;
                dgPostageIntervals.Invalidate();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        #region IMasterEditControl Members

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

        public IMasterEditForm MasterEditForm
        {
            set
            {
                masterEditForm = value;
                // Texts can be filled only once the infrastructure is known, so this setter must
                // run before UpdateGUIData.
                infrastructure = ((BaseCodebook)value.objCodebook).Infrastructure;
                UpdateTexts();
            }
        }

        public string CurrentWindowText
        {
            // Empty when there is no item; otherwise the format gets the item's name and the
            // codebook's modal window caption.
            get { return actualItem == null ? string.Empty : String.Format(masterEditForm.TaskBarTextFormat, ActualItemObject.Name, ((BaseCodebook)masterEditForm.objCodebook).ModalWindowCaption); }
        }

        public bool IsDataChanged
        {
            get { return dataChanged; }
        }

        /// <summary>
        /// A new delivery method with names in the active language, one postage price and one
        /// packing price over all orders.
        /// </summary>
        public BaseBusinessObject CreateNewItem()
        {
            // The intervals span 0 to double.MaxValue, so the single prices have an interval to
            // hold them from the start.
            DeliveryMethod delivery = infrastructure.BusinessCore.CreateDeliveryMethod();
            delivery.AddLanguageAttrs(infrastructure.ActiveLanguage);
            delivery.AddNewPostageInterval(0, double.MaxValue);
            delivery.AddNewPackingInterval(0, double.MaxValue);
            delivery.AlwaysUsePostageLumpPrice = true;
            delivery.AlwaysUsePackingLumpPrice = true;
            return delivery;
        }

        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            return item;
        }

        public void IndexChanged()
        {
            UpdateGUIData();
            // Loading an item is not an edit, so the flag is cleared after the reload.
            dataChanged = false;
        }

        public void DataChanged()
        {
            dataChanged = true;
            // While locked, the flag is still set, but the master form is not told.
            if (!IsEventsLocked() && masterEditForm != null)
                masterEditForm.DataChanged();
        }

        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            // Open cell edits are committed first, so their values reach the item through
            // CellParsing before the checks and the save.
            dgPostageIntervals.EndEdit();
            dgPackingIntervals.EndEdit();
            // Declining saves nothing and reports success, and the edits stay in the item. Without
            // changes there is no prompt, and the checks and Save still run.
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
                // A name made only of spaces counts as missing.
                if (la.Name.Trim() == string.Empty)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(267), string.Format(infrastructure.LanguageManager.GetString(528), la.Language.Name), MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
                    tbLangAttrs.SelectLanguage(la.Language.IDLanguage);
                    // The editor reloads for that language and puts focus on the name box of the
                    // General tab, so the user lands on the missing name.
                    UpdateGUIData();
                    tcMain.SelectedTab = tpGeneral;
                    leName.Focus();
                    return false;
                }
            }
            try
            {
                actualItem.Save(checkVersion);
                dataChanged = false;
                return true;
            }
            catch (EObjectOldVersion)
            {
                // Yes saves again with checkVersion false; No reloads the item through the master
                // form and reports failure. Other exceptions from Save are not caught here.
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

        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            return true;
        }

        public void ActiveLanguageChanged()
        {
        }

        public void DefaultCurrencyChanged()
        {
            // The prices in the grids carry a currency symbol that falls back to the default
            // currency, so the cells are redrawn to pick up the new one.
            dgPostageIntervals.Invalidate();
            dgPackingIntervals.Invalidate();
        }

        public void BeforeMasterFormClosing()
        {
            // Commits open cell edits before the form closes, so typed values reach the item.
            dgPostageIntervals.EndEdit();
            dgPackingIntervals.EndEdit();
        }

        public void MasterFormClosing()
        {
        }

        #endregion
    }
}
