namespace Quaretix.InShop.Designer.Modules.Exchange
{
  partial class ExportForm1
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
      // 
      // ExportForm1
      // 
      this.SuspendLayout();
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(511, 325);
      this.Name = "ExportForm1";
      this.Text = "Průvodce exportem dat 2/3";
      this.TopMost = true;
      this.Shown += new System.EventHandler(this.ExportForm1_Shown);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportForm1_FormClosing);
      this.Activated += new System.EventHandler(this.ExportForm1_Activated);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
