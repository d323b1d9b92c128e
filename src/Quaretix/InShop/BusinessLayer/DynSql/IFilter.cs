/*
 * Contract for filters rendered as plain text or as dynamic SQL strings, built from a
 * where-constraint list and flags.
 */
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    public interface IFilter
    {
        string ToText();
        string ToDynSql(List<BusinessConfig.AvailableWhereConstraint> Constrs, bool useEncryption);
        string ToDynSql(List<BusinessConfig.AvailableWhereConstraint> Constrs, bool useEncryption, bool withFullText);
        /// <summary>
        /// The join variant adds rank, default-language and common full-text-field flags, plus a
        /// result index.
        /// </summary>
        string ToDynSqlJoin(List<BusinessConfig.AvailableWhereConstraint> Constrs, bool useEncryption, bool rankNeeded,
            bool defLangNeeded, int resIndex, bool useCommonFullTextField);
    }
}
