namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
  partial class GroupingConditionsPage
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose (bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose ();
      }
      base.Dispose (disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent ()
    {
      this.conditionsControl1 = new ConditionsControl ( );
      this.chkUseGroupingConditions = new System.Windows.Forms.CheckBox ( );
      this.SuspendLayout ( );
      // 
      // conditionsControl1
      // 
      this.conditionsControl1.Location = new System.Drawing.Point (35, 83);
      this.conditionsControl1.Name = "conditionsControl1";
      this.conditionsControl1.Size = new System.Drawing.Size (469, 195);
      this.conditionsControl1.TabIndex = 1;
      // 
      // chkUseGroupingConditions
      // 
      this.chkUseGroupingConditions.AutoSize = true;
      this.chkUseGroupingConditions.Location = new System.Drawing.Point (29, 47);
      this.chkUseGroupingConditions.Name = "chkUseGroupingConditions";
      this.chkUseGroupingConditions.Size = new System.Drawing.Size (309, 17);
      this.chkUseGroupingConditions.TabIndex = 2;
      this.chkUseGroupingConditions.Text = "Další podmínky, které musí seskupované položky splňovat:";
      this.chkUseGroupingConditions.UseVisualStyleBackColor = true;
      // 
      // GroupingConditionsPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add (this.chkUseGroupingConditions);
      this.Controls.Add (this.conditionsControl1);
      this.Name = "GroupingConditionsPage";
      this.Size = new System.Drawing.Size (513, 284);
      this.ResumeLayout (false);
      this.PerformLayout ( );

    }

    #endregion

    private ConditionsControl conditionsControl1;
    private System.Windows.Forms.CheckBox chkUseGroupingConditions;
  }
}
