/*
 * Wizard page that collects special conditions for a product import and writes them into the
 * ImportData's SpecialConds. The add helpers stack the controls top-down, each one advancing
 * nextTop, so creation order is screen order. Three radio buttons pick the placement mode, and
 * updateEnabled enables only the controls that mode uses. The level buttons open the Categories
 * module's selector and keep the chosen Level in a field. LoadConfig must run before ValidateForm
 * or FillData, since FillData writes into the ImportData it stores. ValidateForm refuses a mode
 * whose levels are missing and otherwise calls FillData.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Wizard page of a product import with special conditions: where imported products are
    /// placed (no change, a department and a categorization, or one category), whether only new
    /// products are placed and old placements dropped, the supplier and whether the end prices
    /// are kept. The choices go to the import's SpecialConds.
    /// </summary>
    public class ProductImport : UserControl, IWizzardItem
    {
        /// <summary>
        /// Written to SpecialConds.LevelImportFile.
        /// </summary>
        private const string PRODUCT = "PRODUCT";

        /// <summary>
        /// Set by LoadConfig; it stays null when the passed object is not an ImportData, and
        /// FillData dereferences it.
        /// </summary>
        private ImportData data;
        private RadioButton rbNoLevels;
        private RadioButton rbDepartment;
        private RadioButton rbOneLevel;
        private Button btnDepartment;
        private Button btnCategorization;
        private Button btnCategory;
        private CheckBox cbOnlyNew;
        private CheckBox cbDropInLevels;
        private ComboBox cbSupplier;
        private CheckBox cbWriteSupplier;
        private CheckBox cbPreserveEndPrices;
        /// <summary>
        /// Last pick from the category selector; null until chosen, and kept when the user switches
        /// mode.
        /// </summary>
        private Level department;
        private Level categorization;
        private Level category;
        /// <summary>
        /// Y position of the next control: radios and checks add 24, level buttons and the supplier
        /// row add 28.
        /// </summary>
        private int nextTop = 12;

        public ProductImport()
        {
            rbNoLevels = addRadio("rbNoLevels", "Neměnit zařazení produktů");
            rbNoLevels.Checked = true;
            rbDepartment = addRadio("rbDepartment", "Zařadit do oddělení a kategorizace");
            btnDepartment = addLevelButton("btnDepartment");
            btnCategorization = addLevelButton("btnCategorization");
            rbOneLevel = addRadio("rbOneLevel", "Zařadit do jedné kategorie");
            btnCategory = addLevelButton("btnCategory");
            cbOnlyNew = addCheck("cbOnlyNew", "Zařazovat jen nové produkty");
            cbDropInLevels = addCheck("cbDropInLevels", "Zrušit dosavadní zařazení");

            Label lblSupplier = new Label();
            lblSupplier.Text = getText("lblSupplier", "Dodavatel");
            lblSupplier.SetBounds(12, nextTop + 3, 120, 20);
            cbSupplier = new ComboBox();
            cbSupplier.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSupplier.SetBounds(140, nextTop, 250, 21);
            Controls.Add(lblSupplier);
            Controls.Add(cbSupplier);
            nextTop += 28;
            cbWriteSupplier = addCheck("cbWriteSupplier", "Zapsat dodavatele do produktů");
            cbPreserveEndPrices = addCheck("cbPreserveEndPrices", "Zachovat koncové ceny");

            // Each radio re-runs updateEnabled, so the enabled state follows whichever mode ends
            // up checked.
            rbNoLevels.CheckedChanged += delegate { updateEnabled(); };
            rbDepartment.CheckedChanged += delegate { updateEnabled(); };
            rbOneLevel.CheckedChanged += delegate { updateEnabled(); };
            btnDepartment.Click += delegate { department = selectLevel(department, btnDepartment); };
            btnCategorization.Click += delegate { categorization = selectLevel(categorization, btnCategorization); };
            btnCategory.Click += delegate { category = selectLevel(category, btnCategory); };
            // Buttons start with "..." after their caption until a level is chosen.
            showLevel(btnDepartment, null);
            showLevel(btnCategorization, null);
            showLevel(btnCategory, null);
            // Initial run disables all level buttons and both placement checks, because rbNoLevels
            // starts checked.
            updateEnabled();
        }

        private RadioButton addRadio(string name, string caption)
        {
            RadioButton radio = new RadioButton();
            radio.Name = name;
            radio.Text = getText(name, caption);
            radio.SetBounds(12, nextTop, 380, 20);
            Controls.Add(radio);
            nextTop += 24;
            return radio;
        }

        private CheckBox addCheck(string name, string caption)
        {
            CheckBox check = new CheckBox();
            check.Name = name;
            check.Text = getText(name, caption);
            check.SetBounds(12, nextTop, 380, 20);
            Controls.Add(check);
            nextTop += 24;
            return check;
        }

        private Button addLevelButton(string name)
        {
            Button button = new Button();
            button.Name = name;
            button.TextAlign = ContentAlignment.MiddleLeft;
            button.SetBounds(32, nextTop, 358, 23);
            Controls.Add(button);
            nextTop += 28;
            return button;
        }

        private string getText(string key, string defaultText)
        {
            if (InstanceInfo.Infrastructure == null)
                return defaultText;
            // Looks up "ProductImport." plus the key in the "Normal" group; a null Infrastructure
            // or an empty result falls back to the built-in caption, so the page can be built
            // without a running instance.
            string text = InstanceInfo.Infrastructure.LanguageManager.GetString("Normal", "ProductImport." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        private void showLevel(Button button, Level level)
        {
            // The fallback caption is chosen by button identity, while the lookup uses the
            // button's Name.
            string caption = getText(button.Name, button == btnDepartment ? "Oddělení" : button == btnCategorization ? "Kategorizace" : "Kategorie");
            button.Text = caption + ": " + (level != null ? level.Name : "...");
        }

        private Level selectLevel(Level current, Button button)
        {
            // The cast fails if the module call returns anything other than an ICategorySelector.
            ICategorySelector selector = (ICategorySelector)InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Categories", "GetCategorySelect");
            Level selected = selector.ShowDialog(ParentForm, current, null);
            // Cancelling the selector keeps the previous level and the button text.
            if (selected == null)
                return current;
            showLevel(button, selected);
            return selected;
        }

        private void updateEnabled()
        {
            // Example: with rbOneLevel checked, the department and categorization buttons are
            // disabled, the category button is enabled, and both placement checks are enabled.
            btnDepartment.Enabled = btnCategorization.Enabled = rbDepartment.Checked;
            btnCategory.Enabled = rbOneLevel.Checked;
            cbOnlyNew.Enabled = cbDropInLevels.Enabled = !rbNoLevels.Checked;
        }

        public void LoadConfig(IExchangeData ExchangeData)
        {
            data = ExchangeData as ImportData;
            // The list is filled only on the first call, so later calls keep the user's pick; the
            // empty first entry means no supplier.
            if (cbSupplier.Items.Count == 0)
            {
                cbSupplier.Items.Add(String.Empty);
                SupplierCollection suppliers = InstanceInfo.Infrastructure.BusinessCore.GetSuppliers();
                for (int i = 0; i < suppliers.Count; i++)
                    cbSupplier.Items.Add(suppliers[i]);
                cbSupplier.DisplayMember = "Name";
                cbSupplier.SelectedIndex = 0;
            }
        }

        public bool ValidateForm()
        {
            // Only the chosen mode's levels are required; levels picked under another mode are
            // ignored.
            if ((rbDepartment.Checked && (department == null || categorization == null)) || (rbOneLevel.Checked && category == null))
            {
                GUI.Dialogs.StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(267), getText("msgLevelMissing", "Vyberte kategorii."),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // FillData runs only after this check, which ensures the levels it dereferences are
            // set.
            FillData();
            return true;
        }

        public void FillData()
        {
            // An existing SpecialConds is reused, so fields not written here keep earlier values;
            // in mode 1, Category is left untouched.
            if (data.SpecialConds == null)
                data.SpecialConds = new SpecialImportSettings();
            SpecialImportSettings conds = data.SpecialConds;
            conds.LevelImportFile = PRODUCT;
            // 0 keeps placements unchanged, 1 uses department and categorization, 2 uses one
            // category.
            conds.SpecialWay = rbDepartment.Checked ? 1 : (rbOneLevel.Checked ? 2 : 0);
            if (rbDepartment.Checked)
            {
                conds.Department = department.PrimaryKey;
                conds.Categorization = categorization.PrimaryKey;
            }
            if (rbOneLevel.Checked)
                conds.Category = category.PrimaryKey;
            conds.OnlyNew = cbOnlyNew.Checked;
            conds.DropInLevels = cbDropInLevels.Checked;
            Supplier supplier = cbSupplier.SelectedItem as Supplier;
            // The empty first entry is not a Supplier, so it gives a null ID and turns off
            // WriteSupplierToProduct even when its box is checked.
            conds.SupplierTextID = supplier != null ? supplier.UniqueID : null;
            conds.WriteSupplierToProduct = supplier != null && cbWriteSupplier.Checked;
            conds.PreserveEndPrices = cbPreserveEndPrices.Checked;
        }

        public bool CancelAction()
        {
            // Cancelling is always allowed.
            return true;
        }
    }
}
