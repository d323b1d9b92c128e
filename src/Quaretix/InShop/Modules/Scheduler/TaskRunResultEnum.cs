namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// The one task result enum (Designer.Modules.Scheduler held a copy); the mixed-case names are the ones callers use.
    /// UNKNOWN is 0, so a default or uninitialised value reads as still running or unknown; NOT_SET
    /// is pinned to int.MinValue instead.
    /// </summary>
    public enum TaskRunResultEnum : int
    {
        /// <summary>
        /// not finished, still running, 
        /// nebo nezname...
        /// </summary>
        UNKNOWN = 0,
        Unknown = UNKNOWN,

        /// <summary>
        /// uspesne dokonceno
        /// </summary>
        SUCCESS,
        Success = SUCCESS,

        /// <summary>
        /// okamzite selhani - juste prechozi chyba, ... 
        /// </summary>
        FAILED,
        Failed = FAILED,
        Exception = FAILED,
        Unsuccessfull = FAILED,
        RRES_FATAL = FAILED,

        /// <summary>
        /// Implicit value 3; inserting members above would shift stored numbers.
        /// </summary>
        FINISHEDWITHERROR,
        WithErrors = FINISHEDWITHERROR,
        PartialFailure = FINISHEDWITHERROR,

        /// <summary>
        /// mis-configured
        /// </summary>
        MISCONFIGURED,
        Misconfigured = MISCONFIGURED,

        /// <summary>
        /// ukonceno ale nedobehlo nutne na konec
        /// </summary>
        CANCELLED,
        Cancelled = CANCELLED,

        NOT_SET = int.MinValue,
        NotSet = NOT_SET,
    };

}
