namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
    /// <summary>
    /// Requests on levels (catalogue categories) and their language attributes.
    /// </summary>
    public class LevelModule : BaseModule
    {
        public LevelModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        /// <summary>
        /// Fills data (kept by the caller) with the language attributes of the level.
        /// </summary>
        public RESULT_STATE ReadLevelLangAttrsByLevelAndLanguage(int IDLevel, int IDLanguage, string ProcedureName, BaseData data)
        {
            BaseData read = null;
            RESULT_STATE result = ReadObjectByValues(ref read, ProcedureName, IDLevel, IDLanguage);
            if (result == RESULT_STATE.FINISHED) data.Data = read.Data;
            return result;
        }
    }
}
