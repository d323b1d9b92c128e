namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Values of EetTransferRecord.Mode (EET regime): 0 normal.
    /// </summary>
    public static class EetTransferRecordMode
    {
        public const short Normal = 0;
    }
}
