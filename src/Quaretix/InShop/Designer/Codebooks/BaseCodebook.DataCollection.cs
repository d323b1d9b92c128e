/*
 * Loads a sorted business-object collection into the virtual grid and keeps the surrounding UI in
 * step with it. The DataCollection setter remembers the selected primary keys, resets the
 * collection's conditions, and applies the first-character, fast, date, saved and subclass filters
 * in that order. It then builds a localized empty-grid text key, decides whether paging is on,
 * sizes the grid, restores the selection and reports record counts to another module. The paging
 * fields (_pagingMode, _CurrentPageSize, _CurrentPage) and gridCache are shared state that
 * survives from one assignment to the next. The rest of the part colours and marks filtered column
 * headers, builds the sync drop-down and context menu, applies translations and places the info
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Resources;


using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Modules;
using Quaretix.InShop.UserFilters;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Codebooks
{
	public partial class BaseCodebook : UserControl
	{
		#region Properties

		private int _dataLock = 0;

		protected bool _paintingErrorReported = false;

		/// <summary>
		/// List of opened MasterEditForms for particular codebook instance
		/// </summary>
		protected List<MasterEditForm> openedForms = new List<MasterEditForm>();

		/// <summary>
		/// When true, clearGridCache allocates one cache slot per grid row; when false it leaves
		/// gridCache null.
		/// </summary>
		bool useGridCache = false;

		protected bool _isTempFilter = false;
		protected string _backupFirstChar = string.Empty;
		protected string _otherFilterEmptyKey = string.Empty;
		protected bool _warnOnEditedAgendOnly = false;
		protected bool _settingsLoaded = false;

		/// <summary>
		/// OFF disables paging. ON and AUTO allow it only if _supportsPaging is also set (see
		/// isPagingPossible). AUTO switches between paged and unpaged on each assignment, depending
		/// on the collection size.
		/// </summary>
		private EnumPagingMode _pagingMode = EnumPagingMode.OFF;
		private bool _supportsPaging = false;
		/// <summary>
		/// Effective page size: a value above 0 means paged, and 0 or less means all rows are
		/// shown. Starting at -1 ensures the first AUTO pass over a large collection sees a change
		/// and resets to page 1.
		/// </summary>
		private int _CurrentPageSize = -1;
		private int _PageSize = 1000;
		private int _CurrentPage = 1;
		private int _maxCountForAutoPaging = 10000;

		/// <summary>
		/// data source itself
		/// </summary>
		public SortedCollection DataCollection
		{
			get { return dataCollection; }
			set
			{
				// While the lock check is true, the incoming value is discarded and nothing on
				// screen changes.
				if (IsDataLock()) return;

				// The finally block restores the cursor even when loading throws.
				Cursor.Current = Cursors.WaitCursor;

				try
				{
					Stopwatch sw = new Stopwatch();
					sw.Start();
					// Primary keys of the currently selected rows are captured before the
					// collection is replaced, so the same records can be reselected afterward.
					// Rows whose item is not a BaseBusinessObject are skipped.
					List<int> items = null;	// selected rows
					if (dgGrid.SelectedRows.Count > 0)
					{
						items = new List<int>();
						for (int i = 0; i < dgGrid.SelectedRows.Count; i++)
						{
							BaseBusinessObject bbo = GetItemFromCollection(dgGrid.SelectedRows[i].Index) as BaseBusinessObject;
							if (bbo != null) items.Add(bbo.PrimaryKey);
						}
					}
					// The single remembered key is appended as well, even if it is already in the
					// list.
					if (_selectedPrimaryKey.HasValue)
					{
						if (items == null) items = new List<int>();
						items.Add(_selectedPrimaryKey.Value);
					}

					dataCollection = value;
					// A manually filled collection keeps its conditions. Any other collection has
					// its conditions reset and IsFiltered cleared, so the filters below start from
					// scratch.
					if ((dataCollection != null) && (!dataCollection.BasicCollection.ManuallyFilled))
					{
						dataCollection.BasicCollection.ResetCollectionConditions();
						dataCollection.IsFiltered = false;
					}
					SetCollectionParameters(dataCollection);

					// Suffixes are appended in a fixed order: FirstChar, Filtered or the subclass
					// key, Unsorted, OnlyChanged, ForPeriod. For example, a first-character filter
					// plus a date period gives "DataGrid.EmptyText.FirstChar.ForPeriod".
					string filterKey = "DataGrid.EmptyText";

					bool isCharFiltered = false;
					bool isFilterFiltered = false;
					bool isDateFiltered = false;

					// Constraints, the first-character list and the subclass filters run before
					// the first-character selection is applied.
					CheckConstraints();
					LoadFirstChars();

					bool isOtherFiltered = ApplyOtherFilters();

					ApplyFirstCharSelection();
					// "*" stands for all characters, so it does not count as a first-character
					// filter.
					isCharFiltered = !string.IsNullOrEmpty(ftcFilter.SelectedCharFilter) && ftcFilter.SelectedCharFilter != "*";

					if (ftcFilter.FastFilter != null)
					{
						ApplyFilterToCollection(ftcFilter.FastFilter, dataCollection.BasicCollection);
						isFilterFiltered = true;
					}
					if (ftcFilter.IsDateFilterActive)
					{
						// If no filter can be built for the period, nothing is applied and
						// isDateFiltered stays false.
						Filter filter = createFilterForPeriod(ftcFilter.SelectedPeriod);

						if (filter != null)
						{
							ApplyFilterToCollection(filter, dataCollection.BasicCollection);
							isDateFiltered = true;
						}
					}
					string emptyTextDetail = string.Empty;
					// The saved filter is applied only when the activate button is on, a filter
					// list exists and an index above -1 is selected.
					if (ftcFilter.ActivateFilterButtonState && filters != null)
					{
						if (ftcFilter.SelectedFilter > -1)
						{
							ApplyFilterToCollection(filters[ftcFilter.SelectedFilter], dataCollection.BasicCollection);
							isFilterFiltered = true;
						}
					}

					if (isCharFiltered)
					{
						filterKey += ".FirstChar";
					}
					
					if (isFilterFiltered)
					{
						filterKey += ".Filtered";
					}

					// A subclass can supply its own key suffix. Without one, ".Filtered" is added
					// only if the fast or saved filter has not already added it, so the suffix
					// appears once.
					if (isOtherFiltered)
					{
						if (!string.IsNullOrEmpty(_otherFilterEmptyKey))
						{
							filterKey = filterKey + "." + _otherFilterEmptyKey;
						}
						else
						{
							if (!isFilterFiltered)
								filterKey += ".Filtered";
						}
					}

					// Both conditions are required, so a checked but hidden button does not change
					// the text.
					if (ftcFilter.ViewSortedButtonChecked && ftcFilter.ViewSortedButtonVisible)
					{
						filterKey += ".Unsorted";
					}

					if (ftcFilter.ViewChangedButtonChecked && ftcFilter.ViewChangedButtonVisible)
						filterKey += ".OnlyChanged";

					if (isDateFiltered)
						filterKey += ".ForPeriod";

					if (infrastructure != null && infrastructure.LanguageManager != null)
					{
						string text = infrastructure.LanguageManager.GetString(this, filterKey);

						// If the grid's current empty text is empty and a composite key was built,
						// the plain base key's text is used instead.
						if (string.IsNullOrEmpty(DataGrid.EmptyText) && filterKey != "DataGrid.EmptyText")
						{
							text = infrastructure.LanguageManager.GetString(this, "DataGrid.EmptyText");
						}

						// The selected first character fills the text's {0} placeholder.
						emptyTextDetail = string.Format(text, ftcFilter.SelectedCharFilter);
					}

					// This loading text stays visible during the refresh and is replaced by the
					// filtered empty text once loading finishes.
					DataGrid.EmptyText = getText("DataGrid.Loading", "Načítají se data...");

					if (dataCollection != null)
					{
						if (isPagingPossible())
						{
							// Example: with FullCount 25000 and a threshold of 10000, the page
							// size becomes PageSize and the page is reset to 1 only if the size
							// changed, so the current page survives reloads. With FullCount 8000,
							// the size becomes 0 and the grid is unpaged.
							if (_pagingMode == EnumPagingMode.AUTO)
							{
								if (dataCollection.FullCount > MaxCountForAutoPaging)
								{
									if (_CurrentPageSize != PageSize)
									{
										_CurrentPageSize = PageSize;
										_CurrentPage = 1;
									}
								}
								else
								{
									_CurrentPageSize = 0;
									_CurrentPage = 1;
								}
							}

							// In paged mode the grid definition must be loaded before the sorting
							// constraint is applied, and the collection's own sorting is turned
							// off.
							if (_CurrentPageSize > 0)
							{
								dataCollection.BasicCollection.PageSize = _CurrentPageSize;
								dataCollection.PageIndex = _CurrentPage;

								EnsureGridDefinitionLoaded();
								ApplySortingConstraint();

								dataCollection.SortingEnabled = false;
							}
							else
							{
								// Whenever paging is not in effect, the collection is set to page
								// 1 with page size 0.
								dataCollection.PageIndex = 1;
								dataCollection.PageSize = 0;
							}
						}
						else
						{
							dataCollection.PageIndex = 1;
							dataCollection.PageSize = 0;
						}

						int maxSortingRows;
						// The limit comes from configuration and defaults to 150000 when the value
						// is missing or not an integer. Below that limit, or whenever paging is
						// active, the grid allows sorting.
						if (!Int32.TryParse(infrastructure.ConfigManager.ReadValue("Shop.Application", "MaxSortingRows"), out maxSortingRows))
							maxSortingRows = 150000;

						dgGrid.EnableSorting = dataCollection.BasicCollection.Count < maxSortingRows || IsPagingActive;

						dataCollection.Infrastructure = infrastructure;
						// A grid column of -1 means nothing is sorted. Otherwise the column's
						// property path is handed to the collection.
						dataCollection.SortedColumn = dgGrid.SortedColumn != -1 ? dgGrid.GridDefinition.Columns[dgGrid.SortedColumn].PropertyFullName : string.Empty;
						dataCollection.IsDescSorting = dgGrid.SortDirection == SortDirection.DESC;
						dataCollection.SortingEnabled = (dgGrid.SortedColumn != -1) && dgGrid.EnableSorting && !IsPagingActive;

						clearGridCache();
					}

					// Only first-character, fast, saved and date filters set IsFiltered here;
					// subclass filters alone do not.
					if ((dataCollection != null) && (isFilterFiltered || isCharFiltered || isDateFiltered)) dataCollection.IsFiltered = true;

					if (infrastructure != null)
					{
						// The status label of the module identified by this Guid receives
						// localized string 728 before the possibly slow refresh.
						infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(
							new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"),
							"UpdateStatusLabelInfo",
							new object[] { infrastructure.LanguageManager.GetString(728) });
					}

					// Pumps pending messages so the loading text and status update paint before
					// the refresh.
					Application.DoEvents();

					if (dataCollection == null)
					{
						dgGrid.RowCount = 0;
					}
					else
					{
						// The collection is refreshed before any row count is read from it.
						dataCollection.Refresh();

						// The handler is detached while RowCount changes so it does not fire for
						// intermediate states. It is then reattached and called once by hand.
						dgGrid.SelectionChanged -= new EventHandler(dgGrid_SelectionChanged);

						if (_CurrentPageSize > 0)
						{
							// Example: FullCount 2500, page size 1000, PageCount 3. On the last
							// page the count is 2500 - 2*1000 = 500; on other pages it is
							// min(1000, 2500) = 1000. With FullCount 700 it is 700.
							int visibleCount = Math.Min(_CurrentPageSize, dataCollection.FullCount);
							if ((dataCollection.FullCount > _CurrentPageSize) && (dataCollection.IsLastPage))
							{
								visibleCount = dataCollection.FullCount - (dataCollection.PageCount - 1) * _CurrentPageSize;
							}
							dgGrid.RowCount = visibleCount;

							ShowCurrentPage();
						}
						else dgGrid.RowCount = dataCollection.Count;

						dgGrid.SelectionChanged += new EventHandler(dgGrid_SelectionChanged);
						dgGrid_SelectionChanged(dgGrid, EventArgs.Empty);

						// Cleared again because RowCount has changed, and the cache is sized by
						// the grid's current row count.
						clearGridCache();
						EnsureGridDefinitionLoaded();

						WriteDebug("Set_DataCollection: read data time: " + sw.ElapsedMilliseconds.ToString());
						dgGrid.Refresh();

						// If no row survived the selection, the first row is selected.
						if (dgGrid.RowCount > 0 && dgGrid.SelectedRows.Count == 0)
							dgGrid.Rows[0].Selected = true;
					}

					DataGrid.EmptyText = emptyTextDetail;

					// Earlier selections are restored only for grids with fewer than 1000 rows.
					if (items != null && items.Count > 0 && dgGrid.RowCount < 1000)
						SelectItems(items);

					dgGrid.Visible = true;

					UpdateToolbar();

					sw.Stop();
					WriteDebug("Set_DataCollection: overall time: " + sw.ElapsedMilliseconds.ToString());
				}
				catch (Exception e)
				{
					// On any failure the collection is dropped, the grid is hidden and the full
					// exception text is shown. The count report below is then skipped because
					// dataCollection is null.
					dataCollection = null;
					dgGrid.Visible = false;
					MessageBox.Show(e.ToString());
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}
				// Paged mode reports visible, full and selected counts; unpaged mode reports the
				// collection count and the selected count.
				if (dataCollection != null)	// vše v pořádku, data načtena a zobrezena -> teď update počtu cisel.
				{
					if (IsPagingActive)
						infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(
							new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"),
							"ShowRecordsCount",
							new object[] { DataCollection.VisibleCount, DataCollection.FullCount, DataGrid.SelectedRows.Count });
					else
						infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(
							new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"),
							"ShowRecordsCount",
							new object[] { DataCollection.Count, DataGrid.SelectedRows.Count });

				}
			}
		}

		/// <summary>
		/// Does nothing once the definition is loaded. The first time, it loads columns and headers
		/// and sets sorting without regard to paging; the DataCollection setter later recomputes
		/// sorting with paging taken into account.
		/// </summary>
		private void EnsureGridDefinitionLoaded()
		{
			if (!dgGrid.GridDefinition.Loaded)
			{
				dgGrid.Name = GetDataGridName();
				dgGrid.GridDefinition.ID = GridID;
				dgGrid.GridDefinition.RefreshColumns();
				dgGrid.LoadStructureFromGridDefinition(dataCollection.BasicCollection);
				infrastructure.GlobalUtils.SetGridColumnHeaders(infrastructure.LanguageManager, dgGrid);

				int maxSortingRows;
				if (!Int32.TryParse(infrastructure.ConfigManager.ReadValue("Shop.Application", "MaxSortingRows"), out maxSortingRows))
					maxSortingRows = 150000;

				dgGrid.EnableSorting = dataCollection.BasicCollection.Count < maxSortingRows;

				dataCollection.Infrastructure = infrastructure;
				dataCollection.SortedColumn = dgGrid.SortedColumn != -1 ? dgGrid.GridDefinition.Columns[dgGrid.SortedColumn].PropertyFullName : string.Empty;
				dataCollection.IsDescSorting = dgGrid.SortDirection == SortDirection.DESC;
				dataCollection.SortingEnabled = (dgGrid.SortedColumn != -1) && dgGrid.EnableSorting && !IsPagingActive;

				clearGridCache();
			}
		}

		/// <summary>
		/// True only when the codebook supports paging and the mode is ON or AUTO.
		/// </summary>
		private bool isPagingPossible()
		{
			return
				_supportsPaging
				&& (_pagingMode == EnumPagingMode.ON || _pagingMode == EnumPagingMode.AUTO);
		}

		/// <summary>
		/// Must run after every RowCount change so the cache length matches the row count.
		/// </summary>
		private void clearGridCache()
		{
			if (useGridCache)
				gridCache = new string[dgGrid.RowCount][];
            else
			    gridCache = null;
		}

		/// <summary>
		/// command file name for Import command
		/// </summary>
		public string ImportFileName
		{
			get { return importFileName; }
			set	
			{
				// In modal display the import command is always disabled.
				if (!ShowAsModal)
					importFileName = value;
				else
					importFileName = String.Empty; 
				
				// The separator is shared with the export button, so whichever setter runs last
				// decides whether it is visible.
				if (importFileName != null && importFileName != string.Empty)
				{
					toolStripSeparator1.Visible = true;
					btnImport.Visible = true;
				}
				else
				{
					toolStripSeparator1.Visible = false;
					btnImport.Visible = false;
				}
			}
		}

		/// <summary>
		/// command file name for Export command
		/// </summary>
		public string ExportFileName
		{
			get { return exportFileName; }
			set
			{
				// Like ImportFileName, modal display forces an empty name, which hides the button.
				if(!ShowAsModal)
					exportFileName = value;
				else
					exportFileName = String.Empty;

				if (exportFileName != null && exportFileName != string.Empty)
				{
					toolStripSeparator1.Visible = true;
					btnExport.Visible = true;
				}
				else
				{
					toolStripSeparator1.Visible = false;
					btnExport.Visible = false;
				}
			}
		}

		public ToolStrip UserToolStrip
		{
			get { return tsUserToolStrip; }
		}

		public ToolStrip ToolStrip
		{
			get { return tsToolStrip; }
		}

		Guid moduleID = Guid.Empty;
		/// <summary>
		/// Module ID for selecteding filters (by module)
		/// </summary>
		public Guid ModuleID
		{
			get { return moduleID; }
			set
			{
				// Every assignment reloads the filters, even when the value is unchanged.
				moduleID = value;

				LoadFilters();
			}
		}

		#endregion

		protected BaseCodebook.SyncStructure syncStructure = new BaseCodebook.SyncStructure();

		/// <summary>
		/// Walks columns in index order, not display order, and returns -1 when every column is
		/// hidden.
		/// </summary>
		public int GetFirstVisibleColumn()
		{
			foreach (DataGridViewColumn col in DataGrid.Columns)
			{
				if (col.Visible)
					return col.Index;
			}

			return -1;
		}

		public BaseCodebook():this(null)
		{ }

		public BaseCodebook(DesignerInfrastructure infrastructure)
		{
			// Controls must exist before Infrastructure, theming and the handlers below touch
			// them.
			InitializeComponent();

			Infrastructure = infrastructure;
			ThemeColorManager.ThemeForm(this);

			ActiveFilterColor = Color.Red;
			ShowDetailClientArea = false;

			timSelectionChanged.Interval = SELECTION_CHANGED_TIMER_INTERVAL;
			timDoubleClickEvent.Interval = DOUBLE_CLICK_TIMER_INTERVAL;

			PropertiesForSaving = new List<string>();
			// Names of property paths, separated by semicolons, that are recorded in the saved
			// settings.
			PropertiesForSaving.AddRange("FilterToolbarControl.DateToolbar.WasUserChange;FilterToolbarControl.DateToolbar.PeriodSelectionType;FilterToolbarControl.DateToolbar.ShorthandPeriod;FilterToolbarControl.DateToolbar.IsFilterActive;FilterToolbarControl.DateToolbar.IsAllYear;InfoPanelVisible".Split(';'));

			infoPanel.ResourceManager = new ResourceManager(this.GetType());
			infoPanel.Owner = this;
			InfoPanelPosition = InfoPanelPositionEnum.TOP;

			DataGrid.ShowCellToolTips = VistaSecurity.IsVistaOrHigher();

			dgGrid.BeforePaintHeaderCell += new DataGridViewCellPaintingEventHandler(dgGrid_BeforePaintHeaderCell);
			dgGrid.OnPaintHeaderCellBitmap += new AVDataGrid.PaintHeaderCellBitmap(dgGrid_OnPaintHeaderCellBitmap);

			// When grid cell tooltips are on, the separate ToolTip is cleared and released.
			if (DataGrid.ShowCellToolTips)
			{
				ToolTip.RemoveAll();
				toolTip = null;
			}

			FilterToolbarControl.OnFirstCharChanged += new EventHandler(FilterToolbarControl_OnFirstCharChanged);
			FilterToolbarControl.OnFastFilterChanged += new EventHandler(ftcFilter_OnFastFilterChanged);
			FilterToolbarControl.OnDateFilterChanged += new EventHandler(FilterToolbarControl_OnDateFilterChanged);

			// Setting both names to empty hides the import and export buttons and the separator.
			ExportFileName = string.Empty;
			ImportFileName = string.Empty;

			// The sync structure must be set before the menu is built from it.
			SetSyncStructure();
			ShowSyncMenu();
		}

		#region Create

		bool printButtonsCreated = false;

		#endregion

		private bool _searching = false;

		private bool runSearch = true;

		bool _ShowAsModal = false;

		protected ToolStripItem printStrip = null;

		#region FilterToolbar

		bool _dataRequested = false;

		Period _tempDateFilter = null;
		Period _backupDateFilter = null;

		#endregion

		int memColumn = 0, memRow = 0;

		protected bool DragAndDropEnabled = false;
		protected string DragName = String.Empty;

		#region New StatusLabel rules

		bool _canShowDetailClientArea = false;

		#endregion

		#region InfoPanel

		InfoPanelPositionEnum _infoPanelPosition = InfoPanelPositionEnum.TOP;
		
		#endregion

		private bool _menuMoveUpDownEnabled = true;

		private bool _ReadOnly = false;

		protected bool _loading = true;

		private int pagingLock = 0;


		private void setInfoPanelVisible(bool value)
		{
			infoPanel.Visible = value;
			// The button for reopening the panel appears only when the panel is hidden and there
			// is text to show.
			btnShowInfoPanel.Visible = ((value == false) && !string.IsNullOrEmpty(InfoText));

			adjustLblSubtitleWidth();

			if (value)
			{
				// When shown, the splitter minimum makes room for the top area plus 10 pixels and
				// the detail height is reapplied; when hidden, the minimum falls back to the
				// DOUBLE_CLICK_TIMER_INTERVAL constant. Settings are saved on every change.
				splitter1.MinSize = getTopMinHeight() + 10;
				setDetailHeight(gpDetail.Height); //update na samespånou výšku
			}
			else splitter1.MinSize = DOUBLE_CLICK_TIMER_INTERVAL;

			SaveSettings();
		}

		private void setInfoPanelPosition(InfoPanelPositionEnum value)
		{
			_infoPanelPosition = value;

			switch (value)
			{
				case InfoPanelPositionEnum.TOP:
					infoPanel.Parent = gpBackground;
					infoPanel.Dock = DockStyle.Top;
					infoPanel.BackgroundImageEnabled = false;
					break;
				case InfoPanelPositionEnum.RIGHT:
					infoPanel.Parent = panel1;

					// Width is capped at half the panel. Example: a panel 300 wide allows at most
					// 150. Dock is cleared before setting the width so the new width takes effect
					// before right docking.
					int value_50 = SELECTION_CHANGED_TIMER_INTERVAL;
					if (value_50 > panel1.Width / 2) value_50 = panel1.Width / 2;

					DataGrid.BringToFront();
					infoPanel.Dock = DockStyle.None;
					infoPanel.Width = value_50;
					infoPanel.Dock = DockStyle.Right;

					infoPanel.BackgroundImageEnabled = true;
					break;
			}
		}

		private bool isColumnFiltered(int colIndex)
		{
			DataGridViewColumn col = dgGrid.Columns[colIndex];

			// Falls back to the column name when the column has no bound property.
			string colName = col.DataPropertyName;
			if (string.IsNullOrEmpty(colName)) colName = col.Name;

			bool result = isColumnFiltered(colName);

			return result;
		}

		protected virtual bool IsOtherFilterActive(string colName)
		{
			return false;
		}

		/// <summary>
		/// Checks in order: the date filter for createdon/createon, fast-filter constraints, the
		/// selected saved filter (bounds-checked), the first-character filter for name/productname,
		/// then the subclass hook. Name comparisons ignore case, and the first match wins.
		/// </summary>
		private bool isColumnFiltered(string colName)
		{
			bool result = false;

			if (ftcFilter.IsDateFilterActive)
			{
				if (colName.ToLower() == "createdon" || colName.ToLower() == "createon")
					result = true;
			}

			string[] constrNames;

			if (ftcFilter.FastFilter != null && !result)
			{
				constrNames = getConstraintNames(colName);
				result = ftcFilter.FastFilter.ContainsConstraints(constrNames);
			}

			if (!result && ftcFilter.SelectedFilter != -1 && ftcFilter.ActivateFilterButtonState && filters != null && filters.Count > ftcFilter.SelectedFilter)
			{
				Filter selFilter = filters[ftcFilter.SelectedFilter];

				constrNames = getConstraintNames(colName);
				result = selFilter.ContainsConstraints(constrNames);
			}

			if (!result && !string.IsNullOrEmpty(ftcFilter.SelectedCharFilter) && ftcFilter.SelectedCharFilter != "*")
                result = colName.ToLower() == "name" || colName.ToLower() == "productname";

			if (!result && IsOtherFilterActive(colName)) result = true;
			

			return result;
		}

		/// <summary>
		/// Subclasses can map a column to several constraint names; by default a column maps to
		/// itself.
		/// </summary>
		protected virtual string[] getConstraintNames(string colName)
		{
			return new string[] { colName };
		}

		protected virtual string[] getSortConstraintNames(string colName)
		{
			return new string[] { colName };
		}

		private void dgGrid_OnPaintHeaderCellBitmap(object sender, PaintHeaderCellBitmapEventArgs e)
		{
			bool isFiltered = isColumnFiltered(e.GridViewCellPaintingEventArgs.ColumnIndex);

			if (isFiltered)
			{
				e.Image = ftcFilter.ActiveFilterIcon;
				// Content moves 16 pixels right to make room for the filter icon.
				Rectangle newContentBounds = new Rectangle(e.ContentBounds.X + 16, e.ContentBounds.Y, e.ContentBounds.Width - 16, e.ContentBounds.Height);
				e.ContentBounds = newContentBounds;
			}
		}

		private void dgGrid_BeforePaintHeaderCell(object sender, DataGridViewCellPaintingEventArgs e)
		{
			bool isFiltered = isColumnFiltered(e.ColumnIndex);

			if (isFiltered)
			{
				// Filtered headers use ActiveFilterColor and mark the paint event as handled.
				e.CellStyle.ForeColor = ActiveFilterColor;
				e.Handled = true;
			}
		}

		#region SynchronizeMenu

		/// <summary>
		/// Synchronizace catalog/orders/customers/settings
		/// </summary>
		protected ToolStripDropDownButton SyncDropDown
		{
			get { return tsSyncDropDown; }	// ToolStrip sloužící pro synchronizaci...
		}

		#region ContextMenu

		ToolStripMenuItem tsmiFillColumn = null;
		ToolStripMenuItem tsmiFillColumnWithRewrite = null;
		protected bool ContextMenuUpdated = false;

		ToolStripMenuItem tsmiFillColumnWithRewriteM = null;
		ToolStripMenuItem tsmiFillColumnM = null;

		#endregion

		bool UpdateGuiSyncMark = false;
		bool SyncHandled = false;

		protected virtual void SetSyncStructure()
		{
			// By default, sync and download-changes are off and the other three actions are on, so
			// the menu shows three items.
			syncStructure.DownloadAll = true;
			syncStructure.UploadAll = true;
			syncStructure.UploadChanges = true;
			syncStructure.DownloadChanges = false;
			syncStructure.SyncEnabled = false;
			syncStructure.SyncType = "CATALOGUE";
		}

		protected virtual void ShowSyncMenu()
		{
			// The menu is rebuilt from scratch each time, keeping a fixed item order, and hidden
			// when it ends up empty.
			tsSyncDropDown.DropDownItems.Clear();
			if (syncStructure.SyncEnabled) tsSyncDropDown.DropDownItems.Add(tsSync);
			if (syncStructure.UploadChanges) tsSyncDropDown.DropDownItems.Add(tsSendChanges);
			if (syncStructure.UploadAll) tsSyncDropDown.DropDownItems.Add(tsSendAll);
			if (syncStructure.DownloadChanges) tsSyncDropDown.DropDownItems.Add(tsDownloadChanges);
			if (syncStructure.DownloadAll) tsSyncDropDown.DropDownItems.Add(tsDownloadAll);

			tsSyncDropDown.Visible = tsSyncDropDown.DropDownItems.Count > 0;
		}

		#endregion

		/// <summary>
		/// Close all opened MasterEditForms
		/// </summary>
		public void CloseOpenedForms()
		{
			while (openedForms.Count > 0) openedForms[0].ForceClose();
			// This is reached only after the loop has emptied the list, which requires each
			// ForceClose to remove its own form from openedForms.
			openedForms.Clear();
		}

		#region ContextMenu

		/// <summary>
		/// Metoda zajišťující zobrazeí kontextového menu.
		/// </summary>
		protected virtual void UpdateContextMenu()
		{
			try
			{
				// Items are added only once. The flag is set only after the try block's build
				// succeeds, and exceptions are logged rather than rethrown.
				if (!ContextMenuUpdated)
				{
					ToolStripMenuItem item = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(251) + "...");
					item.Image = btnEdit.Image;
					tsmiEdit = item;
					item.Font = new Font(item.Font, FontStyle.Bold);
					item.Click += new EventHandler(btnEdit_Click);
					gridMenu.Items.Add(item);

					gridMenu.Items.Add(new ToolStripSeparator());


					item = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(2538));
					item.Click += new EventHandler(MarkItemAsChanged);
					item.Image = Properties.Resources.ico_selected;
					gridMenu.Items.Add(item);

					tsmiFillColumn = new ToolStripMenuItem();
					tsmiFillColumn.Text = infrastructure.LanguageManager.GetString(2544);
					tsmiFillColumn.Tag = infrastructure.LanguageManager.GetString(2544);
					tsmiFillColumn.Click += new EventHandler(btnFillColumn_Click);
					gridMenu.Items.Add(tsmiFillColumn);

					tsmiFillColumnWithRewrite = new ToolStripMenuItem();
					tsmiFillColumnWithRewrite.Name = "tsmiFillColumnWithRewrite";
					tsmiFillColumnWithRewrite.Text = infrastructure.LanguageManager.GetString(2586);
					tsmiFillColumnWithRewrite.Tag = infrastructure.LanguageManager.GetString(2586);
					tsmiFillColumnWithRewrite.Click += new EventHandler(btnFillColumnWithRewrite_Click);
					gridMenu.Items.Add(tsmiFillColumnWithRewrite);

					item = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(2539));
					item.Name = "btnDeleteItems";
					item.Image = btnDelete.Image;
					tsmiDelete = item;
					item.Click += new EventHandler(btnDelete_Click);
					gridMenu.Items.Add(item);

					// The add item and the print strip are omitted when the export name is
					// "ORDER", compared case-insensitively.
					if (string.IsNullOrEmpty(exportFileName) || exportFileName.ToUpper() != "ORDER")
					{
						gridMenu.Items.Add(new ToolStripSeparator());
						item = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(2540));
						item.Image = btnAdd.Image;
						tsmiAdd = item;
						item.Click += new EventHandler(btnAdd_Click);
						gridMenu.Items.Add(item);

						if (printStrip != null)
						{
							gridMenu.Items.Add(new ToolStripSeparator());
							gridMenu.Items.Add(printStrip);
						}
					}
				}

				ContextMenuUpdated = true;
			}
			catch (Exception e)
			{
				ProtocolSender.Instance.LogException(e, Infrastructure);
			}
		}
		ToolStripMenuItem tsmiAdd = null;
		ToolStripMenuItem tsmiEdit = null;
		ToolStripMenuItem tsmiDelete = null;

		#endregion

		#region UpdateTexts

		void UpdateTexts()
		{
			#region AutomaticTranslations

			// Without infrastructure, no translation happens at all.
			if (infrastructure == null) return;

			infrastructure.LanguageManager.LocalizeControl(this);

			#endregion

			#region ManualTranslations

			//Tyto je nutno převést ručně, automaticky to nejde...
			btnExport.Text = btnExport.ToolTipText = infrastructure.LanguageManager.GetString(194);
			btnImport.ToolTipText = infrastructure.LanguageManager.GetString(3644);
			tsRecord.Text = infrastructure.LanguageManager.GetString(2337);

			UpdateGuiSync();
			UpdateContextMenu();
			CreatePrintButtons();

			if (ShowAsModal)
			{
				InfoText = infrastructure.LanguageManager.GetString(this.GetType().Name + ".Modal.InfoText");


				HeaderSubtitle = infrastructure.LanguageManager.GetString(this.GetType().Name + ".Modal.HeaderSubtitle");
				// In modal display, an empty type-specific subtitle falls back to the shared
				// BaseCodebook key.
				if (string.IsNullOrEmpty(HeaderSubtitle))
					HeaderSubtitle = infrastructure.LanguageManager.GetString("BaseCodebook.Modal.HeaderSubtitle");
			}

			#endregion
		}

		#endregion

		#region

		private int GetAgendLabel()
		{
			// Maps the sync type case-insensitively to a language string ID, returning -1 when the
			// type is null or unknown.
			if (syncStructure.SyncType == null) return -1;

			switch (syncStructure.SyncType.ToLower())
			{
				case "catalogue":
					return 1224;
				case "orders":
					return 1226;
				case "customers":
					return 1225;
				case "settings":
					return 1227;
				case "layout":
					return 1228;

				default:
					return -1;
			}
		}

		private int GetAgendLabelAll()
		{
			// Same mapping as GetAgendLabel, but with separate string IDs for the all-data
			// variants.
			if (syncStructure.SyncType == null) return -1;

			switch (syncStructure.SyncType.ToLower())
			{
				case "catalogue":
					return 1229;
				case "orders":
					return 1231;
				case "customers":
					return 1230;
				case "settings":
					return 1232;
				case "layout":
					return 1233;

				default:
					return -1;
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// Nastavuje text tlačítka pro synchronizaci.
		/// </summary>
		public string SynchronizationText
		{
			get { return tsSyncDropDown.Text; }

			set
			{
				// The button text and its tooltip are always kept identical.
				tsSyncDropDown.Text = value;
				tsSyncDropDown.ToolTipText = value;
			}
		}

		/// <summary>
		/// Text na položce vláčí všechna data
		/// </summary>
		public string DownloadAllText
		{
			get { return tsDownloadAll.Text; }

			set
			{
				tsDownloadAll.Text = value;
				tsDownloadAll.ToolTipText = value;
			}
		}

		/// <summary>
		/// text na tléto položce -> postahuje pouze pozměněná data
		/// </summary>
		public string DownloadChangedText
		{
			get { return tsDownloadChanges.Text; }

			set
			{
				tsDownloadChanges.Text = value;
				tsDownloadChanges.ToolTipText = value;
			}
		}

		#endregion
	}
}
