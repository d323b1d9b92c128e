/*
 * Shows the shop's catalogue address as a link once the base widget raises OnServiceReady, and
 * opens that address when either the link or the title is clicked.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The catalogue tile: the address the shop's catalogue is published at; the title opens it
    /// in the browser.
    /// </summary>
    public class CatalogueWidgetControl : BasicWidgetControl
    {
        private LinkLabel llShopUrl;

        public CatalogueWidgetControl()
        {
            llShopUrl = new LinkLabel();
            llShopUrl.Dock = DockStyle.Top;
            llShopUrl.Height = 24;
            // The link and the title share one handler.
            llShopUrl.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e) { TitleClicked(); };
            mainPanel.Controls.Add(llShopUrl);
            Width = 280;
            Height = 60;
            OnServiceReady += new EventHandler<ServiceReadyEventArgs>(CatalogueWidgetControl_OnServiceReady);
        }

        private void CatalogueWidgetControl_OnServiceReady(object sender, ServiceReadyEventArgs e)
        {
            // The base LoadData set Loading before raising the event, so it is turned off here
            // once the address is shown.
            llShopUrl.Text = InstanceInfo.Infrastructure.ShopInfo.getShopUrl(String.Empty);
            Loading = false;
        }

        public override void TitleClicked()
        {
            // Nothing is opened before the infrastructure and shop information are available.
            if (InstanceInfo.Infrastructure == null || InstanceInfo.Infrastructure.ShopInfo == null)
                return;
            // A failure to start the browser is only written to the debug log.
            try
            {
                Process.Start(InstanceInfo.Infrastructure.ShopInfo.getShopUrl(String.Empty));
            }
            catch (Exception ex)
            {
                debug("opening the shop failed: " + ex.Message);
            }
        }
    }
}
