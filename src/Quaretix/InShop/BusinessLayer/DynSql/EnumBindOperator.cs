/*
 * Seven bind operators, numbered 0 to 6 in declaration order.
 */
namespace Quaretix.InShop.BusinessLayer.DynSql
{
    public enum EnumBindOperator
    {
        AND,
        OR,
        NOT,
        XOR,
        XAND,
        CONTAINSOPERATOR,
        EMPTY
    }
}
