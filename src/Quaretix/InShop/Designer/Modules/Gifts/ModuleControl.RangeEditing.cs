/*
 * Moves the gift module's settings between the _setting object and the form controls, and edits
 * the list of price ranges and the gift products of each range. ShowSetting loads limitation
 * flags, sign lists, manufacturers and range-display modes into the controls, and AcceptSetting
 * writes them back. In dgRanges each row's Tag holds its OrderGiftRange, which is also kept in
 * _ranges; column 1 is the range's minimum order price and column 2 shows the next range's minimum
 * as a read-only cell. _selectedRange follows the grid selection, and it drives which products
 * dgProducts shows and edits. Edits report through DataChanged, and code that changes controls or
 * selection runs between lockEvents and unlockEvents.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.OrderGifts;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Languages;

#endregion

namespace Quaretix.InShop.Designer.Modules.Gifts
{
    /// <summary>Zvláštní cenová nabídka pro dárek k objednávce</summary>
    public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// The finally block makes unlockEvents run even when a control rejects a value, for
        /// example when a NumericUpDown throws because a cast discount lies outside its
        /// Minimum/Maximum.
        /// </summary>
        private void ShowSetting()
        {
            lockEvents();
            try
            {
                chkModuleEnabled.Checked = _setting.Enabled;

                // The panels take their enabled state from the checkbox rather than from _setting
                // directly, so a disabled module greys out every editing group at once.
                splitContainer1.Enabled =
                    chkModuleEnabled.Checked;
                gbGeneral.Enabled = chkModuleEnabled.Checked;
                gbLimitations.Enabled = chkModuleEnabled.Checked;

                #region Limitace

                chkOnlyForMarkedProducts.Checked =
                    _setting.OnlyForMarkedProducts;
                cbEnablingSign.SelectedItem =
                    getFlag(_setting.EnablingSign);
                chkDisableForMarkedProducts.Checked =
                    _setting.DisableForMarkedProducts;
                // DisablingSign is a semicolon-separated list of flag names. The same split feeds
                // both the summary label and the checked list, so "sign1;Sign3" becomes
                // ["SIGN1","SIGN3"] for both.
                lblDisablingSigns.Text = getSignListNames(splitSignList(_setting.DisablingSign));
                showProductSignsInList(chklDisablingSigns, splitSignList(_setting.DisablingSign));

                chkDisableForProductsWithDiscount.Checked =
                    _setting.DisableForProductsWithDiscount;
                // The stored value is a double and the control needs a decimal; a value outside
                // the control's range throws here, and the finally block still runs.
                numMaxProductDiscount.Value = (decimal) _setting.MaxProductDiscount;

                chkProductsWithSignNotInLimit.Checked =
                    _setting.ProductsWithSignNotInLimit;
                showProductSignsInList(chklProductSignsNotInLimit,  splitSignList(_setting.ProductSignNotInLimit));
                lblProductSignsNotInLimit.Text = getSignListNames(splitSignList(_setting.ProductSignNotInLimit));

                chkProductsWithDiscountNotInLimit.Checked =
                    _setting.ProductsWithDiscountNotInLimit;
                numMaxProductDiscountForLimit.Value = (decimal) _setting.MaxProductDiscountForLimit;

                chkDisableForDealers.Checked =
                    _setting.DisableForDealers;
                chkDisableForCustomersWithDiscount.Checked =
                    _setting.DisableForCustomersWithDiscount;
                numMaxPersonalDiscount.Value = (decimal)_setting.MaxPersonalDiscount;

                chkDisableForAccountGroups.Checked = _setting.DisableForAccountGroups;
                // Stays null when no groups are stored, and fillAccountGroupsInList then receives
                // null instead of an empty array.
                string[] excludedUIDAccountGroups = null;
                if (!string.IsNullOrEmpty(_setting.ExcludedAccountGroups))
                    excludedUIDAccountGroups = _setting.ExcludedAccountGroups.Split(new char[] { ';' });
                fillAccountGroupsInList(excludedUIDAccountGroups);

                showOnlyForManufacturers();
                #endregion

                #region Rozsah 

                // Each radio button matches one (next, prev) pair: ALL/ALL, DISABLED/ALL,
                // DISABLED/DISABLED, ONE/DISABLED and ONE/ALL. Any other pair, such as next ALL
                // with prev DISABLED, leaves all five unchecked.
                rbShowAllRanges.Checked =
                    _setting.ShowNextRanges == EnumShowRangesMode.ALL && _setting.ShowPrevRanges == EnumShowRangesMode.ALL;
                rbShowCurrentAndPreviousRanges.Checked =
                    _setting.ShowNextRanges == EnumShowRangesMode.DISABLED && _setting.ShowPrevRanges == EnumShowRangesMode.ALL;
                rbShowOnlyCurrentRange.Checked =
                    _setting.ShowNextRanges == EnumShowRangesMode.DISABLED && _setting.ShowPrevRanges == EnumShowRangesMode.DISABLED;
                rbShowOnlyCurrentAndNext.Checked =
                    _setting.ShowPrevRanges == EnumShowRangesMode.DISABLED && _setting.ShowNextRanges == EnumShowRangesMode.ONE;
                rbShowAllPrevAndOnNext.Checked =
                    _setting.ShowPrevRanges == EnumShowRangesMode.ALL && _setting.ShowNextRanges == EnumShowRangesMode.ONE;

                chkUnionPrevAndCurrent.Checked = _setting.UnionCurrentAndPrevRanges;
                
                #endregion
            }
            finally
            {
                unlockEvents();
            }
        }

        /// <summary>Nastaví chování listu</summary>
        private void showProductSignsInList(CheckedListBox list, string[] signs)
        {
	        // Every item's check state is rewritten, which clears checks left from an earlier
	        // call. An item is checked when its upper-cased enum name appears in signs, so the
	        // match ignores case as long as signs came from splitSignList.
	        for (int i = 0; i < list.Items.Count; i++)
	        {
                ProductFlag item = (ProductFlag) list.Items[i];

                int index = Array.IndexOf(signs, item.ToString().ToUpper());
                bool b = (index != -1);
                list.SetItemChecked(i, b);	        
	        }
        }
        /// <summary>Vrací názvy značek jako jeden string oddělený čárkou</summary>
        private string getSignListNames(string[] signs)
        {
            // Each entry is resolved through getFlag and shown by its display name, with ", " only
            // between entries, so two signs give "A, B". An unknown name falls back to Sign1 and
            // is listed under that name.
            string text = string.Empty;
            foreach (string strSign in signs)
            {
                ProductFlag flag = getFlag(strSign);

                string sname = getFlagName(flag);
                if (!string.IsNullOrEmpty(text))
                    text += ", ";

                text += sname;
            }
            return text;
        }
        private string[] splitSignList(string line)
        {
            // Null gives an empty array, while an empty string gives one empty entry because of
            // String.Split. Parts are upper-cased but not trimmed, so "a; b" yields "A" and " B".
            if (line == null) return new string[0];
            return line.ToUpper().Split(new char[] {';'});
        }
        /// <summary>Vrací hodnotu značky dle jejího řetězcového podkladu</summary>
        private ModuleControl.ProductFlag getFlag(string flagName)
        {
            // Null or empty names and names that match nothing both return Sign1, so a caller
            // cannot tell an unknown name from a real Sign1.
            if (!string.IsNullOrEmpty(flagName))
            {
                return findFlagByName(flagName);
            }
            return ProductFlag.Sign1;
        }
        /// <summary>Vyhledá hodnotu značky na základě jejího názvu</summary>
        private ProductFlag findFlagByName(string flagName)
        {
            // A linear search over flagsList that compares enum names without regard to case; the
            // first match wins.
            foreach (ProductFlag item in flagsList )
            {
                if (item.ToString().ToUpper() == flagName.ToUpper())
                    return item;
            }
            return ProductFlag.Sign1;
        }
        /// <summary>Inicializuje seznam výrobců</summary>
        private void showOnlyForManufacturers()
        {
            // A manufacturer is checked only when its UniqueID is in OnlyForManufacturers, and a
            // null array leaves every item unchecked.
            for (int i = 0; i < chklManufacturersSelection.Items.Count; i++)
            {
                Manufacturer man = chklManufacturersSelection.Items[i] as Manufacturer;
                bool checked_ = _setting.OnlyForManufacturers != null &&
                                Array.IndexOf(_setting.OnlyForManufacturers, man.UniqueID) != -1;
                chklManufacturersSelection.SetItemChecked(i, checked_);
            }

            // The label reads CheckedItems, so it has to be refreshed after the check loop above
            // has finished.
            lblManufacturersSelection.Text = getStrSelectedManufacturerNames();
        }
        /// <summary>Vrací názvy zvolených výrobců</summary>
        private string getStrSelectedManufacturerNames()
        {
            string names = string.Empty;

            // Joins the names of the checked manufacturers in CheckedItems order, putting ", "
            // only between names.
            foreach (Manufacturer item in chklManufacturersSelection.CheckedItems)
            {
                if (!string.IsNullOrEmpty(names))
                    names += ", ";
                names += item.Name;
            }

             // With nothing checked, the label shows the localized "AllManufacturers" text instead
             // of an empty string.
             if (string.IsNullOrEmpty(names))
                 names = getText("AllManufacturers");

             return names;
        }
        /// <summary>Vrací pole UID zvolených výrobcu</summary>
        private string[] getSelectedManufacturerUIDs()
        {
            // The array is sized to the checked count and filled in CheckedItems order. It is
            // empty, not null, when nothing is checked, and AcceptSetting stores it as is.
            string[] uids = new string[chklManufacturersSelection.CheckedItems.Count];

            for (int i = 0; i < chklManufacturersSelection.CheckedItems.Count; i++)
            {
                Manufacturer man = chklManufacturersSelection.CheckedItems[i] as Manufacturer;
                uids[i] = man.UniqueID;
            }

            return uids;
        }

        /// <summary>
        /// Writes the controls back into _setting, mirroring ShowSetting. The enabling sign is
        /// stored as the selected flag's name, the same string that getFlag resolves when the
        /// setting is loaded again.
        /// </summary>
        private void AcceptSetting()
        {
            _setting.Enabled = chkModuleEnabled.Checked;
            #region Limitace
            _setting.OnlyForMarkedProducts =
                chkOnlyForMarkedProducts.Checked;
            _setting.EnablingSign = cbEnablingSign.SelectedItem.ToString();

            _setting.DisableForMarkedProducts =
                chkDisableForMarkedProducts.Checked;

            _setting.DisableForProductsWithDiscount =
                chkDisableForProductsWithDiscount.Checked;
            _setting.MaxProductDiscount = (double) numMaxProductDiscount.Value;

            _setting.ProductsWithSignNotInLimit =
                chkProductsWithSignNotInLimit.Checked;
            _setting.ProductsWithDiscountNotInLimit =
                chkProductsWithDiscountNotInLimit.Checked;
            _setting.MaxProductDiscountForLimit = (double) numMaxProductDiscountForLimit.Value;
            
            _setting.DisableForDealers =
                chkDisableForDealers.Checked;

            _setting.DisableForCustomersWithDiscount =
                chkDisableForCustomersWithDiscount.Checked;
            _setting.MaxPersonalDiscount = (double) numMaxPersonalDiscount.Value;

            _setting.DisableForAccountGroups = chkDisableForAccountGroups.Checked;
            // The group UIDs are joined with ';', the separator ShowSetting splits on; a null list
            // stores null.
            List<string> arr = acceptAccountGroupUIDS();
            if (arr != null) 
                _setting.ExcludedAccountGroups = string.Join(";", arr.ToArray());
            else
                _setting.ExcludedAccountGroups = null;

            #endregion

            #region Rozsah

            // Both modes start as DISABLED. That is the pair for rbShowOnlyCurrentRange, which has
            // no branch of its own, so that radio button and a state with no radio checked both
            // save "only current".
            EnumShowRangesMode nextmode = EnumShowRangesMode.DISABLED;
            EnumShowRangesMode prevmode = EnumShowRangesMode.DISABLED;

            if (rbShowOnlyCurrentAndNext.Checked)
            {
                nextmode = EnumShowRangesMode.ONE;
                prevmode = EnumShowRangesMode.DISABLED;
            }
            else if (rbShowAllRanges.Checked)
            {
                nextmode = EnumShowRangesMode.ALL;
                prevmode = EnumShowRangesMode.ALL;
            }
            else if (rbShowCurrentAndPreviousRanges.Checked)
            {
                nextmode = EnumShowRangesMode.DISABLED;
                prevmode = EnumShowRangesMode.ALL;
            }
            else if (rbShowAllPrevAndOnNext.Checked)
            {
                nextmode = EnumShowRangesMode.ONE;
                prevmode = EnumShowRangesMode.ALL;
            }

            _setting.ShowNextRanges = nextmode;
            _setting.ShowPrevRanges = prevmode;
            // Gifts from a previous range are enabled exactly when previous ranges are shown
            // (ALL): in the all, current-and-previous and all-previous-and-one-next modes.
            _setting.EnableGiftFromPreviousRange = prevmode != EnumShowRangesMode.DISABLED;

            _setting.UnionCurrentAndPrevRanges = chkUnionPrevAndCurrent.Checked;
            #endregion
             
             // Stores an empty array when no manufacturer is checked.
             _setting.OnlyForManufacturers = getSelectedManufacturerUIDs();
        }

        #region Práce se seznamem skupin rozmezí
        private void tsBtnAddRange_Click(object sender, EventArgs e)
        {
            // Inserts after the selected row unless the grid is empty, nothing is selected or the
            // last row is selected; in those cases it appends. With 3 rows, a selection on row 0
            // inserts at index 1, and a selection on row 2 appends.
            if (dgRanges.Rows.Count != 0 && dgRanges.SelectedCells.Count != 0 &&
                dgRanges.SelectedCells[0].RowIndex != dgRanges.Rows.Count - 1)
                InsertRangeInGrid(dgRanges.SelectedCells[0].RowIndex + 1);
            else
                AddLastRange();

            DataChanged();
        }
        private void tsBtnInsertRange_Click(object sender, EventArgs e)
        {
            // Inserts before the selected row, and appends when the grid is empty or has no
            // selection.
            if (dgRanges.Rows.Count == 0 || dgRanges.SelectedCells.Count == 0)
                AddLastRange();
            else
                InsertRangeInGrid(dgRanges.SelectedCells[0].RowIndex);
            
            DataChanged();
        }
        /// <summary>Přidá na konec skupinu rozmezí</summary>
        private void AddLastRange()
        {
            // The new range is enabled and registered in _ranges and as _selectedRange before its
            // row is added, so the row and the selection point to the same object.
            OrderGiftRange range = new OrderGiftRange(InstanceInfo.Infrastructure.BusinessCore);
            range.Enabled = true;
            double lastmin = getLastMinOrderPrice();
            // Doubles the last row's minimum, so 1500 gives 3000. When the grid is empty, or the
            // last minimum is zero or less, it uses 1000.
            range.MinOrderPriceWithVat = lastmin > 0? 2*lastmin: 1000;
            
            _ranges.Add(range);
            _selectedRange = range;
            
            AddRangeInGrid(range);

            lockEvents();
            try
            {
                // Selecting column 1 of the new row under the lock does not rely on the selection
                // handler, so showSelectedRange is called directly to show the new range.
                dgRanges.Rows[dgRanges.Rows.Count - 1].Cells[1].Selected = true;
                showSelectedRange();
            }
            finally
            {
                unlockEvents();
            }
        }
        /// <summary>Vrací minimální cenu minulé skupiny rozmezí</summary>
        private double getLastMinOrderPrice()
        {
            // Reads the minimum from the last grid row's Tag, not from _ranges, and returns 0 when
            // the grid is empty.
            if (dgRanges.Rows.Count > 0)
            {
                OrderGiftRange range = dgRanges.Rows[dgRanges.Rows.Count-1].Tag as OrderGiftRange;
                return range.MinOrderPriceWithVat;
            }
            return 0;
        }
        /// <summary>Vrácí následující skupinu rozmezí nebo null, pokud takové neexistuje</summary>
        private OrderGiftRange getNextRangeInGrid(OrderGiftRange forRange)
        {
            // Rows are matched by IDOrderGiftRange, not by reference, and the row right after the
            // first match is returned. Null is returned when forRange is the last row or is not in
            // the grid.
            bool found = false;
            for (int i = 0; i < dgRanges.Rows.Count; i++)
            {
                OrderGiftRange curr = dgRanges.Rows[i].Tag as OrderGiftRange;
                if (!found)
                {
                    if (forRange.IDOrderGiftRange == curr.IDOrderGiftRange)
                    {
                        found = true;
                        continue;
                    }
                }
                else
                {
                    return curr;
                }
            }
            return null;
        }

        private string getText(string key)
        {
            // Looks up a localized string for this control under the given key.
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
        }
        /// <summary>Získává vybrané řádky z gridu</summary>
        private List<DataGridViewRow> getSelectedRows(DataGridView grid)
        {
            // The dictionary serves as a set of row indexes already taken.
            Dictionary<int, bool> indexes = new Dictionary<int, bool>();
            List<DataGridViewRow> rows = new List<DataGridViewRow>();

            // Whole-row selection takes priority. Otherwise each row with a selected cell is added
            // once, in cell order, so cells in rows 2, 2 and 0 give rows 2 and 0.
            if (grid.SelectedRows.Count > 0)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    rows.Add(row);
                }
            }
            else
            {
                for (int i = 0; i < grid.SelectedCells.Count; i++)
                {
                    int rowIndex = grid.SelectedCells[i].RowIndex;
                    if (!indexes.ContainsKey(rowIndex))
                    {
                        indexes.Add(rowIndex, true);
                        DataGridViewRow row = grid.Rows[rowIndex];
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        private void tsBtnDeleteRange_Click(object sender, EventArgs e)
        {
            string captionText = getText("captionRemoveRange");
            List<DataGridViewRow> rowsForDelete = getSelectedRows(dgRanges);
            string messageText = string.Empty;
            // Several rows get a count-only prompt. A single row gets a prompt that quotes
            // _selectedRange's minimum, the next range's minimum (empty for the last range) and
            // the default currency symbol.
            if (rowsForDelete.Count > 1)
                messageText = string.Format(getText("queryRemoveMoreRanges"), rowsForDelete.Count);
            else
            {
                string strNextValue = string.Empty;
                OrderGiftRange range = getNextRangeInGrid(_selectedRange);
                if (range != null)
                    strNextValue = range.MinOrderPriceWithVat.ToString();

                messageText = string.Format(getText("queryRemoveRange"), _selectedRange.MinOrderPriceWithVat, strNextValue, InstanceInfo.Infrastructure.DefaultCurrency.Symbol);
            }
            DialogResult res = StandardHTMLDialog.Show(captionText, messageText, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (res != DialogResult.Yes) return;

            // Keeps the index of the first listed row whose index is not 0, and stays 0 if there
            // is none. After removal, that index points at the row that moved into the freed
            // position.
            int selectedRowIndex = 0;

            for (int i = 0; i < rowsForDelete.Count; i++)
            {
                DataGridViewRow row = rowsForDelete[i];
                if (selectedRowIndex == 0) selectedRowIndex = row.Index;
                OrderGiftRange oldRange = row.Tag as OrderGiftRange;
                // Ranges leave _ranges while their rows are still in the grid and their Tags can
                // still be read; the rows are removed afterwards.
                _ranges.Remove(oldRange);
            }
            foreach (DataGridViewRow row in rowsForDelete)
            {
                dgRanges.Rows.Remove(row);
            }

            DataChanged();

            // With no rows left there is no range to show, so the selection is cleared and the
            // detail view is refreshed empty.
            if (dgRanges.Rows.Count == 0)
            {
                _selectedRange = null;
                showSelectedRange();
            }
            else
            {
                // If the remembered index is now past the end, for example after the last rows
                // were deleted, the new last row is selected instead.
                if (selectedRowIndex >= 0 && selectedRowIndex < dgRanges.Rows.Count)
                    dgRanges.Rows[selectedRowIndex].Cells[1].Selected = true;
                else
                    if (dgRanges.Rows.Count > 0)
                        dgRanges.Rows[dgRanges.Rows.Count-1].Cells[1].Selected = true;
            }
            // Recomputes the upper bounds: each row's column 2 takes the next row's minimum.
            // Minimums 1000, 2000 and 4000 give 2000, 4000 and an empty cell.
            for (int i = 0; i < dgRanges.Rows.Count - 1; i++)
            {
                DataGridViewRow row = dgRanges.Rows[i + 1];
                OrderGiftRange nextrange = row.Tag as OrderGiftRange;
                dgRanges.Rows[i].Cells[2].Value = nextrange.MinOrderPriceWithVat;
                dgRanges.Rows[i].Cells[2].ReadOnly = true;
                dgRanges.Rows[i].Cells[2].Style.BackColor = SystemColors.ButtonFace;
            }

            // The last range has no upper bound, so its column 2 is cleared but stays read-only
            // and grey like the others.
            if (dgRanges.Rows.Count > 0)
            {
                dgRanges.Rows[dgRanges.Rows.Count-1].Cells[2].Value = null;
                dgRanges.Rows[dgRanges.Rows.Count-1].Cells[2].ReadOnly = true;
                dgRanges.Rows[dgRanges.Rows.Count-1].Cells[2].Style.BackColor = SystemColors.ButtonFace;
            }
        }

        #region Práce se seznamem produktů skupiny rozmezí

        /// <summary>Přidání produktu do seznamu</summary>
        private void tsBtnAddProduct_Click(object sender, EventArgs e)
        {
            if (_selectedRange != null)
            {
                // Fetches the module info for this fixed GUID. Its assembly is loaded from
                // ModuleFileName only on first use and is cached in AssemblyInstance for later
                // calls.
                ModuleInfo info = InstanceInfo.Infrastructure.ModuleManager.GetModuleInfo(new Guid("{1D518F87-CD77-405d-97EE-C0621487B75A}"));

                if (info.AssemblyInstance == null)
                {
                    info.AssemblyInstance = Assembly.LoadFrom(info.ModuleFileName);
                }

                // The product selection codebook comes from that assembly and is created through
                // reflection with its parameterless constructor.
                Type classType = info.AssemblyInstance.GetType("Quaretix.InShop.Designer.Modules.ProductsCodebookForSelection");
                Level level = InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot();

                // Opens at the category used last time. If that category's lookup throws, the
                // error is swallowed and the root level is used.
                if (!string.IsNullOrEmpty(LastCategoryUID))
                {
                    try
                    {
                        level = InstanceInfo.Infrastructure.BusinessCore.GetLevelByExternalID(LastCategoryUID);
                    }
                    catch
                    {
                    }
                }

                ProductsCodebookForSelection codebook =
                    (ProductsCodebookForSelection)Activator.CreateInstance(classType);
                
                List<BaseBusinessObject> selected = CodebookHelper.ShowCodebookForSelection(
                    true, codebook,
                    InstanceInfo.Infrastructure,
                    InstanceInfo.Infrastructure.InterModuleMethodInvoker, 
                    new CodebookParameter("SourceLevel", level));

                if (selected != null && selected.Count > 0)
                {
                    // The category is remembered only when at least one item was chosen and the
                    // codebook reports a source level.
                    if (codebook.SourceLevel != null)
                        LastCategoryUID = codebook.SourceLevel.UniqueID;

                    foreach (BaseBusinessObject item in selected)
                    {
                        // Selected objects that are not products are skipped.
                        Product obj = item as Product;
                        if (obj != null)
                        {
                            OrderGiftProduct prod = _selectedRange.AddGiftProduct(obj);
                            // Only a product returned in state INSERTED (newly added) gets a grid row and marks the
                            // data as changed. Any other returned state adds no row.
                            if (prod.GetTotalSaveState() == EnumSaveState.INSERTED)
                            {
                                ShowGiftProductInGrid(prod);
                                DataChanged();
                            }
                        }
                    }
                }
            }
        }
        #endregion
        private void dgRanges_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dgRanges_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only column 1, the minimum price, is checked. Text that does not parse as a double
            // cancels the edit without showing a message.
            if (e.ColumnIndex == 1)
            {
                double newPrice;
                if (double.TryParse(e.FormattedValue.ToString(), out newPrice))
                {
                    // The new minimum must be strictly between its neighbours' minimums. With
                    // neighbours 1000 and 4000, 1000 and 4000 are rejected and 2500 is accepted.
                    if (e.RowIndex > 0)
                    {
                        OrderGiftRange rangePrev = dgRanges.Rows[e.RowIndex - 1].Tag as OrderGiftRange;
                        if (newPrice <= rangePrev.MinOrderPriceWithVat)
                        {
                            string captionText = getText("captionError");
                            string messageText = getText("errRangeMinOrderPriceMustBeGreaterThenPreviousRange");
                            StandardHTMLDialog.Show(captionText, messageText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            e.Cancel = true;
                            return;
                        }
                    }
                    if (e.RowIndex < dgRanges.Rows.Count - 1)
                    {
                        OrderGiftRange rangeNext = dgRanges.Rows[e.RowIndex + 1].Tag as OrderGiftRange;
                        if (newPrice >= rangeNext.MinOrderPriceWithVat)
                        {
                            string captionText = getText("captionError");
                            string messageText = getText("errRangeMinOrderPriceMustBeLowerThenNextRange");
                            StandardHTMLDialog.Show(captionText, messageText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            e.Cancel = true;
                        }
                    }
                }
                else
                    e.Cancel = true;
            }
        }
        private void dgRanges_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Runs after validation passed. It parses the committed cell value again and updates
            // the range only when the value really changed.
            if (e.ColumnIndex == 1)
            {
                double newPrice;
                if (double.TryParse(dgRanges.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(), out newPrice))
                {
                    OrderGiftRange range = dgRanges.Rows[e.RowIndex].Tag as OrderGiftRange;
                    if (range.MinOrderPriceWithVat != newPrice)
                    {
                        range.MinOrderPriceWithVat = newPrice;
                        // The previous row's column 2 shows this row's minimum as its upper bound,
                        // so it is updated here to stay in step.
                        if (e.RowIndex > 0)
                        {
                            dgRanges.Rows[e.RowIndex - 1].Cells[2].Value = newPrice;
                        }
                        DataChanged();
                    }
                }
            }
        }

        private void dgRanges_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Clears the current range and disables deleting; dgRanges_SelectionChanged sets
            // _selectedRange again for the row that is entered.
            tsBtnDeleteRange.Enabled = false;
            _selectedRange = null;
        }

        #region Přidání nebo odebrání produktu z grupy rozmezí

        private void dgProducts_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            
        }

        private void dgProducts_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
        }

        private void dgProducts_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // A row the user deleted directly in the grid removes its product, found through the
            // row's Tag, from the current range's GiftProducts.
            if (_selectedRange != null)
            {
                OrderGiftProduct prod = e.Row.Tag as OrderGiftProduct;
                _selectedRange.GiftProducts.Remove(prod);
                DataChanged();
            }

        }

        #endregion

        private void dgProducts_SelectionChanged(object sender, EventArgs e)
        {
            // Deleting a product needs both a selected cell and a current range.
            tsBtnDeleteProduct.Enabled = dgProducts.SelectedCells.Count > 0 && _selectedRange != null;
        }

        private void dgRanges_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void dgRanges_SelectionChanged(object sender, EventArgs e)
        {
            if (dgRanges.SelectedCells.Count > 0)
            {
                // The current range is the Tag of the first selected cell's row. The Insert button
                // shows only on row 0, because inserting before any other row is the same as
                // adding after the row above it.
                _selectedRange = dgRanges.Rows[dgRanges.SelectedCells[0].RowIndex].Tag as OrderGiftRange;
                tsBtnInsertRange.Visible = (dgRanges.SelectedCells[0].RowIndex == 0);
            }
            else
            {
                _selectedRange = null;
                tsBtnInsertRange.Visible = false;
            }
            showSelectedRange();
        }


        private void tsBtnDeleteProduct_Click(object sender, EventArgs e)
        {
            if (_selectedRange != null)
            {
                List<DataGridViewRow> rowsForDelete = new List<DataGridViewRow>();
                // The selected rows are collected before the prompt, and the same list is used for
                // the deletion.
                rowsForDelete = getSelectedRows(dgProducts);
                string captionText = getText("captionRemoveProduct");
                string messageText = string.Empty;
                if (rowsForDelete.Count > 1)
                    messageText = string.Format(getText("queryRemoveMoreProducts"), rowsForDelete.Count);
                else
                {
                    // A single-row prompt names the product of the first selected row, or "???"
                    // when that row holds no gift product.
                    Product prod = getSelectedProduct();
                    if (prod != null)
                        messageText = string.Format(getText("queryRemoveProduct"), prod.Name);
                    else
                        messageText = string.Format(getText("queryRemoveProduct"), "???");
                }
                DialogResult res = StandardHTMLDialog.Show(captionText, messageText, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (res != DialogResult.Yes) return;
                // Products are removed from the range first, with DataChanged raised for each one,
                // and their grid rows are removed afterwards.
                for (int i = 0; i < rowsForDelete.Count; i++)
                {
                    DataGridViewRow row = rowsForDelete[i];
                    OrderGiftProduct prod = row.Tag as OrderGiftProduct;
                    _selectedRange.GiftProducts.Remove(prod);
                    DataChanged();
                }
                foreach (DataGridViewRow row in rowsForDelete)
                {
                    dgProducts.Rows.Remove(row);
                }
            }
        }
        private Product getSelectedProduct()
        {
            // Returns the product of the first selected row in getSelectedRows order, or null when
            // nothing is selected or the row's Tag is not an OrderGiftProduct.
            List<DataGridViewRow> rowsForDelete = new List<DataGridViewRow>();
            rowsForDelete = getSelectedRows(dgProducts);
            if (rowsForDelete.Count > 0)
            {
                OrderGiftProduct prod = rowsForDelete[0].Tag as OrderGiftProduct;
                if (prod != null) return prod.Product;
            }
            return null;
        }
        /// <summary>Uloží nastavení, ale module nechá v&nbsp;editaci</summary>
        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            SaveSettings(true);
        }
    }
        #endregion
}
