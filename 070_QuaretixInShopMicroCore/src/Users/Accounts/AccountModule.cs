namespace Quaretix.InShop.MicroCore.Users.Accounts
{
    /// <summary>
    /// Requests on accounts. Reads of protected data pass the encryption flag and key name after
    /// the search values.
    /// </summary>
    public class AccountModule : BaseModule
    {
        public AccountModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        public RESULT_STATE ReadAccountByUsername(string UserName, bool useEncryption, string keyName, ref BaseData outData, string ProcedureName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, UserName, useEncryption, keyName);
        }

        public RESULT_STATE ReadAccountByProvider(string ProviderName, short ProviderID, ref BaseData outData, string ProcedureName, bool useEncryption, string keyName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, ProviderName, ProviderID, useEncryption, keyName);
        }

        public RESULT_STATE ReadAccountByPersonalDataHolder(int IDPersonalDataHolder, int Group, ref BaseData outData, string ProcedureName, bool useEncryption, string keyName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, IDPersonalDataHolder, Group, useEncryption, keyName);
        }
    }
}
