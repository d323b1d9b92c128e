using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Column of the dashboard a widget is placed in.
    /// </summary>
    public enum WidgetPosition
    {
        left,
        middle,
        right
    }

    /// <summary>
    /// A tile of the dashboard.
    /// </summary>
    public interface IDashBoardWidget
    {
        Control WidgetInstance { get; }
        Image MainIcon { get; }
        WidgetPosition Position { get; }
        string Name { get; }
        bool CaptionBarEnabled { get; }
        void LoadData();
        void Refresh();
        void TitleClicked();
        void DashboardVisibilityChanged(bool value);
    }

    public interface IDashBoardWidgetControl
    {
        void LoadData();
        void TitleClicked();
    }

    /// <summary>
    /// A module that puts widgets of its own on the dashboard.
    /// </summary>
    public interface IDashBoardWidgetProvider
    {
        IDashBoardWidget[] CreateWidgets();
    }
}
