/*
 * Named collection of skins that passes the business core and name to BasicCollection.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.LayoutModule
{
    public class SkinCollection : BasicCollection
    {
        public SkinCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) 
        { 
        
        }
    }
}
