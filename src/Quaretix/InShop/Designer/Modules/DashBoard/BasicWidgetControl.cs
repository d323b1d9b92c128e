using System;
using System.Net;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    public class ServiceReadyEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Base of the dashboard tiles: the content panel, the loading picture and the error panel.
    /// OnServiceReady is raised when data is to be loaded and the shop is connected.
    /// </summary>
    public class BasicWidgetControl : UserControl, IDashBoardWidgetControl
    {
        protected Panel mainPanel;
        protected PictureBox pbLoading;
        protected Panel pnlError;
        protected bool _needToShow = true;
        protected string _lastError = string.Empty;
        protected WebExceptionStatus _lastStatus = WebExceptionStatus.Success;
        private bool _backgroundGradientEnabled = true;

        public event EventHandler<ServiceReadyEventArgs> OnServiceReady;
        /// <summary>
        /// Raised when NeedToShow changes, so the dashboard shows or leaves out the tile.
        /// </summary>
        public event EventHandler NeedToShowChanged;

        public BasicWidgetControl()
        {
            mainPanel = new Panel();
            pbLoading = new PictureBox();
            pnlError = new Panel();
            mainPanel.Dock = DockStyle.Fill;
            pnlError.Dock = DockStyle.Fill;
            pnlError.Visible = false;
            pbLoading.Visible = false;
            Controls.Add(pbLoading);
            Controls.Add(mainPanel);
            Controls.Add(pnlError);
        }

        internal InstanceInfo InstanceInfo
        {
            get { return InstanceInfo.Current; }
        }

        public bool BackgroundGradientEnabled
        {
            get { return _backgroundGradientEnabled; }
            set { _backgroundGradientEnabled = value; }
        }

        /// <summary>
        /// Whether the tile has anything to show; the dashboard leaves out tiles that have not.
        /// </summary>
        public bool NeedToShow
        {
            get { return _needToShow; }
            set
            {
                bool changed = _needToShow != value;
                _needToShow = value;
                if (changed && NeedToShowChanged != null)
                    NeedToShowChanged(this, EventArgs.Empty);
            }
        }

        public bool Loading
        {
            get { return pbLoading.Visible; }
            set
            {
                pbLoading.Visible = value;
                if (value)
                    pbLoading.BringToFront();
            }
        }

        public virtual void LoadData()
        {
            if (InstanceInfo.Infrastructure == null || !InstanceInfo.Infrastructure.IsShopConnected)
                return;
            Loading = true;
            if (OnServiceReady != null)
                OnServiceReady(this, new ServiceReadyEventArgs());
        }

        public virtual void TitleClicked()
        {
        }

        public virtual void DashboardVisibilityChanged(bool value)
        {
        }

        protected string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString(GetType().Name + "." + key);
        }

        protected void debug(string message)
        {
            if (InstanceInfo.Infrastructure != null)
                InstanceInfo.Infrastructure.WriteDebug(GetType().Name + ": " + message);
        }
    }
}
