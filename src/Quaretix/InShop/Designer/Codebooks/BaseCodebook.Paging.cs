/*
 * Runs the codebook's paging bar and its two popup panels: page setup and going to a page. While
 * paging is active, the grid may sort only by the columns in PagingSortableColumns.
 * ApplySortingConstraint passes the grid's sort, or the default constraints, to the collection as
 * its ordering. The setup panel applies its values through a timer that restarts on every change,
 * then saves the settings. The go-to-page panel sets _CurrentPage and reloads the data. Both
 * panels sit over the right end of the bar, only one is shown at a time, and both hide with the
 * bar.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The paging bar under the grid: paging mode, page size setup, going to a page, and the sort
    /// allowed while paging.
    /// </summary>
    public partial class BaseCodebook
    {
        /// <summary>
        /// PagingSortableColumns hold the names in upper case.
        /// </summary>
        private bool IsPagingSortableColumn(string propertyFullName)
        {
            // A null list or an empty name gives false, so no column sorts while paging. For
            // example, "Name" is looked up as "NAME".
            return PagingSortableColumns != null && !string.IsNullOrEmpty(propertyFullName)
                && Array.IndexOf(PagingSortableColumns, propertyFullName.ToUpper()) >= 0;
        }

        /// <summary>
        /// Constraints a paged collection is ordered by while the grid has no allowed sort column.
        /// </summary>
        protected virtual string[] getDefaultSortingConstraints()
        {
            return null;
        }

        /// <summary>
        /// A page is read already sorted, so the grid's sort column becomes the collection's
        /// ordering; without one the codebook's default constraints are used.
        /// </summary>
        private void ApplySortingConstraint()
        {
            string reason;
            // A SortedColumn of -1 means the grid is not sorted, so the default constraints are
            // used.
            if (dgGrid.SortedColumn != -1 && IsCurrentSortEnabled(out reason))
            {
                GridColumn column = dgGrid.GridDefinition.Columns[dgGrid.SortedColumn];
                // The column's ConstraintName is preferred, and its Name is used when that is
                // empty. The direction follows the grid.
                dataCollection.BasicCollection.setOrdering(string.IsNullOrEmpty(column.ConstraintName) ? column.Name : column.ConstraintName,
                    dgGrid.SortDirection == SortDirection.Descending);
                return;
            }
            string[] constraints = getDefaultSortingConstraints();
            // Without default constraints, the collection's current ordering is left as it is.
            if (constraints == null || constraints.Length == 0)
                return;
            // The first constraint replaces any ordering and the rest are appended, all ascending.
            // For example, {"A","B"} orders by A, then B.
            dataCollection.BasicCollection.setOrdering(constraints[0], false);
            for (int i = 1; i < constraints.Length; i++)
                dataCollection.BasicCollection.addOrdering(constraints[i], false);
        }

        private void dgGrid_OnSortedColumnChanging(object sender, SortedColumnChangingEventArgs e)
        {
            // Without paging, every column can be sorted.
            if (!IsPagingActive || dgGrid.GridDefinition == null)
                return;
            if (!IsPagingSortableColumn(dgGrid.GridDefinition.Columns[e.ColumnIndex].PropertyFullName))
            {
                // The sort is cancelled and the grid is given a localized reason.
                e.SortDisabled = true;
                e.SortDisabledReason = getText("sortDisabledWhilePaging", "Při stránkování lze třídit jen podle vybraných sloupců.");
            }
        }

        private void dgGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
        }

        private void dgGrid_Resize(object sender, EventArgs e)
        {
            UpdatePagingToolStrip();
        }

        private void infoPanel_TextLinkClicked(object sender, LinkClickedEventArgs e)
        {
            // http and https links open through the shell. "agend:" links go to the inter-module
            // invoker only when an infrastructure is set, and any other link is ignored.
            if (e.LinkText.StartsWith("http:") || e.LinkText.StartsWith("https:"))
                Process.Start(e.LinkText);
            else if (e.LinkText.StartsWith("agend:") && infrastructure != null)
                infrastructure.InterModuleMethodInvoker.FollowLink(e.LinkText);
        }

        private void tsPagingModeAlways_Click(object sender, EventArgs e)
        {
            PagingMode = EnumPagingMode.ON;
        }

        private void tsPagingModeAuto_Click(object sender, EventArgs e)
        {
            PagingMode = EnumPagingMode.AUTO;
        }

        private void tsPagingModeDisabled_Click(object sender, EventArgs e)
        {
            PagingMode = EnumPagingMode.OFF;
        }

        /// <summary>
        /// The popup panels stand over the right end of the paging bar.
        /// </summary>
        private void placePagingPanel(Panel panel)
        {
            // The position is clamped at 0. For example, a bar ending at 300 with a panel 400 wide
            // puts the panel at left 0.
            panel.Left = Math.Max(0, tsPaging.Right - panel.Width);
            panel.Top = Math.Max(0, tsPaging.Top - panel.Height);
        }

        private void tsPaging_LocationChanged(object sender, EventArgs e)
        {
            // Both panels follow the bar, whether they are shown or not.
            placePagingPanel(pnlPagingSetup);
            placePagingPanel(pnlGoToPage);
        }

        private void tsPaging_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding the bar also hides any open panel, so none is left floating.
            if (!tsPaging.Visible)
            {
                pnlPagingSetup.Visible = false;
                pnlGoToPage.Visible = false;
            }
        }

        private void tsPagingSetup_Click(object sender, EventArgs e)
        {
            // Both values are clamped to the controls' ranges, because NumericUpDown throws on a
            // value outside them. For example, a PageSize above Maximum is shown as Maximum.
            numPageLen.Value = Math.Max(numPageLen.Minimum, Math.Min(numPageLen.Maximum, PageSize));
            numAutoPagingFrom.Value = Math.Max(numAutoPagingFrom.Minimum, Math.Min(numAutoPagingFrom.Maximum, MaxCountForAutoPaging));
            // Filling the controls above raised ValueChanged and started the timer. Stopping it
            // here keeps merely opening the panel from applying anything.
            timPagingSetup.Stop();
            // Only one panel is shown at a time.
            pnlGoToPage.Visible = false;
            placePagingPanel(pnlPagingSetup);
            pnlPagingSetup.Visible = true;
            pnlPagingSetup.BringToFront();
            numPageLen.Focus();
        }

        private void btnClosePagingSetup_Click(object sender, EventArgs e)
        {
            pnlPagingSetup.Visible = false;
        }

        /// <summary>
        /// A changed value is applied once typing has paused for the timer's interval.
        /// </summary>
        private void numPageLen_ValueChanged(object sender, EventArgs e)
        {
            // Each change restarts the timer, so only the value left after the pause is applied.
            timPagingSetup.Stop();
            timPagingSetup.Start();
        }

        private void numAutoPagingFrom_ValueChanged(object sender, EventArgs e)
        {
            timPagingSetup.Stop();
            timPagingSetup.Start();
        }

        private void timPagingSetup_Tick(object sender, EventArgs e)
        {
            timPagingSetup.Stop();
            // The comparison happens before the assignment, since after it the two would always be
            // equal.
            bool autoChanged = MaxCountForAutoPaging != (int)numAutoPagingFrom.Value;
            MaxCountForAutoPaging = (int)numAutoPagingFrom.Value;
            // A changed page size is assigned through PageSize. When only the threshold changed in
            // AUTO mode, pageSizeUpdated is called directly, because PageSize is not assigned
            // then.
            if (PageSize != (int)numPageLen.Value)
                PageSize = (int)numPageLen.Value;
            else if (autoChanged && _pagingMode == EnumPagingMode.AUTO)
                pageSizeUpdated();
            // Settings are not saved while the codebook is still loading.
            if (!_loading)
                SaveSettings();
            UpdatePagingToolStrip();
        }

        /// <summary>
        /// Enter applies the values at once, Escape closes the panel.
        /// </summary>
        private void numPageLen_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                // Enter applies at once by running the tick itself, which also stops the pending
                // timer.
                timPagingSetup_Tick(sender, EventArgs.Empty);
                pnlPagingSetup.Visible = false;
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                e.Handled = true;
                // Escape drops the pending edit. Values an earlier tick already applied stay in
                // force.
                timPagingSetup.Stop();
                pnlPagingSetup.Visible = false;
            }
        }

        private void tsCurrentPage_Click(object sender, EventArgs e)
        {
            // The panel opens only when there is at least one page.
            if (DataCollection == null || DataCollection.PageCount < 1)
                return;
            // Maximum is set before Value, so the clamp uses the current page count.
            numGoToPage.Maximum = DataCollection.PageCount;
            numGoToPage.Value = Math.Max(numGoToPage.Minimum, Math.Min(numGoToPage.Maximum, _CurrentPage));
            pnlPagingSetup.Visible = false;
            placePagingPanel(pnlGoToPage);
            pnlGoToPage.Visible = true;
            pnlGoToPage.BringToFront();
            numGoToPage.Focus();
        }

        private void btnCloseGoToPage_Click(object sender, EventArgs e)
        {
            pnlGoToPage.Visible = false;
        }

        private void numGoToPage_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                pnlGoToPage.Visible = false;
                // Choosing the page already shown reloads nothing.
                if ((int)numGoToPage.Value == _CurrentPage)
                    return;
                _CurrentPage = (int)numGoToPage.Value;
                try
                {
                    // The page number is shown first, then the data is prepared and the selection
                    // refreshed. An error is logged rather than thrown, and _CurrentPage keeps the
                    // new value.
                    ShowCurrentPage();
                    DoPrepareData(false);
                    DoGridSelectionChanged();
                }
                catch (Exception ex)
                {
                    ProtocolSender.Instance.LogException(ex, this.infrastructure);
                }
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                e.Handled = true;
                pnlGoToPage.Visible = false;
            }
        }
    }
}
