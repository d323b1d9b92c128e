namespace Quaretix.InShop.Designer.Modules.Mailing
{
	partial class ModuleControl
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
			this.tMailing = new System.Windows.Forms.TabControl();
			this.tMailingControl = new System.Windows.Forms.TabPage();
			this.tMailingConfig = new System.Windows.Forms.TabPage();
			this.tpTexts = new System.Windows.Forms.TabPage();
			this.tpNewsEmailUnregistered = new System.Windows.Forms.TabPage();
			this.tpMailingHistory = new System.Windows.Forms.TabPage();
			this.pLastMailingState = new System.Windows.Forms.Panel();
			this.tlpLastMailingState = new System.Windows.Forms.TableLayoutPanel();
			this.lState = new System.Windows.Forms.Label();
			this.lDate = new System.Windows.Forms.Label();
			this.lSendedCount = new System.Windows.Forms.Label();
			this.lNotSendedCount = new System.Windows.Forms.Label();
			this.lDate_Value = new System.Windows.Forms.Label();
			this.lState_Value = new System.Windows.Forms.Label();
			this.lSendedCount_Value = new System.Windows.Forms.Label();
			this.lNotSendedCount_Value = new System.Windows.Forms.Label();
			this.rtbMessage_Value = new System.Windows.Forms.RichTextBox();
			this.lMessage = new System.Windows.Forms.Label();
			this.bCompleteMailing = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lblTabDesc = new System.Windows.Forms.Label();
			this.pbImage = new System.Windows.Forms.PictureBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.pnlClientArea = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel();
			this.pNewMailSending = new System.Windows.Forms.Panel();
			this.cbWithPreview = new System.Windows.Forms.CheckBox();
			this.chbGroups = new System.Windows.Forms.CheckedListBox();
			this.rbSendSelectedCustomers = new System.Windows.Forms.RadioButton();
			this.rbSendAllCustomers = new System.Windows.Forms.RadioButton();
			this.btnSendTest = new System.Windows.Forms.Button();
			this.bSend = new System.Windows.Forms.Button();
			this.chbWithPersonalisation = new System.Windows.Forms.CheckBox();
			this.gpNewMailSending = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.gpLastMailingState = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.infoPanel1 = new Quaretix.InShop.Designer.GUI.Components.InfoPanel();
			this.tpMain = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
			this.tMailing.SuspendLayout();
			this.tMailingControl.SuspendLayout();
			this.tpMailingHistory.SuspendLayout();
			this.pLastMailingState.SuspendLayout();
			this.tlpLastMailingState.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
			this.pnlClientArea.SuspendLayout();
			this.pNewMailSending.SuspendLayout();
			this.SuspendLayout();
			// 
			// tMailing
			// 
			this.tMailing.Controls.Add(this.tMailingControl);
			this.tMailing.Controls.Add(this.tMailingConfig);
			this.tMailing.Controls.Add(this.tpTexts);
			this.tMailing.Controls.Add(this.tpNewsEmailUnregistered);
			this.tMailing.Controls.Add(this.tpMailingHistory);
			this.tMailing.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tMailing.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.tMailing.Location = new System.Drawing.Point(0, 0);
			this.tMailing.Margin = new System.Windows.Forms.Padding(4);
			this.tMailing.Name = "tMailing";
			this.tMailing.SelectedIndex = 0;
			this.tMailing.Size = new System.Drawing.Size(1039, 619);
			this.tMailing.TabIndex = 0;
			this.tMailing.Selected += new System.Windows.Forms.TabControlEventHandler(this.tMailing_Selected);
			// 
			// tMailingControl
			// 
			this.tMailingControl.Controls.Add(this.pnlClientArea);
			this.tMailingControl.Location = new System.Drawing.Point(4, 26);
			this.tMailingControl.Margin = new System.Windows.Forms.Padding(4);
			this.tMailingControl.Name = "tMailingControl";
			this.tMailingControl.Padding = new System.Windows.Forms.Padding(4);
			this.tMailingControl.Size = new System.Drawing.Size(1031, 589);
			this.tMailingControl.TabIndex = 0;
			this.tMailingControl.Text = "Odesilani";
			this.tMailingControl.UseVisualStyleBackColor = true;
			// 
			// tMailingConfig
			// 
			this.tMailingConfig.AutoScroll = true;
			this.tMailingConfig.Location = new System.Drawing.Point(4, 26);
			this.tMailingConfig.Margin = new System.Windows.Forms.Padding(4);
			this.tMailingConfig.Name = "tMailingConfig";
			this.tMailingConfig.Padding = new System.Windows.Forms.Padding(4);
			this.tMailingConfig.Size = new System.Drawing.Size(1031, 589);
			this.tMailingConfig.TabIndex = 1;
			this.tMailingConfig.Text = "Nastaveni";
			this.tMailingConfig.UseVisualStyleBackColor = true;
			// 
			// tpTexts
			// 
			this.tpTexts.AutoScroll = true;
			this.tpTexts.Location = new System.Drawing.Point(4, 26);
			this.tpTexts.Margin = new System.Windows.Forms.Padding(4);
			this.tpTexts.Name = "tpTexts";
			this.tpTexts.Padding = new System.Windows.Forms.Padding(4);
			this.tpTexts.Size = new System.Drawing.Size(1031, 589);
			this.tpTexts.TabIndex = 2;
			this.tpTexts.Text = "Texty";
			this.tpTexts.UseVisualStyleBackColor = true;
			// 
			// tpNewsEmailUnregistered
			// 
			this.tpNewsEmailUnregistered.AutoScroll = true;
			this.tpNewsEmailUnregistered.Location = new System.Drawing.Point(4, 26);
			this.tpNewsEmailUnregistered.Margin = new System.Windows.Forms.Padding(4);
			this.tpNewsEmailUnregistered.Name = "tpNewsEmailUnregistered";
			this.tpNewsEmailUnregistered.Padding = new System.Windows.Forms.Padding(4);
			this.tpNewsEmailUnregistered.Size = new System.Drawing.Size(1031, 589);
			this.tpNewsEmailUnregistered.TabIndex = 3;
			this.tpNewsEmailUnregistered.Text = "Novinky neregistrovaným zákazníkům";
			this.tpNewsEmailUnregistered.UseVisualStyleBackColor = true;
			// 
			// tpMailingHistory
			// 
			this.tpMailingHistory.Controls.Add(this.pLastMailingState);
			this.tpMailingHistory.Location = new System.Drawing.Point(4, 26);
			this.tpMailingHistory.Name = "tpMailingHistory";
			this.tpMailingHistory.Padding = new System.Windows.Forms.Padding(3);
			this.tpMailingHistory.Size = new System.Drawing.Size(1031, 589);
			this.tpMailingHistory.TabIndex = 4;
			this.tpMailingHistory.Text = "tpMailingHistory";
			this.tpMailingHistory.UseVisualStyleBackColor = true;
			// 
			// pLastMailingState
			// 
			this.pLastMailingState.AutoScroll = true;
			this.pLastMailingState.Controls.Add(this.tlpLastMailingState);
			this.pLastMailingState.Controls.Add(this.gpLastMailingState);
			this.pLastMailingState.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pLastMailingState.Location = new System.Drawing.Point(3, 3);
			this.pLastMailingState.Margin = new System.Windows.Forms.Padding(4);
			this.pLastMailingState.Name = "pLastMailingState";
			this.pLastMailingState.Size = new System.Drawing.Size(1025, 583);
			this.pLastMailingState.TabIndex = 1;
			// 
			// tlpLastMailingState
			// 
			this.tlpLastMailingState.AutoScroll = true;
			this.tlpLastMailingState.ColumnCount = 4;
			this.tlpLastMailingState.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpLastMailingState.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpLastMailingState.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpLastMailingState.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpLastMailingState.Controls.Add(this.lState, 1, 0);
			this.tlpLastMailingState.Controls.Add(this.lDate, 0, 0);
			this.tlpLastMailingState.Controls.Add(this.lSendedCount, 2, 0);
			this.tlpLastMailingState.Controls.Add(this.lNotSendedCount, 3, 0);
			this.tlpLastMailingState.Controls.Add(this.lDate_Value, 0, 1);
			this.tlpLastMailingState.Controls.Add(this.lState_Value, 1, 1);
			this.tlpLastMailingState.Controls.Add(this.lSendedCount_Value, 2, 1);
			this.tlpLastMailingState.Controls.Add(this.lNotSendedCount_Value, 3, 1);
			this.tlpLastMailingState.Controls.Add(this.rtbMessage_Value, 0, 3);
			this.tlpLastMailingState.Controls.Add(this.lMessage, 0, 2);
			this.tlpLastMailingState.Controls.Add(this.bCompleteMailing, 3, 4);
			this.tlpLastMailingState.Dock = System.Windows.Forms.DockStyle.Top;
			this.tlpLastMailingState.Location = new System.Drawing.Point(0, 20);
			this.tlpLastMailingState.Margin = new System.Windows.Forms.Padding(4);
			this.tlpLastMailingState.Name = "tlpLastMailingState";
			this.tlpLastMailingState.RowCount = 5;
			this.tlpLastMailingState.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
			this.tlpLastMailingState.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this.tlpLastMailingState.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
			this.tlpLastMailingState.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 345F));
			this.tlpLastMailingState.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 9F));
			this.tlpLastMailingState.Size = new System.Drawing.Size(1025, 458);
			this.tlpLastMailingState.TabIndex = 1;
			// 
			// lState
			// 
			this.lState.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lState.AutoSize = true;
			this.lState.Location = new System.Drawing.Point(260, 2);
			this.lState.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lState.Name = "lState";
			this.lState.Size = new System.Drawing.Size(36, 17);
			this.lState.TabIndex = 1;
			this.lState.Text = "Stav";
			// 
			// lDate
			// 
			this.lDate.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lDate.AutoSize = true;
			this.lDate.Location = new System.Drawing.Point(4, 2);
			this.lDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lDate.Name = "lDate";
			this.lDate.Size = new System.Drawing.Size(49, 17);
			this.lDate.TabIndex = 0;
			this.lDate.Text = "Datum";
			// 
			// lSendedCount
			// 
			this.lSendedCount.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lSendedCount.AutoSize = true;
			this.lSendedCount.Location = new System.Drawing.Point(516, 2);
			this.lSendedCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lSendedCount.Name = "lSendedCount";
			this.lSendedCount.Size = new System.Drawing.Size(159, 17);
			this.lSendedCount.TabIndex = 2;
			this.lSendedCount.Text = "Pocet odeslanych zprav";
			// 
			// lNotSendedCount
			// 
			this.lNotSendedCount.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lNotSendedCount.AutoSize = true;
			this.lNotSendedCount.Location = new System.Drawing.Point(772, 2);
			this.lNotSendedCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lNotSendedCount.Name = "lNotSendedCount";
			this.lNotSendedCount.Size = new System.Drawing.Size(175, 17);
			this.lNotSendedCount.TabIndex = 3;
			this.lNotSendedCount.Text = "Pocet neodeslanych zprav";
			// 
			// lDate_Value
			// 
			this.lDate_Value.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lDate_Value.AutoSize = true;
			this.lDate_Value.Location = new System.Drawing.Point(4, 28);
			this.lDate_Value.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lDate_Value.Name = "lDate_Value";
			this.lDate_Value.Size = new System.Drawing.Size(0, 17);
			this.lDate_Value.TabIndex = 4;
			// 
			// lState_Value
			// 
			this.lState_Value.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lState_Value.AutoSize = true;
			this.lState_Value.Location = new System.Drawing.Point(260, 28);
			this.lState_Value.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lState_Value.Name = "lState_Value";
			this.lState_Value.Size = new System.Drawing.Size(0, 17);
			this.lState_Value.TabIndex = 5;
			// 
			// lSendedCount_Value
			// 
			this.lSendedCount_Value.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lSendedCount_Value.AutoSize = true;
			this.lSendedCount_Value.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lSendedCount_Value.Location = new System.Drawing.Point(516, 28);
			this.lSendedCount_Value.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lSendedCount_Value.Name = "lSendedCount_Value";
			this.lSendedCount_Value.Size = new System.Drawing.Size(0, 17);
			this.lSendedCount_Value.TabIndex = 6;
			this.lSendedCount_Value.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lNotSendedCount_Value
			// 
			this.lNotSendedCount_Value.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lNotSendedCount_Value.AutoSize = true;
			this.lNotSendedCount_Value.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lNotSendedCount_Value.Location = new System.Drawing.Point(772, 28);
			this.lNotSendedCount_Value.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lNotSendedCount_Value.Name = "lNotSendedCount_Value";
			this.lNotSendedCount_Value.Size = new System.Drawing.Size(0, 17);
			this.lNotSendedCount_Value.TabIndex = 7;
			this.lNotSendedCount_Value.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// rtbMessage_Value
			// 
			this.tlpLastMailingState.SetColumnSpan(this.rtbMessage_Value, 4);
			this.rtbMessage_Value.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtbMessage_Value.Location = new System.Drawing.Point(4, 78);
			this.rtbMessage_Value.Margin = new System.Windows.Forms.Padding(4);
			this.rtbMessage_Value.Name = "rtbMessage_Value";
			this.rtbMessage_Value.ReadOnly = true;
			this.rtbMessage_Value.Size = new System.Drawing.Size(1017, 337);
			this.rtbMessage_Value.TabIndex = 8;
			this.rtbMessage_Value.Text = "";
			// 
			// lMessage
			// 
			this.lMessage.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lMessage.AutoSize = true;
			this.lMessage.Location = new System.Drawing.Point(4, 55);
			this.lMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lMessage.Name = "lMessage";
			this.lMessage.Size = new System.Drawing.Size(139, 17);
			this.lMessage.TabIndex = 9;
			this.lMessage.Text = "Text prechozi zpravy";
			// 
			// bCompleteMailing
			// 
			this.bCompleteMailing.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.bCompleteMailing.Enabled = false;
			this.bCompleteMailing.Location = new System.Drawing.Point(806, 424);
			this.bCompleteMailing.Margin = new System.Windows.Forms.Padding(4);
			this.bCompleteMailing.Name = "bCompleteMailing";
			this.bCompleteMailing.Size = new System.Drawing.Size(180, 28);
			this.bCompleteMailing.TabIndex = 10;
			this.bCompleteMailing.Text = "Dokoncit odesilani";
			this.bCompleteMailing.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.panel5);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.infoPanel1);
			this.panel1.Controls.Add(this.tpMain);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(1);
			this.panel1.Size = new System.Drawing.Size(1041, 830);
			this.panel1.TabIndex = 0;
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.Color.Transparent;
			this.panel4.Controls.Add(this.tMailing);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(1, 210);
			this.panel4.Margin = new System.Windows.Forms.Padding(4);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(1039, 619);
			this.panel4.TabIndex = 4;
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.Color.Transparent;
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(1, 188);
			this.panel5.Margin = new System.Windows.Forms.Padding(4);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(1039, 22);
			this.panel5.TabIndex = 5;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.lblTabDesc);
			this.panel2.Controls.Add(this.pbImage);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(1, 135);
			this.panel2.Margin = new System.Windows.Forms.Padding(4);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(1039, 53);
			this.panel2.TabIndex = 2;
			// 
			// lblTabDesc
			// 
			this.lblTabDesc.BackColor = System.Drawing.Color.Transparent;
			this.lblTabDesc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTabDesc.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblTabDesc.Location = new System.Drawing.Point(64, 0);
			this.lblTabDesc.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblTabDesc.Name = "lblTabDesc";
			this.lblTabDesc.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this.lblTabDesc.Size = new System.Drawing.Size(975, 53);
			this.lblTabDesc.TabIndex = 2;
			this.lblTabDesc.Text = "lblTabDesc";
			this.lblTabDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pbImage
			// 
			this.pbImage.Dock = System.Windows.Forms.DockStyle.Left;
			this.pbImage.Image = global::Quaretix.InShop.Designer.Modules.Mailing.Properties.Resources.zpravy_edit_nadpis;
			this.pbImage.Location = new System.Drawing.Point(0, 0);
			this.pbImage.Margin = new System.Windows.Forms.Padding(4);
			this.pbImage.Name = "pbImage";
			this.pbImage.Size = new System.Drawing.Size(64, 53);
			this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage.TabIndex = 1;
			this.pbImage.TabStop = false;
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.Transparent;
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(1, 117);
			this.panel3.Margin = new System.Windows.Forms.Padding(4);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(1039, 18);
			this.panel3.TabIndex = 2;
			// 
			// pnlClientArea
			// 
			this.pnlClientArea.Controls.Add(this.pNewMailSending);
			this.pnlClientArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlClientArea.Location = new System.Drawing.Point(4, 4);
			this.pnlClientArea.Margin = new System.Windows.Forms.Padding(4);
			this.pnlClientArea.Name = "pnlClientArea";
			this.pnlClientArea.Size = new System.Drawing.Size(1023, 581);
			this.pnlClientArea.TabIndex = 2;
			// 
			// pNewMailSending
			// 
			this.pNewMailSending.Controls.Add(this.cbWithPreview);
			this.pNewMailSending.Controls.Add(this.chbGroups);
			this.pNewMailSending.Controls.Add(this.rbSendSelectedCustomers);
			this.pNewMailSending.Controls.Add(this.rbSendAllCustomers);
			this.pNewMailSending.Controls.Add(this.btnSendTest);
			this.pNewMailSending.Controls.Add(this.bSend);
			this.pNewMailSending.Controls.Add(this.chbWithPersonalisation);
			this.pNewMailSending.Controls.Add(this.gpNewMailSending);
			this.pNewMailSending.Dock = System.Windows.Forms.DockStyle.Top;
			this.pNewMailSending.Location = new System.Drawing.Point(0, 0);
			this.pNewMailSending.Margin = new System.Windows.Forms.Padding(4);
			this.pNewMailSending.Name = "pNewMailSending";
			this.pNewMailSending.Size = new System.Drawing.Size(1023, 331);
			this.pNewMailSending.TabIndex = 1;
			// 
			// cbWithPreview
			// 
			this.cbWithPreview.AutoSize = true;
			this.cbWithPreview.Checked = true;
			this.cbWithPreview.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbWithPreview.Location = new System.Drawing.Point(790, 28);
			this.cbWithPreview.Margin = new System.Windows.Forms.Padding(4);
			this.cbWithPreview.Name = "cbWithPreview";
			this.cbWithPreview.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cbWithPreview.Size = new System.Drawing.Size(229, 21);
			this.cbWithPreview.TabIndex = 7;
			this.cbWithPreview.Text = "Pred odeslanim zobrazit nahled";
			this.cbWithPreview.UseVisualStyleBackColor = true;
			// 
			// chbGroups
			// 
			this.chbGroups.Enabled = false;
			this.chbGroups.FormattingEnabled = true;
			this.chbGroups.Items.AddRange(new object[] {
            "Skupina 1",
            "Skupina 2",
            "Skupina 3",
            "Skupina 4"});
			this.chbGroups.Location = new System.Drawing.Point(38, 82);
			this.chbGroups.Name = "chbGroups";
			this.chbGroups.Size = new System.Drawing.Size(299, 166);
			this.chbGroups.TabIndex = 6;
			this.chbGroups.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.chbGroups_Format);
			// 
			// rbSendSelectedCustomers
			// 
			this.rbSendSelectedCustomers.AutoSize = true;
			this.rbSendSelectedCustomers.Location = new System.Drawing.Point(18, 55);
			this.rbSendSelectedCustomers.Name = "rbSendSelectedCustomers";
			this.rbSendSelectedCustomers.Size = new System.Drawing.Size(335, 21);
			this.rbSendSelectedCustomers.TabIndex = 5;
			this.rbSendSelectedCustomers.Text = "Odeslat jen zákazníkům ve vybraných skupinách";
			this.rbSendSelectedCustomers.UseVisualStyleBackColor = true;
			this.rbSendSelectedCustomers.CheckedChanged += new System.EventHandler(this.rbSendAllCustomers_CheckedChanged);
			// 
			// rbSendAllCustomers
			// 
			this.rbSendAllCustomers.AutoSize = true;
			this.rbSendAllCustomers.Checked = true;
			this.rbSendAllCustomers.Location = new System.Drawing.Point(16, 28);
			this.rbSendAllCustomers.Name = "rbSendAllCustomers";
			this.rbSendAllCustomers.Size = new System.Drawing.Size(337, 21);
			this.rbSendAllCustomers.TabIndex = 4;
			this.rbSendAllCustomers.TabStop = true;
			this.rbSendAllCustomers.Text = "Odeslat všem zákazníkům přihlášených k odběru";
			this.rbSendAllCustomers.UseVisualStyleBackColor = true;
			this.rbSendAllCustomers.CheckedChanged += new System.EventHandler(this.rbSendAllCustomers_CheckedChanged);
			// 
			// btnSendTest
			// 
			this.btnSendTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSendTest.Location = new System.Drawing.Point(580, 60);
			this.btnSendTest.Margin = new System.Windows.Forms.Padding(4);
			this.btnSendTest.Name = "btnSendTest";
			this.btnSendTest.Size = new System.Drawing.Size(180, 28);
			this.btnSendTest.TabIndex = 3;
			this.btnSendTest.Text = "Test zprávy";
			this.btnSendTest.UseVisualStyleBackColor = true;
			this.btnSendTest.Visible = false;
			this.btnSendTest.Click += new System.EventHandler(this.btnSendTest_Click);
			// 
			// bSend
			// 
			this.bSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bSend.Location = new System.Drawing.Point(790, 60);
			this.bSend.Margin = new System.Windows.Forms.Padding(4);
			this.bSend.Name = "bSend";
			this.bSend.Size = new System.Drawing.Size(233, 28);
			this.bSend.TabIndex = 2;
			this.bSend.Text = "Odeslat zpravu";
			this.bSend.UseVisualStyleBackColor = true;
			this.bSend.Click += new System.EventHandler(this.bSend_Click);
			// 
			// chbWithPersonalisation
			// 
			this.chbWithPersonalisation.AutoSize = true;
			this.chbWithPersonalisation.Location = new System.Drawing.Point(16, 282);
			this.chbWithPersonalisation.Margin = new System.Windows.Forms.Padding(4);
			this.chbWithPersonalisation.Name = "chbWithPersonalisation";
			this.chbWithPersonalisation.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.chbWithPersonalisation.Size = new System.Drawing.Size(376, 21);
			this.chbWithPersonalisation.TabIndex = 1;
			this.chbWithPersonalisation.Text = "Personalizovat ceny podle přiřazení k cenové skupincě";
			this.chbWithPersonalisation.UseVisualStyleBackColor = true;
			// 
			// gpNewMailSending
			// 
			this.gpNewMailSending.BackgroundImageEnabled = false;
			this.gpNewMailSending.ColorGradientEnd = System.Drawing.Color.Transparent;
			this.gpNewMailSending.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpNewMailSending.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpNewMailSending.DoubleBufferedEnabled = true;
			this.gpNewMailSending.DrawBottomLine = false;
			this.gpNewMailSending.DrawGradient = true;
			this.gpNewMailSending.DrawLeftLine = false;
			this.gpNewMailSending.DrawRightLine = false;
			this.gpNewMailSending.DrawTopLine = false;
			this.gpNewMailSending.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpNewMailSending.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpNewMailSending.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpNewMailSending.FrameRightColor = System.Drawing.Color.Gray;
			this.gpNewMailSending.FrameTopColor = System.Drawing.Color.Gray;
			this.gpNewMailSending.GradientAngle = 0F;
			this.gpNewMailSending.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpNewMailSending.Image = null;
			this.gpNewMailSending.ImageXPos = 1;
			this.gpNewMailSending.ImageYPos = 0;
			this.gpNewMailSending.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpNewMailSending.Location = new System.Drawing.Point(0, 0);
			this.gpNewMailSending.Margin = new System.Windows.Forms.Padding(4);
			this.gpNewMailSending.Name = "gpNewMailSending";
			this.gpNewMailSending.Size = new System.Drawing.Size(1023, 20);
			this.gpNewMailSending.TabIndex = 0;
			this.gpNewMailSending.Text = "Odeslani nove zpravy o novinkach";
			this.gpNewMailSending.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpNewMailSending.ThemesEnabled = true;
			this.gpNewMailSending.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// gpLastMailingState
			// 
			this.gpLastMailingState.BackgroundImageEnabled = false;
			this.gpLastMailingState.ColorGradientEnd = System.Drawing.Color.Transparent;
			this.gpLastMailingState.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpLastMailingState.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpLastMailingState.DoubleBufferedEnabled = true;
			this.gpLastMailingState.DrawBottomLine = false;
			this.gpLastMailingState.DrawGradient = true;
			this.gpLastMailingState.DrawLeftLine = false;
			this.gpLastMailingState.DrawRightLine = false;
			this.gpLastMailingState.DrawTopLine = false;
			this.gpLastMailingState.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpLastMailingState.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpLastMailingState.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpLastMailingState.FrameRightColor = System.Drawing.Color.Gray;
			this.gpLastMailingState.FrameTopColor = System.Drawing.Color.Gray;
			this.gpLastMailingState.GradientAngle = 0F;
			this.gpLastMailingState.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpLastMailingState.Image = null;
			this.gpLastMailingState.ImageXPos = 1;
			this.gpLastMailingState.ImageYPos = 0;
			this.gpLastMailingState.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpLastMailingState.Location = new System.Drawing.Point(0, 0);
			this.gpLastMailingState.Margin = new System.Windows.Forms.Padding(4);
			this.gpLastMailingState.Name = "gpLastMailingState";
			this.gpLastMailingState.Size = new System.Drawing.Size(1025, 20);
			this.gpLastMailingState.TabIndex = 0;
			this.gpLastMailingState.Text = "Stav predchoziho odesilani";
			this.gpLastMailingState.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpLastMailingState.ThemesEnabled = true;
			this.gpLastMailingState.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// infoPanel1
			// 
			this.infoPanel1.AutoHide = false;
			this.infoPanel1.BackgroundImageEnabled = false;
			this.infoPanel1.DefaultParagraphBottomMargin = 10F;
			this.infoPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.infoPanel1.HelpTopic = null;
			this.infoPanel1.LanguageManager = null;
			this.infoPanel1.Location = new System.Drawing.Point(1, 32);
			this.infoPanel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.infoPanel1.Name = "infoPanel1";
			this.infoPanel1.Owner = null;
			this.infoPanel1.ResourceManager = null;
			this.infoPanel1.ShowButtonContainer = this.tpMain;
			this.infoPanel1.Size = new System.Drawing.Size(1039, 85);
			this.infoPanel1.TabIndex = 1;
			this.infoPanel1.VisibleChanged += new System.EventHandler(this.infoPanel1_VisibleChanged);
			// 
			// tpMain
			// 
			this.tpMain.BackColor = System.Drawing.SystemColors.ControlDark;
			this.tpMain.BackgroundImageEnabled = false;
			this.tpMain.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.tpMain.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
			this.tpMain.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpMain.DoubleBufferedEnabled = true;
			this.tpMain.DrawBottomLine = true;
			this.tpMain.DrawGradient = false;
			this.tpMain.DrawLeftLine = false;
			this.tpMain.DrawRightLine = false;
			this.tpMain.DrawTopLine = false;
			this.tpMain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.tpMain.ForeColor = System.Drawing.Color.White;
			this.tpMain.FrameBottomColor = System.Drawing.Color.Gray;
			this.tpMain.FrameLeftColor = System.Drawing.Color.Gray;
			this.tpMain.FrameRightColor = System.Drawing.Color.Gray;
			this.tpMain.FrameTopColor = System.Drawing.Color.Gray;
			this.tpMain.GradientAngle = 90F;
			this.tpMain.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.tpMain.Image = null;
			this.tpMain.ImageXPos = 4;
			this.tpMain.ImageYPos = 3;
			this.tpMain.InnerMargin = new System.Windows.Forms.Padding(0);
			this.tpMain.Location = new System.Drawing.Point(1, 1);
			this.tpMain.Margin = new System.Windows.Forms.Padding(4);
			this.tpMain.Name = "tpMain";
			this.tpMain.Size = new System.Drawing.Size(1039, 31);
			this.tpMain.TabIndex = 0;
			this.tpMain.Text = "avThickPanel1";
			this.tpMain.TextMargin = new System.Windows.Forms.Padding(0);
			this.tpMain.ThemesEnabled = true;
			this.tpMain.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// ModuleControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "ModuleControl";
			this.Size = new System.Drawing.Size(1041, 830);
			this.tMailing.ResumeLayout(false);
			this.tMailingControl.ResumeLayout(false);
			this.tpMailingHistory.ResumeLayout(false);
			this.pLastMailingState.ResumeLayout(false);
			this.tlpLastMailingState.ResumeLayout(false);
			this.tlpLastMailingState.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
			this.pnlClientArea.ResumeLayout(false);
			this.pNewMailSending.ResumeLayout(false);
			this.pNewMailSending.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TabControl tMailing;
		private System.Windows.Forms.TabPage tMailingControl;
		private System.Windows.Forms.TabPage tMailingConfig;
		private System.Windows.Forms.Panel pNewMailSending;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpNewMailSending;
		private System.Windows.Forms.CheckBox chbWithPersonalisation;
		private System.Windows.Forms.Button bSend;
		private Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel pnlClientArea;
		private System.Windows.Forms.Panel panel1;
		private Quaretix.InShop.Designer.GUI.Components.AVThickPanel tpMain;
		private System.Windows.Forms.PictureBox pbImage;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label lblTabDesc;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.TabPage tpTexts;
		private System.Windows.Forms.Button btnSendTest;
		private System.Windows.Forms.TabPage tpNewsEmailUnregistered;
		private Quaretix.InShop.Designer.GUI.Components.InfoPanel infoPanel1;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.CheckBox cbWithPreview;
		private System.Windows.Forms.CheckedListBox chbGroups;
		private System.Windows.Forms.RadioButton rbSendSelectedCustomers;
		private System.Windows.Forms.RadioButton rbSendAllCustomers;
		private System.Windows.Forms.TabPage tpMailingHistory;
		private System.Windows.Forms.Panel pLastMailingState;
		private System.Windows.Forms.TableLayoutPanel tlpLastMailingState;
		private System.Windows.Forms.Label lState;
		private System.Windows.Forms.Label lDate;
		private System.Windows.Forms.Label lSendedCount;
		private System.Windows.Forms.Label lNotSendedCount;
		private System.Windows.Forms.Label lDate_Value;
		private System.Windows.Forms.Label lState_Value;
		private System.Windows.Forms.Label lSendedCount_Value;
		private System.Windows.Forms.Label lNotSendedCount_Value;
		private System.Windows.Forms.RichTextBox rtbMessage_Value;
		private System.Windows.Forms.Label lMessage;
		private System.Windows.Forms.Button bCompleteMailing;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpLastMailingState;
	}
}
