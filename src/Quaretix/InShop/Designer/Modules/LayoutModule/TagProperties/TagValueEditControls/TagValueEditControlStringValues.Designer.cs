namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
  partial class TagValueEditControlStringValues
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
      this.cbValues = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      // 
      // cbValues
      // 
      this.cbValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbValues.FormattingEnabled = true;
      this.cbValues.Location = new System.Drawing.Point(0, 0);
      this.cbValues.Name = "cbValues";
      this.cbValues.Size = new System.Drawing.Size(260, 21);
      this.cbValues.TabIndex = 0;
      this.cbValues.SelectedIndexChanged += new System.EventHandler(this.cbValues_SelectedIndexChanged);
      this.cbValues.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbValues_Format);
      // 
      // TagValueEditControlStringValues
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.cbValues);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.Name = "TagValueEditControlStringValues";
      this.Size = new System.Drawing.Size(268, 49);
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.ComboBox cbValues;
  }
}
