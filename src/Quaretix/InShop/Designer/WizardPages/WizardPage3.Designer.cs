using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.WizardPages
{
  partial class WizardPage3
  {
    private System.ComponentModel.IContainer components = null;

    private Label lblInstanceName;
    private TextBox tbInstanceName;
    private AVLabeledEdit leAdminPassword;
    private Label lblInfo;
    private PictureBox pictureBox1;
    private AVLabeledEdit tbStoreName;
    private CheckBox chbEnableStore;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPage3));
      this.lblInstanceName = new System.Windows.Forms.Label();
      this.tbInstanceName = new System.Windows.Forms.TextBox();
      this.lblInfo = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.chbEnableStore = new System.Windows.Forms.CheckBox();
      this.tbStoreName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
      this.leAdminPassword = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // lblInstanceName
      // 
      this.lblInstanceName.Location = new System.Drawing.Point(14, 12);
      this.lblInstanceName.Name = "lblInstanceName";
      this.lblInstanceName.Size = new System.Drawing.Size(246, 32);
      this.lblInstanceName.TabIndex = 0;
      this.lblInstanceName.Text = "Zadejte nazev instance SQL serveru, pod kterou ji chcete nainstalovat";
      // 
      // tbInstanceName
      // 
      this.tbInstanceName.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
      this.tbInstanceName.Location = new System.Drawing.Point(16, 42);
      this.tbInstanceName.MaxLength = 16;
      this.tbInstanceName.Name = "tbInstanceName";
      this.tbInstanceName.Size = new System.Drawing.Size(150, 21);
      this.tbInstanceName.TabIndex = 1;
      this.tbInstanceName.Text = "INSHOP";
      this.tbInstanceName.TextChanged += new System.EventHandler(this.leAdminPassword_TextChanged);
      this.tbInstanceName.Leave += new System.EventHandler(this.tbInstanceName_Leave);
      this.tbInstanceName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbInstanceName_KeyUp);
      this.tbInstanceName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbInstanceName_KeyPress);
      // 
      // lblInfo
      // 
      this.lblInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lblInfo.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
      this.lblInfo.Location = new System.Drawing.Point(50, 207);
      this.lblInfo.Name = "lblInfo";
      this.lblInfo.Size = new System.Drawing.Size(280, 58);
      this.lblInfo.TabIndex = 4;
      this.lblInfo.Text = "Kliknutím na tlačítko Další zahájíte instalaci nové instance SQL Serveru 2005 Express Edition se zvolenými parametry.";
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(12, 207);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(32, 32);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pictureBox1.TabIndex = 5;
      this.pictureBox1.TabStop = false;
      // 
      // chbEnableStore
      // 
      this.chbEnableStore.AutoSize = true;
      this.chbEnableStore.Checked = true;
      this.chbEnableStore.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chbEnableStore.Location = new System.Drawing.Point(17, 168);
      this.chbEnableStore.Name = "chbEnableStore";
      this.chbEnableStore.Size = new System.Drawing.Size(282, 17);
      this.chbEnableStore.TabIndex = 10;
      this.chbEnableStore.Text = "Zpřístupnit datový sklad ostatním uživatelům počítače";
      this.chbEnableStore.UseVisualStyleBackColor = true;
      // 
      // tbStoreName
      // 
      this.tbStoreName.AcceptsReturn = true;
      this.tbStoreName.AcceptsTab = true;
      this.tbStoreName.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      this.tbStoreName.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
      this.tbStoreName.LabelSpacing = 3;
      this.tbStoreName.LabelText = "Název datového skladu";
      this.tbStoreName.Location = new System.Drawing.Point(17, 141);
      this.tbStoreName.Name = "tbStoreName";
      this.tbStoreName.Size = new System.Drawing.Size(185, 21);
      this.tbStoreName.TabIndex = 7;
      // 
      // leAdminPassword
      // 
      this.leAdminPassword.AcceptsReturn = true;
      this.leAdminPassword.AcceptsTab = true;
      this.leAdminPassword.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.leAdminPassword.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
      this.leAdminPassword.LabelSpacing = 0;
      this.leAdminPassword.LabelText = "Zadejte administratorske heslo k nove instanci";
      this.leAdminPassword.Location = new System.Drawing.Point(16, 92);
      this.leAdminPassword.Name = "leAdminPassword";
      this.leAdminPassword.Size = new System.Drawing.Size(100, 21);
      this.leAdminPassword.TabIndex = 2;
      this.leAdminPassword.TextChanged += new System.EventHandler(this.leAdminPassword_TextChanged);
      // 
      // WizardPage3
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.chbEnableStore);
      this.Controls.Add(this.tbStoreName);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.lblInfo);
      this.Controls.Add(this.leAdminPassword);
      this.Controls.Add(this.tbInstanceName);
      this.Controls.Add(this.lblInstanceName);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.Name = "WizardPage3";
      this.Padding = new System.Windows.Forms.Padding(10, 20, 20, 20);
      this.Size = new System.Drawing.Size(353, 325);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
