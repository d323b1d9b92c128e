/*
    Class for handling scheduled task.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Modules.Scheduler;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Defines planned task for scheduler
    /// </summary>
    public class ScheduledTask : BaseBusinessObject
    {
        /// <summary>
        /// Holds scheduled task attributes
        /// </summary>
        private ScheduledTaskAttributes _Attributes = new ScheduledTaskAttributes();
        /// <summary>
        /// Overrides base class memmber.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Holds ScheduledTask settings
        /// </summary>
        private ScheduledTaskSettings _settings;
        /// <summary>
        /// General scheduled task settings.
        /// </summary>
        public ScheduledTaskSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        /// <summary>
        /// Creates data structure for attributes 
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null)
                _Attributes = new ScheduledTaskAttributes();
        }

        /// <summary>
        /// ScheduledTask's primary key.
        /// </summary>
        public int IDScheduledTask
        {
            get { CheckAttributes("IDScheduledTask"); return _Attributes.IDScheduledTask; }
            set
            {
                _Attributes.IDScheduledTask =
                  SetAttrribute(ref _Attributes.IDScheduledTask, value);
            }
        }

        /// <summary>
        /// ID of task base
        /// </summary>
        public int IDTaskBase
        {
            get { CheckAttributes("IDTaskBase"); return _Attributes.IDTaskBase; }
            set { _Attributes.IDTaskBase = SetAttrribute(ref _Attributes.IDTaskBase, value); }
        }

        /// <summary>
        /// ID of task timing
        /// </summary>
        public int IDTaskTiming
        {
            get { CheckAttributes("IDTaskTiming"); return _Attributes.IDTaskTiming; }
            set { _Attributes.IDTaskTiming = SetAttrribute(ref _Attributes.IDTaskTiming, value); }
        }

        /// <summary>
        /// Name of computer, where task is allowed to run
        /// If empty, there is no condition of running from specific computer
        /// </summary>
        public string RunOnPC
        {
            get { CheckAttributes("RunOnPC"); return _Attributes.RunOnPC; }
            set { _Attributes.RunOnPC = SetAttrribute(ref _Attributes.RunOnPC, value); }
        }

        /// <summary>
        /// Friendly name of task
        /// </summary>
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        /// <summary>
        /// If true send email after task finish
        /// </summary>
        public bool SendEmail
        {
            get { CheckAttributes("SendEmail"); return _Attributes.SendEmail; }
            set { _Attributes.SendEmail = SetAttrribute(ref _Attributes.SendEmail, value); }
        }

        /// <summary>
        /// ID of last run. Used to access last run info easy without looking through history
        /// </summary>
        public int LastRunID
        {
            get { CheckAttributes("LastRunID"); return _Attributes.LastRunID; }
            set { _Attributes.LastRunID = SetAttrribute(ref _Attributes.LastRunID, value); }
        }

        /// <summary>
        /// Current state of task. Computed from last run info and timing info
        /// </summary>
        public TaskStateEnum TaskState
        {
            // Checks run in order. No recorded run means WAITING, and an unfinished last run is
            // EXECUTING whatever the timing says. Only after that does Enabled split waiting from
            // finished. Once-only tasks end as FINISHED because setNextRun disables their timing.
            get
            {
                if (LastRun == null)
                    return TaskStateEnum.WAITING;
                if (LastRun.Finish == DBEngine.DATETIME_NULL_VALUE)
                    return TaskStateEnum.EXECUTING;
                if (TaskTiming.Enabled)
                {
                    if (LastRun.LastErrorCounter > 0)
                        return TaskStateEnum.WAITINGWITHERROR;
                    else
                        return TaskStateEnum.WAITING;
                }
                else
                {
                    if (LastRun.LastErrorCounter > 0)
                        return TaskStateEnum.FINISHEDWITHERROR;
                    else
                        return TaskStateEnum.FINISHED;
                }
            }
        }

        /// <summary>
        /// Holds loaded task base.
        /// </summary>
        private TaskBase _TaskBase = null;
        /// <summary>
        /// Base task executed by this instance
        /// </summary>
        public TaskBase TaskBase
        {
            get
            {
                return _TaskBase = (TaskBase)GetPropertyValue("TaskBase", _TaskBase, IDTaskBase);
            }
            set
            {
                // A null task base stores int.MinValue as IDTaskBase, and TaskTiming does the same
                // with IDTaskTiming.
                _TaskBase = (TaskBase)SetProperty(_TaskBase, value,
                  ref _Attributes.IDTaskBase, (value != null) ? value.IDTaskBase : int.MinValue);
            }
        }

        /// <summary>
        /// Holds loaded task Timing.
        /// </summary>
        private TaskTiming _TaskTiming = null;
        /// <summary>
        /// Planned timing for this task
        /// </summary>
        public TaskTiming TaskTiming
        {
            get
            {
                return _TaskTiming = (TaskTiming)GetPropertyValue("TaskTiming", _TaskTiming, IDTaskTiming);
            }
            set
            {
                _TaskTiming = (TaskTiming)SetProperty(
                  _TaskTiming, value,
                  ref _Attributes.IDTaskTiming, (value != null) ? value.IDTaskTiming : int.MinValue);
            }
        }

        /// <summary>
        /// Computes next run time for task, if previous run was never or the task should have run yet
        /// </summary>
        private void setNextRun()
        {
            try
            {
                //Pokud je ona-krat, vypnout
                if (TaskTiming.TimingType == TimingTypeEnum.OnceOnly)
                {
                    // Disabling first makes nextRun return DateTime.MaxValue for a once-only task.
                    // The loop below then parks BaseDateTime at MaxValue, so the task is not
                    // picked up again.
                    TaskTiming.Enabled = false;
                }

                //Vypocitat kdy pristi
                DateTime OldDate = DateTime.Now.AddDays(-10);
                DateTime NextRun = nextRun();
                // When the next run lies more than ten days back, BaseDateTime jumps forward by
                // whole steps to at most that point instead of being walked one step at a time.
                // Example: with a one-hour step and the base 500 hours before the ten-day mark,
                // pocet is 500 and the base moves 500 hours forward, keeping its minute offset.
                if (NextRun <= OldDate)
                {
                    try
                    {
                        long nowStamp = TaskTiming.BaseDateTime.Ticks;
                        long nextStamp = NextRun.Ticks;
                        double rozdil = nextStamp - nowStamp;
                        double pocet = Math.Truncate((OldDate.Ticks - nowStamp) / rozdil);
                        // Ticks outside the DateTime range make the constructor throw. The empty
                        // catch then leaves BaseDateTime unchanged, and the loop below does the
                        // catching up.
                        TaskTiming.BaseDateTime = new DateTime(nowStamp + (long)
                          (pocet * rozdil));
                    }
                    catch
                    {
                    }
                }

                // Steps BaseDateTime forward until it is later than now. The break ends the loop
                // when nextRun does not move past the base, as with a zero period or a base
                // already at a MaxValue result; without it the loop would repeat forever.
                do
                {
                    if (TaskTiming.BaseDateTime >= nextRun())
                        break;
                    TaskTiming.BaseDateTime = nextRun();
                }
                while (TaskTiming.BaseDateTime <= DateTime.Now);
                // Persists the advanced base time, which the next planned time is computed from.
                TaskTiming.Save();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Set task as started
        /// </summary>
        public void setAsExecuting()
        {
            ScheduledTaskRun run = new ScheduledTaskRun(_BusinessCore);
            run.IDScheduledTask = IDScheduledTask;
            run.LastErrorCounter = 0;
            run.PC_Name = System.Environment.MachineName;
            // Run is the timestamp LastRunTime and the period statistics read.
            run.PhaseChange = run.Run = DateTime.Now;
            // Saved before being assigned to LastRun, whose setter copies its IDScheduledTaskRun
            // into LastRunID. Save then stores that link on the task.
            run.Save();
            run.logEvent(EventTypeEnum.TaskRun, "Start task " + Name + " from " + System.Environment.MachineName);
            LastRun = run;
            Save();
        }


        /// <summary>
        /// Set task as finished.
        /// </summary>
        /// <param name="lastErrorMsg">last error message</param>
        /// <param name="runResult">result of run</param>
        /// <param name="resultContext">custom message of result</param>
        public void setAsFinishedEx(string lastErrorMsg, int runResult, string resultContext)
        {
            // Values not defined in TaskRunResultEnum fall back to the enum's zero value.
            TaskRunResultEnum eRunResult = (TaskRunResultEnum)0;
            if (Enum.IsDefined(typeof(TaskRunResultEnum), runResult))
            {
                eRunResult = (TaskRunResultEnum)runResult;
            }

            setAsFinished(lastErrorMsg, eRunResult, resultContext);
        }


        /// <summary>
        /// Set task as finished.
        /// </summary>
        /// <param name="lastErrorMsg">last error message</param>
        /// <param name="runResult">result of run</param>
        /// <param name="resultContext">custom message of result</param>
        public void setAsFinished(string lastErrorMsg, TaskRunResultEnum runResult, string resultContext)
        {
            // Requires a run started by setAsExecuting; with no LastRun this throws
            // NullReferenceException. Setting Finish here takes the task out of the EXECUTING
            // state.
            LastRun.Finish = LastRun.PhaseChange = DateTime.Now;
            LastRun.ResultContext = resultContext;
            LastRun.TaskResult = runResult;
            LastRun.LastErrorDesc = lastErrorMsg;
            LastRun.Save();
            if (runResult == TaskRunResultEnum.Success)
                LastRun.logEvent(EventTypeEnum.TaskRun, "Task " + Name + " is finished");
            else
                LastRun.logEvent(EventTypeEnum.TaskError,
                  "Task " + Name + " is finished with error \"" + lastErrorMsg + "\"");
            // The next run is only recomputed once the base time has passed, so a base set in the
            // future stays as it is.
            if (TaskTiming != null && TaskTiming.BaseDateTime < DateTime.Now)//nesuvisi s taskid,a takyz nemusi byt obchod otevreny pro vypocet setNextRun(); == NULL
                setNextRun();
            Save();
        }


        /// <summary>
        /// Computes next time for periodic task. It only accounts period and ignores restrictions that
        /// apply to timing type. For this use NextPlannedTime.
        /// </summary>
        /// <returns>
        ///  Datetime when is task planned, ignores timing restrictions
        /// </returns>
        private DateTime nextRunAfterPeriod()
        {
            DateTime returnRun = DateTime.MaxValue;
            switch (TaskTiming.PeriodUnit)
            {
                case PeriodUnitEnum.Day:
                    returnRun = TaskTiming.BaseDateTime.AddDays(TaskTiming.Period);
                    return returnRun;
                case PeriodUnitEnum.Hour:
                    returnRun = TaskTiming.BaseDateTime.AddHours(TaskTiming.Period);
                    return returnRun;
                case PeriodUnitEnum.Minute:
                    returnRun = TaskTiming.BaseDateTime.AddMinutes(TaskTiming.Period);
                    return returnRun;
                case PeriodUnitEnum.Month:
                    returnRun = TaskTiming.BaseDateTime.AddMonths(TaskTiming.Period);
                    return returnRun;
                default:
                    return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Vrati cas pristiho spusteni pro typ hodina/minuta
        /// </summary>
        /// <returns>
        /// </returns>
        private DateTime nextRunMinuteOrHour()
        {
            DateTime returnRun = this.TaskTiming.BaseDateTime;
            // Adds the period to the base again and again until the time falls outside restricted
            // hours. Example: base 18:00 and period 2 hours, with 20:00 and 22:00 in restricted
            // time, returns 00:00 the next day.
            do
            {
                switch (this.TaskTiming.PeriodUnit)
                {
                    case PeriodUnitEnum.Hour:
                        returnRun = returnRun.AddHours(this.TaskTiming.Period);
                        break;
                    case PeriodUnitEnum.Minute:
                        returnRun = returnRun.AddMinutes(this.TaskTiming.Period);
                        break;
                    default:
                        return DateTime.MaxValue;
                }
                //If possible not to schedule further then 3 days
                if (returnRun > TaskTiming.BaseDateTime.AddDays(3))
                {
                    return DateTime.MaxValue;
                }
            }
            //Pouze pokud se nenachazi v restrikci
            while (TaskTiming.RestrictedTime.IsInRestrictedTime(returnRun));

            return returnRun;
        }

        /// <summary>
        /// Classifies NextRun for repeatable task
        /// </summary>
        /// <returns>
        /// </returns>
        private DateTime nextRunPeriodic()
        {
            // Only minute and hour periods skip restricted time. Day and month periods add the
            // period to the base directly.
            switch (TaskTiming.PeriodUnit)
            {
                case PeriodUnitEnum.Minute:
                case PeriodUnitEnum.Hour:
                    return nextRunMinuteOrHour();
                case PeriodUnitEnum.Day:
                    return TaskTiming.BaseDateTime.AddDays(TaskTiming.Period);
                case PeriodUnitEnum.Month:
                    return TaskTiming.BaseDateTime.AddMonths(TaskTiming.Period);
                default:
                    return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Classifies NextRun for task with TimingType==InDays
        /// </summary>
        private DateTime nextInDays()
        {
            //Vratit default, pokud nastavenych nenalezeno a not special
            DateTime returnRun = TaskTiming.BaseDateTime;
            if (TaskTiming.Period > 1)
                returnRun = returnRun.AddDays(7 * (TaskTiming.Period - 1));
            returnRun = returnRun.AddDays(1);

            // Looks at up to seven days after the week-shifted base, starting with the next day, and keeps the
            // base's time of day. getDay is indexed by DayOfWeek, Sunday being 0. Example: a base
            // on a Friday with only Monday enabled returns the following Monday at the same time.
            // No enabled day gives DateTime.MaxValue.
            int i = 1;
            while (!TaskTiming.getDay((int)returnRun.DayOfWeek))
            {
                returnRun = returnRun.AddDays(1);
                i++;
                if (i > 7)
                    break;
            }

            if (i > 7)
                return DateTime.MaxValue;
            else
                return returnRun;
        }

        /// <summary>
        /// Computes next time to execute. If not repeatable it always returns configured time.
        /// </summary>
        public DateTime nextRun()
        {
            // && binds tighter than ||. A disabled timing gives DateTime.MaxValue, and so does a
            // RunOnPC that is neither empty nor this computer's name. A null RunOnPC also counts
            // as another computer.
            if (!this.TaskTiming.Enabled || this.RunOnPC != "" && this.RunOnPC != System.Environment.MachineName) return DateTime.MaxValue;
            // OnceOnly returns the base itself. Timing types not listed here end at
            // DateTime.MaxValue.
            switch (TaskTiming.TimingType)
            {
                case TimingTypeEnum.Repeat:
                    return nextRunPeriodic();
                case TimingTypeEnum.OnceOnly:
                    return TaskTiming.BaseDateTime;
                case TimingTypeEnum.OnceInDays:
                    return nextInDays();
            }

            return DateTime.MaxValue;
        }


        /// <summary>
        /// Rozhodne zda uz je cas spustit
        /// </summary>
        public bool isTimeToRun()
        {
            return isTimeToRun(DateTime.Now);
        }

        /// <summary>
        /// Rozhodne zda je cas na spusteni k dane dobe
        /// </summary>
        /// <param name="datetimeToCheck">datum a cas k porovnani</param>
        /// <returns></returns>
        public bool isTimeToRun(DateTime datetimeToCheck)
        {
            DateTime NextRun = NextPlannedTime;
            // DateTime.MaxValue marks no planned run, so this is false for any other time.
            if (datetimeToCheck >= NextRun)
                return true;
            return false;
        }

        /// <summary>
        /// Urci zda je aktualni den povoleny
        /// </summary>
        /// <returns>true pokud ano, jinak false</returns>
        public bool isInEnabledDays(DateTime datetimeToCheck)
        {
            int i = (int)datetimeToCheck.DayOfWeek;
            return TaskTiming.getDay(i);
        }

        /// <summary>
        /// Holds loaded scheduled task run
        /// </summary>
        private ScheduledTaskRun _LastRun = null;
        /// <summary>
        /// Scheduled task run identified by LastRunID
        /// </summary>
        public ScheduledTaskRun LastRun
        {
            get
            {
                // Any load failure yields null. TaskState reads that as WAITING, and LastRunTime
                // as DateTime.MinValue.
                try
                {
                    return _LastRun = (ScheduledTaskRun)GetPropertyValue("LastRun", _LastRun, LastRunID);
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                _LastRun = (ScheduledTaskRun)SetProperty(_LastRun, value,
                 ref _Attributes.LastRunID, (value != null) ? value.IDScheduledTaskRun : int.MinValue);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inBusinessCore">Business core</param>
        /// <param name="PrimaryKey">scheduled task id to load</param>
        public ScheduledTask(BusinessCore inBusinessCore, int PrimaryKey)
          : base(inBusinessCore, PrimaryKey)
        {
            Settings = new ScheduledTaskSettings();
            Settings.Reload();

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inBusinessCore">Business core</param>
        /// <param name="Data">data object</param>
        /// <param name="Property">property for data object</param>
        public ScheduledTask(BusinessCore inBusinessCore, ObjectData Data, string Property)
          : base(inBusinessCore, Data, Property)
        {
            Settings = new ScheduledTaskSettings();
            Settings.Reload();

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inBusinessCore">Business core</param>
        public ScheduledTask(BusinessCore inBusinessCore)
          : base(inBusinessCore)
        {
            // A new task gets its own TaskBase at once, so TaskIdent can be read and set before
            // any base is loaded.
            this._TaskBase = new TaskBase(inBusinessCore);
            int temp = TaskBase.IDTaskBase;
            TaskBase.IDTaskBase = SetAttrribute(ref temp, _TaskBase.IDTaskBase);
            Settings = new ScheduledTaskSettings();
            Settings.Reload();

        }

        /// <summary>
        /// Override save to save connected subobjects
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            try
            {
                // Timing and base are saved before this object's own attributes, which hold their
                // IDs.
                if (_TaskTiming != null) _TaskTiming.Save(CheckVersion);
                if (_TaskBase != null) _TaskBase.Save(CheckVersion);
                base.SaveAttrs(CheckVersion);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Next time this task is planned to run.
        /// </summary>
        public DateTime NextPlannedTime
        {
            get
            {
                // Without timing the task is never due.
                if (TaskTiming == null)
                    return DateTime.MaxValue;
                DateTime LastRun;
                // A last run that started before the base time means the base time has not been
                // served yet, so it is returned unchanged. No run at all gives DateTime.MinValue
                // and takes the same branch. Otherwise the next run is computed from the base.
                if (LastRunTime.CompareTo(TaskTiming.BaseDateTime) < 0)
                    return TaskTiming.BaseDateTime;
                else
                {
                    LastRun = nextRun();
                    return LastRun;
                }
            }
        }

        /// <summary>
        /// Time that this task was last run. If null, MinValue is returned
        /// </summary>
        public DateTime LastRunTime
        {
            get
            {
                if (LastRun == null)
                    return DateTime.MinValue;
                else
                {
                    return this.LastRun.Run;
                }
            }
        }

        /// <summary>
        /// Last result of this task as TaskResult structure
        /// </summary>
        public TaskResult LastResult
        {
            get
            {
                return new TaskResult(this);
            }
        }

        /// <summary>
        /// Identifier of connected task in TaskBase class
        /// </summary>
        public string TaskIdent
        {
            get
            {
                return TaskBase.TaskIdent;
            }
            set
            {
                TaskBase.TaskIdent = value;
            }
        }

        /// <summary>
        /// Holds collection for task runs.
        /// </summary>
        public ScheduledTaskRunCollection _Runs = null;
        /// <summary>
        /// Get all runs of this task.
        /// </summary>
        public ScheduledTaskRunCollection Runs
        {
            get
            {
                // Created on first use and kept. getResultsForPeriod builds its own collection, so
                // the filters it adds do not touch this one.
                if (_Runs == null)
                {
                    _Runs = new ScheduledTaskRunCollection(_BusinessCore, "ScheduledTaskRuns", this);
                }
                return _Runs;
            }
        }

        /// <summary>
        /// Gets aggregated task run results in last N days.
        /// </summary>
        /// <param name="daysCount"></param>
        /// <returns></returns>
        public AggregatedTaskRunResults getResultsForLastDays(int daysCount)
        {
            TimeInterval ti = new TimeInterval();
            ti.To = System.DateTime.Now;
            // The window is daysCount times 24 hours back from now, not whole calendar days. For
            // example, 7 on a Wednesday at 15:00 starts the previous Wednesday at 15:00.
            ti.From = ti.To.AddDays(-daysCount);

            return getResultsForPeriod(ti);
        }

        /// <summary>
        /// Gets aggregated task run results in specified time.
        /// </summary>
        /// <param name="period"></param>
        /// <returns></returns>        
        public AggregatedTaskRunResults getResultsForPeriod(TimeInterval period)
        {
            AggregatedTaskRunResults res = new AggregatedTaskRunResults();

            ScheduledTaskRunCollection runs = new ScheduledTaskRunCollection(_BusinessCore, "ScheduledTaskRuns", this);
            ConstraintDef runStart = _BusinessCore.Config.GetConstraint("TaskRunStart");
            // Both bounds filter on TaskRunStart and are inclusive, so a run starting exactly at
            // From or To is counted.
            WhereFilterValue fromValue = ((FilterBindOperator)runs.ViewFilter.FilterRoot).AddFilterValue(runStart);
            fromValue.CompareOperator = EnumCompareOperator.HIGHEREQUAL;
            fromValue.Value = period.From;
            WhereFilterValue toValue = ((FilterBindOperator)runs.ViewFilter.FilterRoot).AddFilterValue(runStart);
            toValue.CompareOperator = EnumCompareOperator.LESSEQUAL;
            toValue.Value = period.To;
            ScheduledTaskRunCollection runsView = runs.GetView() as ScheduledTaskRunCollection;

            // Stats
            res.RunCount = runsView.Count;

            // Select results for the same period:
            //   for last run
            DateTime lastRunTime = System.DateTime.MinValue;
            // With no runs, LastRun stays DateTime.MinValue and LastResult stays the enum's zero
            // value.
            TaskRunResultEnum lastRunResult = (TaskRunResultEnum)0;
            // for each run find appropraite result
            for (int i = 0; i < runsView.Count; ++i)
            {
                ScheduledTaskRun run = runsView[i];

                // For last results
                if (run.Run >= lastRunTime)
                {
                    lastRunTime = run.Run;
                    lastRunResult = run.TaskResult;
                }

                // Result values outside these four add only to RunCount.
                switch (run.TaskResult)
                {
                    case TaskRunResultEnum.Success:
                        ++res.SuccessCount;
                        break;
                    case TaskRunResultEnum.Misconfigured:
                        ++res.MisconfiguredCount;
                        break;
                    case TaskRunResultEnum.Failed:
                        ++res.FailedCount;
                        break;
                    case TaskRunResultEnum.WithErrors:
                        ++res.WithErrorsCount;
                        break;
                }

                // Every result other than Success can become the last error, including those not
                // counted above.
                if (run.TaskResult != TaskRunResultEnum.Success)
                {
                    // This run is not a success. See if the error is the newest one.
                    if (run.Run >= res.LastErrorTime)
                    {
                        res.LastErrorTime = run.Run;
                        res.LastErrorMessage = run.LastErrorDesc;
                    }
                }
                else
                {
                    if (run.Run >= res.LastSuccess)
                    {
                        res.LastSuccess = run.Run;
                    }
                }

            }
            res.LastRun = lastRunTime;
            res.LastResult = lastRunResult;

            return res;

        }

        /// <summary>
        /// Vraci true, pokud uloha existuje a je zaplanovana
        /// </summary>
        /// <param name="core"></param>
        /// <param name="taskIdent"></param>
        /// <returns></returns>
        public static bool IsScheduled(BusinessCore core, string taskIdent)
        {
            bool retVal = false;

            // Matches a task whose base carries the ident, whether or not its timing is enabled;
            // the Enabled condition sits in an SQL comment.
            string commandText = @"select top 1 intIDScheduledTask from SCHED_ScheduledTask as ST 
    INNER JOIN SCHED_TaskBase as TB ON ST.intIDTaskBase = TB.intIDTaskBase 
    INNER JOIN SCHED_TaskTiming as Timing ON ST.intIDTaskTiming = Timing.intIDTaskTiming
where strTaskIdent=@strTaskIdent 
    --and Timing.bitEnabled=1";
            System.Data.SqlClient.SqlDataReader dr = core.DBEngineMod.ExecuteReader(System.Data.CommandType.Text, commandText,
              new System.Data.SqlClient.SqlParameter("@strTaskIdent", taskIdent));
            try
            {
                if (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                        retVal = true;
                }
            }
            finally
            {
                // The reader is disposed even when Read throws.
                if (dr != null)
                    dr.Dispose();
            }
            return retVal;
        }


    }
}
