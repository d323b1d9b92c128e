namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
	partial class ConditionsControl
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
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Nová podmínka");
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("AND-musí platit vše", new System.Windows.Forms.TreeNode[] {
            treeNode1});
			this.panelBottom = new System.Windows.Forms.Panel();
			this.pnlCondition = new System.Windows.Forms.Panel();
			this.cbChar = new Quaretix.InShop.Designer.GUI.Components.PKComboBox();
			this.btnDeleteCondition = new System.Windows.Forms.Button();
			this.cbOperator = new Quaretix.InShop.Designer.GUI.Components.PKComboBox();
			this.cbField = new Quaretix.InShop.Designer.GUI.Components.PKNullComboBox();
			this.eNumValue = new System.Windows.Forms.NumericUpDown();
			this.eValue = new System.Windows.Forms.TextBox();
			this.pnlLogicalOperator = new System.Windows.Forms.Panel();
			this.btnDeleteGroup = new System.Windows.Forms.Button();
			this.cbLogicalOperator = new Quaretix.InShop.Designer.GUI.Components.PKComboBox();
			this.panelTop = new System.Windows.Forms.Panel();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnAddNOT = new System.Windows.Forms.Button();
			this.btnAddAND = new System.Windows.Forms.Button();
			this.btnAddOr = new System.Windows.Forms.Button();
			this.panelBottom.SuspendLayout();
			this.pnlCondition.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.eNumValue)).BeginInit();
			this.pnlLogicalOperator.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.pnlCondition);
			this.panelBottom.Controls.Add(this.pnlLogicalOperator);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 200);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(394, 40);
			this.panelBottom.TabIndex = 3;
			// 
			// pnlCondition
			// 
			this.pnlCondition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlCondition.Controls.Add(this.cbChar);
			this.pnlCondition.Controls.Add(this.btnDeleteCondition);
			this.pnlCondition.Controls.Add(this.cbOperator);
			this.pnlCondition.Controls.Add(this.cbField);
			this.pnlCondition.Controls.Add(this.eNumValue);
			this.pnlCondition.Controls.Add(this.eValue);
			this.pnlCondition.Location = new System.Drawing.Point(3, 6);
			this.pnlCondition.Name = "pnlCondition";
			this.pnlCondition.Size = new System.Drawing.Size(385, 31);
			this.pnlCondition.TabIndex = 1;
			this.pnlCondition.Visible = false;
			// 
			// cbChar
			// 
			this.cbChar.FormattingEnabled = true;
			this.cbChar.Items.AddRange(new object[] {
            "-",
            ".",
            ",",
            "/",
            "|",
            "(mezera)"});
			this.cbChar.Location = new System.Drawing.Point(265, 3);
			this.cbChar.Name = "cbChar";
			this.cbChar.Size = new System.Drawing.Size(37, 21);
			this.cbChar.TabIndex = 4;
			this.cbChar.Visible = false;
			this.cbChar.SelectedIndexChanged += new System.EventHandler(this.cbChar_SelectedIndexChanged);
			this.cbChar.TextUpdate += new System.EventHandler(this.cbChar_TextUpdate);
			// 
			// btnDeleteCondition
			// 
			this.btnDeleteCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteCondition.Location = new System.Drawing.Point(359, 4);
			this.btnDeleteCondition.Name = "btnDeleteCondition";
			this.btnDeleteCondition.Size = new System.Drawing.Size(25, 23);
			this.btnDeleteCondition.TabIndex = 2;
			this.btnDeleteCondition.Text = "×";
			this.btnDeleteCondition.UseVisualStyleBackColor = true;
			this.btnDeleteCondition.Click += new System.EventHandler(this.button1_Click);
			// 
			// cbOperator
			// 
			this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOperator.FormattingEnabled = true;
			this.cbOperator.Location = new System.Drawing.Point(136, 4);
			this.cbOperator.Name = "cbOperator";
			this.cbOperator.Size = new System.Drawing.Size(125, 21);
			this.cbOperator.TabIndex = 0;
			this.cbOperator.SelectedIndexChanged += new System.EventHandler(this.cbOperator_SelectedIndexChanged);
			this.cbOperator.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOperator_Format);
			// 
			// cbField
			// 
			this.cbField.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbField.EmptyFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.cbField.EmptyForeColor = System.Drawing.SystemColors.GrayText;
			this.cbField.EmptyText = "(Vyberte pole...)";
			this.cbField.FormattingEnabled = true;
			this.cbField.Items.AddRange(new object[] {
            "Katalogové číslo",
            "Název výrobku",
            "EAN",
            "Vlastní text 1",
            "Vlastní text 2",
            "Vlastní text 3",
            "Vlastní text 4",
            "Vlastní text 5",
            "Vlastní číslo 1",
            "Vlastní číslo 2",
            "Vlastní číslo 3",
            "Vlastní číslo 4",
            "Vlastní číslo 5",
            "Příznak Tip",
            "Příznak Akce",
            "Příznak Novinka",
            "Příznak Výprodej",
            "Příznak Připravuje se",
            "Vlastní příznak 1",
            "Vlastní příznak 2",
            "Vlastní příznak 3",
            "Vlastní příznak 4",
            "Vlastní příznak 5",
            "Vlastní příznak 6",
            "Vlastní příznak 7",
            "Vlastní příznak 8",
            "Vlastní příznak 9",
            "Vlastní příznak 10",
            "Skrytá položka seskupení"});
			this.cbField.Location = new System.Drawing.Point(3, 4);
			this.cbField.Margin = new System.Windows.Forms.Padding(0);
			this.cbField.Name = "cbField";
			this.cbField.Size = new System.Drawing.Size(130, 21);
			this.cbField.TabIndex = 0;
			this.cbField.SelectedIndexChanged += new System.EventHandler(this.cbField_SelectedIndexChanged);
			// 
			// eNumValue
			// 
			this.eNumValue.Location = new System.Drawing.Point(304, 4);
			this.eNumValue.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.eNumValue.Name = "eNumValue";
			this.eNumValue.Size = new System.Drawing.Size(49, 20);
			this.eNumValue.TabIndex = 3;
			this.eNumValue.ValueChanged += new System.EventHandler(this.eNumValue_ValueChanged);
			// 
			// eValue
			// 
			this.eValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.eValue.Location = new System.Drawing.Point(267, 5);
			this.eValue.Name = "eValue";
			this.eValue.Size = new System.Drawing.Size(86, 20);
			this.eValue.TabIndex = 1;
			this.eValue.TextChanged += new System.EventHandler(this.eValue_TextChanged);
			// 
			// pnlLogicalOperator
			// 
			this.pnlLogicalOperator.Controls.Add(this.btnDeleteGroup);
			this.pnlLogicalOperator.Controls.Add(this.cbLogicalOperator);
			this.pnlLogicalOperator.Location = new System.Drawing.Point(2, 9);
			this.pnlLogicalOperator.Name = "pnlLogicalOperator";
			this.pnlLogicalOperator.Size = new System.Drawing.Size(242, 28);
			this.pnlLogicalOperator.TabIndex = 0;
			this.pnlLogicalOperator.Visible = false;
			// 
			// btnDeleteGroup
			// 
			this.btnDeleteGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteGroup.Location = new System.Drawing.Point(212, 2);
			this.btnDeleteGroup.Name = "btnDeleteGroup";
			this.btnDeleteGroup.Size = new System.Drawing.Size(25, 23);
			this.btnDeleteGroup.TabIndex = 3;
			this.btnDeleteGroup.Text = "×";
			this.btnDeleteGroup.UseVisualStyleBackColor = true;
			this.btnDeleteGroup.Click += new System.EventHandler(this.btnDeleteGroup_Click);
			// 
			// cbLogicalOperator
			// 
			this.cbLogicalOperator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbLogicalOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLogicalOperator.FormattingEnabled = true;
			this.cbLogicalOperator.Items.AddRange(new object[] {
            "platí všechny současně (AND)",
            "platí alespoň jedna podmínka (OR)"});
			this.cbLogicalOperator.Location = new System.Drawing.Point(2, 2);
			this.cbLogicalOperator.Name = "cbLogicalOperator";
			this.cbLogicalOperator.Size = new System.Drawing.Size(204, 21);
			this.cbLogicalOperator.TabIndex = 0;
			this.cbLogicalOperator.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbLogicalOperator_Format);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.treeView1);
			this.panelTop.Controls.Add(this.splitter1);
			this.panelTop.Controls.Add(this.panel1);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(394, 200);
			this.panelTop.TabIndex = 4;
			// 
			// treeView1
			// 
			this.treeView1.AllowDrop = true;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.HideSelection = false;
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.Name = "treeView1";
			treeNode1.ForeColor = System.Drawing.Color.Silver;
			treeNode1.Name = "Node1";
			treeNode1.Text = "Nová podmínka";
			treeNode2.Name = "RootNode";
			treeNode2.Text = "AND-musí platit vše";
			this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode2});
			this.treeView1.Size = new System.Drawing.Size(241, 200);
			this.treeView1.TabIndex = 3;
			this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			this.treeView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
			this.treeView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
			this.treeView1.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView1_DragOver);
			this.treeView1.DragLeave += new System.EventHandler(this.treeView1_DragLeave);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter1.Location = new System.Drawing.Point(241, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 200);
			this.splitter1.TabIndex = 5;
			this.splitter1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnAddNOT);
			this.panel1.Controls.Add(this.btnAddAND);
			this.panel1.Controls.Add(this.btnAddOr);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel1.Location = new System.Drawing.Point(244, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(150, 200);
			this.panel1.TabIndex = 4;
			// 
			// btnAddNOT
			// 
			this.btnAddNOT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddNOT.Location = new System.Drawing.Point(5, 69);
			this.btnAddNOT.Name = "btnAddNOT";
			this.btnAddNOT.Size = new System.Drawing.Size(138, 23);
			this.btnAddNOT.TabIndex = 3;
			this.btnAddNOT.Text = "Přidat skupinu NOT";
			this.btnAddNOT.UseVisualStyleBackColor = true;
			this.btnAddNOT.Click += new System.EventHandler(this.button4_Click);
			// 
			// btnAddAND
			// 
			this.btnAddAND.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddAND.Location = new System.Drawing.Point(5, 42);
			this.btnAddAND.Name = "btnAddAND";
			this.btnAddAND.Size = new System.Drawing.Size(138, 23);
			this.btnAddAND.TabIndex = 2;
			this.btnAddAND.Text = "Přidat skupinu AND";
			this.btnAddAND.UseVisualStyleBackColor = true;
			this.btnAddAND.Click += new System.EventHandler(this.btnAddAND_Click);
			// 
			// btnAddOr
			// 
			this.btnAddOr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddOr.Location = new System.Drawing.Point(5, 15);
			this.btnAddOr.Name = "btnAddOr";
			this.btnAddOr.Size = new System.Drawing.Size(138, 23);
			this.btnAddOr.TabIndex = 1;
			this.btnAddOr.Text = "Přidat skupinu OR";
			this.btnAddOr.UseVisualStyleBackColor = true;
			this.btnAddOr.Click += new System.EventHandler(this.btnAddOr_Click);
			// 
			// ConditionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.panelBottom);
			this.Name = "ConditionsControl";
			this.Size = new System.Drawing.Size(394, 240);
			this.panelBottom.ResumeLayout(false);
			this.pnlCondition.ResumeLayout(false);
			this.pnlCondition.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.eNumValue)).EndInit();
			this.pnlLogicalOperator.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel pnlLogicalOperator;
		private Quaretix.InShop.Designer.GUI.Components.PKComboBox cbLogicalOperator;
		private System.Windows.Forms.Panel pnlCondition;
		private System.Windows.Forms.TextBox eValue;
		private Quaretix.InShop.Designer.GUI.Components.PKComboBox cbOperator;
		private Quaretix.InShop.Designer.GUI.Components.PKNullComboBox cbField;
		private System.Windows.Forms.Button btnDeleteCondition;
		private System.Windows.Forms.Button btnAddOr;
		private System.Windows.Forms.Button btnAddAND;
		private System.Windows.Forms.Button btnAddNOT;
		private System.Windows.Forms.Button btnDeleteGroup;
		private System.Windows.Forms.NumericUpDown eNumValue;
		private Quaretix.InShop.Designer.GUI.Components.PKComboBox cbChar;
	}
}
