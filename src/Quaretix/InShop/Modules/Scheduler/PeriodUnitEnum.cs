namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Shorter set of units used by strToPeriodUnit and RepeatOnErrorSetting; values match the
    /// first three of PeriodUnitEnum.
    /// </summary>
    public enum PeriodUnit
    {
        /// <summary>
        /// Minuty
        /// </summary>
        Minute = 0,
        /// <summary>
        /// Hodiny
        /// </summary>
        Hour = 1,
        /// <summary>
        /// Dny
        /// </summary>
        Day = 2
    }

    /// <summary>
    /// Stored as int in TaskTiming.PeriodUnit; the numbers must stay as they are.
    /// </summary>
    public enum PeriodUnitEnum
    {
        /// <summary>
        /// Minuty
        /// </summary>
        Minute = 0,
        /// <summary>
        /// Hodiny
        /// </summary>
        Hour = 1,
        /// <summary>
        /// Dny
        /// </summary>
        Day = 2,
        /// <summary>
        /// Týdny
        /// </summary>
        Week = 3,
        /// <summary>
        /// Měsíce
        /// </summary>
        Month = 4
    }
}
