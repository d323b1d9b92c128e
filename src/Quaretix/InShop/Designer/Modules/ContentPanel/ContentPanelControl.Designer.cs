namespace Quaretix.InShop.Designer.Modules.ContentPanel
{
    partial class ContentPanelControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContentPanelControl));
            this.ilImages = new System.Windows.Forms.ImageList(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.avGradientPanel1 = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ltvResult = new System.Windows.Forms.ListView();
            this.tvModules = new Quaretix.InShop.Designer.Modules.ContentPanel.ContentPanelControl.MyTreeView();
            this.avThinPanelFavorite = new Quaretix.InShop.Designer.GUI.Components.AVThinPanel();
            this.ltvFavorite = new System.Windows.Forms.ListView();
            this.avThinPanel1 = new Quaretix.InShop.Designer.GUI.Components.AVThinPanel();
            this.btnHistoryForward = new System.Windows.Forms.Button();
            this.btnHistoryBack = new System.Windows.Forms.Button();
            this.btnGoHome = new System.Windows.Forms.Button();
            this.btnClearSearch = new System.Windows.Forms.Button();
            this.pbSearch = new System.Windows.Forms.PictureBox();
            this.txbSearch = new System.Windows.Forms.TextBox();
            this.toolTip1 = new Quaretix.InShop.Designer.GUI.Components.MKToolTip();
            this.avGradientPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.avThinPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearch)).BeginInit();
            this.SuspendLayout();
            // 
            // ilImages
            // 
            this.ilImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilImages.ImageStream")));
            this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ilImages.Images.SetKeyName(0, "item.png");
            this.ilImages.Images.SetKeyName(1, "kostka.png");
            this.ilImages.Images.SetKeyName(2, "asterisk_red.png");
            // 
            // toolTip2
            // 
            this.toolTip2.AutomaticDelay = 1000;
            this.toolTip2.AutoPopDelay = 10000;
            this.toolTip2.InitialDelay = 1000;
            this.toolTip2.ReshowDelay = 1000;
            // 
            // avGradientPanel1
            // 
            this.avGradientPanel1.AllowDrop = true;
            this.avGradientPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.avGradientPanel1.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.TopLeft;
            this.avGradientPanel1.BackgroundImageEnabled = false;
            this.avGradientPanel1.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.avGradientPanel1.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.avGradientPanel1.Controls.Add(this.splitContainer1);
            this.avGradientPanel1.Controls.Add(this.avThinPanel1);
            this.avGradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.avGradientPanel1.DoubleBufferedEnabled = true;
            this.avGradientPanel1.DrawBottomLine = true;
            this.avGradientPanel1.DrawGradient = false;
            this.avGradientPanel1.DrawLeftLine = true;
            this.avGradientPanel1.DrawRightLine = true;
            this.avGradientPanel1.DrawTopLine = true;
            this.avGradientPanel1.FrameBottomColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameLeftColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameRightColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameTopColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.GradientAngle = 90F;
            this.avGradientPanel1.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
            this.avGradientPanel1.Image = null;
            this.avGradientPanel1.ImageXPos = 4;
            this.avGradientPanel1.ImageYPos = 3;
            this.avGradientPanel1.InnerMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.avGradientPanel1.Name = "avGradientPanel1";
            this.avGradientPanel1.Resizable = false;
            this.avGradientPanel1.Size = new System.Drawing.Size(301, 545);
            this.avGradientPanel1.TabIndex = 0;
            this.avGradientPanel1.Text = "avGradientPanel1";
            this.avGradientPanel1.TextMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel1.ThemesEnabled = true;
            this.avGradientPanel1.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            this.avGradientPanel1.Leave += new System.EventHandler(this.avGradientPanel1_Leave);
            // 
            // splitContainer1
            // 
            this.splitContainer1.AllowDrop = true;
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(1, 43);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AllowDrop = true;
            this.splitContainer1.Panel1.Controls.Add(this.ltvResult);
            this.splitContainer1.Panel1.Controls.Add(this.tvModules);
            this.splitContainer1.Panel1MinSize = 250;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AllowDrop = true;
            this.splitContainer1.Panel2.Controls.Add(this.avThinPanelFavorite);
            this.splitContainer1.Panel2.Controls.Add(this.ltvFavorite);
            this.splitContainer1.Panel2MinSize = 50;
            this.splitContainer1.Size = new System.Drawing.Size(299, 499);
            this.splitContainer1.SplitterDistance = 250;
            this.splitContainer1.TabIndex = 4;
            // 
            // ltvResult
            // 
            this.ltvResult.AllowDrop = true;
            this.ltvResult.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ltvResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ltvResult.Location = new System.Drawing.Point(0, 0);
            this.ltvResult.MinimumSize = new System.Drawing.Size(0, 200);
            this.ltvResult.MultiSelect = false;
            this.ltvResult.Name = "ltvResult";
            this.ltvResult.Size = new System.Drawing.Size(299, 250);
            this.ltvResult.SmallImageList = this.ilImages;
            this.ltvResult.TabIndex = 3;
            this.ltvResult.UseCompatibleStateImageBehavior = false;
            this.ltvResult.View = System.Windows.Forms.View.List;
            this.ltvResult.Visible = false;
            this.ltvResult.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ltvResult_KeyDown);
            this.ltvResult.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ltvResult_MouseDoubleClick);
            this.ltvResult.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ltvResult_MouseMove);
            // 
            // tvModules
            // 
            this.tvModules.AllowDrop = true;
            this.tvModules.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvModules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvModules.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.tvModules.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tvModules.HotTrackColor = System.Drawing.SystemColors.ButtonFace;
            this.tvModules.HotTracking = true;
            this.tvModules.ImageIndex = 0;
            this.tvModules.ImageList = this.ilImages;
            this.tvModules.ItemHeight = 24;
            this.tvModules.Location = new System.Drawing.Point(0, 0);
            this.tvModules.Name = "tvModules";
            this.tvModules.SelectedColor = System.Drawing.SystemColors.Highlight;
            this.tvModules.SelectedImageIndex = 0;
            this.tvModules.ShowLines = false;
            this.tvModules.Size = new System.Drawing.Size(299, 250);
            this.tvModules.TabIndex = 0;
            this.tvModules.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvModules_ItemDrag);
            this.tvModules.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvModules_AfterSelect);
            this.tvModules.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvModules_KeyDown);
            this.tvModules.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tvModules_KeyPress);
            this.tvModules.MouseHover += new System.EventHandler(this.tvModules_MouseHover);
            this.tvModules.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tvModules_MouseMove);
            // 
            // avThinPanelFavorite
            // 
            this.avThinPanelFavorite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.avThinPanelFavorite.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.TopLeft;
            this.avThinPanelFavorite.BackgroundImageEnabled = false;
            this.avThinPanelFavorite.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.avThinPanelFavorite.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.avThinPanelFavorite.DoubleBufferedEnabled = true;
            this.avThinPanelFavorite.DrawBottomLine = true;
            this.avThinPanelFavorite.DrawGradient = true;
            this.avThinPanelFavorite.DrawLeftLine = false;
            this.avThinPanelFavorite.DrawRightLine = false;
            this.avThinPanelFavorite.DrawTopLine = true;
            this.avThinPanelFavorite.FrameBottomColor = System.Drawing.SystemColors.ControlDarkDark;
            this.avThinPanelFavorite.FrameLeftColor = System.Drawing.SystemColors.ControlDarkDark;
            this.avThinPanelFavorite.FrameRightColor = System.Drawing.SystemColors.ControlDarkDark;
            this.avThinPanelFavorite.FrameTopColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
            this.avThinPanelFavorite.GradientAngle = 90F;
            this.avThinPanelFavorite.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.avThinPanelFavorite.Image = null;
            this.avThinPanelFavorite.ImageXPos = 4;
            this.avThinPanelFavorite.ImageYPos = 3;
            this.avThinPanelFavorite.InnerMargin = new System.Windows.Forms.Padding(0);
            this.avThinPanelFavorite.Location = new System.Drawing.Point(0, 0);
            this.avThinPanelFavorite.Name = "avThinPanelFavorite";
            this.avThinPanelFavorite.Resizable = false;
            this.avThinPanelFavorite.Size = new System.Drawing.Size(299, 25);
            this.avThinPanelFavorite.TabIndex = 2;
            this.avThinPanelFavorite.Text = " Favorite";
            this.avThinPanelFavorite.TextMargin = new System.Windows.Forms.Padding(0);
            this.avThinPanelFavorite.ThemesEnabled = true;
            this.avThinPanelFavorite.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // ltvFavorite
            // 
            this.ltvFavorite.AllowColumnReorder = true;
            this.ltvFavorite.AllowDrop = true;
            this.ltvFavorite.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ltvFavorite.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ltvFavorite.Location = new System.Drawing.Point(2, 33);
            this.ltvFavorite.Name = "ltvFavorite";
            this.ltvFavorite.Size = new System.Drawing.Size(294, 209);
            this.ltvFavorite.SmallImageList = this.ilImages;
            this.ltvFavorite.TabIndex = 0;
            this.ltvFavorite.UseCompatibleStateImageBehavior = false;
            this.ltvFavorite.View = System.Windows.Forms.View.List;
            this.ltvFavorite.DragDrop += new System.Windows.Forms.DragEventHandler(this.ltvFavorite_DragDrop);
            this.ltvFavorite.DragEnter += new System.Windows.Forms.DragEventHandler(this.ltvFavorite_DragEnter);
            this.ltvFavorite.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ltvFavorite_MouseDoubleClick);
            this.ltvFavorite.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ltvResult_MouseMove);
            // 
            // avThinPanel1
            // 
            this.avThinPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.avThinPanel1.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.TopLeft;
            this.avThinPanel1.BackgroundImageEnabled = false;
            this.avThinPanel1.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.avThinPanel1.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.avThinPanel1.Controls.Add(this.btnHistoryForward);
            this.avThinPanel1.Controls.Add(this.btnHistoryBack);
            this.avThinPanel1.Controls.Add(this.btnGoHome);
            this.avThinPanel1.Controls.Add(this.btnClearSearch);
            this.avThinPanel1.Controls.Add(this.pbSearch);
            this.avThinPanel1.Controls.Add(this.txbSearch);
            this.avThinPanel1.DoubleBufferedEnabled = true;
            this.avThinPanel1.DrawBottomLine = true;
            this.avThinPanel1.DrawGradient = true;
            this.avThinPanel1.DrawLeftLine = false;
            this.avThinPanel1.DrawRightLine = false;
            this.avThinPanel1.DrawTopLine = true;
            this.avThinPanel1.FrameBottomColor = System.Drawing.SystemColors.ControlDarkDark;
            this.avThinPanel1.FrameLeftColor = System.Drawing.SystemColors.ControlDarkDark;
            this.avThinPanel1.FrameRightColor = System.Drawing.SystemColors.ControlDarkDark;
            this.avThinPanel1.FrameTopColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
            this.avThinPanel1.GradientAngle = 90F;
            this.avThinPanel1.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.avThinPanel1.Image = null;
            this.avThinPanel1.ImageXPos = 4;
            this.avThinPanel1.ImageYPos = 3;
            this.avThinPanel1.InnerMargin = new System.Windows.Forms.Padding(0);
            this.avThinPanel1.Location = new System.Drawing.Point(1, 0);
            this.avThinPanel1.Name = "avThinPanel1";
            this.avThinPanel1.Resizable = false;
            this.avThinPanel1.Size = new System.Drawing.Size(299, 37);
            this.avThinPanel1.TabIndex = 1;
            this.avThinPanel1.Text = " ";
            this.avThinPanel1.TextMargin = new System.Windows.Forms.Padding(0);
            this.avThinPanel1.ThemesEnabled = true;
            this.avThinPanel1.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // btnHistoryForward
            // 
            this.btnHistoryForward.BackColor = System.Drawing.Color.Transparent;
            this.btnHistoryForward.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btnHistoryForward.FlatAppearance.BorderSize = 0;
            this.btnHistoryForward.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSkyBlue;
            this.btnHistoryForward.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHistoryForward.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.arrow_right;
            this.btnHistoryForward.Location = new System.Drawing.Point(49, 6);
            this.btnHistoryForward.Name = "btnHistoryForward";
            this.btnHistoryForward.Size = new System.Drawing.Size(25, 25);
            this.btnHistoryForward.TabIndex = 8;
            this.btnHistoryForward.UseVisualStyleBackColor = false;
            this.btnHistoryForward.Click += new System.EventHandler(this.btnHistoryForward_Click);
            // 
            // btnHistoryBack
            // 
            this.btnHistoryBack.BackColor = System.Drawing.Color.Transparent;
            this.btnHistoryBack.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btnHistoryBack.FlatAppearance.BorderSize = 0;
            this.btnHistoryBack.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSkyBlue;
            this.btnHistoryBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHistoryBack.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.arrow_left;
            this.btnHistoryBack.Location = new System.Drawing.Point(25, 6);
            this.btnHistoryBack.Name = "btnHistoryBack";
            this.btnHistoryBack.Size = new System.Drawing.Size(25, 25);
            this.btnHistoryBack.TabIndex = 7;
            this.btnHistoryBack.UseVisualStyleBackColor = false;
            this.btnHistoryBack.Click += new System.EventHandler(this.btnHistoryBack_Click);
            // 
            // btnGoHome
            // 
            this.btnGoHome.BackColor = System.Drawing.Color.Transparent;
            this.btnGoHome.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btnGoHome.FlatAppearance.BorderSize = 0;
            this.btnGoHome.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSkyBlue;
            this.btnGoHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGoHome.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.home_16x16;
            this.btnGoHome.Location = new System.Drawing.Point(1, 6);
            this.btnGoHome.Name = "btnGoHome";
            this.btnGoHome.Size = new System.Drawing.Size(25, 25);
            this.btnGoHome.TabIndex = 6;
            this.btnGoHome.UseVisualStyleBackColor = false;
            this.btnGoHome.Click += new System.EventHandler(this.btnGoHome_Click);
            // 
            // btnClearSearch
            // 
            this.btnClearSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearSearch.BackColor = System.Drawing.Color.Transparent;
            this.btnClearSearch.BackgroundImage = global::Quaretix.InShop.Designer.Modules.Properties.Resources.close_red_8x8;
            this.btnClearSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnClearSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btnClearSearch.FlatAppearance.BorderSize = 0;
            this.btnClearSearch.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PaleTurquoise;
            this.btnClearSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearSearch.Location = new System.Drawing.Point(277, 11);
            this.btnClearSearch.Margin = new System.Windows.Forms.Padding(0);
            this.btnClearSearch.Name = "btnClearSearch";
            this.btnClearSearch.Size = new System.Drawing.Size(16, 16);
            this.btnClearSearch.TabIndex = 5;
            this.btnClearSearch.UseVisualStyleBackColor = false;
            this.btnClearSearch.Visible = false;
            this.btnClearSearch.Click += new System.EventHandler(this.btnClearSearch_Click);
            // 
            // pbSearch
            // 
            this.pbSearch.BackColor = System.Drawing.Color.Transparent;
            this.pbSearch.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.Search;
            this.pbSearch.Location = new System.Drawing.Point(78, 9);
            this.pbSearch.Name = "pbSearch";
            this.pbSearch.Size = new System.Drawing.Size(21, 20);
            this.pbSearch.TabIndex = 4;
            this.pbSearch.TabStop = false;
            // 
            // txbSearch
            // 
            this.txbSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txbSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txbSearch.ForeColor = System.Drawing.Color.DimGray;
            this.txbSearch.Location = new System.Drawing.Point(101, 8);
            this.txbSearch.Name = "txbSearch";
            this.txbSearch.Size = new System.Drawing.Size(195, 21);
            this.txbSearch.TabIndex = 2;
            this.toolTip1.SetToolTip(this.txbSearch, "Hledat v agendách (Ctrl+F)");
            this.txbSearch.TextChanged += new System.EventHandler(this.txbSearch_TextChanged);
            this.txbSearch.Enter += new System.EventHandler(this.txbSearch_Enter);
            this.txbSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txbSearch_KeyDown);
            // 
            // toolTip1
            // 
            this.toolTip1.AdjustSize = true;
            this.toolTip1.AutomaticDelay = 1000;
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.Image = null;
            this.toolTip1.InitialDelay = 1000;
            this.toolTip1.OwnerDraw = true;
            this.toolTip1.ReshowDelay = 1000;
            this.toolTip1.ShowAlways = true;
            this.toolTip1.TitleColor = System.Drawing.Color.Empty;
            this.toolTip1.TitleFontSize = 10F;
            // 
            // ContentPanelControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.avGradientPanel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "ContentPanelControl";
            this.Size = new System.Drawing.Size(301, 545);
            this.Leave += new System.EventHandler(this.ContentPanelControl_Leave);
            this.avGradientPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.avThinPanel1.ResumeLayout(false);
            this.avThinPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearch)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList ilImages;
        private GUI.Components.AVGradientPanel avGradientPanel1;
        private GUI.Components.AVThinPanel avThinPanel1;
        private MyTreeView tvModules;
        private System.Windows.Forms.TextBox txbSearch;
        private System.Windows.Forms.ListView ltvResult;
        private System.Windows.Forms.PictureBox pbSearch;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView ltvFavorite;
        private GUI.Components.AVThinPanel avThinPanelFavorite;
        private GUI.Components.MKToolTip toolTip1;
        private System.Windows.Forms.Button btnClearSearch;
        private System.Windows.Forms.Button btnGoHome;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.Button btnHistoryBack;
        private System.Windows.Forms.Button btnHistoryForward;



    }
}
