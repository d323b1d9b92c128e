/*
 * Reads one global settings section by passing its name as the only search value to the given
 * procedure, through the base module's value read.
 */
namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Requests on global settings sections.
    /// </summary>
    public class GlobalSettingsModule : BaseModule
    {
        public GlobalSettingsModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        public RESULT_STATE ReadSectionByName(string Section, ref BaseData outData, string ProcedureName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, Section);
        }
    }
}
