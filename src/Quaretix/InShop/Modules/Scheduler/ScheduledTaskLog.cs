/*
 * Defines the stored fields of one log entry of a scheduled task run, and the business object that
 * exposes them. ScheduledTaskLogAttributes keeps the raw values, with IDScheduledTaskLog as the
 * primary key and IDScheduledTaskRun tying the entry to its run. ScheduledTaskLog wraps one
 * attributes instance: each property getter first calls CheckAttributes with the property's name,
 * and each setter stores the value through SetAttrribute. EventType is stored as an int and cast
 * to and from EventTypeEnum in the property.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class ScheduledTaskLogAttributes : BaseAttributes
    {
        public override int GetPrimaryKey() { return IDScheduledTaskLog; }
        public override void SetPrimaryKey(int Value) { IDScheduledTaskLog = Value; }

        public int IDScheduledTaskLog = Int32.MinValue;
        public int IDScheduledTaskRun = Int32.MinValue;
        public int EventType = Int32.MinValue;
        public String Message = String.Empty;
        /// <summary>
        /// Takes the local time at which this attributes object is constructed, not the time the
        /// entry is saved.
        /// </summary>
        public DateTime Created = DateTime.Now;
    }

    /// <summary>
    /// Jedna událost běhu naplánované úlohy (ScheduledTaskRun.logEvent).
    /// </summary>
    [Serializable]
    public class ScheduledTaskLog : BaseBusinessObject
    {
        #region Atributty definice
        private ScheduledTaskLogAttributes _Attributes = new ScheduledTaskLogAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            // Only replaces a missing instance, so values already held are kept.
            if (_Attributes == null) _Attributes = new ScheduledTaskLogAttributes();
        }
        #endregion

        public int IDScheduledTaskLog
        {
            get { CheckAttributes("IDScheduledTaskLog"); return _Attributes.IDScheduledTaskLog; }
            set { _Attributes.IDScheduledTaskLog = SetAttrribute(ref _Attributes.IDScheduledTaskLog, value); }
        }
        public int IDScheduledTaskRun
        {
            get { CheckAttributes("IDScheduledTaskRun"); return _Attributes.IDScheduledTaskRun; }
            set { _Attributes.IDScheduledTaskRun = SetAttrribute(ref _Attributes.IDScheduledTaskRun, value); }
        }
        public EventTypeEnum EventType
        {
            // The cast does not validate, so an EventType never set comes back as Int32.MinValue
            // in the enum type.
            get { CheckAttributes("EventType"); return (EventTypeEnum)_Attributes.EventType; }
            set { _Attributes.EventType = SetAttrribute(ref _Attributes.EventType, (int)value); }
        }
        public string Message
        {
            get { CheckAttributes("Message"); return _Attributes.Message; }
            set { _Attributes.Message = SetAttrribute(ref _Attributes.Message, value); }
        }

        #region Konstruktory
        public ScheduledTaskLog(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public ScheduledTaskLog(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        public ScheduledTaskLog(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        #endregion
    }
}
