using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
    partial class ProductFullDetail
    {
        private System.ComponentModel.IContainer components = null;

        private Panel pnlClientArea;
        private Panel pnlFirstLine;
        private Panel pnlParamsContainer;
        private GroupBox gpParameters;
        private AVLabeledEdit leCode;
        private AVLabeledEdit leName;
        private AVLabeledEdit leManufacturer;
        private AVLabeledEdit leType;
        private AVLabeledEdit leAddedOn;
        private AVLabeledEdit leChanedOn;
        private Button btnMoreParameters;
        private GroupBox gpKeywords;
        private TextBox tbKeywords;
        private GroupBox gpCategories;
        private ListBox lbCategories;
        private ImageList ilImages;

        private Panel pnlPicture;
        private GroupBox gpPictures;
        private ImageListBox imageListBox;

        private Panel pnlDescriptionsRow;
        private Panel pnlDescription;
        private GroupBox gpDescription;
        private TextBox tbDescription;
        private GroupBox gpEnhancedDescription;
        private TextBox tbEnhancedDescription;

        private Panel pnlPricesRow;
        private Panel pnlPricesContainer;
        private GroupBox gpPrices;
        private ToolStrip tsPriceLists;
        private ToolStripLabel lblCurrency;
        private ToolStripComboBox cbCurrencies;
        private ListView lvPrices;
        private GroupBox gpProductsConstraints;
        private ToolStrip tsRelations;
        private ToolStripLabel lblRelations;
        private ToolStripComboBox cbRelations;
        private ListView lvRelations;

        private Panel pnlPropertiesRow;
        private Panel pnlPropertiesContainer;
        private GroupBox gpProperties;
        private ListView lvParameters;
        private GroupBox gpFlags;
        private ListBox lbFlags;
        private GroupBox gpPostage;
        private AVLabeledEdit leWeight;
        private AVLabeledEdit leDeliveryTime;

        private Button btnResizeFirstLine;
        private Button btnResizePicture;
        private Button btnResizeDescriptions;
        private Button btnResizePrices;
        private Button btnResizeProperties;
        private PictureBox picEditCommonProperties;
        private PictureBox picEditKeyWords;
        private PictureBox picEditCategories;
        private PictureBox picEditPictures;
        private PictureBox picEditDescription;
        private PictureBox picEditLongDescription;
        private PictureBox picEditPrices;
        private PictureBox picEditRelations;
        private PictureBox picEditProperties;
        private PictureBox picEditFlags;
        private PictureBox picEditPost;

        private Timer timer1;
        private ToolTip toolTip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Plain layout: the first line (parameters, keywords, categories) and the rows of groups
        /// are docked to the top of the client area; the left group of each row takes half its
        /// width (pnlClientArea_Resize).
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new Timer(this.components);
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.toolTip = new ToolTip(this.components);
            this.ilImages = new ImageList(this.components);
            this.ilImages.ImageSize = new System.Drawing.Size(16, 16);
            this.ilImages.Images.Add(Properties.Resources.folder);
            this.ilImages.Images.Add(Properties.Resources.folder_bw);
            this.SuspendLayout();

            this.pnlClientArea = new Panel();
            this.pnlClientArea.Name = "pnlClientArea";
            this.pnlClientArea.Dock = DockStyle.Fill;
            this.pnlClientArea.AutoScroll = true;
            this.pnlClientArea.Resize += new System.EventHandler(this.pnlClientArea_Resize);

            // first line: parameters and keywords | categories
            this.leCode = NewEdit("leCode");
            this.leName = NewEdit("leName");
            this.leManufacturer = NewEdit("leManufacturer");
            this.leType = NewEdit("leType");
            this.leAddedOn = NewEdit("leAddedOn");
            this.leChanedOn = NewEdit("leChanedOn");
            this.btnMoreParameters = new Button();
            this.btnMoreParameters.Name = "btnMoreParameters";
            this.btnMoreParameters.Size = new System.Drawing.Size(14, 14);
            this.btnMoreParameters.BackgroundImageLayout = ImageLayout.Center;
            this.btnMoreParameters.Click += new System.EventHandler(this.btnMoreParameters_Click);
            this.gpParameters = NewGroup("gpParameters", out this.picEditCommonProperties, "picEditCommonProperties", out this.btnResizeFirstLine, "btnResizeFirstLine");
            this.gpParameters.Dock = DockStyle.Fill;
            this.gpParameters.DoubleClick += new System.EventHandler(this.gpParameters_DoubleClick);
            this.btnResizeFirstLine.Click += new System.EventHandler(this.btnResizeFirstLine_Click);
            int top = 18;
            foreach (AVLabeledEdit edit in new AVLabeledEdit[] { leCode, leName, leManufacturer, leType, leAddedOn, leChanedOn })
            {
                edit.Location = new System.Drawing.Point(8, top);
                edit.Width = 260;
                edit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                this.gpParameters.Controls.Add(edit);
                top += 26;
            }
            this.btnMoreParameters.Location = new System.Drawing.Point(272, leType.Top);
            this.gpParameters.Controls.Add(this.btnMoreParameters);
            this.tbKeywords = new TextBox();
            this.tbKeywords.Name = "tbKeywords";
            this.tbKeywords.ReadOnly = true;
            this.tbKeywords.Dock = DockStyle.Fill;
            this.gpKeywords = NewGroup("gpKeywords", out this.picEditKeyWords, "picEditKeyWords");
            this.gpKeywords.Dock = DockStyle.Bottom;
            this.gpKeywords.Height = 44;
            this.gpKeywords.Controls.Add(this.tbKeywords);
            this.pnlParamsContainer = new Panel();
            this.pnlParamsContainer.Name = "pnlParamsContainer";
            this.pnlParamsContainer.Dock = DockStyle.Left;
            this.pnlParamsContainer.Controls.Add(this.gpParameters);
            this.pnlParamsContainer.Controls.Add(this.gpKeywords);
            this.lbCategories = new ListBox();
            this.lbCategories.Name = "lbCategories";
            this.lbCategories.Dock = DockStyle.Fill;
            this.lbCategories.DrawMode = DrawMode.OwnerDrawFixed;
            this.lbCategories.ItemHeight = 17;
            this.lbCategories.DrawItem += new DrawItemEventHandler(this.lbCategories_DrawItem);
            this.lbCategories.MouseMove += new MouseEventHandler(this.lbCategories_MouseMove);
            this.lbCategories.SizeChanged += new System.EventHandler(this.lbCategories_SizeChanged);
            this.gpCategories = NewGroup("gpCategories", out this.picEditCategories, "picEditCategories");
            this.gpCategories.Dock = DockStyle.Fill;
            this.gpCategories.Controls.Add(this.lbCategories);
            this.gpCategories.DoubleClick += new System.EventHandler(this.gpCategories_DoubleClick);
            this.pnlFirstLine = NewRow("pnlFirstLine", this.pnlParamsContainer, this.gpCategories);

            // pictures
            this.imageListBox = new ImageListBox();
            this.imageListBox.Name = "imageListBox";
            this.imageListBox.Dock = DockStyle.Fill;
            this.imageListBox.MouseImageClick += new ImageListBox.OnMouseImageClick(this.imageListBox_MouseImageClick);
            this.imageListBox.OnThumbnailGenerated += new System.EventHandler(this.imageListBox_OnThumbnailGenerated);
            this.gpPictures = NewGroup("gpPictures", out this.picEditPictures, "picEditPictures", out this.btnResizePicture, "btnResizePicture");
            this.gpPictures.Dock = DockStyle.Fill;
            this.gpPictures.Controls.Add(this.imageListBox);
            this.gpPictures.DoubleClick += new System.EventHandler(this.gpPictures_DoubleClick);
            this.btnResizePicture.Click += new System.EventHandler(this.btnResizePicture_Click);
            this.pnlPicture = NewRow("pnlPicture", null, this.gpPictures);

            // descriptions
            this.tbDescription = NewTextView("tbDescription");
            this.gpDescription = NewGroup("gpDescription", out this.picEditDescription, "picEditDescription", out this.btnResizeDescriptions, "btnResizeDescriptions");
            this.gpDescription.Dock = DockStyle.Fill;
            this.gpDescription.Controls.Add(this.tbDescription);
            this.gpDescription.DoubleClick += new System.EventHandler(this.gpDescription_DoubleClick);
            this.btnResizeDescriptions.Click += new System.EventHandler(this.btnResizeDescriptions_Click);
            this.pnlDescription = new Panel();
            this.pnlDescription.Name = "pnlDescription";
            this.pnlDescription.Dock = DockStyle.Left;
            this.pnlDescription.Controls.Add(this.gpDescription);
            this.tbEnhancedDescription = NewTextView("tbEnhancedDescription");
            this.gpEnhancedDescription = NewGroup("gpEnhancedDescription", out this.picEditLongDescription, "picEditLongDescription");
            this.gpEnhancedDescription.Dock = DockStyle.Fill;
            this.gpEnhancedDescription.Controls.Add(this.tbEnhancedDescription);
            this.gpEnhancedDescription.DoubleClick += new System.EventHandler(this.gpEnhancedDescription_DoubleClick);
            this.pnlDescriptionsRow = NewRow("pnlDescriptionsRow", this.pnlDescription, this.gpEnhancedDescription);

            // prices | relations
            this.lblCurrency = new ToolStripLabel();
            this.lblCurrency.Name = "lblCurrency";
            this.cbCurrencies = new ToolStripComboBox();
            this.cbCurrencies.Name = "cbCurrencies";
            this.cbCurrencies.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCurrencies.SelectedIndexChanged += new System.EventHandler(this.cbCurrencies_SelectedIndexChanged);
            this.tsPriceLists = new ToolStrip(this.lblCurrency, this.cbCurrencies);
            this.tsPriceLists.Name = "tsPriceLists";
            this.tsPriceLists.GripStyle = ToolStripGripStyle.Hidden;
            this.tsPriceLists.Resize += new System.EventHandler(this.tsPriceLists_Resize);
            this.lvPrices = NewListView("lvPrices", 3);
            this.gpPrices = NewGroup("gpPrices", out this.picEditPrices, "picEditPrices", out this.btnResizePrices, "btnResizePrices");
            this.gpPrices.Dock = DockStyle.Fill;
            this.gpPrices.Controls.Add(this.lvPrices);
            this.gpPrices.Controls.Add(this.tsPriceLists);
            this.gpPrices.DoubleClick += new System.EventHandler(this.gpPrices_DoubleClick);
            this.btnResizePrices.Click += new System.EventHandler(this.btnResizePrices_Click);
            this.pnlPricesContainer = new Panel();
            this.pnlPricesContainer.Name = "pnlPricesContainer";
            this.pnlPricesContainer.Dock = DockStyle.Left;
            this.pnlPricesContainer.Controls.Add(this.gpPrices);
            this.lblRelations = new ToolStripLabel();
            this.lblRelations.Name = "lblRelations";
            this.cbRelations = new ToolStripComboBox();
            this.cbRelations.Name = "cbRelations";
            this.cbRelations.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbRelations.SelectedIndexChanged += new System.EventHandler(this.cbRelations_SelectedIndexChanged);
            this.tsRelations = new ToolStrip(this.lblRelations, this.cbRelations);
            this.tsRelations.Name = "tsRelations";
            this.tsRelations.GripStyle = ToolStripGripStyle.Hidden;
            this.tsRelations.Resize += new System.EventHandler(this.tsRelations_Resize);
            this.lvRelations = NewListView("lvRelations", 2);
            this.gpProductsConstraints = NewGroup("gpProductsConstraints", out this.picEditRelations, "picEditRelations");
            this.gpProductsConstraints.Dock = DockStyle.Fill;
            this.gpProductsConstraints.Controls.Add(this.lvRelations);
            this.gpProductsConstraints.Controls.Add(this.tsRelations);
            this.gpProductsConstraints.DoubleClick += new System.EventHandler(this.gpProductsConstraints_DoubleClick);
            this.pnlPricesRow = NewRow("pnlPricesRow", this.pnlPricesContainer, this.gpProductsConstraints);

            // properties and flags | postage
            this.lvParameters = NewListView("lvParameters", 2);
            this.gpProperties = NewGroup("gpProperties", out this.picEditProperties, "picEditProperties", out this.btnResizeProperties, "btnResizeProperties");
            this.gpProperties.Dock = DockStyle.Fill;
            this.gpProperties.Controls.Add(this.lvParameters);
            this.gpProperties.DoubleClick += new System.EventHandler(this.gpProperties_DoubleClick);
            this.btnResizeProperties.Click += new System.EventHandler(this.btnResizeProperties_Click);
            this.lbFlags = new ListBox();
            this.lbFlags.Name = "lbFlags";
            this.lbFlags.Dock = DockStyle.Fill;
            this.gpFlags = NewGroup("gpFlags", out this.picEditFlags, "picEditFlags");
            this.gpFlags.Dock = DockStyle.Bottom;
            this.gpFlags.Height = 90;
            this.gpFlags.Controls.Add(this.lbFlags);
            this.pnlPropertiesContainer = new Panel();
            this.pnlPropertiesContainer.Name = "pnlPropertiesContainer";
            this.pnlPropertiesContainer.Dock = DockStyle.Left;
            this.pnlPropertiesContainer.Controls.Add(this.gpProperties);
            this.pnlPropertiesContainer.Controls.Add(this.gpFlags);
            this.leWeight = NewEdit("leWeight");
            this.leDeliveryTime = NewEdit("leDeliveryTime");
            this.gpPostage = NewGroup("gpPostage", out this.picEditPost, "picEditPost");
            this.gpPostage.Dock = DockStyle.Fill;
            this.leWeight.Location = new System.Drawing.Point(8, 18);
            this.leDeliveryTime.Location = new System.Drawing.Point(8, 44);
            this.gpPostage.Controls.Add(this.leWeight);
            this.gpPostage.Controls.Add(this.leDeliveryTime);
            this.gpPostage.DoubleClick += new System.EventHandler(this.gpPostage_DoubleClick);
            this.pnlPropertiesRow = NewRow("pnlPropertiesRow", this.pnlPropertiesContainer, this.gpPostage);

            // rows docked to the top: the last added stands highest
            this.pnlClientArea.Controls.Add(this.pnlPropertiesRow);
            this.pnlClientArea.Controls.Add(this.pnlPricesRow);
            this.pnlClientArea.Controls.Add(this.pnlDescriptionsRow);
            this.pnlClientArea.Controls.Add(this.pnlPicture);
            this.pnlClientArea.Controls.Add(this.pnlFirstLine);

            this.Controls.Add(this.pnlClientArea);
            this.Name = "ProductFullDetail";
            this.Size = new System.Drawing.Size(640, 800);
            this.ResumeLayout(false);
        }

        private static AVLabeledEdit NewEdit(string name)
        {
            AVLabeledEdit edit = new AVLabeledEdit();
            edit.Name = name;
            edit.ReadOnly = true;
            edit.Width = 260;
            return edit;
        }

        private static TextBox NewTextView(string name)
        {
            TextBox text = new TextBox();
            text.Name = name;
            text.Multiline = true;
            text.ReadOnly = true;
            text.ScrollBars = ScrollBars.Vertical;
            text.Dock = DockStyle.Fill;
            return text;
        }

        private static ListView NewListView(string name, int columns)
        {
            ListView list = new ListView();
            list.Name = name;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.HeaderStyle = ColumnHeaderStyle.None;
            list.Dock = DockStyle.Fill;
            for (int i = 0; i < columns; i++)
                list.Columns.Add(string.Empty, i == 0 ? 160 : 90);
            return list;
        }

        private GroupBox NewGroup(string name, out PictureBox picEdit, string picName)
        {
            GroupBox group = new GroupBox();
            group.Name = name;
            group.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
            picEdit = new PictureBox();
            picEdit.Name = picName;
            picEdit.Size = new System.Drawing.Size(16, 16);
            picEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            picEdit.Location = new System.Drawing.Point(group.Width - 20, 0);
            picEdit.Image = Properties.Resources.editovat_detail_11;
            picEdit.Cursor = Cursors.Hand;
            picEdit.Click += new System.EventHandler(this.picEditPictures_Click);
            picEdit.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
            picEdit.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
            group.Controls.Add(picEdit);
            _gpPanels.Add(group);
            return group;
        }

        private GroupBox NewGroup(string name, out PictureBox picEdit, string picName, out Button btnResize, string btnName)
        {
            GroupBox group = NewGroup(name, out picEdit, picName);
            btnResize = new Button();
            btnResize.Name = btnName;
            btnResize.Size = new System.Drawing.Size(16, 16);
            btnResize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnResize.Location = new System.Drawing.Point(group.Width - 40, 0);
            btnResize.Text = "\u2195";
            group.Controls.Add(btnResize);
            return group;
        }

        /// <summary>
        /// A row of the detail: the left part (half the width) and the part filling the rest, with
        /// the buttons moving the row up and down (shown while the mouse is over it).
        /// </summary>
        private Panel NewRow(string name, Control left, Control fill)
        {
            Panel row = new Panel();
            row.Name = name;
            row.Dock = DockStyle.Top;
            row.Height = 160;
            row.MouseEnter += new System.EventHandler(this.panel_MouseEnter);
            row.Controls.Add(fill);
            if (left != null)
                row.Controls.Add(left);
            Button btnUp = new Button();
            btnUp.Name = name + "Up";
            btnUp.Text = "\u25B2";
            Button btnDown = new Button();
            btnDown.Name = name + "Down";
            btnDown.Text = "\u25BC";
            foreach (Button button in new Button[] { btnUp, btnDown })
            {
                button.Size = new System.Drawing.Size(16, 16);
                button.Visible = false;
                button.Click += new System.EventHandler(this.btnMoveRow_Click);
                row.Controls.Add(button);
                button.BringToFront();
            }
            btnDown.Top = btnUp.Bottom;
            row.Tag = new Button[] { btnUp, btnDown };
            _movablePanels.Add(row);
            return row;
        }
    }
}
