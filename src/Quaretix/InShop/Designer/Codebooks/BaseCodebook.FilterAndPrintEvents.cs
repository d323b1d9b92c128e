/*
 * Handles the codebook form's user events: filter toolbar actions, grid mouse and context-menu
 * events, export, import, print and exchange commands. Most filter handlers end by calling
 * DoPrepareData(true) and then DoGridSelectionChanged() to reload the data collection and refresh
 * selection-dependent state. Print handlers share one flow: PrinterSettingsHelper.Show picks all
 * or selected records, an empty collection of the IPrint.PrintCollectionType is filled from
 * dataCollection, and PrintingHelper.Print renders it. User-added print templates are stored in
 * SQLConfig as one semicolon-joined string per form type name, machine name and user name.
 * dataCollection is indexed by grid row index, so the handlers rely on rows and items staying
 * aligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Printing;
using Quaretix.InShop.UserFilters;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;



using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks;

using System.Diagnostics.Eventing.Reader;




namespace Quaretix.InShop.Designer.Codebooks
{
  public partial class BaseCodebook
  {   
    /// <summary>
    /// Runs the delayed single-click processing once the timer fires. Errors are logged and then
    /// rethrown, unlike most handlers here, which only log.
    /// </summary>
    private void timDoubleClickEvent_Tick(object sender, EventArgs e)
    {
      try
      {
        // The timer is switched off before processing, so it fires once per arming and stays off
        // even if ProcessMouseDownClick throws.
        timDoubleClickEvent.Enabled = false;
        ProcessMouseDownClick();
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
        throw;
      }
    }

    

    /// <summary>
    /// Reloads the data in the new sort order. Moving records up or down is enabled only when the
    /// sort constraint is "ordering", compared case-insensitively; for example "Ordering" enables
    /// it and "Name" disables it.
    /// </summary>
    private void dgGrid_OnSortedColumnChanged(object sender, SortedColumnChangedEventArgs e)
    {
      try
      {
        DoPrepareData(true);
        MenuMoveUpDownRecordEnabled = e.ConstraintName.ToLower() == "ordering";
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    /// <summary>
    /// Opens the selected filter in the editor and refreshes the form only when EditFilter returns
    /// true. The filter object is edited in place, so only its displayed name and the data need
    /// updating.
    /// </summary>
    private void ftcFilter_OnEditFilterClicked(object sender, EventArgs e)
    {
      try
      {
        // The index is captured before editing so the same filter can be selected again
        // afterwards.
        int origIndex = ftcFilter.SelectedFilter;
        Filter filter = filters[origIndex];
        if (FilterEditHelper.EditFilter(infrastructure, ModuleID, filter))
        {
          Cursor.Current = Cursors.WaitCursor;
          // With a valid index only that entry is renamed; otherwise every filter name in the
          // toolbar is rebuilt through SetFilterNames.
          if (origIndex != -1)
          {
            ftcFilter.SetFilterName(ftcFilter.SelectedFilter, filter.Name);
          }
          else
            SetFilterNames();

          // Reselects the original filter if the rename moved the selection. The data is then
          // reloaded under the edited conditions.
          if (ftcFilter.SelectedFilter != origIndex)
            ftcFilter.SelectedFilter = origIndex;
          DoPrepareData(true);
          DoGridSelectionChanged();
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
      finally
      {
        // Restores the cursor whether editing succeeded, was declined or threw.
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Edits the active fast filter. Built-in fast filters and a missing selection are skipped
    /// without any message.
    /// </summary>
    private void ftcFilter_OnFastFilterEditClicked(object sender, EventArgs e)
    {
      try
      {
        FastFilter activeFastFilter = ftcFilter.SelectedFastFilter;
        if ((activeFastFilter != null) && (activeFastFilter.BuiltIn == false))
        {
          Filter filter = activeFastFilter.Filter;
          if (FilterEditHelper.EditFilter(infrastructure, ModuleID, filter))
          {
            Cursor.Current = Cursors.WaitCursor;

            // The fast filter keeps its own name, so it is copied from the edited filter before
            // the toolbar list is redrawn.
            activeFastFilter.Name = filter.Name;
            ftcFilter.UpdateFastFilters();
            
            DoPrepareData(true);
            DoGridSelectionChanged();
          }
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Creates a new filter through the editor and routes it either to the regular filter list or
    /// to the fast filter list, depending on IsFast.
    /// </summary>
    private void ftcFilter_OnNewFilterClicked(object sender, EventArgs e)
    {
      try
      {
        
        // The list may be null when no filters have been loaded yet, so it is created on first
        // use.
        if (filters == null)
          filters = new List<Filter>();

        int newFilterIndex = FilterManager.GetIndexOfNewFilter(filters, infrastructure);

        bool activateFilter;
        // CreateFilter returns null when nothing was created; activateFilter reports whether the
        // new filter should be applied at once.
        Filter newFilter = FilterEditHelper.CreateFilter(infrastructure, ModuleID, newFilterIndex, true, out activateFilter);
        if (newFilter != null)
        {
          Cursor.Current = Cursors.WaitCursor;
          // A regular filter is appended and selected as the last entry. Data is reloaded only
          // when the filter button is already on or activation was requested, and in that case the
          // button is also turned on.
          if (!newFilter.IsFast)
          {
            filters.Add(newFilter);
            SetFilterNames();
            ftcFilter.SelectedFilter = filters.Count - 1;
            if (ftcFilter.ActivateFilterButtonState || activateFilter)
            {
              ftcFilter.ActivateFilterButtonState = true;
              DoPrepareData(true);
              DoGridSelectionChanged();
            }
          }
          else
          {
            // Fast filters live in a separate list that is also created on first use. The new one
            // becomes the active fast filter only when activation was requested.
            if (FastFilters == null)
              FastFilters = new List<FastFilter>();

            FastFilter fastFilter = new FastFilter(newFilter, newFilter.Name);
            FastFilters.Add(fastFilter);

            ftcFilter.UpdateFastFilters();
            if (activateFilter)
            {
              ftcFilter.ActiveFastFilter = fastFilter;
            }
          }
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Deletes the selected filter after a yes/no confirmation, then reloads the whole list through
    /// LoadFilters instead of removing the entry locally.
    /// </summary>
    private void ftcFilter_OnFilterDelete(object sender, EventArgs e)
    {
      try
      {
        Filter filter = filters[ftcFilter.SelectedFilter];
        // The filter name is HTML-escaped because the dialog renders HTML. For example, "A<B" is
        // shown as "A&lt;B".
        if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(191), string.Format(infrastructure.LanguageManager.GetString(190), filter.Name.Replace("<", "&lt;").Replace(">", "&gt;")), MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.Yes)
        {
          Cursor.Current = Cursors.WaitCursor;
          // The FilterManager instance is shared through the infrastructure's object hashtable
          // rather than held by the form.
          FilterManager fm = (FilterManager)infrastructure.GetObjectFromHashtable(Designer.Modules.DesignerInfrastructure.ObjectIdentifier.FilterManager);
          fm.DeleteFilter(filter);
          LoadFilters();
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }


    /// <summary>
    /// Gets a value indicating if the current form should support export of the selected records.
    /// </summary>
    /// <returns>True if the current form should support export of the selected records; otherwise false.</returns>
    protected virtual bool getSupportExportSelected()
    {
      // The base form never exports a selection; derived forms override this to return true.
      return false;
    }

    
    /// <summary>
    /// Exports through a module method called "ExportData". When selection export is supported and
    /// rows are selected, the primary keys of those rows are passed as an extra argument; otherwise
    /// no key list is passed.
    /// </summary>
    private void btnExport_Click(object sender, EventArgs e)
    {
       try
       {
         List<int> selectedRecords = null;
         bool supportExportSelected = getSupportExportSelected();
         if (supportExportSelected && ((DataGridView)DataGrid).SelectedRows != null && ((DataGridView)DataGrid).SelectedRows.Count > 0)
         {
           selectedRecords = new List<int>();
           // Each selected row's Index is mapped into dataCollection, and null entries are
           // skipped. For example, with rows 2 and 5 selected, the keys of dataCollection[2] and
           // dataCollection[5] are sent.
           foreach (DataGridViewRow dgRow in ((DataGridView)DataGrid).SelectedRows)
           {
             BaseBusinessObject currentRecord = (BaseBusinessObject)dataCollection[dgRow.Index];
             if (currentRecord != null) selectedRecords.Add(currentRecord.PrimaryKey);
           }
           
           infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"), "ExportData", exportFileName, ModuleID.ToString(), selectedRecords);
         }
         else
         {
           infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"), "ExportData", exportFileName, ModuleID.ToString());
         }
        }
        catch (Exception exc)
        {
          ProtocolSender.Instance.LogException(exc, Infrastructure);
        }
    }


    #region "Print button events"

    /// <summary>
    /// Lets the user pick a template file, adds it to the print menu and appends its path to the
    /// stored template list. Errors are rethrown after logging.
    /// </summary>
    private void AddOwnPrintButtonTemplate_Click(object sender, EventArgs e)
    {
      try
      {
        OpenFileDialog fileDialog = new OpenFileDialog();

        // The dialog opens in the "templates" folder under the language directory, in the
        // subfolder named by the current language code.
        fileDialog.InitialDirectory = Path.Combine(Path.Combine(infrastructure.DesignerPaths.Languages, "templates"), infrastructure.LanguageManager.SelectedLanguage.LanguageCode);

        if (fileDialog.ShowDialog(this) == DialogResult.OK)
        {
          AddItemToPrintMenu(fileDialog.FileName);

          string temporaryString = infrastructure.SQLConfig.ReadString(string.Format(CONFIG_SECTION_NAME, this.GetType().Name), string.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER, System.Environment.MachineName, System.Environment.UserName));
          // Builds the semicolon-joined list. An empty stored value becomes just the new path;
          // otherwise, for example, "a.tpl" plus "b.tpl" becomes "a.tpl;b.tpl".
          if (string.IsNullOrEmpty(temporaryString))
          {
            temporaryString = fileDialog.FileName;
          }
          else
          {
            temporaryString = temporaryString + ";" + fileDialog.FileName;
          }
          infrastructure.SQLConfig.WriteValue(string.Format(CONFIG_SECTION_NAME, this.GetType().Name), string.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER, System.Environment.MachineName, System.Environment.UserName), temporaryString);
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
        throw;
      }
    }

    /// <summary>
    /// Prints with a template chosen from the menu. The item's AccessibleDescription is used as the
    /// template name, the same value that removeTemplateFromMenu_Click matches against the stored
    /// list.
    /// </summary>
    private void printWithTemplateFromMenu_Click(object sender, EventArgs e)
    {
      try
      {
        ToolStripMenuItem clickedItem = sender as ToolStripMenuItem;

        PrinterTemplate template = new PrinterTemplate();
        template.Name = clickedItem.AccessibleDescription;

        Hashtable customParameters = new Hashtable();

        // Shows the print settings together with the form's own settings control. A Cancel result
        // ends the handler with nothing printed.
        EPrintCollectionType printType = PrinterSettingsHelper.Show(infrastructure, template, customParameters, ((IPrint)this).GetPrintSettingsControl(template));
        if (printType == EPrintCollectionType.Cancel) return;

        BasicCollection collToPrint = infrastructure.BusinessCore.GetEmptyCollection(((IPrint)this).PrintCollectionType);
        // All copies every item in dataCollection. Any other result copies only selected rows, in
        // grid order; for example, with rows 1 and 3 of five selected, dataCollection[1] and
        // dataCollection[3] are printed.
        if (printType == EPrintCollectionType.All)
        {
          for (int i = 0; i < this.dataCollection.Count; i++)
            collToPrint.Add((BaseBusinessObject)dataCollection[i]);
        }
        else
        {
          for (int i = 0; i < this.dgGrid.Rows.Count; i++)
          {
            if (dgGrid.Rows[i].Selected)
              collToPrint.Add((BaseBusinessObject)dataCollection[this.dgGrid.Rows[i].Index]);
          }
        }

        PrintingHelper printingHelper = new PrintingHelper(infrastructure);
        printingHelper.Print(collToPrint, template.Name, template.TemplateHeader, template.TemplateFooter, customParameters);

      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
        throw;
      }
    }
    
    /// <summary>
    /// Removes a user template from both menus and from the stored list. Errors are rethrown after
    /// logging.
    /// </summary>
    private void removeTemplateFromMenu_Click(object sender, EventArgs e)
    {

      try
      {
        ToolStripMenuItem clickedItem = sender as ToolStripMenuItem;
        // The placeholder item has a null AccessibleName and AccessibleDescription, so when no
        // print menu entry matches, nothing is removed from the menu and the stored list is left
        // unchanged.
        ToolStripMenuItem item = new ToolStripMenuItem();
        removeTemplateButton.DropDownItems.Remove(clickedItem);

        // Finds the print menu entry whose AccessibleName equals the clicked remove entry's, and
        // stops at the first match.
        foreach (ToolStripItem subItem in printButton.DropDownItems)
        {
          if (subItem is ToolStripMenuItem)
          {
          
            if (subItem.AccessibleName == clickedItem.AccessibleName)
            {
              item = (ToolStripMenuItem)subItem;
              break;
            }
          }
        }

        if (item.AccessibleName != null)
        {
          printButton.DropDownItems.Remove(item);
        }


        // Rebuilds the stored list without every entry equal to the item's AccessibleDescription.
        // For example, "a;b;c" with "b" removed becomes "a;c".
        if (!string.IsNullOrEmpty(item.AccessibleDescription))
        {
          string originalString = infrastructure.SQLConfig.ReadString(string.Format(CONFIG_SECTION_NAME, this.GetType().Name), string.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER, System.Environment.MachineName, System.Environment.UserName));
          string[] actual = originalString.Split(';');
          originalString = string.Empty;
          foreach (string item2 in actual)
          {
            if (item2 != item.AccessibleDescription)
            {
              if (string.IsNullOrEmpty(originalString))
                originalString = item2;
              else
                originalString = originalString + ";" + item2;
            }
          }
          infrastructure.SQLConfig.WriteValue(string.Format(CONFIG_SECTION_NAME, this.GetType().Name), string.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER, System.Environment.MachineName, System.Environment.UserName), originalString);
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
        throw;
      }
    }
    /// <summary>
    /// Prints with the PrinterTemplate stored in the clicked menu item's Tag. Errors are logged but
    /// not rethrown.
    /// </summary>
    private void printButton_Click(object sender, EventArgs e)
    {
      try
      { 
        PrinterTemplate template = (PrinterTemplate)((ToolStripMenuItem)sender).Tag;
        
        Hashtable customParameters = new Hashtable();

        EPrintCollectionType printType = PrinterSettingsHelper.Show(infrastructure, template, customParameters, ((IPrint)this).GetPrintSettingsControl(template));

        if (printType == EPrintCollectionType.Cancel) return;

        BasicCollection collToPrint = infrastructure.BusinessCore.GetEmptyCollection(((IPrint)this).PrintCollectionType);
        if (printType == EPrintCollectionType.All)
        {
          for (int i = 0; i < this.dataCollection.Count; i++)
            collToPrint.Add((BaseBusinessObject)dataCollection[i]);
        }
        else
        {
          for (int i = 0; i < this.dgGrid.Rows.Count; i++)
          {
            if (dgGrid.Rows[i].Selected)
              collToPrint.Add((BaseBusinessObject)dataCollection[this.dgGrid.Rows[i].Index]);
          }
        }

        PrintingHelper printingHelper = new PrintingHelper(infrastructure);
        printingHelper.Print(collToPrint, template.Name, template.TemplateHeader, template.TemplateFooter, customParameters);

      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    /// <summary>
    /// Prints once with a template file picked by the user. Unlike AddOwnPrintButtonTemplate_Click,
    /// the file is neither added to the menu nor stored in the configuration.
    /// </summary>
    private void printButtonByOwnTemplate_Click(object sender, EventArgs e)
    {
      try
      {
        OpenFileDialog fileDialog = new OpenFileDialog();

        fileDialog.InitialDirectory = Path.Combine(Path.Combine(infrastructure.DesignerPaths.Languages, "templates"), infrastructure.LanguageManager.SelectedLanguage.LanguageCode);

        if (fileDialog.ShowDialog(this) == DialogResult.OK)
        {
          PrinterTemplate template = new PrinterTemplate();
          template.Name = fileDialog.FileName;
          Hashtable customParameters = new Hashtable();

          EPrintCollectionType printType = PrinterSettingsHelper.Show(infrastructure, template, customParameters, ((IPrint)this).GetPrintSettingsControl(template));
          
          if (printType == EPrintCollectionType.Cancel) return;

          BasicCollection collToPrint = infrastructure.BusinessCore.GetEmptyCollection(((IPrint)this).PrintCollectionType);
          if (printType == EPrintCollectionType.All)
          {
            for (int i = 0; i < this.dataCollection.Count; i++)
              collToPrint.Add((BaseBusinessObject)dataCollection[i]);
          }
          else
          {
            for (int i = 0; i < this.dgGrid.Rows.Count; i++)
            {
              if (dgGrid.Rows[i].Selected)
                collToPrint.Add((BaseBusinessObject)dataCollection[this.dgGrid.Rows[i].Index]);
            }
          }

          PrintingHelper printingHelper = new PrintingHelper(infrastructure);
          printingHelper.Print(collToPrint, template.Name, template.TemplateHeader, template.TemplateFooter, customParameters);
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    #endregion


    /// <summary>
    /// When a different filter is selected, paging is reset first so the reload starts at the first
    /// page. Data is reloaded only while the filter button is active; otherwise the selection just
    /// changes.
    /// </summary>
    private void ftcFilter_OnFilterChanged(object sender, EventArgs e)
    {
      try
      {
        if (IsPagingActive)
          ResetPage();

        if (ftcFilter.ActivateFilterButtonState)
        {
          DoPrepareData(true);
          DoGridSelectionChanged();
        }
      }
      catch (System.Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, infrastructure);
      }
    }

    /// <summary>
    /// A fast filter change always reloads, with no check of the filter button state.
    /// </summary>
    private void ftcFilter_OnFastFilterChanged(object sender, EventArgs e)
    {
      try
      {
        if (IsPagingActive)
          ResetPage();

        DoPrepareData(true);
        DoGridSelectionChanged();
      }
      catch (System.Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, infrastructure);
      }
    }

    private void btnImport_Click(object sender, EventArgs e)
    {
      try
      {
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }
    /// <summary>
    /// Imports CSV data through the module method "ImportCSVData" using ImportFileName, then
    /// refreshes the grid through the toolbar's refresh handler.
    /// </summary>
    private void toolStripMenuItem1_Click(object sender, EventArgs e)
    {
      try
      {
        infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"), "ImportCSVData", this.ImportFileName);
        this.ftcFilter_OnGridRefreshClicked(this, EventArgs.Empty);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    /// <summary>
    /// Same as the CSV import, but calls "ImportXmlData".
    /// </summary>
    private void importovatDataVeFormátuXMLToolStripMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"), "ImportXmlData", this.ImportFileName);
        this.ftcFilter_OnGridRefreshClicked(this, EventArgs.Empty);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }
    private void ftcFilter_Load(object sender, EventArgs e)
    {
      try
      {

      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    /// <summary>
    /// Mass replace needs a non-empty collection and more than one selected row. Otherwise an
    /// information dialog is shown instead.
    /// </summary>
    private void ftcFilter_OnGridMassReplaceClicked(object sender, EventArgs e)
    {
      try
      {
        if (this.DataCollection.Count > 0 && this.DataGrid.SelectedRows.Count > 1)
          SimpleMassReplace(GetFirstRowInSelected(), 0, true);
        else
          StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(0), infrastructure.LanguageManager.GetString(3877), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }
    
    /// <summary>
    /// Records a drag-threshold rectangle centred on the click point in dragBoxFromMouseDown. For
    /// example, a 4x4 DragSize clicked at (100,50) gives the rectangle (98,48,4,4).
    /// </summary>
    private void dgGrid_MouseDown(object sender, MouseEventArgs e)
    {
      Size dragSize = SystemInformation.DragSize;
      this.dragBoxFromMouseDown = new Rectangle(new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);

      // Keeps the selection as it was before this click can change it.
      selectedRowCollection = DataGrid.SelectedRows;

      // A right-click whose hit test reports a negative column index clears the context menu's
      // cell, so GridMenuOpen hides the fill-column items.
      if (e.Button == MouseButtons.Right)
      {
        DataGridView.HitTestInfo hitTest = dgGrid.HitTest(e.X, e.Y);
        if (hitTest.ColumnIndex < 0 && hitTest.ColumnIndex < 0)
          ContextMenuStrip.Tag = null;
      }
    }

    private void dgGrid_DragEnter(object sender, DragEventArgs e)
    {
      try
      {
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    /// <summary>
    /// Searches the grid for the toolbar text. runSearch is set before searching, and
    /// ftcFilter_OnSearchStop clears it.
    /// </summary>
    private void ftcFilter_OnSearchClick(object sender, EventArgs e)
    {
      try
      {
        DataGrid.Focus();
        this.runSearch = true;
        if (e is FilterToolbarControl.SearchEventArgs)
        {
          int i;
          string find = (e as FilterToolbarControl.SearchEventArgs).SearchText;
          // Returns the found row index or a negative code and gives the matching column in i. A
          // result of -1 means not found and shows a dialog; -2 means cancelled and shows only a
          // status message.
          int founded = SearchInDataGrid(find, out i);

          if (founded > -1)
          {
            // The current cell is set to the first visible column of the found row before the
            // matching cell itself is selected.
            DataGrid.CurrentCell = DataGrid[GetFirstVisibleColumn(), founded];
            DataGrid[i, founded].Selected = true;

            string searchedColumn = DataGrid.Columns[i].HeaderText;
            String message = string.Format(getText("SearchSucceededIncolumn"), searchedColumn);
            ShowTempStatus(message, 15);
          }
          else
          {
            if (founded == -2)
            {
              ShowTempStatus(getText("SearchCancelled"), 15);
            }
            if (founded == -1)
              StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(2253), string.Format(infrastructure.LanguageManager.GetString(2255), find), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    private void ftcFilter_OnSearchStop(object sender, EventArgs e)
    {
      try
      {
        this.runSearch = false;
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }
    
    private void BaseCodebook_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    /// <summary>
    /// Chooses the row's state icon from its ISObjectBase item. The guard checks the collection,
    /// the event arguments and that RowID is in range, so other rows keep the default state.
    /// </summary>
    private void dgGrid_OnPaintCellStateBitmap(object sender, PaintCellStateBitmapEventArgs e)
    {
      try
      {
        if ((dataCollection != null) &&
            (dataCollection.Count > 0) &&
            (e != null) &&
            (e.RowID > -1) &&
            (e.RowID < dataCollection.Count) &&
            (dataCollection[e.RowID] is ISObjectBase))
        {
          var objBase = dataCollection[e.RowID] as ISObjectBase;
          // A ServerUpdating equal to DBEngine.DATETIME_NULL_VALUE gives NewerThanServer.
          // Otherwise ChangedAndNotSend chooses between Changed and Unchanged.
          if (objBase.ISObject.ServerUpdating == DBEngine.DATETIME_NULL_VALUE)
            e.State = IconStates.NewerThanServer;
          else
          {
            if (objBase.ChangedAndNotSend)
              e.State = IconStates.Changed;
            else
              e.State = IconStates.Unchanged;
          }
        }
      }
      catch (Exception ex)
      {
        // Painting runs repeatedly, so only the first error is logged; _paintingErrorReported
        // suppresses the rest.
        if (!_paintingErrorReported)
        {
          ProtocolSender.Instance.LogException(ex, Infrastructure);
          _paintingErrorReported = true;
        }
      }
    }

    /// <summary>
    /// Runs the exchange in mode 0. A missing user session is only logged, and the exchange is
    /// still invoked.
    /// </summary>
    private void tsSync_Click(object sender, EventArgs e)
    {
      try
      {
        if (Infrastructure.BusinessCore.UserSession == null)
        {
          ProtocolSender.Instance.LogEvent("Infrastructure.BusinessCore.UserSession bylo null. Parent je: " + this.Parent.ToString());
        }
        infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend", syncStructure.SyncType, false, (int)0);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure, "Parent: " + this.Parent.ToString());
      }
    }

    private void tsSendChanges_Click(object sender, EventArgs e)
    {
      try
      {
        // The send handlers use mode 1 and the download handlers mode 2. The "All" variants differ
        // from the "Changes" ones only in passing true for the boolean argument.
        infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend", syncStructure.SyncType, false, (int)1);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    private void tsSendAll_Click(object sender, EventArgs e)
    {
      try
      {
        infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend", syncStructure.SyncType, true, (int)1);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    private void tsDownloadChanges_Click(object sender, EventArgs e)
    {
      try
      {

        infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend", syncStructure.SyncType, false, (int)2);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    private void tsDownloadAll_Click(object sender, EventArgs e)
    {
      try
      {
        infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend", syncStructure.SyncType, true, (int)2);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    /// <summary>
    /// On right-click with fewer than two rows selected, the clicked row replaces the selection so
    /// the menu acts on it; a multi-row selection is kept.
    /// </summary>
    private void dgGrid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
      try
      {
        if (e.Button == MouseButtons.Right)
        {
          if (DataGrid.SelectedRows.Count < 2)
          {
            if (DataGrid.SelectedRows.Count == 1)
              DataGrid.SelectedRows[0].Selected = false;

            if (e.RowIndex > -1)
              DataGrid.Rows[e.RowIndex].Selected = true;
          }

          // Stores the clicked cell for GridMenuOpen. Header and margin clicks, with a negative
          // index, store null.
          if (e.ColumnIndex > -1 && e.RowIndex > -1)
            ContextMenuStrip.Tag = DataGrid[e.ColumnIndex, e.RowIndex];
          else
            ContextMenuStrip.Tag = null;
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
    {
      try
      {

      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }
    /// <summary>
    /// Sets up the grid menu each time it opens. Add, delete and edit follow the Support checks,
    /// and the fill-column items show only for a tagged cell whose column allows mass replace while
    /// more than one row is selected.
    /// </summary>
    protected virtual void GridMenuOpen(object sender, CancelEventArgs e)
    {
      try
      {
        if (tsmiAdd != null)
          tsmiAdd.Enabled = SupportAdd();

        if (tsmiDelete != null)
          tsmiDelete.Enabled = SupportDelete();

        if (tsmiEdit != null)
          tsmiEdit.Enabled = SupportEdit();

        if (tsmiFillColumn != null)
        {
          if (ContextMenuStrip.Tag != null)
          {
            DataGridViewCell tag = ContextMenuStrip.Tag as DataGridViewCell;
            if (!DataGrid.GridDefinition.Columns[tag.ColumnIndex].MassReplaceDisabled && this.DataGrid.SelectedRows.Count > 1)
            {
              this.tsmiFillColumn.Visible = true;
              this.tsmiFillColumnWithRewrite.Visible = true;
              // The item texts are built from format strings kept in each item's Tag. For example,
              // a Tag of "{0}: {1}" with header "Price" and cell value " 10 " gives "Price: 10".
              this.tsmiFillColumn.Text = string.Format(this.tsmiFillColumn.Tag.ToString(), DataGrid.Columns[tag.ColumnIndex].HeaderText, tag.FormattedValue.ToString().Trim());
              this.tsmiFillColumnWithRewrite.Text = string.Format(this.tsmiFillColumnWithRewrite.Tag.ToString(),DataGrid.Columns[tag.ColumnIndex].HeaderText, tag.FormattedValue.ToString().Trim());
            }
            else
            {
              this.tsmiFillColumn.Visible = false;
              this.tsmiFillColumnWithRewrite.Visible = false;
            }
          }
          else
          {
            this.tsmiFillColumn.Visible = false;
            this.tsmiFillColumnWithRewrite.Visible = false;
          }
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }


    /// <summary>
    /// Delegates to the virtual GridMenuOpen so derived forms can change menu setup without
    /// rewiring the event.
    /// </summary>
    private void gridMenu_Opening(object sender, CancelEventArgs e)
    {
      try
      {
        GridMenuOpen(sender, e);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, Infrastructure);
      }
    }

    
  }
}
