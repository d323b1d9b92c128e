/*
 * Edits four extra-pay values of a Product through four CurrencyEdit boxes. Setting Product copies
 * the product's values into the boxes while disableEvents keeps the change handler from writing
 * them back. After that, every change in a box is written to the matching product property and
 * OnDataChanged is raised. Values are not converted between the plain and with-VAT fields here;
 * each box writes only its own property.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The product's author and settling extra pays, without and with VAT (discounts tab of the
    /// product editor).
    /// </summary>
    public class ProductExtraPay : UserControl
    {
        private CurrencyEdit ceAuthor;
        private CurrencyEdit ceAuthorWithVat;
        private CurrencyEdit ceSettling;
        private CurrencyEdit ceSettlingWithVat;
        private Product product;
        /// <summary>
        /// True only while the Product setter fills the boxes, so those programmatic changes are
        /// neither written back nor reported.
        /// </summary>
        private bool disableEvents = false;

        public event EventHandler OnDataChanged;

        public ProductExtraPay()
        {
            // Top-docked controls added later are docked first, so the screen order from the top
            // is ceAuthor, ceAuthorWithVat, ceSettling, ceSettlingWithVat.
            ceSettlingWithVat = addEdit("ceSettlingWithVat");
            ceSettling = addEdit("ceSettling");
            ceAuthorWithVat = addEdit("ceAuthorWithVat");
            ceAuthor = addEdit("ceAuthor");
        }

        private CurrencyEdit addEdit(string name)
        {
            CurrencyEdit edit = new CurrencyEdit();
            edit.Name = name;
            edit.Dock = DockStyle.Top;
            edit.OnValueChanged += new EventHandler(edit_OnValueChanged);
            Controls.Add(edit);
            return edit;
        }

        public Product Product
        {
            get { return product; }
            set
            {
                product = value;
                disableEvents = true;
                try
                {
                    ceAuthor.Value = product.AuthorExtraPayValue;
                    ceAuthorWithVat.Value = product.AuthorExtraPayValueWithVat;
                    ceSettling.Value = product.SettlingExtraPayValue;
                    ceSettlingWithVat.Value = product.SettlingExtraPayValueWithVat;
                }
                finally
                {
                    // Reset in finally so that a failing assignment does not leave change handling
                    // switched off.
                    disableEvents = false;
                }
            }
        }

        private void edit_OnValueChanged(object sender, EventArgs e)
        {
            // Changes made before a product is assigned are dropped.
            if (disableEvents || product == null)
                return;
            // The sender is compared by reference. The final else handles ceSettlingWithVat, the
            // only other box subscribed to this handler.
            if (sender == ceAuthor)
                product.AuthorExtraPayValue = ceAuthor.Value;
            else if (sender == ceAuthorWithVat)
                product.AuthorExtraPayValueWithVat = ceAuthorWithVat.Value;
            else if (sender == ceSettling)
                product.SettlingExtraPayValue = ceSettling.Value;
            else
                product.SettlingExtraPayValueWithVat = ceSettlingWithVat.Value;
            // Raised only after a user change has been written to the product.
            if (OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);
        }
    }
}
