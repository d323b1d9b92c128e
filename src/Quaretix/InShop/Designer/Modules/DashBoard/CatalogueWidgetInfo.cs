/*
 * Adapts CatalogueWidgetControl to the IDashBoardWidget contract for the right-hand dashboard
 * column, with a caption bar and a fixed icon and name. WidgetInstance builds the control on first
 * use and rebuilds it after disposal, so LoadData and TitleClicked always act on a live control.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.DashBoard.Properties;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    public class CatalogueWidgetInfo : IDashBoardWidget
    {
        private CatalogueWidgetControl _control;
        public Control WidgetInstance
        {
            get {
                if (_control == null || _control.IsDisposed)
                    _control = new CatalogueWidgetControl();
                return _control;
            }
        }

        public Image MainIcon
        {
            get
            {
                return Resources.catalog_on_globe_48x48;
            }
        }

        public WidgetPosition Position
        {
            get { return WidgetPosition.right; }
        }

        public void Refresh()
        {
        }

        public string Name
        {
            get { return "CatalogueWidget"; }
        }

        public void LoadData()
        {
            (this.WidgetInstance as CatalogueWidgetControl).LoadData();
        }

        public bool CaptionBarEnabled
        {
            get { return true; }
        }

        public void TitleClicked()
        {
            (this.WidgetInstance as CatalogueWidgetControl).TitleClicked();
        }

        public void DashboardVisibilityChanged(bool value)
        {
           // Checks the field, not WidgetInstance, and forwards only to a control that already
           // exists and is not disposed, so a visibility change never creates one.
           if (_control != null && !_control.IsDisposed)
                (this.WidgetInstance as BasicWidgetControl).DashboardVisibilityChanged(value);
        }
    }
}
