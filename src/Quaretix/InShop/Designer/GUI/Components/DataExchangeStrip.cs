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

        private DesignerInfrastructure infrastructure;

        public DataExchangeStrip()
        {
            tsSync = item("tsSync", false, 0);
            tsSendChanges = item("tsSendChanges", false, 1);
            tsSendAll = item("tsSendAll", true, 1);
            tsDownloadChanges = item("tsDownloadChanges", false, 2);
            tsDownloadAll = item("tsDownloadAll", true, 2);
        }

        /// <summary>
        /// Its language pack gives the strip's texts, again when the user chooses another language.
        /// </summary>
        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set
            {
                if (infrastructure != null)
                    infrastructure.LanguageManager.OnLanguageChanged -= languageManager_OnLanguageChanged;
                infrastructure = value;
                if (infrastructure == null)
                    return;
                infrastructure.LanguageManager.OnLanguageChanged += languageManager_OnLanguageChanged;
                localize();
            }
        }

        private ToolStripMenuItem item(string name, bool all, int method)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem();
            menuItem.Name = name;
            menuItem.Click += delegate { runExchange(all, method); };
            return menuItem;
        }

        private void languageManager_OnLanguageChanged(object sender, Quaretix.InShop.Designer.Languages.LanguageChangedEventArgs e)
        {
            localize();
        }

        private void localize()
        {
            Text = infrastructure.LanguageManager.GetString("DataExchangeStrip.Text");
            foreach (ToolStripMenuItem menuItem in new ToolStripMenuItem[] { tsSync, tsSendChanges, tsSendAll, tsDownloadChanges, tsDownloadAll })
                menuItem.Text = menuItem.ToolTipText = infrastructure.LanguageManager.GetString("DataExchangeStrip." + menuItem.Name);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Infrastructure = null;
            base.Dispose(disposing);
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
