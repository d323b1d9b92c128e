/*
 * Builds a friendly URL for a level from parameter filters and manufacturer IDs.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    public interface IFriendlyFilterTranslator
    {
        void SetParamFilters(List<ParamValueFilter> filters);
        List<int> ManufacturerIDs { get; set; }
        string CreateFriendlyUrl(int idLevel);
    }
}
