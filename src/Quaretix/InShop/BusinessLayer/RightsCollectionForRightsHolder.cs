/*
 * RightsCollection subclass that only passes its core, name and RightsHolder owner on to the base
 * constructor.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class RightsCollectionForRightsHolder : RightsCollection
    {
        internal RightsCollectionForRightsHolder(BusinessCore inpBussinessCore, string inpName, RightsHolder Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
    }
}
