namespace Quaretix.InShop.Designer.Modules.StatusBar
{
  partial class StatusBarControl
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusBarControl));
      this.statusStrip = new System.Windows.Forms.StatusStrip();
      this.statusLabelInfo = new System.Windows.Forms.ToolStripStatusLabel();
      this.statusLabelSpace = new System.Windows.Forms.ToolStripStatusLabel();
      this.lblProfile = new System.Windows.Forms.ToolStripStatusLabel();
      this.btnActiveLanguage = new System.Windows.Forms.ToolStripDropDownButton();
      this.space2 = new System.Windows.Forms.ToolStripStatusLabel();
      this.lblCurrency = new System.Windows.Forms.ToolStripStatusLabel();
      this.statusLabelWarehouse = new System.Windows.Forms.ToolStripStatusLabel();
      this.statusLabelShopName = new System.Windows.Forms.ToolStripStatusLabel();
      this.statusLabelUserName = new System.Windows.Forms.ToolStripStatusLabel();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.statusStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // statusStrip
      // 
      this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabelInfo,
            this.statusLabelSpace,
            this.lblProfile,
            this.btnActiveLanguage,
            this.space2,
            this.lblCurrency,
            this.statusLabelWarehouse,
            this.statusLabelShopName,
            this.statusLabelUserName});
      this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
      this.statusStrip.Location = new System.Drawing.Point(0, 1);
      this.statusStrip.Name = "statusStrip";
      this.statusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
      this.statusStrip.Size = new System.Drawing.Size(818, 22);
      this.statusStrip.TabIndex = 1;
      this.statusStrip.Text = "statusStrip1";
      // 
      // statusLabelInfo
      // 
      this.statusLabelInfo.AutoSize = false;
      this.statusLabelInfo.Name = "statusLabelInfo";
      this.statusLabelInfo.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
      this.statusLabelInfo.Size = new System.Drawing.Size(200, 17);
      this.statusLabelInfo.Text = "statusLabelInfo";
      // 
      // statusLabelSpace
      // 
      this.statusLabelSpace.Name = "statusLabelSpace";
      this.statusLabelSpace.Size = new System.Drawing.Size(0, 17);
      this.statusLabelSpace.Spring = true;
      // 
      // lblProfile
      // 
      this.lblProfile.Image = ((System.Drawing.Image)(resources.GetObject("lblProfile.Image")));
      this.lblProfile.Name = "lblProfile";
      this.lblProfile.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
      this.lblProfile.Size = new System.Drawing.Size(115, 17);
      this.lblProfile.Text = "Výchozí profil";
      // 
      // btnActiveLanguage
      // 
      this.btnActiveLanguage.Image = ((System.Drawing.Image)(resources.GetObject("btnActiveLanguage.Image")));
      this.btnActiveLanguage.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnActiveLanguage.Name = "btnActiveLanguage";
      this.btnActiveLanguage.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
      this.btnActiveLanguage.Size = new System.Drawing.Size(85, 20);
      this.btnActiveLanguage.Text = "Čeština";
      this.btnActiveLanguage.Click += new System.EventHandler(this.btnActiveLanguage_Click);
      // 
      // space2
      // 
      this.space2.Name = "space2";
      this.space2.Size = new System.Drawing.Size(16, 17);
      this.space2.Text = "   ";
      // 
      // lblCurrency
      // 
      this.lblCurrency.Image = ((System.Drawing.Image)(resources.GetObject("lblCurrency.Image")));
      this.lblCurrency.Name = "lblCurrency";
      this.lblCurrency.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
      this.lblCurrency.Size = new System.Drawing.Size(147, 17);
      this.lblCurrency.Text = "Ceska koruna (CZK)";
      // 
      // statusLabelWarehouse
      // 
      this.statusLabelWarehouse.Image = ((System.Drawing.Image)(resources.GetObject("statusLabelWarehouse.Image")));
      this.statusLabelWarehouse.Name = "statusLabelWarehouse";
      this.statusLabelWarehouse.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
      this.statusLabelWarehouse.Size = new System.Drawing.Size(66, 17);
      this.statusLabelWarehouse.Text = "data";
      // 
      // statusLabelShopName
      // 
      this.statusLabelShopName.Image = ((System.Drawing.Image)(resources.GetObject("statusLabelShopName.Image")));
      this.statusLabelShopName.Name = "statusLabelShopName";
      this.statusLabelShopName.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
      this.statusLabelShopName.Size = new System.Drawing.Size(69, 17);
      this.statusLabelShopName.Text = "shop";
      // 
      // statusLabelUserName
      // 
      this.statusLabelUserName.Image = ((System.Drawing.Image)(resources.GetObject("statusLabelUserName.Image")));
      this.statusLabelUserName.Name = "statusLabelUserName";
      this.statusLabelUserName.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
      this.statusLabelUserName.Size = new System.Drawing.Size(60, 17);
      this.statusLabelUserName.Text = "uid";
      // 
      // timer1
      // 
      this.timer1.Interval = 500;
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // StatusBarControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.statusStrip);
      this.Name = "StatusBarControl";
      this.Size = new System.Drawing.Size(818, 23);
      this.statusStrip.ResumeLayout(false);
      this.statusStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.StatusStrip statusStrip;
    private System.Windows.Forms.ToolStripStatusLabel statusLabelInfo;
    private System.Windows.Forms.ToolStripStatusLabel statusLabelSpace;
    private System.Windows.Forms.ToolStripStatusLabel statusLabelWarehouse;
    private System.Windows.Forms.ToolStripStatusLabel statusLabelShopName;
    private System.Windows.Forms.ToolStripStatusLabel statusLabelUserName;
    private System.Windows.Forms.ToolStripDropDownButton btnActiveLanguage;
    private System.Windows.Forms.ToolStripStatusLabel lblCurrency;
    private System.Windows.Forms.ToolStripStatusLabel space2;
    private System.Windows.Forms.ToolStripStatusLabel lblProfile;
    private System.Windows.Forms.Timer timer1;
  }
}
