using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    partial class PaymentInfoWidgetControl
    {
        private PictureBox pbIcon;
        private Label lblMessage;
        private LinkLabel lblLink;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///Required method for Designer support - do not modify
        ///the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbIcon = new PictureBox();
            this.lblMessage = new Label();
            this.lblLink = new LinkLabel();
            this.mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.lblLink);
            this.mainPanel.Controls.Add(this.lblMessage);
            this.mainPanel.Controls.Add(this.pbIcon);
            this.mainPanel.Size = new System.Drawing.Size(965, 38);
            // 
            // pbLoading
            // 
            this.pbLoading.Location = new System.Drawing.Point(12, 4);
            this.pbLoading.Visible = false;
            // 
            // pnlError
            //
            this.pnlError.Size = new System.Drawing.Size(961, 83);
            // 
            // pbIcon
            // 
            this.pbIcon.Image = global::Quaretix.InShop.Designer.Modules.DashBoard.Properties.Resources.Warning;
            this.pbIcon.Location = new System.Drawing.Point(18, 5);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(23, 26);
            this.pbIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pbIcon.TabIndex = 0;
            this.pbIcon.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblMessage.Location = new System.Drawing.Point(47, 10);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(33, 17);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.Text = "*****";
            // 
            // lblLink
            // 
            this.lblLink.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblLink.BackColor = System.Drawing.Color.Transparent;
            this.lblLink.Location = new System.Drawing.Point(737, 10);
            this.lblLink.Name = "lblLink";
            this.lblLink.Size = new System.Drawing.Size(213, 23);
            this.lblLink.TabIndex = 2;
            this.lblLink.TabStop = true;
            this.lblLink.Text = "Převést do placeného provozu";
            this.lblLink.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblLink.LinkClicked += new LinkLabelLinkClickedEventHandler(lblLink_LinkClicked);
            // 
            // PaymentInfoWidgetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Info;
            this.Name = "PaymentInfoWidgetControl";
            this.Size = new System.Drawing.Size(965, 38);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
