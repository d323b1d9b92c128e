namespace Quaretix.InShop.MicroCore.Orders
{
    /// <summary>
    /// Requests on orders. Reads of protected data pass the encryption flag and key name after
    /// the search values.
    /// </summary>
    public class OrderModule : BaseModule
    {
        public OrderModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        public RESULT_STATE ReadOrderByPersonalDataHolder(int IDPersonalDataHolder, int Group, ref BaseData outData, string ProcedureName, bool useEncryption, string keyName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, IDPersonalDataHolder, Group, useEncryption, keyName);
        }
    }
}
