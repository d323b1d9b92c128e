namespace Quaretix.InShop.MicroCore.Bases
{
    /// <summary>
    /// Requests on ISObject types.
    /// </summary>
    public class ISObjectTypeModule : BaseModule
    {
        public ISObjectTypeModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        /// <summary>
        /// Reads the type by its config name with the configured procedure.
        /// </summary>
        public RESULT_STATE ReadISObjectTypeByname(string Name, ref BaseData outData, string ProcedureName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, Name);
        }
    }
}
