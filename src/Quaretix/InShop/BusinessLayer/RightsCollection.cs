/*
 * BasicCollection owned by a RightsHolder, creatable only inside this assembly, adding no members.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class RightsCollection: BasicCollection
    {        
        internal RightsCollection(BusinessCore inpBussinessCore,string inpName,RightsHolder Owner): base(inpBussinessCore,inpName,Owner)
        {
        }
    }
}
