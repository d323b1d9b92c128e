/*
 * Holds retry settings after an error: period, unit and maximum attempts.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class RepeatOnErrorSetting
    {
        public int RepeatPeriod;
        public PeriodUnit RepeatPeriodUnit;
        public int MaxAttemptsCount;
    }
}
