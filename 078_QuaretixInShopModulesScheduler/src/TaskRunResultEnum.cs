namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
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

        /// <summary>
        /// uspesne dokonceno
        /// </summary>
        SUCCESS,

        /// <summary>
        /// okamzite selhani - juste prechozi chyba, ... 
        /// </summary>
        FAILED,

        /// <summary>
        /// Implicit value 3; inserting members above would shift stored numbers.
        /// </summary>
        FINISHEDWITHERROR,

        /// <summary>
        /// mis-configured
        /// </summary>
        MISCONFIGURED,

        /// <summary>
        /// ukonceno ale nedobehlo nutne na konec
        /// </summary>
        CANCELLED,

        NOT_SET = int.MinValue,
    };

}
