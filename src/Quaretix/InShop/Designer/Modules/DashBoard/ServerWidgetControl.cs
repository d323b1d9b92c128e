/*
 * Shows the shop tile of the dashboard as three stacked labels: the shop's domain, its connection
 * state and the time orders were last downloaded, all read from the designer infrastructure.
 * LoadData subscribes once to the infrastructure's connection-state and language events and then
 * paints the labels; every later event repaints them. Connection events can arrive off the UI
 * thread, so they are marshalled back before repainting. Dispose removes both subscriptions.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The server tile: the shop the Designer works with, whether it is connected, and when
    /// orders were last downloaded.
    /// </summary>
    public class ServerWidgetControl : BasicWidgetControl
    {
        private Label lblDomain;
        private Label lblState;
        private Label lblLastOrdersDownload;
        /// <summary>
        /// Set once both handlers are attached, so repeated LoadData calls do not subscribe again
        /// and make each event repaint the tile twice or more.
        /// </summary>
        private bool stateHandlerAdded;

        public ServerWidgetControl()
        {
            // Labels docked to the top are stacked in reverse order of adding, so creating them
            // bottom-up leaves the domain label on top and the download time at the bottom.
            lblLastOrdersDownload = createLabel();
            lblState = createLabel();
            lblDomain = createLabel();
            Width = 280;
            Height = 80;
        }

        private Label createLabel()
        {
            Label label = new Label();
            label.Dock = DockStyle.Top;
            label.Height = 22;
            mainPanel.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Shown also while the shop is not connected (that is what the tile tells).
        /// </summary>
        public override void LoadData()
        {
            DesignerInfrastructure infrastructure = InstanceInfo.Infrastructure;
            if (infrastructure == null)
                return;
            if (!stateHandlerAdded)
            {
                infrastructure.OnShopConnectionStateChanged += infrastructure_OnShopConnectionStateChanged;
                infrastructure.LanguageManager.OnLanguageChanged += languageManager_OnLanguageChanged;
                stateHandlerAdded = true;
            }
            showState();
        }

        private void infrastructure_OnShopConnectionStateChanged(object sender, ShopConnectionStateEventArgs e)
        {
            if (IsDisposed)
                return;
            // Marshals the repaint to the control's UI thread when the event is raised on another
            // thread; the IsDisposed check above stops a repaint from being queued on a control
            // that is already gone.
            if (InvokeRequired)
                BeginInvoke(new System.Windows.Forms.MethodInvoker(showState));
            else
                showState();
        }

        private void languageManager_OnLanguageChanged(object sender, Quaretix.InShop.Designer.Languages.LanguageChangedEventArgs e)
        {
            showState();
        }

        private void showState()
        {
            DesignerInfrastructure infrastructure = InstanceInfo.Infrastructure;
            lblDomain.Text = infrastructure.ShopInfo != null ? infrastructure.ShopInfo.DomainName : String.Empty;
            // The state text is looked up per enum value with the enum name as fallback, e.g.
            // Connected uses key "State.Connected" and shows "Connected" when that key has no
            // text.
            lblState.Text = text("State", "Connection") + ": " + text("State." + infrastructure.ShopConnectionState, infrastructure.ShopConnectionState.ToString());
            lblLastOrdersDownload.Text = text("LastOrdersDownload", "Orders downloaded") + ": " +
                (infrastructure.LastOrdersDownloadDate == DateTime.MinValue ? "-" : infrastructure.LastOrdersDownloadDate.ToString("g"));
        }

        private string text(string key, string defaultText)
        {
            string result = getText(key);
            // Falls back to the built-in English text when the lookup returns null or an empty
            // string.
            return String.IsNullOrEmpty(result) ? defaultText : result;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing stops the infrastructure's events from keeping this disposed control
            // referenced and calling showState on it.
            if (disposing && stateHandlerAdded && InstanceInfo.Infrastructure != null)
            {
                InstanceInfo.Infrastructure.OnShopConnectionStateChanged -= infrastructure_OnShopConnectionStateChanged;
                InstanceInfo.Infrastructure.LanguageManager.OnLanguageChanged -= languageManager_OnLanguageChanged;
            }
            base.Dispose(disposing);
        }
    }
}
