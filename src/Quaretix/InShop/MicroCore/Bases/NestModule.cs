namespace Quaretix.InShop.MicroCore.Bases
{
    /// <summary>
    /// Requests on nests (the shops and exchange partners data belong to).
    /// </summary>
    public class NestModule : BaseModule
    {
        public NestModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        public RESULT_STATE ReadNestDataByIdentify(string NestIdentity, ref BaseData outData, string ProcedureName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, NestIdentity);
        }
    }
}
