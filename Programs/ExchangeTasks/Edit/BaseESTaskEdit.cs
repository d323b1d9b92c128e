/*
 * Builds an editor panel in code with an import column and an export column of agenda check boxes,
 * a mode list and two import-only options, and maps it onto the task through ESTaskData.
 * showValues decodes the task into the controls, and acceptValues encodes the controls back into
 * the task. updateEnabled leaves only the chosen direction's controls usable, and only one of
 * Catalog and Store at a time. UpdateGUI replaces the captions by key and by list index, leaving
 * the checked states and the selection alone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Editor úlohy výměny s ekonomickým systémem (Money S3, Pohoda, Universal XML; Money S5/Sx
    /// z něj dědí): směr, agendy, rozsah (vše/změny), 1:1 a soubory, uložené jako ESTaskData.
    /// </summary>
    public class BaseESTaskEdit : BaseTaskEdit
    {
        protected RadioButton rbImport;
        protected RadioButton rbExport;
        protected CheckBox checkImportCatalogue;
        protected CheckBox checkImportStore;
        protected CheckBox checkImportOrders;
        protected CheckBox checkImportCustomers;
        protected CheckBox checkExportOrders;
        protected CheckBox checkExportCustomers;
        protected ComboBox comboMode;
        protected CheckBox checkMirror;
        protected CheckBox checkWithFiles;

        /// <summary>
        /// addRadio and addCheck attach control_Changed before any value is set, so setting
        /// rbImport.Checked to true below already raises it.
        /// </summary>
        public BaseESTaskEdit()
        {
            rbImport = addRadio("rbImport", 16, 36);
            checkImportCatalogue = addCheck("checkImportCatalogue", 36, 58);
            checkImportStore = addCheck("checkImportStore", 36, 80);
            checkImportOrders = addCheck("checkImportOrders", 36, 102);
            checkImportCustomers = addCheck("checkImportCustomers", 36, 124);
            rbExport = addRadio("rbExport", 196, 36);
            checkExportOrders = addCheck("checkExportOrders", 216, 58);
            checkExportCustomers = addCheck("checkExportCustomers", 216, 80);

            // Item 0 is changes and item 1 is all. showValues, acceptValues and UpdateGUI all rely
            // on these indexes, so the order of the items must stay as it is.
            comboMode = new ComboBox();
            comboMode.Name = "comboMode";
            comboMode.DropDownStyle = ComboBoxStyle.DropDownList;
            comboMode.Location = new Point(16, 154);
            comboMode.Size = new Size(120, 21);
            comboMode.Items.AddRange(new object[] { "změny", "vše" });
            comboMode.SelectedIndexChanged += control_Changed;
            Controls.Add(comboMode);
            checkMirror = addCheck("checkMirror", 146, 156);
            checkWithFiles = addCheck("checkWithFiles", 146, 178);
            Size = new Size(380, 205);

            rbImport.Checked = true;
            // Only rbImport gets the direction handler. Both radios sit in this panel's Controls,
            // so checking rbExport unchecks rbImport and fires its CheckedChanged as well.
            rbImport.CheckedChanged += direction_CheckedChanged;
            checkImportCatalogue.CheckedChanged += catalogStore_CheckedChanged;
            checkImportStore.CheckedChanged += catalogStore_CheckedChanged;
            // The direction handler was attached only after rbImport was checked, so this call
            // sets the first enabled state: import column on, export column off.
            updateEnabled();
        }

        private RadioButton addRadio(string name, int x, int y)
        {
            RadioButton rb = new RadioButton();
            rb.Name = name;
            rb.AutoSize = true;
            rb.Location = new Point(x, y);
            rb.CheckedChanged += control_Changed;
            Controls.Add(rb);
            return rb;
        }

        private CheckBox addCheck(string name, int x, int y)
        {
            CheckBox cb = new CheckBox();
            cb.Name = name;
            cb.AutoSize = true;
            cb.Location = new Point(x, y);
            cb.CheckedChanged += control_Changed;
            Controls.Add(cb);
            return cb;
        }

        protected override void UpdateGUI()
        {
            lblTaskTitle.Text = getText("lblTaskTitle", String.Empty);
            rbImport.Text = getText("rbImport", "Import z ES");
            rbExport.Text = getText("rbExport", "Export do ES");
            checkImportCatalogue.Text = getText("checkImportCatalogue", "Katalog");
            checkImportStore.Text = getText("checkImportStore", "Jen stav skladu");
            checkImportOrders.Text = getText("checkImportOrders", "Objednávky");
            checkImportCustomers.Text = getText("checkImportCustomers", "Zákazníky");
            checkExportOrders.Text = getText("checkExportOrders", "Objednávky");
            checkExportCustomers.Text = getText("checkExportCustomers", "Zákazníky");
            checkMirror.Text = getText("CheckMirror", "1 : 1 (odstranit nadbytečná data)");
            checkWithFiles.Text = getText("CheckWithFiles", "se soubory");
            comboMode.Items[0] = getText("ModeChanges", "změny");
            comboMode.Items[1] = getText("ModeAll", "vše");
        }

        /// <summary>
        /// Agenda flags are shown only in the column of the stored direction. For example, a task
        /// stored as export with Orders set checks checkExportOrders and leaves checkImportOrders
        /// clear, and Catalog and Store are never checked for an export task.
        /// </summary>
        protected override void showValues()
        {
            ESTaskData data = new ESTaskData(Task);
            rbImport.Checked = data.Import;
            rbExport.Checked = data.Export;
            checkImportCatalogue.Checked = data.Import && data.Catalog;
            checkImportStore.Checked = data.Import && data.Store;
            checkImportOrders.Checked = data.Import && data.Orders;
            checkImportCustomers.Checked = data.Import && data.Customers;
            checkExportOrders.Checked = data.Export && data.Orders;
            checkExportCustomers.Checked = data.Export && data.Customers;
            comboMode.SelectedIndex = data.ModeIsAll ? 1 : 0;
            checkMirror.Checked = data.Mirror;
            checkWithFiles.Checked = data.WithFiles;
            updateEnabled();
        }

        /// <summary>
        /// Every field is assigned after the task is parsed, so nothing of the parsed state
        /// survives. For example, export with checkExportOrders checked and checkImportCatalogue
        /// still checked from before gives Catalog false and Orders true, so Save writes Num1 as 1
        /// and Str1 as "Orders". Mirror and WithFiles are saved from their check state even while
        /// they are disabled for export.
        /// </summary>
        protected override void acceptValues()
        {
            ESTaskData data = new ESTaskData(Task);
            data.Import = rbImport.Checked;
            data.Export = rbExport.Checked;
            data.Catalog = data.Import && checkImportCatalogue.Checked;
            data.Store = data.Import && checkImportStore.Checked;
            data.Orders = data.Import ? checkImportOrders.Checked : checkExportOrders.Checked;
            data.Customers = data.Import ? checkImportCustomers.Checked : checkExportCustomers.Checked;
            data.ModeIsAll = comboMode.SelectedIndex == 1;
            data.Mirror = checkMirror.Checked;
            data.WithFiles = checkWithFiles.Checked;
            data.Save(Task);
        }

        /// <summary>
        /// Catalog and Store exclude each other through enabling: checking Catalog disables Store
        /// and the reverse. With neither checked, both are enabled during import.
        /// </summary>
        private void updateEnabled()
        {
            bool import = rbImport.Checked;
            checkImportCatalogue.Enabled = import && !checkImportStore.Checked;
            checkImportStore.Enabled = import && !checkImportCatalogue.Checked;
            checkImportOrders.Enabled = import;
            checkImportCustomers.Enabled = import;
            checkExportOrders.Enabled = !import;
            checkExportCustomers.Enabled = !import;
            checkMirror.Enabled = import;
            checkWithFiles.Enabled = import;
        }

        private void direction_CheckedChanged(object sender, EventArgs e)
        {
            updateEnabled();
        }

        private void catalogStore_CheckedChanged(object sender, EventArgs e)
        {
            updateEnabled();
        }
    }
}
