/*
 * Holds the descriptive data for one kind of scheduled task: an identifier, a display label, a
 * description, an editor control type and a flag. Its only logic is choosing the display text in
 * ToString.
 */
using System;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class TaskInfo
    {
        private String _TaskIdent;

        public String TaskIdent
        {
            get { return _TaskIdent; }
            set { _TaskIdent = value; }
        }

        private String _Label;

        public String Label
        {
            get { return _Label; }
            set { _Label = value; }
        }

        private String _Description;

        public String Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// Stores a Type, not a control instance.
        /// </summary>
        private Type _EditControlType;

        public Type EditControlType
        {
            get { return _EditControlType; }
            set { _EditControlType = value; }
        }

        private Boolean _IsESExchangeTask;

        public Boolean IsESExchangeTask
        {
            get { return _IsESExchangeTask; }
            set { _IsESExchangeTask = value; }
        }

        /// <summary>
        /// With this constructor EditControlType stays null. IsESExchangeTask is set to false
        /// explicitly, which is also the bool default.
        /// </summary>
        public TaskInfo(String taskIdent)
        {
            TaskIdent = taskIdent;
            IsESExchangeTask = false;
        }

        public TaskInfo(String taskIdent, Type editControl)
        {
            TaskIdent = taskIdent;
            EditControlType = editControl;
            IsESExchangeTask = false;
        }

        /// <summary>
        /// Uses Label only when it is neither null nor empty, otherwise TaskIdent. For example,
        /// Label null and TaskIdent "Backup" gives "Backup".
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(Label) ? TaskIdent : Label;
        }
    }
}
