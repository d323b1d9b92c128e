namespace Quaretix.InShop.Designer.Modules.Exchange
{
  partial class UserExportFilters
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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
      this.components = new System.ComponentModel.Container();
      this.rbWithoutFilters = new System.Windows.Forms.RadioButton();
      this.rbWithFilters = new System.Windows.Forms.RadioButton();
      this.gbFilter = new System.Windows.Forms.GroupBox();
      this.btnAddFilter = new System.Windows.Forms.Button();
      this.btnEditFilter = new System.Windows.Forms.Button();
      this.cbfilters = new System.Windows.Forms.ComboBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.rbExportSelected = new System.Windows.Forms.RadioButton();
      this.lblFilterValue = new System.Windows.Forms.Label();
      this.eFilterValue = new System.Windows.Forms.TextBox();
      this.gbFilter.SuspendLayout();
      this.SuspendLayout();
      // 
      // rbWithoutFilters
      // 
      this.rbWithoutFilters.AutoSize = true;
      this.rbWithoutFilters.Location = new System.Drawing.Point(17, 29);
      this.rbWithoutFilters.Name = "rbWithoutFilters";
      this.rbWithoutFilters.Size = new System.Drawing.Size(163, 17);
      this.rbWithoutFilters.TabIndex = 0;
      this.rbWithoutFilters.TabStop = true;
      this.rbWithoutFilters.Text = "Exportovat všechny záznamy";
      this.rbWithoutFilters.UseVisualStyleBackColor = true;
      // 
      // rbWithFilters
      // 
      this.rbWithFilters.AutoSize = true;
      this.rbWithFilters.Location = new System.Drawing.Point(17, 52);
      this.rbWithFilters.Name = "rbWithFilters";
      this.rbWithFilters.Size = new System.Drawing.Size(171, 17);
      this.rbWithFilters.TabIndex = 1;
      this.rbWithFilters.TabStop = true;
      this.rbWithFilters.Text = "Exportovat záznamy podle filtru";
      this.rbWithFilters.UseVisualStyleBackColor = true;
      this.rbWithFilters.CheckedChanged += new System.EventHandler(this.rbWithFilters_CheckedChanged);
      // 
      // gbFilter
      // 
      this.gbFilter.Controls.Add(this.eFilterValue);
      this.gbFilter.Controls.Add(this.lblFilterValue);
      this.gbFilter.Controls.Add(this.btnAddFilter);
      this.gbFilter.Controls.Add(this.btnEditFilter);
      this.gbFilter.Controls.Add(this.cbfilters);
      this.gbFilter.Enabled = false;
      this.gbFilter.Location = new System.Drawing.Point(17, 75);
      this.gbFilter.Name = "gbFilter";
      this.gbFilter.Size = new System.Drawing.Size(283, 71);
      this.gbFilter.TabIndex = 2;
      this.gbFilter.TabStop = false;
      this.gbFilter.Text = "Výběr filtru";
      // 
      // btnAddFilter
      // 
      this.btnAddFilter.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.AddFilter;
      this.btnAddFilter.Location = new System.Drawing.Point(229, 19);
      this.btnAddFilter.Name = "btnAddFilter";
      this.btnAddFilter.Size = new System.Drawing.Size(22, 22);
      this.btnAddFilter.TabIndex = 9;
      this.btnAddFilter.UseVisualStyleBackColor = true;
      this.btnAddFilter.Click += new System.EventHandler(this.btnAddFilter_Click);
      // 
      // btnEditFilter
      // 
      this.btnEditFilter.Enabled = false;
      this.btnEditFilter.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.EditFilter;
      this.btnEditFilter.Location = new System.Drawing.Point(201, 19);
      this.btnEditFilter.Name = "btnEditFilter";
      this.btnEditFilter.Size = new System.Drawing.Size(22, 22);
      this.btnEditFilter.TabIndex = 8;
      this.btnEditFilter.UseVisualStyleBackColor = true;
      this.btnEditFilter.Click += new System.EventHandler(this.btnEditFilter_Click);
      // 
      // cbfilters
      // 
      this.cbfilters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbfilters.FormattingEnabled = true;
      this.cbfilters.Location = new System.Drawing.Point(6, 19);
      this.cbfilters.Name = "cbfilters";
      this.cbfilters.Size = new System.Drawing.Size(189, 21);
      this.cbfilters.TabIndex = 7;
      this.cbfilters.SelectedIndexChanged += new System.EventHandler(this.cbfilters_SelectedIndexChanged);
      this.cbfilters.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbfilters_Format);
      // 
      // rbExportSelected
      // 
      this.rbExportSelected.AutoSize = true;
      this.rbExportSelected.Location = new System.Drawing.Point(17, 152);
      this.rbExportSelected.Name = "rbExportSelected";
      this.rbExportSelected.Size = new System.Drawing.Size(126, 17);
      this.rbExportSelected.TabIndex = 3;
      this.rbExportSelected.TabStop = true;
      this.rbExportSelected.Text = "Exportovat označené";
      this.rbExportSelected.UseVisualStyleBackColor = true;
      this.rbExportSelected.Visible = false;
      // 
      // lblFilterValue
      // 
      this.lblFilterValue.AutoSize = true;
      this.lblFilterValue.Location = new System.Drawing.Point(10, 52);
      this.lblFilterValue.Name = "lblFilterValue";
      this.lblFilterValue.Size = new System.Drawing.Size(73, 13);
      this.lblFilterValue.TabIndex = 10;
      this.lblFilterValue.Text = "Hodnota filtru:";
      // 
      // eFilterValue
      // 
      this.eFilterValue.Location = new System.Drawing.Point(92, 47);
      this.eFilterValue.Name = "eFilterValue";
      this.eFilterValue.Size = new System.Drawing.Size(100, 20);
      this.eFilterValue.TabIndex = 11;
      // 
      // UserExportFilters
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.rbExportSelected);
      this.Controls.Add(this.gbFilter);
      this.Controls.Add(this.rbWithFilters);
      this.Controls.Add(this.rbWithoutFilters);
      this.Name = "UserExportFilters";
      this.Size = new System.Drawing.Size(347, 254);
      this.gbFilter.ResumeLayout(false);
      this.gbFilter.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.RadioButton rbWithoutFilters;
    private System.Windows.Forms.RadioButton rbWithFilters;
    private System.Windows.Forms.GroupBox gbFilter;
    private System.Windows.Forms.Button btnAddFilter;
    private System.Windows.Forms.Button btnEditFilter;
    private System.Windows.Forms.ComboBox cbfilters;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.RadioButton rbExportSelected;
    private System.Windows.Forms.TextBox eFilterValue;
    private System.Windows.Forms.Label lblFilterValue;
  }
}
