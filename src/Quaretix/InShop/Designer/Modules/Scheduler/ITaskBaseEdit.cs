using System;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler {
    /// <summary>
    /// Edit control of a scheduled task's settings (the control type that TaskInfo names): it
    /// shows the TaskBase values and writes them back.
    /// </summary>
    public interface ITaskBaseEdit {
        TaskBase Task { get; set; }
        TaskInfo TaskInfo { set; }
        EditorModes EditorMode { set; }
        event EventHandler DataChanged;
        void Init(DesignerInfrastructure infrastructure);
        void ShowTask();
        void UpdateTask();
        bool ReadOnly { get; set; }
        bool TitleVisible { get; set; }
    }
}
