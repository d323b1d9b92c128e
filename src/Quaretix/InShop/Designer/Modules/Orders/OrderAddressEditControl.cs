/*
 * Builds a two-column form of labelled text boxes for the Address properties listed in fields,
 * plus a country list, and binds it to an Address by reflection. SetAddress fills the boxes and
 * selects the matching country, and _loading suppresses the change handlers while it does. After
 * that, each text change is written to the Address property of the same name and a country pick
 * sets Address.Country; each is followed by DataChanged. Labels come from the language manager
 * when InstanceInfo.Infrastructure is set, and otherwise show the raw property name.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// Edits an address of the order (names, firm, street, city, ZIP, country, contacts); each
    /// change is written to the address and reported by DataChanged.
    /// </summary>
    public class OrderAddressEditControl : UserControl
    {
        public event EventHandler<EventArgs> DataChanged;

        /// <summary>
        /// Each name must be a property of Address that accepts a string, because it is read and
        /// written by reflection; an unknown name makes GetProperty return null, and SetAddress
        /// then throws.
        /// </summary>
        private static readonly string[] fields = { "FirstName", "Surname", "FirmName", "CompanyID", "TaxID", "Street", "StreetNo", "City", "ZipCode", "State", "Email", "Phone", "CellPhone", "Fax" };

        private Address _address;
        private bool _loading;
        private TableLayoutPanel tlpFields;
        private TextBox[] textBoxes;
        private Label lblCountry;
        private ComboBox cmbCountry;

        public OrderAddressEditControl()
        {
            tlpFields = new TableLayoutPanel();
            tlpFields.Dock = DockStyle.Fill;
            tlpFields.AutoScroll = true;
            // Controls are added in label-then-box pairs, so each pair fills one row: the label in
            // the fixed 110-pixel column and the box in the stretching one.
            tlpFields.ColumnCount = 2;
            tlpFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            tlpFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            textBoxes = new TextBox[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                Label label = new Label();
                label.Dock = DockStyle.Fill;
                label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                label.Text = getText(fields[i]);
                TextBox textBox = new TextBox();
                textBox.Dock = DockStyle.Fill;
                // The Tag holds the property name; SetAddress and textBox_TextChanged both use it
                // to find the Address property.
                textBox.Tag = fields[i];
                textBox.TextChanged += textBox_TextChanged;
                textBoxes[i] = textBox;
                tlpFields.Controls.Add(label);
                tlpFields.Controls.Add(textBox);
            }
            lblCountry = new Label();
            lblCountry.Dock = DockStyle.Fill;
            lblCountry.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblCountry.Text = getText("Country");
            cmbCountry = new ComboBox();
            cmbCountry.Dock = DockStyle.Fill;
            cmbCountry.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbCountry.SelectedIndexChanged += cmbCountry_SelectedIndexChanged;
            tlpFields.Controls.Add(lblCountry);
            tlpFields.Controls.Add(cmbCountry);
            Controls.Add(tlpFields);
        }

        private static string getText(string field)
        {
            // With no infrastructure the bare name is shown; otherwise "FirstName" is looked up as
            // "OrderAddressEditControl.FirstName".
            if (InstanceInfo.Infrastructure == null)
                return field;
            return InstanceInfo.Infrastructure.LanguageManager.GetString("OrderAddressEditControl." + field);
        }

        /// <summary>
        /// Shows the address (null empties the fields); later edits go to it.
        /// </summary>
        public void SetAddress(Address address)
        {
            _address = address;
            _loading = true;
            try
            {
                foreach (TextBox textBox in textBoxes)
                {
                    PropertyInfo property = typeof(Address).GetProperty((string)textBox.Tag);
                    // Convert.ToString turns a null property value into an empty string.
                    textBox.Text = address != null ? Convert.ToString(property.GetValue(address, null)) : string.Empty;
                }
                // The country list is loaded only on the first call made while infrastructure is
                // available; later calls reuse it.
                if (cmbCountry.Items.Count == 0 && InstanceInfo.Infrastructure != null)
                {
                    CountryCollection countries = InstanceInfo.Infrastructure.BusinessCore.GetCountries();
                    for (int i = 0; i < countries.Count; i++)
                        cmbCountry.Items.Add(countries[i]);
                }
                // Clearing first leaves nothing selected when the address has no country or its
                // country is not in the list; matching uses IDCountry because the list holds
                // separate objects from GetCountries.
                cmbCountry.SelectedIndex = -1;
                if (address != null && address.Country != null)
                    for (int i = 0; i < cmbCountry.Items.Count; i++)
                        if (((Country)cmbCountry.Items[i]).IDCountry == address.Country.IDCountry)
                            cmbCountry.SelectedIndex = i;
            }
            finally
            {
                _loading = false;
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (_loading || _address == null)
                return;
            TextBox textBox = (TextBox)sender;
            // Every keystroke is written straight into the address, with no validation and no way
            // to cancel.
            typeof(Address).GetProperty((string)textBox.Tag).SetValue(_address, textBox.Text, null);
            onDataChanged();
        }

        private void cmbCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A cleared selection is ignored, so this handler never sets Country to null.
            if (_loading || _address == null || cmbCountry.SelectedItem == null)
                return;
            _address.Country = (Country)cmbCountry.SelectedItem;
            onDataChanged();
        }

        private void onDataChanged()
        {
            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }
    }
}
