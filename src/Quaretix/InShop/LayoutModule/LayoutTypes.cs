using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Page layout of a schema: H = header, 3COL = left, main and right bar, LEVY = left bar,
    /// HLAVNI = main bar, PRAVY = right bar, F = footer.
    /// </summary>
    public enum Layout
    {
        H_3COL_F,
        H_3COL,
        H_HLAVNI_PRAVY,
        H_HLAVNI_PRAVY_F,
        H_LEVY_HLAVNI,
        H_LEVY_HLAVNI_F
    }

    public enum SchemaVariantUsage
    {
        SAVED,
        WORKING
    }

    public enum SchemaAttributeUsage
    {
        IMAGE
    }

    /// <summary>
    /// Compare operator of a select condition; the values are those of
    /// DynSql.EnumCompareOperator, which the filter is built with. NOTEQLIKE has no compare
    /// operator of its own, NotUsed means no operator.
    /// </summary>
    public enum EnumSearchOperator
    {
        NotUsed = -1,
        Equal = EnumCompareOperator.ISEQUAL,
        Less = EnumCompareOperator.LESS,
        LessThan = Less,
        LessOrEqual = EnumCompareOperator.LESSEQUAL,
        LessThanOrEqual = LessOrEqual,
        Like = EnumCompareOperator.LIKE,
        Greater = EnumCompareOperator.HIGHER,
        GreaterThan = Greater,
        GreaterOrEqual = EnumCompareOperator.HIGHEREQUAL,
        GreaterThanOrEqual = GreaterOrEqual,
        NotEqual = EnumCompareOperator.NONEQUAL,
        Contains = EnumCompareOperator.CONTAINS,
        Empty = EnumCompareOperator.ISNULL,
        IsEmpty = Empty,
        NotEmpty = EnumCompareOperator.ISNOTNULL,
        NOTEQLIKE = 100
    }

    /// <summary>
    /// Orders meta tags by name (case-insensitive).
    /// </summary>
    public class MetaNameComparer : IComparer<HtmlMeta>
    {
        public int Compare(HtmlMeta x, HtmlMeta y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
