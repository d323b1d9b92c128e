/*
 * Grid, detail-panel, filter-toolbar, server-change-warning and paging event handlers for the
 * codebook control, working on its DataGrid (dgGrid) and its DataCollection. Mouse moves over
 * cells set tooltips and store the hovered cell in the context menu's Tag, and a left-button drag
 * past the drag box packs the hovered or selected business objects into a DragData. Clicking a
 * checkbox cell, moving a row up or down, or deleting a fast filter saves through business objects
 * or the FilterManager and then refreshes the grid. Agend status updates show or clear a warning
 * keyed "downloadChanges", whose action button starts a download through another module. The
 * paging toolstrip reads the paging mode, _CurrentPage and the collection's page data, and every
 * page change reloads through DoPrepareData.
 */
using System;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Quaretix.InShop.BusinessLayer;
//requires assembly reference to System.Management
using System.Management;

using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.UserFilters;
using Quaretix.InShop.Designer.GUI;
namespace Quaretix.InShop.Designer.Codebooks
{
	public partial class BaseCodebook : UserControl
	{
        #region DataGrid Events
        /// <summary>
        /// Header cells get the header text, a localized suffix when the column is filtered, and a
        /// second line of usage hint. Data cells get the booleans' localized word or the formatted
        /// value. Any exception is logged rather than thrown into the grid's event loop.
        /// </summary>
        private void dgGrid_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			try
			{
				//string header filter mode
				if (e.ColumnIndex >= 0 && e.RowIndex == -1)
				{
                    e.ToolTipText = DataGrid.Columns[e.ColumnIndex].HeaderText;
                    if (isColumnFiltered(e.ColumnIndex))
                        e.ToolTipText = e.ToolTipText + " " + getText("DataGrid.ColumnHeader.FilteredSuffix", "(filtrováno)");
                    e.ToolTipText = e.ToolTipText + "\n" + getText("DataGrid.ColumnHeader.ToolTip", "Stiskem seřadit, přetažením změnit pořadí sloupců");
			    }
				if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
				{
					var c = DataGrid[e.ColumnIndex, e.RowIndex];

					// Boolean shows tooltip troughout whole row, value is exception
					if (c.Value is Boolean)
						e.ToolTipText = FormatBoolean( (Boolean) c.Value );
					else if (c.FormattedValue != null) // For other cells - tooltip for every cell with value
						e.ToolTipText = DataGrid[e.ColumnIndex, e.RowIndex].FormattedValue.ToString();
				}
			}
			catch (Exception ex) { ProtocolSender.Instance.LogException(ex, Infrastructure); }
		}

        private string FormatBoolean(Boolean value)
        {
            // Picks one of two language-manager strings by numeric key.
            return value ? Infrastructure.LanguageManager.GetString(681) : Infrastructure.LanguageManager.GetString(682);
        }

		protected virtual void CellToolTipTextNeededForToolTip(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			try
			{
				if (ToolTip != null)
				{
					// A missing cell or an empty value clears the tooltip, so an old text does not
					// linger over blank cells.
					if (e.ColumnIndex > -1 && e.RowIndex > -1 && DataGrid[e.ColumnIndex, e.RowIndex].Value != null)
						toolTip.SetToolTip(DataGrid, DataGrid[e.ColumnIndex, e.RowIndex].FormattedValue.ToString().Trim());
					else
						toolTip.SetToolTip(DataGrid, string.Empty);
				}
			}
			catch (Exception ex) { ProtocolSender.Instance.LogException(ex, Infrastructure); }
		}

        /// <summary>
        /// Display the tooltip for the DataGrid using the specified event data.
        /// </summary>
        protected virtual void CellToolTipTextNeeded(object sender, DataGridViewCellMouseEventArgs e)
		{
			try
			{
				if (ToolTip != null)
				{
					if (e.ColumnIndex > -1 && e.RowIndex > -1 && DataGrid[e.ColumnIndex, e.RowIndex].Value != null)
						toolTip.SetToolTip(DataGrid, DataGrid[e.ColumnIndex, e.RowIndex].FormattedValue.ToString().Trim());
					else
						toolTip.SetToolTip(DataGrid, string.Empty);
				}
			}
			catch (Exception ex) { ProtocolSender.Instance.LogException(ex, Infrastructure); }
		}
		/// <summary>
		/// memColumn and memRow hold the last cell handled, so the tooltip and the menu Tag are
		/// only reset when the pointer enters a different cell rather than on every pixel of
		/// movement.
		/// </summary>
		private void dgGrid_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
		{
			try
			{
				if (e.ColumnIndex > -1 && e.RowIndex > -1)
				{
					if (memColumn != e.ColumnIndex || memRow != e.RowIndex)
					{
						CellToolTipTextNeeded(sender, e);
						// The context menu handlers read the hovered cell back from Tag; outside
						// any cell the Tag is cleared so the menu has no cell to act on.
						ContextMenuStrip.Tag = DataGrid[e.ColumnIndex, e.RowIndex]; //pres kontextove menu pouziju
						memColumn = e.ColumnIndex;
						memRow = e.RowIndex;
					}
				}
				else
					ContextMenuStrip.Tag = null;
			}
			catch (Exception ex) { ProtocolSender.Instance.LogException(ex, Infrastructure); }
		}
		private void gridMenu_Opened (object sender, EventArgs e)
		{
			try
			{
			}
			catch (Exception ex) { ProtocolSender.Instance.LogException(ex, Infrastructure); }
		}

