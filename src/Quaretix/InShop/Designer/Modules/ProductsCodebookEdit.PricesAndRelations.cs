/*
 * Fills and edits the price and product-relation grids of the product editor. dgPriceLists.Tag
 * holds a List<int> of price list IDs, one per grid row, and cbCurrencies.Tag holds currency IDs
 * in combo order. GetPrice, CreateOrGetPrice and the parsing handler read both lists to find the
 * Price behind a row in the selected currency. A price cell edit passes through CellBeginEdit,
 * which puts the raw number into the cell, then CellParsing, which cleans the text, parses it and
 * writes it into the Price, then CellEndEdit, which hands the cell position to a timer.
 * ShowAmountPrices lists quantity prices, and ShowProductRelations fills dgRelations from the
 * coupled-product collection chosen by relation type and coupling direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.DesignerUtilities;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Editace produktu.
    /// </summary>
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        /// <summary>
        /// Zobrazi ceny
        /// </summary>
        private void ShowAllPriceLists(int currencyID)
        {
            // Remembers the selected cell as (column, price list ID) rather than (column, row),
            // reading the ID through the row map in Tag; (-1, -1) means nothing was selected. The
            // value is only used at the end to decide whether UpdateRecalcPrices runs.
            Point currentCellSelectionStore;
            if (dgPriceLists.SelectedCells.Count > 0)
                currentCellSelectionStore = new Point(dgPriceLists.SelectedCells[0].ColumnIndex, ((List<int>)dgPriceLists.Tag)[dgPriceLists.SelectedCells[0].RowIndex]);
            else
                currentCellSelectionStore = new Point(-1, -1);

            // The row map is created on first use and then kept across calls. Every row lookup in
            // this class reads it.
            if (dgPriceLists.Tag == null)
                dgPriceLists.Tag = new List<int>();

            List<int> pricesLists = dgPriceLists.Tag as List<int>;
            PriceListCollection priceLists;
            // onlyRefreshPrice gates the rebuild of the row order. It is set to true at the end of
            // this block, so later calls keep the existing order and row count and only repaint
            // texts and values. The flag must be reset to false elsewhere for the rows to be
            // reordered.
            if (!onlyRefreshPrice)
            {
                // Clearing the map and adding IDs back in priority order defines the row order.
                // The buying, end and recommended price lists come first, then the profile default
                // when none of those three is set, then lists that already hold a filled price in
                // this currency, then all the rest. The IndexOf checks keep each ID only once.
                // Example: lists 1, 2, 3, with end price list 3 and a filled price in list 2, give
                // rows 3, 2, 1.
                pricesLists.Clear();
            
                priceLists = infrastructure.BusinessCore.GetPriceLists();
                // The grid gets one row per price list returned by the business core.
                dgPriceLists.RowCount = priceLists.Count;

                #region Magaluf
                if (ActualItemObject.BuyingPriceList != null)
                {
                    if (pricesLists.IndexOf(ActualItemObject.BuyingPriceList.IDPriceList) == -1)
                    {
                        pricesLists.Add(ActualItemObject.BuyingPriceList.IDPriceList);
                    }
                    // The strip buttons are only switched on here when a role is set; this method
                    // never switches them off.
                    stripBuying.Checked = true;
                }

                if (ActualItemObject.EndPriceList != null)
                {

                    if (pricesLists.IndexOf(ActualItemObject.EndPriceList.IDPriceList) == -1)
                        pricesLists.Add(ActualItemObject.EndPriceList.IDPriceList);

                    stripEndPrice.Checked = true;
                }

                if (ActualItemObject.RecommendedPriceList != null)
                {
                    if (pricesLists.IndexOf(ActualItemObject.RecommendedPriceList.IDPriceList) == -1)
                        pricesLists.Add(ActualItemObject.RecommendedPriceList.IDPriceList);

                    stripRecPrice.Checked = true;
                }
                #endregion Magaluf

                // The profile default price list is used only when the product names none of the
                // three roles. The profile value is cast straight to int.
                if (ActualItemObject.RecommendedPriceList == null && ActualItemObject.EndPriceList == null && ActualItemObject.BuyingPriceList == null)
                   if (pricesLists.IndexOf((int)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID")) == -1)
                        pricesLists.Add((int)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID"));

                for (int priceListIndex = 0; priceListIndex < priceLists.Count; priceListIndex++)
                {

                    // Finds the first Price for this price list and currency, with no MinAmount
                    // filter, unlike GetPrice. The break stops at that first match whether or not
                    // it holds a value, so only that match decides whether the list moves up.
                    for (int qx = 0; qx < ActualItemObject.Prices.Count; qx++)
                        if (ActualItemObject.Prices[qx].IDPriceList == priceLists[priceListIndex].IDPriceList && ActualItemObject.Prices[qx].IDCurrency == currencyID)
                        {
                            // A price counts as filled when either the net or the gross value
                            // differs from the DOUBLE_NULL_VALUE marker, so a price with only one
                            // side set still moves its list up.
                            if ((ActualItemObject.Prices[qx].Value != DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE || ActualItemObject.Prices[qx].ValueWithVat != DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE))
                            {
                                if (pricesLists.IndexOf(priceLists[priceListIndex].IDPriceList) == -1)
                                    pricesLists.Add(priceLists[priceListIndex].IDPriceList);
                            }
                            break;
                        }
                }

                // Appends the remaining lists in the order GetPriceLists returned them, so each of
                // those lists gets a row.
                for (int indx = 0; indx < priceLists.Count; indx++)
                {
                    if (pricesLists.IndexOf(priceLists[indx].IDPriceList) == -1)
                        pricesLists.Add(priceLists[indx].IDPriceList);
                }

                onlyRefreshPrice = true;
            }

            // One builder is reused for every row; setting Length to 0 below empties it before
            // that row's role labels are added.
            StringBuilder pricelistPosition = new StringBuilder();

            #region zobrazeni cenove kategorie
            // First pass over the rows: name, placeholder price texts, colours, icon and role
            // markers.
            for (int x = 0; x < pricesLists.Count; x++)
            {
                pricelistPosition.Length = 0;
                PriceList priceList = GetPriceListFromGridIndex(x);
                if (priceList != null && priceList.ISObject != null)
                    dgPriceLists.Rows[x].Cells[1].Value = priceList.ISObject.TextID;
                // Both price columns start with the same language string in grey. The second pass
                // replaces it with real values where a Price exists.
                dgPriceLists.Rows[x].Cells[2].Value = dgPriceLists.Rows[x].Cells[3].Value
                    = infrastructure.LanguageManager.GetString(73);

                dgPriceLists.Rows[x].Cells[1].Style.ForeColor = SystemColors.ControlText;
                dgPriceLists.Rows[x].Cells[2].Style.ForeColor = SystemColors.GrayText;
                dgPriceLists.Rows[x].Cells[3].Style.ForeColor = SystemColors.GrayText;

                // Alternating backgrounds from the theme: odd rows use dgTabMikro, even rows use
                // dgOdd.
                if (x % 2 != 0)
                {
                    dgPriceLists.Rows[x].Cells[0].Style.BackColor =
                    dgPriceLists.Rows[x].Cells[1].Style.BackColor =
                    dgPriceLists.Rows[x].Cells[2].Style.BackColor =
                    dgPriceLists.Rows[x].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.dgTabMikro).FirstColor;
                }
                else
                {
                    dgPriceLists.Rows[x].Cells[0].Style.BackColor =
                    dgPriceLists.Rows[x].Cells[1].Style.BackColor =
                    dgPriceLists.Rows[x].Cells[2].Style.BackColor =
                    dgPriceLists.Rows[x].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.dgOdd).FirstColor;
                }
                // This is the default icon; a matching role block below overwrites it.
                dgPriceLists.Rows[x].Cells[0].Value = imageList.Images[9];

                #region Magaluf
                // Each role that matches this row overrides the background and icon and appends
                // its label. The checks run in the order buying, end, recommended, so when one
                // list holds several roles the last match's colour and icon win while all the
                // labels are joined with ", ". Example: a list that is both the buying and the end
                // list gets the end colour and icon and both labels.
                if (ActualItemObject.BuyingPriceList != null)
                {
                    if (ActualItemObject.BuyingPriceList.IDPriceList == priceList.IDPriceList)
                    {
                        dgPriceLists.Rows[x].Cells[0].Style.BackColor = dgPriceLists.Rows[x].Cells[1].Style.BackColor = dgPriceLists.Rows[x].Cells[2].Style.BackColor = dgPriceLists.Rows[x].Cells[3].Style.BackColor = Color.FromArgb(255, 235, 235);
                        dgPriceLists.Rows[x].Cells[0].Value = imageList.Images[IMAGE_BUYING_PRICELIST];
                        if (pricelistPosition.Length > 0) 
                            pricelistPosition.Append(", ");
                        pricelistPosition.Append(infrastructure.LanguageManager.GetString(758));
                    }
                }

                if (ActualItemObject.EndPriceList != null)
                {
                    if (ActualItemObject.EndPriceList.IDPriceList == priceList.IDPriceList)
                    {
                        dgPriceLists.Rows[x].Cells[0].Style.BackColor = dgPriceLists.Rows[x].Cells[1].Style.BackColor = dgPriceLists.Rows[x].Cells[2].Style.BackColor = dgPriceLists.Rows[x].Cells[3].Style.BackColor = Color.FromArgb(255, 255, 235);
                        dgPriceLists.Rows[x].Cells[0].Value = imageList.Images[IMAGE_END_PRICELIST];
                        if (pricelistPosition.Length > 0) 
                            pricelistPosition.Append(", ");
                        pricelistPosition.Append(infrastructure.LanguageManager.GetString(759));
                    }
                }

                if (ActualItemObject.RecommendedPriceList != null)
                {
                    if (ActualItemObject.RecommendedPriceList.IDPriceList == priceList.IDPriceList)
                    {
                        dgPriceLists.Rows[x].Cells[0].Style.BackColor = dgPriceLists.Rows[x].Cells[1].Style.BackColor = dgPriceLists.Rows[x].Cells[2].Style.BackColor = dgPriceLists.Rows[x].Cells[3].Style.BackColor = Color.FromArgb(235, 255, 235);
                        dgPriceLists.Rows[x].Cells[0].Value = imageList.Images[IMAGE_RECOMMENDED_PRICELIST];
                        if (pricelistPosition.Length > 0) 
                            pricelistPosition.Append(", ");
                        pricelistPosition.Append(infrastructure.LanguageManager.GetString(760));
                    }
                }
                #endregion Magaluf

                // This is the same fallback as in the ordering step: the default profile list is
                // marked only when no role is set on the product.
                if (ActualItemObject.RecommendedPriceList == null && ActualItemObject.EndPriceList == null && ActualItemObject.BuyingPriceList == null)
                    if ((int)Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID") == priceList.IDPriceList)
                    {
                        dgPriceLists.Rows[x].Cells[0].Style.BackColor = dgPriceLists.Rows[x].Cells[1].Style.BackColor = dgPriceLists.Rows[x].Cells[2].Style.BackColor = dgPriceLists.Rows[x].Cells[3].Style.BackColor = Color.FromArgb(255, 255, 243);
                        dgPriceLists.Rows[x].Cells[0].Value = imageList.Images[13];
                        if (pricelistPosition.Length > 0) 
                            pricelistPosition.Append(", ");
                        pricelistPosition.Append(infrastructure.LanguageManager.GetString(2224));
                    }

                // When any role matched, the name cell shows TextID followed by the role labels in
                // parentheses.
                if (pricelistPosition.Length > 0)
                    dgPriceLists.Rows[x].Cells[1].Value = priceList.ISObject.TextID + "     (" + pricelistPosition.ToString() + ")";

                // The selection colours of the icon and name cells match their background, so
                // selecting those cells does not recolour them. The price cells keep the grid's
                // default selection colours.
                dgPriceLists.Rows[x].Cells[0].Style.SelectionBackColor = dgPriceLists.Rows[x].Cells[1].Style.SelectionBackColor = dgPriceLists.Rows[x].Cells[0].Style.BackColor;

                dgPriceLists.Rows[x].Cells[1].Style.SelectionForeColor = SystemColors.ControlText;

                dgPriceLists.Rows[x].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dgPriceLists.Rows[x].Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgPriceLists.Rows[x].Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                dgPriceLists.Rows[x].Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            }
            #endregion zobrazeni cenove kategorie

            #region naplneni hodnot bunek
            // Second pass: fills prices through GetPrice(x). That overload takes the currency from
            // cbCurrencies, not from currencyID, and returns only base prices (MinAmount <= 0).
            for (int x = 0; x < pricesLists.Count; x++)
            {
                Price p = GetPrice(x);

                if (p != null)
                {
                    // The net column shows the formatted value in normal text colour when it is
                    // set. When only the gross value is set, it shows language string 2225
                    // instead. When neither is set, it keeps the first-pass placeholder.
                    if (p.Value != DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE)
                    {
                        dgPriceLists.Rows[x].Cells[2].Value = p.Currency.FormatPrice(p.Value);
                        dgPriceLists.Rows[x].Cells[2].Style.ForeColor = SystemColors.ControlText;
                    }
                    else
                    {
                        if (p.ValueWithVat != DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE)
                        {
                            dgPriceLists.Rows[x].Cells[2].Value = InstanceInfo.Infrastructure.LanguageManager.GetString(2225);
                        }
                    }

                    // The gross column mirrors the net-column rule above, with the roles of Value
                    // and ValueWithVat swapped.
                    if (p.ValueWithVat != DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE)
                    {
                        dgPriceLists.Rows[x].Cells[3].Value = p.Currency.FormatPrice(p.ValueWithVat);
                        dgPriceLists.Rows[x].Cells[3].Style.ForeColor = SystemColors.ControlText;
                    }
                    else
                    {
                        if (p.Value != DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE)
                        {
                            dgPriceLists.Rows[x].Cells[3].Value = InstanceInfo.Infrastructure.LanguageManager.GetString(2225);
                        }
                    }
                }
            }

            // Recalculation runs only when a cell was selected before the refresh.
            if (currentCellSelectionStore.X > - 1 && currentCellSelectionStore.Y > -1)
            {
                UpdateRecalcPrices();
            }
            #endregion naplneni hodnot bunek

        }

        /// <summary>
        /// Updatne ceny odberu.
        /// </summary>
        /// <param name="currencyID">Id menu.</param>
        private void ShowAmountPrices(int currencyID)
        {
            // Amount prices always belong to the price list reported by GetPriceListWithEndPrices.
            // The rows are rebuilt from scratch on each call.
            int IDPriceList = ActualItemObject.GetPriceListWithEndPrices();

            dgAmountPrices.Rows.Clear();

            PriceCollection prices = GetAmountPrices(currencyID, IDPriceList);

            for (int x = 0; x < prices.Count; x++)
            {
                int ix = dgAmountPrices.Rows.Add();

                // The first cell's Tag holds the Price itself, so CellParsing can write edits for
                // this row straight back to that object.
                dgAmountPrices.Rows[ix].Cells[0].Tag = prices[x];

                // Typing the quantity and both price cells as double makes the grid treat their
                // contents as numbers.
                dgAmountPrices.Rows[ix].Cells[1].ValueType = typeof(double);
                dgAmountPrices.Rows[ix].Cells[1].Value = prices[x].MinAmount;

                dgAmountPrices.Rows[ix].Cells[2].ValueType = typeof(double);
                dgAmountPrices.Rows[ix].Cells[2].Value = prices[x].Value;

                dgAmountPrices.Rows[ix].Cells[3].ValueType = typeof(double);
                dgAmountPrices.Rows[ix].Cells[3].Value = prices[x].ValueWithVat;

                formatAmountPriceRow(ix);
            }

            // Button states are refreshed before CheckAmountPrices(false) runs over the newly
            // built rows.
            UpdateAmountPricesButtons();

            CheckAmountPrices(false);
        }

        /// <summary>
        /// Ziska jen ty ceny, ktere se vztahuji k aktualne vybranemu produktu a mene.
        /// </summary>
        private PriceCollection GetAmountPrices(int currencyID, int idPriceList)
        {
            // The result collection is marked as manually filled and receives the same Price
            // objects held by AmountEndPrices, so edits made through it change the product's
            // prices.
            PriceCollection res = new PriceCollection(Infrastructure.BusinessCore, "AmountPrices", ActualItemObject);

            res.ManuallyFilled = true;

            // SortCollection returns indexes into AmountEndPrices in ascending MinAmount order.
            // Example: MinAmount values 10, 2, 5 at positions 0, 1, 2 give indexes 1, 2, 0.
            List<int> pricesBySort = BasicCollectionSorter.SortCollection(ActualItemObject.AmountEndPrices, "MinAmount", SortMode.Ascending);

            for (int x = 0; x < ActualItemObject.AmountEndPrices.Count; x++)
            {
                Price xx = ActualItemObject.AmountEndPrices[pricesBySort[x]];

                // Only prices of the requested price list and currency are kept, still in
                // ascending quantity order.
                if (xx.IDPriceList == idPriceList && xx.IDCurrency == currencyID)
                {
                    res.Add(xx);
                }
            }

            return res;
        }

        /// <summary>
        /// Zacatek edetovani buneky s cenou.
        /// </summary>
        private void dgPriceLists_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                // Highlights the cell with the Info colours and replaces the formatted text with a
                // raw number for the editor. A row without a Price shows an empty string, and a
                // null marker shows 0.0. Column 2 edits Value; any other column edits
                // ValueWithVat. DataChanged marks the form as changed as soon as editing starts.
                e.Cancel = false;
                dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.InfoText;
                dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.Info;

                Price price = GetPrice(e.RowIndex);
                if (price == null)
                    dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;
                else if (e.ColumnIndex == 2)
                    dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = price.Value == DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE ? 0.0 : price.Value;
                else
                    dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = price.ValueWithVat == DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE ? 0.0 : price.ValueWithVat;

                DataChanged();
            }
            catch ( Exception ex )
            {
                // Exceptions are logged instead of being allowed to escape the grid event.
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Konec edetovani buneky s cenou.
        /// </summary>
        private void dgPriceLists_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The (column, row) position goes into the Tag of the timeFocusSender timer, and
                // the timer is started, so the follow-up work runs after this handler has
                // returned.
                timeFocusSender.Tag = new Point(e.ColumnIndex, e.RowIndex);
                timeFocusSender.Enabled = true;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Odstrani z vytupu cislo kde je je za tim treba znak.
        /// </summary>
        /// <param name="value">Vstup</param>
        private string RemoveAlphabetFromString(string value)
        {
            // Turns both '.' and ',' into the current UI culture's currency decimal separator and
            // collapses a doubled separator. It then keeps only digits and that separator. Example
            // with ',' as separator: " 12.50 Kc" becomes "12,50 Kc" and then "12,50"; "1..5"
            // becomes "1,,5" and then "1,5".
            string value1 = value;
            string currencyDecimalPoint = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencyDecimalSeparator;
            value1 = value1.Trim().Replace(".", currencyDecimalPoint).Replace(",", currencyDecimalPoint).Replace(currencyDecimalPoint + currencyDecimalPoint, currencyDecimalPoint);

            string ok = "0123456789" + System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencyDecimalSeparator;

            StringBuilder stringBuilder = new StringBuilder();

            for (int x = 0; x <= value1.Length - 1; x++)
                if (ok.IndexOf(value1[x]) >= 0)
                    stringBuilder.Append(value1[x]);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Ziska nebo vytvori cenu v aktualne vybrane cenove kategorii.
        /// </summary>
        /// <param name="gridRowIndex">Řádek se sloupci s cenovými kategoriemi.</param>
        /// <param name="idPriceList">Id ceny.</param>
        /// <returns>Cenu</returns>
        private Price CreateOrGetPrice(int gridRowIndex, int idPriceList)
        {
            // cbCurrencies.Tag maps the combo index to a currency ID.
            int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];

            Price res = null;

            // Looks for the first base price (MinAmount <= 0) of this list and currency. Only when
            // none exists is a new one added to the product through AddNewPrice, so repeated calls
            // return the same Price.
            for (int x = 0; x < ActualItemObject.Prices.Count; x++)
                if (ActualItemObject.Prices[x].IDPriceList == idPriceList && ActualItemObject.Prices[x].IDCurrency == idCurrency && ActualItemObject.Prices[x].MinAmount <= 0)
                {
                    res = ActualItemObject.Prices[x];
                    break;
                }


            if (res == null)
                res = ActualItemObject.AddNewPrice(infrastructure.BusinessCore.GetCurrency(idCurrency), infrastructure.BusinessCore.GetPriceList(idPriceList));

            return res;
        }

        /// <summary>
        /// Ziska prislusnou cenu v aktualne vybrane cenove kategorii.
        /// </summary>
        /// <param name="gridRowIndex">Řádek se sloupci s cenovými kategoriemi.</param>
        /// <returns>Cenu</returns>
        private Price GetPrice(int gridRowIndex)
        {
            // A row beyond the end of the row map returns null instead of throwing. This overload
            // takes the currency from the combo.
            if (gridRowIndex >= (dgPriceLists.Tag as List<int>).Count)
                return null;

            int idPriceList = (dgPriceLists.Tag as List<int>)[gridRowIndex];
            int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];

            Price res = null;

            for (int x = 0; x < ActualItemObject.Prices.Count; x++)
                if (ActualItemObject.Prices[x].IDPriceList == idPriceList && ActualItemObject.Prices[x].IDCurrency == idCurrency && ActualItemObject.Prices[x].MinAmount <= 0)
                {
                    res = ActualItemObject.Prices[x];
                    break;
                }

            return res;
        }

        /// <summary>
        /// Ziska prislusnou cenu v aktualni cenove kategorii.
        /// </summary>
        /// <param name="gridRowIndex">Řádek se sloupci s cenovými kategoriemi.</param>
        /// <returns>Cenu</returns>
        private Price GetPrice(int gridRowIndex, int currencyID)
        {
            // This overload takes the currency from the caller and does not check the row against
            // the length of the row map.
            int idPriceList = (dgPriceLists.Tag as List<int>)[gridRowIndex];

            Price res = null;

            for (int x = 0; x < ActualItemObject.Prices.Count; x++)
                if (ActualItemObject.Prices[x].IDPriceList == idPriceList && ActualItemObject.Prices[x].IDCurrency == currencyID && ActualItemObject.Prices[x].MinAmount <= 0)
                {
                    res = ActualItemObject.Prices[x];
                    break;
                }

            return res;
        }

        /// <summary>
        /// Hlida editaci tabulky s cenami.
        /// </summary>
        private void dgPriceLists_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Each lock is paired with the unlock in the finally block, so the fields are
                    // unlocked even when parsing throws.
                    lockDirectPriceFields();

                    try
                    {

                        double res = 0.0;
                        string FValue = string.Empty;
                        bool IsEmpty = false;

                        // RemoveAlphabet keeps only digits, ',' and '.'; an empty result means the
                        // user cleared the cell. Up to three current-culture parse attempts
                        // follow: the text as it is, then with '.' turned into ',', then with ','
                        // turned into '.'. Example in a culture using ',': "12.5" fails the first
                        // attempt, and "12,5" then gives 12.5.
                        FValue = RemoveAlphabet(e.Value.ToString().Trim());
                        IsEmpty = FValue == string.Empty;

                        if (!double.TryParse(FValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out res))
                            if (!double.TryParse(FValue.Replace('.', ','), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out res))
                                double.TryParse(FValue.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out res);

                        // The input is accepted when it is empty, when it parsed to a non-zero
                        // value, or when the separator-normalised text parses; that last parse
                        // overwrites res. Otherwise ParsingApplied stays false and the grid's own
                        // parsing takes over.
                        if (IsEmpty || res != 0.0 || double.TryParse(RemoveAlphabetFromString(FValue), out res))
                        {
                            Price price = null;

                            // The same handler serves dgAmountPrices, whose row Tag already holds
                            // its Price. For price-list rows, the row is mapped to its price list
                            // and the base price is fetched or created, so editing an empty row
                            // adds a Price to the product.
                            if (sender == dgAmountPrices)
                            {
                                price = dgAmountPrices.Rows[e.RowIndex].Cells[0].Tag as Price;
                            }
                            else
                            {
                                int idPriceList = (dgPriceLists.Tag as List<int>)[e.RowIndex];
                                price = CreateOrGetPrice(e.RowIndex, idPriceList);
                            }

                            switch (e.ColumnIndex)
                            {
                                #region parseovani kusove slevy
                                // Column 1 holds the minimum amount of a quantity price. Empty
                                // input sets the minimum amount to 2.
                                case (1):
                                    {
                                        double oldMinAmount = price.MinAmount;
                                        if (IsEmpty)
                                            res = 2.0;

                                        // When the minimum amount of an already stored price
                                        // changes, that price is removed from AmountEndPrices. A
                                        // new amount price in the selected currency replaces it
                                        // and copies both values, and the row Tag is pointed at
                                        // the new price. A price still in the INSERTED state is
                                        // updated in place instead.
                                        if (oldMinAmount != res && price.GetTotalSaveState() != EnumSaveState.INSERTED)
                                        {
                                            Price templateCopyPrice = price;

                                            int currencyID = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];

                                            int toRemovePriceIndex = ActualItemObject.AmountEndPrices.IndexOf(price.IDPrice);

                                            ActualItemObject.AmountEndPrices.Remove(toRemovePriceIndex);

                                            Currency currency = infrastructure.BusinessCore.GetCurrency(currencyID);
                                            price = ActualItemObject.AddNewAmountPrice(currency, ActualItemObject.GetPriceListWithEndPricesEx(), -1);

                                            price.MinAmount = 0; // musi byt pred aktualizaci cen nastaveno, jinak budou brany v potaz nyni nastavene neplatne 2

                                            price.Value = templateCopyPrice.Value;
                                            price.ValueWithVat = templateCopyPrice.ValueWithVat;

                                            if (sender == dgAmountPrices)
                                                dgAmountPrices.Rows[e.RowIndex].Cells[0].Tag = price;
                                        }

                                        price.MinAmount = res;
                                    } break;
                                #endregion parseovani kusove slevy

                                #region parseovani ceny bez DPH
                                // Clearing the net cell stores the null marker rather than zero.
                                case (2):
                                    {
                                        if (IsEmpty)
                                            res = DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE;

                                        price.Value = res;
                                        break;
                                    }
                                #endregion parseovani ceny bez DPH

                                #region parseovani ceny s DPH
                                // Clearing the gross cell stores the null marker rather than zero.
                                case (3):
                                    {
                                        if (IsEmpty)
                                            res = DatabaseLayer.DBEngine.DOUBLE_NULL_VALUE;

                                        price.ValueWithVat = res;
                                        break;
                                    }
                                #endregion parseovani
                            }
                            // Marks the parse as handled so the grid skips its own conversion,
                            // then flags the editor as changed.
                            e.ParsingApplied = true;
                            DataChanged();
                        }
                        else
                            e.ParsingApplied = false;

                    }
                    finally
                    {
                        unlockDirectPriceFields();
                    }
                }
            }
            catch ( Exception ex )
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Odstrani z vstupu vse co neni cislo.
        /// </summary>
        /// <param name="value">Vstup</param>
        private string RemoveAlphabet(string value)
        {
            // Only digits, ',' and '.' survive, with no culture applied. Example: "1 250,- Kc"
            // becomes "1250,".
            string ok = "0123456789,.";
            StringBuilder stringBuilder = new StringBuilder();

            for (int x = 0; x < value.Length; x++)
                if (ok.IndexOf(value[x]) >= 0)
                    stringBuilder.Append(value[x]);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Zmena meny.
        /// </summary>
        private void cbCurrencies_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A currency change redraws the prices for the new selection; errors are logged.
                ShowPrices();
            }
            catch ( Exception ex )
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Prevede hodnotu z enumu vytvoreneho v designeru na enum v businesslayer
        /// </summary>
        /// <param name="relType">Hodnota enumu v designeru</param>
        /// <returns>Hodnota enumu v businesslayer</returns>
        private static BusinessLayer.CoupledProduct.EnumCoupledSignficance TranslateToEnum(ProductsRelationsType relType)
        {
            // Maps the designer relation type to the business-layer significance. Any unlisted
            // type falls back to RECOMMENDED.
            switch (relType)
            {
                case ProductsRelationsType.AlternativeProducts:
                    {
                        return BusinessLayer.CoupledProduct.EnumCoupledSignficance.ALTERNATIVE;
                    }

                case ProductsRelationsType.BandedProducts:
                    {
                        return BusinessLayer.CoupledProduct.EnumCoupledSignficance.BANDED;
                    }

                case ProductsRelationsType.GroupedProducts:
                    {
                        return BusinessLayer.CoupledProduct.EnumCoupledSignficance.GROUPED;
                    }

                case ProductsRelationsType.RecommendedProducts:
                    {
                        return BusinessLayer.CoupledProduct.EnumCoupledSignficance.RECOMMENDED;
                    }
                case ProductsRelationsType.SpeciallyRecommendedProducts:
                    {
                        return BusinessLayer.CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED;
                    }

                default:
                    {
                        return BusinessLayer.CoupledProduct.EnumCoupledSignficance.RECOMMENDED;
                    }
            }
        }

        /// <summary>
        /// Zobrazi dany vztah produktu.
        /// </summary>
        private void ShowProductRelations()
        {
            BasicCollection resalt;
            ProductsRelationsType relType;

            try
            {
                // Returns early while the control or its grids are being disposed, while the grid
                // has fewer than two columns, or when no item is loaded.
                if (Disposing || tcRelationTypes.Disposing || dgRelations.Disposing || dgRelations.Columns.Count < 2)
                    return;

                if (actualItem == null)
                    return;

                relType = getCurrentRelationsType();

                // _couplingDirection chooses between relations in which the current product is the
                // main side and relations in which it is linked. The caption key is built from
                // both values, for example "lblRelations.BandedProducts.CURRENTISMAIN".
                resalt = getCurrentRelatedCollection(_couplingDirection);

                dgRelations.Tag = resalt;

                lblRelationsCaption.Text = getText("lblRelations." + relType.ToString() + "." + _couplingDirection.ToString());

                // When there is no collection for the current type, the grid is reduced to a
                // single cleared row.
                if (resalt == null)
                {
                    dgRelations.RowCount = 0;
                    addEmptyRelationRow();
                    return;
                }

                // One extra row is added beyond the relations; it stays as a trailing empty row,
                // cleared after the loop.
                dgRelations.RowCount = resalt.Count + 1;

                // The sorted index list is stored in the collection's own Tag, and grid row i
                // shows the item at sorted position i. Example: Ordering values 3, 1 at positions
                // 0, 1 give [1, 0].
                resalt.Tag = BasicCollectionSorter.SortCollection(resalt, "Ordering", SortMode.Ascending);

                for (int relatedProductsIndex = 0; relatedProductsIndex < resalt.Count; relatedProductsIndex++)
                {
                    Product relatedProduct = null;
                    int collectionIndex = (resalt.Tag as List<int>)[relatedProductsIndex];
                    CoupledProduct coupledProduct = resalt[collectionIndex] as CoupledProduct;

                    // When the current product is main, the row shows the BandedProduct side;
                    // otherwise it shows the Product side, which is the other product in both
                    // cases.
                    if (_couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
                        relatedProduct = coupledProduct.BandedProduct;
                    else
                        relatedProduct = coupledProduct.Product;

                    // A relation whose other side is null leaves its row unfilled.
                    if (relatedProduct != null)
                    {
                        string productName = string.Empty;

                        // A failing name lookup is logged and does not stop the row from being
                        // filled.
                        try
                        {
                            productName = relatedProduct.ProductBase.GetLangAttrs(GetSelectedLanguageID()).Name;
                        }
                        catch (Exception ex)
                        {
                            ProtocolSender.Instance.LogException(ex, infrastructure);
                        }

                        // The row Tag keeps the CoupledProduct, and cells 1 and 2 both receive the
                        // related Product object.
                        dgRelations.Rows[relatedProductsIndex].Tag = coupledProduct;
                        dgRelations.Rows[relatedProductsIndex].Cells[1].Value = relatedProduct;
                        dgRelations.Rows[relatedProductsIndex].Cells[2].Value = relatedProduct;
                        dgRelations.Rows[relatedProductsIndex].Cells[3].Value = relatedProduct.Manufacturer != null ? relatedProduct.Manufacturer.Name : string.Empty;
                        dgRelations.Rows[relatedProductsIndex].Cells[0].Value = imageList.Images[8];

                        dgRelations.Rows[relatedProductsIndex].Cells[1].Style.Alignment =
                        dgRelations.Rows[relatedProductsIndex].Cells[2].Style.Alignment =
                        dgRelations.Rows[relatedProductsIndex].Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        dgRelations.Rows[relatedProductsIndex].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

                        if (relatedProductsIndex % 2 != 0)
                        {
                            dgRelations.Rows[relatedProductsIndex].Cells[0].Style.BackColor =
                            dgRelations.Rows[relatedProductsIndex].Cells[1].Style.BackColor =
                            dgRelations.Rows[relatedProductsIndex].Cells[2].Style.BackColor =
                            dgRelations.Rows[relatedProductsIndex].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.dgTabMikro).FirstColor;
                        }
                        else
                        {
                            dgRelations.Rows[relatedProductsIndex].Cells[0].Style.BackColor =
                            dgRelations.Rows[relatedProductsIndex].Cells[1].Style.BackColor =
                            dgRelations.Rows[relatedProductsIndex].Cells[2].Style.BackColor =
                            dgRelations.Rows[relatedProductsIndex].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.dgOdd).FirstColor;
                        }

                        for (int cellIndex = 0; cellIndex < dgRelations.Columns.Count; cellIndex ++)
                        {
                            dgRelations.Rows[relatedProductsIndex].Cells[cellIndex].Style.ForeColor = SystemColors.ControlText;
                        }
                    }
                }

                // The last row is the trailing empty row; it is cleared before the relation
                // buttons are refreshed.
                int emptyRowIndex = dgRelations.Rows.Count - 1;
                clearRelationsGridRow(emptyRowIndex);

                UpdateRelationButtons();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Vrati current relation collection podle dane direction
        /// </summary>
        /// <param name="couplingDirection">Current je main nebo current je linked</param>
        /// <returns>Kolekce, kterou vraci</returns>
        private BasicCollection getCurrentRelatedCollection(EnumCouplingDirection couplingDirection)
        {
            // Each relation type has two collections: the forward one when the current product is
            // main, the reverse one otherwise. A type not listed returns null, which
            // ShowProductRelations shows as a single empty row.
            BasicCollection resalt = null;
            switch (getCurrentRelationsType())
            {
                case (ProductsRelationsType.BandedProducts):
                    {
                        if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
                            resalt = ActualItemObject.BandedProducts;
                        else
                            resalt = ActualItemObject.BandedToProducts;
                    }
                    break;

                case (ProductsRelationsType.GroupedProducts):
                    {
                        if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
                            resalt = ActualItemObject.GroupedProducts;
                        else
                            resalt = ActualItemObject.GroupedWithProducts;
                    }
                    break;

                case (ProductsRelationsType.RecommendedProducts):
                    {
                        if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
                            resalt = ActualItemObject.RecommendedProducts;
                        else
                            resalt = ActualItemObject.RecommendedToProducts;
                    }
                    break;

                case (ProductsRelationsType.SpeciallyRecommendedProducts):
                    {
                        if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
                            resalt = ActualItemObject.SpeciallyRecommendedProducts;
                        else
                            resalt = ActualItemObject.SpeciallyRecommendedToProducts;
                    }
                    break;

                case (ProductsRelationsType.AlternativeProducts):
                    {
                        if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
                            resalt = ActualItemObject.AlternateProducts;
                        else
                            resalt = ActualItemObject.AlternateToProducts;
                    }
                    break;
            }
            return resalt;
        }

        /// <summary>
        /// Zajistuje nove radky do produktu
        /// </summary>
        private void addEmptyRelationRow()
        {
            // Appends a row and then clears the grid's last row, the same slot
            // ShowProductRelations clears after filling.
            int rowIndex = dgRelations.Rows.Add();
            int emptyRowIndex = dgRelations.Rows.Count - 1;
            clearRelationsGridRow(emptyRowIndex);
        }
    }
}
