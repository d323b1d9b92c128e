/*
 * Adds bulk editing, text search and event handling to the codebook grid control. Bulk editing
 * copies one property value from a source row to the other selected rows through reflection, then
 * saves the collection and refreshes the grid. Search scans grid rows from just past the current
 * selection, then offers to start over or to load further pages. Search shares the _searching and
 * runSearch flags with the Escape key handler, so a running scan can be cancelled while it yields
 * to the message loop. Other handlers send toolbar, keyboard, splitter, resize and virtual-mode
 * cell requests on to the codebook's load, edit and save methods.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.UserFilters;
using Quaretix.InShop.Designer.WaitForm;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Designer.ImageSelector;

namespace Quaretix.InShop.Designer.Codebooks
{
    public partial class BaseCodebook : UserControl
    {
        /// <summary>
        /// Rebuilds the print and remove-template drop-downs from one stored setting. The section
        /// name comes from the concrete class name and the key from the current machine and Windows
        /// user. Each user on each computer therefore has a separate template list.
        /// </summary>
        void LoadPrintTemplates()
        {
            try
            {
                if (infrastructure.SQLConfig.ValueExists(String.Format(CONFIG_SECTION_NAME, this.GetType().Name),
                    String.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER, Environment.MachineName, Environment.UserName)))
                {
                    string templates = infrastructure.SQLConfig.ReadString(String.Format(CONFIG_SECTION_NAME, this.GetType().Name),
                        String.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER, Environment.MachineName, Environment.UserName));

                    // The value is a semicolon-separated list of full paths. A trailing or doubled
                    // separator yields empty parts, for example "a.rpt;b.rpt;" gives three parts,
                    // and AddItemToPrintMenu skips the empty one.
                    foreach (string template in templates.Split(';'))
                    {                        
                        AddItemToPrintMenu(template);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

        }
        #region HW - Hromadne znaceni


        /// <summary>
        /// Creates a matching pair of menu items for one template path, one under the remove button
        /// and one under the print button. Null or empty paths add nothing.
        /// </summary>
        void AddItemToPrintMenu(string fullFileName)
        {
            try
            {
                if (String.IsNullOrEmpty(fullFileName))
                    return;
                
                PrinterTemplate templateInf = new PrinterTemplate();                
                // Long paths are shortened for display to 46 characters: the first 3, an ellipsis
                // and the last 40. A 60-character path becomes 3 + 3 + 40 = 46 characters. Paths
                // of 46 characters or fewer are shown unchanged.
                String fileName = fullFileName.Length > 46 ? fullFileName.Substring(0, 3) + "..." + fullFileName.Substring(fullFileName.Length - 40) : fullFileName;

                ToolStripMenuItem itemRemove = new ToolStripMenuItem(fileName);
                itemRemove.Click += new EventHandler(removeTemplateFromMenu_Click);
                // Both items get the same new GUID in AccessibleName and the untruncated path in
                // AccessibleDescription. The pair therefore shares one key, and the full path
                // stays available even though the menu text may be shortened.
                itemRemove.AccessibleName = Guid.NewGuid().ToString();
                itemRemove.AccessibleDescription = fullFileName;

                ToolStripMenuItem itemPrint = new ToolStripMenuItem(fileName);
                itemPrint.Click += new EventHandler(printWithTemplateFromMenu_Click);
                itemPrint.AccessibleName = itemRemove.AccessibleName;
                itemPrint.AccessibleDescription = fullFileName;


                removeTemplateButton.DropDownItems.Add(itemRemove);
                printButton.DropDownItems.Add(itemPrint);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
                throw;
            }
        }
        
        /// <summary>
        /// Provede vyplneni pole podle definice v DrateCollection.ColumnInfo
        /// </summary>
        /// <param name="RowID">cislo radku ze ktereho se vychazelo</param>
        /// <param name="ColumnID">cislo sloupce pro update</param>
        protected virtual void MassFieldReplace(int RowID, int ColumnID, bool Rewrite)
        {
            // Copies the source row's value for one grid column into every other selected row. The
            // column's PropertyFullName is resolved by reflection on the source business object.
            // If Rewrite is false, only targets whose current value is null are written. If the
            // path does not resolve, pi stays null and the method ends without any change or
            // message. Any exception, including one from saving, is replaced by a generic error
            // dialog.
            try
            {
                GridColumn gc = DataGrid.GridDefinition.Columns[ColumnID];
                // Columns flagged MassReplaceDisabled stop here with a message naming the column,
                // before anything is read or written.
                if (gc.MassReplaceDisabled)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(0), String.Format(infrastructure.LanguageManager.GetString(2589), infrastructure.LanguageManager.GetString(gc.NameTextID)),
                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                object classValue = 0;
                PropertyInfo pi = null;
                pi = ((BaseBusinessObject)DataCollection[RowID]).GetPropertyInfoEx(gc.PropertyFullName);
                if (pi != null)
                {
                    // The value is read once from the source row and the same object is assigned
                    // to every target.
                    classValue = pi.GetValue(DataCollection[RowID], null);
                    Cursor.Current = Cursors.WaitCursor;
                    var whForm = new Quaretix.InShop.Designer.WaitForm.WaitFormHelper(infrastructure, false);

                    int cntMass = 0;
                    int cntDifferentValue = 0;

                    try
                    {
                        whForm.SetInfoLabel(infrastructure.LanguageManager.GetString(2545));
                        whForm.SetProgressBarMaxValue(dgGrid.SelectedRows.Count);
                        whForm.Show();
                        for (int i = 0; i < DataGrid.SelectedRows.Count; i++)
                        {
                            // The source row is skipped, so it is neither written nor counted.
                            if (RowID != DataGrid.SelectedRows[i].Index)
                            {
                                var o = DataCollection[DataGrid.SelectedRows[i].Index] as BaseBusinessObject;
                                bool usePut = true;
                                if (!Rewrite)
                                    usePut = pi.GetValue(o, null) == null ? true : false;
                                if (usePut)
                                {
                                    var currentValue = pi.GetValue(o, null);
                                    // Equals on boxed values compares contents, so a target
                                    // already holding 5 when the source holds 5 is left alone and
                                    // not counted as changed.
                                    if (currentValue == null || !currentValue.Equals(classValue))
                                    {
                                        pi.SetValue(o, classValue, null);
                                        cntMass++;
                                    }
                                    else
                                    {
                                        cntDifferentValue++;
                                    }
                                }
                            }
                            // The progress bar maximum is the selected row count and this call
                            // passes the loop index, so the last value set is one below the
                            // maximum.
                            whForm.SetProgressBarValue(i);
                        }
                    }
                    finally
                    {
                        whForm.Hide();
                        whForm.Dispose();
                        whForm.Dispose();
                        Cursor.Current = Cursors.Default;
                    }

                    // The save runs only after the loop and the wait form have finished. If
                    // SetValue throws partway, control passes through finally to the catch and the
                    // collection is not saved.
                    DataCollection.BasicCollection.SaveCollection(true);
                    RefreshGrid();
                    
                    // The unchanged count is the selection size minus changed rows minus the
                    // source. With 5 selected rows including the source and 3 rows changed, the
                    // dialog reports 3 changed and 5 - 3 - 1 = 1 unchanged.
                    StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2547), String.Format(Infrastructure.LanguageManager.GetString(2546), cntMass, DataGrid.SelectedRows.Count - cntMass - 1),
                               MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception)
            {
                StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2547), Infrastructure.LanguageManager.GetString(2548),
                                MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Opens the mass-replace dialog preset with the row, column and mode. On OK, the row,
        /// column and mode are read back from the dialog rather than taken from the arguments, so
        /// any change made in the dialog decides what MassFieldReplace does.
        /// </summary>
        private void SimpleMassReplace(int RowID, int ColumnID, bool Rewrite)
        {
            SimpleMassReplace smr = new SimpleMassReplace();
            smr.ColIndex = ColumnID;
            smr.Infrastructure = infrastructure;
            smr.CodeBook = this;
            smr.RowID = RowID;
            smr.Rewrite = Rewrite;

            if (smr.ShowDialog(this) == DialogResult.OK)
            {
                MassFieldReplace(smr.RowID, smr.ColIndex, smr.Rewrite);
            }
        }

        /// <summary>
        /// Returns the lowest index among the selected rows, because SelectedRows is not scanned in
        /// index order here. With selected indices 7, 3 and 9, the result is 3. With no selection
        /// the result stays -1.
        /// </summary>
        int GetFirstRowInSelected()
        {
            int Result = -1;
            for (int i = 0; i < DataGrid.SelectedRows.Count; i++)
            {
                if (Result == -1)
                    Result = DataGrid.SelectedRows[i].Index;
                else if (Result > DataGrid.SelectedRows[i].Index)
                    Result = DataGrid.SelectedRows[i].Index;
            }
            return Result;
        }

        /// <summary>
        /// Vyhleda text v datagridu
        /// </summary>
        /// <param name="searchText">Text pro vyhledani</param>
        /// <param name="cellid">out: pokud nalezy hledane id sloupce</param>
        /// <returns>index nalezeneho radku</returns>
        private int SearchInDataGrid(string searchText, out int cellid)
        {
            // Passing -1 as the column index makes the search test every visible cell of each row.
            return SearchInDataGrid(searchText, -1, out cellid);
        }

        /// <summary>
        /// Decides whether one cell matches the search for a column of the given property type. For
        /// non-string columns it first tries typed equality between the parsed search value and the
        /// cell value, then it parses the cell's text into the search value's type. Text columns,
        /// and typed cases that reach no decision, fall through to a case-insensitive substring
        /// test in the current culture.
        /// </summary>
        private bool IsFoundValue(object cellValue, object searchValue, string searchText, Type type)
        {

            if (type != typeof(string))
            {
                if (searchValue is short && cellValue is short)
                {
                    return (short)searchValue == (short)searchValue;
                }
                if (searchValue is short && cellValue is int)
                {
                    return (int)searchValue == (int)searchValue;
                }
                if (searchValue is int && cellValue is int)
                {
                    return (int)searchValue == (int)cellValue;
                }
                if (searchValue is double && cellValue is double)
                {
                    return (double)searchValue == (double)cellValue;
                }
                // An integer search against a double column compares numerically, so searching for
                // "12" matches a cell holding 12.0.
                if (searchValue is int && cellValue is double)
                {
                    return Convert.ToDouble(searchValue) == (double)cellValue;
                }
                if (searchValue is DateTime && cellValue is DateTime)
                {
                    return (DateTime)searchValue == (DateTime)cellValue;
                }
                else
                {
                    var cv = cellValue.ToString();
                    if (searchValue is int)
                    {
                        int resInt;
                        if (int.TryParse(cv, out resInt))
                        {
                            // Once a typed comparison can be made its result is returned, so
                            // substrings are not tried. In an int column, searching for "12" does
                            // not match 120, while in a string column "A12B" does match.
                            return resInt == (int)searchValue;
                        }
                    }
                    if (searchValue is double)
                    {
                        double resDouble;
                        if (double.TryParse(cv, out resDouble))
                        {
                            return resDouble == (double)searchValue;
                        }
                    }
                    if (searchValue is DateTime)
                    {
                        DateTime resDate;
                        if (DateTime.TryParse(cv, out resDate))
                        {
                            return (DateTime)searchValue == resDate;
                        }
                    }
                }

            }
            var str = cellValue.ToString();
            if (str.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) > -1)
                return true;

            return false;
        }

        /// <summary>
        /// Finds the next row, after the first selected row, that has a matching cell. The result
        /// is the row index, with cellid set to the matching column. The result is -2 when the user
        /// cancels or declines to continue, and -1 when a restart from the top finds nothing. The
        /// selection is cleared before scanning, so the caller is expected to select the row it
        /// gets back.
        /// </summary>
        private int SearchInDataGrid(string searchText, int searchCellIndex, out int cellid)
        {
            cellid = 0;
            int start = 0;
            if (DataGrid.SelectedRows.Count > 0)
            {
                // Starting one past the selected row lets repeated searches step through
                // successive matches. With nothing selected the scan starts at row 0.
                start = DataGrid.SelectedRows[0].Index + 1;
            }
            DataGrid.ClearSelection();

            object searchValue = searchText;
            int sv;
            double dv;
            DateTime dt;
            // The text is tried as int, then double, then DateTime, in that order. "12" becomes an
            // int and never a double. The typed value lets numeric and date columns match exactly,
            // while searchText is still kept for substring matching.
            if (int.TryParse(searchText, out sv))
                searchValue = sv;
            else if (double.TryParse(searchText, out dv))
                searchValue = dv;
            else if (DateTime.TryParse(searchText, out dt))
                searchValue = dt;

            // _searching stays true while scanning so dgGrid_KeyDown can offer to cancel on
            // Escape. The finally blocks reset it on every exit, including the early returns.
            _searching = true;
            int i;
            try
            {
                ShowTempStatus(getText("StatusSearchInProgress"));
                this.Cursor = Cursors.WaitCursor;
                for (i = start; i < DataGrid.RowCount; i++)
                {
                    var row = DataGrid.Rows[i];
                    // Every DOUBLE_CLICK_TIMER_INTERVAL rows the message loop is pumped. This lets
                    // an Escape keypress run and clear runSearch during a long scan.
                    if ((i % DOUBLE_CLICK_TIMER_INTERVAL) == 0)
                    {
                        Application.DoEvents();
                    }
                    // In this first pass runSearch is checked on every row, and a cleared flag
                    // ends the search with -2.
                    if (runSearch)
                    {
                        if (searchCellIndex == -1)
                        {
                            foreach (DataGridViewCell cell in row.Cells)
                            {
                                if (cell.Visible)
                                {
                                    if (cell.Value != null)
                                    {
                                        Type type = DataGrid.GridDefinition.Columns[cell.ColumnIndex].PropertyType;
                                        if (IsFoundValue(cell.Value, searchValue, searchText, type))
                                        {
                                            cellid = cell.ColumnIndex;
                                            return i;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var cell = row.Cells[searchCellIndex];
                            if (cell.Value != null)
                            {
                                Type type = DataGrid.GridDefinition.Columns[cell.ColumnIndex].PropertyType;
                                if (IsFoundValue(cell.Value, searchValue, searchText, type))
                                {
                                    cellid = cell.ColumnIndex;
                                    return i;
                                }
                            }
                        }
                    }
                    else
                        return -2;
                }
                
            }
            finally
            {
                this.Cursor = this.DefaultCursor;
                _searching = false;
                RestoreStatus();
            }

            // Without paging the grid holds all data, so the user is asked whether to search again
            // from the top. Declining returns -2.
            if (!IsPagingActive)
            {
                DialogResult res = StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(2253), string.Format(infrastructure.LanguageManager.GetString(2254), searchText),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    _searching = true;
                    try
                    {
                        ShowTempStatus(getText("StatusSearchInProgress"));
                        this.Cursor = Cursors.WaitCursor;
                        // The restart pass scans every cell of each row, visible or not, and does
                        // not limit itself to searchCellIndex. runSearch is checked only at the
                        // DoEvents points.
                        for (i = 0; i < DataGrid.RowCount; i++)
                        {
                            if ((i % DOUBLE_CLICK_TIMER_INTERVAL) == 0)
                            {
                                Application.DoEvents();
                                if (!runSearch)
                                    return -2;
                            }
                            var row = DataGrid.Rows[i];

                            foreach (DataGridViewCell cell in row.Cells)
                            {
                                if (cell.Value != null)
                                {
                                    Type type = DataGrid.GridDefinition.Columns[cell.ColumnIndex].PropertyType;
                                    if (IsFoundValue(cell.Value, searchValue, searchText, type))
                                    {
                                        cellid = cell.ColumnIndex;
                                        return i;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        _searching = false;
                        this.Cursor = this.DefaultCursor;
                        RestoreStatus();
                    }
                    return -1;
                }
                else
                    return -2;
            }
            else//nalezeno neni... pokud je paging => pokracuj od dalsi stranky
            {
                // With paging active, the rest of the data sits on later pages. The user chooses
                // between the next page, wrapping to page 1 when this is the last page, or
                // stopping.
                EnumSearchContinueMode resMode = querySearchContinueMode(DataCollection.IsLastPage,searchText);
                if (resMode == EnumSearchContinueMode.NOTCONTINUE)
                    return -2;
                bool fromStart = resMode == EnumSearchContinueMode.CONTINUEFROMSTART;
                if (!fromStart)
                    _CurrentPage++;
                else
                _CurrentPage = 1;
                DoPrepareData(fromStart);

                _searching = true;
                try
                {
                    ShowTempStatus(getText("StatusSearchInProgress"));
                    this.Cursor = Cursors.WaitCursor;
                    // Each loaded page is scanned in full. The loop advances a page at a time and
                    // ends with -2 after the last page or after a cancel.
                    while (true)
                    {
                        for (i = 0; i < DataGrid.RowCount; i++)
                        {
                            if ((i % DOUBLE_CLICK_TIMER_INTERVAL) == 0)
                            {
                                Application.DoEvents();
                                if (!runSearch)
                                    return -2;
                            }
                            var row = DataGrid.Rows[i];

                            foreach (DataGridViewCell cell in row.Cells)
                            {
                                if (cell.Value != null)
                                {
                                    Type type = DataGrid.GridDefinition.Columns[cell.ColumnIndex].PropertyType;
                                    if (IsFoundValue(cell.Value, searchValue, searchText, type))
                                    {
                                        cellid = cell.ColumnIndex;
                                        return i;
                                    }
                                }
                            }
                        }
                        
                        
                        if (DataCollection.IsLastPage)
                            return -2;
                        Application.DoEvents();
                        if(!runSearch)
                            return -2;
                        _CurrentPage++;
                        DoPrepareData(false);
                    }
                }
                finally
                {
                    _searching = false;
                    this.Cursor = this.DefaultCursor;
                    RestoreStatus();
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds the continue-search prompt. On the last page it offers to start over from the
        /// beginning, otherwise it offers to search the following pages. Any answer other than Yes
        /// gives NOTCONTINUE.
        /// </summary>
        EnumSearchContinueMode querySearchContinueMode(bool isLastPage, string text)
        {
            string template = getText("QuerySearchContinueFromStart");
            if (!isLastPage)
                template = getText("QuerySearchContinueOnNextPages");
            DialogResult res = StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(2253), String.Format(template, text),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res != DialogResult.Yes)
                return EnumSearchContinueMode.NOTCONTINUE;
            else if (isLastPage)
                return EnumSearchContinueMode.CONTINUEFROMSTART;
            else
                return EnumSearchContinueMode.CONTINUEONNEXTPAGE;
        }

        #endregion

        #region Eventhandlers

        /// <summary>
        /// When paging is active, the page is reset before the first-character filter is applied.
        /// Errors are logged and not rethrown.
        /// </summary>
        private void FilterToolbarControl_OnFirstCharChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsPagingActive)
                    ResetPage();

                OnFirstCharChanged();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// A date filter change reloads the data from scratch, updates the views that depend on the
        /// selection, and stores the new filter state. The order matters, because the selection
        /// handlers need the reloaded data.
        /// </summary>
        private void FilterToolbarControl_OnDateFilterChanged(object sender, EventArgs e)
        {
            try
            {
                DoPrepareData(true);
                DoGridSelectionChanged();
                SaveSettings();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        /// <summary>
        /// Provede nasoftovani hodnot na vybranych polozkach tak aby se zaznamenal cas update u vsech
        /// vybranych polozek
        /// </summary>
        public void MarkItemAsChanged(object Sender, EventArgs e)
        {
            // For each selected row whose item is an ISObjectBase, MarkAsSend is called and the
            // object is saved. Property items in a PropertyCollection also have each of their
            // PropertyTextValues marked and saved. An exception stops the loop and is logged, and
            // rows already processed stay saved. The grid is refreshed once, after all rows.
            try
            {
                foreach (DataGridViewRow row in DataGrid.SelectedRows)
                {
                    if (DataCollection[row.Index] is ISObjectBase)
                    {
                        ((ISObjectBase)DataCollection[row.Index]).MarkAsSend();
                        ((BaseBusinessObject)DataCollection[row.Index]).Save();

                        if (DataCollection.BasicCollection is BusinessLayer.PropertyCollection)
                            if (((InShopCollection)DataCollection.BasicCollection)[row.Index] is Property)
                            {
                                Property property = ((InShopCollection)DataCollection.BasicCollection)[row.Index] as Property;
                                foreach (PropertyTextValue item in property.PropertyTextValues)
                                {
                                    ((ISObjectBase)item).MarkAsSend();
                                    ((BaseBusinessObject)item).Save();
                                }
                            }
                    }
                }
                RefreshGrid();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        /// <summary>
        /// Uses the cell recorded in the context menu's Tag as source row and column. Without a Tag
        /// it takes the lowest selected row and column 0. It fills only empty target fields,
        /// because Rewrite is false.
        /// </summary>
        private void btnFillColumn_Click(object Sender, EventArgs e)
        {
            try
            {
                int rowIndex = 0;
                int colunmIndex = 0;
                if (ContextMenuStrip.Tag != null)
                {
                    rowIndex = ((DataGridViewCell)ContextMenuStrip.Tag).RowIndex;
                    colunmIndex = ((DataGridViewCell)ContextMenuStrip.Tag).ColumnIndex;
                }
                else
                {
                    rowIndex = GetFirstRowInSelected();
                }
                this.SimpleMassReplace(rowIndex, colunmIndex, false);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Works like btnFillColumn_Click, but passes Rewrite as true, so non-empty target values
        /// are overwritten as well.
        /// </summary>
        private void btnFillColumnWithRewrite_Click(object Sender, EventArgs e)
        {
            try
            {
                int rowIndex = 0;
                int colunmIndex = 0;
                if (ContextMenuStrip.Tag != null)
                {
                    rowIndex = ((DataGridViewCell)ContextMenuStrip.Tag).RowIndex;
                    colunmIndex = ((DataGridViewCell)ContextMenuStrip.Tag).ColumnIndex;
                }
                else
                {
                    rowIndex = GetFirstRowInSelected();
                }
                this.SimpleMassReplace(rowIndex, colunmIndex, true);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            try
            {
                // This value and availbeForGrids are computed but not used by the rest of this
                // handler.
                int controlsHeight = getTopMinHeight() + 10;
                int availbeForGrids = this.Height-controlsHeight - splitter1.Height;

                int sd = gpDetail.Height;
                int sb = gpBackground.Height;

                // Any overflow of the detail and background panels plus the splitter past the
                // control's height is taken from the detail panel. With height 600, detail 300,
                // background 320 and splitter 5, delta is 25 and the detail panel becomes 275.
                int delta = (sd + sb + splitter1.Height) - this.Height;
                if (delta > 0)
                {
                    setDetailHeight(gpDetail.Height - delta);
                }
                SaveSettings();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Keeps at least 20 pixels of the control below the background panel. With height 500 and
        /// background 490, the gap is 10, so the background shrinks to 480. A zero height is
        /// ignored so that collapsing the control leaves the panel size alone.
        /// </summary>
        private void BaseCodebook_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.Height != 0 && (this.Height - gpBackground.Height) < 20)
                {
                    gpBackground.Height = this.Height - 20;
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Voláno při stisknu na tlačítko pro novou poleočku
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void btnAdd_Click(object sender, EventArgs e)
        {
            // A missing account right permanently disables the add button and tells the user. Any
            // other error is only logged. The specific catch must stay first, because C# does not
            // allow a catch after the general one for a derived exception.
            try
            {
                AddItem();
            }
            catch (EAccountHasNotRight)
            {
                btnAdd.Enabled = false;
                ShowMessageEAccountHasNotRight();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Voláno při stiknu na tlačítko pro editaci vybrané položky
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // Editing is refused when more than 10 rows are selected. Only EAccountHasNotRight
                // is caught here, so other exceptions from EditItem reach the caller.
                if (DataGrid.SelectedRows.Count > 10)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(0), infrastructure.LanguageManager.GetString(3509),
                                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    EditItem();
                }
            }
            catch (EAccountHasNotRight exc)
            {
                btnEdit.Enabled = false;
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                ShowMessageEAccountHasNotRight();
            }
        }

        /// <summary>
        /// Voláno při stisknu na tlačítko pro smazání vybrané položky
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Delete errors are logged and not shown to the user.
            try
            {
                DeleteItem();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Voláno při stiknu tlačítka pro editaci vzhledu GRIDU
        /// </summary>
        /// <param name="sender">parent ovladač</param>
        /// <param name="e">argumenty</param>
        private void ftcFilter_OnGridEditClicked(object sender, EventArgs e)
        {
            try
            {
                // Grid layout editing is delegated to another module by module GUID and method
                // name, and the live grid is passed in. Without an invoker the click does nothing.
                if (this.infrastructure.InterModuleMethodInvoker != null)
                {
                    this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new System.Guid("{D40896FB-AA00-49a7-8EC1-ECAE60CABE7B}"), "EditGridLayout", this.dgGrid);
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Event voláný po uzavření MasterEditFormu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MasterEditFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Cleans up a closed edit form. It clears the edit control's current item, drops
                // the form from openedForms, disposes its child controls and then disposes the
                // form.
                MasterEditForm MasterEditFormLocal = (MasterEditForm)sender;
                //udeje se jen pokud je zavolan close z formu samotneho a ne timto kodebookem...
                if (MasterEditFormLocal.ClientUserControl != null)
                    ((IMasterEditControl)MasterEditFormLocal.ClientUserControl).ActualItem = null;
                // The membership check avoids removing a form this codebook no longer tracks.
                if (openedForms.IndexOf(MasterEditFormLocal) > -1)
                    openedForms.Remove(MasterEditFormLocal);
                MasterEditFormLocal.SuspendLayout();
                DisposeAllControls(MasterEditFormLocal.Controls);
                MasterEditFormLocal.Dispose();
                MasterEditFormLocal = null;
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                throw;
            }
        }

        /// <summary>
        /// Event volany pokud je pozadovano vykresleni bitmapy pro dany radek a sloupec
        /// </summary>
        /// <param name="sender">parent</param>
        /// <param name="e">argumenty</param>
        protected virtual void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            try
            {
                // Every bitmap cell draws from ilImages, offset 4 pixels right and 2 pixels down.
                // Exceptions are swallowed without logging.
                e.ImageList = ilImages;
                e.ImageXPos = 4;
                e.ImageYPos = 2;
            }
            catch (Exception)
            {
                //bohuzel ani eventlog...
            }
        }



        /// <summary>
        /// Supplies virtual-mode cell values. When useGridCache is set and gridCache exists, values
        /// are kept as strings in a jagged array indexed by row, then column. A cache hit skips
        /// CellValueNeeded. A miss computes the value and stores its text. Requests before the grid
        /// definition is loaded, or for rows past the data collection, get no value. All exceptions
        /// are swallowed.
        /// </summary>
        private void DoCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (DataCollection != null && DataCollection.Count > 0)
                    if (DataGrid.GridDefinition.Loaded)
                    {
                        if (e.RowIndex > (DataCollection.Count - 1))
                            return;
                        if (!useGridCache)
                        {
                            CellValueNeeded(sender, e);
                        }
                        else
                        {
                            if (
                                (gridCache != null)
                                && ((gridCache.Length > e.RowIndex) && ((gridCache[e.RowIndex] != null) && ((gridCache[e.RowIndex].Length > e.ColumnIndex) && ((gridCache[e.RowIndex][e.ColumnIndex] != null)))))
                                )
                            {
                                e.Value = gridCache[e.RowIndex][e.ColumnIndex];
                            }
                            else
                            {
                                CellValueNeeded(sender, e);
                                if (gridCache != null)
                                {
                                    // A row past the cache's end replaces the whole cache with a
                                    // new array sized to the grid's row count, so all previously
                                    // cached rows are discarded.
                                    if (gridCache.Length <= e.RowIndex)
                                        gridCache = new string[DataGrid.Rows.Count][];
                                    if (gridCache[e.RowIndex] == null || gridCache[e.RowIndex].Length == 0)
                                        gridCache[e.RowIndex] = new string[DataGrid.Columns.Count];
                                    // Null values are not cached, so those cells call
                                    // CellValueNeeded again on every request.
                                    if (e.Value != null)
                                        gridCache[e.RowIndex][e.ColumnIndex] = e.Value.ToString();
                                }
                            }
                        }
                    }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Acts as a one-shot timer. It disables itself first, then updates the toolbar and the
        /// views that depend on the selection.
        /// </summary>
        private void timSelectionChanged_Tick(object sender, EventArgs e)
        {
            try
            {
                timSelectionChanged.Enabled = false;
                UpdateToolbar();
                DoGridSelectionChanged();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Event volany po dvojkliku na GRID
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgGrid_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Only starts timDoubleClickEvent. The double-click action runs from that timer's
                // handler, not here.
                timDoubleClickEvent.Enabled = true;
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                throw;
            }
        }

        /// <summary>
        /// Computes the display value of one cell from the item's property at the column's
        /// PropertyFullName. The RowNo column shows the 1-based row number, so row index 0 shows 1.
        /// </summary>
        protected virtual void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (dataCollection.Count == 0 || ((e.RowIndex > dataCollection.Count - 1) || DataGrid.GridDefinition.Columns.Count == 0))
                    return;

                if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name == "RowNo")
                {
                    e.Value = e.RowIndex + 1;
                    return;
                }
                IInShopItem item = GetItemFromCollection(e.RowIndex);
                if (item != null)
                {
                    object value = item.GetValue(dgGrid.GridDefinition.Columns[e.ColumnIndex].PropertyFullName);
                    if (value != null)
                    {
                        // Booleans become localized text unless the column is a checkbox column,
                        // which needs the raw bool to draw its check state.
                        if (value is Boolean)
                        {
                            DataGridViewColumn dvc = dgGrid.Columns[e.ColumnIndex];
                            if (!(dvc is DataGridViewCheckBoxColumn))
                            {
                                if (value != null)
                                    e.Value = ((bool)value) ? infrastructure.LanguageManager.GetString(318) : infrastructure.LanguageManager.GetString(319);
                                else
                                    e.Value = null;
                            }
                            else
                                e.Value = (bool)value;
                        }
                        else
                            if (value is double && Convert.ToInt32((double)value) == int.MinValue)
                                e.Value = string.Empty;
                            else
                                if (value is DateTime && (DateTime)value == DateTime.MinValue)
                                    e.Value = string.Empty;
                                else
                                    if (value is int && (int)value == int.MinValue)
                                        e.Value = string.Empty;
                                    else
                                        e.Value = value.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }



        /// <summary>
        /// Mass replace needs at least two selected rows: one source and one target. The toolbar
        /// option and both context menu items follow that rule.
        /// </summary>
        private void dgGrid_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                ftcFilter.MassReplaceEnabled = dgGrid.SelectedRows.Count > 1;
                if (tsmiFillColumnWithRewriteM != null)
                    tsmiFillColumnWithRewriteM.Enabled = ftcFilter.MassReplaceEnabled;
                if (tsmiFillColumnM != null)
                    tsmiFillColumnM.Enabled = ftcFilter.MassReplaceEnabled;
                // While the detail area is shown, restarting the timer on each change merges a
                // burst of selection changes into one tick. Otherwise the tick runs at once.
                if (ShowDetailClientArea)
                {
                    timSelectionChanged.Enabled = false;
                    timSelectionChanged.Enabled = true;
                }
                else
                {
                    timSelectionChanged_Tick(sender, e);
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Refresh failures are logged only.
        /// </summary>
        private void ftcFilter_OnGridRefreshClicked(object sender, EventArgs e)
        {
            try
            {
                RefreshAllData();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        /// <summary>
        /// Intercepts key messages before child controls handle them. Character messages skip this
        /// step and go straight to the base class. For other key messages, WParam and the current
        /// modifier keys form the key data, and key-down messages go to TrappedKeyDown. A
        /// suppressed key has its queued character messages removed, and a handled key stops
        /// further processing.
        /// </summary>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        protected override bool ProcessKeyPreview(ref Message m)
        {
            KeyEventArgs kea = null;
            if (m.Msg != (int)Win32.Msgs.WM_IME_CHAR && m.Msg != (int)Win32.Msgs.WM_SYSCHAR && m.Msg != (int)Win32.Msgs.WM_CHAR)
            {
                kea = new KeyEventArgs((Keys)((int)m.WParam | (int)ModifierKeys));
                if (m.Msg == (int)Win32.Msgs.WM_KEYDOWN || m.Msg == (int)Win32.Msgs.WM_SYSKEYDOWN)
                {
                    TrappedKeyDown(kea);
                }

                if (kea.SuppressKeyPress)
                {
                    RemovePendingMessages((int)Win32.Msgs.WM_CHAR, (int)Win32.Msgs.WM_CHAR);
                    RemovePendingMessages((int)Win32.Msgs.WM_SYSCHAR, (int)Win32.Msgs.WM_SYSCHAR);
                    RemovePendingMessages((int)Win32.Msgs.WM_IME_CHAR, (int)Win32.Msgs.WM_IME_CHAR);
                }

                if (kea.Handled) return kea.Handled;
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Removes every pending message in the given range for this control's window. A last
        /// argument of 1 to PeekMessage is PM_REMOVE, so each call consumes one message and the
        /// loop ends when none are left. A disposed control returns first, because Handle is read
        /// next.
        /// </summary>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        private void RemovePendingMessages(int msgMin, int msgMax)
        {
            if (this.IsDisposed) return;
            MSG msg = new MSG();
            IntPtr hWnd = this.Handle;
            while (PeekMessage(ref msg, new HandleRef(this, hWnd), msgMin, msgMax, 1)) ;
        }

        /// <summary>
        /// F6 without Ctrl toggles the detail area, when that area is allowed, and saves the
        /// setting. Ctrl+F moves focus to the search box. Both mark the key as handled and
        /// suppressed, so the grid never sees it.
        /// </summary>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        private void TrappedKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F6 && !e.Control && _canShowDetailClientArea)
            {
                ShowDetailClientArea = !ShowDetailClientArea;
                SaveSettings();
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyCode == Keys.F && e.Control)
            {
                ftcFilter.FocusSearch();
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
        }

        /// <summary>
        /// Maps keys to the same actions as the toolbar: Enter edits, Delete deletes, Insert adds
        /// and F5 refreshes. Each works only while its button or refresh option is enabled, so
        /// rights that disable a button also block its key. F3 repeats the search.
        /// </summary>
        private void dgGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                    if (btnEdit.Enabled)
                    {
                        EditItem();
                        e.SuppressKeyPress = false;
                        e.Handled = true;
                    }
                if (e.KeyCode == Keys.Delete)
                    if (btnDelete.Enabled)
                    {
                        DeleteItem();
                        e.SuppressKeyPress = false;
                        e.Handled = true;
                    }
                if (e.KeyCode == Keys.Insert)
                    if (btnAdd.Enabled)
                    {
                        AddItem();
                        e.SuppressKeyPress = false;
                        e.Handled = true;
                    }
                if (e.KeyCode == Keys.F5)
                    if (ftcFilter.RefreshEnabled)
                    {
                        ftcFilter_OnGridRefreshClicked(sender, EventArgs.Empty);
                        e.SuppressKeyPress = false;
                        e.Handled = true;
                    }
                if (e.KeyCode == Keys.F3)
                {
                    ftcFilter.DoSearch();
                    e.SuppressKeyPress = false;
                    e.Handled = true;
                }
                // Escape during a search asks for confirmation. Yes clears runSearch, which the
                // search loops check after pumping messages. The key is marked handled even when
                // the user answers No.
                if (e.KeyCode == Keys.Escape)
                    if (_searching)
                    {
                        string text = Infrastructure.LanguageManager.GetString("Normal", "BaseCodebook.QueryCancelSearch");
                        string caption = Infrastructure.LanguageManager.GetString("Normal", "BaseCodebook.captionSearch");

                        if (MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            runSearch = false;
                        }
                        e.Handled = true;
                    }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        #endregion
    }
}
