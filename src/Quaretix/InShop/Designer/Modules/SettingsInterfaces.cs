using System;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules
{
    public delegate void DataChangedEventHandler(object sender);

    /// <summary>
    /// A page of the settings module: it loads and saves its settings and tells when its data
    /// changed.
    /// </summary>
    public interface ISettingsInterface
    {
        string Description { get; }
        Image Image { get; }
        bool DataChanged { get; }
        bool LoadSettings();
        bool SaveSettings();
    }

    /// <summary>
    /// A control that reports changes of its data to its host through a DataChangedHandler.
    /// </summary>
    public interface IReportsChanges
    {
        public delegate void DataChangedHandler(object sender);
        DataChangedHandler ReportDataChangedHandler { get; set; }
    }

    /// <summary>
    /// Tree item (tab) ID under which a settings page is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TabIDAttribute : Attribute
    {
        public TabIDAttribute(int tabID)
        {
            TabID = tabID;
        }

        public int TabID { get; private set; }
    }

    /// <summary>
    /// Marks an editor that listens to changes of the edited item.
    /// </summary>
    public interface IChangesListener
    {
    }
}
