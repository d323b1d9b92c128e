using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collected PropertyInPropertyGroup
    /// </summary>
    public class PropertyInPropertyGroupCollectionForPropertyGroup : PropertyInPropertyGroupCollection
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpName">Name of collection</param>
        /// <param name="Owner">Instance of ISObjectBase related to collection</param>
        public PropertyInPropertyGroupCollectionForPropertyGroup(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="BasicCollection">Name of collection</param>
        public PropertyInPropertyGroupCollectionForPropertyGroup(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }
    }
}
