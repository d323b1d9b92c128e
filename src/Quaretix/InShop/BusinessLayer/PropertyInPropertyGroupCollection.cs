using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collected PropertyInPropertyGroup
    /// </summary>
    public class PropertyInPropertyGroupCollection : BasicCollection
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpName">Name of collection</param>
        /// <param name="Owner">Instance of ISObjectBase related to collection</param>
        public PropertyInPropertyGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="BasicCollection">Name of collection</param>
        public PropertyInPropertyGroupCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Returns element with given index
        /// </summary>
        public PropertyInPropertyGroup this[int index]
        {
            get
            {
                // The cast throws if the collection holds an object of another type.
                return (PropertyInPropertyGroup)GetObject(index);
            }
        }
    }
}
