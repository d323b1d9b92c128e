/*
 * Builds a fixed dialog with four currency fields in a two-by-two layout. Rows are the single
 * package and the single unit; columns are without VAT and with VAT. The fields are public, so the
 * caller sets and reads the prices on them directly. Setting Infrastructure loads the caption,
 * labels and button texts, so it must be assigned before showing the dialog, or every text stays
 * empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Asks for the packing prices of one packing interval: the price of a single package and of a
    /// single unit, each without and with VAT.
    /// </summary>
    public class SinglePackingPriceForm : Form
    {
        /// <summary>
        /// Top left is the package price without VAT. The other three fields sit under the row and
        /// column labels that match their names.
        /// </summary>
        public CurrencyEdit SinglePackingPrice;
        public CurrencyEdit SinglePackingPriceVAT;
        public CurrencyEdit SingleUnitPrice;
        public CurrencyEdit SingleUnitPriceVAT;

        private Label lblPackage;
        private Label lblUnit;
        private Label lblWithoutVAT;
        private Label lblWithVAT;
        private Button btnOK;
        private Button btnCancel;
        private DesignerInfrastructure infrastructure;

        public SinglePackingPriceForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 130);

            // The column headings use the same left edges as the fields below them (150 and 255).
            // The row labels sit at the left, three pixels below their fields' top.
            lblWithoutVAT = createLabel(150, 8);
            lblWithVAT = createLabel(255, 8);
            lblPackage = createLabel(8, 33);
            lblUnit = createLabel(8, 59);
            SinglePackingPrice = createEdit(150, 30);
            SinglePackingPriceVAT = createEdit(255, 30);
            SingleUnitPrice = createEdit(150, 56);
            SingleUnitPriceVAT = createEdit(255, 56);

            btnOK = new Button();
            // Both buttons carry a DialogResult, so either one closes the dialog without a click
            // handler. Enter and Esc reach them through AcceptButton and CancelButton.
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(194, 96, 75, 23);
            btnCancel = new Button();
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(275, 96, 75, 23);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private Label createLabel(int left, int top)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(left, top);
            // createLabel and createEdit add their control to the form themselves, so the
            // constructor only keeps the references.
            Controls.Add(label);
            return label;
        }

        private CurrencyEdit createEdit(int left, int top)
        {
            CurrencyEdit edit = new CurrencyEdit();
            edit.SetBounds(left, top, 95, 20);
            Controls.Add(edit);
            return edit;
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            // The texts are applied in the setter, so assigning Infrastructure again reloads them.
            set
            {
                infrastructure = value;
                Text = getText("Caption", "Packing price");
                lblPackage.Text = getText("lblPackage", "Single package");
                lblUnit.Text = getText("lblUnit", "Single unit");
                lblWithoutVAT.Text = getText("lblWithoutVAT", "Without VAT");
                lblWithVAT.Text = getText("lblWithVAT", "With VAT");
                btnOK.Text = getText("btnOK", "OK");
                btnCancel.Text = getText("btnCancel", "Cancel");
            }
        }

        private string getText(string key, string defaultText)
        {
            // Keys are prefixed with "SinglePackingPriceForm." in the "Normal" section, and a null
            // or empty lookup falls back to the given English text.
            string text = infrastructure.LanguageManager.GetString("Normal", "SinglePackingPriceForm." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }
    }
}
