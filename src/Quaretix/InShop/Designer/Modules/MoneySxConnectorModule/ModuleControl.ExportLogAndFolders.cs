/*
 * Builds the two-row data table behind the export log settings and turns the image and attachment
 * folder pickers on and off. The table's columns must be added by setColumnsExportLogSettingsMask
 * before fillExportLogSettingsMask runs, because the fill writes to those columns by name. Each
 * image check box change re-evaluates all three folder boxes at once. Every browse button then
 * fills its matching box from one shared folder dialog.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing.Text;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.DataConvertorWizard;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.WizardPages;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule {
    public partial class ModuleControl : UserControl {
        /// <summary>
        /// Adds two rows: one with ExportLogUse true and no path, and one with ExportLogUse false
        /// and an empty path. AcceptChanges marks both rows Unchanged, so they are not reported as
        /// pending edits.
        /// </summary>
        private void fillExportLogSettingsMask(DataTable dataTable) {
            DataRow row = dataTable.NewRow();
            // The values are set before Rows.Add. That order is what lets the read-only SelectLog
            // column take a value at all.
            row["ExportLogUse"] = true;
            row["SelectLog"] = InstanceInfo.Infrastructure.LanguageManager.GetString(4523);
            dataTable.Rows.Add(row);

            row = dataTable.NewRow();
            row["ExportLogUse"] = false;
            row["SelectLog"] = InstanceInfo.Infrastructure.LanguageManager.GetString(4524);
            row["ExportLogPath"] = string.Empty;
            dataTable.Rows.Add(row);

            dataTable.AcceptChanges();
        }
        /// <summary>
        /// Once a row is in the table, SelectLog cannot be edited. ExportLogPath rejects strings
        /// longer than 255 characters.
        /// </summary>
        private void setColumnsExportLogSettingsMask(DataTable dataTable) {
            dataTable.Columns.Add("SelectLog", typeof(String));
            dataTable.Columns["SelectLog"].Caption = InstanceInfo.Infrastructure.LanguageManager.GetString(3653);
            dataTable.Columns["SelectLog"].ReadOnly = true;

            dataTable.Columns.Add("ExportLogUse", typeof(Boolean));
            dataTable.Columns["ExportLogUse"].Caption = string.Empty;

            dataTable.Columns.Add("ExportLogPath", typeof(String));
            dataTable.Columns["ExportLogPath"].Caption = InstanceInfo.Infrastructure.LanguageManager.GetString(5155);
            dataTable.Columns["ExportLogPath"].MaxLength = 255;
        }

        /// <summary>
        /// The folder box and its browse button are usable only while one of the check boxes that
        /// import from that folder is checked.
        /// </summary>
        private void SetAccessFolderBtn(CheckBox[] checkBoxes, TextBox folderBox, Button browseButton)
        {
            // An empty array leaves this false, so the box and button are disabled.
            bool enabled = false;
            foreach (CheckBox checkBox in checkBoxes)
                enabled |= checkBox.Checked;
            folderBox.Enabled = enabled;
            browseButton.Enabled = enabled;
        }

        private void chbImage_CheckedChanged(object sender, EventArgs e)
        {
            // The database product folder is shared by the image and attachment boxes. Either box
            // keeps that folder enabled.
            SetAccessFolderBtn(new[] { chbImageCategory }, txtImageCategoryFolder, btnImageCategoryFolder);
            SetAccessFolderBtn(new[] { chbImageProduct }, txtImageProductFolder, btnImageProductFolder);
            SetAccessFolderBtn(new[] { chbImageDBProduct, chbAttachmentDBProduct }, txtDBProductFolder, btnDBProductFolder);
            // Prioritizing database images only makes sense while those images are imported.
            chbPrioritizeImageFromDB.Enabled = chbImageDBProduct.Checked;
            SaveEnable();
        }

        /// <summary>
        /// Each browse button fills the folder box placed before it.
        /// </summary>
        private void btnFolder_Click(object sender, EventArgs e)
        {
            // Any sender other than the first two buttons maps to the database product folder box.
            TextBox folderBox = sender == btnImageCategoryFolder ? txtImageCategoryFolder
                : sender == btnImageProductFolder ? txtImageProductFolder : txtDBProductFolder;
            // The dialog opens at the folder already typed. Cancelling leaves the box unchanged.
            fbdStylesheetLocation.SelectedPath = folderBox.Text;
            if (fbdStylesheetLocation.ShowDialog(this) == DialogResult.OK)
                folderBox.Text = fbdStylesheetLocation.SelectedPath;
        }
    }
}
