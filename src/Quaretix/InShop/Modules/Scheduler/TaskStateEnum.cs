namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Values are plain ints, so the numbers must stay fixed.
    /// </summary>
    public enum TaskStateEnum
    {
        /// <summary>
        /// Čeká na spuštění.
        /// </summary>
        WAITING = 0,
        /// <summary>
        /// Spouští se.
        /// </summary>
        EXECUTING = 1,
        /// <summary>
        /// Dokončena.
        /// </summary>
        FINISHED = 2,
        /// <summary>
        /// Čeká na spuštění s příznakem že předchozí spuštění skončilo chybou.
        /// </summary>
        FINISHEDWITHERROR = 3,
        /// <summary>
        /// Waiting for a run while carrying an error flag.
        /// </summary>
        WAITINGWITHERROR = 4
    }
}
