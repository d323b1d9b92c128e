/*
 * Fills the read-only product detail and manages the layout of its rows. LoadCustomerSetting
 * translates the captions, fills cbRelations from ProductsRelationsType and restores the stored
 * first-line state and row order from SQLConfig. The relations list stays empty until that has
 * run. ShowProductInfo copies a product's fields into the edits, keeps the product for later
 * redraws and refreshes categories, pictures, currencies, prices, relations, parameters and flags.
 * Rows can be maximised one at a time or moved up and down, and each move writes the order back in
 * the same top-down, comma-separated form that LoadCustomerSetting reads.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.SQLFS;
using Button = System.Windows.Forms.Button;
using ProductFlag = Quaretix.InShop.Designer.Modules.Gifts.ModuleControl.ProductFlag;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Read-only detail of the product selected in the products catalogue; the edit icons of its
    /// groups raise EditProductProperty.
    /// </summary>
    public partial class ProductFullDetail
    {
        /// <summary>
        /// SQLConfig section under which the layout values FirstLineFull and RowsOrder are stored.
        /// </summary>
        private const string SettingsSection = "ProductFullDetail";
        /// <summary>
        /// Row that currently fills the detail through toggleMaximized; null while all rows are
        /// shown.
        /// </summary>
        private Control maximizedRow;

        public ProductFullDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every text is looked up under the prefix "ProductFullDetail.", so a control named X is
        /// captioned by the key ProductFullDetail.X.
        /// </summary>
        private string getText(string key)
        {
            return infrastructure.LanguageManager.GetString("ProductFullDetail." + key);
        }

        /// <summary>
        /// Texts of the groups, and the user's layout: first line expanded or not, the order of
        /// the rows.
        /// </summary>
        public void LoadCustomerSetting()
        {
            // The SQL file system is created here from the database engine, so it exists only
            // after this method has run.
            sqlFileSystem = new SQLFileSystem(infrastructure.DbEngine);
            foreach (Control group in _gpPanels)
                group.Text = getText(group.Name);
            // Each labeled edit takes its caption from the key built from its own control name.
            foreach (GUI.Components.AVLabeledEdit edit in new GUI.Components.AVLabeledEdit[] { leCode, leName, leManufacturer, leType, leAddedOn, leChanedOn, leWeight, leDeliveryTime })
                edit.LabelText = getText(edit.Name);
            lblCurrency.Text = getText("lblCurrency");
            lblRelations.Text = getText("lblRelations");
            cbRelations.Items.Clear();
            // Items are added in the order of Enum.GetNames, and ShowProductRelations casts the
            // selected index back to ProductsRelationsType.
            foreach (string relType in Enum.GetNames(typeof(ProductsRelationsType)))
                cbRelations.Items.Add(getText("cbRelations." + relType));
            cbRelations.SelectedIndex = 0;

            DatabaseLayer.SQLConfig config = infrastructure.SQLConfig;
            // A missing value counts as a first line that is not full.
            setFirstLineFull(config.ValueExists(SettingsSection, "FirstLineFull") && config.ReadBoolean(SettingsSection, "FirstLineFull"));
            if (config.ValueExists(SettingsSection, "RowsOrder"))
            {
                // Names of the rows from the top down.
                string[] names = config.ReadString(SettingsSection, "RowsOrder").Split(',');
                // Top-docked controls with a higher child index stand higher, so the i-th name
                // from the top gets index Count-1-i. For example, with 5 rows the first name gets
                // index 4 and the third gets index 2.
                for (int i = 0; i < names.Length; i++)
                {
                    // A stored name with no matching row gives null and is skipped, so the rest of
                    // the stored order still applies.
                    Control row = pnlClientArea.Controls[names[i]];
                    if (row != null)
                        pnlClientArea.Controls.SetChildIndex(row, pnlClientArea.Controls.Count - 1 - i);
                }
            }
        }

        /// <summary>
        /// Walks the child indexes from the highest down, which is the top-down order, so the
        /// string matches what LoadCustomerSetting splits. ApplyChanges commits both values
        /// together.
        /// </summary>
        private void saveProperties()
        {
            List<string> names = new List<string>();
            for (int i = pnlClientArea.Controls.Count - 1; i >= 0; i--)
                names.Add(pnlClientArea.Controls[i].Name);
            infrastructure.SQLConfig.WriteValue(SettingsSection, "FirstLineFull", getIsFirstLineFull());
            infrastructure.SQLConfig.WriteValue(SettingsSection, "RowsOrder", string.Join(",", names.ToArray()));
            infrastructure.SQLConfig.ApplyChanges();
        }

        /// <summary>
        /// The product is kept in the field because ShowPrices, ShowProductRelations, ShowFlags and
        /// toggleMaximized read it later, for example when the currency or relation type changes.
        /// </summary>
        public void ShowProductInfo(Product product)
        {
            this.product = product;
            leCode.Text = product.ProductNo;
            leName.Text = product.Name;
            // A missing manufacturer, and below a missing ISObject, give empty text instead of a
            // value.
            leManufacturer.Text = product.Manufacturer != null ? product.Manufacturer.Name : string.Empty;
            // The type text comes from the key ProductFullDetail.Type. followed by the value of
            // product.Type.
            leType.Text = getText("Type." + product.Type);
            // "g" is the current culture's general format: short date plus short time.
            leAddedOn.Text = product.ISObject != null ? product.ISObject.CreatedOn.ToString("g") : string.Empty;
            leChanedOn.Text = product.ISObject != null ? product.ISObject.ChangedOn.ToString("g") : string.Empty;
            tbKeywords.Text = product.Keywords;
            tbDescription.Text = htmlToText(product.Description);
            tbEnhancedDescription.Text = htmlToText(product.EnhancedDescription);
            // "0.###" prints at most three decimals and drops trailing zeros, so 1.23456 shows as
            // 1.235 and 2.5 as 2.5. Below, "0.#" keeps at most one decimal, so 4.0 shows as 4.
            leWeight.Text = product.Weight.ToString("0.###");
            leDeliveryTime.Text = product.DeliveryTime.ToString("0.#");

            // Order matters: fillCurrencies must run before ShowPrices, which returns with an
            // empty list while no currency is selected.
            ShowCategories();
            ShowImagesInListBox();
            fillCurrencies();
            ShowPrices();
            ShowProductRelations();
            showParameters();
            ShowFlags();
        }

        /// <summary>
        /// Line-breaking tags (br, closing p, div and li) become new lines, every other tag is
        /// removed, entities are decoded and outer whitespace is trimmed. For example, "&lt;p&gt;A
        /// &amp;amp; B&lt;/p&gt;&lt;p&gt;C&lt;/p&gt;" first becomes "&lt;p&gt;A &amp;amp; B",
        /// newline, "&lt;p&gt;C", newline, and ends as "A &amp; B", newline, "C".
        /// </summary>
        private static string htmlToText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            string text = Regex.Replace(html, @"<(br|/p|/div|/li)[^>]*>", Environment.NewLine, RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", string.Empty);
            return System.Net.WebUtility.HtmlDecode(text).Trim();
        }

        private void fillCurrencies()
        {
            // Currencies are loaded only once, so later products keep the list and the user's
            // chosen currency.
            if (cbCurrencies.Items.Count > 0)
                return;
            CurrencyCollection currencies = infrastructure.BusinessCore.GetCurrencies();
            List<int> ids = new List<int>();
            int selected = 0;
            for (int i = 0; i < currencies.Count; i++)
            {
                cbCurrencies.Items.Add(currencies[i].Code);
                ids.Add(currencies[i].IDCurrency);
                // The default currency is preselected. Without a default, or when it is not in the
                // list, the first currency stays selected.
                if (infrastructure.DefaultCurrency != null && currencies[i].IDCurrency == infrastructure.DefaultCurrency.IDCurrency)
                    selected = i;
            }
            // The Tag holds the currency IDs parallel to the items, so ids[i] is the ID of item i.
            // ShowPrices reads it by SelectedIndex.
            cbCurrencies.Tag = ids;
            // An empty list gets no selection, because index 0 would be out of range.
            if (ids.Count > 0)
                cbCurrencies.SelectedIndex = selected;
        }

        /// <summary>
        /// The product's prices (not the amount prices) in the selected currency, one line per
        /// price list.
        /// </summary>
        private void ShowPrices()
        {
            lvPrices.BeginUpdate();
            // The try/finally ensures that EndUpdate runs even after the early return, so the list
            // view always redraws again.
            try
            {
                lvPrices.Items.Clear();
                if (product == null || cbCurrencies.SelectedIndex < 0)
                    return;
                int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
                for (int i = 0; i < product.Prices.Count; i++)
                {
                    Price price = product.Prices[i];
                    // Prices in other currencies and those with a positive MinAmount are skipped.
                    if (price.IDCurrency != idCurrency || price.MinAmount > 0)
                        continue;
                    PriceList priceList = infrastructure.BusinessCore.GetPriceList(price.IDPriceList);
                    // The price list's TextID names the line; an unknown price list, or one
                    // without an ISObject, gives an empty name.
                    ListViewItem item = new ListViewItem(priceList != null && priceList.ISObject != null ? priceList.ISObject.TextID : string.Empty);
                    // int.MinValue marks an unset value and gives an empty cell; any other value
                    // is formatted by the price's own currency.
                    item.SubItems.Add(price.Value != int.MinValue ? price.Currency.FormatPrice(price.Value) : string.Empty);
                    item.SubItems.Add(price.ValueWithVat != int.MinValue ? price.Currency.FormatPrice(price.ValueWithVat) : string.Empty);
                    lvPrices.Items.Add(item);
                }
            }
            finally
            {
                lvPrices.EndUpdate();
            }
        }

        /// <summary>
        /// The products bound to this one by the relation chosen in cbRelations.
        /// </summary>
        private void ShowProductRelations()
        {
            lvRelations.BeginUpdate();
            try
            {
                lvRelations.Items.Clear();
                if (product == null || cbRelations.SelectedIndex < 0)
                    return;
                BasicCollection relations = null;
                // The AlternativeProducts type reads the product's AlternateProducts collection.
                switch ((ProductsRelationsType)cbRelations.SelectedIndex)
                {
                    case ProductsRelationsType.BandedProducts: relations = product.BandedProducts; break;
                    case ProductsRelationsType.GroupedProducts: relations = product.GroupedProducts; break;
                    case ProductsRelationsType.RecommendedProducts: relations = product.RecommendedProducts; break;
                    case ProductsRelationsType.SpeciallyRecommendedProducts: relations = product.SpeciallyRecommendedProducts; break;
                    case ProductsRelationsType.AlternativeProducts: relations = product.AlternateProducts; break;
                }
                for (int i = 0; i < relations.Count; i++)
                {
                    // Entries that are not CoupledProduct, or whose BandedProduct is null, are
                    // neither shown nor counted.
                    CoupledProduct coupled = relations[i] as CoupledProduct;
                    Product related = coupled != null ? coupled.BandedProduct : null;
                    if (related == null)
                        continue;
                    ListViewItem item = new ListViewItem(related.ProductNo);
                    item.SubItems.Add(related.Name);
                    lvRelations.Items.Add(item);
                }
                // The number of listed products is formatted into the group caption text, so the
                // count shown matches the visible lines.
                gpProductsConstraints.Text = string.Format(getText("gpProductsConstraints.Count"), lvRelations.Items.Count);
            }
            finally
            {
                lvRelations.EndUpdate();
            }
        }

        /// <summary>
        /// Lists each parameter's name and value; a null value shows as an empty cell.
        /// </summary>
        private void showParameters()
        {
            lvParameters.BeginUpdate();
            try
            {
                lvParameters.Items.Clear();
                for (int i = 0; i < product.ProductParameters.Count; i++)
                {
                    ProductPropertyRefinement parameter = product.ProductParameters[i];
                    ListViewItem item = new ListViewItem(parameter.PropertyName);
                    item.SubItems.Add(parameter.ParamValue != null ? parameter.ParamValue.ToString() : string.Empty);
                    lvParameters.Items.Add(item);
                }
            }
            finally
            {
                lvParameters.EndUpdate();
            }
        }

        /// <summary>
        /// The names of the flags set on the product (own signs under their own field names).
        /// </summary>
        private void ShowFlags()
        {
            lbFlags.BeginUpdate();
            try
            {
                lbFlags.Items.Clear();
                if (product == null)
                    return;
                // Every ProductFlag value is tested through ProductsCodebookEdit.GetFlag, and only
                // the set flags are listed by their display names.
                foreach (ProductFlag flag in Enum.GetValues(typeof(ProductFlag)))
                    if (ProductsCodebookEdit.GetFlag(product, flag))
                        lbFlags.Items.Add(ProductsCodebookEdit.GetFlagName(flag, infrastructure));
            }
            finally
            {
                lbFlags.EndUpdate();
            }
        }

        #region Resizing and moving the rows

        /// <summary>
        /// A row fills the whole detail, the others are hidden; the second call shows all rows
        /// again.
        /// </summary>
        private void toggleMaximized(Control row)
        {
            // Calling with the already maximised row restores all rows. Calling with a different
            // row maximises that row directly, without restoring first.
            bool maximize = maximizedRow != row;
            maximizedRow = maximize ? row : null;
            foreach (Control c in pnlClientArea.Controls)
            {
                c.Visible = !maximize || c == row;
                // The maximised row docks Fill to take the whole client area; on restore every row
                // goes back to Top docking.
                c.Dock = maximize && c == row ? DockStyle.Fill : DockStyle.Top;
            }
            // The picture row stays hidden for a product without pictures.
            if (!maximize && product != null)
                pnlPicture.Visible = product.IDThumbnail != string.Empty || product.IDPicture != string.Empty;
        }

        /// <summary>
        /// Each Resize* method toggles only its own row.
        /// </summary>
        private void ResizeFirstLine()
        {
            toggleMaximized(pnlFirstLine);
        }

        private void ResizePicture()
        {
            toggleMaximized(pnlPicture);
        }

        private void ResizeDescriptions()
        {
            toggleMaximized(pnlDescriptionsRow);
        }

        private void ResizePrices()
        {
            toggleMaximized(pnlPricesRow);
        }

        private void ResizeProperties()
        {
            toggleMaximized(pnlPropertiesRow);
        }

        /// <summary>
        /// The movable row holding the control (the control itself when it is a row).
        /// </summary>
        private Control getClientMovablePanel(Control control)
        {
            // Climbs the parent chain until it reaches a registered movable row; it returns null
            // when no row is on the chain.
            while (control != null && !_movablePanels.Contains(control))
                control = control.Parent;
            return control;
        }

        /// <summary>
        /// A movable row's Tag holds a Button array with the up button at index 0 and the down
        /// button at index 1. The result is null for a control outside any row.
        /// </summary>
        private Button getUpButton(Control control)
        {
            Control row = getClientMovablePanel(control);
            return row != null ? ((Button[])row.Tag)[0] : null;
        }

        private Button getDownButton(Control control)
        {
            Control row = getClientMovablePanel(control);
            return row != null ? ((Button[])row.Tag)[1] : null;
        }

        /// <summary>
        /// Moves the row one place up or down among the rows; the order is kept for the user.
        /// </summary>
        private void btnMoveRow_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            Control row = getClientMovablePanel(button);
            // Rows docked to the top stand in the reverse order of their index.
            int index = pnlClientArea.Controls.GetChildIndex(row);
            // Up raises the child index by one and down lowers it, so a row at index 2 moves up to
            // 3. A move past either end returns without saving.
            int newIndex = button == getUpButton(row) ? index + 1 : index - 1;
            if (newIndex < 0 || newIndex >= pnlClientArea.Controls.Count)
                return;
            pnlClientArea.Controls.SetChildIndex(row, newIndex);
            // Each successful move writes the layout at once.
            saveProperties();
        }

        #endregion
    }
}
