using System;
using System.Collections.Generic;
using Quaretix.InShop.Designer.Modules.Scheduler;
using Quaretix.InShop.Misc.Configuration;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Interface for DesignerServicesClient test purposes.
    /// </summary>
    public interface ISchedulerServiceServer
    {
        #region Events - Internal Scheduler Server
        /// <summary>
        /// Server task status changed link.
        /// </summary>
        event EventHandler<TaskChangedEventArgs> TaskStatusChanged;
        /// <summary>
        /// Server task progress changed link.
        /// </summary>
        event EventHandler<TaskProgressChangedEventArgs> TaskProgressChanged;
        /// <summary>
        /// Server update GUI link.
        /// </summary>
        event EventHandler<FormDataEventArgs> FormUpdateGUI;
        /// <summary>
        /// Server reset tabs GUI link.
        /// </summary>
        event EventHandler FormTabsReset;
        #endregion

        /// <summary>
        /// Request all pages of all currently executed tasks from the server.
        /// </summary>
        List<FormDataEventArgs> DownloadAllPages();

        #region Event Handlers - Internal Scheduler Server
        /// <summary>
        /// Scheduler state changed event handler. Raises event TaskStatusChanged.
        /// </summary>
        void RaiseStateChanged(TaskChangedEventArgs args);
        /// <summary>
        /// Scheduler task progress changed. Raises event TaskProgressChanged.
        /// </summary>
        void RaiseProgressChanged(TaskProgressChangedEventArgs args);
        /// <summary>
        /// Scheduler form progress changed. Raises event FormUpdateGUI.
        /// </summary>
        void RaiseFormUpdate(FormDataEventArgs args);
        /// <summary>
        /// Scheduler form tabs reset. Raises event FormTabsReset.
        /// </summary>
        void RaiseTabsReset();
        #endregion

        /// <summary>
        /// Cancel scheduled task via a problem task list.
        /// </summary>
        /// <param name="IDScheduledTask"></param>
        /// <param name="warehouseInfo"></param>
        void CancelTask(int IDScheduledTask, WarehouseInfo warehouseInfo);
    }
}
