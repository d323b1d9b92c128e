/*
 * A products screen: a category tree on the left, a products codebook on the right, and a detail
 * panel for the selected product. Picking a category sets the codebook's source level and reloads
 * its data. A grid selection change or a reload request from the codebook redraws the detail
 * panel, which is created on first use. Each constructor runs InitializeComponent, then
 * CreateComponents, then theming, and logs any exception instead of throwing it. LoadSettings
 * restores the left panel width. SaveSettings stores the tree node states, the grid definition and
 * the placement, and it also runs every time the splitter moves.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;

#endregion

namespace Quaretix.InShop.Designer.Modules.Products
{
	public partial class ModuleControl : UserControl
	{
        #region Consts
        #endregion

        #region Attributes
        /// <summary>
        /// Created in CreateComponents and docked to fill categoryControlPanel; its
        /// CategoryTreeView drives the codebook's source level.
        /// </summary>
        private CategoryTreeViewControl categoryTreeViewControl;
        /// <summary>
        /// Hosted in categoryCodebookArea by CodebookHelper.InstantiateCodebook; its
        /// DetailClientArea also holds fullDetail.
        /// </summary>
        private ProductsCodebook productsCodebook;
        /// <summary>
        /// Stays null until ShowProductDetail first runs, and is then reused for every later
        /// selection.
        /// </summary>
        private ProductFullDetail fullDetail;
        private bool _refreshRequired = false;

        /// <summary>
        /// The text has no ';', so Split returns a one-element array holding
        /// "CategoryControlPanel.Width"; LoadSettings passes it to LoadProperties.
        /// </summary>
        private string[] PropertiesToSave = "CategoryControlPanel.Width".Split(';');
        #endregion

        #region Constructors
        /// <summary>
        /// Same as passing true to the other constructor, so the codebook is instantiated with its
        /// data.
        /// </summary>
        public ModuleControl()
        {
            try
            {
                InitializeComponent();
                CreateComponents(dataNeeded: true);
                Quaretix.InShop.Designer.GUI.Components.ThemeColorManager.ThemeForm(this);
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
		}
        /// <summary>
        /// dataNeeded is handed to CodebookHelper.InstantiateCodebook through CreateComponents.
        /// </summary>
        public ModuleControl(bool dataNeeded)
        {
            try
            {
                InitializeComponent();
                CreateComponents(dataNeeded);
                Quaretix.InShop.Designer.GUI.Components.ThemeColorManager.ThemeForm(this);
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }
        #endregion

        #region Properties
        public ProductsCodebook ProductsCodebook
        {
            get
            {
                return this.productsCodebook;
            }
        }
        public ProductFullDetail FullDetail
        {
            get
            {
                return fullDetail;
            }
        }
		public CategoryTreeViewControl CategoryTreeViewControl
		{
			get
			{
				return this.categoryTreeViewControl;
			}
		}

        public bool RefreshRequired
        {
            get
            {
                return _refreshRequired;
            }
            set
            {
                _refreshRequired = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The tree control is built first because the codebook takes its CategoryTreeView and its
        /// initial SourceLevel parameter from it. Any exception is logged, which can leave later
        /// fields unset; SaveSettings and EnsureData check for null for that reason.
        /// </summary>
        void CreateComponents(bool dataNeeded)
		{
			try
			{
                //Create the CategoryTreeViewControl
                this.categoryTreeViewControl = new CategoryTreeViewControl();
                this.categoryControlPanel.Controls.Add(this.categoryTreeViewControl);
                this.categoryTreeViewControl.Dock = DockStyle.Fill;

                this.productsCodebook = new ProductsCodebook();
                this.productsCodebook.OnGridSelectionChanged += new EventHandler(productsCodebook_OnGridSelectionChanged);
                this.productsCodebook.OnReloadDetailNeeded += new EventHandler<ProductsCodebook.ProductEventArgs>(productsCodebook_OnReloadDetailNeeded);
                this.productsCodebook.CategoryTreeView = this.categoryTreeViewControl.CategoryTreeView;
                // ShowDetailClientArea is set to true because ShowProductDetail places fullDetail
                // into the codebook's DetailClientArea. SourceLevel comes from whatever the tree
                // has selected at this moment.
                CodebookHelper.InstantiateCodebook(categoryCodebookArea, true, this.productsCodebook, dataNeeded, InstanceInfo.Infrastructure, InstanceInfo.Invoker, new CodebookParameter("SourceLevel", this.categoryTreeViewControl.CategoryTreeView.GetSelectedLevel()), new CodebookParameter("ShowDetailClientArea", true), new CodebookParameter("ModuleID", InstanceInfo.ModuleInstance.ModuleUniqueID));
                // The tree handlers are attached only after InstantiateCodebook has run, so they
                // act on a codebook that is already set up.
                this.categoryTreeViewControl.CategoryTreeView.AfterSelect += new TreeViewEventHandler(CategoryTreeView_AfterSelect);
                this.categoryTreeViewControl.CategoryTreeView.AfterLabelEdit += new NodeLabelEditEventHandler(CategoryTreeView_AfterLabelEdit);
            }
			catch (Exception ex)
			{
				Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}

        /// <summary>
        /// The event args are ignored; the detail is rebuilt from the codebook's current selection.
        /// </summary>
        private void productsCodebook_OnReloadDetailNeeded(object sender, ProductsCodebook.ProductEventArgs e)
        {
            try
            {
                ShowProductDetail();
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Like the reload handler, this only calls ShowProductDetail, which reads the selection
        /// itself.
        /// </summary>
        private void productsCodebook_OnGridSelectionChanged(object sender, EventArgs e)
        {
            try
            {
                ShowProductDetail();
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

		/// <summary>
		/// A label edit that is not cancelled becomes the codebook header, so the header follows a
		/// renamed category.
		/// </summary>
		private void CategoryTreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			try
			{
				if (!e.CancelEdit)
				{
					this.productsCodebook.HeaderText = e.Label;
				}
			}
			catch (Exception ex)
			{
				Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// The wait cursor is restored in finally, so it is put back even when an exception is
		/// logged. Data is reloaded only when the selected level's PrimaryKey differs from the
		/// current SourceLevel. Reselecting the same category refreshes the header but does not
		/// call EnsureData.
		/// </summary>
		private void CategoryTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				Level level = this.categoryTreeViewControl.CategoryTreeView.GetSelectedLevel();
                if (level != null)
                {
                    ShowLevelNameInHeader(level);
                    //Set the active level in the codebook
                    if (level != null)
                        if (productsCodebook.SourceLevel == null || productsCodebook.SourceLevel.PrimaryKey != level.PrimaryKey)
                            {
                                productsCodebook.SourceLevel = level;
                                productsCodebook.EnsureData();
                            }
                }
			}
			catch (Exception ex)
			{
				Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
			finally
			{
				Cursor.Current = oldCursor;
			}
        }

        /// <summary>
        /// Tries the level's Name first. If reading it throws, the method falls back to the level's
        /// attributes in the default language, and then to LanguageManager string 505. A null level
        /// fails in the catch block as well and throws to the caller; AfterSelect checks for null
        /// before calling.
        /// </summary>
        public void ShowLevelNameInHeader(Level sourceLevel)
        {
            string levelName = string.Empty;
            try
            {
                levelName = sourceLevel.Name;
            }
            catch
            {
                LevelLangAttrs attrs = sourceLevel.GetLevelLangAttrs(InstanceInfo.Infrastructure.DefaultLanguage.IDLanguage);
                if (attrs != null)
                {
                    levelName = attrs.Name;
                }
                else
                    levelName = InstanceInfo.Infrastructure.LanguageManager.GetString(505);
            }
            productsCodebook.HeaderText = levelName;

        }

		/// <summary>
		/// When the codebook's selected object is not a Product, including when nothing is
		/// selected, the panel is hidden but kept for reuse. aukroProvider is copied from the
		/// codebook before each ShowProductInfo call.
		/// </summary>
		private void ShowProductDetail()
		{
			try
			{
                if (fullDetail == null)
                {
                    fullDetail = new ProductFullDetail();
                    fullDetail.Infrastructure = InstanceInfo.Infrastructure;
                    // The detail panel's edit icons call back into this control, which routes them
                    // to the codebook's property editors.
                    fullDetail.EditProductProperty += new EventHandler(this.fullDetail_EditProductProperty);
                    fullDetail.LoadCustomerSetting();

                    this.productsCodebook.DetailClientArea.Controls.Add(fullDetail);
                    fullDetail.Dock = DockStyle.Fill;
                }
                Product currentProduct = this.productsCodebook.GetSelectedObject() as Product;
                if (currentProduct != null)
                {

                    fullDetail.aukroProvider = this.ProductsCodebook.AukroProvider;
                    fullDetail.ShowProductInfo(currentProduct);

                    fullDetail.Visible = true;
                }
                else
                {
                    fullDetail.Visible = false;
                }
            }
            catch (Exception exc)
            {
                Codebooks.ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

		/// <summary>
		/// Routes by the sender PictureBox's Name. picEditCommonProperties, picEditFlags and
		/// picEditPost all open PtCommon. picEditDescription and picEditLongDescription both open
		/// LongShortDescriptionProperties. An unmatched name does nothing. A sender that is not a
		/// PictureBox makes the cast null, and the resulting exception is logged.
		/// </summary>
		public void fullDetail_EditProductProperty(object sender, EventArgs e)
		{
			try
			{                                                                     
				if ((sender as PictureBox).Name == "picEditCategories") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.PtCategories);
				if ((sender as PictureBox).Name == "picEditCommonProperties") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.PtCommon);
				if ((sender as PictureBox).Name == "picEditKeyWords") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.KeyWordsProperties);
				if ((sender as PictureBox).Name == "picEditFlags") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.PtCommon);
				if ((sender as PictureBox).Name == "picEditProperties") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.AttributesProperties);
				if ((sender as PictureBox).Name == "picEditPost") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.PtCommon);
				if ((sender as PictureBox).Name == "picEditPrices") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.PricesProperties);
				if ((sender as PictureBox).Name == "picEditRelations") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.RelationsProperties);
				if ((sender as PictureBox).Name == "picEditDescription") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.LongShortDescriptionProperties);
				if ((sender as PictureBox).Name == "picEditLongDescription") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.LongShortDescriptionProperties);
				if ((sender as PictureBox).Name == "picEditPictures") this.productsCodebook.EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty.PicturesProperties);
			}
			catch (Exception ex)
			{
				Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}

        /// <summary>
        /// The last orders download date is made available before the saved panel width is
        /// restored.
        /// </summary>
        public void LoadSettings()
        {
            EnsureLastOrdersDownloadDateLoaded();

            InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(this, string.Empty, PropertiesToSave);
        }

        /// <summary>
        /// DateTime.MinValue means the date has not been loaded yet.
        /// </summary>
        private void EnsureLastOrdersDownloadDateLoaded()
        {
            if (InstanceInfo.Infrastructure.LastOrdersDownloadDate == DateTime.MinValue)
            {
                LoadLastOrdersDownloadDate();
            }
        }

        /// <summary>
        /// Reads the LastOrdersDownloadDate key from svr_garbage. A null, DBNull, empty or
        /// unparseable result leaves the date at MinValue. Parsing uses DateTime.TryParse with the
        /// current culture.
        /// </summary>
        private void LoadLastOrdersDownloadDate()
        {
            string sql = "select * from svr_garbage where strKey=@key";
            object t1 = InstanceInfo.Infrastructure.DbEngine.ExecuteScalar(System.Data.CommandType.Text, sql, new System.Data.SqlClient.SqlParameter("@key", "LastOrdersDownloadDate"));

            if (t1 != null && t1 != DBNull.Value && !string.IsNullOrEmpty(t1.ToString()))
            {
                string s = t1.ToString();
                DateTime d;
                if (DateTime.TryParse(s, out d))
                {
                    // Infrastructure and BusinessCore are given the same date.
                    InstanceInfo.Infrastructure.LastOrdersDownloadDate = d;
                    InstanceInfo.Infrastructure.BusinessCore.DateLastOrdersDownloaded = d;
                }
            }

            // If no date came from the database, retrieval falls to
            // Orders.MethodInvoker.BeginGetLastOrdersDownloadDate.
            if (InstanceInfo.Infrastructure.LastOrdersDownloadDate == DateTime.MinValue)
            {
                Orders.MethodInvoker.BeginGetLastOrdersDownloadDate();
            }
        }

        /// <summary>
        /// Each step checks its own objects, because CreateComponents may have failed partway. The
        /// placement is saved even when the tree or grid steps are skipped, as long as they do not
        /// throw.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                if (this.categoryTreeViewControl != null && this.categoryTreeViewControl.CategoryTreeView != null)
                    this.categoryTreeViewControl.CategoryTreeView.DoSaveNodeStates();
                if (this.productsCodebook != null && this.productsCodebook.DataGrid != null && this.productsCodebook.DataGrid.GridDefinition != null)
                    productsCodebook.DataGrid.GridDefinition.SaveDefinition();
                InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this, string.Empty);
            }
            catch (Exception ex)
            {
                Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing if the codebook was never created.
        /// </summary>
        internal void EnsureData()
        {
            if (this.productsCodebook != null)
            {
                this.productsCodebook.EnsureData();
            }
        }

        /// <summary>
        /// Each splitter move runs the full SaveSettings, including tree node states and the grid
        /// definition, not just the panel width.
        /// </summary>
        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            SaveSettings();
        }
	}
}
