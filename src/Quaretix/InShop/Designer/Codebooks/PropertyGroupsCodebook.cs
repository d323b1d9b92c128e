/*
 * Codebook of property groups: it lists the groups read from the business core, creates a new
 * group for additions, and falls back to the caption "Property groups".
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class PropertyGroupsCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetPropertyGroups(true);
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreatePropertyGroup();
        }

        protected override string DefaultCaption
        {
            get { return "Property groups"; }
        }
    }
}
