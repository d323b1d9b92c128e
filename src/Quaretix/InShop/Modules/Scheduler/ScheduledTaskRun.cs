/*
 * Maps one logged execution of a scheduled task onto a database row. ScheduledTaskRunAttributes
 * holds the raw column values. Each ScheduledTaskRun property calls CheckAttributes with its field
 * name before reading and passes the field by reference to SetAttrribute when writing. The related
 * ScheduledTask is resolved lazily from IDScheduledTask, and Duration is derived from Run, Finish
 * and PhaseChange. logEvent and Logs connect the run to its ScheduledTaskLog rows through
 * IDScheduledTaskRun.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Designer.Modules.Scheduler;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class ScheduledTaskRunAttributes : BaseAttributes
    {
        /// <summary>
        /// Vrací primární klíč.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDScheduledTaskRun;
        }
        /// <summary>
        /// Nastavuje primární klíč.
        /// </summary>
        /// <param name="Value">primární klíč</param>
        public override void SetPrimaryKey(int Value)
        {
            IDScheduledTaskRun = Value;
        }


        /// <summary>
        /// Starts at Int32.MinValue; GetPrimaryKey and SetPrimaryKey read and write this field.
        /// </summary>
        public int IDScheduledTaskRun = Int32.MinValue;
        /// <summary>
        /// Foreign key to the task; the ScheduledTask setter writes Int32.MinValue here when given
        /// null.
        /// </summary>
        public int IDScheduledTask = Int32.MinValue;
        public String PC_Name = String.Empty;
        /// <summary>
        /// Takes the clock value when the attributes object is created, which for a new
        /// ScheduledTaskRun happens through the _Attributes field initializer at construction.
        /// </summary>
        public DateTime Run = DateTime.Now;
        public DateTime Finish = DBEngine.DATETIME_NULL_VALUE;
        /// <summary>
        /// Kept as an int; the TaskResult property casts it to and from TaskRunResultEnum.
        /// </summary>
        public int TaskResult = Int32.MinValue;
        public String ResultContext = String.Empty;
        public int LastErrorCounter = Int32.MinValue;
        public String LastErrorDesc = String.Empty;
        public String Phase = String.Empty;
        public DateTime PhaseChange = DBEngine.DATETIME_NULL_VALUE;
    }

    /// <summary>
    /// Reprezentuje jeden řádek Naplánované akce (ScheduledTaskRun) v databázi.
    /// </summary>
    [Serializable]
    public class ScheduledTaskRun : TaskBase
    {
        #region Atributty definice
        private ScheduledTaskRunAttributes _Attributes = new ScheduledTaskRunAttributes();

        /// <summary>
        /// Atributty objektu -> hodnoty z DB.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Vytvoří objekt pro atributty.
        /// </summary>
        protected override void CreateAttributes()
        {
            // Creates a new attributes object only when none exists, so existing values are kept.
            if (_Attributes == null) _Attributes = new ScheduledTaskRunAttributes();
        }
        #endregion

        public int IDScheduledTaskRun
        {
            // Each getter names its field to CheckAttributes before reading it, and each setter
            // stores back whatever SetAttrribute returns for the field passed by reference; the
            // other properties follow the same pattern.
            get { CheckAttributes("IDScheduledTaskRun"); return _Attributes.IDScheduledTaskRun; }
            set { _Attributes.IDScheduledTaskRun = SetAttrribute(ref _Attributes.IDScheduledTaskRun, value); }
        }
        public int IDScheduledTask
        {
            get { CheckAttributes("IDScheduledTask"); return _Attributes.IDScheduledTask; }
            set { _Attributes.IDScheduledTask = SetAttrribute(ref _Attributes.IDScheduledTask, value); }
        }
        public string PC_Name
        {
            get { CheckAttributes("PC_Name"); return _Attributes.PC_Name; }
            set { _Attributes.PC_Name = SetAttrribute(ref _Attributes.PC_Name, value); }
        }
        public DateTime Run
        {
            get { CheckAttributes("Run"); return _Attributes.Run; }
            set { _Attributes.Run = SetAttrribute(ref _Attributes.Run, value); }
        }
        public DateTime Finish
        {
            get { CheckAttributes("Finish"); return _Attributes.Finish; }
            set { _Attributes.Finish = SetAttrribute(ref _Attributes.Finish, value); }
        }
        /// <summary>
        /// Vrací délku běhu tasku.
        /// </summary>
        /// <remarks>Pokud je task rozběhnutý a ještě nebyl ukončen, tak vrací do teď.</remarks>
        public TimeSpan Duration
        {
            get
            {
                // Picks the end point in order: Finish if it is later than DateTime.MinValue, else
                // the last PhaseChange if it is later than Run, else the current clock. For
                // example, Run 10:00 with Finish 10:05 gives 5 minutes. With no Finish and
                // PhaseChange 10:03, it gives 3 minutes. With neither, the result keeps growing
                // with DateTime.Now.
                if (Finish > DateTime.MinValue)
                    return Finish - Run;
                else if(PhaseChange > Run)
                {
                    return PhaseChange - Run;
                }
                else
                    return DateTime.Now - Run;
            }
        }
        public string ResultContext
        {
            get { CheckAttributes("ResultContext"); return _Attributes.ResultContext; }
            set { _Attributes.ResultContext = SetAttrribute(ref _Attributes.ResultContext, value); }
        }
        public int LastErrorCounter
        {
            get { CheckAttributes("LastErrorCounter"); return _Attributes.LastErrorCounter; }
            set { _Attributes.LastErrorCounter = SetAttrribute(ref _Attributes.LastErrorCounter, value); }
        }
        public string LastErrorDesc
        {
            get { CheckAttributes("LastErrorDesc"); return _Attributes.LastErrorDesc; }
            set { _Attributes.LastErrorDesc = SetAttrribute(ref _Attributes.LastErrorDesc, value); }
        }
        public string Phase
        {
            get { CheckAttributes("Phase"); return _Attributes.Phase; }
            set { _Attributes.Phase = SetAttrribute(ref _Attributes.Phase, value); }
        }
        public TaskRunResultEnum TaskResult
        {
            // The stored int is cast directly, so an unset Int32.MinValue comes back as the enum
            // value with that number.
            get { CheckAttributes("TaskResult"); return (TaskRunResultEnum)_Attributes.TaskResult; }
            set { _Attributes.TaskResult = SetAttrribute(ref _Attributes.TaskResult, (int)value); }
        }
        public DateTime PhaseChange
        {
            get { CheckAttributes("PhaseChange"); return _Attributes.PhaseChange; }
            set { _Attributes.PhaseChange = SetAttrribute(ref _Attributes.PhaseChange, value); }
        }

        private ScheduledTask _ScheduledTask = null;

        /// <summary>
        /// Objekt naplánované úlohy, s kterým je log svázán.
        /// </summary>
        public ScheduledTask ScheduledTask
        {
            // Each read refreshes _ScheduledTask through GetPropertyValue, using the current
            // IDScheduledTask.
            get { return _ScheduledTask = (ScheduledTask)GetPropertyValue("ScheduledTask", _ScheduledTask, IDScheduledTask); }
            // Assigning a task updates both the cached object and the IDScheduledTask attribute
            // through SetProperty; null stores Int32.MinValue as the key.
            set { _ScheduledTask = (ScheduledTask)SetProperty(_ScheduledTask, value, ref _Attributes.IDScheduledTask, (value != null ? value.IDScheduledTask : Int32.MinValue)); }
        }

        /// <summary>
        /// Vytvoří a uloží event pro běh tasku.
        /// </summary>
        /// <param name="message">zpráva logu</param>
        public void logEvent(EventTypeEnum eventType, string message)
        {
            // Each call creates and saves one new ScheduledTaskLog row on the same BusinessCore.
            // The row is linked only by this run's IDScheduledTaskRun as it stands at the time of
            // the call.
            ScheduledTaskLog log = new ScheduledTaskLog(_BusinessCore);
            log.EventType = eventType;
            log.Message = message;
            log.IDScheduledTaskRun = this.IDScheduledTaskRun;
            log.Save();
        }

        private ScheduledTaskLogCollection _Logs = null;

        #region Konstruktory
        public ScheduledTaskRun(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public ScheduledTaskRun(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        public ScheduledTaskRun(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public ScheduledTaskLogCollection Logs
        {
            get
            {
                // Created on first access and then reused; the collection is given the name
                // ScheduledTaskRunLogs and this run as its owner.
                if (_Logs == null)
                    _Logs = new ScheduledTaskLogCollection(_BusinessCore, "ScheduledTaskRunLogs", this);
                return _Logs;
            }
        }
        #endregion

    }
}
