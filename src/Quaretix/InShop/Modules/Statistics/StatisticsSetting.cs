/*
 * Module-wide defaults: anonymous access is off and the default period is a week.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Statistics
{
    public class StatisticsSetting
    {
        public bool AnonymousAccessEnabled = false;
        public SelPeriodTypeEnum defPeriod = SelPeriodTypeEnum.Week;

        public StatisticsSetting()
        {
            
        }


    }
}
