namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// Comparison of one filter condition. The lower-case names are the same operators as the
    /// Designer codebooks name them; the DayOffset operators take a count of days back from today.
    /// </summary>
    public enum EnumSearchOperator
    {
        ISEQUAL,
        NONEQUAL,
        LESS,
        LESSEQUAL,
        HIGHER,
        HIGHEREQUAL,
        LIKE,
        STARTSWITH,
        INLIST,
        OLDER,
        YOUNGER,
        NOTDEFINED,
        lessThanDayOffset,
        greaterThanOrEqualDayOffset,
        equalDayRangeOffset,
        equal = ISEQUAL,
        notEqual = NONEQUAL,
        lessThan = LESS,
        lessThanOrEqual = LESSEQUAL,
        greaterThan = HIGHER,
        greaterThanOrEqual = HIGHEREQUAL,
        like = LIKE,
        startsWith = STARTSWITH
    }

    /// <summary>
    /// Joins the conditions of one filter level; NAND and NOR negate the whole level.
    /// </summary>
    public enum EnumLogicalOperator
    {
        AND,
        OR,
        NAND,
        NOR,
        And = AND,
        Or = OR,
        Not = NAND,
        NamedEx = NOR
    }
}
