/*
 * Five procedure kinds, numbered 0 to 4 in declaration order.
 */
namespace Quaretix.InShop.BusinessLayer.DynSql
{
    public enum EnumProcedureType
    {
        COUNT,
        PAGE,
        ALL,
        RANDOM,
        MINMAX
    }
}
