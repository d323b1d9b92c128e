namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
  partial class TagValueEditControlString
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
      this.tbValue = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // tbValue
      // 
      this.tbValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbValue.Location = new System.Drawing.Point(0, 0);
      this.tbValue.Name = "tbValue";
      this.tbValue.Size = new System.Drawing.Size(258, 21);
      this.tbValue.TabIndex = 0;
      this.tbValue.TextChanged += new System.EventHandler(this.tbValue_TextChanged);
      this.tbValue.Leave += new System.EventHandler(this.tbValue_Leave);
      // 
      // TagValueEditControlString
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tbValue);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.Name = "TagValueEditControlString";
      this.Size = new System.Drawing.Size(268, 49);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TextBox tbValue;
  }
}
