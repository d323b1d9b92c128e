using System;
using System.Windows.Forms;

using Quaretix.InShop.UserFilters;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components {
  partial class FilterToolbarControl {
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.tsToolbar = new System.Windows.Forms.ToolStrip();
      this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
      this.tsbEditGrid = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.edtSearch1 = new System.Windows.Forms.ToolStripTextBox();
      this.tsFastFilter = new PKToolStripSplitButton();
      this.ctxMenuFastFilter = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.ctxMenuFastFilterEdit = new System.Windows.Forms.ToolStripMenuItem();
      this.ctxMenuFastFilterDelete = new System.Windows.Forms.ToolStripMenuItem();
      this.tsSearchMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.edtSearch = new PKToolStripComboBox();
      this.btnSearch = new System.Windows.Forms.ToolStripButton();
      this.tsSeparatorSearch = new System.Windows.Forms.ToolStripSeparator();
      this.tsChangeCurrency = new System.Windows.Forms.ToolStripButton();
      this.tsRate = new System.Windows.Forms.ToolStripButton();
      this.btnMassReplace = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.tslFilters = new System.Windows.Forms.ToolStripLabel();
      this.tscFilters = new System.Windows.Forms.ToolStripComboBox();
      this.tsbActivateFilter = new System.Windows.Forms.ToolStripButton();
      this.tsbEditFilter = new System.Windows.Forms.ToolStripButton();
      this.btnDeleteFilter = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbAddFilter = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbViewUnprepared = new System.Windows.Forms.ToolStripButton();
      this.tsbViewUnSorted = new System.Windows.Forms.ToolStripButton();
      this.tslFirstCharFilter = new System.Windows.Forms.ToolStripLabel();
      this.tsbViewChanged = new System.Windows.Forms.ToolStripButton();
      this.tsFirstChars = new System.Windows.Forms.ToolStrip();
      this.tslFirstCharLabel = new System.Windows.Forms.ToolStripLabel();
      this.tslSpacer = new System.Windows.Forms.ToolStripLabel();
      this.ctxMenuSearch = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.ctxMenuSearchItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.tsDateToolbar = new DateToolbar();
      this.tsToolbar.SuspendLayout();
      this.ctxMenuFastFilter.SuspendLayout();
      this.tsFirstChars.SuspendLayout();
      this.ctxMenuSearch.SuspendLayout();
      this.SuspendLayout();
      // 
      // tsToolbar
      // 
      this.tsToolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.tsToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbRefresh,
            this.tsbEditGrid,
            this.toolStripSeparator4,
            this.edtSearch1,
            this.tsFastFilter,
            this.edtSearch,
            this.btnSearch,
            this.tsSeparatorSearch,
            this.tsChangeCurrency,
            this.tsRate,
            this.btnMassReplace,
            this.toolStripSeparator1,
            this.tslFilters,
            this.tscFilters,
            this.tsbActivateFilter,
            this.tsbEditFilter,
            this.btnDeleteFilter,
            this.toolStripSeparator2,
            this.tsbAddFilter,
            this.toolStripSeparator5,
            this.tsbViewUnprepared,
            this.tsbViewUnSorted,
            this.tslFirstCharFilter,
            this.tsbViewChanged});
      this.tsToolbar.Location = new System.Drawing.Point(0, 0);
      this.tsToolbar.Name = "tsToolbar";
      this.tsToolbar.Size = new System.Drawing.Size(970, 25);
      this.tsToolbar.TabIndex = 3;
      this.tsToolbar.Text = "toolStrip1";
      this.tsToolbar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsToolbar_ItemClicked);
      // 
      // tsbRefresh
      // 
      this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbRefresh.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.tsbRefresh;
      this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbRefresh.Name = "tsbRefresh";
      this.tsbRefresh.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.tsbRefresh.Size = new System.Drawing.Size(23, 22);
      this.tsbRefresh.Text = "toolStripButton11";
      this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
      // 
      // tsbEditGrid
      // 
      this.tsbEditGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbEditGrid.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.tsbEditGrid;
      this.tsbEditGrid.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbEditGrid.Name = "tsbEditGrid";
      this.tsbEditGrid.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.tsbEditGrid.Size = new System.Drawing.Size(23, 22);
      this.tsbEditGrid.Text = "toolStripButton11";
      this.tsbEditGrid.Click += new System.EventHandler(this.tsbEditGrid_Click);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
      // 
      // edtSearch1
      // 
      this.edtSearch1.AutoSize = false;
      this.edtSearch1.BackColor = System.Drawing.SystemColors.Window;
      this.edtSearch1.Name = "edtSearch1";
      this.edtSearch1.Size = new System.Drawing.Size(80, 25);
      this.edtSearch1.Visible = false;
      this.edtSearch1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edtSearch_KeyDown);
      this.edtSearch1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtSearch_KeyPress);
      // 
      // tsFastFilter
      // 
      this.tsFastFilter.Checked = false;
      this.tsFastFilter.ContextMenuStrip = this.ctxMenuFastFilter;
      this.tsFastFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSearchMenuItem});
      this.tsFastFilter.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.search_glyph;
      this.tsFastFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsFastFilter.Name = "tsFastFilter";
      this.tsFastFilter.Size = new System.Drawing.Size(74, 22);
      this.tsFastFilter.Text = "Hledat";
      this.tsFastFilter.ButtonClick += new System.EventHandler(this.tsFastFilter_ButtonClick);
      // 
      // ctxMenuFastFilter
      // 
      this.ctxMenuFastFilter.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxMenuFastFilterEdit,
            this.ctxMenuFastFilterDelete});
      this.ctxMenuFastFilter.Name = "ctxMenuFastFilter";
      this.ctxMenuFastFilter.Size = new System.Drawing.Size(143, 48);
      // 
      // ctxMenuFastFilterEdit
      // 
      this.ctxMenuFastFilterEdit.Name = "ctxMenuFastFilterEdit";
      this.ctxMenuFastFilterEdit.Size = new System.Drawing.Size(142, 22);
      this.ctxMenuFastFilterEdit.Text = "Upravit filtr...";
      // 
      // ctxMenuFastFilterDelete
      // 
      this.ctxMenuFastFilterDelete.Name = "ctxMenuFastFilterDelete";
      this.ctxMenuFastFilterDelete.Size = new System.Drawing.Size(142, 22);
      this.ctxMenuFastFilterDelete.Text = "Odstranit";
      // 
      // tsSearchMenuItem
      // 
      this.tsSearchMenuItem.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.search_glyph;
      this.tsSearchMenuItem.Name = "tsSearchMenuItem";
      this.tsSearchMenuItem.Size = new System.Drawing.Size(109, 22);
      this.tsSearchMenuItem.Text = "Hledat";
      this.tsSearchMenuItem.Click += new System.EventHandler(this.tsSearchMenuItem_Click);
      // 
      // edtSearch
      // 
      this.edtSearch.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.edtSearch.AutoSize = false;
      this.edtSearch.ContextMenuStrip = null;
      this.edtSearch.Name = "edtSearch";
      this.edtSearch.Size = new System.Drawing.Size(140, 23);
      this.edtSearch.TextUpdate += new System.EventHandler(this.edtSearch_TextUpdate);
      this.edtSearch.Enter += new System.EventHandler(this.edtSearch_Enter);
      this.edtSearch.Leave += new System.EventHandler(this.edtSearch_Leave);
      this.edtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edtSearch_KeyDown);
      this.edtSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtSearch_KeyPress);
      this.edtSearch.TextChanged += new System.EventHandler(this.edtSearch_TextChanged);
      // 
      // btnSearch
      // 
      this.btnSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.btnSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnSearch.Name = "btnSearch";
      this.btnSearch.Size = new System.Drawing.Size(46, 22);
      this.btnSearch.Text = "Hledat";
      this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
      // 
      // tsSeparatorSearch
      // 
      this.tsSeparatorSearch.Name = "tsSeparatorSearch";
      this.tsSeparatorSearch.Size = new System.Drawing.Size(6, 25);
      this.tsSeparatorSearch.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsSeparatorSearch_MouseDown);
      this.tsSeparatorSearch.MouseLeave += new System.EventHandler(this.tsSeparatorSearch_MouseLeave);
      this.tsSeparatorSearch.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tsSeparatorSearch_MouseMove);
      this.tsSeparatorSearch.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsSeparatorSearch_MouseUp);
      // 
      // tsChangeCurrency
      // 
      this.tsChangeCurrency.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsChangeCurrency.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.tsChangeCurrency;
      this.tsChangeCurrency.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsChangeCurrency.Name = "tsChangeCurrency";
      this.tsChangeCurrency.Size = new System.Drawing.Size(23, 23);
      this.tsChangeCurrency.Text = "toolStripButton1";
      this.tsChangeCurrency.Visible = false;
      this.tsChangeCurrency.Click += new System.EventHandler(this.tsChangeCurrency_Click);
      // 
      // tsRate
      // 
      this.tsRate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsRate.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.tsRate;
      this.tsRate.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsRate.Name = "tsRate";
      this.tsRate.Size = new System.Drawing.Size(23, 23);
      this.tsRate.Text = "toolStripButton1";
      this.tsRate.Visible = false;
      this.tsRate.Click += new System.EventHandler(this.tsRate_Click);
      // 
      // btnMassReplace
      // 
      this.btnMassReplace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnMassReplace.Enabled = false;
      this.btnMassReplace.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.btnMassReplace;
      this.btnMassReplace.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnMassReplace.Name = "btnMassReplace";
      this.btnMassReplace.Size = new System.Drawing.Size(23, 23);
      this.btnMassReplace.ToolTipText = "V této verzi není tato funkce dostupná";
      this.btnMassReplace.Visible = false;
      this.btnMassReplace.Click += new System.EventHandler(this.btnMassReplace_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // tslFilters
      // 
      this.tslFilters.Name = "tslFilters";
      this.tslFilters.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.tslFilters.Padding = new System.Windows.Forms.Padding(10, 0, 5, 0);
      this.tslFilters.Size = new System.Drawing.Size(48, 22);
      this.tslFilters.Text = "Filtry";
      // 
      // tscFilters
      // 
      this.tscFilters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.tscFilters.Name = "tscFilters";
      this.tscFilters.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.tscFilters.Size = new System.Drawing.Size(200, 25);
      this.tscFilters.DropDown += new System.EventHandler(this.tscFilters_DropDown);
      this.tscFilters.DropDownClosed += new System.EventHandler(this.tscFilters_DropDownClosed);
      this.tscFilters.SelectedIndexChanged += new System.EventHandler(this.tscFilters_SelectedIndexChanged);
      // 
      // tsbActivateFilter
      // 
      this.tsbActivateFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbActivateFilter.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.FilterOff;
      this.tsbActivateFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbActivateFilter.Name = "tsbActivateFilter";
      this.tsbActivateFilter.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.tsbActivateFilter.Size = new System.Drawing.Size(23, 22);
      this.tsbActivateFilter.Text = "toolStripButton1";
      this.tsbActivateFilter.CheckedChanged += new System.EventHandler(this.tsbActivateFilter_CheckedChanged);
      this.tsbActivateFilter.Click += new System.EventHandler(this.tsbActivateFilter_Click);
      // 
      // tsbEditFilter
      // 
      this.tsbEditFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbEditFilter.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.tsbEditFilter;
      this.tsbEditFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbEditFilter.Name = "tsbEditFilter";
      this.tsbEditFilter.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.tsbEditFilter.Size = new System.Drawing.Size(23, 22);
      this.tsbEditFilter.Text = "toolStripButton1";
      this.tsbEditFilter.Click += new System.EventHandler(this.tsbEditFilter_Click);
      // 
      // btnDeleteFilter
      // 
      this.btnDeleteFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnDeleteFilter.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.btnDeleteFilter;
      this.btnDeleteFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnDeleteFilter.Name = "btnDeleteFilter";
      this.btnDeleteFilter.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.btnDeleteFilter.Size = new System.Drawing.Size(23, 22);
      this.btnDeleteFilter.Text = "toolStripButton2";
      this.btnDeleteFilter.Click += new System.EventHandler(this.btnDeleteFilter_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
      // 
      // tsbAddFilter
      // 
      this.tsbAddFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbAddFilter.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.tsbAddFilter;
      this.tsbAddFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbAddFilter.Name = "tsbAddFilter";
      this.tsbAddFilter.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.tsbAddFilter.Size = new System.Drawing.Size(23, 22);
      this.tsbAddFilter.Text = "toolStripButton2";
      this.tsbAddFilter.Click += new System.EventHandler(this.tsbAddFilter_Click);
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
      // 
      // tsbViewUnprepared
      // 
      this.tsbViewUnprepared.AutoSize = false;
      this.tsbViewUnprepared.CheckOnClick = true;
      this.tsbViewUnprepared.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbViewUnprepared.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.kostka_half_gray;
      this.tsbViewUnprepared.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbViewUnprepared.Name = "tsbViewUnprepared";
      this.tsbViewUnprepared.Size = new System.Drawing.Size(23, 23);
      this.tsbViewUnprepared.ToolTipText = "Nepřipravené";
      this.tsbViewUnprepared.Visible = false;
      this.tsbViewUnprepared.Click += new System.EventHandler(this.tsbViewUnprepared_Click);
      // 
      // tsbViewUnSorted
      // 
      this.tsbViewUnSorted.CheckOnClick = true;
      this.tsbViewUnSorted.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbViewUnSorted.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.nezarazeny_vyrobek011;
      this.tsbViewUnSorted.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbViewUnSorted.Name = "tsbViewUnSorted";
      this.tsbViewUnSorted.Size = new System.Drawing.Size(23, 22);
      this.tsbViewUnSorted.Text = "toolStripButton1";
      this.tsbViewUnSorted.Visible = false;
      this.tsbViewUnSorted.Click += new System.EventHandler(this.tsbViewUnSorted_Click);
      // 
      // tslFirstCharFilter
      // 
      this.tslFirstCharFilter.Name = "tslFirstCharFilter";
      this.tslFirstCharFilter.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
      this.tslFirstCharFilter.Size = new System.Drawing.Size(30, 22);
      // 
      // tsbViewChanged
      // 
      this.tsbViewChanged.CheckOnClick = true;
      this.tsbViewChanged.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbViewChanged.Image = global::Quaretix.InShop.Designer.GUI.Components.Properties.Resources.kostka_change;
      this.tsbViewChanged.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbViewChanged.Name = "tsbViewChanged";
      this.tsbViewChanged.Size = new System.Drawing.Size(23, 22);
      this.tsbViewChanged.Text = "Jen změněné";
      this.tsbViewChanged.Click += new System.EventHandler(this.tsbViewChanged_Click);
      // 
      // tsFirstChars
      // 
      this.tsFirstChars.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.tsFirstChars.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslFirstCharLabel,
            this.tslSpacer});
      this.tsFirstChars.Location = new System.Drawing.Point(0, 25);
      this.tsFirstChars.Name = "tsFirstChars";
      this.tsFirstChars.Size = new System.Drawing.Size(970, 25);
      this.tsFirstChars.TabIndex = 4;
      this.tsFirstChars.Text = "toolStrip1";
      // 
      // tslFirstCharLabel
      // 
      this.tslFirstCharLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.tslFirstCharLabel.Name = "tslFirstCharLabel";
      this.tslFirstCharLabel.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.tslFirstCharLabel.Size = new System.Drawing.Size(75, 22);
      this.tslFirstCharLabel.Text = "Jmenny filtr";
      // 
      // tslSpacer
      // 
      this.tslSpacer.Name = "tslSpacer";
      this.tslSpacer.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.tslSpacer.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
      this.tslSpacer.Size = new System.Drawing.Size(20, 22);
      // 
      // ctxMenuSearch
      // 
      this.ctxMenuSearch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxMenuSearchItem1});
      this.ctxMenuSearch.Name = "ctxMenuSearch";
      this.ctxMenuSearch.Size = new System.Drawing.Size(152, 26);
      // 
      // ctxMenuSearchItem1
      // 
      this.ctxMenuSearchItem1.Name = "ctxMenuSearchItem1";
      this.ctxMenuSearchItem1.Size = new System.Drawing.Size(151, 22);
      this.ctxMenuSearchItem1.Text = "Smazat historii";
      // 
      // tsDateToolbar
      // 
      this.tsDateToolbar.ActiveFilterColor = System.Drawing.Color.Red;
      this.tsDateToolbar.AutoActivateOnChange = true;
      this.tsDateToolbar.Dock = System.Windows.Forms.DockStyle.Top;
      this.tsDateToolbar.IsFilterActive = false;
      this.tsDateToolbar.LanguageManager = null;
      this.tsDateToolbar.Location = new System.Drawing.Point(0, 50);
      this.tsDateToolbar.Name = "tsDateToolbar";
      this.tsDateToolbar.PeriodSelectionType = PeriodSelectionTypeEnum.Week;
      this.tsDateToolbar.ShorthandPeriod = ShorthandPeriodEnum.ThisWeek;
      this.tsDateToolbar.Size = new System.Drawing.Size(970, 25);
      this.tsDateToolbar.TabIndex = 5;
      this.tsDateToolbar.WasUserChange = false;
      // 
      // FilterToolbarControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tsDateToolbar);
      this.Controls.Add(this.tsFirstChars);
      this.Controls.Add(this.tsToolbar);
      this.Name = "FilterToolbarControl";
      this.Size = new System.Drawing.Size(970, 75);
      this.tsToolbar.ResumeLayout(false);
      this.tsToolbar.PerformLayout();
      this.ctxMenuFastFilter.ResumeLayout(false);
      this.tsFirstChars.ResumeLayout(false);
      this.tsFirstChars.PerformLayout();
      this.ctxMenuSearch.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.ToolStrip tsToolbar;
    private System.Windows.Forms.ToolStripButton tsbRefresh;
    private System.Windows.Forms.ToolStripButton tsbEditGrid;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton tsbActivateFilter;
    private System.Windows.Forms.ToolStripLabel tslFilters;
    private System.Windows.Forms.ToolStripComboBox tscFilters;
    private System.Windows.Forms.ToolStripButton tsbEditFilter;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripButton tsbAddFilter;
    private System.Windows.Forms.ToolStripLabel tslFirstCharFilter;
    private System.Windows.Forms.ToolStrip tsFirstChars;
    private System.Windows.Forms.ToolStripLabel tslFirstCharLabel;
    private System.Windows.Forms.ToolStripLabel tslSpacer;
    private System.Windows.Forms.ToolStripButton btnDeleteFilter;
    private System.Windows.Forms.ToolStripButton btnMassReplace;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripTextBox edtSearch1;
    private System.Windows.Forms.ToolStripSeparator tsSeparatorSearch;
    private System.Windows.Forms.ToolStripButton btnSearch;
    private System.Windows.Forms.ToolStripButton tsChangeCurrency;
    private System.Windows.Forms.ToolStripButton tsbViewUnSorted;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripButton tsRate;
    private PKToolStripSplitButton tsFastFilter;
    private System.Windows.Forms.ToolStripMenuItem tsSearchMenuItem;
    private PKToolStripComboBox edtSearch;
    private System.Windows.Forms.ContextMenuStrip ctxMenuSearch;
    private System.Windows.Forms.ToolStripMenuItem ctxMenuSearchItem1;
    private System.Windows.Forms.ContextMenuStrip ctxMenuFastFilter;
    private System.Windows.Forms.ToolStripMenuItem ctxMenuFastFilterEdit;
    private DateToolbar tsDateToolbar;
    private System.Windows.Forms.ToolStripMenuItem ctxMenuFastFilterDelete;
    private System.Windows.Forms.ToolStripButton tsbViewChanged;
    private System.Windows.Forms.ToolStripButton tsbViewUnprepared;
  }
}
