/*
 * Seventeen comparison kinds, numbered 0 to 16 in declaration order, so appending a member keeps
 * every existing number unchanged.
 */
namespace Quaretix.InShop.BusinessLayer.DynSql
{
    public enum EnumCompareOperator
    {
        ISEQUAL,
        LESS,
        LESSEQUAL,
        LIKE,
        HIGHER,
        HIGHEREQUAL,
        NONEQUAL,
        FREETEXT,
        CONTAINS,
        ISNULL,
        ISNOTNULL,
        BETWEEN,
        NOTDEFINED,
        EXISTS,
        BITWISEANDEQUAL,
        NOTDEFINEDWITHVALUE,
        INRANGE
    }
}
