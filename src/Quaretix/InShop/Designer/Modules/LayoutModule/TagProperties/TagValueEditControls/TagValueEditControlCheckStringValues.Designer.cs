namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
  partial class TagValueEditControlCheckStringValues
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
      this.cbValues = new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox();
      this.SuspendLayout();
      // 
      // cbValues
      // 
      this.cbValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbValues.FormattingEnabled = true;
      this.cbValues.HighlightedItem = -1;
      this.cbValues.HightlightEndColor = System.Drawing.Color.FromArgb(10, 255, 0, 0);
      this.cbValues.HightlightFontStyle = System.Drawing.FontStyle.Bold;
      this.cbValues.HightlightStartColor = System.Drawing.Color.FromArgb(70, 255, 0, 0);
      this.cbValues.Location = new System.Drawing.Point(16, 15);
      this.cbValues.Name = "cbValues";
      this.cbValues.Size = new System.Drawing.Size(245, 100);
      this.cbValues.TabIndex = 0;
      this.cbValues.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cbValues_ItemCheck);
      this.cbValues.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbValues_Format);
      // 
      // TagValueEditControlCheckStringValues
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.cbValues);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.Name = "TagValueEditControlCheckStringValues";
      this.Size = new System.Drawing.Size(278, 130);
      this.ResumeLayout(false);
    }

    #endregion

    private Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox cbValues;
  }
}
