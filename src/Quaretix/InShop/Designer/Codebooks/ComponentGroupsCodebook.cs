/*
 * Supplies the component groups codebook: both its list and its new items come from BusinessCore,
 * and its caption defaults to "Component groups".
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class ComponentGroupsCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetComponentGroups();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateComponentGroup();
        }

        protected override string DefaultCaption
        {
            get { return "Component groups"; }
        }
    }
}
