#pragma warning disable 1591

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    partial class FormEditOrderState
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpTextInShop = new System.Windows.Forms.TabPage();
            this.tpTextInMail = new System.Windows.Forms.TabPage();
            this.chkSendInfo = new System.Windows.Forms.CheckBox();
            this.lblBuiltInState = new System.Windows.Forms.Label();
            this.cbBuiltInState = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.eCustomName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Controls.Add(this.chkSendInfo);
            this.panel1.Controls.Add(this.lblBuiltInState);
            this.panel1.Controls.Add(this.cbBuiltInState);
            this.panel1.Controls.Add(this.eCustomName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(524, 472);
            this.panel1.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tpTextInShop);
            this.tabControl1.Controls.Add(this.tpTextInMail);
            this.tabControl1.Location = new System.Drawing.Point(34, 193);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(446, 217);
            this.tabControl1.TabIndex = 8;
            // 
            // tpTextInShop
            // 
            this.tpTextInShop.Location = new System.Drawing.Point(4, 22);
            this.tpTextInShop.Name = "tpTextInShop";
            this.tpTextInShop.Padding = new System.Windows.Forms.Padding(3);
            this.tpTextInShop.Size = new System.Drawing.Size(438, 191);
            this.tpTextInShop.TabIndex = 0;
            this.tpTextInShop.Text = "Text na prodejně";
            this.tpTextInShop.UseVisualStyleBackColor = true;
            // 
            // tpTextInMail
            // 
            this.tpTextInMail.Location = new System.Drawing.Point(4, 22);
            this.tpTextInMail.Name = "tpTextInMail";
            this.tpTextInMail.Padding = new System.Windows.Forms.Padding(3);
            this.tpTextInMail.Size = new System.Drawing.Size(438, 191);
            this.tpTextInMail.TabIndex = 1;
            this.tpTextInMail.Text = "Text v emailu";
            this.tpTextInMail.UseVisualStyleBackColor = true;
            // 
            // chkSendInfo
            // 
            this.chkSendInfo.AutoSize = true;
            this.chkSendInfo.Location = new System.Drawing.Point(37, 161);
            this.chkSendInfo.Name = "chkSendInfo";
            this.chkSendInfo.Size = new System.Drawing.Size(147, 17);
            this.chkSendInfo.TabIndex = 6;
            this.chkSendInfo.Text = "Posílat email zákazníkovi";
            this.chkSendInfo.UseVisualStyleBackColor = true;
            // 
            // lblBuiltInState
            // 
            this.lblBuiltInState.AutoSize = true;
            this.lblBuiltInState.Location = new System.Drawing.Point(34, 19);
            this.lblBuiltInState.Name = "lblBuiltInState";
            this.lblBuiltInState.Size = new System.Drawing.Size(48, 13);
            this.lblBuiltInState.TabIndex = 4;
            this.lblBuiltInState.Text = "Původní";
            // 
            // cbBuiltInState
            // 
            this.cbBuiltInState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbBuiltInState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBuiltInState.FormattingEnabled = true;
            this.cbBuiltInState.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13"});
            this.cbBuiltInState.Location = new System.Drawing.Point(34, 37);
            this.cbBuiltInState.Name = "cbBuiltInState";
            this.cbBuiltInState.Size = new System.Drawing.Size(421, 21);
            this.cbBuiltInState.TabIndex = 3;
            this.cbBuiltInState.SelectedIndexChanged += new System.EventHandler(this.cbBuiltInState_SelectedIndexChanged);
            this.cbBuiltInState.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbBuiltInState_Format);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 426);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(524, 46);
            this.panel2.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(423, 15);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Storno";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(327, 15);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // eCustomName
            // 
            this.eCustomName.AcceptsReturn = true;
            this.eCustomName.AcceptsTab = true;
            this.eCustomName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.eCustomName.EmptyText = "";

            this.eCustomName.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.eCustomName.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.eCustomName.LabelSpacing = 3;
            this.eCustomName.LabelText = "Vlastní název stavu";
            this.eCustomName.Location = new System.Drawing.Point(34, 107);
            this.eCustomName.Name = "eCustomName";
            this.eCustomName.Size = new System.Drawing.Size(421, 20);
            this.eCustomName.TabIndex = 0;
            // 
            // FormEditOrderState
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(524, 472);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "FormEditOrderState";
            this.Text = "FormEditOrderState";
            this.Load += new System.EventHandler(this.FormEditOrderState_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblBuiltInState;
        private System.Windows.Forms.ComboBox cbBuiltInState;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit eCustomName;
        private System.Windows.Forms.CheckBox chkSendInfo;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpTextInShop;
        private System.Windows.Forms.TabPage tpTextInMail;

    }
}