		/// <summary>
		/// Hovering gives the grid keyboard focus only when GridCanTakeFocus allows it.
		/// </summary>
		private void dgGrid_MouseEnter(object sender, EventArgs e)
		{
			try
			{
				if (sender is AVDataGrid)
				{
					if(GridCanTakeFocus())
					{
						var focus = (sender as AVDataGrid);
						focus.Focus();
					}
				}
			}
			catch (Exception ex) { ProtocolSender.Instance.LogException(ex, Infrastructure); }
		}

		protected virtual bool GridCanTakeFocus()
		{
			// With a parent form that is not the active form, the grid stays unfocused so hovering
			// does not pull focus from another window; a control with no parent form may always
			// take focus.
			if (ParentForm != null && Form.ActiveForm != ParentForm)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A drag starts only while the left button is held and the pointer has left
		/// dragBoxFromMouseDown, the non-empty rectangle around the press point.
		/// </summary>
		private void dgGrid_MouseMove(object sender, MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if (dragBoxFromMouseDown != Rectangle.Empty &&
					!dragBoxFromMouseDown.Contains(e.X, e.Y))
				{
					if (DragAndDropEnabled)
					{
						DataGridView.HitTestInfo hitTest =
							dgGrid.HitTest(e.X, e.Y);
						// Rows saved in selectedRowCollection are selected again, skipping any
						// index no longer in the grid, so the drag carries the selection as it
						// was.
						foreach (DataGridViewRow row in selectedRowCollection)
						{
							if(row.Index >= 0 && row.Index < dgGrid.Rows.Count)
								dgGrid.Rows[row.Index].Selected = true;
						}

						if (hitTest.RowIndex > -1)
						{
							DragData dragData = new DragData();

							// Dragging an unselected row carries only that row; dragging from
							// inside the selection carries every selected row, mapped by grid
							// index into DataCollection.
							if (!dgGrid.SelectedRows.Contains(dgGrid.Rows[hitTest.RowIndex]))
							{
								dragData.Data = new BaseBusinessObject[1];
								dragData.Data[0] = (BaseBusinessObject)DataCollection[hitTest.RowIndex];
							}
							else
							{
								dragData.Data = new BaseBusinessObject[dgGrid.SelectedRows.Count];
								for (int i = 0; i < dgGrid.SelectedRows.Count; i++)
								{
									dragData.Data[i] = (BaseBusinessObject)DataCollection[DataGrid.SelectedRows[i].Index];
								}
							}

							dragData.DragName = DragName;
							// DoDragDrop blocks until the drop finishes, so the Target check below
							// sees where the data landed.
							DoDragDrop(dragData, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);

							//might be any chnages, so we'll refresh the grid
							if (dragData.Target == null || dragData.Target == this || dragData.Target == DataGrid)
								ftcFilter_OnGridRefreshClicked(sender, EventArgs.Empty);
						}
					}
				}
			}
		}

