/*
 * Base user control for codebook screens: a data grid with a filter toolbar, an optional detail
 * area below a splitter, an info panel, warnings, paging controls and record menus. Assigning
 * Infrastructure first wires the grid definition, the filter toolbar, help topics and an audit
 * event that forwards object changes to the virtual AfterChangeObjectProcess hook. Filtering works
 * in two layers: main filters on the toolbar and temporary filters, a date period or a
 * first-character filter, that back up the main values and restore them when removed. Filter
 * changes run inside a LockData/UnlockData counter and mark data as requested, and EnsureData or
 * PrepareData is called only afterwards. Derived codebooks customise behaviour by overriding the
 * protected virtual methods.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Media;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing.Imaging;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.UserFilters;

namespace Quaretix.InShop.Designer.Codebooks
{
   public partial class BaseCodebook : UserControl
   {
      private const int SELECTION_CHANGED_TIMER_INTERVAL = 200;
      private const int DOUBLE_CLICK_TIMER_INTERVAL = 50;


      /// <summary>
      /// Stored as given, with no range check, so zero or negative values are accepted unchanged.
      /// </summary>
      public int MaxCountForAutoPaging
      {
         get => _maxCountForAutoPaging;
         set => _maxCountForAutoPaging = value;
      }

      public bool UseGridCache
      {
         get { return useGridCache; }
         set { useGridCache = value; }
      }


      /// <summary>
      /// Composite format string with one placeholder, to be filled by string.Format.
      /// </summary>
      protected const string CONFIG_SECTION_NAME = "Modules.GUI.Codebooks.{0}";
      private Rectangle dragBoxFromMouseDown;

      /// <summary>
      /// These keys take two placeholders, so string.Format needs two arguments; with only one it
      /// throws FormatException.
      /// </summary>
      private const string CONFIG_DETAIL_AREA_HEIGHT_COMPUTER_USER = "DetailAreaKey.{0}.{1}";
      private const string CONFIG_DETAIL_AREA_VISIBLE_COMPUTER_USER = "ShowDetailAreaKey.{0}.{1}";
      private const string CONFIG_PRINT_TEMPLATE_COMPUTER_USER = "PrintTemplateKey.{0}.{1}";
      protected const string PRODUCTSCODEBOOKEDIT_LEFT_COMPUTER_USER_KEY = "ProductsCodebookEdit.Left.{0}.{1}";
      protected const string PRODUCTSCODEBOOKEDIT_TOP_COMPUTER_USER_KEY = "ProductsCodebookEdit.Top.{0}.{1}";
      private DataGridViewSelectedRowCollection selectedRowCollection;
      private DesignerInfrastructure infrastructure;
      /// <summary>
      /// Its null state feeds IsDataPrepared and decides whether the move up/down menu items can be
      /// enabled at all.
      /// </summary>
      private SortedCollection dataCollection;
      private MasterModalDialog masterModalDialog;

      /// <summary>Mezipaměti dat gridu entit</summary>
      /// <remarks>
      /// <para>Jedna celá záložka(string[]) se udržuje jako jeden string[], který představuje řádky gridu a uvnitř je pole sloupců</para>
      /// </remarks>
      private string[][] gridCache;

      private List<Filter> filters;

      private string exportFileName;
      private string importFileName;

      private ToolStripDropDownButton printButton;
      private ToolStripMenuItem removeTemplateButton;
      private ToolStripMenuItem tsmiShowHideDetailPanel;
      private string helpTopic;

      private AVGradientPanel gpBackground;
      private AVThickPanel tpHeader;
      private FilterToolbarControl ftcFilter;
      private AVDataGrid dgGrid;
      private ToolStrip tsToolStrip;
      public ToolStripButton btnAdd;
      private ToolStripButton btnEdit;
      private ToolStripButton btnDelete;
      private ImageList ilImages;
      private AVGradientPanel gpDetail;
      private Panel pnlDetailClientArea;
      private Splitter splitter1;
      private System.Windows.Forms.Timer timSelectionChanged;
      private Panel panel1;
      private System.Windows.Forms.Timer timDoubleClickEvent;
      private ToolStripSeparator toolStripSeparator1;
      private ToolStripButton btnExport;
      private ToolStripDropDownButton btnImport;
      private ToolStripMenuItem tsImportFromCSV;
      private ToolStripMenuItem tsImportFromXML;
      private ToolStripDropDownButton tsSyncDropDown;
      private ToolStripMenuItem tsSync;
      private ToolStripMenuItem tsSendChanges;
      private ToolStripMenuItem tsSendAll;
      private ToolStripMenuItem tsDownloadChanges;
      private ToolStripMenuItem tsDownloadAll;
      private ToolStripSeparator toolStripSeparator2;
      private ToolStripDropDownButton tsRecord;
      private ContextMenuStrip gridMenu;
      private MKToolTip toolTip;
      private Button btnDetailOff;
      private AVThinPanel bottomPanel;
      private Button btnDetailOn;
      private System.Windows.Forms.ToolTip toolTip1;
      private Label lblSubtitle;
      private InfoPanel infoPanel;
      private Button btnShowInfoPanel;
      private ToolStripMenuItem tsMenuMoveUp;
      private ToolStripMenuItem tsMenuMoveDown;
      protected WarningPanel warningPanel;
      private System.Windows.Forms.Timer timCheckServerChanges;
      private ToolStrip tsPaging;
      private ToolStripButton tsFirstPage;
      private ToolStripButton tsLastPage;
      private ToolStripButton tsNextPage;
      private ToolStripButton tsPrevPage;
      private ToolStripLabel tsCurrentPage;
      private ToolStripDropDownButton tsPagingMode;
      private ToolStripMenuItem tsPagingModeAlways;
      private ToolStripMenuItem tsPagingModeAuto;
      private ToolStripMenuItem tsPagingModeDisabled;
      private ToolStripSeparator tsPagingSeparator;
      private ToolStripSeparator toolStripSeparator3;
      private ToolStripMenuItem tsPagingSetup;
      private Panel pnlPagingSetup;
      private Label lblAutoPagingFrom;
      private Label lblPageLen;
      private PKNumericUpDown numAutoPagingFrom;
      private PKNumericUpDown numPageLen;
      private System.Windows.Forms.Timer timPagingSetup;
      private PKHoverButton btnClosePagingSetup;
      private Panel pnlGoToPage;
      private PKHoverButton btnCloseGoToPage;
      private Label lblGoToPage;
      private PKNumericUpDown numGoToPage;
      public ToolStrip tsUserToolStrip;


      /// <summary>
      /// struct supporting use of PeekMessage funkction
      /// </summary>
      [StructLayout(LayoutKind.Sequential)]
      private struct MSG
      {
         /// <summary>
         /// Sequential layout keeps the fields in the order of the native message record that
         /// PeekMessage fills; pt_x and pt_y hold the point as two separate ints.
         /// </summary>
         public IntPtr hwnd;
         public uint message;
         public IntPtr wParam;
         public IntPtr lParam;
         public int time;
         public int pt_x;
         public int pt_y;
      }
      /// <summary>
      /// Polls message queue without blocking
      /// </summary>
      /// <param name="msg"></param>
      /// <param name="hwnd"></param>
      /// <param name="msgMin"></param>
      /// <param name="msgMax"></param>
      /// <param name="remove"></param>
      /// <returns>true, if message is available right now</returns>
      [DllImport("user32.dll", EntryPoint = "PeekMessage", CharSet = CharSet.Auto)]
      private static extern bool PeekMessage([In, Out] ref MSG msg, [In] HandleRef hwnd, int msgMin, int msgMax, int remove);


      //=======================================================================================================
      #region ...:: Public Members ::...
      //=======================================================================================================

      #region ...:: Tip ::...
      /// <summary>
      /// ToolTip criteriaManager pro ovládací prvky na codebooku.
      /// </summary>
      public MKToolTip Tip
      {
         get
         {
            return toolTip;
         }
         set
         {
            toolTip = value;
         }
      }
      #endregion ...:: Tip ::...

      public ToolStripDropDownButton RecordMenu
      {
         get { return tsRecord; }
      }

      /// <summary>
      /// Redirects to the grid's menu instead of the control's own, so a menu assigned here is the
      /// one the grid shows.
      /// </summary>
      public ContextMenuStrip ContextMenuStrip
      {
         get { return DataGrid != null ? DataGrid.ContextMenuStrip : null; }
         set { DataGrid.ContextMenuStrip = value; }
      }

      #region ...:: SettingsLoaded ::...
      public bool SettingsLoaded
      {
         get
         {
            return _settingsLoaded;
         }
      } // SettingsLoaded
      #endregion ...:: SettingsLoaded ::...

      #region ...:: DependentModules ::...
      /// <summary>
      /// Null in the base class means no dependencies; callers must test for null rather than
      /// expect an empty array.
      /// </summary>
      public virtual Guid[] DependentModules
      {
         get
         {
            return null;
         }
      } // DependentModules
      #endregion ...:: DependentModules ::...

      #region ...:: ToolTip ::...
      /// <summary>
      /// Read-only view of the same toolTip field that Tip exposes, so assigning Tip also changes
      /// what this returns.
      /// </summary>
      public MKToolTip ToolTip
      {
         get
         {
            return toolTip;
         }
      }
      #endregion ...:: ToolTip ::...

      #region ...:: SupportsPaging ::...
      /// <summary>
      /// Zda konkrétní stromeček podporuje či nepodporuje stránkování.
      /// </summary>
      public bool SupportsPaging
      {
         get
         {
            return _supportsPaging;
         }
         set
         {
            _supportsPaging = value;
         }
      } // SupportsPaging
      #endregion ...:: SupportsPaging ::...

      #region ...:: PageSize ::...
      /// <summary>
      /// Velikost stránky v zaznamech (pouze renderovaných).
      /// </summary>
      public int PageSize
      {
         get
         {
            return _PageSize;
         }
         // The value is always stored. Paging changes only follow when paging is supported, and
         // the current page size changes only in ON mode; e.g. with SupportsPaging false, PageSize
         // = 50 is just remembered.
         set
         {
            _PageSize = value;
            if (!_supportsPaging) return;
            if (_pagingMode == EnumPagingMode.ON) _CurrentPageSize = value;
            pageSizeUpdated();
         }
      } // PageSize
      #endregion ...:: PageSize ::...

      #region ...:: PagingMode ::...
      /// <summary>
      /// zda se má aplikovat PageSize a zda se má plavat automaticky
      /// </summary>
      public EnumPagingMode PagingMode
      {
         get
         {
            return _pagingMode;
         }
         // All mode changes go through SetPagingMode, so the property and direct calls behave the
         // same.
         set
         {
            SetPagingMode(value);
         }
      } // PagingMode
      #endregion ...:: PagingMode ::...

      public string[] PagingSortableColumns { get; set; }


      #region property Infrastructure
      public DesignerInfrastructure Infrastructure
      {
         get { return infrastructure; }
         // A null assignment is ignored and the previous infrastructure stays in place, while any
         // non-null assignment refreshes the texts.
         set
         {
            if (value == null) return;

            bool wasAssigned = infrastructure != null;
            infrastructure = value;
            UpdateTexts();

            // The rest runs only on the first non-null assignment, so the AfterChangeObject
            // handler is attached once; later assignments do not rewire the grid definition, the
            // filter toolbar or the subscription.
            if (wasAssigned) return;
            dgGrid.GridDefinition.DBEngine =
               infrastructure.DbEngine;
            dgGrid.GridDefinition.AccountID =
               infrastructure.BusinessCore.UserSession.IDAccount;
            dgGrid.GridDefinition.GridVariation = 0;

            ftcFilter.Infrastructure = infrastructure;
            // Přihlásí se k eventu kvůli auditu
            infrastructure.BusinessCore.AfterChangeObject += BusinessCore_AfterChangeObject;
            // A help topic set before any infrastructure existed could not be registered by the
            // HelpTopic setter, so it is applied here to both the control and the grid.
            if (!string.IsNullOrEmpty(helpTopic))
            {
               infrastructure.SetHelpTopic(this, this.helpTopic);
               infrastructure.SetHelpTopic(dgGrid, this.helpTopic);
            }
            infoPanel.LanguageManager = infrastructure.LanguageManager;
            // Saved filters are loaded only once a module identity is set; with Guid.Empty the
            // filter list is left as it is.
            if (ModuleID != Guid.Empty)
            {
               LoadFilters();
            }

            WriteDebug("Infrastructure assigned");
            showIfAgendIsChangedOnServer();
         }//set
      } // Infrastructure
      #endregion property Infrastructure

      /// <summary>
      /// Forwards the audit event to the virtual hook, so derived codebooks react by overriding
      /// instead of subscribing themselves.
      /// </summary>
      private void BusinessCore_AfterChangeObject(int Key, EnumSaveState actionState, Type type, int? ParentID)
      {
         AfterChangeObjectProcess(Key, actionState, type, ParentID);
      }

      /// <summary>
      /// Empty in the base class; overrides receive the changed key, the save state, the object
      /// type and the optional parent ID.
      /// </summary>
      protected virtual void AfterChangeObjectProcess(int Key, EnumSaveState actionState, Type type, int? ParentID)
      {

      }

      /// <summary>
      /// A nesting counter, not a flag: two LockData calls need two UnlockData calls before
      /// IsDataLock returns false.
      /// </summary>
      public void LockData()
      {
         _dataLock++;
      }

      public void UnlockData()
      {
         // Clamped at zero, so extra unlocks leave the counter at zero instead of making it
         // negative.
         if (_dataLock > 0) _dataLock--;
      }
      public bool IsDataLock()
      {
         return _dataLock > 0;
      }

      /// <summary>
      /// True only when data exists and no request is pending; DataRequested sets the pending flag
      /// and DataPrepared clears it.
      /// </summary>
      public bool IsDataPrepared
      {
         get
         {
            return !_dataRequested && dataCollection != null;
         }
      }

      protected void DataRequested()
      {
         _dataRequested = true;
      }

      protected void DataPrepared()
      {
         _dataRequested = false;
      }

      public bool IsTempFilter
      {
         get
         {
            return GetIsTempFilter();
         }
      }

      /// <summary>
      /// Null, empty and "*" all mean that no first-character filter is set.
      /// </summary>
      private bool isSetCharFilter(string value)
      {
         if (string.IsNullOrEmpty(value)) return false;
         else if (value == "*") return false;
         else return true;
      }

      /// <summary>
      /// A temporary character filter exists only when both the backup and the current value are
      /// real and differ; e.g. backup "A" and current "B" gives true, while backup "A" and current
      /// "*" gives false.
      /// </summary>
      private bool isSetTempCharFilter()
      {
         bool result = isSetCharFilter(_backupFirstChar)
            && isSetCharFilter(FilterToolbarControl.SelectedCharFilter)
            && _backupFirstChar != FilterToolbarControl.SelectedCharFilter;

         return result ;
      }

      protected virtual bool GetIsTempFilter()
      {
         // && binds tighter than ||, so this reads (date toolbar visible and temp date set) or a
         // temporary character filter is set.
         if (FilterToolbarControl.DateToolbarVisible && _tempDateFilter != null || isSetTempCharFilter()) return true;
         else return false;
      }

      /// <summary>
      /// Overridden means that a temporary filter replaced a main date period that was saved for
      /// later restore.
      /// </summary>
      protected virtual bool IsMainFilterOverriden()
      {
         return IsTempFilter && _backupDateFilter != null;
      }

      /// <summary>
      /// Builds a key suffix; e.g. a temp date set while a main date period was active gives
      /// "Override.Date", and a temp date with no main period gives "Active.Date".
      /// </summary>
      protected virtual string GetTempFilterKey()
      {
         string result = "";
         if (!IsMainFilterOverriden())
         {
            result += "Active";
         }
         else
            result += "Override";
         if (_tempDateFilter != null)
            result += ".Date";
         return result;
      }

      /// <summary>
      /// Resets the page, then clears any earlier warning with the same code so at most one
      /// temp-filter warning is shown, and re-adds it only while a temp filter is still active.
      /// </summary>
      protected virtual void TempFilterChanged()
      {
         ResetPage();
         String warningCode = "TempFilterActive";
         warningPanel.ClearAll(warningCode);
         if (IsTempFilter)
         {
            string key = GetTempFilterKey();
            // Overrides of GetTempFilterKey may return an empty key, which would give a bare
            // "Warning.TempFilter." lookup.
            if (string.IsNullOrEmpty(key))
               key = "TempFilterActive";
            string text = getText("Warning.TempFilter." + key, "Výpis je filtrován. Přitom mohly být změněny vámi nastavené filtry");
            string actionString = getText("Warning.TempFilterButton", "Zrušit filtr");
            this.warningPanel.AddInfo(text, actionString, TEMPFILTERDISCARDACTION, warningCode);
         }
      }


      /// <summary>
      /// Action identifier passed with the warning, which links the warning's discard button to
      /// this codebook's handling.
      /// </summary>
      private const string TEMPFILTERDISCARDACTION = "TempFilterDiscardAction";

      internal void DeactivateAllFilters()
      {
      }

      /// <summary>
      /// Přechod na dočasné filtry.
      /// </summary>
      public void StartTempFilters(string[] except)
      {
         DeactivateAllFilters(false, except, true);
         _isTempFilter = true;
      }

      /// <summary>
      /// Zruší holé filtry.
      /// </summary>
      public void DeactivateAllFilters(bool ensureData, string[] except)
      {
         DeactivateAllFilters(ensureData, except, false);
      }

      /// <summary>
      /// Zruší holé filtry.
      /// </summary>
      public void DeactivateAllFilters(bool ensureData, string[] except, bool backupMainFilters)
      {
         // The lock batches all filter changes. The finally block resets the page and releases the
         // lock even if a step throws, and EnsureData runs only after the lock is released.
         LockData();
         try
         {
            DoDeactivateMainFilters(except, backupMainFilters);
            // restore is false here, so a backed-up first-character value is kept rather than
            // restored; a later DeactivateTempFilters(true) brings it back.
            DoDeactivateTempFilters(false, ensureData);
         }
         finally
         {
            ResetPage();
            UnlockData();
            if (ensureData)
               EnsureData();
         }
      }

      /// <summary>
      /// Tokens in except are compared case-insensitively, e.g. {"Fast"} keeps the active fast
      /// filter. The first-character filter is cleared only when backupMainFilters is true and
      /// "firstchar" is not excepted.
      /// </summary>
      protected virtual void DoDeactivateMainFilters(string[] except, bool backupMainFilters)
      {
         if (!isInArray(except, "unsorted"))
            FilterToolbarControl.ViewSortedButtonChecked = false;
         if (!isInArray(except, "changed"))
            FilterToolbarControl.ViewChangedButtonChecked = false;
         if (!isInArray(except, "unprepared"))
            FilterToolbarControl.ViewUnpreparedButtonChecked = false;
         if (!isInArray(except, "mainfilter"))
            FilterToolbarControl.SelectedFilter = -1;
         if (!isInArray(except, "fast"))
            FilterToolbarControl.ActiveFastFilter = null;
         if (backupMainFilters && !isInArray(except, "firstchar"))
            deactivateFirstCharFilter(except, backupMainFilters);
      }

      /// <summary>
      /// Saves the current character before replacing it with "*", which isSetCharFilter treats as
      /// no filter.
      /// </summary>
      private void deactivateFirstCharFilter(string[] except, bool backupMainFilters)
      {
         if (backupMainFilters)
            _backupFirstChar = FilterToolbarControl.SelectedCharFilter;
         FilterToolbarControl.SelectedCharFilter = "*";
      }

      /// <summary>
      /// Case-insensitive membership test through ToLower; a null array or an empty value always
      /// yields false.
      /// </summary>
      protected bool isInArray(string[] array, string value)
      {
         if (string.IsNullOrEmpty(value) || array == null)
            return false;
         foreach (string item in array)
            if (item.ToLower() == value.ToLower())
               return true;

         return false;
      }


      /// <summary>
      /// Zruší filtry
      /// </summary>
      public void DeactivateTempFilters()
      {
         // Defaults to reloading data once the temp filters are removed.
         DeactivateTempFilters(true);
      }

      /// <summary>
      /// Zruší filtry
      /// </summary>
      public void DeactivateTempFilters(bool ensureData)
      {
         LockData();
         try
         {
            // Read before clearing, because DoDeactivateTempFilters resets the state that
            // IsTempFilter depends on.
            bool wasActive = IsTempFilter;
            DoDeactivateTempFilters(true);
            if (wasActive)
            {
               // Runs only if a temp filter was active; IsTempFilter is now false, so this just
               // resets the page and removes the warning before data is marked as requested.
               TempFilterChanged();
               DataRequested();
            }
         }
         finally
         {
            UnlockData();
            if (ensureData)
               EnsureData();
         }

      }

      /// <summary>
      /// Can be overloaded to deactivate other filters;
      /// </summary>
      /// <param name="restore"></param>
      protected virtual void DoDeactivateTempFilters(bool restore)
      {
         // Defaults ensureData to true, so a needed refresh marks data as requested.
         DoDeactivateTempFilters(restore, true);
      }

      protected virtual void DoDeactivateTempFilters(bool restore, bool ensureData)
      {
         // Date part: the temp period is dropped, and a saved main period is put back and
         // reactivated. Character part: the saved value is restored, or "*" is set, and the backup
         // is cleared only when restoring.
         _isTempFilter = false;

         bool needRefresh = false;

         if (FilterToolbarControl.DateToolbarVisible)
         {
            needRefresh = _tempDateFilter != null;
            _tempDateFilter = null;

            if (_backupDateFilter != null)
            {
               FilterToolbarControl.DateToolbar.Period = _backupDateFilter;
               _backupDateFilter = null;
               FilterToolbarControl.DateToolbar.IsFilterActive = true;
            }
         }
         if (!string.IsNullOrEmpty(_backupFirstChar) && _backupFirstChar != "*")
         {
            needRefresh = true;
            if (restore)
               FilterToolbarControl.SelectedCharFilter = _backupFirstChar;
            else
               FilterToolbarControl.SelectedCharFilter = "*";
            if (restore)
               _backupFirstChar = string.Empty;
         }

         // A refresh is only marked, not performed; the caller's EnsureData or PrepareData loads
         // the data.
         if (needRefresh && ensureData)
            DataRequested();
      }


      public void SetTempDateFilter(string tempDateFilter)
      {
         // The main period is backed up only for the first temp filter while a main date filter is
         // active, so repeated temp calls do not overwrite it with an earlier temp period.
         if (FilterToolbarControl.DateToolbarVisible && FilterToolbarControl.IsDateFilterActive)
         {
            if (_tempDateFilter == null)
               _backupDateFilter = FilterToolbarControl.DateToolbar.Period;
         }
         _tempDateFilter = FilterToolbarControl.DateToolbar.ParsePeriod(tempDateFilter);
         FilterToolbarControl.DateToolbar.Period = _tempDateFilter;
         FilterToolbarControl.DateToolbar.IsFilterActive = true;
         TempFilterChanged();
         PrepareData();
      }

      /// <summary>
      /// Ignored while the date toolbar is hidden.
      /// </summary>
      public void SetDateFilter(string dateFilter)
      {
         if (FilterToolbarControl.DateToolbarVisible)
         {
            FilterToolbarControl.DateToolbar.SetFilterFromString(dateFilter);
         }
      }








      public Panel DetailClientArea
      {
         get { return pnlDetailClientArea; }
      }

      public AVGradientPanel DetailWindowClientArea
      {
         get { return gpDetail; }
      }

      public bool ShowDetailClientArea
      {
         get { return gpDetail.Visible; }
         // bottomPanel shows only when the detail area is hidden and had been shown before. The
         // first true sets _canShowDetailClientArea, which stays set, so a later false makes
         // bottomPanel visible, while an initial false keeps it hidden.
         set
         {
            bottomPanel.Visible = !value && _canShowDetailClientArea;
            gpDetail.Visible = value;
            splitter1.Visible = value;
            if (value)
            {
               if (!_canShowDetailClientArea)
               {
                  _canShowDetailClientArea = true;
               }
               splitter1.Dock = DockStyle.Bottom;
               gpDetail.Dock = DockStyle.Bottom;
               bottomPanel.Visible = false;
               gpBackground.Dock = DockStyle.Fill;
            }
            else
            {
               gpBackground.Dock = DockStyle.Fill;
               splitter1.Dock = DockStyle.Bottom;
               // Undocking keeps the hidden detail panel from holding space in the layout.
               gpDetail.Dock = DockStyle.None;
            }

            if (tsmiShowHideDetailPanel != null)
               tsmiShowHideDetailPanel.Checked = value;

            btnDetailOff.Visible = gpDetail.Visible;
         }
      }

      protected List<string> PropertiesForSaving { get; set; }

      /// <summary>
      /// Toggles the detail area and persists the new state at once.
      /// </summary>
      private void tsMenuShowHideDetailPanel_Click(System.Object sender, System.EventArgs e)
      {
         ShowDetailClientArea = !ShowDetailClientArea;
         SaveSettings();
      }

      #region ...:: HeaderText ::...
      public string HeaderText
      {
         get
         {
            return tpHeader.Text;
         }
         // Changing the title moves the subtitle label, so HeaderTextChanged must follow each
         // assignment.
         set
         {
            tpHeader.Text = value;
            HeaderTextChanged();
         }
      }
      #endregion ...:: HeaderText ::...

      #region ...:: HeaderSubtitle ::...
      public string HeaderSubtitle
      {
         get { return lblSubtitle.Text; }
         set
         {
            lblSubtitle.Text = value;
            // The tooltip repeats the subtitle text only when a tooltip component is assigned.
            if (toolTip != null)
               toolTip.SetToolTip(lblSubtitle, value);
         }
      }
      #endregion ...:: HeaderSubtitle ::...

      #region ...:: InfoText ::...
      public string InfoText
      {
         get { return infoPanel.Text; }
         set
         {
            infoPanel.Text = value;
            // Null or empty text hides the info panel; any other text shows it.
            InfoPanelVisible = !string.IsNullOrEmpty(value);

         }
      }
      #endregion ...:: InfoText ::...

      #region ...:: HelpTopic ::...
      public string HelpTopic
      {
         get { return helpTopic; }
         set
         {
            helpTopic = value;
            // Registers the topic only on this control and only when a help provider exists;
            // otherwise the Infrastructure setter applies it later.
            if (infrastructure != null && infrastructure.HelpProvider != null)
               infrastructure.SetHelpTopic(this, value);
            infoPanel.HelpTopic = value;
         }
      }
      #endregion ...:: HelpTopic ::...

      #region ...:: InfoPanelVisible ::...
      public bool InfoPanelVisible
      {
         get { return infoPanel.Visible; }
         set
         {
            setInfoPanelVisible(value);
         }
      }
      #endregion ...:: InfoPanelVisible ::...

      public InfoPanelPositionEnum InfoPanelPosition
      {
         get { return _infoPanelPosition; }
         set
         {
            setInfoPanelPosition(value);
         }
      }

      public AVThickPanel Header
      {
         get { return tpHeader; }
      }

      public FilterToolbarControl FilterToolbarControl
      {
         get { return ftcFilter; }
      }

      public AVDataGrid DataGrid
      {
         get { return dgGrid; }
      }

      #region ...:: MultiSelect ::...
      public bool MultiSelect
      {
         get
         {
            return dgGrid.MultiSelect;
         }

         set
         {
            dgGrid.MultiSelect = value;
         }
      }
      #endregion ...:: MultiSelect ::...


      public ImageList ImageList
      {
         get { return ilImages; }
      }

      public List<FastFilter> FastFilters
      {
         get
         {
            return FilterToolbarControl.FastFilters;
         }
         set
         {
            FilterToolbarControl.FastFilters = value;
         }
      }
      #endregion ...:: Public Members ::...

      /// <summary>
      /// The subtitle begins 30 px after the header text, e.g. a text width of 120 puts it at Left
      /// 150.
      /// </summary>
      protected virtual void HeaderTextChanged()
      {
         // nastavení pozice a šířky labelu s infotextem
         lblSubtitle.Left = Header.TextWidth + 30;
         adjustLblSubtitleWidth();
      }

      private void adjustLblSubtitleWidth()
      {
         // The width runs to the header's right edge less 4 px, and 24 px more when the info
         // button is visible; e.g. client width 600 and Left 150 gives 446, or 422 with the
         // button.
         int width = Header.ClientSize.Width - lblSubtitle.Left - 4;
         if (btnShowInfoPanel.Visible) width -= 24;
         lblSubtitle.Width = width;
      }

      /// <summary>
      /// Returns false in the base class; overrides return true when they apply extra filters of
      /// their own.
      /// </summary>
      protected virtual bool ApplyOtherFilters()
      {
         return false;
      }









      protected bool MenuMoveUpDownRecordVisible
      {
         get
         {
            // Reads only the up item, which the setter always keeps in step with the down item.
            return tsMenuMoveUp.Visible;
         }
         set
         {
            tsMenuMoveUp.Visible = value;
            tsMenuMoveDown.Visible = value;
         }
      }
      protected bool MenuMoveUpDownRecordEnabled
      {
         get
         {
            return _menuMoveUpDownEnabled;
         }
         set
         {
            _menuMoveUpDownEnabled = value;
            updateMenuMoveUpDownEnabled();
         }
      }

      private void updateMenuMoveUpDownEnabled()
      {
         // Uses the first selected row: up is enabled unless it is the first row, down unless it
         // is the last; e.g. with 5 rows and index 4, up is on and down is off.
         if (_menuMoveUpDownEnabled && dataCollection != null && DataGrid.SelectedRows.Count > 0)
         {
            int idx = DataGrid.SelectedRows[0].Index;
            tsMenuMoveUp.Enabled = idx > 0;
            tsMenuMoveDown.Enabled = idx < DataGrid.Rows.Count - 1;
         }
         else
         {
            tsMenuMoveUp.Enabled = false;
            tsMenuMoveDown.Enabled = false;
         }
      }



      private int? _selectedPrimaryKey;
      private Color _activeFilterColor;

      /// <summary>
      /// Primární klíč aktuálně vybraného záznamu.
      /// Pozor, vrací hodnotu pouze pokud dochází k jednorázovému načítání.
      /// Při progresivním nebo stránkovaném mode vrací null, i když 
      /// je vybraný záznam viditelný a načtený.
      /// </summary>
      public int? SelectedPrimaryKey
      {
         get
         {
            return _selectedPrimaryKey;
         }
         set
         {
            _selectedPrimaryKey = value;
         }
      }
   }
}
