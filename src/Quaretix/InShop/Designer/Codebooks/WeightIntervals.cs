/*
 * Edits the weight intervals of a postage interval through a working copy. PrepareData copies the
 * intervals and their country prices into Band objects, with the upper grid showing the bands and
 * the lower grid the country prices of the selected band. btnOK_Click writes the bands back into
 * the interval's collection, so Cancel leaves it untouched. Infrastructure and PostageInterval
 * must be set before PrepareData, which must run before the dialog is shown. Edits and removals
 * recompute each band's lower bound from the previous band's upper bound.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Edits the weight intervals of one postage interval: for each its upper weight, its default
    /// price without and with VAT and the prices for single countries. With DisableIntervals the
    /// postage interval keeps a single weight interval. The postage interval changes only on OK.
    /// </summary>
    public class WeightIntervals : Form
    {
        /// <summary>
        /// Editable copy of one weight interval. Prices of int.MinValue correspond to empty cells;
        /// CountryPrices maps a country ID to {price, price with VAT}.
        /// </summary>
        private class Band
        {
            public double Minimum;
            public double Maximum;
            public double Price = int.MinValue;
            public double PriceWithVAT = int.MinValue;
            public Dictionary<int, double[]> CountryPrices = new Dictionary<int, double[]>();
        }

        public DesignerInfrastructure Infrastructure;
        public PostageInterval PostageInterval;
        public bool DisableIntervals;

        private List<Band> bands = new List<Band>();
        private CountryCollection countries;
        /// <summary>
        /// Index of the band whose countries fill dgCountries; -1 until the first showCountries.
        /// </summary>
        private int shownBand = -1;
        /// <summary>
        /// Set while the code itself refills a grid, so the change and selection handlers ignore
        /// those updates.
        /// </summary>
        private bool filling;

        private DataGridView dgBands;
        private DataGridView dgCountries;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;

        public WeightIntervals()
        {
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 440);

            dgBands = createGrid(8, 8, 504, 160);
            dgBands.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            dgBands.Columns.Add("colMinimum", string.Empty);
            dgBands.Columns.Add("colMaximum", string.Empty);
            dgBands.Columns.Add("colPrice", string.Empty);
            dgBands.Columns.Add("colPriceWithVAT", string.Empty);
            // From is read-only because each lower bound follows from the previous band's upper
            // bound.
            dgBands.Columns[0].ReadOnly = true;
            dgBands.SelectionChanged += dgBands_SelectionChanged;
            dgBands.CellValueChanged += dgBands_CellValueChanged;

            btnAdd = createButton(8, 174, btnAdd_Click);
            btnRemove = createButton(89, 174, btnRemove_Click);

            dgCountries = createGrid(8, 204, 504, 196);
            dgCountries.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgCountries.Columns.Add("colCountry", string.Empty);
            dgCountries.Columns.Add("colCountryPrice", string.Empty);
            dgCountries.Columns.Add("colCountryPriceWithVAT", string.Empty);
            dgCountries.Columns[0].ReadOnly = true;
            dgCountries.CellValueChanged += dgCountries_CellValueChanged;

            btnOK = createButton(356, 408, btnOK_Click);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Cancel has no handler; its DialogResult closes the dialog and the working bands are
            // discarded.
            btnCancel = createButton(437, 408, null);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            CancelButton = btnCancel;
        }

        private DataGridView createGrid(int left, int top, int width, int height)
        {
            DataGridView grid = new DataGridView();
            grid.SetBounds(left, top, width, height);
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Both grids share one validator for their numeric cells.
            grid.CellValidating += grid_CellValidating;
            Controls.Add(grid);
            return grid;
        }

        private Button createButton(int left, int top, EventHandler click)
        {
            Button button = new Button();
            button.SetBounds(left, top, 75, 23);
            if (click != null)
                button.Click += click;
            Controls.Add(button);
            return button;
        }

        private string getText(string key, string defaultText)
        {
            string text = Infrastructure.LanguageManager.GetString("Normal", "WeightIntervals." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        private static string formatValue(double value)
        {
            // int.MinValue formats as empty text, so a price never set shows a blank cell. Other
            // values use the current culture.
            return value == int.MinValue ? string.Empty : value.ToString(CultureInfo.CurrentCulture);
        }

        private static double parseValue(object cellValue)
        {
            string text = Convert.ToString(cellValue).Trim();
            // The reverse of formatValue: blank text gives int.MinValue.
            return text == string.Empty ? int.MinValue : double.Parse(text, NumberStyles.Number, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Reads the weight intervals of the postage interval; one interval over all weights when
        /// it has none.
        /// </summary>
        public void PrepareData()
        {
            Text = getText("Caption", "Postage by weight");
            dgBands.Columns[0].HeaderText = getText("colMinimum", "From");
            dgBands.Columns[1].HeaderText = getText("colMaximum", "To");
            // Both grids use the same price headers.
            dgBands.Columns[2].HeaderText = dgCountries.Columns[1].HeaderText = getText("colPrice", "Price");
            dgBands.Columns[3].HeaderText = dgCountries.Columns[2].HeaderText = getText("colPriceWithVAT", "Price with VAT");
            dgCountries.Columns[0].HeaderText = getText("colCountry", "Country");
            btnAdd.Text = getText("btnAdd", "Add");
            btnRemove.Text = getText("btnRemove", "Remove");
            btnOK.Text = getText("btnOK", "OK");
            btnCancel.Text = getText("btnCancel", "Cancel");
            // With DisableIntervals both buttons are hidden, so the band count cannot change here.
            btnAdd.Visible = btnRemove.Visible = !DisableIntervals;

            // The country list is read again on each PrepareData and also serves findCountry when
            // saving.
            countries = Infrastructure.BusinessCore.GetCountries();
            bands.Clear();
            for (int i = 0; i < PostageInterval.WeightIntervals.Count; i++)
            {
                WeightInterval wi = (WeightInterval)PostageInterval.WeightIntervals[i];
                Band band = new Band();
                band.Minimum = wi.Minimum;
                band.Maximum = wi.Maximum;
                band.Price = wi.DefaultPrice;
                band.PriceWithVAT = wi.DefaultPriceWithVAT;
                for (int j = 0; j < wi.WeightIntervalPriceToCountries.Count; j++)
                {
                    WeightIntervalPriceToCountry price = (WeightIntervalPriceToCountry)wi.WeightIntervalPriceToCountries[j];
                    // A later price entry for the same country overwrites an earlier one.
                    band.CountryPrices[price.IDCountry] = new double[] { price.Price, price.PriceWithVAT };
                }
                bands.Add(band);
            }
            // With no stored intervals, one band from 0 to double.MaxValue is offered. A
            // double.MaxValue upper bound shows language string 623 instead of a number.
            if (bands.Count == 0)
            {
                Band band = new Band();
                band.Minimum = 0;
                band.Maximum = double.MaxValue;
                bands.Add(band);
            }
            showBands(0);
        }

        private void showBands(int selected)
        {
            // Clearing and adding rows would otherwise fire the selection and value handlers,
            // which write into the bands.
            filling = true;
            try
            {
                dgBands.Rows.Clear();
                foreach (Band band in bands)
                    dgBands.Rows.Add(formatValue(band.Minimum),
                        band.Maximum == double.MaxValue ? Infrastructure.LanguageManager.GetString(623) : formatValue(band.Maximum),
                        formatValue(band.Price), formatValue(band.PriceWithVAT));
                // The last interval always reaches all weights.
                dgBands.Rows[dgBands.Rows.Count - 1].Cells[1].ReadOnly = true;
            }
            finally
            {
                filling = false;
            }
            // The current cell is set after filling ends, and showCountries is then called
            // explicitly. Math.Min clamps the index: removing the last of three bands asks for 2
            // and selects 1.
            dgBands.CurrentCell = dgBands.Rows[Math.Min(selected, bands.Count - 1)].Cells[1];
            showCountries(dgBands.CurrentCell.RowIndex);
        }

        private void showCountries(int bandIndex)
        {
            // Set before the rows are filled so that dgCountries_CellValueChanged writes into this
            // band.
            shownBand = bandIndex;
            filling = true;
            try
            {
                dgCountries.Rows.Clear();
                Band band = bands[bandIndex];
                for (int i = 0; i < countries.Count; i++)
                {
                    Country country = (Country)countries[i];
                    double[] prices;
                    // A country with no price in this band shows two empty cells. Nothing is added
                    // to CountryPrices until one of them is edited.
                    if (!band.CountryPrices.TryGetValue(country.IDCountry, out prices))
                        prices = new double[] { int.MinValue, int.MinValue };
                    int row = dgCountries.Rows.Add(country.Name, formatValue(prices[0]), formatValue(prices[1]));
                    dgCountries.Rows[row].Tag = country;
                }
            }
            finally
            {
                filling = false;
            }
            // Remove stays disabled while only one band is left.
            btnRemove.Enabled = bands.Count > 1;
        }

        private void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            // Read-only cells skip the check, including the last band's To cell.
            if (grid.Columns[e.ColumnIndex].ReadOnly || grid.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly)
                return;
            double value;
            string text = Convert.ToString(e.FormattedValue).Trim();
            // Empty text is accepted and later stored as int.MinValue. Any other text must parse
            // in the current culture, or the cell stays in edit mode.
            if (text != string.Empty && !double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
                e.Cancel = true;
        }

        private void dgBands_SelectionChanged(object sender, EventArgs e)
        {
            // Skips refills, a cleared selection and moves within the band already shown, so the
            // country grid is rebuilt only when the band changes.
            if (filling || dgBands.CurrentCell == null || dgBands.CurrentCell.RowIndex == shownBand)
                return;
            showCountries(dgBands.CurrentCell.RowIndex);
        }

        private void dgBands_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (filling || e.RowIndex < 0)
                return;
            // Rows are added in band order, so the row index is the band index.
            Band band = bands[e.RowIndex];
            double value = parseValue(dgBands.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            switch (e.ColumnIndex)
            {
                case 1:
                    // An upper weight must lie above the lower one; the next interval starts there.
                    if (value == int.MinValue || value <= band.Minimum)
                        value = band.Minimum + 1;
                    // For a band starting at 10, an entry of 5 or an empty cell gives the range 10
                    // to 11.
                    band.Maximum = value;
                    // Each following band starts at the previous upper bound, and one that is now
                    // empty or inverted is widened to one unit. Bands 0–10, 10–20, 20–max with the
                    // first set to 25 become 0–25, 25–26, 26–max.
                    for (int i = e.RowIndex + 1; i < bands.Count; i++)
                    {
                        bands[i].Minimum = bands[i - 1].Maximum;
                        if (bands[i].Maximum <= bands[i].Minimum)
                            bands[i].Maximum = bands[i].Minimum + 1;
                    }
                    // The grid is rebuilt after this event returns instead of inside its own
                    // CellValueChanged, and the edited row stays selected.
                    BeginInvoke(new Action<int>(showBands), e.RowIndex);
                    break;
                case 2:
                    // Prices are stored as parsed, with no range check; an empty cell gives
                    // int.MinValue.
                    band.Price = value;
                    break;
                case 3:
                    band.PriceWithVAT = value;
                    break;
            }
        }

        private void dgCountries_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores changes before a band has been shown.
            if (filling || e.RowIndex < 0 || shownBand < 0)
                return;
            Country country = (Country)dgCountries.Rows[e.RowIndex].Tag;
            double[] prices;
            if (!bands[shownBand].CountryPrices.TryGetValue(country.IDCountry, out prices))
            {
                prices = new double[] { int.MinValue, int.MinValue };
                bands[shownBand].CountryPrices[country.IDCountry] = prices;
            }
            // Column 1 writes index 0 (price) and column 2 writes index 1 (with VAT). The array is
            // held in the dictionary, so this write updates the band.
            prices[e.ColumnIndex - 1] = parseValue(dgCountries.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The new interval goes before the last one, which keeps reaching all weights.
            Band last = bands[bands.Count - 1];
            Band band = new Band();
            // With the last band at 30–max, the new band is 30–31 and the last becomes 31–max. The
            // new band is then selected.
            band.Minimum = last.Minimum;
            band.Maximum = last.Minimum + 1;
            last.Minimum = band.Maximum;
            bands.Insert(bands.Count - 1, band);
            showBands(bands.Count - 2);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // At least one band always stays.
            if (bands.Count <= 1 || dgBands.CurrentCell == null)
                return;
            int index = dgBands.CurrentCell.RowIndex;
            bands.RemoveAt(index);
            // After a removal the bounds are rebuilt: the first band starts at 0, each next one at
            // the previous upper bound, and the last reaches double.MaxValue. Removing the middle
            // of 0–10, 10–20, 20–max gives 0–10, 10–max.
            bands[0].Minimum = 0;
            for (int i = 1; i < bands.Count; i++)
                bands[i].Minimum = bands[i - 1].Maximum;
            bands[bands.Count - 1].Maximum = double.MaxValue;
            // showBands clamps the index when the last band was removed.
            showBands(index);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A cell whose validation fails keeps the dialog open and changes nothing.
            if (!Validate())
                return;
            // Commits pending cell edits so their handlers store the values in the bands before
            // copying.
            dgBands.EndEdit();
            dgCountries.EndEdit();
            BusinessCore core = Infrastructure.BusinessCore;
            WeightIntervalCollection intervals = PostageInterval.WeightIntervals;
            // Bands are matched to the existing intervals by position. The first ones are updated
            // in place, extra bands get new intervals, and surplus intervals are removed from the
            // end.
            for (int i = 0; i < bands.Count; i++)
            {
                WeightInterval wi;
                if (i < intervals.Count)
                    wi = (WeightInterval)intervals[i];
                else
                {
                    wi = new WeightInterval(core);
                    wi.PostageInterval = PostageInterval;
                    intervals.Add(wi);
                }
                wi.Minimum = bands[i].Minimum;
                wi.Maximum = bands[i].Maximum;
                wi.DefaultPrice = bands[i].Price;
                wi.DefaultPriceWithVAT = bands[i].PriceWithVAT;
                // Country prices are matched by country ID within the interval, and a missing one
                // is created.
                foreach (KeyValuePair<int, double[]> countryPrice in bands[i].CountryPrices)
                {
                    WeightIntervalPriceToCountry price = null;
                    for (int j = 0; j < wi.WeightIntervalPriceToCountries.Count && price == null; j++)
                        if (((WeightIntervalPriceToCountry)wi.WeightIntervalPriceToCountries[j]).IDCountry == countryPrice.Key)
                            price = (WeightIntervalPriceToCountry)wi.WeightIntervalPriceToCountries[j];
                    if (price == null)
                    {
                        price = new WeightIntervalPriceToCountry(core);
                        price.WeightInterval = wi;
                        // The Country object is looked up in the list read by PrepareData.
                        price.Country = findCountry(countryPrice.Key);
                        wi.WeightIntervalPriceToCountries.Add(price);
                    }
                    price.Price = countryPrice.Value[0];
                    price.PriceWithVAT = countryPrice.Value[1];
                }
            }
            while (intervals.Count > bands.Count)
                intervals.RemoveAt(intervals.Count - 1);
            // Setting DialogResult closes the dialog and reports success to the caller.
            DialogResult = DialogResult.OK;
        }

        private Country findCountry(int idCountry)
        {
            // Linear search by ID; null when the country is not in the list.
            for (int i = 0; i < countries.Count; i++)
                if (((Country)countries[i]).IDCountry == idCountry)
                    return (Country)countries[i];
            return null;
        }
    }
}
