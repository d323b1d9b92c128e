/*
 * Event data for the scheduler, in three classes that each extend the one before: task and
 * warehouse, then progress and action text, then the display strings and state of the last,
 * current and next runs. All three are marked serializable. Only FormDataEventArgs sets starting
 * values; the two base classes leave every field at its type default.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler {
    [Serializable()]
    public class TaskChangedEventArgs : EventArgs {

        #region Public Fields

        public int IDScheduledTask;
        public WarehouseInfo Warehouse;

        #endregion
        #region Ctor

        public TaskChangedEventArgs() : base() {

        }

        #endregion
    }

    [Serializable()]
    public class TaskProgressChangedEventArgs : TaskChangedEventArgs {

        #region Public Fields

        /// <summary>
        /// Nothing here keeps the value within 0 to 100.
        /// </summary>
        public int Percentage;
        public string MainAction;
        public string Action;

        #endregion
        #region Ctor

        public TaskProgressChangedEventArgs() : base() {

        }

        #endregion
    }

    [Serializable()]
    public class FormDataEventArgs : TaskProgressChangedEventArgs {

        #region Public Fields

        public TaskRunResultEnum lastResult;
        public bool pRunProgress;
        /// <summary>
        /// The constructor never sets this, so it stays at DateTime.MinValue until a caller assigns
        /// it.
        /// </summary>
        public DateTime serviceRun;
        public string currentTaskIdent;
        public string txActualTaskName;
        public string txCurrentRunStarted;
        public string txLastRunStarted;
        public string txLastRunFinished;
        public string txLastRunName;
        public string txNextRunTime;
        public string txNextRunName;
        public string txLastCheck;
        public string txResMsg;
        public string txRunResult;
        /// <summary>
        /// Left unset, so it holds the enum's zero value, ToolTipIcon.None.
        /// </summary>
        public ToolTipIcon ttIcon;
        public TimeSpan txRunningTime;
        public string message;
        public bool isModifify;

        #endregion
        #region Ctor

        public FormDataEventArgs() : base() {

            // A new instance reports a fatal result until a caller overwrites it.
            lastResult = TaskRunResultEnum.RRES_FATAL;
            pRunProgress = false;
            currentTaskIdent = String.Empty;

            // The text fields start empty rather than null, so a fresh instance has no null
            // strings here.
            txActualTaskName = String.Empty;
            txCurrentRunStarted = String.Empty;
            txLastRunStarted = String.Empty;
            txLastRunFinished = String.Empty;
            txLastRunName = String.Empty;
            txNextRunTime = String.Empty;
            txNextRunName = String.Empty;
            txLastCheck = String.Empty;
            txResMsg = String.Empty;
            txRunResult = String.Empty;
            txRunningTime = TimeSpan.Zero;
            message = String.Empty;
            isModifify = false;
        }
        #endregion
    }
}
