using System;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Object plan executing action according to ActionAllowed property.
    /// </summary>
    internal class ActionScheduler
    {
        private bool _ActionAllowed;
        private DateTime? _ActionSchedule;

        /// <summary>
        /// Create a new object with ActionAllowed value.
        /// </summary>
        public ActionScheduler(bool ActionAllowed) {
            _ActionAllowed = ActionAllowed;
        }

        /// <summary>
        /// Returns True if Action is possible to run.
        /// </summary>
        public bool ActionAllowed {
            get {
                // Reading this property has a side effect: once the scheduled time has passed, it
                // switches the action on and clears the schedule.
                CheckSchedule();
                return _ActionAllowed;
            }
        }

        private void CheckSchedule() {
            if (_ActionSchedule.HasValue)
            {
                // Uses the local clock. Once reached, the action stays allowed until
                // RescheduleAction or DisableSchedule turns it off.
                if (DateTime.Now >= _ActionSchedule.Value) {
                    _ActionAllowed = true;
                    _ActionSchedule = null;
                }
            }
        }

        /// <summary>
        /// Schedule an action in a given Time. Sign operation in a given time.
        /// </summary>
        public void ScheduleAction(int Milliseconds)
        {
            // Zero or negative milliseconds give a time already passed, so the next read of
            // ActionAllowed returns true.
            ScheduleAction(DateTime.Now.AddMilliseconds(Milliseconds));
        }

        /// <summary>
        /// Schedule an action in a given date and time.
        /// </summary>
        public void ScheduleAction(DateTime ActionSchedule)
        {
            // Does not clear the allowed flag, so if it is already true it stays true until the
            // scheduled time. RescheduleAction clears it.
            _ActionSchedule = ActionSchedule;
        }
        
        /// <summary>
        /// Re configure object to operate in a given time.
        /// </summary>
        public void RescheduleAction(int Milliseconds) {
            FriendlyURLLog.Log.Write("Preplanovani akce na uplynuti " + Milliseconds + " ms.", LoggingPriority.HIGH);
            // Clearing the flag first makes the action wait for the new time even if it was
            // already allowed.
            _ActionAllowed = false;
            ScheduleAction(Milliseconds);
        }

        /// <summary>
        /// Reconfigure object to planning action in a given date and time.
        /// </summary>
        public void RescheduleAction(DateTime ActionSchedule) {
            FriendlyURLLog.Log.Write("Preplanovani akce na " + ActionSchedule.ToString(), LoggingPriority.HIGH);
            _ActionAllowed = false;
            ScheduleAction(ActionSchedule);
        }

        /// <summary>
        /// Disable planning allowed state to true. Object does not return true in any case.
        /// </summary>
        public void DisableSchedule() {
            // With the schedule cleared, only a new ScheduleAction call can make ActionAllowed
            // true again.
            _ActionAllowed = false;
            _ActionSchedule = null;
        }
    }
}
