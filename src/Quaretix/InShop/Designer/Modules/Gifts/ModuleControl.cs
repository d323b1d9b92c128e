/*
 * Provides a Windows Forms editor for the order-gift module: the module settings, price ranges,
 * the gifts in each range, and the module's tags and texts. The constructor builds and localizes
 * the controls, adds a data-exchange strip, fills the product-sign and manufacturer lists, and
 * then calls LoadSettings, which loads every data object and displays it. Selecting a range shows
 * its gifts or its automatic-selection criteria. Edits call DataChanged, which enables the save
 * button unless a lock counter is held, and showSelectedRange holds that lock while it fills the
 * controls. SaveSettings writes everything back, either after asking the user or without asking
 * when forced before a data exchange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.OrderGifts;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.LayoutModule;
using Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties;

namespace Quaretix.InShop.Designer.Modules.Gifts
{
    [Localisation(ControlName = "GiftsModuleControl")]
    public partial class ModuleControl : UserControl
    {
        #region members

        /// <summary>
        /// Ranges loaded by ShowRanges; each row of dgRanges holds the same range object in its
        /// Tag, and InsertRangeInGrid keeps the row order matching the collection order.
        /// </summary>
        private OrderGiftRangeCollection _ranges = null;
        /// <summary>
        /// Range whose details showSelectedRange displays; when it is null, the add-product,
        /// delete-product and delete-range buttons are disabled.
        /// </summary>
        private OrderGiftRange _selectedRange = null;
        private OrderGiftSetting _setting;

        /// <summary>
        /// Tag and text groups for the "ORDERGIFTMODULE" key; beforeExchange compares their
        /// LastModification with ServerUpdating to decide whether WEBCONFIG is added to the sync
        /// type.
        /// </summary>
        private TagGroups _tagGroups = null;
        private TextGroup _textGroup = null;

        private DataExchangeStrip _DEStrip;
        /// <summary>
        /// Nesting counter for lockEvents/unlockEvents; DataChanged is ignored while it is above
        /// zero.
        /// </summary>
        private int _eventsLock = 0;
        /// <summary>
        /// SaveSettings writes the text group only while this is true, and clears it after writing.
        /// </summary>
        private bool _isTextsChange = false;

        #endregion

        #region controls

        private AVGradientPanel avGradientPanel1;
        private AVThickPanel tpText;
        private SplitContainer splitContainer1;
        private DataGridView dgRanges;
        private Panel panel2;
        private DataGridView dgProducts;
        private ToolStrip toolStrip1;
        private ToolStripButton btnSaveChanges;
        private ToolStripSeparator toolStripSeparator1;
        private Label lblRangesTitle;
        private InfoPanel infoPanel1;
        private TabControl tabControl1;
        private TabPage tpGifts;
        private AVGradientPanel pnlLeftTitle;
        private AVGradientPanel pnlRightTitle;
        private Label lblGiftsTitle;
        private TabPage tpSetting;
        private ToolStrip toolStrip2;
        private ToolStripButton tsBtnAddRange;
        private ToolStripButton tsBtnDeleteRange;
        private ToolStrip toolStrip3;
        private ToolStripButton tsBtnAddProduct;
        private ToolStripButton tsBtnDeleteProduct;
        private ToolStripButton tsBtnInsertRange;
        private DataGridViewTextBoxColumn colCatalogueNumber;
        private DataGridViewTextBoxColumn colProductName;
        private DataGridViewTextBoxColumn colProductPriceWithVat;
        private Panel pnlDescription;
        private Label lblDesc;
        private PictureBox pbImage;
        private Panel pnlMain;
        private CheckBox chkModuleEnabled;
        private AVGradientPanel gbLimitations;
        private CheckBox chkOnlyForMarkedProducts;
        private Label lblCartConditionsSubtitle;
        private AVGradientPanel gpLimitationsTitle;
        private PictureBox hlpRegParams;
        private ComboBox cbDisablingSign;
        private ComboBox cbEnablingSign;
        private CheckBox chkDisableForAccountGroups;
        private CheckBox chkDisableForDealers;
        private CheckBox chkDisableForMarkedProducts;
        private Label lblCustomerConditionsSubtitle;
        private AVCheckedListBox chklAccountGroups;
        private Button btnDropDownGroups;
        private Label lblGroupNames;
        private Label label2;
        private PKNumericUpDown numMaxPersonalDiscount;
        private CheckBox chkDisableForCustomersWithDiscount;
        private Label label3;
        private PKNumericUpDown numMaxProductDiscount;
        private CheckBox chkDisableForProductsWithDiscount;
        private Label label5;
        private PKNumericUpDown numMaxProductDiscountForLimit;
        private CheckBox chkProductsWithDiscountNotInLimit;
        private ComboBox cbProductSignNotInLimit;
        private CheckBox chkProductsWithSignNotInLimit;
        private Label lblExcludedGoodsSubtitle;
        private UnderlineLabel underlineLabel1;
        private AVGradientPanel gbGeneral;
        private AVGradientPanel gpGeneralTitle;
        private PictureBox hlpName;
        private Label lblShowGiftsFromRanges;
        private RadioButton rbShowCurrentAndPreviousRanges;
        private RadioButton rbShowAllRanges;
        private RadioButton rbShowOnlyCurrentRange;
        private RadioButton rbShowOnlyCurrentAndNext;
        private TabPage tpTexts;
        private TagGroupControl tagGroupControl1;
        private TextGroupControl textGroupControl1;
        private Panel pnlAutoSelection;
        private Panel pnlManualSelection;
        private AVLabeledEdit leCategory;
        private Button btnSelectLevel;
        private ComboBox cbAutoOrdering;
        private Label lblAutoOrdering;
        private CheckBox chkAutoRandom;
        private Label lblAutoDescription;
        private CheckBox chkAutoIncludeForbidden;
        private CheckBox chkAutoIncludeHidden;
        private AVGradientPanel gpAutoIncludeSigns;
        private PictureBox pictureBox2;
        private AVGradientPanel gpAutoOtherOptions;
        private PictureBox pictureBox3;
        private AVGradientPanel gpPriceLimits;
        private PictureBox pictureBox1;
        private Label lblAutoMaxCount;
        private Label lblAutoLevelMinPrice;
        private Label lblAutoLevelMaxPrice;
        private Label label1;
        private PKNumericUpDown numAutoProductsCount;
        private ComboBox cbSelectionType;
        private CurrencyEdit numAutoMaxPrice;
        private CurrencyEdit numAutoMinPrice;
        private CheckBox chkUnionPrevAndCurrent;
        private RadioButton rbShowAllPrevAndOnNext;
        private AVCheckedListBox chklProductSignsNotInLimit;
        private Button btnDropDownFlagsNotInLimit;
        private Label lblProductSignsNotInLimit;
        private Button btnDropDownDisablingSigns;
        private Label lblDisablingSigns;
        private AVCheckedListBox chklDisablingSigns;
        private Label lblOnlyForManufacturers;
        private Button btnDropDownManufacturersSelection;
        private Label lblManufacturersSelection;
        private AVCheckedListBox chklManufacturersSelection;
        private DataGridViewCheckBoxColumn colEnabled;
        private DataGridViewTextBoxColumn colOrderPriceFrom;
        private DataGridViewTextBoxColumn colOrderPriceTo;
        private IContainer components = null;

        #endregion

        /// <summary>
        /// Poslední změněná kategorie v nastavení modulu
        /// </summary>
        public string LastCategoryUID = string.Empty;
        /// <summary>
        /// Names of public fields that FormPlacementManager restores in LoadSettings.
        /// </summary>
        private string[] UserProperties = { "LastCategoryUID" };

        #region initialization

        public ModuleControl()
        {
            // UpdateGUI localizes the controls and hands the infrastructure to tagGroupControl1
            // before anything else uses them.
            InitializeComponent();
            UpdateGUI();
            _DEStrip = new DataExchangeStrip();
            toolStrip1.Items.Add(_DEStrip);
            // Sync profile for the strip: download everything, upload only changes, sync type
            // CATALOGUE; beforeExchange may widen the type just before an exchange.
            DataExchangeStrip.SyncStructure SSGifts = new DataExchangeStrip.SyncStructure();
            SSGifts.DownloadAll = true;
            SSGifts.SyncType = "CATALOGUE";
            SSGifts.UploadAll = false;
            SSGifts.UploadChanges = true;
            SSGifts.DownloadChanges = false;
            SSGifts.SyncEnabled = false;
            // Hooking BeforeAction makes pending edits get saved before any exchange starts.
            _DEStrip.BeforeAction += beforeExchange;
            _DEStrip.Infrastructure = InstanceInfo.Infrastructure;
            _DEStrip.LoadStrips(SSGifts);
            ThemeColorManager.ThemeForm(this);

            // With AutoSave off, tag edits stay in _tagGroups until SaveSettings calls
            // _tagGroups.Save.
            tagGroupControl1.AutoSave = false;
            // Manual must be item 0 and Auto item 1, because showSelectedRange selects the mode by
            // these indices.
            cbSelectionType.Items.Clear();
            cbSelectionType.Items.Add(OrderGiftRange.EnumOrderGiftSelection.Manual);
            cbSelectionType.Items.Add(OrderGiftRange.EnumOrderGiftSelection.Auto);
            // The sign and manufacturer lists are filled before LoadSettings shows the stored
            // setting.
            fillProductSignCombos();
            fillManufacturersSelection();
            LoadSettings();

            tpSetting.HorizontalScroll.Enabled = true;
            pnlMain.HorizontalScroll.Enabled = true;
        }

        /// <summary>
        /// Runs before each exchange. It saves without prompting, then adds WEBCONFIG to the sync
        /// type if the tags or texts were changed after their last server update.
        /// </summary>
        private void beforeExchange(object sender, EventArgs e)
        {
            SaveSettings(true);
            if ((_tagGroups.LastModification > _tagGroups.ISObject.ServerUpdating) ||
                (_textGroup.LastModification > _textGroup.ISObject.ServerUpdating))
            {
                _DEStrip.SetSyncType("CATALOGUE;WEBCONFIG");
            }
        }

        /// <summary>
        /// Restores LastCategoryUID, creates fresh setting, tag-group and text-group objects, and
        /// shows them. The save button is disabled last, so whatever the display steps did to it is
        /// undone and the freshly loaded state counts as unchanged.
        /// </summary>
        public void LoadSettings()
        {
            InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(this, string.Empty, UserProperties);

            _setting = new OrderGiftSetting();
            _setting.Load(InstanceInfo.Infrastructure.BusinessCore);

            _tagGroups = new TagGroups(InstanceInfo.Infrastructure.BusinessCore, "ORDERGIFTMODULE", InstanceInfo.Infrastructure.BusinessCore.UserSession.UserNest.IDNest, true);
            tagGroupControl1.TagGroups = _tagGroups;
            tagGroupControl1.LoadTags();

            _textGroup = new TextGroup(InstanceInfo.Infrastructure.BusinessCore, "ORDERGIFTMODULE", InstanceInfo.Infrastructure.BusinessCore.UserSession.UserNest.IDNest, true);
            textGroupControl1.LoadTexts(_textGroup);
            // Texts are held in the text group until SaveSettings persists them.
            textGroupControl1.SaveImmediatelly = false;

            ShowSetting();
            ShowRanges();
            btnSaveChanges.Enabled = false;
        }

        /// <summary>
        /// When force is true, there is no prompt. Otherwise it saves only if the save button is
        /// enabled (there are pending changes) and the user answers Yes; in every other case it
        /// returns after storing only the form placement properties.
        /// </summary>
        internal void SaveSettings(bool force)
        {
            InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this, string.Empty);

            if (!force)
            {
                if (btnSaveChanges.Enabled)
                {
                    string text = getText("msgQuerySaveChanges");
                    string caption = getText("captionQuerySaveChanges");
                    if (MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                }
                else return;
            }

            // AcceptSetting runs before _setting.Save, so whatever it puts into the setting is
            // included in the save.
            AcceptSetting();
            _setting.Save(InstanceInfo.Infrastructure.BusinessCore);
            _ranges.SaveCollection();
            _tagGroups.Save();
            // The group is marked for sending and the user texts are saved before the group
            // itself; the flag is then cleared so unchanged texts aren't written again.
            if (_isTextsChange)
            {
                _textGroup.MarkAsSend();
                _textGroup.AllUserTexts.SaveCollection();
                _textGroup.Save();
                _isTextsChange = false;
            }
            
            btnSaveChanges.Enabled = false;
        }

        #endregion

        /// <summary>
        /// Localization is skipped when there is no infrastructure or language manager, but
        /// tagGroupControl1 still gets the infrastructure reference, even if that reference is
        /// null.
        /// </summary>
        public void UpdateGUI()
        {
            if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
            tagGroupControl1.Infrastructure = InstanceInfo.Infrastructure;
        }

        #region edit data
        private bool eventsDisabled()
        {
            return _eventsLock > 0;
        }

        private void lockEvents()
        {
            _eventsLock++;
        }

        /// <summary>
        /// Never goes below zero, so an extra unlock can't leave events permanently enabled by a
        /// negative count.
        /// </summary>
        private void unlockEvents()
        {
            if (_eventsLock > 0) _eventsLock--;
        }

        /// <summary>
        /// Change handlers call this; while showSelectedRange fills the controls, the resulting
        /// events don't mark the data as changed.
        /// </summary>
        private void DataChanged()
        {
            if (!eventsDisabled()) btnSaveChanges.Enabled = true;
        }

        #endregion

        #region product signs

        /// <summary>
        /// fillFlagsList must run first because every list here is filled from flagsList. Because
        /// flagsList is only ever appended to, this runs once, from the constructor.
        /// </summary>
        private void fillProductSignCombos()
        {
            fillFlagsList();
            fillProductSignCombo(cbEnablingSign);
            fillProductSignCombo(cbDisablingSign);
            fillProductSignCombo(cbProductSignNotInLimit);
            fillProductSignList(chklProductSignsNotInLimit);
            fillProductSignList(chklDisablingSigns);
        }

        private void fillManufacturersSelection()
        {
            // BeginUpdate/EndUpdate in try/finally keep the list from redrawing per item, and
            // restore drawing even if loading the manufacturers throws.
            chklManufacturersSelection.BeginUpdate();
            try
            {
                chklManufacturersSelection.Items.Clear();
                ManufacturerCollection manufacturers = InstanceInfo.Infrastructure.BusinessCore.GetManufacturers();
                for (int i = 0; i < manufacturers.Count; i++)
                {
                    Manufacturer manufacturer = manufacturers[i] as Manufacturer;
                    chklManufacturersSelection.Items.Add(manufacturer);
                }
            }
            finally
            {
                chklManufacturersSelection.EndUpdate();
            }
        }

        /// <summary>
        /// Shared order of the 23 product flags offered in every sign combo and checked list, so a
        /// selection in any of them maps back to the same ProductFlag value.
        /// </summary>
        private List<ProductFlag> flagsList = new List<ProductFlag>();
        private void fillFlagsList()
        {
            flagsList.Add(ProductFlag.Action);
            flagsList.Add(ProductFlag.Hidden);
            flagsList.Add(ProductFlag.New);
            flagsList.Add(ProductFlag.NotInStore);
            flagsList.Add(ProductFlag.Preparing);
            flagsList.Add(ProductFlag.PriceHidden);
            flagsList.Add(ProductFlag.Sale);
            flagsList.Add(ProductFlag.SaleForbidden);
            flagsList.Add(ProductFlag.Tip);
            flagsList.Add(ProductFlag.Sign1);
            flagsList.Add(ProductFlag.Sign2);
            flagsList.Add(ProductFlag.Sign3);
            flagsList.Add(ProductFlag.Sign4);
            flagsList.Add(ProductFlag.Sign5);
            flagsList.Add(ProductFlag.Sign6);
            flagsList.Add(ProductFlag.Sign7);
            flagsList.Add(ProductFlag.Sign8);
            flagsList.Add(ProductFlag.Sign9);
            flagsList.Add(ProductFlag.Sign10);
            flagsList.Add(ProductFlag.FreeShipping);
            flagsList.Add(ProductFlag.FreeShippingForOrder);
            flagsList.Add(ProductFlag.Forbidden);
            flagsList.Add(ProductFlag.XmlForbidden);
            // Sorted by localized display name, not by enum value.
            flagsList.Sort(compareFlagsByName);
        }

        /// <summary>
        /// True only for Sign1 to Sign10, the signs whose names can be user-defined.
        /// </summary>
        private bool isCustomFlag(ProductFlag flag)
        {
            switch (flag)
            {
                case ProductFlag.Sign1:
                case ProductFlag.Sign2:
                case ProductFlag.Sign3:
                case ProductFlag.Sign4:
                case ProductFlag.Sign5:
                case ProductFlag.Sign6:
                case ProductFlag.Sign7:
                case ProductFlag.Sign8:
                case ProductFlag.Sign9:
                case ProductFlag.Sign10:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Two custom signs whose names both contain '#' are compared by the integer after the
        /// first '#', so "#2" sorts before "#10". A plain string compare would put "#10" first,
        /// because '1' &lt; '2'. If either name lacks '#', or either suffix does not parse as an
        /// integer, it falls back to the culture-sensitive string comparison.
        /// </summary>
        private int compareFlagsByName(ProductFlag flag1, ProductFlag flag2)
        {
            string name1 = getFlagName(flag1);
            string name2 = getFlagName(flag2);

            if (isCustomFlag(flag1) && isCustomFlag(flag2))
            {
                if (name1.Contains('#') && name2.Contains('#'))
                {
                    int pos1 = name1.IndexOf('#');
                    int pos2 = name2.IndexOf('#');

                    int num1 = -1;
                    int num2 = -1;
                    string num1Text = name1.Substring(pos1 + 1);
                    string num2Text = name2.Substring(pos2 + 1);

                    if (int.TryParse(num1Text, out num1) && int.TryParse(num2Text, out num2))
                    {
                        return num1.CompareTo(num2);
                    }
                }
            }
            return name1.CompareTo(name2);
        }

        /// <summary>
        /// Starts with the enum name and replaces it with a localized string for each known flag;
        /// any flag not listed keeps its enum name.
        /// </summary>
        private string getFlagName(ProductFlag flag)
        {
            DesignerInfrastructure Infrastructure = InstanceInfo.Infrastructure;

            string res = flag.ToString();
            switch (flag)
            {
                case ProductFlag.Action:
                    res = Infrastructure.LanguageManager.GetString(670);
                    break;
                case ProductFlag.Hidden:
                    res = Infrastructure.LanguageManager.GetString(672);
                    break;
                case ProductFlag.New:
                    res = Infrastructure.LanguageManager.GetString(671);
                    break;
                case ProductFlag.NotInStore:
                    res = Infrastructure.LanguageManager.GetString(673);
                    break;
                case ProductFlag.Preparing:
                    res = Infrastructure.LanguageManager.GetString(674);
                    break;
                case ProductFlag.PriceHidden:
                    res = Infrastructure.LanguageManager.GetString(675);
                    break;
                case ProductFlag.Sale:
                    res = Infrastructure.LanguageManager.GetString(676);
                    break;
                case ProductFlag.SaleForbidden:
                    res = Infrastructure.LanguageManager.GetString(677);
                    break;
                case ProductFlag.Sign1:
                case ProductFlag.Sign2:
                case ProductFlag.Sign3:
                case ProductFlag.Sign4:
                case ProductFlag.Sign5:
                case ProductFlag.Sign6:
                case ProductFlag.Sign7:
                case ProductFlag.Sign8:
                case ProductFlag.Sign9:
                case ProductFlag.Sign10:
                    string sign = flag.ToString();
                    // Strips the four-character "Sign" prefix, leaving "1" to "10".
                    string numText = sign.Substring(4);
                    string sufix = string.Format(getText("ownsignsuffix"), numText);
                    res = string.Empty;
                    // A user-defined name stored under OWNFIELD/"nproductsigns_N" is used with the
                    // formatted "ownsignsuffix" appended; a missing or empty name falls through to
                    // the generic text.
                    if (Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductsigns_" + numText))
                    {
                        res = Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductsigns_" + numText);
                        if (!string.IsNullOrEmpty(res)) res += sufix;
                    }
                    if (string.IsNullOrEmpty(res))
                    {
                        // The generic text has "#1" turned into a format slot, so for Sign7 it
                        // reads "#7".
                        sign = Infrastructure.LanguageManager.GetString(734).Replace("#1", "#{0}");
                        res = string.Format(sign, numText);
                    }
                    break;
                case ProductFlag.Tip:
                    res = Infrastructure.LanguageManager.GetString(930);
                    break;
                case ProductFlag.FreeShipping:
                    res = Infrastructure.LanguageManager.GetString(3761);
                    break;
                case ProductFlag.FreeShippingForOrder:
                    res = Infrastructure.LanguageManager.GetString(3896);
                    break;
                case ProductFlag.Forbidden:
                    res = Infrastructure.LanguageManager.GetString(3897);
                    break;
                case ProductFlag.XmlForbidden:
                    res = Infrastructure.LanguageManager.GetString(3898);
                    break;
            }
            return res;
        }

        /// <summary>
        /// The items are the ProductFlag values themselves, in flagsList order, so SelectedItem is
        /// a flag and not a display string.
        /// </summary>
        private void fillProductSignCombo(ComboBox combo)
        {
            combo.BeginUpdate();
            try
            {
                combo.Items.Clear();
                foreach (ProductFlag flag in flagsList)
                {
                    combo.Items.Add(flag);
                }
            }
            finally
            {
                combo.EndUpdate();
            }
        }

        /// <summary>
        /// Fills the list the same way as fillProductSignCombo, so checked items are ProductFlag
        /// values.
        /// </summary>
        private void fillProductSignList(CheckedListBox list)
        {
            list.BeginUpdate();
            try
            {
                list.Items.Clear();
                foreach (ProductFlag flag in flagsList)
                {
                    list.Items.Add(flag);
                }
            }
            finally
            {
                list.EndUpdate();
            }
        }

        #endregion

        #region ranges - ofertry

        /// <summary>
        /// Reloads the "Ranges" collection, replacing _ranges and every grid row. Selecting cell 1
        /// of the first row makes that range current; with no rows, showSelectedRange shows the
        /// empty state instead. If there are no ranges at all, the add-range handler is invoked
        /// directly.
        /// </summary>
        private void ShowRanges()
        {
            dgRanges.Rows.Clear();
			// Delete stays disabled until a selected range is shown.
			tsBtnDeleteRange.Enabled = false;
            _ranges = new OrderGiftRangeCollection(InstanceInfo.Infrastructure.BusinessCore, "Ranges");
            for (int i = 0; i < _ranges.Count; i++)
            {
                OrderGiftRange range = _ranges[i];
                AddRangeInGrid(range);
            }

            if (dgRanges.Rows.Count > 0)
                dgRanges.Rows[0].Cells[1].Selected = true;
            else showSelectedRange();
            if (_ranges.Count == 0)
                tsBtnAddRange_Click(tsBtnAddRange, EventArgs.Empty);
        }

        /// <summary>
        /// Appends a row. Column 0 is Enabled, column 1 is the range's minimum order price, and
        /// column 2 ("to") is read-only and grey. Column 2 is filled from the next range's minimum
        /// when that range is added. For ranges 500, 1000 and 2000 the rows show 500–1000,
        /// 1000–2000 and 2000–(blank).
        /// </summary>
        private void AddRangeInGrid(OrderGiftRange range)
        {
            int iRow = dgRanges.Rows.Add();
            DataGridViewRow row = dgRanges.Rows[iRow];

            row.Tag = range;
            row.Cells[0].Value = range.Enabled;
            row.Cells[1].Value = range.MinOrderPriceWithVat;
            row.Cells[2].ReadOnly = true;
            row.Cells[2].Style.BackColor = SystemColors.ButtonFace;

            if (iRow > 0)
            {
                DataGridViewRow prevRow = dgRanges.Rows[iRow - 1];
                prevRow.Cells[2].Value = range.MinOrderPriceWithVat;
                prevRow.Cells[2].ReadOnly = true;
                prevRow.Cells[2].Style.BackColor = SystemColors.ButtonFace;
            }
        }

        /// <summary>
        /// Creates an enabled range at grid position iRow. Its minimum price is midway between the
        /// minimum of the range above (0 if none) and the range currently at iRow (twice the price
        /// above if none). Examples: between 1000 and 2000 gives 1500; after a last range of 2000
        /// gives (2000+4000)/2 = 3000 with "to" showing 4000; at the top before 500 gives 250.
        /// Math.Round rounds halves to even, so 2.5 becomes 2.
        /// </summary>
        private OrderGiftRange InsertRangeInGrid(int iRow)
        {
            OrderGiftRange range = new OrderGiftRange(InstanceInfo.Infrastructure.BusinessCore);
            range.Enabled = true;

            OrderGiftRange pRow = null;
            OrderGiftRange nRow = null;
            if (iRow > 0) pRow = dgRanges.Rows[iRow - 1].Tag as OrderGiftRange;
            if (iRow < dgRanges.Rows.Count) nRow = dgRanges.Rows[iRow].Tag as OrderGiftRange;

            double prevPrice = 0.0;
            if (pRow != null) prevPrice = pRow.MinOrderPriceWithVat;
            double nextPrice = 2.0 * prevPrice;
            if (nRow != null) nextPrice = nRow.MinOrderPriceWithVat;

            dgRanges.Rows.Insert(iRow, 1);
            DataGridViewRow row = dgRanges.Rows[iRow];
            row.Tag = range;
            range.MinOrderPriceWithVat = Math.Round((nextPrice + prevPrice) / 2.0);
            // The collection insert position follows the range above, so _ranges keeps the same
            // order as the grid rows.
            if (pRow != null)
            {
                int idx = _ranges.IndexOf(pRow);
                _ranges.Insert(range, idx + 1);
            }
            else _ranges.Insert(range, 0);
            row.Cells[0].Value = range.Enabled;
            row.Cells[1].Value = range.MinOrderPriceWithVat;
            // A range inserted last shows the computed nextPrice (twice the price above) in its
            // "to" cell. A range added by AddRangeInGrid leaves that cell blank.
            row.Cells[2].Value = nextPrice;
            row.Cells[2].Style.BackColor = SystemColors.ButtonFace;
            row.Cells[2].ReadOnly = true;
            // The row above now ends where the new range starts.
            if (iRow > 0) dgRanges.Rows[iRow - 1].Cells[2].Value = range.MinOrderPriceWithVat;
            return range;
        }

        /// <summary>
        /// Fills either the manual or the automatic panel for _selectedRange while events are
        /// locked, so setting control values doesn't enable the save button.
        /// </summary>
        private void showSelectedRange()
        {
            lockEvents();
            try
            {
                dgProducts.Rows.Clear();
                if (_selectedRange != null)
                {
                    tsBtnAddProduct.Enabled = true;
                    tsBtnDeleteRange.Enabled = true;
                    if (_selectedRange.SelectionType == OrderGiftRange.EnumOrderGiftSelection.Manual)
                    {
                        pnlAutoSelection.Visible = false;

                        // Index 0 is Manual, in the item order set in the constructor.
                        cbSelectionType.SelectedIndex = 0;

                        OrderGiftProductCollection giftProducts = _selectedRange.GiftProducts;
                        for (int i = 0; i < giftProducts.Count; i++)
                        {
                            ShowGiftProductInGrid(giftProducts[i]);
                        }

                        // The first gift is preselected so the delete-product button has a target;
                        // with no gifts, delete is disabled.
                        if (dgProducts.Rows.Count > 0)
                        {
                            dgProducts.Rows[0].Selected = true;
                            tsBtnDeleteProduct.Enabled = true;
                        }
                        else tsBtnDeleteProduct.Enabled = false;

                        pnlManualSelection.Visible = true;
                    }
                    else
                    {
                        pnlManualSelection.Visible = false;

                        cbSelectionType.SelectedIndex = 1;

                        if (_selectedRange.Level != null)
                            leCategory.Text = _selectedRange.Level.Name;
                        else
                            leCategory.Text = string.Empty;

                        chkAutoIncludeForbidden.Checked = _selectedRange.IncludeForbidden;
                        chkAutoIncludeHidden.Checked = _selectedRange.IncludeHidden;
                        numAutoMaxPrice.Value = _selectedRange.MaxProductPriceWithVat;
                        numAutoMinPrice.Value = _selectedRange.MinProductPriceWithVat;
                        // int.MinValue marks an unset count; the default of 10 is written into the
                        // range itself, not just shown.
                        if (_selectedRange.MaxCount == int.MinValue)
                            _selectedRange.MaxCount = 10;
                        numAutoProductsCount.Value = Convert.ToDecimal(_selectedRange.MaxCount);
                        chkAutoRandom.Checked = _selectedRange.Random;
                        cbAutoOrdering.SelectedIndex = getComboOrderingIndex(_selectedRange.Ordering, _selectedRange.IsDesc);

                        pnlAutoSelection.Visible = true;
                    }
                }
                else
                {
                    tsBtnAddProduct.Enabled = false;
                    tsBtnDeleteProduct.Enabled = false;
                    tsBtnDeleteRange.Enabled = false;
                }
            }
            finally
            {
                unlockEvents();
            }
        }

        /// <summary>
        /// Case-insensitive. "price" and "pricewithvat" map to 0 when descending and 1 when
        /// ascending. "name" and "productname" map to 2 in either direction. Any other name maps to
        /// 0.
        /// </summary>
        private int getComboOrderingIndex(string orderingName, bool isDesc)
        {
            switch (orderingName.ToLower())
            {
                case "price":
                case "pricewithvat":
                    if (isDesc) return 0;
                    else return 1;
                case "name":
                case "productname":
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Reverse of getComboOrderingIndex, for the name only. Indexes 0 and 1 both return
        /// "price", so this result alone can't distinguish them, and any unknown index also gives
        /// "price".
        /// </summary>
        private string getOrderingNameByComboIndex(int index)
        {
            switch (index)
            {
                case 0:
                case 1:
                    return "price";
                case 2:
                    return "name";
            }
            return "price";
        }

        /// <summary>
        /// Adds a row tagged with the gift product. The price cell is left empty when
        /// ManagerEndPriceWithVat holds int.MinValue, the value this code treats as "no price".
        /// </summary>
        private void ShowGiftProductInGrid(OrderGiftProduct giftProduct)
        {
            int iRow = dgProducts.Rows.Add();
            dgProducts.Rows[iRow].Tag = giftProduct;
            dgProducts.Rows[iRow].Cells[0].Value = giftProduct.Product.CatalogueNumber;
            dgProducts.Rows[iRow].Cells[1].Value = giftProduct.Product.Name;
            if (giftProduct.Product.ManagerEndPriceWithVat > int.MinValue)
                dgProducts.Rows[iRow].Cells[2].Value = giftProduct.Product.ManagerEndPriceWithVat;
            else dgProducts.Rows[iRow].Cells[2].Value = null;
        }

        #endregion
    }
}
