/*
 * Implements the item editor a master edit form hosts for one VAT rate: a description box and a
 * grid with one row per country holding its rate. The MasterEditForm setter must run first,
 * because it supplies the infrastructure every text and data lookup uses. ActualItem must be set
 * before IndexChanged, which loads the item into the controls. User edits are written straight
 * into the item and reported through DataChanged. UpdateObject optionally asks before saving,
 * requires a description, and on a version conflict lets the user save again without the version
 * check.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Editor of one VAT rate: its description and its rate in percent for each country.
    /// </summary>
    public class VATRatesCodebookEdit : UserControl, IMasterEditControl
    {
        private DesignerInfrastructure infrastructure;
        private IMasterEditForm masterEditForm;
        private EditorModes editorMode;
        private BaseBusinessObject actualItem;
        private bool dataChanged;
        /// <summary>
        /// A counter rather than a flag, so nested loads stay locked until the outermost one ends.
        /// While it is above zero, the change handlers ignore updates to the controls.
        /// </summary>
        private int eventsLocked;
        /// <summary>
        /// Countries are read on the first UpdateGUIData and reused for every later item.
        /// </summary>
        private CountryCollection countries;

        private Label lblDescription;
        private TextBox tbDescription;
        private DataGridView dgRates;

        public VATRatesCodebookEdit()
        {
            lblDescription = new Label();
            lblDescription.AutoSize = true;
            lblDescription.Location = new Point(8, 11);
            tbDescription = new TextBox();
            tbDescription.SetBounds(120, 8, 292, 20);
            tbDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbDescription.TextChanged += tbDescription_TextChanged;

            dgRates = new DataGridView();
            dgRates.SetBounds(8, 36, 404, 256);
            dgRates.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgRates.AllowUserToAddRows = false;
            dgRates.AllowUserToDeleteRows = false;
            dgRates.RowHeadersVisible = false;
            dgRates.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            DataGridViewTextBoxColumn colCountry = new DataGridViewTextBoxColumn();
            // Only the rate column is editable, which is why the cell handlers act on column 1
            // only.
            colCountry.ReadOnly = true;
            DataGridViewTextBoxColumn colRate = new DataGridViewTextBoxColumn();
            colRate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgRates.Columns.AddRange(new DataGridViewColumn[] { colCountry, colRate });
            // Validation rejects non-numeric text before CellValueChanged parses it.
            dgRates.CellValidating += dgRates_CellValidating;
            dgRates.CellValueChanged += dgRates_CellValueChanged;

            Controls.AddRange(new Control[] { lblDescription, tbDescription, dgRates });
            Size = new Size(420, 300);
        }

        public VATRate ActualItemObject
        {
            get { return actualItem as VATRate; }
        }

        private bool IsEventsLocked()
        {
            return eventsLocked > 0;
        }

        private void UpdateTexts()
        {
            lblDescription.Text = getText("lblDescription", "Description");
            dgRates.Columns[0].HeaderText = getText("colCountry", "Country");
            dgRates.Columns[1].HeaderText = getText("colRate", "Rate (%)");
        }

        private string getText(string key, string defaultText)
        {
            string text = infrastructure.LanguageManager.GetString("Normal", "VATRatesCodebookEdit." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        /// <summary>
        /// Linear search of the item's country rates by IDCountry. Null means the country has no
        /// rate yet.
        /// </summary>
        private CountryVATRate findRate(Country country)
        {
            for (int i = 0; i < ActualItemObject.CountryVATRates.Count; i++)
            {
                CountryVATRate rate = (CountryVATRate)ActualItemObject.CountryVATRates[i];
                if (rate.IDCountry == country.IDCountry)
                    return rate;
            }
            return null;
        }

        public void UpdateGUIData()
        {
            // The lock keeps the handlers from writing these loaded values back into the item or
            // marking it changed.
            eventsLocked++;
            try
            {
                tbDescription.Text = ActualItemObject.Description;
                dgRates.Rows.Clear();
                if (countries == null)
                    countries = infrastructure.BusinessCore.GetCountries();
                for (int i = 0; i < countries.Count; i++)
                {
                    Country country = (Country)countries[i];
                    CountryVATRate rate = findRate(country);
                    // A missing rate, or one equal to int.MinValue, shows as an empty cell. Any
                    // other rate is formatted in the current culture, so 21 shows as "21".
                    int row = dgRates.Rows.Add(country.Name, rate == null || rate.Rate == int.MinValue ? string.Empty : rate.Rate.ToString(CultureInfo.CurrentCulture));
                    // The Country goes in the row's Tag so the value-changed handler knows which
                    // country an edited row belongs to.
                    dgRates.Rows[row].Tag = country;
                }
            }
            finally
            {
                eventsLocked--;
            }
        }

        private void tbDescription_TextChanged(object sender, EventArgs e)
        {
            // Changes are ignored during loading and before any item is assigned.
            if (IsEventsLocked() || actualItem == null)
                return;
            ActualItemObject.Description = tbDescription.Text;
            DataChanged();
        }

        private void dgRates_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            double value;
            string text = Convert.ToString(e.FormattedValue).Trim();
            // Only the rate column is checked. Empty text is allowed and later clears the rate;
            // any other text must parse as a number in the current culture, or the cell stays in
            // edit mode.
            if (e.ColumnIndex == 1 && text != string.Empty && !double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
                e.Cancel = true;
        }

        private void dgRates_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (IsEventsLocked() || actualItem == null || e.RowIndex < 0 || e.ColumnIndex != 1)
                return;
            try
            {
                Country country = (Country)dgRates.Rows[e.RowIndex].Tag;
                string text = Convert.ToString(dgRates.Rows[e.RowIndex].Cells[1].Value).Trim();
                CountryVATRate rate = findRate(country);
                // A country with no rate gets one added to the item on its first edit.
                if (rate == null)
                    rate = ActualItemObject.AddVatRateForCountry(country);
                // Empty text stores int.MinValue, which UpdateGUIData shows as empty. In a culture
                // with a decimal comma, "15,5" stores 15.5.
                rate.Rate = text == string.Empty ? int.MinValue : double.Parse(text, NumberStyles.Number, CultureInfo.CurrentCulture);
                DataChanged();
            }
            catch (Exception ex)
            {
                // A failure is logged with the infrastructure instead of propagating out of the
                // grid event.
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        #region IMasterEditControl Members

        public BaseBusinessObject ActualItem
        {
            get { return actualItem; }
            set { actualItem = value; }
        }

        public UserControl ClientUserControl
        {
            get { return this; }
        }

        public EditorModes EditorMode
        {
            set { editorMode = value; }
        }

        public IMasterEditForm MasterEditForm
        {
            set
            {
                masterEditForm = value;
                // The infrastructure comes from the form's codebook here. getText and every later
                // lookup depend on this setter having run.
                infrastructure = ((BaseCodebook)value.objCodebook).Infrastructure;
                UpdateTexts();
            }
        }

        public string CurrentWindowText
        {
            // TaskBarTextFormat receives the description as its first argument and the codebook
            // caption as its second.
            get { return actualItem == null ? string.Empty : String.Format(masterEditForm.TaskBarTextFormat, ActualItemObject.Description, ((BaseCodebook)masterEditForm.objCodebook).ModalWindowCaption); }
        }

        public bool IsDataChanged
        {
            get { return dataChanged; }
        }

        public BaseBusinessObject CreateNewItem()
        {
            return new VATRate(infrastructure.BusinessCore);
        }

        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            // The item passes through unchanged.
            return item;
        }

        public void IndexChanged()
        {
            UpdateGUIData();
            // Cleared after loading, since loading the item is not a user change.
            dataChanged = false;
        }

        public void DataChanged()
        {
            dataChanged = true;
            // While locked, only the local flag is set, so the form is notified of user edits
            // only.
            if (!IsEventsLocked() && masterEditForm != null)
                masterEditForm.DataChanged();
        }

        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            // Commits a cell still being edited so its value reaches the item before the checks
            // and the save.
            dgRates.EndEdit();
            // With showMessage set, a changed item is saved only when the user answers Yes. No
            // returns true without saving.
            if (showMessage && dataChanged)
            {
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(69), infrastructure.LanguageManager.GetString(68),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.No)
                    return true;
            }
            // A blank description stops the save: focus moves to the box and false is returned.
            if (ActualItemObject.Description.Trim() == string.Empty)
            {
                tbDescription.Focus();
                return false;
            }
            try
            {
                actualItem.Save(checkVersion);
                // The flag is cleared only after a successful save.
                dataChanged = false;
                return true;
            }
            catch (EObjectOldVersion)
            {
                // On a version conflict, Yes saves again with checkVersion false. No reloads the
                // item through the form and returns false.
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(204), infrastructure.LanguageManager.GetString(205), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    return UpdateObject(showMessage, false);
                masterEditForm.RefreshActualItem();
                return false;
            }
        }

        public void FocusDefaultControl()
        {
            tbDescription.Focus();
        }

        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            // Always true; nothing in the collection is changed here.
            return true;
        }

        public void ActiveLanguageChanged()
        {
        }

        public void DefaultCurrencyChanged()
        {
        }

        public void BeforeMasterFormClosing()
        {
            // Commits a pending cell edit so its value reaches the item before the form closes.
            dgRates.EndEdit();
        }

        public void MasterFormClosing()
        {
        }

        #endregion
    }
}
