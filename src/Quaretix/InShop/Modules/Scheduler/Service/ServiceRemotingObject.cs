/*
 * Passes scheduler events to remoting clients and client requests back to the service. The worker
 * calls RaiseStateChanged, RaiseProgressChanged and RaiseFormUpdate, and each only raises the
 * matching event when a handler is attached; RaiseTabsReset does the same with empty arguments.
 * DownloadAllPages is handed straight to the SchedulerService given to the constructor. CancelTask
 * packs the task ID and warehouse into TaskChangedEventArgs and raises TaskCancelRequested, and
 * does nothing without a handler.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Designer.Modules.Scheduler;
using Quaretix.InShop.Misc.Configuration;

namespace Quaretix.InShop.Modules.Scheduler.Service
{
    /// <summary>
    /// Objekt publikovaný službou přes remoting ("InshopSchedulerService.rem"): Designer
    /// (TaskServiceController) z něj odebírá události úloh a posílá požadavky na zrušení úlohy.
    /// </summary>
    public class ServiceRemotingObject : MarshalByRefObject, ISchedulerServiceServer
    {
        private SchedulerService _service;

        public event EventHandler<TaskChangedEventArgs> TaskStatusChanged;
        public event EventHandler<TaskProgressChangedEventArgs> TaskProgressChanged;
        public event EventHandler<FormDataEventArgs> FormUpdateGUI;
        public event EventHandler FormTabsReset;
        /// <summary>
        /// Požadavek klienta na zrušení úlohy; obsluhuje ho služba.
        /// </summary>
        public event EventHandler<TaskChangedEventArgs> TaskCancelRequested;

        public ServiceRemotingObject(SchedulerService service)
        {
            _service = service;
        }

        public List<FormDataEventArgs> DownloadAllPages()
        {
            return _service.DownloadAllPages();
        }

        public void RaiseStateChanged(TaskChangedEventArgs args)
        {
            // Handlers run synchronously on the caller's thread, and an exception from one goes
            // back to the caller.
            if (TaskStatusChanged != null)
                TaskStatusChanged(this, args);
        }

        public void RaiseProgressChanged(TaskProgressChangedEventArgs args)
        {
            if (TaskProgressChanged != null)
                TaskProgressChanged(this, args);
        }

        public void RaiseFormUpdate(FormDataEventArgs args)
        {
            if (FormUpdateGUI != null)
                FormUpdateGUI(this, args);
        }

        public void RaiseTabsReset()
        {
            if (FormTabsReset != null)
                FormTabsReset(this, EventArgs.Empty);
        }

        public void CancelTask(int IDScheduledTask, WarehouseInfo warehouseInfo)
        {
            if (TaskCancelRequested != null)
            {
                TaskChangedEventArgs args = new TaskChangedEventArgs();
                args.IDScheduledTask = IDScheduledTask;
                args.Warehouse = warehouseInfo;
                TaskCancelRequested(this, args);
            }
        }

        /// <summary>
        /// Objekt žije po celou dobu běhu služby (bez lease).
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
