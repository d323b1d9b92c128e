namespace Quaretix.InShop.MoneyConnectors
{
    /// <summary>
    /// Record read from a Money S3 data file (MoneyDatFileAccess.getAllRows).
    /// </summary>
    internal abstract class MoneyDatRow
    {
    }
}
