/*
 * Wizard page for a price import that asks which currency the imported prices are in and which
 * price list they go into. On its first LoadConfig it fills both combo boxes from the business
 * core and preselects the active currency and the profile's default price list. It then replaces
 * those defaults with the choices saved in the SQL config on an earlier run. ValidateForm passes
 * only when both boxes have a selection, and then calls FillData, which copies the two primary
 * keys into the import data's special settings and saves them for next time.
 */
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
  public class PriceImportWizzItem : UserControl, IWizzardItem
  {
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lPriceList = new System.Windows.Forms.Label();
      this.lCurrency = new System.Windows.Forms.Label();
      this.cbPriceLists = new Quaretix.InShop.Designer.GUI.Components.AVComboBox();
      this.cbCurrencies = new Quaretix.InShop.Designer.GUI.Components.AVComboBox();
      this.lHeader = new System.Windows.Forms.Label();
      this.SuspendLayout();
      //
      //lPriceList
      //
      this.lPriceList.AutoSize = true;
      this.lPriceList.Location = new System.Drawing.Point(13, 100);
      this.lPriceList.Name = "lPriceList";
      this.lPriceList.Size = new System.Drawing.Size(241, 13);
      this.lPriceList.TabIndex = 2;
      this.lPriceList.Text = "Zvolte ceník do kterého budou ceny importovány";
      //
      //lCurrency
      //
      this.lCurrency.AutoSize = true;
      this.lCurrency.Location = new System.Drawing.Point(13, 44);
      this.lCurrency.Name = "lCurrency";
      this.lCurrency.Size = new System.Drawing.Size(278, 13);
      this.lCurrency.TabIndex = 3;
      this.lCurrency.Text = "Vyberte měnu ve které jsou importované ceny definovány";
      //
      //cbPriceLists
      //
      this.cbPriceLists.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbPriceLists.FormattingEnabled = true;
      this.cbPriceLists.Location = new System.Drawing.Point(16, 116);
      this.cbPriceLists.Name = "cbPriceLists";
      this.cbPriceLists.Size = new System.Drawing.Size(222, 21);
      this.cbPriceLists.TabIndex = 4;
      this.cbPriceLists.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbPriceLists_Format);
      //
      //cbCurrencies
      //
      this.cbCurrencies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbCurrencies.FormattingEnabled = true;
      this.cbCurrencies.Location = new System.Drawing.Point(16, 60);
      this.cbCurrencies.Name = "cbCurrencies";
      this.cbCurrencies.Size = new System.Drawing.Size(222, 21);
      this.cbCurrencies.TabIndex = 0;
      this.cbCurrencies.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbCurrencies_Format);
      //
      //lHeader
      //
      this.lHeader.AutoSize = true;
      this.lHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)(238));
      this.lHeader.Location = new System.Drawing.Point(13, 11);
      this.lHeader.Name = "lHeader";
      this.lHeader.Size = new System.Drawing.Size(137, 13);
      this.lHeader.TabIndex = 5;
      this.lHeader.Text = "Upřesnění importu cen";
      //
      //PriceImportWizzItem
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lHeader);
      this.Controls.Add(this.cbPriceLists);
      this.Controls.Add(this.lCurrency);
      this.Controls.Add(this.lPriceList);
      this.Controls.Add(this.cbCurrencies);
      this.Name = "PriceImportWizzItem";
      this.Size = new System.Drawing.Size(354, 221);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label lPriceList;
    private System.Windows.Forms.Label lCurrency;
    private Quaretix.InShop.Designer.GUI.Components.AVComboBox cbPriceLists;
    private Quaretix.InShop.Designer.GUI.Components.AVComboBox cbCurrencies;
    private System.Windows.Forms.Label lHeader;
    private System.ComponentModel.IContainer components = null;

    #region IWizzardItem Members
    /// <summary>
    /// Import data handed in by LoadConfig; FillData writes into it, so LoadConfig must run before
    /// the page is validated.
    /// </summary>
    private ImportData data = null;
    /// <summary>
    /// Keeps the list filling and restore to the first visit, so coming back to this page keeps the
    /// user's current selections instead of resetting them.
    /// </summary>
    private bool FirstRun = true;

    public PriceImportWizzItem()
    {
      InitializeComponent();
    }

    bool IWizzardItem.ValidateForm()
    {
      // FillData reads both selected items, so it is called only once both exist.
      bool retval = cbCurrencies.SelectedItem != null && cbPriceLists.SelectedItem != null;
      if (retval) ((IWizzardItem)this).FillData();
      return retval;
    }

    void IWizzardItem.LoadConfig(IExchangeData ExchangeData)
    {
      (ParentForm as WizzForm).PictureVisible = true;
      data = ExchangeData as ImportData;

      if (FirstRun)
      {
        UpdateGui();

        // Nacteni minule zvolenych parametru
        if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_CURRENCY"))
        {
          // Restores the currency saved by FillData on an earlier run; if that id is no longer
          // among the listed currencies, no item matches and the active-currency default from
          // UpdateGui stays selected.
          int id = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_CURRENCY");
          for (int i = 0; i < cbCurrencies.Items.Count; i++)
          {
            if ((cbCurrencies.Items[i] as Currency).PrimaryKey == id)
            {
              cbCurrencies.SelectedIndex = i;
              break;
            }
          }
        }

        if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_PRICELIST"))
        {
          // Same restore for the price list; an unmatched id keeps the profile's default price
          // list.
          int id = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_PRICELIST");
          for (int i = 0; i < cbPriceLists.Items.Count; i++)
          {
            if ((cbPriceLists.Items[i] as PriceList).PrimaryKey == id)
            {
              cbPriceLists.SelectedIndex = i;
              break;
            }
          }
        }

        FirstRun = false;
      }
    }

    private void UpdateGui()
    {
      // Label texts come from the language manager by numeric id, replacing the designer texts.
      lCurrency.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2411);
      lPriceList.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2410);
      lHeader.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2412);

      // Stays -1 when no currency matches the active one, and SelectedIndex -1 leaves the box
      // empty, which blocks ValidateForm until the user picks one.
      int curf = -1;
      cbCurrencies.BeginUpdate();
      try
      {
        // Seznam mozných menn pro definici importu cen
        cbCurrencies.Items.Clear();
        Quaretix.InShop.BusinessLayer.CurrencyCollection col = InstanceInfo.Infrastructure.BusinessCore.GetCurrencies();

        for (int i = 0; i < col.Count; i++)
        {
          cbCurrencies.Items.Add(col[i]);
          // The loop does not stop at a match, so if several items matched, the last one would be
          // selected.
          if (col[i].PrimaryKey == InstanceInfo.Infrastructure.BusinessCore.PriceModule.ActiveCurrency.IDCurrency)
            curf = i;
        }
        cbCurrencies.SelectedIndex = curf;
      }
      finally
      {
        cbCurrencies.EndUpdate();
      }

      // Seznam ceniku
      cbPriceLists.BeginUpdate();
      try
      {
        cbPriceLists.Items.Clear();
        Quaretix.InShop.BusinessLayer.PriceListCollection priceLists = InstanceInfo.Infrastructure.BusinessCore.GetPriceLists();
        // Same -1 fallback as for currencies when no listed price list has this id.
        int defaultPriceListID = (int)(InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID"));

        curf = -1;
        for (int i = 0; i < priceLists.Count; i++)
        {
          cbPriceLists.Items.Add(priceLists[i]);
          if (priceLists[i].PrimaryKey == defaultPriceListID)
            curf = i;
        }
        cbPriceLists.SelectedIndex = curf;
      }
      finally
      {
        cbPriceLists.EndUpdate();
      }
    }
    /// <summary>
    /// The keys saved here are what LoadConfig restores on this page's next first visit.
    /// </summary>
    void IWizzardItem.FillData()
    {
      // Created only when missing, so settings already present on SpecialConds are kept and only
      // these two are set.
      if (data.SpecialConds == null)
        data.SpecialConds = new DataTransfer.SpecialImportSettings();

      data.SpecialConds.PriceListForPriceImport = (cbPriceLists.SelectedItem as PriceList).PrimaryKey;
      data.SpecialConds.CurrencyForPriceImport = (cbCurrencies.SelectedItem as Currency).PrimaryKey;

      // Save selected parameters
      InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_CURRENCY", (cbCurrencies.SelectedItem != null) ? (cbCurrencies.SelectedItem as Currency).PrimaryKey : 0);
      InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "PRICEIMPORT_PRICELIST", (cbPriceLists.SelectedItem != null) ? (cbPriceLists.SelectedItem as PriceList).PrimaryKey : 0);
    }

    /// <summary>
    /// Returns true unconditionally, so this page never blocks cancelling the wizard.
    /// </summary>
    bool IWizzardItem.CancelAction()
    {
      return true;
    }

    #endregion

    private void cbCurrencies_Format(object sender, ListControlConvertEventArgs e)
    {
      // Shows a currency as its text id followed by its code in parentheses, e.g. TextID "Euro"
      // with Code "EUR" is shown as "Euro (EUR)".
      e.Value = string.Format
        ( "{0} ({1})"
        , (e.ListItem as Currency).TextID
        , (e.ListItem as Currency).Code
        );

    }

    private void cbPriceLists_Format(object sender, ListControlConvertEventArgs e)
    {
      // Price lists are shown by their Description.
      e.Value = (e.ListItem as PriceList).Description;
    }

  }
}
