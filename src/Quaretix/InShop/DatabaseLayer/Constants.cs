namespace Quaretix.InShop.DatabaseLayer
{
    /// <summary>Values of fields that hold NULL in the database.</summary>
    public static class Constants
    {
        public const int INT_NULL_VALUE = int.MinValue;
        public const double DOUBLE_NULL_VALUE = DBEngine.DOUBLE_NULL_VALUE;
    }
}
