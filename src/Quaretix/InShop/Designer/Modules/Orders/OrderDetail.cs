/*
 * Shows one order read-only in three docked controls: a bold header line, a multi-line text box
 * with addresses, methods, total price and comment, and a grid with one row per ordered product.
 * The constructor builds the controls and the grid columns, whose captions come from the language
 * manager through getText. ShowOrderDetails refills all three controls on every call.
 * CustomOrderStates may be set before that call so the header uses the shop's own state names;
 * without it the header shows the enum name of the state.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// Read-only detail of the order selected in the order list: state, customer, addresses,
    /// payment and delivery, prices and the ordered products.
    /// </summary>
    public class OrderDetail : UserControl
    {
        private DesignerInfrastructure _infrastructure;
        private CustomOrderStates _customOrderStates;
        private Label lblHeader;
        private TextBox tbInfo;
        private DataGridView dgvProducts;

        public OrderDetail(DesignerInfrastructure infrastructure)
        {
            // Must be set before the column captions below, because getText reads _infrastructure.
            _infrastructure = infrastructure;
            lblHeader = new Label();
            lblHeader.Dock = DockStyle.Top;
            lblHeader.Height = 24;
            // Bold variant of the control's own font.
            lblHeader.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
            tbInfo = new TextBox();
            tbInfo.Dock = DockStyle.Top;
            tbInfo.Height = 150;
            tbInfo.Multiline = true;
            tbInfo.ReadOnly = true;
            tbInfo.ScrollBars = ScrollBars.Vertical;
            dgvProducts = new DataGridView();
            dgvProducts.Dock = DockStyle.Fill;
            dgvProducts.ReadOnly = true;
            dgvProducts.AllowUserToAddRows = false;
            dgvProducts.AllowUserToDeleteRows = false;
            dgvProducts.RowHeadersVisible = false;
            dgvProducts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvProducts.Columns.Add("Name", getText("Name"));
            dgvProducts.Columns.Add("CatalogueNumber", getText("CatalogueNumber"));
            dgvProducts.Columns.Add("Pieces", getText("Pieces"));
            dgvProducts.Columns.Add("PiecePriceWithVAT", getText("PiecePriceWithVAT"));
            dgvProducts.Columns.Add("AllPiecesPriceWithVAT", getText("AllPiecesPriceWithVAT"));
            // The Fill control is added first and the Top controls after it, so the controls added
            // last (the header, then the info box) are docked first at the top and the grid takes
            // only the space left below them.
            Controls.Add(dgvProducts);
            Controls.Add(tbInfo);
            Controls.Add(lblHeader);
        }

        private string getText(string key)
        {
            // Keys are prefixed with the control name, e.g. "Price" is looked up as
            // "OrderDetail.Price".
            return _infrastructure.LanguageManager.GetString("OrderDetail." + key);
        }

        /// <summary>
        /// The shop's order states, for the names of the states.
        /// </summary>
        public CustomOrderStates CustomOrderStates
        {
            get { return _customOrderStates; }
            set { _customOrderStates = value; }
        }

        /// <summary>
        /// Shows the order; null empties the detail.
        /// </summary>
        public void ShowOrderDetails(Order order)
        {
            // Cleared before the null check so that a null order also empties the grid.
            dgvProducts.Rows.Clear();
            if (order == null)
            {
                lblHeader.Text = string.Empty;
                tbInfo.Text = string.Empty;
                return;
            }
            // The enum name is the fallback when no state info is found. With info, a non-empty
            // CustomName wins; an empty or null one falls back to the name of builtInState.
            string state = order.OrderState.ToString();
            CustomOrderState stateInfo = _customOrderStates != null ? _customOrderStates.GetInfo(order.OrderState) : null;
            if (stateInfo != null)
                state = !string.IsNullOrEmpty(stateInfo.CustomName) ? stateInfo.CustomName : stateInfo.builtInState.ToString();
            // Fields are separated by two spaces, and the date uses the current UI culture.
            lblHeader.Text = order.DocumentNumber + "  " + order.CreatedOn.ToString(CultureInfo.CurrentCulture) + "  " + state;

            string currency = order.CurrencyTextCode;
            StringBuilder info = new StringBuilder();
            if (order.InvoiceAddress != null)
                info.AppendLine(getText("InvoiceAddress") + ": " + order.InvoiceAddress.GetFormatAddress(Address.FormatAddressType.FULLADDRESS));
            if (order.DeliveryAddress != null)
                info.AppendLine(getText("DeliveryAddress") + ": " + order.DeliveryAddress.GetFormatAddress(Address.FormatAddressType.FULLADDRESS));
            if (order.SelectedPaymentMethod != null)
                info.AppendLine(getText("Payment") + ": " + order.SelectedPaymentMethod.NameForMerch);
            if (order.SelectedDeliveryMethod != null)
                info.AppendLine(getText("Delivery") + ": " + order.SelectedDeliveryMethod.NameForMerch);
            // The price line is always written. N2 formats with the current culture and two
            // decimals, e.g. 1234.5 gives "1,234.50" under en-US, followed by the currency text
            // code.
            info.AppendLine(getText("Price") + ": " + order.CustomerPriceAndPaymentWithVAT.ToString("N2") + " " + currency);
            if (!string.IsNullOrEmpty(order.Comment))
                info.AppendLine(getText("Comment") + ": " + order.Comment);
            tbInfo.Text = info.ToString();

            // OrderedProducts is indexed and each item cast to OrderedProduct, so every item must
            // be of that type or the cast throws.
            for (int i = 0; i < order.OrderedProducts.Count; i++)
            {
                OrderedProduct product = (OrderedProduct)order.OrderedProducts[i];
                // "0.###" drops trailing zeros and keeps at most three decimals, so 3 shows "3",
                // 2.5 shows "2.5" and 1.23456 shows "1.235".
                dgvProducts.Rows.Add(product.NameForMerch, product.CatalogueNumber, product.Pieces.ToString("0.###"),
                    product.PiecePriceWithVAT.ToString("N2"), product.AllPiecesPriceWithVAT.ToString("N2"));
            }
        }
    }
}
