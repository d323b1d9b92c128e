using System;

namespace Quaretix.InShop.Modules.StatLog
{
    /// <summary>
    /// What a caller tells the statistics log about an action; a zero IDItem or IDLevel means the
    /// shop's current product or level.
    /// </summary>
    [Serializable()]
    public class LogActionInfo
    {
        public int IDItem;
        public int IDLevel;
        public int Par1;
        public int Par2;
        public int Par3;
        public double AddedCount;
        public string Remark;
        public bool ActionResult;
    }
}
