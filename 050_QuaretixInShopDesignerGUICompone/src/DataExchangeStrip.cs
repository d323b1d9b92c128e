using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tool strip drop-down that starts the data exchange with the shop for one sync type (send
    /// or download, changes or all) through the Exchange module, like the codebooks' sync menu.
    /// </summary>
    public class DataExchangeStrip : ToolStripDropDownButton
    {
        /// <summary>
        /// Which exchange actions the strip offers and for which sync category (e.g. "CATALOGUE").
        /// </summary>
        public struct SyncStructure
        {
            public bool SyncEnabled;
            public bool UploadChanges;
            public bool UploadAll;
            public bool DownloadChanges;
            public bool DownloadAll;
            public string SyncType;
        }

        private SyncStructure syncStructure;
        private ToolStripMenuItem tsSync, tsSendChanges, tsSendAll, tsDownloadChanges, tsDownloadAll;

        /// <summary>
        /// Raised before every exchange the strip starts; a handler can save data or change the
        /// sync type.
        /// </summary>
        public event EventHandler BeforeAction;

        public DataExchangeStrip()
        {
            Text = "Synchronizace dat";
            tsSync = item("Odeslat a přijmout změny", false, 0);
            tsSendChanges = item("Odeslat změny na server", false, 1);
            tsSendAll = item("Odeslat vše na server", true, 1);
            tsDownloadChanges = item("Stáhnout změny ze serveru", false, 2);
            tsDownloadAll = item("Stáhnout vše ze serveru", true, 2);
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        private ToolStripMenuItem item(string text, bool all, int method)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
            menuItem.ToolTipText = text;
            menuItem.Click += delegate { runExchange(all, method); };
            return menuItem;
        }

        public void LoadStrips(SyncStructure structure)
        {
            syncStructure = structure;
            DropDownItems.Clear();
            if (structure.SyncEnabled) DropDownItems.Add(tsSync);
            if (structure.UploadChanges) DropDownItems.Add(tsSendChanges);
            if (structure.UploadAll) DropDownItems.Add(tsSendAll);
            if (structure.DownloadChanges) DropDownItems.Add(tsDownloadChanges);
            if (structure.DownloadAll) DropDownItems.Add(tsDownloadAll);
            Visible = DropDownItems.Count > 0;
        }

        /// <summary>
        /// Sync categories of the next exchange, separated by semicolons.
        /// </summary>
        public void SetSyncType(string syncType)
        {
            syncStructure.SyncType = syncType;
        }

        /// <summary>
        /// method: 0 send and receive, 1 send, 2 download.
        /// </summary>
        private void runExchange(bool all, int method)
        {
            if (BeforeAction != null)
                BeforeAction(this, EventArgs.Empty);
            if (Infrastructure == null) return;
            Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend", syncStructure.SyncType, all, method);
        }
    }
}
