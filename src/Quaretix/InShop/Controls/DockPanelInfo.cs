namespace Quaretix.InShop.Controls
{
    /// <summary>
    /// The dock panel a module's OnDockPanel* notification is about.
    /// </summary>
    public class DockPanelInfo
    {
    }
}
