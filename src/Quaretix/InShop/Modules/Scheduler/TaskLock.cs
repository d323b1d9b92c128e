/*
 * Maps one task lock row onto a business object. TaskLockAttributes holds the column values,
 * starting from Int32.MinValue, empty string and DateTime.MinValue. TaskLock exposes them through
 * properties that call CheckAttributes before reading and SetAttrribute when writing. The lock
 * points at its task through the IDTaskBase field, and the read-only ScheduledTask property is
 * resolved from that field.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class TaskLockAttributes : BaseAttributes
    {
        /// <summary>
        /// Vrací primární klíč.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDTaskLock;
        }
        /// <summary>
        /// Nastavuje primární klíč.
        /// </summary>
        /// <param name="Value">primární klíč</param>
        public override void SetPrimaryKey(int Value)
        {
            IDTaskLock = Value;
        }

        /// <summary>
        /// Its only member, Minute, is stored as 1 and supplies the initial TaskLockGroup value.
        /// </summary>
        public enum TaskLockTypeEnum
        {
            Minute = 1
        }

        public int IDTaskLock = Int32.MinValue;
        public int IDTaskBase = Int32.MinValue;
        public String RunOnPC = String.Empty;
        /// <summary>
        /// Both Created and ServiceEcho start at DateTime.MinValue.
        /// </summary>
        public DateTime Created = DateTime.MinValue;
        public DateTime ServiceEcho = DateTime.MinValue;
        /// <summary>
        /// TaskLock has no property for this field; its initial value is Minute, that is 1.
        /// </summary>
        public int TaskLockGroup = (int)TaskLockTypeEnum.Minute;
    }

    /// <summary>
    /// Reprezentuje jeden řádek Zámek tasku (TaskLock) v databázi.
    /// </summary>
    [Serializable]
    public class TaskLock : BaseBusinessObject
    {
        #region Atributty definice
        private TaskLockAttributes _Attributes = new TaskLockAttributes();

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
            if (_Attributes == null) _Attributes = new TaskLockAttributes();
        }
        #endregion
        
        /// <summary>
        /// Despite its name, this property reads and writes the IDTaskBase field and passes that
        /// field name to CheckAttributes.
        /// </summary>
        public int IDScheduledTask
        {
            get { CheckAttributes("IDTaskBase"); return _Attributes.IDTaskBase; }
            set { _Attributes.IDTaskBase = SetAttrribute(ref _Attributes.IDTaskBase, value); }
        }
        public int IDTaskLock
        {
            get { CheckAttributes("IDTaskLock"); return _Attributes.IDTaskLock; }
            set { _Attributes.IDTaskLock = SetAttrribute(ref _Attributes.IDTaskLock, value); }
        }
        public string RunOnPC
        {
            get { CheckAttributes("RunOnPC"); return _Attributes.RunOnPC; }
            set { _Attributes.RunOnPC = SetAttrribute(ref _Attributes.RunOnPC, value); }
        }
        public DateTime Created
        {
            get { CheckAttributes("Created"); return _Attributes.Created; }
            set { _Attributes.Created = SetAttrribute(ref _Attributes.Created, value); }
        }
        public DateTime ServiceEcho
        {
            get { CheckAttributes("ServiceEcho"); return _Attributes.ServiceEcho; }
            set { _Attributes.ServiceEcho = SetAttrribute(ref _Attributes.ServiceEcho, value); }
        }

        private ScheduledTask _ScheduledTask = null;

        public ScheduledTask ScheduledTask
        {
            // Read-only; each read resolves the task through GetPropertyValue from the IDTaskBase
            // value and caches the result in _ScheduledTask.
            get { return _ScheduledTask = (ScheduledTask)GetPropertyValue("ScheduledTask", _ScheduledTask, IDScheduledTask); }
        }

        #region Konstruktory

        public TaskLock(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TaskLock(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TaskLock(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        #endregion

    }
}
