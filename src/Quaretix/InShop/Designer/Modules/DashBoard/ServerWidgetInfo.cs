/*
 * Adapts ServerWidgetControl to the IDashBoardWidget contract for the middle column, without
 * caption bar or icon. WidgetInstance creates the control on first use and again after disposal.
 * LoadData and TitleClicked reach it through IDashBoardWidgetControl, so they create a control if
 * none is live.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    public class ServerWidgetInfo : IDashBoardWidget
    {
        ServerWidgetControl control = null;

        public WidgetPosition Position
        {
            get { return WidgetPosition.middle; }
        }

        public bool CaptionBarEnabled
        {
            get { return false; }
        }

        public Image MainIcon
        {
            get { return null; }
        }

        public Control WidgetInstance {
            get {
                if (control == null || control.IsDisposed)
                {                    
                    control = new ServerWidgetControl();
                }
                return control;
            }
        }

        public void LoadData()
        {
            (this.WidgetInstance as IDashBoardWidgetControl).LoadData();
        }

        public void Refresh()
        {
        }

        public string Name
        {
            get { return "ServerWidget"; }
        }

        public void TitleClicked()
        {
            (this.WidgetInstance as IDashBoardWidgetControl).TitleClicked();
        }

        public void DashboardVisibilityChanged(bool value)
        {
            // Checks the field directly so that a visibility change never constructs a control.
            if (control != null && !control.IsDisposed)
                (this.WidgetInstance as BasicWidgetControl).DashboardVisibilityChanged(value);
        }
    }
}
