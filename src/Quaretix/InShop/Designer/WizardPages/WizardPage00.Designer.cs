using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.WizardPages
{
	partial class WizardPage00
	{
    private System.ComponentModel.IContainer components = null;

    private Label lblWelcomeInfo;
    private Label lblTitle;
    private RadioButton rbNewWarehouse;
    private RadioButton rbAddWarehouse;
    private Label lblDataStoreDescription;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPage00));
      this.lblWelcomeInfo = new System.Windows.Forms.Label();
      this.lblTitle = new System.Windows.Forms.Label();
      this.rbNewWarehouse = new System.Windows.Forms.RadioButton();
      this.rbAddWarehouse = new System.Windows.Forms.RadioButton();
      this.lblDataStoreDescription = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // lblWelcomeInfo
      // 
      this.lblWelcomeInfo.BackColor = System.Drawing.Color.Transparent;
      this.lblWelcomeInfo.Dock = System.Windows.Forms.DockStyle.Top;
      this.lblWelcomeInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lblWelcomeInfo.Location = new System.Drawing.Point(0, 24);
      this.lblWelcomeInfo.Name = "lblWelcomeInfo";
      this.lblWelcomeInfo.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
      this.lblWelcomeInfo.Size = new System.Drawing.Size(353, 92);
      this.lblWelcomeInfo.TabIndex = 9;
      this.lblWelcomeInfo.Text = resources.GetString("lblWelcomeInfo.Text");
      // 
      // lblTitle
      // 
      this.lblTitle.BackColor = System.Drawing.Color.Transparent;
      this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
      this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lblTitle.Location = new System.Drawing.Point(0, 0);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Size = new System.Drawing.Size(353, 24);
      this.lblTitle.TabIndex = 8;
      this.lblTitle.Text = "Vítá vás Quaretix InShop Manager";
      // 
      // rbNewWarehouse
      // 
      this.rbNewWarehouse.BackColor = System.Drawing.Color.Transparent;
      this.rbNewWarehouse.Dock = System.Windows.Forms.DockStyle.Top;
      this.rbNewWarehouse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.rbNewWarehouse.Location = new System.Drawing.Point(0, 116);
      this.rbNewWarehouse.Name = "rbNewWarehouse";
      this.rbNewWarehouse.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
      this.rbNewWarehouse.Size = new System.Drawing.Size(353, 32);
      this.rbNewWarehouse.TabIndex = 11;
      this.rbNewWarehouse.Text = "Chci vytvořit nový datový sklad (doporučeno)";
      this.rbNewWarehouse.UseVisualStyleBackColor = false;
      // 
      // rbAddWarehouse
      // 
      this.rbAddWarehouse.BackColor = System.Drawing.Color.Transparent;
      this.rbAddWarehouse.Checked = true;
      this.rbAddWarehouse.Dock = System.Windows.Forms.DockStyle.Top;
      this.rbAddWarehouse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.rbAddWarehouse.Location = new System.Drawing.Point(0, 148);
      this.rbAddWarehouse.Name = "rbAddWarehouse";
      this.rbAddWarehouse.Padding = new System.Windows.Forms.Padding(20, 10, 0, 0);
      this.rbAddWarehouse.Size = new System.Drawing.Size(353, 40);
      this.rbAddWarehouse.TabIndex = 12;
      this.rbAddWarehouse.TabStop = true;
      this.rbAddWarehouse.Text = "Chci se připojit již k existujícímu datovému skladu (již jsem Quaretix inShop Manager používal)";
      this.rbAddWarehouse.UseVisualStyleBackColor = false;
      this.rbAddWarehouse.CheckedChanged += new System.EventHandler(this.rbServerExists_CheckedChanged);
      // 
      // lblDataStoreDescription
      // 
      this.lblDataStoreDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblDataStoreDescription.BackColor = System.Drawing.SystemColors.Info;
      this.lblDataStoreDescription.Location = new System.Drawing.Point(0, 216);
      this.lblDataStoreDescription.Name = "lblDataStoreDescription";
      this.lblDataStoreDescription.Size = new System.Drawing.Size(350, 75);
      this.lblDataStoreDescription.TabIndex = 53;
      this.lblDataStoreDescription.Text = "Popis datového skladu";
      // 
      // WizardPage00
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.lblDataStoreDescription);
      this.Controls.Add(this.rbAddWarehouse);
      this.Controls.Add(this.rbNewWarehouse);
      this.Controls.Add(this.lblWelcomeInfo);
      this.Controls.Add(this.lblTitle);
      this.Name = "WizardPage00";
      this.Size = new System.Drawing.Size(353, 325);
      this.ResumeLayout(false);
    }
	}
}
