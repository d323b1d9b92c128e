namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule
{
	partial class ChoiceExternalShop
	{
        private System.Windows.Forms.Panel RBPanel;
        private GUI.Components.UnderlineLabel lblChoice;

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
            this.RBPanel = new System.Windows.Forms.Panel();
            this.lblChoice = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.SuspendLayout();
            // 
            // RBPanel
            // 
            this.RBPanel.Location = new System.Drawing.Point(130, 79);
            this.RBPanel.Name = "RBPanel";
            this.RBPanel.Size = new System.Drawing.Size(267, 268);
            this.RBPanel.TabIndex = 28;
            // 
            // lblChoice
            // 
            this.lblChoice.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblChoice.GradientEndColor = System.Drawing.Color.Transparent;
            this.lblChoice.GradientHeight = 1;
            this.lblChoice.GradientLength = 80;
            this.lblChoice.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.lblChoice.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblChoice.LineStartLeft = 0;
            this.lblChoice.LineStartTop = 14;
            this.lblChoice.Location = new System.Drawing.Point(16, 20);
            this.lblChoice.Name = "lblChoice";
            this.lblChoice.Size = new System.Drawing.Size(518, 11);
            this.lblChoice.TabIndex = 27;
            this.lblChoice.Text = "Vyberte externí eShop, z nějž si přejete načíst data";
            // 
            // ChoiceExternalShop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.RBPanel);
            this.Controls.Add(this.lblChoice);
            this.Name = "ChoiceExternalShop";
            this.Size = new System.Drawing.Size(562, 403);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
