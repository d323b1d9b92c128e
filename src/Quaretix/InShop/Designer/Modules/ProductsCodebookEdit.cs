/*
 * Builds the product editing control and wires its parts together. The constructor lays out a
 * fixed set of tab pages and adds an own-fields panel, a language-attributes toolbar and a
 * category tree with its image list. It also creates one hidden settings control per property
 * kind, for plain and for selectable parameters. A nesting counter is held while this setup runs.
 * Edits in child controls and sort toolbars flow into DataChanged, and the two parameter grids are
 * rebound from their list boxes with selection handling detached. The description editors are
 * created and configured by separate methods, and a modules integrator adds further tabs at the
 * end of construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.PropertiesSettings;
using Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings;
using Quaretix.InShop.Designer.DesignerUtilities;
using System.Text;
using System.Net.NetworkInformation;
using ProductFlag = Quaretix.InShop.Designer.Modules.Gifts.ModuleControl.ProductFlag;

namespace Quaretix.InShop.Designer.Modules {
	public partial class ProductsCodebookEdit : UserControl, Modules.IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener {
		private System.ComponentModel.IContainer components = null;
		internal bool PictureRead = false;
		bool dataChanged = false;

		/// <summary>
		/// Nesting depth for lockEvents/unlockEvents; eventsDisabled reports true while it is above
		/// zero. For example, the constructor raises it to 1 for the whole setup and the finally
		/// block brings it back to 0.
		/// </summary>
		int _eventsLock = 0;
		void lockEvents() {
			_eventsLock++;
		}

		/// <summary>
		/// Calling unlock more often than lock is harmless, because the counter stops at zero
		/// instead of going negative.
		/// </summary>
		void unlockEvents() {
			if (_eventsLock > 0)
				_eventsLock--;
		}
		bool eventsDisabled {
			get { return _eventsLock > 0; }
		}

		EventHandler itemChanged;

		/// <summary>
		/// Subscription uses a compare-exchange loop. It reads the current delegate, builds the
		/// combined one and stores it only if the field still holds what was read; otherwise it
		/// retries with the newer value, so concurrent subscribers do not overwrite each other.
		/// </summary>
		public event EventHandler OnItemChanged {
			add {
				EventHandler handler, temp;
				handler = itemChanged;
				do {
					temp = handler;
					EventHandler modification = (EventHandler)Delegate.Combine(temp, value);
					handler = System.Threading.Interlocked.CompareExchange(ref itemChanged, modification, temp);
				} while (handler != temp);
			}
			// Same lock-free retry loop as add, but built with Delegate.Remove; removing a handler
			// that is not subscribed leaves the chain unchanged.
			remove {
				EventHandler handler, temp;
				handler = itemChanged;
				do {
					temp = handler;
					EventHandler modification = (EventHandler)Delegate.Remove(temp, value);
					handler = System.Threading.Interlocked.CompareExchange(ref itemChanged, modification, temp);
				} while (handler != temp);
			}
		}

		public BusinessLayer.DebugLogger Logger {
			get { return _logger; }
			set { _logger = value; }
		}

		public SQLFS.SQLFileSystem SqlFileSystem {
			get { return sqlFileSystem; }
		}

		bool disableAssemblyEvents = false;
		bool disableCategoryCheckEvent = false;
		bool firstLoad = true;
		bool[] guiStates = new bool[12];
		bool guiComponentsInitialized = false;
		ProductExtraPay prodExtraPay = null;

		bool onlyRefreshPrice = false;
		List<ProductFlag> flagsList = new List<ProductFlag>();
		int editingPropertyID = 0;
		/// <summary>
		/// Reads the editor mode flag from the module's SQL config section. When the key does not
		/// exist yet, it defaults to true.
		/// </summary>
		bool GetWysiwigDesignMode() {
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(Products.InstanceInfo.GetSQLConfigModuleSectionName(), "wysiwig"))
				return InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(Products.InstanceInfo.GetSQLConfigModuleSectionName(), "wysiwig");
			else
				return true;
		}
		/// <summary>
		/// Writes the flag and applies the config changes at once, so the value is persisted
		/// immediately rather than batched with other settings.
		/// </summary>
		void SetWysiwigDesignMode(bool value) {
			InstanceInfo.Infrastructure.SQLConfig.WriteValue(Products.InstanceInfo.GetSQLConfigModuleSectionName(), "wysiwig", value);
			InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
		}
		UrlReferences.OtherUrlReferences urlControl = null;
		UrlReferences.OtherUrlReferences protectedUrlControl = null;

		#region EnumCouplingDirection
		ProductsCodebookEdit.EnumCouplingDirection _couplingDirection = ProductsCodebookEdit.EnumCouplingDirection.CURRENTISMAIN;
		#endregion

		List<int> ParameterIndexes = new List<int>();
		List<int> SelParameterIndexes = new List<int>();

		public ProductsCodebookEdit(Level sourceLevel) {
			// The counter is raised for the whole setup, and the finally block lowers it again
			// even if a control fails to initialise.
			lockEvents();
			try {
				Infrastructure = InstanceInfo.Infrastructure;
				if (!this.DesignMode)
					WriteDebug("ProductsCodebookEdit: constructor start");
				InitializeComponent();
				if (!this.DesignMode)
					WriteDebug("ProductsCodebookEdit: After InitializeComponent");
				this.sourceLevel = sourceLevel;

				// Pages placed by the designer are removed and re-added in this fixed order, which
				// sets the tab order the user sees.
				tcMain.TabPages.Clear();
				tcMain.TabPages.Add(tpInfo);
				tcMain.TabPages.Add(tpCategories);
				tcMain.TabPages.Add(tpPrices);
				tcMain.TabPages.Add(tpDescription);
				tcMain.TabPages.Add(tpRelations);
				tcMain.TabPages.Add(tpPictures);
				tcMain.TabPages.Add(tpProperties);
				tcMain.TabPages.Add(tpDiscounts);
				tcMain.TabPages.Add(tabSEO);
				tcMain.TabPages.Add(tbOwnFields);
				tcMain.TabPages.Add(tpOtherRefers);
				tcMain.TabPages.Add(tpComponents);
				tcMain.TabPages.Add(tpExternalCategorization);
				tcMain.TabPages.Add(tpInternationalSale);

				ownfields = new OwnFields();
				tbOwnFields.Controls.Add(ownfields);
				ownfields.Infrastructure = InstanceInfo.Infrastructure;
				ownfields.Dock = DockStyle.Fill;
				ownfields.OnDataChanged += new EventHandler(OwnFields_DataChanged);
				ownfields.OnLangAttrsChanged += new EventHandler(OwnFields_OnLangAttrsChanged);

				// All four move toolbars share one handler, which tells the parameter list from
				// the selectable-parameter list by the toolbar's ListBox.
				tsParamDown.SortChanged += new EventHandler(SortChanged);
				tsParamUp.SortChanged += new EventHandler(SortChanged);
				tsSelectableParamDown.SortChanged += new EventHandler(SortChanged);
				tsSelectableParamUp.SortChanged += new EventHandler(SortChanged);

				tbLangAttrs = new LangAttributesToolbar();
				this.Controls.Add(tbLangAttrs);
				tbLangAttrs.Dock = DockStyle.Top;
				tbLangAttrs.OnAddLanguageClicked += new EventHandler(tbLangAttrs_OnAddLanguageClicked);
				tbLangAttrs.OnDeleteLanguageClicked += new EventHandler(tbLangAttrs_OnDeleteLanguageClicked);
				tbLangAttrs.OnLanguageChanged += new EventHandler(tbLangAttrs_OnLanguageChanged);
				tbLangAttrs.OnCopyDefaultLangAttrs += new EventHandler(tbLangAttrs_OnCopyDefaultLangAttrs);

				categoryTreeView = new AVCategoryTreeView();
				tpCategories.Controls.Add(categoryTreeView);
				categoryTreeView.Dock = DockStyle.Fill;
				categoryTreeView.ContextMenuStrip = ctxTreeMenu;
				categoryTreeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(categoryTreeView_NodeMouseClick);

				// Each image's position in this list is the index tree nodes refer to, for example
				// category_root is 0 and folder is 3. Inserting or reordering entries shifts every
				// index after it.
				imageList = new ImageList();
				imageList.ColorDepth = ColorDepth.Depth32Bit;
				imageList.Images.Add(Properties.Resources.category_root);
				imageList.Images.Add(Properties.Resources.shadow_cube_red);
				imageList.Images.Add(Properties.Resources.shadow_cube_orange);
				imageList.Images.Add(Properties.Resources.folder);
				imageList.Images.Add(Properties.Resources.cube_bw);
				imageList.Images.Add(Properties.Resources.folder_bw);
				imageList.Images.Add(Properties.Resources.folder_red);
				imageList.Images.Add(Properties.Resources.folder_blue);
				imageList.Images.Add(Properties.Resources.kostka);
				imageList.Images.Add(Properties.Resources.square_bw);
				imageList.Images.Add(Properties.Resources.square_red);
				imageList.Images.Add(Properties.Resources.square_yellow);
				imageList.Images.Add(Properties.Resources.square_green);
				imageList.Images.Add(Properties.Resources.square_yellow1);
				categoryTreeView.ImageList = imageList;
				// Drag and drop is turned off, so the tree here is only used for checking
				// categories, not for rearranging them.
				categoryTreeView.AcceptDragDropOperations = false;
				categoryTreeView.AfterCheck += new TreeViewEventHandler(categoryTreeView_AfterCheck);

				// Every settings control is parented to the same panel, docked to fill it and
				// hidden, so showing any one of them makes it fill the whole area.
				propertySettings = new List<UserControl>();
				propertySettings.Add(InitPropertyControl(typeof(BooleanPropertySettings)));
				propertySettings.Add(InitPropertyControl(typeof(DatePropertySettings)));
				propertySettings.Add(InitPropertyControl(typeof(NumericPropertySettings)));
				propertySettings.Add(InitPropertyControl(typeof(TextValuePropertySettings)));
				propertySettings.Add(InitPropertyControl(typeof(NumericIntervalPropertySettings)));
				propertySettings.Add(InitPropertyControl(typeof(DateIntervalPropertySettings)));
				propertySettings.Add(InitPropertyControl(typeof(ValueListPropertySettings)));

				selectablePropertySettings = new List<UserControl>();
				selectablePropertySettings.Add(InitSelectablePropertyControl(typeof(BooleanSelectablePropertySettings)));
				selectablePropertySettings.Add(InitSelectablePropertyControl(typeof(DateSelectablePropertySettings)));
				selectablePropertySettings.Add(InitSelectablePropertyControl(typeof(NumericSelectablePropertySettings)));
				selectablePropertySettings.Add(InitSelectablePropertyControl(typeof(NumericIntervalSelectablePropertySettings)));
				selectablePropertySettings.Add(InitSelectablePropertyControl(typeof(DateIntervalSelectablePropertySettings)));
				selectablePropertySettings.Add(InitSelectablePropertyControl(typeof(TextValueSelectablePropertySettings)));
				selectablePropertySettings.Add(InitSelectablePropertyControl(typeof(ValueListSelectablePropertySettings)));

				assemblyIndexes = new List<int>();
			} finally {
				unlockEvents();
			}
			// These steps run after the counter is released, so they are not covered by the event
			// lock.
			fillFlagsList();
			InstanceInfo.Infrastructure.HelpProvider.SetShowHelp(this, true);
			InstanceInfo.Infrastructure.HelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			InstanceInfo.Infrastructure.HelpProvider.SetHelpKeyword(this, "katalog\\karta_vyrobku.html");
			if (!this.DesignMode)
				WriteDebug("ProductsCodebookEdit: creating integrator");
			integrator = new ModulesIntegrator(this, InstanceInfo.Infrastructure);
			if (!this.DesignMode)
				WriteDebug("ProductsCodebookEdit: calling integrator.AddEditorTabs");
			// Runs after the fixed pages are added, so integrator tabs are appended after the
			// built-in ones.
			integrator.AddEditorTabs(tcMain, typeof(Product), string.Empty);
			if (!this.DesignMode)
				WriteDebug("ProductsCodebookEdit: constructor end");
		}

		/// <summary>
		/// On a right click, selects the clicked node and stores it in the context menu's Tag, so
		/// the menu commands can find the node they apply to. Other buttons are ignored.
		/// </summary>
		void categoryTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				if (e.Node != null) {
					categoryTreeView.SelectedNode = e.Node;
					ctxTreeMenu.Tag = e.Node;
				}
			}
		}

		/// <summary>
		/// Requires weDescription to have been created by CreateWysiwygEditors first; otherwise the
		/// first property access throws a NullReferenceException.
		/// </summary>
		void InitDescriptionEditor() {
			weDescription.DesignMode = true;
			weDescription.Dock = DockStyle.Fill;

			weDescription.Domain = null;
			weDescription.FormPlacementManager = null;
			weDescription.HtmlBodyCode = "<DIV></DIV>";
			weDescription.InsertImageEnabled = false;
			weDescription.IsFullScreenEnabled = true;
			weDescription.KeepSourceInTextMode = true;
			weDescription.LocalImages = null;
			weDescription.LocalImagesRoot = null;
			weDescription.Location = new System.Drawing.Point(0, 0);
			weDescription.Margin = new System.Windows.Forms.Padding(4);
			weDescription.Name = "weDescription";
			weDescription.TabIndex = 0;
			weDescription.WarnOnDataLost = true;
			weDescription.WasImageInserted = false;
			weDescription.WysiwygModeDisabled = false;
			weDescription.XhtmlBodyCode = "<div></div>";
			weDescription.OnWarning += new EventHandler<WYSIWYGEditor.WarningEventArgs>(weDescription_OnWarning);
			// Both description editors share the same CodeChanged handler, so edits in either one
			// go through the same change path.
			weDescription.CodeChanged += new EventHandler(weEnhancedDescription_CodeChanged);
			this.weDescription.Leave += new System.EventHandler(this.tbDescription_Leave);
			this.panel20.Controls.Add(this.weDescription);
			WriteDebug("setup wysiwyg editor end");
		}
		/// <summary>
		/// Configures the second editor the same way as InitDescriptionEditor and has the same
		/// precondition: CreateWysiwygEditors must have run first.
		/// </summary>
		void InitEnhancedDescriptionEditor() {
			WriteDebug("setup wysiwyg editors start");
			this.weEnhancedDescription.DesignMode = true;
			this.weEnhancedDescription.Domain = null;
			this.weEnhancedDescription.FormPlacementManager = null;
			this.weEnhancedDescription.HtmlBodyCode = "<DIV></DIV>";
			this.weEnhancedDescription.InsertImageEnabled = false;
			this.weEnhancedDescription.IsFullScreenEnabled = true;
			this.weEnhancedDescription.KeepSourceInTextMode = true;
			this.weEnhancedDescription.LocalImages = null;
			this.weEnhancedDescription.LocalImagesRoot = null;
			this.weEnhancedDescription.Location = new System.Drawing.Point(0, 0);
			this.weEnhancedDescription.Margin = new System.Windows.Forms.Padding(4);
			this.weEnhancedDescription.Name = "weEnhancedDescription";
			this.weEnhancedDescription.Dock = DockStyle.Fill;
			this.weEnhancedDescription.TabIndex = 14;
			this.weEnhancedDescription.WarnOnDataLost = true;
			this.weEnhancedDescription.WasImageInserted = false;
			this.weEnhancedDescription.WysiwygModeDisabled = false;
			this.weEnhancedDescription.XhtmlBodyCode = "<div></div>";
			this.weEnhancedDescription.OnWarning += new EventHandler<WYSIWYGEditor.WarningEventArgs>(weEnhancedDescription_OnWarning);
			this.weEnhancedDescription.CodeChanged += new EventHandler(weEnhancedDescription_CodeChanged);
			this.weEnhancedDescription.Leave += new System.EventHandler(this.tbEnhancedDescription_Leave);
			panel31.Controls.Add(this.weEnhancedDescription);
		}
		/// <summary>
		/// Only constructs the two editors; their setup and placement in panels happens in the two
		/// Init methods.
		/// </summary>
		void CreateWysiwygEditors() {
			WriteDebug("creating wysiwyg editors");
			this.weEnhancedDescription = new WYSIWYGEditor();
			this.weDescription = new WYSIWYGEditor();
			WriteDebug("Wysiwyg editors created");
		}
		/// <summary>
		/// A reorder always marks the data as changed. Only an MKMoveToolStrip sender triggers a
		/// grid rebind, and only for the grid that matches the toolbar's list box.
		/// </summary>
		void SortChanged(object sender, EventArgs e) {
			DataChanged();
			MKMoveToolStrip muts = sender as MKMoveToolStrip;
			if (muts != null) {
				if (muts.ListBox == lbParameters)
					RebindDGParameters();
				else if (muts.ListBox == lbSelectableParameters) {
					RebindDGSelectableParameters();
				}
			}
		}
		/// <summary>
		/// Appends all 23 flags in a fixed order. It does not clear the list first, so a second
		/// call would duplicate every entry; the constructor calls it once.
		/// </summary>
		void fillFlagsList() {
			flagsList.Add(ProductFlag.Action);
			flagsList.Add(ProductFlag.Hidden);
			flagsList.Add(ProductFlag.New);
			flagsList.Add(ProductFlag.NotInStore);
			flagsList.Add(ProductFlag.Preparing);
			flagsList.Add(ProductFlag.PriceHidden);
			flagsList.Add(ProductFlag.Sale);
			flagsList.Add(ProductFlag.SaleForbidden);
			flagsList.Add(ProductFlag.Tip);
			flagsList.Add(ProductFlag.Sign1);
			flagsList.Add(ProductFlag.Sign2);
			flagsList.Add(ProductFlag.Sign3);
			flagsList.Add(ProductFlag.Sign4);
			flagsList.Add(ProductFlag.Sign5);
			flagsList.Add(ProductFlag.Sign6);
			flagsList.Add(ProductFlag.Sign7);
			flagsList.Add(ProductFlag.Sign8);
			flagsList.Add(ProductFlag.Sign9);
			flagsList.Add(ProductFlag.Sign10);
			flagsList.Add(ProductFlag.FreeShipping);
			flagsList.Add(ProductFlag.FreeShippingForOrder);
			flagsList.Add(ProductFlag.Forbidden);
			flagsList.Add(ProductFlag.XmlForbidden);
		}

		/// <summary>
		/// The selection handler is detached so the clearing and rebinding below do not fire it
		/// with intermediate selections, and the finally block reattaches it even if binding
		/// throws.
		/// </summary>
		void RebindDGParameters() {
			dgParameters.SelectionChanged -= dgParameters_SelectionChanged;
			try {
				dgParameters.DataSource = null; // odpojeni od datoveho zdroje
				dgParameters.DataSource = getPropertiesBindingList(lbParameters.Items); // znovunatuceni od zdroje
				// Mirrors the list box selection in the grid. The bounds check skips it when the
				// grid has fewer rows; for example, index 5 with 3 rows selects nothing.
				if (lbParameters.SelectedIndex != -1 && lbParameters.SelectedIndex < dgParameters.Rows.Count)
					dgParameters.Rows[lbParameters.SelectedIndex].Selected = true;
			} finally {
				dgParameters.SelectionChanged += dgParameters_SelectionChanged;
			}
		}

		void RebindDGSelectableParameters() {
			dgSelectableParameters.SelectionChanged -= dgSelectableParameters_SelectionChanged;
			try {
				// Column generation is switched off before binding, so the grid keeps its
				// predefined columns instead of getting one per property of the bound items.
				dgSelectableParameters.AutoGenerateColumns = false;
				dgSelectableParameters.DataSource = null; // odpojeni od datoveho zdroje
				dgSelectableParameters.DataSource = getPropertiesBindingList(lbSelectableParameters.Items); // znovunatuceni od zdroje
				if (lbSelectableParameters.SelectedIndex != -1 && lbSelectableParameters.SelectedIndex < dgSelectableParameters.Rows.Count)
					dgSelectableParameters.Rows[lbSelectableParameters.SelectedIndex].Selected = true;
			} finally {
				dgSelectableParameters.SelectionChanged += dgSelectableParameters_SelectionChanged;
			}
		}

		public Level SourceLevel {
			get {
				return sourceLevel;
			}
			set {
				sourceLevel = value;
			}
		}

		/// <summary>
		/// Creates the control from its type, so the type must derive from UserControl and have a
		/// parameterless constructor, or the call or cast throws. Change notification is wired only
		/// when the control implements IProductPropertyInterface.
		/// </summary>
		UserControl InitPropertyControl(Type controlType) {
			UserControl newControl = (UserControl)Activator.CreateInstance(controlType);
			newControl.Parent = pnlPropertyClientArea;
			newControl.Dock = DockStyle.Fill;
			newControl.Visible = false;
			if (newControl is IProductPropertyInterface) {
				IProductPropertyInterface oInterface = newControl as IProductPropertyInterface;
				oInterface.OnDataChanged += new EventHandler(propertyControl_OnDataChanged);
			}
			return newControl;
		}

		void propertyControl_OnDataChanged(object sender, EventArgs e) {
			// Does nothing if the grid is missing, disposed or not bound yet, for example when a
			// settings control reports a change before the first binding.
			if (dgParameters == null || dgParameters.IsDisposed || dgParameters.DataSource == null) return;
			// ResetBindings(false) tells a BindingSource that item values changed while the schema
			// did not, so the grid re-reads its cells. A source of any other type skips this step
			// and is only repainted.
			if (dgParameters.DataSource is BindingSource) (dgParameters.DataSource as BindingSource).ResetBindings(false);
			dgParameters.Refresh();
			dgParameters.Invalidate();
			dgParameters.Parent.Refresh();
			DataChanged();
		}

		/// <summary>
		/// Same creation pattern as InitPropertyControl, but parented to the selectable-property
		/// panel and wired only for IProductSelectablePropertyInterface.
		/// </summary>
		UserControl InitSelectablePropertyControl(Type controlType) {
			UserControl newControl = (UserControl)Activator.CreateInstance(controlType);
			newControl.Parent = pnlPropertyClientAreaPanel;
			newControl.Dock = DockStyle.Fill;
			newControl.Visible = false;
			if (newControl is IProductSelectablePropertyInterface) {
				IProductSelectablePropertyInterface oInterface = newControl as IProductSelectablePropertyInterface;
				oInterface.OnDataChanged += new EventHandler(selectablePropertyControl_OnDataChanged);
			}
			return newControl;
		}

		/// <summary>
		/// Refreshes the selectable-parameter grid the same way as propertyControl_OnDataChanged,
		/// then marks the data as changed.
		/// </summary>
		void selectablePropertyControl_OnDataChanged(object sender, EventArgs e) {
			if (dgSelectableParameters.DataSource is BindingSource) (dgSelectableParameters.DataSource as BindingSource).ResetBindings(false);
			dgSelectableParameters.Refresh();
			dgSelectableParameters.Invalidate();
			dgSelectableParameters.Parent.Refresh();
			DataChanged();
		}

		private void prodExtraPay_OnDataChanged(object sender, EventArgs Args) {
			DataChanged();
		}

		/// <summary>
		/// Passes the item through unchanged, so a change of the current item is never redirected
		/// or replaced here.
		/// </summary>
		public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item) {
			return item;
		}

		/// <summary>
		/// Vraci text pro TaskBar, spojenim edit.Text s edit.masterEditForm.TaskBarTextFormat a pripadnych textu o modu
		/// </summary>
		public string CurrentWindowText {
			get {
				string text;
				// Chooses the base text by mode: language string 745 in Add mode, and 746 in every
				// other mode.
				if (editorMode == Quaretix.InShop.Designer.Modules.EditorModes.Add)
					text = infrastructure.LanguageManager.GetString(745);
				else
					text = infrastructure.LanguageManager.GetString(746);
				// A name that is blank after trimming leaves just the mode text. Otherwise the
				// text goes through TaskBarTextFormat with the product name as argument 0 and the
				// mode text as argument 1.
				if (leProductName.Text.Trim() != string.Empty)
					text = string.Format(masterEditForm.TaskBarTextFormat, leProductName.Text, text);
				return text;
			}

		}
		int _directPriceFieldsLock = 0;

		int _descriptionsShownForLang = 0;
	}
}
