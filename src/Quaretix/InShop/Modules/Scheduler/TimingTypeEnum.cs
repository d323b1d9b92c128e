namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Stored in the database as its int value, so the numbers must not change.
    /// </summary>
    public enum TimingTypeEnum
    {
        /// <summary>
        /// Opakuje se s nastaveným intervalem.
        /// </summary>
        Repeat = 0,
        /// <summary>
        /// Jednorázová akce (v nastaveném čase). Po spuštění se akce deaktivuje.
        /// </summary>
        OnceOnly = 1,
        /// <summary>
        /// Akce, jejíó periodou je počet dní. Po spuštění v daném dnu, nemusí v ten den
        /// běžet znova. Takto lze např. realizovat týdenní zálohu.
        /// </summary>
        OnceInDays = 2
    }
}
