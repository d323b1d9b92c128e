/*
 * Defines the scheduler service states the Designer distinguishes, the event argument that carries
 * one of them, and the interface through which the Designer watches and drives the service. It
 * reports service and task changes through three events and takes start, stop and cancel requests.
 */
using System;

namespace Quaretix.InShop.Designer.Modules.Scheduler
{
    /// <summary>
    /// Stav služby plánovače, jak ho vidí Designer.
    /// </summary>
    public enum ServiceStatusEnum
    {
        /// <summary>
        /// ScheduledTaskControl gives this state, and any other value it has no case for, the
        /// button text key "btnServiceStatus.NotFound".
        /// </summary>
        serviceNotInstalled,
        serviceNotRunning,
        serviceRunning,
        /// <summary>
        /// ScheduledTaskControl shows this state with the "RunningNotConnected" text.
        /// </summary>
        serviceTimedOut
    }

    public class ServiceStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and only read after that, so a handler cannot change the
        /// status it was given.
        /// </summary>
        private ServiceStatusEnum _status;

        public ServiceStatusEventArgs(ServiceStatusEnum status)
        {
            _status = status;
        }

        public ServiceStatusEnum Status
        {
            get { return _status; }
        }
    }

    /// <summary>
    /// Ovládání služby plánovače z Designeru (TaskServiceController).
    /// </summary>
    public interface ITaskServiceController
    {
        event EventHandler<ServiceStatusEventArgs> ServiceStatusUpdated;
        event EventHandler<TaskChangedEventArgs> TaskStatusChanged;
        event EventHandler<TaskProgressChangedEventArgs> TaskProgressChanged;
        void Init(DesignerInfrastructure infrastructure);
        ServiceStatusEnum ServiceStatus { get; }
        void StartService();
        void StopService();
        /// <summary>
        /// Takes the IDScheduledTask of a task, which ScheduledTaskControl reads from the selected
        /// list row.
        /// </summary>
        void CancelTask(int IDScheduledTask);
    }
}