		private void dgGrid_MouseLeave(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// Clearing the Tag stops the context menu from acting on a cell the pointer has left.
		/// </summary>
		private void dgGrid_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
		{
			ContextMenuStrip.Tag = null;
		}
		/// <summary>
		/// Header clicks (row -1) are ignored; in checkbox columns the value is flipped and saved
		/// at once instead of waiting for the grid's edit cycle.
		/// </summary>
		private void dgGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
				return;
			var col = dgGrid.Columns[e.ColumnIndex];
			if (col is DataGridViewCheckBoxColumn)
			{
				DataGridViewCell cell = dgGrid[e.ColumnIndex, e.RowIndex];
				Rectangle cellRect =
						dgGrid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);

				Rectangle chkBoxRect = cell.GetContentBounds(e.RowIndex);

				Point mousePosition = Control.MousePosition;

				//  Compute check box bounds of the cell currently under the cursor.
				chkBoxRect = new Rectangle(cellRect.X + chkBoxRect.X,
						cellRect.Y + chkBoxRect.Y,
						chkBoxRect.Width,
						chkBoxRect.Height);

				// Control.MousePosition is in screen coordinates, so the cell rectangle is
				// converted to screen space before the hit check.
				if (dgGrid.RectangleToScreen(cellRect).Contains(mousePosition))
				{
					// User clicked on checkbox inside of cell
					toggleCheckBoxCell(cell);
				}
			}
		}

		/// <summary>
		/// Flips the boolean behind the cell's bound property and saves it on the business object.
		/// Rows with no item, unbound columns, and items that are not BaseBusinessObject are left
		/// untouched.
		/// </summary>
		private void toggleCheckBoxCell(DataGridViewCell cell)
		{
			int rowIndex = cell.RowIndex;
			var item = GetItemFromCollection(rowIndex);
			if (item == null)
				return;

			string colPropertyName = cell.OwningColumn.DataPropertyName;
			if (string.IsNullOrEmpty(colPropertyName))
				return;

		    object fromCollection = item.GetValue(colPropertyName);
			// Convert.ToBoolean turns a null value into false, so an unset flag becomes true after
			// the toggle.
			bool originalState = Convert.ToBoolean(fromCollection);
			if (!(item is BaseBusinessObject))
				return;

			var bbo = item as BaseBusinessObject;
			bbo.SetValue(colPropertyName, !originalState);
			bbo.Save();

			// After the save, DataObjectChanged is notified and the cached row is dropped so the
			// grid does not draw the old value.
			DataObjectChanged();

			if (UseGridCache && gridCache != null)
			{
				RemoveItemFromGridCache(rowIndex);
			}
		}
        #endregion

        #region menu panel and detail events
        private void btnDetailOff_Click(object sender, EventArgs e)
		{
			ShowDetailClientArea = false;
			SaveSettings();
		}

		/// <summary>
		/// Showing the detail area is allowed only when _canShowDetailClientArea is set; the new
		/// state is stored through SaveSettings.
		/// </summary>
		private void btnDetailOn_Click(object sender, EventArgs e)
		{
			if (_canShowDetailClientArea)
			{
				ShowDetailClientArea = true;
				SaveSettings();
			}
		}

		private void panel1_Resize(object sender, EventArgs e)
		{
			// Centers the show-detail button; for example a 300 px panel and an 80 px button give
			// Left = 110.
			btnDetailOn.Left = (gpBackground.Width - btnDetailOn.Width) /2;
		}

		private void gpDetail_Resize(object sender, EventArgs e)
		{
			// Centers the hide-detail button in the detail panel's client area, which leaves out
			// its border.
			btnDetailOff.Left = (gpDetail.ClientSize.Width - btnDetailOff.Width) / 2;
		}

		private void btnDetailOn_Click_1(object sender, EventArgs e)
		{
			if (_canShowDetailClientArea)
			{
				ShowDetailClientArea = true;
				SaveSettings();
			}
		}

		/// <summary>
		/// Double-clicking the bottom panel opens the detail area, like the show-detail button.
		/// </summary>
		private void bottomPanel_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (_canShowDetailClientArea)
			{
				ShowDetailClientArea = true;
				SaveSettings();
			}
		}

		private void gpBackground_Resize(object sender, EventArgs e)
		{
			btnDetailOn.Left = (gpBackground.Width - btnDetailOn.Width) /2;
		}

        public Color ActiveFilterColor
        {
            get { return _activeFilterColor; }
            // The color is also handed to the filter toolbar so it draws active filters with it.
            set
            {
                _activeFilterColor = value;
                ftcFilter.ActiveFilterColor = _activeFilterColor;
            }
        }


		#endregion

		#region FilterToolbar funkce a metody

		/// <summary>
		/// Deletes the selected fast filter after a Yes in the confirmation dialog. Nothing happens
		/// with no selection or with a built-in filter.
		/// </summary>
		private void ftcFilter_OnFastFilterDeleteClicked(object sender, EventArgs e)
		{
			try
			{
				FastFilter ff = ftcFilter.SelectedFastFilter;
				if (ff == null)
					return;
				if (ff.BuiltIn)
					return;

				if (StandardHTMLDialog.Show(
					infrastructure.LanguageManager.GetString(this, "FastFilter.CaptionDelete"),
					String.Format(infrastructure.LanguageManager.GetString(this, "FastFilter.ConfirmDelete"), ff.Name), 
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.Yes)
				{
					Cursor.Current = Cursors.WaitCursor;

					// The FilterManager comes from the infrastructure's shared object table; the
					// stored filter is deleted there first, then the toolbar list is updated.
					FilterManager fm = (FilterManager) infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager);
					fm.DeleteFilter(ff.Filter);

					ftcFilter.FastFilters.Remove(ff);
                    //focus may be later taken away after UpdateFastFilters - they're RePopulated(-> .Clear), that results with damn [-1] selection
					ftcFilter.UpdateFastFilters();
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, Infrastructure);
			}
			finally
			{
				// The wait cursor is reset here on every path: after a delete, after No, and after
				// an exception.
				Cursor.Current = Cursors.Default;
			}
		}
		#endregion

		#region Kod panelu s textem (infoPanel)
		private void btnCloseInfo_Click(object sender, EventArgs e)
		{
			InfoPanelVisible = false;
		}

		private void btnShowInfoPanel_Click(object sender, EventArgs e)
		{
			// Toggles the info panel, while the close button only hides it.
			InfoPanelVisible = !InfoPanelVisible;
		}
		#endregion

		#region detail height
		private void gpDetail_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// The detail panel's current height is passed to setDetailHeight on a double-click.
			setDetailHeight(gpDetail.Height);
		}
		#endregion

		#region Focus a fokus
		private void BaseCodebook_Resize(object sender, EventArgs e)
		{
			// The detail panel is checked against the new control size on every resize.
			adjustOversizedDetailPanel();
		}

		private void BaseCodebook_Enter(object sender, EventArgs e)
		{
		}

		private void dgGrid_Enter(object sender, EventArgs e)
		{
		}
		#endregion

        private void infoPanel_LinkClicked(object sender, EventArgs e)
        {
            // Help opens only when a topic is set, by asking the module with the given id to run
            // ShowHelp with that topic.
            if (!string.IsNullOrEmpty(HelpTopic) && infrastructure != null)
            {
                infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("88f9b369-720f-4483-ab45-06c92c4941aa"),
                                                                           "ShowHelp", HelpTopic);
            }
        }

        /// <summary>
        /// reload of detail when objectUpdated event fires
        /// </summary>
        protected virtual void ReloadObjectDetail(BaseBusinessObject obj)
        {
        }
        /// <summary>
        /// The detail view is reloaded for the updated object first; then each module in
        /// DependentModules is asked to run LazyRefresh.
        /// </summary>
        private void MasterEditForm_ObjectUpdatedEvent(BaseBusinessObject bbo)
        {
            ReloadObjectDetail(bbo);
            if (DependentModules != null)
                foreach (Guid gui in DependentModules)
                    Infrastructure.ModuleManager.InvokeModuleMethod(gui, false, "LazyRefresh");
        }

        #region nove sortovaci metody

        /// <summary>
        /// Swaps the Ordering values of the first selected row and the row above it, saves both and
        /// reselects the moved object by primary key. The top row and objects with no Ordering
        /// property are left alone.
        /// </summary>
        private void tsMenuMoveUp_Click(object sender, EventArgs e)
        {
            if (dataCollection != null)
            {
                if (DataGrid.SelectedRows.Count > 0)
                {
                    int rowIndex = DataGrid.SelectedRows[0].Index;
                    if (rowIndex > 0)
                    {
                        BaseBusinessObject act = GetItemFromCollection(rowIndex) as BaseBusinessObject;
                        BaseBusinessObject prev = GetItemFromCollection(rowIndex - 1) as BaseBusinessObject;
                        if (act == null) return;
                        //find ordering property
                        PropertyInfo pi = act.GetType().GetProperty("Ordering");
                        if (pi != null)
                        {
                            //get numbers
                            object actobj = pi.GetValue(act, null);
                            object prevobj = pi.GetValue(prev, null);
                            // A null Ordering on either object means the list was never numbered,
                            // so the whole list is renumbered from row 0 before the swap.
                            if (actobj == null || prevobj == null)
                            {
                                //they are not indexed, do it
                                renumberOrdering(0);
                                actobj = pi.GetValue(act, null);
                                prevobj = pi.GetValue(prev, null);
                            }
                            int actval = (int) actobj;
                            int prevval = (int) prevobj;
                            // Equal values would make the swap a no-op. Renumbering from the upper
                            // row gives the lower one a higher value: 5,5 becomes 5,6, and the
                            // swap leaves act at 5 and prev at 6.
                            if (actval == prevval)
                            {
                                //actual object's index equals to the previous, it cannot be changed, renumbering
                                renumberOrdering(rowIndex - 1);
                                actval = (int) pi.GetValue(act, null);
                                prevval = (int) pi.GetValue(prev, null);
                            }
                            //uloz to
                            pi.SetValue(act, prevval, null);
                            pi.SetValue(prev, actval, null);
                            // Both objects are saved, then the grid is reloaded so rows show the
                            // new order.
                            act.Save();
                            prev.Save();
                            //refresh
                            RefreshGrid();
                            SelectItem(act.PrimaryKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes every row after fromRow have a strictly higher Ordering than the row before it.
        /// Rows that are already higher keep their value, and only rows that change are saved. For
        /// example, values 3,3,3,7 from row 0 become 3,4,5,7 and only rows 1 and 2 are saved. If
        /// fromRow has no Ordering, it gets 1 and numbering continues from there.
        /// </summary>
        private void renumberOrdering(int fromRow)
        {
            BaseBusinessObject firstbbo = GetItemFromCollection(fromRow) as BaseBusinessObject;
            if (firstbbo == null) return;
            PropertyInfo pi = firstbbo.GetType().GetProperty("Ordering");
            object val = pi.GetValue(firstbbo, null);
            int ii = 1;
            if (val != null) ii = (int) val;
            else { pi.SetValue(firstbbo, ii, null); firstbbo.Save(); }
            //set it to the next
            int nextval = ii + 1;
            //set following rows' indexes
            for (int i = fromRow + 1; i < DataGrid.Rows.Count; i++)
            {
                firstbbo = GetItemFromCollection(i) as BaseBusinessObject;
                // A following row with no Ordering counts as 0, so it gets the next number.
                object certobj = pi.GetValue(firstbbo, null);
                int certval = certobj != null ? (int) certobj : 0;
                //if the next ordering of items is set to higher than following row's, cange it 
                if (certval < nextval)
                {
                    //and use certval to the next times
                    pi.SetValue(firstbbo, nextval, null);
                    //set new level
                    nextval++;
                    //and save it
                    firstbbo.Save();
                }
                else
                {
                    //if its already ordered higher, use it and set that level next
                    nextval = certval + 1;
                }
            }
        }

        /// <summary>
        /// Mirrors the move-up handler for the row below. The last row cannot move down, and equal
        /// values are split by renumbering from the selected row.
        /// </summary>
        private void tsMenuMoveDown_Click(object sender, EventArgs e)
        {
            if (dataCollection != null)
            {
                if (DataGrid.SelectedRows.Count > 0)
                {
                    int rowIndex = DataGrid.SelectedRows[0].Index;
                    if (rowIndex >= 0 && rowIndex < DataGrid.Rows.Count - 1)
                    {
                        BaseBusinessObject act = GetItemFromCollection(rowIndex) as BaseBusinessObject;
                        BaseBusinessObject next = GetItemFromCollection(rowIndex + 1) as BaseBusinessObject;
                        if (act == null) return;
                        //find ordering property
                        PropertyInfo pi = act.GetType().GetProperty("Ordering");
                        if (pi != null)
                        {
                            //get numbers
                            object actobj = pi.GetValue(act, null);
                            object nextobj = pi.GetValue(next, null);
                            if (actobj == null || nextobj == null)
                            {
                                //they are not indexed, do it
                                renumberOrdering(0);
                                actobj = pi.GetValue(act, null);
                                nextobj = pi.GetValue(next, null);
                            }
                            int actval = (int) actobj;
                            int nextval = (int) nextobj;
                            // For example 4,4 is renumbered to 4,5, and after the swap act holds 5
                            // and next holds 4.
                            if (actval == nextval)
                            {
                                //actual object's index equals to the next, it cannot be changed, renumbering
                                renumberOrdering(rowIndex);
                                actobj = pi.GetValue(act, null);
                                nextobj = pi.GetValue(next, null);
                                actval = (int) actobj;
                                nextval = (int) nextobj;
                            }
                            //save it
                            pi.SetValue(act, nextval, null);
                            pi.SetValue(next, actval, null);
                            act.Save();
                            next.Save();
                            //refresh
                            RefreshGrid();
                            SelectItem(act.PrimaryKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The action keys come from the warning panel: the temp-filter key drops the temporary
        /// filters, and "downloadChanges" is the key set by showWarningChangedOnServer.
        /// </summary>
        private void warningPanel_OnActionButtonClick(object sender, WarningButtonEventArgs e)
        {
            if (e.Key == TEMPFILTERDISCARDACTION)
            {
                DeactivateTempFilters();
            }
            else if (e.Key == "downloadChanges")
            {
                InvokeDownloadChanges();
            }
        }

        private void warningPanel_Resize(object sender, EventArgs e)
        {
        }
        #endregion



        /// <summary>
        /// Public entry point for agend status updates; the base handler shows or hides the
        /// server-change warning.
        /// </summary>
        public void AgendsStatusUpdated()
        {
            showIfAgendIsChangedOnServer();
        }
        protected virtual void showIfAgendIsChangedOnServer()
        {
            // With no statuses loaded, or statuses older than ten minutes, a fresh status check is
            // requested instead of acting on the stale data.
            if (Infrastructure.AgendsStatus.Count == 0 || Infrastructure.AgendsStatus.LastUpdated.AddMinutes(10) < DateTime.Now)
            {
                checkAgendEditedOnServerEx();
            }
            else
            {
                //automatic for each codebook with SyncType defined
                if (syncStructure.SyncType == null) return;
                AgendStatus status = Infrastructure.AgendsStatus.GetAgendStatus(syncStructure.SyncType);
                System.Diagnostics.Debug.Assert(status != null,"Agend status is null!");
                if (status == null)
                {
                    return;
                }
                bool hasBeenShown = false;
                // A warning is shown only when the server has changes and this agend has been
                // synced before; with _warnOnEditedAgendOnly set it also needs IsEditedOnServer.
                // Any other case clears the warning.
                if (status.IsChangedOnServer && status.LastSyncDate > DateTime.MinValue)
                {
                    hasBeenShown = true;
                    if (_warnOnEditedAgendOnly)
                    {
                        hasBeenShown = status.IsEditedOnServer;
                    }
                    if(hasBeenShown)
                        showWarningChangedOnServer(status);
                }
                if (!hasBeenShown) hideWarningChangedOnServer();
            }
        }

        private void checkAgendEditedOnServer()
        {
        }

        private void checkAgendEditedOnServerEx()
        {
            // Asks the module with this id to run CheckAgendsStatus.
            Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8AAA}"), "CheckAgendsStatus");
        }
        /// <summary>
        /// Returns minText for an unset date. Today's past times within the hour show minutes ago:
        /// 14:00 seen at 14:25 gives "před 25 min". Other times today, yesterday and tomorrow show
        /// a day word with the time, and older dates use the localized date-time format.
        /// </summary>
        protected string FormatDateTime(DateTime value, string minText)
        {
            string text = string.Empty;
            if (value.Date == DateTime.MinValue || value.Ticks == 0)
                return minText;
            if (value.Date == DateTime.Today)
            {
                TimeSpan ts = DateTime.Now - value;
                // A time later today, or exactly now, gives a zero or negative span and falls to
                // the time-of-day text.
                if (ts.TotalMinutes > 0 && ts.TotalMinutes < 60)
                {
                    text = "před " + Math.Round(ts.TotalMinutes) + " min";
                }
                else
                    text = "dnes v " + value.ToShortTimeString();
            }
            else if (value.Date == DateTime.Today.AddDays(-1))
            {
                text = "včera v " + value.ToShortTimeString();
            }
            else if (value.Date == DateTime.Today.AddDays(1))
            {
                text = "zítra v " + value.ToShortTimeString();
            }
            else
            {
                //datum - den v časové formě
                string format = getText("FullDateTimeFormatString", "");
                // With no localized format, a built-in pattern with date as {0} and time as {1} is
                // used.
                if (format == string.Empty)
                    format = "{0} v {1}";
                text = string.Format(format, value.ToShortDateString(), value.ToShortTimeString());
            }
            return text;
        }

        private void showWarningChangedOnServer(AgendChange lastChange)
        {
            // Status updates may arrive on another thread, so the call is re-run on the UI thread
            // before the warning panel is touched.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<AgendChange>(showWarningChangedOnServer), lastChange);
                return;
            }
            string format = getText("warningAgendWasEditedOnServer");
            string text = String.Format(format, lastChange.LastChange);

            // While the warning is up the panel cannot be closed; hideWarningChangedOnServer turns
            // closing back on.
            warningPanel.CanClose = false;
            string actionText = getText("actionButtonDownloadChanges");
            warningPanel.AddStrongWarning(text, actionText, "downloadChanges", "downloadChanges");
        }

        private void showWarningChangedOnServer(AgendStatus agendStatus)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<AgendStatus>(showWarningChangedOnServer), agendStatus);
                return;
            }
            string format = getText("warningAgendWasEditedOnServer");
            // The server change time goes through FormatDateTime, with a dash when no time is
            // known.
            string text = String.Format(format, FormatDateTime(agendStatus.LastServerChanged, "–"));

            warningPanel.CanClose = false;
            string actionText = getText("actionButtonDownloadChanges");
            warningPanel.AddStrongWarning(text, actionText, "downloadChanges", "downloadChanges");
        }

        /// <summary>
        /// Starts a change download for this codebook's SyncType only (All is false) through the
        /// Exchange module's RunExchangeFromAgend; downloadChangesFinished is passed as the
        /// completion handler.
        /// </summary>
        private void InvokeDownloadChanges()
        {
            DataSyncEventArgs args = new DataSyncEventArgs();
            args.All = false;
            args.ExchangeMethod = 2;
            args.SyncType = string.Empty;
            args.SyncType = syncStructure.SyncType;
            EventHandler<TransferEventArgs> handler = new EventHandler<TransferEventArgs>(downloadChangesFinished);

            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend", 
                args.SyncType, args.All, args.ExchangeMethod, handler, true, false);
        }

        /// <summary>
        /// Removes only the warnings keyed "downloadChanges", leaving any other warning on the
        /// panel.
        /// </summary>
        private void hideWarningChangedOnServer()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(hideWarningChangedOnServer));
                return;
            }
            warningPanel.ClearAll("downloadChanges");
            warningPanel.CanClose = true;
        }

        private void timCheckServerChanges_Tick(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Moving a column clears the grid cache so cached content is not reused after the column
        /// order changes.
        /// </summary>
        private void dgGrid_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            clearGridCache();
        }

        #region paged browsing
		/// <summary>
		/// ID of the grid, doesn't have to be unique, distinguishes grids in GL
		/// </summary>
		public int GridID { get; set; }

        /// <summary>
        /// If the paging will be applied into the grid
        /// </summary>
        public bool IsPagingActive
        {
            // Without paging support the answer is always false. An explicit ON or OFF mode
            // decides next, and AUTO pages only when the collection has a positive PageSize.
            get
            {
                if (!_supportsPaging) return false;
                else if (_pagingMode == EnumPagingMode.ON) return true;
                else if (_pagingMode == EnumPagingMode.OFF) return false;
                else if (dataCollection != null && dataCollection.PageSize > 0) return true;
                else return false;
            }
        }
        /// <summary>
        /// Switches the paging mode, checks the matching menu item and copies its image and text
        /// onto the mode button. AUTO and OFF set the current page size to -1, and ON sets it to
        /// _PageSize.
        /// </summary>
        private void SetPagingMode(EnumPagingMode value)
        {
            int oldPageSize = _CurrentPageSize;
            EnumPagingMode oldPagingMode = _pagingMode;
            ToolStripMenuItem mi = null;
            switch (value)
            {
                case EnumPagingMode.AUTO:
                    mi = tsPagingModeAuto;
                    _CurrentPageSize = -1;
                    break;
                case EnumPagingMode.ON:
                    mi = tsPagingModeAlways;
                    _CurrentPageSize = _PageSize;
                    break;
                case EnumPagingMode.OFF:
                    mi = tsPagingModeDisabled;
                    _CurrentPageSize = -1;
                    break;
            }
            tsPagingModeAuto.Checked = false;
            tsPagingModeAlways.Checked = false;
            tsPagingModeDisabled.Checked = false;
            mi.Checked = true;
            tsPagingMode.Image = mi.Image;
            tsPagingMode.ToolTipText = mi.Text;

            _pagingMode = value;
            // Settings are not saved while _loading, so applying stored settings does not write
            // them back.
            if (!_loading)
                SaveSettings();
            UpdatePagingToolStrip();

            // Data is reloaded only when paging is supported and the mode or page size really
            // changed.
            if (_supportsPaging &&
                (value != oldPagingMode ||
                oldPageSize != _CurrentPageSize))
            {
                string reason;
                // A sort that the new mode does not allow is dropped before reloading, and its
                // reason, if any, goes to the status bar.
                if (dgGrid.SortedColumn != -1 && !IsCurrentSortEnabled(out reason))
                {
                    dgGrid.SortedColumn = -1;
                    if (!string.IsNullOrEmpty(reason)) ShowStatus(reason);
                }
                DoPrepareData(true);
            }

            // The toolstrip is updated again after the reload, since page data may have changed.
            UpdatePagingToolStrip();
        }

        /// <summary>
        /// True, pokud je možné podle aktuálního stavu gridu setřiďovat.
        /// </summary>
        /// <param name="sortDisabledReason">Pokud (a jen pokud) je setřiďování zakázáno, pak do tohoto parametru
        /// přiřadí důvod, proč se má třídění zakázat.
        /// </param>
        /// <returns>true pokud je možné setřiďovat</returns>
        protected virtual bool IsCurrentSortEnabled(out string sortDisabledReason)
        {
            // Overrides may fill the reason; this base version leaves it empty.
            sortDisabledReason = string.Empty;
            //pokud je grid definovan, setriduju jen pri zapnutem strankovani
            if (dgGrid.GridDefinition == null || !dgGrid.GridDefinition.Loaded || dgGrid.SortedColumn == -1) return false;
            else if (IsPagingActive)
            {
                //pouze nemomografovane sloupce
                string sortedColumnFullName = dgGrid.GridDefinition.Columns[dgGrid.SortedColumn].PropertyFullName;
                // With paging on, only columns that IsPagingSortableColumn accepts by full
                // property name may stay sorted.
                bool isNameDenominated = IsPagingSortableColumn(sortedColumnFullName);
                if (!isNameDenominated) return false;
                else return true;
            }
            else
            {
                // Without paging, the column definition's own CanSort flag decides.
                return dgGrid.GridDefinition.Columns[dgGrid.SortedColumn].CanSort;
            }
        }
        private void UpdatePagingToolStrip()
        {
            // Resize and layout events can arrive during disposal, when the toolstrip must not be
            // touched.
            if (Disposing || IsDisposed) return;
            tsPaging.Visible = _supportsPaging;

            //simple paging buttons
            bool pagingActive = false;
            // The page buttons show when the collection has a positive PageSize and the mode is
            // not OFF.
            if (DataCollection != null &&
                _pagingMode != EnumPagingMode.OFF && DataCollection.PageSize > 0)
            {
                pagingActive = true;
            }

            tsFirstPage.Visible = pagingActive;
            tsPrevPage.Visible = pagingActive;
            tsNextPage.Visible = pagingActive;
            tsLastPage.Visible = pagingActive;
            tsPagingSeparator.Visible = pagingActive;
            tsCurrentPage.Visible = pagingActive;

            if (pagingActive)
            {
                // Page numbers start at 1, so First and Prev are disabled on page 1 and Next and
                // Last on the last page.
                tsFirstPage.Enabled = dataCollection.PageIndex > 1;
                tsNextPage.Enabled = !dataCollection.IsLastPage;
                tsPrevPage.Enabled = dataCollection.PageIndex > 1;
                tsLastPage.Enabled = !dataCollection.IsLastPage;
            }

            //odpapidajici sirka
            if (!pagingActive)
                tsPaging.Width = tsPagingMode.Width + 4;
            else
                tsPaging.Width = 212;

            //pod/nad svislou scroll listou
            int left = panel1.Right - tsPaging.Width;
            if (dgGrid.IsVerticalScrollBarShowing)
                left -= SystemInformation.VerticalScrollBarWidth;
            tsPaging.Left = left;

            //pod/vpravo od vodorovne scroll listy
            int top = dgGrid.Bottom - tsPaging.Height;
            if (dgGrid.IsHorizontalScrollBarShowing)
                top -= SystemInformation.HorizontalScrollBarHeight;
            tsPaging.Top = top;

            tsPaging.Refresh();
        }
        private void pageSizeUpdated()
        {
            // With paging OFF a new page size changes nothing, so no reload is done.
            if (_pagingMode == EnumPagingMode.OFF) return;

            try
            {
                DoPrepareData(true);
                DoGridSelectionChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }

        }

        /// <summary>
        /// No upper bound is checked here; the Next button is disabled on the last page.
        /// </summary>
        private void tsNextPage_Click(object sender, EventArgs e)
        {
            _CurrentPage++;
            try
            {
                ShowCurrentPage();

                DoPrepareData(false);
                DoGridSelectionChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
        }

        /// <summary>
        /// Pages start at 1, so Prev does nothing on the first page.
        /// </summary>
        private void tsPrevPage_Click(object sender, EventArgs e)
        {
            if (_CurrentPage <= 1) return;
            _CurrentPage--;
            try
            {
                ShowCurrentPage();

                DoPrepareData(false);
                DoGridSelectionChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
        }

        private void ShowCurrentPage()
        {
            // Shows the page label as current page over the collection's PageCount.
            if (this.DataCollection != null)
                tsCurrentPage.Text = string.Format(getText("currentPageFrom", "Strana {0}/{1}"), this._CurrentPage, this.DataCollection.PageCount);
        }

        private void tsFirstPage_Click(object sender, EventArgs e)
        {
            if (_CurrentPage <= 1) return;
            _CurrentPage = 1;
            try
            {
                ShowCurrentPage();

                DoPrepareData(false);
                DoGridSelectionChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
        }

        private void tsLastPage_Click(object sender, EventArgs e)
        {
            // Jumps to the collection's PageCount; without a collection, or already on the last
            // page, nothing happens.
            if (this.DataCollection == null || this.DataCollection.IsLastPage) return;
            _CurrentPage = this.DataCollection.PageCount;
            try
            {
                ShowCurrentPage();

                DoPrepareData(false);
                DoGridSelectionChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
        }
        #endregion
	}
}
