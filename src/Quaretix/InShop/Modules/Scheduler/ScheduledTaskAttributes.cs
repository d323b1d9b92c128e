/*
 * Holds the raw field values of one scheduled task row, with IDScheduledTask as the primary key
 * through the Get/SetPrimaryKey overrides; integer fields start at Int32.MinValue and strings
 * start empty.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class ScheduledTaskAttributes : BaseAttributes
    {
        public override int GetPrimaryKey() { return IDScheduledTask; }
        public override void SetPrimaryKey(int Value) { IDScheduledTask = Value; }

        public int IDScheduledTask = Int32.MinValue;
        public int IDTaskBase = Int32.MinValue;
        public int IDTaskTiming = Int32.MinValue;
        public String RunOnPC = String.Empty;
        public String Name = String.Empty;
        public bool SendEmail = false;
        public int LastRunID = Int32.MinValue;
    }
}
