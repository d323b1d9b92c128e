using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// Detail of the EET record chosen in the list of all transfers; null empties it.
    /// </summary>
    public class TransferDetailControl : UserControl
    {
        private AVPropertyGrid grid = new AVPropertyGrid();

        public TransferDetailControl()
        {
            grid.Dock = DockStyle.Fill;
            Controls.Add(grid);
        }

        public void Show(EetTransferRecord record)
        {
            grid.BeginUpdate();
            try
            {
                grid.DeleteItems();
                if (record == null)
                    return;
                grid.AddHeader("Header", string.Format("{0} {1}", getText("Header", "Hlášení"), record.TransferDocId), true, 0);
                addRow("OrderDocumentNumber", "Objednávka", record.OrderDocumentNumber);
                addRow("State", "Stav", record.State.ToString());
                addRow("TransferType", "Typ", record.TransferType.ToString());
                addRow("TransferDate", "Datum tržby", record.TransferDate.ToString("G"));
                addRow("SendOn", "Odesláno", record.SendOn.ToString("G"));
                addRow("PaidAmount", "Částka", record.PaidAmount.ToString("N2"));
                addRow("FIK", "FIK", record.FIK);
                addRow("BKP", "BKP", record.BKP);
                addRow("PKP", "PKP", record.PKP);
                addRow("Errors", "Chyby", record.Errors);
                addRow("Warnings", "Varování", record.Warnings);
                addRow("InsertedBy", "Vložil", record.InsertedBy);
                addRow("Remark", "Poznámka", record.Remark);
            }
            finally
            {
                grid.EndUpdate();
            }
        }

        private void addRow(string key, string defCaption, string value)
        {
            grid.AddStringPropertyItemReadOnly(key, getText(key, defCaption), value ?? string.Empty, false, false, 0);
        }

        private static string getText(string key, string defValue)
        {
            string text = InstanceInfo.Infrastructure.LanguageManager.GetString("EETSettingsModule.TransferDetail." + key);
            return string.IsNullOrEmpty(text) ? defValue : text;
        }
    }
}
