namespace Quaretix.InShop.Designer.Modules.Categories
{
	partial class ModuleControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.categoryCodebookArea = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.categoryControlPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// categoryCodebookArea
			// 
			this.categoryCodebookArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.categoryCodebookArea.Location = new System.Drawing.Point(295, 0);
			this.categoryCodebookArea.Name = "categoryCodebookArea";
			this.categoryCodebookArea.Size = new System.Drawing.Size(516, 527);
			this.categoryCodebookArea.TabIndex = 10;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(291, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(4, 527);
			this.splitter1.TabIndex = 8;
			this.splitter1.TabStop = false;
			// 
			// categoryControlPanel
			// 
			this.categoryControlPanel.AllowDrop = true;
			this.categoryControlPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.categoryControlPanel.Location = new System.Drawing.Point(0, 0);
			this.categoryControlPanel.Name = "categoryControlPanel";
			this.categoryControlPanel.Size = new System.Drawing.Size(291, 527);
			this.categoryControlPanel.TabIndex = 9;
			// 
			// ModuleControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.categoryCodebookArea);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.categoryControlPanel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.Name = "ModuleControl";
			this.Size = new System.Drawing.Size(811, 527);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel categoryCodebookArea;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel categoryControlPanel;
	}
}
